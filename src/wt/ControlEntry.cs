using System.Collections;

namespace wt {
	/// <summary>
	/// A chart data reference (series values, categories, bubble sizes, names, error bar values):
	/// the formula it is read from, the kind of reference it holds and the values cached from it.
	/// Factories.RendererFactory creates the two implementations (afq.ModernRenderer,
	/// aal.LegacyRenderer).
	/// </summary>
	internal interface ControlEntry {
		/// <summary>
		/// True when the cached values were computed from the formula (and may be dropped).
		/// </summary>
		bool imethod_0();

		/// <summary>
		/// True when the reference spans several category levels.
		/// </summary>
		bool imethod_1();

		bool IsMultiLevel();

		/// <summary>
		/// The cached values, or null.
		/// </summary>
		ArrayList imethod_2();

		void imethod_3(ArrayList values);

		/// <summary>
		/// The formula bytes, or null.
		/// </summary>
		byte[] imethod_4();

		void imethod_5(byte[] formula);

		void Load(byte[] formula);

		byte[] ToBytes();

		/// <summary>
		/// The values with each category level as a list; levels gives their number.
		/// </summary>
		ArrayList imethod_7(bool multiLevel, bool useCachedData, ref int levels);

		ArrayList GetCategoryLevels(bool multiLevel, bool useCachedData, ref int levels);

		/// <summary>
		/// The values, from the cells or (when useCachedData is set or the cells can't be read) from
		/// the cache; usedCache tells which.
		/// </summary>
		ArrayList imethod_8(bool numbersOnly, bool useCachedData, ref bool usedCache);

		ArrayList GetValues(bool numbersOnly, bool useCachedData, ref bool usedCache);

		/// <summary>
		/// The formula as text.
		/// </summary>
		string imethod_9();

		string Values { get; }

		string GetText();

		/// <summary>
		/// The first and last sheet of a reference over several sheets.
		/// </summary>
		void imethod_10(out int firstSheet, out int lastSheet);

		/// <summary>
		/// The number of values.
		/// </summary>
		int imethod_11();

		int GetCount();

		/// <summary>
		/// The referenced cells, or null when the reference is not an area.
		/// </summary>
		Ranges2.Range2 imethod_12();

		/// <summary>
		/// What the reference holds (numbers, text, an area, a name ...).
		/// </summary>
		rx.FormulaTokenKind imethod_13();

		rx.FormulaTokenKind GetTokenKind();

		void imethod_14(rx.FormulaTokenKind kind);

		void SetTokenKind(rx.FormulaTokenKind kind);

		/// <summary>
		/// True when the reference holds one value only.
		/// </summary>
		bool IsSingleValue();

		/// <summary>
		/// Takes the formula of source (a reference made on the sheet at sourceSheet) re-expressed
		/// for this reference's sheet.
		/// </summary>
		void CopyFrom(ControlEntry source, int sourceSheet, Display2.DisplayState state);

		/// <summary>
		/// True when the reference holds neither a formula nor values.
		/// </summary>
		bool IsEmpty();

		/// <summary>
		/// True when the values are shown (the reference is not hidden).
		/// </summary>
		bool IsVisible { get; }

		int StartRow { get; }

		int StartColumn { get; }

		int EndRow { get; }

		int EndColumn { get; }

		/// <summary>
		/// Reads the values again from the cells the formula refers to.
		/// </summary>
		void RefreshCache();
	}
}
