/*
 * Builds a five-sided outline in r: a rectangle whose top or bottom side is replaced by a point at
 * its centre. ihl.index 1 or 4 points down, and 2 or 3 points up.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.Pentagon
{
    class PentagonShape : bjf.ShapeBase
    {
        internal PentagonShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float x = r.X;
            float y = r.Y;
            float width = r.Width;
            float height = r.Height;
            PointF[] pp = new PointF[5];
            // Any other index leaves all five points at the PointF default of (0, 0).
            switch (ihl.index)
            {
                case 1:
                case 4:
                { 
                    // For r = (0, 0, 100, 50) the points are (0,0), (100,0), (100,40), (50,50) and
                    // (0,40); the sides stop at 0.8 of the height.
                    pp[0] = new PointF(x, y);
                    pp[1] = new PointF(x + width, y);
                    pp[2] = new PointF(x + width, y + 0.8F * height);
                    pp[3] = new PointF(x + 0.5F * width, y + height);
                    pp[4] = new PointF(x, y + 0.8F * height);
                    break;
                }
                case 2:
                case 3:
                {
                    // This is the mirror image: the shoulders sit at 0.2 of the height and the
                    // apex at the top centre.
                    pp[0] = new PointF(x, y + r.Height * (float)0.2);
                    pp[1] = new PointF(x + width * (float)0.5, y);
                    pp[2] = new PointF(x + width, y + (float)0.2 * height);
                    pp[3] = new PointF(x + width, y + height);
                    pp[4] = new PointF(x, y + height);
                    break;
                }
            }

            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(pp);
            return gp;
        }
    }
}
