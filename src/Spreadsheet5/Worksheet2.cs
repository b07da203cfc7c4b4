/*
 * Implements one worksheet: it stores the cells, row and column layout data, merged regions and
 * attached ranges, and lets callers look up cells, rows and ranges and set default column widths
 * and row heights. Cells live in a single RunCollection (cellStore). Cell, row, range and
 * DataTable calls read and write that store, and some width calls go through GetCellStore(). The
 * default row height is shared state: it is stored in twentieths of a point in DefaultRowHeight,
 * and bit 0 of SheetFlags records whether it was set explicitly. TrimToLimits cuts columns, spans,
 * ranges and condition areas down to a 256-column by 65536-row grid. The DataTable methods copy
 * blocks of cells out to ADO.NET tables, converting each cell by its value kind and the column's
 * type.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using App.ColumnSpans;
using App.Printing;
using App.Ranges2;
using App.Sequencing;
using App.Spreadsheet;
using App.Spreadsheet3;
using Bounds;
using buu;
using CellRuns;
using Cells4;
using Codes3;
using pk;
using Conditions;
using Config2;
using Errors2;
using Evaluation2;
using Formatting3;
using Geometry3;
using Limits;
using Owners;
using Ranges2;
using bei;
using cdj;
using Serialization2;
using SheetRanges;
using Spreadsheet3;
using Spreadsheet9;
using Streams3;
using Workbook.Collections;
using Workbook.Enumerators;
using Workbook.Iterators;

namespace Spreadsheet5
{
    [ComVisible(true)]
    [DefaultMember("Item")]
    public partial class Worksheet2 : IEnumerable
    {
        /// <summary>
        /// Default row height in twentieths of a point. RowHeight divides it by 20, and
        /// RowHeightTwips exposes it cut to a ushort.
        /// </summary>
        internal double DefaultRowHeight;
        /// <summary>
        /// Only InitializeStorage assigns this flag, and it sets it to false.
        /// </summary>
        private bool IsLocked;
        private ColumnSpanCollection Names;
        private RowSpanCollection Hyperlinks;
        private RegionList mergedRegions;
        private CellSink workbook;
        private RunCollection cellStore;
        private Sheet sheet;
        private PageSetup Charts;
        private RangeCollection Sparklines;
        /// <summary>
        /// Set by ApplyColumnWidth whenever a standard column width is applied, and reported by
        /// WidthChanged. Nothing in this class clears it again.
        /// </summary>
        private bool IsProtectedFlag;
        /// <summary>
        /// Starts at -1 in the constructor. TrimToLimits caps it at 255.
        /// </summary>
        private short LastColumnIndex;
        /// <summary>
        /// Bit 0 marks a default row height that was set explicitly; bit 1 marks rows hidden by
        /// default. The accessor methods near the end of the class read and write these bits.
        /// </summary>
        private byte SheetFlags;
        private ColumnCollection Columns;
        /// <summary>
        /// Plain stored values with no range check; the Get/SetMax*OutlineLevel pairs read and
        /// write them.
        /// </summary>
        private byte MaxRowOutlineLevel;
        private byte MaxColumnOutlineLevel;
        private RecordCollection ChartObjects;

        /// <summary>
        /// The count comes from the run collection's totalLength, so it reflects whatever that
        /// collection tracks, not a count taken here.
        /// </summary>
        public int Count()
        {
            return cellStore.totalLength;
        }

        /// <summary>
        /// Enumerates the cells of cellStore; GetCellRowEnumerator walks the same store row by row.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CellEnumerator(cellStore);
        }

        public IEnumerator GetCellRowEnumerator()
        {
            return new RowEnumerator(cellStore);
        }

        internal double DefaultRowHeightTwips()
        {
            return DefaultRowHeight;
        }

        /// <summary>
        /// Casting to ushort drops any fraction, so 255.0 gives 255. Values outside the ushort
        /// range wrap around.
        /// </summary>
        internal int DefaultRowHeightTwipsRounded()
        {
            return (ushort)DefaultRowHeight;
        }

        internal ColumnSpanCollection ColumnInfos()
        {
            return Names;
        }

        internal RowSpanCollection RowInfos()
        {
            return Hyperlinks;
        }

        internal CellSink Workbook()
        {
            return workbook;
        }

        public RunCollection CellStore()
        {
            return cellStore;
        }

        internal Worksheet2(CellSink owner, Sheet parentSheet)
        {
            // These fields must be set before InitializeStorage, because that method passes sheet
            // to the range, page and column collections and passes this worksheet to the cell
            // store.
            LastColumnIndex = -1;
            sheet = parentSheet;
            workbook = owner;
            InitializeStorage();
        }

        internal Sheet Sheet()
        {
            return sheet;
        }

        private void InitializeStorage()
        {
            // Resets the page settings first, so the digit width, padding and DPI read below come
            // from freshly reset settings.
            GetPageSetup().GetSettings().Reset();
            ChartObjects = new RecordCollection();
            Names = new ColumnSpanCollection();
            Hyperlinks = new RowSpanCollection();
            mergedRegions = new RegionList();
            // charWidth is the pixel width of eight digits plus padding. For example, a digit
            // width of 7 and padding of 5 give 61.
            int charWidth = GetPageSetup().GetDigitWidth() * 8 + GetPageSetup().GetDigitPadding();
            // Rounds charWidth up to the next multiple of 8, always strictly greater. 61 becomes
            // 64, and an exact 64 becomes 72.
            int roundedWidth = (charWidth / 8 + 1) * 8;
            // Converts the leftover pixels back to characters and adds them to 8. With the numbers
            // above this is 8 + 3/7, about 8.43.
            double columnWidth = 8d + (roundedWidth - charWidth) * 1d / GetPageSetup().GetDigitWidth();
            // 255 twentieths is 12.75 points. When the horizontal DPI is not 96, the next check
            // replaces it with 264, which is 13.2 points.
            DefaultRowHeight = 255d;
            IsLocked = false;
            if (GetPageSetup().GetDpiX() != 96) DefaultRowHeight = 264d;
            // The cell store is created after the default height is settled, because it receives
            // that height.
            cellStore = new RunCollection(this, DefaultRowHeight, 16);
            Sparklines = new RangeCollection(sheet);
            Charts = new PageSetup(sheet);
            Columns = new ColumnCollection(sheet, columnWidth);
        }

        internal PageSetup SheetObjects()
        {
            return Charts;
        }

        internal RangeCollection HyperlinkAreas()
        {
            return Sparklines;
        }

        /// <summary>
        /// Returns the list produced by the region list's ToArrayList, not the RegionList itself.
        /// </summary>
        public ArrayList MergedAreas()
        {
            return mergedRegions.ToArrayList();
        }

        /// <summary>
        /// For each region, every later region that overlaps it is either folded into it with Union
        /// or deleted. A region is deleted when DropOverlaps is on or when it is the same range as
        /// the current one. The grown region is written back at index i.
        /// </summary>
        internal void RemoveOverlappingMerges()
        {
            if (mergedRegions != null && mergedRegions.Count >= 1)
            {
                // The bound is re-read on every pass, because regions are removed inside the loop.
                for (int i = 0; i < mergedRegions.Count - 1; i++)
                {
                    Extent merged = mergedRegions.GetRegion(i);
                    // Scans from the end, so a RemoveAt does not shift regions that have not been
                    // visited yet.
                    for (int num = mergedRegions.Count - 1; num > i; num--)
                    {
                        Extent other = mergedRegions.GetRegion(num);
                        if (RangeOperations.Intersect(merged, other) != null)
                        {
                            if (!GetPageSetup().GetSettings().DropOverlaps() && !RangeOperations.IsSameRange(merged, other))
                            {
                                merged = RangeOperations.Union(merged, other);
                                mergedRegions.RemoveAt(num);
                                // After a union the region has grown and may now touch regions
                                // already passed. Resetting num restarts the scan from the last
                                // region. Example: A1:B2, B2:C3 and C3:D4. The scan first reaches
                                // C3:D4, which does not touch A1:B2, then folds in B2:C3 to give
                                // A1:C3. The restart then meets C3:D4 again and folds it in as
                                // well, giving A1:D4.
                                num = mergedRegions.Count;
                            }
                            else
                            {
                                mergedRegions.RemoveAt(num);
                            }
                        }
                    }
                    mergedRegions.SetRegion(i, merged);
                }
            }
        }

        /// <summary>
        /// Brings the sheet within 256 columns (0–255) and 65536 rows (0–65535). Entries outside
        /// the grid are removed, and entries that start inside but run past the edge are clamped.
        /// Every removal loop walks backwards, so deleting an entry does not skip the one after it.
        /// </summary>
        internal void TrimToLimits()
        {
            GetPageSetup().GetSettings().Validate();
            CellFormatBuilder columnFormat = null;
            // Stops at the first column entry from the end whose index is at most 255. This relies
            // on Columns being ordered by column index, because entries before that point are
            // never checked.
            for (int j = Columns.Count - 1; j >= 0; j--)
            {
                columnFormat = Columns.GetAt(j);
                if (columnFormat.GetColumnIndex() <= 255)
                {
                    break;
                }
                Columns.RemoveAt(j);
            }

            cellStore.CompactRuns();
            if (LastColumnIndex >= 256)
            {
                LastColumnIndex = 255;
            }

            if (mergedRegions != null)
            {
                mergedRegions.ClampToLimits();
            }

            // A span is kept only when BaseValue is at most 65535 and UpperValue at most 255. A
            // kept span's MaxValue is capped at 255; any other span is removed.
            if (Names != null && Names.Count > 0)
            {
                for (int num2 = Names.Count - 1; num2 >= 0; num2--)
                {
                    RangeLimit columnLimit = Names[num2];
                    if (columnLimit.BaseValue() <= 65535 && columnLimit.UpperValue() <= 255)
                    {
                        if (columnLimit.MaxValue() > 255)
                        {
                            columnLimit.SetMaxValue(255);
                        }

                        continue;
                    }

                    Names.RemoveAt3(num2);
                }
            }

            // The opposite checks from the loop above: BaseValue must be at most 255 and
            // UpperValue at most 65535, and MaxValue is capped at 65535.
            if (Hyperlinks != null && Hyperlinks.Count > 0)
            {
                for (int num3 = Hyperlinks.Count - 1; num3 >= 0; num3--)
                {
                    BoundLimit rowLimit = Hyperlinks[num3];
                    if (rowLimit.BaseValue() <= 255 && rowLimit.UpperValue() <= 65535)
                    {
                        if (rowLimit.MaxValue() > 65535)
                        {
                            rowLimit.SetMaxValue(65535);
                        }

                        continue;
                    }

                    Hyperlinks.RemoveAt2(num3);
                }
            }

            if (Sparklines != null && Sparklines.Count > 0)
            {
                for (int num4 = Sparklines.Count - 1; num4 >= 0; num4--)
                {
                    // A range whose first row and first column lie inside the grid is kept. Its
                    // last row and last column are clamped, and the changed extent is written back
                    // with SetExtent. Any other range is removed.
                    Extent extent = Sparklines.GetRangeAt(num4).GetExtent();
                    if (extent.RowStart <= 65535 && extent.ColumnStart <= 255)
                    {
                        if (extent.RowEnd > 65535)
                        {
                            extent.RowEnd = 65535;
                            if (extent.ColumnEnd > 255)
                            {
                                extent.ColumnEnd = 255;
                            }

                            Sparklines.GetRangeAt(num4).SetExtent(extent);
                        }
                        else if (extent.ColumnEnd > 255)
                        {
                            extent.ColumnEnd = 255;
                            Sparklines.GetRangeAt(num4).SetExtent(extent);
                        }

                        continue;
                    }

                    Sparklines.RemoveRange(num4);
                }
            }

            if (sheet.EnsureOutline().Count != 0)
            {
                ConditionList conditions = sheet.EnsureOutline();
                for (int num5 = 0; num5 < conditions.Count; num5++)
                {
                    ActionKey area = conditions.GetAt(num5);
                    // Only areas that lie entirely inside the grid are kept. In those, each
                    // formula cell that exists has its formula bytes passed through
                    // PayloadCodec.ReadBytes with the sheet and stored again.
                    if (area.FirstRow() <= 65535 && area.FirstColumn() <= 255 && area.LastRow() <= 65535 && area.LastColumn() <= 255)
                    {
                        for (int k = area.FirstRow(); k <= area.LastRow(); k++)
                        {
                            // Rows with no run are skipped, and TryFindEvent returns null for
                            // missing cells, so only cells that exist are rewritten.
                            EventList row = FindRow(k);
                            if (row != null)
                            {
                                for (int l = area.FirstColumn(); l <= area.LastColumn(); l++)
                                {
                                    Cell cell = row.TryFindEvent(l);
                                    if (cell != null && cell.IsFormula())
                                    {
                                        byte[] array = cell.GetFormulaBytes();
                                        array = PayloadCodec.ReadBytes(array, -1, -1, sheet);
                                        cell.SetFormulaBytes(array);
                                    }
                                }
                            }
                        }

                        continue;
                    }

                    // This loop runs forward, so the index is decremented after RemoveAt. The
                    // entry that moves into this slot is then checked on the next pass.
                    conditions.RemoveAt(num5--);
                }
            }
        }

        /// <summary>
        /// Passes true, false, false to GetOrCreateEntry: the same flags ResolveCell uses when
        /// lookupOnly is true. FindCell makes the identical call.
        /// </summary>
        public Cell GetCell(int row, int column)
        {
            return cellStore.GetOrCreateEntry(row, column, true, false, false);
        }

        /// <summary>
        /// The cell at an address such as "B3", as GetCell(row, column) gives it.
        /// </summary>
        internal Cell GetCell(string cellName)
        {
            int row;
            int column;
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellName, out row, out column);
            return GetCell(row, column);
        }

        /// <summary>
        /// GetRow and FindRow make the same FindOrInsertRun call with the same flags.
        /// </summary>
        public EventList GetRow(int row)
        {
            return CellStore().FindOrInsertRun(row, true, false);
        }

        public Cell FindCell(int row, int column)
        {
            return cellStore.GetOrCreateEntry(row, column, true, false, false);
        }

        public EventList FindRow(int row)
        {
            return CellStore().FindOrInsertRun(row, true, false);
        }

        public CellFormatBuilder GetColumnFormat(int column)
        {
            return GetCellStore().FindColumnFormat(column);
        }

        /// <summary>
        /// Returns false when the row has no run. Otherwise it returns whatever IsDisabled reports
        /// for that run.
        /// </summary>
        public bool RowHasCells(int row)
        {
            EventList cells = CellStore().FindOrInsertRun(row, true, false);
            if (cells == null)
            {
                return false;
            }

            return cells.IsDisabled();
        }

        /// <summary>
        /// When no format entry exists for the column, the answer comes from IsColumnFormatted on
        /// the same store. Otherwise it comes from the entry's HasFormat.
        /// </summary>
        public bool ColumnHasFormat(int column)
        {
            CellFormatBuilder format = GetCellStore().FindColumnFormat(column);
            if (format == null)
            {
                return GetCellStore().IsColumnFormatted(column);
            }

            return format.HasFormat();
        }

        /// <summary>
        /// Stores the range in ChartObjects; this class does not read that collection again.
        /// </summary>
        public void RegisterRange(Range2 range)
        {
            ChartObjects.Add(range);
        }

        public Range2 GetRange(string firstCell, string lastCell)
        {
            int firstRow, firstColumn;
            SpreadsheetUtils.ParseCellAddress(firstCell, out firstRow, out firstColumn);
            int lastRow, lastColumn;
            SpreadsheetUtils.ParseCellAddress(lastCell, out lastRow, out lastColumn);
            // Both corners must be in order. "B3" to "A1" throws instead of being swapped.
            if (firstRow > lastRow || firstColumn > lastColumn)
            {
                throw new ArgumentException(FeatureFlags.GetString(7512));
            }

            // Corners become a start and a size. A first row of 0 and a last row of 3 give a row
            // count of 4, and the same applies to columns.
            return CreateRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
        }

        public Range2 CreateRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            // A zero size is rejected here. Other sizes go on to ValidateCellRange as computed
            // last indexes: firstRow 2 with rowCount 3 gives a last row of 4.
            if (rowCount == 0 || columnCount == 0)
            {
                throw new ArgumentException(FeatureFlags.GetString(7684));
            }

            WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            return new Range2(firstRow, firstColumn, rowCount, columnCount, this);
        }

        /// <summary>
        /// Accepts a single cell, a cell range, a row range or a column range, with an optional
        /// sheet prefix. The text after the colon decides nothing; the form is chosen from the
        /// first half alone.
        /// </summary>
        public Range2 ParseRange(string address)
        {
            // Uses the last '!', so everything up to and including it is dropped, whichever
            // earlier '!' characters the prefix contains.
            int index = address.LastIndexOf('!');
            if (index != -1)
            {
                address = address.Substring(index + 1);
            }

            index = address.IndexOf(':');
            if (index != -1)
            {
                string text = address.Substring(0, index).Replace(FeatureFlags.GetString(7772), "");
                string text2 = address.Substring(index + 1).Replace(FeatureFlags.GetString(7778), "");
                // A first half that starts with a digit means whole rows. Row numbers are
                // one-based, so "3:5" becomes start 2 and count 3. An address that begins with ':'
                // leaves text empty, and text[0] then throws IndexOutOfRangeException.
                if (char.IsDigit(text[0]))
                {
                    int num3 = int.Parse(text) - 1;
                    int num4 = int.Parse(text2) - 1;
                    return CreateRowOrColumnRange(num3, num4 - num3 + 1, isColumn: false);
                }

                // A first half that starts with letters and ends with a digit, such as "A1", is a
                // cell reference, so both halves go to GetRange.
                if (char.IsDigit(text[text.Length - 1]))
                {
                    return GetRange(text, text2);
                }

                // Only letters are left, so both halves are column names, and the range covers
                // every column from the first to the last inclusive.
                int firstColumn = SpreadsheetUtils.ParseColumnLetters(text);
                int lastColumn = SpreadsheetUtils.ParseColumnLetters(text2);
                return CreateRowOrColumnRange(firstColumn, lastColumn - firstColumn + 1, isColumn: true);
            }

            // Without a colon the address is a single cell, which becomes a 1-by-1 range.
            address = address.Replace(FeatureFlags.GetString(7784), "");
            int row, column;
            SpreadsheetUtils.ParseCellAddress(address, out row, out column);
            return CreateRange(row, column, 1, 1);
        }

        /// <summary>
        /// Builds a range covering whole columns or whole rows. Only the last index is validated; a
        /// negative start or a non-positive count throws ArgumentException with no message.
        /// </summary>
        public Range2 CreateRowOrColumnRange(int start, int count, bool isColumn)
        {
            if (start >= 0 && count > 0)
            {
                if (isColumn)
                {
                    WorkbookUtilities.ValidateColumnIndex(start + count - 1);
                    // A column range spans 1048576 rows from row 0, whatever the sheet holds.
                    Range2 range = new Range2(0, start, 1048576, count, this);
                    return range;
                }

                WorkbookUtilities.ValidateRowIndex(start + count - 1);
                // A row range spans 16384 columns from column 0.
                return new Range2(start, 0, count, 16384, this);
            }

            throw new ArgumentException();
        }

        public Cell GetCellByOffset(int offset)
        {
            return cellStore.GetEntryAtOffset(offset);
        }

        /// <summary>
        /// Validates the indexes first, then passes false, true, true: the flags ResolveCell uses
        /// when lookupOnly is false. The string overload and ResolveCell(string) make the same
        /// store call but do not run ValidateCellIndex.
        /// </summary>
        public Cell GetItem(int row, int column)
        {
            WorkbookUtilities.ValidateCellIndex(row, column);
            return cellStore.GetOrCreateEntry(row, column, false, true, true);
        }

        public Cell GetItem(string address)
        {
            int row = 0;
            int column = 0;
            SpreadsheetUtils.ParseCellAddress(address, out row, out column);
            return cellStore.GetOrCreateEntry(row, column, false, true, true);
        }

        internal Cell FindCellByOffset(int offset)
        {
            return cellStore.GetEntryAtOffset(offset);
        }

        internal Cell ResolveCell(string address)
        {
            int row = 0;
            int column = 0;
            SpreadsheetUtils.ParseCellAddress(address, out row, out column);
            return cellStore.GetOrCreateEntry(row, column, false, true, true);
        }

        internal Cell ResolveCell(int row, int column, bool lookupOnly)
        {
            return cellStore.GetOrCreateEntry(row, column, lookupOnly, true, true);
        }

        /// <summary>
        /// Empties the cell store; Release calls this.
        /// </summary>
        public void ClearCache()
        {
            cellStore.ClearAll();
        }

        public double ColumnWidth()
        {
            // Converts the pixel width to inches by dividing by the horizontal DPI. For example,
            // 64 pixels at 96 DPI gives about 0.667 inches.
            return ColumnWidthPixels() * 1f / GetPageSetup().GetDpiX();
        }

        public void ColumnWidth(double inches)
        {
            // Inches to pixels, rounded half up: 0.5 inches at 96 DPI is 48 pixels. The pixel
            // setter then snaps the value with RoundToGrid and applies it.
            ColumnWidthPixels((int)(inches * GetPageSetup().GetDpiX() + 0.5));
        }

        public int ColumnWidthPixels()
        {
            // The stored standard width is in characters; GetSpanCount turns it into pixels using
            // the page setup.
            double width = GetCellStore().GetStandardWidth();
            return WorkbookUtilities.GetSpanCount(width, GetPageSetup());
        }

        public void ColumnWidthPixels(int pixels)
        {
            ApplyColumnWidth(WorkbookUtilities.RoundToGrid(pixels, GetPageSetup()));
        }

        public double ColumnWidthUnits()
        {
            return GetCellStore().GetStandardWidth();
        }

        /// <summary>
        /// Widths outside [0, 256) are ignored. Otherwise the width is converted to whole pixels
        /// and back, so the stored value is one a whole pixel count can show, rounded to two
        /// decimals.
        /// </summary>
        public void ColumnWidthUnits(double width)
        {
            if (width >= 0d && width < 256d)
            {
                double num = width;
                int num2 = GetPageSetup().GetDigitWidth();
                // Padding in pixels: GetPaddingFactor is scaled by 1/256 of the digit width and
                // rounded. A factor of 128 with a digit width of 7 gives 4.
                int num3 = (int)(GetPageSetup().GetPaddingFactor() / 256d * num2 + 0.5);
                int num4;
                if (num >= 1.0)
                {
                    // At 1 character or more, pixels are (width + 1) × digit width + padding. With
                    // 8.43, 7 and 4 this is 70.51, which truncates to 70. Converting back gives
                    // (70 − 4 − 7) / 7 = 8.428…, stored as 8.43.
                    num4 = (int)((num + 1.0) * num2 + num3 + 0.5);
                    num = (int)((num4 - num3 - num2) * 100.0 / num2 + 0.5) / 100.0;
                }
                else
                {
                    // Below 1 character, the width scales over digit width plus padding together.
                    // 0.5 × 11 rounds to 6 pixels, which converts back to 0.55.
                    num4 = (int)(num * (num2 + num3) + 0.5);
                    num = (int)(num4 * 100.0 / (num2 + num3) + 0.5) / 100.0;
                }

                ApplyColumnWidth(num);
            }
        }

        /// <summary>
        /// Every width change made through the pixel or character setters comes here, which is why
        /// WidthChanged turns true. SetDefaultColumnWidth goes straight to SetStandardWidth and
        /// does not set the flag.
        /// </summary>
        internal void ApplyColumnWidth(double width)
        {
            IsProtectedFlag = true;
            Columns.SetStandardWidth(width);
        }

        internal bool WidthChanged()
        {
            return IsProtectedFlag;
        }

        /// <summary>
        /// An explicit height (bit 0 set) is returned exactly. Otherwise the height is rounded up
        /// to whole pixels at the horizontal DPI. For example, 264 twips at 144 DPI is 26.4 pixels,
        /// which rounds up to 27, giving 13.5 points.
        /// </summary>
        public double RowHeight()
        {
            if ((SheetFlags & 1) != 0)
            {
                return DefaultRowHeight / 20.0;
            }

            return Math.Ceiling(DefaultRowHeight / 20.0 * (double)GetPageSetup().GetDpiX() / 72.0) * 72.0 / (double)GetPageSetup().GetDpiX();
        }

        public void RowHeight(double points)
        {
            // Heights outside 0–409.5 points are ignored without error. 15 points is stored as
            // 300. The new height is pushed to the row runs, and bit 0 is set so later reads
            // return it unrounded.
            if (points <= 409.5 && points >= 0.0)
            {
                DefaultRowHeight = (int)(points * 20.0 + 0.5);
                cellStore.ApplyToRuns(DefaultRowHeight, false);
                SheetFlags |= 1;
            }
        }

        public int RowHeightPixels()
        {
            // Points to pixels at the vertical DPI, rounded half up. 15 points at 96 DPI is 20
            // pixels.
            return (int)(RowHeight() * (double)GetPageSetup().GetDpiY() / 72.0 + 0.5);
        }

        public void RowHeightPixels(int pixels)
        {
            // Pixels to points in float arithmetic, then through the range-checked setter. 20
            // pixels at 96 DPI becomes 15 points, or 300 twips.
            RowHeight((float)pixels * 72f / (float)GetPageSetup().GetDpiY());
        }

        /// <summary>
        /// Column types come from columnDefaults, not from the sheet. Each sheet row in the block
        /// becomes one DataRow, even when the row has no cells. A cell whose kind and column type
        /// match no case leaves the field at the column default.
        /// </summary>
        public DataTable ExportDataTableWithHeaders(int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
        {
            DataTable dataTable = new DataTable();
            AddDataColumns(dataTable, firstRow, firstColumn, rowCount, columnCount, columnDefaults);
            int num = firstRow;
            while (num < firstRow + rowCount)
            {
                DataRow dataRow = dataTable.NewRow();
                // The row is added before its fields are filled. A sheet row with no run still
                // produces an empty DataRow, so the table always has rowCount rows.
                dataTable.Rows.Add(dataRow);
                EventList cells = CellStore().FindOrInsertRun(num, true, false);
                if (cells != null)
                {
                    int num3 = firstColumn;
                    while (num3 < firstColumn + columnCount)
                    {
                        Cell cell = cells.TryFindEvent(num3);
                        if (cell != null)
                        {
                            switch (cell.GetValueKind())
                            {
                                case CellKind.Boolean:
                                    dataRow[num3 - firstColumn] = cell.GetBoolValue();
                                    break;
                                case CellKind.DateTime:
                                    if (dataTable.Columns[num3 - firstColumn].DataType == typeof(DateTime))
                                    {
                                        dataRow[num3 - firstColumn] = cell.GetDateValue();
                                    }
                                    else
                                    {
                                        dataRow[num3 - firstColumn] = cell.GetFormattedText();
                                    }

                                    break;
                                case CellKind.Number:
                                {
                                    // Numbers follow the column type: Int32, Double, DateTime, or
                                    // String. A String column gets the formatted text, or the
                                    // number's ToString when there is no formatted text. Other
                                    // column types get nothing.
                                    TypeCode typeCode = Type.GetTypeCode(dataTable.Columns[num3 - firstColumn].DataType);
                                    switch (typeCode)
                                    {
                                        case TypeCode.Int32:
                                            dataRow[num3 - firstColumn] = cell.GetIntValue();
                                            break;
                                        case TypeCode.Double:
                                            dataRow[num3 - firstColumn] = cell.GetDoubleValue();
                                            break;
                                        case TypeCode.DateTime:
                                            dataRow[num3 - firstColumn] = cell.GetDateValue();
                                            break;
                                        case TypeCode.String:
                                        {
                                            string text = cell.GetFormattedText();
                                            if (text == null)
                                            {
                                                dataRow[num3 - firstColumn] = cell.GetDoubleValue().ToString();
                                            }
                                            else
                                            {
                                                dataRow[num3 - firstColumn] = text;
                                            }

                                            break;
                                        }
                                    }

                                    break;
                                }
                                case CellKind.Error:
                                case CellKind.String:
                                case CellKind.RichText:
                                {
                                    string text = cell.GetFormattedText();
                                    // Error, string and rich-text cells are written only when
                                    // their text is non-empty. Otherwise the field keeps its
                                    // default.
                                    if (text != null && text != "")
                                    {
                                        dataRow[num3 - firstColumn] = text;
                                    }

                                    break;
                                }
                            }
                        }

                        num3++;
                    }
                }

                num++;
            }

            return dataTable;
        }

        /// <summary>
        /// Columns beyond the length of columnDefaults, and null entries, become string columns. A
        /// non-null entry sets both the type and the default value from that object, so 0 gives an
        /// Int32 column with default 0. columnDefaults itself must not be null.
        /// </summary>
        private void AddDataColumns(DataTable table, int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
        {
            int num = 0;
            while (num < columnCount)
            {
                DataColumn dataColumn = new DataColumn();
                if (columnDefaults.Length > num && columnDefaults[num] != null)
                {
                    dataColumn.DataType = columnDefaults[num].GetType();
                    dataColumn.DefaultValue = columnDefaults[num];
                }
                else
                {
                    dataColumn.DataType = typeof(string);
                }

                table.Columns.Add(dataColumn);
                num++;
            }
        }

        /// <summary>
        /// Column types are inferred from the cells of the first row in the block. After that,
        /// every row of the block is copied under those types.
        /// </summary>
        public DataTable ExportDataTableValues(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            if (rowCount == 0 || columnCount == 0)
            {
                throw new ArgumentException(FeatureFlags.GetString(7790));
            }

            WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            DataTable dataTable = new DataTable();
            EventList cells = CellStore().FindOrInsertRun(firstRow, true, false);
            if (cells != null)
            {
                for (int i = firstColumn; i < firstColumn + columnCount; i++)
                {
                    // A column whose first-row cell is missing keeps the DataColumn default type,
                    // string.
                    dataTable.Columns.Add();
                    Cell cell = cells.TryFindEvent(i);
                    if (cell != null)
                    {
                        // SetColumnType runs here, before any DataRow is added, because ADO.NET
                        // refuses to change DataType once a column holds data.
                        SetColumnType(dataTable, i - firstColumn, cell);
                    }
                }
            }
            else
            {
                for (int j = 0; j < columnCount; j++)
                {
                    dataTable.Columns.Add();
                    dataTable.Columns[j].DataType = typeof(string);
                }
            }

            int num = firstRow;
            while (num < firstRow + rowCount)
            {
                DataRow dataRow = dataTable.NewRow();
                dataTable.Rows.Add(dataRow);
                cells = CellStore().FindOrInsertRun(num, true, false);
                if (cells != null)
                {
                    int k = firstColumn;
                    while (k < firstColumn + columnCount)
                    {
                        Cell cell2 = cells.TryFindEvent(k);
                        if (cell2 != null)
                        {
                            switch (cell2.GetValueKind())
                            {
                                case CellKind.Boolean:
                                    dataRow[k - firstColumn] = cell2.GetBoolValue();
                                    break;
                                case CellKind.DateTime:
                                    if (dataTable.Columns[k - firstColumn].DataType == typeof(DateTime))
                                    {
                                        dataRow[k - firstColumn] = cell2.GetDateValue();
                                    }
                                    else
                                    {
                                        dataRow[k - firstColumn] = cell2.GetFormattedText();
                                    }

                                    break;
                                case CellKind.Number:
                                    // A number goes in as a double, an int or a string to match
                                    // the column. Any other column type, including bool or
                                    // DateTime, receives GetDateValue.
                                    if (dataTable.Columns[k - firstColumn].DataType == typeof(double))
                                    {
                                        dataRow[k - firstColumn] = cell2.GetDoubleValue();
                                    }
                                    else if (dataTable.Columns[k - firstColumn].DataType == typeof(int))
                                    {
                                        dataRow[k - firstColumn] = cell2.GetIntValue();
                                    }
                                    else if (dataTable.Columns[k - firstColumn].DataType == typeof(string))
                                    {
                                        dataRow[k - firstColumn] = cell2.GetDoubleValue().ToString();
                                    }
                                    else
                                    {
                                        dataRow[k - firstColumn] = cell2.GetDateValue();
                                    }

                                    break;
                                case CellKind.Error:
                                case CellKind.String:
                                case CellKind.RichText:
                                {
                                    string text = cell2.GetFormattedText();
                                    if (text != null && text != "")
                                    {
                                        dataRow[k - firstColumn] = text;
                                    }

                                    break;
                                }
                            }
                        }

                        k++;
                    }
                }

                num++;
            }

            return dataTable;
        }

        /// <summary>
        /// With useTableReader set, the work goes to ReadTable. Otherwise the block is transposed:
        /// each sheet row becomes a DataColumn and each sheet column becomes a DataRow.
        /// </summary>
        public DataTable ExportDataTableWithOptions(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders, bool useTableReader)
        {
            if (useTableReader)
            {
                return ReadTable(firstRow, firstColumn, rowCount, columnCount, hasHeaders);
            }

            if (rowCount == 0 || columnCount == 0)
            {
                throw new ArgumentException(FeatureFlags.GetString(7878));
            }

            WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            DataTable dataTable = new DataTable();
            if (hasHeaders)
            {
                // With headers, the first column of the block supplies the column names and the
                // columns to its right supply the data. For rows 0–2 and columns 0–3, the names
                // come from cells (0,0), (1,0) and (2,0), and three DataRows are built from sheet
                // columns 1–3.
                if (firstColumn != 16383)
                {
                    // useTableReader is always false on this path, so FillDataTable takes its
                    // transposed branch.
                    FillDataTable(dataTable, firstRow, firstColumn + 1, rowCount, columnCount - 1, useTableReader);
                    int num = 0;
                    for (int i = firstRow; i < firstRow + rowCount; i++)
                    {
                        DataColumn dataColumn = dataTable.Columns[num];
                        Cell cell = ResolveCell(i, firstColumn, lookupOnly: false);
                        // Header cells are resolved with lookupOnly false. If two header cells
                        // have the same text, ADO.NET throws DuplicateNameException when the
                        // second name is set.
                        dataColumn.ColumnName = cell.GetFormattedText();
                        num++;
                    }
                }
                else
                {
                    // Column 16383 has no column to its right, so only the named columns are built
                    // and the table has no rows.
                    dataTable = new DataTable();
                    int num2 = firstRow;
                    while (num2 < firstRow + rowCount)
                    {
                        DataColumn dataColumn2 = dataTable.Columns.Add();
                        Cell cell2 = ResolveCell(num2, firstColumn, lookupOnly: false);
                        dataColumn2.ColumnName = cell2.GetFormattedText();
                        num2++;
                    }
                }
            }
            else
            {
                dataTable = new DataTable();
                FillDataTable(dataTable, firstRow, firstColumn, rowCount, columnCount, useTableReader);
            }

            return dataTable;
        }

        /// <summary>
        /// Sets a column's type from one sample cell. Error cells, rich text and other kinds not
        /// listed leave the type unchanged. A blank cell sets DateTime only when its style is a
        /// date format.
        /// </summary>
        private void SetColumnType(DataTable table, int columnIndex, Cell cell)
        {
            CellStyle style = cell.GetStyle();
            switch (cell.GetValueKind())
            {
                default:
                    return;
                case CellKind.Boolean:
                    table.Columns[columnIndex].DataType = typeof(bool);
                    break;
                case CellKind.DateTime:
                    table.Columns[columnIndex].DataType = typeof(DateTime);
                    break;
                case CellKind.Blank:
                    if (style.IsDateFormat())
                    {
                        table.Columns[columnIndex].DataType = typeof(DateTime);
                    }

                    break;
                case CellKind.Number:
                    // The boxed value decides the type: a double gives a double column, anything
                    // else gives an int column.
                    if (cell.GetValueForFormat() is double)
                    {
                        table.Columns[columnIndex].DataType = typeof(double);
                    }
                    else
                    {
                        table.Columns[columnIndex].DataType = typeof(int);
                    }

                    break;
                case CellKind.Error:
                    return;
                case CellKind.String:
                    table.Columns[columnIndex].DataType = typeof(string);
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the inline copy in ExportDataTableValues. Blank cells and kinds not
        /// listed write nothing, so the field keeps the column default.
        /// </summary>
        private void CopyCellValue(DataTable table, DataRow row, int columnIndex, Cell cell)
        {
            switch (cell.GetValueKind())
            {
                case CellKind.Boolean:
                    row[columnIndex] = cell.GetBoolValue();
                    break;
                case CellKind.DateTime:
                    if (table.Columns[columnIndex].DataType == typeof(DateTime))
                    {
                        row[columnIndex] = cell.GetDateValue();
                    }
                    else
                    {
                        row[columnIndex] = cell.GetFormattedText();
                    }

                    break;
                case CellKind.Number:
                    if (table.Columns[columnIndex].DataType == typeof(double))
                    {
                        row[columnIndex] = cell.GetDoubleValue();
                    }
                    else if (table.Columns[columnIndex].DataType == typeof(int))
                    {
                        row[columnIndex] = cell.GetIntValue();
                    }
                    else if (table.Columns[columnIndex].DataType == typeof(string))
                    {
                        row[columnIndex] = cell.GetDoubleValue().ToString();
                    }
                    else
                    {
                        row[columnIndex] = cell.GetDateValue();
                    }

                    break;
                case CellKind.Error:
                case CellKind.String:
                case CellKind.RichText:
                {
                    string text = cell.GetFormattedText();
                    if (text != null && text != "")
                    {
                        row[columnIndex] = text;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The rowOriented branch only creates columns: each one is typed from the cell at
        /// firstColumn in the first row, and no rows are added. The other branch builds the
        /// transposed table described for ExportDataTableWithOptions.
        /// </summary>
        private void FillDataTable(DataTable table, int firstRow, int firstColumn, int rowCount, int columnCount, bool rowOriented)
        {
            if (rowOriented)
            {
                EventList cells = CellStore().FindOrInsertRun(firstRow, true, false);
                for (int i = firstColumn; i < firstColumn + columnCount; i++)
                {
                    table.Columns.Add();
                    if (cells != null)
                    {
                        Cell cell = cells.TryFindEvent(firstColumn);
                        if (cell != null)
                        {
                            SetColumnType(table, i - firstColumn, cell);
                        }
                    }
                }

                return;
            }

            int num = firstRow;
            while (num < firstRow + rowCount)
            {
                // One column per sheet row, typed from that row's cell at firstColumn when the
                // cell exists.
                table.Columns.Add();
                EventList cells2 = CellStore().FindOrInsertRun(num, true, false);
                if (cells2 != null)
                {
                    Cell cell2 = cells2.TryFindEvent(firstColumn);
                    if (cell2 != null)
                    {
                        SetColumnType(table, num - firstRow, cell2);
                    }
                }

                num++;
            }

            int num3 = firstColumn;
            while (num3 < firstColumn + columnCount)
            {
                DataRow dataRow = table.NewRow();
                int i = firstRow;
                while (i < firstRow + rowCount)
                {
                    // Uses the same store flags as GetCell. Missing cells leave their field at the
                    // column default.
                    Cell cell3 = cellStore.GetOrCreateEntry(i, num3, true, false, false);
                    if (cell3 != null)
                    {
                        CopyCellValue(table, dataRow, i - firstRow, cell3);
                    }

                    i++;
                }

                table.Rows.Add(dataRow);
                num3++;
            }
        }

        /// <summary>
        /// Reads a block of the sheet into an existing table, converting each cell to the type of
        /// its target column. The number of columns comes from the table. Zero rows or zero columns
        /// throw ArgumentException. If a conversion fails, the rows added before it stay in the
        /// table.
        /// </summary>
        public void ImportDataTable(DataTable table, int firstRow, int firstColumn, int rowCount, bool hasHeaders)
        {
            int columnCount = table.Columns.Count;
            if (rowCount != 0 && columnCount != 0)
            {
                WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
                if (hasHeaders)
                {
                    int num2 = 0;
                    while (num2 < columnCount)
                    {
                        DataColumn dataColumn = table.Columns[num2];
                        Cell header = ResolveCell(firstRow, num2 + firstColumn, lookupOnly: false);
                        dataColumn.ColumnName = header.GetFormattedText();
                        num2++;
                    }

                    // The header row is consumed by moving firstRow down, while rowCount stays the
                    // same. firstRow 0 with rowCount 3 reads the header from row 0 and data from
                    // rows 1–3.
                    firstRow++;
                }

                EventList cells = null;
                int i;
                for (i = firstRow; i < firstRow + rowCount; i++)
                {
                    DataRow dataRow = table.NewRow();
                    // A sheet row with no run adds no DataRow at all, so the table can end up with
                    // fewer rows than rowCount.
                    cells = CellStore().FindOrInsertRun(i, true, false);
                    if (cells != null)
                    {
                        for (int j = firstColumn; j < firstColumn + columnCount; j++)
                        {
                            Cell cell = cells.TryFindEvent(j);
                            if (cell == null)
                            {
                                continue;
                            }

                            if (cell.GetValueKind() == CellKind.Blank)
                            {
                                // A blank cell is allowed only when the column accepts DBNull.
                                // Otherwise the import stops with an InvalidData FormulaException
                                // naming the cell's address.
                                if (table.Columns[j - firstColumn].AllowDBNull || Type.GetTypeCode(table.Columns[j - firstColumn].DataType) == TypeCode.DBNull)
                                {
                                    continue;
                                }

                                throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(7966) + cell.GetAddress() + FeatureFlags.GetString(8014));
                            }

                            switch (Type.GetTypeCode(table.Columns[j - firstColumn].DataType))
                            {
                                case TypeCode.Boolean:
                                    if (cell.GetValueKind() != CellKind.Boolean)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8056) + cell.GetAddress() + FeatureFlags.GetString(8092));
                                    }

                                    dataRow[j - firstColumn] = cell.GetBoolValue();
                                    break;
                                case TypeCode.Char:
                                    if (cell.GetValueKind() == CellKind.String)
                                    {
                                        string text = cell.GetFormattedText();
                                        // A string of any length other than 1 leaves the field
                                        // unset, without an error.
                                        if (text.Length == 1)
                                        {
                                            dataRow[j - firstColumn] = text[0];
                                        }
                                    }

                                    break;
                                case TypeCode.Int16:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8162) + cell.GetAddress() + FeatureFlags.GetString(8198));
                                    }

                                    double value = cell.GetDoubleValue();
                                    // The cast round trip accepts only whole numbers inside the
                                    // short range. 40000 and 12.5 both throw InvalidData. The
                                    // Int32 and Int64 cases below apply the same rule with their
                                    // own bounds.
                                    if (value <= 32767.0 && value >= -32768.0 && value == (double)(short)value)
                                    {
                                        dataRow[j - firstColumn] = (short)value;
                                        break;
                                    }

                                    throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8264) + cell.GetAddress() + FeatureFlags.GetString(8300));
                                }
                                case TypeCode.Int32:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8366) + cell.GetAddress() + FeatureFlags.GetString(8402));
                                    }

                                    double value = cell.GetDoubleValue();
                                    if (value <= 2147483647.0 && value >= -2147483648.0 && value == (double)(int)value)
                                    {
                                        dataRow[j - firstColumn] = (int)value;
                                        break;
                                    }

                                    throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8464) + cell.GetAddress() + FeatureFlags.GetString(8500));
                                }
                                case TypeCode.Int64:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8562) + cell.GetAddress() + FeatureFlags.GetString(8598));
                                    }

                                    double value = cell.GetDoubleValue();
                                    if (value <= 9.223372036854776E+18 && value >= -9.223372036854776E+18 && value == (double)(long)value)
                                    {
                                        dataRow[j - firstColumn] = (long)value;
                                        break;
                                    }

                                    throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8662) + cell.GetAddress() + FeatureFlags.GetString(8698));
                                }
                                case TypeCode.Double:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8762) + cell.GetAddress() + FeatureFlags.GetString(8798));
                                    }

                                    dataRow[j - firstColumn] = cell.GetDoubleValue();
                                    break;
                                }
                                case TypeCode.Decimal:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8866) + cell.GetAddress() + FeatureFlags.GetString(8902));
                                    }

                                    double value = cell.GetDoubleValue();
                                    // Decimal checks only the magnitude, about ±7.92E28, so
                                    // fractions are kept. Larger values throw.
                                    if (value <= 7.922816251426434E+28 && value >= -7.922816251426434E+28)
                                    {
                                        dataRow[j - firstColumn] = (decimal)value;
                                        break;
                                    }

                                    throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(8970) + cell.GetAddress() + FeatureFlags.GetString(9006));
                                }
                                case TypeCode.DateTime:
                                {
                                    CellKind kind = cell.GetValueKind();
                                    if (kind != CellKind.DateTime && kind != CellKind.Number)
                                    {
                                        throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetString(9172) + cell.GetAddress() + FeatureFlags.GetString(9208));
                                    }

                                    dataRow[j - firstColumn] = cell.GetDateValue();
                                    break;
                                }
                                // A string column takes the formatted text of any non-blank cell.
                                // Type codes not listed, such as Single or Byte, leave the field
                                // unset.
                                case TypeCode.String:
                                    dataRow[j - firstColumn] = cell.GetFormattedText();
                                    break;
                            }
                        }

                        table.Rows.Add(dataRow);
                    }
                }

                return;
            }

            throw new ArgumentException(FeatureFlags.GetString(9276));
        }

        /// <summary>
        /// These three overloads are aliases that forward unchanged to ResolveCell.
        /// </summary>
        internal Cell GetCell(int row, int column, bool lookupOnly)
        {
            return ResolveCell(row, column, lookupOnly);
        }

        internal Cell GetOrCreateCell(int row, int column, bool lookupOnly)
        {
            return ResolveCell(row, column, lookupOnly);
        }

        internal Cell GetRange(int row, int column, bool lookupOnly)
        {
            return ResolveCell(row, column, lookupOnly);
        }

        internal Cell GetCellAt(int offset)
        {
            return GetCellByOffset(offset);
        }

        /// <summary>
        /// GetWorksheet, GetInfo and GetOwner all return the same parent sheet.
        /// </summary>
        internal Sheet GetWorksheet()
        {
            return sheet;
        }

        internal Sheet GetInfo()
        {
            return sheet;
        }

        internal Sheet GetOwner()
        {
            return sheet;
        }

        internal Runtime2.Workbook2 GetWorkbook()
        {
            return sheet.Book();
        }

        /// <summary>
        /// GetRuns, GetRows, Rows and CellStore all return the same cellStore instance.
        /// </summary>
        internal RunCollection GetRuns()
        {
            return cellStore;
        }

        internal RunCollection GetRows()
        {
            return cellStore;
        }

        internal RunCollection Rows()
        {
            return cellStore;
        }

        internal pk.ColumnCollection GetColumns()
        {
            return Columns;
        }

        /// <summary>
        /// The height of the row in points (GetColumnWidth reads the row's stored height).
        /// </summary>
        internal double GetRowHeight(int row)
        {
            return GetColumnWidth(row);
        }

        /// <summary>
        /// Forwards the row index to GetColumnWidthInChars.
        /// </summary>
        internal int GetRowHeightPixels(int row)
        {
            return GetColumnWidthInChars(row);
        }

        internal RegionList MergedRegions()
        {
            return mergedRegions;
        }

        /// <summary>
        /// Merges the block of rowCount rows and columnCount columns at row and column.
        /// </summary>
        internal void Merge(int row, int column, int rowCount, int columnCount)
        {
            mergedRegions.InsertRegion(this, row, column, rowCount, columnCount);
        }

        /// <summary>
        /// The last row holding cells, or fallback when there is none.
        /// </summary>
        internal int GetLastRow(int fallback)
        {
            return GetLastRowIndexBefore(fallback);
        }

        /// <summary>
        /// Same call as GetLastRow.
        /// </summary>
        internal int LastRow(int fallback)
        {
            return GetLastRowIndexBefore(fallback);
        }

        /// <summary>
        /// The last column holding a value, or fallback when there is none.
        /// </summary>
        internal int LastColumn(int fallback)
        {
            int column = cellStore.LastEntryIndex();
            return column < 0 ? fallback : column;
        }

        internal int FirstRow()
        {
            return GetFirstUsedRow();
        }

        internal int FirstColumn()
        {
            return GetMinColumnIndex();
        }

        /// <summary>
        /// The last row holding a value, or -1.
        /// </summary>
        internal int GetLastUsedRow()
        {
            return cellStore.LastUsedRow();
        }

        internal int LastRowIndex()
        {
            return GetLastRowIndex();
        }

        /// <summary>
        /// Goes through RowHeight(points), so the 0–409.5 check, the update of the row runs and bit
        /// 0 all apply.
        /// </summary>
        internal void SetStandardHeight(double points)
        {
            RowHeight(points);
        }

        /// <summary>
        /// The default row height in twentieths of a point.
        /// </summary>
        internal ushort RowHeightTwips
        {
            get { return (ushort)DefaultRowHeight; }
            // Unlike RowHeight(points), the setter only stores the value. It neither updates the
            // row runs nor sets bit 0 of the flags.
            set { DefaultRowHeight = value; }
        }

        /// <summary>
        /// The default row height was never set (bit 0 of the flags marks a set height).
        /// </summary>
        internal bool IsDefaultRowHeightUnset()
        {
            return (SheetFlags & 1) == 0;
        }

        /// <summary>
        /// Rows are hidden unless set otherwise (bit 1 of the flags).
        /// </summary>
        internal bool AreRowsHiddenByDefault()
        {
            return (SheetFlags & 2) != 0;
        }

        /// <summary>
        /// Sets whether the default row height was never set (clears bit 0 of the flags) or was
        /// (sets it).
        /// </summary>
        internal void SetDefaultRowHeightUnset(bool notSet)
        {
            if (notSet)
            {
                SheetFlags &= 254;
            }
            else
            {
                SheetFlags |= 1;
            }
        }

        /// <summary>
        /// 253 has every bit set except bit 1, so the AND clears only the hidden-by-default bit.
        /// </summary>
        internal void SetRowsHiddenByDefault(bool hidden)
        {
            if (hidden)
            {
                SheetFlags |= 2;
            }
            else
            {
                SheetFlags &= 253;
            }
        }

        /// <summary>
        /// The four outline-level accessors store and return the byte as given.
        /// </summary>
        internal byte GetMaxColumnOutlineLevel()
        {
            return MaxColumnOutlineLevel;
        }

        internal void SetMaxColumnOutlineLevel(byte value)
        {
            MaxColumnOutlineLevel = value;
        }

        internal byte GetMaxRowOutlineLevel()
        {
            return MaxRowOutlineLevel;
        }

        internal void SetMaxRowOutlineLevel(byte value)
        {
            MaxRowOutlineLevel = value;
        }

        /// <summary>
        /// Sets the default column width, in characters of the default font.
        /// </summary>
        internal void SetDefaultColumnWidth(double width)
        {
            GetCellStore().SetStandardWidth(width);
        }

        /// <summary>
        /// The position comes from the parent sheet's Position.
        /// </summary>
        internal int GetSheetIndex()
        {
            return sheet.Position();
        }

        /// <summary>
        /// Drops the cells once the sheet has been written.
        /// </summary>
        internal void Release()
        {
            ClearCache();
        }
    }
}
