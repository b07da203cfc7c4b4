namespace ces
{
	/// <summary>
	/// Order of day, month and year in a date written as text. The parser uses the short names
	/// (DMY ...) and the locale formatter the long ones (DayMonthYear ...); they are aliases.
	/// </summary>
	public enum DateOrder
	{
		MDY = 0,
		DMY = 1,
		YMD = 2,
		YDM = 3,
		MYD = 4,
		DYM = 5,

		MonthDayYear = MDY,
		DayMonthYear = DMY,
		YearMonthDay = YMD,
		YearDayMonth = YDM,
		MonthYearDay = MYD,
		DayYearMonth = DYM,
	}
}
