/*
 * Builds composite shapes from point lists, ellipse bounds and corner sizes. Each method except
 * CreateArc creates a BoundedShape and adds BezierFigure children to it. For arc-based shapes, the
 * figure is filled with ArcShape and PointList2 segments in drawing order. Every arc comes from
 * CreateArc, which turns a bounding rectangle and two boundary points into a start angle and a
 * positive sweep in degrees.
 */
using Arcs;
using bjs;
using Curves;
using Polylines;
using System;
using System.Drawing;
using xe;

namespace Geometry.Builders
{
	internal class ShapeFactory
	{
		internal static BoundedShape CreatePathFromPoints(PointF[] points, bool closed)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure path = BezierFigure.FromPoints(points, closed);
			shape.AddChild(path);
			return shape;
		}

		internal static BoundedShape CreatePathsFromArrays(PointF[][] pointArrays, bool closed)
		{
			BoundedShape shape = new BoundedShape();
			// GetLength(0) on the jagged array gives its number of inner arrays. Each inner array
			// becomes its own figure under one shape, all with the same closed flag. An empty
			// outer array yields a shape with no children.
			int length = pointArrays.GetLength(0);
			for (int i = 0; i < length; i++)
			{
				BezierFigure path = BezierFigure.FromPoints(pointArrays[i], closed);
				shape.AddChild(path);
			}
			return shape;
		}

		internal static BoundedShape CreateClosedPath(PointF[] points)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure path = BezierFigure.BuildBezier(points);
			shape.AddChild(path);
			return shape;
		}

		internal static BoundedShape CreateSectorPath(RectangleF bounds, PointF start, PointF end)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure figure = new BezierFigure();
			shape.AddChild(figure);
			ArcShape arc = ShapeFactory.CreateArc(bounds, start, end);
			// The figure's anchor is set to the arc's start point before the arc is added, so the
			// figure begins where the arc begins.
			figure.SetAnchor(arc.StartPoint());
			figure.AddChild(arc);
			return shape;
		}

		internal static BoundedShape CreateRectangleOutline(RectangleF bounds)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure figure = new BezierFigure();
			shape.AddChild(figure);
			// Start and end are the same point, so CreateArc gets equal angles and a zero sweep,
			// which it turns into a full 360-degree arc around the bounds.
			ArcShape arc = ShapeFactory.CreateArc(bounds, PointF.Empty, PointF.Empty);
			figure.SetAnchor(arc.StartPoint());
			figure.AddChild(arc);
			return shape;
		}

		internal static BoundedShape CreateSectorWithArcPath(RectangleF bounds, PointF start, PointF end)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure figure = new BezierFigure();
			shape.AddChild(figure);
			ArcShape arc = ShapeFactory.CreateArc(bounds, start, end);
			figure.SetAnchor(arc.StartPoint());
			figure.AddChild(arc);
			// After the arc, a polyline runs to the arc's OffsetCenter and then back to the
			// anchor. SetClosed(true) then closes the figure.
			PointList2 lines = new PointList2();
			lines.Points().Add(arc.OffsetCenter());
			lines.Points().Add(figure.GetAnchor());
			figure.AddChild(lines);
			figure.SetClosed(true);
			return shape;
		}

		internal static BoundedShape CreateArcPath(RectangleF bounds, PointF start, PointF end)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure figure = new BezierFigure();
			shape.AddChild(figure);
			ArcShape arc = ShapeFactory.CreateArc(bounds, start, end);
			figure.SetAnchor(arc.StartPoint());
			figure.AddChild(arc);
			// A single-point polyline back to the anchor joins the arc's end to its start with a
			// straight line. Unlike CreateSectorWithArcPath, this figure is not marked closed.
			PointList2 lines = new PointList2();
			lines.Points().Add(figure.GetAnchor());
			figure.AddChild(lines);
			return shape;
		}

		internal static BoundedShape CreateRoundedRectPath(RectangleF bounds, SizeF corner)
		{
			BoundedShape shape = new BoundedShape();
			BezierFigure figure = new BezierFigure();
			shape.AddChild(figure);
			// corner is the full size of each corner ellipse, so half holds its radii. With bounds
			// (0,0,100,50) and corner (20,10), half is (10,5) and the anchor is (10,0).
			SizeF half = new SizeF(corner.Width / 2f, corner.Height / 2f);
			figure.SetAnchor(new PointF(bounds.Left + half.Width, bounds.Top));
			// Segments follow in this order: top edge, top-right arc, right edge, bottom-right
			// arc, bottom edge, bottom-left arc, left edge, top-left arc. Each segment starts
			// where the previous one ended, and the last arc ends at the anchor.
			PointList2 topLine = new PointList2();
			topLine.Points().Add(new PointF(bounds.Right - half.Width, bounds.Top));
			figure.AddChild(topLine);
			// Each corner arc is bounded by a corner-sized rectangle flush with that corner of
			// bounds. Its start and end are the points where the adjoining edges stop.
			ArcShape topRight = ShapeFactory.CreateArc(new RectangleF(bounds.Right - corner.Width, bounds.Top, corner.Width, corner.Height), new PointF(bounds.Right - half.Width, bounds.Top), new PointF(bounds.Right, bounds.Top + half.Height));
			figure.AddChild(topRight);
			PointList2 rightLine = new PointList2();
			rightLine.Points().Add(new PointF(bounds.Right, bounds.Bottom - half.Height));
			figure.AddChild(rightLine);
			ArcShape bottomRight = ShapeFactory.CreateArc(new RectangleF(bounds.Right - corner.Width, bounds.Bottom - corner.Height, corner.Width, corner.Height), new PointF(bounds.Right, bounds.Bottom - half.Height), new PointF(bounds.Right - half.Width, bounds.Bottom));
			figure.AddChild(bottomRight);
			PointList2 bottomLine = new PointList2();
			bottomLine.Points().Add(new PointF(bounds.Left + half.Width, bounds.Bottom));
			figure.AddChild(bottomLine);
			ArcShape bottomLeft = ShapeFactory.CreateArc(new RectangleF(bounds.Left, bounds.Bottom - corner.Height, corner.Width, corner.Height), new PointF(bounds.Left + half.Width, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom - half.Height));
			figure.AddChild(bottomLeft);
			PointList2 leftLine = new PointList2();
			leftLine.Points().Add(new PointF(bounds.Left, bounds.Top + half.Height));
			figure.AddChild(leftLine);
			ArcShape topLeft = ShapeFactory.CreateArc(new RectangleF(bounds.Left, bounds.Top, corner.Width, corner.Height), new PointF(bounds.Left, bounds.Top + half.Height), new PointF(bounds.Left + half.Width, bounds.Top));
			figure.AddChild(topLeft);
			return shape;
		}

		/// <summary>
		/// Angles come from Atan2 with the y difference negated, so they are measured
		/// counterclockwise from the positive x axis as if y pointed up. Example: bounds
		/// (0,0,10,10) give center (5,5); start (10,5) is at 0 and end (5,0) is at pi/2, so the
		/// sweep is 90 degrees.
		/// </summary>
		private static ArcShape CreateArc(RectangleF bounds, PointF start, PointF end)
		{
			SizeF radius = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
			PointF center = new PointF(bounds.X + radius.Width, bounds.Y + radius.Height);
			float startAngle = (float)Math.Atan2((double)(center.Y - start.Y), (double)(start.X - center.X));
			float endAngle = (float)Math.Atan2((double)(center.Y - end.Y), (double)(end.X - center.X));
			ArcShape arc = new ArcShape();
			// The arc receives the rectangle's top-left corner and full size; the computed center
			// and radius are used only for the angle calculation.
			arc.SetCenter(bounds.Location);
			arc.SetRadii(bounds.Size);
			arc.SetStartAngle((float)MathUtil.RadiansToDegrees((double)startAngle));
			// Adding 2pi when the end angle is behind the start keeps the sweep positive. Start
			// (5,0) at pi/2 and end (10,5) at 0 give 2pi minus pi/2, a 270-degree sweep.
			if (endAngle < startAngle)
			{
				endAngle += 6.2831855f;
			}
			float sweep = endAngle - startAngle;
			// Equal start and end angles give a zero sweep, which is taken as a whole ellipse of
			// 360 degrees.
			if (sweep == 0f)
			{
				arc.SetSweepAngle(360f);
			}
			else
			{
				arc.SetSweepAngle((float)MathUtil.RadiansToDegrees((double)sweep));
			}
			return arc;
		}
	}
}
