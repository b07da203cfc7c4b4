/*
 * Lays out 100%-stacked column and line series in pixels. For each category, a point's share of
 * the sum of absolute values across all series in the stack is scaled against the value-axis range
 * and the plot height. BuildColumnLayout builds one clipped rectangle per point, and passes
 * time-scale category axes to BuildDateColumnLayout, which places columns by date units. Both add
 * error-bar segments and label bounds, and both call DrawSeriesLines after every category; a ref
 * list carries the last drawn column between those calls. BuildLineLayout places one point per
 * category, draws drop lines and the series' own line, and in 2D charts also draws high-low lines
 * and up/down bars across all stacked line series.
 */
using System;
using System.Collections;
using System.Drawing;
using App.Charting3;
using AxisRoles;
using bcj;
using Canvas2;
using Categories;
using ChartModel2;
using Charting18;
using Charting22;
using Charting6;
using DataPoints2;
using ErrorBars;
using ErrorKinds;
using Graphics2;
using nf;
using PointStore;
using SeriesList;
using SeriesModel;
using Stacking;
using Units;

namespace Charting16
{
    internal partial struct SeriesLayout
    {
        /// <summary>
        /// Returns one object array per visible column: series index, point index, the unclipped
        /// rectangle, the category axis, and whether the column counts as above the baseline.
        /// Points that are null, have a zero stack total, or are clipped to nothing or too narrow
        /// add no entry.
        /// </summary>
        internal static ArrayList BuildColumnLayout(RenderContext context, Series2 series, Rectangle plotArea, int categoryCount)
        {
            ChartArea chartArea;
            Axis categoryAxis, valueAxis;
            int columnSeriesCount;
            float baseline, overlap, gapWidth;
            ArrayList result;
            double slotWidth;
            IList stackedSeries;
            int stackPosition, seriesIndex;
            DataPointCollection points;
            ArrayList previousLine;
            int pointIndex;
            DataPoint point;
            float columnWidth, columnX;
            ArrayList currentLine;
            double value, cumulative, total;
            float columnHeight;

            chartArea = series.GetChartArea();
            AxisGroup axisGroup = series.GetAxisGroup();
            ChartType chartType = ChartType.Column100PercentStacked;
            SeriesCollection seriesCollection = chartArea.GetSeriesCollection();
            // The axis group picks which axis pair is used. It also picks how many column series
            // of this chart type share each category slot, and that count sets the column width.
            if (axisGroup == AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
                columnSeriesCount = seriesCollection.CountOfType(AxisGroup.Primary, chartType);
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
                columnSeriesCount = seriesCollection.CountOfType(AxisGroup.Secondary, chartType);
            }
            // A time-scale category axis places columns by date units rather than by index, so the
            // whole layout is delegated.
            if (categoryAxis.CategoryType == AxisCategoryType.TimeScale) return BuildDateColumnLayout(context, series, plotArea);

            baseline = 0;
            // The baseline is the pixel row of value zero. For example, MinValue 0, MaxValue 100,
            // plot Y 10 and height 200 give 10 + 100/100*200 = 210, the bottom edge. With MinValue
            // -100 the same plot gives 10 + 100/200*200 = 110. A reversed axis measures the same
            // distance up from the bottom.
            if (!valueAxis.IsPlotOrderReversed) baseline = plotArea.Y + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
            else baseline = plotArea.Bottom - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

            // Overlap and GapWidth are percentages, so 100 becomes 1.0 and 150 becomes 1.5.
            overlap = series.Overlap / 100f;
            gapWidth = series.GapWidth / 100f;
            result = new ArrayList();
            int slotCount = 0;
            int categories = categoryCount;
            // When the category axis is rendered, its MaxValue replaces categoryCount as the
            // number of categories.
            if (categoryAxis.isRendered) categories = (int)categoryAxis.MaxValue;

            // When categories sit on tick marks and no data table is shown, n categories span n-1
            // slots. For example, 5 categories give 4 slots. A single category would give 0, so it
            // is forced to 1 to avoid dividing by zero below.
            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                slotCount = categories - 1;
                if (slotCount == 0) slotCount = 1;
            }
            else slotCount = categories;

            // Each slot is the width of one category. Points are positioned by their index times
            // this width.
            slotWidth = (double)plotArea.Width / slotCount;

            float offset = 0;
            // The stack is the ordered list of series of this chart type on the same axis group.
            // Series earlier in the list lie nearer the baseline.
            stackedSeries = seriesCollection.GetSeriesOfTypes(axisGroup, chartType);
            stackPosition = seriesCollection.IndexOf(series, axisGroup, chartType);
            // A series not found in its own stack produces no columns.
            if (stackPosition == -1) return result;
            seriesIndex = series.GetIndexInCollection();
            points = series.GetPoints();
            // Holds the bounds and above-flag of the last column that took part in series lines.
            // DrawSeriesLines replaces it through its ref parameter.
            previousLine = new ArrayList();

            for (pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                point = points.GetAt(pointIndex);
                // The slot holds n columns, less the overlapped parts, plus one gap. For example,
                // slot 100, n 1, gap 1.5 gives 100/2.5 = 40. With n 2 and overlap 1.0 the divisor
                // is 2 - 1 + 1.5, which is still 40, and the offset below is 0, so the columns
                // coincide.
                columnWidth = (float)slotWidth / (columnSeriesCount - overlap * (columnSeriesCount - 1) + gapWidth);
                float overlapWidth = columnWidth * overlap;
                float gapSpace = columnWidth * gapWidth;
                // Each later series shifts right by the part of a column width that is not
                // overlapped.
                offset = stackPosition * (columnWidth - overlapWidth);
                // Half the gap sits before the first column. With the 40-pixel example, gapSpace
                // is 60, so the column starts 30 pixels into its slot.
                columnX = (float)slotWidth * pointIndex + gapSpace / 2 + offset;
                // On-tick placement centres the slot on the tick, so the column moves back half a
                // slot.
                if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown) columnX -= (float)(slotWidth / 2);

                // A reversed category axis mirrors the column inside the plot. The column's own
                // width is subtracted so that its left edge is returned.
                if (categoryAxis.IsPlotOrderReversed) columnX = plotArea.X + plotArea.Width - columnX - columnWidth;
                else columnX = plotArea.X + columnX;

                // Stays empty unless this point's column is kept and the series has series lines.
                // An empty list leaves previousLine unchanged.
                currentLine = new ArrayList();

                if (point != null)
                {
                    value = point.YValue;
                    cumulative = value;
                    total = 0;
                    // A non-negative value stacks on top of the positive values of the series
                    // below it. A negative value stacks on the zero-or-negative values below it.
                    // For example, values 20, 30, 50 with this series at position 1 give a
                    // cumulative of 30 + 20 = 50. Null points below are skipped.
                    if (value >= 0)
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0d) cumulative += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0d) cumulative += belowValue;
                            }
                        }
                    }

                    // The total covers every series in the stack, this one included, as absolute
                    // values, so negative points also count toward 100%. Null points add nothing.
                    for (int i = 0; i < stackedSeries.Count; i++)
                    {
                        DataPoint stacked = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                        if (stacked != null)
                        {
                            double stackedValue = stacked.YValue;
                            total += Math.Abs(stackedValue);
                        }
                    }

                    // When all values in a category are zero there is nothing to scale. The point
                    // is skipped, and so is the series-line call for this pass.
                    if (total == 0) continue;

                    // The height is the point's percentage share mapped onto the axis range. For
                    // example, 30 of 100 on a 0-100 axis with plot height 200 gives
                    // 30*100/100/100*200 = 60 pixels.
                    columnHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

                    // This is the pixel distance from the baseline to the far end of this segment,
                    // based on the cumulative share. In the example, 50 gives 100 pixels.
                    float columnTop = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

                    bool hasNoHeight = false;
                    // A zero-height column still yields layout info, but no label bounds are
                    // applied to it.
                    if (columnHeight == 0) hasNoHeight = true;

                    ErrorBar errorBar = series.GetYErrorBars();
                    if (errorBar != null && errorBar.DisplayType != DisplayMode.None)
                    {
                        PointF origin;
                        double minusAmount, plusAmount;
                        float minusLength, plusLength;
                        double customValue;

                        // The error bar starts at the column's horizontal centre on the baseline.
                        // It is moved to the segment's outer end further down.
                        origin = new PointF(columnX + columnWidth / 2, baseline);

                        minusAmount = 0;
                        plusAmount = 0;

                        minusLength = 0;
                        plusLength = 0;

                        if (errorBar != null)
                        {
                            // Only Custom, FixedValue and Percentage set amounts. Any other type
                            // leaves both at zero, so the segment added has zero length.
                            switch (errorBar.Type)
                            {
                                case ErrorBarType.Custom:
                                    // Custom amounts are read per point. A point beyond the end of
                                    // the MinusValue or PlusValue list gets 0 for that side.
                                    customValue = errorBar.MinusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.MinusValue[pointIndex]) : 0;
                                    minusAmount = customValue;
                                    customValue = errorBar.PlusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.PlusValue[pointIndex]) : 0;
                                    plusAmount = customValue;
                                    break;

                                case ErrorBarType.FixedValue:
                                    minusAmount = errorBar.Amount;
                                    plusAmount = minusAmount;
                                    break;

                                case ErrorBarType.Percentage:
                                    // The percentage applies to this point's own absolute value,
                                    // not to the stacked total.
                                    minusAmount = errorBar.Amount * Math.Abs(value) / 100;
                                    plusAmount = minusAmount;
                                    break;
                            }

                            // Amounts are in data units, so they are converted to the same percent
                            // scale as the columns. For example, a fixed amount of 5 with total
                            // 200 becomes 2.5.
                            plusAmount = plusAmount * 100 / total;
                            minusAmount = minusAmount * 100 / total;

                            // This maps percent onto the axis range in pixels. For example, 2.5 on
                            // a 0-100 axis with height 200 gives 5 pixels.
                            minusLength = (float)minusAmount / ((float)(valueAxis.MaxValue - valueAxis.MinValue)) * plotArea.Height;
                            plusLength = (float)plusAmount / ((float)(valueAxis.MaxValue - valueAxis.MinValue)) * plotArea.Height;

                            // The origin moves from the baseline by the cumulative offset: up for
                            // positive values and down for zero or negative values, with the
                            // directions swapped on a reversed axis.
                            if (!valueAxis.IsPlotOrderReversed)
                                if (value <= 0) origin.Y += columnTop;
                                else origin.Y -= columnTop;
                            else
                                if (value <= 0) origin.Y -= columnTop;
                            else origin.Y += columnTop;
                        }

                        errorBar.AddSegment(origin, minusLength, plusLength);
                    }

                    // This turns the cumulative offset into the rectangle's top edge. In the
                    // example, a positive value with baseline 210 and offset 100 gives top 110, so
                    // the column runs from 110 to 170. For a negative value the far end is at
                    // baseline + offset, so the top is that far end minus the height.
                    if (!valueAxis.IsPlotOrderReversed)
                        if (value < 0) columnTop = baseline + columnTop - columnHeight;
                        else columnTop = baseline - columnTop;
                    else
                        if (value < 0) columnTop = baseline - columnTop;
                    else columnTop = baseline + columnTop - columnHeight;

                    // With a visible border the height loses one pixel, which the +1 below
                    // cancels. Without a border the rectangle is one pixel taller than the
                    // computed height.
                    if (point.GetBorder().IsVisible()) columnHeight--;
                    RectangleF bounds = new RectangleF(columnX, columnTop, columnWidth, columnHeight + 1);
                    // The unclipped rectangle is what goes into the result. The clipped copy is
                    // used for labels, for series lines and for the visibility test.
                    RectangleF fullBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    // A column reaching above the plot is cut at the top edge, and its height
                    // shrinks by the same amount.
                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = plotArea.Y;
                    }

                    // The bottom is allowed to pass the plot by one pixel before it is cut.
                    if (bounds.Bottom > plotArea.Bottom + 1)
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;

                    // Columns lying entirely outside the plot horizontally are dropped. Columns
                    // that overlap are trimmed on whichever side sticks out.
                    if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                    {
                        if (bounds.X < plotArea.X)
                        {
                            bounds.Width -= plotArea.X - bounds.X;
                            bounds.X = plotArea.X;
                        }
                        else if (bounds.Right > plotArea.Right)
                            bounds.Width -= bounds.Right - plotArea.Right;

                        // Columns clipped to less than about a third of their width are dropped.
                        // For example, a width of 40 requires a visible width of at least 12,
                        // because 12 + 1 >= 39/3.
                        if (bounds.Width + 1 >= (columnWidth - 1) / 3)
                        {
                            if (!hasNoHeight) ApplyLabelBounds(context, point, bounds, baseline, valueAxis, plotArea);

                            // The last entry is true when the clipped column's centre lies above
                            // the baseline pixel row, or when the value is zero on a non-reversed
                            // axis. Series lines reuse it to pick top or bottom corners.
                            object[]
                            info = new object[5] {
                                seriesIndex, pointIndex, fullBounds, categoryAxis,
                                bounds.Y + bounds.Height / 2 < baseline || value == 0 && !valueAxis.IsPlotOrderReversed
                            };

                            // Points for which imethod_0 returns true add no entry, but they still
                            // join the series lines below.
                            if (!point.imethod_0()) result.Add(info);
                            if (series.HasSeriesLines)
                            {
                                // DrawSeriesLines reads these two entries by position: index 0 is
                                // the bounds and index 1 is the flag.
                                currentLine.Add(bounds);
                                currentLine.Add((bool)info[4]);
                            }
                        }
                    }
                }

                // Runs for every category that reaches this line, including null points, so each
                // column is joined only to the last column that was kept.
                DrawSeriesLines(context, series, ref previousLine, currentLine);
            }

            return result;
        }

        /// <summary>
        /// Draws one connector between the facing edges of the previous kept column and the current
        /// one, then makes the current one the previous. Each list holds either nothing or a
        /// RectangleF followed by a bool.
        /// </summary>
        private static void DrawSeriesLines(RenderContext context, Series2 series, ref ArrayList previousLine, ArrayList currentLine)
        {
            // Nothing is drawn for the first kept column, for a category with no column, or when
            // the series has series lines off.
            if (previousLine.Count > 0 && currentLine.Count > 0 && series.HasSeriesLines)
            {
                RectangleF previousBounds = (RectangleF)previousLine[0];
                bool previousAbove = (bool)previousLine[1];

                RectangleF currentBounds = (RectangleF)currentLine[0];
                bool currentAbove = (bool)currentLine[1];

                PointF start, end;

                // Usually the previous column is to the left, so the line runs from its right edge
                // to the current column's left edge. On a reversed category axis the edges swap.
                // The top corner is used for columns flagged above the baseline, and the bottom
                // corner otherwise.
                if (previousBounds.X < currentBounds.X)
                {
                    if (previousAbove) start = new PointF(previousBounds.Right, previousBounds.Top);
                    else start = new PointF(previousBounds.Right, previousBounds.Bottom);

                    if (currentAbove) end = new PointF(currentBounds.Left, currentBounds.Top);
                    else end = new PointF(currentBounds.Left, currentBounds.Bottom);
                }
                else
                {
                    if (previousAbove) start = new PointF(previousBounds.Left, previousBounds.Top);
                    else start = new PointF(previousBounds.Left, previousBounds.Bottom);

                    if (currentAbove) end = new PointF(currentBounds.Right, currentBounds.Top);
                    else end = new PointF(currentBounds.Right, currentBounds.Bottom);
                }

                // The connector's two end points are passed to aasv on the series-line format.
                series.GetSeriesLineFormat().aasv(start, end);
            }

            // Empty categories leave previousLine unchanged, so a line can bridge over points that
            // were skipped.
            if (currentLine.Count > 0) previousLine = currentLine;
        }

        /// <summary>
        /// The time-scale form of BuildColumnLayout. A column's slot comes from how many base date
        /// units its category lies after the axis minimum, instead of from its index. It uses the
        /// same stacking, error-bar, clipping and result rules.
        /// </summary>
        private static ArrayList BuildDateColumnLayout(RenderContext context, Series2 series, Rectangle plotArea)
        {
            ChartArea chartArea;
            AxisGroup axisGroup;
            ChartType chartType;
            SeriesCollection seriesCollection;
            float overlap, gapWidth;
            Axis categoryAxis, valueAxis;
            int columnSeriesCount;
            ArrayList labels;
            float baseline;
            ArrayList result;
            int labelCount;
            DateUnit baseUnit;
            int minValue;
            double slotWidth;
            ArrayList previousLine;
            DataPoint point;
            float columnWidth, columnX;
            IList stackedSeries;
            int seriesIndex;
            ArrayList currentLine;
            double value, cumulative, total;

            chartArea = series.GetChartArea();
            axisGroup = series.GetAxisGroup();
            chartType = ChartType.Column100PercentStacked;

            seriesCollection = chartArea.GetSeriesCollection();
            overlap = series.Overlap / 100f;
            gapWidth = series.GapWidth / 100f;

            // prepare horisontal axis infomation
            if (axisGroup == AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
                columnSeriesCount = seriesCollection.CountOfType(AxisGroup.Primary, chartType);
                // Each entry in labels is parsed below as an integer date number. The primary and
                // secondary groups read their own category lists.
                labels = AxisHelper.MeasureLabelWidths(chartArea.GetSeriesCollection().GetCategoryValues(), chartArea.Uses1900DateSystem());
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
                columnSeriesCount = seriesCollection.CountOfType(AxisGroup.Secondary, chartType);
                labels = AxisHelper.MeasureLabelWidths(chartArea.GetSeriesCollection().GetSecondaryCategories(), chartArea.Uses1900DateSystem());
            }

            baseline = 0;

            if (!valueAxis.IsPlotOrderReversed) baseline = plotArea.Y + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
            else baseline = plotArea.Bottom - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

            result = new ArrayList();
            labelCount = labels.Count;
            baseUnit = categoryAxis.BaseUnitScale;
            // The axis bounds are truncated to whole date numbers, and the slot count is derived
            // from them.
            minValue = (int)categoryAxis.MinValue;
            int maxValue = (int)categoryAxis.MaxValue;

            int slotCount = 0;
            // The count of base units between minimum and maximum is the slot count when columns
            // sit on ticks, or one more when they sit between ticks. For example, 6 units gives 6
            // or 7 slots. Zero is forced to 1 so the division stays valid.
            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                slotCount = AxisRenderer.CountUnitsBetween(baseUnit, maxValue, minValue, chartArea.Uses1900DateSystem());
                if (slotCount == 0) slotCount = 1;
            }
            else slotCount = AxisRenderer.CountUnitsBetween(baseUnit, maxValue, minValue, chartArea.Uses1900DateSystem()) + 1;

            slotWidth = (double)plotArea.Width / slotCount;
            previousLine = new ArrayList();

            // The loop is bounded by the number of category labels, not by the number of points in
            // the series.
            for (int pointIndex = 0; pointIndex < labelCount; pointIndex++)
            {
                point = series.GetPoints().GetAt(pointIndex);
                columnWidth = (float)(slotWidth / (columnSeriesCount - overlap * (columnSeriesCount - 1) + gapWidth));
                float overlapWidth = columnWidth * overlap;
                float gapSpace = columnWidth * gapWidth;
                // Text that is not an integer makes int.Parse throw. The date is first aligned to
                // the start of its base unit, and then counted in units from the axis minimum to
                // find its slot.
                int unitNumber = int.Parse(labels[pointIndex].ToString());
                unitNumber = AxisRenderer.UnitStartNumber(baseUnit, unitNumber, chartArea.Uses1900DateSystem());
                int unitOffset = AxisRenderer.CountUnitsBetween(baseUnit, unitNumber, minValue, chartArea.Uses1900DateSystem());

                float slotX = (float)(slotWidth * unitOffset);
                // On-tick placement centres the slot on the tick by moving back half a slot.
                if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown) slotX -= (float)(slotWidth / 2);
                columnX = 0f;
                // Half the gap and one extra pixel are added from the near side. A reversed axis
                // mirrors this and also subtracts the column width so that the left edge is
                // returned.
                if (categoryAxis.IsPlotOrderReversed) columnX = plotArea.X + plotArea.Width - slotX - gapSpace / 2 - columnWidth - 1;
                else columnX = (float)(plotArea.X + slotX + gapSpace / 2 + 1);

                stackedSeries = seriesCollection.GetSeriesOfTypes(axisGroup, chartType);
                int stackPosition = seriesCollection.IndexOf(series, axisGroup, chartType);
                // The stack position does not depend on the point. If it is -1, the first pass
                // returns the list while it is still empty.
                if (stackPosition == -1) return result;
                seriesIndex = series.GetIndexInCollection();

                // The per-series offset follows the reading direction, so on a reversed axis later
                // series move left.
                if (categoryAxis.IsPlotOrderReversed) columnX -= stackPosition * (columnWidth - overlapWidth);
                else columnX += stackPosition * (columnWidth - overlapWidth);

                currentLine = new ArrayList();

                if (point != null)
                {
                    value = point.YValue;
                    cumulative = value;
                    total = 0;
                    // The stacking rules are the same as in BuildColumnLayout. Positives add the
                    // positive values below, and negatives add the zero-or-negative values below.
                    if (value >= 0)
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0d) cumulative += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0d) cumulative += belowValue;
                            }
                        }
                    }

                    for (int i = 0; i < stackedSeries.Count; i++)
                    {
                        DataPoint stacked = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                        if (stacked != null)
                        {
                            double stackedValue = stacked.YValue;
                            total += Math.Abs(stackedValue);
                        }
                    }

                    // A zero total skips the point along with its series-line call.
                    if (total == 0d) continue;

                    // Both values are percent shares mapped to pixels. columnTop is the distance
                    // from the baseline to this segment's far end, not yet a screen coordinate.
                    float columnHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                    float columnTop = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

                    bool hasNoHeight = false;

                    if (columnHeight == 0) hasNoHeight = true;

                    ErrorBar errorBar = series.GetYErrorBars();

                    if (errorBar != null && errorBar.DisplayType != DisplayMode.None)
                    {
                        PointF
                        origin;

                        double
                        minusAmount, plusAmount;

                        float
                        minusLength, plusLength;

                        origin = new PointF(columnX + columnWidth / 2, baseline);

                        minusAmount = 0;
                        plusAmount = 0;
                        minusLength = 0;
                        plusLength = 0;
                        if (errorBar != null)
                        {
                            double customValue;
                            switch (errorBar.Type)
                            {
                                case ErrorBarType.Custom:
                                    customValue = errorBar.MinusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.MinusValue[pointIndex]) : 0;
                                    minusAmount = customValue;
                                    customValue = errorBar.PlusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.PlusValue[pointIndex]) : 0;
                                    plusAmount = customValue;
                                    break;

                                case ErrorBarType.FixedValue:
                                    minusAmount = errorBar.Amount;
                                    plusAmount = minusAmount;
                                    break;
                                case ErrorBarType.Percentage:
                                    minusAmount = errorBar.Amount * Math.Abs(value) / 100;
                                    plusAmount = minusAmount;
                                    break;
                            }

                            // The error amount is rescaled into percent of the stacked total
                            // before it is converted to pixels.
                            plusAmount = plusAmount * 100 / total;
                            minusAmount = minusAmount * 100 / total;

                            minusLength = (float)minusAmount / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
                            plusLength = (float)plusAmount / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

                            // The origin moves to the segment's outer end. Zero or negative values
                            // move down on a normal axis.
                            if (!valueAxis.IsPlotOrderReversed)
                                if (value <= 0) origin.Y += columnTop;
                                else origin.Y -= columnTop;
                            else
                                if (value <= 0) origin.Y -= columnTop;
                            else origin.Y += columnTop;
                        }

                        errorBar.AddSegment(origin, minusLength, plusLength);
                    }

                    // This converts the offset into the rectangle's top edge, in the same way as
                    // the index-based layout.
                    if (!valueAxis.IsPlotOrderReversed)
                        if (value < 0) columnTop = baseline + columnTop - columnHeight;
                        else columnTop = baseline - columnTop;
                    else
                        if (value < 0) columnTop = baseline - columnTop;
                    else columnTop = baseline + columnTop - columnHeight;

                    // A border takes one pixel off the height, and the +1 below cancels it.
                    if (point.GetBorder().IsVisible()) columnHeight--;
                    RectangleF bounds = new RectangleF(columnX, columnTop, columnWidth, columnHeight + 1);
                    RectangleF fullBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);

                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = plotArea.Y;
                    }

                    if (bounds.Bottom > plotArea.Bottom + 1)
                    {
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;
                    }

                    if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                    {
                        if (bounds.X < plotArea.X)
                        {
                            bounds.Width -= plotArea.X - bounds.X;
                            bounds.X = plotArea.X;
                        }
                        else if (bounds.Right > plotArea.Right) bounds.Width -= bounds.Right - plotArea.Right;

                        // Clipped columns narrower than about a third of their width are left out
                        // of the result and the series lines.
                        if (bounds.Width + 1 >= (columnWidth - 1) / 3f)
                        {
                            if (!hasNoHeight) ApplyLabelBounds(context, point, bounds, baseline, valueAxis, plotArea);

                            object[]
                            info = new object[] {
                                seriesIndex, pointIndex, fullBounds, categoryAxis,
                                bounds.Y + bounds.Height / 2 < baseline || value == 0 && !valueAxis.IsPlotOrderReversed
                            };

                            // Points for which imethod_0 returns true are left out of the result,
                            // but they can still join series lines.
                            if (!point.imethod_0()) result.Add(info);
                            if (series.HasSeriesLines)
                            {
                                currentLine.Add(bounds);
                                currentLine.Add((bool)info[4]);
                            }
                        }
                    }
                }

                // Called once per label, even when no column was kept, so gaps carry the previous
                // column forward.
                DrawSeriesLines(context, series, ref previousLine, currentLine);
            }

            return result;
        }

        /// <summary>
        /// Returns one entry per drawn point of this series: series index, point index, pixel
        /// location and category axis. Along the way it draws drop lines and the series' own line.
        /// The other stacked line series are also placed, but only when they are needed for
        /// high-low lines or up/down bars.
        /// </summary>
        internal static ArrayList BuildLineLayout(RenderContext context, Series2 series, Rectangle plotArea, float dropLineEnd, int categoryCount)
        {
            ChartArea chartArea;
            ChartType[] chartTypes;
            AxisGroup axisGroup;
            Axis categoryAxis, valueAxis;
            float baseline;
            SeriesCollection seriesCollection;
            float gapWidth;
            bool hasDropLines;
            LineFormat dropLines, highLowLines;
            BarFillStyle upBars, downBars;
            ArrayList result;
            double slotWidth;
            ArrayList seriesPoints, linePoints;
            IList stackedSeries;

            chartArea = series.GetChartArea();
            // Plain and marker 100% stacked lines form a single stack, so both types share the
            // totals.
            chartTypes = new ChartType[2] { ChartType.Line100PercentStacked, ChartType.Line100PercentStackedWithDataMarkers };
            axisGroup = series.GetAxisGroup();
            if (axisGroup == AxisGroup.Primary)
            {
                categoryAxis = chartArea.GetCategoryAxis();
                valueAxis = chartArea.GetValueAxis();
            }
            else
            {
                categoryAxis = chartArea.GetSecondaryCategoryAxis();
                valueAxis = chartArea.GetSecondaryValueAxis();
            }
            // On a time-scale category axis the whole layout is delegated to BuildBarLayout.
            if (categoryAxis.CategoryType == AxisCategoryType.TimeScale) return BuildBarLayout(context, series, plotArea, dropLineEnd);

            baseline = 0;

            if (!valueAxis.IsPlotOrderReversed) baseline = plotArea.Y + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;
            else baseline = plotArea.Bottom - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

            seriesCollection = chartArea.GetSeriesCollection();
            gapWidth = series.GapWidth / 100f;
            hasDropLines = series.HasDropLines;
            dropLines = series.GetDropLineFormat();
            highLowLines = series.GetHighLowLineFormat();
            upBars = series.GetUpBarsFill();
            downBars = series.GetDownBarsFill();

            result = new ArrayList();
            int slotCount = 0;
            int categories = categoryCount;
            // When the category axis is rendered, its MaxValue sets the slot count. The point loop
            // below still runs to categoryCount.
            if (categoryAxis.isRendered) categories = (int)categoryAxis.MaxValue;

            if (!categoryAxis.AxisBetweenCategories && !chartArea.IsDataTableShown)
            {
                slotCount = categories - 1;
                if (slotCount == 0) slotCount = 1;
            }
            else slotCount = categories;

            slotWidth = (double)plotArea.Width / slotCount;

            seriesPoints = new ArrayList();
            linePoints = new ArrayList();

            // Every series in the stack is visited in stack order, so that seriesPoints lines up
            // by position: the first entry is the bottom series and the last is the top.
            stackedSeries = seriesCollection.GetSeriesOfTypes(axisGroup, chartTypes);

            for (int seriesPosition = 0; seriesPosition < stackedSeries.Count; seriesPosition++)
            {
                Series2 other = (Series2)stackedSeries[seriesPosition];
                // Because && binds before ||, another series is skipped in 3D charts, or when this
                // series has neither up/down bars nor high-low lines. This series itself is never
                // skipped.
                if (chartArea.Is3DChart() && !other.Equals(series) || !series.HasUpDownBars && !series.HasHighLowLines() && !other.Equals(series))
                {
                    continue;
                }

                // The position within the stack decides which series count as below this one when
                // values are accumulated.
                int stackPosition = seriesCollection.IndexOf(other, axisGroup, chartTypes);
                int otherIndex = other.GetIndexInCollection();
                ArrayList otherLine = new ArrayList();
                DataPointCollection points = other.GetPoints();

                for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
                {
                    DataPoint point = points.GetAt(pointIndex);
                    // A null placeholder keeps each line's entries aligned with category indices.
                    // For this series it also breaks the line and the visible-point list at that
                    // category.
                    if (point == null || point.imethod_0())
                    {
                        otherLine.Add(null);
                        if (other.Equals(series)) linePoints.Add(null);
                        continue;
                    }

                    // The point sits one pixel into its slot, plus half a slot when categories lie
                    // between ticks. For example, slot 50, index 2 and between-ticks placement
                    // give 100 + 1 + 25 = 126 from the plot's left edge, or 126 back from the
                    // right edge on a reversed axis.
                    double x = (float)slotWidth * pointIndex + 1;
                    if (categoryAxis.AxisBetweenCategories || chartArea.IsDataTableShown) x += (float)(slotWidth / 2);
                    if (categoryAxis.IsPlotOrderReversed) x = plotArea.X + plotArea.Width - x;
                    else x = plotArea.X + x;

                    double value = point.YValue;
                    double cumulative = value;
                    double total = 0;

                    // This uses the same sign-separated stacking as the column layouts. Only
                    // series before this one in the stack are added.
                    if (value >= 0)
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0) cumulative += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < stackPosition; i++)
                        {
                            DataPoint below = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0) cumulative += belowValue;
                            }
                        }
                    }

                    for (int i = 0; i < stackedSeries.Count; i++)
                    {
                        DataPoint stacked = ((Series2)stackedSeries[i]).GetPoints().GetAt(pointIndex);
                        if (stacked != null)
                        {
                            double stackedValue = stacked.YValue;
                            total += Math.Abs(stackedValue);
                        }
                    }

                    //this may be if dr graph whit three points 0,0,0
                    if (total == 0)
                    {
                        otherLine.Add(null);
                        if (other.Equals(series)) linePoints.Add(null);
                        continue;
                    }

                    // This is the pixel distance from the baseline to the point's cumulative
                    // share. For example, a cumulative 50 of total 100 on a 0-100 axis with height
                    // 200 gives 100.
                    float y = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Height;

                    ErrorBar errorBar = series.GetYErrorBars();

                    // Error bars are added only for this series' own points, not for the other
                    // series that are placed for bars and high-low lines.
                    if (errorBar != null && errorBar.DisplayType != DisplayMode.None && other.Equals(series))
                    {
                        PointF
                        origin;

                        double
                        minusAmount, plusAmount;

                        float
                        minusLength = 0, plusLength = 0;
                        origin = new PointF((float)x, baseline);
                        minusAmount = 0;
                        plusAmount = 0;

                        if (errorBar != null)
                        {
                            double customValue;
                            switch (errorBar.Type)
                            {
                                case ErrorBarType.Custom:
                                    customValue = errorBar.MinusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.MinusValue[pointIndex]) : 0;
                                    minusAmount = customValue;
                                    customValue = errorBar.PlusValue.Count > pointIndex ? errorBar.ToNumber(errorBar.PlusValue[pointIndex]) : 0;
                                    plusAmount = customValue;
                                    break;
                                case ErrorBarType.FixedValue:
                                    minusAmount = errorBar.Amount;
                                    plusAmount = minusAmount;
                                    break;
                                case ErrorBarType.Percentage:
                                    minusAmount = errorBar.Amount * Math.Abs(value) / 100;
                                    plusAmount = minusAmount;
                                    break;
                            }

                            plusAmount = plusAmount * 100 / total;
                            minusAmount = minusAmount * 100 / total;

                            minusLength = (float)minusAmount / ((float)(valueAxis.MaxValue - valueAxis.MinValue)) * plotArea.Height;
                            plusLength = (float)plusAmount / ((float)(valueAxis.MaxValue - valueAxis.MinValue)) * plotArea.Height;

                            // The origin moves to the point's height. Only strictly negative
                            // values go down on a normal axis, so zero moves up by its offset,
                            // which is zero.
                            if (!valueAxis.IsPlotOrderReversed)
                                if (value < 0) origin.Y += y;
                                else origin.Y -= y;
                            else
                                if (value < 0) origin.Y -= y;
                            else origin.Y += y;
                        }

                        if (other.Equals(series)) errorBar.AddSegment(origin, minusLength, plusLength);
                    }

                    // This converts the offset into a screen row. On a normal axis, positive
                    // values go up from the baseline.
                    if (!valueAxis.IsPlotOrderReversed)
                        if (value < 0) y = baseline + y;
                        else y = baseline - y;
                    else
                        if (value < 0) y = baseline - y;
                    else y = baseline + y;

                    PointF
                    location = new PointF((float)x, y);
                    // Every placed point is kept for the high-low and up/down-bar pass, whichever
                    // series it belongs to.
                    otherLine.Add(location);

                    if (!other.Equals(series)) continue;

                    // A drop line runs vertically from the point to the dropLineEnd row that the
                    // caller passed in.
                    if (hasDropLines) dropLines.DrawLine((float)x, y, (float)x, dropLineEnd);
                    linePoints.Add(location);

                    object[]
                    info = new object[] { otherIndex, pointIndex, location, categoryAxis };
                    result.Add(info);
                }

                // The series' own line is drawn from the point list with its null gaps left in.
                if (other.Equals(series))
                {
                    DrawSeriesLine(context, other, otherLine, plotArea);
                }

                seriesPoints.Add(otherLine);
            }

            // High-low lines and up/down bars are built only in 2D charts. In 3D charts the other
            // series were skipped above anyway.
            if (!chartArea.Is3DChart())
            {
                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
                {
                    bool
                    hasMaxY = false;

                    bool
                    hasMinY = false;

                    float
                    maxY = 0, minY = 0, pointX = 0;

                    bool
                    hasFirst = false;
                    bool
                    hasLast = false;

                    float
                    firstY = 0, lastY = 0;

                    // For each category, the lowest and highest screen rows are collected across
                    // all placed lines that have a point there. The code also records the row of
                    // the first line and the row of the last line, when those lines have a point.
                    for (int lineIndex = 0; lineIndex < seriesPoints.Count; lineIndex++)
                    {
                        ArrayList
                        line = (ArrayList)seriesPoints[lineIndex];
                        if (line.Count > categoryIndex && line[categoryIndex] != null)
                        {
                            PointF
                            current = (PointF)line[categoryIndex];
                            pointX = current.X;
                            // The first point found sets maxY. The second sets the other bound,
                            // and the two are swapped if needed so that maxY holds the larger row.
                            // Later points widen the range.
                            if (!hasMaxY)
                            {
                                maxY = current.Y;
                                hasMaxY = true;
                            }
                            else if (!hasMinY)
                                if (maxY < current.Y)
                                {
                                    minY = maxY;
                                    maxY = current.Y;
                                    hasMinY = true;
                                }
                                else
                                {
                                    minY = current.Y;
                                    hasMinY = true;
                                }
                            else
                            {
                                if (maxY < current.Y) maxY = current.Y;
                                if (minY > current.Y) minY = current.Y;
                            }

                            // Because of the else, a single line can never set hasLast, so up/down
                            // bars need at least two placed lines.
                            if (lineIndex == 0)
                            {
                                firstY = current.Y;
                                hasFirst = true;
                            }
                            else if (lineIndex == seriesPoints.Count - 1)
                            {
                                lastY = current.Y;
                                hasLast = true;
                            }
                        }
                    }

                    if (series.HasHighLowLines())
                    {
                        if (hasMaxY)
                        {
                            // A high-low line is drawn only when at least two lines have a point
                            // in this category. It spans from the largest row to the smallest.
                            if (hasMinY) highLowLines.DrawLine(pointX, maxY, pointX, minY);
                        }
                    }

                    if (series.HasUpDownBars)
                    {
                        if (hasFirst)
                        {
                            if (hasLast)
                            {
                                // The bar width is the slot divided by one plus the gap ratio,
                                // truncated to an integer. For example, slot 100 with gap 1.5
                                // gives 40.
                                int
                                barWidth = (int)(slotWidth / (1 + gapWidth));
                                RectangleF
                                bar;
                                // When the first line's row is at or above the last line's row on
                                // screen, the bar is filled with the down-bar style, and otherwise
                                // with the up-bar style. In both cases the bar spans the two rows
                                // and is centred on the point.
                                if (firstY <= lastY)
                                {
                                    bar = new RectangleF(pointX - barWidth / 2f, firstY, barWidth, lastY - firstY);
                                    ApplyPlotBounds(context, downBars, bar);
                                }
                                else
                                {
                                    bar = new RectangleF(pointX - barWidth / 2f, lastY, barWidth, firstY - lastY);
                                    ApplyPlotBounds(context, upBars, bar);
                                }
                            }
                        }
                    }
                }
            }

            // Only this series' points, with their null gaps, are passed on for the visible-point
            // pass in 2D charts.
            if (!chartArea.Is3DChart()) SeriesPointLayout.MarkVisiblePoints(context, series, linePoints, plotArea);
            return result;
        }
    }
}
