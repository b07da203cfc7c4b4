/*
 * Lays out a pivot-style grid on a sheet through the shared aitg cell resolver, reading axis
 * entries and headers from aitf. BuildLayoutKeys walks the aith and aiti node trees into key and
 * descriptor lists, assigning bottomGroups and columnItems, which the writers then iterate.
 * ComputeLayoutBounds derives EndX, EndY, ogq, ogs and BaseIndex from OriginX and OriginY.
 * WriteRowItems and WriteColumnItems write the axis labels, and WriteValueCells and WriteDataCells
 * fill the body from filtered source rows. ResetHeaderLabels rebuilds two label tables by
 * recursive walks that share the aitx and aity slot counters.
 */
using System;
using System.Collections;
using awt = Axes2;
using bcb = States;
using aud = FieldKinds;

namespace Spreadsheet.Borders
{
    using Cells = global::Cells;
    internal partial class BorderPainter
    {
        /// <summary>
        /// For each descriptor in bottomGroups, index i fixes the sheet row (row + i) and each
        /// level fixes the column (column + level). Values come from aitf.Columns() entry `level`,
        /// whose child is chosen by field.ajax[level]. The method does nothing when atbg(17016) is
        /// true.
        /// </summary>
        private void WriteRowItems(int row, int column)
        {
            if (Config2.FeatureFlags.atbg(17016)) return;
            for (int i = 0; i < bottomGroups.Count; i++)
            {
                Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)bottomGroups[i];
                // Descriptors of Kind 14 produce no cells at all.
                if (field.Kind != (aud.ItemKind)14)
                {
                    // level starts at ajat, the first level this descriptor owns. ajax is indexed
                    // by level, so ajax[ajat] picks the child of axis entry ajat.
                    int level = field.ajat;
                    // The nested ifs have no braces, so the else-if chain directly below pairs
                    // with IsVisibleMeasure(), and the later `else if (field.IsVisibleMeasure())`
                    // pairs with IsCollapsed(). In this collapsed branch a hidden descriptor
                    // writes FormatName() at column, not column + level.
                    if (field.IsCollapsed())
                        if (field.IsVisibleMeasure())
                        {
                            // Only one cell is written for a collapsed measure, at level ajat,
                            // whatever Level is.
                            Cells.Cell item = aitf.Columns().GetAt(level).Children().ItemAt(field.ajax[level]);
                            // Below aitn the label is the value, the atbh(372030) text and the
                            // header chosen by GetDisplayIndex(). For example, with ajat 0 and
                            // aitn 2 the header text is appended; with ajat 2 the kind name is
                            // appended instead.
                            if (field.ajat < aitn)
                            {
                                int headerIndex = field.GetDisplayIndex();
                                aitg.ResolveCell(row + i, column + level, false).SetText(NormalizeValue(item.Value()) + Config2.FeatureFlags.atbh(372030) + aitf.Headers().GetAt(headerIndex).Text());
                            }
                            else aitg.ResolveCell(row + i, column + level, false).SetText(NormalizeValue(item.Value()) + field.GetKindName());
                        }
                        else if (field.IsHidden()) aitg.ResolveCell(row + i, column, false).SetText(aitf.FormatName());
                        else
                        {
                            // Writes levels ajat through Level - 1. The level equal to aitn
                            // receives the header text instead of an axis value; every other level
                            // receives the normalized child value through SetValue, not SetText.
                            level = field.ajat;
                            for (; level < field.Level; level++)
                            {
                                if (level == aitn)
                                {
                                    int headerIndex = field.GetDisplayIndex();
                                    aitg.ResolveCell(row + i, column + level, false).SetText(aitf.Headers().GetAt(headerIndex).Text());
                                }
                                else
                                {
                                    int childIndex = field.ajax[level];
                                    Cells.Cell item = aitf.Columns().GetAt(level).Children().ItemAt(childIndex);
                                    aitg.ResolveCell(row + i, column + level, false).SetValue(NormalizeValue(item.Value()));
                                }
                            }
                        }
                    else if (field.IsVisibleMeasure())
                    {
                        // A non-collapsed measure gets its kind name appended, with no header
                        // text, even when ajat is below aitn.
                        Cells.Cell item = aitf.Columns().GetAt(level).Children().ItemAt(field.ajax[level]);
                        aitg.ResolveCell(row + i, column + level, false).SetText(NormalizeValue(item.Value()) + field.GetKindName());
                    }
                    else if (field.IsHidden()) aitg.ResolveCell(row + i, column + level, false).SetText(aitf.FormatName());
                    else
                    {
                        // Same level walk as the collapsed case, but with no header slot at aitn.
                        // A value can also move left into the previous level's column, as the
                        // comment below describes.
                        level = field.ajat;
                        for (; level < field.Level; level++)
                        {
                            int childIndex = field.ajax[level];
                            Cells.Cell item = aitf.Columns().GetAt(level).Children().ItemAt(childIndex);
                            object value = NormalizeValue(item.Value());
                            // When the previous level's axis entry is both Bold and Refreshing,
                            // the value moves one column left into that level's column. The level
                            // > 0 test keeps GetAt(level - 1) in range.
                            if (level > 0 && aitf.Columns().GetAt(level - 1).Bold() && aitf.Columns().GetAt(level - 1).Refreshing())
                            {
                                Evaluation2.Cell target = aitg.ResolveCell(row + i, column + level - 1, false);
                                target.SetValue(value);
                                // Only a shifted DateTime value gets a style with number format
                                // index 14. A DateTime written in the normal else branch gets no
                                // style.
                                if (value is System.DateTime)
                                {
                                    Formatting3.CellStyle style = new Formatting3.CellStyle();
                                    style.SetNumberFormatIndex(14);
                                    target.ApplyStyle(style);
                                }
                            }
                            else aitg.ResolveCell(row + i, column + level, false).SetValue(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors WriteRowItems with the axes swapped: descriptor index i fixes the column (column
        /// + i), level fixes the row (row + level), and values come from aitf.Rows(). Unlike
        /// WriteRowItems, the body runs only when atbg(17020) is true, and no descriptor kind is
        /// skipped.
        /// </summary>
        private void WriteColumnItems(int row, int column)
        {
            if (Config2.FeatureFlags.atbg(17020))
            {
                // When aitt is false, no descriptors are written. Instead the header texts go
                // across a single row starting at column; with no headers, the atbg-style text
                // atbh(372036) goes alone into (row, column).
                if (!aitt)
                {
                    // The initial 1 is never read, because both paths either return or overwrite
                    // count with Headers().Count().
                    int count = 1;
                    if (aitf.Headers().Count() == 0)
                    {
                        aitg.ResolveCell(row, column, false).SetText(Config2.FeatureFlags.atbh(372036));
                        return;
                    }
                    count = aitf.Headers().Count();
                    for (int k = 0; k < count; k++) aitg.ResolveCell(row, column + k, false).SetText(aitf.Headers().GetAt(k).Text());
                    return;
                }
                for (int i = 0; i < columnItems.Count; i++)
                {
                    Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)columnItems[i];
                    int level = field.ajat;
                    // As in WriteRowItems, the unbraced nested ifs pair the first else-if chain
                    // with IsVisibleMeasure(). A hidden collapsed descriptor writes into `row`,
                    // not row + level. It writes FormatName() when Item() is null, and otherwise
                    // atbh(372056) followed by its header text.
                    if (field.IsCollapsed())
                        if (field.IsVisibleMeasure())
                        {
                            Cells.Cell item = aitf.Rows().GetAt(level).Children().ItemAt(field.ajax[level]);
                            // The header text is appended only when ajat is below aitn, joined by
                            // atbh(372050). Otherwise the kind name follows the value.
                            if (field.ajat < aitn)
                            {
                                int headerIndex = field.GetDisplayIndex();
                                aitg.ResolveCell(row + level, column + i, false).SetText(NormalizeValue(item.Value()) + Config2.FeatureFlags.atbh(372050) + aitf.Headers().GetAt(headerIndex).Text());
                            }
                            else aitg.ResolveCell(row + level, column + i, false).SetText(NormalizeValue(item.Value()) + field.GetKindName());
                        }
                        else if (field.IsHidden())
                            if (aitf.Item() == null) aitg.ResolveCell(row, column + i, false).SetText(aitf.FormatName());
                            else aitg.ResolveCell(row, column + i, false).SetText(Config2.FeatureFlags.atbh(372056) + aitf.Headers().GetAt(field.GetDisplayIndex()).Text());
                        else
                        {
                            // The level equal to aitn gets header text. The other levels get the
                            // Rows() child chosen by ajax[level], one row per level.
                            level = field.ajat;
                            for (; level < field.Level; level++)
                            {
                                if (level == aitn)
                                {
                                    int headerIndex = field.GetDisplayIndex();
                                    aitg.ResolveCell(row + level, column + i, false).SetText(aitf.Headers().GetAt(headerIndex).Text());
                                }
                                else
                                {
                                    int childIndex = field.ajax[level];
                                    Cells.Cell item = aitf.Rows().GetAt(level).Children().ItemAt(childIndex);
                                    aitg.ResolveCell(row + level, column + i, false).SetValue(NormalizeValue(item.Value()));
                                }
                            }
                        }
                    else if (field.IsVisibleMeasure())
                    {
                        // A non-collapsed measure writes a single cell at level ajat with the kind
                        // name appended.
                        Cells.Cell item = aitf.Rows().GetAt(level).Children().ItemAt(field.ajax[level]);
                        aitg.ResolveCell(row + level, column + i, false).SetText(NormalizeValue(item.Value()) + field.GetKindName());
                    }
                    else if (field.IsHidden()) aitg.ResolveCell(row + level, column + i, false).SetText(aitf.FormatName());
                    else
                    {
                        // A plain descriptor writes every level from ajat to Level - 1. There is
                        // no left shift for Bold or Refreshing entries here.
                        level = field.ajat;
                        for (; level < field.Level; level++)
                        {
                            int childIndex = field.ajax[level];
                            Cells.Cell item = aitf.Rows().GetAt(level).Children().ItemAt(childIndex);
                            aitg.ResolveCell(row + level, column + i, false).SetValue(NormalizeValue(item.Value()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Answers whether the descriptor's span has anything set, returning true on the first hit.
        /// With atbg(17024) false, it first checks the Visible() cells of levels ajat..Level - 1;
        /// Kind 0 then yields false. For Placement() other than 1 it scans blockedTracks from ajat
        /// + Level; for Placement() 1 it falls through to the aitp scan starting at ajat + Level.
        /// With the flag true, only aitp is scanned, from 0. For example, with ajat 1 and Level 3,
        /// levels 1 and 2 are checked and then tracks from index 4.
        /// </summary>
        private bool IsSpanHidden(Fields2.FieldDescriptor field, Rows.RowCollection rows)
        {
            int start = 0;
            if (!Config2.FeatureFlags.atbg(17024))
            {
                Cells.Cell cell = null;
                for (int level = field.ajat; level < field.Level; level++)
                {
                    // cell is reassigned per level, and only its Visible() result matters.
                    cell = rows.GetAt(level).Children().ItemAt(field.ajax[level]);
                    if (cell.Visible())
                    {
                        return true;
                    }
                }
                // Kind 0 stops here, so neither blockedTracks nor aitp is consulted for it.
                if ((int)field.Kind == 0)
                {
                    return false;
                }
                if (rows.Placement() != (awt.AxisKind)1)
                {
                    for (int i = field.ajat + field.Level; i < blockedTracks.Length; i++)
                        if (blockedTracks[i])
                        {
                            return true;
                        }
                    return false;
                }
                // Sets the starting offset so the aitp loop below skips the slots covered by ajat
                // + Level.
                start = field.ajat + field.Level;
            }
            for (; start < aitp.Length; start++)
                if (aitp[start])
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Picks the header that drives a body cell's aggregation. It uses the collapsed row
        /// descriptor's display index first, then the collapsed column descriptor's, then header 0.
        /// It returns null when Headers() is null or empty; WriteDataCells skips the cell in that
        /// case.
        /// </summary>
        private Sessions.TreeItem GetSummaryField(Fields2.FieldDescriptor rowField, Fields2.FieldDescriptor columnField)
        {
            if (aitf.Headers() != null && aitf.Headers().Count() != 0)
            {
                if (rowField != null && rowField.IsCollapsed())
                    return aitf.Headers().GetAt(rowField.GetDisplayIndex());
                if (columnField != null && columnField.IsCollapsed())
                    return aitf.Headers().GetAt(columnField.GetDisplayIndex());
                return aitf.Headers().GetAt(0);
            }
            return null;
        }

        /// <summary>
        /// Fills one body row, a single cell per column item, or one total cell when there are no
        /// column items. It does nothing when atbg(17028) is true. Subtotal cells are built by
        /// reading cells to their left in the same row through aitg.FindCell, so the loop must keep
        /// running in ascending index order for those cells to be written first.
        /// </summary>
        private void WriteValueCells(int row, int column, Fields2.FieldDescriptor rowField, System.Collections.ArrayList sourceRows)
        {
            if (Config2.FeatureFlags.atbg(17028)) return;
            if (rowField != null)
                if (IsSpanHidden(rowField, aitf.Columns())) return;
            // columnAxis holds aitf.Rows(), which is the axis that columnItems descriptors index
            // into through ajax.
            Rows.RowCollection columnAxis = aitf.Rows();
            if (rowField != null)
            {
                if (rowField.Kind == (aud.ItemKind)14) return;
                // A Kind 0 row descriptor is skipped when its Level is shorter than ajax and ajat
                // is not the last ajax index. For example, with ajax length 3, Level 2 and ajat 1,
                // the test 1 != 2 holds and the row is skipped.
                if ((int)rowField.Kind == 0 && rowField.Level < rowField.ajax.Length && rowField.ajat != rowField.ajax.Length - 1)
                    return;
                // Row descriptors filter against Columns() with the flag aitm == 1. Column
                // descriptors below use Rows() with aitm == 2, so both axes narrow sourceRows in
                // turn.
                sourceRows = FilterMatchingRows(sourceRows, rowField, aitm == (awt.AxisKind)1, aitf.Columns());
            }
            if (columnItems != null && columnItems.Count != 0)
            {
                int index = 0;
                for (; index < columnItems.Count; index++)
                {
                    Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)columnItems[index];
                    if (field.IsHidden())
                    {
                        // values and count are filled by TryAddValue. When it returns false for a
                        // non-blank cell, that cell's formatted text is copied as-is and the
                        // backward scan stops.
                        System.Collections.ArrayList values = new System.Collections.ArrayList();
                        string text = null;
                        int count = 0;
                        // If the first Rows() entry is checked, only earlier visible-measure
                        // columns at ajat 0 are gathered. Otherwise every earlier non-measure
                        // column is gathered.
                        if (columnAxis.Count() > 0 && columnAxis.GetAt(0).IsChecked())
                        {
                            int prev = index - 1;
                            for (; prev >= 0; prev--)
                            {
                                Fields2.FieldDescriptor candidate = (Fields2.FieldDescriptor)columnItems[prev];
                                if (candidate.IsVisibleMeasure() && candidate.ajat == 0)
                                {
                                    Evaluation2.Cell cell = aitg.FindCell(row, column + prev);
                                    if (cell != null && !cell.IsBlank() && !Collectors.ValueCollector.TryAddValue(values, cell, ref count))
                                    {
                                        text = cell.GetFormattedText();
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            int prev = index - 1;
                            for (; prev >= 0; prev--)
                            {
                                Fields2.FieldDescriptor candidate = (Fields2.FieldDescriptor)columnItems[prev];
                                if (!candidate.IsVisibleMeasure())
                                {
                                    Evaluation2.Cell cell = aitg.FindCell(row, column + prev);
                                    if (cell != null && !cell.IsBlank() && !Collectors.ValueCollector.TryAddValue(values, cell, ref count))
                                    {
                                        text = cell.GetFormattedText();
                                        break;
                                    }
                                }
                            }
                        }
                        // Copied text takes precedence. Otherwise the gathered values are
                        // aggregated using the Alignment() of the header picked by
                        // GetSummaryField, together with count.
                        if ((object)text != null) aitg.ResolveCell(row, column + index, false).SetText(text);
                        else aitg.ResolveCell(row, column + index, false).SetValue(
                            Aggregates.Aggregator.Aggregate(GetSummaryField(rowField, field).Alignment(), count, values, false));
                    }
                    else if (field.IsVisibleMeasure())
                    {
                        System.Collections.ArrayList values = new System.Collections.ArrayList();
                        string text = null;
                        int count = 0;
                        int level = field.ajat;
                        bool matches = true;
                        // When the next axis entry (level + 1) exists and is checked, earlier
                        // measure columns are summed if their ajax matches this field's on indexes
                        // 0..level. Otherwise earlier non-measure columns are matched the same
                        // way. For example, at level 0 with ajax[0] = 2, only candidates whose
                        // ajax[0] is 2 contribute.
                        if (level != columnAxis.Count() - 1 && columnAxis.GetAt(level + 1).IsChecked())
                        {
                            int prev = index - 1;
                            for (; prev >= 0; prev--)
                            {
                                Fields2.FieldDescriptor candidate = (Fields2.FieldDescriptor)columnItems[prev];
                                if (candidate.IsVisibleMeasure())
                                {
                                    matches = true;
                                    // The comparison includes index `level` itself, so ajat must
                                    // be a valid index into both ajax arrays.
                                    for (int k = 0; k <= level; k++)
                                        if (field.ajax[k] != candidate.ajax[k])
                                        {
                                            matches = false;
                                            break;
                                        }
                                    if (matches)
                                    {
                                        Evaluation2.Cell cell = aitg.FindCell(row, column + prev);
                                        if (cell != null && !cell.IsBlank() && !Collectors.ValueCollector.TryAddValue(values, cell, ref count))
                                        {
                                            text = cell.GetFormattedText();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            int prev = index - 1;
                            for (; prev >= 0; prev--)
                            {
                                Fields2.FieldDescriptor candidate = (Fields2.FieldDescriptor)columnItems[prev];
                                if (candidate.IsVisibleMeasure())
                                    break;
                                matches = true;
                                for (int k = 0; k <= level; k++)
                                    if (field.ajax[k] != candidate.ajax[k])
                                    {
                                        matches = false;
                                        break;
                                    }
                                if (matches)
                                {
                                    Evaluation2.Cell cell = aitg.FindCell(row, column + prev);
                                    if (cell != null && !cell.IsBlank() && !Collectors.ValueCollector.TryAddValue(values, cell, ref count))
                                    {
                                        text = cell.GetFormattedText();
                                        break;
                                    }
                                }
                            }
                        }
                        if ((object)text != null) aitg.ResolveCell(row, column + index, false).SetText(text);
                        else aitg.ResolveCell(row, column + index, false).SetValue(
                            Aggregates.Aggregator.Aggregate(GetSummaryField(rowField, field).Alignment(), count, values, false));
                    }
                    else if (IsSpanHidden(field, aitf.Rows()))
                    {
                        // A column whose span IsSpanHidden reports as set gets BuildEmptyResult
                        // over the FilterRowsNoOp result instead of a computed value.
                        System.Collections.ArrayList filtered = FilterRowsNoOp(sourceRows, field, aitm == (awt.AxisKind)2, aitf.Rows());
                        aitg.ResolveCell(row, column + index, false).SetValue(BuildEmptyResult(filtered, true, rowField, field));
                    }
                    else
                    {
                        System.Collections.ArrayList filtered = FilterMatchingRows(sourceRows, field, aitm == (awt.AxisKind)2, aitf.Rows());
                        // Regular cells are computed from the rows left after both the row and the
                        // column filters, with index 0 and no descriptor, then passed through
                        // NormalizeCellValue.
                        object value = ComputeCellValue(null, null, filtered, true, GetSummaryField(rowField, field), 0, null);
                        value = NormalizeCellValue(value);
                        aitg.ResolveCell(row, column + index, false).SetValue(value);
                    }
                }
                return;
            }
            // With no column items, a single cell at (row, column) receives the value computed
            // over the row-filtered sourceRows.
            object total = ComputeCellValue(null, null, sourceRows, true, GetSummaryField(rowField, null), 0, null);
            total = NormalizeCellValue(total);
            aitg.ResolveCell(row, column, false).SetValue(total);
        }

        /// <summary>
        /// A result equal to atbh(372072) is replaced only when aitf.GetFlagB() is true: by 0 when
        /// Subtitle equals atbh(372090), otherwise by Subtitle itself. All other values, including
        /// null, pass through unchanged.
        /// </summary>
        private object NormalizeCellValue(object value)
        {
            if (value != null && value.Equals(Config2.FeatureFlags.atbh(372072)))
                if (aitf.GetFlagB())
                    if (aitf.Subtitle().Equals(Config2.FeatureFlags.atbh(372090)))
                        value = 0;
                    else
                        value = aitf.Subtitle();
            return value;
        }

        /// <summary>
        /// Body writer used when atbg(17032) is true. It records aiue as row minus aitf.BaseIndex.
        /// Unlike WriteValueCells, it passes each column's index and descriptor to
        /// ComputeCellValue, and it writes nothing for a column whose GetSummaryField result is
        /// null.
        /// </summary>
        private void WriteDataCells(int row, int column, Fields2.FieldDescriptor rowField, System.Collections.ArrayList sourceRows)
        {
            if (Config2.FeatureFlags.atbg(17032))
            {
                aiue = row - aitf.BaseIndex;
                Sessions.TreeItem summary = null;
                System.Collections.ArrayList filtered = null;
                if (rowField != null)
                {
                    if (rowField.Kind == (aud.ItemKind)14) return;
                    // The else binds to the inner if. With sourceRows null, a row is built from
                    // PendingWires only for a non-measure descriptor whose GetSortIndex() is
                    // inside Columns() and names a Strikethrough entry; otherwise the method
                    // returns. A non-null sourceRows skips this check.
                    if (sourceRows == null)
                        if (!rowField.IsVisibleMeasure() && rowField.GetSortIndex() < aitf.Columns().Count() && aitf.Columns().GetAt(rowField.GetSortIndex()).Strikethrough())
                            sourceRows = FilterMatchingRows(PendingWires, rowField, aitm == (awt.AxisKind)1, aitf.Columns());
                        else
                            return;
                }
                if (columnItems != null && columnItems.Count != 0)
                {
                    for (int i = 0; i < columnItems.Count; i++)
                    {
                        Fields2.FieldDescriptor field = (Fields2.FieldDescriptor)columnItems[i];
                        summary = GetSummaryField(rowField, field);
                        if (summary != null)
                        {
                            // sourceRows can still be null here only when rowField is null. In
                            // that case each column filters PendingWires directly.
                            if (sourceRows == null)
                                filtered = FilterMatchingRows(PendingWires, field, aitm == (awt.AxisKind)2, aitf.Rows());
                            else
                                filtered = FilterMatchingRows(sourceRows, field, aitm == (awt.AxisKind)2, aitf.Rows());
                            object value = ComputeCellValue(null, null, filtered, true, summary, i, field);
                            value = NormalizeCellValue(value);
                            aitg.ResolveCell(row, column + i, false).SetValue(value);
                        }
                    }
                    return;
                }
                // Without column items, one cell at (row, column) is written, and only when a
                // header exists.
                summary = GetSummaryField(rowField, null);
                if (summary != null)
                {
                    object value = ComputeCellValue(null, null, sourceRows, true, summary, 0, null);
                    value = NormalizeCellValue(value);
                    aitg.ResolveCell(row, column, false).SetValue(value);
                }
            }
        }

        /// <summary>
        /// Appends one entry to each of aiul, rightWires and aiun, so the three lists stay
        /// index-aligned. aiul receives a copy of key, while the descriptors receive key as passed;
        /// the aiun descriptor also receives aiun itself.
        /// </summary>
        private void AddRowKey(int[] key)
        {
            aiul.Add(key.Clone());
            rightWires.Add(new Fields2.FieldDescriptor(key));
            aiun.Add(new Fields2.FieldDescriptor(key, aiun));
        }

        /// <summary>
        /// Same three-list append as AddRowKey, but the rightWires descriptor is built with the
        /// children list and true.
        /// </summary>
        private void AddKeyWithChildren(int[] key, System.Collections.ArrayList children)
        {
            aiul.Add(key.Clone());
            rightWires.Add(new Fields2.FieldDescriptor(key, children, true));
            aiun.Add(new Fields2.FieldDescriptor(key, aiun));
        }

        /// <summary>
        /// Runs only when atbg(17036) is true. For each non-empty axis, it builds a seed key of 4 +
        /// entry count slots, sets slots 4 onward to 32767, and sets bit 4096 in slot 3 when aitm
        /// matches that axis. It then points the working lists at the aitf and field lists before
        /// walking. For example, 3 Columns() entries give a 7-slot key with slots 4..6 at 32767.
        /// </summary>
        private void BuildLayoutKeys()
        {
            if (Config2.FeatureFlags.atbg(17036))
            {
                bool hasPlaceholder = false;
                if (aitf.Columns().Count() > 0)
                {
                    int[] rowKey = new int[4 + aitf.Columns().Count()];
                    for (int i = 0; i < aitf.Columns().Count(); i++)
                    {
                        Sessions.TreeItem item = aitf.Columns().GetAt(i);
                        // hasPlaceholder is not reset between axes, so a placeholder among
                        // Columns() also passes true into the Rows() walk.
                        if (item.IsPlaceholder()) hasPlaceholder = true;
                        rowKey[4 + i] = 32767;
                    }
                    if (aitm == (awt.AxisKind)1) rowKey[3] |= 4096;
                    // The chained assignments make aiul, rightWires and aiun the same list objects
                    // as aitf.Segments, bottomGroups and leftGroups. Anything appended to the
                    // working lists during WalkNodes therefore lands in those lists.
                    aitf.Segments = aiul = new System.Collections.ArrayList();
                    bottomGroups = rightWires = new System.Collections.ArrayList();
                    leftGroups = aiun = new System.Collections.ArrayList();
                    WalkNodes(aith, aitf.Columns(), rowKey, 0, hasPlaceholder);
                }
                else
                {
                    // With no Columns(), Segments and leftGroups become empty lists, but
                    // bottomGroups keeps whatever list it already held.
                    aitf.Segments = aiul = new System.Collections.ArrayList();
                    leftGroups = new System.Collections.ArrayList();
                }
                if (aitf.Rows().Count() > 0)
                {
                    int[] columnKey = new int[4 + aitf.Rows().Count()];
                    for (int i = 0; i < aitf.Rows().Count(); i++)
                    {
                        Sessions.TreeItem item = aitf.Rows().GetAt(i);
                        if (item.IsPlaceholder()) hasPlaceholder = true;
                        columnKey[4 + i] = 32767;
                    }
                    if (aitm == (awt.AxisKind)2) columnKey[3] |= 4096;
                    // The same aliasing applies to the row axis: aiul, rightWires and aiun now
                    // feed aitf.Links, columnItems and aiur.
                    aitf.Links = aiul = new System.Collections.ArrayList();
                    columnItems = rightWires = new System.Collections.ArrayList();
                    aiur = aiun = new System.Collections.ArrayList();
                    WalkNodes(aiti, aitf.Rows(), columnKey, 0, hasPlaceholder);
                }
                else
                {
                    aitf.Links = aiul = new System.Collections.ArrayList();
                    aiur = new System.Collections.ArrayList();
                }
            }
        }

        /// <summary>
        /// Returns 0 for border styles 2 through 11 and 1 for every other value.
        /// ComputeLayoutBounds uses 0 to start the grid at OriginX instead of OriginX + 1.
        /// </summary>
        private int GetLayoutVariant()
        {
            switch (aitf.GetBorderStyle())
            {
                default:
                    return 1;
                case (bcb.AssemblyKind)2:
                case (bcb.AssemblyKind)3:
                case (bcb.AssemblyKind)4:
                case (bcb.AssemblyKind)5:
                case (bcb.AssemblyKind)6:
                case (bcb.AssemblyKind)7:
                case (bcb.AssemblyKind)8:
                case (bcb.AssemblyKind)9:
                case (bcb.AssemblyKind)10:
                case (bcb.AssemblyKind)11:
                    return 0;
            }
        }

        /// <summary>
        /// Sets EndX, EndY, ogq, ogs and BaseIndex relative to OriginX and OriginY. It does nothing
        /// when atbg(17040) is true. When aitu is set, a fixed block is used: with origin (0, 0)
        /// this gives EndX 13, EndY 6, ogq 1, BaseIndex 1 and ogs 1.
        /// </summary>
        private void ComputeLayoutBounds()
        {
            if (Config2.FeatureFlags.atbg(17040)) return;
            int originX = aitf.OriginX;
            int originY = aitf.OriginY;
            if (aitu)
            {
                aitf.EndX = originX + 13;
                aitf.EndY = originY + 6;
                aitf.ogq = originX + 1;
                aitf.BaseIndex = originX + 1;
                aitf.ogs = originY + 1;
                return;
            }
            int start = originX + 1;
            // start falls back to originX in three cases: layout variant 0, IsHeaderShown() false, or a
            // single Rows() entry with Index -2 while ohj is set and IsDirty() is false.
            if (GetLayoutVariant() == 0 || !aitf.IsHeaderShown() || (aitf.Rows().Count() == 1 && aitf.Rows().GetAt(0).Index == -2 && aitf.ohj && !aitf.IsDirty()))
                start = originX;
            // The aitt branch sizes the grid from the Rows() count and from Links and Segments,
            // which BuildLayoutKeys fills.
            if (aitt)
            {
                // With no headers and no style, the extent is 14 wide and 6 tall from origin plus
                // aitw. BaseIndex advances by the Rows() count, with a minimum of 1. For example,
                // originX 5 with 3 entries gives BaseIndex 8.
                if (aitf.Headers().Count() == 0 && !aitf.GetUseStyle())
                {
                    aitf.EndX = originX + 13;
                    aitf.EndY = originY + aitw + 5;
                    aitf.ogq = start;
                    aitf.BaseIndex = originX + (aitf.Rows().Count() == 0 ? 1 : aitf.Rows().Count());
                    aitf.ogs = originY + aitw;
                    return;
                }
                aitf.ogs = originY + aitw;
                // ogq moves one past start only when Rows() is empty, the grid is dirty or the
                // algorithm is 5, and Item() is not of kind 1.
                if (aitf.Rows().Count() == 0
                    && (aitf.IsDirty() || aitf.Host.opd.BookName().GetAlgorithm() == (cnu.AlgorithmKind)5)
                    && (aitf.Item() == null || aitf.Item().Kind != (awt.AxisKind)1))
                    aitf.ogq = start + 1;
                else
                    aitf.ogq = start;
                if (aitf.Rows().Count() != 0)
                {
                    // EndY spans one row per Links entry, falling back to the Rows() count when
                    // Links is empty. For example, ogs 10 with 4 links gives EndY 13.
                    aitf.EndY = aitf.ogs + aitf.Links.Count - 1;
                    if (aitf.Links.Count == 0)
                        aitf.EndY = aitf.ogs + aitf.Rows().Count() - 1;
                    // Given operator precedence, the condition is false only when IsHeaderShown()
                    // is false, or when Item() has kind 2, exactly one Rows() entry exists and ohj
                    // is set. For example, originX 2 with 2 entries normally gives BaseIndex 5.
                    if (aitf.IsHeaderShown() && (aitf.Item() == null || (aitf.Item() != null && aitf.Item().Kind != (awt.AxisKind)2 || (aitf.Rows().Count() > 1 || !aitf.ohj && aitf.Rows().Count() == 1 && aitf.Item() != null && aitf.Item().Kind == (awt.AxisKind)2))))
                        aitf.BaseIndex = originX + aitf.Rows().Count() + 1;
                    else
                        aitf.BaseIndex = originX + aitf.Rows().Count();
                }
                else
                {
                    // With no Rows() entries, EndY reaches 6 rows past ogs only when there are no
                    // headers and the grid is dirty.
                    if (aitf.Headers().Count() == 0 && aitf.IsDirty())
                        aitf.EndY = aitf.ogs + 6;
                    else
                        aitf.EndY = aitf.ogs;
                    // This parses as (!IsDirty() and algorithm 6 or 8) or Item() of kind 1. When
                    // it holds, BaseIndex stays at start; otherwise it moves one further.
                    if (!aitf.IsDirty() && (aitf.Host.opd.BookName().GetAlgorithm() == (cnu.AlgorithmKind)6 || aitf.Host.opd.BookName().GetAlgorithm() == (cnu.AlgorithmKind)8) || aitf.Item() != null && aitf.Item().Kind == (awt.AxisKind)1)
                        aitf.BaseIndex = start;
                    else
                        aitf.BaseIndex = start + 1;
                }
                // EndX covers one column per Segments entry. For example, BaseIndex 4 with 5
                // segments gives EndX 8. With no Columns() and no headers the grid is 14 wide;
                // otherwise it is a single column.
                if (aitf.Columns().Count() != 0)
                {
                    aitf.EndX = aitf.BaseIndex + aitf.Segments.Count - 1;
                }
                else if (aitf.Headers().Count() == 0)
                {
                    aitf.EndX = aitf.BaseIndex + 13;
                }
                else
                {
                    aitf.EndX = aitf.BaseIndex;
                }
            }
            else
            {
                // The non-aitt branch. With no headers and no style, ogq and BaseIndex both take
                // start, and the height is 6 rows from originY + aitw.
                if (aitf.Headers().Count() == 0 && !aitf.GetUseStyle())
                {
                    aitf.EndX = originX + 13;
                    aitf.ogq = aitf.BaseIndex = start;
                    aitf.ogs = originY + aitw;
                    aitf.EndY = originY + 5 + aitw;
                    return;
                }
                aitf.ogs = originY + aitw;
                aitf.ogq = start;
                // EndY spans one row per header. For example, 3 headers give ogs + 2. Zero headers
                // can reach this line only when GetUseStyle() is true, and then EndY equals ogs.
                aitf.EndY = aitf.ogs + (aitf.Headers().Count() == 0 ? 0 : aitf.Headers().Count() - 1);
                // Here BaseIndex ignores start and is always originX + 1.
                aitf.BaseIndex = originX + 1;
                if (aitf.Columns().Count() != 0)
                {
                    aitf.EndX = aitf.BaseIndex + aitf.Segments.Count - 1;
                }
                else
                {
                    aitf.EndX = aitf.BaseIndex;
                }
            }
        }

        /// <summary>
        /// The counters are reset before the walks because both builders use aitx and aity as the
        /// next free slot and write into fresh tables. Row labels come from aith over Columns(),
        /// and column labels come from aiti over Rows().
        /// </summary>
        private void ResetHeaderLabels()
        {
            aitx = 0;
            aity = 0;
            cellValues = new System.Collections.Hashtable();
            columnHeaderLabels = new System.Collections.Hashtable();
            BuildRowHeaderLabels(aith, aitf.Columns(), 0);
            BuildColumnHeaderLabels(aiti, aitf.Rows(), 0);
        }

        /// <summary>
        /// Fills cellValues depth-first, one numbered slot per leaf, enabled node or subtotal, with
        /// labels suffixed by depth + 1. It does nothing when atbg(17044) is true. A slot that
        /// already holds a label with the tested prefix is extended rather than replaced.
        /// </summary>
        private void BuildRowHeaderLabels(PivotNodes.PivotNode node, Rows.RowCollection rows, int depth)
        {
            if (Config2.FeatureFlags.atbg(17044)) return;
            if (node != null && node.ajan != null && node.ajan.Count != 0)
            {
                for (int i = 0; i < node.ajan.Count; i++)
                {
                    PivotNodes.PivotNode child = (PivotNodes.PivotNode)node.ajan[i];
                    // Leaf level: the child fills exactly one slot.
                    if (depth + 1 == rows.Count())
                    {
                        string label = (string)cellValues[aitx];
                        if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372096)))
                            cellValues[aitx] = label + Config2.FeatureFlags.atbh(372122) + (depth + 1);
                        else
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372128) + (depth + 1);
                        aitx++;
                    }
                    else if (child.ajak.Enabled())
                    {
                        string label = (string)cellValues[aitx];
                        if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372154)))
                            cellValues[aitx] = label + Config2.FeatureFlags.atbh(372180) + (depth + 1);
                        else
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372186) + (depth + 1);
                        // The slot of each enabled child is recorded in routes. An Underlined axis
                        // entry at this depth adds one more slot after it.
                        routes.Add(aitx);
                        aitx++;
                        Sessions.TreeItem item = rows.GetAt(depth);
                        if (item.Underlined())
                        {
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372212);
                            aitx++;
                        }
                    }
                    else
                    {
                        Sessions.TreeItem item = rows.GetAt(depth);
                        string label = (string)cellValues[aitx];
                        if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372226)))
                            cellValues[aitx] = label + Config2.FeatureFlags.atbh(372252) + (depth + 1);
                        else
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372258) + (depth + 1);
                        // aitx advances before recursing only when the axis entry is Bold.
                        // Otherwise the child's first label is written into this same slot, which
                        // is why existing labels are extended rather than replaced.
                        if (item.Bold()) aitx++;
                        BuildRowHeaderLabels(child, rows, depth + 1);
                    }
                }
                // At the root, grand-total slots are added only when IsReadOnly() is true. With
                // aitm 1 there is one slot per header, provided Columns() has more than one entry;
                // otherwise a single slot is added.
                if (depth == 0)
                {
                    if (!aitf.IsReadOnly()) return;
                    if (aitm == (awt.AxisKind)1)
                    {
                        if (aitf.Columns().Count() <= 1) return;
                        int count = aitf.Headers().Count();
                        for (int k = 0; k < count; k++)
                        {
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372284);
                            aitx++;
                        }
                    }
                    else
                    {
                        cellValues[aitx] = Config2.FeatureFlags.atbh(372314);
                        aitx++;
                    }
                    return;
                }
                // Below the root, the parent axis entry rows[depth - 1] decides the subtotal slots
                // after this node's children.
                if (depth + 1 <= rows.Count())
                {
                    Sessions.TreeItem parent = rows.GetAt(depth - 1);
                    if (!parent.IsFlagsClear())
                    {
                        if (aitm == (awt.AxisKind)1)
                        {
                            // No subtotal is added when ImageIndex() equals aitn or aitn - 1.
                            // Below aitn, one slot is added per header; above aitn, one slot is
                            // added unless the parent is both Bold and Strikethrough.
                            if (parent.ImageIndex() - aitn != -1 && parent.ImageIndex() != aitn)
                            {
                                if (parent.ImageIndex() < aitn)
                                {
                                    int count = aitf.Headers().Count();
                                    for (int k = 0; k < count; k++) {
                                        cellValues[aitx] = Config2.FeatureFlags.atbh(372344) + depth;
                                        aitx++;
                                    }
                                }
                                else if ((parent.Bold() && !parent.Strikethrough()) || !parent.Bold())
                                {
                                    cellValues[aitx] = Config2.FeatureFlags.atbh(372370) + depth;
                                    aitx++;
                                }
                            }
                        }
                        else if ((parent.Bold() && !parent.Strikethrough()) || !parent.Bold())
                        {
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372396) + depth;
                            aitx++;
                        }
                    }
                    // An Underlined parent adds a trailing slot unless the previous slot already
                    // holds atbh(372422). This read assumes at least one slot was written before
                    // it.
                    if (parent.Underlined())
                    {
                        string previous = (string)cellValues[aitx - 1];
                        if (previous == null || previous != Config2.FeatureFlags.atbh(372422))
                        {
                            cellValues[aitx] = Config2.FeatureFlags.atbh(372436);
                            aitx++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column-axis counterpart of BuildRowHeaderLabels, filling columnHeaderLabels through
        /// aity. It runs only when atbg(17048) is true. It records no routes and adds no Underlined
        /// slots. A non-leaf, non-enabled child always recurses without advancing aity, so the
        /// child's first label shares its slot.
        /// </summary>
        private void BuildColumnHeaderLabels(PivotNodes.PivotNode node, Rows.RowCollection rows, int depth)
        {
            if (Config2.FeatureFlags.atbg(17048))
            {
                if (node != null && node.ajan != null && node.ajan.Count != 0)
                {
                    for (int i = 0; i < node.ajan.Count; i++)
                    {
                        PivotNodes.PivotNode child = (PivotNodes.PivotNode)node.ajan[i];
                        if (depth + 1 == rows.Count())
                        {
                            string label = (string)columnHeaderLabels[aity];
                            if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372450)))
                                columnHeaderLabels[aity] = label + Config2.FeatureFlags.atbh(372482) + (depth + 1);
                            else
                                columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372488) + (depth + 1);
                            aity++;
                        }
                        else if (child.ajak.Enabled())
                        {
                            string label = (string)columnHeaderLabels[aity];
                            if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372520)))
                                columnHeaderLabels[aity] = label + Config2.FeatureFlags.atbh(372552) + (depth + 1);
                            else
                                columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372558) + (depth + 1);
                            // Enabled children take one slot, with no extra slot for an Underlined
                            // entry.
                            aity++;
                        }
                        else
                        {
                            string label = (string)columnHeaderLabels[aity];
                            if ((object)label != null && label.StartsWith(Config2.FeatureFlags.atbh(372590)))
                                columnHeaderLabels[aity] = label + Config2.FeatureFlags.atbh(372622) + (depth + 1);
                            else
                                columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372628) + (depth + 1);
                            BuildColumnHeaderLabels(child, rows, depth + 1);
                        }
                    }
                    if (depth == 0)
                    {
                        // Grand-total slots here depend on IsColumnReadOnly() rather than IsReadOnly().
                        if (!aitf.IsColumnReadOnly()) return;
                        if (aitm == (awt.AxisKind)2)
                        {
                            if (aitf.Rows().Count() <= 1) return;
                            int count = aitf.Headers().Count();
                            for (int k = 0; k < count; k++) {
                                columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372660);
                                aity++;
                            }
                        }
                        else
                        {
                            columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372696);
                            aity++;
                        }
                        return;
                    }
                    // Subtotal slots below the root depend on the parent axis entry rows[depth -
                    // 1]. Only a parent whose flags are not clear adds any.
                    if (depth + 1 <= rows.Count())
                    {
                        Sessions.TreeItem parent = rows.GetAt(depth - 1);
                        if (!parent.IsFlagsClear())
                        {
                            if (aitm == (awt.AxisKind)2)
                            {
                                // These two returns skip the subtotal when ImageIndex() equals
                                // aitn - 1 or aitn, matching the row walker's test.
                                if (parent.ImageIndex() - aitn == -1) return;
                                if (parent.ImageIndex() == aitn) return;
                                if (parent.ImageIndex() < aitn)
                                {
                                    int count = aitf.Headers().Count();
                                    for (int k = 0; k < count; k++) {
                                        columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372732) + depth;
                                        aity++;
                                    }
                                    return;
                                }
                                // Above aitn, exactly one subtotal slot is added, with no Bold or
                                // Strikethrough test.
                                columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372764) + depth;
                                aity++;
                                return;
                            }
                            // For aitm values other than 2, every parent whose flags are not clear
                            // adds one slot, whatever its style.
                            columnHeaderLabels[aity] = Config2.FeatureFlags.atbh(372796) + depth;
                            aity++;
                        }
                    }
                }
            }
        }
    }
}
