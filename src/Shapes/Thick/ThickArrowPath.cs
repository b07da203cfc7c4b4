/*
 * Builds the outline of a double-headed horizontal arrow as a GraphicsPath. Up to two adjustment
 * values from Format.extra set the shaft thickness num and the x position num2 where the right
 * head begins. The left head mirrors it, so its base sits at rect.Width - num2. Two degenerate
 * inputs get special outlines, and otherwise a closed ten-point outline is traced, offset by
 * TextInsetTop on x and TextInsetRight on y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Graphics2;

namespace Shapes.Thick
{
    /// <summary>
    /// Adds no state of its own; the constructor hands all its arguments to the base renderer.
    /// </summary>
    internal class ThickArrowPath : ShapeRendering5.ShapeRenderer
    {
        internal ThickArrowPath(RenderContext ctx, float X, float Y, Diagramming.DiagramShape shape)
            : base(ctx, X, Y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // The starting values of 1 are overwritten in both branches below before any point is
            // built.
            float num = 1f;
            float num2 = 1f;
            PointF[] points = new PointF[10];
            GraphicsPath graphicsPath = new GraphicsPath();
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
            {
                // Thickness as a share of height, with the value divided by 100000: adjustment 0
                // of 30000 on a rect 100 high gives 30.
                num = rect.Height * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
                // With the ratio clamped to at least 1, each head is rect.Width - num2 long: that
                // is rect.Height * adj1 / 100000 on a wide rect and rect.Width * adj1 / 100000
                // otherwise. With 200x100, adj0 of 30000 and adj1 of 25000, num2 = 200 * (1 -
                // 25000 / 200000) = 175. That makes the heads 25 long and the shaft run from x 25
                // to 175 at y 35 to 65. A missing second value falls back to 50000.
                float num3 = (!(rect.Width > rect.Height)) ? 1f : (rect.Width / rect.Height);
                num2 = rect.Width * (1f - (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 50000f) / (100000f * num3));
            }
            else
            {
                // The ratio is clamped to at least 1 as above. For 200x100 the ratio is 2, num2 is
                // 150, each head is 50 long, and the shaft runs from x 50 to 150 at y 25 to 75.
                // For 50x100 the ratio is 1 and num2 is 25, so each head is 25 long.
                num = rect.Height * 0.5f;
                float num4 = (!(rect.Width > rect.Height)) ? 1f : (rect.Width / rect.Height);
                num2 = rect.Width * (1f - 50000f / (100000f * num4));
            }
            // A zero or negative thickness with adjustment 1 of 0 makes num2 equal the width and
            // leaves no head length. Only a centre line to the right edge and that edge itself are
            // drawn, and with no CloseFigure call the figure stays open. Consecutive AddLine calls
            // join into one figure, so the path also steps from the right middle up to the
            // top-right corner and back.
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
            // A zero thickness with num2 at or below zero, as when adjustment 1 is at least 100000
            // times the ratio, yields a single right-pointing triangle over the whole rect rather
            // than two heads.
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
            // All four listed Format.ZOrder cases assign identical points, so the arrow has the
            // same form for each of them.
            switch (Format.ZOrder)
            {
                case 1:
                    // Outline order: left tip, top of the left head, then the shaft's top edge
                    // from points[2] to points[3] and the top of the right head. It continues to
                    // the right tip and returns along the bottom, with points[7] to points[8] as
                    // the shaft's bottom edge.
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[5] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[6] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[7] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[8] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[9] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
                case 2:
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[5] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[6] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[7] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[8] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[9] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
                case 3:
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[5] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[6] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[7] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[8] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[9] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
                case 4:
                    points[0] = new PointF(TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[1] = new PointF(rect.Width - num2 + TextInsetTop, TextInsetRight);
                    points[2] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[3] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + TextInsetRight);
                    points[4] = new PointF(num2 + TextInsetTop, TextInsetRight);
                    points[5] = new PointF(rect.Width + TextInsetTop, rect.Height / 2f + TextInsetRight);
                    points[6] = new PointF(num2 + TextInsetTop, rect.Height + TextInsetRight);
                    points[7] = new PointF(num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[8] = new PointF(rect.Width - num2 + TextInsetTop, (rect.Height - num) / 2f + num + TextInsetRight);
                    points[9] = new PointF(rect.Width - num2 + TextInsetTop, rect.Height + TextInsetRight);
                    break;
            }
            // The ten lines trace the outline in order, and the last one returns to points[0];
            // CloseFigure then marks the figure closed.
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.AddLine(points[3], points[4]);
            graphicsPath.AddLine(points[4], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[7]);
            graphicsPath.AddLine(points[7], points[8]);
            graphicsPath.AddLine(points[8], points[9]);
            graphicsPath.AddLine(points[9], points[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
