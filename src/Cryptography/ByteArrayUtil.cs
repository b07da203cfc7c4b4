namespace Cryptography {
	/// <summary> Helper methods for byte arrays.
	/// </summary>
	internal class ByteArrayUtil {
		private ByteArrayUtil() { }
		
		/// <summary> Pack len bytes from ip, starting at bitPos, into the words of x,
		/// starting at byte position pos.
		/// 
		/// </summary>
		/// <param name="x">is the destination array.
		/// </param>
		/// <param name="pos">is the byte position within x.
		/// </param>
		/// <param name="ip">      is the source array.
		/// </param>
		/// <param name="bitPos">  contains the position in ip where reading starts.
		/// </param>
		/// <param name="len">     is the number of bytes to be written.
		/// </param>
		public static void  PackBytesIntoWords(uint[] x, uint pos, byte[] ip, uint bitPos, uint len)
		{
            // Each uint holds four bytes, lowest byte first, so pos 6 starts at word 1, byte lane
            // 2.
            uint intPos = pos / 4;
		    int bytePos = (int) (pos % 4);
		    for (int i = 0; i < (int) len; i++) {										
			    // The byte lane is cleared before the OR so bits left from an earlier value in
			    // that word cannot survive.
			    x[intPos] &= (uint) ~ (255 << bytePos * 8);
			    x[intPos] |= (uint) (ip[bitPos + i] << bytePos * 8);
			    if (++bytePos == 4) {
				    intPos++;
				    bytePos = 0;
			    }
		    }
        }
        /// <summary>
        /// Compares two blocks of bytes
        /// </summary>
        public static bool ArraysEqual(byte[] x, byte[] y, uint z) {
			// Compares only the first z bytes; both arrays must hold at least z bytes or indexing
			// throws.
			for (int i = 0; i < (int) z; i++)
				if (x[i] != y[i])
					return false;
			return true;
		}
	}
}
