/*
 * Serializes a list of formatting actions into record 2173. BuildRecordPacket sizes the payload as
 * a 20-byte header plus MeasureFields, stamps the header, id and entry count, then has WriteFields
 * lay out each entry from offset 20. Both passes use the same per-kind sizes: 52 bytes plus 22 per
 * point for gradients, 20 for colors, 5 for font scheme and 6 for indent. Kinds not listed take no
 * bytes and write only their kind byte, which the next entry overwrites.
 */
using System;

namespace App.Packets.Fields {
	internal class FieldPacket : Network.Packets.PacketBase {
		internal FieldPacket() {
			SetPacketId(2173);
		}
		internal void BuildRecordPacket(int id, Network.Collections.ActionList actions) {
			if (Config2.FeatureFlags.atbg(5692)) return;
			SetPayloadLength(20);
			// Two color entries, for example, give 20 + 40 = 60 bytes.
			SetPayloadLength((short) (GetPayloadLength() + MeasureFields(actions)));
			Payload = new byte[GetPayloadLength()];
			Payload[0] = 125;
			Payload[1] = 8;
			// The id is cast to ushort, so values above 65535 wrap.
			Array.Copy(BitConverter.GetBytes((ushort)id), 0, Payload, 14, 2);
			// The stored count is the full list count, including an entry either pass skips under
			// its flag.
			Array.Copy(BitConverter.GetBytes((ushort) actions.Count), 0, Payload, 18, 2);
			WriteFields(actions, Payload, 20);
		}
		internal static int MeasureFields(Network.Collections.ActionList actions) {
			int size = 0;
			int index = Config2.FeatureFlags.atbg(5696) ? 1 : 0;
			for (; index < actions.Count; index++) {
				switch (actions.GetEntry(index).aojo) {
					case uh.ActionKind.GradientFill:
						// A gradient with 3 points takes 52 + 66 = 118 bytes.
						size += 52 + 22 * ((global::Charting4.Series2) actions.GetEntry(index).aojp).GetPoints().Count;
						break;
					case uh.ActionKind.FillForeground:
					case uh.ActionKind.FillBackground:
					case uh.ActionKind.TopBorderColor:
					case uh.ActionKind.BottomBorderColor:
					case uh.ActionKind.LeftBorderColor:
					case uh.ActionKind.RightBorderColor:
					case uh.ActionKind.DiagonalBorderColor:
					case uh.ActionKind.TextColor:
						size += 20;
						break;
					case uh.ActionKind.FontScheme:
						size += 5;
						break;
					case uh.ActionKind.IndentLevel:
						size += 6;
						break;
				}
			}
			return size;
		}

		/// <summary>
		/// Returns the offset just past the last entry written. Each entry starts with its kind
		/// byte, and its size sits at +2.
		/// </summary>
		internal static int WriteFields(Network.Collections.ActionList actions, byte[] buffer, int offset) {
			int index = 0;
			// When the flag is set, the first 20-byte slot is consumed with byte 11 set to 255,
			// and entry 0 is not written.
			if (Config2.FeatureFlags.atbg(5700)) {
				buffer[offset + 11] = byte.MaxValue;
				offset += 20;
				index = 1;
			}
			for (; index < actions.Count; index++) {
				clp.ActionEntry entry = actions.GetEntry(index);
				buffer[offset] = (byte) entry.aojo;
				switch (actions.GetEntry(index).aojo) {
					case uh.ActionKind.GradientFill:
						offset = WriteGradient(buffer, offset, (global::Charting4.Series2) entry.aojp);
						break;
					case uh.ActionKind.FillForeground:
					case uh.ActionKind.FillBackground:
					case uh.ActionKind.TopBorderColor:
					case uh.ActionKind.BottomBorderColor:
					case uh.ActionKind.LeftBorderColor:
					case uh.ActionKind.RightBorderColor:
					case uh.ActionKind.DiagonalBorderColor:
					case uh.ActionKind.TextColor: {
							buffer[offset + 2] = 20;
							Fills.ColorChoice color = (Fills.ColorChoice) entry.aojp;
							// The sub-kind goes at +4: 0 for automatic or none, 1 for indexed, 2
							// for RGB and 3 for theme.
							switch (color.ColorKind()) {
								case ahc.ValueKind.Indexed:
									buffer[offset + 4] = 1;
									Array.Copy(BitConverter.GetBytes(color.RgbValue()), 0, buffer, offset + 8, 4);
									break;
								case ahc.ValueKind.Theme:
									buffer[offset + 4] = 3;
									// Transparency is scaled to 0..32767, so 0.5 becomes 16383
									// after truncation.
									Array.Copy(BitConverter.GetBytes((short) (color.Transparency() * 32767)), 0, buffer, offset + 6, 2);
									Array.Copy(BitConverter.GetBytes(color.RgbValue()), 0, buffer, offset + 8, 4);
									break;
								case ahc.ValueKind.Automatic:
								case ahc.ValueKind.None:
									buffer[offset + 4] = 0;
									break;
								case ahc.ValueKind.Rgb:
									buffer[offset + 4] = 2;
									int rgb = color.RgbValue();
									// Red, green and blue are stored as separate bytes followed by
									// 255, so 0x112233 gives 0x11, 0x22, 0x33, 0xFF.
									buffer[offset + 8] = (byte) ((rgb & 16711680) >> 16);
									buffer[offset + 9] = (byte) ((rgb & 65280) >> 8);
									buffer[offset + 10] = (byte) (rgb & 255);
									buffer[offset + 11] = byte.MaxValue;
									break;
							}
							offset += 20;
							break;
						}
					case uh.ActionKind.FontScheme:
						buffer[offset + 2] = 5;
						// aojp must box a byte here, and a short for IndentLevel, because unboxing
						// casts need the exact boxed type.
						buffer[offset + 4] = (byte) entry.aojp;
						offset += 5;
						break;
					case uh.ActionKind.IndentLevel:
						buffer[offset + 2] = 6;
						Array.Copy(BitConverter.GetBytes((short) entry.aojp), 0, buffer, offset + 4, 2);
						offset += 6;
						break;
				}
			}
			return offset;
		}

		/// <summary>
		/// Layout from the start offset: kind 6 at +0 and size at +2, type byte at +4 (1 for Path,
		/// 0 otherwise), angle at +8 for non-path kinds, four inset doubles at +16, point count at
		/// +48, then 22-byte points from +52, each with kind at +0, color at +2, value at +6 and
		/// transparency at +14.
		/// </summary>
		static int WriteGradient(byte[] buffer, int offset, global::Charting4.Series2 series) {
			if (!Config2.FeatureFlags.atbg(5704)) {
				buffer[offset] = 6;
				Array.Copy(BitConverter.GetBytes((ushort) (52 + 22 * series.GetPoints().Count)), 0, buffer, offset + 2, 2);
				offset += 4;
				clz.ChartKind kind = series.GetChartKind();
				if (kind == clz.ChartKind.Path) {
					buffer[offset] = 1;
					offset += 12;
					// Insets are divided by 100000 into fractions, so 50000 becomes 0.5.
					Array.Copy(BitConverter.GetBytes(series.GetGradientFill().LeftInset / 100000d), 0, buffer, offset, 8);
					Array.Copy(BitConverter.GetBytes(series.GetGradientFill().RightInset / 100000d), 0, buffer, offset + 8, 8);
					Array.Copy(BitConverter.GetBytes(series.GetGradientFill().TopInset / 100000d), 0, buffer, offset + 16, 8);
					Array.Copy(BitConverter.GetBytes(series.GetGradientFill().BottomInset / 100000d), 0, buffer, offset + 24, 8);
				} else {
					buffer[offset] = 0;
					double angle = (double) series.GetAngle();
					Array.Copy(BitConverter.GetBytes(angle), 0, buffer, offset + 4, 8);
					offset += 12;
					// Without a secondary gradient, the 32 inset bytes are skipped and keep
					// whatever the buffer held, which is zero for a freshly allocated payload.
					if (series.GetSecondaryGradient() != null) {
						Array.Copy(BitConverter.GetBytes(series.GetSecondaryGradient().LeftInset / 100000d), 0, buffer, offset, 8);
						Array.Copy(BitConverter.GetBytes(series.GetSecondaryGradient().RightInset / 100000d), 0, buffer, offset + 8, 8);
						Array.Copy(BitConverter.GetBytes(series.GetSecondaryGradient().TopInset / 100000d), 0, buffer, offset + 16, 8);
						Array.Copy(BitConverter.GetBytes(series.GetSecondaryGradient().BottomInset / 100000d), 0, buffer, offset + 24, 8);
					}
				}
				offset += 32;
				Array.Copy(BitConverter.GetBytes(series.GetPoints().Count), 0, buffer, offset, 4);
			}
			offset += 4;
			for (int position = 0; position < series.GetPoints().Count; position++) {
				ChartData.DataPoint point = series.GetPoints().GetItem(position);
				int color = point.color.RgbValue();
				switch (point.color.ColorKind()) {
					case ahc.ValueKind.Automatic: buffer[offset] = 0; break;
					case ahc.ValueKind.None: buffer[offset] = 0; break;
					case ahc.ValueKind.Rgb:
						int low = color & 255;
						int middle = (color & 65280) >> 8;
						int high = (color & 16711680) >> 16;
						// Swaps the low and high bytes, so 0x112233 becomes 0x332211.
						color = (low << 16) + (middle << 8) + high;
						buffer[offset] = 2; break;
					case ahc.ValueKind.Indexed: buffer[offset] = 1; break;
					case ahc.ValueKind.Theme: buffer[offset] = 3; break;
				}
				Array.Copy(BitConverter.GetBytes(color), 0, buffer, offset + 2, 4);
				// Point values are stored divided by 100, so 75 becomes 0.75.
				Array.Copy(BitConverter.GetBytes(point.GetValue() / 100.0), 0, buffer, offset + 6, 8);
				Array.Copy(BitConverter.GetBytes(point.color.Transparency()), 0, buffer, offset + 14, 8);
				offset += 22;
			}
			return offset;
		}
	}
}
