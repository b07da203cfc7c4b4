namespace Platform
{
	/// <summary>
	/// The result of the licence check (Licensing.LicenseLoader.GetStatus): a valid licence, or
	/// none. Without a valid licence the program runs as an evaluation copy, so Evaluation and
	/// Unlicensed are the same value as Fail. That value is 0: the writers that test the status as
	/// a number add their evaluation notice when it is 0 and leave a licensed book unmarked.
	/// </summary>
	public enum LicenseStatus
	{
		Fail = 0,
		OK = 1,

		Evaluation = Fail,
		Unlicensed = Fail,
	}
}
