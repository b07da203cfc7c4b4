/*
 * Ordered list of name/value entries whose names are matched without regard to case. AddOrUpdate
 * overwrites the first entry with a matching name, or appends a new one, so names stay unique as
 * long as entries only come in through it. FindByName returns that first match or null.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
namespace EntryLists
{
	[DefaultMember("Item"), ComVisible(true)]
	public class EntryCollection : CollectionBase
	{
		public EntryCollection()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		// The XML reader and writer reach the entries under these names as well.

		internal void SetValue(string name, string value) { AddOrUpdate(name, value); }

		public NameValues.NameValueEntry EntryAt(int index)
		{
			return (NameValues.NameValueEntry)base.InnerList[index];
		}

		public NameValues.NameValueEntry FindByName(string name)
		{
			for (int i = 0; i < base.Count; i++)
			{
				NameValues.NameValueEntry entry = (NameValues.NameValueEntry)base.InnerList[i];
				if (string.Compare(entry.Name(), name, true) == 0)
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the index it touched. Example: with "Width" at index 0, AddOrUpdate("WIDTH",
		/// "5") sets that entry's value to 5 and returns 0 without adding an entry.
		/// </summary>
		public int AddOrUpdate(string name, string value)
		{
			for (int i = 0; i < base.Count; i++)
			{
				NameValues.NameValueEntry entry = (NameValues.NameValueEntry)base.InnerList[i];
				if (string.Compare(entry.Name(), name, true) == 0)
				{
					entry.SetValue(value);
					return i;
				}
			}
			NameValues.NameValueEntry newEntry = new NameValues.NameValueEntry(name, value);
			base.InnerList.Add(newEntry);
			return checked(base.Count - 1);
		}
	}
}
