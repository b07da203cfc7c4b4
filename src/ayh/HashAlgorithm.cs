namespace ayh
{
	/// <summary>
	/// Hash algorithm of a hash context.
	/// </summary>
	public enum HashAlgorithm
	{
		Md5 = 3
	}
}
