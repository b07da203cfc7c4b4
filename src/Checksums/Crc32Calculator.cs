/*
 * Computes a table-driven 32-bit CRC over bytes fed in blocks or read from a stream, optionally
 * copying the stream to an output. The constructor builds a 256-entry lookup table from the
 * polynomial. reverseBits chooses between right-shifting (least significant bit first) and
 * left-shifting (most significant bit first) processing, and the table is laid out to match. The
 * running register starts at all ones and the public CRC is its complement. CombineWithLength
 * merges another CRC into the register using GF(2) matrix powers.
 */
namespace Checksums
{
	using System;
	using System.Runtime.InteropServices;
	using System.IO;
	using Config2;

	[Guid("ebc25cf6-9120-4283-b972-0e5520d0000C"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
	internal class Crc32Calculator
	{
		private uint polynomial;
		private long totalBytesRead;
		private bool reverseBits;
		private uint[] crc32Table;
		private uint register;

		public long TotalBytes()
		{
			return this.totalBytesRead;
		}

		public int Crc()
		{
			return ~(int)this.register;
		}

		public int ComputeCrc(Stream input)
		{
			return this.ComputeCrcAndCopy(input, null);
		}

		public int ComputeCrcAndCopy(Stream input, Stream output)
		{
			if (input == null)
			{
				throw new Exception(FeatureFlags.atbh(224232));
			}
			byte[] buffer = new byte[8192];
			int bufferSize = 8192;
			// Only the byte count is reset here; the register keeps its value, so the returned CRC
			// also covers any bytes processed before this call.
			this.totalBytesRead = 0L;
			int count = input.Read(buffer, 0, 8192);
			if (output != null)
			{
				output.Write(buffer, 0, count);
			}
			while (count > 0)
			{
				// The output receives each chunk as it is read, including a zero-byte Write after
				// the final Read returns 0.
				this.UpdateWithBytes(buffer, 0, count);
				count = input.Read(buffer, 0, bufferSize);
				if (output != null)
				{
					output.Write(buffer, 0, count);
				}
			}
			return ~(int)this.register;
		}

		public int UpdateCrc(int crc, byte value)
		{
			return this.ComputeCrcStep((uint)crc, value);
		}

		/// <summary>
		/// Performs a single least-significant-bit-first table step regardless of reverseBits; the
		/// caller supplies and keeps the running value.
		/// </summary>
		internal int ComputeCrcStep(uint crc, byte value)
		{
			return (int)this.crc32Table[(crc ^ (uint)value) & 255u] ^ (int)(crc >> 8);
		}

		public void UpdateWithBytes(byte[] block, int offset, int count)
		{
			if (block == null)
			{
				throw new Exception(FeatureFlags.atbh(224304));
			}
			for (int i = 0; i < count; i++)
			{
				int position = offset + i;
				byte b = block[position];
				// In left-shifting mode the top byte of the register selects the table entry;
				// otherwise the low byte does.
				if (this.reverseBits)
				{
					uint index = this.register >> 24 ^ (uint)b;
					this.register = (this.register << 8 ^ this.crc32Table[index]);
				}
				else
				{
					uint index = (this.register & 255u) ^ (uint)b;
					this.register = (this.register >> 8 ^ this.crc32Table[index]);
				}
			}
			this.totalBytesRead += (long)count;
		}

		/// <summary>
		/// Reverses the bit order of a 32-bit word by swapping ever larger bit groups and finally
		/// the four bytes.
		/// </summary>
		private static uint ReverseBits(uint data)
		{
			uint value = data;
			value = ((value & 1431655765u) << 1 | (value >> 1 & 1431655765u));
			value = ((value & 858993459u) << 2 | (value >> 2 & 858993459u));
			value = ((value & 252645135u) << 4 | (value >> 4 & 252645135u));
			value = value << 24 | (value & 65280u) << 8 | value >> 8 & 65280u | value >> 24;
			return value;
		}

		/// <summary>
		/// Reverses the 8 bits of a byte with a multiply-and-mask spread instead of a loop.
		/// </summary>
		private static byte ReverseBits(byte data)
		{
			uint spread = (uint)data * 131586u;
			uint low = spread & 17055760u;
			uint high = spread << 2 & 17055760u << 1;
			return (byte)((uint)((low + high) * 16781313L) >> 24);
		}

		/// <summary>
		/// Every entry is computed in right-shifting form. In left-shifting mode both the index and
		/// the value are bit-reversed, so the table suits the left-shifting update. The byte
		/// counter wraps from 255 to 0, which ends the loop after all 256 entries.
		/// </summary>
		private void GenerateLookupTable()
		{
			this.crc32Table = new uint[256u];
			byte index = 0;
			do
			{
				uint value = (uint)index;
				byte bit = 8;
				while (bit > 0)
				{
					if ((value & 1u) == 1u)
					{
						value = ((value >> 1) ^ this.polynomial);
					}
					else
					{
						value >>= 1;
					}
					bit -= 1;
				}
				if (this.reverseBits)
				{
					this.crc32Table[(int)Crc32Calculator.ReverseBits(index)] = Crc32Calculator.ReverseBits(value);
				}
				else
				{
					this.crc32Table[(int)index] = value;
				}
				index += 1;
			}
			while (index != 0);
		}

		/// <summary>
		/// Multiplies a 32-column GF(2) matrix by a vector by XOR-ing the column for each set bit,
		/// from bit 0 upward.
		/// </summary>
		private uint Gf2MatrixTimes(uint[] matrix, uint vector)
		{
			uint sum = 0u;
			int i = 0;
			while (vector != 0u)
			{
				if ((vector & 1u) == 1u)
				{
					sum ^= matrix[i];
				}
				vector >>= 1;
				i++;
			}
			return sum;
		}

		/// <summary>
		/// Fills square with matrix times itself, one column at a time.
		/// </summary>
		private void Gf2MatrixSquare(uint[] square, uint[] matrix)
		{
			for (int i = 0; i < 32; i++)
			{
				square[i] = this.Gf2MatrixTimes(matrix, matrix[i]);
			}
		}

		/// <summary>
		/// Makes the register equal the CRC of the current data followed by a block of length bytes
		/// whose own CRC is crc. The current CRC is advanced past length zero bytes by applying
		/// operators for 1, 2, 4 and more bytes, built by repeated squaring, one for each set bit
		/// of length. crc is then XOR-ed in. A zero length leaves the register unchanged, and the
		/// byte count is never updated.
		/// </summary>
		public void CombineWithLength(int crc, int length)
		{
			uint[] array = new uint[32];
			uint[] array2 = new uint[32];
			if (length == 0)
			{
				return;
			}
			uint num = ~this.register;
			uint num2 = (uint)crc;
			// Starts from the operator for one zero bit: column 0 holds the polynomial and column
			// i holds bit i-1. Two squarings give the four-bit operator, and the first squaring
			// inside the loop gives one byte.
			array2[0] = this.polynomial;
			uint num3 = 1u;
			for (int i = 1; i < 32; i++)
			{
				array2[i] = num3;
				num3 <<= 1;
			}
			this.Gf2MatrixSquare(array, array2);
			this.Gf2MatrixSquare(array2, array);
			uint num4 = (uint)length;
			do
			{
				this.Gf2MatrixSquare(array, array2);
				if ((num4 & 1u) == 1u)
				{
					num = this.Gf2MatrixTimes(array, num);
				}
				num4 >>= 1;
				if (num4 == 0u)
				{
					break;
				}
				this.Gf2MatrixSquare(array2, array);
				if ((num4 & 1u) == 1u)
				{
					num = this.Gf2MatrixTimes(array2, num);
				}
				num4 >>= 1;
			}
			while (num4 != 0u);
			num ^= num2;
			this.register = ~num;
		}

		public Crc32Calculator() : this(false)
		{
		}

		public Crc32Calculator(bool reverseBits) : this(-306674912, reverseBits)
		{
		}

		/// <summary>
		/// The register starts at all ones and the lookup table is built once, here.
		/// </summary>
		public Crc32Calculator(int polynomial, bool reverseBits)
		{
			this.register = uint.MaxValue;
			this.reverseBits = reverseBits;
			this.polynomial = (uint)polynomial;
			this.GenerateLookupTable();
		}
	}
}
