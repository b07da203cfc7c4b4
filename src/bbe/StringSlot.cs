namespace bbe
{
	/// <summary>
	/// A text entry of Ranking2.ResultIndex: the text it is sorted by and its id.
	/// </summary>
	internal class StringSlot : amg.IdSlot
	{
		internal string Text;
	}
}
