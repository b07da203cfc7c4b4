/*
 * Writes one worksheet's layout as lines of text to a ReportWriter, with every fixed piece of text
 * coming from FeatureFlags.atbh. WriteReport runs in a set order: size totals from the tile
 * exporter, then the merged column spans, then the rows with their row sizes, then a closing line.
 * Each row becomes a CellTooltipBuilder slice made by the exporter. Gaps between stored rows
 * become empty slices, and neighbouring empty, unfiltered slices are merged into one segment. The
 * isFirst field is shared by every segment write, so only the first segment written is marked to
 * always show its count.
 */
namespace LayoutReport
{
    using App.Reporting;
    using Metadata7;
    using App.Sequencing;
    using Spreadsheet3;
    using Evaluation2;
    using FontSources;
    using bnk;
    using Options3;
    using Spreadsheet5;
    using TileExport;
    using chd;
    using em;
    using Config2;
    using blc;
    using hc;
    using Converters2;
    using System;
    using System.Collections;
    using System.Text;

    internal class LayoutReporter
    {
        private ReportWriter writer;
        private Workbook2 workbook;
        private Sheet sheet;
        private ArrayList items;
        private double baseSize;
        private int defaultSize;
        private FontSourceContext fontContext;
        private TileExporter exporter;
        private bool isFirst;
        private HtmlSaveOptions saveOptions;
        private string prefix;

        /// <summary>
        /// Writes the layout of one worksheet of the web export into writer. pageName is the
        /// page's part name (the prefix of its archive keys in a single-file page) and sourcePath
        /// where its supplementary files are referred to from; folder and suffix complete the
        /// part header. The sheet's pictures are exported by the tile exporter made here.
        /// </summary>
        internal LayoutReporter(FontSourceContext context, Sheet sheet, ReportWriter writer, string pageName, string sourcePath, string folder, string suffix, HtmlSaveOptions options)
        {
            // All three unit conversions in the output go through the Options of this context.
            this.fontContext = context;
            this.sheet = sheet;
            this.writer = writer;
            this.workbook = context.fontCollection;
            this.saveOptions = options;
            // Starts as sourcePath. SetPrefix can replace it before WriteReport, and the value is
            // then given to every empty-row slice.
            this.prefix = sourcePath;
            this.isFirst = true;
            // Default column width in pixels. Spans marked IsDefault report this value.
            this.defaultSize = sheet.SheetData().ColumnWidthPixels();
            this.exporter = new TileExporter(context, sheet, writer, sourcePath, pageName, folder, suffix, options);
        }

        public void SetPrefix(string value)
        {
            this.prefix = value;
        }

        internal void WriteReport()
        {
            // The writer is sequential, so this call order is the order of the output. The closing
            // line has to come last.
            this.WriteTotals();
            this.WriteSpans();
            this.WriteRows();
            this.writer.WriteLine(FeatureFlags.atbh(606486));
        }

        private void WriteRows()
        {
            if (FeatureFlags.atbg(23116))
            {
                Worksheet2 data = this.sheet.SheetData();
                data.Count();
                // Starting at -1 makes the first run's gap cover rows from 0. For example, a first
                // run at track index 3 writes empty rows 0 to 2.
                int num = -1;
                for (int i = 0; i < data.CellStore().Count; i++)
                {
                    this.workbook.kjb();
                    int num3 = data.CellStore().RunAt(i).trackIndex;
                    // A gap exists only when the next track index is more than one past the
                    // previous one. For example, indexes 4 then 7 fill in rows 5 and 6.
                    if (num3 > (num + 1))
                    {
                        this.WriteEmptyRows(num, num3);
                    }
                    this.WriteRow(data.CellStore().RunAt(i));
                    num = num3;
                }
                // Pads empty rows through the exporter's first index. The end of WriteEmptyRows is
                // exclusive, hence the +1: last run 2 and first index 5 write rows 3, 4 and 5.
                if (num < this.exporter.GetFirstIndex())
                {
                    this.WriteEmptyRows(num, this.exporter.GetFirstIndex() + 1);
                }
                this.WriteRowSizes();
            }
        }

        private void WriteEmptyRows(int nStartRow, int nEndRow)
        {
            CellTooltipBuilder segment = null;
            // Both bounds are exclusive, so only the rows strictly between them are written.
            for (int i = nStartRow + 1; i < nEndRow; i++)
            {
                CellTooltipBuilder temp = this.exporter.CreateSlice(null, i);
                temp.NamePrefix(this.prefix);
                // A mergeable slice is dropped, and the open segment's LastIndex grows by one
                // instead. Three empty rows in a row therefore give one segment raised by two.
                if (this.CanMerge(segment, temp))
                {
                    segment.LastIndex( segment.LastIndex() + 1);
                }
                else
                {
                    if (segment != null)
                    {
                        this.WriteSegment(segment);
                    }
                    segment = temp;
                }
            }
            // Flushes the segment still open after the loop.
            if (segment != null)
            {
                this.WriteSegment(segment);
            }
        }

        private bool CanMerge(CellTooltipBuilder segment, CellTooltipBuilder spanObj)
        {
            // Merging needs both slices present, with no active filter and no content. On the
            // first row the segment is null, so the result is false.
            if (((segment != null) && (spanObj != null)) && ((segment.ActiveFilter() == null) && segment.HasNoContent()))
            {
                return ((spanObj.ActiveFilter() == null) && spanObj.HasNoContent());
            }
            return false;
        }

        private void WriteRowSizes()
        {
            if (FeatureFlags.atbg(23120))
            {
                this.writer.WriteLine(FeatureFlags.atbh(606506));
                this.writer.WriteLine(FeatureFlags.atbh(606574));
                // The bound is inclusive, so every index up to the exporter's last index gets a
                // line with its pixel size and that size in points.
                for (int i = 0; i <= this.exporter.GetLastIndex(); i++)
                {
                    int num2 = this.exporter.GetSize(i);
                    double dblHeight = this.fontContext.Options.PixelsToPoints(num2);
                    StringBuilder str = new StringBuilder();
                    str.Append(FeatureFlags.atbh(606648)).Append(EnumTextMapper.FormatInt(num2)).Append(FeatureFlags.atbh(606676)).Append(EnumTextMapper.FormatDouble(dblHeight)).Append(FeatureFlags.atbh(606708));
                    this.writer.WriteLine(str.ToString());
                }
                this.writer.WriteLine(FeatureFlags.atbh(606730));
                this.writer.WriteLine(FeatureFlags.atbh(606746));
            }
        }

        private void WriteRow(EventList row)
        {
            CellTooltipBuilder currRow = this.exporter.CreateSlice(row, row.TrackIndex());
            // Holds the column of the last processed cell. A cell returned again for a later
            // column index with the same GetColumn is processed only once.
            int num = -1;
            // The loop bound includes GetLastColumnIndex.
            for (int i = 0; i <= this.sheet.SheetData().GetLastColumnIndex(); i++)
            {
                Cell tempCell = this.sheet.SheetData().GetItem(row.TrackIndex(), i);
                if (num != tempCell.GetColumn())
                {
                    currRow.ProcessCell(tempCell);
                    num = tempCell.GetColumn();
                }
            }
            // Finishes the slice up to the exporter's last index before it is written.
            currRow.ProcessColumns(this.exporter.GetLastIndex());
            this.WriteSegment(currRow);
        }

        private void WriteSegment(CellTooltipBuilder segment)
        {
            // isFirst is cleared even if the header below skips this segment, so no later segment
            // gets the flag.
            if (this.isFirst)
            {
                segment.alwaysShowCount = true;
                this.isFirst = false;
            }
            // A true result means the whole segment is left out: no body lines and no closing
            // line.
            if (this.WriteRowHeader(segment))
            {
                return;
            }
            ArrayList lineSizes = segment.GetSegmentHtml();
            for (int i = 0; i < lineSizes.Count; i++)
            {
                string str = (string) lineSizes[i];
                this.writer.WriteLine(str);
            }
            this.writer.WriteLine(FeatureFlags.atbh(606772));
        }

        private bool WriteRowHeader(CellTooltipBuilder segment)
        {
            // When this flag is set, no header is written and false is returned, so the body is
            // still written.
            if (!FeatureFlags.atbg(23124))
            {
                double dblSpaceBefore = segment.SumRowHeights();
                StringBuilder str = new StringBuilder(100);
                StringBuilder str2 = new StringBuilder(100);
                // Heights at or below 1E-07 count as zero, which absorbs rounding in the summed
                // heights. The first builder gets the pixel height and the second the height in
                // points.
                if (dblSpaceBefore > 1E-07)
                {
                    str.Append(FeatureFlags.atbh(606788));
                    str2.Append(FeatureFlags.atbh(606816));
                    str.Append(this.fontContext.Options.PointsToPixels(dblSpaceBefore));
                    str2.Append(EnumTextMapper.FormatDouble(dblSpaceBefore)).Append(FeatureFlags.atbh(606902));
                }
                else
                {
                    // A zero-height segment is dropped only under compact link options. Otherwise
                    // it gets the zero-height text.
                    if (this.saveOptions.GetLinkOptions() == LinkOptions.Compact)
                    {
                        return true;
                    }
                    str.Append(FeatureFlags.atbh(606910));
                    str2.Append(FeatureFlags.atbh(606940));
                }
                // A count is added only for segments whose LastIndex is above 1.
                if (segment.LastIndex() > 1)
                {
                    str2.Append(FeatureFlags.atbh(606984)).Append(EnumTextMapper.FormatInt(segment.LastIndex()));
                }
                EventList pgrRow = segment.ActiveFilter();
                // The channel is written for any value except -1 and 15.
                if (((pgrRow != null) && (pgrRow.Channel() != -1)) && (pgrRow.Channel() != 15))
                {
                    str.Append(FeatureFlags.atbh(607018)).Append(EnumTextMapper.FormatInt(pgrRow.Channel()));
                }
                // The points part always follows the pixels part on the same line.
                str.Append(str2.ToString()).Append(FeatureFlags.atbh(607038));
                this.writer.WriteLine(str.ToString());
            }
            return false;
        }

        private void WriteSpans()
        {
            ArrayList lineObjs = this.exporter.GetMergedSpans();
            for (int i = 0; i < lineObjs.Count; i++)
            {
                BlockInfo lineObj = (BlockInfo) lineObjs[i];
                this.WriteSpan(lineObj);
            }
        }

        private void WriteSpan(BlockInfo lineObj)
        {
            if (FeatureFlags.atbg(23128))
            {
                StringBuilder txtSummary = new StringBuilder(100);
                // Three cases: default-width spans use the sheet's default width, hidden spans use
                // the layout mode, and all other spans use their own Width. aqtd is written only
                // above 1, and aqtg only when it is not 15.
                if (lineObj.IsDefault)
                {
                    txtSummary.Append(FeatureFlags.atbh(607046));
                    txtSummary.Append(FeatureFlags.atbh(607060)).Append(EnumTextMapper.FormatInt(this.defaultSize));
                    if (lineObj.aqtd > 1)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607078)).Append(EnumTextMapper.FormatInt(lineObj.aqtd));
                    }
                    txtSummary.Append(FeatureFlags.atbh(607094)).Append(EnumTextMapper.FormatDouble(this.fontContext.Options.PixelsToPoints(this.defaultSize))).Append(FeatureFlags.atbh(607126));
                }
                else if (lineObj.Hidden)
                {
                    int pictureWidth = lineObj.aqtg;
                    txtSummary.Append(FeatureFlags.atbh(607138));
                    if (pictureWidth != 15)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607152)).Append(EnumTextMapper.FormatInt(pictureWidth));
                    }
                    txtSummary.Append(FeatureFlags.atbh(607172));
                    if (lineObj.aqtd > 1)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607192)).Append(EnumTextMapper.FormatInt(lineObj.aqtd));
                    }
                    if (this.saveOptions.GetPageLayout() == AlignMode.Absolute)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607208));
                    }
                    else
                    {
                        txtSummary.Append(FeatureFlags.atbh(607312));
                    }
                }
                else
                {
                    int nColumnWidth = lineObj.aqtg;
                    txtSummary.Append(FeatureFlags.atbh(607442));
                    if (nColumnWidth != 15)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607456)).Append(EnumTextMapper.FormatInt(nColumnWidth));
                    }
                    txtSummary.Append(FeatureFlags.atbh(607476)).Append(EnumTextMapper.FormatInt(lineObj.Width));
                    if (lineObj.aqtd > 1)
                    {
                        txtSummary.Append(FeatureFlags.atbh(607494)).Append(EnumTextMapper.FormatInt(lineObj.aqtd));
                    }
                    // Integer three quarters of Width, truncated: 64 gives 48 and 10 gives 7.
                    txtSummary.Append(FeatureFlags.atbh(607510)).Append(EnumTextMapper.FormatInt((lineObj.Width * 3) / 4)).Append(FeatureFlags.atbh(607592));
                }
                this.writer.WriteLine(txtSummary.ToString());
            }
        }

        private void WriteTotals()
        {
            long num = this.exporter.GetTotalSize();
            // Three quarters of the total in long arithmetic, truncated: 1000 gives 750 and 10
            // gives 7.
            long num2 = (num * 3L) / 4L;
            string msgBox = FeatureFlags.atbh(607604) + EnumTextMapper.FormatFloat(num) + FeatureFlags.atbh(607708);
            this.writer.WriteLine(msgBox.ToString());
            msgBox = FeatureFlags.atbh(607762) + EnumTextMapper.FormatFloat(num2) + FeatureFlags.atbh(607836);
            this.writer.WriteLine(msgBox.ToString());
        }
    }
}
