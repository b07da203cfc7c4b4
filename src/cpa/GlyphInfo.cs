namespace cpa
{
	/// <summary>
	/// The metrics of one character at one size, as FontMetrics.TextMetrics2.GetGlyphInfo works
	/// them out: the size in whole pixels (pxe, pxf), the x and y scales in 16.16 fixed point
	/// (pxg, pxh), ascent, descent and height (pxi, pxj, pxk), the scaled widest advance (pxl) and
	/// the advance of the character in pixels (pxm).
	/// </summary>
	internal struct GlyphInfo
	{
		internal ushort pxe;
		internal ushort pxf;
		internal int pxg;
		internal int pxh;
		internal int pxi;
		internal int pxj;
		internal int pxk;
		internal int pxl;
		internal int pxm;
	}
}
