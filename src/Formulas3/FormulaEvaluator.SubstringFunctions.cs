/*
 * Evaluates worksheet functions for a formula node against the cell that holds it: minimum and
 * maximum over values and arrays, modulo, rounding to a multiple, text length and substring
 * extraction, find and search, replace, lookup, and an array-aware IF. Most methods first check
 * the number of child nodes and throw a FormulaException with InvalidArgumentCount, naming the
 * sheet and cell address. They then evaluate the children through EvaluateOperand. An ErrorValue
 * coming back from an operand or a conversion is returned as the function's result rather than
 * thrown. Arrays arrive as jagged arrays read row by row. Date handling reads the 1904 date system
 * flag from Context settings. Lookup reads its results through IndexInto, which resolves range
 * references to cells and evaluates them.
 */
namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Takes the smallest value over 1 to 30 arguments. Inside array arguments only items that
		/// are already double are compared, and text, booleans and nulls are ignored. Scalar
		/// DateTime values become serial numbers. A scalar boolean counts only when its argument
		/// node's data starts with one of the listed byte codes, with TRUE treated as 1.0 and FALSE
		/// as 0.0.
		/// </summary>
		private object MinA(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			// Null children, zero arguments or more than 30 all throw. The message joins two fixed
			// strings with the sheet name and the cell address.
			if (node.GetChildren() == null || node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(326958) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327000) + cell.GetAddress());

			double result = 0.0;
			// The first value seeds the result instead of being compared with the initial 0.0.
			// Without this flag MinA(5, 3) would stay at 0. With it the result goes 5, then 3.
			bool first = true;

			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[i];
				object value = EvaluateOperand(argument, cell);
				// A null operand is skipped and does not count as a value.
				if (value == null)
					continue;

				// The first error operand ends the call, so later arguments are never evaluated.
				if (value is bcm.ErrorValue)
					return value;

				// The array is read as rows of rows, and null rows are passed over. The continue
				// below keeps the array itself out of the type switch.
				if (value is System.Array)
				{
					System.Array rows = (System.Array)value;

					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						System.Array row = (System.Array)rows.GetValue(rowIndex);
						if (row != null)
						{
							for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
							{
								object item = row.GetValue(columnIndex);
								if (item != null && item is double)
								{
									double number = (double)item;
									if (first)
									{
										result = number;
										first = false;
									}
									else if (number < result)
										result = number;
								}
							}
						}
					}
					continue;
				}

				switch (System.Type.GetTypeCode(value.GetType()))
				{
				case System.TypeCode.Double:
				{
					double number = (double)value;
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number < result)
						result = number;
					break;
				}
				case System.TypeCode.DateTime:
				{
					// Converts the date to its serial number under the workbook's 1900 or 1904
					// date system, so dates compare with plain numbers.
					double number = (double)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, Context.GetSettings().Is1904DateSystem());
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number < result)
						result = number;
					break;
				}
				case System.TypeCode.String:
					// A text argument returns #VALUE only when its node's data begins with byte
					// 23. Any other text is skipped without setting the first flag.
					if (((App.Charting.Expressions.FormulaNode)node.GetChildren()[i]).GetData() != null && ((App.Charting.Expressions.FormulaNode)node.GetChildren()[i]).GetData()[0] == 23)
						return bcm.ErrorValue.Value;
					break;
				case System.TypeCode.Boolean:
					if (((App.Charting.Expressions.FormulaNode)node.GetChildren()[i]).GetData() != null)
					{
						byte b = ((App.Charting.Expressions.FormulaNode)node.GetChildren()[i]).GetData()[0];

						// For these byte codes TRUE lowers the result to 1.0, and FALSE lowers it
						// to 0.0. MinA(5, TRUE) gives 1, while MinA(0.5, TRUE) stays 0.5. When
						// FALSE comes first, the result is already 0.0 and only the flag changes.
						if (b == 9 || b == 10 || b == 11 || b == 12 || b == 13 || b == 14 || b == 29 || b == 33 || b == 34)
						{
							if ((bool)value)
							{
								if (result > 1.0 || first)
									result = 1.0;
							}
							else if (result > 0.0)
								result = 0.0;

							if (first)
								first = false;
						}
					}
					break;
				}
			}

			// When no argument yielded a value (for example, every operand was null), the result
			// is 0 rather than an error.
			if (first)
				return 0.0;

			return result;
		}

		/// <summary>
		/// Takes the largest value over 1 to 30 arguments. Unlike MinA, every array item and every
		/// scalar goes through ConvertScalarToNumber, and an ErrorValue from that conversion ends
		/// the call.
		/// </summary>
		private object MaxA(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327006) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327048) + cell.GetAddress());

			double result = 0.0;
			bool first = true;

			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[i];
				object value = EvaluateOperand(argument, cell);
				if (value == null)
					continue;

				if (value is bcm.ErrorValue)
					return value;

				if (value is System.Array)
				{
					System.Array rows = (System.Array)value;
					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						System.Array row = (System.Array)rows.GetValue(rowIndex);
						if (row == null)
							continue;

						for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
						{
							object item = row.GetValue(columnIndex);
							// Each item is converted whatever its type, including nulls. The cast
							// below relies on the conversion returning either a double or an
							// ErrorValue.
							item = App.Formulas3.FormulaHelpers.ConvertScalarToNumber(item, Context.GetSettings().Is1904DateSystem());
							if (item is bcm.ErrorValue)
								return item;

							double number = (double)item;
							if (first)
							{
								result = number;
								first = false;
							}
							else if (number > result)
								result = number;
						}
					}
					continue;
				}

				value = App.Formulas3.FormulaHelpers.ConvertScalarToNumber(value, Context.GetSettings().Is1904DateSystem());
				if (value is bcm.ErrorValue)
					return value;

				double scalar = (double)value;
				if (first)
				{
					result = scalar;
					first = false;
				}
				else if (scalar > result)
					result = scalar;
			}

			// All operands were null or the arrays were empty, so 0 is returned.
			if (first)
				return 0.0;

			return result;
		}

		/// <summary>
		/// Works like MaxA but keeps the smaller value. For Min(4, {2, 7}) the result is seeded
		/// with 4, then 2 replaces it, and 7 is not smaller, so the result is 2.
		/// </summary>
		private object Min(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count == 0 || node.GetChildren().Count > 30)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327054) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327096) + cell.GetAddress());

			double result = 0.0;
			bool first = true;

			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[i];
				object value = EvaluateOperand(argument, cell);
				if (value == null)
					continue;

				if (value is bcm.ErrorValue)
					return value;

				if (value is System.Array)
				{
					System.Array rows = (System.Array)value;
					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						System.Array row = (System.Array)rows.GetValue(rowIndex);
						if (row == null)
							continue;

						for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
						{
							object item = row.GetValue(columnIndex);
							item = App.Formulas3.FormulaHelpers.ConvertScalarToNumber(item, Context.GetSettings().Is1904DateSystem());
							if (item is bcm.ErrorValue)
								return item;

							double number = (double)item;
							if (first)
							{
								result = number;
								first = false;
							}
							else if (number < result)
								result = number;
						}
					}
					continue;
				}

				value = App.Formulas3.FormulaHelpers.ConvertScalarToNumber(value, Context.GetSettings().Is1904DateSystem());
				if (value is bcm.ErrorValue)
					return value;

				double scalar = (double)value;
				if (first)
				{
					result = scalar;
					first = false;
				}
				else if (scalar < result)
					result = scalar;
			}

			if (first)
				return 0.0;

			return result;
		}

		/// <summary>
		/// Remainder of two arguments, with the result taking the sign of the divisor. A null
		/// divisor gives #DIV/0! before the dividend is looked at. A null dividend then gives 0.
		/// </summary>
		private object Mod(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327102) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327144) + cell.GetAddress());

			object dividend = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			object divisor = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (divisor == null)
				return bcm.ErrorValue.DivideByZero;

			if (dividend == null)
				return 0.0;

			dividend = App.Formulas3.FormulaHelpers.ConvertToDouble(dividend, Context.GetSettings().Is1904DateSystem());
			divisor = App.Formulas3.FormulaHelpers.ConvertToDouble(divisor, Context.GetSettings().Is1904DateSystem());

			// ConvertToDouble can return something other than a double, such as an error. That
			// value is returned unchanged, dividend first.
			if (!(dividend is double))
				return dividend;
			if (!(divisor is double))
				return divisor;

			double number = (double)dividend;
			double modulus = (double)divisor;
			// double.Epsilon is the smallest positive double, so this holds only for a zero
			// divisor, positive or negative.
			if (System.Math.Abs(modulus) < double.Epsilon)
				return bcm.ErrorValue.DivideByZero;

			if (System.Math.Abs(number) < double.Epsilon)
				return 0.0;

			// C#'s % keeps the dividend's sign. Adding the divisor when the signs differ moves the
			// result to the divisor's sign: -7 mod 3 gives -1, then 2, and 7 mod -3 gives 1, then
			// -2.
			double remainder = number % modulus;
			if (remainder != 0.0 && System.Math.Sign(number) != System.Math.Sign(modulus))
				remainder += modulus;
			return remainder;
		}

		/// <summary>
		/// Rounds the first argument to the nearest multiple of the second. Zero in either argument
		/// gives 0, and arguments of opposite sign give #NUM!.
		/// </summary>
		private object MRound(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327150) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327192) + cell.GetAddress());

			object numberValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			numberValue = App.Formulas3.FormulaHelpers.ConvertToDouble(numberValue, Context.GetSettings().Is1904DateSystem());
			if (numberValue is bcm.ErrorValue)
				return numberValue;

			object multipleValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
			if (multipleValue is bcm.ErrorValue)
				return multipleValue;

			// These casts assume ConvertToDouble returned a double for anything that is not an
			// ErrorValue.
			double number = (double)numberValue;
			double multiple = (double)multipleValue;
			if (number == 0.0 || multiple == 0.0)
				return 0.0;

			if (number * multiple < 0.0)
				return bcm.ErrorValue.Number;

			// Halves round away from zero in the quotient because the signs agree here. For 7 and
			// 2, 3.5 + 0.5 floors to 4, giving 8. For -7 and -2 the quotient is also 3.5, giving
			// -8.
			double count = System.Math.Floor(number / multiple + 0.5);
			return multiple * (double)count;
		}

		/// <summary>
		/// A new LookupEvaluator is built on every call and shares this evaluator and its Context.
		/// </summary>
		private object EvaluateArray(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			global::Lookup.LookupEvaluator evaluator = new global::Lookup.LookupEvaluator(this, Context);
			return evaluator.Evaluate(node, cell);
		}

		/// <summary>
		/// Length of the argument's text, measured in characters or, when countBytes is set, by
		/// TextFormulas.ByteLength. A null argument has length 0. An array argument gives a jagged
		/// array of lengths with the same shape.
		/// </summary>
		private object Len(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 1)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327198) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327240) + cell.GetAddress());

			object value = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (value == null)
				return 0.0;

			if (value is bcm.ErrorValue)
				return value;

			if (value is System.Array)
			{
				System.Array rows = (System.Array)value;
				object[][] lengths = new object[rows.Length][];

				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					System.Array row = (System.Array)rows.GetValue(rowIndex);
					// A null source row leaves a null row in the result rather than a row of
					// zeros.
					if (row == null)
						continue;

					lengths[rowIndex] = new object[row.Length];
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						object item = row.GetValue(columnIndex);
						if (item == null)
							lengths[rowIndex][columnIndex] = 0.0;
						else if (countBytes)
							lengths[rowIndex][columnIndex] = (double)TextFunctions2.TextFormulas.ByteLength(item.ToString());
						else
							lengths[rowIndex][columnIndex] = (double)item.ToString().Length;
					}
				}

				return lengths;
			}

			// A date is measured as its serial number text, not as a formatted date.
			if (value is System.DateTime)
				value = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, Context.GetSettings().Is1904DateSystem());

			// Other values are measured through ToString, so the number 12.5 has length 4.
			string text = value.ToString();
			if (countBytes)
				return (double)TextFunctions2.TextFormulas.ByteLength(text);

			return (double)text.Length;
		}

		/// <summary>
		/// Leading part of a text. With one argument it gives the first character. With two
		/// arguments the second is a count, truncated toward zero by the int cast, so 2.9 takes 2
		/// characters.
		/// </summary>
		private object Left(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || (node.GetChildren().Count != 1 && node.GetChildren().Count != 2))
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327282) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327324) + cell.GetAddress());

			int argumentCount = node.GetChildren().Count;
			if (argumentCount == 1)
			{
				object value = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
				value = App.Formulas3.FormulaHelpers.ToScalarText(value);
				if (value is bcm.ErrorValue)
					return value;

				string single = value.ToString();
				// Byte mode hands the whole string to LeftChar and skips the length checks below.
				if (countBytes)
					return TextFunctions2.TextFormulas.LeftChar(single);
				if (single.Length > 0)
					return single.Substring(0, 1);

				return "";
			}

			object textValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			textValue = App.Formulas3.FormulaHelpers.ToScalarText(textValue);
			if (textValue is bcm.ErrorValue)
				return textValue;

			object countValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			countValue = App.Formulas3.FormulaHelpers.ConvertToDouble(countValue, Context.GetSettings().Is1904DateSystem());
			if (countValue is bcm.ErrorValue)
				return countValue;

			string text = textValue.ToString();
			int count = (int)Conversions2.ValueConverter.ToDouble(countValue);
			// Byte mode returns before the negative check, so LeftBytes receives negative counts
			// as well.
			if (countBytes)
				return TextFunctions2.TextFormulas.LeftBytes(text, count);
			if (count < 0)
				return bcm.ErrorValue.Value;
			// A count past the end returns the whole text: LEFT("abc", 5) gives "abc".
			if (count >= text.Length)
				return text;

			return text.Substring(0, count);
		}

		/// <summary>
		/// Mirrors Left for the trailing part of the text. RIGHT("abcdef", 2) takes Substring(4,
		/// 2), which is "ef".
		/// </summary>
		private object Right(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || (node.GetChildren().Count != 1 && node.GetChildren().Count != 2))
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327378) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327420) + cell.GetAddress());

			int argumentCount = node.GetChildren().Count;
			if (argumentCount == 1)
			{
				object value = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
				value = App.Formulas3.FormulaHelpers.ToScalarText(value);
				if (value is bcm.ErrorValue)
					return value;

				string single = value.ToString();
				if (countBytes)
					return TextFunctions2.TextFormulas.RightChar(single);
				if (single.Length > 0)
					return single.Substring(single.Length - 1, 1);

				return "";
			}

			object textValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			textValue = App.Formulas3.FormulaHelpers.ToScalarText(textValue);
			if (textValue is bcm.ErrorValue)
				return textValue;

			// The cast relies on ToScalarText yielding a string whenever it does not yield an
			// ErrorValue.
			string text = (string)textValue;
			object countValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			countValue = App.Formulas3.FormulaHelpers.ConvertToDouble(countValue, Context.GetSettings().Is1904DateSystem());
			if (countValue is bcm.ErrorValue)
				return countValue;

			int count = (int)Conversions2.ValueConverter.ToDouble(countValue);
			if (countBytes)
				return TextFunctions2.TextFormulas.RightBytes(text, count);
			if (count < 0)
				return bcm.ErrorValue.Value;
			if (count >= text.Length)
				return text;

			return text.Substring(text.Length - count, count);
		}

		/// <summary>
		/// Middle part of a text, from a one-based start for a given length. All three operands are
		/// evaluated before any check, and a null start or length gives #VALUE before a null text
		/// gives "".
		/// </summary>
		private object Mid(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 3)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327478) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327520) + cell.GetAddress());

			object textValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			object startValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			object lengthValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
			if (startValue == null || lengthValue == null)
				return bcm.ErrorValue.Value;

			if (textValue == null)
				return "";

			if (textValue is bcm.ErrorValue)
				return textValue;

			string text;
			// Booleans are turned into fixed strings here instead of through ToString.
			if (System.Type.GetTypeCode(textValue.GetType()) == System.TypeCode.Boolean)
			{
				if ((bool)textValue)
					text = Config2.FeatureFlags.atbh(327426);
				else
					text = Config2.FeatureFlags.atbh(327438);
			}
			else if (textValue is System.Array)
			{
				// An array is accepted only as a single cell. More than one row, or more than one
				// item in the first row, gives #VALUE.
				System.Array values = (System.Array)textValue;
				if (values.Length > 1)
					return bcm.ErrorValue.Value;
				values = (System.Array)values.GetValue(0);
				if (values.Length > 1)
					return bcm.ErrorValue.Value;
				textValue = values.GetValue(0);
				if (textValue == null)
					return "";

				if (textValue is bool)
				{
					if ((bool)textValue)
						text = Config2.FeatureFlags.atbh(327452);
					else
						text = Config2.FeatureFlags.atbh(327464);
				}
				else
					text = textValue.ToString();
			}
			else
				text = textValue.ToString();

			startValue = App.Formulas3.FormulaHelpers.ConvertToDouble(startValue, Context.GetSettings().Is1904DateSystem());
			if (!(startValue is double))
				return startValue;

			// Start becomes zero-based, so MID(t, 1, n) reads from index 0. A start of 0 or less
			// becomes negative and gives #VALUE.
			int start = (int)Conversions2.ValueConverter.ToDouble(startValue) - 1;
			if (start < 0)
				return bcm.ErrorValue.Value;

			lengthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(lengthValue, Context.GetSettings().Is1904DateSystem());
			if (!(lengthValue is double))
				return lengthValue;

			int length = (int)Conversions2.ValueConverter.ToDouble(lengthValue);
			if (countBytes)
				return TextFunctions2.TextFormulas.MidBytes(text, start + 1, length);
			if (length < 0)
				return bcm.ErrorValue.Value;
			if (start >= text.Length)
				return "";
			// When the span fits it is cut exactly: MID("abcdef", 3, 2) gives "cd". Otherwise the
			// rest is taken: MID("abcdef", 5, 10) gives "ef".
			if (length + start <= text.Length && length <= text.Length)
				return text.Substring(start, length);
			return text.Substring(start);
		}

		/// <summary>
		/// Case-sensitive position, counted from 1, of the first argument inside the second. A null
		/// or empty search text gives 1. A null, empty or multi-cell text to search gives #VALUE.
		/// </summary>
		private object Find(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327526) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327568) + cell.GetAddress());

			object findValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (findValue == null)
				return 1;
			if (findValue is bcm.ErrorValue)
				return findValue;

			string findText = findValue.ToString();
			if (findText == "")
				return 1;

			object withinValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (withinValue == null)
				return bcm.ErrorValue.Value;

			// A single-cell array is unwrapped to its item before the error and empty checks
			// below.
			if (withinValue is System.Array)
			{
				System.Array values = (System.Array)withinValue;
				if (values.Length > 1)
					return bcm.ErrorValue.Value;

				values = (System.Array)values.GetValue(0);
				if (values.Length > 1)
					return bcm.ErrorValue.Value;

				withinValue = values.GetValue(0);
				if (withinValue == null)
					return bcm.ErrorValue.Value;
			}
			if (withinValue is bcm.ErrorValue)
				return withinValue;

			string withinText = withinValue.ToString();
			if (withinText == "")
				return bcm.ErrorValue.Value;

			if (node.GetChildren().Count == 2)
			{
				if (countBytes)
					return App.Formulas3.FormulaHelpers.ConvertToDouble(TextFunctions2.TextFormulas.FindExact(findText, withinText), false);

				// IndexOf is zero-based, so FIND("c", "abc") finds index 2 and returns 3.
				int position = withinText.IndexOf(findText);
				if (position == -1)
					return bcm.ErrorValue.Value;

				position++;
				return (double)position;
			}

			object startValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
			if (startValue == null)
				return bcm.ErrorValue.Value;

			// The start is used below as a zero-based index, and byte mode receives it plus one.
			int start = App.Formulas3.FormulaHelpers.ToIntegerIndex(Context, startValue, true);
			if (start < 0)
				return bcm.ErrorValue.Value;

			if (countBytes)
				return TextFunctions2.TextFormulas.FindExactFrom(findText, withinText, start + 1);
			// A start at or past the end of the text gives #VALUE instead of an empty search.
			if (start >= withinText.Length)
				return bcm.ErrorValue.Value;

			int index = withinText.IndexOf(findText, start);
			if (index == -1)
				return bcm.ErrorValue.Value;

			index++;
			return (double)index;
		}

		/// <summary>
		/// Case-insensitive search, done by upper-casing both texts. Unlike Find, an empty search
		/// text is passed on to the matching helpers instead of returning 1. An error in the text
		/// to search is also returned before any array is unwrapped.
		/// </summary>
		private object Search(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327574) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327616) + cell.GetAddress());

			object findValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (findValue == null)
				return 1;
			if (findValue is bcm.ErrorValue)
				return findValue;

			string findText = findValue.ToString().ToUpper();
			object withinValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (withinValue == null)
				return bcm.ErrorValue.Value;

			if (withinValue is bcm.ErrorValue)
				return withinValue;

			if (withinValue is System.Array)
			{
				System.Array values = (System.Array)withinValue;
				if (values.Length > 1)
					return bcm.ErrorValue.Value;

				values = (System.Array)values.GetValue(0);
				if (values.Length > 1)
					return bcm.ErrorValue.Value;

				withinValue = values.GetValue(0);
				if (withinValue == null)
					return bcm.ErrorValue.Value;
			}

			string withinText = withinValue.ToString().ToUpper();
			if (withinText == "")
				return bcm.ErrorValue.Value;

			// The start stays the raw evaluated operand, or null when it was omitted. The helpers
			// below interpret it.
			object start = null;
			if (node.GetChildren().Count > 2)
			{
				start = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
				if (start == null)
					return bcm.ErrorValue.Value;
			}

			// A jagged-array search value is handed to LookupOverArray, which receives the
			// original value rather than the upper-cased text.
			if (findValue is object[][])
				return TextFunctions2.TextFormulas.LookupOverArray((object[][])findValue, withinText, start, countBytes, Context.GetSettings());

			return TextFunctions2.TextFormulas.MatchPosition(findText, withinText, start, countBytes, Context.GetSettings());
		}

		/// <summary>
		/// Replaces count characters from a one-based start with new text; all four arguments are
		/// required. Start and count go through ToIntegerIndex with different flags, and either one
		/// being negative gives #VALUE.
		/// </summary>
		private object Replace2(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool countBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 4)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327622) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327664) + cell.GetAddress());

			object oldValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			oldValue = App.Formulas3.FormulaHelpers.ToScalarText(oldValue);
			if (oldValue is bcm.ErrorValue)
				return oldValue;

			string oldText = (string)oldValue;
			object startValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (startValue == null)
				return bcm.ErrorValue.Value;

			int start = App.Formulas3.FormulaHelpers.ToIntegerIndex(Context, startValue, true);
			if (start < 0)
				return bcm.ErrorValue.Value;

			object countValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
			if (countValue == null)
				return bcm.ErrorValue.Value;

			int count = App.Formulas3.FormulaHelpers.ToIntegerIndex(Context, countValue, false);
			if (count < 0)
				return bcm.ErrorValue.Value;

			object newValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell);
			newValue = App.Formulas3.FormulaHelpers.ToScalarText(newValue);
			if (newValue is bcm.ErrorValue)
				return newValue;

			string newText = (string)newValue;
			// Byte mode receives the start as one-based again.
			if (countBytes)
				return TextFunctions2.TextFormulas.ReplaceBytes(oldText, start + 1, count, newText);
			if (oldText == "")
				return newText;
			// A start past the end appends the new text, so REPLACE("ab", 5, 1, "X") gives "abX".
			if (start >= oldText.Length)
				return oldText + newText;
			// REPLACE("abcdef", 2, 3, "X") keeps "a", inserts "X" and resumes at index 4, giving
			// "aXef".
			if (start + count <= oldText.Length)
				return oldText.Substring(0, start) + newText + oldText.Substring(start + count);

			// When the removed span runs past the end, the tail is dropped: REPLACE("abc", 2, 5,
			// "X") gives "aX".
			return oldText.Substring(0, start) + newText;
		}

		/// <summary>
		/// Does not check the argument count and reads child 0 unconditionally. A null first
		/// operand returns null even if a second one exists. Otherwise a non-null second operand's
		/// text replaces the first's, and a null or missing second keeps the first.
		/// </summary>
		private object FirstNonEmpty(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			object value = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (value == null)
				return null;

			value = App.Formulas3.FormulaHelpers.ToScalarText(value);
			if (value is bcm.ErrorValue)
				return value;

			string result = (string)value;
			if (node.GetChildren().Count > 1)
			{
				value = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
				if (value != null)
				{
					value = App.Formulas3.FormulaHelpers.ToScalarText(value);
					if (value is bcm.ErrorValue)
						return value;

					result = (string)value;
				}
			}
			return result;
		}

		/// <summary>
		/// With two arguments the work is passed to LookupArray. With three arguments the lookup
		/// vector is scanned from its end for the first item whose comparison with the lookup value
		/// is not negative. The matching position is then read from the result vector.
		/// </summary>
		private object Lookup(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327670) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327712) + cell.GetAddress());

			object lookupValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			object lookupVector = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (node.GetChildren().Count == 2)
				return bzq.ConditionalFunctions.LookupArray(lookupValue, lookupVector, Context.GetSettings().Is1904DateSystem());

			object resultVector = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);
			if (lookupValue == null)
				return bcm.ErrorValue.NotAvailable;

			if (resultVector is ask.RangeReference)
			{
				ask.RangeReference range = (ask.RangeReference)resultVector;
				// A result range for which hyi differs from hyj and hyk also differs from hyl is
				// refused with #N/A.
				if (range.ahkk.hyi != range.ahkk.hyj && range.ahkk.hyk != range.ahkk.hyl)
					return bcm.ErrorValue.NotAvailable;
			}
			if (lookupValue is System.Array)
				return bcm.ErrorValue.Value;
			if (!(lookupVector is System.Array))
				return bcm.ErrorValue.NotAvailable;

			System.Array rows = (System.Array)lookupVector;
			// A single-row vector is scanned from the right. Null items are skipped, while error
			// items are compared.
			if (rows.Length == 1)
			{
				System.Array row = (System.Array)rows.GetValue(0);
				for (int column = row.Length - 1; column >= 0; column--)
				{
					object item = row.GetValue(column);
					if (item == null)
						continue;

					object comparison = Criteria2.CriteriaEvaluator.CompareObjects(lookupValue, item, Context.GetSettings().Is1904DateSystem(), true);
					if (comparison is bcm.ErrorValue)
						return comparison;

					// The cast relies on CompareObjects returning a double whenever it does not
					// return an error.
					if (!((double)comparison < 0.0))
					{
						// The column found is used as a row offset when the result range's hyi
						// differs from hyj, and as a column offset otherwise.
						if (resultVector is ask.RangeReference && ((ask.RangeReference)resultVector).ahkk.hyi != ((ask.RangeReference)resultVector).ahkk.hyj)
							return IndexInto(resultVector, column, 0);
						return IndexInto(resultVector, 0, column);
					}
				}
				return bcm.ErrorValue.NotAvailable;
			}

			// The scan runs from the last row back, and the result is taken from the same position
			// of the result vector, whichever way it runs.
			for (int rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--)
			{
				System.Array row = (System.Array)rows.GetValue(rowIndex);
				object item = row.GetValue(0);
				if (item != null && !(item is bcm.ErrorValue))
				{
					object comparison = Criteria2.CriteriaEvaluator.CompareObjects(lookupValue, item, Context.GetSettings().Is1904DateSystem(), true);
					if (comparison is bcm.ErrorValue)
						return comparison;

					if (!((double)comparison < 0.0))
					{
						// A row match maps to a column offset when the result range's hyk differs
						// from hyl.
						if (resultVector is ask.RangeReference && ((ask.RangeReference)resultVector).ahkk.hyk != ((ask.RangeReference)resultVector).ahkk.hyl)
							return IndexInto(resultVector, 0, rowIndex);
						return IndexInto(resultVector, rowIndex, 0);
					}
				}
			}
			return bcm.ErrorValue.NotAvailable;
		}

		/// <summary>
		/// Reads one value at a zero-based row and column offset. Arrays are indexed directly, and
		/// out-of-range positions give null. Range references are resolved to a cell and evaluated.
		/// A plain value answers only at (0, 0).
		/// </summary>
		private object IndexInto(object source, int row, int column)
		{
			if (source == null)
				return source;

			if (source is System.Array)
			{
				System.Array rows = (System.Array)source;
				if (row >= rows.Length)
					return null;

				object item = rows.GetValue(row);
				if (item is System.Array)
				{
					System.Array cells = (System.Array)item;
					if (column >= cells.Length)
						return null;

					return cells.GetValue(column);
				}
				// A row that is not itself an array acts as a single column, so only column 0
				// exists.
				if (column != 0)
					return null;

				return item;
			}
			if (source is ask.RangeReference)
			{
				ask.RangeReference range = (ask.RangeReference)source;
				// The offsets are added to hyi and hyk. The cell is resolved in the sheet that
				// ahki names, then evaluated through EvaluateCell.
				int targetRow = range.ahkk.hyi + row;
				int targetColumn = range.ahkk.hyk + column;
				Evaluation2.Cell target = Context.Worksheets().GetSheet(range.ahki).GetActiveSheet().ResolveCell(targetRow, targetColumn, false);
				return EvaluateCell(target);
			}
			if (row == 0 && column == 0)
				return source;

			return null;
		}

		/// <summary>
		/// IF with two or three arguments. A scalar condition evaluates only the chosen branch. An
		/// array condition evaluates both branches and picks element by element.
		/// </summary>
		private object IfArray(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			if (node.GetChildren() == null || (node.GetChildren().Count != 2 && node.GetChildren().Count != 3))
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgumentCount, Config2.FeatureFlags.atbh(327718) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327760) + cell.GetAddress());

			object condition = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (condition is bcm.ErrorValue)
				return condition;

			// When this node is special, every true element in array mode becomes ZeroDouble
			// instead of the true branch's value.
			bool trueIsSpecial = ((App.Charting.Expressions.FormulaNode)node.GetChildren()[1]).IsSpecial();
			if (condition is object[][])
			{
				object trueValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
				object falseValue = null;
				if (node.GetChildren().Count == 3)
					falseValue = EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);

				object[] values = new object[3];
				values[0] = condition;
				values[1] = trueValue;
				values[2] = falseValue;
				// The condition and both branches are broadcast to one shape, so a scalar branch
				// applies to every element.
				object[] broadcast = Arrays.ArrayHelpers.BroadcastArrays(values);
				object[][] conditions = (object[][])broadcast[0];
				object[][] trueValues = (object[][])broadcast[1];
				object[][] falseValues = (object[][])broadcast[2];
				object[][] result = new object[conditions.Length][];

				for (int rowIndex = 0; rowIndex < conditions.Length; rowIndex++)
				{
					// A null condition row leaves a null row in the result.
					if (conditions[rowIndex] == null)
						continue;

					object[] row = conditions[rowIndex];
					result[rowIndex] = new object[row.Length];
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						object test = App.Formulas3.FormulaHelpers.ToBooleanValue(row[columnIndex], Context.GetSettings().Is1904DateSystem());
						// The first element that does not convert to a boolean becomes the result
						// of the whole call.
						if (!(test is bool))
							return test;

						if ((bool)test)
						{
							if (trueIsSpecial)
								result[rowIndex][columnIndex] = DateSystem.DateConstants.ZeroDouble;
							else if (trueValues != null && trueValues[rowIndex] != null)
								result[rowIndex][columnIndex] = trueValues[rowIndex][columnIndex];
						}
						else if (node.GetChildren().Count == 2)
							result[rowIndex][columnIndex] = false;
						else if (falseValues != null && falseValues[rowIndex] != null)
							result[rowIndex][columnIndex] = falseValues[rowIndex][columnIndex];
					}
				}

				return result;
			}

			object outcome = App.Formulas3.FormulaHelpers.ToBooleanValue(condition, Context.GetSettings().Is1904DateSystem());
			if (!(outcome is bool))
				return outcome;
			// The branch is evaluated only after the condition decides, so the other branch's
			// errors are never seen.
			if ((bool)outcome)
				return EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
			if (node.GetChildren().Count != 2)
				return EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell);

			return false;
		}
	}
}
