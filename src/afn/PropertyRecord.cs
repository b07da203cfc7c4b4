using System;

namespace afn
{
	/// <summary>
	/// One table style element record (2192): a future-record header, the table part the element
	/// styles, the stripe size, and the index of its differential format.
	/// </summary>
	internal class PropertyRecord : Network.Packets.PacketBase
	{
		internal PropertyRecord(Placements.Placement2 element)
		{
			SetPacketId(2192);
			SetPayloadLength(24);
			Payload = new byte[24];
			Array.Copy(BitConverter.GetBytes((ushort)2192), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes((int)element.GetItem()), 0, Payload, 12, 4);
			Array.Copy(BitConverter.GetBytes(element.GetQuantity()), 0, Payload, 16, 4);
			Array.Copy(BitConverter.GetBytes(Math.Max(element.slotIndex, 0)), 0, Payload, 20, 4);
		}
	}
}
