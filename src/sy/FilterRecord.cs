using System;
using Network.Packets;

namespace sy
{
	/// <summary>
	/// One list of cell areas whose formula errors are not flagged (FEAT, 0x868, with the
	/// formula-error feature type 3): the areas and the kinds of error they ignore.
	/// </summary>
	internal class FilterRecord : PacketBase
	{
		internal FilterRecord()
		{
			SetPacketId(0x868);
		}

		/// <summary>
		/// Layout as the other feature records: record type at 0, the feature type at 12, the area
		/// count at 19, the areas from 27 (rows and columns, two bytes each), then the four bytes
		/// of ignored-error bits. The list keeps its options as set bits meaning "ignored", which
		/// is how the record stores them.
		/// </summary>
		internal void Load(btd.FormulaList list)
		{
			int count = list.Count();
			SetPayloadLength((short)(27 + count * 8 + 4));
			Payload = new byte[GetPayloadLength()];
			Array.Copy(BitConverter.GetBytes((ushort)0x868), 0, Payload, 0, 2);
			Payload[12] = 3;
			Array.Copy(BitConverter.GetBytes((ushort)count), 0, Payload, 19, 2);
			int offset = 27;
			for (int i = 0; i < count; i++)
			{
				Geometry3.Extent area = list.GetToken(i);
				Array.Copy(BitConverter.GetBytes((ushort)area.RowStart), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.RowEnd), 0, Payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnStart), 0, Payload, offset + 4, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnEnd), 0, Payload, offset + 6, 2);
				offset += 8;
			}
			Array.Copy(BitConverter.GetBytes(list.flags & 0xFF), 0, Payload, offset, 4);
		}
	}
}
