using System;

namespace cn
{
	/// <summary>
	/// The legend exception record (0x1043) of a series or point: the legend entry's index and
	/// whether it is left out (bit 0) or carries its own label format (bit 1), which then follows
	/// in a block.
	/// </summary>
	internal class LegendEntryRecord : Network.Packets.PacketBase
	{
		internal LegendEntryRecord(bool deleted, int index)
		{
			SetPacketId(0x1043);
			SetPayloadLength(4);
			Payload = new byte[4];
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, Payload, 0, 2);
			Payload[2] = (byte)(deleted ? 1 : 2);
		}
	}
}
