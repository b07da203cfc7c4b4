/*
 * Orders SortEntry objects by their ushort Key only, ignoring the value and both flags.
 */
namespace Sorting
{
	internal class EntryKeyComparer : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			return ((Entries.SortEntry)x).Key.CompareTo(((Entries.SortEntry)y).Key);
		}
	}
}
