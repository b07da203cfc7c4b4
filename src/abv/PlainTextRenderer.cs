using Evaluation2;

namespace abv
{
	/// <summary>
	/// Writes formulas of the older token layout as text, in A1 form (see crp.fyo).
	/// </summary>
	internal class PlainTextRenderer : crp.fyo
	{
		internal PlainTextRenderer(Runtime2.Workbook2 workbook) : base(workbook)
		{
		}

		internal string amqw(Cell cell)
		{
			return GetCellFormulaText(cell);
		}

		internal string amqy(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			return FormulaBytesToText(index, length, data, row, column, withEquals);
		}
	}
}
