/*
 * Orders PackedEntry objects by only the low 14 bits of their ids, ignoring higher bits.
 */
namespace MaskedOrdering
{
	internal class PackedIndexComparer : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			// For example, ids 16385 and 2 mask to 1 and 2, so x sorts first.
			int num = ((axz.PackedEntry)x).GetId() & 16383;
			int num2 = ((axz.PackedEntry)y).GetId() & 16383;
			return num - num2;
		}
	}
}
