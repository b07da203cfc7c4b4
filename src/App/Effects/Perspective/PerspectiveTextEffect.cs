/*
 * Draws text twice. First comes a flattened, slanted copy through a shear-scale-translate matrix
 * handed to imethod_58. Then, after Reset(), the upright text is outlined with LineWidth pens and
 * filled. One of the two Configure methods must run before Draw, since no constructor sets the
 * transform fields and they default to zero.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;
using ali;
using App.TextMetrics;


namespace App.Effects.Perspective
{
	internal class PerspectiveTextEffect : Effect
	{
		public void ConfigureColor(Color backgroundColor, Color outlineColor, int width)
		{
			cFontBackgroundColor = backgroundColor;
			UseSolidFill = true;
			cFontOutlineColor = outlineColor;
			LineWidth = width;
			// ConfigureColor uses offset (130, 88) and ConfigureBrush uses (50, 40); the shear and
			// the scale are the same in both.
			shearX = -1.5f;
			shearY = 0f;
			scaleX = 1f;
			scaleY = 0.5f;
			offsetX = 130f;
			offsetY = 88f;
		}
	
		
		public void ConfigureBrush(Brush hOverlayBrush, Color outlineColor, int width)
		{
			FillBrush = hOverlayBrush;
			UseSolidFill = false;
			cFontOutlineColor = outlineColor;
			LineWidth = width;
			shearX = -1.5f;
			shearY = 0f;
			scaleX = 1f;
			scaleY = 0.5f;
			offsetX = 50f;
			offsetY = 40f;
		}
		
		
		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			GraphicsPath gp;
			Matrix matrix;
			SolidBrush brush;
			Pen bodyPen;
			gp = new GraphicsPath();
			gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, point, stringFormat);
			matrix = new Matrix();
			// With the default prepend order, points are translated, then scaled, then sheared:
			// under ConfigureColor the origin moves to (130, 88), then (130, 44), and then x
			// becomes 130 - 1.5 × 44 = 64.
			matrix.Shear(shearX, shearY);
			matrix.Scale(scaleX, scaleY);
			matrix.Translate(offsetX, offsetY);
			graphics.imethod_58(matrix);
			// The slanted fill is painted first so the text drawn after Reset() lies on top of it.
			if (UseSolidFill)
			{
				brush = new SolidBrush(cFontBackgroundColor);
				graphics.FillPath(brush, gp);
			}
			else
			{
				graphics.FillPath(FillBrush, gp);
			}
			graphics.Reset();
			// Pens of width 1 up to LineWidth outline the upright text; a LineWidth of 0 leaves
			// only the fill.
			for (int index = 1; index <= LineWidth; index++)
			{
				bodyPen = new Pen(cFontOutlineColor, (float)index);
				bodyPen.LineJoin = LineJoin.Round;
				graphics.imethod_18(bodyPen, gp);
			}
			if (UseSolidFill)
			{
				SolidBrush brush2 = new SolidBrush(cFontBackgroundColor);
				graphics.FillPath(brush2, gp);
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
			// The extent is measured on the untransformed path, so the slanted copy is not
			// included.
			if (!TextMetrics2.ConvertToPixels(graphics, LineWidth, 0f, ref width, ref height))
			{
				return false;
			}
			x += width;
			y += width;
			return true;
		}

		protected Color cFontBackgroundColor;

		protected Color cFontOutlineColor;

		protected int LineWidth;

		protected Brush FillBrush;

		protected bool UseSolidFill;

		float shearX;
		
		float shearY;
		
		float scaleX;
		
		float scaleY;
		
		float offsetX;
		
		float offsetY;
	}
}
