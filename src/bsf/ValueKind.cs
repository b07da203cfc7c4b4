namespace bsf
{
	/// <summary>
	/// How a workbook's formulas encode references to the cells of another book: the legacy
	/// encoding, which is also the default a book starts with, or the current one. Formula bytes
	/// copied between books of different kinds are transcoded.
	/// </summary>
	public enum ValueKind
	{
		Legacy = 0,
		Default = Legacy,
		Current = 1,
	}
}
