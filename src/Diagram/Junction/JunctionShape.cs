/*
 * Draws a junction symbol: an ellipse at (ihj, ihk) with the shape's width and height, filled
 * through the line style and outlined with a plus through its centre. Smoothing is anti-aliased
 * while drawing and the saved mode is restored last. The label uses the base class layout.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.Junction
{
    class JunctionShape : bjf.ShapeBase
    {
        internal JunctionShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override void Draw()
        {
            SmoothingMode imo = ihh.imethod_54();
            ihh.imethod_55(SmoothingMode.AntiAlias);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ihl.GetOutlineStyle());
            RectangleF r = new RectangleF(ihj, ihk, ihl.GetWidth(), ihl.GetHeight());

            if (!ihl.GetLineStyle().IsNone())
            {
                GraphicsPath gp = new GraphicsPath();
                // The ellipse path is built only to make the brush; the fill call itself receives
                // the rectangle r.
                gp.AddEllipse(r);
                Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ihl.GetLineStyle(), gp);
                ihh.iau(brush, r);
            }
            if (!ihl.GetOutlineStyle().IsNone())
            {
                // These are the left, top, right and bottom points of the ellipse. Joining left to
                // right and top to bottom draws the plus through the centre.
                PointF[] p = new PointF[4];
                p[0] = new PointF(r.X, r.Y + r.Height / 2);
                p[1] = new PointF(r.X + r.Width / 2, r.Y);
                p[2] = new PointF(r.Right, r.Y + r.Height / 2);
                p[3] = new PointF(r.X + r.Width / 2, r.Bottom);
                ihh.imethod_9(pen, r);
                ihh.imethod_15(pen, p[0], p[2]);
                ihh.imethod_15(pen, p[1], p[3]);
            }
            base.DrawLabel();
            ihh.imethod_55(imo);
        }
    }
}
