using System.Collections;

namespace cnw
{
	/// <summary>
	/// Orders hyperlinks (Links.HyperlinkModel) by the cell area they sit on: first row, then
	/// first column.
	/// </summary>
	internal class BandComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return brl.RangeComparer.Compare(((Links.HyperlinkModel)x).Target, ((Links.HyperlinkModel)y).Target);
		}
	}
}
