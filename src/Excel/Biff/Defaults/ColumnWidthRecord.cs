/*
 * Builds a four-byte payload: the width truncated to 16 bits, then the constant byte 100.
 */
using System;

namespace Excel.Biff.Defaults
{
	internal class ColumnWidthRecord : Network.Packets.PacketBase
	{
		internal ColumnWidthRecord(int width)
		{
			SetPacketId(160);
			SetPayloadLength(4);
			Payload = new byte[4];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)width), 0, Payload, 0, 2);
			Payload[2] = 100;
		}
	}
}
