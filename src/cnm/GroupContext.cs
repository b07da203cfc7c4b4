using System.Collections;

namespace cnm
{
	/// <summary>
	/// What a sheet layout reader learns about one sheet before its cells are read: the column
	/// runs with their styles (ColumnRuns), the row runs that share a style (RowRuns) and the default
	/// column width (defaultColumnWidth). The cell reader then looks a column's or a row's style up here.
	/// Columns and rows are 1-based unless a member says otherwise.
	/// </summary>
	internal class GroupContext
	{
		private readonly Spreadsheet.Model.WorkbookData data;
		private readonly Spreadsheet3.Sheet sheet;
		private readonly ArrayList columns = new ArrayList();
		private readonly ArrayList rows = new ArrayList();

		/// <summary>
		/// Default column width in points.
		/// </summary>
		internal double defaultColumnWidth;

		internal GroupContext(Spreadsheet.Model.WorkbookData data, Spreadsheet3.Sheet sheet)
		{
			this.data = data;
			this.sheet = sheet;
		}

		internal Spreadsheet3.Sheet Sheet
		{
			get { return sheet; }
		}

		/// <summary>
		/// The column runs (aqy.CellSpan), in the order read.
		/// </summary>
		internal ArrayList ColumnRuns
		{
			get { return columns; }
		}

		/// <summary>
		/// The row runs (fm.FormatRun) that carry a row style.
		/// </summary>
		internal ArrayList RowRuns
		{
			get { return rows; }
		}

		/// <summary>
		/// Called once every row is read, with the last row index (0-based): a column run whose
		/// cells all use one style (every row counted in aqvu) takes that style as its own.
		/// </summary>
		internal void ResolveColumnStyles(int lastRow)
		{
			int rowCount = lastRow + 1;
			if (rowCount <= 0)
			{
				return;
			}
			foreach (aqy.CellSpan span in columns)
			{
				foreach (DictionaryEntry entry in span.aqvu)
				{
					if ((int)entry.Value < rowCount)
					{
						continue;
					}
					string name = (string)entry.Key;
					if (name != span.aqvs)
					{
						object index = data.Styles[name];
						span.aqvs = name;
						span.aqvt = index != null ? (int)index : 15;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Style index of the 0-based column; 15 when no run covers it.
		/// </summary>
		internal int GetColumnStyle(int column)
		{
			aqy.CellSpan span = FindColumnRun(column + 1);
			return span != null ? span.aqvt : 15;
		}

		/// <summary>
		/// The style a cell of the 0-based column gets when it names none.
		/// </summary>
		internal int GetDefaultCellStyle(int column)
		{
			return GetColumnStyle(column);
		}

		/// <summary>
		/// The column run that covers column, or null.
		/// </summary>
		internal aqy.CellSpan FindColumnRun(int column)
		{
			foreach (aqy.CellSpan span in columns)
			{
				if (column >= span.aqvp && column < span.aqvp + span.aqvo)
				{
					return span;
				}
			}
			return null;
		}

		/// <summary>
		/// The run that starts at column and covers at most count columns. A run covering more is
		/// split so that one starts exactly there; where no run covers column, a default one of
		/// count columns is added.
		/// </summary>
		internal aqy.CellSpan EnsureColumnRun(int column, int count)
		{
			aqy.CellSpan span = FindColumnRun(column);
			if (span == null)
			{
				span = new aqy.CellSpan();
				span.aqvp = column;
				span.aqvo = count;
				span.aqvs = data.Title;
				columns.Add(span);
				return span;
			}
			if (span.aqvp < column)
			{
				span = Split(span, column);
			}
			if (span.aqvo > count)
			{
				Split(span, column + count);
			}
			return span;
		}

		/// <summary>
		/// The row run that covers row, or null.
		/// </summary>
		internal fm.FormatRun FindRowRun(int row)
		{
			foreach (fm.FormatRun run in rows)
			{
				if (row >= run.aoob && row < run.aoob + run.aooc)
				{
					return run;
				}
			}
			return null;
		}

		/// <summary>
		/// Cuts span before column; the part from column on becomes a new run with the same
		/// style and row counts, placed right after it.
		/// </summary>
		private aqy.CellSpan Split(aqy.CellSpan span, int column)
		{
			aqy.CellSpan tail = new aqy.CellSpan();
			tail.aqvp = column;
			tail.aqvo = span.aqvp + span.aqvo - column;
			tail.aqvs = span.aqvs;
			tail.aqvt = span.aqvt;
			tail.aqvu = (Hashtable)span.aqvu.Clone();
			span.aqvo = column - span.aqvp;
			columns.Insert(columns.IndexOf(span) + 1, tail);
			return tail;
		}
	}
}
