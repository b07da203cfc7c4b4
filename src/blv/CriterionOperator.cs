namespace blv {
	/// <summary>
	/// Comparison operator of a criterion. The other names are the same operators as the
	/// AUTOFILTER writer (src/Formula/FormulaRecord.cs) and the filter reader name them.
	/// </summary>
	public enum CriterionOperator {
		None = 0,
		Equal = 1,
		NotEqual = 2,
		GreaterThan = 3,
		GreaterOrEqual = 4,
		LessThan = 5,
		LessOrEqual = 6,
		Miss = None,
		Clear = Equal,
		OutputPrint = NotEqual,
		Empty = Equal,
		Default = NotEqual,
		Null = LessOrEqual,
		System = LessThan,
		OutputScreen = GreaterThan,
		ReportPrint = GreaterOrEqual
	}
}
