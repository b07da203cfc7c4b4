/*
 * Draws an ellipse filling the shape's box and, when a stroke is set, outlines it and crosses it
 * with two diagonal lines, then draws the text. The box is placed at TextInsetTop, TextInsetRight
 * and sized by Format.Bounds(). Anti-aliasing is on while drawing, and the saved smoothing mode is
 * put back last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Asterisk
{
    internal class AsteriskShape : ShapeRendering5.ShapeRenderer
    {
        internal AsteriskShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override void Draw()
        {
            SmoothingMode smoothingMode;
            // Kept so the Graphics returns to its earlier smoothing after DrawText.
            smoothingMode = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            float x;
            float y;
            RectangleF bounds;
            x = TextInsetTop;
            y = TextInsetRight;
            bounds = this.Format.Bounds();
            float width = bounds.Width;
            bounds = this.Format.Bounds();
            float height = bounds.Height;
            RectangleF rectangle = new RectangleF(x, y, width, height);
            Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(rectangle);
            Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
            if (!this.Format.Style().IsEmpty())
                Graphics.FillEllipse(brush, rectangle);
            if (!this.Format.Stroke().IsEmpty())
            {
                Graphics.DrawEllipse(pen, x, y, width, height);
                // Each end is the centre plus half the width times the cosine and minus half the
                // height times the sine, so both ends lie on the ellipse and positive angles point
                // upward on screen. For a 100 by 100 box at 0,0 this line runs from about (85.4,
                // 14.6) to (14.6, 85.4).
                Graphics.DrawLine(pen, x + width / 2f + (float)(width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(45.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(45.0))), x + width / 2f + (float)(width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(225.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(225.0))));
                // The 135 and 315 degree points give the other diagonal.
                Graphics.DrawLine(pen, x + width / 2f + (float)(width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(135.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(135.0))), x + width / 2f + (float)(width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(315.0))), y + height / 2f - (float)(height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(315.0))));
            }

            base.DrawText();
            Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
