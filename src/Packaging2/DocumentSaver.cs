/*
 * Saves a workbook as a compound file in three steps that must run in this order. First,
 * WriteStorage writes the sheet records into a stream and attaches it to the workbook's own
 * compound file, along with page XML, table caches, property sets, schema parts and embedded
 * media. Next, the compound file is saved to the output. Finally, RestoreState removes the added
 * parts again and undoes the object ids and drawing blocks that ReserveShapes reserved.
 * ReserveShapes leaves its undo data in shapeRecords and savedChunkIndex for RestoreState to use.
 */
using System ;

using BinaryIo;

namespace Packaging2
{
    internal class DocumentSaver
    {
        /// <summary>
        /// The document supplies the settings and the password. The workbook, taken from its
        /// Worksheets(), supplies the sheets and the compound file that is changed during the save.
        /// </summary>
        private Metadata7.Workbook2 document;

        private Runtime2.Workbook2 workbook;

        private Tables5.PackageOptions options;

        /// <summary>
        /// Each slot is set to null once WriteSheets has written that sheet with it.
        /// </summary>
        private Spreadsheet.Biff.SheetWriter[] sheetWriters;

        /// <summary>
        /// Fixed at construction and used by every loop here, so sheets added after the saver is
        /// built are not saved.
        /// </summary>
        private readonly int sheetCount;

        /// <summary>
        /// A copy of the drawing group's chunk index, taken before ids are reserved. RestoreState
        /// copies it back; when it is null, RestoreState clears the drawing group instead.
        /// </summary>
        private Indexing2.ChunkIndex savedChunkIndex;

        /// <summary>
        /// For each sheet, holds the object block header as it was before the save and the number
        /// of objects added, which RestoreState subtracts again.
        /// </summary>
        private Layout3.ShapeRecord[] shapeRecords;

        /// <summary>
        /// Prepares a save of the whole document: the index maps of the save context and one
        /// sheet writer for each sheet.
        /// </summary>
        internal DocumentSaver(Metadata7.Workbook2 document)
        {
            this.document = document;
            this.workbook = document.Worksheets();
            this.options = new Tables5.PackageOptions(document);
            this.sheetCount = this.workbook.Count;
            this.sheetWriters = new Spreadsheet.Biff.SheetWriter[this.sheetCount];
            for (int index = 0; index < this.sheetCount; index++)
            {
                this.sheetWriters[index] = new Spreadsheet.Biff.SheetWriter(this.options, index);
            }
        }

        internal void Save(System.IO.Stream output)
        {
            string tempPath;

            // When tpz is set, the record stream is a temporary file named tpz plus a suffix,
            // deleted afterwards; otherwise it is a memory stream.
            if (this.options.tpz != null)
            {
                tempPath = this.options.tpz + Config2.FeatureFlags.atbh(210916);

                // WriteStorage adds the record stream to the compound file root, so the stream
                // stays open until the compound file's Save has written it. RestoreState runs
                // before disposal and removes the stream from the root again.
                using (System.IO.FileStream tempStream = System.IO.File.Create(tempPath))
                {
                    this.WriteStorage(tempStream);

                    this.workbook.GetCompoundFile().Save(output);

                    this.RestoreState();
                }

                // The file is deleted only after the using block has closed it.
                System.IO.File.Delete(tempPath);
            }
            else
            {
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();

                this.WriteStorage(buffer);

                this.workbook.GetCompoundFile().Save(output);

                // RestoreState must follow Save, because the parts it removes are the ones Save
                // had to write.
                this.RestoreState();

                buffer.Close();
            }
        }

        private void WriteStorage(System.IO.Stream stream)
        {
            if (Config2.FeatureFlags.atbg(6348))
            {
                return;
            }

            ByteStreamWriter writer = new ByteStreamWriter(stream);
            for (int index = 0; index < this.sheetCount; index++)
            {
                // Every sheet is normalized before WriteSheets reads any of them.
                this.workbook.GetSheet(index).NormalizeCells();
            }

            if (this.workbook.GetCompoundFile() == null)
            {
                // A workbook without a compound file gets a new root. If the workbook came from a
                // stream, that original file's root is kept as a subfolder and the workbook is
                // marked as having it attached.
                this.workbook.SetCompoundFile(new Archive2.CompoundFile2(Runtime2.Workbook2.NewRootFolder));

                System.IO.Stream source = this.workbook.GetStream();

                if (source != null)
                {
                    Archive2.CompoundFile2 original = new Archive2.CompoundFile2(source);

                    this.workbook.SetSourceAttached(true);

                    this.workbook.GetCompoundFile().Root.AddFolder(Config2.FeatureFlags.atbh(210934), original.Root);
                }
            }

            this.WriteSheets(writer);

            // The stream is attached after WriteSheets, so it already holds all records when the
            // ciphers below rewrite it.
            this.workbook.GetCompoundFile().Root.Add(Config2.FeatureFlags.atbh(210970), stream);

            // The XML part is built only when GetPages has entries and no such stream exists yet, so a
            // part already present is kept as it is.
            if (this.workbook.GetPages().Count > 0 && this.workbook.GetCompoundFile().Root.GetStream(Config2.FeatureFlags.atbh(210990)) == null)
            {
                System.IO.MemoryStream xmlBuffer = new System.IO.MemoryStream();

                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(xmlBuffer, System.Text.Encoding.UTF8);

                this.workbook.GetPages().pkz = "";

                App.Pages.Serialization.PageSerializer serializer = new App.Pages.Serialization.PageSerializer(this.workbook.GetWorkbook());

                serializer.WriteDocument(xmlWriter);

                xmlWriter.Flush();

                this.workbook.GetCompoundFile().Root.SetStream(Config2.FeatureFlags.atbh(211000), xmlBuffer);
            }

            if (this.workbook.PivotCachesOrNull() != null)
            {
                App.Entries.EntryList2 tables = this.workbook.PivotCachesOrNull();

                if (tables.Count > 0)
                {
                    Folders.Folder tableFolder = this.workbook.GetCompoundFile().Root.GetFolder(Config2.FeatureFlags.atbh(211010));

                    if (tableFolder == null)
                    {
                        // The folder is created with the class id from atbh(211034), and only when
                        // the root lacks one.
                        tableFolder = new Folders.Folder(new System.Guid(Config2.FeatureFlags.atbh(211034)));

                        this.workbook.GetCompoundFile().Root.AddFolder(Config2.FeatureFlags.atbh(211110), tableFolder);
                    }

                    foreach (Spreadsheet.DataTable2 table in tables)
                    {
                        System.IO.MemoryStream tableStream = new System.IO.MemoryStream();

                        table.WriteRecords(tableStream);

                        // Streams are named by the table's Row. An existing name is never
                        // replaced, so when two tables share a Row, only the first one's stream is
                        // kept.
                        string streamName = Formatting2.InvariantFormat.FormatIntWide(table.Row);

                        if (!tableFolder.Contains(streamName))
                        {
                            tableFolder.SetStream(streamName, tableStream);
                        }
                    }
                }
            }

            // Only one cipher is applied, in this order of preference: the workbook's encryption;
            // then its record cipher, which is cleared afterwards; then a rotating cipher built
            // from a non-empty document password. The property sets and schema parts below are
            // added only after this step.
            if (this.workbook.GetEncryption() != null)
            {
                this.ApplyEncryption(stream, this.workbook.GetCompoundFile(), this.workbook.GetEncryption());
            }
            else
            {
                if (this.workbook.GetRecordCipher() != null)
                {
                    this.ApplyRecordFilter(stream, this.workbook.GetCompoundFile(), this.workbook.GetRecordCipher());

                    this.workbook.SetRecordCipher(null);
                }
                else if (this.document.GetSettings().Password() != null && this.document.GetSettings().Password() != "")
                {
                    Checksums2.RotatingCipher cipher = new Checksums2.RotatingCipher(this.document.GetSettings().Password());

                    this.ApplyRotatingCipher(stream, this.workbook.GetCompoundFile(), cipher);
                }
            }

            // The summary set and the custom set are both handed over when either one exists.
            if (this.workbook.SummaryPropertiesOrNull() != null || this.workbook.CustomPropertiesOrNull() != null)
            {
                Metadata4.PropertySetWriter propertyWriter = new Metadata4.PropertySetWriter();

                propertyWriter.WriteSummaryStreams(this.workbook.GetSummary(), this.workbook.GetCustomProperties(), this.workbook.GetCompoundFile().Root);
            }

            // When the setting is on, two schema parts are copied from a document loaded from
            // embedded resource bytes, but only if the first part is missing, so parts already in
            // the file are kept. When the setting is off, the part is removed.
            if (this.workbook.GetWorkbook().GetSettings().WritesSchemaParts())
            {
                System.IO.MemoryStream schemaPart = this.workbook.GetCompoundFile().Root.GetStream(Config2.FeatureFlags.atbh(211134));

                if (schemaPart == null)
                {
                    System.IO.MemoryStream schemaStream = new System.IO.MemoryStream(Resources.ResourceLoader.ReadSchemaBytes());

                    Metadata7.Workbook2 schemaDocument = new Metadata7.Workbook2(schemaStream);

                    schemaPart = schemaDocument.Worksheets().GetCompoundFile().Root.GetStream(Config2.FeatureFlags.atbh(211158));

                    this.workbook.GetCompoundFile().Root[Config2.FeatureFlags.atbh(211182)] = schemaPart;

                    schemaPart = schemaDocument.Worksheets().GetCompoundFile().Root.GetStream(Config2.FeatureFlags.atbh(211206));

                    this.workbook.GetCompoundFile().Root[Config2.FeatureFlags.atbh(211234)] = schemaPart;
                }
            }
            else
            {
                this.workbook.GetCompoundFile().Root.Remove(Config2.FeatureFlags.atbh(211262));
            }

            // Media items are stored only for sheets whose list exists, is not empty and does not
            // pass AllItemsValid. The index stream is added at most once per file.
            for (int sheetIndex = 0; sheetIndex < this.sheetCount; sheetIndex++)
            {
                Spreadsheet3.Sheet sheet = this.workbook.GetSheet(sheetIndex);

                if (sheet.PivotsOrNull() != null)
                {
                    if (!sheet.EnsurePivots().AllItemsValid())
                    {
                        if (sheet.EnsurePivots().Count > 0)
                        {
                            if (this.workbook.GetCompoundFile().Root.GetStream(Config2.FeatureFlags.atbh(211286)) == null)
                            {
                                byte[] indexBytes = Resources.ResourceLoader.ReadIndexBytes();

                                System.IO.MemoryStream indexStream = new System.IO.MemoryStream();

                                indexStream.Write(indexBytes, 0, indexBytes.Length);

                                this.workbook.GetCompoundFile().Root.SetStream(Config2.FeatureFlags.atbh(211306), indexStream);
                            }

                            for (int itemIndex = 0; itemIndex < sheet.EnsurePivots().Count; itemIndex++)
                            {
                                Media.MediaItem item = sheet.EnsurePivots().GetItem(itemIndex);

                                // Modified items get no folder here. Every other item gets a
                                // folder named by a prefix plus its entry id, with contents from
                                // one of four sources: an image file's raw bytes, a new item's
                                // built record, raw bytes that IsZipBytes accepts (opened as a
                                // compound file), or the raw bytes as they are.
                                if (!item.IsModified())
                                {
                                    string folderName = Config2.FeatureFlags.atbh(211326) + Formatting2.InvariantFormat.FormatIntAlt(item.GetEntryId());

                                    if (item.IsImageFile())
                                    {
                                        Folders.Folder imageFolder = new Folders.Folder(item.GetFormatId());

                                        System.IO.MemoryStream imageStream = new System.IO.MemoryStream(item.GetRawData());

                                        imageFolder.SetStream(Config2.FeatureFlags.atbh(211336), imageStream);

                                        this.workbook.GetCompoundFile().Root.AddFolder(folderName, imageFolder);
                                    }
                                    else if (item.IsNew())
                                    {
                                        System.Guid formatId = item.GetFormatId();

                                        // An empty format id falls back to the id derived from the
                                        // item's media kind.
                                        if (formatId == System.Guid.Empty)
                                        {
                                            formatId = Media.MediaItem.KindToGuid(item.GetMediaKind());
                                        }

                                        Folders.Folder newFolder = new Folders.Folder(formatId);

                                        System.IO.MemoryStream recordStream = new System.IO.MemoryStream(item.BuildRecord());

                                        newFolder.SetStream(Config2.FeatureFlags.atbh(211354), recordStream);

                                        this.workbook.GetCompoundFile().Root.AddFolder(folderName, newFolder);
                                    }
                                    else if (App.Spreadsheet.WorkbookUtilities.IsZipBytes(item.GetRawData()))
                                    {
                                        System.IO.MemoryStream rawStream = new System.IO.MemoryStream(item.GetRawData());

                                        Archive2.CompoundFile2 embeddedFile = new Archive2.CompoundFile2(rawStream);

                                        Folders.Folder embeddedRoot = embeddedFile.Root;

                                        // A root without a class id gets the item's format id. The
                                        // kind is detected first when it is Unknown, and the
                                        // format id is derived when it is empty. If the kind stays
                                        // Unknown and the item has no format id, the root id stays
                                        // empty.
                                        if (embeddedRoot.Id == System.Guid.Empty)
                                        {
                                            if (item.GetMediaKind() == bql.FormatKind.Unknown)
                                            {
                                                item.SetMediaKind(App.Spreadsheet.WorkbookUtilities.DetectFormatKind(embeddedFile));
                                            }

                                            if (item.GetMediaKind() != bql.FormatKind.Unknown && item.GetFormatId() == System.Guid.Empty)
                                            {
                                                item.SetFormatId(App.Spreadsheet.WorkbookUtilities.GetFormatGuid(item.GetMediaKind()));
                                            }

                                            embeddedRoot.Id = item.GetFormatId();
                                        }

                                        // A Document-kind file that lacks this inner folder is
                                        // wrapped one level deeper, under a new folder carrying
                                        // the item's format id.
                                        if (item.GetMediaKind() == bql.FormatKind.Document && embeddedRoot.GetFolder(Config2.FeatureFlags.atbh(211382)) == null)
                                        {
                                            Folders.Folder wrapper = new Folders.Folder(item.GetFormatId());

                                            wrapper.AddFolder(Config2.FeatureFlags.atbh(211408), embeddedRoot);

                                            embeddedRoot = wrapper;
                                        }

                                        this.workbook.GetCompoundFile().Root.AddFolder(folderName, embeddedRoot);
                                    }
                                    else
                                    {
                                        Folders.Folder rawFolder = new Folders.Folder(item.GetFormatId());

                                        System.IO.MemoryStream dataStream = new System.IO.MemoryStream(item.GetRawData());

                                        rawFolder.SetStream(Config2.FeatureFlags.atbh(211434), dataStream);

                                        this.workbook.GetCompoundFile().Root.AddFolder(folderName, rawFolder);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void WriteSheets(ByteStreamWriter writer)
        {
            // All sheet writing happens only when atbg(6352) returns true. PrepareCellSizes and
            // ReserveShapes run first, so the reserved objects exist before any sheet is written.
            if (Config2.FeatureFlags.atbg(6352))
            {
                this.PrepareCellSizes();
                this.ReserveShapes();
                writer.GetPosition();
                int[] offsets = new int[this.sheetCount];

                AssemblyWriting.AssemblyImageWriter imageWriter = new AssemblyWriting.AssemblyImageWriter(this.document, this.options);

                // The offsets array is passed in empty, and each entry is later used as the
                // position of a 32-bit slot that receives a sheet's start. WriteAssembly must
                // therefore fill it.
                imageWriter.WriteAssembly(writer, offsets);

                // An out-of-range active sheet index is reset to 0 before GetSheet uses it.
                if (this.workbook.ActiveIndex() >= this.sheetCount)
                {
                    this.workbook.SetActiveIndex(0);
                }

                Spreadsheet3.Sheet activeSheet = this.workbook.GetSheet(this.workbook.ActiveIndex());

                activeSheet.SetBits9And10(true);

                for (
                    int index = 0;
                    index < this.sheetCount;
                    index++)
                {
                    this.options.tpx.Workbook.kjb();
                    long position = writer.GetPosition();

                    // Back-patching: the sheet's start is written into its slot, and the writer
                    // then returns to the end. For example, a slot at 120 and a sheet starting at
                    // 5000 put 5000 at 120, and writing continues at 5000.
                    writer.SeekTo(offsets[index]);

                    writer.WriteUInt32((uint)position);

                    writer.SeekTo(position);

                    Spreadsheet3.Sheet sheet = this.workbook.GetSheet(index);
                    // Dialog sheets are written by TemplateWriter from their first window. Every
                    // other sheet goes through a ModuleWriter that uses that sheet's prepared
                    // SheetWriter.
                    if (sheet.Kind() == agc.ChunkKind.Dialog)
                    {
                        App.Layout.TemplateWriter templateWriter = new App.Layout.TemplateWriter(this.workbook, index, sheet.Windows(), writer);

                        templateWriter.WriteDialogItem(sheet.Windows().GetWindowAt(0));
                    }
                    else
                    {
                        Emission.ModuleWriter moduleWriter = new Emission.ModuleWriter(sheet, this.sheetWriters[index]);

                        moduleWriter.WriteImage(writer);

                        this.sheetWriters[index] = null;
                    }
                }
            }
        }

        private void PrepareCellSizes()
        {
            for (int index = 0; index < this.sheetCount; index++)
            {
                Spreadsheet3.Sheet sheet = this.workbook.GetSheet(index);

                if (sheet.PageBreaksList() != null && sheet.PageBreaksList().Count != 0)
                {
                    foreach (Spreadsheet8.CellValue value in sheet.PageBreaksList())
                    {
                        int width;

                        int height;

                        // The width and height are read for each value but not kept.
                        value.GetSize(out width, out height);
                    }
                }
            }
        }

        private void ReserveShapes()
        {
            // Runs only when atbg(6356) returns true. The snapshot is taken before RegisterBlock
            // and ExtendBlock change the index below; without a drawing group, savedChunkIndex
            // stays null.
            if (Config2.FeatureFlags.atbg(6356))
            {
                if (this.workbook.DrawingGroup() != null)
                {
                    this.savedChunkIndex = new Indexing2.ChunkIndex(this.workbook.DrawingGroup());

                    this.savedChunkIndex.CopyFrom(this.workbook.DrawingGroup().GetClusters());
                }

                this.shapeRecords = new Layout3.ShapeRecord[this.sheetCount];

                for (int index = 0; index < this.sheetCount; index++)
                {
                    Spreadsheet3.Sheet sheet = this.workbook.GetSheet(index);

                    this.shapeRecords[index] = new Layout3.ShapeRecord();

                    if (sheet.LinksOrNull() != null)
                    {
                        // A copy of the header is kept so RestoreState can put it back. A sheet
                        // without links keeps a null anchor, which RestoreState reads as the sign
                        // to drop links created during the save.
                        this.shapeRecords[index].anchor = new Anchors.ShapeAnchor(0);

                        this.shapeRecords[index].anchor.CopyFrom(sheet.EnsureLinks().GetObjectBlock().Header());
                    }

                    int groupingCount = sheet.GroupingCount();

                    int pageBreakCount = sheet.PageBreaksList().ContainsActiveCell() ? 1 : 0;

                    int footerCount = 0;

                    Rows.RowCollection footers;

                    if (sheet.validation != null && sheet.validation.Count > 0)
                    {
                        foreach (Designer.ProjectDocument project in sheet.validation)
                        {
                            footers = project.Footers();

                            footerCount = footerCount + footers.Count();
                        }
                    }

                    // This is the number of objects the sheet needs: its groupings, one more when
                    // the page break list contains the active cell, and all footer rows of its
                    // validation projects. For example, 2 groupings, an active cell and 3 footer
                    // rows give 6.
                    int total = groupingCount + pageBreakCount + footerCount;

                    if (total != 0)
                    {
                        this.shapeRecords[index].depth = total;

                        if (sheet.LinksOrNull() != null)
                        {
                            // RegisterBlock returns -1 when the shape id has no block, or when
                            // asul plus total is not between 1024 and 2047; the header offset then
                            // stays as it was.
                            int offset = this.workbook.DrawingGroup().GetClusters().RegisterBlock(sheet.EnsureLinks().GetObjectBlock().Header().ShapeId, total);

                            if (offset != -1)
                            {
                                sheet.EnsureLinks().GetObjectBlock().Header().Offset = offset;
                            }
                        }

                        if (sheet.GroupingCount() != 0)
                        {
                            Cells2.FormulaCell groupingCell = new Cells2.FormulaCell(sheet.EnsureLinks(), sheet.EnsureGrouping());

                            // One cell stands for all groupings, so the ids, offset and level move
                            // on by the remaining groups - 1. For example, 3 groupings move them
                            // by 2.
                            sheet.EnsureLinks().Add(groupingCell);

                            int groups = sheet.GroupingCount();

                            gl.ItemList links = sheet.EnsureLinks();

                            links.SetMaxObjectId(links.GetMaxObjectId() + ((groups - 1)));

                            Anchors.ShapeAnchor offsetAnchor = sheet.EnsureLinks().GetObjectBlock().Header();

                            offsetAnchor.Offset = offsetAnchor.Offset + ((groups - 1));

                            Anchors.ShapeAnchor levelAnchor = sheet.EnsureLinks().GetObjectBlock().Header();

                            levelAnchor.Level = levelAnchor.Level + ((groups - 1));

                            this.workbook.DrawingGroup().GetClusters().ExtendBlock(sheet.EnsureLinks().GetObjectBlock().Header().ShapeId, groups - 1);
                        }

                        if (sheet.PageBreaksList().ContainsActiveCell())
                        {
                            Cells2.FormulaCell pageBreakCell = new Cells2.FormulaCell(sheet.EnsureLinks(), sheet.PageBreaksList());

                            sheet.EnsureLinks().Add(pageBreakCell);

                            // The page break list records the id that the new cell received.
                            sheet.PageBreaksList().SetPendingIndex(pageBreakCell.GetObjectId());
                        }

                        if (sheet.validation != null && sheet.validation.Count > 0)
                        {
                            foreach (Designer.ProjectDocument project in sheet.validation)
                            {
                                Rows.RowCollection rows = project.Footers();

                                if (rows.Count() != 0)
                                {
                                    Cells2.FormulaCell footerCell = new Cells2.FormulaCell(sheet.EnsureLinks(), project);

                                    sheet.EnsureLinks().Add(footerCell);

                                    // Each project with footer rows gets one cell, whose id is
                                    // kept in revision. The ids then move on by the remaining rows
                                    // - 1, as for groupings.
                                    rows.revision = footerCell.GetObjectId();

                                    gl.ItemList links = sheet.EnsureLinks();

                                    links.SetMaxObjectId(links.GetMaxObjectId() + ((rows.Count() - 1)));

                                    Anchors.ShapeAnchor offsetAnchor = sheet.EnsureLinks().GetObjectBlock().Header();

                                    offsetAnchor.Offset = offsetAnchor.Offset + ((rows.Count() - 1));

                                    Anchors.ShapeAnchor levelAnchor = sheet.EnsureLinks().GetObjectBlock().Header();

                                    levelAnchor.Level = levelAnchor.Level + ((rows.Count() - 1));

                                    this.workbook.DrawingGroup().GetClusters().ExtendBlock(sheet.EnsureLinks().GetObjectBlock().Header().ShapeId, rows.Count() - 1);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void RestoreState()
        {
            if (Config2.FeatureFlags.atbg(6360))
            {
                return;
            }

            this.workbook.GetCompoundFile().Root.Remove(Config2.FeatureFlags.atbh(211454));

            if (this.workbook.SummaryPropertiesOrNull() != null)
            {
                this.workbook.GetCompoundFile().Root.Remove(Config2.FeatureFlags.atbh(211474));

                this.workbook.GetCompoundFile().Root.Remove(Config2.FeatureFlags.atbh(211516));
            }

            if (this.workbook.PivotCachesOrNull() != null)
            {
                App.Entries.EntryList2 tables = this.workbook.PivotCachesOrNull();

                if (tables.Count > 0)
                {
                    Folders.Folder tableFolder = this.workbook.GetCompoundFile().Root.GetFolder(Config2.FeatureFlags.atbh(211574));

                    // Table streams are removed under the same Row-based names they were added
                    // with.
                    foreach (Spreadsheet.DataTable2 table in tables)
                    {
                        string streamName = Formatting2.InvariantFormat.FormatIntWide(table.Row);

                        tableFolder.Remove(streamName);
                    }
                }
            }

            for (int index = 0; index < this.sheetCount; index++)
            {
                Spreadsheet3.Sheet sheet = this.workbook.GetSheet(index);

                gl.ItemList links = sheet.LinksOrNull();

                if (links != null)
                {
                    Layout3.ShapeRecord record = this.shapeRecords[index];

                    if (record != null)
                    {
                        links.SetMaxObjectId(links.GetMaxObjectId() - record.depth);

                        // A null anchor means the sheet had no links before the save, so the list
                        // created for it is dropped. Otherwise the saved header is copied back.
                        if (record.anchor == null)
                        {
                            sheet.SetLinks(null);

                        }
                        else
                        {
                            links.GetObjectBlock().Header().CopyFrom(record.anchor);
                        }
                    }

                    for (int itemIndex = 0; itemIndex < links.Count; itemIndex++)
                    {
                        bwq.ItemKind kind = links.GetAt(itemIndex).GetKind();

                        if (kind == bwq.ItemKind.Media)
                        {
                            Media.MediaItem media = (Media.MediaItem)links.GetAt(itemIndex);

                            // Media folders added for unmodified items are removed by the same
                            // prefix-plus-entry-id name.
                            if (!media.IsModified())
                            {
                                this.workbook.GetCompoundFile().Root.Remove(Config2.FeatureFlags.atbh(211598) + Formatting2.InvariantFormat.FormatIntAlt(media.GetEntryId()));
                            }
                        }
                    }
                }
            }

            if (this.savedChunkIndex != null)
            {
                // The chunk index returns to its snapshot, discarding blocks added by
                // RegisterBlock and ExtendBlock.
                this.workbook.DrawingGroup().GetClusters().CopyFrom(this.savedChunkIndex);
            }
            else
            {
                this.workbook.SetDrawingGroup(null);
            }
        }

        /// <summary>
        /// Each of the three cipher helpers rewrites the record stream from its current position
        /// and then restores that position. It then rewrites every part in one named folder and
        /// rewinds each part to 0; if the folder is missing, only the record stream is rewritten.
        /// Every part must be a MemoryStream, or the cast throws.
        /// </summary>
        private void ApplyRotatingCipher(System.IO.Stream stream, Archive2.CompoundFile2 file, Checksums2.RotatingCipher cipher)
        {
            StreamPatching.StreamRewriter rewriter = new StreamPatching.StreamRewriter();

            long position = stream.Position;

            rewriter.RewriteStreamSecond(stream, cipher);

            stream.Position = position;

            Folders.Folder folder = file.Root.GetFolder(Config2.FeatureFlags.atbh(211608));

            if (folder == null)
            {
                return;
            }

            for (int index = 0; index < folder.Count; index++)
            {
                System.IO.MemoryStream part = (System.IO.MemoryStream)folder.GetByIndex(index);

                rewriter.RewriteStreamSecond(part, cipher);

                part.Position = 0L;
            }
        }

        private void ApplyEncryption(System.IO.Stream stream, Archive2.CompoundFile2 file, ln.Encryption2 encryption)
        {
            StreamPatching.StreamRewriter rewriter = new StreamPatching.StreamRewriter();

            long position = stream.Position;

            rewriter.ApplyCipher(stream, encryption);

            stream.Position = position;

            Folders.Folder folder = file.Root.GetFolder(Config2.FeatureFlags.atbh(211632));

            if (folder == null)
            {
                return;
            }

            for (int index = 0; index < folder.Count; index++)
            {
                System.IO.MemoryStream part = (System.IO.MemoryStream)folder.GetByIndex(index);

                rewriter.ApplyCipher(part, encryption);

                part.Position = 0L;
            }
        }

        private void ApplyRecordFilter(System.IO.Stream stream, Archive2.CompoundFile2 file, Network.Encryption.PacketCipher cipher)
        {
            StreamPatching.StreamRewriter rewriter = new StreamPatching.StreamRewriter();

            long position = stream.Position;

            rewriter.ApplyRecordFilter(stream, cipher);

            stream.Position = position;

            Folders.Folder folder = file.Root.GetFolder(Config2.FeatureFlags.atbh(211656));

            if (folder == null)
            {
                return;
            }

            for (int index = 0; index < folder.Count; index++)
            {
                System.IO.MemoryStream part = (System.IO.MemoryStream)folder.GetByIndex(index);

                // The cipher is reset before each part, so every part is filtered from the same
                // starting state. The record stream, by contrast, is filtered with whatever state
                // the cipher already had.
                cipher.Reset();

                rewriter.ApplyRecordFilter(part, cipher);

                part.Position = 0L;
            }
        }
    }
}
