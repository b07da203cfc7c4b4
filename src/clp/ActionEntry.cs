namespace clp
{
	/// <summary>
	/// One extended cell-format property: its kind and its value (a colour, a gradient, a font
	/// scheme byte or an indent level).
	/// </summary>
	internal class ActionEntry
	{
		internal uh.ActionKind aojo;

		internal object aojp;
	}
}
