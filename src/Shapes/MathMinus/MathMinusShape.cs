/*
 * Builds one horizontal bar centred in the box, spanning 13.5% to 86.5% of its width. Its height
 * is the first adjustment in hundred-thousandths of the shorter side, defaulting to 24.153%; zero
 * or less gives a single line at mid-height. Only the size of bounds is used, with points offset
 * by TextInsetTop and TextInsetRight.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.MathMinus
{
    internal class MathMinusShape : ShapeRendering5.ShapeRenderer
    {
        internal MathMinusShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath graphicsPath;
            PointF[] points;
            float barHeight;
            graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            points = new PointF[12];
            barHeight = 0f;
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
                barHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
            else
                barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24153f;

            // The line is left as an open figure and encloses no area.
            if (barHeight <= 0f)
            {
                points[0] = new PointF(0.135f * bounds.Width + TextInsetTop, bounds.Height / 2f + TextInsetRight);
                points[2] = new PointF(0.865f * bounds.Width + TextInsetTop, bounds.Height / 2f + TextInsetRight);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.StartFigure();
                return graphicsPath;
            }

            // The bar is centred vertically: for 100 by 100 with the default, a height of 24.15
            // runs from 37.92 to 62.08. Corners go clockwise from the top left, and the figure is
            // then closed.
            points[0] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - barHeight) / 2f + TextInsetRight);
            points[5] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - barHeight) / 2f + TextInsetRight);
            points[6] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - barHeight) / 2f + barHeight + TextInsetRight);
            points[11] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - barHeight) / 2f + barHeight + TextInsetRight);
            graphicsPath.AddLine(points[0], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[11]);
            graphicsPath.AddLine(points[11], points[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
