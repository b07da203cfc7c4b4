using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace oy
{
    /// <summary>
    /// Four-pointed star: outer points on the middle of each edge, inner points on the
    /// diagonals at 13542/100000 of the height from the centre, the proportion the star of the
    /// other drawing family (Drawing.Shapes.Cross.CrossShape) uses by default.
    /// </summary>
    internal class FourPointStarShape : bjf.ShapeBase
    {
        internal FourPointStarShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float width = r.Width;
            float height = r.Height;
            float inset = Math.Min(width, height) * 13542f / 100000f;
            if (width <= height)
                inset = Math.Max(width, height) * 13542f / 100000f;
            float innerHeight = 2f * inset;
            float innerWidth = height == 0f ? 0f : innerHeight * width / height;
            float centreX = this.Left + width / 2f;
            float centreY = this.Top + height / 2f;
            GraphicsPath path = new GraphicsPath();
            for (int i = 0; i < 4; i++)
            {
                PointF outer = new PointF((float)(centreX + Math.Cos(cco.AngleMath2.DegreesToRadians(i * 90)) * width / 2.0), (float)(centreY - Math.Sin(cco.AngleMath2.DegreesToRadians(i * 90)) * height / 2.0));
                PointF inner = new PointF((float)(centreX + Math.Cos(cco.AngleMath2.DegreesToRadians(45 + i * 90)) * innerWidth / 2.0), (float)(centreY - Math.Sin(cco.AngleMath2.DegreesToRadians(45 + i * 90)) * innerHeight / 2.0));
                PointF next = new PointF((float)(centreX + Math.Cos(cco.AngleMath2.DegreesToRadians((i + 1) * 90)) * width / 2.0), (float)(centreY - Math.Sin(cco.AngleMath2.DegreesToRadians((i + 1) * 90)) * height / 2.0));
                path.AddLine(outer, inner);
                path.AddLine(inner, next);
            }
            path.CloseFigure();
            return path;
        }
    }
}
