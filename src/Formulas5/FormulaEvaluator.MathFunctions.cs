/*
 * Evaluates built-in formula function calls for a cell: each method evaluates the node's child
 * arguments with EvaluateNode or EvaluateNumber, converts them to numbers or strings, then picks
 * the function by comparing node.GetName() with strings fetched from
 * Config2.FeatureFlags.GetString, and passes the values to math, finance or statistics helpers. An
 * ErrorValue from an argument or a conversion is returned at once, before any function runs. Date
 * arguments arrive as serial numbers and go through SpreadsheetUtils.DoubleToDate with the
 * context's 1904 setting. The text and numeric dispatchers build name-to-index dictionaries in
 * LookupCache2 on their first call and reuse them after that; a name that matches nothing yields
 * null.
 */
namespace Formulas5 {
	internal partial class FormulaEvaluator {
		/// <summary>
		/// Evaluates every child into a double and then matches the node name against two
		/// bond-pricing helpers, returning null for any other name. The argument count is not
		/// checked here: the first branch reads values[0] through values[5], so it needs at least
		/// six children, and the second branch needs at least three.
		/// </summary>
		private object EvaluateGeometryCall(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			double[] values = new double[node.GetChildren().Count];
			for (int index = 0; index < node.GetChildren().Count; index++) {
				object value = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell);
				// A null (empty) argument becomes 0 and skips number conversion. The exceptions
				// are index 4 under one looked-up name and index 3 under another, which default to
				// 1000. For example, an empty fifth argument under the first name stores 1000,
				// while an empty fourth argument under that same name stores 0.
				if (value == null) {
					values[index] = 0d;
					string defaultName = node.GetName();
					if (defaultName == Config2.FeatureFlags.GetString(346366)) {
						if (index == 4) values[index] = 1000d;
					}
					else if (defaultName == Config2.FeatureFlags.GetString(346384) && index == 3) {
						values[index] = 1000d;
					}
					continue;
				}
				// Errors stop evaluation before later arguments are looked at, so the first
				// failing argument decides which error is returned.
				if (value is bcm.ErrorValue) return value;
				// ConvertToNumber can hand back an ErrorValue, which is returned as is. Any other
				// result is unboxed with a (double) cast, so it has to be a boxed double.
				object number = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, value, false);
				if (number is bcm.ErrorValue) return number;
				values[index] = (double)number;
			}
			string name = node.GetName();
			if (name == Config2.FeatureFlags.GetString(346404)) {
				// The first three values are date serials. values[5] is truncated to an int, so
				// 2.9 becomes 2. A seventh argument is optional and defaults to 0 when it is
				// absent.
				return Finance.FinancialFunctions2.OddFirstCouponPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int)values[5], (int)(values.Length > 6 ? values[6] : 0d));
			}
			if (name == Config2.FeatureFlags.GetString(346422)) {
				// The fourth argument defaults to 1000 and the fifth to 0 when the call leaves
				// them out.
				return Finance.FinancialFunctions2.DiscountedPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values.Length > 3 ? values[3] : 1000d, values.Length > 4 ? (int)values[4] : 0);
			}
			// Reached when the name matched neither branch; the caller receives null rather than
			// an error value.
			return null;
		}
		/// <summary>
		/// Gathers string arguments from at most the first count children, ignoring any children
		/// beyond that, and passes the whole list to one of two complex-number helpers chosen by
		/// name.
		/// </summary>
		private object EvaluateTextListCall(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int count) {
			System.Collections.ArrayList texts = new System.Collections.ArrayList();
			for (int index = 0; index < count && index < node.GetChildren().Count; index++) {
				object value = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell);
				// Null arguments are skipped and add nothing to the list. Other values are
				// flattened by AppendFlattenedStrings, so an argument that holds several items can
				// add several strings.
				if (value == null) continue;
				if (value is bcm.ErrorValue) return value;
				App.Formulas3.FormulaHelpers.AppendFlattenedStrings(texts, value);
			}
			// The copy into a string array casts each collected item with (string), so every
			// flattened entry must already be a string or the cast throws InvalidCastException.
			string[] arguments = new string[texts.Count];
			int position;
			for (position = 0; position < arguments.Length; position++) arguments[position] = (string)texts[position];
			string name = node.GetName();
			// Both helpers receive the full list, whatever its length, including an empty array
			// when every argument was null.
			if (name == Config2.FeatureFlags.GetString(346442)) return App.Maths.MathFunctions.MultiplyComplex(arguments);
			if (name == Config2.FeatureFlags.GetString(346464)) return App.Maths.MathFunctions.SumComplex(arguments);
			// Null means the name matched neither helper.
			return null;
		}
		/// <summary>
		/// Returns the first child's value when it is a string or an ErrorValue. Anything else,
		/// including null and numbers, becomes an empty string. For example, 5 yields "" and "abc"
		/// yields "abc". Only child 0 is read, so the node must have at least one child.
		/// </summary>
		private object EvaluateTextOrEmpty(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
			if (value != null) {
				if (value is bcm.ErrorValue) return value;
				if (value is string) return value;
			}
			return "";
		}
		/// <summary>
		/// Converts children 0 through count-1 to strings, then dispatches on the node name through
		/// a lazily built table of 18 functions. The child count is not compared with count before
		/// indexing, so callers must pass a count no larger than the node's child count.
		/// </summary>
		private object EvaluateTextCall(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int count) {
			string[] texts = new string[count];
			for (int index = 0; index < count; index++) {
				object value = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell);
				if (value == null) {
					// An empty argument becomes "", so the helpers below receive a string and
					// never null.
					texts[index] = "";
				}
				else {
					if (value is bcm.ErrorValue) return value;
					// Non-string values are turned into text with ToString; for example, a boxed
					// 12 becomes "12".
					texts[index] = value.ToString();
				}
			}
			string name;
			// A null name falls through to the final return null.
			if ((object)(name = node.GetName()) != null) {
				// The table is stored in LookupCache2 and shared by later calls, so it is built
				// only while the stored reference is null. Dictionary.Add throws ArgumentException
				// if two looked-up strings are equal.
				if (LookupCache2.LookupCache2.TextFunctionIndex == null) {
					System.Collections.Generic.Dictionary<string, int> indexByName = new System.Collections.Generic.Dictionary<string, int>(18);
					indexByName.Add(Config2.FeatureFlags.GetString(346478), 0);
					indexByName.Add(Config2.FeatureFlags.GetString(346496), 1);
					indexByName.Add(Config2.FeatureFlags.GetString(346514), 2);
					indexByName.Add(Config2.FeatureFlags.GetString(346532), 3);
					indexByName.Add(Config2.FeatureFlags.GetString(346546), 4);
					indexByName.Add(Config2.FeatureFlags.GetString(346568), 5);
					indexByName.Add(Config2.FeatureFlags.GetString(346592), 6);
					indexByName.Add(Config2.FeatureFlags.GetString(346618), 7);
					indexByName.Add(Config2.FeatureFlags.GetString(346632), 8);
					indexByName.Add(Config2.FeatureFlags.GetString(346646), 9);
					indexByName.Add(Config2.FeatureFlags.GetString(346660), 10);
					indexByName.Add(Config2.FeatureFlags.GetString(346672), 11);
					indexByName.Add(Config2.FeatureFlags.GetString(346690), 12);
					indexByName.Add(Config2.FeatureFlags.GetString(346706), 13);
					indexByName.Add(Config2.FeatureFlags.GetString(346724), 14);
					indexByName.Add(Config2.FeatureFlags.GetString(346740), 15);
					indexByName.Add(Config2.FeatureFlags.GetString(346754), 16);
					indexByName.Add(Config2.FeatureFlags.GetString(346770), 17);
					LookupCache2.LookupCache2.TextFunctionIndex = indexByName;
				}
				int functionIndex;
				// A name missing from the table produces no case, and control reaches the trailing
				// return null.
				if (LookupCache2.LookupCache2.TextFunctionIndex.TryGetValue(name, out functionIndex)) switch (functionIndex) {
				case 0:
					// A second child is evaluated again here as a number, separately from its text
					// copy in texts. A null value becomes 0 places, and the double is truncated to
					// an int, so 3.7 becomes 3. Without a second child, the unpadded conversion is
					// used.
					if (node.GetChildren().Count > 1) {
						object places = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
						if (places != null) {
							places = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, places, false);
							if (places is bcm.ErrorValue) return places;
						}
						else {
							places = 0d;
						}
						// An ErrorValue from ConvertToNumber was already returned, so places holds
						// a number by this point.
						return App.Maths.MathFunctions.HexToBinaryPadded(texts[0], (int)Conversions2.ValueConverter.ToDouble(places));
					}
					return App.Maths.MathFunctions.HexToBinary(texts[0]);
				case 1:
					return App.Maths.MathFunctions.HexToDecimal(texts[0]);
				case 2:
					// Follows the same optional-places pattern as case 0, but calls the padded and
					// unpadded octal helpers.
					if (node.GetChildren().Count > 1) {
						object places = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
						if (places != null) {
							places = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, places, false);
							if (places is bcm.ErrorValue) return places;
						}
						else {
							places = 0d;
						}
						return App.Maths.MathFunctions.HexToOctalPadded(texts[0], (int)Conversions2.ValueConverter.ToDouble(places));
					}
					return App.Maths.MathFunctions.HexToOctal(texts[0]);
				case 3:
					return App.Maths.MathFunctions.NegateComplex(texts[0]);
				case 4:
					return App.Maths.MathFunctions.GetImaginary(texts[0]);
				case 5:
					return App.Maths.MathFunctions.Conjugate(texts[0]);
				case 6:
					return App.Maths.MathFunctions.Exponential(texts[0]);
				case 7:
					return App.Maths.MathFunctions.Tangent(texts[0]);
				case 8:
					// Two-operand helpers read texts[1], so for this case count must be at least
					// 2.
					return App.Maths.MathFunctions.DivideComplex(texts[0], texts[1]);
				case 9:
					return App.Maths.MathFunctions.Reciprocal(texts[0]);
				case 10:
					return App.Maths.MathFunctions.Ln(texts[0]);
				case 11:
					return App.Maths.MathFunctions.Log10(texts[0]);
				case 12:
					return App.Maths.MathFunctions.Log2(texts[0]);
				case 13:
					// The second child is read without checking that it exists. A null value
					// becomes an exponent of 0, and a non-error conversion result is unboxed as a
					// double.
					object power = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);
					if (power != null) {
						power = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, power, false);
						if (power is bcm.ErrorValue) return power;
					}
					else {
						power = 0d;
					}
					return App.Maths.MathFunctions.PowerComplex(texts[0], (double)power);
				case 14:
					return App.Maths.MathFunctions.GetReal(texts[0]);
				case 15:
					return App.Maths.MathFunctions.Cosine(texts[0]);
				case 16:
					return App.Maths.MathFunctions.Sine(texts[0]);
				case 17:
					// Like case 8, this case reads texts[1] and needs count of at least 2.
					return App.Maths.MathFunctions.SubtractComplex(texts[0], texts[1]);
				}
			}
			return null;
		}
		/// <summary>
		/// Evaluates every child with EvaluateNumber into a double array and dispatches on the name
		/// through a lazily built table of 76 functions. Any ErrorValue from an argument is
		/// returned before dispatch. Arity is not checked, so each case indexes only the positions
		/// it needs; too few children makes the array index throw.
		/// </summary>
		private object EvaluateNumericCall(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			double[] values = new double[node.GetChildren().Count];
			for (int index = 0; index < node.GetChildren().Count; index++) {
				object value = EvaluateNumber((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell);
				if (value is bcm.ErrorValue) return value;
				// A non-error result from EvaluateNumber is unboxed as a double.
				values[index] = (double)value;
			}
			string name;
			if ((object)(name = node.GetName()) == null) return null;
			// The table is built once and kept in LookupCache2 for every later call. Its key order
			// sets the case numbers below, so adding or reordering an entry means renumbering the
			// matching cases.
			if (LookupCache2.LookupCache2.NumericFunctionIndex == null) {
				System.Collections.Generic.Dictionary<string, int> indexByName = new System.Collections.Generic.Dictionary<string, int>(76);
				indexByName.Add(Config2.FeatureFlags.GetString(346784), 0);
				indexByName.Add(Config2.FeatureFlags.GetString(346806), 1);
				indexByName.Add(Config2.FeatureFlags.GetString(346826), 2);
				indexByName.Add(Config2.FeatureFlags.GetString(346844), 3);
				indexByName.Add(Config2.FeatureFlags.GetString(346862), 4);
				indexByName.Add(Config2.FeatureFlags.GetString(346880), 5);
				indexByName.Add(Config2.FeatureFlags.GetString(346898), 6);
				indexByName.Add(Config2.FeatureFlags.GetString(346916), 7);
				indexByName.Add(Config2.FeatureFlags.GetString(346934), 8);
				indexByName.Add(Config2.FeatureFlags.GetString(346952), 9);
				indexByName.Add(Config2.FeatureFlags.GetString(346970), 10);
				indexByName.Add(Config2.FeatureFlags.GetString(346988), 11);
				indexByName.Add(Config2.FeatureFlags.GetString(347006), 12);
				indexByName.Add(Config2.FeatureFlags.GetString(347022), 13);
				indexByName.Add(Config2.FeatureFlags.GetString(347046), 14);
				indexByName.Add(Config2.FeatureFlags.GetString(347068), 15);
				indexByName.Add(Config2.FeatureFlags.GetString(347088), 16);
				indexByName.Add(Config2.FeatureFlags.GetString(347112), 17);
				indexByName.Add(Config2.FeatureFlags.GetString(347130), 18);
				indexByName.Add(Config2.FeatureFlags.GetString(347148), 19);
				indexByName.Add(Config2.FeatureFlags.GetString(347166), 20);
				indexByName.Add(Config2.FeatureFlags.GetString(347184), 21);
				indexByName.Add(Config2.FeatureFlags.GetString(347204), 22);
				indexByName.Add(Config2.FeatureFlags.GetString(347226), 23);
				indexByName.Add(Config2.FeatureFlags.GetString(347244), 24);
				indexByName.Add(Config2.FeatureFlags.GetString(347258), 25);
				indexByName.Add(Config2.FeatureFlags.GetString(347270), 26);
				indexByName.Add(Config2.FeatureFlags.GetString(347290), 27);
				indexByName.Add(Config2.FeatureFlags.GetString(347310), 28);
				indexByName.Add(Config2.FeatureFlags.GetString(347330), 29);
				indexByName.Add(Config2.FeatureFlags.GetString(347342), 30);
				indexByName.Add(Config2.FeatureFlags.GetString(347358), 31);
				indexByName.Add(Config2.FeatureFlags.GetString(347368), 32);
				indexByName.Add(Config2.FeatureFlags.GetString(347380), 33);
				indexByName.Add(Config2.FeatureFlags.GetString(347392), 34);
				indexByName.Add(Config2.FeatureFlags.GetString(347416), 35);
				indexByName.Add(Config2.FeatureFlags.GetString(347432), 36);
				indexByName.Add(Config2.FeatureFlags.GetString(347454), 37);
				indexByName.Add(Config2.FeatureFlags.GetString(347472), 38);
				indexByName.Add(Config2.FeatureFlags.GetString(347482), 39);
				indexByName.Add(Config2.FeatureFlags.GetString(347498), 40);
				indexByName.Add(Config2.FeatureFlags.GetString(347524), 41);
				indexByName.Add(Config2.FeatureFlags.GetString(347542), 42);
				indexByName.Add(Config2.FeatureFlags.GetString(347556), 43);
				indexByName.Add(Config2.FeatureFlags.GetString(347566), 44);
				indexByName.Add(Config2.FeatureFlags.GetString(347576), 45);
				indexByName.Add(Config2.FeatureFlags.GetString(347592), 46);
				indexByName.Add(Config2.FeatureFlags.GetString(347618), 47);
				indexByName.Add(Config2.FeatureFlags.GetString(347640), 48);
				indexByName.Add(Config2.FeatureFlags.GetString(347668), 49);
				indexByName.Add(Config2.FeatureFlags.GetString(347686), 50);
				indexByName.Add(Config2.FeatureFlags.GetString(347704), 51);
				indexByName.Add(Config2.FeatureFlags.GetString(347722), 52);
				indexByName.Add(Config2.FeatureFlags.GetString(347740), 53);
				indexByName.Add(Config2.FeatureFlags.GetString(347750), 54);
				indexByName.Add(Config2.FeatureFlags.GetString(347772), 55);
				indexByName.Add(Config2.FeatureFlags.GetString(347794), 56);
				indexByName.Add(Config2.FeatureFlags.GetString(347816), 57);
				indexByName.Add(Config2.FeatureFlags.GetString(347838), 58);
				indexByName.Add(Config2.FeatureFlags.GetString(347854), 59);
				indexByName.Add(Config2.FeatureFlags.GetString(347868), 60);
				indexByName.Add(Config2.FeatureFlags.GetString(347890), 61);
				indexByName.Add(Config2.FeatureFlags.GetString(347910), 62);
				indexByName.Add(Config2.FeatureFlags.GetString(347930), 63);
				indexByName.Add(Config2.FeatureFlags.GetString(347948), 64);
				indexByName.Add(Config2.FeatureFlags.GetString(347974), 65);
				indexByName.Add(Config2.FeatureFlags.GetString(347994), 66);
				indexByName.Add(Config2.FeatureFlags.GetString(348008), 67);
				indexByName.Add(Config2.FeatureFlags.GetString(348024), 68);
				indexByName.Add(Config2.FeatureFlags.GetString(348050), 69);
				indexByName.Add(Config2.FeatureFlags.GetString(348068), 70);
				indexByName.Add(Config2.FeatureFlags.GetString(348092), 71);
				indexByName.Add(Config2.FeatureFlags.GetString(348116), 72);
				indexByName.Add(Config2.FeatureFlags.GetString(348134), 73);
				indexByName.Add(Config2.FeatureFlags.GetString(348148), 74);
				indexByName.Add(Config2.FeatureFlags.GetString(348170), 75);
				LookupCache2.LookupCache2.NumericFunctionIndex = indexByName;
			}
			int functionIndex;
			// An unknown name returns null before the switch.
			if (!LookupCache2.LookupCache2.NumericFunctionIndex.TryGetValue(name, out functionIndex)) return null;
			// Optional trailing arguments are detected by values.Length and default to 0 when
			// missing. Casts to int or long truncate toward zero, so -2.7 becomes -2.
			switch (functionIndex) {
			case 0:
				// Cases 0 and 1 take a numeric first value, two date serials, three more numbers
				// and an optional seventh basis value.
				return Finance.FinancialFunctions2.AccumulatedDepreciation(values[0], App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
			case 1:
				return Finance.FinancialFunctions2.DepreciationAmount(values[0], App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
			case 2:
				// The order argument is truncated to an int before the Bessel helper runs, so 1.9
				// is passed as 1.
				return App.Maths.MathFunctions.ModifiedBesselI(values[0], (int)values[1]);
			case 3:
				return App.Maths.MathFunctions.BesselJ(values[0], (int)values[1]);
			case 4:
				return App.Maths.MathFunctions.ModifiedBesselK(values[0], (int)values[1]);
			case 5:
				return App.Maths.MathFunctions.BesselY(values[0], (int)values[1]);
			case 6:
				// Cases 6 through 11 and 50 through 52 truncate the input to long. For example,
				// 101.7 reaches the helper as 101.
				return App.Maths.MathFunctions.BinaryToDecimal((long)values[0]);
			case 7:
				// When a second argument is present it is passed as the pad width and the padded
				// variant is called; otherwise the unpadded one is.
				if (values.Length > 1) return App.Maths.MathFunctions.BinaryToHexPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.BinaryToHex((long)values[0]);
			case 8:
				if (values.Length > 1) return App.Maths.MathFunctions.BinaryToOctalPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.BinaryToOctal((long)values[0]);
			case 9:
				if (values.Length > 1) return App.Maths.MathFunctions.DecimalToBinaryPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.DecimalToBinary((long)values[0]);
			case 10:
				if (values.Length > 1) return App.Maths.MathFunctions.DecimalToHexPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.DecimalToHex((long)values[0]);
			case 11:
				if (values.Length > 1) return App.Maths.MathFunctions.DecimalToOctalPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.DecimalToOctal((long)values[0]);
			case 12:
				return Calc.Math.MathFunctions.Combination(values[0], values[1]);
			case 13:
				// The third value is truncated to an int before the call.
				return Statistics.Distributions.DistributionFunctions.ConfidenceInterval(values[0], values[1], (int)values[2]);
			case 14:
				// Cases 14 through 19 share one shape: two date serials, an int third value and an
				// optional fourth that defaults to 0.
				return Finance.FinancialFunctions2.AccruedDays(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 15:
				return Finance.FinancialFunctions2.CouponPeriodLength(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 16:
				return Finance.FinancialFunctions2.DaysToNextCoupon(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 17:
				return Finance.FinancialFunctions2.NextCouponDateChecked(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 18:
				return Finance.FinancialFunctions2.CouponPeriodsElapsed(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 19:
				return Finance.FinancialFunctions2.LastCouponDateChecked(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
			case 20:
				// The first three values must be positive, and the period pair must satisfy 1 ≤
				// start ≤ end; anything else gives Num. For example, start 2 with end 1 returns
				// Num, and start 1 with end 12 goes on to the helper.
				if (!(values[0] <= 0d) && !(values[1] <= 0d) && values[2] > 0d) {
					if (!(values[3] < 1d) && !(values[4] < 1d) && values[3] <= values[4]) return Finance.FinancialFunctions2.CumulativeInterestBetween(values[0], values[1], values[2], values[3], values[4], values[5]);
					return bcm.ErrorValue.Num;
				}
				return bcm.ErrorValue.Num;
			case 21:
				// Unlike case 20, this case passes its six values through without range checks.
				return Finance.FinancialFunctions2.CumulativePrincipalBetween(values[0], values[1], values[2], values[3], values[4], values[5]);
			case 22:
				return Statistics.Distributions.DistributionFunctions.BinomialQuantile((int)values[0], values[1], values[2]);
			case 23:
				// Converts radians to degrees by multiplying by 180/π, so 3.141592653589793 yields
				// 180.
				return values[0] * 180d / 3.141592653589793;
			case 24:
				// With one argument, the value is tested against zero; with two, the two values
				// are compared.
				if (values.Length <= 1) return App.Maths.MathFunctions.IsZero(values[0]);
				return App.Maths.MathFunctions.AreEqual(values[0], values[1]);
			case 25:
				return Finance.FinancialFunctions2.SecurityDiscountRate(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
			case 26:
				return Finance.FinancialFunctions2.FractionToDecimal(values[0], values[1]);
			case 27:
				return Finance.FinancialFunctions2.DecimalToFraction(values[0], values[1]);
			case 28:
				return Finance.FinancialFunctions2.MacaulayDuration(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
			case 29:
				return Calc.Math.MathFunctions.RoundUpToEven(values[0]);
			case 30:
				return Finance.FinancialFunctions2.NominalToEffectiveRate(values[0], (int)values[1]);
			case 31:
				if (values.Length > 1) return App.Maths.MathFunctions.ErfInterval(values[0], values[1]);
				// With two arguments the helper takes both bounds; with one it takes a single
				// value.
				return App.Maths.MathFunctions.ErfNonNegative(values[0]);
			case 32:
				return App.Maths.MathFunctions.ErfComplement(values[0]);
			case 33:
				// Negative input gives Num. Otherwise the value is truncated, so 5.9 is computed
				// as 5.
				if (values[0] < 0d) return bcm.ErrorValue.Num;
				return Calc.Math.MathFunctions.Factorial((int)values[0]);
			case 34:
				if (values[0] < 0d) return bcm.ErrorValue.Num;
				return Calc.Math.MathFunctions.DoubleFactorial((int)values[0]);
			case 35:
				return Statistics.Distributions.DistributionFunctions.FisherZ(values[0]);
			case 36:
				return Statistics.Distributions.DistributionFunctions.FisherZInverse(values[0]);
			case 37:
				return Statistics.Distributions.DistributionFunctions.LogGamma(values[0]);
			case 38:
				// Both values must be non-negative or the result is Num. They are truncated to
				// ints, so (12.5, 8) is computed as (12, 8).
				if (!(values[0] < 0d) && values[1] >= 0d) return Calc.Math.MathFunctions.Gcd((int)values[0], (int)values[1]);
				return bcm.ErrorValue.Num;
			case 39:
				if (values.Length > 1) return App.Maths.MathFunctions.IsGreaterOrEqual(values[0], values[1]);
				return App.Maths.MathFunctions.IsNonNegative(values[0]);
			case 40:
				return Statistics.Distributions.DistributionFunctions.HypergeometricPmf(values[0], values[1], values[2], values[3]);
			case 41:
				return Finance.FinancialFunctions2.PremiumOverYear(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
			case 42:
				return Finance.FinancialFunctions2.PrincipalPaid(values[0], values[1], values[2], values[3]);
			case 43:
				if (!(values[0] < 0d) && values[1] >= 0d) return Calc.Math.MathFunctions.LeastCommonMultiple((int)values[0], (int)values[1]);
				return bcm.ErrorValue.Num;
			case 44:
				// A negative value gives Num, and so does a negative base when a base is supplied.
				// Without a base, 10 is used: 100 yields 2, and (8, 2) yields 3.
				if (!(values[0] < 0d)) if (values.Length < 2 || values[1] >= 0d) {
					if (values.Length >= 2) return System.Math.Log(values[0], values[1]);
					return System.Math.Log(values[0], 10d);
				}
				return bcm.ErrorValue.Num;
			case 45:
				return Statistics.Distributions.DistributionFunctions.LogNormalQuantile(values[0], values[1], values[2]);
			case 46:
				return Statistics.Distributions.DistributionFunctions.LogNormalCdf(values[0], values[1], values[2]);
			case 47:
				return Finance.FinancialFunctions2.ModifiedDuration(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
			case 48:
				return Statistics.Distributions.DistributionFunctions.NegativeBinomialPmf(values[0], values[1], values[2]);
			case 49:
				return Finance.FinancialFunctions2.EffectiveToNominalRate(values[0], (int)values[1]);
			case 50:
				if (values.Length > 1) return App.Maths.MathFunctions.OctalToBinaryPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.OctalToBinary((long)values[0]);
			case 51:
				return App.Maths.MathFunctions.OctalToDecimal((long)values[0]);
			case 52:
				if (values.Length > 1) return App.Maths.MathFunctions.OctalToHexPadded((long)values[0], (int)values[1]);
				return App.Maths.MathFunctions.OctalToHex((long)values[0]);
			case 53:
				return Calc.Math.MathFunctions.RoundUpToOdd(values[0]);
			case 54:
				// Cases 54 and 55 take four date serials, two numbers, two truncated ints and an
				// optional ninth value that defaults to 0.
				return Finance.FinancialFunctions2.MultiPeriodBondYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[3], Context.GetSettings().Is1904DateSystem()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
			case 55:
				return Finance.FinancialFunctions2.IterativeYieldSolve(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[3], Context.GetSettings().Is1904DateSystem()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
			case 56:
				// Cases 56 and 57 take three date serials, two numbers, two truncated ints and an
				// optional eighth value.
				return Finance.FinancialFunctions2.OddPeriodPriceInclusive(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
			case 57:
				return Finance.FinancialFunctions2.OddPeriodPriceExclusive(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
			case 58:
				return Statistics.Distributions.DistributionFunctions.Permutations(values[0], values[1]);
			case 59:
				return Finance.FinancialFunctions2.BondPriceFromYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int)values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
			case 60:
				return Finance.FinancialFunctions2.BillDiscountValue(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
			case 61:
				return Finance.FinancialFunctions2.AccruedDiscountPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
			case 62:
				// A zero divisor returns DivideByZero. Otherwise the quotient is truncated toward
				// zero, so 7/2 yields 3 and -7/2 yields -3.
				if (values[1] == 0d) return bcm.ErrorValue.DivideByZero;
				return (int)(values[0] / values[1]);
			case 63:
				// Converts degrees to radians by multiplying by π/180, so 180 yields
				// 3.141592653589793.
				return values[0] * 3.141592653589793 / 180d;
			case 64:
				// A lower bound above the upper bound gives Num. Both bounds are truncated to
				// ints.
				if (values[0] > values[1]) return bcm.ErrorValue.Num;
				// Random is not thread-safe, so access to the shared randomSource is serialised.
				// Next excludes its upper bound, which is why 1 is added: bounds (1, 6) call
				// Next(1, 7) and return 1 through 6 as a double.
				lock (randomSource)
				{
					return (double)randomSource.Next((int)values[0], (int)values[1] + 1);
				}
			case 65:
				return Finance.FinancialFunctions2.RedemptionValue(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
			case 66:
				// The number is truncated and the form defaults to 0. Only 0 through 3999 is
				// converted; for example, 4000 returns Invalid.
				int number = (int)values[0];
				int form = 0;
				if (values.Length > 1) form = (int)values[1];
				if (number >= 0 && number <= 3999) return Calc.Math.MathFunctions.ToRoman(number, form);
				return bcm.ErrorValue.Invalid;
			case 67:
				// Negative input returns Invalid. Otherwise the result is the square root of the
				// value times π, so 1 yields about 1.7725.
				if (values[0] < 0d) return bcm.ErrorValue.Invalid;
				return System.Math.Sqrt(values[0] * 3.141592653589793);
			case 68:
				return Statistics.Distributions.DistributionFunctions.ZScore(values[0], values[1], values[2]);
			case 69:
				return Finance.FinancialFunctions2.BillEquivalentYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			case 70:
				return Finance.FinancialFunctions2.BillPriceFromDiscountRate(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			case 71:
				return Finance.FinancialFunctions2.BillYieldFromPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			case 72:
				// Any nonzero fourth value is passed as true, and 0 is passed as false.
				return Statistics.Distributions.DistributionFunctions.WeibullDistribution(values[0], values[1], values[2], values[3] != 0d);
			case 73:
				return Finance.FinancialFunctions2.CouponAdjustedYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
			case 74:
				return Finance.FinancialFunctions2.YieldSpreadPerYear(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
			case 75:
				return Finance.FinancialFunctions2.DiscountedYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
			// Every index the table can produce has a case above, so this branch runs only if the
			// table holds an index outside 0 to 75.
			default:
				return null;
			}
		}
		private object EvaluateTangent(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			// Exactly one argument is required. Any other count throws a FormulaException whose
			// message includes the sheet name and the cell address.
			if (node.GetChildren().Count != 1) throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.GetString(348190) + cell.GetSheet().GetInfo().GetName() + Config2.FeatureFlags.GetString(348232) + cell.GetAddress());
			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
			// ConvertToDouble receives the 1904 setting, so date values are converted with the
			// workbook's date system.
			object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
			// The tangent is taken in radians. Any non-double result, such as an error value, is
			// returned unchanged.
			if (value is double) return System.Math.Tan((double)value);
			return value;
		}
		/// <summary>
		/// Follows the same pattern as EvaluateTangent: one argument is enforced, converted with
		/// ConvertToDouble, and non-double results pass through unchanged.
		/// </summary>
		private object EvaluateHyperbolicTangent(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			if (node.GetChildren().Count != 1) throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.GetString(348238) + cell.GetSheet().GetInfo().GetName() + Config2.FeatureFlags.GetString(348280) + cell.GetAddress());
			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
			object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) return System.Math.Tanh((double)value);
			return value;
		}
		/// <summary>
		/// Computes the inverse hyperbolic sine as ln(x + √(x² + 1)), which is defined for every
		/// real x. For example, 0 yields 0. Arity and conversion are handled as in EvaluateTangent.
		/// </summary>
		private object EvaluateInverseSinh(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			if (node.GetChildren().Count != 1) throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.GetString(348286) + cell.GetSheet().GetInfo().GetName() + Config2.FeatureFlags.GetString(348328) + cell.GetAddress());
			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
			object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) {
				double x = (double)value;
				return System.Math.Log(x + System.Math.Sqrt(x * x + 1d));
			}
			return value;
		}
		/// <summary>
		/// Computes the inverse hyperbolic cosine as ln(x + √(x² − 1)).
		/// </summary>
		private object EvaluateInverseCosh(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			if (node.GetChildren().Count != 1) throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.GetString(348334) + cell.GetSheet().GetInfo().GetName() + Config2.FeatureFlags.GetString(348376) + cell.GetAddress());
			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
			object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (!(value is double)) return value;
			double x = (double)value;
			// Values below 1 give Num. At x = 1 the result is ln(1) = 0.
			if (x < 1d) return bcm.ErrorValue.Num;
			return System.Math.Log(x + System.Math.Sqrt(x * x - 1d));
		}
	}
}
