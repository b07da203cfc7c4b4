using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Rewriting a copied formula's name and sheet references for the sheet it now belongs to.
	/// </summary>
	public class FormulaRebindTests {
		[Fact]
		public void UnmappedNameInTheSameBookKeepsItsIndex() {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Spreadsheet3.Sheet sheet = book.Worksheets().GetSheet(0);
			System.Collections.Hashtable none = new System.Collections.Hashtable();
			// A length, then one name token for the third name (stored one-based).
			byte[] modern = { 5, 0, 0, 0, 35, 3, 0, 0, 0 };
			Assert.True(Formulas2.FormulaTokens3.RebindFormulaTokens(none, none, sheet, sheet, none, 0, -1, -1, modern));
			Assert.Equal(new byte[] { 5, 0, 0, 0, 35, 3, 0, 0, 0 }, modern);
			byte[] legacy = { 5, 0, 35, 3, 0, 0, 0 };
			Assert.True(FormulaTokens.FormulaTokenUtils.RemapTokenReferences(none, none, sheet, sheet, none, 0, -1, -1, legacy));
			Assert.Equal(new byte[] { 5, 0, 35, 3, 0, 0, 0 }, legacy);
		}
	}
}
