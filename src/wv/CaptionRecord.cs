using System;

namespace wv
{
	/// <summary>
	/// The shape properties stream record (0x08A4) of a chart object: its context and the
	/// object's shape properties as kept from the file read.
	/// </summary>
	internal class CaptionRecord : Network.Packets.PacketBase
	{
		internal CaptionRecord()
		{
			SetPacketId(0x08A4);
		}

		/// <summary>
		/// The record id again and ten zero bytes, then the context at 12 and, from 16, the kept
		/// data as the chart reader keeps it: the checksum, the length and the stream itself.
		/// </summary>
		internal void SetCaption(int context, byte[] data)
		{
			Payload = new byte[16 + data.Length];
			SetPayloadLength((short)Payload.Length);
			Payload[0] = 0xA4;
			Payload[1] = 0x08;
			Array.Copy(BitConverter.GetBytes((ushort)context), 0, Payload, 12, 2);
			Array.Copy(data, 0, Payload, 16, data.Length);
		}
	}
}
