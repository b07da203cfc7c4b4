using System;

namespace Packets.Opcodes
{
	/// <summary>
	/// The pivot table style record (0x0810): the record id, the style flags at offset 8, the
	/// code of the predefined format at 12 and the style name from 14.
	/// </summary>
	internal class OpcodeTable : Network.Packets.PacketBase
	{
		internal OpcodeTable(Styles2.CellStyle properties)
		{
			SetPacketId(0x0810);
			int length = 16 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(properties.label);
			Payload = new byte[length];
			SetPayloadLength((short)length);
			Array.Copy(BitConverter.GetBytes((ushort)0x0810), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(properties.flags), 0, Payload, 8, 4);
			Array.Copy(BitConverter.GetBytes((ushort)Converters2.EnumTextMapper.ToBcbCode(properties.GetState())), 0, Payload, 12, 2);
			if (properties.label != null)
			{
				Array.Copy(BitConverter.GetBytes((short)properties.label.Length), 0, Payload, 14, 2);
				aon.StringEncoder.WriteFlaggedString(Payload, 16, properties.label);
			}
		}
	}
}
