namespace bly
{
	/// <summary>
	/// How a chart plots empty cells: as gaps (0), as zero (1) or spanned by the line (2); 3 is the fourth
	/// record value.
	/// </summary>
	public enum BlankKind
	{
		Gap = 0,
		None = Gap,
		Zero = 1,
		Span = 2,
	}
}
