/*
 * Builds a rounded rectangle outline from four quarter arcs. The radius comes from the first
 * adjustment value, in 1/100000 units of the shorter side, or defaults to 20 percent of it. A zero
 * or negative radius falls back to a plain rectangle.
 */
using Diagramming;
using Graphics2;
using ShapeRendering5;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Rounded
{
    internal class RoundedRectangleShape : ShapeRenderer
	{
		internal RoundedRectangleShape(RenderContext pictMain, float x, float y, DiagramShape sizeStyle) : base(pictMain, x, y, sizeStyle)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF rectF)
		{
			GraphicsPath graphicsPath;
			float single;
			SizeF sizeF;
			graphicsPath = new GraphicsPath();
			if (this.Format.extra == null)
			{
				single = Math.Min(rectF.Width, rectF.Height) * 0.2f;
			}
			else if (this.Format.extra.Adjustments.Count > 0)
			{
				single = Math.Min(rectF.Width, rectF.Height) * Convert.ToSingle(this.Format.extra.Adjustments[0]) / 100000f;
			}
			else
			{
				single = Math.Min(rectF.Width, rectF.Height) * 0.2f;
			}
			if (single <= 0f)
			{
				graphicsPath.AddRectangle(rectF);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			// The arc box is a square of twice the radius: for 100 x 40 the default radius is 8
			// and the box is 16 x 16.
			sizeF = new SizeF(single * 2f, single * 2f);
			RectangleF rectangleF = new RectangleF(rectF.Location, sizeF);
			// One box moves clockwise from corner to corner, changing one coordinate per step, so
			// the order of the moves matters. GraphicsPath joins consecutive arcs with straight
			// edges.
			graphicsPath.AddArc(rectangleF, 180f, 90f);
			rectangleF.X = rectF.Right - sizeF.Width;
			graphicsPath.AddArc(rectangleF, 270f, 90f);
			rectangleF.Y = rectF.Bottom - sizeF.Height;
			graphicsPath.AddArc(rectangleF, 0f, 90f);
			rectangleF.X = rectF.Left;
			graphicsPath.AddArc(rectangleF, 90f, 90f);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
