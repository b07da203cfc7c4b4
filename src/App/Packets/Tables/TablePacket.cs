/*
 * Writes the 226-byte palette record 146: the count 56 in byte 0, then colors for indexes 8 to 63
 * as 4-byte ints from offset 2 (2 + 56 × 4 = 226).
 */
using System;
namespace App.Packets.Tables {
	internal class TablePacket : Network.Packets.PacketBase {
		internal TablePacket() {
			SetPacketId(146);
			SetPayloadLength(226);
		}
		internal void WriteTable(Colors3.ColorPalette palette) {
			System.Collections.SortedList map = palette.IndexMap();
			Payload = new byte[GetPayloadLength()];
			Payload[0] = 56;
			int offset = 2;
			for (int index = 8; index < 64; index++) {
				// Each key from 8 to 63 must be present, because unboxing a missing null entry
				// throws.
				Array.Copy(BitConverter.GetBytes((int) map[index]), 0, Payload, offset, 4);
				offset += 4;
			}
		}
	}
}
