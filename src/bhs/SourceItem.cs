namespace bhs
{
	/// <summary>
	/// A number format used by the cells being exported: its id (agge) and its format code
	/// (aggf). The exporter keeps these sorted by id.
	/// </summary>
	internal class SourceItem
	{
		internal int agge;
		internal string aggf;
	}
}
