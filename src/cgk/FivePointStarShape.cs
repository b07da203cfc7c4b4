using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace cgk
{
    /// <summary>
    /// Five-pointed star with one point up, stretched so its points touch the edges of the
    /// bounds; the inner points follow the proportion the star of the other drawing family
    /// (Drawing.Shapes.PolygonStar.PolygonStarShape) uses by default, 20040/100000.
    /// </summary>
    internal class FivePointStarShape : bjf.ShapeBase
    {
        internal FivePointStarShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float boxHeight = r.Height;
            float inset = (r.Width > r.Height ? Math.Min(r.Width, r.Height) : Math.Max(r.Width, r.Height)) * 20040f / 100000f;
            // The lowest points sit sin 54 below the centre and the side points cos 18 out, so
            // the circle is scaled for the star to fill the bounds.
            float height = (float)(2.0 * boxHeight / (1.0 + Math.Sin(cco.AngleMath2.DegreesToRadians(54.0))));
            float width = (float)(r.Width / Math.Cos(cco.AngleMath2.DegreesToRadians(18.0)));
            float gap = boxHeight / 2f - inset + 6f;
            float innerHeight = height - 2f * gap;
            float innerWidth = height == 0f ? 0f : innerHeight * width / height;
            float x = (float)(this.Left - width * (1.0 - Math.Cos(cco.AngleMath2.DegreesToRadians(18.0))) / 2.0);
            float y = this.Top;
            GraphicsPath path = new GraphicsPath();
            for (int i = 0; i < 5; i++)
            {
                PointF outer = new PointF((float)(x + width / 2f + Math.Cos(cco.AngleMath2.DegreesToRadians(18 + i * 72)) * width / 2.0), (float)(y + height / 2f - Math.Sin(cco.AngleMath2.DegreesToRadians(18 + i * 72)) * height / 2.0));
                PointF inner = new PointF((float)(x + width / 2f + Math.Cos(cco.AngleMath2.DegreesToRadians(54 + i * 72)) * innerWidth / 2.0), (float)(y + height / 2f - Math.Sin(cco.AngleMath2.DegreesToRadians(54 + i * 72)) * innerHeight / 2.0));
                PointF next = new PointF((float)(x + width / 2f + Math.Cos(cco.AngleMath2.DegreesToRadians(18 + (i + 1) * 72)) * width / 2.0), (float)(y + height / 2f - Math.Sin(cco.AngleMath2.DegreesToRadians(18 + (i + 1) * 72)) * height / 2.0));
                path.AddLine(outer, inner);
                path.AddLine(inner, next);
            }
            path.CloseFigure();
            return path;
        }
    }
}
