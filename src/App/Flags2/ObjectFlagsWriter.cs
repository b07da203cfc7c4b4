using System;

namespace App.Flags2
{
	/// <summary>
	/// The differential format (DXFN) of a conditional formatting rule, as the rule records (CF
	/// 433, CF12 and CFEX) carry it after their fixed part: a 4-byte mask and a 2-byte option word,
	/// then the blocks the mask announces in this order: number format (bit 25), font (bit 26, 118
	/// bytes), alignment (bit 27, 8 bytes), border (bit 28, 8 bytes), pattern (bit 29, 4 bytes) and
	/// protection (bit 30, 2 bytes). Within a written block, the "ninch" bits 0 to 20 mark the
	/// attributes the rule leaves unchanged. PacketSession.PacketHandler.ReadCellStyle reads this
	/// layout back. Colours outside the palette are carried in the rule's extension list
	/// (Network.Collections.ActionList.BuildEntries) instead.
	/// </summary>
	internal class ObjectFlagsWriter : global::Network.Packets.PacketBase
	{
		private const uint NumberBlock = 1u << 25;
		private const uint FontBlock = 1u << 26;
		private const uint AlignmentBlock = 1u << 27;
		private const uint BorderBlock = 1u << 28;
		private const uint PatternBlock = 1u << 29;
		private const uint ProtectionBlock = 1u << 30;

		internal ObjectFlagsWriter(global::Formatting3.CellStyle style)
		{
			System.Collections.Generic.List<byte> body = new System.Collections.Generic.List<byte>();
			uint mask = 0;
			ushort options = 0;
			if (style != null)
			{
				if (style.IsNumberFormatSet() || style.IsAttributeSet(aui.FormatFlag.NumberFormat))
				{
					mask |= NumberBlock;
					int formatId;
					string formatCode;
					style.GetNumberFormat(out formatId, out formatCode);
					if (!string.IsNullOrEmpty(formatCode) && (formatId < 0 || formatId >= 164))
					{
						// A user format: cb, then the string (count, high-byte flag 1, UTF-16).
						options |= 1;
						byte[] text = System.Text.Encoding.Unicode.GetBytes(formatCode);
						int size = 2 + 2 + 1 + text.Length;
						body.AddRange(BitConverter.GetBytes((ushort)size));
						body.AddRange(BitConverter.GetBytes((ushort)formatCode.Length));
						body.Add(1);
						body.AddRange(text);
					}
					else
					{
						body.Add(0);
						body.Add((byte)Math.Max(0, formatId));
					}
				}
				else
				{
					mask |= 1u << 19;
				}
				if (style.IsAttributeSet(aui.FormatFlag.Font) || style.IsPropertiesSet())
				{
					mask |= FontBlock;
					body.AddRange(FontBlockBytes(style));
				}
				if (style.IsAttributeSet(aui.FormatFlag.Alignment) || style.IsAlignmentSet())
				{
					mask |= AlignmentBlock;
					mask |= AlignmentNinch(style);
					body.AddRange(AlignmentBlockBytes(style));
				}
				if (style.IsAttributeSet(aui.FormatFlag.Borders) || style.IsBordersSet())
				{
					mask |= BorderBlock;
					if (!style.IsAttributeSet(aui.FormatFlag.LeftBorder)) mask |= 1u << 10;
					if (!style.IsAttributeSet(aui.FormatFlag.RightBorder)) mask |= 1u << 11;
					if (!style.IsAttributeSet(aui.FormatFlag.TopBorder)) mask |= 1u << 12;
					if (!style.IsAttributeSet(aui.FormatFlag.BottomBorder)) mask |= 1u << 13;
					if (!style.IsAttributeSet(aui.FormatFlag.DiagonalDown) && !style.IsAttributeSet(aui.FormatFlag.Diagonal)) mask |= 1u << 14;
					if (!style.IsAttributeSet(aui.FormatFlag.DiagonalUp) && !style.IsAttributeSet(aui.FormatFlag.Diagonal)) mask |= 1u << 15;
					options |= 4;
					body.AddRange(BorderBlockBytes(style));
				}
				if ((style.IsAttributeSet(aui.FormatFlag.Fill) || style.IsFillSet()) && !style.UsesThemeColors())
				{
					mask |= PatternBlock;
					if (!style.IsAttributeSet(aui.FormatFlag.FillPattern) && !style.IsFillSet()) mask |= 1u << 16;
					if (!style.IsAttributeSet(aui.FormatFlag.ForegroundColor) && !style.IsFillSet()) mask |= 1u << 17;
					if (!style.IsAttributeSet(aui.FormatFlag.BackgroundColor) && !style.IsFillSet()) mask |= 1u << 18;
					body.AddRange(PatternBlockBytes(style));
				}
				if (style.IsAttributeSet(aui.FormatFlag.Protection) || style.IsProtectionSet())
				{
					mask |= ProtectionBlock;
					if (!style.IsAttributeSet(aui.FormatFlag.Locked) && !style.IsProtectionSet()) mask |= 1u << 8;
					if (!style.IsAttributeSet(aui.FormatFlag.Hidden) && !style.IsProtectionSet()) mask |= 1u << 9;
					body.Add((byte)((style.IsLocked() ? 1 : 0) | (style.IsHidden() ? 2 : 0)));
					body.Add(0);
				}
			}
			byte[] payload = new byte[6 + body.Count];
			Array.Copy(BitConverter.GetBytes(mask), 0, payload, 0, 4);
			Array.Copy(BitConverter.GetBytes(options), 0, payload, 4, 2);
			body.CopyTo(payload, 6);
			this.SetPayloadLength((short)payload.Length);
			this.Payload = payload;
		}

		private static int ColorCode(global::Formatting3.CellStyle style, global::Fills.ColorChoice color, int fallback)
		{
			if (color == null || style.OwnerSheet() == null)
			{
				return fallback;
			}
			bool found;
			int code = color.FindPaletteIndexOrAdd(style.OwnerSheet(), fallback, out found);
			return code < 0 ? fallback : code;
		}

		/// <summary>
		/// DXFFntD: name length and name (63 bytes), height in twips, style bits (italic 2,
		/// strikeout 0x80), weight, escapement, underline, charset, colour, then the "unchanged"
		/// words for the style bits, escapement, underline and weight, and ich 0, cch -1, iFnt 1.
		/// </summary>
		private static byte[] FontBlockBytes(global::Formatting3.CellStyle style)
		{
			byte[] block = new byte[118];
			global::App.Formatting2.CellFormat font = style.Properties();
			if (style.IsAttributeSet(aui.FormatFlag.FontName) && font.GetFontName() != null)
			{
				string name = font.GetFontName();
				if (name.Length > 31) name = name.Substring(0, 31);
				block[0] = (byte)name.Length;
				block[1] = 1;
				byte[] chars = System.Text.Encoding.Unicode.GetBytes(name);
				Array.Copy(chars, 0, block, 2, chars.Length);
			}
			int height = style.IsAttributeSet(aui.FormatFlag.FontSize) ? font.GetFontSizeTwips() : -1;
			Array.Copy(BitConverter.GetBytes(height), 0, block, 64, 4);
			int ts = 0;
			int tsNinch = 0;
			if (style.IsAttributeSet(aui.FormatFlag.FontItalic)) { if (font.IsItalic()) ts |= 2; } else tsNinch |= 2;
			if (style.IsAttributeSet(aui.FormatFlag.FontStrikeout)) { if (font.IsDefaultWrap()) ts |= 0x80; } else tsNinch |= 0x80;
			Array.Copy(BitConverter.GetBytes(ts), 0, block, 68, 4);
			bool bold = style.IsAttributeSet(aui.FormatFlag.FontBold);
			Array.Copy(BitConverter.GetBytes((ushort)(bold ? font.GetFontWeight() : 0)), 0, block, 72, 2);
			bool script = style.IsAttributeSet(aui.FormatFlag.FontScript);
			Array.Copy(BitConverter.GetBytes((ushort)(script ? font.GetTintDirection() : 0)), 0, block, 74, 2);
			bool underline = style.IsAttributeSet(aui.FormatFlag.FontUnderline);
			if (underline)
			{
				switch (font.GetNumberFormat())
				{
					case k.UnderlineStyle.Single: block[76] = 1; break;
					case k.UnderlineStyle.Double: block[76] = 2; break;
					case k.UnderlineStyle.SingleAccounting: block[76] = 0x21; break;
					case k.UnderlineStyle.DoubleAccounting: block[76] = 0x22; break;
				}
			}
			block[77] = font.GetCharset();
			int color = -1;
			if (style.IsAttributeSet(aui.FormatFlag.FontColor) && font.Appearance != null && !font.Appearance.IsAutomatic())
			{
				color = ColorCode(style, font.Appearance, 32767);
			}
			Array.Copy(BitConverter.GetBytes(color), 0, block, 80, 4);
			Array.Copy(BitConverter.GetBytes(tsNinch), 0, block, 88, 4);
			Array.Copy(BitConverter.GetBytes(script ? 0 : 1), 0, block, 92, 4);
			Array.Copy(BitConverter.GetBytes(underline ? 0 : 1), 0, block, 96, 4);
			Array.Copy(BitConverter.GetBytes(bold ? 0 : 1), 0, block, 100, 4);
			Array.Copy(BitConverter.GetBytes(0), 0, block, 108, 4);
			Array.Copy(BitConverter.GetBytes(-1), 0, block, 112, 4);
			Array.Copy(BitConverter.GetBytes((short)1), 0, block, 116, 2);
			return block;
		}

		private static uint AlignmentNinch(global::Formatting3.CellStyle style)
		{
			uint mask = 0;
			if (!style.IsAttributeSet(aui.FormatFlag.HorizontalAlignment)) mask |= 1u << 0;
			if (!style.IsAttributeSet(aui.FormatFlag.VerticalAlignment)) mask |= 1u << 1;
			if (!style.IsAttributeSet(aui.FormatFlag.WrapText)) mask |= 1u << 2;
			if (!style.IsAttributeSet(aui.FormatFlag.Rotation)) mask |= 1u << 3;
			mask |= 1u << 4;
			if (!style.IsAttributeSet(aui.FormatFlag.Indent)) mask |= 1u << 5;
			if (!style.IsAttributeSet(aui.FormatFlag.ShrinkToFit)) mask |= 1u << 6;
			mask |= 1u << 7;
			if (!style.IsAttributeSet(aui.FormatFlag.ReadingOrder)) mask |= 1u << 31;
			return mask;
		}

		/// <summary>
		/// DXFALC: horizontal alignment (bits 0-2), wrap (3), vertical alignment (4-6); rotation;
		/// indent nibble, shrink (bit 4) and reading order (bits 6-7); then the full indent.
		/// </summary>
		private static byte[] AlignmentBlockBytes(global::Formatting3.CellStyle style)
		{
			byte[] block = new byte[8];
			int horizontal = 0;
			switch (style.HorizontalAlignment())
			{
				case rv.LineStyle.Left: horizontal = 1; break;
				case rv.LineStyle.Center: horizontal = 2; break;
				case rv.LineStyle.Right: horizontal = 3; break;
				case rv.LineStyle.Fill: horizontal = 4; break;
				case rv.LineStyle.Justify: horizontal = 5; break;
				case rv.LineStyle.CenterAcrossSelection: horizontal = 6; break;
				case rv.LineStyle.Distributed: horizontal = 7; break;
			}
			int vertical = 2;
			switch (style.TextAlignment())
			{
				case rv.LineStyle.Top: vertical = 0; break;
				case rv.LineStyle.Center: vertical = 1; break;
				case rv.LineStyle.Bottom: vertical = 2; break;
				case rv.LineStyle.Justify: vertical = 3; break;
				case rv.LineStyle.Distributed: vertical = 4; break;
			}
			block[0] = (byte)(horizontal | (style.WrapText() ? 8 : 0) | (vertical << 4));
			int rotation = style.RotationAngle();
			block[1] = (byte)(rotation >= 0 ? rotation : 90 - rotation);
			int indent = style.IndentLevel();
			int order = 0;
			if (style.ReadingOrder() == jf.AlignmentKind.LeftToRight) order = 1;
			else if (style.ReadingOrder() != jf.AlignmentKind.Context) order = 2;
			block[2] = (byte)(Math.Min(15, Math.Max(0, indent)) | (style.ShrinkToFit() ? 16 : 0) | (order << 6));
			Array.Copy(BitConverter.GetBytes(indent), 0, block, 4, 4);
			return block;
		}

		/// <summary>
		/// DXFBDR: the four line styles (a nibble each), left and right colours (7 bits each) and
		/// the diagonal down/up bits; then top, bottom and diagonal colours and the diagonal style.
		/// </summary>
		private static byte[] BorderBlockBytes(global::Formatting3.CellStyle style)
		{
			global::App.Borders.BorderSet borders = style.Borders();
			uint first = 0;
			uint second = 0;
			first |= (uint)((int)borders.GetSlot(atl.BorderEdge.Left).GetLineStyle() & 15);
			first |= (uint)((int)borders.GetSlot(atl.BorderEdge.Right).GetLineStyle() & 15) << 4;
			first |= (uint)((int)borders.GetSlot(atl.BorderEdge.Top).GetLineStyle() & 15) << 8;
			first |= (uint)((int)borders.GetSlot(atl.BorderEdge.Bottom).GetLineStyle() & 15) << 12;
			first |= (uint)(ColorCode(style, borders.GetSlot(atl.BorderEdge.Left).uko, 64) & 127) << 16;
			first |= (uint)(ColorCode(style, borders.GetSlot(atl.BorderEdge.Right).uko, 64) & 127) << 23;
			int diagonalKind = borders.GetBorderKind();
			if ((diagonalKind & 1) != 0) first |= 1u << 30;
			if ((diagonalKind & 2) != 0) first |= 1u << 31;
			second |= (uint)(ColorCode(style, borders.GetSlot(atl.BorderEdge.Top).uko, 64) & 127);
			second |= (uint)(ColorCode(style, borders.GetSlot(atl.BorderEdge.Bottom).uko, 64) & 127) << 7;
			second |= (uint)(ColorCode(style, borders.GetColorValue(), 64) & 127) << 14;
			second |= (uint)((int)borders.GetStyle() & 15) << 21;
			byte[] block = new byte[8];
			Array.Copy(BitConverter.GetBytes(first), 0, block, 0, 4);
			Array.Copy(BitConverter.GetBytes(second), 0, block, 4, 4);
			return block;
		}

		/// <summary>
		/// DXFPAT: the pattern (bits 10-15), then the pattern colour and the background colour (7
		/// bits each). A solid fill keeps its colour as the background, as Excel's rules do.
		/// </summary>
		private static byte[] PatternBlockBytes(global::Formatting3.CellStyle style)
		{
			int pattern = (int)style.FillPattern() & 63;
			int fore;
			int back;
			if (style.FillPattern() == bty.BorderStyle2.Solid)
			{
				fore = ColorCode(style, style.ForegroundValue, 64);
				back = ColorCode(style, style.BackgroundValue, 65);
			}
			else
			{
				fore = ColorCode(style, style.BackgroundValue, 64);
				back = ColorCode(style, style.ForegroundValue, 65);
			}
			byte[] block = new byte[4];
			Array.Copy(BitConverter.GetBytes((ushort)(pattern << 10)), 0, block, 0, 2);
			Array.Copy(BitConverter.GetBytes((ushort)((fore & 127) | ((back & 127) << 7))), 0, block, 2, 2);
			return block;
		}
	}
}
