/*
 * Three unrelated jobs share this source. RangePacketBuilder fills a packet payload with text
 * alignment, spacing and wrap flags, can append a drawing object's input-range bytes, and returns
 * position/font pairs covering the text. ItemIndexer reorders a workbook's named items by a
 * computed string key and maps old positions to new ones. TextLayoutHelper measures cells in a row
 * and column window on an off-screen Graphics, takes each row's tallest cell, converts that pixel
 * height with the page setup's GetDpi value and writes it back to the row. DrawLayout is the entry
 * point for that measuring path and owns the drawing surface.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using App.Formatting2;
using App.Records2;
using App.Sequencing;
using aya;
using FontManager = Fonts2.FontManager;
using bwf;
using bwq;
using cgd;
using Cells4;
using CellRuns;
using Config2;
using Evaluation2;
using Formatting3;
using Geometry3;
using Handles2;
using Layout9;
using lr;
using Network.Packets;
using PriorityOrdering;
using Rendering3;
using RenderOptions;
using ReportLayout;
using Runtime2;
using rv;
using rw;
using Shapes2;
using Sheets.Names;
using Spreadsheet.Collections;
using Spreadsheet.Columns;
using Spreadsheet3;
using Spreadsheet5;

namespace Packets3
{
	/// <summary>
	/// Builds a packet whose payload starts at 18 bytes and can grow once when a drawing object
	/// carries input-range bytes.
	/// </summary>
	internal class RangePacketBuilder : PacketBase
	{
		/// <summary>
		/// The payload starts as 18 zero bytes with byte 1 set to 2; BuildPacketRanges may replace
		/// the array and clears byte 1 for unwrapped text.
		/// </summary>
		internal RangePacketBuilder()
		{
			SetPacketId(438);
			SetPayloadLength(18);
			base.Payload = new byte[18];
			base.Payload[1] = 2;
		}

		/// <summary>
		/// Returns null when textLength is 0, after writing the length, a zero count and the font
		/// index into bytes 10 to 15. Otherwise it returns IndexPair values, with anou as a
		/// character position and anov as a font index, ending with a pair at textLength. It writes
		/// textLength to bytes 10 to 11 and eight times the pair count to bytes 12 to 13.
		/// </summary>
		internal ArrayList BuildPacketRanges(DrawingObject drawingObject, TextContent textContent, int fontIndex, ushort textLength)
		{
			bool flag = false;
			// The range block is written only when range bytes exist and the object is one of the
			// seven listed kinds; other kinds keep the plain 18-byte payload.
			if (drawingObject.GetInputRangeBytes() != null)
			{
				switch (drawingObject.GetKind())
				{
				case ItemKind.Line:
				case ItemKind.Rectangle:
				case ItemKind.Oval:
				case ItemKind.Arc:
				case ItemKind.TextBox:
				case ItemKind.Polygon:
				case ItemKind.AutoShape:
					flag = true;
					break;
				}
			}
			if (flag)
			{
				// The block is a 6-byte header plus the range bytes, rounded up to an even size.
				// For example, 9 range bytes give 15, padded to 16, and the payload grows from 18
				// to 34 bytes.
				int num = 6 + drawingObject.GetInputRangeBytes().Length;
				bool flag2;
				if (flag2 = num % 2 != 0)
				{
					num++;
				}
				SetPayloadLength((short)(GetPayloadLength() + num));
				// A new array replaces the old one, so byte 1 is set to 2 again.
				base.Payload = new byte[GetPayloadLength()];
				base.Payload[1] = 2;
				// Block layout: bytes 16 to 17 hold the padded block size, 18 to 19 the raw range
				// length, 20 to 23 a fixed constant, and the range bytes follow from 24.
				Array.Copy(BitConverter.GetBytes((ushort)num), 0, base.Payload, 16, 2);
				Array.Copy(BitConverter.GetBytes((ushort)drawingObject.GetInputRangeBytes().Length), 0, base.Payload, 18, 2);
				Array.Copy(BitConverter.GetBytes(174200844), 0, base.Payload, 20, 4);
				Array.Copy(drawingObject.GetInputRangeBytes(), 0, base.Payload, 24, drawingObject.GetInputRangeBytes().Length);
				if (flag2)
				{
					// When padding was added, the spare last byte gets the range's fourth byte
					// instead of staying zero.
					base.Payload[base.Payload.Length - 1] = drawingObject.GetInputRangeBytes()[3];
				}
			}
			// Horizontal alignment sets bits 1 to 3 of byte 0: Left and unknown values give 2,
			// Center 4, Right 6, Justify 8, Distributed 14.
			switch (textContent.GetHorizontalAlign())
			{
			case LineStyle.Center:
				base.Payload[0] |= 4;
				break;
			case LineStyle.Justify:
				base.Payload[0] |= 8;
				break;
			case LineStyle.Distributed:
				base.Payload[0] |= 14;
				break;
			case LineStyle.Left:
				base.Payload[0] |= 2;
				break;
			case LineStyle.Right:
				base.Payload[0] |= 6;
				break;
			default:
				base.Payload[0] |= 2;
				break;
			}
			// Vertical alignment sets bits 4 to 6 of byte 0: Top and unknown values give 16,
			// Center 32, Bottom 48, Justify 64, Distributed 112.
			switch (textContent.GetVerticalAlign())
			{
			case LineStyle.Bottom:
				base.Payload[0] |= 48;
				break;
			case LineStyle.Center:
				base.Payload[0] |= 32;
				break;
			case LineStyle.Distributed:
				base.Payload[0] |= 112;
				break;
			case LineStyle.Justify:
				base.Payload[0] |= 64;
				break;
			case LineStyle.Top:
				base.Payload[0] |= 16;
				break;
			default:
				base.Payload[0] |= 16;
				break;
			}
			// Only these three spacing values write byte 2; any other value leaves it as it was.
			switch (textContent.GetLineSpacing())
			{
			case ChannelKind.Clockwise:
				base.Payload[2] = 3;
				break;
			case ChannelKind.CounterClockwise:
				base.Payload[2] = 2;
				break;
			case ChannelKind.Stacked:
				base.Payload[2] = 1;
				break;
			}
			// Byte 1 holds 2 from the constructor or the resize, and it is cleared here for
			// unwrapped text.
			if (!textContent.GetIsWrapped())
			{
				base.Payload[1] = 0;
			}
			if (textLength == 0)
			{
				// For int arguments, only the first two bytes of the four that BitConverter
				// produces are copied.
				Array.Copy(BitConverter.GetBytes(textLength), 0, base.Payload, 10, 2);
				Array.Copy(BitConverter.GetBytes(0), 0, base.Payload, 12, 2);
				Array.Copy(BitConverter.GetBytes(fontIndex), 0, base.Payload, 14, 2);
				return null;
			}
			ArrayList arrayList = new ArrayList();
			IndexPair pair = default(IndexPair);
			// The runs are sorted in place, then walked while num2 holds the end of the text
			// already covered, computed as start plus GetEndIndex. Gaps before a run get a pair
			// with the default fontIndex. Example: textLength 10, runs (start 2, length 3, source
			// index 5) and (start 7, length 2, no style) produce (0,f), (2,5), (5,f), (7,f),
			// (9,f), (10,f). Six pairs write 48 to bytes 12 to 13.
			if (textContent.GetTextRuns() != null && textContent.GetTextRuns().Count != 0)
			{
				textContent.GetTextRuns().Sort(new PriorityComparer());
				int num2 = 0;
				IEnumerator enumerator = textContent.GetTextRuns().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ColumnInfo column = (ColumnInfo)enumerator.Current;
						// A run that starts inside covered text never contributes its own font. If
						// it reaches past num2, a default-font pair starts at num2 and coverage
						// extends to the run's end.
						if (column.GetStartIndex() < num2)
						{
							// A run that is fully covered is skipped, and num2 stays unchanged
							// because the continue bypasses the update below.
							if (column.GetStartIndex() + column.GetEndIndex() <= num2)
							{
								continue;
							}
							pair.anou = num2;
							pair.anov = fontIndex;
							arrayList.Add(pair);
						}
						else
						{
							if (column.GetStartIndex() > num2)
							{
								pair.anou = num2;
								pair.anov = fontIndex;
								arrayList.Add(pair);
							}
							pair.anou = column.GetStartIndex();
							if (column.PeekStyle() == null)
							{
								pair.anov = fontIndex;
							}
							else
							{
								pair.anov = column.GetStyle().GetSourceIndex();
							}
							arrayList.Add(pair);
						}
						num2 = column.GetStartIndex() + column.GetEndIndex();
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				// Text after the last run gets a default-font pair. The closing pair at textLength
				// then marks the end of the text.
				if (num2 < textLength)
				{
					pair.anou = num2;
					pair.anov = fontIndex;
					arrayList.Add(pair);
				}
				pair.anou = textLength;
				pair.anov = fontIndex;
				arrayList.Add(pair);
			}
			else
			{
				// Without runs, the whole text is a single default-font span, from 0 to
				// textLength.
				pair.anou = 0;
				pair.anov = fontIndex;
				arrayList.Add(pair);
				pair.anou = textLength;
				pair.anov = fontIndex;
				arrayList.Add(pair);
			}
			Array.Copy(BitConverter.GetBytes(textLength), 0, base.Payload, 10, 2);
			Array.Copy(BitConverter.GetBytes(arrayList.Count * 8), 0, base.Payload, 12, 2);
			return arrayList;
		}
	}
}
namespace Indexing3
{
	internal class ItemIndexer
	{
		/// <summary>
		/// Each item gets a key from its species name plus a fixed suffix: a global suffix when its
		/// position is 0, or a separator and the uppercased name of sheet position minus 1. The
		/// SortedList orders these keys with the default string comparer. The collection is then
		/// cleared and rebuilt in key order. The returned table maps each kept item's old index to
		/// its new index. Items with equal keys overwrite each other in the list, so only the last
		/// one survives and only its index is mapped.
		/// </summary>
		internal static Hashtable BuildItemIndexMap(Workbook2 workbook)
		{
			SortedList sortedList = new SortedList();
			Hashtable hashtable = new Hashtable();
			NamedItemCollection items = workbook.GetNamedItems();
			int num = items.Count;
			for (int i = 0; i < num; i++)
			{
				string text;
				PokemonRecord item = items.GetItemAt(i);
				if (item.GetPosition() == 0)
				{
					text = item.GetSpeciesName() + FeatureFlags.atbh(739460);
				}
				else
				{
					string text2 = workbook.GetSheet(item.GetPosition() - 1).Name().ToUpper();
					text = item.GetSpeciesName() + FeatureFlags.atbh(739466) + text2;
				}
				EntryHandle handle = new EntryHandle(item)
				{
					Position = i
				};
				sortedList[text] = handle;
			}
			items.ResetItems();
			int num2 = sortedList.Count - 1;
			for (int i = 0; i <= num2; i++)
			{
				EntryHandle handle2 = (EntryHandle)sortedList.GetByIndex(i);
				items.AppendItem(handle2.Source, false);
				hashtable[handle2.Position] = i;
			}
			return hashtable;
		}
	}
}
namespace Measurement
{
	using Graphics = System.Drawing.Graphics;

	internal class TextLayoutHelper
	{
		/// <summary>
		/// The caller owns both the 800 by 600 bitmap and the Graphics, and must dispose both.
		/// </summary>
		private static Graphics CreateMeasuringGraphics(out Bitmap bitmap)
		{
			bitmap = new Bitmap(800, 600);
			return Graphics.FromImage(bitmap);
		}

		/// <summary>
		/// The finally block disposes the Graphics before its bitmap, even when measuring throws.
		/// </summary>
		internal static void DrawLayout(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderFlags flags)
		{
			Bitmap bitmap;
			Graphics graphics = CreateMeasuringGraphics(out bitmap);
			try
			{
				MeasureRowHeights(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, flags);
			}
			finally
			{
				graphics.Dispose();
				bitmap.Dispose();
			}
		}

		/// <summary>
		/// Each '/' becomes 'W'. Each space is kept, and is preceded by an extra space when the
		/// prior source character is '%' or '&amp;', or by a repeat of that character when it is
		/// 'd', 'l' or 'r'. Example: "d x/y" becomes "dd xWy". A leading space is copied once.
		/// </summary>
		internal static string TransformSpaces(string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			char[] array = text.ToCharArray();
			int num = array.Length - 1;
			for (int i = 0; i <= num; i++)
			{
				if (array[i] != ' ')
				{
					switch (array[i])
					{
					default:
						stringBuilder.Append(array[i]);
						break;
					case '/':
						stringBuilder.Append('W');
						break;
					}
				}
				else
				{
					if (i != 0)
					{
						char c = array[i - 1];
						if (c == '%' || c == '&')
						{
							stringBuilder.Append(array[i]);
						}
						else if ('d' == c || 'l' == c || 'r' == c)
						{
							stringBuilder.Append(array[i - 1]);
						}
					}
					stringBuilder.Append(array[i]);
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Fonts are resolved for the runs first, and each run's name is then mapped to a family
		/// name. Layout uses the given width with a 600 height limit, and the engine's asgl value
		/// is scaled by 96/72 and truncated.
		/// </summary>
		private static int MeasureRichTextHeight(Cell cell, CellStyle style, ArrayList runs, int width, int resolution)
		{
			ReportPageRenderer.ResolveFonts(runs, cell.GetSheet().GetPageSetup().GetWorkbook(), FeatureFlags.atbh(739472));
			foreach (EntryItem entry in runs)
			{
				entry.pqh.SetFontName(FontManager.ResolveFamilyName(entry.pqh.GetFontName()));
			}
			LayoutContext context = new LayoutContext(cell.GetRow(), cell.GetColumn());
			context.SetCell(cell);
			context.SetStyle(style);
			LayoutEngine engine = new LayoutEngine(runs, context, width, 600f, new double[2] { 1.0, 1.0 }, false);
			return (int)(engine.asgl * 96f / 72f);
		}

		/// <summary>
		/// Returns 0 for null or empty text. Unwrapped text at rotation 0 or 255 uses the
		/// single-line height. Otherwise the text is measured with GDI+ in a 600-high box, and the
		/// bounds height is scaled by 1.1, rounded, and raised by one for 20-point fonts or heights
		/// over 100.
		/// </summary>
		private static int MeasureTextHeight(Graphics graphics, CellStyle style, string text, float width, int padding, bool isText)
		{
			if (text == null || text == "")
			{
				return 0;
			}
			if (!style.WrapText() && (style.RotationAngle() == 0 || style.RotationAngle() == 255))
			{
				int result = MeasureLineHeight(graphics, style.Properties());
				return result;
			}
			CellFormat format = style.Properties();
			// A trailing newline gets a fixed string appended, so that the empty last line is
			// measured.
			if (text[text.Length - 1] == '\n')
			{
				text += FeatureFlags.atbh(739486);
			}
			int num = format.GetFontSizeRounded();
			FontStyle fontStyle = FontStyle.Regular;
			if (format.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (format.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (format.IsDefaultWrap())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if ((int)format.GetNumberFormat() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			if (isText && format.GetFontName() == FeatureFlags.atbh(739492))
			{
				text = TransformSpaces(text);
			}
			using (Font font = new Font(format.GetFontName(), num, fontStyle))
			{
				CharacterRange[] array = new CharacterRange[1]
				{
					new CharacterRange(0, text.Length)
				};
				float left = 0f;
				float top = 0f;
				float maxHeight = 600f;
				// Unwrapped text gets a 600 width. Wrapped widths lose 2 pixels, or 1 for left or
				// right alignment when narrower than 100; other alignments below 100 keep the full
				// width.
				if (!style.WrapText())
				{
					width = 600f;
				}
				else if (width < 100f)
				{
					switch (style.HorizontalAlignment())
					{
					case LineStyle.Left:
					case LineStyle.Right:
						width -= 1f;
						break;
					}
				}
				else
				{
					width -= 2f;
				}
				RectangleF rectangleF = new RectangleF(left, top, width, maxHeight);
				StringFormat stringFormat = new StringFormat();
				stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				stringFormat.Trimming = StringTrimming.None;
				stringFormat.SetMeasurableCharacterRanges(array);
				RectangleF bounds = graphics.MeasureCharacterRanges(text, font, rectangleF, stringFormat)[0].GetBounds(graphics);
				int num2 = (int)(bounds.Height * 1.1 + 0.5);
				if (format.GetFontSizeRounded() >= 20 || num2 > 100)
				{
					num2++;
				}
				// For wrapped fonts below size 10, the line count is worked out from the font
				// height and remeasured. Example: a bounds height of 31 with a font height of 11
				// gives ceil(2.82) = 3 lines. Above 100 the count is floor plus one, and one line
				// falls back to the single-line height.
				if (style.WrapText())
				{
					if (num >= 10)
					{
						return num2;
					}
					int num3 = MeasureFontHeight(graphics, format);
					float height = bounds.Height;
					if (height > 100f)
					{
						height += 1f;
					}
					int num4 = (int)Math.Ceiling((double)height / num3);
					if (height > 100f)
					{
						num4 = (int)((double)height / num3) + 1;
					}
					if (num4 == 1)
					{
						return MeasureLineHeight(graphics, format);
					}
					StringBuilder stringBuilder = new StringBuilder();
					int num5 = num4;
					for (int i = 1; i <= num5; i++)
					{
						stringBuilder.Append(FeatureFlags.atbh(739526));
					}
					return MeasureLinesHeight(graphics, style, stringBuilder.ToString(), width);
				}
				// Rotated text uses the negative and positive angle alike. At 90 degrees the
				// height is the text width plus padding. Other angles combine width and line
				// height by sine and cosine; for example at 45 degrees, a width of 110 and a line
				// of 15 give 77.78 + 10.61 + 6.5, truncated to 94.
				int num6 = Math.Abs(style.RotationAngle());
				if (num6 == 90)
				{
					return (int)(bounds.Width + 0.5) + padding;
				}
				int num7 = (int)(bounds.Width + 0.5) + padding;
				int num8 = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
				return (int)(num7 * Math.Sin(Math.PI * num6 / 180.0) + num8 * Math.Cos(Math.PI * num6 / 180.0) + 6.5);
			}
		}

		/// <summary>
		/// Fonts below size 10 are enlarged by 10 percent, rounded and capped at 10, unless the
		/// name equals one fixed value. For example, 8 becomes 9 and 9 becomes 10. The font style
		/// stays regular, and trailing spaces are not measured.
		/// </summary>
		private static int MeasureLinesHeight(Graphics graphics, CellStyle style, string text, float width)
		{
			if (text == "")
			{
				return 0;
			}
			int num = style.Properties().GetFontSizeRounded();
			string fontName = style.Properties().GetFontName();
			if (fontName == null || fontName != FeatureFlags.atbh(739534))
			{
				if (num < 10)
				{
					num = (int)(num * 1.1 + 0.5);
					if (num > 10)
					{
						num = 10;
					}
				}
			}
			using (Font font = new Font(style.Properties().GetFontName(), num))
			{
				CharacterRange[] characterRanges = new CharacterRange[1]
				{
					new CharacterRange(0, text.Length)
				};
				float left = 0f;
				float top = 0f;
				float maxHeight = 600f;
				if (!style.WrapText())
				{
					width = 600f;
				}
				RectangleF rect = new RectangleF(left, top, width, maxHeight);
				StringFormat stringFormat = new StringFormat();
				stringFormat.SetMeasurableCharacterRanges(characterRanges);
				Region[] source = new Region[1] { graphics.MeasureCharacterRanges(text, font, rect, stringFormat)[0] };
				RectangleF bounds = source[0].GetBounds(graphics);
				int result = (int)(bounds.Height * 1.1 + 0.5);
				return result;
			}
		}

		/// <summary>
		/// The height is the font's line height times 1.1, rounded. It gains one for sizes of 20
		/// and up, results over 100, or bold 12. It then gains two at size 8 or one below 10.
		/// Example: GetHeight 12.3 at size 8 gives 14, then 16.
		/// </summary>
		private static int MeasureLineHeight(Graphics graphics, CellFormat format)
		{
			int num = format.GetFontSizeRounded();
			FontStyle fontStyle = FontStyle.Regular;
			if (format.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (format.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (format.IsDefaultWrap())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if ((int)format.GetNumberFormat() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			string family = format.GetFontName();
			using (Font font = new Font(family, num, fontStyle))
			{
				float height = font.GetHeight(graphics);
				int num2 = (int)(height * 1.1 + 0.5);
				if (format.GetFontSizeRounded() >= 20 || num2 > 100 || (format.GetFontSizeRounded() == 12 && format.IsBold()))
				{
					num2++;
				}
				int num3 = format.GetFontSizeRounded();
				if (num3 == 8)
				{
					num2 += 2;
				}
				else if (format.GetFontSizeRounded() < 10)
				{
					num2++;
				}
				return num2;
			}
		}

		/// <summary>
		/// Unlike MeasureLineHeight, this is the unscaled line height rounded up, and
		/// MeasureTextHeight uses it as the per-line divisor.
		/// </summary>
		private static int MeasureFontHeight(Graphics graphics, CellFormat format)
		{
			int num = format.GetFontSizeRounded();
			FontStyle fontStyle = FontStyle.Regular;
			if (format.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (format.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (format.IsDefaultWrap())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if ((int)format.GetNumberFormat() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			string family = format.GetFontName();
			using (Font font = new Font(family, num, fontStyle))
			{
				float height = font.GetHeight(graphics);
				return (int)Math.Ceiling(height);
			}
		}

		/// <summary>
		/// Linear scan that returns the first merged region containing the cell, or a default
		/// Extent with false.
		/// </summary>
		private static bool FindMergedRegion(Worksheet2 sheet, int row, int column, out Extent region)
		{
			int num = sheet.GetMergedRegions().Count - 1;
			for (int i = 0; i <= num; i++)
			{
				Extent extent = sheet.GetMergedRegions().GetRegion(i);
				if (extent.RowStart <= row && extent.RowEnd >= row && extent.ColumnStart <= column && extent.ColumnEnd >= column)
				{
					region = extent;
					return true;
				}
			}
			region = default(Extent);
			return false;
		}

		/// <summary>
		/// Checks only the regions indexed for this row, returning the first column match boxed, or
		/// null when the row has no entry or no match.
		/// </summary>
		private static object FindMergedRegionInRow(Worksheet2 sheet, Hashtable rowIndex, int key, int column)
		{
			object obj = rowIndex[key];
			if (obj == null)
			{
				return null;
			}
			IntStack stack = (IntStack)obj;
			int num = stack.Size() - 1;
			for (int i = 0; i <= num; i++)
			{
				Extent extent = sheet.GetMergedRegions().GetRegion(stack.ItemAt(i));
				if (extent.ColumnStart <= column && extent.ColumnEnd >= column)
				{
					return extent;
				}
			}
			return null;
		}

		/// <summary>
		/// Maps each row in the window to an IntStack of indices of merged regions covering it,
		/// skipping regions outside the rows.
		/// </summary>
		private static Hashtable BuildRowIndex(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			Hashtable hashtable = new Hashtable();
			int num = sheet.GetMergedRegions().Count - 1;
			for (int i = 0; i <= num; i++)
			{
				Extent extent = sheet.GetMergedRegions().GetRegion(i);
				if (extent.RowStart > lastRow || extent.RowEnd < firstRow)
				{
					continue;
				}
				for (int row = extent.RowStart; row <= extent.RowEnd; row++)
				{
					if (row < firstRow)
					{
						continue;
					}
					if (row > lastRow)
					{
						break;
					}
					object obj = hashtable[row];
					if (obj == null)
					{
						obj = new IntStack(4);
						hashtable[row] = obj;
					}
					((IntStack)obj).Push(i);
				}
			}
			return hashtable;
		}

		/// <summary>
		/// num is the padding passed for rotated text. hashtable caches column widths, and
		/// hashtable2 caches heights by style index, seeded for keys -1 and 15 with the default
		/// font's line height. num3 is one indent step.
		/// </summary>
		private static void MeasureRowHeights(Graphics graphics, Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderFlags flags)
		{
			int num = sheet.GetPageSetup().CellPadding() + sheet.GetPageSetup().GetCharWidth() + 2;
			sheet.GetPageSetup().GetDefaultStyle();
			Hashtable hashtable = new Hashtable();
			Hashtable hashtable2 = new Hashtable();
			int num2 = MeasureLineHeight(graphics, sheet.GetPageSetup().GetDefaultFont());
			hashtable2.Add(-1, num2);
			hashtable2.Add(15, num2);
			int num3 = DrawingHelpers.MeasureTextWidth(FeatureFlags.atbh(739580), sheet.GetPageSetup().GetDefaultFont(), 1.0);
			RunCollection rows = sheet.CellStore();
			Sheet sheetInfo = sheet.Sheet();
			Extent grouping = default(Extent);
			bool hasGrouping = false;
			if (sheetInfo.GroupingCount() != 0)
			{
				hasGrouping = true;
				grouping = sheetInfo.EnsureGrouping().GetAddress();
			}
			Hashtable hashtable3 = null;
			// The row index is built only for more than 1024 merged regions; smaller sheets scan
			// every region for each cell.
			if (sheet.GetMergedRegions().Count > 1024)
			{
				hashtable3 = BuildRowIndex(sheet, firstRow, lastRow, firstColumn, lastColumn);
			}
			int num4 = rows.Count - 1;
			for (int i = 0; i <= num4; i++)
			{
				EventList row = rows.RunAt(i);
				if (row.trackIndex < firstRow || row.trackIndex > lastRow)
				{
					continue;
				}
				if (hashtable3 != null)
				{
					// Drops the index entry keyed by the preceding row number, shrinking the table
					// as the walk advances.
					hashtable3.Remove(row.trackIndex - 1);
				}
				if (row.IsDisabled() && flags.WrapText)
				{
					continue;
				}
				if (flags.ShowHeaders && !row.IsEnabled())
				{
					continue;
				}
				int num5 = num2;
				if (row.IsDisabled() && hasGrouping && row.trackIndex >= grouping.RowStart && row.trackIndex <= grouping.RowEnd)
				{
					continue;
				}
				// A row style's height is cached only when that style does not wrap, so wrapping
				// styles are measured again on every row that uses them.
				if (row.HasReference())
				{
					int num6 = row.Channel();
					if (hashtable2[num6] != null)
					{
						num5 = (int)hashtable2[num6];
					}
					else
					{
						CellStyle rowStyle = sheet.GetPageSetup().Styles().GetStyle(num6);
						num5 = MeasureLineHeight(graphics, row.GetReference().Properties());
						if (!rowStyle.WrapText())
						{
							hashtable2[num6] = num5;
						}
					}
				}
				int num7 = 0;
				ArrayList arrayList = row.GetEvents();
				int num8 = arrayList.Count - 1;
				for (int j = 0; j <= num8; j++)
				{
					Cell cell = (Cell)arrayList[j];
					if (cell.GetColumn() < firstColumn)
					{
						continue;
					}
					if (cell.GetColumn() > lastColumn)
					{
						break;
					}
					bool merged = false;
					Extent region;
					if (hashtable3 == null)
					{
						merged = FindMergedRegion(sheet, cell.GetRow(), cell.GetColumn(), out region);
					}
					else
					{
						object found = FindMergedRegionInRow(sheet, hashtable3, cell.GetRow(), cell.GetColumn());
						if (found != null)
						{
							region = (Extent)found;
							merged = true;
						}
						else
						{
							region = default(Extent);
						}
					}
					// Merged cells are skipped, except the top-left cell of a single-row region
					// when ShowGridLines is set.
					if (merged && !(region.RowStart == region.RowEnd && flags.ShowGridLines && cell.GetRow() == region.RowStart && cell.GetColumn() == region.ColumnStart))
					{
						continue;
					}
					int styleIndex = cell.ComputeStyleIndex();
					cell.IsRichText();
					CellStyle cellStyle = sheet.GetPageSetup().Styles().GetStyle(styleIndex);
					// Text that wraps or rotates is measured against its available width. Other
					// cells reuse a cached height per style, or measure once with unlimited width
					// and cache the result.
					if (cell.GetValueKind() == CellKind.Text && (cellStyle.WrapText() || cellStyle.RotationAngle() != 0))
					{
						string text = cell.GetFormattedText();
						if (text == null || text == "")
						{
							continue;
						}
						object widthValue = hashtable[cell.GetColumn()];
						if (widthValue == null)
						{
							widthValue = sheet.GetCellWidthInPixels(cell.GetColumn());
							hashtable[cell.GetColumn()] = widthValue;
						}
						int width = (int)widthValue;
						// A merged cell's width adds the inner widths of the region's remaining
						// columns.
						if (merged)
						{
							for (int k = region.ColumnStart + 1; k <= region.ColumnEnd; k++)
							{
								widthValue = hashtable[k];
								if (widthValue == null)
								{
									widthValue = sheet.GetColumnInnerWidthPixels(k);
									hashtable[k] = widthValue;
								}
								width += (int)widthValue;
							}
						}
						// Center-across-selection widens the cell over immediately following blank
						// cells with the same alignment, stopping at the first gap or mismatch.
						if (cellStyle.HorizontalAlignment() == LineStyle.CenterAcrossSelection)
						{
							int column = cell.GetColumn();
							for (int k = j + 1; k < arrayList.Count; k++)
							{
								Cell next = (Cell)arrayList[k];
								if (column + 1 != next.GetColumn() || next.GetValueKind() != CellKind.Blank || next.CreateStyle().HorizontalAlignment() != LineStyle.CenterAcrossSelection)
								{
									break;
								}
								object nextWidth = hashtable[next.GetColumn()];
								if (nextWidth == null)
								{
									nextWidth = sheet.GetCellWidthInPixels(next.GetColumn());
									hashtable[next.GetColumn()] = nextWidth;
								}
								width += (int)nextWidth;
								column = next.GetColumn();
							}
						}
						// The indent is removed only when some width remains after it.
						if (cellStyle.IndentLevel() != 0)
						{
							int indent = num3 * cellStyle.IndentLevel();
							if (width > indent)
							{
								width -= indent;
							}
						}
						if (cellStyle.RotationAngle() == 0)
						{
							num7 = MeasureRichTextHeight(cell, cellStyle, cell.GetTextRuns(), width, sheet.GetPageSetup().GetDpi());
						}
						else
						{
							num7 = MeasureTextHeight(graphics, cellStyle, text, width, num, cell.GetValueKind() == CellKind.Text);
						}
					}
					else if (hashtable2[styleIndex] != null)
					{
						num7 = (int)hashtable2[styleIndex];
					}
					else
					{
						num7 = MeasureRichTextHeight(cell, cellStyle, cell.GetTextRuns(), int.MaxValue, sheet.GetPageSetup().GetDpi());
						hashtable2[styleIndex] = num7;
					}
					if (num7 > num5)
					{
						num5 = num7;
					}
				}
				// The pixel height is scaled by 1440 over the GetDpi value and capped at 8190.
				// Example: 20 pixels at 96 give 300.
				int height = (int)(num5 * 72 * 20f / sheet.GetPageSetup().GetDpi() + 0.5);
				if (height > 8190)
				{
					height = 8190;
				}
				row.Duration((ushort)height);
				if (flags.printing && !flags.ShowGridLines)
				{
					row.SetEnabled(true);
				}
				else
				{
					row.SetEnabled(false);
				}
			}
		}
	}
}
