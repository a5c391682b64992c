/*
 * Sets the reduced RevB gyro table, 10 to 40 g accel ranges and a magnetometer for magnetic field
 * data.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    public class MS3030ME_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = EGyroRangesRevB;
            HasMagnetometer = true;
            AccelRanges = HighAccelRanges;
        }
    }
}
