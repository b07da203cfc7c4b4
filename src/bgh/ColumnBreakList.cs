using System.Collections;

namespace bgh
{
	/// <summary>
	/// The ranges of a protected sheet that users may still edit (ajp.EntityListData entries:
	/// a name, its cell ranges, a flag word and a password text), in the order they were added.
	/// </summary>
	public class ColumnBreakList : CollectionBase
	{
		private Spreadsheet3.Sheet sheet;

		internal ColumnBreakList(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		internal ajp.EntityListData GetAt(int index)
		{
			return (ajp.EntityListData)this.InnerList[index];
		}

		/// <summary>Adds a range called name over the given Geometry3.Extent ranges and returns its index.</summary>
		internal int Add(string name, ArrayList ranges)
		{
			return this.InnerList.Add(new ajp.EntityListData(name, ranges));
		}

		/// <summary>Takes the entries of source; the entries themselves are shared.</summary>
		internal void CopyFrom(ColumnBreakList source)
		{
			for (int i = 0; i < source.Count; i++)
				this.InnerList.Add(source.GetAt(i));
		}
	}
}
