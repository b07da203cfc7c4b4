/*
 * Writes the sheet's OfficeDocumentSettings block to an XmlTextWriter, using the workbook and
 * sheet taken from a ReportExporter. WriteReport first refreshes the sheet's data connections, and
 * it writes nothing unless there are stored table attributes, data connections, or active chart or
 * validation items. Inside the block it emits groups and filter rows, stored raw XML fragments,
 * and one table-style element per data connection with its bands and custom colours. It also
 * writes a stylesheet whose template match values are rewritten through the sheet's connection
 * settings.
 */
using System;
using System.Drawing;
using System.Xml;
using App.Data;
using App.Spreadsheet3;
using App.Xml;
using CellEntries;
using Clipping;
using Converters2;
using Designer;
using Fills;
using Markup2;
using Metadata7;
using Reporting.Export;
using Spreadsheet.Xml.Export;
using Spreadsheet3;
using Worksheets;
using abh;
using ahc;
using aos;
using ble;
using cgx;
using cph;
namespace Report.Export
{
	internal class ReportXmlWriter
	{
		private Workbook2 workbook;

		private Sheet sheet;

		private ReportExporter exporter;

		internal ReportXmlWriter(ReportExporter m3)
		{
			exporter = m3;
			workbook = m3.Workbook;
			sheet = m3.Sheet;
		}

		internal void WriteReport(XmlTextWriter p_oxtw, SheetXmlWriter p_hsmh)
		{
			if (!GeneratedAtFirstOpeningAndOnActivating())
			{
				return;
			}
			// The attribute bag is kept only when it holds items; a null bag makes every
			// stored-fragment step below skip.
			AttributeBag attributeBag = null;
			if (sheet.tables != null && sheet.tables.Attributes.Items.Count > 0)
			{
				attributeBag = sheet.tables.Attributes;
			}
			p_oxtw.WriteStartElement("OfficeDocumentSettings");
			p_hsmh.WriteGroups(p_oxtw);
			p_hsmh.WriteFilterRows(p_oxtw);
			if (attributeBag != null)
			{
				object obj = attributeBag.GetValue(AttributeKind.WorkbookOptions);
				if (obj != null)
				{
					// WriteRaw passes the stored text through unescaped, exactly as stored.
					p_oxtw.WriteRaw((string)obj);
				}
			}
			// This sequence of writes fixes the order of the child elements in the output.
			GetTableStyles(p_oxtw);
			if (attributeBag != null)
			{
				object obj2 = attributeBag.GetValue(AttributeKind.Stylesheet);
				if (obj2 != null)
				{
					WriteTableStyleDefinitions(p_oxtw, (string)obj2);
				}
				obj2 = attributeBag.GetValue(AttributeKind.CustomXml);
				if (obj2 != null)
				{
					p_oxtw.WriteRaw((string)obj2);
				}
				obj2 = attributeBag.GetValue(AttributeKind.Extensions);
				if (obj2 != null)
				{
					p_oxtw.WriteRaw((string)obj2);
				}
			}
			p_oxtw.WriteEndElement();
		}

		/// <summary>
		/// Rewrites the match attribute of each xsl:template in the stored stylesheet: any
		/// connection whose Host equals the value replaces it with its Account. The first child of
		/// the loaded document is then written raw. Connections are checked in order against the
		/// value as already updated, so a later connection can match a replaced value.
		/// </summary>
		[Flag(true)]
		private void WriteTableStyleDefinitions(XmlTextWriter p0, string p1)
		{
			XmlDocument xmlDocument = XmlHelper.LoadXmlFromString(p1);
			XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("xsl:template", "http://www.w3.org/1999/XSL/Transform");
			foreach (XmlNode item in elementsByTagName)
			{
				XmlElement xmlElement = (XmlElement)item;
				XmlAttribute xmlAttribute = XmlHelper.GetAttributeByNamespace(xmlElement, "match", EnumTextMapper.DefaultPrefix);
				if (xmlAttribute == null)
				{
					continue;
				}
				// sheet.tables is non-null here, because the stylesheet text reached this method
				// through its attribute bag.
				foreach (object item2 in sheet.tables.Connections)
				{
					ConnectionSettings connectionSettings = (ConnectionSettings)item2;
					if (connectionSettings.Host == xmlAttribute.Value)
					{
						xmlAttribute.Value = connectionSettings.Account;
					}
				}
			}
			p0.WriteRaw(XmlHelper.GetFirstChild(xmlDocument).OuterXml);
		}
		private bool GeneratedAtFirstOpeningAndOnActivating()
		{
			// Refreshing first means the count checked below, and the styles written later,
			// reflect the current connections.
			sheet.EnsureDataConnections().Refresh();
			if (sheet.tables != null && sheet.tables.Attributes.Items.Count > 0)
			{
				return true;
			}
			if (sheet.EnsureDataConnections().Count > 0)
			{
				return true;
			}
			if (NActiveInternal())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true on the first chart clip region with a blocking item, or the first
		/// validation document whose Printing binding is non-empty and has active or pending items.
		/// </summary>
		private bool NActiveInternal()
		{
			for (int i = 0; i < sheet.EnsureCharts().Count; i++)
			{
				ClipRegion clipRegion = sheet.EnsureCharts().GetAt(i);
				if (clipRegion.HasBlockingItem(true))
				{
					return true;
				}
			}
			for (int j = 0; j < sheet.EnsureValidation().Count; j++)
			{
				ProjectDocument document = sheet.EnsureValidation().GetAt(j);
				Binding3 printing = document.Printing;
				if (printing != null && printing.Count != 0 && (printing.HasActiveItems() || printing.HasPendingItems()))
				{
					return true;
				}
			}
			return false;
		}

		private void GetTableStyles(XmlTextWriter p_xmlw)
		{
			// With no data connections, neither wrapper element is written, so no empty
			// ExcelWorkbook block appears.
			if (sheet.EnsureDataConnections().Count != 0)
			{
				p_xmlw.WriteStartElement("x:ExcelWorkbook");
				p_xmlw.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
				p_xmlw.WriteAttributeString("ExportingApplication", "Microsoft OfficeToExcel");
				p_xmlw.WriteStartElement("x:ExcelTableStyles");
				p_xmlw.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
				foreach (Worksheet2 item in sheet.EnsureDataConnections())
				{
					GetTableStyle(p_xmlw, item);
				}
				p_xmlw.WriteEndElement();
				p_xmlw.WriteEndElement();
			}
		}

		private void GetTableStyle(XmlTextWriter p_xmlw, Worksheet2 p_tabs)
		{
			p_xmlw.WriteStartElement("x:ExcelTableStyle");
			// Attributes have to be written before the band child elements, because XmlTextWriter
			// cannot add attributes to an element once a child element has started.
			WriteCommonAttributes(p_xmlw, p_tabs);
			SetBand(p_xmlw, "FirstStripe", p_tabs.GetShadowStyle());
			SetBand(p_xmlw, "SecondStripe", p_tabs.GetFontStyle());
			SetBand(p_xmlw, "FirstColumnStripe", p_tabs.GetTabStyle());
			SetBand(p_xmlw, "SecondColumnStripe", p_tabs.GetLinkStyle());
			SetBand(p_xmlw, "FirstColumn", p_tabs.GetNumberStyle());
			SetBand(p_xmlw, "LastColumn", p_tabs.GetAlignStyle());
			SetBand(p_xmlw, "HeaderRow", p_tabs.GetBorderStyle());
			SetBand(p_xmlw, "TotalRow", p_tabs.GetFillStyle());
			// The same selection value also controls the HasExtension attribute written in
			// WriteCommonAttributes.
			string externalName = p_tabs.GetSelection();
			if (externalName != null)
			{
				p_xmlw.WriteElementString("x:ExcelTableStyleExtension", externalName);
			}
			p_xmlw.WriteStartElement("x:ExcelCustomColors");
			foreach (Cell item in p_tabs.GetCells())
			{
				GetCustomColors(p_xmlw, item);
			}
			p_xmlw.WriteEndElement();
			p_xmlw.WriteEndElement();
		}

		private void GetCustomColors(XmlTextWriter p_xmlw, Cell p_tabs)
		{
			p_xmlw.WriteStartElement("x:ExcelCustomColor");
			p_xmlw.WriteElementString("x:ThemeColor", p_tabs.GetFormula());
			p_xmlw.WriteElementString("x:Color", SpreadsheetUtils.FormatCellAddress(p_tabs.GetRow(), p_tabs.GetColumn()));
			p_xmlw.WriteEndElement();
		}

		/// <summary>
		/// Writes one x:ExcelRange element named after the band. Indexed colours write their index
		/// as RangeType and RGB colours write a hex colour, each with a Tint only when the
		/// transparency is non-zero. Any other kind is resolved through the binding and written as
		/// Scheme, with no tint.
		/// </summary>
		[Flag(true)]
		private void SetBand(XmlTextWriter p_xmlw, string propertyName, BoundsData p_bc)
		{
			ColorChoice argbColor = p_bc.Choice;
			p_xmlw.WriteStartElement("x:ExcelRange" + propertyName);
			if (argbColor.ColorKind() == ValueKind.Indexed)
			{
				p_xmlw.WriteAttributeString("RangeType", EnumTextMapper.FormatInt(argbColor.RgbValue()));
				if (argbColor.Transparency() != 0.0)
				{
					p_xmlw.WriteAttributeString("Tint", GetTintName(argbColor.Transparency()));
				}
			}
			else if (argbColor.ColorKind() == ValueKind.Rgb)
			{
				p_xmlw.WriteAttributeString("ExcelColor", "#" + EnumTextMapper.FormatHexColor(Color.FromArgb(argbColor.RgbValue())));
				if (argbColor.Transparency() != 0.0)
				{
					p_xmlw.WriteAttributeString("Tint", GetTintName(argbColor.Transparency()));
				}
			}
			else
			{
				p_xmlw.WriteAttributeString("Scheme", "#" + EnumTextMapper.FormatHexColor(p_bc.ResolveColor()));
			}
			p_xmlw.WriteEndElement();
		}

		/// <summary>
		/// Maps a tint to a fixed name when it lies within 0.0001 of one of six constants, and
		/// otherwise formats the number. Negative and positive tints take separate branches, and
		/// the positive branch splits again at its first constant. For 0.4, num2 is about
		/// 0.0000244, under the tolerance, so the result is ColoredLine4; 0.6 matches nothing and
		/// is formatted as a number.
		/// </summary>
		private string GetTintName(double tint)
		{
			double num = 0.0001;
			if (tint < 0.0)
			{
				double num3 = tint + 0.499984740745262;
				if (Math.Abs(num3) < num)
				{
					return "Fixed9";
				}
				if (num3 > 0.0 && Math.Abs(tint + 0.249977111117893) < num)
				{
					return "WindowSelectionEventHandler";
				}
				return EnumTextMapper.FormatDouble(tint);
			}
			double num2 = tint - 0.3999755851924192;
			if (Math.Abs(num2) < num)
			{
				return "ColoredLine4";
			}
			if (num2 > 0.0)
			{
				double num4 = tint - 0.499984740745262;
				if (Math.Abs(num4) < num)
				{
					return "ENumConst0x3";
				}
				if (num4 > 0.0 && Math.Abs(tint - 0.7999816888943144) < num)
				{
					return "ClassesForClientController";
				}
				return EnumTextMapper.FormatDouble(tint);
			}
			double num5 = tint - 0.3499862666707358;
			if (Math.Abs(num5) < num)
			{
				return "RemoveProcessesWithLogger";
			}
			if (num5 < 0.0 && Math.Abs(tint - 0.249977111117893) < num)
			{
				return "RecurringColor";
			}
			return EnumTextMapper.FormatDouble(tint);
		}

		/// <summary>
		/// Writes only the attributes that differ from their defaults: widths only for solid
		/// brushes, the zoom only when the page kind is 0 and the zoom is not 0.75, and each
		/// boolean flag only when it is true.
		/// </summary>
		private void WriteCommonAttributes(XmlTextWriter p_xmlw, Worksheet2 p_tabs)
		{
			if (p_tabs.GetHeaderBrush() == Brush2.Solid)
			{
				p_xmlw.WriteAttributeString("Is_x002D_Builtin", EnumTextMapper.FormatDouble(p_tabs.GetHeaderWidth()));
			}
			if (p_tabs.GetFooterBrush() == Brush2.Solid)
			{
				p_xmlw.WriteAttributeString("Is_x002D_Glossy_x002D_Background_x002D_Builtin", EnumTextMapper.FormatDouble(p_tabs.GetFooterWidth()));
			}
			if (p_tabs.GetPageKind() == 0 && p_tabs.GetZoom() != 0.75)
			{
				p_xmlw.WriteAttributeString("TableElementOpacity", EnumTextMapper.FormatDouble(p_tabs.GetZoom()));
			}
			if (p_tabs.GetPageKind() != 0)
			{
				p_xmlw.WriteAttributeString("TableType", EnumTextMapper.OrientationToName(p_tabs.GetPageKind()));
			}
			if (p_tabs.GetSelection() != null)
			{
				p_xmlw.WriteAttributeString("HasExtension", "true");
			}
			if (p_tabs.GetDataSource() != DataSourceType.Default)
			{
				p_xmlw.WriteAttributeString("DataSource", EnumTextMapper.FormatDirectionText(p_tabs.GetDataSource()));
			}
			if (p_tabs.GetPageKind() == 0 && p_tabs.GetIsUnderlined())
			{
				p_xmlw.WriteAttributeString("BuiltIn", "true");
			}
			if (p_tabs.GetIsHidden())
			{
				p_xmlw.WriteAttributeString("ShowStripes", "true");
			}
			if (p_tabs.GetIsItalic())
			{
				p_xmlw.WriteAttributeString("DoNotShowHeaderRow", "true");
			}
			if (p_tabs.GetIsStrict())
			{
				p_xmlw.WriteAttributeString("ShowFirstColumn", "true");
			}
			if (p_tabs.GetIsAutoFit())
			{
				p_xmlw.WriteAttributeString("ShowLastColumn", "true");
			}
			if (p_tabs.GetIsReadOnly())
			{
				p_xmlw.WriteAttributeString("DoNotShowTotalRow", "true");
			}
			if (p_tabs.GetIsPrintable())
			{
				p_xmlw.WriteAttributeString("Printable", "true");
			}
			if (p_tabs.GetIsLocked())
			{
				p_xmlw.WriteAttributeString("Locked", "true");
			}
			if (p_tabs.GetFooterBrush() != Brush2.None)
			{
				p_xmlw.WriteAttributeString("Border", EnumTextMapper.AlignmentToName(p_tabs.GetFooterBrush()));
			}
			if (p_tabs.GetHeaderBrush() != Brush2.None)
			{
				p_xmlw.WriteAttributeString("HeaderBorder", EnumTextMapper.AlignmentToName(p_tabs.GetHeaderBrush()));
			}
			if (p_tabs.GetIsVisibleGrid())
			{
				p_xmlw.WriteAttributeString("TitleGradient", "0");
			}
		}
	}
}
