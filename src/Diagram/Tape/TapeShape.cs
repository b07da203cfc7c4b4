/*
 * Builds a punched-tape outline in r with straight sides and wavy top and bottom edges. Each wave
 * is made of two half-ellipses, half the width wide and 0.2 of the height tall. ihl.index 1 or 3
 * and 2 or 4 give the two opposite wave phases, and any other value leaves the path empty.
 * DrawLabel lowers the text to clear the top wave.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.Tape
{
    class TapeShape : bjf.ShapeBase
    {
        internal TapeShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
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
                // Along the top, the left half dips to 0.2 of the height and the right half rises
                // to the top edge. The bottom edge repeats the same wave, so the two edges run
                // parallel.
                case 1:
                case 3:
                    {
                        // A negative sweep from 180 passes through 90, giving the lower half of
                        // the ellipse; a positive sweep passes through 270, giving the upper half.
                        gp.AddArc(x, y, 0.5F * width, 0.2F * height, 180, -180);
                        gp.AddArc(x+width * 0.5f, y, 0.5F * width, 0.2F * height, 180, 180);
                        // The sides meet the wave ends at 0.1 and 0.9 of the height, the vertical
                        // centres of the wave ellipses.
                        gp.AddLine(x+width, y+ 0.1F * height, x + width, y+ 0.9F * height);
                        gp.AddArc(x+width * 0.5f, y + 0.8F * height, 0.5F * width, 0.2F * height, 0, -180);
                        gp.AddArc(x, y + 0.8F * height, 0.5F * width, 0.2F * height, 0, 180);
                        gp.AddLine(x, y + 0.9F * height, x, y + 0.1F * height);
                        break;
                    }
                case 2:
                case 4:
                    {
                        // This is the opposite phase: the left half rises and the right half dips,
                        // on both the top and the bottom.
                        gp.AddArc(x, y, 0.5F * width, 0.2F * height, 180, 180);
                        gp.AddArc(x + r.Width * 0.5f, y, 0.5F * width, 0.2F * height, 180, -180);
                        gp.AddLine(x + width, y + 0.1F * height, x + width, y + 0.9F * height);
                        gp.AddArc(x + r.Width * 0.5f, y + 0.8F * height, 0.5F * width, 0.2F * height, 0, 180);
                        gp.AddArc(x, y + 0.8F * height, 0.5F * width, 0.2F * height, 0, -180);
                        gp.AddLine(x, y + 0.9F * height, x, y + 0.1F * height);
                        break;
                    }
            }
            return gp;
        }
        internal override void DrawLabel()
        {
            ihh.Reset();
            RectangleF r = ihl.GetBounds();
            if (!ihl.GetOutlineStyle().IsNone())
                r.Inflate(-(ihl.GetOutlineStyle().GetWidth() / (float)2), -(ihl.GetOutlineStyle().GetWidth() / (float)2));
            float space = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ihl.GetFont());
            if (ihl.GetStartArrow() == Shapes8.TextAlignment.Left || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
                r.X += space;
            else if (ihl.GetStartArrow() == Shapes8.TextAlignment.Right || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
                r.Width -= space;
            r.X += ihl.GetTooltip().GetX();
            // The text starts 0.2 of the height lower so it sits below the top wave; a height of
            // 50 moves it down 10. The box height is kept.
            r.Y += ihl.GetTooltip().GetY() + 0.2f * ihl.GetHeight();
            if (r.Height < ihl.GetFont().Height)
            {
                float torealhm = (ihl.GetFont().Height - r.Height) / 2;
                r = new RectangleF(r.X, r.Y - torealhm, r.Width, ihl.GetFont().Height);
            }
            Diagram.Rendering2.ShapeRenderer.DrawLabel(ihh, ihl, r, ihl.GetText(), ihl.GetFillStyle(), ihl.GetFont(), ihl.GetColor(), ihl.GetStartArrow(), ihl.GetEndArrow());
        }
    }
}
