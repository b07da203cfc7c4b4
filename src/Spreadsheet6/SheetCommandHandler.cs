/*
 * Turns a stream of reader callbacks into cells, styles, merges, column widths, links, named items
 * and pictures in a workbook, where each callback gets one element's attributes as a Hashtable
 * keyed by FeatureFlags strings. The class keeps a row and column position in its fields: StartRow
 * and the cell-begin methods advance it, and GetCurrentCell turns it into a cell of the grid. Text
 * arrives through WriteText into a buffer, which WriteCellText, WriteRawText or
 * AttachTextToLastRun later flush, while BeginBlock and ApplyStyleAttributes record rich-text runs
 * that ApplyRunText applies to the cell. Style declarations are parsed by DeclarationParser into
 * CellStyle objects, and style names are turned into workbook style indexes through the table
 * given to SetStyleIndexes. Callers must set the style table, import options, sheet and range
 * definitions through the setters before calling the methods that read them, and many entry points
 * first test a FeatureFlags.atbg switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace Spreadsheet6
{
    using App.Documents;
    using App.Formatting2;
    using App.Options;
    using App.Records2;
    using App.Spreadsheet3;
    using Cells4;
    using Config2;
    using Evaluation2;
    using Formatting12;
    using Formatting3;
    using Geometry3;
    using Imaging;
    using Imaging4;
    using Metadata3;
    using NamedValues2;
    using Ranges2;
    using Resources;
    using Spreadsheet.Columns;
    using Spreadsheet.Cursors;
    using Spreadsheet.References;
    using Spreadsheet.Xml;
    using Spreadsheet3;
    using Spreadsheet5;
    using Styling.Declarations;
    using Styling2;

    /// <summary>
    /// All members share the fields below, so the order in which the reader calls them decides
    /// which cell gets which text and style. For example, a style callback made before the
    /// cell-begin call for a cell lands on the previous cell.
    /// </summary>
    internal class SheetCommandHandler
    {
        /// <summary>
        /// The workbook metadata passed to the constructor. It supplies the worksheets object, the
        /// locale formats that build both parsers, and the 1904 date-system setting that
        /// WriteCellText checks before it accepts a date.
        /// </summary>
        private Metadata7.Workbook2 clock;
        /// <summary>
        /// Read once from clock in the constructor. Styles, named items, sheets and the document
        /// summary are all reached through this object, and GetWorkbook returns it.
        /// </summary>
        private Runtime2.Workbook2 workbook;
        /// <summary>
        /// Target sheet for links, named items and pictures. It is given by SetSheet, and
        /// LoadImportSource falls back to sheet 0 when it is null. PlaceImage and MoveColumn do
        /// nothing while it is null.
        /// </summary>
        private Sheet sheet;
        /// <summary>
        /// Cell grid that receives values, widths and merges. GetCurrentCell fills it with sheet
        /// 0's data when it is null, so methods that use grid directly depend on an earlier
        /// GetCurrentCell or SetGrid call.
        /// </summary>
        private Worksheet2 grid;
        /// <summary>
        /// Maps a style name to an int index into workbook.Styles(). The cell methods fall back to
        /// index 15 when a name is missing from the table.
        /// </summary>
        private Hashtable styleIndexes;
        /// <summary>
        /// Holds ImageDescriptor objects keyed by label. RegisterRangeDefinition adds them, and
        /// LoadImportSource reads them and may remove them.
        /// </summary>
        private Hashtable rangeDefinitions;
        /// <summary>
        /// The style resolved for the latest cell. It is the base that BuildStyle and BeginBlock
        /// copy from, and it carries over to the next cell when that cell names no style.
        /// </summary>
        private CellStyle currentStyle;
        /// <summary>
        /// Set by ApplyDefaultFormat. ProcessCellElement applies it to each cell before the cell's
        /// own inline, alignment and span styles, so those override it.
        /// </summary>
        private CellStyle defaultStyle;
        /// <summary>
        /// Extent boxes recorded for every spanned cell. SkipMergedColumns reads them to move the
        /// column past cells that an earlier span already covers.
        /// </summary>
        private ArrayList mergeRegions;
        /// <summary>
        /// Size of mergeRegions at the last sort. The list is sorted again only after it has grown.
        /// </summary>
        private int sortedMergeCount;
        /// <summary>
        /// SheetCursor runs, each with its start offset in the row slot and its length in the
        /// column slot, measured in the text buffer. ApplyRunText turns them into styled rich-text
        /// segments.
        /// </summary>
        private ArrayList textRuns;
        /// <summary>
        /// The run currently being built. ApplyStyleAttributes adds it to textRuns only when its
        /// length (the column slot) is above zero.
        /// </summary>
        private SheetCursor currentRun;
        /// <summary>
        /// Color used by the all-edges border declaration in BuildStyle when that declaration's
        /// color part equals one particular token.
        /// </summary>
        private readonly string defaultBorderColor;
        /// <summary>
        /// Width text that ApplyRowLayout uses when the row attributes carry no width.
        /// </summary>
        private string defaultWidth;
        /// <summary>
        /// Import options read by ProcessCellElement, WriteCellText and LoadImportSource. It must
        /// be set through SetImportOptions before those calls.
        /// </summary>
        private ParserOptions importOptions;
        /// <summary>
        /// Zero-based current row. -1 means no row has begun yet.
        /// </summary>
        private int row;
        /// <summary>
        /// Zero-based current column. -1 means no cell in the row has begun, and in that state
        /// GetCurrentCell returns null.
        /// </summary>
        private int column;
        /// <summary>
        /// Next column that AppendCellRun assigns a width to. It is kept apart from column and
        /// reset to 0 by ResetSheetState.
        /// </summary>
        private int widthColumn;
        /// <summary>
        /// Span sizes read from the current cell's attributes, or 0 when the attribute is absent.
        /// ApplySpan, RegisterSpan, AdvanceSpan and the width case of BuildStyle use them.
        /// </summary>
        private int rowSpan;
        private int columnSpan;
        private int rowCounter;
        private int columnCounter;
        /// <summary>
        /// Row range from SetRowRange, with the start already converted to zero-based.
        /// ClearRowRange zeroes both values.
        /// </summary>
        private int rangeLength;
        private int rangeStart;
        /// <summary>
        /// Merge behavior: 0 merges spanned ranges in the grid, 1 skips all span handling, and 2
        /// records regions without merging. It is set by SetMergeMode or by the first declaration
        /// case in BuildStyle.
        /// </summary>
        private int mergeMode;
        /// <summary>
        /// True between a cell-begin call and the end of the cell. WriteText adds buffered text for
        /// a cell only while it is set.
        /// </summary>
        private bool inCellBlock;
        /// <summary>
        /// One-shot switch: the next WriteText becomes the document alias instead of cell text, and
        /// then rawMode clears itself.
        /// </summary>
        private bool rawMode;
        /// <summary>
        /// While set, every WriteText goes to inlineLoader and none of it reaches the cell buffer.
        /// </summary>
        private bool textOnly;
        private bool valueCleared;
        /// <summary>
        /// Set when PlaceImage adds a hyperlink. The next WriteText inside a cell clears it.
        /// </summary>
        private bool pendingLinkText;
        private bool valueAssigned;
        /// <summary>
        /// Set by ApplyFormula. While true, ApplyNumericValue does not overwrite the cell's formula
        /// with a plain number.
        /// </summary>
        private bool hasFormula;
        private bool locked;
        private bool isMerged;
        private bool appendMode;
        private bool keepFormatting;
        private bool autoFit;
        private bool pendingWrap;
        private bool hidden;
        private bool suppressText;
        /// <summary>
        /// Set by SuppressText. WriteCellText or WriteRawText consumes it once, when the buffered
        /// text ends with a particular marker.
        /// </summary>
        private bool suppressTrailing;
        /// <summary>
        /// When true, PlaceImage adds no links and no named-item sources.
        /// </summary>
        private bool skipFormulas;
        /// <summary>
        /// Set by BeginBlock or BeginEmptyBlock. The next WriteText uses it up to record a styled
        /// run with blockStyle.
        /// </summary>
        private bool inBlock;
        private CellStyle blockStyle;
        /// <summary>
        /// Column index mapped to the largest pixel width seen in BuildStyle for single-column
        /// cells. FlushPendingValues writes these widths to the grid and then clears the table.
        /// </summary>
        private Hashtable columnWidths;
        /// <summary>
        /// Both parsers come from the workbook's locale formats in the constructor. WriteCellText
        /// uses numberParser for number detection and dateParser for date detection.
        /// </summary>
        private cbb.ParserBase dateParser;
        private cbb.ParserBase numberParser;
        /// <summary>
        /// Text buffered for the current cell or link. Each flush method reads it and resets it to
        /// an empty string.
        /// </summary>
        private string text;
        /// <summary>
        /// Receives text directly from WriteText while textOnly is set.
        /// </summary>
        private DocumentLoader inlineLoader;
        /// <summary>
        /// Opens picture streams for descriptors that carry no data of their own. It is given by
        /// SetFileResolver.
        /// </summary>
        private aty.DocumentModel fileResolver;

        // hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied here
        private static readonly string DefaultBorderColor = string.Empty;
        private static readonly string DefaultWidth = string.Empty;

        /// <summary>
        /// A handler for the workbook being loaded; loader receives the inline data blocks. The
        /// number and date parsers are the workbook's own (its locale formatter's).
        /// </summary>
        internal SheetCommandHandler(Metadata7.Workbook2 clock, DocumentLoader loader)
        {
            this.clock = clock;
            // Read once here. Every later workbook access goes through this same object rather
            // than calling clock again.
            this.workbook = clock.Worksheets();
            this.inlineLoader = loader;
            this.mergeRegions = new ArrayList();
            this.textRuns = new ArrayList();
            this.currentRun = new SheetCursor();
            this.columnWidths = new Hashtable();
            this.defaultBorderColor = DefaultBorderColor;
            this.defaultWidth = DefaultWidth;
            // Both parsers are taken from the locale formatter once, so a change to the workbook's
            // locale after construction does not affect this handler.
            Formatting4.LocaleFormatter locale = clock.GetSettings().GetNumberFormats();
            this.numberParser = locale.DateFormatter();
            this.dateParser = locale.TimeFormatter();
            // With -1 for both, the first StartRow makes row 0 and the first cell-begin call makes
            // column 0.
            this.row = -1;
            this.column = -1;
        }

        // The members below are the same steps under the names the markup and web archive
        // readers use.
        [System.Runtime.CompilerServices.SpecialName]
        public void SetFileResolver(aty.DocumentModel resolver) => fileResolver = resolver;
        /// <summary>
        /// Moves to the next row and resets column to -1, so the next cell-begin increment lands on
        /// column 0. Row layout attributes are read only when the table is non-null and non-empty.
        /// </summary>
        public void StartRow(Hashtable info)
        {
            row++;
            column = -1;
            if ((info != null) && (info.Count > 0))
            {
                ApplyRowLayout(info);
            }
        }
        /// <summary>
        /// Reads a width attribute, or defaultWidth when the attribute is absent, and converts it
        /// with XmlImporter.ToPixels. It hands the width on only when a layout declaration
        /// attribute is present, so a width alone changes nothing.
        /// </summary>
        private void ApplyRowLayout(Hashtable info)
        {
            string widthText = (string) info[FeatureFlags.atbh(118022)];
            if (widthText == null)
            {
                widthText = defaultWidth;
            }
            int width = XmlImporter.ToPixels(widthText);
            string layout = (string) info[FeatureFlags.atbh(118038)];
            if (layout != null)
            {
                ApplyColumnLayout(layout, width);
            }
        }
        /// <summary>
        /// Parses the layout as name-value declarations. A split declaration spreads the width over
        /// several consecutive indexes starting at row and then moves row forward, so the following
        /// StartRow continues after the last index used. The whole method is skipped when
        /// FeatureFlags.atbg(3316) is true.
        /// </summary>
        private void ApplyColumnLayout(string layout, int width)
        {
            if (FeatureFlags.atbg(3316)) return;
            bool isSplit = false;
            DeclarationParser parser = new DeclarationParser();
            parser.SetText(layout);
            ArrayList items = parser.ParseDeclarations();
            foreach (NameValuePair item in items)
            {
                string name;
                if ((name = item.GetName()) != null)
                {
                    if (name == FeatureFlags.atbh(118052))
                    {
                        isSplit = true;
                        // Convert.ToInt32 throws on a non-numeric value. With parts 0 the loop
                        // does not run, so no division by zero happens, but row still moves back
                        // by one.
                        int parts = Convert.ToInt32(item.GetValue());
                        for (int i = 0; i < parts; i++)
                        {
                            // Integer division. For example, width 100 with 3 parts gives 33 to
                            // each of row, row+1 and row+2, and row then ends at row+2.
                            grid.SetColumnWidthInChars(row + i, width / parts);
                        }
                        row += parts - 1;
                    }
                    else if (name != FeatureFlags.atbh(118082) && name == FeatureFlags.atbh(118120) && grid == null)
                    {
                        // Reached only while grid is still null, so the width goes straight to
                        // sheet 0's data.
                        clock.Worksheets().GetSheet(0).SheetData().SetColumnWidthInChars(row, width);
                    }
                }
            }
            // Without a split declaration, the single width is set on the current row index, and
            // only once a grid exists.
            if ((!isSplit) && (grid != null))
            {
                grid.SetColumnWidthInChars(row, width);
            }
        }
        /// <summary>
        /// Handles one column-width entry. It advances column by one and, for a repeat count above
        /// zero, by count−1 more, so column points at the last column covered. Widths are assigned
        /// from widthColumn, which advances by the same number of columns. For example, count 3
        /// with width 40 moves column by 3 and gives three consecutive columns 40 pixels each.
        /// </summary>
        public void AppendCellRun(Hashtable info)
        {
            if (FeatureFlags.atbg(3320)) return;
            column++;
            int width = -1;
            object value = info[FeatureFlags.atbh(118136)];
            // Both attributes are parsed with Convert.ToInt32, which throws on non-numeric text.
            // An absent width stays -1, and an absent count stays 0.
            if (value != null) width = Convert.ToInt32((string) value);
            int count = 0;
            value = info[FeatureFlags.atbh(118150)];
            if (value != null) count = Convert.ToInt32((string) value);
            if (count > 0) column += count - 1;
            // Width 0 resets the column width to the grid default instead of setting a size.
            if (width == 0)
            {
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        grid.ResetColumnWidth(widthColumn);
                        widthColumn++;
                    }
                    return;
                }
                grid.ResetColumnWidth(widthColumn);
                widthColumn++;
            }
            else
            {
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // The grid is checked only in this loop. The other branches call grid
                        // directly and rely on it having been set.
                        if (grid != null)
                        {
                            grid.SetColumnWidthFromPixels(widthColumn, width);
                            widthColumn++;
                        }
                    }
                    return;
                }
                // A single width goes on the column entry in the cell store, which is created when
                // it does not exist yet.
                grid.GetCellStore().GetOrCreate(widthColumn)
                    .SetWidthInPixels(width);
                widthColumn++;
            }
        }
        /// <summary>
        /// Begins a cell that may span rows or columns. It moves to the next column, steps over any
        /// columns an earlier span covers, reads both spans, resolves the cell style, and records
        /// the span through RegisterSpan.
        /// </summary>
        public void BeginMergedCell(Hashtable info)
        {
            if (FeatureFlags.atbg(3324)) return;
            inCellBlock = true;
            column++;
            // SkipMergedColumns must run before the spans are read, so the new cell's position is
            // final before any region is recorded for it.
            if (mergeRegions.Count > 0) SkipMergedColumns();
            object value = info[FeatureFlags.atbh(118162)];
            // Span values pass through StripWrapper first, so a wrapped number can still be
            // parsed. A value that is still non-numeric after that makes Convert.ToInt32 throw.
            if (value != null) columnSpan = Convert.ToInt32(StripWrapper((string) value));
            else columnSpan = 0;
            value = info[FeatureFlags.atbh(118180)];
            if (value != null) rowSpan = Convert.ToInt32(StripWrapper((string) value));
            else rowSpan = 0;
            Cell cell = GetCurrentCell();
            // When no cell can be returned (grid missing or position unset), the column has
            // already advanced but no style or span is recorded.
            if (cell == null) return;
            object styleName = info[FeatureFlags.atbh(118198)];
            if (styleName != null)
            {
                // A style name that is not in styleIndexes falls back to index 15. When the
                // attribute is missing altogether, currentStyle from the previous cell is applied
                // again.
                int styleId = 15;
                if ((styleIndexes != null) && (styleIndexes.ContainsKey((string) styleName)))
                    styleId = (int) styleIndexes[(string) styleName];
                currentStyle = GetWorkbook()
                    .Styles()
                    .GetStyle(styleId);
            }
            cell.SetStyleIndex(currentStyle);
            RegisterSpan();
        }
        /// <summary>
        /// Removes every occurrence of the inner marker, but only when the value both starts and
        /// ends with the two wrapper markers. Any other value is returned as it is.
        /// </summary>
        private string StripWrapper(string value)
        {
            if (value.StartsWith(FeatureFlags.atbh(118212)) && value.EndsWith(FeatureFlags.atbh(118218)))
                return value.Replace(FeatureFlags.atbh(118224), "");
            return value;
        }
        /// <summary>
        /// Runs only when FeatureFlags.atbg(3328) is true. Step by step, it places the cell,
        /// resolves its style index, applies the default style, builds any inline style, sets an
        /// explicit column width, applies the span, sets alignment, reads the formula and finally
        /// the numeric value. Each later style step writes over the cell's style index, so their
        /// order decides which wins.
        /// </summary>
        public void ProcessCellElement(Hashtable info)
        {
            if (FeatureFlags.atbg(3328))
            {
                inCellBlock = true;
                column++;
                if (mergeRegions.Count > 0) SkipMergedColumns();
                object value = info[FeatureFlags.atbh(118230)];
                if (value != null) columnSpan = Convert.ToInt32(StripWrapper((string) value));
                else columnSpan = 0;
                value = info[FeatureFlags.atbh(118248)];
                if (value != null) rowSpan = Convert.ToInt32(StripWrapper((string) value));
                else rowSpan = 0;
                // The style name comes from one of two attributes, the first taking priority. When
                // neither is present, a fixed entry in the style table is tried, and index 15 is
                // the last fallback.
                object styleName = info[FeatureFlags.atbh(118266)];
                if (styleName == null) styleName = info[FeatureFlags.atbh(118280)];
                int styleId = 15;
                if (styleName != null)
                {
                    if ((styleIndexes != null) && (styleIndexes.ContainsKey((string) styleName)))
                        styleId = (int) styleIndexes[(string) styleName];
                }
                else if ((styleIndexes != null) && (styleIndexes.ContainsKey(FeatureFlags.atbh(118294))))
                    styleId = (int) styleIndexes[FeatureFlags.atbh(118302)];
                currentStyle = GetWorkbook()
                               .Styles()
                               .GetStyle(styleId);
                // A fresh CellStyle stands in for a missing workbook style, so BuildStyle and
                // ApplySpan always get a non-null base.
                if (currentStyle == null) currentStyle = new CellStyle();
                Cell cell = GetCurrentCell();
                if (cell == null) return;
                // The numeric index is stored on the cell before defaultStyle and the inline style
                // replace the cell's style object.
                cell.SetStoredStyleIndex(styleId);
                if (defaultStyle != null) cell.SetStyleIndex(defaultStyle);
                object width = info[FeatureFlags.atbh(118310)];
                value = info[FeatureFlags.atbh(118324)];
                CellStyle inlineStyle = null;
                string styleText;
                if (value != null)
                {
                    styleText = (string) value;
                    // The inline style is built unless the text both starts with one of two
                    // markers and ends with a third marker.
                    if ((!styleText.StartsWith(FeatureFlags.atbh(118338)) &&
                         !styleText.StartsWith(FeatureFlags.atbh(118352))) || !styleText.EndsWith(FeatureFlags.atbh(118368)))
                    {
                        inlineStyle = BuildStyle(styleText, currentStyle, cell);
                        // mergeMode is read after BuildStyle because BuildStyle's first
                        // declaration case can change it for this cell. In mode 1 the style index
                        // is set over a one-row range that is columnSpan columns wide.
                        if (mergeMode == 1)
                        {
                            Range2 range = new Range2(row, column, 1, columnSpan, grid);
                            range.SetStyleIndex(styleId);
                        }
                    }
                }
                else if ((width != null) && (width.ToString()
                                               .IndexOf(FeatureFlags.atbh(118376)) == -1))
                {
                    int pixels = XmlImporter.ToPixels(width.ToString());
                    grid.SetColumnWidthFromPixels(column, pixels);
                }
                // ApplySpan styles the spanned range with the inline style when one was built, and
                // with the cell's resolved style otherwise.
                if (inlineStyle == null)
                    ApplySpan(styleName, currentStyle);
                else ApplySpan(styleName, inlineStyle);
                object align = info[FeatureFlags.atbh(118382)];
                CellStyle alignStyle;
                // Each alignment attribute starts again from the cell's style via CreateStyle and
                // writes it back. Vertical alignment therefore builds on the style that already
                // has the horizontal setting.
                if (align != null)
                {
                    alignStyle = cell.CreateStyle();
                    alignStyle.SetHorizontalAlignment(ParseAlignment(align.ToString()));
                    cell.SetStyleIndex(alignStyle);
                }
                object verticalAlign = info[FeatureFlags.atbh(118396)];
                if (verticalAlign != null)
                {
                    CellStyle verticalStyle = cell.CreateStyle();
                    verticalStyle.SetTextAlignment(ParseAlignment(verticalAlign.ToString()));
                    cell.SetStyleIndex(verticalStyle);
                }
                ApplyColumnStyle(styleName, cell);
                // The formula attribute is read only when the options' GetReadComments returns
                // true. Without it, hasFormula keeps its value from the previous cell, and
                // ApplyNumericValue checks that value.
                if (importOptions.GetReadComments())
                {
                    value = info[FeatureFlags.atbh(118412)];
                    ApplyFormula(value, cell, info);
                }
                value = info[FeatureFlags.atbh(118428)];
                ApplyNumericValue(value, cell);
            }
        }
        /// <summary>
        /// Sets defaultStyle only for a style name found in the table. An unknown or missing name
        /// leaves the earlier defaultStyle in place, and nothing happens when no style table is
        /// set.
        /// </summary>
        public void ApplyDefaultFormat(Hashtable info)
        {
            if (styleIndexes == null) return;
            object styleNameObj = info[FeatureFlags.atbh(118486)];
            string styleName = (string) styleNameObj;
            if (styleName != null)
            {
                int styleId = 15;
                if (styleIndexes.ContainsKey(styleName))
                {
                    styleId = (int) styleIndexes[styleName];
                    defaultStyle = GetWorkbook()
                        .Styles()
                        .GetStyle(styleId);
                }
            }
        }
        /// <summary>
        /// Builds a copy of baseStyle changed by each recognized declaration. Background, fill,
        /// border shorthand and bottom edge width and style are only collected during the loop and
        /// combined after it, so their order within the text does not matter. The finished style is
        /// set on the cell and also returned for ApplySpan.
        /// </summary>
        private CellStyle BuildStyle(string styleText, CellStyle baseStyle, Cell cell)
        {
            CellStyle style = new CellStyle(workbook);
            if (baseStyle != null) style.CopyFrom(baseStyle);
            DeclarationParser parser = new DeclarationParser();
            parser.SetText(styleText);
            ArrayList items = parser.ParseDeclarations();
            string backgroundColor = null;
            string fillColor = null;
            string borderSpec = null;
            string edgeStyle = null;
            string edgeWidth = null;
            foreach (NameValuePair item in items)
            {
                string name;
                if ((name = item.GetName()) != null)
                {
                    // The name-to-case table is built on first use and kept in a static field, so
                    // every later call and every instance reuses it. Declaration names that are
                    // not in it are ignored.
                    if (LookupCache2.LookupCache2.ilj == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(23);
                        dictionary.Add(FeatureFlags.atbh(118500), 0);
                        dictionary.Add(FeatureFlags.atbh(118524), 1);
                        dictionary.Add(FeatureFlags.atbh(118548), 2);
                        dictionary.Add(FeatureFlags.atbh(118574), 3);
                        dictionary.Add(FeatureFlags.atbh(118602), 4);
                        dictionary.Add(FeatureFlags.atbh(118632), 5);
                        dictionary.Add(FeatureFlags.atbh(118674), 6);
                        dictionary.Add(FeatureFlags.atbh(118716), 7);
                        dictionary.Add(FeatureFlags.atbh(118758), 8);
                        dictionary.Add(FeatureFlags.atbh(118784), 9);
                        dictionary.Add(FeatureFlags.atbh(118800), 10);
                        dictionary.Add(FeatureFlags.atbh(118828), 11);
                        dictionary.Add(FeatureFlags.atbh(118860), 12);
                        dictionary.Add(FeatureFlags.atbh(118882), 13);
                        dictionary.Add(FeatureFlags.atbh(118908), 14);
                        dictionary.Add(FeatureFlags.atbh(118934), 15);
                        dictionary.Add(FeatureFlags.atbh(118948), 16);
                        dictionary.Add(FeatureFlags.atbh(118984), 17);
                        dictionary.Add(FeatureFlags.atbh(118998), 18);
                        dictionary.Add(FeatureFlags.atbh(119022), 19);
                        dictionary.Add(FeatureFlags.atbh(119058), 20);
                        dictionary.Add(FeatureFlags.atbh(119084), 21);
                        dictionary.Add(FeatureFlags.atbh(119122), 22);
                        LookupCache2.LookupCache2.ilj = dictionary;
                    }
                    int num;
                    if (LookupCache2.LookupCache2.ilj.TryGetValue(name, out num))
                    {
                        // Names that map to 8, 10 or 11 have no branch here, so those declarations
                        // are parsed and then dropped.
                        switch (num)
                        {
                            // The first case changes mergeMode for the whole handler, not just
                            // this style. The value stays in force for later cells until another
                            // declaration or SetMergeMode changes it.
                            case 0:
                                if (item.GetValue()
                                    .Equals(FeatureFlags.atbh(119156)))
                                {
                                    mergeMode = 1;
                                }
                                else if (item.GetValue()
                                             .Equals(FeatureFlags.atbh(119174)))
                                {
                                    mergeMode = 2;
                                }
                                else
                                {
                                    mergeMode = 0;
                                }
                                break;
                            case 1:
                                // One particular value is skipped, so it never becomes a fill
                                // color.
                                if (item.GetValue() != FeatureFlags.atbh(119208))
                                {
                                    backgroundColor = item.GetValue();
                                }
                                break;
                            case 2:
                                borderSpec = item.GetValue();
                                break;
                            case 3:
                                // Right edge. A three-part value, split on single spaces, takes
                                // its color from the third part and its line style from the first
                                // two parts joined by a separator. A two-part value is parsed
                                // whole as the line style, and any other count sets the edge to
                                // None.
                                string[] rightParts = item.GetValue()
                                    .Split(' ');
                                Borders.BorderEdge rightEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Right);
                                if (rightParts.Length == 3)
                                {
                                    rightEdge.Color = CssValues.ParseColor(rightParts[2]);
                                    ajs.BorderLineStyle rightLine =
                                        FormatParser.ParseDataType(string.Concat(rightParts[0], FeatureFlags.atbh(119220), rightParts[1]));
                                    rightEdge.LineStyle = rightLine;
                                }
                                else if (rightParts.Length == 2)
                                {
                                    rightEdge.LineStyle = FormatParser.ParseDataType(item.GetValue());
                                }
                                else
                                {
                                    rightEdge.LineStyle = ajs.BorderLineStyle.None;
                                }
                                break;
                            case 4:
                                string[] bottomParts = item.GetValue()
                                    .Split(' ');
                                Borders.BorderEdge bottomEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Bottom);
                                if (bottomParts.Length == 3)
                                {
                                    ajs.BorderLineStyle bottomLine;
                                    // Bottom edge. When the value contains a particular substring,
                                    // the color is taken from the first part and the line style
                                    // from the other two. Otherwise the parts are read in the same
                                    // order as the right edge.
                                    if (item.GetValue()
                                            .IndexOf(FeatureFlags.atbh(119226)) > -1)
                                    {
                                        bottomEdge.Color = CssValues.ParseColor(bottomParts[0]);
                                        bottomLine =
                                            FormatParser.ParseDataType(string.Concat(bottomParts[1], FeatureFlags.atbh(119234), bottomParts[2]));
                                        bottomEdge.LineStyle = bottomLine;
                                    }
                                    else
                                    {
                                        bottomEdge.Color = CssValues.ParseColor(bottomParts[2]);
                                        bottomLine = FormatParser.ParseDataType(string.Concat(bottomParts[0], FeatureFlags.atbh(119240), bottomParts[1]));
                                        bottomEdge.LineStyle = bottomLine;
                                    }
                                }
                                else if (bottomParts.Length == 2)
                                {
                                    bottomEdge.LineStyle = FormatParser.ParseDataType(item.GetValue());
                                }
                                else
                                {
                                    bottomEdge.LineStyle = ajs.BorderLineStyle.None;
                                }
                                break;
                            // Sets only the bottom edge color and leaves its line style as it is.
                            case 5:
                                style.Borders()
                                    .GetSlot(atl.BorderEdge.Bottom)
                                    .Color = CssValues.ParseColor(item.GetValue());
                                break;
                            // Edge style and width are kept until after the loop, because both are
                            // needed to build one bottom line style.
                            case 6:
                                edgeStyle = item.GetValue();
                                break;
                            case 7:
                                edgeWidth = item.GetValue();
                                break;
                            // All four edges get the same line style and color, but only for a
                            // three-part value. Unlike the single-edge cases, other part counts
                            // leave the borders unchanged.
                            case 9:
                                string[] allParts = item.GetValue().Split(' ');
                                if (allParts.Length == 3)
                                {
                                    ajs.BorderLineStyle allLine = FormatParser.ParseDataType(string.Concat(allParts[0], FeatureFlags.atbh(119246),
                                                                            allParts[1]));
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Bottom)
                                        .LineStyle = allLine;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Top)
                                        .LineStyle = allLine;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Left)
                                        .LineStyle = allLine;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Right)
                                        .LineStyle = allLine;
                                    string colorText = allParts[2];
                                    Color borderColor;
                                    // One particular color token is replaced by defaultBorderColor
                                    // before it is parsed.
                                    if (colorText == FeatureFlags.atbh(119252))
                                    {
                                        borderColor = CssValues.ParseColor(defaultBorderColor);
                                    }
                                    else
                                    {
                                        borderColor = CssValues.ParseColor(colorText);
                                    }
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Bottom)
                                        .Color = borderColor;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Top)
                                        .Color = borderColor;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Left)
                                        .Color = borderColor;
                                    style.Borders()
                                        .GetSlot(atl.BorderEdge.Right)
                                        .Color = borderColor;
                                }
                                break;
                            case 12:
                                style.Properties()
                                    .SetFontSize(XmlImporter.ParseDoubleWithUnit(item.GetValue()));
                                break;
                            case 13:
                                XmlImporter.ReadFontFamily(item.GetValue(), style.Properties());
                                break;
                            // A particular keyword, compared in lower case, sets bold. Any other
                            // value is read as a numeric weight through ParseIntWithUnit.
                            case 14:
                                if (item.GetValue()
                                        .ToLower() == FeatureFlags.atbh(119276))
                                    style.Properties()
                                        .SetBold(true);
                                else
                                    style.Properties()
                                        .SetFontWeight(XmlImporter.ParseIntWithUnit(item.GetValue()));
                                break;
                            case 15:
                                style.Properties()
                                    .SetColor(CssValues.ParseColor(item.GetValue()));
                                break;
                            case 16:
                                if (item.GetValue() != FeatureFlags.atbh(119288))
                                {
                                    fillColor = item.GetValue();
                                }
                                break;
                            // Records a pending column width instead of setting it at once. Only
                            // cells spanning at most one column count, and the largest width is
                            // kept. For example, 80, 120 and then 100 pixels in the same column
                            // leave 120 for FlushPendingValues to write.
                            case 17:
                                if (item.GetValue()
                                        .IndexOf(FeatureFlags.atbh(119300)) == -1)
                                {
                                    int pixels = XmlImporter.ToPixels(item.GetValue());
                                    object knownWidth = columnWidths[column];
                                    if (columnSpan <= 1)
                                    {
                                        if (knownWidth == null)
                                        {
                                            columnWidths.Add(column, pixels);
                                        }
                                        else if ((int) knownWidth < pixels)
                                        {
                                            columnWidths[column] = pixels;
                                        }
                                    }
                                }
                                break;
                            case 18:
                                string[] topParts = item.GetValue()
                                    .Split(' ');
                                Borders.BorderEdge topEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Top);
                                if (topParts.Length == 3)
                                {
                                    topEdge.Color = CssValues.ParseColor(topParts[2]);
                                    ajs.BorderLineStyle topLine = FormatParser.ParseDataType(string.Concat(topParts[0], FeatureFlags.atbh(119306), topParts[1]));
                                    topEdge.LineStyle = topLine;
                                }
                                else if (topParts.Length == 2)
                                {
                                    topEdge.LineStyle = FormatParser.ParseDataType(item.GetValue());
                                }
                                else
                                {
                                    topEdge.LineStyle = ajs.BorderLineStyle.None;
                                }
                                break;
                            case 19:
                                Borders.BorderEdge topColorEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Top);
                                topColorEdge.Color = CssValues.ParseColor(item.GetValue());
                                break;
                            case 20:
                                string[] leftParts = item.GetValue()
                                    .Split(' ');
                                Borders.BorderEdge leftEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Left);
                                if (leftParts.Length == 3)
                                {
                                    leftEdge.Color = CssValues.ParseColor(leftParts[2]);
                                    ajs.BorderLineStyle leftLine = FormatParser.ParseDataType(string.Concat(leftParts[0], FeatureFlags.atbh(119312), leftParts[1]));
                                    leftEdge.LineStyle = leftLine;
                                }
                                else if (leftParts.Length == 2)
                                {
                                    leftEdge.LineStyle = FormatParser.ParseDataType(item.GetValue());
                                }
                                else
                                {
                                    leftEdge.LineStyle = ajs.BorderLineStyle.None;
                                }
                                break;
                            case 21:
                                Borders.BorderEdge leftColorEdge = style.Borders()
                                    .GetSlot(atl.BorderEdge.Left);
                                leftColorEdge.Color = CssValues.ParseColor(item.GetValue());
                                break;
                            // The trimmed value is compared with two tokens, one setting a number
                            // format and the other turning on wrap. Any other value is ignored.
                            case 22:
                                if (item.GetValue()
                                        .Trim() == FeatureFlags.atbh(119318))
                                    style.Properties()
                                        .SetNumberFormat(CssValues.ParseHorizontalAlign(item.GetValue()));
                                else if (item.GetValue()
                                             .Trim() == FeatureFlags.atbh(119340))
                                    style.Properties()
                                        .SetDefaultWrap(true);
                                break;
                        }
                    }
                }
            }
            // The bottom line style is built as width, separator, style. It runs after the loop,
            // so it replaces any bottom line style set by the bottom-edge case, and it needs both
            // values.
            if (edgeStyle != null && edgeWidth != null)
                style.Borders()
                    .GetSlot(atl.BorderEdge.Bottom)
                    .LineStyle = FormatParser.ParseDataType(string.Concat(edgeWidth, FeatureFlags.atbh(119368), edgeStyle));
            // Combines the collected values. A color without border shorthand gives a solid fill.
            // Border shorthand without a color is applied as a border line. Both together go to
            // ApplyBorderWithColor. In each case the background value takes priority over the fill
            // value.
            if (backgroundColor != null || fillColor != null)
                if (borderSpec == null)
                {
                    style.SetFillPattern(bty.BorderStyle2.Solid);
                    style.SetBackgroundColor(CssValues.ParseColor(backgroundColor == null ? fillColor : backgroundColor));
                }

            if (backgroundColor == null && fillColor == null && borderSpec != null)
                CssValues.ApplyBorderLine(borderSpec, style);
            if (backgroundColor != null || fillColor != null)
                if (borderSpec != null)
                {
                    Color fill = CssValues.ParseColor(backgroundColor == null ? fillColor : backgroundColor);
                    CssValues.ApplyBorderWithColor(borderSpec, style, fill);
                }

            cell.SetStyleIndex(style);
            return style;
        }
        /// <summary>
        /// Maps five alignment tokens to rv.LineStyle values. Any other text, including null, gives
        /// rv.LineStyle.Right.
        /// </summary>
        private rv.LineStyle ParseAlignment(string align)
        {
            if (align == FeatureFlags.atbh(119374))
                return rv.LineStyle.Left;
            if (align == FeatureFlags.atbh(119386))
                return rv.LineStyle.Right;
            if (align == FeatureFlags.atbh(119400))
                return rv.LineStyle.Center;
            if (align == FeatureFlags.atbh(119416))
                return rv.LineStyle.Top;
            if (align == FeatureFlags.atbh(119426))
                return rv.LineStyle.Bottom;
            return rv.LineStyle.Right;
        }
        /// <summary>
        /// Sets grid to sheet 0's data on first use even when no cell can be returned yet.
        /// BeginBlock and BeginEmptyBlock call it only for that side effect. It returns null until
        /// both row and column have left -1.
        /// </summary>
        public Cell GetCurrentCell()
        {
            if (grid == null) grid = GetWorkbook().GetSheet(0)
                .SheetData();
            if ((grid != null) && (row != -1) && (column != -1))
            {
                return grid.GetItem(row, column);
            }
            return null;
        }
        /// <summary>
        /// Applies a span for the current cell unless mergeMode is 1 or both spans are 0, and is
        /// skipped when FeatureFlags.atbg(3332) is true. With a style name, the whole spanned range
        /// gets the style first. In mode 0 the range is then merged in the grid, and the Extent is
        /// recorded in mergeRegions for SkipMergedColumns.
        /// </summary>
        private void ApplySpan(object styleName, CellStyle style)
        {
            if (FeatureFlags.atbg(3332)) return;
            if (mergeMode != 1 && (rowSpan > 0 || columnSpan > 0))
            {
                if (styleName != null)
                {
                    Features.FeatureFlags flags = new Features.FeatureFlags();
                    flags.SetOption01(true);
                    // A zero span counts as one, so rowSpan 0 with columnSpan 4 styles a one-row,
                    // four-column range.
                    if (rowSpan == 0)
                    {
                        Range2 range = grid.CreateRange(row, column, 1, columnSpan);
                        range.ApplyStyle(style, flags);
                    }
                    else if (columnSpan == 0)
                    {
                        Range2 range = grid.CreateRange(row, column, rowSpan, 1);
                        range.ApplyStyle(style, flags);
                    }
                    else
                    {
                        Range2 range = grid.CreateRange(row, column, rowSpan, columnSpan);
                        range.ApplyStyle(style, flags);
                    }
                }

                // Row span only. For example, rowSpan 3 at row 5, column 1 records rows 5 to 7 in
                // column 1.
                if (columnSpan == 0)
                {
                    if (mergeMode == 0)
                        grid.ApplyStyle(row, column, rowSpan, 1);
                    Extent region = default(Extent);
                    SetExtent(row, column, row + rowSpan - 1, column, ref region);
                    mergeRegions.Add(region);
                }
                else if (rowSpan == 0)
                {
                    // Column span only. The grid merge is skipped when the cell already lies
                    // inside a merged region.
                    if (mergeMode == 0 && !grid.GetMergedRegions().Contains(row, column))
                        grid.ApplyStyle(row, column, 1, columnSpan);
                    Extent region = default(Extent);
                    SetExtent(row, column, row, column + rowSpan - 1, ref region);
                    mergeRegions.Add(region);
                }
                else
                {
                    // Both spans. For example, row 2, column 3, rowSpan 2 and columnSpan 3 give
                    // rows 2–3 and columns 3–5.
                    if (mergeMode == 0)
                        grid.ApplyStyle(row, column, rowSpan, columnSpan);
                    Extent region = default(Extent);
                    SetExtent(row, column, row + rowSpan - 1, column + columnSpan - 1, ref region);
                    mergeRegions.Add(region);
                }

                // isMerged records whether the current cell started a span, and the early return
                // keeps it from being reset to false.
                isMerged = true;
                return;
            }
            isMerged = false;
        }
        /// <summary>
        /// Does the same merging and region recording as ApplySpan without styling the range, and
        /// BeginMergedCell uses it. The two methods must be changed together to keep span behavior
        /// the same. It is skipped when FeatureFlags.atbg(3336) is true.
        /// </summary>
        private void RegisterSpan()
        {
            if (FeatureFlags.atbg(3336)) return;
            if (mergeMode != 1 && (rowSpan > 0 || columnSpan > 0))
            {
                if (columnSpan == 0)
                {
                    if (mergeMode == 0)
                        grid.ApplyStyle(row, column, rowSpan, 1);
                    Extent region = default(Extent);
                    SetExtent(row, column, row + rowSpan - 1, column, ref region);
                    mergeRegions.Add(region);
                }
                else if (rowSpan == 0)
                {
                    if (mergeMode == 0 && !grid.GetMergedRegions().Contains(row, column))
                        grid.ApplyStyle(row, column, 1, columnSpan);
                    Extent region = default(Extent);
                    SetExtent(row, column, row, column + rowSpan - 1, ref region);
                    mergeRegions.Add(region);
                }
                else
                {
                    if (mergeMode == 0)
                        grid.ApplyStyle(row, column, rowSpan, columnSpan);
                    Extent region = default(Extent);
                    SetExtent(row, column, row + rowSpan - 1, column + columnSpan - 1, ref region);
                    mergeRegions.Add(region);
                }

                isMerged = true;
                return;
            }
            isMerged = false;
        }
        /// <summary>
        /// Accepts the attribute table and ignores it, so the reader can send elements that need no
        /// handling.
        /// </summary>
        public void HandleNoOp(Hashtable info)
        {
        }
        public void ResetCounters()
        {
            rowCounter = 0;
            columnCounter = 0;
        }
        /// <summary>
        /// The start attribute is one-based and stored zero-based, so "5" becomes 4. int.Parse
        /// throws on non-numeric text, and an absent attribute keeps the earlier value.
        /// </summary>
        public void SetRowRange(Hashtable info)
        {
            object start = info[FeatureFlags.atbh(119442)];
            object length = info[FeatureFlags.atbh(119460)];
            if (start != null) rangeStart = int.Parse((string) start) - 1;
            if (length != null) rangeLength = int.Parse((string) length);
        }
        public void ClearRowRange()
        {
            rangeStart = 0;
            rangeLength = 0;
        }
        /// <summary>
        /// Runs only when FeatureFlags.atbg(3340) is true, a sheet is set, skipFormulas is off and
        /// a cell position exists. One attribute adds a one-cell hyperlink at the current cell.
        /// Another attribute finds or creates a named item and points its source at the current
        /// cell on this sheet.
        /// </summary>
        public void PlaceImage(Hashtable info)
        {
            if (FeatureFlags.atbg(3340))
            {
                if (sheet == null) return;
                if (skipFormulas) return;
                if (info[FeatureFlags.atbh(119478)] != null && row > -1 && column > -1)
                {
                    sheet.PageBreakSource().AddLink(row, column, 1, 1, ResolveLinkTarget((string) info[FeatureFlags.atbh(119490)]));
                    pendingLinkText = true;
                }
                if (info[FeatureFlags.atbh(119502)] != null && row > -1 && column > -1)
                {
                    // GetOrAddIndex returns the existing index for a known name, so repeating a
                    // name moves that item's source to the newer cell rather than creating a
                    // second item.
                    int recordIndex = workbook.GetNamedItems().GetOrAddIndex((string) info[FeatureFlags.atbh(119514)]);
                    PokemonRecord record = workbook.GetNamedItems().GetAt(recordIndex);
                    Extent target = default(Extent);
                    target.ColumnStart = column;
                    target.ColumnEnd = column;
                    target.RowStart = row;
                    target.RowEnd = row;
                    record.SetDataFromSource(sheet.SheetIndex(), target);
                }
            }
        }
        public void SetSkipFormulas(bool value) => skipFormulas = value;
        /// <summary>
        /// Rewrites a link target into the form the sheet's links store. Two special values pass
        /// through unchanged. Targets containing certain markers are cut down to a cell address or
        /// rebuilt from a sheet number and address. A target with no markers gets a suffix
        /// appended.
        /// </summary>
        private string ResolveLinkTarget(string target)
        {
            if (target == FeatureFlags.atbh(119526) || target == FeatureFlags.atbh(119538))
                return target;
            // The four replacements run only when the marker appears after the first character,
            // because IndexOf must be above 0.
            if (target.IndexOf(FeatureFlags.atbh(119544)) > 0)
                target = target.Replace(FeatureFlags.atbh(119552), FeatureFlags.atbh(119566))
                    .Replace(FeatureFlags.atbh(119572), FeatureFlags.atbh(119586))
                    .Replace(FeatureFlags.atbh(119592), FeatureFlags.atbh(119606))
                    .Replace(FeatureFlags.atbh(119612), FeatureFlags.atbh(119626));
            if (target.IndexOf(FeatureFlags.atbh(119632)) > -1)
            {
                if (target.StartsWith(FeatureFlags.atbh(119638)) || target.StartsWith(FeatureFlags.atbh(119644)))
                {
                    // For the two prefixes, the result is the piece between the first and second
                    // '!', or the whole target when no '!' is present.
                    string[] cellParts = target.Split('!');
                    if (cellParts.Length < 2) return target;
                    return cellParts[1];
                }
                string[] hashParts = target.Split('#');
                if (hashParts.Length < 2) return target;
                string[] nameParts = hashParts[0].Split('.');
                // The text after the first 't' in the part before the first '.' is read as a
                // one-based sheet number, so 3 selects sheet index 2. int.Parse throws when that
                // text is not a number.
                string[] sheetParts = nameParts[0].Split('t');
                if (sheetParts.Length < 2) return target;
                string[] addressParts = hashParts[1].Split('!');
                if (addressParts.Length < 2) return target;
                int sheetIndex = int.Parse(sheetParts[1]) - 1;
                return FeatureFlags.atbh(119658) + workbook.GetSheet(sheetIndex).Name() + FeatureFlags.atbh(119664) + addressParts[1];
            }
            // Drops the first three characters once a particular marker is found anywhere in the
            // target.
            if (target.IndexOf(FeatureFlags.atbh(119672)) > -1) return target.Substring(3);
            if (target.StartsWith(FeatureFlags.atbh(119682))) return target;
            return target + FeatureFlags.atbh(119700);
        }
        /// <summary>
        /// Adds a picture at the current cell and is skipped when FeatureFlags.atbg(3348) is true.
        /// Without a name list, it uses one pending descriptor, then a rooted file, then a file
        /// under the options' folder, then a data URI or remote URL. With a name list, each
        /// space-separated name selects a descriptor from rangeDefinitions.
        /// </summary>
        public void LoadImportSource(Hashtable info)
        {
            if (FeatureFlags.atbg(3348)) return;
            string names = (string) info[FeatureFlags.atbh(119710)];
            string source = (string) info[FeatureFlags.atbh(119730)];
            if (source.StartsWith(FeatureFlags.atbh(119740)) && source.IndexOf(FeatureFlags.atbh(119760)) > -1)
                source = source.Replace(FeatureFlags.atbh(119766), FeatureFlags.atbh(119772));
            if (names == null)
            {
                // The descriptor found here is used once: after placing it the entry is removed,
                // so a later picture falls through to the file-based paths.
                ImageDescriptor descriptor = (ImageDescriptor) rangeDefinitions[FeatureFlags.atbh(119778)];
                if (descriptor != null)
                {
                    int pictureIndex = -1;
                    if (descriptor.GetData() == null)
                    {
                        // When the descriptor holds no data, the resolver opens a stream from the
                        // source joined to the descriptor's extension. A null stream ends the call
                        // with no picture.
                        Stream stream = fileResolver.OpenStream(ref source, descriptor.GetExtension() + source);
                        if (stream == null) return;
                        pictureIndex = sheet.EnsurePrintSettings().AddStream(row, column, stream);
                    }
                    else pictureIndex = sheet.EnsurePrintSettings().AddStream(row, column, descriptor.GetData());
                    PictureElement picture = sheet.EnsurePrintSettings().GetPicture(pictureIndex);
                    int width = descriptor.GetWidth();
                    int height = descriptor.GetHeight();
                    int top = descriptor.GetTop();
                    int left = descriptor.GetLeft();
                    // The descriptor's top and left pixel offsets are turned into a cell plus an
                    // offset inside that cell, starting from the current row and column.
                    // MoveAndResize then places the picture with the descriptor's height and
                    // width.
                    int[] rowOffset = picture.AdvanceRows(row, 0, top);
                    int[] columnOffset = picture.AdvanceColumns(column, 0, left);
                    picture.SetPlacement(yg.Direction.Move);
                    picture.MoveAndResize(rowOffset[0], rowOffset[1], columnOffset[0], columnOffset[1], height, width);
                    rangeDefinitions.Remove(FeatureFlags.atbh(119808));
                    return;
                }
                if (sheet == null) sheet = workbook.GetSheet(0);
                if (Path.IsPathRooted(source))
                {
                    if (!File.Exists(source)) return;
                    sheet.EnsurePrintSettings().AddPictureFromFile(row, column, source);
                    return;
                }
                // The options' suffix is used as a folder and gets a separator unless it already
                // ends with one of two. A null folder becomes empty, so the source is then looked
                // up relative to the working directory.
                string folder = importOptions.GetSuffix();
                if (folder != null && !folder.EndsWith(FeatureFlags.atbh(119838)) && !folder.EndsWith(FeatureFlags.atbh(119844)))
                    folder += FeatureFlags.atbh(119850);
                if (folder == null) folder = "";
                string path = folder + source;
                if (File.Exists(path))
                {
                    sheet.EnsurePrintSettings().AddPictureFromFile(row, column, folder + source);
                    return;
                }
                // When the file does not exist, the source is tried as a data URI or remote URL,
                // and any failure there is swallowed so the import goes on without the picture.
                try
                {
                    LoadImageFromSource(path);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Names missing from rangeDefinitions are skipped, and an exception for one name
                // is swallowed, so the other pictures still load. Unlike the single-descriptor
                // path, these entries are not removed.
                string[] keys = names.Split(' ');
                for (int i = 0; i < keys.Length; i++)
                {
                    ImageDescriptor descriptor = null;
                    try
                    {
                        descriptor = (ImageDescriptor) rangeDefinitions[keys[i]];
                        if (descriptor == null) continue;
                        int pictureIndex = -1;
                        if (descriptor.GetData() == null)
                            pictureIndex = sheet.EnsurePrintSettings().AddStream(row, column, fileResolver.OpenStream(ref source, descriptor.GetExtension() + source));
                        else pictureIndex = sheet.EnsurePrintSettings().AddStream(row, column, descriptor.GetData());
                        PictureElement picture = sheet.EnsurePrintSettings().GetPicture(pictureIndex);
                        int width = descriptor.GetWidth();
                        int height = descriptor.GetHeight();
                        int top = descriptor.GetTop();
                        int left = descriptor.GetLeft();
                        int[] rowOffset = picture.AdvanceRows(row, 0, top);
                        int[] columnOffset = picture.AdvanceColumns(column, 0, left);
                        picture.MoveAndResize(rowOffset[0], rowOffset[1], columnOffset[0], columnOffset[1], height, width);
                        picture.SetPlacement(descriptor.GetMode());
                        picture.SetEnabled(descriptor.GetIsEnabled());
                        picture.SetVisible(descriptor.GetIsVisible());
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The finally block closes the descriptor's data stream after each use, so
                        // a descriptor that carries data cannot be placed again.
                        if (descriptor != null && descriptor.GetData() != null) descriptor.GetData().Close();
                    }
                }
            }
        }
        /// <summary>
        /// The two checks are independent. A data URI is decoded from the base64 text after the
        /// first comma, and Convert.FromBase64String throws on bad input, which the caller
        /// swallows.
        /// </summary>
        private void LoadImageFromSource(string source)
        {
            if (IsDataUri(source))
            {
                byte[] data = Convert.FromBase64String(source.Substring(source.IndexOf(',') + 1));
                Stream stream = new MemoryStream(data);
                sheet.EnsurePrintSettings().AddStream(row, column, stream);
            }
            if (IsRemoteUrl(source))
            {
                Stream stream = ResourceLoader.DownloadStream(source);
                if (stream != null) sheet.EnsurePrintSettings().AddStream(row, column, stream);
            }
        }
        private bool IsDataUri(string source)
        {
            if (source.StartsWith(FeatureFlags.atbh(119856)) && source.IndexOf(FeatureFlags.atbh(119880)) > -1)
                return true;
            return false;
        }
        private bool IsRemoteUrl(string source)
        {
            // Compares against three prefixes with StartsWith and no comparison argument, so the
            // prefix case must match exactly.
            if (!source.StartsWith(FeatureFlags.atbh(119896)) && !source.StartsWith(FeatureFlags.atbh(119914)) &&
                !source.StartsWith(FeatureFlags.atbh(119932)))
                return false;
            return true;
        }
        /// <summary>
        /// Turns on both suppression flags. suppressText stays on until ClearSuppressText, while
        /// suppressTrailing is used up by the next flush whose text ends with the marker.
        /// </summary>
        public void SuppressText(Hashtable info)
        {
            suppressText = true;
            suppressTrailing = true;
        }
        /// <summary>
        /// Starts from a copy of the cell's current style and looks for one declaration whose value
        /// has four space-separated parts, the fourth equal to a particular token. A match sets
        /// indent level 1, and the style is written back even when nothing matched. It is skipped
        /// when FeatureFlags.atbg(3352) is true.
        /// </summary>
        public void ApplyBorderSpec(Hashtable info)
        {
            if (FeatureFlags.atbg(3352)) return;
            object spec = info[FeatureFlags.atbh(119948)];
            if (spec == null) return;
            Cell cell = GetCurrentCell();
            if (cell == null) return;
            CellStyle style = new CellStyle(workbook);
            if (cell.CreateStyle() != null) style.CopyFrom(cell.CreateStyle());
            DeclarationParser parser = new DeclarationParser();
            parser.SetText((string) spec);
            ArrayList items = parser.ParseDeclarations();
            foreach (NameValuePair item in items)
            {
                string name = item.GetName();
                if (name != null && name == FeatureFlags.atbh(119962))
                {
                    string[] parts = item.GetValue().Split(' ');
                    if (parts.Length == 4 && parts[3] == FeatureFlags.atbh(119978)) style.SetIndentLevel(1);
                }
            }
            cell.SetStyleIndex(style);
        }
        /// <summary>
        /// Runs only when FeatureFlags.atbg(3356) is true. It copies the cell's style, applies
        /// size, bold keyword, font family, and one declaration whose three accepted values turn on
        /// one of two tint flags or top alignment, then writes the style back.
        /// </summary>
        public void ApplyFormatFlags(Hashtable info)
        {
            if (FeatureFlags.atbg(3356))
            {
                object spec = info[FeatureFlags.atbh(119990)];
                if (spec == null) return;
                Cell cell = GetCurrentCell();
                if (cell == null) return;
                CellStyle style = new CellStyle(workbook);
                if (cell.CreateStyle() != null) style.CopyFrom(cell.CreateStyle());
                DeclarationParser parser = new DeclarationParser();
                parser.SetText((string) spec);
                ArrayList items = parser.ParseDeclarations();
                foreach (NameValuePair item in items)
                {
                    string name;
                    if ((name = item.GetName()) != null)
                    {
                        if (name == FeatureFlags.atbh(120004))
                        {
                            style.Properties().SetFontSize(XmlImporter.ParseDoubleWithUnit(item.GetValue()));
                        }
                        else if (name == FeatureFlags.atbh(120026))
                        {
                            if (item.GetValue().ToLower() == FeatureFlags.atbh(120144)) style.Properties().SetBold(true);
                        }
                        else if (name == FeatureFlags.atbh(120052))
                        {
                            XmlImporter.ReadFontFamily(item.GetValue(), style.Properties());
                        }
                        else if (name == FeatureFlags.atbh(120078))
                        {
                            if (item.GetValue() == FeatureFlags.atbh(120110)) style.Properties().SetPositiveTint(true);
                            if (item.GetValue() == FeatureFlags.atbh(120124)) style.Properties().SetNegativeTint(true);
                            if (item.GetValue() == FeatureFlags.atbh(120134)) style.SetTextAlignment(rv.LineStyle.Top);
                        }
                    }
                }
                cell.SetStyleIndex(style);
            }
        }
        /// <summary>
        /// Prepares a styled text run for the next WriteText and resets column to 0. It is skipped
        /// when FeatureFlags.atbg(3360) is true. Without a declaration attribute, blockStyle keeps
        /// whatever an earlier block left in it.
        /// </summary>
        public void BeginBlock(Hashtable info)
        {
            if (FeatureFlags.atbg(3360)) return;
            inBlock = true;
            column = 0;
            object spec = info[FeatureFlags.atbh(120156)];
            if (spec == null) return;
            GetCurrentCell();
            blockStyle = new CellStyle(workbook);
            // blockStyle starts as a copy of the cell's resolved style, so the run inherits the
            // cell formatting plus the declarations below.
            if (currentStyle != null) blockStyle.CopyFrom(currentStyle);
            DeclarationParser parser = new DeclarationParser();
            parser.SetText((string) spec);
            ArrayList items = parser.ParseDeclarations();
            foreach (NameValuePair item in items)
            {
                string name;
                if ((name = item.GetName()) != null)
                {
                    if (LookupCache2.LookupCache2.ilk == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                        dictionary.Add(FeatureFlags.atbh(120170), 0);
                        dictionary.Add(FeatureFlags.atbh(120184), 1);
                        dictionary.Add(FeatureFlags.atbh(120206), 2);
                        dictionary.Add(FeatureFlags.atbh(120232), 3);
                        dictionary.Add(FeatureFlags.atbh(120258), 4);
                        dictionary.Add(FeatureFlags.atbh(120282), 5);
                        dictionary.Add(FeatureFlags.atbh(120316), 6);
                        LookupCache2.LookupCache2.ilk = dictionary;
                    }
                    int num;
                    if (LookupCache2.LookupCache2.ilk.TryGetValue(name, out num))
                    {
                        // Names mapping to 4 or 5 have no branch and are ignored.
                        switch (num)
                        {
                            case 0:
                                blockStyle.Properties().SetColor(CssValues.ParseColor(item.GetValue()));
                                break;
                            case 1:
                                blockStyle.Properties().SetFontSize(XmlImporter.ParseDoubleWithUnit(item.GetValue()));
                                break;
                            case 2:
                                if (item.GetValue().ToLower() == FeatureFlags.atbh(120348))
                                    blockStyle.Properties().SetBold(true);
                                break;
                            case 3:
                                XmlImporter.ReadFontFamily(item.GetValue(), blockStyle.Properties());
                                break;
                            case 6:
                                if (item.GetValue() == FeatureFlags.atbh(120360)) blockStyle.Properties().SetPositiveTint(true);
                                if (item.GetValue() == FeatureFlags.atbh(120374)) blockStyle.Properties().SetNegativeTint(true);
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Like BeginBlock but without declarations, without resetting column and without a feature
        /// switch. With the attribute present, the run uses a plain copy of currentStyle.
        /// </summary>
        public void BeginEmptyBlock(Hashtable info)
        {
            inBlock = true;
            object spec = info[FeatureFlags.atbh(120384)];
            if (spec == null) return;
            GetCurrentCell();
            blockStyle = new CellStyle(workbook);
            if (currentStyle != null) blockStyle.CopyFrom(currentStyle);
        }
        /// <summary>
        /// Records one picture descriptor under a fixed label. It is kept only when the style text
        /// contains a marker and the table is still empty, which also ensures Add cannot fail on a
        /// duplicate label. It is skipped when FeatureFlags.atbg(3364) is true.
        /// </summary>
        public void RegisterRangeDefinition(Hashtable info, string extension)
        {
            if (FeatureFlags.atbg(3364)) return;
            string styleText = (string) info[FeatureFlags.atbh(120398)];
            if (styleText.IndexOf(FeatureFlags.atbh(120412)) > -1 && rangeDefinitions.Count == 0)
            {
                string[] declarations = styleText.Split(';');
                ImageDescriptor descriptor = new ImageDescriptor();
                descriptor.SetLabel(FeatureFlags.atbh(120430));
                descriptor.SetExtension(extension);
                for (int i = 0; i < declarations.Length; i++)
                {
                    // Each declaration is split on ':' and only the first two pieces are used, so
                    // a value containing a second colon is cut off there. Entries with no colon
                    // are skipped.
                    string[] pair = declarations[i].Split(':');
                    if (pair.Length < 2) continue;
                    string name = pair[0].Trim();
                    string value = pair[1].Trim();
                    if (LookupCache2.LookupCache2.ill == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                        dictionary.Add(FeatureFlags.atbh(120460), 0);
                        dictionary.Add(FeatureFlags.atbh(120484), 1);
                        dictionary.Add(FeatureFlags.atbh(120504), 2);
                        dictionary.Add(FeatureFlags.atbh(120522), 3);
                        dictionary.Add(FeatureFlags.atbh(120548), 4);
                        dictionary.Add(FeatureFlags.atbh(120572), 5);
                        dictionary.Add(FeatureFlags.atbh(120586), 6);
                        LookupCache2.LookupCache2.ill = dictionary;
                    }
                    int num;
                    if (LookupCache2.LookupCache2.ill.TryGetValue(name, out num))
                    {
                        // Names mapping to 0, 1 or 2 have no branch. Only left, top, width and
                        // height are read, each converted to pixels.
                        switch (num)
                        {
                            case 3:
                                descriptor.SetLeft(XmlImporter.ToPixels(value));
                                break;
                            case 4:
                                descriptor.SetTop(XmlImporter.ToPixels(value));
                                break;
                            case 5:
                                descriptor.SetWidth(XmlImporter.ToPixels(value));
                                break;
                            case 6:
                                descriptor.SetHeight(XmlImporter.ToPixels(value));
                                break;
                        }
                    }
                }
                rangeDefinitions.Add(descriptor.GetLabel(), descriptor);
            }
        }
        public void ClearSuppressText() => suppressText = false;
        /// <summary>
        /// Moves the current column by a pixel offset, measured through a PictureElement over the
        /// sheet's links. Only the resulting column index is kept; the offset inside that column is
        /// dropped.
        /// </summary>
        public void MoveColumn(int offset)
        {
            if (sheet == null) return;
            PictureElement picture = new PictureElement(sheet.EnsureLinks());
            int[] position = picture.AdvanceColumns(column, 0, offset);
            column = position[0];
        }
        public void EnableRawMode() => rawMode = true;
        public void DisableRawMode() => rawMode = false;
        public void EnableTextOnly() => textOnly = true;
        public void DisableTextOnly() => textOnly = false;
        /// <summary>
        /// Adds a fixed break string to the buffer, so the break becomes part of the next flushed
        /// cell text.
        /// </summary>
        public void AppendBreak() => text += FeatureFlags.atbh(120602);
        /// <summary>
        /// Returns the value unchanged when it has no '\r'. A CRLF followed by spaces becomes one
        /// space, and a CRLF with no spaces is removed. For example, "a\r\n   b" gives "a b" and
        /// "a\r\nb" gives "ab". A '\r' followed by another character is dropped and that character
        /// kept.
        /// </summary>
        private string NormalizeWhitespace(string value)
        {
            if (value.IndexOf('\r') <= -1) return value;
            int length = value.Length;
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                char current = value[i];
                if (current == '\r' && i + 1 < length)
                {
                    char next = value[++i];
                    if (next == '\n')
                    {
                        StringBuilder spaces = new StringBuilder();
                        // CharAt gives '\0' past the end, so a CRLF at the very end stops the scan
                        // without an out-of-range read.
                        while (CharAt(value, ++i) > '\0')
                        {
                            if (CharAt(value, i) != ' ') break;
                            spaces.Append(' ');
                        }
                        if (spaces.Length > 0) result.Append(' ');
                        if (CharAt(value, i) != 0) result.Append(CharAt(value, i));
                    }
                    else result.Append(next);
                }
                else result.Append(current);
            }
            return result.ToString();
        }
        /// <summary>
        /// Bounds-checked read that returns '\0' instead of throwing past the end.
        /// </summary>
        private static char CharAt(string value, int index)
        {
            if (index < value.Length) return value[index];
            return '\0';
        }
        /// <summary>
        /// Routes incoming text by priority: textOnly, then rawMode, then a pending block run, then
        /// the cell buffer. Text arriving outside all four states is dropped. It is skipped when
        /// FeatureFlags.atbg(3372) is true.
        /// </summary>
        public void WriteText(string value)
        {
            if (FeatureFlags.atbg(3372)) return;
            value = NormalizeWhitespace(value);
            if (textOnly)
            {
                inlineLoader.LoadInlineData(value);
                return;
            }
            if (rawMode)
            {
                SetDocumentAlias(value);
                rawMode = false;
                return;
            }
            if (inBlock)
            {
                // The run's start is the buffer length before appending and its length is the new
                // text's length. For example, buffer "ab" followed by block text "cde" records
                // start 2, length 3, and the buffer becomes "abcde".
                currentRun = new SheetCursor();
                if (text == "")
                {
                    currentRun.SetRow(0);
                    currentRun.SetColumn(value.Length);
                }
                else
                {
                    currentRun.SetRow(text.Length);
                    currentRun.SetColumn(value.Length);
                }
                if (blockStyle != null)
                {
                    CellFormat format = blockStyle.Properties();
                    currentRun.SetStyle(format);
                }
                textRuns.Add(currentRun);
                text += value;
                inBlock = false;
                return;
            }
            if (inCellBlock)
            {
                // In append mode a run cursor is prepared but not added to textRuns.
                // ApplyStyleAttributes adds it later if a style attribute follows.
                if (appendMode)
                {
                    currentRun = new SheetCursor();
                    if (text != "")
                    {
                        currentRun.SetRow(text.Length);
                        currentRun.SetColumn(value.Length);
                    }
                    else
                    {
                        currentRun.SetRow(0);
                        currentRun.SetColumn(value.Length);
                    }
                    text += value;
                    return;
                }
                if (suppressText)
                {
                    text += value;
                    return;
                }
                if (pendingLinkText)
                {
                    text += value;
                    pendingLinkText = false;
                    return;
                }
                text += value;
            }
        }
        /// <summary>
        /// Puts the decoded buffer on the last hyperlink area as its display text and clears the
        /// buffer. With no grid or no hyperlinks the buffer is kept for the cell.
        /// </summary>
        public void AttachTextToLastRun()
        {
            if (grid != null && grid.HyperlinkAreas().Count > 0)
            {
                grid.HyperlinkAreas().GetRangeAt(grid.HyperlinkAreas().Count - 1).SetTextToDisplay(DecodeEntities(text));
                text = "";
            }
        }
        /// <summary>
        /// Flushes the buffer into the current cell, detecting true, false, numbers and dates. It
        /// writes only when a cell exists, the cell has no value yet and the buffer is non-empty.
        /// In every other case the buffer is simply cleared at the end. It is skipped when
        /// FeatureFlags.atbg(3376) is true.
        /// </summary>
        public void WriteCellText()
        {
            if (FeatureFlags.atbg(3376)) return;
            Cell cell = GetCurrentCell();
            if (cell != null && cell.GetValueForFormat() == null && text != "")
            {
                if (text.ToLower().Equals(FeatureFlags.atbh(120616)))
                {
                    cell.SetBoolValue(true);
                    text = "";
                    return;
                }
                // The false keyword is ignored for formula cells, which then keep the text path
                // below. The true keyword has no such check.
                if (text.ToLower().Equals(FeatureFlags.atbh(120628)) && !cell.IsFormula())
                {
                    cell.SetBoolValue(false);
                    text = "";
                    return;
                }
                string trimmed = null;
                string decoded = null;
                bool unchanged = true;
                // One exact value is kept as it is. Text ending with a marker while
                // suppressTrailing is on is decoded untrimmed and uses the flag up. Any other text
                // is trimmed of spaces and line breaks, gets certain leading and trailing markers
                // restored, and is then decoded.
                if (text == FeatureFlags.atbh(120642)) decoded = text;
                else if (text.EndsWith(FeatureFlags.atbh(120648)) && suppressTrailing)
                {
                    decoded = DecodeEntities(text);
                    suppressTrailing = false;
                }
                else
                {
                    trimmed = text.Trim(new char[] {' ', '\n', '\r'});
                    if (text.StartsWith(FeatureFlags.atbh(120654))) trimmed = FeatureFlags.atbh(120660) + trimmed;
                    if (text.EndsWith(FeatureFlags.atbh(120666))) trimmed += FeatureFlags.atbh(120672);
                    decoded = DecodeEntities(trimmed);
                    // unchanged is false when decoding altered the trimmed text. Such text skips
                    // number and date detection and is always stored as text.
                    unchanged = trimmed == decoded;
                }
                text = "";
                if (decoded == "") return;
                try
                {
                    if (importOptions.GetKeepDeclarations() && unchanged)
                    {
                        // A parsed number is stored as a value. Formula cells get it as a cached
                        // result of type 0 instead. The parser's display format is added only when
                        // the style has neither a format index nor a format string.
                        object number = numberParser.ParseValue(decoded.Trim());
                        if (number != null)
                        {
                            if (cell.IsFormula()) cell.SetValueWithType(number, 0);
                            else
                            {
                                cell.SetValue(number);
                                CellStyle style = cell.CreateStyle();
                                if (style.NumberFormatIndex() == 0 && IsEmpty(style.NumberFormat()))
                                {
                                    style.SetNumberFormat(numberParser.GetDisplayFormat());
                                    cell.SetStyleIndex(style);
                                }
                            }
                            return;
                        }
                    }
                    if (importOptions.GetKeepCData() && unchanged)
                    {
                        CellStyle style = cell.CreateStyle();
                        // When the style's number format equals one particular string, the text is
                        // stored as it is and date parsing is not tried.
                        if (style.NumberFormat() == FeatureFlags.atbh(120678))
                        {
                            if (cell.IsFormula()) cell.SetValueWithType(decoded, 0);
                            else cell.SetText(decoded);
                            return;
                        }
                        object date = dateParser.ParseValue(decoded.Trim());
                        // A parsed date is accepted only if its serial number under the workbook's
                        // 1900 or 1904 system is not negative. Earlier dates fall through and are
                        // stored as text.
                        if (date != null && SpreadsheetUtils.DateToDouble((DateTime) date, clock.GetSettings().Is1904DateSystem()) >= 0d)
                        {
                            if (cell.IsFormula()) cell.SetValueWithType(date, 0);
                            else
                            {
                                cell.SetValue(date);
                                style.SetNumberFormat(dateParser.GetDisplayFormat());
                                cell.SetStyleIndex(style);
                            }
                            return;
                        }
                    }
                    if (cell.IsFormula()) cell.SetValueWithType(decoded, 0);
                    else cell.SetText(decoded);
                }
                catch (Exception)
                {
                    // Any parse or conversion failure stores the decoded text, so a bad value
                    // never stops the import.
                    cell.SetText(decoded);
                }
                return;
            }
            text = "";
        }
        /// <summary>
        /// Flushes the buffer as plain decoded text with no type detection. Unlike WriteCellText it
        /// writes even when the cell already has a value, and it keeps the buffer when there is no
        /// cell. It is skipped when FeatureFlags.atbg(3380) is true.
        /// </summary>
        public void WriteRawText()
        {
            if (FeatureFlags.atbg(3380)) return;
            if (text == "") return;
            Cell cell = GetCurrentCell();
            if (cell == null) return;
            string trimmed = null;
            string value = null;
            if (text == FeatureFlags.atbh(120696)) value = text;
            else if (text.EndsWith(FeatureFlags.atbh(120702)) && suppressTrailing)
            {
                value = text;
                suppressTrailing = false;
            }
            else
            {
                trimmed = text.Trim(new char[] {' ', '\n', '\r'});
                if (text.StartsWith(FeatureFlags.atbh(120708))) trimmed = FeatureFlags.atbh(120714) + trimmed;
                if (text.EndsWith(FeatureFlags.atbh(120720))) trimmed += FeatureFlags.atbh(120726);
                value = trimmed;
            }
            cell.SetText(DecodeEntities(value));
            text = "";
        }
        /// <summary>
        /// Attaches formatting to the run being built, either from a named style or from inline
        /// declarations. A run is added only when its length is above zero. A name missing from the
        /// style table returns at once, so the inline part is skipped as well. It is skipped when
        /// FeatureFlags.atbg(3384) is true.
        /// </summary>
        public void ApplyStyleAttributes(Hashtable info)
        {
            if (FeatureFlags.atbg(3384)) return;
            if (info[FeatureFlags.atbh(120732)] != null)
            {
                string styleName = (string) info[FeatureFlags.atbh(120746)];
                if (styleIndexes[styleName] == null) return;
                CellStyle namedStyle = workbook.Styles().GetStyle((int) styleIndexes[styleName]);
                CellFormat format = namedStyle.Properties();
                // A pending wrap from earlier is applied to this named style's format once, and
                // the flag is then cleared.
                if (pendingWrap)
                {
                    format.SetDefaultWrap(true);
                    pendingWrap = false;
                }
                if (info[FeatureFlags.atbh(120760)] != null) format.SetPositiveTint(true);
                if (info[FeatureFlags.atbh(120770)] != null) format.SetNegativeTint(true);
                if (info[FeatureFlags.atbh(120780)] != null) format.SetDefaultWrap(true);
                if (currentRun.GetColumn() > 0)
                {
                    currentRun.SetStyle(format);
                    textRuns.Add(currentRun);
                }
            }
            if (info[FeatureFlags.atbh(120786)] != null)
            {
                CellStyle runStyle = new CellStyle(workbook);
                string declarationText = (string) info[FeatureFlags.atbh(120800)];
                string[] declarations = declarationText.Split(';');
                double fontSize = -1d;
                for (int i = 0; i < declarations.Length; i++)
                {
                    string[] pair = declarations[i].Split(':');
                    if (pair.Length < 2) continue;
                    string name = pair[0].Trim();
                    string value = pair[1].Trim();
                    if (LookupCache2.LookupCache2.ilo == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                        dictionary.Add(FeatureFlags.atbh(120814), 0);
                        dictionary.Add(FeatureFlags.atbh(120840), 1);
                        dictionary.Add(FeatureFlags.atbh(120862), 2);
                        dictionary.Add(FeatureFlags.atbh(120888), 3);
                        dictionary.Add(FeatureFlags.atbh(120912), 4);
                        dictionary.Add(FeatureFlags.atbh(120946), 5);
                        LookupCache2.LookupCache2.ilo = dictionary;
                    }
                    int num;
                    if (LookupCache2.LookupCache2.ilo.TryGetValue(name, out num))
                    {
                        switch (num)
                        {
                            case 0:
                                XmlImporter.ReadFontFamily(value, runStyle.Properties());
                                break;
                            case 1:
                                fontSize = XmlImporter.ParseDoubleWithUnit(value);
                                break;
                            case 2:
                                if (value.ToLower() == FeatureFlags.atbh(120978))
                                    runStyle.Properties().SetBold(true);
                                break;
                            case 5:
                                if (value == FeatureFlags.atbh(120990)) runStyle.Properties().SetPositiveTint(true);
                                if (value == FeatureFlags.atbh(121004)) runStyle.Properties().SetNegativeTint(true);
                                break;
                        }
                    }
                }
                // The font size is applied only when neither tint flag was set by the
                // declarations.
                if (!runStyle.Properties().HasNegativeTint() && !runStyle.Properties().HasPositiveTint() && fontSize > -1d)
                    runStyle.Properties().SetFontSize(fontSize);
                if (currentRun.GetColumn() > 0)
                {
                    currentRun.SetStyle(runStyle.Properties());
                    textRuns.Add(currentRun);
                }
            }
        }
        /// <summary>
        /// Each of the five methods below reads the current cell's style through CreateStyle, sets
        /// one format property and writes the style back. Only SetWrap checks for a missing cell
        /// first.
        /// </summary>
        public void SetBold()
        {
            Cell cell = GetCurrentCell();
            CellStyle style = cell.CreateStyle();
            style.Properties().SetPositiveTint(true);
            cell.SetStyleIndex(style);
        }
        public void SetItalic()
        {
            Cell cell = GetCurrentCell();
            CellStyle style = cell.CreateStyle();
            style.Properties().SetNegativeTint(true);
            cell.SetStyleIndex(style);
        }
        public void SetUnderline()
        {
            Cell cell = GetCurrentCell();
            CellStyle style = cell.CreateStyle();
            style.Properties().SetNumberFormat(k.UnderlineStyle.Single);
            cell.SetStyleIndex(style);
        }
        public void SetWrap()
        {
            Cell cell = GetCurrentCell();
            if (cell == null) return;
            CellStyle style = cell.CreateStyle();
            style.Properties().SetBold(true);
            cell.SetStyleIndex(style);
        }
        public void SetShrink()
        {
            Cell cell = GetCurrentCell();
            CellStyle style = cell.CreateStyle();
            style.Properties().SetDefaultWrap(true);
            cell.SetStyleIndex(style);
        }
        public void SetKeepFormatting(bool value) => keepFormatting = value;
        public void SetAutoFit(bool value) => autoFit = value;
        public void SetHidden(bool value) => hidden = value;
        public void SetLocked(bool value) => locked = value;
        public void SetAppendMode(bool value) => appendMode = value;
        public void ResetTextRun() => currentRun = new SheetCursor();
        /// <summary>
        /// Decodes entities only when a particular marker is present, so text without it returns
        /// untouched.
        /// </summary>
        private string DecodeEntities(string value)
        {
            if (value.IndexOf(FeatureFlags.atbh(121014)) > -1) value = aoh.EntityDecoder.Decode(value);
            return value;
        }
        private void SetDocumentAlias(string value)
        {
            // Failures while setting the alias are swallowed, so a bad alias never stops the
            // import.
            PropertyBag properties = workbook.GetSummary();
            try
            {
                properties.SetAlias(value);
            }
            catch (Exception)
            {
            }
        }
        private void ApplyColumnStyle(object styleName, Cell cell)
        {
        }
        /// <summary>
        /// The Extent is filled through ref, so the caller's local struct receives the values
        /// before it is added to mergeRegions.
        /// </summary>
        private void SetExtent(int rowStart, int columnStart, int rowEnd, int columnEnd, ref Extent region)
        {
            region.RowStart = rowStart;
            region.ColumnStart = columnStart;
            region.RowEnd = rowEnd;
            region.ColumnEnd = columnEnd;
        }
        /// <summary>
        /// For a cell spanning columns within one row, moves column to the last spanned column, so
        /// the next cell-begin increment passes it. For example, column 2 with columnSpan 3 moves
        /// to 4, and the next cell begins at 5.
        /// </summary>
        public void AdvanceSpan()
        {
            if (columnSpan > 0 && rowSpan == 0) column += columnSpan - 1;
        }
        /// <summary>
        /// Runs only when FeatureFlags.atbg(3388) is true. For each region covering the current
        /// row, a column at the region's start jumps past its full width, and a column inside it
        /// jumps by width−1. For example, with region columns 2–4, column 2 or 3 both end at 5.
        /// </summary>
        private void SkipMergedColumns()
        {
            if (FeatureFlags.atbg(3388))
            {
                if (mergeRegions.Count > sortedMergeCount)
                {
                    // Sorting happens only after the list has grown, which saves a sort on every
                    // cell. The loop also continues after a jump, so a later region starting where
                    // the column landed is stepped over too.
                    mergeRegions.Sort();
                    sortedMergeCount = mergeRegions.Count;
                }

                for (int i = 0; i < mergeRegions.Count; i++)
                {
                    Extent region = (Extent) mergeRegions[i];
                    if (row >= region.RowStart && row <= region.RowEnd)
                    {
                        if (column == region.ColumnStart) column += region.ColumnEnd - region.ColumnStart + 1;
                        else if (column >= region.ColumnStart && column <= region.ColumnEnd) column += region.ColumnEnd - region.ColumnStart;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the decoded formula on the cell, or fills a range when a range attribute is
        /// present. Failures are swallowed and leave the cell as it was, but hasFormula stays true.
        /// Without a formula attribute, hasFormula simply follows whether the cell already holds
        /// one.
        /// </summary>
        private void ApplyFormula(object formula, Cell cell, Hashtable info)
        {
            if (formula != null)
            {
                string formulaText = (string) formula;
                formulaText = DecodeEntities(formulaText);
                hasFormula = true;
                string rangeKey = (string) info[FeatureFlags.atbh(121020)];
                try
                {
                    if (rangeKey != null) ApplyRangeFormula(rangeKey, formulaText, cell);
                    else cell.SetFormulaText(formulaText);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                hasFormula = cell.IsFormula();
            }
        }
        /// <summary>
        /// Works out the range size from the two ends of the key. For example, ends with row
        /// indexes 1 and 4 give 4 rows. A key without ':' fills a single cell. It is skipped when
        /// FeatureFlags.atbg(3392) is true.
        /// </summary>
        private void ApplyRangeFormula(string rangeKey, string formula, Cell cell)
        {
            if (FeatureFlags.atbg(3392)) return;
            string[] ends = rangeKey.Split(':');
            if (ends.Length > 1)
            {
                int rows = ReferenceHelper.GetRowIndex(ends[1]) - ReferenceHelper.GetRowIndex(ends[0]) + 1;
                int columns = ReferenceHelper.GetColumnIndex(ends[1]) - ReferenceHelper.GetColumnIndex(ends[0]) + 1;
                cell.FillRangeFormula(DecodeEntities(formula), rows, columns);
                return;
            }
            cell.FillRangeFormula(DecodeEntities(formula), 1, 1);
        }
        /// <summary>
        /// Treats null and the empty string alike as empty.
        /// </summary>
        private bool IsEmpty(string str)
        {
            if (str != null && str != "")
                return false;
            return true;
        }
        /// <summary>
        /// Runs only when FeatureFlags.atbg(3396) is true. A marker value or an empty string marks
        /// the value as cleared without touching the cell. A non-empty value is written as a double
        /// or an int depending on ParseLengthKind, and only when no formula was set. Conversion
        /// errors are not caught here.
        /// </summary>
        private void ApplyNumericValue(object value, Cell cell)
        {
            if (FeatureFlags.atbg(3396))
            {
                if (value == null)
                {
                    valueCleared = false;
                    return;
                }

                if (value.Equals(FeatureFlags.atbh(121048)))
                {
                    valueCleared = true;
                    valueAssigned = false;
                    return;
                }

                if (!hasFormula)
                {
                    valueCleared = false;
                    valueAssigned = true;
                    string number = (string) value;
                    if (number.Length == 0)
                    {
                        valueCleared = true;
                        valueAssigned = false;
                        return;
                    }

                    if (CssValues.ParseLengthKind(number) == CssValues.ZeroLength)
                        cell.SetDoubleValue(Convert.ToDouble(number));
                    else
                        cell.SetIntValue(Convert.ToInt32(number));
                }
            }
        }
        /// <summary>
        /// Writes every width collected by BuildStyle to the grid and then clears the table, so
        /// widths are not applied twice. The grid must already exist.
        /// </summary>
        public void FlushPendingValues()
        {
            IDictionaryEnumerator entry = columnWidths.GetEnumerator();
            while (entry.MoveNext())
                grid.SetColumnWidthFromPixels((int) entry.Key, (int) entry.Value);
            columnWidths.Clear();
        }
        /// <summary>
        /// Resets position, width column, merge regions, runs and pending widths for the next
        /// sheet. The text buffer, styles and merge mode carry over.
        /// </summary>
        public void ResetSheetState()
        {
            column = -1;
            row = -1;
            widthColumn = 0;
            ClearMergeRegions();
            textRuns.Clear();
            columnWidths.Clear();
        }
        public void ResetRuns()
        {
            textRuns.Clear();
            // Zero length keeps ApplyStyleAttributes from adding the current cursor again.
            currentRun.SetColumn(0);
        }
        public int GetRunCount() => textRuns.Count;
        /// <summary>
        /// Applies recorded runs only to string cells. Each run's start and length select a
        /// rich-text segment of the cell, and the run's format is set on it.
        /// </summary>
        public void ApplyRunText()
        {
            Cell cell = GetCurrentCell();
            if (cell.GetValueKind() != CellKind.String) return;
            for (int i = 0; i < textRuns.Count; i++)
            {
                SheetCursor run = (SheetCursor) textRuns[i];
                if (run.GetColumn() != text.Length || cell.GetValueKind() != CellKind.Numeric)
                {
                    ColumnInfo segment = cell.GetRichTextRun(run.GetRow(), run.GetColumn());
                    segment.SetStyle(run.GetStyle());
                }
            }
        }
        public void ClearMergeRegions() => mergeRegions.Clear();
        [System.Runtime.CompilerServices.SpecialName]
        public void SetInCellBlock(bool value) => inCellBlock = value;
        [System.Runtime.CompilerServices.SpecialName]
        public Sheet GetSheet() => sheet;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetSheet(Sheet value) => sheet = value;
        /// <summary>
        /// Once a grid is set here, GetCurrentCell no longer falls back to sheet 0.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetGrid(Worksheet2 value) => grid = value;
        [System.Runtime.CompilerServices.SpecialName]
        public Runtime2.Workbook2 GetWorkbook() => workbook;
        [System.Runtime.CompilerServices.SpecialName]
        public Metadata7.Workbook2 GetClock() => clock;
        [System.Runtime.CompilerServices.SpecialName]
        public Hashtable GetStyleIndexes() => styleIndexes;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetStyleIndexes(Hashtable value) => styleIndexes = value;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMergeMode(int value) => mergeMode = value;
        /// <summary>
        /// Must be set before RegisterRangeDefinition or LoadImportSource, which read this table
        /// without a null check.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRangeDefinitions(Hashtable value) => rangeDefinitions = value;
        /// <summary>
        /// Must be set before ProcessCellElement, WriteCellText or LoadImportSource read the
        /// options.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetImportOptions(ParserOptions value) => importOptions = value;
    }
}
