namespace bym
{
	/// <summary>
	/// Measures how wide a column must be for a text, in the width units of the sheet.
	/// </summary>
	internal interface FormatProvider
	{
		int GetColumnWidth(string text, bool exclusive);
	}
}
