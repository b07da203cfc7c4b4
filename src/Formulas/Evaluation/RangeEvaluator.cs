/*
 * Computes criteria-filtered sums, counts and averages over cell ranges or jagged value arrays.
 * AggregateCriteria resolves range references to value arrays and picks a grid size (exact match
 * when dependency is set, otherwise the smallest common size). It then either walks positions
 * taken from a cached match index built by FindMatchingIndices or scans the whole grid, testing
 * criteria through EvaluateAllCriteria or EvaluateAnyCriteria and reading values through
 * GetCellValue. The Index hashtable of each LookupIndex persists between calls: the first request
 * for a key only stores a 0.0 placeholder, and the next request builds the index.
 * ComputeAggregateGrid instead yields one result per operator and criterion pair.
 */
using System;
using System.Collections;
using App.Formulas3;
using ask;
using bcm;
using Criteria2;
using Evaluation2;
using Formulas5;
using LookupCache;
using Runtime2;
using Spreadsheet5;

namespace Formulas.Evaluation
{
    internal class RangeEvaluator
    {
        /// <summary>
        /// The rf argument selects the result: 1 averages, 2 counts, and any other value sums.
        /// </summary>
        private const int AverageOperation = 1;
        private const int CountOperation = 2;

        //Array elements that are cells get evaluated and stored back in place
        internal static object GetCellValue(FormulaEvaluator calc,
            Workbook2 wb,
            Cell operationWS,
            Object obj,
            int stridx, int arridx)
        {
            object cell = null;
            if (obj is object[][])
            {
                var arrObj = (object[][])obj;
                cell = null;
                // A null row in the jagged array yields null for every position in it.
                if (arrObj[stridx] != null)
                    cell = arrObj[stridx][arridx];
                if ((cell != null) && (cell is Cell))
                {
                    // Writing the evaluated value back means a later read of the same position
                    // returns the stored value without evaluating the cell again; this changes the
                    // caller's array.
                    cell = calc.EvaluateCell((Cell)cell);
                    arrObj[stridx][arridx] = cell;
                }
                return cell;
            }
            else if (obj is RangeReference)
            {
                var iop = (RangeReference)obj;
                // The position is an offset from ahkk.hyi and ahkk.hyk. For example, with hyi = 4,
                // hyk = 3, stridx = 2 and arridx = 1, the cell read is row 6, column 4.
                int row = iop.ahkk.hyi + stridx;
                int col = iop.ahkk.hyk + arridx;
                Worksheet2 srr = wb.GetSheet(iop.ahki).GetActiveSheet();
                Cell addr = srr.FindCell(row, col);
                // A position with no stored cell yields null, which the criteria comparison
                // receives as an empty value.
                if (addr == null) return null;
                return calc.EvaluateCell(addr);
            }

            // Any other object is returned for every position, so a scalar behaves like a grid
            // filled with one value.
            return obj;
        }

        //true if every criterion holds at the position,
        //false if one fails, or the first error value
        internal static object EvaluateAllCriteria(FormulaEvaluator calc,
            Workbook2 wb,
            Cell operationWS,
            int stridx,
            int arridx,
            Object[] compValue,
            string[] oper,
            object[] criteria)
        {
            int i;
            Object cell;
            // compValue, oper and criteria are matched by index, so oper and criteria must be at
            // least as long as compValue. An empty compValue yields true.
            for (i = 0; i < compValue.Length; ++i)
            {
                cell = RangeEvaluator.GetCellValue(calc, wb, operationWS, compValue[i],
                    stridx, arridx);

                object temp = CriteriaEvaluator.EvaluateComparisonWithNulls(cell,
                                    criteria[i], oper[i],
                                    wb.GetWorkbook().GetSettings().Is1904DateSystem());
                // The first error stops the loop and is returned, so later criteria at this
                // position are not evaluated.
                if (temp is ErrorValue)
                {
                    return temp;
                }

                // A result that is neither an error nor a bool counts as passing.
                if (temp is bool && (bool)temp != true)
                {
                    return false;
                }
            }
            return true;
        }

        //as above, but skips the criteria already resolved by an index
        internal static object EvaluateAnyCriteria(FormulaEvaluator calc,
            Workbook2 wb,
            Cell operationWS,
            int stridx,
            int arridx,
            Object[] compValue,
            string[] oper,
            object[] criteria,
            bool[] isRef)
        {
            int i;
            Object cell;
            for (i = 0; i < compValue.Length; ++i)
            {
                // Criteria flagged in isRef are skipped because the caller visits only positions
                // that the index already matched for them.
                if (isRef[i] == true)
                    continue;
                cell = RangeEvaluator.GetCellValue(calc,
                    wb,
                    operationWS,
                    compValue[i],
                    stridx,
                    arridx);
                object crtn = CriteriaEvaluator.EvaluateComparisonWithNulls(cell,
                                    criteria[i],
                                    oper[i],
                                    wb.GetWorkbook().GetSettings().Is1904DateSystem());
                if (crtn is ErrorValue)
                {
                    return crtn;
                }

                if (crtn is bool && (bool)crtn == false)
                {
                    return false;
                }
            }
            return true;
        }

        internal static Int32[] GetDimensions(Object obj)
        {
            // Scalars and null count as a 1x1 grid.
            Int32[] rObj = new Int32[] { 1, 1 };

            if (obj is object[][])
            {
                var cobj = (object[][])obj;
                rObj[0] = cobj.Length;
                // The column count comes from the first row only.
                rObj[1] = cobj[0].Length;
            }
            else if (obj is RangeReference)
            {
                var aobj = (RangeReference)obj;
                // Both spans are inclusive. For example, hyi = 2 and hyj = 5 give 4 rows.
                rObj[0] = aobj.ahkk.hyj - aobj.ahkk.hyi + 1;
                rObj[1] = aobj.ahkk.hyl - aobj.ahkk.hyk + 1;
            }
            return rObj;
        }

        // null if the dimensions differ
        internal static Int32[] GetCommonDimensions(Object obj, Object[] arr)
        {
            // With an empty arr, the dimensions of obj are returned unchanged.
            Int32[] obj_dim = GetDimensions(obj);

            foreach (var arrObj in arr)
            {
                Int32[] arr_dim = GetDimensions(arrObj);

                // Any mismatch in either direction returns null, which AggregateCriteria turns
                // into ErrorValue.Value.
                if (obj_dim[0] != arr_dim[0])
                    return null;
                if (obj_dim[1] != arr_dim[1])
                    return null;
            }
            return obj_dim;
        }

        internal static Int32[] GetMinimumDimensions(Object obj, Object[] arr)
        {
            // GetDimensions returns a fresh array, so it can be lowered in place. For example, obj
            // 5x3 with one criteria range of 4x4 gives 4x3.
            Int32[] obj_dim = GetDimensions(obj);
            foreach (var arrObj in arr)
            {
                Int32[] arr_dim = GetDimensions(arrObj);
                if (obj_dim[0] > arr_dim[0])
                    obj_dim[0] = arr_dim[0];
                if (obj_dim[1] > arr_dim[1])
                    obj_dim[1] = arr_dim[1];
            }
            return obj_dim;
        }

        internal static RangeReference ResizeToCommonRange(RangeReference range, Object[] arr)
        {
            // a single cell grows to the size of the criteria ranges
            Int32[] range_dim = GetDimensions(range);
            // Only a 1x1 range grows. Any larger range is returned unchanged, and so is a 1x1
            // range when arr is empty.
            if (range_dim[0] == 1 && range_dim[1] == 1)
            {
                int i = 0;
                Int32[] arr_dim = null;
                for (; i < arr.Length; i++)
                {
                    arr_dim = GetDimensions(arr[i]);
                    if (i == 0)
                        range_dim = arr_dim;
                    else
                    {
                        if (range_dim[0] > arr_dim[0])
                            range_dim[0] = arr_dim[0];
                        if (range_dim[1] > arr_dim[1])
                            range_dim[1] = arr_dim[1];
                    }
                }
                // For example, criteria ranges of 4x2 and 3x5 reduce to 3x2, so hyj grows by 2 and
                // hyl by 1. The RangeReference passed in is changed in place and also returned.
                if (!(range_dim[0] == 1 && range_dim[1] == 1))
                {
                    range.ahkk.hyj = range.ahkk.hyj + range_dim[0] - 1;
                    range.ahkk.hyl = range.ahkk.hyl + range_dim[1] - 1;
                }
            }
            return range;
        }

        internal static object FindMatchingIndices(FormulaEvaluator calc,
            Workbook2 wb,
            Cell operationWS,
            LookupIndex cachePair,
            string op,
            Object rhs,
            int r,
            int c)
        {
            // rhs enters the key through its string form, so criteria with the same text and grid
            // size share one entry.
            string key = op + (rhs == null ? "" : rhs) + "|" + r + "," + c;
            if (cachePair.Index is null)
                cachePair.Index = new Hashtable();
            Object chdata = cachePair.Index[key];
            // With a null return, the caller falls back to a full scan. An index is therefore
            // built only on the second request for the same key.
            if (chdata == null)
            {
                // placeholder: the index is built the next time this key is asked for
                cachePair.Index.Add(key, 0.0);
                return null;
            }
            // Anything other than the 0.0 placeholder is a finished index for this r and c,
            // since both are part of the key.
            if (!(chdata is double))
                return chdata;

            //create an array of the matching locations
            Object probe = cachePair.Values;
            // Room is kept for every row, and rows without a match are left out.
            var rc = new int[r][];
            int aind = 0;
            object acobd;
            int b;
            int cind;
            // One buffer is reused for every row; only its first cind entries belong to the
            // current row.
            var candidate = new int[c];
            object trvalue;

            for (b = 0; b < r; ++b)
            {
                cind = 0;
                for (int d = 0; d < c; ++d)
                {
                    acobd = RangeEvaluator.GetCellValue(calc,
                        wb,
                        operationWS,
                        probe,
                        b,
                        d);
                    trvalue = CriteriaEvaluator.EvaluateComparisonWithNulls(acobd,
                        rhs, op,
                        wb.GetWorkbook().GetSettings().Is1904DateSystem());

                    // Only a bool true counts as a match; errors and non-bool results do not.
                    if (trvalue is bool && (bool)trvalue == true)
                        candidate[cind++] = d;
                }   //end loop on dimension = c

                if (cind != 0)
                {
                    //copy the candidate
                    int[] tempCand;
                    // Each entry holds the row first and then the matching columns. For example,
                    // row 3 matching in columns 0 and 2 gives {3, 0, 2}.
                    tempCand = new int[cind + 1];
                    Array.Copy(candidate, 0, tempCand, 1, cind);
                    tempCand[0] = b;
                    rc[aind++] = tempCand;
                }
            }   //end loop on dimension = r

            // Trims the unused trailing slots so that every entry of the result is filled.
            if (aind < rc.Length)
            {
                var temprtnr = new int[aind][];
                for (int d = 0; d < aind; d++)
                    temprtnr[d] = rc[d];
                rc = temprtnr;
            }
            // Replacing the placeholder means every later request for this key returns this array
            // directly.
            cachePair.Index[key] = rc;
            return rc;
        }

        internal static object AggregateCriteria(FormulaEvaluator calc,
                Workbook2 wb,
                Cell operationWS,
                Object obj, Object[] arr,
                string[] oper, Object[] criteria, int rf,
                bool dependency)
        {
            int text_index;
            double sum = 0;
            object temp = null;
            int[][] imtx = null;
            bool[] reps = null;

            // The sum range is resized before it is resolved, so a single cell stands for a block
            // the size of the criteria ranges.
            if (obj != null && obj is RangeReference)
            {
                RangeReference iobj = (RangeReference)obj;
                iobj = RangeEvaluator.ResizeToCommonRange(iobj, arr);
                obj = calc.ResolveRange(iobj, true, true, true, false).Values;
            }

            // Only criteria given as range references get a resolved entry here; the others stay
            // null and never use an index.
            LookupIndex[] thecp = new LookupIndex[oper.Length];
            Object ind;

            int rr;
            for (rr = 0; rr < arr.Length; rr++)
            {
                ind = arr[rr];
                if (ind != null && ind is RangeReference)
                {
                    RangeReference ri = (RangeReference)ind;
                    thecp[rr] = calc.ResolveRange(ri, true, true, true, false);
                    // Replaces the reference in the caller's array with its resolved values, so
                    // later steps read only arrays.
                    arr[rr] = thecp[rr].Values;
                }
            }

            text_index = 0;
            sum = 0;

            object trvalue = null;
            temp = null;
            Int32[] rc;
            // When dependency is set, the grids must match exactly; otherwise iteration stops at
            // the smallest shared size.
            if (dependency == true)
            {
                rc = RangeEvaluator.GetCommonDimensions(obj, arr);
                if (rc == null)
                    return ErrorValue.Value;
            }
            else
                rc = RangeEvaluator.GetMinimumDimensions(obj, arr);

            imtx = null;
            reps = new bool[oper.Length];
            object retvalSymp;
            // The loop stops at the first criterion that returns a finished index, so at most one
            // entry of reps is set.
            for (int um = 0; um < thecp.Length; um++)
                if (thecp[um] != null)
                {
                    retvalSymp = RangeEvaluator.FindMatchingIndices(calc, wb, operationWS, thecp[um], oper[um], criteria[um], rc[0], rc[1]);
                    if (retvalSymp != null && retvalSymp is int[][])
                    {
                        reps[um] = true;
                        if (imtx == null)
                        {
                            imtx = (int[][])retvalSymp;
                            break;
                        }
                    }
                }

            // With an index, only positions that matched the indexed criterion are visited, and
            // the remaining criteria are checked there.
            if (imtx != null)
            {
                for (int t = 0; t < imtx.Length; t++)
                    for (int tt = 1; tt < imtx[t].Length; tt++)
                    {
                        trvalue = RangeEvaluator.EvaluateAnyCriteria(calc, wb, operationWS, imtx[t][0], imtx[t][tt], arr, oper, criteria, reps);
                        if (trvalue is bool && (bool)trvalue == true)
                        {
                            // Counting includes every position that passes, whatever the value at
                            // that position.
                            if (rf == CountOperation)
                                text_index++;
                            else
                            {
                                temp = RangeEvaluator.GetCellValue(calc, wb, operationWS, obj, imtx[t][0], imtx[t][tt]);
                                // An error in the value range stops the whole aggregation and is
                                // returned.
                                if (temp != null && temp is ErrorValue)
                                    return temp;
                                if (temp != null)
                                {
                                    // Values that do not convert to double are ignored and are not
                                    // counted toward the average.
                                    temp = FormulaHelpers.ConvertToDouble(temp, wb.GetWorkbook().GetSettings().Is1904DateSystem());
                                    if (temp is double)
                                    {
                                        text_index++;
                                        sum += (double)temp;
                                    }
                                }
                            }
                        }  //end if trvalue is true
                    }  //end loop
            }
            else
            {
                int cx1, cx2;
                // Without an index, every position is scanned row by row.
                for (cx2 = 0; cx2 < rc[0]; cx2++)
                {
                    for (cx1 = 0; cx1 < rc[1]; cx1++)
                    {
                        trvalue = RangeEvaluator.EvaluateAllCriteria(calc, wb, operationWS, cx2, cx1, arr, oper, criteria);
                        if (trvalue is bool && (bool)trvalue == true)
                        {
                            if (rf == CountOperation)
                                text_index++;
                            else
                            {
                                temp = RangeEvaluator.GetCellValue(calc, wb, operationWS, obj, cx2, cx1);
                                if (temp != null && temp is ErrorValue)
                                    return temp;
                                if (temp != null)
                                {
                                    temp = FormulaHelpers.ConvertToDouble(temp, wb.GetWorkbook().GetSettings().Is1904DateSystem());
                                    if (temp is double)
                                    {
                                        text_index++;
                                        sum += (double)temp;
                                    }
                                }
                            }
                        }  //end if trvalue is true
                    }  //end loop on the second dim
                }  //end loop on the first dim
            }

            switch (rf)
            {
                case AverageOperation:
                    {
                        // For example, matching values 2 and 4 give sum 6 and text_index 2, so the
                        // average is 3. No numeric match gives a divide-by-zero error.
                        if (text_index == 0)
                            return ErrorValue.DivideByZero;
                        return (Double)(sum / (double)text_index);
                    }
                case CountOperation:
                    {
                        return (Double)text_index;
                    }
                default:
                    {
                        return sum;
                    }
            }
        }

        // evaluate every criterion of the grid on its own, no mixed dependency
        internal static object ComputeAggregateGrid(
            FormulaEvaluator calc,
            Workbook2 wb,
            Cell operationWS,
            object obj,
            object[] arr,
            string[][] oper,
            object[][] criteria,
            int rf)
        {
            // Operands are used as given, without resizing or resolving; GetCellValue reads range
            // references directly.
            Int32[] rc = GetMinimumDimensions(obj, arr);

            // One result is produced for each operator and criterion pair, in the same jagged
            // shape as oper.
            object[][] anob = new object[oper.Length][];

            object trvalue = null;
            int i, j;
            for (i = 0; i < oper.Length; ++i)
            {
                anob[i] = new object[oper[i].Length];
                for (j = 0; j < oper[i].Length; j++)
                {
                    int text_ind = 0;
                    double sum = 0;
                    trvalue = null;
                    object temp = null;
                    // The single operator and criterion are wrapped in one-element arrays so that
                    // each result depends only on its own criterion.
                    string[] val_oper = new string[1];
                    val_oper[0] = oper[i][j];
                    object[] val_crit = new object[1];
                    val_crit[0] = criteria[i][j];

                    int cx1, cx2;
                    for (cx2 = 0; cx2 < rc[0]; cx2++)
                    {
                        for (cx1 = 0; cx1 < rc[1]; cx1++)
                        {
                            trvalue = RangeEvaluator.EvaluateAllCriteria(calc, wb, operationWS, cx2, cx1, arr, val_oper, val_crit);
                            // Unlike AggregateCriteria, a criteria error here skips the position
                            // instead of returning the error.
                            if (!(trvalue is bool) || (bool)trvalue != true)
                                continue;

                            if (rf != CountOperation)
                            {
                                temp = RangeEvaluator.GetCellValue(calc, wb, operationWS, obj, cx2, cx1);
                                // An error in the value range is returned in place of the whole
                                // grid.
                                if (temp != null && temp is ErrorValue)
                                    return temp;
                                temp = FormulaHelpers.ConvertToDouble(temp, wb.GetWorkbook().GetSettings().Is1904DateSystem());
                                if (!(temp is double))
                                    continue;
                            }
                            // In count mode, temp stays null, so only the count grows.
                            text_ind++;
                            if (temp != null) sum += (double)temp;
                        }  //end loop on the second dim
                    }  //end loop on the first dim

                    switch (rf)
                    {
                        case AverageOperation:
                            {
                                // A divide-by-zero error fills only this entry, and the other
                                // entries are still computed.
                                if (text_ind == 0)
                                    anob[i][j] = ErrorValue.DivideByZero;
                                else
                                    anob[i][j] = (Double)(sum / (double)text_ind);
                                break;
                            }
                        case CountOperation:
                            {
                                anob[i][j] = (Double)text_ind;
                                break;
                            }
                        default:
                            {
                                anob[i][j] = (Double)sum;
                                break;
                            }
                    }   //end switch
                }
            }

            return anob;
        }
    }
}
