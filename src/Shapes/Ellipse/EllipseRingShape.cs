using System;

/// <summary>   Defines the ellipse ring shape class.  </summary>
namespace Shapes.Ellipse
{
    /// <summary>   An ellipse ring.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class EllipseRingShape : ShapeRendering5.ShapeRenderer
    {
        /// <summary>   Initializes a new instance of the <see cref="T:Shapes.Ellipse.EllipseRingShape"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal EllipseRingShape(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }
        /// <summary>   Creates a path.
        /// </summary>
        /// <param name="rect"> The rectangle. </param>
        /// <returns>   A GraphicsPath. </returns>
        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
        {
            // The origin comes from TextInsetTop and TextInsetRight, and the size from
            // Format.Bounds(); the rect argument is not read.
            float x = TextInsetTop;    //获取x值
            float y = TextInsetRight;    //获取y值

            float width = this.Format.Bounds().Width;  //获取宽
            float height = this.Format.Bounds().Height;    //获取高

            float xshu = 0;
            // Adjustments are stored on a 100000 scale, so kcd[0] = 25000 gives 0.25. A missing
            // extra or an empty kcd falls back to 0.25.
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)    //获取ellipse的宽度占比
                    xshu = Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                else
                    xshu = 0.25f;   //没有值，获取默认值0.25
            else
                xshu = 0.25f;

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();  //创建一个path对象来绘制图形

            System.Drawing.RectangleF mrect = new System.Drawing.RectangleF(x, y, width, height);//设置矩形
            // Both ellipses share one path. Under the path's default alternate fill mode, the area
            // inside the inner ellipse is left unfilled, which forms the ring.
            path.AddEllipse(mrect); //外部圆

            // The thickness is measured against the shorter side so the ring is equally thick on
            // all sides. For example, 200x100 at 0.25 shrinks by 25 per side, giving an inner
            // ellipse of 150x50.
            float minData = width > height ? height : width;
            mrect.Inflate(-xshu * minData, -xshu * minData);    //缩小矩形
            path.AddEllipse(mrect); //内部圆
            return path;
        }
    }
}
