/*
 * Draws two narrow vertical bars followed by a right-pointing block arrow, then the shape's label.
 * DrawLevel sizes everything from ShapeData's width and height and up to two adjustment values on
 * a 21600-unit scale. It fills the three pieces and then outlines them on GraphicsCanvas, with
 * each step skipped when its style is empty.
 */
using Graphics2;
using bjf;
using ayg;
using Diagram;
using Diagram.Rendering2;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Indicators
{
    internal class LevelIndicator : ShapeBase
    {
        #region Construct

        internal LevelIndicator(RenderContext context, float left, float top, Shape shape)
            : base(context, left, top, shape)
        {
        }

        #endregion

        #region Function
        internal override void DrawLevel()
        {
            float v1 = 0, v2 = 0;

            RectangleF rel = new RectangleF(Left, Top, ShapeData.GetWidth(), ShapeData.GetHeight());
            GraphicsPath gp = new GraphicsPath();
            gp.AddRectangle(rel);
            Brush b = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), gp);
            Pen p = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());

            // v1 is the width from the head base to the right edge and v2 is the shaft height,
            // each taken as a fraction of 21600. For example, width 100, height 60 and values
            // 16200 and 5400 give v1 = 100 - 75 = 25 and v2 = 60 - 2 * 15 = 30.
            if (ShapeData.selection.Adjustments.Count == 2)
            {
                v1 = rel.Width - rel.Width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                v2 = rel.Height - 2f * (rel.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f);
            }
            else if (ShapeData.selection.Adjustments.Count == 1)
            {
                // When there is one adjustment, id 0x147 makes it the horizontal value and the
                // vertical value takes its default fraction. Any other id makes it the vertical
                // value instead.
                if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147)//327
                {
                    v2 = rel.Height - 2f * (rel.Height * 0.27027777f);
                    v1 = rel.Width - rel.Width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                }
                else
                {
                    v2 = rel.Height - 2f * (rel.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    v1 = rel.Width - rel.Width * 0.7558333f;
                }
            }
            else
            {
                // No adjustments, or more than two, use both default fractions.
                v1 = rel.Width - rel.Width * 0.7558333f;
                v2 = rel.Height - 2f * (rel.Height * 0.27027777f);
            }

            // v3 is the x offset of the head base and v4 is the gap above and below the shaft, so
            // v5 equals v2. With the numbers above, v3 = 75, v4 = 15 and v5 = 30.
            float v3 = rel.Width - v1;
            float v4 = (rel.Height - v2) / 2f;
            float v5 = rel.Height - 2f * v4;

            float v6 = rel.Width;
            // The bar widths, the bar positions and the shaft start (0.15777 of the width) scale
            // with the width only, so the adjustments never move them.
            float v7 = 0.03333f * v6;
            float v8 = 0.06065f * v6;

            System.Drawing.RectangleF rel1 = new RectangleF(Left, Top + v4, v7, v5);
            System.Drawing.RectangleF rel2 = new RectangleF(Left + 0.06444f * v6, Top + v4, v8, v5);

            PointF[] pF = new PointF[7];
            GraphicsPath gp1 = new GraphicsPath();

            // The points run from the shaft's top-left to the head's top corner, then to the tip
            // at mid-height on the right edge, and back along the shaft's bottom.
            pF[0] = new PointF(Left + 0.15777f * v6, Top + v4);
            pF[1] = new PointF(Left + v3, Top + v4);
            pF[2] = new PointF(Left + v3, Top);
            pF[3] = new PointF(Left + rel.Width, Top + rel.Height / 2f);
            pF[4] = new PointF(Left + v3, Top + rel.Height);
            pF[5] = new PointF(Left + v3, Top + rel.Height - v4);
            pF[6] = new PointF(Left + 0.15777f * v6, Top + rel.Height - v4);
            gp1.AddPolygon(pF);

            // The brush was built over the whole bounding rectangle, so both bars and the arrow
            // are painted with that one brush. Fills come before outlines so the outlines stay on
            // top.
            if (!ShapeData.GetLineStyle().IsEmpty())
            {
                GraphicsCanvas.FillRectangle(b, rel1);
                GraphicsCanvas.FillRectangle(b, rel2);
                GraphicsCanvas.FillPath(b, gp1);
            }

            if (!ShapeData.GetOutlineStyle().IsEmpty())
            {
                GraphicsCanvas.DrawRectangle(p, Left, Top + v4, v7, v5);
                GraphicsCanvas.DrawRectangle(p, Left + 0.06444f * v6, Top + v4, v8, v5);
                GraphicsCanvas.DrawPath(p, gp1);
            }

            // The label is drawn last so it sits over the filled and outlined pieces.
            base.DrawLabel();
        }
    }
        #endregion
}
