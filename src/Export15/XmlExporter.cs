/*
 * Writes each region from sheet.EnsureCharts() into the shared XmlTextWriter. Each region gets its
 * own element, holding an optional compact range list and one element per item. An item element
 * carries an optional type label, one or two formulas with the leading equals sign trimmed, and a
 * style attribute. The three Build methods produce that attribute text from the cell's CellStyle,
 * depending on which format flags are set. Every element and attribute name comes from
 * FeatureFlags.atbh. The writer is left positioned after the last region element.
 */
using System;
using System.Text;
using System.Xml;
using App.Formatting2;
using App.StyleConversion;
using App.Formulas4;
using App.Spreadsheet2;
using atl;
using aui;
using Clipping;
using Config2;
using Converters2;
using Formatting3;
using Metadata7;
using mt;
using Spreadsheet3;

namespace Export15
{
	internal class XmlExporter
	{
		private XmlTextWriter writer;
		private Sheet sheet;
		private Workbook2 workbook;

		internal XmlExporter(XmlTextWriter writer, Sheet sheet, Workbook2 workbook)
		{
			this.writer = writer;
			this.sheet = sheet;
			this.workbook = workbook;
		}

		/// <summary>
		/// Writes nothing if EnsureCharts returns null. The collection is fetched again on each
		/// pass.
		/// </summary>
		internal void WriteRows()
		{
			if (sheet.EnsureCharts() == null)
				return;
			XmlTextWriter xmlWriter = writer;
			for (int index = 0; index < sheet.EnsureCharts().Count; index++)
			{
				ClipRegion region = sheet.EnsureCharts().GetEntry(index);
				xmlWriter.WriteStartElement(FeatureFlags.atbh(698630));
				// A region element is always opened and closed, so a region with neither rects nor
				// items is written empty.
				if (region.Rects != null || region.ItemCount() != 0)
				{
					if (region.Rects != null)
					{
						string value = EnumTextMapper.FormatRangeListCompact(region.Rects, 0, region.Rects.Count);
						xmlWriter.WriteElementString(FeatureFlags.atbh(698680), value);
					}
					// Without rects the bounds default to {0, 0}. The two values are passed to
					// WriteCell.
					int[] bounds = region.Rects != null ? region.GetBounds() : new int[2];
					int firstRow = bounds[0];
					int firstColumn = bounds[1];
					for (int item = 0; item < region.ItemCount(); item++)
					{
						CellValue cell = region.GetItem(item);
						WriteCell(xmlWriter, cell, firstRow, firstColumn);
					}
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the label only when the rule kind is 0 and the value kind is not 6. The second
		/// formula is written only for value kinds 0 and 7, so in those cases GetPageData must
		/// return at least two entries.
		/// </summary>
		internal void WriteCell(XmlTextWriter xmlWriter, CellValue cell, int firstRow, int firstColumn)
		{
			xmlWriter.WriteStartElement(FeatureFlags.atbh(698698));
			string label;
			if ((int) cell.GetRuleKind() == 0 && cell.ValueKind != (DataType) 6)
			{
				label = Converters4.ToDisplayLabel(cell.ValueKind);
				xmlWriter.WriteElementString(FeatureFlags.atbh(698724), label);
			}
			xmlWriter.WriteStartElement(FeatureFlags.atbh(698750));
			string[] formulas = FormulaTools.GetPageData(cell);
			string text = formulas[0];
			xmlWriter.WriteString(EnumTextMapper.TrimLeadingEquals(text));
			xmlWriter.WriteEndElement();
			if ((int) cell.ValueKind == 0 || cell.ValueKind == (DataType) 7)
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(698770));
				text = formulas[1];
				xmlWriter.WriteString(EnumTextMapper.TrimLeadingEquals(text));
				xmlWriter.WriteEndElement();
			}
			// The style text is written as an attribute of its own empty child element, inside the
			// cell element.
			string styleText = BuildCellValue(cell);
			xmlWriter.WriteStartElement(FeatureFlags.atbh(698790));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(698810), styleText);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Joins the lead, format and footer texts, any of which may be empty. If the result ends
		/// with the atbh(698824) text, one trailing character is removed.
		/// </summary>
		internal string BuildCellValue(CellValue cell)
		{
			CellStyle style = cell.GetTokens();
			string lead = BuildLeadText(style);
			string format = BuildFormatText(style);
			string footer = BuildFooterText(style);
			string text = lead + format + footer;
			if (text.EndsWith(FeatureFlags.atbh(698824)))
				text = text.Substring(0, text.Length - 1);
			return text;
		}

		/// <summary>
		/// Returns an empty string unless flag 11 is set. After that, flag 16 adds either the
		/// automatic-colour text or a hex colour between two fixed pieces. Flag 17 adds a bold or
		/// not-bold piece, flag 19 adds the described number format, and flag 20 adds a
		/// default-wrap or other-wrap piece.
		/// </summary>
		internal string BuildLeadText(CellStyle style)
		{
			if (!style.IsAttributeSet((FormatFlag) 11))
				return "";
			CellFormat format = style.Properties();
			StringBuilder builder = new StringBuilder(100);
			if (style.IsAttributeSet((FormatFlag) 16))
			{
				if (format.Appearance.IsAutomatic())
					builder.Append(FeatureFlags.atbh(698830));
				else
					builder.Append(FeatureFlags.atbh(698868) + EnumTextMapper.FormatHexColor(format.GetColor()) + FeatureFlags.atbh(698886));
			}
			// Unlike the other pieces, italic is checked on the format itself, without a flag
			// test.
			if (format.IsItalic())
				builder.Append(FeatureFlags.atbh(698892));
			if (style.IsAttributeSet((FormatFlag) 17))
			{
				if (format.IsBold())
					builder.Append(FeatureFlags.atbh(698932));
				else
					builder.Append(FeatureFlags.atbh(698968));
			}
			if (style.IsAttributeSet((FormatFlag) 19))
			{
				string mode = Converters4.DescribeMode(format.GetNumberFormat());
				builder.Append(FeatureFlags.atbh(699004) + mode + FeatureFlags.atbh(699050));
			}
			if (style.IsAttributeSet((FormatFlag) 20))
			{
				if (format.IsDefaultWrap())
					builder.Append(FeatureFlags.atbh(699056));
				else
					builder.Append(FeatureFlags.atbh(699110));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns an empty string unless flag 1 is set. With borders, it appends four slot
		/// descriptions in edge order 4, 2, 8, 1, each between its own fixed prefix and suffix.
		/// Without borders, it appends a single fixed piece.
		/// </summary>
		internal string BuildFormatText(CellStyle style)
		{
			if (!style.IsAttributeSet((FormatFlag) 1))
				return "";
			StringBuilder stringBuilder = new StringBuilder(100);
			if (style.HasBorders())
			{
				stringBuilder.Append(FeatureFlags.atbh(699160) + Converters4.DescribeSlot(style, (BorderEdge) 4) + FeatureFlags.atbh(699186));
				stringBuilder.Append(FeatureFlags.atbh(699192) + Converters4.DescribeSlot(style, (BorderEdge) 2) + FeatureFlags.atbh(699222));
				stringBuilder.Append(FeatureFlags.atbh(699228) + Converters4.DescribeSlot(style, (BorderEdge) 8) + FeatureFlags.atbh(699260));
				stringBuilder.Append(FeatureFlags.atbh(699266) + Converters4.DescribeSlot(style, (BorderEdge) 1) + FeatureFlags.atbh(699294));
			}
			else
			{
				stringBuilder.Append(FeatureFlags.atbh(699300));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Any one of flags 33, 34 or 35 is enough to get the Converters4 description.
		/// </summary>
		internal string BuildFooterText(CellStyle style)
		{
			if (!style.IsAttributeSet((FormatFlag) 33) && !style.IsAttributeSet((FormatFlag) 35) && !style.IsAttributeSet((FormatFlag) 34))
				return "";
			return Converters4.BuildDescription(style);
		}
	}
}
