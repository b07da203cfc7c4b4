/*
 * Builds the outline path for a block arrow pointing right or left, sized from the given rectangle
 * and up to two adjustment values on a 21600-unit scale. CreatePath first derives the shaft
 * thickness and the head-base position. When the shaft thickness collapses to zero or less, it
 * returns either a set of open line segments or a triangle. Otherwise it traces a closed
 * seven-point outline whose direction comes from ShapeData.index.
 */
using Graphics2;
using bjf;
using ayg;
using Diagram;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Outlines2
{
    internal class ArrowShape : ShapeBase
    {
        #region Construct

        internal ArrowShape(RenderContext context, float left, float top, Shape shape)
            : base(context, left, top, shape)
        {
        }

        #endregion

        #region Function
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float v1 = 1f;
            float v2 = 1f;

            PointF[] pF = new PointF[7];

            GraphicsPath path = new GraphicsPath();

            // v1 is the shaft thickness and v2 is the distance from the left edge to the head
            // base; the default branch covers zero adjustments and more than two. For example, a
            // 100 by 60 rect with values 16200 and 5400 gives v2 = 75 and v1 = 60 - 2 * 15 = 30.
            switch (ShapeData.selection.Adjustments.Count)
            {
                default:
                    v1 = rect.Height - 2f * (float)(rect.Height * 0.2336574f);
                    v2 = rect.Width * 0.74703705f;
                    break;

                case 1:
                    // When there is one adjustment, id 327 makes it the horizontal value and any
                    // other id makes it the vertical one. The value that is not supplied uses its
                    // default fraction.
                    if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 327)
                    {
                        v2 = Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f * rect.Width;
                        v1 = rect.Height - 2f * (float)(rect.Height * 0.2336574f);
                    }
                    else
                    {
                        v2 = rect.Width * 0.74703705f;
                        v1 = rect.Height - 2f * (float)(Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f * rect.Height);
                    }
                    break;

                case 2:
                    v2 = Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f * rect.Width;
                    v1 = rect.Height - 2f * (float)(Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f * rect.Height);
                    break;
            }

            // A vertical value of 10800 or more makes v1 zero or negative. A horizontal value of
            // exactly 21600 makes v2 equal the width, leaving no head length, so only line
            // segments are added and the figure is left open.
            if (v1 <= 0f && v2 == rect.Width)
            {
                pF[0] = new PointF((float)rect.X, (float)rect.Height / 2f + (float)rect.Y);
                pF[1] = new PointF((float)rect.Width + (float)rect.X, (float)rect.Y);
                pF[2] = new PointF((float)rect.Width + (float)rect.X, (float)rect.Height / 2f + (float)rect.Y);
                pF[3] = new PointF((float)rect.Width + (float)rect.X, (float)rect.Height + (float)rect.Y);

                // GraphicsPath joins each new segment to the end of the previous one. These calls
                // therefore trace left-mid to right-mid, up to the top-right corner, back to
                // right-mid, and down to the bottom-right corner.
                path.AddLine(pF[0], pF[2]);
                path.AddLine(pF[1], pF[2]);
                path.AddLine(pF[2], pF[3]);
                return path;
            }
            else if (v1 <= 0f && v2 <= 0f)
            {
                // With no shaft thickness and the head base at or left of the left edge, the shape
                // reduces to a triangle from the two left corners to the midpoint of the right
                // edge.
                pF[0] = new PointF((float)rect.X, (float)rect.Y);
                pF[1] = new PointF((float)rect.Width + (float)rect.X, (float)rect.Height / 2f + (float)rect.Y);
                pF[2] = new PointF((float)rect.X, (float)rect.Height + (float)rect.Y);

                path.AddLine(pF[0], pF[1]);
                path.AddLine(pF[1], pF[2]);
                path.AddLine(pF[2], pF[0]);
                return path;
            }

            // Indexes 1 and 2 point right and 3 and 4 point left. The left form mirrors the right
            // one, so its head base sits at rect.Width - v2 and the head length is width - v2
            // either way.
            switch (ShapeData.index)
            {
                //向右
                case 1:
                case 2:
                    // With the example above and the rect at the origin, the points are (0,15),
                    // (75,15), (75,0), (100,30), (75,60), (75,45) and (0,45).
                    pF[0] = new PointF((float)rect.X, ((float)rect.Height - v1) / 2f + (float)rect.Y);
                    pF[1] = new PointF(v2 + (float)rect.X, ((float)rect.Height - v1) / 2f + (float)rect.Y);
                    pF[2] = new PointF(v2 + (float)rect.X, (float)rect.Y);
                    pF[3] = new PointF((float)rect.Width + (float)rect.X, (float)rect.Height / 2f + (float)rect.Y);
                    pF[4] = new PointF(v2 + (float)rect.X, (float)rect.Height + (float)rect.Y);
                    pF[5] = new PointF(v2 + (float)rect.X, (float)rect.Height - (((float)rect.Height - v1) / 2f) + (float)rect.Y);
                    pF[6] = new PointF((float)rect.X, (float)rect.Height - (((float)rect.Height - v1) / 2f) + (float)rect.Y);
                    break;
                //向左
                case 3:
                case 4:
                    pF[0] = new PointF((float)rect.X, (float)rect.Height / 2f + (float)rect.Y);
                    pF[1] = new PointF((float)rect.Width - v2 + (float)rect.X, (float)rect.Y);
                    pF[2] = new PointF((float)rect.Width - v2 + (float)rect.X, ((float)rect.Height - v1) / 2f + (float)rect.Y);
                    pF[3] = new PointF((float)rect.Width + (float)rect.X, ((float)rect.Height - v1) / 2f + (float)rect.Y);
                    pF[4] = new PointF((float)rect.Width + (float)rect.X, ((float)rect.Height - v1) / 2f + v1 + (float)rect.Y);
                    pF[5] = new PointF((float)rect.Width - v2 + (float)rect.X, (float)rect.Height - (((float)rect.Height - v1) / 2f) + (float)rect.Y);
                    pF[6] = new PointF((float)rect.Width - v2 + (float)rect.X, (float)rect.Height + (float)rect.Y);
                    break;
            }

            // The seven segments join the points in order, and CloseFigure closes the outline.
            path.AddLine(pF[0], pF[1]);
            path.AddLine(pF[1], pF[2]);
            path.AddLine(pF[2], pF[3]);
            path.AddLine(pF[3], pF[4]);
            path.AddLine(pF[4], pF[5]);
            path.AddLine(pF[5], pF[6]);
            path.AddLine(pF[6], pF[0]);
            path.CloseFigure();
            return path;
        }

        #endregion
    }
}
