/*
 * Enumerates DiSEqC switch modes, with explicit numeric values 0 to 3.
 */
namespace SoltaLix.NDF
{
	public enum DISEqCMode : int
	{
		Off = 0, DISEqC_v10 = 1, DISEqC_v11 = 2, DISEqC_v10_v11 = 3
	}
}
