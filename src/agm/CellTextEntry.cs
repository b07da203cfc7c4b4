using System.Collections;
using System.Drawing;

namespace agm
{
	/// <summary>
	/// The longest lines of text seen in one column for one font (name, size, style), kept while
	/// the columns are auto-fitted; at most 10, longest first.
	/// </summary>
	internal class CellTextEntry
	{
		internal string gxi;

		internal int gxj;

		internal FontStyle gxk;

		internal ArrayList gxl = new ArrayList();
	}
}
