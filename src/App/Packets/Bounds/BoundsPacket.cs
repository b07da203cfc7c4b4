using System;

namespace App.Packets.Bounds
{
	/// <summary>
	/// The record (0x0852) that opens a block of future records about one chart object: the
	/// kind of object, its context and two instance numbers. RecordWriting.BoundsRecord (0x0853)
	/// closes the block.
	/// </summary>
	internal class BoundsPacket : Network.Packets.PacketBase
	{
		internal BoundsPacket()
		{
			SetPacketId(0x0852);
		}

		/// <summary>
		/// 12 bytes: the record id again, two zero bytes, then the kind, the context and the two
		/// instance numbers, 16 bits each.
		/// </summary>
		internal void SetBounds(int kind, int context, int first, int second)
		{
			SetPayloadLength(12);
			Payload = new byte[12];
			Payload[0] = 0x52;
			Payload[1] = 0x08;
			Array.Copy(BitConverter.GetBytes((ushort)kind), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)context), 0, Payload, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)first), 0, Payload, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)second), 0, Payload, 10, 2);
		}
	}
}
