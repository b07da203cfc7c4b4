/*
 * Writes a report from a prepared ReportBuilder as XML: a root element holding one element per
 * sheet, then one numbered element per format in segments. A sheet element holds its page-setup
 * attributes and header and footer elements. WriteReport stores the writer in a field that every
 * other method uses, so they run only inside it. All names and fixed values come from
 * FeatureFlags.GetString. Each attribute is written with a prefix, a local name and a null
 * namespace URI.
 */
using System;
using System.Windows.Forms;
using Config2;
using App.Conversion;

namespace Export8 {
	class XmlReportWriter {
		private System.Xml.XmlTextWriter mwsWriter;
		private Analysis.ReportBuilder umlData;
		public XmlReportWriter(Analysis.ReportBuilder XMLExportData) {
				umlData = XMLExportData;
		}
		[Markup2.Flag(true)]
		internal void WriteReport(System.Xml.XmlTextWriter writer) {
				mwsWriter = writer;
				writer.WriteStartElement(FeatureFlags.GetString(612418));
				for (int i = 0 ; i < umlData.document.GetWorkbook().Count ; i ++) {
						Spreadsheet3.Sheet diagramSlice = umlData.document.GetWorkbook().GetSheetAt(i);
						computeDiagram(diagramSlice);
				}
				if (umlData.segments.Count > 0) {
						for (int i = 0 ; i < umlData.segments.Count ; i ++) {
								App.Formatting2.CellFormat connInfo = (App.Formatting2.CellFormat)umlData.segments[i]; 
								computeConnectorTrigger(i + 1 , connInfo);
						}
				}
				writer.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeDiagram(Spreadsheet3.Sheet diagramSlice) {
				App.Printing.PageSetup mwsWindow = diagramSlice.ActiveRows();
				mwsWriter.WriteStartElement(FeatureFlags.GetString(612468));
				// The sheet attribute is a prefix plus the 1-based sheet index, so SheetIndex 0
				// gives a suffix of 1.
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(612506), FeatureFlags.GetString(612520), null, FeatureFlags.GetString(612532) + (diagramSlice.SheetIndex() + 1));
				computeMapinfoWindow(mwsWindow);
				computeMissionHeader(mwsWindow);
				computeMissionTrailer(mwsWindow);
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeMapinfoWindow(App.Printing.PageSetup mwsWindow) {
				mwsWriter.WriteStartElement(FeatureFlags.GetString(612540));
				// A colour mode of 0 writes one value; any other mode writes the other.
				if (mwsWindow.GetColorMode() == 0) mwsWriter.WriteAttributeString(FeatureFlags.GetString(612600), FeatureFlags.GetString(612614), null, FeatureFlags.GetString(612652)); else mwsWriter.WriteAttributeString(FeatureFlags.GetString(612674), FeatureFlags.GetString(612688), null, FeatureFlags.GetString(612726));
				double x, y;
				App.Spreadsheet.WorkbookUtilities.GetSheetDimensions(mwsWindow, out x, out y);
				// Dimensions are rounded to 4 decimal places before formatting, so 11.692913
				// becomes 11.6929, and then a suffix is appended.
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(612746), FeatureFlags.GetString(612754), null, ValueConverter.FormatDoubleInvariant(Math.Round(x, 4)) + FeatureFlags.GetString(612778));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(612786), FeatureFlags.GetString(612794), null, ValueConverter.FormatDoubleInvariant(Math.Round(y, 4)) + FeatureFlags.GetString(612820));
				// Either one scale attribute is written, or the two fit-to-pages counts, never
				// both.
				if (mwsWindow.GetUsesScale()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(612828), FeatureFlags.GetString(612842), null, ValueConverter.FormatInt(mwsWindow.GetScale()) + FeatureFlags.GetString(612862)); else {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(612868), FeatureFlags.GetString(612882), null, ValueConverter.FormatInt(mwsWindow.GetFitToPagesWide()));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(612906), FeatureFlags.GetString(612920), null, ValueConverter.FormatInt(mwsWindow.GetFitToPagesTall()));
				}
				// Only the Read and None orientations write an attribute; any other value writes
				// nothing.
				if (mwsWindow.GetOrientation() == cpu.AccessLevel.Read) mwsWriter.WriteAttributeString(FeatureFlags.GetString(612944), FeatureFlags.GetString(612958), null, FeatureFlags.GetString(612994)); else if (mwsWindow.GetOrientation() == cpu.AccessLevel.None) mwsWriter.WriteAttributeString(FeatureFlags.GetString(613004), FeatureFlags.GetString(613018), null, FeatureFlags.GetString(613054));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(613064), FeatureFlags.GetString(613072), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetLeftMarginInches(), 4)) + FeatureFlags.GetString(613098));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(613106), FeatureFlags.GetString(613114), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetRightMarginInches(), 4)) + FeatureFlags.GetString(613142));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(613150), FeatureFlags.GetString(613158), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetHeaderMarginInches(), 4)) + FeatureFlags.GetString(613182));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(613190), FeatureFlags.GetString(613198), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetFooterMarginInches(), 4)) + FeatureFlags.GetString(613228));
				if (mwsWindow.GetUseFirstPageNumber()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(613236), FeatureFlags.GetString(613250), null, FeatureFlags.GetString(613288)); else mwsWriter.WriteAttributeString(FeatureFlags.GetString(613308), FeatureFlags.GetString(613322), null, ValueConverter.FormatInt(mwsWindow.GetFirstPageNumber()));
				// The first else binds to the inner if. Black-and-white gives one of two values
				// depending on headings, colour with headings gives a third, and colour without
				// headings writes nothing.
				if (mwsWindow.GetPrintBlackAndWhite()) if (mwsWindow.GetPrintRowColHeadings()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(613360), FeatureFlags.GetString(613374), null, FeatureFlags.GetString(613408)); else mwsWriter.WriteAttributeString(FeatureFlags.GetString(613420), FeatureFlags.GetString(613434), null, FeatureFlags.GetString(613468));
				else if (mwsWindow.GetPrintRowColHeadings()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(613492), FeatureFlags.GetString(613506), null, FeatureFlags.GetString(613540));
				// Starts from a base string, appends the set flags in a fixed order, and writes
				// the attribute even when no flag is appended.
				System.Text.StringBuilder sb = new System.Text.StringBuilder(FeatureFlags.GetString(613560));
				if (mwsWindow.GetCenterHorizontally()) sb.Append(FeatureFlags.GetString(613586));
				if (mwsWindow.GetCenterVertically()) sb.Append(FeatureFlags.GetString(613606));
				if (mwsWindow.GetPrintDraft()) sb.Append(FeatureFlags.GetString(613620));
				if (mwsWindow.GetPrintComments() != qg.FontStyleKind.Bold) sb.Append(FeatureFlags.GetString(613672));
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(613700), FeatureFlags.GetString(613714), null, sb.ToString());
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeMissionHeader(App.Printing.PageSetup mwsWindow) {
				mwsWriter.WriteStartElement(FeatureFlags.GetString(613728));
				writeHeader(mwsWindow , true);
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeMissionTrailer(App.Printing.PageSetup mwsWindow) {
				mwsWriter.WriteStartElement(FeatureFlags.GetString(613768));
				writeHeader(mwsWindow , false);
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void writeHeader(App.Printing.PageSetup mwsWindow , bool header) {
				mwsWriter.WriteStartElement(FeatureFlags.GetString(613808));
				if (header) {
						// The header offset is the top margin minus the header margin. For
						// example, 1.0 and 0.3 give 0.7, and a larger header margin gives a
						// negative value, which is written as is.
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(613872), FeatureFlags.GetString(613880), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetTopMarginInches() - mwsWindow.GetHeaderMarginInches(), 4)) + FeatureFlags.GetString(613904));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(613912), FeatureFlags.GetString(613920), null, FeatureFlags.GetString(613946));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(613956), FeatureFlags.GetString(613964), null, FeatureFlags.GetString(613992));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614002), FeatureFlags.GetString(614010), null, FeatureFlags.GetString(614040));
				} else {
						// The footer offset is the bottom margin minus the footer margin, rounded
						// the same way.
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614050), FeatureFlags.GetString(614058), null, ValueConverter.FormatDoubleInvariant(Math.Round(mwsWindow.GetBottomMarginInches() - mwsWindow.GetFooterMarginInches(), 4)) + FeatureFlags.GetString(614082));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614090), FeatureFlags.GetString(614098), null, FeatureFlags.GetString(614124));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614134), FeatureFlags.GetString(614142), null, FeatureFlags.GetString(614170));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614180), FeatureFlags.GetString(614188), null, FeatureFlags.GetString(614212));
				}
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeConnectorTrigger(int connectorNumber , App.Formatting2.CellFormat connInfo) {
				mwsWriter.WriteStartElement(FeatureFlags.GetString(614222));
				// connectorNumber starts at 1 because WriteReport passes index + 1.
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(614248), FeatureFlags.GetString(614262), null, FeatureFlags.GetString(614274) + connectorNumber);
				mwsWriter.WriteAttributeString(FeatureFlags.GetString(614280), FeatureFlags.GetString(614294), null, FeatureFlags.GetString(614310));
				Appearance.MarkerStyle geomInfo = new Appearance.MarkerStyle(connInfo);
				computeGeometryInformation(geomInfo);
				mwsWriter.WriteEndElement();
		}
		[Markup2.Flag(true)]
		private void computeGeometryInformation(Appearance.MarkerStyle geomInfo) {
				k.UnderlineStyle colorInfo = geomInfo.Symbol();
				mwsWriter.WriteStartElement(FeatureFlags.GetString(614322));
				// A non-empty label is written twice, under two attribute names.
				if (!ValueConverter.IsNullOrEmpty(geomInfo.Label())) {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614370), FeatureFlags.GetString(614384), null, geomInfo.Label());
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614406), FeatureFlags.GetString(614420), null, geomInfo.Label());
				}
				if (geomInfo.IsFilled()) {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614454), FeatureFlags.GetString(614462), null, FeatureFlags.GetString(614488));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614500), FeatureFlags.GetString(614514), null, FeatureFlags.GetString(614552));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614564), FeatureFlags.GetString(614578), null, FeatureFlags.GetString(614620));
				}
				if (geomInfo.IsHollow()) {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614632), FeatureFlags.GetString(614640), null, FeatureFlags.GetString(614664));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614680), FeatureFlags.GetString(614694), null, FeatureFlags.GetString(614730));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614746), FeatureFlags.GetString(614760), null, FeatureFlags.GetString(614800));
				}
				if (geomInfo.IsDashed()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(614816), FeatureFlags.GetString(614830), null, FeatureFlags.GetString(614880));
				// A size of 0.0 is treated as unset and omitted.
				if (geomInfo.Size() != 0.0) mwsWriter.WriteAttributeString(FeatureFlags.GetString(614894), FeatureFlags.GetString(614902), null, ValueConverter.FormatDecimal(geomInfo.Size()) + FeatureFlags.GetString(614924));
				// An empty colour, such as the default Color, writes no colour attribute.
				if (!geomInfo.Color().IsEmpty) {
						string color = ValueConverter.ColorToHexFormatted(geomInfo.Color());
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614932), FeatureFlags.GetString(614940), null, color);
				}
				// These two attributes add to the one IsDashed already wrote. Underline styles
				// other than the double and single ones get only that single attribute.
				if (colorInfo == k.UnderlineStyle.Double || colorInfo == k.UnderlineStyle.DoubleAccounting) {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(615098), FeatureFlags.GetString(615112), null, FeatureFlags.GetString(615156));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(615170), FeatureFlags.GetString(615184), null, FeatureFlags.GetString(615226));
				} else if (colorInfo == k.UnderlineStyle.Single || colorInfo == k.UnderlineStyle.SingleAccounting) {
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(614954), FeatureFlags.GetString(614968), null, FeatureFlags.GetString(615012));
						mwsWriter.WriteAttributeString(FeatureFlags.GetString(615026), FeatureFlags.GetString(615040), null, FeatureFlags.GetString(615082));
				}
				if (geomInfo.IsHidden()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(615242), FeatureFlags.GetString(615256), null, FeatureFlags.GetString(615286));
				if (geomInfo.HasShadow()) mwsWriter.WriteAttributeString(FeatureFlags.GetString(615304), FeatureFlags.GetString(615318), null, FeatureFlags.GetString(615348));
				mwsWriter.WriteEndElement();
		}
	}
}
