using System.Collections;

namespace abh
{
	/// <summary>
	/// The conditional formats of a pivot table (App.Sessions.SessionHost entries), in the
	/// order they were read or added. Each one covers a region of the table's sheet.
	/// </summary>
	public class Binding3 : CollectionBase
	{
		private Designer.ProjectDocument document;

		/// <summary>The sheet the table is on; the regions of the formats belong to it.</summary>
		internal Spreadsheet3.Sheet oqc;

		internal Binding3(Designer.ProjectDocument document, Spreadsheet3.Sheet sheet)
		{
			this.document = document;
			this.oqc = sheet;
		}

		internal App.Sessions.SessionHost GetSession(int index)
		{
			return (App.Sessions.SessionHost)this.InnerList[index];
		}

		internal App.Sessions.SessionHost GetItem(int index)
		{
			return this.GetSession(index);
		}

		internal App.Sessions.SessionHost SessionAt(int index)
		{
			return GetSession(index);
		}

		/// <summary>Adds a new format and returns its index.</summary>
		internal int AddSession()
		{
			return this.InnerList.Add(new App.Sessions.SessionHost(this, false));
		}

		/// <summary>Adds the format the binary reader is about to fill and returns its index.</summary>
		internal int GetCurrentIndex()
		{
			return AddSession();
		}

		/// <summary>True when a format carries settings of its own.</summary>
		internal bool HasActiveItems()
		{
			for (int i = 0; i < this.Count; i++)
			{
				App.Sessions.SessionHost session = GetSession(i);
				if (session.items != null && session.items.Count > 0)
					return true;
			}
			return false;
		}

		/// <summary>True when a format covers cells of the table.</summary>
		internal bool HasPendingItems()
		{
			for (int i = 0; i < this.Count; i++)
			{
				App.Sessions.SessionHost session = GetSession(i);
				if (session.session != null && session.session.ItemCount() > 0)
					return true;
			}
			return false;
		}
	}
}
