using System.Collections;

namespace aqy
{
	/// <summary>
	/// A run of columns read from a sheet layout: the first column (aqvp, 1-based), how many
	/// columns it covers (aqvo), its style name (aqvs) and style index (aqvt, 15 by default), and
	/// for each cell style name how many rows use it (aqvu).
	/// </summary>
	internal class CellSpan
	{
		internal int aqvo;
		internal int aqvp;
		internal string aqvs;
		internal int aqvt = 15;
		internal Hashtable aqvu = new Hashtable();
	}
}
