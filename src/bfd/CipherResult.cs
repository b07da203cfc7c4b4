namespace bfd
{
	/// <summary>
	/// Result of an RC4 cipher operation; OK (also named Success) is 0 and the failures are negative.
	/// </summary>
	public enum CipherResult
	{
		OK = 0,
		RAW_ILLEGAL = -1,
		WCRYPT_BADALGORITHM = -2,
		WCRYPT_BADMODE = -3,
		WCRYPT_BUFTOOSMALL = -4,
		Success = OK
	}
}
