/*
 * Converts line-series and stacked-column data into pixel positions inside a plot rectangle. As it
 * goes, it draws connector lines, drop lines, high-low lines, up/down bars and error-bar segments,
 * and it collects one record per drawn point for label placement. The two line routines build one
 * list of screen points for each line series on the same axis group. They then compare those lists
 * by position to find per-category extents for high-low lines and up/down bars. Time-scale
 * category axes are handed to CalculateDateColumnPoints or LayoutColumns. PositionDataLabels reads
 * the four-element records returned by the line routines and positions and draws each label
 * through PositionDataLabel.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Charting16
{
    internal partial struct SeriesLayout
    {
        /// <summary>
        /// Lays out a line series on a category axis. Returns records of {series index, point
        /// index, screen point, category axis} for each drawn point of the given series. Other Line
        /// and LineWithMarkers series on the same axis group are laid out only to supply extents
        /// for high-low lines and up/down bars. baseY is the pixel row the value axis crosses at;
        /// crossValue is the matching axis value.
        /// </summary>
        internal static ArrayList CalculateColumnPoints(Graphics2.RenderContext context, SeriesModel.Series2 series, Rectangle plotArea, float baseY, double crossValue, int pointCount)
        {
            ChartModel2.ChartArea chartArea = series.GetChartArea();
            // Only series of these two types are gathered as siblings when high-low or up/down
            // extents are needed.
            Stacking.ChartType[] lineTypes = new Stacking.ChartType[]
            {
                Stacking.ChartType.Line, Stacking.ChartType.LineWithMarkers
            };
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            Charting18.Axis categoryAxis;
            Charting18.Axis valueAxis;
            // The series' axis group picks which pair of axes, primary or secondary, supplies
            // scale and orientation.
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
            }
            // Time-scale axes position points by date units rather than by index. crossValue is
            // narrowed to float at this hand-off.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                return CalculateDateColumnPoints(context, series, plotArea, baseY, (float)crossValue);
            }
            SeriesList.SeriesCollection seriesCollection = chartArea.GetSeriesCollection();
            // GapWidth is a percentage, so 150 becomes 1.5. Here it is used only to narrow the
            // up/down bars.
            float gapRatio = series.GapWidth / 100f;
            // On a logarithmic axis the range ends, and below the cross value, are moved to log
            // space. This keeps every height ratio in one scale.
            double maxValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
            double minValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
            crossValue = (valueAxis.IsLogarithmic ? valueAxis.ToLogScale(crossValue) : crossValue);
            bool hasDropLines = series.HasDropLines;
            Canvas2.LineFormat dropLineFormat = series.GetDropLineFormat();
            Canvas2.LineFormat highLowLineFormat = series.GetHighLowLineFormat();
            nf.BarFillStyle upBarFill = series.GetUpBarsFill();
            nf.BarFillStyle downBarFill = series.GetDownBarsFill();
            ArrayList result = new ArrayList();
            int intervalCount = 0;
            int categoryCount = pointCount;
            // When the category axis is rendered, its MaxValue rather than pointCount sets how
            // many category slots the width is split into.
            if (categoryAxis.isRendered)
            {
                categoryCount = (int)categoryAxis.MaxValue;
            }
            // With points on tick marks, n categories span n-1 intervals, raised to 1 so a single
            // category still divides. With points between ticks, or a data table shown, each
            // category gets a full slot. For instance, a 400 px plot with 5 categories gives 100
            // px intervals on ticks, or 80 px slots between ticks.
            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                intervalCount = categoryCount - 1;
                if (intervalCount == 0)
                {
                    intervalCount = 1;
                }
            }
            else
            {
                intervalCount = categoryCount;
            }
            double categoryWidth = plotArea.Width / (double)intervalCount;
            ArrayList seriesPointLists = new ArrayList();
            ArrayList visiblePoints = new ArrayList();
            // Siblings are fetched from the whole collection for this axis group. The skip test
            // below decides which of them are actually laid out.
            IList lineSeries = seriesCollection.GetSeriesOfTypes(axisGroup, lineTypes);
            for (int i = 0; i < lineSeries.Count; i++)
            {
                SeriesModel.Series2 current = (SeriesModel.Series2)lineSeries[i];
                // In a 3D area only the series itself is processed. In 2D, other line series are
                // processed only when this series has up/down bars or high-low lines.
                if ((chartArea.Is3DChart() && !current.Equals(series)) || (!series.HasUpDownBars && !series.HasHighLowLines() && !current.Equals(series)))
                {
                    continue;
                }
                seriesCollection.IndexOf(current, axisGroup, lineTypes);
                int seriesIndex = current.GetIndexInCollection();
                ArrayList points = new ArrayList();
                PointStore.DataPointCollection dataPoints = current.GetPoints();
                // Each series is walked over the same pointCount positions, so position j refers
                // to the same category in every list.
                for (int j = 0; j < pointCount; j++)
                {
                    DataPoints2.DataPoint point = dataPoints.GetAt(j);
                    // Missing points, and points for which imethod_0() is true, add a null
                    // placeholder. This keeps list positions aligned with point indexes for the
                    // per-category comparison and for MarkVisiblePoints.
                    if (point == null || point.imethod_0())
                    {
                        points.Add(null);
                        if (current.Equals(series))
                        {
                            visiblePoints.Add(null);
                        }
                        continue;
                    }
                    // X offset is category width times index, plus one pixel. Between-category
                    // layout adds half a width to centre the point in its slot. With 100 px
                    // intervals on ticks, point 2 sits at 201 px. With 80 px slots between ticks,
                    // it sits at 160 + 1 + 40 = 201 px.
                    double offsetX = (float)categoryWidth * j + 1f;
                    if (categoryAxis.AxisBetweenCategories || chartArea.IsDataTableShown)
                    {
                        offsetX += (float)(categoryWidth / 2.0);
                    }
                    double x;
                    // A reversed category axis measures the same offset back from the right edge
                    // of the plot.
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        x = plotArea.X + plotArea.Width - offsetX;
                    }
                    else
                    {
                        x = plotArea.X + offsetX;
                    }
                    double y = baseY;
                    double value = point.YValue;
                    // Height is the value's distance from the cross value as a share of the axis
                    // range, scaled to plot height. For instance, value 30, cross 0, range 0 to
                    // 100 and a 200 px plot give 60 px.
                    double height = ((valueAxis.IsLogarithmic ? valueAxis.ToLogScale(value) : value) - crossValue) / (maxValue - minValue) * plotArea.Height;
                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();
                    // Error bars are recorded only for points of the series being laid out, never
                    // for siblings, and only when their display mode is not None.
                    if (errorBar != null && current.Equals(series) && errorBar.DisplayType != bcj.DisplayMode.None)
                    {
                        PointF errorOrigin = new PointF((float)x, baseY);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusHeight = 0f;
                        float plusHeight = 0f;
                        // Custom amounts are read per point from the minus and plus lists. An
                        // index past either list's end gives 0 for that side.
                        if (errorBar.Type == ErrorKinds.ErrorBarType.Custom)
                        {
                            double amount = errorBar.MinusValue.Count > j ? errorBar.ToNumber(errorBar.MinusValue[j]) : 0.0;
                            minusAmount = amount;
                            amount = errorBar.PlusValue.Count > j ? errorBar.ToNumber(errorBar.PlusValue[j]) : 0.0;
                            plusAmount = amount;
                        }
                        else if (errorBar.Type == ErrorKinds.ErrorBarType.Fixed)
                        {
                            minusAmount = errorBar.Amount;
                            plusAmount = minusAmount;
                        }
                        else if (errorBar.Type == ErrorKinds.ErrorBarType.Percent)
                        {
                            // Percent bars use the magnitude of the value, so Amount 10 on a value
                            // of -30 gives 3 units each way.
                            minusAmount = errorBar.Amount * Math.Abs(value) / 100.0;
                            plusAmount = minusAmount;
                        }
                        // Amounts are scaled to pixels with the same range-to-height ratio as the
                        // point height. That ratio is in log space on a logarithmic axis.
                        minusHeight = (float)minusAmount / (float)(maxValue - minValue) * plotArea.Height;
                        plusHeight = (float)plusAmount / (float)(maxValue - minValue) * plotArea.Height;
                        // The error-bar origin starts at baseY and moves by the point height in
                        // the same direction as the point itself. The segment is therefore centred
                        // on the plotted point.
                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            errorOrigin.Y -= (float)height;
                        }
                        else
                        {
                            errorOrigin.Y += (float)height;
                        }
                        errorBar.AddSegment(errorOrigin, minusHeight, plusHeight);
                    }
                    // Screen Y grows downward, so on a normal axis a positive height moves the
                    // point up. A reversed value axis moves it down.
                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        y -= height;
                    }
                    else
                    {
                        y += height;
                    }
                    PointF location = new PointF((float)x, (float)y);
                    points.Add(location);
                    // A sibling's point only joins its list for extent comparison. Drop lines,
                    // visibility and label records apply to this series alone.
                    if (!current.Equals(series))
                    {
                        continue;
                    }
                    if (hasDropLines)
                    {
                        // The drop line runs vertically from the point to the axis crossing row.
                        dropLineFormat.DrawLine((float)x, (float)y, (float)x, baseY);
                    }
                    visiblePoints.Add(location);
                    // This four-element layout, {seriesIndex, j, location, categoryAxis}, is what
                    // PositionDataLabels unpacks by index.
                    object[] labelInfo = new object[]
                    {
                        seriesIndex, j, location, categoryAxis
                    };
                    result.Add(labelInfo);
                }
                // The count includes null placeholders, so a series with one real point and one
                // gap still reaches DrawSeriesLine.
                if (current.Equals(series) && points.Count > 1)
                {
                    DrawSeriesLine(context, series, points, plotArea);
                }
                seriesPointLists.Add(points);
            }
            // The per-category pass runs only in 2D. In 3D only the series' own list exists, so it
            // would find no pair to compare.
            if (!chartArea.Is3DChart())
            {
                for (int i = 0; i < pointCount; i++)
                {
                    bool hasHigh = false;
                    bool hasLow = false;
                    float highY = 0f;
                    float lowY = 0f;
                    float pointX = 0f;
                    bool hasFirst = false;
                    bool hasLast = false;
                    float firstY = 0f;
                    float lastY = 0f;
                    // For category i, each series list is scanned in order. The X of the last
                    // non-null point seen is used for the vertical line and the bar centre.
                    for (int k = 0; k < seriesPointLists.Count; k++)
                    {
                        ArrayList points = (ArrayList)seriesPointLists[k];
                        if (points.Count > i && i < points.Count && points[i] != null)
                        {
                            PointF location = (PointF)points[i];
                            pointX = location.X;
                            // highY ends as the largest Y coordinate among the series at this
                            // category and lowY as the smallest. hasLow becomes true only once a
                            // second non-null point is seen.
                            if (!hasHigh)
                            {
                                highY = location.Y;
                                hasHigh = true;
                            }
                            else if (!hasLow)
                            {
                                if (highY < location.Y)
                                {
                                    lowY = highY;
                                    highY = location.Y;
                                    hasLow = true;
                                }
                                else
                                {
                                    lowY = location.Y;
                                    hasLow = true;
                                }
                            }
                            else
                            {
                                if (highY < location.Y)
                                {
                                    highY = location.Y;
                                }
                                if (lowY > location.Y)
                                {
                                    lowY = location.Y;
                                }
                            }
                            // The first series supplies firstY and only the final list supplies
                            // lastY. With a single list, k == 0 always matches first, so no
                            // up/down bar can be drawn.
                            if (k == 0)
                            {
                                firstY = location.Y;
                                hasFirst = true;
                            }
                            else if (k == seriesPointLists.Count - 1)
                            {
                                lastY = location.Y;
                                hasLast = true;
                            }
                        }
                    }
                    // A high-low line needs at least two non-null points at this category. It is
                    // drawn between the extreme Y values at the shared X.
                    if (series.HasHighLowLines())
                    {
                        if (hasHigh)
                        {
                            if (hasLow)
                            {
                                highLowLineFormat.DrawLine(pointX, highY, pointX, lowY);
                            }
                        }
                    }
                    if (series.HasUpDownBars)
                    {
                        if (hasFirst)
                        {
                            if (hasLast)
                            {
                                // Bar width is the category width divided by 1 + gap ratio,
                                // truncated to whole pixels. A 100 px interval with GapWidth 150
                                // gives 40 px.
                                int barWidth = (int)(categoryWidth / (1f + gapRatio));
                                RectangleF rectangle = default(RectangleF);
                                // On a normal value axis, firstY <= lastY means the first series'
                                // point is at or above the last one on screen. That case gets the
                                // down-bar fill. The rectangle spans vertically between the two Y
                                // values, centred on pointX.
                                if (firstY <= lastY)
                                {
                                    rectangle.Width = barWidth;
                                    rectangle.Height = lastY - firstY;
                                    rectangle.X = pointX - rectangle.Width / 2f;
                                    rectangle.Y = firstY;
                                    ApplyPlotBounds(context, downBarFill, rectangle);
                                }
                                else
                                {
                                    rectangle.Width = barWidth;
                                    rectangle.Height = firstY - lastY;
                                    rectangle.X = pointX - rectangle.Width / 2f;
                                    rectangle.Y = lastY;
                                    ApplyPlotBounds(context, upBarFill, rectangle);
                                }
                            }
                        }
                    }
                }
            }
            if (!chartArea.Is3DChart())
            {
                // visiblePoints holds this series' positions, with nulls for skipped points, in
                // point order.
                App.Charting3.SeriesPointLayout.MarkVisiblePoints(context, series, visiblePoints, plotArea);
            }
            return result;
        }

        /// <summary>
        /// Measures one data label, places it relative to anchor by its effective position and an
        /// offset that clears the marker or bubble, and rounds the result into the label's layout
        /// bounds. It then draws the label from drawBounds. maxLabelWidth is passed through to
        /// measurement.
        /// </summary>
        internal static void PositionDataLabel(Graphics2.RenderContext context, Charting18.Axis axis, int seriesIndex, int pointIndex, PointF anchor, int maxLabelWidth)
        {
            SeriesList.SeriesCollection seriesCollection = axis.GetScaleInfo().GetSeriesCollection();
            SeriesModel.Series2 labelSeries = seriesCollection.GetSeriesAt(seriesIndex);
            DataPoints2.DataPoint point = labelSeries.GetPoints().GetAt(pointIndex);
            Charting.DataLabels.DataLabel dataLabel = point.GetDataLabel();
            SizeF labelSize = Charting.Labels3.DataLabelRenderer.MeasureLabelSize(context, axis, seriesCollection, seriesIndex, pointIndex, maxLabelWidth);
            float x = 0f;
            float y = 0f;
            // The label clears the point by 4 px. Series with markers add half the marker size,
            // truncated to whole pixels, and bubble series add half of DrawnSize instead.
            float offset = 4f;
            // For example, a marker of size 7 adds 3 and gives an offset of 7. A bubble of
            // DrawnSize 20 adds 10 and gives 14. Non-bubble points with no marker keep 4.
            if (labelSeries.Type != Stacking.ChartType.Bubble && labelSeries.Type != Stacking.ChartType.Bubble3D && point.GetMarker().MarkerStyle != nc.MarkerStyle.None)
            {
                offset += (int)(point.GetMarker().MarkerSize / 2f);
            }
            else if (labelSeries.Type == Stacking.ChartType.Bubble || labelSeries.Type == Stacking.ChartType.Bubble3D)
            {
                offset += point.DrawnSize / 2f;
            }
            cie.LabelPosition position = dataLabel.GetPosition();
            // A Default position is replaced by the one GetFunctionCategory returns for the
            // series' chart type.
            if (position == cie.LabelPosition.Default)
            {
                position = Charting.Labels3.DataLabelRenderer.GetFunctionCategory(seriesCollection.GetSeriesAt(seriesIndex).Type);
            }
            // Positions not named in a case, including any right-side position, take the default
            // branch: label to the right of the anchor, vertically centred. Padding is added there
            // only when the legend key is shown.
            switch (position)
            {
                case cie.LabelPosition.Center:
                    x = anchor.X - labelSize.Width / 2f;
                    y = anchor.Y - labelSize.Height / 2f;
                    break;
                default:
                    x = anchor.X + offset;
                    y = anchor.Y - labelSize.Height / 2f;
                    if (dataLabel.IsLegendKeyShown)
                    {
                        x += Charting.Labels3.DataLabelRenderer.LabelPadding;
                    }
                    break;
                // Above and Below centre the label horizontally and always add LabelPadding beyond
                // the offset. Left adds it only when a legend key is shown.
                case cie.LabelPosition.Above:
                    x = anchor.X - labelSize.Width / 2f;
                    y = anchor.Y - labelSize.Height - offset;
                    y -= Charting.Labels3.DataLabelRenderer.LabelPadding;
                    break;
                case cie.LabelPosition.Below:
                    x = anchor.X - labelSize.Width / 2f;
                    y = anchor.Y + offset;
                    y += Charting.Labels3.DataLabelRenderer.LabelPadding;
                    break;
                case cie.LabelPosition.Left:
                    x = anchor.X - labelSize.Width - offset;
                    y = anchor.Y - labelSize.Height / 2f;
                    if (dataLabel.IsLegendKeyShown)
                    {
                        x -= Charting.Labels3.DataLabelRenderer.LabelPadding;
                    }
                    break;
            }
            // Position is rounded and size is rounded up through the helper, so the stored
            // rectangle is whole pixels. ApplyLayoutBounds is then called before drawBounds is
            // read for drawing.
            dataLabel.GetPoint().layoutBounds = new Rectangle(cok.MathHelper.Round(x), cok.MathHelper.Round(y), cok.MathHelper.Ceiling(labelSize.Width), cok.MathHelper.Ceiling(labelSize.Height));
            dataLabel.GetPoint().ApplyLayoutBounds();
            Charting.Labels3.DataLabelRenderer.DrawLabel(context, axis, seriesCollection, seriesIndex, pointIndex, dataLabel.GetPoint().drawBounds);
        }

        /// <summary>
        /// Each entry must be an object array with series index, point index, a PointF anchor and
        /// an Axis at positions 0 to 3, as built by the two line layout routines.
        /// </summary>
        internal static void PositionDataLabels(Graphics2.RenderContext context, ChartModel2.ChartArea chartArea, ArrayList labelInfos)
        {
            for (int i = 0; i < labelInfos.Count; i++)
            {
                object[] info = (object[])labelInfos[i];
                int seriesIndex = (int)info[0];
                int pointIndex = (int)info[1];
                PointF anchor = (PointF)info[2];
                Charting18.Axis axis = (Charting18.Axis)info[3];
                // The width limit is a fixed share of the chart area width, so every label in the
                // batch gets the same limit.
                int maxLabelWidth = (int)(chartArea.Width * cok.MathHelper.MaxLabelWidthRatio);
                PositionDataLabel(context, axis, seriesIndex, pointIndex, anchor, maxLabelWidth);
            }
        }

        /// <summary>
        /// Time-scale counterpart of CalculateColumnPoints. X comes from how many base date units
        /// separate each point's category value from the axis minimum. Points are kept in X order
        /// within each list. The returned records have the same four-element shape.
        /// </summary>
        private static ArrayList CalculateDateColumnPoints(Graphics2.RenderContext context, SeriesModel.Series2 series, Rectangle plotArea, float baseY, double crossValue)
        {
            ChartModel2.ChartArea chartArea = series.GetChartArea();
            Stacking.ChartType[] lineTypes = new Stacking.ChartType[]
            {
                Stacking.ChartType.Line, Stacking.ChartType.LineWithMarkers
            };
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            SeriesList.SeriesCollection seriesCollection = chartArea.GetSeriesCollection();
            float gapRatio = series.GapWidth / 100f;
            Charting18.Axis categoryAxis;
            Charting18.Axis valueAxis;
            ArrayList categoryValues;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
                // Category values for the axis group are read through MeasureLabelWidths. The
                // results are later parsed as integer date serials, with the area's 1900
                // date-system flag passed along.
                categoryValues = Charting6.AxisHelper.MeasureLabelWidths(chartArea.GetSeriesCollection().GetCategoryValues(), chartArea.Uses1900DateSystem());
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
                categoryValues = Charting6.AxisHelper.MeasureLabelWidths(chartArea.GetSeriesCollection().GetSecondaryCategories(), chartArea.Uses1900DateSystem());
            }
            double maxValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
            double minValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
            crossValue = (valueAxis.IsLogarithmic ? valueAxis.ToLogScale(crossValue) : crossValue);
            bool hasDropLines = series.HasDropLines;
            Canvas2.LineFormat dropLineFormat = series.GetDropLineFormat();
            Canvas2.LineFormat highLowLineFormat = series.GetHighLowLineFormat();
            nf.BarFillStyle upBarFill = series.GetUpBarsFill();
            nf.BarFillStyle downBarFill = series.GetDownBarsFill();
            // The number of category values, not a caller-supplied count, bounds the point loop
            // and the per-category pass.
            int count = categoryValues.Count;
            Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
            // Axis limits are truncated to whole date serials before unit counting.
            int minUnit = (int)categoryAxis.MinValue;
            int maxUnit = (int)categoryAxis.MaxValue;
            int unitCount = 0;
            // The unit count mirrors the category case: units between min and max for points on
            // ticks, raised to 1 if zero. One more slot is added when points sit between ticks. If
            // 10 units are reported on a 500 px plot, slots are 50 px on ticks or about 45.5 px
            // otherwise.
            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, chartArea.Uses1900DateSystem());
                if (unitCount == 0)
                {
                    unitCount = 1;
                }
            }
            else
            {
                unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, chartArea.Uses1900DateSystem()) + 1;
            }
            double unitWidth = plotArea.Width / (double)unitCount;
            // majorWidth is overwritten for each laid-out point, so up/down bars use the value
            // from the last one. It stays 0, giving zero-width bars, if no point is laid out.
            float majorWidth = 0f;
            ArrayList result = new ArrayList();
            ArrayList seriesPointLists = new ArrayList();
            ArrayList visiblePoints = new ArrayList();
            IList seriesToDraw = new ArrayList();
            // Siblings are gathered only in 2D when high-low lines or up/down bars are requested.
            // Otherwise the series itself is the only entry.
            if (!chartArea.Is3DChart() && (series.HasHighLowLines() || series.HasUpDownBars))
            {
                seriesToDraw = seriesCollection.GetSeriesOfTypes(axisGroup, lineTypes);
            }
            else
            {
                seriesToDraw.Add(series);
            }
            for (int i = 0; i < seriesToDraw.Count; i++)
            {
                SeriesModel.Series2 current = (SeriesModel.Series2)seriesToDraw[i];
                seriesCollection.IndexOf(current, axisGroup, lineTypes);
                int seriesIndex = current.GetIndexInCollection();
                if ((chartArea.Is3DChart() && !current.Equals(series)) || (!series.HasUpDownBars && !series.HasHighLowLines() && !current.Equals(series)))
                {
                    continue;
                }
                ArrayList points = new ArrayList();
                for (int j = 0; j < count; j++)
                {
                    DataPoints2.DataPoint point = current.GetPoints().GetAt(j);
                    if (point == null || point.imethod_0())
                    {
                        points.Add(null);
                        if (current.Equals(series))
                        {
                            visiblePoints.Add(null);
                        }
                        continue;
                    }
                    // A category value that does not format as an integer makes int.Parse throw a
                    // FormatException.
                    int categoryValue = int.Parse(categoryValues[j].ToString());
                    // The date is moved to the start of its base unit, then measured in whole
                    // units from the axis minimum. In day units, a value 3 days past the minimum
                    // lands 3 slots in.
                    categoryValue = Charting22.AxisRenderer.UnitStartNumber(baseUnit, categoryValue, chartArea.Uses1900DateSystem());
                    int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, categoryValue, minUnit, chartArea.Uses1900DateSystem());
                    float offsetX = (float)(unitWidth * unitOffset);
                    // majorWidth is the pixel span from this category to one major step later,
                    // with the step set by MajorUnit in MajorUnitScale.
                    majorWidth = (float)(unitWidth * Charting22.AxisRenderer.CountUnitsBetween(baseUnit, Charting22.AxisRenderer.AddUnits(categoryAxis.BaseUnitScale, categoryAxis.MajorUnitScale, (int)categoryAxis.MajorUnit, categoryValue, chartArea.Uses1900DateSystem()), categoryValue, chartArea.Uses1900DateSystem()));
                    if (categoryAxis.AxisBetweenCategories || chartArea.IsDataTableShown)
                    {
                        offsetX += (float)(unitWidth / 2.0);
                    }
                    float x = 0f;
                    if (categoryAxis.IsPlotOrderReversed)
                    {
                        x = plotArea.X + plotArea.Width - offsetX;
                    }
                    else
                    {
                        x = plotArea.X + offsetX;
                    }
                    float y = baseY;
                    float value = (float)point.YValue;
                    // Unlike the category path, this height is computed in float, with the value
                    // narrowed to float first.
                    float height = (float)((valueAxis.IsLogarithmic ? valueAxis.ToLogScale(value) : value) - crossValue) / (float)(maxValue - minValue) * plotArea.Height;
                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();
                    if (errorBar != null && current.Equals(series) && errorBar.DisplayType != bcj.DisplayMode.None)
                    {
                        PointF errorOrigin = new PointF(x, baseY);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusHeight = 0f;
                        float plusHeight = 0f;
                        if (errorBar.Type == ErrorKinds.ErrorBarType.Custom)
                        {
                            double amount;
                            if (errorBar.MinusValue.Count > j)
                                amount = errorBar.ToNumber(errorBar.MinusValue[j]);
                            else amount = 0;
                            minusAmount = amount;
                            if (errorBar.PlusValue.Count > j)
                                amount = errorBar.ToNumber(errorBar.PlusValue[j]);
                            else amount = 0;
                            plusAmount = amount;
                        }
                        else if (errorBar.Type == ErrorKinds.ErrorBarType.Fixed)
                        {
                            minusAmount = errorBar.Amount;
                            plusAmount = minusAmount;
                        }
                        else if (errorBar.Type == ErrorKinds.ErrorBarType.Percent)
                        {
                            minusAmount = errorBar.Amount * Math.Abs(value) / 100.0;
                            plusAmount = minusAmount;
                        }
                        minusHeight = (float)((float)minusAmount / (float)(maxValue - minValue) * plotArea.Height);
                        plusHeight = (float)((float)plusAmount / (float)(maxValue - minValue) * plotArea.Height);
                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            errorOrigin.Y -= height;
                        }
                        else
                        {
                            errorOrigin.Y += height;
                        }
                        errorBar.AddSegment(errorOrigin, minusHeight, plusHeight);
                    }
                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        y -= height;
                    }
                    else
                    {
                        y += height;
                    }
                    PointF location = new PointF(x, y);
                    // Entries are inserted by X rather than appended, so a list stays ordered left
                    // to right even when category values are unsorted. Null placeholders are still
                    // appended at the end.
                    if (points.Count == 0)
                    {
                        points.Add(location);
                    }
                    else
                    {
                        InsertSortedPoint(location, points, categoryAxis.IsPlotOrderReversed);
                    }
                    if (!current.Equals(series))
                    {
                        continue;
                    }
                    if (hasDropLines)
                    {
                        dropLineFormat.DrawLine(x, y, x, baseY);
                    }
                    visiblePoints.Add(location);
                    object[] labelInfo = new object[]
                    {
                        seriesIndex, j, location, categoryAxis
                    };
                    result.Add(labelInfo);
                }
                if (current.Equals(series) && points.Count > 1)
                {
                    DrawSeriesLine(context, series, points, plotArea);
                }
                seriesPointLists.Add(points);
            }
            if (!chartArea.Is3DChart())
            {
                // This pass also requires high-low lines or up/down bars, so with a single list
                // and no extras it is skipped entirely.
                if (series.HasHighLowLines() || series.HasUpDownBars)
                {
                    for (int i = 0; i < count; i++)
                    {
                        bool hasHigh = false;
                        bool hasLow = false;
                        float highY = 0f;
                        float lowY = 0f;
                        float pointX = 0f;
                        bool hasFirst = false;
                        bool hasLast = false;
                        float firstY = 0f;
                        float lastY = 0f;
                        // Lists are compared by position i. After sorted insertion, position i is
                        // the i-th entry in X order rather than necessarily point i.
                        for (int j = 0; j < seriesPointLists.Count; j++)
                        {
                            ArrayList points = (ArrayList)seriesPointLists[j];
                            if (points.Count > i && points[i] != null)
                            {
                                PointF location = (PointF)points[i];
                                pointX = location.X;
                                if (!hasHigh)
                                {
                                    highY = location.Y;
                                    hasHigh = true;
                                }
                                else if (!hasLow)
                                {
                                    if (highY < location.Y)
                                    {
                                        lowY = highY;
                                        highY = location.Y;
                                        hasLow = true;
                                    }
                                    else
                                    {
                                        lowY = location.Y;
                                        hasLow = true;
                                    }
                                }
                                else
                                {
                                    if (highY < location.Y)
                                    {
                                        highY = location.Y;
                                    }
                                    if (lowY > location.Y)
                                    {
                                        lowY = location.Y;
                                    }
                                }
                                if (j == 0)
                                {
                                    firstY = location.Y;
                                    hasFirst = true;
                                }
                                else if (j == seriesPointLists.Count - 1)
                                {
                                    lastY = location.Y;
                                    hasLast = true;
                                }
                            }
                        }
                        if (series.HasHighLowLines())
                        {
                            if (hasHigh)
                            {
                                if (hasLow)
                                {
                                    highLowLineFormat.DrawLine(pointX, highY, pointX, lowY);
                                }
                            }
                        }
                        if (series.HasUpDownBars)
                        {
                            if (hasFirst)
                            {
                                if (hasLast)
                                {
                                    // Up/down bars here are sized from one major unit's width
                                    // instead of the base slot width, narrowed by the gap ratio.
                                    int barWidth = (int)(majorWidth / (1f + gapRatio));
                                    RectangleF rectangle = default(RectangleF);
                                    if (firstY <= lastY)
                                    {
                                        rectangle.Width = barWidth;
                                        rectangle.Height = lastY - firstY;
                                        rectangle.X = pointX - rectangle.Width / 2f;
                                        rectangle.Y = firstY;
                                        ApplyPlotBounds(context, downBarFill, rectangle);
                                    }
                                    else
                                    {
                                        rectangle.Width = barWidth;
                                        rectangle.Height = firstY - lastY;
                                        rectangle.X = pointX - rectangle.Width / 2f;
                                        rectangle.Y = lastY;
                                        ApplyPlotBounds(context, upBarFill, rectangle);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!chartArea.Is3DChart())
            {
                App.Charting3.SeriesPointLayout.MarkVisiblePoints(context, series, visiblePoints, plotArea);
            }
            return result;
        }

        /// <summary>
        /// Inserts point among the non-null entries so their X values stay ascending, passing over
        /// null placeholders. reversed only changes ties: that path puts the new point before an
        /// equal X and appends when every X is smaller.
        /// </summary>
        private static void InsertSortedPoint(PointF point, ArrayList points, bool reversed)
        {
            bool inserted = false;
            if (reversed)
            {
                // The scan stops at the first non-null entry whose X is at least the new X, and
                // the point is inserted ahead of it. For example, with X values 10, 20, 30, a
                // point at 25 goes before 30 and one at 20 goes before the existing 20.
                for (int i = 0; i <= points.Count - 1; i++)
                {
                    if (points[i] != null)
                    {
                        PointF existing = (PointF)points[i];
                        if (!(point.X > existing.X))
                        {
                            points.Insert(i, point);
                            inserted = true;
                            break;
                        }
                    }
                }
                if (inserted)
                {
                    return;
                }
                points.Add(point);
                return;
            }
            // The non-reversed path places the point right after the last non-null entry whose X
            // is not larger, or at the front if there is none.
            int index = points.Count - 1;
            // Scanning backward means equal X values keep arrival order. With 10, 20, 30, a new 20
            // lands just after the existing 20.
            while (index >= 0)
            {
                if (points[index] != null)
                {
                    PointF existing = (PointF)points[index];
                    if (point.X >= existing.X)
                    {
                        if (index == points.Count - 1)
                        {
                            points.Add(point);
                        }
                        else
                        {
                            points.Insert(index + 1, point);
                        }
                        inserted = true;
                    }
                    else
                    {
                        index--;
                        continue;
                    }
                    break;
                }
                index--;
            }
            // This is reached when the list is empty, holds only nulls, or every non-null X is
            // larger. The point then goes to index 0.
            if (!inserted)
            {
                points.Insert(0, point);
            }
        }

        /// <summary>
        /// Lays out one stacked column series point by point. It sums earlier series in the stack
        /// to find each segment's extent, clips the segment to the plot area, and records error
        /// bars and series-line segments. Records of {series index, point index, unclipped bounds,
        /// category axis, isAboveZero} are returned for segments wide enough to keep.
        /// </summary>
        internal static ArrayList CalculateStackedColumnPoints(Graphics2.RenderContext context, SeriesModel.Series2 series, Rectangle plotArea, int pointCount)
        {
            ChartModel2.ChartArea chartArea = series.GetChartArea();
            Stacking.ChartType stackedType = Stacking.ChartType.ColumnStacked;
            SeriesList.SeriesCollection seriesCollection = chartArea.GetSeriesCollection();
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            Charting18.Axis categoryAxis;
            Charting18.Axis valueAxis;
            int stackedSeriesCount;
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
                // The number of stacked-column series in the group sets how many column slots
                // share one category width.
                stackedSeriesCount = seriesCollection.CountOfType(AxisRoles.AxisGroup.Primary, stackedType);
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
                stackedSeriesCount = seriesCollection.CountOfType(AxisRoles.AxisGroup.Secondary, stackedType);
            }
            // Time-scale category axes are handed to LayoutColumns instead.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                return LayoutColumns(context, series, plotArea);
            }
            // zeroY is the pixel row of value 0, using raw, non-log axis limits. For example, max
            // 100, min -50 and a 300 px plot put zero 200 px below the top on a normal axis, or
            // 200 px above the bottom when reversed.
            float zeroY = 0f;
            if (!valueAxis.IsPlotOrderReversed)
            {
                zeroY = plotArea.Y + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
            }
            else
            {
                zeroY = plotArea.Bottom - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
            }
            // Overlap and GapWidth are percentages turned into ratios of one column width.
            float overlap = series.Overlap / 100f;
            float gapRatio = series.GapWidth / 100f;
            ArrayList result = new ArrayList();
            int intervalCount = 0;
            int categoryCount = pointCount;
            // The category slot width is derived exactly as in CalculateColumnPoints.
            if (categoryAxis.isRendered)
            {
                categoryCount = (int)categoryAxis.MaxValue;
            }
            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                intervalCount = categoryCount - 1;
                if (intervalCount == 0)
                {
                    intervalCount = 1;
                }
            }
            else
            {
                intervalCount = categoryCount;
            }
            double categoryWidth = plotArea.Width / (double)intervalCount;
            float stackOffset = 0f;
            IList stackedSeries = seriesCollection.GetSeriesOfTypes(axisGroup, new Stacking.ChartType[]
            {
                stackedType
            });
            // A series not found among this group's stacked columns yields an empty result without
            // drawing anything.
            int stackIndex = seriesCollection.IndexOf(series, axisGroup, new Stacking.ChartType[]
            {
                stackedType
            });
            if (stackIndex == -1)
            {
                return result;
            }
            int seriesIndex = series.GetIndexInCollection();
            PointStore.DataPointCollection dataPoints = series.GetPoints();
            // previousLines carries the prior point's series-line segments into DrawSeriesLines,
            // which receives it by ref across iterations.
            ArrayList previousLines = new ArrayList();
            int pointIndex = 0;
            while (pointIndex < dataPoints.Count)
            {
                DataPoints2.DataPoint point = dataPoints.GetAt(pointIndex);
                // Width divides the slot among the columns minus their overlaps, plus one gap.
                // With a 120 px slot, 3 series, 0 overlap and GapWidth 150, each column is 120 /
                // 4.5 = about 26.7 px with a 40 px gap. At 100 overlap the divisor is 2.5, giving
                // 48 px, and every series shares one X.
                float columnWidth = (float)categoryWidth / (stackedSeriesCount - overlap * (stackedSeriesCount - 1) + gapRatio);
                float overlapWidth = columnWidth * overlap;
                float gapWidth = columnWidth * gapRatio;
                // Columns start half a gap into the slot, then shift one non-overlapped width per
                // earlier series in the stack.
                stackOffset = stackIndex * (columnWidth - overlapWidth);
                float x = (float)categoryWidth * pointIndex + gapWidth / 2f + stackOffset;
                if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
                {
                    // On-tick layout centres each category on its tick, so the slot starts half a
                    // width earlier.
                    x -= (float)(categoryWidth / 2.0);
                }
                if (categoryAxis.IsPlotOrderReversed)
                {
                    // Reversing mirrors the column's right edge, which is why the width is also
                    // subtracted.
                    x = plotArea.X + plotArea.Width - x - columnWidth;
                }
                else
                {
                    x = plotArea.X + x;
                }
                ArrayList currentLines = new ArrayList();
                // A missing point draws no segment, but DrawSeriesLines is still called below with
                // an empty list for this position.
                if (point != null)
                {
                    double value = point.YValue;
                    double stackTotal = value;
                    // Positive values stack on the sum of earlier positive values, and negative
                    // ones on earlier values at or below zero. Earlier values of 10 and -5 with
                    // this value 20 give a stack total of 30. With -3 instead, the total is -8.
                    if (value >= 0.0)
                    {
                        for (int k = 0; k < stackIndex; k++)
                        {
                            DataPoints2.DataPoint other = ((SeriesModel.Series2)stackedSeries[k]).GetPoints().GetAt(pointIndex);
                            if (other != null)
                            {
                                double otherValue = other.YValue;
                                if (otherValue > 0.0)
                                {
                                    stackTotal += otherValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < stackIndex; k++)
                        {
                            DataPoints2.DataPoint other = ((SeriesModel.Series2)stackedSeries[k]).GetPoints().GetAt(pointIndex);
                            if (other != null)
                            {
                                double otherValue = other.YValue;
                                if (otherValue <= 0.0)
                                {
                                    stackTotal += otherValue;
                                }
                            }
                        }
                    }
                    // Both heights use absolute values on the same scale. With range -50 to 100
                    // over 300 px, a value of 20 with total 30 gives a 40 px column whose far edge
                    // is 60 px from zero.
                    float columnHeight = (float)Math.Abs(value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                    float stackHeight = (float)Math.Abs(stackTotal) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                    // isZero is set for a zero-height segment, which skips ApplyLabelBounds but
                    // still allows a label record.
                    bool isZero = false;
                    if (columnHeight == 0f)
                    {
                        isZero = true;
                    }
                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();
                    if (errorBar != null && errorBar.DisplayType != bcj.DisplayMode.None)
                    {
                        // The error bar is centred on the column and moved from zero to the outer
                        // end of the whole stack, on the side given by the value's sign and the
                        // axis direction.
                        PointF errorOrigin = new PointF(x + columnWidth / 2f, zeroY);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusHeight = 0f;
                        float plusHeight = 0f;
                        if (errorBar != null)
                        {
                            if (errorBar.Type == ErrorKinds.ErrorBarType.Custom)
                            {
                                double amount = errorBar.MinusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.MinusValue[pointIndex]) : 0.0;
                                minusAmount = amount;
                                amount = errorBar.PlusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.PlusValue[pointIndex]) : 0.0;
                                plusAmount = amount;
                            }
                            else if (errorBar.Type == ErrorKinds.ErrorBarType.Fixed)
                            {
                                minusAmount = errorBar.Amount;
                                plusAmount = minusAmount;
                            }
                            else if (errorBar.Type == ErrorKinds.ErrorBarType.Percent)
                            {
                                minusAmount = errorBar.Amount * Math.Abs(value) / 100.0;
                                plusAmount = minusAmount;
                            }
                            minusHeight = (float)minusAmount / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                            plusHeight = (float)plusAmount / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                            if (!valueAxis.IsPlotOrderReversed)
                            {
                                if (value <= 0.0)
                                {
                                    errorOrigin.Y += stackHeight;
                                }
                                else
                                {
                                    errorOrigin.Y -= stackHeight;
                                }
                            }
                            else if (value <= 0.0)
                            {
                                errorOrigin.Y -= stackHeight;
                            }
                            else
                            {
                                errorOrigin.Y += stackHeight;
                            }
                        }
                        errorBar.AddSegment(errorOrigin, minusHeight, plusHeight);
                    }
                    // Positive segments end at the stack total and extend back toward zero by
                    // their own height. Negative segments start past zero at stackHeight minus
                    // columnHeight. The example above gives a top 60 px above zeroY and a 40 px
                    // segment.
                    float top;
                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        top = (value < 0.0) ? (zeroY + stackHeight - columnHeight) : (zeroY - stackHeight);
                    }
                    else
                    {
                        top = (value < 0.0) ? (zeroY - stackHeight) : (zeroY + stackHeight - columnHeight);
                    }
                    // When point.method_4().IsVisible() holds, this cancels the extra pixel added
                    // below, so the rectangle keeps the exact column height.
                    if (point.GetBorder().IsVisible())
                    {
                        columnHeight -= 1f;
                    }
                    // One pixel is added to the height so adjacent segments meet. The border
                    // adjustment just above removes that extra pixel again.
                    RectangleF bounds = new RectangleF(x, top, columnWidth, columnHeight + 1f);
                    // fullBounds keeps the unclipped rectangle for the label record, while bounds
                    // is clipped for drawing.
                    RectangleF fullBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    // Vertical clipping trims to the plot top, and to the plot bottom once the
                    // overrun passes one pixel.
                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = plotArea.Y;
                    }
                    if (bounds.Bottom > plotArea.Bottom + 1)
                    {
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;
                    }
                    // Segments wholly left or right of the plot are dropped. Partly visible ones
                    // are trimmed on the overrun side.
                    if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                    {
                        if (bounds.X < plotArea.X)
                        {
                            bounds.Width -= plotArea.X - bounds.X;
                            bounds.X = plotArea.X;
                        }
                        else if (bounds.Right > plotArea.Right)
                        {
                            bounds.Width -= bounds.Right - plotArea.Right;
                        }
                        // A clipped segment is kept only if its width plus one is at least a third
                        // of the column width less one. A 31 px column needs at least 9 px left.
                        if (bounds.Width + 1f >= (columnWidth - 1f) / 3f)
                        {
                            if (!isZero)
                            {
                                ApplyLabelBounds(context, point, bounds, zeroY, valueAxis, plotArea);
                            }
                            // A segment whose centre is above zeroY counts as above zero. A zero
                            // value falls back on axis direction: above on a normal axis, below on
                            // a reversed one.
                            bool isAboveZero;
                            if (bounds.Y + bounds.Height / 2f < zeroY)
                            {
                                isAboveZero = true;
                            }
                            else if (value != 0.0)
                            {
                                isAboveZero = false;
                            }
                            else if (valueAxis.IsPlotOrderReversed)
                            {
                                isAboveZero = false;
                            }
                            else
                            {
                                isAboveZero = true;
                            }
                            object[] labelInfo = new object[]
                            {
                                seriesIndex, pointIndex, fullBounds, categoryAxis, isAboveZero
                            };
                            // Points for which imethod_0() is true still get their segment and
                            // series-line entry, but no label record.
                            if (!point.imethod_0())
                            {
                                result.Add(labelInfo);
                            }
                            // Series-line entries are stored in pairs of clipped bounds and the
                            // above-zero flag.
                            if (series.HasSeriesLines)
                            {
                                currentLines.Add(bounds);
                                currentLines.Add(isAboveZero);
                            }
                        }
                    }
                }
                // Each point's segments are handed over with the previous point's, so lines can
                // join neighbouring columns.
                DrawSeriesLines(context, series, ref previousLines, currentLines);
                pointIndex++;
            }
            return result;
        }
    }
}
