namespace ahx {
	/// <summary>
	/// Line and page-order style; DownThenOver and OverThenDown are the print page orders.
	/// </summary>
	public enum LineStyle {
		DownThenOver = 0,
		OverThenDown = 1,
		Default = 3,
		NotAvailable = 4,
		Dash = 5,
		Blank = 6,
		Displayed = 7,
		Dashed = 8,
		Start = 9,
		End = 10,
		Above = 11,
		Below = 12,
		Custom = 13,
		Thin = 14
	}
}
