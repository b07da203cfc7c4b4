/*
 * Inserts subtotal rows into a worksheet range wherever the caption text in a group column
 * changes, writing a summary formula for each value column and a grand total, and optionally
 * outlining groups and adding page breaks. ApplyGrouping stores the request in fields, picks the
 * column for captions, makes value columns absolute, clears breaks and, when asked, strips earlier
 * totals, then hands off to BuildTotalsBelow or BuildTotalsAbove. Those methods share the extent
 * and the currentRow cursor with the helpers. Each row they insert or remove is matched by a
 * change to extent.RowEnd, so later scans stay inside the range.
 */
namespace GroupedReports
{
    using App.Sequencing;
    using App.Spreadsheet3;
    using CellRuns;
    using Cells4;
    using Evaluation2;
    using Formatting3;
    using Geometry3;
    using Spreadsheet.Labels;
    using Spreadsheet5;
    using System;
    using System.Text;
    using System.Web.UI.WebControls;
    using Values2;

    internal class GroupRowBuilder
    {
        /// <summary>
        /// The range being grouped. Its RowEnd moves with every row inserted or removed, so loops
        /// bounded by it always see the current size.
        /// </summary>
        private Extent extent;
        private bool replaceExisting;
        private bool pageBreaks;
        private bool summaryBelowData;
        /// <summary>
        /// Starts true and is cleared in ApplyGrouping when a row carries data past the group
        /// column, which turns off every GroupRange call.
        /// </summary>
        private bool groupRows;
        /// <summary>
        /// Row cursor shared by ApplyGrouping, RemoveTotalRows and both builders. Each loop resets
        /// it, and the builders rely on the value it holds when their main loop ends.
        /// </summary>
        private int currentRow;
        /// <summary>
        /// Holds a relative offset when passed in, then the absolute column (extent.ColumnStart
        /// plus offset) before the builders run.
        /// </summary>
        private int groupColumn;
        private Worksheet2 sheet;
        private RunCollection rows;
        /// <summary>
        /// Column that receives the subtotal and grand-total captions.
        /// </summary>
        private int labelColumn;
        /// <summary>
        /// Column letters kept parallel to valueColumns, used to build the A1-style ranges inside
        /// the formulas.
        /// </summary>
        private string[] columnLetters;
        private string functionName;
        private string grandTotalLabel;
        private Alignment summaryKind;
        private int[] valueColumns;

        /// <summary>
        /// Caption strings get configured defaults until ApplyGrouping replaces them. rows is the
        /// sheet's cell store, read by row through FindOrInsertRun and RunAt.
        /// </summary>
        internal GroupRowBuilder(Worksheet2 sheet)
        {
            this.functionName = Config2.FeatureFlags.atbh(564684);
            this.grandTotalLabel = Config2.FeatureFlags.atbh(564698);
            this.sheet = sheet;
            this.rows = sheet.CellStore();
            this.groupRows = true;
        }

        /// <summary>
        /// valueColumns arrive as offsets from extent.ColumnStart and are rewritten in place to
        /// absolute columns, so the caller's array changes. summaryBelowData picks the builder only
        /// when replaceExisting is true; otherwise the sheet's first row decides.
        /// </summary>
        internal void ApplyGrouping(Extent extent, int groupColumn, Alignment summaryKind, int[] valueColumns, bool replaceExisting, bool pageBreaks, bool summaryBelowData)
        {
            // When this flag check is true, nothing is stored and the sheet is left untouched.
            if (Config2.FeatureFlags.atbg(22276))
            {
                return;
            }
            this.extent = extent;
            this.groupColumn = groupColumn;
            this.summaryKind = summaryKind;
            this.valueColumns = valueColumns;
            this.replaceExisting = replaceExisting;
            this.pageBreaks = pageBreaks;
            this.summaryBelowData = summaryBelowData;
            // The function's display name comes from summaryKind and the workbook settings. The
            // grand-total caption is a configured prefix followed by that name.
            this.functionName = EnumDescriptions.DescribeSortOption(summaryKind, this.sheet.GetPageSetup().GetWorkbook().GetSettings());
            this.grandTotalLabel = Config2.FeatureFlags.atbh(564724) + this.functionName;
            this.labelColumn = extent.ColumnStart + groupColumn;
            bool flag = false;
            // Checks whether the group column is also a value column; if so, captions cannot go
            // there, because formulas will fill that cell.
            int length = valueColumns.Length;
            while (--length >= 0)
            {
                if (valueColumns[length] == groupColumn)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                flag = false;
                // Searches leftward from the group column for the nearest column that is not a
                // value column. Example: group 2 with values {1, 2} gives column 0, while values
                // {0, 1, 2} finds none.
                int column = groupColumn - 1;
                for (; column >= 0; column--)
                {
                    flag = true;
                    length = valueColumns.Length;
                    while (--length >= 0)
                    {
                        if (valueColumns[length] == column)
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
                if (flag)
                {
                    this.labelColumn = extent.ColumnStart + column;
                }
                // With no free column to the left, captions go in the first column, and both
                // extent column bounds shift right by one after the InsertRow call at ColumnStart.
                if (!flag)
                {
                    this.labelColumn = extent.ColumnStart;
                    this.sheet.InsertRow(extent.ColumnStart);
                    extent.ColumnStart++;
                    extent.ColumnEnd++;
                }
            }
            // Example: ColumnStart 3 and value offset 2 give absolute column 5, whose letters are
            // stored at the same position.
            this.columnLetters = new string[valueColumns.Length];
            for (length = 0; length < valueColumns.Length; length++)
            {
                this.columnLetters[length] = SpreadsheetUtils.ToColumnLetters(valueColumns[length] + extent.ColumnStart);
                valueColumns[length] += extent.ColumnStart;
            }
            this.currentRow = extent.RowStart;
            // Clears any entry keyed by row + 1 inside the range. This is the same key that AddBreak
            // sets later for each summary.
            for (this.currentRow = extent.RowStart; this.currentRow <= extent.RowEnd; this.currentRow++)
            {
                int index = this.sheet.ColumnInfos().IndexOfColumn(this.currentRow + 1);
                if (index != -1)
                {
                    this.sheet.ColumnInfos().RemoveAt3(index);
                }
            }
            // From here on groupColumn is absolute, matching the columns read through TryFindEvent
            // and GetOrCreateEntry.
            this.groupColumn = extent.ColumnStart + groupColumn;
            // When replacing, earlier output is undone first: each row's outline layer is reset to
            // 0, and rows whose value cells hold a formula with the configured total prefix are
            // deleted.
            if (replaceExisting)
            {
                bool flag2 = false;
                for (this.currentRow = extent.RowStart; this.currentRow <= extent.RowEnd; this.currentRow++)
                {
                    EventList rowCells = this.rows.FindOrInsertRun(this.currentRow, true, false);
                    if (rowCells != null)
                    {
                        if (rowCells.LayerIndex() != 0)
                        {
                            rowCells.SetLayerIndex(0);
                            flag2 = true;
                        }
                        for (int j = 0; j < valueColumns.Length; j++)
                        {
                            Cell cell = rowCells.TryFindEvent(valueColumns[j]);
                            if ((cell != null) && cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(564740)))
                            {
                                // The post-decrement removes this row and steps the cursor back,
                                // so after the loop's increment the row that moved up into this
                                // slot is checked too. The range end shrinks to match.
                                this.sheet.RemoveRow2(this.currentRow--);
                                extent.RowEnd--;
                                this.extent.RowEnd--;
                                break;
                            }
                        }
                    }
                }
                // Runs only when a layer was reset. It recomputes the highest layer left on rows
                // in the range and stores it as the sheet's outline maximum. The scan stops at the
                // first run past RowEnd, so it relies on RunAt giving runs in ascending row order.
                if (flag2)
                {
                    byte num2 = 0;
                    for (int j = 0; j < this.rows.Count; j++)
                    {
                        EventList rowCells = this.rows.RunAt(j);
                        if (rowCells.trackIndex >= extent.RowStart)
                        {
                            if (rowCells.trackIndex > extent.RowEnd)
                            {
                                break;
                            }
                            if (rowCells.LayerIndex() > num2)
                            {
                                num2 = rowCells.LayerIndex();
                            }
                        }
                    }
                    this.sheet.SetColumnOutlineMax(num2);
                }
            }
            else
            {
                // When keeping existing totals, a total row already at the top of the range means
                // totals sit above, so the local choice becomes false. The field keeps the
                // caller's value, which BuildTotalsAbove still reads.
                summaryBelowData = !this.IsTotalRow(extent.RowStart);
                for (int j = 0; j < this.rows.Count; j++)
                {
                    EventList rowCells = this.rows.RunAt(j);
                    if (rowCells.trackIndex >= extent.RowStart)
                    {
                        if (rowCells.trackIndex > extent.RowEnd)
                        {
                            break;
                        }
                        // Any row whose last plain data cell before a total formula lies right of
                        // groupColumn (still the parameter here) disables outlining for the whole
                        // range.
                        int num4 = this.FindLastDataColumn(rowCells);
                        if ((num4 != -1) && (num4 > groupColumn))
                        {
                            this.groupRows = false;
                        }
                    }
                }
            }
            if (summaryBelowData)
            {
                this.BuildTotalsBelow();
            }
            else
            {
                this.BuildTotalsAbove();
            }
        }

        /// <summary>
        /// Scans the extent's columns left to right, remembering the last non-blank cell that is
        /// not a formula. It returns that column only when a formula with the configured prefix
        /// appears later in the row. A row with no such formula returns -1, as does one where the
        /// formula comes before any plain value.
        /// </summary>
        private int FindLastDataColumn(EventList rowCells)
        {
            int column = -1;
            for (int i = this.extent.ColumnStart; i <= this.extent.ColumnEnd; i++)
            {
                Cell cell = rowCells.TryFindEvent(i);
                if ((cell != null) && !cell.IsBlank())
                {
                    if (!cell.IsFormula())
                    {
                        column = i;
                    }
                    else if (cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(564764)))
                    {
                        return column;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// True when any cell within the extent's columns holds a formula with the configured
        /// prefix.
        /// </summary>
        private bool RowHasTotalFormula(EventList rowCells)
        {
            for (int i = this.extent.ColumnStart; i <= this.extent.ColumnEnd; i++)
            {
                Cell cell = rowCells.TryFindEvent(i);
                if (((cell != null) && cell.IsFormula()) && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(564788)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same test as RowHasTotalFormula but looks the row up first. A row with no
        /// run counts as not a total row.
        /// </summary>
        private bool IsTotalRow(int row)
        {
            EventList rowCells = this.sheet.CellStore().FindOrInsertRun(row, true, false);
            if (rowCells == null)
            {
                return false;
            }
            for (int i = this.extent.ColumnStart; i <= this.extent.ColumnEnd; i++)
            {
                Cell cell = rowCells.TryFindEvent(i);
                if (((cell != null) && cell.IsFormula()) && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(564812)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks bottom-up, so deleting a row never shifts an unvisited row into the slot just
        /// checked. RowEnd shrinks with each deletion.
        /// </summary>
        private void RemoveTotalRows()
        {
            for (this.currentRow = this.extent.RowEnd; this.currentRow >= this.extent.RowStart; this.currentRow--)
            {
                if (this.IsTotalRow(this.currentRow))
                {
                    this.sheet.RemoveRow2(this.currentRow);
                    this.extent.RowEnd--;
                }
            }
        }

        /// <summary>
        /// Walks the range top-down, tracking the open group by its caption (str) and first row
        /// (index). At each boundary it inserts a subtotal row in the boundary row's place, and it
        /// ends with a grand-total row. Existing total rows also count as boundaries, and a block
        /// of them at the bottom stops the walk.
        /// </summary>
        private void BuildTotalsBelow()
        {
            if (Config2.FeatureFlags.atbg(22280))
            {
                return;
            }
            bool flag = false;
            int num = -1;
            string str = "";
            int index = -1;
            // For the kinds IsTotalKind lists, each formula cell written here has its number
            // format cleared.
            bool flag2 = IsTotalKind(this.summaryKind);
            int num2 = EnumDescriptions.GetSortRank(this.summaryKind);
            // Formula prefix made from the summary kind's rank between two configured strings.
            // Each formula then appends a column range and a closing parenthesis.
            string str2 = Config2.FeatureFlags.atbh(564836) + num2 + Config2.FeatureFlags.atbh(564860);
            Cell cell = null;
            // One bold, wrapped style is registered on the page setup, and its index is reused for
            // every caption cell.
            CellStyle style = new CellStyle(this.sheet.GetPageSetup());
            style.Properties().SetBold(true);
            style.SetWrapText(true);
            int num3 = this.sheet.GetPageSetup().AddStyle(style);
            // With replaceExisting, earlier total rows are deleted before the walk, which shrinks
            // RowEnd.
            if (this.replaceExisting)
            {
                this.RemoveTotalRows();
            }
            int num4 = 0;
            int[] numArray = null;
            for (this.currentRow = this.extent.RowStart; this.currentRow <= this.extent.RowEnd; this.currentRow++)
            {
                num4 = 0;
                EventList rowCells = this.rows.FindOrInsertRun(this.currentRow, true, false);
                if (rowCells != null)
                {
                    bool flag3 = false;
                    // A row that already holds a total formula closes the open group without its
                    // caption being read.
                    bool flag4 = this.RowHasTotalFormula(rowCells);
                    string str3 = "";
                    if (flag4)
                    {
                        flag3 = true;
                    }
                    else
                    {
                        // The caption is the group cell's formatted text; a missing cell or an
                        // error value counts as empty.
                        cell = rowCells.TryFindEvent(this.groupColumn);
                        if ((cell != null) && (cell.GetValueKind() != CellKind.Error))
                        {
                            str3 = cell.GetFormattedText();
                        }
                        // A blank caption is skipped while no group is open; once a group is open,
                        // it closes that group.
                        if (str3 == "")
                        {
                            if ((index == -1) || (str == ""))
                            {
                                continue;
                            }
                            flag3 = true;
                        }
                        else
                        {
                            if (index == -1)
                            {
                                str = str3;
                                index = this.currentRow;
                                continue;
                            }
                            // Captions are compared case-insensitively, so East and EAST stay in
                            // one group.
                            if (string.Compare(str3, str, true) == 0)
                            {
                                str = str3;
                                continue;
                            }
                            flag3 = true;
                        }
                    }
                    if (flag3)
                    {
                        // A subtotal is written only while a group is open.
                        if ((str != "") && (index != -1))
                        {
                            // The new row takes the boundary row's slot at currentRow and pushes
                            // the boundary row down by one.
                            this.sheet.InsertColumn(this.currentRow);
                            this.extent.RowEnd++;
                            for (int i = 0; i < this.valueColumns.Length; i++)
                            {
                                // Example: a group starting at zero-based row 3, with its subtotal
                                // inserted at row 7, gives the range 4 to 7 in one-based A1
                                // numbering, which is zero-based rows 3 to 6.
                                StringBuilder builder = new StringBuilder(str2);
                                builder.Append(this.columnLetters[i]);
                                builder.Append(index + 1);
                                builder.Append(':');
                                builder.Append(this.columnLetters[i]);
                                builder.Append(this.currentRow);
                                builder.Append(')');
                                Cell valueCell = this.sheet.ResolveCell(this.currentRow, this.valueColumns[i], false);
                                valueCell.SetFormulaText(builder.ToString());
                                this.ClearNumberFormat(flag2, valueCell);
                            }
                            cell = this.sheet.ResolveCell(this.currentRow, this.labelColumn, false);
                            cell.SetText(str + Config2.FeatureFlags.atbh(564866) + this.functionName);
                            cell.SetStoredStyleIndex(num3);
                            // GroupRange takes zero-based rows here and covers the group's data
                            // rows, ending just above the subtotal.
                            if (this.groupRows)
                            {
                                if (num != -1)
                                {
                                    this.sheet.GroupRange(index, num - 1, false);
                                }
                                else if ((index != -1) && (index < this.currentRow))
                                {
                                    this.sheet.GroupRange(index, this.currentRow - 1, false);
                                }
                            }
                            num = -1;
                            // Adds an optional page break keyed just below the subtotal. None is
                            // added once the walk has reached the trailing total block.
                            if (this.pageBreaks && !flag)
                            {
                                this.sheet.ColumnInfos().AddBreak(this.currentRow + 1, 0);
                            }
                            // The boundary row's caption becomes the next group's key, and the
                            // cursor steps onto the boundary row, which is now one lower.
                            str = str3;
                            this.currentRow++;
                        }
                        // For existing total rows, the style indexes from the row above the cursor
                        // are kept for the grand total, then the number of total rows that follow
                        // in a run is counted.
                        if (flag4)
                        {
                            numArray = new int[this.valueColumns.Length];
                            for (int j = 0; j < this.valueColumns.Length; j++)
                            {
                                Cell totalCell = this.sheet.GetCell(this.currentRow - 1, this.valueColumns[j]);
                                numArray[j] = totalCell.styleIndex;
                            }
                            num4 = 1;
                            this.currentRow++;
                            while (this.currentRow <= this.extent.RowEnd)
                            {
                                rowCells = this.rows.FindOrInsertRun(this.currentRow, true, false);
                                if ((rowCells == null) || !this.RowHasTotalFormula(rowCells))
                                {
                                    break;
                                }
                                num4++;
                                this.currentRow++;
                            }
                            // If the run reaches the end of the range, the walk stops and the
                            // cursor moves back by half the run, which also shortens the
                            // grand-total range below. Example: three trailing total rows give
                            // num4 = 3 and a step back of 1.
                            if (this.currentRow > this.extent.RowEnd)
                            {
                                flag = true;
                                this.currentRow -= num4 / 2;
                                break;
                            }
                            // Otherwise the cursor steps back one, so the loop's increment lands
                            // on the first row after the run, with no group open.
                            this.currentRow--;
                            index = -1;
                        }
                        else
                        {
                            // A non-empty new caption opens a group at the boundary row; a blank
                            // one leaves no group open.
                            index = (str3 != "") ? this.currentRow : -1;
                        }
                    }
                }
            }
            // Closes the last open group with a subtotal inserted after the final row, unless the
            // walk ended inside a trailing total block.
            if (!flag && (index != -1))
            {
                this.sheet.InsertColumns(this.currentRow, 1);
                cell = this.sheet.ResolveCell(this.currentRow, this.labelColumn, false);
                cell.SetText(str + Config2.FeatureFlags.atbh(564872) + this.functionName);
                cell.SetStoredStyleIndex(num3);
                if (this.groupRows)
                {
                    this.sheet.GroupRange(index, this.currentRow - 1, false);
                }
                for (int k = 0; k < this.valueColumns.Length; k++)
                {
                    StringBuilder builder2 = new StringBuilder(str2);
                    builder2.Append(this.columnLetters[k]);
                    builder2.Append(index + 1);
                    builder2.Append(':');
                    builder2.Append(this.columnLetters[k]);
                    builder2.Append(this.currentRow);
                    builder2.Append(')');
                    Cell valueCell = this.sheet.ResolveCell(this.currentRow, this.valueColumns[k], false);
                    valueCell.SetFormulaText(builder2.ToString());
                    this.ClearNumberFormat(flag2, valueCell);
                }
                this.currentRow++;
            }
            // A grand total always follows, with its caption in the bold style and a page break
            // keyed just below it.
            this.sheet.InsertColumns(this.currentRow, 1);
            cell = this.sheet.ResolveCell(this.currentRow, this.labelColumn, false);
            cell.SetText(this.grandTotalLabel);
            cell.SetStoredStyleIndex(num3);
            for (int l = 0; l < this.valueColumns.Length; l++)
            {
                StringBuilder builder3 = new StringBuilder(str2);
                builder3.Append(this.columnLetters[l]);
                builder3.Append(this.extent.RowStart + 1);
                builder3.Append(':');
                builder3.Append(this.columnLetters[l]);
                // The range runs from the extent's first row to the row above the grand total,
                // less half of any trailing total run. Example: RowStart 2, grand total at row 10
                // and num4 0 give one-based rows 3 to 9.
                builder3.Append((this.currentRow - (num4 / 2)) - 1);
                builder3.Append(')');
                Cell totalCell = this.sheet.ResolveCell(this.currentRow, this.valueColumns[l], false);
                totalCell.SetFormulaText(builder3.ToString());
                this.ClearNumberFormat(flag2, totalCell);
                if (numArray != null)
                {
                    totalCell.styleIndex = numArray[l];
                }
            }
            // The whole range is outlined as one outer group unless the walk ended inside a
            // trailing total block.
            if (this.groupRows && !flag)
            {
                this.sheet.GroupRange(this.extent.RowStart, this.currentRow - 1, false);
            }
            this.sheet.ColumnInfos().AddBreak(this.currentRow + 1, 0);
        }

        /// <summary>
        /// Places totals above their groups. It walks bottom-up, so index is the last row of the
        /// open group, and each subtotal is inserted just below the row whose caption differs,
        /// which is directly above the group it sums. Here captions are compared case-sensitively
        /// and number formats are left alone.
        /// </summary>
        private void BuildTotalsAbove()
        {
            if (Config2.FeatureFlags.atbg(22284))
            {
                return;
            }
            bool flag = false;
            int num = -1;
            string str = "";
            int index = -1;
            int num2 = EnumDescriptions.GetSortRank(this.summaryKind);
            string str2 = Config2.FeatureFlags.atbh(564878) + num2 + Config2.FeatureFlags.atbh(564902);
            Cell cell = null;
            CellStyle style = new CellStyle(this.sheet.GetPageSetup());
            style.Properties().SetBold(true);
            style.SetWrapText(true);
            int num3 = this.sheet.GetPageSetup().AddStyle(style);
            // Rows whose group cell is missing or holds an error value are skipped.
            for (this.currentRow = this.extent.RowEnd; this.currentRow >= this.extent.RowStart; this.currentRow--)
            {
                cell = this.sheet.CellStore().GetOrCreateEntry(this.currentRow, this.groupColumn, true, false, false);
                if ((cell != null) && (cell.GetValueKind() != CellKind.Error))
                {
                    string str3 = cell.GetFormattedText();
                    if (index == -1)
                    {
                        str = str3;
                        // Both branches give RowEnd, so the first group found always ends at the
                        // bottom of the range.
                        index = (this.currentRow < this.extent.RowEnd) ? (this.extent.RowEnd) : (this.currentRow);
                    }
                    else if (!(str3 == str))
                    {
                        // The caption changed. Without replacement, a row whose value cells
                        // already hold a total formula gets no new subtotal: the lowest such row
                        // is kept in num for the grouping range and the walk moves on. The
                        // exception is RowStart when totals are not below the data, where the
                        // final subtotal is written and the walk then stops.
                        if (!this.replaceExisting)
                        {
                            EventList rowCells = this.sheet.CellStore().FindOrInsertRun(this.currentRow, true, false);
                            bool flag2 = false;
                            for (int i = 0; i < this.valueColumns.Length; i++)
                            {
                                cell = rowCells.TryFindEvent(this.valueColumns[i]);
                                if ((cell != null) && cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(564908)))
                                {
                                    flag2 = true;
                                    break;
                                }
                            }
                            if (flag2)
                            {
                                if (num == -1)
                                {
                                    num = this.currentRow;
                                }
                                if (this.summaryBelowData || (this.currentRow != this.extent.RowStart))
                                {
                                    continue;
                                }
                                flag = true;
                            }
                        }
                        // Inserting at currentRow + 1 pushes the group down one row, so its
                        // last-row index moves down too.
                        int num5 = this.currentRow + 1;
                        index++;
                        this.sheet.InsertColumn(num5);
                        this.extent.RowEnd++;
                        for (int j = 0; j < this.valueColumns.Length; j++)
                        {
                            StringBuilder builder = new StringBuilder(str2);
                            builder.Append(this.columnLetters[j]);
                            // Example: a caption change at row 4 with group rows 5 to 8 puts the
                            // subtotal in row 5 and moves the group to rows 6 to 9, so the range
                            // reads 7 to 10 in one-based A1 numbering.
                            builder.Append(num5 + 2);
                            builder.Append(':');
                            builder.Append(this.columnLetters[j]);
                            builder.Append(index + 1);
                            builder.Append(')');
                            this.sheet.ResolveCell(num5, this.valueColumns[j], false).SetFormulaText(builder.ToString());
                        }
                        cell = this.sheet.ResolveCell(num5, this.labelColumn, false);
                        cell.SetText(str + Config2.FeatureFlags.atbh(564932) + this.functionName);
                        cell.SetStoredStyleIndex(num3);
                        // Outlines the group below the subtotal, starting below the remembered
                        // total row (shifted down by the insert) when there is one.
                        if (this.groupRows)
                        {
                            if (num != -1)
                            {
                                this.sheet.GroupRange(num + 2, index, false);
                            }
                            else
                            {
                                this.sheet.GroupRange(num5 + 1, index, false);
                            }
                        }
                        num = -1;
                        // Page break keyed after the group's last row; it is skipped on the final
                        // pass that stops at RowStart.
                        if (this.pageBreaks && !flag)
                        {
                            this.sheet.ColumnInfos().AddBreak(index + 1, 0);
                        }
                        // The changed row starts the next group, which ends at that row.
                        str = str3;
                        index = this.currentRow;
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }
            // After a full walk the cursor sits one above RowStart, so the increment puts it on
            // RowStart, where the top group's subtotal is inserted.
            this.currentRow++;
            if (!flag)
            {
                index++;
                this.sheet.InsertColumns(this.currentRow, 1);
                this.extent.RowEnd++;
                cell = this.sheet.ResolveCell(this.currentRow, this.labelColumn, false);
                cell.SetText(str + Config2.FeatureFlags.atbh(564938) + this.functionName);
                cell.SetStoredStyleIndex(num3);
                if (this.groupRows)
                {
                    this.sheet.GroupRange(this.currentRow + 1, index, false);
                }
                for (int k = 0; k < this.valueColumns.Length; k++)
                {
                    StringBuilder builder2 = new StringBuilder(str2);
                    builder2.Append(this.columnLetters[k]);
                    builder2.Append(this.currentRow + 2);
                    builder2.Append(':');
                    builder2.Append(this.columnLetters[k]);
                    builder2.Append(index + 1);
                    builder2.Append(')');
                    this.sheet.ResolveCell(this.currentRow, this.valueColumns[k], false).SetFormulaText(builder2.ToString());
                }
                // Only when replacing, a grand-total row is inserted above that subtotal. It sums
                // one-based rows RowStart + 2 to RowEnd + 1, which is everything below it in the
                // range.
                if (this.replaceExisting)
                {
                    this.sheet.InsertColumns(this.currentRow, 1);
                    this.extent.RowEnd++;
                    cell = this.sheet.ResolveCell(this.currentRow, this.labelColumn, false);
                    cell.SetText(this.grandTotalLabel);
                    cell.SetStoredStyleIndex(num3);
                    for (int l = 0; l < this.valueColumns.Length; l++)
                    {
                        StringBuilder builder3 = new StringBuilder(str2);
                        builder3.Append(this.columnLetters[l]);
                        builder3.Append(this.extent.RowStart + 2);
                        builder3.Append(':');
                        builder3.Append(this.columnLetters[l]);
                        builder3.Append(this.extent.RowEnd + 1);
                        builder3.Append(')');
                        this.sheet.ResolveCell(this.currentRow, this.valueColumns[l], false).SetFormulaText(builder3.ToString());
                    }
                }
            }
            // Outlines everything below the range's first row as one outer group, then adds a
            // break after the last group closed.
            if (this.groupRows)
            {
                this.sheet.GroupRange(this.extent.RowStart + 1, this.extent.RowEnd, false);
            }
            this.sheet.ColumnInfos().AddBreak(index + 1, 0);
        }

        /// <summary>
        /// When clear is true, the cell's style is replaced by a copy whose number format index is
        /// 0 and whose format string is null; otherwise the cell is left as it is.
        /// </summary>
        private void ClearNumberFormat(bool clear, Cell cell)
        {
            if (clear)
            {
                CellStyle style = cell.CloneStyle();
                style.SetNumberFormatIndex(0);
                style.SetNumberFormat(null);
                cell.SetStyleIndex(style);
            }
        }

        /// <summary>
        /// True only for the seven kinds listed; every other kind returns false.
        /// </summary>
        internal static bool IsTotalKind(Alignment kind)
        {
            switch (kind)
            {
                case Alignment.Count:
                case Alignment.Product:
                case Alignment.CountNums:
                case Alignment.StdDev:
                case Alignment.StdDevp:
                case Alignment.Var:
                case Alignment.Varp:
                    return true;
            }
            return false;
        }
    }
}
