/*
 * Sets only the full gyro table, with no optional sensors.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3020_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
        }
    }
}
