namespace aqh {
	/// <summary>
	/// A running CRC-32 (the polynomial of zip and PNG) over the bytes given to it, used as the
	/// content id of a picture.
	/// </summary>
	internal class Crc32 {
		private static readonly uint[] table = BuildTable();

		private uint crc = 0xFFFFFFFF;

		private static uint[] BuildTable() {
			uint[] result = new uint[256];
			for (uint n = 0; n < 256; n++) {
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				result[n] = c;
			}
			return result;
		}

		/// <summary>
		/// Adds the bytes to the checksum; null adds nothing.
		/// </summary>
		internal void Update(byte[] data) {
			if (data == null)
				return;
			foreach (byte b in data)
				crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}

		/// <summary>
		/// The checksum of all bytes added so far.
		/// </summary>
		internal long GetValue() {
			return crc ^ 0xFFFFFFFF;
		}
	}
}
