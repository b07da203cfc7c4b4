using System;

namespace bur
{
	/// <summary>
	/// The record (198) that opens a pivot cache stream: the record count, the stream id, the
	/// flags, the field counts, the kind of source and the name of whoever refreshed it, as
	/// App.Spreadsheet4.SpreadsheetReader reads them back.
	/// </summary>
	internal class TableWriter : Network.Packets.PacketBase
	{
		/// <summary>
		/// Record rows at 0, the stream id at 4, flags at 6, the marker at 8, fields at 10, items
		/// at 12, the source kind at 16, the name length at 18 and the name from 20 (a flag byte,
		/// 0 for one byte a character, then the characters).
		/// </summary>
		internal TableWriter(Spreadsheet.DataTable2 table)
		{
			string name = table.RowName != null ? table.RowName : "";
			bool compressed = true;
			for (int i = 0; i < name.Length; i++)
			{
				if (name[i] > 0x7F)
				{
					compressed = false;
					break;
				}
			}
			SetPacketId(198);
			Payload = new byte[21 + (compressed ? name.Length : name.Length * 2)];
			SetPayloadLength((short)Payload.Length);
			Array.Copy(BitConverter.GetBytes(table.RowCount), 0, Payload, 0, 4);
			Array.Copy(BitConverter.GetBytes((ushort)table.Row), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes(table.Flags), 0, Payload, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.Marker), 0, Payload, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.Columns), 0, Payload, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.CellCount), 0, Payload, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.Kind), 0, Payload, 16, 2);
			Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, Payload, 18, 2);
			if (compressed)
			{
				for (int i = 0; i < name.Length; i++)
				{
					Payload[21 + i] = (byte)name[i];
				}
			}
			else
			{
				Payload[20] = 1;
				byte[] chars = System.Text.Encoding.Unicode.GetBytes(name);
				Array.Copy(chars, 0, Payload, 21, chars.Length);
			}
		}
	}
}
