using System;

namespace App.Packets.Position
{
	/// <summary>
	/// The data format record (0x1006) that opens the format of a whole series (point 0xFFFF):
	/// the series' position among the chart's series and its index within its group.
	/// </summary>
	internal class PositionPacket : Network.Packets.PacketBase
	{
		internal PositionPacket()
		{
			SetPacketId(0x1006);
			SetPayloadLength(8);
			Payload = new byte[8];
			Payload[0] = 0xFF;
			Payload[1] = 0xFF;
		}

		/// <summary>
		/// The series' position, with index 0.
		/// </summary>
		internal void SetTargetId(int position)
		{
			this.SetPosition(position, 0);
		}

		/// <summary>
		/// The series' position at 2 and its index at 4, 16 bits each.
		/// </summary>
		internal void SetPosition(int position, int index)
		{
			Array.Copy(BitConverter.GetBytes((ushort)position), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, Payload, 4, 2);
		}
	}
}
