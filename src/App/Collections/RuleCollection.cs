/*
 * Holds NamedRange items in the CollectionBase list and exposes them through a read-only indexer
 * that casts each item. AddItem appends any item, duplicates included, while AddUnique first
 * checks the stored items.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace App.Collections
{
	[ComVisible(true)]
	public class RuleCollection : CollectionBase
	{
		private bool enabled = true;

		internal RuleCollection(bool enabled)
		{
			this.enabled = enabled;
		}

		internal RuleCollection()
		{
			enabled = true;
		}

		internal void AddItem(Workbook.Formulas.NamedRange item)
		{
			base.InnerList.Add(item);
		}

		internal void AddUnique(Workbook.Formulas.NamedRange item)
		{
			// Linear scan with one IsSameAs call per non-null stored item; the first match returns
			// without adding.
			for (int i = 0; i < base.Count; i++)
			{
				if (this[i] != null && this[i].IsSameAs(item))
				{
					return;
				}
			}
			base.InnerList.Add(item);
		}

		public Workbook.Formulas.NamedRange this[int index]
		{
			get
			{
				return (Workbook.Formulas.NamedRange)base.InnerList[index];
			}
		}

		internal Workbook.Formulas.NamedRange GetItem(int index)
		{
			return this[index];
		}
	}
}
