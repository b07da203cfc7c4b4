using System.Collections;

namespace ckg
{
	/// <summary>
	/// What the page writer knows about the cell at one row (aqwq) and column (aqwr): the stored
	/// cell, the data labels there, the merge starting there and the parts inside it, the
	/// hyperlink, the note, the style index (aqwz, -1 for none) and how many columns the run of
	/// like empty cells starting here covers (aqwy, at least 1).
	/// </summary>
	internal class SpanInfo
	{
		internal int aqwq;
		internal int aqwr;
		internal Evaluation2.Cell aqws;
		internal ArrayList aqwt;
		internal bb.CellFormat aqwu;
		internal SpanInfo[] aqwv;
		internal Links.HyperlinkModel aqww;
		internal Excel.Comments.Model.Note aqwx;
		internal int aqwy = 1;
		internal int aqwz;

		/// <summary>
		/// True when a merge starts here; the writer then writes the merged cells.
		/// </summary>
		internal bool method_0()
		{
			return this.aqwu != null;
		}

		/// <summary>
		/// True when the following empty cells may join this one into a run: there is no merge,
		/// no data label, no hyperlink and no note here.
		/// </summary>
		internal bool method_1()
		{
			return this.aqwu == null && this.aqwt == null && this.aqww == null && this.aqwx == null;
		}

		/// <summary>
		/// The last column covered: the end of the merge, or of the run.
		/// </summary>
		internal int aqxa()
		{
			if (this.aqwu != null)
			{
				return this.aqwu.aqxe;
			}
			return this.aqwr + this.aqwy - 1;
		}
	}
}
