/*
 * Builds a band with straight top and bottom edges and half-ellipse ends 15% of the width deep.
 * One end bulges out to the box edge, and the other curves inward to 15% in from its side. ZOrder
 * 1 or 2 bulges the left end and notches the right, 3 or 4 does the reverse, and other values give
 * an empty path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Scroll
{
    internal class ScrollShape : ShapeRendering5.ShapeRenderer
    {
        internal ScrollShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float x = bounds.X;
            float y = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            switch (Format.ZOrder)
            {
                case 1:
                case 2:
                    graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
                    graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
                    // This ellipse box overhangs the right edge, and only its left half is traced,
                    // from (x + width, y) in to x + 0.85·width at mid-height.
                    graphicsPath.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
                    graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
                    break;
                case 3:
                case 4:
                    graphicsPath.AddLine(x, y, x + 0.15f * width, y);
                    graphicsPath.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
                    graphicsPath.AddLine(x + 0.85f * width, y + height, x, y + height);
                    graphicsPath.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
                    break;
            }

            return graphicsPath;
        }
    }
}
