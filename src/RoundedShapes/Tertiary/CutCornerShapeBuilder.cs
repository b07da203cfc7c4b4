/*
 * Builds a rectangle outline whose top corners and bottom corners are rounded as pairs, each pair
 * with its own radius. CreatePath scales up to two adjust values from Format.extra by the shorter
 * side of the bounds, defaulting to 16% for the first size and 0 for the second. Format.ZOrder
 * decides which pair each size goes to: for 1 and 4 the first size rounds the top and the second
 * the bottom, and for 2 and 3 they swap. A zero size leaves its pair square. When the first size
 * is not positive and the second is zero, the plain rectangle is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;

namespace RoundedShapes.Tertiary
{
    internal class CutCornerShapeBuilder : ShapeRendering5.ShapeRenderer
    {
        internal CutCornerShapeBuilder(Graphics2.RenderContext context, float firstValue, float secondValue, DiagramShape shape) : base(context, firstValue, secondValue, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float radius;
            float secondRadius;
            PointF[] points;
            GraphicsPath path;
            RectangleF topArc;
            RectangleF bottomArc;
            radius = 0f;
            secondRadius = 0f;
            points = new PointF[5];
            path = new GraphicsPath();
            if (Format.extra != null)
            {
                if (Format.extra.AdjustValues.Count > 0)
                {
                    // Each value counts in 1/100000 of the shorter side: on 200×80 bounds, 25000
                    // gives radius 20, and a missing second value gives 0.
                    radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.AdjustValues[0]) / 100000f;
                    secondRadius = Math.Min(bounds.Width, bounds.Height) * (Format.extra.AdjustValues.Count > 1 ? Convert.ToSingle(Format.extra.AdjustValues[1]) : 0f) / 100000f;
                }
                else
                {
                    // An empty adjust list, like a null extra below, rounds one pair at 16% of the
                    // shorter side and leaves the other pair square.
                    radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
                    secondRadius = 0f;
                }
            }
            else
            {
                radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
                secondRadius = 0f;
            }
            // The rectangle shortcut needs the first size to be non-positive and the second to be
            // exactly zero; a negative first size with a non-zero second one still reaches the
            // two-pair branch.
            if (radius <= 0f && secondRadius == 0f)
            {
                path.AddRectangle(bounds);
                path.CloseFigure();
                return path;
            }
            if (radius != 0f && secondRadius != 0f)
            {
                // Four arcs are added clockwise (top-left, top-right, bottom-right, bottom-left),
                // and GraphicsPath joins each arc's end to the next arc's start, forming the
                // straight edges between them.
                switch (Format.ZOrder)
                {
                    case 1:
                    case 4:
                        {
                            // For ZOrder 1 and 4, the top boxes are sized from radius and the
                            // bottom boxes from secondRadius; radius 20 and secondRadius 10 on a
                            // 200×80 box give 40-wide arcs at the top and 20-wide arcs at the
                            // bottom.
                            topArc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
                            bottomArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                            path.AddArc(topArc, 180f, 90f);
                            topArc.X = bounds.Right - radius * 2f;
                            path.AddArc(topArc, 270f, 90f);
                            bottomArc.X = bounds.Right - secondRadius * 2f;
                            bottomArc.Y = bounds.Bottom - secondRadius * 2f;
                            path.AddArc(bottomArc, 0f, 90f);
                            bottomArc.X = bounds.Left;
                            path.AddArc(bottomArc, 90f, 90f);
                            path.CloseFigure();
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            // The same four arcs with the sizes swapped: secondRadius rounds the
                            // top corners and radius the bottom ones.
                            bottomArc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
                            topArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                            path.AddArc(topArc, 180f, 90f);
                            topArc.X = bounds.Right - secondRadius * 2f;
                            path.AddArc(topArc, 270f, 90f);
                            bottomArc.X = bounds.Right - radius * 2f;
                            bottomArc.Y = bounds.Bottom - radius * 2f;
                            path.AddArc(bottomArc, 0f, 90f);
                            bottomArc.X = bounds.Left;
                            path.AddArc(bottomArc, 90f, 90f);
                            path.CloseFigure();
                            break;
                        }
                }
            }
            else if (radius != 0f && secondRadius == 0f)
            {
                // With only the first size, ZOrder 1 and 4 round the top corners and 2 and 3 round
                // the bottom ones, while the opposite side stays square.
                switch (Format.ZOrder)
                {
                    case 1:
                    case 4:
                        {
                            topArc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
                            path.AddArc(topArc, 180f, 90f);
                            topArc.X = bounds.Right - radius * 2f;
                            path.AddArc(topArc, 270f, 90f);
                            // After the top-right arc ends at (Right, Y+radius), the path joins to
                            // the bottom-right point and the bottom edge runs left; CloseFigure
                            // then climbs the left edge to the first arc's start.
                            points[0] = new PointF(bounds.Right, bounds.Bottom);
                            points[1] = new PointF(bounds.X, bounds.Bottom);
                            path.AddLine(points[0], points[1]);
                            path.CloseFigure();
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            bottomArc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
                            bottomArc.X = bounds.Right - radius * 2f;
                            bottomArc.Y = bounds.Bottom - radius * 2f;
                            path.AddArc(bottomArc, 0f, 90f);
                            bottomArc.X = bounds.Left;
                            path.AddArc(bottomArc, 90f, 90f);
                            // The top edge is added after the bottom arcs, joined from the
                            // bottom-left arc's end at (X, Bottom−radius); CloseFigure then drops
                            // down the right edge to (Right, Bottom−radius).
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            path.AddLine(points[0], points[1]);
                            path.CloseFigure();
                            break;
                        }
                }
            }
            else if (radius == 0f && secondRadius != 0f)
            {
                // With only the second size, the pairs flip relative to the branch above: 1 and 4
                // round the bottom corners and 2 and 3 the top ones, matching where secondRadius
                // goes in the two-pair branch.
                switch (Format.ZOrder)
                {
                    case 1:
                    case 4:
                        {
                            bottomArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                            bottomArc.X = bounds.Right - secondRadius * 2f;
                            bottomArc.Y = bounds.Bottom - secondRadius * 2f;
                            path.AddArc(bottomArc, 0f, 90f);
                            bottomArc.X = bounds.Left;
                            path.AddArc(bottomArc, 90f, 90f);
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            path.AddLine(points[0], points[1]);
                            path.CloseFigure();
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            topArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                            path.AddArc(topArc, 180f, 90f);
                            topArc.X = bounds.Right - secondRadius * 2f;
                            path.AddArc(topArc, 270f, 90f);
                            points[0] = new PointF(bounds.Right, bounds.Bottom);
                            points[1] = new PointF(bounds.X, bounds.Bottom);
                            path.AddLine(points[0], points[1]);
                            path.CloseFigure();
                            break;
                        }
                }
            }
            // For a ZOrder outside 1–4, no switch case adds anything, so the returned path has no
            // figures.
            path.CloseFigure();
            return path;
        }
    }
}
