/*
 * Builds the outline of a plus sign inside the given bounds, with both arms spanning 13.5% to
 * 86.5% of the width and height. The arm thickness comes from the shape's first adjust value. A
 * positive thickness gives one closed 12-point polygon, while zero or less gives two separate open
 * strokes, one horizontal and one vertical. Every point is shifted by TextInsetTop on X and
 * TextInsetRight on Y.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Shapes.Cross
{
    /// <summary>
    /// 上下左右形状路径类
    /// </summary>
    internal class CrossOutline : ShapeRendering5.ShapeRenderer
    {
        /// <summary>
        /// 上下左右形状类构造函数
        /// </summary>
        /// <param name="context">绘制上下文</param>
        /// <param name="offsetX">X偏移</param>
        /// <param name="offsetY">Y偏移</param>
        /// <param name="shape">形状对象</param>
        internal CrossOutline(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape)
            : base(context, offsetX, offsetY, shape)
        { }
        /// <summary>
        /// 初始化矩形路径信息
        /// </summary>
        /// <param name="bounds">矩形框信息</param>
        /// <returns>GraphicsPath</returns>
        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[12];
            float armWidth = 0f;
            // kcd[0] is a fraction of the shorter side in units of 1/100000; for example, 50000 on
            // a 100 by 80 box gives 80 * 0.5 = 40. Without adjust values, the default factor
            // 0.24153 gives 19.32 for that box.
            if (Format.extra != null && Format.extra.kcd.Count > 0)
            {
                armWidth = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
            }
            else
            {
                armWidth = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
            }
            // A zero or negative thickness, such as a kcd[0] of 0, draws only the two centre lines
            // instead of a filled cross.
            if (armWidth <= 0f)
            {
                points[0] = new PointF((0.135f * bounds.Width) + this.TextInsetTop, bounds.Height / 2f + this.TextInsetRight);
                points[1] = new PointF((bounds.Width / 2f) + this.TextInsetTop, (0.135f * bounds.Height) + this.TextInsetRight);
                points[2] = new PointF((0.865f * bounds.Width) + this.TextInsetTop, (bounds.Height / 2f) + this.TextInsetRight);
                points[3] = new PointF((bounds.Width / 2f) + this.TextInsetTop, (0.865f * bounds.Height) + this.TextInsetRight);
                path.AddLine(points[0], points[2]);
                // StartFigure after each line keeps the two strokes from being joined by a
                // connecting segment, and the path is returned open.
                path.StartFigure();
                path.AddLine(points[1], points[3]);
                path.StartFigure();
                return path;
            }
            // Points run clockwise from the upper-left end of the horizontal arm. For a 100 by 80
            // box with thickness 19.32, the arm edges sit at x 40.34 and 59.66 and y 30.34 and
            // 49.66, so points[0] is (13.5, 30.34) and points[2] is (40.34, 10.8).
            points[0] = new PointF((0.135f * bounds.Width) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + this.TextInsetRight);
            points[1] = new PointF(((bounds.Width - armWidth) / 2f) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + this.TextInsetRight);
            points[2] = new PointF(((bounds.Width - armWidth) / 2f) + this.TextInsetTop, (0.135f * bounds.Height) + this.TextInsetRight);
            points[3] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + this.TextInsetTop, (0.135f * bounds.Height) + this.TextInsetRight);
            points[4] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + this.TextInsetRight);
            points[5] = new PointF((0.865f * bounds.Width) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + this.TextInsetRight);
            points[6] = new PointF((0.865f * bounds.Width) + this.TextInsetTop, (((bounds.Height - armWidth) / 2f) + armWidth) + this.TextInsetRight);
            points[7] = new PointF(((bounds.Width - armWidth) / 2f + armWidth) + this.TextInsetTop, (((bounds.Height - armWidth) / 2f) + armWidth) + this.TextInsetRight);
            points[8] = new PointF(((bounds.Width - armWidth) / 2f + armWidth) + this.TextInsetTop, 0.865f * bounds.Height + this.TextInsetRight);
            points[9] = new PointF(((bounds.Width - armWidth) / 2f) + this.TextInsetTop, (0.865f * bounds.Height) + this.TextInsetRight);
            points[10] = new PointF(((bounds.Width - armWidth) / 2f) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + armWidth + this.TextInsetRight);
            points[11] = new PointF((0.135f * bounds.Width) + this.TextInsetTop, ((bounds.Height - armWidth) / 2f) + armWidth + this.TextInsetRight);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            path.AddLine(points[3], points[4]);
            path.AddLine(points[4], points[5]);
            path.AddLine(points[5], points[6]);
            path.AddLine(points[6], points[7]);
            path.AddLine(points[7], points[8]);
            path.AddLine(points[8], points[9]);
            path.AddLine(points[9], points[10]);
            path.AddLine(points[10], points[11]);
            path.AddLine(points[11], points[0]);
            // Closing the figure lets the twelve edges fill as a single polygon.
            path.CloseFigure();
            return path;
        }
    }
}
