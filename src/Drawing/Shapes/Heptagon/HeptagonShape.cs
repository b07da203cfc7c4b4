/*
 * Builds a seven-pointed star whose outer vertices lie on an ellipse stretched so the shape fills
 * the bounds. Its inner points lie on a smaller ellipse set by an adjust value: the first kcd
 * entry of Format.extra, or else 35591, over 100000. Both size branches select Height, so the
 * inset is Height times that value over 100000.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AngleMath;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.Heptagon
{
    class HeptagonShape : ShapeRenderer
    {
        internal HeptagonShape(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float X = bounds.X;
            float Y = bounds.Y;
            float Width = bounds.Width;
            float Height = bounds.Height;
            float inset = 0f;
            if (Format.extra != null)
            {
                if (Format.extra.kcd.Count > 0)
                {
                    if (Width > Height)
                    {
                        float side = Math.Min(Width, Height);
                        inset = (side * Convert.ToSingle(Format.extra.kcd[0])) / 100000f;
                    }
                    else
                    {
                        float side = Math.Max(Width, Height);
                        inset = (side * Convert.ToSingle(Format.extra.kcd[0])) / 100000f;
                    }
                }
                else if (Width > Height)
                {
                    float side = Math.Min(Width, Height);
                    inset = (side * 35591f) / 100000f;
                }
                else
                {
                    float side = Math.Max(Width, Height);
                    inset = (side * 35591f) / 100000f;
                }
            }
            else if (Width > Height)
            {
                float side = Math.Min(Width, Height);
                inset = (side * 35591f) / 100000f;
            }
            else
            {
                float side = Math.Max(Width, Height);
                inset = (side * 35591f) / 100000f;
            }
            // Height is stretched by 2/(1+sin 64.29°) and Width by 1/cos 12.86°. This puts the top
            // vertex on Y and the lowest and widest vertices near the box edges; a 100 by 100 box
            // becomes about 105.2 by 102.6.
            Height = (float)((2.0 * Height) / (1.0 + Math.Sin(AngleConverter.DegreesToRadians(64.28571428571429))));
            Width = (float)(Width / Math.Cos(AngleConverter.DegreesToRadians(12.857142857142858)));
            // gap uses the original bounds height, while innerHeight subtracts it from the
            // stretched height. With height 100 and the default, the inset is 35.591, gap is
            // 14.409 and innerHeight is about 105.2 - 28.8 = 76.4.
            float gap = (bounds.Height / 2f) - inset;
            float innerHeight = Height - (2f * gap);
            float innerWidth = (innerHeight * Width) / Height;
            // Moving X left by half of the added width keeps the centre at the original X +
            // Width/2; the shift is about 1.29 for a 100-wide box.
            X = (float)(X - Width * (1.0 - Math.Cos(AngleConverter.DegreesToRadians(12.857142857142858))) / 2.0);
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[3];
            for (int i = 0; i < 7; i++)
            {
                // i * 360 / 7 is integer arithmetic, so the outer angles are -12, 39, 90, 142,
                // 193, 245, 296 and 348 degrees rather than exact sevenths. Each coordinate is
                // also truncated to int before becoming a PointF.
                pts[0] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(-12 + i * 360 / 7)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(-12 + i * 360 / 7)) * Height / 2.0));
                pts[1] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(12 + i * 360 / 7)) * innerWidth / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(12 + i * 360 / 7)) * innerHeight / 2.0));
                pts[2] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(-12 + (i + 1) * 360 / 7)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(-12 + (i + 1) * 360 / 7)) * Height / 2.0));
                path.AddLine(pts[0], pts[1]);
                path.AddLine(pts[1], pts[2]);
            }
            return path;
        }
    }
}
