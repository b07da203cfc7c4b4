namespace App.Packets.Action
{
	/// <summary>
	/// The 3-D bar shape record (0x105F) of a data format: the shape of the bars' base (byte 0:
	/// 0 rectangle, 1 ellipse) and how they taper (byte 1: 0 none, 1 to a point, 2 to the
	/// maximum); both 0 for plain boxes.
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
		/// The shape of a series' bars: kinds 0 to 2 are the rectangular shapes (box, pyramid to a
		/// point, pyramid to the maximum) and 3 to 5 the round ones (cylinder, cone to a point,
		/// cone to the maximum), the reverse of the chart reader's mapping.
		/// </summary>
		internal void SetDirectionFlags(cfu.CfuKind shape)
		{
			int kind = (int)shape;
			if (kind < 0 || kind > 5)
			{
				kind = 0;
			}
			Payload[0] = (byte)(kind / 3);
			Payload[1] = (byte)(kind % 3);
		}

		/// <summary>
		/// The shape of a point's bar, coded as in SetDirectionFlags.
		/// </summary>
		internal void SetActionFlags(cfu.CfuKind shape)
		{
			this.SetDirectionFlags(shape);
		}
	}
}
