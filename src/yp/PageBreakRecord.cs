using System;
using System.Collections;
using System.Text;
using Network.Packets;

namespace yp
{
	/// <summary>
	/// One data validation of a sheet (DV, 0x1BE): its settings, the four texts, the two
	/// formulas and the cell areas it covers. The formulas are encoded for the sheet first, at
	/// the top-left cell of the areas.
	/// </summary>
	internal class PageBreakRecord : PacketBase
	{
		private Spreadsheet3.Sheet sheet;

		internal PageBreakRecord(Spreadsheet3.Sheet sheet)
		{
			SetPacketId(0x1BE);
			this.sheet = sheet;
		}

		/// <summary>
		/// False, and nothing to write, for a validation left at its defaults or without an area.
		/// Layout: the settings as four bytes (type, error style, list flag, allow blank, no
		/// drop-down, input mode, show input, show error, operator), prompt title, error title,
		/// prompt and error as unicode strings, each formula as length, two unused bytes and
		/// tokens, then the area count and the areas (rows and columns, two bytes each).
		/// </summary>
		internal bool Load(Spreadsheet8.CellValue validation)
		{
			BiffLegacyCellEncoding.BiffCellEncoderLegacy encoder = new BiffLegacyCellEncoding.BiffCellEncoderLegacy(this.sheet);
			encoder.EncodeLegacyCellRecord(validation);
			if (validation.IsClean())
				return false;
			ArrayList areas = new ArrayList();
			foreach (object range in validation.Ranges())
			{
				if (range is Geometry3.Extent)
					areas.Add(range);
			}
			if (areas.Count == 0)
				return false;

			byte[] first = Tokens(validation.DisplayBytes());
			byte[] second = Tokens(validation.ResultBytes());
			int flags = (int)validation.DataType() & 0xF;
			switch (validation.Format())
			{
				case ta.CalcMode.Warning:
					flags |= 1 << 4;
					break;
				case ta.CalcMode.Information:
					flags |= 2 << 4;
					break;
			}
			// An explicit list (a string token rather than a formula) is a string lookup.
			if (validation.DataType() == bph.DataType.List && first.Length > 0 && first[0] == 0x17)
				flags |= 1 << 7;
			if (validation.IsWrapped())
				flags |= 1 << 8;
			if (!validation.IsEditable())
				flags |= 1 << 9;
			flags |= ((int)validation.Style() & 0xFF) << 10;
			if (validation.IsVisible())
				flags |= 1 << 18;
			if (validation.IsLocked())
				flags |= 1 << 19;
			int op = (int)validation.Alignment();
			if (op >= 1 && op <= 8)
				flags |= (op - 1) << 20;

			byte[] promptTitle = UnicodeString(validation.Comment());
			byte[] errorTitle = UnicodeString(validation.Caption());
			byte[] prompt = UnicodeString(validation.Formula());
			byte[] error = UnicodeString(validation.Unit());
			int size = 4 + promptTitle.Length + errorTitle.Length + prompt.Length + error.Length + 4 + first.Length + 4 + second.Length + 2 + areas.Count * 8;
			Payload = new byte[size];
			SetPayloadLength((short)size);
			Array.Copy(BitConverter.GetBytes(flags), 0, Payload, 0, 4);
			int offset = 4;
			offset = Append(promptTitle, offset);
			offset = Append(errorTitle, offset);
			offset = Append(prompt, offset);
			offset = Append(error, offset);
			Array.Copy(BitConverter.GetBytes((ushort)first.Length), 0, Payload, offset, 2);
			offset = Append(first, offset + 4);
			Array.Copy(BitConverter.GetBytes((ushort)second.Length), 0, Payload, offset, 2);
			offset = Append(second, offset + 4);
			Array.Copy(BitConverter.GetBytes((ushort)areas.Count), 0, Payload, offset, 2);
			offset += 2;
			foreach (Geometry3.Extent area in areas)
			{
				Array.Copy(BitConverter.GetBytes((ushort)area.RowStart), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.RowEnd), 0, Payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnStart), 0, Payload, offset + 4, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnEnd), 0, Payload, offset + 6, 2);
				offset += 8;
			}
			return true;
		}

		private int Append(byte[] data, int offset)
		{
			Array.Copy(data, 0, Payload, offset, data.Length);
			return offset + data.Length;
		}

		/// <summary>
		/// The formula tokens without the two-byte length some encoders put in front; no
		/// formula gives no tokens.
		/// </summary>
		internal static byte[] Tokens(byte[] data)
		{
			if (data == null)
				return new byte[0];
			if (data.Length >= 2 && BitConverter.ToUInt16(data, 0) == data.Length - 2)
			{
				byte[] tokens = new byte[data.Length - 2];
				Array.Copy(data, 2, tokens, 0, tokens.Length);
				return tokens;
			}
			return data;
		}

		/// <summary>
		/// A unicode string of the validation record: character count, a flag byte (1 when the
		/// characters take two bytes) and the characters, one byte each when all are below 256.
		/// An empty or missing text is a single NUL character, as the record wants it.
		/// </summary>
		internal static byte[] UnicodeString(string text)
		{
			if (text == null || text.Length == 0)
				text = "\0";
			bool wide = false;
			foreach (char c in text)
			{
				if (c > 0xFF)
				{
					wide = true;
					break;
				}
			}
			byte[] chars = wide ? Encoding.Unicode.GetBytes(text) : Encoding.GetEncoding(28591).GetBytes(text);
			byte[] data = new byte[3 + chars.Length];
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 0, 2);
			data[2] = (byte)(wide ? 1 : 0);
			Array.Copy(chars, 0, data, 3, chars.Length);
			return data;
		}
	}
}
