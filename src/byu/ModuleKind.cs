namespace byu
{
	/// <summary>
	/// How objects are shown, as the object display record stores it (0, 1 or 2).
	/// </summary>
	public enum ModuleKind
	{
	}
}
