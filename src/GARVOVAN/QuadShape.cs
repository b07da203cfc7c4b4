/*
 * Supplies a plain rectangular outline: CreatePath turns the given rectangle into a four-point
 * polygon, and all other behaviour comes from ShapeRenderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using ShapeRendering5;
using Graphics2;
using Diagramming;

namespace GARVOVAN
{
    /// <summary>
    /// 矩形形状
    /// </summary>
    internal class QuadShape : ShapeRenderer
    {
        internal QuadShape(RenderContext sc, float xscale, float yscale, DiagramShape sgp) : base(sc, xscale, yscale, sgp) { }


        /// <summary>
        /// 返回指定点知GraphicsPath对象
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF size)
        {
            float x = size.X;
            float y = size.Y;
            float width = size.Width;
            float height = size.Height;
            PointF[]	myPoint;
            myPoint = new PointF[4];
            // Corners go clockwise from the top-left; AddPolygon closes the figure from the
            // bottom-left back to the start.
            myPoint[0] = new PointF(x, y);
            myPoint[1] = new PointF(x + width, y);
            myPoint[2] = new PointF(x + width, y + height);
            myPoint[3] = new PointF(x, y + height);

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(myPoint);
            return path;
        }





    }

}
