/*
 * Builds the outline of a jagged, burst-like callout as a closed 24-point polygon scaled to the
 * given bounds. Stroking, filling and text are left to the base renderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace Drawing.Shapes.Callout
{
    class CalloutShape : ShapeRenderer
    {
        internal CalloutShape(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float X = bounds.X;
            float Y = bounds.Y;
            float Width = bounds.Width;
            float Height = bounds.Height;
            // Points are fractions of Width and Height added to X and Y, so a 200 by 100 box
            // doubles every horizontal offset compared with a 100 by 100 box. The 5th, 11th, 17th
            // and 23rd points lie on the top, right, bottom and left edges, so the outline touches
            // all four sides of the bounds. AddPolygon closes the figure.
            PointF[] points = new PointF[]
            {
                new PointF(X + (0.015f * Width), Y + (0.105f * Height)), new PointF(X + (0.3369f * Width), Y + (0.2916f * Height)), new PointF(X + (0.3841f * Width), Y + (0.105f * Height)), new PointF(X + (0.5f * Width), Y + (0.2682f * Height)), new PointF(X + (0.6717f * Width), Y), new PointF(X + (0.6545f * Width), Y + (0.2478f * Height)), new PointF(X + (0.8519f * Width), Y + (0.207f * Height)), new PointF(X + (0.7725f * Width), Y + (0.3382f * Height)),
                new PointF(X + (0.9742f * Width), Y + (0.3761f * Height)), new PointF(X + (0.8155f * Width), Y + (0.484f * Height)), new PointF(X + Width, Y + (0.6152f * Height)), new PointF(X + (0.779f * Width), Y + (0.6006f * Height)), new PointF(X + (0.8412f * Width), Y + (0.8367f * Height)), new PointF(X + (0.6502f * Width), Y + (0.6706f * Height)), new PointF(X + (0.6137f * Width), Y + (0.9155f * Height)), new PointF(X + (0.4871f * Width), Y + (0.691f * Height)),
                new PointF(X + (0.3927f * Width), Y + Height), new PointF(X + (0.3562f * Width), Y + (0.7201f * Height)), new PointF(X + (0.221f * Width), Y + (0.8192f * Height)), new PointF(X + (0.2618f * Width), Y + (0.6443f * Height)), new PointF(X + (0.0064f * Width), Y + (0.6764f * Height)), new PointF(X + (0.1695f * Width), Y + (0.5481f * Height)), new PointF(X, Y + (0.3994f * Height)), new PointF(X + (0.2124f * Width), Y + (0.3557f * Height))
            };
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
    }
}
