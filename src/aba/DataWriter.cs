using System;

namespace aba
{
	/// <summary>
	/// The rule record (240) of a calculated item: its level, its priority and its flags, then
	/// the number of filter records that follow.
	/// </summary>
	internal class DataWriter : Network.Packets.PacketBase
	{
		internal DataWriter(App.Options3.CellOptions options)
		{
			SetPacketId(240);
			Payload = new byte[8];
			SetPayloadLength(8);
			Payload[0] = options.Level;
			Payload[1] = options.Priority;
			Array.Copy(BitConverter.GetBytes(options.Flags), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)options.Items.Count), 0, Payload, 6, 2);
		}
	}
}
