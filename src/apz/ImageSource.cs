namespace apz
{
	/// <summary>
	/// Which pages count as empty and are left out when a sheet is paginated for export: none,
	/// pages without text or formatted cells, or pages without text.
	/// </summary>
	public enum ImageSource
	{
		None = 0,
		Formatted = 1,
		TextOnly = 2,
	}
}
