/*
 * Computes a 16-byte digest of a byte array from a state of four words. ComputeHash passes the
 * whole array to Update, which collects input in a 64-byte buffer and mixes each full 64-byte
 * block into the state through ProcessBlock. Finish then pads the input, appends its bit length
 * and writes out the state. state, byteCount and buffer are shared by these calls, so Finish must
 * come after every Update.
 */
using System;
using System.Security.Cryptography;

namespace Hashing2
{
	internal class BinaryTransform
	{
		/// <summary>
		/// Four chaining words, updated after every block and written out as the digest.
		/// </summary>
		private uint[] state;
		/// <summary>
		/// Bytes fed so far, padding included; byteCount mod 64 is the number of bytes waiting in
		/// buffer.
		/// </summary>
		private long byteCount;
		private byte[] buffer;
		/// <summary>
		/// Scratch space for the sixteen little-endian words of the block being mixed.
		/// </summary>
		private uint[] block;
		public BinaryTransform()
		{
			this.state = new uint[4];
			this.buffer = new byte[64];
			this.block = new uint[16];
			this.Reset();
		}
		/// <summary>
		/// Restores the fixed starting words and empties count and buffer; the constructor runs it,
		/// and so does the end of Finish.
		/// </summary>
		private void Reset()
		{
			this.state[0] = 1732584193u;
			this.state[1] = 4023233417u;
			this.state[2] = 2562383102u;
			this.state[3] = 271733878u;
			this.byteCount = 0L;
			for (int i = 0; i < 64; i++)
			{
				this.buffer[i] = 0;
			}
		}
		private void Update(byte[] data, int offset, int count)
		{
			// offset and count are summed as long so that large values can't wrap past the bounds
			// check.
			if (offset >= 0 && count >= 0 && (long)offset + (long)count <= (long)data.Length)
			{
				// With 60 bytes already buffered and count 10, bufferSpace is 4. Those 4 bytes
				// complete and flush the buffer, the loop finds fewer than 64 bytes left, and the
				// last 6 go to buffer[0..5].
				int bufferIndex = (int)(this.byteCount % 64L);
				this.byteCount += (long)count;
				int bufferSpace = 64 - bufferIndex;
				int processed = 0;
				if (count >= bufferSpace)
				{
					Array.Copy(data, offset + processed, this.buffer, bufferIndex, bufferSpace);
					this.ProcessBlock(ref this.buffer, 0);
					processed = bufferSpace;
					// Whole blocks are mixed straight from the caller's array while at least 64
					// unprocessed bytes remain.
					while (processed + 64 - 1 < count)
					{
						this.ProcessBlock(ref data, offset + processed);
						processed += 64;
					}
					bufferIndex = 0;
				}
				if (processed < count)
				{
					Array.Copy(data, offset + processed, this.buffer, bufferIndex, count - processed);
					return;
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException();
			}
		}
		private byte[] Finish()
		{
			byte[] digest = new byte[16];
			int bufferIndex = (int)(this.byteCount % 64L);
			// Padding brings the length to 56 mod 64, leaving room for the 8-byte length. After 10
			// bytes, paddingLength is 46 and 54 bytes complete one block; after 60 bytes it is 60,
			// and 68 bytes complete two blocks. At least the leading 128 byte is always added.
			int paddingLength = (bufferIndex < 56) ? (56 - bufferIndex) : (120 - bufferIndex);
			byte[] padding = new byte[paddingLength + 8];
			padding[0] = 128;
			for (int i = 0; i < 8; i++)
			{
				// Bit count, least significant byte first, taken before Update adds the padding to
				// byteCount.
				padding[paddingLength + i] = (byte)(this.byteCount * 8L >> 8 * i);
			}
			this.Update(padding, 0, padding.Length);
			for (int j = 0; j < 4; j++)
			{
				for (int k = 0; k < 4; k++)
				{
					// Each state word is written least significant byte first.
					digest[j * 4 + k] = (byte)(this.state[j] >> 8 * k);
				}
			}
			this.Reset();
			return digest;
		}
		public static byte[] ComputeHash(byte[] data)
		{
			BinaryTransform transform = new BinaryTransform();
			transform.Update(data, 0, data.Length);
			return transform.Finish();
		}
		/// <summary>
		/// ref lets this code read either buffer or the caller's array; the increments in the loop
		/// advance offset by 64 bytes.
		/// </summary>
		private void ProcessBlock(ref byte[] data, int offset)
		{
			for (int i = 0; i < 16; i++)
			{
				this.block[i] = (uint)((int)(data[offset++] & byte.MaxValue) | (int)(data[offset++] & byte.MaxValue) << 8 | (int)(data[offset++] & byte.MaxValue) << 16 | (int)(data[offset++] & byte.MaxValue) << 24);
			}
			uint a = this.state[0];
			uint b = this.state[1];
			uint c = this.state[2];
			uint d = this.state[3];
			// First pass: sixteen Round1 steps over words 0 to 15, updating a, d, c and b in turn.
			a = this.Round1(a, b, c, d, this.block[0], 3);
			d = this.Round1(d, a, b, c, this.block[1], 7);
			c = this.Round1(c, d, a, b, this.block[2], 11);
			b = this.Round1(b, c, d, a, this.block[3], 19);
			a = this.Round1(a, b, c, d, this.block[4], 3);
			d = this.Round1(d, a, b, c, this.block[5], 7);
			c = this.Round1(c, d, a, b, this.block[6], 11);
			b = this.Round1(b, c, d, a, this.block[7], 19);
			a = this.Round1(a, b, c, d, this.block[8], 3);
			d = this.Round1(d, a, b, c, this.block[9], 7);
			c = this.Round1(c, d, a, b, this.block[10], 11);
			b = this.Round1(b, c, d, a, this.block[11], 19);
			a = this.Round1(a, b, c, d, this.block[12], 3);
			d = this.Round1(d, a, b, c, this.block[13], 7);
			c = this.Round1(c, d, a, b, this.block[14], 11);
			b = this.Round1(b, c, d, a, this.block[15], 19);
			// Second pass reads the words in column order 0, 4, 8, 12, 1, 5 and so on.
			a = this.Round2(a, b, c, d, this.block[0], 3);
			d = this.Round2(d, a, b, c, this.block[4], 5);
			c = this.Round2(c, d, a, b, this.block[8], 9);
			b = this.Round2(b, c, d, a, this.block[12], 13);
			a = this.Round2(a, b, c, d, this.block[1], 3);
			d = this.Round2(d, a, b, c, this.block[5], 5);
			c = this.Round2(c, d, a, b, this.block[9], 9);
			b = this.Round2(b, c, d, a, this.block[13], 13);
			a = this.Round2(a, b, c, d, this.block[2], 3);
			d = this.Round2(d, a, b, c, this.block[6], 5);
			c = this.Round2(c, d, a, b, this.block[10], 9);
			b = this.Round2(b, c, d, a, this.block[14], 13);
			a = this.Round2(a, b, c, d, this.block[3], 3);
			d = this.Round2(d, a, b, c, this.block[7], 5);
			c = this.Round2(c, d, a, b, this.block[11], 9);
			b = this.Round2(b, c, d, a, this.block[15], 13);
			// Third pass order is 0, 8, 4, 12, 2, 10, 6, 14, then the odd words in the same
			// pattern.
			a = this.Round3(a, b, c, d, this.block[0], 3);
			d = this.Round3(d, a, b, c, this.block[8], 9);
			c = this.Round3(c, d, a, b, this.block[4], 11);
			b = this.Round3(b, c, d, a, this.block[12], 15);
			a = this.Round3(a, b, c, d, this.block[2], 3);
			d = this.Round3(d, a, b, c, this.block[10], 9);
			c = this.Round3(c, d, a, b, this.block[6], 11);
			b = this.Round3(b, c, d, a, this.block[14], 15);
			a = this.Round3(a, b, c, d, this.block[1], 3);
			d = this.Round3(d, a, b, c, this.block[9], 9);
			c = this.Round3(c, d, a, b, this.block[5], 11);
			b = this.Round3(b, c, d, a, this.block[13], 15);
			a = this.Round3(a, b, c, d, this.block[3], 3);
			d = this.Round3(d, a, b, c, this.block[11], 9);
			c = this.Round3(c, d, a, b, this.block[7], 11);
			b = this.Round3(b, c, d, a, this.block[15], 15);
			// The block result is added into the chaining state; uint addition wraps modulo 2^32.
			this.state[0] += a;
			this.state[1] += b;
			this.state[2] += c;
			this.state[3] += d;
		}
		/// <summary>
		/// Bit by bit, takes c where b is 1 and d where b is 0, adds a and the word, then rotates
		/// left by shift.
		/// </summary>
		private uint Round1(uint a, uint b, uint c, uint d, uint word, int shift)
		{
			uint value = a + (b & c | ~b & d) + word;
			return value << shift | value >> 32 - shift;
		}
		/// <summary>
		/// Like Round1, but takes the majority of b, c and d and adds a fixed constant.
		/// </summary>
		private uint Round2(uint a, uint b, uint c, uint d, uint word, int shift)
		{
			uint value = a + (b & (c | d) | c & d) + word + 1518500249u;
			return value << shift | value >> 32 - shift;
		}
		/// <summary>
		/// Uses the XOR of b, c and d and a different fixed constant.
		/// </summary>
		private uint Round3(uint a, uint b, uint c, uint d, uint word, int shift)
		{
			uint value = a + (b ^ c ^ d) + word + 1859775393u;
			return value << shift | value >> 32 - shift;
		}
	}
}
