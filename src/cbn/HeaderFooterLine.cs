using System.Collections;
using System.Drawing;

namespace cbn
{
	/// <summary>
	/// One line of a header or footer section: text runs (aes.HeaderFooterTextRun) and pictures (bys.HeaderFooterPicture) side
	/// by side on one baseline, with the line's width and height in points.
	/// </summary>
	internal class HeaderFooterLine
	{
		private ArrayList items = new ArrayList();

		private float ascent;

		private float descent;

		/// <summary>Height of the line.</summary>
		internal float Height;

		/// <summary>Width of the line.</summary>
		internal float Width;

		/// <summary>
		/// Appends a text run; the line grows by its width and to its height.
		/// </summary>
		internal void Add(aes.HeaderFooterTextRun text)
		{
			items.Add(text);
			Width += text.Width;
			ascent = System.Math.Max(ascent, text.Ascent);
			descent = System.Math.Max(descent, text.Descent);
			Height = ascent + descent;
		}

		/// <summary>
		/// Appends a picture, which stands on the baseline.
		/// </summary>
		internal void Add(bys.HeaderFooterPicture picture)
		{
			items.Add(picture);
			Width += picture.Width;
			ascent = System.Math.Max(ascent, picture.Height);
			Height = ascent + descent;
		}

		/// <summary>
		/// Draws the line into graphics with its top-left corner at origin, the items left to
		/// right on the common baseline.
		/// </summary>
		internal void Draw(ref zw.DrawingGroup graphics, PointF origin)
		{
			float x = origin.X;
			float baseline = origin.Y + ascent;
			foreach (object item in items)
			{
				aes.HeaderFooterTextRun text = item as aes.HeaderFooterTextRun;
				if (text != null)
				{
					text.Draw(graphics, x, baseline);
					x += text.Width;
					continue;
				}
				bys.HeaderFooterPicture picture = (bys.HeaderFooterPicture)item;
				picture.Draw(graphics, x, baseline);
				x += picture.Width;
			}
		}
	}
}
