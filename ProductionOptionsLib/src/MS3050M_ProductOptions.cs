/*
 * Sets RevB gyro ranges, 2 to 8 g accel ranges and a magnetometer, the same as MS3030M.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3050M_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;
            HasMagnetometer = true;
        }   
    }
}
