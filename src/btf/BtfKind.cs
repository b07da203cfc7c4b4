namespace btf
{
	/// <summary>
	/// Kind of a conditional-format value object, 0 to 7 as written by number. Min (1) and AutoMin (6)
	/// share the minimum bound, Max (2) and AutoMax (7) the maximum; 4 is a percentile and 5 a percent. The
	/// four formula kinds the loader re-reads follow from 8.
	/// </summary>
	public enum BtfKind
	{
		Min = 1,
		Max = 2,
		AutoMin = 6,
		AutoMax = 7,
		ALGFORMULE = 8,
		DATABASEFORMULE = 9,
		DRVFORMULE = 10,
		EXTFORMULE = 11,
	}
}
