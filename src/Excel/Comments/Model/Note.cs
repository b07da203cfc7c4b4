/*
 * Represents a cell note: a row, a column held as a short, an author, a new-note flag and a
 * Zones.ZoneHandler shape built over the sheet's link list. Text, caption, formatting, runs,
 * alignment, line spacing and visibility are read and written on the shape or its text content,
 * and position and size in points are likewise kept on the shape, so the note itself stores only
 * its cell, author and flag. CreateShape derives the initial anchor from the cell, so it depends
 * on row and column already being set.
 */
using Excel.Comments.Collections;

namespace Excel.Comments.Model
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Note
	{
		[System.Runtime.CompilerServices.SpecialName]
		public string Author()
		{
			return this.author;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetAuthor(string value)
		{
			this.author = value;
		}

		/// <summary>
		/// Leaves row and column at 0 and the note not new; the author comes from the workbook's
		/// last author.
		/// </summary>
		internal Note(NoteCollection owner)
		{
			this.owner = owner;
			Spreadsheet3.Sheet sheet = this.owner.Sheet();
			this.shape = new Zones.ZoneHandler(sheet.EnsureLinks(), this);
			this.isNew = false;
			this.author = this.owner.Sheet().Book().GetLastAuthor();
		}

		/// <summary>
		/// Marks the note new and stores the column as a short, so columns above 32767 wrap.
		/// </summary>
		internal Note(NoteCollection owner, int row, int column)
		{
			this.isNew = true;
			this.row = row;
			this.column = (short)column;
			this.owner = owner;
			Spreadsheet3.Sheet sheet = this.owner.Sheet();
			this.shape = new Zones.ZoneHandler(sheet.EnsureLinks(), this);
			this.author = this.owner.Sheet().Book().GetLastAuthor();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNew() => this.isNew;

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetIsNew(bool value)
		{
			this.isNew = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Shapes2.TextContent TextData()
		{
			return this.Shape().GetTextContent();
		}

		internal Shapes2.TextContent GetTextContent() => this.TextData();

		/// <summary>
		/// Runs only when atbg(6924) is true. Sets the anchor mode, a top margin from the height of
		/// the rows above, a left margin from the width up to the anchor column, and fixed bottom
		/// and right margins of 128 and 74.
		/// </summary>
		internal void CreateShape()
		{
			if (Config2.FeatureFlags.atbg(6924))
			{
				int anchorColumn = (int)(this.column + 1);
				this.shape.GetLayout().GetAnchor().SetMode(yg.Direction.Default);
				// Row 0 gets a margin of 1 in place of measuring to row -1; rows past 1048570
				// measure to row - 5, so 1048575 measures to 1048570.
				if (this.row == 0)
				{
					this.shape.GetLayout().GetAnchor().SetTopMargin(1);
				}
				else if (this.row > 1048570)
				{
					this.shape.GetLayout().GetAnchor().SetTopMargin(this.shape.MeasureRows(0, 0, this.row - 5, 105));
				}
				else
				{
					this.shape.GetLayout().GetAnchor().SetTopMargin(this.shape.MeasureRows(0, 0, this.row - 1, 105));
				}
				// Columns past 16380 anchor three to the left, so 16383 uses 16380; other columns
				// anchor one to the right.
				if (this.column > 16380)
				{
					anchorColumn = (int)(this.column - 3);
				}
				else
				{
					anchorColumn = (int)(this.column + 1);
				}
				this.shape.GetLayout().GetAnchor().SetLeftMargin(this.shape.MeasureColumns(0, 0, anchorColumn, 240));
				this.shape.GetLayout().GetAnchor().SetBottomMargin(128);
				this.shape.GetLayout().GetAnchor().SetRightMargin(74);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Zones.ZoneHandler Shape()
		{
			return this.shape;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int Row()
		{
			return this.row;
		}

		/// <summary>
		/// No range check here; ShiftColumn checks the 1048575 limit before calling, but ShiftDown
		/// and RemoveShiftUp do not.
		/// </summary>
		internal void SetRow(int value)
		{
			this.row = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int Column()
		{
			return (int)this.column;
		}

		/// <summary>
		/// Truncates to a short, so 40000 is stored as -25536 and Column() returns that.
		/// </summary>
		internal void SetColumn(int value)
		{
			this.column = (short)value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Text()
		{
			return this.TextData().GetText();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetText(string value)
		{
			this.TextData().SetText(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Caption()
		{
			return this.TextData().GetDisplayText();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetCaption(string value)
		{
			this.TextData().SetDisplayText(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public App.Formatting2.CellFormat Formatting()
		{
			return this.TextData().GetFontStyle();
		}

		public Spreadsheet.Columns.ColumnInfo GetRunsAt(int start, int length)
		{
			return this.TextData().GetOrAddTextRun(start, length);
		}

		public System.Collections.ArrayList GetRuns()
		{
			return this.TextData().GetTextRuns();
		}

		internal App.Formatting2.CellFormat GetFont()
		{
			return this.TextData().PeekFontStyle();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFlags(int value)
		{
			this.TextData().SetFontSize(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsVisible()
		{
			return !this.shape.IsHidden();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetVisible(bool value)
		{
			this.shape.SetHidden(!value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public lr.ChannelKind FillFormat()
		{
			return this.TextData().GetLineSpacing();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetFillFormat(lr.ChannelKind value)
		{
			this.TextData().SetLineSpacing(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public rv.LineStyle Outline()
		{
			return this.TextData().GetHorizontalAlign();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetOutline(rv.LineStyle value)
		{
			this.TextData().SetHorizontalAlign(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public rv.LineStyle Shadow()
		{
			return this.TextData().GetVerticalAlign();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetShadow(rv.LineStyle value)
		{
			this.TextData().SetVerticalAlign(value);
		}

		/// <summary>
		/// Copies text content, new flag and author but not row, column or shape geometry, so the
		/// target keeps its own cell.
		/// </summary>
		internal void CopyFrom(Note other)
		{
			this.TextData().CopyFrom(other.TextData());
			this.isNew = other.isNew;
			this.author = other.author;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsLocked()
		{
			return this.shape.GetFontFormat().IsBold();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLocked(bool value)
		{
			this.shape.GetFontFormat().SetBold(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double Left()
		{
			return this.Shape().GetLeftInPoints();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLeft(double value)
		{
			this.Shape().SetLeftInPoints(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double Top()
		{
			return this.Shape().GetTopInPoints();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetTop(double value)
		{
			this.Shape().SetTopInPoints(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double Width()
		{
			return this.Shape().GetWidthInPoints();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetWidth(double value)
		{
			this.Shape().SetWidthInPoints(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double Height()
		{
			return this.Shape().GetHeightInPoints();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetHeight(double value)
		{
			this.Shape().SetHeightInPoints(value);
		}

		/// <summary>
		/// Created in both constructors, so Shape() does not return null once construction
		/// completes.
		/// </summary>
		private Zones.ZoneHandler shape;

		private NoteCollection owner;

		/// <summary>
		/// True only for notes made with a row and column, until SetIsNew or CopyFrom changes it.
		/// </summary>
		private bool isNew;

		private string author;

		private int row;

		private short column;
	}
}
