namespace qg {
	/// <summary>
	/// How comments are printed, and further kinds.
	/// </summary>
	public enum FontStyleKind {
		None = 0,
		InPlace = 1,
		AtEnd = 2,
		Hierarchical = 3,
		Sequential = 4,
		TopOfBunch = 5,
		AsDisplayed = 6,
		SheetEnd = 7,
		Regular = 8,
		Normal = 9,
		Bold = 10,
		Default = 11,
		Displayed = 12,
		Dash = 13,
		Blank = 14
	}
}
