/*
 * Writes a workbook's view state as an XML document: a fixed wrapper of nested elements around one
 * block for the active sheet, which holds one block per worksheet, each built from small elements
 * carrying a name, a type and a text value. WriteDocument creates the XmlTextWriter kept in the
 * writer field, then descends through WriteSection, WriteGroup, WriteSelectedItem, WriteItems and
 * WriteItem; each of these opens one element, writes its children and closes it before returning.
 * Names and most fixed values come from FeatureFlags.atbh, and FeatureFlags.atbg checks can skip
 * the whole document or single blocks.
 */
using Analysis;
using App.Conversion;
using App.Grid;
using App.Spreadsheet3;
using Config2;
using kq;
using Markup2;
using Metadata7;
using rq;
using Spreadsheet.Packaging;
using Spreadsheet3;
using System.Collections;
using System.Xml;

namespace Export5
{
    internal class ProjectXmlWriter
    {
        private ReportBuilder builder;

        /// <summary>
        /// Taken once from builder.document in the constructor; every sheet, setting and selection
        /// written here is read from this workbook.
        /// </summary>
        private Workbook2 workbook;

        /// <summary>
        /// Created by WriteDocument and shared by every other method, so calling WriteSection or
        /// anything below it before WriteDocument would use a null writer.
        /// </summary>
        private XmlTextWriter writer;

        internal ProjectXmlWriter(ReportBuilder builder)
        {
            this.builder = builder;
            this.workbook = builder.document;
        }

        /// <summary>
        /// When FeatureFlags.atbg(23684) is true this returns before the writer is built and before
        /// headers is touched, so the caller's list stays unchanged and no output is produced.
        /// </summary>
        internal void WriteDocument(ArrayList headers, WriteOptions options)
        {
            if (FeatureFlags.atbg(23684)) return;
            this.writer = WorkbookPackageWriter.CreateXmlWriter(FeatureFlags.atbh(630060), options);
            ExportHeader header = new ExportHeader(FeatureFlags.atbh(630088), FeatureFlags.atbh(630108));
            // The header is added before any XML is written, so it is in the list even if writing
            // later throws.
            headers.Add(header);
            this.writer.WriteStartDocument();
            this.writer.WriteStartElement(FeatureFlags.atbh(630136));
            // Five fixed attributes go on the root element before any child element, since
            // XmlWriter only accepts attributes directly after their start element.
            this.writer.WriteAttributeString(FeatureFlags.atbh(630188), FeatureFlags.atbh(630202), null, FeatureFlags.atbh(630218));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630318), FeatureFlags.atbh(630332), null, FeatureFlags.atbh(630346));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630406), FeatureFlags.atbh(630420), null, FeatureFlags.atbh(630436));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630536), FeatureFlags.atbh(630550), null, FeatureFlags.atbh(630560));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630630), FeatureFlags.atbh(630646), null, FeatureFlags.atbh(630664));
            this.writer.WriteStartElement(FeatureFlags.atbh(630674));
            // Two elements are open here; the two WriteEndElement calls after WriteSection close
            // them in reverse order.
            WriteSection();
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            this.writer.WriteEndDocument();
            // Flush pushes buffered output to the underlying target; the writer is not closed
            // here.
            this.writer.Flush();
        }

        /// <summary>
        /// Wraps WriteGroup in one element carrying a single fixed attribute.
        /// </summary>
        internal void WriteSection()
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(630708));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630756), FeatureFlags.atbh(630772), null, FeatureFlags.atbh(630784));
            WriteGroup();
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Same pattern one level deeper: one element, one fixed attribute, then the active-sheet
        /// block.
        /// </summary>
        internal void WriteGroup()
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(630822));
            this.writer.WriteAttributeString(FeatureFlags.atbh(630886), FeatureFlags.atbh(630902), null, FeatureFlags.atbh(630914));
            WriteSelectedItem();
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// The active-sheet block is written only when FeatureFlags.atbg(23688) is true; otherwise
        /// nothing is emitted, and the per-sheet items are skipped too, since WriteItems is only
        /// called from here.
        /// </summary>
        internal void WriteSelectedItem()
        {
            if (FeatureFlags.atbg(23688))
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(630928));
                WriteElement(FeatureFlags.atbh(630988), FeatureFlags.atbh(631004), FeatureFlags.atbh(631020));
                // The per-sheet list is written before the active sheet's own settings, so in the
                // output all sheets come first, followed by the active sheet's name and flags.
                WriteItems();
                // The active sheet is looked up by ActiveIndex, which must lie within the sheet
                // collection.
                Sheet sheet = this.workbook.Worksheets().GetSheet(this.workbook.Worksheets().ActiveIndex());
                WriteElement(FeatureFlags.atbh(631034), FeatureFlags.atbh(631060), sheet.Name());
                // Boolean sheet properties are written as one of two fixed strings; the same
                // pattern recurs for the bit flags below.
                WriteElement(FeatureFlags.atbh(631076), FeatureFlags.atbh(631120), sheet.IsLandscape() ? FeatureFlags.atbh(631152) : FeatureFlags.atbh(631138));
                WriteElement(FeatureFlags.atbh(631164), FeatureFlags.atbh(631196), sheet.Bit4Set() ? FeatureFlags.atbh(631228) : FeatureFlags.atbh(631214));
                WriteElement(FeatureFlags.atbh(631240), FeatureFlags.atbh(631282), sheet.Bit2Set() ? FeatureFlags.atbh(631314) : FeatureFlags.atbh(631300));
                WriteElement(FeatureFlags.atbh(631326), FeatureFlags.atbh(631346), sheet.Bit1Set() ? FeatureFlags.atbh(631378) : FeatureFlags.atbh(631364));
                // With no tab color a fixed value is written; otherwise the packed color is masked
                // with 16777215 (0xFFFFFF), keeping only its low 24 bits, so 0xFFFF0000 becomes
                // 16711680.
                if (sheet.TabColorFromIndex().IsEmpty) WriteElement(FeatureFlags.atbh(631390), FeatureFlags.atbh(631412), FeatureFlags.atbh(631424)); else WriteElement(FeatureFlags.atbh(631444), FeatureFlags.atbh(631466), ValueConverter.FormatInt(sheet.TabColorFromIndex().ToArgb() & 16777215));
                WriteElement(FeatureFlags.atbh(631478), FeatureFlags.atbh(631506), this.workbook.GetSettings().ShowSheetTabs() ? FeatureFlags.atbh(631538) : FeatureFlags.atbh(631524));
                WriteElement(FeatureFlags.atbh(631550), FeatureFlags.atbh(631602), ValueConverter.FormatInt(this.workbook.GetSettings().GetTabRatio()));
                // Landscape sheets get three extra elements, the last two both holding
                // ReferenceSize.
                if (sheet.IsLandscape())
                {
                    WriteElement(FeatureFlags.atbh(631612), FeatureFlags.atbh(631644), FeatureFlags.atbh(631662));
                    WriteElement(FeatureFlags.atbh(631674), FeatureFlags.atbh(631696), ValueConverter.FormatInt(sheet.ReferenceSize()));
                    WriteElement(FeatureFlags.atbh(631706), FeatureFlags.atbh(631744), ValueConverter.FormatInt(sheet.ReferenceSize()));
                }

                // When bit 7 is set this element is omitted rather than written with another
                // value.
                if (!sheet.Bit7Set()) WriteElement(FeatureFlags.atbh(631754), FeatureFlags.atbh(631796), FeatureFlags.atbh(631814));
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one WriteItem block per worksheet in collection order, from index 0 to Count - 1;
        /// with no worksheets the list element is written empty.
        /// </summary>
        internal void WriteItems()
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(631828));
            this.writer.WriteAttributeString(FeatureFlags.atbh(631888), FeatureFlags.atbh(631904), null, FeatureFlags.atbh(631916));
            for (int index = 0; index < this.workbook.Worksheets().Count; index++) WriteItem(this.workbook.Worksheets().GetSheet(index));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// FeatureFlags.atbg(23692) is checked again for each sheet; when true, one element
        /// labelled with sheet.Name() holds that sheet's position and selection view.
        /// </summary>
        internal void WriteItem(Sheet sheet)
        {
            if (FeatureFlags.atbg(23692))
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(631932));
                this.writer.WriteAttributeString(FeatureFlags.atbh(631992), FeatureFlags.atbh(632008), null, sheet.Name());
                string address = sheet.ScenarioNameOrDefault();
                int column, row;
                // Position elements are written only when ScenarioNameOrDefault differs from a
                // fixed string; the text is parsed as a cell address, and row is written before
                // column.
                if (address != FeatureFlags.atbh(632020))
                {
                    SpreadsheetUtils.ParseCellAddress(address, out column, out row);
                    WriteElement(FeatureFlags.atbh(632028), FeatureFlags.atbh(632062), ValueConverter.FormatInt(row));
                    WriteElement(FeatureFlags.atbh(632072), FeatureFlags.atbh(632106), ValueConverter.FormatInt(column));
                }

                RangeSelection selection = sheet.Selection();
                if (selection != null)
                {
                    // Mode is 1 by default and 2 when bit 3 is set; it is written as a short in
                    // the elements below.
                    short mode = (short)1;
                    if (sheet.Bit3Set()) mode = (short)2;
                    // Selection size picks one of three layouts: zero width writes row-direction
                    // values, zero height with nonzero width writes column-direction values,
                    // otherwise both. When both are zero the first branch wins.
                    if (selection.WidthValue == 0)
                    {
                        WriteElement(FeatureFlags.atbh(632116), FeatureFlags.atbh(632158), ValueConverter.FormatShort(mode));
                        WriteElement(FeatureFlags.atbh(632172), FeatureFlags.atbh(632210), FeatureFlags.atbh(632224));
                        // With bit 3 set the raw RowStart is written; otherwise HeightValue is
                        // scaled by 4/60 and rounded by adding 0.5 before truncation, so 160 gives
                        // 640/60 = 10.67, plus 0.5 = 11.17, written as 11.
                        if (sheet.Bit3Set()) WriteElement(FeatureFlags.atbh(632230), FeatureFlags.atbh(632280), ValueConverter.FormatInt(selection.RowStart));
                        else WriteElement(FeatureFlags.atbh(632290), FeatureFlags.atbh(632340), ValueConverter.FormatInt((int)(selection.HeightValue * 4 / 60f + 0.5)));
                        WriteElement(FeatureFlags.atbh(632350), FeatureFlags.atbh(632396), FeatureFlags.atbh(632406));
                        // In this branch only edge modes 1 and 3 produce an element; 0, 2 and any
                        // other value write nothing.
                        switch ((short)selection.EdgeMode)
                        {
                            case (short)1:
                                WriteElement(FeatureFlags.atbh(632412), FeatureFlags.atbh(632448), FeatureFlags.atbh(632462));
                                break;
                            case (short)3:
                                WriteElement(FeatureFlags.atbh(632468), FeatureFlags.atbh(632504), FeatureFlags.atbh(632518));
                                break;
                        }
                    }
                    else if (selection.HeightValue == 0)
                    {
                        WriteElement(FeatureFlags.atbh(632524), FeatureFlags.atbh(632566), FeatureFlags.atbh(632580));
                        WriteElement(FeatureFlags.atbh(632586), FeatureFlags.atbh(632624), ValueConverter.FormatShort(mode));
                        WriteElement(FeatureFlags.atbh(632638), FeatureFlags.atbh(632688), FeatureFlags.atbh(632698));
                        // Same choice as the row case: raw ColumnStart with bit 3 set, otherwise
                        // WidthValue scaled by 4/60 and rounded, so 150 gives 10.
                        if (sheet.Bit3Set()) WriteElement(FeatureFlags.atbh(632704), FeatureFlags.atbh(632750), ValueConverter.FormatInt(selection.ColumnStart));
                        else WriteElement(FeatureFlags.atbh(632760), FeatureFlags.atbh(632806), ValueConverter.FormatInt((int)(selection.WidthValue * 4 / 60f + 0.5)));
                        // Only edge modes 2 and 3 write an element here.
                        switch ((short)selection.EdgeMode)
                        {
                            case (short)2:
                                WriteElement(FeatureFlags.atbh(632816), FeatureFlags.atbh(632852), FeatureFlags.atbh(632866));
                                break;
                            case (short)3:
                                WriteElement(FeatureFlags.atbh(632872), FeatureFlags.atbh(632908), FeatureFlags.atbh(632922));
                                break;
                        }
                    }
                    else
                    {
                        // Both direction elements receive the same mode value.
                        WriteElement(FeatureFlags.atbh(632928), FeatureFlags.atbh(632970), ValueConverter.FormatShort(mode));
                        WriteElement(FeatureFlags.atbh(632984), FeatureFlags.atbh(633022), ValueConverter.FormatShort(mode));
                        if (sheet.Bit3Set())
                        {
                            WriteElement(FeatureFlags.atbh(633036), FeatureFlags.atbh(633086), ValueConverter.FormatInt(selection.RowStart));
                            WriteElement(FeatureFlags.atbh(633096), FeatureFlags.atbh(633142), ValueConverter.FormatInt(selection.ColumnStart));
                        }
                        else
                        {
                            WriteElement(FeatureFlags.atbh(633152), FeatureFlags.atbh(633202), ValueConverter.FormatInt((int)(selection.HeightValue * 4 / 60f + 0.5)));
                            WriteElement(FeatureFlags.atbh(633212), FeatureFlags.atbh(633258), ValueConverter.FormatInt((int)(selection.WidthValue * 4 / 60f + 0.5)));
                        }

                        // Each of edge modes 0 to 3 maps to its own element; any other value
                        // writes none.
                        switch ((short)selection.EdgeMode)
                        {
                            case (short)0:
                                WriteElement(FeatureFlags.atbh(633268), FeatureFlags.atbh(633304), FeatureFlags.atbh(633318));
                                break;
                            case (short)1:
                                WriteElement(FeatureFlags.atbh(633324), FeatureFlags.atbh(633360), FeatureFlags.atbh(633374));
                                break;
                            case (short)2:
                                WriteElement(FeatureFlags.atbh(633380), FeatureFlags.atbh(633416), FeatureFlags.atbh(633430));
                                break;
                            case (short)3:
                                WriteElement(FeatureFlags.atbh(633436), FeatureFlags.atbh(633472), FeatureFlags.atbh(633486));
                                break;
                        }
                    }

                    WriteElement(FeatureFlags.atbh(633492), FeatureFlags.atbh(633520), ValueConverter.FormatInt(sheet.OffsetYValue()));
                    WriteElement(FeatureFlags.atbh(633530), FeatureFlags.atbh(633556), ValueConverter.FormatInt(sheet.OffsetXValue()));
                    // With bit 3 set the end position is offset plus selection size, so OffsetY 5
                    // and height 3 give 8; otherwise these slots hold the selection's start row
                    // and column.
                    if (sheet.Bit3Set())
                    {
                        WriteElement(FeatureFlags.atbh(633566), FeatureFlags.atbh(633596), ValueConverter.FormatInt(sheet.OffsetYValue() + selection.HeightValue));
                        WriteElement(FeatureFlags.atbh(633606), FeatureFlags.atbh(633638), ValueConverter.FormatInt(sheet.OffsetXValue() + selection.WidthValue));
                    }
                    else
                    {
                        WriteElement(FeatureFlags.atbh(633648), FeatureFlags.atbh(633678), ValueConverter.FormatInt(selection.RowStart));
                        WriteElement(FeatureFlags.atbh(633688), FeatureFlags.atbh(633720), ValueConverter.FormatInt(selection.ColumnStart));
                    }
                }
                else
                {
                    // Without a selection the Y offset comes first and the X offset last, with two
                    // fixed values between them.
                    WriteElement(FeatureFlags.atbh(633730), FeatureFlags.atbh(633758), ValueConverter.FormatInt(sheet.OffsetYValue()));
                    WriteElement(FeatureFlags.atbh(633768), FeatureFlags.atbh(633794), FeatureFlags.atbh(633804));
                    WriteElement(FeatureFlags.atbh(633810), FeatureFlags.atbh(633840), FeatureFlags.atbh(633850));
                    WriteElement(FeatureFlags.atbh(633856), FeatureFlags.atbh(633888), ValueConverter.FormatInt(sheet.OffsetXValue()));
                }

                // These closing elements are written for every sheet, whichever selection branch
                // was taken.
                WriteElement(FeatureFlags.atbh(633898), FeatureFlags.atbh(633918), FeatureFlags.atbh(633932));
                WriteElement(FeatureFlags.atbh(633938), FeatureFlags.atbh(633960), ValueConverter.FormatInt(sheet.ReferenceSize()));
                WriteElement(FeatureFlags.atbh(633970), FeatureFlags.atbh(634008), ValueConverter.FormatInt(sheet.ReferenceSize()));
                WriteElement(FeatureFlags.atbh(634018), FeatureFlags.atbh(634056), sheet.Bit1Set() ? FeatureFlags.atbh(634080) : FeatureFlags.atbh(634074));
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one leaf element whose two attributes are set from name and type, with value
        /// written through WriteString, which escapes markup characters; every setting above goes
        /// through here.
        /// </summary>
        [Flag(true)]
        internal void WriteElement(string name, string type, string value)
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(634086));
            this.writer.WriteAttributeString(FeatureFlags.atbh(634126), FeatureFlags.atbh(634142), null, name);
            this.writer.WriteAttributeString(FeatureFlags.atbh(634154), FeatureFlags.atbh(634170), null, type);
            this.writer.WriteString(value);
            this.writer.WriteEndElement();
        }
    }
}
