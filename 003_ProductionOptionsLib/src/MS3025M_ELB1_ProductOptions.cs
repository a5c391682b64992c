using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025M_ELB1_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            // Same 2g–40g set without 10g as the other 3025 models.
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.Range2g, "2g" }, { AccelRange.Range4g, "4g" }, { AccelRange.Range8g, "8g" }, { AccelRange.Range20g, "20g" }, { AccelRange.Range40g, "40g" }, { AccelRange.NotSupported, "" } };
            HasMagnetometer = true;
            // Adds the CBIT1 status data line, appended last.
            HasCBIT1 = true;
        }
    }
}
