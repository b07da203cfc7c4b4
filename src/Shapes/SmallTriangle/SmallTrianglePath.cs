/*
 * Builds a triangle pointing down, with its base along the top edge of the bounds and its tip at
 * the middle of the bottom edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.SmallTriangle
{
	internal class SmallTrianglePath : bjf.ShapeBase
	{
		internal SmallTrianglePath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			// The three corners are taken straight from bounds, so the box position counts, not
			// ihn and iho.
			PointF[] array = new PointF[3];
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width / 2f, y + height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
