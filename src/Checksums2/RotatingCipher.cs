/*
 * Derives a 16-byte key from a password of 1 to 15 characters and its 16-bit ComputeCrc16 value,
 * then uses the key for a byte-wise XOR-and-rotate transform. Encode and Decode are exact inverses
 * when given the same offset and length. Matches checks a password against two stored hashes.
 */
using System;
using Config2;

namespace Checksums2
{
	internal class RotatingCipher
	{
		private byte[] key;

		/// <summary>
		/// Throws for a null or empty password and for one longer than 15 characters.
		/// </summary>
		public RotatingCipher(string password)
		{
			if (password != null && password.Length != 0)
			{
				if (password.Length <= 15)
				{
					this.key = RotatingCipher.CreateKey(password, RotatingCipher.ComputeCrc16(password));
					return;
				}
				throw new ArgumentException(FeatureFlags.atbh(212028));
			}
			throw new ArgumentException(FeatureFlags.atbh(212128));
		}

		public byte[] Encode(byte[] data, int offset, short length)
		{
			// The key position starts at (offset + length) mod 16; for example, offset 10 and
			// length 10 start at key byte 4. The data itself is always read from index 0.
			byte keyIndex = (byte)((offset + length) & 15);
			byte[] result = new byte[length];
			for (int i = 0; i < length; i++)
			{
				byte value = (byte)(data[i] ^ this.key[keyIndex]);
				// After the XOR with the key byte, the value is rotated right by 3 bits; for
				// example, 0x01 becomes 0x20.
				byte carry = (byte)(value << 5);
				value = (byte)(value >> 3);
				value |= carry;
				result[i] = value;
				keyIndex = (byte)((keyIndex + 1) & 15);
			}
			return result;
		}

		public byte[] Decode(byte[] data, int offset, short length)
		{
			byte keyIndex = (byte)((offset + length) & 15);
			byte[] result = new byte[length];
			for (int i = 0; i < length; i++)
			{
				byte value = data[i];
				// Rotates left by 3 to undo Encode, then applies the XOR with the same key byte.
				byte carry = (byte)(value >> 5);
				value = (byte)(value << 3);
				value |= carry;
				result[i] = (byte)(value ^ this.key[keyIndex]);
				keyIndex = (byte)((keyIndex + 1) & 15);
			}
			return result;
		}

		public static bool Matches(string password, ushort crc15, ushort crc16)
		{
			return RotatingCipher.ComputeCrc15(password) == crc15 && RotatingCipher.ComputeCrc16(password) == crc16;
		}

		/// <summary>
		/// Each character keeps its top bit while its low 15 bits rotate left by its 1-based
		/// position mod 15, so the 15th character is not rotated. The results are XORed together,
		/// then with the length and a constant.
		/// </summary>
		public static ushort ComputeCrc15(string text)
		{
			ushort hash = 0;
			int index = 0;
			while (index < text.Length)
			{
				ushort value = text[index];
				index++;
				ushort highBit = (ushort)(value & 32768);
				int shift = index % 15;
				value &= 32767;
				ushort wrapped = (ushort)(value >> 15 - shift);
				value = (ushort)((ushort)(value << shift) | wrapped);
				value &= 32767;
				value |= highBit;
				hash ^= value;
			}
			return (ushort)(hash ^ text.Length ^ 52811);
		}

		/// <summary>
		/// Walks the text from the last character to the first and uses only the low 7 bits of
		/// each. Two 16-bit registers rotate left at each bit step and take an XOR with a constant
		/// on carry, and each set bit XORs the first register into the result.
		/// </summary>
		public static ushort ComputeCrc16(string text)
		{
			ushort result = 0;
			ushort first = 32768;
			ushort second = 65535;
			int length = text.Length;
			for (ushort position = 0; position < length; position++)
			{
				ushort value = text[length - 1 - position];
				value &= 127;
				for (int bit = 0; bit < 8; bit++)
				{
					ushort carry = (ushort)(first >> 15);
					first <<= 1;
					first |= carry;
					if (carry != 0)
					{
						first ^= 4128;
					}
					carry = (ushort)(second >> 15);
					second <<= 1;
					second |= carry;
					if (carry != 0)
					{
						second ^= 4128;
					}
					if ((value & 1 << bit) != 0)
					{
						result ^= first;
					}
				}
			}
			return (ushort)(result ^ second);
		}

		/// <summary>
		/// The low byte of each password character fills the start of the key and a fixed table
		/// fills the rest; for example, a 5-character password uses table entries 0 to 10. The
		/// verifier's low and high bytes are then XORed into the even and odd positions, and each
		/// byte is rotated left by 2.
		/// </summary>
		private static byte[] CreateKey(string password, ushort verifier)
		{
			int length = password.Length;
			byte[] array = new byte[16];
			for (int i = 0; i < length; i++)
			{
				array[i] = (byte)password[i];
			}
			byte[] array2 = new byte[]
			{
				187,
				byte.MaxValue,
				byte.MaxValue,
				186,
				byte.MaxValue,
				byte.MaxValue,
				185,
				128,
				0,
				190,
				15,
				0,
				191,
				15,
				0
			};
			for (int j = length; j < 16; j++)
			{
				array[j] = array2[j - length];
			}

			byte low = (byte)verifier;
			byte high = (byte)(verifier >> 8);
			for (int k = 0; k < 16; k += 2)
			{
				array[k] ^= low;
				array[k + 1] ^= high;
			}
			for (int l = 0; l < array.Length; l++)
			{
				byte carry = (byte)(array[l] >> 6);
				array[l] = (byte)(array[l] << 2);
				array[l] |= carry;
			}

			return array;
		}
	}
}
