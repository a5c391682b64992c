/*
 * Sets RevB gyro and 2 to 8 g accel ranges, the same as MS3050.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3050_BOE1_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;
        }        
    }
}
