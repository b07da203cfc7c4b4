using System.Security.Cryptography;

namespace cfz {
	/// <summary>
	/// The MD5 digest the PDF security handler derives its keys with: feed blocks with TransformBlock, end
	/// with TransformFinalBlock, read method_2, and start over with Initialize.
	/// </summary>
	internal class HashCipher {
		private MD5 md5 = MD5.Create();

		/// <summary>
		/// Starts a new digest.
		/// </summary>
		internal void Initialize() {
			md5.Initialize();
		}

		internal int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset) {
			return md5.TransformBlock(input, offset, count, output, outputOffset);
		}

		internal byte[] TransformFinalBlock(byte[] input, int offset, int count) {
			return md5.TransformFinalBlock(input, offset, count);
		}

		/// <summary>
		/// The digest of the blocks fed since the last Initialize, after TransformFinalBlock.
		/// </summary>
		internal byte[] GetHash() {
			return md5.Hash;
		}

		/// <summary>
		/// The digest of data on its own.
		/// </summary>
		internal byte[] ComputeHash(byte[] data) {
			return md5.ComputeHash(data);
		}
	}
}
