namespace ana
{
	/// <summary>
	/// The weekend number of the workday functions: 1 to 7 name a pair of days, starting with
	/// Saturday and Sunday (1) and moving on one day at a time, 11 to 17 a single day, starting
	/// with Sunday (11).
	/// </summary>
	public enum WeekendCode
	{
		WEEK_SAT = 1,
		WEEK_SUN = 2,
		WEEK_MON = 3,
		WEEK_TUE = 4,
		WEEK_WED = 5,
		WEEK_THU = 6,
		WEEK_FRI = 7,
		SUN = 11,
		MON = 12,
		TUE = 13,
		WED = 14,
		THU = 15,
		FRI = 16,
		SAT = 17,
	}
}
