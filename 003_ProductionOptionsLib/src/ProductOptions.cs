using TALVEVEX;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ProductionOptionsLib
{
    /// <summary>
    /// Subclasses choose ranges and flags in Initialize; the base constructor then derives the data
    /// type list from them.
    /// </summary>
    public abstract class ProductOptions : IProductOptions
    {
        /// <summary>
        /// Runs from the base constructor, before derived constructors and field initializers of
        /// derived classes, so it should only assign base members.
        /// </summary>
        protected abstract void Initialize();

        public Dictionary<AccelRange, string> AccelRanges { get; protected set; }
        public Dictionary<AccelRange, string> AuxAccelRanges { get; protected set; }
        public Dictionary<GyroRange, string> GyroRanges { get; protected set; }
        /// <summary>
        /// Default filter list without None2; subclasses may replace it in Initialize.
        /// </summary>
        public Dictionary<FilterCode, string> FilterOptions { get; protected set; } = new Dictionary<FilterCode, string>() { { FilterCode.None, "None" }, { FilterCode.Hz10, "10Hz" },
                { FilterCode.Hz25, "25Hz" }, { FilterCode.Hz50, "50Hz" }, { FilterCode.Hz75, "75Hz" }, { FilterCode.Hz100, "100Hz" }, { FilterCode.Hz150, "150Hz" },
                { FilterCode.Hz200, "200Hz" }, { FilterCode.NotSupported, "" } };
        
        /// <summary>
        /// Default baud list, highest first; subclasses that need 2000000 replace the whole list.
        /// </summary>
        public IEnumerable<uint> Baudrates { get; protected set; } = new List<uint> { 921600, 460800, 230400, 115200, 57600, 19200, 9600 };
        public ObservableCollection<DataTypeLine> AvailableDataTypes { get; protected set; }
        public bool HasMagnetometer { get; protected set; }
        public bool HasPressure { get; protected set; }
        public bool HasAuxAccel { get; protected set; }
        public bool HasHighGDelta { get; protected set; }
        public bool HasCBIT1 { get; protected set; }
        /// <summary>
        /// A null range table means the setting cannot be changed, so these flags depend on
        /// subclasses leaving unused tables null.
        /// </summary>
        public bool HasSettableAuxAccel { get { return AuxAccelRanges != null; } }
        public bool HasSettableAccel { get { return AccelRanges != null; } }
        public bool HasSettableGyro { get { return GyroRanges != null; } }

        /// <summary>
        /// Every table ends with NotSupported mapped to an empty label, so a value outside the
        /// device's set still finds an entry.
        /// </summary>
        protected Dictionary<AccelRange, string> LowAccelRanges = new Dictionary<AccelRange, string>() { { AccelRange.Range2g, "2g" }, { AccelRange.Range4g, "4g" }, { AccelRange.Range8g, "8g" }, { AccelRange.NotSupported, "" } };
        protected Dictionary<AccelRange, string> HighAccelRanges = new Dictionary<AccelRange, string>() { { AccelRange.Range10g, "10g" }, { AccelRange.Range20g, "20g" }, { AccelRange.Range40g, "40g" }, { AccelRange.NotSupported, "" } };
        /// <summary>
        /// RevB tables swap 120 and 240 for 75 and 200 deg/sec; the E tables stop at 480.
        /// </summary>
        protected Dictionary<GyroRange, string> AllGyroRanges = new Dictionary<GyroRange, string>() { { GyroRange.Range120, "120 deg/sec" }, { GyroRange.Range240, "240 deg/sec" }, { GyroRange.Range480, "480 deg/sec" }, { GyroRange.Range960, "960 deg/sec" }, { GyroRange.Range1920, "1920 deg/sec" }, { GyroRange.NotSupported, "" } };
        protected Dictionary<GyroRange, string> EGyroRanges = new Dictionary<GyroRange, string>() { { GyroRange.Range120, "120 deg/sec" }, { GyroRange.Range240, "240 deg/sec" }, { GyroRange.Range480, "480 deg/sec" }, { GyroRange.NotSupported, "" } };
        protected Dictionary<GyroRange, string> AllGyroRangesRevB = new Dictionary<GyroRange, string>() { { GyroRange.Range75, "75 deg/sec" }, { GyroRange.Range200, "200 deg/sec" }, { GyroRange.Range480, "480 deg/sec" }, { GyroRange.Range960, "960 deg/sec" }, { GyroRange.Range1920, "1920 deg/sec" }, { GyroRange.NotSupported, "" } };
        protected Dictionary<GyroRange, string> EGyroRangesRevB = new Dictionary<GyroRange, string>() { { GyroRange.Range75, "75 deg/sec" }, { GyroRange.Range200, "200 deg/sec" }, { GyroRange.Range480, "480 deg/sec" }, { GyroRange.NotSupported, "" } };

        /// <summary>
        /// Base field initializers run before this body, so the shared tables already exist when
        /// Initialize reads them.
        /// </summary>
        public ProductOptions()
        {
            // Must come first: the flags checked below are only set by Initialize.
            Initialize();

            // Lines are added in a fixed order, with optional ones placed by their flags; all
            // start disabled.
            AvailableDataTypes = new ObservableCollection<DataTypeLine>();
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.AngularRate, Desc = "Angular Rate" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.Acceleration, Desc = "Acceleration" });
            if (HasMagnetometer)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.MagneticField, Desc = "Magnetic Field" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.DeltaTheta, Desc = "Delta Theta" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.DeltaVelocity, Desc = "Delta Velocity" });
            if (HasPressure)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.Pressure, Desc = "Pressure" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.Temperature, Desc = "Temperature" });
            // Shown when the aux range is settable or when the model only flags an aux
            // accelerometer.
            if (HasSettableAuxAccel || HasAuxAccel)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.AuxAcceleration, Desc = "Aux Acceleration" });
            if (HasHighGDelta)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.HighGDeltaVelocity, Desc = "High G Delta Velocity" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.Timestamp, Desc = "Time Stamp" });
            // CBIT1 is appended after Time Stamp, so it is always the last line when present.
            if (HasCBIT1)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.CBIT1_status, Desc = "CBIT1" });
        }
    }
}
