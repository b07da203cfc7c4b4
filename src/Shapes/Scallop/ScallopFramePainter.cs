/// <summary>   Defines the scallop frame painter class.  </summary>
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace Shapes.Scallop
{
    /// <summary>   Scallop frame painter.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class ScallopFramePainter : ShapeRendering5.ShapeRenderer
    {
        /// <summary>   Initializes a new instance of the <see cref="ScallopFramePainter"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal ScallopFramePainter(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary> Draws the shape .  </summary>
        internal override void Draw()
        {
            // Paints a rectangle whose corners are rounded by inset quarter arcs and whose left
            // and right sides carry an inward notch at mid-height, all with radius curvetada. The
            // origin is Format.Left() and Format.Top().
            float adjust = 0f;  //调整值

            float x = this.Format.Left();    //获取x值
            float y = this.Format.Top();    //获取y值

            float width = this.Format.Bounds().Width;  //宽
            float height = this.Format.Bounds().Height;    //高

            RectangleF rect = new RectangleF(x, y, width, height);  //按参数新建一个矩形
            Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());   //通过边框获取画笔
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                    adjust = Convert.ToSingle(this.Format.extra.kcd[0]);
                else
                    adjust = 8333f;
            else
                adjust = 8333f;
            // The raw kcd value is scaled here rather than when it is read. The default 8333 on an
            // 80-unit shorter side gives a radius of 6.6664, and each arc sits in a box two radii
            // square.
            float curvetada = adjust * (width > height ? height : width) / 100000f;   //偏移长度

            if (this.Format.Style().GetIsNone() == false)
            {
                GraphicsPath path = new GraphicsPath();
                // Corner arcs are centred two radii in from the side and one radius down from the
                // edge. The straight runs that AddArc adds between consecutive arcs therefore lie
                // along the top and bottom edges, and one radius inside the left and right edges.
                path.AddArc(x + width - 3 * curvetada, y, 2 * curvetada, 2 * curvetada, 270, 90);
                // The two negative-sweep arcs are centred on the right edge, one radius above and
                // one below mid-height. They meet at (x+width, y+height/2) and cut a rounded notch
                // into the side. The left side mirrors this at x.
                path.AddArc(x + width - curvetada, y + height / 2 - 2 * curvetada, 2 * curvetada, 2 * curvetada, 180, -90);
                path.AddArc(x + width - curvetada, y + height / 2, 2 * curvetada, 2 * curvetada, 270, -90);
                path.AddArc(x + width - 3 * curvetada, y + height - 2 * curvetada, 2 * curvetada, 2 * curvetada, 0, 90);
                path.AddArc(x + curvetada, y + height - 2 * curvetada, 2 * curvetada, 2 * curvetada, 90, 90);
                path.AddArc(x - curvetada, y + height / 2, 2 * curvetada, 2 * curvetada, 0, -90);
                path.AddArc(x - curvetada, y + height / 2 - 2 * curvetada, 2 * curvetada, 2 * curvetada, 90, -90);
                path.AddArc(x + curvetada, y, 2 * curvetada, 2 * curvetada, 180, 90);
                path.CloseFigure();

                Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), path);
                this.Graphics.FillPath(brush, path);
            }

            //为去掉跟rect相交处的黑线
            if (this.Format.Stroke().IsEmpty() == false)
            {
                GraphicsPath path = new GraphicsPath();
                // The outline is split into a right and a left open figure, so the straight runs
                // along the top and bottom edges are filled but not stroked.
                path.StartFigure(); //添加一个角曲线后关闭这个fugure
                path.AddArc(x + width - 3 * curvetada, y, 2 * curvetada, 2 * curvetada, 270, 90);
                path.AddArc(x + width - curvetada, y + height / 2 - 2 * curvetada, 2 * curvetada, 2 * curvetada, 180, -90);
                path.AddArc(x + width - curvetada, y + height / 2, 2 * curvetada, 2 * curvetada, 270, -90);
                path.AddArc(x + width - 3 * curvetada, y + height - 2 * curvetada, 2 * curvetada, 2 * curvetada, 0, 90);

                path.StartFigure();
                path.AddArc(x + curvetada, y + height - 2 * curvetada, 2 * curvetada, 2 * curvetada, 90, 90);
                path.AddArc(x - curvetada, y + height / 2, 2 * curvetada, 2 * curvetada, 0, -90);
                path.AddArc(x - curvetada, y + height / 2 - 2 * curvetada, 2 * curvetada, 2 * curvetada, 90, -90);
                path.AddArc(x + curvetada, y, 2 * curvetada, 2 * curvetada, 180, 90);
                path.StartFigure();

                this.Graphics.imethod_18(pen, path);
            }

            // Text follows both passes; this method does not change the smoothing mode.
            base.DrawText();
        }
    }
}
