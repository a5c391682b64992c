/*
 * Reply codes matching IMUInput, each being its input code plus 0x80: 0x81 to 0x8D, and 0xD0.
 */
namespace TALVEVEX
{
	public enum IMUOutput:int {BaudRateConfig=0x81,ConingAndScullingConfig,FilterConfig,SampleRateConfig,
		DataTypesConfig,GetInternalRate,AccelRangeConfig,GyroRangeConfig,ConfigAll,DataOnOff,
		TriggerModeOnOff,DataTypesConfigFixed,AuxAccelRangeConfig,
        SetInertialLabsMode=0xD0}
}
