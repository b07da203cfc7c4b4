/*
 * Turns column and line series values into pixel geometry inside a plot rectangle and draws the
 * extras that go with them. Each method picks the primary or secondary axes from the series' axis
 * group and finds the baseline, the y of the zero value, from the value axis range. It splits the
 * plot width into category or date units and, for each point, adds up same-signed values of
 * earlier series of the same chart types to get a stacked position. Error-bar segments, drop
 * lines, series lines, high-low lines and up/down bars are drawn or recorded as side effects. The
 * returned ArrayList holds one object array per laid-out point. LayoutLines hands time-axis charts
 * to LayoutDateLines.
 */
namespace Charting16
{
    using System;
    using System.Collections;
    using System.Drawing;

    internal partial struct SeriesLayout
    {
        /// <summary>
        /// Builds one bar per category for a column series whose categories are date serials. The
        /// bar is offset sideways by the series' position among the clustered columns and placed
        /// vertically at the running total of earlier series. Bars are clipped to rect. Only bars
        /// left at least about a third of their width wide get labels, are reported in the returned
        /// list, and feed series lines.
        /// </summary>
        private static ArrayList LayoutColumns(Graphics2.RenderContext ctx, SeriesModel.Series2 series, Rectangle rect)
        {
            ChartModel2.ChartArea chart = series.GetChartArea();
            AxisRoles.AxisGroup axisType = series.GetAxisGroup();
            // Only clustered-column series are counted and stacked against here, so series of
            // other chart types on the same axis group do not affect bar width or stacking.
            Stacking.ChartType objId = Stacking.ChartType.ColumnClustered;
            int seriesCount = chart.GetSeriesCollection().Count;
            SeriesList.SeriesCollection collection = chart.GetSeriesCollection();
            // Overlap and gap width are whole percentages turned into fractions of a bar width, so
            // 25 becomes 0.25 and 150 becomes 1.5.
            float overlap = ((float) series.Overlap) / 100f;
            float gapWidth = ((float) series.GapWidth) / 100f;
            Charting18.Axis axis = null;
            Charting18.Axis axis2 = null;
            ArrayList categories = null;
            if (axisType == AxisRoles.AxisGroup.Primary)
            {
                axis = chart.GetCategoryAxis();
                axis2 = chart.GetValueAxis();
                seriesCount = collection.CountOfType(AxisRoles.AxisGroup.Primary, objId);
                // Each entry here is later turned back into a number with int.Parse, so its string
                // form has to be a whole number. The list's count sets how many points are laid
                // out.
                categories = Charting6.AxisHelper.MeasureLabelWidths(chart.GetSeriesCollection().GetCategoryValues(), chart.Uses1900DateSystem());
            }
            else
            {
                axis = chart.GetSecondaryCategoryAxis();
                axis2 = chart.GetSecondaryValueAxis();
                seriesCount = collection.CountOfType(AxisRoles.AxisGroup.Secondary, objId);
                categories = Charting6.AxisHelper.MeasureLabelWidths(chart.GetSeriesCollection().GetSecondaryCategories(), chart.Uses1900DateSystem());
            }
            // Baseline is the pixel y where the value zero sits. With Max 100, Min -50, rect.Y 10
            // and Height 300, the zero line is 100/150 of the height below the top, so y is 10 +
            // 200 = 210. If the value range is zero wide, this division has no finite result.
            float baseline = 0f;
            // When the value axis runs upside down, the same fraction is measured up from the
            // bottom edge instead. In the example, 310 - 200 = 110.
            if (axis2.IsPlotOrderReversed)
            {
                baseline = rect.Bottom - ((((float) axis2.MaxValue) / ((float) (axis2.MaxValue - axis2.MinValue))) * rect.Height);
            }
            else
            {
                baseline = rect.Y + ((((float) axis2.MaxValue) / ((float) (axis2.MaxValue - axis2.MinValue))) * rect.Height);
            }
            ArrayList list = new ArrayList();
            int pointCount = categories.Count;
            Units.DateUnit baseUnitScale = axis.BaseUnitScale;
            int minimumScale = (int) axis.MinValue;
            int maximumScale = (int) axis.MaxValue;
            int axisLength = 0;
            // When points sit between tick marks, or a data table is shown, the axis needs one
            // more slot than the count of units between min and max. When points sit on tick marks
            // it needs exactly that count, raised to 1 so the division below never uses zero.
            if (axis.AxisBetweenCategories || chart.IsDataTableShown)
            {
                axisLength = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maximumScale, minimumScale, chart.Uses1900DateSystem()) + 1;
            }
            else
            {
                axisLength = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maximumScale, minimumScale, chart.Uses1900DateSystem());
                if (axisLength == 0)
                {
                    axisLength = 1;
                }
            }
            // Pixel width of one base date unit. For example, a 600-pixel plot over 10 units gives
            // 60 pixels each.
            double unitWidth = ((double) rect.Width) / ((double) axisLength);
            // Passed by ref to DrawSeriesLines on every category so that it can carry state from
            // one category's bars to the next.
            ArrayList seriesLines = new ArrayList();
            for (int index = 0; index < pointCount; index++)
            {
                DataPoints2.DataPoint datapointAt = series.GetPoints().GetAt(index);
                // The slot is shared by seriesCount bars, each overlapping the next by overlap,
                // plus one gap. With unitWidth 60, 3 series, overlap 0.25 and gap 1.5, the divisor
                // is 3 - 0.5 + 1.5 = 4, giving barWidth 15, overlapWidth 3.75 and gapSize 22.5.
                // The bars then take 15 + 2 × 11.25 = 37.5 pixels and the gap takes 22.5, filling
                // the 60.
                float barWidth = (float) (unitWidth / ((seriesCount - (overlap * (seriesCount - 1))) + gapWidth));
                float overlapWidth = barWidth * overlap;
                float gapSize = barWidth * gapWidth;
                int category = int.Parse(categories[index].ToString());
                // The category serial is snapped to the start of its base unit, such as the first
                // day of its month, before its offset from the axis minimum is counted in whole
                // units.
                category = Charting22.AxisRenderer.UnitStartNumber(baseUnitScale, category, chart.Uses1900DateSystem());
                int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, category, minimumScale, chart.Uses1900DateSystem());
                float position = (float) (unitWidth * unitOffset);
                // When points sit on tick marks, the slot is centred on the tick by moving it back
                // half a unit.
                if (!axis.AxisBetweenCategories && !chart.IsDataTableShown)
                {
                    position -= (float) (unitWidth / 2.0);
                }
                float x = 0f;
                // On a reversed category axis the slot is measured from the right edge. The bar's
                // left side is then the slot end less half the gap and one bar width. Otherwise it
                // is the slot start plus half the gap. Both paths step one pixel inward.
                if (axis.IsPlotOrderReversed)
                {
                    x = ((((rect.X + rect.Width) - position) - (gapSize / 2f)) - barWidth) - 1f;
                }
                else
                {
                    x = ((rect.X + position) + (gapSize / 2f)) + 1f;
                }
                IList seriesOfType = collection.GetSeriesOfTypes(axisType, new Stacking.ChartType[] { objId });
                // This is the series' position among the clustered columns of its axis group. It
                // drives both the sideways offset and how many earlier series are stacked under
                // it. If the series is not found, the list built so far is returned.
                int stackIndex = collection.IndexOf(series, axisType, new Stacking.ChartType[] { objId });
                if (stackIndex == -1)
                {
                    return list;
                }
                int seriesIndex = series.GetIndexInCollection();
                // Each later series moves one bar width less the overlap. In the example that is
                // 15 - 3.75 = 11.25 pixels per stack index, to the left when reversed.
                if (axis.IsPlotOrderReversed)
                {
                    x -= stackIndex * (barWidth - overlapWidth);
                }
                else
                {
                    x += stackIndex * (barWidth - overlapWidth);
                }
                ArrayList lineRects = new ArrayList();
                // A missing point yields no bar. lineRects stays empty, but DrawSeriesLines is
                // still called for that category.
                if (datapointAt != null)
                {
                    double value = datapointAt.YValue;
                    double stackedValue = value;
                    // Non-negative values stack on the positive values of earlier series, and
                    // negative values stack on their zero or negative values. So a point of 30
                    // over earlier points 20 and -5 stacks to 50. Earlier series with no point at
                    // this index add nothing.
                    if (value >= 0.0)
                    {
                        for (int i = 0; i < stackIndex; i++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[i]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue > 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < stackIndex; i++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[i]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue <= 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    // barHeight is this point's own length in pixels, and top is the distance from
                    // the baseline to the far end of the whole stack. With range 150, Height 300,
                    // value 30 and stackedValue 50, they are 60 and 100.
                    float barHeight = ((float) Math.Abs(value)) / ((float) (axis2.MaxValue - axis2.MinValue)) * rect.Height;
                    float top = ((float) Math.Abs(stackedValue)) / ((float) (axis2.MaxValue - axis2.MinValue)) * rect.Height;
                    // Taken before the border adjustment below, so zero-height bars can be kept
                    // out of label placement later.
                    bool isZeroHeight = barHeight == 0f;
                    ErrorBars.ErrorBar trendLevel = series.GetYErrorBars();
                    // Error bars start at the bar's horizontal centre on the baseline, then move
                    // to the stacked end before the segment is added.
                    if ((trendLevel != null) && (trendLevel.DisplayType != bcj.DisplayMode.NoDisplay))
                    {
                        PointF origin = new PointF(x + (barWidth / 2f), baseline);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusLength = 0f;
                        float plusLength = 0f;
                        // Custom bars read this index from the plus and minus lists, using 0 past
                        // their end. Fixed bars use Amount both ways. Error bar types not listed
                        // here keep both amounts at 0.
                        switch (trendLevel.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minusAmount = (trendLevel.MinusValue.Count > index) ? trendLevel.ToNumber(trendLevel.MinusValue[index]) : 0.0;
                                plusAmount = (trendLevel.PlusValue.Count > index) ? trendLevel.ToNumber(trendLevel.PlusValue[index]) : 0.0;
                                break;

                            case ErrorKinds.ErrorBarType.Fixed:
                                minusAmount = trendLevel.Amount;
                                plusAmount = minusAmount;
                                break;

                            case ErrorKinds.ErrorBarType.Percentage:
                                // Percentage bars scale with the point's own value, so an Amount
                                // of 10 on a value of -40 gives 4 each way.
                                minusAmount = trendLevel.Amount * Math.Abs(value) / 100.0;
                                plusAmount = minusAmount;
                                break;
                        }
                        minusLength = (((float) minusAmount) / ((float) (axis2.MaxValue - axis2.MinValue))) * rect.Height;
                        plusLength = (((float) plusAmount) / ((float) (axis2.MaxValue - axis2.MinValue))) * rect.Height;
                        // The stacked end lies above the baseline for positive values unless the
                        // value axis is reversed. Here zero counts with the negative case.
                        if (!axis2.IsPlotOrderReversed)
                        {
                            if (value <= 0.0)
                            {
                                origin.Y += top;
                            }
                            else
                            {
                                origin.Y -= top;
                            }
                        }
                        else if (value <= 0.0)
                        {
                            origin.Y -= top;
                        }
                        else
                        {
                            origin.Y += top;
                        }
                        trendLevel.AddSegment(origin, minusLength, plusLength);
                    }
                    // top is turned from a distance into the bar's upper pixel y. In the example
                    // above (baseline 210, top 100, barHeight 60), a positive bar starts at 110
                    // and ends at 170. A negative point with the same numbers starts at 210 + 100
                    // - 60 = 250 and ends at 310.
                    if (!axis2.IsPlotOrderReversed)
                    {
                        if (value < 0.0)
                        {
                            top = (baseline + top) - barHeight;
                        }
                        else
                        {
                            top = baseline - top;
                        }
                    }
                    else if (value < 0.0)
                    {
                        top = baseline - top;
                    }
                    else
                    {
                        top = (baseline + top) - barHeight;
                    }
                    // The height is one pixel larger than barHeight. With a visible border it is
                    // cut back to exactly barHeight.
                    if (datapointAt.GetBorder().IsVisible())
                    {
                        barHeight--;
                    }
                    RectangleF bar = new RectangleF(x, top, barWidth, barHeight + 1f);
                    // The unclipped copy is what goes into the returned info, so later steps see
                    // the bar's full extent even where the drawn part is trimmed.
                    RectangleF unclipped = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
                    // A bar starting above the plot area is cut down to start at rect.Y. A bar
                    // running past the bottom is trimmed only if it goes more than one pixel
                    // beyond it.
                    if (bar.Y < rect.Y)
                    {
                        bar.Height -= rect.Y - bar.Y;
                        bar.Y = rect.Y;
                    }
                    if (bar.Bottom > (rect.Bottom + 1f))
                    {
                        bar.Height -= bar.Bottom - rect.Bottom;
                    }
                    // Bars lying wholly left or right of the plot area are skipped. Of the rest,
                    // only the left overhang or else the right overhang is trimmed.
                    if ((bar.Right >= rect.X) && (bar.Left <= rect.Right))
                    {
                        if (bar.X < rect.X)
                        {
                            bar.Width -= rect.X - bar.X;
                            bar.X = rect.X;
                        }
                        else if (bar.Right > rect.Right)
                        {
                            bar.Width -= bar.Right - rect.Right;
                        }
                        // Bars trimmed to less than about a third of their width are dropped. With
                        // barWidth 15 the limit is (15 - 1) / 3 ≈ 4.67, so the clipped width must
                        // be at least 3.67.
                        if ((bar.Width + 1f) >= ((barWidth - 1f) / 3f))
                        {
                            if (!isZeroHeight)
                            {
                                ApplyLabelBounds(ctx, datapointAt, bar, baseline, axis2, rect);
                            }
                            // A bar whose middle is above the baseline counts as above it. A zero
                            // value has no middle of its own, so it follows the axis direction:
                            // above unless the value axis is reversed.
                            bool isAboveBaseline;
                            if ((bar.Y + (bar.Height / 2f)) < baseline)
                            {
                                isAboveBaseline = true;
                            }
                            else if (value != 0.0)
                            {
                                isAboveBaseline = false;
                            }
                            else
                            {
                                isAboveBaseline = !axis2.IsPlotOrderReversed;
                            }
                            // Each entry holds the series' collection index, the point index, the
                            // unclipped bar, the category axis and the above-baseline flag, in
                            // that order.
                            object[] info = new object[] { seriesIndex, index, unclipped, axis, isAboveBaseline };
                            if (!datapointAt.imethod_0())
                            {
                                list.Add(info);
                            }
                            // Series-line input alternates a clipped rectangle and its
                            // above-baseline flag, so a consumer reads it in pairs.
                            if (series.HasSeriesLines)
                            {
                                lineRects.Add(bar);
                                lineRects.Add(isAboveBaseline);
                            }
                        }
                    }
                }
                DrawSeriesLines(ctx, series, ref seriesLines, lineRects);
            }
            return list;
        }

        /// <summary>
        /// Lays out one line series on a category axis, returning an entry per drawn point. Other
        /// line series on the same axis group are also placed, but only when high-low lines or
        /// up/down bars need their points for comparison. Drop lines, error bars and the series
        /// line are drawn for the given series only.
        /// </summary>
        internal static ArrayList LayoutLines(Graphics2.RenderContext ctx, SeriesModel.Series2 series, Rectangle rect, float maxHeight, int seriesPointCount)
        {
            ChartModel2.ChartArea chart = series.GetChartArea();
            Stacking.ChartType[] paths = new Stacking.ChartType[] { Stacking.ChartType.Line, Stacking.ChartType.LineMarkers };
            AxisRoles.AxisGroup axisType = series.GetAxisGroup();
            Charting18.Axis xAxis = null;
            Charting18.Axis yAxis = null;
            if (axisType == AxisRoles.AxisGroup.Primary)
            {
                xAxis = chart.GetCategoryAxis();
                yAxis = chart.GetValueAxis();
            }
            else
            {
                xAxis = chart.GetSecondaryCategoryAxis();
                yAxis = chart.GetSecondaryValueAxis();
            }
            // Time-based category axes place points by date distance rather than by index, so they
            // take the separate date path.
            if (xAxis.CategoryType == Categories.AxisCategoryType.TimeAxis)
            {
                return LayoutDateLines(ctx, series, rect, maxHeight);
            }
            float baseline = 0f;
            if (yAxis.IsPlotOrderReversed)
            {
                baseline = rect.Bottom - ((((float) yAxis.MaxValue) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height);
            }
            else
            {
                baseline = rect.Y + ((((float) yAxis.MaxValue) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height);
            }
            SeriesList.SeriesCollection collection = chart.GetSeriesCollection();
            float gapWidth = ((float) series.GapWidth) / 100f;
            bool hasDropLines = series.HasDropLines;
            Canvas2.LineFormat dropLines = series.GetDropLineFormat();
            Canvas2.LineFormat hiLoLines = series.GetHighLowLineFormat();
            nf.BarFillStyle upBars = series.GetUpBarsFill();
            nf.BarFillStyle downBars = series.GetDownBarsFill();
            ArrayList list = new ArrayList();
            int divisions = 0;
            // When the category axis is rendered, its maximum value sets the number of slots
            // instead of the point count. Points beyond it then fall outside rect.
            int maxCount = seriesPointCount;
            if (xAxis.isRendered)
            {
                maxCount = (int) xAxis.MaxValue;
            }
            // On-tick layouts span maxCount - 1 gaps and between-tick layouts span maxCount slots.
            // For 5 points over 400 pixels, on-tick gives 100 pixels per step with x at 1, 101 …
            // 401. Between-tick gives 80 per step with x at 41, 121 … 361. A single on-tick point
            // is kept at 1 division.
            if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
            {
                divisions = maxCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            else
            {
                divisions = maxCount;
            }
            double unitWidth = ((double) rect.Width) / ((double) divisions);
            ArrayList allPoints = new ArrayList();
            ArrayList ownPoints = new ArrayList();
            IList seriesOfType = collection.GetSeriesOfTypes(axisType, paths);
            for (int i = 0; i < seriesOfType.Count; i++)
            {
                SeriesModel.Series2 current = (SeriesModel.Series2) seriesOfType[i];
                int stackIndex = collection.IndexOf(current, axisType, paths);
                int seriesIndex = current.GetIndexInCollection();
                // In 3D charts only the given series is processed. In 2D charts the other line
                // series are processed as well, but only when the given series shows up/down bars
                // or high-low lines.
                if ((chart.Is3DChart() && !current.Equals(series)) || ((!series.HasUpDownBars && !series.HasHighLowLines()) && !current.Equals(series)))
                {
                    continue;
                }
                ArrayList points = new ArrayList();
                PointStore.DataPointCollection dataPoints = current.GetPoints();
                for (int index = 0; index < seriesPointCount; index++)
                {
                    DataPoints2.DataPoint datapointAt = dataPoints.GetAt(index);
                    // Missing and flagged points get null placeholders, so each series' list stays
                    // aligned by category index for the high-low pass below.
                    if ((datapointAt == null) || datapointAt.imethod_0())
                    {
                        points.Add(null);
                        if (current.Equals(series))
                        {
                            ownPoints.Add(null);
                        }
                        continue;
                    }
                    // The one-pixel inset matches the column layout. Between-tick layouts move to
                    // the slot centre, and reversed axes mirror the result from the right edge.
                    double x = (((float) unitWidth) * index) + 1f;
                    if (xAxis.AxisBetweenCategories || chart.IsDataTableShown)
                    {
                        x += (float) (unitWidth / 2.0);
                    }
                    if (xAxis.IsPlotOrderReversed)
                    {
                        x = (rect.X + rect.Width) - x;
                    }
                    else
                    {
                        x = rect.X + x;
                    }
                    double value = datapointAt.YValue;
                    double stackedValue = value;
                    // Stacking works as in LayoutColumns: positive totals from earlier series for
                    // non-negative values, and zero or negative totals for negative ones.
                    if (value >= 0.0)
                    {
                        for (int j = 0; j < stackIndex; j++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[j]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue > 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < stackIndex; j++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[j]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue <= 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    float y = ((float) Math.Abs(stackedValue)) / ((float) (yAxis.MaxValue - yAxis.MinValue)) * rect.Height;
                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();
                    // Error bars are added only for the series being laid out, even while other
                    // series' points are computed for comparison.
                    if (((errorBar != null) && (errorBar.DisplayType != bcj.DisplayMode.NoDisplay)) && current.Equals(series))
                    {
                        PointF origin = new PointF((float) x, baseline);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusLength = 0f;
                        float plusLength = 0f;
                        double amount;
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                amount = (errorBar.MinusValue.Count > index) ? errorBar.ToNumber(errorBar.MinusValue[index]) : 0.0;
                                minusAmount = amount;
                                amount = (errorBar.PlusValue.Count > index) ? errorBar.ToNumber(errorBar.PlusValue[index]) : 0.0;
                                plusAmount = amount;
                                break;

                            case ErrorKinds.ErrorBarType.Fixed:
                                minusAmount = errorBar.Amount;
                                plusAmount = minusAmount;
                                break;

                            case ErrorKinds.ErrorBarType.Percentage:
                                minusAmount = (errorBar.Amount * Math.Abs(value)) / 100.0;
                                plusAmount = minusAmount;
                                break;
                        }
                        minusLength = (((float) minusAmount) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height;
                        plusLength = (((float) plusAmount) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height;
                        // Unlike the column layout, a zero value here goes with the positive side,
                        // and y itself is zero pixels from the baseline.
                        if (!yAxis.IsPlotOrderReversed)
                        {
                            if (value < 0.0)
                            {
                                origin.Y += y;
                            }
                            else
                            {
                                origin.Y -= y;
                            }
                        }
                        else if (value < 0.0)
                        {
                            origin.Y -= y;
                        }
                        else
                        {
                            origin.Y += y;
                        }
                        errorBar.AddSegment(origin, minusLength, plusLength);
                    }
                    // Converts the stacked distance into a pixel y. Positive values go up from the
                    // baseline unless the value axis is reversed.
                    if (!yAxis.IsPlotOrderReversed)
                    {
                        if (value < 0.0)
                        {
                            y = baseline + y;
                        }
                        else
                        {
                            y = baseline - y;
                        }
                    }
                    else if (value < 0.0)
                    {
                        y = baseline - y;
                    }
                    else
                    {
                        y = baseline + y;
                    }
                    PointF item = new PointF((float) x, y);
                    points.Add(item);
                    if (current.Equals(series))
                    {
                        if (hasDropLines)
                        {
                            // maxHeight is the y the drop line is drawn down to.
                            dropLines.DrawLine((float) x, y, (float) x, maxHeight);
                        }
                        ownPoints.Add(item);
                        list.Add(new object[] { seriesIndex, index, item, xAxis });
                    }
                }
                // The count includes null placeholders, so it measures category slots rather than
                // drawn points.
                if (current.Equals(series) && (points.Count > 1))
                {
                    DrawSeriesLine(ctx, series, points, rect);
                }
                allPoints.Add(points);
            }
            // For each category, the points of every collected series are compared. The larger and
            // smaller y values bound the high-low line, and the first and last collected series' y
            // values bound the up/down bar.
            if (!chart.Is3DChart())
            {
                for (int k = 0; k < seriesPointCount; k++)
                {
                    bool hasHigh = false;
                    bool hasLow = false;
                    float high = 0f;
                    float low = 0f;
                    float pointX = 0f;
                    bool hasFirst = false;
                    bool hasLast = false;
                    float firstY = 0f;
                    float lastY = 0f;
                    for (int m = 0; m < allPoints.Count; m++)
                    {
                        ArrayList seriesPoints = (ArrayList) allPoints[m];
                        // A series list shorter than k, or with a null at k, takes no part in that
                        // category.
                        if (seriesPoints.Count <= k)
                        {
                            continue;
                        }
                        if (seriesPoints[k] == null)
                        {
                            continue;
                        }
                        PointF tf = (PointF) seriesPoints[k];
                        pointX = tf.X;
                        // The first point sets high. The second splits into high (larger y) and
                        // low (smaller y). Later points widen the pair. At least two series with a
                        // point at k are needed before a high-low line is drawn.
                        if (!hasHigh)
                        {
                            high = tf.Y;
                            hasHigh = true;
                        }
                        else if (!hasLow)
                        {
                            if (high < tf.Y)
                            {
                                low = high;
                                high = tf.Y;
                                hasLow = true;
                            }
                            else
                            {
                                low = tf.Y;
                                hasLow = true;
                            }
                        }
                        else
                        {
                            if (high < tf.Y)
                            {
                                high = tf.Y;
                            }
                            if (low > tf.Y)
                            {
                                low = tf.Y;
                            }
                        }
                        // First is taken only from the series at list position 0 and last only
                        // from the final one. If just one series was collected, last is never set
                        // and no bar is drawn.
                        if (m == 0)
                        {
                            firstY = tf.Y;
                            hasFirst = true;
                        }
                        else if (m == (allPoints.Count - 1))
                        {
                            lastY = tf.Y;
                            hasLast = true;
                        }
                    }
                    if (series.HasHighLowLines() && (hasHigh && hasLow))
                    {
                        hiLoLines.DrawLine(pointX, high, pointX, low);
                    }
                    if (!series.HasUpDownBars || !hasFirst)
                    {
                        continue;
                    }
                    if (!hasLast)
                    {
                        continue;
                    }
                    // The bar width is the slot narrowed by the gap and truncated to whole pixels.
                    // For example, 100 / (1 + 1.5) = 40.
                    int barWidth = (int) (unitWidth / (1f + gapWidth));
                    RectangleF empty = default(RectangleF);
                    // If the first series' point is at or above the last on screen, the span
                    // between them is filled with the down-bar style. Otherwise it uses the up-bar
                    // style. Either rectangle is centred on the category's x.
                    if (firstY <= lastY)
                    {
                        empty.Width = barWidth;
                        empty.Height = lastY - firstY;
                        empty.X = pointX - (empty.Width / 2f);
                        empty.Y = firstY;
                        ApplyPlotBounds(ctx, downBars, empty);
                        continue;
                    }
                    empty.Width = barWidth;
                    empty.Height = firstY - lastY;
                    empty.X = pointX - (empty.Width / 2f);
                    empty.Y = lastY;
                    ApplyPlotBounds(ctx, upBars, empty);
                }
            }
            // Only the given series' own points, with placeholders, are passed on for marker
            // handling, and only in 2D.
            if (!chart.Is3DChart())
            {
                App.Charting3.SeriesPointLayout.MarkVisiblePoints(ctx, series, ownPoints, rect);
            }
            return list;
        }

        /// <summary>
        /// Date-axis version of LayoutLines. Each point's x comes from the number of base date
        /// units between its category serial and the axis minimum rather than from its index. Each
        /// series' points are kept in order through InsertSortedPoint.
        /// </summary>
        private static ArrayList LayoutDateLines(Graphics2.RenderContext ctx, SeriesModel.Series2 series, Rectangle rect, float maxHeight)
        {
            ChartModel2.ChartArea chart = series.GetChartArea();
            Stacking.ChartType[] paths = new Stacking.ChartType[] { Stacking.ChartType.Line, Stacking.ChartType.LineMarkers };
            AxisRoles.AxisGroup axisType = series.GetAxisGroup();
            SeriesList.SeriesCollection collection = chart.GetSeriesCollection();
            float gapWidth = ((float) series.GapWidth) / 100f;
            Charting18.Axis xAxis = null;
            Charting18.Axis yAxis = null;
            ArrayList categories = null;
            if (axisType == AxisRoles.AxisGroup.Primary)
            {
                xAxis = chart.GetCategoryAxis();
                yAxis = chart.GetValueAxis();
                categories = Charting6.AxisHelper.MeasureLabelWidths(chart.GetSeriesCollection().GetCategoryValues(), chart.Uses1900DateSystem());
            }
            else
            {
                xAxis = chart.GetSecondaryCategoryAxis();
                yAxis = chart.GetSecondaryValueAxis();
                categories = Charting6.AxisHelper.MeasureLabelWidths(chart.GetSeriesCollection().GetSecondaryCategories(), chart.Uses1900DateSystem());
            }
            float baseline = 0f;
            if (yAxis.IsPlotOrderReversed)
            {
                baseline = rect.Bottom - ((((float) yAxis.MaxValue) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height);
            }
            else
            {
                baseline = rect.Y + ((((float) yAxis.MaxValue) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height);
            }
            bool hasDropLines = series.HasDropLines;
            Canvas2.LineFormat dropLines = series.GetDropLineFormat();
            Canvas2.LineFormat hiLoLines = series.GetHighLowLineFormat();
            nf.BarFillStyle upBars = series.GetUpBarsFill();
            nf.BarFillStyle downBars = series.GetDownBarsFill();
            int pointCount = categories.Count;
            Units.DateUnit baseUnitScale = xAxis.BaseUnitScale;
            int minimumScale = (int) xAxis.MinValue;
            int maximumScale = (int) xAxis.MaxValue;
            int axisLength = 0;
            // Same slot count as LayoutColumns: the unit count between min and max, kept at least
            // 1 when points sit on tick marks, and one more when they sit between tick marks.
            if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
            {
                axisLength = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maximumScale, minimumScale, chart.Uses1900DateSystem());
                if (axisLength == 0)
                {
                    axisLength = 1;
                }
            }
            else
            {
                axisLength = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maximumScale, minimumScale, chart.Uses1900DateSystem()) + 1;
            }
            double unitWidth = ((double) rect.Width) / ((double) axisLength);
            float majorUnitWidth = 0f;
            ArrayList list = new ArrayList();
            ArrayList allPoints = new ArrayList();
            ArrayList ownPoints = new ArrayList();
            IList seriesOfType = collection.GetSeriesOfTypes(axisType, paths);
            for (int i = 0; i < seriesOfType.Count; i++)
            {
                SeriesModel.Series2 current = (SeriesModel.Series2) seriesOfType[i];
                if ((chart.Is3DChart() && !current.Equals(series)) || ((!series.HasUpDownBars && !series.HasHighLowLines()) && !current.Equals(series)))
                {
                    continue;
                }
                int stackIndex = collection.IndexOf(current, axisType, paths);
                int seriesIndex = current.GetIndexInCollection();
                ArrayList points = new ArrayList();
                for (int index = 0; index < pointCount; index++)
                {
                    DataPoints2.DataPoint datapointAt = current.GetPoints().GetAt(index);
                    if ((datapointAt == null) || datapointAt.imethod_0())
                    {
                        points.Add(null);
                        if (current.Equals(series))
                        {
                            ownPoints.Add(null);
                        }
                        continue;
                    }
                    // The serial is snapped to its unit start and then counted from the minimum.
                    // At 60 pixels per unit, a category three units past the minimum sits at 180,
                    // or at 210 when placed between ticks.
                    int category = int.Parse(categories[index].ToString());
                    category = Charting22.AxisRenderer.UnitStartNumber(baseUnitScale, category, chart.Uses1900DateSystem());
                    int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, category, minimumScale, chart.Uses1900DateSystem());
                    float position = (float) (unitWidth * unitOffset);
                    // This is the pixel width of one major unit counted forward from this
                    // category. It is recalculated for every drawn point, and the last value sets
                    // the up/down bar width after the loop.
                    majorUnitWidth = (float) (unitWidth * Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, Charting22.AxisRenderer.AddUnits(xAxis.BaseUnitScale, xAxis.MajorUnitScale, (int) xAxis.MajorUnit, category, chart.Uses1900DateSystem()), category, chart.Uses1900DateSystem()));
                    if (xAxis.AxisBetweenCategories || chart.IsDataTableShown)
                    {
                        position += (float) (unitWidth / 2.0);
                    }
                    float x = 0f;
                    // Unlike LayoutLines, no one-pixel inset is added here.
                    if (xAxis.IsPlotOrderReversed)
                    {
                        x = (rect.X + rect.Width) - position;
                    }
                    else
                    {
                        x = rect.X + position;
                    }
                    double value = datapointAt.YValue;
                    double stackedValue = value;
                    if (value >= 0.0)
                    {
                        for (int j = 0; j < stackIndex; j++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[j]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue > 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < stackIndex; j++)
                        {
                            DataPoints2.DataPoint previous = ((SeriesModel.Series2) seriesOfType[j]).GetPoints().GetAt(index);
                            if (previous != null)
                            {
                                double previousValue = previous.YValue;
                                if (previousValue <= 0.0)
                                {
                                    stackedValue += previousValue;
                                }
                            }
                        }
                    }
                    float y = ((float) Math.Abs(stackedValue)) / ((float) (yAxis.MaxValue - yAxis.MinValue)) * rect.Height;
                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();
                    if (((errorBar != null) && (errorBar.DisplayType != bcj.DisplayMode.NoDisplay)) && current.Equals(series))
                    {
                        PointF origin = new PointF(x, baseline);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusLength = 0f;
                        float plusLength = 0f;
                        double amount;
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                amount = (errorBar.MinusValue.Count > index) ? errorBar.ToNumber(errorBar.MinusValue[index]) : 0.0;
                                minusAmount = amount;
                                amount = (errorBar.PlusValue.Count > index) ? errorBar.ToNumber(errorBar.PlusValue[index]) : 0.0;
                                plusAmount = amount;
                                break;

                            case ErrorKinds.ErrorBarType.Fixed:
                                minusAmount = errorBar.Amount;
                                plusAmount = minusAmount;
                                break;

                            case ErrorKinds.ErrorBarType.Percentage:
                                minusAmount = (errorBar.Amount * Math.Abs(value)) / 100.0;
                                plusAmount = minusAmount;
                                break;
                        }
                        minusLength = (((float) minusAmount) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height;
                        plusLength = (((float) plusAmount) / ((float) (yAxis.MaxValue - yAxis.MinValue))) * rect.Height;
                        if (!yAxis.IsPlotOrderReversed)
                        {
                            if (value < 0.0)
                            {
                                origin.Y += y;
                            }
                            else
                            {
                                origin.Y -= y;
                            }
                        }
                        else if (value < 0.0)
                        {
                            origin.Y -= y;
                        }
                        else
                        {
                            origin.Y += y;
                        }
                        errorBar.AddSegment(origin, minusLength, plusLength);
                    }
                    if (!yAxis.IsPlotOrderReversed)
                    {
                        if (value < 0.0)
                        {
                            y = baseline + y;
                        }
                        else
                        {
                            y = baseline - y;
                        }
                    }
                    else if (value < 0.0)
                    {
                        y = baseline - y;
                    }
                    else
                    {
                        y = baseline + y;
                    }
                    PointF item = new PointF(x, y);
                    // After the first point, new points go through InsertSortedPoint with the
                    // reversal flag rather than being appended, so list position may differ from
                    // category index.
                    if (points.Count == 0)
                    {
                        points.Add(item);
                    }
                    else
                    {
                        InsertSortedPoint(item, points, xAxis.IsPlotOrderReversed);
                    }
                    if (current.Equals(series))
                    {
                        if (hasDropLines)
                        {
                            dropLines.DrawLine(x, y, x, maxHeight);
                        }
                        ownPoints.Add(item);
                        list.Add(new object[] { seriesIndex, index, item, xAxis });
                    }
                }
                // The series line is drawn for the given series whatever its point count.
                if (current.Equals(series))
                {
                    DrawSeriesLine(ctx, current, points, rect);
                }
                allPoints.Add(points);
            }
            if (!chart.Is3DChart())
            {
                for (int k = 0; k < pointCount; k++)
                {
                    bool hasHigh = false;
                    bool hasLow = false;
                    float high = 0f;
                    float low = 0f;
                    float pointX = 0f;
                    bool hasFirst = false;
                    bool hasLast = false;
                    float firstY = 0f;
                    float lastY = 0f;
                    for (int m = 0; m < allPoints.Count; m++)
                    {
                        ArrayList seriesPoints = (ArrayList) allPoints[m];
                        if (seriesPoints.Count <= k)
                        {
                            continue;
                        }
                        if (seriesPoints[k] == null)
                        {
                            continue;
                        }
                        PointF tf = (PointF) seriesPoints[k];
                        pointX = tf.X;
                        if (!hasHigh)
                        {
                            high = tf.Y;
                            hasHigh = true;
                        }
                        else if (!hasLow)
                        {
                            if (high < tf.Y)
                            {
                                low = high;
                                high = tf.Y;
                                hasLow = true;
                            }
                            else
                            {
                                low = tf.Y;
                                hasLow = true;
                            }
                        }
                        else
                        {
                            if (high < tf.Y)
                            {
                                high = tf.Y;
                            }
                            if (low > tf.Y)
                            {
                                low = tf.Y;
                            }
                        }
                        if (m == 0)
                        {
                            firstY = tf.Y;
                            hasFirst = true;
                        }
                        else if (m == (allPoints.Count - 1))
                        {
                            lastY = tf.Y;
                            hasLast = true;
                        }
                    }
                    if (series.HasHighLowLines() && (hasHigh && hasLow))
                    {
                        hiLoLines.DrawLine(pointX, high, pointX, low);
                    }
                    if (!series.HasUpDownBars || !hasFirst)
                    {
                        continue;
                    }
                    if (!hasLast)
                    {
                        continue;
                    }
                    // Bars are sized from the major unit measured at the last drawn point rather
                    // than from the base unit. A 120-pixel major unit with gap 1.5 gives bars 48
                    // pixels wide.
                    int barWidth = (int) (majorUnitWidth / (1f + gapWidth));
                    RectangleF empty = default(RectangleF);
                    if (firstY <= lastY)
                    {
                        empty.Width = barWidth;
                        empty.Height = lastY - firstY;
                        empty.X = pointX - (empty.Width / 2f);
                        empty.Y = firstY;
                        ApplyPlotBounds(ctx, downBars, empty);
                        continue;
                    }
                    empty.Width = barWidth;
                    empty.Height = firstY - lastY;
                    empty.X = pointX - (empty.Width / 2f);
                    empty.Y = lastY;
                    ApplyPlotBounds(ctx, upBars, empty);
                }
            }
            // Marker handling gets the given series' points in category order with placeholders,
            // not in the sorted order used for its line.
            if (!chart.Is3DChart())
            {
                App.Charting3.SeriesPointLayout.MarkVisiblePoints(ctx, series, ownPoints, rect);
            }
            return list;
        }
    }
}
