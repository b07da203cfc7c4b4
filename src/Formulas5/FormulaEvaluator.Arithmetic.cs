/*
 * Evaluates arithmetic, statistical, database-style and financial formula nodes for
 * FormulaEvaluator. Each method takes its arguments by position from node.GetChildren() and
 * evaluates them through EvaluateNode, EvaluateNumber or the token, operator and function
 * evaluators. It converts values to doubles with FormulaHelpers.ConvertToDouble, passing the 1904
 * date setting read from Context, and returns the first ErrorValue it meets. It then computes the
 * result itself or hands the numbers to the math, statistics and finance helpers. Several methods
 * choose the calculation by comparing node.GetName() with strings from FeatureFlags.GetString, and
 * return null when no name matches.
 */
namespace Formulas5 {
    using System;
    using System.Collections;
    using App.Arrays;
    using App.Charting.Expressions;
    using App.Formulas3;
    using App.Spreadsheet;
    using App.Spreadsheet3;
    using Arrays;
    using Calc;
    using Calc.Math;
    using Config2;
    using Conversions2;
    using Criteria2;
    using Evaluation2;
    using Finance;
    using Statistics.Distributions;
    using bcm;
    using vk;

   internal partial class FormulaEvaluator {

     /// <summary>
     /// Returns (first - second) / divisor from three child nodes, for example 10, 4 and 3 give 2.
     /// </summary>
     private Object  EvaluateDifferenceRatio(FormulaNode node, Cell cell)
     {
           FormulaNode  firstNode;
           FormulaNode  secondNode;
           FormulaNode  divisorNode;
           Object   first;
           Object   second;
           Object   divisor;

           firstNode   =   (FormulaNode)node.GetChildren()[0];
           secondNode  =   (FormulaNode)node.GetChildren()[1];
           divisorNode =   (FormulaNode)node.GetChildren()[2];
           first    =   EvaluateNode(firstNode, cell);
           second   =   EvaluateNode(secondNode, cell);
           divisor  =   EvaluateNode(divisorNode, cell);

           // An empty first or second argument counts as 0, but an empty divisor cannot and ends
           // in DivideByZero before any conversion.
           if(first == null ){  first = 0d;}
           if(second == null ){  second = 0d;}
           if(divisor == null ){  return  ErrorValue.DivideByZero;}

           // Converts the arguments in order and returns the first conversion error, so an error
           // in the first argument hides one in the divisor.
           first = FormulaHelpers.ConvertToDouble(first, Context.GetSettings().IsDate1904());
           if(first is ErrorValue ){  return  first;}
           second = FormulaHelpers.ConvertToDouble(second, Context.GetSettings().IsDate1904());
           if(second is ErrorValue ){  return  second;}
           divisor = FormulaHelpers.ConvertToDouble(divisor, Context.GetSettings().IsDate1904());
           if(divisor is ErrorValue ){  return  divisor;}

           double  a   = (double)first;
           double  b   = (double)second;
           double  c   = (double)divisor;

           // A divisor that converts to exactly 0 also gives DivideByZero, matching the
           // empty-divisor case above.
           if(c == 0d ){   return ErrorValue.DivideByZero;}

           return (a-b) / c;
     }

     /// <summary>
     /// Computes ((cost - salvage) * (life - period + 1) * 2) / (life * (life + 1)) from four
     /// children, with empty cost or salvage taken as 0 and an empty life giving DivideByZero.
     /// </summary>
     private Object  EvaluateSquaredRatio(FormulaNode node, Cell cell)
     {
           FormulaNode  costNode;
           FormulaNode  salvageNode;
           FormulaNode  lifeNode;
           FormulaNode  periodNode;
           Object   cost;
           Object   salvage;
           Object   life;
           Object   period;

           costNode    =   (FormulaNode)node.GetChildren()[0];
           salvageNode =   (FormulaNode)node.GetChildren()[1];
           lifeNode    =   (FormulaNode)node.GetChildren()[2];
           periodNode  =   (FormulaNode)node.GetChildren()[3];
           cost     =   EvaluateNode(costNode, cell);
           salvage  =   EvaluateNode(salvageNode, cell);
           life     =   EvaluateNode(lifeNode, cell);
           period   =   EvaluateNode(periodNode, cell);

           if(cost == null ){  cost = 0d;}
           if(salvage == null ){  salvage = 0d;}
           if(life  ==   null ){  return  ErrorValue.DivideByZero;}

           cost = FormulaHelpers.ConvertToDouble(cost, Context.GetSettings().IsDate1904());
           if(cost is ErrorValue ){  return  cost;}
           // Each argument is converted in turn and the first ErrorValue is returned, so later
           // arguments are never checked once one fails.
           salvage = FormulaHelpers.ConvertToDouble(salvage, Context.GetSettings().IsDate1904());
           if(salvage is ErrorValue ){  return  salvage;}
           life = FormulaHelpers.ConvertToDouble(life, Context.GetSettings().IsDate1904());
           if(life is ErrorValue ){  return  life;}
           period = FormulaHelpers.ConvertToDouble(period, Context.GetSettings().IsDate1904());
           if(period is ErrorValue ){  return  period;}

           double  costValue;
           double  salvageValue;
           double  lifeValue;
           double  periodValue;
           costValue    = (double)cost;
           salvageValue = (double)salvage;
           lifeValue    = (double)life;
           periodValue  = (double)period;
           // Life of 0 would zero the denominator life * (life + 1), so it is rejected before the
           // division.
           if(lifeValue == 0d ){ return ErrorValue.DivideByZero;}
           // Only an upper bound is checked: with life 5, period 6 gives Num while period 5 still
           // computes; lower periods are not rejected here.
           if(periodValue >= lifeValue+1 ){ return ErrorValue.Num;}

           // Example: cost 1000, salvage 100, life 5, period 1 give (900 * 5 * 2) / (5 * 6) = 9000
           // / 30 = 300.
           return ((costValue-salvageValue)*(lifeValue-periodValue+1)*2) / (lifeValue * (lifeValue+1));
     }

     /// <summary>
     /// Reads three scalar numbers and one numeric array and passes them to
     /// MathFunctions.GeneralizedPowerSum, returning the first argument error unchanged.
     /// </summary>
     private Object  EvaluateForecastLinear(FormulaNode node, Cell cell)
     {
           Object   value;
           double   x;
           double   power;

           value = EvaluateNumber((FormulaNode)node.GetChildren()[0], cell);
           if (value is ErrorValue) {return value;}
           // The casts rely on EvaluateNumber yielding a double whenever it does not yield an
           // ErrorValue.
           x = (double)value;
           value = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell);
           if (value is ErrorValue) {return value;}
           power = (double)value;

           value  =   EvaluateNumber((FormulaNode)node.GetChildren()[2], cell);
           if (value is ErrorValue) {return value;}
           double step  =   (double)value;
           // The fourth argument may be a range or array, so it is evaluated as a node and
           // flattened into a double[] rather than read as one number.
           Object   coefficientsValue   =   EvaluateNode((FormulaNode)node.GetChildren()[3], cell);
           coefficientsValue = FormulaHelpers.FlattenToNumbers(coefficientsValue, cell, Context.GetSettings().IsDate1904(), true);
           if(coefficientsValue is ErrorValue ){  return coefficientsValue;}
           double[] coefficients = (double[])coefficientsValue;

           return MathFunctions.GeneralizedPowerSum(x, power, step, coefficients);
     }

     /// <summary>
     /// Filters the rows of a database array by a criteria array and aggregates one field of the
     /// matching rows, choosing the aggregate by node name; countNonEmpty turns on counting of
     /// non-empty field entries.
     /// </summary>
     private Object  EvaluateConditionalAggregate(FormulaNode node, Cell cell, bool countNonEmpty)
     {
           object[][]  database;
           int         fieldIndex;
           object[][]  criteria;
           int[]       criteriaColumns;

           // The database must evaluate to a jagged array whose row 0 holds column headers and
           // whose later rows are records.
           Object  databaseValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
           if(databaseValue == null ){ return  ErrorValue.Value;}
           if(databaseValue is ErrorValue){ return databaseValue; }
           if(databaseValue is System.Array == false) { return  ErrorValue.Value;}
           database = (object[][])databaseValue;

           Object  fieldValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
           if(fieldValue == null ){  return  ErrorValue.Value;}
           if(fieldValue is ErrorValue){ return fieldValue; }

           fieldIndex = -1;
           bool found = false;
           string[] headers;

           // headers gets one slot per database column and is filled in both branches below,
           // because the criteria headers are matched against it later.
           headers = new string[database[0].Length];
           int     column;

           // A numeric field is a 1-based column number, so 1 selects column 0; a number outside 1
           // to the column count gives Value.
           if(fieldValue is double)
           {
                 fieldIndex = (int)ValueConverter.ToDouble(fieldValue)-1;
                 if(fieldIndex < 0 || fieldIndex >= database[0].Length ) {return  ErrorValue.Value;}

                 for(column=0;column < database[0].Length;column++){ if(database[0][column] == null ){ continue;} headers[column] =  database[0][column].ToString().ToUpper(); }
           }else{

                 // A text field is matched against the headers without regard to case, by
                 // upper-casing both; the first matching column wins and no match gives Value.
                 string fieldName = fieldValue.ToString().ToUpper();

                 for(column=0;column < database[0].Length ;column++) { if(database[0][column] == null ){ continue;} headers[column] = database[0][column].ToString().ToUpper();   if(found == false && headers[column] == fieldName){ found=true;fieldIndex = column;  }}

                 if(found == false){ return  ErrorValue.Value;}
           }

           Object  criteriaValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);

           if(criteriaValue == null ){  return  ErrorValue.Value;}
           if(criteriaValue is ErrorValue){ return criteriaValue; }

           if(criteriaValue is System.Array == false) {return  ErrorValue.Value;}

           // The criteria are copied because their cells are rewritten in place below, which keeps
           // the evaluated criteria value itself unchanged.
           criteria = ArrayBroadcaster.CopyJaggedArray((object[][])criteriaValue);
           criteriaColumns = new int[criteria[0].Length];
           int     criterion;

           // Row 0 of the criteria holds headers; each is mapped to a database column index, and a
           // header missing from the database gives Value. A null header is skipped and leaves its
           // index at 0.
           for(criterion=0;criterion < criteria[0].Length;criterion++) { if(criteria[0][criterion] == null ){ continue;}

           string    header = criteria[0][criterion].ToString().ToUpper();
           found  = false;
           int    key;

           for(key=0;key < headers.Length ;key++) { if(headers[key] !=  header ){ continue;}  criteriaColumns[criterion] = key; found = true; break;}

           if(found == false ){ return  ErrorValue.Value;
           }}

           // Rewrites each non-null criteria cell into an [operator, value] pair, which the
           // matching loop reads as condition[0] and condition[1].
           for(int criteriaRowIndex = 1; criteriaRowIndex < criteria.Length; criteriaRowIndex++)
           {
                 object[] criteriaRow = criteria[criteriaRowIndex];
                 for(int cellIndex = 0; cellIndex < criteriaRow.Length; cellIndex++)
                 {
                       if(criteriaRow[cellIndex] == null ){ continue;}

                       string text = criteriaRow[cellIndex].ToString();

                       // Text starting with '=', '<' or '>' is split into operator and operand by
                       // CriteriaEvaluator, and the split result is stored without the extra
                       // wrapping below.
                       if(text.Length > 0 && (text[0] == '=' || text[0] == '<' || text[0] == '>'))
                       {
                             Object[] split = CriteriaEvaluator.SplitOperatorPrefix(text);
                             criteriaRow[cellIndex] = split;
                             continue;
                       }

                       // Other text is replaced by its parsed value only when parsing yields a
                       // non-null, non-error result; otherwise the raw text is kept.
                       if(criteriaRow[cellIndex] is string)
                       {
                             Object parsed = CriteriaEvaluator.ParseCriterionValue((string)criteriaRow[cellIndex]);
                             if(parsed != null && parsed is ErrorValue == false ){ criteriaRow[cellIndex] = parsed;}
                       }
                       // Cells without an operator prefix are wrapped with a fixed operator string
                       // taken from FeatureFlags.
                       criteriaRow[cellIndex] = new object[] {FeatureFlags.GetString(333266), criteriaRow[cellIndex]};
                 }
           }

           System.Collections.ArrayList values = new System.Collections.ArrayList();
           int     count = 0;
           int     row;

           // Scans every record after the header row; null records are skipped and never counted.
           for(row=1;row < database.Length ;row++)
           {
                 object[] record = database[row];
                 if(record == null ){ continue;}
                 bool matches = true;
                 // Criteria rows are alternatives: the loop stops at the first row whose
                 // conditions all hold. Conditions in one row must all hold, and null cells are
                 // ignored. With only a header row, the loop body never runs and every record
                 // matches.
                 for(int k=1 ; k < criteria.Length ; k++)
                 {
                       Object[] conditions = criteria[k];
                       matches = true;
                       for(int j=0 ; j < conditions.Length ; j++)
                       {
                             if(conditions[j] == null ){ continue;}
                             object[] condition = (object[])conditions[j];
                             // The criterion in column j is compared with the database column
                             // mapped from criteria header j; an error from the comparison ends
                             // the whole evaluation.
                             object result = CriteriaEvaluator.EvaluateComparisonResolved(database[row][criteriaColumns[j]], condition[1], (string)condition[0], Context.GetSettings().IsDate1904());
                             if(result is ErrorValue ){ return result;}
                             if((bool)result == false) { matches=false; break;}
                       }
                       if(matches){ break;}
                 }
                 if(matches == false ){ continue;}

                 // Only matching records with a non-null entry in the chosen field contribute to
                 // count and values.
                 Object  fieldEntry = record[fieldIndex];
                 if(fieldEntry == null ){ continue;}
                 if(countNonEmpty){ ++count;}
                 // For this name, raw entries are collected without conversion, and a second
                 // matching entry ends the scan at once with Num.
                 if(node.GetName() == FeatureFlags.GetString(333272))
                 { values.Add(fieldEntry); if(values.Count > 1) { return ErrorValue.Num;} continue; }

                 // Entries that do not convert to a number are skipped silently rather than
                 // returned as errors, so values holds only doubles.
                 fieldEntry = FormulaHelpers.ConvertToDouble(fieldEntry, Context.GetSettings().IsDate1904());
                 if(fieldEntry is ErrorValue){continue;}
                 values.Add(fieldEntry);
           }

           string name = node.GetName();

           // Returns the number of matched numeric entries; the next name returns count, which
           // stays 0 unless countNonEmpty was set.
           if(name == FeatureFlags.GetString(333284)){ return (double)values.Count;}
           if(name == FeatureFlags.GetString(333300)){ return (double)count;}
           // This name requires exactly one collected value: none gives Value, more than one gives
           // Num.
           if(name == FeatureFlags.GetString(333318))
           {
                 if(values.Count == 0) {return  ErrorValue.Value;}
                 if(values.Count > 1) {  return ErrorValue.Num;}
                 return values[0];
           }

           // With no matched numbers, five of the aggregates give DivideByZero and the remaining
           // ones give 0.
           if(values.Count == 0)
           {
                 if(name == FeatureFlags.GetString(333330) || name == FeatureFlags.GetString(333350) || name == FeatureFlags.GetString(333366) || name == FeatureFlags.GetString(333384) || name == FeatureFlags.GetString(333396))
                 {  return  ErrorValue.DivideByZero;}
                 return 0d;
           }

           // The unboxing casts rely on values holding only doubles produced by ConvertToDouble
           // above.
           double[] numbers = new double[values.Count];
           for(int i=0 ; i < values.Count ; ++i){ numbers[i] = (double)values[i];}

           if(name == FeatureFlags.GetString(333410)){ return DistributionFunctions.StridedMean(numbers,1,numbers.Length);}
           if(name == FeatureFlags.GetString(333430)){ return DistributionFunctions.Maximum(numbers);}
           if(name == FeatureFlags.GetString(333442)){ return DistributionFunctions.Minimum(numbers);}
           if(name == FeatureFlags.GetString(333454)){ return DistributionFunctions.Product(numbers);}
           if(name == FeatureFlags.GetString(333474)){ return DistributionFunctions.SampleStdDev(numbers);}
           if(name == FeatureFlags.GetString(333490)){ return DistributionFunctions.PopulationStdDev(numbers);}
           if(name == FeatureFlags.GetString(333508)){ return DistributionFunctions.TotalSum(numbers);}
           if(name == FeatureFlags.GetString(333520)){ return DistributionFunctions.SampleVariance(numbers);}
           if(name == FeatureFlags.GetString(333532)){ return DistributionFunctions.PopulationVariance(numbers);}

           // Null means the node name matched none of the aggregates handled here.
           return null;
     }

     /// <summary>
     /// Passes a scalar first argument and a flattened numeric array second argument to
     /// FinancialFunctions2.CompoundGrowthFactor.
     /// </summary>
     private Object  EvaluateScalarWithArray(FormulaNode node, Cell cell)
     {
           Object    principal = EvaluateNumber((FormulaNode)node.GetChildren()[0], cell);
           if (principal is ErrorValue) {return principal;}

           FormulaNode ratesNode  =   (FormulaNode)node.GetChildren()[1];

           Object   ratesValue   =   EvaluateNode(ratesNode, cell);

           // The rates may be a single value, a range or an array; flattening turns any of them
           // into a double[] or an ErrorValue.
           ratesValue = FormulaHelpers.FlattenToNumbers(ratesValue, cell, Context.GetSettings().IsDate1904(), true);
           if(ratesValue is ErrorValue ){  return ratesValue;}

           double[]  rates = (double[])ratesValue;
           return FinancialFunctions2.CompoundGrowthFactor((double)principal, rates);
     }

     /// <summary>
     /// Evaluates argumentCount children and then computes a regression intercept or slope from the
     /// first two, selected by node name.
     /// </summary>
     private Object  EvaluateArrayPairOperation(FormulaNode node, Cell cell, int argumentCount)
     {
           Object[]     arguments;
           int          i;
           FormulaNode  argumentNode;
           Object       value;

           arguments = new object[argumentCount];
           // Stops at the first argument that evaluates to an error, so later arguments are not
           // evaluated.
           for(i=0;i < argumentCount;i++){ argumentNode = (FormulaNode)node.GetChildren()[i]; value = EvaluateNode(argumentNode, cell); if(value is ErrorValue ){ return value;}
                 arguments[i] = value; }

           // CollectNumericPairs turns the first two arguments into an object[] holding two
           // double[], which replaces the arguments array.
           Object   pairs = FormulaHelpers.CollectNumericPairs(arguments[0], arguments[1], Context.GetSettings());
           if(pairs is ErrorValue ){  return  pairs;}
           arguments = (object[])pairs;

           string name = node.GetName();
           // Both functions take the arrays in argument order, first argument then second.
           if(name == FeatureFlags.GetString(333546)){  return DistributionFunctions.RegressionIntercept((double[])arguments[0],(double[])arguments[1]);}
           if(name == FeatureFlags.GetString(333568)){  return DistributionFunctions.LinearRegressionSlope((double[])arguments[0],(double[])arguments[1]);}

           return null;
     }

     /// <summary>
     /// Flattens every argument to numbers, maps the node name to an index from 0 to 8 and runs the
     /// statistic or financial function for that index.
     /// </summary>
     private Object  EvaluateStatisticByName(FormulaNode node, Cell cell, int argumentCount)
     {
           Object[]     arguments;
           int          i;
           FormulaNode  argumentNode;
           Object       value;
           string       name;
           int          index;

           arguments = new object[argumentCount];
           // Every child is flattened here, including those that cases 1, 2, 7 and 8 read again as
           // scalars, so an error in any argument ends evaluation before the switch.
           for(i=0;i < argumentCount;i++){ argumentNode = (FormulaNode)node.GetChildren()[i]; value = EvaluateNode(argumentNode, cell); value = FormulaHelpers.FlattenToNumbers(value, cell, Context.GetSettings().IsDate1904(), false); if(value is ErrorValue ){ return value;}
                 arguments[i] = value;}

           name = node.GetName();

           // A null name or a name outside the nine handled here returns null.
           if(name == null){return null;}
           if(name == FeatureFlags.GetString(333582)) {index = 0;}
           else if(name == FeatureFlags.GetString(333596)) {index = 1;}
           else if(name == FeatureFlags.GetString(333608)) {index = 2;}
           else if(name == FeatureFlags.GetString(333634)) {index = 3;}
           else if(name == FeatureFlags.GetString(333648)) {index = 4;}
           else if(name == FeatureFlags.GetString(333668)) {index = 5;}
           else if(name == FeatureFlags.GetString(333688)) {index = 6;}
           else if(name == FeatureFlags.GetString(333706)) {index = 7;}
           else if(name == FeatureFlags.GetString(333726)) {index = 8;}
           else{ return null;}

           switch(index)
           {
           case 0: return DistributionFunctions.Covariance((double[])arguments[0],(double[])arguments[1]);

           // The finance and reinvest rates are evaluated again as single numbers, since only the
           // first argument is used in its flattened form.
           case 1: {
                 Object financeRate = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell); if(financeRate is ErrorValue ){ return financeRate;}
                 Object reinvestRate = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell); if(reinvestRate is ErrorValue ){ return reinvestRate;}
                 return FinancialFunctions2.ModifiedInternalRateOfReturn((double[])arguments[0],(double)financeRate,(double)reinvestRate);
           }
           // With a third argument this case calls Percentile with a significance value; with two
           // it calls PercentRank.
           case 2: {
                 Object position = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell); if(position is ErrorValue ){ return position;}
                 if(node.GetChildren().Count >= 3)
                 {
                       Object significance = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell); if(significance is ErrorValue ){ return significance;}
                       return DistributionFunctions.Percentile((double[])arguments[0],(double)position,(double)significance);
                 }
                 return DistributionFunctions.PercentRank((double[])arguments[0],(double)position);
           }
           case 3: return DistributionFunctions.RegressionStandardError((double[])arguments[0],(double[])arguments[1]);
           // Cases 4 to 6 pair elements by position, so arrays of different lengths give
           // NotAvailable before the helper is called.
           case 4: if(((double[])arguments[0]).Length !=((double[])arguments[1]).Length ) return ErrorValue.NotAvailable; return (object)MathFunctions.SumOfSquaresDifference((double[])arguments[0],(double[])arguments[1]);
           case 5: if(((double[])arguments[0]).Length !=((double[])arguments[1]).Length ) return ErrorValue.NotAvailable; return (object)MathFunctions.SumOfSquaresSum((double[])arguments[0],(double[])arguments[1]);
           case 6: if(((double[])arguments[0]).Length !=((double[])arguments[1]).Length ) return ErrorValue.NotAvailable; return (object)MathFunctions.SumSquaredDeviations((double[])arguments[0],(double[])arguments[1]);
           case 7: {
                 Object portion = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell); if(portion is ErrorValue ){ return portion;}
                 return DistributionFunctions.TrimmedMean((double[])arguments[0],(double)portion);
           }
           // With a third argument the sigma is passed to ZTestPValue; without it
           // OneSampleZTestPValue is used.
           case 8: {
                 Object mean = EvaluateNumber((FormulaNode)node.GetChildren()[1], cell); if(mean is ErrorValue ){ return mean;}
                 if(node.GetChildren().Count >= 3)
                 {
                       Object sigma = EvaluateNumber((FormulaNode)node.GetChildren()[2], cell); if(sigma is ErrorValue ){ return sigma;}
                       return DistributionFunctions.ZTestPValue((double[])arguments[0],(double)mean,(double)sigma);
                 }
                 return DistributionFunctions.OneSampleZTestPValue((double[])arguments[0],(double)mean);
           }
           }

           return null;
     }

     /// <summary>
     /// Reads cost, salvage, life and period plus an optional fifth factor that defaults to 2, and
     /// passes them to FinancialFunctions2.LimitedDepreciation.
     /// </summary>
     private Object  EvaluateDistributionFunction(FormulaNode node, Cell cell)
     {
           FormulaNode  costNode    =   (FormulaNode)node.GetChildren()[0];
           FormulaNode  salvageNode =   (FormulaNode)node.GetChildren()[1];
           FormulaNode  lifeNode    =   (FormulaNode)node.GetChildren()[2];
           FormulaNode  periodNode  =   (FormulaNode)node.GetChildren()[3];
           Object   cost     =   EvaluateNode(costNode, cell);
           Object   salvage  =   EvaluateNode(salvageNode, cell);
           Object   life     =   EvaluateNode(lifeNode, cell);
           Object   period   =   EvaluateNode(periodNode, cell);

           // Empty cost, salvage or period count as 0, but an empty life gives DivideByZero, like
           // a life that converts to 0 below.
           if(cost == null ){  cost = 0d;}
           if(salvage ==   null ){  salvage = 0d;}
           if(life ==   null ){  return  ErrorValue.DivideByZero;}
           if(period ==   null ){  period = 0d;}

           cost = FormulaHelpers.ConvertToDouble(cost, Context.GetSettings().IsDate1904());
           if(cost is ErrorValue ){  return  cost;}
           salvage = FormulaHelpers.ConvertToDouble(salvage, Context.GetSettings().IsDate1904());
           if(salvage is ErrorValue ){  return  salvage;}
           life = FormulaHelpers.ConvertToDouble(life, Context.GetSettings().IsDate1904());
           if(life is ErrorValue ){  return  life;}
           period = FormulaHelpers.ConvertToDouble(period, Context.GetSettings().IsDate1904());
           if(period is ErrorValue ){  return  period;}

           double  costValue;
           double  salvageValue;
           double  lifeValue;
           double  periodValue;
           costValue    = (double)cost;
           salvageValue = (double)salvage;
           lifeValue    = (double)life;
           if(lifeValue == 0d ){ return ErrorValue.DivideByZero;}
           periodValue  = (double)period;
           double factor = 2d;

           // The factor is read only when a fifth child exists; otherwise it stays 2.
           if(node.GetChildren().Count>4)
           {

                 FormulaNode factorNode = (FormulaNode)node.GetChildren()[4];

                 Object  factorValue = EvaluateNode(factorNode, cell);
                 factorValue = FormulaHelpers.ConvertToDouble(factorValue, Context.GetSettings().IsDate1904());

                 // A conversion result of null sets the factor to 0 rather than keeping the
                 // default of 2.
                 if(factorValue == null ){ factor = 0d;} else
                 {if(factorValue is ErrorValue ){  return factorValue;}
                 factor  = (double)factorValue;}
           }

           return FinancialFunctions2.LimitedDepreciation(costValue, salvageValue, lifeValue, periodValue, factor);
     }

     /// <summary>
     /// When node data byte 0 is 3, evaluates two operands and combines them with
     /// MathOps.AddOrSubtract using true; otherwise evaluates a single operand.
     /// </summary>
     private Object  EvaluateComparison(FormulaNode node, Cell cell)
     {
           Object  left  = null;
           Object  right = null;

           if(node.GetData()[0] == 3){

                 FormulaNode  leftNode   =   (FormulaNode)node.GetChildren()[0];
                 FormulaNode  rightNode  =   (FormulaNode)node.GetChildren()[1];
                 // An operand node of any other kind evaluates to null, which is passed on to
                 // AddOrSubtract as it is.
                 switch(leftNode.GetNodeKind())
                 {
                 default:
                 left   = null;
                 break;
                 case NodeKind.Token:
                 left = EvaluateToken(leftNode, cell);
                 break;
                 case NodeKind.Operator:
                 left = EvaluateByOpCode(leftNode, cell);
                 break;
                 case NodeKind.Function:
                 left = EvaluateFunction(leftNode, cell);
                 break;
                 }
                 switch(rightNode.GetNodeKind())
                 {
                 default:
                 right = null;
                 break;
                 case NodeKind.Token:
                 right = EvaluateToken(rightNode, cell);
                 break;
                 case NodeKind.Operator:
                 right = EvaluateByOpCode(rightNode, cell);
                 break;
                 case NodeKind.Function:
                 right = EvaluateFunction(rightNode, cell);
                 break;
                 }

                 // When the workbook treats text as zero, string operands become 0 before the
                 // operation. This needs a cell, so with a null cell strings pass through
                 // unchanged.
                 if ( (cell != null) &&  cell.GetSheet().GetWorkbook().IsTextTreatedAsZero() )
                 {
                       if ( (left != null) && (left is string ))
                             left =0d;
                       if ( (right != null) && (right is string ))
                             right =0d;
                 }

                 return MathOps.AddOrSubtract(Context, left, right, true);
           }

           // Single-operand form: a token is converted to a double, while operator and function
           // results are returned as evaluated.
           FormulaNode operand  =   (FormulaNode)node.GetChildren()[0];

           switch(operand.GetNodeKind())
           {
           default:

           return null;

           case NodeKind.Token:

           Object value = EvaluateToken(operand, cell);
           value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().IsDate1904());
           return value;

           case NodeKind.Operator:

           return EvaluateByOpCode(operand, cell);

           case NodeKind.Function:

           return EvaluateFunction(operand, cell);
           }
     }

     /// <summary>
     /// When node data byte 0 is 4, combines two operands with MathOps.AddOrSubtract using false;
     /// otherwise negates a single operand according to its type.
     /// </summary>
     private Object  EvaluateNegation(FormulaNode node, Cell cell)
     {
           Object       value;
           object[][]   rows;
           int          rowIndex;

           if(node.GetData()[0] == 4){

                 FormulaNode  leftNode   =   (FormulaNode)node.GetChildren()[0];
                 FormulaNode  rightNode  =   (FormulaNode)node.GetChildren()[1];
                 Object  left ;

                 switch(leftNode.GetNodeKind())
                 {
                 default:
                 left   = null;
                 break;
                 case NodeKind.Token:left = EvaluateToken(leftNode, cell); break;
                 case NodeKind.Operator:left = EvaluateByOpCode(leftNode, cell); break;
                 case NodeKind.Function:left = EvaluateFunction(leftNode, cell); break;
                 }
                 Object  right ;

                 switch(rightNode.GetNodeKind())
                 {
                 default:
                 right = null;
                 break;
                 case NodeKind.Token:right = EvaluateToken(rightNode, cell); break;
                 case NodeKind.Operator:right = EvaluateByOpCode(rightNode, cell); break;
                 case NodeKind.Function:right = EvaluateFunction(rightNode, cell); break;
                 }

                 return MathOps.AddOrSubtract(Context, left, right, false);
           }

           // The unary form handles operator, function and token operands differently; the token
           // case leaves the switch and is handled after it.
           FormulaNode operand  =   (FormulaNode)node.GetChildren()[0];

           switch(operand.GetNodeKind())
           {
           default:

           return null;

           case NodeKind.Token:

           break;

           case NodeKind.Operator:

           // An empty operator result negates to 0 and errors pass through. Dates become serial
           // numbers, using the 1904 setting, before negation; true gives -1, false 0 and text
           // gives Value.
           value = EvaluateByOpCode(operand, cell);

                 if(value == null){return 0d;}if(value is ErrorValue ){ return  value;}
                 switch(Type.GetTypeCode( value.GetType()))
                 {
                       case TypeCode.Double : return  (double)(-1)*((double)value);
                       case TypeCode.DateTime : return (double)(-1)*(SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().IsDate1904()));
                       case TypeCode.String : return ErrorValue.Value;
                       case TypeCode.Boolean : if((bool)value == true ){ return (double)-1;}return 0d;
                       // An array result is negated only when HasNamedParent(operand) is true, and
                       // on a copy; null elements stay null and non-numeric ones become Value.
                       default :   { if(   value is Object[][] && HasNamedParent(operand) == true ) {
                                                     rows = ArrayBroadcaster.CopyJaggedArray((object[][])value ); foreach (object[] o in rows) {   for(int i=0;i < o.Length ;i++)
                                                     { object element = o[i]; if(element != null ){
                                                     switch(Type.GetTypeCode( element.GetType())) {
                                                                case TypeCode.Double : o[i] = (double)(-1) *((double)element);continue;
                                                                case TypeCode.DateTime : o[i] = (double)(-1)*(SpreadsheetUtils.DateToDouble((DateTime)element, Context.GetSettings().IsDate1904()));continue;
                                                                case TypeCode.Boolean : if((bool)element == true ) o[i]=-1d; else o[i] =0d ; continue;
                                                                default: o[i]=ErrorValue.Value ; continue;
                                                                                    }}}               }  return rows; } return ErrorValue.Value ; }
                 }

           // Function results get no date or array handling: only doubles and booleans negate, and
           // any other type gives Value.
           case NodeKind.Function:
           value = EvaluateFunction(operand, cell);
           if(value == null){return 0d;}if(value is ErrorValue ){ return  value;}
                 switch(Type.GetTypeCode( value.GetType()))
                 {
                       case TypeCode.String : return ErrorValue.Value ;
                       case TypeCode.Double : return  (double)(-1)*((double)value);
                       case TypeCode.Boolean : if((bool)value == true ){ return (double)-1;}return 0d;
                       default : return ErrorValue.Value ;
                 }
           }

           // Token operands: text negates only when IsFormattedNumber accepts it, so a string such
           // as "12" gives -12 while other text gives Value.
           value = EvaluateToken(operand, cell);

           if(value == null){return 0d;}if(value is ErrorValue ){ return  value;}
           switch(Type.GetTypeCode( value.GetType()))
           {
              case TypeCode.Double : return  (double)(-1)*((double)value);
              case TypeCode.DateTime : return (double)(-1)*(SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().IsDate1904()));
              case TypeCode.String : if(WorkbookUtilities.IsFormattedNumber((string)value)){ return (double)(-1)*(Double.Parse((string)value)) ;} return ErrorValue.Value ;
              case TypeCode.Boolean  : if((bool)value == true ){ return (double)-1;}return (double)0;
           }

           // Array tokens are negated element by element on a copy, without the HasNamedParent
           // condition used for operator results.
           if(value is Object[][] == false){ return ErrorValue.Value ;}
           rows = ArrayBroadcaster.CopyJaggedArray((object[][])value ); for( rowIndex = 0 ; rowIndex < rows.Length ; rowIndex++){ Object[] o = rows[rowIndex];
                 for(int  i = 0 ; i <  o.Length ; i++){ Object element = o[i];  if(element != null){ switch(Type.GetTypeCode( element.GetType())) {
                                                                case TypeCode.Double : o[i] = (double)(-1) *((double)element);continue;
                                                                case TypeCode.DateTime : o[i]= (double)(-1)*(SpreadsheetUtils.DateToDouble((DateTime)element, Context.GetSettings().IsDate1904()));continue;
                                                                case TypeCode.Boolean : if((bool)element == true ) o[i]=-1d; else o[i]=0d ; continue;
                                                                default: o[i]=ErrorValue.Value ; continue;
                                                                                    }}}               }
           return rows;
     }

     /// <summary>
     /// Multiplies two operands, sending array operands to ArrayHelpers.ApplyPairwiseRows and
     /// rounding scalar products through decimal.
     /// </summary>
     private Object  EvaluateProduct(FormulaNode node, Cell cell)
     {
           Object  left  = null;
           Object  right = null;

           FormulaNode  leftNode   =   (FormulaNode)node.GetChildren()[0];
           FormulaNode  rightNode  =   (FormulaNode)node.GetChildren()[1];
           switch(leftNode.GetNodeKind())
           {
           default:
           left   = null;
           break;
           case NodeKind.Token:
           left = EvaluateToken(leftNode, cell);
           break;
           case NodeKind.Operator:
           left = EvaluateByOpCode(leftNode, cell);
           break;
           case NodeKind.Function:
           left = EvaluateFunction(leftNode, cell);
           break;
           }
           switch(rightNode.GetNodeKind())
           {
           default:
           right = null;
           break;
           case NodeKind.Token:
           right = EvaluateToken(rightNode, cell);
           break;
           case NodeKind.Operator:
           right = EvaluateByOpCode(rightNode, cell);
           break;
           case NodeKind.Function:
           right = EvaluateFunction(rightNode, cell);
           break;
           }

           // An empty left operand counts as 0. If the left operand is an array, the pair goes to
           // ApplyPairwiseRows before the right side is checked or converted.
           if(left == null){left = 0d ;}else { if(left is Array == true){ return ArrayHelpers.ApplyPairwiseRows(Context, left, right);} left = FormulaHelpers.ConvertToDouble(left, Context.GetSettings().IsDate1904()); } if(left is ErrorValue ){  return  left;}
           // An empty right operand makes the result 0, even when the left side is a number. An
           // array on the right is paired with the already converted left value.
           if(right == null){return  0d;} if(right is Array==true){ return ArrayHelpers.ApplyPairwiseRows(Context, left, right);} right = FormulaHelpers.ConvertToDouble(right, Context.GetSettings().IsDate1904()); if(right is ErrorValue) {return right;}

           double  a   = (double)left;
           double  b   = (double)right;
           double  product =  a * b;

           // Products smaller in magnitude than the decimal range go through Convert.ToDecimal,
           // which rounds off binary noise such as 0.1 * 3 giving 0.30000000000000004; larger
           // products are returned unchanged.
           if(Math.Abs(product) < 7.922816251426434e+28)
            return  (double)Convert.ToDecimal(product);

           return product;
     }

     /// <summary>
     /// Divides the left operand by the right through MathOps.Divide, or through
     /// ArrayHelpers.ApplyInPlaceRows when either side is an array.
     /// </summary>
     private Object  EvaluateEqualityCheck(FormulaNode node, Cell cell)
     {
           Object  left = null;

           FormulaNode  leftNode   =   (FormulaNode)node.GetChildren()[0];
           FormulaNode  rightNode  =   (FormulaNode)node.GetChildren()[1];

           switch(leftNode.GetNodeKind())
           {
           default:
           left   = null;
           break;
           case NodeKind.Token:
           left = EvaluateToken(leftNode, cell);
           break;
           case NodeKind.Operator:
           left = EvaluateByOpCode(leftNode, cell);
           break;
           case NodeKind.Function:
           left = EvaluateFunction(leftNode, cell);
           break;
           }
           // An empty left operand counts as 0, and a left error is returned before the right
           // operand is evaluated at all.
           if(left == null){left = 0d;}
           if(left is ErrorValue){ return  left;}

           Object  right;

           switch(rightNode.GetNodeKind())
           {
           default:
           right = null;
           break;
           case NodeKind.Token:
           right = EvaluateToken(rightNode, cell);
           break;
           case NodeKind.Operator:
           right = EvaluateByOpCode(rightNode, cell);
           break;
           case NodeKind.Function:
           right = EvaluateFunction(rightNode, cell);
           break;
           }
           // An empty right operand is an empty divisor and gives DivideByZero.
           if(right == null){return  ErrorValue.DivideByZero;}
           if(right is ErrorValue){ return right;}

           if(left is Array == false && right is Array == false)
                return MathOps.Divide(Context, left, right);

           return ArrayHelpers.ApplyInPlaceRows(Context, left, right);
     }

     /// <summary>
     /// Builds a time of day as a fraction of 24 hours from hour, minute and second arguments,
     /// carrying overflow upward and wrapping past a day.
     /// </summary>
     private Object  EvaluateTimeFromParts(FormulaNode node, Cell cell)
     {
           Object[]  parts;
           int       i;

           parts = new object[3];
           // Each part is converted and its first error returned. Numbers are truncated to int,
           // and a date value supplies its own hour, minute or second according to the part's
           // position.
           for(i = 0;i < 3;i++){ FormulaNode partNode  =   (FormulaNode)node.GetChildren()[i];
                 parts[i] = EvaluateNode(partNode, cell);  parts[i] = FormulaHelpers.ConvertToDouble(parts[i], Context.GetSettings().IsDate1904()); if(parts[i] is ErrorValue ){ return parts[i];}
                 switch(Type.GetTypeCode( parts[i].GetType()))
                 {

                       case TypeCode.Double : parts[i] = (int)ValueConverter.ToDouble(parts[i]);break;
                       case TypeCode.DateTime : switch(i) {  case  0 :parts[0] =((DateTime)parts[0]).Hour;break; case 1 : parts[1]=((DateTime)parts[1]).Minute;break; case 2 : parts[2] =((DateTime)parts[2]).Second;break; }     break;
                       default : return ErrorValue.Value ;

                 }
           }

           int hours   =  (int)parts[0];
           int minutes =  (int)parts[1];
           int seconds =  (int)parts[2];

           // Excess seconds carry into minutes and excess minutes into hours, after which hours
           // wrap at 24. Example: 25, 61, 61 become 2:02:01, giving 7321 / 86400, about 0.0847.
           minutes = minutes + (seconds/60); seconds = seconds % 60;
           hours   = hours   + (minutes/60); minutes = minutes % 60;
           hours   = hours   % 24;

           // Integer division truncates toward zero and % keeps the sign, so 1, -30, 0 gives 1800
           // / 86400, while 0, 0, -30 gives a negative fraction.
           double fraction =  (((double)hours)*3600+((double)minutes)* 60+((double)seconds))/86400;
           // Only a negative total is rejected with Num; a mix of signs that nets to zero or above
           // still yields a time.
           if(fraction < 0){ return ErrorValue.Num;}
           return fraction;
     }
    }
}
