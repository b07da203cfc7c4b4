namespace bfo
{
	/// <summary>
	/// Alignment parsed from option text; General when the text is not known.
	/// </summary>
	public enum AlignMode
	{
		General,
		Left,
		Center,
		Right,
		Justify,
	}
}
