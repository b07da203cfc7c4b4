/*
 * Builds a pill shape: a straight top and bottom joined by two half-ellipse ends, each 15% of the
 * width deep.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Wave
{
    internal class WaveShape : ShapeRendering5.ShapeRenderer
    {
        internal WaveShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float x;
            float y;
            float width;
            GraphicsPath graphicsPath;
            x = bounds.X;
            y = bounds.Y;
            width = bounds.Width;
            float height = bounds.Height;
            graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // Traced clockwise from the top of the right end; the final top line stops at this
            // arc's start, so the outline meets itself without an explicit close.
            graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
            graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
            graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
            graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
            return graphicsPath;
        }
    }
}
