namespace SoltaLix.NDF
{
	/// <summary>
	/// Stored numeric values. Value 2 has no member.
	/// </summary>
	public enum Transmission
	{
		DBVS = 0, DVBS2QPSK = 1, DVBS28PSK = 3
	}
}
