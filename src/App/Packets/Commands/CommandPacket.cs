/*
 * Fills the payload of record 659 in one of two ways. WriteCode stores a code with bit 15 set plus
 * one value byte over a fixed 4-byte default. WriteUnitCode either picks one of eight fixed
 * headers for a matched unit string or writes the unit as counted UTF-16 text, and both methods
 * end with the code in bytes 0-1.
 */
using System;
namespace App.Packets.Commands {
	internal class CommandPacket : Network.Packets.PacketBase {
		internal CommandPacket() {
			SetPacketId(659);
			SetPayloadLength(4);
		}
		internal void WriteCode(ushort code, byte value) {
			// Bytes 0-1 are overwritten by the code and byte 2 by value below, so only byte 3
			// keeps this default.
			Payload = new byte[4] {16, 128, 5, 255};
			// Sets bit 15, so 3 becomes 32771. WriteUnitCode sets it only for matched units and
			// leaves it clear for text units.
			code |= 32768;
			Array.Copy(BitConverter.GetBytes(code), 0, Payload, 0, 2);
			Payload[2] = value;
		}
		internal void WriteUnitCode(ushort code, string unit) {
			if (Config2.FeatureFlags.atbg(5708)) return;
			byte[] header = null;
			int index;
			if (unit != null) {
				// Built lazily into a static cache shared by all instances.
				if (LookupCache2.LookupCache2.jik == null) {
					LookupCache2.LookupCache2.jik = new System.Collections.Generic.Dictionary<string, int>(8) {
						{
							Config2.FeatureFlags.atbh(205264), 0
						},
						{
							Config2.FeatureFlags.atbh(205280), 1
						},
						{
							Config2.FeatureFlags.atbh(205294), 2
						},
						{
							Config2.FeatureFlags.atbh(205314), 3
						},
						{
							Config2.FeatureFlags.atbh(205332), 4
						},
						{
							Config2.FeatureFlags.atbh(205354), 5
						},
						{
							Config2.FeatureFlags.atbh(205382), 6
						},
						{
							Config2.FeatureFlags.atbh(205404), 7
						}
					};
				}
				if (LookupCache2.LookupCache2.jik.TryGetValue(unit, out index)) switch (index) {
					case 0:
						header = new byte[4] {0, 128, 0, 255};
						break;
					case 1:
						header = new byte[4] {19, 128, 3, 255};
						break;
					case 2:
						header = new byte[4] {17, 128, 4, 255};
						break;
					case 3:
						header = new byte[4] {16, 128, 5, 255};
						break;
					case 4:
						header = new byte[4] {20, 128, 6, 255};
						break;
					case 5:
						header = new byte[4] {18, 128, 7, 255};
						break;
					case 6:
						header = new byte[4] {21, 128, 8, 255};
						break;
					case 7:
						header = new byte[4] {22, 128, 9, 255};
						break;
				}
			}
			// The header stays null for units that match none of the eight keys.
			if (header != null) {
				Payload = header;
				code |= 32768;
			} else {
				byte[] text = System.Text.Encoding.Unicode.GetBytes(unit);
				// The payload grows to 5 bytes plus 2 per UTF-16 code unit, so a 3-character unit
				// gives 11 bytes. Bytes 2-3 hold the character count and byte 4 the flag 1.
				SetPayloadLength((short) (text.Length + 5));
				Payload = new byte[GetPayloadLength()];
				Array.Copy(BitConverter.GetBytes((ushort) unit.Length), 0, Payload, 2, 2);
				Payload[4] = 1;
				Array.Copy(text, 0, Payload, 5, text.Length);
			}
			// This overload copies the first 2 bytes of the code into Payload[0..1].
			Array.Copy(BitConverter.GetBytes(code), Payload, 2);
		}
	}
}
