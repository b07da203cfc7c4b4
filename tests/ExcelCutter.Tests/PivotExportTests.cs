using System.Reflection;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Writing a pivot table's definition as XML (Export12.XmlExporter).
	/// </summary>
	public class PivotExportTests {
		[Fact]
		public void RuleCountIsTheSameWithNoPivotListAsWithAnEmptyOne() {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Spreadsheet3.Sheet sheet = book.Worksheets().GetSheet(0);
			Export12.XmlExporter exporter = new Export12.XmlExporter(new Designer.ProjectDocument(new agg.ChangeList(sheet)), "");
			MethodInfo countRegions = typeof(Export12.XmlExporter).GetMethod("CountRegions", BindingFlags.NonPublic | BindingFlags.Instance);
			// The sheet has no rules, so both counts are 0.
			int withoutList = (int)countRegions.Invoke(exporter, null);
			sheet.EnsureValidation();
			Assert.Equal(0, (int)countRegions.Invoke(exporter, null));
			Assert.Equal(0, withoutList);
		}
	}
}
