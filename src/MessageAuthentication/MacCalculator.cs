/*
 * Derives an RC4 key from a password and salt with MD5, checks it against an encrypted verifier,
 * and decrypts data with per-counter keys. ProcessRecord must run first to fill baseKey.
 * ResetWithCounter then builds a fresh cipher from baseKey and a counter, and VerifyTag,
 * ProcessBlocks and DiscardBytes all consume that cipher's running keystream, so call order
 * decides which keystream bytes each call uses.
 */
namespace MessageAuthentication {
	
	internal class MacCalculator {
        public MacCalculator() {
            cipher = Rc4Engine.Rc4Operations.Create(ccf.CipherAlgorithm.Rc4, aw.CipherMode2.Stream);
			hash = Md5.Md5Hasher.CreateContext(ayh.HashAlgorithm.Md5);
			baseKey = new byte[16];
		}
		
		private byte[] baseKey;
		private CipherState.Rc4Context cipher;
		private Hashing.Md5Context hash;

		/// <summary>
		/// The password is read as at most 16 UTF-16 code units and stops at the first 0, so an
		/// array shorter than 16 needs a 0 terminator. Example: "ab" puts 61 00 62 00 in the block,
		/// then 0x80, and 32 at byte 56.
		/// </summary>
		public void  ProcessRecord(ushort[] password, byte[] salt)
		{
            byte[] block = new byte[64];
			int length = 0;
			for (int max = 16; length < max; length++) {
				if (password[length] == 0) {
					break;
				}
				block[2 * length] = (byte) (password[length] & 255);
				block[2 * length + 1] = (byte) ((password[length] >> 8) & 255);
			}
			block[2 * length] = (byte) (0x80);
			block[56] = (byte) (length << 4);
			Md5.Md5Hasher.HashUpdate(hash, block, 0, (uint) block.Length);
			Md5.Md5Hasher.HashFinal(hash, block, 16);
			
			length = 0;
			for (; length < 16; length++) {
				// After HashFinal writes the digest into block, its first 5 bytes and the 16-byte
				// salt are fed in 16 times; the hand-built padding from byte 16 then closes the
				// message before baseKey is written.
				Md5.Md5Hasher.HashUpdate(hash, block, 0, 5);
				Md5.Md5Hasher.HashUpdate(hash, salt, 0, 16);
			}
			block[16] = (byte) (0x80);
			System.Array.Clear(block, 17, block.Length - 17);
			block[56] = (byte) 0x80;
			block[57] = (byte) 10;
			Md5.Md5Hasher.HashUpdate(hash, block, 16, (uint) (block.Length - 16));
			Md5.Md5Hasher.HashFinal(hash, baseKey, (uint) baseKey.Length);
		}
		
		public void  VerifyTag(byte[] verifier, byte[] verifierHash)
		{
            // Counter 0 restarts the cipher. The verifier is decrypted first and the verifier hash
            // continues the same stream, so swapping the two Transform calls would break the
            // check; a mismatch in the first 16 bytes throws.
            ResetWithCounter(0);
		    byte[] digest = new byte[16];
		    byte[] block = new byte[64];
		    Rc4Engine.Rc4Operations.Transform(cipher, verifier, 0, 16, block, 0, (uint) block.Length);
		    block[16] = (byte) (0x80);
		    System.Array.Clear(block, 17, block.Length - 17);
		    block[56] = (byte) (0x80);
		    Md5.Md5Hasher.HashUpdate(hash, block, 0, (uint) block.Length);
		    Md5.Md5Hasher.HashFinal(hash, digest, (uint) digest.Length);
		
		    Rc4Engine.Rc4Operations.Transform(cipher, verifierHash, 0, 16, block, 0, (uint) block.Length);
		    if (!Cryptography.ByteArrayUtil.ArraysEqual(block, digest, (uint) digest.Length))
			    throw new System.ApplicationException("");
        }
		
		public bool  ResetWithCounter(uint n)
		{
            byte[] block;
			block = new byte[64];
			// Only 5 bytes of baseKey are used, followed by the counter in little-endian order;
			// e.g. n = 0x0102 gives bytes 02 01 00 00.
			System.Array.Copy(baseKey, block, 5);
			block[5] = (byte) (n & 255);
			block[6] = (byte) ((n >> 8) & 255);
			block[7] = (byte) ((n >> 16) & 255);
			block[8] = (byte) ((n >> 24) & 255);
			block[9] = (byte) (0x80);
			
			block[56] = (byte) 0x48;
			cipher = Rc4Engine.Rc4Operations.Create(ccf.CipherAlgorithm.Rc4, aw.CipherMode2.Stream);
			hash = Md5.Md5Hasher.CreateContext(ayh.HashAlgorithm.Md5);
			Md5.Md5Hasher.HashUpdate(hash, block, 0, (uint) block.Length);
			Md5.Md5Hasher.HashFinal(hash, block, 16);
			bfd.CipherResult result = Rc4Engine.Rc4Operations.SetupKeyed(cipher, hp.CipherMode2.Decrypt, block, 16, null, 0);
			return result == bfd.CipherResult.Success;
		}
		
		public bool  ProcessBlocks(byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
		{
			bfd.CipherResult result = Rc4Engine.Rc4Operations.Transform(cipher, input, inputOffset, length, output, outputOffset, outputLength);
			return result == bfd.CipherResult.Success;
		}

        /// <summary>
        /// Advances the keystream by n bytes by decrypting a 1024-byte scratch buffer in chunks,
        /// and stops with false on the first failed chunk.
        /// </summary>
        public bool  DiscardBytes(uint n)
		{
			byte[] buffer = new byte[1024];
			uint remaining = n;
			bool ok = true;
			while (ok)
			{
                if (remaining == 0)
                {
                    break;
                }

                uint chunk = (uint)System.Math.Min(remaining, buffer.Length);

                ok = ProcessBlocks(buffer, 0, chunk, buffer, 0, chunk);

                remaining -= chunk;
            }

            return ok;
		}
	}
}
