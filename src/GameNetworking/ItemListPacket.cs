/*
 * Serializes the attributes set on a cell style as record 507: a 6-byte header followed by a list
 * of tagged entries. BuildItemList walks the font, number format, fill, alignment, border and
 * protection groups. For each attribute flag that is set, it adds a self-sized entry built by a
 * small helper and keyed by a numeric id. It then sums the entry lengths, allocates Data once,
 * writes the header and entry count, and copies the entries in the order they were added. Fill is
 * written either as lighting with gradient stops or as a pattern and colors, not both.
 */
namespace GameNetworking
{
	internal class ItemListPacket : bpa.PacketBase
	{
		/// <summary>
		/// Holds the byte[] entries of the latest BuildItemList call in output order. Each call
		/// replaces the list.
		/// </summary>
		private System.Collections.ArrayList entries;
		internal ItemListPacket()
		{
			this.RecordType = 507;
		}
		/// <summary>
		/// Does nothing unless feature 17912 is enabled. Otherwise it rebuilds the entries from
		/// scratch and replaces Data.
		/// </summary>
		internal void BuildItemList(Formatting3.CellStyle style, bool isDefault, Metadata7.Workbook2 workbook)
		{
			if (Config2.FeatureFlags.IsEnabled(17912))
			{
				this.entries = new System.Collections.ArrayList();
				// The 6 header bytes are laid out as follows: byte 0 is 64 for a default style,
				// byte 1 is 128 when the style has no sheet index, bytes 2-3 stay zero, and bytes
				// 4-5 hold the entry count.
				int size = 6;
				// Font entries are considered only when raw properties exist and the Font flag is
				// set. Each font attribute then also needs its own flag.
				if (style.GetPropertiesRaw() != null && style.IsAttributeSet(aui.FormatFlag.Font))
				{
					App.Formatting2.CellFormat format = style.Properties();
					if (style.IsAttributeSet(aui.FormatFlag.FontColor))
					{
						this.entries.Add(this.BuildColorEntry(5, format.Appearance, format.GetMaxValue(), false, workbook));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontName) && format.GetFontName() != null)
					{
						this.entries.Add(this.BuildStringEntry(24, format.GetFontName()));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontWeight))
					{
						this.entries.Add(this.BuildUShortEntry(25, (ushort)format.GetFontWeight()));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontFormat))
					{
						this.entries.Add(this.BuildUShortEntry(26, (ushort)atu.Codec.EncodeNumberFormat(format.GetNumberFormat())));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontTint))
					{
						this.entries.Add(this.BuildUShortEntry(27, (ushort)format.GetTintDirection()));
					}
					// Unlike its neighbours, this entry depends only on the underline label being
					// non-null, not on an attribute flag.
					if (style.Properties().GetUnderlineLabel() != null)
					{
						this.entries.Add(this.BuildByteEntry(37, atu.Codec.EncodeUnderline(style.Properties().GetUnderlineLabel())));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontItalic))
					{
						this.entries.Add(this.BuildBoolEntry(28, format.IsItalic()));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontWrap))
					{
						this.entries.Add(this.BuildBoolEntry(29, format.IsDefaultWrap()));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontPattern))
					{
						this.entries.Add(this.BuildByteEntry(35, format.GetPatternKind()));
					}
					if (style.IsAttributeSet(aui.FormatFlag.FontSize))
					{
						this.entries.Add(this.BuildIntEntry(36, format.GetFontSizeTwips()));
					}
				}
				// A number format adds two entries: the format string under id 38 and its numeric
				// id under id 41.
				if (style.IsAttributeSet(aui.FormatFlag.NumberFormat))
				{
					int formatId = style.NumberFormatId();
					this.entries.Add(this.BuildStringEntry(38, style.NumberFormat()));
					this.entries.Add(this.BuildUShortEntry(41, (ushort)formatId));
				}
				if (style.IsAttributeSet(aui.FormatFlag.FillPattern) || style.IsAttributeSet(aui.FormatFlag.FillBackground) || style.IsAttributeSet(aui.FormatFlag.FillForeground) || style.UsesThemeColors())
				{
					// With theme colors, the fill is taken from a TransferState as one lighting
					// entry (id 3) plus gradient stops (id 4).
					if (style.UsesThemeColors())
					{
						TransferModels.TransferState state = TransferModels.TransferState.FromActor(style);
						Lighting.LightSettings lighting = state.Lighting;
						this.entries.Add(this.BuildLightingEntry(3, lighting));
						if (lighting.Weights != null)
						{
							int count = lighting.Weights.Length;
							for (int i = 0; i < count; i++)
							{
								// One stop is added per weight, pairing Weights[i] with
								// Endpoints[i], so Endpoints must be at least as long as Weights.
								this.entries.Add(this.BuildGradientStop(4, lighting.Weights[i], lighting.Endpoints[i], workbook));
							}
						}
					}
					else
					{
						// The pattern is encoded even when only a color flag is set, but it is
						// written only under its own flag.
						int pattern = atu.Codec.EncodeFillPattern(style.FillPattern());
						if (style.IsAttributeSet(aui.FormatFlag.FillPattern))
						{
							this.entries.Add(this.BuildByteEntry(0, (byte)pattern));
						}
						if (style.IsAttributeSet(aui.FormatFlag.FillBackground))
						{
							this.entries.Add(this.BuildColorEntry(1, style.BackgroundValue, style.ResolveBackgroundIndex(), false, workbook));
						}
						if (style.IsAttributeSet(aui.FormatFlag.FillForeground))
						{
							this.entries.Add(this.BuildColorEntry(2, style.ForegroundValue, style.ResolveForegroundIndex(), false, workbook));
						}
					}
				}
				if (style.IsAttributeSet(aui.FormatFlag.Alignment))
				{
					this.entries.Add(this.BuildByteEntry(15, (byte)atu.Codec.EncodeHorizontalAlignment(style.HorizontalAlignment())));
					this.entries.Add(this.BuildByteEntry(16, (byte)atu.Codec.EncodeTextAlignment(style.TextAlignment())));
					// A negative angle r is stored as 90 - r, so -45 becomes 135, before the byte
					// cast.
					int rotation = style.RotationAngle();
					if (rotation < 0)
					{
						rotation = 90 - rotation;
					}
					this.entries.Add(this.BuildByteEntry(17, (byte)rotation));
					this.entries.Add(this.BuildUShortEntry(18, (ushort)style.IndentLevel()));
					// Left-to-right writes 1 and right-to-left writes 2. Any other reading order
					// adds no id-19 entry.
					if (style.ReadingOrder() == jf.AlignmentKind.LeftToRight)
					{
						this.entries.Add(this.BuildByteEntry(19, 1));
					}
					else
					{
						if (style.ReadingOrder() == jf.AlignmentKind.RightToLeft)
						{
							this.entries.Add(this.BuildByteEntry(19, 2));
						}
					}
					this.entries.Add(this.BuildBoolEntry(20, style.WrapText()));
					this.entries.Add(this.BuildBoolEntry(22, style.ShrinkToFit()));
				}
				if (style.IsAttributeSet(aui.FormatFlag.Borders) && style.GetBordersIfPresent() != null)
				{
					App.Borders.BorderSet borderSet = style.GetBordersIfPresent();
					// Each edge slot is fetched before its flag is checked. Entry ids are 6-9 for
					// top, bottom, left and right, and 13-14 for the two diagonals.
					Borders.BorderEdge border = borderSet.GetSlot(atl.BorderEdge.Top);
					if (style.IsAttributeSet(aui.FormatFlag.BorderTop))
					{
						this.entries.Add(this.BuildBorderEntry(6, atl.BorderEdge.Top, border, style, false, workbook));
					}
					border = borderSet.GetSlot(atl.BorderEdge.Bottom);
					if (style.IsAttributeSet(aui.FormatFlag.BorderBottom))
					{
						this.entries.Add(this.BuildBorderEntry(7, atl.BorderEdge.Bottom, border, style, false, workbook));
					}
					border = borderSet.GetSlot(atl.BorderEdge.Left);
					if (style.IsAttributeSet(aui.FormatFlag.BorderLeft))
					{
						this.entries.Add(this.BuildBorderEntry(8, atl.BorderEdge.Left, border, style, false, workbook));
					}
					border = borderSet.GetSlot(atl.BorderEdge.Right);
					if (style.IsAttributeSet(aui.FormatFlag.BorderRight))
					{
						this.entries.Add(this.BuildBorderEntry(9, atl.BorderEdge.Right, border, style, false, workbook));
					}
					border = borderSet.GetSlot(atl.BorderEdge.DiagonalUp);
					if (style.IsAttributeSet(aui.FormatFlag.DiagonalUp))
					{
						this.entries.Add(this.BuildBorderEntry(13, atl.BorderEdge.DiagonalUp, border, style, false, workbook));
					}
					border = borderSet.GetSlot(atl.BorderEdge.DiagonalDown);
					if (style.IsAttributeSet(aui.FormatFlag.DiagonalDown))
					{
						this.entries.Add(this.BuildBorderEntry(14, atl.BorderEdge.DiagonalDown, border, style, false, workbook));
					}
				}
				if (style.IsAttributeSet(aui.FormatFlag.Protection))
				{
					this.entries.Add(this.BuildBoolEntry(43, style.IsLocked()));
					this.entries.Add(this.BuildBoolEntry(44, style.IsHidden()));
				}
				// The total size is the 6 header bytes plus every entry's length. For example, two
				// byte entries and the string entry for "Arial" give 6 + 5 + 5 + 16 = 32.
				System.Collections.IEnumerator enumerator = this.entries.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						byte[] entry = (byte[])enumerator.Current;
						size += entry.Length;
					}
				}
				finally
				{
					System.IDisposable disposable;
					if ((disposable = enumerator as System.IDisposable) != null)
					{
						disposable.Dispose();
					}
				}
				// Data is allocated only after every entry exists, because the color and border
				// builders also assign Data while building their entries.
				this.Data = new byte[size];
				if (isDefault)
				{
					this.Data[0] = 64;
				}
				int offset = 2;
				if (!style.HasSheetIndex())
				{
					this.Data[1] = 128;
				}
				offset += 2;
				// Only the first two bytes of the 4-byte count are copied, in BitConverter's
				// machine byte order.
				System.Array.Copy(System.BitConverter.GetBytes(this.entries.Count), 0, this.Data, offset, 2);
				offset += 2;
				// Entries are copied back to back from offset 6 in insertion order.
				enumerator = this.entries.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						byte[] entry = (byte[])enumerator.Current;
						System.Array.Copy(entry, 0, this.Data, offset, entry.Length);
						offset += entry.Length;
					}
				}
				finally
				{
					System.IDisposable disposable2;
					if ((disposable2 = enumerator as System.IDisposable) != null)
					{
						disposable2.Dispose();
					}
				}
			}
		}
		/// <summary>
		/// Builds a 22-byte stop: the id, the length 22 in byte 2, bytes 3-5 zero, the position as
		/// a double at 6, and the color at 14.
		/// </summary>
		private byte[] BuildGradientStop(int id, double position, Fills.ColorChoice color, Metadata7.Workbook2 workbook)
		{
			byte[] buffer = new byte[22];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
			buffer[2] = 22;
			System.Array.Copy(System.BitConverter.GetBytes(position), 0, buffer, 6, 8);
			this.WriteColor(buffer, 14, color, 64, workbook);
			return buffer;
		}
		/// <summary>
		/// Builds a 48-byte entry. Ambient, diffuse, intensity and specular are always written as
		/// doubles at 16, 24, 32 and 40.
		/// </summary>
		private byte[] BuildLightingEntry(int id, Lighting.LightSettings settings)
		{
			byte[] buffer = new byte[48];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
			buffer[2] = 48;
			// With feature 17916 disabled, offset 4 gets the int 1 when ModelKind matches the
			// configured text, and the angle is written as a double at 8. Otherwise bytes 4-15
			// stay zero.
			if (!Config2.FeatureFlags.IsEnabled(17916))
			{
				if (settings.ModelKind == Config2.FeatureFlags.GetText(400102))
				{
					System.Array.Copy(System.BitConverter.GetBytes(1), 0, buffer, 4, 4);
				}
				System.Array.Copy(System.BitConverter.GetBytes((double)settings.AngleDegrees), 0, buffer, 8, 8);
			}
			System.Array.Copy(System.BitConverter.GetBytes(settings.Ambient), 0, buffer, 16, 8);
			System.Array.Copy(System.BitConverter.GetBytes(settings.Diffuse), 0, buffer, 24, 8);
			System.Array.Copy(System.BitConverter.GetBytes(settings.Intensity), 0, buffer, 32, 8);
			System.Array.Copy(System.BitConverter.GetBytes(settings.Specular), 0, buffer, 40, 8);
			return buffer;
		}
		/// <summary>
		/// Stored as a byte entry holding 1 for true and 0 for false.
		/// </summary>
		private byte[] BuildBoolEntry(int id, bool value)
		{
			return this.BuildByteEntry(id, (byte)(value ? 1 : 0));
		}
		/// <summary>
		/// Builds a 5-byte entry: a 2-byte id, byte 2 holding the length 5, byte 3 zero, and the
		/// value in byte 4. The other fixed-size builders use the same id, length byte and
		/// value-at-offset-4 layout.
		/// </summary>
		private byte[] BuildByteEntry(int id, byte value)
		{
			byte[] buffer = new byte[5];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
			buffer[2] = 5;
			buffer[4] = value;
			return buffer;
		}
		/// <summary>
		/// Builds a 6-byte entry with the 2-byte value at offset 4.
		/// </summary>
		private byte[] BuildUShortEntry(int id, ushort value)
		{
			byte[] buffer = new byte[6];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
			buffer[2] = 6;
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, 4, 2);
			return buffer;
		}
		/// <summary>
		/// Builds an 8-byte entry with the 4-byte value at offset 4. The font size in twips uses
		/// this form.
		/// </summary>
		private byte[] BuildIntEntry(int id, int value)
		{
			byte[] buffer = new byte[8];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
			buffer[2] = 8;
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, 4, 4);
			return buffer;
		}
		/// <summary>
		/// Builds a 12-byte entry. When isAutomatic is true, byte 4 is set to 4 and no color is
		/// written; otherwise the color occupies offset 4 onward.
		/// </summary>
		private byte[] BuildColorEntry(int id, Fills.ColorChoice color, int index, bool isAutomatic, Metadata7.Workbook2 workbook)
		{
			this.Data = new byte[12];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, this.Data, 0, 2);
			this.Data[2] = 12;
			if (isAutomatic)
			{
				this.Data[4] = 4;
				return this.Data;
			}
			this.WriteColor(this.Data, 4, color, 64, workbook);
			return this.Data;
		}
		/// <summary>
		/// Here the length is a full 2-byte field at offset 2, followed by a 2-byte character count
		/// and the UTF-16 text. "Arial" gives 6 + 10 = 16 bytes. The casts keep only the low 16
		/// bits of the length and the count.
		/// </summary>
		private byte[] BuildStringEntry(int id, string text)
		{
			byte[] array = new byte[6 + text.Length * 2];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, array, 0, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)array.Length), 0, array, 2, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, array, 4, 2);
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
			System.Array.Copy(bytes, 0, array, 6, bytes.Length);
			return array;
		}
		/// <summary>
		/// Builds a 14-byte entry with the 2-byte encoded line style at 12. The color at offset 4
		/// is written only while feature 17920 is disabled, with the value 4 taking its place when
		/// isAutomatic is true.
		/// </summary>
		private byte[] BuildBorderEntry(int id, atl.BorderEdge edge, Borders.BorderEdge border, Formatting3.CellStyle style, bool isAutomatic, Metadata7.Workbook2 workbook)
		{
			this.Data = new byte[14];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, this.Data, 0, 2);
			this.Data[2] = 14;
			if (!Config2.FeatureFlags.IsEnabled(17920))
			{
				if (isAutomatic)
				{
					this.Data[4] = 4;
				}
				else
				{
					this.WriteColor(this.Data, 4, border.borderModel, 64, workbook);
				}
			}
			int lineStyle = atu.Codec.EncodeLineStyle(border.LineStyle);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)lineStyle), 0, this.Data, 12, 2);
			return this.Data;
		}
	}
}
