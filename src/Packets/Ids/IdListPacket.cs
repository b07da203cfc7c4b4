using System;
using System.Collections;

namespace Packets.Ids
{
	/// <summary>
	/// The item list record (245) of a pivot rule filter: the index of every item the filter
	/// selects, two bytes each.
	/// </summary>
	internal class IdListPacket : Network.Packets.PacketBase
	{
		internal IdListPacket(ArrayList items)
		{
			SetPacketId(245);
			Payload = new byte[items.Count * 2];
			SetPayloadLength((short)Payload.Length);
			for (int i = 0; i < items.Count; i++)
			{
				Array.Copy(BitConverter.GetBytes((ushort)(int)items[i]), 0, Payload, i * 2, 2);
			}
		}
	}
}
