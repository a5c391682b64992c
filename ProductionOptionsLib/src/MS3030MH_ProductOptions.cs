/*
 * Has the MS3030H settings plus a magnetometer: RevB gyro, 2 to 8 g accel, and 10 to 40 g settable
 * aux accel.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class MS3030MH_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRangesRevB;
            AccelRanges = LowAccelRanges;
            AuxAccelRanges = HighAccelRanges;
            HasMagnetometer = true;
        }
    }
}
