/*
 * Records, for each cell, the list of rectangular ranges it depends on. It answers which cells
 * depend on a given position by scanning every recorded range.
 */
using System;
using System.Collections;
using Evaluation2;
using Spreadsheet3;
using Workbook.Ranges;


namespace DependencyTracking
{
	internal class DependencyMap
	{
		public virtual void Clear()
		{
			dependencies.Clear();
		}


		public virtual void Remove(Cell cell)
		{
			dependencies.Remove(cell);
		}


		/// <summary>
		/// Returns 1 when an identical range (the same sheet object and the same four bounds) is
		/// already listed; otherwise it appends the range and returns 0. A null cell records
		/// nothing and returns 0. The cell's list is created before the check, so the first call
		/// for a cell always appends.
		/// </summary>
		public virtual int RecordDependency(Cell cell, Sheet sheet, int rowStart, int rowEnd, int columnStart, int columnEnd)
		{
			if (cell == null) return 0;
			ArrayList arrayList;
			if (dependencies.Contains(cell))
			{
				arrayList = (ArrayList)dependencies[cell];
			}
			else
			{
				arrayList = new ArrayList();
				dependencies[cell] = arrayList;
			}
			IEnumerator enumerator = arrayList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.sheet == sheet && range.bounds[0] == rowStart && range.bounds[1] == rowEnd && range.bounds[2] == columnStart && range.bounds[3] == columnEnd)
					{
						return 1;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			CellRange newRange = new CellRange(sheet, rowStart, rowEnd, columnStart, columnEnd);
			arrayList.Add(newRange);
			return 0;
		}


		public virtual ArrayList GetDependents(Sheet sheet, int row, int column)
		{
			ArrayList arrayList = new ArrayList();
			IDictionaryEnumerator dictionaryEnumerator = dependencies.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				IEnumerator enumerator = ((ArrayList)dictionaryEnumerator.Value).GetEnumerator();
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.Contains(sheet, row, column))
					{
						// A cell is added once per matching range, so it can appear more than once
						// in the result.
						arrayList.Add(dictionaryEnumerator.Key);
					}
				}
			}
			return arrayList;
		}


		public DependencyMap()
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			dependencies = new Hashtable(16);
		}


		private Hashtable dependencies;
	}
}
