namespace bjj
{
	/// <summary>
	/// One entry of the shared string table index: where the first string of a bucket lies, as a
	/// stream position and as an offset within its record.
	/// </summary>
	internal class IndexEntry
	{
		/// <summary>
		/// Stream position of the string.
		/// </summary>
		internal uint anos;

		/// <summary>
		/// Offset of the string from the start of its record's header.
		/// </summary>
		internal ushort anot;
	}
}
