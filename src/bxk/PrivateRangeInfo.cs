namespace bxk
{
	/// <summary>
	/// The format read for a named range: its alignment (agoh) and its font (agoi, null when the
	/// range gives none).
	/// </summary>
	internal class PrivateRangeInfo
	{
		internal ahf.SizeInfo agoh;
		internal App.Formatting2.CellFormat agoi;
	}
}
