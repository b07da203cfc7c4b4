/*
 * Holds a sheet's cell notes and keeps the sheet's link list in step: creating a note builds its
 * shape and adds it to EnsureLinks(), and deleting calls RemoveShape on that list. Lookups scan
 * the inner list linearly by row and column. The remaining methods move notes when cells are
 * copied, transposed, inserted or deleted, changing each note's row or column and, for shapes
 * whose GetEditMode() is 0, moving an anchor margin by the measured size of the shifted cells.
 * Each such step is gated by an atbg check, some running only when it is true and others only when
 * false.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel.Comments.Model;

namespace Excel.Comments.Collections
{
	[ComVisible(true)]
	[DefaultMember("Item")]
	public class NoteCollection : CollectionBase
	{
		internal NoteCollection(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Spreadsheet3.Sheet Sheet() => this.sheet;

		/// <summary>
		/// Returns the index of the note at the cell, creating one when absent; a new note's shape
		/// is built by CreateShape before the note is appended and its shape registered, so the
		/// index returned is the last one. Indices are validated only when atbg(6888) is false.
		/// </summary>
		public int FindOrAdd(int row, int column)
		{
			if (!Config2.FeatureFlags.atbg(6888))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(row, column);
			}
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				Note note = (Note)base.InnerList[i];
				if (row == note.Row() && column == note.Column())
				{
					return i;
				}
			}
			Note value = new Note(this, row, column);
			value.CreateShape();
			base.InnerList.Add(value);
			this.sheet.EnsureLinks().Add(value.Shape());
			return base.InnerList.Count - 1;
		}

		public int FindOrAddAt(string cellReference)
		{
			int rowIndex;
			int columnIndex;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellReference, out rowIndex, out columnIndex);
			return this.FindOrAdd(rowIndex, columnIndex);
		}

		/// <summary>
		/// Unlike FindOrAddAt, always appends a new note, even when one already exists at that
		/// cell.
		/// </summary>
		internal int AddFromReference(string cellReference)
		{
			int rowIndex;
			int columnIndex;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellReference, out rowIndex, out columnIndex);
			Note note = new Note(this, rowIndex, columnIndex);
			note.CreateShape();
			base.InnerList.Add(note);
			this.sheet.EnsureLinks().Add(note.Shape());
			return base.InnerList.Count - 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		// The same operations under the names other classes call them by.
		internal int Add(int row, int column) { return this.FindOrAdd(row, column); }
		internal Note Get(int index) { return this.Item(index); }
		internal Note GetAt(int index) { return this.Item(index); }
		internal Note GetNote(int index) { return this.Item(index); }

		public Note Item(int index)
		{
			return (Note)base.InnerList[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Note Item(string cellReference)
		{
			int rowIndex;
			int columnIndex;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellReference, out rowIndex, out columnIndex);
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				Note note = (Note)base.InnerList[i];
				if (rowIndex == note.Row() && columnIndex == note.Column())
				{
					return note;
				}
			}
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Note Item(int row, int column)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(row, column);
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				Note note = (Note)base.InnerList[i];
				if (row == note.Row() && column == note.Column())
				{
					return note;
				}
			}
			return null;
		}

		/// <summary>
		/// Appends or removes directly, without the cell check or link registration FindOrAdd
		/// performs.
		/// </summary>
		internal void AddNote(Note note)
		{
			base.InnerList.Add(note);
		}

		internal void RemoveNote(Note note)
		{
			base.InnerList.Remove(note);
		}

		/// <summary>
		/// Calls RemoveShape for each note at the cell and does not touch InnerList directly.
		/// </summary>
		public void DeleteNote(string cellReference)
		{
			int row;
			int column;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellReference, out row, out column);
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				if (note.Row() == row && note.Column() == column)
				{
					this.sheet.EnsureLinks().RemoveShape(note.Shape());
				}
			}
		}

		public void DeleteNoteAt(int row, int column)
		{
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				if (note.Row() == row && note.Column() == column)
				{
					this.sheet.EnsureLinks().RemoveShape(note.Shape());
				}
			}
		}

		/// <summary>
		/// Empties the note list, then walks the sheet's link list from the end and calls vgm on
		/// each index holding a Comment-kind item.
		/// </summary>
		public void ClearAll()
		{
			base.InnerList.Clear();
			gl.ItemList items = this.sheet.EnsureLinks();
			for (int i = items.Count - 1; i >= 0; i--)
			{
				if (items.GetAt(i).GetKind() == bwq.ItemKind.Comment)
				{
					items.vgm(i);
				}
			}
		}

		/// <summary>
		/// Returns when atbg(6892) is true. Otherwise removes the shapes of notes inside the
		/// destination, then, for each note in the source worksheet's Drawings() inside the source
		/// bounds, finds or creates the note at the same offset from the destination corner and
		/// copies text, new flag and author into it.
		/// </summary>
		internal void RelocateRange(Ranges2.Range2 source, Ranges2.Range2 destination, bool transpose)
		{
			if (Config2.FeatureFlags.atbg(6892))
			{
				return;
			}
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				if (note.Row() >= destination.Bounds.RowStart && note.Row() <= destination.Bounds.RowEnd && note.Column() >= destination.Bounds.ColumnStart && note.Column() <= destination.Bounds.ColumnEnd)
				{
					this.Sheet().EnsureLinks().RemoveShape(note.Shape());
					i--;
				}
			}
			for (int j = 0; j < source.Worksheet.Drawings().Count; j++)
			{
				Note sourceNote = source.Worksheet.Drawings().Item(j);
				if (sourceNote.Row() >= source.Bounds.RowStart && sourceNote.Row() <= source.Bounds.RowEnd && sourceNote.Column() >= source.Bounds.ColumnStart && sourceNote.Column() <= source.Bounds.ColumnEnd)
				{
					int rowOffset = sourceNote.Row() - source.Bounds.RowStart;
					int columnOffset = sourceNote.Column() - source.Bounds.ColumnStart;
					// Transpose swaps the offsets: a note 2 rows down and 5 columns right of the
					// source corner lands 5 rows down and 2 columns right.
					if (transpose)
					{
						int swap = rowOffset;
						rowOffset = columnOffset;
						columnOffset = swap;
					}
					int index = this.FindOrAdd(destination.Bounds.RowStart + rowOffset, destination.Bounds.ColumnStart + columnOffset);
					Note targetNote = this.Item(index);
					targetNote.CopyFrom(sourceNote);
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(6896) is true. Source columns sourceStart to sourceStart + count - 1
		/// map onto targetStart onward on the same rows, after shapes of notes already in the
		/// target columns are removed; sourceStart 3, targetStart 10, count 2 maps columns 3 and 4
		/// to 10 and 11. Only text is copied.
		/// </summary>
		internal void CopyNotesFrom(NoteCollection source, int sourceStart, int targetStart, int count)
		{
			if (Config2.FeatureFlags.atbg(6896))
			{
				int sourceEnd = sourceStart + count - 1;
				int targetEnd = targetStart + count - 1;
				for (int i = 0; i < base.Count; i++)
				{
					Note note = (Note)base.InnerList[i];
					if (note.Column() >= targetStart && note.Column() <= targetEnd)
					{
						this.sheet.EnsureLinks().RemoveShape(note.Shape());
						i--;
					}
				}
				int sourceCount = source.Count;
				for (int j = 0; j < sourceCount; j++)
				{
					Note sourceNote = (Note)source.InnerList[j];
					if (sourceNote.Column() >= sourceStart && sourceNote.Column() <= sourceEnd)
					{
						int offset = sourceNote.Column() - sourceStart;
						int index = this.FindOrAdd(sourceNote.Row(), targetStart + offset);
						Note targetNote = this.Item(index);
						targetNote.TextData().CopyFrom(sourceNote.TextData());
					}
				}
			}
		}

		/// <summary>
		/// Moves notes at or below row start by count rows; a negative count removes notes in rows
		/// start to start - count - 1 instead. With start 5 and count -2, rows 5 and 6 are removed
		/// and a note at row 9 moves to 7.
		/// </summary>
		internal void ShiftColumn(int start, int count)
		{
			if (Config2.FeatureFlags.atbg(6900))
			{
				return;
			}
			if (count == 0)
			{
				return;
			}
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				if (start <= note.Row())
				{
					if (count < 0 && note.Row() >= start && note.Row() < start - count)
					{
						// base.RemoveAt shrinks the list, so i-- revisits the same index.
						base.RemoveAt(i);
						this.sheet.EnsureLinks().RemoveShape(note.Shape());
						i--;
					}
					else
					{
						// Moving past row 1048575 throws a FormulaException with OutOfRange.
						if (note.Row() + count > 1048575)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.OutOfRange, Config2.FeatureFlags.atbh(219462));
						}
						note.SetRow(note.Row() + count);
						// Only shapes where GetEditMode() is 0 have their top margin moved, by the MeasureRows
						// offset over the shifted rows.
						if (note.Shape().GetEditMode() == 0)
						{
							// The measured span always runs from start to start plus the size of
							// count, so inserting or deleting 3 rows at 10 measures to 13 either
							// way.
							int offset = note.Shape().MeasureRows(start, 0, (count < 0) ? (start - count) : (start + count), 0);
							if (count < 0)
							{
								Layout6.PanelState panel = note.Shape().GetLayout().GetAnchor();
								panel.SetTopMargin(panel.GetTopMargin() - offset);
							}
							else
							{
								Layout6.PanelState panel2 = note.Shape().GetLayout().GetAnchor();
								panel2.SetTopMargin(panel2.GetTopMargin() + offset);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(6904) is true and count is not 0, shifting notes at or right of
		/// column start by count columns, limited at 16383, and moving the left margin by
		/// MeasureColumns for shapes whose edit mode is 0.
		/// </summary>
		internal void ShiftRow(int start, int count)
		{
			if (Config2.FeatureFlags.atbg(6904))
			{
				if (count == 0)
				{
					return;
				}
				for (int i = 0; i < base.Count; i++)
				{
					Note note = this.Item(i);
					if (start <= note.Column())
					{
						// The deleted range is start to start - count - 1: start 4 and count -3
						// removes notes in columns 4, 5 and 6.
						if (count < 0 && start - count > note.Column())
						{
							base.RemoveAt(i);
							this.sheet.EnsureLinks().RemoveShape(note.Shape());
							i--;
						}
						if (note.Column() + count > 16383)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.OutOfRange, Config2.FeatureFlags.atbh(219582));
						}
						note.SetColumn(note.Column() + count);
						if (note.Shape().GetEditMode() == 0)
						{
							int offset = note.Shape().MeasureColumns(start, 0, (count < 0) ? (start - count) : (start + count), 0);
							if (count < 0)
							{
								Layout6.PanelState panel = note.Shape().GetLayout().GetAnchor();
								panel.SetLeftMargin(panel.GetLeftMargin() - offset);
							}
							else
							{
								Layout6.PanelState panel2 = note.Shape().GetLayout().GetAnchor();
								panel2.SetLeftMargin(panel2.GetLeftMargin() + offset);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Down and right move notes by count; left and up remove notes inside the area and move
		/// later ones back by count; any other value does nothing.
		/// </summary>
		internal void ApplyInsertDelete(Geometry3.Extent area, int count, acx.BoundsSource shift)
		{
			switch (shift)
			{
			default:
				return;
			case acx.BoundsSource.ShiftDown:
				this.ShiftDown(area, count, shift);
				return;
			case acx.BoundsSource.ShiftLeft:
				this.RemoveShiftLeft(area, count, shift);
				return;
			case acx.BoundsSource.ShiftRight:
				this.ShiftRight(area, count, shift);
				return;
			case acx.BoundsSource.ShiftUp:
				this.RemoveShiftUp(area, count, shift);
				return;
			}
		}

		/// <summary>
		/// Returns when atbg(6908) is true. Within the area's rows, notes in its columns lose their
		/// shapes, and notes to its right move left by count, with the shape's left column set to
		/// GetFromColumn() - count floored at 0, so count 3 from column 2 gives 0.
		/// </summary>
		private void RemoveShiftLeft(Geometry3.Extent area, int count, acx.BoundsSource shift)
		{
			if (Config2.FeatureFlags.atbg(6908))
			{
				return;
			}
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				int row = note.Row();
				int column = note.Column();
				if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
				{
					if (column <= area.ColumnEnd)
					{
						this.sheet.EnsureLinks().RemoveShape(note.Shape());
						i--;
					}
					else
					{
						note.SetColumn(note.Column() - count);
						int anchor = note.Shape().GetFromColumn() - count;
						if (anchor < 0)
						{
							anchor = 0;
						}
						note.Shape().SetLeftColumn(anchor);
					}
				}
			}
		}

		private void RemoveShiftUp(Geometry3.Extent area, int count, acx.BoundsSource shift)
		{
			// Runs only when flag 6912 is set. This is the same as RemoveShiftUp's column
			// counterpart, but for rows within the area's columns, using GetFromRow and SetTopRow.
			if (Config2.FeatureFlags.atbg(6912))
			{
				for (int i = 0; i < base.Count; i++)
				{
					Note note = this.Item(i);
					int row = note.Row();
					int column = note.Column();
					if (column >= area.ColumnStart && column <= area.ColumnEnd && row >= area.RowStart)
					{
						if (row <= area.RowEnd)
						{
							this.sheet.EnsureLinks().RemoveShape(note.Shape());
							i--;
						}
						else
						{
							// A shape whose top row is 1 with count 4 gets top row 0, as negative
							// anchors are floored.
							note.SetRow(row - count);
							int anchor = note.Shape().GetFromRow() - count;
							if (anchor < 0)
							{
								anchor = 0;
							}
							note.Shape().SetTopRow(anchor);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns when atbg(6916) is true. Notes in the area's rows at or right of ColumnStart
		/// move right by count; for edit mode 0 shapes the left margin grows by the width of
		/// columns ColumnStart to ColumnStart + count.
		/// </summary>
		private void ShiftRight(Geometry3.Extent area, int count, acx.BoundsSource shift)
		{
			if (Config2.FeatureFlags.atbg(6916))
			{
				return;
			}
			for (int i = 0; i < base.Count; i++)
			{
				Note note = this.Item(i);
				if (note.Row() >= area.RowStart && note.Row() <= area.RowEnd && note.Column() >= area.ColumnStart)
				{
					note.SetColumn(note.Column() + count);
					if (note.Shape().GetEditMode() == 0)
					{
						int offset = note.Shape().MeasureColumns(area.ColumnStart, 0, area.ColumnStart + count, 0);
						Layout6.PanelState panel = note.Shape().GetLayout().GetAnchor();
						panel.SetLeftMargin(panel.GetLeftMargin() + offset);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(6920) is true. Notes in the area's columns at or below RowStart move
		/// down by count; for edit mode 0 shapes the top margin grows by the height of rows
		/// RowStart to RowStart + count.
		/// </summary>
		private void ShiftDown(Geometry3.Extent area, int count, acx.BoundsSource shift)
		{
			if (Config2.FeatureFlags.atbg(6920))
			{
				for (int i = 0; i < base.Count; i++)
				{
					Note note = this.Item(i);
					if (note.Row() >= area.RowStart && note.Column() >= area.ColumnStart && note.Column() <= area.ColumnEnd)
					{
						note.SetRow(note.Row() + count);
						if (note.Shape().GetEditMode() == 0)
						{
							int offset = note.Shape().MeasureRows(area.RowStart, 0, area.RowStart + count, 0);
							Layout6.PanelState panel = note.Shape().GetLayout().GetAnchor();
							panel.SetTopMargin(panel.GetTopMargin() + offset);
						}
					}
				}
			}
		}

		private Spreadsheet3.Sheet sheet;
	}
}
