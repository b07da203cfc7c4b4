namespace bin
{
	/// <summary>
	/// How a formula evaluator runs: in the automatic mode of a workbook calculation it records
	/// which cells and ranges each formula reads, so they can be recalculated when those change;
	/// an immediate, one-off evaluation records nothing.
	/// </summary>
	public enum CalculationMode
	{
		Automatic = 0,
		Normal = Automatic,
		Immediate = 1,
	}
}
