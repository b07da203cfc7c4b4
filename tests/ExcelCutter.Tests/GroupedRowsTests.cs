using System.Collections;
using System.Reflection;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Smart-marker groups written by DataBinding.WorkbookDataBinder, which open and close as the
	/// grouped values change from record to record.
	/// </summary>
	public class GroupedRowsTests {
		private class Rows : bmb.DataCursor {
			private readonly object[][] rows;
			private int position = -1;
			public Rows(params object[][] rows) { this.rows = rows; }
			public string[] Columns { get { return new[] { "outer", "inner" }; } }
			public int Count { get { return rows.Length; } }
			public void Reset() { position = -1; }
			public bool Advance() { return ++position < rows.Length; }
			public object this[int idx] { get { return rows[position][idx]; } }
			public object this[string idx] { get { return null; } }
		}

		[Fact]
		public void OuterGroupStartedWhereAnInnerGroupClosesOpensBelowTheFooter() {
			DataBinding.WorkbookDataBinder binder = new DataBinding.WorkbookDataBinder();
			Spreadsheet5.Worksheet2 sheet = binder.Workbook.Worksheets().GetSheet(0).SheetData();
			Tokens3.MarkerInfo outer = new Tokens3.MarkerInfo { Kind = Tokens3.MarkerKind.Field, Cell = sheet.ResolveCell(0, 0, false), ColumnName = "outer", ColumnIndex = 0, afig = true, afih = 0 };
			Tokens3.MarkerInfo inner = new Tokens3.MarkerInfo { Kind = Tokens3.MarkerKind.Field, Cell = sheet.ResolveCell(0, 1, false), ColumnName = "inner", ColumnIndex = 1, afig = true, afih = 1 };
			Tokens3.MarkerInfo total = new Tokens3.MarkerInfo { Cell = sheet.ResolveCell(0, 2, false), ColumnName = "total", ColumnIndex = 1, afin = new[] { "inner" }, afip = true, afim = "SUM({})" };
			// The second record starts the outer group and closes the inner one, whose footer
			// takes row 1, so that record is written on row 2.
			Rows data = new Rows(new object[] { null, "x" }, new object[] { "A", "y" });
			typeof(DataBinding.WorkbookDataBinder).GetMethod("FillGroupedRows", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(binder, new object[] { sheet, new ArrayList { outer, inner, total }, data });

			Assert.Equal("y", sheet.ResolveCell(2, 1, false).GetValueForFormat());
			Assert.Equal("A", sheet.ResolveCell(2, 0, false).GetValueForFormat());
		}
	}
}
