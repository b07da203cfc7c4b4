namespace Tokens3
{
	/// <summary>
	/// The label a subtotal writes next to its result: the format text (afjy, with the group
	/// value as {0}) and how many columns right of the subtotal cell it goes (afjz).
	/// </summary>
	internal class FormatInfo
	{
		internal string afjy;

		internal int afjz;
	}
}
