/*
 * Sets RevB gyro ranges, a magnetometer, and an accel table built here that mixes the low and high
 * ranges but leaves out 10g.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025MR_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.A2, "2g" }, { AccelRange.A4, "4g" }, { AccelRange.A8, "8g" }, { AccelRange.A20, "20g" }, { AccelRange.A40, "40g" }, { AccelRange.Empty, "" } };
            HasMagnetometer = true;
        }
    }
}
