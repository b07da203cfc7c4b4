namespace bvj
{
	/// <summary>
	/// Kind of a dynamic (relative-date or average) filter on a column, in the order of the
	/// spreadsheet format's dynamic filter types. None means no dynamic filter.
	/// </summary>
	public enum Alignment
	{
		None = 0,
		AboveAverage,
		BelowAverage,
		Tomorrow,
		Today,
		Yesterday,
		NextWeek,
		ThisWeek,
		LastWeek,
		NextMonth,
		ThisMonth,
		LastMonth,
		NextQuarter,
		ThisQuarter,
		LastQuarter,
		NextYear,
		ThisYear,
		LastYear,
		YearToDate,
		Q1,
		Q2,
		Q3,
		Q4,
		January,
		February,
		March,
		April,
		May,
		June,
		July,
		August,
		September,
		October,
		November,
		December,
	}
}
