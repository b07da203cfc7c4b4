namespace DocumentModel
{
	/// <summary>
	/// How a sheet is viewed: normal, page break preview or page layout.
	/// </summary>
	public enum DisplayMode
	{
		Normal = 0,
		PageBreakPreview = 1,
		PageLayout = 2,
	}
}
