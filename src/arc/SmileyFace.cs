/*
 * Draws a face made of an ellipse that fills the bounds, two small eye ellipses, and a mouth. The
 * mouth is a straight line, an upward bow or a downward bow, chosen by the first adjust value.
 * Each part is filled with a brush built from the line style and stroked with a pen from the
 * outline style. The face is placed at m_x and m_y, while the eyes and mouth are placed from
 * ShapeData's left and top plus m_margin. Smoothing is switched to anti-aliasing for the drawing
 * and restored after the text.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace arc
{
    internal class SmileyFace : bjf.ShapeBase
    {
        internal SmileyFace(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override void Draw()
        {
            SmoothingMode smoothingMode = GraphicsCanvas.GetSmoothingMode();
            GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            RectangleF rectangleF = new RectangleF(m_x, m_y, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(rectangleF);
            Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), graphicsPath);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
            GraphicsCanvas.FillEllipse(brush, rectangleF);
            GraphicsCanvas.DrawEllipse(Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle()), rectangleF);
            ShapeData.GetLineStyle().GetColor();
            GraphicsPath graphicsPath2 = new GraphicsPath();
            // Each eye is a tenth of the width and a tenth of the height, with its top-left corner
            // 30% down and at 30% or 60% across. A 100 by 100 shape gives 10 by 10 eyes at (30,
            // 30) and (60, 30), before the offsets are added.
            graphicsPath2.AddEllipse(ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.3f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            Brush brush2 = null;
            // A gradient style gets a path gradient over the eye itself. Otherwise the brush is a
            // rectangle gradient spread over the whole face, so each eye shows the part of that
            // gradient lying under it.
            brush2 = ((!ShapeData.GetLineStyle().IsGradient()) ? Diagram.Rendering2.ShapeRenderer.CreateRectGradientBrush(ShapeData.GetLineStyle(), rectangleF, 0.8f, 0f) : Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), graphicsPath2, 0.8f, 0f));
            GraphicsCanvas.FillEllipse(brush2, ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.3f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            GraphicsCanvas.DrawEllipse(pen, ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.3f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            GraphicsPath graphicsPath3 = new GraphicsPath();
            graphicsPath3.AddEllipse(ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.6f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            Brush brush3 = null;
            brush3 = ((!ShapeData.GetLineStyle().IsGradient()) ? Diagram.Rendering2.ShapeRenderer.CreateRectGradientBrush(ShapeData.GetLineStyle(), rectangleF, 0.8f, 0f) : Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), graphicsPath3, 0.8f, 0f));
            GraphicsCanvas.FillEllipse(brush3, ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.6f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            GraphicsCanvas.DrawEllipse(pen, ShapeData.GetLeft() + ShapeData.GetBounds().Width * 0.6f + m_margin, ShapeData.GetTop() + ShapeData.GetBounds().Height * 0.3f + m_margin, ShapeData.GetBounds().Width * 0.1f, ShapeData.GetBounds().Height * 0.1f);
            // The mouth starts 2/9 of the width in and is 5/9 wide. It sits in a band one tenth of
            // the height tall whose top is 7/10 of the way down, and it is centred on the middle
            // of that band.
            float num = 2f * ShapeData.GetBounds().Width / 9f;
            float num2 = 7f * ShapeData.GetBounds().Height / 10f;
            float num3 = 5f * ShapeData.GetBounds().Width / 9f;
            float num4 = 1f * ShapeData.GetBounds().Height / 10f;
            float num5 = 0f;
            float num6 = 0f;
            float num7 = 0f;
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                float num8 = Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue());
                // 16473 is the neutral value, giving a flat mouth. Below it num5 turns negative
                // and above it positive, and each 1888 step moves it by one band height, so 18361
                // gives num4 and 14585 gives -num4.
                num5 = ((num8 < 16473f) ? ((16473f - num8) / 1888f * (0f - num4)) : ((!(num8 == 16473f)) ? ((num8 - 16473f) / 1888f * num4) : 0f));
            }
            else
            {
                // With no adjust value, the bow is half the band height and points downward.
                num5 = 0.5f * num4;
            }
            float num9 = Math.Abs(num5);
            if (num9 != 0f)
            {
                // num6 is the radius of the circle whose chord is num3 and whose bow depth is 2 *
                // num9. For num3 = 50 and num9 = 5 this is (400 + 2500) / 80 = 36.25.
                num6 = (16f * num9 * num9 + num3 * num3) / 16f / num9;
                // num7 is half the arc's sweep in degrees: asin(25 / 36.25) is about 43.6 for the
                // same numbers. The bow is computed only when num9 is non-zero, which avoids
                // dividing by zero.
                num7 = Convert.ToSingle(180.0 * Math.Asin(num3 / 2f / num6) / Math.PI);
            }
            // For a negative num5, the sweep is centred on 270°, the top of the circle. The arc
            // rises to num9 above the band's middle and its ends fall to num9 below it, an upward
            // bow.
            if (num5 < 0f)
            {
                GraphicsCanvas.DrawArc(pen, num + num3 / 2f - num6 + m_margin + ShapeData.GetLeft(), num2 + num4 / 2f - num9 + m_margin + ShapeData.GetTop(), 2f * num6, 2f * num6, 270f - num7, 2f * num7);
            }
            else if (num5 > 0f)
            {
                // For a positive num5, the circle is placed so its lowest point at 90° sits num9
                // below the band's middle and its ends sit num9 above it, a downward bow.
                GraphicsCanvas.DrawArc(pen, num + num3 / 2f - num6 + m_margin + ShapeData.GetLeft(), num2 + num4 / 2f + num9 - 2f * num6 + m_margin + ShapeData.GetTop(), 2f * num6, 2f * num6, 90f - num7, 2f * num7);
            }
            else
            {
                // A zero value gives a straight line across the middle of the band, from the left
                // end of the mouth to the right end.
                GraphicsCanvas.DrawLine(pen, num + m_margin + ShapeData.GetLeft(), num2 + num4 / 2f + m_margin + ShapeData.GetTop(), num + num3 + m_margin + ShapeData.GetLeft(), num2 + num4 / 2f + m_margin + ShapeData.GetTop());
            }
            // The text goes on top of the face, and then the saved smoothing mode is put back.
            base.DrawText();
            GraphicsCanvas.SetSmoothingMode(smoothingMode);
        }
    }
}
