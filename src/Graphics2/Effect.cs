using System.Drawing;

namespace Graphics2
{
	/// <summary>
	/// A way of drawing text as a path (outlined, shadowed, in perspective ...). Draw paints the
	/// text at a point; Measure gives the far corner of what Draw would cover. Both return false
	/// when the text cannot be measured or drawn.
	/// </summary>
	internal interface Effect
	{
		bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat);

		bool Measure(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat, ref float x, ref float y);
	}
}
