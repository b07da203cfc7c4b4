namespace RecordPackets
{
	/// <summary>
	/// A column information record (60) for a run of columns that share their settings.
	/// </summary>
	internal class RecordPacket : bpa.PacketBase
	{
		internal RecordPacket()
		{
			this.RecordType = 60;
		}

		/// <summary>
		/// 18 bytes: the first and last column, the width in 1/256 of a character with the book's
		/// column padding added (the sheet reader takes it off again), the format record (the
		/// book's default format for a column without one), then flags: 1 hidden, 2 custom width,
		/// 4 best fit in byte 16, the outline level and 0x10 collapsed in byte 17.
		/// </summary>
		internal void WriteRecord(buu.CellFormatBuilder column, int lastColumn, int defaultStyle, System.Collections.Hashtable lookup)
		{
			this.Data = new byte[18];
			System.Array.Copy(System.BitConverter.GetBytes(column.GetIndex()), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(lastColumn), 0, this.Data, 4, 4);
			int width = (int)System.Math.Round(column.GetWidth() * 256.0) + column.GetSheet().Book().GetPaddingRatio();
			System.Array.Copy(System.BitConverter.GetBytes(width), 0, this.Data, 8, 4);
			int style = column.HasStyle() ? column.GetStyleIndex() : defaultStyle;
			System.Array.Copy(System.BitConverter.GetBytes(FormatRecordIndex(lookup, style)), 0, this.Data, 12, 4);
			byte flags = 0;
			if (column.IsHidden())
			{
				flags |= 1;
			}
			if (column.IsCustomWidth())
			{
				flags |= 2;
			}
			if (column.IsBestFit())
			{
				flags |= 4;
			}
			this.Data[16] = flags;
			flags = (byte)(column.OutlineLevel() & 0x7);
			if (column.IsCollapsed())
			{
				flags |= 0x10;
			}
			this.Data[17] = flags;
		}
	}
}
