namespace de
{
	/// <summary>
	/// Calculation mode as the module writer stores it: Manual is 0, Automatic 1 and
	/// AutomaticExceptTables 2; SemiAutomatic is the same as AutomaticExceptTables. Standard and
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
