namespace ajt
{
	/// <summary>
	/// The password of a protection: either the legacy 16-bit hash (method_0), or the hash
	/// algorithm (myc), hash value (myd), salt (mye) and spin count (myf).
	/// </summary>
	internal class ddz
	{
		internal int legacyHash;
		internal string hashAlgorithm;
		internal byte[] hashValue;
		internal byte[] saltValue;
		internal int spinCount;

		internal int GetLegacyHash()
		{
			return this.legacyHash;
		}
	}
}
