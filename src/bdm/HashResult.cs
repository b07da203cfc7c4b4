namespace bdm
{
	/// <summary>
	/// Result of a hash operation; OK is 0 and the failures are negative.
	/// </summary>
	public enum HashResult
	{
		OK = 0,
		RAW_ILLEGAL = -1,
		WCRYPT_BADALGORITHM = -2,
		WCRYPT_BUFTOOSMALL = -4
	}
}
