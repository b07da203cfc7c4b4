/*
 * Builds two equal horizontal bars stacked with a gap, centred in the box and spanning 13.5% to
 * 86.5% of its width. Bar height and gap come from the first two adjustments in
 * hundred-thousandths of the shorter side, defaulting to 24.562% and 11.76%. Depending on which
 * values are zero, the result is two filled rectangles, two lines or one line. Only the size of
 * bounds is used; points are offset by TextInsetTop and TextInsetRight.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Equal
{
    internal class EqualShape : ShapeRendering5.ShapeRenderer
    {
        internal EqualShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath graphicsPath;
            PointF[] points;
            float barHeight;
            float gap;
            graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            points = new PointF[8];
            barHeight = 0f;
            gap = 0f;
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
            {
                barHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
                // A single adjustment still sets the bar; the gap then falls back to 11760, the
                // same 11.76% as the default.
                gap = Math.Min(bounds.Width, bounds.Height) * (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 11760f) / 100000f;
            }
            else
            {
                barHeight = Math.Min(bounds.Width, bounds.Height) * 0.24562f;
                gap = Math.Min(bounds.Width, bounds.Height) * 0.1176f;
            }

            // With no bar height but a gap, each bar shrinks to a line at one edge of the gap. For
            // 100 by 100 with the default gap, the lines sit at 44.12 and 55.88.
            if (barHeight <= 0f && gap != 0f)
            {
                points[0] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - gap) / 2f + TextInsetRight);
                points[1] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - gap) / 2f + TextInsetRight);
                points[2] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - gap) / 2f + gap + TextInsetRight);
                points[3] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - gap) / 2f + gap + TextInsetRight);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.StartFigure();
            }
            else if (barHeight != 0f || gap != 0f)
            {
                // The stack is bar, gap, bar, so its top is (height − 2·bar − gap) / 2. For 100 by
                // 100 with defaults the top is at 19.56, the first bar runs to 44.12, the gap to
                // 55.88 and the second bar to 80.44.
                points[0] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + TextInsetRight);
                points[1] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + TextInsetRight);
                points[2] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + TextInsetRight);
                points[3] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + TextInsetRight);
                points[4] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + TextInsetRight);
                points[5] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + TextInsetRight);
                points[6] = new PointF(0.865f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + TextInsetRight);
                points[7] = new PointF(0.135f * bounds.Width + TextInsetTop, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + TextInsetRight);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.AddLine(points[3], points[0]);
                // Begins a new figure, so no connecting edge joins the two bars.
                graphicsPath.StartFigure();
                graphicsPath.AddLine(points[4], points[5]);
                graphicsPath.AddLine(points[5], points[6]);
                graphicsPath.AddLine(points[6], points[7]);
                graphicsPath.AddLine(points[7], points[4]);
                graphicsPath.CloseFigure();
            }
            else
            {
                // With bar and gap both zero, only one line at mid-height remains, traced there
                // and back and then closed.
                points[0] = new PointF(0.135f * bounds.Width + TextInsetTop, bounds.Height / 2f + TextInsetRight);
                points[1] = new PointF(0.865f * bounds.Width + TextInsetTop, bounds.Height / 2f + TextInsetRight);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[0]);
                graphicsPath.CloseFigure();
            }

            return graphicsPath;
        }
    }
}
