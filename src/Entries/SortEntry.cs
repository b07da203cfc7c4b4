/*
 * Holds a ushort key with an arbitrary value and two flags; EntryKeyComparer orders these entries
 * by key alone.
 */
namespace Entries
{
	internal class SortEntry
	{
		internal ushort Key;

		internal object Value;

		internal bool IsPrimary;

		internal bool IsHidden;

		internal SortEntry(ushort key, bool isPrimary, bool isHidden, object value)
		{
			IsPrimary = isPrimary;
			Value = value;
			Key = key;
			IsHidden = isHidden;
		}
	}
}
