namespace bdh
{
	/// <summary>
	/// Mode of a page export: the default one or the cross one the obsolete switch selects.
	/// </summary>
	public enum ExportMode
	{
		Default,
		Cross,
	}
}
