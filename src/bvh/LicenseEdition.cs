namespace bvh
{
	/// <summary>
	/// The edition a licence file names: a single-user licence or an unlimited one.
	/// </summary>
	public enum LicenseEdition
	{
		Single = 0,
		Unlimited = 1,
	}
}
