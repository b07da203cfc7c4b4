using System.Collections;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The items of a pivot field (Cells.Cell in Grouping2.CellGroup), which take their values from
	/// the field's shared items.
	/// </summary>
	public class PivotItemTests {
		[Fact]
		public void SubtotalItemWithoutAnIndexHasNoValue() {
			Sessions.TreeItem field = new Sessions.TreeItem();
			field.Source = new zj.CellData(null);
			field.Source.sharedItems = new ArrayList { new App.Data3.NamedValue { Value = "a" } };
			field.PopulateFromValues();
			// A default subtotal item carries no shared-item index, so it keeps -1.
			field.ChildItems.AddCell(new Cells.Cell(field.ChildItems));

			Assert.Null(field.ChildItems.FindCell("b"));
			Assert.Same(field.ChildItems.Item(0), field.ChildItems.FindCell("a"));
		}

		[Fact]
		public void SubtotalItemTakesTheTablesCaption() {
			Designer.ProjectDocument table = new Designer.ProjectDocument(null);
			table.SetFormatName("Total");
			Sessions.TreeItem field = new Sessions.TreeItem(new Rows.RowCollection(table, Axes2.AxisKind.Row));
			field.Source = new zj.CellData(null);
			field.Source.sharedItems = new ArrayList { new App.Data3.NamedValue { Value = "a" } };
			field.PopulateFromValues();
			field.ChildItems.AddCell(new Cells.Cell(field.ChildItems));

			Assert.Equal(new[] { "a", "Total" }, field.GetChildNames());
		}
	}
}
