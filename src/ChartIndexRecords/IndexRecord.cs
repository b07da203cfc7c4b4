using System;

namespace ChartIndexRecords
{
	/// <summary>
	/// Defines and generates a record holding a single index.
	/// </summary>
	internal class IndexRecord : Network.Packets.PacketBase
	{
		internal IndexRecord(int iColumn)
		{
			SetPacketId(4134);							//Set the message code.
			SetPayloadLength(2);
			this.Payload = new byte[2];
			// Stored as unsigned 16-bit little-endian; only the low 16 bits of iColumn are kept.
			Array.Copy(BitConverter.GetBytes((ushort)iColumn), this.Payload, 2);
		}
	}
}
