/*
 * Draws text as a trail of copies that step away from point against (xOffset, OffsetY), each
 * outlined with a LineWidth pen in SecondaryColor and then filled. Configure sets the colours,
 * width and offsets, and it always selects the solid fill. Measure widens the extent of a single
 * path by LineWidth only; the offsets are not counted.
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


namespace App.Effects.Shadow
{
	internal class ShadowTextEffect : Effect
	{
		public ShadowTextEffect()
		{
			LineWidth = 2;
			FillBrush = null;
			UseSolidFill = true;
		}
		
		
		public void Configure(Color backgroundColor, Color outlineColor, int width, int offsetX, int offsetY)
		{
			cFontBackgroundColor = backgroundColor;
			UseSolidFill = true;
			SecondaryColor = outlineColor;
			LineWidth = width;
			xOffset = offsetX;
			OffsetY = offsetY;
		}

		public bool Draw(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
		{
			int cnt;
			int step;
			SolidBrush brush;
			GraphicsPath gp;
			Pen bodyPen;
			// cnt ends as the smaller of |xOffset| and |OffsetY|; e.g. offsets 4 and 2 give 2. If
			// either offset is 0, as after the constructor, no copy is drawn and the division
			// below is never reached.
			cnt = Math.Abs(xOffset);
			if (Math.Abs(xOffset) == Math.Abs(OffsetY))
			{
				cnt = Math.Abs(xOffset);
			}
			else if (Math.Abs(xOffset) > Math.Abs(OffsetY))
			{
				cnt = Math.Abs(OffsetY);
			}
			else if (Math.Abs(xOffset) < Math.Abs(OffsetY))
			{
				cnt = Math.Abs(xOffset);
			}
			for (step = 0; step < cnt; step++)
			{
				gp = new GraphicsPath();
				// The multiplication comes before the integer division. With offsets 4 and 2, step
				// 1 lands at (X-2, Y-1). The last copy therefore stops one step short of the full
				// offset and is drawn over the earlier ones.
				gp.AddString(text, fontFamily, (int)fontStyle, (float)fontSize, new Point(point.X + step * -xOffset / cnt, point.Y + step * -OffsetY / cnt), stringFormat);
				bodyPen = new Pen(SecondaryColor, (float)LineWidth);
				bodyPen.LineJoin = LineJoin.Round;
				graphics.imethod_18(bodyPen, gp);
				if (UseSolidFill)
				{
					brush = new SolidBrush(cFontBackgroundColor);
					graphics.FillPath(brush, gp);
				}
				else
				{
					graphics.FillPath(FillBrush, gp);
				}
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
			if (!TextMetrics2.ConvertToPixels(graphics, LineWidth, 0f, ref width, ref height))
			{
				return false;
			}
			x += width;
			y += width;
			return true;
		}

		protected Color cFontBackgroundColor;

		protected Color SecondaryColor;

		protected int LineWidth;

		protected int xOffset;
		
		protected int OffsetY;

		protected Brush FillBrush;

		protected bool UseSolidFill;
	}
}
