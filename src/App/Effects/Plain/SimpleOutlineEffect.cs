/*
 * Draws text with a single outline of width nOutlineWidth in ShadowColor, then fills the glyph
 * path with cFontBackgroundColor or with FillBrush. The two Configure methods pick between these
 * fills through UseSolidFill and replace the outline colour and width. Measure widens the path
 * extent by nOutlineWidth in pixels.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;
using ali;
using App.TextMetrics;


namespace App.Effects.Plain
{
	internal class SimpleOutlineEffect : Effect
	{
		public SimpleOutlineEffect()
		{
			nOutlineWidth = 2;
			FillBrush = null;
			UseSolidFill = true;
		}
		
		
		public void ConfigureColor(Color backgroundColor, Color outlineColor, int width)
		{
			cFontBackgroundColor = backgroundColor;
			UseSolidFill = true;
			ShadowColor = outlineColor;
			nOutlineWidth = width;
		}
		
		
		/// <summary>
		/// The brush is stored as given and cFontBackgroundColor is kept; a later ConfigureColor
		/// leaves FillBrush set but unused, because UseSolidFill goes back to true.
		/// </summary>
		public void ConfigureBrush(Brush hOverlayBrush, Color outlineColor, int width)
		{
			FillBrush = hOverlayBrush;
			UseSolidFill = false;
			ShadowColor = outlineColor;
			nOutlineWidth = width;
		}
		

		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			// The outline goes before the fill, so the fill is laid over it.
			Pen bodyPen = new Pen(ShadowColor, (float)nOutlineWidth);
			bodyPen.LineJoin = LineJoin.Round;
			graphics.imethod_18(bodyPen, gp);
			if (UseSolidFill)
			{
				SolidBrush brush = new SolidBrush(cFontBackgroundColor);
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
			if (!TextMetrics2.ConvertToPixels(graphics, nOutlineWidth, 0f, ref width, ref height))
			{
				return false;
			}
			x += width;
			y += width;
			return true;
		}

		protected Color cFontBackgroundColor;

		protected Color ShadowColor;

		protected int nOutlineWidth;

		protected Brush FillBrush;

		protected bool UseSolidFill;
	}
}
