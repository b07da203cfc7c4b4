namespace FlagsPackets
{
	/// <summary>
	/// The row header record (0): the row, its format, its height, its flags and the span of
	/// columns its cells take.
	/// </summary>
	internal class FlagsPacket : bpa.PacketBase
	{
		internal FlagsPacket()
		{
			this.RecordType = 0;
		}

		/// <summary>
		/// The row at 0, the format record at 4 (0 without a row format), the height at 8, and in
		/// byte 11 the outline level (bits 0-2), 8 collapsed, 0x10 hidden, 0x20 custom height and
		/// 0x40 formatted, as the sheet reader tests them. A row with cells then has one column
		/// span, firstColumn to lastColumn; an empty row has none.
		/// </summary>
		internal void WriteFlagsBlock(App.Sequencing.EventList row, int firstColumn, int lastColumn, System.Collections.Hashtable lookup)
		{
			bool hasSpan = row.GetEvents().Count != 0;
			this.Data = new byte[17 + (hasSpan ? 8 : 0)];
			System.Array.Copy(System.BitConverter.GetBytes(row.TrackIndex()), 0, this.Data, 0, 4);
			if (row.HasChannel())
			{
				System.Array.Copy(System.BitConverter.GetBytes(FormatRecordIndex(lookup, row.Channel())), 0, this.Data, 4, 4);
			}
			System.Array.Copy(System.BitConverter.GetBytes(row.Duration()), 0, this.Data, 8, 2);
			byte flags = (byte)(row.LayerIndex() & 0x7);
			if (row.IsSelected())
			{
				flags |= 0x8;
			}
			if (row.IsDisabled())
			{
				flags |= 0x10;
			}
			if (!row.IsEnabled())
			{
				flags |= 0x20;
			}
			if (row.HasChannel())
			{
				flags |= 0x40;
			}
			this.Data[11] = flags;
			if (hasSpan)
			{
				System.Array.Copy(System.BitConverter.GetBytes(1), 0, this.Data, 13, 4);
				System.Array.Copy(System.BitConverter.GetBytes(firstColumn), 0, this.Data, 17, 4);
				System.Array.Copy(System.BitConverter.GetBytes(lastColumn), 0, this.Data, 21, 4);
			}
		}
	}
}
