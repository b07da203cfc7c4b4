using System.Collections;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Finding whether a formula's tokens refer to a given cell.
	/// </summary>
	public class FormulaReferenceTests {
		[Fact]
		public void SharedFormulaIsScannedFromItsOwnStart() {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Spreadsheet5.Worksheet2 cells = book.Worksheets().GetSheet(0).SheetData();
			// A1 anchors a shared formula: a length, then one reference to B2 (row 1, column 1).
			cells.ResolveCell(0, 0, false).SetFormulaInfo(new Drawing2.SurfaceBuffer(default(Geometry3.Extent), false, new byte[] { 7, 0, 0, 0, 36, 1, 0, 0, 0, 1, 0 }));
			// The slice from 7 to 14 holds one token that points at A1's shared formula.
			byte[] data = { 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
			Assert.True(Formulas2.FormulaTokens3.ReferencesCell(0, 0, data, 7, 14, 1, 1, -1, cells, true, new Hashtable()));
		}
	}
}
