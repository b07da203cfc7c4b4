/*
 * Evaluates a set of spreadsheet worksheet functions as private members of the partial
 * FormulaEvaluator: character codes, index selection, rounding up to a multiple, logical AND,
 * averaging, trigonometry, k-th smallest or largest, a coded aggregate, text substitution, named
 * statistics, depreciation, complex-number formatting and unit conversion. Each method receives
 * the function's FormulaNode and the Cell being computed, evaluates child nodes through
 * EvaluateOperand, and passes any ErrorValue back as its own result rather than throwing. Wrong
 * argument counts, where checked, throw FormulaException with InvalidArgumentCount. Date values
 * become serial numbers under the workbook's 1904 setting, Average reads and zeroes the shared
 * LastCount field, and NamedStatistic fills a shared name table on first use.
 */
#nullable disable

using System.Collections;
using App.Charting.Expressions;
using App.Formulas3;
using App.Sequencing;
using App.Spreadsheet;
using App.Spreadsheet3;
using ask;
using bcm;
using Codes3;
using Config2;
using Conversions2;
using Errors2;
using Evaluation2;
using Finance;
using Spreadsheet3;
using Spreadsheet5;
using Statistics.Distributions;

namespace Formulas3;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Turns one operand into a one-character string whose code is the operand's integer part,
	/// accepting codes 1 to 255 only; for example 65.9 is truncated to 65 and returns "A". An empty
	/// operand gives the value error and an error operand is returned as is.
	/// </summary>
	private object ToCharacter(FormulaNode node, Cell cell)
	{
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = EvaluateOperand(operand, cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}
		if (value is ErrorValue)
		{
			return value;
		}

		int code;

		// Every branch either sets code or returns the value error. A date passes only when its
		// serial number, under the 1904 setting, falls between 1 and 255.
		switch (System.Type.GetTypeCode(value.GetType()))
		{
			case System.TypeCode.Double:
				code = (int)ValueConverter.ToDouble(value);
				if (code <= 0 || code > 255)
				{
					return ErrorValue.Value;
				}
				break;
			case System.TypeCode.DateTime:
				code = (int)SpreadsheetUtils.DateToDouble((System.DateTime)value, Context.GetSettings().IsDate1904());
				if (code <= 0 || code > 255)
				{
					return ErrorValue.Value;
				}
				break;
			case System.TypeCode.String:
				string text = (string)value;
				// Text is parsed only when IsFormattedNumber accepts it; double.Parse uses the
				// current culture, and any parse failure is caught and turned into the value
				// error.
				if (WorkbookUtilities.IsFormattedNumber(text))
				{
					try
					{
						code = (int)double.Parse(text);

						if (code <= 0 || code > 255)
						{
							return ErrorValue.Value;
						}
					}
					catch
					{
						return ErrorValue.Value;
					}
					break;
				}

				return ErrorValue.Value;
			// TRUE is treated as code 1 and FALSE is rejected.
			case System.TypeCode.Boolean:
				if (!(bool)value)
				{
					return ErrorValue.Value;
				}
				code = 1;
				break;
			default:
				return ErrorValue.Value;
		}

		return ((char)code).ToString();
	}

	/// <summary>
	/// Picks one of the later arguments by the index in the first argument, and evaluates only the
	/// chosen argument. Between 2 and 30 arguments are allowed, otherwise a FormulaException naming
	/// the sheet and cell address is thrown.
	/// </summary>
	private object Choose(FormulaNode node, Cell cell)
	{
		if (node.GetChildren() == null || node.GetChildren().Count < 2 || node.GetChildren().Count > 30)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(329920) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(329962) + cell.GetAddress());
		}
		object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}

		// A string left over after conversion to double cannot serve as an index and yields the
		// value error.
		value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());

		if (value is ErrorValue)
		{
			return value;
		}
		else if (value is string)
		{
			return ErrorValue.Value;
		}

		// The index is truncated, so 2.7 selects child 2, the second choice after the index
		// argument.
		int index = (int)ValueConverter.ToDouble(value);

		if (index <= 0)
		{
			return ErrorValue.Value;
		}

		// Child 0 holds the index, so with three children only indexes 1 and 2 reach a choice;
		// larger ones give the value error.
		if (index < node.GetChildren().Count)
		{
			return EvaluateOperand((FormulaNode)node.GetChildren()[index], cell);
		}
		return ErrorValue.Value;
	}

	/// <summary>
	/// Rounds the first number up to a multiple of the second: ceiling(number / multiple) *
	/// multiple. For 7 and 3, 7 / 3 = 2.33, ceiling 3, result 9. For -7 and 3 the ceiling is -2,
	/// which is negative, so the number error is returned. An empty argument in either position
	/// returns 0.
	/// </summary>
	private object RoundUpToMultiple(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 2)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(329968) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330010) + cell.GetAddress());
		}
		object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
		if (value == null)
		{
			return 0d;
		}
		value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());
		if (value is ErrorValue)
		{
			return value;
		}
		double number = (double)value;
		object significance = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
		if (significance == null)
		{
			return 0d;
		}
		significance = FormulaHelpers.ConvertToDouble(significance, Context.GetSettings().IsDate1904());
		if (significance is ErrorValue)
		{
			return significance;
		}
		double multiple = (double)significance;

		// A zero number or zero multiple returns 0 and never reaches the division.
		if (number != 0 && multiple != 0)
		{
			double quotient = System.Math.Ceiling(number / multiple);

			if (quotient < 0)
			{
				return ErrorValue.Number;
			}
			return quotient * multiple;
		}
		return 0d;
	}

	/// <summary>
	/// Logical AND over 1 to 30 arguments. counted records how many arguments supplied a logical
	/// value; if none did, the value error is returned instead of TRUE. After result turns false,
	/// later arguments are still evaluated so an error among them is still returned.
	/// </summary>
	private object LogicalAnd(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330016) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330058) + cell.GetAddress());
		}
		int counted = 0;
		bool result = true;
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			FormulaNode operand = (FormulaNode)node.GetChildren()[i];
			object value = EvaluateOperand(operand, cell);
			if (value == null)
			{
				// An empty operand whose first data byte is 22 counts as FALSE; any other empty
				// operand is ignored.
				if (operand.GetData()[0] == 22)
				{
					result = false;
					counted++;
				}
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			// Once the outcome is FALSE, a later non-error scalar only adds to counted and its
			// type is not examined.
			if (!result)
			{
				counted++;
				continue;
			}
			switch (System.Type.GetTypeCode(value.GetType()))
			{
				case System.TypeCode.Double:
					if ((double)value == 0)
					{
						result = false;
					}
					counted++;
					continue;
				case System.TypeCode.String:
					// Text from an operand whose token is 34 or a separator token is skipped; any
					// other text makes the whole call fail with the value error.
					if (operand.GetData()[0] == 34 || FormulaHelpers.IsSeparatorToken(operand.GetData()[0]))
					{
						continue;
					}
					return ErrorValue.Value;
				case System.TypeCode.Int32:
					if ((int)value == 0)
					{
						result = false;
					}
					counted++;
					continue;
				case System.TypeCode.Boolean:
					if (!(bool)value)
					{
						result = false;
					}
					counted++;
					continue;
				// A date counts as supplied but leaves result unchanged.
				case System.TypeCode.DateTime:
					counted++;
					continue;
			}
			// Other scalar types are ignored; from here on only arrays are handled.
			if (!(value is System.Array))
			{
				continue;
			}
			// Arrays are read as rows of items. Null rows and null items are skipped, text items
			// are ignored, and an error item is returned even after result is false. The whole
			// array adds one to counted if any Int32, Boolean or Double item was examined.
			System.Array rows = (System.Array)value;
			bool found = false;
			for (int r = 0; r < rows.Length; r++)
			{
				System.Array row = (System.Array)rows.GetValue(r);
				if (row == null)
				{
					continue;
				}
				for (int c = 0; c < row.Length; c++)
				{
					object item = row.GetValue(c);
					if (item == null)
					{
						continue;
					}
					if (item is ErrorValue)
					{
						return item;
					}
					if (!result)
					{
						continue;
					}
					switch (System.Type.GetTypeCode(item.GetType()))
					{
						case System.TypeCode.Int32:
							if ((int)item == 0)
							{
								result = false;
							}
							found = true;
							break;
						case System.TypeCode.Boolean:
							if (!(bool)item)
							{
								result = false;
							}
							found = true;
							break;
						case System.TypeCode.Double:
							if ((double)item == 0)
							{
								result = false;
							}
							found = true;
							break;
					}
				}
			}
			if (found)
			{
				counted++;
			}
		}
		if (counted == 0)
		{
			return ErrorValue.Value;
		}
		return result;
	}

	/// <summary>
	/// Arithmetic mean of all arguments: sum / count, with the divide-by-zero error when nothing
	/// numeric was found. For arguments 2 and 4, sum 6 and count 2 give 3.
	/// </summary>
	private object Average(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count == 0)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330064) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330106) + cell.GetAddress());
		}
		double sum = 0;
		int count = 0;
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			FormulaNode operand = (FormulaNode)node.GetChildren()[i];
			object value = EvaluateOperand(operand, cell);
			if (value == null)
			{
				continue;
			}
			// Inside arrays only doubles and dates are summed (dates as serials); text, logicals
			// and nulls are skipped, and the first error item is returned.
			if (value is System.Array)
			{
				System.Array rows = (System.Array)value;
				for (int r = 0; r < rows.Length; r++)
				{
					System.Array row = (System.Array)rows.GetValue(r);
					for (int c = 0; c < row.Length; c++)
					{
						object item = row.GetValue(c);
						if (item == null)
						{
							continue;
						}
						if (item is ErrorValue)
						{
							return item;
						}
						switch (System.Type.GetTypeCode(item.GetType()))
						{
							case System.TypeCode.Double:
								sum += (double)item;
								count++;
								break;
							case System.TypeCode.DateTime:
								sum += SpreadsheetUtils.DateToDouble((System.DateTime)item, Context.GetSettings().IsDate1904());
								count++;
								break;
						}
					}
				}
				LastCount = 0;
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			// Text conversion is turned off for operands whose first data byte is 11, 23, 29, 33
			// or 34; all others are converted with it on.
			bool convertText = true;
			if (operand.GetData() != null)
			{
				switch (operand.GetData()[0])
				{
					case 11:
					case 23:
					case 29:
					case 33:
					case 34:
						convertText = false;
						break;
				}
			}
			value = FormulaHelpers.ConvertToNumber(Context, value, convertText);
			if (value is ErrorValue)
			{
				return value;
			}
			sum += (double)value;
			// count grows by LastCount plus one, so any value ConvertToNumber leaves in LastCount
			// adds to the divisor. The field is zeroed after each use and before returning so it
			// cannot carry into a later argument or call.
			count += LastCount + 1;
			LastCount = 0;
		}
		if (count == 0)
		{
			return ErrorValue.DivideByZero;
		}
		sum /= count;
		LastCount = 0;
		return sum;
	}

	/// <summary>
	/// Cosine of one argument taken in radians. A value that does not convert to double, such as an
	/// error, is returned unchanged.
	/// </summary>
	private object Cosine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330112) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330154) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (value is double)
		{
			return System.Math.Cos((double)value);
		}

		return value;
	}

	/// <summary>
	/// Sine of one argument in radians, with the same pass-through of non-double values as Cosine.
	/// </summary>
	private object Sine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330160) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330202) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (value is double)
		{
			return System.Math.Sin((double)value);
		}

		return value;
	}

	/// <summary>
	/// Arc cosine in radians, from 0 to pi, for inputs with magnitude at most 1; anything outside
	/// that range gives the number error.
	/// </summary>
	private object ArcCosine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330208) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330250) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;

		if (System.Math.Abs(number) > 1)
		{
			return ErrorValue.Number;
		}
		return System.Math.Acos(number);
	}

	/// <summary>
	/// Arc sine in radians for inputs from -1 to 1. The test is written so that a NaN input fails
	/// the second comparison and also yields the number error.
	/// </summary>
	private object ArcSine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330256) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330298) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;

		if (!(number > 1) && number >= -1)
		{
			return System.Math.Asin(number);
		}
		return ErrorValue.Number;
	}

	/// <summary>
	/// Hyperbolic sine of one argument; a value that does not convert to double is returned
	/// unchanged.
	/// </summary>
	private object HyperbolicSine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330304) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330346) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (value is double)
		{
			return System.Math.Sinh((double)value);
		}

		return value;
	}

	/// <summary>
	/// Hyperbolic cosine of one argument, with the same pass-through of non-double values.
	/// </summary>
	private object HyperbolicCosine(FormulaNode node, Cell cell)
	{
		if (node.GetChildren().Count != 1)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330352) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330394) + cell.GetAddress());
		}
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = FormulaHelpers.ConvertToDouble(EvaluateOperand(operand, cell), Context.GetSettings().IsDate1904());
		if (value is double)
		{
			return System.Math.Cosh((double)value);
		}

		return value;
	}

	/// <summary>
	/// Returns the k-th smallest value when smallest is true, otherwise the k-th largest. A
	/// fractional rank is truncated for smallest and rounded up for largest, so rank 2.5 means
	/// position 2 or 3. Exactly two arguments are required.
	/// </summary>
	private object RankedValue(FormulaNode node, Cell cell, bool smallest)
	{
		if (node.GetChildren() == null || node.GetChildren().Count != 2)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.GetText(330400) + cell.GetSheet().Sheet().Name() + FeatureFlags.GetText(330442) + cell.GetAddress());
		}
		FormulaNode dataNode = (FormulaNode)node.GetChildren()[0];
		object data = EvaluateOperand(dataNode, cell);
		if (data != null && data is ErrorValue)
		{
			return data;
		}

		FormulaNode rankNode = (FormulaNode)node.GetChildren()[1];
		object rank = EvaluateOperand(rankNode, cell);
		if (rank != null && rank is ErrorValue)
		{
			return rank;
		}

		// For an array, the rank must be a double, otherwise the value error is returned; a
		// position of zero or less gives the number error.
		if (data is object[][])
		{
			object[][] table = (object[][])data;
			if (!(rank is double))
			{
				return ErrorValue.Value;
			}
			int position = smallest ? (int)ValueConverter.ToDouble(rank) : (int)System.Math.Ceiling(ValueConverter.ToDouble(rank));

			if (position <= 0)
			{
				return ErrorValue.Number;
			}
			// Every non-null row is read up to the first row's length, so rows are expected to be
			// at least that wide. Only double items are collected.
			object[] firstRow = table[0];
			ArrayList numbers = [];
			for (int r = 0; r < table.Length; r++)
			{
				if (table[r] != null)
				{
					for (int c = 0; c < firstRow.Length; c++)
					{
						object item = table[r][c];
						if (item is double)
						{
							numbers.Add(item);
						}
					}
				}
			}

			// After an ascending sort, {5, 1, 3} becomes {1, 3, 5}. Rank 1 then gives 1 for
			// smallest (index 0) and 5 for largest (index Count - 1); a rank above the count gives
			// the number error.
			numbers.Sort();
			if (position > numbers.Count)
			{
				return ErrorValue.Number;
			}
			if (smallest)
			{
				return numbers[position - 1];
			}

			return numbers[numbers.Count - position];
		}
		// A single number is its own first smallest and first largest, so only position 1 returns
		// it. Any other rank, and any other kind of data, gives the number error.
		if (data is double)
		{
			if (rank is double)
			{
				int position = smallest ? (int)ValueConverter.ToDouble(rank) : (int)System.Math.Ceiling(ValueConverter.ToDouble(rank));
				if (position == 1)
				{
					return data;
				}
			}
			return ErrorValue.Number;
		}
		return ErrorValue.Number;
	}

	/// <summary>
	/// Applies the statistic chosen by a function code in the first argument to the remaining
	/// arguments.
	/// </summary>
	private object Aggregate(FormulaNode node, Cell cell)
	{
		FormulaNode functionNode = (FormulaNode)node.GetChildren()[0];
		object value = EvaluateOperand(functionNode, cell);
		value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());
		if (value is ErrorValue)
		{
			return value;
		}

		int function = (int)ValueConverter.ToDouble(value);
		bool skipHidden = false;
		// Codes run from 1 to 111. A code of 100 or more turns on skipHidden and is reduced modulo
		// 100; the remainder must be 11 or less. For example, 109 means sum while skipping
		// disabled rows, and 50 gives the value error.
		if (function > 111 || function < 1)
		{
			return ErrorValue.Value;
		}
		if (function >= 100)
		{
			skipHidden = true;
		}

		function %= 100;
		if (function > 11)
		{
			return ErrorValue.Value;
		}

		ArrayList values = [];
		int counted = 0;
		for (int i = 1; i < node.GetChildren().Count; i++)
		{
			int firstRow = 0;
			int lastRow = 0;
			int firstColumn = 0;
			int lastColumn = 0;
			Sheet sheet = null;
			object operand = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
			if (operand == null)
			{
				continue;
			}
			// Only a RangeReference sets sheet. For a range, every row and column of the area is
			// read from the sheet's cell store, not from an evaluated array.
			if (operand is RangeReference)
			{
				RangeReference range = (RangeReference)operand;
				sheet = Context.GetSheets().GetSheetAt(range.SheetId);
				firstRow = range.Area.FirstRow;
				firstColumn = range.Area.FirstColumn;
				lastRow = range.Area.LastRow;
				lastColumn = range.Area.LastColumn;
			}
			if (sheet != null)
			{
				Worksheet2 worksheet = sheet.SheetData();
				for (int row = firstRow; row <= lastRow; row++)
				{
					EventList rowCells = worksheet.CellStore().GetRow(row);
					// Missing rows are skipped, and so are rows reporting IsDisabled when
					// skipHidden is set.
					if (rowCells == null || (skipHidden && rowCells.IsDisabled()))
					{
						continue;
					}
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Cell rangeCell = rowCells.FindOrInsertEvent(column, true, false);
						// Empty cells are skipped, and so are formula cells whose text starts with
						// the prefix from GetText(330448), so those cells are never evaluated.
						// Each remaining cell is computed with EvaluateCell, and its first error
						// ends the call.
						if (rangeCell == null || (rangeCell.IsFormula() && rangeCell.GetFormulaText().StartsWith(FeatureFlags.GetText(330448))))
						{
							continue;
						}
						object cellValue = EvaluateCell(rangeCell);
						if (cellValue == null)
						{
							continue;
						}
						if (cellValue is ErrorValue)
						{
							return cellValue;
						}
						// Code 2 counts numbers and dates, code 3 counts any non-empty value, and
						// every other code collects numbers, with dates stored as serials.
						switch (function)
						{
							default:
								switch (System.Type.GetTypeCode(cellValue.GetType()))
								{
									case System.TypeCode.Double:
										values.Add(cellValue);
										break;
									case System.TypeCode.DateTime:
										values.Add(SpreadsheetUtils.DateToDouble((System.DateTime)cellValue, Context.GetSettings().IsDate1904()));
										break;
								}

								break;
							case 2:
								switch (System.Type.GetTypeCode(cellValue.GetType()))
								{
									case System.TypeCode.Double:
									case System.TypeCode.DateTime:
										counted++;
										break;
								}

								break;
							case 3:
								counted++;
								break;
						}
					}
				}
				continue;
			}
			if (operand is ErrorValue)
			{
				return operand;
			}
			// A non-range operand adds at most one to a count, whatever its size: code 3 counts it
			// once, and code 2 counts it only when it is a single number or date.
			switch (function)
			{
				case 2:
					switch (System.Type.GetTypeCode(operand.GetType()))
					{
						case System.TypeCode.Double:
						case System.TypeCode.DateTime:
							counted++;
							break;
					}

					continue;
				case 3:
					counted++;
					continue;
			}
			switch (System.Type.GetTypeCode(operand.GetType()))
			{
				case System.TypeCode.Double:
					values.Add(operand);
					continue;
				case System.TypeCode.DateTime:
					values.Add(SpreadsheetUtils.DateToDouble((System.DateTime)operand, Context.GetSettings().IsDate1904()));
					continue;
			}

			// A double grid contributes every entry of each non-null row, up to the first row's
			// width.
			if (operand is double[][])
			{
				double[][] grid = (double[][])operand;
				int width = grid[0].Length;
				for (int r = 0; r < grid.Length; r++)
				{
					if (grid[r] != null)
					{
						for (int c = 0; c < width; c++)
						{
							values.Add(grid[r][c]);
						}
					}
				}
				continue;
			}

			if (!(operand is System.Array))
			{
				continue;
			}
			System.Array rows = (System.Array)operand;
			for (int r = 0; r < rows.Length; r++)
			{
				System.Array items = (System.Array)rows.GetValue(r);
				for (int c = 0; c < items.Length; c++)
				{
					object item = items.GetValue(c);
					if (item == null)
					{
						continue;
					}
					if (item is ErrorValue)
					{
						return item;
					}
					switch (System.Type.GetTypeCode(item.GetType()))
					{
						case System.TypeCode.Double:
							values.Add(item);
							break;
						case System.TypeCode.DateTime:
							values.Add(SpreadsheetUtils.DateToDouble((System.DateTime)item, Context.GetSettings().IsDate1904()));
							break;
					}
				}
			}
		}
		// Count codes return the tally as a double.
		if (function == 2 || function == 3)
		{
			return (double)counted;
		}

		// The collected values become a double array. Codes 1 and 4 to 11 select mean, maximum,
		// minimum, product, sample and population standard deviation, sum, and sample and
		// population variance.
		double[] numbers = (double[])values.ToArray(typeof(double));
		switch (function)
		{
			case 1:
				return DistributionFunctions.Mean(numbers);
			case 4:
				return DistributionFunctions.Maximum(numbers);
			case 5:
				return DistributionFunctions.Minimum(numbers);
			case 6:
				return DistributionFunctions.Product(numbers);
			case 7:
				return DistributionFunctions.SampleStdDev(numbers);
			case 8:
				return DistributionFunctions.PopulationStdDev(numbers);
			case 9:
				return DistributionFunctions.Sum(numbers);
			case 10:
				return DistributionFunctions.SampleVariance(numbers);
			case 11:
				return DistributionFunctions.PopulationVariance(numbers);
		}

		return ErrorValue.Value;
	}

	/// <summary>
	/// Replaces text. The first three arguments are the source text, the text to find and its
	/// replacement, each reduced to scalar text with any error returned. Without a fourth argument
	/// every match is replaced, and an empty search text leaves the source unchanged.
	/// </summary>
	private object Substitute(FormulaNode node, Cell cell)
	{
		FormulaNode operand = (FormulaNode)node.GetChildren()[0];
		object value = EvaluateOperand(operand, cell);
		value = FormulaHelpers.ToScalarText(value);
		if (value is ErrorValue)
		{
			return value;
		}

		string text = value.ToString();
		operand = (FormulaNode)node.GetChildren()[1];
		value = EvaluateOperand(operand, cell);
		value = FormulaHelpers.ToScalarText(value);
		if (value is ErrorValue)
		{
			return value;
		}

		string oldText = value.ToString();
		operand = (FormulaNode)node.GetChildren()[2];
		value = EvaluateOperand(operand, cell);
		value = FormulaHelpers.ToScalarText(value);
		if (value is ErrorValue)
		{
			return value;
		}

		string newText = value.ToString();
		if (node.GetChildren().Count == 3)
		{
			return oldText.Length == 0 ? text : text.Replace(oldText, newText);
		}
		// A logical fourth argument is rejected outright. Any other value is converted to a number
		// and truncated, and a result of zero or less gives the value error.
		operand = (FormulaNode)node.GetChildren()[3];
		value = EvaluateOperand(operand, cell);
		if (value != null && value is bool)
		{
			return ErrorValue.Value;
		}

		value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());
		if (value is ErrorValue)
		{
			return value;
		}

		int occurrence = (int)ValueConverter.ToDouble(value);
		if (occurrence <= 0)
		{
			return ErrorValue.Value;
		}

		// Finds the requested match by searching from just past the previous one, so matches never
		// overlap. For "a-b-c", "-", "+" and occurrence 2, the matches are at 1 and 3, position
		// ends at 4, and the result is "a-b" + "+" + "c" = "a-b+c". If there are fewer matches
		// than requested, the text is returned unchanged.
		int position = 0;
		for (int i = 0; i < occurrence; i++)
		{
			int found = text.IndexOf(oldText, position);
			if (found == -1)
			{
				return text;
			}
			position = found + oldText.Length;
		}
		return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
	}

	/// <summary>
	/// Collects every argument into values through AppendConvertedValues, which follows the include
	/// and strict flags and the 1904 setting, and returns the first error it reports. The statistic
	/// is then picked by the node's name.
	/// </summary>
	private object NamedStatistic(FormulaNode node, Cell cell, bool includeText, bool includeLogical, bool includeEmpty, bool strict)
	{
		ArrayList values = [];
		object result;
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			result = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
			result = FormulaHelpers.AppendConvertedValues(values, result, cell, includeText, includeLogical, includeEmpty, strict, Context.GetSettings().IsDate1904(), false);
			if (result != null)
			{
				if (result is ErrorValue)
				{
					return result;
				}
			}
		}
		double[] numbers = new double[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			numbers[i] = (double)values[i];
		}
		string name;
		if ((name = node.GetName()) != null)
		{
			// The shared table of thirteen names is built on the first call and reused after that.
			// Indexes 9 and 10 both map to sample variance, and 11 and 12 both map to population
			// variance.
			if (LookupCache2.LookupCache2.NamedStatistics == null)
			{
				System.Collections.Generic.Dictionary<string, int> names = new(13)
				{
					{
						FeatureFlags.GetText(330472), 0
					},
					{
						FeatureFlags.GetText(330488), 1
					},
					{
						FeatureFlags.GetText(330502), 2
					},
					{
						FeatureFlags.GetText(330520), 3
					},
					{
						FeatureFlags.GetText(330532), 4
					},
					{
						FeatureFlags.GetText(330558), 5
					},
					{
						FeatureFlags.GetText(330570), 6
					},
					{
						FeatureFlags.GetText(330586), 7
					},
					{
						FeatureFlags.GetText(330604), 8
					},
					{
						FeatureFlags.GetText(330618), 9
					},
					{
						FeatureFlags.GetText(330628), 10
					},
					{
						FeatureFlags.GetText(330640), 11
					},
					{
						FeatureFlags.GetText(330652), 12
					}
				};

				LookupCache2.LookupCache2.NamedStatistics = names;
			}
			int index;
			// A null name, or a name missing from the table, falls through and returns null.
			if (LookupCache2.LookupCache2.NamedStatistics.TryGetValue(name, out index))
				switch (index)
				{
					case 0:
						return DistributionFunctions.MeanAbsoluteDeviation(numbers);
					case 1:
						return DistributionFunctions.SumSquaredDeviations(numbers);
					case 2:
						return DistributionFunctions.HarmonicMean(numbers);
					case 3:
						return DistributionFunctions.SampleKurtosis(numbers);
					case 4:
					{
						// The multinomial receives each value truncated to an int.
						int[] terms = new int[numbers.Length];
						for (int t = 0; t < terms.Length; t++)
						{
							terms[t] = (int)numbers[t];
						}

						return Calc.Math.MathFunctions.Multinomial(terms);
					}
					case 5:
						return DistributionFunctions.SampleSkewness(numbers);
					case 6:
						return DistributionFunctions.SampleStdDev(numbers);
					case 7:
						return DistributionFunctions.PopulationStdDev(numbers);
					case 8:
						return Calc.Math.MathFunctions.SumOfSquares(numbers);
					case 9:
					case 10:
						return DistributionFunctions.SampleVariance(numbers);
					case 11:
					case 12:
						return DistributionFunctions.PopulationVariance(numbers);
				}
		}

		return null;
	}

	/// <summary>
	/// Computes a depreciation from five required numeric arguments, where an empty argument counts
	/// as 0 and text is converted with its flag off. An optional sixth argument, read with
	/// EvaluateNumber, replaces the default factor of 2, and an optional seventh, converted to a
	/// boolean, sets noSwitch, which is otherwise false.
	/// </summary>
	private object SeriesDistribution(FormulaNode node, Cell cell)
	{
		double[] arguments = new double[5];
		for (int i = 0; i < 5; i++)
		{
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
			if (value == null)
			{
				arguments[i] = 0;
			}
			else
			{
				if (value is ErrorValue)
				{
					return value;
				}
				object number = FormulaHelpers.ConvertToNumber(Context, value, false);
				if (number is ErrorValue)
				{
					return number;
				}
				arguments[i] = (double)number;
			}
		}
		double factor = 2;
		if (node.GetChildren().Count > 5)
		{
			object factorValue = EvaluateNumber((FormulaNode)node.GetChildren()[5], cell);
			if (factorValue is ErrorValue)
			{
				return factorValue;
			}

			factor = (double)factorValue;
		}
		bool noSwitch = false;
		if (node.GetChildren().Count > 6)
		{
			object switchValue = EvaluateOperand((FormulaNode)node.GetChildren()[6], cell);
			switchValue = FormulaHelpers.ToBooleanValue(switchValue, Context.GetSettings().IsDate1904());
			if (switchValue is ErrorValue)
			{
				return switchValue;
			}

			noSwitch = (bool)switchValue;
		}
		return FinancialFunctions2.CumulativeDepreciation(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4], factor, noSwitch);
	}

	/// <summary>
	/// Computes declining-balance depreciation from the arguments in order, reading at least four
	/// of them. An empty argument becomes 0, except the fifth, which becomes 12; when there is no
	/// fifth argument, 12 is also passed.
	/// </summary>
	private object SeriesValue(FormulaNode node, Cell cell)
	{
		double[] arguments = new double[node.GetChildren().Count];
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
			if (value == null)
			{
				arguments[i] = 0;
				if (i == 4)
				{
					arguments[4] = 12d;
				}
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			object number = FormulaHelpers.ConvertToNumber(Context, value, false);
			if (number is ErrorValue)
			{
				return number;
			}
			arguments[i] = (double)number;
		}
		return FinancialFunctions2.DecliningBalanceDepreciation(arguments[0], arguments[1], arguments[2], arguments[3], arguments.Length > 4 ? arguments[4] : 12d);
	}

	/// <summary>
	/// Formats two numbers as a complex value; an empty part counts as 0. A third argument, when
	/// present and not empty, replaces the default suffix text with its ToString form.
	/// </summary>
	private object FormatWithSeparator(FormulaNode node, Cell cell)
	{
		double[] parts = new double[2];
		for (int i = 0; i < 2; i++)
		{
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
			if (value == null)
			{
				parts[i] = 0;
			}
			else
			{
				if (value is ErrorValue)
				{
					return value;
				}
				object number = FormulaHelpers.ConvertToNumber(Context, value, false);
				if (number is ErrorValue)
				{
					return number;
				}
				parts[i] = (double)number;
			}
		}
		string suffix = FeatureFlags.GetText(330666);
		if (node.GetChildren().Count > 2)
		{
			object suffixValue = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
			if (suffixValue != null)
			{
				if (suffixValue is ErrorValue)
				{
					return suffixValue;
				}

				suffix = suffixValue.ToString();
			}
		}
		return App.Maths.MathFunctions.FormatComplex(parts[0], parts[1], suffix);
	}

	/// <summary>
	/// Converts the first argument, as a number, from the unit named by the second argument to the
	/// unit named by the third. Either unit being empty gives the value error, and any error
	/// argument is returned as is.
	/// </summary>
	private object FormatNumber(FormulaNode node, Cell cell)
	{
		object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
		value = FormulaHelpers.ConvertToNumber(Context, value, false);
		if (value is ErrorValue)
		{
			return value;
		}

		double number = (double)value;
		value = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		string fromUnit = value.ToString();
		value = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}
		if (value is ErrorValue)
		{
			return value;
		}

		string toUnit = value.ToString();
		return App.Maths.MathFunctions.ConvertUnits(number, fromUnit, toUnit);
	}
}
