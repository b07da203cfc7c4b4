/*
 * Builds an outline whose top and bottom edges are matching S-shaped waves, joined by straight
 * sides. Each wave is two arcs in half-width boxes a fifth of the height tall, so it swings 10% of
 * the height about the lines at 10% and 90%, where the sides begin and end. Format.ZOrder sets the
 * swing direction; values other than 1 to 4 give an empty path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Can
{
    internal class CanShape : ShapeRendering5.ShapeRenderer
    {
        internal CanShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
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
                case 3:
                    // Screen y grows downward, so sweeping -180 from 180 dips the left half and
                    // the next +180 arc lifts the right half.
                    graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
                    graphicsPath.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
                    graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                    graphicsPath.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                    graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                    // Ends back at the first arc's start point, x and y plus 10% of the height.
                    graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                    break;
                case 2:
                case 4:
                    graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
                    graphicsPath.AddArc(x + bounds.Width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
                    graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                    graphicsPath.AddArc(x + bounds.Width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                    graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                    graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                    break;
            }

            return graphicsPath;
        }
    }
}
