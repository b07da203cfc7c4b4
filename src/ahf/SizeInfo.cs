namespace ahf
{
	/// <summary>
	/// The alignment read for a range or section: the horizontal alignment (agmg) and the indent
	/// (agmh, in indent levels).
	/// </summary>
	internal class SizeInfo
	{
		internal rv.LineStyle agmg;
		internal int agmh;
	}
}
