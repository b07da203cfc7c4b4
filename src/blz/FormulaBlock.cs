using System.Collections;

namespace blz
{
	/// <summary>
	/// One paragraph of chart or shape text as the drawing XML writer puts it out
	/// (DesignerXml.LayoutXmlWriter.WriteFormulaPart): paragraph alignment and direction, the base
	/// font, the text, its character runs (Spreadsheet.Columns.ColumnInfo) and any stored extra
	/// markup. Built from a title, a data label, a display-units label or a shape's text.
	/// </summary>
	internal class FormulaBlock
	{
		/// <summary>Paragraph alignment.</summary>
		internal rv.LineStyle Alignment;
		/// <summary>Paragraph direction (reading order).</summary>
		internal jf.AlignmentKind Direction;
		/// <summary>The base font of the text.</summary>
		internal App.Formatting2.CellFormat Font;
		/// <summary>The text; never null.</summary>
		internal string Text;
		/// <summary>The character runs, each a ColumnInfo (start index, length, font); null when none.</summary>
		internal ArrayList Runs;
		/// <summary>The workbook the fonts and colours belong to.</summary>
		internal Metadata7.Workbook2 Workbook;
		/// <summary>True when the runs are written as fields.</summary>
		internal bool RunsAsFields;
		/// <summary>Stored extra markup of the text (AttributeKind 1 holds raw paragraph content); null when none.</summary>
		internal aos.AttributeBag ExtraMarkup;

		private FormulaBlock(Metadata7.Workbook2 workbook, string text)
		{
			this.Workbook = workbook;
			this.Text = text == null ? "" : text;
		}

		/// <summary>
		/// The text of a chart or axis title, with its alignment, direction, font and runs.
		/// </summary>
		internal static FormulaBlock FromTitle(aq.AxisTitle title, Metadata7.Workbook2 workbook)
		{
			FormulaBlock block = new FormulaBlock(workbook, title.GetText());
			block.Alignment = title.GetHorizontalAlignment();
			block.Direction = title.GetAlignmentKind();
			block.Font = title.Font;
			block.Runs = title.GetCharacterRuns();
			return block;
		}

		/// <summary>
		/// The text of a data label; a data label is a title of its point (aq.AxisTitle).
		/// </summary>
		internal static FormulaBlock FromDataLabel(bmj.ConditionalRule label, Metadata7.Workbook2 workbook)
		{
			return FromTitle(label, workbook);
		}

		/// <summary>
		/// The text of an axis display-units label (its shown text).
		/// </summary>
		internal static FormulaBlock FromDisplayUnitLabel(Reporting.ReportLabel label, Metadata7.Workbook2 workbook)
		{
			FormulaBlock block = new FormulaBlock(workbook, label.GetDisplayText());
			block.Alignment = label.GetAlignment();
			block.Direction = label.GetFormat();
			block.Font = label.Font;
			return block;
		}

		/// <summary>
		/// The text of a shape: its alignment, font, text, runs and stored extra markup.
		/// </summary>
		internal static FormulaBlock FromText(Shapes2.TextContent content, Metadata7.Workbook2 workbook)
		{
			FormulaBlock block = new FormulaBlock(workbook, content.GetText());
			block.Alignment = content.GetHorizontalAlign();
			block.Font = content.GetFontStyle();
			block.Runs = content.GetTextRuns();
			block.ExtraMarkup = content.GetAttributeBag();
			return block;
		}

		/// <summary>
		/// The text of a connector shape (its text content).
		/// </summary>
		internal static FormulaBlock FromConnector(Connectors.Connector connector, Metadata7.Workbook2 workbook)
		{
			return FromText(connector.GetTextContent(), workbook);
		}
	}
}
