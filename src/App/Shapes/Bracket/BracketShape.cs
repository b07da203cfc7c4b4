/*
 * Draws a curly bracket straight onto the Graphics instead of returning a path. The bracket is two
 * straight runs joined by four quarter-ellipse arcs, with a tip pointing out at the height set by
 * the second adjustment. The first adjustment sets how far each arc reaches vertically, and ZOrder
 * picks which way the bracket faces. The fill and the stroke are built from the same arcs, the
 * label is drawn through the base class, and anti-aliasing stays on for the whole call before the
 * old mode is put back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Bracket
{
    class BracketShape : ShapeRenderer
    {
        internal BracketShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
        }
        internal override void Draw()
        {
                float x = Left;
                float y = Top;
                float width = Format.Bounds().Width;
                float height = Format.Bounds().Height;
                // Saved so the anti-alias setting below can be undone after the text is drawn.
                System.Drawing.Drawing2D.SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
                Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
                RectangleF rect = new RectangleF(Left, Top, width, height);
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddRectangle(rect);
                // The brush is built on the full bounding rectangle, not on the bracket outline it
                // later fills.
                Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), graphicsPath);
                Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
                float num = 0f;
                float num2 = 0f;
                if (Format.extra != null)
                {
                    if (Format.extra.Adjustments.Count > 0)
                    {
                        // num is half the height of each arc's ellipse, so every arc spans num
                        // vertically.
                        num = height * Convert.ToSingle(Format.extra.Adjustments[0]) / 209999.98f;
                        // A missing Adjustments[1] falls back to 50000, half the height.
                        num2 = height * (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 50000f) / 100000f;
                    }
                    else
                    {
                        // With no adjustments the arcs span height / 35 and the tip sits at half
                        // the height: a shape 70 tall gives arcs of 2 and a tip at 35.
                        num = height / 35f;
                        num2 = 3f * height / 6f;
                    }
                }
                else
                {
                    num = height / 35f;
                    num2 = 3f * height / 6f;
                }
                // Any ZOrder other than 1 to 4 draws no bracket, only the text.
                switch (Format.ZOrder)
                {
                    // In these cases the ends sit on the right edge, the spine at x + width / 2
                    // and the tip on the left edge at x. Each arc's ellipse is width wide, so a
                    // quarter of it spans half the width.
                    case 1:
                    case 2:
                        if (!Format.Style().IsEmpty())
                        {
                            GraphicsPath graphicsPath2 = new GraphicsPath();
                            // Starts at the top end (x + width, y) and turns a counter-clockwise
                            // quarter down to the spine at y + num.
                            graphicsPath2.AddArc(x + width / 2f, y, width, 2f * num, 270f, -90f);
                            graphicsPath2.AddLine(x + width / 2f, y + num, x + width / 2f, y + num2 - num);
                            graphicsPath2.AddArc(x - width / 2f, y + num2 - 2f * num, width, 2f * num, 0f, 90f);
                            graphicsPath2.AddArc(x - width / 2f, y + num2, width, 2f * num, 270f, 90f);
                            graphicsPath2.AddLine(x + width / 2f, y + num2 + num, x + width / 2f, y + height - num);
                            graphicsPath2.AddArc(x + width / 2f, y + height - 2f * num, width, 2f * num, 180f, -90f);
                            // Closing the figure joins the bottom end back to the top end along
                            // the right edge, giving a closed area to fill.
                            graphicsPath2.CloseFigure();
                            Graphics.FillPath(brush, graphicsPath2);
                        }
                        if (!Format.Stroke().IsEmpty())
                        {
                            // The stroke draws the four arcs and two lines one by one instead of
                            // the closed fill path, so the closing edge along the open side is
                            // never outlined.
                            Graphics.DrawArc(pen, x + width / 2f, y, width, 2f * num, 270f, -90f);
                            Graphics.DrawArc(pen, x - width / 2f, y + num2 - 2f * num, width, 2f * num, 0f, 90f);
                            Graphics.DrawArc(pen, x - width / 2f, y + num2, width, 2f * num, 270f, 90f);
                            Graphics.DrawArc(pen, x + width / 2f, y + height - 2f * num, width, 2f * num, 180f, -90f);
                            Graphics.DrawLine(pen, x + width / 2f, y + num, x + width / 2f, y + num2 - num);
                            Graphics.DrawLine(pen, x + width / 2f, y + num2 + num, x + width / 2f, y + height - num);
                        }
                        break;
                    // Left-right mirror of the cases above: the ends are on the left edge at x and
                    // the tip is on the right edge at x + width.
                    case 3:
                    case 4:
                        if (!Format.Style().IsEmpty())
                        {
                            GraphicsPath graphicsPath3 = new GraphicsPath();
                            graphicsPath3.AddArc(x - width / 2f, y, width, 2f * num, 270f, 90f);
                            graphicsPath3.AddLine(x + width / 2f, y + num, x + width / 2f, y + num2 - num);
                            graphicsPath3.AddArc(x + width / 2f, y + num2 - 2f * num, width, 2f * num, 180f, -90f);
                            graphicsPath3.AddArc(x + width / 2f, y + num2, width, 2f * num, 270f, -90f);
                            graphicsPath3.AddLine(x + width / 2f, y + num2 + num, x + width / 2f, y + height - num);
                            graphicsPath3.AddArc(x - width / 2f, y + height - 2f * num, width, 2f * num, 0f, 90f);
                            graphicsPath3.CloseFigure();
                            Graphics.FillPath(brush, graphicsPath3);
                        }
                        if (!Format.Stroke().IsEmpty())
                        {
                            Graphics.DrawArc(pen, x - width / 2f, y, width, 2f * num, 270f, 90f);
                            Graphics.DrawArc(pen, x + width / 2f, y + num2 - 2f * num, width, 2f * num, 180f, -90f);
                            Graphics.DrawArc(pen, x + width / 2f, y + num2, width, 2f * num, 270f, -90f);
                            Graphics.DrawArc(pen, x - width / 2f, y + height - 2f * num, width, 2f * num, 0f, 90f);
                            Graphics.DrawLine(pen, x + width / 2f, y + num, x + width / 2f, y + num2 - num);
                            Graphics.DrawLine(pen, x + width / 2f, y + num2 + num, x + width / 2f, y + height - num);
                        }
                        break;
                }
                // Text is drawn while anti-aliasing is still on, and only then is the saved mode
                // restored.
                base.DrawText();
                Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
