/*
 * Draws a rectangle with two vertical lines an eighth of the width in from each side, then the
 * text. The box is placed at TextInsetTop, TextInsetRight and sized by Format.Bounds().
 * Anti-aliasing is on while drawing, and the earlier smoothing mode is restored last.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Divided
{
    internal class DividedRectangleShape : ShapeRendering5.ShapeRenderer
    {
        internal DividedRectangleShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override void Draw()
        {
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
            SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(rectangle);
            Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
            Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
            // An empty style skips the fill, and an empty stroke skips both the border and the
            // dividers.
            if (!this.Format.Style().IsEmpty())
                Graphics.FillRectangle(brush, rectangle);
            if (!this.Format.Stroke().IsEmpty())
            {
                Graphics.DrawRectangle(pen, x, y, width, height);
                // For a width of 80 the dividers fall 10 and 70 units from the left edge.
                Graphics.DrawLine(pen, x + width / 8f, y, x + width / 8f, y + height);
                Graphics.DrawLine(pen, x + 7f * width / 8f, y, x + 7f * width / 8f, y + height);
            }

            base.DrawText();
            Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
