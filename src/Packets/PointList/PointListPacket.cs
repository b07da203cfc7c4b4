using System;

namespace Packets.PointList
{
	/// <summary>
	/// The field index record (180) of the row or the column axis: the index of each field on the
	/// axis, two bytes each; the data fields' placeholder is written as -2.
	/// </summary>
	internal class PointListPacket : Network.Packets.PacketBase
	{
		internal PointListPacket()
		{
			SetPacketId(180);
		}

		internal void SerializePointList(Rows.RowCollection fields)
		{
			int count = fields.Count();
			Payload = new byte[count * 2];
			SetPayloadLength((short)Payload.Length);
			for (int i = 0; i < count; i++)
			{
				Array.Copy(BitConverter.GetBytes((short)fields.GetAt(i).Index), 0, Payload, i * 2, 2);
			}
		}
	}
}
