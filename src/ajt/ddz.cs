namespace ajt
{
	/// <summary>
	/// The password of a protection: either the legacy 16-bit hash (method_0), or the hash
	/// algorithm (myc), hash value (myd), salt (mye) and spin count (myf).
	/// </summary>
	internal class ddz
	{
		internal int legacyHash;
		internal string myc;
		internal byte[] myd;
		internal byte[] mye;
		internal int myf;

		internal int method_0()
		{
			return this.legacyHash;
		}
	}
}
