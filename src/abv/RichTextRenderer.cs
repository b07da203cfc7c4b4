using Evaluation2;

namespace abv
{
	/// <summary>
	/// Writes formulas of the newer token layout (the package formats) as text, in A1 form (see
	/// crp.FormulaTextWriter).
	/// </summary>
	internal class RichTextRenderer : bmq.ModernFormulaWriter
	{
		internal RichTextRenderer(Runtime2.Workbook2 workbook) : base(workbook)
		{
		}
	}
}
