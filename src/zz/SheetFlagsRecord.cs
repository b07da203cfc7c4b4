using System;

namespace zz {
	/// <summary>
	/// The 4-byte payload starts with byte 2 at 0xFF.
	/// </summary>
	internal class SheetFlagsRecord : Network.Packets.PacketBase {
		internal SheetFlagsRecord() {
			SetPacketId(549);
			SetPayloadLength(4);
			byte[] array = new byte[4];
			array[2] = byte.MaxValue;
			Payload = array;
		}

		/// <summary>
		/// Overwrites bytes 2 and 3, replacing the initial 0xFF.
		/// </summary>
		internal void WriteFlags(byte index, ushort wItems) {
			Payload[0] = index;
			Array.Copy(BitConverter.GetBytes(wItems), 0, Payload, 2, 2);
		}
	}
}
