/*
 * Builds a diamond whose four corners are the midpoints of r's edges, plus a horizontal line
 * across its middle. For r = (0, 0, 100, 60) the corners are (50,0), (100,30), (50,60) and (0,30).
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace Diagram.Diamond
{
    class DiamondShape : bjf.ShapeBase
    {
        internal DiamondShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float x = r.X;
            float y = r.Y;
            float width = r.Width;
            float height = r.Height;

            PointF[] pp2 = new PointF[4];
            pp2[0] = new PointF(x + width/2, y);
            pp2[1] = new PointF(x + width, y + height/2);
            pp2[2] = new PointF(x + width/2, y + height);
            pp2[3] = new PointF(x, y + height/2);

            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddPolygon(pp2);
            // AddPolygon closes its own figure, so this line starts a separate open figure from
            // (x, mid-height) to (x + width, mid-height).
            gp2.AddLine(x, y + height/2, x + width, y + height/2);
            return gp2;
        }
    }
}
