namespace bko
{
	/// <summary>
	/// How a pivot field groups its items: by numeric range (0), or by seconds, minutes, hours,
	/// days, months, quarters or years (1 to 7). xlGeneral is the numeric range and xlDate and
	/// xlDateTime the grouping by days; the *Machine names are the labels the XML code reads and
	/// writes for the same eight values (EnumTextMapper.GetKindLabel).
	/// </summary>
	public enum CellKind
	{
		none = 0,
		Seconds = 1,
		Minutes = 2,
		Hours = 3,
		Days = 4,
		Months = 5,
		Quarters = 6,
		Years = 7,

		xlGeneral = none,
		xlDate = Days,
		xlDateTime = Days,

		daLeTouMachine = 1,
		lotoMachine = 2,
		kenoMachine = 3,
		dragM30Machine = 4,
		k3Machine = 5,
		six49Machine = 6,
		ssqMachine = 7,
	}
}
