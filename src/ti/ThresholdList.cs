using System.Collections;

namespace ti
{
	/// <summary>
	/// The threshold values (App.Charting.Data.CellData) read for one conditional format of a
	/// cell range, in the order read: two for a two-colour scale, three for a three-colour one.
	/// </summary>
	internal class ThresholdList
	{
		private readonly ArrayList values = new ArrayList();

		/// <summary>
		/// An empty list for the conditional format item owner.
		/// </summary>
		internal ThresholdList(App.Spreadsheet2.CellValue owner)
		{
		}

		internal int Count
		{
			get { return values.Count; }
		}

		internal void Add(App.Charting.Data.CellData value)
		{
			values.Add(value);
		}

		internal App.Charting.Data.CellData GetItem(int index)
		{
			return (App.Charting.Data.CellData)values[index];
		}
	}
}
