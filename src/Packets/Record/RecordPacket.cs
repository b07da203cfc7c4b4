using System;

namespace Packets.Record
{
	/// <summary>
	/// The data item record (197): the source field, the summary function, how the values are
	/// shown, the base field and item, the number format and the caption.
	/// </summary>
	internal class RecordPacket : Network.Packets.PacketBase
	{
		internal RecordPacket()
		{
			SetPacketId(197);
		}

		internal void SerializeRecord(Definitions.FieldDefinition definition)
		{
			int length = 14 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(definition.baseName);
			Payload = new byte[length];
			SetPayloadLength((short)length);
			Sessions.TreeItem source = definition.item.org;
			Array.Copy(BitConverter.GetBytes((ushort)(source != null ? source.Index : 0)), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes((ushort)definition.format), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)definition.alignment), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((short)definition.width), 0, Payload, 6, 2);
			Array.Copy(BitConverter.GetBytes((short)definition.height), 0, Payload, 8, 2);
			Array.Copy(BitConverter.GetBytes(definition.order), 0, Payload, 10, 2);
			if (definition.baseName == null)
			{
				Array.Copy(BitConverter.GetBytes(ushort.MaxValue), 0, Payload, 12, 2);
				return;
			}
			Array.Copy(BitConverter.GetBytes((ushort)definition.baseName.Length), 0, Payload, 12, 2);
			aon.StringEncoder.WriteFlaggedString(Payload, 14, definition.baseName);
		}
	}
}
