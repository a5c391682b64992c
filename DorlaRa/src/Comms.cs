/*
 * Talks to a serial-attached IMU device by sending one command packet at a time and waiting for
 * its reply before sending the next. SendAsync sets the shared WaitingForACK flag, writes the
 * packet and polls until the flag clears. The port's DataReceived handler clears it on a
 * background thread after parsing, checksum-checking and dispatching each reply. Base and IMU
 * replies fill DeviceSettings and ProductOptions, while data messages feed the view model's
 * readouts, plots and save file. OnConnect must run first, because it creates the parser, port and
 * DeviceSettings and then reads base info before IMU info. The base replies build ProductOptions
 * and FirmwareSeries, and the IMU and write sequences depend on both.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using TALVEVEX;
using System.Windows;

using ProductionOptionsLib;
using System.Collections.Specialized;
using System.Windows.Controls;

using System.Windows.Threading;

namespace DorlaRa
{
    public class Comms : INotifyPropertyChanged
    {

        /// <summary>
        /// Chooses the command forms used in WriteAsync and ReadIMUInfoAsync. MS3020_R_1_0 uses the
        /// older data-types command and skips trigger mode, and the other two values use the fixed
        /// data-types form plus trigger mode.
        /// </summary>
        public enum FirmwareSeriesType
        {
            MS3020_R_1_0,
            MS3020_R_1_1,
            Generic,
        }



        /// <summary>
        /// The constructor does not set this. It is replaced each time a GetDeviceModel reply
        /// arrives, so WriteAsync, ReadIMUInfoAsync and ItemPropertyChanged need that reply to have
        /// been processed first.
        /// </summary>
        IProductOptions m_productOptions;
        public IProductOptions ProductOptions
        {
            get { return m_productOptions;}
            set { m_productOptions = value;  Notify("ProductOptions"); }
        }

        /// <summary>
        /// These flags are read only when a model reply builds ProductOptions. _useEverything is
        /// passed to the factory, and the other three add extra data-type lines.
        /// </summary>
        bool _useEverything;
        bool _useRaw = false;
        bool _useSn = false;
        bool _useCbit1 = false;


        /// <summary>
        /// Defaults to MS3020_R_1_1 in the constructor and is overwritten by each GetDeviceFW
        /// reply.
        /// </summary>
        FirmwareSeriesType m_FirmwareSeries;
        public FirmwareSeriesType FirmwareSeries
        {
            get { return m_FirmwareSeries; } set { m_FirmwareSeries = value; Notify("FirmwareSeries"); }
        }

        /// <summary>
        /// Given in seconds, because SendAsync turns it into TimeSpan.FromSeconds, so each command
        /// waits up to 10 s for a reply.
        /// </summary>
        const int timeOut = 10;


        /// <summary>
        /// Crosses threads: SendAsync sets it true on the caller's side, ProcessMessage clears it
        /// on the serial event thread, and the catch blocks clear it after a timeout. Notify
        /// therefore fires on whichever thread made the change.
        /// </summary>
        bool m_WaitingForACK;
        public bool WaitingForACK
        {
            get { return m_WaitingForACK; }
            set { m_WaitingForACK = value; Notify(nameof(WaitingForACK)); }
        }






        /// <summary>
        /// Counts data messages for plot decimation. Only messages where cnt % PlotDecimation is 0
        /// update the readouts and plots.
        /// </summary>
        public int cnt = 0;

        uint m_CurrentBaudRate;
        string[] m_ComPorts;
        string m_CurrentComPort;
        bool m_IsConnected = false;

        /// <summary>
        /// Counts bad checksums. Because the post-increment compares the old value, only the first
        /// two (values 0 and 1) are logged and later ones are counted silently.
        /// </summary>
        public int CS_Count { get; set; }

        SerialPort serialPort;
        Parser parser;
        ViewModel vm;

        public uint[] BaudRates { get; set; }
        /// <summary>
        /// Read only when OnConnect opens the port, so changing it while connected does not affect
        /// the open port.
        /// </summary>
        public uint CurrentBaudRate { get { return m_CurrentBaudRate; } set { m_CurrentBaudRate = value; Notify(nameof(CurrentBaudRate)); } }

        public string[] ComPorts { get { return m_ComPorts; } set { m_ComPorts = value; Notify(nameof(ComPorts)); } }
        public string CurrentComPort
        {
            get { return m_CurrentComPort; }
            set
            {
                m_CurrentComPort = value;
                if (PropertyChanged != null)
                {
                    Notify(nameof(CurrentComPort));
                    ConnectCommand.RaiseCanExecuteChanged();
                }
            }
        }


        /// <summary>
        /// Incremented for every data message, whatever the decimation. OnConnect does not reset
        /// it.
        /// </summary>
        public int SampleCount { get; set; }


        public DelegateCommand ComPortRefreshCommand { get; private set; }
        public DelegateCommand ConnectCommand { get; private set; }

        public bool IsConnected { get { return m_IsConnected; }
            // Re-evaluates the five view-model commands on every change, after the same subscriber
            // check used by CurrentComPort.
            set {
                m_IsConnected = value;
                if (PropertyChanged != null)
                {
                    Notify(nameof(IsConnected));
                    vm.ReadCommand.RaiseCanExecuteChanged();
                    vm.WriteCommand.RaiseCanExecuteChanged();
                    vm.SaveCommand.RaiseCanExecuteChanged();
                    vm.ResetCommand.RaiseCanExecuteChanged();
                    vm.LoadCommand.RaiseCanExecuteChanged();
                }
            }
        }




        DeviceSettings m_DeviceSettings;
        public DeviceSettings DeviceSettings { get { return m_DeviceSettings; } set { m_DeviceSettings = value; Notify(nameof(DeviceSettings)); } }

        /// <summary>
        /// Turns the device decimation into a plot stride, clamped to 1..64 so it is never zero
        /// when used as a modulus. For example, Decimation 4 gives 16, Decimation 5 gives 12 by
        /// integer division, 0 or a negative value gives 64, and 64 or more gives 1. It needs
        /// DeviceSettings to be non-null, which OnConnect ensures.
        /// </summary>
        public int PlotDecimation
        {
           get
            {
                if (DeviceSettings.Decimation <= 0)
                    return 64;

                if (DeviceSettings.Decimation >= 64)
                    return 1;

                return 64/DeviceSettings.Decimation;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void Notify(string name) { if (PropertyChanged != null) { PropertyChanged(this,new PropertyChangedEventArgs(name));  } }

        #region Constructor
        /// <summary>
        /// Baud rates are listed highest first, so 921600 is preselected. Port names are reversed,
        /// and FirstOrDefault yields null when no port exists, which leaves ConnectCommand
        /// disabled.
        /// </summary>
        public Comms(ViewModel vm)
        {
            this.vm = vm;

            FirmwareSeries = FirmwareSeriesType.MS3020_R_1_1;

            //Setup BaudRates
            BaudRates = new uint[] { 921600, 460800, 230400, 115200, 57600, 19200, 9600 };
            CurrentBaudRate = BaudRates.First();

            //Setup COM Ports
            ComPorts = SerialPort.GetPortNames().Reverse().ToArray();
            CurrentComPort = ComPorts.FirstOrDefault();

            // Only replaces the list and leaves CurrentComPort unchanged, even if that port has
            // disappeared.
            ComPortRefreshCommand = new DelegateCommand(() => { ComPorts = SerialPort.GetPortNames().Reverse().ToArray(); });

            // ConnectCommand both opens and closes the connection (see OnConnect). Its can-execute
            // test looks only at the selected port name.
            ConnectCommand = new DelegateCommand(OnConnect, () => { return !string.IsNullOrEmpty(CurrentComPort); });
        }

        #endregion

        #region Write Settings

        /// <summary>
        /// Pushes DeviceSettings to the device with FunctionCodes.Use, one command per awaited
        /// reply. A timeout on any step stops the remaining steps, and the catch logs it. The
        /// accel, aux-accel and trigger-mode steps depend on ProductOptions and FirmwareSeries, and
        /// the baud-rate setting is sent last.
        /// </summary>
        public async Task WriteAsync()
        {
            try
            {
                await SendAsync(IMUCommands.BuildDecimationConfig(FunctionCodes.Use, DeviceSettings.Decimation), timeOut);
                await SendAsync(IMUCommands.BuildGyroRangeConfig(FunctionCodes.Use, DeviceSettings.GyroRange), timeOut);

                if (this.ProductOptions.HasSettableAccel)
                {
                    await SendAsync(IMUCommands.BuildAccelRangeConfig(FunctionCodes.Use, DeviceSettings.AccelRange), timeOut);
                }

                if(this.ProductOptions.HasSettableAuxAccel)
                {
                    await SendAsync(IMUCommands.BuildAuxAccelRangeConfig(FunctionCodes.Use, DeviceSettings.AuxAccelRange), timeOut);
                }

                await SendAsync(IMUCommands.BuildFilterConfig(FunctionCodes.Use, DeviceSettings.FilterCode), timeOut);
                await SendAsync(IMUCommands.BuildDataOnOff(FunctionCodes.Use, DeviceSettings.DataOnOff), timeOut);
                if (FirmwareSeries != FirmwareSeriesType.MS3020_R_1_0)
                {
                    await SendAsync(IMUCommands.BuildTriggerModeOnOff(FunctionCodes.Use, DeviceSettings.TriggerModeOnOff),timeOut);
                }

                // This query is deferred, so it reads each line's IsEnabled when ToList runs
                // inside the send call below.
                var dataTypes = from dataType in ProductOptions.AvailableDataTypes where dataType.IsEnabled == true select dataType.DataType;

                // MS3020_R_1_0 uses the older data type command and all other series use the fixed
                // form. This matches the choice made in ReadIMUInfoAsync, and the replies come
                // back as DataTypesConfig and DataTypesConfigFixed respectively.
                if(FirmwareSeries == FirmwareSeriesType.MS3020_R_1_0)
                    await SendAsync(IMUCommands.BuildDataTypesConfig(FunctionCodes.Use,dataTypes.ToList()), timeOut);
                else
                    await SendAsync(IMUCommands.BuildDataTypesConfigFixed(FunctionCodes.Use,dataTypes.ToList()),timeOut);

                await SendAsync(IMUCommands.BuildBaudRateConfig(FunctionCodes.Use, DeviceSettings.Baudrate), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }


        /// <summary>
        /// Sends one ConfigAll command with FunctionCodes.Save. LoadStartupAsync and
        /// ResetToFactoryAsync below differ only in the function code, Load or Reset.
        /// </summary>
        public async Task SaveToFlashAsync()
        {
            try
            {
                await SendAsync(IMUCommands.BuildConfigAll(FunctionCodes.Save), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }

        public async Task LoadStartupAsync()
        {
            try
            {
                await SendAsync(IMUCommands.BuildConfigAll(FunctionCodes.Load), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }
        public async Task ResetToFactoryAsync()
        {
            try
            {
                await SendAsync(IMUCommands.BuildConfigAll(FunctionCodes.Reset), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }

        #endregion

        #region Read Settings

        /// <summary>
        /// The model is requested before the firmware version because the GetDeviceFW branch of
        /// ProcessBaseMessage reads ProductName. The model reply also builds ProductOptions, which
        /// ReadIMUInfoAsync then reads.
        /// </summary>
        public async Task ReadBaseInfoAsync()
        {
            try
            {
                await SendAsync(BaseCommands.BuildGetDeviceSN(), timeOut);
                await SendAsync(BaseCommands.BuildGetDeviceModel(), timeOut);
                await SendAsync(BaseCommands.BuildGetDeviceFW(), timeOut);
                await SendAsync(BaseCommands.BuildGetDeviceCal(), timeOut);
                await SendAsync(BaseCommands.BuildGetDeviceCommands(), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }

        /// <summary>
        /// Queries each IMU setting with FunctionCodes.Request. ProcessIMUMessage parses the
        /// replies into DeviceSettings and into the IsEnabled flags of
        /// ProductOptions.AvailableDataTypes. The data-types and trigger-mode queries follow the
        /// same FirmwareSeries choice as WriteAsync.
        /// </summary>
        public async Task ReadIMUInfoAsync()
        {
            try
            {
                await SendAsync(IMUCommands.BuildGetInternalSampleRate(), timeOut);
                await SendAsync(IMUCommands.BuildDecimationConfig(FunctionCodes.Request, 0), timeOut);
                await SendAsync(IMUCommands.BuildBaudRateConfig(FunctionCodes.Request, 0), timeOut);
                await SendAsync(IMUCommands.BuildGyroRangeConfig(FunctionCodes.Request, GyroRange.G240), timeOut);

                if (ProductOptions.HasSettableAccel)
                    await SendAsync(IMUCommands.BuildAccelRangeConfig(FunctionCodes.Request, AccelRange.A15), timeOut);

                if (ProductOptions.HasSettableAuxAccel)
                    await SendAsync(IMUCommands.BuildAuxAccelRangeConfig(FunctionCodes.Request, AccelRange.A15), timeOut);

                await SendAsync(IMUCommands.BuildFilterConfig(FunctionCodes.Request, FilterCode.NoFilter), timeOut);

                if (FirmwareSeries == FirmwareSeriesType.MS3020_R_1_0)
                    await SendAsync(IMUCommands.BuildDataTypesConfig(FunctionCodes.Request, new List<DataType>()), timeOut);
                else
                    await SendAsync(IMUCommands.BuildDataTypesConfigFixed(FunctionCodes.Request, new List<DataType>()), timeOut);

                await SendAsync(IMUCommands.BuildDataOnOff(FunctionCodes.Request, 0), timeOut);

                if (FirmwareSeries != FirmwareSeriesType.MS3020_R_1_0)
                    await SendAsync(IMUCommands.BuildTriggerModeOnOff(FunctionCodes.Request, 0), timeOut);
            }
            catch (System.OperationCanceledException)
            {
                vm.Logger.Error("No response from device.");
                WaitingForACK = false;
            }
        }
        #endregion

        #region Connection

        /// <summary>
        /// Toggles the connection. When connecting, it resets DeviceSettings and the readouts,
        /// opens the port and then runs the read sequences. The outer catch logs failures such as
        /// Open throwing, and IsConnected then stays false. The inner catch keeps a timeout during
        /// the reads from being reported as a connection failure.
        /// </summary>
        async void OnConnect()
        {
            if (!IsConnected)
            {
                try
                {
                    // A fresh object means values from a previous device do not carry over. It
                    // also keeps PlotDecimation and the reply handlers from seeing null.
                    DeviceSettings = new DeviceSettings();

                    vm.Pressure = 0;
                    vm.Temperature = 0;
                    // A new Parser is made for each connection, before the port can raise
                    // DataReceived.
                    parser = new Parser();
                    serialPort = new SerialPort(CurrentComPort, (int)CurrentBaudRate);
                    serialPort.DataReceived += HandleIncomingData;

                    serialPort.Open();

                    IsConnected = true;

                    vm.Logger.Info("Connected");
                    WaitingForACK = false;

                    try
                    {
                        await ReadBaseInfoAsync();
                        await ReadIMUInfoAsync();
                    }
                    catch (System.OperationCanceledException)
                    {
                        vm.Logger.Error("No response from device.");
                        WaitingForACK = false;
                    }
                }
                catch (Exception e)
                {
                    vm.Logger.Error(e.Message);
                }
            }
            else
            {
                // Detaching first stops new callbacks. A callback already running that reads after
                // Close gets InvalidOperationException, which HandleIncomingData swallows.
                serialPort.DataReceived -= HandleIncomingData;
                serialPort.Close();
                IsConnected = false;
                vm.Logger.Info("Disconnected");
            }
        }




        #endregion

        #region Incoming Data

        /// <summary>
        /// SerialPort.Write throws InvalidOperationException when the port is not open, and
        /// SendAsync turns that into OperationCanceledException.
        /// </summary>
        public void Send(List<byte> msg)
        {
            vm.Logger.Debug("TX:  " + ToHex(msg));
            serialPort.Write(msg.ToArray(), 0, msg.Count());
        }

        public async Task SendAsync(List<byte> msg, int timeout)
        {

            try
            {
                // The flag is set before the write, so a reply that arrives immediately can clear
                // it. If it were set afterwards, such a reply could be lost and the loop would
                // wait the full timeout.
                WaitingForACK = true;

                Send(msg);

                // The timeout clock starts after the write, so each command gets the full 10 s.
                // Any Base or IMU reply clears the flag, whichever command it answers.
                var source = new CancellationTokenSource(TimeSpan.FromSeconds(timeout));
                var token = source.Token;

                // This loops until ProcessMessage clears WaitingForACK on the serial thread, or
                // until timeout seconds pass. On timeout, ThrowIfCancellationRequested raises
                // OperationCanceledException, which the await passes on to the calling method.
                await Task.Run(() =>
                {
                    while (WaitingForACK)
                    {
                        token.ThrowIfCancellationRequested();
                    }
                });
            }
            catch (InvalidOperationException e)
            {
                // A closed port ends the sequence as a missing reply does, in the caller's catch.
                throw new OperationCanceledException(e.Message, e);
            }
        }


        /// <summary>
        /// Runs on the SerialPort event thread. It reads every byte currently buffered, hands the
        /// bytes to Parser.Parse, and processes each returned message that passes its checksum.
        /// </summary>
        void HandleIncomingData(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] serialBuffer;
            SerialPort sp = (SerialPort)sender;

            try
            {
                serialBuffer = new byte[sp.BytesToRead];
                sp.Read(serialBuffer, 0, serialBuffer.Length);
            }
            catch (InvalidOperationException)
            {
                return;
            }

            var messages = parser.Parse(serialBuffer);
            foreach (var msg in messages)
            {
                if (Packet.VerifyCheckSum(msg))
                {
                    ProcessMessage(msg);
                }
                else
                {
                    if(CS_Count++ < 2 )vm.Logger.Error("Bad CS: " + ToHex(msg));
                }
            }
        }

        /// <summary>
        /// Base and IMU replies always clear WaitingForACK, even on a NACK or an unhandled code, so
        /// SendAsync moves on instead of timing out. Data messages never touch the flag, and any
        /// other type is logged in hex.
        /// </summary>
        void ProcessMessage(List<byte> msg)
        {

            switch (Packet.GetCommandType(msg))
            {
                case Packet.CommandType.Base:
                    vm.Logger.Trace("RX:  " + ToHex(msg));
                    ProcessBaseMessage(msg);
                    WaitingForACK = false;
                    break;

                case Packet.CommandType.IMU:
                    if(ProcessIMUMessage(msg))
                        vm.Logger.Trace("RX:  " + ToHex(msg));
                    else
                        vm.Logger.Error("RX:  " + ToHex(msg));

                    WaitingForACK = false;
                    break;

                case Packet.CommandType.IMU_DATA:
                    SampleCount++;
                    var data = IMUData.ProcessDataMessage(msg);

                    // With PlotDecimation 16, messages with cnt 0, 16, 32 and so on update the UI,
                    // and the rest only feed the flags and the save file below.
                    if (cnt++%PlotDecimation == 0)
                    {
                        foreach (var item in data.Data)
                        {
                            switch (item.Code)
                            {
                                case (int)DataType.ScaledPressure:
                                    vm.Pressure = item.Data[0];
                                    break;
                                case (int)DataType.ScaledTemperature:
                                    vm.Temperature = item.Data[0];
                                    break;
                                case (int)DataType.DeltaTheta:
                                    // Plot indexes 0, 1 and 2 match PlotViews[0..2], which
                                    // ItemPropertyChanged enables from DeltaTheta, DeltaVelocity
                                    // and ScaledMag.
                                    if (!vm.IsRawPlot)
                                        vm.Plots.Update(item.Data, 0);
                                    break;
                                case (int)DataType.DeltaVelocity:
                                    if (!vm.IsRawPlot)
                                        vm.Plots.Update(item.Data, 1);
                                    break;
                                case (int)DataType.ScaledMag:
                                    if (!vm.IsRawPlot)
                                        vm.Plots.Update(item.Data, 2);
                                    break;
                                // Updates the plots whatever the IsRawPlot setting is. The
                                // temperature is the mean of three elements, for example 20, 21
                                // and 22 give 21.0.
                                case (int)DataType.MS3020Raw:
                                    vm.Plots.Update(item.Data);
                                    vm.Pressure = item.Data[33];
                                    vm.Temperature = (item.Data[26] + item.Data[27] + item.Data[28]) / 3.0;
                                    break;
                            }
                        }

                        // Bit2 and Bit3 follow the decimated messages only. Bit0 and Bit1 below
                        // are checked on every message.
                        if (data.TimeStamp != null)
                        {
                            vm.TimeStamp = GPStime.GPStoDateTime(data.TimeStamp.WeekNumber, data.TimeStamp.TimeOfWeek).ToString();

                            vm.Bit2 = ((data.TimeStamp.Flags & TimeStampFlags.GPS1PPS) == TimeStampFlags.GPS1PPS);
                            vm.Bit3 = ((data.TimeStamp.Flags & TimeStampFlags.GPSValid) == TimeStampFlags.GPSValid);
                        }
                    }

                    if (data.TimeStamp != null)
                    {
                        // The flags only set Bit0 and Bit1 and restart their timers. This code
                        // never clears them.
                        if ((data.TimeStamp.Flags & TimeStampFlags.ValueSinceLastOutput) == TimeStampFlags.ValueSinceLastOutput)
                        {
                            vm.Bit0 = true;
                            vm._Bit0_timer.Start();
                        }

                        if ((data.TimeStamp.Flags & TimeStampFlags.BuiltInTest) == TimeStampFlags.BuiltInTest)
                        {
                            vm.Bit1 = true;
                            vm._Bit1_timer.Start();
                        }
                    }

                    // Every data message is written, not only the decimated ones.
                    if (vm.SaveFile.IsSaving)
                    {
                        vm.SaveFile.Write(data.ToString());
                    }
                    break;

                default:
                    //Diagnostics
                    vm.Logger.Error(ToHex(msg));
                    break;
            }
        }


        /// <summary>
        /// Returns false on a NACK or an unknown command code, and ProcessMessage then logs the
        /// message as an error. MessageBox.Show is modal and blocks the serial thread until it is
        /// dismissed, so WaitingForACK is cleared only after that.
        /// </summary>
        bool ProcessIMUMessage(List<byte> msg)
        {
            ACKCode ackCode = Packet.ProcessACK(msg);

            if (ackCode != ACKCode.OK)
            {
                return false;
            }

            // Only replies whose payload length is above 4 are parsed. Shorter ones count as a
            // plain acknowledgement and return true.
            if ((ackCode == ACKCode.OK) && (msg[Packet.PayloadSize_IDX] > 4))
            {
                switch (IMUCommands.GetCommandCode(msg))
                {
                    case IMUOutput.GetInternalRate:
                        DeviceSettings.InternalSampleRate = IMUCommands.ParseInternalRate(msg);
                        break;
                    case IMUOutput.SampleRateConfig:
                        DeviceSettings.Decimation = IMUCommands.ParseSampleRateReply(msg);
                        break;
                    case IMUOutput.BaudRateConfig:
                        DeviceSettings.Baudrate = IMUCommands.ParseBaudRateReply(msg);
                        break;
                    case IMUOutput.AccelRangeConfig:
                        DeviceSettings.AccelRange = IMUCommands.ParseAccelRangeConfigReply(msg);
                        break;
                    case IMUOutput.AuxAccelRangeConfig:
                        DeviceSettings.AuxAccelRange = IMUCommands.ParseAccelRangeConfigReply(msg);
                        break;
                    case IMUOutput.GyroRangeConfig:
                        DeviceSettings.GyroRange = IMUCommands.ParseGyroRangeConfigReply(msg);
                        break;
                    case IMUOutput.FilterConfig:
                        DeviceSettings.FilterCode = IMUCommands.ParseFilterConfigReply(msg);
                        break;
                    case IMUOutput.DataOnOff:
                        DeviceSettings.DataOnOff = IMUCommands.ParseDataOnOffReply(msg);
                        break;
                    case IMUOutput.TriggerModeOnOff:
                        DeviceSettings.TriggerModeOnOff = IMUCommands.ParseTriggerModeOnOffReply(msg);
                        break;
                    case IMUOutput.DataTypesConfig:
                        List<DataType> dataTypes = IMUCommands.ParseDataTypeConfigReply(msg);
                        // Sets IsEnabled on every available line, clearing lines the reply leaves
                        // out. Each change can raise ItemPropertyChanged on this serial thread
                        // through the subscriptions made on the model reply.
                        foreach (var item in ProductOptions.AvailableDataTypes)
                        {
                            if(dataTypes.Contains(item.DataType))
                            {
                                item.IsEnabled = true;
                            }
                            else
                            {
                                item.IsEnabled = false;
                            }

                        }
                        break;

                    case IMUOutput.DataTypesConfigFixed:
                        List<DataType> dataTypesFixed = IMUCommands.ParseDataTypeConfigFixedReply(msg);
                        foreach (var item in ProductOptions.AvailableDataTypes)
                        {
                            if (dataTypesFixed.Contains(item.DataType))
                            {
                                item.IsEnabled = true;
                            }
                            else
                            {
                                item.IsEnabled = false;
                            }

                        }
                        break;
                    default:
                        MessageBox.Show("Unhandled Command: " + IMUCommands.GetCommandCode(msg).ToString("X"));
                        return false;

                }
            }

            return true;

        }


        /// <summary>
        /// Unlike the IMU path, a NACK is logged here with its code. Replies with a payload length
        /// of 4 or less count as plain acknowledgements and return true.
        /// </summary>
        bool ProcessBaseMessage(List<byte> msg)
        {

            ACKCode ackCode = Packet.ProcessACK(msg);

            if (ackCode != ACKCode.OK)
            {
                vm.Logger.Error("NACK received. Error Code: " + ackCode.ToString());
                return false;
            }

            if ((ackCode == ACKCode.OK) && (msg[Packet.PayloadSize_IDX] > 4))
            {
                switch (BaseCommands.GetCommandCode(msg))
                {
                    case BaseOutput.GetDeviceModel:
                        DeviceSettings.ProductName = BaseCommands.ParseDeviceSetting(msg, true);
                        // Each model reply builds a new ProductOptions, and the handlers below are
                        // attached to the new lines.
                        ProductOptions = ProductOptionsFactory.Create(DeviceSettings.ProductName, "", _useEverything);
                        if(_useRaw)
                        {
                            // Each line is inserted at index 0, so they end up at the top in
                            // reverse order: MS3050Individual, MS3050Gyros, MS3050ZGyros,
                            // MS3012Gyros, MS3013YGyros, Raw.
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3020Raw, Desc = "Raw" });
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3013YGyros, Desc = "MS3013 Y Gyros" });
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3012Gyros, Desc = "MS3012 Gyros" });
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3050ZGyros, Desc = "MS3050 Z Gyros" });
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3050Gyros, Desc = "MS3050 Gyros" });
                            ProductOptions.AvailableDataTypes.Insert(0,new DataTypeLine { IsEnabled = false, DataType = DataType.MS3050Individual, Desc = "MS3050 Individual" });
                        }

                        if (_useSn)
                        {
                            ProductOptions.AvailableDataTypes.Add(new DataTypeLine { IsEnabled = false, DataType = DataType.SerialNumber, Desc = "Serial Number" });
                        }
                        
                        if (_useCbit1)
                        {
                            ProductOptions.AvailableDataTypes.Add(new DataTypeLine { IsEnabled = false, DataType = DataType.CBIT1, Desc = "CBIT1" });
                            ProductOptions.AvailableDataTypes.Add(new DataTypeLine { IsEnabled = false, DataType = DataType.MS3025BitAccelTemp, Desc = "BIT_AccelTemp" });
                            ProductOptions.AvailableDataTypes.Add(new DataTypeLine { IsEnabled = false, DataType = DataType.MS3025BitGyro, Desc = "BIT_Gyro" });
                        }

                        // Existing lines are subscribed here. Lines added or removed later are
                        // handled by AvailableDataTypes_CollectionChanged.
                        foreach (var l in ProductOptions.AvailableDataTypes)
                        {
                            l.PropertyChanged += ItemPropertyChanged;
                        }
                        ProductOptions.AvailableDataTypes.CollectionChanged += AvailableDataTypes_CollectionChanged;

                        break;
                    case BaseOutput.GetDeviceSN:
                        DeviceSettings.SerialNumber = BaseCommands.ParseDeviceSetting(msg, true);
                        break;
                    case BaseOutput.GetDeviceFW:
                        DeviceSettings.FirmwareVersion = BaseCommands.ParseDeviceSetting(msg, true);
                        // R_1_0 needs both a "R_1_0_" version and an MS3020 product. A version
                        // containing "R_1_1_" gives MS3020_R_1_1 for any product, and anything
                        // else is Generic, for example an "R_1_0_" version on another product.
                        if(DeviceSettings.FirmwareVersion.Contains("R_1_0_") && DeviceSettings.ProductName.Contains("MS3020"))
                        {
                            FirmwareSeries = FirmwareSeriesType.MS3020_R_1_0;
                        }
                        else if(DeviceSettings.FirmwareVersion.Contains("R_1_1_"))
                        {
                            FirmwareSeries = FirmwareSeriesType.MS3020_R_1_1;
                        }
                        else
                        {
                            FirmwareSeries = FirmwareSeriesType.Generic;
                        }
                        break;
                    case BaseOutput.GetDeviceCal:
                        DeviceSettings.CalDate = BaseCommands.ParseDeviceSetting(msg, true);
                        break;
                    case BaseOutput.GetDeviceCommands:
                        DeviceSettings.Commands = BaseCommands.ParseDeviceStructures(msg);
                        break;

                    default:
                        vm.Logger.Error("Unhandled Command: " + BaseCommands.GetCommandCode(msg).ToString("X"));
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits plus a space, so {0x0A, 0xFF} gives "0A FF "
        /// and an empty list gives an empty string.
        /// </summary>
        string ToHex(List<byte> msg)
        {
            StringBuilder sb = new StringBuilder();

            foreach (byte b in msg)
            {
                sb.Append(b.ToString("X2")).Append(" ");
            }

            return sb.ToString();
        }

        #endregion

        #region Collections



        /// <summary>
        /// Keeps ItemPropertyChanged attached to exactly the lines in the collection as they are
        /// added or removed. For a Reset event both lists are null, so no subscription changes.
        /// </summary>
        public void AvailableDataTypes_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
        }


        /// <summary>
        /// Single requires exactly one line each for ScaledTemperature, DeltaTheta, DeltaVelocity and
        /// TimeStamp, and throws otherwise. ScaledPressure and ScaledMag may be absent, and
        /// then count as not selected.
        /// </summary>
        public void ItemPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {

            // Recomputes all six selections whenever any property of any line changes, whatever
            // the property name. It runs on the thread that made the change, which is the serial
            // thread when a data-types reply arrives.
            vm.IsTemperatureSelected = ProductOptions.AvailableDataTypes.Where(x => x.DataType == DataType.ScaledTemperature).Single().IsEnabled;
            vm.IsPressureSelected = ProductOptions.AvailableDataTypes.Where(x => x.DataType == DataType.ScaledPressure).SingleOrDefault()?.IsEnabled ?? false;
            vm.Plots.PlotViews[0].IsEnabled = ProductOptions.AvailableDataTypes.Where(x => x.DataType== DataType.DeltaTheta).Single().IsEnabled;
            vm.Plots.PlotViews[1].IsEnabled = ProductOptions.AvailableDataTypes.Where(x => x.DataType == DataType.DeltaVelocity).Single().IsEnabled;

            vm.Plots.PlotViews[2].IsEnabled = ProductOptions.AvailableDataTypes.Where(x => x.DataType== DataType.ScaledMag).SingleOrDefault()?.IsEnabled ?? false;

            vm.IsTimeStampSelected = ProductOptions.AvailableDataTypes.Single(x => x.DataType == DataType.TimeStamp).IsEnabled;
        }
        
        #endregion
    }
}
