/*
 * One-byte function selector codes numbered from 1 (Use) to 6 (UseNoAck).
 */
namespace TALVEVEX
{
	public enum FunctionCodes:byte {Use=1,Request,Save,Load,Reset,UseNoAck}
}
