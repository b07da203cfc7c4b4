using System;

namespace kw
{
	/// <summary>
	/// One table style record (2191): a future-record header, the flags saying the style applies
	/// to pivot tables (bit 1, the group's locked switch) and to tables (bit 2, its active
	/// switch), the number of style elements that follow, and the name in UTF-16.
	/// </summary>
	internal class FieldRecord : Network.Packets.PacketBase
	{
		internal FieldRecord(Groups2.Group style)
		{
			SetPacketId(2191);
			string name = style.GetName() == null ? "" : style.GetName();
			SetPayloadLength((short)(20 + 2 * name.Length));
			Payload = new byte[GetPayloadLength()];
			Array.Copy(BitConverter.GetBytes((ushort)2191), 0, Payload, 0, 2);
			ushort flags = 0;
			if (style.GetIsLocked())
			{
				flags |= 2;
			}
			if (style.GetIsActive())
			{
				flags |= 4;
			}
			Array.Copy(BitConverter.GetBytes(flags), 0, Payload, 12, 2);
			Array.Copy(BitConverter.GetBytes(style.GetPlacements().Count), 0, Payload, 14, 4);
			Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, Payload, 18, 2);
			System.Text.Encoding.Unicode.GetBytes(name, 0, name.Length, Payload, 20);
		}
	}
}
