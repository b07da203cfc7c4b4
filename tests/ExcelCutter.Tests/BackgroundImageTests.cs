using System.Collections;
using System.Drawing;
using System.IO;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// A sheet's background image kept as its .xls records (Spreadsheet3.Sheet.ExportBitmapBytes):
	/// 24-bit pixel rows, bottom up, padded to four bytes and spread over records that each
	/// start with a 4-byte header.
	/// </summary>
	public class BackgroundImageTests {
		[Fact]
		public void RowPaddingThatCrossesIntoAShorterRecordResumesAfterIt() {
			// One pixel wide, two high: three pixel bytes and one fill byte per row. The first
			// record ends after the first row's pixels, so its fill byte opens the second record.
			byte[] first = new byte[27];
			first[16] = 1;
			first[18] = 2;
			first[24] = 10; first[25] = 20; first[26] = 30;
			byte[] second = new byte[] { 0xE9, 0, 4, 0, 0, 40, 50, 60 };
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			sheet.SetPictures(new ArrayList { first, second });

			Bitmap image = new Bitmap(new MemoryStream(sheet.ExportBitmapBytes()));
			Assert.Equal(Color.FromArgb(30, 20, 10).ToArgb(), image.GetPixel(0, 1).ToArgb());
			Assert.Equal(Color.FromArgb(60, 50, 40).ToArgb(), image.GetPixel(0, 0).ToArgb());
		}
	}
}
