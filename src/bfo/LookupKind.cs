namespace bfo
{
	/// <summary>
	/// Kind of a lookup parsed from option text; None when the text is not known.
	/// </summary>
	public enum LookupKind
	{
		None,
		Ascending,
		Descending,
		StartsWith,
		Exact,
		Contains,
		EndsWith,
		Range,
	}
}
