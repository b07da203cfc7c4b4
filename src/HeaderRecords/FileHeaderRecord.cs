/*
 * Builds a fixed 16-byte record with id 0x88C. The id is repeated in bytes 0 and 1, the flags go
 * in bytes 2 and 3, and byte 12 is set to 1 when checkCompatibility is false.
 */
namespace HeaderRecords
{
	using System;
	using Config2;
	using Network.Packets;

	/// <summary>
	/// Summary description for FileHeaderRecord.
	/// </summary>
	internal class FileHeaderRecord : PacketBase
	{
		internal FileHeaderRecord(ushort flags, bool checkCompatibility)
		{
            SetPacketId(0x88C);
            this.SetPayloadLength((short)(0x10));
				Payload = new byte[GetPayloadLength()];
				Payload[0] = 0x8c;
				Payload[1] = 8; // rt
				System.Array.Copy(BitConverter.GetBytes(flags), 0, Payload, 2, 2);
				if (checkCompatibility == false)
					Payload[12] = 1;
		}
	}
}
