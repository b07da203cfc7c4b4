using System;
using Network.Packets;

namespace bze
{
	/// <summary>
	/// The header before a sheet's table records (FEATHEADR11, 0x871, feature type 5): it carries
	/// no data of the tables themselves.
	/// </summary>
	internal class ConditionHeaderRecord : PacketBase
	{
		/// <summary>
		/// 29 bytes: record type at 0, feature type 5 at 12, 1 at 14, -1 at 15 and 19, then the next
		/// table id at 23 (0: the tables follow with their own ids) and two reserved bytes.
		/// </summary>
		internal ConditionHeaderRecord()
		{
			SetPacketId(0x871);
			SetPayloadLength(29);
			Payload = new byte[29];
			Array.Copy(BitConverter.GetBytes((ushort)0x871), 0, Payload, 0, 2);
			Payload[12] = 5;
			Payload[14] = 1;
			Array.Copy(BitConverter.GetBytes(-1), 0, Payload, 15, 4);
			Array.Copy(BitConverter.GetBytes(-1), 0, Payload, 19, 4);
		}
	}
}
