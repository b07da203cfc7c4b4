/*
 * Gathers cells that need recalculation into an insertion-ordered queue, holding one entry per
 * sheet, row and column. It hands them out through a forward-only position. CollectDependents
 * widens the queue from the dirty set to every cell reachable through dependents and affected
 * cells.
 */
using System.Collections;
using Config2;
using Evaluation2;


namespace RecalcQueue
{
	internal class DirtyCellQueue
	{
		public virtual void Reset()
		{
			queuedKeys.Clear();
			queue.Clear();
			position = 0;
		}


		public virtual void RecalculateAll()
		{
			if (queue.Count > 0)
			{
				foreach (Cell cell in queue)
				{
					cell.ClearDependents();
				}
			}
			queuedKeys.Clear();
			queue.Clear();
			position = 0;
		}


		public virtual void Enqueue(Cell cell)
		{
			// The key packs the sheet index, row and column. For example, sheet 1, row 3, column 5
			// gives 2^34 + 3*16384 + 5 = 17179918341. Keys stay distinct only while columns are
			// below 2^14 and rows are below 2^20.
			ulong key = ((ulong)cell.GetSheet().Sheet().SheetIndex() << 34) + ((ulong)cell.GetRow() << 14) + (ulong)cell.GetColumn();
			if (queuedKeys.Contains(key)) return;
			queuedKeys[key] = 0;
			queue.Add(cell);
			cell.SetFlags(0);
		}


		public virtual void MarkDirty(Cell cell)
		{
			DirtyCells[cell] = 0;
		}


		public virtual Cell Dequeue()
		{
			if (queuedKeys.Count != 0)
			{
				if (position != queue.Count)
				{
					Cell cell = (Cell)queue[position];
					position++;
					return cell;
				}
			}
			return null;
		}


		public virtual int PendingCount()
		{
			return queuedKeys.Count - position;
		}


		public virtual void CollectDependents()
		{
			if (FeatureFlags.atbg(13444)) return;
			if (DirtyCells.Count > 0)
			{
				IEnumerator enumerator = DirtyCells.Keys.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Cell dirty = (Cell)enumerator.Current;
					dirty.SetFlags(0);
					Enqueue(dirty);
				}
			}
			// The loop bound grows as Enqueue appends, so the loop also visits newly found cells;
			// the key check stops cycles from looping forever.
			for (int i = 0; i < queuedKeys.Count; i++)
			{
				Cell cell = (Cell)queue[i];
				IEnumerator enumerator = cell.GetDependents();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						Cell dependent = (Cell)enumerator.Current;
						Enqueue(dependent);
					}
				}
				ArrayList arrayList = cell.GetAffectedCells();
				if (arrayList.Count > 0)
				{
					foreach (object obj in arrayList)
					{
						Cell affected = (Cell)obj;
						Enqueue(affected);
					}
				}
			}
		}


		public DirtyCellQueue()
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			queuedKeys = new Hashtable(8);
			DirtyCells = new Hashtable(8);
			queue = new ArrayList(8);
		}


		private int position;


		private Hashtable queuedKeys;


		internal Hashtable DirtyCells;


		private ArrayList queue;
	}
}
