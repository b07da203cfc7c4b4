namespace hp
{
	/// <summary>
	/// Direction an RC4 context is set up for.
	/// </summary>
	public enum CipherMode2
	{
		None = 0,
		Encrypt = 1,
		Decrypt = 2
	}
}
