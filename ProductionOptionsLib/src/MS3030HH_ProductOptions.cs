/*
 * Sets RevB gyro ranges with the 10 to 40 g accel table, and no magnetometer.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class MS3030HH_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = HighAccelRanges;
        }
    }
}
