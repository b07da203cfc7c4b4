/*
 * Evaluates a group of worksheet functions: normal-distribution and Poisson lookups, discounted
 * cash-flow sums, five-argument financial calls, several counting functions, a blank test,
 * concatenation, row and column queries, and a cell-information function. Most methods evaluate
 * their child nodes with EvaluateOperand, coerce each result with FormulaHelpers.ConvertToDouble
 * using the workbook's 1904-date setting, and return the first non-double result unchanged, so
 * error values pass straight through. EvaluateReferenceInfo relies on ResolveReference to turn a
 * child node's token bytes into a row, column, book and sheet. It also relies on GetFileInfo. Two
 * lookup tables on LookupCache2.LookupCache2 are static state, built the first time
 * EvaluateReferenceInfo needs them and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Analytics.Distributions;
using Annotations;
using App.Charting.Expressions;
using App.Formulas3;
using App.Records2;
using App.Spreadsheet;
using App.Spreadsheet3;
using Arrays;
using Codes3;
using Config2;
using Errors2;
using Evaluation2;
using Finance;
using FinancialFunctions;
using bcm;
using axa;
using ask;
using Ranges2;

namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Reads three operands in order: probability, mean and deviation. Each is converted and
		/// checked before the next is evaluated, so a bad early operand stops evaluation. Valid
		/// input such as 0.5, 10, 2 is passed to NormalMath.NormalQuantile.
		/// </summary>
		private object EvaluateProbabilityFunction(FormulaNode node, Cell cell)
		{
			bool date1904 = Context.GetSettings().IsDate1904();
			object value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), date1904);
			if (!(value is double))
				return value;
			double probability = (double)value;
			// The negated comparison also rejects NaN, because NaN <= 1 is false. A probability
			// outside [0, 1] gives #NUM!.
			if (probability < 0d || !(probability <= 1d))
				return ErrorValue.Number;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), date1904);
			if (!(value is double))
				return value;
			double mean = (double)value;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), date1904);
			if (value is double)
			{
				double deviation = (double)value;
				// A deviation of zero is not rejected here and reaches NormalQuantile unchanged.
				if (deviation < 0d)
					return ErrorValue.Number;
				return NormalMath.NormalQuantile(probability, mean, deviation);
			}
			return value;
		}

		/// <summary>
		/// Reads an event count that must be zero or more, a mean that must be strictly positive,
		/// and a flag operand. Any other value returned by the conversion is passed back as is.
		/// </summary>
		private object EvaluateAnnuityFunction(FormulaNode node, Cell cell)
		{
			bool date1904 = Context.GetSettings().IsDate1904();
			object value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), date1904);
			if (!(value is double))
				return value;
			double events = (double)value;
			if (events < 0d)
				return ErrorValue.Number;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), date1904);
			if (!(value is double))
				return value;
			double mean = (double)value;
			if (mean <= 0d)
				return ErrorValue.Number;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), date1904);
			if (value is double)
			{
				// Any nonzero flag selects the cumulative form, so 2 and -1 both mean cumulative.
				bool cumulative = (double)value != 0d;
				// The cast to int truncates toward zero. An event count of 3.9 is evaluated as 3.
				return DistributionFunctions.PoissonDensity((int)events, mean, cumulative);
			}
			return value;
		}

		/// <summary>
		/// Takes four operands: x, mean, deviation and a cumulative flag. Only the deviation is
		/// range-checked, and a negative deviation gives #NUM!.
		/// </summary>
		private object EvaluateDistributionWithFlag(FormulaNode node, Cell cell)
		{
			bool date1904 = Context.GetSettings().IsDate1904();
			object value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), date1904);
			if (!(value is double))
				return value;
			double x = (double)value;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[1], cell), date1904);
			if (!(value is double))
				return value;
			double mean = (double)value;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), date1904);
			if (!(value is double))
				return value;
			double deviation = (double)value;
			if (deviation < 0d)
				return ErrorValue.Number;
			value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[3], cell), date1904);
			if (value is double)
			{
				bool cumulative = (double)value != 0d;
				return NormalMath.NormalValue(x, mean, deviation, cumulative);
			}
			return value;
		}

		/// <summary>
		/// Converts the single operand and, when it is numeric, returns
		/// NormalMath.StandardNormalCdf of it. No range check is applied.
		/// </summary>
		private object EvaluateSingleValueFunction(FormulaNode node, Cell cell)
		{
			object value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().IsDate1904());
			if (value is double)
			{
				double x = (double)value;
				return NormalMath.StandardNormalCdf(x);
			}
			return value;
		}

		/// <summary>
		/// Converts the single operand and passes it to NormalMath.Probit without a range check on
		/// the probability.
		/// </summary>
		private object EvaluateSingleValueDistribution(FormulaNode node, Cell cell)
		{
			object value = FormulaHelpers.ConvertToDouble(EvaluateOperand((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().IsDate1904());
			if (value is double)
			{
				double probability = (double)value;
				return NormalMath.Probit(probability);
			}
			return value;
		}

		/// <summary>
		/// The first child is the rate. Each later value is divided by (1 + rate)^period, with
		/// period starting at 1 and growing only when a value is actually added. For example, rate
		/// 0.1 with flows 110 and 121 gives 110/1.1 + 121/1.21 = 100 + 100 = 200.
		/// </summary>
		private object EvaluateNetPresentValue(FormulaNode node, Cell cell)
		{
			double total = 0d;
			object value = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());
			if (value is ErrorValue)
				return value;
			double rate = (double)value;
			// Catches a rate of -1 or less, where 1 + rate is zero or negative, and reports
			// #DIV/0!.
			if (rate + 1d < double.Epsilon)
				return ErrorValue.DivideByZero;
			int period = 1;
			for (int index = 1; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				value = EvaluateOperand(child, cell);
				// Empty operands are skipped and do not use up a period.
				if (value == null)
					continue;
				if (value is ErrorValue)
					return value;

				double amount;
				// Direct operands are coerced by type. Doubles are used as they are, dates become
				// serial numbers, and booleans become 1 or 0. Strings count only when
				// IsFormattedNumber accepts them and double.Parse succeeds; otherwise the result
				// is #VALUE!.
				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						amount = (double)value;
						break;
					case TypeCode.DateTime:
						amount = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().IsDate1904());
						break;
					case TypeCode.String:
						if (!WorkbookUtilities.IsFormattedNumber((string)value))
							return ErrorValue.Value;
						try
						{
							amount = double.Parse((string)value);
						}
						catch
						{
							return ErrorValue.Value;
						}
						break;
					case TypeCode.Boolean:
						amount = (bool)value ? 1d : 0d;
						break;
					// An array is read as an array of row arrays. Inside it only doubles and dates
					// count; strings, booleans and nulls are skipped without using a period, and
					// the first error is returned.
					case TypeCode.Object:
						{
							Array rows = value as Array;
							if (rows == null)
								continue;
							for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
							{
								Array row = (Array)rows.GetValue(rowIndex);
								for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
								{
									object item = row.GetValue(columnIndex);
									if (item == null)
										continue;
									if (item is ErrorValue)
										return item;

									double itemAmount;
									switch (Type.GetTypeCode(item.GetType()))
									{
										case TypeCode.Double:
											itemAmount = (double)item;
											break;
										case TypeCode.DateTime:
											itemAmount = SpreadsheetUtils.DateToDouble((DateTime)item, Context.GetSettings().IsDate1904());
											break;
										default:
											continue;
									}
									total += itemAmount / Math.Pow(1d + rate, period);
									period++;
								}
							}
							// Each array item was already discounted inside the loop, so this
							// continue skips the single add below.
							continue;
						}
					// Any other operand type is ignored and does not advance the period.
					default:
						continue;
				}

				total += amount / Math.Pow(1d + rate, period);
				period++;
			}

			return total;
		}

		/// <summary>
		/// Fills a five-slot array from the children by position. Null operands, and operands that
		/// are neither double nor string, leave their slot at 0. A string operand gives #VALUE!.
		/// The five slots go to FinancialFunctions2.PresentValue in order.
		/// </summary>
		private object EvaluateFivePointFunction(FormulaNode node, Cell cell)
		{
			double[] arguments = new double[5];
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;
				if (value is ErrorValue)
					return value;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						arguments[index] = (double)value;
						break;
					case TypeCode.String:
						return ErrorValue.Value;
				}
			}

			return FinancialFunctions2.PresentValue(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
		}

		/// <summary>
		/// Gathers arguments the same way as EvaluateFivePointFunction. It then reports #DIV/0!
		/// when both the first and second slots are zero, before calling
		/// FinancialFunctions2.Payment.
		/// </summary>
		private object EvaluateFivePointDeviation(FormulaNode node, Cell cell)
		{
			double[] arguments = new double[5];
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;
				if (value is ErrorValue)
					return value;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						arguments[index] = (double)value;
						break;
					case TypeCode.String:
						return ErrorValue.Value;
				}
			}

			if (arguments[0] == 0d && arguments[1] == 0d)
				return ErrorValue.DivideByZero;
			return FinancialFunctions2.Payment(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
		}

		/// <summary>
		/// Gathers arguments the same way and passes all five slots, with unset ones at 0, to
		/// FinancialFunctions2.NumberOfPeriods.
		/// </summary>
		private object EvaluateFivePointMean(FormulaNode node, Cell cell)
		{
			double[] arguments = new double[5];
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;
				if (value is ErrorValue)
					return value;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						arguments[index] = (double)value;
						break;
					case TypeCode.String:
						return ErrorValue.Value;
				}
			}

			return FinancialFunctions2.NumberOfPeriods(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
		}

		/// <summary>
		/// Requires 1 to 30 children and otherwise throws a FormulaException whose message carries
		/// the sheet name and cell address. The result is a tally rather than a sum of the
		/// operands, except for the tagged doubles handled below.
		/// </summary>
		private object EvaluateSumOfNumbers(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
				throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329204) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329246) + cell.GetAddress());

			double count = 0d;
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						// When a child's first data byte is one of the listed tags, the double
						// value itself is added to the tally. Any other double adds 1. A tagged
						// child yielding 3 adds 3, while a literal 5 adds 1.
						if (child.GetData() != null && child.GetData().Length > 0)
						{
							switch (child.GetData()[0])
							{
								case 23:
								case 35:
								case 36:
								case 37:
								case 45:
								case 59:
								case 67:
								case 68:
								case 69:
								case 77:
								case 91:
								case 99:
								case 100:
								case 101:
								case 109:
								case 123:
									count += (double)value;
									// Inside the switch this continue moves the for loop to the
									// next child, so the count++ below is skipped.
									continue;
							}
						}
						count++;
						break;
					// A string counts only when IsFormattedNumber accepts it. Booleans and dates
					// always add 1.
					case TypeCode.String:
						if (WorkbookUtilities.IsFormattedNumber((string)value))
							count++;
						break;
					case TypeCode.Boolean:
					case TypeCode.DateTime:
						count++;
						break;
					// Arrays add ArrayHelpers.CountNumbers. Other objects add 1 unless they are
					// error values, which add nothing here and do not stop the loop.
					default:
						if (value is Array)
							count += ArrayHelpers.CountNumbers(value);
						else if (!(value is ErrorValue))
							count++;
						break;
				}
			}

			return count;
		}

		/// <summary>
		/// Shares the 1-to-30 child limit and the tagged-double rule with EvaluateSumOfNumbers, but
		/// uses a different tag list. It also counts every string, boolean and date, uses
		/// ArrayHelpers.CountNonNull for arrays, and adds nothing for other objects, including
		/// error values.
		/// </summary>
		private object EvaluateCountOfNumbers(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
				throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329252) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329294) + cell.GetAddress());

			double count = 0d;
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						if (child.GetData() != null && child.GetData().Length > 0)
						{
							switch (child.GetData()[0])
							{
								case 35:
								case 36:
								case 37:
								case 44:
								case 45:
								case 58:
								case 59:
								case 67:
								case 68:
								case 69:
								case 76:
								case 77:
								case 90:
								case 91:
								case 99:
								case 100:
								case 101:
								case 108:
								case 109:
								case 122:
								case 123:
									count += (double)value;
									continue;
							}
						}
						count++;
						break;
					case TypeCode.DateTime:
					case TypeCode.String:
					case TypeCode.Boolean:
						count++;
						break;
					default:
						if (value is Array)
							count += ArrayHelpers.CountNonNull(value);
						break;
				}
			}

			return count;
		}

		/// <summary>
		/// Returns 1 for an empty operand or an empty string and 0 for any other single value. For
		/// an array it returns the number of blanks ArrayHelpers.CountBlanks finds, so the result
		/// is a number rather than a bool.
		/// </summary>
		private object EvaluateIsBlankFunction(FormulaNode node, Cell cell)
		{
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = EvaluateOperand(child, cell);
			if (value != null)
			{
				if (value is Array)
				{
					double blanks = ArrayHelpers.CountBlanks(value);
					return blanks;
				}

				if (value is string)
				{
					if (((string)value).Length == 0)
						return 1d;
					return 0d;
				}

				return 0d;
			}

			return 1d;
		}

		/// <summary>
		/// Appends the operands in order. Nulls are skipped, and the first error value ends the
		/// call and is returned. Dates are written as serial numbers and booleans as one of two
		/// configured strings. Everything else uses ToString, so doubles follow the current
		/// culture's number format.
		/// </summary>
		private object EvaluateConcatenate2(FormulaNode node, Cell cell)
		{
			StringBuilder builder = new StringBuilder();
			for (int index = 0; index < node.GetChildren().Count; index++)
			{
				FormulaNode child = (FormulaNode)node.GetChildren()[index];
				object value = EvaluateOperand(child, cell);
				if (value == null)
					continue;
				if (value is ErrorValue)
					return value;

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.DateTime:
						builder.Append(SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().IsDate1904()));
						break;
					case TypeCode.Boolean:
						if ((bool)value)
							builder.Append(FeatureFlags.GetString(329300));
						else
							builder.Append(FeatureFlags.GetString(329312));
						break;
					default:
						builder.Append(value.ToString());
						break;
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Walks up through every ancestor of the node, not counting the node itself. It returns
		/// true as soon as any ancestor's name equals the configured string.
		/// </summary>
		private bool IsNestedInNamedScope(FormulaNode node)
		{
			for (FormulaNode parent = node.GetParent(); parent != null; parent = parent.GetParent())
			{
				string name = parent.GetName();
				if (name != null && name == FeatureFlags.GetString(329326))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Needs exactly one child, or it throws. When that child carries more than one data byte
		/// and its first byte is 30 or 31, the result is 1 without evaluating the child.
		/// </summary>
		private object EvaluateRowsCount(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 1)
				throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329350) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329392) + cell.GetAddress());

			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			if (argument.GetData() != null && argument.GetData().Length > 1)
			{
				switch (argument.GetData()[0])
				{
					case 30:
					case 31:
						return 1d;
				}
			}

			object value = EvaluateOperand(argument, cell);
			if (value is ErrorValue)
				return value;
			// Array.Length of an array of rows is the outer length, so a three-row range gives 3.
			if (value is Array)
			{
				Array array = (Array)value;
				return (double)array.Length;
			}

			// Only a plain double or an array is accepted. Any other evaluated value gives
			// #VALUE!.
			if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
				return ErrorValue.Value;
			return value;
		}

		/// <summary>
		/// With no children the answer comes from the calling cell, converted from zero-based to
		/// one-based. Row 4 in zero-based terms gives 5, and the node name decides whether the row
		/// or the column is used. With no cell the answer is 1.
		/// </summary>
		private object EvaluateRowOrColumnNumber(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count == 0)
			{
				if (cell == null)
					return 1d;
				if (node.GetName() == FeatureFlags.GetString(329494))
					return (double)(cell.GetRow() + 1);
				return (double)(cell.GetColumn() + 1);
			}

			if (node.GetChildren().Count > 1)
				throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329398) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329440) + cell.GetAddress());
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			// Arguments tagged 23, 29, 30 or 31 are rejected with an exception before they are
			// evaluated.
			if (argument.GetData() != null)
			{
				switch (argument.GetData()[0])
				{
					case 23:
					case 29:
					case 30:
					case 31:
						throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329446) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329488) + cell.GetAddress());
				}
			}

			object value = EvaluateOperand(argument, cell);
			if (value is ErrorValue)
				return value;
			// A double or an array from the argument is passed back unchanged, and any other value
			// gives #VALUE!.
			if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
				return value;
			if (value is Array)
				return value;
			return ErrorValue.Value;
		}

		/// <summary>
		/// Decodes a reference node by its first data byte into {first coordinate, second
		/// coordinate, book index, sheet index}. It returns null for tags it does not list, or for
		/// a name with no linked range. With no calling cell, the base row, column and sheet all
		/// default to 0.
		/// </summary>
		private int[] ResolveReference(FormulaNode node, Cell cell)
		{
			int[] result = null;
			int sheetIndex = 0;
			if (cell != null)
				sheetIndex = cell.GetSheet().GetWorksheet().GetIndex();
			int bookIndex = Context.GetWorksheets().GetOwnBookIndex();
			int row = 0;
			int column = 0;
			if (cell != null)
			{
				row = cell.GetRow();
				column = cell.GetColumn();
			}

			byte[] data = node.GetData();
			int externIndex;
			// Each group of three tags is handled identically. Multi-byte fields are read with
			// BitConverter.ToUInt16 at the offsets shown.
			switch (data[0])
			{
				// The extern index in bytes 1-2 selects the book and sheet. The row comes from
				// bytes 3-4, and the column byte sits at offset 5 for these tags and offset 7 for
				// the next group.
				case 58:
				case 90:
				case 122:
					externIndex = BitConverter.ToUInt16(data, 1);
					result = new int[]
					{
						BitConverter.ToUInt16(data, 3),
						data[5],
						Context.GetWorksheets().GetExternSheets().GetBookIndex(externIndex),
						Context.GetWorksheets().GetExternSheets().GetSheetIndex(externIndex)
					};
					break;
				case 59:
				case 91:
				case 123:
					externIndex = BitConverter.ToUInt16(data, 1);
					result = new int[]
					{
						BitConverter.ToUInt16(data, 3),
						data[7],
						Context.GetWorksheets().GetExternSheets().GetBookIndex(externIndex),
						Context.GetWorksheets().GetExternSheets().GetSheetIndex(externIndex)
					};
					break;
				// These forms are resolved against the calling cell's row and column by
				// OffsetCalculator. The flag byte is at offset 4 here and at offset 6 for the next
				// group.
				case 44:
				case 76:
				case 108:
					result = new int[]
					{
						OffsetCalculator.ReadRow(data, 1, row, data[4]),
						OffsetCalculator.ReadColumn(data, 3, column, data[4]),
						bookIndex,
						sheetIndex
					};
					break;
				case 45:
				case 77:
				case 109:
					result = new int[]
					{
						OffsetCalculator.ReadRow(data, 1, row, data[6]),
						OffsetCalculator.ReadColumn(data, 5, column, data[6]),
						bookIndex,
						sheetIndex
					};
					break;
				case 35:
				case 67:
				case 99:
					// The stored name index is one-based, hence the -1. In this form the range's
					// Column goes in the first slot and its Row in the second.
					int nameIndex = BitConverter.ToUInt16(data, 1) - 1;
					PokemonRecord record = Context.GetWorksheets().GetNames().GetRecord(nameIndex);
					Range2 range = record.GetRecordFromLink();
					if (range == null)
						return null;
					result = new int[]
					{
						range.Column,
						range.Row,
						bookIndex,
						range.Worksheet.GetIndex()
					};
					break;
				// Absolute forms take the row from bytes 1-2. The column byte is at offset 3 for
				// these tags and offset 5 for the next group, and the calling cell's book and
				// sheet are kept.
				case 36:
				case 68:
				case 100:
					result = new int[]
					{
						BitConverter.ToUInt16(data, 1),
						data[3],
						bookIndex,
						sheetIndex
					};
					break;
				case 37:
				case 69:
				case 101:
					result = new int[]
					{
						BitConverter.ToUInt16(data, 1),
						data[5],
						bookIndex,
						sheetIndex
					};
					break;
			}

			return result;
		}

		/// <summary>
		/// Registers the calling cell as volatile so it is recalculated every time, and accepts one
		/// or two children. The first child must evaluate to a string. Its upper-cased form is the
		/// key into the shared tables, and an unknown key gives an empty string.
		/// </summary>
		private object EvaluateReferenceInfo(FormulaNode node, Cell cell)
		{
			if (cell != null)
				Context.Dependencies.RegisterVolatile(cell);
			int count = node.GetChildren().Count;
			if (count != 1 && count != 2)
				throw new FormulaException(ErrorCode.InvalidArguments, FeatureFlags.GetString(329504) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(329546) + cell.GetAddress());

			FormulaNode infoNode = (FormulaNode)node.GetChildren()[0];
			object infoValue = EvaluateOperand(infoNode, cell);
			if (!(infoValue is string))
				return ErrorValue.Value;

			string infoType = (string)infoValue;
			string key = infoType.ToUpper();
			// The twelve-entry info table is built once and then shared through the static field.
			// Kinds 0 to 3 are answered directly, and the rest fall through to the target-cell
			// lookup.
			if (LookupCache2.LookupCache2.CellInfoTypes == null)
			{
				Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
				infoTypes.Add(FeatureFlags.GetString(329552), 0);
				infoTypes.Add(FeatureFlags.GetString(329562), 1);
				infoTypes.Add(FeatureFlags.GetString(329572), 2);
				infoTypes.Add(FeatureFlags.GetString(329592), 3);
				infoTypes.Add(FeatureFlags.GetString(329610), 4);
				infoTypes.Add(FeatureFlags.GetString(329626), 5);
				infoTypes.Add(FeatureFlags.GetString(329642), 6);
				infoTypes.Add(FeatureFlags.GetString(329660), 7);
				infoTypes.Add(FeatureFlags.GetString(329680), 8);
				infoTypes.Add(FeatureFlags.GetString(329692), 9);
				infoTypes.Add(FeatureFlags.GetString(329706), 10);
				infoTypes.Add(FeatureFlags.GetString(329720), 11);
				LookupCache2.LookupCache2.CellInfoTypes = infoTypes;
			}

			int kind;
			if (!LookupCache2.LookupCache2.CellInfoTypes.TryGetValue(key, out kind))
				return "";

			switch (kind)
			{
				case 0:
					{
						// With one argument this is the calling cell's one-based column. Otherwise
						// it is the resolved reference's second slot plus 1, so a slot value of 2
						// gives 3.
						if (count == 1)
							return cell.GetColumn() + 1;
						int[] reference = ResolveReference((FormulaNode)node.GetChildren()[1], cell);
						if (reference == null)
							return "";
						return reference[1] + 1;
					}
				case 1:
					{
						if (count == 1)
							return cell.GetRow() + 1;
						int[] reference = ResolveReference((FormulaNode)node.GetChildren()[1], cell);
						if (reference == null)
							return "";
						return reference[0] + 1;
					}
				case 2:
					return GetFileInfo(node, cell, count);
				case 3:
					{
						// Builds an address from two configured strings, the column letters and
						// the one-based row. A zero-based row of 9 therefore appears as 10.
						if (count == 1)
							return FeatureFlags.GetString(329746) + SpreadsheetUtils.ToColumnLetters(cell.GetColumn()) + FeatureFlags.GetString(329752) + (cell.GetRow() + 1).ToString();
						int[] reference = ResolveReference((FormulaNode)node.GetChildren()[1], cell);
						if (reference != null)
						{
							int referenceRow = reference[0];
							int referenceColumn = reference[1];
							return FeatureFlags.GetString(329758) + SpreadsheetUtils.ToColumnLetters(referenceColumn) + FeatureFlags.GetString(329764) + (referenceRow + 1).ToString();
						}
						return "";
					}
			}

			// The target stays null when the reference cannot be resolved, points to another book,
			// or has a sheet index outside the worksheet count. That null is then handed to the
			// CodeFormatter getters.
			Cell target = null;
			if (count == 1)
				target = cell;
			else
			{
				int[] reference = ResolveReference((FormulaNode)node.GetChildren()[1], cell);
				if (reference != null)
				{
					int referenceBook = reference[2];
					int referenceSheet = reference[3];
					if (referenceBook == Context.GetWorksheets().GetOwnBookIndex() && referenceSheet >= 0 && referenceSheet < Context.GetWorksheets().Count)
					{
						// Adding 0.5 before truncating rounds the width half up: 8.43 becomes 8
						// and 8.5 becomes 9.
						if (key == FeatureFlags.GetString(329770))
							return (double)(int)(Context.GetWorksheets().GetSheet(referenceSheet).GetCells().GetColumnWidth(reference[1]) + 0.5);
						target = Context.GetWorksheets().GetSheet(referenceSheet).GetCells().GetCell(reference[0], reference[1]);
					}
				}
			}

			// The eight-entry detail table is built once, like the info table. A key found in the
			// info table but not here ends as #VALUE!.
			if (LookupCache2.LookupCache2.CellDetailTypes == null)
			{
				Dictionary<string, int> detailTypes = new Dictionary<string, int>(8);
				detailTypes.Add(FeatureFlags.GetString(329784), 0);
				detailTypes.Add(FeatureFlags.GetString(329800), 1);
				detailTypes.Add(FeatureFlags.GetString(329820), 2);
				detailTypes.Add(FeatureFlags.GetString(329836), 3);
				detailTypes.Add(FeatureFlags.GetString(329854), 4);
				detailTypes.Add(FeatureFlags.GetString(329866), 5);
				detailTypes.Add(FeatureFlags.GetString(329880), 6);
				detailTypes.Add(FeatureFlags.GetString(329894), 7);
				LookupCache2.LookupCache2.CellDetailTypes = detailTypes;
			}

			int detail;
			if (LookupCache2.LookupCache2.CellDetailTypes.TryGetValue(key, out detail))
			{
				switch (detail)
				{
					case 0:
						return CodeFormatter.GetDescription(target);
					case 1:
						return CodeFormatter.GetRawValue(target);
					case 2:
						return CodeFormatter.GetTypeLabel(target);
					case 3:
						return CodeFormatter.GetEnabledFlag(target);
					case 4:
						return CodeFormatter.GetKindLabel(target);
					case 5:
						return CodeFormatter.GetRoundedValue(target);
					case 6:
						return CodeFormatter.GetCodeFlag(target);
					case 7:
						return CodeFormatter.GetWeight(target);
				}
			}

			return ErrorValue.Value;
		}

		/// <summary>
		/// Returns an empty string when the workbook has no file name. Otherwise it brackets the
		/// part after the last backslash and appends a sheet name, so dir\book.xls becomes
		/// dir\[book.xls] followed by the sheet name. With no backslash the separator is -1, which
		/// gives [book.xls] followed by the sheet name.
		/// </summary>
		private object GetFileInfo(FormulaNode node, Cell cell, int count)
		{
			string fileName = Context.GetFileName();
			if (fileName == null || fileName == "")
				return "";

			int separator = fileName.LastIndexOf('\\');
			StringBuilder builder = new StringBuilder();
			builder.Append(fileName.Substring(0, separator + 1));
			builder.Append('[');
			builder.Append(fileName.Substring(separator + 1));
			builder.Append(']');
			if (count == 1)
			{
				builder.Append(cell.GetSheet().GetWorksheet().GetName());
			}
			else
			{
				// Uses the sheet of the second operand only when it evaluates to a RangeReference.
				// Any other result falls back to the calling cell's sheet.
				object reference = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
				if (reference != null && reference is RangeReference)
					builder.Append(Context.GetWorksheets().GetSheet(((RangeReference)reference).SheetIndex).GetName());
				else
					builder.Append(cell.GetSheet().GetWorksheet().GetName());
			}

			return builder.ToString();
		}
	}
}
