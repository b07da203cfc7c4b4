/*
 * Keeps a list of ConnectorHost entries for one Cell, sorted ascending by their svj key, with each
 * key held once. Lookups first try the slot whose index equals the key, which hits at once when
 * keys run densely from zero. Otherwise they fall back to a recursive range search. GetItem and
 * GetOrCreate insert a new entry at its sorted place when the key is missing, while Find only
 * reports it. VisibleCount works out from the cell's series values and worksheet settings how many
 * entries the cell should show, and Truncate cuts the list to that length.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using ae;
using bge;
using ckw;
using cos;

namespace App.Collections3
{
	[ComVisible(true)]
	[DefaultMember("Item")]
	public class IndexedEntryList
	{
		/// <summary>
		/// Holds ConnectorHost objects ordered by ascending svj; Add, FindOrInsert and both fast
		/// paths depend on that order and on each key appearing once.
		/// </summary>
		internal ArrayList Items;
		private Cell cell;

		internal IndexedEntryList(Cell cell)
		{
			this.cell = cell;
			Items = new ArrayList();
		}

		public IEnumerator GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		public void Clear()
		{
			Items.Clear();
		}

		/// <summary>
		/// A linear scan needs no ordering; it removes the first matching entry and does nothing
		/// when the key is absent.
		/// </summary>
		public void RemoveByKey(int key)
		{
			for (int index = 0; index < Items.Count; index++)
			{
				ConnectorHost entry = (ConnectorHost)Items[index];
				if (entry.svj == key)
				{
					Items.RemoveAt(index);
					return;
				}
			}
		}

		/// <summary>
		/// Counts the series values, less those with acda false when IsPlotVisibleOnly is set, plus one for
		/// Code46 or Code49. For example, 5 values with 2 hidden under kind Code46 gives 5 - 2 + 1
		/// = 4.
		/// </summary>
		public int VisibleCount
		{
			get
			{
				int count = 0;
				// With no values the count is zero, so a later Truncate empties the whole list.
				if (cell.GetValues() == null)
				{
					return count;
				}
				bool found = false;
				ArrayList values = cell.GetValues().imethod_8(true, cell.GetSeriesCollection().GetWorksheet().HasLinkedSource(), ref found);
				count += values.Count;
				if (cell.GetSeriesCollection().GetWorksheet().IsPlotVisibleOnly())
				{
					for (int index = 0; index < values.Count; index++)
					{
						SeriesValue value = (SeriesValue)values[index];
						if (!value.acda)
						{
							count--;
						}
					}
				}
				if (cell.GetChartType() == ActionCode.Code46 || cell.GetChartType() == ActionCode.Code49)
				{
					count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Unlike GetOrCreate, a newly created entry gets a copy of the cell's shape format, but
		/// only when the cell already has one; an existing entry is returned untouched.
		/// </summary>
		public ConnectorHost GetItem(int key)
		{
			bool created = false;
			ConnectorHost entry = GetOrCreateCore(key, out created);
			if (created && cell.PeekShapeFormat() != null)
			{
				entry.GetShapeFormat().CopyFrom(cell.GetShapeFormat());
			}
			return entry;
		}

		/// <summary>
		/// Inserts before the first larger key, replaces an entry with an equal key, or appends;
		/// with keys [2,5], a new 5 replaces the old one in place and a new 3 lands at index 1.
		/// </summary>
		internal void Add(ConnectorHost item)
		{
			for (int index = 0; index < Items.Count; index++)
			{
				ConnectorHost entry = (ConnectorHost)Items[index];
				if (entry.svj > item.svj)
				{
					Items.Insert(index, item);
					return;
				}
				if (entry.svj == item.svj)
				{
					Items[index] = item;
					return;
				}
			}
			Items.Add(item);
		}

		internal ConnectorHost GetOrCreate(int key)
		{
			bool created;
			return GetOrCreateCore(key, out created);
		}

		/// <summary>
		/// When keys 0,1,2,… sit at matching indexes, Items[key] already holds the key; otherwise
		/// the whole range 0..Count-1 is searched, and an empty list simply gets the new entry.
		/// </summary>
		private ConnectorHost GetOrCreateCore(int key, out bool created)
		{
			created = true;
			if (Items.Count == 0)
			{
				ConnectorHost entry = new ConnectorHost(cell, key);
				Items.Add(entry);
				return entry;
			}
			if (Items.Count > key)
			{
				ConnectorHost entry = (ConnectorHost)Items[key];
				if (key == entry.svj)
				{
					created = false;
					return entry;
				}
			}
			return FindOrInsert(key, 0, Items.Count - 1, out created);
		}

		/// <summary>
		/// Searches the inclusive range low..high and, on a miss, inserts a new entry where order
		/// is kept. Ranges of one or two entries are settled directly; larger ones compare both
		/// ends, then the middle, and recurse on the remaining half without the ends already
		/// compared. For keys [1,3,5,7,9] and key 6: the ends are 1 and 9, index 2 holds 5, so it
		/// recurses on 3..3, finds 7 larger and inserts 6 at index 3.
		/// </summary>
		private ConnectorHost FindOrInsert(int key, int low, int high, out bool created)
		{
			created = true;
			ConnectorHost entry;
			if (high - low == 0)
			{
				ConnectorHost single = (ConnectorHost)Items[low];
				if (key > single.svj)
				{
					entry = new ConnectorHost(cell, key);
					if (high == Items.Count - 1)
					{
						Items.Add(entry);
					}
					else
					{
						Items.Insert(high + 1, entry);
					}
					return entry;
				}
				if (key == single.svj)
				{
					created = false;
					return single;
				}
				entry = new ConnectorHost(cell, key);
				Items.Insert(low, entry);
				return entry;
			}
			if (high - low == 1)
			{
				ConnectorHost lower = (ConnectorHost)Items[low];
				ConnectorHost upper = (ConnectorHost)Items[high];
				if (key > upper.svj)
				{
					entry = new ConnectorHost(cell, key);
					if (high == Items.Count - 1)
					{
						Items.Add(entry);
					}
					else
					{
						Items.Insert(high + 1, entry);
					}
					return entry;
				}
				if (key == upper.svj)
				{
					created = false;
					return upper;
				}
				if (key > lower.svj && key < upper.svj)
				{
					entry = new ConnectorHost(cell, key);
					Items.Insert(high, entry);
					return entry;
				}
				if (key == lower.svj)
				{
					created = false;
					return lower;
				}
				entry = new ConnectorHost(cell, key);
				Items.Insert(low, entry);
				return entry;
			}
			ConnectorHost first = (ConnectorHost)Items[low];
			ConnectorHost last = (ConnectorHost)Items[high];
			if (key > last.svj)
			{
				entry = new ConnectorHost(cell, key);
				if (high == Items.Count - 1)
				{
					Items.Add(entry);
				}
				else
				{
					Items.Insert(high + 1, entry);
				}
				return entry;
			}
			if (key == last.svj)
			{
				created = false;
				return last;
			}
			if (key > first.svj && key < last.svj)
			{
				int middle = (high + low) / 2;
				ConnectorHost middleEntry = (ConnectorHost)Items[middle];
				if (key > middleEntry.svj)
				{
					// The only unchecked slot above middle is high, already known to be larger, so
					// the key belongs just before it.
					if (high - middle == 1)
					{
						entry = new ConnectorHost(cell, key);
						Items.Insert(high, entry);
						return entry;
					}
					return FindOrInsert(key, middle + 1, high - 1, out created);
				}
				if (key == middleEntry.svj)
				{
					created = false;
					return middleEntry;
				}
				if (middle - low == 1)
				{
					entry = new ConnectorHost(cell, key);
					Items.Insert(middle, entry);
					return entry;
				}
				return FindOrInsert(key, low + 1, middle - 1, out created);
			}
			if (key == first.svj)
			{
				created = false;
				return first;
			}
			entry = new ConnectorHost(cell, key);
			Items.Insert(low, entry);
			return entry;
		}

		internal int Count
		{
			get { return Items.Count; }
		}

		internal int GetCount()
		{
			return Count;
		}

		/// <summary>
		/// Same search as GetOrCreateCore without inserting; returns null when the key is absent or
		/// the list is empty.
		/// </summary>
		internal ConnectorHost Find(int key)
		{
			if (Items.Count == 0)
			{
				return null;
			}
			if (Items.Count > key)
			{
				ConnectorHost entry = (ConnectorHost)Items[key];
				if (entry.svj == key)
				{
					return entry;
				}
			}
			return FindCore(key, 0, Items.Count - 1);
		}

		private ConnectorHost FindCore(int key, int low, int high)
		{
			if (high - low == 0)
			{
				ConnectorHost single = (ConnectorHost)Items[low];
				if (key == single.svj)
				{
					return single;
				}
				return null;
			}
			if (high - low == 1)
			{
				ConnectorHost lower = (ConnectorHost)Items[low];
				ConnectorHost upper = (ConnectorHost)Items[high];
				if (key == lower.svj)
				{
					return lower;
				}
				if (key == upper.svj)
				{
					return upper;
				}
				return null;
			}
			ConnectorHost first = (ConnectorHost)Items[low];
			ConnectorHost last = (ConnectorHost)Items[high];
			if (key > last.svj)
			{
				return null;
			}
			if (key == last.svj)
			{
				return last;
			}
			// Reached when the key is not above the first key: an equal key returns first, and a
			// smaller one lies below the whole range.
			if (key <= first.svj || key >= last.svj)
			{
				if (key == first.svj)
				{
					return first;
				}
				return null;
			}
			int middle = (high + low) / 2;
			ConnectorHost middleEntry = (ConnectorHost)Items[middle];
			if (key > middleEntry.svj)
			{
				if (high - middle == 1)
				{
					return null;
				}
				return FindCore(key, middle + 1, high - 1);
			}
			if (key == middleEntry.svj)
			{
				return middleEntry;
			}
			if (middle - low == 1)
			{
				return null;
			}
			return FindCore(key, low + 1, middle - 1);
		}

		internal ConnectorHost GetAt(int index)
		{
			return (ConnectorHost)Items[index];
		}

		/// <summary>
		/// Removes by position, not by key: with 6 entries and VisibleCount 4, indexes 4 and 5 go;
		/// a list already short enough is left alone.
		/// </summary>
		internal void Truncate()
		{
			int count = VisibleCount;
			if (count < Items.Count)
			{
				Items.RemoveRange(count, Items.Count - count);
			}
		}

		/// <summary>
		/// Appends a fresh entry per source entry, bound to this list's cell, without clearing
		/// first, so key order holds when this list starts empty.
		/// </summary>
		internal void CopyFrom(IndexedEntryList source)
		{
			for (int index = 0; index < source.Count; index++)
			{
				ConnectorHost original = (ConnectorHost)source.Items[index];
				ConnectorHost copy = new ConnectorHost(cell, original.svj);
				Items.Add(copy);
				copy.CopyFrom(original);
			}
		}
	}
}
