namespace AuthModes
{
	/// <summary>
	/// How objects on sheets are displayed: all of them in full, or as basic placeholders.
	/// </summary>
	public enum AuthMode
	{
		Full,
		Basic,
	}
}
