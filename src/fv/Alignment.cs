namespace fv
{
	/// <summary>
	/// Vertical placement of font text (baseline, superscript, subscript), as App.Formatting2.
	/// CellFormat keeps it. The style code also passes the font scheme (Normal, Minor, Major) and
	/// the underline kinds (Single, Double) where a placement is expected; only Superscript and
	/// Subscript move the text, every other value puts it on the baseline. Normal is the baseline.
	/// </summary>
	public enum Alignment
	{
		Baseline = 0,
		Superscript = 1,
		Subscript = 2,
		Minor = 3,
		Major = 4,
		Single = 5,
		Double = 6,

		Normal = Baseline,
	}
}
