/*
 * Draws the axis lines, tick marks and tick labels for a vertical category axis (with optional
 * multi-level series labels), a horizontal value axis and the spokes, labels and ring ticks of a
 * radial chart, and measures the largest tick label. Every method first checks
 * Config2.FeatureFlags.atbg with its own number. Some run their body only when that check is true,
 * and others return when it is true. MeasureLabelSize writes its result into axis.layoutX and
 * axis.layoutY, and the drawing methods size their label boxes from those two fields. Positions
 * come from axis.gridLines and are mapped into the bounds rectangle, with IsPlotOrderReversed
 * choosing which edge is the start.
 */
using System;
using System.Collections;
using System.Drawing;
namespace Charting22
{
    internal partial struct AxisRenderer
    {
        /// <summary>
        /// Draws one column of 90-degree rotated labels for each entry in levels. Within a column,
        /// each label item spans leafCount * unitHeight pixels and its text is centred in that
        /// span. After each column, currentY returns to startY and levelX moves outward by the
        /// width of the last measured label plus gap. For example, with unitHeight 20 and an item
        /// that has 3 leaves, the span is 60 px. Not reversed and starting at currentY 300, the
        /// text is centred on 270 and the next item starts at 240.
        /// </summary>
        static void DrawSeriesLabels(Graphics2.RenderContext context, ArrayList[] levels, bool toRight, Charting18.Axis axis, bpo.LabelStyle labelStyle, double unitHeight, Rectangle bounds, float gap, float lineStartX, float levelX, float currentY)
        {
            string text;
            ChartModel2.ChartArea chartArea;
            int index;
            int leafCount;
            int level = 0;
            // The whole body runs only when this check is true. Otherwise nothing is drawn.
            if (Config2.FeatureFlags.atbg(10244))
            {
                chartArea = axis.GetScaleInfo();
                // Each level starts again from the same edge, so the start is kept here and
                // restored after each column.
                float startY = currentY;
                for (level = 0; level < levels.Length; level++)
                {
                    // Declared per level and read after the inner loop, so an empty level leaves
                    // it at 0×0 and levelX then moves by gap alone.
                    Size size = new Size(0, 0);
                    IList items = levels[level];
                    for (index = 0; index < items.Count; index++)
                    {
                        Charting.LabelItems.LabelItem item = (Charting.LabelItems.LabelItem)items[index];
                        leafCount = CountLeafNodes(item);
                        // An item's span is proportional to the number of leaf items under it, so
                        // a parent covers exactly the rows of its children.
                        float itemHeight = (float)(leafCount * unitHeight);
                        text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), item.GetValue(), item.GetText(), item.GetVisible());
                        // Measured as rotated by 90 degrees inside the bounds size, so its Width
                        // is the horizontal room the column needs.
                        size = ced.TextMeasurer.MeasureRotated(axis.GetScaleInfo().imethod_0(), text, 90, labelStyle.Font, new SizeF(bounds.Size.Width, bounds.Size.Height), alf.TextAlignment.Center, alf.TextAlignment.Center);
                        // Toward the right the text starts at levelX. Otherwise it ends at levelX,
                        // so columns grow away from the axis on either side.
                        float textX = toRight ? levelX : levelX - size.Width;
                        float textY;
                        if (!axis.IsPlotOrderReversed)
                        {
                            // Not reversed, items stack upward from currentY. The span's centre is
                            // currentY - itemHeight/2, and the text top is that centre minus half
                            // the text height.
                            textY = currentY - itemHeight/2f - size.Height/2;
                        }
                        else
                        {
                            // Reversed, items stack downward, so the centre lies below currentY
                            // instead.
                            textY = currentY + itemHeight/2f - size.Height/2;
                        }
                        RectangleF textBounds = new RectangleF(textX, textY, (float)size.Width, (float)size.Height);
                        DrawRotatedText(context, Rectangle.Round(textBounds), text, 90, labelStyle.Font, labelStyle.FontColor, alf.TextAlignment.Center, alf.TextAlignment.Top);
                        // Draws a separator at this item's starting edge, from the axis side out
                        // to the current column.
                        axis.GetAxisLine().DrawLine(lineStartX, currentY, levelX, currentY);
                        if (axis.MajorTickMark != bpl.TickMarkType.None)
                        {
                            // Ticks reach past this column by its gap and label width, so they
                            // cross the label area.
                            float tickEndX = toRight ? levelX + (gap + size.Width) : levelX - (gap + size.Width);
                            // Called before currentY is advanced, so the child ticks are measured
                            // from this item's starting edge.
                            DrawCategoryTicks(context, item.GetLabels(), lineStartX, tickEndX, currentY, axis, unitHeight);
                        }
                        // Moves to the next item's starting edge in the same direction the spans
                        // were laid out.
                        if (!axis.IsPlotOrderReversed)
                        {
                            currentY -= itemHeight;
                        }
                        else
                        {
                            currentY += itemHeight;
                        }
                    }
                    // Closes the column with a line at the far edge of its last item. The per-item
                    // lines only draw starting edges.
                    axis.GetAxisLine().DrawLine(lineStartX, currentY, levelX, currentY);
                    currentY = startY;
                    // The next column begins beyond this one. This uses only the last item's
                    // measured width, not the widest.
                    levelX = toRight ? levelX + size.Width + gap : levelX - size.Width - gap;
                }
            }
        }
        /// <summary>
        /// Draws a horizontal line at the far edge of each child label by walking from startY one
        /// child span at a time. No line is drawn at startY itself, because the first step happens
        /// before the first draw. With unitHeight 10, children of 1 and 2 leaves, startY 100 and no
        /// reversal, lines go at 90 and 70.
        /// </summary>
        static void DrawCategoryTicks(Graphics2.RenderContext context, aoc.DataPointList labels, float startX, float endX, float startY, Charting18.Axis axis, double unitHeight)
        {
            int index;
            Charting.LabelItems.LabelItem item;
            int leafCount;
            float tickY = startY;
            for (index = 0; index < labels.Count; index++)
            { 
                item = (Charting.LabelItems.LabelItem)labels[index];
                leafCount = CountLeafNodes(item);
                float itemHeight = (float)(leafCount * unitHeight);
                if (!axis.IsPlotOrderReversed)
                {
                    // Not reversed, spans run upward, so y decreases.
                    tickY = tickY - itemHeight;
                }
                else
                {
                    tickY = tickY + itemHeight;
                }
                axis.GetAxisLine().DrawLine(startX, tickY, endX, tickY);
            }
        }
        /// <summary>
        /// Draws one horizontal minor tick of length axis.GetMaxTickIndex() at (x, y), to the right
        /// ("forward"), to the left ("backward") or both. The direction comes from the tick mark
        /// type and the axis side. The result of SelectAxisByPosition can then swap it.
        /// </summary>
        static void DrawMinorTicks(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite, float x, float y, Rectangle bounds)
        {
            // Unlike the category and value label methods, this returns when the check is true.
            if (Config2.FeatureFlags.atbg(10248)) return;
            Charting18.Axis crossAxis;
            bool drawForward;
            bool drawBackward;
            crossAxis = SelectAxisByPosition(axis);
            drawForward = false;
            drawBackward = false;
            // Cross draws both ways. Any type not listed here, such as None, leaves both flags
            // false and draws nothing.
            switch (axis.MinorTickMark)
            {
                case bpl.TickMarkType.Cross:
                    drawForward = true;
                    drawBackward = true;
                    break;
                case bpl.TickMarkType.Inside:
                    // Inside points right on the normal side and left on the opposite side.
                    drawForward = true;
                    if (isOpposite)
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    // When the selected cross axis has isCrossTypeChanged set, the Inside
                    // direction is swapped for both sides.
                    if (!crossAxis.isCrossTypeChanged) break;
                    if (isOpposite)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    break;
                case bpl.TickMarkType.Outside:
                    // Outside is the mirror of Inside: left on the normal side and right on the
                    // opposite side.
                    drawBackward = true;
                    if (isOpposite)
                    {
                        drawBackward = false;
                        drawForward = true;
                    }
                    // As with Inside, isCrossTypeChanged on the selected axis swaps the Outside
                    // direction.
                    if (!crossAxis.isCrossTypeChanged) break;
                    if (!isOpposite)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    break;
            }
            if (drawForward)
            {
                // Forward runs from x to x + GetMaxTickIndex().
                axis.GetAxisLine().DrawLine(x, y, x + axis.GetMaxTickIndex(), y);
            }
            if (drawBackward)
            {
                // Backward ends at x, so both halves of a Cross tick meet on the axis line.
                axis.GetAxisLine().DrawLine(x - axis.GetMaxTickIndex(), y, x, y);
            }
        }
        /// <summary>
        /// Draws a vertical category axis at axisX, then a label and a major tick for each entry of
        /// axis.gridLines, then minor ticks. Vertical positions are counted in BaseUnitScale units
        /// with CountUnitsBetween, each unit taking unitHeight pixels. Labels are placed from each
        /// entry's unit offset, while major ticks accumulate one major step per entry.
        /// </summary>
        static void DrawCategoryAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite, float axisX, Rectangle bounds)
        {
            if (Config2.FeatureFlags.atbg(10252))
            {
                ArrayList tickValues;
                ChartModel2.ChartArea chartArea;
                ArrayList categoryLabels;
                ArrayList[] categoryLevels;
                bool useLinkedLabels;
                int categoryCount;
                int maxValue;
                float labelX;
                float labelGap;
                float labelY;
                alf.TextAlignment alignment;
                int index;
                int tickValue;
                int tickOffset;
                tickValues = axis.gridLines;
                chartArea = axis.GetScaleInfo();
                // The axis line spans the full height of the bounds at axisX.
                axis.GetAxisLine().DrawLine(axisX, bounds.Y, axisX, bounds.Bottom);
                labelX = 0f;
                labelGap = axis.GetTickLabels().GetOffsetPixels();
                alignment = alf.TextAlignment.Right;
                // labelOffset 1 puts labels left of the bounds and right-aligned. A value of 2
                // puts them right of the bounds and left-aligned. A value of 3 puts them beside
                // the axis line, on the side chosen by isOpposite. Any other value leaves labelX
                // at 0.
                if (axis.labelOffset == 1)
                {
                    // Moves left by the label box width (layoutX) as well as the gap, so the
                    // right-aligned box ends gap pixels before the bounds.
                    labelX = bounds.X - axis.layoutX - labelGap;
                }
                else if (axis.labelOffset == 2)
                {
                    labelX = bounds.Right + labelGap;
                    alignment = alf.TextAlignment.Left;
                }
                else if (axis.labelOffset == 3)
                {
                    if (isOpposite)
                    {
                        labelX = axisX + labelGap;
                        alignment = alf.TextAlignment.Left;
                    }
                    else
                    {
                        labelX = axisX - labelGap - axis.layoutX;
                    }
                }
                bpo.LabelStyle labelStyle = axis.GetTickLabels();
                // Axis type 0 reads the primary category values and levels. Any other type reads
                // the secondary ones.
                if ((int)axis.GetAxisType() == 0)
                {
                    categoryLabels = chartArea.GetSeriesCollection().GetCategoryValues();
                    categoryLevels = chartArea.GetSeriesCollection().GetPrimaryLevels();
                }
                else
                {
                    categoryLabels = chartArea.GetSeriesCollection().GetSecondaryCategories();
                    categoryLevels = chartArea.GetSeriesCollection().GetSecondaryLevels();
                }
                // Linked labels are used when the style is linked to its source, or when
                // multi-level categories exist. Both cases need at least one category label.
                useLinkedLabels = false;
                if (labelStyle.LinkedSource && categoryLabels.Count > 0)
                {
                    useLinkedLabels = true;
                }
                if (categoryLevels != null && categoryLevels.Length > 0 && categoryLabels.Count > 0)
                {
                    useLinkedLabels = true;
                }
                categoryCount = 0;
                maxValue = (int)axis.MaxValue;
                int minValue = (int)axis.MinValue;
                Units.DateUnit baseUnit = axis.BaseUnitScale;
                // When points sit on unit boundaries and there is no data table, the axis spans
                // the units between min and max. The value is raised to 1 so the division below
                // never divides by zero. Otherwise one extra slot is added so each category gets a
                // full band. If CountUnitsBetween gives 4 on a 200 px height, unitHeight is 50.
                // With the extra slot it is 5 and 40.
                if (!chartArea.GetCategoryAxis().AxisBetweenCategories && !chartArea.IsDataTableShown)
                {
                    categoryCount = CountUnitsBetween(baseUnit, maxValue, minValue, axis.GetScaleInfo().Uses1900DateSystem());
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
                else
                {
                    categoryCount = CountUnitsBetween(baseUnit, maxValue, minValue, axis.GetScaleInfo().Uses1900DateSystem()) + 1;
                }
                // This is the pixel height of one base unit and is used for labels, major ticks
                // and minor ticks.
                double unitHeight = bounds.Height/(double)categoryCount;
                float majorStep = 0f;
                labelY = 0f;
                float tickY = 0f;
                // Ticks start from the top edge when reversed and from the bottom edge otherwise.
                if (axis.IsPlotOrderReversed)
                {
                    tickY = bounds.Y;
                }
                else
                {
                    tickY = bounds.Y + bounds.Height;
                }
                string text;
                for (index = 0; index < tickValues.Count; index++)
                {
                    tickValue = Convert.ToInt32(axis.gridLines[index]);
                    // This is the label's distance from minValue in base units. It gives the
                    // label's offset from the start edge regardless of earlier entries.
                    tickOffset = CountUnitsBetween(baseUnit, tickValue, minValue, axis.GetScaleInfo().Uses1900DateSystem());
                    float offset = (float)(unitHeight*tickOffset);
                    // Counts the base units in one major step starting at this entry. For example,
                    // with a day base unit and a major step of one month, that is about 30 units,
                    // so majorStep is 30 * unitHeight.
                    int majorUnits = CountUnitsBetween(baseUnit, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, tickValue, axis.GetScaleInfo().Uses1900DateSystem()), tickValue, axis.GetScaleInfo().Uses1900DateSystem());
                    majorStep = (float)(unitHeight*majorUnits);
                    if (axis.AxisBetweenCategories || chartArea.IsDataTableShown)
                    {
                        // With categories drawn between boundaries, or with a data table, the
                        // label moves half a unit into the centre of its band.
                        offset += (float)(unitHeight/2);
                    }
                    if (axis.IsPlotOrderReversed)
                    {
                        // Ticks accumulate one major step per entry, so the first tick is one step
                        // in from the start edge rather than on it.
                        tickY += majorStep;
                        labelY = bounds.Y + offset;
                    }
                    else
                    {
                        tickY -= majorStep;
                        labelY = bounds.Y + bounds.Height - offset;
                    }
                    // The label box is layoutY tall, so moving up by half of it centres the box on
                    // labelY.
                    labelY -= axis.layoutY/2f;
                    // Labels appear only when labelOffset is nonzero and only on every
                    // TickLabelSpacing-th entry. The spacing must be nonzero, because % by zero
                    // throws.
                    if (axis.labelOffset != 0 && (index%axis.TickLabelSpacing == 0))
                    {
                        text = "";
                        Color color = labelStyle.FontColor;
                        if (!useLinkedLabels)
                        {
                            // Without linking, the grid value is formatted by the axis's own
                            // format, and the colour comes from the label style's imethod_0 value.
                            text = FormatAxisLabel(axis, axis.gridLines[index]);
                            color = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[index], labelStyle.imethod_0(), color);
                        }
                        else
                        {
                            string numberFormat = "";
                            bool isSourceLinked = false;
                            // Entries beyond the category labels get an empty format and are
                            // treated as not linked.
                            if (index < categoryLabels.Count)
                            {
                                numberFormat = ((Charting.LabelItems.LabelItem)categoryLabels[index]).GetText();
                            }
                            else
                            {
                                numberFormat = "";
                            }
                            if (index < categoryLabels.Count)
                            {
                                isSourceLinked = ((Charting.LabelItems.LabelItem)categoryLabels[index]).GetVisible();
                            }
                            else
                            {
                                isSourceLinked = false;
                            }
                            text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[index], numberFormat, isSourceLinked);
                            color = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[index], numberFormat, color);
                        }
                        RectangleF labelBounds = new RectangleF(labelX, labelY, axis.layoutX, axis.layoutY);
                        // The label box is layoutX by layoutY as measured by MeasureLabelSize, and
                        // the horizontal alignment was chosen together with labelX above.
                        DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.Rotation, labelStyle.Font, color, alignment, alf.TextAlignment.Center);
                    }
                    // A major tick is drawn only on every TickMarkSpacing-th entry, and only while
                    // the accumulated tickY stays inside the vertical range of the bounds.
                    if (index%axis.TickMarkSpacing == 0 && (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height))
                    {
                        DrawMajorTicks(context, axis, isOpposite, axisX, tickY);
                    }
                }
                float minorY;
                if (axis.IsPlotOrderReversed)
                {
                    minorY = bounds.Y;
                }
                else
                {
                    minorY = bounds.Y + bounds.Height;
                }
                // The minor tick walk starts at minValue, with nextMajor as the first major
                // boundary after it. Each pass moves one minor step. When the step lands exactly
                // on nextMajor, the position belongs to a major tick, so the minor tick is skipped
                // and nextMajor moves on. For example, with a minor step of 1 day and a major step
                // of 7 days from 0, minor ticks go at 1 to 6, and 7 is skipped.
                int previousValue = minValue;
                int nextMajor = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, minValue, axis.GetScaleInfo().Uses1900DateSystem());
                do
                {
                    bool isMinorOnly = true;
                    int nextMinor = AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, previousValue, axis.GetScaleInfo().Uses1900DateSystem());
                    if (nextMinor == nextMajor)
                    {
                        isMinorOnly = false;
                        nextMajor = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, nextMajor, axis.GetScaleInfo().Uses1900DateSystem());
                    }
                    // If a minor step passes the major boundary without landing on it, the
                    // boundary still moves forward so later comparisons use the next one. The
                    // minor tick at this position is still drawn.
                    if (nextMinor >= nextMajor)
                    {
                        nextMajor = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, nextMajor, axis.GetScaleInfo().Uses1900DateSystem());
                    }
                    // The pixel step is recomputed from the actual unit count each time, so uneven
                    // calendar steps such as months still place correctly.
                    float minorStep = (float)(unitHeight*CountUnitsBetween(baseUnit, nextMinor, previousValue, axis.GetScaleInfo().Uses1900DateSystem()));
                    if (axis.IsPlotOrderReversed)
                    {
                        minorY = minorY + minorStep;
                    }
                    else
                    {
                        minorY = minorY - minorStep;
                    }
                    // Ticks that land on a major position, or outside the bounds, are not drawn.
                    if (isMinorOnly && (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height))
                    {
                        DrawMinorTicks(context, axis, isOpposite, axisX, minorY, bounds);
                    }
                    previousValue = nextMinor;
                }
                while (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height);
            }
        }
        /// <summary>
        /// Draws a horizontal value axis line at axisY, places the display-unit label, and then
        /// draws a label and a major tick for each kept grid entry. After that it draws minor ticks
        /// across the full width and finally the display-unit label. For logarithmic axes, min, max
        /// and the major unit are converted with ToLogScale, and FromLogScale turns each grid entry
        /// back into the value shown.
        /// </summary>
        internal static void DrawValueAxisLabels2(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite, float axisY, Rectangle bounds, SeriesModel.Series2 series)
        {
            if (Config2.FeatureFlags.atbg(10256))
            {
                // An empty bounds rectangle draws nothing, not even the axis line.
                if (cok.MathHelper.IsEmpty(bounds)) return;
                axis.GetAxisLine().DrawLine(bounds.X, axisY, bounds.Right, axisY);
                ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
                aox.LabelLayout displayUnitLabel = axis.GetDisplayUnit();
                float labelY = 0;
                float labelGap = axis.GetTickLabels().GetOffsetPixels();
                // labelOffset 1 puts labels below the bounds, with the display-unit label just
                // below them. A value of 2 puts labels above the bounds, with the display-unit
                // label above them. A value of 3 places both next to the axis line, on the side
                // given by isOpposite.
                if (axis.labelOffset == 1)
                {
                    labelY = bounds.Bottom + labelGap;
                    displayUnitLabel.GetLabel().layoutBounds.Y = (int)(labelY + axis.layoutY);
                }
                else if (axis.labelOffset == 2)
                {
                    labelY = bounds.Y - labelGap - axis.layoutY;
                    displayUnitLabel.GetLabel().layoutBounds.Y = (int)labelY - displayUnitLabel.GetLabel().layoutBounds.Height;
                }
                else if (axis.labelOffset == 3)
                {
                    if (isOpposite)
                    {
                        labelY = axisY - labelGap - axis.layoutY;
                        displayUnitLabel.GetLabel().layoutBounds.Y = (int)labelY - displayUnitLabel.GetLabel().layoutBounds.Height;
                    }
                    else
                    {
                        labelY = axisY + labelGap;
                        displayUnitLabel.GetLabel().layoutBounds.Y = (int)(labelY + axis.layoutY);
                    }
                }
                // The display-unit label is right-aligned to the bounds on every path.
                displayUnitLabel.GetLabel().layoutBounds.X = bounds.Right - displayUnitLabel.GetLabel().layoutBounds.Width;
                bpo.LabelStyle labelStyle = axis.GetTickLabels();
                // The linked number format comes from the first point of the given series. With no
                // first point, the format is empty and not linked.
                DataPoints2.DataPoint firstPoint = series.GetPoints().GetAt(0);
                string numberFormat = firstPoint != null ? firstPoint.imethod_10() : "";
                bool isSourceLinked = firstPoint != null ? firstPoint.imethod_12() : false;
                bool useLinkedFormat = false;
                if (labelStyle.LinkedSource && firstPoint != null)
                {
                    useLinkedFormat = true;
                }
                ArrayList tickValues = axis.gridLines;
                double maxValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
                double minValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
                double majorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
                // The two loops differ only in walk order and in the x mapping. Reversed order
                // puts maxValue at the left edge.
                if (!axis.IsPlotOrderReversed)
                {
                    for (int index = 0; index < tickValues.Count; index++)
                    {
                        double tickValue;
                        double labelValue;
                        float tickX;
                        tickValue = Convert.ToDouble(tickValues[index]);
                        labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
                        // Keeps only entries that lie exactly one majorUnit from a neighbour.
                        // Entries from index 2 on are compared with the previous entry, and
                        // entries 0 and 1 with the next one. For example, with grid 0, 10, 20, 25
                        // and majorUnit 10, entry 25 is skipped. A single-entry list keeps its
                        // entry.
                        if (index - 1 > 0)
                        {
                            if (Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))) != majorUnit)
                            {
                                continue;
                            }
                        }
                        else if (index + 1 < tickValues.Count && Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))) != majorUnit)
                        {
                            continue;
                        }
                        // Maps minValue to bounds.X and maxValue to bounds.Right. With X 50, width
                        // 400, range 0 to 100 and tick 25, this gives 50 + 0.25 * 400 = 150.
                        tickX = (float)(bounds.X + (tickValue - minValue)/(maxValue - minValue)*bounds.Width);
                        if (axis.labelOffset != 0)
                        {
                            string text = "";
                            Color color = labelStyle.FontColor;
                            // Non-log labels are scaled by 10 to the display-unit exponent. A tick
                            // of 2 with exponent 3 prints as 2000. Log labels keep the value
                            // returned by FromLogScale.
                            labelValue = axis.IsLogarithmic ? labelValue : labelValue*Math.Pow(10, (int)axis.GetDisplayUnit().GetUnitExponent());
                            if (useLinkedFormat)
                            {
                                text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, numberFormat, isSourceLinked);
                                color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, numberFormat, color);
                            }
                            else
                            {
                                text = FormatAxisLabel(axis, labelValue);
                                color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, labelStyle.imethod_0(), color);
                            }
                            // The label box is centred on the tick's x position and starts at the
                            // labelY chosen above.
                            RectangleF labelBounds = new RectangleF(tickX - axis.layoutX/2f, labelY, axis.layoutX, axis.layoutY);
                            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.Rotation, labelStyle.Font, color, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        }
                        DrawMajorTickMarks(context, axis, isOpposite, tickX, axisY, bounds);
                    }
                }
                else
                {
                    for (int index = tickValues.Count - 1; index >= 0; index--)
                    {
                        double tickValue;
                        double labelValue;
                        float tickX;
                        tickValue = Convert.ToDouble(tickValues[index]);
                        labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
                        if (index - 1 > 0)
                        {
                            if (Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))) != majorUnit)
                            {
                                continue;
                            }
                        }
                        else if (index + 1 < tickValues.Count && Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))) != majorUnit)
                        {
                            continue;
                        }
                        // Reversed mapping: with the same numbers, tick 25 lands at 50 + (75 /
                        // 100) * 400 = 350.
                        tickX = (float)(bounds.X + (maxValue - tickValue)/(maxValue - minValue)*bounds.Width);
                        if (axis.labelOffset != 0)
                        {
                            string text = "";
                            Color color = labelStyle.FontColor;
                            labelValue = axis.IsLogarithmic ? labelValue : labelValue*Math.Pow(10, (int)axis.GetDisplayUnit().GetUnitExponent());
                            if (useLinkedFormat)
                            {
                                text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, numberFormat, isSourceLinked);
                                color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, numberFormat, color);
                            }
                            else
                            {
                                text = FormatAxisLabel(axis, labelValue);
                                color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, labelStyle.imethod_0(), color);
                            }
                            RectangleF labelBounds = new RectangleF(tickX - axis.layoutX/2f, labelY, axis.layoutX, axis.layoutY);
                            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.Rotation, labelStyle.Font, color, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        }
                        DrawMajorTickMarks(context, axis, isOpposite, tickX, axisY, bounds);
                    }
                }
                // Minor ticks are drawn in one run across the whole width, separate from the
                // filtered major entries.
                DrawMinorTickMarkRun(context, axis, isOpposite, axisY, bounds.X, bounds.Right, bounds);
                // Drawn last, after its layoutBounds were set above.
                displayUnitLabel.Draw();
            }
        }
        /// <summary>
        /// Draws the category labels of a radial chart, one per spoke. The spoke count is the
        /// largest point count among the series in plot order. Spoke 0 points straight up, and
        /// later spokes go clockwise. Each label sits radius + gap from the centre and is then
        /// shifted by quadrant so its box stays outside the circle. The text comes from
        /// axis.gridLines[index], so gridLines needs at least pointCount entries.
        /// </summary>
        internal static void DrawRadialLabels(Graphics2.RenderContext context, SeriesList.SeriesCollection seriesCollection, Charting18.Axis axis, Rectangle bounds)
        {
            if (Config2.FeatureFlags.atbg(10260)) return;
            if (cok.MathHelper.IsEmpty(bounds)) return;
            if (!axis.IsVisible) return;
            if (axis.TickLabelPosition == boz.TickLabelPosition.None) return;
            ChartModel2.ChartArea chartArea;
            bpo.LabelStyle labelStyle;
            ArrayList categoryLabels;
            chartArea = axis.GetScaleInfo();
            labelStyle = axis.GetTickLabels();
            seriesCollection.GetSeriesAt(0);
            // Axis type 0 reads the primary category values. Any other type reads the secondary
            // ones.
            if ((int)axis.GetAxisType() == 0)
            {
                categoryLabels = chartArea.GetSeriesCollection().GetCategoryValues();
                chartArea.GetSeriesCollection().GetPrimaryLevels();
            }
            else
            {
                categoryLabels = chartArea.GetSeriesCollection().GetSecondaryCategories();
                chartArea.GetSeriesCollection().GetSecondaryLevels();
            }
            float labelGap = axis.GetTickLabels().GetOffsetPixels();
            int pointCount = Charting6.AxisHelper.GetMaxPointCount(seriesCollection.GetSeriesInPlotOrder());
            // With a point count of 0 the loop below does not run, so no labels are drawn.
            double angleStep = 2*Math.PI/pointCount;
            double centerX = bounds.X + bounds.Width/2d;
            double centerY = bounds.Y + bounds.Height/2d;
            // Starts one step past π/2 because the loop subtracts a step before its first use.
            // With 4 spokes the angles are 90, 0, -90 and -180 degrees.
            double angle = Math.PI/2 + angleStep;
            int index = 0;
            // Uses integer division on the width before converting to double, so a width of 301
            // gives a radius of 150.
            double radius = bounds.Width/2;
            double offsetX = 0;
            double offsetY = 0;
            double degrees = 0;
            string text = null;
            int rotation = 0;
            Font font;
            Color color;
            for (index = 0; index < pointCount; index++)
            {
                angle -= angleStep;
                text = "";
                color = labelStyle.FontColor;
                SizeF maxSize = new SizeF(axis.layoutX, axis.layoutY);
                string numberFormat;
                bool isSourceLinked;
                // Linked text uses the matching category label's format, and indexes past the end
                // use an empty format.
                if (labelStyle.LinkedSource && categoryLabels.Count > 0)
                {
                    numberFormat = "";
                    isSourceLinked = false;
                    if (index < categoryLabels.Count)
                    {
                        numberFormat = ((Charting.LabelItems.LabelItem)categoryLabels[index]).GetText();
                    }
                    else
                    {
                        numberFormat = "";
                    }
                    if (index < categoryLabels.Count)
                    {
                        isSourceLinked = ((Charting.LabelItems.LabelItem)categoryLabels[index]).GetVisible();
                    }
                    else
                    {
                        isSourceLinked = false;
                    }
                    text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[index], numberFormat, isSourceLinked);
                    color = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[index], numberFormat, color);
                }
                else
                {
                    text = FormatAxisLabel(axis, axis.gridLines[index]);
                    color = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[index], labelStyle.imethod_0(), color);
                }
                font = labelStyle.Font;
                rotation = labelStyle.Rotation;
                // The size is measured with the style's rotation and limited to the layoutX by
                // layoutY box from MeasureLabelSize.
                Size textSize = ced.TextMeasurer.MeasureRotated(axis.GetScaleInfo().imethod_0(), text, rotation, font, maxSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
                offsetX = (radius + labelGap)*Math.Cos(angle);
                offsetY = (radius + labelGap)*Math.Sin(angle);
                // Degrees run from 90 downward and stay within (-270, 90]. The range checks below
                // rely on that window.
                degrees = angle/Math.PI*180;
                // Bottom half, from -45 to -135: the box slides left by up to its full width. At
                // -90 the shift is -width/2, so the text is centred under the spoke.
                if ((degrees >= -135) && (degrees <= -45))
                {
                    offsetX = (float)(offsetX + (degrees + 45)*textSize.Width/90);
                }
                else if ((degrees <= -225) && (degrees >= -270))
                {
                    // From -225 to -270 (upper left): the shift goes from a full width at -225 to
                    // half a width at -270, which is the top.
                    offsetX = (float)(offsetX - (degrees + 315)*textSize.Width/90);
                }
                else if ((degrees <= 90) && (degrees >= 45))
                {
                    // From 45 to 90 (upper right): the shift goes from 0 at 45 to half a width at
                    // 90, so the top label is centred.
                    offsetX = (float)(offsetX - (degrees - 45)*textSize.Width/90);
                }
                else if ((degrees <= -135) && (degrees >= -225))
                {
                    // On the left side the whole box sits left of the point. On the right side
                    // (-45 to 45) no x shift is applied, so the box starts at the point.
                    offsetX = offsetX - textSize.Width;
                }
                // On the left side the box moves up by up to its height. At -180 it moves up by
                // half the height, so the text is vertically centred on the spoke.
                if ((degrees >= -225) && (degrees <= -135))
                {
                    offsetY = (float)(offsetY - (degrees + 135)*textSize.Height/90);
                }
                else if ((degrees >= -45) && (degrees <= 45))
                {
                    // On the right side the shift grows from 0 at -45 to the full height at 45. At
                    // 0 it is half the height, which centres the text.
                    offsetY = (float)(offsetY + (degrees + 45)*textSize.Height/90);
                }
                else if (((degrees <= -225) && (degrees >= -270)) || ((degrees <= 90) && (degrees >= 45)))
                {
                    // In the top sectors the box is raised its full height so it sits above the
                    // point. In the bottom sector no y shift is applied, so the box hangs below
                    // the point.
                    offsetY = offsetY + textSize.Height;
                }
                offsetX = centerX + offsetX;
                // Screen y grows downward, so the mathematical y offset is subtracted from the
                // centre.
                offsetY = centerY - offsetY;
                Rectangle textBounds = new Rectangle((int)offsetX, (int)offsetY, textSize.Width, textSize.Height);
                DrawRotatedText(context, textBounds, text, rotation, font, color, alf.TextAlignment.Center, alf.TextAlignment.Center);
            }
        }
        /// <summary>
        /// Draws the spokes of a radial chart, value labels up the top spoke, and then major and
        /// minor tick marks across every spoke at each ring value. The ring values come from
        /// plotLeft, plotTop, plotWidth and plotHeight when the chart area's aahe is set and this
        /// axis is its value axis. Otherwise they come from the scaled max, min and units. Both
        /// paths use the same tick drawing, and the first one returns.
        /// </summary>
        internal static void DrawRadialTicks(Graphics2.RenderContext context, SeriesList.SeriesCollection seriesCollection, Charting18.Axis axis, Rectangle bounds)
        {
            if (Config2.FeatureFlags.atbg(10264))
            {
                if (cok.MathHelper.IsEmpty(bounds)) return;
                if (!axis.IsVisible) return;
                SeriesModel.Series2 series = seriesCollection.GetSeriesAt(0);
                ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
                bpo.LabelStyle labelStyle = axis.GetTickLabels();
                // The first point of the first series supplies the linked number format when the
                // label style is linked to its source.
                DataPoints2.DataPoint firstPoint = series.GetPoints().GetAt(0);
                bool useLinkedFormat = false;
                if (labelStyle.LinkedSource && firstPoint != null)
                {
                    useLinkedFormat = true;
                }
                int pointCount = Charting6.AxisHelper.GetMaxPointCount(seriesCollection.GetSeriesInPlotOrder());
                double angleStep = 2*Math.PI/pointCount;
                double centerX = bounds.X + bounds.Width/2d;
                double centerY = bounds.Y + bounds.Height/2d;
                PointF center = new PointF((float)centerX, (float)centerY);
                double angle = Math.PI/2 + angleStep;
                double radius = bounds.Width/2;
                // Each spoke is a line from the rim to the centre. The angles start at the top and
                // go clockwise, as in DrawRadialLabels.
                for (int spoke = 0; spoke < pointCount; spoke++)
                {
                    angle -= angleStep;
                    double spokeX = centerX + radius*Math.Cos(angle);
                    double spokeY = centerY - radius*Math.Sin(angle);
                    PointF spokeEnd = new PointF((float)spokeX, (float)spokeY);
                    axis.GetAxisLine().aasv(spokeEnd, center);
                }
                double distance = 0;
                // Sorts the axis's own list in place, so later readers of gridLines see it in
                // ascending order.
                axis.gridLines.Sort();
                double maxValue = axis.GetScaledMax();
                double minValue = axis.GetScaledMin();
                double majorUnit = axis.GetScaledMajorUnit();
                double minorUnit = axis.GetScaledMinorUnit();
                ArrayList tickValues = axis.gridLines;
                if (axis.IsVisible && axis.TickLabelPosition != boz.TickLabelPosition.None)
                {
                    for (int index = 0; index < axis.gridLines.Count; index++)
                    {
                        double tickValue = Convert.ToDouble(tickValues[index]);
                        double labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
                        // Uses the same one-major-unit neighbour filter as the horizontal value
                        // axis.
                        if (index - 1 > 0)
                        {
                            if (Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))) != majorUnit)
                            {
                                continue;
                            }
                        }
                        else if (index + 1 < tickValues.Count && Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))) != majorUnit)
                        {
                            continue;
                        }
                        distance = Math.Abs(tickValue - minValue);
                        // The radius grows linearly from minValue at the centre to maxValue at the
                        // rim. With radius 100 and a range of 0 to 50, a tick at 20 sits 40 px
                        // out.
                        double tickRadius = (radius*distance)/(maxValue - minValue);
                        // cos and sin of π/2 put the label point on the vertical top spoke,
                        // tickRadius above the centre.
                        double labelX = centerX + tickRadius*Math.Cos(Math.PI/2);
                        double labelY = centerY - tickRadius*Math.Sin(Math.PI/2);
                        string text = FormatAxisLabel(axis, labelValue);
                        Color color = axis.GetTickLabels().FontColor;
                        color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, axis.GetTickLabels().imethod_0(), color);
                        if (useLinkedFormat)
                        {
                            text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, firstPoint.GetValueNumberFormat(), firstPoint.IsValueNumberFormatLinked());
                            color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, firstPoint.GetValueNumberFormat(), color);
                        }
                        Font font = axis.GetTickLabels().Font;
                        int rotation = axis.GetTickLabels().Rotation;
                        Size textSize = ced.TextMeasurer.MeasureRotatedWithSize(axis.GetScaleInfo().imethod_0(), text, rotation, font, bounds.Size, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        // The box is moved left of the spoke by its own width plus 1.1% of the
                        // chart area width, and vertically centred on the ring.
                        labelX = labelX - textSize.Width - axis.GetScaleInfo().Width*0.011;
                        labelY -= textSize.Height/2;
                        Rectangle textBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
                        DrawRotatedText(context, textBounds, text, rotation, font, color, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        angle = Math.PI/2;
                    }
                }
                Charting18.Axis valueAxis = axis;
                // This path applies only when the chart area's aahe is set and this axis is the
                // chart area's value axis.
                if (valueAxis.GetScaleInfo().aahe && (valueAxis == valueAxis.GetScaleInfo().GetValueAxis()))
                {
                    distance = 0;
                    maxValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.plotLeft) : valueAxis.plotLeft;
                    minValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.plotTop) : valueAxis.plotTop;
                    majorUnit = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.plotWidth) : valueAxis.plotWidth;
                    minorUnit = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.plotHeight) : valueAxis.plotHeight;
                    // The unit must be positive, because the loop ends only once Add takes the
                    // value past maxValue. Ticks start one unit above min, so no tick is drawn at
                    // the centre.
                    if (majorUnit > 0)
                    {
                        double tickValue = minValue + majorUnit;
                        while (tickValue <= maxValue)
                        {
                            distance = Math.Abs(tickValue - minValue);
                            double tickRadius = (radius*distance)/(maxValue - minValue);
                            angle = Math.PI/2;
                            for (int spoke = 0; spoke < pointCount; spoke++)
                            {
                                // Major ticks are drawn only when IsVisible() is false for both the
                                // major and the minor grid lines.
                                if (!valueAxis.GetMajorGridLines().IsVisible() && (valueAxis.MajorTickMark != bpl.TickMarkType.None) && !valueAxis.GetMinorGridLines().IsVisible() && valueAxis.IsVisible)
                                {
                                    // Each tick is a short chord across the spoke at tickRadius.
                                    // Its ends sit at angle ± halfAngle and distance sqrt(r² +
                                    // t²), which puts them t on either side of the spoke. With r =
                                    // 30 and t = 4, halfAngle ≈ 0.133 rad and the ends lie about
                                    // 30.27 from the centre.
                                    double halfAngle = Math.Atan(valueAxis.GetMinTickIndex()/tickRadius);
                                    double tickLength = Math.Sqrt(Math.Pow(tickRadius, 2) + Math.Pow(valueAxis.GetMinTickIndex(), 2));
                                    double startX = centerX + tickLength*Math.Cos(angle + halfAngle);
                                    double startY = centerY - tickLength*Math.Sin(angle + halfAngle);
                                    PointF tickStart = new PointF((float)startX, (float)startY);
                                    double endX = centerX + tickLength*Math.Cos(angle - halfAngle);
                                    double endY = centerY - tickLength*Math.Sin(angle - halfAngle);
                                    PointF tickEnd = new PointF((float)endX, (float)endY);
                                    valueAxis.GetAxisLine().aasv(tickStart, tickEnd);
                                }
                                angle -= angleStep;
                            }
                            // Steps with MathHelper.Add rather than +. The loop ends once the
                            // value passes maxValue.
                            tickValue = cok.MathHelper.Add(tickValue, majorUnit);
                        }
                    }
                    // A non-positive minor unit ends the method here, so no minor ticks are drawn.
                    if (minorUnit <= 0)
                    {
                        return;
                    }
                    double minorValue = minValue + minorUnit;
                    // Minor rings start one minor unit above min, like the major rings.
                    while (minorValue <= maxValue)
                    {
                        distance = Math.Abs(minorValue - minValue);
                        double tickRadius = (radius*distance)/(maxValue - minValue);
                        angle = Math.PI/2;
                        for (int spoke = 0; spoke < pointCount; spoke++)
                        {
                            if (!valueAxis.GetMinorGridLines().IsVisible() && (valueAxis.MinorTickMark != bpl.TickMarkType.None) && valueAxis.IsVisible)
                            {
                                // Minor ticks use GetMaxTickIndex as their half-length, while
                                // major ticks above use GetMinTickIndex.
                                double halfAngle = Math.Atan(valueAxis.GetMaxTickIndex()/tickRadius);
                                double tickLength = Math.Sqrt(Math.Pow(tickRadius, 2) + Math.Pow(valueAxis.GetMaxTickIndex(), 2));
                                double startX = centerX + tickLength*Math.Cos(angle + halfAngle);
                                double startY = centerY - tickLength*Math.Sin(angle + halfAngle);
                                PointF tickStart = new PointF((float)startX, (float)startY);
                                double endX = centerX + tickLength*Math.Cos(angle - halfAngle);
                                double endY = centerY - tickLength*Math.Sin(angle - halfAngle);
                                PointF tickEnd = new PointF((float)endX, (float)endY);
                                valueAxis.GetAxisLine().aasv(tickStart, tickEnd);
                            }
                            angle -= angleStep;
                        }
                        minorValue = cok.MathHelper.Add(minorValue, minorUnit);
                    }
                    return;
                }
                // Without the aahe value-axis case, the ring values come from the axis's scaled
                // max, min and units.
                distance = 0;
                maxValue = valueAxis.GetScaledMax();
                minValue = valueAxis.GetScaledMin();
                majorUnit = valueAxis.GetScaledMajorUnit();
                minorUnit = valueAxis.GetScaledMinorUnit();
                if (majorUnit > 0)
                {
                    double tickValue = minValue + majorUnit;
                    while (tickValue <= maxValue)
                    {
                        distance = Math.Abs(tickValue - minValue);
                        double tickRadius = (radius*distance)/(maxValue - minValue);
                        angle = Math.PI/2;
                        for (int spoke = 0; spoke < pointCount; spoke++)
                        {
                            // Same condition as the earlier path: major ticks need both grid line
                            // sets hidden and a tick mark type other than None.
                            if (!valueAxis.GetMajorGridLines().IsVisible() && (valueAxis.MajorTickMark != bpl.TickMarkType.None) && !valueAxis.GetMinorGridLines().IsVisible() && valueAxis.IsVisible)
                            {
                                double halfAngle = Math.Atan(valueAxis.GetMinTickIndex()/tickRadius);
                                double tickLength = Math.Sqrt(Math.Pow(tickRadius, 2) + Math.Pow(valueAxis.GetMinTickIndex(), 2));
                                double startX = centerX + tickLength*Math.Cos(angle + halfAngle);
                                double startY = centerY - tickLength*Math.Sin(angle + halfAngle);
                                PointF tickStart = new PointF((float)startX, (float)startY);
                                double endX = centerX + tickLength*Math.Cos(angle - halfAngle);
                                double endY = centerY - tickLength*Math.Sin(angle - halfAngle);
                                PointF tickEnd = new PointF((float)endX, (float)endY);
                                valueAxis.GetAxisLine().aasv(tickStart, tickEnd);
                            }
                            angle -= angleStep;
                        }
                        tickValue = cok.MathHelper.Add(tickValue, majorUnit);
                    }
                }
                // A non-positive minor unit skips the minor rings.
                if (minorUnit <= 0)
                {
                    return;
                }
                double minorTickValue = minValue + minorUnit;
                while (minorTickValue <= maxValue)
                {
                    distance = Math.Abs(minorTickValue - minValue);
                    double tickRadius = (radius*distance)/(maxValue - minValue);
                    angle = Math.PI/2;
                    for (int spoke = 0; spoke < pointCount; spoke++)
                    {
                        // A minor tick needs hidden minor grid lines, a minor tick type other than
                        // None, and a visible axis.
                        if (!valueAxis.GetMinorGridLines().IsVisible() && (valueAxis.MinorTickMark != bpl.TickMarkType.None) && valueAxis.IsVisible)
                        {
                            double halfAngle = Math.Atan(valueAxis.GetMaxTickIndex()/tickRadius);
                            double tickLength = Math.Sqrt(Math.Pow(tickRadius, 2) + Math.Pow(valueAxis.GetMaxTickIndex(), 2));
                            double startX = centerX + tickLength*Math.Cos(angle + halfAngle);
                            double startY = centerY - tickLength*Math.Sin(angle + halfAngle);
                            PointF tickStart = new PointF((float)startX, (float)startY);
                            double endX = centerX + tickLength*Math.Cos(angle - halfAngle);
                            double endY = centerY - tickLength*Math.Sin(angle - halfAngle);
                            PointF tickEnd = new PointF((float)endX, (float)endY);
                            valueAxis.GetAxisLine().aasv(tickStart, tickEnd);
                        }
                        angle -= angleStep;
                    }
                    minorTickValue = cok.MathHelper.Add(minorTickValue, minorUnit);
                }
            }
        }
        /// <summary>
        /// Measures the largest tick label across all kept ticks and stores the result in layoutX
        /// and layoutY. The drawing methods size their label boxes from these fields. It returns
        /// 0×0 when the axis is hidden, labels are off, or method_8().IsHidden() is true.
        /// </summary>
        internal static Size MeasureLabelSize(Graphics2.RenderContext context, Charting18.Axis axis, SeriesModel.Series2 series, bool isHorizontal)
        {
            // This returns when the check is true, like the visibility tests below.
            if (Config2.FeatureFlags.atbg(10268)) return new Size(0, 0);
            if (!axis.IsVisible || axis.TickLabelPosition == boz.TickLabelPosition.None || axis.GetScaleInfo().GetLayout().IsHidden())
            {
                return new Size(0, 0);
            }
            ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
            DataPoints2.DataPoint firstPoint = series.GetPoints().GetAt(0);
            Stacking.ChartType chartType = series.GetChartType();
            bpo.LabelStyle labelStyle = axis.GetTickLabels();
            // The number format comes from the first point of the series, or is empty when the
            // series has no points.
            string numberFormat = firstPoint != null ? firstPoint.GetValueNumberFormat() : "";
            bool isSourceLinked = firstPoint != null ? firstPoint.IsValueNumberFormatLinked() : false;
            bool useLinkedFormat = false;
            if (labelStyle.LinkedSource && firstPoint != null)
            {
                useLinkedFormat = true;
            }
            int maxWidth = 0;
            int maxHeight = 0;
            ArrayList tickValues = axis.gridLines;
            // Log axes compare gaps in log units, matching grid entries that are already in scale
            // units.
            double majorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
            double tolerance = 1e-10;
            for (int index = 0; index < axis.gridLines.Count; index++)
            {
                double tickValue;
                double labelValue;
                tickValue = Convert.ToDouble(tickValues[index]);
                labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
                // The two branches use different tests. From index 2 on, an entry is skipped only
                // when its gap differs from majorUnit by more than 1e10 times majorUnit. For
                // entries 0 and 1 the difference is divided by tolerance, so they are skipped when
                // it exceeds 1. With majorUnit 10 and a next gap of 12, entry 0 is skipped.
                if (index - 1 > 0)
                {
                    if ((Math.Abs(cok.MathHelper.Subtract(majorUnit, Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit) > 1e10)
                    {
                        continue;
                    }
                }
                else if (index + 1 < tickValues.Count && (Math.Abs(cok.MathHelper.Subtract(majorUnit, Math.Abs(cok.MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / tolerance) > 1e10)
                {
                    continue;
                }
                // For date chart types the value is divided by 100 and formatted with the format
                // string returned by atbh(245004).
                if (Charting6.AxisHelper.IsDateScaleType(chartType))
                {
                    labelValue = labelValue / 100;
                    numberFormat = Config2.FeatureFlags.atbh(245004);
                }
                string text = "";
                // The same display-unit scaling as the drawing methods is applied, so the measured
                // text matches the drawn text.
                labelValue = axis.IsLogarithmic ? labelValue : (labelValue * Math.Pow(10, (int)axis.GetDisplayUnit().GetUnitExponent()));
                Color color = labelStyle.FontColor;
                if (useLinkedFormat)
                {
                    text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, numberFormat, isSourceLinked);
                    color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, numberFormat, color);
                }
                else
                {
                    text = FormatAxisLabel(axis, labelValue);
                    color = Charting.Labels3.DataLabelRenderer.GetLabelColor(labelValue, labelStyle.imethod_0(), color);
                }
                // Each label is measured with the style's rotation and font, limited to the layout
                // bounds of the chart area.
                Size textSize = ced.TextMeasurer.MeasureRotatedWithSize(axis.GetScaleInfo().imethod_0(), text, labelStyle.Rotation, labelStyle.Font, axis.GetScaleInfo().GetLayout().layoutBounds.Size, alf.TextAlignment.Center, alf.TextAlignment.Center);
                if (textSize.Width > maxWidth)
                {
                    maxWidth = textSize.Width;
                }
                if (textSize.Height > maxHeight)
                {
                    maxHeight = textSize.Height;
                }
            }
            // Twice GetMinTickIndex is added, rounded, to the side facing the axis. With a value
            // of 3.2 that adds (int)(6.4 + 0.5) = 6 px.
            if (isHorizontal)
            {
                maxHeight += ((int)((2 * axis.GetMinTickIndex()) + 0.5));
            }
            else
            {
                maxWidth += ((int)((2 * axis.GetMinTickIndex()) + 0.5));
            }
            // These fields become the label box size that the drawing methods use.
            axis.layoutX = maxWidth;
            axis.layoutY = maxHeight;
            return new Size(maxWidth, maxHeight);
        }
    }
}
