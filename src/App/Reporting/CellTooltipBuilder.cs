/*
 * Builds the HTML table-cell fragments for one exported sheet row, which may also cover the empty
 * rows merged after it. The caller fills the four range lists and then feeds cells through
 * ProcessCell. Before each cell, ProcessColumns fills in the columns it skipped, and each column
 * becomes a ColumnSlot that ResolveStyle and ApplyRangeFlags style and flag. The slot then either
 * widens the last segment in the shared segments list (overflowing text, or matching empty
 * columns) or starts a new segment through AddSegment. GetSegmentHtml renders one string per
 * segment, or, for a row with no content at all, plain cells built from the exporter's merged
 * spans.
 */
using Nodes2 = Formatting3;
using System;
using System.IO;
using System.Collections;

namespace App.Reporting {
    class CellTooltipBuilder {
        /// <summary>
        /// Extent entries matched by column. The entry whose ColumnStart is the column and whose
        /// RowStart is rowOffset makes a merge start; every other column inside an entry is
        /// covered.
        /// </summary>
        internal ArrayList MergeRegions;
        /// <summary>
        /// Despite its name, this list holds HyperlinkModel entries, and each is matched by the
        /// column range of its Target extent.
        /// </summary>
        internal ArrayList ArrayFormulas;
        /// <summary>
        /// Extent entries; a matching column gets the entry's key text as its ReferenceKey.
        /// </summary>
        internal ArrayList ReferenceRanges;
        /// <summary>
        /// ItemLayout entries whose GetTop() value is compared with a column index. Every match is
        /// collected into the slot's Drawings, not just the first.
        /// </summary>
        internal ArrayList Notes;

        /// <summary>
        /// Sheet row index of this row. Merge starts are compared with it, drawings are offset from
        /// it and row heights are summed from it.
        /// </summary>
        int rowOffset;
        global::Spreadsheet3.Sheet sheet;
        /// <summary>
        /// Output segments in column order. Only the last one is changed after it is added, by
        /// widening its ColumnSpan or clearing CanMerge.
        /// </summary>
        ArrayList segments;
        /// <summary>
        /// When set and its Channel() is not -1, it overrides the style of columns that have no
        /// style index of their own. A non-null value also stops HasNoContent from returning true.
        /// </summary>
        App.Sequencing.EventList activeFilter;
        /// <summary>
        /// Number of sheet rows this object covers, starting at rowOffset; SumRowHeights uses it.
        /// </summary>
        int lastIndex;
        TileExport.TileExporter exporter;
        FontSources.FontSourceContext fontContext;
        TextMeasuring.TextMetrics2 metrics;
        /// <summary>
        /// When true, every segment gets the height attribute and height style, not only segments
        /// with drawings.
        /// </summary>
        internal bool alwaysShowCount = false;
        global::Options3.HtmlSaveOptions options;
        /// <summary>
        /// Cleared by BuildCellHtml on the first wrapped, rotated or Fill-aligned string cell. It
        /// stays cleared for every later segment of this builder.
        /// </summary>
        bool truncateText;
        bool disableOverflow;
        /// <summary>
        /// Put in front of drawing captions in the linked-image branch of BuildDrawingHtml; null
        /// means the caption is used on its own.
        /// </summary>
        string namePrefix;

        /// <summary>
        /// One row of the sheet the exporter writes: the row index, its filter entry (null for
        /// none), the measurer of the export and its options. The row stands for one row
        /// (LastIndex 1) until empty rows after it are merged in. In the cross mode the text is
        /// not measured for overflow; otherwise text that runs into a filled neighbour is cut.
        /// </summary>
        internal CellTooltipBuilder(FontSources.FontSourceContext context, TileExport.TileExporter exporter, App.Sequencing.EventList events, int index, global::Options3.HtmlSaveOptions options, string namePrefix) {
            this.fontContext = context;
            this.exporter = exporter;
            this.activeFilter = events;
            this.rowOffset = index;
            this.options = options;
            this.namePrefix = namePrefix;
            this.sheet = exporter.GetDocument();
            this.metrics = context.Options;
            this.segments = new ArrayList();
            this.lastIndex = 1;
            // The two flags start out opposite; only truncateText is changed later.
            bool cross = options.GetExportMode() == global::bdh.ExportMode.Cross;
            this.disableOverflow = cross;
            this.truncateText = !cross;
        }

        /// <summary>
        /// A null prefix makes BuildDrawingHtml use the bare caption.
        /// </summary>
        public void NamePrefix(string prefix) {
            namePrefix = prefix;
        }

        internal int LastIndex() {
            return lastIndex;
        }

        /// <summary>
        /// For example, a row at offset 4 with two merged empty rows after it gets 3, and
        /// SumRowHeights then adds rows 4, 5 and 6.
        /// </summary>
        internal void LastIndex(int index) {
            lastIndex = index;
        }

        internal App.Sequencing.EventList ActiveFilter() {
            return activeFilter;
        }

        internal int RowOffset() {
            return rowOffset;
        }

        /// <summary>
        /// Returns the exporter itself, whose column sizes and last column index drive overflow and
        /// truncation.
        /// </summary>
        internal TileExport.TileExporter RowSizes() {
            return exporter;
        }

        /// <summary>
        /// Resolves the slot's style first, so the style is set even when no range list exists.
        /// After that, each list is scanned in turn. The first matching merge region, hyperlink and
        /// reference range win because of the breaks; notes keep collecting. Merge flags are set
        /// before notes are matched, so a merge start can gather every drawing across its whole
        /// span.
        /// </summary>
        internal void ApplyRangeFlags(cjp.ColumnSlot slot) {
            ResolveStyle(slot);
            if ((MergeRegions == null) && (ArrayFormulas == null) && (ReferenceRanges == null) && (Notes == null)) {
                return;
            }
            int column = slot.Column;
            if (MergeRegions != null) {
                for (int i = 0; i < MergeRegions.Count; i++) {
                    Geometry3.Extent region = (Geometry3.Extent)MergeRegions[i];
                    // Example: a region spanning columns 2..4 and rows 5..6, on row offset 5,
                    // makes column 2 a start with RowSpan 2 and ColumnSpan 3, and marks columns 3
                    // and 4 covered. On row offset 6, column 2 is covered as well, because
                    // RowStart no longer equals rowOffset.
                    if ((column >= region.ColumnStart) && (column <= region.ColumnEnd)) {
                        if ((region.RowStart == rowOffset) && (region.ColumnStart == column)) {
                            slot.IsMergeStart = true;
                            slot.RowSpan = (region.RowEnd - region.RowStart) + 1;
                            slot.ColumnSpan = (region.ColumnEnd - region.ColumnStart) + 1;
                        } else {
                            slot.IsMergeCovered = true;
                        }
                        break;
                    }
                }
            }
            if (ArrayFormulas != null) {
                for (int i = 0; i < ArrayFormulas.Count; i++) {
                    Links.HyperlinkModel link = (Links.HyperlinkModel)ArrayFormulas[i];
                    Geometry3.Extent area = link.Target;
                    if ((column >= area.ColumnStart) && (column <= area.ColumnEnd)) {
                        slot.Hyperlink = link;
                        break;
                    }
                }
            }
            if (ReferenceRanges != null) {
                for (int i = 0; i < ReferenceRanges.Count; i++) {
                    Geometry3.Extent range = (Geometry3.Extent)ReferenceRanges[i];
                    if ((column >= range.ColumnStart) && (column <= range.ColumnEnd)) {
                        slot.ReferenceKey = TextFormatting.MarkupHelpers.BuildKeyText(range);
                        break;
                    }
                }
            }
            if (Notes != null) {
                for (int i = 0; i < Notes.Count; i++) {
                    Layout7.ItemLayout note = (Layout7.ItemLayout)Notes[i];
                    // A note matches when it sits exactly in this column or, for a merge start,
                    // anywhere in the span. For example, a start at column 2 with ColumnSpan 3
                    // takes notes whose GetTop() is 2, 3 or 4.
                    if (((note.GetTop() == column) || ((slot.IsMergeStart && (note.GetTop() >= slot.Column)) && (note.GetTop() <= (slot.Column + slot.ColumnSpan) - 1)))) {
                        if (slot.Drawings == null) {
                            slot.Drawings = new System.Collections.ArrayList();
                        }
                        slot.Drawings.Add(note);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one real cell. The columns between the end of the last segment and the cell are
        /// filled in first. A cell whose column lies before that end still gets a new segment and
        /// no filler, so the layout only holds when cells come in ascending column order.
        /// </summary>
        internal void ProcessCell(Evaluation2.Cell cell) {
            // Covers every column up to just before this cell, so a gap becomes empty segments or
            // widens an overflowing segment.
            ProcessColumns(cell.GetColumn() - 1);
            int count = segments.Count;
            aus.CellSegment last = null;
            if (count > 0) {
                last = (aus.CellSegment)segments[count - 1];
            }
            cjp.ColumnSlot slot = new cjp.ColumnSlot(cell);
            ApplyRangeFlags(slot);
            // A merge start or covered column ends any widening of the previous segment. A covered
            // column adds no segment, because the merge start's ColumnSpan already includes it.
            if (slot.IsMergeCovered || slot.IsMergeStart) {
                if (last != null) {
                    last.CanMerge = false;
                }
                if (slot.IsMergeCovered) {
                    return;
                }
            }
            // An OverflowEnd of -1 puts no column limit on the extension; otherwise the slot must
            // lie at or before OverflowEnd.
            if ((last != null) && last.CanOverflow) {
                if ((last.OverflowEnd == -1) || (last.OverflowEnd >= slot.Column)) {
                    // A real cell joins the previous segment only when that segment has no style
                    // index. CanExtend also rejects any slot whose cell has a display value, so a
                    // cell with a value always starts its own segment.
                    if (CanExtend(last, slot) && (last.StyleIndex == -1)) {
                        last.ColumnSpan++;
                        return;
                    }
                }
            }
            AddSegment(slot);
        }

        /// <summary>
        /// Creates slots for empty columns from the end of the last segment through lastColumn,
        /// inclusive. For example, a last segment at column 1 with span 2 makes the loop start at
        /// column 3, and lastColumn 5 then covers columns 3, 4 and 5.
        /// </summary>
        internal void ProcessColumns(int lastColumn) {
            int start = 0;
            int count = segments.Count;
            aus.CellSegment last = null;
            if (count > 0) {
                last = (aus.CellSegment)segments[count - 1];
                start = last.StartColumn + last.ColumnSpan;
            }
            for (int column = start; column <= lastColumn; column++) {
                cjp.ColumnSlot slot = new cjp.ColumnSlot(column);
                ApplyRangeFlags(slot);
                if (slot.IsMergeCovered || slot.IsMergeStart) {
                    if (last != null) {
                        last.CanMerge = false;
                    }
                    if (slot.IsMergeCovered) {
                        continue;
                    }
                }
                if ((last != null) && last.CanOverflow) {
                    if ((last.OverflowEnd == -1) || (last.OverflowEnd >= slot.Column)) {
                        if (CanExtend(last, slot)) {
                            last.ColumnSpan++;
                            continue;
                        }
                    }
                }
                // The new segment becomes last, so the empty columns that follow can keep widening
                // it.
                last = AddSegment(slot);
            }
        }

        /// <summary>
        /// Decides whether a segment's text may spill into the columns to its right, and sets
        /// OverflowEnd to the last column it may reach.
        /// </summary>
        void UpdateOverflow(aus.CellSegment segment) {
            if (segment.IsMerged) {
                segment.CanOverflow = false;
                return;
            }
            Evaluation2.Cell cell = segment.Cell;
            // An empty segment is free to absorb the following columns and gets no OverflowEnd
            // limit from here.
            if ((cell == null) || (cell.GetValueKind() == Cells4.CellKind.Null)) {
                segment.CanOverflow = true;
                return;
            }
            Nodes2.CellStyle style = segment.Style;
            // Wrapped text, Fill alignment, and rotation values 255 or 90 keep the text inside its
            // own column.
            if (style != null) if (((style.WrapText() || (style.HorizontalAlignment() == rv.LineStyle.Fill)) || (style.RotationAngle() == 255)) || (style.RotationAngle() == 90)) {
                segment.CanOverflow = false;
                return;
            }
            // Only string values are measured, and only when overflow is not disabled by the cross
            // mode. Rich text adds the width of each run and stores each width on its run.
            if ((!disableOverflow && (cell.GetDisplayValue() != null)) && (cell.GetValueKind() == Cells4.CellKind.String)) {
                string text = cell.GetFormattedText();
                int textWidth = 0;
                if (cell.IsRichText()) {
                    System.Collections.ArrayList runs = cell.GetTextRuns();
                    for (int i = 0; i < runs.Count; i++) {
                        aya.EntryItem run = (aya.EntryItem)runs[i];
                        run.Width = metrics.MeasureTextWidth(run.Font, run.Text);
                        textWidth += run.Width;
                    }
                } else {
                    textWidth = metrics.MeasureRunWidth(segment.Style, text);
                }
                // Column sizes are added from the start column until they exceed the text width
                // plus 3. For example, text 100 wide with columns of 64 reaches 128 at the second
                // column, so OverflowEnd becomes StartColumn + 1. If the first column is already
                // wide enough, the method returns and leaves CanOverflow as it was.
                int total = 0;
                for (int column = segment.StartColumn; column <= exporter.GetLastIndex(); column++) {
                    total += exporter.GetSize(column);
                    if (total > (textWidth + 3)) {
                        if (column > segment.StartColumn) {
                            segment.CanOverflow = true;
                            segment.OverflowEnd = column;
                        }
                        return;
                    }
                }
            }
            // Also reached when the text is wider than all remaining columns together.
            segment.CanOverflow = false;
        }

        /// <summary>
        /// The segment is added to the list before its fields are filled. It is returned so that
        /// ProcessColumns can keep widening it.
        /// </summary>
        aus.CellSegment AddSegment(cjp.ColumnSlot slot) {
            aus.CellSegment segment = new aus.CellSegment(this);
            segments.Add(segment);
            segment.Cell = slot.Cell;
            segment.StartColumn = slot.Column;
            segment.StyleIndex = slot.StyleIndex;
            segment.Style = slot.Style;
            segment.HasConditionalStyle = slot.HasConditionalStyle;
            segment.ColumnSpan = slot.ColumnSpan;
            segment.RowSpan = slot.RowSpan;
            segment.Hyperlink = slot.Hyperlink;
            segment.IsMerged = slot.IsMergeStart;
            segment.Drawings = slot.Drawings;
            segment.ReferenceKey = slot.ReferenceKey;
            // Overflow is worked out after the style and merge flag are copied, because both
            // decide the result.
            UpdateOverflow(segment);
            if (segment.IsMerged) {
                ApplyMergedBorders(segment);
            }
            return segment;
        }

        /// <summary>
        /// A merged area shows the right and bottom borders of its bottom-right cell. For example,
        /// a start at column 2 with ColumnSpan 3 and RowSpan 2 on row offset 5 reads the cell at
        /// row 6, column 4. Missing cells, styles or border sets leave the segment's borders unset.
        /// </summary>
        void ApplyMergedBorders(aus.CellSegment segment) {
            if (!segment.IsMerged) {
                return;
            }
            int column = (segment.StartColumn + segment.ColumnSpan) - 1;
            int row = RowOffset() + segment.RowSpan - 1;
            Evaluation2.Cell cell = sheet.SheetData().GetCell(row, column);
            if (cell == null) {
                return;
            }
            Nodes2.CellStyle style = cell.GetStyle();
            if (style == null) {
                return;
            }
            App.Borders.BorderSet borders = style.GetBordersIfPresent();
            if (borders == null) {
                return;
            }
            global::Borders.BorderEdge right = borders.GetSlot(atl.BorderEdge.Right);
            global::Borders.BorderEdge bottom = borders.GetSlot(atl.BorderEdge.Bottom);
            // A line style of 0 is skipped, so only edges with a line style replace the segment's
            // border.
            if (right.LineStyle != 0) {
                segment.RightBorder = right;
            }
            if (bottom.LineStyle != 0) {
                segment.BottomBorder = bottom;
            }
        }

        /// <summary>
        /// Runs only for a slot with a cell and only when the sheet's charts collection is
        /// non-empty. The merged style always replaces the slot's style. HasConditionalStyle is set
        /// only when the merge result's Applied is non-null, and it later adds extra style text and
        /// forces fill and border checks in CanExtend.
        /// </summary>
        void ApplyConditionalStyle(cjp.ColumnSlot slot) {
            if (((slot.Cell != null) && (sheet.charts != null)) && (sheet.charts.Count != 0)) {
                xi.MergeResult result = ant.PropertyMerger.ResolveMerge(sheet, slot.Cell, slot.Style, true);
                slot.Style = result.Style;
                Nodes2.CellStyle applied = result.Applied;
                if (applied != null) {
                    slot.HasConditionalStyle = true;
                }
            }
        }

        /// <summary>
        /// A slot with its own style index keeps it. Otherwise the column format's style applies
        /// first and the active filter's style then overrides it, so the filter wins when both
        /// exist.
        /// </summary>
        void ResolveStyle(cjp.ColumnSlot slot) {
            if (slot.StyleIndex == -1) {
                buu.CellFormatBuilder columnFormat = sheet.SheetData().GetColumns().Find(slot.Column);
                if ((columnFormat != null) && (columnFormat.GetStyleIndex() != -1)) {
                    slot.StyleIndex = columnFormat.GetStyleIndex();
                    slot.Style = columnFormat.GetStyle();
                }
                if ((activeFilter != null) && (activeFilter.Channel() != -1)) {
                    slot.StyleIndex = activeFilter.Channel();
                    slot.Style = activeFilter.GetReference();
                }
            }
            ApplyConditionalStyle(slot);
        }

        /// <summary>
        /// Decides whether an empty slot may join the segment to its left. A segment that can no
        /// longer merge, drawings on either side, wrapped text in the segment's cell, or a
        /// displayed value in the slot all refuse.
        /// </summary>
        bool CanExtend(aus.CellSegment segment, cjp.ColumnSlot slot) {
            buu.CellFormatBuilder previous = default(buu.CellFormatBuilder);
            buu.CellFormatBuilder next = default(buu.CellFormatBuilder);
            Nodes2.CellStyle style;
            if (!segment.CanMerge) {
                return false;
            }
            if ((segment.Drawings == null) && (slot.Drawings == null)) {
                style = segment.Cell == null? null : segment.Cell.CloneStyle();
                if ((style != null) && style.WrapText()) {
                    return false;
                }
                if ((slot.Cell != null) && (slot.Cell.GetDisplayValue() != null)) {
                    return false;
                }
                // Column widths are compared only when both columns have a format entry; a missing
                // entry on either side skips the check.
                previous = sheet.SheetData().GetColumns().Find(segment.StartColumn);
                next = sheet.SheetData().GetColumns().Find(slot.Column);
                if (previous != null) {
                    if ((next != null) && (previous.GetWidth() != next.GetWidth())) {
                        return false;
                    }
                }
                // Text formatting must match in every case. When neither side is conditional and
                // the style indexes are equal, that is enough. Otherwise fill and borders must
                // match too, and the comparer's merged border becomes the segment's right border.
                aoq.StyleComparer comparer = new aoq.StyleComparer(fontContext.Catalog, segment.Style, slot.Style);
                if (!comparer.MatchesText()) {
                    return false;
                }
                if (!segment.HasConditionalStyle && (!slot.HasConditionalStyle && (segment.StyleIndex == slot.StyleIndex))) {
                    return true;
                }
                if (!comparer.MatchesFill()) {
                    return false;
                }
                if (!comparer.MatchesBorders()) {
                    return false;
                }
                segment.RightBorder = comparer.GetMergedBorder();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no content at all, the row is rendered from the exporter's merged spans instead. A
        /// row that received no cells is first filled with empty columns up to the exporter's last
        /// column. The list holds one entry per segment, and an entry can be null when
        /// BuildCellHtml skips a hidden row.
        /// </summary>
        internal ArrayList GetSegmentHtml() {
            if (HasNoContent()) {
                return BuildRowTooltips();
            }
            if ((segments == null) || (segments.Count == 0)) {
                ProcessColumns(exporter.GetLastIndex());
            }
            ArrayList result = new ArrayList(segments.Count);
            for (int i = 0; i < segments.Count; i++) {
                aus.CellSegment segment = (aus.CellSegment)segments[i];
                string html = BuildSegmentHtml(segment);
                result.Add(html);
            }
            return result;
        }

        /// <summary>
        /// Segments holding at least one drawing use the wrapper that nests the cell markup inside
        /// drawing markup.
        /// </summary>
        string BuildSegmentHtml(aus.CellSegment segment) {
            if (((segment.Drawings != null) && (segment.Drawings.Count != 0))) {
                return BuildDrawingSegmentHtml(segment);
            }
            return BuildCellHtml(segment);
        }

        /// <summary>
        /// The cell is rendered first so its length can size the builder, which allows about 100
        /// characters per drawing. The outer attributes leave out the style index, which the nested
        /// cell markup carries itself.
        /// </summary>
        string BuildDrawingSegmentHtml(aus.CellSegment segment) {
            int count = segment.Drawings.Count;
            string cellHtml = BuildCellHtml(segment);
            System.Text.StringBuilder html = new System.Text.StringBuilder((100 * count) + cellHtml.Length);
            AppendCellAttributes(html, segment, false);
            string style = BuildStyleAttribute(segment);
            html.Append(style);
            html.Append(Config2.FeatureFlags.GetString(608100));
            // Drawings are written from the last in the list to the first.
            for (int i = count - 1; i >= 0; i--) {
                Layout7.ItemLayout drawing = (Layout7.ItemLayout)segment.Drawings[i];
                string drawingHtml = BuildDrawingHtml(drawing, segment);
                html.Append(drawingHtml);
            }
            html.Append(Config2.FeatureFlags.GetString(608150));
            html.Append(Config2.FeatureFlags.GetString(608226));
            html.Append(Config2.FeatureFlags.GetString(608300));
            html.Append(cellHtml);
            html.Append(Config2.FeatureFlags.GetString(608312));
            html.Append(Config2.FeatureFlags.GetString(608326));
            html.Append(Config2.FeatureFlags.GetString(608346));
            html.Append(Config2.FeatureFlags.GetString(608364));
            return html.ToString();
        }

        /// <summary>
        /// Places one drawing using its own left and top values. For a merged segment, the widths
        /// of the columns before the drawing's GetTop() column and the heights of the rows before
        /// its GetLeft() row are added. For example, a start at column 2 and a drawing in column 4
        /// with left 10 gets left = 10 + size(2) + size(3).
        /// </summary>
        string BuildDrawingHtml(Layout7.ItemLayout layout, aus.CellSegment segment) {
            System.Text.StringBuilder html = new System.Text.StringBuilder(100);
            bwf.DrawingObject drawing = layout.GetStyle();
            int width = drawing.GetWidth();
            int height = drawing.GetHeight();
            int left = drawing.GetLeft();
            int top = drawing.GetTop();
            if (segment.IsMerged) {
                if (layout.GetTop() > segment.StartColumn) {
                    for (int column = segment.StartColumn; column < layout.GetTop(); column++) {
                        left += exporter.GetSize(column);
                    }
                }
                if (layout.GetLeft() > RowOffset()) {
                    for (int row = RowOffset(); row < layout.GetLeft(); row++) {
                        top += sheet.SheetData().GetRowHeightPixels(row);
                    }
                }
            }
            html.Append(Config2.FeatureFlags.GetString(608378));
            html.Append(Converters2.EnumTextMapper.FormatInt(left));
            html.Append(Config2.FeatureFlags.GetString(608528));
            html.Append(Converters2.EnumTextMapper.FormatInt(top));
            html.Append(Config2.FeatureFlags.GetString(608560));
            html.Append(Converters2.EnumTextMapper.FormatInt(width));
            html.Append(Config2.FeatureFlags.GetString(608582));
            html.Append(Converters2.EnumTextMapper.FormatInt(height));
            html.Append(Config2.FeatureFlags.GetString(608606));
            // The image detail is only written when the font context has a base directory.
            if (fontContext.baseDirectory != null) {
                html.Append(Config2.FeatureFlags.GetString(608618));
                html.Append(Converters2.EnumTextMapper.FormatInt(width));
                html.Append(Config2.FeatureFlags.GetString(608644));
                html.Append(Converters2.EnumTextMapper.FormatInt(height));
                // With script export on, the drawing is drawn to a PNG in memory and embedded as
                // encoded text; otherwise the caption, with the prefix if there is one, is written
                // after a fixed text replacement.
                if (options.GetExportScripts()) {
                    html.Append(Config2.FeatureFlags.GetString(608664));
                    html.Append(Config2.FeatureFlags.GetString(608680));
                    MemoryStream stream = new MemoryStream();
                    boh.ExportOptions exportOptions = new boh.ExportOptions();
                    exportOptions.SetImageFormat(System.Drawing.Imaging.ImageFormat.Png);
                    exportOptions.SetFallbackFormat(System.Drawing.Imaging.ImageFormat.Png);
                    drawing.ToImage(stream, exportOptions);
                    html.Append(EncodeImage(stream));
                    stream.Close();
                    html.Append(Config2.FeatureFlags.GetString(608728));
                } else {
                    html.Append(Config2.FeatureFlags.GetString(608734));
                    if (namePrefix == null) {
                        html.Append(layout.GetCaption().Replace(Config2.FeatureFlags.GetString(608750), Config2.FeatureFlags.GetString(608756)));
                    } else {
                        html.Append((namePrefix + layout.GetCaption()).Replace(Config2.FeatureFlags.GetString(608766), Config2.FeatureFlags.GetString(608772)));
                    }
                    html.Append(Config2.FeatureFlags.GetString(608782));
                }
                // The name and alternative text are HTML-escaped, and each is written only when it
                // is not empty.
                if (drawing.GetName() != "") {
                    html.Append(Config2.FeatureFlags.GetString(608788));
                    html.Append(TextFormatting.MarkupHelpers.EscapeHtml(drawing.GetName()));
                    html.Append(Config2.FeatureFlags.GetString(608806));
                }
                if (drawing.GetKind() == bwq.ItemKind.CheckBox) {
                    html.Append(Config2.FeatureFlags.GetString(608812));
                    html.Append(Config2.FeatureFlags.GetString(608840));
                    html.Append(Config2.FeatureFlags.GetString(608860));
                }
                if (drawing.GetAlternativeText() != "") {
                    html.Append(Config2.FeatureFlags.GetString(608866));
                    html.Append(TextFormatting.MarkupHelpers.EscapeHtml(drawing.GetAlternativeText()));
                }
                html.Append(Config2.FeatureFlags.GetString(608880));
            }
            html.Append(Config2.FeatureFlags.GetString(608886));
            return html.ToString();
        }

        /// <summary>
        /// Encodes only the first Length bytes, because GetBuffer can return a larger backing
        /// array. While the text is 32768 characters or longer, the image is reloaded and shrunk
        /// keeping its aspect ratio. A landscape or square image loses 80 pixels of width, so
        /// 400x300 becomes 320x240. A portrait image loses 50 pixels of height. Each pass encodes a
        /// fresh PNG.
        /// </summary>
        string EncodeImage(MemoryStream stream) {
            string encoded = System.Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
            while (encoded.Length >= 32768) {
                double width = 0;
                double height = 0;
                // The stream is rewound so the image can be decoded from its start, and this also
                // applies on later passes.
                stream.Position = 0;
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                if (image.Width >= image.Height) {
                    width = image.Width - 80;
                    height = (width * image.Height) / image.Width;
                } else if (image.Height >= image.Width) {
                    height = image.Height - 50;
                    width = (height * image.Width) / image.Height;
                }
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)width, (int)height, image.PixelFormat);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
                stream = new MemoryStream();
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                encoded = System.Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
            }
            return encoded;
        }

        /// <summary>
        /// Spans are written only when greater than 1. A fixed width is written in pixels converted
        /// from points. The style index is written only when requested and when it is neither 15
        /// nor -1. Height is written when alwaysShowCount is set or the segment has drawings.
        /// </summary>
        void AppendCellAttributes(System.Text.StringBuilder html, aus.CellSegment segment, bool withStyleIndex) {
            html.Append(Config2.FeatureFlags.GetString(608904));
            if (segment.ColumnSpan > 1) {
                html.Append(Config2.FeatureFlags.GetString(608914)).Append(Converters2.EnumTextMapper.FormatInt(segment.ColumnSpan));
            }
            if (segment.RowSpan > 1) {
                html.Append(Config2.FeatureFlags.GetString(608936)).Append(Converters2.EnumTextMapper.FormatInt(segment.RowSpan));
            }
            if (segment.HasFixedWidth()) {
                double width = segment.GetWidth();
                html.Append(Config2.FeatureFlags.GetString(608958)).Append(Converters2.EnumTextMapper.FormatInt(metrics.PointsToPixels(width)));
            }
            if (withStyleIndex && (segment.StyleIndex != 15) && (segment.StyleIndex != -1)) {
                html.Append(Config2.FeatureFlags.GetString(608978)).Append(Converters2.EnumTextMapper.FormatInt(segment.StyleIndex));
            }
            if (alwaysShowCount || (segment.Drawings != null)) {
                int height = segment.GetHeight();
                html.Append(Config2.FeatureFlags.GetString(608998)).Append(Converters2.EnumTextMapper.FormatInt(height));
            }
        }

        /// <summary>
        /// Builds the inline style of a segment. A separator goes in only when the builder already
        /// holds more than 8 characters, so the first item after the opening text gets none. Widths
        /// stay in points, and heights are converted from pixels to points.
        /// </summary>
        string BuildStyleAttribute(aus.CellSegment segment) {
            System.Text.StringBuilder style = new System.Text.StringBuilder(100);
            string right;
            string bottom;
            style.Append(Config2.FeatureFlags.GetString(609016));
            // A segment widened by overflow or by empty columns gets an extra fragment; a real
            // merge does not.
            if ((segment.ColumnSpan > 1) && !segment.IsMerged) {
                style.Append(Config2.FeatureFlags.GetString(609036));
            }
            if (segment.HasConditionalStyle) {
                style.Append(Config2.FeatureFlags.GetString(609076));
            }
            if ((segment.RightBorder != null) || (segment.BottomBorder != null)) {
                if (segment.RightBorder != null) {
                    right = BuildBorderStyle(segment.RightBorder, atl.BorderEdge.Right);
                    if (right != null) {
                        if (style.Length > 8) {
                            style.Append(Config2.FeatureFlags.GetString(609114));
                        }
                        style.Append(right);
                    }
                }
                if (segment.BottomBorder != null) {
                    bottom = BuildBorderStyle(segment.BottomBorder, atl.BorderEdge.Bottom);
                    if (bottom != null) {
                        if (style.Length > 8) {
                            style.Append(Config2.FeatureFlags.GetString(609120));
                        }
                        style.Append(bottom);
                        style.Append(Config2.FeatureFlags.GetString(609126));
                    }
                }
            }
            if (segment.HasFixedWidth()) {
                if (style.Length > 8) {
                    style.Append(Config2.FeatureFlags.GetString(609132));
                }
                style.Append(Config2.FeatureFlags.GetString(609138)).Append(Converters2.EnumTextMapper.FormatDouble(segment.GetWidth())).Append(Config2.FeatureFlags.GetString(609156));
            }
            int height;
            if ((!alwaysShowCount && (segment.Drawings == null))) {
                segment.GetHeight();
            } else {
                height = segment.GetHeight();
                if (style.Length > 8) {
                    style.Append(Config2.FeatureFlags.GetString(609164));
                }
                // A height of 0 writes nothing beyond the separator.
                if (height != 0) {
                    style.Append(Config2.FeatureFlags.GetString(609170)).Append(Converters2.EnumTextMapper.FormatDouble(metrics.PixelsToPoints(height))).Append(Config2.FeatureFlags.GetString(609186));
                    style.Append(Config2.FeatureFlags.GetString(609194));
                }
            }
            if (segment.HasConditionalStyle) {
                AppendFormatStyle(segment, style);
            }
            style.Append(Config2.FeatureFlags.GetString(609200));
            string result = style.ToString();
            // When the finished text equals one fixed value, an empty string is returned instead.
            if (result.Equals(Config2.FeatureFlags.GetString(609206))) {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Used only for conditional styles, so the merged style's font, borders and fill are
        /// written out in full. Borders are written in the order top, left, bottom, right, and only
        /// when the border set has content.
        /// </summary>
        void AppendFormatStyle(aus.CellSegment segment, System.Text.StringBuilder style) {
            System.Text.StringBuilder formatText = new System.Text.StringBuilder(350);
            AppendFontStyle(segment.Style.Properties(), formatText);
            App.Borders.BorderSet borders = segment.Style.GetBordersIfPresent();
            if ((borders != null) && borders.HasAnyContent()) {
                string border = BuildBorderStyle(borders.GetSlot(atl.BorderEdge.Top), atl.BorderEdge.Top);
                formatText.Append(border + Config2.FeatureFlags.GetString(609228));
                border = BuildBorderStyle(borders.GetSlot(atl.BorderEdge.Left), atl.BorderEdge.Left);
                formatText.Append(border + Config2.FeatureFlags.GetString(609234));
                border = BuildBorderStyle(borders.GetSlot(atl.BorderEdge.Bottom), atl.BorderEdge.Bottom);
                formatText.Append(border + Config2.FeatureFlags.GetString(609240));
                border = BuildBorderStyle(borders.GetSlot(atl.BorderEdge.Right), atl.BorderEdge.Right);
                formatText.Append(border + Config2.FeatureFlags.GetString(609246));
            }
            AppendAddressLine(segment.Style, formatText);
            style.Append(formatText.ToString());
        }

        /// <summary>
        /// Writes the fill of a style. A None pattern keeps both default colour texts. Solid fill
        /// puts the background colour into the foreground text when that value is set. Any other
        /// pattern writes both colours and the pattern's description.
        /// </summary>
        public void AppendAddressLine(Nodes2.CellStyle style, System.Text.StringBuilder output) {
            string foreground = Config2.FeatureFlags.GetString(609252);
            string background = Config2.FeatureFlags.GetString(609264);
            string pattern = "";
            switch (style.FillPattern()) {
                case bty.BorderStyle2.None:
                    break;
                case bty.BorderStyle2.Solid:
                    if (!style.BackgroundValue.IsEmpty()) foreground = Config2.FeatureFlags.GetString(609294) + Converters2.EnumTextMapper.FormatHexColor(style.BackgroundColor());
                    pattern = Config2.FeatureFlags.GetString(609300);
                    break;
                default:
                    if (!style.ForegroundValue.IsEmpty()) foreground = Config2.FeatureFlags.GetString(609276) + Converters2.EnumTextMapper.FormatHexColor(style.ForegroundColor());
                    if (!style.BackgroundValue.IsEmpty()) background = Config2.FeatureFlags.GetString(609282) + Converters2.EnumTextMapper.FormatHexColor(style.BackgroundColor());
                    pattern = Config2.FeatureFlags.GetString(609288) + global::Spreadsheet.Labels.EnumDescriptions.DescribePatternType(style.FillPattern());
                    break;
            }
            output.Append(Config2.FeatureFlags.GetString(609314) + foreground + Config2.FeatureFlags.GetString(609340) + background + pattern);
        }

        /// <summary>
        /// Font size is rounded and weight is written as a number. Of the next three fragments, one
        /// is added for the default wrap and one for a non-zero number format; when neither
        /// applies, the third is added instead. The font name is HTML-escaped.
        /// </summary>
        void AppendFontStyle(App.Formatting2.CellFormat format, System.Text.StringBuilder output) {
            output.Append(Config2.FeatureFlags.GetString(609370) + Converters2.EnumTextMapper.FormatInt(format.GetFontSizeRounded()) + Config2.FeatureFlags.GetString(609394))
                .Append(Config2.FeatureFlags.GetString(609404) + Converters2.EnumTextMapper.FormatHexColor(format.GetColor()) + Config2.FeatureFlags.GetString(609422));
            if (format.IsItalic()) {
                output.Append(Config2.FeatureFlags.GetString(609428));
            }
            output.Append(Config2.FeatureFlags.GetString(609468) + Converters2.EnumTextMapper.FormatInt(format.GetFontWeight()) + Config2.FeatureFlags.GetString(609496))
                .Append(Config2.FeatureFlags.GetString(609502));
            if (format.IsDefaultWrap()) {
                output.Append(Config2.FeatureFlags.GetString(609538));
            }
            if (format.GetNumberFormat() != 0) {
                output.Append(Config2.FeatureFlags.GetString(609566));
            }
            if (!format.IsDefaultWrap() && (format.GetNumberFormat() == 0)) {
                output.Append(Config2.FeatureFlags.GetString(609590));
            }
            output.Append(Config2.FeatureFlags.GetString(609602) + TextFormatting.MarkupHelpers.EscapeHtml(format.GetFontName()) + Config2.FeatureFlags.GetString(609634));
        }

        /// <summary>
        /// Renders one segment, or hands a segment without a cell to BuildEmptyCellHtml. A
        /// zero-height segment in SkipHidden mode yields null. The style text is built before the
        /// attributes, and both come before the value text.
        /// </summary>
        string BuildCellHtml(aus.CellSegment segment) {
            if (segment.Cell == null) {
                return BuildEmptyCellHtml(segment);
            }
            System.Text.StringBuilder html = new System.Text.StringBuilder(300);
            if ((segment.GetHeight() == 0) && (options.GetPageLayout() == blc.AlignMode.SkipHidden)) {
                return null;
            }
            string style = BuildStyleAttribute(segment);
            AppendCellAttributes(html, segment, true);
            string text = "";
            Evaluation2.Cell cell = segment.Cell;
            if ((cell.GetDisplayValue() != null) && (cell.GetValueKind() != Cells4.CellKind.Null)) {
                // BuildDetailRow returns three parts, and the value kind comes from the first
                // character of the first one. Available width is the column size total that
                // SumSizes gives for StartColumn to StartColumn + ColumnSpan.
                string[] parts = TextFormatting.MarkupHelpers.BuildDetailRow(cell);
                if (parts != null) {
                    string kindText = parts[0];
                    text = parts[1];
                    string title = parts[2];
                    char kind = kindText[0];
                    int available = exporter.SumSizes(segment.StartColumn, segment.StartColumn + segment.ColumnSpan);
                    // With no width available, the text is only normalised and never truncated.
                    if (available == 0) {
                        text = TextFormatting.MarkupHelpers.NormalizeMarkup(text, options.GetExportFonts());
                    }
                    if (available > 0) {
                        if (kind == 's') {
                            // Wrapped, rotated or Fill-aligned strings switch truncation off for
                            // good, so every later segment of this builder is left uncut too.
                            if (truncateText && (segment.Style != null)) {
                                if ((segment.Style.WrapText() || (segment.Style.RotationAngle() != 0)) || (segment.Style.HorizontalAlignment() == rv.LineStyle.Fill)) {
                                    truncateText = false;
                                }
                            }
                            System.Text.StringBuilder builder = new System.Text.StringBuilder(text.Length + 100);
                            if (cell.IsRichText()) {
                                int used = 0;
                                System.Collections.ArrayList runs = segment.Cell.GetTextRuns();
                                bool split = false;
                                // When truncating, only the first run that crosses the available
                                // width is split, at the length FindFittingLength returns for the
                                // overflow. Later runs are written whole. For example, with 100
                                // available and runs 60 and 70 wide, the second run overflows by
                                // 30 and is split.
                                for (int i = 0; i < runs.Count; i++) {
                                    aya.EntryItem run = (aya.EntryItem)runs[i];
                                    if ((i == 0) && (segment.Style != null)) {
                                        segment.Style.GetPropertiesRaw();
                                    }
                                    int fontIndex = -1;
                                    if (run.Font != null) {
                                        // Runs whose font source index has no face index get -1,
                                        // and BuildRunHtml then writes them without a font
                                        // wrapper.
                                        if (fontContext.Resolver.FaceIndexes.ContainsKey(run.Font.GetSourceIndex())) {
                                            fontIndex = (int)fontContext.Resolver.FaceIndexes[run.Font.GetSourceIndex()];
                                        }
                                    }
                                    if (!truncateText) {
                                        string runHtml = BuildRunHtml(run.Font, fontIndex, run.Text);
                                        builder.Append(runHtml);
                                    } else {
                                        run.Width = metrics.MeasureTextWidth(run.Font, run.Text);
                                        if (!split && ((used + run.Width) > available)) {
                                            int overflow = (used + run.Width) - available;
                                            int length = metrics.FindFittingLength(run.Font, run.Text, overflow);
                                            // A negative fitting length is treated as 0, so the
                                            // whole run goes after the split fragment.
                                            if (length < 0) {
                                                length = 0;
                                            }
                                            if (length > 0) {
                                                string head = BuildRunHtml(run.Font, fontIndex, run.Text.Substring(0, length));
                                                builder.Append(head);
                                            }
                                            builder.Append(Config2.FeatureFlags.GetString(609642));
                                            string tail = BuildRunHtml(run.Font, fontIndex, run.Text.Substring(length));
                                            builder.Append(tail);
                                            split = true;
                                        } else {
                                            string whole = BuildRunHtml(run.Font, fontIndex, run.Text);
                                            builder.Append(whole);
                                        }
                                        used += run.Width;
                                    }
                                }
                                // The closing fragment pairs with the split fragment, so it is
                                // only written when a split happened.
                                if (split && truncateText) {
                                    builder.Append(Config2.FeatureFlags.GetString(609700));
                                }
                                text = builder.ToString();
                            } else {
                                if (!truncateText) {
                                    text = TextFormatting.MarkupHelpers.NormalizeMarkup(text, options.GetExportFonts());
                                } else {
                                    // Plain text wider than the available width is split after
                                    // FitCharCount characters. The extra fragments around the
                                    // split are written only when font export is on, and only when
                                    // at least one character fits.
                                    int textWidth = metrics.MeasureRunWidth(segment.Style, text);
                                    if (textWidth > available) {
                                        int fit = metrics.FitCharCount(segment.Style, text, available);
                                        if (fit > 0) {
                                            string head = TextFormatting.MarkupHelpers.NormalizeMarkup(text.Substring(0, fit), options.GetExportFonts());
                                            builder.Append(head);
                                            if (options.GetExportFonts()) {
                                                builder.Append(Config2.FeatureFlags.GetString(609718));
                                            }
                                        }
                                        string tail = TextFormatting.MarkupHelpers.NormalizeMarkup(text.Substring(fit), options.GetExportFonts());
                                        builder.Append(tail);
                                        if ((fit > 0) && options.GetExportFonts()) {
                                            builder.Append(Config2.FeatureFlags.GetString(609776));
                                        }
                                        text = builder.ToString();
                                    } else {
                                        text = TextFormatting.MarkupHelpers.NormalizeMarkup(text, options.GetExportFonts());
                                    }
                                }
                                // Tint wrappers come from the style's raw properties, and a
                                // positive tint is checked before a negative one.
                                if (segment.Style != null) {
                                    App.Formatting2.CellFormat format = segment.Style.GetPropertiesRaw();
                                    if (format != null) {
                                        if (format.HasPositiveTint()) {
                                            text = Config2.FeatureFlags.GetString(609794) + text + Config2.FeatureFlags.GetString(609808);
                                        } else if (format.HasNegativeTint()) {
                                            text = Config2.FeatureFlags.GetString(609824) + text + Config2.FeatureFlags.GetString(609838);
                                        }
                                    }
                                }
                            }
                        } else if (truncateText) {
                            // A non-string value that does not fit, with 3 units of slack, is
                            // replaced by hashes. For example, with 50 available and a character
                            // width of 7, that is 50 / 7 + 1 = 8 hashes.
                            int needed = metrics.MeasureRunWidth(segment.Style, text) + 3;
                            if (needed > available) {
                                bool fill = true;
                                object value = cell.GetDisplayValue();
                                int fit = metrics.FitCharCount(segment.Style, text, available);
                                // A double with a numeric format keeps its text when the cut head
                                // still parses to at least the cell's integer value. A parse
                                // failure is caught and leaves the hash fill in place.
                                if ((value is double) && segment.HasNumericFormat()) {
                                    if (fit > 0) {
                                        try {
                                            string head = text.Substring(0, fit);
                                            int whole = cell.GetIntValue();
                                            double parsed = Converters2.EnumTextMapper.ParseDouble(head);
                                            if (parsed >= whole) {
                                                fill = false;
                                            }
                                        } catch {}
                                    }
                                }
                                if (fill) {
                                    int charWidth = metrics.MeasureRunWidth(segment.Style, Config2.FeatureFlags.GetString(609854));
                                    int count = (available / charWidth) + 1;
                                    System.Text.StringBuilder hashes = new System.Text.StringBuilder(count);
                                    for (int i = 0; i < count; i++) {
                                        hashes.Append('#');
                                    }
                                    text = hashes.ToString();
                                }
                            }
                        }
                    }
                    // Kinds 'b' and 'e' always write the title; kind 'n' writes it only when it is
                    // not null.
                    switch (kind) {
                        case 'b':
                        case 'e':
                            html.Append(Config2.FeatureFlags.GetString(609914));
                            html.Append(Config2.FeatureFlags.GetString(609944)).Append(title).Append(Config2.FeatureFlags.GetString(609964));
                            break;
                        case 'n':
                            html.Append(Config2.FeatureFlags.GetString(609860));
                            if (title != null) {
                                html.Append(Config2.FeatureFlags.GetString(609888)).Append(title).Append(Config2.FeatureFlags.GetString(609908));
                            }
                            break;
                    }
                }
            }
            // A formula is written escaped, and array formula cells also get their address.
            string formula = cell.GetFormulaText();
            if (((formula != null) && (formula.Length > 0))) {
                if (cell.IsArrayFormulaCell()) {
                    html.Append(Config2.FeatureFlags.GetString(609970) + cell.GetAddress() + Config2.FeatureFlags.GetString(610004));
                }
                html.Append(Config2.FeatureFlags.GetString(610010)).Append(TextFormatting.MarkupHelpers.EscapeHtml(formula)).Append(Config2.FeatureFlags.GetString(610032));
            }
            html.Append(style);
            html.Append(Config2.FeatureFlags.GetString(610038));
            // The colour span, the link and the text are opened in that order and closed in
            // reverse.
            string colorSpan = BuildNumberColorSpan(segment);
            if (colorSpan != null) {
                html.Append(colorSpan);
            }
            if (segment.HasLink()) {
                System.Text.StringBuilder link = new System.Text.StringBuilder(50);
                link.Append(Config2.FeatureFlags.GetString(610044));
                if (segment.ReferenceKey != null) {
                    link.Append(Config2.FeatureFlags.GetString(610054));
                    link.Append(segment.ReferenceKey);
                    link.Append(Config2.FeatureFlags.GetString(610070));
                }
                if (segment.Hyperlink != null) {
                    string target = BuildLinkTarget(segment.Hyperlink);
                    // Classify returns a number: 1 adds a fragment only when the font context is a
                    // collection, and 0 or 1 add a closing fragment.
                    int linkKind = segment.Hyperlink.Classify(fontContext.fontCollection.GetOwner());
                    link.Append(Config2.FeatureFlags.GetString(610076));
                    if (((fontContext.IsCollection && (linkKind == 1)))) {
                        link.Append(Config2.FeatureFlags.GetString(610092));
                    }
                    link.Append(TextFormatting.MarkupHelpers.EscapeHtml(target));
                    link.Append(Config2.FeatureFlags.GetString(610102));
                    if (((linkKind == 0) || (linkKind == 1))) {
                        link.Append(Config2.FeatureFlags.GetString(610108));
                    }
                }
                link.Append(Config2.FeatureFlags.GetString(610144));
                html.Append(link.ToString());
            }
            html.Append(text);
            if (segment.HasLink()) {
                html.Append(Config2.FeatureFlags.GetString(610150));
            }
            if (colorSpan != null) {
                html.Append(Config2.FeatureFlags.GetString(610162));
            }
            html.Append(Config2.FeatureFlags.GetString(610180));
            return html.ToString();
        }

        /// <summary>
        /// Only numeric cells get a colour. Format index 0 takes the colour that the custom format
        /// text gives for the value. Indexes 6, 8, 38 and 40 turn negative values red. Other
        /// indexes, or no colour found, return null.
        /// </summary>
        string BuildNumberColorSpan(aus.CellSegment segment) {
            System.Drawing.Color color;
            if (((segment.Cell == null) || (segment.Cell.GetValueKind() != Cells4.CellKind.Numeric))) {
                return null;
            }
            color = System.Drawing.Color.Empty;
            switch (segment.Style.NumberFormatIndex()) {
            case 0:
            {
                string format = segment.Style.NumberFormat();
                if (format != null && format != "") color = Rendering3.DrawingHelpers.ParseColorForValue(segment.Cell.GetDoubleValue(), format, color);
            break;
            }
            case 6: case 8: case 38: case 40:
            {
                if (segment.Cell.GetDoubleValue() < 0.0) color = System.Drawing.Color.Red;
            break;
            }
            }
            if (!color.IsEmpty) {
                return Config2.FeatureFlags.GetString(610194) + Converters2.EnumTextMapper.FormatHexColor(color) + Config2.FeatureFlags.GetString(610226);
            }
            return (null);
        }

        /// <summary>
        /// Only the four known edges produce text; any other edge returns null. The colour is
        /// written when the border's colour model is not empty; otherwise a fixed fragment is
        /// written.
        /// </summary>
        string BuildBorderStyle(global::Borders.BorderEdge border, atl.BorderEdge edge) {
            System.Text.StringBuilder style = new System.Text.StringBuilder(20);
            switch (edge) {
                case atl.BorderEdge.Bottom:
                    style.Append(Config2.FeatureFlags.GetString(610284));
                    break;
                case atl.BorderEdge.Left:
                    style.Append(Config2.FeatureFlags.GetString(610316));
                    break;
                case atl.BorderEdge.Right:
                    style.Append(Config2.FeatureFlags.GetString(610344));
                    break;
                case atl.BorderEdge.Top:
                    style.Append(Config2.FeatureFlags.GetString(610374));
                    break;
                default:
                    return null;
            }
            ajs.BorderLineStyle lineStyle = border.LineStyle;
            string lineText = global::Spreadsheet.Labels.EnumDescriptions.DescribeErrorKind(lineStyle);
            style.Append(lineText);
            if (!border.borderModel.IsEmpty()) {
                style.Append(Config2.FeatureFlags.GetString(610400) + Converters2.EnumTextMapper.FormatHexColor(border.Color));
            } else {
                style.Append(Config2.FeatureFlags.GetString(610408));
            }
            return style.ToString();
        }

        /// <summary>
        /// A link that resolves to a sheet and an area becomes the prefix for that sheet plus the
        /// area's key text. A link to this sheet uses an empty sheet name. Links that do not
        /// resolve return their raw address.
        /// </summary>
        string BuildLinkTarget(Links.HyperlinkModel link) {
            string sheetName = null;
            Geometry3.Extent area;
            if (TextFormatting.MarkupHelpers.TryGetLookupEntry(fontContext.fontCollection.GetOwner(), link, out sheetName, out area)) {
                if (sheetName == sheet.Name()) {
                    sheetName = "";
                }
                string areaText = TextFormatting.MarkupHelpers.BuildKeyText(area);
                string prefix = fontContext.FindFaceIndex(sheetName);
                return prefix + areaText;
            }
            return link.Address;
        }

        /// <summary>
        /// The font wrapper and tint fragments are added only when fontIndex is not -1. Format is
        /// read only in that case, so a run without a font, which gets -1, is never dereferenced.
        /// </summary>
        string BuildRunHtml(App.Formatting2.CellFormat format, int fontIndex, string text) {
            string html = "";
            if (fontIndex != -1) {
                html += Config2.FeatureFlags.GetString(610434) + Converters2.EnumTextMapper.FormatInt(fontIndex) + Config2.FeatureFlags.GetString(610472);
                if (format.HasPositiveTint()) {
                    html += Config2.FeatureFlags.GetString(610480);
                } else if (format.HasNegativeTint()) {
                    html += Config2.FeatureFlags.GetString(610494);
                }
            }
            html += TextFormatting.MarkupHelpers.NormalizeMarkup(text, options.GetExportFonts());
            if (fontIndex != -1) {
                if (format.HasPositiveTint()) {
                    html += Config2.FeatureFlags.GetString(610508);
                } else if (format.HasNegativeTint()) {
                    html += Config2.FeatureFlags.GetString(610524);
                }
                html += Config2.FeatureFlags.GetString(610540);
            }
            return html;
        }

        /// <summary>
        /// Renders a segment without a cell with the same attributes and style as a full cell, plus
        /// the reference key fragments when the segment has a key.
        /// </summary>
        string BuildEmptyCellHtml(aus.CellSegment segment) {
            System.Text.StringBuilder html = new System.Text.StringBuilder(200);
            string style = BuildStyleAttribute(segment);
            AppendCellAttributes(html, segment, true);
            html.Append(style);
            html.Append(Config2.FeatureFlags.GetString(610558));
            if (segment.ReferenceKey != null) {
                html.Append(Config2.FeatureFlags.GetString(610564));
                html.Append(segment.ReferenceKey);
                html.Append(Config2.FeatureFlags.GetString(610586));
                html.Append(Config2.FeatureFlags.GetString(610594));
            }
            html.Append(Config2.FeatureFlags.GetString(610606));
            return html.ToString();
        }

        /// <summary>
        /// True only when there is no active filter, no segment has been added yet, and all four
        /// range lists are null or empty.
        /// </summary>
        internal bool HasNoContent() {
            if (activeFilter == null) {
                if ((segments.Count == 0)) {
                    if ((MergeRegions == null) || (MergeRegions.Count == 0)) {
                        if ((ArrayFormulas == null) || (ArrayFormulas.Count == 0)) {
                            if ((ReferenceRanges == null) || (ReferenceRanges.Count == 0)) {
                                if ((Notes == null) || (Notes.Count == 0)) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one plain cell per merged span of the exporter. Only the first cell carries the
        /// summed row height, in pixels as an attribute and in points as a style. The column span
        /// and the style index, other than 15 or -1, are written as on normal cells. The style is
        /// appended only when it grew beyond 8 characters.
        /// </summary>
        internal ArrayList BuildRowTooltips() {
            ArrayList spans = exporter.GetMergedSpans();
            ArrayList result = new ArrayList(spans.Count);
            for (int i = 0; i < spans.Count; i++) {
                chd.BlockInfo block = (chd.BlockInfo)spans[i];
                System.Text.StringBuilder html = new System.Text.StringBuilder(200);
                System.Text.StringBuilder style = new System.Text.StringBuilder(100);
                html.Append(Config2.FeatureFlags.GetString(610620));
                style.Append(Config2.FeatureFlags.GetString(610634));
                if (i == 0) {
                    double height = SumRowHeights();
                    html.Append(Config2.FeatureFlags.GetString(610654)).Append(Converters2.EnumTextMapper.FormatInt(metrics.PointsToPixels(height)));
                    style.Append(Config2.FeatureFlags.GetString(610674) + Converters2.EnumTextMapper.FormatDouble(height) + Config2.FeatureFlags.GetString(610692));
                }
                if (block.ColumnSpan > 1) {
                    if (style.Length > 8) {
                        style.Append(Config2.FeatureFlags.GetString(610700));
                    }
                    html.Append(Config2.FeatureFlags.GetString(610706)).Append(Converters2.EnumTextMapper.FormatInt(block.ColumnSpan));
                    style.Append(Config2.FeatureFlags.GetString(610728));
                }
                int styleIndex = block.StyleIndex;
                if (((styleIndex != 15) && (styleIndex != -1))) {
                    html.Append(Config2.FeatureFlags.GetString(610770)).Append(Converters2.EnumTextMapper.FormatInt(styleIndex));
                }
                if (style.Length > 8) {
                    style.Append(Config2.FeatureFlags.GetString(610790));
                    html.Append(style.ToString());
                }
                html.Append(Config2.FeatureFlags.GetString(610796));
                string cellHtml = html.ToString();
                result.Add(cellHtml);
            }
            return result;
        }

        /// <summary>
        /// Adds the heights of rows rowOffset up to, but not including, rowOffset + LastIndex().
        /// For example, offset 4 with LastIndex 3 adds rows 4, 5 and 6.
        /// </summary>
        internal double SumRowHeights() {
            double total = 0;
            int end = RowOffset() + LastIndex();
            for (int row = RowOffset(); row < end; row++) {
                total += sheet.SheetData().GetRowHeight(row);
            }
            return total;
        }
    }
}
