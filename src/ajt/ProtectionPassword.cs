namespace ajt
{
	/// <summary>
	/// The password of a protection: either the legacy 16-bit hash (GetLegacyHash), or the hash
	/// algorithm (hashAlgorithm), hash value (hashValue), salt (saltValue) and spin count (spinCount).
	/// </summary>
	internal class ProtectionPassword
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
