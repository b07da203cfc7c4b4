/*
 * Builds the outline of a sixteen-pointed star fitted to a rectangle and returns it from
 * CreatePath. The outer vertices lie on the ellipse inscribed in the rectangle. The inner vertices
 * lie on a similar ellipse, scaled by 2 * innerRadius / height, where innerRadius comes from
 * kcd[0] or 38542 per 100000 of the height. The method keeps no state between calls.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Star16
{
    internal class Star16Shape : ShapeRendering5.ShapeRenderer
    {
        internal Star16Shape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //绘制路径16角星
        internal override GraphicsPath CreatePath(RectangleF rec)
        {
            // Despite the names, these start as the rectangle's top-left corner and its full width
            // and height.
            float centerx = default(float);
            float centery = default(float);
            float halfwidth = default(float);
            float halfheight = default(float);
            centerx = rec.X;
            centery = rec.Y;
            halfwidth = rec.Width;
            halfheight = rec.Height;
            float innerRadius = 0f;
            // Every branch gives rec.Height * (kcd[0] or 38542) / 100000: the height is the
            // minimum when the width is larger, and otherwise the maximum. Height 100 gives
            // 38.542.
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
            // popper cancels out, leaving width = 2 * innerRadius, which is 77.084 for height 100.
            // For a rectangle 200 wide, p is 154.168.
            float popper = rec.Height / 2f - innerRadius;
            float width = halfheight - 2f * popper;
            float p = width * halfwidth / halfheight;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];
            // Pass i goes from the outer vertex at 22.5i degrees, through the inner vertex at
            // 11.25 + 22.5i, to the next outer vertex. -sin makes the angles turn counterclockwise
            // on screen, and 16 passes end back at the starting direction.
            for (int i = 0; i < 16; i++)
            {
                // The (int) cast truncates each coordinate toward zero before it becomes a float.
                points[0] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(i * 22.5)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(i * 22.5)) * (double)halfheight / 2.0));
                points[2] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 22.5)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 22.5)) * (double)halfheight / 2.0));
                points[1] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(11.25 + i * 22.5)) * (double)p / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(11.25 + i * 22.5)) * (double)width / 2.0));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            return path;
        }
    }
}
