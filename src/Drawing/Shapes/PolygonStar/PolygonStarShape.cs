/*
 * Builds a five-pointed star fitted to the bounds, with its inner points set by an adjust value:
 * the first kcd entry of Format.extra, or else 20040, over 100000. Format.ZOrder chooses whether
 * the single point faces up or down. Height and Width are stretched so the outer vertices reach
 * the box edges, and X is shifted to keep the star centred.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AngleMath;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.PolygonStar
{
    class PolygonStarShape : ShapeRenderer
    {
        internal PolygonStarShape(RenderContext context, float x, float y, DiagramShape shape)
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
            if ((Format.extra != null) && (Format.extra.kcd.Count > 0))
            {
                // Both branches resolve to Height, so with Height 100 and the default the inset is
                // 20.04.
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
                inset = (side * 20040f) / 100000f;
            }
            else
            {
                float side = Math.Max(Width, Height);
                inset = (side * 20040f) / 100000f;
            }
            // Stretching by 2/(1+sin 54°) puts the vertex at 90 degrees on Y and those at 234 and
            // 306 degrees on Y plus the original height; a height of 100 becomes about 110.56.
            // Width grows by 1/cos 18° so the vertices at 18 and 162 degrees reach the sides.
            Height = (float)((2.0 * Height) / (1.0 + Math.Sin(AngleConverter.DegreesToRadians(54.0))));
            Width = (float)(Width / Math.Cos(AngleConverter.DegreesToRadians(18.0)));
            // gap adds a fixed 6 to half the original height minus the inset, which pulls the
            // inner points nearer the centre than the adjust value alone would. Height 100 and the
            // default inset give a gap of 35.96 and an innerHeight of about 110.56 - 71.92 =
            // 38.64.
            float gap = ((bounds.Height / 2f) - inset) + 6f;
            float innerHeight = Height - (2f * gap);
            float innerWidth = (innerHeight * Width) / Height;
            // X moves left by half the extra width so the centre stays at the original X +
            // Width/2.
            X = (float)(X - Width * (1.0 - Math.Cos(AngleConverter.DegreesToRadians(18.0))) / 2.0);
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = new PointF[3];
            // Only ZOrder values 1 to 4 add lines; any other value returns an empty path.
            switch (Format.ZOrder)
            {
                // This case is mirrored vertically: the single point faces down, at Y plus the
                // box height.
                case 2:
                case 3:
                    for (int j = 0; j < 5; j++)
                    {
                        // Subtracting the upright offset from Y + bounds.Height flips the star.
                        // The vertex at 90 degrees goes to the bottom edge, and those at 234 and
                        // 306 degrees go to Y.
                        pts[0] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(18 + j * 72)) * Width / 2.0), (int)(Y + bounds.Height - (Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(18 + j * 72)) * Height / 2.0)));
                        pts[1] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(54 + j * 72)) * innerWidth / 2.0), (int)(Y + bounds.Height - (Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(54 + j * 72)) * innerHeight / 2.0)));
                        pts[2] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(18 + (j + 1) * 72)) * Width / 2.0), (int)(Y + bounds.Height - (Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(18 + (j + 1) * 72)) * Height / 2.0)));
                        path.AddLine(pts[0], pts[1]);
                        path.AddLine(pts[1], pts[2]);
                    }
                    break;

                case 1:
                case 4:
                    // This is the upright star. Outer vertices sit at 18 plus 72 per pass, with
                    // the one at 90 degrees on the top edge, and inner points sit halfway between
                    // them at 54 plus 72 per pass. Coordinates are truncated to int.
                    for (int i = 0; i < 5; i++)
                    {
                        pts[0] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(18 + i * 72)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(18 + i * 72)) * Height / 2.0));
                        pts[1] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(54 + i * 72)) * innerWidth / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(54 + i * 72)) * innerHeight / 2.0));
                        pts[2] = new PointF((int)(X + Width / 2f + Math.Cos(AngleConverter.DegreesToRadians(18 + (i + 1) * 72)) * Width / 2.0), (int)(Y + Height / 2f - Math.Sin(AngleConverter.DegreesToRadians(18 + (i + 1) * 72)) * Height / 2.0));
                        path.AddLine(pts[0], pts[1]);
                        path.AddLine(pts[1], pts[2]);
                    }
                    break;
            }
            return path;
        }
    }
}
