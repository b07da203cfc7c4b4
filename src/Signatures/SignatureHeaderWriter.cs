namespace Signatures
{
	/// <summary>
	/// The sheet format record (485): the default column width in characters, the default row
	/// height in twips and the outline depths of columns and rows.
	/// </summary>
	internal class SignatureHeaderWriter : bpa.PacketBase
	{
		/// <summary>
		/// 12 bytes: -1 (no base width) at 0, the default width in characters at 4, the default
		/// height at 6, flags at 8 (2 when the default height is zero, rows hidden by default),
		/// and the column and row outline depths at 10 and 11.
		/// </summary>
		internal SignatureHeaderWriter(Spreadsheet3.Sheet sheet, Metadata7.Workbook2 workbook)
		{
			this.RecordType = 485;
			this.Data = new byte[12];
			Spreadsheet5.Worksheet2 sheetData = sheet.SheetData();
			System.Array.Copy(System.BitConverter.GetBytes(-1), 0, this.Data, 0, 4);
			int width = (int)System.Math.Round(sheetData.GetCellStore().GetDefaultWidth());
			System.Array.Copy(System.BitConverter.GetBytes((ushort)width), 0, this.Data, 4, 2);
			int height = (int)sheetData.DefaultRowHeight;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)height), 0, this.Data, 6, 2);
			if (height == 0)
			{
				this.Data[8] = 2;
			}
			this.Data[10] = (byte)sheetData.GetColumnOutlineMax();
			this.Data[11] = (byte)sheetData.GetRowOutlineMax();
		}
	}
}
