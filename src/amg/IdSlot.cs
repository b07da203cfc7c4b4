namespace amg
{
	/// <summary>
	/// One entry of Ranking2.ResultIndex: the id of an added value. The number and text entries
	/// (ir.DoubleSlot, bbe.StringSlot) also carry the value they are sorted by.
	/// </summary>
	internal class IdSlot
	{
		internal int Id;
	}
}
