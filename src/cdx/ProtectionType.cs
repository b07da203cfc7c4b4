namespace cdx
{
	/// <summary>
	/// Which part of a sheet a protection option covers: everything, the cell contents, the
	/// drawing objects or the scenarios.
	/// </summary>
	public enum ProtectionType
	{
		All = 0,
		Contents = 1,
		Objects = 2,
		Scenarios = 3,
	}
}
