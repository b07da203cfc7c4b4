namespace Platform
{
	/// <summary>
	/// The result of the licence check (Licensing.LicenseLoader.GetStatus): a valid licence, or
	/// none. Without a valid licence the program runs as an evaluation copy, so Evaluation and
	/// Unlicensed are the same value as Fail and the evaluation limits apply to it.
	/// </summary>
	public enum LicenseStatus
	{
		OK = 0,
		Fail = 1,

		Evaluation = Fail,
		Unlicensed = Fail,
	}
}
