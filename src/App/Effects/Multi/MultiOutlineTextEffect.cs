/*
 * Draws text as a glyph path handed to imethod_18 with LayerCount pens of width 1, 2, up to
 * LayerCount, all in OutlineColor, then fills it with FillColor or FillBrush. Measure widens the
 * path extent by LayerCount converted to pixels.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;
using ali;
using App.TextMetrics;


namespace App.Effects.Multi
{
	internal class MultiOutlineTextEffect : Effect
	{
		public MultiOutlineTextEffect()
		{
			LayerCount = 2;
			FillBrush = null;
			UseSolidFill = true;
		}
		
		
		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			GraphicsPath gp;
			int index;
			Pen bodyPen;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			index = 1;
			// With the default LayerCount of 2 this makes two passes, of widths 1 and 2; a count
			// of 0 or less skips the outline and only fills.
			while (index <= LayerCount)
			{
				bodyPen = new Pen(OutlineColor, (float)index);
				bodyPen.LineJoin = LineJoin.Round;
				graphics.imethod_18(bodyPen, gp);
				index++;
			}
			if (UseSolidFill)
			{
				SolidBrush brush = new SolidBrush(FillColor);
				graphics.FillPath(brush, gp);
			}
			else
			{
				graphics.FillPath(FillBrush, gp);
			}
			return true;
		}
		
		
		public bool Measure(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat, ref float x, ref float y)
		{
			GraphicsPath gp;
			float width;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			x = point.X;
			y = point.Y;
			if (!TextMetrics2.GetPathBounds(graphics, gp, ref x, ref y))
			{
				return false;
			}
			width = 0f;
			float height = 0f;
			// LayerCount, the width of the widest pen, is the margin added to both dimensions.
			if (!TextMetrics2.ConvertToPixels(graphics, LayerCount, 0f, ref width, ref height))
			{
				return false;
			}
			x += width;
			y += width;
			return true;
		}

		protected Color FillColor;

		protected Color OutlineColor;

		protected int LayerCount;

		protected Brush FillBrush;

		protected bool UseSolidFill;
	}
}
