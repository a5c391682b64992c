/*
 * Has the same ranges and magnetometer as MS3025MR, plus HasCBIT1, which appends a CBIT1 entry as
 * the last data type.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025M_ELB1_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.A2, "2g" }, { AccelRange.A4, "4g" }, { AccelRange.A8, "8g" }, { AccelRange.A20, "20g" }, { AccelRange.A40, "40g" }, { AccelRange.Empty, "" } };
            HasMagnetometer = true;
            HasCBIT1 = true;
        }
    }
}
