namespace ax
{
	/// <summary>
	/// The 16-bit password verifier of the binary file format, as sheet and workbook protection
	/// records store it.
	/// </summary>
	internal static class PasswordHasher
	{
		/// <summary>
		/// The verifier of password; 0 for an empty password.
		/// </summary>
		internal static int Hash(string password)
		{
			if (password.Length == 0)
				return 0;
			int hash = 0;
			for (int i = password.Length - 1; i >= 0; i--)
			{
				hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
				hash ^= password[i] & 0xFF;
			}
			hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
			hash ^= password.Length;
			hash ^= 0xCE4B;
			return hash;
		}
	}
}
