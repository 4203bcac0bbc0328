/*
 * Enumerates LNB power settings Off, v13, v18 and Auto, valued 0 to 3.
 */
namespace SoltaLix.NDF
{
	public enum LNBPower
	{
		Off = 0, v13 = 1, v18 = 2, Auto = 3
	}
}
