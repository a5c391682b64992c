/*
 * Sets full gyro ranges plus pressure, which adds the pressure data type.
 */
namespace ProductionOptionsLib
{
    public class MS3020P_ProductOptions : ProductOptions
    {
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            HasPressure = true;
        }
    }
}
