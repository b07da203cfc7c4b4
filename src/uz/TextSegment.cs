namespace uz
{
	/// <summary>
	/// One segment of rich text as read from an XML spreadsheet: its text (agoj) and its font
	/// (agok, null when the segment keeps the cell's font).
	/// </summary>
	internal class TextSegment
	{
		internal string agoj;
		internal App.Formatting2.CellFormat agok;
	}
}
