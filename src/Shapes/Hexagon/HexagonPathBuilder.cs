using System.Drawing;

namespace Shapes.Hexagon
{
    /// <summary>   Hexagon path builder.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class HexagonPathBuilder : ShapeRendering5.ShapeRenderer
    {

        /// <summary>   Initializes a new instance of the
        /// <see cref="Shapes.Hexagon.HexagonPathBuilder"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal HexagonPathBuilder(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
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

            // The origin comes from TextInsetTop and TextInsetRight, not from rect.X and rect.Y;
            // only the size comes from rect.
            float x = TextInsetTop;    //获取x值
            float y = TextInsetRight;    //获取y值
            float width = rect.Width;  //宽
            float height = rect.Height;    //高

            PointF[] poins = new PointF[7];

            // The outline has seven points at fixed fractions, and no adjustment is read. Cases 2
            // and 3 give a flat top edge with a point at the bottom middle. Cases 1 and 4 mirror
            // this vertically. Any other value leaves all points at the origin.
            switch (this.Format.ZOrder)
            {
                case 2:
                case 3:
                    // For example, a 100x50 shape gives a top edge from x=28 to x=72 and side
                    // vertices at y=18.
                    poins[0] = new PointF(x + 0.28f * width, y);
                    poins[1] = new PointF(x + 0.72f * width, y);
                    poins[2] = new PointF(x + width, y + 0.36f * height);
                    poins[3] = new PointF(x + 0.90f * width, y + 0.8f * height);
                    poins[4] = new PointF(x + 0.5f * width, y + height);
                    poins[5] = new PointF(x + 0.10f * width, y + 0.8f * height);
                    poins[6] = new PointF(x, y + 0.36f * height);
                    break;
                case 1:
                case 4:
                    poins[0] = new PointF(x + 0.5f * width, y);
                    poins[1] = new PointF(x + 0.90f * width, y + 0.2f * height);
                    poins[2] = new PointF(x + width, y + 0.64f * height);
                    poins[3] = new PointF(x + 0.72f * width, y + height);
                    poins[4] = new PointF(x + 0.28f * width, y + height);
                    poins[5] = new PointF(x, y + 0.64f * height);
                    poins[6] = new PointF(x + 0.10f * width, y + 0.2f * height);
                    break;
                default:
                    break;
            }

            // The points are joined in array order round the outline, and the figure is closed
            // back to poins[0].
            path.AddLine(poins[0], poins[1]);
            path.AddLine(poins[1], poins[2]);
            path.AddLine(poins[2], poins[3]);
            path.AddLine(poins[3], poins[4]);
            path.AddLine(poins[4], poins[5]);
            path.AddLine(poins[5], poins[6]);
            path.AddLine(poins[6], poins[0]);
            path.CloseFigure();

            return path;
        }
    }
}
