/*
 * Evaluates a function-call node of a formula for one cell. It turns the call's name into a
 * position in a static id table, then routes that position to the matching built-in evaluator. The
 * name-to-position dictionary is built once, on first use, so the table's order decides which case
 * each name reaches. Names that are unknown, or whose position has no case, go to the external
 * scopeFilter handler along with the collected arguments and a context list. Only that handler's
 * result is normalized before it is returned, and when the feature check at the top is true the
 * method returns null without evaluating anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Formulas5 { partial class FormulaEvaluator
{
	/// <summary>
	/// Lazily built cache that maps each name derived from functionNameIds to that entry's
	/// zero-based position. It is null until the first call that has a non-null name, and because
	/// it is static it is shared by every evaluator instance.
	/// </summary>
	private static Dictionary<string, int> functionIndexes;

	/// <summary>
	/// Shared by every evaluator instance, so the one case that draws from it takes a lock on it
	/// first; System.Random is not safe for concurrent use.
	/// </summary>
	private static readonly Random randomSource = new Random();

	/// <summary>
	/// Ordered id table: each entry is passed to Config2.FeatureFlags.atbh to get a function name,
	/// and the entry's position becomes the switch index in EvaluateFunction. Inserting, removing
	/// or reordering an entry moves every later name onto a different case, so this table and the
	/// switch must always change together.
	/// </summary>
	private static readonly int[] functionNameIds =
	{
		334926, 334936, 334954, 334974, 334992, 335002, 335014, 335028, 335050, 335070,
		335084, 335096, 335110, 335122, 335136, 335150, 335166, 335184, 335204, 335226,
		335260, 335284, 335320, 335338, 335356, 335374, 335392, 335410, 335428, 335446,
		335464, 335482, 335500, 335520, 335538, 335560, 335572, 335590, 335602, 335620,
		335636, 335654, 335670, 335684, 335696, 335712, 335722, 335740, 335752, 335768,
		335786, 335812, 335836, 335854, 335870, 335880, 335892, 335906, 335922, 335946,
		335964, 335984, 336016, 336038, 336058, 336082, 336100, 336118, 336136, 336154,
		336174, 336188, 336210, 336228, 336248, 336264, 336276, 336288, 336300, 336320,
		336336, 336354, 336366, 336378, 336392, 336414, 336432, 336444, 336454, 336472,
		336480, 336498, 336512, 336526, 336536, 336548, 336564, 336584, 336604, 336624,
		336644, 336658, 336674, 336692, 336702, 336714, 336738, 336752, 336762, 336784,
		336796, 336808, 336832, 336846, 336860, 336882, 336894, 336908, 336920, 336936,
		336958, 336972, 336986, 337006, 337014, 337038, 337060, 337080, 337098, 337108,
		337136, 337154, 337170, 337186, 337204, 337222, 337240, 337258, 337276, 337298,
		337324, 337332, 337346, 337368, 337392, 337418, 337432, 337446, 337460, 337472,
		337490, 337506, 337524, 337540, 337554, 337570, 337584, 337606, 337620, 337634,
		337654, 337664, 337686, 337704, 337716, 337726, 337740, 337756, 337774, 337792,
		337822, 337834, 337856, 337878, 337898, 337916, 337930, 337944, 337958, 337974,
		337986, 338000, 338010, 338022, 338036, 338046, 338058, 338074, 338082, 338092,
		338106, 338122, 338138, 338164, 338180, 338194, 338208, 338218, 338230, 338250,
		338268, 338290, 338300, 338312, 338322, 338334, 338354, 338366, 338380, 338390,
		338402, 338416, 338432, 338448, 338474, 338480, 338488, 338516, 338542, 338578,
		338588, 338598, 338616, 338634, 338654, 338674, 338696, 338708, 338718, 338736,
		338754, 338772, 338782, 338804, 338826, 338848, 338870, 338886, 338894, 338912,
		338938, 338962, 338978, 338986, 339004, 339018, 339032, 339054, 339074, 339086,
		339104, 339120, 339130, 339142, 339150, 339170, 339190, 339208, 339220, 339246,
		339258, 339270, 339290, 339310, 339328, 339348, 339360, 339374, 339390, 339404,
		339418, 339440, 339458, 339468, 339484, 339502, 339524, 339536, 339546, 339558,
		339570, 339580, 339594, 339608, 339620, 339636, 339662, 339676, 339694, 339724,
		339740, 339756, 339774, 339804, 339822, 339836, 339860, 339880, 339890, 339904,
		339920, 339948, 339972, 339986, 340006, 340026, 340044, 340054, 340060, 340078,
		340102, 340126, 340136, 340148, 340162, 340174, 340186, 340208, 340220, 340242,
		340254, 340274, 340288, 340300, 340314, 340328, 340342, 340354, 340370, 340386,
		340398, 340412, 340426, 340436, 340448, 340460, 340474, 340484, 340502, 340520,
		340538, 340556, 340584, 340596, 340624, 340636, 340664, 340676, 340690, 340712,
		340732, 340758, 340778, 340796
	};

	/// <summary>
	/// Returns the evaluated value of the call in node for cell, or null when the feature check is
	/// true. Built-in functions return straight from the switch, and only a result from the
	/// external handler goes through the normalization at the end.
	/// </summary>
	object EvaluateFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
	{
		// Assigned only by the external handler call, so the normalization block below sees
		// nothing but that handler's result. It stays null, and is returned as null, when the
		// check below skips the body.
		object result = null;
		// When this check returns true, the lookup, the switch and the external call are all
		// skipped, and the method returns the initial null.
		if (!Config2.FeatureFlags.atbg(15480))
		{
			string name = node.GetName();
			int index;
			// Dictionary lookups throw on a null key, so a null name skips the table entirely. It
			// still falls through to the external handler below, which is then passed the null
			// name.
			if (name != null)
			{
				// Built on the first call that gets here. The dictionary is filled in a local and
				// assigned to the field only after the loop finishes, so the field is never set to
				// a partly filled dictionary.
				if (functionIndexes == null)
				{
					// Capacity is preset to the table length because each successful Add inserts
					// exactly one key.
					Dictionary<string, int> indexes = new Dictionary<string, int>(functionNameIds.Length);
					for (int i = 0; i < functionNameIds.Length; i++)
					{
						// Dictionary.Add throws ArgumentException if two entries yield the same
						// name; the exception propagates, functionIndexes stays null, and the
						// build runs again on the next call. Example: the entry at position 0 maps
						// to index 0, which the switch sends to Absolute.
						indexes.Add(Config2.FeatureFlags.atbh(functionNameIds[i]), i);
					}
					functionIndexes = indexes;
				}
				// Uses the dictionary's default string comparer, so matching is exact and
				// case-sensitive. A name that is not found skips the switch and goes to the
				// external handler.
				if (functionIndexes.TryGetValue(name, out index))
				{
					// Every case returns directly. Several indexes share one evaluator (7 and 8,
					// or the run 22 through 31, all reach EvaluateNumericCall), so such an
					// evaluator receives only node and cell and must tell the names apart from
					// those. An index with no case leaves the switch and falls through to the
					// external handler.
					switch (index)
					{
						case 0:
							return this.Absolute(node, cell);
						case 1:
						case 2:
							return this.EvaluateGeometryCall(node, cell);
						case 3:
							return this.CellAddress(node, cell);
						case 4:
							return this.CountTruthy(node, cell);
						case 5:
							return this.ArcCosine(node, cell);
						case 6:
							return this.EvaluateInverseCosh(node, cell);
						case 7:
						case 8:
							return this.EvaluateNumericCall(node, cell);
						case 9:
							return this.EvaluateCountOrValue(node, cell);
						case 10:
							return this.ArcSine(node, cell);
						case 11:
							return this.EvaluateInverseSinh(node, cell);
						case 12:
							return this.ArcTan(node, cell);
						case 13:
							return this.ArcTan2(node, cell);
						case 14:
							return this.ArcTanh(node, cell);
						case 15:
							// The four flags select the variant of StatisticsFunction. This index
							// passes all false; 92, 133, 179 and others pass true, true, true,
							// false; 289, 293, 333 and 335 pass false, false, true, false.
							return this.StatisticsFunction(node, cell, false, false, false, false);
						case 16:
						case 17:
							return this.Average(node, cell);
						case 18:
						case 19:
							return this.EvaluateCallWithNames(node, cell);
						case 20:
						case 21:
							return this.EvaluateNamedPairsWithFlag(node, cell);
						case 22:
						case 23:
						case 24:
						case 25:
						case 26:
						case 27:
						case 28:
						case 29:
						case 30:
						case 31:
							return this.EvaluateNumericCall(node, cell);
						case 32:
							return this.EvaluateRateFunction(node, cell);
						case 33:
							return this.EvaluatePaymentFunction(node, cell);
						case 34:
							return this.EvaluateFourNumberFunction(node, cell);
						case 35:
							return this.EvaluateCellInfo(node, cell);
						case 36:
							return this.Ceiling(node, cell);
						case 37:
							return this.Char(node, cell);
						case 38:
							return this.EvaluateScaledPair(node, cell);
						case 39:
							return this.EvaluateSecondScaledPair(node, cell);
						case 40:
							// The trailing number is a mode for EvaluateMatrixOperation: indexes
							// 40 and 207 pass 2, while 199 and 205 pass 1.
							return this.EvaluateMatrixOperation(node, cell, 2);
						case 41:
							return this.Choose(node, cell);
						case 42:
							return this.EvaluateToNumber(node, cell);
						case 43:
							return this.EvaluateCharCode(node, cell);
						case 44:
						case 45:
							return this.EvaluateRowOrColumn(node, cell);
						case 46:
						case 47:
							return this.EvaluateArrayLength(node, cell);
						case 48:
							return this.EvaluateNumericCall(node, cell);
						case 49:
							return this.FormatNumber(node, cell);
						case 50:
							return this.ConcatenateArguments(node, cell);
						case 51:
							return this.EvaluateNumericCall(node, cell);
						case 52:
							return this.TextFormat(node, cell);
						case 53:
							return this.CompareRanges(node, cell);
						case 54:
							return this.Cosine(node, cell);
						case 55:
							return this.HyperbolicCosine(node, cell);
						case 56:
							return this.SumCountingArguments(node, cell);
						case 57:
							return this.CountNonEmptyArguments(node, cell);
						case 58:
							return this.EvaluateIsBlank2(node, cell);
						case 59:
							return this.EvaluateSingleNamedArgument(node, cell);
						case 60:
						case 61:
							return this.EvaluateNamedPairs(node, cell);
						case 62:
						case 63:
						case 64:
						case 65:
						case 66:
						case 67:
						case 68:
						case 69:
							return this.EvaluateNumericCall(node, cell);
						case 70:
							// EvaluateStatisticByName receives a mode of 1 or 2. This index and
							// 294 and 303 through 305 pass 2, while 206, 239, 320 and 353 pass 1.
							return this.EvaluateStatisticByName(node, cell, 2);
						case 71:
							return this.EvaluateNumericCall(node, cell);
						case 72:
							// Only index 72 passes true to EvaluateConditionalAggregate; the run
							// 73 through 83 shares the same evaluator with false.
							return this.EvaluateConditionalAggregate(node, cell, true);
						case 73:
						case 74:
						case 75:
						case 76:
						case 77:
						case 78:
						case 79:
						case 80:
						case 81:
						case 82:
						case 83:
							return this.EvaluateConditionalAggregate(node, cell, false);
						case 84:
							return this.ToWholeDays(node, cell);
						case 85:
							return this.EvaluateTextFormat(node, cell);
						case 86:
							return this.EvaluateArrayArguments(node, cell);
						case 87:
							// EvaluateArrayMap takes a mode. Indexes 87, 210, 346, 327, 328 and
							// 329 pass 0, 1, 2, 3, 4 and 5 respectively.
							return this.EvaluateArrayMap(node, cell, 0);
						case 88:
							return this.ComputeWithOptionalFlag(node, cell);
						case 89:
							return this.RateFunction(node, cell);
						case 90:
						case 91:
							return this.EvaluateNumericCall(node, cell);
						case 92:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 93:
							return this.EvaluateDistributionFunction(node, cell);
						case 94:
							return this.EvaluateNumericCall(node, cell);
						case 95:
						case 96:
							return this.FormatFixedDigits(node, cell);
						case 97:
						case 98:
							return this.EvaluateNumericCall(node, cell);
						case 99:
							return this.EvaluateNumericCall(node, cell);
						case 100:
							// Passes the node's own name as the third argument. Indexes 340 and
							// 341 instead pass fixed names obtained from atbh, so three entries
							// reach EvaluateDateSpan with different name arguments.
							return this.EvaluateDateSpan(node, cell, node.GetName());
						case 101:
							return this.EvaluateNumericCall(node, cell);
						case 102:
							return this.EvaluateDateTime(node, cell);
						case 103:
						case 104:
							return this.EvaluateNumericCall(node, cell);
						case 105:
							return this.EvaluateTypeInfo(node, cell);
						case 106:
							return this.EvaluateCompare(node, cell);
						case 107:
							return this.Exp(node, cell);
						case 108:
							return this.EvaluateThreeNumberFunction(node, cell);
						case 109:
							return this.EvaluateNumericCall(node, cell);
						case 110:
							return this.EvaluateNumericCall(node, cell);
						case 111:
							return this.EvaluateNumericCall(node, cell);
						case 112:
							// Returns the constant false without evaluating any argument of the
							// call.
							return false;
						case 113:
							return this.EvaluateTripleFunction(node, cell);
						case 114:
							return this.EvaluateTwoVectorTest(node, cell);
						case 115:
							// EvaluateFindPosition serves two indexes that differ only in the
							// flag: false here and true for 116.
							return this.EvaluateFindPosition(node, cell, false);
						case 116:
							return this.EvaluateFindPosition(node, cell, true);
						case 117:
							return this.EvaluateSecondTripleFunction(node, cell);
						case 118:
						case 119:
							return this.EvaluateNumericCall(node, cell);
						case 120:
							return this.EvaluateRound2(node, cell);
						case 121:
							return this.EvaluateFloor(node, cell);
						case 122:
							return this.EvaluateDistribution2(node, cell);
						case 123:
							return this.EvaluateDepreciation(node, cell);
						case 124:
							return this.EvaluateScalarWithArray(node, cell);
						case 125:
							return this.EvaluateAnnuity(node, cell);
						case 126:
							return this.EvaluateLinearDepreciation(node, cell);
						case 127:
							return this.EvaluateNumericCall(node, cell);
						case 128:
							return this.SummarizeStatistic(node, cell);
						case 129:
							return this.EvaluateUserFunction(node, cell);
						case 130:
							return this.EvaluateGeometricMean(node, cell);
						case 131:
							return this.EvaluateNumericCall(node, cell);
						case 132:
							return this.EvaluateLogTransformFit(node, cell);
						case 133:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 134:
						case 135:
						case 136:
							// EvaluateTextCall's third argument is 1 for most of its indexes and 2
							// only for 146 and 155.
							return this.EvaluateTextCall(node, cell, 1);
						case 137:
							// Handled by a static evaluator in another class, which receives this
							// evaluator as its first argument. Index 337 works the same way
							// through LookupFunctions2.LookupEvaluator.VLookup.
							return Spreadsheet.Lookup.LookupFunctions3.EvaluateVLookup(this, node, cell);
						case 138:
							return this.EvaluateFirstText(node, cell);
						case 139:
							return this.EvaluateNumericCall(node, cell);
						case 140:
							return this.EvaluateConditionalArray(node, cell);
						case 141:
						case 142:
						case 143:
						case 144:
						case 145:
							return this.EvaluateTextCall(node, cell, 1);
						case 146:
							return this.EvaluateTextCall(node, cell, 2);
						case 147:
						case 148:
						case 149:
						case 150:
						case 151:
						case 152:
						case 153:
						case 154:
							return this.EvaluateTextCall(node, cell, 1);
						case 155:
							return this.EvaluateTextCall(node, cell, 2);
						case 156:
						case 157:
							return this.EvaluateTextListCall(node, cell, 255);
						case 158:
							return this.EvaluateOffset(node, cell);
						case 159:
							return this.EvaluateReferenceFunction(node, cell);
						case 160:
							return this.EvaluateUnaryValue(node, cell);
						case 161:
							return this.EvaluateArrayPairOperation(node, cell, 2);
						case 162:
							return this.EvaluateNumericCall(node, cell);
						case 163:
							return this.EvaluateDistribution(node, cell);
						case 164:
							return this.EvaluatePercentRank(node, cell);
						case 165:
							return this.EvaluateIsErrorOrArray(node, cell);
						case 166:
							return this.EvaluateTypeInfo(node, cell);
						case 167:
							return this.EvaluateBooleanArray(node, cell);
						case 168:
						case 169:
							return this.EvaluateIfError(node, cell);
						case 170:
							return this.EvaluateIsNotApplicable(node, cell);
						case 171:
						case 172:
							return this.EvaluateTypeInfo(node, cell);
						case 173:
							return this.EvaluateIsNumber(node, cell);
						case 174:
							return this.IsBlank(node, cell);
						case 175:
							return this.EvaluateTypeInfo(node, cell);
						case 176:
							return this.EvaluateNumericCall(node, cell);
						case 177:
							return this.ValidateReferenceArgument(node, cell);
						case 178:
							return this.EvaluateTypeInfo(node, cell);
						case 179:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 180:
							return this.Percentile(node, cell, false);
						case 181:
							return this.SummarizeStatistic(node, cell);
						case 182:
							// Paired indexes share one evaluator and differ only in the boolean
							// passed. EvaluateLeft here, and likewise EvaluateTextLength,
							// EvaluateMid, EvaluateReplaceText, EvaluateRight and
							// EvaluateMatchText, gets false for the first index of its pair and
							// true for the second.
							return this.EvaluateLeft(node, cell, false);
						case 183:
							return this.EvaluateLeft(node, cell, true);
						case 184:
							return this.EvaluateTextLength(node, cell, false);
						case 185:
							return this.EvaluateTextLength(node, cell, true);
						case 186:
							return this.BuildIndexedTable(node, cell);
						case 187:
							return this.NaturalLog(node, cell);
						case 188:
							return this.EvaluateNumericCall(node, cell);
						case 189:
							return this.Log10(node, cell);
						case 190:
							return this.FitExponentialCurve(node, cell);
						case 191:
						case 192:
							return this.EvaluateNumericCall(node, cell);
						case 193:
							return this.EvaluateLookupMatch(node, cell);
						case 194:
							return this.EvaluateCase(node, cell, false);
						case 195:
							return this.EvaluateAggregate(node, cell);
						case 196:
							return this.EvaluateMaximum(node, cell);
						case 197:
							return this.EvaluateMax(node, cell);
						case 198:
							return this.ConvertMatrixResult(node, cell);
						case 199:
							return this.EvaluateMatrixOperation(node, cell, 1);
						case 200:
							return this.EvaluateNumericCall(node, cell);
						case 201:
							return this.EvaluateMid(node, cell, false);
						case 202:
							return this.EvaluateMid(node, cell, true);
						case 203:
							return this.EvaluateMin(node, cell);
						case 204:
							return this.EvaluateMinCoerced(node, cell);
						case 205:
							return this.EvaluateMatrixOperation(node, cell, 1);
						case 206:
							return this.EvaluateStatisticByName(node, cell, 1);
						case 207:
							return this.EvaluateMatrixOperation(node, cell, 2);
						case 208:
							return this.EvaluateMod(node, cell);
						case 209:
							return this.EvaluateAsFlatValue(node, cell);
						case 210:
							return this.EvaluateArrayMap(node, cell, 1);
						case 211:
							return this.SummarizeStatistic(node, cell);
						case 212:
							return this.EvaluateMultipleRound(node, cell);
						case 213:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 214:
							return this.EvaluateTypeInfo(node, cell);
						case 215:
							// Returns the not-available error value directly, without evaluating
							// any argument.
							return bcm.ErrorValue.NotAvailable;
						case 216:
							return this.EvaluateNumericCall(node, cell);
						case 217:
							return this.EvaluateWorkingDays(node, cell);
						case 218:
							return this.EvaluateWorkingDays(node, cell);
						case 219:
							return this.EvaluateIsBlank(node, cell);
						case 220:
							// Reads the local clock on every evaluation, so repeated calls give
							// different results. Index 325 returns DateTime.Today instead, whose
							// time of day is zero.
							return DateTime.Now;
						case 221:
							return this.EvaluateNumericCall(node, cell);
						case 222:
							return this.EvaluateRateBasedValue(node, cell);
						case 223:
							return this.EvaluateSingleValueFunctionTwo(node, cell);
						case 224:
							return this.EvaluateFourArgumentFinancial(node, cell);
						case 225:
							return this.EvaluateSingleValueFunctionOne(node, cell);
						case 226:
							return this.EvaluateFivePointCountSummary(node, cell);
						case 227:
							return this.EvaluateNetPresentValue(node, cell);
						case 228:
						case 229:
						case 230:
						case 231:
							return this.EvaluateNumericCall(node, cell);
						case 232:
						case 233:
						case 234:
						case 235:
							return this.EvaluateNumericCall(node, cell);
						case 236:
							return this.EvaluateRangeReference(node, cell);
						case 237:
							return this.EvaluateLogicalAnd(node, cell);
						case 238:
							return this.ComputeSumProduct(node, cell);
						case 239:
							return this.EvaluateStatisticByName(node, cell, 1);
						case 240:
							return this.CompareTwoValues(node, cell);
						case 241:
							return this.EvaluateNumericCall(node, cell);
						case 242:
							// Returns the double constant pi without reading arguments.
							return 3.141592653589793;
						case 243:
							return this.EvaluateIntegerPeriodFunction(node, cell);
						case 244:
							return this.EvaluateArithmetic(node, cell);
						case 245:
						case 246:
						case 247:
							return this.EvaluateNumericCall(node, cell);
						case 248:
							return this.ComputeInterpolatedValue(node, cell);
						case 249:
							return this.ProductOfValues(node, cell);
						case 250:
							return this.EvaluateToProperCase(node, cell);
						case 251:
							return this.EvaluateFivePointPairedSummary(node, cell);
						case 252:
							return this.ComputeDistribution(node, cell);
						case 253:
							return this.EvaluateFiveValueFunction(node, cell);
						case 254:
							return this.EvaluateNumericCall(node, cell);
						case 255:
							return this.EvaluatePairwise(node, cell);
						case 256:
							return this.EvaluateNumericCall(node, cell);
						case 257:
							// Lock on the shared instance so that concurrent evaluations do not
							// call NextDouble at the same time; each call returns a value in [0,
							// 1).
							lock (randomSource)
							{
								return randomSource.NextDouble();
							}
						case 258:
							return this.EvaluateNumericCall(node, cell);
						case 259:
							return this.RankOfValue(node, cell);
						case 260:
							return this.ComputeWithDefaults(node, cell);
						case 261:
							return this.EvaluateNumericCall(node, cell);
						case 262:
							return this.BuildRegressionSummary(node, cell);
						case 263:
							return this.EvaluateReplaceText(node, cell, false);
						case 264:
							return this.EvaluateReplaceText(node, cell, true);
						case 265:
							return this.EvaluateRepeatText(node, cell);
						case 266:
							return this.EvaluateRight(node, cell, false);
						case 267:
							return this.EvaluateRight(node, cell, true);
						case 268:
							return this.EvaluateNumericCall(node, cell);
						case 269:
							// EvaluateDispatchByMode gets 0, -1 or 1, depending on which of the
							// indexes 269 through 271 matched.
							return this.EvaluateDispatchByMode(node, cell, 0);
						case 270:
							return this.EvaluateDispatchByMode(node, cell, -1);
						case 271:
							return this.EvaluateDispatchByMode(node, cell, 1);
						case 272:
							return this.SumOfSquaredDifferences(node, cell);
						case 273:
							return this.EvaluateMatchText(node, cell, false);
						case 274:
							return this.EvaluateMatchText(node, cell, true);
						case 275:
							return this.EvaluateForecastLinear(node, cell);
						case 276:
							return this.Sign(node, cell);
						case 277:
							return this.Sine(node, cell);
						case 278:
							return this.HyperbolicSine(node, cell);
						case 279:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 280:
							return this.EvaluateDifferenceRatio(node, cell);
						case 281:
							return this.EvaluateArrayPairOperation(node, cell, 2);
						case 282:
							return this.Percentile(node, cell, true);
						case 283:
							return this.SquareRoot(node, cell);
						case 284:
							return this.EvaluateNumericCall(node, cell);
						case 285:
							return this.EvaluateNumericCall(node, cell);
						case 286:
						case 287:
						case 288:
							return this.EvaluateSampleStdDev(node, cell);
						case 289:
							return this.StatisticsFunction(node, cell, false, false, true, false);
						case 290:
						case 291:
						case 292:
							return this.EvaluatePopulationStdDev(node, cell);
						case 293:
							return this.StatisticsFunction(node, cell, false, false, true, false);
						case 294:
							return this.EvaluateStatisticByName(node, cell, 2);
						case 295:
							return this.Substitute(node, cell);
						case 296:
							return this.Aggregate(node, cell);
						case 297:
							return this.EvaluateSum(node, cell);
						case 298:
							return this.EvaluateCallWithNames(node, cell);
						case 299:
						case 300:
							return this.EvaluateNamedArguments(node, cell);
						case 301:
							return this.EvaluateStackedMatrices(node, cell);
						case 302:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 303:
						case 304:
						case 305:
							return this.EvaluateStatisticByName(node, cell, 2);
						case 306:
							return this.EvaluateSquaredRatio(node, cell);
						case 307:
							return this.EvaluateTextOrEmpty(node, cell);
						case 308:
						case 309:
						case 310:
							return this.EvaluateNumericCall(node, cell);
						case 311:
							return this.EvaluateTangent(node, cell);
						case 312:
							return this.EvaluateHyperbolicTangent(node, cell);
						case 313:
							return this.EvaluateDistributionFunction2(node, cell);
						case 314:
							return this.EvaluateText(node, cell);
						case 315:
							return this.EvaluateTimeFromParts(node, cell);
						case 316:
							return this.ToTimeFraction(node, cell);
						case 317:
							return this.EvaluateTwoArgFunction(node, cell);
						case 318:
							return this.ConvertToArray(node, cell);
						case 319:
							return this.EvaluateTrim(node, cell);
						case 320:
							return this.EvaluateStatisticByName(node, cell, 1);
						case 321:
							return this.EvaluateLinearTransform(node, cell);
						case 322:
							// Returns the constant true without reading arguments.
							return true;
						case 323:
							return this.EvaluateRound(node, cell);
						case 324:
							return this.EvaluateContingencyTable(node, cell);
						case 325:
							return DateTime.Today;
						case 326:
							return this.EvaluateTypeInfo(node, cell);
						case 327:
							return this.EvaluateArrayMap(node, cell, 3);
						case 328:
							return this.EvaluateArrayMap(node, cell, 4);
						case 329:
							return this.EvaluateArrayMap(node, cell, 5);
						case 330:
							return this.EvaluateCase(node, cell, true);
						case 331:
							return this.EvaluateNumericValue(node, cell);
						case 332:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 333:
							return this.StatisticsFunction(node, cell, false, false, true, false);
						case 334:
							return this.StatisticsFunction(node, cell, true, true, true, false);
						case 335:
							return this.StatisticsFunction(node, cell, false, false, true, false);
						case 336:
							return this.Distribution(node, cell);
						case 337:
							return LookupFunctions2.LookupEvaluator.VLookup(this, node, cell);
						case 338:
							return this.EvaluateWeekday(node, cell);
						case 339:
							return this.EvaluateWeekOfYear(node, cell);
						case 340:
							// Uses a fixed name from atbh in place of the node's own name, as does
							// index 341 below.
							return this.EvaluateDateSpan(node, cell, Config2.FeatureFlags.atbh(340810));
						case 341:
							return this.EvaluateDateSpan(node, cell, Config2.FeatureFlags.atbh(340828));
						case 342:
						case 343:
							return this.EvaluateMatrixPair(node, cell);
						case 344:
						case 345:
							return this.EvaluateArrayPairs(node, cell);
						case 346:
							return this.EvaluateArrayMap(node, cell, 2);
						case 347:
						case 348:
						case 349:
							return this.EvaluateNumericCall(node, cell);
						case 350:
						case 351:
							return this.EvaluateYearFrac(node, cell);
						case 352:
							return this.EvaluateNumericCall(node, cell);
						case 353:
							return this.EvaluateStatisticByName(node, cell, 1);
					}
				}
			}
			// Reached when the name is null, not in the table, or at an index with no case.
			// Without a scopeFilter handler, such a call evaluates to the Name error value.
			if (scopeFilter == null)
			{
				return bcm.ErrorValue.Name;
			}
			// arguments and values are filled by CollectArgumentValues below. arguments is passed
			// to the handler directly, while values and rules travel inside context.
			ArrayList arguments = new ArrayList();
			// The handler receives context as a positional list, so its order matters: evaluator
			// context, the cell's sheet, the cell, the collected values, then the rule collection.
			// Changing this order changes what the handler reads at each position.
			ArrayList context = new ArrayList();
			context.Add(this.Context);
			// Dereferences cell, so this fallback path needs a non-null cell.
			context.Add(cell.GetSheet().Sheet());
			context.Add(cell);
			ArrayList values = new ArrayList();
			// Filled by CollectArgumentValues along with the two argument lists, and appended as
			// the last context entry.
			App.Collections.RuleCollection rules = new App.Collections.RuleCollection(false);
			this.CollectArgumentValues(node, cell, arguments, values, rules);
			context.Add(values);
			context.Add(rules);
			// Calls node.GetName() again for the name passed to the handler. The return value is
			// the only thing that reaches the normalization below.
			result = scopeFilter.CallFunction(node.GetName(), arguments, context);
		}
		// A null from the handler skips every conversion and is returned as is.
		if (result != null)
		{
			if (result is string)
			{
				bool flag = false;
				// If ParseErrorCode recognizes the string, it sets flag and the matching error
				// value is returned. Any other string comes back unchanged, and the return skips
				// the type checks below.
				bcm.ErrorValue error = Conversion.EnumConverter.ParseErrorCode((string)result, out flag);
				if (flag)
				{
					return error;
				}
				return result;
			}
			if (result is int)
			{
				// Integers are widened to double, so 5 becomes 5.0 and callers get numbers in one
				// type.
				result = (double)(int)result;
			}
			else if (result is object[])
			{
				// Needed because array covariance makes an object[][] match object[] too. A jagged
				// result is left alone, while a flat array becomes the single element of a new
				// object array, so {1, 2} becomes {{1, 2}}.
				if (!(result is object[][]))
				{
					object[] objArray = new object[] { result };
					result = objArray;
				}
			}
			else if (result is Ranges2.Range2)
			{
				Ranges2.Range2 range = (Ranges2.Range2)result;
				Geometry3.Extent bounds = range.Bounds;
				// A range result is evaluated over its bounds on its own worksheet through
				// EvaluateFunctionCore. The array-formula flag is false when cell is null, and the
				// final argument is always true on this path.
				result = this.EvaluateFunctionCore(node, range.Worksheet, cell, bounds.RowStart, bounds.RowEnd, bounds.ColumnStart, bounds.ColumnEnd, cell != null && cell.IsArrayFormulaCell(), true);
			}
		}
		// Returns the normalized handler result, a null from the handler, or the initial null when
		// the feature check skipped evaluation.
		return result;
	}
}
}
