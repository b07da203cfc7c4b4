/*
 * Builds a five-point outline: the rectangle with one corner cut off diagonally. ShapeData.index
 * chooses the corner, and each cut spans 20% of the width and 20% of the height. The points run
 * clockwise, and AddPolygon closes the figure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using bjf;
using Diagram;
using Graphics2;

namespace Drawing.Pentagons
{
	internal class PentagonShape : ShapeBase
	{
		internal PentagonShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF rc)
		{
			float left = rc.X;
			float top = rc.Y;
			float width = rc.Width;
			float height = rc.Height;
			PointF[] array = new PointF[5];
			// Any index other than 1 to 4 leaves all five points at (0, 0), so the polygon
			// collapses onto the origin rather than onto rc.
			switch (ShapeData.index)
			{
			// Cuts the top-left corner; for a 100 by 50 rectangle at the origin the cut runs from
			// (20, 0) to (0, 10).
			case 1:
				array[0] = new PointF(left + 0.2f * width, top);
				array[1] = new PointF(left + width, top);
				array[2] = new PointF(left + width, top + height);
				array[3] = new PointF(left, top + height);
				array[4] = new PointF(left, top + 0.2f * height);
				break;
			// Cuts the bottom-left corner between (0.2 width, bottom) and (left, 0.8 height).
			case 2:
				array[0] = new PointF(left, top);
				array[1] = new PointF(left + width, top);
				array[2] = new PointF(left + width, top + height);
				array[3] = new PointF(left + 0.2f * width, top + height);
				array[4] = new PointF(left, top + 0.8f * height);
				break;
			// Cuts the bottom-right corner.
			case 3:
				array[0] = new PointF(left, top);
				array[1] = new PointF(left + width, top);
				array[2] = new PointF(left + width, top + 0.8f * height);
				array[3] = new PointF(left + 0.8f * width, top + height);
				array[4] = new PointF(left, top + height);
				break;
			// Cuts the top-right corner.
			case 4:
				array[0] = new PointF(left, top);
				array[1] = new PointF(left + 0.8f * width, top);
				array[2] = new PointF(left + width, top + 0.2f * height);
				array[3] = new PointF(left + width, top + height);
				array[4] = new PointF(left, top + height);
				break;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
