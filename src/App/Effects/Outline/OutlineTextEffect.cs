/*
 * Draws text with OutlineWidth pens in ShadowColor, of widths 1 up to OutlineWidth, then fills the
 * glyph path with OutlineColor or FillBrush. mIsLightColor decides how often the fill is repeated.
 * Measure widens the path extent by OutlineWidth converted to pixels.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;
using ali;
using App.TextMetrics;


namespace App.Effects.Outline
{
	internal class OutlineTextEffect : Effect
	{
		public OutlineTextEffect()
		{
			OutlineWidth = 8;
			mIsLightColor = false;
			// FillBrush may stay null while UseSolidFill is true, since the solid branches make
			// their own SolidBrush.
			FillBrush = null;
			UseSolidFill = true;
		}
	
	
		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			GraphicsPath gp;
			int index;
			Pen bodyPen;
			SolidBrush brush;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			for (index = 1; index <= OutlineWidth; index++)
			{
				bodyPen = new Pen(ShadowColor, (float)index);
				bodyPen.LineJoin = LineJoin.Round;
				graphics.imethod_18(bodyPen, gp);
			}
			// A light colour is filled once; otherwise the same fill runs OutlineWidth times,
			// eight with the default, and not at all when OutlineWidth is 0 or less.
			if (mIsLightColor)
			{
				if (UseSolidFill)
				{
					brush = new SolidBrush(OutlineColor);
					graphics.FillPath(brush, gp);
				}
				else
				{
					graphics.FillPath(FillBrush, gp);
				}
			}
			else
			{
				for (index = 1; index <= OutlineWidth; index++)
				{
					if (UseSolidFill)
					{
						brush = new SolidBrush(OutlineColor);
						graphics.FillPath(brush, gp);
					}
					else
					{
						graphics.FillPath(FillBrush, gp);
					}
				}
			}
			return true;
		}
		
		
		public bool Measure(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat, ref float x, ref float y)
		{
			GraphicsPath gp;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			x = point.X;
			y = point.Y;
			if (!TextMetrics2.GetPathBounds(graphics, gp, ref x, ref y))
			{
				return false;
			}
			float width = 0f;
			float height = 0f;
			// Only the line width is added; the number of repeated fills does not change the size.
			if (!TextMetrics2.ConvertToPixels(graphics, OutlineWidth, 0f, ref width, ref height))
			{
				return false;
			}
			x += width;
			y += width;
			return true;
		}
		
		
		protected Color OutlineColor;
		
		protected Color ShadowColor;
		
		protected int OutlineWidth;
		
		protected bool mIsLightColor;
		
		protected Brush FillBrush;
		
		protected bool UseSolidFill;
	}
}
