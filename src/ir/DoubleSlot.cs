namespace ir
{
	/// <summary>
	/// A number entry of Ranking2.ResultIndex: the value it is sorted by and its id.
	/// </summary>
	internal class DoubleSlot : amg.IdSlot
	{
		internal double Value;
	}
}
