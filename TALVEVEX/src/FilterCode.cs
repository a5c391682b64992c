/*
 * Filter setting codes sent as one byte, with Empty set to 0xFF.
 */
namespace TALVEVEX
{
	public enum FilterCode:byte {NoFilter,F25,F50,F75,F100,F10,F150,F200,NoFilter2,Empty=0xFF};
}
