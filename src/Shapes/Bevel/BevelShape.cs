/*
 * Draws a brace-like outline: curved top and bottom ends, two straight vertical runs, and a
 * pointed middle made of two arcs that meet at the far side. Draw reads the bounds and up to two
 * adjust values to get the height of the end curves and the vertical position of the middle point.
 * It then picks one of two mirror-image layouts from ShapeData.index. The fill path is closed with
 * a straight edge between the two ends, but the outline strokes only the arcs and runs, so that
 * closing edge is never stroked. Text is drawn last, and then the caller's smoothing mode is
 * restored.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Bevel
{
    internal class BevelShape : bjf.ShapeBase
    {
        internal BevelShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override void Draw()
        {
            float x = m_x;
            float y = m_y;
            float width = ShapeData.GetBounds().Width;
            float num = ShapeData.GetBounds().Height;
            // The current smoothing mode is saved so it can be put back after the text is drawn,
            // and the curves are drawn anti-aliased.
            SmoothingMode smoothingMode = GraphicsCanvas.GetSmoothingMode();
            GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            RectangleF rectangle = new RectangleF(x, y, width, num);
            Brush brush = Diagram.Rendering2.ShapeRenderer.CreateRectBrush(ShapeData.GetLineStyle(), rectangle);
            Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
            // num2 is the vertical radius of every arc, since each arc box is 2 * num2 tall. num3
            // is the distance from the top down to the middle point.
            float num2 = 0f;
            float num3 = 0f;
            // With two adjust values, the first sets num2 and the second sets num3, each as a part
            // of the height on a 21600 scale: height 216 with value 2160 gives 21.6.
            if (ShapeData.selection.AdjustValues.Count == 2)
            {
                num2 = num * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f;
                num3 = num * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[1]).GetValue()) / 21600f;
            }
            else if (ShapeData.selection.AdjustValues.Count == 1)
            {
                // A single adjust value is applied by its id: 327 sets num2 and 328 sets num3, and
                // whichever one it does not set keeps its default.
                if (((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetId() == 327)
                {
                    num2 = num * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f;
                }
                else
                {
                    num2 = num / 10f;
                }
                if (((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetId() == 328)
                {
                    num3 = num * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f;
                }
                else
                {
                    num3 = 3f * num / 6f;
                }
            }
            else
            {
                // Defaults: num2 is a tenth of the height and num3 is half of it, which puts the
                // point at mid-height; height 100 gives 10 and 50.
                num2 = num / 10f;
                num3 = 3f * num / 6f;
            }
            // Indexes 1 and 2 share one layout, and 3 and 4 share the other; any other index draws
            // no shape, only the text.
            switch (ShapeData.index)
            {
                case 1:
                case 2:
                    if (!ShapeData.GetLineStyle().IsNone())
                    {
                        // The path starts at (x, y) and curves to x + width/2, then runs down,
                        // curves out to the point at (x + width, y + num3), curves back, runs down
                        // again and curves to (x, y + height); CloseFigure then adds the edge at
                        // x.
                        GraphicsPath graphicsPath = new GraphicsPath();
                        // Each arc box is one width wide and centred on x or on x + width, so its
                        // half-ellipse ends exactly on the vertical runs at x + width/2.
                        graphicsPath.AddArc(x - width / 2f, y, width, 2f * num2, 270f, 90f);
                        graphicsPath.AddLine(x + width / 2f, y + num2, x + width / 2f, y + num3 - num2);
                        graphicsPath.AddArc(x + width / 2f, y + num3 - 2f * num2, width, 2f * num2, 180f, -90f);
                        graphicsPath.AddArc(x + width / 2f, y + num3, width, 2f * num2, 270f, -90f);
                        graphicsPath.AddLine(x + width / 2f, y + num3 + num2, x + width / 2f, y + num - num2);
                        graphicsPath.AddArc(x - width / 2f, y + num - 2f * num2, width, 2f * num2, 0f, 90f);
                        graphicsPath.CloseFigure();
                        GraphicsCanvas.FillPath(brush, graphicsPath);
                    }
                    if (!ShapeData.GetOutlineStyle().IsNone())
                    {
                        // The outline redraws the same pieces as separate arcs and lines and
                        // leaves out the closing edge.
                        GraphicsCanvas.DrawArc(pen, x - width / 2f, y, width, 2f * num2, 270f, 90f);
                        GraphicsCanvas.DrawArc(pen, x + width / 2f, y + num3 - 2f * num2, width, 2f * num2, 180f, -90f);
                        GraphicsCanvas.DrawArc(pen, x + width / 2f, y + num3, width, 2f * num2, 270f, -90f);
                        GraphicsCanvas.DrawArc(pen, x - width / 2f, y + num - 2f * num2, width, 2f * num2, 0f, 90f);
                        GraphicsCanvas.DrawLine(pen, x + width / 2f, y + num2, x + width / 2f, y + num3 - num2);
                        GraphicsCanvas.DrawLine(pen, x + width / 2f, y + num3 + num2, x + width / 2f, y + num - num2);
                    }
                    break;
                case 3:
                case 4:
                    if (!ShapeData.GetLineStyle().IsNone())
                    {
                        // Mirror of the first layout: the ends sit at x + width, the middle point
                        // sits at x, and the runs stay at x + width/2.
                        GraphicsPath graphicsPath2 = new GraphicsPath();
                        graphicsPath2.AddArc(x + width / 2f, y, width, 2f * num2, 270f, -90f);
                        graphicsPath2.AddLine(x + width / 2f, y + num2, x + width / 2f, y + num3 - num2);
                        graphicsPath2.AddArc(x - width / 2f, y + num3 - 2f * num2, width, 2f * num2, 0f, 90f);
                        graphicsPath2.AddArc(x - width / 2f, y + num3, width, 2f * num2, 270f, 90f);
                        graphicsPath2.AddLine(x + width / 2f, y + num3 + num2, x + width / 2f, y + num - num2);
                        graphicsPath2.AddArc(x + width / 2f, y + num - 2f * num2, width, 2f * num2, 180f, -90f);
                        graphicsPath2.CloseFigure();
                        GraphicsCanvas.FillPath(brush, graphicsPath2);
                    }
                    if (!ShapeData.GetOutlineStyle().IsNone())
                    {
                        GraphicsCanvas.DrawArc(pen, x + width / 2f, y, width, 2f * num2, 270f, -90f);
                        GraphicsCanvas.DrawArc(pen, x - width / 2f, y + num3 - 2f * num2, width, 2f * num2, 0f, 90f);
                        GraphicsCanvas.DrawArc(pen, x - width / 2f, y + num3, width, 2f * num2, 270f, 90f);
                        GraphicsCanvas.DrawArc(pen, x + width / 2f, y + num - 2f * num2, width, 2f * num2, 180f, -90f);
                        GraphicsCanvas.DrawLine(pen, x + width / 2f, y + num2, x + width / 2f, y + num3 - num2);
                        GraphicsCanvas.DrawLine(pen, x + width / 2f, y + num3 + num2, x + width / 2f, y + num - num2);
                    }
                    break;
            }
            // Text is drawn after both layouts so it lies over the fill and the outline.
            base.DrawText();
            GraphicsCanvas.SetSmoothingMode(smoothingMode);
        }
    }
}
