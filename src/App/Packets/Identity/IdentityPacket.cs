/*
 * Holds a 20-byte record 2172. WriteIdentity stamps two constant bytes, then the id truncated to
 * 16 bits at offset 14 and the value at offset 16.
 */
using System;
namespace App.Packets.Identity {
	internal class IdentityPacket : Network.Packets.PacketBase {
		internal IdentityPacket() {
			SetPacketId(2172);
			SetPayloadLength(20);
			Payload = new byte[GetPayloadLength()];
		}
		internal void WriteIdentity(int id, uint value) {
			Payload[0] = 124;
			Payload[1] = 8;
			Array.Copy(BitConverter.GetBytes((ushort) id), 0, Payload, 14, 2);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, 16, 4);
		}
	}
}
