/*
 * Draws the predefined-process symbol: a rectangle with two vertical bars one eighth of the width
 * in from each side, with the label kept between the bars. Draw places the figure at (ihn, iho)
 * with the bounds' size and switches to anti-aliasing. It then fills, strokes and draws the label
 * before restoring the saved smoothing mode.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.PredefinedProcess
{ 
    class PredefinedProcessShape : bjf.ShapeBase
    {
        internal PredefinedProcessShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override void Draw()
        {
            float x = ihn;
            float y = iho;
            float width = ihl.GetBounds().Width;
            float height = ihl.GetBounds().Height;
            RectangleF r = new RectangleF(x, y, width, height);

            SmoothingMode imo = ihh.imethod_54();
            ihh.imethod_55(SmoothingMode.AntiAlias);
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(r);
            // The brush is built from the rectangle path while the fill call receives r. Fill and
            // outline are each skipped when their style IsNone.
            Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ihl.GetLineStyle(), gp);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ihl.GetOutlineStyle());
            if (!ihl.GetLineStyle().IsNone())
                ihh.iba(brush, r);
            if (!ihl.GetOutlineStyle().IsNone())
            {
                ihh.DrawRectangle(pen, x, y, width, height);
                // The bars sit at one eighth and seven eighths of the width; a width of 80 puts
                // them at x + 10 and x + 70.
                ihh.imethod_16(pen, x + width / 8, y, x + width / 8, y + height);
                ihh.imethod_16(pen, x + 7 * width / 8, y, x + 7 * width / 8, y + height);
            }
            DrawLabel();
            ihh.imethod_55(imo);
        }
        internal override void DrawLabel()
        {
            ihh.Reset();
            // The box is three quarters of the bounds width and is shifted right by GetWidth() / 8
            // further down. For a width of 80 it is 60 wide and starts 10 in, the gap between the
            // bars, before the outline and padding adjustments.
            RectangleF r = new RectangleF(ihl.GetBounds().X, ihl.GetBounds().Y,
                ihl.GetBounds().Width * 3 / 4, ihl.GetBounds().Height);
            if (!ihl.GetOutlineStyle().IsNone())
                r.Inflate(-(ihl.GetOutlineStyle().GetWidth() / (float)2), -(ihl.GetOutlineStyle().GetWidth() / (float)2));
            float space = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ihl.GetFont());
            if (ihl.GetStartArrow() == Shapes8.TextAlignment.Left || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
                r.X += space;
            else if (ihl.GetStartArrow() == Shapes8.TextAlignment.Right || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
                r.Width -= space;
            r.X += ihl.GetTooltip().GetX() + ihl.GetWidth() / (float)8;
            r.Y += ihl.GetTooltip().GetY();
            if (r.Height < ihl.GetFont().Height)
            {
                float torealhm = (ihl.GetFont().Height - r.Height) / 2;
                r = new RectangleF(r.X, r.Y - torealhm, r.Width, ihl.GetFont().Height);
            }
            Diagram.Rendering2.ShapeRenderer.DrawLabel(ihh, ihl, r, ihl.GetText(), ihl.GetFillStyle(), ihl.GetFont(), ihl.GetColor(), ihl.GetStartArrow(), ihl.GetEndArrow());
        }
    }
}
