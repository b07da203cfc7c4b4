namespace bxc {
	/// <summary>
	/// Separator between the parts of a data label (0 to 5, the numbers bas.DisplayKind uses).
	/// </summary>
	public enum LabelSeparator {
		Comma = 0,
		Semicolon = 1,
		Period = 2,
		NewLine = 3,
		Space = 4,
		Auto = 5,
		Colon = 6,
		Comma2 = 7,
		DashedLine = 8,
		HorizLine = 9
	}
}
