namespace cic
{
	/// <summary>
	/// Type of a compound file directory entry, as stored in the entry (0 empty, 1 storage, 2 stream, 5
	/// root).
	/// </summary>
	public enum EntryKind
	{
		Empty = 0,
		Storage = 1,
		Stream = 2,
		Root = 5
	}
}
