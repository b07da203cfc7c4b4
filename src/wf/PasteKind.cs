namespace wf
{
	/// <summary>
	/// What a paste-special copies from the source range: everything, everything but the
	/// borders, only formulas, values, formats, comments, validation or column widths, or
	/// formulas or values together with their number formats.
	/// </summary>
	public enum PasteKind
	{
		All = 0,
		Formulas = 1,
		Values = 2,
		Formats = 3,
		Comments = 4,
		Validation = 5,
		AllExceptBorders = 6,
		ColumnWidths = 7,
		FormulasAndNumberFormats = 8,
		ValuesAndNumberFormats = 9,
	}
}
