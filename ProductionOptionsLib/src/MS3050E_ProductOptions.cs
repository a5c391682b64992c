/*
 * Sets the reduced RevB gyro table, up to 480 deg/sec, with 10 to 40 g accel ranges.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3050E_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = EGyroRangesRevB;
            AccelRanges = HighAccelRanges;  
        }
    }
}
