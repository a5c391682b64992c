/*
 * Sets full gyro ranges plus a magnetometer; accel range is not settable.
 */
namespace ProductionOptionsLib
{
    public class MS3020M_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            HasMagnetometer = true;
        }
    }
}
