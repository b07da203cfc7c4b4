namespace zv
{
	/// <summary>
	/// A table layout entry read by the table importer: its index (aogn), name (aogo) and
	/// source (aogp).
	/// </summary>
	internal class LayoutInfo
	{
		internal int aogn;
		internal string aogo;
		internal string aogp;
	}
}
