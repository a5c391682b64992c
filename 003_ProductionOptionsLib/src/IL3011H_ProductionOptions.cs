using TALVEVEX;
using System.Collections.Generic;

namespace ProductionOptionsLib
{
    internal class IL3011H_ProductionOptions: ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            AccelRanges = HighAccelRanges;

            // Adds None2 to the filters; baud rates keep the base default without 2000000.
            FilterOptions = new Dictionary<FilterCode, string>() { { FilterCode.None, "None" }, { FilterCode.None2, "None2" }, { FilterCode.Hz10, "10Hz" },
                { FilterCode.Hz25, "25Hz" }, { FilterCode.Hz50, "50Hz" }, { FilterCode.Hz75, "75Hz" }, { FilterCode.Hz100, "100Hz" }, { FilterCode.Hz150, "150Hz" },
                { FilterCode.Hz200, "200Hz" }, { FilterCode.NotSupported, "" }};
        }
    }
}
