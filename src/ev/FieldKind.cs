namespace ev
{
	/// <summary>
	/// Kind of a defined name: normal, a procedure (flag 4) or built in (flag 32).
	/// </summary>
	public enum FieldKind
	{
		Normal = 0,
		/// <summary>A name that refers to another workbook.</summary>
		External = 1,
		Procedure = 4,
		BuiltIn = 32
	}
}
