using System;

namespace axa
{
	/// <summary>
	/// Reads the row and column of a relative cell token (the forms a shared formula stores). The
	/// flag byte is the high byte of the token's column field: bit 128 marks the row relative and
	/// bit 64 the column. A relative row is a signed 16-bit offset and a relative column a signed
	/// 8-bit offset from the formula cell; both wrap around the sheet as the file format does.
	/// </summary>
	internal static class OffsetCalculator
	{
		/// <summary>
		/// The row stored at offset, resolved against baseRow when the flags mark it relative.
		/// </summary>
		internal static int ReadRow(byte[] data, int offset, int baseRow, byte flags)
		{
			if ((flags & 128) == 0)
			{
				return BitConverter.ToUInt16(data, offset);
			}
			return (baseRow + BitConverter.ToInt16(data, offset)) & 0xFFFF;
		}

		/// <summary>
		/// The column stored in the byte at offset, resolved against baseColumn when the flags mark
		/// it relative.
		/// </summary>
		internal static int ReadColumn(byte[] data, int offset, int baseColumn, byte flags)
		{
			if ((flags & 64) == 0)
			{
				return data[offset];
			}
			return (baseColumn + (sbyte)data[offset]) & 0xFF;
		}
	}
}
