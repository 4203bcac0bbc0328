/*
 * Enumerates polarizations, vertical, horizontal and two circular, valued 0 to 3.
 */
namespace SoltaLix.NDF
{
	public enum Polarity
	{
		Vertical = 0, Horizontal = 1, CircularRight = 2, CircularLeft = 3
	}
}
