/*
 * Builds the outline of a single-headed arrow as a GraphicsPath for a shape drawn through the
 * ShapeRendering5.ShapeRenderer base. CreatePath reads up to two adjustment values from
 * Format.extra and turns them into a shaft thickness and a shaft length. It then returns one of
 * two degenerate outlines, or a seven-point arrow whose direction depends on Format.ZOrder. Every
 * point is offset by TextInsetTop on x and TextInsetRight on y, and rect supplies only the width
 * and height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Graphics2;

namespace Shapes.Callout
{
    /// <summary>
    /// Adds no state of its own; the constructor hands all its arguments to the base renderer.
    /// </summary>
    internal class CalloutArrowPath : ShapeRendering5.ShapeRenderer
    {
        internal CalloutArrowPath(RenderContext ctx, float X, float Y, Diagramming.DiagramShape shape)
            : base(ctx, X, Y, shape)
        {
        }

        /// <summary>
        /// num becomes the shaft thickness and num2 the shaft length, measured from the head base
        /// to the tail edge, so the head is rect.Width - num2 long. Adjustment values are divided
        /// by 100000, so 50000 means half.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float num = 1f;
            float num2 = 1f;
            PointF[] points = new PointF[7];
            GraphicsPath graphicsPath = new GraphicsPath();
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
            {
                // Thickness as a share of height: adjustment 0 of 50000 on a rect 100 high gives
                // 50.
                num = rect.Height * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
                // The ratio is clamped to at least 1. On a wide rect the head length rect.Width -
                // num2 therefore works out to rect.Height * adj1 / 100000, and on a tall or square
                // rect to rect.Width * adj1 / 100000. With 200x100 and adj1 of 25000, the ratio is
                // 2 and num2 = 200 * (1 - 25000 / 200000) = 175, which gives a 25-long head. A
                // missing second value falls back to 50000.
                float num3 = (rect.Width <= rect.Height) ? 1f : (rect.Width / rect.Height);
                num2 = rect.Width * (1f - (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 50000f) / (100000f * num3));
            }
            else
            {
                // These defaults equal adjustments of 50000 and 50000: for 200x100 the thickness
                // is 50, num2 is 150 and the head is 50 long.
                num = rect.Height * 0.5f;
                float num4 = rect.Width / rect.Height;
                if (rect.Width < rect.Height)
                    num4 = 1f;
                num2 = rect.Width * (1f - 50000f / (100000f * num4));
            }
            // A zero or negative thickness with adjustment 1 of 0 (num2 equal to the width) leaves
            // no body or head. Only a centre line to the right edge and that edge itself are
            // drawn, and with no CloseFigure call the figure stays open.
            if (num <= 0f && num2 == rect.Width)
            {
                points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                points[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                points[2] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                points[3] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                return graphicsPath;
            }
            // A zero thickness with num2 at or below zero, as when adjustment 1 reaches 100000
            // times the ratio, gives an all-head arrow. It is a triangle over the whole rect
            // pointing right, whatever Format.ZOrder is.
            if (num <= 0f && num2 <= 0f)
            {
                points[0] = new PointF(TextInsetTop, TextInsetRight);
                points[1] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                points[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
            // Cases 1 and 2 build the same left-pointing arrow, and cases 3 and 4 the same
            // right-pointing one. In each, the shaft is centred vertically, from (rect.Height -
            // num) / 2 to that value plus num.
            switch (Format.ZOrder)
            {
                case 1:
                    // The tip is at the left middle and the head base sits at x = rect.Width -
                    // num2, with the shaft running from there to the right edge. For 200x100 with
                    // defaults, the head base is at 50 and the shaft spans y 25 to 75.
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(rect.Width + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(rect.Width + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[5] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    points[6] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
                case 2:
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(rect.Width + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(rect.Width + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[5] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    points[6] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
                case 3:
                    // The shaft runs from the left edge to x = num2, then the head runs from num2
                    // to the tip at the right middle. For 200x100 with defaults, the shaft ends at
                    // 150.
                    points[0] = new PointF(TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[1] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[2] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[3] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[5] = new PointF(num2 + TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    points[6] = new PointF(TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    break;
                case 4:
                    points[0] = new PointF(TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[1] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[2] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[3] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[5] = new PointF(num2 + TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    points[6] = new PointF(TextInsetTop, rect.Height - (rect.Height - num) / 2f + TextInsetRight);
                    break;
            }
            // The seven lines trace the outline in order, and the last one returns to points[0];
            // CloseFigure then marks the figure closed.
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.AddLine(points[3], points[4]);
            graphicsPath.AddLine(points[4], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
