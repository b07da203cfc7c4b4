/*
 * Builds packet 244 from a cell style. ComputeLength adds up the size of each attribute group the
 * style sets and allocates the payload. WriteFields then fills the groups in a fixed order: number
 * format, font, alignment, borders, fill and protection. Both methods add bits to flagMask and
 * options, which WriteFields stores last at offsets 0 and 4. Nothing is allocated when the style
 * is null or the first flag check returns false.
 */
using System;

namespace App.Formatting
{
	internal class FormatRecord : Network.Packets.PacketBase
	{
		private Formatting3.CellStyle style;

		/// <summary>
		/// High bits mark which groups are present; low bits mark individual attributes left unset.
		/// </summary>
		private uint flagMask;

		private ushort options = 32774;

		internal FormatRecord(Formatting3.CellStyle cellStyle)
		{
			SetPacketId(244);
			style = cellStyle;
			if (cellStyle != null)
			{
				ComputeLength();
			}
		}

		private void ComputeLength()
		{
			if (!Config2.FeatureFlags.atbg(17184))
			{
				return;
			}
			// Six bytes are reserved for flagMask and options, so a style with font and alignment
			// set totals 6 + 118 + 8 = 132.
			int len = 6;
			if (style.IsAttributeSet(aui.FormatFlag.NumberFormat))
			{
				string text = style.NumberFormat();
				if (text != null && text.Length > 0)
				{
					options |= 1;
					// Four bytes precede the encoded string; without text, only a 2-byte format
					// index is written.
					len += 4 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(text);
				}
				else
				{
					len += 2;
				}
				flagMask |= 33554432u;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Font))
			{
				flagMask |= 67108864u;
				len += 118;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Alignment))
			{
				flagMask |= 134217728u;
				len += 8;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Borders))
			{
				flagMask |= 268435456u;
				len += 8;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Fill))
			{
				flagMask |= 536870912u;
				len += 4;
			}
			if (style.IsProtectionSet())
			{
				flagMask |= 1073741824u;
				len += 2;
			}
			SetPayloadLength((short)len);
			Payload = new byte[(int)GetPayloadLength()];
			WriteFields();
		}

		private void WriteFields()
		{
			// This check works the opposite way from the one in ComputeLength: fields are written
			// only when it returns false.
			if (Config2.FeatureFlags.atbg(17188))
			{
				return;
			}
			int offset = 6;
			if (style.IsAttributeSet(aui.FormatFlag.NumberFormat))
			{
				string text = style.NumberFormat();
				if (text != null && text.Length > 0)
				{
					offset += 2;
					// offset moves past the string by ref. The string's size plus its two-byte
					// lead is then stored back at offset 6.
					int written = aon.StringEncoder.WriteCountedString(Payload, ref offset, text);
					Array.Copy(BitConverter.GetBytes((short)(written + 2)), 0, Payload, 6, 2);
				}
				else
				{
					Payload[offset++] = 0;
					Payload[offset++] = (byte)style.NumberFormatIndex();
				}
			}
			if (style.IsAttributeSet(aui.FormatFlag.Font))
			{
				// The font group is 118 bytes: a length byte and the name in the first 64, then
				// height, style bits, weight, script, underline and color at fixed offsets.
				for (int i = 0; i < 64; i++)
				{
					Payload[offset + i] = 0;
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontName))
				{
					int nameLength = aon.StringEncoder.WriteFlaggedString(Payload, offset + 1, style.Properties().GetFontName());
					Payload[offset] = (byte)nameLength;
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontHeight))
				{
					// Height is stored in twentieths of a point, so 11 points becomes 220; -1
					// marks an unset height.
					Array.Copy(BitConverter.GetBytes(style.Properties().GetFontSizeRounded() * 20), 0, Payload, offset + 64, 4);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes(-1), 0, Payload, offset + 64, 4);
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontItalic))
				{
					if (style.Properties().IsItalic())
					{
						Payload[offset + 68] |= 2;
					}
				}
				else
				{
					// An unset attribute sets a marker bit or word in the area from offset 88
					// instead of a value: for example, italic bit 2 at 88 and weight at 100.
					Payload[offset + 88] |= 2;
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontWeight))
				{
					Array.Copy(BitConverter.GetBytes((ushort)style.Properties().GetFontWeight()), 0, Payload, offset + 72, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes(1), 0, Payload, offset + 100, 4);
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontStrikeout))
				{
					if (style.Properties().IsDefaultWrap())
					{
						Payload[offset + 68] |= 128;
					}
				}
				else
				{
					Payload[offset + 88] |= 128;
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontScript))
				{
					short script = 1;
					if (style.Properties().IsSubscript())
					{
						script = 2;
					}
					Array.Copy(BitConverter.GetBytes(script), 0, Payload, offset + 74, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes(1), 0, Payload, offset + 92, 4);
				}
				if (style.IsAttributeSet(aui.FormatFlag.FontUnderline))
				{
					byte underline = 0;
					// Underline styles map to 1, 2, 33 and 34; any other value leaves 0.
					switch (style.Properties().GetNumberFormat())
					{
					case k.UnderlineStyle.Single:
						underline = 1;
						break;
					case k.UnderlineStyle.Double:
						underline = 2;
						break;
					case k.UnderlineStyle.SingleAccounting:
						underline = 33;
						break;
					case k.UnderlineStyle.DoubleAccounting:
						underline = 34;
						break;
					}
					Payload[offset + 76] = underline;
				}
				else
				{
					Array.Copy(BitConverter.GetBytes(1), 0, Payload, offset + 96, 4);
				}
				// -1 is kept when no font color is set.
				int colorIndex = -1;
				if (style.IsAttributeSet(aui.FormatFlag.FontColor))
				{
					colorIndex = style.ResolveColorIndex(style.Properties().nek, 32767);
				}
				Array.Copy(BitConverter.GetBytes(colorIndex), 0, Payload, offset + 80, 4);
				Array.Copy(BitConverter.GetBytes((short)1), 0, Payload, offset + 116, 2);
				offset += 118;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Alignment))
			{
				if (style.IsAttributeSet(aui.FormatFlag.HorizontalAlignment))
				{
					// Byte 0 packs horizontal alignment in the low bits, vertical alignment
					// shifted left by 4, and wrap as the value 8.
					Payload[offset] |= (byte)global::Conversion.EnumConverter.FromAlignment(style.HorizontalAlignment(), false);
				}
				else
				{
					flagMask |= 1u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.VerticalAlignment))
				{
					Payload[offset] |= (byte)(global::Conversion.EnumConverter.FromAlignment(style.TextAlignment(), true) << 4);
				}
				else
				{
					flagMask |= 2u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.WrapText))
				{
					if (style.WrapText())
					{
						Payload[offset] |= 8;
					}
				}
				else
				{
					flagMask |= 4u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.Rotation))
				{
					Payload[offset + 1] = (byte)style.RotationAngle();
				}
				else
				{
					flagMask |= 8u;
				}
				// Bits 16 and 128 are set whatever the style holds.
				flagMask |= 16u;
				if (style.IsAttributeSet(aui.FormatFlag.Indent))
				{
					// Indents up to 15 go in the low bits of byte 2, with 255 in byte 4. Larger
					// ones go in byte 4 alone, so an indent of 20 leaves byte 2 untouched.
					if (style.IndentLevel() <= 15)
					{
						Payload[offset + 2] |= (byte)style.IndentLevel();
						Payload[offset + 4] = byte.MaxValue;
					}
					else
					{
						Payload[offset + 4] = (byte)style.IndentLevel();
					}
				}
				else
				{
					flagMask |= 32u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.ShrinkToFit))
				{
					if (style.ShrinkToFit())
					{
						Payload[offset + 2] |= 16;
					}
				}
				else
				{
					flagMask |= 64u;
				}
				flagMask |= 128u;
				if (style.IsAttributeSet(aui.FormatFlag.ReadingOrder))
				{
					byte readingOrder = 0;
					switch (style.ReadingOrder())
					{
					case jf.AlignmentKind.LeftToRight:
						readingOrder = 1;
						break;
					case jf.AlignmentKind.RightToLeft:
						readingOrder = 2;
						break;
					}
					Payload[offset + 2] |= (byte)(readingOrder << 6);
				}
				else
				{
					flagMask |= 2147483648u;
				}
				offset += 8;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Borders))
			{
				if (style.Borders().ujz)
				{
					options |= 4;
				}
				// lineStyles holds one 4-bit style per edge (left, right, top, bottom). colors
				// holds the left and right 7-bit colors plus diagonal flags. diagonal holds the
				// top and bottom colors, the diagonal color from bit 14 and the diagonal style
				// from bit 21.
				ushort lineStyles = 0;
				ushort colors = 0;
				uint diagonal = 0u;
				int borderColor = 64;
				if (style.IsAttributeSet(aui.FormatFlag.BorderLeft))
				{
					lineStyles |= (ushort)(int)style.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle();
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.Left).uko, 64);
					colors |= (ushort)borderColor;
				}
				else
				{
					flagMask |= 1024u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.BorderRight))
				{
					lineStyles |= (ushort)((int)style.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle() << 4);
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.Right).uko, 64);
					colors |= (ushort)(borderColor << 7);
				}
				else
				{
					flagMask |= 2048u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.BorderTop))
				{
					lineStyles |= (ushort)((int)style.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle() << 8);
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.Top).uko, 64);
					diagonal |= (uint)borderColor;
				}
				else
				{
					flagMask |= 4096u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.BorderBottom))
				{
					lineStyles |= (ushort)((int)style.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle() << 12);
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.Bottom).uko, 64);
					diagonal |= (uint)(borderColor << 7);
				}
				else
				{
					flagMask |= 8192u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.BorderDiagonalDown))
				{
					// When both diagonals are set, their styles and colors are OR'd into the same
					// bits.
					colors |= 0x4000;
					diagonal |= (uint)((int)style.Borders().GetSlot(atl.BorderEdge.DiagonalDown).GetLineStyle() << 21);
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.DiagonalDown).uko, 64);
					diagonal |= (uint)(borderColor << 14);
				}
				else
				{
					flagMask |= 16384u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.BorderDiagonalUp))
				{
					colors |= 0x8000;
					diagonal |= (uint)((int)style.Borders().GetSlot(atl.BorderEdge.DiagonalUp).GetLineStyle() << 21);
					borderColor = style.ResolveColorIndex(style.Borders().GetSlot(atl.BorderEdge.DiagonalUp).uko, 64);
					diagonal |= (uint)(borderColor << 14);
				}
				else
				{
					flagMask |= 32768u;
				}
				Array.Copy(BitConverter.GetBytes(lineStyles), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes(colors), 0, Payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes(diagonal), 0, Payload, offset + 4, 4);
				offset += 8;
			}
			if (style.IsAttributeSet(aui.FormatFlag.Fill))
			{
				int patternBits = 0;
				int patternColors = 0;
				if (style.IsAttributeSet(aui.FormatFlag.FillPattern))
				{
					// The pattern starts at bit 10 of the first 16-bit word; the background and
					// foreground colors share the next word, 7 bits each.
					patternBits |= (int)style.FillPattern() << 10;
				}
				else
				{
					flagMask |= 65536u;
				}
				Array.Copy(BitConverter.GetBytes((short)patternBits), 0, Payload, offset, 2);
				int color = 64;
				if (style.IsAttributeSet(aui.FormatFlag.BackgroundColor))
				{
					color = style.ResolveColorIndex(style.BackgroundValue, 64);
					patternColors |= color;
				}
				else
				{
					flagMask |= 131072u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					// The fallback color indexes differ: 64 for background, 65 for foreground.
					color = style.ResolveColorIndex(style.ForegroundValue, 65);
					patternColors |= color << 7;
				}
				else
				{
					flagMask |= 262144u;
				}
				Array.Copy(BitConverter.GetBytes((short)patternColors), 0, Payload, offset + 2, 2);
				offset += 4;
			}
			if (style.IsProtectionSet())
			{
				if (style.IsAttributeSet(aui.FormatFlag.Locked))
				{
					if (style.IsLocked())
					{
						// Locked is bit 1 and hidden is bit 2 of the protection bytes.
						Payload[offset] |= 1;
					}
				}
				else
				{
					flagMask |= 256u;
				}
				if (style.IsAttributeSet(aui.FormatFlag.Hidden))
				{
					if (style.IsHidden())
					{
						Payload[offset] |= 2;
					}
				}
				else
				{
					flagMask |= 512u;
				}
				offset += 2;
			}
			// Written last because every group above may add bits to flagMask and options.
			Array.Copy(BitConverter.GetBytes(flagMask), 0, Payload, 0, 4);
			Array.Copy(BitConverter.GetBytes(options), 0, Payload, 4, 2);
		}
	}
}
