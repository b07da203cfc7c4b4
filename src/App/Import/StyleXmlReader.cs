/*
 * Reads one XML element into a new clip region on the sheet's chart collection. Each child either
 * holds a comma-separated range list, whose parsed extents join the region's rectangles, or a
 * cell-format block that ReadCellFormat turns into an item on the region. A cell-format block's
 * two values pass through FormulaTools.ConvertR1C1ToA1, using the region's first two bound values
 * as the base. Its optional format attribute is a semicolon-separated list of name:value pairs
 * that ApplyProperty dispatches to setters on the item's style. Colors go through ParseColorName,
 * and each setter leaves the style alone when that gives an empty color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Xml;
using Config2;
using Formatting3;
using Clipping;
using Spreadsheet3;
using Converters2;
using Drawing;
using App.StyleConversion;
using App.Formulas4;
using App.Spreadsheet2;


namespace App.Import
{
    class StyleXmlReader
	{
        Sheet sheet;

		internal StyleXmlReader(Sheet root)
		{
            sheet = root;
		}

		/// <summary>
		/// Expects the reader on the start tag and leaves it past the matching end tag; a
		/// self-closing element adds no region.
		/// </summary>
		internal void ReadStyle(XmlTextReader reader)
		{
			if (reader.IsEmptyElement) {
				reader.Skip();
				return;
			}
            
            // The region is created before any child is read, so a non-empty element with no
            // recognised child still adds one.
            int cutoffIndex = sheet.EnsureCharts().AddEntry();
            ClipRegion region = sheet.EnsureCharts().GetEntry(cutoffIndex);

			reader.Read();
            // MoveToContent passes over whitespace and comments, and the loop ends at this
            // element's own end tag; non-element nodes are skipped, and ReadElementString already
            // moves past what it reads.
            while (reader.MoveToContent() != XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
				else if (reader.LocalName == FeatureFlags.atbh(314456)) {
					// A null or empty list adds no rectangles; a list such as "R1C1:R2C2,R5" adds
					// two extents.
					string mask = reader.ReadElementString();
					ArrayList cutoffs = new ArrayList();
					if ((mask != null) && (mask.Length > 0))
						Converters4.SplitRangeList(mask, cutoffs);
					region.Rects.AddRange(cutoffs);
				} else if (reader.LocalName == FeatureFlags.atbh(314470)) 
					ReadCellFormat(reader, region);
				else
					reader.Skip();
			}
			reader.ReadEndElement();
		}

        /// <summary>
        /// Same reader contract as ReadStyle; a self-closing element adds no item.
        /// </summary>
        internal void ReadCellFormat(XmlTextReader reader, ClipRegion region)
        {
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }
            
            // The first two bound values are the base row and column for the conversions below,
            // read as the region stands when this element is reached.
            int[] bounds = region.GetBounds();
            int startRow = bounds[0];
            int startColumn = bounds[1];

            string qualifier = null;
            string firstValue = null;
            string secondValue = null;
            string format = null;

            reader.Read();
            while (reader.MoveToContent() != XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(314492))
                    qualifier = reader.ReadElementString();
                else if (reader.LocalName == FeatureFlags.atbh(314514)) {
                    firstValue = reader.ReadElementString();
                    firstValue = EnumTextMapper.TrimLeadingEquals(firstValue);
                    firstValue = FormulaTools.ConvertR1C1ToA1(firstValue, startRow, startColumn);
                } else if (reader.LocalName == FeatureFlags.atbh(314530)) {
                    secondValue = reader.ReadElementString();
                    secondValue = EnumTextMapper.TrimLeadingEquals(secondValue);
                    secondValue = FormulaTools.ConvertR1C1ToA1(secondValue, startRow, startColumn);
                } else if (reader.LocalName == FeatureFlags.atbh(314546)) {
                    // GetAttribute does not move the reader, so Skip is what leaves this child.
                    format = reader.GetAttribute(FeatureFlags.atbh(314562));
                    reader.Skip();
                } else
                    reader.Skip();
            }

            reader.ReadEndElement();

            // Without a qualifier the item becomes an Expression with DataType None, and each
            // non-empty value gets a leading "=", so "A1>5" becomes "=A1>5". With a qualifier the
            // item stays a Value, and ParseKind maps the qualifier, throwing FormulaException on
            // text it does not know.
            mt.DataType kind = mt.DataType.None;
            aem.ItemKind itemKind = aem.ItemKind.Value;
            if (qualifier == null) {
                itemKind = aem.ItemKind.Expression;
                if ((firstValue != null) && (firstValue.Length > 0) && (firstValue[0] != '='))
                    firstValue = "=" + firstValue;
                if ((secondValue != null) && (secondValue.Length > 0) && (secondValue[0] != '='))
                    secondValue = "=" + secondValue;
            } else
                kind = Converters4.ParseKind(qualifier);
            
            int index = region.AddItem(itemKind, kind, firstValue, secondValue);
            if (format != null)
                ApplyFormatString(format, region.GetItem(index));
		}

        /// <summary>
        /// Entries are split on ';', trimmed, and skipped when empty. An entry with no ':' is
        /// ignored, and with extra colons only the first two pieces count, so "n:v:x" applies v to
        /// n. Name and value must both be non-empty after trimming.
        /// </summary>
        private void ApplyFormatString(string format, CellValue cell)
        {
            CellStyle style = cell.GetTokens();
            string[] entries = format.Split(new char[] {';'});
            foreach (string entry in entries) {
                string item = entry.Trim();
                if (item.Length == 0)
                    continue;
                string[] pair = item.Split(new char[] {':'});
                if (pair.Length >= 2) {
                    string name = pair[0].Trim();
                    string value = pair[1].Trim();
                    if ((name.Length != 0) && (value.Length != 0))
                        ApplyProperty(style, name, value);
                }
            }
        }

        /// <summary>
        /// Text starting with a fixed prefix is read as hexadecimal after its first character is
        /// dropped; other text is looked up with Color.FromName. FromName gives all four components
        /// zero for an unknown name, so that result becomes Color.Empty unless the lowercased text
        /// is one specific name. Parse failures are swallowed and also give Color.Empty.
        /// </summary>
        private Color ParseColorName(string str)
        {
            Color c = Color.Empty;
            try {
                if (str.StartsWith(FeatureFlags.atbh(314576)))
                    c = Converters4.ParseColor(str.Substring(1));
                else {
                    c = Color.FromName(str);
                    if ((c.A == 0) && (c.R == 0) && (c.G == 0) && (c.B == 0)
                        && (str.ToLower() != FeatureFlags.atbh(314582)))
                        c = Color.Empty;
                }
            } catch {
            }
            return c;
        }

		/// <summary>
		/// Names are matched exactly and case-sensitively; an unknown name changes nothing. Two
		/// different names both reach ApplyForeground, and one name applies the same border value
		/// to all four edges.
		/// </summary>
		private void ApplyProperty(CellStyle style, string name, string value)
		{
            if (name == FeatureFlags.atbh(314596)) {
                // One fixed value marks the font color opaque and sets the FontColor flag instead
                // of storing a color.
                if (value == FeatureFlags.atbh(314962)) {
                    style.Properties().Appearance.SetOpaque(true);
                    style.SetAttribute(aui.FormatFlag.FontColor);
                    return;
                }
                Color c = ParseColorName(value);
                if (ColorHelper.IsEmpty(c))
                    return;
                style.Properties().SetColor(c);
            } else if (name == FeatureFlags.atbh(314610)) {
                // Italic is only ever switched on here; any other value leaves it as it was.
                if (value != FeatureFlags.atbh(314986))
                    return;
                style.Properties().SetItalic(true);
            } else if (name == FeatureFlags.atbh(314634)) {
                // Int32.Parse throws on non-numeric text, and nothing in this class catches it, so
                // the exception propagates out of ReadStyle.
                style.Properties().SetFontWeight(Int32.Parse(value));
            } else if (name == FeatureFlags.atbh(314660)) {
                style.Properties().SetNumberFormat(Converters4.ParseMode(value));
            } else if (name == FeatureFlags.atbh(314704)) {
                // Only one fixed value turns default wrapping off; every other value turns it on.
                if (value == FeatureFlags.atbh(315002)) {
                    style.Properties().SetDefaultWrap(false);
                    return;
                }
                style.Properties().SetDefaultWrap(true);
            } else if (name == FeatureFlags.atbh(314742)) {
                ApplyBorder(style, atl.BorderEdge.Left, value);
            } else if (name == FeatureFlags.atbh(314766)) {
                ApplyBorder(style, atl.BorderEdge.Right, value);
            } else if (name == FeatureFlags.atbh(314794)) {
                ApplyBorder(style, atl.BorderEdge.Bottom, value);
            } else if (name == FeatureFlags.atbh(314824)) {
                ApplyBorder(style, atl.BorderEdge.Top, value);
            } else if (name == FeatureFlags.atbh(314850)) {
                ApplyBorder(style, atl.BorderEdge.Left, value);
                ApplyBorder(style, atl.BorderEdge.Right, value);
                ApplyBorder(style, atl.BorderEdge.Bottom, value);
                ApplyBorder(style, atl.BorderEdge.Top, value);
            } else if (name == FeatureFlags.atbh(314866)) {
                ApplyForeground(style, value);
            } else if (name == FeatureFlags.atbh(314890)) {
                ApplyForeground(style, value);
            } else if (name == FeatureFlags.atbh(314936)) {
                ApplyInterior(style, value);
            }
		}

        /// <summary>
        /// A value with exactly two space-separated parts is read as color then pattern. Any other
        /// count makes the first part serve as both, so a single token is tried as a color and as a
        /// pattern, and whichever attempt fails is ignored.
        /// </summary>
        private void ApplyInterior(CellStyle style, string value)
        {
            string color = null;
            string pattern = null;
            string[] parts = value.Split(new char[] {' '});
            if (parts.Length == 2) {
                color = parts[0];
                pattern = parts[1];
            } else {
                color = parts[0];
                pattern = parts[0];
            }

            if (color == FeatureFlags.atbh(315014)) {
                style.BackgroundValue.SetOpaque(true);
                style.SetAttribute(aui.FormatFlag.BackColor);
            } else {
                Color c = ParseColorName(color);
                if (!ColorHelper.IsEmpty(c))
                    style.SetBackgroundColor(c);
            }

            // ParseAlignment returns None for unknown text, and then the fill pattern is left as
            // it was.
            bty.BorderStyle2 fill = Converters4.ParseAlignment(pattern);
            if (fill != bty.BorderStyle2.None)
                style.SetFillPattern(fill);
        }

        private void ApplyForeground(CellStyle style, string value)
        {
            if (value == FeatureFlags.atbh(315026)) {
                style.ForegroundValue.SetOpaque(true);
                style.SetAttribute(aui.FormatFlag.ForeColor);
                return;
            }
            Color c = ParseColorName(value);
            if (!ColorHelper.IsEmpty(c))
                style.SetForegroundColor(c);
        }
            
        /// <summary>
        /// Edits the border slot for one edge in place. A fixed value clears the line style;
        /// otherwise exactly three space-separated parts are needed, and any other count leaves the
        /// edge untouched.
        /// </summary>
        private void ApplyBorder(CellStyle style, atl.BorderEdge location, string value)
        {
            global::Borders.BorderEdge border = style.Borders().GetSlot(location);
            if (value == FeatureFlags.atbh(315038)) {
                border.LineStyle = ajs.BorderLineStyle.None;
                return;
            }
            string[] values = value.Split(new char[] {' '});
            if (values.Length != 3)
                return;

            // The first two parts are joined with a fixed separator and parsed together.
            // ParseLineStyle throws on an unknown pair, which is caught, so the old line style
            // stays and the color part is still applied.
            try {
                border.LineStyle = Converters4.ParseLineStyle(values[0]
                    + FeatureFlags.atbh(315050) + values[1]);
            } catch {
            }
            // The third part is either a fixed token that marks the border opaque or a color; an
            // unreadable color keeps the current one.
            string encoded = values[2];
            if (encoded == FeatureFlags.atbh(315056)) {
                border.borderModel.SetOpaque(true);
                return;
            }
            Color c = ParseColorName(encoded);
            if (!ColorHelper.IsEmpty(c))
                border.Color = c;
        }
    }
}
