/*
 * Sets the RevB gyro table, 75–1920 deg/sec, and a new accelerometer table in Initialize, which
 * runs before the base constructor builds data types.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3025R_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            // Same 2g–40g set without 10g; the magnetometer is explicitly off.
            AccelRanges = new System.Collections.Generic.Dictionary<AccelRange, string>() { { AccelRange.A2, "2g" }, { AccelRange.A4, "4g" }, { AccelRange.A8, "8g" }, { AccelRange.A20, "20g" }, { AccelRange.A40, "40g" }, { AccelRange.Empty, "" } };
            // Matches the property default; with no flag set the data list holds six lines.
            HasMagnetometer = false;
        }
    }
}
