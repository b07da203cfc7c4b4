using System;

namespace bhh {
	internal class CellStyleRecord : Network.Packets.PacketBase {
		internal CellStyleRecord() {
			SetPacketId(125);
			SetPayloadLength(12);
		}

		/// <summary>
		/// The 12-byte payload holds the column at 0, the width at 2, the scaled size at 4, the
		/// format at 6 (15 when method_5 is -1), flags at 8 and method_3 at 9.
		/// </summary>
		internal void WriteCell(buu.CellFormatBuilder pattern, int transBg, int patternColor, int column, int columnWidth) {
			if (Config2.FeatureFlags.atbg(7128)) {
				return;
			}
			Payload = new byte[(int)GetPayloadLength()];
			Array.Copy(BitConverter.GetBytes(column), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(columnWidth), 0, Payload, 2, 2);
			double val = pattern.Width();
			if (val > 255.0) {
				val = 255.0;
			}
			ushort value = 0;
			// The size is capped at 255. From 1 up it is size*256 + patternColor, and below 1 it
			// is size*(256 + patternColor). Example: 8.43 with patternColor 0 gives 2158.
			value = ((!(val >= 1.0)) ? ((ushort)(val * (double)(256 + patternColor) + 0.5)) : ((ushort)(val * 256.0 + (double)patternColor + 0.5)));
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, 4, 2);
			int value2 = 15;
			value2 = ((pattern.StyleIndex() == -1) ? 15 : pattern.StyleIndex());
			Array.Copy(BitConverter.GetBytes(value2), 0, Payload, 6, 2);
			// Bit 2 is always set. Bit 1 is added when IsHidden is true, and bit 4 when method_16 is
			// true.
			byte b = 2;
			if (pattern.IsHidden()) {
				b = (byte)(b | 1u);
			}
			if (pattern.IsBestFit()) {
				b = (byte)(b | 4u);
			}
			Payload[8] = b;
			b = pattern.OutlineLevel();
			if (pattern.IsCollapsed()) {
				b = (byte)(b | 0x10u);
			}
			Payload[9] = b;
		}
	}
}
