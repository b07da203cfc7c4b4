/*
 * Evaluates a group of built-in spreadsheet functions from a parsed formula node. Each method
 * first evaluates the node's children with EvaluateOperand or EvaluateNumber and returns the first
 * error value it meets. It then turns the arguments into doubles or strings and dispatches on the
 * node's name to helpers in the math, finance and statistics libraries. Date arguments arrive as
 * serial numbers and become DateTime values under the context's 1904 date-system setting. An
 * unrecognised or null name gives null. The single-argument methods throw a FormulaException
 * naming the sheet and cell when the argument count is wrong.
 */
namespace Formulas3 {
	internal partial class FormulaEvaluator {
		/// <summary>
		/// Reads every child as a double, then picks the finance routine by name. An empty argument
		/// becomes 0, except for two names: for one, an empty fifth argument becomes 1000, and for
		/// the other an empty fourth argument does. An error from an operand or from number
		/// conversion is returned at once, so later children are not evaluated.
		/// </summary>
		private  object EvaluateFinancialFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			double[] values = default(double[]);
			int i = default(int);

			// The array has exactly one slot per child. The dispatch below uses values.Length to
			// tell whether an optional trailing argument was given at all, as opposed to given but
			// empty.
			values = new double[node.GetChildren().Count];
			for (i = 0; i <= node.GetChildren().Count - 1; i ++) {
				object value = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[i], cell);
				// An empty operand is not an error here. It takes a default instead of stopping
				// the evaluation.
				if (value == null) {
					values[i] = 0;
					string argumentFunctionName = node.GetName();
					if (argumentFunctionName != null) {
						// Position-specific defaults. For this name a null fifth argument (index
						// 4) gives 1000 rather than 0, and an empty argument at any other position
						// still gives 0.
						if (argumentFunctionName == Config2.FeatureFlags.atbh(330672)) {
							if (i == 4) {
								values[i] = 1000;
							}
						}
						else if (argumentFunctionName == Config2.FeatureFlags.atbh(330690)) {
							if (i == 3) {
								values[i] = 1000;
							}
						}
					}
				}
				else {
					if (value is bcm.ErrorValue) {
						return value;
					}
					// Text and other non-error values go through ConvertToNumber, and a value that
					// cannot be converted comes back as an ErrorValue rather than throwing.
					object number = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, value, false);
					if (number is bcm.ErrorValue) {
						return number;
					}
					// The cast relies on ConvertToNumber returning a boxed double whenever the
					// result is not an error.
					values[i] = (double) number;
				}
			}

			// The name is read only after all arguments are evaluated, so argument errors win over
			// an unknown name.
			string name = node.GetName();
			if (name == null) {
				return null;
			}
			if (name == Config2.FeatureFlags.atbh(330710)) {
				// Indexes 0 to 2 are date serials, 3 and 4 plain numbers, and 5 is truncated to
				// int. The seventh argument is optional and defaults to 0. At least six arguments
				// are expected.
				return Finance.FinancialFunctions2.OddFirstCouponPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int) values[5], (int) ((values.Length > 6) ? values[6] : 0));
			}
			if (name == Config2.FeatureFlags.atbh(330728)) {
				// Two date serials and a number. The fourth argument defaults to 1000 only when it
				// is absent entirely. The fifth is optional, truncated and defaults to 0.
				return Finance.FinancialFunctions2.DiscountedPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], ((values.Length > 3) ? values[3] : 1000), ((values.Length > 4) ? (int) values[4] : 0));
			}

			return null;
		}

		/// <summary>
		/// Collects text from the first count children into one flat list and hands it to
		/// MultiplyComplex or SumComplex by name. Empty operands are skipped rather than counted.
		/// If count exceeds the number of children, the bounds check simply ignores the missing
		/// positions. An error operand is returned before any math is done.
		/// </summary>
		private  object EvaluateStringListFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int count) {
			System.Collections.ArrayList items = default(System.Collections.ArrayList);
			int i = default(int);
			object value = default(object);

			items = new System.Collections.ArrayList();
			for (i = 0; i <= count - 1; i ++) {
				// This guard lets count be larger than the child list without indexing past it.
				// Children beyond count are never read.
				if (i < node.GetChildren().Count) {
					value = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[i], cell);
					if (value == null) {
						continue;
					}
					if (value is bcm.ErrorValue) {
						return value;
					}
					// AppendFlattenedStrings adds the operand's text to the list, so one argument
					// may contribute one entry or several.
					App.Formulas3.FormulaHelpers.AppendFlattenedStrings(items, value);
				}
			}

			// The list is copied into a string array because the complex-math helpers take
			// string[].
			string[] texts = new string[items.Count];
			for (int j = 0; j <= texts.Length - 1; j ++) {
				// The cast assumes every entry added by AppendFlattenedStrings is a string.
				texts[j] = (string) items[j];
			}
			string name = node.GetName();
			if (name == null) {
				return null;
			}
			if (name == Config2.FeatureFlags.atbh(330748)) {
				return App.Maths.MathFunctions.MultiplyComplex(texts);
			}
			if (name == Config2.FeatureFlags.atbh(330770)) {
				return App.Maths.MathFunctions.SumComplex(texts);
			}
			return null;
		}

		/// <summary>
		/// Returns the first argument unchanged when it is text or an error. Anything else (empty,
		/// number, boolean, date) gives the empty string. For example, 5 gives "", not "5". Only
		/// the first child is read, and at least one child must exist.
		/// </summary>
		private  object EvaluateFirstArgumentText(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);

			if (value != null) {
				if (value is bcm.ErrorValue) {
					return value;
				}
				if (value is string) {
					return value;
				}
			}

			return "";
		}

		/// <summary>
		/// Converts the first count children to text, with empty becoming "", and returns the first
		/// error met. It then dispatches by name to a complex-number or hex-conversion helper.
		/// count must not exceed the child count, since every index below count is read. Some
		/// branches read the second child again as a number.
		/// </summary>
		private  object EvaluateTextFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int count) {
			string[] texts = default(string[]);
			int i = default(int);
			object value = default(object);

			texts = new string[count];
			for (i = 0; i <= count - 1; i ++) {
				value = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[i], cell);
				if (value == null) {
					texts[i] = "";
				}
				else {
					if (value is bcm.ErrorValue) {
						return value;
					}
					// Convert.ToString formats numbers with the current culture, so a double's
					// text depends on the thread's culture settings.
					texts[i] = System.Convert.ToString(value);
				}
			}

			string name = node.GetName();
			if (name == null) {
				return null;
			}
			if (name == Config2.FeatureFlags.atbh(330784)) {
				// With a second argument the padded form is used. The place count comes from
				// evaluating the second child again, this time as a number.
				if (node.GetChildren().Count > 1) {
					object places = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);

					// An empty place count counts as 0. A conversion error is returned unchanged.
					if (places != null) {
						places = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, places, false);
						if (places is bcm.ErrorValue) {
							return places;
						}
					}
					else {
						places = 0d;
					}

					// The place count is truncated toward zero by the int cast, so 8.9 gives 8
					// places.
					return App.Maths.MathFunctions.HexToBinaryPadded(texts[0], (int) Conversions2.ValueConverter.ToDouble(places));
				}
				else {
					// With only one argument, the unpadded conversion is used.
					return App.Maths.MathFunctions.HexToBinary(texts[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(330802)) {
				return App.Maths.MathFunctions.HexToDecimal(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330820)) {
				// Same pattern as the hex-to-binary branch: the second child is re-evaluated as a
				// place count, empty gives 0, and an error returns.
				if (node.GetChildren().Count > 1) {
					object places = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);

					if (places != null) {
						places = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, places, false);
						if (places is bcm.ErrorValue) {
							return places;
						}
					}
					else {
						places = 0d;
					}

					// The place count is truncated, so 3.7 becomes 3.
					return App.Maths.MathFunctions.HexToOctalPadded(texts[0], (int) Conversions2.ValueConverter.ToDouble(places));
				}
				else {
					return App.Maths.MathFunctions.HexToOctal(texts[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(330838)) {
				return App.Maths.MathFunctions.NegateComplex(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330852)) {
				return App.Maths.MathFunctions.GetImaginary(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330874)) {
				return App.Maths.MathFunctions.Conjugate(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330898)) {
				return App.Maths.MathFunctions.Exponential(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330924)) {
				return App.Maths.MathFunctions.Tangent(texts[0]);
			}
			// One of the two-argument branches. It reads texts[1], so count must be at least 2
			// here.
			if (name == Config2.FeatureFlags.atbh(330938)) {
				return App.Maths.MathFunctions.DivideComplex(texts[0], texts[1]);
			}
			if (name == Config2.FeatureFlags.atbh(330952)) {
				return App.Maths.MathFunctions.Reciprocal(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330966)) {
				return App.Maths.MathFunctions.Ln(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330978)) {
				return App.Maths.MathFunctions.Log10(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(330996)) {
				return App.Maths.MathFunctions.Log2(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331012)) {
				// The exponent is the second child evaluated as a number, separately from its text
				// form in texts[1]. An empty exponent becomes 0.
				object power = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
				if (power != null) {
					power = App.Formulas3.FormulaHelpers.ConvertToNumber(Context, power, false);
					if (power is bcm.ErrorValue) {
						return power;
					}
				}
				else {
					power = 0d;
				}

				// The double cast relies on ConvertToNumber giving a boxed double when it is not
				// an error. The 0d default keeps the empty case a double as well.
				return App.Maths.MathFunctions.PowerComplex(texts[0], (double) power);
			}
			if (name == Config2.FeatureFlags.atbh(331030)) {
				return App.Maths.MathFunctions.GetReal(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331046)) {
				return App.Maths.MathFunctions.Cosine(texts[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331060)) {
				return App.Maths.MathFunctions.Sine(texts[0]);
			}
			// Two-argument branch like the division above; it needs count of at least 2.
			if (name == Config2.FeatureFlags.atbh(331076)) {
				return App.Maths.MathFunctions.SubtractComplex(texts[0], texts[1]);
			}

			return null;
		}

		/// <summary>
		/// Evaluates every child with EvaluateNumber into a double array and returns the first
		/// error. It then dispatches by name across conversion, special-function, statistics and
		/// finance helpers. Optional trailing arguments are detected by values.Length and default
		/// to 0 when absent. Casts to int or long truncate toward zero, so 2.9 becomes 2 and -2.9
		/// becomes -2.
		/// </summary>
		private  object EvaluateMathFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			double[] values = default(double[]);
			int i = default(int);
			object value = default(object);

			values = new double[node.GetChildren().Count];
			for (i = 0; i <= node.GetChildren().Count - 1; i ++) {
				value = EvaluateNumber((App.Charting.Expressions.FormulaNode) node.GetChildren()[i], cell);
				if (value is bcm.ErrorValue) {
					return value;
				}
				// The cast assumes EvaluateNumber yields a boxed double whenever the value is not
				// an ErrorValue.
				values[i] = (double) value;
			}

			string name = null;
			name = node.GetName();
			if (name == null) {
				return null;
			}
			if (name == Config2.FeatureFlags.atbh(331090)) {
				// Index 0 is a number and indexes 1 and 2 are date serials, converted with the
				// workbook's 1904 setting. Indexes 3 to 5 are numbers, and the seventh argument is
				// optional with a default of 0.
				return Finance.FinancialFunctions2.AccumulatedDepreciation(values[0], App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values[5], (values.Length > 6) ? (int) values[6] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331112)) {
				return Finance.FinancialFunctions2.DepreciationAmount(values[0], App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], values[5], (values.Length > 6) ? (int) values[6] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331132)) {
				// The second argument is truncated to int, so an order of 2.9 is passed as 2. The
				// same holds for the next three Bessel branches.
				return App.Maths.MathFunctions.ModifiedBesselI(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331150)) {
				return App.Maths.MathFunctions.BesselJ(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331168)) {
				return App.Maths.MathFunctions.ModifiedBesselK(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331186)) {
				return App.Maths.MathFunctions.BesselY(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331204)) {
				// The number is truncated to long before conversion, so 101.7 is passed as 101.
				return App.Maths.MathFunctions.BinaryToDecimal((long) values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331222)) {
				// A second argument selects the padded conversion, with its value truncated to
				// int. This one-or-two-argument pattern repeats for the following base
				// conversions.
				if (values.Length > 1) {
					return App.Maths.MathFunctions.BinaryToHexPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.BinaryToHex((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331240)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.BinaryToOctalPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.BinaryToOctal((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331258)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.DecimalToBinaryPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.DecimalToBinary((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331276)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.DecimalToHexPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.DecimalToHex((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331294)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.DecimalToOctalPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.DecimalToOctal((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331312)) {
				// Both arguments are passed as untruncated doubles, and any rounding is left to
				// Combination.
				return Calc.Math.MathFunctions.Combination(values[0], values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331328)) {
				// The third argument is truncated to int. The first two are passed through as
				// doubles.
				return Statistics.Distributions.DistributionFunctions.ConfidenceInterval(values[0], values[1], (int) values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(331352)) {
				// Two date serials, then the third argument truncated to int. The fourth is
				// optional and defaults to 0. The next five coupon branches share this argument
				// layout.
				return Finance.FinancialFunctions2.AccruedDays(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331374)) {
				return Finance.FinancialFunctions2.CouponPeriodLength(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331394)) {
				return Finance.FinancialFunctions2.DaysToNextCoupon(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331418)) {
				return Finance.FinancialFunctions2.NextCouponDateChecked(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331436)) {
				return Finance.FinancialFunctions2.CouponPeriodsElapsed(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331454)) {
				return Finance.FinancialFunctions2.LastCouponDateChecked(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), (int) values[2], (values.Length > 3) ? (int) values[3] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331472)) {
				// The first two values must be above 0 and the third strictly above 0. Writing the
				// third test as !(> 0) also rejects NaN. The fourth and fifth must both be at
				// least 1, with the fourth not past the fifth. Any failure gives #NUM!. For
				// example, fourth 3 and fifth 2 gives #NUM!.
				if (!(values[0] <= 0 || values[1] <= 0 || !(values[2] > 0))) {
					if (values[3] >= 1 && values[4] >= 1) {
						if (values[3] <= values[4]) {
							// Six arguments are expected here. The sixth is passed as a double.
							return (object) Finance.FinancialFunctions2.CumulativeInterestBetween(values[0], values[1], values[2], values[3], values[4], values[5]);
						}
					}
					return bcm.ErrorValue.Num;
				}
				return bcm.ErrorValue.Num;
			}
			if (name == Config2.FeatureFlags.atbh(331490)) {
				return (object) Finance.FinancialFunctions2.CumulativePrincipalBetween(values[0], values[1], values[2], values[3], values[4], values[5]);
			}
			if (name == Config2.FeatureFlags.atbh(331510)) {
				// The first argument is truncated to int. The other two stay doubles.
				return Statistics.Distributions.DistributionFunctions.BinomialQuantile((int) values[0], values[1], values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(331532)) {
				// Radians to degrees: π gives 180.
				return (object) (values[0] * 180 / System.Math.PI);
			}
			if (name == Config2.FeatureFlags.atbh(331550)) {
				if (values.Length > 1) {
					// Two arguments compare the values to each other. One argument tests the
					// single value against zero through IsZero.
					return App.Maths.MathFunctions.AreEqual(values[0], values[1]);
				}
				else {
					return App.Maths.MathFunctions.IsZero(values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331564)) {
				// Two date serials, two numbers and an optional fifth argument defaulting to 0.
				return Finance.FinancialFunctions2.SecurityDiscountRate(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (values.Length > 4) ? (int) values[4] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331576)) {
				return Finance.FinancialFunctions2.FractionToDecimal(values[0], values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331596)) {
				return Finance.FinancialFunctions2.DecimalToFraction(values[0], values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331616)) {
				// Two date serials and two numbers. The fifth argument is truncated to int, and
				// the sixth is optional with a default of 0. The modified-duration branch below
				// has the same layout.
				return Finance.FinancialFunctions2.MacaulayDuration(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int) values[4], (values.Length > 5) ? (int) values[5] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331636)) {
				return (object) Calc.Math.MathFunctions.RoundUpToEven(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331648)) {
				// The second argument is truncated to int before the rate conversion.
				return Finance.FinancialFunctions2.NominalToEffectiveRate(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331664)) {
				// Two arguments give ErfInterval over the range between them. One argument gives
				// ErfNonNegative of the value.
				if (values.Length > 1) {
					return App.Maths.MathFunctions.ErfInterval(values[0], values[1]);
				}
				else {
					return App.Maths.MathFunctions.ErfNonNegative(values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331674)) {
				return App.Maths.MathFunctions.ErfComplement(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331686)) {
				// A negative argument gives #NUM!. Otherwise the value is truncated, so 5.7 is
				// passed to Factorial as 5.
				if (values[0] < 0) {
					return bcm.ErrorValue.Num;
				}
				return (object) Calc.Math.MathFunctions.Factorial((int) values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331698)) {
				// Same guard and truncation as the factorial above, applied to DoubleFactorial.
				if (values[0] < 0) {
					return bcm.ErrorValue.Num;
				}
				return (object) Calc.Math.MathFunctions.DoubleFactorial((int) values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331722)) {
				return Statistics.Distributions.DistributionFunctions.FisherZ(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331738)) {
				return Statistics.Distributions.DistributionFunctions.FisherZInverse(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331760)) {
				return Statistics.Distributions.DistributionFunctions.LogGamma(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(331778)) {
				// Two arguments compare the first against the second. One argument checks only
				// that the value is not negative.
				if (values.Length > 1) {
					return App.Maths.MathFunctions.IsGreaterOrEqual(values[0], values[1]);
				}
				else {
					return App.Maths.MathFunctions.IsNonNegative(values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331794)) {
				return Statistics.Distributions.DistributionFunctions.HypergeometricPmf(values[0], values[1], values[2], values[3]);
			}
			if (name == Config2.FeatureFlags.atbh(331820)) {
				return Finance.FinancialFunctions2.PremiumOverYear(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (values.Length > 4) ? (int) values[4] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331838)) {
				return (object) Finance.FinancialFunctions2.PrincipalPaid(values[0], values[1], values[2], values[3]);
			}
			if (name == Config2.FeatureFlags.atbh(331852)) {
				// A negative number gives #NUM!, as does a negative second argument when one is
				// given. With one argument the base is 10. For example, (8, 2) gives 3 and (1000)
				// gives 3.
				if (!(values[0] < 0)) {
					if (values.Length < 2 || values[1] >= 0) {
						if (values.Length >= 2) {
							return (object) System.Math.Log(values[0], values[1]);
						}
						return (object) System.Math.Log(values[0], 10);
					}
				}
				return bcm.ErrorValue.Num;
			}
			if (name == Config2.FeatureFlags.atbh(331862)) {
				return Statistics.Distributions.DistributionFunctions.LogNormalQuantile(values[0], values[1], values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(331878)) {
				return Statistics.Distributions.DistributionFunctions.LogNormalCdf(values[0], values[1], values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(331904)) {
				return Finance.FinancialFunctions2.ModifiedDuration(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int) values[4], (values.Length > 5) ? (int) values[5] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(331926)) {
				return Statistics.Distributions.DistributionFunctions.NegativeBinomialPmf(values[0], values[1], values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(331954)) {
				return Finance.FinancialFunctions2.EffectiveToNominalRate(values[0], (int) values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(331972)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.OctalToBinaryPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.OctalToBinary((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(331990)) {
				return App.Maths.MathFunctions.OctalToDecimal((long) values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(332008)) {
				if (values.Length > 1) {
					return App.Maths.MathFunctions.OctalToHexPadded((long) values[0], (int) values[1]);
				}
				else {
					return App.Maths.MathFunctions.OctalToHex((long) values[0]);
				}
			}
			if (name == Config2.FeatureFlags.atbh(332026)) {
				return (object) Calc.Math.MathFunctions.RoundUpToOdd(values[0]);
			}
			if (name == Config2.FeatureFlags.atbh(332036)) {
				// Four date serials, two numbers, then two arguments truncated to int. The ninth
				// argument is optional and defaults to 0. The next branch has the same layout.
				return Finance.FinancialFunctions2.MultiPeriodBondYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[3], Context.GetSettings().Is1904DateSystem()), values[4], values[5], (int) values[6], (int) values[7], (values.Length > 8) ? (int) values[8] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332058)) {
				return Finance.FinancialFunctions2.IterativeYieldSolve(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[3], Context.GetSettings().Is1904DateSystem()), values[4], values[5], (int) values[6], (int) values[7], (values.Length > 8) ? (int) values[8] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332080)) {
				// Three date serials, two numbers, two ints at indexes 5 and 6, and an optional
				// eighth argument defaulting to 0. The exclusive variant below matches it.
				return Finance.FinancialFunctions2.OddPeriodPriceInclusive(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int) values[5], (int) values[6], (values.Length > 7) ? (int) values[7] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332102)) {
				return Finance.FinancialFunctions2.OddPeriodPriceExclusive(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (int) values[5], (int) values[6], (values.Length > 7) ? (int) values[7] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332124)) {
				return Statistics.Distributions.DistributionFunctions.Permutations(values[0], values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(332140)) {
				// Two date serials, two numbers, two ints and an optional seventh argument
				// defaulting to 0.
				return Finance.FinancialFunctions2.BondPriceFromYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (int) values[4], (int) values[5], (values.Length > 6) ? (int) values[6] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332154)) {
				return Finance.FinancialFunctions2.BillDiscountValue(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (values.Length > 4) ? (int) values[4] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332176)) {
				// Three date serials, two numbers and an optional sixth argument defaulting to 0.
				// The yield branch at the end has the same layout.
				return Finance.FinancialFunctions2.AccruedDiscountPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (values.Length > 5) ? (int) values[5] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332196)) {
				// A zero divisor gives #DIV/0!. Otherwise the int cast truncates the quotient
				// toward zero: 7/2 gives 3 and -7/2 gives -3.
				if (values[1] == 0) {
					return bcm.ErrorValue.DivideByZero;
				}
				return (object) (int) (values[0] / values[1]);
			}
			if (name == Config2.FeatureFlags.atbh(332216)) {
				// Degrees to radians: 180 gives π.
				return (object) (values[0] * System.Math.PI / 180);
			}
			if (name == Config2.FeatureFlags.atbh(332234)) {
				// Uses one shared System.Random. Because Random is not thread-safe, the draw is
				// made under a lock on it. A lower bound above the upper bound gives #NUM!.
				System.Random random = sharedRandomGenerator;
				if (values[0] > values[1]) {
					return bcm.ErrorValue.Num;
				}
				lock (random) {
					// Both bounds are truncated, and Next excludes its upper bound, so the +1
					// makes the upper bound reachable. For example, (1, 6) returns a whole number
					// from 1 to 6 as a double.
					return (object) (double) random.Next((int) values[0], (int) values[1] + 1);
				}
			}
			if (name == Config2.FeatureFlags.atbh(332260)) {
				return Finance.FinancialFunctions2.RedemptionValue(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (values.Length > 4) ? (int) values[4] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332280)) {
				// The number is truncated. Only 0 to 3999 inclusive is accepted; anything else
				// gives #VALUE!. The form argument is optional, defaults to 0 and is also
				// truncated.
				int number = (int) values[0];
				int form = 0;
				if (values.Length > 1) {
					form = (int) values[1];
				}
				if (number >= 0 && number <= 3999) {
					return Calc.Math.MathFunctions.ToRoman(number, form);
				}
				else {
					return bcm.ErrorValue.Value;
				}
			}
			if (name == Config2.FeatureFlags.atbh(332294)) {
				if (values[0] < 0) {
					return bcm.ErrorValue.Value;
				}
				// Returns the square root of x·π, so 1 gives about 1.7725. A negative argument
				// gives #VALUE!.
				return (object) System.Math.Sqrt(values[0] * System.Math.PI);
			}
			if (name == Config2.FeatureFlags.atbh(332310)) {
				return Statistics.Distributions.DistributionFunctions.ZScore(values[0], values[1], values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(332336)) {
				return Finance.FinancialFunctions2.BillEquivalentYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(332354)) {
				return Finance.FinancialFunctions2.BillPriceFromDiscountRate(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(332378)) {
				return Finance.FinancialFunctions2.BillYieldFromPrice(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2]);
			}
			if (name == Config2.FeatureFlags.atbh(332402)) {
				// The fourth argument is passed as a flag, true for any nonzero value.
				return Statistics.Distributions.DistributionFunctions.WeibullDistribution(values[0], values[1], values[2], (values[3] != 0));
			}
			if (name == Config2.FeatureFlags.atbh(332420)) {
				// Two date serials, three numbers, an int at index 5 and an optional seventh
				// argument defaulting to 0.
				return Finance.FinancialFunctions2.CouponAdjustedYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], values[4], (int) values[5], (values.Length > 6) ? (int) values[6] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332434)) {
				return Finance.FinancialFunctions2.YieldSpreadPerYear(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), values[2], values[3], (values.Length > 4) ? (int) values[4] : 0);
			}
			if (name == Config2.FeatureFlags.atbh(332456)) {
				return Finance.FinancialFunctions2.DiscountedYield(App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[0], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[1], Context.GetSettings().Is1904DateSystem()), App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(values[2], Context.GetSettings().Is1904DateSystem()), values[3], values[4], (values.Length > 5) ? (int) values[5] : 0);
			}

			return null;
		}

		/// <summary>
		/// Needs exactly one argument, otherwise it throws with the sheet name and cell address.
		/// The argument goes through ConvertToDouble with the 1904 setting, and anything that is
		/// not a double, such as an error, is returned unchanged. The next four methods follow this
		/// pattern.
		/// </summary>
		private  object EvaluateTangent(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = default(object);
			if (node.GetChildren().Count != 1) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(332476) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(332518) + cell.GetAddress());
			}

			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
			value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) return System.Math.Tan((double) value);
			return value;
		}

		private  object EvaluateHyperbolicTangent(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = default(object);
			if (node.GetChildren().Count != 1) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(332524) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(332566) + cell.GetAddress());
			}

			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
			value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) return System.Math.Tanh((double) value);
			return value;
		}

		private  object EvaluateInverseSinh(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) 
		{
			if (node.GetChildren().Count != 1) 
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(332572) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(332614) + cell.GetAddress());
			}

			App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
			object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) 
			{
				double x = (double) value;
				// Inverse hyperbolic sine computed as ln(x + √(x² + 1)). For example, 0 gives 0.
				// Every real x is accepted.
				return System.Math.Log(x + System.Math.Sqrt(x * x + 1));
			}

			return value;
		}

		private  object EvaluateInverseCosh(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = default(object);
			App.Charting.Expressions.FormulaNode argument;
			if (node.GetChildren().Count != 1) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(332620) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(332662) + cell.GetAddress());
			}

			argument = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
			value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) {
				double x = (double) value;
				// Values below 1 give #NUM!. At x = 1 the formula ln(x + √(x² − 1)) gives 0.
				if (x < 1) return bcm.ErrorValue.Num;
				return System.Math.Log(x + System.Math.Sqrt(x * x - 1));
			}

			return value;
		}

		private  object EvaluateInverseTanh(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = default(object);
			App.Charting.Expressions.FormulaNode argument;
			if (node.GetChildren().Count != 1) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(332668) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(332710) + cell.GetAddress());
			}

			argument = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
			value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand(argument, cell), Context.GetSettings().Is1904DateSystem());
			if (value is double) {
				double x = (double) value;
				// Only the open interval (-1, 1) is accepted. The negated comparison also sends
				// NaN to #NUM!. The result is ½·ln((1 + x)/(1 − x)); for example 0.5 gives ½·ln 3,
				// about 0.5493.
				if (x <= -1 || !(x < 1)) return bcm.ErrorValue.Num;
				return System.Math.Log((1 + x) / (1 - x)) / 2;
			}

			return value;
		}

		/// <summary>
		/// Only the first argument is read. An empty value counts as 0 and arrays go to
		/// ArrayHelpers.AbsoluteValues. Dates become their serial number and booleans 1 or 0; text
		/// and any other type give #VALUE!.
		/// </summary>
		private  object EvaluateAbs(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
			if (value == null) return 0.0;
			if (value is bcm.ErrorValue) return value;
			if (value is System.Array) return Arrays.ArrayHelpers.AbsoluteValues(Context, value);
			// Integer type codes and strings match no case and fall through to #VALUE!.
			switch (System.Type.GetTypeCode(value.GetType())) {
				case System.TypeCode.DateTime:
					return System.Math.Abs(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime) value, Context.GetSettings().Is1904DateSystem()));
				case System.TypeCode.Double:
					return System.Math.Abs((double) value);
				case System.TypeCode.Boolean:
					return (bool) value ? 1.0 : 0.0;
			}
			return bcm.ErrorValue.Value;
		}

		/// <summary>
		/// Row and column are 1-based and truncated, and anything below 1 gives #VALUE!. The
		/// optional mode makes the column (2, 6), the row (3, 7) or both (4, 8) relative; an
		/// omitted mode counts as 1, both absolute. A fifth argument names the sheet.
		/// </summary>
		private  object EvaluateAddress(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object rowValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
			if (rowValue is bcm.ErrorValue) return rowValue;
			// The row is truncated before the range check, so 0.5 becomes 0 and gives #VALUE!.
			int row = (int) Conversions2.ValueConverter.ToDouble(rowValue);
			if (row < 1) return bcm.ErrorValue.Value;
			object columnValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
			if (columnValue is bcm.ErrorValue) return columnValue;
			int column = (int) Conversions2.ValueConverter.ToDouble(columnValue);
			if (column < 1) return bcm.ErrorValue.Value;
			// Both indexes become 0-based here because FormatCellAddress takes 0-based row and
			// column.
			row--;
			column--;
			bool rowAbsolute = true;
			bool columnAbsolute = true;
			if (node.GetChildren().Count > 2) {
				App.Charting.Expressions.FormulaNode modeNode = (App.Charting.Expressions.FormulaNode) node.GetChildren()[2];
				object mode = EvaluateOperand(modeNode, cell);
				// A missing argument (token 22) means mode 1.
				if (mode == null && modeNode.GetData() != null && modeNode.GetData()[0] == 22)
					mode = 1.0;
				else
					mode = App.Formulas3.FormulaHelpers.ConvertToDouble(mode, Context.GetSettings().Is1904DateSystem());
				// An error in the mode argument is returned before any address is built.
				if (mode is bcm.ErrorValue) return mode;
				// If the mode is still null after conversion, both parts stay absolute.
				if (mode != null) {
					switch ((int) Conversions2.ValueConverter.ToDouble(mode)) {
						case 1:
						case 5:
							break;
						case 2:
						case 6:
							columnAbsolute = false;
							break;
						case 3:
						case 7:
							rowAbsolute = false;
							break;
						case 4:
						case 8:
							rowAbsolute = columnAbsolute = false;
							break;
						default:
							return bcm.ErrorValue.Value;
					}
				}
			}
			if (node.GetChildren().Count > 3)
				EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[3], cell);
			string sheetName = null;
			if (node.GetChildren().Count > 4) {
				object sheetValue = EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[4], cell);
				if (sheetValue != null) {
					// The sheet argument is reduced to one text value, and an error is returned at
					// once.
					sheetValue = App.Formulas3.FormulaHelpers.ToScalarText(sheetValue);
					if (sheetValue is bcm.ErrorValue) return sheetValue;
					sheetName = (string) sheetValue;
					// A sheet name with special reference characters is wrapped between two fixed
					// strings so the reference stays parseable.
					if (sheetName != null && App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(sheetName))
						sheetName = Config2.FeatureFlags.atbh(348766) + sheetName + Config2.FeatureFlags.atbh(348772);
				}
			}
			string address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, column);
			if (rowAbsolute) {
				// The row marker goes before the first digit of the formatted address.
				for (int index = 0; index < address.Length; index++) {
					if (address[index] >= '0' && address[index] <= '9') {
						address = address.Insert(index, Config2.FeatureFlags.atbh(348778));
						break;
					}
				}
			}
			// The column marker goes at the very front. It is inserted after the row marker, so
			// the row's digit scan above sees only the formatted address.
			if (columnAbsolute)
				address = address.Insert(0, Config2.FeatureFlags.atbh(348784));
			// The sheet name, wrapped or not, is joined to the address with a fixed separator
			// string.
			if (sheetName != null)
				address = sheetName + Config2.FeatureFlags.atbh(348790) + address;
			return address;
		}

		private  object EvaluateAtan(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			// The two numbers select the message pieces used if the argument count is wrong. A
			// non-double result, such as an error, passes through unchanged.
			object value = EvaluateSingleNumber(node, cell, 348430, 348472);
			if (value is double) return System.Math.Atan((double) value);
			return value;
		}

		/// <summary>
		/// Arguments come as (x, y), while Math.Atan2 takes (y, x). Both zero gives #DIV/0!, and an
		/// error in x is returned before y is evaluated.
		/// </summary>
		private  object EvaluateAtan2(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			if (node.GetChildren() == null || node.GetChildren().Count != 2) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(348478) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(348520) + cell.GetAddress());
			}
			object x = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
			if (!(x is double)) return x;
			object y = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
			if (!(y is double)) return y;
			// Both coordinates zero has no defined angle, hence #DIV/0!. For example, x = 1 and y
			// = 1 gives π/4.
			if ((double) x == 0 && (double) y == 0) return bcm.ErrorValue.DivideByZero;
			return System.Math.Atan2((double) y, (double) x);
		}

		private  object EvaluateSqrt(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateSingleNumber(node, cell, 348526, 348568);
			if (!(value is double)) return value;
			// Negative input gives #NUM!, so 4 gives 2 but -4 does not.
			if ((double) value < 0) return bcm.ErrorValue.Number;
			return System.Math.Sqrt((double) value);
		}

		/// <summary>
		/// e^x overflows to infinity from about x = 709.79, which gives #NUM!.
		/// </summary>
		private  object EvaluateExp(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateSingleNumber(node, cell, 348574, 348616);
			if (!(value is double)) return value;
			double result = System.Math.Exp((double) value);
			if (double.IsInfinity(result)) return bcm.ErrorValue.Number;
			return result;
		}

		private  object EvaluateLn(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateSingleNumber(node, cell, 348622, 348664);
			if (!(value is double)) return value;
			// Zero and negative values give #NUM!, since the natural logarithm is undefined there.
			if ((double) value <= 0) return bcm.ErrorValue.Number;
			return System.Math.Log((double) value);
		}

		private  object EvaluateLog10(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateSingleNumber(node, cell, 348670, 348712);
			if (!(value is double)) return value;
			// Same domain rule as Ln. For example, 1000 gives 3 and 0 gives #NUM!.
			if ((double) value <= 0) return bcm.ErrorValue.Number;
			return System.Math.Log10((double) value);
		}

		/// <summary>
		/// -1, 0 or 1. NaN fails both comparisons and gives 0.
		/// </summary>
		private  object EvaluateSign(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell) {
			object value = EvaluateSingleNumber(node, cell, 348718, 348760);
			if (!(value is double)) return value;
			double number = (double) value;
			if (number < 0) return -1.0;
			if (number > 0) return 1.0;
			return 0.0;
		}

		/// <summary>
		/// The one argument of a numeric function, converted to a double; a value that does not
		/// convert, such as an error, is returned as it is. Another argument count throws with the
		/// two message pieces given.
		/// </summary>
		private  object EvaluateSingleNumber(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int messageId, int addressId) {
			if (node.GetChildren() == null || node.GetChildren().Count != 1) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(messageId) + ((object) cell.GetSheet().Sheet().Name()) + Config2.FeatureFlags.atbh(addressId) + cell.GetAddress());
			}
			// The 1904 setting decides how a date operand becomes its serial number before the
			// caller applies its function.
			return App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateOperand((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
		}
	}
}
