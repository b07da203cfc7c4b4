/*
 * Measures the tick labels of an axis in a chart area that has an elevation, wall corners and a
 * floor edge, so the layout can reserve room for them. MeasureTickLabels splits the axis line into
 * equal steps, decides whether that line is horizontal, shallow or steep, and then measures in one
 * of three ways: automatic rotation, a fixed angled rotation, or fixed 0 or 90 degree labels. The
 * automatic and the fixed upright paths loop. Each pass raises axis.TickLabelSpacing until one
 * label fits its step, then shrinks the reserved band while labels leave spare room, testing
 * against the widest line that MaxLabelWidth reports. The results go back onto axis.ynp through
 * axis.ynu and are also returned, so callers can read either the returned size or the axis fields.
 */
using System;
using System.Collections;
using System.Drawing;
using Graphics2;
using Categories;
using Charting.Layout;
using Units;
using TextMeasurement;
using Charting11;
using App.Charts.Labels;

namespace App.Charting
{
    internal partial struct AxisLabelLayout
    {
        /// <summary>
        /// Measures the tick labels of one axis and returns the largest label width and height,
        /// plus any stacked label levels. This is not a pure query: it may raise
        /// axis.TickLabelSpacing, change the label rotation and its automatic-rotation flag, set
        /// the label offset, and write axis.ynp, ynq, ynr, yns, ynt and ynu. It returns an empty
        /// size when the axis is hidden, its labels sit inside, it has no ticks, or ChartMath.IsEmptyRectangle
        /// rejects the bounds.
        /// </summary>
        internal static Size MeasureTickLabels(RenderContext context, bgq.Axis axis, Rectangle bounds, int categoryCount, bool isVertical, age.ChartSeries series)
        {
            // Works on a shallow copy of axis.ynv, the tick values that every measuring loop below
            // walks by index. MaxLabelWidth reads axis.ynv itself.
            ArrayList ticks = (ArrayList)axis.ynv.Clone();
            ckl.LabelStyle labelStyle = axis.GetTickLabelStyle();
            // All four guards must pass. Otherwise control drops to the empty Size at the end, and
            // no axis field or spacing has been written on that path.
            if (axis.IsVisible && axis.TickLabelPosition != boz.TickLabelPosition.Inside && ticks.Count != 0 && !ato.ChartMath.IsEmptyRectangle(bounds))
            {
                l.ChartArea area = axis.GetChartArea();
                bgq.Axis crossAxis = area.GetPrimaryValueAxis();
                bool crossesAtMinimum = false;
                // Exact equality: crossesAtMinimum is true only when the primary value axis
                // crosses at precisely its minimum value. It is used only by the
                // negative-elevation check that follows.
                if (crossAxis.MinValue == crossAxis.CrossAt) crossesAtMinimum = true;
                // With a negative elevation, labels are measured only when the value axis crosses
                // somewhere other than its minimum and the labels are placed at the axis. Every
                // other negative-elevation case returns an empty size at once. An elevation of
                // zero or more skips this check.
                if (area.Elevation < 0) if (area.Elevation >= 0 || crossesAtMinimum || axis.TickLabelPosition !=
                            boz.TickLabelPosition.Axis) return new Size(0, 0);
                // isCategoryAxis starts true and is cleared only for non-category axes. Many later
                // branches use it to choose custom label text, stacked levels and rotation rules.
                bool isCategoryAxis = true;
                PointF[] axisLine;
                // Category axes take their reference line from ChartLayoutHelper.GetWallCorners
                // and every other axis type from GetFloorEdge. Only points 0 and 1 of the returned
                // array are read below, as the two ends of the axis line.
                if (axis.GetAxisType() == aci.AxisOrientation.Category) axisLine = ChartLayoutHelper.GetWallCorners(area); else
                {
                    axisLine = ChartLayoutHelper.GetFloorEdge(area);
                    isCategoryAxis = false;
                }
                bool isTimeScale = false;
                // A time-scale category axis calls axis.imethod_2(false) and resets
                // TickLabelSpacing to 1 before measuring. Any spacing the loops settle on
                // therefore starts again from one label per tick on each call.
                if (isCategoryAxis && axis.CategoryType == AxisCategoryType.TimeScale)
                {
                    isTimeScale = true;
                    axis.imethod_2(false);
                    axis.TickLabelSpacing = 1;
                }
                bool isHorizontal = false;
                // Exact float equality: the line counts as horizontal only when both end points
                // share the same Y. Any slope, however small, leaves isHorizontal false, and the
                // shallow-angle test decides instead.
                if (axisLine[0].Y == axisLine[1].Y) isHorizontal = true;
                // divisions is the number of equal steps the axis line is split into. For example,
                // 5 categories with labels between categories give 5 steps and on-tick labels give
                // 4. A single on-tick category would give 0 and is raised to 1.
                int divisions = 0;
                if (isCategoryAxis)
                {
                    // Showing the data table also forces between-category counting, which gives
                    // one step per category instead of one per gap.
                    bool betweenCategories = axis.AxisBetweenCategories || area.IsDataTableShown;
                    if (isTimeScale)
                    {
                        // The int casts drop any fractional part of the primary category axis
                        // bounds before GetUnitDifference works in axis.BaseUnitScale units.
                        int maxValue = (int)area.GetPrimaryCategoryAxis().MaxValue;
                        int minValue = (int)area.GetPrimaryCategoryAxis().MinValue;
                        DateUnit baseUnit = axis.BaseUnitScale;
                        // Between categories the count is one more than the unit difference. For
                        // example, if GetUnitDifference returns 10, divisions is 11 here and 10 in
                        // the branch below.
                        if (betweenCategories) divisions = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0()) + 1; else
                        {
                            divisions = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0());
                            // A zero unit difference, with max equal to min, is raised to 1 so the
                            // step divisions below stay finite.
                            if (divisions == 0) divisions = 1;
                        }
                    }
                    else if (betweenCategories) divisions = categoryCount; else
                    {
                        divisions = categoryCount - 1;
                        // One category placed on the tick leaves no gap; it is counted as one
                        // step, as in the time-scale case.
                        if (divisions == 0) divisions = 1;
                    }
                }
                else divisions = ticks.Count;
                // Screen distance of one step in each direction along the projected line. For
                // example, a line from (100, 400) to (500, 300) split into 4 divisions gives stepX
                // = 100 and stepY = 25.
                float stepX = (float)Math.Abs((axisLine[1].X - axisLine[0].X) / divisions);
                float stepY = (float)Math.Abs((axisLine[1].Y - axisLine[0].Y) / divisions);
                if (isCategoryAxis)
                {
                    if (isVertical)
                    {
                        // A vertical category axis ignores the projected line. stepX is zeroed and
                        // stepY spreads the plot height from area.GetPlotLayout() evenly over the
                        // divisions. For example, a plot height of 300 over 6 divisions gives 50.
                        stepX = 0;
                        // Vertical category axes take their step from area.method_13().GetPlotHeight(), not
                        // from the projected axis line.
                        stepY = (float)(area.GetPlotLayout().GetPlotHeight() / divisions);
                    }
                }

                // Determine whether the axis line is close to horizontal.
                double angle = axisLine[1].X == axisLine[0].X ? Math.PI / 2 : Math.Atan(Math.Abs((axisLine[0].Y - axisLine[1].Y) /
                    (axisLine[1].X - axisLine[0].X)));
                // Slope of the axis line in whole degrees, from 0 to 90. A line with equal X at
                // both ends is taken as 90 degrees directly, with no division. For example, a rise
                // of 100 over a run of 400 gives atan(0.25), about 14 degrees before
                // ChartMath.RoundToInt.
                int angleDegrees = ato.ChartMath.RoundToInt(angle * 180 / Math.PI);
                bool isShallow = false;
                // isShallow holds when the angle is at or below the ChartMath.zco threshold. Lines
                // steeper than that are treated as steep in every box-sizing branch below.
                if (angleDegrees <= ato.ChartMath.zco) isShallow = true;

                // Turn off the automatic rotation
                if (isCategoryAxis)
                {
                    // On a category axis, automatic rotation is switched off and the rotation
                    // reset to 0 when the line is exactly horizontal or steeper than the
                    // threshold. Only a sloped but shallow category axis keeps automatic rotation.
                    if (labelStyle.IsAutoRotation() && (isHorizontal || !isShallow))
                    {
                        labelStyle.SetAutoRotation(false);
                        labelStyle.Rotation = 0;
                    }
                }
                else if (labelStyle.IsAutoRotation() && !isShallow)
                {
                    // Non-category axes keep automatic rotation on both horizontal and shallow
                    // lines and lose it only on a steep line. They can therefore still be turned
                    // to 90 degrees by the fit tests below.
                    labelStyle.SetAutoRotation(false);
                    labelStyle.Rotation = 0;
                }

                // When this interval is larger than the current TickLabelSpacing, it replaces the
                // spacing as the step multiplier for the non-vertical label box.
                int interval = GetLabelInterval(axis);

                // Get the perpendicular extent of the maximum label size.
                ArrayList labels = area.GetSeriesCollection().GetFirstGroup();
                // labels, the first group, supplies custom category text. labelLevels, the group
                // lists, drives the stacked multi-level labels that are measured after the main
                // pass.
                ArrayList[] labelLevels = area.GetSeriesCollection().GetGroupLists();
                // When yoy is set on a time-scale axis, custom labels are matched to ticks through
                // their tag rather than by list position.
                bool labelsByTag = area.GetSeriesCollection().yoy;
                bool hasLabelLevels = false;
                // hasLabelLevels makes the label box one pixel wider for each measured tick when
                // labels are unrotated and the axis is not vertical. In the automatic path it also
                // stops the pass after the first tick.
                if (isCategoryAxis && labelLevels != null && labelLevels.Length > 0 && labels.Count > 0) hasLabelLevels = true;
                // scale is the divisor used when the label offset is turned into pixels at the
                // first tick of each pass.
                float scale = ato.ChartMath.GetLabelOffsetReference(area, isVertical);
                // labelText and labelVisible are shared across ticks and passes. Each lookup
                // reassigns them just before FormatValue, so they hold only the most recently
                // matched custom label.
                string labelText = "";
                bool labelVisible = false;
                bool useCustomLabels = false;
                if (isCategoryAxis)
                {
                    // Custom text applies to category axes whose style links to a source or whose
                    // series have label levels. In both cases the first group must hold at least
                    // one label.
                    if (labelStyle.LinkedSource && labels.Count > 0) useCustomLabels = true;
                    if (labelLevels != null && labelLevels.Length > 0 && labels.Count > 0) useCustomLabels = true;
                }
                SizeF labelBounds = new SizeF(0, 0);
                // maxWidth and maxHeight collect the largest measured label box. startMargin and
                // endMargin hold how far the first and last labels overhang the axis ends, later
                // copied to ynt and ynu when ShouldOffsetLabels applies.
                int maxWidth = 0;
                int maxHeight = 0;
                int startMargin = 0;
                int endMargin = 0;

                // Rotation will occur
                if (labelStyle.IsAutoRotation())
                {
                    // heightFraction is the share of the bounds reserved across the axis for the
                    // label band. Each shrink pass multiplies it by 4/5: 0.55, 0.44, 0.352,
                    // 0.2816, 0.2253, 0.1802. At that point the 0.2 floor in the shrink test stops
                    // further passes.
                    float heightFraction = 0.55F;
                    // A long sample sentence measured in the label font gives sampleSize. Its
                    // Height serves as one line height in the fit tests, and its Width scales the
                    // label offset.
                    Size sampleSize = TextMeasurer.MeasureTextBox(context, @"The quick brown fox jumps over the lazy dog", labelStyle.Font);
                    // widestLabel is computed once, before the loop. Changes to spacing or
                    // rotation inside the loop do not update it.
                    float widestLabel = MaxLabelWidth(context, axis, series);
                    while (true)
                    {
                        // Every pass starts from zeroed accumulators, so a retried or shrunk pass
                        // leaves nothing behind from earlier passes except the axis spacing and
                        // the label rotation.
                        maxWidth = 0;
                        maxHeight = 0;
                        startMargin = 0;
                        endMargin = 0;
                        bool retry = false;
                        if (!isVertical)
                        {
                            // determine the bounds of the label
                            if (interval > axis.TickLabelSpacing) if (isHorizontal)
                                {
                                    labelBounds.Width = stepX * interval;
                                    labelBounds.Height = bounds.Height * heightFraction;
                                }
                                else if (isShallow)
                                {
                                    labelBounds.Width = stepX * interval;
                                    labelBounds.Height = bounds.Height * heightFraction;
                                }
                                else
                                {
                                    labelBounds.Width = bounds.Width * 0.5F;
                                    labelBounds.Height = stepY * interval;
                                } else if (isHorizontal)
                            {
                                labelBounds.Width = stepX * axis.TickLabelSpacing;
                                labelBounds.Height = bounds.Height * heightFraction;
                            }
                            else if (isShallow)
                            {
                                labelBounds.Width = stepX * axis.TickLabelSpacing;
                                labelBounds.Height = bounds.Height * heightFraction;
                            }
                            else
                            {
                                labelBounds.Width = bounds.Width * 0.5F;
                                labelBounds.Height = stepY * axis.TickLabelSpacing;
                            }

                            // The spacing is only adjusted while the axis keeps it automatic. A
                            // fixed spacing is measured exactly as set.
                            if (axis.IsTickLabelSpacingAuto())
                            {
                                if (Math.Abs(labelStyle.Rotation) == 0)
                                {
                                    if (isHorizontal)
                                    {
                                        // Unrotated labels on a flat line must fit the widest
                                        // label into the box width. Category axes widen the
                                        // spacing. Other axes turn to 90 degrees and also widen
                                        // the spacing only when even one line height does not fit.
                                        // For example, a box 40 wide, a widest label of 70 and a
                                        // line height of 14 make a value axis rotate but keep its
                                        // spacing.
                                        if (labelBounds.Width < widestLabel)
                                        {
                                            retry = true;
                                            if (isCategoryAxis)
                                            {
                                                axis.TickLabelSpacing += 1;
                                            }
                                            else
                                            {
                                                labelStyle.Rotation = 90;
                                                if (labelBounds.Width < sampleSize.Height)
                                                {
                                                    axis.TickLabelSpacing += 1;
                                                }
                                            }
                                        }
                                    }
                                    else if (isShallow)
                                    {
                                        // A shallow line tries 90 degrees first, whatever the axis
                                        // type. It also widens the spacing when the box cannot
                                        // hold one line height.
                                        if (labelBounds.Width < widestLabel)
                                        {
                                            retry = true;
                                            labelStyle.Rotation = 90;
                                            if (labelBounds.Width < sampleSize.Height)
                                            {
                                                axis.TickLabelSpacing += 1;
                                            }
                                        }
                                    }
                                    else if (labelBounds.Height < sampleSize.Height)
                                    {
                                        // On a steep line, unrotated labels stack along the line,
                                        // so the box height must hold one line of text.
                                        retry = true;
                                        axis.TickLabelSpacing += 1;
                                    }
                                }
                                else if (Math.Abs(labelStyle.Rotation) == 90)
                                {
                                    // Upright labels on a horizontal or shallow axis stack side by
                                    // side, so the box width must hold one line height. On a steep
                                    // axis the box height must hold the widest label.
                                    if ((isHorizontal || isShallow) ? labelBounds.Width < sampleSize.Height : labelBounds.Height < widestLabel)
                                    {
                                        retry = true;
                                        axis.TickLabelSpacing += 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A vertical axis sizes its box as the step in Y times the spacing, by
                            // the band fraction of the bounds width. Unrotated labels then need
                            // one line height, and upright labels need the widest label.
                            labelBounds.Height = stepY * axis.TickLabelSpacing;
                            labelBounds.Width = bounds.Width * heightFraction;
                            if (axis.IsTickLabelSpacingAuto())
                            {
                                if (Math.Abs(labelStyle.Rotation) == 0)
                                {
                                    if (labelBounds.Height < sampleSize.Height)
                                    {
                                        retry = true;
                                        axis.TickLabelSpacing += 1;
                                    }
                                }
                                else if (Math.Abs(labelStyle.Rotation) == 90)
                                {
                                    if (labelBounds.Height < widestLabel)
                                    {
                                        retry = true;
                                        axis.TickLabelSpacing += 1;
                                    }
                                }
                            }
                        }
                        // Any adjustment restarts the pass, so the box is rebuilt from the new
                        // spacing or rotation before anything is measured.
                        if (retry) continue;

                        for (int i = 0; i < ticks.Count; i++)
                        {
                            // Set once per pass, on the first tick: the sample width times the
                            // label offset, divided by the area scale, then rounded by
                            // ChartMath.RoundUp.
                            if (i == 0) axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundUp(sampleSize.Width * axis.GetTickLabelStyle().Offset / scale));
                            string text = "";
                            // FormatCategoryLabel gives the default text. On category axes with
                            // custom labels, the lookup below can replace it.
                            text = FormatCategoryLabel(axis, ticks[i]);
                            if (isCategoryAxis)
                            {
                                // Tag lookup: the first label whose tag converts to the same axis
                                // ordinal as the tick supplies the text and visibility. A tick
                                // with no matching label keeps its default text.
                                if (useCustomLabels) if (isTimeScale && labelsByTag != false)
                                    {
                                        foreach (cfk.ChartLabel label in labels)
                                        {
                                            if (AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(ticks[i]))
                                            {
                                                labelText = label.Text();
                                                labelVisible = label.IsVisible();
                                                text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Position lookup: label i pairs with tick i. Ticks beyond
                                        // the end of the label list pass empty, invisible label
                                        // input to FormatValue.
                                        labelText = i < labels.Count ? ((cfk.ChartLabel)labels[i]).Text() : "";
                                        labelVisible = i < labels.Count ? ((cfk.ChartLabel)labels[i]).IsVisible() : false;
                                        text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                    }

                            }

                            // Measure the string
                            Size size = new Size(0, 0);
                            // The loop stops after the first tick in this case, so the box grows
                            // by exactly one pixel per pass. The box is rebuilt at the start of
                            // the next pass.
                            if (hasLabelLevels && labelStyle.Rotation == 0 && !isVertical) labelBounds.Width += 1;
                            // The text is fitted into labelBounds at the current rotation, centred
                            // both ways, and the resulting size feeds the running maxima.
                            size = TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, labelBounds, alf.TextAlignment.Center, alf.TextAlignment.Center);
                            if (size.Width > maxWidth) maxWidth = size.Width;
                            if (size.Height > maxHeight) maxHeight = size.Height;
                            // The first and last labels hang half their extent past the axis ends:
                            // half the height on a vertical axis and half the width otherwise.
                            // Integer division truncates, so a first label 47 wide gives a
                            // startMargin of 23.
                            if (i == 0) if (isVertical) startMargin = size.Height / 2; else startMargin = size.Width / 2;
                            if (i == ticks.Count - 1) if (isVertical) endMargin = size.Height / 2; else endMargin = size.Width / 2;
                            // With stacked levels and unrotated horizontal labels, only the first
                            // tick is measured. The levels are measured separately below.
                            if (hasLabelLevels && i == 0 && labelStyle.Rotation == 0 && !isVertical)
                            {
                                break;
                            }
                        }

                        // ynr and yns are written on every pass, so they end up holding the sizes
                        // from the last pass, the one that did not shrink.
                        axis.ynr = maxHeight;
                        axis.yns = maxWidth;
                        bool shrink = false;
                        if (isVertical)
                        {
                            // A vertical axis shrinks when the box is more than twice the tallest
                            // label and 4/5 of the box width still holds the widest label. For
                            // example, a box 90 high with labels 30 high gives a ratio of 3, so
                            // the next pass uses heightFraction 0.44 if the width test passes.
                            shrink = labelBounds.Height / maxHeight > 2 && heightFraction > 0.2 && (labelBounds.Width * 4 / 5) > widestLabel;
                        }
                        else if (!isHorizontal)
                        {
                            if (isShallow)
                            {
                                // On a shallow line the width ratio decides. For example, a box
                                // 120 wide with labels 50 wide gives 2.4, so the band shrinks. An
                                // exactly horizontal line never shrinks.
                                shrink = labelBounds.Width / maxWidth > 2 && heightFraction > 0.2;
                            }
                            else
                            {
                                shrink = labelBounds.Height / maxHeight > 2 && heightFraction > 0.2;
                            }
                        }
                        // The loop exits at the first pass that does not shrink, and that pass's
                        // measurements are the ones kept.
                        if (!shrink) break;
                        heightFraction = heightFraction * 4F / 5F;
                    }

                    // Do we need to reverse the sort order?
                    if (axis.IsPlotOrderReversed)
                    {
                        // With reversed plot order the first tick sits at the far end of the axis,
                        // so the two end overhangs trade places.
                        int temp = startMargin;
                        startMargin = endMargin;
                        endMargin = temp;
                    }
                }

                // Rotation will not occur
                else
                {
                    // Look at the bounds of the angled labels
                    if (labelStyle.Rotation != 0 && Math.Abs(labelStyle.Rotation) != 90)
                    {
                        // Fixed angled labels each get a box that runs from the label's own centre
                        // to the end of the plot, so labels further along get less room. fraction
                        // sets both the band depth and the lower clamp on the box.
                        float fraction = 0.5F;
                        float step = 0;
                        if (isVertical) step = stepY; else step = stepX;
                        Size sampleSize = new Size(0, 0);
                        for (int i = 0; i < ticks.Count; i++)
                        {
                            // reverseIndex counts ticks from the far end. Which index sets the
                            // room depends on the rotation sign and on whether plot order is
                            // reversed. Reversal is handled here, so this path ends without the
                            // margin swap.
                            int reverseIndex = ticks.Count - 1 - i;
                            // Room along the axis is the plot size minus the distance to the
                            // label's centre. For example, a plot height of 300, a step of 50 and
                            // index 1 give 300 - 50 - 25 = 225.
                            if (isVertical) if (axis.IsPlotOrderReversed) if (labelStyle.Rotation > 0)
                                    {
                                        labelBounds.Width = bounds.Width * fraction;
                                        labelBounds.Height = area.GetPlotLayout().GetPlotHeight() - (i * step) - (step / 2F);
                                    }
                                    else
                                    {
                                        labelBounds.Width = bounds.Width * fraction;
                                        labelBounds.Height = area.GetPlotLayout().GetPlotHeight() - (reverseIndex * step) - (step / 2F);
                                    } else if (labelStyle.Rotation > 0)
                                {
                                    labelBounds.Width = bounds.Width * fraction;
                                    labelBounds.Height = area.GetPlotLayout().GetPlotHeight() - (reverseIndex * step) - (step / 2F);
                                }
                                else
                                {
                                    labelBounds.Width = bounds.Width * fraction;
                                    labelBounds.Height = area.GetPlotLayout().GetPlotHeight() - (i * step) - (step / 2F);
                                } else if (axis.IsPlotOrderReversed) if (labelStyle.Rotation > 0)
                                    {
                                        labelBounds.Width = area.GetPlotLayout().GetPlotWidth() - (i * step) - (step / 2F);
                                        labelBounds.Height = bounds.Height * fraction;
                                    }
                                    else
                                    {
                                        labelBounds.Width = area.GetPlotLayout().GetPlotWidth() - (reverseIndex * step) - (step / 2F);
                                        labelBounds.Height = bounds.Height * fraction;
                                    } else if (labelStyle.Rotation > 0)
                                {
                                    labelBounds.Width = area.GetPlotLayout().GetPlotWidth() - (reverseIndex * step) - (step / 2F);
                                    labelBounds.Height = bounds.Height * fraction;
                                }
                                else
                                {
                                    labelBounds.Width = area.GetPlotLayout().GetPlotWidth() - (i * step) - (step / 2F);
                                    labelBounds.Height = bounds.Height * fraction;
                                }
                            // Clamps keep each box at least the given fraction of the bounds in
                            // both directions, so labels near the end of the plot still get a
                            // usable box.
                            if (labelBounds.Width < bounds.Width * fraction) labelBounds.Width = bounds.Width * fraction;
                            if (labelBounds.Height < bounds.Height * fraction) labelBounds.Height = bounds.Height * fraction;

                            // Determine the font scale
                            if (i == 0)
                            {
                                // A short sample text is measured only at the first tick, and only
                                // to set the label offset in pixels.
                                sampleSize = TextMeasurer.MeasureTextBox(context, @"Wygz doi", labelStyle.Font);
                                axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundUp(sampleSize.Width * axis.GetTickLabelStyle().Offset / scale));
                            }

                            // Apply the label format
                            string text = "";
                            text = FormatCategoryLabel(axis, ticks[i]);
                            if (isCategoryAxis)
                            {
                                // Same tag-matched or position-based custom label lookup as in the
                                // automatic-rotation path.
                                if (useCustomLabels) if (isTimeScale && labelsByTag != false)
                                    {
                                        foreach (cfk.ChartLabel label in labels)
                                        {
                                            if (AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(ticks[i]))
                                            {
                                                labelText = label.Text();
                                                labelVisible = label.IsVisible();
                                                text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        labelText = i < labels.Count ? ((cfk.ChartLabel)labels[i]).Text() : "";
                                        labelVisible = i < labels.Count ? ((cfk.ChartLabel)labels[i]).IsVisible() : false;
                                        text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                    }

                            }

                            // Get its extent
                            Size size = TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, labelBounds, alf.TextAlignment.Center, alf.TextAlignment.Center);
                            // maxWidth and maxHeight are running maxima over the ticks so far, not
                            // the size of this label alone.
                            if (size.Width > maxWidth) maxWidth = size.Width;
                            if (size.Height > maxHeight) maxHeight = size.Height;
                            // extent is the running maximum in the stepping direction: height on a
                            // vertical axis, width otherwise. It is compared with the label
                            // centre's distance from one axis end.
                            int extent = maxWidth;
                            if (isVertical) extent = maxHeight;

                            // Determine the offset.
                            switch (axis.GetFormat())
                            {
                                // Start and End alignment follow the same rule. Positive rotation
                                // can grow startMargin, and zero or negative rotation can grow
                                // endMargin. Reversed plot order measures the position from the
                                // other end.
                                case adv.LabelAlignment.Start:

                                    if (axis.IsPlotOrderReversed)
                                    {
                                        if (labelStyle.Rotation > 0)
                                        {
                                            // position is the distance from the relevant axis end
                                            // to this label's centre, and any extent beyond it
                                            // overhangs that end. For example, step 40 and index 1
                                            // give a position of 60. An extent of 90 overhangs by
                                            // 30, which replaces startMargin only if it is larger.
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                // overflow is truncated to int when it is stored as
                                                // a margin.
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (labelStyle.Rotation > 0)
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case adv.LabelAlignment.End:

                                    if (axis.IsPlotOrderReversed)
                                    {
                                        if (labelStyle.Rotation > 0)
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (labelStyle.Rotation > 0)
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Crossing alignment flips the sign test: negative rotation can
                                // grow startMargin, and zero or positive rotation can grow
                                // endMargin.
                                case adv.LabelAlignment.Crossing:

                                    if (axis.IsPlotOrderReversed)
                                    {
                                        if (labelStyle.Rotation < 0)
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (labelStyle.Rotation < 0)
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin)
                                                {
                                                    startMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin)
                                                {
                                                    endMargin = (int)overflow;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Center uses the same sign rule as Crossing, keeping the larger
                                // overhang at each end.
                                case adv.LabelAlignment.Center:

                                    if (axis.IsPlotOrderReversed)
                                    {
                                        if (labelStyle.Rotation < 0)
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin) startMargin = (int)overflow;
                                            }
                                        }
                                        else
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin) endMargin = (int)overflow;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (labelStyle.Rotation < 0)
                                        {
                                            float position = (i * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > startMargin) startMargin = (int)overflow;
                                            }
                                        }
                                        else
                                        {
                                            float position = (reverseIndex * step) + (step / 2F);
                                            if (extent > position)
                                            {
                                                float overflow = extent - position;
                                                if (overflow > endMargin) endMargin = (int)overflow;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }

                        // In the angled path, yns and ynr are written once, after all ticks, from
                        // the running maxima.
                        axis.yns = maxWidth;
                        axis.ynr = maxHeight;
                    }

                    // handle the horizontal and vertical labels
                    else
                    {
                        // Unrotated and 90-degree labels repeat the automatic-rotation loop, but
                        // the rotation is never changed here. A failed fit only raises
                        // TickLabelSpacing, and every tick is measured even with stacked levels.
                        float heightFraction = 0.55F;
                        Size sampleSize = TextMeasurer.MeasureTextBox(context, @"The quick brown fox jumps over the lazy dog", labelStyle.Font);
                        float widestLabel = MaxLabelWidth(context, axis, series);
                        while (true)
                        {
                            maxWidth = 0;
                            maxHeight = 0;
                            startMargin = 0;
                            endMargin = 0;
                            bool retry = false;
                            if (!isVertical)
                            {
                                // Box sizing matches the automatic-rotation path, including the
                                // use of interval when it exceeds the spacing.
                                if (interval > axis.TickLabelSpacing) if (isHorizontal)
                                    {
                                        labelBounds.Width = stepX * interval;
                                        labelBounds.Height = bounds.Height * heightFraction;
                                    }
                                    else if (isShallow)
                                    {
                                        labelBounds.Width = stepX * interval;
                                        labelBounds.Height = bounds.Height * heightFraction;
                                    }
                                    else
                                    {
                                        labelBounds.Width = bounds.Width * 0.5F;
                                        labelBounds.Height = stepY * interval;
                                    } else if (isHorizontal)
                                {
                                    labelBounds.Width = stepX * axis.TickLabelSpacing;
                                    labelBounds.Height = bounds.Height * heightFraction;
                                }
                                else if (isShallow)
                                {
                                    labelBounds.Width = stepX * axis.TickLabelSpacing;
                                    labelBounds.Height = bounds.Height * heightFraction;
                                }
                                else
                                {
                                    labelBounds.Width = bounds.Width * 0.5F;
                                    labelBounds.Height = stepY * axis.TickLabelSpacing;
                                }

                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if (Math.Abs(labelStyle.Rotation) == 0)
                                    {
                                        // Unrotated labels on a horizontal or shallow line need
                                        // the widest label to fit the box width. On a steep line,
                                        // one line height must fit the box height.
                                        if (isHorizontal)
                                        {
                                            if (labelBounds.Width < widestLabel)
                                            {
                                                axis.TickLabelSpacing += 1;
                                                retry = true;
                                            }
                                        }
                                        else if (isShallow)
                                        {
                                            if (labelBounds.Width < widestLabel)
                                            {
                                                axis.TickLabelSpacing += 1;
                                                retry = true;
                                            }
                                        }
                                        else if (labelBounds.Height < sampleSize.Height)
                                        {
                                            axis.TickLabelSpacing += 1;
                                            retry = true;
                                        }
                                    }
                                    else if (Math.Abs(labelStyle.Rotation) == 90)
                                    {
                                        // At 90 degrees horizontal and shallow axes test the box
                                        // width against one line height. Steep axes, like vertical
                                        // ones, test the box height against the widest label.
                                        if (isHorizontal)
                                        {
                                            if (labelBounds.Width < sampleSize.Height)
                                            {
                                                axis.TickLabelSpacing += 1;
                                                retry = true;
                                            }
                                        }
                                        else if (isShallow)
                                        {
                                            if (labelBounds.Width < sampleSize.Height)
                                            {
                                                axis.TickLabelSpacing += 1;
                                                retry = true;
                                            }
                                        }
                                        else if (labelBounds.Height < widestLabel)
                                        {
                                            axis.TickLabelSpacing += 1;
                                            retry = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A vertical axis uses the same box and fit tests as in the
                                // automatic-rotation path.
                                labelBounds.Height = stepY * axis.TickLabelSpacing;
                                labelBounds.Width = bounds.Width * heightFraction;
                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if (Math.Abs(labelStyle.Rotation) == 0)
                                    {
                                        if (labelBounds.Height < sampleSize.Height)
                                        {
                                            axis.TickLabelSpacing += 1;
                                            retry = true;
                                        }
                                    }
                                    else if (Math.Abs(labelStyle.Rotation) == 90)
                                    {
                                        if (labelBounds.Height < widestLabel)
                                        {
                                            axis.TickLabelSpacing += 1;
                                            retry = true;
                                        }
                                    }
                                }
                            }
                            // A raised spacing restarts the pass so the larger box is measured.
                            if (retry) continue;

                            for (int i = 0; i < ticks.Count; i++)
                            {
                                // The offset is set again at the first tick of every pass from the
                                // long sample sentence, as in the automatic path.
                                if (i == 0) axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundUp(sampleSize.Width * axis.GetTickLabelStyle().Offset / scale));
                                string text = "";
                                text = FormatCategoryLabel(axis, ticks[i]);
                                if (isCategoryAxis)
                                {
                                    if (useCustomLabels) if (isTimeScale && labelsByTag != false)
                                        {
                                            foreach (cfk.ChartLabel label in labels)
                                            {
                                                if (AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(ticks[i]))
                                                {
                                                    labelText = label.Text();
                                                    labelVisible = label.IsVisible();
                                                    text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                                    break;
                                                }

                                            }
                                        }
                                        else
                                        {
                                            labelText = i < labels.Count ? ((cfk.ChartLabel)labels[i]).Text() : "";
                                            labelVisible = i < labels.Count ? ((cfk.ChartLabel)labels[i]).IsVisible() : false;
                                            text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                                        }

                                }

                                // Measure the string
                                Size size = new Size(0, 0);
                                // This loop has no early break, so with stacked levels the box
                                // widens by one pixel at every tick. The fifth tick, for example,
                                // is measured in a box four pixels wider than the first.
                                if (hasLabelLevels && labelStyle.Rotation == 0 && !isVertical) labelBounds.Width += 1;
                                size = TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, labelBounds, alf.TextAlignment.Center, alf.TextAlignment.Center);
                                if (size.Width > maxWidth) maxWidth = size.Width;
                                if (size.Height > maxHeight) maxHeight = size.Height;
                                if (i == 0) if (isVertical) startMargin = size.Height / 2; else startMargin = size.Width / 2;
                                if (i == ticks.Count - 1) if (isVertical) endMargin = size.Height / 2; else endMargin = size.Width / 2;
                            }

                            axis.ynr = maxHeight;
                            axis.yns = maxWidth;
                            // Same shrink test as the automatic path. The band fraction falls by
                            // 4/5 while labels use less than half the box, down to the 0.2 floor.
                            bool shrink = false;
                            if (isVertical)
                            {
                                shrink = labelBounds.Height / maxHeight > 2 && heightFraction > 0.2 && (labelBounds.Width * 4 / 5) > widestLabel;
                            }
                            else if (!isHorizontal)
                            {
                                if (isShallow)
                                {
                                    shrink = labelBounds.Width / maxWidth > 2 && heightFraction > 0.2;
                                }
                                else
                                {
                                    shrink = labelBounds.Height / maxHeight > 2 && heightFraction > 0.2;
                                }
                            }
                            if (!shrink) break;
                            heightFraction = heightFraction * 4F / 5F;
                        }

                        // Do we need to reverse the sort order?
                        if (axis.IsPlotOrderReversed)
                        {
                            // Reversed plot order puts the first tick at the far end, so the
                            // overhangs swap here too.
                            int temp = startMargin;
                            startMargin = endMargin;
                            endMargin = temp;
                        }
                    }

                }

                // Get the perpendicular extent of the stacked labels
                if (isCategoryAxis && labelLevels != null && labelLevels.Length > 0 && labels.Count > 0)
                {
                    // Stacked levels force the spacing back to 1. Any spacing chosen above is not
                    // kept when levels are present.
                    axis.TickLabelSpacing = 1;
                    int rotation = 0;
                    // Levels are measured unrotated on non-vertical axes and at 90 degrees on
                    // vertical ones.
                    if (isVertical) rotation = 90;
                    for (int level = 0; level < labelLevels.Length; level++)
                    {
                        IList levelLabels = labelLevels[level];
                        if (isVertical)
                        {
                            // Each level's box divides the bounds length evenly among that level's
                            // labels. For example, a bounds width of 600 with 4 labels on the
                            // level gives boxes 150 wide and half the bounds height tall.
                            labelBounds.Height = bounds.Height / levelLabels.Count;
                            labelBounds.Width = bounds.Width * 0.5F;
                        }
                        else
                        {
                            labelBounds.Width = bounds.Width / levelLabels.Count;
                            labelBounds.Height = bounds.Height * 0.5F;
                        }
                        Size levelSize = MeasureLabels(context, levelLabels, rotation, labelStyle, labelBounds);
                        // Each level adds its depth across the axis: widths add on a vertical axis
                        // and heights otherwise, on top of the tick label size. For example, tick
                        // labels 20 high plus two levels 18 high give maxHeight 56.
                        if (isVertical) maxWidth += levelSize.Width; else maxHeight += levelSize.Height;
                    }
                }
                // ynp and ynq take the final totals, including stacked levels, which are also the
                // size returned.
                axis.ynp = maxWidth;
                axis.ynq = maxHeight;

                // Now adjust the beginning and ending margins
                if (IsLabelVisible(axis, series))
                {
                    // When IsLabelVisible holds, both end margins are half the total size across
                    // the stepping direction. If only ShouldOffsetLabels holds, the measured
                    // overhangs are used. If neither holds, ynt and ynu keep their previous
                    // values.
                    if (isVertical) axis.ynt = maxHeight / 2F; else axis.ynt = maxWidth / 2F;
                    axis.ynu = axis.ynt;
                }
                else if (ShouldOffsetLabels(axis, series))
                {
                    axis.ynt = startMargin;
                    axis.ynu = endMargin;
                }

                // done
                return new Size(maxWidth, maxHeight);
            }
            // Empty result for a hidden axis, labels placed inside, an empty tick list or bounds
            // rejected by ChartMath.IsEmptyRectangle.
            return new Size(0, 0);
        }


        /// <summary>
        /// Returns the widest single text line among all tick labels in the label font. It returns
        /// 0 when the axis has no ticks. Category axes with custom labels always use the
        /// position-based lookup here, never the tag match.
        /// </summary>
        private static float MaxLabelWidth(RenderContext context, bgq.Axis axis, age.ChartSeries series)
        {
            var area = axis.GetChartArea();
            var ticks = axis.ynv;
            var labelStyle = axis.GetTickLabelStyle();
            var labelText = "";
            var labelVisible = false;
            var useCustomLabels = false;
            var labels = area.GetSeriesCollection().GetFirstGroup();
            var labelLevels = area.GetSeriesCollection().GetGroupLists();
            // Same custom-label rule as MeasureTickLabels, but it is evaluated for any axis type
            // and consulted only for category axes.
            if (labelStyle.LinkedSource && labels.Count > 0) useCustomLabels = true;
            if (labelLevels != null && labelLevels.Length > 0 && labels.Count > 0) useCustomLabels = true;
            var widest = (float)0;

            // Walks axis.ynv directly, in its current order, rather than a copy.
            for (var i = 0; i < ticks.Count; i++)
            {
                var text = "";
                if (axis.GetAxisType() == aci.AxisOrientation.Category)
                    if (useCustomLabels)
                    {
                        labelText = i < labels.Count ? ((cfk.ChartLabel)labels[i]).Text() : "";
                        labelVisible = i < labels.Count ? ((cfk.ChartLabel)labels[i]).IsVisible() : false;
                        text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), ticks[i], labelText, labelVisible);
                    }
                    else
                    {
                        text = FormatCategoryLabel(axis, ticks[i]);
                    }
                else
                    text = FormatCategoryLabel(axis, ticks[i]);
                // Each label counts by the width TextMeasurer.MeasureWidestLine reports for it in
                // the label font, with no rotation or box applied.
                var width = TextMeasurer.MeasureWidestLine(context, text, labelStyle.Font);
                // Running maximum. Ticks whose text measures no wider than an earlier one leave
                // widest unchanged.
                if (width > widest) widest = width;
            }

            return widest;
        }
    }
}
