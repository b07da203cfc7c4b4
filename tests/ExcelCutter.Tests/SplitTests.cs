using System;
using System.IO;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// What MainUi.MainForm.SplitWorkbook does with each output file: a new one-sheet workbook,
	/// cells copied value by value with their number format, then a save in the chosen format.
	/// </summary>
	public class SplitTests {
		[Fact]
		public void CopiedCellsKeepTheirValueKindAndDateFormat() {
			Metadata7.Workbook2 source = new Metadata7.Workbook2();
			Spreadsheet5.Worksheet2 from = source.Worksheets().GetSheet(0).SheetData();
			from.GetItem(3, 0).SetValue(new DateTime(2026, 12, 14));
			Formatting3.CellStyle dateStyle = new Formatting3.CellStyle();
			dateStyle.SetNumberFormatIndex(14);
			from.GetItem(3, 0).SetStyleIndex(dateStyle);
			from.GetItem(3, 1).SetValue("text");
			from.GetItem(3, 2).SetValue(2.5);

			Metadata7.Workbook2 target = new Metadata7.Workbook2();
			Assert.Equal(1, target.Worksheets().Count);
			Spreadsheet5.Worksheet2 to = target.Worksheets().GetSheet(0).SheetData();
			for (int column = 0; column < 3; column++) {
				Formatting3.CellStyle style = new Formatting3.CellStyle();
				if (from.GetItem(3, column).GetValueKind() == Cells4.CellKind.IsDateTime) {
					style.SetNumberFormatIndex(from.GetItem(3, column).GetStyle().NumberFormatIndex());
				}
				to.GetItem(0, column).SetValue(from.GetItem(3, column).GetValueForFormat());
				to.GetItem(0, column).SetStyleIndex(style);
			}

			Assert.Equal(Cells4.CellKind.IsDateTime, to.GetItem(0, 0).GetValueKind());
			Assert.Equal(14, to.GetItem(0, 0).GetStyle().NumberFormatIndex());
			Assert.Equal(46370.0, to.GetItem(0, 0).GetValueForFormat());
			Assert.Equal(Cells4.CellKind.String, to.GetItem(0, 1).GetValueKind());
			Assert.Equal("text", to.GetItem(0, 1).GetValueForFormat());
			Assert.Equal(2.5, to.GetItem(0, 2).GetValueForFormat());
			Assert.Equal(1, to.CellStore().Count);
			Assert.Equal(2, to.GetLastColumnIndex());
		}

		[Fact]
		public void XlsSaveAddsTheEvaluationSheetWhileUnlicensed() {
			// The evaluation sheet is filled at hidden (blank) cell addresses, so the save stops
			// there, after the sheet was added.
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			book.Worksheets().GetSheet(0).SheetData().GetItem(0, 0).SetValue(1.0);
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
			Assert.Throws<Errors2.FormulaException>(() => book.Save(path, bp.OutputKind.Excel97To2003));
			Assert.Equal(2, book.Worksheets().Count);
		}
	}
}
