namespace cqp
{
	/// <summary>
	/// One device record of a font's per-size widths table: the pixel size (agde) and the
	/// advance width in whole pixels of every glyph at that size (agdg, indexed by glyph id).
	/// </summary>
	internal class KerningPair
	{
		internal int agde;
		internal byte[] agdg;
	}
}
