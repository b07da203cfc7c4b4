/*
 * Builds a closed triangle whose third vertex is offset horizontally by an amount from the first
 * adjust value. For index 1 or 4 that vertex is the apex at the top; for index 2 or 3 it sits at
 * the bottom under a flat top edge.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Flag
{
    internal class FlagShape : bjf.ShapeBase
    {
        internal FlagShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF rect)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF[] array = new PointF[3];
            float num;
            // The offset is the width scaled by the adjust value on a 21600 scale, so width 100
            // with value 5400 gives 25. With no adjust value it is half the width, which centres
            // the vertex.
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                num = rect.Width * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f;
            }
            else
            {
                num = rect.Width / 2f;
            }
            switch (ShapeData.index)
            {
                case 1:
                case 4:
                    // Points are placed from m_left and m_top rather than rect.X and rect.Y; only
                    // the size of rect is used.
                    array[0] = new PointF(num + m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, rect.Height + m_top);
                    array[2] = new PointF(m_left, rect.Height + m_top);
                    break;
                case 2:
                case 3:
                    array[0] = new PointF(m_left, m_top);
                    array[1] = new PointF(rect.Width + m_left, m_top);
                    array[2] = new PointF(num + m_left, rect.Height + m_top);
                    break;
            }
            // For an index outside 1 to 4, all three points keep their default of (0,0).
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
