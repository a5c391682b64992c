/*
 * Options for any unrecognized product name: all gyro ranges, 10 to 40 g accel ranges and a
 * magnetometer.
 */
using TALVEVEX;

namespace ProductionOptionsLib
{
    internal class Default_ProductOptions : ProductOptions
    {
       
        protected override void Initialize()
        {
            GyroRanges = AllGyroRanges;
            AccelRanges = HighAccelRanges;
            HasMagnetometer = true;
        }        
    }
}
