/*
 * Sets only gyro ranges; AccelRanges stays null, so accel is not settable.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class MS3010_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
        }
    }
}
