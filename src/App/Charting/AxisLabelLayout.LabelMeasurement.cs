/*
 * Measures the tick labels of one chart axis and reports the room they need, both as the returned
 * size and by writing it into the axis. MeasureLabels first picks the label values, where the
 * label text comes from and a slot count. It then takes one of four measuring paths chosen by the
 * label style: automatic rotation, rotation 255, other slanted angles, or plain 0/±90 text. The
 * iterative paths adjust axis.TickLabelSpacing, and the automatic path can also change the style's
 * Rotation, so callers see those settings altered. Results land in axis fields ynp, ynq, ynr, yns,
 * ynt and ynu and in the tick label style's pixel offset.
 */
namespace App.Charting {
    using System;
    using System.Collections;
    using System.Drawing;

    internal partial struct AxisLabelLayout {
        /// <summary>
        /// Returns the largest measured label width and height. The sizes of any extra label levels
        /// are added to the height on a horizontal axis or to the width on a vertical one. The axis
        /// and its tick label style are changed as a side effect, so a second call can start from a
        /// different spacing or rotation than the first.
        /// </summary>
        internal static Size MeasureLabels(Graphics2.RenderContext context, bgq.Axis axis, Rectangle plotRect, int pointCount, bool verticalAxis, age.ChartSeries series)
        {
            // Measuring runs only for a visible axis that shows tick labels and has a plot
            // rectangle that IsEmptyRectangle accepts. Once inside, ynp and ynq are always
            // rewritten before the method returns.
            if (axis.IsVisible && (axis.TickLabelPosition != boz.TickLabelPosition.None) && !ato.ChartMath.IsEmptyRectangle(plotRect))
            {
                bool categoryScale = false;
                // A category-scale axis always restarts from spacing 1, so the searches below grow
                // upward from showing every label. slotCount is then the number of values rather
                // than a figure derived from pointCount.
                if (axis.CategoryType == Categories.AxisCategoryType.CategoryScale)
                {
                    categoryScale = true;
                    axis.imethod_2(false);
                    axis.TickLabelSpacing = 1;
                }
                // The value list is cloned, so the conversion below rewrites only the copy and
                // axis.ynv keeps its stored values.
                ArrayList values = (ArrayList) axis.ynv.Clone();
                if (axis.IsLogarithmic)
                {
                    for (int i = 0; i < values.Count; i++)
                    {
                        // On a logarithmic axis each stored value is replaced by ChartMath.Pow10
                        // of it. Labels are therefore built from the results of that call rather
                        // than from the stored numbers.
                        values[i] = ato.ChartMath.Pow10(Convert.ToDouble(values[i]));
                    }
                }
                l.ChartArea area = axis.GetChartArea();
                bool legendDataTableMode = false;
                ArrayList labels = null;
                ArrayList[] labelLevels = null;
                // Axis type 0 reads the first group, the group lists and flag yoy from the series
                // collection. Any other type reads the second group, the sorted groups and flag
                // yoz.
                if ((int) axis.GetAxisType() == 0)
                {
                    labels = area.GetSeriesCollection().GetFirstGroup();
                    labelLevels = area.GetSeriesCollection().GetGroupLists();
                    legendDataTableMode = area.GetSeriesCollection().yoy;
                }
                else
                {
                    labels = area.GetSeriesCollection().GetSecondGroup();
                    labelLevels = area.GetSeriesCollection().GetSortedGroups();
                    legendDataTableMode = area.GetSeriesCollection().yoz;
                }
                bool toCutTickLabels = false;
                // toCutTickLabels needs multi-level groups, at least one label and a nonzero ynw.
                // When set, it widens each unrotated horizontal cell by one pixel and stops that
                // measuring sweep after the first label.
                if ((labelLevels != null) && (labelLevels.Length > 0) && (labels.Count > 0) && (axis.ynw != 0))
                {
                    toCutTickLabels = true;
                }
                ckl.LabelStyle labelStyle = axis.GetTickLabelStyle();
                // zoom scales the style's Offset into pixels below: pixel offset = sample width ×
                // Offset / zoom, so a 40 px sample with Offset 0.5 and zoom 1 gives 20.
                float zoom = ato.ChartMath.GetLabelOffsetReference(area, verticalAxis);
                // The number format and positive-sign flag come from the series' first point. With
                // no first point the format is empty and the flag is false. Both are used only
                // when scatter, bubble or XY values are formatted from data-table labels.
                string numberFormat = series.GetPoints().GetPoint(0) != null ? series.GetPoints().GetPoint(0).imethod_10() : "";
                bool showPositiveSign = series.GetPoints().GetPoint(0) != null && series.GetPoints().GetPoint(0).imethod_12();
                // These hold the text and visibility of the matched data-table label, which are
                // passed to FormatValue as its third and fourth arguments.
                string tickMarkLabel = "";
                bool labelVisible = false;
                bool useDataTableLabels = false;
                // Non-scatter, non-bubble series use data-table labels when the style is linked to
                // a source and labels exist, or when multi-level groups exist. Scatter and bubble
                // series use them only when the style is linked.
                if ((series.GetChartType() != Stacking.ChartType.XYScatter) && (series.GetChartType() != Stacking.ChartType.Bubble))
                {
                    if (labelStyle.LinkedSource && (labels.Count > 0))
                    {
                        useDataTableLabels = true;
                    }
                    if ((labelLevels != null) && (labelLevels.Length > 0) && (labels.Count > 0))
                    {
                        useDataTableLabels = true;
                    }
                }
                else if (labelStyle.LinkedSource)
                {
                    useDataTableLabels = true;
                }
                SizeF cellSize = new SizeF(0f, 0f);
                int slotCount;
                // slotCount is how many divisions the axis length is split into. With ticks on the
                // points and no data table, n points give n−1 gaps, so 5 points give 4 slots. A
                // single point is clamped from 0 to 1 so the divisions below stay finite. Between
                // categories, or with a data table, each point owns one slot.
                if (categoryScale)
                {
                    slotCount = values.Count;
                }
                else if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
                {
                    slotCount = pointCount - 1;
                    if (slotCount == 0)
                    {
                        slotCount = 1;
                    }
                }
                else
                {
                    slotCount = pointCount;
                }
                // When labelInterval is larger than the current spacing, it sets how many slots a
                // horizontal cell spans in the automatic and plain paths.
                int labelInterval = GetLabelInterval(axis);
                int spacingStep = 1;
                // spacingStep is how much TickLabelSpacing changes per adjustment. Under one pixel
                // per slot it becomes 10, and 100 if ten slots still fall short of a pixel. A
                // horizontal axis 200 px wide with 5000 slots gives 0.04, then 0.4 after ×10, so
                // the step is 100. With 1000 slots it gives 0.2, then 2, so the step is 10. XY
                // series keep step 1.
                if (!series.IsXYType())
                {
                    if (verticalAxis)
                    {
                        if (((float) plotRect.Height) / ((float) slotCount) < 1f)
                        {
                            float ratio = (((float) plotRect.Height) / ((float) slotCount)) * 10f;
                            spacingStep *= 10;
                            if (ratio < 1f)
                            {
                                ratio = (((float) plotRect.Width) / ((float) slotCount)) * 10f;
                                spacingStep *= 10;
                            }
                        }
                    }
                    else if (((float) plotRect.Width) / ((float) slotCount) < 1f)
                    {
                        float ratio = (((float) plotRect.Width) / ((float) slotCount)) * 10f;
                        spacingStep *= 10;
                        if (ratio < 1f)
                        {
                            ratio = (((float) plotRect.Width) / ((float) slotCount)) * 10f;
                            spacingStep *= 10;
                        }
                    }
                }
                // These are the largest label width and height and the overflow past each end of
                // the axis. Every path below fills them before the shared code after the paths
                // reads them.
                int maxWidth = 0;
                int maxHeight = 0;
                int startOverflow = 0;
                int endOverflow = 0;
                // Automatic rotation path: a loop re-measures every value until spacing, cell
                // depth and, in legend data-table mode, rotation settle. sizeFactor is the share
                // of the plot's thickness across the axis that a label cell may take. The last*
                // values remember the previous result, so spacing is raised only while
                // measurements keep changing. spacingReduced marks the final step back.
                if (labelStyle.IsAutoRotation())
                {
                    float sizeFactor = 0.55f;
                    int lastWidth = 0;
                    int lastHeight = 0;
                    float lastExtent = 0f;
                    bool spacingReduced = false;
                    // A fixed sample string measured once in the label font gives the reference
                    // size. Each cell is compared against it to decide whether labels can fit at
                    // all.
                    Size sampleSize = TextMeasurement.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(240480), labelStyle.Font);
                    // pass counts completed sweeps. Texts, line widths and box sizes are built on
                    // pass 0 and read back from these arrays afterwards, since values and font do
                    // not change between passes.
                    int pass = 0;
                    float[,] textWidths = new float[values.Count, 2];
                    Size[] textSizes = new Size[values.Count];
                    string[] texts = new string[values.Count];
                    while (true)
                    {
                        // Every restart of the loop begins from zero extremes and overflows, so
                        // nothing measured by an abandoned sweep carries over.
                        maxWidth = 0;
                        maxHeight = 0;
                        startOverflow = 0;
                        endOverflow = 0;
                        float extent;
                        if (!series.IsXYType())
                        {
                            if (verticalAxis)
                            {
                                // Along a vertical category axis a cell is one slot times the
                                // current spacing, so 300 px over 30 slots at spacing 2 gives 20
                                // px. The cell's depth is sizeFactor of the plot width.
                                cellSize.Height = (((float) plotRect.Height) / ((float) slotCount)) * axis.TickLabelSpacing;
                                cellSize.Width = plotRect.Width * sizeFactor;
                                // With automatic spacing, a cell shorter than the sample raises
                                // the spacing by one step and restarts the loop before anything is
                                // measured, as long as spacing is still below slotCount. Level
                                // text is compared with the sample's height, and text at 90° with
                                // the sample's width.
                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if ((Math.Abs(labelStyle.Rotation) == 0) && (axis.TickLabelSpacing < slotCount) && (cellSize.Height < sampleSize.Height))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                    if ((Math.Abs(labelStyle.Rotation) == 90) && (cellSize.Height < sampleSize.Width) && (axis.TickLabelSpacing < slotCount))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                }
                                extent = cellSize.Height;
                            }
                            else
                            {
                                // A horizontal cell spans whichever is larger, labelInterval or
                                // the spacing, in slots.
                                if (labelInterval > axis.TickLabelSpacing)
                                {
                                    cellSize.Width = (((float) plotRect.Width) / ((float) slotCount)) * labelInterval;
                                }
                                else
                                {
                                    cellSize.Width = (((float) plotRect.Width) / ((float) slotCount)) * axis.TickLabelSpacing;
                                }
                                cellSize.Height = plotRect.Height * sizeFactor;
                                // Horizontal automatic spacing grows until the cell is at least
                                // the sample width for level text, or the sample height for text
                                // turned 90°.
                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if ((Math.Abs(labelStyle.Rotation) == 0) && (cellSize.Width < sampleSize.Width))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                    if ((Math.Abs(labelStyle.Rotation) == 90) && (cellSize.Width < sampleSize.Height))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                }
                                extent = cellSize.Width;
                            }
                        }
                        else
                        {
                            // XY series divide the axis by the value count instead of slots. Each
                            // cell is then enlarged by the rounded-up padding measured for a fixed
                            // sample string.
                            SizeF padding = TextMeasurement.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(240486), labelStyle.Font);
                            if (verticalAxis)
                            {
                                cellSize.Height = ((float) plotRect.Height) / ((float) values.Count);
                                cellSize.Width = plotRect.Width * sizeFactor;
                                cellSize.Height += ato.ChartMath.RoundUp(padding.Height);
                                extent = cellSize.Height;
                            }
                            else
                            {
                                cellSize.Width = ((float) plotRect.Width) / ((float) values.Count);
                                cellSize.Height = plotRect.Height * sizeFactor;
                                cellSize.Width += ato.ChartMath.RoundUp(padding.Width);
                                extent = cellSize.Width;
                            }
                        }
                        // At 45° each label gets its own cell, running from its slot centre to the
                        // far end of the plot, so slotSize holds one slot's length along the axis.
                        float slotSize = 0f;
                        if (labelStyle.Rotation == 45)
                        {
                            if (series.IsXYType())
                            {
                                slotSize = verticalAxis ? (plotRect.Height / values.Count) : (plotRect.Width / values.Count);
                            }
                            else
                            {
                                slotSize = verticalAxis ? (plotRect.Height / slotCount) : (plotRect.Width / slotCount);
                            }
                        }
                        float widestLine = 0f;
                        float widestText = 0f;
                        bool stoppedEarly = false;
                        for (int i = 0; i < values.Count; i++)
                        {
                            if (labelStyle.Rotation == 45)
                            {
                                int reverseIndex = (values.Count - 1) - i;
                                // slotIndex counts from the plot start when reversal matches a
                                // positive rotation, and from the end otherwise. With width 300,
                                // three slots of 100 and slotIndex 0, the cell is 300 − 0 − 50 =
                                // 250. slotIndex 2 gives 50, which the clamps below raise to the
                                // 165 px minimum of 300 × 0.55.
                                int slotIndex = (axis.IsPlotOrderReversed == (labelStyle.Rotation > 0)) ? i : reverseIndex;
                                if (verticalAxis)
                                {
                                    cellSize.Width = plotRect.Width * sizeFactor;
                                    cellSize.Height = (plotRect.Height - (slotIndex * slotSize)) - (slotSize / 2f);
                                }
                                else
                                {
                                    cellSize.Width = (plotRect.Width - (slotIndex * slotSize)) - (slotSize / 2f);
                                    cellSize.Height = plotRect.Height * sizeFactor;
                                }
                                if (cellSize.Width < (plotRect.Width * sizeFactor))
                                {
                                    cellSize.Width = plotRect.Width * sizeFactor;
                                }
                                if (cellSize.Height < (plotRect.Height * sizeFactor))
                                {
                                    cellSize.Height = plotRect.Height * sizeFactor;
                                }
                            }
                            // The style's pixel offset is set once, on the first label of the
                            // first pass. It is the sample width scaled by Offset and zoom,
                            // rounded up, and later passes keep it.
                            if ((i == 0) && (pass <= 0))
                            {
                                axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundUp(sampleSize.Width * axis.GetTickLabelStyle().Offset / zoom));
                            }
                            string text;
                            // Text is built only on pass 0 and cached per index in texts; later
                            // passes reuse it.
                            if (pass <= 0)
                            {
                                if (categoryScale)
                                {
                                    // On a category scale with data-table labels in legend mode,
                                    // the default text is replaced using the first label whose Tag
                                    // maps to this value's ordinal. If no label matches, the
                                    // FormatCategoryLabel text stays.
                                    text = FormatCategoryLabel(axis, values[i]);
                                    if (useDataTableLabels && legendDataTableMode)
                                    {
                                        foreach (cfk.ChartLabel label in labels)
                                        {
                                            if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(values[i]))
                                            {
                                                tickMarkLabel = label.Text();
                                                labelVisible = label.IsVisible();
                                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (useDataTableLabels)
                                {
                                    // Outside a category scale, data-table labels are matched by
                                    // position, and an index past the label list gives empty text
                                    // and a hidden flag. Scatter and bubble values are instead
                                    // multiplied by 10 to the display unit's power and formatted
                                    // with the first point's format, so 2.5 with unit 3 becomes
                                    // 2500.
                                    tickMarkLabel = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).Text() : "";
                                    labelVisible = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).IsVisible() : false;
                                    if ((series.GetChartType() != Stacking.ChartType.XYScatter) && (series.GetChartType() != Stacking.ChartType.Bubble))
                                    {
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                    }
                                    else
                                    {
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), Convert.ToDouble(values[i]) * Math.Pow(10.0, (int) axis.GetDisplayUnit().GetUnit()), numberFormat, showPositiveSign);
                                    }
                                }
                                else
                                {
                                    text = FormatCategoryLabel(axis, values[i]);
                                }
                                texts[i] = text;
                            }
                            else
                            {
                                text = texts[i];
                            }
                            float lineWidth;
                            float textWidth;
                            if (pass <= 0)
                            {
                                // The widest single line and the unbounded width are measured on
                                // pass 0 and cached in textWidths columns 0 and 1. widestLine and
                                // widestText track their maximum over the sweep.
                                lineWidth = TextMeasurement.TextMeasurer.MeasureWidestLine(context, text, labelStyle.Font);
                                SizeF unbounded = TextMeasurement.TextMeasurer.MeasureUnboundedSize(context, text, labelStyle.Font);
                                textWidth = unbounded.Width;
                                textWidths[i, 0] = lineWidth;
                                textWidths[i, 1] = textWidth;
                            }
                            else
                            {
                                lineWidth = textWidths[i, 0];
                                textWidth = textWidths[i, 1];
                            }
                            if (lineWidth > widestLine)
                            {
                                widestLine = lineWidth;
                            }
                            if (textWidth > widestText)
                            {
                                widestText = textWidth;
                            }
                            // When multi-level labels are cut on an unrotated horizontal axis,
                            // each cell gains one pixel. The sweep then stops after the first
                            // label, so only that label sets the sizes.
                            if (toCutTickLabels && (labelStyle.Rotation == 0) && !verticalAxis)
                            {
                                cellSize.Width += 1f;
                            }
                            Size labelSize;
                            // In legend data-table mode, text is measured rotated and wrapped into
                            // the cell, so its size follows rotation and sizeFactor. Otherwise the
                            // plain box size does not depend on the cell and is cached on pass 0.
                            if (legendDataTableMode)
                            {
                                labelSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, cellSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
                            }
                            else if (pass <= 0)
                            {
                                labelSize = TextMeasurement.TextMeasurer.MeasureTextBox(context, text, labelStyle.Font);
                                textSizes[i] = labelSize;
                            }
                            else
                            {
                                labelSize = textSizes[i];
                            }
                            if (labelSize.Width > maxWidth)
                            {
                                maxWidth = labelSize.Width;
                            }
                            if (labelSize.Height > maxHeight)
                            {
                                maxHeight = labelSize.Height;
                            }
                            // startOverflow and endOverflow are half of the first and last label
                            // along the axis, so a 60 px wide first label on a horizontal axis
                            // gives 30.
                            if (i == 0)
                            {
                                startOverflow = verticalAxis ? (labelSize.Height / 2) : (labelSize.Width / 2);
                            }
                            if (i == (values.Count - 1))
                            {
                                endOverflow = verticalAxis ? (labelSize.Height / 2) : (labelSize.Width / 2);
                            }
                            if (toCutTickLabels && (i == 0) && (labelStyle.Rotation == 0) && !verticalAxis)
                            {
                                stoppedEarly = true;
                                break;
                            }
                        }
                        // pass advances only after a sweep that reached every label. A sweep cut
                        // after the first label therefore leaves the next pass still building
                        // texts and sizes.
                        if (!stoppedEarly)
                        {
                            pass++;
                        }
                        // The label height and width are written to the axis on every pass, so the
                        // last pass's values are what remain.
                        axis.ynr = maxHeight;
                        axis.yns = maxWidth;
                        // In legend data-table mode, a widest line longer than the cell extent
                        // means labels do not fit flat. Unrotated labels that wrapped past 1.5
                        // sample heights switch to 45° and are re-measured, and 45° labels may
                        // then move on to 90°.
                        if (legendDataTableMode && (extent < widestLine))
                        {
                            if ((labelStyle.Rotation == 0) && (maxHeight > (sampleSize.Height * 1.5f)))
                            {
                                labelStyle.Rotation = 45;
                                continue;
                            }
                            if (labelStyle.Rotation == 45)
                            {
                                // At 45° the footprint is widestText·cos + sampleHeight·sin: with
                                // widestText 100 and sample height 14 that is about 70.7 + 9.9 =
                                // 80.6. A vertical axis, or cut labels, turns to 90° when this
                                // exceeds maxWidth. A horizontal axis turns when it exceeds 30% of
                                // the plot height while the cell is over 2.5 sample heights, or
                                // when 2·14·0.707 + 3 ≈ 22.8 exceeds the cell.
                                double angle = (Math.Abs(labelStyle.Rotation) / 180.0) * Math.PI;
                                double rotatedWidth = (widestText * Math.Cos(angle)) + (sampleSize.Height * Math.Sin(angle));
                                if (verticalAxis || toCutTickLabels)
                                {
                                    if (rotatedWidth > maxWidth)
                                    {
                                        labelStyle.Rotation = 90;
                                        continue;
                                    }
                                }
                                else if ((rotatedWidth > (plotRect.Height * 0.3f)) && (extent > (2.5 * sampleSize.Height)))
                                {
                                    labelStyle.Rotation = 90;
                                    continue;
                                }
                                else if ((((sampleSize.Height * Math.Cos(angle)) * 2.0) + 3.0) > extent)
                                {
                                    labelStyle.Rotation = 90;
                                    continue;
                                }
                            }
                        }
                        else if (verticalAxis)
                        {
                            // Outside that case, cell depth shrinks by a factor of 4/5 while the
                            // cell is more than twice the measured label. On a vertical axis the
                            // shrunk width must still hold the widest line, and shrinking stops
                            // once sizeFactor is 0.2 or less: 0.55, 0.44, 0.352, 0.2816, 0.225,
                            // 0.18.
                            if (((cellSize.Height / maxHeight) > 2f) && (sizeFactor > 0.2) && (((cellSize.Width * 4f) / 5f) > widestLine))
                            {
                                sizeFactor = (sizeFactor * 4f) / 5f;
                                continue;
                            }
                        }
                        else if (((cellSize.Width / maxWidth) > 2f) && (sizeFactor > 0.3))
                        {
                            // On a horizontal axis, shrinking stops once sizeFactor is 0.3 or
                            // less: 0.55, 0.44, 0.352, 0.2816.
                            sizeFactor = (sizeFactor * 4f) / 5f;
                            continue;
                        }
                        // Fixed spacing, or a spacing that has already been stepped back, ends the
                        // loop here with the current sizes.
                        if (!axis.IsTickLabelSpacingAuto() || spacingReduced)
                        {
                            break;
                        }
                        if (verticalAxis)
                        {
                            // Spacing rises another step while labels come within 5 px of the
                            // cell's length along the axis and spacing is below slotCount. The
                            // sizes or cell must also have changed since the last raise, so an
                            // unchanged result does not raise it again.
                            if (((maxWidth != lastWidth) || (maxHeight != lastHeight) || (lastExtent != cellSize.Height)) && (maxHeight > (cellSize.Height - 5f)) && (axis.TickLabelSpacing < slotCount))
                            {
                                lastWidth = maxWidth;
                                lastHeight = maxHeight;
                                lastExtent = cellSize.Height;
                                axis.TickLabelSpacing += spacingStep;
                                continue;
                            }
                        }
                        else if (((maxWidth != lastWidth) || (maxHeight != lastHeight) || (lastExtent != cellSize.Width)) && (maxWidth > (cellSize.Width - 5f)) && (axis.TickLabelSpacing < slotCount))
                        {
                            lastWidth = maxWidth;
                            lastHeight = maxHeight;
                            lastExtent = cellSize.Width;
                            axis.TickLabelSpacing += spacingStep;
                            continue;
                        }
                        // Once labels fit, spacing is stepped back once, clamped at 1, and
                        // spacingReduced is set. The next pass re-measures at the denser spacing
                        // and then leaves at the spacingReduced check. Spacing already at 1 ends
                        // the loop directly.
                        if (axis.TickLabelSpacing <= 1)
                        {
                            break;
                        }
                        axis.TickLabelSpacing -= spacingStep;
                        if (axis.TickLabelSpacing < 1)
                        {
                            axis.TickLabelSpacing = 1;
                        }
                        spacingReduced = true;
                    }
                    // With plot order reversed, the first value sits at the far end, so the two
                    // overflows trade places.
                    if (axis.IsPlotOrderReversed)
                    {
                        int swap = startOverflow;
                        startOverflow = endOverflow;
                        endOverflow = swap;
                    }
                }
                else if (labelStyle.Rotation == 255)
                {
                    // Rotation 255 path: labels are sized one character wide and one character
                    // height tall per character of the longest text. Eight characters at 12 px
                    // give 96 px, capped at half the plot height. Only every TickLabelSpacing-th
                    // value is formatted, and length is counted in characters, not in measured
                    // width.
                    Size charSize = TextMeasurement.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(240492), labelStyle.Font);
                    string longestText = "";
                    for (int i = 0; i < values.Count; i += axis.TickLabelSpacing)
                    {
                        if (i == 0)
                        {
                            // Here the pixel offset uses the measured single-character width and
                            // is rounded with RoundToInt rather than rounded up.
                            axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundToInt(charSize.Width * axis.GetTickLabelStyle().Offset / zoom));
                        }
                        string text;
                        if (categoryScale)
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                            if (useDataTableLabels && legendDataTableMode)
                            {
                                foreach (cfk.ChartLabel label in labels)
                                {
                                    if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(values[i]))
                                    {
                                        tickMarkLabel = label.Text();
                                        labelVisible = label.IsVisible();
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (useDataTableLabels)
                        {
                            tickMarkLabel = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).Text() : "";
                            labelVisible = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).IsVisible() : false;
                            if (series.IsXYType())
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), Convert.ToDouble(values[i]) * Math.Pow(10.0, (int) axis.GetDisplayUnit().GetUnit()), numberFormat, showPositiveSign);
                            }
                            else
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                            }
                        }
                        else
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                        }
                        // Ties keep the earlier text, since only a strictly longer one replaces
                        // it.
                        if (text.Length > longestText.Length)
                        {
                            longestText = text;
                        }
                    }
                    maxWidth = charSize.Width;
                    maxHeight = longestText.Length * charSize.Height;
                    if (maxHeight > (plotRect.Height / 2))
                    {
                        maxHeight = plotRect.Height / 2;
                    }
                    axis.ynr = maxHeight;
                    axis.yns = maxWidth;
                }
                else if ((labelStyle.Rotation != 0) && (labelStyle.Rotation != 90) && (labelStyle.Rotation != -90))
                {
                    // Any other angle is measured in one pass with no spacing search. Each label
                    // is wrapped into a cell that starts at its slot centre, as in the 45° case
                    // above. The overflow is how far its footprint along the axis passes the plot
                    // edge.
                    float sizeFactor = 0.5f;
                    float slotSize = 0f;
                    // slotSize is one slot's length along the axis. XY series divide by the value
                    // count and add the padding of a fixed sample string; categories multiply one
                    // slot by the current spacing. Both operands of each division are int, so 100
                    // / 3 gives 33.
                    if (series.IsXYType())
                    {
                        SizeF padding = TextMeasurement.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(240498), labelStyle.Font);
                        if (verticalAxis)
                        {
                            slotSize = plotRect.Height / values.Count;
                            slotSize += padding.Height;
                        }
                        else
                        {
                            slotSize = plotRect.Width / values.Count;
                            slotSize += padding.Width;
                        }
                    }
                    else if (verticalAxis)
                    {
                        slotSize = (plotRect.Height / slotCount) * axis.TickLabelSpacing;
                    }
                    else
                    {
                        slotSize = (plotRect.Width / slotCount) * axis.TickLabelSpacing;
                    }
                    Size sampleSize = new Size(0, 0);
                    for (int i = 0; i < values.Count; i++)
                    {
                        int reverseIndex = (values.Count - 1) - i;
                        int slotIndex = (axis.IsPlotOrderReversed == (labelStyle.Rotation > 0)) ? i : reverseIndex;
                        if (verticalAxis)
                        {
                            cellSize.Width = plotRect.Width * sizeFactor;
                            cellSize.Height = (plotRect.Height - (slotIndex * slotSize)) - (slotSize / 2f);
                        }
                        else
                        {
                            cellSize.Width = (plotRect.Width - (slotIndex * slotSize)) - (slotSize / 2f);
                            cellSize.Height = plotRect.Height * sizeFactor;
                        }
                        if (cellSize.Width < (plotRect.Width * sizeFactor))
                        {
                            cellSize.Width = plotRect.Width * sizeFactor;
                        }
                        if (cellSize.Height < (plotRect.Height * sizeFactor))
                        {
                            cellSize.Height = plotRect.Height * sizeFactor;
                        }
                        if (i == 0)
                        {
                            // The sample size and pixel offset are taken on the first label only.
                            sampleSize = TextMeasurement.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(240504), labelStyle.Font);
                            axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundUp(sampleSize.Width * axis.GetTickLabelStyle().Offset / zoom));
                        }
                        string text;
                        if (categoryScale)
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                            if (useDataTableLabels && legendDataTableMode)
                            {
                                foreach (cfk.ChartLabel label in labels)
                                {
                                    if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(values[i]))
                                    {
                                        tickMarkLabel = label.Text();
                                        labelVisible = label.IsVisible();
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (useDataTableLabels)
                        {
                            tickMarkLabel = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).Text() : "";
                            labelVisible = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).IsVisible() : false;
                            if ((series.GetChartType() != Stacking.ChartType.XYScatter) && (series.GetChartType() != Stacking.ChartType.Bubble))
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                            }
                            else
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), Convert.ToDouble(values[i]) * Math.Pow(10.0, (int) axis.GetDisplayUnit().GetUnit()), numberFormat, showPositiveSign);
                            }
                        }
                        else
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                        }
                        Size labelSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, cellSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        if (labelSize.Width > maxWidth)
                        {
                            maxWidth = labelSize.Width;
                        }
                        if (labelSize.Height > maxHeight)
                        {
                            maxHeight = labelSize.Height;
                        }
                        // extent is the largest footprint so far along the axis, not just this
                        // label's, so one long label raises the overflow computed for every later
                        // one.
                        int extent = maxWidth;
                        if (verticalAxis)
                        {
                            extent = maxHeight;
                        }
                        bool measureStart;
                        // The axis format chooses the side. Left or Center count positive
                        // rotations against the start; Right or Justify count negative ones. Other
                        // angles under those formats count against the end, and any other format
                        // skips the overflow step for this label.
                        switch (axis.GetFormat())
                        {
                            case adv.LabelAlignment.Left:
                            case adv.LabelAlignment.Center:
                                measureStart = labelStyle.Rotation > 0;
                                break;

                            case adv.LabelAlignment.Right:
                            case adv.LabelAlignment.Justify:
                                measureStart = labelStyle.Rotation < 0;
                                break;

                            default:
                                continue;
                        }
                        if (measureStart)
                        {
                            // offset is the distance from the label's slot centre to that plot
                            // edge. With slotSize 40 and the label first from that edge, offset is
                            // 20, so a 70 px extent gives a 50 px overflow. Only the largest
                            // overflow is kept.
                            float offset = ((axis.IsPlotOrderReversed ? reverseIndex : i) * slotSize) + (slotSize / 2f);
                            if (extent > offset)
                            {
                                float overflow = extent - offset;
                                if (overflow > startOverflow)
                                {
                                    startOverflow = (int) overflow;
                                }
                            }
                        }
                        else
                        {
                            // The end side counts slots from the opposite end, swapping i and
                            // reverseIndex in the same way for reversed order.
                            float offset = ((axis.IsPlotOrderReversed ? i : reverseIndex) * slotSize) + (slotSize / 2f);
                            if (extent > offset)
                            {
                                float overflow = extent - offset;
                                if (overflow > endOverflow)
                                {
                                    endOverflow = (int) overflow;
                                }
                            }
                        }
                    }
                    // Unlike the other paths, overflows are not swapped afterwards here, because
                    // the index choice above already follows the plot order.
                    axis.yns = maxWidth;
                    axis.ynr = maxHeight;
                }
                else
                {
                    // Plain 0° or ±90° path. A first sweep over the shown values finds widestLine,
                    // the widest single line of any label. It is used below to keep unrotated
                    // horizontal cells from being narrower than that line.
                    float sizeFactor = 0.5f;
                    int lastWidth = 0;
                    int lastHeight = 0;
                    bool spacingReduced = false;
                    // sampleSize of a fixed sample string is the fit test for raising spacing, as
                    // in the automatic path. pass and texts again cache each shown index's text
                    // after the first sweep.
                    Size sampleSize = TextMeasurement.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(240510), labelStyle.Font);
                    int pass = 0;
                    string[] texts = new string[values.Count];
                    float widestLine = 0f;
                    for (int i = 0; i < values.Count; i += axis.TickLabelSpacing)
                    {
                        string text;
                        if (categoryScale)
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                            if (useDataTableLabels && legendDataTableMode)
                            {
                                foreach (cfk.ChartLabel label in labels)
                                {
                                    if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(values[i]))
                                    {
                                        tickMarkLabel = label.Text();
                                        labelVisible = label.IsVisible();
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (useDataTableLabels)
                        {
                            tickMarkLabel = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).Text() : "";
                            labelVisible = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).IsVisible() : false;
                            if (series.IsXYType())
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), Convert.ToDouble(values[i]) * Math.Pow(10.0, (int) axis.GetDisplayUnit().GetUnit()), numberFormat, showPositiveSign);
                            }
                            else
                            {
                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                            }
                        }
                        else
                        {
                            text = FormatCategoryLabel(axis, values[i]);
                        }
                        float lineWidth = TextMeasurement.TextMeasurer.MeasureWidestLine(context, text, labelStyle.Font);
                        if (lineWidth > widestLine)
                        {
                            widestLine = lineWidth;
                        }
                    }
                    while (true)
                    {
                        maxWidth = 0;
                        maxHeight = 0;
                        startOverflow = 0;
                        endOverflow = 0;
                        if (!series.IsXYType())
                        {
                            if (verticalAxis)
                            {
                                cellSize.Height = (((float) plotRect.Height) / ((float) slotCount)) * axis.TickLabelSpacing;
                                cellSize.Width = plotRect.Width * sizeFactor;
                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if ((Math.Abs(labelStyle.Rotation) == 0) && (axis.TickLabelSpacing < slotCount) && (cellSize.Height < sampleSize.Height))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                    if ((Math.Abs(labelStyle.Rotation) == 90) && (cellSize.Height < sampleSize.Width) && (axis.TickLabelSpacing < slotCount))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (labelInterval > axis.TickLabelSpacing)
                                {
                                    cellSize.Width = (((float) plotRect.Width) / ((float) slotCount)) * labelInterval;
                                }
                                else
                                {
                                    cellSize.Width = (((float) plotRect.Width) / ((float) slotCount)) * axis.TickLabelSpacing;
                                }
                                cellSize.Height = plotRect.Height * sizeFactor;
                                if (axis.IsTickLabelSpacingAuto())
                                {
                                    if ((Math.Abs(labelStyle.Rotation) == 0) && (cellSize.Width < sampleSize.Width))
                                    {
                                        axis.TickLabelSpacing += 1;
                                        continue;
                                    }
                                    if ((Math.Abs(labelStyle.Rotation) == 90) && (cellSize.Width < sampleSize.Height))
                                    {
                                        axis.TickLabelSpacing += spacingStep;
                                        continue;
                                    }
                                }
                                // Once spacing is fixed or has been stepped back, an unrotated
                                // horizontal cell is widened to widestLine so the widest single
                                // line fits the cell when measured.
                                if ((Math.Abs(labelStyle.Rotation) == 0) && (!axis.IsTickLabelSpacingAuto() || spacingReduced) && (cellSize.Width < widestLine))
                                {
                                    cellSize.Width = widestLine;
                                }
                            }
                        }
                        else
                        {
                            SizeF padding = TextMeasurement.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(240516), labelStyle.Font);
                            if (verticalAxis)
                            {
                                cellSize.Height = ((float) plotRect.Height) / ((float) values.Count);
                                cellSize.Width = plotRect.Width * sizeFactor;
                                cellSize.Height += ato.ChartMath.RoundUp(padding.Height);
                            }
                            else
                            {
                                cellSize.Width = ((float) plotRect.Width) / ((float) values.Count);
                                cellSize.Height = plotRect.Height * sizeFactor;
                                cellSize.Width += ato.ChartMath.RoundUp(padding.Width);
                            }
                        }
                        // Only every TickLabelSpacing-th value is measured, so skipped labels do
                        // not affect the sizes. endOverflow is set only if the step lands on the
                        // last index and otherwise stays 0 for the sweep.
                        for (int i = 0; i < values.Count; i += axis.TickLabelSpacing)
                        {
                            if ((i == 0) && (pass <= 0))
                            {
                                // The pixel offset is set once, on the first sweep, and rounded
                                // with RoundToInt.
                                axis.GetTickLabelStyle().SetOffsetPixels(ato.ChartMath.RoundToInt(sampleSize.Width * axis.GetTickLabelStyle().Offset / zoom));
                            }
                            string text;
                            if (pass <= 0)
                            {
                                if (categoryScale)
                                {
                                    text = FormatCategoryLabel(axis, values[i]);
                                    if (useDataTableLabels && legendDataTableMode)
                                    {
                                        foreach (cfk.ChartLabel label in labels)
                                        {
                                            if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(values[i]))
                                            {
                                                tickMarkLabel = label.Text();
                                                labelVisible = label.IsVisible();
                                                text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (useDataTableLabels)
                                {
                                    tickMarkLabel = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).Text() : "";
                                    labelVisible = (i < labels.Count) ? ((cfk.ChartLabel) labels[i]).IsVisible() : false;
                                    if (series.IsXYType())
                                    {
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), Convert.ToDouble(values[i]) * Math.Pow(10.0, (int) axis.GetDisplayUnit().GetUnit()), numberFormat, showPositiveSign);
                                    }
                                    else
                                    {
                                        text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), values[i], tickMarkLabel, labelVisible);
                                    }
                                }
                                else
                                {
                                    text = FormatCategoryLabel(axis, values[i]);
                                }
                                texts[i] = text;
                            }
                            else
                            {
                                text = texts[i];
                            }
                            // Each shown label is measured at the style's angle, wrapped into the
                            // current cell.
                            Size labelSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, labelStyle.Rotation, labelStyle.Font, cellSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
                            if (labelSize.Width > maxWidth)
                            {
                                maxWidth = labelSize.Width;
                            }
                            if (labelSize.Height > maxHeight)
                            {
                                maxHeight = labelSize.Height;
                            }
                            if (i == 0)
                            {
                                startOverflow = verticalAxis ? (labelSize.Height / 2) : (labelSize.Width / 2);
                            }
                            if (i == (values.Count - 1))
                            {
                                endOverflow = verticalAxis ? (labelSize.Height / 2) : (labelSize.Width / 2);
                            }
                        }
                        // pass advances after every sweep here, since this loop has no early stop.
                        pass++;
                        axis.ynr = maxHeight;
                        axis.yns = maxWidth;
                        // As in the automatic path, depth shrinks by 4/5 while the cell is more
                        // than twice the label, stopping once sizeFactor is 0.3 or less: 0.5, 0.4,
                        // 0.32, 0.256.
                        if (verticalAxis)
                        {
                            if (((cellSize.Height / maxHeight) > 2f) && (sizeFactor > 0.3))
                            {
                                sizeFactor = (sizeFactor * 4f) / 5f;
                                continue;
                            }
                        }
                        else if (((cellSize.Width / maxWidth) > 2f) && (sizeFactor > 0.3))
                        {
                            sizeFactor = (sizeFactor * 4f) / 5f;
                            continue;
                        }
                        // The spacing search matches the automatic path: raise spacing while
                        // labels reach within 5 px of the cell and sizes changed, then step back
                        // once and make a final pass. The cell extent is not part of the change
                        // test here.
                        if (!axis.IsTickLabelSpacingAuto() || spacingReduced)
                        {
                            break;
                        }
                        if (verticalAxis)
                        {
                            if (((maxWidth != lastWidth) || (maxHeight != lastHeight)) && (maxHeight > (cellSize.Height - 5f)) && (axis.TickLabelSpacing < slotCount))
                            {
                                lastWidth = maxWidth;
                                lastHeight = maxHeight;
                                axis.TickLabelSpacing += spacingStep;
                                continue;
                            }
                        }
                        else if (((maxWidth != lastWidth) || (maxHeight != lastHeight)) && (maxWidth > (cellSize.Width - 5f)) && (axis.TickLabelSpacing < slotCount))
                        {
                            lastWidth = maxWidth;
                            lastHeight = maxHeight;
                            axis.TickLabelSpacing += spacingStep;
                            continue;
                        }
                        if (axis.TickLabelSpacing <= 1)
                        {
                            break;
                        }
                        axis.TickLabelSpacing -= spacingStep;
                        if (axis.TickLabelSpacing < 1)
                        {
                            axis.TickLabelSpacing = 1;
                        }
                        spacingReduced = true;
                    }
                    // Overflows follow plot order, as in the automatic path.
                    if (axis.IsPlotOrderReversed)
                    {
                        int swap = startOverflow;
                        startOverflow = endOverflow;
                        endOverflow = swap;
                    }
                }
                // With multi-level groups every value gets a tick slot (spacing 1), and each group
                // level adds a row of labels. Vertical axes measure levels at 90° and horizontal
                // ones at 0°. Each level divides the plot length by its label count, so 400 px
                // over 8 labels gives 50 px cells with half the plot's depth.
                if ((labelLevels != null) && (labelLevels.Length > 0) && (labels.Count > 0))
                {
                    axis.TickLabelSpacing = 1;
                    int labelAngle = 0;
                    if (verticalAxis)
                    {
                        labelAngle = 90;
                    }
                    for (int j = 0; j < labelLevels.Length; j++)
                    {
                        IList level = labelLevels[j];
                        if (verticalAxis)
                        {
                            cellSize.Height = (float) (plotRect.Height / level.Count);
                            cellSize.Width = plotRect.Width * 0.5f;
                        }
                        else
                        {
                            cellSize.Width = (float) (plotRect.Width / level.Count);
                            cellSize.Height = plotRect.Height * 0.5f;
                        }
                        // Each level's size from the level overload of MeasureLabels is stacked
                        // onto the depth: added to the width on a vertical axis and to the height
                        // on a horizontal one. The other dimension keeps the main labels' maximum.
                        Size levelSize = MeasureLabels(context, level, labelAngle, labelStyle, cellSize);
                        if (verticalAxis)
                        {
                            maxWidth += levelSize.Width;
                        }
                        else
                        {
                            maxHeight += levelSize.Height;
                        }
                    }
                }
                // ynp and ynq hold the totals including extra levels, while ynr and yns keep the
                // main label measurements from the path above.
                axis.ynp = maxWidth;
                axis.ynq = maxHeight;
                // If IsLabelVisible holds, both ends overflow by half the total size along the
                // axis, so a maxWidth of 120 on a horizontal axis gives 60 each side. Otherwise
                // ShouldOffsetLabels decides whether the measured start and end overflows apply.
                // If neither holds, ynt and ynu keep their earlier values.
                if (IsLabelVisible(axis, series))
                {
                    if (verticalAxis)
                    {
                        axis.ynt = maxHeight / 2f;
                    }
                    else
                    {
                        axis.ynt = maxWidth / 2f;
                    }
                    axis.ynu = axis.ynt;
                }
                else if (ShouldOffsetLabels(axis, series))
                {
                    axis.ynt = startOverflow;
                    axis.ynu = endOverflow;
                }
                // The returned size matches the ynp and ynq just stored.
                return new Size(maxWidth, maxHeight);
            }
            // A hidden axis, an axis without tick labels, or a plot rectangle rejected by IsEmptyRectangle
            // needs no room and leaves the axis unchanged.
            return new Size(0, 0);
        }
    }
}
