/*
 * Field type codes for data packets: scaled quantities run from 0x81 to 0x8C, and raw or
 * device-specific layouts use explicit blocks from 0xAA.
 */
namespace TALVEVEX
{
	public enum DataType:int  { ScaledAccel=0x81,ScaledGyro,ScaledMag,DeltaTheta,DeltaVelocity,ScaledPressure,
		ScaledTemperature,TimeStamp, ScaledAuxAccel, SensorOverRange, CBIT1, HighGDeltaVelocity, 
		ToroRaw = 0xAA, MS3020Raw, MS3050Raw, RevolveG2, MS3050Gyros, MS3010Raw, MS3050ZGyros, MS3030Raw, 
	 MS3050Individual, MS_BMI_EVAL, MS3011Raw, MS3012Raw, MS3025Raw, IAMRaw, MS3025RawRev2, MS3025BitAccelTemp, MS3025BitGyro,SerialNumber=0xE1,
        /// <summary>
        /// Numbering restarts at 0xBE, so this block ends at 0xC6 and stays clear of the 0xAA to
        /// 0xBA block.
        /// </summary>
        MS3013RawOld = 0xBE, MS3012Gyros, MS3013YGyros, MS3012_3Raw, MS3013C_Raw, MS3005Raw, MS3006Raw, MS3013Raw, MS3014Raw}
}
