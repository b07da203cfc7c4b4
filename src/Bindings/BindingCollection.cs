/*
 * Keeps a workbook's list of FormulaCell entries, each wrapping a LinkTarget built from a path and
 * a set of names. Both AddOrReplace methods build a new target and wrap it in a cell. If an
 * existing entry has the same ScriptPath, ignoring case, that entry is overwritten in place.
 * Otherwise the target is registered with the workbook's ExternalLinks and the cell is appended.
 * LoadFrom fills the list from an EntryList2 and records where the kind-one link sits.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using bit;
using bme;
using Links2;
using Runtime2;
using wx;
using xn;

namespace Bindings
{
	[DefaultMember("Item"), ComVisible(true)]
	public class BindingCollection
	{
		private Workbook2 workbook;
		private ArrayList items;
		/// <summary>
		/// Holds the entry-list index of the last IsKindOne link seen by LoadFrom, not an index
		/// into items. It stays 0 if no such link is seen.
		/// </summary>
		private int kindOneIndex;

		[SpecialName]
		internal Workbook2 Session()
		{
			return workbook;
		}

		internal BindingCollection(Workbook2 workbook)
		{
			this.workbook = workbook;
			items = new ArrayList();
		}

		[SpecialName]
		public int Count()
		{
			return items.Count;
		}

		/// <summary>
		/// Uses Alignment 0. Example: if item 1 has ScriptPath "C:\A.xls" and path is "c:\a.xls",
		/// item 1 is replaced and 1 is returned.
		/// </summary>
		public int AddOrReplace(string path, string[] names)
		{
			LinkTarget target = new LinkTarget();
			target.SetPathAndNames(path, names, (Alignment) 0);
			FormulaCell cell = new FormulaCell(this);
			cell.SetSheet(target);
			// Only the first match is replaced. A replaced entry's new target is not added to
			// ExternalLinks.
			for (int index = 0; index < Count(); index++)
			{
				LinkTarget existing = ItemAt(index).GetSheet();
				if (string.Compare(existing.ScriptPath, path, true) == 0)
				{
					items[index] = cell;
					return index;
				}
			}
			workbook.ExternalLinks().Add(target);
			return items.Add(cell);
		}

		/// <summary>
		/// Kinds 1, 2 and 3 map to Alignment 2, 3 and 4. Any other value, including 0, uses
		/// Alignment 0, as AddOrReplace does. The rest of the method works the same way.
		/// </summary>
		public int AddOrReplaceWithKind(BindingKind kind, string path, string[] names)
		{
			LinkTarget target = new LinkTarget();
			switch ((int) kind)
			{
			default:
				target.SetPathAndNames(path, names, (Alignment) 0);
				break;
			case 1:
				target.SetPathAndNames(path, names, (Alignment) 2);
				break;
			case 2:
				target.SetPathAndNames(path, names, (Alignment) 3);
				break;
			case 3:
				target.SetPathAndNames(path, names, (Alignment) 4);
				break;
			}
			FormulaCell cell = new FormulaCell(this);
			cell.SetSheet(target);
			for (int index = 0; index < Count(); index++)
			{
				LinkTarget existing = ItemAt(index).GetSheet();
				if (string.Compare(existing.ScriptPath, path, true) == 0)
				{
					items[index] = cell;
					return index;
				}
			}
			workbook.ExternalLinks().Add(target);
			return items.Add(cell);
		}

		/// <summary>
		/// Appends without a path check or ExternalLinks registration.
		/// </summary>
		internal int AddItem(FormulaCell cell)
		{
			return items.Add(cell);
		}

		[SpecialName]
		public FormulaCell ItemAt(int index)
		{
			return (FormulaCell) items[index];
		}

		/// <summary>
		/// A null list does nothing. Kind-zero links are appended after any existing items, a later
		/// kind-one link overwrites kindOneIndex, and all other links are skipped.
		/// </summary>
		internal void LoadFrom(EntryList2 entries)
		{
			if (entries == null)
				return;
			int index = 0;
			do
			{
				if (index >= entries.Count)
				{
					break;
				}
				LinkTarget target = entries.GetLink(index);
				if (target.IsKindOne)
				{
					kindOneIndex = index;
				}
				else
				{
					if (target.IsKindZero)
					{
						FormulaCell cell = new FormulaCell(this);
						cell.SetSheet(target);
						AddItem(cell);
					}
				}
				index++;
			} while (true);
		}
	}
}
