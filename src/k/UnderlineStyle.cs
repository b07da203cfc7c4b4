namespace k {
	/// <summary>
	/// Underline of a font, and further kinds.
	/// </summary>
	public enum UnderlineStyle {
		None = 0,
		Single = 1,
		Double = 2,
		SingleAccounting = 3,
		DoubleAccounting = 4,
		Accounting = 19,
		Null = 20,
		Integer = 21,
		Float = 22,
		DateTime = 23,
		Boolean = 24
	}
}
