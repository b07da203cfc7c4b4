using System;
using System.Collections;
namespace Enumerators
{
	/// <summary>
	/// Enumerates the cells of a worksheet that lie inside an extent.
	/// </summary>
	internal class ShapeEnumerator: IEnumerator
	{
		/// <summary>
		/// Starts before the first cell. The first MoveNext scans from the first run; Reset returns
		/// to this state.
		/// </summary>
		bool finished;
		int itemIndex;
		int runIndex;
		Geometry3.Extent extent;
		ArrayList items;
		CellRuns.RunCollection runs;

		internal ShapeEnumerator( Spreadsheet5.Worksheet2 sheet, Geometry3.Extent range )
		{
			itemIndex = -1;
			runIndex = -1;
			extent   = range;
			runs = sheet.CellStore();

		}

		#region IEnumerator Members

		public bool MoveNext()
		{
			if (finished) 
				return false;
			// An empty store ends enumeration at once, and it stays ended until Reset.
			if ( runs.totalLength == 0)
			{
				finished = true;
				return false;
			}
           
			// runIndex -1 marks the first call. Later calls resume inside the current run.
			if (runIndex == -1) // First pass, initialization
			{
				runIndex ++;
				for (; runIndex < runs.Count; runIndex ++)
				{
					App.Sequencing.EventList    run = runs.RunAt(runIndex);
					int    track  = run.TrackIndex();
					if (track >= extent.RowStart)
					{
						// The break assumes runs are in ascending track order, so no run after one
						// past RowEnd can match.
						if (track > extent.RowEnd)
							break;
						items = run.GetEvents();
						//If there are no items in this run
						if (items == null || items.Count < 1)    
							continue;
						itemIndex = 0;
						for (; itemIndex < items.Count; itemIndex ++)
						{
							Evaluation2.Cell    cell = (Evaluation2.Cell) items[itemIndex];
							// Cells before ColumnStart are skipped. The first cell past ColumnEnd
							// ends the run, which assumes cells are in ascending column order.
							if (cell.GetColumn() < extent.ColumnStart)
								continue;
							if (cell.GetColumn() > extent.ColumnEnd)
								break;
							return true;
						}
					}
				}
				finished = true;
				return false;
			}

			// All other passes
			itemIndex ++;
		
			//If there are no more items in the current run, we move to the next one
			bool   movetonextrun = false;
			// Later steps need no ColumnStart check, because the current cell already passed it in
			// this run.
			if (itemIndex >= items.Count)
				movetonextrun = true;
			else
			{
				Evaluation2.Cell    current = (Evaluation2.Cell) items[itemIndex];
				int     column = current.GetColumn();

				if (column > extent.ColumnEnd)
					movetonextrun = true;
			}

			//If we have to move to the next run
			if (movetonextrun)
			{
				// Same scan as the first pass, resumed at the run after the current one.
				runIndex ++;
				for (; runIndex < runs.Count; runIndex ++)
				{
					App.Sequencing.EventList    run = runs.RunAt(runIndex);
					int    track  = run.TrackIndex();
					if (track >= extent.RowStart)
					{
						if (track > extent.RowEnd)
							break;
						items = run.GetEvents();
						//If there are no items in this run
						if (items == null || items.Count < 1)    
							continue;
						itemIndex = 0;
						for (; itemIndex < items.Count; itemIndex ++)
						{
							Evaluation2.Cell    cell = (Evaluation2.Cell) items[itemIndex];
							if (cell.GetColumn() < extent.ColumnStart)
								continue;
							if (cell.GetColumn() > extent.ColumnEnd)
								break;
							return true;
						}
					}
				}
				finished = true;
				return false;
			}

			return true;
		}
		public object Current
		{
			get
			{
				// Returns null before the first MoveNext, after the end, and after Reset, never a
				// stale cell.
				if (finished)
					return null;
				
				if (itemIndex == -1 || runIndex == -1)
					return null;

				if (itemIndex < 0 || itemIndex >= items.Count)
					return null;

				return items[itemIndex];
			}
		}

		public void Reset()
		{
			items = null;
			finished = false;
			itemIndex = -1;
			runIndex = -1;
		}

		#endregion
	}
}
