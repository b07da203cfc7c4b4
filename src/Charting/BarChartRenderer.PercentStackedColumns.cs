/*
 * Computes the screen geometry for a series in a chart area and draws its bars or line, drop
 * lines, high-low lines, up-down bars, markers and error-bar positions through the render context.
 * Each method returns object arrays that describe the placed points. LayoutStackedBars places
 * 100%-stacked columns by category ordinal and hands time-scale category axes to
 * LayoutOverlappedBars, which places them by each category's unit offset from the axis minimum.
 * All three methods turn values into pixels the same way: the value divided by the value-axis
 * span, times the plot height. Stacking adds the same-signed values of series that come earlier in
 * a filtered series list, so that list's order sets the stacking order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Charting
{
    internal partial struct BarChartRenderer
    {
        /// <summary>
        /// Builds the line for Series among the stock-typed series of its axis group. Each value is
        /// stacked on the same-signed values of earlier stock series. The method then draws drop
        /// lines, the line, high-low lines, up-down bars and markers. The percent argument is used
        /// only as the far Y end of each drop line. It returns one object array per placed point of
        /// Series, holding the series index, point index, PointF and category axis, and leaves out
        /// points whose imethod_0() is true.
        /// </summary>
        private static ArrayList LayoutClusteredBars(Graphics2.RenderContext chart, age.ChartSeries Series, Rectangle chartRec, float percent)
        {
            unchecked
            {
                var point = new ArrayList();
                var category = Series.GetChartArea();
                // These two chart types are the filter used both to list the series for this pass
                // and to find each series' position in that list.
                var categoryScale = new[] { Stacking.ChartType.StockHighLowClose, Stacking.ChartType.StockOpenHighLowClose };
                var barType = Series.GetAxisGroup();
                var spCol = category.GetSeriesCollection();
                var barValCount = spCol.Count;
                // GapWidth is a percentage, so 150 becomes 1.5. Here it only narrows the up-down
                // bars.
                var gapWidth = Series.GapWidth / 100f;
                var axisCross = 0f;
                var categoryX = default(bgq.Axis);
                var valueY = default(bgq.Axis);
                var cateCol = default(ArrayList);
                // The axis group picks both the axis pair and the series group whose category
                // indices set the number of category slots.
                if (barType == AxisRoles.AxisGroup.Primary)
                {
                    categoryX = category.GetPrimaryCategoryAxis();
                    valueY = category.GetPrimaryValueAxis();
                    cateCol = Charting11.AxisScaleHelper.CollectCategoryIndices(category.GetSeriesCollection().GetFirstGroup(), Series.GetChartArea().vmethod_0());
                }
                else
                {
                    categoryX = category.GetSecondaryCategoryAxis();
                    valueY = category.GetSecondaryValueAxis();
                    cateCol = Charting11.AxisScaleHelper.CollectCategoryIndices(category.GetSeriesCollection().GetSecondGroup(), Series.GetChartArea().vmethod_0());
                }
                if (!valueY.IsPlotOrderReversed)
                {
                    // The vertical pixel where value zero lies. Example: Y=10, Height=200,
                    // Max=100, Min=-100 gives 10 + 100/200*200 = 110.
                    axisCross = ((float)chartRec.Y) + (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
                }
                else
                {
                    // For a reversed value axis the same distance is measured up from the bottom
                    // edge. With Bottom=210 and the same axis, the result is again 110.
                    axisCross = ((float)chartRec.Bottom) - (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
                }
                var doDropLines = Series.HasDropLines;
                var dropLines = Series.GetDropLineStyle();
                var upLines = Series.GetHighLowLineStyle();
                var backDownBar = Series.GetDownBarsFill();
                var backUpBar = Series.GetUpBarsFill();
                // The category count comes from the collected category index list, not from the
                // point count of any one series.
                var cateNum = cateCol.Count;
                var unit = categoryX.BaseUnitScale;
                var min = (int)categoryX.MinValue;
                var max = (int)categoryX.MaxValue;
                var cateBarCount = 0;
                // Without between-category spacing, the slot count is the unit difference from min
                // to max. A difference of 0 is raised to 1 so that cateWidth stays finite.
                if (!categoryX.AxisBetweenCategories && !category.IsDataTableShown)
                {
                    cateBarCount = (App.Charting.AxisLabelLayout.GetUnitDifference(unit, max, min, Series.GetChartArea().vmethod_0()));
                    if (cateBarCount == 0)
                        cateBarCount = 1;
                }
                else
                {
                    // With between-category spacing, or when a data table is shown, one extra slot
                    // is added so that each category gets a full slot. The points are then shifted
                    // half a slot.
                    cateBarCount = (App.Charting.AxisLabelLayout.GetUnitDifference(unit, max, min, Series.GetChartArea().vmethod_0()) + 1);
                }
                // The pixel width of one base unit. For example, a width of 400 over 4 slots gives
                // 100.
                var cateWidth = (double)chartRec.Width / cateBarCount;
                // This is overwritten for every non-null point, so the up-down bars use the width
                // measured at the last non-null point of the last processed series.
                var lastBarWidth = 0f;
                // Holds one list of screen points per processed series. The category pass below
                // reads them for the high-low lines and up-down bars.
                var up_downPts = new ArrayList();
                var points = new ArrayList();
                var xValueList = spCol.GetFilteredSeries(barType, categoryScale);
                for (var xValueIndex = 0; xValueIndex < xValueList.Count; xValueIndex++)
                {
                    var SPTemp = (age.ChartSeries)xValueList[xValueIndex];
                    // Other series are skipped when the area isolates series, or when Series has
                    // neither up-down bars nor high-low lines. In both cases only Series itself is
                    // processed.
                    if ((category.IsSeriesIsolated() && !SPTemp.Equals(Series))
                        || (!Series.HasUpDownBars && !Series.HasHighLowLines()
                        && !SPTemp.Equals(Series)))
                    {
                        continue;
                    }
                    // The position of this series in the filtered list. The stacking loops below
                    // add only the series before it.
                    var SPCount = spCol.IndexOfFilteredSeries(SPTemp, barType, categoryScale);
                    var seriesIndex = SPTemp.GetIndex();
                    Pen barPen = null;
                    var point2 = new ArrayList();
                    for (var pointIndex = 0; pointIndex < cateNum; pointIndex++)
                    {
                        var pVal = SPTemp.GetPoints().GetPoint(pointIndex);
                        // A missing point still adds a null entry, so the lists keep one slot per
                        // category index. The marker list for Series also gets a null.
                        if (pVal == null)
                        {
                            point2.Add(null);
                            if (SPTemp.Equals(Series))
                                points.Add(null);
                            continue;
                        }
                        // Only one pen is alive at a time. After the loop the pen holds the border
                        // of the last non-null point, and that pen draws the whole line.
                        if (barPen != null)
                            barPen.Dispose();
                        barPen = Lines.LineHelper.CreateLinePen(pVal.GetBorder());
                        // The category index entry is parsed as an int, moved through
                        // GetPeriodStart, and measured in units from the axis minimum. For
                        // example, 3 units at a cateWidth of 100 puts the point 300 pixels in.
                        var gap = int.Parse(cateCol[pointIndex].ToString());
                        gap = App.Charting.AxisLabelLayout.GetPeriodStart(unit, gap, Series.GetChartArea().vmethod_0());
                        var categoryGap = App.Charting.AxisLabelLayout.GetUnitDifference(unit, gap, min, Series.GetChartArea().vmethod_0());
                        var gapWidthTemp = (float)(cateWidth * categoryGap);
                        // The width of one major-unit step that starts at this category: the unit
                        // distance from gap to gap advanced by MajorUnit, times cateWidth.
                        lastBarWidth = (float)(cateWidth * (App.Charting.AxisLabelLayout.GetUnitDifference(unit, App.Charting.AxisLabelLayout.AddDateUnits(categoryX.BaseUnitScale, categoryX.MajorUnitScale, (int)categoryX.MajorUnit, gap, Series.GetChartArea().vmethod_0()), gap, Series.GetChartArea().vmethod_0())));
                        // The half-slot shift matches the extra slot added to cateBarCount, which
                        // centers the point in its slot.
                        if (categoryX.AxisBetweenCategories || category.IsDataTableShown)
                            gapWidthTemp += (float)(cateWidth / 2);
                        var recX = 0f;
                        // A reversed category axis measures the same offset leftward from the
                        // right edge.
                        if (categoryX.IsPlotOrderReversed)
                            recX = ((float)(chartRec.X + chartRec.Width)) - gapWidthTemp;
                        else
                            recX = ((float)chartRec.X) + gapWidthTemp;
                        var pointValue = pVal.YValue;
                        var tempSum = pointValue;
                        // A non-negative value adds the positive values of earlier series at this
                        // index. A negative value adds the non-positive ones. For series values 2,
                        // 3, -1, the second series stacks to 5 and the third stays -1.
                        if (pointValue >= 0)
                        {
                            for (var SP = 0; SP < SPCount; SP++)
                            {
                                var chartExseries_1 = ((age.ChartSeries)xValueList[SP]).GetPoints().GetPoint(pointIndex);
                                if (chartExseries_1 != null)
                                {
                                    var number3 = chartExseries_1.YValue;
                                    if (number3 > 0)
                                        tempSum += number3;
                                }
                            }
                        }
                        else
                        {
                            for (var SP_2 = 0; SP_2 < SPCount; SP_2++)
                            {
                                var chartExseries_3 = ((age.ChartSeries)xValueList[SP_2]).GetPoints().GetPoint(pointIndex);
                                if (chartExseries_3 != null)
                                {
                                    var number4 = chartExseries_3.YValue;
                                    if (number4 <= 0)
                                        tempSum += number4;
                                }
                            }
                        }
                        // The stacked magnitude in pixels, without sign. The sign of pointValue
                        // decides the direction below.
                        var recY = (float)Math.Abs(tempSum) / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                        var chartLabels = Series.GetYErrorBar();
                        // Error-bar geometry is worked out only when an error bar exists and its
                        // display type is not None.
                        if (chartLabels != null && chartLabels.DisplayType != bcj.DisplayMode.None)
                        {
                            var pos = new PointF(recX, axisCross);
                            var min3 = 0d;
                            var max6 = 0d;
                            var heightMinus = 0f;
                            var heightPlus = 0f;
                            // The amounts and the shift are skipped when imethod_0() is true for
                            // the point, so the position then stays on the axis crossing with zero
                            // heights.
                            if (chartLabels != null && !pVal.imethod_0())
                            {
                                switch (chartLabels.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        // Custom amounts are looked up per point index. An index
                                        // beyond the supplied lists gives 0.
                                        min3 = (chartLabels.MinusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.MinusValue[pointIndex]) : 0;
                                        max6 = (chartLabels.PlusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.PlusValue[pointIndex]) : 0;
                                        break;
                                    case ErrorKinds.ErrorBarType.FixedValue:
                                        min3 = chartLabels.Amount;
                                        max6 = min3;
                                        break;
                                    case ErrorKinds.ErrorBarType.Percent:
                                        // A percent error bar is a share of the point's own value.
                                        // For example, Amount 10 on a value of 50 gives 5 in each
                                        // direction.
                                        min3 = chartLabels.Amount * Math.Abs(pointValue) / 100;
                                        max6 = min3;
                                        break;
                                }
                                // Error amounts go from value units to pixels with the same
                                // span-to-height ratio that is used for the bars.
                                heightMinus = (float)min3 / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                                heightPlus = (float)max6 / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                                // Moves the anchor from the axis crossing to the stacked end. It
                                // moves up for positive values on a normal axis and in the
                                // opposite direction when the axis is reversed.
                                if (!valueY.IsPlotOrderReversed)
                                    if (pointValue < 0)
                                        pos.Y += recY;
                                    else
                                        pos.Y -= recY;
                                else
                                    if (pointValue < 0)
                                    pos.Y -= recY;
                                else
                                    pos.Y += recY;
                            }
                            // Only the series being laid out sets its error-bar position. Other
                            // stock series are used only for their points.
                            if (SPTemp.Equals(Series) && !pVal.imethod_0())
                                chartLabels.SetPosition(pos, heightMinus, heightPlus);
                        }
                        // Turns the pixel magnitude into an absolute Y on the side of the axis
                        // crossing that matches the sign and the axis direction.
                        if (!valueY.IsPlotOrderReversed)
                        {
                            if (pointValue < 0)
                                recY = axisCross + recY;
                            else
                                recY = axisCross - recY;
                        }
                        else
                        {
                            if (pointValue < 0)
                                recY = axisCross - recY;
                            else
                                recY = axisCross + recY;
                        }
                        var linePoint = new PointF(recX, recY);
                        // The first point is appended directly. Later points go through
                        // InsertPointSorted, which is given the category axis direction.
                        if (point2.Count == 0)
                            point2.Add(linePoint);
                        else
                            InsertPointSorted(linePoint, point2, categoryX.IsPlotOrderReversed);
                        if (SPTemp.Equals(Series))
                        {
                            // The drop line runs vertically from the point to the Y given by the
                            // percent argument.
                            if (doDropLines)
                                Lines.LineHelper.DrawLine(chart, recX, recY, recX, percent, dropLines);
                            points.Add(linePoint);
                            // Points whose imethod_0() is true still count toward the line and the
                            // markers, but they get no entry in the returned list.
                            if (!pVal.imethod_0())
                            {
                                var dropObj = new object[] { seriesIndex, pointIndex, linePoint, categoryX };
                                point.Add(dropObj);
                            }
                        }
                    }
                    // The line is drawn once per series, after all of its points have been placed.
                    // If no point was non-null, the series line format supplies the pen.
                    if (SPTemp.Equals(Series))
                    {
                        if (barPen == null)
                            barPen = Lines.LineHelper.CreateLinePen(SPTemp.GetLineFormat());
                        DrawLine(chart, SPTemp, point2, barPen, chartRec);
                    }
                    if (barPen != null)
                        barPen.Dispose();
                    // Every processed series, Series included, adds its point list. This is the
                    // data for the per-category pass.
                    up_downPts.Add(point2);
                }
                // The per-category pass reads the same index from each series' list to find the
                // vertical extent and the first and last values.
                for (var cateIndex = 0; cateIndex < cateNum; cateIndex++)
                {
                    var hasMax = false;
                    var hasMin = false;
                    var maxY = 0f;
                    var minY = 0f;
                    var lineX = 0f;
                    var hasFirst = false;
                    var hasLast = false;
                    var firstY = 0f;
                    var lastY = 0f;
                    for (var listIndex = 0; listIndex < up_downPts.Count; listIndex++)
                    {
                        var seriesPts = (ArrayList)up_downPts[listIndex];
                        if (seriesPts.Count > cateIndex && seriesPts[cateIndex] != null)
                        {
                            var seriesPt = (PointF)seriesPts[cateIndex];
                            lineX = seriesPt.X;
                            // maxY holds the larger screen Y and minY the smaller, and both start
                            // from the first two points found. For example, Ys of 50, 80 and 30
                            // end with maxY=80 and minY=30.
                            if (!hasMax)
                            {
                                maxY = seriesPt.Y;
                                hasMax = true;
                            }
                            else if (!hasMin)
                            {
                                if (maxY < seriesPt.Y)
                                {
                                    minY = maxY;
                                    maxY = seriesPt.Y;
                                    hasMin = true;
                                }
                                else
                                {
                                    minY = seriesPt.Y;
                                    hasMin = true;
                                }
                            }
                            else
                            {
                                if (maxY < seriesPt.Y)
                                    maxY = seriesPt.Y;
                                if (minY > seriesPt.Y)
                                    minY = seriesPt.Y;
                            }
                            // firstY comes only from the first list. lastY comes only from the
                            // last list. With a single list, hasLast never becomes true.
                            if (listIndex == 0)
                            {
                                firstY = seriesPt.Y;
                                hasFirst = true;
                            }
                            else if (listIndex == up_downPts.Count - 1)
                            {
                                lastY = seriesPt.Y;
                                hasLast = true;
                            }
                        }
                    }
                    // A high-low line needs at least two points. It is drawn only when
                    // ClipValuesToRect returns true, and the adjusted ref coordinates are used.
                    if (Series.HasHighLowLines() && hasMax)
                    {
                        if (hasMin && ClipValuesToRect(valueY.GetMajorTickLength(), chartRec, ref lineX, ref maxY, ref lineX, ref minY))
                            Lines.LineHelper.DrawLine(chart, lineX, maxY, lineX, minY, upLines);
                    }
                    // Up-down bars need a value from both the first and the last series list, so a
                    // single processed series never gets one.
                    if (Series.HasUpDownBars && hasFirst && hasLast)
                    {
                        // The bar width is the major-step width divided by 1 plus the gap
                        // fraction. For example, 60 pixels with a gap of 1.5 gives 24, truncated
                        // to an int.
                        var barWidth = (int)(lastBarWidth / (1f + gapWidth));
                        var bar = default(RectangleF);
                        // When the first series' Y is above or equal to the last series' Y on
                        // screen, the up-bar fill is used. Otherwise the down-bar fill is used,
                        // and the box always spans between the two Ys.
                        if (firstY <= lastY)
                        {
                            bar.Width = barWidth;
                            bar.Height = lastY - firstY;
                            bar.X = lineX - bar.Width / 2f;
                            bar.Y = firstY;
                            DrawFilledBox(chart, backUpBar, bar);
                        }
                        else
                        {
                            bar.Width = barWidth;
                            bar.Height = firstY - lastY;
                            bar.X = lineX - bar.Width / 2f;
                            bar.Y = lastY;
                            DrawFilledBox(chart, backDownBar, bar);
                        }
                    }
                }
                // Markers are drawn from the list of Series' points, which includes null entries
                // for missing categories.
                DrawMarkers(chart, Series, points, chartRec);
                return point;
            }
        }
        /// <summary>
        /// Lays out one 100%-stacked column series. Each bar's height is its share of the sum of
        /// absolute values across the group at that index. Time-scale category axes are handed to
        /// LayoutOverlappedBars. Each drawn bar is clipped to chartRec, and the method returns
        /// object arrays of the series index, point index, rectangle, category axis and a side
        /// flag. Bars narrower than about a third of full width are skipped.
        /// </summary>
        internal static ArrayList LayoutStackedBars(Graphics2.RenderContext chart, age.ChartSeries Series, Rectangle chartRec, int maxCount)
        {
            unchecked
            {
                var category = Series.GetChartArea();
                var categoryX = default(bgq.Axis);
                var valueY = default(bgq.Axis);
                var dataCol = 0;
                var type = Series.GetAxisGroup();
                var match = Stacking.ChartType.Column100PercentStacked;
                var spCol = category.GetSeriesCollection();
                if (type == AxisRoles.AxisGroup.Primary)
                {
                    categoryX = category.GetPrimaryCategoryAxis();
                    valueY = category.GetPrimaryValueAxis();
                    // dataCol is the number of 100%-stacked column series on this axis group. It
                    // sets how many bar widths share one category slot.
                    dataCol = spCol.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary, match);
                }
                else
                {
                    categoryX = category.GetSecondaryCategoryAxis();
                    valueY = category.GetSecondaryValueAxis();
                    dataCol = spCol.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary, match);
                }
                // Time-scale axes need date-based slot offsets, so that layout is done entirely by
                // LayoutOverlappedBars.
                if (categoryX.CategoryType == Categories.AxisCategoryType.TimeScale)
                    return LayoutOverlappedBars(chart, Series, chartRec);
                var axisCross = 0f;
                if (!valueY.IsPlotOrderReversed)
                {
                    axisCross = ((float)chartRec.Y) + (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
                }
                else
                {
                    axisCross = ((float)chartRec.Bottom) - (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
                }
                // Overlap and GapWidth are percentages turned into fractions. An overlap of 100
                // makes every series in the group share the same horizontal band.
                var overspace = Series.Overlap / 100f;
                var gapWidth = Series.GapWidth / 100f;
                var array = new ArrayList();
                var cateCount = 0;
                // The category count is maxCount, unless categoryX.yob is true, in which case the
                // axis maximum is used.
                var number = maxCount;
                if (categoryX.yob)
                    number = (int)categoryX.MaxValue;
                // When categories sit on tick marks, N categories span N-1 intervals. For example,
                // 5 categories give 4, and a result of 0 is raised to 1.
                if (!categoryX.AxisBetweenCategories && !category.IsDataTableShown)
                {
                    cateCount = number - 1;
                    if (cateCount == 0)
                        cateCount = 1;
                }
                else
                    cateCount = number;
                var barWidth = (double)chartRec.Width / cateCount;
                float seriesWidth = 0;
                var matchType = new[] { match };
                var matchTypes = new[] { match };
                var SPCol = spCol.GetFilteredSeries(type, matchType);
                // When the index lookup gives -1, an empty list is returned and nothing is drawn.
                var SPCount = spCol.IndexOfFilteredSeries(Series, type, matchTypes);
                if (SPCount == -1)
                    return array;
                var seriesIndex = Series.GetIndex();
                var axisCross2 = Series.GetPoints();
                var pointArray = new ArrayList();
                for (var pointIndex = 0; pointIndex < axisCross2.Count; pointIndex++)
                {
                    var pVal = axisCross2.GetPoint(pointIndex);
                    // A missing point draws nothing. ConnectSeriesLines is still called, with an
                    // empty list.
                    if (pVal == null)
                    {
                        ConnectSeriesLines(chart, Series, ref pointArray, new ArrayList());
                        continue;
                    }
                    // The width of one bar. Example: slot 100, dataCol 3, overlap 0, gap 1.0 gives
                    // 100/(3+1) = 25, and the gap share is also 25.
                    var gapWidthTemp = (float)barWidth / (dataCol - overspace * (dataCol - 1) + gapWidth);
                    var overlaidBarWidth = gapWidthTemp * overspace;
                    var gapBarWidth = gapWidthTemp * gapWidth;
                    // The horizontal offset of this series within the slot: its position times the
                    // part of a bar that is not overlapped. For example, position 2 gives 2*25 =
                    // 50.
                    seriesWidth = Convert.ToSingle(SPCount) * (gapWidthTemp - overlaidBarWidth);
                    // In the example above, point i starts at 100*i + 12.5 + 50.
                    var recX = ((float)barWidth * pointIndex) + (gapBarWidth / 2) + seriesWidth;
                    // Categories on tick marks center each slot on its tick, so the slot start
                    // moves back half a slot.
                    if (!categoryX.AxisBetweenCategories
                        && !category.IsDataTableShown)
                        recX -= (float)(barWidth / 2);
                    // The mirrored left edge also subtracts the bar width, so the bar covers the
                    // mirrored span. For example, X=0, Width=400, an offset of 62.5 and a bar
                    // width of 25 give 312.5.
                    if (categoryX.IsPlotOrderReversed)
                        recX = ((float)chartRec.X) + ((float)chartRec.Width) - recX - gapWidthTemp;
                    else
                        recX = ((float)chartRec.X) + recX;
                    var array2 = new ArrayList();
                    var pointValue = pVal.YValue;
                    var tempSum = pointValue;
                    // As in the other methods, only earlier series with the same sign are added.
                    // The bar's far end therefore sits at the cumulative total.
                    if (pointValue >= 0)
                    {
                        for (var SP = 0; SP < SPCount; SP++)
                        {
                            var chartExseries_1 = ((age.ChartSeries)SPCol[SP]).GetPoints().GetPoint(pointIndex);
                            if (chartExseries_1 != null)
                            {
                                var number3 = chartExseries_1.YValue;
                                if (number3 > 0)
                                    tempSum += number3;
                            }
                        }
                    }
                    else
                    {
                        for (var SP_2 = 0; SP_2 < SPCount; SP_2++)
                        {
                            var chartExseries_3 = ((age.ChartSeries)SPCol[SP_2]).GetPoints().GetPoint(pointIndex);
                            if (chartExseries_3 != null)
                            {
                                var number4 = chartExseries_3.YValue;
                                if (number4 <= 0)
                                    tempSum += number4;
                            }
                        }
                    }
                    // The magnitudes of every series in the group at this index, later series
                    // included, form the 100% base. For example, values 2, 3 and -1 give 6.
                    var sumPercent = 0d;
                    for (var sumIndex = 0; sumIndex < SPCol.Count; sumIndex++)
                    {
                        var sumPoint = ((age.ChartSeries)SPCol[sumIndex]).GetPoints().GetPoint(pointIndex);
                        if (sumPoint != null)
                        {
                            var sumValue = sumPoint.YValue;
                            sumPercent += Math.Abs(sumValue);
                        }
                    }
                    // A group whose sum of magnitudes is zero gets no bar, no returned entry and
                    // no ConnectSeriesLines call for this index.
                    if (sumPercent != 0 && sumPercent != 0)
                    {
                        // Heights are taken as percentages before pixel scaling. Example: value 3
                        // of a base of 6 is 50%. On a 0 to 100 axis with Height 200, topY is 100
                        // pixels, and a cumulative 5 makes recY 166.67 pixels.
                        var topY = (float)Math.Abs(pointValue) * 100f / (float)sumPercent / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                        var recY = (float)Math.Abs(tempSum) * 100f / (float)sumPercent / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                        var noValue = false;
                        // A zero share draws no bar, but it can still produce a returned entry and
                        // a series-line rectangle.
                        if (topY == 0)
                            noValue = true;
                        var chartLabels = Series.GetYErrorBar();
                        if (chartLabels != null && chartLabels.DisplayType != bcj.DisplayMode.None)
                        {
                            // The error-bar anchor starts horizontally centered on the bar at the
                            // axis crossing.
                            var pos = new PointF(recX + gapWidthTemp / 2, axisCross);
                            var min = 0d;
                            var max = 0d;
                            var heightMinus = 0f;
                            var heightPlus = 0f;
                            if (chartLabels != null)
                            {
                                switch (chartLabels.Type)
                                {
                                    case ErrorKinds.ErrorBarType.Custom:
                                        min = (chartLabels.MinusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.MinusValue[pointIndex]) : 0;
                                        max = (chartLabels.PlusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.PlusValue[pointIndex]) : 0;
                                        break;
                                    case ErrorKinds.ErrorBarType.FixedValue:
                                        min = chartLabels.Amount;
                                        max = min;
                                        break;
                                    case ErrorKinds.ErrorBarType.Percent:
                                        min = chartLabels.Amount * Math.Abs(pointValue) / 100;
                                        max = min;
                                        break;
                                }
                                // Error amounts are rescaled to percentage points of the same
                                // base. For example, 5 on a base of 200 becomes 2.5.
                                max = max * 100 / sumPercent;
                                min = min * 100 / sumPercent;
                                heightMinus = (float)min / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                                heightPlus = (float)max / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                                // Zero values move in the same direction as negative values here,
                                // from the crossing by the cumulative height.
                                if (!valueY.IsPlotOrderReversed)
                                    if (pointValue <= 0)
                                        pos.Y += recY;
                                    else
                                        pos.Y -= recY;
                                else
                                    if (pointValue <= 0)
                                    pos.Y -= recY;
                                else
                                    pos.Y += recY;
                            }
                            chartLabels.SetPosition(pos, heightMinus, heightPlus);
                        }
                        // For positive values on a normal axis, the top edge is the cumulative
                        // end. For negative values it is the cumulative end minus the bar's own
                        // height, so the rectangle covers only this series' segment.
                        if (!valueY.IsPlotOrderReversed)
                        {
                            if (pointValue < 0)
                                recY = axisCross + recY - topY;
                            else
                                recY = axisCross - recY;
                        }
                        else
                        {
                            if (pointValue < 0)
                                recY = axisCross - recY;
                            else
                                recY = axisCross + recY - topY;
                        }
                        // Together with the +1 below, the height is topY + 1, or exactly topY when
                        // IsVisible() holds on the point's format.
                        if (pVal.GetBorder().IsVisible())
                            topY--;
                        // The rectangle is topY tall plus the one-pixel adjustment that is
                        // described above.
                        var draw = new RectangleF(recX, recY, gapWidthTemp, topY + 1);
                        // The part above the plot top is cut off, and the rectangle keeps its
                        // bottom edge.
                        if (draw.Y < chartRec.Y)
                        {
                            draw.Height -= chartRec.Y - draw.Y;
                            draw.Y = (float)chartRec.Y;
                        }
                        // A bottom overrun of up to one pixel is allowed. Past that, the height is
                        // cut back to the plot bottom.
                        if (draw.Bottom > chartRec.Bottom + 1)
                            draw.Height -= draw.Bottom - chartRec.Bottom;
                        // Horizontal trimming and drawing happen only when the bar overlaps the
                        // plot horizontally. Only one side is trimmed.
                        if (draw.Right >= chartRec.X && draw.Left <= chartRec.Right)
                        {
                            if (draw.X < chartRec.X)
                            {
                                draw.Width -= chartRec.X - draw.X;
                                draw.X = (float)chartRec.X;
                            }
                            else if (draw.Right > chartRec.Right)
                                draw.Width -= draw.Right - chartRec.Right;
                            // Bars trimmed to less than about a third of full width are skipped.
                            // For a width of 31, the trimmed width plus 1 must reach 10.
                            if ((draw.Width + 1) >= (gapWidthTemp - 1) / 3)
                            {
                                // The bar colour is the palette entry at this series' index. The
                                // palette is chosen by UsesStylePalette().
                                if (!noValue)
                                    DrawBar(chart, pVal, draw, category.GetPalette(Series.UsesStylePalette()).GetColor(seriesIndex), axisCross, valueY);
                                // The last element is true when the rectangle's center lies above
                                // the axis crossing, or when the value is zero on a non-reversed
                                // axis.
                                var dropObj = new object[] { seriesIndex, pointIndex, draw, categoryX, !(draw.Y + draw.Height / 2 >= axisCross)
                                    || (pointValue == 0 && !valueY.IsPlotOrderReversed)
                                    };
                                // Points whose imethod_0() is true are still drawn, but they get
                                // no returned entry.
                                if (!pVal.imethod_0())
                                {
                                    array.Add(dropObj);
                                }
                                // Series-line data goes in pairs: the clipped rectangle, then the
                                // same side flag that the returned entry uses.
                                if (Series.HasSeriesLines)
                                {
                                    array2.Add(draw);
                                    array2.Add(!(draw.Y + draw.Height / 2 >= axisCross)
                                    || (pointValue == 0 && !valueY.IsPlotOrderReversed)
                                    );
                                }
                            }
                        }
                        // Called once per index that has a non-zero base, with the rectangle and
                        // flag pair, or with an empty list when the bar was skipped or series
                        // lines are off.
                        ConnectSeriesLines(chart, Series, ref pointArray, array2);
                    }
                }
                return array;
            }
        }
        /// <summary>
        /// Lays out one 100%-stacked column series on a time-scale category axis. Each bar is
        /// placed by its category's unit offset from the axis minimum rather than by ordinal
        /// position. The stacking, 100% scaling, error bars, clipping and return entries follow
        /// LayoutStackedBars. Here, bars are drawn only for points whose imethod_0() is false.
        /// </summary>
        private static ArrayList LayoutOverlappedBars(Graphics2.RenderContext chart, age.ChartSeries Series, Rectangle chartRec)
        {
            var category = Series.GetChartArea();
            var barType = Series.GetAxisGroup();
            var match = Stacking.ChartType.Column100PercentStacked;
            var spCol = category.GetSeriesCollection();
            var overspace = Series.Overlap / 100f;
            var gapWidth = Series.GapWidth / 100f;
            var categoryX = default(bgq.Axis);
            var valueY = default(bgq.Axis);
            var labelCol = default(ArrayList);
            var dataCol = 0;
            if (barType == AxisRoles.AxisGroup.Primary)
            {
                categoryX = category.GetPrimaryCategoryAxis();
                valueY = category.GetPrimaryValueAxis();
                dataCol = spCol.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary, match);
                // The collected category indices set both the number of points visited and each
                // point's date offset.
                labelCol = Charting11.AxisScaleHelper.CollectCategoryIndices(category.GetSeriesCollection().GetFirstGroup(), Series.GetChartArea().vmethod_0());
            }
            else
            {
                categoryX = category.GetSecondaryCategoryAxis();
                valueY = category.GetSecondaryValueAxis();
                dataCol = spCol.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary, match);
                labelCol = Charting11.AxisScaleHelper.CollectCategoryIndices(category.GetSeriesCollection().GetSecondGroup(), Series.GetChartArea().vmethod_0());
            }
            var axisCross = 0f;
            if (!valueY.IsPlotOrderReversed)
            {
                axisCross = ((float)chartRec.Y) + (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
            }
            else
            {
                axisCross = ((float)chartRec.Bottom) - (((float)valueY.MaxValue) / ((float)(valueY.MaxValue - valueY.MinValue)) * chartRec.Height);
            }
            var array = new ArrayList();
            var cateNum = labelCol.Count;
            var unit = categoryX.BaseUnitScale;
            var min = (int)categoryX.MinValue;
            var max = (int)categoryX.MaxValue;
            var cateBarCount = 0;
            // The slot count follows the same rule as in LayoutClusteredBars: the unit difference,
            // plus one when categories sit between ticks. A result of 0 is raised to 1.
            if (!categoryX.AxisBetweenCategories && !category.IsDataTableShown)
            {
                cateBarCount = (App.Charting.AxisLabelLayout.GetUnitDifference(unit, max, min, Series.GetChartArea().vmethod_0()));
                if (cateBarCount == 0)
                    cateBarCount = 1;
            }
            else
            {
                cateBarCount = (App.Charting.AxisLabelLayout.GetUnitDifference(unit, max, min, Series.GetChartArea().vmethod_0()) + 1);
            }
            var cateWidth = (double)chartRec.Width / cateBarCount;
            var draw2 = new ArrayList();
            for (var pointIndex = 0; pointIndex < cateNum; pointIndex++)
            {
                var pointValue2 = Series.GetPoints().GetPoint(pointIndex);
                // The bar width formula matches LayoutStackedBars, with the date slot width in
                // place of the ordinal slot width.
                var barWidth = (float)(cateWidth / (dataCol - overspace * (dataCol - 1) + gapWidth));
                var overlaidBarWidth = barWidth * overspace;
                var gapBarWidth = barWidth * gapWidth;
                // The category entry is parsed as an int, moved through GetPeriodStart, and
                // measured in units from the axis minimum. That unit count times cateWidth is the
                // slot start.
                var barGapText = labelCol[pointIndex].ToString();
                var barGap = int.Parse(barGapText);
                barGap = App.Charting.AxisLabelLayout.GetPeriodStart(unit, barGap, Series.GetChartArea().vmethod_0());
                var barGapCount = App.Charting.AxisLabelLayout.GetUnitDifference(unit, barGap, min, Series.GetChartArea().vmethod_0());
                var barOfGap = (float)(cateWidth * barGapCount);
                // Here the half-slot shift goes backward when categories sit on ticks.
                // LayoutClusteredBars shifts forward when they sit between ticks.
                if (!categoryX.AxisBetweenCategories && !category.IsDataTableShown)
                    barOfGap -= (float)(cateWidth / 2);
                var recX = 0f;
                // Half the gap and one pixel go in from the slot edge. The reversed branch also
                // subtracts the bar width, so the mirrored rectangle starts at its left edge.
                if (categoryX.IsPlotOrderReversed)
                    recX = ((float)(chartRec.X + chartRec.Width)) - barOfGap - ((float)gapBarWidth / 2) - barWidth - 1;
                else
                    recX = ((float)chartRec.X) + barOfGap + ((float)gapBarWidth / 2) + 1;
                var SPCol = spCol.GetFilteredSeries(barType, new[] { match });
                var pointCol = spCol.IndexOfFilteredSeries(Series, barType, new[] { match });
                // The series lookup is repeated every point. A result of -1 returns a new empty
                // list, even if entries were already collected.
                if (pointCol == -1)
                    return new ArrayList();
                var seriesIdx = Series.GetIndex();
                // The bar moves along by its series position times the bar width that is not
                // overlapped, toward the left when the axis is reversed.
                if (categoryX.IsPlotOrderReversed)
                    recX = recX - pointCol * (barWidth - overlaidBarWidth);
                else
                    recX = recX + pointCol * (barWidth - overlaidBarWidth);
                var point = new ArrayList();
                // A missing point adds nothing, so an empty list reaches ConnectSeriesLines below.
                if (pointValue2 != null)
                {
                    var pointValue = pointValue2.YValue;
                    var tempSum = pointValue;
                    var sumPercent = 0d;
                    if (pointValue >= 0)
                    {
                        // Only series before this one in the filtered list are stacked, and only
                        // those with the same sign.
                        for (var SP = 0; SP < pointCol; SP++)
                        {
                            var chartExseries_1 = ((age.ChartSeries)SPCol[SP]).GetPoints().GetPoint(pointIndex);
                            if (chartExseries_1 != null)
                            {
                                var number3 = chartExseries_1.YValue;
                                if (number3 > 0)
                                    tempSum += number3;
                            }
                        }
                    }
                    else
                    {
                        for (var SP_2 = 0; SP_2 < pointCol; SP_2++)
                        {
                            var chartExseries_3 = ((age.ChartSeries)SPCol[SP_2]).GetPoints().GetPoint(pointIndex);
                            if (chartExseries_3 != null)
                            {
                                var number4 = chartExseries_3.YValue;
                                if (number4 <= 0)
                                    tempSum += number4;
                            }
                        }
                    }
                    for (var sumIndex = 0; sumIndex < SPCol.Count; sumIndex++)
                    {
                        var sumPoint = ((age.ChartSeries)SPCol[sumIndex]).GetPoints().GetPoint(pointIndex);
                        if (sumPoint != null)
                        {
                            var sumValue = sumPoint.YValue;
                            sumPercent += Math.Abs(sumValue);
                        }
                    }
                    // A zero base skips the rest of the iteration, including the
                    // ConnectSeriesLines call.
                    if (sumPercent == 0 || sumPercent == 0)
                        continue;
                    // The same percentage scaling as LayoutStackedBars. The segment height and the
                    // cumulative height are both shares of the group's total magnitude.
                    var topY = (float)Math.Abs(pointValue) * 100f / (float)sumPercent / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                    var recY = (float)Math.Abs(tempSum) * 100f / (float)sumPercent / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                    var noValue = false;
                    if (topY == 0)
                        noValue = true;
                    var chartLabels = Series.GetYErrorBar();
                    // Unlike LayoutStackedBars, the error-bar position is also skipped when
                    // imethod_0() is true for the point.
                    if (chartLabels != null && chartLabels.DisplayType != bcj.DisplayMode.None && !pointValue2.imethod_0())
                    {
                        var pos = new PointF(recX + barWidth / 2, axisCross);
                        var min3 = 0d;
                        var max6 = 0d;
                        var heightMinus = 0f;
                        var heightPlus = 0f;
                        if (chartLabels != null)
                        {
                            switch (chartLabels.Type)
                            {
                                case ErrorKinds.ErrorBarType.Custom:
                                    min3 = (chartLabels.MinusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.MinusValue[pointIndex]) : 0;
                                    max6 = (chartLabels.PlusValue.Count > pointIndex) ? chartLabels.GetNumericValue(chartLabels.PlusValue[pointIndex]) : 0;
                                    break;
                                case ErrorKinds.ErrorBarType.FixedValue:
                                    min3 = chartLabels.Amount;
                                    max6 = min3;
                                    break;
                                case ErrorKinds.ErrorBarType.Percent:
                                    min3 = chartLabels.Amount * Math.Abs(pointValue) / 100;
                                    max6 = min3;
                                    break;
                            }
                            // Error amounts are rescaled to percentage points of the base before
                            // they are turned into pixels.
                            max6 = max6 * 100 / sumPercent;
                            min3 = min3 * 100 / sumPercent;
                            heightMinus = (float)min3 / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                            heightPlus = (float)max6 / (float)(valueY.MaxValue - valueY.MinValue) * chartRec.Height;
                            if (!valueY.IsPlotOrderReversed)
                                if (pointValue <= 0)
                                    pos.Y += recY;
                                else
                                    pos.Y -= recY;
                            else
                                if (pointValue <= 0)
                                pos.Y -= recY;
                            else
                                pos.Y += recY;
                        }
                        chartLabels.SetPosition(pos, heightMinus, heightPlus);
                    }
                    // The top edge is placed as in LayoutStackedBars, so negative segments hang
                    // below the earlier negative total.
                    if (!valueY.IsPlotOrderReversed)
                    {
                        if (pointValue < 0)
                            recY = axisCross + recY - topY;
                        else
                            recY = axisCross - recY;
                    }
                    else
                    {
                        if (pointValue < 0)
                            recY = axisCross - recY;
                        else
                            recY = axisCross + recY - topY;
                    }
                    // The same height adjustment as LayoutStackedBars: one pixel less when the
                    // border is visible, and the +1 is added back below.
                    if (pointValue2.GetBorder().IsVisible())
                        topY--;
                    var array2 = new RectangleF(recX, recY, barWidth, topY + 1);
                    // Clipping matches LayoutStackedBars. The top is cut to the plot, and a bottom
                    // overrun over one pixel is cut.
                    if (array2.Y < chartRec.Y)
                    {
                        array2.Height -= chartRec.Y - array2.Y;
                        array2.Y = (float)chartRec.Y;
                    }
                    if (array2.Bottom > chartRec.Bottom + 1)
                        array2.Height -= array2.Bottom - chartRec.Bottom;
                    // Only bars that overlap the plot horizontally are trimmed and considered, and
                    // only one side is trimmed.
                    if (array2.Right >= chartRec.X && array2.Left <= chartRec.Right)
                    {
                        if (array2.X < chartRec.X)
                        {
                            array2.Width -= chartRec.X - array2.X;
                            array2.X = (float)chartRec.X;
                        }
                        else if (array2.Right > chartRec.Right)
                            array2.Width -= array2.Right - chartRec.Right;
                        // Bars trimmed below about a third of their full width are skipped.
                        if ((array2.Width + 1) >= (barWidth - 1) / 3)
                        {
                            // Zero-height segments and points whose imethod_0() is true are not
                            // drawn.
                            if (!noValue && !pointValue2.imethod_0())
                                DrawBar(chart, pointValue2, array2, category.GetPalette(Series.UsesStylePalette()).GetColor(seriesIdx), axisCross, valueY);
                            // The side flag is true when the rectangle's center is above the axis
                            // crossing, or when the value is zero on a non-reversed axis.
                            var dropObj = new object[] { seriesIdx, pointIndex, array2, categoryX, !(array2.Y + array2.Height / 2 >= axisCross)
                                || (pointValue == 0 && !valueY.IsPlotOrderReversed)
                                };
                            if (!pointValue2.imethod_0())
                            {
                                array.Add(dropObj);
                            }
                            // Series-line data is added as a rectangle and flag pair, only when
                            // the series has series lines.
                            if (Series.HasSeriesLines)
                            {
                                point.Add(array2);
                                point.Add(!(array2.Y + array2.Height / 2 >= axisCross)
                                || (pointValue == 0 && !valueY.IsPlotOrderReversed)
                                );
                            }
                        }
                    }
                }
                // Called once for each index that is not skipped by a zero base, with a pair, or
                // with an empty list for a missing point or a skipped bar.
                ConnectSeriesLines(chart, Series, ref draw2, point);
            }
            // The returned list holds one entry per point that passed clipping and the width check
            // and whose imethod_0() is false.
            return array;
        }
    }
}
