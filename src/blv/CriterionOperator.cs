namespace blv {
	/// <summary>
	/// Comparison operator of a criterion, and further kinds.
	/// </summary>
	public enum CriterionOperator {
		None = 0,
		Equal = 1,
		NotEqual = 2,
		GreaterThan = 3,
		GreaterOrEqual = 4,
		LessThan = 5,
		LessOrEqual = 6,
		Miss = 7,
		Clear = 8,
		OutputPrint = 9,
		Empty = 10,
		Default = 11,
		Null = 12,
		System = 13,
		OutputScreen = 14,
		ReportPrint = 15
	}
}
