namespace adj
{
	/// <summary>
	/// How a pivot cache sizes its record count: the default (a count of -1), fixed (0) or as
	/// a large integer count (above 32500), as ProjectDocument.GetSizeMode reads it back.
	/// </summary>
	public enum PivotCacheSizeMode
	{
		Default = 0,
		FixedType = 1,
		IntegerType = 2,
	}
}
