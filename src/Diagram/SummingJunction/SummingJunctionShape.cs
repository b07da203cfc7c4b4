/*
 * Draws a summing-junction symbol: an ellipse at (ihn, iho) sized to the bounds, filled through
 * the line style and outlined with two diagonal strokes that cross at its centre. Smoothing is
 * anti-aliased while drawing and the prior mode is restored last. The label uses the base class
 * layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.SummingJunction
{
    class SummingJunctionShape : bjf.ShapeBase
    {
        internal SummingJunctionShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override void Draw()
        {
            SmoothingMode imo = ihh.imethod_54();
            ihh.imethod_55(SmoothingMode.AntiAlias);
            float x = ihn;
            float y = iho;
            float width = ihl.GetBounds().Width;
            float height = ihl.GetBounds().Height;
            RectangleF r = new RectangleF(x, y, width, height);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ihl.GetOutlineStyle());

            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(r);
            // The ellipse path exists only to build the brush; the fill call takes r.
            Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ihl.GetLineStyle(), gp);
            if (!ihl.GetLineStyle().IsNone())
                ihh.iau(brush, r);
            // The first stroke joins the points for angle arguments 45 and 225, and the second
            // those for 135 and 315. Each pair is 180 apart in its arguments, so the two strokes
            // are the diagonals of an X.
            if (!ihl.GetOutlineStyle().IsNone())
            {
                // Each end is the centre plus half-width times cos and minus half-height times
                // sin. Such a point lies on the ellipse for any value DegreesToRadians returns. The minus is
                // there because screen y grows downward.
                ihh.imethod_10(pen, x, y, width, height); ihh.imethod_16(pen, (x + width / 2 + (float)((width / 2)* Math.Cos(cco.AngleMath2.DegreesToRadians(45)))), (y + height / 2 - (float)((height/2)* Math.Sin(cco.AngleMath2.DegreesToRadians(45)))), (x + width / 2 + (float)((width /2)* Math.Cos(cco.AngleMath2.DegreesToRadians(225)))), (y + height / 2 - (float)((height/2) * Math.Sin(cco.AngleMath2.DegreesToRadians(225))))); ihh.imethod_16(pen, (x + width / 2 + (float)((width / 2) * Math.Cos(cco.AngleMath2.DegreesToRadians(135)))), (y + height / 2 - (float)((height / 2) * Math.Sin(cco.AngleMath2.DegreesToRadians(135)))), (x + width / 2 + (float)((width / 2) * Math.Cos(cco.AngleMath2.DegreesToRadians(315)))), (y + height / 2 - (float)((height / 2) * Math.Sin(cco.AngleMath2.DegreesToRadians(315)))));
            }
            base.DrawLabel();
            ihh.imethod_55(imo);
        }
    }
}
