using System.IO;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The .xls sheet writer (Spreadsheet.Biff.SheetWriter): row and cell records in blocks of 32
	/// rows, each block ending in an offset table whose place goes to the sheet's index.
	/// </summary>
	public class SheetWriterTests {
		[Fact]
		public void RowsPastTheLastXlsRowAddNoBlocks() {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			book.Worksheets().GetSheet(0).SheetData().GetItem(0, 0).SetValue(1.0);
			book.Worksheets().GetSheet(0).SheetData().GetItem(70000, 0).SetValue(2.0);
			Spreadsheet.Biff.SheetWriter writer = new Spreadsheet.Biff.SheetWriter(new Tables5.PackageOptions(book), 0);
			writer.WriteTo(new BinaryIo.ByteStreamWriter(new MemoryStream()));
			Assert.Equal(1, writer.pendingFormatIds.GetCount());
			Assert.Equal(1, writer.lastRow);
		}
	}
}
