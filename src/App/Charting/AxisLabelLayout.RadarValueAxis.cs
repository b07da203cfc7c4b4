/*
 * Draws and measures the value axis of a radar chart. DrawRadialTicks works in one pass over a
 * rectangle: it draws one spoke per category out from the centre, places value labels up the
 * vertical spoke, then draws short marks across every spoke at each major and minor step.
 * MeasureTickLabels formats the same axis values without drawing, finds the widest and tallest
 * label, adds room for tick marks, and both returns the size and stores it in the axis's ynp and
 * ynq fields. Both read the axis's ynv list and filter it by comparing each entry's gap to a
 * neighbour with the major unit. DrawRadialTicks sorts ynv in place, so a later MeasureTickLabels
 * call sees the list in that order.
 */
namespace App.Charting {
    using System;
    using System.Drawing;
    using System.Collections;

    internal partial struct AxisLabelLayout {
        /// <summary>
        /// Draws nothing unless the feature flag check passes, the rectangle is not empty and the
        /// axis is visible. The centre is the middle of bounds, and the radius is half the width
        /// only, so a tall rectangle still gets a circle sized by its width.
        /// </summary>
        internal static void DrawRadialTicks(Graphics2.RenderContext context, App.Charting4.SeriesCollection seriesCollection, bgq.Axis axis, Rectangle bounds) {
            // The whole body runs only when FeatureFlags.atbg(8596) returns true; otherwise the
            // method returns without drawing.
            if (Config2.FeatureFlags.atbg(8596)) {
                if (ato.ChartMath.IsEmptyRectangle(bounds)) {
                    return;
                }

                if (!axis.IsVisible) {
                    return;
                }

                age.ChartSeries firstSeries = seriesCollection.SeriesAt(0);
                ckl.LabelStyle labelStyle = axis.GetTickLabelStyle();
                // The first point of the first series supplies the number format used when the
                // label style is linked to its source; with no such point the axis's own
                // formatting is used.
                acj.DataPoint firstPoint = firstSeries.GetPoints().GetPoint(0);
                bool useLinkedFormat = false;
                if (labelStyle.LinkedSource && firstPoint != null) {
                    useLinkedFormat = true;
                }

                // The spoke count is the largest point count across all series, not just the first
                // one.
                int pointCount = Charting11.AxisScaleHelper.GetMaxPointCount(seriesCollection.GetInnerList());
                // A full turn of 2π split evenly between spokes; with 5 points each step is 72
                // degrees, about 1.2566 radians.
                double angleStep = 6.283185307179586 / pointCount;
                double centerX = bounds.X + (double)bounds.Width / 2.0;
                double centerY = bounds.Y + (double)bounds.Height / 2.0;
                PointF center = new PointF((float)centerX, (float)centerY);
                // Starts one step past π/2 because the loop subtracts the step before using it, so
                // the first spoke points straight up and later ones go clockwise: with 5 points
                // they sit at 90, 18, -54, -126 and -198 degrees.
                double angle = 1.5707963267948966 + angleStep;
                // Integer division of the width, so a width of 301 gives a radius of 150.
                double radius = bounds.Width / 2;
                for (int i = 0; i < pointCount; i++) {
                    angle -= angleStep;
                    double x = centerX + radius * Math.Cos(angle);
                    // The sine is subtracted because screen y grows downward, which keeps angle
                    // π/2 above the centre.
                    double y = centerY - radius * Math.Sin(angle);
                    PointF edge = new PointF((float)x, (float)y);
                    global::Charting.Lines.LineHelper.DrawLinePoints(context, edge, center, axis.GetAxisLine());
                }

                double distance = 0.0;
                // ArrayList.Sort reorders the axis's own list in place, so the neighbour checks
                // below see ascending values; elements that cannot be compared with each other
                // make Sort throw.
                axis.ynv.Sort();
                double maxValue = axis.GetScaledMax();
                double minValue = axis.GetScaledMin();
                double majorUnit = axis.GetScaledMajorUnit();
                double minorUnit = axis.GetScaledMinorUnit();
                ArrayList values = axis.ynv;
                // Labels need a tick label position other than None; the tick mark passes further
                // down have their own visibility tests.
                if (axis.IsVisible && axis.TickLabelPosition != boz.TickLabelPosition.None) {
                    for (int index = 0; index < axis.ynv.Count; index++) {
                        double value = Convert.ToDouble(values[index]);
                        double labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(value) : value;
                        // An entry at index 2 or later is compared with the one before it, and
                        // index 0 or 1 with the one after; it is kept only when the gap equals
                        // majorUnit exactly. With values 0, 10, 20, 25 and majorUnit 10, the 25 is
                        // skipped because its gap is 5.
                        if (index - 1 > 0) {
                            if (Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[index - 1]))) != majorUnit) {
                                continue;
                            }
                        } else if (index + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[index + 1]))) != majorUnit) {
                            continue;
                        }

                        // Maps the value linearly onto the spoke: with min 0, max 100, radius 150
                        // and value 40 the offset is 60, and since cos(π/2) is about 0 the label
                        // point sits 60 pixels straight above the centre.
                        distance = Math.Abs(value - minValue);
                        double offset = radius * distance / (maxValue - minValue);
                        double labelX = centerX + offset * Math.Cos(1.5707963267948966);
                        double labelY = centerY - offset * Math.Sin(1.5707963267948966);
                        // By default the text comes from the axis formatting and the colour from
                        // the tick label style's imethod_0() value; the linked branch below
                        // replaces both using the first point's vmethod_6() format.
                        string text = FormatCategoryLabel(axis, (object)labelValue);
                        Color color = axis.GetTickLabelStyle().FontColor;
                        color = App.Charts.Labels.DataLabelLayout.GetColorForValue((object)labelValue, axis.GetTickLabelStyle().imethod_0(), color);
                        if (useLinkedFormat) {
                            text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), (object)labelValue, firstPoint.vmethod_6(), firstPoint.IsNumberFormatLinked());
                            color = App.Charts.Labels.DataLabelLayout.GetColorForValue((object)labelValue, firstPoint.vmethod_6(), color);
                        }

                        Font font = axis.GetTickLabelStyle().Font;
                        int rotation = axis.GetTickLabelStyle().Rotation;
                        // Measured within the size of the whole bounds, centred both ways, after
                        // applying the style's rotation.
                        Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), text, rotation, font, new SizeF((float)bounds.Width, (float)bounds.Height), alf.TextAlignment.Center, alf.TextAlignment.Center);
                        // Puts the label's right edge left of the spoke, with a gap of 1.1% of
                        // axis.GetChartArea().Width (5.5 pixels at width 500). It is then centred
                        // vertically on the tick.
                        labelX = labelX - size.Width - axis.GetChartArea().Width * 0.011;
                        labelY -= size.Height / 2;
                        // The int casts truncate, so a label at x 149.7 starts at pixel 149.
                        Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
                        DrawRotatedText(context, labelBounds, text, rotation, font, color, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        angle = 1.5707963267948966;
                    }
                }

                bgq.Axis scaleAxis = axis;
                // This branch reads ynj/ynk/ynl/ynm, passed through ChartMath.ToLogValue on a logarithmic
                // axis. It returns at the end, so the branch below runs only when this condition
                // fails.
                if (scaleAxis.GetChartArea().ylm && scaleAxis == scaleAxis.GetChartArea().GetPrimaryValueAxis()) {
                    distance = 0.0;
                    maxValue = scaleAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(scaleAxis.ynj) : scaleAxis.ynj;
                    minValue = scaleAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(scaleAxis.ynk) : scaleAxis.ynk;
                    majorUnit = scaleAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(scaleAxis.ynl) : scaleAxis.ynl;
                    minorUnit = scaleAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(scaleAxis.ynm) : scaleAxis.ynm;
                    // A unit of zero or less skips the major marks, since the step would never
                    // carry majorTick past maxValue.
                    if (majorUnit > 0.0) {
                        // Marks start one unit above the minimum, so none falls at the centre;
                        // with min 0, max 100 and unit 20 they land at 20, 40, 60, 80 and 100, and
                        // the loop ends once AddDecimal takes the value past max.
                        double majorTick = minValue + majorUnit;
                        while (majorTick <= maxValue) {
                            distance = Math.Abs(majorTick - minValue);
                            double tickRadius = radius * distance / (maxValue - minValue);
                            // Each ring restarts at the top spoke and walks the same angles as the
                            // spoke loop, so the marks line up with the drawn spokes.
                            angle = 1.5707963267948966;
                            for (int spoke = 0; spoke < pointCount; spoke++) {
                                // Major ticks need both method_7().IsVisible() and method_8().IsVisible()
                                // false; minor ticks check only method_8().IsVisible().
                                if (!scaleAxis.GetMajorGridLines().IsVisible() && scaleAxis.MajorTickMark != bpl.TickMarkType.None && !scaleAxis.GetMinorGridLines().IsVisible() && scaleAxis.IsVisible) {
                                    // The two ends lie at angle ± halfAngle and distance reach,
                                    // which puts them on the spoke's perpendicular at tickRadius,
                                    // one tick length either side. With tickRadius 60 and length
                                    // 5, halfAngle is atan(5/60) ≈ 0.083 rad and reach is √3625 ≈
                                    // 60.2, giving a mark 10 pixels long.
                                    double halfAngle = Math.Atan((double)scaleAxis.GetMajorTickLength() / tickRadius);
                                    double reach = Math.Sqrt(Math.Pow(tickRadius, 2.0) + Math.Pow((double)scaleAxis.GetMajorTickLength(), 2.0));
                                    double x1 = centerX + reach * Math.Cos(angle + halfAngle);
                                    double y1 = centerY - reach * Math.Sin(angle + halfAngle);
                                    PointF start = new PointF((float)x1, (float)y1);
                                    double x2 = centerX + reach * Math.Cos(angle - halfAngle);
                                    double y2 = centerY - reach * Math.Sin(angle - halfAngle);
                                    PointF end = new PointF((float)x2, (float)y2);
                                    global::Charting.Lines.LineHelper.DrawLinePoints(context, start, end, scaleAxis.GetAxisLine());
                                }

                                angle -= angleStep;
                            }

                            majorTick = ato.ChartMath.AddDecimal(majorTick, majorUnit);
                        }
                    }

                    // A minor unit of zero or less ends the method here, after any major marks
                    // have been drawn.
                    if (!(minorUnit > 0.0)) {
                        return;
                    }

                    // Minor steps are counted from the minimum just like major ones, so with minor
                    // 5 and major 20 a minor mark is also drawn at 20, 40 and so on, at the same
                    // radius as a major mark.
                    double scaledMinorTick = minValue + minorUnit;
                    while (scaledMinorTick <= maxValue) {
                        distance = Math.Abs(scaledMinorTick - minValue);
                        double tickRadius = radius * distance / (maxValue - minValue);
                        angle = 1.5707963267948966;
                        for (int spoke = 0; spoke < pointCount; spoke++) {
                            // Unlike the major test, this one ignores the major grid lines and
                            // needs only the minor grid lines hidden.
                            if (!scaleAxis.GetMinorGridLines().IsVisible() && scaleAxis.MinorTickMark != bpl.TickMarkType.None && scaleAxis.IsVisible) {
                                double halfAngle = Math.Atan((double)scaleAxis.GetMinorTickLength() / tickRadius);
                                double reach = Math.Sqrt(Math.Pow(tickRadius, 2.0) + Math.Pow((double)scaleAxis.GetMinorTickLength(), 2.0));
                                double x1 = centerX + reach * Math.Cos(angle + halfAngle);
                                double y1 = centerY - reach * Math.Sin(angle + halfAngle);
                                PointF start = new PointF((float)x1, (float)y1);
                                double x2 = centerX + reach * Math.Cos(angle - halfAngle);
                                double y2 = centerY - reach * Math.Sin(angle - halfAngle);
                                PointF end = new PointF((float)x2, (float)y2);
                                global::Charting.Lines.LineHelper.DrawLinePoints(context, start, end, scaleAxis.GetAxisLine());
                            }

                            angle -= angleStep;
                        }

                        scaledMinorTick = ato.ChartMath.AddDecimal(scaledMinorTick, minorUnit);
                    }

                    return;
                }

                // Same major and minor passes as the branch above, but with the range and units
                // taken from the GetScaled getters already used for the labels.
                distance = 0.0;
                maxValue = scaleAxis.GetScaledMax();
                minValue = scaleAxis.GetScaledMin();
                majorUnit = scaleAxis.GetScaledMajorUnit();
                minorUnit = scaleAxis.GetScaledMinorUnit();
                if (majorUnit > 0.0) {
                    double majorTick = minValue + majorUnit;
                    while (majorTick <= maxValue) {
                        distance = Math.Abs(majorTick - minValue);
                        double tickRadius = radius * distance / (maxValue - minValue);
                        angle = 1.5707963267948966;
                        for (int spoke = 0; spoke < pointCount; spoke++) {
                            if (!scaleAxis.GetMajorGridLines().IsVisible() && scaleAxis.MajorTickMark != bpl.TickMarkType.None && !scaleAxis.GetMinorGridLines().IsVisible() && scaleAxis.IsVisible) {
                                double halfAngle = Math.Atan((double)scaleAxis.GetMajorTickLength() / tickRadius);
                                double reach = Math.Sqrt(Math.Pow(tickRadius, 2.0) + Math.Pow((double)scaleAxis.GetMajorTickLength(), 2.0));
                                double x1 = centerX + reach * Math.Cos(angle + halfAngle);
                                double y1 = centerY - reach * Math.Sin(angle + halfAngle);
                                PointF start = new PointF((float)x1, (float)y1);
                                double x2 = centerX + reach * Math.Cos(angle - halfAngle);
                                double y2 = centerY - reach * Math.Sin(angle - halfAngle);
                                PointF end = new PointF((float)x2, (float)y2);
                                global::Charting.Lines.LineHelper.DrawLinePoints(context, start, end, scaleAxis.GetAxisLine());
                            }

                            angle -= angleStep;
                        }

                        majorTick = ato.ChartMath.AddDecimal(majorTick, majorUnit);
                    }
                }

                if (minorUnit <= 0.0) {
                    return;
                }

                // Same geometry as the major marks, but using the minor tick length.
                double minorTick = minValue + minorUnit;
                while (minorTick <= maxValue) {
                    distance = Math.Abs(minorTick - minValue);
                    double tickRadius = radius * distance / (maxValue - minValue);
                    angle = 1.5707963267948966;
                    for (int spoke = 0; spoke < pointCount; spoke++) {
                        if (!scaleAxis.GetMinorGridLines().IsVisible() && scaleAxis.MinorTickMark != bpl.TickMarkType.None && scaleAxis.IsVisible) {
                            double halfAngle = Math.Atan((double)scaleAxis.GetMinorTickLength() / tickRadius);
                            double reach = Math.Sqrt(Math.Pow(tickRadius, 2.0) + Math.Pow((double)scaleAxis.GetMinorTickLength(), 2.0));
                            double x1 = centerX + reach * Math.Cos(angle + halfAngle);
                            double y1 = centerY - reach * Math.Sin(angle + halfAngle);
                            PointF start = new PointF((float)x1, (float)y1);
                            double x2 = centerX + reach * Math.Cos(angle - halfAngle);
                            double y2 = centerY - reach * Math.Sin(angle - halfAngle);
                            PointF end = new PointF((float)x2, (float)y2);
                            global::Charting.Lines.LineHelper.DrawLinePoints(context, start, end, scaleAxis.GetAxisLine());
                        }

                        angle -= angleStep;
                    }

                    minorTick = ato.ChartMath.AddDecimal(minorTick, minorUnit);
                }

                return;
            }
        }

        /// <summary>
        /// Returns the space the value labels need: the largest label width and height among the
        /// kept entries, with twice the major tick length added to one dimension. Returns an empty
        /// size when the axis is hidden, labels are off or the plot area's yrd() check is true.
        /// </summary>
        internal static Size MeasureTickLabels(Graphics2.RenderContext context, bgq.Axis axis, age.ChartSeries series, bool addToHeight) {
            Stacking.ChartType chartType = default(Stacking.ChartType);
            ckl.LabelStyle labelStyle = default(ckl.LabelStyle);
            string numberFormat = default(string);
            bool formatFlag = default(bool);
            bool useLinkedFormat = default(bool);
            int maxWidth = default(int);
            int maxHeight = default(int);
            ArrayList values = default(ArrayList);
            double majorUnit = default(double);
            double epsilon = default(double);
            int index = default(int);
            double value = default(double);
            double labelValue = default(double);

            // When FeatureFlags.atbg(8600) returns true the method throws before measuring
            // anything.
            if (Config2.FeatureFlags.atbg(8600)) {
                throw new NullReferenceException();
            }

            if (axis.IsVisible && axis.TickLabelPosition != boz.TickLabelPosition.None && !axis.GetChartArea().GetPlotArea().yrd()) {
                acj.DataPoint firstPoint = series.GetPoints().GetPoint(0);
                chartType = series.GetChartType();
                labelStyle = axis.GetTickLabelStyle();
                // With no first point the format is null and the flag false; both are used only
                // when the style is linked.
                numberFormat = firstPoint != null ? firstPoint.vmethod_6() : null;
                formatFlag = firstPoint != null && firstPoint.IsNumberFormatLinked();
                useLinkedFormat = false;
                if (labelStyle.LinkedSource && firstPoint != null) {
                    useLinkedFormat = true;
                }

                maxWidth = 0;
                maxHeight = 0;
                values = axis.ynv;
                double axisMax = !axis.IsLogarithmic ? axis.MaxValue : ato.ChartMath.ToLogValue(axis.MaxValue);
                double axisMin = !axis.IsLogarithmic ? axis.MinValue : ato.ChartMath.ToLogValue(axis.MinValue);
                // Unlike DrawRadialTicks, the unit is the raw MajorUnit, passed through ToLogValue
                // on a logarithmic axis.
                majorUnit = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MajorUnit) : axis.MajorUnit;
                epsilon = 1E-10;
                for (index = 0; index < axis.ynv.Count; index++) {
                    value = Convert.ToDouble(values[index]);
                    labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(value) : value;
                    // The test is relative: the deviation of the gap from the major unit is
                    // divided by majorUnit, so with majorUnit 10 an entry is skipped only when
                    // that deviation exceeds 1E+11.
                    if (index - 1 > 0) {
                        if (Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > 1E+10) {
                            continue;
                        }
                    } else if (index + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[index + 1]))))) / epsilon > 1E+10) {
                        continue;
                    }

                    // For time scale chart types the value is divided by 100, and the format is
                    // switched to the string from atbh(240472). That format is used only on the
                    // linked path.
                    if (Charting11.AxisScaleHelper.IsTimeScaleType(chartType)) {
                        labelValue /= 100.0;
                        numberFormat = Config2.FeatureFlags.atbh(240472);
                    }

                    string text = "";
                    // On a linear axis the value is multiplied by 10 to the integer value of the
                    // display unit; a unit of 3 turns 2.5 into 2500. On a logarithmic axis the
                    // value is left unchanged.
                    labelValue = axis.IsLogarithmic ? labelValue : labelValue * Math.Pow(10.0, (double)(int)axis.GetDisplayUnit().GetUnit());

                    Color color = labelStyle.FontColor;
                    if (useLinkedFormat) {
                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), (object)labelValue, numberFormat, formatFlag);
                        color = App.Charts.Labels.DataLabelLayout.GetColorForValue((object)labelValue, numberFormat, color);
                    } else {
                        text = FormatCategoryLabel(axis, (object)labelValue);
                        color = App.Charts.Labels.DataLabelLayout.GetColorForValue((object)labelValue, labelStyle.imethod_0(), color);
                    }

                    // Measured against the axis.GetChartArea().method_8().yqb size rather than the plot
                    // bounds used when drawing.
                    Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), text, labelStyle.Rotation, labelStyle.Font, new SizeF((float)axis.GetChartArea().GetPlotArea().yqb.Width, (float)axis.GetChartArea().GetPlotArea().yqb.Height), alf.TextAlignment.Center, alf.TextAlignment.Center);
                    // Width and height are tracked separately, so they may come from different
                    // labels.
                    if (size.Width > maxWidth) {
                        maxWidth = size.Width;
                    }

                    if (size.Height > maxHeight) {
                        maxHeight = size.Height;
                    }
                }

                // (int)(x + 0.5) rounds to the nearest pixel for positive lengths: a tick length
                // of 5.3 adds (int)11.1, which is 11.
                if (addToHeight) {
                    maxHeight += (int)(2.0 * axis.GetMajorTickLength() + 0.5);
                } else {
                    maxWidth += (int)(2.0 * axis.GetMajorTickLength() + 0.5);
                }

                // The result is stored on the axis as well as returned, so later code can read it
                // from ynp and ynq without measuring again.
                axis.ynp = maxWidth;
                axis.ynq = maxHeight;
                return new Size(maxWidth, maxHeight);
            }

            return new Size(0, 0);
        }
    }
}
