/*
 * Builds an outline from a 300-degree arc of the ellipse filling the bounds, plus three straight
 * lines that square off one corner of the box. Format.ZOrder 1 to 4 puts that corner at the bottom
 * right, top right, top left or bottom left; any other value gives an empty path. The lines link
 * the middle of the nearer horizontal side, the corner and the ellipse point at 45 degrees toward
 * it, in whichever order ends at the arc's starting point, so the outline finishes where it began.
 * GraphicsPath joins the arc's other end to the first line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes.CurvedArrow
{
    internal class CurvedArrowShape : ShapeRendering5.ShapeRenderer
    {
        internal CurvedArrowShape(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape) : base(context, left, top, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float x = bounds.X;
            float y = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;
            GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            double endX;
            double endY;
            switch (Format.ZOrder)
            {
                case 1:
                    // Screen y grows downward and sin 315 is negative, so this point is below and
                    // right of the centre. For 100 by 100 at 0,0 it is about (85.4, 85.4), the
                    // arc's start at 45 degrees.
                    endX = x + width / 2f + width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    endY = y + height / 2f - height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    graphicsPath.AddArc(x, y, width, height, 45f, -300f);
                    graphicsPath.AddLine(x + width / 2f, y + height, x + width, y + height);
                    graphicsPath.AddLine(x + width, y + height, x + width, (float)endY);
                    graphicsPath.AddLine(x + width, (float)endY, (float)endX, (float)endY);
                    break;
                case 2:
                    graphicsPath.AddArc(x, y, width, height, -45f, 300f);
                    endX = x + width / 2f + width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    endY = y + height / 2f + height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    graphicsPath.AddLine(x + width / 2f, y, x + width, y);
                    graphicsPath.AddLine(x + width, y, x + width, (float)endY);
                    graphicsPath.AddLine(x + width, (float)endY, (float)endX, (float)endY);
                    break;
                case 3:
                    // Here the arc starts at the top centre, and the last line comes back to it.
                    graphicsPath.AddArc(x, y, width, height, 270f, 300f);
                    endX = x + width / 2f - width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    endY = y + height / 2f + height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    graphicsPath.AddLine((float)endX, (float)endY, x, (float)endY);
                    graphicsPath.AddLine(x, (float)endY, x, y);
                    graphicsPath.AddLine(x, y, x + width / 2f, y);
                    break;
                case 4:
                    graphicsPath.AddArc(x, y, width, height, 90f, -300f);
                    endX = x + width / 2f - width / 2f * Math.Cos(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    endY = y + height / 2f - height / 2f * Math.Sin(AngleMath.AngleConverter.DegreesToRadians(315.0));
                    graphicsPath.AddLine((float)endX, (float)endY, x, (float)endY);
                    graphicsPath.AddLine(x, (float)endY, x, y + height);
                    graphicsPath.AddLine(x, y + height, x + width / 2f, y + height);
                    break;
            }

            return graphicsPath;
        }
    }
}
