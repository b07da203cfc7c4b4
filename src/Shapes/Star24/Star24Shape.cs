/*
 * Returns from CreatePath a twenty-four-pointed star outline fitted to a rectangle. Outer vertices
 * sit every 15° on the inscribed ellipse, starting at its rightmost point, and inner vertices sit
 * midway on a similar ellipse. That ellipse is scaled by 2 * innerRadius / height, with
 * innerRadius taken from kcd[0] or 38542 per 100000 of the height.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Star24
{
    internal class Star24Shape : ShapeRendering5.ShapeRenderer
    {
        internal Star24Shape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //绘制路径24角星
        internal override GraphicsPath CreatePath(RectangleF rec)
        {
            // The names are misleading: these begin as the rectangle's top-left corner and its
            // full width and height.
            float centerx = default(float);
            float centery = default(float);
            float halfwidth = default(float);
            float halfheight = default(float);
            centerx = rec.X;
            centery = rec.Y;
            halfwidth = rec.Width;
            halfheight = rec.Height;
            float innerRadius = 0f;
            // The chosen minimum or maximum is always rec.Height, so innerRadius = rec.Height *
            // (kcd[0] or 38542) / 100000. Height 200 gives 77.084.
            if (Format.extra != null)
            {
                if (Format.extra.kcd.Count > 0)
                {
                    if (halfwidth > halfheight)
                    {
                        float minSide = Math.Min(halfwidth, halfheight);
                        innerRadius = minSide * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    }
                    else
                    {
                        float maxSide = Math.Max(halfwidth, halfheight);
                        innerRadius = maxSide * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    }
                }
                else if (halfwidth > halfheight)
                {
                    float minSide = Math.Min(halfwidth, halfheight);
                    innerRadius = minSide * 38542f / 100000f;
                }
                else
                {
                    float maxSide = Math.Max(halfwidth, halfheight);
                    innerRadius = maxSide * 38542f / 100000f;
                }
            }
            else if (halfwidth > halfheight)
            {
                double minSide = Math.Min(halfwidth, halfheight);
                innerRadius = (float)minSide * 38542f / 100000f;
            }
            else
            {
                double maxSide = Math.Max(halfwidth, halfheight);
                innerRadius = (float)maxSide * 38542f / 100000f;
            }
            // This works out to width = 2 * innerRadius, which is 154.168 for height 200, and p is
            // that value times rec.Width / rec.Height.
            float popper = rec.Height / 2f - innerRadius;
            float width = halfheight - 2f * popper;
            float p = width * halfwidth / halfheight;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];
            // Each pass links the outer vertex at 15i degrees, the inner vertex at 7.5 + 15i, and
            // the outer vertex at 15(i + 1). The lines stay in one open figure, so the segments
            // join, and the last pass ends in the direction of the first point.
            for (int i = 0; i < 24; i++)
            {
                // The (int) casts drop the fractional part of each coordinate, toward zero.
                points[0] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(i * 15)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(i * 15)) * (double)halfheight / 2.0));
                points[2] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 15)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 15)) * (double)halfheight / 2.0));
                points[1] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(7.5 + i * 15)) * (double)p / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(7.5 + i * 15)) * (double)width / 2.0));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            return path;
        }
    }
}
