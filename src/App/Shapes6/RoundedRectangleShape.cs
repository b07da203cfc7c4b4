/*
 * Builds the outline of a rectangle whose corners may be rounded, as a GDI+ GraphicsPath fitted to
 * a given bounds rectangle. Two corner radii come from the shape's Format.extra.kcd list. Each is
 * read as parts per 100000 of the shorter side. When there are no entries, the first radius
 * defaults to 16 percent of the shorter side and the second to zero. Format.ZOrder picks which
 * diagonal pair of corners gets which radius, and a zero radius leaves its pair of corners square.
 */
using System;

namespace App.Shapes6
{
	internal class RoundedRectangleShape : ShapeRendering5.ShapeRenderer
	{
		/// <summary>
		/// Adds no state of its own; all four arguments go unchanged to the base renderer.
		/// </summary>
		internal RoundedRectangleShape(Graphics2.RenderContext context, float startingAngle, float endingAngle, Diagramming.DiagramShape geometryPathSettings) : base(context, startingAngle, endingAngle, geometryPathSettings)
		{
		}

		/// <summary>
		/// Returns a new single-figure path on each call, so the caller owns and disposes it. Each
		/// rounded corner is a 90-degree arc inscribed in a square box whose side is twice that
		/// corner's radius.
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rectangle)
		{
			// num is the radius for the top-left and bottom-right corners when ZOrder is 1 or 3,
			// and for top-right and bottom-left when it is 2 or 4. num2 serves the opposite
			// diagonal.
			float num = 0f;
			float num2 = 0f;
			// Holds the edge endpoints for the outlines with one radius. The outline with two
			// radii never fills it.
			System.Drawing.PointF[] array = new System.Drawing.PointF[6];
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			if (Format.extra != null && Format.extra.kcd.Count > 0)
			{
				// Worked example: a 200 by 100 rectangle with kcd[0] = 16667 gives 100 * 16667 /
				// 100000, about 16.67 units.
				num = Math.Min(rectangle.Width, rectangle.Height) * System.Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
				// Without a second entry the second diagonal stays square.
				num2 = Format.extra.kcd.Count > 1 ? Math.Min(rectangle.Width, rectangle.Height) * System.Convert.ToSingle(Format.extra.kcd[1]) / 100000f : 0f;
			}
			else
			{
				// Default rounding, for example 100 * 0.16 = 16 units on a 200 by 100 rectangle.
				num = Math.Min(rectangle.Width, rectangle.Height) * 0.16f;
				num2 = 0f;
			}
			// No rounding at all, including a non-positive first radius with a zero second one,
			// yields a plain rectangle.
			if (num <= 0f && num2 == 0f)
			{
				graphicsPath.AddRectangle(rectangle);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			// Both arc boxes start at the top-left corner. The steps below move their X and Y to
			// reach other corners, and each move relies on the coordinates left by the previous
			// one, so the order of these assignments matters.
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(num * 2f, num * 2f));
			System.Drawing.RectangleF rect2 = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(num2 * 2f, num2 * 2f));
			// With both radii set, the outline is four arcs, clockwise from the top-left corner.
			// GraphicsPath joins each arc's end to the next arc's start with a straight segment,
			// and those segments form the top, right and bottom edges.
			if (num != 0f && num2 != 0f)
			{
				// ZOrder 1 (3 is identical) rounds top-left and bottom-right with num, and
				// top-right and bottom-left with num2. Take the rectangle at (10,20) sized 200 by
				// 100 with num 16 and num2 8. The top-right box lands at X 210-16 = 194 with Y
				// still 20, and the bottom-right box lands at (178, 88).
				if (Format.ZOrder == 1)
				{
					graphicsPath.AddArc(rect, 180f, 90f);
					rect2.X = rectangle.Right - num2 * 2f;
					graphicsPath.AddArc(rect2, 270f, 90f);
					rect.X = rectangle.Right - num * 2f;
					rect.Y = rectangle.Bottom - num * 2f;
					graphicsPath.AddArc(rect, 0f, 90f);
					// rect2 still has the top Y, so both coordinates must be reset for the
					// bottom-left corner.
					rect2.X = rectangle.Left;
					rect2.Y = rectangle.Bottom - num2 * 2f;
					graphicsPath.AddArc(rect2, 90f, 90f);
				}
				else if (Format.ZOrder == 2)
				{
					// ZOrder 2 (4 is identical) swaps the diagonals: num2 rounds top-left and
					// bottom-right, num rounds top-right and bottom-left.
					graphicsPath.AddArc(rect2, 180f, 90f);
					rect.X = rectangle.Right - num * 2f;
					graphicsPath.AddArc(rect, 270f, 90f);
					rect2.X = rectangle.Right - num2 * 2f;
					rect2.Y = rectangle.Bottom - num2 * 2f;
					graphicsPath.AddArc(rect2, 0f, 90f);
					rect.X = rectangle.Left;
					rect.Y = rectangle.Bottom - num * 2f;
					graphicsPath.AddArc(rect, 90f, 90f);
				}
				else if (Format.ZOrder == 3)
				{
					graphicsPath.AddArc(rect, 180f, 90f);
					rect2.X = rectangle.Right - num2 * 2f;
					graphicsPath.AddArc(rect2, 270f, 90f);
					rect.X = rectangle.Right - num * 2f;
					rect.Y = rectangle.Bottom - num * 2f;
					graphicsPath.AddArc(rect, 0f, 90f);
					rect2.X = rectangle.Left;
					rect2.Y = rectangle.Bottom - num2 * 2f;
					graphicsPath.AddArc(rect2, 90f, 90f);
				}
				else if (Format.ZOrder == 4)
				{
					graphicsPath.AddArc(rect2, 180f, 90f);
					rect.X = rectangle.Right - num * 2f;
					graphicsPath.AddArc(rect, 270f, 90f);
					rect2.X = rectangle.Right - num2 * 2f;
					rect2.Y = rectangle.Bottom - num2 * 2f;
					graphicsPath.AddArc(rect2, 0f, 90f);
					rect.X = rectangle.Left;
					rect.Y = rectangle.Bottom - num * 2f;
					graphicsPath.AddArc(rect, 90f, 90f);
				}
			}
			else
			{
				// With only the first radius set, two arcs alternate with explicit lines. The two
				// square corners appear as sharp points taken from the array.
				if (num != 0f && num2 == 0f)
				{
					if (Format.ZOrder == 1)
					{
						// Rounds top-left and bottom-right. array[1] and array[4] are the square
						// top-right and bottom-left corners. The figure ends at array[5] on the
						// left edge, and CloseFigure runs it back up to the start of the first
						// arc.
						array[0] = new System.Drawing.PointF(num + rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom - num);
						array[3] = new System.Drawing.PointF(rectangle.Right - num, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, num + rectangle.Y);
						graphicsPath.AddArc(rect, 180f, 90f);
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						rect.X = rectangle.Right - num * 2f;
						rect.Y = rectangle.Bottom - num * 2f;
						graphicsPath.AddArc(rect, 0f, 90f);
						graphicsPath.AddLine(array[3], array[4]);
						graphicsPath.AddLine(array[4], array[5]);
					}
					else if (Format.ZOrder == 2)
					{
						// Starts at the square top-left corner and rounds top-right and
						// bottom-left. The last line returns to array[0] explicitly, so closing
						// adds no further edge.
						array[0] = new System.Drawing.PointF(rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right - num, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, num + rectangle.Y);
						array[3] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(num + rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom - num);
						graphicsPath.AddLine(array[0], array[1]);
						rect.X = rectangle.Right - num * 2f;
						graphicsPath.AddArc(rect, 270f, 90f);
						graphicsPath.AddLine(array[2], array[3]);
						graphicsPath.AddLine(array[3], array[4]);
						rect.X = rectangle.Left;
						rect.Y = rectangle.Bottom - num * 2f;
						graphicsPath.AddArc(rect, 90f, 90f);
						graphicsPath.AddLine(array[5], array[0]);
					}
					else if (Format.ZOrder == 3)
					{
						array[0] = new System.Drawing.PointF(num + rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom - num);
						array[3] = new System.Drawing.PointF(rectangle.Right - num, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, num + rectangle.Y);
						graphicsPath.AddArc(rect, 180f, 90f);
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						rect.X = rectangle.Right - num * 2f;
						rect.Y = rectangle.Bottom - num * 2f;
						graphicsPath.AddArc(rect, 0f, 90f);
						graphicsPath.AddLine(array[3], array[4]);
						graphicsPath.AddLine(array[4], array[5]);
					}
					else if (Format.ZOrder == 4)
					{
						array[0] = new System.Drawing.PointF(rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right - num, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, num + rectangle.Y);
						array[3] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(num + rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom - num);
						graphicsPath.AddLine(array[0], array[1]);
						rect.X = rectangle.Right - num * 2f;
						graphicsPath.AddArc(rect, 270f, 90f);
						graphicsPath.AddLine(array[2], array[3]);
						graphicsPath.AddLine(array[3], array[4]);
						rect.X = rectangle.Left;
						rect.Y = rectangle.Bottom - num * 2f;
						graphicsPath.AddArc(rect, 90f, 90f);
						graphicsPath.AddLine(array[5], array[0]);
					}
				}
				else if (num == 0f && num2 != 0f)
				{
					// With only the second radius set, the same two outlines are used with num2 on
					// the opposite diagonal. Here ZOrder 1 and 3 round top-right and bottom-left.
					if (Format.ZOrder == 1)
					{
						array[0] = new System.Drawing.PointF(rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right - num2, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, num2 + rectangle.Y);
						array[3] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(num2 + rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom - num2);
						graphicsPath.AddLine(array[0], array[1]);
						rect2.X = rectangle.Right - num2 * 2f;
						graphicsPath.AddArc(rect2, 270f, 90f);
						graphicsPath.AddLine(array[2], array[3]);
						graphicsPath.AddLine(array[3], array[4]);
						rect2.X = rectangle.Left;
						rect2.Y = rectangle.Bottom - num2 * 2f;
						graphicsPath.AddArc(rect2, 90f, 90f);
						graphicsPath.AddLine(array[5], array[0]);
					}
					else if (Format.ZOrder == 2)
					{
						// ZOrder 2 and 4 round top-left and bottom-right with num2, starting from
						// the top-left arc.
						array[0] = new System.Drawing.PointF(num2 + rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom - num2);
						array[3] = new System.Drawing.PointF(rectangle.Right - num2, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, num2 + rectangle.Y);
						graphicsPath.AddArc(rect2, 180f, 90f);
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						rect2.X = rectangle.Right - num2 * 2f;
						rect2.Y = rectangle.Bottom - num2 * 2f;
						graphicsPath.AddArc(rect2, 0f, 90f);
						graphicsPath.AddLine(array[3], array[4]);
						graphicsPath.AddLine(array[4], array[5]);
					}
					else if (Format.ZOrder == 3)
					{
						array[0] = new System.Drawing.PointF(rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right - num2, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, num2 + rectangle.Y);
						array[3] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(num2 + rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom - num2);
						graphicsPath.AddLine(array[0], array[1]);
						rect2.X = rectangle.Right - num2 * 2f;
						graphicsPath.AddArc(rect2, 270f, 90f);
						graphicsPath.AddLine(array[2], array[3]);
						graphicsPath.AddLine(array[3], array[4]);
						rect2.X = rectangle.Left;
						rect2.Y = rectangle.Bottom - num2 * 2f;
						graphicsPath.AddArc(rect2, 90f, 90f);
						graphicsPath.AddLine(array[5], array[0]);
					}
					else if (Format.ZOrder == 4)
					{
						array[0] = new System.Drawing.PointF(num2 + rectangle.X, rectangle.Y);
						array[1] = new System.Drawing.PointF(rectangle.Right, rectangle.Y);
						array[2] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom - num2);
						array[3] = new System.Drawing.PointF(rectangle.Right - num2, rectangle.Bottom);
						array[4] = new System.Drawing.PointF(rectangle.X, rectangle.Bottom);
						array[5] = new System.Drawing.PointF(rectangle.X, num2 + rectangle.Y);
						graphicsPath.AddArc(rect2, 180f, 90f);
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						rect2.X = rectangle.Right - num2 * 2f;
						rect2.Y = rectangle.Bottom - num2 * 2f;
						graphicsPath.AddArc(rect2, 0f, 90f);
						graphicsPath.AddLine(array[3], array[4]);
						graphicsPath.AddLine(array[4], array[5]);
					}
				}
			}
			// CloseFigure joins the last point to the first so the outline can be filled. In the
			// two-radius case this supplies the left edge, from the end of the bottom-left arc up
			// to the start of the top-left arc.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
