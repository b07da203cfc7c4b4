/*
 * Prepares one worksheet for row-by-row HTML output. The constructor works out how far the sheet
 * reaches: its last row from cell data, merged regions and drawing items, and its last column from
 * cell contents, text overflow, merged regions and drawing items. It then groups columns into
 * width/style blocks and builds sorted lists of merged regions, hyperlinks, reference ranges and
 * exported pictures. CreateSlice is then called once per row. Each call hands that row the list
 * entries it covers and drops entries that end above it, so calls must come in ascending row
 * order. Column pixel widths are cached per column in sizeCache.
 */
using bk = Cells4;
namespace TileExport
{
    using Spreadsheet3;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Holds per-sheet layout state for one export. The four range/picture lists are consumed
    /// destructively as rows are sliced, so each instance serves a single pass over the sheet.
    /// </summary>
    internal class TileExporter
    {
        private Sheet sheet;
        /// <summary>
        /// Merged regions sorted by RangeComparer. Entries whose RowEnd lies above the row being
        /// sliced are removed, and the field becomes null once none remain or when the sheet has
        /// none.
        /// </summary>
        private ArrayList mergedRanges;
        /// <summary>
        /// Hyperlink models sorted by BandComparer and matched to rows by their Target extent. Like
        /// mergedRanges, this shrinks as rows pass and is null when empty.
        /// </summary>
        private ArrayList hyperlinks;
        /// <summary>
        /// Extents of matched records that resolve to this sheet's name. It stays null when there
        /// are no records or none of them resolve to this sheet.
        /// </summary>
        private ArrayList referenceRanges;
        /// <summary>
        /// ItemLayout entries for every drawing item that got a file name, sorted by EntryComparer.
        /// It stays null when the sheet has no drawing items.
        /// </summary>
        private ArrayList pictures;
        private int firstIndex;
        private int lastIndex;
        /// <summary>
        /// BlockInfo entries covering columns 0 through lastIndex in order, with adjacent matching
        /// columns folded together.
        /// </summary>
        private ArrayList columnBlocks;
        private FontSources.FontSourceContext context;
        /// <summary>
        /// Maps a boxed column index to its boxed inner pixel width. A missing key reads as null,
        /// which GetSize treats as not yet measured.
        /// </summary>
        private System.Collections.Hashtable sizeCache;
        /// <summary>
        /// The sourcePath given to the constructor, handed unchanged to every row builder
        /// CreateSlice makes.
        /// </summary>
        private string namePrefix;

        /// <summary>
        /// Prepares one sheet for the web page writer: the last row (firstIndex) and column
        /// (lastIndex) the page shows, the column blocks, and the merged regions, hyperlinks,
        /// reference ranges and pictures the rows take up, the pictures exported as they are
        /// collected. sourcePath is where the page's supplementary files are referred to from
        /// (also the prefix of picture names), keyPrefix the prefix of archive keys in a
        /// single-file page.
        /// </summary>
        internal TileExporter(FontSources.FontSourceContext context, Sheet sheet, bnk.ReportWriter writer, string sourcePath, string keyPrefix, string imageFolder, string imageTitle, Options3.HtmlSaveOptions options)
        {
            this.context = context;
            this.sheet = sheet;
            this.namePrefix = sourcePath;
            // The cache must exist before FindLastColumn runs, because that method measures text
            // overflow through GetSize.
            this.sizeCache = new System.Collections.Hashtable();
            this.columnBlocks = new ArrayList();
            // Both bounds are computed before BuildColumnBlocks, which walks columns 0 through
            // lastIndex.
            this.firstIndex = this.FindLastRow();
            this.lastIndex = this.FindLastColumn();
            this.BuildColumnBlocks();
            this.PrepareMergedRanges();
            this.PrepareHyperlinks();
            this.PrepareReferenceRanges();
            // Pictures are collected last. Nothing above depends on them, and the export writes
            // image files or resources as a side effect.
            this.CollectPictures(writer, sourcePath, keyPrefix, imageFolder, imageTitle, options);
        }

        /// <summary>
        /// Returns the sheet this exporter was built for.
        /// </summary>
        internal Sheet GetDocument() =>
            this.sheet;

        /// <summary>
        /// The last column the page shows, as found by FindLastColumn.
        /// </summary>
        internal int GetLastIndex() =>
            this.lastIndex;

        /// <summary>
        /// The last row the page shows, as found by FindLastRow, despite the field's name.
        /// </summary>
        internal int GetFirstIndex() =>
            this.firstIndex;

        /// <summary>
        /// Builds the sorted pictures list by giving each top-level drawing item a file reference
        /// and, without encryption, writing its image. With encryption, the name is whatever the
        /// encryption object returns for the item, and no image is written here. Items whose
        /// rendering fails, returns null or yields no name are left out.
        /// </summary>
        private void CollectPictures(bnk.ReportWriter writer, string sourcePath, string keyPrefix, string imageFolder, string imageTitle, Options3.HtmlSaveOptions options)
        {
            gl.ItemList items = this.sheet.LinksOrNull();
            // With no items, pictures stays null, and AssignPictures then does nothing for every
            // row.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // basePath stays empty under encryption. Otherwise it is the relative folder prefixed
            // to every stored file reference.
            string basePath = "";
            brw.Encryption2 encryption = this.context.TextSettings.GetEncryption();
            if (encryption == null)
            {
                basePath = this.context.GetBasePath(sourcePath);
            }
            this.pictures = new ArrayList();
            // Media and Picture items are looked up in this table by their 1-based index minus
            // one. For example, GetImageIndex 3 reads key 2, and a missing key gives null, so the
            // item is dropped.
            Hashtable mappings = this.context.Mappings;
            for (int index = 0; index < items.Count; index++)
            {
                bwf.DrawingObject item = items.GetAt(index);
                // Items that belong to a parent are skipped here and get no entry of their own.
                if (item.HasParent())
                {
                    continue;
                }
                string fileName = null;
                if (encryption != null)
                {
                    object result = encryption.nkt(new Interop.ComWrapper(item));
                    if (result is string)
                    {
                        fileName = (string)result;
                    }
                }
                else
                {
                    switch (item.GetKind())
                    {
                        case bwq.ItemKind.Diagram:
                        {
                            Diagrams.DiagramShape shape = (Diagrams.DiagramShape)item;
                            // The name is built from fixed pieces, the sheet name, the item's
                            // position in the list and the extension of the configured image
                            // format, then form-encoded.
                            fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(607848), this.sheet.Name(), Config2.FeatureFlags.atbh(607862), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(607868), this.GetExtension(options.GetImageFormat()) });
                            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
                            // SaveShapeImage writes the image with the encoded name alone. Only
                            // the stored reference below gets basePath in front.
                            this.SaveShapeImage(writer, shape, options, basePath, keyPrefix, fileName);
                            fileName = basePath + fileName;
                            break;
                        }
                        case bwq.ItemKind.Chart:
                        {
                            bpr.ChartModel2 chart = ((br.ChartSeries)item).GetChart();
                            Bitmap bitmap;
                            try
                            {
                                // A chart area with no fill is given a solid white fill just for
                                // rendering and set back to no fill afterwards, so the bitmap does
                                // not come out with an empty background.
                                bool restoreFill = false;
                                if (chart.GetChartArea().GetArea().GetFillMode() == bzr.FillMode2.None)
                                {
                                    chart.GetChartArea().GetArea().SetFillMode(bzr.FillMode2.Solid);
                                    chart.GetChartArea().GetArea().SetForegroundColor(Color.White);
                                    restoreFill = true;
                                }
                                bitmap = chart.ConvertToInstanceOfExcelBmpApp();
                                if (restoreFill)
                                {
                                    chart.GetChartArea().GetArea().SetFillMode(bzr.FillMode2.None);
                                }
                                if (bitmap == null)
                                {
                                    // A chart that renders to null, or throws, is skipped entirely
                                    // and gets no picture entry.
                                    continue;
                                }
                            }
                            catch
                            {
                                continue;
                            }
                            fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(607874), this.sheet.Name(), Config2.FeatureFlags.atbh(607888), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(607894), this.GetExtension(options.GetImageFormat()) });
                            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
                            // For HTML output the bitmap goes to a file under
                            // context.baseDirectory, unless the text settings' export-scripts flag
                            // is set. For any other output kind, the chart is rendered again into
                            // memory and stored in the writer's resources.
                            if (writer.GetOutputKind() == bp.OutputKind.Html)
                            {
                                if (!this.context.TextSettings.GetExportScripts())
                                {
                                    Directory.CreateDirectory(this.context.baseDirectory);
                                    string path = this.context.baseDirectory + fileName;
                                    bitmap.Save(path, options.GetImageFormat());
                                }
                            }
                            else
                            {
                                MemoryStream stream = new MemoryStream();
                                boh.ExportOptions exportOptions = new boh.ExportOptions();
                                exportOptions.SetImageFormat(options.GetImageFormat());
                                exportOptions.SetImageFormat(options.GetImageFormat());
                                chart.ConvertToInstanceOfExcelBmpApp(stream, exportOptions);
                                byte[] data = stream.ToArray();
                                // The resource key is keyPrefix, then basePath with one fixed
                                // substring replaced, then the file name. All image branches and
                                // SaveShapeImage build the key the same way.
                                writer.GetResources().Add(keyPrefix + basePath.Replace(Config2.FeatureFlags.atbh(607900), Config2.FeatureFlags.atbh(607906)) + fileName, data);
                            }
                            fileName = basePath + fileName;
                            break;
                        }
                        case bwq.ItemKind.Image:
                        {
                            // Plain images use default render options for the bitmap and are
                            // always written as JPEG, whatever format the options ask for.
                            boh.ExportOptions renderOptions = new boh.ExportOptions();
                            Bitmap bitmap;
                            try
                            {
                                bitmap = item.ToBitmap(renderOptions);
                                if (bitmap == null)
                                {
                                    continue;
                                }
                            }
                            catch
                            {
                                continue;
                            }
                            // Unlike the other kinds, this name takes no extension from
                            // GetExtension; its last fixed piece ends the name.
                            fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(607912), this.sheet.Name(), Config2.FeatureFlags.atbh(607926), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(607932) });
                            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
                            if (writer.GetOutputKind() == bp.OutputKind.Html)
                            {
                                if (!this.context.TextSettings.GetExportScripts())
                                {
                                    Directory.CreateDirectory(this.context.baseDirectory);
                                    string path = this.context.baseDirectory + fileName;
                                    bitmap.Save(path, ImageFormat.Jpeg);
                                }
                            }
                            else
                            {
                                MemoryStream stream = new MemoryStream();
                                boh.ExportOptions exportOptions = new boh.ExportOptions();
                                exportOptions.SetImageFormat(ImageFormat.Jpeg);
                                exportOptions.SetImageFormat(ImageFormat.Jpeg);
                                item.ToImage(stream, exportOptions);
                                byte[] data = stream.ToArray();
                                writer.GetResources().Add(keyPrefix + basePath.Replace(Config2.FeatureFlags.atbh(607944), Config2.FeatureFlags.atbh(607950)) + fileName, data);
                            }
                            fileName = basePath + fileName;
                            break;
                        }
                        case bwq.ItemKind.Control:
                        {
                            Gadgets.ImageControl control = (Gadgets.ImageControl)item;
                            fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(607956), this.sheet.Name(), Config2.FeatureFlags.atbh(607986), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(607992), this.GetExtension(options.GetImageFormat()) });
                            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
                            this.SaveShapeImage(writer, control, options, basePath, keyPrefix, fileName);
                            fileName = basePath + fileName;
                            break;
                        }
                        case bwq.ItemKind.Media:
                        {
                            // With no mappings, a Media item gets no file name and so no picture
                            // entry.
                            if (mappings == null || mappings.Count <= 0)
                            {
                                break;
                            }
                            object mapped = mappings[((Media.MediaItem)item).GetCurrentIndex() - 1];
                            if (mapped != null)
                            {
                                fileName = (string)mapped;
                            }
                            break;
                        }
                        case bwq.ItemKind.Picture:
                        {
                            if (mappings == null || mappings.Count <= 0)
                            {
                                break;
                            }
                            object mapped = mappings[((Imaging.PictureElement)item).GetImageIndex() - 1];
                            if (mapped != null)
                            {
                                fileName = (string)mapped;
                            }
                            break;
                        }
                        case bwq.ItemKind.Drawing:
                        {
                            // Drawing items render as PNG in SaveDrawingImage, which returns null
                            // on failure, so the item is skipped.
                            string savedName = this.SaveDrawingImage(writer, keyPrefix, basePath, item, index);
                            if (savedName == null)
                            {
                                continue;
                            }
                            fileName = basePath + savedName;
                            break;
                        }
                        case bwq.ItemKind.Equation:
                        {
                            Formulas4.FormulaCell formula = (Formulas4.FormulaCell)item;
                            fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(607998), this.sheet.Name(), Config2.FeatureFlags.atbh(608026), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(608032), this.GetExtension(options.GetImageFormat()) });
                            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
                            this.SaveShapeImage(writer, formula, options, basePath, keyPrefix, fileName);
                            fileName = basePath + fileName;
                            break;
                        }
                    }
                }
                // Only items that reached a file name become ItemLayout entries, keyed with the
                // item's index in the original list.
                if (fileName != null)
                {
                    this.pictures.Add(new Layout7.ItemLayout(item, index, fileName));
                }
            }
            // The list is copied to an array, sorted with EntryComparer, and copied back.
            // AssignPictures stops scanning early, so it depends on this order.
            int count = this.pictures.Count;
            Layout7.ItemLayout[] sorted = new Layout7.ItemLayout[count];
            for (int i = 0; i < count; i++)
            {
                sorted[i] = (Layout7.ItemLayout)this.pictures[i];
            }
            IComparer comparer = new akv.EntryComparer();
            Array.Sort(sorted, comparer);
            this.pictures = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                this.pictures.Add(sorted[i]);
            }
        }

        /// <summary>
        /// Renders a shape-like item in the configured image format. For HTML output it saves a
        /// file under context.baseDirectory unless options.GetExportScripts() is set, and skips
        /// saving if the bitmap is null. For other outputs it adds the rendered bytes to the
        /// writer's resources. The caller supplies an already encoded file name.
        /// </summary>
        private void SaveShapeImage(bnk.ReportWriter writer, bwf.DrawingObject shape, Options3.HtmlSaveOptions options, string basePath, string keyPrefix, string fileName)
        {
            if (writer.GetOutputKind() == bp.OutputKind.Html)
            {
                if (options.GetExportScripts())
                {
                    return;
                }
                Directory.CreateDirectory(this.context.baseDirectory);
                string path = this.context.baseDirectory + fileName;
                boh.ExportOptions renderOptions = new boh.ExportOptions();
                renderOptions.SetImageFormat(options.GetImageFormat());
                renderOptions.SetImageFormat(options.GetImageFormat());
                Bitmap bitmap = shape.ToBitmap(renderOptions);
                if (bitmap == null)
                {
                    return;
                }
                bitmap.Save(path, options.GetImageFormat());
                return;
            }
            MemoryStream stream = new MemoryStream();
            boh.ExportOptions exportOptions = new boh.ExportOptions();
            exportOptions.SetImageFormat(options.GetImageFormat());
            exportOptions.SetImageFormat(options.GetImageFormat());
            shape.ToImage(stream, exportOptions);
            byte[] data = stream.ToArray();
            writer.GetResources().Add(keyPrefix + basePath.Replace(Config2.FeatureFlags.atbh(608038), Config2.FeatureFlags.atbh(608044)) + fileName, data);
        }

        /// <summary>
        /// Returns the format's ToString text, which the callers append to the file name as the
        /// extension.
        /// </summary>
        private string GetExtension(ImageFormat format) =>
            format.ToString();

        /// <summary>
        /// Renders a drawing item as PNG and returns its encoded file name without basePath, or
        /// null if rendering throws or gives no bitmap. Like the other branches, it saves a file
        /// for HTML output unless export scripts are on, and stores a keyed resource otherwise.
        /// </summary>
        private string SaveDrawingImage(bnk.ReportWriter writer, string keyPrefix, string basePath, bwf.DrawingObject shape, int index)
        {
            boh.ExportOptions renderOptions = new boh.ExportOptions();
            renderOptions.SetImageFormat(ImageFormat.Png);
            string fileName = string.Concat(new string[] { Config2.FeatureFlags.atbh(608050), this.sheet.Name(), Config2.FeatureFlags.atbh(608070), Converters2.EnumTextMapper.FormatInt(index), Config2.FeatureFlags.atbh(608076) });
            fileName = TextFormatting.MarkupHelpers.FormEncode(fileName);
            Bitmap bitmap;
            try
            {
                bitmap = shape.ToBitmap(renderOptions);
                if (bitmap == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
            if (writer.GetOutputKind() == bp.OutputKind.Html)
            {
                if (!this.context.TextSettings.GetExportScripts())
                {
                    Directory.CreateDirectory(this.context.baseDirectory);
                    string path = this.context.baseDirectory + fileName;
                    bitmap.Save(path, ImageFormat.Png);
                }
            }
            else
            {
                MemoryStream stream = new MemoryStream();
                boh.ExportOptions exportOptions = new boh.ExportOptions();
                exportOptions.SetImageFormat(ImageFormat.Png);
                exportOptions.SetImageFormat(ImageFormat.Png);
                shape.ToImage(stream, exportOptions);
                byte[] data = stream.ToArray();
                writer.GetResources().Add(keyPrefix + basePath.Replace(Config2.FeatureFlags.atbh(608088), Config2.FeatureFlags.atbh(608094)) + fileName, data);
            }
            return fileName;
        }

        /// <summary>
        /// The last row is the largest of the row data's own bound, the last cell-store entry, the
        /// end of the last GetMergedRegions region and every drawing item's GetToRow row.
        /// </summary>
        private int FindLastRow()
        {
            // The starting value comes from the row data's own bound query with argument 0; the
            // checks below can only raise it.
            Spreadsheet5.Worksheet2 data = this.sheet.SheetData();
            int lastRow = data.GetLastRowIndexBefore(0);
            if (data.CellStore().Count > 0)
            {
                // Only the last cell-store run is read. Its trackIndex is compared as a row index.
                int lastTrack = data.CellStore().RunAt(data.CellStore().Count - 1).trackIndex;
                if (lastTrack > lastRow)
                {
                    lastRow = lastTrack;
                }
            }
            App.Ranges2.RegionList regions = this.sheet.SheetData().GetMergedRegions();
            if (regions != null && regions.Count > 0)
            {
                Geometry3.Extent region = regions.GetRegion(regions.Count - 1);
                if (lastRow < region.RowEnd)
                {
                    lastRow = region.RowEnd;
                }
            }
            gl.ItemList items = this.sheet.LinksOrNull();
            if (items != null && items.Count > 0)
            {
                // Each drawing item's anchor end row can push the page past the last row holding
                // data.
                for (int i = 0; i < items.Count; i++)
                {
                    bwf.DrawingObject item = items.GetAt(i);
                    int row = item.GetToRow();
                    if (row > lastRow)
                    {
                        lastRow = row;
                    }
                }
            }
            return lastRow;
        }

        /// <summary>
        /// Finds the last column to show. For each cell-store run, cells are scanned from the
        /// right, and the first cell that counts decides that run's extent. A blank cell counts
        /// only if it has a style matching the context catalog. A non-wrapped text cell counts as
        /// reaching as far as its text overflows.
        /// </summary>
        private int FindLastColumn()
        {
            Spreadsheet5.Worksheet2 data = this.sheet.SheetData();
            int lastColumn = data.GetLastColumnIndexOrDefault(0);
            for (int rowIndex = 0; rowIndex < data.CellStore().Count; rowIndex++)
            {
                App.Sequencing.EventList row = data.CellStore().RunAt(rowIndex);
                for (int cellIndex = row.EventCount() - 1; cellIndex >= 0; cellIndex--)
                {
                    Evaluation2.Cell cell = row.GetEventAt(cellIndex);
                    Formatting3.CellStyle style = cell.GetStyle();
                    if (cell.GetValueKind() == bk.CellKind.Blank)
                    {
                        // A styled blank cell still has to be drawn, so it ends the scan for this
                        // run. Blank cells without such a style are passed over to reach cells
                        // further left.
                        if (style != null && TextFormatting.MarkupHelpers.AreEquivalentItems(style, this.context.Catalog))
                        {
                            if (lastColumn < cell.GetColumn())
                            {
                                lastColumn = cell.GetColumn();
                            }
                            break;
                        }
                        continue;
                    }
                    int column = cell.GetColumn();
                    if (!style.WrapText() && cell.GetValueKind() == bk.CellKind.Text)
                    {
                        string text = cell.GetFormattedText();
                        int textWidth = 0;
                        // Rich text width is the sum of each run's measured width. Each run's
                        // width is also stored back into the run's pqi field.
                        if (cell.IsRichText())
                        {
                            ArrayList runs = cell.GetTextRuns();
                            for (int i = 0; i < runs.Count; i++)
                            {
                                aya.EntryItem run = (aya.EntryItem)runs[i];
                                run.pqi = this.context.Options.MeasureTextWidth(run.pqh, run.pqg);
                                textWidth += run.pqi;
                            }
                        }
                        else
                        {
                            textWidth = this.context.Options.MeasureRunWidth(cell.GetStyle(), text);
                        }
                        int covered = 0;
                        // Columns from the cell's own column onward are added up until their total
                        // exceeds the text width plus 5 pixels. For example, text 100 pixels wide
                        // over 64-pixel columns gives 64 (not over 105), then 128, so the text
                        // reaches the next column. If the total never exceeds it through column
                        // 255, the cell's own column is kept.
                        for (int next = column; next <= 255; next++)
                        {
                            covered += this.GetSize(next);
                            if (covered > textWidth + 5)
                            {
                                column = next;
                                break;
                            }
                        }
                    }
                    if (lastColumn < column)
                    {
                        lastColumn = column;
                    }
                    // Only the rightmost deciding cell of each run matters, so the scan of this
                    // run stops here.
                    break;
                }
            }
            // Every region's ColumnEnd and every drawing item's GetToColumn column can widen the range
            // past the cell data.
            App.Ranges2.RegionList regions = this.sheet.SheetData().GetMergedRegions();
            if (regions != null)
            {
                for (int i = 0; i < regions.Count; i++)
                {
                    Geometry3.Extent region = regions.GetRegion(i);
                    if (lastColumn < region.ColumnEnd)
                    {
                        lastColumn = region.ColumnEnd;
                    }
                }
            }
            gl.ItemList items = this.sheet.LinksOrNull();
            if (items != null && items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    bwf.DrawingObject item = items.GetAt(i);
                    int itemColumn = item.GetToColumn();
                    if (itemColumn > lastColumn)
                    {
                        lastColumn = itemColumn;
                    }
                }
            }
            return lastColumn;
        }

        /// <summary>
        /// Turns a stored column format into a block of one column, reading its width from GetSize.
        /// aqtg and Style come from the format.
        /// </summary>
        private chd.BlockInfo CreateColumnBlock(buu.CellFormatBuilder format)
        {
            chd.BlockInfo block = new chd.BlockInfo();
            block.FirstColumn = format.Index();
            block.aqtg = format.StyleIndex();
            block.Style = format.GetStyle();
            block.Width = this.GetSize(format.Index());
            // When IsHidden or method_14 is true, the block is flagged in Hidden and its width becomes
            // zero.
            if (format.IsHidden() || format.IsCollapsed())
            {
                block.Hidden = true;
                block.Width = 0;
            }
            // IsDefault is set for the same values CreateDefaultColumnBlock uses: format value 15 with
            // the sheet's default pixel width.
            if (format.StyleIndex() == 15 && block.Width == this.sheet.SheetData().ColumnWidthPixels())
            {
                block.IsDefault = true;
            }
            return block;
        }

        /// <summary>
        /// Builds the block used for a column with no stored format: style value 15, the workbook's
        /// default style and the sheet's default column pixel width.
        /// </summary>
        private chd.BlockInfo CreateDefaultColumnBlock(int column)
        {
            chd.BlockInfo block = new chd.BlockInfo();
            block.FirstColumn = column;
            block.aqtg = 15;
            block.Style = this.sheet.BookName().GetDefaultStyle();
            block.Width = this.sheet.SheetData().ColumnWidthPixels();
            block.IsDefault = true;
            return block;
        }

        private chd.BlockInfo GetColumnBlock(int column)
        {
            // IndexOf returns -1 when the column has no stored format entry.
            int formatIndex = this.sheet.SheetData().GetCellStore().IndexOf(column);
            if (formatIndex == -1)
            {
                return this.CreateDefaultColumnBlock(column);
            }
            buu.CellFormatBuilder format = this.sheet.SheetData().GetCellStore().GetAt(formatIndex);
            return this.CreateColumnBlock(format);
        }

        /// <summary>
        /// Adjacent columns that CanMerge reports as matching are folded into one block by raising
        /// aqtd. For example, columns 0 to 2 matching and column 3 differing give two blocks, the
        /// first with aqtd raised by two. Columns run from 0 through lastIndex inclusive.
        /// </summary>
        private void BuildColumnBlocks()
        {
            chd.BlockInfo current = null;
            for (int column = 0; column <= this.lastIndex; column++)
            {
                chd.BlockInfo block = this.GetColumnBlock(column);
                if (current != null && current.CanMerge(block))
                {
                    current.aqtd++;
                }
                else
                {
                    if (current != null)
                    {
                        this.columnBlocks.Add(current);
                    }
                    current = block;
                }
            }
            // The last open block is never closed inside the loop, so it is added here. If
            // lastIndex is below 0, no block is made.
            if (current != null)
            {
                this.columnBlocks.Add(current);
            }
        }

        /// <summary>
        /// Returns the column blocks built by BuildColumnBlocks, not the merged regions.
        /// </summary>
        internal ArrayList GetMergedSpans() =>
            this.columnBlocks;

        /// <summary>
        /// Sums the widths of columns 0 through lastIndex inclusive as a long.
        /// </summary>
        internal long GetTotalSize()
        {
            long total = 0L;
            for (int column = 0; column <= this.lastIndex; column++)
            {
                total += this.GetSize(column);
            }
            return total;
        }

        private void PrepareHyperlinks()
        {
            // Hyperlinks are copied out, sorted with BandComparer and kept as an ArrayList. They
            // are null when there are none, so AssignHyperlinks can skip quickly.
            Spreadsheet9.RangeCollection areas = this.sheet.SheetData().HyperlinkAreas();
            int count = areas.Count;
            if (count == 0)
            {
                this.hyperlinks = null;
                return;
            }
            Links.HyperlinkModel[] sorted = new Links.HyperlinkModel[count];
            for (int i = 0; i < count; i++)
            {
                sorted[i] = areas.GetRangeAt(i);
            }
            IComparer comparer = new cnw.BandComparer();
            Array.Sort(sorted, comparer);
            this.hyperlinks = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                this.hyperlinks.Add(sorted[i]);
            }
        }

        private void PrepareReferenceRanges()
        {
            // Each matched record is treated as a hyperlink model and resolved against the
            // workbook's worksheets. Only ranges that resolve to a sheet with this sheet's name
            // are kept.
            ArrayList records = this.context.GetMatchedRecords();
            int count = records.Count;
            if (count == 0)
            {
                this.referenceRanges = null;
                return;
            }
            Geometry3.Extent[] ranges = new Geometry3.Extent[count];
            int found = 0;
            for (int i = 0; i < count; i++)
            {
                string sheetName = null;
                Links.HyperlinkModel link = (Links.HyperlinkModel)records[i];
                Geometry3.Extent range;
                if (TextFormatting.MarkupHelpers.TryGetLookupEntry(this.context.fontCollection.Worksheets(), link, out sheetName, out range) && sheetName == this.sheet.Name())
                {
                    ranges[found] = range;
                    found++;
                }
            }
            if (found == 0)
            {
                // When no record resolves to this sheet, referenceRanges keeps its default null.
                return;
            }
            IComparer comparer = new brl.RangeComparer();
            // Only the first found slots hold ranges, so just that prefix is sorted and copied.
            Array.Sort(ranges, 0, found, comparer);
            this.referenceRanges = new ArrayList(found);
            for (int i = 0; i < found; i++)
            {
                this.referenceRanges.Add(ranges[i]);
            }
        }

        /// <summary>
        /// Copies the merged regions into an array, sorts it with RangeComparer and keeps the
        /// result. It is null when the sheet has none.
        /// </summary>
        private void PrepareMergedRanges()
        {
            App.Ranges2.RegionList regions = this.sheet.SheetData().GetMergedRegions();
            int count = regions.Count;
            if (count == 0)
            {
                this.mergedRanges = null;
                return;
            }
            Geometry3.Extent[] sorted = new Geometry3.Extent[count];
            for (int i = 0; i < count; i++)
            {
                sorted[i] = regions.GetRegion(i);
            }
            IComparer comparer = new brl.RangeComparer();
            Array.Sort(sorted, comparer);
            this.mergedRanges = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                this.mergedRanges.Add(sorted[i]);
            }
        }

        /// <summary>
        /// Gives the row every merged region whose row span includes the row's offset. Regions
        /// ending above this row are then removed for good, so a later call for an earlier row
        /// would miss them.
        /// </summary>
        private void AssignMergeRegions(App.Reporting.CellTooltipBuilder row)
        {
            if (this.mergedRanges == null)
            {
                return;
            }
            int rowIndex = row.RowOffset();
            int count = this.mergedRanges.Count;
            row.MergeRegions = new ArrayList(count);
            ArrayList passed = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                Geometry3.Extent range = (Geometry3.Extent)this.mergedRanges[i];
                if (rowIndex >= range.RowStart && rowIndex <= range.RowEnd)
                {
                    row.MergeRegions.Add(range);
                }
                else
                {
                    // The scan stops at the first region starting below this row. Entries after it
                    // are not examined, which depends on the RangeComparer order.
                    if (rowIndex < range.RowStart)
                    {
                        break;
                    }
                    if (rowIndex > range.RowEnd)
                    {
                        passed.Add(range);
                    }
                }
            }
            for (int i = 0; i < passed.Count; i++)
            {
                this.mergedRanges.Remove(passed[i]);
            }
            // Setting the field to null once the list is empty lets later rows return at the first
            // check.
            if (this.mergedRanges.Count == 0)
            {
                this.mergedRanges = null;
            }
        }

        /// <summary>
        /// Same scan as AssignMergeRegions, applied to referenceRanges: covering ranges are
        /// attached to row.ReferenceRanges, and ranges that end above this row are dropped.
        /// </summary>
        private void AssignReferenceRanges(App.Reporting.CellTooltipBuilder row)
        {
            if (this.referenceRanges == null)
            {
                return;
            }
            int rowIndex = row.RowOffset();
            int count = this.referenceRanges.Count;
            row.ReferenceRanges = new ArrayList(count);
            ArrayList passed = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                Geometry3.Extent range = (Geometry3.Extent)this.referenceRanges[i];
                if (rowIndex >= range.RowStart && rowIndex <= range.RowEnd)
                {
                    row.ReferenceRanges.Add(range);
                }
                else
                {
                    if (rowIndex < range.RowStart)
                    {
                        break;
                    }
                    if (rowIndex > range.RowEnd)
                    {
                        passed.Add(range);
                    }
                }
            }
            for (int i = 0; i < passed.Count; i++)
            {
                this.referenceRanges.Remove(passed[i]);
            }
            if (this.referenceRanges.Count == 0)
            {
                this.referenceRanges = null;
            }
        }

        /// <summary>
        /// Attaches to row.ArrayFormulas each hyperlink whose Target rows include this row.
        /// Hyperlinks whose Target ends above this row are removed.
        /// </summary>
        private void AssignHyperlinks(App.Reporting.CellTooltipBuilder row)
        {
            if (this.hyperlinks == null)
            {
                return;
            }
            int rowIndex = row.RowOffset();
            int count = this.hyperlinks.Count;
            row.ArrayFormulas = new ArrayList(count);
            ArrayList passed = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                Links.HyperlinkModel link = (Links.HyperlinkModel)this.hyperlinks[i];
                Geometry3.Extent area = link.Target;
                if (rowIndex >= area.RowStart && rowIndex <= area.RowEnd)
                {
                    row.ArrayFormulas.Add(link);
                }
                else
                {
                    if (rowIndex < area.RowStart)
                    {
                        break;
                    }
                    if (rowIndex > area.RowEnd)
                    {
                        passed.Add(link);
                    }
                }
            }
            for (int i = 0; i < passed.Count; i++)
            {
                this.hyperlinks.Remove(passed[i]);
            }
            if (this.hyperlinks.Count == 0)
            {
                this.hyperlinks = null;
            }
        }

        /// <summary>
        /// Attaches pictures to the row. GetLeft is compared with the row offset and GetTop with
        /// column bounds. A picture whose row equals this row is attached but kept in the list.
        /// Pictures from earlier rows are dropped.
        /// </summary>
        private void AssignPictures(App.Reporting.CellTooltipBuilder row)
        {
            if (this.pictures == null)
            {
                return;
            }
            int rowIndex = row.RowOffset();
            int count = this.pictures.Count;
            row.Notes = new ArrayList(count);
            ArrayList passed = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                Layout7.ItemLayout picture = (Layout7.ItemLayout)this.pictures[i];
                if (rowIndex == picture.GetLeft())
                {
                    row.Notes.Add(picture);
                }
                else if (rowIndex < picture.GetLeft())
                {
                    // A picture anchored further down can only be pulled into this row through one
                    // of this row's merge regions. Without any, no later picture can match, so the
                    // scan stops.
                    if (row.MergeRegions == null)
                    {
                        break;
                    }
                    for (int j = 0; j < row.MergeRegions.Count; j++)
                    {
                        Geometry3.Extent range = (Geometry3.Extent)row.MergeRegions[j];
                        // If one of this row's merge regions covers the picture's anchor row and
                        // column, the picture is attached to this row now and removed, so it is
                        // not attached again on the row where it is anchored.
                        if (range.RowStart <= picture.GetLeft() && range.RowEnd >= picture.GetLeft() && range.ColumnStart <= picture.GetTop() && range.ColumnEnd >= picture.GetTop())
                        {
                            passed.Add(picture);
                            row.Notes.Add(picture);
                        }
                    }
                }
                else if (rowIndex > picture.GetLeft())
                {
                    passed.Add(picture);
                }
            }
            for (int i = 0; i < passed.Count; i++)
            {
                this.pictures.Remove(passed[i]);
            }
            if (this.pictures.Count == 0)
            {
                this.pictures = null;
            }
        }

        /// <summary>
        /// Builds the per-row builder and fills its lists. AssignMergeRegions must run before
        /// AssignPictures, which reads row.MergeRegions. Rows must be requested in ascending order,
        /// since each call removes entries that end above it.
        /// </summary>
        internal App.Reporting.CellTooltipBuilder CreateSlice(App.Sequencing.EventList events, int index)
        {
            App.Reporting.CellTooltipBuilder row = new App.Reporting.CellTooltipBuilder(this.context, this, events, index, this.context.TextSettings, this.namePrefix);
            this.AssignMergeRegions(row);
            this.AssignHyperlinks(row);
            this.AssignReferenceRanges(row);
            this.AssignPictures(row);
            return row;
        }

        /// <summary>
        /// Sums column widths from start inclusive to end exclusive. For example, SumSizes(2, 5)
        /// adds columns 2, 3 and 4, and start not below end gives 0.
        /// </summary>
        internal int SumSizes(int start, int end)
        {
            int total = 0;
            for (int column = start; column < end; column++)
            {
                total += this.GetSize(column);
            }
            return total;
        }

        /// <summary>
        /// Returns a column's inner pixel width, measuring it once and caching it. Later calls for
        /// the same column return the cached value even if the sheet's width changes.
        /// </summary>
        internal int GetSize(int column)
        {
            object cached = this.sizeCache[column];
            if (cached != null)
            {
                return (int)cached;
            }
            int size = this.sheet.SheetData().GetColumnInnerWidthPixels(column);
            this.sizeCache[column] = size;
            return size;
        }
    }
}
