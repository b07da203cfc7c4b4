using Evaluation2;

namespace abv
{
	/// <summary>
	/// Writes formulas of the newer token layout (the package formats) as text, in A1 form (see
	/// crp.fyo).
	/// </summary>
	internal class RichTextRenderer : bmq.fzv
	{
		internal RichTextRenderer(Runtime2.Workbook2 workbook) : base(workbook)
		{
		}

		internal string anil(Cell cell)
		{
			return GetCellFormulaText(cell);
		}

		internal string anin(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			return FormulaBytesToText(index, length, data, row, column, withEquals);
		}
	}
}
