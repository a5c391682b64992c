using TALVEVEX;
using System.Collections.Generic;

namespace ProductionOptionsLib
{
    internal class IL3012H_ProductionOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            AccelRanges = HighAccelRanges;

            // Replaces the base filter list so None2 is offered.
            FilterOptions = new Dictionary<FilterCode, string>() { { FilterCode.None, "None" }, { FilterCode.None2, "None2" }, { FilterCode.Hz10, "10Hz" },
                { FilterCode.Hz25, "25Hz" }, { FilterCode.Hz50, "50Hz" }, { FilterCode.Hz75, "75Hz" }, { FilterCode.Hz100, "100Hz" }, { FilterCode.Hz150, "150Hz" },
                { FilterCode.Hz200, "200Hz" }, { FilterCode.NotSupported, "" }};
            // Adds 2000000 to the default baud list.
            Baudrates = new List<uint> { 2000000, 921600, 460800, 230400, 115200, 57600, 19200, 9600 };
        }
    }
}
