namespace ccv
{
	/// <summary>
	/// One run of rich text as read: its font (arph, null for a run without one) and its text
	/// (arpi).
	/// </summary>
	internal class TextRun
	{
		internal clb.CellStyle arph;
		internal string arpi;
	}
}
