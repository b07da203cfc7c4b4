using System;

namespace qf
{
	/// <summary>
	/// The OLE size record (222): the cell range shown when the workbook is embedded in another
	/// document. Two reserved bytes, then first and last row (2 bytes each) and first and last
	/// column (1 byte each).
	/// </summary>
	internal class TypeSpecRecord : Network.Packets.PacketBase
	{
		internal TypeSpecRecord(Geometry3.Extent range)
		{
			SetPacketId(222);
			SetPayloadLength(8);
			Payload = new byte[8];
			Array.Copy(BitConverter.GetBytes((ushort)range.RowStart), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)range.RowEnd), 0, Payload, 4, 2);
			Payload[6] = (byte)range.ColumnStart;
			Payload[7] = (byte)range.ColumnEnd;
		}
	}
}
