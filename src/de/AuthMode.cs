namespace de
{
	/// <summary>
	/// Calculation mode: Manual is 0, Automatic 1 and AutomaticExceptTables 2, which the module
	/// writer stores as 0xFFFF; SemiAutomatic is the same as AutomaticExceptTables. Standard and
	/// Expert are the workbook display modes.
	/// </summary>
	public enum AuthMode
	{
		Manual = 0,
		Automatic = 1,
		AutomaticExceptTables = 2,
		SemiAutomatic = AutomaticExceptTables,
		Standard = 3,
		Expert = 4,
	}
}
