/*
 * Evaluates a lookup-position formula node. The first child is the value to find, the second the
 * range or array to search, and an optional third the match type, reduced to -1, 0 or 1. Evaluate
 * resolves the search area to a jagged table, and EvaluateMatch decides whether to walk down the
 * first column or across the first row, handing the value to MatchString or MatchNumber. Those
 * return zero-based offsets, which EvaluateMatch turns into one-based positions, or an error
 * value. Table entries that are still Evaluation2.Cell objects are evaluated when first probed and
 * written back into the table, so later probes reuse the result.
 */
using System;

namespace Lookup
{
	internal class LookupEvaluator
	{
		/// <summary>
		/// Evaluates the operands and on-demand table cells, and its LookupRangeCache supplies the
		/// table for a range operand.
		/// </summary>
		private Formulas3.FormulaEvaluator evaluator;
		/// <summary>
		/// Gives access to the worksheets and to the 1904 date-system setting used when converting
		/// dates.
		/// </summary>
		private Metadata7.Workbook2 workbook;

		internal LookupEvaluator(Formulas3.FormulaEvaluator evaluator,Metadata7.Workbook2 workbook)
		{
			this.evaluator = evaluator;
			this.workbook = workbook;
		}

		internal Object Evaluate(App.Charting.Expressions.FormulaNode node,Evaluation2.Cell cell)
		{
			Object lookupValue=null;
			lookupValue = evaluator.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0],cell);
			// An empty lookup value is searched as the number 0.
			if (lookupValue == null)
				lookupValue = 0.0;
			if (lookupValue is bcm.ErrorValue)
				return lookupValue;
			int matchType = 1;
			// A third operand sets the match type by sign after truncation to int, so 0.7 gives 0
			// and -2.5 gives -1. A value that does not convert to double is returned as is.
			// Without this operand the type stays 1.
			if (node.GetChildren().Count == 3)
			{
				Object typeValue = App.Formulas3.FormulaHelpers.ConvertToDouble(evaluator.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2],cell),workbook.GetSettings().Is1904DateSystem());
				if (typeValue is double)
				{
					matchType = (int)(Double)typeValue;
					if (matchType < 0)
						matchType = -1;
					else if (matchType > 0)
						matchType = 1;
				}
				else
					return typeValue;
			}
			int rlo=0, rhi=0, clo=0, chi=0;
			Spreadsheet3.Sheet sheet =null;
			Object lookupArray=null;
			lookupArray = evaluator.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1],cell);
			Object[][] table=null;
			if (lookupArray is ask.RangeReference)
			{
				ask.RangeReference range=(ask.RangeReference)lookupArray;
				sheet = workbook.Worksheets().GetSheet(range.ahki);
				// rlo, clo, rhi and chi are copied from range.ahkk fields hyi, hyk, hyj and hyl;
				// EvaluateMatch uses only their differences and indexes the cached table from
				// zero.
				rlo = range.ahkk.hyi;
				clo = range.ahkk.hyk;
				rhi = range.ahkk.hyj;
				int scw = sheet.SheetData().GetLastUsedRow();
				// A sheet with no used rows returns error value 2 before the range cache is
				// consulted.
				if (scw == -1)
					return (bcm.ErrorValue)2;
				chi = range.ahkk.hyl;

				int sheetIndex = sheet.SheetIndex();
				table = (Object[][])evaluator.LookupRangeCache(sheetIndex,rlo,clo,rhi,chi,true,true).ahkx;
			}
			else if(lookupArray is Object[][])
			{
				// An array operand is searched whole, with bounds taken from its row count and the
				// length of its first row.
				table = (Object[][])lookupArray;
				rlo=0; rhi=table.Length-1;
				clo=0; chi=table[0].Length-1;
			}
			
			else
			{
				// Any other operand, such as a single value, gives error value 2.
				return (bcm.ErrorValue)2;
			}

			return EvaluateMatch(lookupValue,table,rlo,rhi,clo,chi,matchType);
		} 
		/// <summary>
		/// With several rows, the search runs down column 0 over offsets 0 to ihi-ilo, even when
		/// there are several columns. A single row with several columns turns byColumn off and
		/// walks table[0] across offsets 0 to jhi-jlo. A single cell searches offset 0 only.
		/// </summary>
		private Object EvaluateMatch(Object value,Object[][] table,int ilo,int ihi,int jlo,int jhi,int matchType)
		{
			bool byColumn = true;
			int column=0, low=0;
			int high = ihi - ilo;
			if (ilo == ihi)
			{
				if (!(byColumn = jlo == jhi))
				{
					column = 0;
					low = 0;
					high = jhi - jlo;
				}
				else
					high = 0;
			}
			// Error value 8 is returned only when an array element has a type none of the inner
			// cases handle and no earlier element has set cel.
			Object cel = (bcm.ErrorValue)8;
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.String:
					cel = MatchString((string)value,table,low,high,column,byColumn,matchType);
					break;
				case TypeCode.Double:
					cel = MatchNumber((Double)value,table,low,high,column,byColumn,matchType);
					break;
				case TypeCode.DateTime:
					cel = MatchNumber(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value,workbook.GetSettings().Is1904DateSystem()),table,low,high,column,byColumn,matchType);
					break;
				default:
					// An array lookup value is matched element by element into a jagged result of
					// the same shape holding one-based positions. Null elements stay null, and the
					// first non-numeric result, an error, is returned instead of the array.
					if (value is Array)
					{
						Array arr = (Array)value;
						Object[][] arr2 = new Object[arr.Length][];
						for (int i = 0;i < arr.Length;i++)
						{
							Array t1 = (Array)arr.GetValue(i);
							if (t1 != null)
							{
								arr2[i] = new Object[t1.Length];
								for (int j = 0;j < t1.Length;j++)
								{
									value = t1.GetValue(j);
									if (value == null)
										continue;
									switch (Type.GetTypeCode(value.GetType()))
									{
										case TypeCode.Double:
											cel = MatchNumber((Double)value,table,low,high,column,byColumn,matchType);
											break;
										case TypeCode.DateTime:
											cel = MatchNumber(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value,workbook.GetSettings().Is1904DateSystem()),table,low,high,column,byColumn,matchType);
											break;
										case TypeCode.String:
											cel = MatchString((string)value,table,low,high,column,byColumn,matchType);
											break;
									}
									if (cel is Double)
										arr2[i][j] = (Double)cel + 1;
									else
										return cel;
								}
							}
						}
						return arr2;
					} 
					// Any other scalar is matched by its ToString() text.
					cel = MatchString(value.ToString(),table,low,high,column,byColumn,matchType);
					break;
			}
			// Offsets are zero-based, so a match at offset 2 is reported as 3.
			if (cel is Double)
				return (Double)cel + 1;

			return cel;
		}
		/// <summary>
		/// Match types -1 and 1 binary-search using the culture-aware string CompareTo on
		/// upper-cased text, while type 0 scans linearly. rb holds the best candidate so far and is
		/// returned as a double; with no candidate the result is error value 2.
		/// </summary>
		private Object MatchString(String value,Object[][] table,int ilo,int ihi,int jlo,bool byColumn,int matchType)
		{
			int rb = -1;
			int rslt=-1;
			String upcase = value;
			upcase = upcase.ToUpper();
			switch (matchType)
			{
				// A value sorting before the probed cell records that cell and moves right, so a
				// descending list yields the last entry that is not below the value.
				case -1:
					while (ilo <= ihi)
					{
						rslt = (ilo + ihi) / 2;
						Object cel = null;
						if (byColumn)
						{
							if ((table[rslt] != null) && (table[rslt][jlo] != null))
							{
								cel = table[rslt][jlo];
								if (cel is Evaluation2.Cell)
								{
									cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
									table[rslt][jlo] = cel;
								}
							}
						}
						else if ((table[jlo] != null) && (table[jlo][rslt] != null))
						{
							cel = table[jlo][rslt];
							if (cel is Evaluation2.Cell)
							{
								cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
								table[jlo][rslt] = cel;
							}
						}
						// An empty midpoint cell splits the search: the right half is tried first,
						// then the left, and rb is the fallback when both return errors.
						if (cel == null)
						{
							Object cmrs = MatchString(upcase,table,rslt + 1,ihi,jlo,byColumn,matchType);
							if (cmrs is bcm.ErrorValue)
								cmrs = MatchString(upcase,table,ilo,rslt - 1,jlo,byColumn,matchType);
							if (cmrs is bcm.ErrorValue && rb != -1)
								return (Double)rb;
							return cmrs;
						}
						String ts2 = cel.ToString().ToUpper();
						int cmp = upcase.CompareTo(ts2);
						// On an exact hit the scan moves forward over following cells equal to the
						// value, skipping empty ones, and returns the last of the run.
						if (cmp == 0)
						{
							rb = rslt;
							for (int r = rslt + 1;r <= ihi;++r)
							{
								cel = null;
								if (byColumn)
								{
									if ((table[r] != null) && (table[r][jlo] != null))
									{
										cel = table[r][jlo];
										if (cel is Evaluation2.Cell)
										{
											cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
											table[r][jlo] = cel;
										}
									}
								}
								else if ((table[jlo] != null) && (table[jlo][r] != null))
								{
									cel = table[jlo][r];
									if (cel is Evaluation2.Cell)
									{
										cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
										table[jlo][r] = cel;
									}
								}
								if (cel != null)
								{
									string next = cel.ToString().ToUpper();
									if (!(next == upcase))
										break;
									else
										rb = r;
								}
							}
							return (Double)rb;
						}
						else if (cmp < 0)
						{
							rb = rslt;
							ilo = rslt + 1;
						}
						else
							ihi = rslt - 1;
					 }
					if (rb != -1)
						return (Double)rb;
					return (bcm.ErrorValue)2;
				case 0:
					for (int r = ilo;r <= ihi;r++)
					{
						Object cel = null;
						if (byColumn)
						{
							if ((table[r] != null) && (table[r][jlo] != null))
							{
								cel = table[r][jlo];
								if (cel is Evaluation2.Cell)
								{
									cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
									table[r][jlo] = cel;
								}
							}
						}
						else if ((table[jlo] != null) && (table[jlo][r] != null))
						{
							cel = table[jlo][r];
							if (cel is Evaluation2.Cell)
							{
								cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
								table[jlo][r] = cel;
							}
						}
						if (cel != null)
						{
							String ts2 = cel.ToString();
							// Compares the original, not the upper-cased, text and returns the
							// first offset for which i.TextComparer.CompareLike gives 0.
							int cmp = i.TextComparer.CompareLike(value,ts2,true);
							if (cmp == 0)
								return (Double)r;
						}
					}
					return (bcm.ErrorValue)2;
				// Cells sorting below the value are recorded and the search moves right. So cells
				// A, C, E searched for D probe C (rb=1, ilo=2), then E (ihi=1), and offset 1 is
				// returned.
				case 1:
					rslt = -1;
					while (ilo <= ihi)
					{
						rslt = ((ilo + ihi) / 2);
						Object cel = null;
						if (byColumn)
						{
							if ((table[rslt] != null) && (table[rslt][jlo] != null))
							{
								cel = table[rslt][jlo];
								if (cel is Evaluation2.Cell)
								{
									cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
									table[rslt][jlo] = cel;
								}
							}
						}
						else if ((table[jlo] != null) && (table[jlo][rslt] != null))
						{
							cel = table[jlo][rslt];
							if (cel is Evaluation2.Cell)
							{
								cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
								table[jlo][rslt] = cel;
							}
						}
						if (cel == null)
						{
							Object cmrs2 = MatchString(upcase,table,(rslt + 1),ihi,jlo,byColumn,matchType);
							if (cmrs2 is bcm.ErrorValue)
								cmrs2 = MatchString(upcase,table,ilo,(rslt - 1),jlo,byColumn,matchType);
							if (cmrs2 is bcm.ErrorValue && rb != -1)
								return (Double)rb;
							return cmrs2;
						}
						String ts2 = cel.ToString().ToUpper();
						int cmp = upcase.CompareTo(ts2);
						if (cmp == 0)
						{
							rb = rslt;
							int rlim = ihi;
							for (int r = rslt + 1;r <= rlim;++r)
							{
								cel = null;
								if (byColumn)
								{
									if ((table[r] != null) && (table[r][jlo] != null))
									{
										cel = table[r][jlo];
										if (cel is Evaluation2.Cell)
										{
											cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
											table[r][jlo] = cel;
										}
									}
								}
								else if ((table[jlo] != null) && (table[jlo][r] != null))
								{
									cel = table[jlo][r];
									if (cel is Evaluation2.Cell)
									{
										cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
										table[jlo][r] = cel;
									}
								}

								if (cel != null)
								{
									String next = cel.ToString().ToUpper();
									if (!(next == upcase))
										break;
									else
										rb = r;
								}
							}
							return (Double)rb;
						}
						else if (cmp > 0)
						{
							rb = rslt;
							ilo = rslt + 1;
						}
						else
							ihi = rslt - 1;
					}
					if (rb != -1)
						return (Double)rb;
					return (bcm.ErrorValue)2;
			}
			return (bcm.ErrorValue)2;
		}
		/// <summary>
		/// Every match type scans linearly, skipping empty and non-numeric cells. The equality test
		/// against Double.Epsilon, the smallest positive double, holds only for a zero difference.
		/// </summary>
		private Object MatchNumber(Double value,Object[][] table,int ilo,int ihi,int jlo,bool byColumn,int matchType)
		{
			int rb=-1;
			for (int r = ilo;r <= ihi;r++)
			{
				Object cel = null;
				if (byColumn)
				{
					if ((table[r] != null) && (table[r][jlo] != null))
					{
						cel =  table[r][jlo];
						if (cel is Evaluation2.Cell)
						{
							cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
							table[r][jlo] = cel;
						}
					}
				}
				else if ((table[jlo] != null) && (table[jlo][r] != null))
				{
					cel =  table[jlo][r];
					if (cel is Evaluation2.Cell)
					{
						cel = evaluator.EvaluateCell((Evaluation2.Cell)cel);
						table[jlo][r] = cel;
					}
				}
				if (cel != null && cel is Double)
				{
					Double ts = (Double)cel;
					if (Math.Abs(value - ts) < Double.Epsilon)
					{
						// Types 0 and -1 return the first equal cell. Type 1 extends over
						// following equal numbers, ignoring non-numbers in between, and returns
						// the last one.
						if (matchType != 1)
							return (Double)r;
						rb = r;
						for (r++;r <= ihi;r++)
						{
							Object next = null;
							if (byColumn)
							{
								if ((table[r] != null) && (table[r][jlo] != null))
								{
									next = table[r][jlo];
									if (next is Evaluation2.Cell)
									{
										next = evaluator.EvaluateCell((Evaluation2.Cell)next);
										table[r][jlo] = next;
									}
								}
							}
							else if ((table[jlo] != null) && (table[jlo][r] != null))
							{
								next = table[jlo][r];
								if (next is Evaluation2.Cell)
								{
									next = evaluator.EvaluateCell((Evaluation2.Cell)next);
									table[jlo][r] = next;
								}
							}
							if ((next != null) && (next is Double))
							{
								Double nextValue = (Double)next;
								if (!(Math.Abs(value - nextValue) < Double.Epsilon))
									return (Double)rb;
								rb = r;
							}
						}
						return (Double)rb;
					}
					switch (matchType)
					{
						// Type -1 records cells at or above the value and stops at the first
						// smaller one. It returns the last recorded offset, or error value 2 when
						// the first numeric cell is already smaller.
						case -1:
							if (!(value <= ts))
							{
								if (rb == -1)
									return (bcm.ErrorValue)2;
								return (Double)rb;
							}
							rb = r;
							break;
						// Type 1 works the other way: with cells 1, 3, 5 and value 4 it records
						// offsets 0 and 1, stops at 5 and returns 1.
						case 1:
							if (!(value >= ts))
							{
								if (rb == -1)
									return (bcm.ErrorValue)2;
								return (Double)rb;
							}
							rb = r;
							break;
					}
				}
			}
			// Type 0 reaching the end has found no equal number.
			if (matchType == 0)
				return (bcm.ErrorValue)2;
			// For types -1 and 1, a scan that never met a stopping cell returns the last recorded
			// offset.
			if (rb != -1)
				return (Double)rb;
			return (bcm.ErrorValue)2;
		}
	}
}
