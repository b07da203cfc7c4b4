/*
 * Builds a closed polygon outline with one point on the vertical centre line and one point on each
 * of the left and right edges. The two side points are joined by a horizontal bar, and a vertical
 * stem links that bar to the centre point. BuildPath first turns up to three adjustment values
 * into the lengths inset, stemInset and tip; each value is picked by its position code. It then
 * derives the bar, stem and head sizes from those lengths and writes 17 corners, whose vertical
 * layout depends on ShapeData.index. The result is placed in the coordinates of r.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagram;
using Graphics2;
using bjf;
using ayg;

namespace PlusShapes
{
    /// <summary>
    /// Adds no state of its own; construction passes the same arguments straight to ShapeBase.
    /// </summary>
    internal class PlusShape : ShapeBase
    {
        internal PlusShape(RenderContext context, float x, float y, Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Returns a new GraphicsPath on each call; every corner is r.X or r.Y plus an offset
        /// scaled from r.Width or r.Height.
        /// </summary>
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float x = r.X;
            float y = r.Y;
            float w = r.Width;
            float h = r.Height;
            // stem, head and side are derived after the switch; the zero initialisers of inset,
            // stemInset and tip remain only when no branch assigns them.
            float stem = 0, head = 0, side = 0;
            float inset = 0, stemInset = 0, tip = 0;

            // Adjustments are matched by position code, not by slot: 327 feeds inset, 328
            // stemInset and 329 tip, and any length without a value takes the same fixed fraction
            // as in the default case. For a count of 2, a pair in an order none of the three
            // branches lists leaves all three lengths at 0.
            switch (ShapeData.selection.Adjustments.Count)
            {
                case 1:
                    if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327)
                    {
                        // The raw value is divided by 21600 and used as a fraction of the width,
                        // so 10800 on a width of 100 gives an inset of 50.
                        inset = w * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                        stemInset = w * 0.40097222f;
                        tip = h * 0.28800926f;
                    }
                    else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328)
                    {
                        inset = w * 0.29833335f;
                        stemInset = w * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                        tip = h * 0.28800926f;
                    }
                    else
                    {
                        // A single value with any position other than 327 or 328 is taken as the
                        // tip.
                        inset = w * 0.29833335f;
                        stemInset = w * 0.40097222f;
                        tip = h * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    }
                    break;
                case 2:
                    if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 328)
                    {
                        inset = w * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                        stemInset = w * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        tip = h * 0.28800926f;
                    }
                    else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329)
                    {
                        inset = w * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                        stemInset = w * 0.40097222f;
                        tip = h * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    }
                    else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329)
                    {
                        inset = w * 0.29833335f;
                        stemInset = w * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                        tip = h * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    }
                    break;
                case 3:
                    // With three values the slots are read in order 0, 1, 2 as inset, stemInset
                    // and tip, without checking their positions.
                    inset = w * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                    stemInset = w * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                    tip = h * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                    break;
                default:
                    inset = w * 0.29833335f;
                    stemInset = w * 0.40097222f;
                    tip = h * 0.28800926f;
                    break;
            }

            // Worked example with the defaults and w = h = 100: inset 29.83, stemInset 40.10 and
            // tip 28.80 give a bar thickness stem of 19.81, head 28.80 and side 20.17.
            stem = w - stemInset * 2;
            head = tip;
            side = (w - inset * 2) / 2;

            // For the same example: left 21.20, halfStem 9.90, neck 18.90 and stemLeft 40.10.
            // stemLeft always equals stemInset, because w/2 - (w - 2*stemInset)/2 reduces to it.
            float left = w / 2f - head;
            float edge = side;
            float halfStem = stem / 2f;
            // neck is the gap from the edge to the near side of the bar, so the bar spans neck to
            // neck + stem and is centred on head.
            float neck = head - stem / 2f;
            float stemLeft = w / 2f - halfStem;

            // Only indexes 1 to 4 fill the array; any other index leaves all 17 points at (0,0).
            PointF[] pts = new PointF[17];

            switch (ShapeData.index)
            {
                // Indexes 2 and 3 put the centre point at the bottom (pts[1]) and the side points
                // at y + head (pts[7], pts[12]). In the example the walk starts (21.2, 79.8), (50,
                // 100), (78.8, 79.8), then climbs the right of the stem at x 59.9 to the bar.
                case 2:
                case 3:
                    pts[0] = new PointF(x + left, y + h - edge);
                    pts[1] = new PointF(x + w / 2f, y + h);
                    pts[2] = new PointF(x + w - left, y + h - edge);
                    pts[3] = new PointF(x + w - stemLeft, y + h - edge);
                    pts[4] = new PointF(x + w - stemLeft, y + neck + stem);
                    pts[5] = new PointF(x + w - edge, y + neck + stem);
                    // The side heads' bases run from y to y + 2 * head, centred on head; 2 * head
                    // - neck on pts[14] equals neck + stem, the same height as pts[4].
                    pts[6] = new PointF(x + w - edge, y + 2 * head);
                    pts[7] = new PointF(x + w, y + head);
                    pts[8] = new PointF(x + w - edge, y);
                    pts[9] = new PointF(x + w - edge, y + neck);
                    pts[10] = new PointF(x + edge, y + neck);
                    pts[11] = new PointF(x + edge, y);
                    pts[12] = new PointF(x, y + head);
                    pts[13] = new PointF(x + edge, y + 2 * head);
                    pts[14] = new PointF(x + edge, y + 2 * head - neck);
                    pts[15] = new PointF(x + stemLeft, y + 2 * head - neck);
                    pts[16] = new PointF(x + stemLeft, y + h - edge);
                    break;
                // Indexes 1 and 4 mirror the layout top to bottom. The centre point is at the top,
                // the side points sit at y + h - head (since neck + halfStem = head), and every y
                // offset is measured up from y + h.
                case 1:
                case 4:
                    pts[0] = new PointF(x + left, y + edge);
                    pts[1] = new PointF(x + w / 2f, y);
                    pts[2] = new PointF(x + w - left, y + edge);
                    pts[3] = new PointF(x + w - stemLeft, y + edge);
                    pts[4] = new PointF(x + w - stemLeft, y + h - neck - 2 * halfStem);
                    pts[5] = new PointF(x + w - edge, y + h - neck - 2 * halfStem);
                    pts[6] = new PointF(x + w - edge, y + h - 2 * neck - 2 * halfStem);
                    pts[7] = new PointF(x + w, y + h - neck - halfStem);
                    pts[8] = new PointF(x + w - edge, y + h);
                    pts[9] = new PointF(x + w - edge, y + h - neck);
                    pts[10] = new PointF(x + edge, y + h - neck);
                    pts[11] = new PointF(x + edge, y + h);
                    pts[12] = new PointF(x, y + h - neck - halfStem);
                    pts[13] = new PointF(x + edge, y + h - 2 * neck - 2 * halfStem);
                    pts[14] = new PointF(x + edge, y + h - neck - 2 * halfStem);
                    pts[15] = new PointF(x + stemLeft, y + h - neck - 2 * halfStem);
                    pts[16] = new PointF(x + stemLeft, y + edge);
                    break;
            }

            GraphicsPath gp = new GraphicsPath();
            // AddPolygon closes the figure, so the last corner joins back to pts[0].
            gp.AddPolygon(pts);
            return gp;
        }
    }
}
