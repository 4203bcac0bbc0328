namespace SoltaLix.NDF
{
	/// <summary>
	/// Stored numeric values.
	/// </summary>
	public enum Transmission
	{
		DBVS = 0, DVBS2QPSK = 1, GTS = 2, DVBS28PSK = 3
	}
}
