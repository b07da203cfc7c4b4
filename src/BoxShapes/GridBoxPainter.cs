/*
 * Paints a rectangle filled with the shape's style. When the stroke is visible it also draws the
 * outline plus one vertical and one horizontal inner line near the top-left corner. The label is
 * then drawn through the base class. Smoothing is switched to anti-aliasing for the whole paint
 * and put back at the end.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

#endregion 

namespace BoxShapes
{
    /// <summary>
    /// Paints a box with one inner vertical and one inner horizontal line.
    /// </summary>
    class GridBoxPainter : ShapeRenderer
    {
        #region Constructor

        internal GridBoxPainter(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion 

        #region Internal Methods

        internal override void Draw()
        {
            // The origin comes from TextInsetTop and TextInsetRight as they stand, and the size
            // comes from Format.Bounds().
            float x = TextInsetTop;
            float y = TextInsetRight;
            float width = Format.Bounds().Width;
            float height = Format.Bounds().Height;
            RectangleF boundingBox = new RectangleF(x, y, width, height);
            GraphicsPath boxPath = new GraphicsPath();
            boxPath.AddRectangle(boundingBox);
            Brush backBrush = DiagramRenderer.CreatePathBrush(Format.Style(), boxPath);
            RenderContext g = Graphics;
            SmoothingMode oldMode = g.GetSmoothingMode();
            g.SetSmoothingMode(SmoothingMode.AntiAlias);
            Pen forePen = DiagramRenderer.CreateLinePen(Format.Stroke());
            // Fill and lines are skipped independently: a transparent style leaves only the lines,
            // and a transparent stroke leaves only the fill.
            if (!Format.Style().IsTransparent()) g.FillRectangle(backBrush, boundingBox);
            if (!Format.Stroke().IsTransparent())
            {
                g.DrawRectangle(forePen, x, y, width, height);
                // The inner lines sit one eighth in. For an 80 by 40 box the vertical line is at
                // x+10 and the horizontal line at y+5.
                g.DrawLine(forePen, x + width / 8, y, x + width / 8, y + height);
                g.DrawLine(forePen, x, y + height / 8, x + width, y + height / 8);
            }
            base.DrawText();
            // The old smoothing mode is restored only after the label has been drawn.
            g.SetSmoothingMode(oldMode);
        }

        #endregion
    }
}
