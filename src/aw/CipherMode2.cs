namespace aw
{
	/// <summary>
	/// Level of an RC4 cipher context; the contexts made here are all of the one standard (stream) level.
	/// </summary>
	public enum CipherMode2
	{
		Standard = 0,
		Stream = Standard
	}
}
