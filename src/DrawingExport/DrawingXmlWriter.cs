/*
 * Serializes the model collected by a ReportBuilder into XML through one XmlTextWriter held in a
 * field. WriteDrawing stores that writer and writes the item-key element first. It then opens an
 * outer element and streams profile points, axis groups, worksheets, row-item terminals, cell
 * formats and export contexts in a fixed order before closing it. Each per-item writer emits one
 * element with attributes, sometimes with a nested child, and shares helpers for cell style,
 * alignment, marker style and border values. Most per-item writers are gated by FeatureFlags.atbg
 * checks with distinct numeric arguments, and every element and attribute name comes from a
 * FeatureFlags.atbh lookup.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using App.Conversion;
using App.Formatting2;
using Analysis;
using Appearance;
using aui;
using AxisModels;
using Borders;
using bwf;
using cae;
using ChartExport2;
using Config2;
using cox;
using Formatting;
using Formatting11;
using Formatting3;
using ItemKeys;
using k;
using Markup2;
using mp;
using Parsing;
using Profile;
using rv;
using Selection2;
using Shapes2;
using Spreadsheet3;

namespace DrawingExport
{
	/// <summary>
	/// Holds a builder and a writer; the writer must be set, by the two-argument constructor or by
	/// WriteDrawing, before any Write method runs, because each of them writes through the field
	/// with no null check.
	/// </summary>
	internal class DrawingXmlWriter
	{
		/// <summary>
		/// Leaves the writer null, so WriteDrawing must be the entry point for instances made this
		/// way.
		/// </summary>
		public DrawingXmlWriter(ReportBuilder builder)
		{
			this.builder = builder;
		}

		/// <summary>
		/// Sets the writer up front, so internal members such as WriteTerminals, WriteTerminal and
		/// WriteValueAttribute can be called without going through WriteDrawing.
		/// </summary>
		internal DrawingXmlWriter(ReportBuilder builder, XmlTextWriter writer)
		{
			this.builder = builder;
			this.writer = writer;
		}

		internal void WriteDrawing(XmlTextWriter xmlWriter)
		{
			// Stored in the field because every helper writes through this.writer instead of
			// taking it as a parameter; assigning it redirects all later output.
			this.writer = xmlWriter;
			// Item keys are written before the outer start element, so their element is a
			// preceding sibling of the element opened next, not its child.
			this.WriteItemKeys();
			xmlWriter.WriteStartElement(FeatureFlags.atbh(634182));
			// These calls run in a fixed order, which fixes the order of children in the output; a
			// section writes nothing when its collection is empty or its flag check skips every
			// item.
			this.WriteProfilePoints();
			this.WriteAxisGroups();
			this.WriteSheets();
			this.WriteTerminals();
			this.WriteCellFormats();
			this.WriteExportContexts();
			xmlWriter.WriteEndElement();
		}

		[FlagAttribute(true)]
		private void WriteItemKeys()
		{
			// The wrapper element is written even when builder.groups is empty, which yields an
			// empty element.
			this.writer.WriteStartElement(FeatureFlags.atbh(634232));
			foreach (ItemKey current in this.builder.groups)
			{
				this.WriteItemKey(current);
			}
			this.writer.WriteEndElement();
		}

		private void WriteProfilePoints()
		{
			// No wrapper element here: each profile point becomes a direct child of the outer
			// element, and the same holds for axis groups, sheets and terminals.
			foreach (ProfilePoint current in this.builder.extraList)
			{
				this.WriteProfilePoint(current);
			}
		}

		private void WriteAxisGroups()
		{
			foreach (AxisGroup current in this.builder.auxList)
			{
				this.WriteAxisGroup(current);
			}
		}

		private void WriteSheets()
		{
			// Sheets come from the document's Worksheets() collection, not from a builder list.
			foreach (Sheet current in this.builder.document.Worksheets())
			{
				this.WriteSheet(current);
			}
		}

		internal void WriteTerminals()
		{
			// Only entries whose reference has no style name are written; entries whose reference
			// has a style name are skipped entirely.
			foreach (ItemEntry current in this.builder.rowItems)
			{
				if (current.reference.StyleName() == null)
				{
					this.WriteTerminal(current);
				}
			}
		}

		private void WriteCellFormats()
		{
			// The list comes from Worksheets().Fonts() and each item is cast to CellFormat, so an
			// item of any other type throws InvalidCastException.
			ArrayList formats = this.builder.document.Worksheets().Fonts();
			for (int i = 0; i < formats.Count; i++)
			{
				CellFormat format = (CellFormat)formats[i];
				// The number written is each format's own GetSourceIndex(), not the loop position
				// i, so list order does not renumber the formats.
				this.WriteCellFormat(format.GetSourceIndex(), format);
			}
		}

		private void WriteExportContexts()
		{
			// A null handlers list is allowed and produces no output; this test must run before
			// Count is read, or a null list would throw NullReferenceException.
			if (this.builder.handlers == null)
			{
				return;
			}
			if (this.builder.handlers.Count <= 0)
			{
				return;
			}
			foreach (ExportContext current in this.builder.handlers)
			{
				this.WriteExportContext(current);
			}
		}

		[FlagAttribute(true)]
		private void WriteItemKey(ItemKey key)
		{
			this.writer.WriteStartElement(FeatureFlags.atbh(634280));
			// The same key.Name() value is written under two different attribute names.
			this.writer.WriteAttributeString(FeatureFlags.atbh(634314), FeatureFlags.atbh(634328), null, key.Name());
			this.writer.WriteAttributeString(FeatureFlags.atbh(634340), FeatureFlags.atbh(634350), null, key.Name());
			this.writer.WriteEndElement();
		}

		[FlagAttribute(true)]
		private void WriteProfilePoint(ProfilePoint point)
		{
			// Writes nothing unless the flag check returns true; the element carries the point's
			// text and a fixed attribute, with one nested child holding kind and position.
			if (FeatureFlags.atbg(23696))
			{
				this.writer.WriteStartElement(FeatureFlags.atbh(634376));
				this.writer.WriteAttributeString(FeatureFlags.atbh(634402), FeatureFlags.atbh(634416), null, point.Text());
				this.writer.WriteAttributeString(FeatureFlags.atbh(634428), FeatureFlags.atbh(634442), null, FeatureFlags.atbh(634458));
				this.writer.WriteStartElement(FeatureFlags.atbh(634486));
				this.writer.WriteAttributeString(FeatureFlags.atbh(634548), FeatureFlags.atbh(634556), null, EnumParsers.GetModeText(point.Kind()));
				// Position is formatted with FormatDoubleInvariant and then has a fixed suffix
				// string appended.
				this.writer.WriteAttributeString(FeatureFlags.atbh(634584), FeatureFlags.atbh(634598), null, ValueConverter.FormatDoubleInvariant(point.Position()) + FeatureFlags.atbh(634626));
				this.writer.WriteEndElement();
				this.writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		private void WriteAxisGroup(AxisGroup group)
		{
			// Same pattern as WriteProfilePoint: nothing is written unless the check returns true,
			// and the nested child holds size, placement and the lock flag.
			if (FeatureFlags.atbg(23700))
			{
				this.writer.WriteStartElement(FeatureFlags.atbh(634634));
				this.writer.WriteAttributeString(FeatureFlags.atbh(634660), FeatureFlags.atbh(634674), null, group.Caption());
				this.writer.WriteAttributeString(FeatureFlags.atbh(634686), FeatureFlags.atbh(634700), null, FeatureFlags.atbh(634716));
				this.writer.WriteStartElement(FeatureFlags.atbh(634738));
				this.writer.WriteAttributeString(FeatureFlags.atbh(634794), FeatureFlags.atbh(634808), null, ValueConverter.FormatDoubleInvariant(group.Size()) + FeatureFlags.atbh(634832));
				this.writer.WriteAttributeString(FeatureFlags.atbh(634840), FeatureFlags.atbh(634848), null, EnumParsers.GetModeText(group.Placement()));
				// The lock state goes through BoolToText, while size gets a fixed suffix after
				// invariant formatting.
				this.writer.WriteAttributeString(FeatureFlags.atbh(634876), FeatureFlags.atbh(634890), null, ValueConverter.BoolToText(group.IsLocked()));
				this.writer.WriteEndElement();
				this.writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		private void WriteSheet(Sheet sheet)
		{
			if (FeatureFlags.atbg(23704))
			{
				this.writer.WriteStartElement(FeatureFlags.atbh(634938));
				// The attribute value is the sheet index shifted by one and appended to a fixed
				// prefix: a SheetIndex() of 0 yields 1, and 4 yields 5.
				int num = sheet.SheetIndex() + 1;
				this.writer.WriteAttributeString(FeatureFlags.atbh(634964), FeatureFlags.atbh(634978), null, FeatureFlags.atbh(634990) + num);
				this.writer.WriteAttributeString(FeatureFlags.atbh(634998), FeatureFlags.atbh(635012), null, FeatureFlags.atbh(635028));
				this.writer.WriteAttributeString(FeatureFlags.atbh(635042), FeatureFlags.atbh(635056), null, FeatureFlags.atbh(635092) + sheet.Name());
				this.writer.WriteStartElement(FeatureFlags.atbh(635122));
				// Visibility selects one of two fixed strings; the sheet name is appended after a
				// fixed prefix above.
				this.writer.WriteAttributeString(FeatureFlags.atbh(635170), FeatureFlags.atbh(635184), null, sheet.IsVisible() ? FeatureFlags.atbh(635216) : FeatureFlags.atbh(635202));
				this.writer.WriteAttributeString(FeatureFlags.atbh(635228), FeatureFlags.atbh(635242), null, FeatureFlags.atbh(635270));
				this.writer.WriteEndElement();
				this.writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		internal void WriteTerminal(ItemEntry entry)
		{
			// This gate runs the other way from most here: when the check returns true the method
			// returns without writing anything.
			if (FeatureFlags.atbg(23708))
			{
				return;
			}
			this.writer.WriteStartElement(FeatureFlags.atbh(635284));
			// Title and a fixed attribute are always written; caption and name follow only when
			// they are non-empty.
			this.writer.WriteAttributeString(FeatureFlags.atbh(635310), FeatureFlags.atbh(635324), null, entry.Title());
			this.writer.WriteAttributeString(FeatureFlags.atbh(635336), FeatureFlags.atbh(635350), null, FeatureFlags.atbh(635366));
			if (!ValueConverter.IsNullOrEmpty(entry.Caption()))
			{
				this.writer.WriteAttributeString(FeatureFlags.atbh(635390), FeatureFlags.atbh(635404), null, entry.Caption());
			}
			if (!ValueConverter.IsNullOrEmpty(entry.name))
			{
				this.writer.WriteAttributeString(FeatureFlags.atbh(635442), FeatureFlags.atbh(635456), null, entry.name);
			}
			// The cell style child is written only if at least one of these four flags is set;
			// WriteCellStyle then uses each flag to pick which attribute groups to include.
			if (entry.isVisible || entry.isMarked || entry.isSelected || entry.isLocked)
			{
				this.WriteCellStyle(entry, entry.reference);
			}
			if (entry.style != null)
			{
				// forceLabel true makes WriteMarkerStyle write the label attributes for every
				// terminal with a style, even when the label is empty or unchanged.
				this.WriteMarkerStyle(entry.style, true);
			}
			this.writer.WriteEndElement();
		}

		[FlagAttribute(true)]
		private void WriteCellFormat(int index, CellFormat format)
		{
			this.writer.WriteStartElement(FeatureFlags.atbh(635490));
			// The index is appended to a fixed prefix, so index 3 gives that prefix followed by 3.
			this.writer.WriteAttributeString(FeatureFlags.atbh(635516), FeatureFlags.atbh(635530), null, FeatureFlags.atbh(635542) + index);
			this.writer.WriteAttributeString(FeatureFlags.atbh(635548), FeatureFlags.atbh(635562), null, FeatureFlags.atbh(635578));
			// A MarkerStyle is built from the CellFormat; forceLabel false means labels are
			// written only when non-empty and marked as changed.
			this.WriteMarkerStyle(new MarkerStyle(format), false);
			this.writer.WriteEndElement();
		}

		private void WriteExportContext(ExportContext context)
		{
			// A false flag check, a null context, a null arbd list or an empty arbd list each
			// produce no output.
			if (FeatureFlags.atbg(23712))
			{
				if (context != null)
				{
					if (context.arbd != null)
					{
						if (context.arbd.Count > 0)
						{
							foreach (CellSpan current in context.arbd)
							{
								this.writer.WriteStartElement(FeatureFlags.atbh(635590));
								// Number is the context.arar sheet index plus the drawing object's
								// offset plus one; a sheet index of 2 and an offset of 3 give 6.
								int num = context.arar.SheetIndex() + current.aqxg.GetOffset() + 1;
								this.writer.WriteAttributeString(FeatureFlags.atbh(635616), FeatureFlags.atbh(635630), null, FeatureFlags.atbh(635642) + num);
								this.writer.WriteAttributeString(FeatureFlags.atbh(635648), FeatureFlags.atbh(635662), null, FeatureFlags.atbh(635678));
								// Inside each element the span object child comes first, then an
								// alignment child built from the object's horizontal text
								// alignment and a CellStyle made from its workbook.
								this.WriteSpanObject(current);
								this.WriteAlignment(current.aqxg.GetTextContent().GetHorizontalAlign(), new CellStyle(current.aqxg.GetWorkbook()));
								this.writer.WriteEndElement();
							}
						}
					}
				}
			}
		}

		private void WriteSpanObject(CellSpan span)
		{
			// Writes only when the check returns false; a null span writes nothing.
			if (!FeatureFlags.atbg(23716))
			{
				if (span != null)
				{
					DrawingObject drawingObject;
					drawingObject = span.aqxg;
					this.writer.WriteStartElement(FeatureFlags.atbh(635696));
					TextContent text = drawingObject.GetTextContent();
					// The on/off attribute is always written, and the two alignment attributes
					// follow only when adhs is true.
					this.writer.WriteAttributeString(FeatureFlags.atbh(635748), FeatureFlags.atbh(635756), null, ValueConverter.BoolToOnOff(text.adhs));
					if (text.adhs)
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(635782), FeatureFlags.atbh(635794), null, ValueConverter.FormatDifKindShort(text.GetVerticalAlign()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(635844), FeatureFlags.atbh(635856), null, ValueConverter.FormatDifKindLong(text.GetHorizontalAlign()));
					}
					CellValue cellValue = drawingObject.GetFill();
					// Fill attributes appear only when the fill has a picture; a Reference fill
					// kind adds one extra fixed attribute before the number.
					if (cellValue.GetPictureIfPresent() != null)
					{
						FillKind kind = cellValue.GetFillKind();
						if (kind == FillKind.Reference)
						{
							this.writer.WriteAttributeString(FeatureFlags.atbh(635910), FeatureFlags.atbh(635922), null, FeatureFlags.atbh(635934));
						}
						// Same numbering as WriteExportContext but taken from the object's own
						// sheet: sheet index 0 and offset 0 give 1.
						int num = drawingObject.GetSheet().SheetIndex() + drawingObject.GetOffset() + 1;
						this.writer.WriteAttributeString(FeatureFlags.atbh(635950), FeatureFlags.atbh(635962), null, FeatureFlags.atbh(635996) + num);
						// A disabled object gets one more fixed attribute.
						if (!drawingObject.IsEnabled)
						{
							this.writer.WriteAttributeString(FeatureFlags.atbh(636002), FeatureFlags.atbh(636016), null, FeatureFlags.atbh(636032));
						}
					}
					ObjectFormat format = drawingObject.GetLineFormat();
					// Line attributes are written only for a visible line: width, colour in hex
					// and opacity as a percentage.
					if (format.GetVisible())
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(636050), FeatureFlags.atbh(636062), null, FeatureFlags.atbh(636078));
						// The width is cast to int before conversion with the workbook DPI, so the
						// cast truncates it: a width of 1.75 is passed as 1.
						this.writer.WriteAttributeString(FeatureFlags.atbh(636092), FeatureFlags.atbh(636102), null, ValueConverter.FormatFractionWithUnit(drawingObject.GetWorkbook().GetDpi(), (int)format.GetWidth()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636130), FeatureFlags.atbh(636140), null, ValueConverter.ColorToHexFormatted(format.GetFillColor()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636168), FeatureFlags.atbh(636178), null, ValueConverter.FormatPercentage(format.ReadOpacity()));
					}
					FontFormat font = drawingObject.GetFontFormat();
					// The four size and position values are written only when IsItalic() returns
					// false, each through FormatFractionWithUnit with the workbook DPI, followed
					// by two fixed attributes.
					if (!font.IsItalic())
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(636210), FeatureFlags.atbh(636218), null, ValueConverter.FormatFractionWithUnit(drawingObject.GetWorkbook().GetDpi(), font.GetWidthUnits()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636244), FeatureFlags.atbh(636252), null, ValueConverter.FormatFractionWithUnit(drawingObject.GetWorkbook().GetDpi(), font.GetHeightUnits()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636284), FeatureFlags.atbh(636292), null, ValueConverter.FormatFractionWithUnit(drawingObject.GetWorkbook().GetDpi(), font.GetLeftUnits()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636320), FeatureFlags.atbh(636328), null, ValueConverter.FormatFractionWithUnit(drawingObject.GetWorkbook().GetDpi(), font.GetTopUnits()));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636358), FeatureFlags.atbh(636370), null, FeatureFlags.atbh(636404));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636418), FeatureFlags.atbh(636430), null, FeatureFlags.atbh(636466));
					}
					this.writer.WriteEndElement();
				}
			}
		}

		[FlagAttribute(true)]
		private void WriteCellStyle(ItemEntry entry, CellStyle style)
		{
			// Writes nothing unless the check returns true; the style element opened here is
			// closed before the alignment child is written.
			if (FeatureFlags.atbg(23720))
			{
				this.writer.WriteStartElement(FeatureFlags.atbh(636480));
				// Border attributes appear only for marked entries; with borders, each of six
				// edges goes through WriteValueAttribute, which skips edges without a line style,
				// and without borders one fixed attribute is written.
				if (entry.isMarked)
				{
					if (style.HasBorders())
					{
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.Left), FeatureFlags.atbh(636538), FeatureFlags.atbh(636546));
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.Right), FeatureFlags.atbh(636572), FeatureFlags.atbh(636580));
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.Top), FeatureFlags.atbh(636608), FeatureFlags.atbh(636616));
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.Bottom), FeatureFlags.atbh(636640), FeatureFlags.atbh(636648));
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.DiagonalUp), FeatureFlags.atbh(636678), FeatureFlags.atbh(636692));
						this.WriteValueAttribute(style.Borders().GetSlot(atl.BorderEdge.DiagonalDown), FeatureFlags.atbh(636724), FeatureFlags.atbh(636738));
					}
					else
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(636770), FeatureFlags.atbh(636784), null, FeatureFlags.atbh(636800));
					}
				}
				// Read before the isVisible branch because it serves both the Fill test inside it
				// and the WriteAlignment call after the element closes.
				LineStyle horizontal = style.HorizontalAlignment();
				if (entry.isVisible)
				{
					// A rotation of 0 writes no rotation attributes; 255 switches both value and
					// text to fixed strings; a negative angle wraps by adding 360, so -30 becomes
					// 330; positive angles are written as they are.
					int num = style.RotationAngle();
					string value = null;
					string text = FeatureFlags.atbh(636812);
					if (num != 0)
					{
						if (num == 255)
						{
							text = FeatureFlags.atbh(636822);
							value = FeatureFlags.atbh(636832);
						}
						else
						{
							if (num < 0)
							{
								num = 360 + num;
								value = num.ToString();
							}
							else
							{
								value = num.ToString();
							}
						}
						// These three attributes are written together, and only when the rotation
						// is nonzero.
						this.writer.WriteAttributeString(FeatureFlags.atbh(636838), FeatureFlags.atbh(636852), null, value);
						this.writer.WriteAttributeString(FeatureFlags.atbh(636884), FeatureFlags.atbh(636898), null, FeatureFlags.atbh(636930));
						this.writer.WriteAttributeString(FeatureFlags.atbh(636942), FeatureFlags.atbh(636956), null, text);
					}
					if (style.ShrinkToFit())
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(636978), FeatureFlags.atbh(636992), null, FeatureFlags.atbh(637022));
					}
					if (style.WrapText())
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(637034), FeatureFlags.atbh(637042), null, FeatureFlags.atbh(637068));
					}
					string value2 = null;
					LineStyle vertical = style.TextAlignment();
					// Default writes nothing; Bottom, Top and Center each map to a fixed string,
					// and any other value leaves value2 null.
					if (vertical != LineStyle.Default)
					{
						switch (vertical)
						{
						case LineStyle.Bottom:
							value2 = FeatureFlags.atbh(637080);
							break;
						case LineStyle.Top:
							value2 = FeatureFlags.atbh(637090);
							break;
						case LineStyle.Center:
							value2 = FeatureFlags.atbh(637106);
							break;
						}
						this.writer.WriteAttributeString(FeatureFlags.atbh(637122), FeatureFlags.atbh(637136), null, value2);
					}
					// A Fill horizontal alignment adds one fixed attribute inside this element,
					// apart from the later alignment element.
					if (horizontal == LineStyle.Fill)
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(637168), FeatureFlags.atbh(637182), null, FeatureFlags.atbh(637214));
					}
				}
				if (entry.isLocked)
				{
					// The background colour is written only when a fill pattern is set and the
					// colour is not Color.Empty; otherwise a fixed fallback value is written, so a
					// locked entry always gets exactly one attribute here.
					Color color = style.BackgroundColor();
					if (style.FillPattern() != 0 && !color.IsEmpty)
					{
						string value3 = ValueConverter.ColorToHexFormatted(color);
						this.writer.WriteAttributeString(FeatureFlags.atbh(637226), FeatureFlags.atbh(637234), null, value3);
					}
					else
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(637270), FeatureFlags.atbh(637278), null, FeatureFlags.atbh(637314));
					}
				}
				if (entry.isSelected)
				{
					// Protection is written only when the style has no name or protection is set
					// on it; the hidden and locked flags then choose one of four fixed values.
					if (style.StyleName() == null || style.IsProtectionSet())
					{
						if (style.IsHidden())
						{
							if (style.IsLocked())
							{
								this.writer.WriteAttributeString(FeatureFlags.atbh(637340), FeatureFlags.atbh(637354), null, FeatureFlags.atbh(637382));
							}
							else
							{
								this.writer.WriteAttributeString(FeatureFlags.atbh(637434), FeatureFlags.atbh(637448), null, FeatureFlags.atbh(637476));
							}
						}
						else if (style.IsLocked())
						{
							this.writer.WriteAttributeString(FeatureFlags.atbh(637508), FeatureFlags.atbh(637522), null, FeatureFlags.atbh(637550));
						}
						else
						{
							this.writer.WriteAttributeString(FeatureFlags.atbh(637572), FeatureFlags.atbh(637586), null, FeatureFlags.atbh(637614));
						}
					}
				}
				// The style element is closed before WriteAlignment runs, so the alignment element
				// becomes its sibling, not its child.
				this.writer.WriteEndElement();
				if (entry.isVisible)
				{
					this.WriteAlignment(horizontal, style);
				}
			}
		}

		internal void WriteValueAttribute(BorderEdge edge, string prefix, string localName)
		{
			// A LineStyle of 0 writes no attribute; otherwise the value is the line-style
			// description, followed by the edge colour in hex unless the border model is
			// automatic.
			if (edge.LineStyle != 0)
			{
				string value = ValueConverter.DescribeKind(edge.LineStyle);
				if (!edge.borderModel.IsAutomatic())
				{
					value += ValueConverter.ColorToHexFormatted(edge.Color);
				}
				this.writer.WriteAttributeString(prefix, localName, null, value);
			}
		}

		[FlagAttribute(true)]
		private void WriteAlignment(LineStyle alignment, CellStyle style)
		{
			// Writes only when the check returns false; the element is still written, empty, when
			// no attribute applies.
			if (!FeatureFlags.atbg(23724))
			{
				this.writer.WriteStartElement(FeatureFlags.atbh(637626));
				string text = null;
				// Center and CenterAcross share one value, Right and End another, and Fill and
				// Left a third; Justify has its own, and any other alignment leaves text null.
				switch (alignment)
				{
				case LineStyle.Center:
				case LineStyle.CenterAcross:
					text = FeatureFlags.atbh(637682);
					break;
				case LineStyle.Right:
				case LineStyle.End:
					text = FeatureFlags.atbh(637698);
					break;
				case LineStyle.Fill:
				case LineStyle.Left:
					text = FeatureFlags.atbh(637716);
					break;
				case LineStyle.Justify:
					text = FeatureFlags.atbh(637730);
					break;
				}
				string text2 = null;
				if (alignment == LineStyle.Left)
				{
					// Only Left alignment gets an indent: the indent level is multiplied by 0.353,
					// so level 2 gives 0.706, which is formatted invariantly and followed by a
					// fixed suffix.
					double num = style.IndentLevel() * 0.353;
					text2 = ValueConverter.FormatDoubleInvariant(num) + FeatureFlags.atbh(637740);
				}
				// When both values exist, two attributes are written; when neither does, the
				// element closes with no attributes.
				if (text2 != null)
				{
					if (text != null)
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(637748), FeatureFlags.atbh(637756), null, text);
						this.writer.WriteAttributeString(FeatureFlags.atbh(637780), FeatureFlags.atbh(637788), null, text2);
					}
					else
					{
						this.writer.WriteAttributeString(FeatureFlags.atbh(637814), FeatureFlags.atbh(637822), null, text2);
					}
				}
				else if (text != null)
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(637848), FeatureFlags.atbh(637856), null, text);
				}
				this.writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		private void WriteMarkerStyle(MarkerStyle marker, bool forceLabel)
		{
			// Writes nothing unless the check returns true.
			if (FeatureFlags.atbg(23728))
			{
				// The symbol is read before the element opens; it is used in the underline switch
				// further down.
				UnderlineStyle symbol = marker.Symbol();
				this.writer.WriteStartElement(FeatureFlags.atbh(637880));
				// Labels are written when forced, or when the label is non-empty and the segment
				// reports the Label flag as changed; the same label goes under two attribute
				// names.
				if (forceLabel || (!ValueConverter.IsNullOrEmpty(marker.Label()) && marker.segment.HasChanged(FormatFlag.Label)))
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(637928), FeatureFlags.atbh(637942), null, marker.Label());
					this.writer.WriteAttributeString(FeatureFlags.atbh(637964), FeatureFlags.atbh(637978), null, marker.Label());
				}
				// Filled and unfilled markers each get three fixed attributes, and hollow versus
				// non-hollow below follow the same pattern.
				if (marker.IsFilled())
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638012), FeatureFlags.atbh(638020), null, FeatureFlags.atbh(638046));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638058), FeatureFlags.atbh(638072), null, FeatureFlags.atbh(638110));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638122), FeatureFlags.atbh(638136), null, FeatureFlags.atbh(638178));
				}
				else
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638190), FeatureFlags.atbh(638198), null, FeatureFlags.atbh(638224));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638240), FeatureFlags.atbh(638254), null, FeatureFlags.atbh(638292));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638308), FeatureFlags.atbh(638322), null, FeatureFlags.atbh(638364));
				}
				if (marker.IsHollow())
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638380), FeatureFlags.atbh(638388), null, FeatureFlags.atbh(638412));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638428), FeatureFlags.atbh(638442), null, FeatureFlags.atbh(638478));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638494), FeatureFlags.atbh(638508), null, FeatureFlags.atbh(638548));
				}
				else
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638564), FeatureFlags.atbh(638572), null, FeatureFlags.atbh(638596));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638612), FeatureFlags.atbh(638626), null, FeatureFlags.atbh(638662));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638678), FeatureFlags.atbh(638692), null, FeatureFlags.atbh(638732));
				}
				// Dashed and undashed markers each get one fixed attribute.
				if (marker.IsDashed())
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638748), FeatureFlags.atbh(638762), null, FeatureFlags.atbh(638812));
				}
				else
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638826), FeatureFlags.atbh(638840), null, FeatureFlags.atbh(638890));
				}
				// A size of exactly 0.0 omits all three size attributes; otherwise the same
				// FormatDecimal text is written three times with different suffixes.
				if (marker.Size() != 0.0)
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(638902), FeatureFlags.atbh(638910), null, ValueConverter.FormatDecimal(marker.Size()) + FeatureFlags.atbh(638932));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638940), FeatureFlags.atbh(638954), null, ValueConverter.FormatDecimal(marker.Size()) + FeatureFlags.atbh(638988));
					this.writer.WriteAttributeString(FeatureFlags.atbh(638996), FeatureFlags.atbh(639010), null, ValueConverter.FormatDecimal(marker.Size()) + FeatureFlags.atbh(639048));
				}
				// A new marker gets a fixed colour value in place of its own colour in hex.
				if (!marker.isNew)
				{
					string value = ValueConverter.ColorToHexFormatted(marker.Color());
					this.writer.WriteAttributeString(FeatureFlags.atbh(639056), FeatureFlags.atbh(639064), null, value);
				}
				else
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(639078), FeatureFlags.atbh(639092), null, FeatureFlags.atbh(639138));
				}
				// Double and DoubleAccounting write one pair of fixed attributes, Single and
				// SingleAccounting another pair, and every other symbol a single default
				// attribute.
				switch (symbol)
				{
				case UnderlineStyle.Double:
				case UnderlineStyle.DoubleAccounting:
					this.writer.WriteAttributeString(FeatureFlags.atbh(639364), FeatureFlags.atbh(639378), null, FeatureFlags.atbh(639422));
					this.writer.WriteAttributeString(FeatureFlags.atbh(639436), FeatureFlags.atbh(639450), null, FeatureFlags.atbh(639492));
					break;
				case UnderlineStyle.Single:
				case UnderlineStyle.SingleAccounting:
					this.writer.WriteAttributeString(FeatureFlags.atbh(639220), FeatureFlags.atbh(639234), null, FeatureFlags.atbh(639278));
					this.writer.WriteAttributeString(FeatureFlags.atbh(639292), FeatureFlags.atbh(639306), null, FeatureFlags.atbh(639348));
					break;
				default:
					this.writer.WriteAttributeString(FeatureFlags.atbh(639150), FeatureFlags.atbh(639164), null, FeatureFlags.atbh(639208));
					break;
				}
				// Hidden and shadowed markers each add one fixed attribute.
				if (marker.IsHidden())
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(639508), FeatureFlags.atbh(639522), null, FeatureFlags.atbh(639552));
				}
				if (marker.HasShadow())
				{
					this.writer.WriteAttributeString(FeatureFlags.atbh(639570), FeatureFlags.atbh(639584), null, FeatureFlags.atbh(639614));
				}
				this.writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Shared by every Write method; all output goes to whichever writer was last assigned.
		/// </summary>
		private XmlTextWriter writer;

		/// <summary>
		/// Source of every collection written: groups, extraList, auxList, rowItems, handlers and
		/// document.
		/// </summary>
		private ReportBuilder builder;
	}
}
