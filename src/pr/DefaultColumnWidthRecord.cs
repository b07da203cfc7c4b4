using System;

namespace pr {
	/// <summary>
	/// List the default column width.
	/// </summary>
	internal class DefaultColumnWidthRecord : Network.Packets.PacketBase {
		internal DefaultColumnWidthRecord(ushort defaultColumnWidth) {
			// Zero becomes 8, so the record never carries a width of 0.
			if (defaultColumnWidth == 0) {
				defaultColumnWidth = 8;
			}
			SetPacketId(85);
			SetPayloadLength(2);
			Payload = BitConverter.GetBytes(defaultColumnWidth);
		}
	}
}
