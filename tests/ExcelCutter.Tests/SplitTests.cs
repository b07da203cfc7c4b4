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
			Spreadsheet5.Worksheet2 from = source.kgg().ldh(0).SheetData();
			from.hne(3, 0).hak(new DateTime(2026, 12, 14));
			Formatting3.CellStyle dateStyle = new Formatting3.CellStyle();
			dateStyle.SetNumberFormatIndex(14);
			from.hne(3, 0).hbz(dateStyle);
			from.hne(3, 1).hak("text");
			from.hne(3, 2).hak(2.5);

			Metadata7.Workbook2 target = new Metadata7.Workbook2();
			Assert.Equal(1, target.kgg().Count);
			Spreadsheet5.Worksheet2 to = target.kgg().ldh(0).SheetData();
			for (int column = 0; column < 3; column++) {
				Formatting3.CellStyle style = new Formatting3.CellStyle();
				if (from.hne(3, column).hba() == Cells4.CellKind.IsDateTime) {
					style.SetNumberFormatIndex(from.hne(3, column).hbx().NumberFormatIndex());
				}
				to.hne(0, column).hak(from.hne(3, column).hdo());
				to.hne(0, column).hbz(style);
			}

			Assert.Equal(Cells4.CellKind.IsDateTime, to.hne(0, 0).hba());
			Assert.Equal(14, to.hne(0, 0).hbx().NumberFormatIndex());
			Assert.Equal(46370.0, to.hne(0, 0).hdo());
			Assert.Equal(Cells4.CellKind.String, to.hne(0, 1).hba());
			Assert.Equal("text", to.hne(0, 1).hdo());
			Assert.Equal(2.5, to.hne(0, 2).hdo());
			Assert.Equal(1, to.CellStore().Count);
			Assert.Equal(2, to.GetDefaultRowHeight());
		}

		[Fact]
		public void XlsSaveAddsTheEvaluationSheetWhileUnlicensed() {
			// The evaluation sheet is filled at hidden (blank) cell addresses, so the save stops
			// there, after the sheet was added.
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			book.kgg().ldh(0).SheetData().hne(0, 0).hak(1.0);
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
			Assert.Throws<Errors2.FormulaException>(() => book.kgb(path, bp.OutputKind.Excel97To2003));
			Assert.Equal(2, book.kgg().Count);
		}
	}
}
