/*
 * Turns a flat list of source records into row and column trees of pivot nodes, trims those trees,
 * and computes the aggregate shown for any node. BuildAxes hands PendingWires to BuildNodes, which
 * splits a parent's records among one child per axis item, prunes the children by rank or filter,
 * and recurses one axis level deeper. Both pruning methods and ReorderNodes score a child through
 * ComputeCellValue, which either evaluates a stored formula or runs ValueCollector.CollectValues
 * and then Aggregator.Aggregate. Pruned children set IsMarked on their records, and later scoring
 * passes skipMarked so those records drop out of the totals. The orders in aius and aiut, filled
 * by ComputeOrders, are shared by every BuildNodes call, while FieldDescriptor unpacks a packed
 * int array and CellStyle keeps its state and flags in step with its owning document.
 */
using Metadata9 = zj;
namespace Spreadsheet.Borders {
    internal partial class BorderPainter {
        static BorderPainter()
        {
            // Runs once per type, before its first use, so DefaultStyle is 50 until other code
            // assigns it.
            DefaultStyle = 50;
        }

        /// <summary>
        /// Adds to parent one child per cell of the axis item at level, takes each child's records
        /// from parent.Records, prunes the children, then recurses into qualifying children at
        /// level + 1. BuildAxes calls it with level 0 on a root whose Records is the whole
        /// PendingWires list, and the recursion stops once level + 1 reaches axis.Count().
        /// </summary>
        private void BuildNodes(PivotNodes.PivotNode parent, Rows.RowCollection axis, int level, bool releaseRecords)
        {
            Sessions.TreeItem item = axis.GetAt(level);
            Grouping2.CellGroup cells = item.Children();
            bool placeholder = item.IsPlaceholder();
            // Stays null unless a sorted order exists for this level; null means cells are taken
            // in their stored order.
            int[] order = null;
            if (item.Collapsible()) {
                // Refills aius and aiut for every collapsible row and column item, not only this
                // one, so the slot read below is current.
                ComputeOrders();
                // Only items with IndentLevel -1 got an entry in ComputeOrders, so other
                // collapsible items keep the stored order.
                if (item.IndentLevel() == -1)
                    if (axis.Placement() == Axes2.AxisKind.XLColumns) {
                        // Both arrays stay null until some item has qualified, so a null check is
                        // needed before indexing.
                        if (aiut != null)
                            order = aiut[level];
                    }
                    else {
                        if (aius != null)
                            order = aius[level];
                    }
            }
            // i is the display position; with an order, order[i] picks the cell, so for order {2,
            // 0, 1} the first child is cell 2 and gets ItemIndex 2.
            for (int i = 0; i < cells.CellCount(); i++) {
                global::Cells.Cell cell = null;
                if (order != null)
                    cell = cells.ItemAt(order[i]);
                else
                    cell = cells.ItemAt(i);
                // Placeholder items, and cells whose Visible() is true, fall to the final else and
                // share the parent's records unchanged; other cells get only the records that
                // match them and are dropped when none match.
                if (!placeholder && !cell.Visible())
                    if (cell.Visible()) {
                        PivotNodes.PivotNode node = new PivotNodes.PivotNode();
                        parent.Children.Add(node);
                        node.Item = cell;
                        if (order != null)
                            node.ItemIndex = order[i];
                        else
                            node.ItemIndex = i;
                        node.Records = PendingWires;
                    }
                    else if (item.Source != null && item.Source.fieldGrouping != null) {
                        System.Collections.ArrayList matches = new System.Collections.ArrayList();
                        // fieldGrouping.msg gives the record column compared in SelectRowsByValue;
                        // a negative value means no records match and no child is added.
                        int keyIndex = item.Source.fieldGrouping.msg;
                        // Shared items present selects SelectDateMatches; an absent or empty list
                        // falls back to SelectDateBuckets, which also receives the key column.
                        if (item.Source.sharedItems != null && item.Source.sharedItems.Count != 0) {
                            if (item.Source.sharedItems != null)
                                matches = SelectDateMatches(i, item, cell);
                        }
                        else
                            matches = SelectDateBuckets(i, item, cell, keyIndex);
                        System.Collections.ArrayList found = new System.Collections.ArrayList();
                        System.Collections.ArrayList records = new System.Collections.ArrayList();
                        // records accumulates the hits for each matched value, in match order.
                        for (int j = 0; j < matches.Count; j++) {
                            int value = (int)matches[j];
                            int key = keyIndex;
                            if (key >= 0) {
                                found = SelectRowsByValue(parent.Records, key, value);
                                if (found != null && found.Count != 0)
                                    records.AddRange(found);
                            }
                        }
                        // A child is only created when at least one record matched, so empty
                        // groups never appear in the tree.
                        if (records.Count != 0) {
                            PivotNodes.PivotNode node = new PivotNodes.PivotNode();
                            parent.Children.Add(node);
                            node.Item = cell;
                            if (order != null)
                                node.ItemIndex = order[i];
                            else
                                node.ItemIndex = i;
                            node.Records = records;
                        }
                    }
                    else {
                        // Ungrouped case: a record belongs to the child when its value at column
                        // fieldIndex equals the cell's own index.
                        int cellIndex = cell.Index();
                        int fieldIndex = item.org.ItemId();
                        // A negative field id adds no child for this cell.
                        if (fieldIndex >= 0) {
                            System.Collections.ArrayList records = SelectRowsByValue(parent.Records, fieldIndex, cellIndex);
                            if (records != null && records.Count != 0) {
                                PivotNodes.PivotNode node = new PivotNodes.PivotNode();
                                parent.Children.Add(node);
                                node.Item = cell;
                                if (order != null)
                                    node.ItemIndex = order[i];
                                else
                                    node.ItemIndex = i;
                                node.Records = records;
                            }
                        }
                    }
                else {
                    // The child holds the same list object as the parent, not a copy, so it sees
                    // every parent record, including ones an earlier prune already marked.
                    PivotNodes.PivotNode node = new PivotNodes.PivotNode();
                    parent.Children.Add(node);
                    node.Item = cell;
                    if (order != null)
                        node.ItemIndex = order[i];
                    else
                        node.ItemIndex = i;
                    node.Records = parent.Records;
                }
            }
            // Draggable items get a rank limit: each child is scored by the header at
            // item.Padding(), Droppable() gives the direction and Spacing() the number of children
            // kept.
            if (item.Draggable()) {
                int headerIndex = item.Padding();
                Sessions.TreeItem header = aitf.Headers().GetAt(headerIndex);
                PrunePivotNodes(header, parent, item.Droppable(), item.Spacing());
            }
            // Each tag model whose ordinal equals this item's id applies one more filter to the
            // children just built, in tag order, so later filters see only the survivors of
            // earlier ones.
            if (aitf.GetTag() != null && aitf.GetTag().Count > 0) {
                for (int t = 0; t < aitf.GetTag().Count; t++) {
                    Spreadsheet4.CellModel model = aitf.GetTag().ItemAt(t);
                    int ordinal = model.ordinal;
                    int rowIndex = model.RowIndex();
                    // rowIndex picks the header that scores the children; with no headers the
                    // model is skipped entirely.
                    if (aitf.Headers().Count() != 0) {
                        Sessions.TreeItem header = aitf.Headers().GetAt(rowIndex);
                        Spreadsheet2.Range2 range = model.Formula();
                        if (ordinal == item.ItemId()) {
                            // Models with any style other than CONSOLIDATE or SUBTOTAL are value
                            // filters: an empty style is ignored, and a non-empty one removes
                            // children through PruneNodesByFilter against the model's range.
                            if (model.style != Types.EntryOptions.CONSOLIDATE && model.style != Types.EntryOptions.SUBTOTAL) {
                                if (!Checks.AlignmentStyles.IsNotEmpty(model.style))
                                    continue;
                                PruneNodesByFilter(header, parent, range);
                                continue;
                            }
                            // CONSOLIDATE and SUBTOTAL models carry a rank limit in the first
                            // CONSOLIDATE-kind filter of the range's cell list.
                            Spreadsheet.Cells.CellCollection filters = range.GetCellList();
                            int f;
                            Grid.Filters.ColumnFilter filter = null;
                            for (f = 0; f < filters.Count; f++) {
                                filter = filters.GetCell(f);
                                if (filter.GetKind() == Kinds.EntryKind.CONSOLIDATE)
                                    break;
                            }
                            // The search ran off the end without finding a CONSOLIDATE filter, so
                            // this model changes nothing.
                            if (f == filters.Count)
                                continue;
                            Spreadsheet.Sorting2.SortKey sortKey = (Spreadsheet.Sorting2.SortKey)filter.GetPayload();
                            bool ascending = sortKey.GetAscending();
                            bool percent = sortKey.GetIgnoreCase();
                            int threshold = sortKey.GetThreshold();
                            // GetIgnoreCase() here marks the threshold as a percentage of all
                            // PendingWires records: 10 of 250 records gives a limit of 25, while 1
                            // of 50 gives 0 by integer division and is raised to 1 so at least one
                            // child survives.
                            if (percent) {
                                threshold = (threshold * PendingWires.Count) / 100;
                                if (threshold == 0)
                                    threshold = 1;
                            }
                            PrunePivotNodes(header, parent, ascending, threshold);
                        }
                    }
                }
            }
            // Recursion goes into children whose item is not Enabled(), that still hold records,
            // and only while a deeper axis level exists; the check runs after pruning, so removed
            // children are never expanded.
            for (int i = 0; i < parent.Children.Count; i++) {
                PivotNodes.PivotNode child = (PivotNodes.PivotNode)parent.Children[i];
                if (!child.Item.Enabled() && child.Records != null && (level + 1) != axis.Count())
                    BuildNodes(child, axis, level + 1, releaseRecords);
            }
            // With releaseRecords set, parent.Records is cleared once all children and their
            // subtrees are built; BuildAxes sets it for the row tree only when a column axis also
            // exists.
            if (releaseRecords) {
                for (int i = 0; i < parent.Children.Count; i++) {
                    PivotNodes.PivotNode node = parent;
                    node.Records = null;
                }
            }
        }

        /// <summary>
        /// Writes each footer item's chosen value into the rows just above the body, then wipes
        /// style and content from every existing cell of the body rectangle.
        /// </summary>
        private void FormatCells()
        {
            Evaluation2.Cell cell = null;
            // aitf.oil is overwritten with the current footer count on each call.
            aitf.oil = aitf.Footers().Count();
            if (aitf.oil > 0) {
                // Footers take consecutive rows ending two rows above OriginX: with OriginX 10 and
                // two footers they use rows 7 and 8, written in column OriginY + 1.
                int firstRow = aitf.OriginX - aitf.oil - 1;
                for (int i = 0; i < aitf.oil; i++) {
                    Sessions.TreeItem item = aitf.Footers().GetAt(i);
                    // Footers whose Weight() is 32765 get no cell written.
                    if (item.Weight() != 32765) {
                        // The value of child Weight() is written when the footer is not
                        // Selected(), or when it is Selected() with exactly one child unselected,
                        // e.g. 5 children with 4 selected; any other selection shows the text
                        // [MULTIPLE VALUES].
                        if ((item.Selected() && item.Children().CellCount() - item.Children().CountSelected() == 1) || !item.Selected()) {
                            cell = aitg.FindCell(firstRow + i, aitf.OriginY + 1);
                            cell.SetValue(item.Children().ItemAt(item.Weight()).Value());
                        }
                        else if (item.Selected()) {
                            cell = aitg.FindCell(firstRow + i, aitf.OriginY + 1);
                            cell.SetText("[MULTIPLE VALUES]");
                        }
                    }
                }
            }
            // Both bounds are inclusive; a style index of -1 and cleared content are set on each
            // cell FindCell returns, and missing cells are skipped.
            for (int row = aitf.OriginX; row <= aitf.EndX; row++) {
                for (int column = aitf.OriginY; column <= aitf.EndY; column++) {
                    cell = aitg.FindCell(row, column);
                    if (cell != null) {
                        cell.SetStoredStyleIndex(-1);
                        cell.ClearContent();
                    }
                }
            }
        }

        /// <summary>
        /// For each collapsible row or column item with IndentLevel -1, stores SortedOrder at that
        /// item's axis position in aius or aiut. The arrays are sized aitl.Length and allocated on
        /// first need, so each axis position must be below aitl.Length; later calls overwrite
        /// qualifying slots but never clear others, and a slot holds null when SortedOrder declines
        /// to sort.
        /// </summary>
        private void ComputeOrders()
        {
            for (int i = 0; i < aitf.Rows().Count(); i++) {
                Sessions.TreeItem item = aitf.Rows().GetAt(i);
                if (item.Collapsible() && item.IndentLevel() == -1) {
                    if (aius == null)
                        aius = new int[aitl.Length][];
                    aius[i] = SortedOrder(item);
                }
            }
            for (int i = 0; i < aitf.Columns().Count(); i++) {
                Sessions.TreeItem item = aitf.Columns().GetAt(i);
                if (item.Collapsible() && item.IndentLevel() == -1) {
                    if (aiut == null)
                        aiut = new int[aitl.Length][];
                    aiut[i] = SortedOrder(item);
                }
            }
        }

        /// <summary>
        /// Builds the row tree into aiti and the column tree into aith, each rooted at a node
        /// holding all of PendingWires, and clears the root's Records once its tree is built.
        /// </summary>
        private void BuildAxes()
        {
            if (aitf.Rows().Count() != 0) {
                aiti = new PivotNodes.PivotNode();
                aiti.Records = PendingWires;
                BuildNodes(aiti, aitf.Rows(), 0, aitf.Columns().Count() != 0);
                aiti.Records = null;
            }
            if (aitf.Columns().Count() != 0) {
                aith = new PivotNodes.PivotNode();
                aith.Records = PendingWires;
                BuildNodes(aith, aitf.Columns(), 0, false);
                aith.Records = null;
            }
        }

        /// <summary>
        /// Returns a permutation of the item's child indexes sorted by child value through
        /// ValueComparer, with Movable() passed as its reverse flag, or null when ItemId() is -2 or
        /// 65534, in which case BuildNodes keeps the stored order.
        /// </summary>
        private int[] SortedOrder(Sessions.TreeItem item)
        {
            bool reverse;
            int[] order;
            if (item.ItemId() != -2 && item.ItemId() != 65534) {
                reverse = item.Movable();
                order = new int[item.Children().CellCount()];
                // SortedList keys are the values themselves, so two children whose values the
                // comparer calls equal make Add throw ArgumentException.
                System.Collections.SortedList sorted = new System.Collections.SortedList(new Comparers2.ValueComparer(reverse));
                int emptyIndex = -1;
                Grouping2.CellGroup cells = item.Children();
                for (int i = 0; i < cells.CellCount(); i++) {
                    // Null-valued children are left out of the sort; one of them with no rowItem
                    // is remembered as the empty entry, and if several qualify the last one wins.
                    if (cells.ItemAt(i).Value() != null)
                        sorted.Add(cells.ItemAt(i).Value(), i);
                    else if (cells.ItemAt(i).rowItem == null)
                        emptyIndex = i;
                }
                int position = 0;
                // The empty entry goes first when not reversed and last when reversed. Example:
                // values b, a, null at 0, 1, 2, with a comparer that puts a before b when not
                // reversed, give {2, 1, 0}.
                if (!reverse && emptyIndex >= 0)
                    order[position++] = emptyIndex;
                System.Collections.IEnumerator values = sorted.Values.GetEnumerator();
                while (values.MoveNext())
                    order[position++] = (int)values.Current;
                if (reverse && emptyIndex >= 0)
                    order[position++] = emptyIndex;
                return order;
            }
            return null;
        }

        /// <summary>
        /// Keeps the children that RecentWindow retains when fed each child's value for the header
        /// item and its ItemIndex, with the given direction and limit; every other child is removed
        /// after its records are marked.
        /// </summary>
        private void PrunePivotNodes(Sessions.TreeItem item, PivotNodes.PivotNode parent, bool ascending, int limit)
        {
            Windowing.RecentWindow window = new Windowing.RecentWindow(ascending, limit);
            int i;
            PivotNodes.PivotNode child;
            object value;
            for (i = 0; i < parent.Children.Count; i++) {
                child = (PivotNodes.PivotNode)parent.Children[i];
                // Scoring passes skipMarked true, so records already marked by an earlier prune do
                // not count toward this child's value.
                value = ComputeCellValue(child.Item, null, child.Records, true, item, i, null);
                value = NormalizeCellValue(value);
                window.Add(value, child.ItemIndex);
            }
            // Children are looked up by ItemIndex, which is why the window receives ItemIndex
            // rather than the list position i.
            System.Collections.Hashtable kept = window.BuildIndex();
            for (int j = 0; j < parent.Children.Count; j++) {
                PivotNodes.PivotNode node = (PivotNodes.PivotNode)parent.Children[j];
                // The Hashtable indexer returns null for a missing key, so children absent from
                // the window land here.
                if (kept[node.ItemIndex] == null) {
                    int recordIndex = 0;
                    Records.RecordRow record;
                    // The increment clause does the work: it marks record recordIndex and
                    // advances, while the body stops once every record is marked; a node with null
                    // Records marks nothing.
                    for (; node.Records != null; record = (Records.RecordRow)node.Records[recordIndex], record.IsMarked = true, recordIndex++) {
                        if (recordIndex >= node.Records.Count)
                            break;
                    }
                    // Decrementing j after RemoveAt keeps the next child, which moves into slot j,
                    // from being skipped.
                    parent.Children.RemoveAt(j--);
                }
            }
        }

        /// <summary>
        /// Removes every child whose normalized value is null or for which range.CanAcceptAll
        /// returns true, marking the removed children's records the same way PrunePivotNodes does.
        /// </summary>
        private void PruneNodesByFilter(Sessions.TreeItem item, PivotNodes.PivotNode parent, Spreadsheet2.Range2 range)
        {
            System.Collections.Hashtable kept = new System.Collections.Hashtable();
            for (int i = 0; i < parent.Children.Count; i++) {
                PivotNodes.PivotNode child = (PivotNodes.PivotNode)parent.Children[i];
                object value = ComputeCellValue(child.Item, null, child.Records, true, item, i, null);
                value = NormalizeCellValue(value);
                if (value != null && !range.CanAcceptAll(value))
                    kept.Add(child.ItemIndex, value);
            }
            for (int j = 0; j < parent.Children.Count; j++) {
                PivotNodes.PivotNode node = (PivotNodes.PivotNode)parent.Children[j];
                if (!kept.ContainsKey(node.ItemIndex)) {
                    int recordIndex = 0;
                    Records.RecordRow record;
                    for (; node.Records != null; record = (Records.RecordRow)node.Records[recordIndex], record.IsMarked = true, recordIndex++) {
                        if (recordIndex >= node.Records.Count)
                            break;
                    }
                    parent.Children.RemoveAt(j--);
                }
            }
        }

        /// <summary>
        /// Returns one pair per footer whose Weight() is a valid index into its children: [0] is
        /// the footer's org.ItemId() and [1] is that child's Index(). A negative count makes the
        /// method count qualifying footers first; a caller-supplied count must equal that number,
        /// since a smaller one overruns the array and a larger one leaves null rows. Zero
        /// qualifying footers yields null, not an empty array.
        /// </summary>
        private int[][] ComputeDataIndexes(int count)
        {
            if (count < 0) {
                count = 0;
                for (int i = 0; i < aitf.Footers().Count(); i++) {
                    Sessions.TreeItem item = aitf.Footers().GetAt(i);
                    // Footers with Weight 1 of 3 children, Weight -1, and Weight 5 of 2 children
                    // give a count of 1 and a single pair.
                    if (item.Weight() >= 0 && item.Weight() < item.Children().CellCount())
                        count++;
                }
            }
            if (count == 0)
                return null;
            int[][] indexes = new int[count][];
            count = 0;
            for (int i = 0; i < aitf.Footers().Count(); i++) {
                Sessions.TreeItem item = aitf.Footers().GetAt(i);
                if (item.Weight() >= 0 && item.Weight() < item.Children().CellCount()) {
                    global::Cells.Cell cell = item.Children().ItemAt(item.Weight());
                    indexes[count] = new int[2];
                    indexes[count][0] = item.org.ItemId();
                    indexes[count][1] = cell.Index();
                    count++;
                }
            }
            return indexes;
        }

        /// <summary>
        /// Returns null for every input.
        /// </summary>
        internal object BuildEmptyResult(System.Collections.ArrayList rows, bool flag, Fields2.FieldDescriptor rowField, Fields2.FieldDescriptor columnField) => null;

        /// <summary>
        /// Resolves the segment at position in the current header, reads the CellData header it
        /// points to, and aggregates the values of item data.GetColumnIndex() over the rows
        /// FilterMatchingRows picks. Returns null when there is no current header, position or ailb
        /// is out of range, or bottomGroups or columnItems is missing.
        /// </summary>
        internal object EvaluateMeasure(int position)
        {
            if (aitf.Model.CurrentHeader != null && position < aitf.Model.CurrentHeader.referredFields.Count) {
                Segments2.Segment2 segment = (Segments2.Segment2)aitf.Model.CurrentHeader.referredFields[position];
                if (segment.ailb >= aitf.Model.Headers.Count)
                    return null;
                Metadata9.CellData data = (Metadata9.CellData)aitf.Model.Headers[segment.ailb];
                if (bottomGroups != null && columnItems != null) {
                    Fields2.FieldDescriptor rowField = (Fields2.FieldDescriptor)bottomGroups[aiue];
                    Fields2.FieldDescriptor columnField = (Fields2.FieldDescriptor)columnItems[data.mrb];
                    System.Collections.ArrayList rows = new System.Collections.ArrayList();
                    // The axis kind of the item at ailb selects which field and axis filter the
                    // rows: column items use rowField against aitf.Columns(), others use
                    // columnField against aitf.Rows(); both start from rowField.Members.
                    if (aitf.Items().GetAt(segment.ailb).Kind == Axes2.AxisKind.XLColumns)
                        rows = FilterMatchingRows(rowField.Members, rowField, aitm == Axes2.AxisKind.XLColumns, aitf.Columns());
                    else
                        rows = FilterMatchingRows(rowField.Members, columnField, aitm == Axes2.AxisKind.XLRows, aitf.Rows());
                    int count = 0;
                    bool hasText = false;
                    Sessions.TreeItem item = aitf.Items().GetAt(data.GetColumnIndex());
                    // skipMarked is false and position is 0 here, so rows marked by pruning still
                    // count.
                    System.Collections.ArrayList values = Collectors.ValueCollector.CollectValues(rows, false, item, aitl, item.Alignment(), aitf.Model, 0, null, out count, out hasText);
                    return Aggregates.Aggregator.Aggregate(item.Alignment(), count, values, hasText);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Builds a formula from the byte data with the page setup's formula service and evaluates
        /// it through a new EngineWrapper on the workbook; null data or no formula gives null.
        /// </summary>
        internal object LoadCachedValue(byte[] data)
        {
            if (data == null)
                return null;
            App.Charting.Expressions.FormulaNode formula = aitg.GetPageSetup().GetFormulaService().BuildFormula(null, data, 0);
            if (formula != null) {
                EngineRouter.EngineWrapper engine = new EngineRouter.EngineWrapper(aitg.GetPageSetup().GetWorkbook());
                return engine.EvaluateFormula(formula, null);
            }
            return null;
        }

        /// <summary>
        /// Produces the value shown for a node. A source-enabled item with at least one record
        /// evaluates its parsed formula; everything else collects the item's field values from
        /// records and aggregates them with item.Alignment().
        /// </summary>
        internal object ComputeCellValue(global::Cells.Cell rowCell, global::Cells.Cell columnCell, System.Collections.ArrayList records, bool skipMarked, Sessions.TreeItem item, int position, Fields2.FieldDescriptor field)
        {
            if (item.IsSourceEnabled() && records.Count != 0) {
                aiud = true;
                // The painter is registered as calculation source only around the evaluation and
                // unregistered right after it.
                aitg.GetPageSetup().SetCalculationSource(this);
                object cached = LoadCachedValue(item.org.Source.parsedFormula);
                aitg.GetPageSetup().SetCalculationSource(null);
                return cached;
            }
            int count = 0;
            bool hasText = false;
            System.Collections.ArrayList values = Collectors.ValueCollector.CollectValues(records, skipMarked, item, aitl, item.Alignment(), aitf.Model, position, field, out count, out hasText);
            return Aggregates.Aggregator.Aggregate(item.Alignment(), count, values, hasText);
        }

        /// <summary>
        /// Sorts parent's children by their aggregate for the header at item.Padding(), using a
        /// ResultIndex built with true and item.Movable(), and replaces Children with a new list in
        /// GetOrderedIds order. A header index outside the header list leaves the order unchanged.
        /// </summary>
        private void ReorderNodes(PivotNodes.PivotNode parent, Rows.RowCollection axis, int level)
        {
            Sessions.TreeItem item = axis.GetAt(level);
            int headerIndex = item.Padding();
            if (headerIndex < aitf.Headers().Count() && headerIndex >= 0) {
                Sessions.TreeItem header = aitf.Headers().GetAt(headerIndex);
                Ranking2.ResultIndex ranking = new Ranking2.ResultIndex(true, item.Movable());
                int i;
                PivotNodes.PivotNode child;
                object value;
                for (i = 0; i < parent.Children.Count; i++) {
                    child = (PivotNodes.PivotNode)parent.Children[i];
                    value = ComputeCellValue(child.Item, null, child.Records, true, header, i, null);
                    value = NormalizeCellValue(value);
                    // The list position i is the id, so GetOrderedIds maps straight back into
                    // parent.Children.
                    ranking.AddValue(value, i);
                }
                int[] order = ranking.GetOrderedIds();
                System.Collections.ArrayList sorted = new System.Collections.ArrayList();
                for (int j = 0; j < order.Length; j++)
                    sorted.Add(parent.Children[order[j]]);
                parent.Children = sorted;
            }
        }

        /// <summary>
        /// True only for an axis of two or more items whose last item is neither aitf.Item() (when
        /// there is more than one header) nor flagged SUBTOTAL or CONSOLIDATE.
        /// </summary>
        private bool IsExpandable(Rows.RowCollection axis)
        {
            if (axis.Count() > 1) {
                Sessions.TreeItem last = axis.GetAt(axis.Count() - 1);
                if (aitf.Headers().Count() > 1 && last == aitf.Item())
                    return false;
                if (last.HasFlag(Flags3.AccessFlag.SUBTOTAL))
                    return false;
                if (last.HasFlag(Flags3.AccessFlag.CONSOLIDATE))
                    return false;
                return true;
            }
            return false;
        }
    }
}

namespace PivotNodes {
    /// <summary>
    /// One node of a row or column tree: the axis cell it stands for, that cell's index among its
    /// item's children, the source records under it and its child nodes.
    /// </summary>
    internal class PivotNode {
        internal Cells.Cell Item;
        /// <summary>
        /// The cell's index in its item's child list (order[i] when sorted), used as the key when
        /// pruning.
        /// </summary>
        internal int ItemIndex;
        /// <summary>
        /// Records under this node; it may be the parent's own list, and it is set to null once the
        /// node's subtree is built with releaseRecords.
        /// </summary>
        internal System.Collections.ArrayList Records;
        /// <summary>
        /// Holds PivotNode objects; ReorderNodes replaces the list object rather than reordering it
        /// in place.
        /// </summary>
        internal System.Collections.ArrayList Children;
        internal int StartRow;
        internal int EndRow;
        internal int StartColumn;
        internal int EndColumn;

        // The painter reads the node's item, its index and its children under these names.
        internal Cells.Cell ajak { get { return Item; } }
        internal Cells.Cell Cell { get { return Item; } }
        internal int Key { get { return ItemIndex; } }
        internal System.Collections.ArrayList ajan { get { return Children; } }
        internal System.Collections.ArrayList Rows { get { return Children; } }

        public PivotNode()
        {
            // Children starts empty so BuildNodes can add to it at once; Records stays null until
            // assigned, and all four extents start at -1.
            Children = new System.Collections.ArrayList();
            StartRow = EndRow = StartColumn = EndColumn = -1;
        }
    }
}

namespace Fields2 {
    /// <summary>
    /// Unpacks a packed int array describing a field: [0] Index, [1] Kind, [2] Level, [3] Flags,
    /// and the rest into ExtraValues; the methods below read single bits of Flags.
    /// </summary>
    internal class FieldDescriptor : object {
        internal ushort Flags;
        internal int Index;
        internal FieldKinds.ItemKind Kind;
        internal System.Collections.ArrayList Members;
        internal int Level;
        internal int[] ExtraValues;

        // The painter reads the start level, the depth and the item indexes under these names.
        internal int ajat { get { return Index; } }
        internal int StartLevel { get { return Index; } }
        internal int Depth { get { return Level; } }
        internal int[] ajax { get { return ExtraValues; } }
        internal int[] MemberIndexes { get { return ExtraValues; } }
        internal int[] LevelValues { get { return ExtraValues; } }

        internal FieldDescriptor(int[] data)
        {
            Index = data[0];
            Kind = (FieldKinds.ItemKind)data[1];
            Level = data[2];
            // The ushort cast keeps only the low 16 bits, so 65537 becomes 1.
            Flags = (ushort)data[3];
            // An array of exactly four entries gives empty ExtraValues and a shorter one throws.
            // Example: {3, 1, 2, 514, 7, 8} gives Index 3, Level 2, Flags 514 and ExtraValues {7,
            // 8}.
            ExtraValues = new int[data.Length - 4];
            System.Array.Copy(data, 4, ExtraValues, 0, ExtraValues.Length);
        }

        internal FieldDescriptor(int[] data, System.Collections.ArrayList members, bool keepMembers)
        {
            Index = data[0];
            Kind = (FieldKinds.ItemKind)data[1];
            Level = data[2];
            Flags = (ushort)data[3];
            ExtraValues = new int[data.Length - 4];
            System.Array.Copy(data, 4, ExtraValues, 0, ExtraValues.Length);
            Members = members;
        }

        internal FieldDescriptor(int[] data, System.Collections.ArrayList members)
        {
            Index = data[0];
            Kind = (FieldKinds.ItemKind)data[1];
            Level = data[2];
            Flags = (ushort)data[3];
            ExtraValues = new int[data.Length - 4];
            System.Array.Copy(data, 4, ExtraValues, 0, ExtraValues.Length);
        }

        /// <summary>
        /// Bits 1 to 8 of Flags, shifted down: Flags 514 gives (514 &amp; 510) &gt;&gt; 1 = 1.
        /// </summary>
        internal int GetSortIndex() => (Flags & 510) >> 1;

        /// <summary>
        /// The Custom kind returns the string from FeatureFlags.atbh, any kind not listed returns
        /// an empty string, and the member AVGERAGE gives AVERAGE.
        /// </summary>
        internal string GetKindName()
        {
            switch (Kind) {
            default:
                return "";
            case FieldKinds.ItemKind.SUM:
                return "SUM";
            case FieldKinds.ItemKind.COUNT:
                return "COUNT";
            case FieldKinds.ItemKind.AVGERAGE:
                return "AVERAGE";
            case FieldKinds.ItemKind.MAX:
                return "MAX";
            case FieldKinds.ItemKind.MIN:
                return "MIN";
            case FieldKinds.ItemKind.PRODUCT:
                return "PRODUCT";
            case FieldKinds.ItemKind.COUNTNUMS:
                return "COUNTNUMS";
            case FieldKinds.ItemKind.StdDev:
                return "StdDev";
            case FieldKinds.ItemKind.StdDevP:
                return "StdDevP";
            case FieldKinds.ItemKind.Var:
                return "Var";
            case FieldKinds.ItemKind.VarP:
                return "VarP";
            case FieldKinds.ItemKind.Custom:
                return Config2.FeatureFlags.atbh(373092);
            }
        }

        /// <summary>
        /// True only when bit 512 is set, Kind lies between SUM and Calculated in enum order, and
        /// neither bit 1024 (IsSubtotal) nor bit 2048 (IsHidden) is set; Flags 514 with Kind SUM
        /// qualifies.
        /// </summary>
        internal bool IsVisibleMeasure() => (Flags & 512) != 0 && Kind >= FieldKinds.ItemKind.SUM && Kind <= FieldKinds.ItemKind.Calculated && !IsSubtotal() && !IsHidden();

        internal bool IsHidden() => (Flags & 2048) != 0;

        internal bool IsCollapsed() => (Flags & 4096) != 0;

        /// <summary>
        /// Reads the same bits as GetSortIndex.
        /// </summary>
        internal int GetDisplayIndex() => (Flags & 510) >> 1;

        internal bool IsSubtotal() => (Flags & 1024) != 0;
    }
}

namespace Styles2 {
    /// <summary>
    /// Holds a state and bit flags for a style, and keeps its owning document's HasValue and table
    /// flags in step when the state changes.
    /// </summary>
    internal class CellStyle {
        private Designer.ProjectDocument document;
        private States.AssemblyKind state;
        internal int flags;
        internal string label;

        internal CellStyle(Designer.ProjectDocument owner)
        {
            document = owner;
            state = States.AssemblyKind.Table;
            // New styles start in Table state with flags 36, which SetFlag(false, 4) would turn
            // into 32.
            flags = 36;
        }

        /// <summary>
        /// Copies state and flags only; label and the owning document stay as they are.
        /// </summary>
        internal void CopyFrom(CellStyle other)
        {
            state = other.state;
            flags = other.flags;
        }

        internal bool HasFlag(int flag) => (flags & flag) != 0;

        /// <summary>
        /// Clears flag and then sets it again when value is true. The ushort cast zero-extends
        /// ~flag, so any bits of flags above bit 15 are cleared too.
        /// </summary>
        internal void SetFlag(bool value, int flag)
        {
            flags &= (ushort)~flag;
            flags |= (ushort)(value ? flag : 0);
        }

        /// <summary>
        /// Unlike SetState, changes only the state and HasValue, leaving document.Tables and flags
        /// untouched.
        /// </summary>
        internal void ApplyState(States.AssemblyKind value)
        {
            document.HasValue = false;
            state = value;
        }

        internal States.AssemblyKind GetState() => state;

        /// <summary>
        /// The name of the table style (label), under the names the XML reader and writer use.
        /// </summary>
        internal string Caption { get { return label; } set { label = value; } }

        internal string Source => label;

        /// <summary>
        /// Resets document.HasValue, then clears mask 496 on document.Tables for Table state or
        /// sets mask 1008 for any other. Bit 4 of flags is set for IsActive states and never
        /// cleared here, so it stays on after a later inactive state.
        /// </summary>
        internal void SetState(States.AssemblyKind value)
        {
            document.HasValue = false;
            state = value;
            if (IsDefaultState())
                document.Tables.SetFlag(false, 496);
            else
                document.Tables.SetFlag(true, 1008);
            if (IsActive())
                flags |= 4;
        }

        /// <summary>
        /// True for exactly ten states; Table and every unlisted state return false.
        /// </summary>
        internal bool IsActive()
        {
            switch (state) {
            default:
                return false;
            case States.AssemblyKind.CHART:
            case States.AssemblyKind.FILTER:
            case States.AssemblyKind.PIVOTCHART:
            case States.AssemblyKind.CONSOLIDATE:
            case States.AssemblyKind.STYLES:
            case States.AssemblyKind.VIEW:
            case States.AssemblyKind.SORT:
            case States.AssemblyKind.AUTOFILTERS:
            case States.AssemblyKind.SCENARIOS:
            case States.AssemblyKind.SUBTOTAL:
                return true;
            }
        }

        internal bool IsDefaultState() => state == States.AssemblyKind.Table;
    }
}

namespace Options {
    /// <summary>
    /// Plain set of display switches with no behaviour; every flag defaults to false.
    /// </summary>
    internal class DisplayOptions2 {
        internal bool ShowRowTotals;
        internal bool ShowColumnTotals;
        internal bool ShowRowHeaders;
        internal bool ShowColumnHeaders;
        internal bool AutoFit;
        internal bool Compact;
        internal bool Outline;
        internal bool ShowEmpty;
    }
}

namespace Collectors {
    /// <summary>
    /// Turns cell or record values into the numbers Aggregator works on, together with a count and
    /// a flag for text.
    /// </summary>
    internal class ValueCollector {
        /// <summary>
        /// Adds booleans as 1 or 0 and numbers or dates as doubles, counts strings without adding
        /// them, and returns false without counting for errors; other kinds return true and are
        /// neither counted nor added. Cells true, 3.5 and "x" give values {1, 3.5} and count 3.
        /// </summary>
        internal static bool TryAddValue(System.Collections.ArrayList values, Evaluation2.Cell cell, ref int count)
        {
            switch (cell.GetValueKind()) {
            case Cells4.CellKind.Boolean:
                values.Add(cell.GetBoolValue() ? 1d : 0d);
                count++;
                break;
            case Cells4.CellKind.Error:
                return false;
            case Cells4.CellKind.Number:
            case Cells4.CellKind.DateTime:
                values.Add(cell.GetDoubleValue());
                count++;
                break;
            case Cells4.CellKind.String:
                count++;
                break;
            }
            return true;
        }

        /// <summary>
        /// Reads field item.RootItemId() from each record. If indexedFields marks the field, a
        /// record stores an index into the header's sharedItems and the NamedValue there supplies
        /// the value; otherwise the record value is used directly. A field index outside
        /// indexedFields returns an empty list with count 0.
        /// </summary>
        internal static System.Collections.ArrayList CollectValues(System.Collections.ArrayList rows, bool skipMarked, Sessions.TreeItem item, bool[] indexedFields, Values2.Alignment function, Spreadsheet.DataTable2 table, int position, Fields2.FieldDescriptor field, out int count, out bool hasText)
        {
            count = 0;
            hasText = false;
            int fieldIndex = item.RootItemId();
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            if (fieldIndex >= 0 && fieldIndex < indexedFields.Length) {
                if (indexedFields[fieldIndex]) {
                    Metadata9.CellData header = (Metadata9.CellData)table.Headers[fieldIndex];
                    System.Collections.ArrayList items = header.sharedItems;
                    // Null or empty shared items return an empty list with count 0.
                    if (items != null && items.Count != 0) {
                        for (int i = 0; i < rows.Count; i++) {
                            Records.RecordRow row = (Records.RecordRow)rows[i];
                            // Marked records are skipped only when skipMarked is set; null entries
                            // are always skipped.
                            if (skipMarked && row.IsMarked || row.Values[fieldIndex] == null)
                                continue;
                            int itemIndex = (int)row.Values[fieldIndex];
                            // An index past the end of sharedItems is skipped rather than thrown
                            // on.
                            if (itemIndex >= items.Count)
                                continue;
                            object value = ((App.Data3.NamedValue)items[itemIndex]).Value;
                            if (value == null)
                                continue;
                            // DECIMAL counts only int or double values and BLANK counts every
                            // non-null value; neither adds to values. Otherwise ints, doubles and
                            // dates become doubles and are counted, and any other value sets
                            // hasText without counting. Values 2, 3.5 and "x" give {2, 3.5}, count
                            // 2 and hasText true, or count 2 under DECIMAL and 3 under BLANK.
                            switch (function) {
                            case Values2.Alignment.DECIMAL:
                                if (value is int || value is double)
                                    count++;
                                continue;
                            case Values2.Alignment.BLANK:
                                count++;
                                continue;
                            }
                            if (value is int) {
                                values.Add((double)(int)value);
                                count++;
                                continue;
                            }
                            if (value is double) {
                                values.Add(value);
                                count++;
                                continue;
                            }
                            if (value is System.DateTime) {
                                // Dates become doubles through DateToDouble with false, so they
                                // aggregate like numbers.
                                values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, false));
                                count++;
                                continue;
                            }
                            hasText = true;
                        }
                        return values;
                    }
                    count = 0;
                    return values;
                }
                // Unindexed field: the same rules apply to the raw record value.
                for (int i = 0; i < rows.Count; i++) {
                    Records.RecordRow row = (Records.RecordRow)rows[i];
                    object value = row.Values[fieldIndex];
                    if (skipMarked && row.IsMarked || value == null)
                        continue;
                    switch (function) {
                    case Values2.Alignment.DECIMAL:
                        if (value is int || value is double)
                            count++;
                        continue;
                    case Values2.Alignment.BLANK:
                        count++;
                        continue;
                    }
                    if (value is int) {
                        values.Add((double)(int)value);
                        count++;
                    }
                    else if (value is double) {
                        values.Add(value);
                        count++;
                    }
                    else if (value is System.DateTime) {
                        values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, false));
                        count++;
                    }
                    else
                        hasText = true;
                }
            }
            return values;
        }
    }
}

namespace Aggregates {
    internal class Aggregator {
        /// <summary>
        /// Returns null when nothing was counted and no text was seen. TEXT sums, BLANK and DECIMAL
        /// return the count as an int, WHOLE averages, HALF and PERCENT give max and min,
        /// SCIENTIFIC multiplies, FRACTION and FORMULA give sample and population standard
        /// deviation, LOGIC and CURRENCY sample and population variance; unlisted members give
        /// null.
        /// </summary>
        internal static object Aggregate(Values2.Alignment function, int count, System.Collections.ArrayList values, bool hasText)
        {
            if (count == 0 && !hasText)
                return null;
            Values2.Alignment kind = function;
            switch (kind) {
            case Values2.Alignment.TEXT:
                return Sum(values);
            case Values2.Alignment.BLANK:
                return count;
            case Values2.Alignment.WHOLE:
                return Average(values, hasText);
            case Values2.Alignment.HALF:
                return Max(values);
            case Values2.Alignment.PERCENT:
                return Min(values);
            case Values2.Alignment.SCIENTIFIC:
                return Product(values);
            case Values2.Alignment.DECIMAL:
                return count;
            case Values2.Alignment.FRACTION:
                return StandardDeviation(values);
            case Values2.Alignment.FORMULA:
                return StandardDeviationP(values);
            case Values2.Alignment.LOGIC:
                return Variance(values);
            case Values2.Alignment.CURRENCY:
                return VarianceP(values);
            default:
                return null;
            }
        }

        /// <summary>
        /// Entries must be boxed doubles, as CollectValues supplies, or the cast throws; an empty
        /// list sums to 0 and {2, 4} gives 6.
        /// </summary>
        private static double Sum(System.Collections.ArrayList values)
        {
            double total = 0;
            for (int i = 0; i < values.Count; i++)
                total += (double)values[i];
            return total;
        }

        private static double Max(System.Collections.ArrayList values)
        {
            // An empty list, as from a text-only group, gives 0.
            if (values.Count == 0)
                return 0;
            double result = (double)values[0];
            for (int i = 1; i < values.Count; i++) {
                if ((double)values[i] > result)
                    result = (double)values[i];
            }
            return result;
        }

        private static double Min(System.Collections.ArrayList values)
        {
            // An empty list, as from a text-only group, gives 0.
            if (values.Count == 0)
                return 0;
            double result = (double)values[0];
            for (int i = 1; i < values.Count; i++) {
                if ((double)values[i] < result)
                    result = (double)values[i];
            }
            return result;
        }

        /// <summary>
        /// Without values, returns the int 0 if no text was seen and an empty string if text was;
        /// {2, 4} gives 3.
        /// </summary>
        private static object Average(System.Collections.ArrayList values, bool hasText)
        {
            if (values.Count == 0 && !hasText)
                return 0;
            if (values.Count == 0) {
                if (hasText)
                    return "";
            }
            double total = 0;
            for (int i = 0; i < values.Count; i++) {
                total += (double)values[i];
            }
            return total / values.Count;
        }

        /// <summary>
        /// An empty list gives 0 rather than 1; {2, 3, 4} gives 24.
        /// </summary>
        private static double Product(System.Collections.ArrayList values)
        {
            if (values.Count == 0)
                return 0;
            double result = (double)values[0];
            for (int i = 1; i < values.Count; i++)
                result *= (double)values[i];
            return result;
        }

        /// <summary>
        /// Population standard deviation from running sums: sqrt((n·Σx² − (Σx)²) / n²). For {2, 4}:
        /// n 2, Σx 6, Σx² 20, so (40 − 36) / 4 = 1 and the result is 1. An empty list returns the
        /// string (Formula).
        /// </summary>
        private static object StandardDeviationP(System.Collections.ArrayList values)
        {
            if (values.Count < 1)
                return "(Formula)";
            double sum = 0;
            double sumOfSquares = 0;
            double n = values.Count;
            int i = 0;
            while (i < values.Count) {
                double value = (double)values[i];
                sum += value;
                sumOfSquares += value * value;
                i++;
            }
            return System.Math.Sqrt((n * sumOfSquares - sum * sum) / (n * n));
        }

        /// <summary>
        /// Sample form dividing by n(n − 1): {2, 4} gives sqrt(4 / 2), about 1.414. Fewer than two
        /// values return the string (Fraction).
        /// </summary>
        private static object StandardDeviation(System.Collections.ArrayList values)
        {
            if (values.Count < 2)
                return "(Fraction)";
            double sum = 0;
            double sumOfSquares = 0;
            double n = values.Count;
            int i = 0;
            while (i < values.Count) {
                double value = (double)values[i];
                sum += value;
                sumOfSquares += value * value;
                i++;
            }
            return System.Math.Sqrt((n * sumOfSquares - sum * sum) / (n * (n - 1)));
        }

        /// <summary>
        /// Population variance, the same sums without the square root: {2, 4} gives 1; an empty
        /// list returns the string (Currency).
        /// </summary>
        private static object VarianceP(System.Collections.ArrayList values)
        {
            if (values.Count < 1)
                return "(Currency)";
            double sum = 0;
            double sumOfSquares = 0;
            double n = values.Count;
            int i = 0;
            while (i < values.Count) {
                double value = (double)values[i];
                sum += value;
                sumOfSquares += value * value;
                i++;
            }
            return (n * sumOfSquares - sum * sum) / (n * n);
        }

        /// <summary>
        /// Sample variance: {2, 4} gives 2; fewer than two values return the string (Logic).
        /// </summary>
        private static object Variance(System.Collections.ArrayList values)
        {
            if (values.Count < 2)
                return "(Logic)";
            double sum = 0;
            double sumOfSquares = 0;
            double n = values.Count;
            int i = 0;
            while (i < values.Count) {
                double value = (double)values[i];
                sum += value;
                sumOfSquares += value * value;
                i++;
            }
            return (n * sumOfSquares - sum * sum) / (n * (n - 1));
        }
    }
}

namespace Records {
    /// <summary>
    /// One source record: Values holds one entry per field, indexed by field number in
    /// CollectValues, and IsMarked is set when a pruned node drops the record.
    /// </summary>
    internal class RecordRow {
        internal object[] Values;
        internal bool IsMarked;

        internal RecordRow(object[] values) => Values = values;
    }
}
