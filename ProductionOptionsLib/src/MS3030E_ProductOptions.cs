/*
 * E variant: uses the reduced RevB gyro table, which tops out at 480 deg/sec, with the 10 to 40 g
 * accel ranges.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3030E_ProductOptions : ProductOptions
    {
        public MS3030E_ProductOptions()
        {
            
        }
        protected override void Initialize()
            {
            GyroRanges = EGyroRangesRevB;
            AccelRanges = HighAccelRanges;
        }
    }
}
