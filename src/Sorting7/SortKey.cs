namespace Sorting7
{
	/// <summary>
	/// A sort key of two levels: items compare by agqk first and by agql on a tie.
	/// </summary>
	internal class SortKey
	{
		internal int agqk;
		internal int agql;
	}
}
