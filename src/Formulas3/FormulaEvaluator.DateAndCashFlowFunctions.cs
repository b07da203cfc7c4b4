/*
 * Evaluates worksheet functions that work with dates, formatted text, cash flows, rounding and
 * multiples, each starting from a function node and the cell that owns it. Each method evaluates
 * the node's child operands through EvaluateOperand, converts them with FormulaHelpers and the
 * workbook settings, and hands the numbers to date, finance or solver helpers. The settings used
 * are mainly the 1904 date system flag and the language id. Bad input is returned as an
 * ErrorValue; the FormulaException thrown here is only for a wrong argument count and names the
 * sheet and cell address. Most methods convert and check arguments in order, so the first failing
 * argument decides the error.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Analytics.Distributions;
using App.Charting.Expressions;
using App.Collections;
using App.Formatting4;
using App.Formulas3;
using App.Spreadsheet;
using App.Spreadsheet3;
using bcm;
using Conversion;
using Evaluation2;
using Finance;
using FinancialFunctions;
using Serialization2;
using Solvers;

namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		// Evaluates every child of the node, turning error values (also inside arrays)
		// into their text, and records the formula text and parsed rule of each child.
		private void CollectArguments(FormulaNode node, Cell cell, ArrayList values, ArrayList formulas, RuleCollection rules)
		{
			// A node without children leaves all three lists untouched. Otherwise each child adds
			// exactly one entry to values, formulas and rules, so the three lists stay aligned by
			// index.
			if (node.GetChildren() != null)
			{
				for (int i = 0; i < node.GetChildren().Count; i++)
				{
					FormulaNode child = (FormulaNode)node.GetChildren()[i];
					object value = EvaluateOperand(child, cell);
					if (value != null)
					{
						// Error values become text at the top level and inside arrays two levels
						// deep (rows, then cells). SetValue writes into the array object that
						// EvaluateOperand returned.
						if (value is ErrorValue)
							value = EnumConverter.ErrorCodeText((ErrorValue)value);
						else if (value is Array)
						{
							Array rows = (Array)value;
							for (int row = 0; row < rows.Length; row++)
							{
								object item = rows.GetValue(row);
								if (item != null)
								{
									if (item is ErrorValue)
										rows.SetValue(EnumConverter.ErrorCodeText((ErrorValue)item), row);
									else if (item is Array)
									{
										Array columns = (Array)item;
										for (int column = 0; column < columns.Length; column++)
										{
											object entry = columns.GetValue(column);
											if (entry != null && entry is ErrorValue)
												columns.SetValue(EnumConverter.ErrorCodeText((ErrorValue)entry), column);
										}
									}
								}
							}
						}
					}
					values.Add(value);
					StringBuilder formulaText = new StringBuilder();
					// Render receives this cell's row and column, so the recorded text depends on
					// which cell is being evaluated.
					Context.Worksheets().GetFormulaDecoder().Render(formulaText, child, cell.GetRow(), cell.GetColumn(), false);
					formulas.Add(formulaText.ToString());
					if (child.GetData() != null)
					{
						RuleCollection parsed = new RuleCollection();
						// The child's data is decoded over its full range, from 0 to Length - 1,
						// using the cell position, the worksheets and the sheet name.
						PayloadCodec.ReadFieldValue(child.GetData(), 0, child.GetData().Length - 1, cell.GetRow(), cell.GetColumn(), Context.Worksheets(), cell.GetSheet(), parsed, false, null, cell.GetSheet().Sheet().Name());
						// Zero or several parsed rules both record null, which keeps rules aligned
						// with values and formulas.
						if (parsed.Count == 1)
							rules.AddItem(parsed.GetItem(0));
						else
							rules.AddItem(null);
					}
					else
						rules.AddItem(null);
				}
			}
		}

		private object EvaluateText(FormulaNode node, Cell cell)
		{
			// Exactly two arguments are required: the value and the format pattern.
			if (node.GetChildren() == null || node.GetChildren().Count != 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325082) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325124) + cell.GetAddress());
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			// An empty value is formatted as the number 0. An error value is returned before the
			// pattern is even evaluated.
			if (value == null)
				value = 0d;
			else if (value is ErrorValue)
				return value;
			bool isNumber = true;
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
					// Booleans return one of two fixed strings without reading the format
					// argument.
					if ((bool)value)
						return Config2.FeatureFlags.atbh(325130);
					return Config2.FeatureFlags.atbh(325068);

				case TypeCode.Double:
					break;

				case TypeCode.DateTime:
					isNumber = false;
					break;

				case TypeCode.String:
					string text = (string)value;
					// Text that looks like a formatted number is parsed as a double. Other text
					// matching ContainsMatch is parsed as a DateTime. Any other text, or a failed
					// parse, is returned as given.
					if (WorkbookUtilities.IsFormattedNumber(text))
					{
						try
						{
							value = double.Parse(text);
						}
						catch
						{
							return value;
						}
					}
					else if (WorkbookUtilities.ContainsMatch(text))
					{
						try
						{
							value = DateTime.Parse(text);
							isNumber = false;
						}
						catch
						{
							return value;
						}
					}
					else
						return value;
					break;

				default:
					// Types other than bool, double, DateTime and string are returned as their
					// ToString text, and the pattern is ignored.
					return value.ToString();
			}
			object format = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			// An empty format gives an empty string, while a numeric format is used as its
			// ToString text.
			if (format == null)
				return "";
			if (format is ErrorValue)
				return format;
			string pattern;
			switch (Type.GetTypeCode(format.GetType()))
			{
				case TypeCode.String:
					pattern = (string)format;
					break;

				case TypeCode.Double:
					pattern = format.ToString();
					break;

				case TypeCode.Boolean:
					// A boolean pattern gives ErrorValue.Value.
					return ErrorValue.Value;

				default:
					return format.ToString();
			}
			// A number paired with a pattern that contains date tokens is shown as a date. Two
			// specific patterns instead return whole hours: for 1.75, 1.75 * 24 = 42, and the int
			// cast truncates toward zero.
			if (Regex.IsMatch(pattern, NumberFormatter.DateTokenPattern, RegexOptions.IgnoreCase) && isNumber)
			{
				if (pattern == Config2.FeatureFlags.atbh(325048) || pattern == Config2.FeatureFlags.atbh(325058))
					return (double)(int)((double)value * 24d);
				// A negative serial has no date and gives ErrorValue.Value.
				if ((double)value < 0d)
					return ErrorValue.Value;
				value = SpreadsheetUtils.DoubleToDate((double)value, Context.GetSettings().Is1904DateSystem());
				isNumber = false;
			}
			if (isNumber)
				return NumberFormatter.FormatNumber(pattern, (double)value, Context.GetSettings().Is1904DateSystem(), false);
			DateTime date = (DateTime)value;
			// The pattern is first converted to .NET format syntax for the workbook language, and
			// only element 0 of the result is used.
			object[] converted = NumberFormatter.ConvertToNetFormat(pattern, Context.GetSettings().GetLanguageId(), false);
			pattern = (string)converted[0];
			return NumberFormatter.FormatDate(pattern, date, Context.GetSettings().GetLanguageId(), Context.GetSettings().Is1904DateSystem());
		}

		/// <summary>
		/// Flattens a range of values and a range of dates, each an array of rows, into double
		/// arrays and passes them with a guess to YieldSolver.CalculateYield.
		/// </summary>
		private object EvaluateArrayStatistic(FormulaNode node, Cell cell)
		{
			object first = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			object second = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			// The guess defaults to 0.1. Only a third argument that evaluates to a double replaces
			// it; any other type is ignored rather than reported.
			double guess = 0.1;
			if (node.GetChildren().Count == 3)
			{
				object guessValue = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
				if (guessValue != null && Type.GetTypeCode(guessValue.GetType()) == TypeCode.Double)
					guess = (double)guessValue;
			}
			// All operands are evaluated before any check. Either one being empty gives
			// NotAvailable.
			if (first == null || second == null)
				return ErrorValue.NotAvailable;
			// For a scalar first argument, its own error passes through. A scalar with an array
			// second argument gives Number, and two scalars give NotAvailable.
			if (!(first is Array))
			{
				if (first is ErrorValue)
					return first;
				if (second is Array)
					return ErrorValue.Number;
				return ErrorValue.NotAvailable;
			}
			if (!(second is Array))
			{
				if (second is ErrorValue)
					return second;
				return ErrorValue.Number;
			}
			Array firstRows = (Array)first;
			// The shape comes from the row count and the length of row 0. Cell (r, c) lands at r *
			// columnCount + c, so in a 2 x 3 range cell (1, 2) is index 5.
			int rowCount = firstRows.Length;
			Array row = (Array)firstRows.GetValue(0);
			int columnCount = row.Length;
			double[] values = new double[rowCount * columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				row = (Array)firstRows.GetValue(r);
				for (int c = 0; c < columnCount; c++)
				{
					object item = row.GetValue(c);
					// Empty cells are skipped and stay 0. Dates become serials in the workbook's
					// date system, and any other type ends the call with ErrorValue.Value.
					if (item != null)
					{
						switch (Type.GetTypeCode(item.GetType()))
						{
							case TypeCode.Double:
								values[r * columnCount + c] = (double)item;
								break;

							case TypeCode.DateTime:
								values[r * columnCount + c] = SpreadsheetUtils.DateToDouble((DateTime)item, Context.GetSettings().Is1904DateSystem());
								break;

							default:
								return ErrorValue.Value;
						}
					}
				}
			}
			Array secondRows = (Array)second;
			// The dates range must match the row count and row-0 width of the values range,
			// otherwise the result is ErrorValue.Number.
			if (secondRows.Length != rowCount)
				return ErrorValue.Number;
			row = (Array)secondRows.GetValue(0);
			if (row.Length != columnCount)
				return ErrorValue.Number;
			double[] dates = new double[values.Length];
			for (int r = 0; r < rowCount; r++)
			{
				row = (Array)secondRows.GetValue(r);
				for (int c = 0; c < columnCount; c++)
				{
					object item = row.GetValue(c);
					if (item != null)
					{
						switch (Type.GetTypeCode(item.GetType()))
						{
							case TypeCode.Double:
								dates[r * columnCount + c] = (double)item;
								break;

							case TypeCode.DateTime:
								dates[r * columnCount + c] = SpreadsheetUtils.DateToDouble((DateTime)item, Context.GetSettings().Is1904DateSystem());
								break;

							default:
								return ErrorValue.Value;
						}
					}
				}
			}
			YieldSolver solver = new YieldSolver();
			return solver.CalculateYield(values, dates, guess);
		}

		/// <summary>
		/// Discounts a list of values at a rate over matching dates with NormalMath.DiscountedSum.
		/// The dates may be a range, or a single date paired with a single value.
		/// </summary>
		private object EvaluateCashFlowRate(FormulaNode node, Cell cell)
		{
			// The rate is converted first. Any non-double result, such as an error, is returned at
			// once.
			object rateValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
			if (!(rateValue is double))
				return rateValue;
			double rate = (double)rateValue;
			object valuesArgument = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			object datesArgument = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
			ArrayList values = new ArrayList();
			ArrayList dates = new ArrayList();
			// The values argument must be an array, otherwise the result is ErrorValue.Number.
			if (!(valuesArgument is Array))
				return ErrorValue.Number;
			Array valueRows = (Array)valuesArgument;
			if (datesArgument is Array)
			{
				Array dateRows = (Array)datesArgument;
				// A row-count mismatch gives Number, but a width mismatch in row 0 gives Value.
				// Cells are then converted pair by pair, and the first empty or non-numeric cell
				// stops the loop with its error.
				if (valueRows.Length != dateRows.Length)
					return ErrorValue.Number;
				Array valueRow = (Array)valueRows.GetValue(0);
				Array dateRow = (Array)dateRows.GetValue(0);
				if (valueRow.Length != dateRow.Length)
					return ErrorValue.Value;
				for (int r = 0; r < valueRows.Length; r++)
				{
					valueRow = (Array)valueRows.GetValue(r);
					dateRow = (Array)dateRows.GetValue(r);
					for (int c = 0; c < valueRow.Length; c++)
					{
						object item = valueRow.GetValue(c);
						if (item == null)
							return ErrorValue.Value;
						item = FormulaHelpers.ConvertToDouble(item, Context.GetSettings().Is1904DateSystem());
						if (!(item is double))
							return item;
						values.Add(item);
						object date = dateRow.GetValue(c);
						if (date == null)
							return ErrorValue.Value;
						date = FormulaHelpers.ConvertToDouble(date, Context.GetSettings().Is1904DateSystem());
						if (!(date is double))
							return date;
						// Dates are floored to whole days, so serial 45000.75 counts as 45000.
						dates.Add(Math.Floor((double)date));
					}
				}
			}
			else
			{
				// A scalar date is added unfloored, and the values must then form one row. A
				// one-cell row adds its value, while a wider row leaves the values list empty with
				// one date in the dates list.
				object date = FormulaHelpers.ConvertToDouble(datesArgument, Context.GetSettings().Is1904DateSystem());
				if (!(date is double))
					return date;
				dates.Add(date);
				if (valueRows.Length != 1)
					return ErrorValue.Number;
				Array singleRow = (Array)valueRows.GetValue(0);
				if (singleRow.Length == 1)
				{
					object item = FormulaHelpers.ConvertToDouble(singleRow.GetValue(0), Context.GetSettings().Is1904DateSystem());
					if (item is double)
						values.Add(item);
					else
						return item;
				}
			}
			// On the range path both lists have equal length and are paired by index.
			return NormalMath.DiscountedSum(rate, values, dates);
		}

		/// <summary>
		/// Returns the fraction of a year between two dates, using a day-count basis from 0 to 4.
		/// </summary>
		private object EvaluateYearFraction(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2 || node.GetChildren().Count > 3)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325142) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325184) + cell.GetAddress());
			// Start and end are converted with ConvertToNumberLoose, which also takes the language
			// id, and are then floored to whole days.
			object startValue = FormulaHelpers.ConvertToNumberLoose(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem(), Context.GetSettings().GetLanguageId());
			if (!(startValue is double))
				return startValue;
			double start = Math.Floor((double)startValue);
			object endValue = FormulaHelpers.ConvertToNumberLoose(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem(), Context.GetSettings().GetLanguageId());
			if (!(endValue is double))
				return endValue;
			double end = Math.Floor((double)endValue);
			// The basis defaults to 0. The int cast truncates a fractional basis, so 1.9 acts as
			// 1.
			int basis = 0;
			if (node.GetChildren().Count == 3)
			{
				object basisValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
				if (!(basisValue is double))
					return basisValue;
				basis = (int)Conversions2.ValueConverter.ToDouble(basisValue);
			}
			switch (basis)
			{
				case 0:
					if (start < end)
						return Calc.Dates.DateFunctions.Days360(start, end, false, Context.GetSettings().Is1904DateSystem()) / 360d;
					if (start > end)
						return Calc.Dates.DateFunctions.Days360(end, start, false, Context.GetSettings().Is1904DateSystem()) / 360d;
					return 0d;

				case 1:
					if (start < end)
						return (end - start) / Calc.Dates.DateFunctions.AverageYearLength(start, end, Context.GetSettings().Is1904DateSystem());
					if (start > end)
						return (start - end) / Calc.Dates.DateFunctions.AverageYearLength(end, start, Context.GetSettings().Is1904DateSystem());
					return 0d;

				case 2:
					// Bases 2 and 3 divide the actual days by 360 or 365. For example, serials 100
					// and 465 under basis 3 give 365 / 365 = 1.
					return Math.Abs(start - end) / 360d;

				case 3:
					return Math.Abs(start - end) / 365d;

				case 4:
					// Basis 4 calls Days360 with true as its third argument, where basis 0 passes
					// false.
					if (start < end)
						return Calc.Dates.DateFunctions.Days360(start, end, true, Context.GetSettings().Is1904DateSystem()) / 360d;
					if (start > end)
						return Calc.Dates.DateFunctions.Days360(end, start, true, Context.GetSettings().Is1904DateSystem()) / 360d;
					return 0d;

				default:
					// Any basis outside 0 to 4 gives ErrorValue.Number.
					return ErrorValue.Number;
			}
		}

		/// <summary>
		/// Returns WeekdayNumber for one serial or for each cell of a range, using a type that
		/// defaults to 1.
		/// </summary>
		private object EvaluateDateSerialArray(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 1 || node.GetChildren().Count > 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325190) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325232) + cell.GetAddress());
			int type = 1;
			if (node.GetChildren().Count > 1)
			{
				object typeValue = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
				// The optional type is converted and checked before the first argument is
				// evaluated, and it is truncated by the int cast.
				typeValue = FormulaHelpers.ConvertToNumber(Context, typeValue, true);
				if (typeValue is ErrorValue)
					return typeValue;
				type = (int)Conversions2.ValueConverter.ToDouble(typeValue);
			}
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			if (value != null && value is Array)
			{
				Array rows = (Array)value;
				// The result width comes from row 0. A null row stays a row of nulls, and the
				// first cell that fails to convert aborts the whole call.
				object[][] result = new object[rows.Length][];
				Array row = (Array)rows.GetValue(0);
				int width = row.Length;
				for (int r = 0; r < rows.Length; r++)
				{
					result[r] = new object[width];
					row = (Array)rows.GetValue(r);
					if (row != null)
					{
						for (int c = 0; c < row.Length; c++)
						{
							object item = FormulaHelpers.ConvertToNumber(Context, row.GetValue(c), true);
							if (item is ErrorValue)
								return item;
							DateTime date = SpreadsheetUtils.DoubleToDate((double)item, Context.GetSettings().Is1904DateSystem());
							result[r][c] = cow.DateFunctions.WeekdayNumber(type, date);
						}
					}
				}
				return result;
			}
			value = FormulaHelpers.ConvertToNumber(Context, value, true);
			if (value is ErrorValue)
				return value;
			double serial = (double)value;
			// A scalar serial below 60 is lowered by one before it becomes a date, so 10 is
			// converted as 9. Range cells are converted as they are.
			if (serial < 60d)
				serial--;
			DateTime singleDate = SpreadsheetUtils.DoubleToDate(serial, Context.GetSettings().Is1904DateSystem());
			return cow.DateFunctions.WeekdayNumber(type, singleDate);
		}

		/// <summary>
		/// Converts one operand to a DateTime in the workbook's date system. An empty operand gives
		/// the date for serial 0.
		/// </summary>
		private object EvaluateDate(FormulaNode node, Cell cell)
		{
			object value = EvaluateOperand(node, cell);
			if (value == null)
				return SpreadsheetUtils.DoubleToDate(0d, Context.GetSettings().Is1904DateSystem());
			if (value is ErrorValue)
				return value;
			value = FormulaHelpers.ConvertToNumber(Context, value, false);
			if (value is ErrorValue)
				return value;
			return SpreadsheetUtils.DoubleToDate((double)value, Context.GetSettings().Is1904DateSystem());
		}

		/// <summary>
		/// Converts one operand to a number, with an empty operand treated as 0. Conversion errors
		/// are returned as ErrorValue.
		/// </summary>
		private object EvaluateNumber(FormulaNode node, Cell cell)
		{
			object value = EvaluateOperand(node, cell);
			if (value == null)
				return 0d;
			if (value is ErrorValue)
				return value;
			return FormulaHelpers.ConvertToNumber(Context, value, false);
		}

		/// <summary>
		/// Evaluates the first child as the start date, then uses functionName to pick one of three
		/// branches. The start date is evaluated before the name is checked, and a null or unknown
		/// name returns null.
		/// </summary>
		private object EvaluateDateOffset(FormulaNode node, Cell cell, string functionName)
		{
			object startValue = EvaluateDate((FormulaNode)node.GetChildren()[0], cell);
			if (startValue is ErrorValue)
				return startValue;
			DateTime start = (DateTime)startValue;
			object argument;
			if (functionName == null)
				return null;
			if (functionName == Config2.FeatureFlags.atbh(325238))
			{
				argument = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
				if (argument is ErrorValue)
					return argument;
				// The month count is truncated toward zero. DateTime.AddMonths clamps the day to
				// the end of the target month, so 31 January plus one month gives the last day of
				// February.
				int months = (int)Conversions2.ValueConverter.ToDouble(argument);
				return start.AddMonths(months);
			}
			if (functionName == Config2.FeatureFlags.atbh(325252))
			{
				argument = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
				if (argument is ErrorValue)
					return argument;
				int days = (int)Conversions2.ValueConverter.ToDouble(argument);
				DateTime[] holidays = null;
				// The optional third argument is turned into a holiday DateTime[] by ToDateArray.
				// Without it, holidays stay null.
				if (node.GetChildren().Count >= 3)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
					argument = FormulaHelpers.ToDateArray(argument, cell, Context.GetSettings().Is1904DateSystem());
					if (argument is ErrorValue)
						return argument;
					holidays = (DateTime[])argument;
				}
				return cow.DateFunctions.AddWorkdays(start, days, holidays);
			}
			if (functionName == Config2.FeatureFlags.atbh(325270))
			{
				argument = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
				if (argument is ErrorValue)
					return argument;
				int days = (int)Conversions2.ValueConverter.ToDouble(argument);
				// The weekend defaults to code 1, also when the argument is empty. A double is
				// converted to Int32, and any other value is passed on as text.
				object weekend = 1;
				// The weekend code in this branch is the third argument, and the holidays move to
				// the fourth.
				if (node.GetChildren().Count >= 3)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
					if (argument is double)
						weekend = Conversions2.ValueConverter.ToInt32(argument);
					else if (argument != null)
						weekend = argument.ToString();
				}
				DateTime[] holidays = null;
				if (node.GetChildren().Count >= 4)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[3], cell);
					argument = FormulaHelpers.ToDateArray(argument, cell, Context.GetSettings().Is1904DateSystem());
					if (argument is ErrorValue)
						return argument;
					holidays = (DateTime[])argument;
				}
				return cow.DateFunctions.WorkdaysByWeekendCode(start, days, weekend, holidays);
			}
			return null;
		}

		/// <summary>
		/// Evaluates both ends with EvaluateDate before the function name is checked. The branch is
		/// chosen from the node's own name, and a null or unknown name returns null.
		/// </summary>
		private object EvaluateDateSpan(FormulaNode node, Cell cell)
		{
			object startValue = EvaluateDate((FormulaNode)node.GetChildren()[0], cell);
			if (startValue is ErrorValue)
				return startValue;
			object endValue = EvaluateDate((FormulaNode)node.GetChildren()[1], cell);
			if (endValue is ErrorValue)
				return endValue;
			DateTime start = (DateTime)startValue;
			DateTime end = (DateTime)endValue;
			object argument;
			string name = node.GetName();
			if (name == null)
				return null;
			if (name == Config2.FeatureFlags.atbh(325298))
			{
				DateTime[] holidays = null;
				if (node.GetChildren().Count >= 3)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
					argument = FormulaHelpers.ToDateArray(argument, cell, Context.GetSettings().Is1904DateSystem());
					if (argument is ErrorValue)
						return argument;
					holidays = (DateTime[])argument;
				}
				return cow.DateFunctions.Networkdays(start, end, holidays, Context.GetSettings().Is1904DateSystem());
			}
			// Two names share this branch. The weekend code defaults to 1, a double becomes Int32
			// and other values become text, as in EvaluateDateOffset; holidays come from the
			// fourth argument.
			if (name == Config2.FeatureFlags.atbh(325324) || name == Config2.FeatureFlags.atbh(325360))
			{
				object weekend = 1;
				if (node.GetChildren().Count >= 3)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
					if (argument is double)
						weekend = Conversions2.ValueConverter.ToInt32(argument);
					else if (argument != null)
						weekend = argument.ToString();
				}
				DateTime[] holidays = null;
				if (node.GetChildren().Count >= 4)
				{
					argument = EvaluateOperand((FormulaNode)node.GetChildren()[3], cell);
					argument = FormulaHelpers.ToDateArray(argument, cell, Context.GetSettings().Is1904DateSystem());
					if (argument is ErrorValue)
						return argument;
					holidays = (DateTime[])argument;
				}
				return cow.DateFunctions.NetworkdaysByWeekendCode(start, end, weekend, holidays, Context.GetSettings().Is1904DateSystem());
			}
			return null;
		}

		/// <summary>
		/// Converts the first argument to a date and the optional second to a type (default 1,
		/// truncated), then calls WeekNumber with the date first and the type second.
		/// </summary>
		private object EvaluateWeekday(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 1 || node.GetChildren().Count > 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325408) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325450) + cell.GetAddress());
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			value = FormulaHelpers.ConvertToNumber(Context, value, true);
			if (value is ErrorValue)
				return value;
			DateTime date = SpreadsheetUtils.DoubleToDate((double)value, Context.GetSettings().Is1904DateSystem());
			int type = 1;
			if (node.GetChildren().Count > 1)
			{
				value = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
				value = FormulaHelpers.ConvertToNumber(Context, value, true);
				if (value is ErrorValue)
					return value;
				type = (int)Conversions2.ValueConverter.ToDouble(value);
			}
			return cow.DateFunctions.WeekNumber(date, type);
		}

		/// <summary>
		/// Applies DatePart with the given part to a scalar, or to every cell of a one- or
		/// two-level array. For an array it returns a jagged result.
		/// </summary>
		private object EvaluateArrayMap(FormulaNode node, Cell cell, int part)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 1)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325456) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325498) + cell.GetAddress());
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			// Values that are not arrays, null included, go straight to DatePart, which receives
			// the raw value and the settings.
			if (value == null || !(value is Array))
				return cow.DateFunctions.DatePart(part, value, Context.GetSettings());
			Array rows = (Array)value;
			object row = rows.GetValue(0);
			object[][] result = new object[rows.Length][];
			// The width is 1 when row 0 is a scalar. A scalar row fills column 0, and a null row
			// stays all nulls.
			int width = 1;
			if (row is Array)
				width = ((Array)row).Length;
			for (int r = 0; r < rows.Length; r++)
			{
				result[r] = new object[width];
				row = rows.GetValue(r);
				if (row != null)
				{
					if (row is Array)
					{
						Array columns = (Array)row;
						for (int c = 0; c < columns.Length; c++)
							result[r][c] = cow.DateFunctions.DatePart(part, columns.GetValue(c), Context.GetSettings());
					}
					else
						result[r][0] = cow.DateFunctions.DatePart(part, row, Context.GetSettings());
				}
			}
			return result;
		}

		/// <summary>
		/// Rounds a number half away from zero to a number of digits (default 2) and returns the
		/// result as text, either plain or through a grouping pattern.
		/// </summary>
		private object EvaluateRound(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 1 || node.GetChildren().Count > 3)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325526) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325568) + cell.GetAddress());
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
			if (value is ErrorValue)
				return value;
			object digitsValue = 2d;
			if (node.GetChildren().Count > 1)
			{
				object argument = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
				if (argument != null)
				{
					argument = FormulaHelpers.ConvertToDouble(argument, Context.GetSettings().Is1904DateSystem());
					if (argument is ErrorValue)
						return argument;
					digitsValue = argument;
				}
			}
			// The digit count is truncated. A negative count rounds to tens and beyond, because
			// the factor becomes, for example, 10^-1.
			int digits = (int)Conversions2.ValueConverter.ToDouble(digitsValue);
			double factor = Math.Pow(10d, digits);
			double number = (double)value;
			double rounded;
			// For example, 1.125 with 2 digits gives 112.5 + 0.5 = 113, so 1.13. The value -1.125
			// gives -113, so -1.13, and zero takes the else branch and stays 0.
			if (number > 0d)
				rounded = Math.Truncate(number * factor + 0.5) / factor;
			else
				rounded = Math.Truncate(number * factor - 0.5) / factor;
			bool noGrouping = false;
			if (node.GetChildren().Count == 3)
			{
				object flag = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
				// An empty third argument returns null. A third argument that is not bool is
				// ignored.
				if (flag == null)
					return null;
				if (flag is bool)
					noGrouping = (bool)flag;
			}
			if (noGrouping)
				return rounded.ToString();
			// The pattern joins two fixed parts with a comma. When digits > 0 it adds a decimal
			// point and one fixed part per digit.
			StringBuilder format = new StringBuilder(Config2.FeatureFlags.atbh(325504) + "," + Config2.FeatureFlags.atbh(325510));
			if (digits > 0)
			{
				format.Append(".");
				for (int i = 0; i < digits; i++)
					format.Append(Config2.FeatureFlags.atbh(325520));
			}
			return rounded.ToString(format.ToString());
		}

		/// <summary>
		/// Truncates a number toward zero to a whole multiple of a second number. For example, 7.5
		/// and 2 give 3 * 2 = 6, and -7.5 and -2 give -6.
		/// </summary>
		private object EvaluateMultipleOf(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325574) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325616) + cell.GetAddress());
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			// An empty number gives 0. A zero number is returned before the multiple is evaluated,
			// so a bad multiple is never reported in that case.
			if (value == null)
				return 0d;
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
			if (value is ErrorValue)
				return value;
			if ((double)value == 0d)
				return value;
			object multipleValue = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			if (multipleValue == null)
				return ErrorValue.DivideByZero;
			multipleValue = FormulaHelpers.ConvertToDouble(multipleValue, Context.GetSettings().Is1904DateSystem());
			if (multipleValue is ErrorValue)
				return multipleValue;
			double number = (double)value;
			double multiple = (double)multipleValue;
			if (multiple == 0d)
				return ErrorValue.DivideByZero;
			// A number and a multiple of opposite signs give ErrorValue.Number.
			if (number * multiple < 0d)
				return ErrorValue.Number;
			return Math.Truncate(number / multiple) * multiple;
		}

		/// <summary>
		/// Passes a rate, a period count, a payment, an optional present value (default 0) and an
		/// optional type to FinancialFunctions2.FutureValue. Each argument that fails conversion is
		/// returned at once.
		/// </summary>
		private object EvaluateAmortization(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 3 || node.GetChildren().Count > 5)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325622) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325664) + cell.GetAddress());
			int count = node.GetChildren().Count;
			object rateValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
			if (!(rateValue is double))
				return rateValue;
			double rate = (double)rateValue;
			object periodsValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
			if (!(periodsValue is double))
				return periodsValue;
			double periods = (double)periodsValue;
			object paymentValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
			if (!(paymentValue is double))
				return paymentValue;
			double payment = (double)paymentValue;
			double presentValue = 0d;
			if (count > 3)
			{
				object argument = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
				if (argument is double)
					presentValue = (double)argument;
				else
					return argument;
			}
			// The type defaults to 0, and any non-zero type becomes 1, so 2 is passed as 1.
			double type = 0d;
			if (count > 4)
			{
				object argument = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[4], cell), Context.GetSettings().Is1904DateSystem());
				if (argument is double)
				{
					type = (double)argument;
					if (type != 0d)
						type = 1d;
				}
				else
					return argument;
			}
			return FinancialFunctions2.FutureValue(rate, periods, payment, presentValue, type);
		}

		/// <summary>
		/// Converts three or four arguments in order and passes them to
		/// DistributionFunctions.ChiSquareQuantile. The fourth argument becomes a flag that is true
		/// when non-zero and false when absent.
		/// </summary>
		private object EvaluatePayment(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 3 || node.GetChildren().Count > 4)
				throw new Errors2.FormulaException(Codes3.ErrorCode.aetk, Config2.FeatureFlags.atbh(325670) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(325712) + cell.GetAddress());
			int count = node.GetChildren().Count;
			object firstValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
			if (!(firstValue is double))
				return firstValue;
			double first = (double)firstValue;
			object secondValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
			if (!(secondValue is double))
				return secondValue;
			double second = (double)secondValue;
			object thirdValue = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
			if (!(thirdValue is double))
				return thirdValue;
			double third = (double)thirdValue;
			bool flag = false;
			if (count > 3)
			{
				object argument = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
				if (argument is double)
					flag = !((double)argument == 0d);
				else
					return argument;
			}
			return DistributionFunctions.ChiSquareQuantile(first, second, third, flag);
		}
	}
}
