/*
 * Builds a parallelogram outline whose top and bottom edges are offset by 30% of the shorter side,
 * with Format.ZOrder choosing the lean. The corners use only the rectangle's width and height. The
 * position comes from TextInsetTop for x and TextInsetRight for y, not from the rectangle's X and
 * Y.
 */
using System;
using ShapeRendering5;
using Graphics2;
using Diagramming;

namespace GARVOVAN
{
    internal class SlantShape : ShapeRenderer
    {
        internal SlantShape(RenderContext sc, float xscale, float yscale, DiagramShape sgp) : base(sc, xscale, yscale, sgp) { }
        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF ReginsionTemp)
        {
            // myPoint
            System.Drawing.PointF[] myPoint = new System.Drawing.PointF[4];
            // fAdjust is the horizontal slant, 0.3 times the shorter side; a 100 by 50 rectangle
            // gives 15.
            float fAdjust = 0.3f * System.Math.Min(ReginsionTemp.Width, ReginsionTemp.Height);
            switch (Format.ZOrder)
            {
                case 1:
                case 3:
                    {
                        // ZOrder 1 or 3 indents the top-left corner by fAdjust and pulls the
                        // bottom-right in by the same amount, so the top sits right of the bottom;
                        // 2 or 4 mirror this.
                        myPoint[0] = new System.Drawing.PointF(fAdjust + TextInsetTop, TextInsetRight);
                        myPoint[1] = new System.Drawing.PointF(ReginsionTemp.Width + TextInsetTop, TextInsetRight);
                        myPoint[2] = new System.Drawing.PointF(ReginsionTemp.Width - fAdjust + TextInsetTop, ReginsionTemp.Height + TextInsetRight);
                        myPoint[3] = new System.Drawing.PointF(TextInsetTop, ReginsionTemp.Height + TextInsetRight);
                        break;
                    }
                case 2:
                case 4:
                    {
                        myPoint[0] = new System.Drawing.PointF(TextInsetTop, TextInsetRight);
                        myPoint[1] = new System.Drawing.PointF(ReginsionTemp.Width - fAdjust + TextInsetTop, TextInsetRight);
                        myPoint[2] = new System.Drawing.PointF(ReginsionTemp.Width + TextInsetTop, ReginsionTemp.Height + TextInsetRight);
                        myPoint[3] = new System.Drawing.PointF(fAdjust + TextInsetTop, ReginsionTemp.Height + TextInsetRight);
                        break;
                    }
            }
            // myPath
            System.Drawing.Drawing2D.GraphicsPath myPath = new System.Drawing.Drawing2D.GraphicsPath();
            myPath.AddPolygon(myPoint);
            return myPath;
        }
    }
}
