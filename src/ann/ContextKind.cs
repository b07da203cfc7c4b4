namespace ann
{
	/// <summary>
	/// What a drawing owner belongs to.
	/// </summary>
	public enum ContextKind
	{
		None
	}
}
