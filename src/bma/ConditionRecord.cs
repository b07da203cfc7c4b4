using System;
using System.IO;
using System.Text;
using Network.Packets;

namespace bma
{
	/// <summary>
	/// One table of a sheet (FEAT11, 0x872, feature type 5): its area, id, header and totals
	/// rows, options, name and columns. Data past one record goes into continuation records
	/// (0x875).
	/// </summary>
	internal class ConditionRecord : PacketBase
	{
		private const int MaxRecord = 8224;

		internal ConditionRecord()
		{
			SetPacketId(0x872);
		}

		/// <summary>
		/// Builds the record for the table at index in the sheet's table list.
		/// </summary>
		internal void Set(int index, Owners.ActionKey table)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(data);
			// Record header with the table's area.
			writer.Write((ushort)0x872);
			writer.Write((ushort)1);
			WriteArea(writer, table);
			writer.Write((ushort)5);
			writer.Write((byte)0);
			writer.Write(0);
			// One area, the feature data size left to the reader, reserved.
			writer.Write((ushort)1);
			writer.Write(0);
			writer.Write((ushort)0);
			WriteArea(writer, table);
			// The table: a sheet range with its id and row counts.
			Collections9.NamedItemCollection columns = table.GetItems();
			writer.Write(0);
			writer.Write(ListId(table, index));
			writer.Write(table.GetHeaderRowCount());
			writer.Write(table.IsTotalsRowShown() ? 1 : 0);
			writer.Write(columns.Count + 1);
			writer.Write(0x40);
			writer.Write((ushort)0);
			writer.Write((ushort)0);
			ushort options = 0;
			if (table.IsAutoFilterShown())
				options |= 1 << 1;
			if (table.IsTotalsRowShown())
				options |= 1 << 6;
			writer.Write(options);
			writer.Write((ushort)(table.IsPublished() ? 1 << 8 : 0));
			// Cache position, sizes and edit mode, then the hash parameters: none.
			for (int i = 0; i < 8; i++)
				writer.Write(0);
			writer.Write(UnicodeString(table.GetName()));
			writer.Write((ushort)columns.Count);
			for (int i = 0; i < columns.Count; i++)
				WriteColumn(writer, columns.GetItem(i), i);
			writer.Flush();
			Payload = data.ToArray();
			SetPayloadLength((short)Math.Min(Payload.Length, MaxRecord));
		}

		/// <summary>
		/// One column: its id, data type, totals function, no formats, the flags (only the totals
		/// label), its name twice (name and caption) and the totals label when there is one.
		/// </summary>
		private static void WriteColumn(BinaryWriter writer, Documents.SheetItem column, int index)
		{
			string total = column.Label();
			bool hasTotal = total != null && total.Length > 0;
			writer.Write(index + 1);
			writer.Write(0);
			writer.Write(0);
			writer.Write((int)column.Style());
			writer.Write(0);
			writer.Write(-1);
			writer.Write(hasTotal ? 1 << 10 : 0);
			writer.Write(0);
			writer.Write(-1);
			writer.Write(UnicodeString(column.Name()));
			writer.Write(UnicodeString(column.Name()));
			if (hasTotal)
				writer.Write(UnicodeString(total));
		}

		private static void WriteArea(BinaryWriter writer, Owners.ActionKey table)
		{
			writer.Write((ushort)table.FirstRow());
			writer.Write((ushort)table.LastRow());
			writer.Write((ushort)table.FirstColumn());
			writer.Write((ushort)table.LastColumn());
		}

		/// <summary>
		/// Writes the record, and the rest of a longer table in continuation records of at most
		/// 8224 bytes, each starting with its own 12-byte header.
		/// </summary>
		internal void Write(BinaryIo.ByteStreamWriter writer)
		{
			if (Payload == null || Payload.Length <= MaxRecord)
			{
				WriteTo(writer);
				return;
			}
			writer.WriteUInt16(0x872);
			writer.WriteUInt16((ushort)MaxRecord);
			writer.WriteBytesRange(Payload, 0, MaxRecord);
			int offset = MaxRecord;
			while (offset < Payload.Length)
			{
				int length = Math.Min(Payload.Length - offset, MaxRecord - 12);
				byte[] chunk = new byte[12 + length];
				Array.Copy(BitConverter.GetBytes((ushort)0x875), 0, chunk, 0, 2);
				Array.Copy(Payload, offset, chunk, 12, length);
				writer.WriteUInt16(0x875);
				writer.WriteUInt16((ushort)chunk.Length);
				writer.WriteBuffer(chunk);
				offset += length;
			}
		}

		/// <summary>
		/// The table's id; a table without one (0) is numbered by its place in the list, from 1.
		/// </summary>
		internal static int ListId(Owners.ActionKey table, int index)
		{
			return table.GetId() != 0 ? table.GetId() : index + 1;
		}

		/// <summary>
		/// The table's id, its place found in the table's own list when it has none.
		/// </summary>
		internal static int ListId(Owners.ActionKey table)
		{
			cdj.ConditionList list = table.GetOwner();
			for (int i = 0; list != null && i < list.Count; i++)
			{
				if (list.GetAt(i) == table)
					return ListId(table, i);
			}
			return ListId(table, 0);
		}

		/// <summary>
		/// A unicode string of the table records: character count, a flag byte (1 when the
		/// characters take two bytes) and the characters, one byte each when all are below 256.
		/// </summary>
		internal static byte[] UnicodeString(string text)
		{
			if (text == null)
				text = "";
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
