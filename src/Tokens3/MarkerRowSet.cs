using System.Collections;

namespace Tokens3
{
	/// <summary>
	/// The smart markers found on one sheet, in top-to-bottom, left-to-right order.
	/// </summary>
	internal class MarkerRowSet : CollectionBase
	{
		private Spreadsheet3.Sheet sheet;

		internal MarkerRowSet(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>The sheet the markers are on.</summary>
		internal Spreadsheet3.Sheet GetSheet()
		{
			return this.sheet;
		}

		internal MarkerInfo Get(int index)
		{
			return (MarkerInfo)this.InnerList[index];
		}

		internal void Insert(int index, MarkerInfo marker)
		{
			this.InnerList.Insert(index, marker);
		}
	}
}
