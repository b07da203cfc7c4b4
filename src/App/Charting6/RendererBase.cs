/*
 * Base for cell renderers: subclasses supply Render, which draws into a rectangle and may return
 * null, and CanRender. The static ComputeValue turns a CellData limit into a value for one cell.
 * It first evaluates the limit's own bytes. Depending on the limit's kind, it may then build a
 * formula text from the extent's first and last cell addresses, evaluate it at the cell's row and
 * column, and combine it with or replace the first result. Derived minimums and maximums are
 * cached in the CellData's cachedMin and cachedMax.
 */
using System.Text;

namespace App.Charting6 
{
    abstract class RendererBase 
    {
        [Markup2.FlagAttribute(true)]
        public abstract zw.DrawingGroup Render(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle);
        [Markup2.FlagAttribute(true)]
        public abstract bool CanRender();
        /// <summary>
        /// Returns an object that callers cast to double. For kinds other than 1, 2, 4, 5, 6 and 7,
        /// the evaluated bytes are returned unchanged.
        /// </summary>
        public static object ComputeValue(Evaluation2.Cell cell, App.Charting.Data.CellData data, Geometry3.Extent extent, EngineRouter.EngineWrapper engine) 
        {
            object result = null;
            // Any failure here leaves result null, and the kind-specific step still runs.
            try 
            {
                App.Charting.Expressions.FormulaNode valueNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, data.GetBytes(), (int)-1);
                result = engine.EvaluateFormula(valueNode, cell);
            }
            catch 
            {
            }
            // Kind 5 divides the first result by 100, so 50 becomes 0.5, and writes it with
            // invariant formatting into a formula text alongside the extent's start and end
            // addresses. Evaluating that text replaces the result, and nothing is cached.
            if (data.GetKind() == (btf.BtfKind)5) 
            {
                string percentText = Config2.FeatureFlags.atbh(272048) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowStart, extent.ColumnStart) + Config2.FeatureFlags.atbh(272076) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowEnd, extent.ColumnEnd) + Config2.FeatureFlags.atbh(272082) + global::Formatting2.InvariantFormat.FormatDoubleInvariant((double)((double)result/100)) + Config2.FeatureFlags.atbh(272088);
                byte[] percentBytes = cell.GetSheet().GetWorkbook().GetFormulaService().EvaluateToBytes(percentText, (int)cell.GetRow(), (int)cell.GetColumn(), (ayp.ArgumentClass) 0, (cet.BorderStyle2) 1, true, false);
                App.Charting.Expressions.FormulaNode percentNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, percentBytes, (int)0);
                result = engine.EvaluateFormula(percentNode, cell);
            }
            else if (data.GetKind() == (btf.BtfKind)4) 
            {
                // Kind 4 interpolates from the extent's maximum toward its minimum, using the
                // first result as a percentage. Each end is computed once and cached.
                double minimum;
                double maximum;
                // The double.MinValue sentinel set by the CellData constructors means no minimum
                // has been stored yet.
                if (data.cachedMin == double.MinValue) 
                {
                    string minText = Config2.FeatureFlags.atbh(272094) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowStart, extent.ColumnStart) + Config2.FeatureFlags.atbh(272108) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowEnd, extent.ColumnEnd) + Config2.FeatureFlags.atbh(272114);
                    byte[] minBytes = cell.GetSheet().GetWorkbook().GetFormulaService().EvaluateToBytes(minText, (int)cell.GetRow(), (int)cell.GetColumn(), (ayp.ArgumentClass) 0, (cet.BorderStyle2) 1, true, false);
                    App.Charting.Expressions.FormulaNode minNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, minBytes, (int)0);
                    minimum = (double)engine.EvaluateFormula(minNode, cell);
                    data.cachedMin = minimum;
                }
                else 
                {
                    minimum = data.cachedMin;
                }
                if (data.cachedMax == double.MaxValue) 
                {
                    string maxText = Config2.FeatureFlags.atbh(272120) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowStart, extent.ColumnStart) + Config2.FeatureFlags.atbh(272134) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowEnd, extent.ColumnEnd) + Config2.FeatureFlags.atbh(272140);
                    byte[] maxBytes = cell.GetSheet().GetWorkbook().GetFormulaService().EvaluateToBytes(maxText, (int)cell.GetRow(), (int)cell.GetColumn(), (ayp.ArgumentClass) 0, (cet.BorderStyle2) 1, true, false);
                    App.Charting.Expressions.FormulaNode maxNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, maxBytes, (int)0);
                    maximum = (double)engine.EvaluateFormula(maxNode, cell);
                    data.cachedMax = maximum;
                }
                else 
                {
                    maximum = data.cachedMax;
                }
                // Example: minimum 0, maximum 200 and a first result of 25 give (0-200)*0.25+200 =
                // 150; a first result of 0 gives the maximum and 100 gives the minimum.
                result = (double)(((minimum - maximum) * ((double) ((double) result/100))) + maximum);
            }
            else if (data.GetKind() == (btf.BtfKind)1 || data.GetKind() == (btf.BtfKind)6) 
            {
                // Kinds 1 and 6 ignore the first result and return the cached minimum, evaluating
                // and storing it on first use.
                if (data.cachedMin != double.MinValue) 
                {
                    result = data.cachedMin;
                }
                else 
                {
                    string minText = Config2.FeatureFlags.atbh(272172) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowStart, extent.ColumnStart) + Config2.FeatureFlags.atbh(272186) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowEnd, extent.ColumnEnd) + Config2.FeatureFlags.atbh(272192);
                    byte[] minBytes = cell.GetSheet().GetWorkbook().GetFormulaService().EvaluateToBytes(minText, (int)cell.GetRow(), (int)cell.GetColumn(), (ayp.ArgumentClass) 0, (cet.BorderStyle2) 1, true, false);
                    App.Charting.Expressions.FormulaNode minNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, minBytes, (int)0);
                    result = engine.EvaluateFormula(minNode, cell);
                    data.cachedMin = (double)result;
                }
            }
            else if (data.GetKind() == (btf.BtfKind)2 || data.GetKind() == (btf.BtfKind)7) 
            {
                // Kinds 2 and 7 do the same with the maximum, using cachedMax.
                if (data.cachedMax != double.MaxValue) 
                {
                    result = data.cachedMax;
                }
                else 
                {
                    string maxText = Config2.FeatureFlags.atbh(272146) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowStart, extent.ColumnStart) + Config2.FeatureFlags.atbh(272160) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(extent.RowEnd, extent.ColumnEnd) + Config2.FeatureFlags.atbh(272166);
                    byte[] maxBytes = cell.GetSheet().GetWorkbook().GetFormulaService().EvaluateToBytes(maxText, (int)cell.GetRow(), (int)cell.GetColumn(), (ayp.ArgumentClass) 0, (cet.BorderStyle2) 1, true, false);
                    App.Charting.Expressions.FormulaNode maxNode = cell.GetSheet().GetWorkbook().GetFormulaService().BuildFormula(cell, maxBytes, (int)0);
                    result = engine.EvaluateFormula(maxNode, cell);
                    data.cachedMax = (double)result;
                }
            }
            return result;
        }
    }
}
