/*
 * Encodes a cell style into a fixed 20-byte record 224. The constructor and ResetHeader set
 * default bytes, then BuildFieldList packs protection, alignment, rotation, indent, fill and
 * border data into bit fields. Alongside, it collects an ActionList of extra entries for colors
 * whose palette lookup reports not found and for indents above 15. Colors become palette codes
 * through FindPaletteIndexOrAdd with a default of 64 or 65, and each code is split across byte
 * boundaries.
 */
using System;
namespace App.Packets.Status {
	internal class StatusPacket : Network.Packets.PacketBase {
		internal StatusPacket() {
			SetPacketId(224);
			SetPayloadLength(20);
			Payload = new byte[20];
			ResetHeader();
		}
		/// <summary>
		/// Clears all 20 bytes first, so a reused packet keeps no bits from a previous style. Bytes
		/// 4-5 default to 245, 255, the same pair BuildFieldList writes for styles without a sheet
		/// index.
		/// </summary>
		internal void ResetHeader() {
			Array.Clear(Payload, 0, Payload.Length);
			Payload[4] = 245;
			Payload[5] = 255;
			Payload[6] = 32;
			Payload[9] = 248;
			Payload[18] = 192;
			Payload[19] = 32;
		}
		internal void SetSequenceNumber(ushort sequence) {
			// Zero is ignored and leaves bytes 0-1 unchanged.
			if (sequence != 0) Array.Copy(BitConverter.GetBytes(sequence), 0, Payload, 0, 2);
		}
		/// <summary>
		/// With no fill pattern, 64 is returned without a palette lookup. Solid fills look up the
		/// background with default 65 and other patterns with default 64. Callers add an action
		/// when found is false.
		/// </summary>
		internal int GetPrimaryCode(Formatting3.CellStyle style, out bool found) {
			found = true;
			if (style.FillPattern() == bty.BorderStyle2.None) return 64;
			if (style.FillPattern() == bty.BorderStyle2.Solid) return style.BackgroundValue.FindPaletteIndexOrAdd(style.OwnerSheet(), 65, out found);
			return style.BackgroundValue.FindPaletteIndexOrAdd(style.OwnerSheet(), 64, out found);
		}
		/// <summary>
		/// This mirrors GetPrimaryCode for the foreground: None gives 65, Solid gives 64, and other
		/// patterns look up the foreground color with default 65.
		/// </summary>
		internal int GetSecondaryCode(Formatting3.CellStyle style, out bool found) {
			found = true;
			switch(style.FillPattern()) {
				default:
					return style.ForegroundValue.FindPaletteIndexOrAdd(style.OwnerSheet(), 65, out found);
				case bty.BorderStyle2.None:
					return 65;
				case bty.BorderStyle2.Solid:
					return 64;
			}
		}
		internal int GetCodeFor(Formatting3.CellStyle style, Fills.ColorChoice color, out bool found) {
			found = true;
			return color.FindPaletteIndexOrAdd(style.OwnerSheet(), 64, out found);
		}
		internal Network.Collections.ActionList BuildFieldList(Formatting3.CellStyle style, int index) {
			Network.Collections.ActionList actions = new Network.Collections.ActionList();
			int pattern = 0;
			bool found = false;
			bool skipPattern = false;
			if (!Config2.FeatureFlags.atbg(5668)) {
				actions = new Network.Collections.ActionList();
				// Without a sheet index the flags are inverted and masked with 252, clearing the
				// low two bits, so flags 3 give 252.
				Payload[9] = (style.HasSheetIndex()) ? style.ReadStateFlags() : (byte)(~style.ReadStateFlags() & 252);
				if (style.HasSheetIndex()) {
					Payload[4] = 1;
					Payload[5] = 0;
					if (style.ParentIndex() != 0) {
						// Parent 2 gives 33 in bytes 4-5. Parent 4095 gives 65521, which is not
						// written, so bytes 4-5 keep 1, 0.
						ushort parent = (ushort)((style.ParentIndex() << 4) + 1);
						if (parent != 65521) Array.Copy(BitConverter.GetBytes(parent), 0, Payload, 4, 2);
					}
				} else {
					Payload[4] = 245;
					Payload[5] = 255;
				}
				// The theme path sets byte 17 to 4, stores the background code and adds a gradient
				// action built from both colors. It then skips the plain pattern step below.
				if (style.UsesThemeColors()) {
					Payload[17] = 4;
					int fillCode = GetPrimaryCode(style, out found);
					if (!found) actions.AddAction(uh.ActionKind.FillForeground, style.BackgroundValue);
					// Masking with 128 keeps only bit 7, then the background code is ORed into the
					// low bits.
					Payload[18] &= 128;
					Payload[18] |= (byte)fillCode;
					global::Charting4.Series2 gradient = new global::Charting4.Series2(null, null);
					gradient.SetFillDetails(aao.FillMode2.Gradient, style.BackgroundValue, 0d, style.ForegroundValue, style.GetThemeColorKind(), style.GetThemeTint());
					actions.AddAction(uh.ActionKind.GradientFill, gradient);
					skipPattern = true;
				} else {
					// The fill pattern goes into byte 17 shifted left 2, the code's low bit into
					// bit 7 of byte 18 and the rest into byte 19. Code 65, for example, sets bit 7
					// and makes byte 19 equal 32.
					if (!global::Drawing.ColorHelper.IsEmpty(style.ForegroundColor()) && style.FillPattern() != bty.BorderStyle2.None) {
						int colorCode = GetSecondaryCode(style, out found);
						if (!found) actions.AddAction(uh.ActionKind.FillBackground, style.ForegroundValue);
						if (colorCode != -1) {
							int bits = (int) style.FillPattern();
							bits <<= 2;
							Payload[17] = (byte) bits;
							bits = colorCode & 1;
							if (bits == 1) Payload[18] |= 128; else Payload[18] &= 127;
							bits = colorCode >> 1;
							Payload[19] = (byte) bits;
						}
					}
					if (style.FillPattern() == bty.BorderStyle2.None) {
						skipPattern = true;
					} else {
						pattern = (int) style.FillPattern();
					}
				}
			}
			// Pattern 1 gives byte 17 = 4, and the background code fills the low 7 bits of byte 18
			// while bit 7 from the foreground split is kept.
			if (!skipPattern) {
				pattern <<= 2;
				Payload[17] = (byte) pattern;
				int patternCode = GetPrimaryCode(style, out found);
				if (!found) actions.AddAction(uh.ActionKind.FillForeground, style.BackgroundValue);
				Payload[18] &= 128;
				Payload[18] |= (byte)patternCode;
			}
			// This runs after byte 19 is set from the foreground code, so bit 6 is ORed onto it.
			if (style.IsMarked()) Payload[19] |= 64;
			WriteBorderColors(style, actions);
			WriteBorderStyles(style);
			WriteHorizontalAlignment(style);
			WriteVerticalAlignment(style);
			// LeftToRight sets bit 6 of byte 8, any other non-Context order sets bit 7, and
			// Context leaves both clear.
			if (style.ReadingOrder() != jf.AlignmentKind.Context) if (style.ReadingOrder() == jf.AlignmentKind.LeftToRight) Payload[8] |= 64; else Payload[8] |= 128;
			// An id of -1 leaves bytes 2-3 at zero.
			if (style.NumberFormatId() != -1) Array.Copy(BitConverter.GetBytes((ushort) style.NumberFormatId()), 0, Payload, 2, 2);
			if (style.WrapText()) Payload[6] |= 8;
			// Negative angles map to 90 minus the angle, so -30 becomes 120, while 45 is stored as
			// 45.
			if (style.RotationAngle() >= 0) Payload[7] = (byte) style.RotationAngle(); else Payload[7] = (byte) (90 - style.RotationAngle());
			// Bit 0 of byte 4 is cleared for unlocked styles, bit 1 is set for hidden and bit 3
			// for overflow.
			if (!style.IsLocked()) Payload[4] &= 254;
			if (style.IsHidden()) Payload[4] |= 2;
			if (style.IsOverflowAllowed()) Payload[4] |= 8;
			if (style.ShrinkToFit()) Payload[8] |= 16;
			// The indent sits in the low nibble of byte 8. Values above 15 store 15 and carry the
			// real value as an IndentLevel action, so 20 gives nibble 15 plus action 20.
			if (style.IndentLevel() != 0) {
				Payload[8] &= 240;
				if (style.IndentLevel() > 15) {
					Payload[8] |= 15;
					actions.AddAction(uh.ActionKind.IndentLevel, (short) style.IndentLevel());
				} else Payload[8] |= (byte) style.IndentLevel();
			}
			// Bit 1 of byte 17 is set for every style, after all other writes to that byte.
			Payload[17] |= 2;
			return actions;
		}
		/// <summary>
		/// Edge color codes are packed as follows: left in byte 12, right split between bit 7 of
		/// byte 12 and byte 13, top in byte 14, bottom split between bit 7 of byte 14 and byte 15,
		/// and diagonal across bytes 15-16. Edges with line style None write nothing and add no
		/// action.
		/// </summary>
		void WriteBorderColors(Formatting3.CellStyle style, Network.Collections.ActionList actions) {
			if (Config2.FeatureFlags.atbg(5672)) return;
			int code = -1;
			bool found = false;
			Fills.ColorChoice color = style.Borders().GetSlot(atl.BorderEdge.Left).uko;
			ajs.BorderLineStyle lineStyle = style.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle();
			if (lineStyle != ajs.BorderLineStyle.None) {
				code = GetCodeFor(style, color, out found);
				if (!found) actions.AddAction(uh.ActionKind.LeftBorderColor, color);
				Payload[12] |= (byte)code;
			}
			color = style.Borders().GetSlot(atl.BorderEdge.Right).uko;
			lineStyle = style.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle();
			if (lineStyle != ajs.BorderLineStyle.None) {
				code = GetCodeFor(style, color, out found);
				if (!found) actions.AddAction(uh.ActionKind.RightBorderColor, color);
				int lowBit = code & 1;
				code >>= 1;
				// Right code 9, for example, sets bit 7 of byte 12 and ORs 4 into byte 13.
				if (lowBit == 0) Payload[12] &= 127; else Payload[12] |= 128;
				Payload[13] |= (byte)code;
			}
			color = style.Borders().GetSlot(atl.BorderEdge.Top).uko;
			lineStyle = style.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle();
			if (lineStyle != ajs.BorderLineStyle.None) {
				code = GetCodeFor(style, color, out found);
				if (!found) actions.AddAction(uh.ActionKind.TopBorderColor, color);
				Payload[14] |= (byte)code;
			}
			color = style.Borders().GetSlot(atl.BorderEdge.Bottom).uko;
			lineStyle = style.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle();
			if (lineStyle != ajs.BorderLineStyle.None) {
				code = GetCodeFor(style, color, out found);
				if (!found) actions.AddAction(uh.ActionKind.BottomBorderColor, color);
				int lowBit = code & 1;
				if (lowBit == 0) Payload[14] &= 127; else Payload[14] |= 128;
				code >>= 1;
				Payload[15] |= (byte)code;
			}
			color = style.Borders().GetColorValue();
			lineStyle = style.Borders().GetStyle();
			if (lineStyle != ajs.BorderLineStyle.None) {
				code = GetCodeFor(style, color, out found);
				if (!found) actions.AddAction(uh.ActionKind.DiagonalBorderColor, color);
				// Code 70 puts 2 into bits 6-7 of byte 15, so 128 is ORed in, and 70 & 65532 = 68,
				// shifted right 2, ORs 17 into byte 16.
				int bits = code & 3;
				if (bits != 0) Payload[15] |= (byte)(bits << 6);
				bits = code & 65532;
				Payload[16] |= (byte)(bits >> 2);
			}
		}
		void WriteBorderStyles(Formatting3.CellStyle style) {
			// Left and right styles fill the two nibbles of byte 10, and top and bottom those of
			// byte 11.
			if (Config2.FeatureFlags.atbg(5676)) {
				App.Borders.BorderSet borders = style.Borders();
				ajs.BorderLineStyle lineStyle = borders.GetSlot(atl.BorderEdge.Left).GetLineStyle();
				if (lineStyle != ajs.BorderLineStyle.None) Payload[10] |= (byte) lineStyle;
				lineStyle = borders.GetSlot(atl.BorderEdge.Right).GetLineStyle();
				if (lineStyle != ajs.BorderLineStyle.None) Payload[10] |= (byte) ((byte) lineStyle << 4);
				lineStyle = borders.GetSlot(atl.BorderEdge.Top).GetLineStyle();
				if (lineStyle != ajs.BorderLineStyle.None) Payload[11] |= (byte) lineStyle;
				lineStyle = borders.GetSlot(atl.BorderEdge.Bottom).GetLineStyle();
				if (lineStyle != ajs.BorderLineStyle.None) Payload[11] |= (byte) ((byte) lineStyle << 4);
				lineStyle = style.Borders().GetStyle();
				if (lineStyle != ajs.BorderLineStyle.None) {
					// The diagonal style is shifted left 5. Style 13 gives 416, which ORs 160 into
					// byte 16 and, through bit 8, sets bit 0 of byte 17.
					int bits = (byte) lineStyle << 5;
					Payload[16] |= (byte) bits;
					bits &= 256;
					if (bits == 0) Payload[17] &= 254; else Payload[17] |= 1;
					// The diagonal kind goes into bits 6-7 of byte 13, above the right color code.
					Payload[13] |= (byte) (style.Borders().GetBorderKind() << 6);
				}
			}
		}
		/// <summary>
		/// Writes the low 3 bits of byte 6, keeping the wrap bit 3: General 0, Left 1, Center 2,
		/// Right 3, Fill 4, Justify 5, CenterAcrossSelection 6, Distributed 7. Other values leave
		/// byte 6 unchanged.
		/// </summary>
		void WriteHorizontalAlignment(Formatting3.CellStyle style) {
			if (Config2.FeatureFlags.atbg(5680)) return;
			rv.LineStyle alignment = style.HorizontalAlignment();
			switch (alignment) {
				default:
					return;
				case rv.LineStyle.Center:
					Payload[6] &= 248;
					Payload[6] |= 2;
					return;
				case rv.LineStyle.CenterAcrossSelection:
					Payload[6] &= 248;
					Payload[6] |= 6;
					return;
				case rv.LineStyle.Distributed:
					Payload[6] &= 248;
					Payload[6] |= 7;
					return;
				case rv.LineStyle.Fill:
					Payload[6] &= 248;
					Payload[6] |= 4;
					return;
				case rv.LineStyle.General:
					Payload[6] &= 248;
					return;
				case rv.LineStyle.Justify:
					Payload[6] &= 248;
					Payload[6] |= 5;
					return;
				case rv.LineStyle.Left:
					Payload[6] &= 248;
					Payload[6] |= 1;
					return;
				case rv.LineStyle.Right:
					Payload[6] &= 248;
					Payload[6] |= 3;
					return;
			}
		}
		/// <summary>
		/// Mask 143 clears bits 4-6 of byte 6, which then get Top 0, Center 1, Bottom 2, Justify 3
		/// or Distributed 4. Other values leave the byte unchanged.
		/// </summary>
		void WriteVerticalAlignment(Formatting3.CellStyle style) {
			if (Config2.FeatureFlags.atbg(5684)) return;
			switch (style.TextAlignment()) {
				case rv.LineStyle.Top:
					Payload[6] &= 143;
					return;
				case rv.LineStyle.Bottom:
					Payload[6] &= 143;
					Payload[6] |= 32;
					return;
				case rv.LineStyle.Center:
					Payload[6] &= 143;
					Payload[6] |= 16;
					return;
				case rv.LineStyle.Distributed:
					Payload[6] &= 143;
					Payload[6] |= 64;
					return;
				case rv.LineStyle.Justify:
					Payload[6] &= 143;
					Payload[6] |= 48;
					return;
				default:
					return;
			}
		}
	}
}
