namespace brp {
	/// <summary>
	/// Kind of a legend entry: the entry of a series (drawn with its marker or box) or of a trendline or
	/// error bar (drawn as a line). The other names are the same two kinds.
	/// </summary>
	public enum SeriesKind {
		Series = 0,
		Trendline = 1,
		ErrorBar = Trendline,
		Marker = Series,
		Line = Trendline,
		B = Series,
		C = Trendline,
		Bar = Series,
		Column = Trendline
	}
}
