using System.Text;
using App.Charting.Expressions;
using Evaluation2;

namespace bmq
{
	/// <summary>
	/// Writes formulas of the newer token layout (the package formats) as text, in A1 form. The
	/// work is crp.fyo's; these are the names its router calls.
	/// </summary>
	internal class ModernFormulaWriter : crp.FormulaTextWriter
	{
		internal ModernFormulaWriter(Runtime2.Workbook2 workbook) : base(workbook, true, false)
		{
		}

		internal string anhb(Cell cell)
		{
			return GetCellFormulaText(cell);
		}

		internal string anhd(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			return FormulaBytesToText(index, length, data, row, column, withEquals);
		}
	}
}
