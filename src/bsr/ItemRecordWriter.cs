using System;

namespace bsr
{
	/// <summary>
	/// A filter record (242) of a calculated item's rule: its bits, its status code and its
	/// options, then the number of item records that follow.
	/// </summary>
	internal class ItemRecordWriter : Network.Packets.PacketBase
	{
		internal ItemRecordWriter(App.Control.ControlState state)
		{
			SetPacketId(242);
			Payload = new byte[8];
			SetPayloadLength(8);
			Array.Copy(BitConverter.GetBytes(state.ExtendedBits), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(state.StatusCode), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)state.GetOptions()), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(state.Items != null ? state.Items.Count : 0)), 0, Payload, 6, 2);
		}
	}
}
