using TALVEVEX;
using System.Linq;

namespace ProductionOptionsLib
{
    internal class Everything_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            // AllGyroRanges and AllGyroRangesRevB share G480, G960, G1920 and
            // Empty; Except drops those shared pairs so ToDictionary does not throw on a
            // duplicate key.
            GyroRanges = AllGyroRanges.Concat(AllGyroRangesRevB.Except(AllGyroRanges)).ToDictionary(x => x.Key, x => x.Value);
            AccelRanges = LowAccelRanges.Concat(HighAccelRanges.Except(LowAccelRanges)).ToDictionary(x => x.Key, x => x.Value);
            AuxAccelRanges = LowAccelRanges.Concat(HighAccelRanges.Except(LowAccelRanges)).ToDictionary(x => x.Key, x => x.Value);
            // Set before the base constructor builds AvailableDataTypes, so the Magnetic Field
            // line is listed.
            HasMagnetometer = true;
        }
    }
}
