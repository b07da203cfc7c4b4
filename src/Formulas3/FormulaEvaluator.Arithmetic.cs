/*
 * Evaluates the arithmetic, database-table, array-statistic, depreciation, time, truncation and
 * text-case operations of the formula tree, each taking a FormulaNode and the Cell being
 * calculated. Operands come from EvaluateOperand, EvaluateNumber, ResolveValue, EvaluateToken or
 * EvaluateFunctionCall, chosen per method or by child node kind. Each method returns either a
 * double, string or jagged array, or a bcm.ErrorValue that ends the calculation as soon as it
 * appears. Several methods choose their behaviour by looking up node.GetName() in static
 * name-to-kind dictionaries, which are built on first use and then reused for every later call.
 * Date-to-number conversions read the 1904 date-system setting from Context on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using App.Charting.Expressions;
using Evaluation2;

namespace Formulas3
{
    internal partial class FormulaEvaluator
    {
        #region Math

        /// <summary>
        /// Maps function names to the final-result kind in EvaluateDatabaseFunction: 0 counts
        /// numeric values, 1 returns the match counter, 2 returns a single value, and 3 to 7 give a
        /// divide-by-zero error when nothing matched. It is null until the first call that needs
        /// it.
        /// </summary>
        private static Dictionary<string, int> databaseResultKinds;
        /// <summary>
        /// Maps function names to the statistic that EvaluateDatabaseFunction applies to the
        /// collected doubles, from 0 (StridedMean) to 8 (PopulationVariance). It is built on first
        /// use.
        /// </summary>
        private static Dictionary<string, int> databaseStatisticKinds;
        /// <summary>
        /// Maps function names to the error EvaluateDatabaseFunction returns when a criteria header
        /// names no database column: kind 0 gives the value error and kinds 1 to 5 give
        /// divide-by-zero. Names not in the map give 0.
        /// </summary>
        private static Dictionary<string, int> databaseMissingColumnKinds;
        /// <summary>
        /// Maps function names to the switch cases in EvaluateArrayFunction; a name missing from
        /// the map makes that method return null.
        /// </summary>
        private static Dictionary<string, int> arrayFunctionKinds;

        /// <summary>
        /// Runs a database-style function over a table. The first row of both the database and the
        /// criteria arrays is treated as a header row, and every later row as data. A database row
        /// is selected when at least one criteria row has all of its non-null conditions true. The
        /// chosen field of each selected row is then gathered, and the result kind comes from
        /// node.GetName(). When countMatches is true, every selected row with a non-null field is
        /// counted, whether or not that field converts to a number.
        /// </summary>
        private object EvaluateDatabaseFunction(FormulaNode node, Cell cell, bool countMatches)
        {
            object[][] database = null;
            int fieldIndex = -1;
            object[][] searchConditions = null;
            int[] indexes = null;
            string[] list = null;
            bool found = false;
            // The first argument must evaluate to an array, and it is cast directly to object[][].
            // Null and non-array values give the value error, and an error value is passed back
            // unchanged.
            object testObject = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
            if (testObject == null) { return bcm.ErrorValue.Value; }
            if (testObject is bcm.ErrorValue) return testObject;
            if (testObject is Array) { database = (object[][])testObject; }
            else return bcm.ErrorValue.Value;
            testObject = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
            if (testObject == null) { return bcm.ErrorValue.Value; }
            if (testObject is bcm.ErrorValue) return testObject;
            fieldIndex = -1;
            // Holds the upper-cased header text of each database column, so that both the field
            // lookup and the criteria headers match without regard to case. A null header stays
            // null here and can never match.
            list = new string[database[0].Length];
            // A numeric field argument is a 1-based column number. For example, 3 becomes
            // fieldIndex 2; a value below 1 or past the last column gives the value error.
            if (testObject is double)
            {
                // The cast to int truncates toward zero, so 2.9 selects column 2 (index 1), and
                // 0.5 gives index -1, which is rejected.
                fieldIndex = (int)Conversions2.ValueConverter.ToDouble(testObject) - 1;
                if (fieldIndex >= 0 && fieldIndex < database[0].Length)
                {
                    for (int i = 0; i < database[0].Length; i++)
                        if (database[0][i] != null)
                            list[i] = database[0][i].ToString().ToUpper();
                }
                else return bcm.ErrorValue.Value;
            }
            else
            {
                // Any other field argument is matched as text against the upper-cased headers.
                string value = testObject.ToString().ToUpper();

                for (int i = 0; i < database[0].Length; i++)
                    if (database[0][i] != null)
                    {
                        list[i] = database[0][i].ToString().ToUpper();
                        // Only the first header equal to the field text is used, but the loop
                        // keeps going so that list is filled for the criteria lookup that follows.
                        if (!found && list[i] == value)
                        {
                            found = true;
                            fieldIndex = i;
                        }
                    }
                if (!found) return bcm.ErrorValue.Value;
            }
            testObject = EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
            if (testObject == null) { return bcm.ErrorValue.Value; }
            if (testObject is bcm.ErrorValue) return testObject;
            // The criteria array is copied because the loop at 117 overwrites its cells with
            // operator/value pairs. indexes[i] will hold the database column for criteria column
            // i.
            if (testObject is Array) { searchConditions = App.Arrays.ArrayBroadcaster.CopyJaggedArray((object[][])testObject); indexes = new int[searchConditions[0].Length]; }
            else return bcm.ErrorValue.Value;
            // Maps each criteria header to the first database column with the same upper-cased
            // text. A criteria column with a null header leaves indexes[i] at its default of 0.
            for (int i = 0; i < searchConditions[0].Length; i++)
                if (searchConditions[0][i] != null)
                {
                    string name = searchConditions[0][i].ToString().ToUpper();
                    found = false;
                    for (int k = 0; k < list.Length; k++)
                        if (list[k] == name)
                        {
                            indexes[i] = k;
                            found = true;
                            break;
                        }
                    if (!found)
                    {
                        // A criteria header with no matching database column ends the whole call
                        // at once, and the result depends on the function name.
                        string missingName = node.GetName();
                        if (missingName != null)
                        {
                            // Built on the first miss only. Later calls reuse the same dictionary.
                            if (databaseMissingColumnKinds == null)
                            {
                                Dictionary<string, int> kinds = new Dictionary<string, int>(6);
                                kinds.Add(Config2.FeatureFlags.atbh(317612), 0);
                                kinds.Add(Config2.FeatureFlags.atbh(317624), 1);
                                kinds.Add(Config2.FeatureFlags.atbh(317644), 2);
                                kinds.Add(Config2.FeatureFlags.atbh(317660), 3);
                                kinds.Add(Config2.FeatureFlags.atbh(317678), 4);
                                kinds.Add(Config2.FeatureFlags.atbh(317690), 5);
                                databaseMissingColumnKinds = kinds;
                            }
                            int missingKind;
                            if (databaseMissingColumnKinds.TryGetValue(missingName, out missingKind))
                            {
                                switch (missingKind)
                                {
                                    case 0:
                                        return bcm.ErrorValue.Value;
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                        return bcm.ErrorValue.DivideByZero;
                                }
                            }
                        }
                        // Names that are null or absent from databaseMissingColumnKinds give 0
                        // when a criteria header does not match.
                        return 0d;
                    }
                }
            // Turns every non-null criteria data cell into a two-element object array of operator
            // and operand, which the matching loop reads as searchCondition[0] and
            // searchCondition[1]. Row 0 holds headers and is skipped.
            for (int j = 1; j < searchConditions.Length; j++)
            {
                object[] final = searchConditions[j];
                for (int k = 0; k < final.Length; k++)
                {
                    if (searchConditions[j][k] == null)
                        continue;
                    string value = searchConditions[j][k].ToString();
                    // Text starting with '=', '<' or '>' is split by SplitOperatorPrefix, and its
                    // result is stored as the pair directly.
                    if (value.Length > 0 && (value[0] == '=' || value[0] == '<' || value[0] == '>'))
                    {
                        object[] temp = Criteria2.CriteriaEvaluator.SplitOperatorPrefix(value);
                        searchConditions[j][k] = temp;
                        continue;
                    }
                    // Plain text is converted with ParseCriterionValue when that gives a non-null,
                    // non-error value. Otherwise the original string stays as the operand.
                    if (searchConditions[j][k] is string)
                    {
                        object parsed = Criteria2.CriteriaEvaluator.ParseCriterionValue((string)searchConditions[j][k]);
                        if (parsed != null && !(parsed is bcm.ErrorValue))
                            searchConditions[j][k] = parsed;
                    }
                    // Cells without an operator prefix, including numbers, are paired with the
                    // operator string from atbh(317332).
                    searchConditions[j][k] = new object[] { Config2.FeatureFlags.atbh(317332), searchConditions[j][k] };
                }
            }
            ArrayList res = new ArrayList();
            int matchCount = 0;
            int i1;
            // Data rows start at 1 because row 0 of the database holds the headers.
            for (i1 = 1; i1 < database.Length; i1++)
            {
                object[] value1 = database[i1];
                found = true;
                if (searchConditions != null)
                {
                    // Criteria rows are alternatives: the first row whose conditions all hold sets
                    // found and stops the search. If the criteria array has only its header row,
                    // this loop does not run, found stays true, and every database row is
                    // selected.
                    for (int row = 1; row < searchConditions.Length; row++)
                    {
                        object[] searchConditionsCol = searchConditions[row];
                        found = true;
                        for (int i = 0; i < searchConditionsCol.Length; i++)
                        {
                            if (searchConditionsCol[i] != null)
                            {
                                object[] searchCondition = (object[])searchConditionsCol[i];

                                object result = Criteria2.CriteriaEvaluator.EvaluateComparisonResolved(database[i1][indexes[i]], searchCondition[1], (string)searchCondition[0], Context.GetSettings().Is1904DateSystem());
                                // A comparison that produces an error value aborts the whole
                                // function with that error, not just this row.
                                if (result is bcm.ErrorValue) return result;
                                if ((bool)result == false)
                                { found = false; break; }
                            }
                        }
                        if (found) break;
                    }
                }
                if (!found)
                    continue;
                object currentField = value1[fieldIndex];
                // A selected row whose chosen field is null is ignored completely: it is not
                // counted and it adds nothing to res.
                if (currentField == null) continue;
                // The counter rises before any numeric conversion, so non-numeric fields are
                // counted here but left out of res.
                if (countMatches)
                    matchCount++;
                // For this function name the raw field value is kept without conversion, and a
                // second selected value fails at once with the number error.
                if (node.GetName() == Config2.FeatureFlags.atbh(317338))
                {
                    res.Add(currentField);
                    if (res.Count > 1)
                        return bcm.ErrorValue.Num;
                    continue;
                }
                // Fields that cannot be converted to a double are dropped silently, so res holds
                // only the numeric values of the selected rows.
                currentField = App.Formulas3.FormulaHelpers.ConvertToDouble(currentField, Context.GetSettings().Is1904DateSystem());
                if (currentField is bcm.ErrorValue)
                    continue;
                res.Add(currentField);
            }
            string funcName = node.GetName();
            if (funcName != null)
            {
                // The result kinds are resolved first because kinds 0 to 2 return here and never
                // reach the statistics below.
                if (databaseResultKinds == null)
                {
                    Dictionary<string, int> kinds = new Dictionary<string, int>(8);
                    kinds.Add(Config2.FeatureFlags.atbh(317350), 0);
                    kinds.Add(Config2.FeatureFlags.atbh(317366), 1);
                    kinds.Add(Config2.FeatureFlags.atbh(317384), 2);
                    kinds.Add(Config2.FeatureFlags.atbh(317396), 3);
                    kinds.Add(Config2.FeatureFlags.atbh(317416), 4);
                    kinds.Add(Config2.FeatureFlags.atbh(317432), 5);
                    kinds.Add(Config2.FeatureFlags.atbh(317450), 6);
                    kinds.Add(Config2.FeatureFlags.atbh(317462), 7);
                    databaseResultKinds = kinds;
                }
                int resultKind;
                if (databaseResultKinds.TryGetValue(funcName, out resultKind))
                {
                    switch (resultKind)
                    {
                        // Kind 0 is the number of selected fields that converted to a double.
                        case 0:
                            return (double)res.Count;
                        // Kind 1 is matchCount, which stays 0 unless the caller passed
                        // countMatches as true.
                        case 1:
                            return (double)matchCount;
                        // Kind 2 needs exactly one value: none gives the value error, and more
                        // than one gives the number error.
                        case 2:
                            if (res.Count == 0) return bcm.ErrorValue.Value;
                            if (res.Count > 1) return bcm.ErrorValue.Num;
                            return res[0];
                        // Kinds 3 to 7 turn an empty selection into divide-by-zero and otherwise
                        // fall through to the statistics switch.
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            if (res.Count == 0) return bcm.ErrorValue.DivideByZero;
                            break;
                    }
                }
            }
            // For every other name, an empty selection gives 0 rather than an error.
            if (res.Count == 0) return 0.0;
            double[] values = new double[res.Count];
            for (i1 = 0; i1 < res.Count; i1++) values[i1] = (double)res[i1];
            string funcParts = node.GetName();
            if (funcParts != null)
            {
                // Each statistic receives a plain double array built from res in row order.
                if (databaseStatisticKinds == null)
                {
                    Dictionary<string, int> kinds = new Dictionary<string, int>(9);
                    kinds.Add(Config2.FeatureFlags.atbh(317476), 0);
                    kinds.Add(Config2.FeatureFlags.atbh(317496), 1);
                    kinds.Add(Config2.FeatureFlags.atbh(317508), 2);
                    kinds.Add(Config2.FeatureFlags.atbh(317520), 3);
                    kinds.Add(Config2.FeatureFlags.atbh(317540), 4);
                    kinds.Add(Config2.FeatureFlags.atbh(317556), 5);
                    kinds.Add(Config2.FeatureFlags.atbh(317574), 6);
                    kinds.Add(Config2.FeatureFlags.atbh(317586), 7);
                    kinds.Add(Config2.FeatureFlags.atbh(317598), 8);
                    databaseStatisticKinds = kinds;
                }
                int statisticKind;
                if (databaseStatisticKinds.TryGetValue(funcParts, out statisticKind))
                {
                    switch (statisticKind)
                    {
                        // StridedMean is called with a stride of 1 over all values.length
                        // elements.
                        case 0:
                            return Statistics.Distributions.DistributionFunctions.StridedMean(values, 1, values.Length);
                        case 1:
                            return Statistics.Distributions.DistributionFunctions.Maximum(values);
                        case 2:
                            return Statistics.Distributions.DistributionFunctions.Minimum(values);
                        case 3:
                            return Statistics.Distributions.DistributionFunctions.Product(values);
                        case 4:
                            return Statistics.Distributions.DistributionFunctions.SampleStdDev(values);
                        case 5:
                            return Statistics.Distributions.DistributionFunctions.PopulationStdDev(values);
                        case 6:
                            return Statistics.Distributions.DistributionFunctions.TotalSum(values);
                        case 7:
                            return Statistics.Distributions.DistributionFunctions.SampleVariance(values);
                        case 8:
                            return Statistics.Distributions.DistributionFunctions.PopulationVariance(values);
                    }
                }
            }
            // Null is returned when the name has no entry in the statistics table.
            return null;
        }

        /// <summary>
        /// Evaluates the first argument as a number and flattens the second into a double array
        /// through FlattenToNumbers. It then passes both to CompoundGrowthFactor. An error from
        /// either argument is returned before the call.
        /// </summary>
        private object EvaluateScalarWithArray(FormulaNode node, Cell cell)
        {
            object testObj = EvaluateNumber((FormulaNode)node.GetChildren()[0], cell); if (testObj is bcm.ErrorValue) return testObj; FormulaNode arg = (FormulaNode)node.GetChildren()[1]; object obj = EvaluateOperand(arg, cell); obj = App.Formulas3.FormulaHelpers.FlattenToNumbers(obj, cell, Context.GetSettings().Is1904DateSystem(), true); if (obj is bcm.ErrorValue) return obj;
            double[] values = (double[])obj; return Finance.FinancialFunctions2.CompoundGrowthFactor((double)testObj, values);
        }

        /// <summary>
        /// Evaluates the first cnt arguments and flattens each one into a double array with
        /// FlattenToNumbers. It then dispatches on the function name through arrayFunctionKinds.
        /// cnt must not exceed the number of child nodes, since each child is read by index. Any
        /// flattening error is returned before the name is looked up.
        /// </summary>
        private object EvaluateArrayFunction(FormulaNode node, Cell cell, int cnt)
        {
            object[] parms = new object[cnt]; for (int i = 0; i < cnt; i++)
            {
                FormulaNode arg = (FormulaNode)node.GetChildren()[i]; object temp = EvaluateOperand(arg, cell); temp = App.Formulas3.FormulaHelpers.FlattenToNumbers(temp, cell, Context.GetSettings().Is1904DateSystem(), true); if (temp is bcm.ErrorValue)
                    return temp;
                parms[i] = temp;
            }
            string funcName = node.GetName();
            if (funcName == null)
                return null;
            // Built once, on the first call that gets past the argument loop.
            if (arrayFunctionKinds == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(11);
                kinds.Add(Config2.FeatureFlags.atbh(317704), 0);
                kinds.Add(Config2.FeatureFlags.atbh(317718), 1);
                kinds.Add(Config2.FeatureFlags.atbh(317740), 2);
                kinds.Add(Config2.FeatureFlags.atbh(317752), 3);
                kinds.Add(Config2.FeatureFlags.atbh(317778), 4);
                kinds.Add(Config2.FeatureFlags.atbh(317792), 5);
                kinds.Add(Config2.FeatureFlags.atbh(317806), 6);
                kinds.Add(Config2.FeatureFlags.atbh(317826), 7);
                kinds.Add(Config2.FeatureFlags.atbh(317846), 8);
                kinds.Add(Config2.FeatureFlags.atbh(317864), 9);
                kinds.Add(Config2.FeatureFlags.atbh(317884), 10);
                arrayFunctionKinds = kinds;
            }
            int kind;
            if (!arrayFunctionKinds.TryGetValue(funcName, out kind))
                return null;
            // Cases 2, 3, 9 and 10 use only parms[0] as an array. Their later arguments are
            // evaluated again as single numbers with EvaluateNumber, even if they were also
            // flattened above.
            switch (kind)
            {
                case 0:
                    return Statistics.Distributions.DistributionFunctions.Covariance(((double[])parms[0]), ((double[])parms[1]));
                case 1:
                    return Statistics.Distributions.DistributionFunctions.RegressionIntercept(((double[])parms[0]), ((double[])parms[1]));
                case 2:
                    // Case 2 reads two scalar rates from children 1 and 2 and passes them to
                    // ModifiedInternalRateOfReturn together with the value array.
                    object financeRate = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
                    if (financeRate is bcm.ErrorValue)
                        return financeRate;
                    object reinvestRate = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell);
                    if (reinvestRate is bcm.ErrorValue)
                        return reinvestRate;
                    return Finance.FinancialFunctions2.ModifiedInternalRateOfReturn(((double[])parms[0]), (double)financeRate, (double)reinvestRate);
                case 3:
                    object rad = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
                    if (rad is bcm.ErrorValue)
                        return rad;
                    // With a third argument, case 3 calls Percentile with both scalars. Without
                    // one, it calls PercentRank with only the first scalar.
                    if (node.GetChildren().Count >= 3)
                    {
                        object xX = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell);
                        if (xX is bcm.ErrorValue)
                            return xX;
                        return Statistics.Distributions.DistributionFunctions.Percentile(((double[])parms[0]), (double)rad, (double)xX);
                    }
                    return Statistics.Distributions.DistributionFunctions.PercentRank(((double[])parms[0]), (double)rad);
                case 4:
                    return Statistics.Distributions.DistributionFunctions.LinearRegressionSlope(((double[])parms[0]), ((double[])parms[1]));
                case 5:
                    return Statistics.Distributions.DistributionFunctions.RegressionStandardError(((double[])parms[0]), ((double[])parms[1]));
                case 6:
                    // Cases 6 to 8 pair the two arrays element by element, so arrays of different
                    // lengths give the not-available error instead of calling the math routine.
                    if (((double[])parms[0]).Length != ((double[])parms[1]).Length)
                        return bcm.ErrorValue.NotAvailable;
                    return Calc.Math.MathFunctions.SumOfSquaresDifference(((double[])parms[0]), ((double[])parms[1]));
                case 7:
                    if (((double[])parms[0]).Length != ((double[])parms[1]).Length)
                        return bcm.ErrorValue.NotAvailable;
                    return Calc.Math.MathFunctions.SumOfSquaresSum(((double[])parms[0]), ((double[])parms[1]));
                case 8:
                    if (((double[])parms[0]).Length != ((double[])parms[1]).Length)
                        return bcm.ErrorValue.NotAvailable;
                    return Calc.Math.MathFunctions.SumSquaredDeviations(((double[])parms[0]), ((double[])parms[1]));
                case 9:
                    // Case 9 takes one scalar, read from child 1, and passes it with the array to
                    // TrimmedMean.
                    object trim = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
                    if (trim is bcm.ErrorValue)
                        return trim;
                    return Statistics.Distributions.DistributionFunctions.TrimmedMean(((double[])parms[0]), (double)trim);
                case 10:
                    // Case 10 works like case 3: an optional third scalar chooses ZTestPValue, and
                    // without one OneSampleZTestPValue is used.
                    object vVar = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
                    if (vVar is bcm.ErrorValue)
                        return vVar;
                    if (node.GetChildren().Count >= 3)
                    {
                        object xX = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell);
                        if (xX is bcm.ErrorValue)
                            return xX;
                        return Statistics.Distributions.DistributionFunctions.ZTestPValue(((double[])parms[0]), (double)vVar, (double)xX);
                    }
                    return Statistics.Distributions.DistributionFunctions.OneSampleZTestPValue(((double[])parms[0]), (double)vVar);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads cost, salvage, life, period and an optional factor, converts each to a double, and
        /// passes them to LimitedDepreciation. For example, with four arguments and life 5, the
        /// call is LimitedDepreciation(cost, salvage, 5, period, 2).
        /// </summary>
        private object EvaluateDistributionFunction(FormulaNode node, Cell cell)
        {
            object salvageObj = null; FormulaNode costNode = (FormulaNode)node.GetChildren()[0];
            FormulaNode salvageNode = (FormulaNode)node.GetChildren()[1];
            FormulaNode lifeNode = (FormulaNode)node.GetChildren()[2];
            // All four required operands are evaluated before any is checked, so every one of them
            // is computed even when a later check fails.
            FormulaNode periodNode = (FormulaNode)node.GetChildren()[3]; object costObj = EvaluateOperand(costNode, cell); salvageObj = EvaluateOperand(salvageNode, cell);
            object lifeObj = EvaluateOperand(lifeNode, cell); object periodObj = EvaluateOperand(periodNode, cell); if (costObj == null)
                costObj = 0.0;
            if (salvageObj == null)
                salvageObj = 0.0;
            // A missing life is treated as zero and gives divide-by-zero. Missing cost, salvage
            // and period are replaced with 0.
            if (lifeObj == null)
                return bcm.ErrorValue.DivideByZero;
            if (periodObj == null)
                periodObj = 0.0;
            costObj = App.Formulas3.FormulaHelpers.ConvertToDouble(costObj, Context.GetSettings().Is1904DateSystem());
            if (costObj is bcm.ErrorValue)
                return costObj;
            salvageObj = App.Formulas3.FormulaHelpers.ConvertToDouble(salvageObj, Context.GetSettings().Is1904DateSystem());
            if (salvageObj is bcm.ErrorValue) return salvageObj; lifeObj = App.Formulas3.FormulaHelpers.ConvertToDouble(lifeObj, Context.GetSettings().Is1904DateSystem());
            if (lifeObj is bcm.ErrorValue) return lifeObj; periodObj = App.Formulas3.FormulaHelpers.ConvertToDouble(periodObj, Context.GetSettings().Is1904DateSystem());
            if (periodObj is bcm.ErrorValue) return periodObj;
            double cost = (double)costObj;
            double salvage = (double)salvageObj;
            double life = (double)lifeObj;
            // A life that converts to exactly 0 is rejected here as well.
            if (life == 0)
                return bcm.ErrorValue.DivideByZero;
            double period = (double)periodObj;
            // The factor is 2 unless a fifth argument is given.
            double factor = 2;
            if (node.GetChildren().Count > 4)
            {
                FormulaNode val5 = (FormulaNode)node.GetChildren()[4];
                object tempa5 = EvaluateOperand(val5, cell);
                tempa5 = App.Formulas3.FormulaHelpers.ConvertToDouble(tempa5, Context.GetSettings().Is1904DateSystem());
                // A fifth argument that evaluates to null sets the factor to 0, not to the default
                // of 2.
                if (tempa5 == null)
                    factor = 0;
                else
                {
                    if (tempa5 is bcm.ErrorValue)
                        return tempa5;
                    factor = (double)tempa5;
                }
            }
            return Finance.FinancialFunctions2.LimitedDepreciation(cost, salvage, life, period, factor);
        }

        /// <summary>
        /// Despite its name, this method returns the result of Calc.MathOps.AddOrSubtract with true
        /// for a two-operand node. For a one-operand node it returns the operand's value.
        /// </summary>
        private object EvaluateComparison(FormulaNode node, Cell cell)
        {
            object expr = null, expr1 = null;
            // GetData()[0] equal to 3 marks the two-operand form. Any other value is handled as a
            // single operand below.
            if (node.GetData()[0] == 3)
            {
                FormulaNode val1 = (FormulaNode)node.GetChildren()[0];
                FormulaNode val2 = (FormulaNode)node.GetChildren()[1];
                switch (val1.GetNodeKind())
                {
                    default:
                        expr = null;
                        break;
                    case vk.NodeKind.Reference:
                        expr = ResolveValue(val1, cell);
                        break;
                    case vk.NodeKind.Operator:
                        expr = EvaluateToken(val1, cell);
                        break;
                    case vk.NodeKind.Function:
                        expr = EvaluateFunctionCall(val1, cell);
                        break;
                }
                switch (val2.GetNodeKind())
                {
                    default:
                        expr1 = null;
                        break;
                    case vk.NodeKind.Reference:
                        expr1 = ResolveValue(val2, cell);
                        break;
                    case vk.NodeKind.Operator:
                        expr1 = EvaluateToken(val2, cell);
                        break;
                    case vk.NodeKind.Function:
                        expr1 = EvaluateFunctionCall(val2, cell);
                        break;
                }
                // On sheets that treat text as zero, string operands become 0 before the
                // arithmetic. For example, "abc" plus 5 becomes 0 plus 5.
                if (cell != null && cell.GetSheet().Sheet().IsTextTreatedAsZero())
                {
                    if (expr != null && expr is string) expr = 0.0;
                    if (expr1 != null && expr1 is string) expr1 = 0.0;
                }
                // The true flag separates this call from the one in EvaluateNegation, which passes
                // false.
                return Calc.MathOps.AddOrSubtract(Context, expr, expr1, true);
            }
            // In the one-operand form only references are converted to a double. Operator and
            // function results are returned as they come, and any other node kind gives null.
            FormulaNode val3 = (FormulaNode)node.GetChildren()[0];
            switch (val3.GetNodeKind())
            {
                default:
                    return null;
                case vk.NodeKind.Reference:
                    object result = ResolveValue(val3, cell);
                    result = App.Formulas3.FormulaHelpers.ConvertToDouble(result, Context.GetSettings().Is1904DateSystem());
                    return result;
                case vk.NodeKind.Operator:
                    return EvaluateToken(val3, cell);
                case vk.NodeKind.Function:
                    return EvaluateFunctionCall(val3, cell);
            }
        }

        /// <summary>
        /// With GetData()[0] equal to 4, returns Calc.MathOps.AddOrSubtract with false for two
        /// operands. Otherwise it negates a single operand. Null becomes 0, true becomes -1 and
        /// false becomes 0, dates become serial numbers and are then negated, and numeric text is
        /// parsed. Arrays are negated element by element on a copy, turning non-numeric elements
        /// into the value error.
        /// </summary>
        private object EvaluateNegation(FormulaNode node, Cell cell)
        {
            object result = null;
            if (node.GetData()[0] == 4)
            {
                FormulaNode operand1A = (FormulaNode)node.GetChildren()[0];
                FormulaNode operand2A = (FormulaNode)node.GetChildren()[1];
                object operand1; switch (operand1A.GetNodeKind())
                {
                    default:
                        operand1 = null;
                        break;
                    case vk.NodeKind.Reference:
                        operand1 = ResolveValue(operand1A, cell);
                        break;
                    case vk.NodeKind.Operator:
                        operand1 = EvaluateToken(operand1A, cell);
                        break;
                    case vk.NodeKind.Function:
                        operand1 = EvaluateFunctionCall(operand1A, cell);
                        break;
                }
                object operand2; switch (operand2A.GetNodeKind())
                {
                    default:
                        operand2 = null;
                        break;
                    case vk.NodeKind.Reference:
                        operand2 = ResolveValue(operand2A, cell);
                        break;
                    case vk.NodeKind.Operator:
                        operand2 = EvaluateToken(operand2A, cell);
                        break;
                    case vk.NodeKind.Function:
                        operand2 = EvaluateFunctionCall(operand2A, cell);
                        break;
                }
                // This is the same dispatch as the two-operand branch of EvaluateComparison, but
                // with false as the last argument.
                return Calc.MathOps.AddOrSubtract(Context, operand1, operand2, false);
            }
            // In the single-operand form, the child's node kind selects which rules apply, and the
            // rules differ by kind.
            FormulaNode av = (FormulaNode)node.GetChildren()[0];
            switch (av.GetNodeKind())
            {
                default:
                    return null;
                case vk.NodeKind.Reference:
                    // References break out of the switch and are handled after it, by the code
                    // starting at 584.
                    break;

                case vk.NodeKind.Operator:
                    result = EvaluateToken(av, cell);
                    if (result == null)
                        return 0.0;
                    if (result is bcm.ErrorValue)
                        return result;
                    // Dispatching on the TypeCode sends every array to the default case, because
                    // arrays have TypeCode.Object.
                    switch (Type.GetTypeCode(result.GetType()))
                    {
                        case TypeCode.Double: return -1.0 * (double)result;
                        case TypeCode.DateTime: return -1.0 * App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)result, Context.GetSettings().Is1904DateSystem());
                        case TypeCode.String:
                            // Text is negated only if IsFormattedNumber accepts it, and
                            // Double.Parse then reads it using the current culture. Other text
                            // gives the value error.
                            if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber((string)result)) return -1.0 * Double.Parse((string)result);
                            return bcm.ErrorValue.Value;
                        case TypeCode.Boolean:
                            if ((bool)result) return -1.0;
                            return 0.0;
                        default:
                            // An operator result that is a jagged array is negated only when
                            // IsNestedInNamedScope(av) holds. Otherwise it gives the value error.
                            if (result is object[][] && IsNestedInNamedScope(av))
                            {
                                // The elements are negated in a copy, so the array produced by
                                // EvaluateToken is left unchanged. Null elements stay null.
                                result = App.Arrays.ArrayBroadcaster.CopyJaggedArray((object[][])result);
                                foreach (object[] gun in (object[][])result)
                                {
                                    for (int i1 = 0; i1 < gun.Length; i1++)
                                    {
                                        object zz = gun[i1];
                                        if (zz != null)
                                        {
                                            switch (Type.GetTypeCode(zz.GetType()))
                                            {
                                                case TypeCode.Double: gun[i1] = -1.0 * (double)zz; break;
                                                case TypeCode.DateTime: gun[i1] = -1.0 * App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)zz, Context.GetSettings().Is1904DateSystem()); break;
                                                case TypeCode.Boolean: if ((bool)zz) gun[i1] = -1.0; else gun[i1] = 0.0; break;
                                                // Elements that are not numbers, dates or booleans,
                                                // including strings, become the value error.
                                                default: gun[i1] = bcm.ErrorValue.Value; break;
                                            }
                                        }
                                    }
                                }
                                return result;
                            }
                            return bcm.ErrorValue.Value;
                    }

                // Function results use narrower rules than operator results: only doubles and
                // booleans are negated, and dates, strings and arrays all give the value error.
                case vk.NodeKind.Function:
                    result = EvaluateFunctionCall(av, cell);
                    if (result == null)
                        return 0.0;
                    if (result is bcm.ErrorValue)
                        return result;
                    switch (Type.GetTypeCode(result.GetType()))
                    {
                        case TypeCode.String: return bcm.ErrorValue.Value;
                        case TypeCode.Double: return -1.0 * (double)result;
                        case TypeCode.Boolean:
                            if ((bool)result) return -1.0;
                            return 0.0;
                    }
                    return bcm.ErrorValue.Value;
            }
            // For a reference, null is read as 0, errors are passed back, and scalars follow the
            // same rules as operator results.
            result = ResolveValue(av, cell); if (result == null)
                return 0.0;
            if (result is bcm.ErrorValue)
                return result; switch (Type.GetTypeCode(result.GetType()))
            {
                case TypeCode.Double: return -1.0 * (double)result;
                case TypeCode.DateTime: return -1.0 * App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)result, Context.GetSettings().Is1904DateSystem());
                // A Decimal falls through to the array check below and so gives the value error.
                case TypeCode.Decimal:
                    break;
                case TypeCode.String:
                    if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber((string)result)) return -1.0 * Double.Parse((string)result);
                    return bcm.ErrorValue.Value;
                case TypeCode.Boolean: return (bool)result ? -1.0 : 0.0;
            }

            // Any other non-array value gives the value error. Jagged arrays are negated element
            // by element on a copy, whatever their scope.
            if (!(result is object[][]))
                return bcm.ErrorValue.Value;
            object[][] temp1 = App.Arrays.ArrayBroadcaster.CopyJaggedArray((object[][])result); for (int j = 0; j < temp1.Length; j++)
            {
                object[] temp2 = temp1[j];
                for (int d = 0; d < temp2.Length; d++)
                {
                    object temp3 = temp2[d];
                    if (temp3 != null)
                    {
                        switch (Type.GetTypeCode(temp3.GetType()))
                        {
                            case TypeCode.Double: temp2[d] = -1.0 * (double)temp3; break;
                            case TypeCode.DateTime: temp2[d] = -1.0 * App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)temp3, Context.GetSettings().Is1904DateSystem()); break;
                            case TypeCode.Boolean: if ((bool)temp3) temp2[d] = -1.0; else temp2[d] = 0.0; break;
                            default: temp2[d] = bcm.ErrorValue.Value; break;
                        }
                    }
                }
            }
            return temp1;
        }
        /// <summary>
        /// Multiplies two operands. Null operands count as 0, arrays are passed to
        /// ApplyPairwiseRows, and scalars are converted to doubles and multiplied. Results whose
        /// magnitude fits in decimal are passed through Convert.ToDecimal.
        /// </summary>
        private object EvaluateProduct(FormulaNode node, Cell cell)
        {
            object result1 = null, result2 = null; FormulaNode op1 = (FormulaNode)node.GetChildren()[0]; FormulaNode rp2 = (FormulaNode)node.GetChildren()[1];
            switch (op1.GetNodeKind())
            {
                default:
                    result1 = null;
                    break;
                case vk.NodeKind.Reference:
                    result1 = ResolveValue(op1, cell);
                    break;
                case vk.NodeKind.Operator:
                    result1 = EvaluateToken(op1, cell);
                    break;
                case vk.NodeKind.Function:
                    result1 = EvaluateFunctionCall(op1, cell);
                    break;
            }
            switch (rp2.GetNodeKind())
            {
                default:
                    result2 = null;
                    break;
                case vk.NodeKind.Reference:
                    result2 = ResolveValue(rp2, cell);
                    break;
                case vk.NodeKind.Operator:
                    result2 = EvaluateToken(rp2, cell);
                    break;
                case vk.NodeKind.Function:
                    result2 = EvaluateFunctionCall(rp2, cell);
                    break;
            }
            // A null left operand becomes 0 without conversion. An array on the left hands both
            // raw operands to ApplyPairwiseRows before the right one is checked.
            if (result1 == null) result1 = 0.0;
            else
            {
                if (result1 is Array) return Arrays.ArrayHelpers.ApplyPairwiseRows(Context, result1, result2);
                result1 = App.Formulas3.FormulaHelpers.ConvertToDouble(result1, Context.GetSettings().Is1904DateSystem());
            }
            if (result1 is bcm.ErrorValue) return result1;
            // A null right operand returns 0 at once, even if the left operand is not zero.
            if (result2 == null) return 0.0;
            // An array on the right is combined with the left value, which has already been
            // converted to a double.
            if (result2 is Array) return Arrays.ArrayHelpers.ApplyPairwiseRows(Context, result1, result2);

            result2 = App.Formulas3.FormulaHelpers.ConvertToDouble(result2, Context.GetSettings().Is1904DateSystem()); if (result2 is bcm.ErrorValue) return result2; double d1 = (double)result1;
            double d2 = (double)result2; double ret = d1 * d2;
            // Convert.ToDecimal rounds to 15 significant digits. This removes binary noise from
            // the product, so 0.1 * 3 gives 0.3 and not 0.30000000000000004. The bound keeps the
            // value inside the range that Convert.ToDecimal accepts, and larger products are
            // returned unrounded.
            if (Math.Abs(ret) < 79228162514264337593543950336.0)
                return (double)Convert.ToDecimal(ret); return ret;
        }
        /// <summary>
        /// Divides the left operand by the right through Calc.MathOps.Divide, or through
        /// ApplyInPlaceRows when either side is an array.
        /// </summary>
        private object EvaluateDivision(FormulaNode node, Cell cell)
        {
            object result1 = null; FormulaNode leftPar = (FormulaNode)node.GetChildren()[0]; FormulaNode rightPar = (FormulaNode)node.GetChildren()[1];
            switch (leftPar.GetNodeKind())
            {
                default:
                    result1 = null;
                    break;
                case vk.NodeKind.Reference:
                    result1 = ResolveValue(leftPar, cell);
                    break;
                case vk.NodeKind.Operator:
                    result1 = EvaluateToken(leftPar, cell);
                    break;
                case vk.NodeKind.Function:
                    result1 = EvaluateFunctionCall(leftPar, cell);
                    break;
            }
            // A null numerator counts as 0. An error numerator is returned before the denominator
            // is evaluated at all.
            if (result1 == null)
            {
                result1 = 0.0;
            }
            else if (result1 is bcm.ErrorValue)
                return result1;

            object result2;
            switch (rightPar.GetNodeKind())
            {
                default:
                    result2 = null;
                    break;
                case vk.NodeKind.Reference:
                    result2 = ResolveValue(rightPar, cell);
                    break;
                case vk.NodeKind.Operator:
                    result2 = EvaluateToken(rightPar, cell);
                    break;
                case vk.NodeKind.Function:
                    result2 = EvaluateFunctionCall(rightPar, cell);
                    break;
            }
            // A null denominator is treated as zero and gives divide-by-zero before MathOps is
            // called.
            if (result2 == null) return bcm.ErrorValue.DivideByZero;
            if (result2 is bcm.ErrorValue)
                return result2;
            // Array checks come after the error checks, so an error value on either side is never
            // passed to ApplyInPlaceRows.
            if (!(result1 is Array) && !(result2 is Array))
                return Calc.MathOps.Divide(Context, result1, result2);
            else return Arrays.ArrayHelpers.ApplyInPlaceRows(Context, result1, result2);
        }
        /// <summary>
        /// Builds a time of day, as a fraction of a day, from hour, minute and second arguments.
        /// Overflowing seconds and minutes carry into the next unit, and hours wrap modulo 24. For
        /// example, (25, 70, 130) becomes 2:12:10, which is 7930 / 86400.
        /// </summary>
        private object EvaluateTime(FormulaNode node, Cell cell)
        {
            object[] parms = new object[3];
            for (int i = 0; i < 3; i++)
            {
                // Each argument is converted and checked before the next one is evaluated, so a
                // later argument is not evaluated once an earlier one fails.
                FormulaNode currPar = (FormulaNode)node.GetChildren()[i]; parms[i] = EvaluateOperand(currPar, cell);
                parms[i] = App.Formulas3.FormulaHelpers.ConvertToDouble(parms[i], Context.GetSettings().Is1904DateSystem());
                if (parms[i] is bcm.ErrorValue)
                    return parms[i]; switch (Type.GetTypeCode(parms[i].GetType()))
                {
                    // Numbers are truncated toward zero, so 1.9 hours counts as 1.
                    case TypeCode.Double: parms[i] = (int)Conversions2.ValueConverter.ToDouble(parms[i]); break;
                    // A DateTime argument supplies only the part that matches its position: the
                    // hour of the first argument, the minute of the second, or the second of the
                    // third.
                    case TypeCode.DateTime:
                        switch (i)
                        {
                            case 0: parms[0] = ((DateTime)parms[0]).Hour; break;
                            case 1: parms[1] = ((DateTime)parms[1]).Minute; break;
                            case 2: parms[2] = ((DateTime)parms[2]).Second; break;
                        }
                        break;
                    default:
                        return bcm.ErrorValue.Value;
                }
            }
            int hour = (int)parms[0];
            int minute = (int)parms[1];
            int second = (int)parms[2];
            // C# integer division and % truncate toward zero, so negative parts do not borrow. For
            // example, (0, 0, -30) keeps second at -30.
            minute += second / 60; second %= 60;
            hour += minute / 60; minute %= 60;
            // hour % 24 can stay negative, and any negative total gives the number error rather
            // than wrapping around.
            hour %= 24;
            double result = (hour * 3600 + minute * 60 + second) / 86400.0;
            if (result < 0) return bcm.ErrorValue.Num;
            return result;
        }

        /// <summary>
        /// Truncates the first argument toward zero to the number of decimal places in the optional
        /// second argument, which defaults to 0. Positive digit counts are read from the
        /// invariant-culture text of the value, so that no binary rounding error appears.
        /// </summary>
        private object EvaluateTruncate(FormulaNode node, Cell cell)
        {
            int digits = 0; FormulaNode firstPar = (FormulaNode)node.GetChildren()[0];
            object tempa = EvaluateOperand(firstPar, cell); tempa = App.Formulas3.FormulaHelpers.ConvertToDouble(tempa, Context.GetSettings().Is1904DateSystem());
            if (tempa is bcm.ErrorValue)
                return tempa; object tempc = null;
            // The digit count is read only when exactly two arguments are given.
            if (node.GetChildren().Count == 2)
            {
                tempc = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell); tempc = App.Formulas3.FormulaHelpers.ConvertToDouble(tempc, Context.GetSettings().Is1904DateSystem());
                if (tempc is bcm.ErrorValue)
                    return tempc;
            }

            double val = (double)tempa;
            // Zero is returned at once, whatever the digit count.
            if (val == 0) return val;
            if (tempc != null)
                digits = (int)Conversions2.ValueConverter.ToDouble(tempc);
            // With 0 digits, Floor or Ceiling drops the fraction: 2.7 gives 2 and -2.7 gives -2.
            if (digits == 0)
            {
                if (val > 0)
                    return Math.Floor(val);
                else return Math.Ceiling(val);
            }
            // Positive digit counts use the decimal text of the absolute value. When that text is
            // in exponent form, such as 1E-07, this block is skipped and the Math.Pow route below
            // is used.
            if (digits > 0)
            {
                double asd = Math.Abs(val);
                string str = asd.ToString(CultureInfo.InvariantCulture);
                if (str.IndexOf('E') == -1)
                {
                    int indexOfDot = str.IndexOf('.');
                    // If the text has no point, or has no more than the requested number of
                    // fractional digits, the value is already exact and is returned unchanged.
                    if (indexOfDot != -1 && indexOfDot + digits < str.Length)
                    {
                        double temps = Math.Floor(asd);
                        double tempd1 = 10.0;
                        for (int s = 1; s <= digits; s++)
                        {
                            // Adds back the requested fractional digits one at a time. For
                            // example, for 3.14159 with 2 digits: 3 + 1/10 + 4/100 = 3.14, and the
                            // sign of val is then restored.
                            temps += (str[s + indexOfDot] - '0') / tempd1;
                            tempd1 *= 10.0;
                        }
                        if (val > 0)
                            return temps;
                        else return -temps;
                    }
                    else
                        return val;
                }
            }
            // Negative digits truncate to the left of the point. For 1234.5 with -2: Floor(12.345)
            // / 0.01 = 1200. Math.Round accepts only 0 to 15 digits, so a negative count is
            // clamped to 0 after a10 has been computed, and a count above 15 skips Math.Round. From
            // 1e16 on val * a10 has no fraction left to drop (or overflows), so val comes back as is.
            double a10 = Math.Pow(10, digits);
            if (digits < 0)
                digits = 0;
            if (digits > 15)
                return Math.Abs(val * a10) >= 1e16 ? val : (val > 0 ? Math.Floor(val * a10) : Math.Ceiling(val * a10)) / a10;
            if (val > 0)
                return Math.Round(Math.Floor(val * a10) / a10, digits); else return Math.Round(Math.Ceiling(val * a10) / a10, digits);
        }
        /// <summary>
        /// Upper- or lower-cases the text of one argument using the current culture. Null gives an
        /// empty string, and an error value is returned unchanged.
        /// </summary>
        private object EvaluateChangeCase(FormulaNode node, Cell cell, bool upper)
        {
            FormulaNode funcParams = (FormulaNode)node.GetChildren()[0]; object result = EvaluateOperand(funcParams, cell); if (result == null) return ""; if (result is bcm.ErrorValue) return result; if (upper) return result.ToString().ToUpper(); else return result.ToString().ToLower();
        }
        /// <summary>
        /// A scalar argument is turned into display text, and SqueezeSpaces is then applied. Null
        /// gives an empty string.
        /// </summary>
        private object EvaluateTrim(FormulaNode node, Cell cell)
        {
            FormulaNode firstPar = (FormulaNode)node.GetChildren()[0]; object first = EvaluateOperand(firstPar, cell); if (first == null) return "";
            // For an array argument, each non-null element of every inner array is replaced in
            // place with its ToString().Trim(), and the same array object is returned. This path
            // only strips leading and trailing whitespace, unlike SqueezeSpaces.
            if (first is bcm.ErrorValue) return first; if (first is Array) { Array outermost = (Array)first; for (int i1 = 0; i1 < outermost.Length; i1++) { Array inner = (Array)outermost.GetValue(i1); if (inner != null) { for (int i = 0; i < inner.Length; i++) { object temp = inner.GetValue(i); if (temp != null) inner.SetValue(temp.ToString().Trim(), i); } } } return first; } first = App.Formulas3.FormulaHelpers.ToDisplayText(first); if (first is bcm.ErrorValue) return first; return TextFunctions2.TextFormulas.SqueezeSpaces((string)first);
        }

        #endregion

    }
}
