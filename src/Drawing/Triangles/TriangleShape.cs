/*
 * Builds a closed right-triangle path spanning rect's width and height, with the right-angle
 * corner chosen by Format.ZOrder: 1 is bottom-left, 2 top-left, 3 top-right and 4 bottom-right. It
 * returns null when the flag check is true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drawing.Triangles
{
	internal class TriangleShape : ShapeRendering5.ShapeRenderer
	{
		internal TriangleShape(Graphics2.RenderContext transformedGeometry, float offsetX, float offsetY, Diagramming.DiagramShape strokeDashType) : base(transformedGeometry, offsetX, offsetY, strokeDashType)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF rect)
		{
			if (Config2.FeatureFlags.atbg(12284))
			{
				return null;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] points = new PointF[3];
			// Corners are offset by TextInsetTop on x and TextInsetRight on y, not by rect.X or
			// rect.Y. For a ZOrder outside 1 to 4, all three points stay at (0,0) and the path
			// collapses to a single point.
			switch (Format.ZOrder)
			{
			case 1:
				points[0] = new PointF(TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
				points[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
				break;
			case 2:
				points[0] = new PointF(TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
				points[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
				break;
			case 3:
				points[0] = new PointF(TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
				points[2] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
				break;
			case 4:
				points[0] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
				points[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
				break;
			}
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
