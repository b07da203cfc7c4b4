/*
 * Computes pixel geometry for area-style series and draws it: flat 2D areas, stacked and
 * percent-stacked 2D areas, one 3D ribbon per series, and 3D stacked layers. Each internal entry
 * point first picks its axes. The 2D builders use the primary or secondary axes according to the
 * series' axis group, while the 3D routines always use the primary ones. When the category axis is
 * a time scale, the entry point hands off to a date-based twin that places categories by their
 * unit offset from the axis minimum instead of by index. Each routine turns data points into
 * PointF values, or into pairs of depth edge points for 3D, and passes them to a private drawing
 * routine. Label anchors are gathered as object[] entries, either into the returned ArrayList for
 * the 2D builders or into a list given to Charting.BarChartRenderer.DrawLabels2 for the 3D ones.
 * Error bars of the series being built get their pixel position through SetPosition while each
 * point is placed.
 */
namespace Charting12
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Declares no fields and only static members, so calls share nothing except the lists, series
    /// and render context passed into them.
    /// </summary>
    internal struct ChartSeriesRenderer
    {
        /// <summary>
        /// Builds and draws one plain area series on a category axis, and returns the label anchors
        /// that DrawAreaSeries appends. Each category position becomes one PointF. Its X comes from
        /// an even category step, and its Y moves away from origin by the value's share of the
        /// value range, up on a normal axis and down on a reversed one. A null point is remembered
        /// by index in nonePoints, and a point with imethod_0 true is pinned to origin. The method
        /// returns an empty list without drawing when seriesCount is below 2.
        /// </summary>
        internal static ArrayList BuildLineSeriesPoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, double actualAxisMinimum, int seriesCount)
        {
            // The returned list starts empty and is filled only by DrawAreaSeries, so every early
            // return hands back an empty list.
            ArrayList list = new ArrayList();
            // With fewer than two category positions no area polygon can be formed, so the method
            // returns before reading any axis.
            if (seriesCount < 2)
            {
                return list;
            }
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            // Only the Primary group uses the primary axes. Every other group value takes the
            // secondary category and value axes.
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
            }
            // A time-scale category axis places points by date offset rather than by index, so the
            // date twin takes over. actualAxisMinimum is narrowed to float for it, and the log
            // handling below is never applied on that path.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                return BuildDateLineSeriesPoints(context, chartLayout, series, rectangle, origin, (float)actualAxisMinimum);
            }
            // On a logarithmic value axis, the range ends and actualAxisMinimum go through
            // ChartMath.ToLogValue before the ratios below.
            double num2 = axis2.IsLogarithmic ? ato.ChartMath.ToLogValue(axis2.MaxValue) : axis2.MaxValue;
            double num3 = axis2.IsLogarithmic ? ato.ChartMath.ToLogValue(axis2.MinValue) : axis2.MinValue;
            actualAxisMinimum = axis2.IsLogarithmic ? ato.ChartMath.ToLogValue(actualAxisMinimum) : actualAxisMinimum;
            // Drop-line settings are read once here and passed on unchanged to DrawAreaSeries.
            bool hasDropLines = series.HasDropLines;
            cma.LineStyle legendItemMarker = series.GetDropLineStyle();
            // num4 becomes the number of equal steps across the rectangle's width, and num5 the
            // number of category positions walked.
            int num4 = 0;
            int num5 = seriesCount;
            // When categoryAxis.yob is set, the position count comes from the category axis
            // maximum, truncated to int, instead of from seriesCount.
            if (categoryAxis.yob)
            {
                num5 = (int)categoryAxis.MaxValue;
            }
            // The between-categories layout, or a shown data table, centres each point in one of
            // num5 equal slots. The edge layout instead puts the first and last points on the
            // rectangle's edges, giving num5 - 1 gaps. Example: Width 600 with 5 positions gives a
            // step of 120 in the between layout and 150 in the edge layout.
            if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
            {
                num4 = num5;
            }
            else
            {
                num4 = num5 - 1;
                // A single position would give zero gaps and a division by zero in the step below,
                // so the gap count is clamped to 1.
                if (num4 == 0)
                {
                    num4 = 1;
                }
            }
            double num8 = ((double)rectangle.Width) / ((double)num4);
            series.GetIndex();
            // list2 receives the placed points in ascending X through InsertSorted. nonePoints
            // receives the category indexes whose point is null.
            ArrayList list2 = new ArrayList();
            ArrayList nonePoints = new ArrayList();
            buw.PointCollection pointsDrawed = series.GetPoints();
            // positivePoint moves from -1 to 1 at the first positive value, and num11 moves from 1
            // to -1 at the first negative value. Together they record which signs occur among the
            // values drawn.
            int positivePoint = -1;
            int num11 = 1;
            for (int num6 = 0; num6 < num5; num6++)
            {
                acj.DataPoint chartPoint = pointsDrawed.GetPoint(num6);
                // X offset of this position from the rectangle's left edge. Example with a step of
                // 120 in the between layout: position 2 gives 240, and adding half a step for the
                // slot centre gives 300.
                double x = ((float)num8) * num6;
                if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                {
                    x += (float)(num8 / 2.0);
                }
                // A reversed category axis mirrors the offset from the right edge. Example:
                // rectangle X 100, Width 600 and offset 300 give 400 either way, while offset 60
                // gives 160 normally and 640 reversed.
                x = !categoryAxis.IsPlotOrderReversed ? (rectangle.X + x) : ((rectangle.X + rectangle.Width) - x);
                if ((chartPoint == null) || chartPoint.imethod_0())
                {
                    // A null point leaves a gap: no PointF is added, and its index is kept so
                    // DrawAreaSeries can end a run there.
                    if (chartPoint == null)
                    {
                        nonePoints.Add(num6);
                    }
                    else
                    {
                        // A point with imethod_0 true stays in the outline but sits on origin, so
                        // the area dips to the baseline instead of breaking.
                        PointF tf2 = new PointF((float)x, origin);
                        InsertSorted(tf2, list2);
                    }
                    continue;
                }
                // Because of the else-if, a positive value never touches num11 and a negative
                // value never touches positivePoint. A zero value changes neither flag.
                if ((chartPoint.YValue > 0.0) && (positivePoint != 1))
                {
                    positivePoint = 1;
                }
                else if ((chartPoint.YValue < 0.0) && (num11 != -1))
                {
                    num11 = -1;
                }
                // num9 starts at origin and moves num7 pixels. Example: value range 0 to 100,
                // actualAxisMinimum 0, Height 200 and YValue 25 give num7 = 50. num9 is then
                // origin - 50 on a normal axis and origin + 50 on a reversed one.
                double num9 = origin;
                double yValue = chartPoint.YValue;
                // The value is measured from actualAxisMinimum but divided by the full axis range
                // num2 - num3. On a logarithmic axis all three are already in ToLogValue form, so
                // the ratio is taken in that space.
                double num7 = (((axis2.IsLogarithmic ? ato.ChartMath.ToLogValue(yValue) : yValue) - actualAxisMinimum) / (num2 - num3)) * rectangle.Height;
                if (!axis2.IsPlotOrderReversed)
                {
                    num9 -= num7;
                }
                else
                {
                    num9 += num7;
                }
                PointF value = new PointF((float)x, (float)num9);
                // When series.method_6().IsVisible() is false, a last point within 1 px of the right
                // edge is moved 1 px right.
                if (!series.GetLineFormat().IsVisible() && (num6 == (num5 - 1)) && ((rectangle.Right - value.X) <= 1f))
                {
                    value.X += 1f;
                }
                // InsertSorted keeps list2 ordered by X even when a reversed category axis makes X
                // fall as the index rises. In that case each new point is inserted at the front.
                InsertSorted(value, list2);
                // The error bar object is fetched again for each valid point. Its Type decides how
                // the minus and plus amounts are found.
                bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                double num10 = 0.0;
                double num12 = 0.0;
                float num13 = 0f;
                float num14 = 0f;
                // Without an error bar, the four amounts stay zero and SetPosition is not called.
                if (seriesErrorBars != null)
                {
                    switch (seriesErrorBars.Type)
                    {
                        case ErrorKinds.ErrorBarType.Custom:
                            {
                                // Custom amounts are taken per category index from MinusValue and
                                // PlusValue through GetNumericValue. An index past the end of
                                // either list gives 0 for that side.
                                double num15 = (seriesErrorBars.MinusValue.Count <= num6) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[num6]);
                                num10 = num15;
                                num15 = (seriesErrorBars.PlusValue.Count <= num6) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[num6]);
                                num12 = num15;
                                break;
                            }
                        case ErrorKinds.ErrorBarType.Fixed:
                            {
                                // A Fixed bar uses the same Amount below and above every point.
                                num10 = seriesErrorBars.Amount;
                                num12 = num10;
                                break;
                            }
                        case ErrorKinds.ErrorBarType.Percentage:
                            {
                                // A Percentage bar takes Amount percent of the value's magnitude
                                // on both sides. Example: Amount 10 and YValue -40 give 4 below
                                // and 4 above.
                                num10 = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                num12 = num10;
                                break;
                            }
                    }
                    // Amounts are scaled to pixels by the same range that places the point.
                    // Example: an amount of 5 with range 100 and Height 200 gives 10 px. On a
                    // logarithmic axis the divisor is the ToLogValue range, while the amount
                    // itself stays in data units.
                    num13 = (((float)num10) / ((float)(num2 - num3))) * rectangle.Height;
                    num14 = (((float)num12) / ((float)(num2 - num3))) * rectangle.Height;
                    // The error bar receives the placed point as its anchor, followed by the minus
                    // and plus heights in pixels.
                    seriesErrorBars.SetPosition(value, num13, num14);
                }
            }
            // positiveLine sums up the signs seen. It is 1 when only positive values occurred, 2
            // when only negative ones did, 3 when both did, and stays 0 when no value was
            // non-zero.
            int positiveLine = 0;
            if ((positivePoint > 0) && (num11 > 0))
            {
                positiveLine = 1;
            }
            else if ((positivePoint < 0) && (num11 < 0))
            {
                positiveLine = 2;
            }
            else if ((positivePoint > 0) && (num11 < 0))
            {
                positiveLine = 3;
            }
            // DrawAreaSeries receives the X-ordered points, the null indexes and the drop-line
            // settings, and appends label anchors to list.
            DrawAreaSeries(context, series, list2, nonePoints, origin, hasDropLines, legendItemMarker, list, categoryAxis, rectangle, positiveLine);
            return list;
        }

        /// <summary>
        /// Time-scale twin of BuildLineSeriesPoints. Categories come from CollectCategoryIndices
        /// over the first or the second series group. Each entry's text is parsed as an integer,
        /// snapped to the start of its base-unit period, and placed by its unit distance from the
        /// category axis minimum. The value axis is used linearly in float arithmetic, and
        /// DrawAreaSeries always receives 1 as the sign summary.
        /// </summary>
        private static ArrayList BuildDateLineSeriesPoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, float actualAxisMinimum)
        {
            ArrayList list = new ArrayList();
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            ArrayList categories;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
                // The primary axes pair with the collection's first group and the secondary axes
                // with its second group, so category values come only from series in the matching
                // group.
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetFirstGroup(), chartLayout.vmethod_0());
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetSecondGroup(), chartLayout.vmethod_0());
            }
            // num and num2 are the raw value axis ends. Unlike the category path, no logarithmic
            // conversion is applied here.
            double num = axis2.MinValue;
            double num2 = axis2.MaxValue;
            bool hasDropLines = series.HasDropLines;
            cma.LineStyle markerStyle = series.GetDropLineStyle();
            // The loop walks every collected category value, not a seriesCount of positions. Point
            // i of the series is therefore matched with the i-th collected category.
            int count = categories.Count;
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minimum = (int)categoryAxis.MinValue;
            int maximum = (int)categoryAxis.MaxValue;
            int num5 = 0;
            // The edge layout needs as many steps as base units between the axis ends, and the
            // between layout needs one more slot. Example: if GetUnitDifference returns 5 for the
            // axis span, the edge layout has 5 gaps and the between layout has 6 slots. A span of
            // 0 units is clamped to 1 to keep the step finite.
            if (!categoryAxis.AxisBetweenCategories && !chartLayout.IsDataTableShown)
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0());
                if (num5 == 0)
                {
                    num5 = 1;
                }
            }
            else
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0()) + 1;
            }
            // num8 is the width of one base unit in pixels. A category's X is its unit offset
            // times this value.
            double num8 = ((double)rectangle.Width) / ((double)num5);
            series.GetIndex();
            ArrayList points = new ArrayList();
            ArrayList nonePoints = new ArrayList();
            for (int i = 0; i < count; i++)
            {
                acj.DataPoint chartPoint = series.GetPoints().GetPoint(i);
                // int.Parse reads the category entry's text and throws a FormatException when that
                // text is not an integer.
                int date = int.Parse(categories[i].ToString());
                // Snapping to the period start makes every value within one base unit share a
                // slot. Example: with a step of 100 and an offset of 3 units, X is 300, or 350 in
                // the between layout.
                date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, minimum, chartLayout.vmethod_0());
                float x = (float)(num8 * offset);
                if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                {
                    x += (float)(num8 / 2.0);
                }
                float num11 = 0f;
                if (categoryAxis.IsPlotOrderReversed)
                {
                    num11 = (rectangle.X + rectangle.Width) - x;
                }
                else
                {
                    num11 = rectangle.X + x;
                }
                if ((chartPoint != null) && !chartPoint.imethod_0())
                {
                    float num12 = origin;
                    float yValue = (float)chartPoint.YValue;
                    // Float form of the category path's height formula, measured from
                    // actualAxisMinimum over the raw value range. Example: range 0 to 50, YValue
                    // 20, actualAxisMinimum 0 and Height 100 give 40 px.
                    float num13 = ((yValue - actualAxisMinimum) / ((float)(num2 - num))) * rectangle.Height;
                    if (!axis2.IsPlotOrderReversed)
                    {
                        num12 -= num13;
                    }
                    else
                    {
                        num12 += num13;
                    }
                    PointF value = new PointF(num11, num12);
                    InsertSorted(value, points);
                    bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                    double minus = 0.0;
                    double plus = 0.0;
                    float minusHeight = 0f;
                    float plusHeight = 0f;
                    // Error bars follow the same three kinds as on the category path. The pixel
                    // heights here divide by the raw value axis range taken directly from axis2.
                    if (seriesErrorBars != null)
                    {
                        switch (seriesErrorBars.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                {
                                    double amount = (seriesErrorBars.MinusValue.Count <= i) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[i]);
                                    minus = amount;
                                    amount = (seriesErrorBars.PlusValue.Count <= i) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[i]);
                                    plus = amount;
                                    break;
                                }
                            case ErrorKinds.ErrorBarType.Fixed:
                                {
                                    minus = seriesErrorBars.Amount;
                                    plus = minus;
                                    break;
                                }
                            case ErrorKinds.ErrorBarType.Percentage:
                                {
                                    minus = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                    plus = minus;
                                    break;
                                }
                        }
                        minusHeight = (((float)minus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                        plusHeight = (((float)plus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                        seriesErrorBars.SetPosition(value, minusHeight, plusHeight);
                    }
                }
                else if (chartPoint == null)
                {
                    // A null point is recorded by its category index i and adds no PointF, which
                    // breaks the area at that date.
                    nonePoints.Add(i);
                }
                else
                {
                    // A point with imethod_0 true is pinned to origin, so the outline drops to the
                    // baseline at that date.
                    PointF tf2 = new PointF(num11, origin);
                    InsertSorted(tf2, points);
                }
            }
            // The constant 1 stands in for the sign summary; no sign tracking is done on this
            // path.
            DrawAreaSeries(context, series, points, nonePoints, origin, hasDropLines, markerStyle, list, categoryAxis, rectangle, 1);
            return list;
        }

        /// <summary>
        /// Builds one band of a stacked area on a category axis. Only the given series and the one
        /// stacked directly beneath it become point lists, where "beneath" means the previous entry
        /// in the Stacked-type filtered list for this axis group. Each point's Y is the running
        /// total of this series and every earlier filtered series, measured from the pixel row of
        /// value zero. DrawStackedAreaSeries then fills the band between those two lists. Returns
        /// the collected label anchors, or an empty list when seriesCount is below 2.
        /// </summary>
        internal static ArrayList BuildStackedLinePoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, int seriesCount)
        {
            ArrayList list = new ArrayList();
            if (seriesCount < 2)
            {
                return list;
            }
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            // The Stacked kind is used for every filter query below, so only Stacked series on
            // this axis group take part in the running totals.
            Stacking.ChartType chartType = Stacking.ChartType.Stacked;
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
            }
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                return BuildDateStackedLinePoints(context, chartLayout, series, rectangle, origin, axisGroup);
            }
            float baseLine = 0f;
            // baseLine is the pixel row of value zero in the rectangle. Example: rectangle Y 50,
            // Height 200 and axis -50 to 150 give 50 + 150 / 200 * 200 = 200. A reversed axis
            // measures from Bottom instead: 250 - 150 = 100.
            if (!axis2.IsPlotOrderReversed)
            {
                baseLine = rectangle.Y + (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            else
            {
                baseLine = rectangle.Bottom - (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bool hasDropLines = series.HasDropLines;
            cma.LineStyle markerStyle = series.GetDropLineStyle();
            int num4 = 0;
            int num5 = seriesCount;
            if (categoryAxis.yob)
            {
                num5 = (int)categoryAxis.MaxValue;
            }
            // Same gap rule as the plain area: num5 - 1 gaps with a minimum of 1 in the edge
            // layout, or num5 slots in the between layout.
            if (!categoryAxis.AxisBetweenCategories && !chartLayout.IsDataTableShown)
            {
                num4 = num5 - 1;
                if (num4 == 0)
                {
                    num4 = 1;
                }
            }
            else
            {
                num4 = num5;
            }
            double num8 = ((double)rectangle.Width) / ((double)num4);
            ArrayList stackedPoints = new ArrayList();
            // The order of filteredSeries is the stacking order. Series earlier in this list lie
            // beneath later ones.
            IList filteredSeries = seriesCollection.GetFilteredSeries(axisGroup, new Stacking.ChartType[] { chartType });
            ArrayList drawnSeries = new ArrayList();
            // seriesIndex is the series' position among the filtered Stacked series. When it is 0,
            // no series lies beneath and the band closes down to origin.
            int seriesIndex = seriesCollection.IndexOfFilteredSeries(series, axisGroup, new Stacking.ChartType[] { chartType });
            age.ChartSeries previousSeries = null;
            if (seriesIndex > 0)
            {
                previousSeries = seriesCollection.GetFilteredSeriesAt(seriesIndex - 1, axisGroup, new Stacking.ChartType[] { chartType });
            }
            if (previousSeries != null)
            {
                drawnSeries.Add(previousSeries);
            }
            drawnSeries.Add(series);
            // stackedPoints[i] ends up holding the points of drawnSeries[i], so list 0 is the
            // lower boundary whenever two series are drawn.
            for (int i = 0; i < drawnSeries.Count; i++)
            {
                age.ChartSeries current = (age.ChartSeries)drawnSeries[i];
                // currentIndex also equals the number of filtered series stacked beneath current.
                // That many earlier series are summed into each of its totals.
                int currentIndex = seriesCollection.IndexOfFilteredSeries(current, axisGroup, new Stacking.ChartType[] { chartType });
                int seriesNumber = current.GetIndex();
                ArrayList currentPoints = new ArrayList();
                // Points are read through SeriesAt with the series' own index rather than from
                // current directly.
                buw.PointCollection pointCollection = seriesCollection.SeriesAt(seriesNumber).GetPoints();
                // The loop runs seriesCount positions even when categoryAxis.yob replaced num5
                // with the axis maximum. num5 only sets the step width.
                for (int j = 0; j < seriesCount; j++)
                {
                    acj.DataPoint chartPoint = pointCollection.GetPoint(j);
                    // Adding 1f places every stacked point one pixel right of the plain step
                    // position before the slot-centre and reversal adjustments.
                    double x = ((float)num8) * j + 1f;
                    if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                    {
                        x += (float)(num8 / 2.0);
                    }
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        x = (rectangle.X + rectangle.Width) - x;
                    }
                    else
                    {
                        x = rectangle.X + x;
                    }
                    if ((chartPoint != null) && !chartPoint.imethod_0())
                    {
                        double yValue = chartPoint.YValue;
                        // The running total starts with this value and adds each earlier filtered
                        // series' value at the same index. Example: values 30 and 10 beneath and
                        // 20 here give a total of 60. A point beneath counts whenever it is
                        // non-null, whatever its imethod_0 result.
                        double total = yValue;
                        for (int k = 0; k < currentIndex; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (below != null)
                            {
                                total += below.YValue;
                            }
                        }
                        // The pixel distance uses the total's magnitude, and its sign decides the
                        // direction. Example: range 200, Height 400 and total -30 give 60 px,
                        // placed below baseLine on a normal axis.
                        float y = ((float)Math.Abs(total) / (float)(axis2.MaxValue - axis2.MinValue)) * rectangle.Height;
                        if (!axis2.IsPlotOrderReversed)
                        {
                            // A total of zero or less goes toward larger Y on a normal axis, and
                            // the reversed branch mirrors this. A total of exactly zero gives a
                            // distance of 0 and sits on baseLine.
                            y = (total <= 0.0) ? (baseLine + y) : (baseLine - y);
                        }
                        else
                        {
                            y = (total <= 0.0) ? (baseLine - y) : (baseLine + y);
                        }
                        PointF value = new PointF((float)x, y);
                        InsertSorted(value, currentPoints);
                        // Only the requested series positions error bars. The series beneath only
                        // supplies the lower boundary.
                        if (current.Equals(series))
                        {
                            bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                            double minus = 0.0;
                            double plus = 0.0;
                            float minusHeight = 0f;
                            float plusHeight = 0f;
                            if (seriesErrorBars != null)
                            {
                                switch (seriesErrorBars.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        {
                                            double amount = (seriesErrorBars.MinusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[j]);
                                            minus = amount;
                                            amount = (seriesErrorBars.PlusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[j]);
                                            plus = amount;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Fixed:
                                        {
                                            minus = seriesErrorBars.Amount;
                                            plus = minus;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Percentage:
                                        {
                                            // The Percentage amount is based on this series' own
                                            // value, not on the stacked total, while the bar is
                                            // anchored at the stacked point.
                                            minus = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                            plus = minus;
                                            break;
                                        }
                                }
                                minusHeight = (((float)minus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                plusHeight = (((float)plus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                seriesErrorBars.SetPosition(value, minusHeight, plusHeight);
                            }
                        }
                    }
                    else
                    {
                        // A null point, or one with imethod_0 true, reuses the same index from an
                        // earlier list in stackedPoints, searching from list i - 1 downward, so
                        // the band has zero thickness there. In the first list it falls back to
                        // origin.
                        PointF fallback = new PointF((float)x, origin);
                        for (int k = i; k > 0; k--)
                        {
                            if (((ArrayList)stackedPoints[k - 1])[j] != null)
                            {
                                fallback = (PointF)((ArrayList)stackedPoints[k - 1])[j];
                                break;
                            }
                        }
                        if (i == 0)
                        {
                            fallback = new PointF((float)x, origin);
                        }
                        InsertSorted(fallback, currentPoints);
                    }
                }
                // The list is stored even when every point used a fallback, so the index pairing
                // with drawnSeries holds.
                stackedPoints.Add(currentPoints);
            }
            // DrawStackedAreaSeries fills only the band of the last list, bounded below by the
            // list before it, and appends its label anchors to list.
            DrawStackedAreaSeries(context, drawnSeries, stackedPoints, origin, hasDropLines, markerStyle, list, categoryAxis, rectangle);
            return list;
        }

        /// <summary>
        /// Time-scale twin of BuildStackedLinePoints. Categories come from the matching series
        /// group and are placed by unit offset from the category axis minimum. Returns an empty
        /// list when no Stacked series exists on the axis group. Drop-line settings come from the
        /// first Stacked series found, not from the series being drawn.
        /// </summary>
        private static ArrayList BuildDateStackedLinePoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, AxisRoles.AxisGroup axisGroup)
        {
            ArrayList list = new ArrayList();
            Stacking.ChartType chartType = Stacking.ChartType.Stacked;
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            // firstSeries serves as the existence check and as the source of drop-line settings.
            // The band itself is built for series.
            age.ChartSeries firstSeries = chartLayout.GetSeriesCollection().FindSeriesByAxisAndKind(axisGroup, Stacking.ChartType.Stacked);
            if (firstSeries == null)
            {
                return list;
            }
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            ArrayList categories;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetFirstGroup(), chartLayout.vmethod_0());
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetSecondGroup(), chartLayout.vmethod_0());
            }
            float baseLine = 0f;
            if (!axis2.IsPlotOrderReversed)
            {
                // Same zero row as the category path: rectangle Y plus the axis maximum's share of
                // Height on a normal axis, or Bottom minus that share on a reversed one.
                baseLine = rectangle.Y + (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            else
            {
                baseLine = rectangle.Bottom - (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            bool hasDropLines = firstSeries.HasDropLines;
            cma.LineStyle markerStyle = firstSeries.GetDropLineStyle();
            int count = categories.Count;
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minimum = (int)categoryAxis.MinValue;
            int maximum = (int)categoryAxis.MaxValue;
            int num5 = 0;
            // The date gap rule: the unit span for the edge layout, clamped from 0 to 1, or the
            // span plus one for the between layout.
            if (!categoryAxis.AxisBetweenCategories && !chartLayout.IsDataTableShown)
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0());
                if (num5 == 0)
                {
                    num5 = 1;
                }
            }
            else
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0()) + 1;
            }
            double num8 = ((double)rectangle.Width) / ((double)num5);
            ArrayList stackedPoints = new ArrayList();
            IList filteredSeries = seriesCollection.GetFilteredSeries(axisGroup, new Stacking.ChartType[] { chartType });
            ArrayList drawnSeries = new ArrayList();
            int seriesIndex = seriesCollection.IndexOfFilteredSeries(series, axisGroup, new Stacking.ChartType[] { chartType });
            age.ChartSeries previousSeries = null;
            if (seriesIndex > 0)
            {
                previousSeries = seriesCollection.GetFilteredSeriesAt(seriesIndex - 1, axisGroup, new Stacking.ChartType[] { chartType });
            }
            if (previousSeries != null)
            {
                drawnSeries.Add(previousSeries);
            }
            drawnSeries.Add(series);
            for (int i = 0; i < drawnSeries.Count; i++)
            {
                age.ChartSeries current = (age.ChartSeries)drawnSeries[i];
                int currentIndex = seriesCollection.IndexOfFilteredSeries(current, axisGroup, new Stacking.ChartType[] { chartType });
                int seriesNumber = current.GetIndex();
                ArrayList currentPoints = new ArrayList();
                // Both series in drawnSeries walk the full list of collected categories, so their
                // lists are as long as categories and the band pairs entries by index.
                for (int j = 0; j < count; j++)
                {
                    acj.DataPoint chartPoint = seriesCollection.SeriesAt(seriesNumber).GetPoints().GetPoint(j);
                    // Each category text is parsed as an integer (int.Parse throws if it is not
                    // one), snapped to its base-unit period start, and turned into a unit offset
                    // that scales the step.
                    int date = int.Parse(categories[j].ToString());
                    date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                    int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, minimum, chartLayout.vmethod_0());
                    float x = (float)(num8 * offset);
                    if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                    {
                        x += (float)(num8 / 2.0);
                    }
                    float num11 = 0f;
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        num11 = (rectangle.X + rectangle.Width) - x;
                    }
                    else
                    {
                        num11 = rectangle.X + x;
                    }
                    if ((chartPoint != null) && !chartPoint.imethod_0())
                    {
                        double yValue = chartPoint.YValue;
                        // Running total over this series and every earlier Stacked series at index
                        // j, skipping null points beneath. Example: 15 beneath and 5 here give 20.
                        double total = yValue;
                        for (int k = 0; k < currentIndex; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (below != null)
                            {
                                total += below.YValue;
                            }
                        }
                        // The magnitude of the total sets the distance and its sign the direction
                        // from baseLine. Example: range 100, Height 300 and total 20 give 60 px
                        // above baseLine on a normal axis.
                        float y = ((float)Math.Abs(total) / (float)(axis2.MaxValue - axis2.MinValue)) * rectangle.Height;
                        if (!axis2.IsPlotOrderReversed)
                        {
                            y = (total <= 0.0) ? (baseLine + y) : (baseLine - y);
                        }
                        else
                        {
                            y = (total <= 0.0) ? (baseLine - y) : (baseLine + y);
                        }
                        PointF value = new PointF(num11, y);
                        InsertSorted(value, currentPoints);
                        // Error bars are positioned only while building the requested series, at
                        // its stacked point.
                        if (current.Equals(series))
                        {
                            bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                            double minus = 0.0;
                            double plus = 0.0;
                            float minusHeight = 0f;
                            float plusHeight = 0f;
                            if (seriesErrorBars != null)
                            {
                                switch (seriesErrorBars.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        {
                                            double amount = (seriesErrorBars.MinusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[j]);
                                            minus = amount;
                                            amount = (seriesErrorBars.PlusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[j]);
                                            plus = amount;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Fixed:
                                        {
                                            minus = seriesErrorBars.Amount;
                                            plus = minus;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Percentage:
                                        {
                                            minus = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                            plus = minus;
                                            break;
                                        }
                                }
                                minusHeight = (((float)minus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                plusHeight = (((float)plus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                seriesErrorBars.SetPosition(value, minusHeight, plusHeight);
                            }
                        }
                    }
                    else
                    {
                        // A missing or imethod_0 point copies the same index from the earlier
                        // list, or sits on origin in the first list, so the band collapses there.
                        PointF fallback = new PointF(num11, origin);
                        for (int k = i; k > 0; k--)
                        {
                            if (((ArrayList)stackedPoints[k - 1])[j] != null)
                            {
                                fallback = (PointF)((ArrayList)stackedPoints[k - 1])[j];
                                break;
                            }
                        }
                        if (i == 0)
                        {
                            fallback = new PointF(num11, origin);
                        }
                        InsertSorted(fallback, currentPoints);
                    }
                }
                stackedPoints.Add(currentPoints);
            }
            // Drawing and label collection follow the category path; only the last list is filled.
            DrawStackedAreaSeries(context, drawnSeries, stackedPoints, origin, hasDropLines, markerStyle, list, categoryAxis, rectangle);
            return list;
        }

        /// <summary>
        /// Percent-stacked form of BuildStackedLinePoints. Each running total becomes a percentage
        /// of the category's absolute sum across every PercentStacked series on the axis group, and
        /// that percentage is then scaled by the value axis range into pixels. Only the given
        /// series and the one beneath it become point lists. Returns the label anchors, or an empty
        /// list when seriesCount is below 2.
        /// </summary>
        internal static ArrayList BuildPercentStackedLinePoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, int seriesCount)
        {
            ArrayList list = new ArrayList();
            if (seriesCount < 2)
            {
                return list;
            }
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            // The PercentStacked kind drives every filter below, so both the totals and the
            // per-category sums cover only PercentStacked series on this axis group.
            Stacking.ChartType chartType = Stacking.ChartType.PercentStacked;
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
            }
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                return BuildDatePercentStackedLinePoints(context, chartLayout, series, rectangle, origin, axisGroup);
            }
            float baseLine = 0f;
            if (!axis2.IsPlotOrderReversed)
            {
                baseLine = rectangle.Y + (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            else
            {
                baseLine = rectangle.Bottom - (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bool hasDropLines = series.HasDropLines;
            cma.LineStyle markerStyle = series.GetDropLineStyle();
            int num4 = 0;
            int num5 = seriesCount;
            if (categoryAxis.yob)
            {
                num5 = (int)categoryAxis.MaxValue;
            }
            if (!categoryAxis.AxisBetweenCategories && !chartLayout.IsDataTableShown)
            {
                num4 = num5 - 1;
                if (num4 == 0)
                {
                    num4 = 1;
                }
            }
            else
            {
                num4 = num5;
            }
            double num7 = ((double)rectangle.Width) / ((double)num4);
            ArrayList stackedPoints = new ArrayList();
            IList filteredSeries = seriesCollection.GetFilteredSeries(axisGroup, new Stacking.ChartType[] { chartType });
            ArrayList drawnSeries = new ArrayList();
            int seriesIndex = seriesCollection.IndexOfFilteredSeries(series, axisGroup, new Stacking.ChartType[] { chartType });
            age.ChartSeries previousSeries = null;
            if (seriesIndex > 0)
            {
                previousSeries = seriesCollection.GetFilteredSeriesAt(seriesIndex - 1, axisGroup, new Stacking.ChartType[] { chartType });
            }
            if (previousSeries != null)
            {
                drawnSeries.Add(previousSeries);
            }
            drawnSeries.Add(series);
            for (int i = 0; i < drawnSeries.Count; i++)
            {
                age.ChartSeries current = (age.ChartSeries)drawnSeries[i];
                int currentIndex = seriesCollection.IndexOfFilteredSeries(current, axisGroup, new Stacking.ChartType[] { chartType });
                int seriesNumber = current.GetIndex();
                ArrayList currentPoints = new ArrayList();
                buw.PointCollection pointCollection = seriesCollection.SeriesAt(seriesNumber).GetPoints();
                for (int j = 0; j < seriesCount; j++)
                {
                    acj.DataPoint chartPoint = pointCollection.GetPoint(j);
                    double x = ((float)num7) * j + 1f;
                    if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                    {
                        x += (float)(num7 / 2.0);
                    }
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        x = (rectangle.X + rectangle.Width) - x;
                    }
                    else
                    {
                        x = rectangle.X + x;
                    }
                    if ((chartPoint != null) && !chartPoint.imethod_0())
                    {
                        double yValue = chartPoint.YValue;
                        double total = yValue;
                        // total accumulates signed values of this series and the ones beneath it.
                        // sum adds the absolute values of all filtered series at the same index,
                        // whether they lie above or below.
                        double sum = 0.0;
                        for (int k = 0; k < currentIndex; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (below != null)
                            {
                                total += below.YValue;
                            }
                        }
                        // Example: values 20, -30 and 50 give sum 100. For the second series,
                        // total is 20 + -30 = -10, which is 10 percent.
                        for (int k = 0; k < filteredSeries.Count; k++)
                        {
                            acj.DataPoint point = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (point != null)
                            {
                                sum += Math.Abs(point.YValue);
                            }
                        }
                        float y = 0f;
                        // When every value at this index is zero or missing, sum stays 0 and the
                        // distance stays 0, so the point sits on baseLine instead of dividing by
                        // zero.
                        if (sum != 0.0)
                        {
                            // The percentage is divided by the axis range. Example: 10 percent
                            // with axis 0 to 100 and Height 200 gives 20 px, placed below baseLine
                            // on a normal axis because total is negative.
                            y = ((float)Math.Abs(total) * 100f / (float)sum / (float)(axis2.MaxValue - axis2.MinValue)) * rectangle.Height;
                        }
                        if (!axis2.IsPlotOrderReversed)
                        {
                            y = (total <= 0.0) ? (baseLine + y) : (baseLine - y);
                        }
                        else
                        {
                            y = (total <= 0.0) ? (baseLine - y) : (baseLine + y);
                        }
                        PointF value = new PointF((float)x, y);
                        InsertSorted(value, currentPoints);
                        if (current.Equals(series))
                        {
                            bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                            double minus = 0.0;
                            double plus = 0.0;
                            float minusHeight = 0f;
                            float plusHeight = 0f;
                            if (seriesErrorBars != null)
                            {
                                switch (seriesErrorBars.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        {
                                            double amount = (seriesErrorBars.MinusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[j]);
                                            minus = amount;
                                            amount = (seriesErrorBars.PlusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[j]);
                                            plus = amount;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Fixed:
                                        {
                                            minus = seriesErrorBars.Amount;
                                            plus = minus;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Percentage:
                                        {
                                            minus = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                            plus = minus;
                                            break;
                                        }
                                }
                                // Error amounts are converted to percent of the same category sum
                                // before the pixel scaling, matching the units of the point.
                                // Example: amount 5 with sum 200 gives 2.5.
                                plus = (plus * 100.0) / sum;
                                minus = (minus * 100.0) / sum;
                                minusHeight = (((float)minus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                plusHeight = (((float)plus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                seriesErrorBars.SetPosition(value, minusHeight, plusHeight);
                            }
                        }
                    }
                    else
                    {
                        // Missing or imethod_0 points reuse the earlier list's point at the same
                        // index, or origin for the first list.
                        PointF fallback = new PointF((float)x, origin);
                        for (int k = i; k > 0; k--)
                        {
                            if (((ArrayList)stackedPoints[k - 1])[j] != null)
                            {
                                fallback = (PointF)((ArrayList)stackedPoints[k - 1])[j];
                                break;
                            }
                        }
                        if (i == 0)
                        {
                            fallback = new PointF((float)x, origin);
                        }
                        InsertSorted(fallback, currentPoints);
                    }
                }
                stackedPoints.Add(currentPoints);
            }
            DrawStackedAreaSeries(context, drawnSeries, stackedPoints, origin, hasDropLines, markerStyle, list, categoryAxis, rectangle);
            return list;
        }

        /// <summary>
        /// Time-scale twin of BuildPercentStackedLinePoints. Categories are placed by unit offset,
        /// heights are percentages of each category's absolute sum, and drop-line settings come
        /// from the first PercentStacked series found. Returns an empty list when the axis group
        /// has no PercentStacked series.
        /// </summary>
        private static ArrayList BuildDatePercentStackedLinePoints(Graphics2.RenderContext context, l.ChartArea chartLayout, age.ChartSeries series, Rectangle rectangle, float origin, AxisRoles.AxisGroup axisGroup)
        {
            ArrayList list = new ArrayList();
            Stacking.ChartType chartType = Stacking.ChartType.PercentStacked;
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            // Without any PercentStacked series on this axis group nothing is built or drawn.
            age.ChartSeries firstSeries = chartLayout.GetSeriesCollection().FindSeriesByAxisAndKind(axisGroup, Stacking.ChartType.PercentStacked);
            if (firstSeries == null)
            {
                return list;
            }
            bgq.Axis categoryAxis;
            bgq.Axis axis2;
            ArrayList categories;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartLayout.GetPrimaryCategoryAxis();
                axis2 = chartLayout.GetPrimaryValueAxis();
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetFirstGroup(), chartLayout.vmethod_0());
            }
            else
            {
                categoryAxis = chartLayout.GetSecondaryCategoryAxis();
                axis2 = chartLayout.GetSecondaryValueAxis();
                categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetSecondGroup(), chartLayout.vmethod_0());
            }
            float baseLine = 0f;
            if (!axis2.IsPlotOrderReversed)
            {
                baseLine = rectangle.Y + (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            else
            {
                baseLine = rectangle.Bottom - (((float)axis2.MaxValue) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
            }
            bool hasDropLines = firstSeries.HasDropLines;
            cma.LineStyle markerStyle = firstSeries.GetDropLineStyle();
            int count = categories.Count;
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minimum = (int)categoryAxis.MinValue;
            int maximum = (int)categoryAxis.MaxValue;
            int num5 = 0;
            // The date gap rule: the unit span for the edge layout, clamped from 0 to 1, or the
            // span plus one for the between layout.
            if (!categoryAxis.AxisBetweenCategories && !chartLayout.IsDataTableShown)
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0());
                if (num5 == 0)
                {
                    num5 = 1;
                }
            }
            else
            {
                num5 = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0()) + 1;
            }
            double num9 = ((double)rectangle.Width) / ((double)num5);
            ArrayList stackedPoints = new ArrayList();
            IList filteredSeries = seriesCollection.GetFilteredSeries(axisGroup, new Stacking.ChartType[] { chartType });
            ArrayList drawnSeries = new ArrayList();
            int seriesIndex = seriesCollection.IndexOfFilteredSeries(series, axisGroup, new Stacking.ChartType[] { chartType });
            age.ChartSeries previousSeries = null;
            if (seriesIndex > 0)
            {
                previousSeries = seriesCollection.GetFilteredSeriesAt(seriesIndex - 1, axisGroup, new Stacking.ChartType[] { chartType });
            }
            if (previousSeries != null)
            {
                drawnSeries.Add(previousSeries);
            }
            drawnSeries.Add(series);
            for (int i = 0; i < drawnSeries.Count; i++)
            {
                age.ChartSeries current = (age.ChartSeries)drawnSeries[i];
                int currentIndex = seriesCollection.IndexOfFilteredSeries(current, axisGroup, new Stacking.ChartType[] { chartType });
                int seriesNumber = current.GetIndex();
                ArrayList currentPoints = new ArrayList();
                // The loop runs once per collected category for both drawn series. The point and
                // the date at index j are paired by position.
                for (int j = 0; j < count; j++)
                {
                    acj.DataPoint chartPoint = seriesCollection.SeriesAt(seriesNumber).GetPoints().GetPoint(j);
                    int date = int.Parse(categories[j].ToString());
                    date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                    int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, minimum, chartLayout.vmethod_0());
                    float x = (float)(num9 * offset);
                    if (categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown)
                    {
                        x += (float)(num9 / 2.0);
                    }
                    float num11 = 0f;
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        num11 = (rectangle.X + rectangle.Width) - x;
                    }
                    else
                    {
                        num11 = rectangle.X + x;
                    }
                    if ((chartPoint != null) && !chartPoint.imethod_0())
                    {
                        double yValue = chartPoint.YValue;
                        // total is the signed stack height up to this series. sum is the absolute
                        // sum over every PercentStacked series at this index and is the divisor
                        // that makes the percentage.
                        double total = yValue;
                        double sum = 0.0;
                        for (int k = 0; k < currentIndex; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (below != null)
                            {
                                total += below.YValue;
                            }
                        }
                        for (int k = 0; k < filteredSeries.Count; k++)
                        {
                            acj.DataPoint point = ((age.ChartSeries)filteredSeries[k]).GetPoints().GetPoint(j);
                            if (point != null)
                            {
                                sum += Math.Abs(point.YValue);
                            }
                        }
                        float y = 0f;
                        // A zero sum leaves the distance at 0 and the point on baseLine.
                        if (sum != 0.0)
                        {
                            y = ((float)Math.Abs(total) * 100f / (float)sum / (float)(axis2.MaxValue - axis2.MinValue)) * rectangle.Height;
                        }
                        if (!axis2.IsPlotOrderReversed)
                        {
                            y = (total <= 0.0) ? (baseLine + y) : (baseLine - y);
                        }
                        else
                        {
                            y = (total <= 0.0) ? (baseLine - y) : (baseLine + y);
                        }
                        PointF value = new PointF(num11, y);
                        InsertSorted(value, currentPoints);
                        if (current.Equals(series))
                        {
                            bdw.ErrorBar seriesErrorBars = series.GetYErrorBar();
                            double minus = 0.0;
                            double plus = 0.0;
                            float minusHeight = 0f;
                            float plusHeight = 0f;
                            if (seriesErrorBars != null)
                            {
                                switch (seriesErrorBars.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        {
                                            double amount = (seriesErrorBars.MinusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.MinusValue[j]);
                                            minus = amount;
                                            amount = (seriesErrorBars.PlusValue.Count <= j) ? 0.0 : seriesErrorBars.GetNumericValue(seriesErrorBars.PlusValue[j]);
                                            plus = amount;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Fixed:
                                        {
                                            minus = seriesErrorBars.Amount;
                                            plus = minus;
                                            break;
                                        }
                                    case ErrorKinds.ErrorBarType.Percentage:
                                        {
                                            minus = (seriesErrorBars.Amount * Math.Abs(yValue)) / 100.0;
                                            plus = minus;
                                            break;
                                        }
                                }
                                // Error amounts are turned into percent of the category sum, so
                                // they scale like the stacked point. Example: amount 4 and sum 80
                                // give 5 percent.
                                plus = (plus * 100.0) / sum;
                                minus = (minus * 100.0) / sum;
                                minusHeight = (((float)minus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                plusHeight = (((float)plus) / ((float)(axis2.MaxValue - axis2.MinValue))) * rectangle.Height;
                                seriesErrorBars.SetPosition(value, minusHeight, plusHeight);
                            }
                        }
                    }
                    else
                    {
                        // Fallback for a missing point: the earlier list's point at the same
                        // index, or origin when building the first list.
                        PointF fallback = new PointF(num11, origin);
                        for (int k = i; k > 0; k--)
                        {
                            if (((ArrayList)stackedPoints[k - 1])[j] != null)
                            {
                                fallback = (PointF)((ArrayList)stackedPoints[k - 1])[j];
                                break;
                            }
                        }
                        if (i == 0)
                        {
                            fallback = new PointF(num11, origin);
                        }
                        InsertSorted(fallback, currentPoints);
                    }
                }
                stackedPoints.Add(currentPoints);
            }
            DrawStackedAreaSeries(context, drawnSeries, stackedPoints, origin, hasDropLines, markerStyle, list, categoryAxis, rectangle);
            return list;
        }

        /// <summary>
        /// Inserts pt before the first non-null entry whose X is greater, so equal X values stay in
        /// arrival order. Example: for a list with X 10 and 30, pt X 20 gives 10, 20, 30, and pt X
        /// 30 goes after the existing 30. Null entries are stepped over and never compared.
        /// </summary>
        private static void InsertSorted(PointF pt, IList points)
        {
            if (points.Count == 0)
            {
                points.Add(pt);
                return;
            }
            int i = 0;
            for (; i < points.Count; i++)
            {
                if (points[i] != null)
                {
                    PointF current = (PointF)points[i];
                    if (!(pt.X >= current.X))
                    {
                        points.Insert(i, pt);
                        break;
                    }
                }
            }
            // Reached only when no greater X was found. After an Insert the Count has grown past
            // i, so the point is never added twice.
            if (i == points.Count)
            {
                points.Add(pt);
            }
        }

        /// <summary>
        /// Returns the smallest rectangle holding all points. An empty array gives a zero rectangle
        /// at 0,0, and a single point gives a zero-size rectangle at that point.
        /// </summary>
        internal static RectangleF ComputePointBounds(PointF[] points)
        {
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            if (points.Length > 0)
            {
                num = points[0].X;
                num2 = points[0].X;
                num3 = points[0].Y;
                num4 = points[0].Y;
            }
            // The scan starts at index 1 because index 0 already seeded all four extremes.
            for (int num5 = 1; num5 < points.Length; num5++)
            {
                PointF ef = points[num5];
                if (ef.X < num)
                {
                    num = ef.X;
                }
                if (ef.X > num2)
                {
                    num2 = ef.X;
                }
                if (ef.Y < num3)
                {
                    num3 = ef.Y;
                }
                if (ef.Y > num4)
                {
                    num4 = ef.Y;
                }
            }
            return new RectangleF(num, num3, num2 - num, num4 - num3);
        }

        /// <summary>
        /// Fills the area under a plain line series. points must be sorted by X, and nonePoints
        /// holds indexes to leave out. Consecutive kept points form a run; each run of two or more
        /// is filled and outlined as a polygon closed down to origin, and a lone point is not
        /// drawn. Label anchors go into autoLabelPoints as object[] { series.GetIndex(), index, anchor,
        /// categoryAxis }. Fewer than two points draws and labels nothing.
        /// </summary>
        private static void DrawAreaSeries(Graphics2.RenderContext context, age.ChartSeries series, IList points, ArrayList nonePoints, float origin, bool withDropLine, cma.LineStyle markerStyle, ArrayList autoLabelPoints, bgq.Axis categoryAxis, Rectangle rectangle, int positiveLine)
        {
            if (points.Count < 2)
            {
                return;
            }
            // The output area starts 1 px lower and is 2 px wider than the plot rectangle, and its
            // height is kept.
            Rectangle outArea = new Rectangle(rectangle.X, rectangle.Y + 1, rectangle.Width + 2, rectangle.Height);
            // The GraphicsState taken here is handed back to RestoreState at the end; nothing in between
            // returns early.
            GraphicsState gstate = context.SaveState();
            // Both context calls come after SaveState, so whatever state they change is rolled
            // back by the RestoreState at the end.
            context.imethod_50();
            context.ibn(outArea);
            // In per-point mode, each listed position that is not in nonePoints, and whose
            // series.Points entry at the same position is non-null, gets an anchor halfway between
            // the point and origin. Example: point Y 100 and origin 300 give anchor Y 200.
            if (!series.PlacesLabelsAtPoints())
            {
                for (int num = 0; num < points.Count; num++)
                {
                    PointF point = (PointF)points[num];
                    if (!ContainsIndex(num, nonePoints) && (series.Points[num] != null))
                    {
                        object[] objArray2 = new object[] { series.GetIndex(), num, new PointF(point.X, (point.Y + origin) / 2f), categoryAxis };
                        autoLabelPoints.Add(objArray2);
                    }
                }
            }
            else
            {
                PointF tf = PointF.Empty;
                // For an even count, the anchor averages the two central points and their halfway
                // heights. Example: 4 points use positions 2 and 1. An odd count uses the single
                // central position.
                if ((points.Count % 2) == 0)
                {
                    PointF tf2 = (PointF)points[points.Count / 2];
                    PointF tf3 = (PointF)points[(points.Count / 2) - 1];
                    tf.X = (tf2.X + tf3.X) / 2f;
                    tf.Y = (((tf2.Y + origin) / 2f) + ((tf3.Y + origin) / 2f)) / 2f;
                }
                else
                {
                    PointF middle = (PointF)points[points.Count / 2];
                    tf = new PointF(middle.X, (middle.Y + origin) / 2f);
                }
                // This one anchor is tied to point index 0 and is added only when series.Points[0]
                // is non-null.
                if (series.Points[0] != null)
                {
                    object[] args = new object[] { series.GetIndex(), 0, tf, categoryAxis };
                    autoLabelPoints.Add(args);
                }
            }
            // Runs are collected in list. A position found in nonePoints ends the current run
            // without joining it, and the final position joins the run, unless excluded, before
            // closing it.
            ArrayList list = new ArrayList();
            for (int index = 0; index < points.Count; index++)
            {
                PointF te2 = (PointF)points[index];
                if (!ContainsIndex(index, nonePoints) && (index != (points.Count - 1)))
                {
                    list.Add(te2);
                    continue;
                }
                if (!ContainsIndex(index, nonePoints) && (index == (points.Count - 1)))
                {
                    list.Add(te2);
                }
                if (list.Count > 1)
                {
                    // The polygon has the run's points forward, then the same X values on origin
                    // in reverse order. Example: run A, B, C gives A, B, C, C', B', A', where each
                    // primed point sits at origin.
                    PointF[] tfArray2 = new PointF[2 * list.Count];
                    for (int i = 0; i < list.Count; i++)
                    {
                        PointF tf4 = (PointF)list[i];
                        tfArray2[i] = tf4;
                        tfArray2[(tfArray2.Length - 1) - i] = new PointF(tf4.X, origin);
                    }
                    // The brush is sized to the polygon's own bounds, so gradient or image fills
                    // span each run separately.
                    RectangleF frectf = ComputePointBounds(tfArray2);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(series.GetFill(), frectf))
                    {
                        context.FillPolygon(brush, tfArray2);
                        // imethod_20 gets the same polygon with a pen built from the series line
                        // format, after the fill so the outline stays on top.
                        context.imethod_20(Charting.Lines.LineHelper.CreateLinePen(series.GetLineFormat()), tfArray2);
                    }
                    PointF first = tfArray2[0];
                    // A separate vertical stroke with the line format runs from the run's first
                    // point down to origin.
                    Charting.Lines.LineHelper.DrawLine(context, first.X, first.Y, first.X, origin, series.GetLineFormat());
                }
                // A fresh list starts the next run. A run of one point is dropped here without
                // drawing.
                list = new ArrayList();
            }
            if (withDropLine)
            {
                // Drop lines skip the first and last positions and any position in nonePoints.
                // Each one runs from the point down to origin in markerStyle.
                for (int index = 1; index < (points.Count - 1); index++)
                {
                    PointF tf5 = (PointF)points[index];
                    if (!ContainsIndex(index, nonePoints))
                    {
                        Charting.Lines.LineHelper.DrawLine(context, tf5.X, tf5.Y, tf5.X, origin, markerStyle);
                    }
                }
            }
            // Point formats are updated while the saved state is still active, just before it is
            // restored.
            series.UpdatePointFormats();
            context.RestoreState(gstate);
        }

        /// <summary>
        /// Linear search of nonePoints. Entries are unboxed as int, so the list must hold only int
        /// values.
        /// </summary>
        private static bool ContainsIndex(int index, ArrayList passed)
        {
            for (int i = 0; i < passed.Count; i++)
            {
                if (((int)passed[i]) == index)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the band of the last point list in pointLists, bounded below by the previous list,
        /// or by origin when there is none. It also collects label anchors, and draws drop lines
        /// for every list. seriesList[i] supplies fill, line format and labels for pointLists[i].
        /// The context state is saved first and restored last.
        /// </summary>
        private static void DrawStackedAreaSeries(Graphics2.RenderContext context, IList seriesList, IList pointLists, float origin, bool withDropLine, cma.LineStyle markerStyle, ArrayList autoLabelPoints, bgq.Axis categoryAxis, Rectangle rectangle)
        {
            // Here the output area is 1 px lower and 1 px taller than the plot rectangle, with its
            // width unchanged.
            Rectangle outArea = new Rectangle(rectangle.X, rectangle.Y + 1, rectangle.Width, rectangle.Height + 1);
            GraphicsState gstate = context.SaveState();
            context.imethod_50();
            context.ibn(outArea);
            // The loop starts at the last index, so only the final list, the requested series, is
            // filled and labelled. Earlier lists serve only as its lower boundary.
            for (int i = pointLists.Count - 1; i < pointLists.Count; i++)
            {
                ArrayList current = (ArrayList)pointLists[i];
                age.ChartSeries currentSeries = (age.ChartSeries)seriesList[i];
                ArrayList previous = null;
                if (i > 0)
                {
                    previous = (ArrayList)pointLists[i - 1];
                }
                // A list with fewer than two points cannot form a band and is skipped.
                if (current.Count < 2)
                {
                    continue;
                }
                PointF first = (PointF)current[0];
                // A vertical stroke runs from the band's first point down to origin in the series
                // line format.
                Charting.Lines.LineHelper.DrawLine(context, first.X, first.Y, first.X, origin, currentSeries.GetLineFormat());
                // The polygon has the current points forward, then the lower boundary in reverse.
                // Example: current A, B, C over previous a, b, c gives A, B, C, c, b, a. Without a
                // previous list, each lower point is the same X on origin.
                PointF[] polygon = new PointF[2 * current.Count];
                for (int k = 0; k < current.Count; k++)
                {
                    PointF point = (PointF)current[k];
                    polygon[k] = point;
                    if (previous == null)
                    {
                        polygon[(polygon.Length - 1) - k] = new PointF(point.X, origin);
                    }
                    else
                    {
                        // Indexing previous by k requires the lower list to be at least as long as
                        // the current one.
                        polygon[(polygon.Length - 1) - k] = (PointF)previous[k];
                    }
                }
                if (!currentSeries.PlacesLabelsAtPoints())
                {
                    for (int k = 0; k < current.Count; k++)
                    {
                        if (currentSeries.Points[k] != null)
                        {
                            PointF point = (PointF)current[k];
                            // Each per-point anchor lies halfway between the top point and its
                            // lower partner at the same position in the polygon's reversed half.
                            object[] label = new object[] { currentSeries.GetIndex(), k, new PointF(point.X, (point.Y + polygon[(polygon.Length - 1) - k].Y) / 2f), categoryAxis };
                            autoLabelPoints.Add(label);
                        }
                    }
                }
                else
                {
                    PointF labelPoint = PointF.Empty;
                    // In single-label mode the anchor sits at the middle position. An even count
                    // averages the two central points and their lower partners, and an odd count
                    // uses the central one.
                    if ((current.Count % 2) == 0)
                    {
                        PointF right = (PointF)current[current.Count / 2];
                        PointF left = (PointF)current[(current.Count / 2) - 1];
                        if (previous == null)
                        {
                            labelPoint.X = (right.X + left.X) / 2f;
                            labelPoint.Y = (((right.Y + origin) / 2f) + ((left.Y + origin) / 2f)) / 2f;
                        }
                        else
                        {
                            PointF lowerRight = (PointF)previous[current.Count / 2];
                            PointF lowerLeft = (PointF)previous[(current.Count / 2) - 1];
                            labelPoint.X = (right.X + left.X) / 2f;
                            labelPoint.Y = (((right.Y + lowerRight.Y) / 2f) + ((left.Y + lowerLeft.Y) / 2f)) / 2f;
                        }
                    }
                    else
                    {
                        PointF middle = (PointF)current[current.Count / 2];
                        if (previous == null)
                        {
                            labelPoint = new PointF(middle.X, (middle.Y + origin) / 2f);
                        }
                        else
                        {
                            PointF lowerMiddle = (PointF)previous[current.Count / 2];
                            labelPoint = new PointF(middle.X, (middle.Y + lowerMiddle.Y) / 2f);
                        }
                    }
                    // As in DrawAreaSeries, the single anchor is tied to point index 0 and needs a
                    // non-null series.Points[0].
                    if (currentSeries.Points[0] != null)
                    {
                        object[] label = new object[] { currentSeries.GetIndex(), 0, labelPoint, categoryAxis };
                        autoLabelPoints.Add(label);
                    }
                }
                // The brush is sized to the band's bounds. The outline is drawn after the fill and
                // outside the using block.
                RectangleF bounds = ComputePointBounds(polygon);
                using (Brush brush = Charting.Fills.FillHelper.CreateBrush(currentSeries.GetFill(), bounds))
                {
                    context.FillPolygon(brush, polygon);
                }
                context.imethod_20(Charting.Lines.LineHelper.CreateLinePen(currentSeries.GetLineFormat()), polygon);
            }
            // Drop lines are drawn for every list, including the lower boundary, skipping the
            // first and last positions of each.
            if (withDropLine)
            {
                for (int i = 0; i < pointLists.Count; i++)
                {
                    ArrayList current = (ArrayList)pointLists[i];
                    for (int k = 1; k < (current.Count - 1); k++)
                    {
                        PointF point = (PointF)current[k];
                        Charting.Lines.LineHelper.DrawLine(context, point.X, point.Y, point.X, origin, markerStyle);
                    }
                }
            }
            context.RestoreState(gstate);
        }

        /// <summary>
        /// Draws each series of the sorted collection as a 3D ribbon whose height follows its
        /// values. For every category it asks GetBarEdgePoints for a bottom edge at height 0 and a
        /// top edge at the value's height. Draw3DRibbon turns the collected pairs into faces, and
        /// DrawLabels2 draws that series' labels before the next series starts. The order in which
        /// series and categories are visited depends on Rotation, and a Rotation outside 0 to 359
        /// draws nothing. Returns at once when seriesCount, used here as the category count, is
        /// below 2.
        /// </summary>
        internal static void Draw3DColumns(Graphics2.RenderContext context, l.ChartArea chartLayout, float origin, double actualAxisMinimum, int seriesCount)
        {
            if (seriesCount < 2)
            {
                return;
            }
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bgq.Axis valueAxis = chartLayout.GetPrimaryValueAxis();
            bgq.Axis categoryAxis = chartLayout.GetPrimaryCategoryAxis();
            // Time-scale axes use the date variant, which places categories by unit offset.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                Draw3DDateColumns(context, chartLayout, origin, actualAxisMinimum);
                return;
            }
            // Example: method_13().GetPlotWidth() 600 with 6 categories between gives step 100.
            // DepthPercent 100 and GapDepth 150 then give width 100 * 1 / 2.5 = 40.
            float depth = chartLayout.DepthPercent / 100f;
            float gapDepth = chartLayout.GapDepth / 100f;
            ArrayList labels = new ArrayList();
            int divisions = 0;
            // between chooses between centred slots (seriesCount divisions) and edge-aligned
            // positions (seriesCount - 1 divisions, at least 1).
            bool between = categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown;
            if (between)
            {
                divisions = seriesCount;
            }
            else
            {
                divisions = seriesCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            float step = chartLayout.GetPlotLayout().GetPlotWidth() / divisions;
            float width = (step * depth) / (1f + gapDepth);
            ArrayList edges = new ArrayList();
            IList sortedSeries = seriesCollection.GetSortedSeries();
            // Rotation 0 to 89 and 180 to 269 share this branch. Later series are painted over
            // earlier ones, so the flips below decide which ribbon ends up in front.
            if (((chartLayout.Rotation >= 0) && (chartLayout.Rotation < 90)) || ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270)))
            {
                for (int i = 0; i < sortedSeries.Count; i++)
                {
                    // Here series are visited from the last sorted entry down to the first.
                    // Example: with 3 series, i = 0 takes entry 2. Rotation 180 to 269 flips this
                    // back to forward order, and a reversed series axis flips it once more.
                    int seriesPosition = (sortedSeries.Count - 1) - i;
                    if ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270))
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    if (chartLayout.GetSeriesAxis().IsPlotOrderReversed)
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    age.ChartSeries current = (age.ChartSeries)sortedSeries[seriesPosition];
                    int seriesNumber = current.GetIndex();
                    buw.PointCollection pointCollection = current.GetPoints();
                    // lastPoint keeps the last valid point visited and becomes the style source
                    // for the whole ribbon. When a series has no valid point, Draw3DRibbon draws
                    // nothing for it.
                    acj.DataPoint lastPoint = null;
                    for (int j = 0; j < seriesCount; j++)
                    {
                        int position = j;
                        // For Rotation 180 to 269 categories are visited right to left, so edges
                        // are collected in descending X.
                        if ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270))
                        {
                            position = (seriesCount - 1) - position;
                        }
                        float x = step * position;
                        x = chartLayout.GetPlotLayout().GetLeft() + x;
                        if (between)
                        {
                            x += step / 2f;
                        }
                        // A reversed category axis keeps the slot X but reads data from the
                        // mirrored index. Example: with 5 categories, slot 0 shows point 4.
                        int pointIndex = position;
                        if (categoryAxis.IsPlotOrderReversed)
                        {
                            pointIndex = (seriesCount - 1) - position;
                        }
                        acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                        double value = 0.0;
                        // A missing or imethod_0 point keeps value 0, and its edges are still
                        // added, so the ribbon keeps one pair per category.
                        if ((point != null) && !point.imethod_0())
                        {
                            value = point.YValue;
                            lastPoint = point;
                        }
                        // Measured from actualAxisMinimum, so a value above the minimum gives a
                        // negative height. Example: minimum 0, value 50, range 100 and GetPlotHeight 200
                        // give -100.
                        float height = ((float)(actualAxisMinimum - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                        if (valueAxis.IsPlotOrderReversed)
                        {
                            height = -height;
                        }
                        // Passing seriesNumber + 1 and the series count lets GetBarEdgePoints
                        // place this ribbon at its own depth. Edges are added as bottom then top,
                        // the pairing Draw3DRibbon expects.
                        PointF[] bottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(bottom);
                        PointF[] top = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, height, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(top);
                        if ((point != null) && !point.imethod_0())
                        {
                            if (!current.PlacesLabelsAtPoints())
                            {
                                PointF labelPoint = new PointF(0f, 0f);
                                // For Rotation 90 to 269 the anchor uses edge index 1 of both
                                // edges, and otherwise index 0. The anchor is their midpoint.
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (bottom[1].X + top[1].X) / 2f;
                                    labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (bottom[0].X + top[0].X) / 2f;
                                    labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                            else if (pointIndex == 0)
                            {
                                // With method_39() true, a single label is made when point 0 is
                                // visited. It sits at the plot's horizontal centre (GetLeft + GetPlotWidth / 2)
                                // at the height of the middle value: the mean of the two central
                                // points for an even count, or the central point for an odd one.
                                float center = chartLayout.GetPlotLayout().GetPlotWidth() / 2f;
                                center = chartLayout.GetPlotLayout().GetLeft() + center;
                                double middleValue = 0.0;
                                // Example: 4 categories average points 2 and 1, and 5 categories
                                // use point 2.
                                if ((seriesCount % 2) == 0)
                                {
                                    acj.DataPoint right = pointCollection.GetPoint(seriesCount / 2);
                                    acj.DataPoint left = pointCollection.GetPoint((seriesCount / 2) - 1);
                                    middleValue = (right.YValue + left.YValue) / 2.0;
                                }
                                else
                                {
                                    acj.DataPoint middle = pointCollection.GetPoint(seriesCount / 2);
                                    middleValue = middle.YValue;
                                }
                                float middleHeight = ((float)(actualAxisMinimum - middleValue) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    middleHeight = -middleHeight;
                                }
                                PointF[] middleBottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF[] middleTop = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, middleHeight, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (middleBottom[1].X + middleTop[1].X) / 2f;
                                    labelPoint.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (middleBottom[0].X + middleTop[0].X) / 2f;
                                    labelPoint.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                        }
                    }
                    // Edges and labels are cleared after each series, so the next ribbon starts
                    // from empty lists.
                    Draw3DRibbon(context, chartLayout, lastPoint, edges);
                    edges.Clear();
                    Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
                    labels.Clear();
                }
                // Returning here keeps the second Rotation branch from also running.
                return;
            }
            // Rotation 90 to 179 and 270 to 359 visit series forward. Rotation 270 to 359 flips
            // that order and categories, and a reversed series axis flips the series order again.
            if (((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 180)) || ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360)))
            {
                for (int i = 0; i < sortedSeries.Count; i++)
                {
                    int seriesPosition = i;
                    if ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360))
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    if (chartLayout.GetSeriesAxis().IsPlotOrderReversed)
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    age.ChartSeries current = (age.ChartSeries)sortedSeries[seriesPosition];
                    int seriesNumber = current.GetIndex();
                    buw.PointCollection pointCollection = current.GetPoints();
                    acj.DataPoint lastPoint = null;
                    for (int j = 0; j < seriesCount; j++)
                    {
                        int position = j;
                        if ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360))
                        {
                            position = (seriesCount - 1) - position;
                        }
                        float x = step * position;
                        x = chartLayout.GetPlotLayout().GetLeft() + x;
                        if (between)
                        {
                            x += step / 2f;
                        }
                        int pointIndex = position;
                        if (categoryAxis.IsPlotOrderReversed)
                        {
                            pointIndex = (seriesCount - 1) - position;
                        }
                        acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                        double value = 0.0;
                        if ((point != null) && !point.imethod_0())
                        {
                            value = point.YValue;
                            lastPoint = point;
                        }
                        float height = ((float)(actualAxisMinimum - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                        if (valueAxis.IsPlotOrderReversed)
                        {
                            height = -height;
                        }
                        PointF[] bottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(bottom);
                        PointF[] top = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, height, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(top);
                        if ((point != null) && !point.imethod_0())
                        {
                            if (!current.PlacesLabelsAtPoints())
                            {
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (bottom[1].X + top[1].X) / 2f;
                                    labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (bottom[0].X + top[0].X) / 2f;
                                    labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                            else if (pointIndex == 0)
                            {
                                float center = chartLayout.GetPlotLayout().GetPlotWidth() / 2f;
                                center = chartLayout.GetPlotLayout().GetLeft() + center;
                                double middleValue = 0.0;
                                if ((seriesCount % 2) == 0)
                                {
                                    acj.DataPoint right = pointCollection.GetPoint(seriesCount / 2);
                                    acj.DataPoint left = pointCollection.GetPoint((seriesCount / 2) - 1);
                                    middleValue = (right.YValue + left.YValue) / 2.0;
                                }
                                else
                                {
                                    acj.DataPoint middle = pointCollection.GetPoint(seriesCount / 2);
                                    middleValue = middle.YValue;
                                }
                                float middleHeight = ((float)(actualAxisMinimum - middleValue) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    middleHeight = -middleHeight;
                                }
                                PointF[] middleBottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF[] middleTop = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, middleHeight, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (middleBottom[1].X + middleTop[1].X) / 2f;
                                    labelPoint.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (middleBottom[0].X + middleTop[0].X) / 2f;
                                    labelPoint.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                        }
                    }
                    Draw3DRibbon(context, chartLayout, lastPoint, edges);
                    edges.Clear();
                    Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
                    labels.Clear();
                }
            }
        }

        /// <summary>
        /// Time-scale form of Draw3DColumns. Categories come from the first series group, each
        /// parsed, snapped to its base-unit period and placed by unit offset from the category axis
        /// minimum. Series are drawn one ribbon at a time with the same Rotation rules, and any
        /// Rotation outside 0 to 359 draws nothing.
        /// </summary>
        private static void Draw3DDateColumns(Graphics2.RenderContext context, l.ChartArea chartLayout, float origin, double actualAxisMinimum)
        {
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bgq.Axis valueAxis = chartLayout.GetPrimaryValueAxis();
            bgq.Axis categoryAxis = chartLayout.GetPrimaryCategoryAxis();
            float depth = chartLayout.DepthPercent / 100f;
            float gapDepth = chartLayout.GapDepth / 100f;
            ArrayList labels = new ArrayList();
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minimum = (int)categoryAxis.MinValue;
            int maximum = (int)categoryAxis.MaxValue;
            int divisions = 0;
            bool between = categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown;
            if (between)
            {
                // Slot count for dates: the unit span plus one in the between layout, or the span
                // clamped to at least 1 in the edge layout.
                divisions = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0()) + 1;
            }
            else
            {
                divisions = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0());
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            float step = chartLayout.GetPlotLayout().GetPlotWidth() / divisions;
            float width = (step * depth) / (1f + gapDepth);
            ArrayList edges = new ArrayList();
            IList sortedSeries = seriesCollection.GetSortedSeries();
            // Only the first group's categories are collected, and count replaces seriesCount for
            // every loop and middle-label calculation below.
            ArrayList categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetFirstGroup(), chartLayout.vmethod_0());
            int count = categories.Count;
            if (((chartLayout.Rotation >= 0) && (chartLayout.Rotation < 90)) || ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270)))
            {
                for (int i = 0; i < sortedSeries.Count; i++)
                {
                    int seriesPosition = (sortedSeries.Count - 1) - i;
                    if ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270))
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    if (chartLayout.GetSeriesAxis().IsPlotOrderReversed)
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    age.ChartSeries current = (age.ChartSeries)sortedSeries[seriesPosition];
                    int seriesNumber = current.GetIndex();
                    buw.PointCollection pointCollection = current.GetPoints();
                    acj.DataPoint lastPoint = null;
                    for (int j = 0; j < count; j++)
                    {
                        int position = j;
                        if ((chartLayout.Rotation >= 180) && (chartLayout.Rotation < 270))
                        {
                            position = (count - 1) - position;
                        }
                        // The date is read at position, which Rotation may reverse, while the data
                        // point is read at pointIndex, which a reversed category axis mirrors
                        // again.
                        int date = int.Parse(categories[position].ToString());
                        date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                        int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, (int)categoryAxis.MinValue, chartLayout.vmethod_0());
                        float shift = (float)(step * offset);
                        float x = chartLayout.GetPlotLayout().GetLeft() + shift;
                        if (between)
                        {
                            x += step / 2f;
                        }
                        int pointIndex = position;
                        if (categoryAxis.IsPlotOrderReversed)
                        {
                            pointIndex = (count - 1) - position;
                        }
                        acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                        double value = 0.0;
                        if ((point != null) && !point.imethod_0())
                        {
                            value = point.YValue;
                            lastPoint = point;
                        }
                        float height = ((float)(actualAxisMinimum - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                        if (valueAxis.IsPlotOrderReversed)
                        {
                            height = -height;
                        }
                        PointF[] bottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(bottom);
                        PointF[] top = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, height, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(top);
                        if ((point != null) && !point.imethod_0())
                        {
                            if (!current.PlacesLabelsAtPoints())
                            {
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (bottom[1].X + top[1].X) / 2f;
                                    labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (bottom[0].X + top[0].X) / 2f;
                                    labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                            else if (pointIndex == 0)
                            {
                                float center = chartLayout.GetPlotLayout().GetPlotWidth() / 2f;
                                center = chartLayout.GetPlotLayout().GetLeft() + center;
                                double middleValue = 0.0;
                                // The middle label uses the collected category count. Example: 6
                                // dates average points 3 and 2.
                                if ((count % 2) == 0)
                                {
                                    acj.DataPoint right = pointCollection.GetPoint(count / 2);
                                    acj.DataPoint left = pointCollection.GetPoint((count / 2) - 1);
                                    middleValue = (right.YValue + left.YValue) / 2.0;
                                }
                                else
                                {
                                    acj.DataPoint middle = pointCollection.GetPoint(count / 2);
                                    middleValue = middle.YValue;
                                }
                                float middleHeight = ((float)(actualAxisMinimum - middleValue) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    middleHeight = -middleHeight;
                                }
                                PointF[] middleBottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF[] middleTop = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, middleHeight, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (middleBottom[1].X + middleTop[1].X) / 2f;
                                    labelPoint.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (middleBottom[0].X + middleTop[0].X) / 2f;
                                    labelPoint.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                        }
                    }
                    Draw3DRibbon(context, chartLayout, lastPoint, edges);
                    edges.Clear();
                    Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
                    labels.Clear();
                }
                return;
            }
            if (((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 180)) || ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360)))
            {
                for (int i = 0; i < sortedSeries.Count; i++)
                {
                    // This branch visits series forward, with the same two flips for Rotation 270
                    // to 359 and a reversed series axis.
                    int seriesPosition = i;
                    if ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360))
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    if (chartLayout.GetSeriesAxis().IsPlotOrderReversed)
                    {
                        seriesPosition = (sortedSeries.Count - 1) - seriesPosition;
                    }
                    age.ChartSeries current = (age.ChartSeries)sortedSeries[seriesPosition];
                    int seriesNumber = current.GetIndex();
                    buw.PointCollection pointCollection = current.GetPoints();
                    acj.DataPoint lastPoint = null;
                    for (int j = 0; j < count; j++)
                    {
                        int position = j;
                        if ((chartLayout.Rotation >= 270) && (chartLayout.Rotation < 360))
                        {
                            position = (count - 1) - position;
                        }
                        int date = int.Parse(categories[position].ToString());
                        date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                        int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, (int)categoryAxis.MinValue, chartLayout.vmethod_0());
                        float shift = (float)(step * offset);
                        float x = chartLayout.GetPlotLayout().GetLeft() + shift;
                        if (between)
                        {
                            x += step / 2f;
                        }
                        int pointIndex = position;
                        if (categoryAxis.IsPlotOrderReversed)
                        {
                            pointIndex = (count - 1) - position;
                        }
                        acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                        double value = 0.0;
                        if ((point != null) && !point.imethod_0())
                        {
                            value = point.YValue;
                            lastPoint = point;
                        }
                        float height = ((float)(actualAxisMinimum - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                        if (valueAxis.IsPlotOrderReversed)
                        {
                            height = -height;
                        }
                        PointF[] bottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(bottom);
                        PointF[] top = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, height, x, width, seriesNumber + 1, sortedSeries.Count);
                        edges.Add(top);
                        if ((point != null) && !point.imethod_0())
                        {
                            if (!current.PlacesLabelsAtPoints())
                            {
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (bottom[1].X + top[1].X) / 2f;
                                    labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (bottom[0].X + top[0].X) / 2f;
                                    labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                            else if (pointIndex == 0)
                            {
                                float center = chartLayout.GetPlotLayout().GetPlotWidth() / 2f;
                                center = chartLayout.GetPlotLayout().GetLeft() + center;
                                double middleValue = 0.0;
                                if ((count % 2) == 0)
                                {
                                    acj.DataPoint right = pointCollection.GetPoint(count / 2);
                                    acj.DataPoint left = pointCollection.GetPoint((count / 2) - 1);
                                    middleValue = (right.YValue + left.YValue) / 2.0;
                                }
                                else
                                {
                                    acj.DataPoint middle = pointCollection.GetPoint(count / 2);
                                    middleValue = middle.YValue;
                                }
                                float middleHeight = ((float)(actualAxisMinimum - middleValue) / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    middleHeight = -middleHeight;
                                }
                                PointF[] middleBottom = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, 0f, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF[] middleTop = Charting.BarChartRenderer.GetBarEdgePoints(context, chartLayout, origin, middleHeight, center, width, seriesNumber + 1, sortedSeries.Count);
                                PointF labelPoint = new PointF(0f, 0f);
                                if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                                {
                                    labelPoint.X = (middleBottom[1].X + middleTop[1].X) / 2f;
                                    labelPoint.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
                                }
                                else
                                {
                                    labelPoint.X = (middleBottom[0].X + middleTop[0].X) / 2f;
                                    labelPoint.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
                                }
                                labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                            }
                        }
                    }
                    Draw3DRibbon(context, chartLayout, lastPoint, edges);
                    edges.Clear();
                    Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
                    labels.Clear();
                }
            }
        }

        /// <summary>
        /// Draws stacked series, or percent-stacked ones when percent is true, as 3D layers. Layer
        /// 0 is a row of depth edges at origin, one per category. Each sorted series then adds a
        /// layer whose edge at a category sits at baseLine minus the stacked height.
        /// DrawStackedSurfaces fills the space between consecutive layers, and DrawLabels2 draws
        /// all labels once at the end. Stacking adds absolute values, so negative values stack in
        /// the same direction as positive ones.
        /// </summary>
        internal static void DrawStackedColumns(Graphics2.RenderContext context, l.ChartArea chartLayout, float origin, double actualAxisMinimum, int seriesCount, bool percent)
        {
            if (seriesCount < 2)
            {
                return;
            }
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bgq.Axis valueAxis = chartLayout.GetPrimaryValueAxis();
            bgq.Axis categoryAxis = chartLayout.GetPrimaryCategoryAxis();
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                DrawDateStackedColumns(context, chartLayout, origin, actualAxisMinimum, percent);
                return;
            }
            float depth = chartLayout.DepthPercent / 100f;
            float gapDepth = chartLayout.GapDepth / 100f;
            float baseLine = 0f;
            // baseLine is the pixel row of value zero. Example: GetBottom 500, GetPlotHeight 400 and axis
            // -100..300 give 100 + 300 / 400 * 400 = 400.
            if (!valueAxis.IsPlotOrderReversed)
            {
                baseLine = (float)(chartLayout.GetPlotLayout().GetBottom() - chartLayout.GetPlotLayout().GetPlotHeight()) + ((float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
            }
            else
            {
                // On a reversed axis the zero row is measured up from GetBottom. Example:
                // GetBottom 500, GetPlotHeight 400 and axis -100 to 300 give 500 - 300 = 200.
                baseLine = (float)chartLayout.GetPlotLayout().GetBottom() - ((float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
            }
            ArrayList labels = new ArrayList();
            int divisions = 0;
            bool between = categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown;
            if (between)
            {
                divisions = seriesCount;
            }
            else
            {
                divisions = seriesCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            float step = chartLayout.GetPlotLayout().GetPlotWidth() / divisions;
            float width = (step * depth) / (1f + gapDepth);
            ArrayList layers = new ArrayList();
            ArrayList baseEdges = new ArrayList();
            // The base layer has one edge per category position at origin, built with the same X
            // rule as the series layers.
            for (int i = 0; i < seriesCount; i++)
            {
                float x = chartLayout.GetPlotLayout().GetLeft() + (step * i);
                if (between)
                {
                    x += step / 2f;
                }
                PointF[] edge = GetDepthEdgePoints(chartLayout, x, width, origin, context);
                baseEdges.Add(edge);
            }
            layers.Add(baseEdges);
            IList sortedSeries = seriesCollection.GetSortedSeries();
            // lastPoints[s] keeps the last valid point of sorted series s and styles that series'
            // faces. It stays null for a series without valid points, and DrawStackedSurfaces then
            // skips its faces.
            acj.DataPoint[] lastPoints = new acj.DataPoint[sortedSeries.Count];
            ArrayList previousEdges = null;
            for (int s = 0; s < sortedSeries.Count; s++)
            {
                age.ChartSeries current = (age.ChartSeries)sortedSeries[s];
                int seriesNumber = current.GetIndex();
                buw.PointCollection pointCollection = current.GetPoints();
                ArrayList currentEdges = new ArrayList();
                if (s == 0)
                {
                    previousEdges = baseEdges;
                }
                for (int j = 0; j < seriesCount; j++)
                {
                    float x = step * j;
                    x = chartLayout.GetPlotLayout().GetLeft() + x;
                    if (between)
                    {
                        x += step / 2f;
                    }
                    int pointIndex = j;
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        pointIndex = (seriesCount - 1) - j;
                    }
                    acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                    double value = 0.0;
                    double total = 0.0;
                    double sum = 0.0;
                    // total is this value's magnitude plus the magnitudes of every earlier sorted
                    // series at the same index. Example: -20 and 10 beneath and 5 here give 35. A
                    // missing or imethod_0 point leaves total at 0, so its edge sits on baseLine.
                    if ((point != null) && !point.imethod_0())
                    {
                        lastPoints[s] = point;
                        value = Math.Abs(point.YValue);
                        total = value;
                        for (int k = 0; k < s; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)sortedSeries[k]).GetPoints().GetPoint(pointIndex);
                            if (below != null)
                            {
                                total += Math.Abs(below.YValue);
                            }
                        }
                    }
                    // sum adds magnitudes of every non-null point at this index across all sorted
                    // series, and is used only in percent mode.
                    for (int k = 0; k < sortedSeries.Count; k++)
                    {
                        acj.DataPoint other = ((age.ChartSeries)sortedSeries[k]).GetPoints().GetPoint(pointIndex);
                        if (other != null)
                        {
                            sum += Math.Abs(other.YValue);
                        }
                    }
                    float height;
                    if (!percent)
                    {
                        // Example without percent: total 35, range 100 and plot height 400 give
                        // 140 px.
                        height = ((float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                    }
                    else
                    {
                        // In percent mode a zero sum skips the category, so no edge is added for
                        // it and currentEdges ends up shorter than the category count.
                        if (sum == 0.0)
                        {
                            continue;
                        }
                        // Example in percent mode: total 35 and sum 70 give 50 percent. With range
                        // 100 and plot height 400 that is 200 px.
                        height = ((float)total * 100f / (float)sum / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                    }
                    if (valueAxis.IsPlotOrderReversed)
                    {
                        height = -height;
                    }
                    // The edge is placed at baseLine - height, after the sign flip for a reversed
                    // value axis.
                    PointF[] edgePoints = GetDepthEdgePoints(chartLayout, x, width, baseLine - height, context);
                    currentEdges.Add(edgePoints);
                    if ((point != null) && !point.imethod_0())
                    {
                        // The per-point anchor takes X from this layer's edge and Y halfway
                        // between the previous layer's edge and this one. It is made only when the
                        // previous layer has an edge at j.
                        if (!current.PlacesLabelsAtPoints() && (previousEdges.Count > j))
                        {
                            PointF labelPoint = new PointF(0f, 0f);
                            PointF[] previous = (PointF[])previousEdges[j];
                            if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                            {
                                labelPoint.X = edgePoints[1].X;
                                labelPoint.Y = (previous[1].Y + edgePoints[1].Y) / 2f;
                            }
                            else
                            {
                                labelPoint.X = edgePoints[0].X;
                                labelPoint.Y = (previous[0].Y + edgePoints[0].Y) / 2f;
                            }
                            labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                        }
                        // At the last category, a valid point adds one more anchor at point index
                        // 0. It averages four edge points around the middle of this layer and the
                        // one below, whatever PlacesLabelsAtPoints returns. Example: 4 categories
                        // use edges 1 and 2, and 5 categories use edges 1 and 3.
                        if (j == (seriesCount - 1))
                        {
                            PointF[] leftTop = (PointF[])currentEdges[(seriesCount / 2) - 1];
                            PointF[] rightTop = (PointF[])currentEdges[seriesCount / 2];
                            PointF[] leftBottom = (PointF[])previousEdges[(seriesCount / 2) - 1];
                            PointF[] rightBottom = (PointF[])previousEdges[seriesCount / 2];
                            if ((seriesCount % 2) != 0)
                            {
                                rightTop = (PointF[])currentEdges[(seriesCount / 2) + 1];
                                rightBottom = (PointF[])previousEdges[(seriesCount / 2) + 1];
                            }
                            PointF centerPoint = new PointF(0f, 0f);
                            if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                            {
                                centerPoint.X = (leftTop[1].X + leftBottom[1].X + rightTop[1].X + rightBottom[1].X) / 4f;
                                centerPoint.Y = (leftTop[1].Y + leftBottom[1].Y + rightTop[1].Y + rightBottom[1].Y) / 4f;
                            }
                            else
                            {
                                centerPoint.X = (leftTop[0].X + leftBottom[0].X + rightTop[0].X + rightBottom[0].X) / 4f;
                                centerPoint.Y = (leftTop[0].Y + leftBottom[0].Y + rightTop[0].Y + rightBottom[0].Y) / 4f;
                            }
                            labels.Add(new object[] { seriesNumber, 0, centerPoint });
                        }
                    }
                }
                // The finished layer becomes the lower neighbour for the next series' anchors.
                layers.Add(currentEdges);
                previousEdges = currentEdges;
            }
            // Surfaces are drawn for all layers before any label, so labels end up on top.
            DrawStackedSurfaces(context, chartLayout, lastPoints, layers);
            Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
        }

        /// <summary>
        /// Time-scale form of DrawStackedColumns. Base and series edges are placed by unit offset
        /// of the first group's categories. In this form a point adds to the percent divisor only
        /// when it is non-null and imethod_0 returns false.
        /// </summary>
        private static void DrawDateStackedColumns(Graphics2.RenderContext context, l.ChartArea chartLayout, float origin, double actualAxisMinimum, bool percent)
        {
            App.Charting4.SeriesCollection seriesCollection = chartLayout.GetSeriesCollection();
            bgq.Axis valueAxis = chartLayout.GetPrimaryValueAxis();
            bgq.Axis categoryAxis = chartLayout.GetPrimaryCategoryAxis();
            float depth = chartLayout.DepthPercent / 100f;
            float gapDepth = chartLayout.GapDepth / 100f;
            float baseLine = 0f;
            if (!valueAxis.IsPlotOrderReversed)
            {
                baseLine = (float)(chartLayout.GetPlotLayout().GetBottom() - chartLayout.GetPlotLayout().GetPlotHeight()) + ((float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
            }
            else
            {
                baseLine = (float)chartLayout.GetPlotLayout().GetBottom() - ((float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
            }
            ArrayList labels = new ArrayList();
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minimum = (int)categoryAxis.MinValue;
            int maximum = (int)categoryAxis.MaxValue;
            int divisions = 0;
            bool between = categoryAxis.AxisBetweenCategories || chartLayout.IsDataTableShown;
            if (between)
            {
                // Slot count: the unit span plus one in the between layout, or the span with a
                // minimum of 1 in the edge layout.
                divisions = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0()) + 1;
            }
            else
            {
                divisions = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, maximum, minimum, chartLayout.vmethod_0());
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            float step = chartLayout.GetPlotLayout().GetPlotWidth() / divisions;
            float width = (step * depth) / (1f + gapDepth);
            ArrayList categories = Charting11.AxisScaleHelper.CollectCategoryIndices(chartLayout.GetSeriesCollection().GetFirstGroup(), chartLayout.vmethod_0());
            int count = categories.Count;
            ArrayList layers = new ArrayList();
            ArrayList baseEdges = new ArrayList();
            // The base layer gets one edge per collected category at origin, placed by the same
            // date rule as the series layers.
            for (int i = 0; i < count; i++)
            {
                int date = int.Parse(categories[i].ToString());
                date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, (int)categoryAxis.MinValue, chartLayout.vmethod_0());
                float shift = (float)(step * offset);
                float x = chartLayout.GetPlotLayout().GetLeft() + shift;
                if (between)
                {
                    x += step / 2f;
                }
                PointF[] edge = GetDepthEdgePoints(chartLayout, x, width, origin, context);
                baseEdges.Add(edge);
            }
            layers.Add(baseEdges);
            IList sortedSeries = seriesCollection.GetSortedSeries();
            acj.DataPoint[] lastPoints = new acj.DataPoint[sortedSeries.Count];
            ArrayList previousEdges = null;
            for (int s = 0; s < sortedSeries.Count; s++)
            {
                age.ChartSeries current = (age.ChartSeries)sortedSeries[s];
                int seriesNumber = current.GetIndex();
                buw.PointCollection pointCollection = current.GetPoints();
                ArrayList currentEdges = new ArrayList();
                if (s == 0)
                {
                    previousEdges = baseEdges;
                }
                for (int j = 0; j < count; j++)
                {
                    int date = int.Parse(categories[j].ToString());
                    date = App.Charting.AxisLabelLayout.GetPeriodStart(baseUnit, date, chartLayout.vmethod_0());
                    int offset = App.Charting.AxisLabelLayout.GetUnitDifference(baseUnit, date, (int)categoryAxis.MinValue, chartLayout.vmethod_0());
                    float shift = (float)(step * offset);
                    float x = chartLayout.GetPlotLayout().GetLeft() + shift;
                    if (between)
                    {
                        x += step / 2f;
                    }
                    int pointIndex = j;
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        pointIndex = (count - 1) - j;
                    }
                    acj.DataPoint point = pointCollection.GetPoint(pointIndex);
                    double value = 0.0;
                    double total = 0.0;
                    double sum = 0.0;
                    if ((point != null) && !point.imethod_0())
                    {
                        lastPoints[s] = point;
                        value = Math.Abs(point.YValue);
                        total = value;
                        for (int k = 0; k < s; k++)
                        {
                            acj.DataPoint below = ((age.ChartSeries)sortedSeries[k]).GetPoints().GetPoint(pointIndex);
                            if (below != null)
                            {
                                total += Math.Abs(below.YValue);
                            }
                        }
                    }
                    for (int k = 0; k < sortedSeries.Count; k++)
                    {
                        acj.DataPoint other = ((age.ChartSeries)sortedSeries[k]).GetPoints().GetPoint(pointIndex);
                        // Only valid points at this index count toward the percent divisor.
                        if ((other != null) && !other.imethod_0())
                        {
                            sum += Math.Abs(other.YValue);
                        }
                    }
                    float height;
                    if (!percent)
                    {
                        height = ((float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                    }
                    else
                    {
                        // With a zero sum the category gets no edge in this layer, shortening
                        // currentEdges.
                        if (sum == 0.0)
                        {
                            continue;
                        }
                        height = ((float)total * 100f / (float)sum / (float)(valueAxis.MaxValue - valueAxis.MinValue)) * chartLayout.GetPlotLayout().GetPlotHeight();
                    }
                    if (valueAxis.IsPlotOrderReversed)
                    {
                        height = -height;
                    }
                    PointF[] edgePoints = GetDepthEdgePoints(chartLayout, x, width, baseLine - height, context);
                    currentEdges.Add(edgePoints);
                    if ((point != null) && !point.imethod_0())
                    {
                        if (!current.PlacesLabelsAtPoints() && (previousEdges.Count > j))
                        {
                            PointF labelPoint = new PointF(0f, 0f);
                            PointF[] previous = (PointF[])previousEdges[j];
                            if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                            {
                                labelPoint.X = edgePoints[1].X;
                                labelPoint.Y = (previous[1].Y + edgePoints[1].Y) / 2f;
                            }
                            else
                            {
                                labelPoint.X = edgePoints[0].X;
                                labelPoint.Y = (previous[0].Y + edgePoints[0].Y) / 2f;
                            }
                            labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
                        }
                        // At the last category an extra centred anchor is built from the four
                        // edges around the middle index of this layer and the previous one.
                        if (j == (count - 1))
                        {
                            PointF[] leftTop = (PointF[])currentEdges[(count / 2) - 1];
                            PointF[] rightTop = (PointF[])currentEdges[count / 2];
                            PointF[] leftBottom = (PointF[])previousEdges[(count / 2) - 1];
                            PointF[] rightBottom = (PointF[])previousEdges[count / 2];
                            if ((count % 2) != 0)
                            {
                                rightTop = (PointF[])currentEdges[(count / 2) + 1];
                                rightBottom = (PointF[])previousEdges[(count / 2) + 1];
                            }
                            PointF centerPoint = new PointF(0f, 0f);
                            if ((chartLayout.Rotation >= 90) && (chartLayout.Rotation < 270))
                            {
                                centerPoint.X = (leftTop[1].X + leftBottom[1].X + rightTop[1].X + rightBottom[1].X) / 4f;
                                centerPoint.Y = (leftTop[1].Y + leftBottom[1].Y + rightTop[1].Y + rightBottom[1].Y) / 4f;
                            }
                            else
                            {
                                centerPoint.X = (leftTop[0].X + leftBottom[0].X + rightTop[0].X + rightBottom[0].X) / 4f;
                                centerPoint.Y = (leftTop[0].Y + leftBottom[0].Y + rightTop[0].Y + rightBottom[0].Y) / 4f;
                            }
                            labels.Add(new object[] { seriesNumber, 0, centerPoint });
                        }
                    }
                }
                previousEdges = currentEdges;
                layers.Add(currentEdges);
            }
            DrawStackedSurfaces(context, chartLayout, lastPoints, layers);
            Charting.BarChartRenderer.DrawLabels2(context, chartLayout, labels);
        }

        /// <summary>
        /// Builds a ribbon from bottom and top edge pairs and draws it with the style of point. It
        /// needs at least two categories (four edges) and a non-null point, otherwise nothing is
        /// drawn. Each span between neighbouring categories becomes one segment, or two when the
        /// top crosses the bottom. The front or back side face follows after all spans.
        /// </summary>
        private static void Draw3DRibbon(Graphics2.RenderContext context, l.ChartArea chartLayout, acj.DataPoint point, IList edges)
        {
            if ((edges.Count < 4) || (point == null))
            {
                return;
            }
            // edges alternates bottom and top for each category, so count is the category count.
            // Each edge's index 0 goes to the front arrays and index 1 to the back arrays.
            int count = edges.Count / 2;
            PointF[] bottomFront = new PointF[count];
            PointF[] bottomBack = new PointF[count];
            PointF[] topFront = new PointF[count];
            PointF[] topBack = new PointF[count];
            for (int i = 0; i < edges.Count; i += 2)
            {
                PointF[] bottom = (PointF[])edges[i];
                PointF[] top = (PointF[])edges[i + 1];
                bottomFront[i / 2] = bottom[0];
                bottomBack[i / 2] = bottom[1];
                topFront[i / 2] = top[0];
                topBack[i / 2] = top[1];
            }
            for (int i = 1; i < count; i++)
            {
                PointF[] quad = new PointF[8];
                PointF frontCross;
                // When the top edge line crosses the bottom edge line between categories i - 1 and
                // i on the front, the span is split at the crossing so each half orders its faces
                // on its own. The split is drawn only when the back lines also cross; otherwise
                // that span is drawn not at all.
                if (TryGetIntersection(bottomFront[i - 1], bottomFront[i], topFront[i - 1], topFront[i], out frontCross))
                {
                    PointF backCross;
                    if (TryGetIntersection(bottomBack[i - 1], bottomBack[i], topBack[i - 1], topBack[i], out backCross))
                    {
                        // Quad layout: entries 0 to 3 form the bottom face (front start, front
                        // end, back end, back start) and 4 to 7 the top face in the same order.
                        // Here the first half ends at the crossing points.
                        quad[0] = bottomFront[i - 1];
                        quad[1] = frontCross;
                        quad[2] = backCross;
                        quad[3] = bottomBack[i - 1];
                        quad[4] = topFront[i - 1];
                        quad[5] = frontCross;
                        quad[6] = backCross;
                        quad[7] = topBack[i - 1];
                        Draw3DSegment(context, chartLayout, point, quad);
                        // The second half starts at the crossing points and ends at category i.
                        quad[0] = frontCross;
                        quad[1] = bottomFront[i];
                        quad[2] = bottomBack[i];
                        quad[3] = backCross;
                        quad[4] = frontCross;
                        quad[5] = topFront[i];
                        quad[6] = topBack[i];
                        quad[7] = backCross;
                        Draw3DSegment(context, chartLayout, point, quad);
                    }
                }
                else
                {
                    // Without a front crossing, the whole span between i - 1 and i is one segment.
                    quad[0] = bottomFront[i - 1];
                    quad[1] = bottomFront[i];
                    quad[2] = bottomBack[i];
                    quad[3] = bottomBack[i - 1];
                    quad[4] = topFront[i - 1];
                    quad[5] = topFront[i];
                    quad[6] = topBack[i];
                    quad[7] = topBack[i - 1];
                    Draw3DSegment(context, chartLayout, point, quad);
                }
            }
            // After all spans, one side face covering the full length is drawn over them.
            Draw3DSideFaces(context, chartLayout, point, bottomFront, bottomBack, topFront, topBack);
        }

        /// <summary>
        /// Intersects the line through p1 and p2 with the line through p3 and p4, using slope and
        /// intercept. Returns true only when the crossing X lies strictly inside both X ranges,
        /// with both segments running the same way. Example: (0,0) to (10,10) against (0,10) to
        /// (10,0) gives slopes 1 and -1 and intercepts 0 and 10, so t is (5,5) and the result is
        /// true.
        /// </summary>
        private static bool TryGetIntersection(PointF p1, PointF p2, PointF p3, PointF p4, out PointF t)
        {
            t = new PointF(0f, 0f);
            // A vertical segment has no finite slope, so the method reports no crossing.
            if ((p1.X == p2.X) || (p3.X == p4.X))
            {
                return false;
            }
            float num3 = (p1.Y - p2.Y) / (p1.X - p2.X);
            float valueType = p1.Y - (num3 * p1.X);
            float num5 = (p3.Y - p4.Y) / (p3.X - p4.X);
            float objectOfTypeT = p3.Y - (num5 * p3.X);
            // Equal slopes mean parallel or identical lines, so there is no single crossing point.
            if (num3 == num5)
            {
                return false;
            }
            t.X = (objectOfTypeT - valueType) / (num3 - num5);
            t.Y = (num3 * t.X) + valueType;
            // Segments running left to right and right to left are both accepted, but an X exactly
            // at an end point is rejected.
            if (((p1.X < t.X) && (p2.X > t.X) && (p3.X < t.X) && (p4.X > t.X)) || ((p1.X > t.X) && (p2.X < t.X) && (p3.X > t.X) && (p4.X < t.X)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws one ribbon segment. The bottom and top quads are filled with a faded brush and
        /// outlined, and the end face at the segment's second end follows when Rotation is 360 or
        /// less. Fill and pen come from point, so every segment of a ribbon shares one style.
        /// </summary>
        private static void Draw3DSegment(Graphics2.RenderContext context, l.ChartArea chartLayout, acj.DataPoint point, PointF[] quad)
        {
            bqn.FillStyle fill = point.GetFill();
            using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
            {
                // Screen Y grows downward, so a larger Y sum means the bottom quad is the lower
                // one on screen.
                bool bottomIsLower = (quad[0].Y + quad[1].Y + quad[2].Y + quad[3].Y) > (quad[4].Y + quad[5].Y + quad[6].Y + quad[7].Y);
                // With positive Elevation the lower quad is drawn first, and otherwise the higher
                // one is. The face drawn second paints over the first.
                bool bottomFirst = (chartLayout.Elevation > 0) ? bottomIsLower : !bottomIsLower;
                GraphicsPath bottomPath = new GraphicsPath();
                bottomPath.AddPolygon(new PointF[] { quad[0], quad[1], quad[2], quad[3] });
                GraphicsPath topPath = new GraphicsPath();
                topPath.AddPolygon(new PointF[] { quad[4], quad[5], quad[6], quad[7] });
                GraphicsPath firstPath = bottomFirst ? bottomPath : topPath;
                GraphicsPath secondPath = bottomFirst ? topPath : bottomPath;
                // Both horizontal faces use a 0.6666667 fade, and the end face uses 0.5, so the
                // three faces shade differently.
                using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(firstPath), 0.6666667f))
                {
                    context.FillPath(brush, firstPath);
                }
                context.imethod_18(pen, firstPath);
                using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(secondPath), 0.6666667f))
                {
                    context.FillPath(brush, secondPath);
                }
                context.imethod_18(pen, secondPath);
                if (chartLayout.Rotation <= 360)
                {
                    GraphicsPath sidePath = new GraphicsPath();
                    // The end face joins the quad's second-end corners 1, 2, 6 and 5, which are
                    // bottom front, bottom back, top back and top front.
                    sidePath.AddPolygon(new PointF[] { quad[1], quad[2], quad[6], quad[5] });
                    using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(sidePath), 0.5f))
                    {
                        context.FillPath(brush, sidePath);
                    }
                    context.imethod_18(pen, sidePath);
                }
            }
        }

        /// <summary>
        /// Fills the long side of the ribbon with an unfaded brush. Rotation above 90 up to 270
        /// uses the back edges, Rotation up to 90 or above 270 up to 360 uses the front ones, and
        /// any other Rotation draws no side face.
        /// </summary>
        private static void Draw3DSideFaces(Graphics2.RenderContext context, l.ChartArea chartLayout, acj.DataPoint point, PointF[] bottomFront, PointF[] bottomBack, PointF[] topFront, PointF[] topBack)
        {
            bqn.FillStyle fill = point.GetFill();
            using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
            {
                if ((chartLayout.Rotation > 90) && (chartLayout.Rotation <= 270))
                {
                    // The polygon has the bottom edge forward and the top edge reversed, so it
                    // closes as one outline around the ribbon's side.
                    PointF[] polygon = new PointF[bottomBack.Length * 2];
                    for (int i = 0; i < bottomBack.Length; i++)
                    {
                        polygon[i] = bottomBack[i];
                        polygon[(polygon.Length - 1) - i] = topBack[i];
                    }
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(polygon);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(path)))
                    {
                        context.FillPath(brush, path);
                    }
                    context.imethod_18(pen, path);
                }
                else if ((chartLayout.Rotation <= 90) || ((chartLayout.Rotation > 270) && (chartLayout.Rotation <= 360)))
                {
                    PointF[] polygon = new PointF[bottomFront.Length * 2];
                    for (int i = 0; i < bottomFront.Length; i++)
                    {
                        polygon[i] = bottomFront[i];
                        polygon[(polygon.Length - 1) - i] = topFront[i];
                    }
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(polygon);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(path)))
                    {
                        context.FillPath(brush, path);
                    }
                    context.imethod_18(pen, path);
                }
            }
        }

        /// <summary>
        /// Returns two corners for a depth edge at height y, taken from
        /// Charting.BarChartRenderer.GetBarCorner. The plot's right edge is the reference. At or
        /// left of it, corners 0 and 3 are used with an offset of twice the distance to it. Right
        /// of it, corners 1 and 2 are used.
        /// </summary>
        private static PointF[] GetDepthEdgePoints(l.ChartArea chartLayout, float x, float width, float y, Graphics2.RenderContext context)
        {
            PointF[] points = new PointF[2];
            float center = chartLayout.GetPlotLayout().GetRight();
            float offset;
            if (x <= center)
            {
                offset = 2f * (center - x);
                points[0] = Charting.BarChartRenderer.GetBarCorner(chartLayout, y, offset, width, 0);
                points[1] = Charting.BarChartRenderer.GetBarCorner(chartLayout, y, offset, width, 3);
            }
            else
            {
                offset = 2f * (x - center);
                points[0] = Charting.BarChartRenderer.GetBarCorner(chartLayout, y, offset, width, 1);
                points[1] = Charting.BarChartRenderer.GetBarCorner(chartLayout, y, offset, width, 2);
            }
            return points;
        }

        /// <summary>
        /// Paints the 3D stacked layers. The first pass draws top faces between neighbouring
        /// categories, using the last layer and the base layer. The second pass draws the end cap
        /// of each layer band. The third pass draws each band's long front or back face. Each band
        /// is styled by the lastPoints entry of the series that forms its upper layer. Fewer than
        /// two layers draw nothing.
        /// </summary>
        private static void DrawStackedSurfaces(Graphics2.RenderContext context, l.ChartArea chartLayout, acj.DataPoint[] points, IList layers)
        {
            if (layers.Count < 2)
            {
                return;
            }
            IList baseLayer = (IList)layers[0];
            IList topLayer = (IList)layers[layers.Count - 1];
            for (int i = 1; i < baseLayer.Count; i++)
            {
                // The Elevation test sits inside the loop, so a negative Elevation skips every top
                // face while the later passes still draw.
                if (chartLayout.Elevation < 0)
                {
                    continue;
                }
                int last = layers.Count - 1;
                // Top faces always take the style of the last series, points[layers.Count - 2];
                // without a valid point in that series no top face is drawn.
                acj.DataPoint point = points[last - 1];
                if (point == null)
                {
                    continue;
                }
                bqn.FillStyle fill = point.GetFill();
                using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                {
                    PointF[] crossPoints;
                    // The cross test runs for every category pair, but only the reversed value
                    // axis branch uses its result.
                    bool crosses = TryGetCrossPoints(topLayer, baseLayer, i, out crossPoints);
                    if (!chartLayout.GetPrimaryValueAxis().IsPlotOrderReversed)
                    {
                        // On a normal value axis, a top face is drawn only when IsBelow reports
                        // the last layer above the base at both ends of the pair, or when the last
                        // layer has no edge at i.
                        if (IsBelow(topLayer, baseLayer, i))
                        {
                            IList lastLayer = (IList)layers[last];
                            // The explicit count check keeps the face from reading past a last
                            // layer shortened by skipped percent categories.
                            if (lastLayer.Count > i)
                            {
                                // The face runs front and back at category i - 1, then back and
                                // front at category i, so the polygon winds without crossing
                                // itself.
                                PointF[] face = new PointF[4];
                                PointF[] edge = (PointF[])lastLayer[i - 1];
                                face[0] = edge[0];
                                face[1] = edge[1];
                                edge = (PointF[])lastLayer[i];
                                face[2] = edge[1];
                                face[3] = edge[0];
                                GraphicsPath path = new GraphicsPath();
                                path.AddPolygon(face);
                                using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(path), 0.6666667f))
                                {
                                    context.FillPath(brush, path);
                                }
                                context.imethod_18(pen, path);
                            }
                        }
                    }
                    else if (crosses)
                    {
                        IList lastLayer = (IList)layers[last];
                        PointF[] face = new PointF[4];
                        PointF[] edge = (PointF[])lastLayer[i - 1];
                        // The crossing point decides where each half starts. When it lies at or
                        // below the last layer's front Y, the half starts on the base layer, and
                        // otherwise on the last layer.
                        if (crossPoints[0].Y >= edge[0].Y)
                        {
                            PointF[] baseEdge = (PointF[])baseLayer[i - 1];
                            face[0] = baseEdge[0];
                            face[1] = baseEdge[1];
                        }
                        else
                        {
                            face[0] = edge[0];
                            face[1] = edge[1];
                        }
                        face[2] = crossPoints[1];
                        face[3] = crossPoints[0];
                        GraphicsPath firstPath = new GraphicsPath();
                        firstPath.AddPolygon(face);
                        using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(firstPath), 0.6666667f))
                        {
                            context.FillPath(brush, firstPath);
                        }
                        context.imethod_18(pen, firstPath);
                        // The second half repeats the choice at category i and again ends on the
                        // two crossing points.
                        edge = (PointF[])lastLayer[i];
                        if (crossPoints[0].Y >= edge[0].Y)
                        {
                            PointF[] baseEdge = (PointF[])baseLayer[i];
                            face[0] = baseEdge[0];
                            face[1] = baseEdge[1];
                        }
                        else
                        {
                            face[0] = edge[0];
                            face[1] = edge[1];
                        }
                        face[2] = crossPoints[1];
                        face[3] = crossPoints[0];
                        GraphicsPath secondPath = new GraphicsPath();
                        secondPath.AddPolygon(face);
                        using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(secondPath), 0.6666667f))
                        {
                            context.FillPath(brush, secondPath);
                        }
                        context.imethod_18(pen, secondPath);
                    }
                }
            }
            // End caps: each band between layer i - 1 and layer i is closed with a quad built from
            // the two layers' edges at one end.
            for (int i = 1; i < layers.Count; i++)
            {
                acj.DataPoint point = points[i - 1];
                if (point == null)
                {
                    continue;
                }
                bqn.FillStyle fill = point.GetFill();
                using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                {
                    IList lower = (IList)layers[i - 1];
                    IList upper = (IList)layers[i];
                    PointF[] lowerEdge;
                    PointF[] upperEdge;
                    // Rotation up to 180 caps the last category, and a higher Rotation caps the
                    // first.
                    if (chartLayout.Rotation <= 180)
                    {
                        lowerEdge = (PointF[])lower[lower.Count - 1];
                        upperEdge = (PointF[])upper[upper.Count - 1];
                    }
                    else
                    {
                        lowerEdge = (PointF[])lower[0];
                        upperEdge = (PointF[])upper[0];
                    }
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(new PointF[] { lowerEdge[0], lowerEdge[1], upperEdge[1], upperEdge[0] });
                    using (Brush brush = Charting.Fills.FillHelper.CreateFadedBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(path), 0.5f))
                    {
                        context.FillPath(brush, path);
                    }
                    context.imethod_18(pen, path);
                }
            }
            // Long faces: each band is one polygon made of its lower layer's edges forward and its
            // upper layer's edges reversed, filled unfaded.
            for (int i = 1; i < layers.Count; i++)
            {
                acj.DataPoint point = points[i - 1];
                if (point == null)
                {
                    continue;
                }
                bqn.FillStyle fill = point.GetFill();
                using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                {
                    IList lower = (IList)layers[i - 1];
                    IList upper = (IList)layers[i];
                    // The polygon is sized from the upper layer. Lower edges with no upper partner
                    // are skipped.
                    int length = upper.Count * 2;
                    PointF[] polygon = new PointF[length];
                    for (int j = 0; j < lower.Count; j++)
                    {
                        if (upper.Count <= j)
                        {
                            continue;
                        }
                        PointF[] lowerEdge = (PointF[])lower[j];
                        PointF[] upperEdge = (PointF[])upper[j];
                        // Back edges (index 1) are used when Rotation is above 90 up to 270 or
                        // above 360, and front edges (index 0) otherwise.
                        if ((chartLayout.Rotation > 90) && (chartLayout.Rotation != 360) && ((chartLayout.Rotation <= 270) || (chartLayout.Rotation >= 360)))
                        {
                            polygon[j] = lowerEdge[1];
                            polygon[(length - j) - 1] = upperEdge[1];
                        }
                        else
                        {
                            polygon[j] = lowerEdge[0];
                            polygon[(length - j) - 1] = upperEdge[0];
                        }
                    }
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(polygon);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(fill, GraphicsUtilities.GraphicsHelper.GetBounds(path)))
                    {
                        context.FillPath(brush, path);
                    }
                    context.imethod_18(pen, path);
                }
            }
        }

        /// <summary>
        /// Reports whether the upper layer lies above the lower one on screen, meaning a smaller Y,
        /// at both index - 1 and index on the front edge. A missing upper edge at index counts as
        /// true.
        /// </summary>
        private static bool IsBelow(IList upper, IList lower, int index)
        {
            if (upper.Count <= index)
            {
                return true;
            }
            PointF upperPrevious = ((PointF[])upper[index - 1])[0];
            PointF upperCurrent = ((PointF[])upper[index])[0];
            PointF lowerPrevious = ((PointF[])lower[index - 1])[0];
            PointF lowerCurrent = ((PointF[])lower[index])[0];
            if ((upperPrevious.Y < lowerPrevious.Y) && (upperCurrent.Y < lowerCurrent.Y))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Intersects the upper and lower layers' front edges (index 0) and back edges (index 1)
        /// over the span from index - 1 to index. Both crossing points are returned, but the result
        /// reflects only the front crossing. A missing upper edge returns false with both points
        /// left at 0,0.
        /// </summary>
        private static bool TryGetCrossPoints(IList upper, IList lower, int index, out PointF[] crossPoints)
        {
            crossPoints = new PointF[2];
            if (upper.Count <= index)
            {
                return false;
            }
            PointF p1 = ((PointF[])upper[index - 1])[0];
            PointF p2 = ((PointF[])upper[index])[0];
            PointF p3 = ((PointF[])lower[index - 1])[0];
            PointF p4 = ((PointF[])lower[index])[0];
            PointF frontCross;
            bool crosses = TryGetIntersection(p1, p2, p3, p4, out frontCross);
            p1 = ((PointF[])upper[index - 1])[1];
            p2 = ((PointF[])upper[index])[1];
            p3 = ((PointF[])lower[index - 1])[1];
            p4 = ((PointF[])lower[index])[1];
            PointF backCross;
            TryGetIntersection(p1, p2, p3, p4, out backCross);
            crossPoints[0] = frontCross;
            crossPoints[1] = backCross;
            return crosses;
        }
    }
}
