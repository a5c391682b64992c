using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025MR_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            // Mixes low and high ranges but omits 10g, so it matches neither shared table.
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.Range2g, "2g" }, { AccelRange.Range4g, "4g" }, { AccelRange.Range8g, "8g" }, { AccelRange.Range20g, "20g" }, { AccelRange.Range40g, "40g" }, { AccelRange.NotSupported, "" } };
            HasMagnetometer = true;
        }
    }
}
