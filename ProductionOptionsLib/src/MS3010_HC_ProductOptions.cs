/*
 * Sets the full gyro table and the 10 to 40 g accel table, with no magnetometer.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class MS3010_HC_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            AccelRanges = HighAccelRanges;                        
        }
        
    }
}
