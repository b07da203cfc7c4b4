using System;

namespace bak
{
	/// <summary>
	/// The table styles record (2190) that precedes the workbook's table styles: a future-record
	/// header, the number of styles, and the names of the default table style and of the default
	/// pivot style (character counts, then the UTF-16 characters).
	/// </summary>
	internal class TypeDefRecord : Network.Packets.PacketBase
	{
		internal TypeDefRecord(zp.AttributeList styles)
		{
			SetPacketId(2190);
			string tableStyle = styles.GetDefaultTableStyle() == null ? "" : styles.GetDefaultTableStyle();
			string pivotStyle = styles.GetDefaultPivotStyle() == null ? "" : styles.GetDefaultPivotStyle();
			SetPayloadLength((short)(20 + 2 * (tableStyle.Length + pivotStyle.Length)));
			Payload = new byte[GetPayloadLength()];
			Array.Copy(BitConverter.GetBytes((ushort)2190), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(styles.Count), 0, Payload, 12, 4);
			Array.Copy(BitConverter.GetBytes((ushort)tableStyle.Length), 0, Payload, 16, 2);
			Array.Copy(BitConverter.GetBytes((ushort)pivotStyle.Length), 0, Payload, 18, 2);
			System.Text.Encoding.Unicode.GetBytes(tableStyle, 0, tableStyle.Length, Payload, 20);
			System.Text.Encoding.Unicode.GetBytes(pivotStyle, 0, pivotStyle.Length, Payload, 20 + 2 * tableStyle.Length);
		}
	}
}
