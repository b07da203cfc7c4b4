using System;

namespace Packets.EntryList
{
	/// <summary>
	/// The page item record (182): six bytes per page field, the field index, the selected item
	/// and the drop-down object of the field.
	/// </summary>
	internal class EntryListPacket : Network.Packets.PacketBase
	{
		internal EntryListPacket()
		{
			SetPacketId(182);
		}

		/// <summary>
		/// The drop-down of the n-th page field is taken to be the n-th object.
		/// </summary>
		internal void SerializeEntryList(Rows.RowCollection pages)
		{
			int count = pages.Count();
			Payload = new byte[count * 6];
			SetPayloadLength((short)Payload.Length);
			for (int i = 0; i < count; i++)
			{
				Sessions.TreeItem item = pages.GetAt(i);
				short selected = item.Extra != null ? item.Extra.priority : (short)0x7ffd;
				Array.Copy(BitConverter.GetBytes((ushort)item.Index), 0, Payload, i * 6, 2);
				Array.Copy(BitConverter.GetBytes(selected), 0, Payload, i * 6 + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)i), 0, Payload, i * 6 + 4, 2);
			}
		}
	}
}
