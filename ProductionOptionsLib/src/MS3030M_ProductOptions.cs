/*
 * Sets RevB gyro ranges, the 2 to 8 g accel table and a magnetometer for magnetic field data.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3030M_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;
            HasMagnetometer = true;                        
        }
    }
}
