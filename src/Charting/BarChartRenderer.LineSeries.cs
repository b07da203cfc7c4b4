/*
 * Draws line series on a bar chart area. PlotLineSeries turns each data point into a pixel
 * position from its category index and the value-axis scale. It draws the series line, drop lines
 * and error-bar positions, then makes a second pass over the points of related series to draw
 * high-low lines and up/down bars, and draws markers last. Date category axes are sent to
 * PlotValueAxisSeries, which places points by date-unit distance and keeps them in X order through
 * InsertPointSorted. Both plot methods return label records that DrawDataLabels hands one by one
 * to PositionDataLabel.
 */
namespace Charting {
    using acj;
    using Graphics2;
    using age;
    using App.Charting;
    using Categories;
    using App.Charts.Labels;
    using Config2;
    using ato;
    using App.Charting4;
    using bcj;
    using bdw;
    using bgq;
    using Units;
    using AxisRoles;
    using buw;
    using bxy;
    using Charting11;
    using cie;
    using cje;
    using Charting14;
    using cma;
    using Charting.Lines;
    using ErrorKinds;
    using l;
    using nc;
    using Stacking;
    using System;
    using System.Drawing;
    using System.Collections;
    using System.Drawing.Drawing2D;

    internal partial struct BarChartRenderer {
        /// <summary>
        /// With exactly two points this draws one segment through LineHelper.DrawLinePoints;
        /// otherwise it builds a GraphicsPath from every point and strokes it with a pen made from
        /// the point's border. Every entry in points must be a boxed PointF, because each one is
        /// cast directly.
        /// </summary>
        private static void DrawConnector(RenderContext context, ArrayList points, DataPoint point) {
            if (points.Count == 2) {
                LineHelper.DrawLinePoints(context, (PointF)points[0], (PointF)points[1], point.GetBorder());
            }
            else {
                GraphicsPath path = new GraphicsPath();
                PointF[] pointArray = ToPointArray(points);
                path.AddLines(pointArray);
                using (Pen pen = LineHelper.CreateLinePen(point.GetBorder())) {
                    context.imethod_18(pen, path);
                    pen.Dispose();
                }
            }
        }

        /// <summary>
        /// Does nothing unless FeatureFlags.atbg(8760) is true. Each point is compared with the
        /// last point kept, not with its direct neighbour. For (0,0),(0.5,0.5),(0.9,0.9),(1.5,1.5)
        /// the reference stays (0,0), so the middle two are dropped and the result is
        /// (0,0),(1.5,1.5).
        /// </summary>
        private static void RemoveCoincidentPoints(ref PointF[] points) {
            if (!FeatureFlags.atbg(8760)) return;
            PointF previous = PointF.Empty;
            if (points.Length > 0) previous = points[0];
            int removed = 0;
            for (int i = 1; i < points.Length; i++) {
                PointF current = points[i];
                // The check runs before a point is tested, so at least two points always remain.
                // With three points, one can be removed, and then 3 - 1 = 2 ends the loop. Input
                // of two or fewer points is left unchanged.
                if (points.Length - removed <= 2) break;
                if (Math.Abs(previous.X - current.X) < 1.0 && Math.Abs(previous.Y - current.Y) < 1.0) {
                    // Removed slots are marked with PointF.Empty, and the compaction pass below
                    // skips them.
                    points[i] = PointF.Empty;
                    removed++;
                }
                else
                    previous = points[i];
            }
            // Builds an array of exactly Length - removed entries and hands it back through the
            // ref parameter, so the caller's variable now points to the shorter array.
            if (removed > 0) {
                PointF[] compacted = new PointF[points.Length - removed];
                int index = 0;
                for (int j = 0; j < points.Length; j++)
                    if (!points[j].IsEmpty) {
                        compacted[index] = points[j];
                        index++;
                    }
                points = compacted;
            }
        }

        /// <summary>
        /// Returns at once when FeatureFlags.atbg(8764) is true. Entry i of points belongs to data
        /// point i of the series, which is why both plot methods add a null for each skipped point.
        /// Null entries draw nothing, and a marker is drawn only when dataPoint.GetMarker().zip()
        /// is true.
        /// </summary>
        internal static void DrawMarkers(RenderContext context, ChartSeries series, IList points, Rectangle bounds) {
            if (FeatureFlags.atbg(8764)) return;
            bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // Grows the rectangle by 1 px on each side, so (10,10,100,50) becomes (9,9,102,52).
            // Points sitting just past the plot edge still get their markers.
            bounds.Inflate(1, 1);
            for (int i = 0; i < points.Count; i++) {
                object item = points[i];
                if (item != null) {
                    DataPoint dataPoint = series.GetPoints().GetPoint(i);
                    PointF location = (PointF)item;
                    if (!(location.X < bounds.X) && !(location.Y < bounds.Y) && !(location.X > bounds.Right) && !(location.Y > bounds.Bottom) && dataPoint.GetMarker().zip())
                        LegendLayout.DrawMarker(context, location.X, location.Y, dataPoint.GetMarker(), dataPoint.GetMarker().MarkerSize, false);
                }
            }
        }

        /// <summary>
        /// Returns one object[] {seriesIndex, pointIndex, location, categoryAxis} for each drawn
        /// point of this series, which DrawDataLabels uses later. baseline is the pixel Y of
        /// baseValue. Points are spaced by category index across bounds.Width and placed vertically
        /// by their distance from baseValue.
        /// </summary>
        internal static ArrayList PlotLineSeries(RenderContext context, ChartSeries series, Rectangle bounds, float baseline, double baseValue, int pointCount) {
            ArrayList labelInfos = new ArrayList();
            ChartArea area = series.GetChartArea();
            // Passed to GetFilteredSeries together with the axis group to pick the related series
            // for the high-low and up/down pass.
            ChartType[] types = {ChartType.Column, ChartType.Bar};
            AxisGroup group = series.GetAxisGroup();
            Axis categoryAxis;
            Axis valueAxis;
            // Series on BottomLeft use the primary axis pair; any other group uses the secondary
            // pair.
            if (group == AxisGroup.BottomLeft) {
                categoryAxis = area.GetPrimaryCategoryAxis();
                valueAxis = area.GetPrimaryValueAxis();
            }
            else {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
            }
            // A Date category axis places points by date distance instead of by index, so that
            // case is handled entirely by PlotValueAxisSeries. baseValue is narrowed to float on
            // the way.
            if (categoryAxis.CategoryType == AxisCategoryType.Date) return PlotValueAxisSeries(context, series, bounds, baseline, (float)baseValue);
            SeriesCollection collection = area.GetSeriesCollection();
            // GapWidth is a percentage turned into a fraction, so 150 becomes 1.5. Up/down bars
            // are later step / (1 + gap) wide, which is 40% of a category step here.
            float gap = series.GapWidth / 100f;
            // Max, min and base all go through ToLogValue together on a logarithmic axis, so the
            // subtractions below compare values on one scale.
            double maxValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MaxValue) : valueAxis.MaxValue;
            double minValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MinValue) : valueAxis.MinValue;
            baseValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(baseValue) : baseValue;
            bool hasDropLines = series.HasDropLines;
            LineStyle dropLineStyle = series.GetDropLineStyle();
            LineStyle highLowLineStyle = series.GetHighLowLineStyle();
            BarFill downBarFill = series.GetDownBarsFill();
            BarFill upBarFill = series.GetUpBarsFill();
            int intervals = 0;
            int categoryCount = pointCount;
            // When categoryAxis.yob is set, the category count comes from the axis MaxValue,
            // truncated, instead of from pointCount.
            if (categoryAxis.yob) categoryCount = (int)categoryAxis.MaxValue;
            // When points sit on the tick marks (not between categories and no data table), n
            // categories span n - 1 intervals, so the first and last points reach both edges. A
            // single category would give 0, which is forced to 1 to avoid dividing by zero below.
            // Otherwise there are n intervals and each point is shifted by half a step.
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) {
                intervals = categoryCount - 1;
                if (intervals == 0) intervals = 1;
            }
            else
                intervals = categoryCount;
            // For a width of 400 and 5 categories, step is 100 on ticks, giving offsets 1, 101, …,
            // 401. Between categories it is 80, giving offsets 41, 121, and so on.
            double step = (double)bounds.Width / intervals;
            ArrayList seriesPoints = new ArrayList();
            ArrayList markerPoints = new ArrayList();
            IList related = collection.GetFilteredSeries(group, types);
            for (int s = 0; s < related.Count; s++) {
                ChartSeries other = (ChartSeries)related[s];
                // When the area isolates series, only this series is processed. When this series
                // has neither up/down bars nor high-low lines, other series are skipped too,
                // because they are only gathered for that second pass.
                if (area.IsSeriesIsolated() && !other.Equals(series) || !series.HasUpDownBars && !series.HasHighLowLines() && !other.Equals(series)) continue;
                int seriesIndex = other.GetIndex();
                Pen pen = null;
                ArrayList points = new ArrayList();
                PointCollection dataPoints = other.GetPoints();
                for (int i = 0; i < pointCount; i++) {
                    DataPoint point = dataPoints.GetPoint(i);
                    // A missing point, one whose imethod_0() is true, or an error point adds a
                    // null placeholder. This keeps points[i] aligned with point i for the second
                    // pass and for markerPoints.
                    if (point == null || point.imethod_0() || point.IsError()) {
                        points.Add(null);
                        if (other.Equals(series)) markerPoints.Add(null);
                    }
                    else {
                        // The pen is rebuilt from each valid point's border and the old one
                        // disposed, so the line is drawn with the pen of the last valid point.
                        if (pen != null) pen.Dispose();
                        pen = LineHelper.CreateLinePen(point.GetBorder());
                        // The offset uses step cast to float plus a fixed 1 px. Between categories
                        // it also gets half a step, which centres the point in its slot.
                        double offset = (float)step * i + 1f;
                        if (categoryAxis.AxisBetweenCategories || area.IsDataTableShown) offset += (float)(step / 2.0);
                        float x;
                        // With the category plot order reversed, the offset is measured from the
                        // right edge instead of the left.
                        if (categoryAxis.IsPlotOrderReversed) x = (float)(bounds.X + bounds.Width - offset);
                        else x = (float)(bounds.X + offset);
                        double y = baseline;
                        double value = point.YValue;
                        // Scales the value's distance from baseValue by the axis span and the plot
                        // height. With min 0, max 100, base 0, a height of 200 and a value of 25,
                        // delta is 25 / 100 * 200 = 50. y then becomes baseline - 50, because
                        // screen Y grows downward.
                        double delta = ((valueAxis.IsLogarithmic ? ChartMath.ToLogValue(value) : value) - baseValue) / (maxValue - minValue) * bounds.Height;
                        ErrorBar errorBar = series.GetYErrorBar();
                        // The error bar settings always come from this series, but SetPosition runs only
                        // for this series; the other series just reach this code.
                        if (errorBar != null && errorBar.DisplayType != DisplayMode.None) {
                            PointF origin = new PointF(x, baseline);
                            double minus = 0;
                            double plus = 0;
                            float minusLength = 0;
                            float plusLength = 0;
                            if (errorBar != null) {
                                switch (errorBar.Type) {
                                    case ErrorBarType.Value: {
                                        double amount = errorBar.MinusValue.Count > i ? errorBar.GetNumericValue(errorBar.MinusValue[i]) : 0;
                                        minus = amount;
                                        amount = errorBar.PlusValue.Count > i ? errorBar.GetNumericValue(errorBar.PlusValue[i]) : 0;
                                        plus = amount;
                                        break;
                                    }
                                    case ErrorBarType.Point:
                                        minus = errorBar.Amount;
                                        plus = minus;
                                        break;
                                    case ErrorBarType.Percentage:
                                        minus = errorBar.Amount * Math.Abs(value) / 100;
                                        plus = minus;
                                        break;
                                }
                                minusLength = (float)minus / (float)(maxValue - minValue) * (float)bounds.Height;
                                plusLength = (float)plus / (float)(maxValue - minValue) * (float)bounds.Height;
                                // Moves the error-bar origin from the baseline to the point's own
                                // Y, in the same direction the point itself is moved below.
                                if (!valueAxis.IsPlotOrderReversed) origin.Y -= (float)delta;
                                else origin.Y += (float)delta;
                            }
                            if (other.Equals(series)) errorBar.SetPosition(origin, minusLength, plusLength);
                        }
                        // On a reversed value axis, delta is added, so larger values appear lower
                        // on the screen.
                        if (!valueAxis.IsPlotOrderReversed) y -= delta;
                        else y += delta;
                        PointF location = new PointF(x, (float)y);
                        points.Add(location);
                        // Drop lines, markers and label records belong only to the series being
                        // drawn; the other series only add positions for the second pass.
                        if (other.Equals(series)) {
                            if (hasDropLines) LineHelper.DrawLine(context, x, (float)y, x, baseline, dropLineStyle);
                            markerPoints.Add(location);
                            labelInfos.Add(new object[] {seriesIndex, i, location, categoryAxis});
                        }
                    }
                }
                if (other.Equals(series)) {
                    // If no point was valid, no pen was created, so the series-level line format
                    // is used instead.
                    if (pen == null) pen = LineHelper.CreateLinePen(other.GetLineFormat());
                    // DrawLine receives the full list, including the null placeholders for skipped
                    // points.
                    DrawLine(context, series, points, pen, bounds);
                }
                if (pen != null) pen.Dispose();
                // seriesPoints holds one list per processed series, in the order of related. Its
                // first and last lists supply the open and close values for up/down bars.
                seriesPoints.Add(points);
            }
            // The second pass works per point index across all gathered series. It finds the
            // largest and smallest screen Y (maxY is the larger pixel value) and the Y from the
            // first list (open) and the last list (close). With only one list, the index is 0 for
            // both, so close is never set and no up/down bar is drawn.
            for (int i = 0; i < pointCount; i++) {
                bool hasFirst = false;
                bool hasRange = false;
                float maxY = 0, minY = 0, x = 0;
                bool hasOpen = false;
                bool hasClose = false;
                float openY = 0, closeY = 0;
                for (int s = 0; s < seriesPoints.Count; s++) {
                    ArrayList points = (ArrayList)seriesPoints[s];
                    if (points.Count > i && points[i] != null) {
                        PointF location = (PointF)points[i];
                        x = location.X;
                        // The first valid Y sets maxY, the second orders the pair into maxY and
                        // minY, and later ones widen the range. x takes the X of the last series
                        // that has a valid point at this index.
                        if (!hasFirst) {
                            maxY = location.Y;
                            hasFirst = true;
                        }
                        else if (!hasRange)
                            if (maxY < location.Y) {
                                minY = maxY;
                                maxY = location.Y;
                                hasRange = true;
                            }
                            else {
                                minY = location.Y;
                                hasRange = true;
                            }
                        else {
                            if (maxY < location.Y) maxY = location.Y;
                            if (minY > location.Y) minY = location.Y;
                        }
                        if (s == 0) {
                            openY = location.Y;
                            hasOpen = true;
                        }
                        else if (s == seriesPoints.Count - 1) {
                            closeY = location.Y;
                            hasClose = true;
                        }
                    }
                }
                // A high-low line needs at least two series with a point at this index. x is
                // passed by ref for both ends, so clamping one end moves the other end too.
                if (series.HasHighLowLines())
                    if (hasFirst)
                        if (hasRange && ClipValuesToRect(valueAxis.GetMajorTickLength(), bounds, ref x, ref maxY, ref x, ref minY)) LineHelper.DrawLine(context, x, maxY, x, minY, highLowLineStyle);
                // The bar is step / (1 + gap) truncated to whole pixels and centred on x. With
                // step 80, gap 1.5 and x 121, it is 32 px wide starting at 105. When openY <=
                // closeY the box runs down from openY and uses upBarFill; otherwise it starts at
                // closeY and uses downBarFill. Either way the height is never negative.
                if (series.HasUpDownBars)
                    if (hasOpen)
                        if (hasClose) {
                            int barWidth = (int)(step / (1 + gap));
                            RectangleF rect = new RectangleF();
                            if (openY <= closeY) {
                                rect.Width = barWidth;
                                rect.Height = closeY - openY;
                                rect.X = x - rect.Width / 2;
                                rect.Y = openY;
                                DrawFilledBox(context, upBarFill, rect);
                            }
                            else {
                                rect.Width = barWidth;
                                rect.Height = openY - closeY;
                                rect.X = x - rect.Width / 2;
                                rect.Y = closeY;
                                DrawFilledBox(context, downBarFill, rect);
                            }
                        }
            }
            // Markers are drawn after the line, high-low lines and bars, so they paint over them.
            DrawMarkers(context, series, markerPoints, bounds);
            return labelInfos;
        }

        /// <summary>
        /// The margin is 1.5 times lineWidth, which the callers fill with the major tick length. It
        /// returns false when both ends lie more than the margin beyond the same side. Otherwise
        /// each coordinate is clamped to at most the margin outside the bounds. With a tick length
        /// of 4, the margin is 6; for bounds Y from 10 to 210, y1 = 300 with y2 = 150 is kept and
        /// y1 becomes 216.
        /// </summary>
        private static bool ClipValuesToRect(int lineWidth, Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2) {
            float margin = 0;
            // When FeatureFlags.atbg(8772) is true, the margin stays 0, nothing is rejected, and
            // x1 is left alone. x2, y1 and y2 are still clamped to the exact edges.
            if (!FeatureFlags.atbg(8772)) {
                margin = lineWidth * 1.5f;
                if (x1 + margin <= bounds.X && x2 + margin <= bounds.X || x1 - margin >= bounds.Right && x2 - margin >= bounds.Right) return false;
                if (y1 + margin <= bounds.Y && y2 + margin <= bounds.Y || y1 - margin >= bounds.Bottom && y2 - margin >= bounds.Bottom) return false;
                if (x1 + margin < bounds.X) x1 = bounds.X - margin;
                if (x1 - margin > bounds.Right) x1 = bounds.Right + margin;
            }
            if (x2 + margin < bounds.X) x2 = bounds.X - margin;
            if (x2 - margin > bounds.Right) x2 = bounds.Right + margin;
            if (y1 + margin < bounds.Y) y1 = bounds.Y - margin;
            if (y1 - margin > bounds.Bottom) y1 = bounds.Bottom + margin;
            if (y2 + margin < bounds.Y) y2 = bounds.Y - margin;
            if (y2 - margin > bounds.Bottom) y2 = bounds.Bottom + margin;
            return true;
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(8776) is true. Otherwise it unpacks each record built by
        /// the plot methods. The label width limit is area.Width times ChartMath.zcn, truncated to
        /// an int.
        /// </summary>
        internal static void DrawDataLabels(RenderContext context, ChartArea area, ArrayList labelInfos) {
            if (FeatureFlags.atbg(8776)) return;
            for (int i = 0; i < labelInfos.Count; i++) {
                object[] info = (object[])labelInfos[i];
                int seriesIndex = (int)info[0];
                int pointIndex = (int)info[1];
                PointF location = (PointF)info[2];
                Axis axis = (Axis)info[3];
                int maxWidth = (int)(area.Width * ChartMath.zcn);
                PositionDataLabel(context, axis, seriesIndex, pointIndex, location, maxWidth);
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(8780) is true. Otherwise it measures the label, picks its
        /// top-left corner from the position and the gap to the point, stores the rounded rectangle
        /// on label.GetSeries(), and draws the label into the resulting DrawBounds.
        /// </summary>
        internal static void PositionDataLabel(RenderContext context, Axis axis, int seriesIndex, int pointIndex, PointF location, int maxWidth) {
            if (FeatureFlags.atbg(8780)) return;
            SeriesCollection collection = axis.GetChartArea().GetSeriesCollection();
            ChartSeries series = collection.SeriesAt(seriesIndex);
            DataPoint point = series.GetPoints().GetPoint(pointIndex);
            DataLabel label = point.GetDataLabel();
            SizeF size = DataLabelLayout.MeasureLabel(context, axis, collection, seriesIndex, pointIndex, maxWidth);
            // The gap is 4 px plus half the marker, or half of DrawnSize for high-low types. A marker
            // size of 7 gives 4 + (int)3.5 = 7.
            float x = 0, y = 0, offset = 4;
            if (series.Type == ChartType.HighLowClose || series.Type == ChartType.HighLowOpenClose)
                offset += point.DrawnSize / 2f;
            else if (point.GetMarker().MarkerStyle != MarkerStyle.None)
                offset += (int)(point.GetMarker().MarkerSize / 2f);
            LabelPosition position = label.GetPosition();
            // A label without its own position uses the default that GetLabelPositionCategory
            // returns for the series' chart type.
            if (position == LabelPosition.None) position = DataLabelLayout.GetLabelPositionCategory(collection[seriesIndex].Type);
            // Center ignores the gap. The default branch puts the label to the right and centres
            // it vertically. For a point at (100,50), a size of 40x12 and a gap of 7, that gives x
            // = 107 and y = 44. A shown legend key pushes it further by LegendKeyPadding. Top adds
            // the gap and padding to y, and Bottom subtracts the label height, gap and padding.
            switch (position) {
                case LabelPosition.Center:
                    x = location.X - size.Width / 2;
                    y = location.Y - size.Height / 2;
                    break;
                default:
                    x = location.X + offset;
                    y = location.Y - size.Height / 2;
                    if (label.IsLegendKeyShown) x += DataLabelLayout.LegendKeyPadding;
                    break;
                case LabelPosition.Bottom:
                    x = location.X - size.Width / 2;
                    y = location.Y - size.Height - offset;
                    y -= DataLabelLayout.LegendKeyPadding;
                    break;
                case LabelPosition.Top:
                    x = location.X - size.Width / 2;
                    y = location.Y + offset;
                    y += DataLabelLayout.LegendKeyPadding;
                    break;
                case LabelPosition.Left:
                    x = location.X - size.Width - offset;
                    y = location.Y - size.Height / 2;
                    if (label.IsLegendKeyShown) x -= DataLabelLayout.LegendKeyPadding;
                    break;
            }
            // The rectangle is rounded into yqb before UpdateDrawBounds() runs, and DrawBounds is read only after
            // that; keep this order.
            label.GetSeries().yqb = new Rectangle(ChartMath.RoundToInt(x), ChartMath.RoundToInt(y), ChartMath.RoundUp(size.Width), ChartMath.RoundUp(size.Height));
            label.GetSeries().UpdateDrawBounds();
            DataLabelLayout.DrawLabelInRectangle(context, axis, collection, seriesIndex, pointIndex, label.GetSeries().DrawBounds);
        }

        /// <summary>
        /// Does the same work as PlotLineSeries, but for a Date category axis. Each category is an
        /// integer date snapped to its base-unit period, and its X comes from how many base units
        /// it lies after the axis minimum. The loop runs over the collected categories rather than
        /// pointCount.
        /// </summary>
        private static ArrayList PlotValueAxisSeries(RenderContext context, ChartSeries series, Rectangle bounds, float baseline, double baseValue) {
            ArrayList labelInfos = new ArrayList();
            ChartArea area = series.GetChartArea();
            ChartType[] types = {ChartType.Column, ChartType.Bar};
            AxisGroup group = series.GetAxisGroup();
            SeriesCollection collection = area.GetSeriesCollection();
            float gap = series.GapWidth / 100f;
            Axis categoryAxis, valueAxis;
            ArrayList categories = null;
            if (group == AxisGroup.BottomLeft) {
                categoryAxis = area.GetPrimaryCategoryAxis();
                valueAxis = area.GetPrimaryValueAxis();
                // CollectCategoryIndices reads the first or second series group to match the axis
                // group. Each entry must print as an integer, because it is parsed with int.Parse
                // below.
                categories = AxisScaleHelper.CollectCategoryIndices(area.GetSeriesCollection().GetFirstGroup(), series.GetChartArea().vmethod_0());
            }
            else {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
                categories = AxisScaleHelper.CollectCategoryIndices(area.GetSeriesCollection().GetSecondGroup(), series.GetChartArea().vmethod_0());
            }
            double maxValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MaxValue) : valueAxis.MaxValue;
            double minValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MinValue) : valueAxis.MinValue;
            baseValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(baseValue) : baseValue;
            bool hasDropLines = series.HasDropLines;
            LineStyle dropLineStyle = series.GetDropLineStyle();
            LineStyle highLowLineStyle = series.GetHighLowLineStyle();
            BarFill downBarFill = series.GetDownBarsFill();
            BarFill upBarFill = series.GetUpBarsFill();
            int categoryCount = categories.Count;
            DateUnit baseUnit = categoryAxis.BaseUnitScale;
            int minDate = (int)categoryAxis.MinValue;
            int maxDate = (int)categoryAxis.MaxValue;
            int intervals = 0;
            // intervals is the number of base units between the axis min and max dates. With a
            // base of days, min 100 and max 130, that is 30 on ticks, or 31 when points sit
            // between categories. A span of 0 is forced to 1 in the first case.
            if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) {
                intervals = AxisLabelLayout.GetUnitDifference(baseUnit, maxDate, minDate, series.GetChartArea().vmethod_0());
                if (intervals == 0) intervals = 1;
            }
            else
                intervals = AxisLabelLayout.GetUnitDifference(baseUnit, maxDate, minDate, series.GetChartArea().vmethod_0()) + 1;
            double step = (double)bounds.Width / intervals;
            float barWidth = 0;
            ArrayList seriesPoints = new ArrayList();
            ArrayList markerPoints = new ArrayList();
            IList related = collection.GetFilteredSeries(group, types);
            for (int s = 0; s < related.Count; s++) {
                ChartSeries other = (ChartSeries)related[s];
                if (area.IsSeriesIsolated() && !other.Equals(series) || !series.HasUpDownBars && !series.HasHighLowLines() && !other.Equals(series)) continue;
                int seriesIndex = other.GetIndex();
                Pen pen = null;
                ArrayList points = new ArrayList();
                for (int i = 0; i < categoryCount; i++) {
                    DataPoint point = other.GetPoints().GetPoint(i);
                    if (point == null || point.imethod_0() || point.IsError()) {
                        points.Add(null);
                        if (other.Equals(series)) markerPoints.Add(null);
                    }
                    else {
                        if (pen != null) pen.Dispose();
                        pen = LineHelper.CreateLinePen(point.GetBorder());
                        // Snaps the date to the start of its base-unit period, then counts base
                        // units from minDate. There is no fixed 1 px offset here, unlike
                        // PlotLineSeries.
                        int date = int.Parse(categories[i].ToString());
                        date = AxisLabelLayout.GetPeriodStart(baseUnit, date, series.GetChartArea().vmethod_0());
                        int index = AxisLabelLayout.GetUnitDifference(baseUnit, date, minDate, series.GetChartArea().vmethod_0());
                        float offset = (float)(step * index);
                        // barWidth is the pixel width of one major unit starting at this date. The
                        // date is moved forward by MajorUnit in MajorUnitScale, and the distance
                        // is measured back in base units times step. It is overwritten at every
                        // valid point of every series, so all up/down bars use the last value
                        // computed.
                        barWidth = (float)(step * AxisLabelLayout.GetUnitDifference(baseUnit, AxisLabelLayout.AddDateUnits(categoryAxis.BaseUnitScale, categoryAxis.MajorUnitScale, (int)categoryAxis.MajorUnit, date, series.GetChartArea().vmethod_0()), date, series.GetChartArea().vmethod_0()));
                        if (categoryAxis.AxisBetweenCategories || area.IsDataTableShown) offset += (float)(step / 2);
                        float x;
                        if (categoryAxis.IsPlotOrderReversed) x = bounds.X + bounds.Width - offset;
                        else x = bounds.X + offset;
                        float y = baseline;
                        float value = (float)point.YValue;
                        float delta = (float)(((valueAxis.IsLogarithmic ? ChartMath.ToLogValue(value) : value) - baseValue) / (maxValue - minValue) * bounds.Height);
                        ErrorBar errorBar = series.GetYErrorBar();
                        if (errorBar != null && errorBar.DisplayType != DisplayMode.None) {
                            PointF origin = new PointF(x, baseline);
                            double minus = 0;
                            double plus = 0;
                            float minusLength = 0;
                            float plusLength = 0;
                            if (errorBar != null) {
                                switch (errorBar.Type) {
                                    case ErrorBarType.Value: {
                                        double amount = errorBar.MinusValue.Count > i ? errorBar.GetNumericValue(errorBar.MinusValue[i]) : 0;
                                        minus = amount;
                                        amount = errorBar.PlusValue.Count > i ? errorBar.GetNumericValue(errorBar.PlusValue[i]) : 0;
                                        plus = amount;
                                        break;
                                    }
                                    case ErrorBarType.Point:
                                        minus = errorBar.Amount;
                                        plus = minus;
                                        break;
                                    case ErrorBarType.Percentage:
                                        minus = errorBar.Amount * Math.Abs(value) / 100;
                                        plus = minus;
                                        break;
                                }
                                minusLength = (float)minus / (float)(maxValue - minValue) * (float)bounds.Height;
                                plusLength = (float)plus / (float)(maxValue - minValue) * (float)bounds.Height;
                                if (!valueAxis.IsPlotOrderReversed) origin.Y -= delta;
                                else origin.Y += delta;
                            }
                            if (other.Equals(series)) errorBar.SetPosition(origin, minusLength, plusLength);
                        }
                        if (!valueAxis.IsPlotOrderReversed) y -= delta;
                        else y += delta;
                        PointF location = new PointF(x, y);
                        // Instead of appending, the point is inserted by X so the line runs in
                        // screen order even when the categories are not in date order.
                        if (points.Count == 0) points.Add(location);
                        else InsertPointSorted(location, points, categoryAxis.IsPlotOrderReversed);
                        if (other.Equals(series)) {
                            if (hasDropLines) LineHelper.DrawLine(context, x, y, x, baseline, dropLineStyle);
                            markerPoints.Add(location);
                            labelInfos.Add(new object[] {seriesIndex, i, location, categoryAxis});
                        }
                    }
                }
                if (other.Equals(series)) {
                    if (pen == null) pen = LineHelper.CreateLinePen(other.GetLineFormat());
                    DrawLine(context, series, points, pen, bounds);
                }
                if (pen != null) pen.Dispose();
                seriesPoints.Add(points);
            }
            for (int i = 0; i < categoryCount; i++) {
                bool hasFirst = false;
                bool hasRange = false;
                float maxY = 0, minY = 0, x = 0;
                bool hasOpen = false;
                bool hasClose = false;
                float openY = 0, closeY = 0;
                for (int s = 0; s < seriesPoints.Count; s++) {
                    ArrayList points = (ArrayList)seriesPoints[s];
                    if (points.Count > i && points[i] != null) {
                        PointF location = (PointF)points[i];
                        x = location.X;
                        if (!hasFirst) {
                            maxY = location.Y;
                            hasFirst = true;
                        }
                        else if (!hasRange)
                            if (maxY < location.Y) {
                                minY = maxY;
                                maxY = location.Y;
                                hasRange = true;
                            }
                            else {
                                minY = location.Y;
                                hasRange = true;
                            }
                        else {
                            if (maxY < location.Y) maxY = location.Y;
                            if (minY > location.Y) minY = location.Y;
                        }
                        if (s == 0) {
                            openY = location.Y;
                            hasOpen = true;
                        }
                        else if (s == seriesPoints.Count - 1) {
                            closeY = location.Y;
                            hasClose = true;
                        }
                    }
                }
                if (series.HasHighLowLines())
                    if (hasFirst)
                        if (hasRange && ClipValuesToRect(valueAxis.GetMajorTickLength(), bounds, ref x, ref maxY, ref x, ref minY)) LineHelper.DrawLine(context, x, maxY, x, minY, highLowLineStyle);
                if (series.HasUpDownBars)
                    if (hasOpen)
                        if (hasClose) {
                            // Same up/down bar layout as in PlotLineSeries, except the width comes
                            // from the major-unit barWidth instead of the category step.
                            int barPixels = (int)(barWidth / (1 + gap));
                            RectangleF rect = new RectangleF();
                            if (openY <= closeY) {
                                rect.Width = barPixels;
                                rect.Height = closeY - openY;
                                rect.X = x - rect.Width / 2;
                                rect.Y = openY;
                                DrawFilledBox(context, upBarFill, rect);
                            }
                            else {
                                rect.Width = barPixels;
                                rect.Height = openY - closeY;
                                rect.X = x - rect.Width / 2;
                                rect.Y = closeY;
                                DrawFilledBox(context, downBarFill, rect);
                            }
                        }
            }
            DrawMarkers(context, series, markerPoints, bounds);
            return labelInfos;
        }

        /// <summary>
        /// Returns without inserting anything when FeatureFlags.atbg(8788) is true, so the point is
        /// then missing from the list. Both branches keep non-null points in ascending X order.
        /// </summary>
        private static void InsertPointSorted(PointF point, ArrayList points, bool reversed) {
            if (FeatureFlags.atbg(8788)) return;
            bool inserted = false;
            // Reversed: scans from the front, skipping nulls, and inserts before the first point
            // whose X is not less than the new one. For [10, 30], inserting 20 gives [10, 20, 30],
            // and an equal X goes before the existing point. If nothing matches, the point is
            // appended.
            if (reversed) {
                for (int i = 0; i <= points.Count - 1; i++) {
                    if (points[i] != null) {
                        PointF existing = (PointF)points[i];
                        if (!(point.X > existing.X)) {
                            points.Insert(i, point);
                            inserted = true;
                            break;
                        }
                    }
                }
                if (!inserted) points.Add(point);
            }
            else {
                // Forward: scans from the back and inserts after the last point whose X is not
                // greater than the new one, so an equal X goes after it. A null met first also
                // stops the scan, and the point goes right after that null. If nothing matches,
                // the point goes to the front.
                for (int i = points.Count - 1; i >= 0; i--) {
                    if (points[i] != null) {
                        PointF existing = (PointF)points[i];
                        if (!(point.X < existing.X)) {
                            if (i == points.Count - 1) points.Add(point);
                            else points.Insert(i + 1, point);
                            inserted = true;
                            break;
                        }
                    }
                    else {
                        if (i == points.Count - 1) points.Add(point);
                        else points.Insert(i + 1, point);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted) points.Insert(0, point);
            }
        }
    }
}
