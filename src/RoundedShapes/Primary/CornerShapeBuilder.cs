/*
 * Builds the outline of a rectangle with one rounded corner and one diagonally cut corner next to
 * it along the same edge. CreatePath reads up to two adjust values from Format.extra and scales
 * each by the shorter side of the bounds, giving a rounding radius and a cut length. Format.ZOrder
 * then picks which pair of neighbouring corners gets them. When only one of the two sizes is
 * non-zero, it falls back to a cut-only polygon or a rounded-only outline. When an adjust-value
 * set makes both zero, it returns the plain rectangle, always as a single closed GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;

namespace RoundedShapes.Primary
{
    internal class CornerShapeBuilder : ShapeRendering5.ShapeRenderer
    {
        internal CornerShapeBuilder(Graphics2.RenderContext context, float firstValue, float secondValue, DiagramShape shape) : base(context, firstValue, secondValue, shape)
        {
        }

        /// <summary>
        /// Traces the outline clockwise in screen coordinates. Within one figure, GraphicsPath
        /// joins each added arc or line to the end of the previous one, so each case adds only its
        /// corner segments and some edges, and CloseFigure supplies the last edge back to the
        /// start.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float radius;
            float secondRadius;
            float diameter;
            PointF[] points;
            GraphicsPath path;
            RectangleF arcBounds;
            SizeF arcSize;
            radius = 0f;
            secondRadius = 0f;
            diameter = 0f;
            points = new PointF[6];
            path = new GraphicsPath();
            // With no extra data, both sizes default to 16% of the shorter side, so 200×100 bounds
            // give 16 each and the combined round-and-cut branch below is taken.
            if (Format.extra == null)
            {
                radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
                secondRadius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            }
            else if (Format.extra.AdjustValues.Count > 0)
            {
                // Adjust values count in 1/100000 of the shorter side: with 200×100 bounds and a
                // first value of 25000, radius = 100 × 25000 / 100000 = 25.
                radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.AdjustValues[0]) / 100000f;
                // A missing second value yields 0, which sends a one-value set to the rounded-only
                // branch below.
                secondRadius = Math.Min(bounds.Width, bounds.Height) * (Format.extra.AdjustValues.Count > 1 ? Convert.ToSingle(Format.extra.AdjustValues[1]) : 0f) / 100000f;
            }
            else
            {
                // An empty adjust list gives zero for both sizes, so the final else draws a plain
                // rectangle.
                radius = 0f;
                secondRadius = 0f;
            }
            // The arc box is a square twice the radius wide, anchored at the top-left corner; each
            // case moves it to the corner it rounds before calling AddArc.
            diameter = radius * 2f;
            arcSize = new SizeF(diameter, diameter);
            arcBounds = new RectangleF(bounds.Location, arcSize);
            // A null extra always enters here, because both sizes then come from the 16% default;
            // otherwise both must be non-zero, and negative values also count as non-zero.
            if (Format.extra == null || (radius != 0f && secondRadius != 0f))
            {
                // ZOrder picks the corner pair: 1 rounds top-left and cuts top-right, 2 cuts
                // bottom-right and rounds bottom-left, 3 rounds bottom-right and cuts bottom-left,
                // 4 rounds top-right and cuts top-left. Any other value adds nothing to the path.
                switch (Format.ZOrder)
                {
                    case 1:
                        {
                            points[0] = new PointF(radius + bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right - secondRadius, bounds.Y);
                            points[2] = new PointF(bounds.Right, secondRadius + bounds.Y);
                            points[3] = new PointF(bounds.Right, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            points[5] = new PointF(bounds.X, radius + bounds.Y);
                            // The 180°–270° sweep runs from (X, Y+radius) to (X+radius, Y). The
                            // path joins that end to points[1], the points[1]–points[2] line is
                            // the top-right cut, and CloseFigure later draws the left edge back up
                            // to the arc.
                            path.AddArc(arcBounds, 180f, 90f);
                            path.AddLine(points[1], points[2]);
                            path.AddLine(points[2], points[3]);
                            path.AddLine(points[3], points[4]);
                            break;
                        }
                    case 2:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom - secondRadius);
                            points[3] = new PointF(bounds.Right - secondRadius, bounds.Bottom);
                            points[4] = new PointF(radius + bounds.X, bounds.Bottom);
                            points[5] = new PointF(bounds.X, bounds.Bottom - radius);
                            path.AddLine(points[0], points[1]);
                            path.AddLine(points[1], points[2]);
                            path.AddLine(points[2], points[3]);
                            // Dropping the box to the bottom edge makes the 90°–180° sweep round
                            // the bottom-left corner, from (X+radius, Bottom) to (X,
                            // Bottom−radius); CloseFigure then climbs the left edge to points[0].
                            arcBounds.Y = bounds.Bottom - diameter;
                            path.AddArc(arcBounds, 90f, 90f);
                            break;
                        }
                    case 3:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
                            points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                            points[4] = new PointF(secondRadius + bounds.X, bounds.Bottom);
                            points[5] = new PointF(bounds.X, bounds.Bottom - secondRadius);
                            path.AddLine(points[0], points[1]);
                            // With the box at the bottom-right, the 0°–90° sweep runs from (Right,
                            // Bottom−radius) to (Right−radius, Bottom), so the top edge joins the
                            // arc's start and the arc's end joins the bottom-left cut at
                            // points[4].
                            arcBounds.X = bounds.Right - diameter;
                            arcBounds.Y = bounds.Bottom - diameter;
                            path.AddArc(arcBounds, 0f, 90f);
                            path.AddLine(points[4], points[5]);
                            path.AddLine(points[5], points[0]);
                            break;
                        }
                    case 4:
                        {
                            points[0] = new PointF(secondRadius + bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right - radius, bounds.Y);
                            points[2] = new PointF(bounds.Right, radius + bounds.Y);
                            points[3] = new PointF(bounds.Right, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            points[5] = new PointF(bounds.X, secondRadius + bounds.Y);
                            // With the box at the top-right, the 270°–360° sweep runs from
                            // (Right−radius, Y) to (Right, Y+radius). The last line ends at
                            // points[0], and CloseFigure adds the short top stretch back to the
                            // arc start.
                            arcBounds.X = bounds.Right - diameter;
                            path.AddArc(arcBounds, 270f, 90f);
                            path.AddLine(points[3], points[4]);
                            path.AddLine(points[4], points[5]);
                            path.AddLine(points[5], points[0]);
                            break;
                        }
                }
            }
            else if (radius == 0f && secondRadius != 0f)
            {
                // With no rounding, each case is a five-point polygon whose one diagonal edge
                // clips the corner given by the mapping above: 1 top-right, 2 bottom-right, 3
                // bottom-left, 4 top-left.
                switch (Format.ZOrder)
                {
                    case 1:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right - secondRadius, bounds.Y);
                            points[2] = new PointF(bounds.Right, secondRadius + bounds.Y);
                            points[3] = new PointF(bounds.Right, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            break;
                        }
                    case 2:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom - secondRadius);
                            points[3] = new PointF(bounds.Right - secondRadius, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            break;
                        }
                    case 3:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom);
                            points[3] = new PointF(secondRadius + bounds.X, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom - secondRadius);
                            break;
                        }
                    case 4:
                        {
                            points[0] = new PointF(secondRadius + bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom);
                            points[3] = new PointF(bounds.X, bounds.Bottom);
                            points[4] = new PointF(bounds.X, secondRadius + bounds.Y);
                            break;
                        }
                }
                // The five edges are added after the switch, so all cases share one sequence. For
                // example, a 100×60 box at the origin with secondRadius 10 and ZOrder 1 gives
                // (0,0), (90,0), (100,10), (100,60), (0,60).
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[4]);
                path.AddLine(points[4], points[0]);
            }
            else if (radius != 0f && secondRadius == 0f)
            {
                // With only a radius, the same corners are rounded as in the first branch, and the
                // neighbouring corner that would be cut stays square.
                switch (Format.ZOrder)
                {
                    case 1:
                        {
                            points[0] = new PointF(radius + bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom);
                            points[3] = new PointF(bounds.X, bounds.Bottom);
                            points[4] = new PointF(bounds.X, radius + bounds.Y);
                            path.AddArc(arcBounds, 180f, 90f);
                            path.AddLine(points[1], points[2]);
                            path.AddLine(points[2], points[3]);
                            break;
                        }
                    case 2:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom);
                            points[3] = new PointF(radius + bounds.X, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom - radius);
                            path.AddLine(points[0], points[1]);
                            path.AddLine(points[1], points[2]);
                            arcBounds.Y = bounds.Bottom - diameter;
                            path.AddArc(arcBounds, 90f, 90f);
                            break;
                        }
                    case 3:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right, bounds.Y);
                            points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
                            points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            path.AddLine(points[0], points[1]);
                            arcBounds.X = bounds.Right - diameter;
                            arcBounds.Y = bounds.Bottom - diameter;
                            path.AddArc(arcBounds, 0f, 90f);
                            path.AddLine(points[3], points[4]);
                            break;
                        }
                    case 4:
                        {
                            points[0] = new PointF(bounds.X, bounds.Y);
                            points[1] = new PointF(bounds.Right - radius, bounds.Y);
                            points[2] = new PointF(bounds.Right, radius + bounds.Y);
                            points[3] = new PointF(bounds.Right, bounds.Bottom);
                            points[4] = new PointF(bounds.X, bounds.Bottom);
                            arcBounds.X = bounds.Right - diameter;
                            path.AddArc(arcBounds, 270f, 90f);
                            path.AddLine(points[3], points[4]);
                            path.AddLine(points[4], points[0]);
                            break;
                        }
                }
            }
            else
            {
                // Reached only when extra is present and both sizes are exactly zero, for example
                // an empty adjust list or values of 0.
                path.AddRectangle(bounds);
            }
            // Closes each open outline from the switch cases by joining its last point to its
            // first; the rectangle from AddRectangle is already a closed figure.
            path.CloseFigure();
            return path;
        }
    }
}
