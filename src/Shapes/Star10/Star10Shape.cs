/*
 * Builds a ten-pointed star outline inside a rectangle as the GraphicsPath returned by CreatePath.
 * The outer vertices lie on an ellipse that is widened by 1/cos 18° and shifted left, so they
 * still span exactly the rectangle's width. The inner vertices lie on a smaller ellipse whose
 * vertical radius is kcd[0], or 42533 by default, per 100000 of the height.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Star10
{
    internal class Star10Shape : ShapeRendering5.ShapeRenderer
    {
        internal Star10Shape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //绘制路径10角星
        internal override GraphicsPath CreatePath(RectangleF rec)
        {
            // Despite the names, centerx and centery start as the rectangle's top-left corner, and
            // halfwidth and halfheight as its full width and height.
            float centerx = default(float);
            float centery = default(float);
            float halfwidth = default(float);
            float halfheight = default(float);
            centerx = rec.X;
            centery = rec.Y;
            halfwidth = rec.Width;
            halfheight = rec.Height;
            float innerRadius = 0f;
            // Every branch gives rec.Height * (kcd[0] or 42533) / 100000. When the width exceeds
            // the height, the minimum is the height; otherwise the maximum is the height. Height
            // 100 gives 42.533.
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
                    innerRadius = minSide * 42533f / 100000f;
                }
                else
                {
                    float maxSide = Math.Max(halfwidth, halfheight);
                    innerRadius = maxSide * 42533f / 100000f;
                }
            }
            else if (halfwidth > halfheight)
            {
                double minSide = Math.Min(halfwidth, halfheight);
                innerRadius = (float)minSide * 42533f / 100000f;
            }
            else
            {
                double maxSide = Math.Max(halfwidth, halfheight);
                innerRadius = (float)maxSide * 42533f / 100000f;
            }
            // The outermost points, at 18° and 162°, reach only cos 18° of the radius, so dividing
            // by cos 18° makes them touch both sides. A width of 100 becomes about 105.15.
            halfwidth = (float)((double)halfwidth / Math.Cos(AngleMath.AngleConverter.DegreesToRadians(18.0)));
            // popper and width reduce to width = 2 * innerRadius, which is 85.066 for height 100.
            // p is the matching horizontal diameter, scaled by the widened halfwidth.
            float popper = rec.Height / 2f - innerRadius;
            float width = halfheight - 2f * popper;
            float p = width * halfwidth / halfheight;
            // The shift equals (halfwidth - rec.Width) / 2, about 2.57 for width 100, so the
            // outermost points land on rec.X and rec.X + rec.Width.
            centerx = (float)((double)centerx - ((double)halfwidth * (1.0 - Math.Cos(AngleMath.AngleConverter.DegreesToRadians(18.0))) / 2.0));
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];
            // Each pass adds an outer vertex at 18 + 36i degrees, an inner one at 36 + 36i, and
            // the next outer one. Negating sin makes the angles run counterclockwise on screen, so
            // 90° is the top point.
            for (int i = 0; i < 10; i++)
            {
                // The (int) cast truncates every coordinate toward zero, so 37.9 becomes 37 and
                // -2.5 becomes -2.
                points[0] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(18 + i * 36)) * (double)halfwidth / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(18 + i * 36)) * (double)halfheight / 2.0));
                points[2] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(18 + (i + 1) * 36)) * (double)halfwidth / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(18 + (i + 1) * 36)) * (double)halfheight / 2.0));
                points[1] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(36 + i * 36)) * (double)p / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(36 + i * 36)) * (double)width / 2.0));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            return path;
        }
    }
}
