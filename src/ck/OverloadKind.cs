namespace ck
{
	/// <summary>
	/// How a session host applies its flexible assignment: the standard way (0), which the XML
	/// export leaves out, or by schedule (Horario, 1), the kind every new host starts with.
	/// </summary>
	public enum OverloadKind
	{
		Standard = 0,
		Horario = 1,
	}
}
