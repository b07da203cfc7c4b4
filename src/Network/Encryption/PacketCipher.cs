/*
 * Encrypts and decrypts a byte stream with RC4, rekeying every 1024-byte block. The constructor
 * makes a base Key from SHA-1 of the salt and password, and Rekey(block) turns Key plus the block
 * number into that block's RC4 key. Create adds a random salt and verifier and stores their
 * encrypted forms in Iv and Digest; VerifyMac reverses that check. Encrypt and Decrypt take each
 * chunk with its stream offset and remember where the previous chunk ended, burning keystream over
 * any gap so each byte is processed at its true stream position.
 */
using CipherState;
using System;

namespace Network.Encryption
{
	internal partial class PacketCipher
	{
		/// <summary>
		/// 20-byte SHA-1 result from the constructor; every block key is derived from it.
		/// </summary>
		public byte[] Key;

		/// <summary>
		/// Result of the most recent ComputeHash call.
		/// </summary>
		public byte[] LastHash;

		internal uint Sequence;

		private uint minorVersion;

		private uint hashAlgorithmId;

		private uint cipherAlgorithmId;

		/// <summary>
		/// Key length in bits; Rekey copies KeyBits/8 bytes of a 20-byte hash, so values above 160
		/// make that copy throw. For example 128 gives a 16-byte key.
		/// </summary>
		internal uint KeyBits;

		internal string Password;

		internal System.Security.Cryptography.SHA1 Sha1;

		/// <summary>
		/// True only when KeyBits is 40; Rekey then calls Setup instead of SetupKeyed.
		/// </summary>
		private bool plainSetup;

		/// <summary>
		/// One RC4 state shared by Encrypt, Decrypt and VerifyMac; each of them rekeys and advances
		/// it.
		/// </summary>
		internal Rc4Context CipherState;

		internal byte[] Seed;

		/// <summary>
		/// Set by Create to the 16 RC4-encrypted verifier bytes.
		/// </summary>
		internal byte[] Iv;

		/// <summary>
		/// Set by Create to the SHA-1 of the verifier, RC4-encrypted with the keystream continuing
		/// after the verifier.
		/// </summary>
		internal byte[] Digest;

		/// <summary>
		/// Stream offset just past the last Encrypt output; the next offset must not be lower,
		/// since the gap is computed as an unsigned difference.
		/// </summary>
		private uint encryptPosition;

		private uint decryptPosition;

		/// <summary>The cryptographic provider name given at creation (kept, not written).</summary>
		internal string ProviderName;

		/// <summary>
		/// RC4 CryptoAPI cipher: the base key is SHA-1 of the salt followed by the UTF-16 password; each
		/// 1024-byte block is keyed with SHA-1(base key + block number) cut to keyBits/8 bytes
		/// (see Rekey). providerType is written as the header's provider type (Sequence); a 40-bit
		/// key is padded to 16 bytes, so it uses the plain 16-byte key setup.
		/// </summary>
		internal PacketCipher(string password, byte[] salt, string providerName, uint providerType, uint minorVersion, uint hashAlgorithmId, uint cipherAlgorithmId, uint keyBits)
		{
			// A null password is treated as empty, so the key becomes SHA-1 of the salt alone.
			this.Password = password ?? string.Empty;
			this.ProviderName = providerName;
			this.Sequence = providerType;
			this.minorVersion = minorVersion;
			this.hashAlgorithmId = hashAlgorithmId;
			this.cipherAlgorithmId = cipherAlgorithmId;
			this.KeyBits = keyBits;
			this.plainSetup = keyBits == 40u;
			this.Sha1 = System.Security.Cryptography.SHA1.Create();
			// Created once; each Rekey reinitializes this state rather than creating a new one.
			this.CipherState = Rc4Engine.Rc4Operations.Create(ccf.CipherAlgorithm.Rc4, aw.CipherMode2.Standard);
			byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(this.Password);
			// With a null salt the buffer holds only the password bytes.
			byte[] input = new byte[(salt == null ? 0 : salt.Length) + passwordBytes.Length];
			if (salt != null)
			{
				System.Array.Copy(salt, 0, input, 0, salt.Length);
			}
			System.Array.Copy(passwordBytes, 0, input, input.Length - passwordBytes.Length, passwordBytes.Length);
			this.Key = this.Sha1.ComputeHash(input);
		}

		internal static PacketCipher Create(string password, crh.ServerType serverType, int keyBits)
		{
			// random salt
			byte[] array = PacketCipher.RandomBlock(16);
			string text = "";
			// Any other server type leaves the provider name empty.
			switch (serverType)
			{
			case crh.ServerType.Primary:
				text = "UK";
				break;
			case crh.ServerType.Secondary:
				text = "US";
				break;
			}
			PacketCipher cipher = new PacketCipher(password, array, text, 1u, 0u, 32772u, 26625u, (uint)keyBits);
			// Seed is written as the header's salt, so it must be the salt the key was made from.
			cipher.Seed = array;
			// random verifier
			byte[] verifier = PacketCipher.RandomBlock(16);
			cipher.Iv = new byte[16];
			cipher.Digest = new byte[20];
			// Block 0's keystream covers 16 verifier bytes and then 20 hash bytes in one run;
			// VerifyMac must consume it in the same order.
			cipher.Rekey(0u);
			Rc4Engine.Rc4Operations.TransformCopy(cipher.CipherState, verifier, 0u, 16u, cipher.Iv, 0u, 16u);
			System.Array.Copy(cipher.Sha1.ComputeHash(verifier), cipher.Digest, 20);
			Rc4Engine.Rc4Operations.TransformCopy(cipher.CipherState, cipher.Digest, 0u, 20u, cipher.Digest, 0u, 20u);
			return cipher;
		}

		/// <summary>
		/// Fills the block from the platform's cryptographic random number generator.
		/// </summary>
		private static byte[] RandomBlock(int length)
		{
			byte[] block = new byte[length];
			using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				rng.GetBytes(block);
			}
			return block;
		}

		/// <summary>
		/// Only the positions reset. The next call at offset 0 then finds a gap of 0 equal to
		/// offset % 1024 and rekeys block 0.
		/// </summary>
		public void Reset()
		{
			this.encryptPosition = 0u;
			this.decryptPosition = 0u;
		}

		/// <summary>
		/// SHA-1 over prefix followed by data, also cached in LastHash; null arguments throw.
		/// </summary>
		public byte[] ComputeHash(byte[] data, byte[] prefix)
		{
			byte[] array = new byte[data.Length + prefix.Length];
			System.Array.Copy(prefix, 0, array, 0, prefix.Length);
			System.Array.Copy(data, 0, array, prefix.Length, data.Length);
			this.LastHash = this.Sha1.ComputeHash(array);
			return this.LastHash;
		}

		/// <summary>
		/// Appends the block number to Key in little-endian order (block 3 gives 03 00 00 00) and
		/// hashes the result. The first KeyBits/8 bytes of that hash, in a zeroed 20-byte buffer,
		/// become the RC4 key. Always returns true.
		/// </summary>
		internal bool Rekey(uint block)
		{
			byte[] array = new byte[4];
			array[0] = (byte)(block & 255u);
			array[1] = (byte)((block & 65280u) >> 8);
			array[2] = (byte)((block & 16711680u) >> 16);
			array[3] = (byte)((block & 4278190080u) >> 24);
			byte[] array2 = new byte[4 + this.Key.Length];
			System.Array.Copy(this.Key, 0, array2, 0, this.Key.Length);
			System.Array.Copy(array, 0, array2, this.Key.Length, 4);
             byte[] array3 = this.Sha1.ComputeHash(array2);
			byte[] array4 = new byte[20];
			System.Array.Copy(array3, 0, array4, 0, (int)(this.KeyBits / 8u));
			if (this.plainSetup)
			{
				Rc4Engine.Rc4Operations.Setup(this.CipherState, hp.CipherMode2.Encrypt, array4, this.KeyBits / 8u, null, 0u);
			}
			else
			{
				Rc4Engine.Rc4Operations.SetupKeyed(this.CipherState, hp.CipherMode2.Encrypt, array4, this.KeyBits / 8u, null, 0u);
			}
			return true;
		}

		/// <summary>
		/// Reverses Create with the same stream from block 0. It decrypts the 16-byte verifier in
		/// place, hashes it, then decrypts the 20-byte hash in place. It returns true when the two
		/// hex strings match, which happens when this key equals the one that made them. Both
		/// arrays are changed.
		/// </summary>
		internal bool VerifyMac(byte[] verifier, byte[] verifierHash)
		{
			this.Rekey(0u);
			Rc4Engine.Rc4Operations.Transform(this.CipherState, verifier, 0u, 16u, verifier, 0u, 16u);
			byte[] array = new byte[20];
			array = this.Sha1.ComputeHash(verifier);
			Rc4Engine.Rc4Operations.Transform(this.CipherState, verifierHash, 0u, 20u, verifierHash, 0u, 20u);
			return System.BitConverter.ToString(verifierHash).Equals(System.BitConverter.ToString(array));
		}

		internal byte[] Encrypt(byte[] data, uint offset)
		{
            uint num = offset;
			uint num2 = 0u;
			uint num3 = (uint)data.Length;
			// Gap between the end of the last chunk and this offset; its keystream must be burned
			// so this chunk starts at the right position.
			num2 = offset - this.encryptPosition;
			// True when the previous end is the start of this offset's block. For example,
			// position 1024 and offset 1030 give a gap of 6 and offset % 1024 of 6, so block 1 is
			// rekeyed before the 6 bytes are skipped.
			if (offset % 1024u == num2)
			{
				this.Rekey(offset >> 10);
			}
			// The gap crosses a block end. The rest of the old block is burned, the new block is
			// rekeyed, and its leading bytes are burned. For example, position 1000 and offset
			// 1100 burn 24 bytes, rekey block 1, then burn 76.
			if (num2 + this.encryptPosition % 1024u > 1024u)
			{
				byte[] array = new byte[1024u - this.encryptPosition % 1024u];
				for (int i = 0; i < array.Length; i++)
				{
					// The filler values do not matter; the output is discarded and only the
					// keystream advance counts.
					array[i] = 204;
				}
				num2 = (uint)array.Length;
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array, 0u, (uint)array.Length, array, 0u, (uint)array.Length);
				this.Rekey(offset >> 10);
				array = new byte[offset % 1024u];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = 204;
				}
				num2 = (uint)array.Length;
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array, 0u, (uint)array.Length, array, 0u, (uint)array.Length);
			}
			else
			{
				byte[] array2 = new byte[num2];
				for (int i = 0; i < (long)((ulong)num2); i++)
				{
					array2[i] = 204;
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
			}
			// The chunk reaches or passes its block end. For example, offset 1000 with 100 bytes
			// encrypts 24 bytes with the current key, then rekeys block 1 for the other 76. A
			// chunk ending exactly on a boundary skips the loop, and the next call rekeys through
			// the check above.
			if (offset % 1024u + num3 >= 1024u)
			{
				uint num4 = 1024u - offset % 1024u;
				num2 = num4;
				uint num5 = num3 - num4;
				byte[] array2 = new byte[num4];
				byte[] src = new byte[num3];
				for (int i = 0; i < (long)((ulong)num4); i++)
				{
					array2[i] = data[i];
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
				System.Array.Copy(array2, 0, src, 0, (int)num4);
				num += num4;
				while (num5 > 0u)
				{
					this.Rekey(num >> 10);
					uint num6 = (num5 > 1024u) ? 1024u : num5;
					num2 = num6;
					array2 = new byte[num2];
					for (int j = 0; j < (long)((ulong)num6); j++)
					{
						array2[j] = data[(long)((ulong)num4 + (ulong)((long)j))];
					}
					Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
					System.Array.Copy(array2, 0, src, (int)num4, (int)num6);
					num5 -= num6;
					num += num6;
					num4 += num6;
				}
				this.encryptPosition = offset + num3;
				// A new array is returned; data itself is left unchanged.
				return src;
			}
			if (offset % 1024u + num3 < 1024u)
			{
				byte[] src = new byte[num3];
				num2 = num3;
				for (int key = 0; key < (long)((ulong)num3); key++)
				{
					src[key] = data[key];
				}
				// Rekeying at a block start places the keystream at that block's first byte.
				if (offset % 1024u == 0u)
				{
					this.Rekey(offset >> 10);
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, src, 0u, (uint)src.Length, src, 0u, (uint)src.Length);
				this.encryptPosition = offset + num3;
				return src;
			}
			return null;
		}

		/// <summary>
		/// Mirrors Encrypt step for step using decryptPosition; RC4 XORs the keystream, so the same
		/// steps undo the encryption.
		/// </summary>
		internal byte[] Decrypt(byte[] data, uint offset)
		{
            uint num = offset;
			uint num2 = 0u;
			uint num3 = (uint)data.Length;
			num2 = offset - this.decryptPosition;
			if (offset % 1024u == num2)
			{
				this.Rekey(offset >> 10);
			}
			if (num2 + this.decryptPosition % 1024u > 1024u)
			{
				byte[] array = new byte[1024u - this.decryptPosition % 1024u];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = 204;
				}
				num2 = (uint)array.Length;
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array, 0u, (uint)array.Length, array, 0u, (uint)array.Length);
				this.Rekey(offset >> 10);
				array = new byte[offset % 1024u];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = 204;
				}
				num2 = (uint)array.Length;
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array, 0u, (uint)array.Length, array, 0u, (uint)array.Length);
			}
			else
			{
				byte[] array2 = new byte[num2];
				for (int i = 0; i < (long)((ulong)num2); i++)
				{
					array2[i] = 204;
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
			}
			if (offset % 1024u + num3 >= 1024u)
			{
				uint num4 = 1024u - offset % 1024u;
				num2 = num4;
				uint num5 = num3 - num4;
				byte[] array2 = new byte[num4];
				byte[] src = new byte[num3];
				for (int i = 0; i < (long)((ulong)num4); i++)
				{
					array2[i] = data[i];
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
				System.Array.Copy(array2, 0, src, 0, (int)num4);
				num += num4;
				while (num5 > 0u)
				{
					this.Rekey(num >> 10);
					uint num6 = (num5 > 1024u) ? 1024u : num5;
					num2 = num6;
					array2 = new byte[num2];
					for (int j = 0; j < (long)((ulong)num6); j++)
					{
						array2[j] = data[(long)((ulong)num4 + (ulong)((long)j))];
					}
					Rc4Engine.Rc4Operations.Transform(this.CipherState, array2, 0u, (uint)array2.Length, array2, 0u, (uint)array2.Length);
					System.Array.Copy(array2, 0, src, (int)num4, (int)num6);
					num5 -= num6;
					num += num6;
					num4 += num6;
				}
				this.decryptPosition = offset + num3;
				return src;
			}
			if (offset % 1024u + num3 < 1024u)
			{
				byte[] src = new byte[num3];
				num2 = num3;
				for (int key = 0; key < (long)((ulong)num3); key++)
				{
					src[key] = data[key];
				}
				if (offset % 1024u == 0u)
				{
					this.Rekey(offset >> 10);
				}
				Rc4Engine.Rc4Operations.Transform(this.CipherState, src, 0u, (uint)src.Length, src, 0u, (uint)src.Length);
				this.decryptPosition = offset + num3;
				return src;
			}
			return null;
		}
	}
}
