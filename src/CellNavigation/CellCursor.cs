/*
 * Walks a sheet's stored rows and cells in the order a visitor's source asks for them. It returns
 * stored entries where they exist and a reused placeholder row or cell where they do not. Each
 * call pulls the next wanted index from the source and keeps a one-item lookahead on the stored
 * enumerators, so indexes must rise strictly. NextRow must come before NextCell, because it opens
 * the row's cells and resets the per-row state.
 */
using System.Collections;
using App.Sequencing;
using Config2;
using Errors2;
using bgj;
using Evaluation2;
using Codes3;
using mn;
using Spreadsheet.Cells2;
using uj;
using Writers;


namespace CellNavigation
{
	internal class CellCursor : CellSourceBase
	{
		/// <summary>
		/// A cursor over the stored rows of the sheet, asking the visitor's source which rows and
		/// cells come next.
		/// </summary>
		internal CellCursor(Spreadsheet3.Sheet sheet, CellVisitor visitor)
		{
			Spreadsheet5.Worksheet2 worksheet = sheet.SheetData();
			// Upper bounds for requested indexes; a request above them, or below zero, ends the
			// walk with null.
			this.maxRow = 1048575;
			this.maxColumn = 16383;
			this.visitor = visitor;
			this.reader = visitor.source;
			this.rowEnumerator = worksheet.CellStore().GetEnumerator();
			this.nextRow = this.rowEnumerator.MoveNext() ? (EventList)this.rowEnumerator.Current : null;
			this.emptyRow = new ExportFilter(worksheet.CellStore(), visitor);
			this.emptyCell = new ExtendedCell(worksheet, visitor);
			this.nextColumn = -1;
			this.lastRow = -1;
			this.lastColumn = -1;
			this.referenceIndex = -1;
		}

		public EventList NextGroup()
		{
			return this.NextRow();
		}

		public Cell NextItem()
		{
			return this.NextCell();
		}

		public virtual EventList NextRow()
		{
			int rowIndex = 0;
			EventList row = null;
			bool advanceCells = true;
			if (!FeatureFlags.atbg(13412))
			{
				rowIndex = reader.NextRowIndex();
				if (rowIndex < 0 || rowIndex > maxRow) return null;
				if (rowIndex <= lastRow) throw new FormulaException(ErrorCode.OutOfOrder, FeatureFlags.atbh(263388));
				lastRow = rowIndex;
				if (nextRow != null)
				{
					// Match against the lookahead row. With stored rows 2, 5 and 9, lookahead 2
					// and a request for 5, the loop skips forward to 5 and leaves 9 as the
					// lookahead. A later request for 7 then finds 7 < 9 and gets the placeholder
					// row.
					if (rowIndex == nextRow.TrackIndex())
					{
						row = nextRow;
					}
					else if (rowIndex > nextRow.TrackIndex())
					{
						while (rowEnumerator.MoveNext())
						{
							nextRow = (EventList)rowEnumerator.Current;
							int trackIndex = nextRow.TrackIndex();
							if (trackIndex > rowIndex)
							{
								break;
							}
							if (trackIndex == rowIndex)
							{
								row = nextRow;
								break;
							}
						}
					}
					if (row != null)
					{
						if (rowEnumerator.MoveNext())
						{
							nextRow = (EventList)rowEnumerator.Current;
						}
						else
						{
							nextRow = null;
						}
						cellEnumerator = row.GetEnumerator();
					}
				}
				advanceCells = row != null;
			}
			if (advanceCells)
			{
				// Prime the cell lookahead with the row's first stored cell; nextColumn -1 means
				// no stored cell is left.
				if (cellEnumerator.MoveNext())
				{
					nextCell = (Cell)cellEnumerator.Current;
					nextColumn = nextCell.GetColumn();
				}
				else
				{
					cellEnumerator = null;
					nextCell = null;
					nextColumn = -1;
				}
			}
			if (row == null)
			{
				// Rows with nothing stored share one placeholder that is reset and renumbered on
				// each use, so callers must not keep it across calls.
				emptyRow.ResetDefaults();
				emptyRow.SetTrackIndex(rowIndex);
				row = emptyRow;
				cellEnumerator = null;
				nextCell = null;
				nextColumn = -1;
			}
			// A new row restarts the column ordering and forces the style index to be looked up
			// again on the first missing cell.
			lastColumn = -1;
			referenceIndex = -1;
			emptyCell.rowInfo = row;
			emptyCell.SetRow((ushort)rowIndex);
			reader.OnRow(row);
			return row;
		}


		public virtual Cell NextCell()
		{
			int columnIndex = 0;
			Cell cell = null;
			bool advanceCells = true;
			if (!FeatureFlags.atbg(13416))
			{
				columnIndex = reader.NextCellIndex();
				if (columnIndex < 0 || columnIndex > maxColumn) return null;
				// A column equal to or lower than the last one in this row throws, since the
				// enumerators only move forward.
				if (columnIndex <= lastColumn) throw new FormulaException(ErrorCode.OutOfOrder, FeatureFlags.atbh(263474));
				lastColumn = columnIndex;
				if (nextColumn > -1)
				{
					if (columnIndex == nextColumn)
					{
						cell = nextCell;
					}
					else if (columnIndex > nextColumn)
					{
						while (cellEnumerator.MoveNext())
						{
							nextCell = (Cell)cellEnumerator.Current;
							nextColumn = nextCell.GetColumn();
							int column = nextColumn;
							if (column > columnIndex)
							{
								break;
							}
							if (column == columnIndex)
							{
								cell = nextCell;
								break;
							}
						}
					}
				}
				advanceCells = cell != null;
			}
			if (advanceCells)
			{
				if (cellEnumerator.MoveNext())
				{
					nextCell = (Cell)cellEnumerator.Current;
					nextColumn = nextCell.GetColumn();
				}
				else
				{
					nextCell = null;
					nextColumn = -1;
				}
			}
			if (cell == null)
			{
				// Missing cells reuse one placeholder whose column and flags are overwritten here,
				// so the returned object is valid only until the next call.
				cell = emptyCell;
				emptyCell.SetColumnIndex(columnIndex);
				emptyCell.isRelative = reader.aetg();
				// The style index is found once per row: it is taken straight from a placeholder
				// row's channel, and otherwise mapped through the visitor.
				if (referenceIndex < 0)
				{
					if (emptyCell.rowInfo is ExportFilter)
					{
						referenceIndex = emptyCell.rowInfo.Channel();
					}
					else
					{
						referenceIndex = visitor.MapStyleIndex(emptyCell.rowInfo.Channel());
					}
				}
				emptyCell.referenceIndex = referenceIndex;
			}
			reader.OnCell(cell);
			return cell;
		}


		private readonly int maxRow;


		private readonly short maxColumn;


		private IEnumerator rowEnumerator;


		private IEnumerator cellEnumerator;


		private ConfigSection reader;


		private ExportFilter emptyRow;


		private ExtendedCell emptyCell;


		private EventList nextRow;


		private Cell nextCell;


		private int nextColumn;


		private int lastRow;


		private int lastColumn;


		private CellVisitor visitor;


		private int referenceIndex;
	}
}
