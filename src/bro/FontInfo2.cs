namespace bro
{
	/// <summary>
	/// Position and size of a chart text, as the text properties record stores them: left, top,
	/// width and height in that order.
	/// </summary>
	public class FontInfo2
	{
		internal int aofz;
		internal int aoga;
		internal int aogb;
		internal int aogc;

		internal FontInfo2()
		{
		}
	}
}
