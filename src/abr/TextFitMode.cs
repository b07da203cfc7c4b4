namespace abr
{
	/// <summary>
	/// How text that does not fit is handled: not at all, wrapped or shrunk.
	/// </summary>
	public enum TextFitMode
	{
		None = 0,
		Wrap = 1,
		Shrink = 2,
	}
}
