namespace jm {
	/// <summary>
	/// Kind of a path segment, and further kinds.
	/// </summary>
	public enum SegmentKind {
		MoveTo = 0,
		LineTo = 1,
		CurveTo = 2,
		ArcTo = 3,
		Close = 4,
		End = 5,
		Escape = 6,
		NotSet = 7,
		Top = 8,
		Center = 9,
		Bottom = 10,
		Justify = 11,
		Distributed = 12,
		Standard = 13,
		Start = 14,
		Line = 15,
		Curve = 16,
		Arc = 17,
		Unknown = 18
	}
}
