/*
 * Describes one device model: its selectable accel, aux accel and gyro ranges, its filter options
 * and baud rates, feature flags, and the list of data types a user can pick. Each concrete class
 * overrides Initialize to assign some of the protected range tables to the public properties and
 * to set flags. The base constructor runs Initialize first and only then builds
 * AvailableDataTypes, so the list reflects what Initialize set. A range property left null means
 * that range cannot be set, which the HasSettable properties report.
 */
using TALVEVEX;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ProductionOptionsLib
{
    public abstract class ProductOptions : IProductOptions
    {
        /// <summary>
        /// Called from the base constructor before any derived constructor body runs; field
        /// initializers have already run, so the protected tables and the default FilterOptions and
        /// Baudrates can be read or replaced here.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// These three stay null unless Initialize assigns them; assigning a protected table stores
        /// that same dictionary instance, so changes through the property reach the table.
        /// </summary>
        public Dictionary<AccelRange, string> AccelRanges { get; protected set; }
        public Dictionary<AccelRange, string> AuxAccelRanges { get; protected set; }
        public Dictionary<GyroRange, string> GyroRanges { get; protected set; }
        /// <summary>
        /// Default filter list without NoFilter2; subclasses may replace it in Initialize.
        /// </summary>
        public Dictionary<FilterCode, string> FilterOptions { get; protected set; } = new Dictionary<FilterCode, string>() { { FilterCode.NoFilter, "None" }, { FilterCode.F10, "10Hz" },
                { FilterCode.F25, "25Hz" }, { FilterCode.F50, "50Hz" }, { FilterCode.F75, "75Hz" }, { FilterCode.F100, "100Hz" }, { FilterCode.F150, "150Hz" },
                { FilterCode.F200, "200Hz" }, { FilterCode.Empty, "" } };
        
        /// <summary>
        /// Fastest rate first; IL3013 replaces this with a list that starts at 2000000.
        /// </summary>
        public IEnumerable<uint> Baudrates { get; protected set; } = new List<uint> { 921600, 460800, 230400, 115200, 57600, 19200, 9600 };
        public ObservableCollection<DataTypeLine> AvailableDataTypes { get; protected set; }
        public bool HasMagnetometer { get; protected set; }
        public bool HasPressure { get; protected set; }
        public bool HasAuxAccel { get; protected set; }
        public bool HasHighGDelta { get; protected set; }
        public bool HasCBIT1 { get; protected set; }
        /// <summary>
        /// A non-null AuxAccelRanges alone is enough to add the aux acceleration data type, even
        /// when HasAuxAccel is false.
        /// </summary>
        public bool HasSettableAuxAccel { get { return AuxAccelRanges != null; } }
        public bool HasSettableAccel { get { return AccelRanges != null; } }
        public bool HasSettableGyro { get { return GyroRanges != null; } }

        /// <summary>
        /// Every table ends with Empty mapped to an empty label, so a value outside the
        /// device's set still finds an entry.
        /// </summary>
        protected Dictionary<AccelRange, string> LowAccelRanges = new Dictionary<AccelRange, string>() { { AccelRange.A2, "2g" }, { AccelRange.A4, "4g" }, { AccelRange.A8, "8g" }, { AccelRange.Empty, "" } };
        protected Dictionary<AccelRange, string> HighAccelRanges = new Dictionary<AccelRange, string>() { { AccelRange.A10, "10g" }, { AccelRange.A20, "20g" }, { AccelRange.A40, "40g" }, { AccelRange.Empty, "" } };
        protected Dictionary<GyroRange, string> AllGyroRanges = new Dictionary<GyroRange, string>() { { GyroRange.G120, "120 deg/sec" }, { GyroRange.G240, "240 deg/sec" }, { GyroRange.G480, "480 deg/sec" }, { GyroRange.G960, "960 deg/sec" }, { GyroRange.G1920, "1920 deg/sec" }, { GyroRange.Empty, "" } };
        protected Dictionary<GyroRange, string> EGyroRanges = new Dictionary<GyroRange, string>() { { GyroRange.G120, "120 deg/sec" }, { GyroRange.G240, "240 deg/sec" }, { GyroRange.G480, "480 deg/sec" }, { GyroRange.Empty, "" } };
        /// <summary>
        /// The RevB gyro tables replace 120 and 240 with 75 and 200 deg/sec; the E tables stop at
        /// 480.
        /// </summary>
        protected Dictionary<GyroRange, string> AllGyroRangesRevB = new Dictionary<GyroRange, string>() { { GyroRange.G75, "75 deg/sec" }, { GyroRange.G200, "200 deg/sec" }, { GyroRange.G480, "480 deg/sec" }, { GyroRange.G960, "960 deg/sec" }, { GyroRange.G1920, "1920 deg/sec" }, { GyroRange.Empty, "" } };
        protected Dictionary<GyroRange, string> EGyroRangesRevB = new Dictionary<GyroRange, string>() { { GyroRange.G75, "75 deg/sec" }, { GyroRange.G200, "200 deg/sec" }, { GyroRange.G480, "480 deg/sec" }, { GyroRange.Empty, "" } };

        /// <summary>
        /// Add order sets display order, and every entry starts disabled. Six entries are always
        /// added, the accel one even when AccelRanges is null. For example, MS3020MP sets
        /// HasMagnetometer and HasPressure, giving eight: gyro, accel, mag, delta theta, delta
        /// velocity, pressure, temperature, time stamp.
        /// </summary>
        public ProductOptions()
        {
            // Must run before the flag checks below, which read what Initialize set.
            Initialize();

            AvailableDataTypes = new ObservableCollection<DataTypeLine>();
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledGyro, Desc = "Angular Rate" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledAccel, Desc = "Acceleration" });
            if (HasMagnetometer)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledMag, Desc = "Magnetic Field" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.DeltaTheta, Desc = "Delta Theta" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.DeltaVelocity, Desc = "Delta Velocity" });
            if (HasPressure)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledPressure, Desc = "Pressure" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledTemperature, Desc = "Temperature" });
            // MS3030H and MS3030MH reach this through AuxAccelRanges, IL3013 through HasAuxAccel.
            if (HasSettableAuxAccel || HasAuxAccel)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.ScaledAuxAccel, Desc = "Aux Acceleration" });
            if (HasHighGDelta)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.HighGDeltaVelocity, Desc = "High G Delta Velocity" });
            AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.TimeStamp, Desc = "Time Stamp" });
            if (HasCBIT1)
                AvailableDataTypes.Add(new DataTypeLine() { IsEnabled = false, DataType = DataType.CBIT1, Desc = "CBIT1" });
        }
    }
}
