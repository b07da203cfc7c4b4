using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ceq
{
    /// <summary>
    /// Four-way arrow: a cross of two shafts with a head at each end, as one 24-point polygon.
    /// Shaft thickness, head half-width and head length are a quarter of the shorter side, as
    /// in the four-way arrow of the other drawing family (App.Shapes.Cross.CrossArrowShape).
    /// </summary>
    internal class FourWayArrowShape : bjf.ShapeBase
    {
        internal FourWayArrowShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float length = r.Width;
            float width = r.Height;
            float side = Math.Min(length, width);
            float shaft = side * 0.25f;
            float headHalf = side * 0.25f;
            float headLength = side * 0.25f;
            float headLeft = length / 2f - headHalf;
            float shaftLeft = length / 2f - shaft / 2f;
            float shaftRight = shaftLeft + shaft;
            float wing = headHalf - shaft / 2f;
            float headRight = length - headLeft;
            float x = this.Left;
            float y = this.Top;
            PointF[] points = new PointF[24];
            // Clockwise from the top head's left barb: top, right, bottom, then left arm.
            points[0] = new PointF(x + headLeft, y + headLength);
            points[1] = new PointF(x + length / 2f, y);
            points[2] = new PointF(x + headRight, y + headLength);
            points[3] = new PointF(x + shaftRight, y + headLength);
            points[4] = new PointF(x + shaftRight, y + width / 2f - shaft / 2f);
            points[5] = new PointF(x + length - headLength, y + width / 2f - shaft / 2f);
            points[6] = new PointF(x + length - headLength, y + width / 2f - shaft / 2f - wing);
            points[7] = new PointF(x + length, y + width / 2f);
            points[8] = new PointF(x + length - headLength, y + width / 2f + shaft / 2f + wing);
            points[9] = new PointF(x + length - headLength, y + width / 2f + shaft / 2f);
            points[10] = new PointF(x + shaftRight, y + width / 2f + shaft / 2f);
            points[11] = new PointF(x + shaftRight, y + width - headLength);
            points[12] = new PointF(x + headRight, y + width - headLength);
            points[13] = new PointF(x + length / 2f, y + width);
            points[14] = new PointF(x + headLeft, y + width - headLength);
            points[15] = new PointF(x + headLeft + wing, y + width - headLength);
            points[16] = new PointF(x + headLeft + wing, y + width / 2f + shaft / 2f);
            points[17] = new PointF(x + headLength, y + width / 2f + shaft / 2f);
            points[18] = new PointF(x + headLength, y + width / 2f + shaft / 2f + wing);
            points[19] = new PointF(x, y + width / 2f);
            points[20] = new PointF(x + headLength, y + width / 2f - shaft / 2f - wing);
            points[21] = new PointF(x + headLength, y + width / 2f - shaft / 2f);
            points[22] = new PointF(x + headLeft + wing, y + width / 2f - shaft / 2f);
            points[23] = new PointF(x + headLeft + wing, y + headLength);
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
    }
}
