namespace xd
{
	/// <summary>
	/// Kind of a node or value in the chart and page writers: number formats, grouping, alignment and the
	/// chart types.
	/// </summary>
	public enum ChartKind
	{
		Standard,
		Unknown,
		Grouped,
		Stacked,
		Overlay,
		Literal,
		General,
		Number,
		Date,
		Time,
		Percentage,
		Text,
		Automatic,
		Top,
		Middle,
		Bottom,
		Center,
		Justify,
		Distributed,
		Line,
		Bar,
		Column,
		Area,
		Pie,
		Scatter,
		Radar,
		Surface,
	}
}
