namespace cfq
{
	/// <summary>
	/// Whether a sheet is shown: visible (0), hidden (1), or very hidden (2), which the user
	/// cannot unhide from the sheet tabs. The sheet stores the same numbers.
	/// </summary>
	public enum SheetVisibility
	{
		Visible = 0,
		Hidden = 1,
		VeryHidden = 2,
	}
}
