/*
 * Draws text as a glyph path with two outline bands and a fill. First comes a pen of width
 * InnerLineWidth+OuterLineWidth in OuterOutlineColor, then a pen of width InnerLineWidth in
 * InnerOutlineColor, then FillColor or FillBrush. Measure reports the path's extent widened by the
 * combined line width in pixels. No member here sets the colours; they stay at default(Color)
 * unless assigned through the protected fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;
using ali;
using App.TextMetrics;


namespace App.Effects.Double
{
	internal class DoubleOutlineTextEffect : Effect
	{
		public DoubleOutlineTextEffect()
		{
			InnerLineWidth = 2;
			OuterLineWidth = 2;
			FillBrush = null;
			UseSolidFill = true;
		}
		
		
		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			GraphicsPath gp;
			Pen shadowBodyPen;
			Pen levitateBodyPen;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			// The wider pen goes first so the narrower inner pen and the fill are laid over its
			// middle; with the defaults of 2 and 2 the widths are 4, then 2.
			shadowBodyPen = new Pen(OuterOutlineColor, (float)(InnerLineWidth + OuterLineWidth));
			shadowBodyPen.LineJoin = LineJoin.Round;
			graphics.imethod_18(shadowBodyPen, gp);
			levitateBodyPen = new Pen(InnerOutlineColor, (float)InnerLineWidth);
			levitateBodyPen.LineJoin = LineJoin.Round;
			graphics.imethod_18(levitateBodyPen, gp);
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
			if (!TextMetrics2.ConvertToPixels(graphics, InnerLineWidth + OuterLineWidth, 0f, ref width, ref height))
			{
				return false;
			}
			// The pen width converted along x is added to both x and y; e.g. in Pixel units with
			// widths 2 and 2, each grows by 4.
			x += width;
			y += width;
			return true;
		}

		protected Color FillColor;

		protected Color InnerOutlineColor;

		protected Color OuterOutlineColor;

		protected int InnerLineWidth;

		protected int OuterLineWidth;

		protected Brush FillBrush;

		protected bool UseSolidFill;
	}
}
