namespace bms
{
	/// <summary>
	/// The character set a display state decodes names with: the ANSI set (0) or the default
	/// set of the system (1), with the values the Windows font character sets have.
	/// </summary>
	public enum Palette2
	{
		ANSI_CHARSET = 0,
		Default = 1,
	}
}
