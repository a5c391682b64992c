/*
 * Maps a product name to the options object that gives that device's ranges, filters, baud rates
 * and data types. Each call to Create constructs a new instance, whose constructor runs the chosen
 * class's Initialize before the object is returned. Several names map to the same class, and any
 * name not listed falls back to a default set.
 */
namespace ProductionOptionsLib
{
    public static class ProductOptionsFactory
    {
        /// <summary>
        /// useEverything is checked before the name, so when it is true productName is ignored and
        /// the returned object holds the union of every gyro and accel table.
        /// </summary>
        public static IProductOptions Create(string productName, string firmwareVersion, bool useEverything = false)
        {
            if (useEverything)
                return new Everything_ProductOptions();

            // Matching is exact and case-sensitive, since a C# string switch compares ordinally; a
            // null or unlisted name reaches the default case.
            switch(productName)
            {
                // The DorreTro names map to the MS3010 family classes.
                case "DorreTro":
                    return new MS3010_ProductOptions();
                case "DorreTro15":
                    return new MS3010_15_ProductOptions();
                case "DorreTroHC":
                    return new MS3010_HC_ProductOptions();
                case "IL-IMU3010LF":
                    return new IL3010LF_ProductionOptions();
                case "IL-IMU3010HF":
                    return new IL3010HF_ProductionOptions();
                // The 3012 variants, with or without the F suffix, reuse the 3010 LF and HF
                // classes.
                case "IL-IMU3012LF":
                    return new IL3010LF_ProductionOptions();
                case "IL-IMU3012HF":
                    return new IL3010HF_ProductionOptions();
                case "IL-IMU3012L":
                    return new IL3010LF_ProductionOptions();
                case "IL-IMU3012H":
                    return new IL3010HF_ProductionOptions();
                case "IL-IMU3013":
                    return new IL3013_ProductionOptions();
                case "IL-IMU3011H":
                    return new IL3011H_ProductionOptions();
                // In this family the M suffix adds a magnetometer and P adds pressure, as each
                // class's Initialize sets.
                case "MS-IMU3020":
                    return new MS3020_ProductOptions();
                case "MS-IMU3020M":
                    return new MS3020M_ProductOptions();
                case "MS-IMU3020P":
                    return new MS3020P_ProductOptions();
                case "MS-IMU3020MP":
                    return new MS3020MP_ProductOptions();
                case "MS-IMU3025M":
                    return new MS3025M_ProductOptions();
                case "MS-IMU3025":
                    return new MS3025_ProductOptions();
                case "MS-IMU3025M-ELB1":
                    return new MS3025M_ELB1_ProductOptions();
                case "MS-IMU3025MR":
                    return new MS3025MR_ProductOptions();
                case "MS-IMU3025R":
                    return new MS3025R_ProductOptions();
                case "MS-IMU3025ME":
                    return new MS3025ME_ProductOptions();
                case "MS-IMU3025E":
                    return new MS3025E_ProductOptions();
                case "MS-IMU3030M":
                    return new MS3030M_ProductOptions();
                case "MS-IMU3030":
                    return new MS3030_ProductOptions();
                case "MS-IMU3030ME":
                    return new MS3030ME_ProductOptions();
                case "MS-IMU3030E":
                    return new MS3030E_ProductOptions();
                case "MS-IMU3030MH":
                    return new MS3030MH_ProductOptions();
                case "MS-IMU3030H":
                    return new MS3030H_ProductOptions();
                case "MS-IMU3030MHH":
                    return new MS3030MHH_ProductOptions();
                case "MS-IMU3030HH":
                    return new MS3030HH_ProductOptions();
                case "MS-IMU3050":
                    return new MS3050_ProductOptions();
                case "MS-IMU3050-BOE1":
                    return new MS3050_BOE1_ProductOptions();
                case "MS-IMU3050E":
                    return new MS3050E_ProductOptions();
                case "MS-IMU3050M":
                    return new MS3050M_ProductOptions();
                case "MS-IMU3050ME":
                    return new MS3050ME_ProductOptions();
                // Unlisted names get all gyro ranges, the 10 to 40 g accel ranges and a
                // magnetometer.
                default:
                    return new Default_ProductOptions();
            }
        }
    }
}
