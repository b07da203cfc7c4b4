using System;

namespace adg
{
	/// <summary>
	/// A name record (246) of a calculated item's formula: its three values and the number of
	/// position records that follow it.
	/// </summary>
	internal class HeaderWriter : Network.Packets.PacketBase
	{
		internal HeaderWriter(Segments2.Segment2 segment)
		{
			SetPacketId(246);
			Payload = new byte[8];
			SetPayloadLength(8);
			Array.Copy(BitConverter.GetBytes(segment.aila), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(segment.ailb), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes(segment.ailc), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)segment.EnsurePositions().Count), 0, Payload, 6, 2);
		}
	}
}
