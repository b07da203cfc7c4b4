/*
 * Builds a four-pointed star with its tips at the midpoints of the four sides of the bounds,
 * joined through four inner points on a smaller ellipse. The inner ellipse's size comes from an
 * adjust value: the first kcd entry of Format.extra, or 13542 when there is none, read as a
 * fraction of 100000.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AngleMath;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.Cross
{
    class CrossShape : ShapeRenderer
    {
        internal CrossShape(RenderContext context, float x, float y, DiagramShape shape)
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
                    // Both branches pick Height: Min when Width is larger, Max when it is not. The
                    // inset is therefore Height times the adjust value over 100000; with Height
                    // 100 and the default 13542 it is 13.542.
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
                    inset = (side * 13542f) / 100000f;
                }
                else
                {
                    float side = Math.Max(Width, Height);
                    inset = (side * 13542f) / 100000f;
                }
            }
            else if (Width > Height)
            {
                float side = Math.Min(Width, Height);
                inset = (side * 13542f) / 100000f;
            }
            else
            {
                float side = Math.Max(Width, Height);
                inset = (side * 13542f) / 100000f;
            }
            // Since gap is half the height minus the inset, innerHeight works out to twice the
            // inset (27.084 in the example). innerWidth scales it by Width/Height so the inner
            // ellipse keeps the box's proportions; a 200-wide box gives 54.168.
            float gap = (Height / 2f) - inset;
            float innerHeight = Height - (2f * gap);
            float innerWidth = (innerHeight * Width) / Height;
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[3];
            // Each pass adds a tip, an inner point and the next tip, at 0, 45 and 90 degrees plus
            // 90 per pass. The sine is subtracted because Y grows downward, so 90 degrees is the
            // top midpoint. Consecutive AddLine calls join into one figure.
            for (int i = 0; i < 4; i++)
            {
                pts[0] = new PointF((float)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(i * 90)) * Width / 2.0), (float)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(i * 90)) * Height / 2.0));
                pts[1] = new PointF((float)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(45 + i * 90)) * innerWidth / 2.0), (float)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(45 + i * 90)) * innerHeight / 2.0));
                pts[2] = new PointF((float)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians((i + 1) * 90)) * Width / 2.0), (float)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians((i + 1) * 90)) * Height / 2.0));
                path.AddLine(pts[0], pts[1]);
                path.AddLine(pts[1], pts[2]);
            }
            return path;
        }
    }
}
