/*
 * Sets RevB gyro ranges with the 2 to 8 g accel table, and no optional sensors.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3030_ProductOptions : ProductOptions
    {
        protected override void Initialize()            
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;            
        }
    }
}
