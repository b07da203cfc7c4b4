/*
 * Builds the outline of an L-shaped figure made of two bars along two adjoining sides of the box,
 * with ZOrder choosing the corner where they meet. The first adjustment sets the thickness of the
 * horizontal bar and the second sets the width of the vertical bar, both as fractions of the
 * shorter side. When both come out zero or negative, only two open edges are returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Bevel
{
    class BevelRectShape : ShapeRenderer
    {
        internal BevelRectShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath CreatePath(RectangleF rectangle_0)
        {
                // Six corners are enough for every case; a ZOrder outside 1 to 4 leaves all of
                // them at (0,0).
                GraphicsPath graphicsPath = new GraphicsPath();
                PointF[] array = new PointF[6];
                // num is the horizontal bar's thickness and num2 is the vertical bar's width.
                float num;
                float num2;
                if (Format.extra != null)
                {
                    if (Format.extra.Adjustments.Count > 0)
                    {
                        // Both adjustments are in hundred-thousandths of the shorter side; a
                        // missing second value falls back to 50000. On a 200 x 100 box, 25000
                        // gives 25.
                        num = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
                        num2 = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * (Format.extra.Adjustments.Count > 1 ? Convert.ToSingle(Format.extra.Adjustments[1]) : 50000f) / 100000f;
                    }
                    else
                    {
                        // With no adjustments both bars take half the shorter side, 50 each on a
                        // 200 x 100 box.
                        num = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.5f;
                        num2 = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.5f;
                    }
                }
                else
                {
                    num = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.5f;
                    num2 = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.5f;
                }
                // This applies only when both sizes are non-positive; one positive size is enough
                // to build the full figure. The result is an open, unclosed path running from the
                // top-left down to the bottom-left and across to the bottom-right.
                if (num <= 0f && num2 <= 0f)
                {
                    array[0] = new PointF(TextInsetTop, TextInsetRight);
                    array[1] = new PointF(TextInsetTop, rectangle_0.Height + TextInsetRight);
                    array[2] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height + TextInsetRight);
                    graphicsPath.AddLine(array[0], array[1]);
                    graphicsPath.AddLine(array[1], array[2]);
                    return graphicsPath;
                }
                switch (Format.ZOrder)
                {
                    // Bars on the left and bottom, meeting at the bottom-left. With 50 and 50 on
                    // 200 x 100 the corners are (0,0), (50,0), (50,50), (200,50), (200,100),
                    // (0,100).
                    case 1:
                        array[0] = new PointF(TextInsetTop, TextInsetRight);
                        array[1] = new PointF(num2 + TextInsetTop, TextInsetRight);
                        array[2] = new PointF(num2 + TextInsetTop, rectangle_0.Height - num + TextInsetRight);
                        array[3] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height - num + TextInsetRight);
                        array[4] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[5] = new PointF(TextInsetTop, rectangle_0.Height + TextInsetRight);
                        break;
                    // Bars on the top and left, meeting at the top-left.
                    case 2:
                        array[0] = new PointF(TextInsetTop, TextInsetRight);
                        array[1] = new PointF(rectangle_0.Width + TextInsetTop, TextInsetRight);
                        array[2] = new PointF(rectangle_0.Width + TextInsetTop, num + TextInsetRight);
                        array[3] = new PointF(num2 + TextInsetTop, num + TextInsetRight);
                        array[4] = new PointF(num2 + TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[5] = new PointF(TextInsetTop, rectangle_0.Height + TextInsetRight);
                        break;
                    // Bars on the top and right, meeting at the top-right.
                    case 3:
                        array[0] = new PointF(TextInsetTop, TextInsetRight);
                        array[1] = new PointF(rectangle_0.Width + TextInsetTop, TextInsetRight);
                        array[2] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[3] = new PointF(rectangle_0.Width - num2 + TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[4] = new PointF(rectangle_0.Width - num2 + TextInsetTop, num + TextInsetRight);
                        array[5] = new PointF(TextInsetTop, num + TextInsetRight);
                        break;
                    // Bars on the right and bottom, meeting at the bottom-right.
                    case 4:
                        array[0] = new PointF(rectangle_0.Width - num2 + TextInsetTop, TextInsetRight);
                        array[1] = new PointF(rectangle_0.Width + TextInsetTop, TextInsetRight);
                        array[2] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[3] = new PointF(TextInsetTop, rectangle_0.Height + TextInsetRight);
                        array[4] = new PointF(TextInsetTop, rectangle_0.Height - num + TextInsetRight);
                        array[5] = new PointF(rectangle_0.Width - num2 + TextInsetTop, rectangle_0.Height - num + TextInsetRight);
                        break;
                }
                graphicsPath.AddLine(array[0], array[1]);
                graphicsPath.AddLine(array[1], array[2]);
                graphicsPath.AddLine(array[2], array[3]);
                graphicsPath.AddLine(array[3], array[4]);
                // The edge from array[4] to array[5] is not added explicitly. GraphicsPath.AddLine
                // joins the end of the previous segment to the start of the new line within the
                // same figure, and that join supplies this edge.
                graphicsPath.AddLine(array[5], array[0]);
                graphicsPath.CloseFigure();
                return graphicsPath;
        }
    }
}
