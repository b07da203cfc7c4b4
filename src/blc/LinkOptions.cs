namespace blc
{
	/// <summary>
	/// How links are written when a sheet is saved as a page.
	/// </summary>
	public enum LinkOptions
	{
		Compact,
	}
}
