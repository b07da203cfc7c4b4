/*
 * Provides small byte, number and string helpers used across the export code, and declares crq as
 * a global alias for this namespace. The helpers keep no state, and the stream helpers start from
 * each stream's current position.
 */
global using crq = ByteUtils;
using System;
using System.Drawing;
using System.IO;

namespace ByteUtils
{
	internal class ConversionHelper
	{
		private ConversionHelper()
		{
		}

		public static int SwapInt32(int value)
		{
			return (int)SwapUInt32((uint)value);
		}

		public static uint SwapUInt32(uint value)
		{
			// Reverses the byte order, so 0x11223344 becomes 0x44332211.
			return ((value & 0xFFu) << 24) | ((value & 0xFF00u) << 8) | ((value & 0xFF0000u) >> 8) | ((value & 0xFF000000u) >> 24);
		}

		public static short SwapInt16(short value)
		{
			return (short)SwapUInt16((ushort)value);
		}

		public static ushort SwapUInt16(ushort value)
		{
			return (ushort)(((value & 0xFF) << 8) | ((value & 0xFF00) >> 8));
		}

		public static void WriteInt32Le(int value, byte[] buffer, int offset)
		{
			// Writes the low byte first, so 0x01020304 at offset 0 yields 04 03 02 01; the caller
			// must leave four bytes of room from offset.
			for (int index = 0; index < 4; index++)
			{
				buffer[offset + index] = (byte)value;
				value >>= 8;
			}
		}

		public static bool IsOdd(long value)
		{
			return (value & 1) != 0;
		}

		public static int DivideRoundUp(long value, int divisor)
		{
			long num = value / divisor;
			// Adds one when there is a remainder, so 10 over 4 gives 2 and then 3;
			// RoundUpToMultiple turns that into 3 × 4 = 12.
			if (value % divisor != 0)
			{
				num++;
			}
			return (int)num;
		}

		public static int RoundUpToMultiple(long value, int multiple)
		{
			return DivideRoundUp(value, multiple) * multiple;
		}

		public static void AlignStream(Stream stream, int alignment)
		{
			// A position of 10 with alignment 4 moves to 12, and the stream is grown first when it
			// is shorter than that.
			int num = RoundUpToMultiple(stream.Position, alignment);
			if (stream.Length < num)
			{
				stream.SetLength(num);
			}
			stream.Position = num;
		}

		public static void CopyStream(Stream source, Stream destination)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}
			byte[] array = new byte[4096];
			int count;
			// Copies in 4096-byte chunks until Read returns 0.
			while ((count = source.Read(array, 0, array.Length)) != 0)
			{
				destination.Write(array, 0, count);
			}
		}

		public static void CopyFileTo(string path, Stream destination)
		{
			using (Stream stream = File.OpenRead(path))
			{
				CopyStream(stream, destination);
			}
		}

		public static bool IsNonEmpty(string value)
		{
			// Null and "" both count as empty.
			if ((object)value != null)
			{
				return value != "";
			}
			return false;
		}

		public static void RequireNonEmpty(string value, string parameterName)
		{
			if (!IsNonEmpty(value))
			{
				throw new ArgumentException("Empty/null string is not allowed", parameterName);
			}
		}

		public static int RoundToInt(double value)
		{
			return (int)Math.Round(value);
		}

		public static int HexValue(char character)
		{
			// The character is not checked and is expected to pass IsHexDigit: '7' gives 7, and
			// 'B' and 'b' both give 11.
			if (character <= '9')
			{
				return character - 48;
			}
			return ((character <= 'F') ? (character - 65) : (character - 97)) + 10;
		}

		public static bool IsHexDigit(char character)
		{
			if ((character < '0' || character > '9') && (character < 'A' || character > 'F'))
			{
				if (character >= 'a')
				{
					return character <= 'f';
				}
				return false;
			}
			return true;
		}

		public static bool EqualsIgnoreCase(string first, string second)
		{
			// Compares ignoring case under the current culture; two nulls count as equal.
			if (String.Compare(first, second, true) != 0)
			{
				return false;
			}
			return true;
		}

		public static bool SizesApproxEqual(SizeF first, SizeF second, double tolerance)
		{
			if (Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance)
			{
				return true;
			}
			// Also accepts the sizes with width and height swapped, so 100×200 matches 200×100.
			if (Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance)
			{
				return true;
			}
			return false;
		}

		public static bool IsEven(long value)
		{
			return !IsOdd(value);
		}

		// The same helpers under the short names other classes call them by.
	}
}
