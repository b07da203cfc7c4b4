namespace bdb {
	/// <summary>
	/// Position of a data label (values 0 to 9 as the chart records code them), and further kinds.
	/// </summary>
	public enum DataKind {
		Center = 0,
		InsideBase = 1,
		InsideEnd = 2,
		OutsideEnd = 3,
		Above = 4,
		Below = 5,
		Left = 6,
		Right = 7,
		BestFit = 8,
		Moved = 9,
		Elementary = 10,
		ElementaryMiddleHigh = 11,
		ElementaryMiddleHighOther = 12,
		PrekindergartenElementaryElementary = 13,
		ElementaryMiddle = 14,
		ElementaryMiddleEao = 15,
		ElementaryMiddleHighEao = 16,
		Prekindergarten = 17,
		PrekindergartenElementary = 18,
		ThickSolid = 19,
		None = 20,
		Auto = 21,
		Default = 22,
		SingleSolid = 23,
		Double = 24
	}
}
