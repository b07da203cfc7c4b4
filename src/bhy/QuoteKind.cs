namespace bhy
{
	/// <summary>
	/// When the CSV writer puts a field in quotes: never, only when the field needs it (a quote
	/// mark, a newline or the delimiter in it), always, or like Minimal but for a leading quote
	/// mark only. Quoted is the old "quote every field" switch, the same as Always.
	/// </summary>
	public enum QuoteKind
	{
		None = 0,
		Minimal = 1,
		Always = 2,
		LeadingOnly = 3,

		Quoted = Always,
	}
}
