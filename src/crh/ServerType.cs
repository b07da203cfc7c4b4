namespace crh
{
	/// <summary>
	/// Which of two servers a connection uses.
	/// </summary>
	public enum ServerType
	{
		Primary = 0,
		Secondary = 1
	}
}
