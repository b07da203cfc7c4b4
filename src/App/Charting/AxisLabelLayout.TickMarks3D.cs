/*
 * Draws tick marks and tick labels for a chart axis onto a render context. Each method first
 * checks Config2.FeatureFlags.atbg with its own key and returns early: DrawTickMarks and
 * DrawValueLabels return when it is true, and the other methods return when it is false. The
 * tick-mark methods read an edge from ChartLayoutHelper as two points r[0] and r[1] and measure
 * its angle. On a steep edge they draw horizontal ticks while stepping along Y; on a flat edge
 * they draw vertical ticks while stepping along X. Inside and Outside pick a side from Rotation on
 * a steep edge and from Elevation on a flat one. DrawValueLabels ends by calling
 * DrawLinearTickMarks, and DrawCategoryLabels ends with DrawMinorTickMarks and DrawSeriesLabels.
 */
using System;
using System.Collections;
using System.Drawing;
using aci;
using acj;
using age;
using alf;
using ato;
using bgq;
using boz;
using bpl;
using cfk;
using ckl;
using l;
using App.Charts.Labels;
using Charting.Layout;
using Charting.Lines;
using Charting11;
using TextMeasurement;

namespace App.Charting
{
    internal partial struct AxisLabelLayout
    {
        /// <summary>
        /// Spreads ticks evenly over thickness equal segments of the edge. If count is positive, a
        /// second pass runs on the same edge shifted count pixels toward smaller Y.
        /// </summary>
        private static void DrawTickMarks(Graphics2.RenderContext xl, Axis axis, int count, int thickness)
        {
            // When the flag is set, no ticks are drawn at all.
            if (Config2.FeatureFlags.atbg(8668))
                return;

            ChartArea cg = axis.GetChartArea();
            cg.GetPlotLayout();

            //exit conditions
            if ((axis.MajorTickMark == TickMarkType.None && axis.MinorTickMark == TickMarkType.None) || (axis.GetAxisLine().IsVisible() == false))
                return;

            // Despite its name, this flag only chooses the segment count below. It is true when
            // the axis sits between categories or a data table is shown, and it is forced to true
            // for a horizontal axis.
            bool DataTableShown = false;
            if ((axis.AxisBetweenCategories == true) || (axis.GetChartArea().IsDataTableShown == true))
                DataTableShown = true;

            PointF[] r;
            // A horizontal axis measures the floor edge, and any other axis measures the wall
            // corners. In both cases r[0] and r[1] are the ends of the edge that the ticks follow.
            if (axis.GetAxisType() == AxisOrientation.Horizontal)
            {
                r = ChartLayoutHelper.GetFloorEdge(cg);
                DataTableShown = true;
            }
            else
                r = ChartLayoutHelper.GetWallCorners(cg);

            // Gives the edge's angle from horizontal, between 0 and π/2. A vertical edge gets π/2
            // directly, which avoids dividing by a zero X difference. For example, r[0]=(0,100)
            // and r[1]=(100,0) give atan(1)=π/4, which is 45 degrees.
            double dSlope = (r[1].X == r[0].X) ? Math.PI / 2 : Math.Atan(Math.Abs((r[0].Y - r[1].Y) / (r[1].X - r[0].X)));
            int degrees = ChartMath.RoundToInt(180d * dSlope / Math.PI);

            bool flat = false;
            // An edge at or below ChartMath.zco degrees counts as flat and gets vertical ticks
            // stepped along X. Any steeper edge gets horizontal ticks stepped along Y.
            if (degrees <= ChartMath.zco)
                flat = true;

            // With the flag set, segments equals thickness. Otherwise it is one fewer, with a
            // floor of 1. For example, thickness 5 gives 5 or 4, and thickness 1 gives 1 in either
            // case.
            int segments;
            if (DataTableShown)
                segments = thickness;
            else
            {
                segments = thickness - 1;
                if (segments == 0)
                    segments = 1;
            }

            // With negative elevation, the edge is shifted before the first pass and count is
            // cleared. Only the shifted pass is then drawn, not both.
            if (cg.Elevation < 0 && count > 0)
            {
                r[0].Y -= count;
                r[1].Y -= count;
                count = 0;
            }

            // Runs once, or twice when count is still positive after the first pass. The bottom of
            // the loop shifts the edge and sets count to 0, so there is never a third pass.
            while (true)
            {
                if (!flat)
                {
                    bool major = false;
                    bool minor = false;

                    // major draws the tick toward +X from each point and minor draws it toward -X.
                    // A Rotation in [90,225) or at 270 and above swaps Inside and Outside. For
                    // example, Inside at Rotation 30 draws right, and at Rotation 100 it draws
                    // left.
                    switch (axis.MajorTickMark)
                    {
                        case TickMarkType.Cross:
                            minor = true; major = true;
                            break;

                        case TickMarkType.Inside:
                            if ((cg.Rotation >= 90 && cg.Rotation < 225) || cg.Rotation >= 270)
                                minor = true;
                            else
                                major = true;
                            break;

                        case TickMarkType.Outside:
                            if ((cg.Rotation >= 90 && cg.Rotation < 225) || cg.Rotation >= 270)
                                major = true;
                            else
                                minor = true;
                            break;
                    }

                    PointF pMin;
                    PointF pMax;
                    // A reversed plot order starts the ticks at r[1] and walks toward r[0].
                    if (axis.IsPlotOrderReversed == false)
                    {
                        pMin = r[0];
                        pMax = r[1];
                    }
                    else
                    {
                        pMin = r[1];
                        pMax = r[0];
                    }

                    // These are the X and Y steps for one segment. For example, pMin (0,200), pMax
                    // (20,0) and 4 segments give width 5 and slope -50.
                    float width = (pMax.X - pMin.X) / segments;
                    float slope = (pMax.Y - pMin.Y) / segments;
                    // A zero-length edge leaves the whole method, so any pending count pass is
                    // skipped as well.
                    if (width == 0 && slope == 0)
                        return;

                    float x = pMin.X;
                    float y = pMin.Y;

                    // Keeps going while y lies between the two end Y values in either direction.
                    // Rounding to an end's Y also counts, which keeps the last tick when float
                    // steps drift a little past the end. With slope -50 and spacing 1, ticks fall
                    // at y 200, 150, 100, 50 and 0, and -50 ends the loop.
                    while ((pMin.Y <= y && y <= pMax.Y) || (pMin.Y >= y && y >= pMax.Y) || Math.Round(y) == Math.Round(pMin.Y) || Math.Round(y) == Math.Round(pMax.Y))
                    {
                        if (major == true)
                            LineHelper.DrawLine(xl, x, y, x + axis.GetMajorTickLength(), y, axis.GetAxisLine());
                        if (minor == true)
                            LineHelper.DrawLine(xl, x - axis.GetMajorTickLength(), y, x, y, axis.GetAxisLine());

                        // Each major tick sits TickMarkSpacing segments after the previous one.
                        x += (float)axis.TickMarkSpacing * width;
                        y += (float)axis.TickMarkSpacing * slope;
                    }

                    bool tinor = false;
                    bool tajor = false;

                    // tinor draws toward +X like major, and tajor draws toward -X like minor.
                    // Inside and Outside therefore land on the same side as the major marks for
                    // the same Rotation.
                    switch (axis.MinorTickMark)
                    {
                        case TickMarkType.Cross:
                            tinor = true; tajor = true;
                            break;

                        case TickMarkType.Inside:
                            if ((cg.Rotation >= 90 && cg.Rotation < 225) || cg.Rotation >= 270)
                                tajor = true;
                            else
                                tinor = true;
                            break;

                        case TickMarkType.Outside:
                            if ((cg.Rotation >= 90 && cg.Rotation < 225) || cg.Rotation >= 270)
                                tinor = true;
                            else
                                tajor = true;
                            break;
                    }
                    // Minor ticks start half a spacing in, so they fall midway between major
                    // ticks. For example, width 5 and spacing 1 put the first one at pMin.X + 2.5.
                    x = pMin.X + (float)axis.TickMarkSpacing * width / 2;
                    y = pMin.Y + (float)axis.TickMarkSpacing * slope / 2;

                    while ((pMin.Y <= y && y <= pMax.Y) || (pMin.Y >= y && y >= pMax.Y) || Math.Round(y) == Math.Round(pMin.Y) || Math.Round(y) == Math.Round(pMax.Y))
                    {
                        if (tinor == true)
                            LineHelper.DrawLine(xl, x, y, x + axis.GetMinorTickLength(), y, axis.GetAxisLine());
                        if (tajor == true)
                            LineHelper.DrawLine(xl, x - axis.GetMinorTickLength(), y, x, y, axis.GetAxisLine());

                        // With no major marks, an extra minor tick is drawn half a step further,
                        // at each following major position. The position is then stepped back so
                        // that the full step below reaches the next midpoint.
                        if (axis.MajorTickMark == TickMarkType.None)
                        {
                            x += (float)axis.TickMarkSpacing * width / 2;
                            y += (float)axis.TickMarkSpacing * slope / 2;

                            // Uses the same range test as the loop, so the extra tick is never
                            // drawn past the edge's end.
                            if ((pMin.Y <= y && y <= pMax.Y) || (pMin.Y >= y && y >= pMax.Y) || Math.Round(y) == Math.Round(pMin.Y) || Math.Round(y) == Math.Round(pMax.Y))
                            {
                                if (tinor == true)
                                    LineHelper.DrawLine(xl, x, y, x + axis.GetMinorTickLength(), y, axis.GetAxisLine());
                                if (tajor == true)
                                    LineHelper.DrawLine(xl, x - axis.GetMinorTickLength(), y, x, y, axis.GetAxisLine());
                            }

                            x -= (float)axis.TickMarkSpacing * width / 2;
                            y -= (float)axis.TickMarkSpacing * slope / 2;
                        }

                        x += (float)axis.TickMarkSpacing * width;
                        y += (float)axis.TickMarkSpacing * slope;
                    }
                }
                else
                {
                    bool major1 = false;
                    bool minor1 = false;
                    // major1 draws upward, toward smaller Y, and minor1 draws downward. A negative
                    // Elevation swaps Inside and Outside.
                    switch (axis.MajorTickMark)
                    {
                        case TickMarkType.Cross:
                            major1 = true; minor1 = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Elevation >= 0)
                                major1 = true;
                            else
                                minor1 = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Elevation >= 0)
                                minor1 = true;
                            else
                                major1 = true;
                            break;
                    }

                    PointF pMin1;
                    PointF pMax1;
                    if (axis.IsPlotOrderReversed == false)
                    {
                        pMin1 = r[0];
                        pMax1 = r[1];
                    }
                    else
                    {
                        pMin1 = r[1];
                        pMax1 = r[0];
                    }

                    float width1 = (pMax1.X - pMin1.X) / segments;
                    float slope1 = (pMax1.Y - pMin1.Y) / segments;

                    // As on the steep path, a zero-length edge ends the method before any pass.
                    if (width1 == 0 && slope1 == 0)
                        return;

                    float x1 = pMin1.X;
                    float y1 = pMin1.Y;
                    while ((pMin1.X <= x1 && x1 <= pMax1.X) || (pMin1.X >= x1 && x1 >= pMax1.X) || Math.Round(x1) == Math.Round(pMin1.X) || Math.Round(x1) == Math.Round(pMax1.X))
                    {
                        if (major1 == true)
                            LineHelper.DrawLine(xl, x1, y1 - axis.GetMajorTickLength(), x1, y1, axis.GetAxisLine());
                        if (minor1 == true)
                            LineHelper.DrawLine(xl, x1, y1, x1, y1 + axis.GetMajorTickLength(), axis.GetAxisLine());

                        x1 += (float)axis.TickMarkSpacing * width1;
                        y1 += (float)axis.TickMarkSpacing * slope1;
                    }
                    //minor
                    bool tajor1 = false;
                    bool tinor1 = false;

                    // tajor1 draws upward like major1 and tinor1 draws downward like minor1, so
                    // Inside and Outside map to the same side as the major marks.
                    switch (axis.MinorTickMark)
                    {
                        case TickMarkType.Cross:
                            tajor1 = true; tinor1 = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Elevation >= 0)
                                tajor1 = true;
                            else
                                tinor1 = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Elevation >= 0)
                                tinor1 = true;
                            else
                                tajor1 = true;
                            break;
                    }

                    // Starts half a spacing along the edge so that minor ticks sit between the
                    // major ones.
                    x1 = pMin1.X + (float)axis.TickMarkSpacing * width1 / 2;
                    y1 = pMin1.Y + (float)axis.TickMarkSpacing * slope1 / 2;
                    while ((pMin1.X <= x1 && x1 <= pMax1.X) || (pMin1.X >= x1 && x1 >= pMax1.X) || Math.Round(x1) == Math.Round(pMin1.X) || Math.Round(x1) == Math.Round(pMax1.X))
                    {
                        if (tajor1 == true)
                            LineHelper.DrawLine(xl, x1, y1 - axis.GetMinorTickLength(), x1, y1, axis.GetAxisLine());
                        if (tinor1 == true)
                            LineHelper.DrawLine(xl, x1, y1, x1, y1 + axis.GetMinorTickLength(), axis.GetAxisLine());

                        // Same fill-in as on the steep path: without major marks, a minor tick is
                        // also drawn at each following major position, and the step is then
                        // undone.
                        if (axis.MajorTickMark == TickMarkType.None)
                        {
                            x1 += (float)axis.TickMarkSpacing * width1 / 2;
                            y1 += (float)axis.TickMarkSpacing * slope1 / 2;

                            if ((pMin1.X <= x1 && x1 <= pMax1.X) || (pMin1.X >= x1 && x1 >= pMax1.X) || Math.Round(x1) == Math.Round(pMin1.X) || Math.Round(x1) == Math.Round(pMax1.X))
                            {
                                if (tajor1 == true)
                                    LineHelper.DrawLine(xl, x1, y1 - axis.GetMinorTickLength(), x1, y1, axis.GetAxisLine());
                                if (tinor1 == true)
                                    LineHelper.DrawLine(xl, x1, y1, x1, y1 + axis.GetMinorTickLength(), axis.GetAxisLine());
                            }

                            x1 -= (float)axis.TickMarkSpacing * width1 / 2;
                            y1 -= (float)axis.TickMarkSpacing * slope1 / 2;
                        }

                        x1 += (float)axis.TickMarkSpacing * width1;
                        y1 += (float)axis.TickMarkSpacing * slope1;
                    }
                }

                // After the first pass, a positive count moves both ends toward smaller Y and
                // loops once more. For example, count 3 moves an edge at Y 200 to Y 197.
                if (count <= 0)
                    return;

                r[0].Y -= count;
                r[1].Y -= count;
                count = 0;
            }
        }

        /// <summary>
        /// Places ticks by date units instead of equal segments. Positions are measured in base
        /// units of axis.BaseUnitScale, and the steps come from the major and minor units added to
        /// MinValue. This method always follows the wall corners.
        /// </summary>
        private static void DrawScaledTickMarks(Graphics2.RenderContext xl, Axis axis, int count)
        {
            // The flag sense is the reverse of DrawTickMarks: this method draws only when the flag
            // is set.
            if (!Config2.FeatureFlags.atbg(8672))
                return;

            ChartArea cg = axis.GetChartArea();
            cg.GetPlotLayout();

            //exit conditions
            if ((axis.MajorTickMark == TickMarkType.None && axis.MinorTickMark == TickMarkType.None) || (axis.GetAxisLine().IsVisible() == false))
                return;

            PointF[] r = ChartLayoutHelper.GetWallCorners(cg);

            // Same angle test as in DrawTickMarks: a vertical edge is π/2, and degrees at or below
            // ChartMath.zco count as flat.
            double angle = (r[1].X == r[0].X) ? Math.PI / 2 : Math.Atan(Math.Abs((r[0].Y - r[1].Y) / (r[1].X - r[0].X)));
            int degrees = ChartMath.RoundToInt(180d * angle / Math.PI);

            bool flat = false;

            if (degrees <= ChartMath.zco)
                flat = true;

            //determine total segments in this scale

            int maximum = (int)axis.MaxValue;
            int minimum = (int)axis.MinValue;
            // Every distance below is a count of this base unit, converted to pixels through width
            // and slope1.
            Units.DateUnit unit = axis.BaseUnitScale;

            // thickness is GetUnitDifference of unit over maximum and minimum. It gets one more
            // when between categories or a data table is shown; otherwise it has a floor of 1. For
            // example, a difference of 6 gives 7 or 6.
            int thickness;
            if ((axis.AxisBetweenCategories == true) || (cg.IsDataTableShown == true))
                thickness = GetUnitDifference(unit, maximum, minimum, axis.GetChartArea().vmethod_0()) + 1;
            else
            {
                thickness = GetUnitDifference(unit, maximum, minimum, axis.GetChartArea().vmethod_0());
                if (thickness == 0)
                    thickness = 1;
            }

            // With negative elevation, only the pass on the shifted edge is drawn.
            if (cg.Elevation < 0 && count > 0)
            {
                r[0].Y -= count;
                r[1].Y -= count;
                count = 0;
            }

            while (true)
            {
                if (!flat)
                {
                    bool major = false;
                    bool minor = false;

                    // Uses the same side rules as DrawTickMarks: major draws toward +X, minor
                    // toward -X, and the Rotation range swaps Inside and Outside.
                    switch (axis.MajorTickMark)
                    {
                        case TickMarkType.Cross:
                            major = true; minor = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Rotation >= 90 && cg.Rotation < 225 || cg.Rotation >= 270)
                                minor = true;
                            else
                                major = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Rotation >= 90 && cg.Rotation < 225 || cg.Rotation >= 270)
                                major = true;
                            else
                                minor = true;
                            break;
                    }
                    PointF pMin;
                    PointF pMax;
                    if (axis.IsPlotOrderReversed == false)
                    {
                        pMin = r[0];
                        pMax = r[1];
                    }
                    else
                    {
                        pMin = r[1];
                        pMax = r[0];
                    }

                    // These are the pixel steps for one base unit along the edge.
                    float width = (pMax.X - pMin.X) / thickness;
                    float slope1 = (pMax.Y - pMin.Y) / thickness;
                    if (width == 0 && slope1 == 0)
                        return;

                    float x = pMin.X;
                    float y = pMin.Y;

                    // Each step is width times the base units between MinValue and MinValue plus
                    // one major unit. All the arguments stay the same in the loop, so every step
                    // has the size of the first major interval. For example, a difference of 2
                    // with width 10 moves x by 20 each time.
                    while ((pMin.Y <= y && y <= pMax.Y) || (pMin.Y >= y && y >= pMax.Y) || Math.Round(y) == Math.Round(pMin.Y) || Math.Round(y) == Math.Round(pMax.Y))
                    {
                        if (major == true)
                            LineHelper.DrawLine(xl, x, y, x + axis.GetMajorTickLength(), y, axis.GetAxisLine());
                        if (minor == true)
                            LineHelper.DrawLine(xl, x - axis.GetMajorTickLength(), y, x, y, axis.GetAxisLine());

                        x += width * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                        y += slope1 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                    }

                    //minor
                    bool tajor = false;
                    bool tinor = false;

                    // tajor draws toward +X and tinor toward -X, so each lands on the same side as
                    // the major marks for the same Rotation.
                    switch (axis.MinorTickMark)
                    {
                        case TickMarkType.Cross:
                            tajor = true; tinor = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Rotation >= 90 && cg.Rotation < 225 || cg.Rotation >= 270)
                                tinor = true;
                            else
                                tajor = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Rotation >= 90 && cg.Rotation < 225 || cg.Rotation >= 270)
                                tajor = true;
                            else
                                tinor = true;
                            break;
                    }

                    // Unlike DrawTickMarks, minor ticks here start at the edge's start with no
                    // half offset. They step by the minor unit, so they can fall on major
                    // positions.
                    x = pMin.X;
                    y = pMin.Y;

                    // When MinorTickMark matches none of the cases, both flags stay false and the
                    // loop does not run.
                    while ((tajor || tinor) && ((pMin.Y <= y && y <= pMax.Y) || (pMin.Y >= y && y >= pMax.Y) || Math.Round(y) == Math.Round(pMin.Y) || Math.Round(y) == Math.Round(pMax.Y)))
                    {
                        if (tajor == true)
                            LineHelper.DrawLine(xl, x, y, x + axis.GetMinorTickLength(), y, axis.GetAxisLine());
                        if (tinor == true)
                            LineHelper.DrawLine(xl, x - axis.GetMinorTickLength(), y, x, y, axis.GetAxisLine());

                        // The flag from vmethod_0 is read once per tick and passed to both
                        // date-unit calls.
                        bool b = axis.GetChartArea().vmethod_0();
                        x += width * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, b), (int)axis.MinValue, b);
                        y += slope1 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, b), (int)axis.MinValue, b);
                    }
                }
                else
                {
                    // On a flat edge the ticks are vertical and the steps are tested against X.
                    bool major1 = false;
                    bool minor1 = false;

                    // major1 draws upward and minor1 downward, and a negative Elevation swaps
                    // Inside and Outside.
                    switch (axis.MajorTickMark)
                    {
                        case TickMarkType.Cross:
                            major1 = true; minor1 = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Elevation >= 0)
                                major1 = true;
                            else
                                minor1 = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Elevation >= 0)
                                minor1 = true;
                            else
                                major1 = true;
                            break;
                    }

                    PointF pMin1;
                    PointF pMax1;
                    if (axis.IsPlotOrderReversed == false)
                    {
                        pMin1 = r[0];
                        pMax1 = r[1];
                    }
                    else
                    {
                        pMin1 = r[1];
                        pMax1 = r[0];
                    }

                    // These are the X and Y pixel steps for one base unit on the flat edge.
                    float width1 = (pMax1.X - pMin1.X) / thickness;
                    float slope2 = (pMax1.Y - pMin1.Y) / thickness;

                    float x1 = pMin1.X;
                    float y1 = pMin1.Y;
                    // The major step is the same major-unit distance from MinValue, scaled by
                    // width1 and slope2.
                    while ((pMin1.X <= x1 && x1 <= pMax1.X) || (pMin1.X >= x1 && x1 >= pMax1.X) || Math.Round(x1) == Math.Round(pMin1.X) || Math.Round(x1) == Math.Round(pMax1.X))
                    {
                        if (major1 == true)
                            LineHelper.DrawLine(xl, x1, y1 - axis.GetMajorTickLength(), x1, y1, axis.GetAxisLine());
                        if (minor1 == true)
                            LineHelper.DrawLine(xl, x1, y1, x1, y1 + axis.GetMajorTickLength(), axis.GetAxisLine());

                        x1 += width1 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                        y1 += slope2 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                    }
                    //minor
                    bool tajor1 = false;
                    bool tinor1 = false;

                    // tajor1 draws upward like major1 and tinor1 downward like minor1.
                    switch (axis.MinorTickMark)
                    {
                        case TickMarkType.Cross:
                            tajor1 = true; tinor1 = true;
                            break;

                        case TickMarkType.Inside:
                            if (cg.Elevation >= 0)
                                tajor1 = true;
                            else
                                tinor1 = true;
                            break;

                        case TickMarkType.Outside:
                            if (cg.Elevation >= 0)
                                tinor1 = true;
                            else
                                tajor1 = true;
                            break;
                    }
                    x1 = pMin1.X;
                    y1 = pMin1.Y;
                    // Both flags false means MinorTickMark matched no case, and no minor tick is
                    // drawn.
                    while ((tajor1 || tinor1) && ((pMin1.X <= x1 && x1 <= pMax1.X) || (pMin1.X >= x1 && x1 >= pMax1.X) || Math.Round(x1) == Math.Round(pMin1.X) || Math.Round(x1) == Math.Round(pMax1.X)))
                    {
                        if (tajor1 == true)
                            LineHelper.DrawLine(xl, x1, y1 - axis.GetMinorTickLength(), x1, y1, axis.GetAxisLine());
                        if (tinor1 == true)
                            LineHelper.DrawLine(xl, x1, y1, x1, y1 + axis.GetMinorTickLength(), axis.GetAxisLine());

                        x1 += width1 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                        y1 += slope2 * GetUnitDifference(unit, AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, axis.GetChartArea().vmethod_0()), (int)axis.MinValue, axis.GetChartArea().vmethod_0());
                    }
                }

                // A positive count triggers one more pass on the edge shifted toward smaller Y.
                if (count <= 0)
                    return;

                r[0].Y -= count;
                r[1].Y -= count;
                count = 0;
            }
        }

        /// <summary>
        /// Draws the axis line along the wall edge, then a text label for each qualifying entry of
        /// axis.ynv at its proportional position, then the linear tick marks.
        /// </summary>
        internal static void DrawValueLabels(Graphics2.RenderContext xl, Axis axis)
        {
            if (Config2.FeatureFlags.atbg(8676))
                return;

            // When the plot area's yrd() is true, nothing is drawn, not even the axis line.
            if (axis.GetChartArea().GetPlotArea().yrd())
                return;

            ChartArea cg = axis.GetChartArea();
            Stacking.ChartType type = cg.Type;
            cg.GetPlotLayout();
            PointF[] r = ChartLayoutHelper.GetWallCorners(cg);
            // The axis line runs from r[0] to r[1] and is drawn before any labels.
            LineHelper.DrawLinePoints(xl, r[0], r[1], axis.GetAxisLine());

            LabelStyle fd = axis.GetTickLabelStyle();
            // The first point of the first series supplies the number format and the linked flag.
            // With no such point, format stays null and formatFlag stays false.
            ChartSeries series = cg.GetSeriesCollection().SeriesAt(0);
            DataPoint point = series.GetPoints().GetPoint(0);
            string format = (point != null) ? point.vmethod_6() : null;
            bool formatFlag = (point != null) && point.IsNumberFormatLinked();
            bool qNum = false;

            // The point's format is used only when the label style is LinkedSource and a first
            // point exists. Otherwise FormatCategoryLabel makes the text.
            if (fd.LinkedSource && point != null)
                qNum = true;

            float y = 0;

            // Every label shares one top edge, lying the major tick length past r[0].Y toward
            // larger Y.
            y = r[0].Y + axis.GetMajorTickLength();
            float unit = (float)(cg.GetPlotLayout().GetPlotWidth() / (axis.MaxValue - axis.MinValue));
            ArrayList arr = axis.ynv;

            // On a logarithmic axis the bounds and major unit go through ChartMath.ToLogValue. The stored
            // values are used unchanged for position and go through Pow10 only for the printed text.
            // So entries of ynv are in the same space as the ToLogValue results.
            double maximum = axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
            double minimum = axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
            double majorvalue = axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MajorUnit) : axis.MajorUnit;

            for (int i = 0; i < axis.ynv.Count; i++)
            {
                double d = (double)axis.ynv[i];

                // d stays in the axis space for positioning, and value is what gets printed. On a
                // log axis the printed value is d taken back through Pow10.
                double value = (axis.IsLogarithmic) ? ChartMath.Pow10(d) : d;

                // An entry is skipped unless its SubtractDecimal distance to a neighbour equals majorvalue
                // exactly. Indices 0 and 1 compare with the next entry, and later ones with the
                // previous.
                if (i - 1 > 0)
                {
                    // For example, with entries 0, 20, 40 and 50 and majorvalue 20, the entry 50
                    // differs from 40 by 10 and is skipped. A single entry has no neighbour to
                    // test, so it is always drawn.
                    if (Math.Abs(ChartMath.SubtractDecimal(d, Convert.ToDouble(arr[i - 1]))) != majorvalue)
                        continue;
                }
                else if (i + 1 < arr.Count)
                {
                    if (Math.Abs(ChartMath.SubtractDecimal(d, Convert.ToDouble(arr[i + 1]))) != majorvalue)
                        continue;
                }

                // Position is the value's fraction of the range times the axis length GetPlotWidth. For
                // example, min 0, max 100, d 25 and GetPlotWidth 200 give 50: r[0].X + 50, or r[1].X - 50
                // when reversed.
                float curx = (float)((d - minimum) / (maximum - minimum) * cg.GetPlotLayout().GetPlotWidth());
                if (axis.IsPlotOrderReversed == false)
                    curx = r[0].X + curx;
                else
                    curx = r[1].X - curx;

                // With TickLabelPosition None, no text is drawn; the method still goes on to the
                // tick marks.
                if (axis.TickLabelPosition != TickLabelPosition.None)
                {
                    // For time-scale chart types the value is divided by 100, and format is
                    // replaced by what atbh returns for this key. format is declared outside the
                    // loop, so the replacement also holds for every later entry.
                    if (AxisScaleHelper.IsTimeScaleType(type))
                    {
                        value /= (double)100;
                        format = Config2.FeatureFlags.atbh(240652);
                    }

                    string data = "";
                    // A non-log value is multiplied by 10 raised to the display unit's GetUnit
                    // value, truncated to int. For example, a unit of 3 turns 2.5 into 2500. A log
                    // value is left as it is.
                    value = axis.IsLogarithmic ? value : value * Math.Pow(10, (int)axis.GetDisplayUnit().GetUnit());
                    Color c = fd.FontColor;

                    // The text and the colour both use the same format source. That is the point's
                    // format when the label is linked, and the label style's imethod_0 otherwise.
                    if (qNum == true)
                    {
                        data = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), value, format, formatFlag);
                        c = DataLabelLayout.GetColorForValue(value, format, c);
                    }
                    else
                    {
                        data = FormatCategoryLabel(axis, value);
                        c = DataLabelLayout.GetColorForValue(value, fd.imethod_0(), c);
                    }
                    // The label box has width ynp and is centred on curx. For example, curx 150
                    // and ynp 40 give a left edge of 130. Its top is at y and its height is ynq.
                    RectangleF labelRect = new RectangleF(curx - axis.ynp / 2, y, axis.ynp, axis.ynq);
                    DrawRotatedText(xl, Rectangle.Round(labelRect), data, fd.Rotation, fd.Font, c, TextAlignment.Center, TextAlignment.Top);
                }
            }
            // Tick marks are drawn after all labels, so they are painted over any text they
            // overlap.
            DrawLinearTickMarks(xl, axis);
        }

        /// <summary>
        /// Draws straight ticks along the wall edge at fixed steps of MajorUnit and MinorUnit. The
        /// steps are converted to pixels through the X span per axis value.
        /// </summary>
        private static void DrawLinearTickMarks(Graphics2.RenderContext xl, Axis axis)
        {
            // Draws only when the flag is set.
            if (!Config2.FeatureFlags.atbg(8680))
                return;

            ChartArea cg = axis.GetChartArea();
            cg.GetPlotLayout();

            //exit conditions
            if ((axis.MajorTickMark == TickMarkType.None && axis.MinorTickMark == TickMarkType.None) || (axis.GetAxisLine().IsVisible() == false))
                return;

            PointF[] r = ChartLayoutHelper.GetWallCorners(cg);

            bool IsMajorDisplay = false;
            bool IsMinorDisplay = false;

            // Here the side ignores Rotation and Elevation: Inside draws upward, Outside draws
            // downward, and Cross draws both.
            switch (axis.MajorTickMark)
            {
                case TickMarkType.Cross:
                    IsMajorDisplay = true; IsMinorDisplay = true;
                    break;

                case TickMarkType.Inside:
                    IsMajorDisplay = true; IsMinorDisplay = false;
                    break;

                case TickMarkType.Outside:
                    IsMajorDisplay = false; IsMinorDisplay = true;
                    break;
            }

            PointF pMin;
            PointF pMax;
            if (axis.IsPlotOrderReversed == false)
            {
                pMin = r[0];
                pMax = r[1];
            }
            else
            {
                pMin = r[1];
                pMax = r[0];
            }
            // slope is the number of pixels per axis value along X. It is negative when reversed,
            // because pMin is then r[1]. For example, X from 50 to 250 over the values 0 to 100
            // gives 2. A MajorUnit of 20 then gives ticks every 40 px, at 50, 90, 130, 170, 210
            // and 250.
            float slope = (float)((pMax.X - pMin.X) / (axis.MaxValue - axis.MinValue));

            float x = pMin.X;
            float y = pMin.Y;

            // Ticks continue while x stays between the ends or rounds to either end's X. Rounding
            // keeps the final tick when float steps land slightly past the end.
            while ((pMin.X <= x && x <= pMax.X) || (pMin.X >= x && x >= pMax.X) || Math.Round(x) == Math.Round(pMin.X) || Math.Round(x) == Math.Round(pMax.X))
            {
                if (IsMajorDisplay == true)
                    LineHelper.DrawLine(xl, x, y - axis.GetMajorTickLength(), x, y, axis.GetAxisLine());
                if (IsMinorDisplay == true)
                    LineHelper.DrawLine(xl, x, y, x, y + axis.GetMajorTickLength(), axis.GetAxisLine());

                x = x + slope * (float)axis.MajorUnit;
            }

            // The flags are reused for the minor pass, with the same side rules taken from
            // MinorTickMark.
            IsMajorDisplay = false;
            IsMinorDisplay = false;

            switch (axis.MinorTickMark)
            {
                case TickMarkType.Cross:
                    IsMajorDisplay = true; IsMinorDisplay = true;
                    break;

                case TickMarkType.Inside:
                    IsMajorDisplay = true; IsMinorDisplay = false;
                    break;

                case TickMarkType.Outside:
                    IsMajorDisplay = false; IsMinorDisplay = true;
                    break;
            }

            // Minor ticks start again at pMin and step by MinorUnit, so some of them fall on major
            // tick positions.
            x = pMin.X;
            y = pMin.Y;

            while ((pMin.X <= x && x <= pMax.X) || (pMin.X >= x && x >= pMax.X) || Math.Round(x) == Math.Round(pMin.X) || Math.Round(x) == Math.Round(pMax.X))
            {
                if (IsMajorDisplay == true)
                    LineHelper.DrawLine(xl, x, y - axis.GetMinorTickLength(), x, y, axis.GetAxisLine());
                if (IsMinorDisplay == true)
                    LineHelper.DrawLine(xl, x, y, x, y + axis.GetMinorTickLength(), axis.GetAxisLine());

                x = x + slope * (float)axis.MinorUnit;
            }
        }

        /// <summary>
        /// Draws category labels stacked up the wall in index equal bands, with r as the bounds for
        /// the series labels. A series-type category axis goes to DrawTickLabels instead.
        /// </summary>
        internal static void DrawCategoryLabels(Graphics2.RenderContext xl, Axis axis, int index, Rectangle r)
        {
            // Draws only when the flag is set.
            if (!Config2.FeatureFlags.atbg(8684))
                return;

            // When the plot area's yrd() is true, nothing is drawn.
            if (axis.GetChartArea().GetPlotArea().yrd())
                return;

            if (axis.CategoryType == Categories.AxisCategoryType.Series)
            {
                DrawTickLabels(xl, axis);
                return;
            }

            ChartArea cg = axis.GetChartArea();
            cg.GetPlotLayout();
            PointF[] r2 = ChartLayoutHelper.GetWallCorners(cg);
            ChartLayoutHelper.GetLabelAnchor(cg);
            double distance;
            // This is the distance from the start of the value axis to CrossAt, measured from
            // MaxValue when that axis is reversed. For example, min 0, max 10, CrossAt 4 and GetPlotWidth
            // 300 give pos 120.
            if (cg.GetPrimaryValueAxis().IsPlotOrderReversed)
                distance = cg.GetPrimaryValueAxis().MaxValue - cg.GetPrimaryValueAxis().CrossAt;
            else
                distance = cg.GetPrimaryValueAxis().CrossAt - cg.GetPrimaryValueAxis().MinValue;
            // The cast truncates toward zero, so 119.9 pixels becomes 119.
            int pos = (int)(distance / (cg.GetPrimaryValueAxis().MaxValue - cg.GetPrimaryValueAxis().MinValue) * cg.GetPlotLayout().GetPlotWidth());
            // The wall's left edge is drawn as a vertical line of plot height up from r2[0]. When
            // pos is positive, a second line is drawn at the point where the value axis crosses.
            LineHelper.DrawLine(xl, r2[0].X, r2[0].Y, r2[0].X, r2[0].Y - cg.GetPlotLayout().GetPlotHeight(), axis.GetAxisLine());
            if (pos > 0)
                LineHelper.DrawLine(xl, r2[0].X + pos, r2[0].Y, r2[0].X + pos, r2[0].Y - cg.GetPlotLayout().GetPlotHeight(), axis.GetAxisLine());

            // With NextTo, the label anchor moves to the crossing line. This changed r2[0].X is
            // also used for the series label position further down.
            if (axis.TickLabelPosition == TickLabelPosition.NextTo)
                r2[0].X += pos;

            float coordinate = 0;
            float width = axis.GetTickLabelStyle().GetOffsetPixels();
            TextAlignment align = TextAlignment.Right;
            // Labels are right-aligned in a box of width yns that ends width pixels left of the
            // anchor. For example, anchor X 100, yns 60 and width 5 give a left edge of 35.
            coordinate = r2[0].X - axis.yns - width;

            //tick labels in this value axis
            float unit = cg.GetPlotLayout().GetPlotHeight() / index;

            LabelStyle axisTickLabel = axis.GetTickLabelStyle();
            ArrayList categoryLabels = axis.GetChartArea().GetSeriesCollection().GetFirstGroup();

            //categories?
            bool category = false;

            // Linked text is used only when the style is LinkedSource and the first group holds at
            // least one label.
            if (axisTickLabel.LinkedSource && categoryLabels.Count > 0)
                category = true;

            // Label i is centred at (i + 0.5) bands from the bottom, or from the top when
            // reversed. For example, plot height 200 and index 4 give bands of 50, with centres at
            // 25, 75, 125 and 175.
            for (int i = 0; i < index; i++)
            {
                double unitposition = i * unit;
                unitposition += unit / 2;

                // Subtracting half of ynr centres a box of height ynr on the band's middle.
                float y;
                if (axis.IsPlotOrderReversed)
                    y = (float)(r2[0].Y - cg.GetPlotLayout().GetPlotHeight() + unitposition) - axis.ynr / 2;
                else
                    y = (float)(r2[0].Y - unitposition) - axis.ynr / 2;

                // Only every TickLabelSpacing-th band gets text, and only while ynv has an entry
                // for it. For example, spacing 2 labels bands 0, 2 and 4.
                if (axis.TickLabelPosition != TickLabelPosition.None && i % axis.TickLabelSpacing == 0 && i < axis.ynv.Count)
                {
                    string data = "";
                    Color c = axisTickLabel.FontColor;

                    // Without linked labels, the text and colour come from the ynv entry itself.
                    if (category == false)
                    {
                        data = FormatCategoryLabel(axis, axis.ynv[i]);
                        c = DataLabelLayout.GetColorForValue(axis.ynv[i], axisTickLabel.imethod_0(), c);
                    }
                    else
                    {
                        // With linked labels, the text and visibility of label i act as the format
                        // and flag for FormatValue. Beyond the list's end they become an empty
                        // string and false.
                        string s = "";
                        bool qItal = false;

                        s = (i < categoryLabels.Count) ? ((ChartLabel)categoryLabels[i]).Text() : "";
                        qItal = (i < categoryLabels.Count) ? ((ChartLabel)categoryLabels[i]).IsVisible() : false;

                        data = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[i], s, qItal);
                        c = DataLabelLayout.GetColorForValue(axis.ynv[i], s, c);
                    }
                    RectangleF labelRect = new RectangleF(coordinate, y, axis.yns, axis.ynr);
                    DrawRotatedText(xl, Rectangle.Round(labelRect), data, axisTickLabel.Rotation, axisTickLabel.Font, c, align, TextAlignment.Center);
                }
            }
            // Minor ticks are drawn once all the category labels are done, using the crossing
            // offset and the band count.
            DrawMinorTickMarks(xl, axis, pos, index);

            //series tick labels in this value axis

            ArrayList[] seriesInDataTable = cg.GetSeriesCollection().GetGroupLists();

            // Series labels need non-empty group lists, at least one category label and a label
            // position other than None. The first list must then hold at least one ChartLabel,
            // because data[0] is read without a check.
            if (seriesInDataTable != null && seriesInDataTable.Length > 0)
                if (categoryLabels.Count > 0 && axis.TickLabelPosition != TickLabelPosition.None)
                {
                    IList data = seriesInDataTable[(0)];
                    ChartLabel toi = (ChartLabel)data[(0)];
                    string format = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), toi.Tag(), toi.Text(), toi.IsVisible());
                    TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), format, 0, axisTickLabel.Font, new SizeF(r.Width, r.Height), TextAlignment.Center, TextAlignment.Center);

                    // The series labels start at the wall's bottom, or at its top when the plot
                    // order is reversed.
                    float vertical = 0F;
                    if (!axis.IsPlotOrderReversed)
                        vertical = r2[0].Y;
                    else
                        vertical = r2[0].Y - cg.GetPlotLayout().GetPlotHeight();

                    // Moves left by one offset width per group list plus one more, and by ynp. For
                    // example, anchor X 100, width 5, 3 lists and ynp 40 give 40.
                    coordinate = r2[0].X - width * (seriesInDataTable.Length + 1) - axis.ynp;

                    float x = r2[0].X;

                    // The band height unit is passed on, so series labels can follow the same band
                    // spacing as the category labels.
                    DrawSeriesLabels(xl, seriesInDataTable, true, axis, axisTickLabel, unit, r, width, x, coordinate, vertical);
                }
        }
    }
}
