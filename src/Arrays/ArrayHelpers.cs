/*
 * Element-wise helpers for array formulas, where a range is a jagged array of rows and errors are
 * bcm.ErrorValue objects. BroadcastArrays stretches the arguments to one common shape and pads
 * missing cells with NA. The arithmetic helpers first pass both operands through
 * ArrayBroadcaster.BroadcastValues, then walk them row by row and call one Calc.MathOps routine
 * per cell. The remaining methods concatenate strings, count blanks, numbers or non-null cells,
 * build numeric masks, collect numeric pairs, or apply absolute value, floor conversion and
 * rounding. Many of them take the grid width from the first row, so that row must exist and be
 * non-null.
 */
using System;

namespace Arrays
{
	internal class ArrayHelpers
	{
		/// <summary>
		/// Returns true only when both arrays have the same length and equal bytes at every index.
		/// Two empty arrays compare equal, and a null argument throws on the Length access.
		/// </summary>
		internal static bool BytesEqual(byte[] arr1, byte[] arr2)
		{
			// Ensure the arrays have the same number of elements
			if (arr1.Length != arr2.Length)
				return false;

			// Check each element of each array
			for (int i = 0; i < arr1.Length; i++)
				if (arr1[i] != arr2[i])
					return false;

			return true;
		}

		/// <summary>
		/// Makes all elements equal.
		/// It's useful in the formulas that contain arrays.
		/// </summary>
		/// <param name="args">Param array.</param>
		/// <returns>Modified parameters.</returns>
		internal static object[] BroadcastArrays(object[] args)
		{
			// Both start at 1, so scalar-only arguments give a 1x1 target. They grow to the
			// largest row count of any jagged argument and the largest width of any such
			// argument's first row.
			int maxRows = 1;
			int maxCols = 1;
			// Stays true only when every non-null argument is jagged and no argument after the
			// first enlarges the target. Example: {2x3 array, 1x1 array} sets 2x3 at i=0, the
			// second never exceeds it, so args comes back unchanged with the 1x1 left unstretched.
			bool isEqual = true;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] != null)
				{
					if (args[i] is object[][])
					{
						object[][] arr = (object[][]) args[i];
						if (arr.Length > maxRows)
						{
							maxRows = arr.Length;
							if (i != 0)
								isEqual = false;
						}

						// Only row 0 is measured for the width, so an argument with zero rows
						// throws here.
						if (arr[0].Length > maxCols)
						{
							maxCols = arr[0].Length;
							if (i != 0)
								isEqual = false;
						}
					}
					else
						isEqual = false;
				}
			}

			if (isEqual)
				return args;

			// Null arguments stay null in newArgs, and every other argument becomes a maxRows x
			// maxCols jagged array.
			object[] newArgs = new object[args.Length];

			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] != null)
				{
					object[][] newArr = new object[maxRows][];
					if (args[i] is object[][])
					{
						object[][] arr = (object[][]) args[i];
						int lenni = arr.Length;
						int lennj = arr[0].Length;
						if (lenni == 1)
						{
							// A 1x1 array is repeated into every cell; for example, 5 with a 2x3
							// target gives six copies of 5.
							if (lennj == 1)
							{
								// Special case for single value
								for (int r = 0; r < maxRows; r++)
								{
									newArr[r] = new object[maxCols];
									for (int k = 0; k < maxCols; k++)
										newArr[r][k] = arr[0][0];
								}
							}
							else
							{
								// A single row is copied into every target row, and columns past
								// its width are filled with NA. Example: {1,2} with a 3x4 target
								// gives three rows of {1,2,NA,NA}.
								for (int r = 0; r < maxRows; r++)
								{
									newArr[r] = new object[maxCols];
									for (int k = 0; k < lennj; k++)
										newArr[r][k] = arr[0][k];
									if (lennj < maxCols)
									{
										for (int k = lennj; k < maxCols; k++)
											newArr[r][k] = bcm.ErrorValue.NA;
									}
								}
								// Special case for 1 row
							}
						}
						else
						{
							// A single column is repeated across each of its rows. Target rows
							// below the source height become all NA, and a null source row stays a
							// row of nulls.
							if (lennj == 1)
							{
								// Special case for 1 column
								for (int r = 0; r < maxRows; r++)
								{
									newArr[r] = new object[maxCols];
									if (r < lenni)
									{
										if (arr[r] != null)
										{
											for (int k = 0; k < maxCols; k++)
												newArr[r][k] = arr[r][0];
										}
									}
									else
									{
										for (int k = 0; k < maxCols; k++)
											newArr[r][k] = bcm.ErrorValue.NA;
									}
								}
							}
							else if (lenni == maxRows && lennj == maxCols)
								newArr = arr;
							else
							{
								// General case: each source row is copied into a full-width row,
								// columns from the first row's width up to maxCols are filled with
								// NA, and rows past the source height are all NA. An array already
								// at the target size is reused as is by the branch above.
								for (int r = 0; r < maxRows; r++)
								{
									newArr[r] = new object[maxCols];
									if (r < lenni)
									{
										if (arr[r] != null)
										{
											for (int k = 0; k < arr[r].Length; k++)
												newArr[r][k] = arr[r][k];
										}

										if (lennj < maxCols)
										{
											for (int k = lennj; k < maxCols; k++)
												newArr[r][k] = bcm.ErrorValue.NA;
										}
									}
									else
									{
										for (int k = 0; k < maxCols; k++)
											newArr[r][k] = bcm.ErrorValue.NA;
									}
								}
							}
						}
					}
					else
					{
						// A scalar argument is copied into every cell of the target shape.
						for (int r = 0; r < maxRows; r++)
						{
							newArr[r] = new object[maxCols];
							for (int k = 0; k < maxCols; k++)
								newArr[r][k] = args[i];
						}
					}
                    newArgs[i] = newArr;
				}
			}

			return newArgs;
		}

		/// <summary>
		/// Adds or subtracts the broadcast operands cell by cell through MathOps.AddOrSubtract and
		/// passes isGettingCellValue through unchanged.
		/// </summary>
		internal static object ApplyPairwise(Metadata7.Workbook2 book, object arg1, object arg2, bool isGettingCellValue)
		{
			App.Arrays.ArrayBroadcaster.BroadcastValues(ref arg1, ref arg2);

			object[] a1 = (object[]) arg1;
			object[] a2 = (object[]) arg2;

			object[][] om = new object[a1.Length][];

			int p = 0;
			for (int i = 0; i < a1.Length; i++)
			{
				System.Array a1i;
				if (i == 0)
				{
					a1i = (System.Array) a1[i];
					// The width p comes from the first row only and is used for every row, so
					// later rows must be at least that wide.
					p = a1i.Length;
				}
				else
				    a1i = (System.Array) a1[i];
                
			    System.Array a2i = (System.Array) a2[i];

				om[i] = new object[p];

				// A null row on either side supplies 0.0 for each of its cells instead of
				// throwing.
				for (int j = 0; j < p; j++)
					om[i][j] = Calc.MathOps.AddOrSubtract(book, a1i == null ? 0.0d : a1i.GetValue(j), a2i == null ? 0.0d : a2i.GetValue(j), isGettingCellValue);
			}

			return om;
		}

		/// <summary>
		/// Multiplies the broadcast operands cell by cell. Each row's width comes from the first
		/// operand, so its rows must be non-null and the second operand's rows at least as wide.
		/// </summary>
		internal static object ApplyPairwiseRows(Metadata7.Workbook2 book, object arg1, object arg2)
		{
			App.Arrays.ArrayBroadcaster.BroadcastValues(ref arg1, ref arg2);

			object[] a1 = (object[]) arg1;
			object[] a2 = (object[]) arg2;

			object[][] om = new object[a1.Length][];
			for (int i = 0; i < a1.Length; i++)
			{
				System.Array a1i = (System.Array) a1[i];
				System.Array a2i = (System.Array) a2[i];
				om[i] = new object[a1i.Length];
				for (int j = 0; j < a1i.Length; j++)
					om[i][j] = Calc.MathOps.Multiply(book, a1i.GetValue(j), a2i.GetValue(j));
			}

			return om;
		}

		/// <summary>
		/// Divides cell by cell, writing each quotient back into the rows of the broadcast first
		/// operand. It returns that outer array rather than allocating a new grid.
		/// </summary>
		internal static object ApplyInPlaceRows(Metadata7.Workbook2 book, object arg1, object arg2)
		{
			App.Arrays.ArrayBroadcaster.BroadcastValues(ref arg1, ref arg2);

			object[] a1 = (object[]) arg1;
			object[] a2 = (object[]) arg2;
            
			for (int i = 0; i < a1.Length; i++)
			{
				System.Array a1i = (System.Array) a1[i];
				System.Array a2i = (System.Array) a2[i];
				for (int j = 0; j < a1i.Length; j++)
					a1i.SetValue(Calc.MathOps.Divide(book, a1i.GetValue(j), a2i.GetValue(j)), j);
				a1[i] = a1i;
			}

			return a1;
		}

		/// <summary>
		/// Raises cells to a power with MathOps.PowerOf, passing the first operand's cell as the
		/// first argument. It has the same row-width rules as the multiply helper.
		/// </summary>
		internal static object ApplyNestedPairs(Metadata7.Workbook2 book, object arg1, object arg2)
		{
			App.Arrays.ArrayBroadcaster.BroadcastValues(ref arg1, ref arg2);

			object[] a1 = (object[]) arg1;
			object[] a2 = (object[]) arg2;

			object[][] om = new object[a1.Length][];
			for (int i = 0; i < a1.Length; i++)
			{
				System.Array a1i = (System.Array) a1[i];
				System.Array a2i = (System.Array) a2[i];
				om[i] = new object[a1i.Length];
				for (int j = 0; j < a1i.Length; j++)
					om[i][j] = Calc.MathOps.PowerOf(book, a1i.GetValue(j), a2i.GetValue(j));
			}

			return om;
		}

        /// <summary>
        /// Concatenates the elements of two ranges as strings.
        /// </summary>
		internal static object ConcatenateStrings(Array arg1, Array arg2)
		{
			// The output has one row per entry of arg1, so arg2 must have at least as many
			// entries.
			object[][] om = new object[arg1.Length][];
			for (int i = 0; i < arg1.Length; i++)
			{
				object o = arg1.GetValue(i);
				// A null entry in arg1 yields a one-cell row holding arg2's entry as a string, or
				// "" when that entry is null too.
				if (o == null)
				{
					om[i] = new object[] { arg2.GetValue(i) == null ? "" : arg2.GetValue(i).ToString() };
					continue;
				}

				if (o is Array)
				{
					Array row1 = (Array) o;
					Array row2 = (Array) arg2.GetValue(i);
					// The row is sized by row2 but filled over row1's length, and nulls join as
					// "". Example: {"a",null} with {"b","c"} gives {"ab","c"}.
					om[i] = new object[row2.Length];
					for (int j = 0; j < row1.Length; j++)
					{
						object o1 = row1.GetValue(j);
						if (o1 == null)
							o1 = "";
						object o2 = row2.GetValue(j);
						if (o2 == null)
							o2 = "";
						om[i][j] = o1.ToString() + o2.ToString();
					}
				}
				else
				{
					// Scalar entries are joined with arg2's entry; when that entry is null, the
					// scalar's string stands alone.
					object o2 = arg2.GetValue(i);
					if (o2 == null)
						om[i] = new object[] { o.ToString() };
					else
						om[i] = new object[] { o.ToString() + o2.ToString() };
				}
			}

			return om;
		}

        /// <summary>
        /// Appends the string form of a value to each element of the range.
        /// </summary>
		internal static object PrefixStrings(Array arg1, object arg2)
		{
			// Appends arg2's string form after every cell, with null cells and a null arg2 taken
			// as "". Example: row {"x",null} with arg2 "!" gives {"x!","!"}.
			object[][] om = new object[arg1.Length][];
			for (int i = 0; i < arg1.Length; i++)
			{
				object o = arg1.GetValue(i);
				if (o == null)
				{
					om[i] = new object[] { arg2 == null ? "" : arg2.ToString() };
					continue;
				}

				// A non-null entry that is not an array leaves its output row null.
				if (!(o is Array))
					continue;

				Array row = (Array) o;
				om[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					object o1 = row.GetValue(j);
					if (o1 == null)
						o1 = "";
					object o2 = arg2;
					if (o2 == null)
						o2 = "";
					om[i][j] = o1.ToString() + o2.ToString();
				}
			}

			return om;
		}

        /// <summary>
        /// Compares two values, element by element when arrays are given.
        /// </summary>
		internal static object ApplyRecursive(Metadata7.Workbook2 book, object arg1, object arg2)
		{
			// Two non-array operands produce a single CompareEqual result instead of a grid.
			if (!(arg1 is object[][]) && !(arg2 is object[][]))
				return Calc.MathOps.CompareEqual(book, arg1, arg2);

			if (arg1 is object[][] && arg2 is object[][])
			{
				object[][] a2 = (object[][]) arg2;
				// With two arrays, results go into a copy of arg1 and arg2's rows are read at the
				// same indexes. Null rows of arg1 stay null.
				object[][] om = App.Arrays.ArrayBroadcaster.CopyJaggedArray((object[][]) arg1);
				for (int i = 0; i < om.Length; i++)
				{
					object[] row1 = om[i];
					if (row1 != null)
					{
						object[] row2 = a2[i];
						for (int j = 0; j < row1.Length; j++)
							row1[j] = Calc.MathOps.CompareEqual(book, row1[j], row2[j]);
					}
				}

				return om;
			}

			// The swap puts the scalar in arg1, so CompareEqual always receives the scalar first.
			// Results are then written directly into the given array, and null cells are left null
			// rather than compared.
			if (arg1 is object[][])
			{
				object tmp = arg1;
				arg1 = arg2;
				arg2 = tmp;
			}

			object[][] arr = (object[][]) arg2;
			for (int i = 0; i < arr.Length; i++)
			{
				object[] row = arr[i];
				if (row != null)
				{
					for (int j = 0; j < row.Length; j++)
					{
						object o = row[j];
						if (o != null)
							row[j] = Calc.MathOps.CompareEqual(book, arg1, o);
					}
				}
			}

			return arr;
		}

        /// <summary>
        /// Applies a logical NOT to each element of the array.
        /// </summary>
		internal static object ToObjectRows(Metadata7.Workbook2 book, object arg1)
		{
			System.Array arr = (System.Array) arg1;
			object[][] om = new object[arr.Length][];

			int cols = 0;
			// The first entry decides the layout: a nested array sets the column count for all
			// rows, while a scalar makes every entry a one-cell row.
			object o = arr.GetValue(0);
			if (o is System.Array)
			{
				System.Array arr2 = (System.Array) o;
				cols = arr2.Length;
				for (int i = 0; i < arr.Length; i++)
				{
					o = arr.GetValue(i);
					om[i] = new object[cols];
					if (o == null)
					{
						// A null row yields TRUE in every column.
						for (int j=0;j<cols;j++)
							om[i][j] = true;
					}
					else
					{
						System.Array arr3 = (System.Array) o;
						for (int j = 0; j < cols; j++)
							om[i][j] = Calc.MathOps.Not(book, arr3.GetValue(j));
					}
				}
			}
			else
			{
				for (int i = 0; i < arr.Length; i++)
				{
					om[i] = new object[1];
					om[i][0] = Calc.MathOps.Not(book, arr.GetValue(i));
				}
			}

			return om;
		}

        /// <summary>
        /// Checks whether or not 2 arrays have the same size.
        /// </summary>
		internal static bool SameShape(System.Array arr1, System.Array arr2)
		{
			// Only the row counts and the lengths of the first rows are compared, so later rows of
			// different width still count as the same shape. Both first rows must be non-null.
			if (arr1.Length != arr2.Length)
				return false;

			System.Array arr = (System.Array) arr1.GetValue(0);
			System.Array arr22 = (System.Array) arr2.GetValue(0);
			if (arr.Length != arr22.Length)
				return false;
		
			return true;
		}

        /// <summary>
        /// Collects pairs of numeric values from two ranges.
        /// </summary>
		internal static object CollectNumericPairs(Metadata7.Workbook2 book, System.Array arg1, System.Array arg2, System.Collections.ArrayList list1, System.Collections.ArrayList list2)
		{
			// The width comes from arg1's first row. arg2 needs the same outer length and rows at
			// least that wide, and results are appended to the caller's lists.
			int cols = ((System.Array) arg1.GetValue(0)).Length;
			for (int i = 0; i < arg1.Length; i++)
			{
				System.Array tmp1 = (System.Array) arg1.GetValue(i);
				System.Array tmp2 = (System.Array) arg2.GetValue(i);
                
				for (int j = 0; j < cols; j++)
				{
					object o1 = tmp1.GetValue(j);
					object o2 = tmp2.GetValue(j);

					// A pair is skipped when either side is null, so both lists stay the same
					// length.
					if (o1 == null || o2 == null)
						continue;

					// The first error from either side is returned at once, and the lists keep the
					// pairs added before it.
					if (o1 is bcm.ErrorValue)
						return o1;
					else if (o2 is bcm.ErrorValue)
						return o2;
					else
					{
						// Only Double and DateTime pairs are kept, with dates turned into serial
						// numbers through book.GetSettings().Is1904DateSystem(); strings, booleans and other types are
						// dropped silently. Null is returned when no error is met.
						switch (System.Type.GetTypeCode(o1.GetType()))
						{
							case System.TypeCode.Double:
								switch (System.Type.GetTypeCode(o2.GetType()))
								{
									case System.TypeCode.Double:
										list1.Add(o1);
										list2.Add(o2);
										break;
									case System.TypeCode.DateTime:
										list1.Add(o1);
										list2.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) o2, book.GetSettings().Is1904DateSystem()));
										break;
								}
								break;
							case System.TypeCode.DateTime:
								switch (System.Type.GetTypeCode(o2.GetType()))
								{
									case System.TypeCode.Double:
										list1.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) o1, book.GetSettings().Is1904DateSystem()));
										list2.Add(o2);
										break;
									case System.TypeCode.DateTime:
										list1.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) o1, book.GetSettings().Is1904DateSystem()));
										list2.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) o2, book.GetSettings().Is1904DateSystem()));
										break;
								}
								break;
						}
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Counts the elements that are NULL or Empty (string).
        /// </summary>
		internal static int CountBlanks(object arg1)
		{
			int cnt = 0;
			System.Array av1 = (System.Array) arg1;
			System.Array temp = (System.Array) av1.GetValue(0);

			// The width of the first row is taken as the width of every null row, so the first row
			// must be non-null. Example: {{"", null, 1}, null} counts 2 + 3 = 5.
			int tl = temp.Length;
			for (int i = 0; i < av1.Length; i++)
			{
				temp = (System.Array)av1.GetValue(i);
                
				if (temp == null)
				{
					cnt += tl;
					continue;
				}

				for (int j = 0; j < temp.Length; j++)
				{
					object o = temp.GetValue(j);
					// Only empty strings count among strings; non-empty strings and non-null
					// values of any other type do not.
					if (o is string)
					{
						if (((string)o).Length == 0)
							cnt++;
						continue;
					}

					if (o == null)
						cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// Counts double values at the top level and one level down. Nested deeper arrays, strings
		/// and DateTime values add nothing.
		/// </summary>
		internal static int CountNumbers(object arg1)
		{
			int cnt = 0;
			System.Array av1 = (System.Array) arg1;
			System.Array temp;
			for (int i = 0; i < av1.Length; i++)
			{
				object o2 = av1.GetValue(i);
				if (o2 is System.Array)
				{
					temp = (System.Array) o2;
                    
					// Подмассив 1хN / Мxn
					// AV1 - массив аргумента
					// AV1[i] - подмассив аргумента
					// Temp - подмасив
					for (int j = 0; j < temp.Length; j++)
					{
						object o = temp.GetValue(j);
						if (o is double)
						{
							cnt++;
							continue;
						}
					}
				}
				else
				{
					// Помимо элементов типа подмассив,
					// может содержать число / строку
					if (o2 is double)
					{
						cnt++;
						continue;
					}
				}
			}
            
			return cnt;
		}

        /// <summary>
        /// Converts the range into a bi-dimentional array of TRUE or FALSE values,
        /// depending on if the element is numeric or not.
        /// </summary>
		internal static object NumericMask(object arg1)
		{
            // one dimentional
			System.Array av1 = (System.Array) arg1;

            // bi-dimentional
			object[][] av2 = new object[av1.Length][];

			// m stays 0 until the first non-null row sets the mask width for every later row.
			int m = 0;
			for (int i = 0; i < av1.Length; i++)
			{
				// Null rows stay null in the mask; the mask width is taken from the first non-null row.
				if (av1.GetValue(i) == null)
					continue;
				System.Array temp = (System.Array) av1.GetValue(i);
				if (m == 0)
					m = temp.Length;

				// A row shorter than m leaves its trailing mask cells null.
				av2[i] = new object[m];
				for (int j = 0; j < temp.Length; j++)
				{
					if (temp.GetValue(j) == null)
						av2[i][j] = false;
					else
					{
						// DateTime counts as numeric along with Double, while booleans, strings
						// and all other types give FALSE. Example: {1.0, "a", null} gives {TRUE,
						// FALSE, FALSE}.
						switch (System.Type.GetTypeCode(temp.GetValue(j).GetType()))
						{
							case System.TypeCode.Double:
							case System.TypeCode.DateTime:
								av2[i][j] = true;
								break;
							default:
								av2[i][j] = false;
								break;
						}
					}
				}
			}

			return av2;
		}

        /// <summary>
        /// Gets absolute value of each value in range.
        /// </summary>
		internal static object AbsoluteValues(Metadata7.Workbook2 book, object arg1)
		{
			// The double path uses Math.Abs directly and cannot yield an error. Rows are sized
			// from row 0's width, and null rows stay null.
			if (arg1 is double[][])
			{
				double[][] av1 = (double[][]) arg1;
				int cols = av1[0].Length;
				object[][] om = new object[av1.Length][];
				for (int i = 0; i < av1.Length; i++)
				{
					if (av1[i] != null)
					{
						om[i] = new object[cols];
						for (int j = 0; j < av1[i].Length; j++)
							om[i][j] = Math.Abs(av1[i][j]);
					}
				}
				return om;
			}

			Array av2 = (Array) arg1;
			object[][] av3 = new object[av2.Length][];
			for (int i = 0; i < av2.Length; i++)
			{
				object o = av2.GetValue(i);
				if (o != null)
				{
					Array o2 = (Array)o;
					av3[i] = new object[o2.Length];
					for (int j = 0; j < o2.Length; j++)
					{
						// Other arrays go through MathOps.AbsoluteValue with the workbook's
						// date-system flag.
						object o3 = Calc.MathOps.AbsoluteValue(o2.GetValue(j), book.GetSettings().Is1904DateSystem());
						// The first error replaces the whole result, and the partly filled grid is
						// discarded.
						if (o3 is bcm.ErrorValue)
							return o3;
						av3[i][j] = o3;
					}
				}
			}

			return av3;
		}

        /// <summary>
        /// Converts each value of the range to a floored number.
        /// </summary>
		internal static object ApplyConversion(object arg1, bool flag)
		{
			object[][] om = null;
			// Both jagged branches keep each row's own length and leave null rows null. flag is
			// passed unchanged to every cell.
			if (arg1 is double[][])
			{
				double[][] av1 = (double[][]) arg1;
				om = new object[av1.Length][];
				for (int i = 0; i < av1.Length; i++)
				{
					if (av1[i] != null)
					{
						om[i] = new object[av1[i].Length];
						for (int j = 0; j < av1[i].Length; j++)
							om[i][j] = App.Formulas3.FormulaHelpers.ToFlooredNumber(av1[i][j], flag);
					}
				}
				return om;
			}

			if (arg1 is object[][])
			{
				object[][] av2 = (object[][]) arg1;
				om = new object[av2.Length][];
				for (int i = 0; i < av2.Length; i++)
				{
					if (av2[i] != null)
					{
						om[i] = new object[av2[i].Length];
						for (int j = 0; j < av2[i].Length; j++)
							om[i][j] = App.Formulas3.FormulaHelpers.ToFlooredNumber(av2[i][j], flag);
					}
				}
				return om;
			}

			// Any other input, such as a scalar or a non-jagged array, yields the ErrorValue.Value
			// error.
			return bcm.ErrorValue.Value;
		}

        /// <summary>
        /// Counts the non-null elements.
        /// </summary>
		internal static int CountNonNull(object arg1)
		{
			int cnt = 0;

			if (arg1 is Array)
			{
				Array av1 = (Array) arg1;
				object temp;
				for (int i = 0; i < av1.Length; i++)
				{
					temp = av1.GetValue(i);
					// Inside a nested array every non-null cell counts, whatever its type, so
					// strings and booleans count too.
					if (temp is Array)
					{
						Array av2 = (Array)temp;
						for (int j = 0; j < av2.Length; j++)
						{
							temp = av2.GetValue(j);
							if (temp != null)
								cnt++;
						}
					}
					else // double
					{
						// At the top level only doubles count, and a non-array argument returns 0.
						if (temp is double)
							cnt++;
					}
				}
			}

			return cnt;
		}

        /// <summary>
        /// Applies truncation (-1), rounding (0) or rounding up (1) to each value of the grid.
        /// </summary>
		internal static object ApplyOperatorGrid(object[][] values, object arg, Metadata7.Workbook2 book, int mode)
		{
			object[][] om = new object[values.Length][];
			// The width comes from the first row and is used for every row, so each row must be at
			// least that wide.
			int cols = values[0].Length;
			for (int i = 0; i < values.Length; i++)
			{
				om[i] = new object[cols];
				for (int j = 0; j < cols; j++)
				{
					// A mode other than -1, 0 or 1 leaves every cell null. arg is passed unchanged
					// to each call.
					switch (mode)
					{
						case -1:
							om[i][j] = Calc.MathOps.Truncate(values[i][j], arg, book);
							break;
						case 0:
							om[i][j] = Calc.MathOps.Round(values[i][j], arg, book);
							break;
						case 1:
							om[i][j] = Calc.MathOps.RoundUp(values[i][j], arg, book);
							break;
					}
				}
			}

			return om;
		}
	}
}
