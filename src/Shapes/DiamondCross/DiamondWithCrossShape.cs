/*
 * Draws an ellipse filling the shape's box, then, when a stroke is set, outlines it and draws a
 * horizontal and a vertical line through its centre, then the text. The box starts at Left and Top
 * and has the format's width and height. Anti-aliasing is on while drawing, and the saved
 * smoothing mode is restored after the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.DiamondCross
{
    internal class DiamondWithCrossShape : ShapeRendering5.ShapeRenderer
    {
        internal DiamondWithCrossShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override void Draw()
        {
            SmoothingMode smoothingMode;
            smoothingMode = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            Pen pen;
            pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
            RectangleF rectangle;
            rectangle = new RectangleF(this.Left, this.Top, this.Format.Width(), this.Format.Height());
            // Fill and outline are decided apart: an empty style skips only the fill, and an empty
            // stroke skips only the ellipse edge and the cross.
            if (!this.Format.Style().IsEmpty())
            {
                GraphicsPath graphicsPath;
                graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath.AddRectangle(rectangle);
                Brush brush;
                brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
                Graphics.FillEllipse(brush, rectangle);
            }

            if (!this.Format.Stroke().IsEmpty())
            {
                PointF[] points;
                points = new PointF[4];
                // Points 0 and 2 are the left and right midpoints, and 1 and 3 the top and bottom
                // ones.
                points[0] = new PointF(rectangle.X, rectangle.Y + rectangle.Height / 2f);
                points[1] = new PointF(rectangle.X + rectangle.Width / 2f, rectangle.Y);
                points[2] = new PointF(rectangle.Right, rectangle.Y + rectangle.Height / 2f);
                points[3] = new PointF(rectangle.X + rectangle.Width / 2f, rectangle.Bottom);
                Graphics.DrawEllipse(pen, rectangle);
                Graphics.DrawLine(pen, points[0], points[2]);
                Graphics.DrawLine(pen, points[1], points[3]);
            }

            base.DrawText();
            Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
