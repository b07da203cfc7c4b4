/*
 * Builds a closed 18-point polygon: a horizontal arrow with a head at each end, crossed at its
 * centre by a vertical band that spans the full height of rect. Unlike the other shapes here,
 * coordinates start at rect.X and rect.Y. Up to four adjustment values from Format.extra, each
 * divided by 100000, set the sizes, and any missing ones take defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Graphics2;

namespace Shapes.Cross2
{
    internal class CrossArrowPath : ShapeRendering5.ShapeRenderer
    {
        internal CrossArrowPath(RenderContext ctx, float X, float Y, Diagramming.DiagramShape shape)
            : base(ctx, X, Y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            PointF[] points = new PointF[18];
            // Thickness, head reach and head length all scale with the shorter side, while the
            // band width num4 scales with rect.Width alone.
            float num5 = Math.Min(rect.Width, rect.Height);
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
            {
                // num is the shaft thickness, num2 how far each head reaches above and below the
                // centre line, num3 the length of each head and num4 the band width. Only the
                // first value has to be present; the rest default to 25000, 25000 and 48123.
                num = num5 * (Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f);
                num2 = num5 * (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 25000f) / 100000f;
                num3 = num5 * (Format.extra.Adjustments.Count > 2 ? Convert.ToSingle(Format.extra.Adjustments[2]) : 25000f) / 100000f;
                num4 = rect.Width * (Format.extra.Adjustments.Count > 3 ? Convert.ToSingle(Format.extra.Adjustments[3]) : 48123f) / 100000f;
            }
            else
            {
                // Defaults for a 200x100 rect at the origin: the shorter side of 100 gives num,
                // num2 and num3 of 25 and num4 of about 96.25. The band then runs from about x
                // 51.88 to 148.12 and the shaft from y 37.5 to 62.5. The heads span y 25 to 75,
                // over x 0 to 25 and 175 to 200.
                num = num5 * 0.25f;
                num2 = num5 * 25000f / 100000f;
                num3 = num5 * 25000f / 100000f;
                num4 = rect.Width * 48123f / 100000f;
            }
            // Points run around the outline starting at the left tip: left head, upper shaft, band
            // top, right head, lower shaft, band bottom. AddPolygon closes the figure back to
            // points[0].
            points[0] = new PointF(rect.X, rect.Y + rect.Height / 2f);
            points[1] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num2);
            points[2] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num / 2f);
            points[3] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height / 2f - num / 2f);
            points[4] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y);
            points[5] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y);
            points[6] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height / 2f - num / 2f);
            points[7] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num / 2f);
            points[8] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num2);
            points[9] = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2f);
            points[10] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f + num2);
            points[11] = new PointF(rect.X + rect.Width - num3, rect.Y + rect.Height / 2f - num / 2f + num);
            points[12] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height / 2f - num / 2f + num);
            points[13] = new PointF(rect.X + (rect.Width - num4) / 2f + num4, rect.Y + rect.Height);
            points[14] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height);
            points[15] = new PointF(rect.X + (rect.Width - num4) / 2f, rect.Y + rect.Height / 2f - num / 2f + num);
            points[16] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f - num / 2f + num);
            points[17] = new PointF(rect.X + num3, rect.Y + rect.Height / 2f + num2);
            graphicsPath.AddPolygon(points);
            return graphicsPath;
        }
    }
}
