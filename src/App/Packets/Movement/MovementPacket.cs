using System;

namespace App.Packets.Movement
{
	/// <summary>
	/// The pie format record (0x100B) of a data format: how far the slice is pulled out of the
	/// pie, as a percentage of the radius; 0 unless a cursor gives it.
	/// </summary>
	internal class MovementPacket : Network.Packets.PacketBase
	{
		internal MovementPacket()
		{
			SetPacketId(0x100B);
			SetPayloadLength(2);
			Payload = new byte[2];
		}

		internal void WriteMovementState(App.Views.ColumnCursor cursor)
		{
			Array.Copy(BitConverter.GetBytes((ushort)cursor.GetDepth()), 0, Payload, 0, 2);
		}
	}
}
