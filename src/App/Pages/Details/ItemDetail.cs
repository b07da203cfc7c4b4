/*
 * Holds the attributes of one page's transition element, which PageParser.ReadDetail fills and
 * PageSerializer writes back; Tag also has accessor methods.
 */
using System.Runtime.InteropServices;

namespace App.Pages.Details
{
	[ComVisible(true)]
	public class ItemDetail
	{
		internal int Level;

		internal string Tag;

		internal bool IsFlagged;

		internal string Note;

		internal cfv.ConnectionState Measure;

		public string ReadTag()
		{
			return Tag;
		}

		public void WriteTag(string value)
		{
			Tag = value;
		}

		public ItemDetail()
		{
		}
	}
}
