using System.Drawing;

namespace aes
{
	/// <summary>
	/// A run of header or footer text on a line: the text in its own font and colour, measured
	/// in points, drawn on the line's baseline.
	/// </summary>
	internal class HeaderFooterTextRun
	{
		private aya.EntryItem item;

		private wc.FontDescriptor font;

		/// <summary>Width of the text in points.</summary>
		internal float Width;

		/// <summary>Height above the baseline in points.</summary>
		internal float Ascent;

		/// <summary>Depth below the baseline in points.</summary>
		internal float Descent;

		internal HeaderFooterTextRun(aya.EntryItem item)
		{
			this.item = item;
			font = mw.LayoutRun.Font(item.pqh);
			Width = mw.LayoutRun.Measure(item.pqg, item.pqh);
			Ascent = font.GetAscent();
			Descent = font.GetDescent();
		}

		/// <summary>
		/// Adds the text to the group with its baseline origin at (x, baseline).
		/// </summary>
		internal void Draw(zw.DrawingGroup group, float x, float baseline)
		{
			if (string.IsNullOrEmpty(item.pqg))
				return;
			bls.TextBlock block = new bls.TextBlock(font, Color.FromArgb(255, item.pqh.GetColor()), new PointF(x, baseline), item.pqg.Replace('\r', ' '), item.pqh.IsSuperscript(), item.pqh.IsSubscript());
			block.Underline = item.pqh.GetNumberFormat();
			group.AddChild(block);
		}
	}
}
