/*
 * IMU command codes 0x01 to 0x0D in sequence, plus SetInertialLabsMode at 0x50.
 */
namespace TALVEVEX
{
	public enum IMUInput:int {BaudRateConfig=0x01,ConingAndScullingConfig,FilterConfig,SampleRateConfig,
		DataTypesConfig,GetInternalRate,AccelRangeConfig,GyroRangeConfig,ConfigAll,DataOnOff,
		TriggerModeOnOff,DataTypesConfigFixed,AuxAccelRangeConfig,
        SetInertialLabsMode=0x50}
}
