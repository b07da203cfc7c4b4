using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// A sheet's window flags (Spreadsheet3.Sheet), written as they are into its .xls window record.
	/// </summary>
	public class SheetFlagTests {
		[Fact]
		public void DeselectingASheetClearsBothBitsThatSelectingSet() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			sheet.SetBits9And10(true);
			sheet.SetBits9And10(false);
			Assert.Equal(0, sheet.Flags() & 0x600);
		}
	}
}
