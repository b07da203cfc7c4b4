using System.Drawing;
using App.Diagrams.Rendering;

namespace Shapes.Segment
{
    /// <summary>   Segment path painter.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class SegmentPathPainter : ShapeRendering5.ShapeRenderer
    {

        /// <summary>   Initializes a new instance of the
        /// <see cref="Shapes.Segment.SegmentPathPainter"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal SegmentPathPainter(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary>   Draws the shape.    /// </summary>
        internal override void Draw()
        {
            // The builder is configured before BuildPaths is called, so this call has to stay
            // ahead of it.
            PathEngine.ShapeBuilder draw = new PathEngine.ShapeBuilder();
            draw.ApplySource(cld.RenderQuality.ClockwiseGiveGreater);
            float x = TextInsetTop;    //获取x值
            float y = TextInsetRight;    //获取y值

            float width = this.Format.Bounds().Width;  //宽
            float height = this.Format.Bounds().Height;    //高

            RectangleF mrect = new RectangleF(x, y, width, height);  //获取矩形
            System.Drawing.Drawing2D.SmoothingMode original = Graphics.imethod_54();
            Graphics.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);//消除锯齿

            Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());   //通过边框创建画笔

            // This returns one path per segment, laid out inside the shape's rectangle.
            var content = draw.BuildPaths(mrect.X, mrect.Y, mrect.Width, mrect.Height);
            int length = content.Length;
            // An empty result returns before DrawText runs and before the smoothing mode is
            // restored.
            if (length == 0) return;
            //接着通过绘画的行数去创建波浪图形
            for (int i = 0; i < length; i++)
            {
                // Each segment is filled and then stroked before the next one, so later segments
                // paint over the strokes of earlier ones.
                if (this.Format.Style().GetIsNone() == false)
                {

                    Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), content[i]);
                    this.Graphics.FillPath(brush, content[i]);
                }
                if (this.Format.Stroke().IsEmpty() == false)
                    this.Graphics.imethod_18(pen, content[i]);

            }

            base.DrawText();
            // The mode is restored after DrawText, so the text is also drawn anti-aliased.
            Graphics.imethod_55(original);
        }
    }
}
