using System;

namespace bfy
{
	/// <summary>
	/// Moves the cell references inside the token bytes of a conditional format formula (the
	/// binary record layout: a 2-byte length first when start is -1).
	/// </summary>
	internal static class ByteTransform
	{
		/// <summary>
		/// Returns a copy of data in which the relative rows and columns of every cell and area
		/// reference are moved by row and column: forward when insert is true, back otherwise.
		/// With wrap, results outside the sheet wrap round it (65536 rows, 256 columns); without
		/// it they are clamped to the sheet.
		/// </summary>
		internal static byte[] MoveReferences(bool insert, byte[] data, int start, int row, int column, bool wrap)
		{
			if (data == null)
			{
				return null;
			}
			byte[] result = (byte[])data.Clone();
			int pos = start;
			int end = result.Length;
			if (start == -1)
			{
				pos = 2;
				end = Math.Min(result.Length, 2 + BitConverter.ToUInt16(result, 0));
			}
			int rowDelta = insert ? row : -row;
			int columnDelta = insert ? column : -column;
			while (pos < end)
			{
				byte token = result[pos];
				int size = TokenSize(result, pos);
				if (size <= 0)
				{
					break;
				}
				if (token >= 0x20)
				{
					switch (token & 0x1F)
					{
						case 0x04:
						case 0x0C:
							MoveCell(result, pos + 1, pos + 3, rowDelta, columnDelta, wrap);
							break;
						case 0x05:
						case 0x0D:
							MoveCell(result, pos + 1, pos + 5, rowDelta, columnDelta, wrap);
							MoveCell(result, pos + 3, pos + 7, rowDelta, columnDelta, wrap);
							break;
						case 0x1A:
							MoveCell(result, pos + 3, pos + 5, rowDelta, columnDelta, wrap);
							break;
						case 0x1B:
							MoveCell(result, pos + 3, pos + 7, rowDelta, columnDelta, wrap);
							MoveCell(result, pos + 5, pos + 9, rowDelta, columnDelta, wrap);
							break;
					}
				}
				pos += size;
			}
			return result;
		}

		/// <summary>
		/// Moves one row (2 bytes) and column (2 bytes: 14 bits of column, bit 14 set when the
		/// column is relative, bit 15 when the row is).
		/// </summary>
		private static void MoveCell(byte[] data, int rowAt, int columnAt, int rowDelta, int columnDelta, bool wrap)
		{
			int columnField = BitConverter.ToUInt16(data, columnAt);
			bool rowRelative = (columnField & 0x8000) != 0;
			bool columnRelative = (columnField & 0x4000) != 0;
			if (rowRelative)
			{
				int value = BitConverter.ToUInt16(data, rowAt) + rowDelta;
				value = wrap ? value & 0xFFFF : Math.Max(0, Math.Min(0xFFFF, value));
				Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, rowAt, 2);
			}
			if (columnRelative)
			{
				int value = (columnField & 0x3FFF) + columnDelta;
				value = wrap ? value & 0xFF : Math.Max(0, Math.Min(0xFF, value));
				columnField = (columnField & 0xC000) | value;
				Array.Copy(BitConverter.GetBytes((ushort)columnField), 0, data, columnAt, 2);
			}
		}

		/// <summary>
		/// The size in bytes of the token at pos.
		/// </summary>
		private static int TokenSize(byte[] data, int pos)
		{
			byte token = data[pos];
			if (token < 0x20)
			{
				switch (token)
				{
					case 0x01:
					case 0x02:
						return 5;
					case 0x17:
						return data[pos + 2] == 0 ? data[pos + 1] + 3 : data[pos + 1] * 2 + 3;
					case 0x19:
						if ((data[pos + 1] & 0x04) != 0)
						{
							return 4 + 2 * (BitConverter.ToUInt16(data, pos + 2) + 1);
						}
						return 4;
					case 0x1C:
					case 0x1D:
						return 2;
					case 0x1E:
						return 3;
					case 0x1F:
						return 9;
					default:
						return 1;
				}
			}
			switch (token & 0x1F)
			{
				case 0x00:
					return 8;
				case 0x01:
				case 0x09:
					return 3;
				case 0x02:
					return 4;
				case 0x03:
				case 0x04:
				case 0x0A:
				case 0x0C:
					return 5;
				case 0x05:
				case 0x0B:
				case 0x0D:
					return 9;
				case 0x06:
				case 0x07:
				case 0x08:
				case 0x19:
				case 0x1A:
				case 0x1C:
					return 7;
				case 0x1B:
				case 0x1D:
					return 11;
				default:
					return 0;
			}
		}
	}
}
