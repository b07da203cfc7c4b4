/*
 * Builds the pie chart's geometry and label text, then hands both to a renderer. DrawPieLabels
 * reads the first series of an area and fills parallel arrays of colors, values and label strings.
 * BuildLabelText formats each string. DrawPieLabels then copies the layout bounds and runs
 * FitToElevation on them, which also stores a depth ratio on the area. The renderer is built after
 * that call, so it reads the fresh ratio, and it lays out its slices before drawing them.
 * ShrinkPieBounds is a separate inset step on a rectangle passed by reference, and feature flag
 * checks decide whether each method acts.
 */
using System;
using System.Drawing;

namespace Charting21
{
    /// <summary>
    /// Layout and label helpers for pie charts.
    /// </summary>
    internal struct PieLabelLayout
    {
        #region Internal

        /// <summary>
        /// Shrinks the rectangle in which the pie is drawn.
        /// </summary>
        /// <param name="area">The chart area being drawn.</param>
        /// <param name="bounds">The rectangle in which the pie will be drawn.</param>
        /// <param name="series">The series being considered to draw.</param>
        internal static void ShrinkPieBounds(ChartModel2.ChartArea area, ref Rectangle bounds, SeriesModel.Series2 series)
        {
            // Nothing changes unless the flag check passes and the rectangle has positive width
            // and height, so a zero-sized rectangle is returned exactly as given.
            if (Config2.FeatureFlags.atbg(11000) && bounds.Width > 0 && bounds.Height > 0)
            {
                // Only the Column3D and Cone3D area types go on; any other type returns with
                // bounds untouched.
                if (area.Type != Stacking.ChartType.Column3D && area.Type != Stacking.ChartType.Cone3D) return;

                // When the layout check is true, the fixed inset of 4 per side comes first. A 200
                // by 100 rectangle at (0,0) becomes 192 by 92 at (4,4) before any label margin is
                // taken.
                if (area.GetLayout().imethod_3())
                {
                    // Lets shrink the rectangle a little.
                    bounds.X += 4;
                    bounds.Y += 4;
                    bounds.Width -= 2 * 4;
                    bounds.Height -= 2 * 4;

                    // Now lets shrink it further by a share of the chart area's size.
                    if (series.HasDataLabels())
                        if (series.GetDataLabel().GetPosition() == cie.LabelPosition.NoRotationZoom4Points || series.GetDataLabel().GetPosition() == cie.LabelPosition.NoRotationZoom8Points)
                        {
                            // This extra inset is 6% of the chart area's size per side, not of the
                            // bounds. An area 500 wide gives 30f before Ceiling, so the width loses
                            // about 60 more.
                            int marginX = cok.MathHelper.Ceiling(area.Width / 100f * 6f);
                            int marginY = cok.MathHelper.Ceiling(area.Height / 100f * 6f);

                            // Each margin moves the origin inward and takes twice its size off the
                            // extent, so the rectangle keeps the same centre.
                            bounds.X += marginX;
                            bounds.Y += marginY;
                            bounds.Width -= 2 * marginX;
                            bounds.Height -= 2 * marginY;
                        }
                }

                return;
            }
        }

        /// <summary>
        /// Fits the rectangle to the chart area's elevation and height and stores the resulting depth ratio.
        /// </summary>
        private static void FitToElevation(ref Rectangle bounds, ChartModel2.ChartArea area)
        {
            // When this check returns true, the rectangle is unchanged and no depth ratio is
            // stored, so the ratio read later is whatever the area already held.
            if (Config2.FeatureFlags.atbg(11004)) return;

            // Inset by 3/400 of the size per side. A 400-wide rectangle gives 3f before Ceiling, so
            // it loses about 6 in width.
            int marginX = cok.MathHelper.Ceiling(bounds.Width / 400f * 3f);
            int marginY = cok.MathHelper.Ceiling(bounds.Height / 400f * 3f);

            bounds.X += marginX;
            bounds.Y += marginY;
            bounds.Width -= 2 * marginX;
            bounds.Height -= 2 * marginY;

            // Project the rectangle onto the tilted chart.
            double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
            // Elevation is held in degrees and is converted to radians for Math.Sin and Math.Cos.
            double elevation = area.Elevation * 3.141592653589793 / 180d;

            // The on-screen height per unit of width is the sine of the elevation plus a
            // side-thickness term scaled by HeightPercent and the cosine. projectedHeight
            // multiplies the current width by it, and projectedWidth divides the current height by
            // it.
            double projectedHeight = bounds.Width * (Math.Sin(elevation) + depthFactor * area.HeightPercent / 100d * Math.Cos(elevation));
            double projectedWidth = bounds.Height / (Math.Sin(elevation) + depthFactor * area.HeightPercent / 100d * Math.Cos(elevation));

            // If the pie fits vertically at full width, the height shrinks and is centred.
            // Otherwise the width shrinks to suit the height and is centred horizontally. With
            // width 200, height 300 and a factor of 0.5, projectedHeight is 100, so Y moves down
            // 100 and Height becomes 100.
            if (projectedHeight <= bounds.Height)
            {
                bounds.Y = cok.MathHelper.Round(bounds.Y + bounds.Height / 2f - projectedHeight / 2d);
                bounds.Height = cok.MathHelper.Round(projectedHeight);
            }
            else
            {
                bounds.X = cok.MathHelper.Round(bounds.X + bounds.Width / 2f - projectedWidth / 2d);
                bounds.Width = cok.MathHelper.Round(projectedWidth);
            }

            // Store the ratio of the depth to the height.
            double depth = bounds.Width * depthFactor * area.HeightPercent / 100d * Math.Cos(elevation);
            double depthRatio = depth / bounds.Height;

            area.SetDepthRatio((float)depthRatio);
        }

        internal static void DrawPieLabels(Graphics2.RenderContext context, ChartModel2.ChartArea area)
        {
            // When this check returns true, nothing is drawn.
            if (Config2.FeatureFlags.atbg(11008)) return;

            // Get the data.
            SeriesModel.Series2 series = (SeriesModel.Series2)area.GetSeriesCollection().GetInnerList()[0];
            PointStore.DataPointCollection points = series.GetPoints();

            Color[] colors = new Color[points.Count];
            // The palette gives one color per point, but it is used only when IsColorVaried;
            // otherwise every point gets the series foreground color. That color is set as each
            // point's automatic fill color, and colors then takes the fill's ForegroundColor.
            Color[] variedColors = area.GetStyle().GetPalette().GetColors(area.imethod_7(), points.Count);

            int colorIndex;
            DataPoints2.DataPoint colorPoint;

            for (colorIndex = 0; colorIndex < points.Count; colorIndex++)
            {
                colorPoint = points.GetAt(colorIndex);

                if (series.IsColorVaried) colorPoint.GetFill().SetAutomaticColor(variedColors[colorIndex]);
                else colorPoint.GetFill().SetAutomaticColor(series.GetFill().ForegroundColor);

                ref Color color = ref colors[colorIndex];
                color = colorPoint.GetFill().ForegroundColor;
            }

            // Data values and sum.
            double[] values = new double[points.Count];
            int valueIndex;
            DataPoints2.DataPoint valuePoint;

            for (valueIndex = 0; valueIndex < points.Count; valueIndex++)
            {
                valuePoint = points.GetAt(valueIndex);
                // Values keep their sign here and go to the renderer as they are.
                values[valueIndex] = (double)valuePoint.YValue;
            }

            // Text labels.
            string[] labels = new string[points.Count];
            double sum = 0d;
            int sumIndex;

            // The sum uses absolute values, so a negative point counts by its size. When every
            // value is zero or there are no points, the method returns before drawing. Values 30,
            // -10 and 60 give a sum of 100 and percentages of 0.3, -0.1 and 0.6.
            for (sumIndex = 0; sumIndex < points.Count; sumIndex++) sum += Math.Abs(points[sumIndex].YValue);
            if (sum == 0d) return;

            int labelIndex;
            DataPoints2.DataPoint labelPoint;
            double value, percentage;

            for (labelIndex = 0; labelIndex < points.Count; labelIndex++)
            {
                labelPoint = points.GetAt(labelIndex);
                value = labelPoint.YValue;

                percentage = 0d;
                // The percentage is a fraction, not multiplied by 100; the format applied in
                // BuildLabelText decides how it is shown.
                if (sum != 0d) percentage = value / sum;

                labels[labelIndex] = BuildLabelText(series, labelIndex, percentage);
            }

            // Fit the bounds and draw the pie.
            Rectangle bounds = area.GetLayout().layoutBounds;
            // FitToElevation must run before the renderer is built, because the constructor reads
            // the depth ratio that this call stores on the area.
            FitToElevation(ref bounds, area);

            // The renderer is disposed after drawing. SetSeries and LayoutSlices come before Draw.
            using (iw.PieChartRenderer renderer = new iw.PieChartRenderer(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, area.GetDepthRatio(), labels, points))
            {
                renderer.SetSeries(series);
                renderer.LayoutSlices(context);
                renderer.Draw(context);
            }
        }

        /// <summary>
        /// Builds the label text of a data point.
        /// </summary>
        private static string BuildLabelText(SeriesModel.Series2 series, int index, double percentage)
        {
            Charting.DataLabels.DataLabel dataLabel = default(Charting.DataLabels.DataLabel);
            string seriesName = null, categoryText = null, valueText = null, percentageText = null;

            // When the check returns true, every text part stays null and dataLabel keeps its
            // default value. Only the separator and the show flags are then read.
            if (!Config2.FeatureFlags.atbg(11012))
            {
                ChartModel2.ChartArea area = series.GetChartArea();
                DataPoints2.DataPoint point = series.GetPoints().GetAt(index);

                System.Collections.ArrayList labelItems = area.GetSeriesCollection().GetCategoryValues();
                Charting18.Axis axis = area.GetCategoryAxis();
                dataLabel = point.GetDataLabel();

                bool textLinked = dataLabel.IsTextLinked();
                bool linkedSource = dataLabel.LinkedSource;
                // When the percentage is shown, the value format is empty and the label's own
                // format goes to the percentage. An empty label format falls back to a string from
                // Config2.FeatureFlags.atbh.
                string valueFormat = dataLabel.IsPercentageShown ? "" : dataLabel.GetLabel();
                string percentageFormat = dataLabel.GetLabel() == "" ? Config2.FeatureFlags.atbh(246176) : dataLabel.GetLabel();
                seriesName = series.Name;
                // Category text comes from the category axis gridLines entry at this index, and is
                // empty when the index is past the end.
                categoryText = index < axis.gridLines.Count ? Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLocaleFormatter(), axis.gridLines[index], valueFormat, textLinked) : "";

                // With a linked source, the category text uses the matching label item's text and
                // visibility. The value text is then redone with the point's own number format,
                // replacing the earlier results.
                if (linkedSource)
                {
                    string itemText = !(index >= 0 && index < labelItems.Count) ? "" : ((Charting.LabelItems.LabelItem)labelItems[index]).GetText();
                    bool itemVisible = index >= 0 && index < labelItems.Count && ((Charting.LabelItems.LabelItem)labelItems[index]).GetVisible();
                    categoryText = !(index >= 0 && index < axis.gridLines.Count) ? "" : Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLocaleFormatter(), axis.gridLines[index], itemText, itemVisible);
                }

                valueText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLocaleFormatter(), point.YValue, valueFormat, textLinked);
                if (linkedSource) valueText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLocaleFormatter(), point.YValue, point.GetValueNumberFormat(), point.IsValueNumberFormatLinked());

                percentageText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLocaleFormatter(), percentage, percentageFormat, textLinked);
            }

            // Parts are joined in a fixed order: series name, category, value, percentage. The
            // separator is added only once the text is non-empty, so series "Sales" and value "30"
            // with separator ", " give "Sales, 30".
            string separator = Charting.Labels3.DataLabelRenderer.GetSeparatorText(dataLabel.Separator);

            string text = "";

            if (dataLabel.IsSeriesNameShown) text += seriesName;

            if (dataLabel.IsCategoryNameShown)
            {
                if (text != "") text += separator;
                text += categoryText;
            }

            if (dataLabel.IsValueShown)
            {
                if (text != "") text += separator;
                text += valueText;
            }

            if (dataLabel.IsPercentageShown)
            {
                if (text != "") text += separator;
                text += percentageText;
            }

            return text;
        }

        #endregion Internal
    }
}
