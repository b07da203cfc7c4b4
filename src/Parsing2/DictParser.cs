/*
 * Decodes a byte array of numeric operands and operators into a Hashtable keyed by operator code.
 * Operands collect in a list until an operator byte arrives; that byte files the list under the
 * operator's key and starts a new list. Parse repeats this until every byte is consumed.
 */
using System;
using System.Collections;

namespace Parsing2
{
	internal class DictParser
	{
		private readonly byte[] data;

		private int position;

		private readonly Hashtable entries;

		private ArrayList operands;

		internal DictParser(byte[] data)
		{
			this.operands = new ArrayList();
			this.data = data;
			this.entries = new Hashtable();
		}

		internal Hashtable Parse()
		{
			while (this.position < this.data.Length)
			{
				this.ParseNext();
			}
			return this.entries;
		}

		private void ParseNext()
		{
			byte[] array = new byte[5];
			array[0] = this.ReadByte();
			// Bytes 0 to 21 are operators; 12 is an escape whose following byte b gives the key
			// 1200 + b, so 12 followed by 30 is filed under 1230. A repeated key makes
			// Hashtable.Add throw ArgumentException.
			if (array[0] >= 0 && array[0] <= 21)
			{
				if (array[0] == 12)
				{
					this.entries.Add(1200 + (int)this.ReadByte(), this.operands);
				}
				else
				{
					this.entries.Add((int)array[0], this.operands);
				}
				this.operands = new ArrayList();
				return;
			}
			if (array[0] == 30)
			{
				this.operands.Add(this.ReadReal());
				return;
			}
			if (array[0] >= 32 && array[0] <= 246)
			{
				// One-byte operand: 139 gives 0, 32 gives -107 and 246 gives 107.
				this.operands.Add((int)(array[0] - 139));
				return;
			}
			array[1] = this.ReadByte();
			if (array[0] >= 247 && array[0] <= 250)
			{
				// Two-byte positive operand: 247, 0 gives 108, and 250, 255 gives 3*256+255+108 =
				// 1131.
				this.operands.Add(((int)(array[0] - 247) * 256 + (int)array[1] + 108));
				return;
			}
			if (array[0] >= 251 && array[0] <= 254)
			{
				// Mirror of the positive case: 251, 0 gives -108 and 254, 255 gives -1131.
				this.operands.Add((int)(-1 * (int)(array[0] - 251) * 256 - (int)array[1] - 108));
				return;
			}
			array[2] = this.ReadByte();
			if (array[0] == 28)
			{
				// A big-endian 16-bit value stored as a boxed short rather than an int, so code
				// reading the lists must handle both types.
				this.operands.Add((short)((int)array[1] << 8 | (int)array[2]));
				return;
			}
			array[3] = this.ReadByte();
			array[4] = this.ReadByte();
			// Byte 29 takes four big-endian bytes; any other lead byte that reaches this point (22
			// to 27, 31, 255) has already consumed four more bytes before the throw.
			if (array[0] != 29)
			{
				throw new ArgumentException(Config2.FeatureFlags.atbh(296922));
			}
			this.operands.Add((int)array[1] << 24 | (int)array[2] << 16 | (int)array[3] << 8 | (int)array[4]);
		}

		/// <summary>
		/// Reads nibbles high then low, appending digits and the strings mapped to 10, 11, 12 and
		/// 14 until nibble 15 appears, and throws on 13; for example, byte 0x1F yields the text 1.
		/// </summary>
		private double ReadReal()
		{
			bool done = false;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			while (!done)
			{
				short value = this.ReadByte();
				short[] nibbles = new short[]
				{
					(short)(((int)value & 240) >> 4),
					(short)((int)value & 15)
				};
				for (int i = 0; i < 2; i++)
				{
					if (nibbles[i] >= 0 && nibbles[i] <= 9)
					{
						stringBuilder.Append(nibbles[i]);
						continue;
					}
					switch (nibbles[i])
					{
					case 10:
						stringBuilder.Append(Config2.FeatureFlags.atbh(297042));
						break;
					case 11:
						stringBuilder.Append(Config2.FeatureFlags.atbh(297048));
						break;
					case 12:
						stringBuilder.Append(Config2.FeatureFlags.atbh(297054));
						break;
					case 14:
						stringBuilder.Append(Config2.FeatureFlags.atbh(297062));
						break;
					case 15:
						done = true;
						break;
					case 13:
						throw new ArgumentException(Config2.FeatureFlags.atbh(297068));
					}
				}
			}
			return Formatting2.InvariantFormat.ParseDouble(stringBuilder.ToString());
		}

		private byte ReadByte()
		{
			byte[] bytes = this.data;
			int index = this.position;
			this.position = index + 1;
			// Reading past the end of data throws IndexOutOfRangeException, so an operand cut off
			// at the end fails instead of being padded.
			return bytes[index];
		}
	}
}
