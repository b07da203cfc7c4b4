/*
 * Builds a frame as one GraphicsPath holding an outer and an inner rectangle, each closed as its
 * own figure. Under the path's default alternate fill mode, only the band between the two
 * rectangles is filled. The band thickness is the shorter side times the first kcd entry over
 * 100000, or 0.13 of the height when no kcd value exists. Only the size of rect is used for the
 * two rectangles; their origin comes from TextInsetTop and TextInsetRight.
 */
using System;
using System.Drawing;

namespace Shapes.Frame
{
    /// <summary>   Frame path builder.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class FramePathBuilder : ShapeRendering5.ShapeRenderer
    {

        /// <summary>   Initializes a new instance of the
        /// <see cref="Shapes.Frame.FramePathBuilder"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal FramePathBuilder(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary>   Creates a path.
        /// </summary>
        /// <param name="rect"> The rectangle. </param>
        /// <returns>   A GraphicsPath. </returns>

        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pointF = new PointF[8];
            float heightWidthProp = 0;
            // Example: a 100 by 60 rect with kcd[0] of 10000 gives a thickness of 6. With no kcd
            // the thickness is 60 times 0.13, which is 7.8; this default uses the height alone,
            // even when the width is shorter.
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                    heightWidthProp = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                else
                    heightWidthProp = rect.Height * 0.13f;
            else
                heightWidthProp = rect.Height * 0.13f;

            // A zero or negative thickness returns a single rectangle placed at rect's own X and
            // Y, not at the inset origin used below.
            if (heightWidthProp <= 0)  //外圈和内圈重叠，直接变成矩形
            {
                path.AddRectangle(rect);
                path.CloseFigure();
                return path;
            }
            else   //外圈和内圈不重叠
            {
                pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                pointF[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                pointF[2] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
                pointF[3] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
            }
            // Inner corners sit one thickness in from each outer corner. For 100 by 60 with a
            // thickness of 6, they span (6,6) to (94,54) before the inset offsets.
            pointF[4] = new PointF(heightWidthProp + TextInsetTop, heightWidthProp + TextInsetRight);
            pointF[5] = new PointF(rect.Width - heightWidthProp + TextInsetTop, heightWidthProp + TextInsetRight);
            pointF[6] = new PointF(rect.Width - heightWidthProp + TextInsetTop, rect.Height - heightWidthProp + TextInsetRight);
            pointF[7] = new PointF(heightWidthProp + TextInsetTop, rect.Height - heightWidthProp + TextInsetRight);
            path.AddLine(pointF[0], pointF[1]);
            path.AddLine(pointF[1], pointF[2]);
            path.AddLine(pointF[2], pointF[3]);
            path.AddLine(pointF[3], pointF[0]);
            path.CloseFigure();
            path.AddLine(pointF[4], pointF[5]);
            path.AddLine(pointF[5], pointF[6]);
            path.AddLine(pointF[6], pointF[7]);
            path.AddLine(pointF[7], pointF[4]);
            path.CloseFigure();

            return path;
        }
    }
}
