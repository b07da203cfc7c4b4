namespace tg
{
	/// <summary>
	/// Time period of a date-occurring conditional format, 0 to 9, in the order the cell value tests them.
	/// iwt to ixc are the same ten values under their other names.
	/// </summary>
	public enum ChartKind
	{
		Today = 0,
		Yesterday = 1,
		Tomorrow = 2,
		Last7Days = 3,
		ThisMonth = 4,
		LastMonth = 5,
		NextMonth = 6,
		ThisWeek = 7,
		LastWeek = 8,
		NextWeek = 9,
		iwt = 0,
		iwu = 1,
		iwv = 2,
		iww = 3,
		iwx = 4,
		iwy = 5,
		iwz = 6,
		ixa = 7,
		ixb = 8,
		ixc = 9,
	}
}
