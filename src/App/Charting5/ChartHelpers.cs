using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using AxisRoles;
using ErrorKinds;
using Graphics2;
using Stacking;

namespace App.Charting5
{
    /// <summary>
    /// Bubble series of the modern chart engine: draws the bubbles of a series (each sized against
    /// the largest bubble value, with its X and Y error bars placed) and widens the axis limits and
    /// label spacing so the bubbles fit inside the plot. The twin of the legacy
    /// Charting3.BubbleChartRenderer.
    /// </summary>
    internal struct ChartHelpers
    {
        #region -=-=-=-=-=-=-=- DoBubblePoints -=-=-=-=-=-=-=-

        /// <summary>
        /// Draws the first pointCount points of one series and returns one object[4] per drawn
        /// bubble: series index, point index, centre and X axis. Points that are skipped or not
        /// drawn get no entry.
        /// </summary>
        internal static ArrayList BuildErrorBars(RenderContext context, SeriesModel.Series2 series, Rectangle bounds, float baseY, double baseValue, int pointCount)
        {
            // The graphics state taken here is restored before returning, so the calls below do
            // not leak into later drawing.
            GraphicsState state = context.SaveState();
            context.imethod_50();
            context.ibn(bounds);
            ChartModel2.ChartArea area = series.GetChartArea();
            AxisGroup axisGroup = series.GetAxisGroup();
            Charting18.Axis xAxis;
            Charting18.Axis yAxis;

            // The series' axis group picks the axis pair, so a secondary-group series is placed by
            // the secondary axes.
            if (axisGroup == AxisGroup.Primary)
            {
                xAxis = area.GetCategoryAxis();
                yAxis = area.GetValueAxis();
            }
            else
            {
                xAxis = area.GetSecondaryCategoryAxis();
                yAxis = area.GetSecondaryValueAxis();
            }

            SeriesList.SeriesCollection allSeries = area.GetSeriesCollection();
            double yMin = yAxis.IsLogarithmic ? Math.Log10(yAxis.MinValue) : yAxis.MinValue;
            double yMax = yAxis.IsLogarithmic ? Math.Log10(yAxis.MaxValue) : yAxis.MaxValue;
            baseValue = yAxis.IsLogarithmic ? Math.Log10(baseValue) : baseValue;

            double xMin = xAxis.IsLogarithmic ? Math.Log10(xAxis.MinValue) : xAxis.MinValue;
            double xMax = xAxis.IsLogarithmic ? Math.Log10(xAxis.MaxValue) : xAxis.MaxValue;

            double xScale = bounds.Width / (xMax - xMin);
            double maxBubbleValue = GetMaxBubbleValue(allSeries);
            int seriesIndex = series.GetIndex();
            ArrayList result = new ArrayList();

            PointStore.DataPointCollection points = series.GetPoints();

            for (int index = 0; index < pointCount; index++)
            {
                DataPoints2.DataPoint point = points.GetAt(index);
                if (point != null && !point.imethod_0())
                {
                    // Points outside the current axis limits are skipped, not clipped, so a bubble
                    // whose centre is off the plot is never drawn, even when part of it would
                    // show.
                    if (point.imethod_2() || point.YValue > yAxis.MaxValue || point.YValue < yAxis.MinValue || point.XValue > xAxis.MaxValue || point.XValue < xAxis.MinValue)
                        continue;

                    double x = (float)xScale * ((xAxis.IsLogarithmic ? Math.Log10(point.XValue) : point.XValue) - xMin);
                    // On a reversed X axis the offset is measured from the right edge. With X=10,
                    // Width=200, limits 0..100 and XValue 25, the offset is 50, so x is 60
                    // normally and 160 reversed.
                    if (xAxis.IsPlotOrderReversed)
                        x = bounds.X + bounds.Width - x;
                    else
                        x = bounds.X + x;

                    double y = baseY;
                    // The offset is measured from baseValue, not from yMin, because the caller's
                    // baseY is the pixel row of that base value. With limits 0..50, Height 300 and
                    // YValue 20 above a base of 0, the offset is 120 pixels.
                    double yOffset = ((yAxis.IsLogarithmic ? Math.Log10(point.YValue) : (double)point.YValue) - baseValue) / (yMax - yMin) * bounds.Height;
                    ErrorBars.ErrorBar xErrorBar = series.GetXErrorBars();
                    PointF errorOrigin = new PointF((float)x, baseY);
                    // The origin is moved up or down to the bubble centre before any error bar is
                    // drawn, following the Y axis direction.
                    if (!yAxis.IsPlotOrderReversed) errorOrigin.Y -= (float)yOffset; else errorOrigin.Y += (float)yOffset;

                    double minus = 0, plus = 0;
                    float minusLength = 0, plusLength = 0;
                    if (xErrorBar != null)
                    {
                        switch (xErrorBar.Type)
                        {
                            case ErrorBarType.Custom:
                                // A custom list shorter than the point index gives zero on that
                                // side, so missing entries draw no bar rather than failing.
                                minus = xErrorBar.MinusValue.Count > index
                                    ? xErrorBar.ToNumber(xErrorBar.MinusValue[index])
                                    : 0;
                                plus = xErrorBar.PlusValue.Count > index
                                    ? xErrorBar.ToNumber(xErrorBar.PlusValue[index])
                                    : 0;
                                break;

                            case ErrorBarType.FixedValue:
                                minus = plus = xErrorBar.Amount;
                                break;

                            case ErrorBarType.Percentage:
                                // The percentage is of the absolute value. An Amount of 10 on
                                // XValue -50 gives 5 on each side.
                                minus = plus = (xErrorBar.Amount * Math.Abs((double)point.XValue)) / 100;
                                break;
                        }
                        // These convert data units to pixels. A plus of 5 on a 0..100 axis that is
                        // 200 pixels wide is 10 pixels.
                        minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                        plusLength = (float)(plus / (xMax - xMin) * bounds.Width);

                        xErrorBar.AddSegment(errorOrigin, minusLength, plusLength);
                    }

                    ErrorBars.ErrorBar yErrorBar = series.GetYErrorBars();
                    // These are reset so values from the X bar never carry into the Y bar.
                    minus = 0; plus = 0;
                    minusLength = 0; plusLength = 0;
                    if (yErrorBar != null)
                    {
                        switch (yErrorBar.Type)
                        {
                            case ErrorBarType.Custom:
                                minus = yErrorBar.MinusValue.Count > index
                                    ? yErrorBar.ToNumber(yErrorBar.MinusValue[index])
                                    : 0;
                                plus = yErrorBar.PlusValue.Count > index
                                    ? yErrorBar.ToNumber(yErrorBar.PlusValue[index])
                                    : 0;
                                break;

                            case ErrorBarType.FixedValue:
                                minus = plus = yErrorBar.Amount;
                                break;

                            case ErrorBarType.Percentage:
                                minus = plus = (yErrorBar.Amount * Math.Abs((double)point.YValue)) / 100;
                                break;
                        }
                        minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                        plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                        yErrorBar.AddSegment(errorOrigin, minusLength, plusLength);
                    }

                    // Screen Y grows downward, so on a normal axis a value above the base moves
                    // the centre up.
                    if (!yAxis.IsPlotOrderReversed) y -= yOffset; else y += yOffset;
                    PointF center = new PointF((float)x, (float)y);

                    float diameter = 0;
                    // The base size is an eighth of the plot's short side, truncated to int here.
                    // DrawBubble returning false means nothing was drawn, so the point gets no
                    // result entry and its stored diameter is left unchanged.
                    if (!DrawBubble(context, center, series, point, maxBubbleValue, (int)GetRectangleBaseSize(bounds), ref diameter))
                        continue;

                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = index;
                    entry[2] = center;
                    entry[3] = xAxis;

                    // The drawn width is stored on the point so later code can use the real bubble
                    // size.
                    point.DrawnSize = diameter;
                    result.Add(entry);
                }
            }

            context.RestoreState(state);
            return result;
        }

        /// <summary>
        /// Returns false without drawing when the value is zero, or negative while negative bubbles
        /// are hidden. Otherwise it fills and outlines the bubble, sets diameter and returns true.
        /// </summary>
        private static bool DrawBubble(RenderContext context, PointF center, SeriesModel.Series2 series, DataPoints2.DataPoint point, double maxBubbleValue, int baseSize, ref float diameter)
        {
            double bubbleValue = point.GetBubbleSize();
            float scale = series.BubbleScale / 100f;
            ed.BubbleSizeMode sizeMode = series.SizeRepresents;
            bool showNegative = series.ShowNegativeBubbles;

            // The early returns also keep a zero maxBubbleValue from being divided by. That
            // maximum is only zero when no point passes these same tests.
            if (bubbleValue == 0)
                return false;

            if (showNegative) bubbleValue = Math.Abs(bubbleValue);
            else if (bubbleValue < 0) return false;

            double area = 0;

            double radius;
            if (sizeMode == ed.BubbleSizeMode.Area)
            {
                // Area mode makes the bubble area proportional to the value, and the largest value
                // gets radius baseSize. With baseSize 50 and a max of 200, a value of 50 gives
                // radius sqrt(50 * 2500 / 200) = 25, so a quarter of the value gives half the
                // radius.
                area = 3.141592653589793 * Math.Pow(baseSize, 2.0) / maxBubbleValue;
                radius = Math.Sqrt((bubbleValue * area) / 3.141592653589793);
            }
            else
            {
                // Width mode makes the diameter proportional to the value, and the largest value
                // gets diameter 2 * baseSize. With baseSize 50 and a max of 200, a value of 50
                // gives radius 12.5.
                area = (2 * baseSize) / maxBubbleValue;
                radius = (bubbleValue * area) / 2;
            }

            // BubbleScale is a percentage: 100 leaves the size unchanged and 150 makes every
            // radius 1.5 times larger.
            radius *= scale;

            RectangleF bubbleBounds = new RectangleF(
                center.X - (float)radius,
                center.Y - (float)radius,
                2f * (float)radius,
                2f * (float)radius);

            if (point.GetFill().Formatting != cit.TextFormatting2.None)
            {
                // The raw value is read again because bubbleValue may have been made absolute.
                // Shown negative bubbles are filled white instead of with the point's fill.
                if (point.GetBubbleSize() > 0)
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddEllipse(bubbleBounds);
                        using (Brush brush = point.GetFill().CreateBrush(path))
                            context.iau(brush, bubbleBounds);
                    }
                }
                else
                {
                    using (Brush spaceBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                        context.iau(spaceBrush, bubbleBounds);
                }
            }

            // The outline is drawn even when fill formatting is None.
            using (GraphicsPath outline = new GraphicsPath())
            {
                outline.AddEllipse(bubbleBounds);
                using (Pen pen = point.GetBorder().CreatePen(outline))
                    context.imethod_9(pen, bubbleBounds);
            }
            diameter = bubbleBounds.Width;
            return true;
        }

        /// <summary>
        /// The largest bubble value over every bubble series of the collection and every point, not
        /// only those in range or within pointCount, so sizes are comparable across series.
        /// Negatives count by absolute value only where that series shows them. Returns 0 when
        /// nothing is larger than zero.
        /// </summary>
        private static double GetMaxBubbleValue(SeriesList.SeriesCollection seriesCollection)
        {
            double maxValue = 0;

            for (long seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
            {
                SeriesModel.Series2 series = seriesCollection.GetSeriesAt((int)seriesIndex);

                if (series.Type == ChartType.Bubble || series.Type == ChartType.Bubble3D)
                {
                    bool negativeBubbles = series.ShowNegativeBubbles;

                    PointStore.DataPointCollection points = series.GetPoints();

                    for (int index = 0; index < points.Count; index++)
                    {
                        DataPoints2.DataPoint point = points.GetAt(index);
                        if (point == null || point.imethod_0())
                            continue;

                        double abs = point.GetBubbleSize();
                        if (negativeBubbles) abs = Math.Abs(abs);

                        if (maxValue < abs)
                            maxValue = abs;
                    }
                }
            }

            return maxValue;
        }
        #endregion

        #region -=-=-=-=-=-=-=- AdjustBubbleScale -=-=-=-=-=-=-=-
        internal static float GetRectangleBaseSize(Rectangle rectangle)
        {
            RectangleF rf = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            return GetShortSideEighth(rf);
        }

        /// <summary>
        /// A plot of 400 by 300 gives 300 / 8 = 37.5.
        /// </summary>
        internal static float GetShortSideEighth(RectangleF rectangle)
        {
            float shortSide = rectangle.Width > rectangle.Height
                    ? rectangle.Height
                    : rectangle.Width;

            return shortSide / 8;
        }
        #endregion

        #region -=-=-=-=-=-=-=- AdjustBubbleScale -=-=-=-=-=-=-=-
        /// <summary>
        /// Adjusts only the primary axes of the first series' area, and only linear axes. Each auto
        /// flag allows that setting to be rewritten. The label lists run from high at index 0 to
        /// low at the end, which is why new maxima are inserted at the front and new minima
        /// appended.
        /// </summary>
        internal static void AutoScaleAxes(RenderContext context, SeriesList.SeriesCollection seriesCollection, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
        {
            ChartModel2.ChartArea area = seriesCollection.GetSeriesAt(0).GetChartArea();

            Charting18.Axis xAxis = area.GetCategoryAxis();
            Charting18.Axis yAxis = area.GetValueAxis();

            double yMin = yAxis.IsLogarithmic ? Math.Log10(yAxis.MinValue) : yAxis.MinValue;
            double yMax = yAxis.IsLogarithmic ? Math.Log10(yAxis.MaxValue) : yAxis.MaxValue;
            double yMajor = yAxis.IsLogarithmic ? Math.Log10(yAxis.MajorUnit) : yAxis.MajorUnit;

            double xMin = xAxis.IsLogarithmic ? Math.Log10(xAxis.MinValue) : xAxis.MinValue;
            double xMax = xAxis.IsLogarithmic ? Math.Log10(xAxis.MaxValue) : xAxis.MaxValue;
            double xMajor = xAxis.IsLogarithmic ? Math.Log10(xAxis.MajorUnit) : xAxis.MajorUnit;

            // These starting values stay in place only when GetDataRange finds no usable points.
            double xHigh = (xMax - xMin) / 2;
            double xLow = xHigh;

            double yHigh = (yMax - yMin) / 2;
            double yLow = yHigh;

            GetDataRange(seriesCollection, pointCount, ref xHigh, ref xLow, ref yHigh, ref yLow);

            double bubbleSize = GetRectangleBaseSize(bounds);

            // The pad is the bubble base size in data units. A size of 37.5 on a 0..100 axis 400
            // pixels wide is 9.375.
            double xPad = bubbleSize * (xMax - xMin) / bounds.Width;
            double yPad = bubbleSize * (yMax - yMin) / bounds.Height;

            if (!yAxis.IsLogarithmic)
            {
                ArrayList labels = yAxis.gridLines;
                bool changed = false;

                // When the lowest data value minus the pad reaches the limit, the limit moves out
                // and the pad is recomputed, because the span has changed.
                if (autoYMin && yLow - yPad <= yMin)
                {
                    yMin = cok.MathHelper.Subtract(yMin, yMajor);
                    labels.Add(yMin);
                    yPad = bubbleSize * (yMax - yMin) / bounds.Height;
                    changed = true;
                }
                if (autoYMax && yHigh + yPad >= yMax)
                {
                    yMax = cok.MathHelper.Add(yMax, yMajor);
                    labels.Insert(0, yMax);
                    yPad = bubbleSize * (yMax - yMin) / bounds.Height;
                    changed = true;
                }

                // With more than 11 labels, the major unit is doubled only if a padded edge bubble
                // comes within 0.35 of a major unit of the outer label. A major of 10 gives a
                // threshold of 3.5.
                if (autoYMajor && yAxis.gridLines.Count > 11)
                {
                    double threshold = yMajor * 0.35;
                    if (yLow - yPad - (double)labels[labels.Count - 1] < threshold || (double)labels[0] - (yHigh + yPad) < threshold)
                    {
                        // too many labels, increase unit between labels
                        changed = true;
                        yMajor *= 2;

                        // clear list
                        double first = (double)labels[0];
                        double last = (double)labels[labels.Count - 1];
                        double step = yMajor;
                        int decimals = cok.MathHelper.GetDecimals(step);
                        labels.Clear();

                        // Order 1 builds down from the top label, order 2 builds up from the
                        // bottom one and then reverses, and order 3 builds out from zero so that
                        // zero stays a label.
                        int order = GetLabelOrder(autoYMax, autoYMin, first, last);

                        if (order == 1)
                        {
                            // High to Low
                            double value = first;
                            while (value > last || cok.MathHelper.Subtract(last, value) < step)
                            {
                                value = cok.MathHelper.RoundToDecimals(value, decimals);
                                labels.Add(value);
                                value -= step;
                            }
                        }
                        else if (order == 2)
                        {
                            // Low to high
                            double value = last;
                            while (value <= first || cok.MathHelper.Subtract(value, first) < step)
                            {
                                value = cok.MathHelper.RoundToDecimals(value, decimals);
                                labels.Add(value);
                                value += step;
                            }
                            labels.Reverse();
                        }
                        else
                        {
                            // zero lies inside the range
                            double value = 0;

                            // Plus numbers on to zero
                            while (value <= first || cok.MathHelper.Subtract(value, first) < step)
                            {
                                value = cok.MathHelper.RoundToDecimals(value, decimals);
                                labels.Add(value);
                                value += step;
                            }
                            labels.Reverse();

                            // Minus numbers on to zero
                            value = -step;
                            while (value > last || cok.MathHelper.Subtract(last, value) < step)
                            {
                                value = cok.MathHelper.RoundToDecimals(value, decimals);
                                labels.Add(value);
                                value -= step;
                            }
                        }
                    }
                }

                if (changed)
                {
                    // The limits are taken from the outer labels, and only when at least two
                    // labels exist.
                    if (labels.Count >= 2)
                    {
                        if (autoYMax)
                            yAxis.MaxValue = (double)labels[0];
                        if (autoYMin)
                            yAxis.MinValue = (double)labels[labels.Count - 1];
                        if (autoYMajor)
                            yAxis.MajorUnit = yMajor;
                        // The minor unit is a fifth of the major unit, so a major of 20 gives 4.
                        if (autoYMinor)
                            yAxis.MinorUnit = yMajor / 5;
                    }

                    // The labels are measured again because their values have changed.
                    Charting22.AxisRenderer.MeasureLabelSize(context, yAxis, seriesCollection.GetSeriesAt(0), false);
                }
            }

            if (!xAxis.IsLogarithmic)
            {
                ArrayList labels = xAxis.gridLines;
                bool changed = false;

                if (autoXMin && xLow - xPad <= xMin)
                {
                    xMin = cok.MathHelper.Subtract(xMin, xMajor);
                    labels.Add(xMin);
                    xPad = bubbleSize * (xMax - xMin) / bounds.Width;
                    changed = true;
                }
                if (autoXMax && xHigh + xPad >= xMax)
                {
                    xMax = cok.MathHelper.Add(xMax, xMajor);
                    labels.Insert(0, xMax);
                    xPad = bubbleSize * (xMax - xMin) / bounds.Width;
                    changed = true;
                }
                if (autoXMin)
                {
                    int decimals = cok.MathHelper.GetDecimals(xMajor);

                    // Adds one more step when the padded data fills more than 20/21 of the
                    // distance from xMin to the padded right edge. With xMin 0 and padded data
                    // from 2 to 100, the ratio is 0.98, so the limit extends.
                    if ((xLow - xPad - (xHigh + xPad)) / (xMin - (xHigh + xPad)) > 0.9523809523809523)
                    {
                        double newMin = cok.MathHelper.RoundToDecimals(xMin - xMajor, decimals);
                        labels.Add(newMin);
                        xMin = newMin;
                        xPad = bubbleSize * (xMax - xMin) / bounds.Width;
                        changed = true;
                    }
                }
                if (autoXMax)
                {
                    int decimals = cok.MathHelper.GetDecimals(xMajor);

                    // This is the same test mirrored for the right side.
                    if ((xHigh + xPad - (xLow - xPad)) / (xMax - (xLow - xPad)) > 0.9523809523809523)
                    {
                        double newMax = cok.MathHelper.RoundToDecimals(xMax + xMajor, decimals);
                        labels.Insert(0, newMax);
                        xMax = newMax;
                        xPad = bubbleSize * (xMax - xMin) / bounds.Width;
                        changed = true;
                    }
                }

                // Unlike the Y axis, any X list over 11 labels is doubled here, without the
                // edge-gap test.
                if (autoXMajor && labels.Count > 11)
                {
                    changed = true;
                    xMajor *= 2;

                    // clear list
                    double first = (double)labels[0];
                    double last = (double)labels[labels.Count - 1];
                    double step = xMajor;
                    int decimals = cok.MathHelper.GetDecimals(step);
                    labels.Clear();

                    int order = GetLabelOrder(autoXMax, autoXMin, first, last);

                    if (order == 1)
                    {
                        // High to Low
                        double value = first;
                        while (value > last || cok.MathHelper.Subtract(last, value) < step)
                        {
                            value = cok.MathHelper.RoundToDecimals(value, decimals);
                            labels.Add(value);
                            value -= step;
                        }
                    }
                    else if (order == 2)
                    {
                        // Low to high
                        double value = last;
                        while (value <= first || cok.MathHelper.Subtract(value, first) < step)
                        {
                            value = cok.MathHelper.RoundToDecimals(value, decimals);
                            labels.Add(value);
                            value += step;
                        }
                        labels.Reverse();
                    }
                    else
                    {
                        // zero lies inside the range
                        double value = 0;

                        // Plus numbers on to zero
                        while (value <= first || cok.MathHelper.Subtract(value, first) < step)
                        {
                            value = cok.MathHelper.RoundToDecimals(value, decimals);
                            labels.Add(value);
                            value += step;
                        }
                        labels.Reverse();

                        // Minus numbers on to zero
                        value = -step;
                        while (value > last || cok.MathHelper.Subtract(last, value) < step)
                        {
                            value = cok.MathHelper.RoundToDecimals(value, decimals);
                            labels.Add(value);
                            value -= step;
                        }
                    }
                }

                if (changed)
                {
                    if (labels.Count >= 2)
                    {
                        if (autoXMax)
                            xAxis.MaxValue = (double)labels[0];
                        if (autoXMin)
                            xAxis.MinValue = (double)labels[labels.Count - 1];
                        if (autoXMajor)
                            xAxis.MajorUnit = xMajor;
                        if (autoXMinor)
                            xAxis.MinorUnit = xMajor / 5;
                    }

                    Charting22.AxisRenderer.MeasureTickLabels(context, xAxis, bounds, bounds, pointCount, false, seriesCollection.GetSeriesAt(0));
                }
            }
        }

        /// <summary>
        /// When both limits are automatic the result is 3, unless an outer label is zero. A zero
        /// last label gives 1, and that wins over a zero first label. An automatic min alone gives
        /// 1, and everything else gives 2.
        /// </summary>
        private static int GetLabelOrder(bool hasMax, bool hasMin, double first, double last)
        {
            int order = 2;
            if (hasMax && hasMin != false)
            {
                order = 3;
                if (first == 0)
                    order = 2;
                if (last == 0)
                    order = 1;
            }
            else if (!hasMax && hasMin != false)
                order = 1;
            else if (hasMax && !hasMin)
                order = 2;
            else
                order = 2;

            return order;
        }

        /// <summary>
        /// Scans the first pointCount points of every series in the collection, whatever its type.
        /// X and Y extremes skip different point flags, so each can come from a different set of
        /// points. If nothing qualifies, the caller's values are kept.
        /// </summary>
        private static void GetDataRange(SeriesList.SeriesCollection seriesCollection, int pointCount, ref double xHigh, ref double xLow, ref double yHigh, ref double yLow)
        {
            bool xFound = false, yFound = false;

            for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
            {
                PointStore.DataPointCollection points = seriesCollection.GetSeriesAt(seriesIndex).GetPoints();

                for (int index = 0; index < pointCount; index++)
                {
                    DataPoints2.DataPoint point = points.GetAt(index);

                    if (point != null && !point.imethod_2())
                        if (!xFound)
                        {
                            xHigh = point.XValue;
                            xLow = xHigh;
                            xFound = true;
                        }
                        else
                        {
                            if (point.XValue > xHigh)
                                xHigh = point.XValue;
                            if (point.XValue < xLow)
                                xLow = point.XValue;
                        }

                    if (point != null && !point.imethod_0())
                        if (!yFound)
                        {
                            yHigh = point.YValue;
                            yLow = yHigh;
                            yFound = true;
                        }
                        else
                        {
                            if (point.YValue > yHigh)
                                yHigh = point.YValue;
                            if (point.YValue < yLow)
                                yLow = point.YValue;
                        }
                }
            }
        }
        #endregion
    }
}
