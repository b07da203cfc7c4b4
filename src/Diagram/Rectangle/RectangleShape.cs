/*
 * Supplies a plain rectangle: BuildPath returns a path holding just r, with no index cases or
 * extra lines.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.Rectangle
{
    class RectangleShape : bjf.ShapeBase
    {
        internal RectangleShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(r);
            return gp;
        }
    }
}
