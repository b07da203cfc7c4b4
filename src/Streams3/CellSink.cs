using System.Collections;
using Tokens2;

namespace Streams3
{
	/// <summary>
	/// The workbook's shared string table. Each entry is a ScopedName (a SegmentMap for text with
	/// formatting runs) whose uri is its index in the table and whose Order counts the cells that
	/// refer to it. Plain strings are kept once each.
	/// </summary>
	internal class CellSink
	{
		private ScopedName[] items;

		private int count;

		private Hashtable plainStrings;

		internal CellSink()
		{
			this.items = new ScopedName[16];
			this.plainStrings = new Hashtable();
		}

		/// <summary>
		/// The entries by index. The array can be longer than the table; slots from method_3()
		/// on are null.
		/// </summary>
		internal ScopedName[] Items
		{
			get { return this.items; }
		}

		internal ScopedName[] uau
		{
			get { return this.items; }
		}

		internal ScopedName[] Names
		{
			get { return this.items; }
		}

		/// <summary>
		/// Number of entries in the table.
		/// </summary>
		internal int GetCount()
		{
			return this.count;
		}

		/// <summary>
		/// Number of cell references to the table's entries, the sum of their Order counts.
		/// </summary>
		internal uint GetHeader()
		{
			uint total = 0u;
			for (int i = 0; i < this.count; i++)
			{
				if (this.items[i] != null)
				{
					total += (uint)this.items[i].Order;
				}
			}
			return total;
		}

		/// <summary>
		/// Puts the entry at the index, as a reader hands the table over in order.
		/// </summary>
		internal void Add(ScopedName item, int index)
		{
			if (index >= this.items.Length)
			{
				int size = this.items.Length * 2;
				while (size <= index)
				{
					size *= 2;
				}
				ScopedName[] grown = new ScopedName[size];
				System.Array.Copy(this.items, grown, this.count);
				this.items = grown;
			}
			item.uri = index;
			this.items[index] = item;
			if (index >= this.count)
			{
				this.count = index + 1;
			}
			if (!item.IsComposite() && item.Name != null && !this.plainStrings.ContainsKey(item.Name))
			{
				this.plainStrings.Add(item.Name, item);
			}
		}

		/// <summary>
		/// Puts text with its formatting runs (4 bytes each: first character, font) at the index.
		/// </summary>
		internal void AddRich(string text, int index, byte[] runs)
		{
			this.Add(new Segments.SegmentMap(text, runs), index);
		}

		/// <summary>
		/// The entry of the text, added at the end of the table when the table lacks it.
		/// </summary>
		internal ScopedName AddString(string text)
		{
			ScopedName entry = (ScopedName)this.plainStrings[text];
			if (entry == null)
			{
				entry = new ScopedName(text, 0);
				this.Add(entry, this.count);
			}
			return entry;
		}

		/// <summary>
		/// Adds text with formatting runs as a new entry at the end of the table.
		/// </summary>
		internal ScopedName AddRichString(string text, byte[] runs)
		{
			Segments.SegmentMap entry = new Segments.SegmentMap(text, runs);
			this.Add(entry, this.count);
			return entry;
		}

		/// <summary>
		/// Gives the cell the entry at the index as its value and counts the reference.
		/// </summary>
		internal void SetSharedString(Evaluation2.Cell cell, int index)
		{
			ScopedName entry = this.items[index];
			entry.Order++;
			cell.gzo = entry;
		}

		/// <summary>
		/// The text of every entry, by index.
		/// </summary>
		internal string[] GetTexts()
		{
			string[] texts = new string[this.count];
			for (int i = 0; i < this.count; i++)
			{
				if (this.items[i] != null)
				{
					texts[i] = this.items[i].Name;
				}
			}
			return texts;
		}
	}
}
