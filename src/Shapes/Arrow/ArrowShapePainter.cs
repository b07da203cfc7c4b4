/*
 * Paints a rectangle with one corner folded over: a five-point outline with that corner cut off,
 * plus a small triangle for the fold. The fold size is a fraction of the shorter side. That
 * fraction is the first kcd entry over 100000, or 0.17 by default, and Format.ZOrder 1 to 4 picks
 * the corner. Both polygons are filled with one brush built over the whole bounding rectangle,
 * then outlined, then the text is drawn. The SmoothingMode returned by imethod_54 is kept and
 * handed back to imethod_55 at the end, so anti-aliasing is switched on only for the span of this
 * call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace Shapes.Arrow
{
    /// <summary>   Arrow shape painter.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class ArrowShapePainter : ShapeRendering5.ShapeRenderer
    {
        /// <summary>   Initializes a new instance of the
        /// <see cref="Shapes.Arrow.ArrowShapePainter"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal ArrowShapePainter(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary>   Draws the shape.    /// </summary>
        internal override void Draw()
        {
            float x = TextInsetTop;    //获取x值
            float y = TextInsetRight;    //获取y值

            float width = this.Format.Bounds().Width;  //宽
            float height = this.Format.Bounds().Height;    //高

            // kcd values are in hundred-thousandths, so an entry of 25000 gives a fraction of
            // 0.25. With no extra data or an empty kcd the fraction is 0.17.
            float btcurveProp = 0;
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                    btcurveProp = Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
                else
                    btcurveProp = 0.17f;
            else
                btcurveProp = 0.17f;

            RectangleF mrect = new RectangleF(x, y, width, height); //绘制矩形
            Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());   //通过边框创建画笔

            // Fold leg length is the fraction times the shorter side. For a 200 by 100 box with
            // the default 0.17 this is 17, so the cut runs 17 units along each of the two edges
            // meeting at the folded corner.
            float minHWProp = btcurveProp * (width > height ? height : width);

            System.Drawing.Drawing2D.SmoothingMode original = Graphics.imethod_54();
            Graphics.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);//消除锯齿
            PointF[] rectangle2 = new PointF[5];
            PointF[] toprightP = new PointF[3];

            // Case 1 folds the bottom-right corner, 2 the top-right, 3 the top-left and 4 the
            // bottom-left. Any other value leaves every point in both arrays at (0,0), so nothing
            // visible is filled or outlined. The triangle's third point sits 0.8 of the leg inside
            // the corner. For example, with a leg of 17 in case 1 that point is (x+186.4, y+86.4).
            switch (this.Format.ZOrder)
            {
                case 1:
                    PointF point1 = new PointF(x, y);
                    PointF point2 = new PointF(x + width, y);
                    PointF point3 = new PointF(x + width, y + height - minHWProp);
                    PointF point4 = new PointF(x + width - minHWProp, y + height);
                    PointF point5 = new PointF(x, y + height);
                    PointF point6 = new PointF(x + width - 0.8f * minHWProp, y + height - 0.8f * minHWProp);
                    rectangle2[0] = point1;
                    rectangle2[1] = point2;
                    rectangle2[2] = point3;
                    rectangle2[3] = point4;
                    rectangle2[4] = point5;
                    toprightP[0] = point3;
                    toprightP[1] = point4;
                    toprightP[2] = point6;
                    break;
                case 2:
                    point1 = new PointF(x, y);
                    point2 = new PointF(x + width - minHWProp, y);
                    point3 = new PointF(x + width, y + minHWProp);
                    point4 = new PointF(x + width, y + height);
                    point5 = new PointF(x, y + height);
                    point6 = new PointF(x + width - 0.8f * minHWProp, y + 0.8f * minHWProp);
                    rectangle2[0] = point1;
                    rectangle2[1] = point2;
                    rectangle2[2] = point3;
                    rectangle2[3] = point4;
                    rectangle2[4] = point5;
                    toprightP[0] = point2;
                    toprightP[1] = point3;
                    toprightP[2] = point6;
                    break;
                case 3:
                    point1 = new PointF(x + minHWProp, y);
                    point2 = new PointF(x + width, y);
                    point3 = new PointF(x + width, y + height);
                    point4 = new PointF(x, y + height);
                    point5 = new PointF(x, y + minHWProp);
                    point6 = new PointF(x + 0.8f * minHWProp, y + 0.8f * minHWProp);
                    rectangle2[0] = point1;
                    rectangle2[1] = point2;
                    rectangle2[2] = point3;
                    rectangle2[3] = point4;
                    rectangle2[4] = point5;
                    toprightP[0] = point1;
                    toprightP[1] = point5;
                    toprightP[2] = point6;
                    break;
                case 4:
                    point1 = new PointF(x, y);
                    point2 = new PointF(x + width, y);
                    point3 = new PointF(x + width, y + height);
                    point4 = new PointF(x + minHWProp, y + height);
                    point5 = new PointF(x, y + height - minHWProp);
                    point6 = new PointF(x + 0.8f * minHWProp, y + height - 0.8f * minHWProp);
                    rectangle2[0] = point1;
                    rectangle2[1] = point2;
                    rectangle2[2] = point3;
                    rectangle2[3] = point4;
                    rectangle2[4] = point5;
                    toprightP[0] = point4;
                    toprightP[1] = point5;
                    toprightP[2] = point6;
                    break;
            }
            if (this.Format.Style().GetIsNone() == false)
            {
                // The brush is made from the full bounding rectangle rather than from either
                // polygon, so the body and the fold share one brush geometry.
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(mrect);

                //创建面型填充
                Brush texture = DiagramRenderer.CreatePathBrush(Format.Style(), path);
                this.Graphics.FillPolygon(texture, rectangle2);
                // The fold triangle is filled after the body, so it is painted on top of it.
                this.Graphics.FillPolygon(texture, toprightP);
            }
            if (this.Format.Stroke().IsEmpty() == false)
            {
                // Each polygon gets its own outline, so the diagonal cut is stroked twice, once as
                // the body's edge and once as the triangle's.
                this.Graphics.imethod_20(pen, rectangle2);
                this.Graphics.imethod_20(pen, toprightP);
            }
            // Text is drawn before the smoothing mode is restored, so it is also rendered with
            // anti-aliasing.
            base.DrawText();
            Graphics.imethod_55(original);
        }
    }
}
