/*
 * Holds the column sections of one sheet, each identified by an exact start and end pair.
 * Find-or-add and plain lookup both scan the list in order, and the by-name variants first parse a
 * cell address into those two numbers. Sections created here get this collection as their owner,
 * which is the path their bindings use to reach the sheet's workbook.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Layouts
{
	[DefaultMember("Item"), ComVisible(true)]
	public class ColumnSetCollection : CollectionBase
	{
		private Spreadsheet3.Sheet sheet;

		internal Spreadsheet3.Sheet Sheet()
		{
			return this.sheet;
		}

		internal ColumnSetCollection(Spreadsheet3.Sheet sheet)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.sheet = sheet;
		}

		/// <summary>
		/// Returns the index of the section with equal bounds, or appends a new one, so repeated
		/// calls with the same bounds never add a duplicate.
		/// </summary>
		public int FindOrAddSection(int start, int end)
		{
			for (int i = 0; i < base.Count; i++)
			{
				ColumnSets.ColumnSet set = (ColumnSets.ColumnSet)base.InnerList[i];
				if (set.Start() == start && set.End() == end)
				{
					return i;
				}
			}
			ColumnSets.ColumnSet value = new ColumnSets.ColumnSet(this, start, end);
			base.InnerList.Add(value);
			return checked(base.Count - 1);
		}

		public int FindOrAddSectionByName(string address)
		{
			int start;
			int end;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(address, out start, out end);
			return this.FindOrAddSection(start, end);
		}

		// The XML reader and writer reach the sections under these names as well.

		public ColumnSets.ColumnSet SectionAt(int index)
		{
			return (ColumnSets.ColumnSet)base.InnerList[index];
		}

		public ColumnSets.ColumnSet FindSection(int start, int end)
		{
			for (int i = 0; i < base.Count; i++)
			{
				ColumnSets.ColumnSet set = (ColumnSets.ColumnSet)base.InnerList[i];
				if (set.Start() == start && set.End() == end)
				{
					return set;
				}
			}
			return null;
		}

		public ColumnSets.ColumnSet FindSectionByName(string address)
		{
			int start;
			int end;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(address, out start, out end);
			return this.FindSection(start, end);
		}

		/// <summary>
		/// Clears this list and rebuilds it from the source's bounds only, with this collection as
		/// owner. The source sections' bindings are not carried over.
		/// </summary>
		internal void CopyFrom(ColumnSetCollection source)
		{
			base.InnerList.Clear();
			for (int i = 0; i < source.InnerList.Count; i++)
			{
				ColumnSets.ColumnSet original = (ColumnSets.ColumnSet)source.InnerList[i];
				ColumnSets.ColumnSet value = new ColumnSets.ColumnSet(this, original.Start(), original.End());
				base.InnerList.Add(value);
			}
		}
	}
}
