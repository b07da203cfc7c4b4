/*
 * Converts series data for charts and data tables into lists of cos.SeriesValue cells, each tagged
 * in acdd with a CellKind. Numbers become cAttrSet. Strings are judged by
 * EnumConverter.IsValidName or, when chart data tables are supported, by a numeric parse.
 * TransposeRows splits rows on newlines into one list per line and falls back to FillCells when no
 * row has several lines. The remaining helpers build and split comma lists, test a control entry
 * for multiple lines and look up a column's cell style.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using i;
using App.Crypto;
using Conversion;
using App.Spreadsheet;
using App.Sequencing;
using Cells4;


namespace App.DataTables
{
	internal class DataTableHelper
	{
		internal static bool HasMultipleLines(wt.ControlEntry bCLData, Runtime2.Workbook2 dataFmt)
		{
			int[] value;
			// A null region result falls through to scanning the strings for newlines.
			if (bCLData.imethod_4() != null)
			{
				value = ProviderDispatcher.ComputeRegions(dataFmt, bCLData.imethod_4(), -1, true, 0, 0);
				if (value != null)
				{
					// Equal entries 1 and 3, or equal entries 2 and 4, answer false; e.g.
					// {0,5,2,5,7} stops at the first test.
					if (value[1] == value[3])
					{
						return false;
					}
					if (value[2] == value[4])
					{
						return false;
					}
					return true;
				}
			}
			if (bCLData.imethod_2() != null)
			{
				foreach (object element in bCLData.imethod_2())
				{
					if (element != null && element is string)
					{
						string str = (string)element;
						if (str.IndexOf('\n') != -1)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		
		internal static void FillCells(ArrayList arrayList, ArrayList inputList, bool isSupportChartDataTable)
		{
			cos.SeriesValue inputListElement;
			string trueValue;
			if (arrayList != null)
			{
				foreach (object element in arrayList)
				{
					// The cell is listed before its kind is set; the later assignments still reach
					// it, as the list holds the same object.
					inputListElement = new cos.SeriesValue(element, 0, (string)null);
					inputList.Add(inputListElement);
					if (!(element is double) && !(element is int))
					{
						trueValue = (string)element;
						// IsValidName is tried before the numeric test, so a string both accept is
						// treated as empty; with support off, no string is parsed.
						if (EnumConverter.IsValidName(trueValue))
						{
							inputListElement.acdd = CellKind.cAttrForEmpty;
							if (isSupportChartDataTable)
							{
								inputListElement.accx = 0.0;
							}
						}
						else if (isSupportChartDataTable && WorkbookUtilities.IsPlainNumber(trueValue))
						{
							inputListElement.accx = double.Parse(trueValue, CultureInfo.InvariantCulture);
							inputListElement.acdd = CellKind.cAttrSet;
						}
						else
						{
							inputListElement.acdd = CellKind.cAttrNull;
						}
					}
					else
					{
						inputListElement.acdd = CellKind.cAttrSet;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Returns null when FindRunIndex gives -1 for the column or the entry has no reference.
		/// </summary>
		internal static Formatting3.CellStyle FindCellFormat(Spreadsheet5.Worksheet2 sheet, int column, int row)
		{
			int index;
			EventList entry;
			index = sheet.CellStore().FindRunIndex(column);
			if (index != -1)
			{
				entry = sheet.CellStore().RunAt(index);
				if (entry.HasReference())
				{
					return entry.GetReference();
				}
			}

			return null;
		}
		
		
		internal static string FormatArrayLiteral(ArrayList cdsDatas)
		{
			StringBuilder sb;
			int idx;
			object cdsItem;
			double cdsNumValue;
			sb = new StringBuilder();
			sb.Append('{');
			for (idx = 0; idx < cdsDatas.Count; idx++)
			{
				cdsItem = cdsDatas[idx];
				if (cdsItem is double)
				{
					cdsNumValue = (double)cdsItem;
					if (cdsNumValue == (int)cdsNumValue)
					{
						sb.Append((int)cdsNumValue);
					}
					else
					{
						sb.Append(cdsNumValue.ToString(Config2.FeatureFlags.atbh(260068), CultureInfo.InvariantCulture));
					}
				}
				else
				{
					sb.Append((string)cdsItem);
				}
				sb.Append(',');
			}
			// The trailing comma is cut before the closing text is appended; e.g. [1.0, "x"] gives
			// "{1,x" plus that text.
			return sb.ToString(0, sb.Length - 1) + Config2.FeatureFlags.atbh(260144);
		}
		
		
		internal static string[] SplitCsvLine(string cds)
		{
			ArrayList fragments;
			char[] cdsChars;
			bool quoteFlag;
			int startIdx;
			int eachIdx;
			string[] array;
			int idx;
			fragments = new ArrayList();
			cdsChars = cds.ToCharArray();
			quoteFlag = false;
			startIdx = 0;
			// A single quote toggles quoting, so commas inside quotes stay in the fragment, quotes
			// included; e.g. a,'b,c',d gives a, 'b,c' and d.
			for (eachIdx = 0; eachIdx < cdsChars.Length; eachIdx++)
			{
				char current = cdsChars[eachIdx];
				if (current == '\'')
				{
					quoteFlag = !quoteFlag;
				}
				if (!quoteFlag && current == ',')
				{
					fragments.Add(new string(cdsChars, startIdx, eachIdx - startIdx));
					startIdx = eachIdx + 1;
				}
			}
			// Without a separating comma the input is returned unchanged as the only element; a
			// trailing comma adds an empty last fragment.
			if (fragments.Count == 0)
			{
				array = new string[1];
				array[0] = cds;
				return array;
			}
			fragments.Add(new string(cdsChars, startIdx, cdsChars.Length - startIdx));
			string[] tmp = new string[fragments.Count];
			for (idx = 0; idx < fragments.Count; idx++)
			{
				tmp[idx] = (string)fragments[idx];
			}
			return tmp;
		}
		
		
		internal static ArrayList TransposeRows(ArrayList rows, bool isChartDataTable, bool isNotSupportSeriesData, ref int Num)
		{
			string[][] rowStrings;
			ArrayList strResult;
			int idx;
			ArrayList tmpSeriesValues;
			int lineIdx;
			int partIdx;
			int rowIdx;
			// Num ends as the largest line count among non-null rows, at least 1, and is handed
			// back through the ref parameter.
			Num = 1;
			rowStrings = new string[rows.Count][];
			for (idx = 0; idx < rows.Count; idx++)
			{
				if (rows[idx] != null)
				{
					string ssValue = rows[idx].ToString();
					rowStrings[idx] = TextComparer.Split(ssValue, '\n');
					if (rowStrings[idx] != null && Num < rowStrings[idx].Length)
					{
						Num = rowStrings[idx].Length;
					}
				}
			}

			if (Num == 1)
			{
				tmpSeriesValues = new ArrayList();
				FillCells(rows, tmpSeriesValues, true);
				return tmpSeriesValues;
			}
			strResult = new ArrayList();
			for (idx = 0; idx < Num; idx++)
			{
				strResult.Add(new ArrayList());
			}
			for (rowIdx = 0; rowIdx < rowStrings.Length; rowIdx++)
			{
				if (rowStrings[rowIdx] == null)
				{
					for (idx = 0; idx < Num; idx++)
					{
						cos.SeriesValue emptyValue = new cos.SeriesValue(null, 0, (string)null);
						((ArrayList)strResult[idx]).Add(emptyValue);
					}
					continue;
				}
				// Lines go in reverse: line partIdx of a row lands in list Num-1-partIdx. With Num
				// 2, a row with lines A and B puts A in list 1 and B in list 0. A one-line row C
				// puts C in list 1 and an empty cell in list 0, so every list gets one cell per
				// row.
				for (lineIdx = Num - 1; lineIdx >= 0; lineIdx--)
				{
					partIdx = Num - 1 - lineIdx;
					if (partIdx < rowStrings[rowIdx].Length)
					{
						string ssString = rowStrings[rowIdx][partIdx];
						cos.SeriesValue cell = new cos.SeriesValue(ssString, 0, (string)null);
						((ArrayList)strResult[lineIdx]).Add(cell);
						if (ssString != null)
						{
							// Unlike FillCells, these strings are never parsed as numbers.
							if (EnumConverter.IsValidName(ssString))
							{
								cell.acdd = CellKind.cAttrForEmpty;
							}
							else
							{
								cell.acdd = CellKind.cAttrNull;
							}
						}
					}
					else
					{
						cos.SeriesValue value = new cos.SeriesValue(null, 0, (string)null);
						((ArrayList)strResult[lineIdx]).Add(value);
					}
				}
			}
			return strResult;
		}
	}
}
