using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Moving a formula's references when rows or columns are inserted or deleted.
	/// </summary>
	public class FormulaShiftTests {
		[Fact]
		public void ColumnInsertReadsPastASixByte24Token() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			// A length, a 24/29 token, then a cell reference to row 0, column 2.
			byte[] data = { 13, 0, 0, 0, 24, 29, 0, 0, 0, 0, 36, 0, 0, 0, 0, 2, 0 };
			Formulas2.FormulaTokens3.OffsetColumnReferences(sheet, true, 1, 1, 0, 0, -1, -1, data);
			Assert.Equal(3, data[15]);
		}

		[Fact]
		public void RowAndColumnInsertsStepOverAChooseToken() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			// A length, a 25/4 token with a two-byte payload, then a cell reference to row 2, column 2.
			byte[] data = { 14, 0, 0, 0, 25, 4, 2, 0, 0, 0, 0, 36, 2, 0, 0, 0, 2, 0 };
			Formulas2.FormulaTokens3.OffsetTokenCoordinates(sheet, true, 1, 1, 0, 0, -1, -1, data);
			Formulas2.FormulaTokens3.OffsetColumnReferences(sheet, true, 1, 1, 0, 0, -1, -1, data);
			Assert.Equal(new byte[] { 3, 0, 0, 0, 3, 0 }, new System.ArraySegment<byte>(data, 12, 6));
		}

		[Fact]
		public void RelativeAreaEndMovesOffColumn256() {
			// A length, then an area A1:IW1 whose last column (256) is relative.
			byte[] data = { 13, 0, 0, 0, 37, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x41 };
			Formulas2.FormulaTokens3.OffsetRelativeReferences(0, 0, 0, 0, -1, 0, data, -1, -1);
			Assert.Equal(new byte[] { 0xFF, 0x40 }, new System.ArraySegment<byte>(data, 15, 2));
		}

		[Fact]
		public void ColumnInsertLeaves3DAreaReachingPastTheBand() {
			Runtime2.Workbook2 book = new Metadata7.Workbook2().Worksheets();
			int sheetRef = book.ExternalSheets().AppendSpan(0, 0, 0);
			// A length, then a 3D area on this sheet, rows 0..65536, columns 2..3.
			byte[] data = { 15, 0, 0, 0, 59, (byte)sheetRef, 0, 0, 0, 0, 0, 0, 0, 1, 0, 2, 0, 3, 0 };
			Geometry3.Extent band = new Geometry3.Extent { RowStart = 0, RowEnd = 10, ColumnStart = 1, ColumnEnd = 16383 };
			Formulas2.FormulaTokens3.ShiftRangeColumns(band, 1, book.GetSheet(0), true, data, -1, -1, 0, 0, 0, 0);
			Assert.Equal(new byte[] { 2, 0, 3, 0 }, new System.ArraySegment<byte>(data, 15, 4));
		}

		[Fact]
		public void AreaEndAtRow65536MatchesAndMoves() {
			Runtime2.Workbook2 book = new Metadata7.Workbook2().Worksheets();
			byte sheetRef = (byte)book.ExternalSheets().AppendSpan(0, 0, 0);
			// A length, a plain area and a 3D area on this sheet, both on rows 0..65536.
			byte[] data = { 28, 0, 0, 0, 37, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0,
				59, sheetRef, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0 };
			Formulas2.FormulaTokens3.ShiftSheetTokens(book.GetSheet(0), true, 65536, 0, true, 1, -1, -1, data);
			Assert.Equal(65537, System.BitConverter.ToInt32(data, 9));
			Assert.Equal(65537, System.BitConverter.ToInt32(data, 24));
		}
	}
}
