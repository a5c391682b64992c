/*
 * Chooses the RevB gyro table, 75–1920 deg/sec, and a new accelerometer table in Initialize, which
 * the base constructor runs before deriving data types.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025E_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            // 2g–40g without 10g; no magnetometer line.
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.A2, "2g" }, { AccelRange.A4, "4g" }, { AccelRange.A8, "8g" }, { AccelRange.A20, "20g" }, { AccelRange.A40, "40g" }, { AccelRange.Empty, "" } };
            // Same as the property default.
            HasMagnetometer = false;
        }
    }
}
