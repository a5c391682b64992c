/*
 * Gives this model the 120–1920 deg/sec gyro table and the 10g–40g accelerometer table in
 * Initialize, which the base constructor runs before it derives the data type list.
 */
using TALVEVEX;
using System.Collections.Generic;

namespace ProductionOptionsLib
{
    internal class IL3011H_ProductionOptions: ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            // No flags are set, so the derived list holds six lines, Angular Rate through Time
            // Stamp.
            AccelRanges = HighAccelRanges;

            // Adds NoFilter2 to the filters; baud rates keep the base default without 2000000.
            FilterOptions = new Dictionary<FilterCode, string>() { { FilterCode.NoFilter, "None" }, { FilterCode.NoFilter2, "None2" }, { FilterCode.F10, "10Hz" },
                { FilterCode.F25, "25Hz" }, { FilterCode.F50, "50Hz" }, { FilterCode.F75, "75Hz" }, { FilterCode.F100, "100Hz" }, { FilterCode.F150, "150Hz" },
                { FilterCode.F200, "200Hz" }, { FilterCode.Empty, "" }};
        }
    }
}
