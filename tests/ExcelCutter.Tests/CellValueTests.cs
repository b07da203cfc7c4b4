using System.Collections;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The text that a pivot item (Cells.Cell) shows for its value.
	/// </summary>
	public class CellValueTests {
		[Fact]
		public void GroupItemWithNoValueShowsNoText() {
			Sessions.TreeItem field = new Sessions.TreeItem();
			field.Source = new zj.CellData(null);
			field.Source.SetRangeGrouped(true);
			field.Source.fieldGrouping = new App.Cells.CellFormat(field.Source) { Children = new ArrayList { new App.Data3.NamedValue() } };
			Cells.Cell item = new Cells.Cell(field.ChildItems);
			item.Index(0);

			Assert.Null(item.DisplayText());
		}
	}
}
