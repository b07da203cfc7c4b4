/*
 * Brings two values to one common grid shape so they can be combined cell by cell. Each value may
 * be a jagged array of rows or a single value. BroadcastValues copies jagged inputs and expands a
 * single value to the other operand's shape. It then calls MatchDimensions, which picks a shared
 * row and column count and has ResizeArray stretch or trim both grids to it. At least one value
 * must be an array, and each grid needs a row 0, because widths are read from it.
 */
using System;

namespace App.Arrays
{
    class ArrayBroadcaster
    {
        #region FixArray
        /// <summary>
        /// Outer array and rows are new arrays, but elements are shared and null rows stay null.
        /// ResizeArray may return a grid unchanged, so this copy keeps BroadcastValues from handing
        /// back the caller's own arrays.
        /// </summary>
        internal static object[][] CopyJaggedArray(object[][] os)
        {
            object[][] bY = new object[os.Length][];
            for (int i = 0; i < os.Length; i++)
            {
                if (os[i] == null)
                {
                    continue;
                }
                bY[i] = new object[os[i].Length];
                for (int j = 0; j < os[i].Length; j++)
                    bY[i][j] = os[i][j];
            }
            return bY;
        }
        #endregion

        #region FixDimension
        //长度修正
        private static void MatchDimensions(ref System.Array v1, ref System.Array v2)
        {
            // Row rule: when the lengths differ and one is 1, the longer wins and the single row
            // is repeated; otherwise the shorter wins. So 3 and 1 give 3, 3 and 2 give 2, and 4
            // and 4 give 4.
            int dim1;

            if (v1.Length > v2.Length)
            {
                if (v2.Length == 1)
                    dim1 = v1.Length;
                else
                    dim1 = v2.Length;
            }
            else
            {
                if (v1.Length < v2.Length)
                {
                    if (v1.Length == 1)
                        dim1 = v2.Length;
                    else
                        dim1 = v1.Length;
                }
                else
                    dim1 = v1.Length;
            }

            // Columns follow the same rule but only row 0 of each grid is measured. A 3x1 grid
            // against a 1x4 grid gives 3 rows by 4 columns for both.
            System.Array array1 = (System.Array)v1.GetValue(0);
            System.Array array2 = (System.Array)v2.GetValue(0);
            int dim2;

            if (array1.Length > array2.Length)
            {
                if (array2.Length == 1)
                    dim2 = array1.Length;
                else
                    dim2 = array2.Length;
            }
            else
            {
                if (array1.Length < array2.Length)
                {
                    if (array1.Length == 1)
                        dim2 = array2.Length;
                    else
                        dim2 = array1.Length;
                }
                else
                    dim2 = array1.Length;
            }

            v1 = ResizeArray(v1, dim1, dim2);
            v2 = ResizeArray(v2, dim1, dim2);
        }
        #endregion

        #region DimensionSwap
        /// <summary>
        /// Returns the grid itself when it is already rows x columns; otherwise it builds a new
        /// outer array of rows. A one-row grid has that row repeated. A row 0 of one element makes
        /// every row repeat its first value across all columns. Other rows are copied up to columns
        /// elements, which trims longer rows.
        /// </summary>
        private static System.Array ResizeArray(System.Array v1, int rows, int columns)
        {
            object[] rgTemp1, rgTemp2;

            //Len does not need modify
            if (v1.Length == rows && ((System.Array)v1.GetValue(0)).Length == columns)
                return v1;

            rgTemp2 = new object[rows];

            //prepare flag
            bool bValue_Flag = false;
            System.Array array1_0 = (System.Array)v1.GetValue(0);
            if (array1_0.Length == 1) bValue_Flag = true;

            // Every output row is the same rgTemp1 instance, so a write to one row shows in all of
            // them.
            if (v1.Length == 1)
            {
                //create Variant(ColLen)
                rgTemp1 = new object[columns];

                if (bValue_Flag)
                {
                    for (int i = 0; i < columns; i++)
                        rgTemp1[i] = array1_0.GetValue(0);
                }
                else
                {
                    array1_0 = (System.Array)v1.GetValue(0);
                    System.Array.Copy(array1_0, (System.Array)rgTemp1, columns);
                }

                //Array To Variant
                for (int i = 0; i < rows; i++)
                    rgTemp2[i] = rgTemp1;
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    //create Variant(ColLen)
                    rgTemp1 = new object[columns];

                    array1_0 = (System.Array)v1.GetValue(i);
                    // The flag was taken from row 0 only, so each row's first element is repeated
                    // here even if that row is longer.
                    if (bValue_Flag)
                    {
                        //dup default value
                        for (int j = 0; j < columns; j++)
                            rgTemp1[j] = array1_0.GetValue(0);
                    }
                    else
                        System.Array.Copy(array1_0, (System.Array)rgTemp1, columns);

                    //Variant
                    rgTemp2[i] = rgTemp1;
                }
            }

            return rgTemp2;
        }
        #endregion

        #region FixDim
        internal static void BroadcastValues(ref object v1, ref object v2)
        {
            if (v1 is object[][])
                v1 = CopyJaggedArray((object[][])v1);

            if (v2 is object[][])
                v2 = CopyJaggedArray((object[][])v2);

            System.Array t1 = null;
            System.Array t2 = null;

            if (v1 is System.Array)
            {
                t1 = (System.Array)v1;

                if (v2 is System.Array)
                {
                    t2 = (System.Array)v2;

                    MatchDimensions(ref t1, ref t2);
                }
                else
                {
                    // A scalar v2 becomes a grid of t1's row count and row-0 width, every cell
                    // holding v2 and every row sharing one array; for a 2x3 t1 and v2 = 5 this is
                    // a 2x3 grid of 5s.
                    t2 = new object[t1.Length];

                    System.Array array1 = (System.Array)t1.GetValue(0);

                    object[] rgTemp2 = new object[array1.Length];
                    for (int i = 0; i < rgTemp2.Length; i++)
                        rgTemp2.SetValue(v2, i);

                    for (int i = 0; i < t2.Length; i++)
                        t2.SetValue(rgTemp2, i);

                    MatchDimensions(ref t1, ref t2);
                }
            }
            else
            {
                // v1 is not an array here, so v2 must be one; v1 is spread to v2's shape with a
                // fresh array per row.
                t2 = (System.Array)v2;

                t1 = new object[t2.Length];

                System.Array array2 = (System.Array)t2.GetValue(0);
                for (int i = 0; i < t1.Length; i++)
                {
                    object[] rgTemp1 = new object[array2.Length];
                    for (int j = 0; j < rgTemp1.Length; j++)
                        rgTemp1.SetValue(v1, j);
                    t1.SetValue(rgTemp1, i);
                }

                MatchDimensions(ref t1, ref t2);
            }

            v1 = t1;
            v2 = t2;
        }
        #endregion
    }
}
