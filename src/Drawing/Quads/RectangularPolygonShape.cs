/*
 * Builds the shape's outline as one four-point polygon whose points are the corners of the
 * rectangle passed to BuildPath. The constructor only forwards its arguments to ShapeBase, and
 * nothing is kept between calls.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using bjf;
using Diagram;
using Graphics2;

namespace Drawing.Quads
{
	internal class RectangularPolygonShape : ShapeBase
	{
		internal RectangularPolygonShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF rc)
		{
			float left = rc.X;
			float top = rc.Y;
			float width = rc.Width;
			float height = rc.Height;
			PointF[] array = new PointF[4];
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + width, top);
			array[3] = new PointF(left + width, top + height);
			array[2] = new PointF(left, top + height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
