/*
 * Builds a rounded-rectangle outline for rect. The corner radius comes from the first adjust value
 * as a part of the shorter side, and the outline falls back to a plain rectangle when the radius
 * is zero or negative.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.RoundedRect
{
    internal class RoundedRectangleShape : bjf.ShapeBase
    {
        internal RoundedRectangleShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF rect)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            float num;
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                // The radius is the shorter side scaled by the adjust value on a 21600 scale: 200
                // by 100 with value 5400 gives 25.
                num = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue()) / 21600f;
            }
            else
            {
                // The default radius is a fifth of the shorter side, which is 20 for a 200 by 100
                // rect.
                num = Math.Min(rect.Width, rect.Height) * 0.2f;
            }
            // A zero or negative radius would give empty arc boxes, so the corners are left
            // square.
            if (num <= 0f)
            {
                graphicsPath.AddRectangle(rect);
                graphicsPath.CloseFigure();
                return graphicsPath;
            }
            // Each corner arc sits in a square box one diameter wide. The box moves clockwise from
            // top-left to top-right, bottom-right and bottom-left, and CloseFigure joins the last
            // arc back to the first.
            float num2 = num * 2f;
            SizeF size = new SizeF(num2, num2);
            RectangleF arc = new RectangleF(rect.Location, size);
            graphicsPath.AddArc(arc, 180f, 90f);
            arc.X = rect.Right - num2;
            graphicsPath.AddArc(arc, 270f, 90f);
            arc.Y = rect.Bottom - num2;
            graphicsPath.AddArc(arc, 0f, 90f);
            arc.X = rect.Left;
            graphicsPath.AddArc(arc, 90f, 90f);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
