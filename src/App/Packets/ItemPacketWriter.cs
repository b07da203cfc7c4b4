using System;
using global::aem;
using global::Cells3;

namespace App.Packets
{
	/// <summary>
	/// Writes one conditional formatting rule of a region in the newer rule record (CF12, 0x87A):
	/// rule type, operator, format, formulas, priority, template, template parameters and the
	/// colour scale, data bar, top/bottom filter or icon set data. The parts the extension record
	/// (CFEX) shares with it are static.
	/// </summary>
	internal class ItemPacketWriter : global::Network.Packets.PacketBase
	{
		internal ItemPacketWriter()
		{
			SetPacketId(0x87A);
		}

		/// <summary>
		/// Layout: record type at 0, 1 (a range follows) at 2, the bounding box of the rule's
		/// areas at 4 (rows then columns, two bytes each), the rule type at 12, the operator at
		/// 13, both formula lengths at 14 and 16, the format block at 18, the formula tokens, an
		/// empty activation formula, the flags byte (bit 0 set, bit 1 stop-if-true), the priority,
		/// the template, its 17-byte parameter block and the type's own data.
		/// </summary>
		internal void WritePacket(CellEntry entry)
		{
			global::App.Spreadsheet2.CellValue source = entry.Source;
			ItemKind kind = source.GetRuleKind();
			byte type;
			byte op = 0;
			byte[] formula = new byte[0];
			byte[] value = new byte[0];
			byte[] data = new byte[0];
			switch (kind)
			{
				case ItemKind.CellIs:
					type = 1;
					formula = RuleFormula(entry);
					op = global::App.Spreadsheet.Records.FormulaRecord.MapValueKindToCode(source.GetValueKind());
					if (source.GetValueKind() == global::mt.DataType.Between || source.GetValueKind() == global::mt.DataType.NotBetween)
						value = Tokens(source.GetValueBytes());
					break;
				case ItemKind.ColorScale:
					type = 3;
					data = ColorScaleData(source);
					break;
				case ItemKind.DataBar:
					type = 4;
					data = DataBarData(source);
					break;
				case ItemKind.Top10:
					type = 5;
					data = FilterData(source);
					break;
				case ItemKind.IconSet:
					type = 6;
					data = IconSetData(source);
					break;
				default:
					// Formula rules, and the template rules that are kept as a formula.
					type = 2;
					formula = RuleFormula(entry);
					break;
			}
			int dxfSize = entry.Size();
			int length = 18 + dxfSize + formula.Length + value.Length + 2 + 1 + 2 + 2 + 17 + data.Length;
			SetPayloadLength((short)length);
			Payload = new byte[length];
			Array.Copy(BitConverter.GetBytes((ushort)0x87A), 0, Payload, 0, 2);
			Payload[2] = 1;
			WriteBounds(source.Location, Payload, 4);
			Payload[12] = type;
			Payload[13] = op;
			Array.Copy(BitConverter.GetBytes((ushort)formula.Length), 0, Payload, 14, 2);
			Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, Payload, 16, 2);
			int offset = 18;
			// Without a format the block is a zero size and two reserved bytes.
			if (entry.Header != null)
			{
				Array.Copy(BitConverter.GetBytes(dxfSize - 4), 0, Payload, offset, 4);
				WriteItemList(entry.Header, entry.Extras, Payload, offset + 4);
			}
			offset += dxfSize;
			Array.Copy(formula, 0, Payload, offset, formula.Length);
			offset += formula.Length;
			Array.Copy(value, 0, Payload, offset, value.Length);
			offset += value.Length;
			// The activation formula is empty.
			offset += 2;
			Payload[offset] = 1;
			if (source.GetIsEnabled())
				Payload[offset] |= 2;
			offset++;
			Array.Copy(BitConverter.GetBytes((ushort)source.GetStyleIndex()), 0, Payload, offset, 2);
			offset += 2;
			Array.Copy(BitConverter.GetBytes((ushort)GetItemTypeCode(source)), 0, Payload, offset, 2);
			offset += 2;
			offset = WriteItemInfo(source, Payload, offset);
			Array.Copy(data, 0, Payload, offset, data.Length);
		}

		/// <summary>
		/// The template number of a rule: 0 cell value, 1 formula, 2 colour scale, 3 data bar, 4
		/// icon set, 5 top/bottom, 7 unique values, 8 text rules, 9 to 12 blanks and errors, 15 to
		/// 24 the time periods, 25, 26, 29 and 30 the average rules, 27 duplicate values.
		/// </summary>
		internal static int GetItemTypeCode(global::App.Spreadsheet2.CellValue source)
		{
			switch (source.GetRuleKind())
			{
				case ItemKind.CellIs:
					return 0;
				case ItemKind.ColorScale:
					return 2;
				case ItemKind.DataBar:
					return 3;
				case ItemKind.IconSet:
					return 4;
				case ItemKind.Top10:
					return 5;
				case ItemKind.UniqueValues:
					return 7;
				case ItemKind.ContainsText:
				case ItemKind.NotContainsText:
				case ItemKind.BeginsWith:
				case ItemKind.EndsWith:
					return 8;
				case ItemKind.ContainsBlanks:
					return 9;
				case ItemKind.NotContainsBlanks:
					return 10;
				case ItemKind.ContainsErrors:
					return 11;
				case ItemKind.NotContainsErrors:
					return 12;
				case ItemKind.TimePeriod:
					switch (source.GetChartKind())
					{
						case global::tg.ChartKind.Yesterday:
							return 17;
						case global::tg.ChartKind.Tomorrow:
							return 16;
						case global::tg.ChartKind.Last7Days:
							return 18;
						case global::tg.ChartKind.ThisMonth:
							return 24;
						case global::tg.ChartKind.LastMonth:
							return 19;
						case global::tg.ChartKind.NextMonth:
							return 20;
						case global::tg.ChartKind.ThisWeek:
							return 21;
						case global::tg.ChartKind.LastWeek:
							return 23;
						case global::tg.ChartKind.NextWeek:
							return 22;
						default:
							return 15;
					}
				case ItemKind.AboveAverage:
					{
						global::DisplayOptions.DisplayFlags average = source.GetCellFormat();
						if (average.Enabled)
							return average.Locked ? 29 : 25;
						return average.Locked ? 30 : 26;
					}
				case ItemKind.DuplicateValues:
					return 27;
				default:
					return 1;
			}
		}

		/// <summary>
		/// The format block of a rule: the format record's bytes, then, with extra properties, the
		/// extension header (reserved 0, 0xFFFF, 0, the count) and the properties. Returns the
		/// offset after it.
		/// </summary>
		internal static int WriteItemList(global::App.Flags2.ObjectFlagsWriter header, global::Network.Collections.ActionList extras, byte[] payload, int offset)
		{
			if (header != null)
			{
				Array.Copy(header.GetPayload(), 0, payload, offset, header.GetPayloadLength());
				offset += header.GetPayloadLength();
			}
			if (extras != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)0xFFFF), 0, payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)extras.Count), 0, payload, offset + 6, 2);
				offset = global::App.Packets.Fields.FieldPacket.WriteFields(extras, payload, offset + 8);
			}
			return offset;
		}

		/// <summary>
		/// The template parameters: their size (16) and 16 bytes, which hold the top/bottom flags
		/// and rank, the text rule (0 contains, 1 does not contain, 2 begins, 3 ends with), the
		/// time period or the standard deviations of an average rule; zero for other rules.
		/// Returns the offset after them.
		/// </summary>
		internal static int WriteItemInfo(global::App.Spreadsheet2.CellValue source, byte[] payload, int offset)
		{
			payload[offset] = 16;
			offset++;
			int first = 0;
			int second = 0;
			switch (source.GetRuleKind())
			{
				case ItemKind.Top10:
					{
						global::bbu.AnchorInfo filter = source.GetArrayFormula();
						first = (filter.IsBottom() ? 0 : 1) | (filter.IsPercent() ? 2 : 0);
						second = filter.GetRank();
						break;
					}
				case ItemKind.NotContainsText:
					first = 1;
					break;
				case ItemKind.BeginsWith:
					first = 2;
					break;
				case ItemKind.EndsWith:
					first = 3;
					break;
				case ItemKind.TimePeriod:
					first = (int)source.GetChartKind();
					break;
				case ItemKind.AboveAverage:
					first = source.GetCellFormat().Level;
					break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)first), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)second), 0, payload, offset + 2, 2);
			return offset + 16;
		}

		/// <summary>
		/// The formula of a formula or cell-value rule: the entry's raw tokens when it has them,
		/// else the rule's encoded formula.
		/// </summary>
		private static byte[] RuleFormula(CellEntry entry)
		{
			if (entry.RawData != null)
				return Tokens(entry.RawData);
			entry.Source.EnsureEncoded();
			return Tokens(entry.Source.GetFormulaBytes());
		}

		/// <summary>
		/// Stored token arrays carry a two-byte length in front, which the record leaves out.
		/// </summary>
		private static byte[] Tokens(byte[] data)
		{
			if (data == null || data.Length < 2)
				return new byte[0];
			byte[] tokens = new byte[data.Length - 2];
			Array.Copy(data, 2, tokens, 0, tokens.Length);
			return tokens;
		}

		private static void WriteBounds(global::Clipping.ClipRegion region, byte[] payload, int offset)
		{
			int firstRow = 0xFFFF;
			int firstColumn = 0xFF;
			int lastRow = 0;
			int lastColumn = 0;
			for (int i = 0; region != null && i < region.RectCount(); i++)
			{
				global::Geometry3.Extent area = region.GetRect(i);
				firstRow = Math.Min(firstRow, area.RowStart);
				firstColumn = Math.Min(firstColumn, area.ColumnStart);
				lastRow = Math.Max(lastRow, area.RowEnd);
				lastColumn = Math.Max(lastColumn, area.ColumnEnd);
			}
			Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, payload, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, payload, offset + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, payload, offset + 6, 2);
		}

		/// <summary>
		/// Colour scale: two or three points, each a value object with its place on the scale (0,
		/// 0.5, 1), then the same places with their colours; clamped, applied to the background.
		/// </summary>
		private static byte[] ColorScaleData(global::App.Spreadsheet2.CellValue source)
		{
			global::App.Charting.Styles.SeriesFormat scale = source.GetDataBinding();
			System.Collections.ArrayList cells = new System.Collections.ArrayList();
			System.Collections.ArrayList colors = new System.Collections.ArrayList();
			cells.Add(scale.primaryCell);
			colors.Add(scale.GetLowStore());
			if (scale.percentCell != null)
			{
				cells.Add(scale.percentCell);
				colors.Add(scale.GetMidStore());
			}
			cells.Add(scale.sourceCell);
			colors.Add(scale.GetHighStore());
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(data);
			writer.Write((ushort)0);
			writer.Write((byte)0);
			writer.Write((byte)cells.Count);
			writer.Write((byte)cells.Count);
			writer.Write((byte)3);
			for (int i = 0; i < cells.Count; i++)
			{
				WriteValueObject(writer, (global::App.Charting.Data.CellData)cells[i]);
				writer.Write((double)i / (cells.Count - 1));
			}
			for (int i = 0; i < colors.Count; i++)
			{
				writer.Write((double)i / (colors.Count - 1));
				WriteColor(writer, (global::Fills.ColorChoice)colors[i]);
			}
			writer.Flush();
			return data.ToArray();
		}

		/// <summary>
		/// Data bar: show-value flag, shortest and longest bar in percent, the bar colour and the
		/// value objects of its minimum and maximum.
		/// </summary>
		private static byte[] DataBarData(global::App.Spreadsheet2.CellValue source)
		{
			global::awh.BarSettings bar = source.GetChartData();
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(data);
			writer.Write((ushort)0);
			writer.Write((byte)0);
			writer.Write((byte)(bar.IsValueShown() ? 2 : 0));
			writer.Write((byte)bar.GetMinLength());
			writer.Write((byte)bar.GetMaxLength());
			WriteColor(writer, bar.GetFillColor());
			WriteValueObject(writer, bar.Minimum);
			WriteValueObject(writer, bar.Maximum);
			writer.Flush();
			return data.ToArray();
		}

		/// <summary>
		/// Top/bottom rule: its size (4), then top and percent flags and the rank.
		/// </summary>
		private static byte[] FilterData(global::App.Spreadsheet2.CellValue source)
		{
			global::bbu.AnchorInfo filter = source.GetArrayFormula();
			byte[] data = new byte[6];
			data[0] = 4;
			data[3] = (byte)((filter.IsBottom() ? 0 : 1) | (filter.IsPercent() ? 2 : 0));
			Array.Copy(BitConverter.GetBytes((ushort)filter.GetRank()), 0, data, 4, 2);
			return data;
		}

		/// <summary>
		/// Icon set: the number of icons, the set, icon-only and reverse flags, then per icon its
		/// threshold value object, whether the threshold is included, and four unused bytes.
		/// </summary>
		private static byte[] IconSetData(global::App.Spreadsheet2.CellValue source)
		{
			global::cfn.EntryList2 icons = source.GetValidations();
			global::ti.ThresholdList entries = icons.GetEntries();
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(data);
			writer.Write((ushort)0);
			writer.Write((byte)0);
			writer.Write((byte)entries.Count);
			writer.Write((byte)global::atu.Codec.EncodeScopeTarget(icons.GetKind()));
			writer.Write((byte)((icons.GetShowValue() ? 0 : 1) | (icons.IsReversed() ? 4 : 0)));
			for (int i = 0; i < entries.Count; i++)
			{
				global::App.Charting.Data.CellData threshold = entries.GetItem(i);
				WriteValueObject(writer, threshold);
				writer.Write((byte)(threshold.IsEnabled() ? 1 : 0));
				writer.Write(0);
			}
			writer.Flush();
			return data.ToArray();
		}

		/// <summary>
		/// A value object: its type (1 number, 2 minimum, 3 maximum, 4 percent, 5 percentile, 7
		/// formula; the automatic minimum and maximum are written as minimum and maximum), the
		/// formula tokens (formula type only) and, unless it is a minimum, maximum or formula, the
		/// number.
		/// </summary>
		private static void WriteValueObject(System.IO.BinaryWriter writer, global::App.Charting.Data.CellData cell)
		{
			int type = global::atu.Codec.EncodeValueObjectKind(cell.GetKind());
			switch (type)
			{
				case 6:
					type = 7;
					break;
				case 7:
					type = 2;
					break;
				case 8:
					type = 3;
					break;
			}
			byte[] formula = type == 7 ? global::yp.PageBreakRecord.Tokens(cell.GetBytes()) : new byte[0];
			writer.Write((byte)type);
			writer.Write((ushort)formula.Length);
			writer.Write(formula);
			if (type != 2 && type != 3 && formula.Length == 0)
				writer.Write(cell.GetNumber());
		}

		/// <summary>
		/// A colour: its kind (0 automatic, 1 palette, 2 RGB, 3 theme, 4 not set), the palette or
		/// theme index or the red, green and blue bytes, and a tint of 0.
		/// </summary>
		private static void WriteColor(System.IO.BinaryWriter writer, global::Fills.ColorChoice color)
		{
			int kind;
			int value = 0;
			switch (color == null ? global::ahc.ValueKind.None : color.ColorKind())
			{
				case global::ahc.ValueKind.Automatic:
					kind = 0;
					break;
				case global::ahc.ValueKind.Indexed:
					kind = 1;
					value = color.RgbValue();
					break;
				case global::ahc.ValueKind.Rgb:
					{
						kind = 2;
						int rgb = color.RgbValue();
						value = ((rgb >> 16) & 0xFF) | (rgb & 0xFF00) | ((rgb & 0xFF) << 16);
						break;
					}
				case global::ahc.ValueKind.Theme:
					kind = 3;
					value = color.RgbValue();
					break;
				default:
					kind = 4;
					break;
			}
			writer.Write(kind);
			writer.Write(value);
			writer.Write(0.0);
		}
	}
}
