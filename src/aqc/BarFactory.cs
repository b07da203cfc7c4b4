using System;
using System.Collections;
using System.Drawing;

namespace aqc
{
	/// <summary>
	/// Builds the shapes that paint a two-colour gradient fill over a rectangle (the gradient
	/// fill of a cell, the bar of a data bar). A linear gradient becomes shapes with a
	/// GradientBrushes.LinearGradientBrush2; a gradient from the centre or from a corner, which
	/// the page writers have no brush for, becomes nested rectangles of blended solid colour.
	/// </summary>
	internal class BarFactory
	{
		/// <summary>
		/// Number of rings a gradient from the centre or from a corner is drawn with.
		/// </summary>
		private const int RingCount = 32;

		/// <summary>
		/// The shapes (xe.BoundedShape, each with its brush) of the gradient from first to second
		/// over bounds, drawn in list order. The kind and variant read as a cell gradient does
		/// (Lighting.LightSettings): Horizontal runs left to right, Vertical top to bottom,
		/// DiagonalUp at 45 degrees and DiagonalDown at 135; variant 2 runs the other way,
		/// variant 3 goes first-second-first and variant 4 second-first-second. From the centre
		/// (FromCenter, or a chart's Linear with all four offsets at the middle) first is in the
		/// middle and second at the edges, variant 2 swapping them; from a corner (FromCorner, or
		/// a chart's CenterFade) variant 1 starts top left, 2 top right, 3 bottom left and 4
		/// bottom right.
		/// </summary>
		internal static ArrayList CreateGradientShapes(Color first, Color second, RectangleF bounds, kp.GradientKind kind, int variant)
		{
			ArrayList shapes = new ArrayList();
			switch (kind)
			{
				case kp.GradientKind.FromCenter:
				case kp.GradientKind.Linear:
					if (variant == 2)
					{
						AddRings(shapes, bounds, new PointF(0.5f, 0.5f), second, first);
					}
					else
					{
						AddRings(shapes, bounds, new PointF(0.5f, 0.5f), first, second);
					}
					return shapes;
				case kp.GradientKind.FromCorner:
				case kp.GradientKind.CenterFade:
					// Variants 2 and 4 put the corner on the right, 3 and 4 at the bottom.
					float cornerX = (variant == 2 || variant == 4) ? 1f : 0f;
					float cornerY = (variant == 3 || variant == 4) ? 1f : 0f;
					AddRings(shapes, bounds, new PointF(cornerX, cornerY), first, second);
					return shapes;
			}
			double angle;
			switch (kind)
			{
				case kp.GradientKind.Vertical:
					angle = 90.0;
					break;
				case kp.GradientKind.DiagonalUp:
					angle = 45.0;
					break;
				case kp.GradientKind.DiagonalDown:
					angle = 135.0;
					break;
				default:
					angle = 0.0;
					break;
			}
			if (variant == 2)
			{
				angle += 180.0;
			}
			// The gradient axis passes through the centre and reaches the farthest corners, so
			// the two colours sit exactly at the rectangle's extremes along the direction.
			double radians = angle * Math.PI / 180.0;
			float dx = (float)Math.Cos(radians);
			float dy = (float)Math.Sin(radians);
			float half = Math.Abs(dx) * bounds.Width / 2f + Math.Abs(dy) * bounds.Height / 2f;
			PointF center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			PointF start = new PointF(center.X - dx * half, center.Y - dy * half);
			PointF end = new PointF(center.X + dx * half, center.Y + dy * half);
			PointF[] corners = new PointF[] {
				new PointF(bounds.Left, bounds.Top),
				new PointF(bounds.Right, bounds.Top),
				new PointF(bounds.Right, bounds.Bottom),
				new PointF(bounds.Left, bounds.Bottom)
			};
			if (variant != 3 && variant != 4)
			{
				AddPolygon(shapes, corners, new GradientBrushes.LinearGradientBrush2(start, end, first, second, 1f));
				return shapes;
			}
			// Mirrored: the rectangle is cut across the axis at the centre, and each half blends
			// from the outer colour at its edge to the inner colour at the cut.
			Color outer = variant == 3 ? first : second;
			Color inner = variant == 3 ? second : first;
			AddPolygon(shapes, ClipHalf(corners, center, -dx, -dy), new GradientBrushes.LinearGradientBrush2(start, center, outer, inner, 1f));
			AddPolygon(shapes, ClipHalf(corners, center, dx, dy), new GradientBrushes.LinearGradientBrush2(center, end, inner, outer, 1f));
			return shapes;
		}

		/// <summary>
		/// Adds rings from the outside in, each a rectangle shrunk towards focus (given as a
		/// fraction of the width and height) and filled with the blend of inner and outer at its
		/// middle, so inner ends up at the focus and outer at the far edges.
		/// </summary>
		private static void AddRings(ArrayList shapes, RectangleF bounds, PointF focus, Color inner, Color outer)
		{
			float focusX = bounds.X + bounds.Width * focus.X;
			float focusY = bounds.Y + bounds.Height * focus.Y;
			for (int ring = RingCount; ring >= 1; ring--)
			{
				float scale = (float)ring / RingCount;
				RectangleF rect = new RectangleF(
					focusX - (focusX - bounds.Left) * scale,
					focusY - (focusY - bounds.Top) * scale,
					bounds.Width * scale,
					bounds.Height * scale);
				xe.BoundedShape shape = new xe.BoundedShape(rect);
				shape.SetBrush(new SolidBrush(Blend(inner, outer, (ring - 0.5f) / RingCount)));
				shapes.Add(shape);
			}
		}

		/// <summary>
		/// The colour at position t (0 gives from, 1 gives to), each channel blended linearly.
		/// </summary>
		private static Color Blend(Color from, Color to, float t)
		{
			return Color.FromArgb(
				(int)Math.Round(from.A + (to.A - from.A) * t),
				(int)Math.Round(from.R + (to.R - from.R) * t),
				(int)Math.Round(from.G + (to.G - from.G) * t),
				(int)Math.Round(from.B + (to.B - from.B) * t));
		}

		/// <summary>
		/// The part of the polygon on the side of the line through point, across (dx, dy), that
		/// (dx, dy) points to.
		/// </summary>
		private static PointF[] ClipHalf(PointF[] polygon, PointF point, float dx, float dy)
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < polygon.Length; i++)
			{
				PointF current = polygon[i];
				PointF next = polygon[(i + 1) % polygon.Length];
				float currentSide = (current.X - point.X) * dx + (current.Y - point.Y) * dy;
				float nextSide = (next.X - point.X) * dx + (next.Y - point.Y) * dy;
				if (currentSide >= 0f)
				{
					result.Add(current);
				}
				// An edge that crosses the line adds the crossing point.
				if ((currentSide >= 0f) != (nextSide >= 0f))
				{
					float t = currentSide / (currentSide - nextSide);
					result.Add(new PointF(current.X + (next.X - current.X) * t, current.Y + (next.Y - current.Y) * t));
				}
			}
			return (PointF[])result.ToArray(typeof(PointF));
		}

		/// <summary>
		/// Adds a closed shape through the points, filled with brush.
		/// </summary>
		private static void AddPolygon(ArrayList shapes, PointF[] points, Brush brush)
		{
			if (points.Length < 3)
			{
				return;
			}
			Curves.BezierFigure figure = new Curves.BezierFigure(points[0]);
			Curves.BezierFigure.AppendPolyline(ref figure, points);
			figure.SetClosed(true);
			xe.BoundedShape shape = new xe.BoundedShape();
			shape.AddChild(figure);
			shape.SetBrush(brush);
			shapes.Add(shape);
		}
	}
}
