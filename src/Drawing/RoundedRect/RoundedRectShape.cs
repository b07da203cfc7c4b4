/*
 * Outlines the shape as a rectangle with quarter-circle corners whose radius is 0.2 of the shorter
 * side, falling back to a plain rectangle when that radius is not positive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using bjf;
using Diagram;
using Graphics2;

namespace Drawing.RoundedRect
{
	internal class RoundedRectShape : ShapeBase
	{
		internal RoundedRectShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF RC)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			// For a 100 by 50 rectangle the radius is 10, so each corner arc is bounded by a 20 by
			// 20 square.
			float radius = Math.Min(RC.Width, RC.Height) * 0.2f;
			// Zero or negative width or height leaves no room for arcs, so a plain rectangle is
			// returned.
			if (radius <= 0f)
			{
				graphicsPath.AddRectangle(RC);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			float diameter = radius * 2f;
			SizeF size = new SizeF(diameter, diameter);
			RectangleF rectangleF = new RectangleF(RC.Location, size);
			// Arcs go clockwise from the top-left, and GraphicsPath draws the straight edges as
			// the lines that join consecutive arcs.
			graphicsPath.AddArc(rectangleF, 180f, 90f);
			rectangleF.X = RC.Right - diameter;
			graphicsPath.AddArc(rectangleF, 270f, 90f);
			rectangleF.Y = RC.Bottom - diameter;
			graphicsPath.AddArc(rectangleF, 0f, 90f);
			rectangleF.X = RC.Left;
			graphicsPath.AddArc(rectangleF, 90f, 90f);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
