/*
 * Builds a quadrilateral where one of the top or bottom edges spans the full width and the other
 * is narrowed to the middle 60%. ShapeData.index chooses which edge is narrowed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Wedge
{
	internal class WedgePath : bjf.ShapeBase
	{
		internal WedgePath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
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
			// Cases 1 and 4 narrow the bottom edge and cases 2 and 3 narrow the top. For width 50
			// the short edge runs from x+10 to x+40.
			case 1:
			case 4:
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width, y);
				array[2] = new PointF(x + 0.8f * width, y + height);
				array[3] = new PointF(x + 0.2f * width, y + height);
				break;
			case 2:
			case 3:
				array[0] = new PointF(x + bounds.Width * 0.2f, y);
				array[1] = new PointF(x + width * 0.8f, y);
				array[2] = new PointF(x + width, y + height);
				array[3] = new PointF(x, y + height);
				break;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// With any other index the four points stay at (0,0) and the polygon has no area.
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
