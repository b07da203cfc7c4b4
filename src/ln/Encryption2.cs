namespace ln
{
	/// <summary>
	/// RC4 encryption of a binary workbook stream: the key is derived from the password and the
	/// salt, checked against the verifier and its hash, and renewed for every 1024-byte block of
	/// the stream.
	/// </summary>
	internal class Encryption2
	{
		private byte[] salt;

		/// <summary>
		/// The encrypted verifier.
		/// </summary>
		internal byte[] txn;

		/// <summary>
		/// The encrypted hash of the verifier.
		/// </summary>
		internal byte[] txo;

		private MessageAuthentication.MacCalculator cipher;

		/// <summary>
		/// Throws when the password does not match the verifier. Up to 15 characters of the
		/// password count.
		/// </summary>
		internal Encryption2(string password, byte[] salt, byte[] verifier, byte[] verifierHash)
		{
			this.salt = salt;
			this.txn = verifier;
			this.txo = verifierHash;
			ushort[] units = new ushort[16];
			for (int i = 0; i < password.Length && i < 15; i++)
			{
				units[i] = password[i];
			}
			this.cipher = new MessageAuthentication.MacCalculator();
			this.cipher.ProcessRecord(units, salt);
			this.cipher.VerifyTag(verifier, verifierHash);
		}

		/// <summary>
		/// The salt.
		/// </summary>
		internal byte[] GetSalt()
		{
			return this.salt;
		}

		/// <summary>
		/// Returns the length bytes from offset, decrypted, that lie at position in the stream.
		/// </summary>
		internal byte[] Decrypt(byte[] data, int offset, ushort length, uint position)
		{
			byte[] result = new byte[length];
			uint block = position / 1024u;
			this.cipher.ResetWithCounter(block);
			this.cipher.DiscardBytes(position % 1024u);
			int done = 0;
			while (done < length)
			{
				int chunk = (int)System.Math.Min((uint)(length - done), 1024u - position % 1024u);
				this.cipher.ProcessBlocks(data, (uint)(offset + done), (uint)chunk, result, (uint)done, (uint)(length - done));
				done += chunk;
				position += (uint)chunk;
				if (position % 1024u == 0u)
				{
					block++;
					this.cipher.ResetWithCounter(block);
				}
			}
			return result;
		}
	}
}
