/*
 * Computes the projected geometry of 3D bars and the places where their data labels go, for a
 * chart area that can be rotated and tilted. CollectLabelPositions walks the sorted series and the
 * categories in an order set by area.Rotation, works out each bar's x and height, and gets its top
 * edge points from GetBarEdgePoints. It then passes each series' edge points to
 * DrawConnectorSeries and its label anchors to DrawLabels2. GetBarCorner is the shared projection:
 * the anchor and outline helpers turn an x into a span around GetPlotLayout().GetRight(), pass a
 * doubled depth, and ask it for one of four parallelogram corners. DrawBarByShape and
 * DrawBarShapeVariant choose taper ratios from BarShape and hand off to outline builders;
 * DrawBoxBar and DrawRoundBar build eight-corner and angle-keyed outlines. Each method is gated by
 * its own FeatureFlags.atbg number: some run only when the check is true, others only when it is
 * false.
 */
using System;
using System.Collections;
using System.Drawing;
using acj;
using age;
using App.Charting;
using App.Charting4;
using App.Charts.Labels;
using ato;
using bgq;
using buw;
using Charting11;
using Charting14;
using Config2;
using Graphics2;
using jv;
using l;
using Units;

namespace Charting
{
    internal partial struct BarChartRenderer
    {
        /// <summary>
        /// Runs only when FeatureFlags.atbg(8864) is true. The walking order depends on
        /// area.Rotation: [0,90) and [180,270) take the first loop, [90,180) and [270,360) the
        /// second, and any other Rotation returns without drawing. origin is subtracted from the
        /// TransformValue result, so it must be in the same transformed units. baseY is passed on
        /// unchanged to GetBarEdgePoints.
        /// </summary>
        private static void CollectLabelPositions(RenderContext context, ChartArea area, float baseY, double origin)
        {
            if (FeatureFlags.atbg(8864))
            {
                SeriesCollection seriesCollection = area.GetSeriesCollection();
                Axis valueAxis = area.GetPrimaryValueAxis();
                Axis categoryAxis = area.GetPrimaryCategoryAxis();
                Axis seriesAxis = area.GetSeriesAxis();
                // DepthPercent and GapDepth are percentages: 100 and 150 give depthRatio 1 and
                // gapRatio 1.5.
                float depthRatio = (float)area.DepthPercent / 100f;
                float gapRatio = (float)area.GapDepth / 100f;
                ArrayList labelEntries = new ArrayList();
                DateUnit unit = categoryAxis.BaseUnitScale;
                // The axis limits are truncated to int and then counted in units of the axis's
                // BaseUnitScale.
                int minCategory = (int)categoryAxis.MinValue;
                int maxCategory = (int)categoryAxis.MaxValue;
                int categoryCount = 0;
                // A shown data table forces the between-categories layout just as the axis setting
                // does. The same flag later decides whether each bar is moved to the middle of its
                // slot.
                bool betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
                bool centerInCategory = betweenCategories;
                // Between categories, the slot count includes both ends, so a span of 4 units
                // gives 5 slots. Otherwise it is the bare difference, raised to 1 so the width
                // division below cannot divide by zero.
                if (betweenCategories)
                {
                    categoryCount = AxisLabelLayout.GetUnitDifference(unit, maxCategory, minCategory, area.vmethod_0()) + 1;
                }
                else
                {
                    categoryCount = AxisLabelLayout.GetUnitDifference(unit, maxCategory, minCategory, area.vmethod_0());
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
                // A plot width of 200 with 5 slots makes each category 40 wide.
                float categoryWidth = area.GetPlotLayout().GetPlotWidth() / categoryCount;
                // The depth is shared between the bar and its gap. Width 40, depthRatio 1 and
                // gapRatio 1.5 give 40 / 2.5 = 16.
                float barDepth = categoryWidth * depthRatio / (1f + gapRatio);
                // barEntries and labelEntries are reused for every series and are cleared after
                // each one is handed off.
                ArrayList barEntries = new ArrayList();
                IList sortedSeries = seriesCollection.GetSortedSeries();
                // pointCount comes from the categories of the first group, and the same count is
                // used for every series below.
                ArrayList categories = AxisScaleHelper.CollectCategoryIndices(area.GetSeriesCollection().GetFirstGroup(), area.vmethod_0());
                int pointCount = categories.Count;
                // This loop visits the series from the last sorted one to the first, and each flip
                // below mirrors that order. Rotation in [180,270) alone walks first to last. With
                // a reversed series axis as well, the two flips cancel and the walk goes back to
                // last to first.
                if ((area.Rotation >= 0 && area.Rotation < 90) || (area.Rotation >= 180 && area.Rotation < 270))
                {
                    for (int seriesPosition = 0; seriesPosition < sortedSeries.Count; seriesPosition++)
                    {
                        int seriesIndex = sortedSeries.Count - 1 - seriesPosition;
                        if (area.Rotation >= 180 && area.Rotation < 270)
                        {
                            seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                        }
                        if (seriesAxis.IsPlotOrderReversed)
                        {
                            seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                        }
                        ChartSeries series = (ChartSeries)sortedSeries[seriesIndex];
                        int seriesNumber = series.GetIndex();
                        PointCollection points = series.GetPoints();
                        // Categories are read left to right, or right to left when Rotation is in
                        // [180,270).
                        for (int pointPosition = 0; pointPosition < pointCount; pointPosition++)
                        {
                            int categoryPosition = pointPosition;
                            if (area.Rotation >= 180 && area.Rotation < 270)
                            {
                                categoryPosition = pointCount - 1 - categoryPosition;
                            }
                            // Category entries are parsed back to int from their text form, so
                            // each must print as a whole number or int.Parse throws. The value is
                            // snapped to the start of its period before its distance from MinValue
                            // is counted in units.
                            int category = int.Parse(categories[categoryPosition].ToString());
                            category = AxisLabelLayout.GetPeriodStart(unit, category, area.vmethod_0());
                            int steps = AxisLabelLayout.GetUnitDifference(unit, category, (int)categoryAxis.MinValue, area.vmethod_0());
                            // With 3 steps of 40 the bar starts 120 past GetLeft(); centring adds
                            // another 20.
                            float offset = (float)(categoryWidth * steps);
                            float x = area.GetPlotLayout().GetLeft() + offset;
                            if (centerInCategory)
                            {
                                x += categoryWidth / 2f;
                            }
                            // The point index follows the category position and is mirrored when
                            // the category axis is reversed. With 5 points, position 1 reads point
                            // 3.
                            int pointIndex = categoryPosition;
                            if (categoryAxis.IsPlotOrderReversed)
                            {
                                pointIndex = pointCount - 1 - categoryPosition;
                            }
                            DataPoint point = points.GetPoint(pointIndex);
                            // A null point, or one for which imethod_0() is true, gets no bar and
                            // no label. A null still goes into barEntries, so that list keeps one
                            // slot per category.
                            if (point != null && !point.imethod_0())
                            {
                                // Heights are measured from origin, not from the axis minimum, so
                                // a value equal to origin gives a zero-height bar.
                                double value = valueAxis.TransformValue(point.YValue);
                                // Screen height, negative when the value is above origin because
                                // screen y grows downward. Origin 0, value 50, an axis from 0 to
                                // 100 and GetPlotHeight() of 200 give −100. An axis with MaxValue equal to
                                // MinValue makes this float division give infinity or NaN.
                                float height = (float)(origin - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotLayout().GetPlotHeight();
                                // A reversed value axis flips the sign, so the bar extends the
                                // other way from baseY.
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    height = 0f - height;
                                }
                                // The series number is passed 1-based, because GetBarEdgePoints
                                // compares it against half of a count that runs from 1 to
                                // seriesCount.
                                object[] bar = new object[2] { point, GetBarEdgePoints(context, area, baseY, height, x, barDepth, seriesNumber + 1, sortedSeries.Count) };
                                barEntries.Add(bar);
                                // Rotation in [90,270) anchors the label at the second edge point,
                                // the one shifted by 2·barDepth in GetBarEdgePoints. Other angles
                                // use the first edge point.
                                int edge = 0;
                                if (area.Rotation >= 90 && area.Rotation < 270)
                                {
                                    edge = 1;
                                }
                                // A label entry holds the GetIndex() series index, the point index
                                // and the anchor. DrawLabels2 unboxes them in that order, so the
                                // element types must stay int, int and PointF.
                                object[] label = new object[3] { seriesNumber, pointIndex, ((PointF[])bar[1])[edge] };
                                labelEntries.Add(label);
                            }
                            else
                            {
                                barEntries.Add(null);
                            }
                        }
                        // Each series' entries are handed off and cleared before the next series
                        // is collected, so the calls follow the series order chosen above.
                        DrawConnectorSeries(context, area, barEntries);
                        barEntries.Clear();
                        DrawLabels2(context, area, labelEntries);
                        labelEntries.Clear();
                    }
                    return;
                }
                // This is reached only when Rotation is outside [0,90) and [180,270). The test
                // returns unless Rotation is in [90,180) or [270,360), so negative values and
                // values of 360 or more draw nothing.
                if ((area.Rotation < 90 || area.Rotation >= 180) && (area.Rotation < 270 || area.Rotation >= 360))
                {
                    return;
                }
                // Here the series run first to last. The order is mirrored for [270,360) and
                // mirrored again for a reversed series axis, and categories are mirrored for
                // [270,360). The per-point work is the same as in the first loop.
                for (int seriesPosition = 0; seriesPosition < sortedSeries.Count; seriesPosition++)
                {
                    int seriesIndex = seriesPosition;
                    if (area.Rotation >= 270 && area.Rotation < 360)
                    {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }
                    if (seriesAxis.IsPlotOrderReversed)
                    {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }
                    ChartSeries series = (ChartSeries)sortedSeries[seriesIndex];
                    int seriesNumber = series.GetIndex();
                    PointCollection points = series.GetPoints();
                    for (int pointPosition = 0; pointPosition < pointCount; pointPosition++)
                    {
                        int categoryPosition = pointPosition;
                        if (area.Rotation >= 270 && area.Rotation < 360)
                        {
                            categoryPosition = pointCount - 1 - categoryPosition;
                        }
                        int category = int.Parse(categories[categoryPosition].ToString());
                        category = AxisLabelLayout.GetPeriodStart(unit, category, area.vmethod_0());
                        int steps = AxisLabelLayout.GetUnitDifference(unit, category, (int)categoryAxis.MinValue, area.vmethod_0());
                        float offset = (float)(categoryWidth * steps);
                        float x = area.GetPlotLayout().GetLeft() + offset;
                        if (centerInCategory)
                        {
                            x += categoryWidth / 2f;
                        }
                        int pointIndex = categoryPosition;
                        if (categoryAxis.IsPlotOrderReversed)
                        {
                            pointIndex = pointCount - 1 - categoryPosition;
                        }
                        DataPoint point = points.GetPoint(pointIndex);
                        if (point != null && !point.imethod_0())
                        {
                            double value = valueAxis.TransformValue(point.YValue);
                            float height = (float)(origin - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotLayout().GetPlotHeight();
                            if (valueAxis.IsPlotOrderReversed)
                            {
                                height = 0f - height;
                            }
                            object[] bar = new object[2] { point, GetBarEdgePoints(context, area, baseY, height, x, barDepth, seriesNumber + 1, sortedSeries.Count) };
                            barEntries.Add(bar);
                            // In this loop, [90,180) picks edge 1 and [270,360) picks edge 0.
                            int edge = 0;
                            if (area.Rotation >= 90 && area.Rotation < 270)
                            {
                                edge = 1;
                            }
                            object[] label = new object[3] { seriesNumber, pointIndex, ((PointF[])bar[1])[edge] };
                            labelEntries.Add(label);
                        }
                        else
                        {
                            barEntries.Add(null);
                        }
                    }
                    DrawConnectorSeries(context, area, barEntries);
                    barEntries.Clear();
                    DrawLabels2(context, area, labelEntries);
                    labelEntries.Clear();
                }
            }
        }

        /// <summary>
        /// Runs only when FeatureFlags.atbg(8868) is true. Keeps entries ordered by a rounded
        /// depth: entry[2] plus entry[3] plus 0.5, truncated to int. Those two elements must be
        /// boxed floats, or the unboxing casts throw. With Elevation 0 or more the list runs in
        /// descending depth, otherwise in ascending depth. On a tie, the sign of value and the
        /// axis's IsPlotOrderReversed decide whether the new entry goes just before or just after
        /// the first equal entry.
        /// </summary>
        private static void InsertSortedEntry(double value, object[] entry, ArrayList entries, Axis axis)
        {
            if (FeatureFlags.atbg(8868))
            {
                ChartArea area = axis.GetChartArea();
                // Truncation rounds non-negative sums to the nearest integer: 3.4 + 1.2 = 4.6,
                // plus 0.5 gives 5.1, which becomes 5.
                int depth = (int)((float)entry[2] + (float)entry[3] + 0.5);
                // An empty list takes the entry directly, because the loop below would not run at
                // all.
                if (entries.Count == 0)
                {
                    entries.Add(entry);
                    return;
                }
                for (int index = 0; index < entries.Count; index++)
                {
                    object[] current = (object[])entries[index];
                    int currentDepth = (int)((float)current[2] + (float)current[3] + 0.5);
                    // Descending case: with depths [5, 3] and a new depth 4, index 0 is skipped
                    // and the entry goes in at index 1, giving [5, 4, 3].
                    if (area.Elevation >= 0)
                    {
                        if (depth > currentDepth)
                        {
                            entries.Insert(index, entry);
                            return;
                        }
                        // A tie is resolved against the first equal entry only. Without a reversed
                        // axis, a negative value goes in front of it and zero or positive goes
                        // behind it. With a reversed axis, a positive value goes in front.
                        if (depth == currentDepth)
                        {
                            if (axis.IsPlotOrderReversed)
                            {
                                if (value > 0.0)
                                {
                                    entries.Insert(index, entry);
                                    return;
                                }
                                entries.Insert(index + 1, entry);
                                return;
                            }
                            if (value < 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                        // A depth smaller than every existing entry reaches the last index and is
                        // appended.
                        if (index == entries.Count - 1)
                        {
                            entries.Add(entry);
                            return;
                        }
                        continue;
                    }
                    // Negative Elevation keeps the list ascending, so the entry goes before the
                    // first larger depth. With [3, 5] and depth 4 it lands at index 1.
                    if (depth < currentDepth)
                    {
                        entries.Insert(index, entry);
                        return;
                    }
                    // The tie rules mirror the branch above: here a positive value goes in front
                    // when the axis is not reversed, and a negative value goes in front when it
                    // is.
                    if (depth == currentDepth)
                    {
                        if (!axis.IsPlotOrderReversed)
                        {
                            if (value > 0.0)
                            {
                                entries.Insert(index, entry);
                                return;
                            }
                            entries.Insert(index + 1, entry);
                            return;
                        }
                        if (value < 0.0)
                        {
                            entries.Insert(index, entry);
                            return;
                        }
                        entries.Insert(index + 1, entry);
                        return;
                    }
                    if (index == entries.Count - 1)
                    {
                        entries.Add(entry);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the projected label point for a horizontal position at baseY plus height,
        /// shifted by part of width according to the Rotation octant, with a depth of 0. When
        /// FeatureFlags.atbg(8872) is true, no shift is applied and height is halved.
        /// </summary>
        private static PointF GetLabelAnchor(ChartArea area, float position, float width, float baseY, float height)
        {
            float offset = 0f;
            if (FeatureFlags.atbg(8872))
            {
                height /= 2f;
            }
            else
            {
                // The octant is Rotation / 45, so 0 to 44 gives 0 and 360 gives 8. Octants 1, 2, 5
                // and 6 use half the height, and the others use the full height. The shift is
                // width in octants 1 and 2, none in 5 and 6, and half the width in 0, 3, 4, 7 and
                // 8. Any octant outside 0 to 8, such as Rotation 405, gets no shift.
                int octant = area.Rotation / 45;
                switch (octant)
                {
                    case 1:
                        offset = width;
                        height /= 2f;
                        break;
                    case 2:
                        offset = width;
                        height /= 2f;
                        break;
                    case 3:
                        offset = width / 2f;
                        break;
                    case 4:
                        offset = width / 2f;
                        break;
                    case 5:
                        offset = 0f;
                        height /= 2f;
                        break;
                    case 6:
                        offset = 0f;
                        height /= 2f;
                        break;
                    case 7:
                        offset = width / 2f;
                        break;
                    case 0:
                    case 8:
                        offset = width / 2f;
                        break;
                    default:
                        offset = 0f;
                        break;
                }
            }
            // The split point is GetRight(), and GetBarCorner receives twice the distance from it.
            // Corner 0 is taken on or left of it and corner 1 to its right: position 80 with
            // GetRight() 100 gives span 40 and corner 0.
            float center = area.GetPlotLayout().GetRight();
            position += offset;
            if (position <= center)
            {
                float span = 2f * (center - position);
                return GetBarCorner(area, baseY + height, span, 0f, 0);
            }
            float span2 = 2f * (position - center);
            return GetBarCorner(area, baseY + height, span2, 0f, 1);
        }

        /// <summary>
        /// Works like GetLabelAnchor, but always places the point at baseY plus half of height. The
        /// octant can also keep the depth and choose the back corners. When FeatureFlags.atbg(8876)
        /// is true, there is no shift and depth is 0.
        /// </summary>
        internal static PointF GetStackedLabelAnchor(ChartArea area, float position, float width, float depth, float baseY, float height)
        {
            float offset = 0f;
            int side = 0;
            if (FeatureFlags.atbg(8876))
            {
                depth = 0f;
            }
            else
            {
                // Octants 1, 2, 5 and 6 drop the depth. Octants 3 and 4 keep it and set side to 1
                // and 2; only whether side is nonzero matters below. Octants 0, 7 and 8 keep the
                // depth without setting side.
                int octant = area.Rotation / 45;
                switch (octant)
                {
                    case 1:
                        offset = width;
                        depth = 0f;
                        break;
                    case 2:
                        offset = width;
                        depth = 0f;
                        break;
                    case 3:
                        offset = width / 2f;
                        side = 1;
                        break;
                    case 4:
                        offset = width / 2f;
                        side = 2;
                        break;
                    case 5:
                        offset = 0f;
                        depth = 0f;
                        break;
                    case 6:
                        offset = 0f;
                        depth = 0f;
                        break;
                    case 7:
                        offset = width / 2f;
                        break;
                    case 0:
                    case 8:
                        offset = width / 2f;
                        break;
                    default:
                        offset = 0f;
                        break;
                }
            }
            float center = area.GetPlotLayout().GetRight();
            position += offset;
            if (position <= center)
            {
                float span = 2f * (center - position);
                // With side set, corner 3 is taken left of GetRight() and corner 2 to its right;
                // otherwise corners 0 and 1 are used.
                int corner = ((side != 0) ? 3 : 0);
                return GetBarCorner(area, baseY + height / 2f, span, depth, corner);
            }
            float span2 = 2f * (position - center);
            int corner2 = ((side != 0) ? 2 : 1);
            return GetBarCorner(area, baseY + height / 2f, span2, depth, corner2);
        }

        /// <summary>
        /// Does nothing when FeatureFlags.atbg(8880) is true. For each entry (series index, point
        /// index, anchor), measures that point's data label and draws it in a box centred on the
        /// anchor. The series index goes to SeriesAt; CollectLabelPositions fills it from
        /// GetIndex().
        /// </summary>
        internal static void DrawLabels2(RenderContext context, ChartArea area, ArrayList entries)
        {
            if (FeatureFlags.atbg(8880))
            {
                return;
            }
            SeriesCollection seriesCollection = area.GetSeriesCollection();
            for (int i = 0; i < entries.Count; i++)
            {
                object[] entry = (object[])entries[i];
                int seriesIndex = (int)entry[0];
                int pointIndex = (int)entry[1];
                PointF anchor = (PointF)entry[2];
                DataLabel label = seriesCollection.SeriesAt(seriesIndex).GetPoints().GetPoint(pointIndex)
                    .GetDataLabel();
                // The width passed for measuring is GetPlotWidth() truncated to int.
                SizeF size = DataLabelLayout.MeasureLabel(context, area.GetPrimaryCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)area.GetPlotLayout().GetPlotWidth());
                // Centring example: an anchor at (100, 50) and a 30 by 10 label give left 85 and
                // top 45.
                float left = anchor.X - size.Width / 2f;
                float top = anchor.Y - size.Height / 2f;
                // The position is rounded and the size rounded up before the rectangle is stored
                // on the label's series. UpdateDrawBounds is called after that, and the drawing
                // reads DrawBounds after that call, so these three steps must stay in this order.
                label.GetSeries().yqb = new Rectangle(ChartMath.RoundToInt(left), ChartMath.RoundToInt(top), ChartMath.RoundUp(size.Width), ChartMath.RoundUp(size.Height));
                label.GetSeries().UpdateDrawBounds();
                DataLabelLayout.DrawLabelInRectangle(context, area.GetPrimaryCategoryAxis(), seriesCollection, seriesIndex, pointIndex, label.GetSeries().DrawBounds);
            }
        }

        /// <summary>
        /// Does nothing when FeatureFlags.atbg(8884) is true. Picks start and end taper ratios for
        /// the point's BarShape, then calls BuildBarOutline for box and pyramid shapes or
        /// BuildRingOutline for cylinder and cone shapes. The start ratio is taken at cumulative,
        /// and the end ratio at cumulative minus point.YValue. previousRatio is passed by ref, so a
        /// later call can read the start ratio left here.
        /// </summary>
        private static void DrawBarByShape(RenderContext context, DataPoint point, ChartArea area, float baseY, float height, float position, float width, float barDepth, double cumulative, ref double previousRatio)
        {
            if (FeatureFlags.atbg(8884))
            {
                return;
            }
            ChartSeries series = point.GetEnvironment().Initialize();
            // Both ratios default to 1, and Box and Cylinder use them unchanged.
            double startRatio = 1.0;
            double endRatio = 1.0;
            switch (series.BarShape)
            {
                default:
                    // Other shapes draw nothing. Box leaves previousRatio untouched.
                    return;
                case BarShapeKind.Box:
                    BuildBarOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                    return;
                case BarShapeKind.PyramidToPoint:
                    {
                        // A plain pyramid, neither stacked nor a linear gauge, runs from endRatio
                        // 1 to startRatio 0.
                        if (!series.IsStackedType() && !series.IsLinearGauge())
                        {
                            startRatio = 0.0;
                        }
                        else
                        {
                            // Stacked or gauge pyramids share one taper over the whole stack, with
                            // each ratio computed as (sum − level) / sum. With positiveSum 100,
                            // cumulative 60 and a value of 20, startRatio is 40 / 100 = 0.4 and
                            // endRatio is (100 − 40) / 100 = 0.6. A zero sum gives 1 instead of
                            // dividing by zero.
                            SumPositiveNegative(series.GetOwner(), point.GetIndex(), out var positiveSum, out var negativeSum);
                            // A zero value uses, for both ends, the start ratio stored by the
                            // previous call.
                            if (point.YValue == 0.0)
                            {
                                startRatio = previousRatio;
                                endRatio = previousRatio;
                            }
                            else if (point.YValue > 0.0)
                            {
                                startRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - cumulative) / positiveSum) : 1.0);
                                endRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - (cumulative - point.YValue)) / positiveSum) : 1.0);
                            }
                            else
                            {
                                // Negative values use the negative sum the same way. negativeSum
                                // −50, cumulative −30 and a value of −10 give startRatio (−50 +
                                // 30) / −50 = 0.4 and endRatio (−50 + 20) / −50 = 0.6.
                                startRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - cumulative) / negativeSum) : 1.0);
                                endRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - (cumulative - point.YValue)) / negativeSum) : 1.0);
                            }
                        }
                        // Stored so that a following zero-valued point reuses it.
                        previousRatio = startRatio;
                        BuildBarOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                        return;
                    }
                // Stacked series divide by the values from GetMaxPositiveAndMinNegative instead of
                // the sums; linear gauges still use SumPositiveNegative, as in PyramidToPoint.
                case BarShapeKind.PyramidToMax:
                    if (series.IsStackedType())
                    {
                        GetMaxPositiveAndMinNegative(series.GetOwner(), point.GetIndex(), out var maxPositive, out var minNegative);
                        if (point.YValue == 0.0)
                        {
                            startRatio = previousRatio;
                            endRatio = previousRatio;
                        }
                        else if (point.YValue > 0.0)
                        {
                            startRatio = ((!(maxPositive == 0.0)) ? ((maxPositive - cumulative) / maxPositive) : 1.0);
                            endRatio = ((!(maxPositive == 0.0)) ? ((maxPositive - (cumulative - point.YValue)) / maxPositive) : 1.0);
                        }
                        else
                        {
                            startRatio = ((!(minNegative == 0.0)) ? ((minNegative - cumulative) / minNegative) : 1.0);
                            endRatio = ((!(minNegative == 0.0)) ? ((minNegative - (cumulative - point.YValue)) / minNegative) : 1.0);
                        }
                    }
                    else if (series.IsLinearGauge())
                    {
                        SumPositiveNegative(series.GetOwner(), point.GetIndex(), out var positiveSum, out var negativeSum);
                        if (point.YValue == 0.0)
                        {
                            startRatio = previousRatio;
                            endRatio = previousRatio;
                        }
                        else if (point.YValue > 0.0)
                        {
                            startRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - cumulative) / positiveSum) : 1.0);
                            endRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - (cumulative - point.YValue)) / positiveSum) : 1.0);
                        }
                        else
                        {
                            startRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - cumulative) / negativeSum) : 1.0);
                            endRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - (cumulative - point.YValue)) / negativeSum) : 1.0);
                        }
                    }
                    else
                    {
                        // An unstacked, non-gauge bar takes its start ratio from
                        // ComputeStackedFraction, narrowed to float first, and keeps an end ratio
                        // of 1.
                        startRatio = (float)ComputeStackedFraction(point);
                        endRatio = 1.0;
                    }
                    previousRatio = startRatio;
                    BuildBarOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                    return;
                case BarShapeKind.Cylinder:
                    // Cylinder resets previousRatio to 1.
                    previousRatio = startRatio;
                    BuildRingOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                    return;
                // Computes its ratios exactly as PyramidToPoint does, but builds a ring outline.
                case BarShapeKind.ConeToPoint:
                    {
                        if (!series.IsStackedType() && !series.IsLinearGauge())
                        {
                            startRatio = 0.0;
                        }
                        else
                        {
                            SumPositiveNegative(series.GetOwner(), point.GetIndex(), out var positiveSum, out var negativeSum);
                            if (point.YValue == 0.0)
                            {
                                startRatio = previousRatio;
                                endRatio = previousRatio;
                            }
                            else if (point.YValue > 0.0)
                            {
                                startRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - cumulative) / positiveSum) : 1.0);
                                endRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - (cumulative - point.YValue)) / positiveSum) : 1.0);
                            }
                            else
                            {
                                startRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - cumulative) / negativeSum) : 1.0);
                                endRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - (cumulative - point.YValue)) / negativeSum) : 1.0);
                            }
                        }
                        previousRatio = startRatio;
                        BuildRingOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                        return;
                    }
                // Mirrors PyramidToMax, including the ComputeStackedFraction fallback, and builds
                // a ring outline.
                case BarShapeKind.ConeToMax:
                    if (series.IsStackedType())
                    {
                        GetMaxPositiveAndMinNegative(series.GetOwner(), point.GetIndex(), out var maxPositive, out var minNegative);
                        if (point.YValue == 0.0)
                        {
                            startRatio = previousRatio;
                            endRatio = previousRatio;
                        }
                        else if (point.YValue > 0.0)
                        {
                            startRatio = ((!(maxPositive == 0.0)) ? ((maxPositive - cumulative) / maxPositive) : 1.0);
                            endRatio = ((!(maxPositive == 0.0)) ? ((maxPositive - (cumulative - point.YValue)) / maxPositive) : 1.0);
                        }
                        else
                        {
                            startRatio = ((!(minNegative == 0.0)) ? ((minNegative - cumulative) / minNegative) : 1.0);
                            endRatio = ((!(minNegative == 0.0)) ? ((minNegative - (cumulative - point.YValue)) / minNegative) : 1.0);
                        }
                    }
                    else if (series.IsLinearGauge())
                    {
                        SumPositiveNegative(series.GetOwner(), point.GetIndex(), out var positiveSum, out var negativeSum);
                        if (point.YValue == 0.0)
                        {
                            startRatio = previousRatio;
                            endRatio = previousRatio;
                        }
                        else if (point.YValue > 0.0)
                        {
                            startRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - cumulative) / positiveSum) : 1.0);
                            endRatio = ((!(positiveSum == 0.0)) ? ((positiveSum - (cumulative - point.YValue)) / positiveSum) : 1.0);
                        }
                        else
                        {
                            startRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - cumulative) / negativeSum) : 1.0);
                            endRatio = ((!(negativeSum == 0.0)) ? ((negativeSum - (cumulative - point.YValue)) / negativeSum) : 1.0);
                        }
                    }
                    else
                    {
                        startRatio = (float)ComputeStackedFraction(point);
                        endRatio = 1.0;
                    }
                    previousRatio = startRatio;
                    BuildRingOutline(context, point, area, baseY, height, position, width, barDepth, (float)startRatio, (float)endRatio);
                    return;
            }
        }

        /// <summary>
        /// Projects one corner of a parallelogram centred horizontally on the plot (GetLeft() plus half
        /// of GetPlotWidth()) at height y, for the current Rotation and Elevation. Callers pass twice their
        /// distance from method_2() as length, and twice their depth, so that with no skew corner 0
        /// or 1 lands on their own x. corner must be 0 to 3 or the array index throws.
        /// </summary>
        internal static PointF GetBarCorner(ChartArea area, float y, float length, float depth, int corner)
        {
            // Returns PointF.Empty when FeatureFlags.atbg(8888) is true.
            if (!FeatureFlags.atbg(8888))
            {
                PointF center = new PointF(area.GetPlotLayout().GetLeft() + (float)area.GetPlotLayout().GetPlotWidth() / 2f, y);
                // The skew angle is Rotation folded into 0 to 45: Rotation 70 gives 70 % 90 = 70,
                // then 90 − 70 = 20.
                int angle = area.Rotation % 90;
                if (angle >= 45)
                {
                    angle = 90 - angle;
                }
                int octant = area.Rotation / 45;
                float width;
                float slant;
                // In octants 1, 2, 5 and 6 the roles swap: depth becomes the face width and length
                // becomes the slanted side. Any octant outside 0 to 8, such as 9 from Rotation
                // 405, also takes the swapped form.
                switch (octant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        width = length;
                        slant = depth;
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        width = depth;
                        slant = length;
                        break;
                    default:
                        width = depth;
                        slant = length;
                        break;
                }
                // Example in octant 0 with Rotation 20, Elevation 15, length 100 and depth 40:
                // skew is 40·sin 20° ≈ 13.7 and rise is 40·sin 15° ≈ 10.4. Corners 0 and 1 sit 100
                // apart at y + 5.2, and corners 2 and 3 sit 13.7 to their right at y − 5.2.
                float skew = slant * (float)Math.Sin(angle * Math.PI / 180.0);
                float rise = slant * (float)Math.Sin(area.Elevation * Math.PI / 180.0);
                // The array starts as four (0, 0) points, and only octants 0 to 8 fill it, so any
                // other octant returns (0, 0).
                PointF[] corners = new PointF[4];
                switch (octant)
                {
                    // Each case places the corners so that the horizontal extent width + skew and
                    // the vertical extent rise are split evenly about center. The figure's middle
                    // therefore stays at center in every octant.
                    case 0:
                    case 8:
                        corners[0].X = center.X - (width + skew) / 2f;
                        corners[1].X = corners[0].X + width;
                        corners[2].X = corners[1].X + skew;
                        corners[3].X = corners[0].X + skew;
                        corners[0].Y = center.Y + rise / 2f;
                        corners[1].Y = corners[0].Y;
                        corners[2].Y = corners[1].Y - rise;
                        corners[3].Y = corners[2].Y;
                        break;
                    case 1:
                        corners[0].X = center.X - (width + skew) / 2f;
                        corners[1].X = corners[0].X + skew;
                        corners[2].X = corners[1].X + width;
                        corners[3].X = corners[0].X + width;
                        corners[0].Y = center.Y - rise / 2f;
                        corners[1].Y = corners[0].Y + rise;
                        corners[2].Y = corners[1].Y;
                        corners[3].Y = corners[0].Y;
                        break;
                    case 2:
                        corners[1].X = center.X - (width + skew) / 2f;
                        corners[0].X = corners[1].X + skew;
                        corners[2].X = corners[1].X + width;
                        corners[3].X = corners[0].X + width;
                        corners[0].Y = center.Y - rise / 2f;
                        corners[1].Y = corners[0].Y + rise;
                        corners[2].Y = corners[1].Y;
                        corners[3].Y = corners[0].Y;
                        break;
                    case 3:
                        corners[1].X = center.X - (width + skew) / 2f;
                        corners[0].X = corners[1].X + width;
                        corners[2].X = corners[1].X + skew;
                        corners[3].X = corners[2].X + width;
                        corners[0].Y = center.Y - rise / 2f;
                        corners[1].Y = corners[0].Y;
                        corners[2].Y = corners[1].Y + rise;
                        corners[3].Y = corners[2].Y;
                        break;
                    case 4:
                        // From octant 4 on, the starting corner is measured from the right, at
                        // center.X plus half the extent, and the other corners step leftwards,
                        // mirroring octants 0 to 3.
                        corners[0].X = center.X + (width + skew) / 2f;
                        corners[1].X = corners[0].X - width;
                        corners[2].X = corners[1].X - skew;
                        corners[3].X = corners[2].X + width;
                        corners[0].Y = center.Y - rise / 2f;
                        corners[1].Y = corners[0].Y;
                        corners[2].Y = corners[1].Y + rise;
                        corners[3].Y = corners[2].Y;
                        break;
                    case 5:
                        corners[0].X = center.X + (width + skew) / 2f;
                        corners[1].X = corners[0].X - skew;
                        corners[2].X = corners[1].X - width;
                        corners[3].X = corners[0].X - width;
                        corners[0].Y = center.Y + rise / 2f;
                        corners[1].Y = corners[0].Y - rise;
                        corners[2].Y = corners[1].Y;
                        corners[3].Y = corners[0].Y;
                        break;
                    case 6:
                        corners[1].X = center.X + (width + skew) / 2f;
                        corners[0].X = corners[1].X - skew;
                        corners[2].X = corners[1].X - width;
                        corners[3].X = corners[0].X - width;
                        corners[0].Y = center.Y + rise / 2f;
                        corners[1].Y = corners[0].Y - rise;
                        corners[2].Y = corners[1].Y;
                        corners[3].Y = corners[0].Y;
                        break;
                    case 7:
                        corners[1].X = center.X + (width + skew) / 2f;
                        corners[0].X = corners[1].X - width;
                        corners[2].X = corners[1].X - skew;
                        corners[3].X = corners[2].X - width;
                        corners[0].Y = center.Y + rise / 2f;
                        corners[1].Y = corners[0].Y;
                        corners[2].Y = corners[1].Y - rise;
                        corners[3].Y = corners[2].Y;
                        break;
                }
                return corners[corner];
            }
            return PointF.Empty;
        }

        /// <summary>
        /// Returns null when FeatureFlags.atbg(8892) is true. Otherwise returns two projected
        /// points at baseY plus height for series seriesNumber of seriesCount, numbered from 1. The
        /// second point's depth differs from the first by 2·barDepth: it is smaller for front-half
        /// series and larger for the others.
        /// </summary>
        internal static PointF[] GetBarEdgePoints(RenderContext context, ChartArea area, float baseY, float height, float position, float barDepth, int seriesNumber, int seriesCount)
        {
            if (!FeatureFlags.atbg(8892))
            {
                PointF[] edges = new PointF[2];
                // The gap is GapDepth percent of barDepth: barDepth 16 and GapDepth 150 give 24.
                float gap = barDepth * (float)area.GapDepth / 100f;
                float center = area.GetPlotLayout().GetRight();
                Axis seriesAxis = area.GetSeriesAxis();
                // Each series gets an equal share of the plot depth, and half marks the middle: 2
                // for 4 series, 1.5 for 3.
                float spacing = area.GetPlotLayout().GetDepth() / (float)seriesCount;
                float half = (float)seriesCount / 2f;
                // A reversed series axis mirrors the number, so 1 of 4 becomes 4. It also keeps
                // every series out of the front-half branch below.
                if (seriesAxis.IsPlotOrderReversed)
                {
                    seriesNumber = seriesCount + 1 - seriesNumber;
                }
                // Front half: series 1 of 4 with spacing 30, gap 24 and barDepth 16 gives (2 −
                // 1)·30 + 12 + 16 = 58, doubled to 116. The second point is at 116 − 32 = 84, and
                // corners 0 and 1 are used.
                if ((float)seriesNumber <= half && !seriesAxis.IsPlotOrderReversed)
                {
                    float depth = (half - (float)seriesNumber) * spacing + gap / 2f + barDepth;
                    depth *= 2f;
                    if (position <= center)
                    {
                        float span = 2f * (center - position);
                        edges[0] = GetBarCorner(area, baseY + height, span, depth, 0);
                        depth -= barDepth * 2f;
                        edges[1] = GetBarCorner(area, baseY + height, span, depth, 0);
                    }
                    else
                    {
                        float span = 2f * (position - center);
                        edges[0] = GetBarCorner(area, baseY + height, span, depth, 1);
                        depth -= barDepth * 2f;
                        edges[1] = GetBarCorner(area, baseY + height, span, depth, 1);
                    }
                }
                else
                {
                    // Back half: series 3 of 4 with the same numbers gives (3 − 2)·30 − 12 − 16 =
                    // 2, doubled to 4. The second point is at 4 + 32 = 36, on corners 2 and 3.
                    float depth = ((float)seriesNumber - half) * spacing - gap / 2f - barDepth;
                    depth *= 2f;
                    if (position > center)
                    {
                        float span = 2f * (position - center);
                        edges[0] = GetBarCorner(area, baseY + height, span, depth, 2);
                        depth += barDepth * 2f;
                        edges[1] = GetBarCorner(area, baseY + height, span, depth, 2);
                    }
                    else
                    {
                        float span = 2f * (center - position);
                        edges[0] = GetBarCorner(area, baseY + height, span, depth, 3);
                        depth += barDepth * 2f;
                        edges[1] = GetBarCorner(area, baseY + height, span, depth, 3);
                    }
                }
                return edges;
            }
            return null;
        }

        /// <summary>
        /// Runs only when FeatureFlags.atbg(8896) is true. Box and PyramidToPoint go to DrawBoxBar,
        /// and Cylinder and ConeToPoint go to DrawRoundBar, with a top ratio of 1 for the straight
        /// shapes and 0 for the pointed ones. PyramidToMax, ConeToMax and any other shape draw
        /// nothing here.
        /// </summary>
        private static void DrawBarShapeVariant(RenderContext context, DataPoint point, ChartArea area, float baseY, float height, float position, float width, float barDepth, int seriesNumber, int seriesCount)
        {
            if (FeatureFlags.atbg(8896))
            {
                ChartSeries series = point.GetEnvironment().Initialize();
                switch (series.BarShape)
                {
                    default:
                        break;
                    case BarShapeKind.Box:
                        DrawBoxBar(context, point, area, baseY, height, position, width, barDepth, seriesNumber, seriesCount, 1f);
                        break;
                    case BarShapeKind.PyramidToPoint:
                        DrawBoxBar(context, point, area, baseY, height, position, width, barDepth, seriesNumber, seriesCount, 0f);
                        break;
                    case BarShapeKind.Cylinder:
                        DrawRoundBar(context, point, area, baseY, height, position, width, barDepth, seriesNumber, seriesCount, 1f);
                        break;
                    case BarShapeKind.ConeToPoint:
                        DrawRoundBar(context, point, area, baseY, height, position, width, barDepth, seriesNumber, seriesCount, 0f);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs only when FeatureFlags.atbg(8900) is false. Builds eight corners and hands them to
        /// DrawCuboidFaces. The bottom spans position to position + width at baseY. The top is
        /// scaled by topRatio about the bar's middle and raised by height. Indices 0 to 3 form the
        /// bottom and 4 to 7 the top, with i + 4 above i.
        /// </summary>
        private static void DrawBoxBar(RenderContext context, DataPoint point, ChartArea area, float baseY, float height, float position, float width, float barDepth, int seriesNumber, int seriesCount, float topRatio)
        {
            if (!FeatureFlags.atbg(8900))
            {
                float gap = barDepth * (float)area.GapDepth / 100f;
                PointF[] corners = new PointF[8];
                float center = area.GetPlotLayout().GetRight();
                Axis seriesAxis = area.GetSeriesAxis();
                float bottomPosition = position;
                // The top is inset by half the lost width. Position 100, width 40 and topRatio 0
                // put the top at 120, the middle of the bar; topRatio 1 keeps it at 100.
                float topPosition = position + width * (1f - topRatio) / 2f;
                float spacing = area.GetPlotLayout().GetDepth() / (float)seriesCount;
                float half = (float)seriesCount / 2f;
                if (seriesAxis.IsPlotOrderReversed)
                {
                    seriesNumber = seriesCount + 1 - seriesNumber;
                }
                bool front = false;
                // Front-half series without a reversed series axis get a negated depth and use
                // corners 0 and 1. The rest keep the back-half depth and use corners 3 and 2. The
                // negated value equals the front-half depth in GetBarEdgePoints.
                if ((float)seriesNumber <= half && !seriesAxis.IsPlotOrderReversed)
                {
                    front = true;
                }
                float depth = ((float)seriesNumber - half) * spacing - gap / 2f - barDepth;
                depth *= 2f;
                int nearCorner;
                int farCorner;
                if (front)
                {
                    depth = 0f - depth;
                    nearCorner = 0;
                    farCorner = 1;
                }
                else
                {
                    nearCorner = 3;
                    farCorner = 2;
                }
                // step places the second depth point. The first pass (the left edge) fills corners
                // 0 and 3, and the second pass (the right edge, step 1) fills 1 and 2. The bottom
                // therefore runs 0, 1, 2, 3 around, and the top likewise runs 4 to 7.
                int step = 3;
                PointF top = PointF.Empty;
                for (int i = 0; i < 2; i++)
                {
                    float span;
                    // nearCorner is used when the edge lies on or left of GetRight(), and
                    // farCorner when it lies to the right.
                    if (bottomPosition <= center)
                    {
                        span = 2f * (center - bottomPosition);
                        corners[i] = GetBarCorner(area, baseY, span, depth, nearCorner);
                        // Front bars step 2·barDepth toward smaller depth values and back bars
                        // toward larger ones, matching GetBarEdgePoints.
                        if (front)
                        {
                            depth -= barDepth * 2f;
                        }
                        else
                        {
                            depth += barDepth * 2f;
                        }
                        corners[i + step] = GetBarCorner(area, baseY, span, depth, nearCorner);
                    }
                    else
                    {
                        span = 2f * (bottomPosition - center);
                        corners[i] = GetBarCorner(area, baseY, span, depth, farCorner);
                        if (front)
                        {
                            depth -= barDepth * 2f;
                        }
                        else
                        {
                            depth += barDepth * 2f;
                        }
                        corners[i + step] = GetBarCorner(area, baseY, span, depth, farCorner);
                    }
                    // The bottom pass moved depth, so depth is rebuilt before the top pass.
                    depth = ((float)seriesNumber - half) * spacing - gap / 2f - barDepth;
                    depth *= 2f;
                    if (front)
                    {
                        depth = 0f - depth;
                    }
                    if (topPosition <= center)
                    {
                        span = 2f * (center - topPosition);
                        top = GetBarCorner(area, baseY, span, AdjustForGap(depth, front, barDepth, topRatio), nearCorner);
                        corners[i + 4].X = top.X;
                        corners[i + 4].Y = top.Y + height;
                        // Only a full-width top gets a second, shifted depth. For any other ratio,
                        // points i + 4 and i + step + 4 get the same depth argument.
                        if (topRatio == 1f)
                        {
                            if (front)
                            {
                                depth -= barDepth * 2f;
                            }
                            else
                            {
                                depth += barDepth * 2f;
                            }
                        }
                        top = GetBarCorner(area, baseY, span, AdjustForGap(depth, front, barDepth, topRatio), nearCorner);
                        corners[i + step + 4].X = top.X;
                        corners[i + step + 4].Y = top.Y + height;
                    }
                    else
                    {
                        span = 2f * (topPosition - center);
                        top = GetBarCorner(area, baseY, span, AdjustForGap(depth, front, barDepth, topRatio), farCorner);
                        corners[i + 4].X = top.X;
                        corners[i + 4].Y = top.Y + height;
                        if (topRatio == 1f)
                        {
                            if (front)
                            {
                                depth -= barDepth * 2f;
                            }
                            else
                            {
                                depth += barDepth * 2f;
                            }
                        }
                        top = GetBarCorner(area, baseY, span, AdjustForGap(depth, front, barDepth, topRatio), farCorner);
                        corners[i + step + 4].X = top.X;
                        corners[i + step + 4].Y = top.Y + height;
                    }
                    // For the right edge, the bottom moves by the full width and the top by
                    // width·topRatio. With topRatio 0, both top passes stay at 120, so all four
                    // top points come from the same position and depth.
                    step = 1;
                    bottomPosition += width;
                    topPosition += width * topRatio;
                    // depth is rebuilt again so that the second pass starts from the same value as
                    // the first.
                    depth = ((float)seriesNumber - half) * spacing - gap / 2f - barDepth;
                    depth *= 2f;
                    if (front)
                    {
                        depth = 0f - depth;
                    }
                }
                DrawCuboidFaces(context, area, point, corners, height);
            }
        }

        /// <summary>
        /// Runs only when FeatureFlags.atbg(8904) is true. Traces the bottom and top ellipses of a
        /// round bar as angle-keyed points and passes both tables to DrawRadarArea. Each ellipse is
        /// centred at position + width / 2, with horizontal radius width / 2 and depth radius
        /// barDepth. The top scales both radii by topRatio and is raised by height.
        /// </summary>
        private static void DrawRoundBar(RenderContext context, DataPoint point, ChartArea area, float baseY, float height, float position, float width, float barDepth, int seriesNumber, int seriesCount, float topRatio)
        {
            if (FeatureFlags.atbg(8904))
            {
                float center = area.GetPlotLayout().GetRight();
                Hashtable bottomOutline = new Hashtable();
                Hashtable topOutline = new Hashtable();
                float middle = position + width / 2f;
                float gap = barDepth * (float)area.GapDepth / 100f;
                Axis seriesAxis = area.GetSeriesAxis();
                float spacing = area.GetPlotLayout().GetDepth() / (float)seriesCount;
                float half = (float)seriesCount / 2f;
                if (seriesAxis.IsPlotOrderReversed)
                {
                    seriesNumber = seriesCount + 1 - seriesNumber;
                }
                bool front = false;
                if ((float)seriesNumber <= half && !seriesAxis.IsPlotOrderReversed)
                {
                    front = true;
                }
                // Only half of barDepth is subtracted here, so this depth lies midway between the
                // two depths DrawBoxBar uses for the same series. The front-half rule and the
                // corner choice are the same as in DrawBoxBar.
                float depth = ((float)seriesNumber - half) * spacing - gap / 2f - barDepth / 2f;
                depth *= 2f;
                int nearCorner;
                int farCorner;
                if (front)
                {
                    depth = 0f - depth;
                    nearCorner = 0;
                    farCorner = 1;
                }
                else
                {
                    nearCorner = 3;
                    farCorner = 2;
                }
                // Each angle from 0 to 180 gives one x and is stored under both angle and 360 −
                // angle. The two keys share the x and the radius and differ only in the angle
                // passed to ApplyAngleOffset. Keys 0 through 360 all end up present, 361 in all.
                for (int angle = 0; angle <= 180; angle++)
                {
                    double radians = angle * Math.PI / 180.0;
                    float radiusDepth = (float)(barDepth * Math.Sin(radians));
                    // Example: position 100 and width 40 give middle 120. At 60° the x is 120 +
                    // 20·0.5 = 130 and the depth radius is barDepth·0.866.
                    float edge = (float)(middle + width / 2f * Math.Cos(radians));
                    float span;
                    if (edge <= center)
                    {
                        span = 2f * (center - edge);
                        // Hashtable.Add throws on a duplicate key. The check matters at angle 180,
                        // where angle and 360 − angle are both 180.
                        if (!bottomOutline.ContainsKey(360 - angle))
                        {
                            bottomOutline.Add(360 - angle, GetBarCorner(area, baseY, span, ApplyAngleOffset(360 - angle, front, depth, radiusDepth), nearCorner));
                        }
                        if (!bottomOutline.ContainsKey(angle))
                        {
                            bottomOutline.Add(angle, GetBarCorner(area, baseY, span, ApplyAngleOffset(angle, front, depth, radiusDepth), nearCorner));
                        }
                    }
                    else
                    {
                        span = 2f * (edge - center);
                        if (!bottomOutline.ContainsKey(360 - angle))
                        {
                            bottomOutline.Add(360 - angle, GetBarCorner(area, baseY, span, ApplyAngleOffset(360 - angle, front, depth, radiusDepth), farCorner));
                        }
                        if (!bottomOutline.ContainsKey(angle))
                        {
                            bottomOutline.Add(angle, GetBarCorner(area, baseY, span, ApplyAngleOffset(angle, front, depth, radiusDepth), farCorner));
                        }
                    }
                    // The top repeats the trace with both radii scaled by topRatio. At 0
                    // (ConeToPoint), every top point comes from x = middle and a depth radius of
                    // 0.
                    edge = (float)(middle + width / 2f * topRatio * Math.Cos(radians));
                    radiusDepth = (float)(barDepth * topRatio * Math.Sin(radians));
                    if (edge <= center)
                    {
                        span = 2f * (center - edge);
                        if (!topOutline.ContainsKey(360 - angle))
                        {
                            PointF backPoint = GetBarCorner(area, baseY, span, ApplyAngleOffset(360 - angle, front, depth, radiusDepth), nearCorner);
                            // GetBarCorner is called at baseY and height is added afterwards, as
                            // in DrawBoxBar, so the top outline is the bottom projection shifted
                            // vertically.
                            backPoint.Y += height;
                            topOutline.Add(360 - angle, backPoint);
                        }
                        if (!topOutline.ContainsKey(angle))
                        {
                            PointF frontPoint = GetBarCorner(area, baseY, span, ApplyAngleOffset(angle, front, depth, radiusDepth), nearCorner);
                            frontPoint.Y += height;
                            topOutline.Add(angle, frontPoint);
                        }
                    }
                    else
                    {
                        span = 2f * (edge - center);
                        if (!topOutline.ContainsKey(360 - angle))
                        {
                            PointF backPoint = GetBarCorner(area, baseY, span, ApplyAngleOffset(360 - angle, front, depth, radiusDepth), farCorner);
                            backPoint.Y += height;
                            topOutline.Add(360 - angle, backPoint);
                        }
                        if (!topOutline.ContainsKey(angle))
                        {
                            PointF frontPoint = GetBarCorner(area, baseY, span, ApplyAngleOffset(angle, front, depth, radiusDepth), farCorner);
                            frontPoint.Y += height;
                            topOutline.Add(angle, frontPoint);
                        }
                    }
                }
                DrawRadarArea(context, point, bottomOutline, topOutline, height);
            }
        }
    }
}
