/*
 * Lays out and draws the bars of one bar-chart series, records where each bar landed so its data
 * label can be placed afterwards, and draws line series as straight or curved runs.
 * CalculateBarLayout maps each point to a rectangle inside the plot area, and hands time-scaled
 * category axes to CalculateDateBarLayout. Both map values to pixel heights, place the series' Y
 * error bar, clip the rectangle, draw it through DrawBar, and append an object[] entry per kept
 * bar. DrawLabels must run after layout, because it reads those entries back to place each label.
 * DrawLine blanks points outside a rectangle, splits the series into runs at missing points, and
 * passes each run either to DrawLineSegments, which can lower the curve tension, or to
 * DrawSmoothedCurve, which chooses straight segments or connectors by the turn angle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting
{
    internal partial struct BarChartRenderer
    {
        /// <summary>
        /// Returns one object[] per bar that survives clipping, and draws each bar as it goes.
        /// Returns an empty list when the series is not a bar series on its axis group. Points that
        /// are null or for which imethod_0 is true add no entry.
        /// </summary>
        internal static ArrayList CalculateBarLayout(Graphics2.RenderContext context, age.ChartSeries chartSeries, Rectangle plotArea, float baseLine, double originValue, int pointCount)
        {
            ArrayList barLayouts = new ArrayList();
            l.ChartArea chart = chartSeries.GetChartArea();
            AxisRoles.AxisGroup groupType = chartSeries.GetAxisGroup();
            bgq.Axis xAxis;
            bgq.Axis yAxis;
            int groupLocalType;
            // The axis group decides which category/value axis pair scales the bars, and how many
            // series share each category band (groupLocalType).
            if (groupType == AxisRoles.AxisGroup.Primary)
            {
                xAxis = chart.GetPrimaryCategoryAxis();
                yAxis = chart.GetPrimaryValueAxis();
                groupLocalType = chart.GetSeriesCollection().CountSeriesByAxis(AxisRoles.AxisGroup.Primary);
            }
            else
            {
                xAxis = chart.GetSecondaryCategoryAxis();
                yAxis = chart.GetSecondaryValueAxis();
                groupLocalType = chart.GetSeriesCollection().CountSeriesByAxis(AxisRoles.AxisGroup.Secondary);
            }
            // Time-scaled category axes space bars by date distance instead of by index. The
            // untransformed originValue is passed on, because the date method does its own log
            // conversion.
            if (xAxis.CategoryType == Categories.AxisCategoryType.Time)
                return CalculateDateBarLayout(context, chartSeries, plotArea, baseLine, originValue);

            //Get the scale of the y-axis
            double yMax = yAxis.IsLogarithmic
                ? ato.ChartMath.ToLogValue(yAxis.MaxValue)
                : yAxis.MaxValue;

            // On a logarithmic axis the range ends and the origin are all converted, so that the
            // height ratio below compares values in the same space as the converted point value.
            double yMin = yAxis.IsLogarithmic
                ? ato.ChartMath.ToLogValue(yAxis.MinValue)
                : yAxis.MinValue;

            originValue = yAxis.IsLogarithmic
                ? ato.ChartMath.ToLogValue(originValue)
                : originValue;

            //Bar width
            float overLap = 0, gapWidth = 1.5f;
            // Overlap and gap are stored as percentages on the series returned by FindSeriesByAxis
            // and become fractions here. Without such a series the defaults are no overlap and a
            // gap of 1.5 bar widths.
            age.ChartSeries pos = chart.GetSeriesCollection().FindSeriesByAxis(groupType);
            if (pos != null)
            {
                overLap = pos.Overlap / 100f;
                gapWidth = pos.GapWidth / 100f;
            }

            int numOfPoints = 0;
            // train is the number of category slots. When xAxis.yob is true it comes from the axis
            // MaxValue, truncated to int, instead of the caller's point count.
            int train = pointCount;
            if (xAxis.yob == true)
                train = (int)xAxis.MaxValue;

            // If Axis between category sets to false and Datatable is hidden,
            //then manage the numOfpoints .
            if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
            {
                // With categories on the tick marks and no data table, n categories span n-1
                // intervals, so 5 categories give 4 bands. A single category would give 0, which
                // is raised to 1 so the band width division stays finite.
                numOfPoints = train - 1;
                if (numOfPoints == 0)
                    numOfPoints = 1;
            }
            //Set numOfPoints to norma
            else
                numOfPoints = train;

            //Space between the bars.
            double bandWidth = (double)plotArea.Width / (double)numOfPoints;

            //Get the index of the series in the group with the given type.
            int seriesIndex = chart.GetSeriesCollection().IndexOfFilteredSeries(chartSeries, groupType, new Stacking.ChartType[] { Stacking.ChartType.Bar });
            // The position among bar series on the same axis group picks which slot of the band
            // this series occupies.
            if (seriesIndex == -1)
                return barLayouts;

            float barWidth, x, y;
            int index = chartSeries.GetIndex();
            buw.PointCollection points = chartSeries.GetPoints();
            acj.DataPoint series;
            double yValue;
            float barHeight;
            double yAmount, yAmount2;

            bdw.ErrorBar _errorBars;

            System.Drawing.PointF _centerPoint;
            for (int i = 0; i < points.Count; i++)
            {
                series = points.GetPoint(i);
                //Get the overlapping value.
                barWidth = (float)bandWidth / (groupLocalType - (overLap * (groupLocalType - 1)) + gapWidth);
                float overlapSpacing = barWidth * overLap;
                float gapSpacing = barWidth * gapWidth;
                float grpWidth = seriesIndex * (barWidth - overlapSpacing);
                // The left edge is the band start, plus half the gap, plus one step per earlier
                // series. In the first example, series 1 of point 2 sits at 200 + 16.7 + 22.2 =
                // 238.9 px from the plot left.
                x = (float)bandWidth * i + gapSpacing / 2 + grpWidth;
                // When categories sit on tick marks, the group is moved back half a band so it is
                // centred on the tick instead of starting at it.
                if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                    x -= (float)(bandWidth / 2);

                //If Xaxis order revesed, then calculate the startpoint.
                if (xAxis.IsPlotOrderReversed)
                    x = plotArea.X + plotArea.Width - x - barWidth;
                else
                    x = plotArea.X + x;

                //Get the Y value. and Y axis end value bar height and value.
                if (series == null || series.imethod_0())
                {
                    // Skipped points still use their slot, because x depends on i rather than on a
                    // running count.
                    continue;
                }

                yValue = series.YValue;
                // The height is (origin - value) / (yMax - yMin) scaled to the plot height, so
                // values above the origin give a negative height. For origin 0, value 50, range
                // 0..100 and a height of 200 px, the result is -100.
                barHeight = (float)(originValue - (yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yValue) : yValue)) / (float)(yMax - yMin) * plotArea.Height;

                bool isupExtend = false;
                // A value exactly at the origin is not drawn, but it still gets a layout entry so
                // its label can be placed.
                if (barHeight == 0f)
                    isupExtend = true;

                // draw the errorBars of each grid 
                _errorBars = chartSeries.GetYErrorBar();
                // The error bar is centred horizontally on the bar and starts on the baseline. It
                // is then moved by barHeight to the value end of the bar: a baseline at 300 with a
                // height of -100 puts it at 200.
                if (_errorBars != null && _errorBars.DisplayType != bcj.DisplayMode.None)
                {
                    _centerPoint = new PointF(x + barWidth / 2, baseLine);

                    yAmount = 0;
                    yAmount2 = 0;

                    // Custom reads the per-point minus and plus entries and uses 0 when a list is
                    // shorter than the point index. Fixed uses Amount on both sides. Percentage
                    // uses Amount percent of |yValue|, so 10 on -40 gives 4. Any other type leaves
                    // both at 0.
                    switch (_errorBars.Type)
                    {
                        case ErrorKinds.ErrorBarType.Custom:
                            yAmount = _errorBars.MinusValue.Count > i ? _errorBars.GetNumericValue(_errorBars.MinusValue[i]) : 0;
                            yAmount2 = _errorBars.PlusValue.Count > i ? _errorBars.GetNumericValue(_errorBars.PlusValue[i]) : 0;
                            break;
                        case ErrorKinds.ErrorBarType.Fixed:
                            yAmount = _errorBars.Amount;
                            yAmount2 = yAmount;
                            break;
                        case ErrorKinds.ErrorBarType.Percentage:
                            yAmount = _errorBars.Amount * Math.Abs(yValue) / 100;
                            yAmount2 = yAmount;
                            break;
                    }

                    // Error amounts use the same pixels-per-unit as barHeight, applied linearly,
                    // without the log conversion used for the values.
                    float _amount = ((float)yAmount / (float)(yMax - yMin) * plotArea.Height);
                    float _amount2 = ((float)yAmount2 / (float)(yMax - yMin) * plotArea.Height);

                    if (!yAxis.IsPlotOrderReversed)
                    {
                        _centerPoint.Y += barHeight;
                    }
                    else
                    {
                        _centerPoint.Y -= barHeight;
                    }

                    _errorBars.SetPosition(_centerPoint, _amount, _amount2);
                }

                //get the Y value to calc the strating point.
                y = baseLine;
                // y starts on the baseline. With a normal axis, a negative height means the bar
                // grows upward, so the sign is flipped and the top moved up: baseline 300 and -100
                // give y 200 with height 100. With a reversed axis the roles swap: positive
                // heights move the top up.
                if (!yAxis.IsPlotOrderReversed)
                {
                    if (barHeight < 0)
                    {
                        barHeight = -barHeight;
                        y -= barHeight;
                    }
                }
                else
                {
                    if (barHeight < 0)
                        barHeight = -barHeight;
                    else
                        y -= barHeight;
                }

                // draw the grid area , and compare wiht the data.
                RectangleF _bar = new RectangleF(x + 0, y, barWidth, (float)barHeight + 1);

                // The rectangle is one pixel taller than the value height. Any part above the plot
                // top is cut off, keeping the bottom edge fixed.
                if (_bar.Y < plotArea.Y)
                {
                    _bar.Height -= plotArea.Y - _bar.Y;
                    _bar.Y = plotArea.Y;
                }

                // The bottom may overhang the plot by one pixel. Beyond that it is trimmed exactly
                // to the plot bottom.
                if (_bar.Bottom > plotArea.Bottom + 1)
                    _bar.Height -= _bar.Bottom - plotArea.Bottom;

                // Bars lying wholly left or right of the plot area are dropped with no layout
                // entry, so they get no label either.
                if (_bar.Right < plotArea.X || _bar.Left > plotArea.Right)
                {
                    //Continue the next point.
                    continue;
                }
                else
                {
                    // Only one side is trimmed, left taking precedence, because a bar narrower
                    // than the plot cannot overhang both sides.
                    if (_bar.X < plotArea.X)
                    {
                        _bar.Width -= plotArea.X - _bar.X;
                        _bar.X = plotArea.X;
                    }
                    else if (_bar.Right > plotArea.Right)
                        _bar.Width -= _bar.Right - plotArea.Right;
                    // Bars clipped to less than about a third of their width are dropped. For
                    // barWidth 22.2 the threshold is 7.07, so a clipped width below 6.07 is
                    // discarded.
                    if (_bar.Width + 1 >= ((barWidth - 1) / 3))
                    {
                        //Draw the bar.
                        if (!isupExtend)
                            DrawBar(context, series, _bar, chart.GetPalette(chartSeries.UsesStylePalette()).GetColor(index), baseLine, yAxis);
                        // Entry layout read back by DrawLabels: [0] the GetIndex index, [1] point
                        // index, [2] bar rectangle, [3] category axis, [4] whether the label goes
                        // above. [4] is true when the bar top is above the baseline. For a zero
                        // value it follows the axis direction and is true only when the axis is
                        // not reversed.
                        object[] _properties = new object[] { index, i,
                        _bar, xAxis, ((_bar.Y < baseLine) ? true : ((yValue != 0) ? false : (!yAxis.IsPlotOrderReversed ? true : false)))};
                        barLayouts.Add(_properties);
                    }
                }
            }
            // Entries are in point order, so DrawLabels draws labels in the same order.
            return barLayouts;
        }

        /// <summary>
        /// Same pipeline as CalculateBarLayout, but each bar's band comes from the date distance
        /// between its category value and the axis minimum, so missing dates leave empty bands.
        /// Returns an empty list when the series is not a bar series on its group.
        /// </summary>
        private static ArrayList CalculateDateBarLayout(Graphics2.RenderContext context, age.ChartSeries chartSeries, Rectangle plotArea, float baseLine, double originValue)
        {
            l.ChartArea chart = chartSeries.GetChartArea();

            //Axes properties.
            bgq.Axis xAxis;
            bgq.Axis yAxis;
            int grpCatCount;
            ArrayList ranges;
            // group is used for the series count, and its first or second group feeds
            // CollectCategoryIndices, matching the axis group.
            App.Charting4.SeriesCollection group = chart.GetSeriesCollection();

            //Bar type
            AxisRoles.AxisGroup groupType = chartSeries.GetAxisGroup();
            if (groupType == AxisRoles.AxisGroup.Primary)
            {
                xAxis = chart.GetPrimaryCategoryAxis();
                yAxis = chart.GetPrimaryValueAxis();
                grpCatCount = group.CountSeriesByAxis(AxisRoles.AxisGroup.Primary);
                //Get the data range filer.
                ranges = Charting11.AxisScaleHelper.CollectCategoryIndices(chart.GetSeriesCollection().GetFirstGroup(), chartSeries.GetChartArea().vmethod_0());
            }
            else
            {
                xAxis = chart.GetSecondaryCategoryAxis();
                yAxis = chart.GetSecondaryValueAxis();
                grpCatCount = group.CountSeriesByAxis(AxisRoles.AxisGroup.Secondary);
                //Get the data range filer.
                ranges = Charting11.AxisScaleHelper.CollectCategoryIndices(chart.GetSeriesCollection().GetSecondGroup(), chartSeries.GetChartArea().vmethod_0());
            }
            //Bar width
            float overLap = 0, gapWidth = 1.5f;
            // Same overlap and gap source and defaults as in the category layout.
            age.ChartSeries pos = chart.GetSeriesCollection().FindSeriesByAxis(groupType);
            if (pos != null)
            {
                overLap = pos.Overlap / 100f;
                gapWidth = pos.GapWidth / 100f;
            }

            //Scale value of the y-axis.
            double yMax = yAxis.IsLogarithmic
                ? ato.ChartMath.ToLogValue(yAxis.MaxValue)
                : yAxis.MaxValue;

            // Log axes convert range and origin here, because the caller passes the raw origin
            // when delegating.
            double yMin = yAxis.IsLogarithmic
                ? ato.ChartMath.ToLogValue(yAxis.MinValue)
                : yAxis.MinValue;

            originValue = yAxis.IsLogarithmic
                  ? ato.ChartMath.ToLogValue(originValue)
                  : originValue;

            ArrayList arryclrwidth = new ArrayList();

            int points = ranges.Count;
            Units.DateUnit catTpmInterval = xAxis.BaseUnitScale;
            // The axis bounds are truncated to int before unit differences are taken.
            int catTpmStart = (int)xAxis.MinValue;
            int catTpmEnd = (int)xAxis.MaxValue;
            int numOfPoints = 0;
            if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
            {
                // On-tick placement has one band per unit step between the axis start and end.
                // Zero steps are raised to 1 to keep the band width finite.
                numOfPoints = App.Charting.AxisLabelLayout.GetUnitDifference(catTpmInterval, catTpmEnd, catTpmStart, chartSeries.GetChartArea().vmethod_0());
                if (numOfPoints == 0)
                    numOfPoints = 1;
            }
            else
            {
                // Between-category placement adds one band, so the last date also gets a full
                // band.
                numOfPoints = App.Charting.AxisLabelLayout.GetUnitDifference(catTpmInterval, catTpmEnd, catTpmStart, chartSeries.GetChartArea().vmethod_0()) + 1;
            }
            //Space between the bars.
            double bandWidth = (double)plotArea.Width / (double)numOfPoints;

            acj.DataPoint series;
            double yValue;
            float barHeight;
            float x, y, barWidth;
            double yAmount, yAmount2;

            bdw.ErrorBar _errorBars;

            PointF _centerPoint;

            //Iterate through each point.
            for (int idx = 0; idx < points; idx++)
            {
                series = chartSeries.GetPoints().GetPoint(idx);
                //Get the overlapping value.
                barWidth = (float)(bandWidth / (grpCatCount - (overLap * (grpCatCount - 1)) + gapWidth));
                float overlapSpacing = barWidth * overLap;
                float gapSpacing = barWidth * gapWidth;

                int value = int.Parse(ranges[idx].ToString());
                // The category value is snapped to the start of its period before counting units
                // from the axis start. The bar then sits po bands in: with bands of 20 px, po 3
                // gives 60 px.
                value = App.Charting.AxisLabelLayout.GetPeriodStart(catTpmInterval, value, chartSeries.GetChartArea().vmethod_0());
                int po = App.Charting.AxisLabelLayout.GetUnitDifference(catTpmInterval, value, catTpmStart, chartSeries.GetChartArea().vmethod_0());
                //Get the start point
                float grpWidth = (float)(bandWidth * po);

                // On-tick placement moves half a band back so bars centre on their date tick.
                if (!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                    grpWidth -= (float)(bandWidth / 2);

                //get the X 
                x = 0;
                // Both directions add half the gap and a one-pixel offset. The reversed direction
                // also subtracts the bar width so x stays the left edge.
                if (xAxis.IsPlotOrderReversed)
                    x = plotArea.X + plotArea.Width - grpWidth - gapSpacing / 2 - (float)barWidth - 1;
                else
                    x = plotArea.X + grpWidth + gapSpacing / 2 + 1;

                int seriesIndex = group.IndexOfFilteredSeries(chartSeries, groupType, new Stacking.ChartType[] { Stacking.ChartType.Bar });
                // The lookup does not depend on idx, so a -1 result returns on the first pass with
                // an empty list.
                if (seriesIndex == -1)
                    return arryclrwidth;

                int index = chartSeries.GetIndex();

                // The series slot offset moves toward the axis origin side in both directions,
                // leftward when the axis is reversed.
                if (xAxis.IsPlotOrderReversed)
                    x -= (float)(seriesIndex * (barWidth - overlapSpacing));
                else
                    x += (float)(seriesIndex * (barWidth - overlapSpacing));

                //point is null or not
                if (series == null || series.imethod_0())
                    continue;

                yValue = series.YValue;
                // Same height mapping as the category layout: a negative result means above the
                // origin.
                barHeight = (float)(originValue - (yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yValue) : yValue)) / (float)(yMax - yMin) * plotArea.Height;

                bool isupExtend = false;
                if (barHeight == 0f)
                    isupExtend = true;

                _errorBars = chartSeries.GetYErrorBar();

                // Error bars are positioned exactly as in the category layout, with custom values
                // indexed by idx.
                if (_errorBars != null && _errorBars.DisplayType != bcj.DisplayMode.None)
                {
                    _centerPoint = new PointF(x + barWidth / 2, baseLine);

                    yAmount = 0;
                    yAmount2 = 0;

                    switch (_errorBars.Type)
                    {
                        case ErrorKinds.ErrorBarType.Custom:
                            yAmount = _errorBars.MinusValue.Count > idx ? _errorBars.GetNumericValue(_errorBars.MinusValue[idx]) : .0;
                            yAmount2 = _errorBars.PlusValue.Count > idx ? _errorBars.GetNumericValue(_errorBars.PlusValue[idx]) : .0;
                            break;
                        case ErrorKinds.ErrorBarType.Fixed:
                            yAmount = _errorBars.Amount;
                            yAmount2 = yAmount;
                            break;
                        case ErrorKinds.ErrorBarType.Percentage:
                            yAmount = _errorBars.Amount * Math.Abs(yValue) / 100;
                            yAmount2 = yAmount;
                            break;
                    }
                    float _amount = ((float)yAmount / (float)(yMax - yMin) * plotArea.Height);
                    float _amount2 = ((float)yAmount2 / (float)(yMax - yMin) * plotArea.Height);

                    if (!yAxis.IsPlotOrderReversed)
                    {
                        _centerPoint.Y += barHeight;
                    }
                    else
                    {
                        _centerPoint.Y -= barHeight;
                    }
                    _errorBars.SetPosition(_centerPoint, _amount, _amount2);
                }

                //Draw  each Rectangle for the points 
                y = baseLine;
                // Same sign handling as the category layout, keeping the rectangle height
                // non-negative.
                if (!yAxis.IsPlotOrderReversed)
                {
                    if (barHeight < 0)
                    {
                        barHeight = -barHeight;
                        y -= barHeight;
                    }
                }
                else
                {
                    if (barHeight < 0)
                        barHeight = -barHeight;
                    else
                        y -= barHeight;
                }


                RectangleF _bar = new RectangleF(x, y, barWidth, (float)barHeight + 1);

                //Reject out of orientaion.
                if (_bar.Y < plotArea.Y)
                {
                    _bar.Height -= plotArea.Y - _bar.Y;
                    _bar.Y = plotArea.Y;
                }
                if (_bar.Bottom > plotArea.Bottom + 1)
                    _bar.Height -= _bar.Bottom - plotArea.Bottom;

                if (_bar.Right < plotArea.X || _bar.Left > plotArea.Right)
                {
                    continue;
                }
                else
                {
                    if (_bar.X < plotArea.X)
                    {
                        _bar.Width -= plotArea.X - _bar.X;
                        _bar.X = plotArea.X;
                    }
                    else if (_bar.Right > plotArea.Right)
                        _bar.Width -= _bar.Right - plotArea.Right;
                    // Same one-third width threshold as the category layout.
                    if (_bar.Width + 1 >= ((barWidth - 1) / 3))
                    {
                        //Draw the rectangle
                        if (!isupExtend)
                            DrawBar(context, series, _bar, chart.GetPalette(chartSeries.UsesStylePalette()).GetColor(index), baseLine, yAxis);
                        // Same five-slot entry layout that DrawLabels reads, with idx as the point
                        // index.
                        object[] _properties = new object[] { index, idx, _bar, xAxis ,((_bar.Y < baseLine) ? true : ((yValue != 0) ? false : (!yAxis.IsPlotOrderReversed ? true : false)))};
                        arryclrwidth.Add(_properties);
                    }
                }
            }
            return arryclrwidth;
        }

        /// <summary>
        /// Draws one bar: a fill that may be inverted, a border inset by half its width, and an
        /// optional shadow. The point's bounds are stored before any pixel snapping, and only when
        /// the point has a fill format or a visible border.
        /// </summary>
        private static void DrawBar(Graphics2.RenderContext context, acj.DataPoint point, RectangleF bounds, Color color, float baseLine, bgq.Axis valueAxis)
        {
            //Cache the chart bounds.

            if (point.GetFill().Formatting != cit.TextFormatting2.None || point.GetBorder().IsVisible())
                point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));

            // Bars narrower than 10 px get a whole-pixel X (cast to int truncates) so thin bars do
            // not blur. The height and width are left unchanged.
            if (bounds.Width < 10)
                bounds.X = (float)(int)bounds.X;

            // Get the invert best fill value.
            bool invert = point.GetEnvironment().Initialize().GetFill().InvertIfNegative;

            // The point's own InvertIfNegative wins over the series setting unless IsAutomatic is set on
            // its fill.
            if (!point.GetFill().IsAutomatic)
                invert = point.GetFill().InvertIfNegative;

            // Inversion only applies on the negative side of the baseline. On a normal axis the
            // bottom must be more than 2 px below it; on a reversed axis the top must be more than
            // 2 px above it. A baseline of 300 and a bottom of 350 qualify.
            bool invertIfNegative = false;
            //invert series.
            if ((bounds.Bottom - 2 > baseLine && invert != false && !valueAxis.IsPlotOrderReversed)
                 || (bounds.Y + 2 < baseLine && invert != false && valueAxis.IsPlotOrderReversed))
                    invertIfNegative = true;

            //Fill color
            if (point.GetFill().Formatting != cit.TextFormatting2.None)
            {
                // The brush is built for the unshifted rectangle. The half-pixel upward shift then
                // carries on into the border and shadow below, because bounds is a local copy.
                using (Brush fBrush = Charting.Fills.FillHelper.CreateBrushForArea(point.GetFill(), bounds, invertIfNegative))
                {
                    bounds.Y -= 0.5F;

                    context.iba(fBrush, bounds);
                }
            }

            //Leave space for the border.
            if (bounds.Width > point.GetBorder().Settings.Width / 2)
                bounds.Width -= (float)(point.GetBorder().Settings.Width / 2);
            if (bounds.Height > point.GetBorder().Settings.Width / 2)
                bounds.Height -= (float)point.GetBorder().Settings.Width / 2;

            //Border color
            Charting.Lines.LineHelper.DrawRectangleOutline(context, bounds, point.GetBorder());

            // A bottom less than 2 px below the baseline counts as resting on it: a baseline of
            // 300 with a bottom of 301 gives true.
            bool sticktBottom = false;
            if (bounds.Bottom - 2 < baseLine)
                sticktBottom = true;

            // When IsShadowed is set and the bar has a fill or border, a 2 px black line runs down
            // the right side one pixel out. A second runs under the bottom unless the bar sits on
            // the baseline.
            if (point.IsShadowed())
            {
                //Draw the shaped bar.
                if (point.GetFill().Formatting != cit.TextFormatting2.None || point.GetBorder().Formatting != cit.TextFormatting2.None)
                {
                    using (Pen blkPen = new Pen(Color.Black, 2))
                    {
                        int xPos = 2;
                        int yPos = 1;

                        // Both lines go into one figure of the path, so they are joined through
                        // the bar's bottom-right corner.
                        GraphicsPath points = new GraphicsPath();
                        points.AddLine(bounds.Right + 1, bounds.Y + 2, bounds.Right + 1, bounds.Bottom + 1);
                        if (!sticktBottom)
                            points.AddLine(bounds.X + xPos, bounds.Bottom + yPos, bounds.Right + yPos, bounds.Bottom + yPos);

                        context.imethod_18(blkPen, points);
                    }
                }
            }

        }

        /// <summary>
        /// Fills and outlines a plain box from a BarFill, without inversion or shadow. Only the
        /// right edge is inset for the border, and the height is raised to at least 1 px so a flat
        /// box still shows an outline.
        /// </summary>
        private static void DrawFilledBox(Graphics2.RenderContext context, bxy.BarFill fill, RectangleF bounds)
        {
            //Get the fill color
            if (fill.GetFill().Formatting != cit.TextFormatting2.None)
            {
                using (Brush fBrush = Charting.Fills.FillHelper.CreateBrush(fill.GetFill(), bounds))
                {
                    context.iba(fBrush, bounds);
                }
            }

            //Draw the border style
            if (fill.GetBorder().IsVisible())
            {
                if (bounds.Width > fill.GetBorder().Settings.Width / 2)
                    bounds.Width -= (float)fill.GetBorder().Settings.Width / 2;
                if (bounds.Height < 1)
                    bounds.Height = 1;
                Charting.Lines.LineHelper.DrawRectangleOutline(context, bounds, fill.GetBorder());
            }
        }


        /// <summary>
        /// Render the data labes.
        /// </summary>
        internal static void DrawLabels(Graphics2.RenderContext context, l.ChartArea chart, ArrayList layouts)
        {
            // Each entry is an object[] built by the layout methods. The casts below depend on its
            // slot order and types.
            for (int idx = 0; idx < layouts.Count; idx++)
            {
                object[] _properties = (object[])layouts[idx];
                // Slot 0 is the index GetIndex returned when the layout was built. DrawLabel uses
                // it as a position in the series collection.
                int gIndex = (int)_properties[0];
                int index = (int)_properties[1];
                RectangleF re = (RectangleF)_properties[2];
                bgq.Axis xAxis = (bgq.Axis)_properties[3];

                // This value is denotes whether barHeight is negative
                bool invertAngle = (bool)_properties[4];
                //To predict the label height and width.
                int offset = (int)(chart.Width * ato.ChartMath.zcn);

                DrawLabel(context, xAxis, gIndex, index, re, invertAngle, offset);
            }
        }

        /// <summary>
        /// Places one data label against its bar rectangle and draws it. x centres the label on the
        /// bar. y depends on the label position, and on whether the bar rises above the baseline.
        /// </summary>
        private static void DrawLabel(Graphics2.RenderContext context, bgq.Axis axis, int seriesIndex, int pointIndex, RectangleF bounds, bool isAbove, int offset)
        {
            App.Charting4.SeriesCollection groups = axis.GetChartArea().GetSeriesCollection();

            //Get the data label format
            Charting14.DataLabel lbl = groups.SeriesAt(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();

            //Get the label size
            SizeF labelSize = App.Charts.Labels.DataLabelLayout.MeasureLabel(context, axis, groups, seriesIndex, pointIndex, offset);

            float prntX = bounds.X + bounds.Width / 2 - labelSize.Width / 2;
            float prntY = 0;
            cie.LabelPosition position = lbl.GetPosition();
            // BestFit is replaced by the default position GetLabelPositionCategory gives for this
            // series type.
            if (position == cie.LabelPosition.BestFit)
                position = App.Charts.Labels.DataLabelLayout.GetLabelPositionCategory(groups[seriesIndex].Type);
            switch (position)
            {
                // Any other position puts the label outside the value end. With Y 100, height 80
                // and a 12 px label: above gives 100 - 12 - 1 = 87, below gives 180 + 5 = 185.
                default:
                    if (isAbove)
                    {
                        prntY = bounds.Y - labelSize.Height;
                        prntY += -1;
                    }
                    else
                    {
                        prntY = bounds.Y + bounds.Height;
                        prntY += 5;
                    }
                    break;
                case cie.LabelPosition.Center:
                    // Centred vertically: (100 + 40 - 6) = 134 for the same rectangle.
                    prntY = bounds.Y + bounds.Height / 2 - labelSize.Height / 2;
                    break;
                case cie.LabelPosition.InsideBase:
                    if (isAbove)
                    {
                        // InsideBase puts the label at the baseline end. For a rising bar that is
                        // the bottom: 180 - 12 - 1 = 167.
                        prntY = bounds.Y + bounds.Height - labelSize.Height;
                        prntY += -1;
                    }
                    else
                    {
                        prntY = bounds.Y;
                        prntY += 5;
                    }
                    break;
                case cie.LabelPosition.InsideEnd:
                    if (isAbove)
                    {
                        // InsideEnd puts the label at the value end inside the bar. For a rising
                        // bar that is the top: 100 + 5 = 105.
                        prntY = bounds.Y;
                        prntY += 5;
                    }
                    else
                    {
                        prntY = bounds.Y + bounds.Height - labelSize.Height;
                        prntY += -1;
                    }
                    break;
            }

            age.ChartSeries chart = groups.SeriesAt(seriesIndex);
            // For bar series the label is kept from running past the far end of a short bar. For a
            // rising bar, if label bottom plus padding passes the bar bottom, it is pulled up by
            // the excess. For a falling bar it is pushed down to the bar top.
            if (chart.IsChartType(new Stacking.ChartType[] { Stacking.ChartType.Bar }))
            {
                if (isAbove)
                {
                    if (prntY + App.Charts.Labels.DataLabelLayout.LegendKeyPadding + labelSize.Height > bounds.Bottom)
                        prntY -= prntY + App.Charts.Labels.DataLabelLayout.LegendKeyPadding + labelSize.Height - bounds.Bottom;
                }
                else
                    if (prntY < bounds.Y)
                        prntY += bounds.Y - prntY;
            }
            // The position is rounded to the nearest pixel and the size rounded up. The rectangle
            // must be stored before UpdateDrawBounds, whose DrawBounds is what gets drawn.
            lbl.GetSeries().yqb = new Rectangle(ato.ChartMath.RoundToInt(prntX), ato.ChartMath.RoundToInt(prntY), ato.ChartMath.RoundUp(labelSize.Width), ato.ChartMath.RoundUp(labelSize.Height));
            lbl.GetSeries().UpdateDrawBounds();
            App.Charts.Labels.DataLabelLayout.DrawLabelInRectangle(context, axis, groups, seriesIndex, pointIndex, lbl.GetSeries().DrawBounds);
        }




        /// <summary>
        /// Draws a line series clipped to clipBounds, restoring the graphics state at the end.
        /// Points are blanked in the caller's list itself: each non-null point, divided by 10 on
        /// both axes, is tested against the rectangle from imethod_50, and those outside become
        /// null.
        /// </summary>
        internal static void DrawLine(Graphics2.RenderContext context, age.ChartSeries lineSeries, System.Collections.IList linePoints, System.Drawing.Pen pen, System.Drawing.Rectangle clipBounds)
        {
            System.Drawing.Drawing2D.GraphicsState _gState = context.SaveState();
            System.Drawing.RectangleF _actual = context.imethod_50();

            context.ibn(clipBounds);

            bool isLine = false;
            // For these four scatter-line types, points with a blank or error X still join the
            // line. Other types skip them.
            if (lineSeries.Type == Stacking.ChartType.ScatterLineNoMarkers || lineSeries.Type == Stacking.ChartType.ScatterSmoothNoMarkers || lineSeries.Type == Stacking.ChartType.ScatterLine || lineSeries.Type == Stacking.ChartType.ScatterSmooth)
                isLine = true;

            for (int idx = 0; idx < linePoints.Count; idx++)
                if (linePoints[idx] != null)
                {
                    System.Drawing.PointF data = (System.Drawing.PointF)linePoints[idx];
                    if (Charting.Lines.LineHelper.IsPointOutsideRectangle( new System.Drawing.PointF(data.X / 10, data.Y / 10), _actual))
                        linePoints[idx] = null;
                }

            // The Smooth setting routes runs through DrawLineSegments. The other branch groups
            // points by border style and uses DrawSmoothedCurve.
            if (lineSeries.Smooth)
            {
                //filet out the null

                if (linePoints.Count > 1)
                {
                    ArrayList spoints = new ArrayList();
                    // bkupIdx holds the data index of the current run's first point, and
                    // _actualIdx the data indices skipped inside it. DrawLineSegments needs both
                    // to map screen points back to data points for per-point colours.
                    int bkupIdx = 0;

                    System.Collections.ArrayList _actualIdx = new System.Collections.ArrayList();

                    for (int idx = 0; idx < linePoints.Count; idx++)
                    {
                        acj.DataPoint pt = lineSeries.GetPoints().GetPoint(idx);
                        // For radar types the last slot is checked against point 0, since it
                        // closes the loop back to the first point.
                        if (idx == linePoints.Count - 1)
                            if (lineSeries.Type == Stacking.ChartType.Radar || lineSeries.Type == Stacking.ChartType.RadarMarkers)
                                pt = lineSeries.GetPoints().GetPoint(0);
                        //Consider as line segment is break to next.
                        if (pt == null)
                        {
                            // A missing data point ends the current run. Runs of one point are
                            // discarded without drawing.
                            if (spoints.Count > 1)
                                DrawLineSegments(context, pen, spoints, clipBounds, bkupIdx, idx, _actualIdx, lineSeries);
                            spoints.Clear();
                            _actualIdx.Clear();
                        }
                        else
                        {
                            if (pt != null && !isLine)
                                if (pt.IsXBlank() || pt.IsError() || pt.IsXError())
                                {
                                    // Skipped points leave no screen point in the run. Their index
                                    // is recorded so colour lookup can step over them.
                                    _actualIdx.Add(idx);
                                    continue;
                                }
                            if (linePoints[idx] != null)
                            {
                                System.Drawing.PointF currentPoint = (System.Drawing.PointF)linePoints[idx];
                                spoints.Add(currentPoint);
                                if (spoints.Count == 1)
                                    bkupIdx = idx;
                            }
                            else
                            {
                                //Empty
                                if (spoints.Count > 1)
                                    DrawLineSegments(context, pen, spoints, clipBounds, bkupIdx, idx, _actualIdx, lineSeries);
                                spoints.Clear();
                                _actualIdx.Clear();
                            }
                        }
                    }
                    // The final run ends at the last index.
                    if (spoints.Count > 1)
                        DrawLineSegments(context, pen, spoints, clipBounds, bkupIdx, linePoints.Count - 1, _actualIdx, lineSeries);
                }
            }
            else
            {
                //Non smooth curve
                if (linePoints.Count > 1)
                {
                    System.Collections.ArrayList data = new System.Collections.ArrayList();
                    object sPoint = null;
                    acj.DataPoint sSeries = null;
                    int i = 0;

                    // Finds the first usable point, seeds the run with its screen point when it
                    // has one, and remembers its data point for the border style.
                    for (; i < linePoints.Count; i++)
                    {
                        acj.DataPoint pt = lineSeries.GetPoints().GetPoint(i);
                        if (pt == null || isLine || (!pt.IsXBlank() && !pt.IsError() && !pt.IsXError()))
                        {
                            sPoint = linePoints[i];
                            sSeries = pt;
                            if (sPoint != null)
                                data.Add(sPoint);
                            break;
                        }
                    }

                    // The main loop starts at index 1 and builds runs of consecutive points that
                    // share a border style.
                    for (int idx = 1; idx < linePoints.Count; idx++)
                    {
                        object cPoint = linePoints[idx];
                        acj.DataPoint cSeries = lineSeries.GetPoints().GetPoint(idx);
                        if (idx == linePoints.Count - 1)
                            if (lineSeries.Type == Stacking.ChartType.Radar || lineSeries.Type == Stacking.ChartType.RadarMarkers)
                                cSeries = lineSeries.GetPoints().GetPoint(0);

                        if (cSeries == null || isLine || (!cSeries.IsXBlank() && !cSeries.IsError() && !cSeries.IsXError()))
                        {
                            if ((cSeries != null) && (cPoint != null))
                            {
                                // When the border differs from the run's, the run is drawn with
                                // the earlier point's border. The new run starts from the run's
                                // last screen point so the two join. With A, B sharing a style and
                                // C differing, A-B is drawn and [B, C] starts.
                                if (sSeries != null && !sSeries.GetBorder().Matches(cSeries.GetBorder()) && data.Count > 1)
                                {
                                    PointF[] points = ToPointArray(data);
                                    DrawSmoothedCurve(context, points, sSeries);
                                    sSeries = cSeries;
                                    PointF _lastPoint = (PointF)data[data.Count - 1];
                                    data.Clear();

                                    if (cPoint != null)
                                    {
                                        data.Add(_lastPoint);
                                        data.Add(cPoint);
                                        continue;
                                    }
                                }
                                if (cPoint != null)
                                    data.Add(cPoint);
                                sSeries = cSeries;
                            }
                            else
                            {
                                // A missing data point or blanked screen point ends the run. A
                                // lone point is dropped.
                                if (data.Count > 1)
                                {
                                    PointF[] points = ToPointArray(data);
                                    DrawSmoothedCurve(context, points, sSeries);
                                }
                                data.Clear();
                                sSeries = cSeries;
                            }
                        }
                    }

                    //Draw pending points.
                    if (data.Count > 1)
                    {
                        PointF[] points = ToPointArray(data);
                        DrawSmoothedCurve(context, points, sSeries);
                    }
                }
            }

            // Restoring the state also removes the clip set at the start.
            context.RestoreState(_gState);
        }


        /// <summary>
        /// Draw a single curve
        /// </summary>
        private static void DrawLineSegments(Graphics2.RenderContext context, Pen pen, System.Collections.IList linePoints, Rectangle bounds, int startIndex, int endIndex, System.Collections.ArrayList skippedIndices, age.ChartSeries lineSeries)
        {
            float nonOverlap = 0.3f;
            float noOffset = 0.5f;

            PointF[] pts;

            // Runs of one or two points have no jumps to detect and are drawn whole at the normal
            // tension.
            if (linePoints.Count < 3)
            {
                pts = ToPointArray(linePoints);
                if (!lineSeries.IsColorVaried)
                {
                    context.imethod_7(pen, pts, noOffset);
                }
                else
                    DrawColoredSegments(context, lineSeries.GetPoints(), pts, noOffset, startIndex, endIndex, skippedIndices);
                return;
            }

            System.Collections.ArrayList spoints = new ArrayList();
            bool cleared = false;
            bool tobreak = false;
            int cdpi = startIndex;
            for (int idx = 0; idx < linePoints.Count; idx++)
            {
                PointF currentPoint = (PointF)linePoints[idx];
                spoints.Add(currentPoint);
                if (spoints.Count == 1)
                    startIndex = cdpi;
                else
                {
                    cdpi++;
                    // cdpi moves to the next data index that was not skipped, matching the screen
                    // point just added.
                    while (skippedIndices.Contains(cdpi))
                        cdpi++;
                }
                if (spoints.Count >= 3)
                {
                    PointF p1 = (PointF)spoints[spoints.Count - 3];
                    PointF p2 = (PointF)spoints[spoints.Count - 2];
                    float slope2 = ((float)currentPoint.Y - (float)p2.Y) / ((float)currentPoint.X - (float)p2.X);

                    float y1 = p2.Y - p1.Y;
                    float y2 = currentPoint.Y - (float)p2.Y;

                    // Only a steep, sudden jump goes on to the bounds check; other points just
                    // extend the run. With X steps of 1 and Y going 10, 12, 40: slope 28 and a
                    // rise ratio of 28 / 2 = 14 pass.
                    if ((Math.Abs(slope2) < 2) || (y2 / (y1) < 8))
                        continue;
                    
                }
                    
                bool cur = Charting.Lines.LineHelper.IsPointOutsideRect(currentPoint, bounds);
                if (cur)
                {
                    // An outside point after some inside point closes the run. The following
                    // outside points are taken into the run too, and idx is stepped back so the
                    // outer loop resumes at the first point inside again.
                    if (cleared)
                    {
                        // ptIndex marks the point just before the current one, fixed before the
                        // extra outside points are added.
                        int ptIndex = (spoints.Count - 1) - 1;
                        idx++;
                        for (; idx < linePoints.Count; idx++)
                        {
                            PointF ft = (PointF)linePoints[idx];
                            if (!Charting.Lines.LineHelper.IsPointOutsideRect(ft, bounds))
                                break;
                            else
                                spoints.Add(ft);
                        }
                        idx--;

                        if ((spoints.Count != 2) && (ptIndex != 0))
                        {
                            if (spoints.Count > 2)
                            {
                                // The part up to ptIndex is drawn at the normal tension. The part
                                // from ptIndex through the outside points uses the lowered
                                // tension, and a new run starts at the current point.
                                PointF[] points = ToPointRange(spoints, 0, ptIndex);
                                if (!lineSeries.IsColorVaried)
                                    context.imethod_7(pen, points, noOffset);
                                else
                                    DrawColoredSegments(context, lineSeries.GetPoints(), points, noOffset, startIndex, (startIndex + ptIndex), skippedIndices);

                                DrawPolyline(context, pen, ToPointRange(spoints, ptIndex, spoints.Count - 1), nonOverlap, startIndex + ptIndex, cdpi, skippedIndices, lineSeries);
                                spoints.Clear();
                                spoints.Add(currentPoint);
                                startIndex = cdpi;
                                tobreak = false;
                                cleared = false;
                            }
                        }
                        else
                        {
                            // A two-point run, or one whose break is at the start, is drawn
                            // entirely at the lowered tension.
                            DrawPolyline(context, pen, ToPointArray(spoints), nonOverlap, startIndex, cdpi, skippedIndices, lineSeries);
                            spoints.Clear();
                            spoints.Add(currentPoint);
                            startIndex = cdpi;
                            tobreak = false;
                            cleared = false;
                        }
                    }
                }
                else
                {
                    if (tobreak)
                    {
                        // Coming back inside after an outside point closes the run at the lowered
                        // tension and restarts it at the current point.
                        DrawPolyline(context, pen, ToPointArray(spoints), nonOverlap, startIndex, cdpi, skippedIndices, lineSeries);
                        spoints.Clear();
                        spoints.Add(currentPoint);
                        startIndex = cdpi;
                        tobreak = false;
                        cleared = false;
                    }
                }

                // The flags record whether the last checked point was outside or inside. Points
                // skipped by the jump test leave them unchanged.
                if (cur)
                    tobreak = true;
                else
                    cleared = true;
            }

            // A run left open ends at the lowered tension if its last checked point was outside,
            // and at the normal tension otherwise.
            if (spoints.Count > 1)
            {
                if (tobreak)
                    DrawPolyline(context, pen, ToPointArray(spoints), nonOverlap, startIndex, cdpi, skippedIndices, lineSeries);
                else
                {
                    PointF[] points = ToPointArray(spoints);
                    if (!lineSeries.IsColorVaried)
                    {
                        context.imethod_7(pen, points, noOffset);
                    }
                    else
                        DrawColoredSegments(context, lineSeries.GetPoints(), points, noOffset, startIndex, cdpi, skippedIndices);
                }
            }
        }

        /// <summary>
        /// Scales the tension down for runs that span a large area. If the larger of the two
        /// GetPowerOfTen results for the X and Y spans exceeds 4, tension is multiplied by 10^(4 -
        /// pt). For pt 6 that turns 0.3 into 0.003.
        /// </summary>
        private static void DrawPolyline(Graphics2.RenderContext context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, System.Collections.ArrayList skippedIndices, age.ChartSeries lineSeries)
        {
            float xMin = 0, xMax = 0, yMin = 0, yMax = 0;
            for (int i = 0; i < points.Length; i++)
                if (i == 0)
                {
                    xMin = points[i].X;
                    xMax = xMin;
                    yMin = points[i].Y;
                    yMax = yMin;
                }
                else
                {
                    if (points[i].X < xMin)
                        xMin = points[i].X;
                    if (points[i].X > xMax)
                        xMax = points[i].X;
                    if (points[i].Y < yMin)
                        yMin = points[i].Y;
                    if (points[i].Y > yMax)
                        yMax = points[i].Y;
                }

            int x = ato.ChartMath.GetPowerOfTen(xMax - xMin);
            int y = ato.ChartMath.GetPowerOfTen(yMax - yMin);
            int pt = x > y ? x : y;

            if (pt > 4)
                tension = tension * (float)Math.Pow(10, 4 - pt);
            if (!lineSeries.IsColorVaried)
            {
                context.imethod_7(pen, points, tension);
            }
            else
                DrawColoredSegments(context, lineSeries.GetPoints(), points, tension, startIndex, endIndex, skippedIndices);
        }

        /// <summary>
        /// Draws each segment with the border pen of the data point at its end. Data indices run
        /// from startIndex + 1 to endIndex, skipping recorded indices and any past the collection.
        /// Segment stpt is drawn only while one exists, and stpt advances for every non-null point.
        /// </summary>
        private static void DrawColoredSegments(Graphics2.RenderContext context, buw.PointCollection pointCollection, PointF[] points, float tension, int startIndex, int endIndex, System.Collections.ArrayList skippedIndices)
        {
            int stpt = 0;
            for (int idx = startIndex + 1; idx <= endIndex; idx++)
                if (!skippedIndices.Contains(idx) && idx < pointCollection.Count)
                {
                    acj.DataPoint pt = pointCollection.GetPoint(idx);
                    if (pt != null)
                    {
                        // One pen is created and disposed per segment, because each data point may
                        // carry its own border.
                        using (Pen blkPen = Charting.Lines.LineHelper.CreateLinePen(pt.GetBorder()))
                        {
                            if (stpt < points.Length - 1)
                                context.imethod_8(blkPen, points, stpt, 1, tension);
                            stpt++;
                        }
                    }
                }
        }


        /// <summary>
        /// Every item must be a boxed PointF: unboxing a null item throws.
        /// </summary>
        private static PointF[] ToPointArray(System.Collections.IList list)
        {
            PointF[] _values = new PointF[list.Count];
            for (int idx = 0; idx < list.Count; idx++)
            {
                _values[idx] = (PointF)list[idx];
            }
            return _values;
        }

        /// <summary>
        /// Both ends are inclusive, so start 2 and end 4 give three points.
        /// </summary>
        private static PointF[] ToPointRange(System.Collections.IList list, int start, int end)
        {
            PointF[] _values = new PointF[end - start + 1];
            for (int idx = start; idx <= end; idx++)
            {
                _values[idx - start] = (PointF)list[idx];
            }
            return _values;
        }

        /// <summary>
        /// Draws one border-style run. Where the path turns back sharply it uses straight lines,
        /// and elsewhere it hands groups of points to DrawConnector. Callers pass at least two
        /// points.
        /// </summary>
        private static void DrawSmoothedCurve(Graphics2.RenderContext context, PointF[] curvePoints, acj.DataPoint dataPoint)
        {
            //Just the simple line with two points.
            if (curvePoints.Length < 3)
            {
                Charting.Lines.LineHelper.DrawLinePoints(context, curvePoints[0], curvePoints[1], dataPoint.GetBorder());
                return;
            }

            // Passed by ref, so the array used below may be a different one from the array passed
            // in.
            RemoveCoincidentPoints(ref curvePoints);

            System.Collections.ArrayList points = new System.Collections.ArrayList();
            PointF origin = curvePoints[0];
            PointF pointA = curvePoints[1];
            points.Add(origin);
            points.Add(pointA);
            for (int idx = 2; idx < curvePoints.Length; idx++)
            {
                PointF pointB = curvePoints[idx];
                // The angle at pointA between the previous and next points: 180 degrees is
                // straight on, and small values mean the line doubles back.
                double angle = ComputeAngle(origin, pointA, pointB);
                angle = (angle * 180) / Math.PI;

                // Below 30 degrees the pending points are drawn, A-B is drawn straight, and a new
                // group starts at A. For (0,0), (10,0), (0,1) the angle is about 5.7 degrees.
                if (angle < 30)
                {
                    //Draw the pending line
                    DrawConnector(context, points, dataPoint);
                    Charting.Lines.LineHelper.DrawLinePoints(context, pointA, pointB, dataPoint.GetBorder());

                    origin = pointA;
                    pointA = pointB;
                    points.Clear();
                    points.Add(origin);
                    points.Add(pointA);
                }
                else
                {
                    points.Add(pointB);
                    origin = pointA;
                    pointA = pointB;
                }
            }
            // Any pending points are drawn once the loop ends.
            if (points.Count > 1)
                DrawConnector(context, points, dataPoint);
        }

        /// <summary>
        /// Returns the angle at vertex in radians, from 0 to pi, by the law of cosines on the three
        /// side lengths. If the vertex coincides with a neighbour, the division is 0/0 and
        /// Math.Acos returns NaN. NaN &lt; 30 is false, so the caller extends the group.
        /// </summary>
        private static double ComputeAngle(System.Drawing.PointF origin, System.Drawing.PointF vertex, System.Drawing.PointF end)
        {
            //Ref url: "http://mathworld.wolfram.com/Law-of-Cosines.html"
            double a, b, c;
            a = Math.Sqrt(Math.Pow(vertex.Y - origin.Y, 2) + Math.Pow(vertex.X - origin.X, 2));
            b = Math.Sqrt(Math.Pow(end.Y - vertex.Y, 2) + Math.Pow(end.X - vertex.X, 2));
            c = Math.Sqrt(Math.Pow(end.Y - origin.Y, 2) + Math.Pow(end.X - origin.X, 2));
            double finalVal = (Math.Pow(a, 2) + Math.Pow(b, 2) - Math.Pow(c, 2)) / (2 * a * b);

            return Math.Acos(finalVal);
        }
    }
}
