/*
 * Serializes one worksheet into a binary record stream, with each simple setting written as a
 * 16-bit id, a 16-bit payload length and the value. ModuleWriter.WriteImage drives the whole
 * sequence. It writes a crypto header and then an index record whose slots are still zero. It
 * writes the sheet-level settings, a zeroed dimensions block, the cell data from the supplied
 * SheetWriter and the trailing metadata tables. After the cell data it seeks back to patch the
 * index and the dimensions, using offsets collected by the SheetWriter. The writer's position is
 * always restored so later records append at the end.
 */
namespace Emission
{
    /// <summary>
    /// Holds one sheet together with the workbook objects it needs, so that WriteImage can be
    /// called once to emit the complete sheet stream.
    /// </summary>
    internal class ModuleWriter
    {
        /// <summary>
        /// Source sheet; its accessors supply the settings, notes, protection, filters and other
        /// per-sheet collections written below.
        /// </summary>
        private Spreadsheet3.Sheet sheet;
        /// <summary>
        /// Cached sheet data from the constructor; supplies page setup, outlines, column and row
        /// spans, the cell store, merged regions and hyperlinks.
        /// </summary>
        private Spreadsheet5.Worksheet2 worksheet;
        private Metadata7.Workbook2 book;
        /// <summary>
        /// Runtime workbook reached through the book; supplies encryption info, the default
        /// character width and the context for link serialization.
        /// </summary>
        private Runtime2.Workbook2 runtimeBook;
        /// <summary>
        /// Produces the cell data block and records its row and column bounds plus the relative
        /// offsets that PatchIndex writes into the index.
        /// </summary>
        private Spreadsheet.Biff.SheetWriter sheetWriter;
        /// <summary>
        /// Resolves the sheet data, the book and the runtime book once here, so every write method
        /// shares the same instances.
        /// </summary>
        internal ModuleWriter(Spreadsheet3.Sheet sheet, Spreadsheet.Biff.SheetWriter sheetWriter)
        {
            this.sheet = sheet;
            this.worksheet = this.sheet.SheetData();
            this.book = sheet.BookName();
            this.runtimeBook = this.book.GetRuntimeBook();
            this.sheetWriter = sheetWriter;
        }
        /// <summary>
        /// Emits the sheet in a fixed order: header, index placeholder, settings, dimensions
        /// placeholder, cell data, patches, metadata, end record. The placeholders must be written
        /// before the data they describe, because PatchIndex and WriteDefaultColumnWidth seek back
        /// to absolute positions measured here.
        /// </summary>
        internal void WriteImage(BinaryIo.ByteStreamWriter writer)
        {
            Crypto2.CryptoHeaderRecord headerRecord = new Crypto2.CryptoHeaderRecord(this.sheet.Kind(), this.runtimeBook.EncryptionInfo());
            headerRecord.WriteTo(writer);
            // Absolute start of the index record. WriteDefaultColumnWidth patches slot +16 from
            // it, and PatchIndex patches slots +8, +12 and +20 onward.
            long indexPosition = writer.GetPosition();
            // Reserves one 4-byte slot per pending format id, so the index is sized before any
            // cell data exists.
            this.WriteIndexPlaceholder(writer, this.sheetWriter.pendingFormatIds.GetCount());
            this.WriteImageHeader(writer, indexPosition);
            // Dimensions record with a 14-byte zero payload. PatchIndex later overwrites its first
            // 12 bytes with the row and column bounds.
            writer.WriteInt16Cast(512);
            writer.WriteInt16Cast(14);
            for (int i = 0; i < 14; i++) writer.WriteByte(0);
            // dataStart is the first byte of the cell data. PatchIndex uses it both to find the
            // dimensions payload (dataStart - 14) and to turn the SheetWriter's relative offsets
            // into absolute ones.
            int dataStart = (int)writer.GetPosition();
            this.sheetWriter.WriteTo(writer);
            // Must run after sheetWriter.WriteTo, because the bounds and the offsets are only
            // known once the cells have been written.
            this.PatchIndex(this.sheetWriter, writer, indexPosition, dataStart);
            this.WriteMetadataTables(writer);
            // The cache is cleared only after the metadata tables have been written, so those
            // tables can still read it.
            if (this.book.SaveOptions().ClearCacheAfterSave()) this.worksheet.ClearCache();
            // The empty end record closes the sheet stream and must stay last.
            EmptyRecords.EmptyRecord endRecord = new EmptyRecords.EmptyRecord();
            endRecord.WriteTo(writer);
        }
        /// <summary>
        /// Writes the sheet-level settings that precede the cell data. Each simple flag follows the
        /// pattern id, length 2, value 0 or 1. Doubles are written with length 8. The margins,
        /// gutter, picture, notes and protection records are written only when their data is
        /// present.
        /// </summary>
        internal void WriteImageHeader(BinaryIo.ByteStreamWriter writer, long indexPosition)
        {
            writer.WriteInt16Cast(13);
            writer.WriteInt16Cast(2);
            // Maps the calc mode to a 16-bit value. Manual gives 0, automatic-except-tables gives
            // 65535 (all bits set), and any other mode falls to the default of 1.
            switch (this.sheet.BookName().CalcSettings().GetCalcMode())
            {
                default:
                    writer.WriteInt16Cast(1);
                    break;
                case de.AuthMode.AutomaticExceptTables:
                    writer.WriteUInt16(65535);
                    break;
                case de.AuthMode.Manual:
                    writer.WriteInt16Cast(0);
                    break;
            }
            writer.WriteInt16Cast(12);
            writer.WriteInt16Cast(2);
            writer.WriteUInt16((ushort)this.sheet.BookName().CalcSettings().GetMaxIterations());
            writer.WriteInt16Cast(15);
            writer.WriteInt16Cast(2);
            // The value is inverted: 0 is written when R1C1 references are used and 1 when they
            // are not.
            writer.WriteInt16Cast(this.sheet.BookName().CalcSettings().UsesR1C1() ? 0 : 1);
            writer.WriteInt16Cast(17);
            writer.WriteInt16Cast(2);
            if (this.sheet.BookName().CalcSettings().IsIterationEnabled()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            writer.WriteInt16Cast(16);
            writer.WriteInt16Cast(8);
            writer.WriteDouble(this.sheet.BookName().CalcSettings().GetMaxChange());
            writer.WriteInt16Cast(95);
            writer.WriteInt16Cast(2);
            if (this.sheet.BookName().CalcSettings().RecalcBeforeSave()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            Spreadsheet5.Worksheet2 worksheet = this.sheet.SheetData();
            App.Printing.PageSetup pageSetup = worksheet.SheetObjects();
            writer.WriteInt16Cast(42);
            writer.WriteInt16Cast(2);
            if (pageSetup.GetCenterHorizontally()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            writer.WriteInt16Cast(43);
            writer.WriteInt16Cast(2);
            if (pageSetup.GetCenterVertically()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            writer.WriteInt16Cast(130);
            writer.WriteInt16Cast(2);
            writer.WriteInt16Cast(1);
            // The gutter record is written only when at least one outline depth is above zero. A
            // dimension with depth 0 keeps the record's own default.
            ayq.GutterRecord gutter = null;
            if (worksheet.GetRowOutlineMax() > 0 || worksheet.GetColumnOutlineMax() > 0)
            {
                gutter = new ayq.GutterRecord();
                if (worksheet.GetRowOutlineMax() > 0)
                {
                    // The width grows by 12 per outline level on top of 17, and the level count is
                    // depth + 1. For example, a row outline depth of 2 gives a gutter of 41 and 3
                    // levels.
                    gutter.SetRowGutter((ushort)(17 + worksheet.GetRowOutlineMax() * 12));
                    gutter.SetRowLevels((byte)(worksheet.GetRowOutlineMax() + 1));
                }
                if (worksheet.GetColumnOutlineMax() > 0)
                {
                    gutter.SetColumnGutter((ushort)(17 + worksheet.GetColumnOutlineMax() * 12));
                    gutter.SetColumnLevels((byte)(worksheet.GetColumnOutlineMax() + 1));
                }
                gutter.WriteTo(writer);
            }
            this.WriteSheetFlags(writer);
            writer.WriteInt32(131201);
            // Copies the sheet option bits and then rewrites three of them from current state
            // before emitting the whole buffer. The buffer length follows the type of
            // sheet.options.
            byte[] optionBytes = System.BitConverter.GetBytes(this.sheet.options);
            // Bit 0 of the second byte is cleared when page scaling is used and set otherwise; 254
            // and 1 are the masks for that single bit.
            if (pageSetup.GetUsesScale()) optionBytes[1] &= 254;
            else optionBytes[1] |= 1;
            // In the first byte, 64 marks summary rows below and 128 marks summary columns to the
            // right. 191 and 127 are their clearing masks.
            if (this.sheet.ScrollingState().SummaryRowsBelow) optionBytes[0] |= 64;
            else optionBytes[0] &= 191;
            if (this.sheet.ScrollingState().SummaryColumnsRight) optionBytes[0] |= 128;
            else optionBytes[0] &= 127;
            writer.WriteBuffer(optionBytes);
            this.WriteColumnInfos(writer);
            this.WriteRowInfos(writer);
            bvk.HeaderFooterRecord header = new bvk.HeaderFooterRecord(true);
            header.SetSections(pageSetup.HeaderSections);
            header.WriteTo(writer);
            bvk.HeaderFooterRecord footer = new bvk.HeaderFooterRecord(false);
            footer.SetSections(pageSetup.FooterSections);
            footer.WriteTo(writer);
            writer.WriteInt16Cast(131);
            writer.WriteInt16Cast(2);
            if (pageSetup.GetPrintBlackAndWhite()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            writer.WriteInt16Cast(132);
            writer.WriteInt16Cast(2);
            if (pageSetup.GetPrintRowColHeadings()) writer.WriteInt16Cast(1);
            else writer.WriteInt16Cast(0);
            // A negative centimetre value leaves that margin out. When a margin is present it is
            // written in inches, as an 8-byte double.
            if (pageSetup.GetLeftMarginCm() >= 0d)
            {
                writer.WriteInt16Cast(38);
                writer.WriteInt16Cast(8);
                writer.WriteDouble(pageSetup.GetLeftMarginInches());
            }
            if (pageSetup.GetRightMarginCm() >= 0d)
            {
                writer.WriteInt16Cast(39);
                writer.WriteInt16Cast(8);
                writer.WriteDouble(pageSetup.GetRightMarginInches());
            }
            if (pageSetup.GetTopMarginCm() >= 0d)
            {
                writer.WriteInt16Cast(40);
                writer.WriteInt16Cast(8);
                writer.WriteDouble(pageSetup.GetTopMarginInches());
            }
            if (pageSetup.GetBottomMarginCm() >= 0d)
            {
                writer.WriteInt16Cast(41);
                writer.WriteInt16Cast(8);
                writer.WriteDouble(pageSetup.GetBottomMarginInches());
            }
            // Preserved page-setup data is emitted only when present. The page settings and print
            // setup records follow unconditionally.
            if (pageSetup.GetPreservedData() != null)
            {
                aqt.PreservedDataRecord preserved = new aqt.PreservedDataRecord();
                preserved.SetData(pageSetup.GetPreservedData());
                preserved.WriteTo(writer);
            }
            bcu.PageSettingsRecord settings = new bcu.PageSettingsRecord();
            settings.SetPayload(pageSetup.SerializeToBytes());
            settings.WriteTo(writer);
            bfg.PrintSetupRecord printSetup = new bfg.PrintSetupRecord();
            printSetup.Load(pageSetup);
            printSetup.WriteTo(writer);
            // The picture source may be a list of prebuilt byte chunks, written as they are, or a
            // single byte array, wrapped in a record. Any other type writes nothing.
            object picture = this.sheet.PictureSource();
            if (picture != null)
                if (picture is System.Collections.ArrayList)
                {
                    foreach (byte[] chunk in (System.Collections.ArrayList)picture) writer.WriteBuffer(chunk);
                }
                else if (picture is byte[])
                {
                    avt.BinaryDataRecord pictureRecord = new avt.BinaryDataRecord();
                    pictureRecord.SetData((byte[])picture);
                    pictureRecord.WriteTo(writer);
                }
            // NotesOrNull is checked first so that EnsureNotes is called only when the notes
            // collection already exists.
            if (this.sheet.NotesOrNull() != null && this.sheet.EnsureNotes().Count > 0)
            {
                for (int i = 0; i < this.sheet.EnsureNotes().Count; i++)
                {
                    byq.AttachmentData attachment = this.sheet.EnsureNotes().GetAt(i);
                    cpg.AttachmentWriter attachmentWriter = new cpg.AttachmentWriter(attachment);
                    attachmentWriter.Write(writer);
                }
            }
            // Each protection option that is not allowed gets its own record with value 1. Allowed
            // options write nothing.
            if (this.sheet.IsProtected())
            {
                if (!this.sheet.EnsureProtection().AllowContents())
                {
                    writer.WriteInt16Cast(18);
                    writer.WriteInt16Cast(2);
                    writer.WriteInt16Cast(1);
                }
                if (!this.sheet.EnsureProtection().AllowScenarios())
                {
                    writer.WriteInt16Cast(221);
                    writer.WriteInt16Cast(2);
                    writer.WriteInt16Cast(1);
                }
                if (!this.sheet.EnsureProtection().AllowObjects())
                {
                    writer.WriteInt16Cast(99);
                    writer.WriteInt16Cast(2);
                    writer.WriteInt16Cast(1);
                }
                // A zero hash writes no password record. A nonzero hash is cast to 16 bits and its
                // bytes are written in BitConverter's platform order.
                if (this.sheet.EnsureProtection().PasswordHash() != 0)
                {
                    writer.WriteInt16Cast(19);
                    writer.WriteInt16Cast(2);
                    writer.WriteBuffer(System.BitConverter.GetBytes((short)this.sheet.EnsureProtection().PasswordHash()));
                }
            }
            // Exactly one width record is written per sheet. Here the default width is written
            // when the width is unchanged; otherwise WriteColumnVisibility writes the standard
            // width instead.
            if (!worksheet.WidthChanged()) this.WriteDefaultColumnWidth(writer, (uint)indexPosition);
            this.WriteCellStyles(writer);
            this.WriteAutoFilter(writer);
            // The column table writes itself only when it exists.
            if (this.sheet.ColumnTableOrNull() != null) this.sheet.ColumnTableOrNull().WriteTo(writer);
        }
        /// <summary>
        /// Writes the records that follow the cell data. Almost every section is guarded by a null
        /// or empty check, so an empty sheet produces only the row info and the column visibility
        /// records. The order of the sections is the order they appear in the stream.
        /// </summary>
        internal void WriteMetadataTables(BinaryIo.ByteStreamWriter writer)
        {
            // Link data is serialized only when the links collection exists and has entries.
            if (this.sheet.LinksOrNull() != null && this.sheet.LinksOrNull().Count != 0)
            {
                Excel.Biff.Worksheet.SheetSerializer serializer = new Excel.Biff.Worksheet.SheetSerializer(this.runtimeBook, this.sheet, this.sheet.LinksOrNull(), writer);
                serializer.WriteSheetData();
            }
            // Drawing objects are packed into a single session blob, and only if they have already
            // been created.
            if (this.sheet.SheetData().SheetObjects().GetDrawingObjectsIfCreated() != null && this.sheet.SheetData().SheetObjects().GetDrawingObjectsIfCreated().Count != 0)
            {
                Sessions2.SessionPacket sessionPacket = new Sessions2.SessionPacket();
                sessionPacket.LoadBlob(this.worksheet.SheetObjects().GetDrawingObjectsIfCreated());
                sessionPacket.WriteBlob(writer);
            }
            Excel.Comments.Collections.NoteCollection notes = this.sheet.Drawings();
            // Only notes marked new get a label record. Existing notes are skipped.
            if (this.sheet.Drawings().Count > 0)
            {
                foreach (Excel.Comments.Model.Note note in notes)
                    if (note.IsNew())
                    {
                        Excel.Biff.Labels.LabelRecord label = new Excel.Biff.Labels.LabelRecord();
                        label.WriteLabel((ushort)note.Row(), (byte)note.Column(), note.Shape().ObjectId(), note.IsVisible(), note.Author());
                        label.WriteTo(writer);
                    }
            }
            if (this.sheet.validation != null && this.sheet.validation.Count != 0)
            {
                foreach (Designer.ProjectDocument document in this.sheet.validation)
                {
                    document.Save(writer);
                }
            }
            // The row info record is always written, even when the sheet has no rows.
            Excel.Biff.RowInfo.RowInfoRecord rowInfo = new Excel.Biff.RowInfo.RowInfoRecord(cnu.AlgorithmKind.Biff8);
            rowInfo.Populate(this.sheet);
            rowInfo.WriteTo(writer);
            // The column width record is written only when the reference size differs from 100.
            if (this.sheet.ReferenceSize() != 100)
            {
                Excel.Biff.Defaults.ColumnWidthRecord columnWidth = new Excel.Biff.Defaults.ColumnWidthRecord(this.sheet.ReferenceSize());
                columnWidth.WriteTo(writer);
            }
            // The image record is written only for the Custom orientation value.
            if (this.sheet.OrientationValue() == awu.CalcMode.Custom)
            {
                Excel.Biff.Images.ImageRecord image = new Excel.Biff.Images.ImageRecord();
                image.WriteImageHeader(this.sheet);
                image.WriteTo(writer);
            }
            if (this.sheet.Selection() != null)
            {
                Excel.Biff.Selection.SelectionRecord selection = new Excel.Biff.Selection.SelectionRecord();
                // When Bit3Set is true the full selection is written; otherwise the selection is
                // written as a range.
                if (this.sheet.Bit3Set())
                    selection.WriteSelection(this.sheet.Selection());
                else
                    selection.WriteSelectionRange(this.sheet.Selection());
                selection.WriteTo(writer);
            }
            Excel.Comments.Authors.AuthorList scenarios = this.sheet.ScenariosOrNull();
            if (scenarios != null && scenarios.Count > 0)
            {
                foreach (bbx.GroupInfo scenario in scenarios)
                {
                    asd.ScenarioRecord scenarioRecord = new asd.ScenarioRecord();
                    scenarioRecord.Load(scenario);
                    scenarioRecord.WriteTo(writer);
                }
            }
            this.WriteColumnVisibility(writer);
            if (this.sheet.BindingsOrNull() != null)
            {
                System.Collections.ArrayList bindings = this.sheet.BindingsOrNull();
                if (bindings.Count > 0)
                {
                    foreach (byte[] binding in bindings) writer.WriteBuffer(binding);
                }
            }
            this.WriteShapeGroups(writer);
            this.WriteRegions(writer);
            this.WriteHyperlinks(writer);
            // Writes the list record only when Prepare accepts the breaks. Each break record whose
            // Load returns false is then left out, so the number of written breaks can be smaller
            // than the list count.
            if (this.sheet.PageBreaksList().Count != 0)
            {
                cby.PageBreakListRecord pageBreaks = new cby.PageBreakListRecord();
                if (pageBreaks.Prepare(this.sheet.PageBreaksList()))
                {
                    pageBreaks.WriteTo(writer);
                    for (int i = 0; i < this.sheet.PageBreaksList().Count; i++)
                    {
                        Spreadsheet8.CellValue breakValue = this.sheet.PageBreaksList().GetAt(i);
                        yp.PageBreakRecord breakRecord = new yp.PageBreakRecord(this.sheet);
                        if (breakRecord.Load(breakValue)) breakRecord.WriteTo(writer);
                    }
                }
            }
            if (this.sheet.MergesOrNull() != null)
            {
                System.Collections.ArrayList merges = this.sheet.MergesOrNull();
                if (merges.Count > 0)
                {
                    foreach (byte[] merge in merges) writer.WriteBuffer(merge);
                }
            }
            // The cast to object makes this a reference null check. An empty alias string still
            // passes and is written.
            if ((object)this.sheet.AliasValue() != null)
            {
                Network.Packets2.StringPacket aliasPacket = new Network.Packets2.StringPacket();
                aliasPacket.WriteString(this.sheet.AliasValue());
                aliasPacket.WriteTo(writer);
            }
            if (this.sheet.ChartObjectsList() != null)
            {
                foreach (byte[] chartObject in this.sheet.ChartObjectsList()) writer.WriteBuffer(chartObject);
            }
            // Writes one condition header, then four records per condition in a fixed order.
            if (this.sheet.OutlineOrNull() != null)
            {
                cdj.ConditionList conditions = this.sheet.OutlineOrNull();
                if (conditions.Count > 0)
                {
                    bze.ConditionHeaderRecord conditionHeader = new bze.ConditionHeaderRecord();
                    conditionHeader.WriteTo(writer);
                    // The index i passed to ConditionRecord.Set ties each condition record to its
                    // position in the list.
                    for (int i = 0; i < conditions.Count; i++)
                    {
                        Owners.ActionKey key = conditions.GetAt(i);
                        bma.ConditionRecord conditionRecord = new bma.ConditionRecord();
                        conditionRecord.Set(i, key);
                        conditionRecord.Write(writer);
                        // The parts are loaded and written in the order first, third, second.
                        // Readers of this stream rely on that order, so keep it.
                        avg.ConditionPartRecord part = new avg.ConditionPartRecord();
                        part.LoadFirstPart(key);
                        part.WriteTo(writer);
                        part = new avg.ConditionPartRecord();
                        part.LoadThirdPart(key);
                        part.WriteTo(writer);
                        part = new avg.ConditionPartRecord();
                        part.LoadSecondPart(key);
                        part.WriteTo(writer);
                    }
                }
            }
            if (this.sheet.ProtectionOrNull() != null)
            {
                us.ProtectionRecord protection = new us.ProtectionRecord();
                protection.Load(this.sheet.ProtectionOrNull());
                protection.WriteTo(writer);
            }
            // Each filter becomes its own record, in list order.
            if (this.sheet.filters != null && this.sheet.filters.Count > 0)
            {
                for (int i = 0; i < this.sheet.filters.Count; i++)
                {
                    sy.FilterRecord filterRecord = new sy.FilterRecord();
                    filterRecord.Load(this.sheet.filters.GetAt(i));
                    filterRecord.WriteTo(writer);
                }
            }
            if (this.sheet.ColumnBreaksList() != null)
            {
                bgh.ColumnBreakList entities = this.sheet.ColumnBreaksList();
                for (int i = 0; i < entities.Count; i++)
                {
                    ajp.EntityListData entity = entities.GetAt(i);
                    Messages.ItemListPacket packet = new Messages.ItemListPacket();
                    packet.Encode(entity);
                    packet.WriteTo(writer);
                }
            }
            if (!this.sheet.styles.IsEmpty())
            {
                int tabColor = this.sheet.TabColorIndexValue();
                // The style record is written when the tab color index is not 64 or the style kind
                // is Rgb, and only if styles is not empty.
                if (tabColor != 64 || this.sheet.styles.Kind() == ahc.ValueKind.Rgb)
                {
                    adp.StyleRecord styleRecord = new adp.StyleRecord(tabColor, this.sheet.styles);
                    styleRecord.WriteTo(writer);
                }
            }
        }
        /// <summary>
        /// Writes one column info record covering every column span, or nothing when there are no
        /// spans.
        /// </summary>
        private void WriteColumnInfos(BinaryIo.ByteStreamWriter writer)
        {
            App.ColumnSpans.ColumnSpanCollection columns = this.worksheet.ColumnInfos();
            if (columns.Count > 0)
            {
                ckk.ColInfoRecord record = new ckk.ColInfoRecord(cnu.AlgorithmKind.Biff8);
                record.WriteColumns(columns);
                record.WriteTo(writer);
            }
        }
        /// <summary>
        /// Writes one row info record covering every row span, or nothing when there are no spans.
        /// </summary>
        private void WriteRowInfos(BinaryIo.ByteStreamWriter writer)
        {
            bei.RowSpanCollection rows = this.worksheet.RowInfos();
            if (rows.Count > 0)
            {
                arb.RowInfoRecord record = new arb.RowInfoRecord(cnu.AlgorithmKind.Biff8);
                record.WriteRows(rows);
                record.WriteTo(writer);
            }
        }
        /// <summary>
        /// Writes the default column width and records its absolute position in index slot +16. It
        /// must be called after WriteIndexPlaceholder has reserved that slot.
        /// </summary>
        private void WriteDefaultColumnWidth(BinaryIo.ByteStreamWriter writer, uint indexPosition)
        {
            long position = writer.GetPosition();
            // Seeks back into the index, stores the current position as a 32-bit value, then
            // returns, so the record lands exactly at the position that was stored.
            writer.SeekTo(indexPosition + 16u);
            writer.WriteUInt32((uint)position);
            writer.SeekTo(position);
            pr.DefaultColumnWidthRecord record = new pr.DefaultColumnWidthRecord((ushort)this.worksheet.GetCellStore().GetDefaultWidth());
            record.WriteTo(writer);
        }
        /// <summary>
        /// Writes every cell style record from the cell store, in store order.
        /// </summary>
        private void WriteCellStyles(BinaryIo.ByteStreamWriter writer)
        {
            System.Collections.ArrayList styles = this.worksheet.GetCellStore().GetStyles();
            foreach (bhh.CellStyleRecord style in styles) style.WriteTo(writer);
        }
        /// <summary>
        /// The flags record is always written. Its flags and default row height are filled in only
        /// when the default row height is not negative.
        /// </summary>
        private void WriteSheetFlags(BinaryIo.ByteStreamWriter writer)
        {
            zz.SheetFlagsRecord record = new zz.SheetFlagsRecord();
            if (this.worksheet.DefaultRowHeightTwips() >= 0d) record.WriteFlags(this.worksheet.GetSheetFlags(), (ushort)this.worksheet.DefaultRowHeightTwips());
            record.WriteTo(writer);
        }
        /// <summary>
        /// Reserves the index record: id, payload length, four zeroed 32-bit fields, then one
        /// zeroed slot per format id. For example, count 3 gives a payload length of 28 and 32
        /// bytes in total.
        /// </summary>
        private void WriteIndexPlaceholder(BinaryIo.ByteStreamWriter writer, int count)
        {
            writer.WriteInt16(523);
            writer.WriteInt16((short)(16 + 4 * count));
            writer.WriteInt32(0);
            writer.WriteInt32(0);
            writer.WriteInt32(0);
            writer.WriteInt32(0);
            for (int i = 0; i < count; i++) writer.WriteInt32(0);
        }
        /// <summary>
        /// Fills the placeholders once the cell data is known: the dimensions payload and the index
        /// row range and offsets. It then returns to the end of the stream.
        /// </summary>
        private void PatchIndex(Spreadsheet.Biff.SheetWriter sheetWriter, BinaryIo.ByteStreamWriter writer, long indexPosition, int dataStart)
        {
            int position = (int)writer.GetPosition();
            // dataStart - 14 is the first byte of the 14-byte zero payload written in WriteImage.
            // Only its first 12 bytes are overwritten here.
            writer.SeekTo(dataStart - 14);
            writer.WriteInt32(sheetWriter.firstRow);
            writer.WriteInt32(sheetWriter.lastRow);
            writer.WriteInt16((short)this.sheetWriter.firstColumn);
            writer.WriteInt16((short)this.sheetWriter.maxColumn);
            // Index slots +8 and +12 take the first and last row. Slot +4 is left as written.
            writer.SeekTo(indexPosition + 8L);
            writer.WriteInt32(sheetWriter.firstRow);
            writer.WriteInt32(sheetWriter.lastRow);
            writer.SeekTo(indexPosition + 20L);
            int count = sheetWriter.pendingFormatIds.GetCount();
            // Each SheetWriter offset is relative to the start of the cell data, so adding
            // dataStart makes it absolute. For example, offset 40 with dataStart 1000 is stored as
            // 1040.
            for (int i = 0; i < count; i++) writer.WriteInt32(sheetWriter.pendingFormatIds.GetAt(i) + dataStart);
            writer.SeekTo(position);
        }
        /// <summary>
        /// Writes one visibility record holding a value for every column in the cell store, and
        /// then the standard width record if the width has changed.
        /// </summary>
        private void WriteColumnVisibility(BinaryIo.ByteStreamWriter writer)
        {
            di.ColumnVisibilityRecord record = new di.ColumnVisibilityRecord();
            pk.ColumnCollection columns = this.worksheet.GetCellStore();
            // Every column adds its visibility byte. With no columns, the record is still written,
            // but empty.
            for (int i = 0; i < columns.Count; i++)
            {
                buu.CellFormatBuilder format = columns.GetAt(i);
                record.HideColumn((byte)format.GetVisibility());
            }
            record.WriteTo(writer);
            if (this.worksheet.WidthChanged())
            {
                bqp.StandardWidthRecord widthRecord = new bqp.StandardWidthRecord(this.worksheet.GetCellStore().GetDefaultWidth(), this.runtimeBook.DefaultCharWidth());
                widthRecord.WriteTo(writer);
            }
        }
        /// <summary>
        /// Writes merged regions in records of at most 1024 entries each, or nothing when there are
        /// none.
        /// </summary>
        private void WriteShapeGroups(BinaryIo.ByteStreamWriter writer)
        {
            if (this.worksheet.GetMergedRegions().Count > 0)
            {
                ciq.ShapeGroupRecord record;
                // Exactly 1024 regions still fit in a single record; only larger counts are
                // chunked.
                if (this.worksheet.GetMergedRegions().Count <= 1024)
                {
                    record = new ciq.ShapeGroupRecord(this.worksheet.GetMergedRegions());
                    record.WriteTo(writer);
                }
                else
                {
                    // Each chunk starts where the previous one ended. For example, 2500 regions
                    // give the chunks 0–1024, 1024–2048 and 2048–2500.
                    int start = 0;
                    int end = 1024;
                    while (start < this.worksheet.GetMergedRegions().Count)
                    {
                        ciq.ShapeGroupRecord chunk = new ciq.ShapeGroupRecord(this.worksheet.GetMergedRegions(), start, end);
                        chunk.WriteTo(writer);
                        start = end;
                        // The strict < test clamps the final end to the region count. With 2048
                        // regions, the second chunk ends at 2048 rather than at 1024 + 1024 tested
                        // a second time.
                        if (end + 1024 < this.worksheet.GetMergedRegions().Count) end += 1024;
                        else end = this.worksheet.GetMergedRegions().Count;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the chart regions. A first pass splits any region with more than 1026 rectangles
        /// into extra regions. A second pass writes each region header and its items, keeping some
        /// entries for a trailing pass that writes cell or index records.
        /// </summary>
        private void WriteRegions(BinaryIo.ByteStreamWriter writer)
        {
            if (this.sheet.charts == null) return;
            App.Grid2.RowCollection regions = this.sheet.charts;
            int regionCount = regions.Count;
            if (regionCount < 1) return;
            int maxRects = 1026;
            int index;
            // The loop bound regionCount is fixed before the loop starts, so parts appended during
            // the split are not revisited; each of them holds at most 1026 rectangles.
            for (index = 0; index < regionCount; index++)
            {
                Clipping.ClipRegion region = regions.GetEntry(index);
                int rectCount = region.RectCount();
                if (rectCount > maxRects)
                {
                    // Each copy keeps one window of up to 1026 rectangles. For example, 2500
                    // rectangles give the original 0–1025, a part with 1026–2051 and a part with
                    // 2052–2499.
                    int start = maxRects;
                    while (start < rectCount)
                    {
                        int length = rectCount - start;
                        if (length > maxRects)
                            length = maxRects;
                        Clipping.ClipRegion part = new Clipping.ClipRegion(regions);
                        part.CopyWithClip(region, null);
                        // The tail is trimmed first and then the head, so that the indices used
                        // for the tail stay valid.
                        if (start + length < rectCount) part.Rects.RemoveRange(start + length, rectCount - (start + length));
                        part.Rects.RemoveRange(0, start);
                        regions.AddExistingEntry(part);
                        start += length;
                    }
                    // The original region is truncated only after every part has copied its
                    // rectangles from it.
                    region.Rects.RemoveRange(maxRects, rectCount - maxRects);
                }
            }
            // The count is re-read so that the parts added by the split are written too.
            regionCount = regions.Count;
            System.Collections.ArrayList entries = new System.Collections.ArrayList();
            for (int regionIndex = 0; regionIndex < regionCount; regionIndex++)
            {
                Clipping.ClipRegion region = regions.GetEntry(regionIndex);
                int smallCount = 0;
                int firstEntry = entries.Count;
                int itemCount = region.ItemCount();
                for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                {
                    // smallCount is passed in before it is incremented, so each entry carries the
                    // number of small entries that precede it in the same region.
                    Cells3.CellEntry entry = new Cells3.CellEntry(regionIndex, region.GetItem(itemIndex), smallCount);
                    entries.Add(entry);
                    if (entry.IsSmall()) smallCount++;
                }
                // A region with no small items writes its header and an item packet per entry,
                // then drops those entries so the final pass does not write them again.
                if (smallCount < 1)
                {
                    Packets2.RegionPacket packet = new Packets2.RegionPacket();
                    packet.WriteRegion(region, region.ItemCount(), regionIndex);
                    packet.WriteTo(writer);
                    for (int k = 0; k < itemCount; k++)
                    {
                        App.Packets.ItemPacketWriter itemWriter = new App.Packets.ItemPacketWriter();
                        itemWriter.WritePacket((Cells3.CellEntry)entries[firstEntry + k]);
                        itemWriter.WriteTo(writer);
                    }
                    // Removes from the end down to firstEntry, which keeps the indices of the
                    // remaining entries stable.
                    for (int removeIndex = entries.Count - 1; removeIndex >= firstEntry; removeIndex--) entries.RemoveAt(removeIndex);
                }
                else
                {
                    RegionPackets.SmallRegionPacket smallPacket = new RegionPackets.SmallRegionPacket();
                    smallPacket.WriteRegionSmall(region, smallCount, regionIndex);
                    smallPacket.WriteTo(writer);
                    // The entries are dropped only if every item is small and none requires an
                    // extension. Otherwise all of this region's entries stay for the final pass.
                    bool allRemovable = true;
                    for (int k = 0; k < itemCount; k++)
                    {
                        Cells3.CellEntry entry = (Cells3.CellEntry)entries[firstEntry + k];
                        if (entry.IsSmall())
                        {
                            App.Spreadsheet.Records.FormulaRecord formula = new App.Spreadsheet.Records.FormulaRecord();
                            formula.WriteRecord(entry);
                            formula.WriteTo(writer);
                            if (allRemovable && entry.RequiresExtension())
                                allRemovable = false;
                        }
                        else
                            allRemovable = false;
                    }
                    if (allRemovable)
                    {
                        for (int removeIndex = entries.Count - 1; removeIndex >= firstEntry; removeIndex--) entries.RemoveAt(removeIndex);
                    }
                }
            }
            // Writes every entry still kept. Small entries become a full cell record. The others
            // become an index record at entry.Position, followed by their item packet.
            foreach (Cells3.CellEntry entry in entries)
            {
                Records7.CellRecord cellRecord = new Records7.CellRecord();
                if (entry.IsSmall())
                {
                    cellRecord.WriteRecord(entry);
                    cellRecord.WriteTo(writer);
                }
                else
                {
                    cellRecord.WriteIndex(entry.Position);
                    cellRecord.WriteTo(writer);
                    App.Packets.ItemPacketWriter itemWriter = new App.Packets.ItemPacketWriter();
                    itemWriter.WritePacket(entry);
                    itemWriter.WriteTo(writer);
                }
            }
        }
        /// <summary>
        /// Packs hyperlink and tooltip records into 10000-byte buffers. A buffer is flushed
        /// whenever the next record would not fit, and any remainder is flushed at the end.
        /// </summary>
        private void WriteHyperlinks(BinaryIo.ByteStreamWriter writer)
        {
            if (this.worksheet.HyperlinkAreas().Count > 0)
            {
                byte[] buffer = new byte[10000];
                int offset = 0;
                for (int i = 0; i < this.worksheet.HyperlinkAreas().Count; i++)
                {
                    Links.HyperlinkModel link = this.worksheet.HyperlinkAreas().GetAt(i);
                    // Links with a null or empty address are skipped, together with their screen
                    // tips.
                    if (link.Address != null && link.Address != "")
                    {
                        Hyperlinks.HyperlinkWriter linkWriter = new Hyperlinks.HyperlinkWriter(link.Target, link.TextToDisplay, link.Address, link);
                        // Each record is two header bytes, a 2-byte payload length and the
                        // payload. The strict < test flushes even when a record would exactly fill
                        // the buffer. For example, offset 9900 with payload 96 gives 10000, so the
                        // buffer is flushed first.
                        if (offset < buffer.Length)
                            if (offset + 4 + linkWriter.GetPayload().Length < buffer.Length)
                            {
                                buffer[offset] = 184;
                                buffer[offset + 1] = 1;
                                // Only the first two bytes of the length's BitConverter output are
                                // copied into the length field.
                                System.Array.Copy(System.BitConverter.GetBytes(linkWriter.GetPayloadLength()), 0, buffer, offset + 2, 2);
                                System.Array.Copy(linkWriter.GetPayload(), 0, buffer, offset + 4, linkWriter.GetPayloadLength());
                                offset += 4 + linkWriter.GetPayloadLength();
                            }
                            else
                            {
                                // Flushes only the used part of the buffer, then starts the record
                                // at offset 0 of a fresh buffer.
                                writer.WriteBytes(buffer, offset);
                                buffer = new byte[10000];
                                offset = 0;
                                buffer[0 + 0] = 184;
                                buffer[0 + 1] = 1;
                                System.Array.Copy(System.BitConverter.GetBytes(linkWriter.GetPayloadLength()), 0, buffer, 0 + 2, 2);
                                System.Array.Copy(linkWriter.GetPayload(), 0, buffer, 0 + 4, linkWriter.GetPayloadLength());
                                offset = 0 + (4 + linkWriter.GetPayloadLength());
                            }
                        // A tooltip record follows its link in the same buffer, under the same
                        // fit-or-flush rule.
                        if (link.ScreenTip != null && link.ScreenTip != "")
                        {
                            Tooltips.TooltipWriter tooltip = new Tooltips.TooltipWriter();
                            tooltip.WriteTooltip(link.Target, link.ScreenTip);
                            if (offset + 4 + tooltip.GetPayload().Length < buffer.Length)
                            {
                                // Only the second header byte is set. The first byte keeps the
                                // zero it already holds, because bytes past offset are never
                                // written before this point.
                                buffer[offset + 1] = 8;
                                System.Array.Copy(System.BitConverter.GetBytes(tooltip.GetPayloadLength()), 0, buffer, offset + 2, 2);
                                System.Array.Copy(tooltip.GetPayload(), 0, buffer, offset + 4, tooltip.GetPayloadLength());
                                offset += 4 + tooltip.GetPayloadLength();
                            }
                            else
                            {
                                writer.WriteBytes(buffer, offset);
                                buffer = new byte[10000];
                                offset = 0;
                                buffer[0 + 1] = 8;
                                System.Array.Copy(System.BitConverter.GetBytes(tooltip.GetPayloadLength()), 0, buffer, 0 + 2, 2);
                                System.Array.Copy(tooltip.GetPayload(), 0, buffer, 0 + 4, tooltip.GetPayloadLength());
                                offset = 0 + (4 + tooltip.GetPayloadLength());
                            }
                        }
                    }
                }
                // Flushes the partly filled last buffer; nothing is written if no link produced a
                // record.
                if (offset != 0) writer.WriteBytes(buffer, offset);
            }
        }
        /// <summary>
        /// Writes the autofilter and sort records, only when the grouping count is at least 1.
        /// </summary>
        private void WriteAutoFilter(BinaryIo.ByteStreamWriter writer)
        {
            if (this.sheet.GroupingCount() >= 1)
            {
                if (this.sheet.EnsureGrouping().IsFilterMode()) writer.WriteInt32(155);
                writer.WriteInt16Cast(157);
                writer.WriteInt16Cast(2);
                writer.WriteUInt16((ushort)this.sheet.GroupingCount());
                if (this.sheet.EnsureGrouping().GetColumnFilters() != null && this.sheet.EnsureGrouping().GetColumnFilters().Count > 0)
                {
                    // Stale column filters are refreshed before they are read. Null filter cells
                    // are skipped, so their positions write nothing.
                    if (this.sheet.EnsureGrouping().NeedsRefresh)
                        this.sheet.EnsureGrouping().Refresh();
                    Spreadsheet.Cells.CellCollection filters = this.sheet.EnsureGrouping().GetColumnFilters();
                    for (int i = 0; i < filters.Count; i++)
                    {
                        Grid.Filters.ColumnFilter filter = filters.GetCell(i);
                        if (filter != null)
                        {
                            Formula.FormulaRecord record = new Formula.FormulaRecord();
                            record.ParseRecord(filter);
                            record.WriteTo(writer);
                        }
                    }
                }
                // The sort records are written only when the sort exists and has at least one
                // level: one record for the whole range, then one per level.
                Spreadsheet.Sorting.SortOperation sort = this.sheet.EnsureGrouping().Sort;
                if (sort != null && sort.GetSortLevels().Count > 0)
                {
                    Geometry3.Extent range = sort.GetRange();
                    Notes.CommentRecord sortRecord = new Notes.CommentRecord();
                    sortRecord.WriteRecord(sort, range);
                    sortRecord.WriteTo(writer);
                    foreach (Operands.Operand level in sort.GetSortLevels())
                    {
                        Records6.LinkRecord levelRecord = new Records6.LinkRecord();
                        Geometry3.Extent levelRange;
                        levelRange = default(Geometry3.Extent);
                        // Each level is narrowed to its own line. With SortByRows it keeps the row
                        // level.Index across the range's columns; otherwise it keeps the column
                        // level.Index across the range's rows. For example, range rows 2–10 and
                        // columns 1–4 with Index 3 give rows 2–10 in column 3.
                        if (sort.SortByRows)
                        {
                            levelRange.RowStart = level.Index;
                            levelRange.RowEnd = level.Index;
                            levelRange.ColumnStart = range.ColumnStart;
                            levelRange.ColumnEnd = range.ColumnEnd;
                        }
                        else
                        {
                            levelRange.RowStart = range.RowStart;
                            levelRange.RowEnd = range.RowEnd;
                            levelRange.ColumnStart = level.Index;
                            levelRange.ColumnEnd = level.Index;
                        }
                        levelRecord.WriteRecord(level, levelRange);
                        levelRecord.WriteTo(writer);
                    }
                }
            }
        }
    }
}
