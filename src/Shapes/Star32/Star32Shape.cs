/*
 * Produces from CreatePath a thirty-two-pointed star path fitted to a rectangle. Outer vertices
 * lie every 11.25° on the inscribed ellipse. Inner vertices lie midway on a similar ellipse scaled
 * by 2 * innerRadius / height, where innerRadius is kcd[0], or 38542 by default, per 100000 of the
 * height.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Star32
{
    internal class Star32Shape : ShapeRendering5.ShapeRenderer
    {
        internal Star32Shape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //绘制路径,用于32角星
        internal override GraphicsPath CreatePath(RectangleF rec)
        {
            // These begin as the rectangle's top-left corner and its full width and height, not a
            // centre and half sizes.
            float centerx = default(float);
            float centery = default(float);
            float halfwidth = default(float);
            float halfheight = default(float);
            centerx = rec.X;
            centery = rec.Y;
            halfwidth = rec.Width;
            halfheight = rec.Height;
            float innerRadius = 0f;
            // Whichever branch runs, the side picked is the height, so innerRadius = rec.Height *
            // (kcd[0] or 38542) / 100000. Height 50 gives 19.271.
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
            // The two steps collapse to width = 2 * innerRadius (38.542 for height 50), and p
            // rescales that by rec.Width / rec.Height.
            float popper = rec.Height / 2f - innerRadius;
            float width = halfheight - 2f * popper;
            float p = width * halfwidth / halfheight;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];
            // Pass i draws from the outer vertex at 11.25i degrees to the inner one at 5.625 +
            // 11.25i and on to the next outer vertex. Negated sine runs the angles
            // counterclockwise on screen, and 32 passes complete the turn.
            for (int i = 0; i < 32; i++)
            {
                // Truncating through (int) snaps every vertex to whole units toward zero.
                points[0] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(i * 11.25)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(i * 11.25)) * (double)halfheight / 2.0));
                points[2] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 11.25)) * (double)halfwidth / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 11.25)) * (double)halfheight / 2.0));
                points[1] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(5.625 + i * 11.25)) * (double)p / 2.0),
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(5.625 + i * 11.25)) * (double)width / 2.0));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            return path;
        }
    }
}
