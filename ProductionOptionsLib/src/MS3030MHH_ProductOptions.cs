/*
 * Has the MS3030HH settings plus a magnetometer: RevB gyro and 10 to 40 g accel ranges.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3030MHH_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = HighAccelRanges;
            HasMagnetometer = true;
        }
    }
}
