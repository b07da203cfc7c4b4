/*
 * Merges styles and number formats into the cell-style grid held by aitf, with one pass for each
 * kind of label. Most passes read a label for each row from cellValues, starting at the first data
 * row (BaseIndex - OriginX), or for each column from columnHeaderLabels. They decode a level from
 * the text after a configured prefix, either one integer or a '+'-separated list, and map that
 * level to one of three caller-supplied styles through a Resolve...Style or SelectBorderAndStyle
 * helper. The chosen style is merged into aitf.CellStyles by
 * PropertyMerger.ApplyPropertiesByIndex, together with a style id, a fresh DisplayOptions2 and the
 * matching cellBorderTables entry. Every pass first tests a Config2 feature flag and may return at
 * once, and ApplyTokenFormats and CopyFormatsFromModel build chart styles or copy number formats
 * from the row, column and header items.
 */
using System;
using Designer;
using Axes2;
using Formatting3;
using Options;
using Sessions;
using ant;
using jg;
using App.Charts;

namespace Spreadsheet.Borders
{
    internal partial class BorderPainter
    {
        /// <summary>
        /// Maps a level to one of three styles with the fixed ids 15 to 17. Levels 1, 2 and 3 pick
        /// styles[0], styles[1] and styles[2]. Above 3 the choice alternates by parity, so level 4
        /// gives styles[1] with id 16 and level 5 gives styles[2] with id 17. A level of zero or
        /// below leaves the pair as null and 0.
        /// </summary>
        private object[] ResolveStyleSlot(int slot, CellStyle[] styles)
        {
            CellStyle style = null;
            int styleId = 0;
            // A set flag skips the whole mapping, so the result is null with id 0 and callers that
            // test for null paint nothing.
            if (!Config2.FeatureFlags.IsSet(16884L))
            {
                switch (slot)
                {
                    case 1:
                        style = styles[0];
                        styleId = 15;
                        break;
                    case 2:
                        style = styles[1];
                        styleId = 16;
                        break;
                    case 3:
                        style = styles[2];
                        styleId = 17;
                        break;
                    default:
                        if (slot > 0)
                        {
                            // Even levels above 3 reuse the second style and odd ones the third,
                            // e.g. 6 gives styles[1] and 7 gives styles[2].
                            if (slot % 2 == 0)
                            {
                                style = styles[1];
                                styleId = 16;
                            }
                            else
                            {
                                style = styles[2];
                                styleId = 17;
                            }
                        }
                        break;
                }
            }
            // The pair is boxed into an object array, so callers cast element 0 to CellStyle and
            // element 1 to int.
            return new object[2]
            {
        style,
        styleId
            };
        }

        /// <summary>
        /// Styles every column of each data row whose label exactly equals one configured text,
        /// using the single given style with id 18. Unlike the level passes it runs only when its
        /// flag is set and needs no level, so the run always spans column 0 to columnCount - 1.
        /// </summary>
        private void ApplyLeadingBorders(CellStyle style)
        {
            if (!Config2.FeatureFlags.IsSet(16888L))
                return;
            // More than one column item is required; with one or none the pass does nothing.
            if (this.aitf.Columns().Count() > 1)
            {
                // cellValues[0] belongs to the first data row, e.g. BaseIndex 5 and OriginX 1 make
                // row 4 read cellValues[0] and row 5 read cellValues[1].
                int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
                for (int row = firstRow; row < this.rowCount; ++row)
                {
                    string label = (string)this.cellValues[row - firstRow];
                    if (label != null && label == Config2.FeatureFlags.GetText(370624L))
                    {
                        int firstColumn = 0;
                        for (int column = 0; column < this.columnCount; ++column)
                        {
                            // A fresh DisplayOptions2 for each cell keeps flags set for one column
                            // from reaching the next.
                            DisplayOptions2 options = new DisplayOptions2();
                            this.SetVerticalFlags(options, column, firstColumn, this.columnCount - 1);
                            options.ShowRowTotals = true;
                            options.ShowColumnTotals = true;
                            // The style id 18 is fixed here rather than resolved from a level.
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, 18, this.cellBorderTables[row, column]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each data row labelled with the configured prefix and a level number, styles from
        /// the level's start column through the last column with the style ResolveHeaderStyle picks
        /// (ids 19 to 21). Returns at once when its flag is set or when there is at most one column
        /// item.
        /// </summary>
        private void ApplyRangeBorders(CellStyle first, CellStyle second, CellStyle third)
        {
            if (Config2.FeatureFlags.IsSet(16892L))
                return;
            if (this.aitf.Columns().Count() > 1)
            {
                int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
                for (int row = firstRow; row < this.rowCount; ++row)
                {
                    string label = (string)this.cellValues[row - firstRow];
                    if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370638L)))
                    {
                        // int.Parse throws on a suffix that is not an integer, which ends the
                        // pass. The level is 1-based, e.g. a suffix of 2 gives level 2 and slot 2.
                        int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370664L).Length));
                        int slot = level;
                        // The styles are packed in argument order, so slot 1 maps to first, slot 2
                        // to second and slot 3 to third.
                        CellStyle[] styles = new CellStyle[3];
                        styles[0] = first;
                        styles[1] = second;
                        styles[2] = third;
                        object[] result = this.ResolveHeaderStyle(slot, styles);
                        CellStyle style = (CellStyle)result[0];
                        int styleId = (int)result[1];
                        // A null style means the level was zero or below or the resolver's flag
                        // was set, and such rows are left untouched.
                        if (style != null)
                        {
                            // CountVisibleBefore takes the zero-based level index, so level 1
                            // passes 0, and its result is the first column of the run.
                            int firstColumn = this.CountVisibleBefore(level - 1);
                            for (int column = firstColumn; column < this.columnCount; ++column)
                            {
                                DisplayOptions2 options = new DisplayOptions2();
                                this.SetVerticalFlags(options, column, firstColumn, this.columnCount - 1);
                                options.ShowRowTotals = true;
                                options.ShowColumnTotals = true;
                                PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, styleId, this.cellBorderTables[row, column]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same label decoding and style choice as ApplyRangeBorders, but with its own
        /// prefix and flag, and the run ends at ColumnBaseIndex - 1 - OriginY instead of at the
        /// last column. If that end lies before the start column, the loop styles nothing.
        /// </summary>
        private void ApplyTrailingRangeBorders(CellStyle first, CellStyle second, CellStyle third)
        {
            if (Config2.FeatureFlags.IsSet(16896L))
                return;
            if (this.aitf.Columns().Count() > 1)
            {
                int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
                for (int row = firstRow; row < this.rowCount; ++row)
                {
                    string label = (string)this.cellValues[row - firstRow];
                    if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370690L)))
                    {
                        int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370716L).Length));
                        int slot = level;
                        CellStyle[] styles = new CellStyle[3];
                        styles[0] = first;
                        styles[1] = second;
                        styles[2] = third;
                        object[] result = this.ResolveHeaderStyle(slot, styles);
                        CellStyle style = (CellStyle)result[0];
                        int styleId = (int)result[1];
                        if (style != null)
                        {
                            int firstColumn = this.CountVisibleBefore(level - 1);
                            // Example: ColumnBaseIndex 4 and OriginY 0 stop the run at column 3,
                            // one before the column whose label is columnHeaderLabels[0] in
                            // ApplyColumnSpans.
                            int lastColumn = this.aitf.ColumnBaseIndex - 1 - this.aitf.OriginY;
                            for (int column = firstColumn; column <= lastColumn; ++column)
                            {
                                DisplayOptions2 options = new DisplayOptions2();
                                // SetVerticalFlags receives lastColumn here instead of columnCount
                                // - 1, matching the shorter run.
                                this.SetVerticalFlags(options, column, firstColumn, lastColumn);
                                options.ShowRowTotals = true;
                                options.ShowColumnTotals = true;
                                PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, styleId, this.cellBorderTables[row, column]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like ApplyRangeBorders, but each of the three styles comes with its own BoneId,
        /// which ResolveCombinedStyle returns as the style id instead of a fixed number. Runs only
        /// when its flag is set and there is more than one column item.
        /// </summary>
        private void ApplyCombinedBorders(CellStyle first, BoneId firstKind, CellStyle second, BoneId secondKind, CellStyle third, BoneId thirdKind)
        {
            if (!Config2.FeatureFlags.IsSet(16900L) || this.aitf.Columns().Count() <= 1)
                return;
            int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
            for (int row = firstRow; row < this.rowCount; ++row)
            {
                string label = (string)this.cellValues[row - firstRow];
                if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370742L)))
                {
                    int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370768L).Length));
                    int slot = level;
                    CellStyle[] styles = new CellStyle[3];
                    styles[0] = first;
                    styles[1] = second;
                    styles[2] = third;
                    // The BoneId values are cast to int and kept in the same order as the styles,
                    // so slot 2 yields second together with (int)secondKind.
                    int[] styleIds = new int[3];
                    styleIds[0] = (int)firstKind;
                    styleIds[1] = (int)secondKind;
                    styleIds[2] = (int)thirdKind;
                    object[] result = this.ResolveCombinedStyle(slot, styles, styleIds);
                    CellStyle style = (CellStyle)result[0];
                    int styleId = (int)result[1];
                    if (style != null)
                    {
                        int firstColumn = this.CountVisibleBefore(level - 1);
                        for (int column = firstColumn; column < this.columnCount; ++column)
                        {
                            DisplayOptions2 options = new DisplayOptions2();
                            this.SetVerticalFlags(options, column, firstColumn, this.columnCount - 1);
                            options.ShowRowTotals = true;
                            options.ShowColumnTotals = true;
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, styleId, this.cellBorderTables[row, column]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same level-to-slot rule as the other resolvers, but the id comes from styleIds
        /// at the same index as the chosen style, e.g. level 6 returns styles[1] and styleIds[1].
        /// Both arrays need at least three elements whenever the level is positive.
        /// </summary>
        private object[] ResolveCombinedStyle(int slot, CellStyle[] styles, int[] styleIds)
        {
            CellStyle style = null;
            int styleId = 0;
            if (!Config2.FeatureFlags.IsSet(16904L))
            {
                switch (slot)
                {
                    case 1:
                        style = styles[0];
                        styleId = styleIds[0];
                        break;
                    case 2:
                        style = styles[1];
                        styleId = styleIds[1];
                        break;
                    case 3:
                        style = styles[2];
                        styleId = styleIds[2];
                        break;
                    default:
                        if (slot > 0)
                        {
                            if (slot % 2 == 0)
                            {
                                style = styles[1];
                                styleId = styleIds[1];
                            }
                            else
                            {
                                style = styles[2];
                                styleId = styleIds[2];
                            }
                        }
                        break;
                }
            }
            return new object[2]
            {
        style,
        styleId
            };
        }

        /// <summary>
        /// Level mapping used by ApplyRangeBorders and ApplyTrailingRangeBorders, with ids 19, 20
        /// and 21 for the first, second and third style. Level 4 returns the second style with id
        /// 20 and level 9 the third with id 21. Level 0, or a set flag, returns null and 0.
        /// </summary>
        private object[] ResolveHeaderStyle(int slot, CellStyle[] styles)
        {
            CellStyle style = null;
            int styleId = 0;
            if (!Config2.FeatureFlags.IsSet(16908L))
            {
                switch (slot)
                {
                    case 1:
                        style = styles[0];
                        styleId = 19;
                        break;
                    case 2:
                        style = styles[1];
                        styleId = 20;
                        break;
                    case 3:
                        style = styles[2];
                        styleId = 21;
                        break;
                    default:
                        if (slot > 0)
                        {
                            if (slot % 2 == 0)
                            {
                                style = styles[1];
                                styleId = 20;
                            }
                            else
                            {
                                style = styles[2];
                                styleId = 21;
                            }
                        }
                        break;
                }
            }
            return new object[2]
            {
        style,
        styleId
            };
        }

        /// <summary>
        /// Styles the rows above the first data row in two passes, with ids 22 to 24 from
        /// ResolveSpanStyle. First, each column whose header label carries the prefix and a level
        /// gets a run down the rows, from the row equal to the level to the row before the data.
        /// Then each row from 1 to that same last row picks its style from its row number and gets
        /// runs along the columns, broken at labelled columns whose level is not above the row.
        /// Returns early on its flag, when aitf is not frozen, or when there are no row items.
        /// </summary>
        private void ApplyColumnSpans(CellStyle first, CellStyle second, CellStyle third)
        {
            if (Config2.FeatureFlags.IsSet(16912L) || !this.aitf.IsFrozen() || this.aitf.Rows().Count() <= 0)
                return;
            // columnHeaderLabels[0] belongs to this column, so column c reads columnHeaderLabels[c
            // - firstColumn].
            int firstColumn = this.aitf.ColumnBaseIndex - this.aitf.OriginY;
            CellStyle spanStyle = null;
            for (int column = firstColumn; column < this.columnCount; ++column)
            {
                int spanStyleId = 0;
                string label = (string)this.columnHeaderLabels[column - firstColumn];
                if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370794L)))
                {
                    int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370826L).Length));
                    int slot = level;
                    CellStyle[] styles = new CellStyle[3];
                    styles[0] = first;
                    styles[1] = second;
                    styles[2] = third;
                    object[] result = this.ResolveSpanStyle(slot, styles);
                    if (result != null)
                    {
                        spanStyle = (CellStyle)result[0];
                        spanStyleId = (int)result[1];
                    }
                    if (spanStyle != null)
                    {
                        // The run starts at the row whose number equals the level, e.g. level 2
                        // with BaseIndex 5 and OriginX 1 styles rows 2 and 3. A level beyond
                        // endRow styles nothing.
                        int startRow = level;
                        int endRow = this.aitf.BaseIndex - 1 - this.aitf.OriginX;
                        for (int row = startRow; row <= endRow; ++row)
                        {
                            DisplayOptions2 options = new DisplayOptions2();
                            this.SetHorizontalFlags(options, row, startRow, endRow);
                            options.ShowRowHeaders = true;
                            options.ShowColumnHeaders = true;
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], spanStyle, options, spanStyleId, this.cellBorderTables[row, column]);
                        }
                    }
                }
            }
            // Row 0 is left out, and every row from 1 to the row before the data uses its own row
            // number as the slot.
            int firstRow = 1;
            int lastRow = this.aitf.BaseIndex - 1 - this.aitf.OriginX;
            CellStyle rowStyle = null;
            int rowStyleId = 0;
            // When locked, the column range is shortened by the number of header items if aitm is
            // AxisKind.Column and there are several row items, and otherwise by one column.
            int lastColumn = this.columnCount - 1;
            if (this.aitf.GetLocked())
            {
                if (this.aitm == AxisKind.Column)
                {
                    if (this.aitf.Rows().Count() > 1)
                        lastColumn -= this.aitf.Headers().Count();
                }
                else
                    --lastColumn;
            }
            for (int row = firstRow; row <= lastRow; ++row)
            {
                int slot = row;
                CellStyle[] styles = new CellStyle[3];
                styles[0] = first;
                styles[1] = second;
                styles[2] = third;
                object[] result = this.ResolveSpanStyle(slot, styles);
                if (result != null)
                {
                    rowStyle = (CellStyle)result[0];
                    rowStyleId = (int)result[1];
                }
                if (rowStyle != null)
                {
                    // nextStart holds where the next run begins once a break column has been
                    // found, rangeStart and rangeEnd bound the current run, and skipNext passes
                    // over a break column already found by look-ahead.
                    int nextStart = -1;
                    int rangeStart = firstColumn;
                    int rangeEnd = lastColumn;
                    bool skipNext = false;
                    for (int column = firstColumn; column <= lastColumn; ++column)
                    {
                        if (skipNext)
                        {
                            skipNext = false;
                        }
                        else
                        {
                            // The first column processed after a break opens a new run that
                            // reaches to lastColumn.
                            if (nextStart != -1)
                            {
                                rangeStart = nextStart;
                                rangeEnd = lastColumn;
                                nextStart = -1;
                            }
                            string label = (string)this.columnHeaderLabels[column - firstColumn];
                            if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370858L)))
                            {
                                int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370890L).Length));
                                // A labelled column whose level is at most the row number is a
                                // break: it is not styled and the next run starts after it. This
                                // branch catches breaks the look-ahead did not see, e.g. the first
                                // column or the column right after a skipped one.
                                if (level <= row)
                                {
                                    nextStart = column + 1;
                                    continue;
                                }
                            }
                            // Look-ahead: if the next column is a break, this column closes the
                            // run and that column is skipped. Example with columns 3 to 8, row 2
                            // and a level-1 label on column 5: column 3 is styled with bounds 3 to
                            // 8, column 4 shrinks the end to 4, column 5 is skipped, and columns 6
                            // to 8 get bounds 6 to 8.
                            if (column < lastColumn)
                            {
                                label = (string)this.columnHeaderLabels[column + 1 - firstColumn];
                                if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(370922L)))
                                {
                                    int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(370954L).Length));
                                    if (level <= row)
                                    {
                                        skipNext = true;
                                        nextStart = column + 2;
                                        rangeEnd = column;
                                    }
                                }
                            }
                            DisplayOptions2 options = new DisplayOptions2();
                            this.SetVerticalFlags(options, column, rangeStart, rangeEnd);
                            options.ShowRowTotals = true;
                            options.ShowColumnTotals = true;
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], rowStyle, options, rowStyleId, this.cellBorderTables[row, column]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolver for the rows above the data, with ids 22, 23 and 24 for the first, second and
        /// third style. Levels above 3 alternate between the second and third style by parity, and
        /// non-positive levels or a set flag give null and 0.
        /// </summary>
        private object[] ResolveSpanStyle(int slot, CellStyle[] styles)
        {
            CellStyle style = null;
            int styleId = 0;
            if (!Config2.FeatureFlags.IsSet(16916L))
            {
                switch (slot)
                {
                    case 1:
                        style = styles[0];
                        styleId = 22;
                        break;
                    case 2:
                        style = styles[1];
                        styleId = 23;
                        break;
                    case 3:
                        style = styles[2];
                        styleId = 24;
                        break;
                    default:
                        if (slot > 0)
                        {
                            if (slot % 2 == 0)
                            {
                                style = styles[1];
                                styleId = 23;
                            }
                            else
                            {
                                style = styles[2];
                                styleId = 24;
                            }
                        }
                        break;
                }
            }
            return new object[2]
            {
        style,
        styleId
            };
        }

        /// <summary>
        /// For each column item except the last, walks the data rows and styles runs in the output
        /// column that item occupies. Runs break at rows whose label carries a level no greater
        /// than the item's 1-based position. A second loop then handles rows whose label lists
        /// levels joined by '+', styling single cells or runs along the columns for bold items.
        /// Runs only when its flag is clear, aitf is pinned and there are several column items.
        /// </summary>
        private void ApplyGroupedBorders(CellStyle first, CellStyle second, CellStyle third)
        {
            if (Config2.FeatureFlags.IsSet(16920L))
                return;
            if (this.aitf.IsPinned() && this.aitf.Columns().Count() > 1)
            {
                int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
                int lastRow = this.rowCount - 1;
                // When read-only, the row range is shortened by the number of header items if aitm
                // is AxisKind.Row, and otherwise by one row, e.g. rowCount 20 with three header
                // items gives lastRow 16.
                if (this.aitf.IsReadOnly())
                {
                    if (this.aitm == AxisKind.Row)
                    {
                        if (this.aitf.Columns().Count() > 1)
                            lastRow -= this.aitf.Headers().Count();
                    }
                    else
                        --lastRow;
                }
                // outputColumn is the grid column the current item writes to, and startRow is
                // where its row runs begin.
                int outputColumn = 0;
                int startRow = firstRow;
                for (int item = 0; item < this.aitf.Columns().Count() - 1; ++item)
                {
                    TreeItem entry = this.aitf.Columns().ItemAt(item);
                    // A bold item styles nothing here but moves the first row of every later item
                    // down by one. It still takes an output column unless Refreshing() is true.
                    if (entry.Bold())
                    {
                        ++startRow;
                        if (!entry.Refreshing())
                            ++outputColumn;
                    }
                    else
                    {
                        CellStyle style = null;
                        int styleId = 0;
                        int slot = item;
                        CellStyle[] styles = new CellStyle[3];
                        styles[0] = first;
                        styles[1] = second;
                        styles[2] = third;
                        // SelectBorderAndStyle gets the zero-based item index as the slot.
                        object[] result = this.SelectBorderAndStyle(slot, styles);
                        if (result != null)
                        {
                            style = (CellStyle)result[0];
                            styleId = (int)result[1];
                        }
                        // outputColumn advances only when a style was found, so the next item
                        // writes to the same output column when none was.
                        if (style != null)
                        {
                            int nextStart = -1;
                            bool skipNext = false;
                            int rangeStart = startRow;
                            int rangeEnd = lastRow;
                            for (int row = startRow; row <= lastRow; ++row)
                            {
                                if (skipNext)
                                {
                                    skipNext = false;
                                }
                                else
                                {
                                    if (nextStart != -1)
                                    {
                                        rangeStart = nextStart;
                                        rangeEnd = lastRow;
                                        nextStart = -1;
                                    }
                                    // The level checks compare against item + 1, the item's
                                    // 1-based position, so item 0 breaks only at labels whose
                                    // level is 1 or less.
                                    string label = (string)this.cellValues[row - firstRow];
                                    int level;
                                    if (label != null)
                                    {
                                        if (label.StartsWith(Config2.FeatureFlags.GetText(370986L)))
                                        {
                                            level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(371012L).Length));
                                            if (level <= item + 1)
                                            {
                                                nextStart = row + 1;
                                                continue;
                                            }
                                        }
                                        else if (label.StartsWith(Config2.FeatureFlags.GetText(371038L)))
                                        {
                                            // A label with this prefix breaks the run whatever its
                                            // content.
                                            nextStart = row + 1;
                                            continue;
                                        }
                                    }
                                    if (row < lastRow)
                                    {
                                        label = (string)this.cellValues[row + 1 - firstRow];
                                        if (label != null)
                                        {
                                            if (label.StartsWith(Config2.FeatureFlags.GetText(371052L)))
                                            {
                                                level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(371078L).Length));
                                                if (level <= item + 1)
                                                {
                                                    skipNext = true;
                                                    nextStart = row + 2;
                                                    rangeEnd = row;
                                                }
                                            }
                                            else if (label.StartsWith(Config2.FeatureFlags.GetText(371104L)))
                                            {
                                                skipNext = true;
                                                nextStart = row + 2;
                                                rangeEnd = row;
                                            }
                                            else if (label.StartsWith(Config2.FeatureFlags.GetText(371118L)))
                                            {
                                                // A '+' list ends the run at this row without
                                                // skipping the next one, so the next row opens a new
                                                // run. Example with item 1 and a list holding 3 and
                                                // 2: 2 is at most 2, so this row closes its run and
                                                // the following row starts one. A null result from
                                                // ParseIntArray leaves the run unchanged.
                                                char[] separators = new char[1] { '+' };
                                                int[] levels = this.ParseIntArray(label.Substring(Config2.FeatureFlags.GetText(371144L).Length).Split(separators));
                                                if (levels != null)
                                                {
                                                    bool matched = false;
                                                    for (int i = 0; i < levels.Length && !matched; ++i)
                                                        matched = levels[i] <= item + 1;
                                                    if (matched)
                                                    {
                                                        nextStart = row + 1;
                                                        rangeEnd = row;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    DisplayOptions2 options = new DisplayOptions2();
                                    this.SetHorizontalFlags(options, row, rangeStart, rangeEnd);
                                    options.ShowRowHeaders = true;
                                    options.ShowColumnHeaders = true;
                                    PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, outputColumn], style, options, styleId, this.cellBorderTables[row, outputColumn]);
                                }
                            }
                            ++outputColumn;
                        }
                    }
                }
                // Second loop: a row whose label lists levels is handled level by level, unless
                // the list is a single level equal to the number of column items.
                for (int row = firstRow; row <= lastRow; ++row)
                {
                    string label = (string)this.cellValues[row - firstRow];
                    if (label != null && label.StartsWith(Config2.FeatureFlags.GetText(371170L)))
                    {
                        char[] separators = new char[1] { '+' };
                        int[] levels = this.ParseIntArray(label.Substring(Config2.FeatureFlags.GetText(371196L).Length).Split(separators));
                        if (levels != null && (levels.Length != 1 || levels[levels.Length - 1] != this.aitf.Columns().Count()))
                        {
                            for (int index = 0; index < levels.Length; ++index)
                            {
                                // Only bold items are styled here, the ones the first loop
                                // skipped.
                                TreeItem entry = this.aitf.Columns().ItemAt(levels[index] - 1);
                                if (entry.Bold())
                                {
                                    CellStyle style = null;
                                    int styleId = 0;
                                    // The slot is the zero-based item index, the same slot the
                                    // first loop would use for that item.
                                    int slot = levels[index] - 1;
                                    CellStyle[] styles = new CellStyle[3];
                                    styles[0] = first;
                                    styles[1] = second;
                                    styles[2] = third;
                                    object[] result = this.SelectBorderAndStyle(slot, styles);
                                    if (result != null)
                                    {
                                        style = (CellStyle)result[0];
                                        styleId = (int)result[1];
                                    }
                                    if (style != null)
                                    {
                                        int startColumn = this.CountVisibleBefore(levels[index] - 1);
                                        // Every listed level except the last styles only its start
                                        // cell, with all four options set.
                                        if (index != levels.Length - 1)
                                        {
                                            DisplayOptions2 options = new DisplayOptions2();
                                            options.ShowRowTotals = true;
                                            options.ShowColumnTotals = true;
                                            options.ShowRowHeaders = true;
                                            options.ShowColumnHeaders = true;
                                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, startColumn], style, options, styleId, this.cellBorderTables[row, startColumn]);
                                        }
                                        else if (levels[index] != this.aitf.Columns().Count())
                                        {
                                            // The last listed level styles a run from its start
                                            // column to the last column, or to the column before
                                            // ColumnBaseIndex - OriginY when IsSpanClear holds for
                                            // that item. A last level equal to the item count
                                            // styles nothing.
                                            int endColumn = this.columnCount - 1;
                                            if (this.IsSpanClear(levels[index] - 1))
                                                endColumn = this.aitf.ColumnBaseIndex - 1 - this.aitf.OriginY;
                                            for (int column = startColumn; column <= endColumn; ++column)
                                            {
                                                DisplayOptions2 options = new DisplayOptions2();
                                                this.SetVerticalFlags(options, column, startColumn, endColumn);
                                                options.ShowRowTotals = true;
                                                options.ShowColumnTotals = true;
                                                PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, styleId, this.cellBorderTables[row, column]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the single given style, with id DefaultStyle, into the rows that sit just before
        /// certain labelled rows, from column ColumnBaseIndex - 1 - OriginY through the last
        /// column. Runs only when its flag is set and there is more than one column item.
        /// </summary>
        private void ApplyOutlineBorders(CellStyle style)
        {
            if (!Config2.FeatureFlags.IsSet(16924L) || this.aitf.Columns().Count() <= 1)
                return;
            int firstColumn = this.aitf.ColumnBaseIndex - 1 - this.aitf.OriginY;
            int lastColumn = this.columnCount - 1;
            int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
            bool hasBorder = false;
            // lastLevel + 1 equals Columns().Count() - 1, the bound the '+' list is checked
            // against.
            int lastLevel = this.aitf.Columns().Count() - 2;
            for (int row = firstRow; row < this.rowCount; ++row)
            {
                hasBorder = false;
                string label = (string)this.cellValues[row - firstRow];
                // Rows whose own label starts with either prefix get nothing, and null-labelled
                // rows are still checked.
                if (label == null || !label.StartsWith(Config2.FeatureFlags.GetText(371222L)) && !label.StartsWith(Config2.FeatureFlags.GetText(371248L)))
                {
                    // The last row has no next row, so it never gets a border here.
                    if (row < this.rowCount - 1)
                    {
                        string nextLabel = (string)this.cellValues[row + 1 - firstRow];
                        if (nextLabel != null)
                        {
                            if (nextLabel.StartsWith(Config2.FeatureFlags.GetText(371262L)))
                                hasBorder = true;
                            else if (nextLabel.StartsWith(Config2.FeatureFlags.GetText(371288L)))
                                hasBorder = true;
                            else if (nextLabel.StartsWith(Config2.FeatureFlags.GetText(371302L)))
                            {
                                // For a '+' list, one level no greater than Columns().Count() - 1
                                // is enough, e.g. with four column items a list holding 3
                                // qualifies and one holding only 4 does not.
                                char[] separators = new char[1] { '+' };
                                int[] levels = this.ParseIntArray(nextLabel.Substring(Config2.FeatureFlags.GetText(371328L).Length).Split(separators));
                                if (levels != null)
                                {
                                    for (int i = 0; i < levels.Length && !hasBorder; ++i)
                                        hasBorder = levels[i] <= lastLevel + 1;
                                }
                            }
                        }
                    }
                    if (hasBorder)
                    {
                        // These cells get only ShowColumnTotals set.
                        DisplayOptions2 options = new DisplayOptions2();
                        options.ShowColumnTotals = true;
                        for (int column = firstColumn; column <= lastColumn; ++column)
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, BorderPainter.DefaultStyle, this.cellBorderTables[row, column]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds styles with ChartStyles.CreateChartStyle003 for labelled data rows and merges
        /// each into the cell at the level's column, with id 25 for level labels and 29 for the
        /// exact-match label. A cell is styled only when some column item is not enabled or when
        /// CountVisibleTrailing is non-zero for that level. Returns early when its flag is set.
        /// </summary>
        private void ApplyTokenFormats()
        {
            if (Config2.FeatureFlags.IsSet(16928L))
                return;
            Runtime2.Workbook2 workbook = this.aitf.Host.Owner.GetSession().GetWorkbook();
            int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
            int lastRow = this.rowCount - 1;
            CellStyle style = null;
            int column = 0;
            int trailing = 0;
            // AllItemsEnabled is evaluated once for the whole pass.
            bool allEnabled = this.AllItemsEnabled(this.aitf.Columns());
            for (int row = firstRow; row <= lastRow; ++row)
            {
                string label = (string)this.cellValues[row - firstRow];
                if (label != null)
                {
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371354L)))
                    {
                        char[] separators = new char[1] { '+' };
                        int[] levels = this.ParseIntArray(label.Substring(Config2.FeatureFlags.GetText(371380L).Length).Split(separators));
                        // Each level in the list styles its own cell, so one row can receive
                        // styles in several columns.
                        for (int index = 0; index < levels.Length; ++index)
                        {
                            column = this.CountVisibleBefore(levels[index] - 1);
                            trailing = this.CountVisibleTrailing(levels[index] - 1);
                            if (!allEnabled || trailing != 0)
                            {
                                // A new style is built for each cell with the trailing count
                                // passed in, and it is merged with default DisplayOptions2.
                                style = ChartStyles.CreateChartStyle003(workbook, trailing);
                                DisplayOptions2 options = new DisplayOptions2();
                                PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, 25, this.cellBorderTables[row, column]);
                            }
                        }
                        // continue stops a list label from also being tested against the other
                        // prefixes.
                        continue;
                    }
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371406L)))
                    {
                        int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(371432L).Length));
                        column = this.CountVisibleBefore(level - 1);
                        trailing = this.CountVisibleTrailing(level - 1);
                        if (!allEnabled || trailing != 0)
                        {
                            style = ChartStyles.CreateChartStyle003(workbook, trailing);
                            DisplayOptions2 options = new DisplayOptions2();
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, 25, this.cellBorderTables[row, column]);
                        }
                        continue;
                    }
                    // The exact-match label styles column 0 with a trailing count of 0 and id 29,
                    // and only when some column item is not enabled.
                    if (label == Config2.FeatureFlags.GetText(371458L))
                    {
                        column = 0;
                        if (!allEnabled)
                        {
                            style = ChartStyles.CreateChartStyle003(workbook, 0);
                            DisplayOptions2 options = new DisplayOptions2();
                            PropertyMerger.ApplyPropertiesByIndex(this.aitf.CellStyles[row, column], style, options, 29, this.cellBorderTables[row, column]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies number formats into aitf.CellStyles, taking each format and format id from an
        /// item's Label() and Size(). Row labels pick column items and write to the level's column
        /// in that row, and column header labels pick row items and write to the row equal to the
        /// level. Finally every cell of the data block takes a header item's format. Returns early
        /// when its flag is set.
        /// </summary>
        private void CopyFormatsFromModel()
        {
            if (Config2.FeatureFlags.IsSet(16932L))
                return;
            this.aitf.Host.Owner.GetSession().GetWorkbook();
            int firstRow = this.aitf.BaseIndex - this.aitf.OriginX;
            int lastRow = this.rowCount - 1;
            int targetColumn = 0;
            for (int row = firstRow; row <= lastRow; ++row)
            {
                string label = (string)this.cellValues[row - firstRow];
                if (label != null)
                {
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371488L)))
                    {
                        char[] separators = new char[1] { '+' };
                        int[] levels = this.ParseIntArray(label.Substring(Config2.FeatureFlags.GetText(371514L).Length).Split(separators));
                        // Row labels may carry a '+' list, so one row can receive formats in
                        // several columns.
                        for (int index = 0; index < levels.Length; ++index)
                        {
                            TreeItem entry = this.aitf.Columns().ItemAt(levels[index] - 1);
                            // Placeholder items are skipped, leaving the cell's existing format.
                            if (!entry.IsPlaceholder())
                            {
                                targetColumn = this.CountVisibleBefore(levels[index] - 1);
                                this.aitf.CellStyles[row, targetColumn].SetNumberFormat(entry.Label());
                                this.aitf.CellStyles[row, targetColumn].SetNumberFormatId(entry.Size());
                            }
                        }
                        continue;
                    }
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371540L)))
                    {
                        int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(371566L).Length));
                        TreeItem entry = this.aitf.Columns().ItemAt(level - 1);
                        if (!entry.IsPlaceholder())
                        {
                            targetColumn = this.CountVisibleBefore(level - 1);
                            this.aitf.CellStyles[row, targetColumn].SetNumberFormat(entry.Label());
                            this.aitf.CellStyles[row, targetColumn].SetNumberFormatId(entry.Size());
                        }
                        continue;
                    }
                    // The exact-match label copies column item 0 into column 0 and needs at least
                    // one column item.
                    if (label == Config2.FeatureFlags.GetText(371592L) && this.aitf.Columns().Count() > 0)
                    {
                        TreeItem entry = this.aitf.Columns().ItemAt(0);
                        targetColumn = 0;
                        this.aitf.CellStyles[row, targetColumn].SetNumberFormat(entry.Label());
                        this.aitf.CellStyles[row, targetColumn].SetNumberFormatId(entry.Size());
                    }
                }
            }
            int firstColumn = this.aitf.ColumnBaseIndex - this.aitf.OriginY;
            int lastColumn = this.columnCount - 1;
            int targetRow = 0;
            for (int column = firstColumn; column <= lastColumn; ++column)
            {
                string label = (string)this.columnHeaderLabels[column - firstColumn];
                if (label != null)
                {
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371622L)))
                    {
                        char[] separators = new char[1] { '+' };
                        int[] levels = this.ParseIntArray(label.Substring(Config2.FeatureFlags.GetText(371654L).Length).Split(separators));
                        for (int index = 0; index < levels.Length; ++index)
                        {
                            TreeItem entry = this.aitf.Rows().ItemAt(levels[index] - 1);
                            if (!entry.IsPlaceholder())
                            {
                                // The level is used directly as the row index, e.g. level 2 writes
                                // row 2 of this column.
                                targetRow = levels[index];
                                this.aitf.CellStyles[targetRow, column].SetNumberFormat(entry.Label());
                                this.aitf.CellStyles[targetRow, column].SetNumberFormatId(entry.Size());
                            }
                        }
                        continue;
                    }
                    if (label.StartsWith(Config2.FeatureFlags.GetText(371686L)))
                    {
                        int level = int.Parse(label.Substring(Config2.FeatureFlags.GetText(371718L).Length));
                        TreeItem entry = this.aitf.Rows().ItemAt(level - 1);
                        if (!entry.IsPlaceholder())
                        {
                            targetRow = level;
                            this.aitf.CellStyles[targetRow, column].SetNumberFormat(entry.Label());
                            this.aitf.CellStyles[targetRow, column].SetNumberFormatId(entry.Size());
                        }
                        continue;
                    }
                    // The exact-match header label copies row item 0 into row 1.
                    if (label == Config2.FeatureFlags.GetText(371750L) && this.aitf.Rows().Count() > 0)
                    {
                        TreeItem entry = this.aitf.Rows().ItemAt(0);
                        targetRow = 1;
                        this.aitf.CellStyles[1, column].SetNumberFormat(entry.Label());
                        this.aitf.CellStyles[1, column].SetNumberFormatId(entry.Size());
                    }
                }
            }
            // With no header items the method ends after the label passes.
            if (this.aitf.Headers().Count() <= 0)
                return;
            int headerCount = this.aitf.Headers().Count();
            for (int column = firstColumn; column <= lastColumn; ++column)
            {
                // Header items repeat across the columns by position, e.g. two header items with
                // firstColumn 3 give item 0 to columns 3, 5 and 7 and item 1 to columns 4 and 6.
                TreeItem header = this.aitf.Headers().ItemAt((column - firstColumn) % headerCount);
                // This pass runs last, so within rows firstRow to lastRow and columns firstColumn
                // to lastColumn it replaces formats written by the earlier passes.
                for (int row = firstRow; row <= lastRow; ++row)
                {
                    this.aitf.CellStyles[row, column].SetNumberFormat(header.Label());
                    this.aitf.CellStyles[row, column].SetNumberFormatId(header.Size());
                }
            }
        }
    }
}
