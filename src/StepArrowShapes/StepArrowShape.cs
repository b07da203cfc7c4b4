/*
 * Builds the outline of a horizontal bar with an arrowhead at each end. BuildPath turns at most
 * two adjustment values into dx, the x of the right head's base, and dy, the bar thickness. Two
 * collapsed cases get simpler paths; otherwise ten corners are joined into a closed figure. Only
 * r's width and height are read: every point is offset by rotadd and rotw instead of r.X and r.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagram;
using Graphics2;
using bjf;
using ayg;

namespace StepArrowShapes
{
    /// <summary>
    /// Adds no state of its own; construction goes straight to ShapeBase.
    /// </summary>
    internal class StepArrowShape : ShapeBase
    {
        internal StepArrowShape(RenderContext context, float x, float y, Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Returns a new GraphicsPath on each call; r contributes only its size.
        /// </summary>
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            GraphicsPath gp = new GraphicsPath();
            // The left head's base sits at r.Width - dx, mirroring dx about the vertical centre.
            float dy = 0, dx = 0;

            PointF[] pts = new PointF[10];

            // Position code 327 sets dx to r.Width * (1 - value / 21600); any other single code
            // sets dy to r.Height * (1 - 2 * value / 21600). With two values the slots are read in
            // order without checking their positions. The defaults for a 100 by 100 box are dx
            // 74.70 and dy 53.27, so the bar runs from y 23.37 to 76.63.
            switch (ShapeData.selection.Adjustments.Count)
            {
                case 1:
                    if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327)
                    {
                        dx = r.Width - (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600) * r.Width;
                        dy = r.Height - 2 * (r.Height * 0.2336574f);
                    }
                    else
                    {
                        dx = r.Width * 0.74703705f;
                        // A value of 10800 or more makes dy zero or negative, leaving the bar no
                        // thickness.
                        dy = r.Height - 2 * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600) * r.Height);
                    }
                    break;
                case 2:
                    {
                        dx = r.Width - (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600) * r.Width;
                        dy = r.Height - 2 * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600) * r.Height);
                        break;
                    }
                default:
                    dx = r.Width * 0.74703705f;
                    dy = r.Height - 2 * (r.Height * 0.2336574f);
                    break;
            }

            // A dx value of 0 makes dx exactly r.Width; together with dy <= 0 this draws three
            // open lines instead of an outline. The lines are the centre line from the left to the
            // right edge, then the right edge from top to bottom through its midpoint.
            if (dy <= 0 && dx == r.Width)
            {
                pts[0] = new PointF(rotadd, r.Height / 2f + rotw);
                pts[1] = new PointF(r.Width + rotadd, 0 + rotw);
                pts[2] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                pts[3] = new PointF(r.Width + rotadd, r.Height + rotw);


                gp.AddLine(pts[0], pts[2]);
                gp.AddLine(pts[1], pts[2]);
                gp.AddLine(pts[2], pts[3]);

                return gp;
            }
            // When dy <= 0 and a dx value of 21600 or more drives dx to 0 or below, the shape
            // becomes one triangle pointing at the right edge's midpoint, closed by its third
            // line.
            if (dy <= 0 && dx <= 0)
            {
                pts[0] = new PointF(rotadd, 0 + rotw);
                pts[1] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                pts[2] = new PointF(rotadd, r.Height + rotw);
                gp.AddLine(pts[0], pts[1]);
                gp.AddLine(pts[1], pts[2]);
                gp.AddLine(pts[2], pts[0]);
                return gp;
            }

            // All four indexes write the same ten corners; any other index leaves every point at
            // (0,0).
            switch (ShapeData.index)
            {
                case 1:
                    {
                        // In the 100 by 100 example the corners are (0,50), (25.3,0),
                        // (25.3,23.37), (74.7,23.37), (74.7,0), (100,50), (74.7,100),
                        // (74.7,76.63), (25.3,76.63) and (25.3,100), each shifted by rotadd and
                        // rotw.
                        pts[0] = new PointF(rotadd, r.Height / 2f + rotw);
                        pts[1] = new PointF(r.Width - dx + rotadd, 0 + rotw);
                        pts[2] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[3] = new PointF(dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[4] = new PointF(dx + rotadd, 0 + rotw);
                        pts[5] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                        pts[6] = new PointF(dx + rotadd, r.Height + rotw);
                        pts[7] = new PointF(dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[8] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[9] = new PointF(r.Width - dx + rotadd, r.Height + rotw);
                    }
                    break;
                case 2:
                    {
                        pts[0] = new PointF(rotadd, r.Height / 2f + rotw);
                        pts[1] = new PointF(r.Width - dx + rotadd, 0 + rotw);
                        pts[2] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[3] = new PointF(dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[4] = new PointF(dx + rotadd, 0 + rotw);
                        pts[5] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                        pts[6] = new PointF(dx + rotadd, r.Height + rotw);
                        pts[7] = new PointF(dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[8] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[9] = new PointF(r.Width - dx + rotadd, r.Height + rotw);
                    }
                    break;
                case 3:
                    {
                        pts[0] = new PointF(rotadd, r.Height / 2f + rotw);
                        pts[1] = new PointF(r.Width - dx + rotadd, 0 + rotw);
                        pts[2] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[3] = new PointF(dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[4] = new PointF(dx + rotadd, 0 + rotw);
                        pts[5] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                        pts[6] = new PointF(dx + rotadd, r.Height + rotw);
                        pts[7] = new PointF(dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[8] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[9] = new PointF(r.Width - dx + rotadd, r.Height + rotw);
                    }
                    break;
                case 4:
                    {
                        pts[0] = new PointF(rotadd, r.Height / 2f + rotw);
                        pts[1] = new PointF(r.Width - dx + rotadd, 0 + rotw);
                        pts[2] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[3] = new PointF(dx + rotadd, (r.Height - dy) / 2 + rotw);
                        pts[4] = new PointF(dx + rotadd, 0 + rotw);
                        pts[5] = new PointF(r.Width + rotadd, r.Height / 2f + rotw);
                        pts[6] = new PointF(dx + rotadd, r.Height + rotw);
                        pts[7] = new PointF(dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[8] = new PointF(r.Width - dx + rotadd, (r.Height - dy) / 2 + dy + rotw);
                        pts[9] = new PointF(r.Width - dx + rotadd, r.Height + rotw);
                    }
                    break;
            }



            // Consecutive AddLine calls join into one figure, and the last line already returns to
            // pts[0]. CloseFigure then marks the figure as closed for filling and outlining.
            gp.AddLine(pts[0], pts[1]);
            gp.AddLine(pts[1], pts[2]);
            gp.AddLine(pts[2], pts[3]);
            gp.AddLine(pts[3], pts[4]);
            gp.AddLine(pts[4], pts[5]);
            gp.AddLine(pts[5], pts[6]);
            gp.AddLine(pts[6], pts[7]);
            gp.AddLine(pts[7], pts[8]);
            gp.AddLine(pts[8], pts[9]);
            gp.AddLine(pts[9], pts[0]);

            gp.CloseFigure();
            return gp;
        }
    }
}
