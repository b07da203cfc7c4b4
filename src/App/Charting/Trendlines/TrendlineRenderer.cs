/*
 * Fits regression trendlines to chart series and draws them, along with their equation and
 * R-squared labels. CalculateAllTrendlines runs first. It gathers each series' usable points, fits
 * the model named by the trendline's type through the CurveFitter helpers, and stores the
 * coefficients and R-squared on the trendline. DrawTrendlines (horizontal category axis) and
 * DrawTrendlinesHorizontal (vertical category axis) map X positions and fitted values through the
 * axes into pixels, using EvaluateTrendline to read the stored coefficients. They also leave the
 * last drawn point in LabelAnchor. DrawTrendlineLabels places the label box from that anchor, so
 * it has to run after the drawing pass.
 */
using System;

namespace App.Charting.Trendlines
{
	/// <summary>
	/// Trendline drawer class that provides the default drawing mechanism for trendlines
	/// </summary>
	internal partial struct TrendlineRenderer
	{
		/// <summary>
		/// Calculates the coefficients and R2 values of the trendlines in the specified chart.
		/// </summary>
		/// <param name="chart">The chart that contains the trendline series.</param>
		internal static void CalculateAllTrendlines(l.ChartArea chart)
		{
			// Results are written back onto each trendline through SetCoefficients and
			// SetRSquared. The draw and label methods later read those stored values and do not
			// refit.
			App.Charting4.SeriesCollection series = chart.GetSeriesCollection();
			foreach (age.ChartSeries currSeries in series)
			{
				// A series with no trendlines is skipped before any axis lookup or point scan is
				// done.
				if (currSeries.GetTrendlines().Count == 0)
				    continue;
				bgq.Axis primaryAxis;
				// The category axis is chosen from PlotOnSecondAxis here. The draw methods choose
				// axes from GetAxisGroup instead.
				if (currSeries.PlotOnSecondAxis)
					primaryAxis = chart.GetSecondaryCategoryAxis();
				else
					primaryAxis = chart.GetPrimaryCategoryAxis();
				for (int i = 0; i < currSeries.GetTrendlines().Count; i++)
				{
				    double[] yValues, xValues;
					// GetValues is called once per trendline, not once per series. The fitters
					// overwrite these arrays in place (log transforms, intercept subtraction), so
					// a second trendline on the same series needs fresh copies.
					GetValues(currSeries, primaryAxis, out yValues, out xValues);

					double value = 0;
					ccs.ErrorBar trendline = currSeries.GetTrendlines().GetTrendline(i);
					// A hidden trendline, or one with fewer than two usable points, is skipped
					// before SetRSquared. Its coefficients and R-squared keep whatever they held
					// before.
					if (!trendline.GetLine().IsVisible() || xValues.Length < 2 || yValues.Length < 2) continue;
					// Types with no case here, such as MovingAverage, leave the coefficients
					// untouched. They still receive an R-squared of 0, because value starts at 0.
					switch (trendline.Type)
					{
						case bjp.TrendlineType.Exponential:

                            // Exponential, linear and polynomial fits honour a forced intercept.
                            // The logarithmic and power fits below take no intercept arguments.
                            trendline.SetCoefficients(FitExponentialModel(yValues, xValues, trendline.IsInterceptSet(), trendline.Intercept, out value));
                            break;
						case bjp.TrendlineType.Linear:
                            trendline.SetCoefficients(FitLinearModel(yValues, xValues, trendline.IsInterceptSet(), trendline.Intercept, out value));
                            break;

						case bjp.TrendlineType.Logarithmic:

                            trendline.SetCoefficients(FitLogarithmicModel(yValues, xValues, out value));
                            break;

						case bjp.TrendlineType.Polynomial:
                            // The requested order is passed through unchanged. FitPolynomialModel
                            // lowers it when there are too few points.
                            trendline.SetCoefficients(FitPolynomialModel(yValues, xValues, trendline.Order, trendline.IsInterceptSet(), trendline.Intercept, out value));
                            break;

						case bjp.TrendlineType.Power:

                            trendline.SetCoefficients(FitPowerModel(yValues, xValues, out value));
                            break;
					}
					// Every type that reaches this line writes its R-squared, including the 0
					// default for unhandled types.
					trendline.SetRSquared(value);
				}
			}
		}

		/// <summary>
		/// Draws the regression line of the specified series.
		/// </summary>
		/// <param name="g">The graphics to be drawn on.</param>
		/// <param name="series">The series whose regression line is being drawn.</param>
		/// <param name="chartRect">The chart area.</param>
		/// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
		/// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
		internal static void DrawTrendlines(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue)
		{
			// Nothing is drawn into an empty plot rectangle, so the per-type methods never divide
			// by a zero-sized area here.
			if (ato.ChartMath.IsEmptyRectangle(chartRect))
				return;
			for (int i = 0; i < series.GetTrendlines().Count; i++)
			{
				ccs.ErrorBar trendline = series.GetTrendlines().GetTrendline(i);
				// Drawing needs a visible line and coefficients that are non-null and contain no
				// NaN. A NaN from Math.Log of a negative value in the fitters suppresses the line
				// if it reaches the coefficients.
				if (trendline.GetLine().IsVisible() && HasValidCoefficients(trendline.GetCoefficients()))
					switch (trendline.Type)
					{
						case bjp.TrendlineType.Linear:
							DrawLinearTrendline(g, series, chartRect, crossPosition, crossValue, trendline);
							break;

						// Moving averages are recomputed from the points at draw time and do not
						// read the fitted coefficients for their shape.
						case bjp.TrendlineType.MovingAverage:
							DrawMovingAverage(g, series, chartRect, crossPosition, crossValue, trendline);
							break;

						case bjp.TrendlineType.Exponential:
                            // Exponential, logarithmic, polynomial and power all share one
                            // sampler, because EvaluateTrendline switches on the type when
                            // computing each Y.
                            DrawCurveTrendline(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;
						case bjp.TrendlineType.Logarithmic:
                            DrawCurveTrendline(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;
						case bjp.TrendlineType.Polynomial:
                            DrawCurveTrendline(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;

						case bjp.TrendlineType.Power:
							DrawCurveTrendline(g, series, chartRect, crossPosition, crossValue, trendline);
							break;
					}
			}
		}

		/// <summary>
		/// Render the linear regression line.
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="series">The series that the trendline belongs to.</param>
		/// <param name="chartRect">The chart area.</param>
		/// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
		/// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
		/// <param name="trendline">The trendline that is being drawn.</param>
		private static void DrawLinearTrendline(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
		{
			// The caller already checks visibility; this repeated check keeps the method correct
			// if it is called from elsewhere.
			if (!trendline.GetLine().IsVisible())
				return;
			l.ChartArea chart = series.GetChartArea();
			AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
			bgq.Axis primaryAxis, secondaryAxis;
			// The category and value axes are taken as a pair from the same group, so the X and Y
			// scales of one trendline always come from matching axes.
			if (depAxis == AxisRoles.AxisGroup.Primary)
			{
				primaryAxis = chart.GetPrimaryCategoryAxis();
				secondaryAxis = chart.GetPrimaryValueAxis();
			}
			else
			{
				primaryAxis = chart.GetSecondaryCategoryAxis();
				secondaryAxis = chart.GetSecondaryValueAxis();
			}
			double xValue, xEndValue;
			// The X span is the smallest to largest X of the unskipped points, widened by the
			// trendline's Backward and Forward amounts.
			GetXRange(series, trendline, out xValue, out xEndValue);
			// Logarithmic value axes are handled by converting the limits, the cross value and
			// each fitted Y to log space. The vertical mapping below is then linear in that space.
			double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
			double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
			crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;
			double plottingRange = 0;
			// All category-axis quantities are converted to log space the same way when that axis
			// is logarithmic.
			double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
			double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
			double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

			// On a time-scale axis the interval comes from AddDateUnits, applied to the major unit
			// and MajorUnitScale, rather than from MajorUnit directly.
			if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
				interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());
			double value, endValue;

			// When points sit on tick marks and no data table is shown, the plot spans exactly max
			// minus min. Otherwise one extra interval is added and each X shifts half an interval
			// to the middle of its category. Example: min 1, max 5, interval 1, width 400 gives
			// range 5 and 80 px per unit, so x = 1 lands 40 px in.
			if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
			{
				plottingRange = maxVal - minVal;
				value = ((double)xValue) - minVal;
				endValue = ((double)xEndValue) - minVal;
			}
			else
			{
				plottingRange = maxVal - minVal + interval;
				value = ((double)xValue) - minVal + interval / 2;
				// For doubles, interval minus half the interval is the same half-interval shift
				// applied to the start point.
				endValue = ((double)xEndValue) - minVal + interval - interval / 2;
			}

			// Pixels per category unit. Unlike DrawCurveTrendline, the two endpoints are not
			// clamped to the axis range, so a long Forward or Backward can reach past the plot
			// edge.
			double offSet = chartRect.Width / plottingRange;
			double scaledCrossingXValue = value * offSet;
			// A reversed category axis measures from the right edge instead of the left.
			if (primaryAxis.IsPlotOrderReversed)
				scaledCrossingXValue = chartRect.Right - scaledCrossingXValue;
			else
                scaledCrossingXValue = chartRect.Left + scaledCrossingXValue;
            // Y is measured from the pixel where the category axis crosses, offset by the value's
            // distance from crossValue as a share of the axis span. Example: span 0 to 100, height
            // 200, cross at pixel 250 with value 0: y = 50 gives 100 px, so pixel 150.
            double scaledY0 = crossPosition;
            double transformedYValue = EvaluateTrendline(trendline, xValue);
            if (secondaryAxis.IsLogarithmic) transformedYValue = ato.ChartMath.ToLogValue(transformedYValue);
			// The offset is subtracted on a normal axis because screen Y grows downward. A
			// reversed value axis adds it instead.
			double scaledYValue = (transformedYValue - crossValue) / (max - min) * chartRect.Height;
			if (!secondaryAxis.IsPlotOrderReversed)
				scaledY0 = scaledY0 - scaledYValue;
			else
				scaledY0 = scaledY0 + scaledYValue;
			double scaledCrossingX = endValue * offSet;
			if (primaryAxis.IsPlotOrderReversed)
				scaledCrossingX = chartRect.Right - scaledCrossingX;
			else
                scaledCrossingX = chartRect.Left + scaledCrossingX;
            double scaledY1 = crossPosition;
            double transformedYEndValue = EvaluateTrendline(trendline, xEndValue);
            if (secondaryAxis.IsLogarithmic) transformedYEndValue = ato.ChartMath.ToLogValue(transformedYEndValue);
			double scaledEndValue = (transformedYEndValue - crossValue) / (max - min) * chartRect.Height;
			if (!secondaryAxis.IsPlotOrderReversed)
				scaledY1 = scaledY1 - scaledEndValue;
			else
				scaledY1 = scaledY1 + scaledEndValue;
			// A linear fit needs only its two endpoints, so one straight segment is drawn rather
			// than a sampled polyline.
			global::Charting.Lines.LineHelper.DrawLine(g, (float)scaledCrossingXValue, (float)scaledY0, (float)scaledCrossingX, (float)scaledY1, trendline.GetLine());
			// The end of the line is stored as the anchor. DrawTrendlineLabels positions the
			// equation box from it.
			trendline.LabelAnchor = new System.Drawing.PointF((float)scaledCrossingX, (float)scaledY1);
        }

		/// <summary>
		/// Render the exponential, logarithmic, polynomial or power regression line.
		/// </summary>
		/// <param name="g">Graphics</param>
        /// <param name="series">The series that the trendline belongs to.</param>
		/// <param name="chartRect">The chart area.</param>
		/// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
		/// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
		/// <param name="trendline">The trendline that is being drawn.</param>
		private static void DrawCurveTrendline(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
		{
			if (!trendline.GetLine().IsVisible())
				return;
			l.ChartArea chart = series.GetChartArea();
			AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
			bgq.Axis primaryAxis, secondaryAxis;
			if (depAxis == AxisRoles.AxisGroup.Primary)
			{
				primaryAxis = chart.GetPrimaryCategoryAxis();
				secondaryAxis = chart.GetPrimaryValueAxis();
			}
			else
			{
				primaryAxis = chart.GetSecondaryCategoryAxis();
				secondaryAxis = chart.GetSecondaryValueAxis();
			}

			// The value-axis limits and crossValue are converted to log space before sampling, so
			// every sampled Y uses the same transformed scale.
			double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
			double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
            crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;

			double xValue;
			double xEndValue;
            GetXRange(series, trendline, out xValue, out xEndValue);

			double plottingRange = 0;
			double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
			double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
			double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

			if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
				interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());

			if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
				plottingRange = maxVal - minVal;
			else
				plottingRange = maxVal - minVal + interval;
			// This holds boxed PointF values. DrawPolyline copies them into a typed array for
			// drawing.
			System.Collections.IList scaledPts = new System.Collections.ArrayList();
			// The step here is category units per pixel, giving roughly one sample per pixel
			// column. Example: a range of 5 over 400 px steps by 0.0125.
			double offSet = plottingRange / chartRect.Width;
			// The sampled span is clamped to the axis minimum and maximum, so the curve stops at
			// the plot edge even when Forward or Backward extend past it.
			double startValue = xValue < minVal ? minVal : xValue;
			double endValue = xEndValue > maxVal ? maxVal : xEndValue;
			double currValue = startValue;
			// If the clamped start exceeds the end, no samples are taken. DrawPolyline then draws
			// nothing, and LabelAnchor keeps its earlier value.
			while (currValue <= endValue)
			{
				double scaledX;
				// The same on-tick versus between-categories rule as the linear drawer picks the X
				// mapping, so curves and straight lines align with the category positions.
				if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
					scaledX = (currValue - minVal) * chartRect.Width / plottingRange;
				else
					scaledX = (currValue - minVal + interval / 2) * chartRect.Width / plottingRange;

				if (primaryAxis.IsPlotOrderReversed)
					scaledX = chartRect.Right - scaledX;
				else
                    scaledX = chartRect.Left + scaledX;
                double scaledY0 = crossPosition;
                double transformedValue = EvaluateTrendline(trendline, currValue);
                if (secondaryAxis.IsLogarithmic) transformedValue = ato.ChartMath.ToLogValue(transformedValue);
				// Y is mapped exactly as in the linear drawer: the distance from crossValue as a
				// share of the value span, scaled to the rectangle height.
				double scaledY = (transformedValue - crossValue) / (max - min) * chartRect.Height;
				if (!secondaryAxis.IsPlotOrderReversed)
					scaledY0 = scaledY0 - scaledY;
				else
					scaledY0 = scaledY0 + scaledY;
                var point = new System.Drawing.PointF((float)scaledX, (float)scaledY0);
				scaledPts.Add(point);
				currValue = currValue + offSet;
			}

            // true selects the smoothed DrawCurve, because the samples lie on a continuous
            // function.
            DrawPolyline(g, scaledPts, trendline, true);
            // The last sample becomes the label anchor only when at least one point was produced.
            if (scaledPts.Count > 0)
                trendline.LabelAnchor = (System.Drawing.PointF)scaledPts[scaledPts.Count - 1];
        }
        /// <summary>
        /// Render the moving average regression line.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="series">The series that the trendline belongs to.</param>
        /// <param name="chartRect">The chart area.</param>
        /// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
        /// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
        /// <param name="trendline">The trendline that is being drawn.</param>
        private static void DrawMovingAverage(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
        {
            if (!trendline.GetLine().IsVisible())
                return;
            l.ChartArea chart = series.GetChartArea();
            AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
            bgq.Axis primaryAxis, secondaryAxis;
            if (depAxis == AxisRoles.AxisGroup.Primary)
            {
                primaryAxis = chart.GetPrimaryCategoryAxis();
                secondaryAxis = chart.GetPrimaryValueAxis();
            }
            else
            {
                primaryAxis = chart.GetSecondaryCategoryAxis();
                secondaryAxis = chart.GetSecondaryValueAxis();
            }


            double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
            double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
            // crossValue is brought into log space so it can be compared with the log-transformed
            // averages below.
            crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;

            double xValue;
            double xEndValue;
            GetXRange(series, trendline, out xValue, out xEndValue);

            double plottingRange = 0;
            double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
            double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
            double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

            if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());
            if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                plottingRange = maxVal - minVal;
            else
                plottingRange = maxVal - minVal + interval;
            // Unlike the curve sampler, this is pixels per category unit, because each point's own
            // X is converted directly.
            double offSet = chartRect.Width / plottingRange;
            System.Collections.IList scaledPts = new System.Collections.ArrayList();
            buw.PointCollection seriesPts = series.GetPoints();
            // Points are sorted by X so each window averages neighbours along the axis, not along
            // collection order.
            System.Collections.ArrayList ptList = seriesPts.SortByXValue();

            // The loop starts at Period minus 1, so every window is full. Example: period 2 over 5
            // points yields averages at indices 1 to 4, which is four vertices.
            for (int i = trendline.Period - 1; i < ptList.Count; i++)
            {
                acj.DataPoint currPt = (acj.DataPoint)ptList[i];
                double avgVal;
                // A window whose points are all missing or empty returns true and produces no
                // vertex. DrawLines then joins the neighbouring vertices across the gap.
                if (!ComputeMovingAverage(i, trendline.Period, ptList, out avgVal))
                {
                    double scaledX;
                    if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                        scaledX = (currPt.XValue - minVal) * offSet;
                    else
                        scaledX = (currPt.XValue - minVal + interval / 2) * offSet;
                    if (primaryAxis.IsPlotOrderReversed)
                        scaledX = chartRect.Right - scaledX;
                    else
                        scaledX = chartRect.Left + scaledX;
                    double scaledY0 = crossPosition;
                    // Each average is logged only after it is computed, so the averaging itself
                    // happens on raw Y values.
                    if (secondaryAxis.IsLogarithmic) avgVal = ato.ChartMath.ToLogValue(avgVal);
                    double scaledY = (avgVal - crossValue) / (max - min) * chartRect.Height;
                    if (!secondaryAxis.IsPlotOrderReversed)
                        scaledY0 = scaledY0 - scaledY;
                    else
                        scaledY0 = scaledY0 + scaledY;
                    var pt = new System.Drawing.PointF((float)scaledX, (float)scaledY0);
                    scaledPts.Add(pt);
                }
            }
            // Straight segments are used (isCurve false), and unlike the other drawers no
            // LabelAnchor is set here.
            DrawPolyline(g, scaledPts, trendline, false);
        }
        /// <summary>
        /// Draws the regression line of a series whose category axis runs vertically.
        /// </summary>
        /// <param name="g">The Graphics to be drawn on.</param>
        /// <param name="series">The series whose regression line is being drawn.</param>
        /// <param name="chartRect">The chart area.</param>
        /// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
        /// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
        internal static void DrawTrendlinesHorizontal(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue)
        {
            // Mirrors DrawTrendlines with the roles of the axes swapped: category positions map to
            // pixel Y and values map to pixel X.
            if (ato.ChartMath.IsEmptyRectangle(chartRect))
                return;
            for (int i = 0; i < series.GetTrendlines().Count; i++)
            {
                ccs.ErrorBar trendline = series.GetTrendlines().GetTrendline(i);
                // Uses the same visibility and NaN-coefficient gate as DrawTrendlines.
                if (trendline.GetLine().IsVisible() && HasValidCoefficients(trendline.GetCoefficients()))
                    switch (trendline.Type)
                    {
                        case bjp.TrendlineType.Linear:
                            DrawLinearTrendlineHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;

                        case bjp.TrendlineType.MovingAverage:
                            DrawMovingAverageHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;

                        case bjp.TrendlineType.Exponential:
                            DrawCurveTrendlineHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;
                        case bjp.TrendlineType.Logarithmic:
                            DrawCurveTrendlineHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;
                        case bjp.TrendlineType.Polynomial:
                            DrawCurveTrendlineHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;

                        case bjp.TrendlineType.Power:
                            DrawCurveTrendlineHorizontal(g, series, chartRect, crossPosition, crossValue, trendline);
                            break;
                    }
            }
        }
        /// <summary>
        /// Render the linear regression line in charts with a vertical category axis.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="series">The series that the trendline belongs to.</param>
        /// <param name="chartRect">The chart area.</param>
        /// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
        /// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
        /// <param name="trendline">The trendline that is being drawn.</param>
        private static void DrawLinearTrendlineHorizontal(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
        {
            if (!trendline.GetLine().IsVisible())
                return;
            l.ChartArea chart = series.GetChartArea();
            AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
            bgq.Axis primaryAxis, secondaryAxis;
            if (depAxis == AxisRoles.AxisGroup.Primary)
            {
                primaryAxis = chart.GetPrimaryCategoryAxis();
                secondaryAxis = chart.GetPrimaryValueAxis();
            }
            else
            {
                primaryAxis = chart.GetSecondaryCategoryAxis();
                secondaryAxis = chart.GetSecondaryValueAxis();
            }
                
            double xValue, xEndValue;

            GetXRange(series, trendline, out xValue, out xEndValue);

            double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
            double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
            crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;
            double plottingRange = 0;
            double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
            double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
            double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

            if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());

            double value, endValue;

            if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
            {
                plottingRange = maxVal - minVal;
                value = ((double)xValue) - minVal;
                endValue = ((double)xEndValue) - minVal;
            }
            else
            {
                plottingRange = maxVal - minVal + interval;
                value = ((double)xValue) - minVal + interval / 2;
                endValue = ((double)xEndValue) - minVal + interval - interval / 2;
            }

            // Pixels per category unit, measured along the rectangle height instead of its width.
            double offSet = chartRect.Height / plottingRange;
            double scaledY0 = value * offSet;
            // A normal category axis counts up from the bottom edge. A reversed one counts down
            // from the top edge.
            if (!primaryAxis.IsPlotOrderReversed)
                scaledY0 = chartRect.Bottom - scaledY0;
            else
                scaledY0 = chartRect.Top + scaledY0;
            // The value offset is added to the crossing pixel, because on this layout larger
            // values lie further right. A reversed value axis subtracts it.
            double scaledX0 = crossPosition;
            double transformedYValue = EvaluateTrendline(trendline, xValue);
            if (secondaryAxis.IsLogarithmic) transformedYValue = ato.ChartMath.ToLogValue(transformedYValue);
            // The value span is scaled to the rectangle width, since values run horizontally here.
            double scaledYValue = (transformedYValue - crossValue) / (max - min) * chartRect.Width;
            if (!secondaryAxis.IsPlotOrderReversed)
                scaledX0 = scaledX0 + scaledYValue;
            else
                scaledX0 = scaledX0 - scaledYValue;
            double scaledY = endValue * offSet;
            if (!primaryAxis.IsPlotOrderReversed)
                scaledY = chartRect.Bottom - scaledY;
            else
                scaledY = chartRect.Top + scaledY;
            double scaledX = crossPosition;
            double transformedYEndValue = EvaluateTrendline(trendline, xEndValue);
            if (secondaryAxis.IsLogarithmic) transformedYEndValue = ato.ChartMath.ToLogValue(transformedYEndValue);
            double scaledEndValue = (transformedYEndValue - crossValue) / (max - min) * chartRect.Width;
            if (!secondaryAxis.IsPlotOrderReversed)
                scaledX = scaledX + scaledEndValue;
            else
                scaledX = scaledX - scaledEndValue;
            // Draws from the start-of-range point to the end-of-range point, then stores the end
            // as the label anchor, as the vertical-layout version does.
            global::Charting.Lines.LineHelper.DrawLine(g, (float)scaledX0, (float)scaledY0, (float)scaledX, (float)scaledY, trendline.GetLine());
            trendline.LabelAnchor = new System.Drawing.PointF((float)scaledX, (float)scaledY);
        }
        /// <summary>
        /// Render the exponential, logarithmic, polynomial or power regression line in charts with a vertical category axis.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="series">The series that the trendline belongs to.</param>
        /// <param name="chartRect">The chart area.</param>
        /// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
        /// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
        /// <param name="trendline">The trendline that is being drawn.</param>
        private static void DrawCurveTrendlineHorizontal(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
        {
            if (!trendline.GetLine().IsVisible())
                return;
            l.ChartArea chart = series.GetChartArea();
            AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
            bgq.Axis primaryAxis, secondaryAxis;
            if (depAxis == AxisRoles.AxisGroup.Primary)
            {
                primaryAxis = chart.GetPrimaryCategoryAxis();
                secondaryAxis = chart.GetPrimaryValueAxis();
            }
            else
            {
                primaryAxis = chart.GetSecondaryCategoryAxis();
                secondaryAxis = chart.GetSecondaryValueAxis();
            }
                
            double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
            double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
            crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;
            double startValue, endValue;
            // Unlike DrawCurveTrendline, the start and end are used without clamping to the axis
            // range.
            GetXRange(series, trendline, out startValue, out endValue);

            double plottingRange = 0;
            double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
            double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
            double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

            if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());

            if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                plottingRange = maxVal - minVal;
            else
                plottingRange = maxVal - minVal + interval;
            System.Collections.IList scaledPts = new System.Collections.ArrayList();
            // Category units per pixel row, so the curve gets about one sample per row of the plot
            // height.
            double offSet = plottingRange / chartRect.Height;
            double currVal = startValue;
            while (currVal <= endValue)
            {
                double scaledY;
                if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                    scaledY = (currVal - minVal) * chartRect.Height / plottingRange;
                else
                    scaledY = (currVal - minVal + interval / 2) * chartRect.Height / plottingRange;
                if (!primaryAxis.IsPlotOrderReversed)
                    scaledY = chartRect.Bottom - scaledY;
                else
                    scaledY = chartRect.Top + scaledY;
                double scaledX0 = crossPosition;
                double transformedValue = EvaluateTrendline(trendline, currVal);
                if (secondaryAxis.IsLogarithmic) transformedValue = ato.ChartMath.ToLogValue(transformedValue);
                // Despite its name, this is the horizontal pixel offset of the fitted value from
                // the crossing position.
                double scaledY0 = (transformedValue - crossValue) / (max - min) * chartRect.Width;
                if (!secondaryAxis.IsPlotOrderReversed)
                    scaledX0 = scaledX0 + scaledY0;
                else
                    scaledX0 = scaledX0 - scaledY0;
                // X carries the value and Y carries the category, the reverse of the
                // vertical-layout sampler.
                System.Drawing.PointF scaledPt = new System.Drawing.PointF((float)scaledX0, (float)scaledY);
                scaledPts.Add(scaledPt);
                currVal = currVal + offSet;
            }

            // Smoothed drawing, with the last sample used as the label anchor when any samples
            // exist.
            DrawPolyline(g, scaledPts, trendline, true);
            if (scaledPts.Count > 0)
                trendline.LabelAnchor = (System.Drawing.PointF)scaledPts[scaledPts.Count - 1];
        }
        /// <summary>
        /// Render the moving average regression line in charts with a vertical category axis.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="series">The series that the trendline belongs to.</param>
        /// <param name="chartRect">The chart area.</param>
        /// <param name="crossPosition">The pixel position at which the category axis crosses the value axis.</param>
        /// <param name="crossValue">The value at which the category axis crosses the value axis.</param>
        /// <param name="trendline">The trendline that is being drawn.</param>
        private static void DrawMovingAverageHorizontal(Graphics2.RenderContext g, age.ChartSeries series, System.Drawing.Rectangle chartRect, float crossPosition, double crossValue, ccs.ErrorBar trendline)
        {
            if (!trendline.GetLine().IsVisible())
                return;
            l.ChartArea chart = series.GetChartArea();
            AxisRoles.AxisGroup depAxis = series.GetAxisGroup();
            bgq.Axis primaryAxis, secondaryAxis;
            if (depAxis == AxisRoles.AxisGroup.Primary)
            {
                primaryAxis = chart.GetPrimaryCategoryAxis();
                secondaryAxis = chart.GetPrimaryValueAxis();
            }
            else
            {
                primaryAxis = chart.GetSecondaryCategoryAxis();
                secondaryAxis = chart.GetSecondaryValueAxis();
            }

            double min = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MinValue) : ((double)secondaryAxis.MinValue);
            double max = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(secondaryAxis.MaxValue) : ((double)secondaryAxis.MaxValue);
            crossValue = secondaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(crossValue) : crossValue;

            double xValue;
            double xEndValue;
            GetXRange(series, trendline, out xValue, out xEndValue);

            double plottingRange = 0;
            double interval = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MajorUnit) : ((double)primaryAxis.MajorUnit);
            double maxVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MaxValue) : ((double)primaryAxis.MaxValue);
            double minVal = primaryAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(primaryAxis.MinValue) : ((double)primaryAxis.MinValue);

            if (primaryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
                interval = App.Charting.AxisLabelLayout.AddDateUnits(Units.DateUnit.Days, primaryAxis.MajorUnitScale, (int)primaryAxis.MajorUnit, 0, series.GetChartArea().IsDate1904());

            if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                plottingRange = maxVal - minVal;
            else
                plottingRange = maxVal - minVal + interval;

            // Pixels per category unit along the height, applied directly to each sorted point's
            // X.
            double offSet = chartRect.Height / plottingRange;
            System.Collections.IList scaledPts = new System.Collections.ArrayList();
            buw.PointCollection seriesPts = series.GetPoints();
            System.Collections.ArrayList ptList = seriesPts.SortByXValue();
            // As in DrawMovingAverage, averages start at the first full window and skip windows
            // with no usable points.
            for (int i = trendline.Period - 1; i < ptList.Count; i++)
            {
                acj.DataPoint currPt = (acj.DataPoint)ptList[i];
                double avgVal;
                if (!ComputeMovingAverage(i, trendline.Period, ptList, out avgVal))
                {
                    double scaledY;
                    if (!primaryAxis.AxisBetweenCategories && !chart.IsDataTableShown)
                        scaledY = (currPt.XValue - minVal) * offSet;
                    else
                        scaledY = (currPt.XValue - minVal + interval / 2) * offSet;
                    if (!primaryAxis.IsPlotOrderReversed)
                        scaledY = chartRect.Bottom - scaledY;
                    else
                        scaledY = chartRect.Top + scaledY;
                    double scaledX0 = crossPosition;
                    if (secondaryAxis.IsLogarithmic) avgVal = ato.ChartMath.ToLogValue(avgVal);
                    // The average's distance from crossValue, scaled to the rectangle width, gives
                    // the horizontal offset from the crossing pixel.
                    double scaledY0 = (avgVal - crossValue) / (max - min) * chartRect.Width;
                    if (!secondaryAxis.IsPlotOrderReversed)
                        scaledX0 = scaledX0 + scaledY0;
                    else
                        scaledX0 = scaledX0 - scaledY0;
                    System.Drawing.PointF pt = new System.Drawing.PointF((float)scaledX0, (float)scaledY);
                    scaledPts.Add(pt);
                }
            }
            DrawPolyline(g, scaledPts, trendline, false);
        }

        /// <summary>
        /// Calculates the average of the Y values of the period that ends at the specified index.
        /// </summary>
        /// <returns>True if the period contains no existing points.</returns>
        private static bool ComputeMovingAverage(int currIndex, int period, System.Collections.ArrayList seriesPts, out double avg)
        {
            // The window covers indices currIndex minus period plus 1 through currIndex. Callers
            // start at period minus 1, so the first index is never negative.
            avg = 0;
            var noOfMissingPts = 0;
            for (var i = currIndex - period + 1; i <= currIndex; i++)
            {
                acj.DataPoint currPt = (acj.DataPoint)seriesPts[i];
                // Null and empty points are left out of both the sum and the divisor. Example:
                // period 3 with Y values 4, empty, 8 gives 12 / 2 = 6.
                if (currPt == null || currPt.IsEmpty())
                    noOfMissingPts++;
                else
                    avg += currPt.YValue;
            }
            // When every point in the window is missing, avg is reset to 0 and true tells the
            // caller to skip this vertex rather than divide by zero.
            if (period == noOfMissingPts)
            {
                avg = 0;
                return true;
            }
            avg = avg / (period - noOfMissingPts);
            return false;
        }
        /// <summary>
        /// Get the reverse transformed Y value
        /// </summary>
        /// <param name="trendline">Trendline</param>
        /// <param name="value">Value to be transformed</param>
        /// <returns>Transformed value</returns>
		private static double EvaluateTrendline(ccs.ErrorBar trendline, double value)
		{
			// The meaning of each coefficient index depends on the type. It must match the order
			// each Fit method returns.
			double[] coefficients = trendline.GetCoefficients();
            switch (trendline.Type)
            {
                case bjp.TrendlineType.Power:
                    // Power: y = c1 times x to the power c0. FitPowerModel puts the exponent first
                    // and the multiplier second.
                    return coefficients[1] * System.Math.Pow(value, coefficients[0]);
                case bjp.TrendlineType.Exponential:
                    // Exponential: y = c1 times e to the power (c0 times x). Raising Math.E is the
                    // same as Math.Exp of that product.
                    return coefficients[1] * System.Math.Pow(Math.E, coefficients[0] * value);
                case bjp.TrendlineType.Linear:
                    // Linear: slope first, intercept second.
                    return coefficients[0] * value + coefficients[1];
                case bjp.TrendlineType.Logarithmic:
                    // Logarithmic: c0 times the natural log of x, plus c1. Math.Log returns NaN
                    // for negative x and negative infinity at 0.
                    return coefficients[0] * System.Math.Log(value) + coefficients[1];
                case bjp.TrendlineType.Polynomial:
                    // Polynomial leaves the switch to the summation below. MovingAverage and any
                    // other type fall to default and evaluate to 0.
                    break;
                default:
                    return 0;
            }
            double res = 0;
            for (int i = 0; i < coefficients.Length; i++)
                res = res + coefficients[i] * System.Math.Pow(value, coefficients.Length - 1 - i);
            return res;
        }
        /// <summary>
        /// Draws the lines on the specified rectangle.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="scaledPoints">Scaled point of the lines.</param>
        /// <param name="trendline">The trendline instance</param>
        /// <param name="isCurve">True to draw a smooth curve through the points</param>
        internal static void DrawPolyline(Graphics2.RenderContext g, System.Collections.IList scaledPoints, ccs.ErrorBar trendline, bool isCurve)
        {
            // CopyTo unboxes the ArrayList entries into a typed array, which the graphics calls
            // require. Every element must be a PointF.
            System.Drawing.PointF[] pts = new System.Drawing.PointF[scaledPoints.Count];
            scaledPoints.CopyTo(pts, 0);
            // Fewer than two points cannot form a line, so nothing is drawn and no pen is created.
            if (pts.Length > 1)
            {
                // The pen is built from the trendline's line format and disposed as soon as the
                // shape is drawn.
                using (System.Drawing.Pen pen = global::Charting.Lines.LineHelper.CreateLinePen(trendline.GetLine()))
                {
                    if (isCurve)
                        g.DrawCurve(pen, pts);
                    else
                        g.DrawLines(pen, pts);
                }
            }
        }

		/// <summary>
		/// Get the yValues and xValues.
		/// </summary>
		/// <param name="series"></param>
		/// <param name="primaryAxis"></param>
		/// <param name="yValues"></param>
		/// <param name="xValues"></param>
		private static void GetValues(age.ChartSeries series, bgq.Axis primaryAxis, out double[] yValues, out double[] xValues)
		{
		    // int.MaxValue seeds the search for the smallest X among usable points.
		    double skippedValue = 2147483647;
		    int i;
		    for (i = 0; i < series.GetPoints().Count; i++)
		    {
		        acj.DataPoint point = series.GetPoints().GetPoint(i);
		        if (point == null || point.IsEmpty() || point.IsSkipped())
		            continue;
		        if (point.XValue < skippedValue)
		            skippedValue = point.XValue;
		    }

		    // The count starts at the full size and loses one for each null, empty or skipped
		    // point. That gives the exact length of the output arrays.
		    var pointCount = series.GetPoints().Count;
			int j;
			for (j = 0; j < series.GetPoints().Count; j++)
			{
			    acj.DataPoint pt = series.GetPoints().GetPoint(j);
			    if (pt == null || pt.IsEmpty() || pt.IsSkipped())
			        pointCount--;
			}
		    // The X and Y arrays are parallel: index k holds both values of the same point, in
		    // collection order.
		    yValues = new double[pointCount];
			xValues = new double[pointCount];
			int k = 0;
			for (int l = 0; l < series.GetPoints().Count; l++)
			{
			    acj.DataPoint currPt = series.GetPoints().GetPoint(l);
			    // This filter must match the counting loop above exactly. Otherwise k would run
			    // past pointCount or leave trailing zeros in the arrays.
			    if (currPt == null || currPt.IsEmpty() || currPt.IsSkipped())
			        continue;
			    yValues[k] = currPt.YValue;
			    if (currPt.IsSkipped())
			        xValues[k] = skippedValue;
			    else
			        xValues[k] = currPt.XValue;
			    k++;
			}
		}
        /// <summary>
        /// Get the MinimumValue and MaximumValue of the trendline.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="trendline"></param>
        /// <param name="xValue"></param>
        /// <param name="endValue"></param>
		private static void GetXRange(age.ChartSeries series, ccs.ErrorBar trendline, out double xValue, out double endValue)
		{
			// The int.MinValue and int.MaxValue seeds are replaced by the first qualifying point.
			// Only null and skipped points are excluded here, so empty points still count.
			xValue = 2147483647;
			endValue = -2147483648;
			buw.PointCollection seriesPts = series.GetPoints();
			// The flag stays true until the first qualifying point is seen. Its X then seeds both
			// ends of the range.
			bool hasUnskippedPts = true;
			for (int i = 0; i < seriesPts.Count; i++)
				if (seriesPts[i] != null && !seriesPts[i].IsSkipped())
				{
					double x = seriesPts[i].XValue;
					if (hasUnskippedPts)
					{
						xValue = x;
						endValue = x;
						hasUnskippedPts = false;
					}
					if (x < xValue)
						xValue = x;
					if (x > endValue)
						endValue = x;
				}

			// With no qualifying points at all, the range collapses to 0 before the Backward and
			// Forward extension is applied.
			if (hasUnskippedPts)
			{
				xValue = 0;
				endValue = 0;
			}
			// The span is extended outward by the trendline's own amounts. Example: points at X 1
			// to 5 with Backward 0.5 and Forward 2 give a range of 0.5 to 7.
			xValue = xValue - trendline.Backward;
			endValue = endValue + trendline.Forward;
		}

		/// <summary>
		/// The parameter holds trendline coefficients. Null, or any single NaN entry, makes the
		/// whole set unusable for drawing and labelling.
		/// </summary>
		private static bool HasValidCoefficients(double[] xValues)
		{
			if (xValues == null)
				return false;
			foreach (double x in xValues)
				if (double.IsNaN(x))
					return false;
			return true;
		}

        /// <summary>
        /// Calculates the coefficients of the Linear model.
        /// </summary>
        /// <param name="yValues">The Y-values which are passed to the model.</param>
        /// <param name="xValues">The X-values which are passed to the model.</param>
        /// <param name="forceIntercept">If set to true than intercept is enforced.</param>
        /// <param name="intercept">The Y intercept value in case the intercept is enforced.</param>
        /// <param name="rSquared">The R2 value of the curve fitting (OUT).</param>
        /// <returns>The coefficients of the linear model.</returns>
		private static double[] FitLinearModel(double[] yValues, double[] xValues, bool forceIntercept, double intercept, out double rSquared)
		{
            // Builds a one-column design matrix with one row per point, holding that point's X.
            double[][] v = new double[yValues.Length][];
            for (int i = 0; i < yValues.Length; i++)
            {
                v[i] = new double[1];
                v[i][0] = xValues[i];
            }
            object[][] matrices = null;
            if (forceIntercept)
            {
                // A forced intercept is handled by shifting Y down by it and fitting a line
                // through the origin. Example: intercept 2 with Y values 3, 5, 7 becomes 1, 3, 5.
                // This overwrites the caller's array.
                for (int j = 0; j < yValues.Length; j++) yValues[j] = yValues[j] - intercept;
                matrices = Analysis.Regression.CurveFitter.FitLinearThroughOrigin(yValues, v);
            }
            else
                matrices = Analysis.Regression.CurveFitter.FitPolynomial(yValues, v);
			// matrices[0] holds the fitted coefficients and matrices[2][0] holds R-squared. The
			// values are unboxed into a plain array.
			double[] matrix = new double[matrices[0].Length];
			for (int l = 0; l < matrix.Length; l++)
			{
				matrix[l] = (double)matrices[0][l];
				if (l == matrix.Length - 1)
				{
					// With a forced intercept, the last entry is overwritten with the requested
					// value. EvaluateTrendline therefore reads it as the constant term.
					if (forceIntercept)
						matrix[l] = intercept;
				}
			}
            rSquared = (double)matrices[2][0];
			return matrix;
        }
        /// <summary>
        /// Calculates the coefficients of the Polynomial model.
        /// </summary>
        /// <param name="y">The Y-values which are passed to the model.</param>
        /// <param name="x">The X-values which are passed to the model.</param>
        /// <param name="order">The order of the polynomial model.</param>
        /// <param name="forceIntercept">If set to true, the intercept is enforced.</param>
        /// <param name="intercept">The Y intercept value in case the intercept is enforced.</param>
        /// <param name="rSquared">The R2 value of the curve fitting (OUT).</param>
        /// <returns>The coefficients of the polynomial model.</returns>
		private static double[] FitPolynomialModel(double[] y, double[] x, int order, bool forceIntercept, double intercept, out double rSquared)
		{
			var powOfXValues = new double[x.Length][];
            // The order is capped at one less than the point count. Example: 3 points with order 4
            // fit a quadratic.
            if (order > x.Length - 1)
                order = x.Length - 1;
            for (int i = 0; i < x.Length; i++)
            {
                // Each row holds x, x squared, and so on up to x to the power of the order, built
                // by repeated multiplication. Example: x = 3, order 3 gives [3, 9, 27].
                powOfXValues[i] = new double[order];
                powOfXValues[i][0] = x[i];
                for (int j = 1; j < order; j++)
                    powOfXValues[i][j] = x[i] * powOfXValues[i][j - 1];
            }

            object[][] matrices=null;
			// The forced intercept is applied the same way as in FitLinearModel: Y is shifted in
			// place and the fit goes through the origin.
			if (forceIntercept)
			{
				int i;
                for (i = 0; i < y.Length; i++)
                    y[i] = y[i] - intercept;
                matrices = Analysis.Regression.CurveFitter.FitLinearThroughOrigin(y, powOfXValues);
            }
			else
				matrices = Analysis.Regression.CurveFitter.FitPolynomial(y, powOfXValues);


			var matrix = new double[matrices[0].Length];
			for (int k = 0; k < matrix.Length; k++)
			{
				matrix[k] = (double)matrices[0][k];
				// With a forced intercept, the final coefficient (the constant term under
				// EvaluateTrendline's highest-power-first order) is set back to the requested
				// intercept.
				if (k == matrix.Length - 1)
				{
					if (forceIntercept)
						matrix[k] = intercept;
				}
			}
			rSquared = (double)matrices[2][0];
			return matrix;
        }

        /// <summary>
        /// Calculates the coefficients of the power model.
        /// </summary>
        /// <param name="yValues">The Y-values which are passed to the model.</param>
        /// <param name="xValues">The X-values which are passed to the model.</param>
        /// <param name="rSquared">The R2 value of the curve fitting (OUT).</param>
        /// <returns>The coefficients of the power model.</returns>
		private static double[] FitPowerModel(double[] yValues, double[] xValues, out double rSquared)
		{
            // Fits ln y = ln a + b ln x as a straight line. Both arrays are overwritten with their
            // natural logs.
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] = System.Math.Log(yValues[i]);
                xValues[i] = System.Math.Log(xValues[i]);
            }
            // R-squared comes from the linear fit of the logged values, not from the curve in
            // original units.
            double[] coefficients = FitLinearModel(yValues, xValues, false, 0, out rSquared);
            // The fitted log-intercept is exponentiated to give the multiplier a. The slope stays
            // as the exponent b in coefficients[0].
            coefficients[1] = System.Math.Exp(coefficients[1]);
            return coefficients;
        }
        /// <summary>
        /// Calculates the coefficients of the logarithmic model.
        /// </summary>
        /// <param name="yValues">The Y-values which are passed to the model.</param>
        /// <param name="xValues">The X-values which are passed to the model.</param>
        /// <param name="rSquared">The R2 value of the curve fitting (OUT).</param>
        /// <returns>The coefficients of the logarithmic model.</returns>
		private static double[] FitLogarithmicModel(double[] yValues, double[] xValues, out double rSquared)
		{
            // Only X is logged, so the straight-line fit directly gives y = c0 ln x + c1 and needs
            // no back-transform.
            for (int i = 0; i < yValues.Length; i++)
                xValues[i] = System.Math.Log(xValues[i]);
            return FitLinearModel(yValues, xValues, false, 0, out rSquared);
        }
        /// <summary>
        /// Calculates the coefficients of the exponential model.
        /// </summary>
        /// <param name="yValues">The Y-values which are passed to the model.</param>
        /// <param name="xValues">The X-values which are passed to the model.</param>
        /// <param name="forceIntercept">If set to true then the intercept is enforced.</param>
        /// <param name="intercept">The Y intercept value in case the intercept is enforced.</param>
        /// <param name="rSquared">The R2 value of the curve fitting (OUT).</param>
        /// <returns>The coefficients of the exponential model.</returns>
		private static double[] FitExponentialModel(double[] yValues, double[] xValues, bool forceIntercept, double intercept, out double rSquared)
		{
            // Fits ln y = ln a + b x. Y is logged in place, so the stored R-squared is that of the
            // logged fit.
            for (int i = 0; i < yValues.Length; i++)
                yValues[i] = System.Math.Log(yValues[i]);
            double logIntercept = 0;
            // A forced intercept is passed in log space, so the line is pinned at ln(intercept).
            // Math.Log of a non-positive intercept gives NaN or negative infinity.
            if (forceIntercept)
                logIntercept = System.Math.Log(intercept);
            double[] coefficients = FitLinearModel(yValues, xValues, forceIntercept, logIntercept, out rSquared);
            // The multiplier is set straight to the requested intercept when forced. Otherwise it
            // is exp of the fitted log-intercept, with the rate remaining in coefficients[0].
            if (forceIntercept)
                coefficients[1] = intercept;
            else
                coefficients[1] = System.Math.Exp(coefficients[1]);
            return coefficients;
        }
        /// <summary>
        /// Display Equation and RSquared Value.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="series">The series whose trendline labels are drawn.</param>
		internal static void DrawTrendlineLabels(Graphics2.RenderContext g, age.ChartSeries series)
		{
			// For the bar chart types the label box is centred horizontally and placed below the
			// anchor, instead of to its left.
			bool changeTextAlign = false;
			if (series.GetChartType() == Stacking.ChartType.Bar || series.GetChartType() == Stacking.ChartType.BarStacked || series.GetChartType() == Stacking.ChartType.Bar100PercentStacked)
				changeTextAlign = true;
			for (int i = 0; i < series.GetTrendlines().Count; i++)
			{
				ccs.ErrorBar trendLine = series.GetTrendlines().GetTrendline(i);
				// Labels use the same gate as drawing, so a trendline that was not drawn gets no
				// label either.
				if (!trendLine.GetLine().IsVisible() || !HasValidCoefficients(trendLine.GetCoefficients()))
					continue;
				string dataLabel = null;
				// The cast to object makes this a reference null check that bypasses any
				// overloaded equality. Null text means the label is built automatically from the
				// equation and R-squared.
				if ((object)trendLine.DataLabels.Text == null)
				{
					// labels holds the equation pieces and valueLabels the R-squared pieces. In
					// each list, piece 1 is drawn in a smaller font raised above pieces 0 and 2.
					System.Collections.ArrayList labels = new System.Collections.ArrayList();
					System.Collections.ArrayList valueLabels = new System.Collections.ArrayList();

					if (trendLine.DisplayEquation)
					{
						double[] coefficients;
						string[] number;
						coefficients = trendLine.GetCoefficients();
						// FormatCoefficients formats absolute values, so each sign below comes
						// from a separate fixed string appended when the coefficient is negative.
						number = FormatCoefficients(series.GetChartArea(), trendLine.GetCoefficients(), trendLine);
						switch (trendLine.Type)
						{
							// Two pieces: the text for the multiplier coefficients[1], then the
							// text for the rate coefficients[0], which the layout draws small and
							// raised.
							case bjp.TrendlineType.Exponential:
								dataLabel = Config2.FeatureFlags.GetString(241554);
								if (coefficients[1] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241566);
								// A coefficient whose absolute value is exactly 1 gets a fixed
								// string in place of its formatted number.
								if (System.Math.Abs(coefficients[1]) == 1)
									dataLabel += Config2.FeatureFlags.GetString(241574);
								else
									dataLabel = dataLabel + number[1] + Config2.FeatureFlags.GetString(241580);
								labels.Add(dataLabel);
								dataLabel = "";
								if (coefficients[0] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241586);
								if (System.Math.Abs(coefficients[0]) == 1)
									dataLabel += Config2.FeatureFlags.GetString(241596);
								else
									dataLabel = dataLabel + number[0] + Config2.FeatureFlags.GetString(241602);
								labels.Add(dataLabel);
								break;
							// One piece: the slope text, then the constant term only when it is
							// nonzero, preceded by a sign string chosen by its sign.
							case bjp.TrendlineType.Linear:
								dataLabel = Config2.FeatureFlags.GetString(241608);
								if (coefficients[0] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241620);
								if (System.Math.Abs(coefficients[0]) == 1)
									dataLabel += Config2.FeatureFlags.GetString(241628);
								else
									dataLabel = dataLabel + number[0] + Config2.FeatureFlags.GetString(241634);
								if (coefficients[1] != 0)
								{
									if (coefficients[1] > 0)
										dataLabel += Config2.FeatureFlags.GetString(241640);
									else if (coefficients[1] < 0)
										dataLabel += Config2.FeatureFlags.GetString(241650);
									dataLabel += number[1];
								}
								labels.Add(dataLabel);
								break;
							case bjp.TrendlineType.Logarithmic:
								// Built like the linear label: the coefficient of the log term
								// first, then the constant term with its sign string.
								dataLabel = Config2.FeatureFlags.GetString(241660);
								if (coefficients[0] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241672);
								if (System.Math.Abs(coefficients[0]) == 1)
									dataLabel += Config2.FeatureFlags.GetString(241680);
								else
									dataLabel = dataLabel + number[0] + Config2.FeatureFlags.GetString(241686);
								if (coefficients[1] == 0)
									break;
								if (coefficients[1] > 0)
									dataLabel += Config2.FeatureFlags.GetString(241700);
								else if (coefficients[1] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241710);
								dataLabel += number[1];
								labels.Add(dataLabel);
								break;
							// This text reads up to three coefficients. The third is skipped when
							// the capped fit has only two.
							case bjp.TrendlineType.Polynomial:
								dataLabel = Config2.FeatureFlags.GetString(241720);
								// When the leading coefficient is nonzero, its text becomes piece
								// 0 and a fixed string becomes the small raised piece 1. The
								// remaining terms then form piece 2.
								if (coefficients[0] != 0)
								{
									if (coefficients[0] < 0)
										dataLabel += Config2.FeatureFlags.GetString(241732);
									if (System.Math.Abs(coefficients[0]) == 1)
										dataLabel += Config2.FeatureFlags.GetString(241740);
									else
										dataLabel = dataLabel + number[0] + Config2.FeatureFlags.GetString(241746);
									labels.Add(dataLabel);
									labels.Add(Config2.FeatureFlags.GetString(241752));
								}
								dataLabel = "";
								// The remaining terms are collected into one piece. A zero
								// coefficient adds nothing, and a coefficient of absolute value 1
								// again uses a fixed string instead of its number.
								if (coefficients[1] != 0)
								{
									if (coefficients[1] < 0)
										dataLabel += Config2.FeatureFlags.GetString(241758);
									else
										dataLabel += Config2.FeatureFlags.GetString(241768);
									if (System.Math.Abs(coefficients[1]) == 1)
										dataLabel += Config2.FeatureFlags.GetString(241778);
									else
										dataLabel = dataLabel + number[1] + Config2.FeatureFlags.GetString(241784);
								}
								if (coefficients.Length > 2 && coefficients[2] != 0)
								{
									if (coefficients[2] > 0)
										dataLabel += Config2.FeatureFlags.GetString(241790);
									else if (coefficients[2] < 0)
										dataLabel += Config2.FeatureFlags.GetString(241800);
									dataLabel += number[2];
								}
								labels.Add(dataLabel);
								break;
							case bjp.TrendlineType.Power:
								// Two pieces: the multiplier coefficients[1], then the exponent
								// coefficients[0] with its sign string, drawn small and raised.
								dataLabel = Config2.FeatureFlags.GetString(241810);
								if (coefficients[1] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241822);
								if (System.Math.Abs(coefficients[1]) == 1)
									dataLabel += Config2.FeatureFlags.GetString(241830);
								else
									dataLabel = dataLabel + number[1] + Config2.FeatureFlags.GetString(241836);
								labels.Add(dataLabel);
								dataLabel = "";
								if (coefficients[0] < 0)
									dataLabel += Config2.FeatureFlags.GetString(241842);
								dataLabel += number[0];
								labels.Add(dataLabel);
								break;
						}
					}

					// The R-squared block always has exactly three pieces: a fixed string, a small
					// raised fixed string, and the prefixed value. The measuring code indexes all
					// three.
					if (trendLine.DisplayRSquared)
					{
						dataLabel = "";
						dataLabel += Config2.FeatureFlags.GetString(241852);
						valueLabels.Add(dataLabel);
						valueLabels.Add(Config2.FeatureFlags.GetString(241858));
						bool zeroFormat = true;
						var formatValue = Config2.FeatureFlags.GetString(241864);
						// A non-empty label number format replaces the default. One particular
						// format, compared case-insensitively, is swapped for another fixed format
						// and keeps the zero handling switched on.
						if (trendLine.DataLabels.GetNumberFormat() != "")
						{
							formatValue = trendLine.DataLabels.GetNumberFormat();
							zeroFormat = false;
							if (formatValue.ToLower().Equals(Config2.FeatureFlags.GetString(241880)))
							{
								formatValue = Config2.FeatureFlags.GetString(241898);
								zeroFormat = true;
							}
						}
						dataLabel = Config2.FeatureFlags.GetString(241914);
						// R-squared is formatted through the chart area's formula context with the
						// chosen number format.
						var value = Evaluation.ExpressionEvaluator.EvaluateFormula(series.GetChartArea().GetFormulaContext(), trendLine.GetRSquared(),
							formatValue);
						// When zero handling is on and the formatted text parses as 0, a very
						// small R-squared would print as zero. It is re-formatted, split at 'E',
						// the mantissa's trailing zeros are trimmed, and the exponent part is
						// reattached after a fixed string.
						if (zeroFormat)
							if (double.Parse(value) == 0)
							{
								value = trendLine.GetRSquared().ToString(Config2.FeatureFlags.GetString(241924));
								string[] split = value.Split(new char[] {'E'});
								if (split.Length > 1)
								{
									value = TrimTrailingZeros(split[0]) + Config2.FeatureFlags.GetString(241944);
									for (int j = 1; j < split.Length; j++)
										value += split[j];
								}
							}
							else value = TrimTrailingZeros(value);
						dataLabel += value;
						valueLabels.Add(dataLabel);
					}
					string str = "";
					int i1, i2;
					for (i1 = 0; i1 < labels.Count; i1++)
						str += (string)labels[i1];
					string str1 = "";
					for (i2 = 0; i2 < valueLabels.Count; i2++)
						str1 += (string)valueLabels[i2];
					// A label box is drawn only when at least one of the two blocks has text.
					if (str != "" || str1 != "")
					{
						Charting14.DataLabel label = trendLine.GetDataLabel();
						// The raised pieces use 70 percent of the label font size.
						System.Drawing.Font smallFont = new System.Drawing.Font(label.GetChartElement().Font.FontFamily,
							label.GetChartElement().Font.Size * 0.7f);
						System.Drawing.SizeF tempSize = new System.Drawing.SizeF(0, 0);
						// A single equation piece is measured whole. With several pieces, the
						// width is the sum of piece 0, the small piece 1, and piece 2 if present,
						// and the height is that of piece 0.
						if (labels.Count > 0)
							if (labels.Count == 1)
								tempSize = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, str, label.GetChartElement().Font);
							else
							{
								string labelStr = (string)labels[0];
								System.Drawing.SizeF size =
									TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, labelStr, label.GetChartElement().Font);
								tempSize.Width += size.Width;
								tempSize.Height += size.Height;
								string powStr = (string)labels[1];
								System.Drawing.SizeF powerSize = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr, smallFont);
								tempSize.Width += powerSize.Width;
								if (labels.Count > 2)
								{
									string powStr1 = (string)labels[2];
									System.Drawing.SizeF powerSize1 =
										TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr1, label.GetChartElement().Font);
									tempSize.Width += powerSize1.Width;
								}
							}

						System.Drawing.SizeF tempSize1 = new System.Drawing.SizeF(0, 0);
						// The R-squared block is measured the same way. It can index all three
						// entries, because the code above always adds exactly three.
						if (valueLabels.Count > 0)
						{
							string valueLabelStr = (string)valueLabels[0];
							System.Drawing.SizeF size1 =
								TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, valueLabelStr, label.GetChartElement().Font);
							tempSize1.Width += size1.Width;
							tempSize1.Height += size1.Height;
							string powStr = (string)valueLabels[1];
							System.Drawing.SizeF powerSize = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr, smallFont);
							tempSize1.Width += powerSize.Width;
							string powStr1 = (string)valueLabels[2];
							System.Drawing.SizeF powerSize1 =
								TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr1, label.GetChartElement().Font);
							tempSize1.Width += powerSize1.Width;
						}

						// A quarter of the text height is the vertical raise for the small piece.
						// A block with a raised piece grows by that much. Example: 20 px text
						// gives top = 5 and a 25 px block.
						float top = tempSize.Height / 4;
						if (labels.Count > 1)
							tempSize.Height += top;
						float top1 = tempSize1.Height / 4;
						if (valueLabels.Count > 1)
							tempSize1.Height += top1;
						// The box is as wide as the wider block and as tall as both blocks
						// stacked.
						float width = tempSize.Width > tempSize1.Width ? tempSize.Width : tempSize1.Width,
							height = tempSize.Height + tempSize1.Height;
						// By default the box sits 8 px to the left of the anchor, centred on it
						// vertically. For bar types it is centred horizontally and placed 10 px
						// below.
						var rc = new System.Drawing.RectangleF(trendLine.LabelAnchor.X - width - 8,
							trendLine.LabelAnchor.Y - height / 2, width, height);
						if (changeTextAlign)
							rc = new System.Drawing.RectangleF(trendLine.LabelAnchor.X - width / 2, trendLine.LabelAnchor.Y + 10,
								width, height);
						// The requested rectangle goes through the label's own bounds update. The
						// resulting Bounds are read back, so any adjustment made there is honoured
						// before clamping.
						label.GetSeries().RequestedBounds = System.Drawing.Rectangle.Round(rc);
						label.GetSeries().UpdateBounds();
						System.Drawing.RectangleF rect =
							GraphicsUtilities.GraphicsHelper.ToRectF(GraphicsUtilities.GraphicsHelper.CloneRect(label.GetSeries().Bounds));
						// The rectangle is clamped to the chart area. The background is then grown
						// by 2 px horizontally and 4 px vertically so the text does not touch the
						// border.
						App.Charts.Labels.DataLabelLayout.ClampRectangleToBounds(ref rect, trendLine.GetChartArea());
						System.Drawing.RectangleF background = GraphicsUtilities.GraphicsHelper.CloneRectF(rect);
						background.Inflate(2, 4);
						global::Charting.Fills.FillHelper.FillRectangleArea(g, background, label.GetSeries().GetFill());
						global::Charting.Lines.LineHelper.DrawRectangleOutline(g, background, label.GetSeries().GetBorder());
						System.Drawing.PointF pt = rect.Location;
						float offsetX = 0, offsetX1 = 0;
						// Whichever block is narrower is shifted right by half the width
						// difference, centring it under or over the wider one.
						if (tempSize.Width > tempSize1.Width)
							offsetX1 = (tempSize.Width - tempSize1.Width) / 2;
						else
							offsetX = (tempSize1.Width - tempSize.Width) / 2;
						if (labels.Count > 0)
							if (labels.Count == 1)
								g.DrawText(str, label.GetSeries().Font,
									new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
							else
							{
								// Base pieces are drawn top pixels lower. The small piece is drawn
								// at the unshifted Y, which puts it above the baseline text. Each
								// following piece starts where the previous measured width ends.
								pt.X += offsetX;
								pt.Y += top;
								string labelStr = (string)labels[0];
								g.DrawText(labelStr, label.GetSeries().Font,
									new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
								System.Drawing.SizeF size = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, labelStr, label.GetSeries().Font);
								pt.X += size.Width;
								pt.Y -= top;
								string powStr = (string)labels[1];
								g.DrawText(powStr, smallFont,
									new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
								if (labels.Count > 2)
								{
									System.Drawing.SizeF powerSize = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr, smallFont);
									pt.X += powerSize.Width;
									pt.Y += top;
									string powStr1 = (string)labels[2];
									g.DrawText(powStr1, label.GetSeries().Font,
										new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
								}
							}

						if (valueLabels.Count > 0)
						{
							// The R-squared block starts at the left of the box, directly below
							// the equation block's measured height.
							pt.X = rect.X;
							pt.Y = rect.Y + tempSize.Height;
							pt.X += offsetX1;
							pt.Y += top1;
							string valueLabelStr = (string)valueLabels[0];
							g.DrawText(valueLabelStr, label.GetSeries().Font,
								new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
							System.Drawing.SizeF size = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, valueLabelStr, label.GetSeries().Font);
							pt.X += size.Width;
							pt.Y -= top1;
							string powStr = (string)valueLabels[1];
							g.DrawText(powStr, smallFont,
								new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
							if (valueLabels.Count > 2)
							{
								System.Drawing.SizeF powerSize = TextMeasurement.TextMeasurer.MeasureUnboundedSize(g, powStr, smallFont);
								pt.X += powerSize.Width;
								pt.Y += top1;
								string powStr1 = (string)valueLabels[2];
								g.DrawText(powStr1, label.GetSeries().Font,
									new System.Drawing.SolidBrush(label.GetSeries().FontColor), pt);
							}
						}
					}
				}
				else
				{
					// Explicit label text replaces the automatic equation and R-squared. Custom
					// rich-text labels take priority over a plain string.
					dataLabel = trendLine.DataLabels.Text;
					if (trendLine.GetDataLabel().HasCustomLabels())
					{
						Charting14.DataLabel label = trendLine.GetDataLabel();
						// For custom labels the size comes from the label's own width and height,
						// and placement follows the same left-of-anchor or below-anchor rule.
						var textSize = new System.Drawing.Size(label.GetSeries().Width, label.GetSeries().Height);
						var rect = new System.Drawing.Rectangle(
							(int)trendLine.LabelAnchor.X - textSize.Width - 8,
							(int)trendLine.LabelAnchor.Y - textSize.Height / 2, textSize.Width, textSize.Height);
						if (changeTextAlign)
							rect = new System.Drawing.Rectangle((int)trendLine.LabelAnchor.X - textSize.Width / 2,
								(int)trendLine.LabelAnchor.Y + 10, textSize.Width, textSize.Height);
						label.GetSeries().RequestedBounds = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width,
							rect.Height);
						label.GetSeries().UpdateBounds();
						System.Drawing.RectangleF rc = new System.Drawing.RectangleF(label.GetSeries().Bounds.X,
                            label.GetSeries().Bounds.Y, label.GetSeries().Width,
                            label.GetSeries().Bounds.Height);
						// The rich-text runs are rendered inside the updated bounds with the
						// label's alignments.
						DrawCustomLabel(g, rc, label);
					}
					else if (dataLabel != "")
					{
						Charting14.DataLabel label = trendLine.GetDataLabel();
						System.Drawing.SizeF labelSize = new System.Drawing.SizeF(trendLine.GetChartArea().Width,
							trendLine.GetChartArea().Height);
						// Plain text is measured with the label's rotation and alignment. The
						// chart area's size is the available space.
						System.Drawing.Size textSize = TextMeasurement.TextMeasurer.MeasureRotatedText(g, dataLabel, label.Rotation,
							label.GetSeries().Font, labelSize,
							label.TextHorizontalAlignment, label.TextVerticalAlignment);
						var rect = new System.Drawing.Rectangle(
							(int)trendLine.LabelAnchor.X - textSize.Width - 8,
							(int)trendLine.LabelAnchor.Y - textSize.Height / 2, textSize.Width, textSize.Height);
						if (changeTextAlign)
							rect = new System.Drawing.Rectangle((int)trendLine.LabelAnchor.X - textSize.Width / 2,
								(int)trendLine.LabelAnchor.Y + 10, textSize.Width, textSize.Height);
						label.GetSeries().RequestedBounds = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width,
							rect.Height);
						label.GetSeries().UpdateBounds();
						System.Drawing.RectangleF rc = new System.Drawing.RectangleF(label.GetSeries().Bounds.X, label.GetSeries().Bounds.Y,
                            label.GetSeries().Bounds.Width, label.GetSeries().Bounds.Height);
						// The plain-text box is clamped to the chart area and padded 4 px
						// vertically before its fill and border are painted.
						App.Charts.Labels.DataLabelLayout.ClampRectangleToBounds(ref rc, trendLine.GetChartArea());
						System.Drawing.RectangleF r = rc;
						r.Inflate(0, 4);
						global::Charting.Fills.FillHelper.FillRectangleArea(g, r, label.GetSeries().GetFill());
						global::Charting.Lines.LineHelper.DrawRectangleOutline(g, r, label.GetSeries().GetBorder());
						// The text is drawn into the clamped rectangle, rounded to whole pixels,
						// with the label's rotation, font, colour and alignments.
						App.Charts.Labels.DataLabelLayout.DrawTextWithRotation(g, label, System.Drawing.Rectangle.Round(rc), dataLabel, label.Rotation,
							label.GetSeries().Font, label.GetSeries().FontColor, label.TextHorizontalAlignment,
							label.TextVerticalAlignment);
					}
				}
			}
		}

		private static void DrawCustomLabel(Graphics2.RenderContext g, System.Drawing.RectangleF rect, Charting14.DataLabel label)
		{
			global::Rendering.Text2.AlignmentSettings option = new global::Rendering.Text2.AlignmentSettings();
			// The label's horizontal and vertical alignments are converted to string alignments
			// for the text block layout.
			option.Alignment = TextMeasurement.TextMeasurer.ToStringAlignment(label.TextHorizontalAlignment);
			option.LineAlignment = TextMeasurement.TextMeasurer.ToStringAlignment(label.TextVerticalAlignment);
            // The layout is built over the label's custom text runs within the given rectangle,
            // and then drawn.
            TextLayout3.TextBlockLayout labelRenderer = new TextLayout3.TextBlockLayout(rect, option, label.GetCustomLabels(), label.GetSeries().Font);
            labelRenderer.Draw(g);
        }

		private static string TrimTrailingZeros(string str)
		{
            // Null or empty input returns an empty string.
            if (str != null && str != "")
            {
                // Convert.ToChar needs the current culture's decimal separator to be a single
                // character.
                var decimalStr = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                var j = str.Length - 1;
                var key = str[j];
                // Trailing '0' characters and decimal separators are stripped from the end,
                // stopping at the first other character. Example: "0.9500" becomes "0.95", and
                // "2.000" becomes "2".
                while (key == '0' || key == decimalStr)
                {
                    j--;
                    if (j < 0)
                        break;
                    key = str[j];
                }

                // j ends on the last character kept, so the substring length is j plus 1.
                return str.Substring(0, j + 1);
            }

            return "";
        }

        /// <summary>
        /// Formats each coefficient of a trendline with the number format of its label (the area's
        /// formats decide what an empty format gives), for the equation text.
        /// </summary>
        private static string[] FormatCoefficients(l.ChartArea area, double[] coefficients, ccs.ErrorBar trendLine)
        {
            // A null number format is treated as empty, so EvaluateFormula always receives a
            // string.
            string format = trendLine.DataLabels.GetNumberFormat();
            if (format == null)
                format = "";
            string[] result = new string[coefficients.Length];
            for (int i = 0; i < coefficients.Length; i++)
                result[i] = Evaluation.ExpressionEvaluator.EvaluateFormula(area.GetFormulaContext(), System.Math.Abs(coefficients[i]), format);
            return result;
        }
    }
}
