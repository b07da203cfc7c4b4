namespace di {
	/// <summary>
	/// Byte 0 is 32. It is followed by a 256-bit mask in which every column starts visible.
	/// </summary>
	internal class ColumnVisibilityRecord : Network.Packets.PacketBase {
		internal ColumnVisibilityRecord() {
			SetPacketId(171);
			SetPayloadLength(34);
			Payload = new byte[34];
			Payload[0] = 32;
			Payload[1] = 0;
			for (int i = 2; i < 34; i++) {
				Payload[i] = byte.MaxValue;
			}
		}

		/// <summary>
		/// Subtracting clears bit col%8 of byte 2+col/8 when that bit is set. Example: column 10 is
		/// byte 3, bit 2.
		/// </summary>
		internal void HideColumn(byte col) {
			byte b = (byte)(col / 8);
			byte b2 = (byte)(col % 8);
			byte b3 = (byte)(1 << (int)b2);
			Payload[2 + b] -= b3;
		}
	}
}
