/*
 * Supplies a path that is just the bounding rectangle, at the position and size of bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Rectangle
{
    internal class RectangleShape : ShapeRendering5.ShapeRenderer
    {
        internal RectangleShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        /// <summary>
        /// Each call returns a new path, and the result does not depend on Format.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(bounds);
            return graphicsPath;
        }
    }
}
