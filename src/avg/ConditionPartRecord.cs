using System;
using System.IO;
using Network.Packets;

namespace avg
{
	/// <summary>
	/// One part of the extra table data (LIST12, 0x877) written after a table record: the
	/// formats of its header, data and totals areas (first part), its style options (second
	/// part) or its display name and comment (third part).
	/// </summary>
	internal class ConditionPartRecord : PacketBase
	{
		internal ConditionPartRecord()
		{
			SetPacketId(0x877);
		}

		/// <summary>
		/// The area formats: the six formats and style references, none of which the table keeps
		/// (sizes 0, style indexes -1).
		/// </summary>
		internal void LoadFirstPart(Owners.ActionKey table)
		{
			BinaryWriter writer = Begin(0, table);
			for (int i = 0; i < 3; i++)
			{
				writer.Write(0);
				writer.Write(-1);
			}
			for (int i = 0; i < 3; i++)
				writer.Write(0);
			End(writer);
		}

		/// <summary>
		/// The style options: first and last column, row and column stripes, and the default
		/// style flag when the table names no style of its own, then the style name.
		/// </summary>
		internal void LoadSecondPart(Owners.ActionKey table)
		{
			BinaryWriter writer = Begin(1, table);
			ushort flags = 0;
			if (table.IsFirstColumnStriped())
				flags |= 1;
			if (table.IsLastColumnStriped())
				flags |= 2;
			if (table.AreRowsStriped())
				flags |= 4;
			if (table.AreColumnsStriped())
				flags |= 8;
			if (table.GetStyleName() == null)
				flags |= 64;
			writer.Write(flags);
			writer.Write(bma.ConditionRecord.UnicodeString(table.GetStyleName()));
			End(writer);
		}

		/// <summary>
		/// The display name of the table and its comment.
		/// </summary>
		internal void LoadThirdPart(Owners.ActionKey table)
		{
			BinaryWriter writer = Begin(2, table);
			writer.Write(bma.ConditionRecord.UnicodeString(table.GetDisplayName()));
			writer.Write(bma.ConditionRecord.UnicodeString(table.GetComment()));
			End(writer);
		}

		/// <summary>
		/// The 12-byte record header, the part number and the table id.
		/// </summary>
		private BinaryWriter Begin(int part, Owners.ActionKey table)
		{
			BinaryWriter writer = new BinaryWriter(new MemoryStream());
			writer.Write((ushort)0x877);
			writer.Write(new byte[10]);
			writer.Write((ushort)part);
			writer.Write(bma.ConditionRecord.ListId(table));
			return writer;
		}

		private void End(BinaryWriter writer)
		{
			writer.Flush();
			Payload = ((MemoryStream)writer.BaseStream).ToArray();
			SetPayloadLength((short)Payload.Length);
		}
	}
}
