/*
 * Draws a bookmark-like figure made of three stacked sheets. The front sheet has a curved lower
 * edge, and two L-shaped strips sit behind it, each offset further up and right. Draw sets the
 * insetX and insetY fields from the bounds and switches smoothing to anti-aliasing. It then fills
 * all three paths with one brush, strokes them with one pen, lays out the label, and restores the
 * saved smoothing mode. DrawLabel reads the same inset fields, so it expects Draw to have set
 * them; before the first Draw they are zero and the label gets no inset.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Diagram.Bookmark
{ 
    class BookmarkShape : bjf.ShapeBase
    {
        /// <summary>
        /// insetX and insetY are set only by Draw, as 0.074 of the bounds width and 0.092 of the
        /// bounds height. For a 100 by 100 shape they are 7.4 and 9.2. DrawLabel reads them too.
        /// </summary>
        float insetX;
        float insetY;
        internal BookmarkShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override void Draw()
        {
            insetX = (float)0.074 * ihl.GetBounds().Width;
            insetY = (float)0.092 * ihl.GetBounds().Height;
            // The mode is saved here and restored by the last line of Draw, so the anti-aliasing
            // switched on below does not carry over to later drawing on ihh.
            SmoothingMode imo = ihh.imethod_54();
            ihh.imethod_55(SmoothingMode.AntiAlias);
            // This is the front sheet's box: it starts at ihn and two insetY below iho, and is two
            // insets smaller each way. With bounds 100 by 100 it sits at (ihn, iho + 18.4) and is
            // 85.2 by 81.6, leaving 14.8 on the right and 18.4 above for the strips.
            RectangleF r2 = new RectangleF(ihn, (iho + (float)2 * insetY), ihl.GetBounds().Width - (float)2 * insetX, ihl.GetBounds().Height - (float)2 * insetY);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ihl.GetOutlineStyle());
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(ihl.GetBounds());
            // The brush is made from the whole bounds rectangle rather than from any sheet's path,
            // so all three FillPath calls share one brush built for the same rectangle.
            Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ihl.GetLineStyle(), gp);
            // The brush from GetLineStyle drives the fill and the pen from GetOutlineStyle drives
            // the stroke. Each pass is skipped on its own when its style IsNone.
            if (!ihl.GetLineStyle().IsNone())
            {
                GraphicsPath gp3 = new GraphicsPath();
                // The right edge stops at 0.8 of the box height and the left edge at 0.93, so the
                // lower edge slopes. p4 and p3 are Bezier control points, not points on the curve;
                // p3 at 1.13 of the height pulls the curve downward. With the 81.6 box height, the
                // ends sit 65.3 and 75.9 below the box top.
                PointF[] pp = new PointF[4]; pp[0] = new PointF(r2.X, r2.Y); pp[1] = new PointF(r2.X + r2.Width, r2.Y); pp[2] = new PointF(r2.X + r2.Width, r2.Y + (float)0.8 * r2.Height); pp[3] = new PointF(r2.X, r2.Y + (float)0.93 * r2.Height); PointF p3 = new PointF(r2.X + r2.Width / 2, r2.Y + r2.Height * (float)1.13); PointF p4 = new PointF(r2.X + r2.Width / 2, r2.Y + (float)0.8 * r2.Height);
                // The path runs along the top, down the right side, along the curved bottom from
                // right to left, then up the left side.
                gp3.AddLine(pp[0], pp[1]); gp3.AddLine(pp[1], pp[2]); gp3.AddBezier(pp[2], p4, p3, pp[3]); gp3.AddLine(pp[3], pp[0]); gp3.CloseFigure();
                ihh.FillPath(brush, gp3);
                GraphicsPath gp2 = new GraphicsPath();
                // The middle strip is a band one insetY high along the top of the front box, plus
                // one insetX wide down its right side to iho + insetY + 0.66 of the height. It
                // lies just outside the front box, so the fill order does not matter.
                PointF[] pp2 = new PointF[6]; pp2[0] = new PointF(ihn + insetX, iho + (float)2 * insetY); pp2[1] = new PointF(ihn + insetX, iho + insetY); pp2[2] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY); pp2[3] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY + (float)0.66 * ihl.GetHeight()); pp2[4] = new PointF(ihn + ihl.GetWidth() - (float)2 * insetX, iho + insetY + (float)0.66 * ihl.GetHeight()); pp2[5] = new PointF(ihn + ihl.GetWidth() - (float)2 * insetX, iho + (float)2 * insetY);
                gp2.AddPolygon(pp2);
                ihh.FillPath(brush, gp2);
                GraphicsPath gp4 = new GraphicsPath();
                // The back strip is the same L shape moved one more inset right and up. Its top
                // band runs from iho to iho + insetY starting at 2 * insetX, and its right band
                // runs from width minus insetX to the full width.
                PointF[] pp4 = new PointF[6]; pp4[0] = new PointF(ihn + (float)2 * insetX, iho + insetY); pp4[1] = new PointF(ihn + (float)2 * insetX, iho); pp4[2] = new PointF(ihn + ihl.GetWidth(), iho); pp4[3] = new PointF(ihn + ihl.GetWidth(), iho + (float)0.66 * ihl.GetHeight()); pp4[4] = new PointF(ihn + ihl.GetWidth() - insetX, iho + (float)0.66 * ihl.GetHeight()); pp4[5] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY);
                gp4.AddPolygon(pp4);
                ihh.FillPath(brush, gp4);
            }
            if (!ihl.GetOutlineStyle().IsNone())
            {
                // The outline pass rebuilds the same three paths and hands each with the pen to
                // ihh.imethod_18. Because it runs after every fill, the strokes lie over the
                // fills.
                GraphicsPath gp3 = new GraphicsPath();
                PointF[] pp = new PointF[4]; pp[0] = new PointF(r2.X, r2.Y); pp[1] = new PointF(r2.X + r2.Width, r2.Y); pp[2] = new PointF(r2.X + r2.Width, r2.Y + (float)0.8 * r2.Height); pp[3] = new PointF(r2.X, r2.Y + (float)0.93 * r2.Height); PointF p3 = new PointF(r2.X + r2.Width / 2, r2.Y + r2.Height * (float)1.13); PointF p4 = new PointF(r2.X + r2.Width / 2, r2.Y + (float)0.8 * r2.Height);
                gp3.AddLine(pp[0], pp[1]); gp3.AddLine(pp[1], pp[2]); gp3.AddBezier(pp[2], p4, p3, pp[3]); gp3.AddLine(pp[3], pp[0]); gp3.CloseFigure();
                ihh.imethod_18(pen, gp3);
                GraphicsPath gp2 = new GraphicsPath();
                PointF[] pp2 = new PointF[6]; pp2[0] = new PointF(ihn + insetX, iho + (float)2 * insetY); pp2[1] = new PointF(ihn + insetX, iho + insetY); pp2[2] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY); pp2[3] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY + (float)0.66 * ihl.GetHeight()); pp2[4] = new PointF(ihn + ihl.GetWidth() - (float)2 * insetX, iho + insetY + (float)0.66 * ihl.GetHeight()); pp2[5] = new PointF(ihn + ihl.GetWidth() - (float)2 * insetX, iho + (float)2 * insetY);
                gp2.AddPolygon(pp2);
                ihh.imethod_18(pen, gp2);
                GraphicsPath gp4 = new GraphicsPath();
                PointF[] pp4 = new PointF[6]; pp4[0] = new PointF(ihn + (float)2 * insetX, iho + insetY); pp4[1] = new PointF(ihn + (float)2 * insetX, iho); pp4[2] = new PointF(ihn + ihl.GetWidth(), iho); pp4[3] = new PointF(ihn + ihl.GetWidth(), iho + (float)0.66 * ihl.GetHeight()); pp4[4] = new PointF(ihn + ihl.GetWidth() - insetX, iho + (float)0.66 * ihl.GetHeight()); pp4[5] = new PointF(ihn + ihl.GetWidth() - insetX, iho + insetY);
                gp4.AddPolygon(pp4);
                ihh.imethod_18(pen, gp4);
            }
            // The label is drawn after both passes so the fills cannot cover it, and before the
            // smoothing mode is restored.
            DrawLabel();
            ihh.imethod_55(imo);
        }
        /// <summary>
        /// Builds the label box from the bounds and passes it to ShapeRenderer.DrawLabel. The inset
        /// fields it uses are the ones left by the most recent Draw.
        /// </summary>
        internal override void DrawLabel()
        {
            ihh.Reset();
            RectangleF r = ihl.GetBounds();
            // Shrinks by half of GetWidth() on each side when an outline is drawn.
            if (!ihl.GetOutlineStyle().IsNone())
                r.Inflate(-(ihl.GetOutlineStyle().GetWidth() / (float)2), -(ihl.GetOutlineStyle().GetWidth() / (float)2));
            float space = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ihl.GetFont());
            // Left and BottomLeft move the left edge in by the font padding, and Right and
            // BottomRight narrow the box by the same amount. Any other value leaves the box as it
            // is.
            if (ihl.GetStartArrow() == Shapes8.TextAlignment.Left || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
                r.X += space;
            else if (ihl.GetStartArrow() == Shapes8.TextAlignment.Right || ihl.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
                r.Width -= space;
            r.X += ihl.GetTooltip().GetX();
            // The box is moved by the GetTooltip offset and two insetY lower, so the text starts
            // below the strips. Its height is not reduced.
            r.Y += ihl.GetTooltip().GetY() + insetY * (float)2;
            // Trimming 3 * insetX keeps the text off the right-hand strips; for a bounds width of
            // 100 that is 22.2.
            r.Width -= insetX * 3;
            // A box shorter than the font is grown to the font height around its centre. Height 10
            // with font 16 gives torealhm 3, so Y moves up 3 and the height becomes 16.
            if (r.Height < ihl.GetFont().Height)
            {
                float torealhm = ((ihl.GetFont().Height - r.Height) / 2);
                r = new RectangleF(r.X, r.Y - torealhm, r.Width, ihl.GetFont().Height);
            }
            Diagram.Rendering2.ShapeRenderer.DrawLabel(ihh, ihl, r, ihl.GetText(), ihl.GetFillStyle(), ihl.GetFont(), ihl.GetColor(), ihl.GetStartArrow(), ihl.GetEndArrow());
        }
    }
}
