/*
 * Reads a chart sheet's records from a binary stream and stores what it recognises on the sheet,
 * its print setup and the book. Process turns the sheet into a chart with one chart window, then
 * reads record ids in a loop and hands known ids to the Read helpers. The helpers all read through
 * the shared reader, data and length fields and write to the sheet field that Process set. Unknown
 * records are skipped by their length prefix, and record 130 ends the sheet.
 */
namespace App.Commands
{
    internal class CommandProcessor
    {
        private Metadata7.Workbook2 workbook;
        private PackageLoading.PackageLoader loader;
        private App.Serialization.ByteReader reader;
        private global::Spreadsheet3.Sheet sheet;
        private apc.Book book;
        private App.Protocol.HeaderRegistry headers;
        /// <summary>
        /// recordId, data and length hold only the current record and are overwritten by every
        /// read, including the nested reads in ReadScenarios.
        /// </summary>
        private int recordId;
        private byte[] data;
        private int length;
        private Spreadsheet5.Worksheet2 worksheet;

        internal CommandProcessor(PackageLoading.PackageLoader loader)
        {
            this.loader = loader;
            workbook = loader.Host;
            headers = loader.State;
        }

        /// <summary>
        /// Returns without touching the book or sheet when the feature check succeeds. The fields
        /// must be set before the loop, since every helper reads from this.reader and writes to
        /// sheet.
        /// </summary>
        internal void Process(apc.Book book, App.Serialization.ByteReader reader)
        {
            if (Config2.FeatureFlags.atbg(18052))
                return;

            this.book = book;
            sheet = book.mxd;
            worksheet = sheet.SheetData();
            sheet.SetKind(agc.ChunkKind.Chart);
            sheet.Windows().AppendWindow(new bpr.ChartModel2(sheet));

            this.reader = reader;
        for (;;)
        {
            // Each record starts with a compact id; only record 130 returns from this loop.
            recordId = this.reader.ReadCompactInt();

            if (recordId > 479)
            {
                switch (recordId)
                {
                    // Records 562, 550, 551 and 552 each carry one string at offset 0 of the
                    // payload, stored into a different field of the book.
                    case 562:
                        data = loader.ReadLengthPrefixedBytes(this.reader);
                        book.mxi = 
                            Records9.RecordSerializer.ReadStringAt(data, 0);
                        break;
                    case 550:
                        data = loader.ReadLengthPrefixedBytes(this.reader);
                        book.mxh = 
                            Records9.RecordSerializer.ReadStringAt(data, 0);
                        break;
                    case 551:
                        data = loader.ReadLengthPrefixedBytes(this.reader);
                        book.mxf = 
                            Records9.RecordSerializer.ReadStringAt(data, 0);
                        break;
                    case 552:
                        data = loader.ReadLengthPrefixedBytes(this.reader);
                        book.mxg = 
                            Records9.RecordSerializer.ReadStringAt(data, 0);
                        break;
                    case 651:
                        ReadSheetColor();
                        break;
                    case 652:
                        ReadPageSetup();
                        break;
                    case 669:
                        ReadProtection();
                        break;
                    default:
                        // An unknown record is read as a 7-bit encoded length followed by that
                        // many bytes, which are skipped unread.
                        length = this.reader.Read7BitEncodedInt();
                        this.reader.Skip(length);
                        break;
                }
            }
            else
            {
                switch (recordId)
                {
                    case 130:
                        // Record 130 carries one byte after its id, skipped before returning so
                        // the reader stands past the sheet's records.
                        this.reader.Skip(1);
                        return;
                    case 139:
                        ReadScenarios();
                        break ;
                    case 476:
                        ReadMargins();
                        break;
                    case 479:
                        ReadHeaderFooter();
                        break;
                    default:
                        length = this.reader.Read7BitEncodedInt();
                        this.reader.Skip(length);
                        break;
                }
            }
        }
        }

        /// <summary>
        /// The color is read from offset 2 and the alias string from offset 10 of the payload. The
        /// tab color changes only for a color that is neither default nor automatic, while the
        /// alias is always set.
        /// </summary>
        private void ReadSheetColor()
        {
            data = loader.ReadLengthPrefixedBytes(reader);

            bool isDefault = false;
            Fills.ColorChoice color = Records12.RecordParser.ReadNumericValue(data, 2, out isDefault);

            if (!isDefault && !color.IsAutomatic())
                sheet.SetTabColor(color.ToColor(workbook));

            sheet.SetAlias(Records9.RecordSerializer.ReadStringAt(data, 10));
        }

        /// <summary>
        /// After one skipped byte, a new author list is attached to the sheet and nested records
        /// are read until record 142, which skips one byte and returns. When the feature check
        /// succeeds, nothing is read or attached.
        /// </summary>
        private void ReadScenarios()
        {
            if (Config2.FeatureFlags.atbg(18056))
                return;

            reader.Skip(1);

            Excel.Comments.Authors.AuthorList authors = new Excel.Comments.Authors.AuthorList(sheet);

            sheet.SetScenarios(authors);

            for (;;)
            {
                recordId = reader.ReadCompactInt();

                switch (recordId)
                {
                    case 141:
                        data = loader.ReadLengthPrefixedBytes(reader);
                        // Bit 0 of the first payload byte sets the flag, and a 32-bit integer at
                        // offset 2 gives the reference size.
                        sheet.SetBits9And10((data[0] & 0x01) == 0 ? false : true);
                        sheet.SetReferenceSize(System.BitConverter.ToInt32(data, 2));
                        break;
                    case 142:
                        reader.Skip(1);
                        return;
                    default:
                        length = reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                }
            }
        }

        /// <summary>
        /// Bytes 0-1 hold the password hash; a zero at byte 2 or byte 6 allows editing content or
        /// objects, and any other value forbids it.
        /// </summary>
        private void ReadProtection()
        {
            data = loader.ReadLengthPrefixedBytes(reader);

            qd.ClassSettings settings = sheet.EnsureProtection();

            settings.SetPasswordHash(System.BitConverter.ToUInt16(data, 0));

            settings.SetEditingContentAllowed(data[2] == 0);
            settings.SetEditingObjectsAllowed(data[6] == 0);
        }

        /// <summary>
        /// Six 8-byte doubles follow one another from offset 0, so the payload needs at least 48
        /// bytes: left, right, top, bottom, header and footer margins in inches.
        /// </summary>
        private void ReadMargins()
        {
            data = loader.ReadLengthPrefixedBytes(reader);

            App.Printing.PageSetup setup = sheet.ActiveRows();

            setup.SetLeftMarginInches(System.BitConverter.ToDouble(data, 0));
            setup.SetRightMarginInches(System.BitConverter.ToDouble(data, 8));
            setup.SetTopMarginInches(System.BitConverter.ToDouble(data, 16));
            setup.SetBottomMarginInches(System.BitConverter.ToDouble(data, 24));
            setup.SetHeaderMarginInches(System.BitConverter.ToDouble(data, 32));
            setup.SetFooterMarginInches(System.BitConverter.ToDouble(data, 40));
        }

        /// <summary>
        /// Unlike the other helpers, this reads only when the feature check succeeds. Byte 18 holds
        /// the flag bits that decide which fields apply. For byte 18 = 0x05, bit 0x02 is clear so
        /// paper size and both DPI values are set, bit 0x08 is clear so color mode is set to 0
        /// because bit 0x01 is set, gridlines are on, draft is off and no first page number is set.
        /// </summary>
        private void ReadPageSetup()
        {
            if (Config2.FeatureFlags.atbg(18060))
            {
                data = loader.ReadLengthPrefixedBytes(reader);

                App.Printing.PageSetup setup = sheet.ActiveRows();

                if ((data[18] & 0x02) == 0)
                {
                    setup.SetPaperSize((cja.PaperSize)System.BitConverter
                              .ToInt32(data, 0));

                    setup.SetHorizontalDpiRaw(System.BitConverter
                                       .ToInt32(data, 4));
                    setup.SetVerticalDpiRaw(System.BitConverter
                                       .ToInt32(data, 8));

                    if ((data[18] & 0x08) == 0)
                        setup.SetColorMode((ki.ColorMode)((data[18] & 0x01) != 0 ? 0 : 1));
                }

                if ((data[18] & 0x10) != 0)
                {
                    // Bit 0x10 gates the 16-bit first page number at offset 16.
                    setup.SetFirstPageNumber(System.BitConverter.ToInt16(data, 16));
                    setup.SetUseFirstPageNumber(false);
                }
                setup.SetPrintGridlines((data[18] & 0x04) == 0 ? false : true);
                setup.SetPrintDraft((data[18] & 0x20) == 0 ? false : true);
            }
        }

        /// <summary>
        /// Byte 0 holds flag bits and the texts start at offset 2, each read in turn with offset
        /// advanced past it, so the order of the six reads must stay: header, footer, first-page
        /// header, first-page footer, even-page footer, even-page header.
        /// </summary>
        private void ReadHeaderFooter()
        {
            if (Config2.FeatureFlags.atbg(18064))
                return;

            data = loader.ReadLengthPrefixedBytes(reader);

            App.Printing.PageSetup setup = sheet.ActiveRows();

            setup.SetFlagBits(data[0]);

            int offset = 2;
            string text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            string[] sections;
            if (text != null && text != "")
            {
                // Each text is split into segments stored by their index; null segments are
                // skipped, and a null or empty text leaves that part unchanged.
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetHeaderSection(i, sections[i]);
            }

            text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            if (text != null && text != "")
            {
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetFooterSection(i, sections[i]);
            }

            text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            if (text != null && text != "")
            {
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetFirstPageHeaderSection(i, sections[i]);
            }

            text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            if (text != null && text != "")
            {
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetFirstPageFooterSection(i, sections[i]);
            }

            text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            if (text != null && text != "")
            {
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetEvenPageFooterSection(i, sections[i]);
            }

            text = Records9.RecordSerializer.ReadPrefixedString(data, ref offset);
            if (text != null && text != "")
            {
                sections = App.Formulas4.FormulaTools.SplitTemplateSegments(text);
                for (int i = 0; i < sections.Length; i++)
                    if (sections[i] != null)
                        setup.SetEvenPageHeaderSection(i, sections[i]);
            }
        }
    }
}
