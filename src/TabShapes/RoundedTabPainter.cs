/*
 * Paints a cylinder lying on its side. A full ellipse in the right third shows the near end, a
 * half ellipse in the left third forms the far end, and straight top and bottom edges join them.
 * Fill and outline are each skipped when their style or stroke is transparent. The label is drawn
 * through the base class while anti-aliasing is on.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace TabShapes
{
    /// <summary>
    /// Paints a lying cylinder: an ellipse on the right and a half-round left end.
    /// </summary>
    class RoundedTabPainter : ShapeRenderer
    {
        #region Constructor

        internal RoundedTabPainter(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        internal override void Draw()
        {
            float x = TextInsetTop;
            float y = TextInsetRight;
            float width = Format.Bounds().Width;
            float height = Format.Bounds().Height;
            RectangleF boundingBox = new RectangleF(x, y, width, height);
            RenderContext g = Graphics;
            SmoothingMode oldMode = g.GetSmoothingMode();
            g.SetSmoothingMode(SmoothingMode.AntiAlias);
            GraphicsPath boxPath = new GraphicsPath();
            boxPath.AddRectangle(boundingBox);
            Brush backBrush = DiagramRenderer.CreatePathBrush(Format.Style(), boxPath);
            Pen forePen = DiagramRenderer.CreateLinePen(Format.Stroke());
            if (!Format.Style().IsTransparent())
            {
                // For width 120 and height 60, the right ellipse spans x+80 to x+120 and the left
                // one spans x to x+40. The straight edges run from x+20 to x+100, which are the
                // centres of the two ellipses.
                g.FillEllipse(backBrush, x + 2 * width / 3, y, width / 3, height);
                GraphicsPath path = new GraphicsPath();
                // An arc that starts at 90 degrees and sweeps 180 covers the left half of its
                // ellipse, from the bottom through the leftmost point to the top.
                path.AddArc(x + 2 * width / 3, y, width / 3, height, 90, 180);
                path.AddLine(x + 5 * width / 6, y + height, x + 1 * width / 6, y + height);
                path.AddArc(x, y, width / 3, height, 90, 180);
                path.AddLine(x + 1 * width / 6, y, x + 5 * width / 6, y);
                path.CloseFigure();
                g.FillPath(backBrush, path);
            }
            if (!Format.Stroke().IsTransparent())
            {
                // The outline draws the right ellipse whole, then traces the same arcs and edges
                // as the fill.
                g.DrawEllipse(forePen, x + 2 * width / 3, y, width / 3, height);
                g.DrawArc(forePen, x + 2 * width / 3, y, width / 3, height, 90, 180);
                g.DrawLine(forePen, x + 5 * width / 6, y + height, x + 1 * width / 6, y + height);
                g.DrawArc(forePen, x, y, width / 3, height, 90, 180);
                g.DrawLine(forePen, x + 1 * width / 6, y, x + 5 * width / 6, y);
            }
            base.DrawText();
            g.SetSmoothingMode(oldMode);
        }

        #endregion
    }
}
