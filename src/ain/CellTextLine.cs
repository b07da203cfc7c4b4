using System.Collections;

namespace ain
{
	/// <summary>
	/// One line of a cell's laid-out text: its runs (mw.LayoutRun) from left to right, its bottom and
	/// left edge, width and height on the page (scaled), the descent below its baseline (in
	/// points, before scaling) and the gap put between its runs when the text is distributed.
	/// </summary>
	internal class CellTextLine
	{
		/// <summary>The runs, left to right.</summary>
		internal ArrayList ppr = new ArrayList();

		/// <summary>Bottom of the line.</summary>
		internal float pps;

		/// <summary>Width of the line.</summary>
		internal float ppt;

		/// <summary>Height of the line.</summary>
		internal float ppu;

		/// <summary>Left edge of the line.</summary>
		internal float ppv;

		/// <summary>Depth of the line below its baseline, in points before scaling.</summary>
		internal float ppw;

		/// <summary>Extra gap between the runs of a distributed line.</summary>
		internal float ppy;
	}
}
