/*
 * Builds a rectangle outline with a single rounded corner. CreatePath takes the radius from the
 * first adjust value in Format.extra, scaled by the shorter side of the bounds, or falls back to
 * 16% of that side. Format.ZOrder then chooses the corner: 1 top-right, 2 bottom-right, 3
 * bottom-left, 4 top-left. A radius of zero or less yields the plain rectangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;

namespace RoundedShapes.Secondary
{
    internal class SimpleCornerShapeBuilder : ShapeRendering5.ShapeRenderer
    {
        internal SimpleCornerShapeBuilder(Graphics2.RenderContext context, float firstValue, float secondValue, DiagramShape shape) : base(context, firstValue, secondValue, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float radius;
            float diameter;
            GraphicsPath path;
            RectangleF arcBounds;
            PointF[] points;
            radius = 0f;
            diameter = 0f;
            path = new GraphicsPath();
            // A null extra and an empty adjust list both fall back to 16% of the shorter side, so
            // 100×60 bounds give 60 × 0.16 = 9.6.
            if (Format.extra != null)
            {
                if (Format.extra.AdjustValues.Count > 0)
                {
                    // Only the first adjust value is read, in units of 1/100000: a value of 50000
                    // on 100×60 bounds gives radius 30, half the height.
                    radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.AdjustValues[0]) / 100000f;
                }
                else
                {
                    radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
                }
            }
            else
            {
                radius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            }
            // A zero or negative radius returns early as a closed rectangle instead of building a
            // zero-sized or negative-sized arc box.
            if (radius <= 0f)
            {
                path.AddRectangle(bounds);
                path.CloseFigure();
                return path;
            }
            diameter = radius * 2f;
            arcBounds = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
            points = new PointF[5];
            // Values outside 1–4 add no figure, and the numbering differs from CornerShapeBuilder,
            // where 1 rounds the top-left corner.
            switch (Format.ZOrder)
            {
                case 3:
                    {
                        points[0] = new PointF(bounds.X, bounds.Y);
                        points[1] = new PointF(bounds.Right, bounds.Y);
                        points[2] = new PointF(bounds.Right, bounds.Bottom);
                        points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                        points[4] = new PointF(bounds.X, bounds.Bottom - radius);
                        path.AddLine(points[0], points[1]);
                        path.AddLine(points[1], points[2]);
                        arcBounds.X = bounds.Right - diameter;
                        arcBounds.Y = bounds.Bottom - diameter;
                        // The box ends at the bottom-left, because X is set to Left after the
                        // bottom-right placement. The 90°–180° sweep rounds that corner, is joined
                        // from the bottom-right point and is closed back to the top-left.
                        arcBounds.X = bounds.Left;
                        path.AddArc(arcBounds, 90f, 90f);
                        break;
                    }
                case 4:
                    {
                        points[0] = new PointF(radius + bounds.X, bounds.Y);
                        points[1] = new PointF(bounds.Right, bounds.Y);
                        points[2] = new PointF(bounds.Right, bounds.Bottom);
                        points[3] = new PointF(bounds.X, bounds.Bottom);
                        points[4] = new PointF(bounds.X, radius + bounds.Y);
                        // The 180°–270° sweep in the untouched top-left box runs from (X,
                        // Y+radius) to (X+radius, Y). Lines then run down the right edge and
                        // across the bottom, and CloseFigure draws the left edge.
                        path.AddArc(arcBounds, 180f, 90f);
                        path.AddLine(points[1], points[2]);
                        path.AddLine(points[2], points[3]);
                        break;
                    }
                case 1:
                    {
                        points[0] = new PointF(bounds.X, bounds.Y);
                        points[1] = new PointF(bounds.Right - radius, bounds.Y);
                        points[2] = new PointF(bounds.Right, radius + bounds.Y);
                        points[3] = new PointF(bounds.Right, bounds.Bottom);
                        points[4] = new PointF(bounds.X, bounds.Bottom);
                        arcBounds.X = bounds.Right - diameter;
                        // After the top-right arc, the path joins (Right, Y+radius) to the
                        // bottom-right, crosses the bottom and climbs to the top-left; CloseFigure
                        // adds the top edge back to the arc start.
                        path.AddArc(arcBounds, 270f, 90f);
                        path.AddLine(points[3], points[4]);
                        path.AddLine(points[4], points[0]);
                        break;
                    }
                case 2:
                    {
                        points[0] = new PointF(bounds.X, bounds.Y);
                        points[1] = new PointF(bounds.Right, bounds.Y);
                        points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
                        points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                        points[4] = new PointF(bounds.X, bounds.Bottom);
                        path.AddLine(points[0], points[1]);
                        arcBounds.X = bounds.Right - diameter;
                        arcBounds.Y = bounds.Bottom - diameter;
                        // The arc ends at (Right−radius, Bottom), and the path joins from there to
                        // the bottom-left before the left edge runs back up.
                        path.AddArc(arcBounds, 0f, 90f);
                        path.AddLine(points[4], points[0]);
                        break;
                    }
            }
            path.CloseFigure();
            return path;
        }
    }
}
