/*
 * Builds a right triangle the size of rect, placed at m_left and m_top, with ShapeData.index
 * choosing which corner holds the right angle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Triangle2
{
    internal class TriangleShape : bjf.ShapeBase
    {
        internal TriangleShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF rect)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF[] array = new PointF[3];
            // The right angle is at the bottom-left for index 1, top-left for 2, top-right for 3
            // and bottom-right for 4. Any other index leaves all three points at (0,0).
            switch (ShapeData.index)
            {
                case 1:
                    // Only rect.Width and rect.Height are used; the position comes from m_left and
                    // m_top, so rect.X and rect.Y have no effect on the result.
                    array[0] = new PointF(m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, rect.Height + m_top);
                    array[2] = new PointF(m_left, rect.Height + m_top);
                    break;
                case 2:
                    array[0] = new PointF(m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, m_top);
                    array[2] = new PointF(m_left, rect.Height + m_top);
                    break;
                case 3:
                    array[0] = new PointF(m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, m_top);
                    array[2] = new PointF(rect.Width + m_left, rect.Height + m_top);
                    break;
                case 4:
                    array[0] = new PointF(rect.Width + m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, rect.Height + m_top);
                    array[2] = new PointF(m_left, rect.Height + m_top);
                    break;
            }
            // The three edges are joined in array order, and CloseFigure marks the figure as
            // closed.
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
