/*
 * Enumerates positioner control modes, with Both valued 3 after DISEqC_v12 and USALS.
 */
namespace SoltaLix.NDF
{
	public enum PositionerMode
	{
		Off = 0, DISEqC_v12 = 1, USALS = 2, Both = 3
	}
}
