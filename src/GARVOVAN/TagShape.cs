/*
 * Builds a five-sided tag outline: a rectangle with one corner cut off diagonally at 20% of the
 * width and 20% of the height. Format.ZOrder picks the corner, and each case lists its points
 * clockwise starting on the top edge so AddPolygon closes the shape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using ShapeRendering5;
using Graphics2;
using Diagramming;

namespace GARVOVAN
{
    /// <summary>
    /// 切角标签形状
    /// </summary>
    internal class TagShape : ShapeRenderer
    {
        internal TagShape(RenderContext sc, float xscale, float yscale, DiagramShape sgp) : base(sc, xscale, yscale, sgp) { }

        /// <summary>
        /// 返回指定点知GraphicsPath对象
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF size)
        {
            float x = size.X;
            float y = size.Y;
            float width = size.Width;
            float height = size.Height;
            PointF[] myPoint = new PointF[5];
            // ZOrder 1 cuts the top-left corner, 2 the bottom-left, 3 the bottom-right and 4 the
            // top-right.
            switch (Format.ZOrder)
            {
                case 1:
                    // For a 100 by 50 rectangle at the origin, case 1 cuts from (20, 0) to (0,
                    // 10), so the cut is longer along the wider side.
                    myPoint[0] = new PointF(x + 0.2f * width, y);
                    myPoint[1] = new PointF(x + width, y);
                    myPoint[2] = new PointF(x + width, y + height);
                    myPoint[3] = new PointF(x, y + height);
                    myPoint[4] = new PointF(x, y + 0.2f * height);
                    break;
                case 2:
                    myPoint[0] = new PointF(x, y);
                    myPoint[1] = new PointF(x + width, y);
                    myPoint[2] = new PointF(x + width, y + height);
                    myPoint[3] = new PointF(x + 0.2f * width, y + height);
                    myPoint[4] = new PointF(x, y + 0.8f * height);
                    break;
                case 3:
                    myPoint[0] = new PointF(x, y);
                    myPoint[1] = new PointF(x + width, y);
                    myPoint[2] = new PointF(x + width, y + 0.8f * height);
                    myPoint[3] = new PointF(x + 0.8f * width, y + height);
                    myPoint[4] = new PointF(x, y + height);
                    break;
                case 4:
                    myPoint[0] = new PointF(x, y);
                    myPoint[1] = new PointF(x + 0.8f * width, y);
                    myPoint[2] = new PointF(x + width, y + 0.2f * height);
                    myPoint[3] = new PointF(x + width, y + height);
                    myPoint[4] = new PointF(x, y + height);
                    break;
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(myPoint);
            return path;
        }
    }

}
