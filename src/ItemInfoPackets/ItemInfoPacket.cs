namespace ItemInfoPackets
{
	/// <summary>
	/// One data validation record (64): its settings, the cell areas it covers, its four texts and
	/// its two formulas.
	/// </summary>
	internal class ItemInfoPacket : bpa.PacketBase
	{
		internal ItemInfoPacket()
		{
			this.RecordType = 64;
		}

		/// <summary>
		/// Bytes 0-3 hold the settings as the sheet reader takes them apart: the type in the low
		/// four bits of byte 0 and the error style above it, the blank and list flags in byte 1,
		/// the input mode across bytes 1 and 2, the two message flags and the operator in byte 2.
		/// The area count and the areas follow from offset 4, then the caption, the unit, the
		/// comment and the formula texts, then each formula's length, bytes and a zero extra
		/// length.
		/// </summary>
		internal void WriteHeader(Spreadsheet8.CellValue validation)
		{
			System.Collections.ArrayList areas = validation.Ranges();
			byte[] first = validation.DisplayBytes();
			byte[] second = validation.ResultBytes();
			int size = 8 + areas.Count * 16 + StringSize(validation.Caption()) + StringSize(validation.Unit()) + StringSize(validation.Comment()) + StringSize(validation.Formula());
			size += 8 + (first == null ? 0 : first.Length) + 8 + (second == null ? 0 : second.Length);
			this.Data = new byte[size];
			int type = (int)validation.DataType();
			int style = 0;
			switch (validation.Format())
			{
				case ta.CalcMode.Warning:
					style = 1;
					break;
				case ta.CalcMode.Information:
					style = 2;
					break;
			}
			this.Data[0] = (byte)((type & 0xF) | (style << 4));
			int mode = 0;
			switch (validation.Style())
			{
				case beq.CellStyle.On:
					mode = 1;
					break;
				case beq.CellStyle.Off:
					mode = 2;
					break;
			}
			byte flags = (byte)((mode & 0x3F) << 2);
			if (validation.IsWrapped())
			{
				flags |= 1;
			}
			if (!validation.IsEditable())
			{
				flags |= 2;
			}
			this.Data[1] = flags;
			flags = (byte)((mode >> 6) & 0x3);
			if (validation.IsVisible())
			{
				flags |= 4;
			}
			if (validation.IsLocked())
			{
				flags |= 8;
			}
			int op = (int)validation.Alignment();
			if (op >= 1 && op <= 8)
			{
				flags |= (byte)((op - 1) << 4);
			}
			this.Data[2] = flags;
			System.Array.Copy(System.BitConverter.GetBytes(areas.Count), 0, this.Data, 4, 4);
			int offset = 8;
			for (int i = 0; i < areas.Count; i++)
			{
				Records9.RecordSerializer.WriteRect((Geometry3.Extent)areas[i], this.Data, offset);
				offset += 16;
			}
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, validation.Caption());
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, validation.Unit());
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, validation.Comment());
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, validation.Formula());
			offset = WriteFormula(first, offset);
			WriteFormula(second, offset);
		}

		private int WriteFormula(byte[] tokens, int offset)
		{
			int length = tokens == null ? 0 : tokens.Length;
			System.Array.Copy(System.BitConverter.GetBytes(length), 0, this.Data, offset, 4);
			offset += 4;
			if (length > 0)
			{
				System.Array.Copy(tokens, 0, this.Data, offset, length);
				offset += length;
			}
			// No extra data.
			return offset + 4;
		}

		private static int StringSize(string text)
		{
			return 4 + (text == null ? 0 : text.Length * 2);
		}
	}
}
