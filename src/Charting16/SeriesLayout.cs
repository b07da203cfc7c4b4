/*
 * Lays out and draws clustered column bars, their data labels and line-series strokes for one
 * chart area. ComputeBarEntries turns each data point into a pixel rectangle; on time category
 * axes ComputeDataTableEntries does this instead. Each visible bar is filled and bordered through
 * ApplyLabelBounds, error-bar segments are queued, and an object[] entry is returned for the bar.
 * DrawEntries later unpacks those entries and places each label in DrawDataLabel, so the layout
 * pass must run before the label pass. DrawSeriesLine separately strokes precomputed PointF
 * positions, handing straight runs to DrawPolyline and smoothed runs to DrawSmoothCurve.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using AxisRoles;
using bcj;
using Canvas2;
using Categories;
using Charting.DataLabels;
using Charting.Labels3;
using Charting18;
using Charting22;
using Charting6;
using ChartModel2;
using cie;
using cit;
using cok;
using DataPoints2;
using ErrorBars;
using ErrorKinds;
using Graphics2;
using nf;
using PointStore;
using SeriesList;
using SeriesModel;
using Shading2;
using Stacking;
using Units;

namespace Charting16
{
    internal partial struct SeriesLayout
    {
        /// <summary>
        /// Computes, fills and borders one clustered-column series. It returns a list of object[5]
        /// entries, one per drawn bar: series index, point index, unclipped rectangle, category
        /// axis and the isAbove flag. lowPlotValue is the pixel row of the baseline. leftValue is
        /// the baseline in axis units. categoryCount is used only when the category axis is not
        /// rendered.
        /// </summary>
        internal static ArrayList ComputeBarEntries(RenderContext context, Series2 series, Rectangle bounds, float lowPlotValue, double leftValue, int categoryCount)
        {
            ChartArea area = series.GetChartArea();
            SeriesCollection seriesCollection = area.GetSeriesCollection();
            AxisGroup group = series.GetAxisGroup();
            Axis axis;
            Axis yAxis;
            int barSeriesCount;
            // The axis group selects both axes and the count of series sharing that group. That
            // count feeds the bar-width divisor below.
            if (group == AxisGroup.Primary)
            {
                axis = area.GetCategoryAxis();
                yAxis = area.GetValueAxis();
                barSeriesCount = seriesCollection.CountStacked(AxisGroup.Primary);
            }
            else
            {
                axis = area.GetSecondaryCategoryAxis();
                yAxis = area.GetSecondaryValueAxis();
                barSeriesCount = seriesCollection.CountStacked(AxisGroup.Secondary);
            }
            // A time-based category axis places bars by date units instead of by index, so that
            // layout is handled by ComputeDataTableEntries.
            if (axis.CategoryType == AxisCategoryType.Time) return ComputeDataTableEntries(context, series, bounds, lowPlotValue, leftValue);
            // On a logarithmic axis the range ends and the baseline are converted to log scale, so
            // every later pixel ratio is taken in log space.
            double maxValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(yAxis.MaxValue) : yAxis.MaxValue;
            double minValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(yAxis.MinValue) : yAxis.MinValue;
            leftValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(leftValue) : leftValue;
            // Overlap and gap fall back to 0 and 1.5 (150%) when the group has no first stacked
            // series. Otherwise the series' percentage values are divided by 100.
            float seriesOverlap = 0f;
            float seriesGapPercs = 1.5f;
            Series2 groupSeries = area.GetSeriesCollection().FindFirstStacked(group);
            if (groupSeries != null)
            {
                seriesOverlap = groupSeries.Overlap / 100f;
                seriesGapPercs = groupSeries.GapWidth / 100f;
            }

            ArrayList areaPoints = new ArrayList();
            int steps;
            int categories = categoryCount;
            // A rendered axis takes its category count from its own MaxValue, truncated to int.
            if (axis.isRendered) categories = (int)axis.MaxValue;
            // When categories sit on tick marks and no data table is shown, n categories span n-1
            // steps. For example, 5 categories give 4 steps. A single category still gets 1 step,
            // so the division below never divides by zero.
            if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                steps = categories - 1;
                if (steps == 0) steps = 1;
            }
            else steps = categories;
            double categoryWidth = (double)bounds.Width / (double)steps;
            // Position of this series among the group's ColumnClustered series; it selects the
            // bar's slot inside a category. A series not found there gets no bars and an empty
            // list.
            int clusterIndex = seriesCollection.IndexOf(series, group, new ChartType[] { ChartType.ColumnClustered });
            if (clusterIndex == -1) return areaPoints;
            int barSeriesIndex = series.GetIndexInCollection();
            DataPointCollection points = series.GetPoints();
            for (int p = 0; p < points.Count; p++)
            {
                DataPoint point = points.GetAt(p);
                // The divisor makes n bars, minus their overlaps, plus one gap fill a category.
                // For example, width 100, 2 series, overlap 0 and gap 1.5 give 100/3.5 ≈ 28.57 per
                // bar and a 42.86 gap. With overlap 0.5 the divisor is 3, giving 33.33 per bar.
                float barWidth = (float)categoryWidth / (barSeriesCount - seriesOverlap * (barSeriesCount - 1) + seriesGapPercs);
                float overlapWidth = barWidth * seriesOverlap;
                float gapWidth = barWidth * seriesGapPercs;
                // Each later series in the cluster shifts right by one bar width less the overlap.
                // In the 28.57 example, series index 1 starts at 21.43 + 28.57 = 50 within its
                // category.
                float clusterOffset = clusterIndex * (barWidth - overlapWidth);
                float xValue = (float)categoryWidth * p + gapWidth / 2f + clusterOffset;
                // On-tick layout centres category p on its tick, so the slot is pulled back by
                // half a category width.
                if (!axis.AxisBetweenCategories && !area.IsDataTableShown) xValue -= (float)(categoryWidth / 2d);
                // Reversed plot order mirrors the bar inside bounds. The bar width is subtracted
                // as well, so the mirrored rectangle still starts at its left edge.
                if (axis.IsPlotOrderReversed) xValue = bounds.X + bounds.Width - xValue - barWidth; else xValue = bounds.X + xValue;
                // Null points and points for which imethod_0 is true are skipped. They still
                // occupy their slot, because x is derived from p and not from a running count.
                if (point == null || point.imethod_0()) continue;
                double yValue = point.YValue;
                // Signed pixel height, baseline minus value, scaled by the axis range. For
                // example, baseline 0, value 50, range 0..100 and height 200 give -100. A negative
                // result means the bar rises above the baseline on a normal axis.
                float yTempValue = (float)(leftValue - (yAxis.IsLogarithmic ? yAxis.ToLogScale(yValue) : yValue)) / (float)(maxValue - minValue) * bounds.Height;
                bool barHeightIsZero = false;
                if (yTempValue == 0f) barHeightIsZero = true;
                ErrorBar errorBar = series.GetYErrorBars();
                if (errorBar != null && errorBar.DisplayType != DisplayMode.None)
                {
                    // Error bars are anchored at the bar's horizontal centre, starting on the
                    // baseline row.
                    PointF labelPoint = new PointF(xValue + barWidth / 2f, lowPlotValue);
                    double minusAmount = 0d;
                    double plusAmount = 0d;
                    // Custom bars read the p-th minus and plus entries, or 0 when those lists are
                    // shorter than p+1. FixedValue uses Amount both ways. Percentage takes Amount%
                    // of |y|, so 10% of -40 gives 4.
                    switch (errorBar.Type)
                    {
                        case ErrorBarType.Custom:
                            minusAmount = errorBar.MinusValue.Count > p ? errorBar.ToNumber(errorBar.MinusValue[p]) : 0d;
                            plusAmount = errorBar.PlusValue.Count > p ? errorBar.ToNumber(errorBar.PlusValue[p]) : 0d;
                            break;
                        case ErrorBarType.FixedValue:
                            minusAmount = errorBar.Amount;
                            plusAmount = minusAmount;
                            break;
                        case ErrorBarType.Percentage:
                            minusAmount = errorBar.Amount * Math.Abs(yValue) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }
                    // Error amounts are converted to pixels with the same units-per-pixel ratio
                    // used for the bar height.
                    float minusHeight = (float)minusAmount / (float)(maxValue - minValue) * bounds.Height;
                    float plusHeight = (float)plusAmount / (float)(maxValue - minValue) * bounds.Height;
                    // The signed height moves the anchor to the bar's value end. In the -100
                    // example, a normal axis puts it 100 px above the baseline.
                    if (!yAxis.IsPlotOrderReversed) labelPoint.Y += yTempValue;
                    else labelPoint.Y -= yTempValue;
                    errorBar.AddSegment(labelPoint, minusHeight, plusHeight);
                }
                // This turns the signed height into a positive height and a top edge. On a normal
                // axis, -100 becomes height 100 with top = baseline - 100, and a positive height
                // hangs down from the baseline. A reversed axis swaps which sign moves the top
                // edge.
                float bottomValue = lowPlotValue;
                if (!yAxis.IsPlotOrderReversed)
                {
                    if (yTempValue < 0)
                    {
                        yTempValue = -yTempValue;
                        bottomValue -= yTempValue;
                    }
                }
                else if (yTempValue < 0) yTempValue = -yTempValue; else bottomValue -= yTempValue;
                // One extra pixel keeps zero-height bars visible. The unclipped copy is what the
                // label pass uses to place labels.
                RectangleF rect = new RectangleF(xValue, bottomValue, barWidth, yTempValue + 1f);
                RectangleF originalRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                // The part of the bar above bounds is cut off; the bottom is kept in place by
                // shortening the height.
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }
                // The bottom is trimmed only when it overshoots by more than one pixel. When
                // trimmed, it is cut to exactly bounds.Bottom.
                if (rect.Bottom > bounds.Bottom + 1) rect.Height -= rect.Bottom - bounds.Bottom;
                // Bars lying wholly left or right of bounds produce neither drawing nor an entry.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else
                    {
                        if (rect.Right > bounds.Right) rect.Width -= rect.Right - bounds.Right;
                    }
                    // Bars clipped to under about a third of their width are dropped. For barWidth
                    // 28.57 the threshold is 9.19, so the visible width must reach 8.19.
                    if (rect.Width + 1 >= (barWidth - 1) / 3)
                    {
                        // ApplyLabelBounds fills and borders the clipped rectangle. It is not
                        // called for a bar whose computed height was exactly zero, but that bar
                        // still gets an entry.
                        if (!barHeightIsZero) ApplyLabelBounds(context, point, rect, lowPlotValue, yAxis, bounds);
                        object[] entry = new object[5];
                        bool isAbove;
                        // Bars whose top lies above the baseline row count as above. A bar with a
                        // zero value below or on the row is treated as above unless the value axis
                        // is reversed.
                        if (rect.Y < lowPlotValue) isAbove = true; else if (yValue != 0) isAbove = false; else if (yAxis.IsPlotOrderReversed) isAbove = false; else isAbove = true;
                        // DrawEntries reads these five slots by position and casts them, so the
                        // order and types here must match it.
                        entry[0] = barSeriesIndex;
                        entry[1] = p;
                        entry[2] = originalRect;
                        entry[3] = axis;
                        entry[4] = isAbove;
                        areaPoints.Add(entry);
                    }
                }
            }
            return areaPoints;
        }

        /// <summary>
        /// Fills the full rectangle, then draws the border only when it is visible. The border
        /// rectangle is narrowed by half the pen width if wide enough, and its height is raised to
        /// at least 1 pixel.
        /// </summary>
        private static void ApplyPlotBounds(RenderContext context, BarFillStyle style, RectangleF rect)
        {
            style.GetFill().FillRectangle(rect);
            if (style.GetBorder().IsVisible())
            {
                if (rect.Width > style.GetBorder().GetWidthF() / 2f) rect.Width -= style.GetBorder().GetWidthF() / 2f;
                if (rect.Height < 1f) rect.Height = 1f;
                style.GetBorder().DrawRectangle(rect);
            }
        }

        /// <summary>
        /// Date-axis variant of ComputeBarEntries. It iterates over the category values, not the
        /// series points, and positions each bar by how many base units its date lies past the axis
        /// minimum.
        /// </summary>
        private static ArrayList ComputeDataTableEntries(RenderContext context, Series2 series, Rectangle bounds, float lowPlotValue, double leftValue)
        {
            ChartArea area = series.GetChartArea();
            SeriesCollection seriesCollection = area.GetSeriesCollection();
            AxisGroup group = series.GetAxisGroup();
            float seriesOverlap = 0f;
            float seriesGapPercs = 1.5f;
            Series2 groupSeries = area.GetSeriesCollection().FindFirstStacked(group);
            if (groupSeries != null)
            {
                seriesOverlap = groupSeries.Overlap / 100f;
                seriesGapPercs = groupSeries.GapWidth / 100f;
            }
            Axis axis;
            Axis yAxis;
            int barSeriesCount;
            ArrayList categories;
            if (group == AxisGroup.Primary)
            {
                axis = area.GetCategoryAxis();
                yAxis = area.GetValueAxis();
                barSeriesCount = seriesCollection.CountStacked(AxisGroup.Primary);
                // Each element of the returned list is parsed below as an integer unit number, so
                // a non-integer string makes int.Parse throw FormatException.
                categories = AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());
            }
            else
            {
                axis = area.GetSecondaryCategoryAxis();
                yAxis = area.GetSecondaryValueAxis();
                barSeriesCount = seriesCollection.CountStacked(AxisGroup.Secondary);
                categories = AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem());
            }
            double maxValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(yAxis.MaxValue) : yAxis.MaxValue;
            double minValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(yAxis.MinValue) : yAxis.MinValue;
            leftValue = yAxis.IsLogarithmic ? yAxis.ToLogScale(leftValue) : leftValue;

            ArrayList areaPoints = new ArrayList();
            // The loop bound is the number of category values, and point p is paired with category
            // value p.
            int pointCount = categories.Count;
            DateUnit baseUnitScale = axis.BaseUnitScale;
            int minUnit = (int)axis.MinValue;
            int maxUnit = (int)axis.MaxValue;
            int steps;
            // Steps count base units between the axis minimum and maximum, truncated to int.
            // On-tick layout uses that count, with a minimum of 1. Between-category layout or a
            // shown data table adds one for the final category.
            if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                steps = AxisRenderer.CountUnitsBetween(baseUnitScale, maxUnit, minUnit, area.Uses1900DateSystem());
                if (steps == 0) steps = 1;
            }
            else steps = AxisRenderer.CountUnitsBetween(baseUnitScale, maxUnit, minUnit, area.Uses1900DateSystem()) + 1;
            double categoryWidth = (double)bounds.Width / (double)steps;
            for (int p = 0; p < pointCount; p++)
            {
                DataPoint point = series.GetPoints().GetAt(p);
                float barWidth = (float)(categoryWidth / (barSeriesCount - seriesOverlap * (barSeriesCount - 1) + seriesGapPercs));
                float overlapSeriesWidth = barWidth * seriesOverlap;
                float gapBarWidth = barWidth * seriesGapPercs;
                int unitNumber = int.Parse(categories[p].ToString());
                // The category is first moved to the start of its base unit, then measured in
                // units from the axis minimum. That unit count times the category width gives the
                // slot offset.
                unitNumber = AxisRenderer.UnitStartNumber(baseUnitScale, unitNumber, area.Uses1900DateSystem());
                int ticks = AxisRenderer.CountUnitsBetween(baseUnitScale, unitNumber, minUnit, area.Uses1900DateSystem());
                float offset = (float)(categoryWidth * ticks);
                if (!axis.AxisBetweenCategories && !area.IsDataTableShown) offset -= (float)(categoryWidth / 2d);
                float xValue = 0f;
                // Reversed order measures from the right edge and subtracts the bar width. Both
                // directions add a 1-pixel inset on the side they start from.
                if (axis.IsPlotOrderReversed) xValue = bounds.X + bounds.Width - offset - gapBarWidth / 2f - barWidth - 1f; else xValue = bounds.X + offset + gapBarWidth / 2f + 1f;
                // The cluster index is looked up on each pass; a -1 result returns the entries
                // collected so far.
                int clusterIndex = seriesCollection.IndexOf(series, group, new ChartType[] { ChartType.ColumnClustered });
                if (clusterIndex == -1) return areaPoints;
                int barSeriesIndex = series.GetIndexInCollection();
                // Because x was already mirrored, the cluster shift is subtracted on reversed axes
                // instead of added.
                if (axis.IsPlotOrderReversed) xValue -= clusterIndex * (barWidth - overlapSeriesWidth); else xValue += clusterIndex * (barWidth - overlapSeriesWidth);
                if (point == null || point.imethod_0()) continue;
                double yValue = point.YValue;
                // From here the height, error-bar, clipping and entry steps repeat those of
                // ComputeBarEntries.
                float yTempValue = (float)(leftValue - (yAxis.IsLogarithmic ? yAxis.ToLogScale(yValue) : yValue)) / (float)(maxValue - minValue) * bounds.Height;
                bool barHeightIsZero = false;
                if (yTempValue == 0f) barHeightIsZero = true;
                ErrorBar errorBar = series.GetYErrorBars();
                if (errorBar != null && errorBar.DisplayType != DisplayMode.None)
                {
                    PointF labelPoint = new PointF(xValue + barWidth / 2f, lowPlotValue);
                    double minusAmount = 0d;
                    double plusAmount = 0d;
                    switch (errorBar.Type)
                    {
                        case ErrorBarType.Custom:
                            minusAmount = errorBar.MinusValue.Count > p ? errorBar.ToNumber(errorBar.MinusValue[p]) : 0d;
                            plusAmount = errorBar.PlusValue.Count > p ? errorBar.ToNumber(errorBar.PlusValue[p]) : 0d;
                            break;
                        case ErrorBarType.FixedValue:
                            minusAmount = errorBar.Amount;
                            plusAmount = minusAmount;
                            break;
                        case ErrorBarType.Percentage:
                            minusAmount = errorBar.Amount * Math.Abs(yValue) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }
                    float minusHeight = (float)minusAmount / (float)(maxValue - minValue) * bounds.Height;
                    float plusHeight = (float)plusAmount / (float)(maxValue - minValue) * bounds.Height;
                    if (!yAxis.IsPlotOrderReversed) labelPoint.Y += yTempValue;
                    else labelPoint.Y -= yTempValue;
                    errorBar.AddSegment(labelPoint, minusHeight, plusHeight);
                }
                float bottomValue = lowPlotValue;
                if (!yAxis.IsPlotOrderReversed)
                {
                    if (yTempValue < 0)
                    {
                        yTempValue = -yTempValue;
                        bottomValue -= yTempValue;
                    }
                }
                else if (yTempValue < 0) yTempValue = -yTempValue; else bottomValue -= yTempValue;
                RectangleF rect = new RectangleF(xValue, bottomValue, barWidth, yTempValue + 1f);
                RectangleF originalRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }
                if (rect.Bottom > bounds.Bottom + 1) rect.Height -= rect.Bottom - bounds.Bottom;
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else
                    {
                        if (rect.Right > bounds.Right) rect.Width -= rect.Right - bounds.Right;
                    }
                    if (rect.Width + 1 >= (barWidth - 1) / 3)
                    {
                        if (!barHeightIsZero) ApplyLabelBounds(context, point, rect, lowPlotValue, yAxis, bounds);
                        object[] entry = new object[5];
                        bool isAbove;
                        if (rect.Y < lowPlotValue) isAbove = true; else if (yValue != 0) isAbove = false; else if (yAxis.IsPlotOrderReversed) isAbove = false; else isAbove = true;
                        entry[0] = barSeriesIndex;
                        entry[1] = p;
                        entry[2] = originalRect;
                        entry[3] = axis;
                        entry[4] = isAbove;
                        areaPoints.Add(entry);
                    }
                }
            }
            return areaPoints;
        }

        /// <summary>
        /// Draws one bar from its clipped rectangle: it records the rectangle on the point, applies
        /// pattern defaults, fills, then borders. The RectangleF is a copy, so trimming it here
        /// does not affect the caller's entry.
        /// </summary>
        private static void ApplyLabelBounds(RenderContext context, DataPoint point, RectangleF rect, float lowPlotValue, Axis yAxis, Rectangle bounds)
        {
            // The bounds are stored before any trimming, and only when the point has a fill
            // formatting or a visible border.
            if (point.GetFill().Formatting != 0 || point.GetBorder().IsVisible())
                point.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
            // Pattern background defaults must be set before FillRectangle reads the fill.
            ApplyBackgroundDefaults(point);
            if (point.GetFill().Formatting != 0)
            {
                // Fills that spill below bounds are cut to bounds.Bottom, except when the border
                // is automatic.
                if (rect.Bottom > bounds.Bottom && !point.GetBorder().IsAutomatic())
                    rect.Height -= rect.Bottom - bounds.Bottom;
                point.GetFill().FillRectangle(rect);
            }
            // The border rectangle is inset by half of GetWidthF() on width and height.
            rect.Width -= point.GetBorder().GetWidthF() / 2f;
            rect.Height -= point.GetBorder().GetWidthF() / 2f;
            point.GetBorder().DrawRectangle(rect);
        }

        /// <summary>
        /// Supplies a background for pattern fills that have formatting but no background colour of
        /// their own. When imethod_7 is at most 16, an empty background becomes white and a
        /// formatted border turns black. Otherwise the background copies the foreground colour.
        /// </summary>
        internal static void ApplyBackgroundDefaults(DataPoint point)
        {
            AreaFill fill = point.GetFill();
            LineFormat border = point.GetBorder();
            if (fill.IsPattern() && !fill.HasBackgroundColor() && fill.Formatting != 0)
            {
                if (point.GetChartArea().imethod_7() <= 16)
                {
                    if (fill.BackgroundColor.IsEmpty) fill.BackgroundColor = Color.White;
                    if (border.Formatting == TextFormatting2.None) return;
                    border.Color = Color.Black;
                    return;
                }
                fill.BackgroundColor = fill.ForegroundColor;
            }
        }

        /// <summary>
        /// Draws a data label for each entry produced by the bar layout. Every entry must hold an
        /// int, an int, a RectangleF, an Axis and a bool in that order, or the casts throw.
        /// </summary>
        internal static void DrawEntries(RenderContext context, ChartArea area, ArrayList points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                object[] point = (object[])points[i];
                int seriesIndex = (int)point[0];
                int pointIndex = (int)point[1];
                RectangleF rect = (RectangleF)point[2];
                Axis axis = (Axis)point[3];
                bool direction = (bool)point[4];
                // The label width cap is the area width times MathHelper.MaxLabelWidthRatio,
                // truncated to int.
                int maxLabelWidth = (int)(area.Width * MathHelper.MaxLabelWidthRatio);

                DrawDataLabel(context, axis, seriesIndex, pointIndex, rect, direction, maxLabelWidth);
            }
        }

        /// <summary>
        /// Places and draws the label of one bar. It is centred horizontally on the unclipped
        /// rectangle, and its vertical slot comes from the label position and whether the bar is
        /// above the baseline.
        /// </summary>
        private static void DrawDataLabel(RenderContext context, Axis axis, int seriesIndex, int pointIndex, RectangleF rect, bool direction, int maxLabelWidth)
        {
            SeriesCollection seriesCollection = axis.GetScaleInfo().GetSeriesCollection();
            seriesCollection.GetSeriesAt(seriesIndex);
            DataLabel label = seriesCollection.GetSeriesAt(seriesIndex).GetPoints().GetAt(pointIndex).GetDataLabel();
            SizeF labelSize = DataLabelRenderer.MeasureLabelSize(context, axis, seriesCollection, seriesIndex, pointIndex, maxLabelWidth);
            float xPos = rect.X + rect.Width / 2f - labelSize.Width / 2f;
            float yPos = 0f;
            LabelPosition position = label.GetPosition();
            // A Default position is resolved from the series chart type through
            // DataLabelRenderer.GetFunctionCategory.
            if (position == LabelPosition.Default) position = DataLabelRenderer.GetFunctionCategory(seriesCollection.GetSeriesAt(seriesIndex).Type);
            switch (position)
            {
                case LabelPosition.Center:
                    yPos = rect.Y + rect.Height / 2f - labelSize.Height / 2f;
                    break;
                case LabelPosition.InsideBase:
                    // InsideBase sits at the baseline end of the bar. That is the bottom, 1 pixel
                    // up, for bars above the baseline, and the top, 5 pixels down, for bars below
                    // it.
                    if (direction)
                    {
                        yPos = rect.Y + rect.Height - labelSize.Height;
                        yPos += -1;
                    }
                    else
                    {
                        yPos = rect.Y;
                        yPos += 5;
                    }
                    break;
                // InsideEnd is the mirror of InsideBase: it sits at the value end of the bar.
                case LabelPosition.InsideEnd:
                    if (direction)
                    {
                        yPos = rect.Y;
                        yPos += 5;
                    }
                    else
                    {
                        yPos = rect.Y + rect.Height - labelSize.Height;
                        yPos += -1;
                    }
                    break;
                // Any other position puts the label outside the value end: 1 pixel above the top
                // for rising bars, 5 pixels below the bottom for falling ones.
                default:
                    if (direction)
                    {
                        yPos = rect.Y - labelSize.Height;
                        yPos += -1;
                    }
                    else
                    {
                        yPos = rect.Y + rect.Height;
                        yPos += 5;
                    }
                    break;
            }
            Series2 series = seriesCollection.GetSeriesAt(seriesIndex);
            // For clustered columns the label is pulled back inside the bar. For example, with a
            // rectangle 100..150, a label height of 12 and padding P, an InsideBase label at 137
            // moves up to 150 - P - 12 when 137 + P + 12 exceeds 150. A falling bar's label is
            // pushed down to no higher than the rectangle top.
            if (series.IsChartOrBaseChartType(new ChartType[] { ChartType.ColumnClustered }))
                if (direction)
                {
                    if (yPos + DataLabelRenderer.LabelPadding + labelSize.Height > rect.Bottom) yPos -= yPos + DataLabelRenderer.LabelPadding + labelSize.Height - rect.Bottom;
                }
                else if (yPos < rect.Y) yPos += rect.Y - yPos;
            // Position is rounded and size rounded up to whole pixels. ApplyLayoutBounds then
            // derives drawBounds, which DrawLabel uses.
            label.GetPoint().layoutBounds = new Rectangle(MathHelper.Round(xPos), MathHelper.Round(yPos), MathHelper.Ceiling(labelSize.Width), MathHelper.Ceiling(labelSize.Height));
            label.GetPoint().ApplyLayoutBounds();
            DataLabelRenderer.DrawLabel(context, axis, seriesCollection, seriesIndex, pointIndex, label.GetPoint().drawBounds);
        }

        /// <summary>
        /// Strokes a line series from areaPoints, where entry i is the PointF for point i or null.
        /// It splits the line into runs at gaps and clipped points, and for straight lines also at
        /// border changes. The caller's list is modified: clipped entries are set to null.
        /// </summary>
        internal static void DrawSeriesLine(RenderContext context, Series2 series, ArrayList areaPoints, Rectangle chartRect)
        {
            // The graphics state and smoothing mode are saved first so the clip and HighQuality
            // mode set here are undone at the end.
            GraphicsState graphicsState = context.SaveState();
            SmoothingMode curSmoothingMode = context.imethod_54();
            context.imethod_55(SmoothingMode.HighQuality);
            // The bounds are read from imethod_50 before ibn is called with chartRect, so the test
            // below uses the earlier region.
            RectangleF clipBounds = context.imethod_50();
            context.ibn(chartRect);
            int pointCount;
            // Each point is divided by 10 before the outside test, so areaPoints coordinates are
            // compared at one tenth of their value.
            for (pointCount = 0; pointCount < areaPoints.Count; pointCount++) if (areaPoints[pointCount] != null)
                {
                    PointF point = (PointF)areaPoints[pointCount];
                    if (IsPointOutside(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
                        areaPoints[pointCount] = null;
                }
            // Smoothed lines need at least two entries. Runs of consecutive drawable points are
            // collected and each run of two or more goes to DrawSmoothCurve.
            if (series.Smooth)
            {
                if (areaPoints.Count > 1)
                {
                    ArrayList pointsClone = new ArrayList();
                    for (pointCount = 0; pointCount < areaPoints.Count; pointCount++)
                    {
                        DataPoint currentPoint = series.GetPoints().GetAt(pointCount);
                        // For Radar and RadarMarkers the final entry is judged by point 0's flags.
                        if (pointCount == areaPoints.Count - 1)
                            if (series.Type == ChartType.Radar || series.Type == ChartType.RadarMarkers) currentPoint = series.GetPoints().GetAt(0);
                        // A null data point or a null (clipped) entry ends the current run. Points
                        // for which IsXBlank, imethod_6 or IsXError is true are passed over
                        // without ending it, so the curve joins their neighbours.
                        if (currentPoint == null)
                        {
                            if (pointsClone.Count > 1) DrawSmoothCurve(context, series, pointsClone, chartRect);
                            pointsClone.Clear();
                        }
                        else if (!currentPoint.IsXBlank() && !currentPoint.imethod_6() && !currentPoint.IsXError())
                        {
                            if (areaPoints[pointCount] != null)
                            {
                                PointF currentPointF = (PointF)areaPoints[pointCount];
                                pointsClone.Add(currentPointF);
                            }
                            else
                            {
                                if (pointsClone.Count > 1) DrawSmoothCurve(context, series, pointsClone, chartRect);
                                pointsClone.Clear();
                            }
                        }
                    }
                    if (pointsClone.Count > 1) DrawSmoothCurve(context, series, pointsClone, chartRect);
                }
            }
            else if (areaPoints.Count > 1)
            {
                // Straight lines carry the data point whose border styles the current run in
                // segmentPoint.
                ArrayList segment = new ArrayList();
                DataPoint segmentPoint = null;
                // The run is seeded from the first index whose point is null or not flagged; a
                // null entry there leaves the run empty.
                for (int first = 0; first < areaPoints.Count; first++)
                {
                    DataPoint candidate = series.GetPoints().GetAt(first);
                    if (candidate == null || !candidate.IsXBlank() && !candidate.imethod_6() && !candidate.IsXError())
                    {
                        object firstEntry = areaPoints[first];
                        segmentPoint = candidate;
                        if (firstEntry != null) segment.Add(firstEntry);
                        break;
                    }
                }
                // Flagged points are ignored entirely, so the polyline bridges them; null points
                // or null entries end the run.
                for (int index = 1; index < areaPoints.Count; index++)
                {
                    object entry = areaPoints[index];
                    DataPoint currentPoint = series.GetPoints().GetAt(index);
                    if (index == areaPoints.Count - 1)
                        if (series.Type == ChartType.Radar || series.Type == ChartType.RadarMarkers) currentPoint = series.GetPoints().GetAt(0);
                    if (currentPoint == null || !currentPoint.IsXBlank() && !currentPoint.imethod_6() && !currentPoint.IsXError())
                    {
                        if (currentPoint != null && entry != null)
                        {
                            // When the border style changes mid-line, the run so far is drawn with
                            // the old border. The new run restarts from the shared vertex, so the
                            // line stays continuous.
                            if (segmentPoint != null && !segmentPoint.GetBorder().IsEquivalentTo(currentPoint.GetBorder()) && segment.Count > 1)
                            {
                                DrawPolyline(context, ToPointArray(segment), segmentPoint);
                                segmentPoint = currentPoint;
                                PointF lastPoint = (PointF)segment[segment.Count - 1];
                                segment.Clear();
                                segment.Add(lastPoint);
                                segment.Add(entry);
                                continue;
                            }
                            segment.Add(entry);
                            segmentPoint = currentPoint;
                        }
                        else
                        {
                            // A gap draws the pending run if it has at least two points.
                            // segmentPoint takes the current point, which may be null.
                            if (segment.Count > 1) DrawPolyline(context, ToPointArray(segment), segmentPoint);
                            segment.Clear();
                            segmentPoint = currentPoint;
                        }
                    }
                }
                if (segment.Count > 1) DrawPolyline(context, ToPointArray(segment), segmentPoint);
            }
            // The smoothing mode is put back before RestoreState, mirroring the save order.
            context.imethod_55(curSmoothingMode);
            context.RestoreState(graphicsState);
        }

        /// <summary>
        /// Returns the angle at vertex, in radians, by the law of cosines. For (0,0),(10,0),(20,0)
        /// the sides are 10, 10 and 20, so the cosine is -1 and the angle is π (a straight line). A
        /// zero-length side gives NaN.
        /// </summary>
        private static double AngleBetween(PointF first, PointF vertex, PointF last)
        {
            double firstSide = Math.Sqrt(Math.Pow(vertex.Y - first.Y, 2) + Math.Pow(vertex.X - first.X, 2));
            double secondSide = Math.Sqrt(Math.Pow(last.Y - vertex.Y, 2) + Math.Pow(last.X - vertex.X, 2));
            double oppositeSide = Math.Sqrt(Math.Pow(last.Y - first.Y, 2) + Math.Pow(last.X - first.X, 2));
            double cosine = (Math.Pow(firstSide, 2) + Math.Pow(secondSide, 2) - Math.Pow(oppositeSide, 2)) / (2 * firstSide * secondSide);
            return Math.Acos(cosine);
        }

        /// <summary>
        /// Draws a straight multi-point line with the point's border. The path is split at sharp
        /// turns so that such vertices are not drawn as joins inside one path. At least two points
        /// are required.
        /// </summary>
        private static void DrawPolyline(RenderContext context, PointF[] points, DataPoint point)
        {
            // Two points are handed directly to the border's aasv.
            if (points.Length < 3)
            {
                point.GetBorder().aasv(points[0], points[1]);
                return;
            }
            // Near-duplicate points are removed first, since a repeated vertex would give
            // AngleBetween a zero-length side.
            RemoveDuplicatePoints(ref points);
            ArrayList segment = new ArrayList();
            PointF previous = points[0];
            PointF current = points[1];
            segment.Add(previous);
            segment.Add(current);
            for (int i = 2; i < points.Length; i++)
            {
                PointF next = points[i];
                double angle = AngleBetween(previous, current, next);
                angle = angle * 180 / Math.PI;
                // A turn under 30 degrees ends the current path at the vertex. The sharp leg is
                // drawn on its own with aasv, and a new path starts from that leg. NaN angles
                // compare false and stay in the path.
                if (angle < 30)
                {
                    DrawSegment(context, segment, point);
                    point.GetBorder().aasv(current, next);
                    previous = current;
                    current = next;
                    segment.Clear();
                    segment.Add(previous);
                    segment.Add(current);
                }
                else
                {
                    segment.Add(next);
                    previous = current;
                    current = next;
                }
            }
            // The trailing path is flushed; a two-point remainder goes through aasv in
            // DrawSegment.
            if (segment.Count > 1) DrawSegment(context, segment, point);
        }

        /// <summary>
        /// Two points are drawn with aasv. Longer runs become one GraphicsPath stroked through
        /// imethod_18 with a pen built from the border for that path, and the pen is disposed after
        /// use.
        /// </summary>
        private static void DrawSegment(RenderContext context, ArrayList points, DataPoint point)
        {
            if (points.Count == 2)
            {
                point.GetBorder().aasv((PointF)points[0], (PointF)points[1]);
                return;
            }
            GraphicsPath path = new GraphicsPath();
            PointF[] pointArray = ToPointArray(points);
            path.AddLines(pointArray);
            Pen pen = point.GetBorder().CreatePen(path);
            context.imethod_18(pen, path);
            pen.Dispose();
        }

        /// <summary>
        /// Drops points within 1 pixel on both axes of the last kept point. For example,
        /// (10,10),(10.5,10.4),(12,10),(20,5) becomes (10,10),(12,10),(20,5). The array is replaced
        /// only when something was removed.
        /// </summary>
        private static void RemoveDuplicatePoints(ref PointF[] points)
        {
            PointF previous = PointF.Empty;
            if (points.Length > 0) previous = points[0];
            int removedCount = 0;
            for (int i = 1; i < points.Length; i++)
            {
                PointF current = points[i];
                // Removal stops once only two points would remain, so a line never shrinks below
                // two points. For example, three coincident points reduce to two.
                if (points.Length - removedCount <= 2) break;
                if (Math.Abs(previous.X - current.X) < 1 && Math.Abs(previous.Y - current.Y) < 1)
                {
                    // Removed slots are marked with PointF.Empty and left out by the compaction
                    // below, which skips every empty point.
                    points[i] = PointF.Empty;
                    removedCount++;
                }
                else previous = points[i];
            }
            if (removedCount > 0)
            {
                PointF[] result = new PointF[points.Length - removedCount];
                int target = 0;
                for (int i = 0; i < points.Length; i++) if (!points[i].IsEmpty) { result[target] = points[i]; target++; }
                points = result;
            }
        }

        /// <summary>
        /// Unboxes each element into a new array; any element that is not a PointF throws.
        /// </summary>
        internal static PointF[] ToPointArray(IList points)
        {
            PointF[] result = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                result[i] = (PointF)points[i];
            }
            return result;
        }

        /// <summary>
        /// Draws a smoothed run. Ordinary stretches use a cardinal curve with tension 0.5. Steep
        /// jumps to points outside chartRect use flatter pieces with tension 0.3 scaled by
        /// DrawScaledPolyline, so the curve does not overshoot.
        /// </summary>
        private static void DrawSmoothCurve(RenderContext context, Series2 series, ArrayList points, Rectangle chartRect)
        {
            Pen pen = null;
            GraphicsPath path = new GraphicsPath();
            PointF[] curvePoints = MathHelper.ToPointArray(points);
            if (curvePoints.Length > 1)
            {
                // The curve path is built only so the line format can create a pen for it; drawing
                // is done by imethod_7 calls.
                path.AddCurve(curvePoints);
                pen = series.GetLineFormat().CreatePen(path);
                float straightTension = 0.3f;
                float curveTension = 0.5f;
                // Runs of two points skip the steepness analysis and are drawn as one curve.
                if (points.Count < 3) context.imethod_7(pen, ToPointArray(points), curveTension);
                else
                {
                    ArrayList segment = new ArrayList();
                    bool hasOutside = false;
                    bool hasInside = false;
                    for (int index = 0; index < points.Count; index++)
                    {
                        PointF current = (PointF)points[index];
                        segment.Add(current);
                        // Only steep jumps reach the inside/outside test. The second step must
                        // have a slope of at least 2 and rise at least 8 times the first. For
                        // (0,0),(10,1),(20,30) the slope is 2.9 and the ratio 29, so it is tested;
                        // (20,5) has slope 0.4 and simply joins the run.
                        if (segment.Count >= 3)
                        {
                            PointF first = (PointF)segment[segment.Count - 3];
                            PointF middle = (PointF)segment[segment.Count - 2];
                            float firstSlope = (middle.Y - first.Y) / (middle.X - first.X);
                            float secondSlope = (current.Y - middle.Y) / (current.X - middle.X);
                            float firstRise = middle.Y - first.Y;
                            float secondRise = current.Y - middle.Y;
                            if (Math.Abs(secondSlope) < 2 || (secondRise / firstRise) < 8)
                            {
                                continue;
                            }
                        }
                        // IsPointInArea returns IsPointOutside's result, so isOutside is true when
                        // the point lies off chartRect.
                        bool isOutside = IsPointInArea(current, chartRect);
                        if (isOutside)
                        {
                            if (hasInside)
                            {
                                // splitIndex is the point before the current one. With a run
                                // a,b,c,d and d outside, it is 2: a..c is curved and c..d is drawn
                                // flat.
                                int splitIndex = segment.Count - 1 - 1;
                                index++;
                                // Following points are absorbed while they stay off chartRect; the
                                // first point back on it stops the scan.
                                for (; index < points.Count; index++)
                                {
                                    PointF next = (PointF)points[index];
                                    if (!IsPointInArea(next, chartRect))
                                    {
                                        break;
                                    }
                                    segment.Add(next);
                                }
                                // The index is stepped back so the outer loop's increment revisits
                                // the point that stopped the scan.
                                index--;
                                // When there is no curved prefix (two points, or a split at 0),
                                // the whole run is drawn flat. Either way the next run restarts
                                // from the current point.
                                if (segment.Count != 2 && splitIndex != 0)
                                {
                                    if (segment.Count > 2)
                                    {
                                        context.imethod_7(pen, CopyPointRange(segment, 0, splitIndex), curveTension);
                                        DrawScaledPolyline(context, pen, CopyPointRange(segment, splitIndex, segment.Count - 1), straightTension);
                                        segment.Clear();
                                        segment.Add(current);
                                        hasOutside = false;
                                        hasInside = false;
                                    }
                                }
                                else
                                {
                                    DrawScaledPolyline(context, pen, ToPointArray(segment), straightTension);
                                    segment.Clear();
                                    segment.Add(current);
                                    hasOutside = false;
                                    hasInside = false;
                                }
                            }
                        }
                        else if (hasOutside)
                        {
                            // Returning inside after an outside point draws the run so far flat
                            // and starts over from this point.
                            DrawScaledPolyline(context, pen, ToPointArray(segment), straightTension);
                            segment.Clear();
                            segment.Add(current);
                            hasOutside = false;
                            hasInside = false;
                        }
                        if (isOutside) hasOutside = true; else hasInside = true;
                    }
                    // The remainder is drawn flat if it touched the outside, otherwise as a normal
                    // curve.
                    if (segment.Count > 1) if (hasOutside) DrawScaledPolyline(context, pen, ToPointArray(segment), straightTension); else context.imethod_7(pen, ToPointArray(segment), curveTension);
                }
                if (pen != null) pen.Dispose();
            }
        }

        /// <summary>
        /// Draws the points as a curve whose tension shrinks for very large spans. The box around
        /// the points is measured in both directions, and the larger GetWholeDigits count drives
        /// the scaling; a result of 5 multiplies the tension by 0.1.
        /// </summary>
        private static void DrawScaledPolyline(RenderContext context, Pen myPen, PointF[] points, float tension)
        {
            float minX = 0;
            float maxX = 0;
            float minY = 0;
            float maxY = 0;
            int i;
            for (i = 0; i < points.Length; i++)
                if (i == 0) { minX = points[i].X; maxX = minX; minY = points[i].Y; maxY = minY; }
                else
                {
                    if (points[i].X < minX) minX = points[i].X;
                    if (points[i].X > maxX) maxX = points[i].X;
                    if (points[i].Y < minY) minY = points[i].Y;
                    if (points[i].Y > maxY) maxY = points[i].Y;
                }
            int compareWidthPoints = MathHelper.GetWholeDigits(maxX - minX);
            int compareHeightPoints = MathHelper.GetWholeDigits(maxY - minY);
            int compareWidthHeight = (compareWidthPoints > compareHeightPoints) ? compareWidthPoints : compareHeightPoints;
            // Large spans cut the tension by powers of ten. For example, an GetWholeDigits() result of 6
            // turns 0.3 into 0.003.
            if (compareWidthHeight > 4) tension *= (float)Math.Pow(10, (4 - compareWidthHeight));
            context.imethod_7(myPen, points, tension);
        }

        /// <summary>
        /// Copies points fromIndex through toIndex inclusive; for example, 2 to 4 yields three
        /// points. A toIndex below fromIndex - 1 gives a negative array length.
        /// </summary>
        private static PointF[] CopyPointRange(IList points, int fromIndex, int toIndex)
        {
            PointF[] result = new PointF[toIndex - fromIndex + 1];
            for (int i = fromIndex; i <= toIndex; i++)
            {
                result[i - fromIndex] = (PointF)points[i];
            }
            return result;
        }

        /// <summary>
        /// Widens chartRect to float and returns IsPointOutside for it, so the result is true when
        /// the point is off the rectangle.
        /// </summary>
        private static bool IsPointInArea(PointF point, Rectangle chartRect)
        {
            RectangleF area = new RectangleF(chartRect.X, chartRect.Y, chartRect.Width, chartRect.Height);
            return IsPointOutside(point, area);
        }

        /// <summary>
        /// Edges count as inside. For example, a point exactly on area.Right or area.Bottom returns
        /// false, and one a fraction of a pixel beyond either returns true.
        /// </summary>
        private static bool IsPointOutside(PointF point, RectangleF area)
        {
            if (!(point.X < area.X || point.X > area.Right) && !(point.Y < area.Y) && point.Y <= area.Bottom)
                return false;
            return true;
        }
    }
}
