/*
 * Reads workbook-level records from a binary record stream into the loaded workbook.
 * ProcessRecords loops over compact-int record ids until 132 and hands each known id to a reader
 * method. Each method pulls its own length-prefixed payload through the PackageLoader, and several
 * read nested groups up to their own end id, so each call must leave the stream at the next record
 * id. Sheet entries, source tokens and external link targets are added to the loader's shared
 * State, and ReadLinkTargets also reads external parts from the PackageArchive. Unexpected records
 * inside the ReadStyleRecord and ReadSheetRecord groups, and unknown source headers, raise
 * FormulaException with CorruptData.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using apc;
using App.Crypto;
using App.Data;
using App.Parsing;
using App.Printing;
using App.Protocol;
using App.Records2;
using App.Serialization;
using auc;
using bl;
using bme;
using btw;
using bvo;
using Client.Session;
using Codes3;
using Config2;
using Converters2;
using Errors2;
using id;
using Links2;
using Markup2;
using PackageLoading;
using Records9;
using Settings4;
using Spreadsheet3;
using sq;

namespace ok.Records {

    internal class RecordReader
    {
        private Metadata7.Workbook2 workbook;
        /// <summary>
        /// The worksheets collection, captured once in the constructor and used by most reader
        /// methods.
        /// </summary>
        private Runtime2.Workbook2 book;
        private int recordType;
        private int length;
        private byte[] buffer;
        private PackageLoader loader;
        private ByteReader reader;
        private PackageArchive archive;

        internal RecordReader(PackageLoader packageLoader)
        {
            loader = packageLoader;

            workbook = packageLoader.Host;

            book = workbook.Worksheets();
        }

        internal void ProcessRecords(ByteReader byteReader,
            PackageArchive packageArchive)
        {
            // With flag 18144 on, the whole record stream is left unread.
            if (FeatureFlags.atbg(18144))
                return;

            archive = packageArchive;
            reader = byteReader;

            recordType = reader.ReadCompactInt();
            while (recordType != 132)
            {
                switch (recordType)
                {
                    case 153:
                        ReadDocumentSettings();
                        break;
                    case 534:
                        ReadViewSettings();

                        break;
                    case 39:
                        ReadDefinedName();

                        break;
                    case 386:
                        ReadSourceToken();
                        break;
                    case 353:
                        ReadLinkTargets();

                        break;
                    case 143:
                        ReadSheetRecord();

                        break;
                    case 135:
                        ReadStyleRecord();

                        break;
                    case 549:
                        ReadSelection();

                        break;
                    default:
                        length = reader.Read7BitEncodedInt();
                        // A zero length means there is no payload to skip.
                        if (length == 0)
                        {
                            break;
                        }
                        reader.Skip(length);
                        break;
                }
                recordType = reader.ReadCompactInt();
            }

            // Consumes the byte after the 132 end id.
            reader.Skip(1);
        }

        private void ReadViewSettings()
        {
            buffer = loader.ReadLengthPrefixedBytes(reader);

            Runtime2.Workbook2 target = workbook.Worksheets();
            // Payload: a ushort password hash at offset 0 and a flag byte at offset 4. Bit 0 of
            // the flag byte sets structure protection and bit 1 sets windows protection. Example:
            // byte 4 = 3 turns both on.
            target.SetPasswordHash(BitConverter.ToUInt16(buffer, 0));
            ushort firstFlag;
            if ((buffer[4] & 1) == 0)
                firstFlag = 0;
            else
                firstFlag = 1;
            bool firstEnabled = firstFlag != 0;

            ushort secondFlag;
            if ((buffer[4] & 2) == 0)
                secondFlag = 0;
            else
                secondFlag = 1;
            bool secondEnabled = secondFlag != 0;

            target.SetStructureProtected(firstEnabled);

            target.SetWindowsProtected(secondEnabled);
        }

        private void ReadSourceToken()
        {
            if (FeatureFlags.atbg(18148))
                return;
            buffer = loader.ReadLengthPrefixedBytes(reader);
            SourceToken token = new SourceToken();
            // The int at offset 0 becomes the token text through EnumTextMapper.FormatInt. The
            // prefixed string from offset 4 must be a known header key, or CorruptData is thrown
            // before the token is added.
            int value = BitConverter.ToInt32(buffer, 0);
            token.Text = EnumTextMapper.FormatInt(value);
            int position = 4;
            string suffix = RecordSerializer.ReadPrefixedString(buffer, ref position);
            Hashtable knownHeaders = loader.State.FetchHeaders();
            if (!knownHeaders.ContainsKey(suffix))
                throw new FormulaException(ErrorCode.CorruptData,
                    FeatureFlags.atbh(402796) + suffix + FeatureFlags.atbh(402830));
            token.Suffix = suffix;
            loader.State.Items.Add(token);
        }

        private void ReadSelection()
        {
            buffer = loader.ReadLengthPrefixedBytes(reader);
            // The rectangle at offset 0 becomes the workbook's OLE size.
            book.SetOleSize(RecordSerializer.ReadRect(buffer, 0));
        }

        private void ReadDefinedName()
        {
            if (FeatureFlags.atbg(18152))
            {
                return;
            }
            buffer = loader.ReadLengthPrefixedBytes(reader);
            PokemonRecord record = new PokemonRecord(book);
            // Payload: flags from the low 16 bits of the int at offset 0, a version byte at 4, a
            // position int at 5, then the name string from offset 9.
            record.SetFlags((ushort)BitConverter.ToInt32(
                buffer, 0));
            record.SetVersion(buffer[4]);

            // The stored position is one more than the raw value, and later code treats a position
            // above 0 as sheet position - 1. Example: raw 2 stores 3 and selects sheet 2; raw -1
            // stores 0 and no sheet is touched.
            record.SetPosition(BitConverter.ToInt32(buffer, 5) +
                                            1);
            int start = 9;
            if ((int)record.GetKind() == 0)
                record.SetSpeciesByName(RecordSerializer.ReadPrefixedString(buffer, ref start));
            else
                record.SetSpeciesNameRaw(RecordSerializer.ReadPrefixedString(buffer, ref start));

            byte[] remaining = new byte[buffer.Length - start];
            Array.Copy(buffer, start, remaining, 0,
                       remaining.Length);

            // Formula data is an int length, that many bytes, a second int length, then the second
            // part. The checks keep both lengths non-negative and inside the buffer, leaving room
            // for both 4-byte length fields.
            int firstLength = BitConverter.ToInt32(buffer, start);
            if (firstLength < 0 || firstLength > buffer.Length - start - 8)
                throw new ArgumentException();
            int secondLength = BitConverter.ToInt32(buffer,
                                                    start + 4 + firstLength);
            if (secondLength < 0 ||
                secondLength > buffer.Length - start - 8 - firstLength)
                throw new ArgumentException();
            // The raw data keeps both length fields with their bytes. Example: lengths 10 and 3
            // copy 10 + 8 + 3 = 21 bytes and move start past them.
            record.SetRawData(
                new byte[firstLength + 8 + secondLength]);
            Array.Copy(buffer, start,
                       record.GetRawData(), 0,
                       firstLength + 8 + secondLength);
            start += firstLength + 8 + secondLength;

            record.SetOwnerName(RecordSerializer.ReadPrefixedString(buffer,
                                                        ref start));
            // Four more strings are present only when flag bit 8 is set and bit 4 is clear.
            if (record.IsFlagBit8Set() &&
                !record.IsFlagBit4Set())
            {
                record.SetFirstText(
                    RecordSerializer.ReadPrefixedString(buffer, ref start));
                record.SetSecondText(
                    RecordSerializer.ReadPrefixedString(buffer, ref start));
                record.SetThirdText(
                    RecordSerializer.ReadPrefixedString(buffer, ref start));
                record.SetFourthText(
                    RecordSerializer.ReadPrefixedString(buffer, ref start));
            }

            book.GetNamedItems().AppendItem(record, false);

            if ((int)record.GetKind() == 0)
            {
                string name;
                if ((name = record.GetSpeciesName()) != null)
                {
                    if (name ==
                        FeatureFlags.atbh(402898))
                    {
                        // Only names with a position above 0 that are not marked update that
                        // sheet's page setup. The modified flag is cleared afterwards.
                        if (record.GetPosition() > 0 &&
                          !record.IsMarked())
                        {
                            PageSetup pageSetup =
                                book.GetSheet(
                                    record.GetPosition() -
                                    1).ActiveRows();

                            string first;
                            string second;
                            // ResolveNames with true gives the print area as its first output.
                            ProviderDispatcher.ResolveNames(record,
                                         true, out first,
                                         out second);
                            pageSetup.SetPrintArea(first);
                            pageSetup.SetPrintAreaModified(false);
                        }
                    }
                    else if (name ==
                             FeatureFlags.atbh(402922))
                    {
                        if (record.GetPosition() > 0 &&
                          !record.IsMarked())
                        {
                            PageSetup pageSetup =
                                book.GetSheet(
                                    record.GetPosition() -
                                    1).ActiveRows();

                            string first;
                            string second;
                            // With false, the two outputs become the print title columns and rows.
                            ProviderDispatcher.ResolveNames(
                                record, false,
                                out first, out second);
                            pageSetup.SetPrintTitleColumns(first);
                            pageSetup.SetPrintTitleRows(second);
                            pageSetup.SetIsDirty(false);
                        }
                    }
                }
            }
        }

        private void ReadLinkTargets()
        {
            if (FeatureFlags.atbg(18156))
                return;

            // Skips the byte after the group start id. A fresh target list is installed on the
            // workbook before any target is read.
            reader.Skip(1);
            EntryList2 targets = new EntryList2();
            workbook.Worksheets().SetExternalLinks(targets);
            // The current target. Each 361 name record attaches to the target created last, so a
            // target record must come first.
            LinkTarget target = null;
            bool hasWorkbookTarget = false;
            while (true)
            {
                recordType = reader.ReadCompactInt();
                switch (recordType)
                {
                    case 362:
                        ReadColumnTable();
                        break;
                    case 361:
                        buffer = loader.ReadLengthPrefixedBytes(reader);
                        string entryName = RecordSerializer.ReadStringAt(buffer, 0);
                        NameEntry nameEntry = new NameEntry(target);
                        nameEntry.SetName(entryName);
                        target.Items.Add(nameEntry);
                        break;
                    case 356:
                    case 359:
                    case 360:
                        length = reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    case 358:
                        reader.Skip(1);
                        target = new LinkTarget(NameScope.Hidden);
                        targets.Add(target);
                        break;
                    case 357:
                        reader.Skip(1);
                        hasWorkbookTarget = true;
                        target = new LinkTarget(NameScope.Workbook);
                        targets.Add(target);
                        // The self-link index is the position of the workbook target in the list.
                        book.SetSelfLinkIndex(targets.Count - 1);
                        break;
                    case 355:
                        buffer = loader.ReadLengthPrefixedBytes(reader);
                        string headerKey = RecordSerializer.ReadStringAt(buffer, 0);
                        // The header key looks up connection settings loaded earlier into State.
                        // An id table is read only if the archive holds the entry whose name is
                        // built from the settings' file name.
                        ConnectionSettings settings = (ConnectionSettings)loader.State.GetHeaders()[headerKey];
                        Hashtable idMap = null;
                        string fileName = Path.GetFileName(settings.Location);
                        string idEntryName = FeatureFlags.atbh(402950) + fileName + FeatureFlags.atbh(403000);
                        if (archive.FindEntry(idEntryName, false) != -1)
                        {
                            XmlTextReader xmlReader;

                            xmlReader = PackageLoader.OpenXmlReader(archive, idEntryName);
                            idMap = HeaderWriter.ReadEntryTable(xmlReader);
                            xmlReader.Close();
                        }
                        // The external data comes from the archive entry named by a fixed prefix
                        // plus settings.Location, and SheetImporter fills the new target from it.
                        string dataEntryName = FeatureFlags.atbh(403014) + settings.Location;
                        target = new LinkTarget(NameScope.External);
                        SheetImporter importer = new SheetImporter(loader, target);
                        importer.Read(
                            PackageLoader.ReadEntryBytes(archive, dataEntryName), idMap);
                        targets.Add(target);
                        break;

                    case 667:
                        reader.Skip(1);

                        target = new LinkTarget(NameScope.Local);
                        targets.Add(target);
                        break;

                    case 354:
                        reader.Skip(1);
                        // Ends the group. A workbook target is appended here only when none was
                        // read, so the self-link index is set on both paths. Example: targets
                        // external and hidden with no 357 record get the workbook target at index
                        // 2.
                        if (!hasWorkbookTarget)
                        {
                            target = new LinkTarget(NameScope.Workbook);
                            targets.Add(target);
                            book.SetSelfLinkIndex(targets.Count - 1);
                        }
                        return;
                    default:
                        length = reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                }
            }
        }

        [FlagAttribute(true)]
        private void ReadColumnTable()
        {
            // With flag 18160 off, the payload is still read and discarded, so the stream stays
            // aligned.
            if (FeatureFlags.atbg(18160))
            {
                // Replaces the external sheet spans with those in the payload: a count at offset
                // 0, then count triples of ints at 4 + 12 * i, 8 + 12 * i and 12 + 12 * i, each
                // narrowed to ushort. Example: i = 1 reads offsets 16, 20 and 24.
                book.ExternalSheets().
                    Clear();

                buffer = loader.ReadLengthPrefixedBytes(reader);
                int count = BitConverter.ToInt32(buffer, 0);
                for (int index = 0; index < count;
                    index ++)
                {
                    int first = BitConverter.ToInt32(buffer, 4 + index * 12);
                    int second = BitConverter.ToInt32(buffer, 8 + index * 12);
                    int third = BitConverter.ToInt32(buffer, 12 + index * 12);
                    book.ExternalSheets().AppendSpan(
                        (ushort)first, (ushort)second,
                        (ushort)third);
                }
            }
            else
                loader.ReadLengthPrefixedBytes(reader);
        }

        internal void ReadDocumentSettings()
        {
            // With flag 18164 off, the payload is consumed and ignored.
            if (FeatureFlags.atbg(18164))
            {
                DocumentInfo info = workbook.kdy.mhl;
                buffer = loader.ReadLengthPrefixedBytes(reader);

                // Bit 0 of byte 0 can only turn the 1904 date system on; a clear bit leaves the
                // setting as it was.
                if ((buffer[0] & 1) != 0)
                    workbook.GetSettings().SetDate1904(true);
                info.mic = ((buffer[0] & 8) >> 3).ToString();
                // Bits 7 and 8 of the int16 at offset 0 give a value from 0 to 3. Example: on a
                // little-endian machine, bytes 0x80 and 0x01 read as 0x0180, and (0x0180 & 384) >>
                // 7 = 3.
                info.mie = ((BitConverter.ToInt16(buffer, 0) & 384) >> 7).ToString();

                info.mid = ((buffer[1] & 4) >> 2).ToString();
                info.mif = ((buffer[1] & 8) >> 3).ToString();

                info.mib = BitConverter.ToInt32(buffer, 4).ToString();

                int position = 8;
                string text = RecordSerializer.ReadPrefixedString(
                    buffer, ref position);
                // An empty string leaves the last author unchanged.
                if (text.Length > 0)
                    workbook.Worksheets().SetLastAuthor(
                        text);
            }
            else
                loader.ReadLengthPrefixedBytes(reader);
        }

        internal void ReadStyleRecord()
        {
            if (FeatureFlags.atbg(18168))
            {
                return;
            }

            // Skips the byte after the group start id, then reads records until 136. Any record
            // other than 158 aborts with CorruptData.
            reader.Skip(1);
            recordType = reader.ReadCompactInt();
            while (recordType != 136)
            {
                switch (recordType)
                {
                    case 158:
                        buffer = loader.ReadLengthPrefixedBytes(
                            reader);
                        // Record 158 holds seven ints: window left, top, width, height, tab ratio,
                        // first visible sheet and active sheet. Flag byte 28 follows, of which
                        // bits 0, 2, 3, 4 and 5 are used. A later 158 record overwrites an earlier
                        // one.
                        book.GetWorkbook().GetSettings().SetWindowLeft(BitConverter.ToInt32(buffer, 0));
                        book.GetWorkbook().GetSettings().SetWindowTop(
                            BitConverter.ToInt32(buffer, 4));
                        book.GetWorkbook().GetSettings().SetWindowWidth(
                            BitConverter.ToInt32(buffer, 8));
                        book.GetWorkbook().GetSettings().SetWindowHeight(
                            BitConverter.ToInt32(buffer, 12));
                        book.GetWorkbook().GetSettings().SetTabRatio(
                            BitConverter.ToInt32(buffer, 16));
                        book.SetFirstVisibleIndex(BitConverter.ToInt32(buffer, 20));
                        book.SetActiveIndex(BitConverter.ToInt32(buffer, 24));
                        book.GetWorkbook().GetSettings().SetWindowHidden(
                            (buffer[28] & 1) != 0);
                        book.GetWorkbook().GetSettings().SetWindowIconic(
                            (buffer[28] & 4) != 0);
                        book.GetWorkbook().GetSettings().SetShowHorizontalScrollBar(
                            (buffer[28] & 8) != 0);
                        book.GetWorkbook().GetSettings().qrk(
                            (buffer[28] & 16) != 0);
                        book.GetWorkbook().GetSettings().qre(
                            (buffer[28] & 32) != 0);
                        break;
                    default:
                        throw new FormulaException(ErrorCode.CorruptData,
                            FeatureFlags.atbh(403024));
                }
                recordType = reader.ReadCompactInt();
            }
            reader.Skip(1);
        }

        internal void ReadSheetRecord()
        {
            if (FeatureFlags.atbg(18172))
            {
                return;
            }

            reader.Skip(1);
            ProgressTracker.Step();
           
            // The sheet list is reset before any sheet record is read. Each sheet is then found or
            // added by name.
            workbook.Worksheets().ResetSheets();

            int index = 0;
            recordType = reader.ReadCompactInt();
            while (recordType != 144)
            {
                switch (recordType)
                {
                    case 156:
                        buffer = loader.ReadLengthPrefixedBytes(reader);

                        // Payload: the sheet id as an int at 4, then the caption and name strings
                        // from offset 8. Byte 0 holds the visibility value.
                        int offset = 4;
                        int sheetId = BitConverter.
                            ToInt32(buffer, 4);
                        offset = sizeof(int) * 2;

                        string caption = RecordSerializer.ReadPrefixedString(
                            buffer, ref offset);
                        string sheetName = RecordSerializer.ReadPrefixedString(
                            buffer, ref offset);
                        Sheet sheet =
                            workbook.Worksheets().GetOrAddSheet(sheetName);
                        sheet.tables = new ClientSession(
                            sheet);

                        // Byte 0 values 1 and 2 pick two visibility modes; any other value leaves
                        // visibility unchanged.
                        if (buffer[0] == 1)
                            sheet.SetVisibilityMode(false, false);
                        else if (buffer[0] == 2)
                            sheet.SetVisibilityMode(false, true);

                        HeaderRegistry registry = null;

                        Book entry =
                            new Book(
                                registry, sheet);

                        // Entries are keyed by their order in this group starting at 0, which mxa
                        // also records. ScriptRunner.RunScript takes the sheet from mxd.
                        entry.mxd = sheet;
                        entry.mxa = index;
                        entry.mxb = sheetId.ToString();
                        entry.mxc = caption;

                        loader.State.GetEntries().
                            Add(index, entry);

                        index++;
                        break;
                    default:
                        throw new FormulaException(ErrorCode.CorruptData,
                            FeatureFlags.atbh(403120));
                }
                recordType = reader.ReadCompactInt();
            }

            // Consumes the byte after the 144 end id.
            reader.Skip(1);
        }
    }
}
