using System.Collections;

namespace ckg
{
	/// <summary>
	/// What the page writer knows about the cell at one row (Row) and column (Column): the stored
	/// cell, the data labels there, the merge starting there and the parts inside it, the
	/// hyperlink, the note, the style index (StyleIndex, -1 for none) and how many columns the run of
	/// like empty cells starting here covers (RunLength, at least 1).
	/// </summary>
	internal class SpanInfo
	{
		internal int Row;
		internal int Column;
		internal Evaluation2.Cell Cell;
		internal ArrayList aqwt;
		internal bb.CellFormat aqwu;
		internal SpanInfo[] aqwv;
		internal Links.HyperlinkModel Hyperlink;
		internal Excel.Comments.Model.Note Note;
		internal int RunLength = 1;
		internal int StyleIndex;

		/// <summary>
		/// True when a merge starts here; the writer then writes the merged cells.
		/// </summary>
		internal bool HasMerge()
		{
			return this.aqwu != null;
		}

		/// <summary>
		/// True when the following empty cells may join this one into a run: there is no merge,
		/// no data label, no hyperlink and no note here.
		/// </summary>
		internal bool CanJoinRun()
		{
			return this.aqwu == null && this.aqwt == null && this.Hyperlink == null && this.Note == null;
		}

		/// <summary>
		/// The last column covered: the end of the merge, or of the run.
		/// </summary>
		internal int GetLastColumn()
		{
			if (this.aqwu != null)
			{
				return this.aqwu.aqxe;
			}
			return this.Column + this.RunLength - 1;
		}
	}
}
