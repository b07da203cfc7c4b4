/*
 * Builds the outline of two horizontal bars crossed by a slanted stroke, all inside the given
 * bounds. Bar thickness, stroke angle and the gap between the bars come from the shape's adjust
 * values or from defaults. The bars span 13.5% to 86.5% of the width and are centred vertically,
 * and the stroke is as thick as a bar and runs the full height. Each vertical rise is divided by
 * the tangent of the angle to get a horizontal run, and 20 points trace the combined outline.
 * There is one point layout for angles below 90 degrees and another for 90 and above; a bar height
 * of zero or less returns an empty path.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Shapes.Notch
{
    /// <summary>
    /// 带斜切缺口的形状路径类
    /// </summary>
    internal class NotchedOutline : ShapeRendering5.ShapeRenderer
    {
        internal NotchedOutline(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// 初始化矩形路径信息
        /// </summary>
        /// <param name="bounds">矩形框信息</param>
        /// <returns>GraphicsPath</returns>
        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath path = new GraphicsPath();
            float barHeight = 0f;
            float angleDegrees = 0f;
            float gap = 0f;
            // kcd entry 0 is the bar height, entry 1 is the angle and entry 2 is the gap; entries a
            // shorter list lacks take the defaults below. Dividing entry 1 by 60000 gives
            // degrees, e.g. 5400000 gives 90.
            if (Format.extra != null && Format.extra.kcd.Count > 0)
            {
                // barHeight and gap are fractions of Format.Height() in units of 1/100000; for
                // example, 23520 on a height of 100 gives 23.52.
                barHeight = (Format.Height() * Convert.ToSingle(Format.extra.kcd[0])) / 100000f;
                angleDegrees = Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) / 60000f : 110f;
                gap = (Format.Height() * (Format.extra.kcd.Count > 2 ? Convert.ToSingle(Format.extra.kcd[2]) : 11759f)) / 100000f;
            }
            else
            {
                barHeight = (Format.Height() * 23520f) / 100000f;
                angleDegrees = 110f;
                gap = (Format.Height() * 11759f) / 100000f;
            }
            float angle = 0f;
            // Angles of 90 or more are folded to 180 minus the angle, so the radian value is
            // always the acute angle to the horizontal; the default 110 becomes 70 degrees.
            // angleDegrees itself still picks the point layout below.
            if (angleDegrees < 90f)
            {
                angle = (float)AngleMath.AngleConverter.DegreesToRadians((double)angleDegrees);
            }
            else
            {
                angle = (float)AngleMath.AngleConverter.DegreesToRadians((double)(180f - angleDegrees));
            }
            float leftX = 0.135f * bounds.Width;
            float rightX = bounds.Width - leftX;
            // Centres the two bars and the gap vertically. With a height of 100, bar 23.52 and gap
            // 11.759, topY is (100 - 47.04 - 11.759) / 2 = 20.6, so the bars cover 20.6 to 44.12
            // and 55.88 to 79.4, and bottomY is 79.4.
            float topY = ((bounds.Height - (barHeight * 2f)) - gap) / 2f;
            float bottomY = bounds.Height - topY;
            float slantDy = 0f;
            float slantDx = 0f;
            float slantLength = barHeight;
            // slantDy and slantDx split the stroke thickness barHeight along the acute angle, and
            // they place the two corners at each end of the stroke. At 70 degrees they are 23.52 *
            // cos = 8.04 and 23.52 * sin = 22.10.
            slantDy = (float)(slantLength * Math.Cos((double)angle));
            slantDx = (float)(slantLength * Math.Sin((double)angle));
            float topShift = 0f;
            float topRise = 0f;
            // topRise is the height from the stroke's end corner to the top bar, and dividing it
            // by the tangent turns it into a horizontal run: (20.6 - 8.04) / tan 70 = 12.56 /
            // 2.747 = 4.57.
            topRise = topY - slantDy;
            topShift = (float)(topRise / Math.Tan((double)angle));
            float fullRise = 0f;
            float fullShift = 0f;
            // fullShift is the horizontal run over the height from topY to the bottom, 79.4 /
            // 2.747 = 28.9 in the example.
            fullRise = bounds.Height - topY;
            fullShift = (float)(fullRise / Math.Tan((double)angle));
            // Centres the stroke's total horizontal extent; for a width of 100 in the example this
            // is (100 - 22.10 - 28.9) / 2 = 24.5.
            float margin = (bounds.Width - slantDx - fullShift) / 2f;
            float rightX1 = 0f;
            float rightX2 = 0f;
            float rightX3 = 0f;
            float rightX4 = 0f;
            float rightX5 = 0f;
            float leftX1 = 0f;
            float leftX2 = 0f;
            float leftX3 = 0f;
            float leftX4 = 0f;
            // Each of rightX* and leftX* is margin or width minus margin, shifted by a rise
            // divided by the tangent. This places where the stroke edges cross the bar edges at
            // topY, topY + barHeight, topY + barHeight + gap and topY + 2 * barHeight + gap.
            if (angleDegrees < 90f)
            {
                // Below 90 degrees the stroke runs from the upper left to the lower right, so the
                // right-side x values grow from rightX1 to rightX5 as the rise shrinks.
                rightX1 = (bounds.Width - margin) - ((((2f * barHeight) + gap) + topRise) / ((float)Math.Tan((double)angle)));
                rightX2 = (bounds.Width - margin) - (((topRise + barHeight) + gap) / ((float)Math.Tan((double)angle)));
                rightX3 = (bounds.Width - margin) - ((topRise + barHeight) / ((float)Math.Tan((double)angle)));
                rightX4 = (bounds.Width - margin) - (topRise / ((float)Math.Tan((double)angle)));
                rightX5 = bounds.Width - margin;
                leftX4 = ((((topRise + (2f * barHeight)) + gap) + topY) / ((float)Math.Tan((double)angle))) + margin;
                leftX1 = (((topRise + (barHeight * 2f)) + gap) / ((float)Math.Tan((double)angle))) + margin;
                leftX2 = (((topRise + barHeight) + gap) / ((float)Math.Tan((double)angle))) + margin;
                leftX3 = ((topRise + barHeight) / ((float)Math.Tan((double)angle))) + margin;
            }
            else
            {
                // At 90 degrees and above the stroke runs from the upper right to the lower left,
                // so the right-side x values step leftward as the rise grows.
                rightX1 = (bounds.Width - margin) - topShift;
                rightX2 = (bounds.Width - margin) - ((topRise + barHeight) / ((float)Math.Tan((double)angle)));
                rightX3 = (bounds.Width - margin) - (((topRise + barHeight) + gap) / ((float)Math.Tan((double)angle)));
                rightX4 = (bounds.Width - margin) - (((topRise + (barHeight * 2f)) + gap) / ((float)Math.Tan((double)angle)));
                rightX5 = (bounds.Width - margin) - ((((topRise + (barHeight * 2f)) + gap) + topY) / ((float)Math.Tan((double)angle)));
                leftX1 = (((topRise + (barHeight * 2f)) + gap) / ((float)Math.Tan((double)angle))) + margin;
                leftX2 = ((topRise + barHeight) / ((float)Math.Tan((double)angle))) + margin;
                leftX3 = (((topRise + barHeight) + gap) / ((float)Math.Tan((double)angle))) + margin;
            }
            PointF[] points = new PointF[20];
            // A bar height of zero or less skips all outline points, so an empty path is returned.
            if (!(barHeight <= 0f))
            {
                if (angleDegrees < 90f)
                {
                    // The trace starts at the top bar's left end and climbs the stroke to its top
                    // cap at points[2] and points[3]. It then returns along the right side of both
                    // bars, reaches the bottom cap at points[12] and points[13], and comes back
                    // along the left side.
                    points[0] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY);
                    points[1] = new PointF(this.TextInsetTop + margin + topShift, this.TextInsetRight + topY);
                    points[2] = new PointF(this.TextInsetTop + margin, this.TextInsetRight + slantDy);
                    points[3] = new PointF(this.TextInsetTop + margin + slantDx, this.TextInsetRight);
                    points[4] = new PointF(this.TextInsetTop + rightX1 + topShift, this.TextInsetRight + topY);
                    points[5] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY);
                    points[6] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + barHeight);
                    points[7] = new PointF(this.TextInsetTop + rightX2 + topShift, this.TextInsetRight + topY + barHeight);
                    points[8] = new PointF(this.TextInsetTop + rightX3 + topShift, this.TextInsetRight + topY + barHeight + gap);
                    points[9] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + barHeight + gap);
                    points[10] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + (2f * barHeight) + gap);
                    points[11] = new PointF(this.TextInsetTop + rightX4 + topShift, this.TextInsetRight + topY + (2f * barHeight) + gap);
                    points[12] = new PointF(this.TextInsetTop + rightX5 + topShift, this.TextInsetRight + bounds.Height - slantDy);
                    points[13] = new PointF(this.TextInsetTop + bounds.Width - margin - slantDx + topShift, this.TextInsetRight + bounds.Height);
                    points[14] = new PointF(this.TextInsetTop + leftX1, this.TextInsetRight + bottomY);
                    points[15] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + bottomY);
                    points[16] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY + barHeight + gap);
                    points[17] = new PointF(this.TextInsetTop + leftX2, this.TextInsetRight + topY + barHeight + gap);
                    points[18] = new PointF(this.TextInsetTop + leftX3, this.TextInsetRight + topY + barHeight);
                    points[19] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY + barHeight);
                }
                else
                {
                    // This is the same walk mirrored for a stroke leaning the other way: the top
                    // cap sits near margin + fullShift and the bottom cap near margin.
                    points[0] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY);
                    points[1] = new PointF(this.TextInsetTop + leftX1 - topShift, this.TextInsetRight + topY);
                    points[2] = new PointF(this.TextInsetTop + margin + fullShift, this.TextInsetRight);
                    points[3] = new PointF(this.TextInsetTop + margin + fullShift + slantDx, this.TextInsetRight + slantDy);
                    points[4] = new PointF(this.TextInsetTop + rightX1, this.TextInsetRight + topY);
                    points[5] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY);
                    points[6] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + barHeight);
                    points[7] = new PointF(this.TextInsetTop + rightX2, this.TextInsetRight + topY + barHeight);
                    points[8] = new PointF(this.TextInsetTop + rightX3, this.TextInsetRight + topY + barHeight + gap);
                    points[9] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + barHeight + gap);
                    points[10] = new PointF(this.TextInsetTop + rightX, this.TextInsetRight + topY + (2f * barHeight) + gap);
                    points[11] = new PointF(this.TextInsetTop + rightX4, this.TextInsetRight + topY + (2f * barHeight) + gap);
                    points[12] = new PointF(this.TextInsetTop + rightX5, this.TextInsetRight + bounds.Height);
                    points[13] = new PointF(this.TextInsetTop + margin - topShift, this.TextInsetRight + bounds.Height - slantDy);
                    points[14] = new PointF(this.TextInsetTop + margin, this.TextInsetRight + bottomY);
                    points[15] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + bottomY);
                    points[16] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY + barHeight + gap);
                    points[17] = new PointF(this.TextInsetTop + leftX2 - topShift, this.TextInsetRight + topY + barHeight + gap);
                    points[18] = new PointF(this.TextInsetTop + leftX3 - topShift, this.TextInsetRight + topY + barHeight);
                    points[19] = new PointF(this.TextInsetTop + leftX, this.TextInsetRight + topY + barHeight);
                }
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[4]);
                path.AddLine(points[4], points[5]);
                path.AddLine(points[5], points[6]);
                path.AddLine(points[6], points[7]);
                path.AddLine(points[7], points[8]);
                path.AddLine(points[8], points[9]);
                path.AddLine(points[9], points[10]);
                path.AddLine(points[10], points[11]);
                path.AddLine(points[11], points[12]);
                path.AddLine(points[12], points[13]);
                path.AddLine(points[13], points[14]);
                // There is no explicit segment from points[14] to points[15], because
                // GraphicsPath.AddLine joins each new line to the previous end point within the
                // open figure, so that edge is still drawn.
                path.AddLine(points[15], points[16]);
                path.AddLine(points[16], points[17]);
                path.AddLine(points[17], points[18]);
                path.AddLine(points[18], points[19]);
                path.AddLine(points[19], points[0]);
                // Marks the outline closed so the 20 points fill as one polygon.
                path.CloseFigure();
            }
            return path;
        }
    }
}
