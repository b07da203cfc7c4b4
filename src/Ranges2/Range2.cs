/*
 * Range2 pairs a worksheet (sheetData) with an inclusive rectangle of cell indices
 * (rangeInternal), and every operation works through those two: rectangle arithmetic, address
 * text, value and style writes, borders, moving, copying and pasting. Cells are reached in two
 * ways. Writers use sheetData.ResolveCell, whose result is used without a null check. Readers use
 * sheetData.FindCell or a row run's TryFindEvent, whose results are checked for null. MoveTo,
 * ShiftOnInsert, Translate, AssignFrom and PasteRange rewrite rangeInternal in place, so the same
 * object then refers to other cells. The style and border writers share one pattern: clone a
 * cell's style, change it, store it, and remember the new index under the cell's old style index,
 * so cells that started with equal styles share one new style.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using bqf = Geometry3;

namespace Ranges2
{
    /// <summary>
    /// Represents a rectangular block of cells on a worksheet.
    /// </summary>
    [ComVisible(true)]
    public class Range2
    {
        /// <summary>
        /// The worksheet whose cells this range addresses. It is assigned only in the constructor.
        /// Intersects, Intersection, Subtract, CopyFrom, PasteValues, PasteRangeCore and CopyFull
        /// compare it by reference to decide whether two ranges lie on the same sheet.
        /// </summary>
        private Spreadsheet5.Worksheet2 sheetData;
        /// <summary>
        /// Name of the range as last set. It stays null until Name, SetNameInternal, AssignFrom or
        /// CopyFull assigns it. MoveTo re-registers it through the Name setter when it is non-null,
        /// and ToString picks its format string by whether it is null.
        /// </summary>
        private string definedNameInternal;
        /// <summary>
        /// Inclusive bounds: a range built with row 3 and rowCount 2 holds RowStart 3 and RowEnd 4.
        /// The code writes fields of this unassigned field and of default(bqf.Extent) directly, so
        /// Extent behaves as a value type here. The local copies the methods take therefore do not
        /// follow later changes to this field.
        /// </summary>
        private bqf.Extent rangeInternal;

        /// <summary>
        /// Enumerates the cells of the range.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // The enumerator is handed the sheet and the bounds as they stand at the moment of
            // this call.
            return new Enumerators.ShapeEnumerator(sheetData, rangeInternal);
        }

        /// <summary>
        /// Returns true if both ranges lie on the same worksheet and overlap.
        /// </summary>
        public bool Intersects(Range2 other)
        {
            // Ranges on different worksheets never intersect, even when their bounds are equal.
            if (sheetData != other.sheetData) return false;
            // The overlap of two inclusive intervals runs from the larger start to the smaller
            // end, and it is empty when start passes end. For rows 2..5 and 4..9 that gives 4..5.
            // For rows 2..3 and 5..9, start is 5 and end is 3, so the method returns false.
            int start = rangeInternal.RowStart < other.rangeInternal.RowStart ? other.rangeInternal.RowStart : rangeInternal.RowStart;
            int end = rangeInternal.RowEnd > other.rangeInternal.RowEnd ? other.rangeInternal.RowEnd : rangeInternal.RowEnd;
            if (start > end) return false;
            // The column interval is tested the same way, reusing start and end; both tests must
            // pass for the two ranges to share a cell.
            start = rangeInternal.ColumnStart < other.rangeInternal.ColumnStart ? other.rangeInternal.ColumnStart : rangeInternal.ColumnStart;
            end = rangeInternal.ColumnEnd > other.rangeInternal.ColumnEnd ? other.rangeInternal.ColumnEnd : rangeInternal.ColumnEnd;
            if (start > end) return false;
            return true;
        }

        /// <summary>
        /// Returns the overlapping part of both ranges, or null if they do not overlap.
        /// </summary>
        public Range2 Intersection(Range2 other)
        {
            // Unlike Intersects, cross-sheet or disjoint input yields null rather than false, so
            // callers must check the result before using it.
            if (sheetData != other.sheetData) return null;
            int rowStart = rangeInternal.RowStart < other.rangeInternal.RowStart ? other.rangeInternal.RowStart : rangeInternal.RowStart;
            int rowEnd = rangeInternal.RowEnd > other.rangeInternal.RowEnd ? other.rangeInternal.RowEnd : rangeInternal.RowEnd;
            if (rowStart > rowEnd) return null;
            int columnStart = rangeInternal.ColumnStart < other.rangeInternal.ColumnStart ? other.rangeInternal.ColumnStart : rangeInternal.ColumnStart;
            int columnEnd = rangeInternal.ColumnEnd > other.rangeInternal.ColumnEnd ? other.rangeInternal.ColumnEnd : rangeInternal.ColumnEnd;
            if (columnStart > columnEnd) return null;
            // When the overlap equals this range's bounds, this very object is returned rather
            // than a new one. A caller that later moves or renames the result therefore also
            // changes this range.
            if (rowStart == rangeInternal.RowStart && columnStart == rangeInternal.ColumnStart &&
                rowEnd == rangeInternal.RowEnd && columnEnd == rangeInternal.ColumnEnd)
                return this;
            // Likewise, when other lies wholly inside this range, other itself is returned.
            if (rowStart == other.rangeInternal.RowStart && columnStart == other.rangeInternal.ColumnStart &&
                rowEnd == other.rangeInternal.RowEnd && columnEnd == other.rangeInternal.ColumnEnd)
                return other;
            // Only a partial overlap builds a new range. The counts are rebuilt from the inclusive
            // ends, so overlap rows 4..5 and columns 1..3 become new Range2(4, 1, 2, 3,
            // sheetData).
            return new Range2(rowStart, columnStart, rowEnd - rowStart + 1, columnEnd - columnStart + 1, sheetData);
        }

        /// <summary>
        /// Combines both ranges into a list of non-overlapping ranges.
        /// </summary>
        public ArrayList Subtract(Range2 other)
        {
            // The list covers exactly the cells of both ranges with pieces that do not overlap.
            // Depending on the case it holds one merged range, the two inputs themselves, or up to
            // three bands ordered by row. Inputs are added by reference, not copied.
            ArrayList result = new ArrayList();
            // Ranges on different sheets cannot be combined, so both come back unchanged as two
            // entries.
            if (sheetData != other.sheetData)
            {
                result.Add(this);
                result.Add(other);
                return result;
            }

            // Row overlap is computed as in Intersection. rowStart and rowEnd are reused further
            // down as the rows of the middle band.
            int rowStart = rangeInternal.RowStart < other.rangeInternal.RowStart ? other.rangeInternal.RowStart : rangeInternal.RowStart;
            int rowEnd = rangeInternal.RowEnd > other.rangeInternal.RowEnd ? other.rangeInternal.RowEnd : rangeInternal.RowEnd;
            if (rowStart > rowEnd)
            {
                // Disjoint rows still merge when they touch and share the same columns. Rows 0..2
                // and 3..5 give rowEnd 2 and rowStart 3, and the merged range spans rows 0..5. Any
                // other disjoint pair returns both inputs.
                if (rowEnd + 1 == rowStart && rangeInternal.ColumnStart == other.rangeInternal.ColumnStart && rangeInternal.ColumnEnd == other.rangeInternal.ColumnEnd)
                {
                    // mergedStart takes the smaller start and mergedEnd the larger end, the
                    // reverse of the overlap comparisons above.
                    int mergedStart = rangeInternal.RowStart > other.rangeInternal.RowStart ? other.rangeInternal.RowStart : rangeInternal.RowStart;
                    int mergedEnd = rangeInternal.RowEnd < other.rangeInternal.RowEnd ? other.rangeInternal.RowEnd : rangeInternal.RowEnd;
                    Range2 merged = new Range2(mergedStart, rangeInternal.ColumnStart, mergedEnd - mergedStart + 1,
                        rangeInternal.ColumnEnd - rangeInternal.ColumnStart + 1, sheetData);
                    result.Add(merged);
                    return result;
                }
                result.Add(this);
                result.Add(other);
                return result;
            }

            int columnStart = rangeInternal.ColumnStart < other.rangeInternal.ColumnStart ? other.rangeInternal.ColumnStart : rangeInternal.ColumnStart;
            int columnEnd = rangeInternal.ColumnEnd > other.rangeInternal.ColumnEnd ? other.rangeInternal.ColumnEnd : rangeInternal.ColumnEnd;
            if (columnStart > columnEnd)
            {
                // Columns get the same treatment: touching column spans over identical rows merge
                // into one range from the smaller column start to the larger column end.
                if (columnEnd + 1 == columnStart && rangeInternal.RowStart == other.rangeInternal.RowStart && rangeInternal.RowEnd == other.rangeInternal.RowEnd)
                {
                    int mergedStart = rangeInternal.ColumnStart > other.rangeInternal.ColumnStart ? other.rangeInternal.ColumnStart : rangeInternal.ColumnStart;
                    int mergedEnd = rangeInternal.ColumnEnd < other.rangeInternal.ColumnEnd ? other.rangeInternal.ColumnEnd : rangeInternal.ColumnEnd;
                    Range2 merged = new Range2(rangeInternal.RowStart, mergedStart, rangeInternal.RowEnd - rangeInternal.RowStart + 1,
                        mergedEnd - mergedStart + 1, sheetData);
                    result.Add(merged);
                    return result;
                }
                result.Add(this);
                result.Add(other);
                return result;
            }

            // From here on, the ranges share at least one cell. An overlap equal to this range
            // means this lies inside other, so other alone covers both.
            if (rowStart == rangeInternal.RowStart && rowEnd == rangeInternal.RowEnd &&
                columnStart == rangeInternal.ColumnStart && columnEnd == rangeInternal.ColumnEnd)
            {
                result.Add(other);
                return result;
            }
            // An overlap equal to other means other lies inside this range, so this alone is
            // returned.
            if (rowStart == other.rangeInternal.RowStart && rowEnd == other.rangeInternal.RowEnd &&
                columnStart == other.rangeInternal.ColumnStart && columnEnd == other.rangeInternal.ColumnEnd)
            {
                result.Add(this);
                return result;
            }

            // With identical rows and overlapping columns, the union is one rectangle from the
            // smaller column start to the larger column end. Identical columns are handled the
            // same way on rows in the next block.
            if (rangeInternal.RowStart == other.rangeInternal.RowStart && rangeInternal.RowEnd == other.rangeInternal.RowEnd)
            {
                int spanStart = rangeInternal.ColumnStart > other.rangeInternal.ColumnStart ? other.rangeInternal.ColumnStart : rangeInternal.ColumnStart;
                int spanEnd = rangeInternal.ColumnEnd < other.rangeInternal.ColumnEnd ? other.rangeInternal.ColumnEnd : rangeInternal.ColumnEnd;
                Range2 span = new Range2(rangeInternal.RowStart, spanStart, rangeInternal.RowEnd - rangeInternal.RowStart + 1,
                    spanEnd - spanStart + 1, sheetData);
                result.Add(span);
                return result;
            }

            if (rangeInternal.ColumnStart == other.rangeInternal.ColumnStart && rangeInternal.ColumnEnd == other.rangeInternal.ColumnEnd)
            {
                int spanStart = rangeInternal.RowStart > other.rangeInternal.RowStart ? other.rangeInternal.RowStart : rangeInternal.RowStart;
                int spanEnd = rangeInternal.RowEnd < other.rangeInternal.RowEnd ? other.rangeInternal.RowEnd : rangeInternal.RowEnd;
                Range2 span = new Range2(spanStart, rangeInternal.ColumnStart, spanEnd - spanStart + 1,
                    rangeInternal.ColumnEnd - rangeInternal.ColumnStart + 1, sheetData);
                result.Add(span);
                return result;
            }

            // In the general case the union is split into a band above the overlap rows, a band
            // across them and a band below them. first and second are copies of the two bounds,
            // swapped if needed so that first has the smaller or equal RowStart.
            bqf.Extent first = rangeInternal;
            bqf.Extent second = other.rangeInternal;
            bqf.Extent swap;
            if (first.RowStart > second.RowStart)
            {
                swap = first;
                first = second;
                second = swap;
            }

            Range2 before = null;
            // The top band exists only when the starts differ. It holds first's rows up to the row
            // before second starts, with first's columns.
            if (first.RowStart < second.RowStart)
            {
                before = new Range2(first.RowStart, first.ColumnStart, second.RowStart - first.RowStart,
                    first.ColumnEnd - first.ColumnStart + 1, sheetData);
                result.Add(before);
            }

            // On the overlap rows both ranges are present and their column spans overlap. Their
            // union there is therefore one span, from the smaller column start to the larger
            // column end.
            int outerColumnStart = rangeInternal.ColumnStart < other.rangeInternal.ColumnStart ? rangeInternal.ColumnStart : other.rangeInternal.ColumnStart;
            int outerColumnEnd = rangeInternal.ColumnEnd > other.rangeInternal.ColumnEnd ? rangeInternal.ColumnEnd : other.rangeInternal.ColumnEnd;

            Range2 middle;
            // If the top band already spans those outer columns, it is stretched down to rowEnd
            // instead of a second range being added. before is a Range2 already in the list, so
            // writing its RowEnd updates the listed entry.
            if (before != null && before.rangeInternal.ColumnStart == outerColumnStart && before.rangeInternal.ColumnEnd == outerColumnEnd)
            {
                before.rangeInternal.RowEnd = rowEnd;
                middle = before;
            }
            else
            {
                middle = new Range2(rowStart, outerColumnStart, rowEnd - rowStart + 1,
                    outerColumnEnd - outerColumnStart + 1, sheetData);
                result.Add(middle);
            }

            // The bottom band holds the rows of whichever range ends later, with that range's
            // columns, and starts just after the other range ends. When both end on the same row
            // there is no bottom band.
            if (first.RowEnd != second.RowEnd)
            {
                bqf.Extent rest = default(bqf.Extent);
                if (first.RowEnd > second.RowEnd)
                {
                    rest.RowStart = second.RowEnd + 1;
                    rest.RowEnd = first.RowEnd;
                    rest.ColumnStart = first.ColumnStart;
                    rest.ColumnEnd = first.ColumnEnd;
                }
                else
                {
                    rest.RowStart = first.RowEnd + 1;
                    rest.RowEnd = second.RowEnd;
                    rest.ColumnStart = second.ColumnStart;
                    rest.ColumnEnd = second.ColumnEnd;
                }
                // A bottom band with the middle band's columns is merged into it by stretching
                // middle's RowEnd. Worked case: this covers rows 0..4, columns 0..2, and other
                // covers rows 2..7, columns 1..5. The result is three entries: rows 0..1 columns
                // 0..2, rows 2..4 columns 0..5, and rows 5..7 columns 1..5.
                if (middle != null && middle.rangeInternal.ColumnStart == rest.ColumnStart && middle.rangeInternal.ColumnEnd == rest.ColumnEnd)
                    middle.rangeInternal.RowEnd = rest.RowEnd;
                else
                {
                    Range2 after = new Range2(rest.RowStart, rest.ColumnStart, rest.RowEnd - rest.RowStart + 1,
                        rest.ColumnEnd - rest.ColumnStart + 1, sheetData);
                    result.Add(after);
                }
            }
            return result;
        }

        /// <summary>
        /// Hands out a copy of the bounds, so assigning to the fields of the returned value leaves
        /// the range unchanged.
        /// </summary>
        internal bqf.Extent Bounds { get { return rangeInternal; } }

        /// <summary>
        /// Builds a range from a top-left index and two counts. A zero count in either direction
        /// throws FormulaException with InvalidArgument. Each end index is start plus count minus
        /// one, so row 5 with rowCount 3 ends at row 7.
        /// </summary>
        internal Range2(int row, int column, int rowCount, int columnCount, Spreadsheet5.Worksheet2 worksheet)
        {
            if (rowCount == 0 || columnCount == 0)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(94822));
            sheetData = worksheet;
            int endRow = row + rowCount - 1;
            // The end column passes through a ushort cast before it is stored, so in the default
            // unchecked context only the low 16 bits of the sum survive. Column 10 with
            // columnCount 5 ends at 14.
            ushort endColumn = (ushort)(column + columnCount - 1);
            rangeInternal.RowStart = row;
            rangeInternal.ColumnStart = column;
            rangeInternal.RowEnd = endRow;
            rangeInternal.ColumnEnd = endColumn;
        }

        /// <summary>
        /// Delegates the whole shift to RangeOperations.ShiftColumns with row and count as given,
        /// and keeps the bounds it returns. The clipped flag it fills in is discarded.
        /// </summary>
        internal void Translate(int row, int count)
        {
            bool clipped = false;
            rangeInternal = SheetRanges.RangeOperations.ShiftColumns(rangeInternal, row, count, ref clipped);
        }

        /// <summary>
        /// Adjusts the bounds after count rows are added at row, with a negative count removing
        /// rows. A range starting at or after row moves as a whole, a range starting above row but
        /// reaching it changes only its end, and a range ending above row stays as it is. For
        /// example, rows 10..20 with row 15 and count 3 become 10..23; with row 5 they become
        /// 13..23.
        /// </summary>
        internal void ShiftOnInsert(int row, int count)
        {
            if (rangeInternal.RowStart >= row)
            {
                // The new start is clamped into 0..1048575, while the end is clamped only at the
                // upper limit of 1048575.
                int newStart = rangeInternal.RowStart + count;
                if (newStart < 0)
                    rangeInternal.RowStart = 0;
                else if (newStart > 1048575)
                    rangeInternal.RowStart = 1048575;
                else
                    rangeInternal.RowStart = newStart;

                int newEnd = rangeInternal.RowEnd + count;
                if (newEnd > 1048575)
                {
                    rangeInternal.RowEnd = 1048575;
                    return;
                }
                rangeInternal.RowEnd = newEnd;
                return;
            }
            // For a range that straddles row, a negative new end leaves the bounds unchanged.
            // Otherwise the end moves by count and is clamped at 1048575.
            if (rangeInternal.RowEnd >= row)
            {
                int newEnd = rangeInternal.RowEnd + count;
                if (newEnd < 0)
                    return;
                if (newEnd > 1048575)
                {
                    rangeInternal.RowEnd = 1048575;
                    return;
                }
                rangeInternal.RowEnd = newEnd;
            }
        }

        /// <summary>
        /// Width counts rows (RowEnd minus RowStart plus one) and Height counts columns. MoveTo,
        /// the indexer, FindCell, the data-table methods, RowHeight and ColumnWidth all use them
        /// with exactly this meaning.
        /// </summary>
        public int Width { get { return rangeInternal.RowEnd - rangeInternal.RowStart + 1; } }

        public int Height { get { return rangeInternal.ColumnEnd - rangeInternal.ColumnStart + 1; } }

        /// <summary>
        /// Defined name of the range. Assigning a name registers it with the workbook.
        /// </summary>
        public string Name
        {
            get { return definedNameInternal; }
            set
            {
                // A null value fails at Trim with NullReferenceException before anything changes.
                // Surrounding white space is dropped and the rest is cut to 255 characters; the
                // shortened text is both stored and registered.
                string trimmed = value.Trim();
                if (trimmed.Length > 255) trimmed = trimmed.Substring(0, 255);
                definedNameInternal = trimmed;
                // GetOrAddIndex finds the named item or adds one, and the item then receives the
                // sheet's index and the bounds as they are now. After the bounds change, only
                // assigning the name again updates the item, which is why MoveTo does so.
                int index = sheetData.GetPageSetup().GetNamedItems().GetOrAddIndex(definedNameInternal);
                App.Records2.PokemonRecord item = sheetData.GetPageSetup().GetNamedItems().GetItemAt(index);
                item.SetDataFromSource(sheetData.Sheet().SheetIndex(), rangeInternal);
            }
        }

        /// <summary>
        /// Stores the name as given, without trimming, truncating or registering it in the
        /// workbook's named items.
        /// </summary>
        internal void SetNameInternal(string value)
        {
            definedNameInternal = value;
        }

        /// <summary>
        /// Returns the address of this range including the sheet name.
        /// </summary>
        public string QualifiedAddress
        {
            get
            {
                // Assembles the sheet name, the first cell and, for larger ranges, the last cell
                // from literal pieces supplied by FeatureFlags.atbh. A sheet name for which
                // HasSpecialReferenceChars is true is wrapped between two further pieces.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(Config2.FeatureFlags.atbh(94908));
                string sheetName = sheetData.Sheet().Name();
                if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(sheetName))
                    sheetName = Config2.FeatureFlags.atbh(94914) + sheetName + Config2.FeatureFlags.atbh(94920);
                sb.Append(sheetName);
                sb.Append(Config2.FeatureFlags.atbh(94926));
                sb.Append(Config2.FeatureFlags.atbh(94932));
                // Column indices become letters through ToColumnLetters. Rows are stored
                // zero-based, so row index 0 is written as 1.
                sb.Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(Bounds.ColumnStart));
                sb.Append(Config2.FeatureFlags.atbh(94938));
                sb.Append(Bounds.RowStart + 1);
                // A one-cell range ends after its first address. A range with more than one row or
                // column appends separator pieces and the last cell.
                if (Bounds.RowStart != Bounds.RowEnd || Bounds.ColumnStart != Bounds.ColumnEnd)
                {
                    sb.Append(Config2.FeatureFlags.atbh(94944));
                    sb.Append(Config2.FeatureFlags.atbh(94950));
                    sb.Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(Bounds.ColumnEnd));
                    sb.Append(Config2.FeatureFlags.atbh(94956));
                    sb.Append(Bounds.RowEnd + 1);
                }
                return sb.ToString();
            }
        }

        internal string Address
        {
            get
            {
                // Address carries no sheet name. A single cell yields one FormatCellAddress
                // result, and any larger range joins the first and last cells with a separator
                // piece from FeatureFlags.atbh.
                if (Bounds.RowStart == Bounds.RowEnd && Bounds.ColumnStart == Bounds.ColumnEnd)
                    return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(Bounds.RowStart, Bounds.ColumnStart);
                return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(Bounds.RowStart, Bounds.ColumnStart) + Config2.FeatureFlags.atbh(94962) +
                       App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(Bounds.RowEnd, Bounds.ColumnEnd);
            }
        }

        /// <summary>
        /// Column returns the first row index and Row returns the first column index. Wherever this
        /// class passes all four of them to the worksheet, the order is Column, Row, Width, Height.
        /// </summary>
        public int Column { get { return rangeInternal.RowStart; } }

        public int Row { get { return rangeInternal.ColumnStart; } }

        /// <summary>
        /// Both AutoFit methods hand over the first row, first column, row count and column count.
        /// The work itself is done by ApplyStyle and by ApplyStyleRange respectively.
        /// </summary>
        public void AutoFitColumns()
        {
            sheetData.ApplyStyle(Column, Row, Width, Height);
        }

        public void AutoFitRows()
        {
            sheetData.ApplyStyleRange(Column, Row, Width, Height);
        }

        public void SetFont(string value, bool firstOption, bool secondOption)
        {
            // The bounds are copied once, so the loops cover the range exactly as it is when the
            // call starts.
            bqf.Extent bounds = rangeInternal;
            for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
            {
                for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                {
                    Evaluation2.Cell cell = sheetData.ResolveCell(r, c, false);
                    // Each cell is fetched through ResolveCell and given SetFormula with the value and
                    // both options.
                    cell.SetFormula(value, firstOption, secondOption);
                }
            }
        }

        /// <summary>
        /// Value of a single cell, or the values of all cells of the range.
        /// </summary>
        public object Value
        {
            get
            {
                // A one-cell range returns that cell's GetValueForFormat result, or null when
                // FindCell finds no cell there. A larger range returns whatever GetValues produces
                // for the first row, first column and the two counts.
                if (Bounds.RowStart == Bounds.RowEnd && Bounds.ColumnStart == Bounds.ColumnEnd)
                {
                    Evaluation2.Cell cell = sheetData.FindCell(Bounds.RowStart, Bounds.ColumnStart);
                    if (cell == null) return null;
                    return cell.GetValueForFormat();
                }
                return sheetData.GetValues(Bounds.RowStart, Bounds.ColumnStart, Bounds.RowEnd - Bounds.RowStart + 1, Bounds.ColumnEnd - Bounds.ColumnStart + 1);
            }
            set
            {
                bqf.Extent bounds = rangeInternal;
                // An array is written starting at the range's top-left cell. The array's own size
                // decides how many cells are written, so a larger array reaches beyond the bounds
                // and a smaller one leaves the remaining cells untouched. An empty array changes
                // nothing.
                if (value != null && value is Array)
                {
                    Array values = (Array)value;
                    if (values.Length == 0) return;
                    int rank = 1;
                    rank = values.Rank;
                    switch (rank)
                    {
                        case 1:
                            // A one-dimensional array whose first element is itself an array is
                            // treated as jagged rows. The first row's length sets the column count
                            // for all rows, so each later element must be an array at least that
                            // long, or the cast or GetValue throws.
                            object first = values.GetValue(0);
                            if (first is Array)
                            {
                                int columns = ((Array)first).Length;
                                for (int i = 0; i < values.Length; i++)
                                {
                                    Array rowValues = (Array)values.GetValue(i);
                                    for (int j = 0; j < columns; j++)
                                    {
                                        Evaluation2.Cell cell = sheetData.ResolveCell(i + bounds.RowStart, j + bounds.ColumnStart, false);
                                        cell.SetValue(rowValues.GetValue(j));
                                    }
                                }
                                return;
                            }
                            // A flat one-dimensional array fills a single row to the right. Three
                            // values on a range starting at row 1, column 1 go to (1,1), (1,2) and
                            // (1,3).
                            for (int i = 0; i < values.Length; i++)
                            {
                                Evaluation2.Cell cell = sheetData.ResolveCell(bounds.RowStart, i + bounds.ColumnStart, false);
                                cell.SetValue(values.GetValue(i));
                            }
                            return;
                        case 2:
                            // A two-dimensional array maps element (i, j) to row RowStart + i and
                            // column ColumnStart + j. Arrays of rank three or more fall to the
                            // default case and change nothing.
                            int rowCount = values.GetLength(0);
                            int columnCount = values.GetLength(1);
                            for (int i = 0; i < rowCount; i++)
                            {
                                for (int j = 0; j < columnCount; j++)
                                {
                                    Evaluation2.Cell cell = sheetData.ResolveCell(i + bounds.RowStart, j + bounds.ColumnStart, false);
                                    cell.SetValue(values.GetValue(i, j));
                                }
                            }
                            return;
                        default:
                            return;
                    }
                }

                // Any value that is not an array, null included, is written into every cell of the
                // range.
                for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
                {
                    for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                    {
                        Evaluation2.Cell cell = sheetData.ResolveCell(r, c, false);
                        cell.SetValue(value);
                    }
                }
            }
        }

        public void ApplyStyle(Formatting3.CellStyle style, Features.FeatureFlags flags)
        {
            // A style without an owner sheet is attached to the sheet's workbook before any index
            // is taken from it.
            if (style != null && style.OwnerSheet() == null) style.SetOwnerSheet(sheetData.GetPageSetup());
            bqf.Extent bounds = rangeInternal;
            CellRuns.RunCollection runs = sheetData.CellStore();
            runs.ResetCursor();

            // With option 01 set, the style is added to the book once and that single index is
            // written to every cell, replacing each cell's style outright. A null style writes -1
            // instead.
            if (flags.GetOption01())
            {
                int index = -1;
                if (style != null) index = Worksheet.Book().AddStyle(style);
                for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
                {
                    App.Sequencing.EventList run = runs.FindOrInsertRun(r, false, true);
                    for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                    {
                        Evaluation2.Cell cell = run.FindEvent(c);
                        cell.SetStoredStyleIndex(index);
                    }
                }
                return;
            }

            // Otherwise CopyCellFormatting merges the given style into a clone of each cell's
            // current style under the flags. styleCache maps a cell's old style index to the index
            // stored for it, so 100 cells sharing two distinct styles cause only two clones and
            // two SetStyleIndex calls. The other 98 cells receive a cached index.
            Hashtable styleCache = new Hashtable();
            int key = 0;
            for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
            {
                App.Sequencing.EventList run = runs.FindOrInsertRun(r, false, true);
                for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                {
                    Evaluation2.Cell cell = run.FindEvent(c);
                    key = cell.ComputeStyleIndex();
                    if (styleCache[key] != null)
                        cell.SetStoredStyleIndex((int)styleCache[key]);
                    else
                    {
                        Formatting3.CellStyle cellStyle = cell.CloneStyle();
                        App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, cellStyle, flags);
                        cell.SetStyleIndex(cellStyle);
                        styleCache.Add(key, cell.GetStoredStyleIndex());
                    }
                }
            }
        }

        /// <summary>
        /// A null style writes -1 to every cell. Otherwise the style is added to the workbook and
        /// its returned index is written, so each cell's style is replaced rather than merged.
        /// </summary>
        public void SetStyle(Formatting3.CellStyle style)
        {
            int index = -1;
            if (style != null) index = sheetData.GetPageSetup().AddStyle(style);
            SetStyleIndex(index);
        }

        /// <summary>
        /// Writes one stored style index into every cell of the range through ResolveCell, with no
        /// cloning, merging or caching.
        /// </summary>
        internal void SetStyleIndex(int index)
        {
            bqf.Extent bounds = rangeInternal;
            for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
            {
                for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                {
                    Evaluation2.Cell cell = sheetData.ResolveCell(r, c, false);
                    cell.SetStoredStyleIndex(index);
                }
            }
        }

        /// <summary>
        /// Draws an outline border around the range.
        /// </summary>
        public void SetBorders(ajs.BorderLineStyle lineStyle, System.Drawing.Color color)
        {
            // The outline is drawn cell by cell, and the shape decides which edges each cell gets.
            // A single cell gets all four. In a single row the end cells add Left or Right to Top
            // and Bottom. In a single column the end cells add Top or Bottom to Left and Right.
            // Otherwise the four sides are drawn in turn with the corners set separately. Cells
            // inside the outline are not touched.
            Formatting3.CellStyle style = null;
            Evaluation2.Cell cell = null;
            int row = rangeInternal.RowStart;
            int column = rangeInternal.ColumnStart;

            if (rangeInternal.RowStart == rangeInternal.RowEnd)
            {
                if (rangeInternal.ColumnStart == rangeInternal.ColumnEnd)
                {
                    cell = sheetData.ResolveCell(row, rangeInternal.ColumnStart, false);
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                    style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                    style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                    style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                    cell.SetStyleIndex(style);
                    return;
                }

                cell = sheetData.ResolveCell(row, rangeInternal.ColumnStart, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                cell.SetStyleIndex(style);

                // Between the two ends only Top and Bottom are added. The cache is keyed by each
                // cell's previous style index, so cells that started alike share the style created
                // for the first of them. In a two-cell row this loop runs zero times.
                Hashtable rowCache = new Hashtable();
                for (column = rangeInternal.ColumnStart + 1; column < rangeInternal.ColumnEnd; column++)
                {
                    cell = sheetData.ResolveCell(row, column, false);
                    int key = cell.ComputeStyleIndex();
                    if (rowCache[key] != null)
                        cell.SetStoredStyleIndex((int)rowCache[key]);
                    else
                    {
                        style = cell.CloneStyle();
                        style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                        style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                        cell.SetStyleIndex(style);
                        rowCache.Add(key, cell.GetStoredStyleIndex());
                    }
                }

                // The last cell of the row is handled here, after the loop, which is why the loop
                // stops one short of ColumnEnd.
                cell = sheetData.ResolveCell(rangeInternal.RowStart, rangeInternal.ColumnEnd, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                cell.SetStyleIndex(style);
                return;
            }

            if (rangeInternal.ColumnStart == rangeInternal.ColumnEnd)
            {
                cell = sheetData.ResolveCell(row, column, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                cell.SetStyleIndex(style);

                Hashtable columnCache = new Hashtable();
                // The cache is local to this segment because each segment adds a different
                // combination of edges; reusing an index from another segment would give a cell
                // the wrong edges.
                for (row = rangeInternal.RowStart + 1; row < rangeInternal.RowEnd; row++)
                {
                    cell = sheetData.ResolveCell(row, column, false);
                    int key = cell.ComputeStyleIndex();
                    if (columnCache[key] != null)
                        cell.SetStoredStyleIndex((int)columnCache[key]);
                    else
                    {
                        style = cell.CloneStyle();
                        style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                        style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                        cell.SetStyleIndex(style);
                        columnCache.Add(key, cell.GetStoredStyleIndex());
                    }
                }

                // After the loop, row equals RowEnd, so this styles the bottom cell of the column.
                cell = sheetData.ResolveCell(row, column, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                cell.SetStyleIndex(style);
                return;
            }

            // top row
            Hashtable edgeCache = null;
            // The top-left corner gets Left and Top. Corners are drawn apart from the edge loops,
            // which skip the first and last cell of each side.
            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
            style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
            cell.SetStyleIndex(style);

            // Each side starts a fresh cache, so the top edge never reuses an index created
            // elsewhere for the same old style but with different edges.
            edgeCache = new Hashtable();
            column++;
            for (; column < rangeInternal.ColumnEnd; column++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            // After the loop, column equals ColumnEnd, so this cell is the top-right corner and
            // gets Right and Top.
            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
            style.SetBorderEdge(atl.BorderEdge.Top, lineStyle, color);
            cell.SetStyleIndex(style);

            // bottom row
            row = rangeInternal.RowEnd;
            column = rangeInternal.ColumnStart;

            // The bottom-left corner gets Left and Bottom. The bottom loop then runs from
            // ColumnStart + 1 to ColumnEnd − 1 and leaves column on the bottom-right corner.
            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
            style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
            cell.SetStyleIndex(style);

            edgeCache = new Hashtable();
            column++;
            for (; column < rangeInternal.ColumnEnd; column++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
            style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyle, color);
            cell.SetStyleIndex(style);

            // left column
            row = rangeInternal.RowStart + 1;
            // The side loops run from RowStart + 1 to RowEnd − 1, because the top and bottom rows,
            // corners included, are already done. In a two-row range these loops do nothing.
            column = rangeInternal.ColumnStart;
            edgeCache = new Hashtable();
            for (; row < rangeInternal.RowEnd; row++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Left, lineStyle, color);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            // right column
            row = rangeInternal.RowStart + 1;
            column = rangeInternal.ColumnEnd;
            edgeCache = new Hashtable();
            for (; row < rangeInternal.RowEnd; row++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Right, lineStyle, color);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }
        }

        /// <summary>
        /// Draws an outline border around the range with a style and color per side
        /// (index 0 top, 1 bottom, 2 left, 3 right).
        /// </summary>
        public void SetBordersPerSide(ajs.BorderLineStyle[] lineStyles, System.Drawing.Color[] colors)
        {
            // This follows the same traversal as SetBorders, but each side takes its own line
            // style and colour, so corners receive the two sides that meet there. Both arrays must
            // hold at least four elements, or the first short access throws
            // IndexOutOfRangeException.
            Formatting3.CellStyle style = null;
            Evaluation2.Cell cell = null;
            int row = rangeInternal.RowStart;
            int column = rangeInternal.ColumnStart;

            if (rangeInternal.RowStart == rangeInternal.RowEnd)
            {
                if (rangeInternal.ColumnStart == rangeInternal.ColumnEnd)
                {
                    cell = sheetData.ResolveCell(row, rangeInternal.ColumnStart, false);
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                    style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                    style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                    style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                    cell.SetStyleIndex(style);
                    return;
                }

                cell = sheetData.ResolveCell(row, rangeInternal.ColumnStart, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                cell.SetStyleIndex(style);

                // As in SetBorders, cells between the ends of a single row receive slots 0 and 1,
                // and cells with the same old style index share one new style.
                Hashtable rowCache = new Hashtable();
                for (column = rangeInternal.ColumnStart + 1; column < rangeInternal.ColumnEnd; column++)
                {
                    cell = sheetData.ResolveCell(row, column, false);
                    int key = cell.ComputeStyleIndex();
                    if (rowCache[key] != null)
                        cell.SetStoredStyleIndex((int)rowCache[key]);
                    else
                    {
                        style = cell.CloneStyle();
                        style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                        style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                        cell.SetStyleIndex(style);
                        rowCache.Add(key, cell.GetStoredStyleIndex());
                    }
                }

                cell = sheetData.ResolveCell(rangeInternal.RowStart, rangeInternal.ColumnEnd, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                cell.SetStyleIndex(style);
                return;
            }

            if (rangeInternal.ColumnStart == rangeInternal.ColumnEnd)
            {
                cell = sheetData.ResolveCell(row, column, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                cell.SetStyleIndex(style);

                Hashtable columnCache = new Hashtable();
                for (row = rangeInternal.RowStart + 1; row < rangeInternal.RowEnd; row++)
                {
                    cell = sheetData.ResolveCell(row, column, false);
                    int key = cell.ComputeStyleIndex();
                    if (columnCache[key] != null)
                        cell.SetStoredStyleIndex((int)columnCache[key]);
                    else
                    {
                        style = cell.CloneStyle();
                        style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                        style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                        cell.SetStyleIndex(style);
                        columnCache.Add(key, cell.GetStoredStyleIndex());
                    }
                }

                // After the loop, row is RowEnd, so the bottom cell of the column receives slots
                // 2, 3 and 1.
                cell = sheetData.ResolveCell(row, column, false);
                style = cell.CloneStyle();
                style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                cell.SetStyleIndex(style);
                return;
            }

            // top row
            Hashtable edgeCache = null;
            // The top-left corner takes slot 2 for Left and slot 0 for Top. Each of the four side
            // loops that follow keeps its own cache.
            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
            style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
            cell.SetStyleIndex(style);

            edgeCache = new Hashtable();
            column++;
            for (; column < rangeInternal.ColumnEnd; column++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
            style.SetBorderEdge(atl.BorderEdge.Top, lineStyles[0], colors[0]);
            cell.SetStyleIndex(style);

            // bottom row
            row = rangeInternal.RowEnd;
            column = rangeInternal.ColumnStart;

            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
            style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
            cell.SetStyleIndex(style);

            edgeCache = new Hashtable();
            column++;
            for (; column < rangeInternal.ColumnEnd; column++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            cell = sheetData.ResolveCell(row, column, false);
            style = cell.CloneStyle();
            style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
            style.SetBorderEdge(atl.BorderEdge.Bottom, lineStyles[1], colors[1]);
            cell.SetStyleIndex(style);

            // left column
            row = rangeInternal.RowStart + 1;
            column = rangeInternal.ColumnStart;
            edgeCache = new Hashtable();
            for (; row < rangeInternal.RowEnd; row++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Left, lineStyles[2], colors[2]);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }

            // right column
            row = rangeInternal.RowStart + 1;
            column = rangeInternal.ColumnEnd;
            edgeCache = new Hashtable();
            for (; row < rangeInternal.RowEnd; row++)
            {
                cell = sheetData.ResolveCell(row, column, false);
                int key = cell.ComputeStyleIndex();
                if (edgeCache[key] != null)
                    cell.SetStoredStyleIndex((int)edgeCache[key]);
                else
                {
                    style = cell.CloneStyle();
                    style.SetBorderEdge(atl.BorderEdge.Right, lineStyles[3], colors[3]);
                    cell.SetStyleIndex(style);
                    edgeCache.Add(key, cell.GetStoredStyleIndex());
                }
            }
        }

        /// <summary>
        /// Sets one outer border side of the range.
        /// </summary>
        public void SetBorder(atl.BorderEdge edge, ajs.BorderLineStyle lineStyle, System.Drawing.Color color)
        {
            // Draws one edge along the whole side, corners included, unlike the outline methods,
            // whose side loops stop short of the corners. An edge value outside the four cases
            // matches no branch and changes nothing.
            Formatting3.CellStyle style = null;
            bqf.Extent bounds = rangeInternal;
            // One cache serves the chosen side. Its key is a cell's old style index and its value
            // the index stored once the edge was set, so equal old styles get one new style.
            Hashtable styleCache = new Hashtable();
            Borders.BorderEdge border;

            switch (edge)
            {
                case atl.BorderEdge.Bottom:
                    for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                    {
                        // Bottom walks row RowEnd across all columns; Top uses row RowStart, Left
                        // uses column ColumnStart and Right uses column ColumnEnd.
                        Evaluation2.Cell cell = sheetData.ResolveCell(bounds.RowEnd, c, false);
                        int key = cell.ComputeStyleIndex();
                        if (styleCache[key] != null)
                            cell.SetStoredStyleIndex((int)styleCache[key]);
                        else
                        {
                            style = cell.CloneStyle();
                            border = style.Borders().GetSlot(atl.BorderEdge.Bottom);
                            border.LineStyle = lineStyle;
                            border.Color = color;
                            cell.SetStyleIndex(style);
                            styleCache.Add(key, cell.GetStoredStyleIndex());
                        }
                    }
                    break;
                case atl.BorderEdge.Left:
                    for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
                    {
                        Evaluation2.Cell cell = sheetData.ResolveCell(r, bounds.ColumnStart, false);
                        int key = cell.ComputeStyleIndex();
                        if (styleCache[key] != null)
                            cell.SetStoredStyleIndex((int)styleCache[key]);
                        else
                        {
                            style = cell.CloneStyle();
                            border = style.Borders().GetSlot(atl.BorderEdge.Left);
                            border.LineStyle = lineStyle;
                            border.Color = color;
                            cell.SetStyleIndex(style);
                            styleCache.Add(key, cell.GetStoredStyleIndex());
                        }
                    }
                    break;
                case atl.BorderEdge.Right:
                    for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
                    {
                        Evaluation2.Cell cell = sheetData.ResolveCell(r, bounds.ColumnEnd, false);
                        int key = cell.ComputeStyleIndex();
                        if (styleCache[key] != null)
                            cell.SetStoredStyleIndex((int)styleCache[key]);
                        else
                        {
                            style = cell.CloneStyle();
                            border = style.Borders().GetSlot(atl.BorderEdge.Right);
                            border.LineStyle = lineStyle;
                            border.Color = color;
                            cell.SetStyleIndex(style);
                            styleCache.Add(key, cell.GetStoredStyleIndex());
                        }
                    }
                    break;
                case atl.BorderEdge.Top:
                    for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                    {
                        Evaluation2.Cell cell = sheetData.ResolveCell(bounds.RowStart, c, false);
                        int key = cell.ComputeStyleIndex();
                        if (styleCache[key] != null)
                            cell.SetStoredStyleIndex((int)styleCache[key]);
                        else
                        {
                            style = cell.CloneStyle();
                            border = style.Borders().GetSlot(atl.BorderEdge.Top);
                            border.LineStyle = lineStyle;
                            border.Color = color;
                            cell.SetStyleIndex(style);
                            styleCache.Add(key, cell.GetStoredStyleIndex());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The getter returns GetColumnRawWidth for Row, the first column index.
        /// </summary>
        public double RowHeight
        {
            get { return sheetData.GetColumnRawWidth(Row); }
            // For a range of fewer than 16384 columns, ApplyColumnScale is called for each column
            // index with the value. At 16384 or more, a single ApplyColumnWidth(value) call
            // replaces the loop.
            set
            {
                if (Height < 16384)
                {
                    bqf.Extent bounds = rangeInternal;
                    for (int c = bounds.ColumnStart; c <= bounds.ColumnEnd; c++)
                        sheetData.ApplyColumnScale(c, value);
                    return;
                }
                sheetData.ApplyColumnWidth(value);
            }
        }

        /// <summary>
        /// The getter reads GetColumnWidth at Column, the first row index.
        /// </summary>
        public double ColumnWidth
        {
            get { return sheetData.GetColumnWidth(Column); }
            set
            {
                // Values outside 0..409 throw ArgumentOutOfRangeException. Because the test is
                // negated, NaN fails it too and throws.
                if (!(value >= 0d && value <= 409d))
                    throw new ArgumentOutOfRangeException();
                // A range of 1048576 rows or more makes one sheetData.RowHeight(value) call.
                // Otherwise SetColumnWidth is called once for each row index of the range.
                if (Width >= 1048576)
                {
                    sheetData.RowHeight(value);
                    return;
                }
                bqf.Extent bounds = rangeInternal;
                for (int r = bounds.RowStart; r <= bounds.RowEnd; r++)
                    sheetData.SetColumnWidth(r, value);
            }
        }

        /// <summary>
        /// Copies bounds and name but not the worksheet, so this range keeps its own sheet and the
        /// name is not registered again.
        /// </summary>
        internal void AssignFrom(Range2 other)
        {
            rangeInternal = other.rangeInternal;
            definedNameInternal = other.definedNameInternal;
        }

        /// <summary>
        /// Moves the column information stored for index from to index to. When from has no entry,
        /// any entry at to is removed, so the destination ends up matching the empty source instead
        /// of keeping its old data.
        /// </summary>
        private void MoveColumnInfo(int from, int to)
        {
            int index = sheetData.GetCellStore().IndexOf(from);
            if (index != -1)
            {
                buu.CellFormatBuilder info = sheetData.GetCellStore().GetAt(index);
                sheetData.GetCellStore().RemoveAt(index);
                buu.CellFormatBuilder target = sheetData.GetCellStore().GetOrCreate(to);
                target.CopyFrom(info);
                return;
            }
            index = sheetData.GetCellStore().IndexOf(to);
            if (index != -1) sheetData.GetCellStore().RemoveAt(index);
        }

        /// <summary>
        /// This is the row counterpart of MoveColumnInfo. The run at from is removed and its
        /// contents are copied into the run found or inserted at to; when from has no run, the run
        /// at to is removed.
        /// </summary>
        private void MoveRowInfo(int from, int to)
        {
            int index = sheetData.CellStore().FindRunIndex(from);
            if (index != -1)
            {
                App.Sequencing.EventList run = sheetData.CellStore().RunAt(index);
                sheetData.CellStore().RemoveRunAt(index);
                App.Sequencing.EventList target = sheetData.CellStore().FindOrInsertRun(to, false, true);
                target.CopyFrom(run);
                return;
            }
            index = sheetData.CellStore().FindRunIndex(to);
            if (index != -1) sheetData.CellStore().RemoveRunAt(index);
        }

        /// <summary>
        /// Moves one cell, given by its offset inside the current bounds, to the same offset from
        /// (targetRow, targetColumn). The source entry is removed from the store before the target
        /// is obtained and filled.
        /// </summary>
        private void MoveCell(int rowOffset, int columnOffset, int targetRow, int targetColumn)
        {
            Evaluation2.Cell source = sheetData.FindCell(rangeInternal.RowStart + rowOffset, rangeInternal.ColumnStart + columnOffset);
            if (source != null)
            {
                // RefreshSharedFormula runs on the source before its contents are copied.
                source.RefreshSharedFormula();
                sheetData.CellStore().RemoveEntry(source.GetRow(), source.GetColumn());
                Evaluation2.Cell target = sheetData.ResolveCell(targetRow + rowOffset, (short)(targetColumn + columnOffset), false);
                target.CopyCellFrom(source);
                // For a formula, WriteSegmentE rewrites the copied formula bytes using the old
                // bounds and the new top-left, and the array is stored back with SetFormulaBytes.
                // A cell without a formula is finished after the copy.
                if (!target.IsFormula())
                    return;
                byte[] formula = target.GetFormulaBytes();
                Serialization2.PayloadCodec.WriteSegmentE(rangeInternal, targetRow, targetColumn, sheetData.Sheet(), true, formula, -1, -1);
                target.SetFormulaBytes(formula);
                return;
            }
            // With no source cell, whatever is stored at the target position is removed, so an
            // empty source cell empties the destination as well.
            sheetData.CellStore().RemoveEntry(targetRow + rowOffset, targetColumn + columnOffset);
        }

        /// <summary>
        /// Moves the range, its cells, notes and references to a new position.
        /// </summary>
        public void MoveTo(int row, int column)
        {
            // Moving to the current top-left changes nothing, not even the modified flag. rows and
            // columns come from Width and Height before the bounds change and serve every later
            // step.
            if (row == rangeInternal.RowStart && column == rangeInternal.ColumnStart) return;
            sheetData.GetPageSetup().GetWorkbook().MarkModified();
            // target is used only for its end indices, which mark the new area in the formula pass
            // below.
            Range2 target = new Range2(row, column, Width, Height, sheetData);
            bool overlapping = false;
            int rows = Width;
            int columns = Height;

            // A range 65536 rows tall also moves its column information. When moving right,
            // columns are visited from last to first: for columns 2..4 moved to 3, the order is
            // 4→5, 3→4, 2→3, so no column's information is overwritten before it has moved. When
            // moving left they are visited from first to last.
            if (Width == 65536)
            {
                if (rangeInternal.ColumnStart < column)
                {
                    for (int i = columns - 1; i >= 0; i--)
                        MoveColumnInfo(rangeInternal.ColumnStart + i, column + i);
                }
                else
                {
                    for (int i = 0; i < columns; i++)
                        MoveColumnInfo(rangeInternal.ColumnStart + i, column + i);
                }
            }

            // Likewise, a range 256 columns wide moves its row information, with the same
            // direction rule applied to rows.
            if (Height == 256)
            {
                if (rangeInternal.RowStart < row)
                {
                    for (int i = rows - 1; i >= 0; i--)
                        MoveRowInfo(rangeInternal.RowStart + i, row + i);
                }
                else
                {
                    for (int i = 0; i < rows; i++)
                        MoveRowInfo(rangeInternal.RowStart + i, row + i);
                }
            }

            // The move counts as overlapping when the new top-left lies inside the current range
            // and is below or to the right of the old one. Cells are then moved starting from the
            // last cell, so each source is read before an earlier move writes over it. All other
            // moves use the forward order.
            if (row > rangeInternal.RowStart && row <= rangeInternal.RowEnd && column >= rangeInternal.ColumnStart && column <= rangeInternal.ColumnEnd ||
                row >= rangeInternal.RowStart && row <= rangeInternal.RowEnd && column > rangeInternal.ColumnStart && column <= rangeInternal.ColumnEnd)
            {
                overlapping = true;
                for (int r = rows - 1; r >= 0; r--)
                {
                    for (int c = columns - 1; c >= 0; c--)
                        MoveCell(r, c, row, column);
                }
            }

            if (!overlapping)
            {
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                        MoveCell(r, c, row, column);
                }
            }

            // Each formula cell on the sheet outside the new area has its references rewritten
            // against the old bounds and the new position; cells inside the new area were already
            // rewritten in MoveCell. Shared formulas are updated first, and array formula cells
            // are left out of the rewrite.
            for (int i = 0; i < sheetData.CellStore().Count; i++)
            {
                App.Sequencing.EventList run = sheetData.CellStore().RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.IsFormula() &&
                        (cell.GetRow() < row || cell.GetRow() > target.rangeInternal.RowEnd || cell.GetColumn() < column || cell.GetColumn() > target.rangeInternal.ColumnEnd))
                    {
                        if (cell.HasSharedFormula()) cell.UpdateSharedFormula();
                        if (!cell.IsArrayFormulaCell())
                        {
                            byte[] formula = cell.GetFormulaBytes();
                            Serialization2.PayloadCodec.WriteSegmentE(rangeInternal, row, column, sheetData.Sheet(), true, formula, -1, -1);
                            cell.SetFormulaBytes(formula);
                        }
                    }
                }
            }

            // Each defined name in the workbook that has raw data gets the same WriteSegmentE
            // rewrite, done in place on the byte array, which is then stored back.
            Spreadsheet3.Sheet sheet = sheetData.Sheet();
            Sheets.Names.NamedItemCollection names = sheet.Book().GetNamedItems();
            for (int i = 0; i < names.Count; i++)
            {
                App.Records2.PokemonRecord item = names.GetItemAt(i);
                byte[] data = item.GetRawData();
                if (data != null)
                {
                    Serialization2.PayloadCodec.WriteSegmentE(rangeInternal, row, column, sheetData.Sheet(), true, data, -1, -1);
                    item.SetRawData(data);
                }
            }

            // Notes anchored inside the old bounds move by the same offset, and their shapes keep
            // their offset from the note cell. Example: a note at (5,2) in a range starting at
            // (4,1), moved to (10,3), lands at (11,4). A shape that started at row 4, column 3
            // then starts at row 10, column 5. Bounds still holds the old rectangle at this point.
            for (int i = 0; i < sheet.Drawings().Count; i++)
            {
                Excel.Comments.Model.Note note = sheet.Drawings().Item(i);
                if (note.Row() >= Bounds.RowStart && note.Row() <= Bounds.RowEnd && note.Column() >= Bounds.ColumnStart && note.Column() <= Bounds.ColumnEnd)
                {
                    int rowOffset = note.Row() - Bounds.RowStart;
                    int columnOffset = note.Column() - Bounds.ColumnStart;
                    int oldRow = note.Row();
                    int oldColumn = note.Column();
                    note.SetRow(row + rowOffset);
                    note.SetColumn(column + columnOffset);
                    rowOffset = note.Shape().GetFromRow() - oldRow;
                    columnOffset = note.Shape().GetFromColumn() - oldColumn;
                    note.Shape().SetTopRow(note.Row() + rowOffset);
                    note.Shape().SetLeftColumn(note.Column() + columnOffset);
                }
            }

            // Merged regions are shifted using the old bounds. Only after this are the bounds
            // replaced, because every step above relies on the old rectangle.
            sheetData.GetMergedRegions().OffsetRegions(rangeInternal, rows, columns, row, column);
            rangeInternal = default(bqf.Extent);
            rangeInternal.RowStart = row;
            rangeInternal.ColumnStart = column;
            rangeInternal.RowEnd = row + rows - 1;
            rangeInternal.ColumnEnd = column + columns - 1;
            // Assigning the name again makes the named item record the new bounds; an unnamed
            // range skips this step.
            if (definedNameInternal != null) Name = definedNameInternal;
        }

        /// <summary>
        /// Copies the values of the source range into this range.
        /// </summary>
        public void CopyFrom(Range2 source)
        {
            // Copies cell values only, clipped to the smaller size in each direction: a 5-row by
            // 3-column source pasted into a 2-row by 10-column target copies 2 rows by 3 columns.
            // The workbook is marked modified first, and page-break ranges are pasted when the
            // source sheet has any.
            Worksheet.BookName().MarkModified();
            if (source.sheetData.Sheet().PageBreakSource().Count != 0)
                sheetData.Sheet().PageBreakSource().PasteRanges(source.sheetData.Sheet().PageBreakSource(), source.Bounds, Bounds);

            // from and to are copies of the bounds taken at the start, so the loops do not follow
            // later changes to either range.
            bqf.Extent from = source.rangeInternal;
            bqf.Extent to = rangeInternal;
            int rows = from.RowEnd - from.RowStart + 1;
            int columns = from.ColumnEnd - from.ColumnStart + 1;
            int targetRows = to.RowEnd - to.RowStart + 1;
            int targetColumns = to.ColumnEnd - to.ColumnStart + 1;
            if (rows > targetRows) rows = targetRows;
            if (columns > targetColumns) columns = targetColumns;

            bool overlapping = false;
            // On one sheet, a target starting at or below the source's first row and inside its span is
            // filled from the last cell back. This way source cells are read before they are
            // overwritten.
            if (source.sheetData == sheetData && to.RowStart >= from.RowStart && to.RowStart <= from.RowStart + rows &&
                to.ColumnStart >= from.ColumnStart && to.ColumnStart <= from.ColumnStart + columns)
            {
                // The overlap test accepts a target start as far as one past the clipped span
                // (start plus rows, start plus columns), so a target that begins right after the
                // source also takes this reverse order.
                overlapping = true;
                for (int r = rows - 1; r >= 0; r--)
                {
                    for (int c = columns - 1; c >= 0; c--)
                    {
                        Evaluation2.Cell sourceCell = source.sheetData.FindCell(from.RowStart + r, from.ColumnStart + c);
                        // A missing source cell clears the content of an existing target cell and
                        // does not create one. A present source is copied with CopyValueFrom into
                        // the cell that ResolveCell returns.
                        if (sourceCell == null)
                        {
                            Evaluation2.Cell targetCell = sheetData.FindCell(to.RowStart + r, to.ColumnStart + c);
                            if (targetCell != null) targetCell.ClearContent();
                        }
                        else
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).CopyValueFrom(sourceCell);
                    }
                }
            }

            if (!overlapping)
            {
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        Evaluation2.Cell sourceCell = source.sheetData.FindCell(from.RowStart + r, from.ColumnStart + c);
                        if (sourceCell == null)
                        {
                            Evaluation2.Cell targetCell = sheetData.FindCell(to.RowStart + r, to.ColumnStart + c);
                            if (targetCell != null) targetCell.ClearContent();
                        }
                        else
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).CopyValueFrom(sourceCell);
                    }
                }
                // On the forward path, RefreshDependents is then called with the target bounds.
                RefreshDependents(to);
            }
        }

        /// <summary>
        /// Pastes the displayed values of the source range into this range.
        /// </summary>
        public void PasteValues(Range2 source)
        {
            // Uses the same clipping and overlap rules as CopyFrom, but text cells pass
            // GetFormattedText to SetText and other cells pass GetDisplayValue to SetValue. Unlike
            // CopyFrom, it neither marks the workbook modified nor pastes page-break ranges.
            bqf.Extent from = source.rangeInternal;
            bqf.Extent to = rangeInternal;
            int rows = from.RowEnd - from.RowStart + 1;
            int columns = from.ColumnEnd - from.ColumnStart + 1;
            int targetRows = to.RowEnd - to.RowStart + 1;
            int targetColumns = to.ColumnEnd - to.ColumnStart + 1;
            if (rows > targetRows) rows = targetRows;
            if (columns > targetColumns) columns = targetColumns;

            bool overlapping = false;
            // The choice of reverse order uses the same test as in CopyFrom.
            if (source.sheetData == sheetData && to.RowStart >= from.RowStart && to.RowStart <= from.RowStart + rows &&
                to.ColumnStart >= from.ColumnStart && to.ColumnStart <= from.ColumnStart + columns)
            {
                overlapping = true;
                for (int r = rows - 1; r >= 0; r--)
                {
                    for (int c = columns - 1; c >= 0; c--)
                    {
                        Evaluation2.Cell sourceCell = source.sheetData.FindCell(from.RowStart + r, from.ColumnStart + c);
                        if (sourceCell == null)
                        {
                            Evaluation2.Cell targetCell = sheetData.FindCell(to.RowStart + r, to.ColumnStart + c);
                            if (targetCell != null) targetCell.ClearContent();
                        }
                        else if (sourceCell.GetValueKind() == Cells4.CellKind.Text)
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).SetText(sourceCell.GetFormattedText());
                        else
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).SetValue(sourceCell.GetDisplayValue());
                    }
                }
            }

            if (!overlapping)
            {
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        Evaluation2.Cell sourceCell = source.sheetData.FindCell(from.RowStart + r, from.ColumnStart + c);
                        if (sourceCell == null)
                        {
                            Evaluation2.Cell targetCell = sheetData.FindCell(to.RowStart + r, to.ColumnStart + c);
                            if (targetCell != null) targetCell.ClearContent();
                        }
                        else if (sourceCell.GetValueKind() == Cells4.CellKind.Text)
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).SetText(sourceCell.GetFormattedText());
                        else
                            sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false).SetValue(sourceCell.GetDisplayValue());
                    }
                }
                RefreshDependents(to);
            }
        }

        /// <summary>
        /// Called with the target bounds after the forward copies in CopyFrom, PasteValues and
        /// CopyFull. Each qualifying outline entry refreshes itself through UpdateColumnNames.
        /// </summary>
        internal void RefreshDependents(bqf.Extent area)
        {
            foreach (Owners.ActionKey key in Worksheet.EnsureOutline())
            {
                // An entry is refreshed when HasHeaderRow() holds, its FirstRow() row lies in the area, and its
                // FirstColumn()..LastColumn() column span overlaps the area's columns.
                if (key.HasHeaderRow() && key.FirstRow() >= area.RowStart && key.FirstRow() <= area.RowEnd && key.FirstColumn() <= area.ColumnEnd && key.LastColumn() >= area.ColumnStart)
                    key.UpdateColumnNames();
            }
        }

        /// <summary>
        /// Pastes the formatting of the source range into this range.
        /// </summary>
        public void PasteFrom(Range2 source)
        {
            // Copies formatting, not values: column or row information for sources 65536 rows tall
            // or 256 columns wide, the style of each cell, merged areas and charts. Sizes are
            // clipped as in CopyFrom.
            Display2.DisplayState state = new Display2.DisplayState(false, bms.Palette2.Default);
            bqf.Extent from = source.rangeInternal;
            bqf.Extent to = rangeInternal;
            int rows = from.RowEnd - from.RowStart + 1;
            int columns = from.ColumnEnd - from.ColumnStart + 1;
            int targetRows = to.RowEnd - to.RowStart + 1;
            int targetColumns = to.ColumnEnd - to.ColumnStart + 1;
            if (rows > targetRows) rows = targetRows;
            if (columns > targetColumns) columns = targetColumns;

            // When the clipped height is 65536 rows, the target columns' information is cleared
            // first. Each source column's entry is then copied to the target column at the same
            // offset, found as info.Index() plus the column shift. This second loop covers the
            // full source width, not the clipped count.
            if (rows == 65536)
            {
                for (int c = to.ColumnStart; c < to.ColumnStart + columns; c++)
                {
                    int index = sheetData.GetCellStore().IndexOf(c);
                    if (index != -1) sheetData.GetCellStore().RemoveAt(index);
                }
                for (int c = from.ColumnStart; c <= from.ColumnEnd; c++)
                {
                    int index = source.sheetData.GetCellStore().IndexOf(c);
                    if (index != -1)
                    {
                        buu.CellFormatBuilder info = source.sheetData.GetCellStore().GetAt(index);
                        buu.CellFormatBuilder target = sheetData.GetCellStore().GetOrCreate(info.Index() + to.ColumnStart - from.ColumnStart);
                        target.CopyFrom(info);
                    }
                }
            }

            // The 256-column case does the same for row runs, placing each at run.trackIndex plus
            // the row shift.
            if (columns == 256)
            {
                for (int r = to.RowStart; r < to.RowStart + rows; r++)
                {
                    int index = sheetData.CellStore().FindRunIndex(r);
                    if (index != -1) sheetData.CellStore().RemoveRunAt(index);
                }
                for (int r = from.RowStart; r <= from.RowEnd; r++)
                {
                    int index = source.sheetData.CellStore().FindRunIndex(r);
                    if (index != -1)
                    {
                        App.Sequencing.EventList run = source.sheetData.CellStore().RunAt(index);
                        App.Sequencing.EventList target = sheetData.CellStore().FindOrInsertRun(run.trackIndex + to.RowStart - from.RowStart, false, true);
                        target.CopyFrom(run);
                    }
                }
            }

            // Styles are held by index in a workbook, so an index can be copied as it is only when
            // both sheets return the same object from GetPageSetup.
            bool sameBook = sheetData.GetPageSetup() == source.sheetData.GetPageSetup();
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    // The source index comes from GetAdjustedStyleIndex, so a cell on the source's
                    // top row may bring a top border taken from the row above it. The target index
                    // is read as stored.
                    int fromIndex = source.GetAdjustedStyleIndex(from.RowStart + r, from.ColumnStart + c);
                    int toIndex = sheetData.GetCellIndex(to.RowStart + r, to.ColumnStart + c);
                    // A cell is skipped when both indices match within one workbook. It is also
                    // skipped when both indices are -1 or 15.
                    if (fromIndex != toIndex || !sameBook)
                    {
                        // index 15 is the default style and is not part of the style list
                        if (fromIndex != -1 && fromIndex != 15 || toIndex != -1 && toIndex != 15)
                        {
                            Evaluation2.Cell cell = sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false);
                            // Across workbooks, a source style other than -1 or 15 is handed over
                            // as the style object from the source workbook. Otherwise the raw
                            // index is written, which is how a -1 or 15 source overwrites a target
                            // that had another index.
                            if (!sameBook && fromIndex != -1 && fromIndex != 15)
                            {
                                cell.SetStyleIndex(source.sheetData.GetPageSetup().GetStyle(fromIndex));
                                continue;
                            }
                            cell.SetStoredStyleIndex(fromIndex);
                        }
                    }
                }
            }

            // Merged areas are copied without transposing. Charts follow only when the source
            // sheet has any.
            CopyMergedAreas(source, false);
            if (source.sheetData.Sheet().EnsureCharts().Count != 0)
                sheetData.Sheet().EnsureCharts().CopyRegion(source.sheetData.Sheet().EnsureCharts(), source.rangeInternal, rangeInternal, state, false);
        }

        /// <summary>
        /// Returns a cell's stored style index, with one exception: a cell on this range's first
        /// row, other than sheet row 0, whose style has no top border while the cell above has a
        /// bottom border. That cell gets a copy of its style with the top edge taken from the
        /// bottom edge above, and the index AddOrMerge returns for it is the result.
        /// </summary>
        private int GetAdjustedStyleIndex(int row, int column)
        {
            Runtime2.Workbook2 workbook = sheetData.GetPageSetup();
            int index = sheetData.GetCellIndex(row, column);
            Formatting3.CellStyle style = workbook.GetDefaultStyle();
            Formatting3.CellStyle adjusted = null;
            // For -1 and 15 the border test runs on the workbook's default style object; any other
            // index looks up its own style.
            if (index != -1 && index != 15) style = workbook.Styles().GetStyle(index);

            // a top cell without a top border takes over the bottom border of the cell above
            if (row == rangeInternal.RowStart && row != 0 && style.Borders().GetSlot(atl.BorderEdge.Top).LineStyle == ajs.BorderLineStyle.None)
            {
                Evaluation2.Cell above = sheetData.FindCell(row - 1, column);
                if (above != null && above.HasStyle())
                {
                    Formatting3.CellStyle aboveStyle = above.CloneStyle();
                    if (aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).LineStyle != ajs.BorderLineStyle.None)
                    {
                        if (adjusted == null)
                        {
                            adjusted = new Formatting3.CellStyle(workbook);
                            adjusted.CopyFrom(style);
                        }
                        Borders.BorderEdge top = adjusted.Borders().GetSlot(atl.BorderEdge.Top);
                        top.LineStyle = aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).LineStyle;
                        top.borderModel.CopyFrom(aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).borderModel);
                    }
                }
            }

            if (adjusted != null) index = workbook.Styles().AddOrMerge(adjusted);
            return index;
        }

        /// <summary>
        /// First drops merged regions lying wholly inside the target, then re-creates each merged
        /// region lying wholly inside the source at the same offset in the target. Regions only
        /// partly inside either rectangle are left as they are.
        /// </summary>
        private void CopyMergedAreas(Range2 source, bool transpose)
        {
            bqf.Extent target = Bounds;
            bqf.Extent origin = source.Bounds;

            for (int i = 0; i < sheetData.GetMergedRegions().Count; i++)
            {
                bqf.Extent area = sheetData.GetMergedRegions().GetRegion(i);
                if (area.RowStart >= target.RowStart && area.RowEnd <= target.RowEnd && area.ColumnStart >= target.ColumnStart && area.ColumnEnd <= target.ColumnEnd)
                {
                    sheetData.GetMergedRegions().RemoveAt(i);
                    // i steps back after RemoveAt so the region that moved into slot i is also
                    // checked.
                    i--;
                }
            }

            // The source count is read once, so when source and target share a sheet, regions
            // added in this loop are not revisited.
            int count = source.sheetData.GetMergedRegions().Count;
            for (int i = 0; i < count; i++)
            {
                bqf.Extent area = source.sheetData.GetMergedRegions().GetRegion(i);
                if (area.RowStart >= origin.RowStart && area.RowEnd <= origin.RowEnd && area.ColumnStart >= origin.ColumnStart && area.ColumnEnd <= origin.ColumnEnd)
                {
                    int rowOffset = area.RowStart - origin.RowStart;
                    int columnOffset = area.ColumnStart - origin.ColumnStart;
                    int rows = area.RowEnd - area.RowStart + 1;
                    int columns = area.ColumnEnd - area.ColumnStart + 1;
                    // Transposing swaps both offsets and sizes. Take a region of rows 2..3 and
                    // columns 5..7 in a source starting at (1,4), pasted to a target starting at
                    // (10,0). Transposed, it becomes rows 11..13 and columns 1..2; untransposed,
                    // rows 11..12 and columns 1..3.
                    if (transpose)
                    {
                        bqf.Extent moved = default(bqf.Extent);
                        moved.RowStart = target.RowStart + columnOffset;
                        moved.RowEnd = moved.RowStart + columns - 1;
                        moved.ColumnStart = target.ColumnStart + rowOffset;
                        moved.ColumnEnd = moved.ColumnStart + rows - 1;
                        sheetData.GetMergedRegions().AddRegion(moved);
                    }
                    else
                    {
                        bqf.Extent moved = default(bqf.Extent);
                        moved.RowStart = target.RowStart + rowOffset;
                        moved.RowEnd = moved.RowStart + rows - 1;
                        moved.ColumnStart = target.ColumnStart + columnOffset;
                        moved.ColumnEnd = moved.ColumnStart + columns - 1;
                        sheetData.GetMergedRegions().AddRegion(moved);
                    }
                }
            }
        }

        /// <summary>
        /// Pastes the source range into this range with the given options.
        /// A single source row is repeated for every target row.
        /// </summary>
        public void PasteRange(Range2 source, App.Interop.ComHost options)
        {
            // Height is the column count, so a target several columns wide with a one-column
            // source is pasted column by column. For target columns 3..5, PasteRangeCore runs
            // three times with ColumnStart and ColumnEnd set to 3, then 4, then 5.
            if (Height != 1 && source.Height == 1)
            {
                int start = Row;
                int count = Height;
                for (int i = 0; i < count; i++)
                {
                    rangeInternal.ColumnStart = rangeInternal.ColumnEnd = i + start;
                    PasteRangeCore(source, options);
                }
                // The column bounds are restored afterwards. If PasteRangeCore throws, the range
                // stays narrowed to the column that was in progress.
                rangeInternal.ColumnStart = start;
                rangeInternal.ColumnEnd = start + count - 1;
                return;
            }
            PasteRangeCore(source, options);
        }

        private void PasteRangeCore(Range2 source, App.Interop.ComHost options)
        {
            // Copies cell content according to options.Host, transposed when options.IsReady is
            // set, then copies merged areas, charts, notes, page breaks and links according to the
            // kind. With IsLoaded set, a source position without a cell leaves the target
            // unchanged. Without it, an existing target cell receives CopyFrom(null, kind).
            Spreadsheet5.Worksheet2 sourceSheet = source.sheetData;

            // ColumnWidths copies only the raw width of each source column to the target column at
            // the same offset, skipping columns whose widths already differ by no more than
            // double.Epsilon. The paste then ends here.
            if (options.Host == wf.PasteKind.ColumnWidths)
            {
                for (int c = source.Bounds.ColumnStart; c <= source.Bounds.ColumnEnd; c++)
                {
                    int offset = c - source.Bounds.ColumnStart;
                    double sourceWidth = sourceSheet.GetColumnRawWidth(c);
                    double targetWidth = sheetData.GetColumnRawWidth(Bounds.ColumnStart + offset);
                    if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
                        sheetData.ApplyColumnScale(Bounds.ColumnStart + offset, sourceWidth);
                }
                return;
            }

            Display2.DisplayState state = new Display2.DisplayState(false);

            if (options.IsReady)
            {
                // transposed paste
                switch (options.Host)
                {
                    case wf.PasteKind.All:
                    case wf.PasteKind.AllExceptBorders:
                    case wf.PasteKind.Formulas:
                    case wf.PasteKind.Values:
                    case wf.PasteKind.FormulasAndNumberFormats:
                    case wf.PasteKind.ValuesAndNumberFormats:
                        // Source cell (r, c) goes to target row Bounds.RowStart + c and column
                        // Bounds.ColumnStart + r, using the full source size. Formats is not among
                        // these cases, so a transposed Formats paste copies no cells in this
                        // block.
                        int rows = source.Bounds.RowEnd - source.Bounds.RowStart + 1;
                        int columns = source.Bounds.ColumnEnd - source.Bounds.ColumnStart + 1;
                        for (int r = 0; r < rows; r++)
                        {
                            App.Sequencing.EventList sourceRun = source.sheetData.FindRow(r + source.Bounds.RowStart);
                            if (sourceRun == null)
                            {
                                if (!options.IsLoaded)
                                {
                                    for (int c = 0; c < columns; c++)
                                    {
                                        Evaluation2.Cell targetCell = sheetData.FindCell(c + Bounds.RowStart, r + Bounds.ColumnStart);
                                        if (targetCell != null) targetCell.CopyFrom(null, options.Host);
                                    }
                                }
                            }
                            else
                            {
                                for (int c = 0; c < columns; c++)
                                {
                                    Evaluation2.Cell sourceCell = sourceRun.TryFindEvent(c + source.Bounds.ColumnStart);
                                    // A null source is passed on only when IsLoaded is false, and
                                    // then only to a target cell that FindCell finds.
                                    if (sourceCell != null || !options.IsLoaded)
                                    {
                                        if (sourceCell == null)
                                        {
                                            if (!options.IsLoaded)
                                            {
                                                Evaluation2.Cell targetCell = sheetData.FindCell(c + Bounds.RowStart, r + Bounds.ColumnStart);
                                                if (targetCell != null) targetCell.CopyFrom(sourceCell, options.Host);
                                            }
                                        }
                                        else
                                        {
                                            Evaluation2.Cell targetCell = sheetData.ResolveCell(c + Bounds.RowStart, r + Bounds.ColumnStart, false);
                                            targetCell.CopyFrom(sourceCell, options.Host);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (options.Host)
                {
                    case wf.PasteKind.All:
                    case wf.PasteKind.AllExceptBorders:
                    case wf.PasteKind.Formats:
                    case wf.PasteKind.Formulas:
                    case wf.PasteKind.Values:
                    case wf.PasteKind.FormulasAndNumberFormats:
                    case wf.PasteKind.ValuesAndNumberFormats:
                        int rows = source.Bounds.RowEnd - source.Bounds.RowStart + 1;
                        int columns = source.Bounds.ColumnEnd - source.Bounds.ColumnStart + 1;
                        // Within one sheet, the overlap of source and target is computed. When it
                        // is not null, the source is snapshotted first, because writing the target
                        // could otherwise overwrite source cells still to be read.
                        object overlap = null;
                        if (sheetData == sourceSheet)
                            overlap = SheetRanges.RangeOperations.Intersect(source.Bounds, Bounds);

                        if (overlap != null)
                        {
                            // take a snapshot of the overlapping source cells before they get overwritten
                            bqf.Extent shared = (bqf.Extent)overlap;
                            Evaluation2.Cell[][] snapshot = new Evaluation2.Cell[rows][];
                            for (int r = 0; r < rows; r++)
                            {
                                App.Sequencing.EventList sourceRun = source.sheetData.FindRow(r + source.Bounds.RowStart);
                                if (sourceRun != null)
                                {
                                    snapshot[r] = new Evaluation2.Cell[columns];
                                    for (int c = 0; c < columns; c++)
                                    {
                                        Evaluation2.Cell sourceCell = sourceRun.TryFindEvent(c + source.Bounds.ColumnStart);
                                        if (sourceCell != null)
                                        {
                                            // Only cells inside the overlap are duplicated into
                                            // new Cell objects. Cells outside it are not part of
                                            // the target, so this paste does not write them, and
                                            // they are kept by reference.
                                            if (sourceCell.GetRow() >= shared.RowStart && sourceCell.GetRow() <= shared.RowEnd &&
                                                sourceCell.GetColumn() >= shared.ColumnStart && sourceCell.GetColumn() <= shared.ColumnEnd)
                                            {
                                                Evaluation2.Cell copy = new Evaluation2.Cell(sourceCell.GetRow(), (short)sourceCell.GetColumn(), source.sheetData);
                                                copy.CopyCellFrom(sourceCell);
                                                snapshot[r][c] = copy;
                                            }
                                            else
                                                snapshot[r][c] = sourceCell;
                                        }
                                    }
                                }
                            }

                            for (int r = 0; r < rows; r++)
                            {
                                // A null snapshot row means the source row had no run. Unless
                                // IsLoaded is set, the existing cells of the matching target row
                                // then get CopyFrom(null, kind).
                                if (snapshot[r] == null)
                                {
                                    if (!options.IsLoaded)
                                    {
                                        App.Sequencing.EventList targetRun = sheetData.FindRow(r + Bounds.RowStart);
                                        if (targetRun != null)
                                        {
                                            for (int c = 0; c < columns; c++)
                                            {
                                                Evaluation2.Cell targetCell = targetRun.TryFindEvent(c + Bounds.ColumnStart);
                                                if (targetCell != null) targetCell.CopyFrom(null, options.Host);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int c = 0; c < columns; c++)
                                    {
                                        if (snapshot[r][c] == null)
                                        {
                                            if (!options.IsLoaded)
                                            {
                                                Evaluation2.Cell targetCell = sheetData.FindCell(r + Bounds.RowStart, c + Bounds.ColumnStart);
                                                if (targetCell != null) targetCell.CopyFrom(null, options.Host);
                                            }
                                        }
                                        else
                                        {
                                            Evaluation2.Cell targetCell = sheetData.ResolveCell(r + Bounds.RowStart, c + Bounds.ColumnStart, false);
                                            targetCell.CopyFrom(snapshot[r][c], options.Host);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without an overlap, cells are read and written in a single pass, row
                            // by row, straight from the source runs.
                            for (int r = 0; r < rows; r++)
                            {
                                App.Sequencing.EventList sourceRun = source.sheetData.FindRow(r + source.Bounds.RowStart);
                                if (sourceRun == null)
                                {
                                    if (!options.IsLoaded)
                                    {
                                        App.Sequencing.EventList targetRun = sheetData.FindRow(r + Bounds.RowStart);
                                        if (targetRun != null)
                                        {
                                            for (int c = 0; c < columns; c++)
                                            {
                                                Evaluation2.Cell targetCell = targetRun.TryFindEvent(c + Bounds.ColumnStart);
                                                if (targetCell != null) targetCell.CopyFrom(null, options.Host);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int c = 0; c < columns; c++)
                                    {
                                        Evaluation2.Cell sourceCell = sourceRun.TryFindEvent(c + source.Bounds.ColumnStart);
                                        if (sourceCell == null)
                                        {
                                            if (!options.IsLoaded)
                                            {
                                                Evaluation2.Cell targetCell = sheetData.FindCell(r + Bounds.RowStart, c + Bounds.ColumnStart);
                                                if (targetCell != null) targetCell.CopyFrom(sourceCell, options.Host);
                                            }
                                        }
                                        else
                                        {
                                            Evaluation2.Cell targetCell = sheetData.ResolveCell(r + Bounds.RowStart, c + Bounds.ColumnStart, false);
                                            targetCell.CopyFrom(sourceCell, options.Host);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // All, AllExceptBorders and Formats also copy merged areas and charts, passing IsReady
            // as the transpose flag.
            switch (options.Host)
            {
                case wf.PasteKind.All:
                case wf.PasteKind.AllExceptBorders:
                case wf.PasteKind.Formats:
                    CopyMergedAreas(source, options.IsReady);
                    sheetData.Sheet().EnsureCharts().CopyRegion(source.sheetData.Sheet().EnsureCharts(), source.Bounds, Bounds, state, options.IsReady);
                    break;
            }

            // Notes are relocated for All, AllExceptBorders and Comments, again honouring IsReady.
            switch (options.Host)
            {
                case wf.PasteKind.All:
                case wf.PasteKind.AllExceptBorders:
                case wf.PasteKind.Comments:
                    sheetData.Sheet().Drawings().RelocateRange(source, this, options.IsReady);
                    break;
            }

            // The page-break list follows for All, AllExceptBorders and Validation.
            wf.PasteKind kind = options.Host;
            if (kind == wf.PasteKind.All || kind == wf.PasteKind.AllExceptBorders || kind == wf.PasteKind.Validation)
                sheetData.Sheet().PageBreaksList().CopyMovedRange(source.sheetData.Sheet().PageBreaksList(), source.Bounds, Bounds, state, options.IsReady);

            switch (options.Host)
            {
                case wf.PasteKind.All:
                case wf.PasteKind.AllExceptBorders:
                    // Links are copied only for All and AllExceptBorders, and only when the source
                    // sheet has links and the paste is not transposed.
                    if (source.sheetData.Sheet().EnsureLinks().Count != 0 && !options.IsReady)
                        sheetData.Sheet().EnsureLinks().CopyRangeFrom(source.sheetData.Sheet().EnsureLinks(), source.rangeInternal, rangeInternal, state);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Copies cells, formatting, notes, names and merged areas of the source range into this range.
        /// </summary>
        public void CopyFull(Range2 source)
        {
            // The workbook is marked modified before the check. A copy onto itself then returns
            // with nothing copied: same sheet and same top-left, with the source no larger than
            // the target in either direction. An example is a 2×2 source at (0,0) copied onto a
            // 3×3 target at (0,0) of the same sheet.
            Worksheet.BookName().MarkModified();
            if (sheetData == source.sheetData && source.Column == Column && source.Row == Row && source.Width <= Width && source.Height <= Height)
                return;

            Display2.DisplayState state = new Display2.DisplayState(false, bms.Palette2.Default);
            bqf.Extent from = source.rangeInternal;
            bqf.Extent to = rangeInternal;
            int rows = from.RowEnd - from.RowStart + 1;
            int columns = from.ColumnEnd - from.ColumnStart + 1;
            int targetRows = to.RowEnd - to.RowStart + 1;
            int targetColumns = to.ColumnEnd - to.ColumnStart + 1;
            if (rows > targetRows) rows = targetRows;
            if (columns > targetColumns) columns = targetColumns;

            // Before any copying, formula cells of the source that are spill anchors refresh their
            // shared formula.
            for (int r = from.RowStart; r <= from.RowEnd; r++)
            {
                App.Sequencing.EventList run = source.sheetData.FindRow(r);
                if (run != null)
                {
                    for (int c = from.ColumnStart; c <= from.ColumnEnd; c++)
                    {
                        Evaluation2.Cell cell = run.TryFindEvent(c);
                        if (cell != null && cell.IsFormula() && cell.IsSpillAnchor())
                            cell.RefreshSharedFormula();
                    }
                }
            }

            // Column and row information is copied as in PasteFrom, for sources 65536 rows tall or
            // 256 columns wide.
            if (rows == 65536)
            {
                for (int c = to.ColumnStart; c < to.ColumnStart + columns; c++)
                {
                    int index = sheetData.GetCellStore().IndexOf(c);
                    if (index != -1) sheetData.GetCellStore().RemoveAt(index);
                }
                for (int c = from.ColumnStart; c <= from.ColumnEnd; c++)
                {
                    int index = source.sheetData.GetCellStore().IndexOf(c);
                    if (index != -1)
                    {
                        buu.CellFormatBuilder info = source.sheetData.GetCellStore().GetAt(index);
                        buu.CellFormatBuilder target = sheetData.GetCellStore().GetOrCreate(info.Index() + to.ColumnStart - from.ColumnStart);
                        target.CopyFrom(info);
                    }
                }
            }

            if (columns == 256)
            {
                for (int r = to.RowStart; r < to.RowStart + rows; r++)
                {
                    int index = sheetData.CellStore().FindRunIndex(r);
                    if (index != -1) sheetData.CellStore().RemoveRunAt(index);
                }
                for (int r = from.RowStart; r <= from.RowEnd; r++)
                {
                    int index = source.sheetData.CellStore().FindRunIndex(r);
                    if (index != -1)
                    {
                        App.Sequencing.EventList run = source.sheetData.CellStore().RunAt(index);
                        App.Sequencing.EventList target = sheetData.CellStore().FindOrInsertRun(run.trackIndex + to.RowStart - from.RowStart, false, true);
                        target.CopyFrom(run);
                    }
                }
            }

            bool overlapping = false;
            // The overlap rule matches CopyFrom. A target starting at or below the source's first row
            // and within its span is filled from the last cell back.
            if (source.sheetData == sheetData && to.RowStart >= from.RowStart && to.RowStart <= from.RowStart + rows &&
                to.ColumnStart >= from.ColumnStart && to.ColumnStart <= from.ColumnStart + columns)
            {
                // The reverse path looks up source and target cell by cell with FindCell and
                // ResolveCell, whereas the forward path below works through whole row runs.
                overlapping = true;
                for (int r = rows - 1; r >= 0; r--)
                {
                    for (int c = columns - 1; c >= 0; c--)
                    {
                        Evaluation2.Cell sourceCell = source.sheetData.FindCell(from.RowStart + r, from.ColumnStart + c);
                        if (sourceCell != null)
                        {
                            Evaluation2.Cell targetCell = sheetData.ResolveCell(to.RowStart + r, to.ColumnStart + c, false);
                            targetCell.CopyValue(sourceCell);
                        }
                        else
                        {
                            Evaluation2.Cell targetCell = sheetData.FindCell(to.RowStart + r, to.ColumnStart + c);
                            if (targetCell != null) targetCell.ClearContent();
                        }
                    }
                }
            }

            if (!overlapping)
            {
                for (int r = 0; r < rows; r++)
                {
                    // A source row without a run clears the content of the existing target cells
                    // in that row. Otherwise the target run is found or inserted. Each present
                    // source cell is then copied with CopyValue, and each missing one clears an
                    // existing target cell.
                    App.Sequencing.EventList sourceRun = source.sheetData.FindRow(from.RowStart + r);
                    if (sourceRun == null)
                    {
                        App.Sequencing.EventList targetRun = sheetData.FindRow(to.RowStart + r);
                        if (targetRun != null)
                        {
                            for (int c = 0; c < columns; c++)
                            {
                                Evaluation2.Cell targetCell = targetRun.TryFindEvent(to.ColumnStart + c);
                                if (targetCell != null) targetCell.ClearContent();
                            }
                        }
                    }
                    else
                    {
                        App.Sequencing.EventList targetRun = sheetData.CellStore().FindOrInsertRun(to.RowStart + r, false, true);
                        for (int c = 0; c < columns; c++)
                        {
                            Evaluation2.Cell sourceCell = sourceRun.TryFindEvent(from.ColumnStart + c);
                            if (sourceCell != null)
                            {
                                Evaluation2.Cell targetCell = targetRun.FindEvent(to.ColumnStart + c);
                                targetCell.CopyValue(sourceCell);
                            }
                            else
                            {
                                Evaluation2.Cell targetCell = targetRun.TryFindEvent(to.ColumnStart + c);
                                if (targetCell != null) targetCell.ClearContent();
                            }
                        }
                    }
                }
                RefreshDependents(to);
            }

            // After the cells, notes are relocated without transposing, and the source's name is
            // copied into the field without being registered. Then come merged areas, page-break
            // ranges, links, the page-break list and charts; each of the last four is copied only
            // when the source sheet has entries.
            sheetData.Sheet().Drawings().RelocateRange(source, this, false);
            definedNameInternal = source.definedNameInternal;
            CopyMergedAreas(source, false);
            if (source.sheetData.Sheet().PageBreakSource().Count != 0)
                sheetData.Sheet().PageBreakSource().PasteRanges(source.sheetData.Sheet().PageBreakSource(), source.Bounds, Bounds);
            if (source.sheetData.Sheet().EnsureLinks().Count != 0)
                sheetData.Sheet().EnsureLinks().CopyRangeFrom(source.sheetData.Sheet().EnsureLinks(), source.rangeInternal, rangeInternal, state);
            if (source.sheetData.Sheet().PageBreaksList().Count != 0)
                sheetData.Sheet().PageBreaksList().CopyMovedRange(source.sheetData.Sheet().PageBreaksList(), source.rangeInternal, rangeInternal, state, false);
            if (source.sheetData.Sheet().EnsureCharts().Count != 0)
                sheetData.Sheet().EnsureCharts().CopyRegion(source.sheetData.Sheet().EnsureCharts(), source.rangeInternal, rangeInternal, state, false);
        }

        /// <summary>
        /// Returns the cell at the given offset inside the range, creating it if needed.
        /// </summary>
        public Evaluation2.Cell this[int column, int row]
        {
            // The first argument is an offset added to Column, the first row index, and must be
            // below Width, the row count. The second is added to Row, the first column index, and
            // must be below Height. An offset out of either range throws FormulaException with
            // InvalidArgument.
            get
            {
                if (column < 0 || column >= Width || row < 0 || row >= Height)
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(94968));
                return sheetData.ResolveCell(Column + column, Row + row, false);
            }
        }

        /// <summary>
        /// The cell at the given row and column offset inside the range (the indexer), created if needed.
        /// </summary>
        // The writers and painters reach the name, the address and the bounds under these names
        // as well.
        internal string GetName() { return Name; }

        /// <summary>
        /// ToText returns Address, which carries no sheet name.
        /// </summary>
        internal string ToText() { return Address; }

        internal bqf.Extent GetBounds() { return Bounds; }

        /// <summary>
        /// The arguments reach the indexer in the same order, so row is the offset from Column and
        /// column the offset from Row, under the same range checks.
        /// </summary>
        internal Evaluation2.Cell GetCell(int row, int column)
        {
            return this[row, column];
        }

        /// <summary>
        /// Returns the existing cell at the given offset inside the range, or null.
        /// </summary>
        public Evaluation2.Cell FindCell(int column, int row)
        {
            // Takes the same offsets and checks as the indexer, but returns sheetData.FindCell's
            // result, which can be null.
            if (column < 0 || column >= Width || row < 0 || row >= Height)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(95040));
            return sheetData.FindCell(Column + column, Row + row);
        }

        /// <summary>
        /// The sheet behind sheetData. ApplyStyle, CopyFrom, CopyFull and RefreshDependents reach
        /// the book and the outline through it.
        /// </summary>
        public Spreadsheet3.Sheet Worksheet { get { return sheetData.Sheet(); } }

        public override string ToString()
        {
            // A named range uses one format string with the name and the sheet name joined to
            // Address, and an unnamed one uses another with only the sheet part. Here the sheet
            // name is not wrapped the way QualifiedAddress wraps it.
            if (definedNameInternal != null)
                return string.Format(Config2.FeatureFlags.atbh(95112), definedNameInternal, sheetData.Sheet().Name() + Config2.FeatureFlags.atbh(95180) + Address);
            return string.Format(Config2.FeatureFlags.atbh(95186), sheetData.Sheet().Name() + Config2.FeatureFlags.atbh(95242) + Address);
        }

        public System.Data.DataTable GetDataTable()
        {
            // Both table methods pass the first row, first column, row count and column count.
            // ExportDataTableValues builds the values table and ReadStringTable the formatted one.
            return sheetData.ExportDataTableValues(Column, Row, Width, Height);
        }

        public System.Data.DataTable GetFormattedDataTable()
        {
            return sheetData.ReadStringTable(Column, Row, Width, Height);
        }
    }
}
