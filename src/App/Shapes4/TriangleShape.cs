/*
 * Builds a closed triangle outline for a diagram shape as a GraphicsPath. The apex's x position
 * comes from the shape's first adjustment value, or defaults to the middle of the bounds. The
 * Format.ZOrder value picks whether the apex sits on the top or the bottom edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes4
{
    internal class TriangleShape : ShapeRenderer
    {
        internal TriangleShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF[] array = new PointF[3];
            float num;
            if (this.Format.extra != null)
            {
                if (this.Format.extra.Adjustments.Count > 0)
                {
                    // The adjustment is a share of the width in 100000ths; for example, width 200
                    // and adjustment 25000 give 200 * 25000 / 100000 = 50.
                    num = bounds.Width * Convert.ToSingle(this.Format.extra.Adjustments[0]) / 100000f;
                }
                else
                {
                    num = bounds.Width / 2f;
                }
            }
            else
            {
                num = bounds.Width / 2f;
            }
            switch (this.Format.ZOrder)
            {
                // Apex at num on the top edge, base along the bottom; TextInsetTop shifts every x
                // and TextInsetRight shifts every y.
                case 1:
                case 4:
                    array[0] = new PointF(num + this.TextInsetTop, this.TextInsetRight);
                    array[1] = new PointF(bounds.Width + this.TextInsetTop, bounds.Height + this.TextInsetRight);
                    array[2] = new PointF(this.TextInsetTop, bounds.Height + this.TextInsetRight);
                    break;
                // Flat edge along the top, apex at num on the bottom edge.
                case 2:
                case 3:
                    array[0] = new PointF(this.TextInsetTop, this.TextInsetRight);
                    array[1] = new PointF(bounds.Width + this.TextInsetTop, this.TextInsetRight);
                    array[2] = new PointF(num + this.TextInsetTop, bounds.Height + this.TextInsetRight);
                    break;
                default:
                    break;
            }
            // The three lines join the points in order, and CloseFigure ends them as one closed
            // outline.
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
