/*
 * Sets RevB gyro and 2 to 8 g accel ranges; the high table as settable aux accel adds aux
 * acceleration data.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class MS3030H_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;
            AuxAccelRanges = HighAccelRanges;            
        }
    }
}
