namespace ImageFormats
{
	/// <summary>
	/// Where a shape's entry sits in the sheet's drawing list: first, last, or elsewhere. The
	/// numbers are those of abj.RecordSource, which takes them by a cast.
	/// </summary>
	public enum SourceKind
	{
		First = 0,
		Last = 1,
		Unknown = 2
	}
}
