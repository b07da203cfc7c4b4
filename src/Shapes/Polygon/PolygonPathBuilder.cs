/// <summary>   Defines the polygon path builder class.  </summary>

using System;
using System.Drawing;

namespace Shapes.Polygon
{
    /// <summary>   Polygon path builder.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class PolygonPathBuilder : ShapeRendering5.ShapeRenderer
    {

        /// <summary>   Initializes a new instance of the
        /// <see cref="Shapes.Polygon.PolygonPathBuilder"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal PolygonPathBuilder(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary>   Creates a path.
        /// </summary>
        /// <param name="rect"> The rectangle. </param>
        /// <returns>   A GraphicsPath. </returns>
        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
        {
            // Returns a six-point outline, a triangle, or the plain rectangle, depending on two
            // adjustments: heightWidthsss from kcd[0] and btLength from kcd[1]. Both are 0.33333
            // of the shorter side when no kcd value exists.
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pointF = new PointF[6];
            float heightWidthsss = 0, rightLeftPointY = 0, btLength = 0;
            // This is the raw sum of the two kcd values before scaling. It stays 0 on the default
            // branches, so the triangle case below is reachable only through explicit kcd data.
            float ResultcurveT4333640S3 = 0;
            // Both adjustments scale the shorter side. A non-empty kcd that lacks kcd[1] takes the
            // default 33333 for it.
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                {
                    heightWidthsss = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    btLength = Math.Min(rect.Width, rect.Height) * (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 33333f) / 100000f;
                    ResultcurveT4333640S3 = Convert.ToSingle(Format.extra.kcd[0]) + (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 33333f);
                }
                else
                {
                    heightWidthsss = Math.Min(rect.Width, rect.Height) * 0.33333f;
                    btLength = Math.Min(rect.Width, rect.Height) * 0.33333f;
                }
            else
            {
                heightWidthsss = Math.Min(rect.Width, rect.Height) * 0.33333f;
                btLength = Math.Min(rect.Width, rect.Height) * 0.33333f;
            }

            // This branch uses AddRectangle with rect's own position, while the other branches
            // offset their points by TextInsetTop and TextInsetRight.
            if (heightWidthsss <= 0)  //外圈和内圈重叠，直接变成矩形
            {
                path.AddRectangle(rect);
                path.CloseFigure();
                return path;
            }
            else  //外圈和内圈不重叠
            {
                // This is an exact float comparison. kcd values of 50000 and 50000, or a lone
                // 66667 plus the default 33333, sum to exactly 100000 and select a right triangle
                // with corners at top-left, top-right and bottom-left.
                if (ResultcurveT4333640S3 == 100000)  //实际为：ResultcurveT4333640S3 == 1
                {
                    pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                    pointF[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                    pointF[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
                    path.AddLine(pointF[0], pointF[1]);
                    path.AddLine(pointF[1], pointF[2]);
                    path.AddLine(pointF[2], pointF[0]);
                }
                else
                {
                    // Worked example for a 200 by 100 rect with both adjustments at 33.333:
                    // rightLeftPointY = (100 - 33.333) * 2 = 133.33 and tbBigLine = (200 - 33.333)
                    // * 0.5 = 83.33. Case 1 then yields (0,0), (200,0), (133.33,33.33),
                    // (33.33,33.33), (33.33,83.33) and (0,100) before the inset offsets.
                    rightLeftPointY = (rect.Height - heightWidthsss) * rect.Width / rect.Height;  //左右点的竖直线段长度=（高-t1,t2）*（宽/高），以高为定值来计算
                    float tbBigLine = (rect.Width - btLength) * rect.Height / rect.Width;   //上下点的水平线段长度=（宽-t3,t4）*（高/宽）以宽为定值来计算
                    // Case 4 mirrors the case 1 outline left to right, case 2 mirrors it top to
                    // bottom, and case 3 mirrors it both ways. A ZOrder outside 1 to 4 leaves all
                    // six points at (0,0), so the path collapses to a single point.
                    switch (this.Format.ZOrder)
                    {
                        case 1://方向为左
                            pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                            pointF[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                            pointF[2] = new PointF(rightLeftPointY + TextInsetTop, heightWidthsss + TextInsetRight);
                            pointF[3] = new PointF(btLength + TextInsetTop, heightWidthsss + TextInsetRight);
                            pointF[4] = new PointF(btLength + TextInsetTop, tbBigLine + TextInsetRight);
                            pointF[5] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
                            break;
                        case 2://方向为上
                            pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                            pointF[1] = new PointF(btLength + TextInsetTop, rect.Height - tbBigLine + TextInsetRight);
                            pointF[2] = new PointF(btLength + TextInsetTop, rect.Height - heightWidthsss + TextInsetRight);
                            pointF[3] = new PointF(rightLeftPointY + TextInsetTop, rect.Height - heightWidthsss + TextInsetRight);
                            pointF[4] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
                            pointF[5] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
                            break;
                        case 3://方向为右
                            pointF[0] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                            pointF[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight + rect.Height);
                            pointF[2] = new PointF(TextInsetTop, rect.Height + TextInsetRight);
                            pointF[3] = new PointF(rect.Width - rightLeftPointY + TextInsetTop, rect.Height - heightWidthsss + TextInsetRight);
                            pointF[4] = new PointF(rect.Width - btLength + TextInsetTop, rect.Height - heightWidthsss + TextInsetRight);
                            pointF[5] = new PointF(rect.Width + TextInsetTop - btLength, rect.Height - tbBigLine + TextInsetRight);
                            break;
                        case 4://方向为下
                            pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                            pointF[1] = new PointF(rect.Width + TextInsetTop, TextInsetRight);
                            pointF[2] = new PointF(rect.Width + TextInsetTop, rect.Height + TextInsetRight);
                            pointF[3] = new PointF(rect.Width - btLength + TextInsetTop, tbBigLine + TextInsetRight);
                            pointF[4] = new PointF(rect.Width - btLength + TextInsetTop, heightWidthsss + TextInsetRight);
                            pointF[5] = new PointF(rect.Width - rightLeftPointY + TextInsetTop, heightWidthsss + TextInsetRight);
                            break;
                    }

                    // Points are joined in array order and the sixth joins back to the first, so
                    // the point order in each case defines the outline's winding.
                    path.AddLine(pointF[0], pointF[1]);
                    path.AddLine(pointF[1], pointF[2]);
                    path.AddLine(pointF[2], pointF[3]);
                    path.AddLine(pointF[3], pointF[4]);
                    path.AddLine(pointF[4], pointF[5]);
                    path.AddLine(pointF[5], pointF[0]);
                    path.CloseFigure();

                }
            }
            return path;
        }
    }
}
