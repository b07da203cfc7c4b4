/*
 * Builds a document-like outline in r from straight top and bottom edges and two half-ellipses,
 * each 0.3 of the width wide, one bulging out and one curving in. ihl.index 1 or 2 puts the bulge
 * on the left and the hollow on the right, 3 or 4 mirror that, and any other value leaves the path
 * empty.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace Diagram.Document
{
    class DocumentShape : bjf.ShapeBase
    {
        internal DocumentShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float x = r.X;
            float y = r.Y;
            float width = r.Width;
            float height = r.Height;
            GraphicsPath gp = new GraphicsPath();
            switch (ihl.index)
            {
                case 1:
                case 2:
                    {
                        // This is the left half of an ellipse, running from the bottom round to
                        // the top and bulging out to x; its ends meet the top and bottom at 0.15
                        // of the width.
                        gp.AddArc(x, y, 0.3F * width, height, 90, 180);
                        gp.AddLine(x + 0.15F * width, y, x + 0.85F * width, y);
                        // This ellipse is centred on the right edge and swept counterclockwise
                        // from the top, which gives its left half. The right side therefore curves
                        // inward to 0.85 of the width.
                        gp.AddArc(x + 0.85F * width, y, 0.3F * width, height, 270, -180);
                        gp.AddLine(x + 0.85F * width, y + height, x + 0.15F * width, y + height);
                        break;
                    }
                case 3:
                case 4:
                    {
                        gp.AddLine(x, y, x + 0.15F * width, y);
                        gp.AddArc(x + r.Width * 0.7f, y, 0.3F * width, height, 270, 180);
                        gp.AddLine(x+0.85f*width, y+height, x, y+height);
                        gp.AddArc(x - 0.15f*width, y, 0.3F * width, height, 90, -180);
                        break;
                    }
            }
            return gp;
        }
    }
}
