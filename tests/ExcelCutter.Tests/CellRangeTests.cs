using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Work on a range of a sheet's cells (Spreadsheet5.Worksheet2).
	/// </summary>
	public class CellRangeTests {
		[Fact]
		public void CollapsingRowsBelowTheLastUsedRowLeavesTheSheetAlone() {
			Spreadsheet5.Worksheet2 cells = new Metadata7.Workbook2().Worksheets().GetSheet(0).SheetData();
			cells.ResolveCell(2, 0, false).SetValue("a");
			cells.CollapseUniformCells(5, 0, 10, 3);
			Assert.Equal("a", cells.ResolveCell(2, 0, false).GetValueForFormat());
		}
	}
}
