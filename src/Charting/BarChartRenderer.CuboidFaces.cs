/*
 * Fills the faces of a box described by eight projected points, and builds two angle-keyed point
 * tables that it passes to DrawRadarArea. DrawCuboidFaces reads the corner array as two quads,
 * p[0..3] and p[4..7], with p[k] joined to p[k+4]. It handles the quad edges, chooses two side
 * faces from the area's Rotation band, and chooses an end cap from the sign of Elevation compared
 * with fDiff, filling each with the data point's fill. BuildRingOutline samples a half turn in
 * one-degree steps and stores two points per sample, one for angle i and one for 360 - i, in each
 * of two Hashtables. The two methods test Config2.FeatureFlags.atbg in opposite senses: the first
 * returns when it is true, the second only works when it is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using Charting.Fills;
using Charting.Lines;
using GraphicsUtilities;

namespace Charting
{
    internal partial struct BarChartRenderer
    {
        /// <summary>
        /// p must hold at least four points when fDiff is zero and eight when it is not; fDiff
        /// decides whether the second quad and the side faces are used at all.
        /// </summary>
        private static void DrawCuboidFaces(Graphics2.RenderContext g, l.ChartArea gwx, acj.DataPoint ccGWX,
                 System.Drawing.PointF[] p, float fDiff)
        {
            // When this check is true nothing is drawn and no pen or brush is created.
            if (Config2.FeatureFlags.atbg(8928)) return;
            // This one fill value is the source of every brush below: full strength for the front
            // side face and faded for the others.
            bqn.FillStyle colevel = ccGWX.GetFill();
            // The pen is disposed when this block ends, so every use of it, including the
            // imethod_18 calls on the face paths, has to stay inside the block.
            using (Pen pen = LineHelper.CreateLinePen(ccGWX.GetBorder()))
            {
                // These four pairs trace the sides of the quad p[0], p[1], p[2], p[3].
                g.imethod_15(pen, p[0], p[1]);
                g.imethod_15(pen, p[1], p[2]);
                g.imethod_15(pen, p[2], p[3]);
                g.imethod_15(pen, p[0], p[3]);

                // A nonzero fDiff adds the opposite quad's four sides and the four connectors p[k]
                // to p[k+4].
                if (fDiff != 0f)
                {
                    g.imethod_15(pen, p[4], p[5]);
                    g.imethod_15(pen, p[5], p[6]);
                    g.imethod_15(pen, p[6], p[7]);
                    g.imethod_15(pen, p[4], p[7]);

                    g.imethod_15(pen, p[0], p[4]);
                    g.imethod_15(pen, p[1], p[5]);
                    g.imethod_15(pen, p[2], p[6]);
                    g.imethod_15(pen, p[3], p[7]);
                }
                GraphicsPath p2;
                GraphicsPath p3;
                GraphicsPath p4;
                GraphicsPath p5;
                GraphicsPath p6;
                GraphicsPath p7;

                // Side faces are named by their corners: A = 0-1-5-4, B = 1-2-6-5, C = 2-3-7-6, D
                // = 3-0-4-7. Each 45-degree Rotation band fills one face with a full brush and the
                // next with a brush faded by 0.5f. A Rotation above 360 matches no band, so no
                // side face is drawn.
                if (fDiff != 0f)
                {
                    // Rotation values up to 45, including negatives, and exactly 360 fill A fully
                    // and fade B. For example, Rotation 30 takes this branch, while Rotation 60
                    // falls to the next one.
                    if (gwx.Rotation <= 45 || gwx.Rotation == 360)
                    {
                        p2 = new GraphicsPath();
                        p2.AddPolygon(new PointF[] { p[0], p[1], p[5], p[4] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p2)))
                        {
                            // When the border pen is fully transparent, the edge shared by the two
                            // faces (here p[1] to p[5]) is passed to imethod_16 with a pen made
                            // from the face's own brush.
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[1].X, p[1].Y, p[5].X, p[5].Y); }
                            }
                            g.FillPath(b1, p2);
                        }
                        // The second face gets a brush faded by 0.5f, so the two visible sides
                        // differ in shade.
                        p3 = new GraphicsPath();
                        p3.AddPolygon(new PointF[] { p[1], p[2], p[6], p[5] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p3), 0.5f))
                            g.FillPath(b1, p3);
                        // The pen is applied to both face paths only when it has some opacity,
                        // which is the reverse of the edge-pen case above.
                        if (pen.Color.A != 0) { g.imethod_18(pen, p2); g.imethod_18(pen, p3); }
                    }
                    else if (gwx.Rotation <= 90)
                    {
                        // Between 45 and 90 the roles swap: B is full and A is faded, with the
                        // same shared edge p[1] to p[5].
                        p4 = new GraphicsPath();
                        p4.AddPolygon(new PointF[] { p[1], p[2], p[6], p[5] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p4)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[1].X, p[1].Y, p[5].X, p[5].Y); }
                            }
                            g.FillPath(b1, p4);
                        }
                        p5 = new GraphicsPath();
                        p5.AddPolygon(new PointF[] { p[0], p[1], p[5], p[4] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p5), 0.5f))
                            g.FillPath(b1, p5);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p4); g.imethod_18(pen, p5); }
                    }
                    else if (gwx.Rotation <= 135)
                    {
                        // Between 90 and 135, B is full and C is faded; the shared edge moves to
                        // p[2] to p[6].
                        p6 = new GraphicsPath();
                        p6.AddPolygon(new PointF[] { p[1], p[2], p[6], p[5] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p6)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[2].X, p[2].Y, p[6].X, p[6].Y); }
                            }
                            g.FillPath(b1, p6);
                        }
                        p7 = new GraphicsPath();
                        p7.AddPolygon(new PointF[] { p[2], p[3], p[7], p[6] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p7), 0.5f))
                            g.FillPath(b1, p7);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p6); g.imethod_18(pen, p7); }
                    }
                    else if (gwx.Rotation <= 180)
                    {
                        // Between 135 and 180, C is full and B is faded, still sharing p[2] to
                        // p[6].
                        GraphicsPath p8 = new GraphicsPath();
                        p8.AddPolygon(new PointF[] { p[2], p[3], p[7], p[6] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p8)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[2].X, p[2].Y, p[6].X, p[6].Y); }
                            }
                            g.FillPath(b1, p8);
                        }
                        GraphicsPath p9 = new GraphicsPath();
                        p9.AddPolygon(new PointF[] { p[1], p[2], p[6], p[5] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p9), 0.5f))
                            g.FillPath(b1, p9);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p8); g.imethod_18(pen, p9); }
                    }
                    else if (gwx.Rotation <= 225)
                    {
                        // Between 180 and 225, C is full and D is faded; the shared edge is p[3]
                        // to p[7].
                        GraphicsPath p8 = new GraphicsPath();
                        p8.AddPolygon(new PointF[] { p[2], p[3], p[7], p[6] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p8)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[3].X, p[3].Y, p[7].X, p[7].Y); }
                            }
                            g.FillPath(b1, p8);
                        }
                        GraphicsPath p9 = new GraphicsPath();
                        p9.AddPolygon(new PointF[] { p[3], p[0], p[4], p[7] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p9), 0.5f))
                            g.FillPath(b1, p9);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p8); g.imethod_18(pen, p9); }
                    }
                    else if (gwx.Rotation <= 270)
                    {
                        // Between 225 and 270, D is full and C is faded, sharing p[3] to p[7].
                        GraphicsPath p8 = new GraphicsPath();
                        p8.AddPolygon(new PointF[] { p[3], p[0], p[4], p[7] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p8)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[3].X, p[3].Y, p[7].X, p[7].Y); }
                            }
                            g.FillPath(b1, p8);
                        }
                        GraphicsPath p9 = new GraphicsPath();
                        p9.AddPolygon(new PointF[] { p[2], p[3], p[7], p[6] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p9), 0.5f))
                            g.FillPath(b1, p9);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p8); g.imethod_18(pen, p9); }
                    }
                    else if (gwx.Rotation <= 315)
                    {
                        // Between 270 and 315, D is full and A is faded; the shared edge is p[0]
                        // to p[4].
                        GraphicsPath p8 = new GraphicsPath();
                        p8.AddPolygon(new PointF[] { p[3], p[0], p[4], p[7] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p8)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[0].X, p[0].Y, p[4].X, p[4].Y); }
                            }
                            g.FillPath(b1, p8);
                        }
                        GraphicsPath p9 = new GraphicsPath();
                        p9.AddPolygon(new PointF[] { p[0], p[1], p[5], p[4] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p9), 0.5f))
                            g.FillPath(b1, p9);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p8); g.imethod_18(pen, p9); }
                    }
                    else if (gwx.Rotation < 360)
                    {
                        // Above 315 and below 360, A is full and D is faded, sharing p[0] to p[4];
                        // exactly 360 was already handled by the first band.
                        GraphicsPath p8 = new GraphicsPath();
                        p8.AddPolygon(new PointF[] { p[0], p[1], p[5], p[4] });
                        using (Brush b1 = FillHelper.CreateBrush(colevel, GraphicsHelper.GetBounds(p8)))
                        {
                            if (pen.Color.A == 0)
                            {
                                using (Pen edgePen = new Pen(b1)) { g.imethod_16(edgePen, p[0].X, p[0].Y, p[4].X, p[4].Y); }
                            }
                            g.FillPath(b1, p8);
                        }
                        GraphicsPath p9 = new GraphicsPath();
                        p9.AddPolygon(new PointF[] { p[3], p[0], p[4], p[7] });
                        using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p9), 0.5f))
                            g.FillPath(b1, p9);
                        if (pen.Color.A != 0) { g.imethod_18(pen, p8); g.imethod_18(pen, p9); }
                    }

                    // One end cap is chosen from the signs of Elevation and fDiff; when Elevation
                    // is zero, no cap is filled.
                    if (gwx.Elevation > 0)
                    {
                        // Inside this block fDiff is never zero, so this test means fDiff is
                        // negative. With positive Elevation, a negative fDiff caps the quad
                        // p[4..7] faded by 0.6666667f, and a positive fDiff caps p[0..3] faded by
                        // 0f.
                        if (fDiff <= 0f)
                        {
                            GraphicsPath p10 = new GraphicsPath();
                            p10.AddPolygon(new PointF[] { p[4], p[5], p[6], p[7] });
                            using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p10), 0.6666667f))
                                g.FillPath(b1, p10);
                            g.imethod_18(pen, p10);
                        }
                        else
                        {
                            GraphicsPath p10 = new GraphicsPath();
                            p10.AddPolygon(new PointF[] { p[0], p[1], p[2], p[3] });
                            using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p10), 0f))
                                g.FillPath(b1, p10);
                            g.imethod_18(pen, p10);
                        }
                    }
                    else if (gwx.Elevation < 0)
                    {
                        // Negative Elevation reverses the choice: a negative fDiff caps p[0..3]
                        // faded by 0f, and a positive fDiff caps p[4..7] faded by 0.6666667f.
                        if (fDiff <= 0f)
                        {
                            GraphicsPath p11 = new GraphicsPath();
                            p11.AddPolygon(new PointF[] { p[0], p[1], p[2], p[3] });
                            using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p11), 0f))
                                g.FillPath(b1, p11);
                            g.imethod_18(pen, p11);
                        }
                        else
                        {
                            GraphicsPath p11 = new GraphicsPath();
                            p11.AddPolygon(new PointF[] { p[4], p[5], p[6], p[7] });
                            using (Brush b1 = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p11), 0.6666667f))
                                g.FillPath(b1, p11);
                            g.imethod_18(pen, p11);
                        }
                    }
                }
                else
                {
                    // With fDiff equal to zero only the single quad p[0..3] exists, so it is the
                    // only area filled.
                    GraphicsPath p12 = new GraphicsPath();
                    p12.AddPolygon(new PointF[] { p[0], p[1], p[2], p[3] });
                    Brush brush;
                    // The faded amount follows Elevation: 0.6666667f when it is above zero, and 0f
                    // for zero or negative values.
                    if (gwx.Elevation > 0) brush = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p12), 0.6666667f);
                    else brush = FillHelper.CreateFadedBrush(colevel, GraphicsHelper.GetBounds(p12), 0f);
                    g.FillPath(brush, p12);
                    // This brush is not created in a using block, so it is disposed by hand once
                    // FillPath has used it.
                    if (brush != null) brush.Dispose();
                    g.imethod_18(pen, p12);
                }
            }
        }
        /// <summary>
        /// The work happens only when the flag check passes. The ring's points are computed here,
        /// but all output is left to DrawRadarArea.
        /// </summary>
        private static void BuildRingOutline(Graphics2.RenderContext g, acj.DataPoint ccGWX, l.ChartArea gwx,
            float unitAmoooy, float jianingGRIDAMOUNT, float beishu,
            float bishudown, float bshudown2, float r2Factor, float r3Factor)
        {
            if (Config2.FeatureFlags.atbg(8932))
            {
                // blockD is the plot layout's right value. Each sampled x is measured against it
                // to pick the corner index and the distance yRTop.
                float blockD = gwx.GetPlotLayout().GetRight();

                ccGWX.GetEnvironment().Initialize();
                // The first table holds the ring scaled by r3Factor, and the second holds the ring
                // scaled by r2Factor and shifted down by bshudown2. Keys are whole degrees from 0
                // to 360, giving 361 entries in each.
                Hashtable keyCoorHsTbAftrUpDownDegTurn = new Hashtable();
                Hashtable keyCoorHsTbAftrUpDownDegTurnBigOne = new Hashtable();

                // The ring's centre x is unitAmoooy plus half of jianingGRIDAMOUNT. For example,
                // unitAmoooy 10 and jianingGRIDAMOUNT 20 give a centre of 20.
                float CGC_BOTTOM_UP_UNIT_AMOOY = unitAmoooy + jianingGRIDAMOUNT / 2F;

                // Only 0 to 180 degrees are sampled; each sample also fills the mirrored key 360 -
                // i, which completes the circle.
                for (int i = 0; i <= 180; ++i)
                {
                    double angle = i * 3.1415926535897931 / 180D;//弧度值
                    // thisSpin is zero at 0 and 180 degrees and peaks at beishu at 90 degrees; it
                    // is then scaled by the ring's factor.
                    float thisSpin = (float)(beishu * Math.Sin(angle));

                    // The radius is jianingGRIDAMOUNT * r3Factor / 2. With the numbers above and
                    // r3Factor 1, x is 30 at i = 0 and 10 at i = 180.
                    float x = (float)(CGC_BOTTOM_UP_UNIT_AMOOY +
                        jianingGRIDAMOUNT * r3Factor / 2F * Math.Cos(angle));
                    float yRTop;

                    // yRTop is twice the distance from x to blockD. If blockD is 25, i = 180 gives
                    // x = 10, which lands here with yRTop 30 and corner indices 0 and 3.
                    if (x <= blockD)
                    {
                        yRTop = 2 * (blockD - x);

                        // The ContainsKey guards matter because Hashtable.Add throws on a
                        // duplicate key. At i = 180, 360 - i is also 180, so the second Add is
                        // skipped and key 180 keeps the value added first.
                        if (!keyCoorHsTbAftrUpDownDegTurn.ContainsKey(360 - i))
                            keyCoorHsTbAftrUpDownDegTurn.Add(360 - i, GetBarCorner(gwx, bishudown, yRTop, thisSpin * r3Factor, 0));
                        if (!keyCoorHsTbAftrUpDownDegTurn.ContainsKey(i))
                            keyCoorHsTbAftrUpDownDegTurn.Add(i, GetBarCorner(gwx, bishudown, yRTop, thisSpin * r3Factor, 3));
                    }
                    else
                    {
                        // Continuing the example, i = 0 gives x = 30 beyond blockD 25, so yRTop is
                        // 10 and the indices become 1 and 2.
                        yRTop = 2 * (x - blockD);

                        if (!keyCoorHsTbAftrUpDownDegTurn.ContainsKey(360 - i))
                            keyCoorHsTbAftrUpDownDegTurn.Add(360 - i, GetBarCorner(gwx, bishudown, yRTop, thisSpin * r3Factor, 1));
                        if (!keyCoorHsTbAftrUpDownDegTurn.ContainsKey(i))
                            keyCoorHsTbAftrUpDownDegTurn.Add(i, GetBarCorner(gwx, bishudown, yRTop, thisSpin * r3Factor, 2));
                    }

                    // The second ring repeats the same sampling with r2Factor in place of
                    // r3Factor, reusing angle and thisSpin.
                    x = (float)(CGC_BOTTOM_UP_UNIT_AMOOY + jianingGRIDAMOUNT * r2Factor / 2f * Math.Cos(angle));

                    if (x <= blockD)
                    {
                        yRTop = 2 * (blockD - x);
                        if (!keyCoorHsTbAftrUpDownDegTurnBigOne.ContainsKey(360 - i))
                        {
                            PointF pfYUpDown = GetBarCorner(gwx, bishudown, yRTop, thisSpin * r2Factor, 0);
                            // Only this ring's points are moved down by bshudown2; the first table
                            // keeps the positions GetBarCorner returned.
                            pfYUpDown.Y += bshudown2;
                            keyCoorHsTbAftrUpDownDegTurnBigOne.Add(360 - i, pfYUpDown);
                        }
                        if (!keyCoorHsTbAftrUpDownDegTurnBigOne.ContainsKey(i))
                        {
                            PointF pfYUpDown = GetBarCorner(gwx, bishudown, yRTop, thisSpin * r2Factor, 3);
                            pfYUpDown.Y += bshudown2;
                            keyCoorHsTbAftrUpDownDegTurnBigOne.Add (i, pfYUpDown);
                        }
                    }
                    else
                    {
                        yRTop = 2 * (x - blockD);
                        if (!keyCoorHsTbAftrUpDownDegTurnBigOne.ContainsKey(360 - i))
                        {
                            PointF pfYUpDown = GetBarCorner(gwx, bishudown, yRTop, thisSpin * r2Factor, 1);
                            pfYUpDown.Y += bshudown2;
                            keyCoorHsTbAftrUpDownDegTurnBigOne.Add(360 - i, pfYUpDown);
                        }
                        if (!keyCoorHsTbAftrUpDownDegTurnBigOne.ContainsKey(i))
                        {
                            PointF pfYUpDown = GetBarCorner(gwx, bishudown, yRTop, thisSpin * r2Factor, 2);
                            pfYUpDown.Y += bshudown2;
                            keyCoorHsTbAftrUpDownDegTurnBigOne.Add (i, pfYUpDown);
                        }
                    }
                }

                // Both completed tables, together with the same bshudown2 offset, are handed on in
                // a single call.
                DrawRadarArea(g, ccGWX, keyCoorHsTbAftrUpDownDegTurn, keyCoorHsTbAftrUpDownDegTurnBigOne, bshudown2);
            }
        }
    }
}
