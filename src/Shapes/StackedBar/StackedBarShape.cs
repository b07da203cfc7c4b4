/*
 * Draws a horizontal bar with one circle centred above it and another below, each a gap away, then
 * the text. The bar spans 13.5% to 86.5% of the width, and the whole stack is centred vertically.
 * Sizes come from adjustments, and positions from TextInsetTop, TextInsetRight and
 * Format.Bounds(). Anti-aliasing is on while drawing, and the earlier smoothing mode is restored
 * after the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.StackedBar
{
    internal class StackedBarShape : ShapeRendering5.ShapeRenderer
    {
        internal StackedBarShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override void Draw()
        {
            SmoothingMode smoothingMode;
            smoothingMode = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            float barHeight;
            float gap;
            float radius;
            float scale;
            float diameter;
            RectangleF bar;
            GraphicsPath graphicsPath;
            Brush brush;
            Pen pen;
            barHeight = 0f;
            gap = 0f;
            radius = 0f;
            scale = 1f;
            // Adjustments are thousandths of a percent of the shorter side, so 100000 is the whole
            // side. Without them the bar, gap and radius default to 23.52%, 2.93% and 11.76%. When
            // any adjustment exists, indexes 0 to 2 are read, and missing ones take those defaults.
            if (this.Format.extra != null)
            {
                if (this.Format.extra.Adjustments.Count > 0)
                {
                    barHeight = Math.Min(this.Format.Width(), this.Format.Height()) * Convert.ToSingle(this.Format.extra.Adjustments[0]) / 100000f;
                    gap = Math.Min(this.Format.Width(), this.Format.Height()) * (this.Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(this.Format.extra.Adjustments[1]) : 2930f) / 100000f * scale;
                    radius = Math.Min(this.Format.Width(), this.Format.Height()) * (this.Format.extra.Adjustments.Count > 2 ? Convert.ToSingle(this.Format.extra.Adjustments[2]) : 11760f) / 100000f;
                }
                else
                {
                    barHeight = Math.Min(this.Format.Width(), this.Format.Height()) * 23520f / 100000f;
                    gap = Math.Min(this.Format.Width(), this.Format.Height()) * 2930f / 100000f;
                    radius = Math.Min(this.Format.Width(), this.Format.Height()) * 11760f / 100000f;
                }
            }
            else
            {
                barHeight = Math.Min(this.Format.Width(), this.Format.Height()) * 23520f / 100000f;
                gap = Math.Min(this.Format.Width(), this.Format.Height()) * 2930f / 100000f;
                radius = Math.Min(this.Format.Width(), this.Format.Height()) * 11760f / 100000f;
            }

            // The diameter is twice the radius value read above, so the default circle is 23.52%
            // of the shorter side across, as wide as the default bar is tall.
            diameter = 2f * radius;
            // The bar's top is at (height − bar) / 2; for 100 by 100 with defaults it runs from
            // 38.24 to 61.76.
            bar = new RectangleF(this.TextInsetTop + 0.135f * this.Format.Bounds().Width, this.TextInsetRight + (this.Format.Bounds().Height - barHeight) / 2f, 0.73f * this.Format.Bounds().Width, barHeight);
            graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(bar);
            // One brush and one pen, built with the bar's path, serve the bar and both circles;
            // each part is filled first, so its outline is drawn over the fill.
            brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
            pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
            Graphics.FillRectangle(brush, bar);
            Graphics.DrawRectangle(pen, this.TextInsetTop + 0.135f * this.Format.Bounds().Width, this.TextInsetRight + (this.Format.Bounds().Height - barHeight) / 2f, 0.73f * this.Format.Bounds().Width, barHeight);
            // The stack is circle, gap, bar, gap, circle, with a height of bar + 2·diameter +
            // 2·gap, and its top offset is half of what remains. For 100 by 100 with defaults that
            // is (100 − 76.42) / 2 = 11.79, so the upper circle spans 11.79 to 35.31, a gap of
            // 2.93 above the bar.
            Graphics.FillEllipse(brush, this.TextInsetTop + this.Format.Bounds().Width / 2f - radius, this.TextInsetRight + (this.Format.Bounds().Height - (barHeight + diameter * 2f + gap * 2f)) / 2f, diameter, diameter);
            Graphics.DrawEllipse(pen, this.TextInsetTop + this.Format.Bounds().Width / 2f - radius, this.TextInsetRight + (this.Format.Bounds().Height - (barHeight + diameter * 2f + gap * 2f)) / 2f, diameter, diameter);
            // The lower circle mirrors the upper one, set the same offset up from the bottom: 100
            // − 23.52 − 11.79 = 64.69, one gap below the bar's bottom edge at 61.76.
            Graphics.FillEllipse(brush, this.TextInsetTop + this.Format.Bounds().Width / 2f - radius, this.TextInsetRight + this.Format.Bounds().Height - diameter - (this.Format.Bounds().Height - (barHeight + diameter * 2f + gap * 2f)) / 2f, diameter, diameter);
            Graphics.DrawEllipse(pen, this.TextInsetTop + this.Format.Bounds().Width / 2f - radius, this.TextInsetRight + this.Format.Bounds().Height - diameter - (this.Format.Bounds().Height - (barHeight + diameter * 2f + gap * 2f)) / 2f, diameter, diameter);
            base.DrawText();
            Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
