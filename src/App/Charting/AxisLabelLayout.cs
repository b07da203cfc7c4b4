using System;
using System.Collections;
using System.Drawing;
using App.Charts.Labels;
using Charting.Lines;
using Charting11;
using TextRendering;

namespace App.Charting
{
    internal partial struct AxisLabelLayout
    {
        /// <summary>
        /// Draws the major grid lines, then the minor ones, across bounds for one axis. It returns
        /// with nothing drawn when flag 8528 is off, when IsEmptyRectangle rejects bounds, or when neither the
        /// major (method_7) nor the minor (method_8) line style passes IsVisible.
        /// </summary>
        internal static void DrawGridLines(Graphics2.RenderContext context, bgq.Axis axis, Rectangle bounds, bool vertical, age.ChartSeries chart)
        {
            if (!Config2.FeatureFlags.atbg(8528))
            {
                return;
            }

            if (ato.ChartMath.IsEmptyRectangle(bounds))
            {
                return;
            }

            if (!axis.GetMajorGridLines().IsVisible() && !axis.GetMinorGridLines().IsVisible())
            {
                return;
            }

            // Bottom and Top axes count as horizontal. Together with the vertical argument this
            // picks both the extent the values run along and the direction of the lines.
            bool horizontalAxis = axis.GetAxisType() == aci.AxisOrientation.Bottom || axis.GetAxisType() == aci.AxisOrientation.Top;
            // For example, a Bottom axis with vertical false gives false == true, which is false,
            // so values run across bounds.Width. The same axis with vertical true runs along
            // bounds.Height.
            int length = vertical == horizontalAxis ? bounds.Height : bounds.Width;
            // Lines cross the value direction: a value run across the width gives vertical lines,
            // and a value run down the height gives horizontal ones.
            bool verticalLines = vertical != horizontalAxis;
            double pixelsPerUnit;
            // Date handling applies only to horizontal axes whose category type is Date. Other
            // axes step in plain numbers.
            bool dateAxis = axis.CategoryType == Categories.AxisCategoryType.Date && horizontalAxis;
            // On a logarithmic axis, maxValue and majorUnit are converted to log space here, so
            // every comparison and offset below works in that space.
            double maxValue = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
            double majorUnit = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MajorUnit) : axis.MajorUnit;
            double rangeMin;
            // Category (non-XY) horizontal axes truncate their range to whole numbers and split
            // the length into unitCount equal slots. Value and XY axes take the else branch and
            // use the continuous range.
            if (!chart.IsXYType() && horizontalAxis)
            {
                double rangeMax = (int)axis.MaxValue;
                rangeMin = (int)axis.MinValue;
                int unitCount;
                if (dateAxis)
                {
                    // When lines sit on the category points (not between them) and no data table
                    // is shown, the slot count is the gap between the ends. Otherwise one extra
                    // slot is added and maxValue is pushed out, so the line at the far edge is
                    // still reached by the loop.
                    if (!axis.GetChartArea().GetPrimaryCategoryAxis().AxisBetweenCategories && !axis.GetChartArea().IsDataTableShown)
                    {
                        unitCount = GetUnitDifference(axis.BaseUnitScale, (int)rangeMax, (int)rangeMin, axis.GetChartArea().vmethod_0());
                        if (unitCount == 0)
                        {
                            // A single-category range would give zero slots and a division by zero
                            // below, so it is raised to one.
                            unitCount = 1;
                        }
                    }
                    else
                    {
                        unitCount = GetUnitDifference(axis.BaseUnitScale, (int)rangeMax, (int)rangeMin, axis.GetChartArea().vmethod_0()) + 1;
                        maxValue = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, 1, (int)maxValue, axis.GetChartArea().vmethod_0());
                    }
                }
                else if (!axis.GetChartArea().GetPrimaryCategoryAxis().AxisBetweenCategories && !axis.GetChartArea().IsDataTableShown)
                {
                    // For example, MinValue 1 and MaxValue 5 give 4 slots, with lines at 1 through
                    // 5.
                    unitCount = (int)rangeMax - (int)rangeMin;
                    if (unitCount == 0)
                    {
                        unitCount = 1;
                    }
                }
                else
                {
                    // Between categories, the same 1..5 range gives 5 slots. maxValue becomes 6 so
                    // that the sixth line, at the right edge, is inside the loop bound.
                    unitCount = (int)rangeMax - (int)rangeMin + 1;
                    maxValue += 1.0;
                }

                // For example, a length of 400 over 4 slots gives 100 pixels per category.
                pixelsPerUnit = (double)length / (double)unitCount;
            }
            else
            {
                double rangeMax = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
                rangeMin = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
                // For example, 300 pixels over the range 0..150 gives 2 pixels per unit. On a log
                // axis both ends are already log values here.
                pixelsPerUnit = length / (rangeMax - rangeMin);
            }

            // The majorUnit > 0 test keeps the loop from running without advancing.
            if (axis.GetMajorGridLines().IsVisible() && majorUnit > 0.0)
            {
                double value = rangeMin;
                while (value <= maxValue)
                {
                    double offset;
                    if (dateAxis)
                    {
                        // Date offsets count whole base units from rangeMin through
                        // GetUnitDifference, not raw value differences, and each counted unit gets
                        // pixelsPerUnit.
                        int categoryNumber = GetUnitDifference(axis.BaseUnitScale, (int)value, (int)rangeMin, axis.GetChartArea().vmethod_0());
                        offset = pixelsPerUnit * categoryNumber;
                    }
                    else
                    {
                        // For example, value 50 with rangeMin 0 at 2 pixels per unit gives an
                        // offset of 100.
                        offset = pixelsPerUnit * (value - rangeMin);
                    }

                    // When GetChartArea().method_8().method_2().IsVisible() holds, the lines exactly at rangeMin
                    // and maxValue are not drawn. Only interior lines are drawn.
                    if (!axis.GetChartArea().GetPlotArea().GetBorder().IsVisible() || (value != rangeMin && value != maxValue))
                    {
                        // Vertical lines are measured from the left edge, or from the right edge
                        // when the plot order is reversed. Horizontal lines are measured up from
                        // the bottom, or down from the top when reversed.
                        if (verticalLines)
                        {
                            if (axis.IsPlotOrderReversed)
                            {
                                LineHelper.DrawLine(context, (float)(bounds.Right - offset), bounds.Y, (float)(bounds.Right - offset), bounds.Bottom, axis.GetMajorGridLines());
                            }
                            else
                            {
                                LineHelper.DrawLine(context, (float)(bounds.X + offset), bounds.Y, (float)(bounds.X + offset), bounds.Bottom, axis.GetMajorGridLines());
                            }
                        }
                        else
                        {
                            if (axis.IsPlotOrderReversed)
                            {
                                LineHelper.DrawLine(context, bounds.X, (float)(bounds.Y + offset), bounds.Right, (float)(bounds.Y + offset), axis.GetMajorGridLines());
                            }
                            else
                            {
                                LineHelper.DrawLine(context, bounds.X, (float)(bounds.Bottom - offset), bounds.Right, (float)(bounds.Bottom - offset), axis.GetMajorGridLines());
                            }
                        }
                    }

                    // The next major value is found in one of three ways. Date axes add majorUnit
                    // in MajorUnitScale through AddDateUnits. Category axes add majorUnit scaled
                    // by TickMarkSpacing. Value axes add majorUnit through ChartMath.AddDecimal.
                    if (dateAxis)
                    {
                        value = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)value, axis.GetChartArea().vmethod_0());
                    }
                    else if (!chart.IsXYType() && horizontalAxis)
                    {
                        // For example, majorUnit 1 with TickMarkSpacing 2 puts a line on every
                        // second category.
                        value += majorUnit * axis.TickMarkSpacing;
                    }
                    else
                    {
                        value = ato.ChartMath.AddDecimal(value, majorUnit);
                    }
                }
            }

            // Linear and date minor lines are handled in this block, which ends with a return.
            // Only logarithmic axes go on to the loop after it.
            if (!axis.IsLogarithmic)
            {
                double minorUnit = axis.MinorUnit;
                // With no visible minor style, or a minor unit of zero or less, nothing more is
                // drawn. The test also keeps the loop below from stalling.
                if (!axis.GetMinorGridLines().IsVisible() || !(minorUnit > 0.0))
                {
                    return;
                }

                // On a date axis, majorStep is the number of base units covered by one major step
                // counted from rangeMin. Minor positions whose unit count is a multiple of it fall
                // on a major line.
                int majorStep = 0;
                if (dateAxis)
                {
                    int firstMajor = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)rangeMin, axis.GetChartArea().vmethod_0());
                    majorStep = GetUnitDifference(axis.BaseUnitScale, firstMajor, (int)rangeMin, axis.GetChartArea().vmethod_0());
                }

                double position = rangeMin;
                while (position <= maxValue)
                {
                    bool onMajorLine = false;
                    double offset;
                    if (dateAxis)
                    {
                        int categoryNumber = GetUnitDifference(axis.BaseUnitScale, (int)position, (int)rangeMin, axis.GetChartArea().vmethod_0());
                        offset = pixelsPerUnit * categoryNumber;
                        // The majorStep != 0 test stops a modulo by zero. The coincidence only
                        // counts while major lines are visible, so hidden major lines leave their
                        // places to minor lines.
                        if (majorStep != 0 && categoryNumber % majorStep == 0 && axis.GetMajorGridLines().IsVisible())
                        {
                            onMajorLine = true;
                        }
                    }
                    else
                    {
                        offset = pixelsPerUnit * (position - rangeMin);
                        // For example, rangeMin 0, majorUnit 20 and minorUnit 5 skip positions 20
                        // and 40 and draw minor lines at 5, 10 and 15. The remainder must be
                        // exactly zero.
                        if (ato.ChartMath.SubtractDecimal(position, rangeMin) % majorUnit == 0.0 && axis.GetMajorGridLines().IsVisible())
                        {
                            onMajorLine = true;
                        }
                    }

                    // The minor lines follow the same border rule as the major lines, and they are
                    // also left out where a major line is already drawn.
                    if ((!axis.GetChartArea().GetPlotArea().GetBorder().IsVisible() || (position != rangeMin && position != maxValue)) && !onMajorLine)
                    {
                        if (verticalLines)
                        {
                            if (axis.IsPlotOrderReversed)
                            {
                                LineHelper.DrawLine(context, (float)(bounds.Right - offset), bounds.Y, (float)(bounds.Right - offset), bounds.Bottom, axis.GetMinorGridLines());
                            }
                            else
                            {
                                LineHelper.DrawLine(context, (float)(bounds.X + offset), bounds.Y, (float)(bounds.X + offset), bounds.Bottom, axis.GetMinorGridLines());
                            }
                        }
                        else
                        {
                            if (axis.IsPlotOrderReversed)
                            {
                                LineHelper.DrawLine(context, bounds.X, (float)(bounds.Y + offset), bounds.Right, (float)(bounds.Y + offset), axis.GetMinorGridLines());
                            }
                            else
                            {
                                LineHelper.DrawLine(context, bounds.X, (float)(bounds.Bottom - offset), bounds.Right, (float)(bounds.Bottom - offset), axis.GetMinorGridLines());
                            }
                        }
                    }

                    // Stepping mirrors the major loop but uses minorUnit, and MinorUnitScale on
                    // date axes.
                    if (dateAxis)
                    {
                        position = AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)minorUnit, (int)position, axis.GetChartArea().vmethod_0());
                    }
                    else if (!chart.IsXYType() && horizontalAxis)
                    {
                        position += minorUnit * axis.TickMarkSpacing;
                    }
                    else
                    {
                        position = ato.ChartMath.AddDecimal(position, minorUnit);
                    }
                }

                return;
            }

            // Logarithmic axes only reach here, because the linear and date branch above always
            // returns. Minor lines are drawn per decade from rangeMin, at Math.Pow(factor, digit)
            // * 10^decade for factor 1 to 10. Each value is passed through ToLogValue before it is
            // compared with maxValue or turned into an offset.
            double logMinorUnit = axis.MinorUnit;
            // GetPowerOfTen of MinorUnit is the exponent applied to each factor below.
            int digit = ato.ChartMath.GetPowerOfTen(logMinorUnit);
            // This path is reached only by logarithmic axes, so minorStep is always the log-space
            // value of MinorUnit.
            double minorStep = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(logMinorUnit) : logMinorUnit;
            if (axis.GetMinorGridLines().IsVisible() && logMinorUnit > 0.0)
            {
                // The bound goes one minorStep past maxValue so the last pass still yields lines
                // below maxValue. Any line beyond maxValue is then dropped by the check inside.
                for (double decade = rangeMin; decade <= maxValue + minorStep; decade = ato.ChartMath.AddDecimal(decade, minorStep))
                {
                    for (int factor = 1; factor <= 10; factor++)
                    {
                        // For example, with digit 1 the pass at decade d gives 1×10^d, 2×10^d, and
                        // so on up to 10×10^d.
                        double lineValue = Math.Pow(factor, digit) * Math.Pow(10.0, decade);
                        lineValue = ato.ChartMath.ToLogValue(lineValue);
                        // Factor 1 is drawn only on the first pass. On later passes its position
                        // can match the factor 10 line of the previous pass, for example when
                        // digit is 1 and minorStep is 1.
                        if ((factor != 1 || decade == rangeMin) && lineValue <= maxValue)
                        {
                            // Offsets come from log-space distances. This loop has no border
                            // exclusion and no skip where a major line already stands.
                            double offset = pixelsPerUnit * (lineValue - rangeMin);
                            if (verticalLines)
                            {
                                if (axis.IsPlotOrderReversed)
                                {
                                    LineHelper.DrawLine(context, (float)(bounds.Right - offset), bounds.Y, (float)(bounds.Right - offset), bounds.Bottom, axis.GetMinorGridLines());
                                }
                                else
                                {
                                    LineHelper.DrawLine(context, (float)(bounds.X + offset), bounds.Y, (float)(bounds.X + offset), bounds.Bottom, axis.GetMinorGridLines());
                                }
                            }
                            else
                            {
                                if (axis.IsPlotOrderReversed)
                                {
                                    LineHelper.DrawLine(context, bounds.X, (float)(bounds.Y + offset), bounds.Right, (float)(bounds.Y + offset), axis.GetMinorGridLines());
                                }
                                else
                                {
                                    LineHelper.DrawLine(context, bounds.X, (float)(bounds.Bottom - offset), bounds.Right, (float)(bounds.Bottom - offset), axis.GetMinorGridLines());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws concentric regular polygons with `sides` vertices for the major and then the minor
        /// values of the axis, centred in bounds. It returns when flag 8532 is on or bounds is
        /// empty.
        /// </summary>
        internal static void DrawRadialGridLines(Graphics2.RenderContext context, bgq.Axis axis, Rectangle bounds, int sides)
        {
            if (Config2.FeatureFlags.atbg(8532))
            {
                return;
            }

            if (ato.ChartMath.IsEmptyRectangle(bounds))
            {
                return;
            }

            // For example, five sides give a step of 2π/5, that is 72 degrees between vertices.
            double angleStep = 2.0 * Math.PI / sides;
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            // The radius comes from the width alone, by integer division. For example, a width of
            // 301 gives 150.
            double radius = bounds.Width / 2;
            double max;
            double min;
            double major;
            double minor;
            // When GetChartArea().ylm is set and this axis is GetChartArea().method_9(), the limits come from
            // ynj..ynm, passed through ToLogValue on a logarithmic axis. Otherwise method_12..method_16
            // supply them as they are.
            if (axis.GetChartArea().ylm && ReferenceEquals(axis, axis.GetChartArea().GetPrimaryValueAxis()))
            {
                max = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.ynj) : axis.ynj;
                min = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.ynk) : axis.ynk;
                major = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.ynl) : axis.ynl;
                minor = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.ynm) : axis.ynm;
            }
            else
            {
                max = axis.GetScaledMax();
                min = axis.GetScaledMin();
                major = axis.GetScaledMajorUnit();
                minor = axis.GetScaledMinorUnit();
            }

            if (major > 0.0)
            {
                // Rings start one major unit above min, so no ring is drawn at the centre. For
                // example, radius 100 with range 0..50 puts the ring for value 10 at 20 pixels.
                double value = min + major;
                while (value <= max)
                {
                    double distance = Math.Abs(value - min);
                    double ringRadius = radius * distance / (max - min);
                    // The walk starts at the top vertex (π/2). Because y is subtracted and the
                    // angle decreases, it runs clockwise on screen.
                    double angle = Math.PI / 2.0;
                    PointF previous = PointF.Empty;
                    for (int side = 0; side < sides; side++)
                    {
                        // Visibility is tested at each vertex. When the style is hidden, only the
                        // angle advances and nothing is drawn.
                        if (axis.GetMajorGridLines().IsVisible())
                        {
                            PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                            if (side == 0)
                            {
                                // On the first side, previous is set to the vertex one step back,
                                // which is the last vertex of the walk. The first segment
                                // therefore closes the polygon, and a ring gets `sides` segments.
                                previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                            }

                            // Segments shorter than one pixel on both axes are not drawn, and
                            // previous stays put. The next segment then starts from the last
                            // vertex that was drawn, so tiny rings near the centre shrink to fewer
                            // lines or to none.
                            if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                            {
                                LineHelper.DrawLinePoints(context, current, previous, axis.GetMajorGridLines());
                                previous = current;
                            }
                        }

                        angle -= angleStep;
                    }

                    value = ato.ChartMath.AddDecimal(value, major);
                }
            }

            // Minor rings cover the whole range, including values where a major ring is already
            // drawn, because this method has no coincidence check.
            if (!(minor > 0.0))
            {
                return;
            }

            double minorValue = min + minor;
            while (minorValue <= max)
            {
                double distance = Math.Abs(minorValue - min);
                double ringRadius = radius * distance / (max - min);
                double angle = Math.PI / 2.0;
                PointF previous = PointF.Empty;
                for (int side = 0; side < sides; side++)
                {
                    if (axis.GetMinorGridLines().IsVisible())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (side == 0)
                        {
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }

                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineHelper.DrawLinePoints(context, current, previous, axis.GetMinorGridLines());
                            previous = current;
                        }
                    }

                    angle -= angleStep;
                }

                minorValue = ato.ChartMath.AddDecimal(minorValue, minor);
            }
        }

        /// <summary>
        /// Draws a vertical value axis at locationX with its labels, major and minor tick marks,
        /// and display-unit text. It returns when flag 8536 is on or bounds is empty.
        /// </summary>
        internal static void DrawAxisLabels(Graphics2.RenderContext context, bgq.Axis axis, bool needInverted, float locationX, Rectangle bounds, age.ChartSeries chart)
        {
            if (Config2.FeatureFlags.atbg(8536))
            {
                return;
            }

            if (ato.ChartMath.IsEmptyRectangle(bounds))
            {
                return;
            }

            Stacking.ChartType chartType = chart.GetChartType();
            ckl.LabelStyle labelStyle = axis.GetTickLabelStyle();
            // The first data point supplies the number format and its linked state. When the point
            // is null, numberFormat is null and sourceLinked is false.
            acj.DataPoint firstPoint = chart.GetPoints().GetPoint(0);
            string numberFormat = firstPoint != null ? firstPoint.vmethod_6() : null;
            bool sourceLinked = firstPoint != null && firstPoint.IsNumberFormatLinked();
            bool useSourceFormat = false;
            // The source format is used only when the tick-label style is linked to the source and
            // a first point exists. Otherwise labels go through FormatCategoryLabel.
            if (labelStyle.LinkedSource && firstPoint != null)
            {
                useSourceFormat = true;
            }

            LineHelper.DrawLine(context, locationX, bounds.Y, locationX, bounds.Bottom, axis.GetAxisLine());
            cob.ChartTextItem textItem = axis.GetDisplayUnit();
            // By default labels are Far-aligned, so they end next to the axis on its left. The
            // cases below switch to Near when the labels sit on the right.
            alf.TextAlignment alignment = alf.TextAlignment.Far;
            float labelX = 0f;
            // tickGap is twice the major tick length. It keeps right-side labels clear of the tick
            // marks and is taken off the label box width.
            float tickGap = 2 * axis.GetMajorTickLength();
            // halfHeight is half the label box height, so each label is centred vertically on its
            // tick.
            float halfHeight = axis.ynq / 2f;
            // axis.ynw picks the label column. 1 places it left of bounds, 2 places it right of
            // bounds past tickGap, and 3 places it beside the axis line on the side set by
            // needInverted. Any other value leaves labelX at 0 and does not move the display-unit
            // frame sideways.
            if (axis.ynw == 1)
            {
                // For example, bounds.X 100 and ynp 40 give labelX 60. The display-unit frame then
                // ends at x = 60.
                labelX = bounds.X - axis.ynp;
                textItem.GetFrame().yqb.X = (int)labelX - textItem.GetFrame().yqb.Width;
            }
            else if (axis.ynw == 2)
            {
                alignment = alf.TextAlignment.Near;
                labelX = bounds.Right;
                labelX += tickGap;
                textItem.GetFrame().yqb.X = (int)(labelX + axis.ynp);
            }
            else if (axis.ynw == 3)
            {
                if (needInverted)
                {
                    alignment = alf.TextAlignment.Near;
                    labelX = locationX;
                    labelX += tickGap;
                    textItem.GetFrame().yqb.X = (int)(labelX + axis.ynp);
                }
                else
                {
                    labelX = locationX - axis.ynp;
                    textItem.GetFrame().yqb.X = (int)labelX - textItem.GetFrame().yqb.Width;
                }
            }

            textItem.GetFrame().yqb.Y = bounds.Y;
            // axis.ynv holds the tick values. On a log axis they are exponents, which is why the
            // label value goes through Pow10.
            ArrayList tickValues = axis.ynv;
            double maxValue = axis.GetScaledMax();
            double minValue = axis.GetScaledMin();
            double majorUnit = axis.GetScaledMajorUnit();
            axis.GetScaledMinorUnit();
            // The tolerance is relative to majorUnit. It decides whether the gap to a neighbouring
            // tick counts as exactly one major unit.
            double tolerance = 1E-10;
            // Without reversal, max is at the top and the list is walked from last to first. With
            // reversal, min is at the top and the list is walked forward.
            if (!axis.IsPlotOrderReversed)
            {
                for (int index = tickValues.Count - 1; index >= 0; index--)
                {
                    double tickValue = Convert.ToDouble(tickValues[index]);
                    double labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(tickValue) : tickValue;
                    // A tick is drawn only if its gap to a neighbour equals majorUnit. Indexes 2
                    // and up compare with the previous entry, and indexes 0 and 1 with the next
                    // one. For example, majorUnit 10 with ticks 0, 10, 20, 25 skips 25, because
                    // |10 − 5| / 10 = 0.5, and its tick mark is skipped too. A list of one tick is
                    // drawn.
                    if (index - 1 > 0)
                    {
                        if (Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
                        {
                            continue;
                        }
                    }
                    else if (index + 1 < tickValues.Count && Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
                    {
                        continue;
                    }

                    // For example, bounds.Y 0, Height 200, range 0..100 and tick 25 give y = 150.
                    float y = (float)(bounds.Y + (maxValue - tickValue) / (maxValue - minValue) * bounds.Height);
                    // When ynw is 0, label text is suppressed, but the major tick mark is still
                    // drawn.
                    if (axis.ynw != 0)
                    {
                        // Time-scale chart types divide the value by 100 and switch to a format
                        // from atbh. numberFormat is declared outside the loop, so the new format
                        // also holds for the ticks after this one.
                        if (AxisScaleHelper.IsTimeScaleType(chartType))
                        {
                            labelValue /= 100.0;
                            numberFormat = Config2.FeatureFlags.atbh(240440);
                        }

                        string text = "";
                        // Non-logarithmic values are scaled by 10 to the integer part of
                        // method_11().vmethod_0(). For example, 3 with 2 becomes 300. Logarithmic
                        // values already went through Pow10 and are left as they are.
                        labelValue = axis.IsLogarithmic ? labelValue : labelValue * Math.Pow(10.0, (int)axis.GetDisplayUnit().GetUnit());
                        Color fontColor = labelStyle.FontColor;
                        // The colour starts from the style's font colour. GetColorForValue may
                        // replace it based on the format that applies, either the source format or
                        // the style's own.
                        if (useSourceFormat)
                        {
                            text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), labelValue, numberFormat, sourceLinked);
                            fontColor = DataLabelLayout.GetColorForValue(labelValue, numberFormat, fontColor);
                        }
                        else
                        {
                            text = FormatCategoryLabel(axis, labelValue);
                            fontColor = DataLabelLayout.GetColorForValue(labelValue, labelStyle.imethod_0(), fontColor);
                        }

                        // The label box starts at labelX, is ynp − tickGap wide and ynq high, and
                        // is centred on y. For example, y 150 with ynq 20 gives a box from 140 to
                        // 160.
                        RectangleF layout = new RectangleF(labelX, y - halfHeight, axis.ynp - tickGap, axis.ynq);
                        DrawRotatedText(context, Rectangle.Round(layout), text, labelStyle.Rotation, labelStyle.Font, fontColor, alignment, alf.TextAlignment.Center);
                    }

                    DrawMajorTickMarks(context, axis, needInverted, locationX, y);
                }
            }
            else
            {
                for (int index = 0; index < tickValues.Count; index++)
                {
                    double tickValue = Convert.ToDouble(tickValues[index]);
                    double labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(tickValue) : tickValue;
                    if (index - 1 > 0)
                    {
                        if (Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
                        {
                            continue;
                        }
                    }
                    else if (index + 1 < tickValues.Count && Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
                    {
                        continue;
                    }

                    // With reversal, y grows with the value. The same tick 25 over range 0..100 in
                    // 200 pixels gives y = 50.
                    float y = (float)(bounds.Y + (tickValue - minValue) / (maxValue - minValue) * bounds.Height);
                    if (axis.ynw != 0)
                    {
                        if (AxisScaleHelper.IsTimeScaleType(chartType))
                        {
                            labelValue /= 100.0;
                            // This branch takes its time format from a different atbh key than the
                            // forward branch does.
                            numberFormat = Config2.FeatureFlags.atbh(240448);
                        }

                        string text = "";
                        labelValue = axis.IsLogarithmic ? labelValue : labelValue * Math.Pow(10.0, (int)axis.GetDisplayUnit().GetUnit());
                        Color fontColor = labelStyle.FontColor;
                        if (useSourceFormat)
                        {
                            text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), labelValue, numberFormat, sourceLinked);
                            fontColor = DataLabelLayout.GetColorForValue(labelValue, numberFormat, fontColor);
                        }
                        else
                        {
                            text = FormatCategoryLabel(axis, labelValue);
                            fontColor = DataLabelLayout.GetColorForValue(labelValue, labelStyle.imethod_0(), fontColor);
                        }

                        RectangleF layout = new RectangleF(labelX, y - halfHeight, axis.ynp - tickGap, axis.ynq);
                        DrawRotatedText(context, Rectangle.Round(layout), text, labelStyle.Rotation, labelStyle.Font, fontColor, alignment, alf.TextAlignment.Center);
                    }

                    DrawMajorTickMarks(context, axis, needInverted, locationX, y);
                }
            }

            // Minor ticks are drawn once, across the whole height, after all major ticks.
            DrawMinorTickMarks(context, axis, needInverted, locationX, bounds.Y, bounds.Bottom);
            // The display-unit text is limited to the size of bounds and drawn after the labels
            // and ticks, so it lies over them.
            textItem.GetFrame().SetMaxWidth(bounds.Width);
            textItem.GetFrame().SetMaxHeight(bounds.Height);
            CellTextRenderer.DrawFormattedText(axis.GetChartArea(), textItem);
        }

        /// <summary>
        /// Draws one major tick at height y beside locationX. It returns when flag 8540 is on.
        /// </summary>
        private static void DrawMajorTickMarks(Graphics2.RenderContext context, bgq.Axis axis, bool needInverted, float locationX, float y)
        {
            if (Config2.FeatureFlags.atbg(8540))
            {
                return;
            }

            // The yny flag of the axis returned by GetAxisOfKind flips the side chosen for Inside
            // and Outside ticks.
            bgq.Axis crossingAxis = GetAxisOfKind(axis);
            bool drawRight = false;
            bool drawLeft = false;
            // Cross draws on both sides. Inside draws right, or left when needInverted is set.
            // Outside draws the opposite side to Inside. A set yny swaps the Inside and Outside
            // choices, and any other tick type draws nothing.
            switch (axis.MajorTickMark)
            {
                case bpl.TickMarkType.Cross:
                    drawRight = true;
                    drawLeft = true;
                    break;
                case bpl.TickMarkType.Inside:
                    drawRight = true;
                    if (needInverted)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }

                    if (crossingAxis.yny)
                    {
                        if (needInverted)
                        {
                            drawRight = true;
                            drawLeft = false;
                        }
                        else
                        {
                            drawRight = false;
                            drawLeft = true;
                        }
                    }

                    break;
                case bpl.TickMarkType.Outside:
                    drawLeft = true;
                    if (needInverted)
                    {
                        drawLeft = false;
                        drawRight = true;
                    }

                    if (crossingAxis.yny)
                    {
                        if (!needInverted)
                        {
                            drawRight = true;
                            drawLeft = false;
                        }
                        else
                        {
                            drawRight = false;
                            drawLeft = true;
                        }
                    }

                    break;
            }

            if (drawRight)
            {
                // A right tick runs from locationX outward by the major tick length, and a left
                // tick ends at locationX. Both use the axis line style.
                LineHelper.DrawLine(context, locationX, y, locationX + axis.GetMajorTickLength(), y, axis.GetAxisLine());
            }

            if (drawLeft)
            {
                LineHelper.DrawLine(context, locationX - axis.GetMajorTickLength(), y, locationX, y, axis.GetAxisLine());
            }
        }

        /// <summary>
        /// Draws evenly spaced minor ticks between top and bottom beside locationX, with sides
        /// chosen as for major ticks. It returns when flag 8544 is off or the minor tick type is
        /// None.
        /// </summary>
        private static void DrawMinorTickMarks(Graphics2.RenderContext context, bgq.Axis axis, bool needInverted, float locationX, float top, float bottom)
        {
            if (!Config2.FeatureFlags.atbg(8544))
            {
                return;
            }

            if (axis.MinorTickMark == bpl.TickMarkType.None)
            {
                return;
            }

            bgq.Axis crossingAxis = GetAxisOfKind(axis);
            bool drawRight = false;
            bool drawLeft = false;
            switch (axis.MinorTickMark)
            {
                case bpl.TickMarkType.Cross:
                    drawRight = true;
                    drawLeft = true;
                    break;
                case bpl.TickMarkType.Inside:
                    drawRight = true;
                    if (needInverted)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }

                    if (crossingAxis.yny)
                    {
                        if (needInverted)
                        {
                            drawRight = true;
                            drawLeft = false;
                        }
                        else
                        {
                            drawRight = false;
                            drawLeft = true;
                        }
                    }

                    break;
                case bpl.TickMarkType.Outside:
                    drawLeft = true;
                    if (needInverted)
                    {
                        drawLeft = false;
                        drawRight = true;
                    }

                    if (crossingAxis.yny)
                    {
                        if (!needInverted)
                        {
                            drawRight = true;
                            drawLeft = false;
                        }
                        else
                        {
                            drawRight = false;
                            drawLeft = true;
                        }
                    }

                    break;
            }

            // The spacing comes from the axis's MinorUnit, MaxValue and MinValue directly, not
            // from the scaled getters the labels use. For example, minor 5 over range 0..100 in
            // 200 pixels gives 10 pixels.
            float step = (float)(axis.MinorUnit / (axis.MaxValue - axis.MinValue) * (bottom - top));
            float start;
            // Without reversal, ticks start at the bottom and move up, which is why the step is
            // negated. With reversal, they start at the top and move down.
            if (!axis.IsPlotOrderReversed)
            {
                start = bottom;
                step = -step;
            }
            else
            {
                start = top;
            }

            float position = start;
            // The do-while always draws a tick at the start position. The loop stops when the step
            // is zero, which prevents an endless loop, or when position leaves top..bottom. For
            // example, a 10-pixel step from 200 to 0 draws 21 ticks.
            do
            {
                if (drawRight)
                {
                    LineHelper.DrawLine(context, locationX, position, locationX + axis.GetMinorTickLength(), position, axis.GetAxisLine());
                }

                if (drawLeft)
                {
                    LineHelper.DrawLine(context, locationX - axis.GetMinorTickLength(), position, locationX, position, axis.GetAxisLine());
                }

                position += step;
            }
            while (step != 0f && top <= position && position <= bottom);
        }
    }
}
