/*
 * Evaluates spreadsheet formulas by walking parsed formula trees. EvaluateCell tags each formula
 * cell as not started, in progress or done, so a cell is computed once per calculation and cycles
 * are caught. With iteration on, cells found in a cycle are queued and later recomputed by
 * RecalculateDirty. EvaluateOperand dispatches on node kind, and for operators on the node's first
 * data byte, to per-operator handlers; these call back into EvaluateOperand or ResolveValue for
 * their children. Range reads go through LookupRangeCache, which keeps up to ten loaded blocks of
 * cell values. GetMaxRow keeps a per-sheet last-row table, and Reset clears both caches between
 * calculations.
 */
using System;
using System.Collections;
namespace Formulas3 {
    /// <summary>
    /// 公式运算的辅助类
    /// </summary>
    internal partial class FormulaEvaluator {
        internal bin.CalculationMode State;

        internal bool ForceRecalc;

        private bool isArrayMode;

        /// <summary>
        /// LookupIndex entries built by LookupRangeCache, in creation order; once ten are held, the
        /// oldest is dropped before a new one is added.
        /// </summary>
        private System.Collections.ArrayList cachedRanges;

        private System.Collections.Hashtable cache;

        /// <summary>
        /// Last used row index per sheet position, filled by GetMaxRow with negatives stored as 0.
        /// It is null until first use and again after Reset.
        /// </summary>
        private int[] columnMaxRows;

        private btj.BorderStyle2 currentTarget;

        private int LastCount;

        /// <summary>
        /// Workbook whose settings, worksheet list and formula service every evaluation in this
        /// class reads.
        /// </summary>
        internal Metadata7.Workbook2 Context;

        /// <summary>
        /// True only while RecalculateDirty is running. It stops EvaluateCell from queueing more
        /// cycle cells and stops RecalculateDirty from re-entering itself.
        /// </summary>
        private bool isCalculating;

        /// <summary>
        /// Set of cells already queued in dirtyCells, keyed by "SheetName!Address" text, so a cycle
        /// reached many times queues its cell once. Created on the first cycle found with iteration
        /// enabled.
        /// </summary>
        private System.Collections.Hashtable cellCache;

        /// <summary>
        /// Cells reached while still flagged 1 with iteration enabled, in the order the cycles were
        /// found. RecalculateDirty re-evaluates them in that order and then empties the list.
        /// </summary>
        private System.Collections.ArrayList dirtyCells;

        /// <summary>
        /// Read once when the evaluator is built, so a later change to the workbook's date setting
        /// does not update this field.
        /// </summary>
        private int dateSystem;

        /// <summary>
        /// cellCache is not created here; EvaluateCell creates it on the first cycle and Reset
        /// checks it for null.
        /// </summary>
        internal FormulaEvaluator( Metadata7.Workbook2 workbook ) {
                dirtyCells = new System.Collections.ArrayList();
                Context = workbook;
                cachedRanges = new System.Collections.ArrayList();
                cache = new System.Collections.Hashtable();
                dateSystem = workbook.GetSettings().GetDateSystem();
        }

        /// <summary>
        /// Stores the array-mode flag and the target. Reset clears the target again but leaves
        /// isArrayMode as it was.
        /// </summary>
        internal void SetContext( bool arrayMode, btj.BorderStyle2 target ) {
                isArrayMode = arrayMode;
                currentTarget = target;
        }

        /// <summary>
        /// Empties the per-calculation caches; GetMaxRow rebuilds its table on the next call.
        /// dirtyCells and isCalculating are left untouched, so a pending iteration queue survives a
        /// reset.
        /// </summary>
        internal void Reset() {
            cachedRanges.Clear();
            cache.Clear();
            currentTarget = null;
            if ( cellCache != null )
                cellCache.Clear();
            LastCount = 0;
            columnMaxRows = null;
        }

        /// <summary>
        /// Returns the value of a cell, evaluating its formula once per calculation. Flag 0 marks a
        /// cell not yet evaluated, 1 one being evaluated and 2 one done. Reaching a cell with flag 1
        /// again is a cycle: with iteration enabled the cell is queued for RecalculateDirty and its
        /// stored value is used, otherwise the cycle is cut with the circular-reference error.
        /// </summary>
        internal object EvaluateCell( Evaluation2.Cell cell ) {
            // Constants are returned as stored, and their flag is neither read nor changed.
            if ( !cell.IsFormula() )
                return cell.GetTypedValue();
            switch ( cell.GetFlags() ) {
                case 0:
                    break;
                case 1:
                    // Flag 1 means this cell's own evaluation is still on the call stack, so
                    // arriving here is a circular reference.
                    if ( Context.GetSettings().IsIterationEnabled() ) {
                        if ( cellCache == null )
                            cellCache = new System.Collections.Hashtable();
                        // Example key: a cell at B2 on a sheet named Sheet1 gives "Sheet1!B2". Two
                        // cells with the same sheet name and address share one key.
                        string key = cell.GetSheet().Sheet().Name() + "!" + cell.GetAddress();
                        // While RecalculateDirty is running, nothing new is queued, so one
                        // iteration pass cannot grow the list it is walking.
                        if ( !isCalculating && cellCache[key] == null ) {
                            cellCache[key] = cell;
                            dirtyCells.Add( cell );
                        }
                        // The value stored from the previous pass feeds the cycle, which is what
                        // lets iteration converge.
                        return cell.GetValueForFormat();
                    }
                    // The cell is marked done so that later visits take the default branch. The
                    // caller that reached the cycle gets the circular-reference error.
                    cell.SetFlags( 2 );
                    return bcm.ErrorValue.CircularReference;
                // Flag 2, and any other value, means the result is already stored in the cell.
                default:
                    return cell.GetTypedValue();
            }
            // Flag 1 is set before the formula is fetched, so any path that leads back to this
            // cell while its children are evaluated lands in case 1.
            cell.SetFlags( 1 );
            App.Charting.Expressions.FormulaNode formula = Context.Worksheets().GetFormulaService().GetCellFormula( cell );
            // A formula cell with no formula tree is marked done and keeps its stored value.
            if ( formula == null ) {
                cell.SetFlags( 2 );
                return cell.GetValueForFormat();
            }
            object value = EvaluateOperand( formula, cell );
            // A shared formula's result is spread over its range by FillRangeValues. Any other
            // result is written to this cell alone.
            if ( cell.IsShared() )
                FormulaEvaluation.CellFormulaService.FillRangeValues( value, cell );
            else
                cell.SetValueWithType( value, 2 );
            // Arrays and null are read back from the cell rather than returned as they are.
            if ( value != null && !( value is Array ) )
                return value;
            return cell.GetTypedValue();
        }

        /// <summary>
        /// Evaluates the cells queued by a cycle again, up to the workbook's iteration count, and
        /// stops early once a pass leaves every value as it was. The queue is emptied afterwards.
        /// </summary>
        internal void RecalculateDirty() {
            // Nothing happens during a pass already in progress or when no cycle was queued.
            if ( isCalculating || dirtyCells.Count == 0 )
                return;
            isCalculating = true;
            try {
                // The iteration limit is read from the settings on every pass; with a limit of 0
                // or less, no pass runs and the queue is simply cleared.
                for ( int iteration = 0;iteration < Context.GetSettings().GetMaxIterations();iteration++ ) {
                    bool converged = true;
                    for ( int index = 0;index < dirtyCells.Count;index++ ) {
                        Evaluation2.Cell cell = (Evaluation2.Cell)dirtyCells[ index ];
                        App.Charting.Expressions.FormulaNode formula = Context.Worksheets().GetFormulaService().GetCellFormula( cell );
                        if ( formula == null )
                            continue;
                        // Equals compares boxed numbers, strings and booleans by value. For
                        // example, 4.0 followed by 4.0 counts as settled, while 4.0 followed by
                        // 4.5 forces another pass.
                        object previous = cell.GetTypedValue();
                        object value = EvaluateOperand( formula, cell );
                        if ( !object.Equals( previous, value ) )
                            converged = false;
                        // Each new value is written before the next queued cell is evaluated, so
                        // later cells in the same pass already see it.
                        cell.SetValueWithType( value, 2 );
                    }
                    if ( converged )
                        break;
                }
            }
            finally {
                // Runs even if an evaluation throws, so the queue, the key set and the running
                // flag never stay set after a failure.
                dirtyCells.Clear();
                if ( cellCache != null )
                    cellCache.Clear();
                isCalculating = false;
            }
        }

        /// <summary>
        /// Returns the last row index of the active sheet at the given position, at least 0, using
        /// the cached table. The sheet index must be within the current worksheet count.
        /// </summary>
        internal int GetMaxRow( int sheetIndex ) {
            int count = Context.Worksheets().Count;
            // The table is rebuilt when it is missing or when the number of worksheets has
            // changed. For example, adding a fourth sheet to a three-sheet workbook rebuilds all
            // four entries.
            if ( ( columnMaxRows == null ) || ( count != columnMaxRows.Length ) ) {
                columnMaxRows = new int[ count ];
                for ( int index = 0;index < count;index++ ) {
                    columnMaxRows[ index ] = Context.Worksheets().GetSheet( index ).GetActiveSheet().LastRowIndex();
                    // A negative last row index, as an empty sheet may report, is stored as 0.
                    if ( columnMaxRows[ index ] < 0 )
                        columnMaxRows[ index ] = 0;
                }
            }
            return columnMaxRows[sheetIndex];
        }

        /// <summary>
        /// Normalises a range reference, trims its end row to the sheet's used rows, and passes it
        /// to LookupRangeCache. ahki is taken as the sheet index and ahkk as the corners.
        /// </summary>
        internal LookupCache.LookupIndex GetRangeCache( ask.RangeReference range, bool create, bool load, bool useMaxRow ) {
            int sheetIndex = range.ahki;
            int rowStart = range.ahkk.RowStart;
            int columnStart = range.ahkk.ColumnStart;
            int rowEnd = range.ahkk.RowEnd;
            int columnEnd = range.ahkk.ColumnEnd;
            // Only the rows are put in order here; the columns are passed on as given.
            if ( rowStart > rowEnd ) {
                int swap = rowStart;
                rowStart = rowEnd;
                rowEnd = swap;
            }
            int maxRow;
            // With useMaxRow the cached table from GetMaxRow is used. Otherwise the active sheet
            // is asked afresh through GetLastRowIndexBefore(0).
            if ( useMaxRow ) maxRow = GetMaxRow(sheetIndex); else maxRow = Context.Worksheets().GetSheet(sheetIndex).GetActiveSheet().GetLastRowIndexBefore(0);
            // Example: rows 0 to 1048575 with data ending at row 250 are read as rows 0 to 250. If
            // the last row is at or before rowStart, the range keeps its full size.
            if ( ( rowEnd > maxRow ) && ( maxRow > rowStart ) )
                rowEnd = maxRow;
            return LookupRangeCache(sheetIndex, rowStart, columnStart, rowEnd, columnEnd, create, load);
        }

        /// <summary>
        /// Finds or builds the LookupIndex for one block of cells. With load set, it fills Values
        /// with one object array per row, reading from the sheet's stored cell runs.
        /// </summary>
        internal LookupCache.LookupIndex LookupRangeCache( int sheetIndex, int rowStart, int columnStart, int rowEnd, int columnEnd, bool create, bool load ) {
            LookupCache.LookupIndex entry = null;
            bool found = false;
            for ( int index = 0;index < cachedRanges.Count;index++ ) {
                entry = (LookupCache.LookupIndex)cachedRanges[index];
                // The five numbers are compared field by field in the same arrangement used when a
                // new entry is created below, so an entry matches only a request with the same
                // sheet, rows and columns.
                if ( ( ( ( ( entry.FirstRow == sheetIndex ) && ( entry.LastRow == columnStart ) ) && ( entry.FirstColumn == rowStart ) ) && ( entry.LastColumn == rowEnd ) ) && ( entry.Generation == columnEnd ) ) {
                    found = true;
                    // A cached entry always gets its values loaded, even if the caller passed load
                    // as false.
                    load = true;
                    break;
                }
            }
            if ( !found ) {
                entry = null;
                if ( create ) {
                    entry = new LookupCache.LookupIndex();
                    entry.FirstRow = sheetIndex;
                    entry.FirstColumn = rowStart;
                    entry.LastRow = columnStart;
                    entry.LastColumn = rowEnd;
                    entry.Generation = columnEnd;
                    // The cache holds at most ten blocks. The oldest block is removed first,
                    // whether or not it was recently used.
                    if ( cachedRanges.Count >= 10 )
                        cachedRanges.RemoveAt(0);
                    cachedRanges.Add(entry);
                }
            }
            // When load is requested but the block was neither found nor created, a temporary
            // entry is filled and returned without being cached.
            if ( load && ( entry == null ) ) entry = new LookupCache.LookupIndex();
            // Values are read once per entry; a cached entry that already has Values is returned
            // as it is, without reading the sheet again.
            if ( load && ( entry.Values == null ) ) {
                // Example: rows 2 to 6 and columns 1 to 3 give 5 row slots of 3 columns each.
                int rowCount = rowEnd - rowStart + 1;
                int columnCount = columnEnd - columnStart + 1;
                object[][] values = new object[rowCount][];
                // Only the first row slot is allocated here. Any later row with no cell run on the
                // sheet stays null, so readers of Values must accept null rows.
                values[0] = new object[columnCount];
                entry.Values = values;
                CellRuns.RunCollection runs = Context.Worksheets().GetSheet(sheetIndex).GetActiveSheet().CellStore();
                // A result of -1 means no run falls in the row range, and Values keeps only its
                // empty first row.
                int runIndex = runs.FindFirstRunInRange(rowStart, rowEnd);
                Evaluation2.Cell cell = null;
                if ( runIndex != -1 ) for (;runIndex < runs.Count;runIndex++ ) {
                    App.Sequencing.EventList row = runs.GetRunAt(runIndex);
                    int rowNumber = row.TrackIndex();
                    // The loop stops at the first run whose row is past rowEnd, and no run after
                    // it is read.
                    if ( rowNumber > rowEnd ) {
                        break;
                    }
                    int offset = rowNumber - rowStart;
                    values[offset] = new object[columnCount];
                    for ( int column = 0;column < columnCount;column++ ) {
                        cell = row.TryFindEvent(columnStart + column);
                        if ( cell != null ) {
                            // A formula cell that is not yet done is stored as the Cell object
                            // itself instead of a value. A finished formula or a constant stores
                            // its typed value. Columns with no cell stay null.
                            if ( cell.IsFormula() && ( cell.GetFlags() != 2 ) )
                                values[offset][column] = cell;
                            else values[offset][column] = cell.GetTypedValue();
                        }
                    }
                }
            }
            return entry;
        }

        /// <summary>
        /// Computes the value of one node for the given cell, which may be null. An array-formula
        /// cell that is not its range's anchor instead takes its value from the anchor's result.
        /// </summary>
        internal object EvaluateOperand( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            object result = null;
            if ( cell != null && cell.IsArrayFormulaCell() ) {
                byte[] formula = cell.GetFormulaBytes();
                // The anchor position of the array range is read from the cell's formula bytes: a
                // 16-bit row at offset 3 and a column byte at offset 5.
                ushort anchorRow = System.BitConverter.ToUInt16(formula, 3);
                byte anchorColumn = formula[5];
                if ( !( ( anchorRow == cell.GetRow() ) && ( anchorColumn == cell.GetColumn() ) ) ) {
                    Evaluation2.Cell anchor = cell.GetSheet().ResolveCell(anchorRow, anchorColumn, false);
                    // The anchor's flag decides the path. At 0, the anchor is evaluated and its
                    // result spread over the range, and this cell's share is read back. At 1, the
                    // anchor is still being evaluated, so a reference error is returned. At 2, the
                    // range is already filled.
                    switch ( anchor.GetFlags() ) {
                        case 0:
                            App.Charting.Expressions.FormulaNode anchorFormula = Context.Worksheets().GetFormulaService().GetCellFormula(anchor);
                            if ( anchorFormula != null ) {
                                result = EvaluateOperand(anchorFormula, anchor);
                                FormulaEvaluation.CellFormulaService.FillRangeValues(result, anchor);
                                return cell.GetTypedValue();
                            }
                            // An anchor with no formula, or with any other flag, falls through,
                            // and this cell's own node is evaluated.
                            break;
                        case 1:
                            return bcm.ErrorValue.Reference;
                        case 2:
                            return cell.GetTypedValue();
                    }
                }
            }
            // Function and Name nodes both go to EvaluateFunctionCall. Any other node kind yields
            // null.
            switch ( node.GetNodeKind() ) {
                case vk.NodeKind.Reference:
                    result = ResolveValue(node, cell);
                    break;
                case vk.NodeKind.Operator:
                    result = EvaluateToken(node, cell);
                    break;
                case vk.NodeKind.Function:
                case vk.NodeKind.Name:
                    result = EvaluateFunctionCall(node, cell);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Chooses the handler for an operator node by the first byte of its data. Codes not listed
        /// here return null.
        /// </summary>
        private object EvaluateToken( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            byte code = node.GetData()[0];
            switch ( code ) {
                case 3:
                case 18:
                    return EvaluateComparison(node, cell);
                case 4:
                case 19:
                    return EvaluateNegation(node, cell);
                case 5:
                    return EvaluateProduct(node, cell);
                case 6:
                    return EvaluateDivision(node, cell);
                case 7:
                    return EvaluateAddition(node, cell);
                case 8:
                    return EvaluateConcatenate(node, cell);
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    return EvaluateBinaryArray(node, cell);
                case 15:
                    return EvaluateRangeOffset(node, cell);
                case 16:
                    return EvaluateArrayLiteral(node, cell);
                case 17:
                    return EvaluateIntersect(node, cell);
                case 20:
                    return EvaluatePercent(node, cell);
                case 21:
                    // This code has one child, which is evaluated in its place.
                    App.Charting.Expressions.FormulaNode inner = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
                    return EvaluateOperand(inner, cell);
                case 36:
                case 68:
                case 100:
                    return ResolveValue(node, cell);
            }
            return null;
        }

        /// <summary>
        /// Evaluates the single operand, converts it to a number and divides it by 100. For
        /// example, 50 gives 0.5, and an empty operand gives 0.
        /// </summary>
        private object EvaluatePercent( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            object value;
            App.Charting.Expressions.FormulaNode operand = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            switch ( operand.GetNodeKind() ) {
                case vk.NodeKind.Function:
                    value = EvaluateFunctionCall(operand, cell);
                    break;
                default:
                    value = null;
                    break;
                case vk.NodeKind.Reference:
                    value = ResolveValue(operand, cell);
                    break;
                case vk.NodeKind.Operator:
                    value = EvaluateToken(operand, cell);
                    break;
            }
            // Name nodes and other kinds reach the conversion as null.
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if ( value == null ) return 0d;
            // Anything the conversion leaves as a non-double, an error value included, becomes the
            // value error; the original error is not passed on.
            if ( System.Type.GetTypeCode(value.GetType()) != System.TypeCode.Double ) return bcm.ErrorValue.Value;
            return (double)value / 100d;
        }

        /// <summary>
        /// Joins the flattened values of both operands into one row. An error in either operand is
        /// returned before anything is built.
        /// </summary>
        private object EvaluateArrayLiteral( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object leftValue = EvaluateOperand(left, cell);
            if ( leftValue is bcm.ErrorValue ) return leftValue;
            object rightValue = EvaluateOperand(right, cell);
            if ( rightValue is bcm.ErrorValue ) return rightValue;
            // Example: a left value holding 1 and 2 and a right value of 3 give one row holding 1,
            // 2, 3.
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            App.Formulas3.FormulaHelpers.AppendFlattenedValues(items, leftValue);
            App.Formulas3.FormulaHelpers.AppendFlattenedValues(items, rightValue);
            object[][] result = new object[1][];
            result[0] = new object[items.Count];
            for ( int index = 0;index < items.Count;index++ ) result[0][index] = items[index];
            return result;
        }

        /// <summary>
        /// Builds the smallest rectangle covering both operands. For example, rows 1–2 with columns
        /// 0–1 and rows 4–6 with columns 3–3 give rows 1–6 and columns 0–3. The result is either
        /// read as values or, with no calling cell, returned as a reference.
        /// </summary>
        private object EvaluateIntersect( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object leftValue = EvaluateOperand(left, cell);
            if ( leftValue is bcm.ErrorValue ) return leftValue;
            object rightValue = EvaluateOperand(right, cell);
            if ( rightValue is bcm.ErrorValue ) return rightValue;
            // Values are read in array mode when there is no calling cell or when the caller is an
            // array formula.
            bool arrayMode = cell == null || cell.IsArrayFormulaCell();
            // Two texts that both pass IsSingleCellAddress are read as cell addresses. Their corners are put in
            // order before the range is read from the calling cell's sheet.
            if ( leftValue is string ) {
                if ( !( rightValue is string ) || !ul.TextUtilities.IsSingleCellAddress((string)leftValue) || !ul.TextUtilities.IsSingleCellAddress((string)rightValue) ) {
                    return null;
                }
                int firstRow;
                int firstColumn;
                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress((string)leftValue, out firstRow, out firstColumn);
                int secondRow;
                int secondColumn;
                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress((string)rightValue, out secondRow, out secondColumn);
                if ( firstRow > secondRow ) {
                    int swapRow = secondRow;
                    secondRow = firstRow;
                    firstRow = swapRow;
                }
                if ( firstColumn > secondColumn ) {
                    int swapColumn = secondColumn;
                    secondColumn = firstColumn;
                    firstColumn = swapColumn;
                }
                // Without a calling cell there is no sheet on which to read the addresses.
                if ( cell == null ) return bcm.ErrorValue.Reference;
                return ReadRange(node, cell.GetSheet().Sheet(), cell, firstRow, secondRow, firstColumn, secondColumn, arrayMode);
            }
            // Operands that are not both text and not both range references give null.
            if ( !( leftValue is ask.RangeReference ) || !( rightValue is ask.RangeReference ) ) {
                return null;
            }
            ask.RangeReference first = (ask.RangeReference)leftValue;
            ask.RangeReference second = (ask.RangeReference)rightValue;
            // Both references must be on the same sheet, compared through ahki; otherwise the
            // value error is returned.
            if ( first.ahki != second.ahki ) return bcm.ErrorValue.Value;
            int rowStart;
            // Starts take the smaller and ends take the larger of the two corners.
            if ( first.ahkk.RowStart < second.ahkk.RowStart ) rowStart = first.ahkk.RowStart; else rowStart = second.ahkk.RowStart;
            int columnStart;
            if ( first.ahkk.ColumnStart < second.ahkk.ColumnStart ) columnStart = first.ahkk.ColumnStart; else columnStart = second.ahkk.ColumnStart;
            int rowEnd;
            if ( first.ahkk.RowEnd < second.ahkk.RowEnd ) rowEnd = second.ahkk.RowEnd; else rowEnd = first.ahkk.RowEnd;
            int columnEnd;
            if ( first.ahkk.ColumnEnd < second.ahkk.ColumnEnd ) columnEnd = second.ahkk.ColumnEnd; else columnEnd = first.ahkk.ColumnEnd;
            // When the node has a parent and its name equals the text returned by
            // Config2.FeatureFlags.atbh(317262), only 1 or the null error is returned, depending
            // on whether the rectangle has at least one row and one column.
            if ( ( node.GetParent() != null ) && ( node.GetName() == Config2.FeatureFlags.atbh(317262) ) ) {
                if ( ( columnEnd >= columnStart ) && ( rowEnd >= rowStart ) ) return 1d;
                return bcm.ErrorValue.Null;
            }
            // Without a calling cell, the covering rectangle is returned as a reference on the
            // first operand's sheet instead of being read.
            if ( cell == null ) {
                ask.RangeReference combined;
                combined = default(ask.RangeReference);
                combined.ahki = first.ahki;
                combined.ahkk.RowStart = rowStart;
                combined.ahkk.ColumnStart = columnStart;
                combined.ahkk.RowEnd = rowEnd;
                combined.ahkk.ColumnEnd = columnEnd;
                return combined;
            }
            return ReadRange(node, Context.Worksheets().GetSheet(first.ahki), cell, rowStart, rowEnd, columnStart, columnEnd, arrayMode);
        }

        /// <summary>
        /// Evaluates two range references and reads the cells they share. Ranges on different
        /// sheets give the value error, and ranges that do not overlap give the null error.
        /// </summary>
        private object EvaluateRangeOffset( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object leftValue = EvaluateOperand(left, cell);
            if ( leftValue is bcm.ErrorValue ) return leftValue;
            object rightValue = EvaluateOperand(right, cell);
            if ( rightValue is bcm.ErrorValue ) return rightValue;
            if ( !( leftValue is ask.RangeReference ) || !( rightValue is ask.RangeReference ) ) {
                return null;
            }
            ask.RangeReference first = (ask.RangeReference)leftValue;
            ask.RangeReference second = (ask.RangeReference)rightValue;
            if ( first.ahki != second.ahki ) return bcm.ErrorValue.Value;
            object overlap = SheetRanges.RangeOperations.Intersect(first.ahkk, second.ahkk);
            if ( overlap == null ) return bcm.ErrorValue.Null;
            // When the node has a parent and its name matches the text returned by
            // Config2.FeatureFlags.atbh(317276), an overlap yields 1 without reading any cells.
            if ( ( ( node.GetParent() != null ) && ( node.GetName() == Config2.FeatureFlags.atbh(317276) ) ) ) return 1d;
            Geometry3.Extent area = (Geometry3.Extent)overlap;
            // The overlap is always read with arrayMode false, unlike EvaluateIntersect.
            return ReadRange(node, Context.Worksheets().GetSheet(first.ahki), cell, area.RowStart, area.RowEnd, area.ColumnStart, area.ColumnEnd, false);
        }

        /// <summary>
        /// Applies the comparison selected by the node's first data byte. An array operand is
        /// compared element by element, and two scalars are compared once. Operands are evaluated
        /// directly by node kind, so a Name node counts as null.
        /// </summary>
        private object EvaluateBinaryArray( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object leftValue;
            switch ( left.GetNodeKind() ) {
                default:
                    leftValue = null;
                    break;
                case vk.NodeKind.Reference:
                    leftValue = ResolveValue(left, cell);
                    break;
                case vk.NodeKind.Operator:
                    leftValue = EvaluateToken(left, cell);
                    break;
                case vk.NodeKind.Function:
                    leftValue = EvaluateFunctionCall(left, cell);
                    break;
            }
            object rightValue;
            switch ( right.GetNodeKind() ) {
                default:
                    rightValue = null;
                    break;
                case vk.NodeKind.Reference:
                    rightValue = ResolveValue(right, cell);
                    break;
                case vk.NodeKind.Operator:
                    rightValue = EvaluateToken(right, cell);
                    break;
                case vk.NodeKind.Function:
                    rightValue = EvaluateFunctionCall(right, cell);
                    break;
            }
            // When the left value is an array it is taken as rows of object arrays. The right
            // value, even if it is also an array, is passed whole as each element's partner.
            if ( leftValue is System.Array ) {
                object[][] rows = (object[][])leftValue;
                object[][] result = new object[rows.Length][];
                // Every result row takes the width of the first row, which LookupRangeCache always
                // allocates.
                int width = rows[0].Length;
                for ( int rowIndex = 0;rowIndex < rows.Length;rowIndex++ ) {
                    object[] row = rows[rowIndex];
                    result[rowIndex] = new object[width];
                    // A null row, meaning a sheet row with no cells, is filled with the result of
                    // comparing null against the right value, once per column.
                    if ( row == null ) {
                        object filler = CompareValues(null, rightValue, node.GetData()[0]);
                        for ( int column = 0;column < width;column++ ) result[rowIndex][column] = filler;
                        continue;
                    }
                    for ( int column = 0;column < row.Length;column++ ) {
                        object item = row[column];
                        result[rowIndex][column] = CompareValues(item, rightValue, node.GetData()[0]);
                    }
                }
                return result;
            }
            // Same walk with the array on the right: each element becomes the right operand and
            // the scalar left value is kept.
            if ( rightValue is System.Array ) {
                object[][] rows = (object[][])rightValue;
                object[][] result = new object[rows.Length][];
                int width = rows[0].Length;
                for ( int rowIndex = 0;rowIndex < rows.Length;rowIndex++ ) {
                    object[] row = rows[rowIndex];
                    result[rowIndex] = new object[width];
                    if ( row == null ) {
                        object filler = CompareValues(leftValue, null, node.GetData()[0]);
                        for ( int column = 0;column < width;column++ ) result[rowIndex][column] = filler;
                    }
                    else {
                        for ( int column = 0;column < row.Length;column++ ) {
                            object item = row[column];
                            result[rowIndex][column] = CompareValues(leftValue, item, node.GetData()[0]);
                        }
                    }
                }
                return result;
            }
            // On sheets where IsTextTreatedAsZero is true, text that is empty after trimming is
            // compared as 0 in the scalar case only; array elements are not changed.
            if ( ( ( cell != null ) && cell.GetSheet().Sheet().IsTextTreatedAsZero() ) ) {
                if ( ( ( leftValue != null ) && ( leftValue is string ) ) && ( ( (string)leftValue ).Trim() == "" ) ) leftValue = 0d;
                if ( ( ( rightValue != null ) && ( rightValue is string ) ) && ( ( (string)rightValue ).Trim() == "" ) ) rightValue = 0d;
            }
            return CompareValues(leftValue, rightValue, node.GetData()[0]);
        }

        /// <summary>
        /// Compares two scalars under op code 9 to 14. Error values pass through, with the left one
        /// first. A null side is checked against zero, or against the empty string where a string
        /// case exists. Two non-null values are handed to CriteriaEvaluator. Codes outside 9 to 14
        /// give null.
        /// </summary>
        private object CompareValues( object left, object right, byte op ) {
            if ( ( left != null ) && ( left is bcm.ErrorValue ) ) return left;
            if ( ( right != null ) && ( right is bcm.ErrorValue ) ) return right;
            if ( left == null ) {
                // Two nulls: codes 10, 11 and 12 give true, codes 9, 13 and 14 give false, and any
                // other code gives null.
                if ( right == null ) switch ( op ) {
                    default:
                        return null;
                    case 10:
                    case 11:
                    case 12:
                        return true;
                    case 9:
                    case 13:
                        return false;
                    case 14:
                        return false;
                }
                switch ( op ) {
                    default:
                        return null;
                    // Example for code 9 with a null left side: a right value of 5.0 gives !(5 <=
                    // 0), which is true; 0.0 gives false; a date is first turned into its serial
                    // number under the workbook's 1904 setting.
                    case 9:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return !( ( double )right <= 0d );
                            case System.TypeCode.DateTime:
                                return !( App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) <= 0d );
                            case System.TypeCode.Boolean:
                                return (bool)right;
                            case System.TypeCode.Decimal:
                            default:
                                return true;
                        }
                    case 10:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return ( double )right >= 0d;
                            case System.TypeCode.Decimal:
                            default:
                                return true;
                            case System.TypeCode.DateTime:
                                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) >= 0d;
                        }
                    case 11:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return ( double )right == 0d;
                            case System.TypeCode.DateTime:
                                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) == 0d;
                            // Only under codes 11 and 14 does a null left side match or differ
                            // from text, and it does so by equality with the empty string.
                            case System.TypeCode.String:
                                return (string)right == "";
                            default:
                                return false;
                            case System.TypeCode.Boolean:
                                return !(bool)right;
                        }
                    case 12:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return ( double )right <= 0d;
                            case System.TypeCode.Decimal:
                            default:
                                return false;
                            case System.TypeCode.DateTime:
                                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) <= 0d;
                            case System.TypeCode.Boolean:
                                return !(bool)right;
                        }
                    case 13:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return ( double )right < 0d;
                            case System.TypeCode.Decimal:
                            default:
                                return false;
                            case System.TypeCode.DateTime:
                                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) < 0d;
                        }
                    case 14:
                        switch ( System.Type.GetTypeCode(right.GetType()) ) {
                            case System.TypeCode.Double:
                                return ( double )right != 0d;
                            case System.TypeCode.DateTime:
                                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)right, Context.GetSettings().Is1904DateSystem()) != 0d;
                            case System.TypeCode.String:
                                return (string)right != "";
                            default:
                                return true;
                            case System.TypeCode.Boolean:
                                return (bool)right;
                        }
                }
            }
            // A null right side with a non-null left uses the same zero checks from the other
            // side. Example for code 9: a left value of -3.0 gives -3 < 0, which is true.
            if ( right == null ) switch ( op ) {
                default:
                    return null;
                case 9:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return ( double )left < 0d;
                        case System.TypeCode.Decimal:
                        default:
                            return false;
                        case System.TypeCode.DateTime:
                            return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) < 0d;
                    }
                case 10:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return ( double )left <= 0d;
                        case System.TypeCode.Decimal:
                        default:
                            return false;
                        case System.TypeCode.DateTime:
                            return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) <= 0d;
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                    }
                case 11:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return ( double )left == 0d;
                        case System.TypeCode.Decimal:
                        default:
                            return false;
                        case System.TypeCode.DateTime:
                            return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) == 0d;
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                    }
                case 12:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return ( double )left >= 0d;
                        default:
                        case System.TypeCode.Decimal:
                            return true;
                        case System.TypeCode.DateTime:
                            return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) >= 0d;
                    }
                case 13:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return ( double )left > 0d;
                        default:
                        case System.TypeCode.Decimal:
                            return true;
                        case System.TypeCode.DateTime:
                            return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) > 0d;
                        case System.TypeCode.Boolean:
                            return (bool)left;
                    }
                case 14:
                    switch ( System.Type.GetTypeCode(left.GetType()) ) {
                        case System.TypeCode.Double:
                            return !( ( double )left == 0d );
                        case System.TypeCode.Decimal:
                        default:
                            return true;
                        case System.TypeCode.DateTime:
                            return !( App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)left, Context.GetSettings().Is1904DateSystem()) == 0d );
                        case System.TypeCode.Boolean:
                            return (bool)left;
                    }
            }
            // Each code passes an operator text from Config2.FeatureFlags.atbh, and the workbook's
            // 1904 setting, to the criteria comparison.
            switch ( op ) {
                default:
                    return null;
                case 9:
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(left, right, Config2.FeatureFlags.atbh(317290), Context.GetSettings().Is1904DateSystem());
                case 10:
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(left, right, Config2.FeatureFlags.atbh(317296), Context.GetSettings().Is1904DateSystem());
                case 11:
                    // Code 11 alone uses EvaluateComparison, with a trailing false argument; the
                    // others use EvaluateComparisonSimple.
                    return Criteria2.CriteriaEvaluator.EvaluateComparison(left, right, Config2.FeatureFlags.atbh(317304), Context.GetSettings().Is1904DateSystem(), false);
                case 12:
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(left, right, Config2.FeatureFlags.atbh(317310), Context.GetSettings().Is1904DateSystem());
                case 13:
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(left, right, Config2.FeatureFlags.atbh(317318), Context.GetSettings().Is1904DateSystem());
                case 14:
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(left, right, Config2.FeatureFlags.atbh(317324), Context.GetSettings().Is1904DateSystem());
            }
        }

        /// <summary>
        /// Converts the first operand to a date and the second to a whole number, then returns
        /// Calc.Dates.DateFunctions.EndOfMonth for them. An operand that does not convert to a
        /// double is returned unchanged.
        /// </summary>
        private object EvaluateDateOffset( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            System.DateTime start;
            object startValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if ( !( startValue is double ) ) {
                return startValue;
            }
            start = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double)startValue, Context.GetSettings().Is1904DateSystem());
            object months = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
            if ( months is double ) {
                // The cast drops the fraction toward zero, so 2.7 becomes 2 and -1.5 becomes -1.
                int monthCount = (int)Conversions2.ValueConverter.ToDouble(months);
                return Calc.Dates.DateFunctions.EndOfMonth(start, monthCount);
            }
            return months;
        }

        /// <summary>
        /// Tests two operands for equality. Null equals only null. An error beside a null is passed
        /// on. Otherwise the values go either to a single scalar comparison or to an element-wise
        /// helper.
        /// </summary>
        private object EvaluateEquals( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            object leftValue;
            object rightValue;
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            switch ( left.GetNodeKind() ) {
                default:
                    leftValue = null;
                    break;
                case vk.NodeKind.Reference:
                    leftValue = ResolveValue(left, cell);
                    break;
                case vk.NodeKind.Operator:
                    leftValue = EvaluateToken(left, cell);
                    break;
                case vk.NodeKind.Function:
                    leftValue = EvaluateFunctionCall(left, cell);
                    break;
            }
            switch ( right.GetNodeKind() ) {
                case vk.NodeKind.Reference:
                    rightValue = ResolveValue(right, cell);
                    break;
                case vk.NodeKind.Operator:
                    rightValue = EvaluateToken(right, cell);
                    break;
                case vk.NodeKind.Function:
                    rightValue = EvaluateFunctionCall(right, cell);
                    break;
                default:
                    rightValue = null;
                    break;
            }
            // Null here is not treated as zero: null against 0 or "" gives false, while null
            // against null gives true.
            if ( leftValue == null ) {
                if ( rightValue == null ) return true;
                if ( rightValue is bcm.ErrorValue ) return rightValue;
                return false;
            }
            if ( rightValue == null ) {
                if ( leftValue is bcm.ErrorValue ) return leftValue;
                return false;
            }
            // The scalar comparison is used only for a calling cell that is not an array formula,
            // when the node's first data byte is not 97. Every other case, including a null cell,
            // goes to ArrayHelpers.ApplyRecursive.
            if ( ( cell != null ) && !cell.IsArrayFormulaCell() && ( node.GetData()[0] != 97 ) )
                return Calc.MathOps.CompareEqual(Context, leftValue, rightValue);
            return Arrays.ArrayHelpers.ApplyRecursive(Context, leftValue, rightValue);
        }

        /// <summary>
        /// Joins two operands as text. Null becomes "", other values go through ToDisplayText, and
        /// an error from either side is returned, left first. Example: "a" joined with a null
        /// operand gives "a".
        /// </summary>
        private object EvaluateConcatenate( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            object leftValue;
            object rightValue;
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            switch ( left.GetNodeKind() ) {
                default:
                    leftValue = null;
                    break;
                case vk.NodeKind.Reference:
                    leftValue = ResolveValue(left, cell);
                    break;
                case vk.NodeKind.Operator:
                    leftValue = EvaluateToken(left, cell);
                    break;
                case vk.NodeKind.Function:
                    leftValue = EvaluateFunctionCall(left, cell);
                    break;
            }
            switch ( right.GetNodeKind() ) {
                default:
                    rightValue = null;
                    break;
                case vk.NodeKind.Reference:
                    rightValue = ResolveValue(right, cell);
                    break;
                case vk.NodeKind.Operator:
                    rightValue = EvaluateToken(right, cell);
                    break;
                case vk.NodeKind.Function:
                    rightValue = EvaluateFunctionCall(right, cell);
                    break;
            }
            // Two arrays are joined element by element by ConcatenateStrings. An array beside a
            // scalar is prefixed only when the left node's first data byte is 123; otherwise the
            // array itself goes through ToDisplayText.
            if ( leftValue is System.Array ) {
                System.Array leftArray = (System.Array)leftValue;
                if ( rightValue is System.Array ) {
                    System.Array rightArray = (System.Array)rightValue;
                    return Arrays.ArrayHelpers.ConcatenateStrings(leftArray, rightArray);
                }
                byte code = left.GetData()[0];
                if ( code == 123 ) return Arrays.ArrayHelpers.PrefixStrings(leftArray, rightValue);
            }
            if ( leftValue == null ) leftValue = ""; else {
                leftValue = App.Formulas3.FormulaHelpers.ToDisplayText(leftValue);
                if ( leftValue is bcm.ErrorValue ) return leftValue;
            }
            if ( rightValue == null ) rightValue = ""; else {
                rightValue = App.Formulas3.FormulaHelpers.ToDisplayText(rightValue);
                if ( rightValue is bcm.ErrorValue ) return rightValue;
            }
            return leftValue.ToString() + rightValue.ToString();
        }

        /// <summary>
        /// Evaluates both operands, counts null as 0, and returns the first error found, left
        /// first. An array on the left goes to ApplyNestedPairs; any other pair goes to
        /// Calc.MathOps.PowerOf.
        /// </summary>
        private object EvaluateAddition( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode left = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode right = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object leftValue = EvaluateOperand(left, cell);
            object rightValue = EvaluateOperand(right, cell);
            // Nulls are replaced before the error checks, so an empty operand never blocks an
            // error coming from the other side.
            if ( leftValue == null ) leftValue = 0d;
            if ( rightValue == null ) rightValue = 0d;
            if ( leftValue is bcm.ErrorValue ) return leftValue;
            if ( rightValue is bcm.ErrorValue ) return rightValue;
            if ( leftValue is System.Array ) return Arrays.ArrayHelpers.ApplyNestedPairs(Context, leftValue, rightValue);
            return Calc.MathOps.PowerOf(Context, leftValue, rightValue);
        }

        /// <summary>
        /// Returns (value − mean) / deviation. Example: 10, 6 and 2 give 2. A null value or mean
        /// counts as 0, while a null or zero deviation gives the divide-by-zero error.
        /// </summary>
        private object EvaluateStandardScore( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode valueNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode meanNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            App.Charting.Expressions.FormulaNode deviationNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[2];
            object value = EvaluateOperand(valueNode, cell);
            object mean = EvaluateOperand(meanNode, cell);
            object deviation = EvaluateOperand(deviationNode, cell);
            if ( value == null ) value = 0d;
            if ( mean == null ) mean = 0d;
            // This check comes before conversion, so an empty deviation gives divide-by-zero even
            // when another operand holds an error.
            if ( deviation == null ) return bcm.ErrorValue.DivideByZero;
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if ( value is bcm.ErrorValue ) return value;
            mean = App.Formulas3.FormulaHelpers.ConvertToDouble(mean, Context.GetSettings().Is1904DateSystem());
            if ( mean is bcm.ErrorValue ) return mean;
            deviation = App.Formulas3.FormulaHelpers.ConvertToDouble(deviation, Context.GetSettings().Is1904DateSystem());
            if ( deviation is bcm.ErrorValue ) return deviation;
            double x = (double)value;
            double average = (double)mean;
            double spread = (double)deviation;
            if ( spread == 0d ) return bcm.ErrorValue.DivideByZero;
            return ( x - average ) / spread;
        }

        /// <summary>
        /// Evaluates cost, salvage, life and period, counting a null cost or salvage as 0, and
        /// returns the share of (cost − salvage) allotted to the given period in linear steps.
        /// </summary>
        private object EvaluateLinearSeries( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            App.Charting.Expressions.FormulaNode costNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            App.Charting.Expressions.FormulaNode salvageNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            App.Charting.Expressions.FormulaNode lifeNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[2];
            App.Charting.Expressions.FormulaNode periodNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[3];
            object costValue = EvaluateOperand(costNode, cell);
            object salvageValue = EvaluateOperand(salvageNode, cell);
            object lifeValue = EvaluateOperand(lifeNode, cell);
            object periodValue = EvaluateOperand(periodNode, cell);
            if ( costValue == null ) costValue = 0d;
            if ( salvageValue == null ) salvageValue = 0d;
            // An empty life gives divide-by-zero before any operand is converted, so errors in the
            // other operands are not reported.
            if ( lifeValue == null ) return bcm.ErrorValue.DivideByZero;
            costValue = App.Formulas3.FormulaHelpers.ConvertToDouble(costValue, Context.GetSettings().Is1904DateSystem());
            if ( costValue is bcm.ErrorValue ) return costValue;
            salvageValue = App.Formulas3.FormulaHelpers.ConvertToDouble(salvageValue, Context.GetSettings().Is1904DateSystem());
            if ( salvageValue is bcm.ErrorValue ) return salvageValue;
            lifeValue = App.Formulas3.FormulaHelpers.ConvertToDouble(lifeValue, Context.GetSettings().Is1904DateSystem());
            if ( lifeValue is bcm.ErrorValue ) return lifeValue;
            periodValue = App.Formulas3.FormulaHelpers.ConvertToDouble(periodValue, Context.GetSettings().Is1904DateSystem());
            if ( periodValue is bcm.ErrorValue ) return periodValue;
            double cost = (double)costValue;
            double salvage = (double)salvageValue;
            double life = (double)lifeValue;
            double period = (double)periodValue;
            if ( life == 0d ) return bcm.ErrorValue.DivideByZero;
            // A period beyond life, that is period ≥ life + 1, gives the number error. Example:
            // with a life of 5, a period of 6 is rejected.
            if ( period >= life + 1d ) return bcm.ErrorValue.Num;
            // Example: cost 1000, salvage 100 and life 5 give 900·5·2/30 = 300 for period 1 and 60
            // for period 5. Periods 1 to 5 sum to 900.
            return ( cost - salvage ) * ( life - period + 1d ) * 2d / ( life * ( life + 1d ) );
        }

        /// <summary>
        /// Reads three numbers through EvaluateNumber, stopping at the first error. It then
        /// flattens the fourth operand into a double array and returns
        /// Calc.Math.MathFunctions.GeneralizedPowerSum of them all.
        /// </summary>
        private object EvaluateRegression( App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell ) {
            object value = EvaluateNumber((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
            if ( value is bcm.ErrorValue ) return value;
            double first = (double)value;
            value = EvaluateNumber((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
            if ( value is bcm.ErrorValue ) return value;
            double second = (double)value;
            value = EvaluateNumber((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
            if ( value is bcm.ErrorValue ) return value;
            double third = (double)value;
            object coefficients = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell);
            // Flattening uses the calling cell, the workbook's 1904 setting and a true flag; any
            // error it returns is passed straight back.
            coefficients = App.Formulas3.FormulaHelpers.FlattenToNumbers(coefficients, cell, Context.GetSettings().Is1904DateSystem(), true);
            if ( coefficients is bcm.ErrorValue ) return coefficients;
            double[] numbers = (double[])coefficients;
            return Calc.Math.MathFunctions.GeneralizedPowerSum(first, second, third, numbers);
        }
    }
}
