/*
 * Turns a list of App.Control.ControlState selections into [row, column] int pairs appended to a
 * caller-supplied ArrayList for border painting. SplitByOrientation sorts the states into row,
 * column and filter lists in item-position order. FilterIndices starts from BuildIndexList and
 * narrows it with RemoveMatchingIndices to indices into leftGroups (rows) or aiur (columns). The
 * Append methods map those indices, or item values, onto absolute coordinates measured from aitf's
 * BaseIndex, ColumnBaseIndex, OriginX, OriginY, EndX and EndY. They share the fields aitf, aitm,
 * aitn, leftGroups and aiur, and most methods gate their work on a Config2 feature flag.
 */
using System;
namespace Spreadsheet.Borders
{
    internal partial class BorderPainter
    {
        /// <summary>
        /// Appends cells for a range selection. With both includeRows and includeColumns, it adds
        /// cells counted back from EndX or EndY by aitf.Headers().GetCount(). With only
        /// includeRows, it targets columns chosen from column states; with only includeColumns, it
        /// targets rows chosen from row states. In the single-axis cases an empty states list
        /// selects the whole BaseIndex..EndX by ColumnBaseIndex..EndY rectangle. A failed
        /// IsReadOnly or IsColumnReadOnly check appends nothing.
        /// </summary>
        private void AppendRangeCells(System.Collections.ArrayList states, System.Collections.ArrayList cells, App.Options3.CellOptions options, bool includeRows, bool includeColumns)
        {
            // When flag 16980 is set, no cells are appended.
            if (Config2.FeatureFlags.IsSet(16980))
                return;
            if (includeRows)
            {
                if (includeColumns)
                {
                    // The combined case goes on only when both IsReadOnly and IsColumnReadOnly are
                    // true.
                    if (!aitf.IsReadOnly() || !aitf.IsColumnReadOnly())
                        return;
                    System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
                    System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
                    System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
                    SplitByOrientation(states, rowStates, columnStates, filterStates);
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    int stateIndex;
                    App.Control.ControlState state;
                    int itemIndex;
                    int valueIndex;
                    int[] cell;
                    // aitm picks which item values are mapped: only rowStates is read for Row and
                    // only columnStates for Column.
                    if (aitm == Axes2.AxisKind.Row)
                    {
                        stateIndex = 0;
                        for (; stateIndex < rowStates.Count; stateIndex++)
                        {
                            state = (App.Control.ControlState)rowStates[stateIndex];
                            for (itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                                values.Add((int)state.Items[itemIndex]);
                        }
                        // If no row state has items, values is empty and no cell is added.
                        for (valueIndex = 0; valueIndex < values.Count; valueIndex++)
                        {
                            cell = new int[2];
                            // Maps item value v onto the last Headers().GetCount() rows ending at
                            // EndX: EndX 20 with 3 headers gives row 18 for v 0 and row 20 for v
                            // 2.
                            cell[0] = aitf.EndX - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                            cell[1] = aitf.EndY;
                            cells.Add(cell);
                        }
                        return;
                    }
                    if (aitm == Axes2.AxisKind.Column)
                    {
                        stateIndex = 0;
                        for (; stateIndex < columnStates.Count; stateIndex++)
                        {
                            state = (App.Control.ControlState)columnStates[stateIndex];
                            for (itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                                values.Add((int)state.Items[itemIndex]);
                        }
                        for (valueIndex = 0; valueIndex < values.Count; valueIndex++)
                        {
                            cell = new int[2];
                            cell[0] = aitf.EndX;
                            // Same mapping on columns: EndY 9 with 2 headers gives column 9 for v
                            // 1 and column 8 for v 0.
                            cell[1] = aitf.EndY - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                            cells.Add(cell);
                        }
                        return;
                    }
                    // When aitm is neither Row nor Column, only the corner cell (EndX, EndY) is
                    // added.
                    int[] corner;
                    corner = new int[2];
                    corner[0] = aitf.EndX;
                    corner[1] = aitf.EndY;
                    cells.Add(corner);
                    return;
                }
            }
            // Reached only when includeColumns is false, because every path in the combined block
            // above returns.
            if (includeRows)
            {
                // This branch needs IsReadOnly; IsColumnReadOnly is not checked here.
                if (!aitf.IsReadOnly())
                    return;
                System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
                System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
                System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
                int row;
                int column;
                int[] cell;
                // With no states, every cell in the rectangle is added row by row: BaseIndex 2,
                // EndX 3, ColumnBaseIndex 5 and EndY 6 give (2,5), (2,6), (3,5), (3,6).
                if (states.Count == 0)
                {
                    row = aitf.BaseIndex;
                    for (; row <= aitf.EndX; row++)
                    {
                        column = aitf.ColumnBaseIndex;
                        for (; column <= aitf.EndY; column++)
                        {
                            cell = new int[2];
                            cell[0] = row;
                            cell[1] = column;
                            cells.Add(cell);
                        }
                    }
                    return;
                }
                SplitByOrientation(states, rowStates, columnStates, filterStates);
                // Without column states there are no target columns, so nothing is added.
                if (columnStates.Count == 0)
                    return;
                // FilterIndices reads the last entry of columnStates, which is why the empty check
                // above must come first; it may also remove that last entry.
                System.Collections.ArrayList indices = FilterIndices(columnStates, Axes2.AxisKind.Column, options.IsHidden);
                if (aitm == Axes2.AxisKind.Row)
                {
                    // Mapping row values also needs at least one row state.
                    if (rowStates.Count <= 0)
                    {
                        return;
                    }
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    for (int stateIndex = 0; stateIndex < rowStates.Count; stateIndex++)
                    {
                        App.Control.ControlState state = (App.Control.ControlState)rowStates[stateIndex];
                        for (int itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                            values.Add((int)state.Items[itemIndex]);
                    }
                    // Every filtered column index is paired with every row value, grouped by
                    // column index: two indices and three values give six cells.
                    for (int i = 0; i < indices.Count; i++)
                    {
                        for (int j = 0; j < values.Count; j++)
                        {
                            int[] target;
                            target = new int[2];
                            target[0] = aitf.EndX - aitf.Headers().GetCount() + 1 + (int)values[j];
                            target[1] = aitf.ColumnBaseIndex + (int)indices[i];
                            cells.Add(target);
                        }
                    }
                    return;
                }
                // For aitm other than Row, one cell per column index is added on row EndX.
                for (int i = 0; i < indices.Count; i++)
                {
                    int[] target;
                    target = new int[2];
                    target[0] = aitf.EndX;
                    target[1] = aitf.ColumnBaseIndex + (int)indices[i];
                    cells.Add(target);
                }
                return;
            }
            // Reached only when includeRows is false; mirrors the branch above with rows and
            // columns swapped.
            if (includeColumns && aitf.IsColumnReadOnly())
            {
                System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
                System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
                System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
                // Here states are split before the empty check; an empty list splits into empty
                // lists, so the result is the same.
                SplitByOrientation(states, rowStates, columnStates, filterStates);
                int row;
                int column;
                int[] cell;
                if (states.Count == 0)
                {
                    row = aitf.BaseIndex;
                    for (; row <= aitf.EndX; row++)
                    {
                        column = aitf.ColumnBaseIndex;
                        for (; column <= aitf.EndY; column++)
                        {
                            cell = new int[2];
                            cell[0] = row;
                            cell[1] = column;
                            cells.Add(cell);
                        }
                    }
                    return;
                }
                if (rowStates.Count == 0)
                    return;
                // FilterIndices reads the last row state, so it runs only after the rowStates
                // check.
                System.Collections.ArrayList indices = FilterIndices(rowStates, Axes2.AxisKind.Row, options.IsHidden);
                if (aitm == Axes2.AxisKind.Column)
                {
                    if (columnStates.Count <= 0)
                    {
                        return;
                    }
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    for (int stateIndex = 0; stateIndex < columnStates.Count; stateIndex++)
                    {
                        App.Control.ControlState state = (App.Control.ControlState)columnStates[stateIndex];
                        for (int itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                            values.Add((int)state.Items[itemIndex]);
                    }
                    // Rows BaseIndex + index are paired with every column value counted back from
                    // EndY, grouped by row index.
                    for (int i = 0; i < indices.Count; i++)
                    {
                        for (int j = 0; j < values.Count; j++)
                        {
                            int[] target;
                            target = new int[2];
                            target[0] = aitf.BaseIndex + (int)indices[i];
                            target[1] = aitf.EndY - aitf.Headers().GetCount() + 1 + (int)values[j];
                            cells.Add(target);
                        }
                    }
                    return;
                }
                // For aitm other than Column, one cell per row index is added in column EndY.
                for (int i = 0; i < indices.Count; i++)
                {
                    int[] target;
                    target = new int[2];
                    target[0] = aitf.BaseIndex + (int)indices[i];
                    target[1] = aitf.EndY;
                    cells.Add(target);
                }
            }
        }
        /// <summary>
        /// Appends cells on the near side of the data area. For rows it uses columns from OriginY
        /// up to just before ColumnBaseIndex, on row EndX or on rows mapped from row item values.
        /// For columns it uses rows from firstRow up to just before BaseIndex, on column EndY or on
        /// mapped columns. GetBit8 with Weight/Pattern or Mode/Style narrows that span, and 255
        /// picks only the edge next to the data.
        /// </summary>
        private void AppendExtendedCells(System.Collections.ArrayList states, System.Collections.ArrayList cells, App.Options3.CellOptions options, bool includeRows)
        {
            // Nothing happens unless flag 16984 is set.
            if (Config2.FeatureFlags.IsSet(16984))
            {
                if (includeRows && aitf.IsReadOnly())
                {
                    bool hasValues = false;
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    if (aitm == Axes2.AxisKind.Row)
                    {
                        // hasValues is set even if no row state has items; the value loops then
                        // add no cells instead of falling back to row EndX.
                        hasValues = true;
                        System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
                        System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
                        System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
                        SplitByOrientation(states, rowStates, columnStates, filterStates);
                        for (int stateIndex = 0; stateIndex < rowStates.Count; stateIndex++)
                        {
                            App.Control.ControlState state = (App.Control.ControlState)rowStates[stateIndex];
                            for (int itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                                values.Add((int)state.Items[itemIndex]);
                        }
                    }
                    // With GetBit8, Weight and Pattern choose the target columns; without it,
                    // every column from OriginY to ColumnBaseIndex - 1 is used.
                    if (options.GetBit8())
                    {
                        // Weight 255 selects only the column just before ColumnBaseIndex instead
                        // of a range.
                        if (options.Weight == 255)
                        {
                            int valueIndex;
                            int[] cell;
                            if (hasValues)
                            {
                                valueIndex = 0;
                                for (; valueIndex < values.Count; valueIndex++)
                                {
                                    cell = new int[2];
                                    cell[0] = aitf.EndX - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                    cell[1] = aitf.ColumnBaseIndex - 1;
                                    cells.Add(cell);
                                }
                                return;
                            }
                            int[] edge;
                            edge = new int[2];
                            edge[0] = aitf.EndX;
                            edge[1] = aitf.ColumnBaseIndex - 1;
                            cells.Add(edge);
                            return;
                        }
                        // Inclusive range OriginY + Weight to OriginY + Pattern: OriginY 2, Weight
                        // 1 and Pattern 3 give columns 3, 4 and 5; a Pattern below Weight gives
                        // none.
                        for (int column = aitf.OriginY + options.Weight; column <= aitf.OriginY + options.Pattern; column++)
                            if (hasValues)
                            {
                                for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
                                {
                                    int[] cell;
                                    cell = new int[2];
                                    cell[0] = aitf.EndX - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                    cell[1] = column;
                                    cells.Add(cell);
                                }
                            }
                            else
                            {
                                int[] cell;
                                cell = new int[2];
                                cell[0] = aitf.EndX;
                                cell[1] = column;
                                cells.Add(cell);
                            }
                        return;
                    }
                    // Offsets 0 through ColumnBaseIndex - 1 - OriginY cover the columns from
                    // OriginY to just before ColumnBaseIndex: OriginY 2 and ColumnBaseIndex 5 give
                    // columns 2, 3 and 4.
                    for (int offset = 0; offset <= aitf.ColumnBaseIndex - 1 - aitf.OriginY; offset++)
                        if (hasValues)
                        {
                            for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
                            {
                                int[] cell;
                                cell = new int[2];
                                cell[0] = aitf.EndX - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                cell[1] = aitf.OriginY + offset;
                                cells.Add(cell);
                            }
                        }
                        else
                        {
                            int[] cell;
                            cell = new int[2];
                            cell[0] = aitf.EndX;
                            cell[1] = aitf.OriginY + offset;
                            cells.Add(cell);
                        }
                    return;
                }
                // The column variant applies only when includeRows is false; includeRows true with
                // IsReadOnly false appends nothing.
                if (!includeRows && aitf.IsColumnReadOnly())
                {
                    bool hasValues = false;
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    if (aitm == Axes2.AxisKind.Column)
                    {
                        hasValues = true;
                        System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
                        System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
                        System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
                        SplitByOrientation(states, rowStates, columnStates, filterStates);
                        for (int stateIndex = 0; stateIndex < columnStates.Count; stateIndex++)
                        {
                            App.Control.ControlState state = (App.Control.ControlState)columnStates[stateIndex];
                            for (int itemIndex = 0; itemIndex < state.Items.Count; itemIndex++)
                                values.Add((int)state.Items[itemIndex]);
                        }
                    }
                    // Rows are counted from one past OriginX, or from OriginX itself when
                    // aitf.Columns() is empty.
                    int firstRow = aitf.OriginX + 1;
                    if (aitf.Columns().GetCount() == 0)
                        firstRow = aitf.OriginX;
                    if (options.GetBit8())
                    {
                        // Mode 255 selects only the row just before BaseIndex; any other Mode,
                        // with Style, bounds a range relative to firstRow.
                        if (options.Mode == 255)
                        {
                            int valueIndex;
                            int[] cell;
                            if (hasValues)
                            {
                                valueIndex = 0;
                                for (; valueIndex < values.Count; valueIndex++)
                                {
                                    cell = new int[2];
                                    cell[0] = aitf.BaseIndex - 1;
                                    cell[1] = aitf.EndY - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                    cells.Add(cell);
                                }
                                return;
                            }
                            int[] edge;
                            edge = new int[2];
                            edge[0] = aitf.BaseIndex - 1;
                            edge[1] = aitf.EndY;
                            cells.Add(edge);
                            return;
                        }
                        // With firstRow 4, Mode 0 and Style 2 this visits rows 4, 5 and 6.
                        for (int row = firstRow + options.Mode; row <= firstRow + options.Style; row++)
                            if (hasValues)
                            {
                                for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
                                {
                                    int[] cell;
                                    cell = new int[2];
                                    cell[0] = row;
                                    cell[1] = aitf.EndY - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                    cells.Add(cell);
                                }
                            }
                            else
                            {
                                int[] cell;
                                cell = new int[2];
                                cell[0] = row;
                                cell[1] = aitf.EndY;
                                cells.Add(cell);
                            }
                        return;
                    }
                    // Without GetBit8, every row from firstRow to BaseIndex - 1 is used; if
                    // firstRow is already at or past BaseIndex, nothing is added.
                    for (int row = firstRow; row <= aitf.BaseIndex - 1; row++)
                        if (hasValues)
                        {
                            for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
                            {
                                int[] cell;
                                cell = new int[2];
                                cell[0] = row;
                                cell[1] = aitf.EndY - aitf.Headers().GetCount() + 1 + (int)values[valueIndex];
                                cells.Add(cell);
                            }
                        }
                        else
                        {
                            int[] cell;
                            cell = new int[2];
                            cell[0] = row;
                            cell[1] = aitf.EndY;
                            cells.Add(cell);
                        }
                }
            }
        }
        /// <summary>
        /// Appends cells beside the selected items. Filter states yield one cell each near OriginX
        /// and OriginY. Row states yield filtered row indices crossed with column offsets based on
        /// CountVisibleBefore. Column states yield row offsets starting one past the item position,
        /// crossed with column indices. Selections on both rows and columns yield nothing. GetBit8
        /// with Weight/Pattern or Mode/Style sets the ranges, and 255 picks one edge or maps
        /// indices to group ends with FindNextIndex.
        /// </summary>
        private void AppendNeighborCells(System.Collections.ArrayList states, System.Collections.ArrayList cells, App.Options3.CellOptions options)
        {
            // When flag 16988 is set, no cells are appended.
            if (Config2.FeatureFlags.IsSet(16988))
                return;
            System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
            System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
            System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
            SplitByOrientation(states, rowStates, columnStates, filterStates);
            // No state was sorted into any of the three lists.
            if (rowStates.Count == 0 && columnStates.Count == 0 && filterStates.Count == 0)
            {
                // A single default cell is added only for an empty states list whose options have
                // low nibble 8 and Level 0; it depends on which of Rows(), Columns() and Headers()
                // have items.
                if (states.Count == 0 && options.GetLowNibble() == 8 && options.Level == 0)
                {
                    if (aitf.Columns().GetCount() == 0 && aitf.Rows().GetCount() > 0 && aitf.Headers().GetCount() == 1)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.BaseIndex;
                        cell[1] = aitf.OriginY;
                        cells.Add(cell);
                        return;
                    }
                    if (aitf.Rows().GetCount() == 0 && aitf.Columns().GetCount() > 0 && aitf.Headers().GetCount() == 1)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.OriginX;
                        cell[1] = aitf.ColumnBaseIndex;
                        cells.Add(cell);
                        return;
                    }
                    // With no row and no column items the cell is (OriginX, OriginY); any count
                    // combination not matched above adds nothing.
                    if (aitf.Rows().GetCount() == 0 && aitf.Columns().GetCount() == 0)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.OriginX;
                        cell[1] = aitf.OriginY;
                        cells.Add(cell);
                    }
                }
                return;
            }
            // Filter states take priority and return before any row or column handling.
            if (filterStates.Count > 0)
            {
                for (int i = 0; i < filterStates.Count; i++)
                {
                    int code = ((App.Control.ControlState)filterStates[i]).GetStatusCode();
                    int position = aitf.Items().GetAt(code).GetPosition();
                    int[] cell;
                    cell = new int[2];
                    // Row is OriginX - 1 - footer count + item position: OriginX 10, two footers
                    // and position 0 give row 7; the column is always OriginY + 1.
                    cell[0] = aitf.OriginX - 1 - aitf.Footers().GetCount() + position;
                    cell[1] = aitf.OriginY + 1;
                    cells.Add(cell);
                }
                return;
            }
            // Selections on both axes produce no neighbor cells.
            if (rowStates.Count > 0 && columnStates.Count > 0)
                return;
            if (rowStates.Count > 0)
            {
                // FilterIndices may drop the last entry of rowStates, so the last state is read
                // only after this call.
                System.Collections.ArrayList indices = FilterIndices(rowStates, Axes2.AxisKind.Row, options.IsHidden);
                if (indices.Count == 0)
                    return;
                // The last state left by FilterIndices sets the position; status code -2 uses aitn
                // instead of an item lookup.
                short code = (short)((App.Control.ControlState)rowStates[rowStates.Count - 1]).GetStatusCode();
                int position = 0;
                if (code == -2)
                    position = aitn;
                else
                    position = aitf.Items().GetAt(code).GetPosition();
                // visible is the base column offset, counted from OriginY, for the cells added
                // below.
                int visible = CountVisibleBefore(position);
                System.Collections.ArrayList offsets = new System.Collections.ArrayList();
                // GetOptions other than 1 on a column that is not collapsed selects an offset
                // range; otherwise grouping decides.
                if (((App.Control.ControlState)rowStates[rowStates.Count - 1]).GetOptions() != 1 && !aitf.Columns().GetAt(position).IsCollapsed())
                {
                    if (options.GetBit8())
                    {
                        // Weight 255 picks the single offset ColumnBaseIndex - 1 - OriginY, which
                        // is the column just before ColumnBaseIndex.
                        if (options.Weight == 255)
                            offsets.Add(aitf.ColumnBaseIndex - 1 - aitf.OriginY);
                        else
                        {
                            // visible 2, Weight 0 and Pattern 1 give offsets 2 and 3.
                            for (int offset = visible + options.Weight; offset <= visible + options.Pattern; offset++)
                                offsets.Add(offset);
                        }
                    }
                    else
                    {
                        // Offsets from visible up to, but not including, ColumnBaseIndex -
                        // OriginY: visible 1, OriginY 0 and ColumnBaseIndex 4 give 1, 2 and 3.
                        for (int offset = visible; offset < aitf.ColumnBaseIndex - aitf.OriginY; offset++)
                            offsets.Add(offset);
                    }
                }
                else if (position != aitf.Columns().GetCount() - 1 && aitf.Columns().GetAt(position).IsGrouped())
                {
                    // Reached when the last state has GetOptions 1 or its column is collapsed, and
                    // that column is grouped and not the last one; GetBit8 then decides how
                    // indices or offsets widen.
                    if (options.GetBit8())
                    {
                        if (options.Mode == 255)
                        {
                            if (options.Weight == 255)
                            {
                                // Each index is replaced by the last index of its group, found by
                                // FindNextIndex with the item position as the depth limit.
                                System.Collections.ArrayList nextIndices = new System.Collections.ArrayList();
                                for (int i = 0; i < indices.Count; i++)
                                    nextIndices.Add(FindNextIndex((int)indices[i], position, Axes2.AxisKind.Row));
                                indices = nextIndices;
                                offsets.Add(visible);
                            }
                            else
                            {
                                for (int offset = visible + options.Weight; offset <= visible + options.Pattern; offset++)
                                    offsets.Add(offset);
                            }
                        }
                        else
                        {
                            // Each index i becomes i + Mode through i + Style: index 4 with Mode 0
                            // and Style 2 becomes 4, 5 and 6.
                            System.Collections.ArrayList expanded = new System.Collections.ArrayList();
                            for (int i = 0; i < indices.Count; i++)
                            {
                                for (int delta = options.Mode; delta <= options.Style; delta++)
                                    expanded.Add((int)indices[i] + delta);
                            }
                            indices = expanded;
                            offsets.Add(visible);
                        }
                    }
                    else
                        offsets.Add(visible);
                }
                else
                    offsets.Add(visible);
                // Cross product grouped by index: row BaseIndex + index, column OriginY + offset.
                for (int i = 0; i < indices.Count; i++)
                {
                    for (int j = 0; j < offsets.Count; j++)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.BaseIndex + (int)indices[i];
                        cell[1] = aitf.OriginY + (int)offsets[j];
                        cells.Add(cell);
                    }
                }
            }
            // Both lists non-empty already returned, so at most one of the row and column blocks
            // runs.
            if (columnStates.Count > 0)
            {
                System.Collections.ArrayList indices = FilterIndices(columnStates, Axes2.AxisKind.Column, options.IsHidden);
                if (indices.Count == 0)
                    return;
                short code = (short)((App.Control.ControlState)columnStates[columnStates.Count - 1]).GetStatusCode();
                int position = 0;
                if (code == -2)
                    position = aitn;
                else
                    position = aitf.Items().GetAt(code).GetPosition();
                // Row offsets for column selections start one past the item's position.
                int next = position + 1;
                System.Collections.ArrayList offsets = new System.Collections.ArrayList();
                if (((App.Control.ControlState)columnStates[columnStates.Count - 1]).GetOptions() != 1)
                {
                    if (options.GetBit8())
                    {
                        // Mode 255 picks the single offset BaseIndex - 1 - OriginX, which is the
                        // row just before BaseIndex.
                        if (options.Mode == 255)
                            offsets.Add(aitf.BaseIndex - 1 - aitf.OriginX);
                        else
                        {
                            // next 3 with Mode 0 and Style 1 gives offsets 3 and 4.
                            for (int offset = next + options.Mode; offset <= next + options.Style; offset++)
                                offsets.Add(offset);
                        }
                    }
                    else
                    {
                        // OriginX 1, BaseIndex 4 and position 0 give next 1, offsets 1 and 2, and
                        // so rows 2 and 3.
                        for (int offset = next; offset <= aitf.BaseIndex - 1 - aitf.OriginX; offset++)
                            offsets.Add(offset);
                    }
                }
                else if (options.GetBit8())
                {
                    // For GetOptions 1 with GetBit8, Weight 255 maps each column index to its
                    // group's last index; any other Weight widens each index from Weight through
                    // Pattern.
                    if (options.Weight == 255)
                    {
                        System.Collections.ArrayList nextIndices = new System.Collections.ArrayList();
                        for (int i = 0; i < indices.Count; i++)
                            nextIndices.Add(FindNextIndex((int)indices[i], position, Axes2.AxisKind.Column));
                        indices = nextIndices;
                        offsets.Add(next);
                    }
                    else
                    {
                        System.Collections.ArrayList expanded = new System.Collections.ArrayList();
                        for (int i = 0; i < indices.Count; i++)
                        {
                            for (int delta = options.Weight; delta <= options.Pattern; delta++)
                                expanded.Add((int)indices[i] + delta);
                        }
                        indices = expanded;
                        offsets.Add(next);
                    }
                }
                else
                    offsets.Add(next);
                // Cells are grouped by offset here, the reverse nesting of the row block.
                for (int i = 0; i < offsets.Count; i++)
                {
                    for (int j = 0; j < indices.Count; j++)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.OriginX + (int)offsets[i];
                        cell[1] = aitf.ColumnBaseIndex + (int)indices[j];
                        cells.Add(cell);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the last index of the run after index whose fields are deeper than depth,
        /// reading leftGroups for rows and aiur otherwise. It scans forward and stops just before
        /// the first field with Depth &lt;= depth: depths [0,1,2,2,1] from index 1 with depth 1
        /// return 3. If no such field follows, the final index is returned.
        /// </summary>
        private int FindNextIndex(int index, int depth, Axes2.AxisKind axis)
        {
            System.Collections.ArrayList fields = null;
            if (axis == Axes2.AxisKind.Row)
                fields = leftGroups;
            else
                fields = aiur;
            int i = index + 1;
            for (; i < fields.Count; i++)
            {
                Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)fields[i];
                if (field.Depth <= depth)
                    return i - 1;
            }
            return fields.Count - 1;
        }
        /// <summary>
        /// Scans backward from index - 1 for the nearest field with Depth &lt;= depth and returns
        /// its index, or 0 if none is found; depths [0,1,2,2] from index 3 with depth 1 return 1.
        /// The list is chosen as in FindNextIndex.
        /// </summary>
        private int FindPreviousIndex(int index, int depth, Axes2.AxisKind axis)
        {
            System.Collections.ArrayList fields = null;
            if (axis == Axes2.AxisKind.Row)
                fields = leftGroups;
            else
                fields = aiur;
            int i = index - 1;
            for (; i >= 0; i--)
            {
                Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)fields[i];
                if (field.Depth <= depth)
                    return i;
            }
            return 0;
        }
        /// <summary>
        /// Appends the cross product of filtered row and column indices, or the whole data
        /// rectangle when no state falls on either axis. hidden is passed to FilterIndices and
        /// decides which item kinds survive grouped filtering.
        /// </summary>
        private void AppendAllCells(System.Collections.ArrayList states, System.Collections.ArrayList cells, bool hidden)
        {
            // When flag 16992 is set, no cells are appended.
            if (Config2.FeatureFlags.IsSet(16992))
                return;
            System.Collections.ArrayList rowStates = new System.Collections.ArrayList();
            System.Collections.ArrayList columnStates = new System.Collections.ArrayList();
            System.Collections.ArrayList filterStates = new System.Collections.ArrayList();
            SplitByOrientation(states, rowStates, columnStates, filterStates);
            System.Collections.ArrayList rowIndices = null;
            System.Collections.ArrayList columnIndices = null;
            if (rowStates.Count > 0)
                rowIndices = FilterIndices(rowStates, Axes2.AxisKind.Row, hidden);
            if (columnStates.Count > 0)
                columnIndices = FilterIndices(columnStates, Axes2.AxisKind.Column, hidden);
            // No row or column state: every cell from BaseIndex..EndX by ColumnBaseIndex..EndY is
            // added.
            if (rowIndices == null && columnIndices == null)
            {
                for (int row = aitf.BaseIndex; row <= aitf.EndX; row++)
                {
                    for (int column = aitf.ColumnBaseIndex; column <= aitf.EndY; column++)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = row;
                        cell[1] = column;
                        cells.Add(cell);
                    }
                }
                return;
            }
            // Cells are added only if at least one axis has surviving indices; if every filtered
            // list came back empty, nothing is appended.
            if (rowIndices != null && rowIndices.Count != 0 || columnIndices != null && columnIndices.Count != 0)
            {
                // An axis with no states takes every index from BuildIndexList mode 2, which skips
                // no kind, or just index 0 when aitf.Columns() is empty for rows or aitf.Rows() is
                // empty for columns.
                if (rowIndices == null)
                    if (aitf.Columns().GetCount() == 0)
                    {
                        rowIndices = new System.Collections.ArrayList();
                        rowIndices.Add(0);
                    }
                    else
                        rowIndices = BuildIndexList(Axes2.AxisKind.Row, 2);
                if (columnIndices == null)
                    if (aitf.Rows().GetCount() == 0)
                    {
                        columnIndices = new System.Collections.ArrayList();
                        columnIndices.Add(0);
                    }
                    else
                        columnIndices = BuildIndexList(Axes2.AxisKind.Column, 2);
                // Row BaseIndex + row index is paired with every column ColumnBaseIndex + column
                // index.
                for (int i = 0; i < rowIndices.Count; i++)
                {
                    for (int j = 0; j < columnIndices.Count; j++)
                    {
                        int[] cell;
                        cell = new int[2];
                        cell[0] = aitf.BaseIndex + (int)rowIndices[i];
                        cell[1] = aitf.ColumnBaseIndex + (int)columnIndices[j];
                        cells.Add(cell);
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Builds the candidate index list for an axis and then removes indices that any state does
        /// not match. The mode comes from the last state: 1 or 3 when it, or for a trailing -2
        /// state the one before it, has GetOptions above 1, chosen by Option1; 3 for a grouped row
        /// item that is not in the last column; 0 otherwise. states must be non-empty, and its last
        /// entry may be removed.
        /// </summary>
        private System.Collections.ArrayList FilterIndices(System.Collections.ArrayList states, Axes2.AxisKind axis, bool hidden)
        {
            byte mode = default(byte);
            App.Control.ControlState lastState;
            bool matchDisplay = default(bool);
            int displayIndex = default(int), code, position;
            // With flag 16996 set, mode stays 0 and no display-index match is applied.
            if (Config2.FeatureFlags.IsSet(16996))
            {
            }
            else
            {
                mode = 0;
                lastState = (App.Control.ControlState)states[states.Count - 1];
                matchDisplay = false;
                displayIndex = 0;
                // Option1 on the state decides between mode 1 and mode 3.
                if (((App.Control.ControlState)states[states.Count - 1]).GetOptions() > 1)
                {
                    if (!((App.Control.ControlState)states[states.Count - 1]).Option1)
                        mode = 1;
                    else
                        mode = 3;
                }
                else if ((short)lastState.GetStatusCode() == -2 && states.Count >= 2 && ((App.Control.ControlState)states[states.Count - 2]).GetOptions() > 1)
                {
                    if (!((App.Control.ControlState)states[states.Count - 2]).Option1)
                    {
                        mode = 1;
                        if (lastState.Items.Count > 0)
                        {
                            matchDisplay = true;
                            displayIndex = (int)lastState.Items[0];
                            // The trailing -2 state is consumed: its first item becomes the
                            // display index to match and it is removed from the caller's list, so
                            // later reads of the last state see the one before it.
                            states.RemoveAt(states.Count - 1);
                        }
                    }
                    else
                        mode = 3;
                }
                else if (axis == Axes2.AxisKind.Row && states.Count < aitf.Columns().GetCount())
                {
                    // Only for rows, and only when there are fewer states than entries in
                    // aitf.Columns().
                    code = (short)((App.Control.ControlState)states[states.Count - 1]).GetStatusCode();
                    position = 0;
                    if (code == -2)
                        position = aitn;
                    else
                        position = aitf.Items().GetAt(code).GetPosition();
                    // Mode 3 needs a real item (code >= 0) that is grouped and not in the last
                    // column position.
                    if (code >= 0 && position < aitf.Columns().GetCount() - 1 && aitf.Items().GetAt(code).IsGrouped())
                        mode = 3;
                }
            }
            System.Collections.ArrayList indices = BuildIndexList(axis, mode);
            if (indices.Count == 0)
                return indices;
            // Only the final state is checked with isLast true, which adds the exact-level rule in
            // mode 3.
            for (int i = 0; i < states.Count; i++)
                if (i == states.Count - 1)
                    RemoveMatchingIndices((App.Control.ControlState)states[i], indices, axis, true, mode, matchDisplay, displayIndex);
                else
                    RemoveMatchingIndices((App.Control.ControlState)states[i], indices, axis, false, mode, matchDisplay, displayIndex);
            if (mode == 3)
            {
                short lastCode = (short)((App.Control.ControlState)states[states.Count - 1]).GetStatusCode();
                // For a grouped, non-innermost last item, indices are narrowed by kind: with
                // hidden, kinds other than Regular, Total and GrandTotal survive; otherwise only
                // Regular does.
                if (lastCode != -2 && aitf.Items().GetAt(lastCode).IsGrouped() && !aitf.Items().GetAt(lastCode).IsInnermost())
                {
                    System.Collections.ArrayList filtered = new System.Collections.ArrayList();
                    for (int i = 0; i < indices.Count; i++)
                    {
                        Fields2.FieldDescriptor field = axis == Axes2.AxisKind.Row ? (Fields2.FieldDescriptor)leftGroups[(int)indices[i]] : (Fields2.FieldDescriptor)aiur[(int)indices[i]];
                        if (hidden)
                        {
                            if (field.Kind != FieldKinds.ItemKind.Regular && field.Kind != FieldKinds.ItemKind.Total && field.Kind != FieldKinds.ItemKind.GrandTotal)
                                filtered.Add(indices[i]);
                        }
                        else if (field.Kind == FieldKinds.ItemKind.Regular)
                            filtered.Add(indices[i]);
                    }
                    // An empty narrowed list is discarded, so the indices from before the
                    // narrowing are kept.
                    if (filtered.Count > 0)
                        indices = filtered;
                }
            }
            return indices;
        }
        /// <summary>
        /// Removes from indices every field the state does not select. For a state with items, a
        /// field survives only if its value at the state's level matches an item, or its display
        /// index does for status codes -2 and 254. When Option2 is set, fields that are not visible
        /// measures are removed as well.
        /// </summary>
        private void RemoveMatchingIndices(App.Control.ControlState state, System.Collections.ArrayList indices, Axes2.AxisKind axis, bool isLast, byte mode, bool matchDisplay, int displayIndex)
        {
            if (Config2.FeatureFlags.IsSet(17000))
                return;
            // Indices are gathered first and removed afterwards, so the loop over indices does not
            // change the list it walks.
            System.Collections.ArrayList removed = new System.Collections.ArrayList();
            if (state.Items.Count > 0)
            {
                for (int i = 0; i < indices.Count; i++)
                {
                    bool remove = true;
                    Fields2.FieldDescriptor field = null;
                    if (axis == Axes2.AxisKind.Row)
                        field = (Fields2.FieldDescriptor)leftGroups[(int)indices[i]];
                    else
                        field = (Fields2.FieldDescriptor)aiur[(int)indices[i]];
                    short code = (short)state.GetStatusCode();
                    int position = 0;
                    // Codes -2 and 254 take position aitn instead of an item lookup.
                    if (code != -2 && code != 254)
                        position = aitf.Items().GetAt(code).GetPosition();
                    else
                        position = aitn;
                    // Checked in order, each rule removes the index: a display index mismatch when
                    // matchDisplay is set, a Level other than position + 1 for the last state in
                    // mode 3, or a field whose Level is at or below position.
                    if (matchDisplay && field.GetDisplayIndex() != displayIndex)
                        remove = true;
                    else if (isLast && mode == 3 && position != field.Level - 1)
                        remove = true;
                    else if (position > field.Level - 1)
                        remove = true;
                    else
                    {
                        for (int k = 0; k < state.Items.Count; k++)
                        {
                            if (code != -2 && code != 254)
                            {
                                // LevelValues is indexed by position: a field with Level 3 and
                                // position 1 survives if LevelValues[1] equals any item.
                                if (field.LevelValues[position] == (int)state.Items[k])
                                {
                                    remove = false;
                                    break;
                                }
                            }
                            else if (field.GetDisplayIndex() == (int)state.Items[k])
                            {
                                remove = false;
                                break;
                            }
                        }
                    }
                    if (remove)
                        removed.Add(indices[i]);
                }
            }
            // This pass applies even when the state has no items.
            if (state.Option2)
            {
                for (int i = 0; i < indices.Count; i++)
                {
                    int index = (int)indices[i];
                    Fields2.FieldDescriptor field = null;
                    if (axis == Axes2.AxisKind.Row)
                        field = (Fields2.FieldDescriptor)leftGroups[index];
                    else
                        field = (Fields2.FieldDescriptor)aiur[index];
                    if (!field.IsVisibleMeasure())
                        removed.Add(index);
                }
            }
            // ArrayList.Remove drops the first equal boxed int; an index added by both passes is
            // simply not found the second time.
            for (int k = 0; k < removed.Count; k++)
                indices.Remove(removed[k]);
        }
        /// <summary>
        /// Lists the indices of leftGroups (rows) or aiur (columns) whose Kind fits mode: 1 keeps
        /// kinds other than Regular, Total and GrandTotal, 0 keeps only Regular, 3 drops Total for
        /// rows only, and any other value keeps every index.
        /// </summary>
        private System.Collections.ArrayList BuildIndexList(Axes2.AxisKind axis, byte mode)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            int index = 0;
            // With flag 17004 unset, non-row axes return here, and an axis that is neither Row nor
            // Column gets an empty list; with it set, the leftGroups loop below runs for any axis.
            if (!Config2.FeatureFlags.IsSet(17004))
            {
                result = new System.Collections.ArrayList();
                if (axis != Axes2.AxisKind.Row)
                {
                    if (axis == Axes2.AxisKind.Column)
                    {
                        for (int i = 0; i < aiur.Count; i++)
                        {
                            Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)aiur[i];
                            if (mode == 1)
                            {
                                if (field.Kind == FieldKinds.ItemKind.Regular || field.Kind == FieldKinds.ItemKind.Total || field.Kind == FieldKinds.ItemKind.GrandTotal)
                                    continue;
                            }
                            else if (mode == 0 && field.Kind != FieldKinds.ItemKind.Regular)
                                continue;
                            result.Add(i);
                        }
                    }
                    return result;
                }
            }
            for (; index < leftGroups.Count; index++)
            {
                Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)leftGroups[index];
                if (mode == 1)
                {
                    if (field.Kind == FieldKinds.ItemKind.Regular || field.Kind == FieldKinds.ItemKind.Total || field.Kind == FieldKinds.ItemKind.GrandTotal)
                        continue;
                }
                else if (mode == 0)
                {
                    if (field.Kind != FieldKinds.ItemKind.Regular)
                        continue;
                }
                else if (mode == 3 && field.Kind == FieldKinds.ItemKind.Total)
                    continue;
                result.Add(index);
            }
            return result;
        }
        /// <summary>
        /// Distributes states into rowStates, columnStates and filterStates, each kept in
        /// item-position order by InsertSorted. A state with status code -2 or 254 goes to the list
        /// chosen by aitm, at position aitn; any other state goes by its item's Axis, and axes
        /// other than Row, Column and Filter are dropped. Nothing is added unless flag 17008 is
        /// set.
        /// </summary>
        private void SplitByOrientation(System.Collections.ArrayList states, System.Collections.ArrayList rowStates, System.Collections.ArrayList columnStates, System.Collections.ArrayList filterStates)
        {
            if (Config2.FeatureFlags.IsSet(17008))
            {
                for (int i = 0; i < states.Count; i++)
                {
                    App.Control.ControlState state = (App.Control.ControlState)states[i];
                    short code = (short)state.GetStatusCode();
                    if (code != -2 && code != 254)
                    {
                        Axes2.AxisKind axis = aitf.Items().GetAt(code).Axis;
                        if (axis == Axes2.AxisKind.Row)
                            InsertSorted(aitf.Items().GetAt(code).GetPosition(), state, rowStates);
                        else if (axis == Axes2.AxisKind.Column)
                            InsertSorted(aitf.Items().GetAt(code).GetPosition(), state, columnStates);
                        else if (axis == Axes2.AxisKind.Filter)
                            InsertSorted(aitf.Items().GetAt(code).GetPosition(), state, filterStates);
                        continue;
                    }
                    // When aitm is neither Row nor Column, a -2 or 254 state is dropped.
                    if (aitm == Axes2.AxisKind.Row)
                        InsertSorted(aitn, state, rowStates);
                    else
                        if (aitm == Axes2.AxisKind.Column)
                        InsertSorted(aitn, state, columnStates);
                }
            }
        }
        /// <summary>
        /// Inserts state before the first entry whose position is strictly greater, so equal
        /// positions keep arrival order: positions [1, 3] plus a new 3 become [1, 3, 3], and plus a
        /// new 2 become [1, 2, 3]. It runs only when flag 17012 is set.
        /// </summary>
        private void InsertSorted(int position, App.Control.ControlState state, System.Collections.ArrayList list)
        {
            if (Config2.FeatureFlags.IsSet(17012))
            {
                bool inserted = false;
                for (int i = 0; i < list.Count; i++)
                {
                    App.Control.ControlState other = (App.Control.ControlState)list[i];
                    int otherPosition = 0;
                    short code = (short)other.GetStatusCode();
                    // Positions of existing entries are recomputed from their status codes, using
                    // aitn for -2 and 254.
                    if (code != -2 && code != 254)
                        otherPosition = aitf.Items().GetAt(code).GetPosition();
                    else
                        otherPosition = aitn;
                    if (position < otherPosition)
                    {
                        list.Insert(i, state);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                    list.Add(state);
            }
        }
        /// <summary>
        /// Replaces null with the string returned by Config2.FeatureFlags.GetString(372012);
        /// non-null values come back with the same value.
        /// </summary>
        private object NormalizeValue(object value)
        {
            if (value == null)
                return Config2.FeatureFlags.GetString(372012);
            if (value is System.DateTime)
                return (System.DateTime)value;
            return value;
        }
    }
}
