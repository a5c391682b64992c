/*
 * Fills this model's options inside Initialize, run from the base constructor; it takes the
 * 120–1920 deg/sec gyro table and the 2g–8g accelerometer table and swaps in its own filter and
 * baud lists.
 */
using TALVEVEX;
using System.Collections.Generic;

namespace ProductionOptionsLib
{
    internal class IL3010LF_ProductionOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            // With every optional flag false and AuxAccelRanges null, AvailableDataTypes ends up
            // with six lines, from Angular Rate to Time Stamp.
            AccelRanges = LowAccelRanges;

            // Replaces the base filter list so NoFilter2 is offered.
            FilterOptions = new Dictionary<FilterCode, string>() { { FilterCode.NoFilter, "None" }, { FilterCode.NoFilter2, "None2" }, { FilterCode.F10, "10Hz" },
                { FilterCode.F25, "25Hz" }, { FilterCode.F50, "50Hz" }, { FilterCode.F75, "75Hz" }, { FilterCode.F100, "100Hz" }, { FilterCode.F150, "150Hz" },
                { FilterCode.F200, "200Hz" }, { FilterCode.Empty, "" } };
            // Adds 2000000 to the default baud list.
            Baudrates = new List<uint> { 2000000, 921600, 460800, 230400, 115200, 57600, 19200, 9600 };
        }
    }
}
