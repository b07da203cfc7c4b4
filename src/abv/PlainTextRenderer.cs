using Evaluation2;

namespace abv
{
	/// <summary>
	/// Writes formulas of the older token layout as text, in A1 form (see crp.FormulaTextWriter).
	/// </summary>
	internal class PlainTextRenderer : crp.FormulaTextWriter
	{
		internal PlainTextRenderer(Runtime2.Workbook2 workbook) : base(workbook)
		{
		}
	}
}
