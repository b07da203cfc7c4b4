namespace blc
{
	/// <summary>
	/// How page layout treats hidden rows and columns when a sheet is saved as a page: absolute positions,
	/// or hidden ones skipped.
	/// </summary>
	public enum AlignMode
	{
		Absolute,
		SkipHidden,
	}
}
