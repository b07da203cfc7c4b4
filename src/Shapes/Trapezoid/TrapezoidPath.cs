/*
 * Builds a quadrilateral the size of the bounds with one corner moved 20% of the height in, which
 * slopes one edge. ShapeData.index picks the corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Trapezoid
{
	internal class TrapezoidPath : bjf.ShapeBase
	{
		internal TrapezoidPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			PointF[] array = new PointF[4];
			switch (this.ShapeData.index)
			{
			// Case 1 lowers the top-left corner, case 2 raises the bottom-left, case 3 raises the
			// bottom-right and case 4 lowers the top-right. For height 50 the moved corner sits 10
			// units in.
			case 1:
				array[0] = new PointF(x, y + 0.2f * height);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x, y + height);
				break;
			case 2:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x, y + 0.8f * height);
				break;
			case 3:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + width, y + 0.8f * height);
				array[3] = new PointF(x, y + height);
				break;
			case 4:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y + 0.2f * bounds.Height);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x, y + height);
				break;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// An index outside 1 to 4 leaves all four points at (0,0), so the polygon has no area.
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
