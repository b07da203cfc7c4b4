/*
 * Sends each formula-text request to the rich or the plain renderer, depending on IsModernLayout.
 * Both renderers are built up front, and the flag is read on every call, so a change takes effect
 * on the next call.
 */
using abv;
using Evaluation2;
using nr;
using Runtime2;

namespace Rendering11
{
	internal class TextRenderer
	{
		private Workbook2 workbook;
		private PlainTextRenderer plainRenderer;
		private RichTextRenderer richRenderer;

		internal TextRenderer(Workbook2 workbook)
		{
			this.workbook = workbook;
			plainRenderer = new PlainTextRenderer(workbook);
			richRenderer = new RichTextRenderer(workbook);
		}

		internal string Render(Cell cell)
		{
			if (workbook.GetWorkbook().IsModernLayout())
				return richRenderer.GetCellFormulaText(cell);
			return plainRenderer.GetCellFormulaText(cell);
		}

		/// <summary>
		/// Passes -1 as the position to RenderBytesAt.
		/// </summary>
		internal string RenderBytes(int id, byte[] data, int offset, int length, bool option) => RenderBytesAt(id, -1, data, offset, length, option);

		internal string RenderBytesAt(int id, int position, byte[] data, int offset, int length, bool option)
		{
			if (workbook.GetWorkbook().IsModernLayout())
				return richRenderer.FormulaBytesToText(id, position, data, offset, length, option);
			return plainRenderer.FormulaBytesToText(id, position, data, offset, length, option);
		}
	}
}
