using System;
using Network.Packets;

namespace adp
{
	/// <summary>
	/// The sheet extension record (SHEETEXT, 0x862) that carries the sheet tab colour as a palette
	/// index (64 = none).
	/// </summary>
	internal class StyleRecord : PacketBase
	{
		internal StyleRecord(int tabColorIndex, object styles)
		{
			SetPacketId(0x862);
			// Future record header (id, flags, 8 reserved bytes), the size of this record's
			// fixed part (0x14) and the 7-bit palette index.
			Payload = new byte[20];
			Array.Copy(BitConverter.GetBytes((ushort)0x862), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(20), 0, Payload, 12, 4);
			Array.Copy(BitConverter.GetBytes(tabColorIndex & 0x7F), 0, Payload, 16, 4);
			SetPayloadLength((short)Payload.Length);
		}
	}
}
