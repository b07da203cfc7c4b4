namespace ev
{
	/// <summary>
	/// Kind of a defined name: normal, a procedure (flag 4) or built in (flag 32).
	/// </summary>
	public enum FieldKind
	{
		Normal = 0,
		Procedure = 4,
		BuiltIn = 32
	}
}
