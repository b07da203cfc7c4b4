namespace App.Packets.Option
{
	/// <summary>
	/// The series format record (0x105D) of a data format: three flags, in bits 0, 1 and 2.
	/// </summary>
	internal class OptionPacket : Network.Packets.PacketBase
	{
		internal OptionPacket(bool stacked, bool percent, bool shadow)
		{
			SetPacketId(0x105D);
			SetPayloadLength(2);
			Payload = new byte[2];
			byte flags = 0;
			if (stacked)
			{
				flags |= 1;
			}
			if (percent)
			{
				flags |= 2;
			}
			if (shadow)
			{
				flags |= 4;
			}
			Payload[0] = flags;
		}
	}
}
