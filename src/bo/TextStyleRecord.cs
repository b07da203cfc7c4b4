using System;

namespace bo
{
	/// <summary>
	/// The picture format record (0x103C) that follows a chart fill's picture: how the picture
	/// fills the area, the picture's format, its flags and, when stacked and scaled, the scale.
	/// </summary>
	internal class TextStyleRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// 14 bytes: the fill way at 0 (1 stretch, 2 stack, 3 stack and scale; the reverse of the
		/// chart reader's mapping), the format at 2, the flags at 4 and the scale at 6.
		/// </summary>
		internal TextStyleRecord(TextStyling.TextStyle settings)
		{
			SetPacketId(0x103C);
			SetPayloadLength(14);
			Payload = new byte[14];
			int face = (int)settings.GetFontFace();
			Payload[0] = (byte)(face == 1 ? 2 : face == 2 ? 3 : 1);
			Array.Copy(BitConverter.GetBytes(settings.charset), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes(settings.GetFlags()), 0, Payload, 4, 2);
			if (face == 2)
			{
				Array.Copy(BitConverter.GetBytes(settings.GetScale()), 0, Payload, 6, 8);
			}
		}
	}
}
