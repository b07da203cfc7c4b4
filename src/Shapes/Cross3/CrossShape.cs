/*
 * Builds an X as one 12-corner outline from two equal-width bars laid along the box diagonals,
 * from 24% to 76% of the width and height. Bar width is the first adjustment in
 * hundred-thousandths of the shorter side, defaulting to 24.153%; zero or less gives two crossing
 * lines instead. Only the size of bounds is used; the outline is placed from TextInsetTop and
 * TextInsetRight.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.Cross3
{
    internal class CrossShape : ShapeRendering5.ShapeRenderer
    {
        internal CrossShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath graphicsPath;
            float angle;
            PointF[] points;
            float barWidth;
            float offsetX;
            float offsetY;
            float halfWidth;
            float insetX;
            float insetY;
            float verticalReach;
            graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // The diagonal's angle, atan(height / width), taken through a degrees and radians
            // round trip; a square gives 45 degrees.
            angle = (float)AngleMath.AngleConverter.DegreesToRadians(AngleMath.AngleConverter.RadiansToDegrees(Math.Atan((double)(bounds.Height / bounds.Width))));
            points = new PointF[12];
            barWidth = 0f;
            if (Format.extra != null && Format.extra.Adjustments.Count > 0)
                barWidth = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
            else
                barWidth = Math.Min(bounds.Width, bounds.Height) * 0.24153f;

            // Two separate open figures, one per diagonal, so the lines are not joined to each
            // other.
            if (barWidth <= 0f)
            {
                points[0] = new PointF(0.24f * bounds.Width + TextInsetTop, 0.24f * bounds.Height + TextInsetRight);
                points[1] = new PointF(bounds.Width * 0.76f + TextInsetTop, bounds.Height * 0.24f + TextInsetRight);
                points[2] = new PointF(0.76f * bounds.Width + TextInsetTop, bounds.Height * 0.76f + TextInsetRight);
                points[3] = new PointF(0.24f * bounds.Width + TextInsetTop, bounds.Height * 0.76f + TextInsetRight);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(points[1], points[3]);
                graphicsPath.StartFigure();
                return graphicsPath;
            }

            halfWidth = barWidth / 2f;
            // Half the bar width split along the diagonal's normal: moving a diagonal end by
            // offsetX and plus or minus offsetY reaches the bar's long edges.
            offsetX = (float)(halfWidth * Math.Sin((double)angle));
            offsetY = (float)(halfWidth * Math.Cos((double)angle));
            insetX = 0.24f * bounds.Width;
            insetY = 0.24f * bounds.Height;
            // Distances from the centre to the inner corners where the bars' edges meet, straight
            // up or down and straight left or right.
            verticalReach = halfWidth / (float)Math.Cos((double)angle);
            float horizontalReach = halfWidth / (float)Math.Sin((double)angle);
            // Corners run clockwise from the upper-left bar end: 1, 4, 7 and 10 are the inner
            // corners above, right of, below and left of the centre, and the rest are bar ends.
            // For 100 by 100 with the default bar of 24.153, offsets are about 8.54 and reaches
            // 17.08, so point 0 is (32.54, 15.46) and point 1 is (50, 32.92) from the inset
            // origin.
            points[0] = new PointF(TextInsetTop + offsetX + insetX, TextInsetRight + insetY - offsetY);
            points[1] = new PointF(TextInsetTop + bounds.Width / 2f, TextInsetRight + bounds.Height / 2f - verticalReach);
            points[2] = new PointF(TextInsetTop + bounds.Width - insetX - offsetX, TextInsetRight + insetY - offsetY);
            points[3] = new PointF(TextInsetTop + bounds.Width - insetX + offsetX, TextInsetRight + insetY + offsetY);
            points[4] = new PointF(TextInsetTop + bounds.Width / 2f + horizontalReach, TextInsetRight + bounds.Height / 2f);
            points[5] = new PointF(TextInsetTop + bounds.Width - insetX + offsetX, TextInsetRight + bounds.Height - (insetY + offsetY));
            points[6] = new PointF(TextInsetTop + bounds.Width - insetX - offsetX, TextInsetRight + bounds.Height - (insetY - offsetY));
            points[7] = new PointF(TextInsetTop + bounds.Width / 2f, TextInsetRight + bounds.Height / 2f + verticalReach);
            points[8] = new PointF(TextInsetTop + insetX + offsetX, TextInsetRight + bounds.Height - (insetY - offsetY));
            points[9] = new PointF(TextInsetTop + insetX - offsetX, TextInsetRight + bounds.Height - (insetY + offsetY));
            points[10] = new PointF(TextInsetTop + bounds.Width / 2f - horizontalReach, TextInsetRight + bounds.Height / 2f);
            points[11] = new PointF(TextInsetTop + insetX - offsetX, TextInsetRight + insetY + offsetY);
            // The modulo wraps the last edge from point 11 back to point 0.
            for (int i = 0; i < points.Length; i++)
                graphicsPath.AddLine(points[i], points[(i + 1) % points.Length]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
