using System;

namespace ckh
{
	/// <summary>
	/// The multithreaded recalculation settings record (2202): a future-record header repeating
	/// the record type, then recalculation on several threads enabled, whether the user set the
	/// thread count, and the count.
	/// </summary>
	internal class FileHeaderRecord : Network.Packets.PacketBase
	{
		internal FileHeaderRecord(int userSetCount, int threadCount)
		{
			SetPacketId(2202);
			SetPayloadLength(24);
			Payload = new byte[24];
			Array.Copy(BitConverter.GetBytes((ushort)2202), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(1), 0, Payload, 12, 4);
			Array.Copy(BitConverter.GetBytes(userSetCount), 0, Payload, 16, 4);
			Array.Copy(BitConverter.GetBytes(threadCount), 0, Payload, 20, 4);
		}
	}
}
