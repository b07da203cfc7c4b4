/*
 * Searches the first row of a lookup table for a value and returns the entry at the matched column
 * in a requested row. Evaluate checks and evaluates the arguments, FindMatchIndex returns a
 * zero-based column index as a double or an error value, and FindNumericMatch handles numbers and
 * dates. For a range reference the result comes from evaluating a worksheet cell; otherwise it is
 * taken from the evaluated array of rows.
 */
using System;
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using ask;
using bcm;
using Codes3;
using Config2;
using Conversions2;
using Errors2;
using Evaluation2;
using Formulas3;


namespace LookupFunctions {
  internal class MatchFunction
  {
    internal static object Evaluate(FormulaEvaluator evaluator, FormulaNode node, Cell cell)
    {
      object lookupValue, table;
      bool isRange;
      int rowIndex;
      RangeReference range;
      bool approximate;
      object rowArgument;
      object matchType;
      double dateValue;
      int column;
      object match;
      Cell target;
      Array rows;
      Array row;
      if (node.GetChildren() == null ||
          (node.GetChildren().Count != 4 && node.GetChildren().Count != 3))
        throw new FormulaException(ErrorCode.InvalidArgumentCount,
          FeatureFlags.atbh(317214)
          + cell.GetSheet().Sheet().Name() +
          FeatureFlags.atbh(317256) + cell.GetAddress());
      lookupValue = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
      if (lookupValue == null) return ErrorValue.NA;
      table = null;
      isRange = false;
      _ = (FormulaNode)node.GetChildren()[1];
      rowIndex = -1;
      // The row argument is checked before the table is evaluated, so an invalid row number gives
      // a Value error even when the table argument is itself an error.
      rowArgument = FormulaHelpers.ConvertToDouble(evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[2], cell),
        evaluator.Context.GetSettings().Is1904DateSystem());
      if (!(rowArgument is double)) return ErrorValue.Value;
      // The row number is truncated and made zero-based: 2.7 becomes 2 and then rowIndex 1, while
      // anything below 1 leaves rowIndex at -1 or less and gives a Value error.
      rowIndex = (int)ValueConverter.ToDouble(rowArgument) - 1;
      if (rowIndex < 0) return ErrorValue.Value;
      table = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
      if (table == null) return table;
      if (table is ErrorValue) return table;
      range = default(RangeReference);
      // isRange records that the final value must be read from a worksheet cell rather than from
      // the array; a rowIndex larger than range.ahkk.hyj minus range.ahkk.hyi gives a Ref error.
      if (table is RangeReference) {
        range = (RangeReference)table;
        table = evaluator.ReadRangeValues(node,
          evaluator.Context.Worksheets().GetSheet(range.ahki), cell,
          range.ahkk.hyi, range.ahkk.hyi, range.ahkk.hyk, range.ahkk.hyl);
        isRange = true;
        if (rowIndex > range.ahkk.hyj - range.ahkk.hyi)
          return ErrorValue.Ref;
      }
      if (!(table is Array)) return ErrorValue.Ref;
      // The search stays approximate unless the fourth argument evaluates to null, a numeric zero,
      // a date whose serial number is zero, or false; a string gives a Value error, and a decimal
      // or any other type leaves it approximate.
      approximate = true;
      if (node.GetChildren().Count == 4) {
        matchType = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[3], cell);
        if (matchType == null) matchType = 0d;
        if (matchType is ErrorValue) return matchType;
        switch (Type.GetTypeCode(matchType.GetType())) {
        case TypeCode.Decimal:
          break;
        case TypeCode.Double:
          if ((double)matchType != 0d) break;
          approximate = false;
          break;
        case TypeCode.DateTime:
          dateValue = SpreadsheetUtils.DateToDouble((DateTime)matchType,
            evaluator.Context.GetSettings().Is1904DateSystem());
          if (dateValue != 0d) break;
          approximate = false;
          break;
        case TypeCode.String:
          return ErrorValue.Value;
        case TypeCode.Boolean:
          approximate = (bool)matchType;
          break;
        }
      }
      column = 0;
      match = FindMatchIndex(evaluator, lookupValue, table, approximate);
      if (match is double) {
        column = (int)ValueConverter.ToDouble(match);
        if (isRange) {
          // The target cell is at row range.ahkk.hyi plus rowIndex and column range.ahkk.hyk plus
          // the matched column; a missing cell yields null.
          target = evaluator.Context.Worksheets().GetSheet(range.ahki).GetActiveSheet().
            FindCell(range.ahkk.hyi + rowIndex, range.ahkk.hyk + column);
          if (target == null) return null;
          return evaluator.EvaluateCell(target);
        }
        rows = (Array)table;
        if (rowIndex >= rows.Length) return ErrorValue.Ref;
        row = (Array)rows.GetValue(rowIndex);
        return row.GetValue(column);
      }
      return match;
    }

    /// <summary>
    /// Searches only the first row of the table; dates become serial numbers in the workbook's date
    /// system before the numeric search, booleans match only an equal boolean, and other types give
    /// a Value error.
    /// </summary>
    private static object FindMatchIndex(FormulaEvaluator evaluator, object lookupValue, object table, bool approximate)
    {
      int found;
      string text;
      Array row;
      int index;
      double number;
      found = -1;
      if (lookupValue is ErrorValue) return lookupValue;
      switch (Type.GetTypeCode(lookupValue.GetType())) {
      case TypeCode.Double:
        return FindNumericMatch(evaluator, (double)lookupValue, (Array)table, approximate);
      case TypeCode.DateTime:
        number = SpreadsheetUtils.DateToDouble((DateTime)lookupValue, evaluator.Context.GetSettings().Is1904DateSystem());
        return FindNumericMatch(evaluator, number, (Array)table, approximate);
      case TypeCode.String:
        text = (string)lookupValue;
        // Both sides are upper-cased for a case-insensitive compare; an exact match returns at
        // once, while approximate mode remembers the last item whose text occurs inside the lookup
        // text, so "apple pie" against ["Apple", "Pie"] returns 1.
        text = text.ToUpper();
        row = (Array)((Array)table).GetValue(0);
        for (index = 0; index < row.Length; index++) {
          object item = row.GetValue(index);
          if (item == null) continue;
          string itemText = item.ToString().ToUpper();
          if (itemText == text) return (double)index;
          if (approximate && text.IndexOf(itemText) != -1) found = index;
        }
        if (approximate && found != -1) return (double)found;
        return ErrorValue.NA;
      case TypeCode.Boolean:
        bool flag = (bool)lookupValue;
        row = (Array)((Array)table).GetValue(0);
        for (index = 0; index < row.Length; index++) {
          object item = row.GetValue(index);
          if (item != null && item is bool &&
              flag == (bool)item) return (double)index;
        }
        return ErrorValue.NA;
      default:
        return ErrorValue.Value;
      }
    }

    /// <summary>
    /// Approximate mode skips items that do not convert to a double; on the first equal item it
    /// runs on over the following equal items and returns the last of that run, otherwise it
    /// returns the last index holding a smaller value, or NA if none. For example, [1, 3, 5] with
    /// lookup 4 returns 1, and [5, 5, 7] with lookup 5 returns 1.
    /// </summary>
    private static object FindNumericMatch(FormulaEvaluator evaluator, double lookupValue, Array table, bool approximate)
    {
      int found;
      Array row;
      int count, index;
      object item;
      if (approximate) {
        found = -1;
        row = (Array)table.GetValue(0);
        count = row.Length;
        for (index = 0; index < count; index++) {
          item = row.GetValue(index);
          if (item == null) continue;
          item = FormulaHelpers.ConvertToDouble(item,
            evaluator.Context.GetSettings().Is1904DateSystem());
          if (!(item is double)) continue;
          if (!(Math.Abs(lookupValue - (double)item) >= Double.Epsilon)) {
            if (index == count - 1) return (double)index;
            found = index;
            for (int next = index + 1; next != count; next++) {
              object following = row.GetValue(next);
              if (following == null) return (double)found;
              following = FormulaHelpers.ConvertToDouble(following, evaluator.Context.GetSettings().Is1904DateSystem());
              if (!(following is double)) return (double)found;
              if (!(Math.Abs(lookupValue - (double)following) < Double.Epsilon)) return (double)found;
              found = next;
            }
            return (double)found;
          }
          // This keeps the last smaller item in scan order, not the largest, so [4, 1] with lookup
          // 5 returns 1.
          if ((double)item < lookupValue) found = index;
        }
        if (found == -1) return ErrorValue.NA;
        return (double)found;
      }
      // Exact mode returns the first item equal to the lookup value after conversion, or NA.
      row = (Array)table.GetValue(0);
      for (index = 0; index < row.Length; index++) {
        item = row.GetValue(index);
        if (item != null) {
          item = FormulaHelpers.ConvertToDouble(item,
            evaluator.Context.GetSettings().Is1904DateSystem());
          if (item is double && !(Math.Abs(lookupValue - (double)item) >= Double.Epsilon))
            return (double)index;
        }
      }
      return ErrorValue.NA;
    }
  }
}
