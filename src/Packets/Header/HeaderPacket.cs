using System;

namespace Packets.Header
{
	/// <summary>
	/// The extended pivot field record (256): flags, alignment, font size, the row and column
	/// indexes, the format index and, from offset 20, the subtotal name.
	/// </summary>
	internal class HeaderPacket : Network.Packets.PacketBase
	{
		internal HeaderPacket()
		{
			SetPacketId(256);
		}

		internal void SerializeHeader(Styling4.CellStyle extended)
		{
			int length = 20 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(extended.formula);
			Payload = new byte[length];
			SetPayloadLength((short)length);
			Array.Copy(BitConverter.GetBytes(extended.flags), 0, Payload, 0, 2);
			Payload[2] = extended.alignment;
			Payload[3] = extended.fontSize;
			Array.Copy(BitConverter.GetBytes(extended.rowIndex), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes(extended.columnIndex), 0, Payload, 6, 2);
			Array.Copy(BitConverter.GetBytes(extended.indent), 0, Payload, 8, 2);
			if (extended.formula == null)
			{
				Array.Copy(BitConverter.GetBytes((short)-1), 0, Payload, 10, 2);
				return;
			}
			Array.Copy(BitConverter.GetBytes((short)extended.formula.Length), 0, Payload, 10, 2);
			aon.StringEncoder.WriteFlaggedString(Payload, 20, extended.formula);
		}
	}
}
