namespace pa
{
	/// <summary>
	/// What a find operation compares: cell values, formula text, formula text or values, only
	/// constants (no formula cells), or the text of cell comments.
	/// </summary>
	public enum LookInMode
	{
		Values = 0,
		Formulas = 1,
		FormulasAndValues = 2,
		Constants = 3,
		Comments = 4,
	}
}
