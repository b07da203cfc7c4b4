/*
 * Builds a closed 11-point polygon: a full-height block joined by a narrower shaft to a triangular
 * head. Sizes come from Format.Bounds() rather than from rect, with the origin at TextInsetTop,
 * TextInsetRight. Format.ZOrder 1 or 2 puts the head on the left, and 3 or 4 puts it on the right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Graphics2;

namespace Shapes.Notched
{
    internal class NotchedArrowPath : ShapeRendering5.ShapeRenderer
    {
        internal NotchedArrowPath(RenderContext ctx, float X, float Y, Diagramming.DiagramShape shape)
            : base(ctx, X, Y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float x = TextInsetTop;
            float y = TextInsetRight;
            // Width and height both come from Format.Bounds(); the rect argument is not read
            // anywhere in this method.
            RectangleF r = Format.Bounds();
            float width = r.Width;
            RectangleF r2 = Format.Bounds();
            float height = r2.Height;
            float num3 = 0f;
            float num4 = 0f;
            float num5 = 0f;
            float num6 = 0f;
            float num7 = 0f;
            float num8 = 0f;
            float num9 = 0f;
            float num10 = 0f;
            // Adjustment values are divided by 100000. num3 is the shaft thickness, num4 how far
            // the head reaches above and below the centre, and num5 the head length, all scaled by
            // the shorter side. num6, the block length, scales with the width and defaults to
            // 0.64616 of it.
            float num11 = Math.Min(width, height);
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
            {
                num3 = num11 * (Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f);
                num4 = Format.extra.Adjustments.Count > 1 ? num11 * Convert.ToSingle(Format.extra.Adjustments[1]) / 100000f : num11 * 0.25f;
                num5 = Format.extra.Adjustments.Count > 2 ? num11 * Convert.ToSingle(Format.extra.Adjustments[2]) / 100000f : num11 * 0.25f;
                num6 = Format.extra.Adjustments.Count > 3 ? width * Convert.ToSingle(Format.extra.Adjustments[3]) / 100000f : width * 0.64616f;
            }
            else
            {
                num3 = num11 * 0.25f;
                num4 = num11 * 0.25f;
                num5 = num11 * 0.25f;
                num6 = width * 0.64616f;
            }
            // Derived edges: num8 is where the head starts on a right-pointing arrow, num9 is the
            // head's top y and num10 is the shaft's top y. With defaults for 200x100, num9 is 25,
            // num10 is 37.5, num8 is 175 and the block is about 129.23 long.
            num7 = num6;
            num8 = width - num5;
            num9 = height / 2f - num4;
            num10 = height / 2f - num3 / 2f;
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF[] points = new PointF[11];
            switch (Format.ZOrder)
            {
                case 1:
                case 2:
                    // Left-pointing arrow: the block occupies the last num7 of the width, and the
                    // shaft runs left to x + num5, where the head begins; the tip is at the left
                    // middle.
                    points = new PointF[11]
                    {
                        new PointF(x + width - num7, y),
                        new PointF(x + width, y),
                        new PointF(x + width, y + height),
                        new PointF(x + width - num7, y + height),
                        new PointF(x + width - num7, y + height - num10),
                        new PointF(x + num5, y + height - num10),
                        new PointF(x + num5, y + height - num9),
                        new PointF(x, y + height / 2f),
                        new PointF(x + num5, y + num9),
                        new PointF(x + num5, y + num10),
                        new PointF(x + width - num7, y + num10)
                    };
                    break;
                case 3:
                case 4:
                    // Right-pointing arrow: the block runs from x to x + num7, the shaft to num8
                    // and the head to the tip at the right-edge middle. With defaults for 200x100,
                    // the shaft spans about 129.23 to 175 at y 37.5 to 62.5.
                    points = new PointF[11]
                    {
                        new PointF(x, y),
                        new PointF(x + num7, y),
                        new PointF(x + num7, y + num10),
                        new PointF(x + num8, y + num10),
                        new PointF(x + num8, y + num9),
                        new PointF(x + width, y + height / 2f),
                        new PointF(x + num8, y + height - num9),
                        new PointF(x + num8, y + height - num10),
                        new PointF(x + num7, y + height - num10),
                        new PointF(x + num7, y + height),
                        new PointF(x, y + height)
                    };
                    break;
            }
            graphicsPath.AddPolygon(points);
            return graphicsPath;
        }
    }
}
