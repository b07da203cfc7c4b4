/*
 * Builds the outline path as a trapezoid whose top or bottom edge is shortened by an inset at both
 * ends, chosen by Format.ZOrder; with no inset the path is a plain rectangle. It returns null when
 * the flag check at entry is true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drawing.RoundedRects
{
	internal class RoundedRectangleShape : ShapeRendering5.ShapeRenderer
	{
		internal RoundedRectangleShape(Graphics2.RenderContext transformedGeometry, float offsetX, float offsetY, Diagramming.DiagramShape strokeDashType) : base(transformedGeometry, offsetX, offsetY, strokeDashType)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF rect)
		{
			if (Config2.FeatureFlags.atbg(12304))
			{
				return null;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			float inset;
			if (Format.extra != null && Format.extra.kcd.Count > 0)
			{
				// kcd[0] is a fraction, out of 100000, of the shorter side; for example, a 200x100
				// rect with 50000 gives an inset of 50, and without data the inset is a quarter of
				// the shorter side, here 25.
				inset = Math.Min(rect.Width, rect.Height) * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
			}
			else
			{
				inset = Math.Min(rect.Width, rect.Height) * 0.25f;
			}
			// A zero or negative inset uses rect's own position, unlike the trapezoid branches,
			// which offset by TextInsetTop and TextInsetRight.
			if (inset <= 0f)
			{
				graphicsPath.AddRectangle(rect);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			PointF[] points = new PointF[4];
			// ZOrder 1 or 4 narrows the top edge and 2 or 3 the bottom edge; any other value adds
			// no lines and returns an empty path.
			if (Format.ZOrder == 1 || Format.ZOrder == 4)
			{
				points[0] = new PointF(inset + TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width - inset + TextInsetTop, TextInsetRight);
				points[2] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
				points[3] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[0]);
			}
			if (Format.ZOrder == 2 || Format.ZOrder == 3)
			{
				points[0] = new PointF(TextInsetTop, TextInsetRight);
				points[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
				points[2] = new PointF(rect.Width - inset + TextInsetTop, rect.Height + TextInsetRight);
				points[3] = new PointF(inset + TextInsetTop, rect.Height + TextInsetRight);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[0]);
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
