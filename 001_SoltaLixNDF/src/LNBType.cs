/*
 * Enumerates LNB kinds Single, Universal and OCS, valued 0, 1 and 2.
 */
namespace SoltaLix.NDF
{
	public enum LNBType
	{
		Single = 0, Universal = 1, OCS = 2
	}
}
