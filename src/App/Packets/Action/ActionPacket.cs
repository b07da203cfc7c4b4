namespace App.Packets.Action
{
	/// <summary>
	/// The 3-D bar shape record (0x105F) of a data format: the shape of the bars (byte 0) and how
	/// they taper (byte 1); both 0 for plain boxes.
	/// </summary>
	internal class ActionPacket : Network.Packets.PacketBase
	{
		internal ActionPacket()
		{
			SetPacketId(0x105F);
			SetPayloadLength(2);
			Payload = new byte[2];
		}

		/// <summary>
		/// The shape of a series' bars: the low byte is the shape, the next the taper.
		/// </summary>
		internal void SetDirectionFlags(int flags)
		{
			Payload[0] = (byte)flags;
			Payload[1] = (byte)(flags >> 8);
		}

		/// <summary>
		/// The shape of a point's bar, packed as in SetDirectionFlags.
		/// </summary>
		internal void SetActionFlags(int flags)
		{
			this.SetDirectionFlags(flags);
		}
	}
}
