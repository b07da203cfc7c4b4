/*
 * Outlines the shape as the ellipse inscribed in the rectangle passed to BuildPath; the
 * constructor only forwards its arguments to ShapeBase.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using bjf;
using Diagram;
using Graphics2;

namespace Drawing.Ellipses
{
	internal class EllipseShape : ShapeBase
	{
		internal EllipseShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF rc)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddEllipse(rc.X, rc.Y, rc.Width, rc.Height);
			return graphicsPath;
		}
	}
}
