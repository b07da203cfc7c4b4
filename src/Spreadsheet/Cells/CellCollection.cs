/*
 * Holds the column filters of one Range2, each tagged with a column index relative to the range's
 * first column. GetOrAddCell and InsertCell keep the list ordered by that index when their flag
 * checks return false. Range2 creates the collection with itself as owner and drives it, and
 * MergeFrom copies another range's filters in through GetOrAddCell.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Spreadsheet.Cells
{
	[ComVisible(true)]
	[DefaultMember("Item")]
	public class CellCollection : CollectionBase
	{
		internal Spreadsheet2.Range2 GetOwner()
		{
			return this.owner;
		}

		internal CellCollection(Spreadsheet2.Range2 owner)
		{
			this.owner = owner;
		}

		public void RemoveCell(int index)
		{
			this.InnerList.RemoveAt(index);
		}

		public Grid.Filters.ColumnFilter GetCell(int index)
		{
			return (Grid.Filters.ColumnFilter)this.InnerList[index];
		}

		// The readers and writers reach the list under these names as well.
		internal Grid.Filters.ColumnFilter Get(int index) { return this.GetCell(index); }
		internal Grid.Filters.ColumnFilter FilterAt(int index) { return this.GetCell(index); }
		internal int Add(Grid.Filters.ColumnFilter filter) { return this.InsertCell(filter); }
		internal Spreadsheet2.Range2 GetRange() { return this.GetOwner(); }

		/// <summary>
		/// Returns the filter whose GetIndex equals index, or creates one. The scan stops at the
		/// first larger index and inserts there, so [1,4,6] asked for 5 becomes [1,4,5,6]. When the
		/// flag check returns true, the scan is skipped and the new filter is appended.
		/// </summary>
		public Grid.Filters.ColumnFilter GetOrAddCell(int index)
		{
			bool disabled = Config2.FeatureFlags.atbg(3828);
			if (!disabled)
			{
				for (int i = 0; i < this.InnerList.Count; i++)
				{
					Grid.Filters.ColumnFilter existing = (Grid.Filters.ColumnFilter)this.InnerList[i];
					bool found = existing.GetIndex() == index;
					if (found)
					{
						return existing;
					}
					bool passed = existing.GetIndex() > index;
					if (passed)
					{
						Grid.Filters.ColumnFilter inserted = new Grid.Filters.ColumnFilter(this, index);
						this.InnerList.Insert(i, inserted);
						return inserted;
					}
				}
			}
			Grid.Filters.ColumnFilter added = new Grid.Filters.ColumnFilter(this, index);
			this.InnerList.Add(added);
			return added;
		}

		/// <summary>
		/// Scans backwards from the end. An equal index is replaced in place, the first lower index
		/// gets the filter right after it, and if none is lower it goes to the front. Returns the
		/// final position: [1,4,6] with 5 stops at 4 and returns 2.
		/// </summary>
		internal int InsertCell(Grid.Filters.ColumnFilter filter)
		{
			int i = this.InnerList.Count - 1;
			bool disabled = Config2.FeatureFlags.atbg(3832);
			if (!disabled)
			{
				bool empty = this.InnerList.Count == 0;
				if (empty)
				{
					this.InnerList.Add(filter);
					return 0;
				}
				i = this.InnerList.Count - 1;
			}
			for (; i >= 0; i--)
			{
				Grid.Filters.ColumnFilter existing = (Grid.Filters.ColumnFilter)this.InnerList[i];
				bool sameIndex = existing.GetIndex() == filter.GetIndex();
				if (sameIndex)
				{
					this.InnerList[i] = filter;
					return i;
				}
				bool lowerIndex = existing.GetIndex() < filter.GetIndex();
				if (lowerIndex)
				{
					bool isLast = i == this.InnerList.Count - 1;
					if (isLast)
					{
						this.InnerList.Add(filter);
					}
					else
					{
						this.InnerList.Insert(i + 1, filter);
					}
					return i + 1;
				}
			}
			this.InnerList.Insert(0, filter);
			return 0;
		}

		/// <summary>
		/// A null or empty source list changes nothing. Otherwise each source filter is copied onto
		/// the filter with the same index here, which is created if absent, so filters at other
		/// indexes stay.
		/// </summary>
		internal void MergeFrom(CellCollection source)
		{
			bool hasItems = source.InnerList != null && source.InnerList.Count != 0;
			if (hasItems)
			{
				foreach (object item in source.InnerList)
				{
					Grid.Filters.ColumnFilter filter = (Grid.Filters.ColumnFilter)item;
					Grid.Filters.ColumnFilter target = this.GetOrAddCell(filter.GetIndex());
					target.CopyFrom(filter);
				}
			}
		}

		private Spreadsheet2.Range2 owner;
	}
}
