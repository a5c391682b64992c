/*
 * Holds a device's identity strings, sampling setup, sensor ranges, two flag bytes and a command
 * list as a bindable object. Each setter stores its value in a backing field and raises
 * PropertyChanged with the property's name, so bound views refresh. SampleRate is the one derived
 * property, computed on read from InternalSampleRate and Decimation. The constructor sets the
 * three range properties and the filter code to Empty; the strings, numbers and list keep their
 * type defaults.
 */
namespace DorlaRa
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using TALVEVEX;

    /// <summary>
    /// Setters do not compare with the old value, so assigning the same value still raises
    /// PropertyChanged. The name strings passed must match the property names exactly, or bindings
    /// will not refresh.
    /// </summary>
    public class DeviceSettings : INotifyPropertyChanged
    {
        private string m_SerialNumber;
        public string SerialNumber 
        {
            get { return m_SerialNumber; }
            set {
                m_SerialNumber = value;
                // The null check is needed because the event has no handlers until something
                // subscribes, as during the constructor, and invoking a null delegate would throw.
                if(PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs("SerialNumber"));
                }
            }
        }

        private string m_ProductName;
        public string ProductName
        {
            get { return m_ProductName; }
            set {
                m_ProductName = value;
                if(PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs("ProductName"));
                }
            }

        }

        /// <summary>
        /// Kept as a plain string; nothing here parses or validates it.
        /// </summary>
        private string m_CalDate;
        public string CalDate
        {
            get { return m_CalDate; }
            set
            {
                m_CalDate = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CalDate"));
                }
            }
        }

        private string m_FirmwareVersion;
        public string FirmwareVersion
        {
            get { return m_FirmwareVersion; }
            set
            {
                m_FirmwareVersion = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FirmwareVersion"));
                }
            }
        }

        /// <summary>
        /// InternalSampleRate and Decimation feed the SampleRate getter, but changing either raises
        /// only its own name, not SampleRate.
        /// </summary>
        private ushort m_InternalSampleRate;
        public ushort InternalSampleRate
        {
            get { return m_InternalSampleRate; }
            set
            {
                m_InternalSampleRate = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("InternalSampleRate"));
                }
            }
        }

        private ushort m_Decimation;
        public ushort Decimation
        {
            get { return m_Decimation; }
            set
            {
                m_Decimation = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Decimation"));
                }
            }
        }

        private uint m_Baudrate;
        public uint Baudrate
        {
            get { return m_Baudrate; }
            set
            {
                m_Baudrate = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Baudrate"));
                }
            }
        }

        private FilterCode m_FilterCode;
        public FilterCode FilterCode
        {
            get { return m_FilterCode; }
            set
            {
                m_FilterCode = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FilterCode"));
                }
            }
        }

        private AccelRange m_AccelRange;
        public AccelRange AccelRange
        {
            get { return m_AccelRange; }
            set
            {
                m_AccelRange = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AccelRange"));
                }
            }
        }

        /// <summary>
        /// Uses the same AccelRange type as AccelRange and is reset to AccelRange.Empty in the
        /// constructor.
        /// </summary>
        private AccelRange m_AuxAccelRange;
        public AccelRange AuxAccelRange
        {
            get { return m_AuxAccelRange; }
            set
            {
                m_AuxAccelRange = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AuxAccelRange"));
                }
            }
        }

        private GyroRange m_GyroRange;
        public GyroRange GyroRange
        {
            get { return m_GyroRange; }
            set
            {
                m_GyroRange = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GyroRange"));
                }
            }
        }

        private int m_SampleRate;
        public int SampleRate
        {
            // Computed on every read: with InternalSampleRate 1000 and Decimation 4 it returns
            // 250, with Decimation 3 integer division gives 333, and Decimation 0 returns 0
            // instead of throwing DivideByZeroException.
            get
            {
                return (Decimation != 0) ? InternalSampleRate / Decimation : 0;
            }
            // Assigning any value raises SampleRate, which makes bound views re-read the computed
            // quotient.
            set {
                m_SampleRate = value;
                if(PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs("SampleRate"));
                }
            }
        }

        /// <summary>
        /// DataOnOff and TriggerModeOnOff are stored as raw bytes with no range check.
        /// </summary>
        private byte m_DataOnOff;
        public byte DataOnOff
        {
            get { return m_DataOnOff; }
            set
            {
                m_DataOnOff = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DataOnOff"));
                }
            }
        }

        private byte m_TriggerModeOnOff;
        public byte TriggerModeOnOff
        {
            get { return m_TriggerModeOnOff; }
            set
            {
                m_TriggerModeOnOff = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TriggerModeOnOff"));
                }
            }
        }

        /// <summary>
        /// Only replacing the list raises PropertyChanged; Add or Remove on the existing list raise
        /// nothing, and the field stays null until assigned.
        /// </summary>
        private List<string> m_Commands;
        public List<string> Commands
        {
            get { return m_Commands; }
            set
            {
                m_Commands = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Commands"));
                }
            }
        }

        public DeviceSettings()
        {
            // These are assigned through the properties, so their setters run. The enum default of
            // 0 is replaced with Empty.
            FilterCode = FilterCode.Empty;
            AccelRange = AccelRange.Empty;
            GyroRange = GyroRange.Empty;
            AuxAccelRange = AccelRange.Empty;
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Handlers run synchronously inside each setter, on the thread that made the assignment.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }

}
