namespace jp
{
	/// <summary>
	/// Kind of a data-binding marker action, 0 to 3 as the converter writes them.
	/// </summary>
	public enum MarkerKind
	{
		Imported = 0,
	}
}
