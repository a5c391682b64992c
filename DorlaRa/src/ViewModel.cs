/*
 * View model behind the main window: it holds the bindable state (status bits, live readings, plot
 * selection) and builds the commands the buttons invoke. It also passes itself to Comms and
 * SaveFile when creating them. The constructor's order matters: plot descriptions are read from
 * test.json before OnChangePlot indexes them, and the saved port, baud rate and folder are applied
 * only after Comms and SaveFile exist. Device commands delegate to Comms, mostly as awaited async
 * calls, while a 500 ms timer turns Comms' sample and checksum counters into a sample rate and
 * error log entries. Hardware settings are written back to user settings when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.Prism.Commands;
using TALVEVEX;
using System.Reflection;

using NLog;
using NLog.Config;
using NLog.Targets;

namespace DorlaRa
{
    public class ViewModel : INotifyPropertyChanged
    {
        #region Bits
        /// <summary>
        /// One-shot timers: each Tick handler clears its bit and stops its own timer, so one Start
        /// yields one clear about 300 ms later. Bit2 and Bit3 have no such timer.
        /// </summary>
        public DispatcherTimer _Bit0_timer { get; set; }
        public DispatcherTimer _Bit1_timer { get; set; }

        private bool m_Bit0;
        /// <summary>
        /// Every setter in this class raises PropertyChanged with its property name on each
        /// assignment, even when the value is unchanged, so bound controls refresh every time.
        /// </summary>
        public bool Bit0
        {
            get
            {
                return m_Bit0;
            }
            set
            {
                m_Bit0 = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Bit0"));
            }

        }

        private bool m_Bit1;
        public bool Bit1
        {
            get
            {
                return m_Bit1;
            }
            set
            {
                m_Bit1 = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Bit1"));
            }

        }

        private bool m_Bit2;
        public bool Bit2
        {
            get
            {
                return m_Bit2;
            }
            set
            {
                m_Bit2 = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Bit2"));
            }

        }

        private bool m_Bit3;
        public bool Bit3
        {
            get
            {
                return m_Bit3;
            }
            set
            {
                m_Bit3 = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Bit3"));
            }
        }
        #endregion
        
        #region Header
        private string m_TimeStamp;
        public string TimeStamp
        {
            get
            {
                return m_TimeStamp;
            }
            set
            {
                m_TimeStamp = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "TimeStamp"));
            }
        }

        //Version number for the eval
        public string Version { get; set; } = "R_1_2_6";
        //Build type for BOT or internal evaluation
        public bool InternalBuild { get; }
        //Text Box is a raw or calibrated plot
        private bool m_IsRawPlot;
        public bool IsRawPlot
        {
            get
            {
                return m_IsRawPlot;
            }

            // Any assignment, whatever the value, first turns pressure and temperature selection
            // back on (the time stamp selection is left alone). Switching between raw and
            // calibrated views therefore resets those two selections.
            set
            {
                //Default to selecting all readings
                IsPressureSelected = true;
                IsTemperatureSelected = true;

                m_IsRawPlot = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "IsRawPlot"));
            }
        }
        //Text box for the sample rate of the IMU
        private double m_SampleRate;
        public double SampleRate
        {
            get
            {
                return m_SampleRate;
            }

            set
            {
                m_SampleRate = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "SampleRate"));
            }
        }
        //Text box for temperature
        private double m_Temperature;
        public double Temperature
        {
            get
            {
                return m_Temperature;
            }

            set
            {
                m_Temperature = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Temperature"));
            }
        }
        //Text box for pressure
        private double m_Pressure;
        public double Pressure
        {
            get
            {
                return m_Pressure;
            }

            set
            {
                m_Pressure = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Pressure"));
            }
        }
        #endregion

        #region Plot
        //Radio Button for time stamp
        private bool m_IsTimeStampSelected;
        public bool IsTimeStampSelected
        {
            get
            {
                return m_IsTimeStampSelected;
            }

            set
            {
                m_IsTimeStampSelected = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "IsTimeStampSelected"));
            }
        }
        //Radio Button for pressure
        private bool m_IsPressureSelected;
        public bool IsPressureSelected
        {
            get
            {
                return m_IsPressureSelected;
            }

            set
            {
                m_IsPressureSelected = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "IsPressureSelected"));
            }
        }
        //Radio Button for temperature
        private bool m_IsTemperatureSelected;
        public bool IsTemperatureSelected
        {
            get
            {
                return m_IsTemperatureSelected;
            }

            set
            {
                m_IsTemperatureSelected = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "IsTemperatureSelected"));
            }
        }
        #endregion

        #region COMS

        //IMU communications
        public Comms Comms { get; set; }
        //Save file functionality
        public SaveFile SaveFile { get; set; }

        //Plot model
        private Plots m_Plots;
        public Plots Plots
        {
            get
            {
                return m_Plots;
            }
            set
            {
                m_Plots = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "Plots"));
            }
        }

        /// <summary>
        /// Measures the window for the sample-rate calculation in Update; it starts when the
        /// ViewModel is built and Update restarts it on each tick.
        /// </summary>
        private Stopwatch stopwatch = Stopwatch.StartNew();
        #endregion

        #region Eval_Test
        //Logger from NLog
        public NLog.Logger Logger
        {
            get;
            private set;
        }

        //Copyright label string
        public string Copyright { get; } = "Copyright © 2021 Rendavio";
        #endregion

        #region BUTTONS

        //Functions for the window closing event
        public DelegateCommand WindowClosingCommand { get; set; }

        //Button Handlers for changing the plot
        public DelegateCommand ChangePlotCommand { get; set; }

        public DelegateCommand WriteCommand { get; set; }

        public DelegateCommand ReadCommand { get; set; }

        public DelegateCommand SaveCommand { get; set; }

        public DelegateCommand ResetCommand { get; set; }

        public DelegateCommand LoadCommand { get; set; }

        public DelegateCommand DeviceResetCommand { get; set; }

        public DelegateCommand SendTimeCommand { get; set; }
        public DelegateCommand HelpCommand { get; set; }


        #endregion

        #region PLOT_CHOICES
        
        //List of plot choices
        public Dictionary < string, List<PlotDescription> > PlotChoices { get; set; }

        /// <summary>
        /// Key into PlotChoices; OnChangePlot sets it from IsRawPlot and then looks it up, so it
        /// must name a key present in test.json.
        /// </summary>
        private string m_PlotChoice;
        public string PlotChoice
        {
            get
            {
                return m_PlotChoice;
            }

            set
            {
                m_PlotChoice = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this, 
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "PlotChoice"));
            }
        }


        //Decimation is used to reduce the number of packets being plotted
        private int m_PlotDecimation;
        /// <summary>
        /// Set by OnChangePlot to 20 for the raw view and 10 otherwise.
        /// </summary>
        public int PlotDecimation
        {
            get
            {
                return m_PlotDecimation;
            }
            set
            {
                m_PlotDecimation = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(
                        this,
                        new System.ComponentModel.PropertyChangedEventArgs(
                            "PlotDecimation"));
            }
        }
        #endregion

        /// <summary>
        /// Period of the Update timer in milliseconds, and so also the approximate window over
        /// which SampleRate is averaged.
        /// </summary>
        int sampleRateUpdateMS = 500;
        public ViewModel()
        {
            #region Timer_Init
            _Bit0_timer = new DispatcherTimer();
            _Bit0_timer.Interval = new TimeSpan(0, 0, 0, 0, 300); // 300 millisecond
            _Bit0_timer.Tick += _Bit0_timer_Tick;

            _Bit1_timer = new DispatcherTimer(); ;
            _Bit1_timer.Interval = new TimeSpan(0, 0, 0, 0, 300); // 300 millisecond
            _Bit1_timer.Tick += _Bit1_timer_Tick;
            #endregion

            #region Product_options
            var filename = System.Reflection.Assembly.GetExecutingAssembly().Location;
            var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(filename);
            string fileVersion = fileVersionInfo.FileVersion;
            #endregion

            // Get the logger
            this.Logger = NLog.LogManager.GetCurrentClassLogger();

            // IsRawPlot still holds its default false here, so this sets 15 and PlotChoice below
            // gets the calibrated key. Both values are replaced when OnChangePlot runs further
            // down, which sets the decimation to 10.
            if (IsRawPlot == true)
            {
                PlotDecimation = 20;
            }
            else
            {
                PlotDecimation = 15;
            }

            PlotChoice = "MS3020";

            // Comms and SaveFile receive this view model and are created before the saved settings
            // are applied to them below.
            this.Comms = new Comms(this);

            this.SaveFile = new SaveFile(this);

            // The path is relative to the working directory; a missing file makes File.OpenText
            // throw, and the exception leaves the constructor. The JSON must be an object mapping
            // plot names to arrays of PlotDescription.
            using (StreamReader r = File.OpenText("test.json"))
            {
                Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
                PlotChoices = (Dictionary<string, List<PlotDescription>>)serializer.Deserialize(r, typeof(Dictionary<string, List<PlotDescription>>));
            }

            // Needs PlotChoices from the step above, because it indexes the dictionary with
            // PlotChoice.
            OnChangePlot();

            // The stored int (default 460800) is cast to the uint Comms holds; OnWindowClosing
            // casts it back to int when saving.
            this.Comms.CurrentBaudRate = (uint)(Properties.Settings.Default.Baudrate);
            this.Comms.CurrentComPort = Properties.Settings.Default.ComPort;
            
            // An empty or unset saved directory falls back to the user's profile folder.
            if (!String.IsNullOrEmpty(Properties.Settings.Default.Directory))
            {
                this.SaveFile.Directory = Properties.Settings.Default.Directory;
            }
            else
            {
                this.SaveFile.Directory = System.Environment.GetFolderPath(
                    Environment.SpecialFolder.UserProfile);
            }

            WindowClosingCommand = new DelegateCommand(OnWindowClosing);

            ChangePlotCommand = new DelegateCommand(OnChangePlot);

            // These five commands can execute only while Comms.IsConnected is true at the moment
            // CanExecute is asked. Device reset, send time and help have no such check.
            WriteCommand = new DelegateCommand(OnWrite,
                () => { return this.Comms.IsConnected; }
            );

            ReadCommand = new DelegateCommand(OnRead,
                () => { return this.Comms.IsConnected; }
            );

            SaveCommand = new DelegateCommand(OnSave,
                () => { return this.Comms.IsConnected; }
            );

            ResetCommand = new DelegateCommand(OnReset,
                () => { return this.Comms.IsConnected; }
            );

            LoadCommand = new DelegateCommand(OnLoad,
                () => { return this.Comms.IsConnected; }
            );

            DeviceResetCommand = new DelegateCommand(OnDeviceReset);

            SendTimeCommand = new DelegateCommand(OnSendTime);

            HelpCommand = new DelegateCommand(OnHelp);
            

            // DispatcherTimer raises Tick on the thread that created it, here the UI thread, so
            // Update can set bound properties directly.
            var timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(
                0,
                0,
                0,
                0,
                sampleRateUpdateMS);
            timer.Tick += Update;
            timer.Start();

            // Say we're running
            Logger.Info("Application Started");
        }

        private void _Bit1_timer_Tick(object sender, EventArgs e)
        {
            Bit1 = false;
            _Bit1_timer.Stop();
        }

        private void _Bit0_timer_Tick(object sender, EventArgs e)
        {
            Bit0 = false;
            _Bit0_timer.Stop();
        }

        private void OnHelp()
        {
            try
            {
                // Process.Start with a bare file name opens it with its associated program, looked
                // up relative to the working directory. Any failure, including a missing file,
                // shows the message box instead.
                Process.Start("TALVEVEX-Eval-App-User-Manual.pdf");
            }
            catch(Exception)
            {
                MessageBox.Show("Unable to find user manual.");
            }
        }
        private void OnSendTime()
        {
            // Converts local DateTime.Now to a GPS week number and seconds, narrowed to ushort and
            // uint for the command builder.
            GPStime gpstime = TALVEVEX.GPStime.DateTimeToGPS(DateTime.Now);
            this.Comms.Send(BaseCommands.BuildGPSCorrelationTimestamp((ushort)gpstime.WeekNumber, (uint)gpstime.Seconds));
        }

        private void OnDeviceReset()
        {
            this.Comms.Send(BaseCommands.BuildDeviceReset());
        }

        /// <summary>
        /// async void, so the command returns at once; the IMU info is read only after the factory
        /// reset task has completed.
        /// </summary>
        private async void OnReset()
        {
            await this.Comms.ResetToFactoryAsync();

            await Comms.ReadIMUInfoAsync();
        }

        /// <summary>
        /// Loads the startup settings first, then rereads IMU info once that has finished.
        /// </summary>
        private async void OnLoad()
        {
            await this.Comms.LoadStartupAsync();

            await Comms.ReadIMUInfoAsync();
        }

        private async void OnSave()
        {
            await this.Comms.SaveToFlashAsync();
        }

        /// <summary>
        /// Replaces DeviceSettings with a new instance before the reads, so base and IMU info go
        /// into a fresh object rather than on top of earlier values.
        /// </summary>
        private async void OnRead()
        {
            this.Comms.DeviceSettings = new DeviceSettings();
            await Comms.ReadBaseInfoAsync();
            await Comms.ReadIMUInfoAsync();
        }

        private async void OnWrite()
        {
            await this.Comms.WriteAsync();
        }

        /// <summary>
        /// Runs every 500 ms. Up to two checksum errors are tolerated without logging; above that,
        /// the count minus two is logged and the counter cleared. For example, CS_Count 5 logs 3
        /// errors and resets to 0, while a count of 2 is kept and carries into the next tick.
        /// </summary>
        private void Update(object sender, EventArgs e)
        {
            if(Comms.CS_Count > 2) //Allow one when checking for connection
            {
                Logger.Error(string.Format("Received {0} Checksum Errors", Comms.CS_Count-2));
                Comms.CS_Count=0;
            }
            // Samples per second over the measured window: 250 samples in 500 ms gives 250 / 500 *
            // 1000 = 500. The counter and stopwatch are reset together so the next tick measures a
            // new window.
            SampleRate = (float)((double)Comms.SampleCount / stopwatch.ElapsedMilliseconds * 1000.0);
            Comms.SampleCount = 0;
            stopwatch.Restart();
        }

        /// <summary>
        /// Picks the raw or calibrated plot set from IsRawPlot, sets its decimation, and builds a
        /// new Plots from that entry of PlotChoices. The Plots setter notifies bindings so the view
        /// switches to the new object. A key missing from test.json makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private void OnChangePlot()
        {
            if (IsRawPlot == true)
            {
                PlotChoice = "MS3020 Raw";
                PlotDecimation = 20;
            }
            else
            {
                PlotChoice = "MS3020";
                PlotDecimation = 10;
            }
            
            Plots = new Plots(PlotChoices[PlotChoice], InternalBuild);
        }

        /// <summary>
        /// Copies the current baud rate, port and save folder into the user-scoped settings and
        /// writes them with Save, so the constructor restores them on the next start.
        /// </summary>
        private void OnWindowClosing()
        {
            // Save hardware settings
            Properties.Settings.Default.Baudrate = (int)(Comms.CurrentBaudRate);
            Properties.Settings.Default.ComPort = Comms.CurrentComPort;
            Properties.Settings.Default.Directory = SaveFile.Directory;
            Properties.Settings.Default.Save();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
