/*
 * Routes formula-text work to one of two writers built from the same workbook. Every call asks
 * metadata.IsModernLayout() again, so the layout is never cached; when it returns true the call
 * goes to modernWriter, and otherwise to classicWriter. Decode, DecodeFormula and ReadText all end
 * in DecodeBlock, and FormatFormula ends in GetText, so a layout branch only has to be changed in
 * those base members.
 */
using System.Text;

namespace App.Caching.Formats
{
	internal class PageWriterRouter
	{
		private crp.FormulaTextWriter classicWriter;

		private bmq.ModernFormulaWriter modernWriter;

		private Metadata7.Workbook2 metadata;

		/// <summary>
		/// Clears only the name texts of the active writer, while ClearAll calls ClearAllTexts; the
		/// other writer's state is left alone.
		/// </summary>
		internal void FlushAll()
		{
			if (metadata.IsModernLayout())
			{
				modernWriter.ClearNameTexts();
				return;
			}
			classicWriter.ClearNameTexts();
		}

		internal void ClearAll()
		{
			if (metadata.IsModernLayout())
			{
				modernWriter.ClearAllTexts();
				return;
			}
			classicWriter.ClearAllTexts();
		}

		internal PageWriterRouter(Runtime2.Workbook2 workbook)
		{
			metadata = workbook.GetWorkbook();
			classicWriter = new crp.FormulaTextWriter(workbook);
			modernWriter = new bmq.ModernFormulaWriter(workbook);
		}

		internal string GetText(Evaluation2.Cell cell)
		{
			if (metadata.IsModernLayout())
			{
				return modernWriter.anhb(cell);
			}
			return classicWriter.GetCellFormulaText(cell);
		}

		internal string Decode(int index, byte[] data, int row, int column, bool isFormula)
		{
			// Passes -1 as secondIndex. Callers that have a second index go to DecodeBlock
			// directly.
			return DecodeBlock(index, -1, data, row, column, isFormula);
		}

		internal string DecodeBlock(int index, int secondIndex, byte[] data, int row, int column, bool isFormula)
		{
			if (metadata.IsModernLayout())
			{
				return modernWriter.anhd(index, secondIndex, data, row, column, isFormula);
			}
			return classicWriter.FormulaBytesToText(index, secondIndex, data, row, column, isFormula);
		}

		// Callers reach the members above under these names too; each is the member named in its
		// comment.

		/// <summary>
		/// DecodeBlock.
		/// </summary>
		internal string DecodeFormula(int index, int secondIndex, byte[] data, int row, int column, bool isFormula)
		{
			return DecodeBlock(index, secondIndex, data, row, column, isFormula);
		}

		/// <summary>
		/// DecodeBlock.
		/// </summary>
		internal string ReadText(int index, int secondIndex, byte[] data, int row, int column, bool isFormula)
		{
			return DecodeBlock(index, secondIndex, data, row, column, isFormula);
		}

		/// <summary>
		/// GetText.
		/// </summary>
		internal string FormatFormula(Evaluation2.Cell cell)
		{
			return GetText(cell);
		}

		internal void Render(StringBuilder builder, App.Charting.Expressions.FormulaNode node, int row, int column, bool isFormula)
		{
			if (metadata.IsModernLayout())
			{
				modernWriter.WriteFormulaTree(builder, node, row, column, isFormula);
				return;
			}
			classicWriter.WriteFormulaTree(builder, node, row, column, isFormula);
		}

		internal string Format(id.NameEntry entry)
		{
			// Both branches build a fresh MemberRefFormatter for each call. The layout only
			// decides the flag passed with the entry: false for the modern layout and true
			// otherwise.
			Signatures.MemberRefFormatter formatter;
			if (metadata.IsModernLayout())
			{
				formatter = new Signatures.MemberRefFormatter();
				return formatter.FormatMemberReference(entry, false);
			}
			Signatures.MemberRefFormatter fallbackFormatter = new Signatures.MemberRefFormatter();
			return fallbackFormatter.FormatMemberReference(entry, true);
		}
	}
}
