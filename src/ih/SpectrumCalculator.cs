namespace ih
{
	/// <summary>
	/// Writes formulas as text in R1C1 form, in the token layout of the workbook (see crp.FormulaTextWriter).
	/// </summary>
	internal class SpectrumCalculator : crp.FormulaTextWriter
	{
		internal SpectrumCalculator(Runtime2.Workbook2 workbook) : base(workbook, workbook.GetWorkbook().IsModernLayout(), true)
		{
		}

		internal string FormatResult(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			return FormulaBytesToText(index, length, data, row, column, withEquals);
		}
	}
}
