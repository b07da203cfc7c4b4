/*
 * Builds the outline of a block arrow: a rectangular stem joined to a triangular head that spans
 * the full width. The stem's height and width come from defaults or from up to two adjustment
 * entries on a 21600-unit scale, applied to the Bounds size, while Left and Top place the shape.
 * Two degenerate cases return early; otherwise ShapeData.index makes the head point up (1 and 4)
 * or down (2 and 3).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

using System.Runtime.CompilerServices;
using System.Resources;
namespace Shapes.Tabs
{
    internal class TrapezoidTabShape : bjf.ShapeBase
    {
        internal TrapezoidTabShape(Graphics2.RenderContext parentShp, float left, float top, Diagram.Shape MainShape) :
            base(parentShp, left, top, MainShape)
        {
        }
        internal override System.Drawing.Drawing2D.GraphicsPath GetOutlinePath(System.Drawing.RectangleF Bounds)
        {
            float bodyWidth = 1f;
            float bodyHeight = 1f;
            System.Drawing.PointF[] points = new System.Drawing.PointF[7];
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            switch (ShapeData.selection.Adjustments.Count)
            {
                default:
                    {
                            // On a 100 by 100 box the default stem is 75.38 tall and 100 - 2 *
                            // 24.69 = 50.63 wide, leaving 24.62 for the head.
                            bodyHeight = Bounds.Height - Bounds.Height * 0.24615741f;
                            bodyWidth = Bounds.Width - 2f * (Bounds.Width * 0.24685185f);
                            break;
                        }

                case 1:
                    {
                        // Id 327 sets the stem height; any other id sets the width.
                        if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327)
                        {
                            // A value of 5400 on height 100 leaves a stem 100 - 25 = 75 tall.
                            bodyHeight = Bounds.Height - System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f * Bounds.Height;
                            bodyWidth = Bounds.Width - 2f * (Bounds.Width * 0.24685185f);
                        }
                        else
                        {
                            // The value is the inset on each side, so it is doubled: 5400 on width
                            // 100 leaves a stem 50 wide.
                            bodyWidth = Bounds.Width - 2f * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f) * Bounds.Width;
                            bodyHeight = Bounds.Height - Bounds.Height * 0.24615741f;
                        }

                        break;
                    }

                case 2:
                    {
                        // Entries are read by position with no id check: [1] sets the width and
                        // [0] the height.
                        bodyWidth = Bounds.Width - 2f * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f) * Bounds.Width;
                        bodyHeight = Bounds.Height - System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f * Bounds.Height;
                        break;
                    }
            }

            // Only a height value of 0 makes bodyHeight exactly equal to the height; with no stem
            // width, an open T of three lines is returned.
            if (bodyWidth <= 0 && bodyHeight == Bounds.Height)
            {
                points[0] = new System.Drawing.PointF(Left, Top);
                points[1] = new System.Drawing.PointF(Left + Bounds.Width / 2f, Top);
                points[2] = new System.Drawing.PointF(Left + Bounds.Width, Top);
                points[3] = new System.Drawing.PointF(Left + Bounds.Width / 2f, Bounds.Height + Top);
                gp.AddLine(points[0], points[1]);
                gp.AddLine(points[1], points[2]);
                gp.AddLine(points[1], points[3]);
                return gp;
            }
            else if (bodyWidth <= 0 && bodyHeight <= 0)
            {
                // With both stem sizes gone, a triangle with its apex at the top centre is
                // returned, whatever the index.
                points[0] = new System.Drawing.PointF(Left + Bounds.Width / 2f, Top);
                points[1] = new System.Drawing.PointF(Left + Bounds.Width, Bounds.Height + Top);
                points[2] = new System.Drawing.PointF(Left, Bounds.Height + Top);
                gp.AddLine(points[0], points[1]);
                gp.AddLine(points[1], points[2]);
                gp.AddLine(points[2], points[0]);
                return gp;
            }

            switch (ShapeData.index)
            {
                case 1:
                case 4:
                    {
                            // Head points up; in the default 100 by 100 example its base lies
                            // 24.62 below Top, and the stem spans x offsets 24.69 to 75.31.
                            points[0] = new System.Drawing.PointF(Left, Bounds.Height - bodyHeight + Top);
                            points[1] = new System.Drawing.PointF(Bounds.Width / 2f + Left, Top);
                            points[2] = new System.Drawing.PointF(Bounds.Width + Left, Bounds.Height - bodyHeight + Top);
                            points[3] = new System.Drawing.PointF((Bounds.Width - bodyWidth) / 2f + bodyWidth + Left, Bounds.Height - bodyHeight + Top);
                            points[4] = new System.Drawing.PointF((Bounds.Width - bodyWidth) / 2f + bodyWidth + Left, Bounds.Height + Top);
                            points[5] = new System.Drawing.PointF((Bounds.Width - bodyWidth) / 2f + Left, Bounds.Height + Top);
                            points[6] = new System.Drawing.PointF((Bounds.Width - bodyWidth) / 2f + Left, Bounds.Height - bodyHeight + Top);
                            break;
                        }

                case 2:
                case 3:
                    {
                            // Head points down: the stem hangs from Top to Top + bodyHeight, and
                            // the apex sits at the bottom centre.
                            points[0] = new System.Drawing.PointF(Left + (Bounds.Width - bodyWidth) / 2f, Top);
                            points[1] = new System.Drawing.PointF(Left + (Bounds.Width - bodyWidth) / 2f + bodyWidth, Top);
                            points[2] = new System.Drawing.PointF(Left + (Bounds.Width - bodyWidth) / 2f + bodyWidth, bodyHeight + Top);
                            points[3] = new System.Drawing.PointF(Left + Bounds.Width, bodyHeight + Top);
                            points[4] = new System.Drawing.PointF(Left + Bounds.Width / 2f, Bounds.Height + Top);
                            points[5] = new System.Drawing.PointF(Left, bodyHeight + Top);
                            points[6] = new System.Drawing.PointF(Left + (Bounds.Width - bodyWidth) / 2f, bodyHeight + Top);
                            break;
                        }
            }

            gp.AddLine(points[0], points[1]);
            gp.AddLine(points[1], points[2]);
            gp.AddLine(points[2], points[3]);
            gp.AddLine(points[3], points[4]);
            gp.AddLine(points[4], points[5]);
            gp.AddLine(points[5], points[6]);
            // This line joins point 6 back to point 0, so the seven points form a single loop.
            gp.AddLine(points[6], points[0]);
            gp.CloseFigure();
            gp.CloseFigure();
            return gp;
        }
    }
}
