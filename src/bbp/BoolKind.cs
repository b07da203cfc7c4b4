namespace bbp {
	/// <summary>
	/// What the size of a bubble represents, as the series records store it: 0 the area, any
	/// other value the width.
	/// </summary>
	public enum BoolKind {
		Area = 0,
		Width = 1
	}
}
