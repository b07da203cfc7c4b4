namespace xo
{
	/// <summary>
	/// How a pivot data field shows its values: as they are, or as a difference, a percentage or
	/// a running total relative to a base field and item. 0 to 8 as the pivot records store it; 9 to 14
	/// are the kinds only the extension element carries.
	/// </summary>
	public enum Alignment
	{
		Normal = 0,
		DifferenceFrom = 1,
		PercentOf = 2,
		PercentDifferenceFrom = 3,
		RunningTotal = 4,
		PercentOfRow = 5,
		PercentOfColumn = 6,
		PercentOfTotal = 7,
		Index = 8,
		Justified = 9,
		Distributed = 10,
		CenterAcross = 11,
		Filled = 12,
		Wrapped = 13,
		Indented = 14,
	}
}
