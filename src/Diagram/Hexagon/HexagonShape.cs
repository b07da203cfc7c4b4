/*
 * Builds a flat-topped hexagon and keeps its label within the flat part. BuildPath stores the
 * corner inset in a field that DrawLabel reads, so the label inset matches the last path built;
 * until BuildPath runs, the inset is zero.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace Diagram.Hexagon
{
    class HexagonShape : bjf.ShapeBase
    {
        /// <summary>
        /// The inset is 0.24 of the shorter side of the rectangle given to BuildPath; 100 by 50
        /// gives 12.
        /// </summary>
        float cornerInset;
        internal HexagonShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            GraphicsPath gp = new GraphicsPath();
            cornerInset = (float)Math.Min(r.Width, r.Height) * (float)0.24;
            // A zero or negative inset, which happens when the width or height is not positive,
            // falls back to the plain rectangle.
            if (cornerInset <= 0)
            {
                gp.AddRectangle(r);
                gp.CloseFigure();
                return gp;
            }
            // Only r's size is used here; the corners are placed from ihn and iho. For 100 by 50
            // with inset 12 they are, relative to (ihn, iho), (12,0), (88,0), (100,25), (88,50),
            // (12,50) and (0,25).
            PointF[] pp = new PointF[6];
            pp[0] = new PointF(cornerInset+ihn, iho);
            pp[1] = new PointF(r.Width-cornerInset + ihn, iho);
            pp[2] = new PointF(r.Width+ ihn, r.Height / 2 + iho);
            pp[3] = new PointF(r.Width -cornerInset  + ihn, r.Height + iho);
            pp[4] = new PointF(cornerInset + ihn, r.Height + iho);
            pp[5] = new PointF(ihn, r.Height / 2+ iho);
            gp.AddLine(pp[0], pp[1]); gp.AddLine(pp[1], pp[2]); gp.AddLine(pp[2], pp[3]); gp.AddLine(pp[3], pp[4]); gp.AddLine(pp[4], pp[5]); gp.AddLine(pp[5], pp[0]);
            gp.CloseFigure();
            return gp;
        }
        internal override void DrawLabel()
        {
            ihh.Reset();
            RectangleF r = ihl.GetBounds();
            if (!ihl.GetOutlineStyle().IsNone())
                r.Inflate(-(ihl.GetOutlineStyle().GetWidth() / (float)2), -(ihl.GetOutlineStyle().GetWidth() / (float)2));
            // Moving the left edge in by cornerInset and trimming twice that from the width keeps
            // the box over the flat top and bottom. A width of 100 with inset 12 leaves 76 before
            // padding.
            r.X +=  ihl.GetTooltip().GetX() + cornerInset;
            r.Y += ihl.GetTooltip().GetY();
            
            r.Width -= cornerInset * 2;

            float space = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ihl.GetFont());
            if (ihl.GetStartArrow() == Shapes8.TextAlignment.Left || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
                r.X += space;
            else if (ihl.GetStartArrow() == Shapes8.TextAlignment.Right || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
                r.Width -= space;

            // A box shorter than the font is grown to the font height around its centre, as in the
            // other shapes' labels.
            if (r.Height < ihl.GetFont().Height)
            {
                float torealhm = ((ihl.GetFont().Height - r.Height) / 2);
                r = new RectangleF(r.X, r.Y - torealhm, r.Width, ihl.GetFont().Height);
            }
            Diagram.Rendering2.ShapeRenderer.DrawLabel(ihh, ihl, r, ihl.GetText(), ihl.GetFillStyle(), ihl.GetFont(), ihl.GetColor(), ihl.GetStartArrow(), ihl.GetEndArrow());
        }
    }
}
