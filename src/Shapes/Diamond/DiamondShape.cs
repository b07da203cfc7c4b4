/*
 * Builds a diamond through the midpoints of the box's four sides, with a horizontal line across
 * its middle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Diamond
{
    internal class DiamondShape : ShapeRendering5.ShapeRenderer
    {
        internal DiamondShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float x;
            float y;
            float width;
            float height;
            PointF[] points;
            x = bounds.X;
            y = bounds.Y;
            width = bounds.Width;
            height = bounds.Height;
            points = new PointF[4]
            {
                new PointF(x + width / 2f, y),
                new PointF(x + width, y + height / 2f),
                new PointF(x + width / 2f, y + height),
                new PointF(x, y + height / 2f)
            };
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // AddPolygon closes the diamond, so the following line starts its own open figure,
            // running from the left tip to the right tip and enclosing no area.
            graphicsPath.AddPolygon(points);
            graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
            return graphicsPath;
        }
    }
}
