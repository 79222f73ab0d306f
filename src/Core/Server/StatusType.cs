namespace Core.Server
{
	/// <summary>
	/// Player status tiers; the values are the server's status numbers 1 to 6.
	/// </summary>
	public enum StatusType
	{
		Bronze = 1,
		Silver = 2,
		Gold = 3,
		Ruby = 4,
		Emerald = 5,
		Diamond = 6
	}
}
