namespace ChatPackets
{
	/// <summary>
	/// The sheet properties record (147): flags, the tab colour and the code name.
	/// </summary>
	internal class ChatPacket : bpa.PacketBase
	{
		internal ChatPacket()
		{
			this.RecordType = 147;
		}

		/// <summary>
		/// Flags in bytes 0-2 (byte 1: 1 fit to pages, 4 outline symbols shown), the tab colour at
		/// 3, no synchronised scrolling (-1 at 11 and 15), then the code name at 19.
		/// </summary>
		internal void WriteChat(Spreadsheet3.Sheet sheet)
		{
			string codeName = sheet.CodeName();
			this.Data = new byte[19 + 4 + (codeName == null ? 0 : codeName.Length * 2)];
			// Automatic page breaks shown, summary rows below and summary columns to the right.
			this.Data[0] = 0xC1;
			byte flags = 0;
			if (!sheet.ActiveRows().GetUsesScale())
			{
				flags |= 1;
			}
			if (sheet.Bit7Set())
			{
				flags |= 4;
			}
			this.Data[1] = flags;
			this.WriteRgbColor(this.Data, 3, sheet.TabColor());
			System.Array.Copy(System.BitConverter.GetBytes(-1), 0, this.Data, 11, 4);
			System.Array.Copy(System.BitConverter.GetBytes(-1), 0, this.Data, 15, 4);
			int offset = 19;
			if (codeName != null)
			{
				Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, codeName);
			}
		}
	}
}
