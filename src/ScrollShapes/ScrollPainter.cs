/*
 * Paints an upright scroll: a full ellipse across the top third of the box, and a body whose
 * straight sides run down into a half ellipse in the bottom third. Fill and outline each run only
 * when their style or stroke is visible. The label is drawn through the base class, and
 * anti-aliasing stays on until after the label.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

#endregion 

namespace ScrollShapes
{
    /// <summary>
    /// Paints an upright scroll with an ellipse on top and a round bottom.
    /// </summary>
    class ScrollPainter : ShapeRenderer
    {
        #region Constructor

        internal ScrollPainter(RenderContext context, float x, float y, DiagramShape shape)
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
                // The top ellipse is filled first. The body fill that follows covers its lower
                // half, so only the upper half shows as the scroll's top.
                g.FillEllipse(backBrush, x, y, width, height / 3);
                GraphicsPath path = new GraphicsPath();
                // The sides meet the ellipses at their mid-heights. For height 90, the top ellipse
                // spans y to y+30, the sides run from y+15 to y+75, and the bottom ellipse spans
                // y+60 to y+90.
                path.AddArc(x, y, width, height / 3, 0, 180);
                path.AddLine(x, y + 1 * height / 6, x, y + 5 * height / 6);
                // The negative sweep goes from the left end through the bottom to the right end,
                // so the path continues straight into the right side.
                path.AddArc(x, y + 2 * height / 3, width, height / 3, 180, -180);
                path.AddLine(x + width, y + 5 * height / 6, x + width, y + 1 * height / 6);
                path.CloseFigure();
                g.FillPath(backBrush, path);
            }
            if (!Format.Stroke().IsTransparent())
            {
                // The outline draws the whole top ellipse and then its lower half again, followed
                // by the same sides and bottom arc used in the fill.
                g.DrawEllipse(forePen, x, y, width, height / 3);
                g.DrawArc(forePen, x, y, width, height / 3, 0, 180);
                g.DrawLine(forePen, x, y + 1 * height / 6, x, y + 5 * height / 6);
                g.DrawArc(forePen, x, y + 2 * height / 3, width, height / 3, 180, -180);
                g.DrawLine(forePen, x + width, y + 5 * height / 6, x + width, y + 1 * height / 6);
            }
            base.DrawText();
            g.SetSmoothingMode(oldMode);
        }

        #endregion
    }
}
