namespace ccf
{
	/// <summary>
	/// Cipher algorithm of a cipher context.
	/// </summary>
	public enum CipherAlgorithm
	{
		Rc4 = 1
	}
}
