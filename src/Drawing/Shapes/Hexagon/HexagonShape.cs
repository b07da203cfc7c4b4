/*
 * Builds a six-pointed star. Its outer vertices lie on an ellipse widened so they touch the sides
 * of the bounds, and its inner points lie on a smaller ellipse set by an adjust value: the first
 * kcd entry of Format.extra, or else 28868, over 100000. Both size branches select Height, so the
 * inset is Height times that value over 100000.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AngleMath;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.Hexagon
{
    class HexagonShape : ShapeRenderer
    {
        internal HexagonShape(RenderContext context, float x, float y, DiagramShape shape)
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
                    inset = (side * 28868f) / 100000f;
                }
                else
                {
                    float side = Math.Max(Width, Height);
                    inset = (side * 28868f) / 100000f;
                }
            }
            else if (Width > Height)
            {
                float side = Math.Min(Width, Height);
                inset = (side * 28868f) / 100000f;
            }
            else
            {
                float side = Math.Max(Width, Height);
                inset = (side * 28868f) / 100000f;
            }
            // Widening by 1/cos 30° puts the vertices at -30 and 30 degrees exactly on the box
            // sides. The vertices at 90 and 270 degrees sit on Y and Y + Height. A 100-wide box
            // becomes about 115.47 wide.
            Width = (float)(Width / Math.Cos(AngleConverter.DegreesToRadians(30.0)));
            // Height is unchanged, so innerHeight equals twice the inset. For a 100 by 100 box and
            // the default, the inner ellipse is 57.736 high and about 66.67 wide after the
            // Width/Height scaling.
            float gap = (Height / 2f) - inset;
            float innerHeight = Height - (2f * gap);
            float innerWidth = (innerHeight * Width) / Height;
            // Shifting X left by half the extra width, about 7.74 for a 100-wide box, keeps the
            // centre at the original X + Width/2.
            X = (float)(X - Width * (1.0 - Math.Cos(AngleConverter.DegreesToRadians(30.0))) / 2.0);
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[3];
            for (int i = 0; i < 6; i++)
            {
                // Each pass adds an outer vertex, an inner point and the next outer vertex, at
                // -30, 0 and 30 degrees plus 60 per pass. Coordinates are truncated to int before
                // use.
                pts[0] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(-30 + i * 60)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(-30 + i * 60)) * Height / 2.0));
                pts[1] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(i * 60)) * innerWidth / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(i * 60)) * innerHeight / 2.0));
                pts[2] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(-30 + (i + 1) * 60)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(-30 + (i + 1) * 60)) * Height / 2.0));
                path.AddLine(pts[0], pts[1]);
                path.AddLine(pts[1], pts[2]);
            }
            return path;
        }
    }
}
