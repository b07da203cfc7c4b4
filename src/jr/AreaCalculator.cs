namespace jr
{
	/// <summary>
	/// Writes formulas as text in A1 form, in the token layout of the workbook (see crp.FormulaTextWriter).
	/// </summary>
	internal class AreaCalculator : crp.FormulaTextWriter
	{
		internal AreaCalculator(Runtime2.Workbook2 workbook) : base(workbook, workbook.GetWorkbook().IsModernLayout(), false)
		{
		}

		internal string FormatResult(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			return FormulaBytesToText(index, length, data, row, column, withEquals);
		}
	}
}
