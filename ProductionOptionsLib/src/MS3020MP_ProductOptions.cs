/*
 * Sets full gyro ranges with a magnetometer and pressure, which add those data types.
 */
namespace ProductionOptionsLib
{
    public class MS3020MP_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            HasMagnetometer = true;
            HasPressure = true;
        }
    }
}
