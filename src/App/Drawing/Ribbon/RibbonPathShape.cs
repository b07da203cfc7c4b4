/*
 * Builds a capsule outline for a ribbon shape: a half-ellipse at each end, each 30% of the width
 * wide, joined by straight top and bottom edges.
 */
using bjf;
using Diagram;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace App.Drawing.Ribbon
{
    class RibbonPathShape : ShapeBase
    {
        internal RibbonPathShape(Graphics2.RenderContext context, float x_pos, float y_pos, Shape uiTupePara2) : base(context, x_pos, y_pos, uiTupePara2)
        {
        }

        internal override GraphicsPath BuildPath(RectangleF bounds)
        {
            float x;
            float y;
            float width;
            float height;
            GraphicsPath graphicsPath;
            x = bounds.X;
            y = bounds.Y;
            width = bounds.Width;
            height = bounds.Height;
            graphicsPath = new GraphicsPath();
            // Example with bounds (0, 0, 100, 40): the right arc's ellipse spans x 70 to 100 and
            // sweeps from its top at x 85 round to its bottom, where the bottom line then starts
            // at x 85 and runs to x 15.
            graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
            graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
            graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
            graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
            return graphicsPath;
        }
    }
}
