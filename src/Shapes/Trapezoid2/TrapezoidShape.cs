/*
 * Builds a four-sided polygon for rect with two corners pulled in horizontally by an amount from
 * the first adjust value. Index 1 or 4 keeps the top at full width and narrows the bottom; index 2
 * or 3 narrows the top and keeps the bottom at full width.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Trapezoid2
{
    internal class TrapezoidShape : bjf.ShapeBase
    {
        internal TrapezoidShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF rect)
        {
            float num = rect.X;
            float num2 = rect.Y;
            float num3 = rect.Width;
            float num4 = rect.Height;
            PointF[] array = new PointF[4];
            float num5 = 0f;
            // The inset is the width times the adjust value over 21600. With no adjust value it is
            // 0.2549537 of the width, about 25.5 for a width of 100.
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                num5 = rect.Width * (Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f);
            }
            else
            {
                num5 = rect.Width * 0.2549537f;
            }
            switch (ShapeData.index)
            {
                case 1:
                case 4:
                    // Corners are taken from rect.X and rect.Y plus rect's size and listed
                    // clockwise from the top-left.
                    array[0] = new PointF(num, num2);
                    array[1] = new PointF(num + num3, num2);
                    array[2] = new PointF(num + num3 - num5, num2 + num4);
                    array[3] = new PointF(num + num5, num2 + num4);
                    break;
                case 2:
                case 3:
                    array[0] = new PointF(num + num5, num2);
                    array[1] = new PointF(num + num3 - num5, num2);
                    array[2] = new PointF(num + num3, num2 + num4);
                    array[3] = new PointF(num, num2 + num4);
                    break;
            }
            // AddPolygon closes the figure on its own. For an index outside 1 to 4, all four
            // points stay at (0,0).
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddPolygon(array);
            return graphicsPath;
        }
    }
}
