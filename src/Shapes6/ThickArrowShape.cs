/*
 * Builds the outline of a block arrow pointing right or left, with a full-height rectangular block
 * at its tail joined to the head by a narrower shaft. CreatePath takes its size from
 * ShapeData.GetBounds() and its origin from Left and Top. It resolves four measurements from up to
 * four adjustment values on a 21600-unit scale, giving each measurement it is not given a fixed
 * default. From those four it derives the shaft and head edges and adds one eleven-point polygon
 * chosen by ShapeData.index.
 */
using Graphics2;
using bjf;
using ayg;
using Diagram;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shapes6
{
    internal class ThickArrowShape : ShapeBase
    {
        #region Construct

        internal ThickArrowShape(RenderContext context, float left, float top, Shape shape)
            : base(context, left, top, shape)
        {
        }
        #endregion
        #region Function

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // The polygon is placed at Left and Top and sized by the bounds' width and height, not
            // by rect's position and size.
            float ex = Left;
            float ey = Top;

            RectangleF rectRect = ShapeData.GetBounds();

            float w1 = (float)rectRect.Width;
            float h1 = (float)rectRect.Height;
            // gwr is the tail block width, ghr is the inset of the head's base corners from the
            // top and bottom, wr is the x of the head base, and hr2 is the shaft's inset from the
            // top and bottom. The other locals are derived from these four after the branches.
            float a1 = 0f;
            float a2 = 0f;
            float wr = 0f;
            float wr2 = 0f;
            float wa2a = 0f;
            float wa1a = 0f;
            float hr = 0f;
            float hr2 = 0f;
            float ghr = 0f;
            float ghr2 = 0f;
            float gwr = 0f;

            // Each adjustment's id names the measurement it supplies: 0x147 sets gwr, 0x148 sets
            // ghr, 0x149 sets wr and 0x14a sets hr2. Any measurement not supplied takes 14294,
            // 5233, 18106 or 7905 out of 21600 respectively. With three values the ids must appear
            // in ascending order; any other order leaves all four measurements at zero.
            if (ShapeData.selection.Adjustments.Count == 3)
            {
                if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x148 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetId() == 0x149)
                {
                    // These ids cover every measurement but hr2, which takes its default.
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x148 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetId() == 0x14a)
                {
                    // Here wr is the one measurement not supplied, so it takes 18106 / 21600 of
                    // the width.
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x149 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetId() == 0x14a)
                {
                    // Here ghr is the one measurement not supplied, so it takes 5233 / 21600 of
                    // the height.
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x148 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x149 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetId() == 0x14a)
                {
                    // Here gwr is the one measurement not supplied, so it takes 14294 / 21600 of
                    // the width.
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                }
            }
            else if (ShapeData.selection.Adjustments.Count == 2)
            {
                // With two values, the six ascending id pairs are tested in turn. Each matching
                // pair fills two measurements and defaults the other two; a pair out of order
                // leaves all four at zero.
                if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x148)
                {
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x149)
                {
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x14a)
                {
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x148 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x149)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x148 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x14a)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x149 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetId() == 0x14a)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                }
            }
            else if (ShapeData.selection.Adjustments.Count == 1)
            {
                // A single value fills the measurement its id names, and the other three take
                // their defaults. An id outside 0x147 to 0x14a leaves all four at zero.
                if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x147)
                {
                    gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x148)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x149)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    hr2 = h1 * 7905f / 21600f;
                }
                else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetId() == 0x14a)
                {
                    gwr = w1 * 14294f / 21600f;
                    ghr = h1 * 5233f / 21600f;
                    wr = w1 * 18106f / 21600f;
                    hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                }
            }
            else if (ShapeData.selection.Adjustments.Count == 4)
            {
                // Four values are taken by position alone, in the order gwr, ghr, wr, hr2, without
                // checking their ids.
                gwr = w1 * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                ghr = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                wr = w1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                hr2 = h1 * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[3]).GetValue()) / 21600f;
            }
            else
            {
                // No adjustments, or more than four, use every default. For example, bounds of 216
                // by 108 give gwr = 142.94, ghr = 26.165, wr = 181.06 and hr2 = 39.525.
                gwr = w1 * 14294f / 21600f;
                ghr = h1 * 5233f / 21600f;
                wr = w1 * 18106f / 21600f;
                hr2 = h1 * 7905f / 21600f;
            }

            // a1 is the shaft thickness. The remaining values reduce algebraically: ghr2 equals
            // ghr, wa2a equals wr, wa1a equals gwr and hr equals hr2, while wr2 is the distance
            // from the head base to the right edge. With the default example, a1 = 108 - 79.05 =
            // 28.95, hr = 54 - 14.475 = 39.525 and wr2 = 34.94.
            a1 = h1 - 2f * hr2;
            a2 = h1 / 2f - ghr;
            wr2 = w1 - wr;
            wa1a = gwr;
            wa2a = w1 - wr2;
            ghr2 = h1 / 2f - a2;
            hr = h1 / 2f - a1 / 2f;

            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[11];
            // Indexes 1 and 2 point right and 3 and 4 point left. The left form mirrors the right
            // one across the vertical centre line.
            switch (ShapeData.index)
            {
                case 1://向右
                case 2:
                    // The points run from the tail block's top-left corner along its top, down to
                    // the shaft's top edge, along the shaft to the head base, out to the head's
                    // top corner, and to the tip at the middle of the right edge, then back the
                    // same way along the bottom. With the default example they begin (0,0),
                    // (142.94,0), (142.94,39.525), (181.06,39.525), (181.06,26.165), (216,54).
                    points[0] = new PointF(ex + (0f), ey + (0f));
                    points[1] = new PointF(ex + (wa1a), ey + (0f));
                    points[2] = new PointF(ex + (wa1a), ey + (hr));
                    points[3] = new PointF(ex + (wa2a), ey + (hr));
                    points[4] = new PointF(ex + (wa2a), ey + (ghr2));
                    points[5] = new PointF(ex + (w1), ey + (h1 / 2f));
                    points[6] = new PointF(ex + (wa2a), ey + (h1 - ghr2));
                    points[7] = new PointF(ex + (wa2a), ey + (h1 - hr));
                    points[8] = new PointF(ex + (wa1a), ey + (h1 - hr));
                    points[9] = new PointF(ex + (wa1a), ey + (h1));
                    points[10] = new PointF(ex + (0f), ey + (h1));
                    // AddPolygon adds the figure already closed, so no CloseFigure call follows.
                    path.AddPolygon(points);
                    break;
                case 3://向左 
                case 4:
                    // The tail block now spans from w1 - gwr to the right edge, the head base sits
                    // at wr2 = w1 - wr, and the tip is at the middle of the left edge. With the
                    // default example the head base is at x = 34.94.
                    points[0] = new PointF(ex + (w1 - wa1a), ey + (0f));
                    points[1] = new PointF(ex + (w1), ey + (0f));
                    points[2] = new PointF(ex + (w1), ey + (h1));
                    points[3] = new PointF(ex + (w1 - wa1a), ey + (h1));
                    points[4] = new PointF(ex + (w1 - wa1a), ey + (h1 - hr));
                    points[5] = new PointF(ex + (wr2), ey + (h1 - hr));
                    points[6] = new PointF(ex + (wr2), ey + (h1 - ghr2));
                    points[7] = new PointF(ex + (0), ey + (h1 / 2f));
                    points[8] = new PointF(ex + (wr2), ey + (ghr2));
                    points[9] = new PointF(ex + (wr2), ey + (hr));
                    points[10] = new PointF(ex + (w1 - wa1a), ey + (hr));
                    path.AddPolygon(points);
                    break;

            }
            // Only indexes 1 to 4 add a polygon; for any other index the returned path has no
            // figures.
            return path;
        }
        #endregion

    }
}
