namespace VectorPackets
{
	/// <summary>
	/// The pane record (151) of a sheet view: the split or frozen position, the first visible
	/// cell of the lower right pane, the active pane and whether the panes are frozen.
	/// </summary>
	internal class VectorPacket : bpa.PacketBase
	{
		internal VectorPacket()
		{
			this.RecordType = 151;
		}

		/// <summary>
		/// The height and width of the split as doubles at 0 and 8, the first column and row at 16
		/// and 20, the active pane at 24 and 1 at 28 when frozen, as the sheet reader reads them.
		/// </summary>
		internal void WriteVector(Spreadsheet3.Sheet sheet)
		{
			App.Grid.RangeSelection selection = sheet.Selection();
			this.Data = new byte[29];
			System.Array.Copy(System.BitConverter.GetBytes((double)selection.HeightValue), 0, this.Data, 0, 8);
			System.Array.Copy(System.BitConverter.GetBytes((double)selection.WidthValue), 0, this.Data, 8, 8);
			System.Array.Copy(System.BitConverter.GetBytes(selection.ColumnStart), 0, this.Data, 16, 4);
			System.Array.Copy(System.BitConverter.GetBytes(selection.RowStart), 0, this.Data, 20, 4);
			System.Array.Copy(System.BitConverter.GetBytes((int)selection.EdgeMode), 0, this.Data, 24, 4);
			if (sheet.Bit3Set())
			{
				this.Data[28] = 1;
			}
		}
	}
}
