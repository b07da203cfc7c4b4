namespace acn
{
	/// <summary>
	/// Which BIFF record a cell is written with: blank, a boolean or error value, an RK number, a full
	/// number, a shared string or a formula.
	/// </summary>
	public enum CellKind
	{
		Blank = 0,
		Boolean = 1,
		Error = 2,
		RkNumber = 3,
		Number = 4,
		SharedString = 5,
		Formula = 6
	}
}
