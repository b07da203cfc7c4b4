using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// R1C1 range text read by App.StyleConversion.Converters4, as the XML workbook reader reads an
	/// array formula's range.
	/// </summary>
	public class StyleConversionTests {
		[Fact]
		public void WholeColumnsAndWholeRowsSpanTheOtherDimension() {
			Geometry3.Extent columns = App.StyleConversion.Converters4.ParseCellRange("C2:C4", 0, 0);
			Assert.Equal(new[] { 0, 2, 1048575, 4 }, new[] { columns.RowStart, columns.ColumnStart, columns.RowEnd, columns.ColumnEnd });
			Geometry3.Extent rows = App.StyleConversion.Converters4.ParseCellRange("R3:R5", 0, 0);
			Assert.Equal(new[] { 3, 0, 5, 16383 }, new[] { rows.RowStart, rows.ColumnStart, rows.RowEnd, rows.ColumnEnd });
		}
	}
}
