namespace bwb {
	/// <summary>
	/// Where the legend is docked in the chart (Converters3.EnumMapper maps the legend record positions to
	/// these numbers). DataModel is a legend placed freely.
	/// </summary>
	public enum LegendDockStyle {
		Bottom = 0,
		TopRight = 1,
		Left = 2,
		DataModel = 3,
		Right = 4,
		Top = 5
	}
}
