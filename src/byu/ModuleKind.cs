namespace byu
{
	/// <summary>
	/// How objects are shown, as the object display record stores it: All (0, every object
	/// shown), Basic (1, placeholders shown) and Full (2, objects hidden).
	/// </summary>
	public enum ModuleKind
	{
		All = 0,
		Basic = 1,
		Full = 2
	}
}
