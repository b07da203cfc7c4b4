/*
 * Evaluates parsed formula trees against a workbook, with the cell being calculated passed along
 * as context. EvaluateNode is the entry point. It first settles cells that belong to an array
 * formula through their anchor cell, then sends the node to token, operator or function evaluation
 * by node kind. Operator nodes are routed on their first data byte to handlers for percent,
 * parenthesis, pair, range intersection and union, comparison, concatenation and arithmetic, and
 * these call back into the same dispatch for their children. Range reads go through ResolveRange
 * and BuildRangeResult, which clamp the area to the sheet's used rows and keep recently built
 * areas in a small list. ClearCaches resets most of that shared state between calculations.
 */
using System;
using System.Collections;

namespace Formulas5
{
    /// <summary>
    /// Perforer of formula calculation
    /// </summary>
    internal partial class FormulaEvaluator
    {
        internal bin.CalculationMode ahle;
        internal bool ForceRecalc;
        /// <summary>
        /// Set together with scopeFilter by SetScope. ClearCaches nulls scopeFilter but leaves this
        /// flag as it is.
        /// </summary>
        private bool isScoped = false;
        /// <summary>
        /// Holds at most 20 LookupCache.LookupIndex entries in insertion order. BuildRangeResult
        /// evicts the entry at index 0 before adding a new one once the list is full.
        /// </summary>
        private ArrayList cachedResults;
        /// <summary>
        /// Emptied by ClearCaches along with the other per-calculation caches.
        /// </summary>
        private Hashtable cache;
        /// <summary>
        /// One entry per sheet with that sheet's row capacity, clamped to zero or more. GetRowLevel
        /// rebuilds it on demand, and ClearCaches sets it to null to force a rebuild.
        /// </summary>
        private int[] rowLevels;
        /// <summary>
        /// Maps a "sheet$$column" string to the row index that FindLastMatch found for that column,
        /// or to -1. ClearCaches does not reset it.
        /// </summary>
        private Hashtable lookupCache;
        private btj.BorderStyle2 scopeFilter;
        /// <summary>
        /// Reset to 0 by ClearCaches.
        /// </summary>
        private int carryCount = 0;
        /// <summary>
        /// The workbook every sheet, settings and formula-service lookup goes through. The
        /// date-system flag passed to the conversion helpers is read from its settings on each
        /// call.
        /// </summary>
        internal Metadata7.Workbook2 Context;
        private bool isDirty = false;
        /// <summary>
        /// Not allocated in the constructor, so it can be null, which is why ClearCaches checks it
        /// before calling Clear.
        /// </summary>
        private Hashtable dependencyMap;
        private ArrayList pendingEntries = null;
        private ArrayList dependencies;
        /// <summary>
        /// Read from the workbook settings once, when the evaluator is built, so later changes to
        /// that setting do not reach this instance.
        /// </summary>
        private int maxDepth;

        /// <summary>
        /// Creates the lookup tables and the range list up front so the lookup and range methods
        /// can use them without null checks. It also takes maxDepth from the settings of the given
        /// workbook.
        /// </summary>
        internal FormulaEvaluator(Metadata7.Workbook2 doc)
        {
            lookupCache = new Hashtable();
            dependencies = new ArrayList();
            this.Context = doc;
            this.cachedResults = new ArrayList();
            this.cache = new Hashtable();
            this.maxDepth = doc.GetSettings().GetMaxDepth();
        }

        /// <summary>
        /// Stores the filter object and its flag together. Both are kept as given, with no
        /// validation.
        /// </summary>
        internal void SetScope(bool isPercent, btj.BorderStyle2 ls)
        {
            this.scopeFilter = ls;
            this.isScoped = isPercent;
        }

        /// <summary>
        /// Empties the range list and the generic cache, drops the scope filter and resets the
        /// counter. It also nulls rowLevels so the next GetRowLevel call re-reads every sheet's row
        /// capacity.
        /// </summary>
        internal void ClearCaches()
        {
            this.cachedResults.Clear();
            this.cache.Clear();
            this.scopeFilter = null;
            if (this.dependencyMap != null)
                this.dependencyMap.Clear();
            carryCount = 0;
            this.rowLevels = null;
        }

        /// <summary>
        /// Returns the cached row capacity of one sheet and fills the per-sheet array lazily on
        /// first use.
        /// </summary>
        internal int GetRowLevel(int sheet)
        {
            int len;
            len = this.Context.GetSheets().Count;
            // The array is rebuilt when it is missing or when the sheet count has changed. A
            // capacity change on a sheet whose count stays the same is only picked up after
            // ClearCaches nulls the array.
            if (this.rowLevels == null || len != this.rowLevels.Length)
            {
                this.rowLevels = new int[len];
                int i;
                for (i = 0; i < len; i++)
                {
                    this.rowLevels[i] = this.Context.GetSheets().GetSheetAt(i).SheetData().GetRowCapacity();
                    // Negative capacities are stored as 0. For example, capacities 100, -1 and 50
                    // become [100, 0, 50].
                    if (this.rowLevels[i] < 0)
                        this.rowLevels[i] = 0;
                }
            }
            // sheet must be a valid index into the current sheet list, or the array access throws
            // IndexOutOfRangeException.
            return this.rowLevels[sheet];
        }
        /// <summary>
        /// Gets the index of row which has the special column, return -1 if none.
        /// </summary>
        internal int FindLastMatch(int sheet, int column)
        {
            // A sheet whose row level is 0 returns 0 right away. That happens before the cache
            // lookup, and nothing is cached for it.
            int maxRow = this.GetRowLevel(sheet);
            if (maxRow == 0)
                return 0;
            // Example: sheet 2 and column 5 give the key "2$$5". Both numbers are joined as text,
            // so each pair gets its own key.
            string key = sheet + "$$" + column;
            if (this.lookupCache[key] != null)
                return (int)this.lookupCache[key];
            CellRuns.RunCollection columns = this.Context.GetSheets().GetSheetAt(sheet).SheetData().CellStore();
            // Walks the row runs from the last one back to the first, so the first hit is the run
            // with the highest position in the collection.
            int i = columns.Count - 1;
            Evaluation2.Cell cell;
            App.Sequencing.EventList datas;
            while (i >= 0)
            {
                datas = columns.GetRunAt(i);
                cell = datas.TryFindEvent(column);
                // A cell only counts as a match if it exists and is a formula or is not blank.
                // Empty non-formula cells are passed over.
                if (cell == null || (cell.IsFormula() == false && cell.IsBlank() == true)) { i--; continue; }
                this.lookupCache[key] = datas.TrackIndex();
                return datas.TrackIndex();
            }
            // The miss is cached as -1, so later calls for the same sheet and column skip the
            // scan.
            this.lookupCache[key] = -1;
            return -1;
        }

        /// <summary>
        /// Takes the area of a range reference, puts its row bounds in order, clamps the area to
        /// the sheet's used extent and hands it to BuildRangeResult. The flags pass through
        /// unchanged, apart from needSheetRows, which only picks the row limit used here.
        /// </summary>
        internal LookupCache.LookupIndex ResolveRange(ask.RangeReference ado, bool addToCache, bool repiatNotice, bool needSheetRows, bool evaluateCells)
        {
            int sheetIdx = ado.SheetIndex;
            Spreadsheet5.Worksheet2 decco = this.Context.GetSheets().GetSheetAt(sheetIdx).SheetData();
            int stRow, endRow, stCol, endCol;
            stRow = ado.Area.RowStart;
            stCol = ado.Area.ColumnStart;
            endRow = ado.Area.RowEnd;
            endCol = ado.Area.ColumnEnd;
            // Only rows are swapped here. Example: RowStart 10 and RowEnd 2 become 2..10. Columns
            // are not reordered.
            if (stRow > endRow)
            {
                int temp = stRow;
                stRow = endRow;
                endRow = temp;
            }
            int maxRowIdx;
            // Uses either the cached row capacity from GetRowLevel or the sheet's own answer to
            // GetLastRowIndexBefore(0) as the upper row bound.
            if (needSheetRows)
            {
                maxRowIdx = this.GetRowLevel(sheetIdx);
            }
            else
            {
                maxRowIdx = decco.GetLastRowIndexBefore(0);
            }

            if (endRow > maxRowIdx)
                endRow = maxRowIdx;
            // Clamping can push the end below the start. Example: rows 2..10 with a limit of 1
            // give an end of 1, which is then raised back to 2, so at least one row is always
            // requested.
            if (endRow < stRow)
                endRow = stRow;
            // The column end is capped by the value GetLastColumnIndex returns, then kept at
            // least equal to the start column, as for rows.
            if (endCol > decco.GetLastColumnIndex())
                endCol = decco.GetLastColumnIndex();
            if (endCol < stCol)
                endCol = stCol;
            // At this point both ends are at least the starts, so BuildRangeResult always gets a
            // non-empty row and column span.
            return this.BuildRangeResult(sheetIdx, stRow, stCol, endRow, endCol, addToCache, repiatNotice, evaluateCells);
        }
        /// <summary>
        /// Gets data from a range
        /// </summary>
        internal LookupCache.LookupIndex BuildRangeResult(int SheetIdx, int stRow, int stCol, int endRow, int endCol, bool addToCache, bool repiatNotice, bool evaluateCells)
        {
            // Returns a LookupIndex whose Values field holds the range as a jagged object[][]
            // indexed from the start row and column. Finds it in the cache list, makes and caches
            // a new one, or builds one that is never cached.
            LookupCache.LookupIndex tp = null;
            object[] rowData;
            int i, j;

            tp = null;
            bool hasit = false;

            // Cache entries keep their key in the five fields as written below. FirstRow holds the
            // sheet index, LastRow the start column, FirstColumn the start row, LastColumn the end
            // row and Generation the end column. Matching and creation must keep this same
            // mapping.
            for (i = 0; i < this.cachedResults.Count; i++)
            {
                tp = (LookupCache.LookupIndex)this.cachedResults[i];
                if (tp.FirstRow == SheetIdx && tp.LastRow == stCol && tp.FirstColumn == stRow && tp.LastColumn == endRow && tp.Generation == endCol)
                {
                    hasit = true;
                    // A cache hit forces repiatNotice on, so a found entry always goes on to have
                    // its values checked or filled.
                    repiatNotice = true;
                    break;
                }
            }
            // On a miss, an entry is only created and listed when addToCache is set. Otherwise tp
            // stays null until the check further down.
            if (!hasit)
            {
                tp = null;
                if (addToCache)
                {
                    tp = new LookupCache.LookupIndex();
                    tp.FirstRow = SheetIdx;
                    tp.FirstColumn = stRow;
                    tp.LastRow = stCol;
                    tp.LastColumn = endRow;
                    tp.Generation = endCol;
                    // Once the list holds 20 entries, the oldest one is removed before the new
                    // entry is added, so the list never grows past 20.
                    if (this.cachedResults.Count >= 20)
                        this.cachedResults.RemoveAt(0);
                    this.cachedResults.Add(tp);
                }
            }
            else if (tp.IsSorted)
                tp.Values = null;
            // Without repiatNotice, the caller gets the entry found or created above without
            // values, which may be null.
            if (!repiatNotice)
                return tp;
            // A fresh uncached entry is made here so the fill code below always has a target.
            if (tp == null)
                tp = new LookupCache.LookupIndex();

            // Second pass over values built earlier with evaluateCells off. The Cell objects left
            // in the array are replaced in place by their evaluated results. IsComplete is set
            // first so this pass runs only once per entry.
            if (tp.Values != null && evaluateCells && !tp.IsComplete)
            {
                tp.IsComplete = true;
                object[][] cached = (object[][])tp.Values;
                for (i = 0; i < cached.Length; i++)
                {
                    rowData = cached[i];
                    if (rowData == null)
                        continue;
                    for (j = 0; j < rowData.Length; j++)
                    {
                        if (rowData[j] != null && rowData[j] is Evaluation2.Cell)
                            rowData[j] = this.EvaluateCell((Evaluation2.Cell)rowData[j]);
                    }
                }
                return tp;
            }

            // Builds values only when none exist. Cached values that are already complete fall
            // through and are returned as they are.
            if (tp.Values == null)
            {
                tp.IsComplete = evaluateCells;
                // The array size comes from the bounds as passed in, before the extra clamping
                // below. Example: rows 3..6 and columns 1..2 give 4 row slots of 2 columns each.
                int rows = endRow - stRow + 1, cols = endCol - stCol + 1;
                object[][] objAll = new object[rows][];
                // Only row 0 gets an array up front. Other rows stay null unless a run with data
                // for them is found, and EvaluateElementwise handles those null rows.
                objAll[0] = new object[cols];

                CellRuns.RunCollection columnCt = this.Context.GetSheets().GetSheetAt(SheetIdx).SheetData().CellStore();

                // This clamping only limits the scan. It does not shrink the array that was
                // already allocated.
                if (endRow > this.GetRowLevel(SheetIdx)) endRow = this.GetRowLevel(SheetIdx);
                if (endCol > this.Context.GetSheets().GetSheetAt(SheetIdx).SheetData().GetLastColumnIndexOrDefault(0)) endCol = this.Context.GetSheets().GetSheetAt(SheetIdx).SheetData().GetLastColumnIndexOrDefault(0);

                // Finds where in the run collection to start for rows stRow..endRow. A result of
                // -1 means no run was found, and the array is left with only the empty first row.
                int startIdx = this.Context.GetSheets().GetSheetAt(SheetIdx).SheetData().CellStore().FindFirstRunInRange(stRow, endRow);

                Evaluation2.Cell cell = null;
                if (startIdx != -1)
                    for (int ii = startIdx; ii < columnCt.Count; ii++)
                    {
                        App.Sequencing.EventList row = columnCt.GetRunAt(ii);
                        int ri = row.TrackIndex();
                        // Runs are read in collection order, and the loop stops at the first run
                        // whose row is past endRow.
                        if (ri > endRow)
                        {
                            //stop for the row len
                            break;
                        }
                        // Example: with stRow 3, the run for row 5 fills objAll[2].
                        int rIdx = ri - stRow;
                        objAll[rIdx] = new object[cols];
                        for (int jj = 0; jj < cols; jj++)
                        {
                            cell = row.TryFindEvent(stCol + jj);
                            if (cell == null)
                                continue;
                            if (evaluateCells)
                            {
                                objAll[rIdx][jj] = this.EvaluateCell(cell);
                                // A dirty formula cell marks the entry with IsSorted. On the next
                                // cache hit, that flag makes the code drop Values so the range is
                                // rebuilt.
                                if (cell.IsFormula() && cell.IsDirty())
                                    tp.IsSorted = true;
                            }
                            else
                            {
                                // In the deferred mode, formula cells whose flags are not 2 are
                                // stored as Cell objects for the second pass above to evaluate.
                                // All other cells store their typed value.
                                if (cell.IsFormula() && cell.GetFlags() != 2)
                                    objAll[rIdx][jj] = cell;
                                else
                                    objAll[rIdx][jj] = cell.GetTypedValue();
                            }
                        }
                    };

                // Values are kept on the entry itself, so a cached entry returns the same array on
                // later hits until IsSorted causes a rebuild.
                tp.Values = objAll;
            }
            return tp;
        }
        /// <summary>
        /// Gets the value of a formula/refenrence/Value Cells
        /// </summary>
        internal object EvaluateNode(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            object result = null;
            // A cell inside an array formula that is not the anchor is not evaluated from f. Its
            // value comes from the anchor's formula or from its own stored value.
            if (Cell != null && Cell.IsArrayFormulaCell())
            {
                byte[] data = Cell.GetFormulaBytes();
                // The anchor position is read from the cell's formula bytes: a 32-bit row at
                // offset 5 and a column read by ReadUInt14Value at offset 9.
                int anchorRow = BitConverter.ToInt32(data, 5);
                int anchorColumn = Debugging.DebugHelpers.ReadUInt14Value(data, 9);
                if (anchorRow != Cell.GetRow() || anchorColumn != Cell.GetColumn())
                {
                    Evaluation2.Cell anchor = Cell.GetSheet().GetCell(anchorRow, anchorColumn, false);
                    // The branch is chosen by the anchor's flags. Any flag value not listed, and
                    // flag 0 with no formula, falls through to normal evaluation of f.
                    switch (anchor.GetFlags())
                    {
                        case 0:
                            App.Charting.Expressions.FormulaNode anchorFormula = this.Context.GetSheets().GetFormulaService().GetCellFormula(anchor);
                            if (anchorFormula != null)
                            {
                                result = this.EvaluateNode(anchorFormula, anchor);
                                FormulaEvaluation.CellFormulaService.FillRangeValues(result, anchor);
                                // The anchor's result is spread over the array range by
                                // FillRangeValues. This cell then returns its own typed value,
                                // which has just been filled in.
                                return Cell.GetTypedValue();
                            }
                            break;
                        case 1:
                            // Flag 1 on the anchor gives ErrorValue.NotAvailable without
                            // evaluating anything.
                            return bcm.ErrorValue.NotAvailable;
                        case 2:
                            return Cell.GetTypedValue();
                    }
                }
            }
            // Plain dispatch by node kind. Function and ListData share the function path, and any
            // other kind gives null.
            switch (f.GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    result = this.EvaluateToken(f, Cell);
                    break;
                case vk.NodeKind.Operator:
                    result = this.EvaluateByOpCode(f, Cell);
                    break;
                case vk.NodeKind.Function:
                case vk.NodeKind.ListData:
                    result = this.EvaluateFunction(f, Cell);
                    break;
            }
            return result;
        }
        /// <summary>
        /// performs the calculation of solid elment/Ref, from Excel formula
        /// </summary>
        private object EvaluateByOpCode(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            // The operator is picked by the node's first data byte. Codes 9 to 14 all go to
            // EvaluateElementwise, which passes the byte on to ApplyOperator as the comparison
            // code.
            switch (f.GetData()[0])
            {
                case 3:
                    return this.EvaluateComparison(f, Cell);
                case 4:
                    return this.EvaluateNegation(f, Cell);
                case 5:
                    return this.EvaluateProduct(f, Cell);
                case 6:
                    return this.EvaluateEqualityCheck(f, Cell);
                case 7:
                    return this.EvaluateArithmetic(f, Cell);
                case 8:
                    return this.EvaluateConcat(f, Cell);
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    return this.EvaluateElementwise(f, Cell);
                case 15:
                    return this.EvaluateRangeIntersect(f, Cell);
                case 16:
                    return this.EvaluatePair(f, Cell);
                case 17:
                    return this.EvaluateRangeUnion(f, Cell);
                case 18:
                    return this.EvaluateComparison(f, Cell);
                case 19:
                    return this.EvaluateNegation(f, Cell);
                case 20:
                    return this.EvaluatePercent(f, Cell);
                case 21:
                    return this.EvaluateParenthesis(f, Cell);
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                    // Codes 22 to 35, and any code not listed, evaluate to null.
                    return null;
                case 36:
                case 68:
                    // Codes 36, 68 and 100 are treated as tokens, the same way as Formula nodes.
                    return this.EvaluateToken(f, Cell);
                case 100:
                    return this.EvaluateToken(f, Cell);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Evaluates the single child with the same cell context and returns its result unchanged.
        /// </summary>
        private object EvaluateParenthesis(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode nofun = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            return this.EvaluateNode(nofun, Cell);
        }
        /// <summary>
        /// Divides its one operand by 100. Example: 50 gives 0.5.
        /// </summary>
        private object EvaluatePercent(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode subF = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            object obfn;
            // The child is dispatched here directly rather than through EvaluateNode, so the
            // array-anchor step is skipped and a ListData child gives null.
            switch (subF.GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    obfn = this.EvaluateToken(subF, Cell);
                    break;
                case vk.NodeKind.Operator:
                    obfn = this.EvaluateByOpCode(subF, Cell);
                    break;
                case vk.NodeKind.Function:
                    obfn = this.EvaluateFunction(subF, Cell);
                    break;
                default:
                    obfn = null;
                    break;
            }

            obfn = App.Formulas3.FormulaHelpers.ConvertToDouble(obfn, this.Context.GetSettings().Is1904DateSystem());
            // An operand that converts to null counts as 0, so the result is 0.0.
            if (obfn == null)
                return 0.0d;
            // Any converted value that is not a double, including an error value, becomes
            // ErrorValue.Value rather than being passed on.
            if (Type.GetTypeCode(obfn.GetType()) != TypeCode.Double)
                return bcm.ErrorValue.Value;
            return ((double)obfn) / 100.0d;
        }

        /// <summary>
        /// Evaluates two operands and joins their flattened values into one row. The left operand's
        /// error is returned before the right operand is looked at.
        /// </summary>
        private object EvaluatePair(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode subF1 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            App.Charting.Expressions.FormulaNode subF2 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[1];

            object bgA1 = this.EvaluateNode(subF1, Cell);
            if (bgA1 is bcm.ErrorValue)
                return bgA1;

            object bgA2 = this.EvaluateNode(subF2, Cell);
            if (bgA2 is bcm.ErrorValue)
                return bgA2;

            // Both operands are appended in order through AppendFlattenedValues, left first, so
            // the row keeps left-then-right order.
            ArrayList alTmp = new ArrayList();
            App.Formulas3.FormulaHelpers.AppendFlattenedValues(alTmp, bgA1);
            App.Formulas3.FormulaHelpers.AppendFlattenedValues(alTmp, bgA2);
            // The result always has exactly one row, as long as everything the helper appended.
            object[][] objAll = new object[1][];
            objAll[0] = new object[alTmp.Count];
            for (int i = 0; i < alTmp.Count; i++)
                objAll[0][i] = alTmp[i];

            return objAll;
        }

        /// <summary>
        /// Evaluates both children, returning the first error found, left before right. Two range
        /// references on the same sheet are intersected. Any other pair of operand types gives
        /// null.
        /// </summary>
        private object EvaluateRangeIntersect(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode subF1 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            App.Charting.Expressions.FormulaNode subF2 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[1];
            object bgA1 = this.EvaluateNode(subF1, Cell);
            if (bgA1 is bcm.ErrorValue)
                return bgA1;

            object bgA2 = this.EvaluateNode(subF2, Cell);
            if (bgA2 is bcm.ErrorValue)
                return bgA2;

            if (bgA1 is ask.RangeReference && bgA2 is ask.RangeReference)
            {
                ask.RangeReference objRef1 = (ask.RangeReference)bgA1;
                ask.RangeReference objRef2 = (ask.RangeReference)bgA2;
                // References on different sheets give ErrorValue.Value.
                if (objRef1.SheetIndex != objRef2.SheetIndex)
                    return bcm.ErrorValue.Value;

                object objInter = SheetRanges.RangeOperations.Intersect(objRef1.Area, objRef2.Area);
                // Non-overlapping areas give ErrorValue.Null.
                if (objInter == null)
                    return bcm.ErrorValue.Null;

                // Under a parent node whose name matches the configured string, only the fact that
                // the areas overlap matters, and 1.0 is returned.
                if (f.GetParent() != null && f.GetName() == Config2.FeatureFlags.GetString(333196))
                    return 1.0;
                else
                {
                    Geometry3.Extent ref4 = (Geometry3.Extent)objInter;
                    // Otherwise the overlap bounds are evaluated on the first reference's sheet
                    // through the bounded EvaluateFunction overload, with the last flag false.
                    return this.EvaluateFunction(f, this.Context.GetSheets().GetSheetAt(objRef1.SheetIndex), Cell, ref4.RowStart, ref4.RowEnd, ref4.ColumnStart, ref4.ColumnEnd, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the bounding range of two operands, which may be address strings or range
        /// references, and evaluates it or returns it. The first error found is returned, left
        /// before right.
        /// </summary>
        private object EvaluateRangeUnion(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode subF1 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            App.Charting.Expressions.FormulaNode subF2 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[1];

            object bgA1 = this.EvaluateNode(subF1, Cell);
            if (bgA1 is bcm.ErrorValue)
                return bgA1;

            object bgA2 = this.EvaluateNode(subF2, Cell);
            if (bgA2 is bcm.ErrorValue)
                return bgA2;

            // This flag is true with no cell context or for an array formula cell, and is passed
            // on to EvaluateFunction.
            bool isReal = Cell == null || Cell.IsArrayFormulaCell();
            // Two text operands are used only if both parse as valid references and a cell
            // context exists. Other text pairs fall through to null.
            if (Cell != null && bgA1 is string && bgA2 is string &&
                Formulas.References.ReferenceEncoder.IsValidReference((string)bgA1) && Formulas.References.ReferenceEncoder.IsValidReference((string)bgA2))
            {//It's ok to calculate text references if they are legal references
                int col1, row1;
                int col2, row2;
                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress((string)bgA1, out row1, out col1);
                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress((string)bgA2, out row2, out col2);

                // Swap the rows and columns to make left top, and right bottom.
                if (row1 > row2)
                {
                    int temp = row2;
                    row2 = row1;
                    row1 = temp;
                }
                if (col1 > col2)
                {
                    int temp = col2;
                    col2 = col1;
                    col1 = temp;
                }
                // The text branch needs Cell for its sheet, and it evaluates the ordered rectangle
                // between the two parsed addresses.
                return this.EvaluateFunction(f, Cell.GetSheet().Sheet(), Cell, row1, row2, col1, col2, isReal);
            }
            else if (bgA1 is ask.RangeReference && bgA2 is ask.RangeReference)
            {
                ask.RangeReference objRef1 = (ask.RangeReference)bgA1;
                ask.RangeReference objRef2 = (ask.RangeReference)bgA2;
                if (objRef1.SheetIndex != objRef2.SheetIndex)
                    return bcm.ErrorValue.Value;

                // The bounding box takes the smaller of the two starts and the larger of the two
                // ends. Example: rows 2-5 and cols 1-3 with rows 4-8 and cols 0-2 give rows 2-8
                // and cols 0-3.
                int rowFrom;
                if (objRef1.Area.RowStart < objRef2.Area.RowStart)
                    rowFrom = objRef1.Area.RowStart;
                else
                    rowFrom = objRef2.Area.RowStart;

                int colFrom;
                if (objRef1.Area.ColumnStart < objRef2.Area.ColumnStart)
                    colFrom = objRef1.Area.ColumnStart;
                else
                    colFrom = objRef2.Area.ColumnStart;

                int rowTo2, colTo2;

                if (objRef1.Area.RowEnd < objRef2.Area.RowEnd)
                    rowTo2 = objRef2.Area.RowEnd;
                else
                    rowTo2 = objRef1.Area.RowEnd;
                if (objRef1.Area.ColumnEnd < objRef2.Area.ColumnEnd)
                    colTo2 = objRef2.Area.ColumnEnd;
                else
                    colTo2 = objRef1.Area.ColumnEnd;

                // Under a parent whose name matches the configured string, 1.0 is returned for a
                // box that is not empty and ErrorValue.Null otherwise.
                if (f.GetParent() != null && f.GetName() == Config2.FeatureFlags.GetString(333210))
                {
                    if (colTo2 >= colFrom && rowTo2 >= rowFrom)
                        return 1.0;
                    return bcm.ErrorValue.Null;
                }
                else if (Cell == null)
                {
                    // With no cell to evaluate against, the box itself is returned as a new
                    // reference on the first operand's sheet.
                    ask.RangeReference objRefRet = new ask.RangeReference();
                    objRefRet.SheetIndex = objRef1.SheetIndex;
                    objRefRet.Area.RowStart = rowFrom;
                    objRefRet.Area.ColumnStart = colFrom;
                    objRefRet.Area.RowEnd = rowTo2;
                    objRefRet.Area.ColumnEnd = colTo2;
                    return objRefRet;
                }
                else
                    return this.EvaluateFunction(f, this.Context.GetSheets().GetSheetAt(objRef1.SheetIndex), Cell, rowFrom, rowTo2, colFrom, colTo2, isReal);
            }
            return null;
        }

        /// <summary>
        /// Applies the comparison code in the node's first data byte to two operands, either item
        /// by item over a jagged array or once for scalars. The children are dispatched directly,
        /// so a ListData child gives null.
        /// </summary>
        private object EvaluateElementwise(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            App.Charting.Expressions.FormulaNode subF1 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[0];
            App.Charting.Expressions.FormulaNode subF2 = (App.Charting.Expressions.FormulaNode)f.GetChildren()[1];
            object bgA1, bgA2, ret;
            // The left operand is evaluated before the right one, and errors are not checked here.
            // ApplyOperator lets them through later.
            switch (subF1.GetNodeKind())//Now we get A1
            {
                case vk.NodeKind.Formula:
                    bgA1 = this.EvaluateToken(subF1, Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA1 = this.EvaluateFunction(subF1, Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA1 = this.EvaluateByOpCode(subF1, Cell);
                    break;
                default:
                    bgA1 = null;
                    break;
            }
            switch (subF2.GetNodeKind())//Here we get A2
            {
                case vk.NodeKind.Formula:
                    bgA2 = this.EvaluateToken(subF2, Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA2 = this.EvaluateByOpCode(subF2, Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA2 = this.EvaluateFunction(subF2, Cell);
                    break;
                default:
                    bgA2 = null;
                    break;
            }
            // Only the left operand is checked for an array first. When it is one, the right
            // operand is passed whole to each comparison, even if it is an array too.
            if (bgA1 is object[][])
            {
                object[][] oArr1 = (object[][])bgA1;
                object[][] oRet = new object[oArr1.Length][];
                // The width of every output row is taken from the first input row, so every row of
                // the input is expected to be that wide.
                int len1 = oArr1[0].Length;
                int len2;
                for (int i = 0; i < oArr1.Length; i++)
                {
                    Object[] os = oArr1[i];
                    oRet[i] = new object[len1];
                    // A null row, as BuildRangeResult leaves for rows with no data, gets one value
                    // for the whole row: the result of comparing an empty operand with the other
                    // side.
                    if (os == null)
                    {
                        Object vv = this.ApplyOperator(null,
                    bgA2,
                            f.GetData()[0]);
                        for (int j = 0; j < len1; j++)
                        {
                            oRet[i][j] = vv;
                        }
                        continue;
                    }
                    len2 = os.Length;
                    for (int j = 0; j < len2; j++)
                    {
                        Object o1 = os[j];
                        oRet[i][j] = this.ApplyOperator(o1,
                    bgA2,
                            f.GetData()[0]);
                    }
                    continue;
                }

                return oRet;
            }
            // Mirror of the branch above for a scalar on the left and an array on the right, with
            // null rows compared as an empty right operand.
            if (bgA2 is object[][])
            {
                object[][] oArr2 = (object[][])bgA2;
                object[][] oRet = new object[oArr2.Length][];
                int len1 = oArr2[0].Length;
                int len2;
                for (int i = 0; i < oArr2.Length; i++)
                {
                    Object[] os = oArr2[i];
                    oRet[i] = new object[len1];
                    if (os == null)
                    {
                        Object vv = this.ApplyOperator(bgA1, null,
                f.GetData()[0]);
                        for (int j = 0; j < len1; j++)
                        {
                            oRet[i][j] = vv;
                        }
                        continue;
                    }
                    len2 = os.Length;
                    for (int j = 0; j < len2; j++)
                    {
                        Object o2 = os[j];
                        oRet[i][j] = this.ApplyOperator(bgA1,
                    o2,
                            f.GetData()[0]);
                    }
                    continue;
                }

                return oRet;
            }
            // For scalars on a sheet where Bit14Set is true, strings that are empty or only
            // whitespace are compared as 0.0.
            if (Cell != null && Cell.GetSheet().Sheet().Bit14Set())
            {
                if (bgA1 != null && bgA1 is string && ((string)bgA1).Trim() == "")
                    bgA1 = (double)0;
                if (bgA2 != null && bgA2 is string && ((string)bgA2).Trim() == "")
                    bgA2 = (double)0;
            }
            // Plain scalar case: a single comparison of the two values.
            ret = this.ApplyOperator(bgA1, bgA2, f.GetData()[0]);
            return ret;
        }

        /// <summary>
        /// Do compare function for two argument
        /// </summary>
        private object ApplyOperator(object Arg1, object Arg2, byte func)
        {
            // Errors are returned as they are, left before right, so no comparison is made when
            // either side is an error.
            if (Arg1 != null && Arg1 is bcm.ErrorValue)
                return Arg1;//为 error value
            if (Arg2 != null && Arg2 is bcm.ErrorValue)
                return Arg2;//为 error value

            // A null operand is compared as an empty value against the other side. The
            // type-specific branches below spell out the result for each case.
            if (Arg1 == null)
            {
                // Two empty operands count as equal, so <=, = and >= are true and <, > and <> are
                // false. Any other code gives null.
                if (Arg2 == null)
                    switch (func)
                    {
                        case 10://<=
                        case 11://=
                        case 12://>=
                            return true;
                        case 9://A1 < A2,
                        case 13://>
                            return false;
                        case 14://<>
                            return false;
                        default:
                            return null;
                    }

                // Empty on the left works like zero against numbers and date serials, like false
                // against booleans, and below any string. Examples: null < 3 is true, null < -1 is
                // false, null = "" is true, null > "x" is false.
                switch (func)
                {
                    case 9://A1 < A2,
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 <= 0)
                                    return false;
                                return true;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) <= 0)
                                    return false;
                                return true;
                            case TypeCode.Boolean:
                                if ((bool)Arg2 == true)
                                    return true;
                                return false;
                            case TypeCode.String:
                            default:
                                return true;
                        }
                    case 10://<=
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 >= 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) >= 0)
                                    return true;
                                return false;
                            case TypeCode.String:
                            default:
                                return true;
                        }
                    case 11://=
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 == 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if (App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) == 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                return !((bool)Arg2);
                            case TypeCode.String:
                                if ((string)Arg2 == "")
                                    return true;
                                return false;
                            default:
                                return false;
                        }
                    case 12://>=
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 <= 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) <= 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                return !((bool)Arg2);
                            case TypeCode.String:
                            default:
                                return false;
                        }
                    case 13://>
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 < 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) < 0)
                                    return true;
                                return false;
                            default:
                                return false;
                        }
                    case 14://<>
                        switch (Type.GetTypeCode(Arg2.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg2 != 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg2, this.Context.GetSettings().Is1904DateSystem()) != 0)
                                    return true;
                                return false;
                            case TypeCode.String:
                                if ((string)Arg2 == "")
                                    return false;
                                return true;
                            case TypeCode.Boolean:
                                return (bool)Arg2;
                            default:
                                return true;
                        }
                    default:
                        return null;
                }
            }
            //now  Arg1 != null
            if (Arg2 == null)
            {
                // Empty on the right follows the same rules seen from the other side. Examples: 2
                // > null is true, -2 < null is true, "x" > null is true, "" = null is true, false
                // <= null is true.
                switch (func)
                {
                    case 9://A1 < A2,
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 < 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) < 0)
                                    return true;
                                return false;
                            case TypeCode.String:
                            default:
                                return false;
                        }
                    case 10://<=
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 <= 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) <= 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                if ((bool)Arg1 == true)
                                    return false;
                                return true;
                            case TypeCode.String:
                            default:
                                return false;
                        }
                    case 11://=
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 == 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) == 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                return !((bool)Arg1);
                            case TypeCode.String:
                                if (((string)Arg1).Length == 0)
                                    return true;
                                return false;
                            default:
                                return false;
                        }
                    case 12://>=
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 >= 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) >= 0)
                                    return true;
                                return false;
                            case TypeCode.String:
                            default:
                                return true;
                        }
                    case 13://>
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 > 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) > 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                return (bool)Arg1;
                            case TypeCode.String:
                            default:
                                return true;
                        }
                    case 14://<>
                        switch (Type.GetTypeCode(Arg1.GetType()))
                        {
                            case TypeCode.Double:
                                if ((double)Arg1 != 0)
                                    return true;
                                return false;
                            case TypeCode.DateTime:
                                if ((double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)Arg1, this.Context.GetSettings().Is1904DateSystem()) != 0)
                                    return true;
                                return false;
                            case TypeCode.Boolean:
                                return (bool)Arg1;
                            case TypeCode.String:
                            default:
                                return true;
                        }
                    default:
                        return null;
                }
            }
            //now Arg1 != null and  Arg2 != null
            switch (func)
            {
                // When both sides have values, the operator text from FeatureFlags is passed to
                // the criteria evaluator. The = code uses EvaluateComparison with an extra false
                // argument, and the others use EvaluateComparisonSimple.
                case 9://A1 < A2,
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(Arg1, Arg2, Config2.FeatureFlags.GetString(333224), this.Context.GetSettings().Is1904DateSystem());
                case 10://<=
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(Arg1, Arg2, Config2.FeatureFlags.GetString(333230), this.Context.GetSettings().Is1904DateSystem());
                case 11://=
                    return Criteria2.CriteriaEvaluator.EvaluateComparison(Arg1, Arg2, Config2.FeatureFlags.GetString(333238), this.Context.GetSettings().Is1904DateSystem(), false);
                case 12://>=
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(Arg1, Arg2, Config2.FeatureFlags.GetString(333244), this.Context.GetSettings().Is1904DateSystem());
                case 13://>
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(Arg1, Arg2, Config2.FeatureFlags.GetString(333252), this.Context.GetSettings().Is1904DateSystem());
                case 14://<>
                    return Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(Arg1, Arg2, Config2.FeatureFlags.GetString(333258), this.Context.GetSettings().Is1904DateSystem());
                default:
                    return null;
            }
        }
        /// <summary>
        /// Converts the first child to a date and the second to a whole month count, then returns
        /// EndOfMonth of the two. A first or second operand that does not convert to a double is
        /// returned instead of a result.
        /// </summary>
        private object EvaluateDateTime(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            // This starting value is always replaced, or never reached, because the method either
            // converts the first operand or returns early.
            DateTime dt = new DateTime(1900, 1, 1);
            object o1 = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell), this.Context.GetSettings().Is1904DateSystem());
            if (o1 is Double)
            {
                dt = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double)o1, this.Context.GetSettings().Is1904DateSystem());
            }
            else
                return o1;

            object o2 = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell), this.Context.GetSettings().Is1904DateSystem());
            if (o2 is Double)
            {
                // The month count is cut toward zero by the int cast. Example: 2.9 becomes 2 and
                // -1.5 becomes -1.
                int days = (int)Conversions2.ValueConverter.ToDouble(o2);
                return Calc.Dates.DateFunctions.EndOfMonth(dt, days);
            }
            else
                return o2;
        }

        /// <summary>
        /// Evaluates two children and compares them for equality. The children are dispatched
        /// directly by node kind, so a ListData child gives null.
        /// </summary>
        private object EvaluateCompare(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            object bgA1;
            switch (((App.Charting.Expressions.FormulaNode)f.GetChildren()[0]).GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    bgA1 = this.EvaluateToken((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA1 = this.EvaluateByOpCode((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA1 = this.EvaluateFunction((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                default:
                    bgA1 = null;
                    break;
            }
            object bgA2;
            switch (((App.Charting.Expressions.FormulaNode)f.GetChildren()[1]).GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    bgA2 = this.EvaluateToken((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA2 = this.EvaluateByOpCode((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA2 = this.EvaluateFunction((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                default:
                    bgA2 = null;
                    break;
            }
            // Two nulls are equal and give true. A null against an error gives that error, and a
            // null against any other value gives false.
            if (bgA1 == null)
            {
                if (bgA2 == null)
                {
                    return true;
                }
                if (bgA2 is bcm.ErrorValue)
                {
                    return bgA2;
                }
                return false;
            }
            // A null on the right gives the left error if there is one, and false otherwise.
            if (bgA2 == null)
            {
                if (bgA1 is bcm.ErrorValue)
                {
                    return bgA1;
                }
                return false;
            }
            // With a calling cell outside an array formula, and unless the opcode is 97, a single
            // scalar compare is done. Otherwise the comparison recurses element by element.
            if (Cell != null && !Cell.IsArrayFormulaCell())
            {
                if (f.GetData()[0] != 97)
                {
                    return Calc.MathOps.CompareEqual(this.Context, bgA1, bgA2);
                }
            }
            // Reached for array formula cells, for calls with no cell, and for opcode 97, where
            // ApplyRecursive compares the operands element by element.
            return Arrays.ArrayHelpers.ApplyRecursive(this.Context, bgA1, bgA2);
        }

        /// <summary>
        /// Joins two operands as text. Two arrays are joined element by element with
        /// ConcatenateStrings, and a single array on one side goes through ToDisplayText like a
        /// scalar.
        /// </summary>
        private object EvaluateConcat(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            object bgA1;
            switch (((App.Charting.Expressions.FormulaNode)f.GetChildren()[0]).GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    bgA1 = this.EvaluateToken((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA1 = this.EvaluateByOpCode((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA1 = this.EvaluateFunction((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
                    break;
                default:
                    bgA1 = null;
                    break;
            }
            object bgA2;
            switch (((App.Charting.Expressions.FormulaNode)f.GetChildren()[1]).GetNodeKind())
            {
                case vk.NodeKind.Formula:
                    bgA2 = this.EvaluateToken((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                case vk.NodeKind.Operator:
                    bgA2 = this.EvaluateByOpCode((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                case vk.NodeKind.Function:
                    bgA2 = this.EvaluateFunction((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
                    break;
                default:
                    bgA2 = null;
                    break;
            }

            //if it is array
            if (bgA1 is Array && bgA2 is Array)
                return Arrays.ArrayHelpers.ConcatenateStrings((Array)bgA1, (Array)bgA2);

            // Null becomes the empty string, so null joined with null gives "". A DateTime becomes
            // its serial number text, formatted by double.ToString.
            if (bgA1 == null)
                bgA1 = "";
            else if (bgA1 is DateTime)
                bgA1 = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)bgA1, Context.GetSettings().Is1904DateSystem()).ToString();
            else
            {
                bgA1 = App.Formulas3.FormulaHelpers.ToDisplayText(bgA1);
                if (bgA1 is bcm.ErrorValue)
                    return bgA1;
            }

            if (bgA2 == null)
                bgA2 = "";
            else if (bgA2 is DateTime)
                bgA2 = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)bgA2, this.Context.GetSettings().Is1904DateSystem()).ToString();
            else
            {
                bgA2 = App.Formulas3.FormulaHelpers.ToDisplayText(bgA2);
                if (bgA2 is bcm.ErrorValue)
                    return bgA2;
            }

            // The left operand is converted and checked for an error before the right one, so when
            // both are errors the left one is returned.
            return bgA1.ToString() + bgA2.ToString();
        }

        /// <summary>
        /// Evaluates both children through EvaluateNode, so the array-anchor step applies, and
        /// combines them with PowerOf or ApplyNestedPairs.
        /// </summary>
        private object EvaluateArithmetic(App.Charting.Expressions.FormulaNode f, Evaluation2.Cell Cell)
        {
            object bgA1 = this.EvaluateNode((App.Charting.Expressions.FormulaNode)f.GetChildren()[0], Cell);
            // Empty operands become 0.0 before the error checks. Example: an empty left with a
            // right of 2 calls PowerOf with 0.0 and 2.
            if (bgA1 == null)
                bgA1 = (Double)0;
            object bgA2 = this.EvaluateNode((App.Charting.Expressions.FormulaNode)f.GetChildren()[1], Cell);
            if (bgA2 == null)
                bgA2 = (Double)0;
            if (bgA1 is bcm.ErrorValue)
                return bgA1;
            if (bgA2 is bcm.ErrorValue)
                return bgA2;
            // Scalars go to PowerOf. If either side is an Array, both go to ApplyNestedPairs.
            if (!(bgA1 is Array) && !(bgA2 is Array))
                return Calc.MathOps.PowerOf(this.Context, bgA1, bgA2);
            return Arrays.ArrayHelpers.ApplyNestedPairs(this.Context, bgA1, bgA2);
        }
    }
}
