/*
 * Lays out and paints horizontal bar charts, where categories run up the plot and values run
 * across it. The 2D routines cover clustered, stacked and 100% stacked bars. Each hands off to a
 * date-axis twin when the category axis is a time scale, and each works out one rectangle per
 * point, paints it through DrawBar and registers error bar segments. They return object[] entries
 * {series index, point index, rectangle, outward flag} in the layout DrawLabels reads back, and
 * the stacked forms also join consecutive bars of a series through DrawSeriesLine. The 3D routines
 * use the primary axes, build box, pyramid, cylinder or cone shapes through DrawShape, and queue
 * label anchors that DrawPointLabels draws after every shape; the stacked 3D forms order each
 * category's segments with InsertByEnd before drawing. Pixel lengths everywhere come from value /
 * (axis max - axis min) * plot width.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

namespace Charting17
{
    /// <summary>
    /// Holds no fields and every member is static; each call builds its own ArrayLists, so nothing
    /// is carried between calls except what the methods write into the chart objects, such as point
    /// bounds, label layout and error bar segments.
    /// </summary>
    internal struct BarLayout
    {
        /// <summary>
        /// Paints one series of a 2D clustered bar chart and returns its label entries. baseline is
        /// the pixel x the bars grow from and origin the value found at that x; both are used as
        /// given. categoryCount sets the slot height, while the loop walks the series' own points.
        /// An empty list comes back when the series is not among the Bar series of its axis group.
        /// </summary>
        internal static ArrayList LayoutClusteredBars(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            SeriesModel.Series2 series, Rectangle bounds, float baseline, double origin, int categoryCount)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.Bar;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            // The axis group picks both the axis pair and the set of series counted. clusterCount
            // is the number of Bar series in that group, i.e. how many bars share one category
            // slot; three primary Bar series give 3, and the bar height below divides each slot
            // among them.
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, Stacking.ChartType.Bar);
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, Stacking.ChartType.Bar);
            }

            // A time-scale category axis places bars by date rather than by index, so the whole
            // layout goes to LayoutClusteredBarsOnDateAxis, with origin still in raw value units
            // because the log transform below has not run yet.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                return LayoutClusteredBarsOnDateAxis(context, area, series, bounds, baseline, origin);

            // These scaled bounds feed the bar and error bar lengths below.
            double scaledMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue,
                scaledMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;

            // origin is moved into the same log space as scaledMax and scaledMin, so the
            // subtraction in the length formula compares values on one scale; on a linear axis it
            // is unchanged.
            origin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(origin) : origin;

            // Overlap and GapWidth are divided by 100 to become fractions of one bar height, the
            // form the barHeight formula expects; Overlap 0 and GapWidth 150 give 0 and 1.5.
            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();

            // When AxisBetweenCategories is false and no data table is shown, categories sit on
            // slot edges, so n categories span n - 1 slots; 5 categories give 4. A single category
            // would give 0 and is raised to 1 to keep the division below finite. Otherwise each
            // category owns a full slot.
            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = categoryCount - 1;
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = categoryCount;

            // slotHeight is the vertical room for one category: bounds.Height 400 over 4 slots
            // gives 100 px.
            double slotHeight = bounds.Height / (double) slotCount;

            float offset = 0;
            // seriesPosition is this series' rank among the Bar series of its group and fixes its
            // place inside each cluster; -1 means it is not one of them, and the method returns
            // before drawing anything.
            int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});
            if (seriesPosition == -1) return new ArrayList();

            int seriesIndex = series.GetIndexInCollection();
            PointStore.DataPointCollection points = series.GetPoints();

            for (int i = 0; i < points.Count; i++)
            {
                var point = points.GetAt(i);

                // The divisor is the slot measured in bar heights: half a gap, clusterCount bars
                // less (clusterCount - 1) overlaps, half a gap. Example: slotHeight 100,
                // clusterCount 3, overlap 0 and gapWidth 1.5 give barHeight 100 / 4.5 ≈ 22.2 and
                // gapHeight ≈ 33.3, so 16.7 + 3 × 22.2 + 16.7 = 100.
                float barHeight = (float) slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth),
                    overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;
                // Each earlier series in the cluster pushes this bar along by one bar height less
                // the overlap; barHeight 20 with overlap 0.5 puts series 2 at 2 × (20 - 10) = 20
                // px from the first bar.
                offset = seriesPosition * (barHeight - overlapHeight);
                // top is first a distance along the category range: i whole slots, then half the
                // gap, then the cluster offset.
                float top = (float) slotHeight * i + gapHeight / 2 + offset;
                // In the on-tick case the distance is pulled back half a slot, so the cluster of
                // slot i is centred on the category's tick at slotHeight × i instead of starting
                // there.
                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) top -= (float) (slotHeight / 2);
                // Unreversed, the distance is flipped so category 0 sits at the bottom: top
                // becomes the upper edge of a bar whose lower edge lies that distance above
                // bounds.Bottom. Reversed, the distance is laid down from bounds.Y.
                if (!categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + bounds.Height - top - barHeight;
                else
                    top = bounds.Y + top;

                // Null points and points for which imethod_0 returns true get no bar, no error bar
                // segment and no entry; their place in the cluster stays empty.
                if (point != null && !point.imethod_0())
                {
                    double value = point.YValue;
                    // length is signed: origin minus the value, times width over the axis span, so
                    // a value above origin comes out negative. Example: origin 0, value 25, axis 0
                    // to 100 and width 400 give -100 px. The sign is turned into a direction
                    // further down.
                    float length = (float) (origin - (valueAxis.IsLogarithmic ? valueAxis.ToLogScale(value) : value)) / (float) (scaledMax - scaledMin) *
                                   bounds.Width;
                    bool empty = false;
                    // A value equal to origin gives length 0; such a bar is still clipped, tested
                    // and listed for its label, but DrawBar is skipped for it.
                    if (length == 0) empty = true;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    // The error bar anchor starts at baseline, level with the middle of the bar,
                    // and is moved to the bar's far end below.
                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        // Custom takes the i-th entries of MinusValue and PlusValue, using 0 when
                        // a list is shorter than i + 1; FixedValue uses Amount both ways;
                        // Percentage takes Amount per cent of |value|, so Amount 10 on value -40
                        // gives 4 each way. Any other type leaves both at 0.
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        // The error amounts use the same pixels-per-unit factor as the bar length,
                        // so they line up with the bar's scale.
                        minusLength = (float) minus / (float) (scaledMax - scaledMin) * bounds.Width;
                        plusLength = (float) plus / (float) (scaledMax - scaledMin) * bounds.Width;

                        // The anchor moves from baseline to the bar's far end by subtracting the
                        // signed length (adding it on a reversed axis); length -100 on an
                        // unreversed axis puts it 100 px right of baseline. It is only moved when
                        // an error bar exists, since only AddSegment reads it.
                        if (!valueAxis.IsPlotOrderReversed)
                            anchor.X -= length;
                        else
                            anchor.X += length;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    // The signed length becomes a positive width and a left edge. Unreversed, a
                    // negative length (value above origin) keeps left at baseline and the bar
                    // grows right, while a positive one puts left a full length before baseline. A
                    // reversed value axis mirrors this. Example: length -100 unreversed gives left
                    // = baseline and width 100.
                    float left = baseline;
                    if (valueAxis.IsPlotOrderReversed)
                    {
                        if (length < 0)
                        {
                            length = -length;
                            left -= length;
                        }
                    }
                    else if (length < 0)
                        length = -length;
                    else
                        left -= length;

                    // One extra pixel of width is added, so a length of 0 still yields a 1 px
                    // rectangle for clipping and for the label entry.
                    var rect = new RectangleF(left, top,
                        length + 1, barHeight);

                    // Horizontal clipping: the left edge is pulled in to bounds.X, and the right
                    // edge is trimmed to bounds.Right only once it passes bounds.Right + 1, which
                    // leaves room for the extra pixel added above.
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }

                    if (rect.Right > bounds.Right + 1) rect.Width -= rect.Right - bounds.Right;

                    // Bars lying wholly above or below bounds are dropped; a bar crossing the top
                    // edge is cut there, otherwise one crossing the bottom edge is cut there, only
                    // one edge being trimmed per bar.
                    if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                    {
                        if (rect.Y < bounds.Y)
                        {
                            rect.Height -= bounds.Y - rect.Y;
                            rect.Y = bounds.Y;
                        }
                        else if (rect.Bottom > bounds.Bottom)
                            rect.Height -= rect.Bottom - bounds.Bottom;

                        // A bar is kept only when its clipped height plus 1 reaches a third of
                        // (barHeight - 1). Example: barHeight 22 needs at least 6 px after
                        // clipping, since 6 + 1 ≥ 7; a bar cut to 5 px is neither drawn nor
                        // listed.
                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            // Entry read back by DrawLabels: collection index of the series, point
                            // index, clipped rectangle and the outward flag. outward holds when
                            // the bar starts at or right of baseline, except that a zero value on
                            // a reversed value axis is not outward.
                            object[] entry =
                            {
                                seriesIndex, i, rect,
                                rect.X >= baseline && (value != 0 || !valueAxis.IsPlotOrderReversed)
                            };

                            bars.Add(entry);
                        }
                    }
                }
            }

            return bars;
        }

        /// <summary>
        /// Paints one 2D bar from its data point's own fill and border. The point's state is
        /// checked twice: the SetBounds test sees it before ApplyBackgroundDefaults runs and the
        /// fill test after, so the two checks can differ for the same point.
        /// </summary>
        private static void DrawBar(Graphics2.RenderContext context, DataPoints2.DataPoint point, RectangleF rect,
            float baseline, Charting18.Axis axis)
        {
            // The point records its bounds only when it has non-default fill formatting or IsVisible
            // returns true.
            if (point.GetFill().Formatting != 0 || point.GetBorder().IsVisible())
                point.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));

            Charting16.SeriesLayout.ApplyBackgroundDefaults(point);

            if (point.GetFill().Formatting != 0) point.GetFill().FillRectangle(rect);

            // Only the outline rectangle is narrowed by half of GetWidthF. The fill above used the
            // unreduced rectangle.
            rect.Width -= point.GetBorder().GetWidthF() / 2f;
            rect.Height -= point.GetBorder().GetWidthF() / 2f;

            // DrawRectangle is called for every bar whatever the border's visibility, over the
            // fill and with the narrowed rectangle.
            point.GetBorder().DrawRectangle(rect);
        }

        /// <summary>
        /// Draws labels for entries produced by the 2D layout methods, in list order. Each entry's
        /// series is looked up again by collection index to choose the primary or secondary
        /// category axis for measuring, and bounds.Width caps the label width.
        /// </summary>
        internal static void DrawLabels(Graphics2.RenderContext context, ChartModel2.ChartArea area, Rectangle bounds,
            ArrayList bars)
        {
            // No labels at all are drawn when IsEmpty rejects the plot bounds.
            if (cok.MathHelper.IsEmpty(bounds)) return;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            for (int i = 0; i < bars.Count; i++)
            {
                var entry = (object[]) bars[i];
                int seriesIndex = (int) entry[0];
                int pointIndex = (int) entry[1];
                var rect = (RectangleF) entry[2];

                bool outward = (bool) entry[3];

                SeriesModel.Series2 current = allSeries.GetSeriesAt(seriesIndex);

                var group = current.GetAxisGroup();
                Charting18.Axis axis;
                if (group == AxisRoles.AxisGroup.Primary)
                    axis = area.GetCategoryAxis();
                else
                    axis = area.GetSecondaryCategoryAxis();

                // The rectangle passed on is the clipped one stored by the layout method, so
                // labels follow what was actually drawn.
                DrawBarLabel(context, axis, allSeries, seriesIndex, pointIndex, rect, outward, bounds.Width);
            }
        }

        /// <summary>
        /// Places one 2D bar label beside or inside its bar and draws it. The label is centred
        /// vertically on the bar; its x depends on the label position and on outward, which tells
        /// on which side of the bar the baseline lies.
        /// </summary>
        private static void DrawBarLabel(Graphics2.RenderContext context, Charting18.Axis axis,
            SeriesList.SeriesCollection allSeries, int seriesIndex, int pointIndex, RectangleF rect,
            bool outward, int maxWidth)
        {
            allSeries.GetSeriesAt(seriesIndex);

            Charting.DataLabels.DataLabel label =
                allSeries.GetSeriesAt(seriesIndex).GetPoints().GetAt(pointIndex).GetDataLabel();

            var size = Charting.Labels3.DataLabelRenderer.MeasureLabelSize(context, axis, allSeries, seriesIndex,
                pointIndex, maxWidth);

            // y centres the label on the bar: a bar at y 100 with height 20 and a label 12 high
            // give y 104.
            float x = 0,
                y = rect.Y + (rect.Height - size.Height) / 2;

            cie.LabelPosition position = label.GetPosition();

            // BestFit is replaced by whatever GetFunctionCategory returns for the series type and
            // then handled like an explicit position in the switch below.
            if (position == cie.LabelPosition.BestFit)
                position = Charting.Labels3.DataLabelRenderer.GetFunctionCategory(allSeries.GetSeriesAt(seriesIndex).Type);

            // For an outward bar (baseline at its left): Center centres on the bar, InsideBase
            // starts 5 px inside the left end, InsideEnd ends 1 px inside the right end, and any
            // other position starts 5 px past the right end. For other bars the sides swap:
            // InsideBase ends at the right end, InsideEnd starts 6 px inside the left end, and the
            // default ends at the left end.
            switch (position)
            {
                case cie.LabelPosition.Center:
                    x = rect.X + rect.Width / 2 - size.Width / 2;
                    break;
                case cie.LabelPosition.InsideBase:
                    if (outward)
                    {
                        x = rect.X;
                        x += 5;
                    }
                    else
                    {
                        x = rect.X + rect.Width - size.Width;
                    }

                    break;
                case cie.LabelPosition.InsideEnd:
                    if (outward)
                    {
                        x = rect.X + rect.Width - size.Width;
                        x += -1;
                    }
                    else
                    {
                        x = rect.X;
                        x += 6;
                    }

                    break;
                default:
                    if (outward)
                    {
                        x = rect.X + rect.Width;
                        x += 5;
                    }
                    else
                        x = rect.X - size.Width;

                    break;
            }

            // Final nudge by LabelPadding: an outward label is kept at least LabelPadding right of
            // the bar's left edge, any other label at least LabelPadding plus its width left of
            // the bar's right edge. Example: outward InsideBase on rect.X 100 gives x 105, which
            // becomes 100 + LabelPadding whenever LabelPadding exceeds 5.
            if (outward)
            {
                if (x - Charting.Labels3.DataLabelRenderer.LabelPadding < rect.X)
                    x += rect.X - (x - Charting.Labels3.DataLabelRenderer.LabelPadding);
            }
            else if (x + Charting.Labels3.DataLabelRenderer.LabelPadding + size.Width > rect.Right)
                x -= x + Charting.Labels3.DataLabelRenderer.LabelPadding + size.Width - rect.Right;

            // The label bounds are stored in whole pixels. They and the outward flag are set on
            // the point before ApplyLayoutBounds and the draw call run.
            label.GetPoint().layoutBounds =
                new Rectangle(cok.MathHelper.Round(x), cok.MathHelper.Round(y), cok.MathHelper.Ceiling(size.Width),
                    cok.MathHelper.Ceiling(size.Height));

            label.GetPoint().SetOutward(outward);

            label.GetPoint().ApplyLayoutBounds();

            Charting.Labels3.DataLabelRenderer.DrawLabel(context, axis, allSeries, seriesIndex, pointIndex,
                label.GetPoint().drawBounds);
        }

        /// <summary>
        /// Date-axis form of LayoutClusteredBars with the same bar height, length, error bar and
        /// height-test rules, but each point's slot comes from the date of its category, so gaps
        /// between dates leave empty slots. The loop runs over the category list rather than the
        /// series' points, and origin arrives untransformed and is log-scaled here.
        /// </summary>
        private static ArrayList LayoutClusteredBarsOnDateAxis(Graphics2.RenderContext context,
            ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle bounds, float baseline, double origin)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.Bar;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            ArrayList categories;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, Stacking.ChartType.Bar);
                // categories holds one entry per category from MeasureLabelWidths; each entry's
                // text is parsed below with int.Parse, which throws a FormatException for text
                // that is not a whole number.
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, Stacking.ChartType.Bar);
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem());
            }

            double scaledMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue,
                scaledMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;

            origin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(origin) : origin;

            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();
            // The number of categories comes from this list; there is no categoryCount parameter
            // in the date forms.
            int categoryCount = categories.Count;

            // The axis bounds are truncated to int because CountUnitsBetween and UnitStartNumber
            // take whole numbers.
            Units.DateUnit unit = categoryAxis.BaseUnitScale;
            int min = (int) categoryAxis.MinValue;
            int max = (int) categoryAxis.MaxValue;

            // Slots are counted in BaseUnitScale units between the axis minimum and maximum. If
            // CountUnitsBetween returns 4, slotCount is 4 in the on-tick case (raised to 1 from 0)
            // and 5 otherwise, mirroring the n - 1 and n rule of the category form.
            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem());
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            double slotHeight = bounds.Height / (double) slotCount;

            // Index i pairs the i-th category date with the i-th point of the series.
            for (int i = 0; i < categoryCount; i++)
            {
                var point = series.GetPoints().GetAt(i);

                float barHeight = (float) (slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));

                float overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;

                // Each category date is snapped to the start of its base unit and counted in units
                // from the axis minimum; that count is the slot. A count of 3 with slotHeight 50
                // starts the slot 150 px along the axis, or 125 px in the on-tick case.
                int date = int.Parse(categories[i].ToString());
                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());
                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, min, area.Uses1900DateSystem());

                float slotStart = (float) (slotHeight * slot);

                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
                    slotStart -= (float) (slotHeight / 2);

                float top = 0;

                // top is placed directly instead of flipped afterwards: reversed, the bar grows
                // down from bounds.Y; unreversed, its lower edge sits slotStart + gapHeight / 2
                // above bounds.Bottom.
                if (categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + slotStart + gapHeight / 2;
                else
                    top = bounds.Y + bounds.Height - barHeight - slotStart - gapHeight / 2;

                // The series rank is looked up inside the loop; -1 makes the method return an
                // empty list during the first category, before anything is drawn or any error bar
                // segment is added.
                int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});

                if (seriesPosition == -1) return new ArrayList();

                int seriesIndex = series.GetIndexInCollection();

                // Later series in the cluster move down on a reversed category axis and up
                // otherwise, the same direction the category form gets from its flip.
                if (categoryAxis.IsPlotOrderReversed)
                    top += seriesPosition * (barHeight - overlapHeight);
                else
                    top -= seriesPosition * (barHeight - overlapHeight);

                if (point != null && !point.imethod_0())
                {
                    double value = point.YValue;

                    // Same signed length as LayoutClusteredBars: negative when the value lies
                    // above origin in the axis' scale.
                    float length = (float) (origin - (valueAxis.IsLogarithmic ? valueAxis.ToLogScale(value) : value)) / (float) (scaledMax - scaledMin) * bounds.Width;
                    bool empty = false;
                    if (length == 0) empty = true;
                    float left = baseline;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        minusLength = (float) minus / (float) (scaledMax - scaledMin) * bounds.Width;
                        plusLength = (float) plus / (float) (scaledMax - scaledMin) * bounds.Width;

                        if (!valueAxis.IsPlotOrderReversed)
                            anchor.X -= length;
                        else
                            anchor.X += length;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    // The same sign handling as LayoutClusteredBars with the branches written in
                    // the other order: unreversed, a negative length keeps left at baseline;
                    // reversed, a negative length moves left back by the length.
                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        if (length < 0)
                        {
                            length = -length;
                        }
                        else
                            left -= length;
                    }
                    else if (length < 0)
                    {
                        length = -length;
                        left -= length;
                    }

                    // The extra pixel of width is added here too, as in the category form.
                    var rect = new RectangleF(left, top, length + 1,
                        barHeight);

                    // Clipping order differs from the category form: top and bottom are trimmed
                    // for every bar first, the bottom allowed to overhang by 1 px, and the bar is
                    // dropped only when it lies wholly left or right of bounds.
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
                        else if (rect.Right > bounds.Right)
                            rect.Width -= rect.Right - bounds.Right;

                        // Same one-third test as LayoutClusteredBars, comparing the trimmed height
                        // with the unclipped barHeight.
                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            object[] entry =
                            {
                                seriesIndex, i, rect,
                                rect.X >= baseline && (value != 0 || !valueAxis.IsPlotOrderReversed)
                            };
                            bars.Add(entry);
                        }
                    }
                }
            }

            return bars;
        }

        /// <summary>
        /// Paints one series of a 2D stacked bar chart (type BarStacked) and returns its label
        /// entries. Each segment starts where the same-signed values of the earlier series in the
        /// stack end. It takes no baseline or origin: the baseline is where value 0 falls on the
        /// value axis, worked out here, and no log transform is applied.
        /// </summary>
        internal static ArrayList LayoutStackedColumns(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            SeriesModel.Series2 series, Rectangle bounds, int categoryCount)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.BarStacked;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, chartType);
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, chartType);
            }

            // baseline is the pixel x of value 0. Unreversed it is bounds.Right less the max's
            // share of the width: min -20, max 80, bounds.X 0 and width 500 give 500 - 0.8 × 500 =
            // 100. Reversed it is bounds.X plus that share, 400 in the same example.
            float baseline = 0;
            if (valueAxis.IsPlotOrderReversed)
                baseline = bounds.X + (float) valueAxis.MaxValue / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                    bounds.Width;
            else
                baseline = bounds.Right - (float) valueAxis.MaxValue /
                    (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

            // The date form receives the baseline computed above instead of working it out again.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                return LayoutStackedColumnsOnDateAxis(context, area, series, bounds, baseline);

            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();

            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = categoryCount - 1;
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = categoryCount;

            double slotHeight = bounds.Height / (double) slotCount;
            float offset = 0;

            // stackedSeries lists the BarStacked series of this group; the loops below treat the
            // entries before seriesPosition as the layers under this series.
            var stackedSeries = allSeries.GetSeriesOfTypes(group, new[] {chartType});

            int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});
            if (seriesPosition == -1) return new ArrayList();

            int seriesIndex = series.GetIndexInCollection();
            PointStore.DataPointCollection points = series.GetPoints();

            // previousBar holds the last drawn bar of this series across categories for the series
            // line; DrawSeriesLine replaces it through its ref parameter.
            var previousBar = new ArrayList();

            for (int i = 0; i < points.Count; i++)
            {
                var point = points.GetAt(i);

                // Bar height and position in the slot follow LayoutClusteredBars exactly, with
                // clusterCount counting BarStacked series.
                float barHeight = (float) slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth),
                    overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;
                offset = seriesPosition * (barHeight - overlapHeight);
                float top = (float) slotHeight * i + gapHeight / 2 + offset;
                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) top -= (float) (slotHeight / 2);
                if (!categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + bounds.Height - top - barHeight;
                else
                    top = bounds.Y + top;

                // currentBar receives the rectangle and outward flag only when this category's bar
                // passes the height test and the series has series lines; when it stays empty
                // DrawSeriesLine draws nothing and keeps the previous bar.
                var currentBar = new ArrayList();

                // Only null points are skipped here; imethod_0 is not consulted in the stacked
                // forms.
                if (point != null)
                {
                    double value = point.YValue;
                    double stacked = value;

                    // stacked is the far end of this segment in value units: this value plus each
                    // earlier layer's value of the same sign at the same index. Positive stacks
                    // add only values above 0, negative stacks only values at or below 0. Example:
                    // earlier values 30, -5 and 10 under value 20 give stacked 60.
                    if (value >= 0)
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0) stacked += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0) stacked += belowValue;
                            }
                        }
                    }

                    // length is the segment's own width and extent the distance from baseline to
                    // the stack's far end, both unsigned. With axis 0 to 100, width 400, value 20
                    // and stacked 60 they are 80 and 240 px.
                    float length = (float) Math.Abs(value) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                   bounds.Width;
                    float extent = (float) Math.Abs(stacked) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                   bounds.Width;

                    bool empty = false;
                    // A zero value gives length 0: the segment is still laid out and can feed the
                    // series line, but it is neither drawn nor listed for labels.
                    if (length == 0) empty = true;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        minusLength = (float) minus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                        plusLength = (float) plus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                        // The error bar anchor goes to the far end of the whole stack: extent
                        // right of baseline for a positive value on an unreversed axis, extent
                        // left for zero or negative values, mirrored on a reversed axis.
                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            if (value <= 0)
                                anchor.X -= extent;
                            else
                                anchor.X += extent;
                        }
                        else if (value <= 0)
                            anchor.X += extent;
                        else
                            anchor.X -= extent;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    // extent is reused as the segment's left edge. Unreversed positive: baseline +
                    // extent - length, so baseline 0, extent 240 and length 80 span 160 to 240,
                    // just past the layers below. Unreversed negative: baseline - extent, e.g. a
                    // layer of -10 under value -20 gives 120 and 80, spanning baseline - 120 to
                    // baseline - 40. Reversed mirrors both.
                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        if (value >= 0)
                            extent = baseline + extent - length;
                        else
                            extent = baseline - extent;
                    }
                    else if (value >= 0)
                        extent = baseline - extent;
                    else
                        extent = baseline + extent - length;

                    // The width is the bare length, without the extra pixel the clustered forms
                    // add.
                    var rect = new RectangleF(extent, top, length, barHeight);

                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }

                    if (rect.Right > bounds.Right + 1) rect.Width -= rect.Right - bounds.Right;

                    if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                    {
                        if (rect.Y < bounds.Y)
                        {
                            rect.Height -= bounds.Y - rect.Y;
                            rect.Y = bounds.Y;
                        }
                        else if (rect.Bottom > bounds.Bottom)
                            rect.Height -= rect.Bottom - bounds.Bottom;

                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            // outward is judged from the rectangle's centre rather than its left
                            // edge, so a segment crossing baseline counts by where its middle
                            // lies; a zero value on a reversed axis is not outward.
                            bool outward = rect.X + rect.Width / 2 >= baseline &&
                                           (value != 0 || !valueAxis.IsPlotOrderReversed);
                            object[] entry =
                            {
                                seriesIndex, i, rect, outward
                            };
                            // Zero-length segments are kept out of the label list, unlike in the
                            // clustered forms.
                            if (!empty)
                                bars.Add(entry);
                            if (series.HasSeriesLines)
                            {
                                currentBar.Add(rect);
                                currentBar.Add(outward);
                            }
                        }
                    }
                }

                // Runs for every category, also when the point is null or the bar was dropped;
                // then currentBar is empty and the previous bar carries over, so the series line
                // joins the last two drawn bars across the gap.
                DrawSeriesLine(context, series, ref previousBar, currentBar);
            }

            return bars;
        }

        /// <summary>
        /// Joins the previous and current bar of one stacked series with a line handed to aasv on
        /// the series line format. Both lists hold [rectangle, outward] as filled by the stacked
        /// layout methods, and previous is replaced only when current holds a bar.
        /// </summary>
        private static void DrawSeriesLine(Graphics2.RenderContext context, SeriesModel.Series2 series,
            ref ArrayList previous, ArrayList current)
        {
            if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines)
            {
                var previousRect = (RectangleF) previous[0];
                bool previousOutward = (bool) previous[1];
                var currentRect = (RectangleF) current[0];
                bool currentOutward = (bool) current[1];
                PointF start, end;
                // previousRect.Y below currentRect.Y means the previous bar is higher on screen,
                // so the line runs from its bottom edge to the current bar's top edge; otherwise
                // from its top edge to the current bar's bottom. Each end's x is Right for an
                // outward bar and Left for others, the end away from baseline.
                if (previousRect.Y < currentRect.Y)
                {
                    if (previousOutward)
                        start = new PointF(previousRect.Right, previousRect.Bottom);
                    else
                        start = new PointF(previousRect.Left, previousRect.Bottom);

                    if (currentOutward)
                        end = new PointF(currentRect.Right, currentRect.Top);
                    else
                        end = new PointF(currentRect.Left, currentRect.Top);
                }
                else
                {
                    if (previousOutward)
                        start = new PointF(previousRect.Right, previousRect.Top);
                    else
                        start = new PointF(previousRect.Left, previousRect.Top);

                    if (currentOutward)
                        end = new PointF(currentRect.Right, currentRect.Bottom);
                    else
                        end = new PointF(currentRect.Left, currentRect.Bottom);
                }

                series.GetSeriesLineFormat().aasv(start, end);
            }

            if (current.Count > 0)
                previous = current;
        }

        /// <summary>
        /// Date-axis form of LayoutStackedColumns: slots come from category dates as in
        /// LayoutClusteredBarsOnDateAxis, while stacking, segment placement, clipping and series
        /// lines follow LayoutStackedColumns. The baseline arrives from the caller.
        /// </summary>
        private static ArrayList LayoutStackedColumnsOnDateAxis(Graphics2.RenderContext context,
            ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle bounds, float baseline)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.BarStacked;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            ArrayList categories;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, chartType);
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, chartType);
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem());
            }

            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();
            int categoryCount = categories.Count;

            Units.DateUnit unit = categoryAxis.BaseUnitScale;

            int min = (int) categoryAxis.MinValue;
            int max = (int) categoryAxis.MaxValue;

            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem());
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            double slotHeight = bounds.Height / (double) slotCount;

            // One previousBar serves the whole category loop so series lines run across date gaps
            // too.
            var previousBar = new ArrayList();
            for (int i = 0; i < categoryCount; i++)
            {
                var point = series.GetPoints().GetAt(i);

                float barHeight = (float) (slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth)),
                    overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;

                int date = int.Parse(categories[i].ToString());
                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());
                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, min, area.Uses1900DateSystem());

                float slotStart = (float) (slotHeight * slot);

                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
                    slotStart -= (float) (slotHeight / 2);

                float top = 0;
                if (categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + slotStart + gapHeight / 2;
                else
                    top = bounds.Y + bounds.Height - barHeight - slotStart - gapHeight / 2;

                // stackedSeries and seriesPosition do not depend on i but are recomputed for every
                // category; a -1 rank returns during the first category.
                var stackedSeries = allSeries.GetSeriesOfTypes(group, new[] {chartType});

                int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});
                if (seriesPosition == -1) return new ArrayList();

                int seriesIndex = series.GetIndexInCollection();

                if (categoryAxis.IsPlotOrderReversed)
                    top += seriesPosition * (barHeight - overlapHeight);
                else
                    top -= seriesPosition * (barHeight - overlapHeight);

                var currentBar = new ArrayList();

                if (point != null)
                {
                    double value = point.YValue;
                    double stacked = value;

                    if (value >= 0)
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0) stacked += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0) stacked += belowValue;
                            }
                        }
                    }

                    float length = (float) Math.Abs(value) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                   bounds.Width;
                    float extent = (float) Math.Abs(stacked) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                   bounds.Width;

                    bool empty = false;
                    if (length == 0) empty = true;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        minusLength = (float) minus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                        plusLength = (float) plus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            if (value <= 0)
                                anchor.X -= extent;
                            else
                                anchor.X += extent;
                        }
                        else if (value <= 0)
                            anchor.X += extent;
                        else
                            anchor.X -= extent;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        if (value >= 0)
                            extent = baseline + extent - length;
                        else
                            extent = baseline - extent;
                    }
                    else if (value >= 0)
                        extent = baseline - extent;
                    else
                        extent = baseline + extent - length;

                    var rect = new RectangleF(extent, top, length,
                        barHeight);

                    // Clipping follows the date clustered form: top and bottom trimmed first, then
                    // the bar dropped only if it lies wholly outside bounds horizontally.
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
                        else if (rect.Right > bounds.Right)
                            rect.Width -= rect.Right - bounds.Right;

                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            bool outward = rect.X + rect.Width / 2 >= baseline &&
                                           (value != 0 || !valueAxis.IsPlotOrderReversed);
                            object[] entry =
                            {
                                seriesIndex, i, rect, outward
                            };
                            if (!empty)
                                bars.Add(entry);
                            if (series.HasSeriesLines)
                            {
                                currentBar.Add(rect);
                                currentBar.Add(outward);
                            }
                        }
                    }
                }

                DrawSeriesLine(context, series, ref previousBar, currentBar);
            }

            return bars;
        }

        /// <summary>
        /// Paints one series of a 2D 100% stacked bar chart (BarStacked100) and returns its label
        /// entries. Layout, stacking and series lines follow LayoutStackedColumns; the difference
        /// is that the value, the stack end and the error amounts are first turned into per cent of
        /// the category's total absolute value, and those percentages are scaled by the value axis
        /// span.
        /// </summary>
        internal static ArrayList LayoutFullStackedBars(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            SeriesModel.Series2 series, Rectangle bounds, int categoryCount)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.BarStacked100;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, chartType);
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, chartType);
            }

            // Same baseline rule as LayoutStackedColumns; on an axis of 0 to 100 unreversed it
            // lands at bounds.X.
            float baseline = 0;
            if (valueAxis.IsPlotOrderReversed)
                baseline = bounds.X + (float) valueAxis.MaxValue / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                    bounds.Width;
            else
                baseline = bounds.Right - (float) valueAxis.MaxValue /
                    (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                return LayoutFullStackedBarsOnDateAxis(context, area, series, bounds, baseline);

            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();

            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = categoryCount - 1;
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = categoryCount;

            double slotHeight = bounds.Height / (double) slotCount;
            float offset = 0;

            var stackedSeries = allSeries.GetSeriesOfTypes(group, new[] {chartType});

            int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});
            if (seriesPosition == -1) return new ArrayList();

            int seriesIndex = series.GetIndexInCollection();
            PointStore.DataPointCollection points = series.GetPoints();

            var previousBar = new ArrayList();

            for (int i = 0; i < points.Count; i++)
            {
                var point = points.GetAt(i);

                float barHeight = (float) slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth),
                    overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;
                offset = seriesPosition * (barHeight - overlapHeight);

                float top = (float) slotHeight * i + gapHeight / 2 + offset;
                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) top -= (float) (slotHeight / 2);
                if (!categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + bounds.Height - top - barHeight;
                else
                    top = bounds.Y + top;

                var currentBar = new ArrayList();

                if (point != null)
                {
                    double value = point.YValue;
                    double stacked = value, total = 0;

                    if (value >= 0)
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0) stacked += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0) stacked += belowValue;
                            }
                        }
                    }

                    // total sums |value| over every BarStacked100 series of the group at this
                    // index, this series included; values 30, -10 and 10 give 50.
                    for (int j = 0; j < stackedSeries.Count; j++)
                    {
                        var other = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                        if (other != null)
                        {
                            double otherValue = other.YValue;
                            total += Math.Abs(otherValue);
                        }
                    }

                    // With a zero total there is no share to draw; continue skips the rest of this
                    // iteration, DrawSeriesLine included, so previousBar keeps the last drawn bar.
                    if (total == 0) continue;

                    // Example: value 10 of total 50 is 20 per cent; on an axis of 0 to 100 with
                    // width 400 that is 20 / 100 × 400 = 80 px. extent is the stack end's share
                    // worked out the same way.
                    float length = (float) Math.Abs(value) * 100 / (float) total /
                                   (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                    float extent = (float) Math.Abs(stacked) * 100 / (float) total /
                                   (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                    bool empty = false;
                    if (length == 0) empty = true;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        // Error amounts become per cent of the same total before scaling;
                        // FixedValue 5 with total 50 becomes 10 axis units.
                        plus = plus * 100 / total;
                        minus = minus * 100 / total;

                        minusLength = (float) minus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                        plusLength = (float) plus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            if (value <= 0)
                                anchor.X -= extent;
                            else
                                anchor.X += extent;
                        }
                        else if (value <= 0)
                            anchor.X += extent;
                        else
                            anchor.X -= extent;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        if (value >= 0)
                            extent = baseline + extent - length;
                        else
                            extent = baseline - extent;
                    }
                    else if (value >= 0)
                        extent = baseline - extent;
                    else
                        extent = baseline + extent - length;

                    var rect = new RectangleF(extent, top, length,
                        barHeight);

                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }

                    if (rect.Right > bounds.Right + 1) rect.Width -= rect.Right - bounds.Right;

                    if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                    {
                        if (rect.Y < bounds.Y)
                        {
                            rect.Height -= bounds.Y - rect.Y;
                            rect.Y = bounds.Y;
                        }
                        else if (rect.Bottom > bounds.Bottom)
                            rect.Height -= rect.Bottom - bounds.Bottom;

                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            bool outward = rect.X + rect.Width / 2 >= baseline &&
                                           (value != 0 || !valueAxis.IsPlotOrderReversed);
                            object[] entry =
                            {
                                seriesIndex, i, rect, outward
                            };
                            if (!empty)
                                bars.Add(entry);
                            if (series.HasSeriesLines)
                            {
                                currentBar.Add(rect);
                                currentBar.Add(outward);
                            }
                        }
                    }
                }

                DrawSeriesLine(context, series, ref previousBar, currentBar);
            }

            return bars;
        }

        /// <summary>
        /// Date-axis form of LayoutFullStackedBars: dated slots as in the other date forms,
        /// per-cent lengths and the zero-total skip as in LayoutFullStackedBars, with the baseline
        /// supplied by the caller.
        /// </summary>
        private static ArrayList LayoutFullStackedBarsOnDateAxis(Graphics2.RenderContext context,
            ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle bounds, float baseline)
        {
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            var chartType = Stacking.ChartType.BarStacked100;

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis categoryAxis, valueAxis;
            int clusterCount;
            ArrayList categories;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetCategoryAxis();
                valueAxis = area.GetValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Primary, chartType);
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                clusterCount = allSeries.CountOfType(AxisRoles.AxisGroup.Secondary, chartType);
                categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem());
            }

            float overlap = series.Overlap / 100f, gapWidth = series.GapWidth / 100f;

            var bars = new ArrayList();
            int categoryCount = categories.Count;

            Units.DateUnit unit = categoryAxis.BaseUnitScale;

            int min = (int) categoryAxis.MinValue;
            int max = (int) categoryAxis.MaxValue;

            int slotCount = 0;
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
            {
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem());
                if (slotCount == 0) slotCount = 1;
            }
            else
                slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            double slotHeight = bounds.Height / (double) slotCount;

            var previousBar = new ArrayList();

            for (int i = 0; i < categoryCount; i++)
            {
                var point = series.GetPoints().GetAt(i);

                float barHeight = (float) (slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth)),
                    overlapHeight = barHeight * overlap,
                    gapHeight = barHeight * gapWidth;

                int date = int.Parse(categories[i].ToString());
                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());
                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, min, area.Uses1900DateSystem());

                float slotStart = (float) (slotHeight * slot);

                if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
                    slotStart -= (float) (slotHeight / 2);

                float top = 0;
                if (categoryAxis.IsPlotOrderReversed)
                    top = bounds.Y + slotStart + gapHeight / 2;
                else
                    top = bounds.Y + bounds.Height - barHeight - slotStart - gapHeight / 2;

                var stackedSeries = allSeries.GetSeriesOfTypes(group, new[] {chartType});

                int seriesPosition = allSeries.IndexOf(series, group, new[] {chartType});
                if (seriesPosition == -1) return new ArrayList();

                int seriesIndex = series.GetIndexInCollection();

                if (categoryAxis.IsPlotOrderReversed)
                    top += seriesPosition * (barHeight - overlapHeight);
                else
                    top -= seriesPosition * (barHeight - overlapHeight);

                var currentBar = new ArrayList();

                if (point != null)
                {
                    double value = point.YValue;
                    double stacked = value, total = 0;

                    if (value >= 0)
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue > 0) stacked += belowValue;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < seriesPosition; j++)
                        {
                            var below = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                            if (below != null)
                            {
                                double belowValue = below.YValue;
                                if (belowValue <= 0) stacked += belowValue;
                            }
                        }
                    }

                    for (int j = 0; j < stackedSeries.Count; j++)
                    {
                        var other = ((SeriesModel.Series2) stackedSeries[j]).GetPoints().GetAt(i);
                        if (other != null)
                        {
                            double otherValue = other.YValue;
                            total += Math.Abs(otherValue);
                        }
                    }

                    // A zero total skips the rest of this category, including the series line
                    // call, as in the category form.
                    if (total == 0) continue;

                    float length = (float) Math.Abs(value) * 100 / (float) total /
                                   (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                    float extent = (float) Math.Abs(stacked) * 100 / (float) total /
                                   (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                    bool empty = false;
                    if (length == 0) empty = true;

                    ErrorBars.ErrorBar errorBar = series.GetYErrorBars();

                    var anchor = new PointF(baseline, top + barHeight / 2);

                    double minus = 0,
                        plus = 0;
                    float minusLength = 0,
                        plusLength = 0;

                    if (errorBar != null)
                    {
                        switch (errorBar.Type)
                        {
                            case ErrorKinds.ErrorBarType.Custom:
                                minus = errorBar.MinusValue.Count > i ? errorBar.ToNumber(errorBar.MinusValue[i]) : 0;
                                plus = errorBar.PlusValue.Count > i ? errorBar.ToNumber(errorBar.PlusValue[i]) : 0;
                                break;
                            case ErrorKinds.ErrorBarType.FixedValue:
                                minus = plus = errorBar.Amount;
                                break;
                            case ErrorKinds.ErrorBarType.Percentage:
                                minus = plus = errorBar.Amount * Math.Abs(value) / 100;
                                break;
                        }

                        plus = plus * 100 / total;
                        minus = minus * 100 / total;

                        minusLength = (float) minus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;
                        plusLength = (float) plus / (float) (valueAxis.MaxValue - valueAxis.MinValue) * bounds.Width;

                        if (!valueAxis.IsPlotOrderReversed)
                        {
                            if (value <= 0)
                                anchor.X -= extent;
                            else
                                anchor.X += extent;
                        }
                        else if (value <= 0)
                            anchor.X += extent;
                        else
                            anchor.X -= extent;
                    }

                    if (errorBar != null) errorBar.AddSegment(anchor, minusLength, plusLength);

                    if (!valueAxis.IsPlotOrderReversed)
                    {
                        if (value >= 0)
                            extent = baseline + extent - length;
                        else
                            extent = baseline - extent;
                    }
                    else if (value >= 0)
                        extent = baseline - extent;
                    else
                        extent = baseline + extent - length;

                    var rect = new RectangleF(extent, top, length,
                        barHeight);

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
                        else if (rect.Right > bounds.Right)
                            rect.Width -= rect.Right - bounds.Right;

                        if (rect.Height + 1 >= (barHeight - 1) / 3)
                        {
                            if (!empty) DrawBar(context, point, rect, baseline, valueAxis);
                            bool outward = rect.X + rect.Width / 2 >= baseline &&
                                           (value != 0 || !valueAxis.IsPlotOrderReversed);
                            object[] entry =
                            {
                                seriesIndex, i, rect, outward
                            };
                            if (!empty)
                                bars.Add(entry);
                            if (series.HasSeriesLines)
                            {
                                currentBar.Add(rect);
                                currentBar.Add(outward);
                            }
                        }
                    }
                }

                DrawSeriesLine(context, series, ref previousBar, currentBar);
            }

            return bars;
        }

        /// <summary>
        /// Lays out and draws 3D clustered bars for every series on the primary axes. Labels are
        /// drawn after all shapes, so they sit on top. Positions are measured from GetBottom downward.
        /// </summary>
        internal static void LayoutPointsOnCategoryAxis(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            float baseline, double origin, int categoryCount)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            // seriesCount counts every series in the collection and is what GetBarWidth receives
            // for the cluster size.
            int seriesCount = allSeries.Count;

            Charting18.Axis valueAxis = area.GetValueAxis();
            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                LayoutPointsOnDateAxis(context, area, baseline, origin);
                return;
            }

            var labels = new ArrayList();

            // slotWidth splits the category span GetHeight evenly, so GetHeight 300 and 3
            // categories give 100; barWidth comes from GetBarWidth for categoryCount slots shared
            // by seriesCount bars, and depth from GetBarGap.
            float slotWidth = area.GetAxisLayout().GetHeight() / categoryCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, categoryCount, seriesCount),
                depth = area.GetAxisLayout().GetBarGap();

            // gap is area.GapWidth per cent of one bar width, taken from the area rather than the
            // series: GapWidth 150 and barWidth 20 give 30 px.
            float gap = barWidth * area.GapWidth / 100;

            for (int category = 0; category < categoryCount; category++)
            {
                // A fresh ordering comes from GetInnerList for each category. Reversing it on a reversed
                // category axis also reverses the order within the cluster.
                var ordered = allSeries.GetInnerList();

                if (categoryAxis.IsPlotOrderReversed)
                    ordered.Reverse();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();
                    // position is measured up from GetBottom: slot start, half the gap, then s bar
                    // widths. slotWidth 100, gap 30, barWidth 20, category 1 and s 2 give 100 + 15
                    // + 40 = 155 px above GetBottom.
                    float shift = s * barWidth,
                        position = slotWidth * category + gap / 2 + shift;

                    position = area.GetAxisLayout().GetBottom() - position;

                    PointStore.DataPointCollection points = current.GetPoints();

                    int pointIndex = category;
                    // On a reversed category axis the point index runs backwards, so slot 0 shows
                    // the last point of each series.
                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    if (point != null && !point.imethod_0())
                    {
                        // The value goes through ClampToRange before it is scaled.
                        double value = valueAxis.ClampToRange(point.YValue);

                        // Here length is value minus origin, the opposite sign to the 2D forms:
                        // positive grows right of baseline, and a reversed value axis negates it.
                        // Origin 0, value 30, axis 0 to 100 and GetWidth 500 give 150 px.
                        float length = (float) (value - origin) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                       area.GetAxisLayout().GetWidth();
                        if (valueAxis.IsPlotOrderReversed)
                            length = -length;

                        // stackedEnd is NaN here; DrawShape reads it only for stacked or
                        // percent-stacked owners.
                        DrawShape(context, point, area, position, barWidth, depth, baseline, length, double.NaN);

                        // The anchor comes from the same position, width, depth and length as the
                        // shape and is stored with the indices DrawPointLabels needs.
                        var anchor = GetLabelAnchor(area, position, barWidth, depth, baseline, length);
                        object[] entry = {seriesIndex, pointIndex, anchor};

                        labels.Add(entry);
                    }
                }
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Date-axis form of LayoutPointsOnCategoryAxis: slots count base units from the axis
        /// minimum, each category goes to the slot of its snapped date, and the bar width is sized
        /// for slotCount slots.
        /// </summary>
        private static void LayoutPointsOnDateAxis(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            float baseline, double origin)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            ayc.AxisLayout layout = area.GetAxisLayout();

            int seriesCount = allSeries.Count;

            Charting18.Axis valueAxis = area.GetValueAxis();
            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            var labels = new ArrayList();

            int max = (int) categoryAxis.MaxValue;
            int min = (int) categoryAxis.MinValue;

            Units.DateUnit unit = categoryAxis.BaseUnitScale;

            // One more than the unit count between the axis bounds; unlike the 2D date forms there
            // is no on-tick case.
            int slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            float slotWidth = layout.GetHeight() / slotCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, slotCount, seriesCount),
                depth = area.GetAxisLayout().GetBarGap();

            float gap = barWidth * area.GapWidth / 100;

            var categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());

            int categoryCount = categories.Count;

            for (int category = 0; category < categoryCount; category++)
            {
                // Each category's date is parsed from its text, snapped to the start of its unit
                // and counted from the truncated axis minimum to give its slot.
                var date = int.Parse(categories[category].ToString());
                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());

                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, (int) categoryAxis.MinValue,
                    area.Uses1900DateSystem());

                float slotStart = (float) (slotWidth * slot);

                float position = slotStart + gap / 2;
                // Starts one bar width past the slot edge because each series subtracts a bar
                // width before it is drawn. The first series lands at GetBottom - slotStart - gap / 2,
                // as on the category axis.
                position = area.GetAxisLayout().GetBottom() - position + barWidth;

                // Series order is used as GetInnerList returns it; a reversed axis only mirrors the point
                // index.
                var ordered = allSeries.GetInnerList();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();

                    float step = barWidth;

                    position -= step;

                    PointStore.DataPointCollection points = current.GetPoints();
                    int pointIndex = category;

                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    if (point != null && !point.imethod_0())
                    {
                        double value = valueAxis.ClampToRange(point.YValue);

                        float length = (float) (value - origin) / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                       area.GetAxisLayout().GetWidth();
                        if (valueAxis.IsPlotOrderReversed)
                            length = -length;

                        DrawShape(context, point, area, position, barWidth, depth, baseline, length, double.NaN);

                        var anchor = GetLabelAnchor(area, position, barWidth, depth, baseline, length);
                        object[] entry = {seriesIndex, pointIndex, anchor};

                        labels.Add(entry);
                    }
                }
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Draws 3D stacked bars for every series on the primary axes, all series sharing one bar
        /// position per category. StackValue supplies each segment's length and stack end; segments
        /// are clamped to the plot span, queued per category in order of their right end by
        /// InsertByEnd and drawn once the category is complete. Labels for all categories are drawn
        /// last.
        /// </summary>
        internal static void LayoutAreaPoints(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            double origin, int categoryCount)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis valueAxis = area.GetValueAxis();

            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            // baseline is the pixel x of value 0, measured from GetLeft. Example: min -20, max 80,
            // GetWidth 500 give 20 / 100 * 500 = 100 px unreversed, and 80 / 100 * 500 = 400 px
            // reversed.
            float baseline = 0;
            if (area.GetValueAxis().IsPlotOrderReversed)
                baseline = area.GetAxisLayout().GetLeft() +
                           (float) Math.Abs(valueAxis.MaxValue / (float) (valueAxis.MaxValue - valueAxis.MinValue)) *
                           area.GetAxisLayout().GetWidth();
            else
                baseline = area.GetAxisLayout().GetLeft() +
                           (float) Math.Abs(valueAxis.MinValue / (float) (valueAxis.MaxValue - valueAxis.MinValue)) *
                           area.GetAxisLayout().GetWidth();

            // The date form takes the baseline computed above.
            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                LayoutAreaPointsOnDateAxis(context, area, baseline, origin);
                return;
            }

            var labels = new ArrayList();

            // barWidth is sized for one bar per category because stacked segments share the slot.
            float slotWidth = area.GetAxisLayout().GetHeight() / categoryCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, categoryCount, 1),
                depth = area.GetAxisLayout().GetBarGap();

            float gap = barWidth * area.GapWidth / 100;

            for (int category = 0; category < categoryCount; category++)
            {
                // pending collects this category's shapes so they can be painted in sorted order
                // after every series has been measured.
                var pending = new ArrayList();

                var ordered = allSeries.GetInnerList();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();
                    // Every series gets the same position within a category; only the x span
                    // differs between segments.
                    float position = slotWidth * category + gap / 2;
                    position = area.GetAxisLayout().GetBottom() - position;

                    PointStore.DataPointCollection points = current.GetPoints();

                    int pointIndex = category;
                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    // The stack position handed to StackValue is the series' place in the
                    // GetInnerList order, not its collection index.
                    int orderIndex = s;

                    if (point != null && !point.imethod_0())
                    {
                        double value = point.YValue;
                        double stackedEnd;
                        // StackValue can change value and yields the stack end. When it returns false,
                        // the point gets no shape and no label.
                        if (cok.MathHelper.StackValue(ref value, out stackedEnd, ordered, orderIndex, pointIndex,
                            valueAxis.MaxValue, valueAxis.MinValue))
                        {
                            // Example: value 20, stackedEnd 50, axis 0 to 100 and GetWidth 400
                            // give length 80 and end 200. Unreversed, start is baseline + 120 and
                            // the segment spans baseline + 120 to baseline + 200; reversed, it
                            // runs from baseline - 120 to baseline - 200.
                            float length = (float) value / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                           area.GetAxisLayout().GetWidth();
                            float end = (float) stackedEnd / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                        area.GetAxisLayout().GetWidth();
                            float start;
                            if (valueAxis.IsPlotOrderReversed)
                            {
                                start = baseline - (end - length);
                                length = -length;
                            }
                            else
                                start = baseline + (end - length);

                            // start and finish are clamped separately to the plot span GetLeft to
                            // GetLeft + GetWidth. A segment partly outside is shortened, and one wholly
                            // outside collapses to zero length at the edge.
                            float finish = start + length;
                            if (start < area.GetAxisLayout().GetLeft())
                                start = area.GetAxisLayout().GetLeft();

                            if (start > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                start = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            if (finish < area.GetAxisLayout().GetLeft())
                                finish = area.GetAxisLayout().GetLeft();

                            if (finish > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                finish = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            length = finish - start;

                            // Shape record read by InsertByEnd and the drawing loop: point,
                            // position, clamped start, clamped length, stackedEnd.
                            object[] shape =
                            {
                                point, position, start, length, stackedEnd
                            };
                            // InsertByEnd keeps pending ordered by start + length, using the value
                            // as returned by StackValue to break ties.
                            InsertByEnd(value, shape, pending, valueAxis);

                            var anchor = GetStackedLabelAnchor(area, position, barWidth, depth, start, length);
                            object[] entry = {seriesIndex, pointIndex, anchor};

                            labels.Add(entry);
                        }
                    }
                }

                // Shapes are drawn in ascending order of start + length, so a segment reaching
                // further right paints over those drawn before it where they overlap.
                for (int i = 0; i < pending.Count; i++)
                {
                    var shape = (object[]) pending[i];
                    var shapePoint = (DataPoints2.DataPoint) shape[0];

                    DrawShape(context, shapePoint, area, (float) shape[1], barWidth, depth, (float) shape[2],
                        (float) shape[3], (double) shape[4]);
                }

                // pending is created afresh for each category, so Clear only empties the finished
                // list.
                pending.Clear();
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Date-axis form of LayoutAreaPoints: one shared position per dated slot, with stacking,
        /// clamping, ordering and labels as in LayoutAreaPoints.
        /// </summary>
        private static void LayoutAreaPointsOnDateAxis(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            float baseline, double origin)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis valueAxis = area.GetValueAxis();
            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            var labels = new ArrayList();

            int max = (int) categoryAxis.MaxValue;
            int min = (int) categoryAxis.MinValue;

            Units.DateUnit unit = categoryAxis.BaseUnitScale;

            // Slot count and bar width follow LayoutPointsOnDateAxis, with one bar per slot.
            int slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            float slotWidth = area.GetAxisLayout().GetHeight() / slotCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, slotCount, 1),
                depth = area.GetAxisLayout().GetBarGap();

            float gap = barWidth * area.GapWidth / 100;

            var categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());

            int categoryCount = categories.Count;

            for (int category = 0; category < categoryCount; category++)
            {
                var pending = new ArrayList();
                var date = int.Parse(categories[category].ToString());

                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());

                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, (int) categoryAxis.MinValue,
                    area.Uses1900DateSystem());

                float slotStart = (float) (slotWidth * slot);

                // All series of a category share this position, measured down from GetBottom as in
                // LayoutAreaPoints.
                float position = slotStart + gap / 2;

                position = area.GetAxisLayout().GetBottom() - position;

                var ordered = allSeries.GetInnerList();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();
                    PointStore.DataPointCollection points = current.GetPoints();

                    int pointIndex = category;
                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    int orderIndex = s;

                    if (point != null && !point.imethod_0())
                    {
                        double value = point.YValue;
                        double stackedEnd;

                        if (cok.MathHelper.StackValue(ref value, out stackedEnd, ordered, orderIndex, pointIndex,
                            valueAxis.MaxValue, valueAxis.MinValue))
                        {
                            float length = (float) value / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                           area.GetAxisLayout().GetWidth();
                            float end = (float) stackedEnd / (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                        area.GetAxisLayout().GetWidth();
                            float start;
                            if (valueAxis.IsPlotOrderReversed)
                            {
                                start = baseline - (end - length);
                                length = -length;
                            }
                            else
                                start = baseline + (end - length);

                            float finish = start + length;

                            if (start < area.GetAxisLayout().GetLeft())
                                start = area.GetAxisLayout().GetLeft();

                            if (start > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                start = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            if (finish < area.GetAxisLayout().GetLeft())
                                finish = area.GetAxisLayout().GetLeft();

                            if (finish > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                finish = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            length = finish - start;

                            object[] shape =
                            {
                                point, position, start, length, stackedEnd
                            };
                            InsertByEnd(value, shape, pending, valueAxis);

                            var anchor = GetStackedLabelAnchor(area, position, barWidth, depth, start, length);
                            object[] entry = {seriesIndex, pointIndex, anchor};

                            labels.Add(entry);
                        }
                    }
                }

                for (int i = 0; i < pending.Count; i++)
                {
                    var shape = (object[]) pending[i];
                    var shapePoint = (DataPoints2.DataPoint) shape[0];

                    DrawShape(context, shapePoint, area, (float) shape[1], barWidth, depth, (float) shape[2],
                        (float) shape[3], (double) shape[4]);
                }

                pending.Clear();
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Lays out and draws 3D 100% stacked bars for every primary series. Each segment is its
        /// share of the total SumAtCategory returns for that point.
        /// </summary>
        internal static void LayoutPercentAreaPoints(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            double origin, int categoryCount)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis valueAxis = area.GetValueAxis();

            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            // On an unreversed axis, baseline is GetLeft + GetWidth less the max's share of the width.
            // With an axis of 0 to 100 that is GetLeft.
            float baseline = 0;
            if (area.GetValueAxis().IsPlotOrderReversed)
                baseline = area.GetAxisLayout().GetLeft() +
                           (float) Math.Abs(valueAxis.MaxValue / (float) (valueAxis.MaxValue - valueAxis.MinValue)) *
                           area.GetAxisLayout().GetWidth();
            else
                baseline = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth() -
                           (float) Math.Abs(valueAxis.MaxValue / (float) (valueAxis.MaxValue - valueAxis.MinValue)) *
                           area.GetAxisLayout().GetWidth();

            if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                LayoutPercentAreaPointsOnDateAxis(context, area, baseline, origin);
                return;
            }

            var labels = new ArrayList();

            float slotWidth = area.GetAxisLayout().GetHeight() / categoryCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, categoryCount, 1),
                depth = area.GetAxisLayout().GetBarGap();

            float gap = barWidth * area.GapWidth / 100;

            for (int category = 0; category < categoryCount; category++)
            {
                var pending = new ArrayList();

                var ordered = allSeries.GetInnerList();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();
                    float position = slotWidth * category + gap / 2;
                    position = area.GetAxisLayout().GetBottom() - position;

                    PointStore.DataPointCollection points = current.GetPoints();

                    int pointIndex = category;
                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    int orderIndex = s;

                    if (point != null && !point.imethod_0())
                    {
                        // total is SumAtCategory over the GetInnerList series at this point index;
                        // a zero total draws neither shape nor label for the point.
                        double total = cok.MathHelper.SumAtCategory(ordered, pointIndex);

                        if (total != 0)
                        {
                            double value = point.YValue,
                                stackedEnd = value;

                            // StackPercentValue plays the part StackValue plays in
                            // LayoutAreaPoints, with value and stackedEnd later turned into per
                            // cent of total.
                            if (cok.MathHelper.StackPercentValue(ref value, out stackedEnd, ordered, orderIndex, pointIndex,
                                valueAxis, total))
                            {
                                // Example: value 25 of total 50, axis 0 to 100 and GetWidth 400 give
                                // 25 * 100 / 50 = 50 units, or 200 px.
                                float length = (float) value * 100 / (float) total /
                                               (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                               area.GetAxisLayout().GetWidth();
                                float end = (float) stackedEnd * 100 / (float) total /
                                            (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                            area.GetAxisLayout().GetWidth();

                                float start;
                                if (valueAxis.IsPlotOrderReversed)
                                {
                                    start = baseline - (end - length);
                                    length = -length;
                                }
                                else
                                    start = baseline + (end - length);

                                // Clamping to GetLeft and GetLeft + GetWidth follows
                                // LayoutAreaPoints.
                                float finish = start + length;

                                if (start < area.GetAxisLayout().GetLeft())
                                    start = area.GetAxisLayout().GetLeft();

                                if (start > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                    start = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                                if (finish < area.GetAxisLayout().GetLeft())
                                    finish = area.GetAxisLayout().GetLeft();

                                if (finish > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                    finish = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                                length = finish - start;

                                object[] shape =
                                {
                                    point, position, start, length, stackedEnd
                                };
                                InsertByEnd(value, shape, pending, valueAxis);

                                var anchor = GetStackedLabelAnchor(area, position, barWidth, depth, start, length);
                                object[] entry = {seriesIndex, pointIndex, anchor};

                                labels.Add(entry);
                            }
                        }
                    }
                }

                for (int i = 0; i < pending.Count; i++)
                {
                    var shape = (object[]) pending[i];
                    var shapePoint = (DataPoints2.DataPoint) shape[0];

                    DrawShape(context, shapePoint, area, (float) shape[1], barWidth, depth, (float) shape[2],
                        (float) shape[3], (double) shape[4]);
                }

                pending.Clear();
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Date-axis form of LayoutPercentAreaPoints; a zero total skips just the current series
        /// through continue on the inner loop.
        /// </summary>
        private static void LayoutPercentAreaPointsOnDateAxis(Graphics2.RenderContext context,
            ChartModel2.ChartArea area, float baseline, double origin)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            Charting18.Axis valueAxis = area.GetValueAxis();

            Charting18.Axis categoryAxis = area.GetCategoryAxis();

            var labels = new ArrayList();

            int max = (int) categoryAxis.MaxValue;
            int min = (int) categoryAxis.MinValue;

            Units.DateUnit unit = categoryAxis.BaseUnitScale;

            int slotCount = Charting22.AxisRenderer.CountUnitsBetween(unit, max, min, area.Uses1900DateSystem()) + 1;

            float slotWidth = area.GetAxisLayout().GetHeight() / slotCount,
                barWidth = area.GetAxisLayout().GetBarWidth(true, slotCount, 1),
                depth = area.GetAxisLayout().GetBarGap();

            float gap = barWidth * area.GapWidth / 100;

            var categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());

            int categoryCount = categories.Count;

            for (int category = 0; category < categoryCount; category++)
            {
                var pending = new ArrayList();

                var date = int.Parse(categories[category].ToString());

                date = Charting22.AxisRenderer.UnitStartNumber(unit, date, area.Uses1900DateSystem());

                int slot = Charting22.AxisRenderer.CountUnitsBetween(unit, date, (int) categoryAxis.MinValue,
                    area.Uses1900DateSystem());

                float slotStart = (float) (slotWidth * slot);

                float position = slotStart + gap / 2;

                position = area.GetAxisLayout().GetBottom() - position;

                var ordered = allSeries.GetInnerList();

                for (int s = 0; s < ordered.Count; s++)
                {
                    var current = (SeriesModel.Series2) ordered[s];
                    int seriesIndex = current.GetIndexInCollection();
                    PointStore.DataPointCollection points = current.GetPoints();

                    int pointIndex = category;
                    if (categoryAxis.IsPlotOrderReversed)
                        pointIndex = categoryCount - 1 - pointIndex;

                    var point = points.GetAt(pointIndex);

                    int orderIndex = s;

                    if (point != null && !point.imethod_0())
                    {
                        double total = cok.MathHelper.SumAtCategory(ordered, pointIndex);

                        // continue here moves to the next series of the same category.
                        if (total == 0) continue;

                        double value = point.YValue,
                            stackedEnd = value;

                        if (cok.MathHelper.StackPercentValue(ref value, out stackedEnd, ordered, orderIndex, pointIndex, valueAxis,
                            total))
                        {
                            float length = (float) value * 100 / (float) total /
                                           (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                           area.GetAxisLayout().GetWidth();
                            float end = (float) stackedEnd * 100 / (float) total /
                                        (float) (valueAxis.MaxValue - valueAxis.MinValue) *
                                        area.GetAxisLayout().GetWidth();

                            float start;
                            if (valueAxis.IsPlotOrderReversed)
                            {
                                start = baseline - (end - length);
                                length = -length;
                            }
                            else
                                start = baseline + (end - length);

                            float finish = start + length;

                            if (start < area.GetAxisLayout().GetLeft())
                                start = area.GetAxisLayout().GetLeft();

                            if (start > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                start = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            if (finish < area.GetAxisLayout().GetLeft())
                                finish = area.GetAxisLayout().GetLeft();

                            if (finish > area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth())
                                finish = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth();

                            length = finish - start;

                            object[] shape =
                            {
                                point, position, start, length, stackedEnd
                            };
                            InsertByEnd(value, shape, pending, valueAxis);

                            var anchor = GetStackedLabelAnchor(area, position, barWidth, depth, start, length);
                            object[] entry = {seriesIndex, pointIndex, anchor};

                            labels.Add(entry);
                        }
                    }
                }

                for (int i = 0; i < pending.Count; i++)
                {
                    var shape = (object[]) pending[i];
                    var shapePoint = (DataPoints2.DataPoint) shape[0];

                    DrawShape(context, shapePoint, area, (float) shape[1], barWidth, depth, (float) shape[2],
                        (float) shape[3], (double) shape[4]);
                }

                pending.Clear();
            }

            DrawPointLabels(context, area, labels);
        }

        /// <summary>
        /// Inserts shape into pending so the list stays in ascending order of right end, start +
        /// length. Ends 100 and 200 already queued with a new end 150 put it at index 1. On equal
        /// ends, sign decides against the first shape with that end: unreversed, a negative value
        /// goes before it and others after; reversed, a positive value goes before and others
        /// after.
        /// </summary>
        private static void InsertByEnd(double value, object[] shape, ArrayList pending, Charting18.Axis axis)
        {
            axis.GetScaleInfo();
            float end = (float) shape[2] + (float) shape[3];

            if (pending.Count == 0)
            {
                pending.Add(shape);
                return;
            }

            for (int i = 0; i < pending.Count; i++)
            {
                var other = (object[]) pending[i];
                float otherEnd = (float) other[2] + (float) other[3];

                // A NaN end fails every >= test and so is inserted at the front.
                if (!(end >= otherEnd))
                {
                    pending.Insert(i, shape);
                    return;
                }

                if (end == otherEnd)
                {
                    if (axis.IsPlotOrderReversed)
                    {
                        if (value > 0)
                            pending.Insert(i, shape);
                        else
                            pending.Insert(i + 1, shape);
                        return;
                    }

                    if (value < 0)
                        pending.Insert(i, shape);
                    else
                        pending.Insert(i + 1, shape);
                    return;
                }

                // Reaching the last shape without an insert means this end is the largest so far,
                // so it is appended.
                if (i == pending.Count - 1)
                {
                    pending.Add(shape);
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the screen point for a 3D clustered bar label. The bar end is turned into a
        /// distance of twice its gap to GetRight, and the last GetBarCornerPoint argument is chosen
        /// from whether the end lies at or left of GetRight (0 or 3) or right of it (1 or 2) and
        /// whether the bar runs left of baseline (0, 1) or not (3, 2). The label x comes from that
        /// corner.
        /// </summary>
        private static PointF GetLabelAnchor(ChartModel2.ChartArea area, float position, float width, float depth,
            float baseline, float length)
        {
            float end = baseline + length,
                center = area.GetAxisLayout().GetRight();
            PointF corner;
            if (end <= center)
            {
                float distance = 2 * (center - end);
                if (baseline > end)
                    corner = Charting16.SeriesLayout.GetBarCornerPoint(area, position, distance, depth, 0);
                else
                    corner = Charting16.SeriesLayout.GetBarCornerPoint(area, position, distance, depth, 3);
            }
            else
            {
                if (baseline > end)
                    corner = Charting16.SeriesLayout.GetBarCornerPoint(area, position, 2 * (end - center), depth, 1);
                else
                    corner = Charting16.SeriesLayout.GetBarCornerPoint(area, position, 2 * (end - center), depth, 2);
            }

            // The reference corner, taken with distance 1 and index 0, supplies only the y.
            var reference = Charting16.SeriesLayout.GetBarCornerPoint(area, position, 1, depth, 0);
            // lift is the vertical share of the depth at the area's elevation: depth 20 at
            // Elevation 30 gives 20 × sin 30° = 10, and with width 30 the anchor sits (30 + 10) /
            // 2 = 20 px above the reference y.
            float lift = depth * (float) Math.Sin(area.Elevation * Math.PI / 180);

            return new PointF(corner.X, reference.Y - (width + lift) / 2);
        }

        /// <summary>
        /// Anchors a stacked 3D label at the middle of its segment: start 100 and length 80 give
        /// 140, turned into a distance from GetRight as in GetLabelAnchor, with index 0 at or left
        /// of GetRight and 1 right of it, and position less half the bar width.
        /// </summary>
        private static PointF GetStackedLabelAnchor(ChartModel2.ChartArea area, float position, float width,
            float depth, float start, float length)
        {
            start += length / 2;

            float center = area.GetAxisLayout().GetRight();
            if (start <= center)
            {
                float distance = 2 * (center - start);

                return Charting16.SeriesLayout.GetBarCornerPoint(area, position - width / 2, distance, depth, 0);
            }
            else
            {
                float distance = 2 * (start - center);

                return Charting16.SeriesLayout.GetBarCornerPoint(area, position - width / 2, distance, depth, 1);
            }
        }

        /// <summary>
        /// Draws each queued 3D label centred on its anchor, no wider than the plot span GetWidth.
        /// </summary>
        private static void DrawPointLabels(Graphics2.RenderContext context, ChartModel2.ChartArea area,
            ArrayList labels)
        {
            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();

            for (int i = 0; i < labels.Count; i++)
            {
                object[] entry = (object[]) labels[i];

                int seriesIndex = (int) entry[0];
                int pointIndex = (int) entry[1];
                PointF anchor = (PointF) entry[2];

                allSeries.GetSeriesAt(seriesIndex).GetDataLabel();
                // Each label is measured against the primary category axis, with the width cap
                // cast from GetWidth to int, truncating 499.8 to 499.
                var size = Charting.Labels3.DataLabelRenderer.MeasureLabelSize(context, area.GetCategoryAxis(), allSeries,
                    seriesIndex, pointIndex, (int) area.GetAxisLayout().GetWidth());

                // The bounds are centred on the anchor: anchor (200, 100) and size 40 × 12 give a
                // box from (180, 94).
                var labelBounds = new RectangleF(anchor.X - size.Width / 2, anchor.Y - size.Height / 2, size.Width,
                    size.Height);

                Charting.Labels3.DataLabelRenderer.DrawLabelInBounds(context, area.GetCategoryAxis(), allSeries, seriesIndex,
                    pointIndex, labelBounds);
            }
        }

        /// <summary>
        /// Chooses the 3D shape for one point from its owning series' BarShape and works out the
        /// share of the full cross-section each end keeps: baseScale at baseline and tipScale at
        /// baseline + length, both 1 for a plain box or cylinder. Box and both pyramid kinds go to
        /// DrawBox, Cylinder and both cone kinds to DrawCylinder; a kind not listed draws nothing.
        /// </summary>
        private static void DrawShape(Graphics2.RenderContext context, DataPoints2.DataPoint point,
            ChartModel2.ChartArea area, float position, float width, float depth,
            float baseline, float length, double stackedEnd)
        {
            SeriesModel.Series2 owner = point.GetOwner().GetSeries();

            double tipScale = 1, baseScale = 1;

            switch (owner.BarShape)
            {
                case jv.BarShapeKind.Box:
                    DrawBox(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
                case jv.BarShapeKind.PyramidToPoint:
                    // For stacked or percent-stacked owners the pyramid spans the whole stack, so
                    // each segment is a slice of it: positiveTotal 100 and a segment of value 20
                    // ending at stackedEnd 60 give baseScale (100 - 40) / 100 = 0.6 and tipScale
                    // (100 - 60) / 100 = 0.4. A zero total leaves both at 1.
                    if (owner.IsStacked() || owner.IsPercentStacked())
                    {
                        double positiveTotal, negativeTotal;
                        Charting16.SeriesLayout.SumPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveTotal,
                            out negativeTotal);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveTotal == 0 ? 1 : (positiveTotal - stackedEnd) / positiveTotal;
                            baseScale = positiveTotal == 0
                                ? 1
                                : (positiveTotal - (stackedEnd - point.YValue)) / positiveTotal;
                        }
                        else
                        {
                            tipScale = negativeTotal == 0 ? 1 : (negativeTotal - stackedEnd) / negativeTotal;
                            baseScale = negativeTotal == 0
                                ? 1
                                : (negativeTotal - (stackedEnd - point.YValue)) / negativeTotal;
                        }
                    }
                    else
                    {
                        // An unstacked pyramid tapers from the full base to a point at its tip.
                        tipScale = 0;
                    }

                    DrawBox(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
                case jv.BarShapeKind.PyramidToMax:
                    // To-max shapes: stacked owners scale against GetMaxPositiveAndNegative
                    // instead of the totals, percent-stacked owners against the totals as for
                    // PyramidToPoint, and unstacked bars keep a full base with a tip of
                    // GetRelativeValueRatio.
                    if (owner.IsStacked())
                    {
                        double positiveMax, negativeMax;
                        Charting16.SeriesLayout.GetMaxPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveMax,
                            out negativeMax);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveMax == 0 ? 1 : (positiveMax - stackedEnd) / positiveMax;
                            baseScale = positiveMax == 0 ? 1 : (positiveMax - (stackedEnd - point.YValue)) / positiveMax;
                        }
                        else
                        {
                            tipScale = negativeMax == 0 ? 1 : (negativeMax - stackedEnd) / negativeMax;
                            baseScale = negativeMax == 0 ? 1 : (negativeMax - (stackedEnd - point.YValue)) / negativeMax;
                        }
                    }
                    else if (owner.IsPercentStacked())
                    {
                        double positiveTotal, negativeTotal;
                        Charting16.SeriesLayout.SumPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveTotal,
                            out negativeTotal);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveTotal == 0 ? 1 : (positiveTotal - stackedEnd) / positiveTotal;
                            baseScale = positiveTotal == 0
                                ? 1
                                : (positiveTotal - (stackedEnd - point.YValue)) / positiveTotal;
                        }
                        else
                        {
                            tipScale = negativeTotal == 0 ? 1 : (negativeTotal - stackedEnd) / negativeTotal;
                            baseScale = negativeTotal == 0
                                ? 1
                                : (negativeTotal - (stackedEnd - point.YValue)) / negativeTotal;
                        }
                    }
                    else
                    {
                        tipScale = (float) Charting16.SeriesLayout.GetRelativeValueRatio(point);
                        baseScale = 1;
                    }

                    DrawBox(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
                case jv.BarShapeKind.Cylinder:
                    DrawCylinder(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
                case jv.BarShapeKind.ConeToPoint:
                    // Cones to a point use the same scales as PyramidToPoint, drawn as cylinders
                    // with narrowing ends.
                    if (owner.IsStacked() || owner.IsPercentStacked())
                    {
                        double positiveTotal, negativeTotal;
                        Charting16.SeriesLayout.SumPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveTotal,
                            out negativeTotal);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveTotal == 0 ? 1 : (positiveTotal - stackedEnd) / positiveTotal;
                            baseScale = positiveTotal == 0
                                ? 1
                                : (positiveTotal - (stackedEnd - point.YValue)) / positiveTotal;
                        }
                        else
                        {
                            tipScale = negativeTotal == 0 ? 1 : (negativeTotal - stackedEnd) / negativeTotal;
                            baseScale = negativeTotal == 0
                                ? 1
                                : (negativeTotal - (stackedEnd - point.YValue)) / negativeTotal;
                        }
                    }
                    else
                        tipScale = 0;

                    DrawCylinder(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
                // Cones to the max use the same scales as PyramidToMax.
                case jv.BarShapeKind.ConeToMax:
                    if (owner.IsStacked())
                    {
                        double positiveMax, negativeMax;
                        Charting16.SeriesLayout.GetMaxPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveMax,
                            out negativeMax);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveMax == 0 ? 1 : (positiveMax - stackedEnd) / positiveMax;
                            baseScale = positiveMax == 0 ? 1 : (positiveMax - (stackedEnd - point.YValue)) / positiveMax;
                        }
                        else
                        {
                            tipScale = negativeMax == 0 ? 1 : (negativeMax - stackedEnd) / negativeMax;
                            baseScale = negativeMax == 0 ? 1 : (negativeMax - (stackedEnd - point.YValue)) / negativeMax;
                        }
                    }
                    else if (owner.IsPercentStacked())
                    {
                        double positiveTotal, negativeTotal;
                        Charting16.SeriesLayout.SumPositiveAndNegative(owner.GetOwner(), point.GetIndex(), out positiveTotal,
                            out negativeTotal);

                        if (point.YValue > 0)
                        {
                            tipScale = positiveTotal == 0 ? 1 : (positiveTotal - stackedEnd) / positiveTotal;
                            baseScale = positiveTotal == 0
                                ? 1
                                : (positiveTotal - (stackedEnd - point.YValue)) / positiveTotal;
                        }
                        else
                        {
                            tipScale = negativeTotal == 0 ? 1 : (negativeTotal - stackedEnd) / negativeTotal;
                            baseScale = negativeTotal == 0
                                ? 1
                                : (negativeTotal - (stackedEnd - point.YValue)) / negativeTotal;
                        }
                    }
                    else
                    {
                        tipScale = (float) Charting16.SeriesLayout.GetRelativeValueRatio(point);
                        baseScale = 1;
                    }

                    DrawCylinder(context, point, area, position, width, depth, baseline, length, (float) tipScale,
                        (float) baseScale);
                    break;
            }
        }

        /// <summary>
        /// Draws a box, or a frustum when the two scales differ, from 8 corners: 0, 3, 4 and 7 at
        /// the base end (baseline) and 1, 2, 5 and 6 at the tip end (baseline + length). Corners 4
        /// to 7 repeat 0 to 3 with y reduced by that end's scaled width. Faces use the point's fill
        /// and border, and the sign of length picks which end cap is drawn.
        /// </summary>
        private static void DrawBox(Graphics2.RenderContext context, DataPoints2.DataPoint point,
            ChartModel2.ChartArea area, float position, float width, float depth,
            float baseline, float length, float tipScale, float baseScale)
        {
            Shading2.AreaFill fill = point.GetFill();
            Canvas2.LineFormat line = point.GetBorder();

            var corners = new PointF[8];
            float center = area.GetAxisLayout().GetRight();

            float end = baseline;

            int opposite = 3;
            float scaledDepth = depth * baseScale,
                scaledWidth = width * baseScale;

            // A narrowed end moves in by half the width it loses: width 40 with baseScale 0.5
            // gives left = position - 10, scaledWidth 20 and a depth of half the full depth.
            float left = position - width * (1 - baseScale) / 2;

            int i;
            for (i = 0; i < 2; i++)
            {
                float distance;
                // The pair of GetBarCornerPoint corners depends on whether this end lies at or
                // left of GetRight (0 and 3) or right of it (1 and 2), at a distance of twice the
                // gap to GetRight.
                if (end <= center)
                {
                    distance = 2 * (center - end);
                    corners[i] = Charting16.SeriesLayout.GetBarCornerPoint(area, left, distance, scaledDepth, 0);

                    corners[i + 4].X = corners[i].X;
                    corners[i + 4].Y = corners[i].Y - scaledWidth;

                    corners[i + opposite] =
                        Charting16.SeriesLayout.GetBarCornerPoint(area, left, distance, scaledDepth, 3);

                    corners[i + opposite + 4].X = corners[i + opposite].X;
                    corners[i + opposite + 4].Y = corners[i + opposite].Y - scaledWidth;
                }
                else
                {
                    distance = 2 * (end - center);
                    corners[i] = Charting16.SeriesLayout.GetBarCornerPoint(area, left, distance, scaledDepth, 1);

                    corners[i + 4].X = corners[i].X;
                    corners[i + 4].Y = corners[i].Y - scaledWidth;

                    corners[i + opposite] =
                        Charting16.SeriesLayout.GetBarCornerPoint(area, left, distance, scaledDepth, 2);

                    corners[i + opposite + 4].X = corners[i + opposite].X;
                    corners[i + opposite + 4].Y = corners[i + opposite].Y - scaledWidth;
                }

                // The second pass handles the tip: opposite 1 writes corners 2 and 6, the end
                // moves to baseline + length and tipScale sets its size.
                opposite = 1;
                end += length;

                left = position - width * (1 - tipScale) / 2;
                scaledDepth = depth * tipScale;
                scaledWidth = width * tipScale;
            }

            // A zero-length box has no front or top face; only an end cap is drawn below.
            if (length != 0)
            {
                var front = new GraphicsPath();

                front.AddPolygon(new[]
                {
                    corners[0],
                    corners[1],
                    corners[5],
                    corners[4]
                });

                fill.FillPath(front);

                var topFace = new GraphicsPath();

                topFace.AddPolygon(new[]
                {
                    corners[4],
                    corners[5],
                    corners[6],
                    corners[7]
                });

                // One fill serves every face; the shade factor passed to FillPathShaded sets each
                // face apart, 0.6666667 here and 0.5 or 0 for the caps.
                fill.FillPathShaded(topFace, 0.6666667f);

                line.DrawPath(front);
                line.DrawPath(topFace);
            }

            // Positive length shows the cap at the tip (corners 1, 2, 6, 5) at shade 0.5; negative
            // length shows the cap at the base (0, 3, 7, 4) at shade 0; zero length shows the base
            // cap at 0.5.
            if (length > 0)
            {
                var side = new GraphicsPath();

                side.AddPolygon(new[]
                {
                    corners[1],
                    corners[2],
                    corners[6],
                    corners[5]
                });

                fill.FillPathShaded(side, 0.5f);

                line.DrawPath(side);
            }
            else if (length < 0)
            {
                var side = new GraphicsPath();

                side.AddPolygon(new[]
                {
                    corners[0],
                    corners[3],
                    corners[7],
                    corners[4]
                });

                fill.FillPathShaded(side, 0);

                line.DrawPath(side);
            }
            else
            {
                var side = new GraphicsPath();

                side.AddPolygon(new[]
                {
                    corners[0],
                    corners[3],
                    corners[7],
                    corners[4]
                });

                fill.FillPathShaded(side, 0.5f);

                line.DrawPath(side);
            }
        }

        /// <summary>
        /// Draws a cylinder, or a cone slice when the scales differ, between baseline and baseline
        /// + length. It samples the base and tip ellipses at each whole degree into tables keyed 0
        /// to 360, fills the side in facets of about 7.5 degrees between the top and bottom
        /// silhouette points, then draws an end ellipse or edge-on lines and the two silhouette
        /// lines. area.Elevation sets where facets start and how they are shaded.
        /// </summary>
        private static void DrawCylinder(Graphics2.RenderContext context, DataPoints2.DataPoint point,
            ChartModel2.ChartArea area, float position, float width, float depth,
            float baseline, float length, float tipScale, float baseScale)
        {
            Shading2.AreaFill fill = point.GetFill();

            float start = baseline;

            float center = area.GetAxisLayout().GetRight();

            var baseOutline = new Hashtable();
            var tipOutline = new Hashtable();

            // middle is the centre of the full-width cross-section; near and far sit symmetrically
            // around it for any scale.
            float middle = position - width / 2;

            // Each degree d from 0 to 90 fills the keys 180 - d, 180 + d, d and 360 - d, which
            // together cover 0 to 360. Key 180 at d 0 and keys 90 and 270 at d 90 come up twice;
            // the ContainsKey checks keep the first and keep Hashtable.Add from throwing, leaving
            // exactly 361 entries, which the point arrays below rely on.
            for (int degree = 0; degree <= 90; degree++)
            {
                double radians = degree * Math.PI / 180;

                // The depth argument shrinks with cos d while near and far spread with sin d: at d
                // 0 the sample lies on middle at full depth, at d 90 half a scaled width either
                // side of middle at zero depth.
                var radius = (float) (depth * baseScale * Math.Cos(radians));
                var near = (float) (middle - width * baseScale / 2 * Math.Sin(radians));
                var far = (float) (middle + width * baseScale / 2 * Math.Sin(radians));

                float distance;
                // Keys 90 to 270 use corner index 0 (1 right of GetRight) and the rest use 3 (2
                // right of GetRight), the same pairs DrawBox uses for its two faces.
                if (start <= center)
                {
                    distance = 2 * (center - start);

                    if (!baseOutline.ContainsKey(180 - degree))
                        baseOutline.Add(180 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, radius, 0));

                    if (!baseOutline.ContainsKey(180 + degree))
                        baseOutline.Add(180 + degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, radius, 0));

                    if (!baseOutline.ContainsKey(degree))
                        baseOutline.Add(degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, radius, 3));

                    if (!baseOutline.ContainsKey(360 - degree))
                        baseOutline.Add(360 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, radius, 3));
                }
                else
                {
                    distance = 2 * (start - center);

                    if (!baseOutline.ContainsKey(180 - degree))
                        baseOutline.Add(180 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, radius, 1));

                    if (!baseOutline.ContainsKey(180 + degree))
                        baseOutline.Add(180 + degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, radius, 1));

                    if (!baseOutline.ContainsKey(degree))
                        baseOutline.Add(degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, radius, 2));

                    if (!baseOutline.ContainsKey(360 - degree))
                        baseOutline.Add(360 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, radius, 2));
                }

                // The tip ellipse repeats the sampling at baseline + length with tipScale.
                float tip = start + length,
                    tipRadius = (float) (depth * tipScale * Math.Cos(radians));

                near = (float) (middle - width * tipScale / 2 * Math.Sin(radians));
                far = (float) (middle + width * tipScale / 2 * Math.Sin(radians));

                if (tip <= center)
                {
                    distance = 2 * (center - tip);

                    if (!tipOutline.ContainsKey(180 - degree))
                        tipOutline.Add(180 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, tipRadius, 0));

                    if (!tipOutline.ContainsKey(180 + degree))
                        tipOutline.Add(180 + degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, tipRadius, 0));

                    if (!tipOutline.ContainsKey(degree))
                        tipOutline.Add(degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, tipRadius, 3));

                    if (!tipOutline.ContainsKey(360 - degree))
                        tipOutline.Add(360 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, tipRadius, 3));
                }
                else
                {
                    distance = 2 * (tip - center);

                    if (!tipOutline.ContainsKey(180 - degree))
                        tipOutline.Add(180 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, tipRadius, 1));

                    if (!tipOutline.ContainsKey(180 + degree))
                        tipOutline.Add(180 + degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, tipRadius, 1));

                    if (!tipOutline.ContainsKey(degree))
                        tipOutline.Add(degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, near, distance, tipRadius, 2));

                    if (!tipOutline.ContainsKey(360 - degree))
                        tipOutline.Add(360 - degree,
                            Charting16.SeriesLayout.GetBarCornerPoint(area, far, distance, tipRadius, 2));
                }
            }

            PointF baseBottom, baseTop;

            int bottomKey, topKey;
            // FindExtremePoints returns the lowest and highest screen points of each ellipse and
            // their keys; they bound the side facets and the silhouette lines.
            FindExtremePoints(baseOutline, out baseBottom, out baseTop, out bottomKey, out topKey);

            PointF tipBottom, tipTop;

            int tipBottomKey, tipTopKey;
            FindExtremePoints(tipOutline, out tipBottom, out tipTop, out tipBottomKey, out tipTopKey);

            if (length != 0)
            {
                // Facets run from angle 90 - elevation to 270 - elevation. The first is shortened
                // to elevation % 7.5 so the rest fall on multiples of 7.5 from 90: elevation 20
                // gives a first facet from 70 to 75, then 75 to 82.5 and onward, the last one
                // ending at 250.
                int startAngle = 90,
                    endAngle = 270;

                float shade = 0.5f;

                int elevation = area.Elevation;

                float step = 7.5f,
                    angle = 90 - elevation;

                while (angle <= endAngle - elevation)
                {
                    // Fractional angles are truncated to whole keys, so 82.5 reads key 82.
                    int key = (int) (angle % 360);

                    PointF baseStart = (PointF) baseOutline[key],
                        tipStart = (PointF) tipOutline[key];

                    // The first facet starts at the top silhouette points instead of the sampled
                    // key.
                    if (angle == startAngle - elevation)
                    {
                        baseStart = baseTop;
                        tipStart = tipTop;
                    }

                    float span = step;

                    // Some facets are doubled to 15 degrees: at 30 past 90 when elevation is at
                    // most 30, at 75 past 90, and at 120 past 90 when elevation is above 30.
                    if ((angle - startAngle == 30 && elevation <= 30) || angle - startAngle == 75 ||
                        (angle - startAngle == 120 && elevation > 30))
                        span = 2 * step;

                    if (angle == startAngle - elevation && elevation % step != 0)
                        span = elevation % step;

                    // The end key is clamped to 270 - elevation, and the final facet ends at the
                    // bottom silhouette points.
                    int endKey = (angle + span > endAngle - elevation)
                        ? (endAngle - elevation) % 360
                        : (int) ((angle + span) % 360);

                    PointF baseEnd = (PointF) baseOutline[endKey],
                        tipEnd = (PointF) tipOutline[endKey];

                    if (angle + span >= endAngle - elevation)
                    {
                        baseEnd = baseBottom;
                        tipEnd = tipBottom;
                    }

                    var facet = new GraphicsPath();

                    facet.AddLine(baseStart, baseEnd);
                    facet.AddLine(baseEnd, tipEnd);

                    facet.AddLine(tipEnd, tipStart);
                    facet.AddLine(tipStart, baseStart);
                    // Shade rises with rel = angle - 90 and then falls: for elevation 0 to 30 it
                    // is 0.9166667 + 0.5 × rel / 180 up to rel 30 (about 1 there) and 1.0833334 -
                    // 0.5 × rel / 180 after; for other elevations, negative ones included, the
                    // turn is at rel 120, starting from 0.6666667. Elevation 0 at rel 90 gives
                    // about 0.83.
                    if (elevation >= 0 && elevation <= 30)
                        if (angle - startAngle <= 30)
                            shade = 0.9166667f + 0.5f * ((angle - startAngle) / 180);
                        else
                            shade = 1.0833334f - 0.5f * ((angle - startAngle) / 180);
                    else if (angle - startAngle <= 120)
                        shade = 0.6666667f + 0.5f * ((angle - startAngle) / 180);
                    else
                        shade = 1.3333334f - 0.5f * ((angle - startAngle) / 180);

                    // The shade passed to FillPathShaded here is never exactly 1.
                    if (shade == 1) shade -= 0.011111111f;
                    fill.FillPathShaded(facet, shade);

                    // The two additions together advance angle by span.
                    angle += span - step;
                    angle += step;
                }
            }

            Canvas2.LineFormat line = point.GetBorder();
            // The arrays take their size from the 361-entry tables and are filled in key order, so
            // AddCurve traces each ellipse in sequence.
            var basePoints = new PointF[baseOutline.Count];
            var tipPoints = new PointF[tipOutline.Count];

            for (int degree = 0; degree <= 360; degree++)
            {
                basePoints[degree] = (PointF) baseOutline[degree];
                tipPoints[degree] = (PointF) tipOutline[degree];
            }

            var baseCurve = new GraphicsPath();

            baseCurve.AddCurve(basePoints);

            var tipCurve = new GraphicsPath();

            tipCurve.AddCurve(tipPoints);

            // With a non-zero Rotation, positive length fills and outlines the tip ellipse at
            // shade 0.7 and passes baseOutline to DrawAngleCurve; negative length fills the base
            // ellipse at shade 0 and passes tipOutline; zero length fills only the base ellipse at
            // 0.7. With Rotation 0 each end is a straight line from its top point to its bottom
            // point.
            if (area.Rotation != 0)
                if (length > 0)
                {
                    fill.FillPathShaded(tipCurve, 0.7f);

                    line.DrawPath(tipCurve);
                    Charting16.SeriesLayout.DrawAngleCurve(context, point, bottomKey, topKey, baseOutline);
                }
                else if (length < 0)
                {
                    fill.FillPathShaded(baseCurve, 0);

                    line.DrawPath(baseCurve);
                    Charting16.SeriesLayout.DrawAngleCurve(context, point, bottomKey, topKey, tipOutline);
                }
                else
                {
                    fill.FillPathShaded(baseCurve, 0.7f);

                    line.DrawPath(baseCurve);
                }
            else
            {
                line.DrawLine(baseTop.X, baseTop.Y, baseBottom.X, baseBottom.Y);
                line.DrawLine(tipTop.X, tipTop.Y, tipBottom.X, tipBottom.Y);
            }

            // For non-zero length the silhouette lines join the two top points and the two bottom
            // points.
            if (length != 0)
            {
                line.DrawLine(baseTop.X, baseTop.Y, tipTop.X, tipTop.Y);
                line.DrawLine(baseBottom.X, baseBottom.Y, tipBottom.X, tipBottom.Y);
            }
        }

        /// <summary>
        /// Scans an outline table for its largest y (bottom) and smallest y (top) and returns them
        /// with their keys. Comparisons are strict, so among equal y values the first met in
        /// Hashtable enumeration order wins, and that order does not follow key order. For an empty
        /// table both points stay PointF.Empty and both keys 0.
        /// </summary>
        private static void FindExtremePoints(Hashtable outline, out PointF bottom, out PointF top,
            out int bottomKey, out int topKey)
        {
            bottom = PointF.Empty;
            top = PointF.Empty;

            bottomKey = 0;
            topKey = 0;

            var enumerator = outline.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var current = (PointF) enumerator.Value;

                // PointF.Empty stands for a point not yet set, so the first entry always takes
                // both roles before the comparisons start to matter.
                if (bottom == PointF.Empty || current.Y > bottom.Y)
                {
                    bottom = current;
                    bottomKey = (int) enumerator.Key;
                }

                if (top == PointF.Empty || current.Y < top.Y)
                {
                    top = current;
                    topKey = (int) enumerator.Key;
                }
            }
        }
    }
}
