/*
 * Range codes for accelerometer and gyro configuration, each with Empty set to 0xFF.
 */
namespace TALVEVEX
{
	public enum AccelRange:byte {A2,A4,A8,A10,A15,A20,A40,Empty = 0xFF};
	public enum GyroRange:byte {G120=0x01,G240,G480,G960,G1920,G75=0x06,G200,Empty = 0xFF};
}
