namespace States
{
	/// <summary>
	/// The predefined format of a pivot table: none (the default), classic, the ten report
	/// formats (2 to 11) and the ten table formats (12 to 21). The record codes 4096 to 4117 map
	/// onto these values (EnumTextMapper.ToBcbCode, CodeMapper.MapCode). The other names are
	/// those the painting, layout and export code gives the same formats: StyleN and STYLE_N are
	/// format N, and the report formats are the ones whose layout starts at the table origin.
	/// </summary>
	public enum AssemblyKind
	{
		None = 0,
		Classic = 1,
		Report1 = 2,
		Report2 = 3,
		Report3 = 4,
		Report4 = 5,
		Report5 = 6,
		Report6 = 7,
		Report7 = 8,
		Report8 = 9,
		Report9 = 10,
		Report10 = 11,
		Table1 = 12,
		Table2 = 13,
		Table3 = 14,
		Table4 = 15,
		Table5 = 16,
		Table6 = 17,
		Table7 = 18,
		Table8 = 19,
		Table9 = 20,
		Table10 = 21,

		// Layout styles named by the XML export; they have no record code.
		Compact = 22,
		Outline = 23,
		Tabular = 24,
		Modern = 25,
		Custom = 26,

		none = None,
		Table = None,
		Standard = None,
		ssa = Classic,

		HEADER_STYLE = None,
		FOOTER_STYLE = Classic,
		STYLE_2 = 2,
		STYLE_3 = 3,
		STYLE_4 = 4,
		STYLE_5 = 5,
		STYLE_6 = 6,
		STYLE_7 = 7,
		STYLE_8 = 8,
		STYLE_9 = 9,
		STYLE_10 = 10,
		STYLE_11 = 11,
		STYLE_12 = 12,
		STYLE_13 = 13,
		PRIMARY_RULES = 14,
		SECONDARY_RULES = 15,
		TERTIARY_RULES = 16,
		EXTENDED_RULES = 17,
		FINAL_RULES = 18,
		TRAILING_RULES = 19,
		PRIMARY_STYLES = 20,
		SECONDARY_STYLES = 21,

		Style2 = 2,
		Style3 = 3,
		Style4 = 4,
		Style5 = 5,
		Style6 = 6,
		Style7 = 7,
		Style8 = 8,
		Style9 = 9,
		Style10 = 10,
		Style11 = 11,
		Style12 = 12,
		Style13 = 13,
		Style14 = 14,
		Style15 = 15,
		Style16 = 16,
		Style17 = 17,
		Style18 = 18,

		// The report formats, which switch the table to its outline flags (Styles2.CellStyle).
		CHART = Report1,
		FILTER = Report2,
		PIVOTCHART = Report3,
		CONSOLIDATE = Report4,
		STYLES = Report5,
		VIEW = Report6,
		SORT = Report7,
		AUTOFILTERS = Report8,
		SCENARIOS = Report9,
		SUBTOTAL = Report10,

		// Formats as the designer sets column underlines and alignment for them; the groups
		// match the underline groups of the row lists (Rows.RowCollection).
		fileMMdd = 2,
		fileMMMYY = 3,
		fileHHmmss = 4,
		fileMMyy = 5,
		fileddMMM = 6,
		fileTimeMMss = 7,
		fileYYYYMd = 8,
		filedMYYHmm = 9,
		filehhmm = 10,
		fileYYdd = 11,
		fileNumber = 12,
		fileCurrency = 13,
		filePercent = 14,
		fileScientific = 15,
		fileText = 16,
		fileCustom = 18,
	}
}
