/*
 * Holds a mutable name and value. EntryCollection finds entries by Name without regard to case, so
 * SetName changes which lookups reach the entry.
 */
using System.Runtime.InteropServices;
namespace NameValues
{
	[ComVisible(true)]
	public class NameValueEntry
	{
		private string name;

		private string value = null;

		internal NameValueEntry(string name, string value)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.name = name;
			this.value = value;
		}

		public string Name()
		{
			return this.name;
		}

		public void SetName(string value)
		{
			this.name = value;
		}

		public string Value()
		{
			return this.value;
		}

		public void SetValue(string value)
		{
			this.value = value;
		}
	}
}
