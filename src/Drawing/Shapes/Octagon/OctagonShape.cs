/*
 * Builds an eight-pointed star with outer vertices on the ellipse inscribed in the bounds and
 * inner points on a smaller ellipse. The inner ellipse is set by an adjust value: the first kcd
 * entry of Format.extra, or else 38542, over 100000. No stretching is applied, so the vertices at
 * 0, 90, 180 and 270 degrees touch the midpoints of the four sides.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AngleMath;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.Octagon
{
    class OctagonShape : ShapeRenderer
    {
        internal OctagonShape(RenderContext context, float x, float y, DiagramShape shape)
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
                    // Both branches resolve to Height (Min when Width is larger, Max otherwise),
                    // so the inset is Height times the adjust value over 100000.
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
                    inset = (side * 38542f) / 100000f;
                }
                else
                {
                    float side = Math.Max(Width, Height);
                    inset = (side * 38542f) / 100000f;
                }
            }
            else if (Width > Height)
            {
                float side = Math.Min(Width, Height);
                inset = (side * 38542f) / 100000f;
            }
            else
            {
                float side = Math.Max(Width, Height);
                inset = (side * 38542f) / 100000f;
            }
            // innerHeight reduces to twice the inset, and innerWidth keeps the box's aspect ratio.
            // Height 100, Width 200 and the default give an inner ellipse of 77.084 by 154.168.
            float gap = (Height / 2f) - inset;
            float innerHeight = Height - (2f * gap);
            float innerWidth = (innerHeight * Width) / Height;
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[3];
            // Outer vertices fall every 45 degrees from 0, and inner points fall halfway between
            // them at 22.5 plus 45 per pass. Y subtracts the sine, so angles run counter-clockwise
            // on screen. Each coordinate is truncated to int.
            for (int i = 0; i < 8; i++)
            {
                pts[0] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(i * 45)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(i * 45)) * Height / 2.0));
                pts[1] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(22.5 + i * 45)) * innerWidth / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(22.5 + i * 45)) * innerHeight / 2.0));
                pts[2] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians((i + 1) * 45)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians((i + 1) * 45)) * Height / 2.0));
                path.AddLine(pts[0], pts[1]);
                path.AddLine(pts[1], pts[2]);
            }
            return path;
        }
    }
}
