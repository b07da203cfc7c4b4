/*
 * Fits, draws and labels the trendlines of chart series. UpdateTrendlineFits runs first: it
 * collects each series' usable points, fits an exponential, linear, logarithmic, polynomial or
 * power curve through CurveFitter, and stores the coefficients and R² on each trendline. The Draw
 * methods come in a horizontal form and a Vertical form, the latter for charts whose category axis
 * runs up the plot. They map those coefficients, or a moving average of the raw points, to pixels
 * through the series' axes and record the curve's end point in LabelAnchor. DrawTrendlineLabels
 * must run after drawing, because it places the equation and R² box against that anchor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace Charting.Trendlines
{
	internal partial struct TrendlineRenderer
	{
		/// <summary>
		/// Refits every trendline of every series in the area. A trendline whose line is hidden, or
		/// whose series has fewer than two usable points, keeps its previous coefficients and R².
		/// </summary>
		internal static void UpdateTrendlineFits(ChartModel2.ChartArea area)
		{
			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection(); foreach (SeriesModel.Series2 series in seriesCollection) {
				if (series.GetTrendlines().Count == 0) continue;
				Charting18.Axis axis;
				if (series.PlotOnSecondAxis) axis = area.GetSecondaryCategoryAxis(); else axis = area.GetCategoryAxis();
				for (int i = 0; i < series.GetTrendlines().Count; i++) {
					double[] yValues, xValues;
					// Fresh arrays are fetched for each trendline because the exponential,
					// logarithmic, power and fixed-intercept fits overwrite them in place with
					// logarithms or shifted values. Sharing one pair of arrays would feed one
					// fit's transformed data into the next fit.
					GetSeriesValues(series, axis, out yValues, out xValues);
					double rSquared = 0;
					byx.StackItem trendline = series.GetTrendlines().GetTrendline(i);
					// Two points is the least any fit here accepts; a polynomial's order is
					// further clamped inside FitPolynomialTrend.
					if (trendline.GetLine().IsVisible() && xValues.Length >= 2 && yValues.Length >= 2) {
						// Exponential and linear fits honour a fixed intercept, while logarithmic
						// and power fits always fit their own. Types with no case here,
						// MovingAverage among them, get no new coefficients.
						switch (trendline.Type) {
							case bjp.TrendlineType.Exponential:
								trendline.SetCoefficients(FitExponential(yValues, xValues, trendline.IsInterceptSet(), trendline.Intercept, out rSquared)); break;
							case bjp.TrendlineType.Linear:
								trendline.SetCoefficients(FitLinear(yValues, xValues, trendline.IsInterceptSet(), trendline.Intercept, out rSquared)); break;
							case bjp.TrendlineType.Logarithmic:
								trendline.SetCoefficients(FitLogarithmic(yValues, xValues, out rSquared)); break;
							case bjp.TrendlineType.Polynomial:
								trendline.SetCoefficients(FitPolynomialTrend(yValues, xValues, trendline.Order, trendline.IsInterceptSet(), trendline.Intercept, out rSquared)); break;
							case bjp.TrendlineType.Power:
								trendline.SetCoefficients(FitPower(yValues, xValues, out rSquared)); break;
						}
						// R² is stored even when the switch matched no case, and it is then the 0
						// set above.
						trendline.SetRSquared(rSquared);
					}
				}
			}
		}
		/// <summary>
		/// Draws each visible trendline of a series on a chart whose category axis runs
		/// horizontally. originPixel is the pixel row where the value axis crosses at originValue,
		/// and every helper measures heights from that row. Trendlines whose coefficients are null
		/// or hold a NaN are skipped, and this includes moving averages, even though their drawing
		/// reads no coefficients.
		/// </summary>
		internal static void DrawTrendlines(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue)
		{
			// if empty plot area, do nothing
			if (cok.MathHelper.IsEmpty(plotArea)) return;
			for (int i = 0; i < series.GetTrendlines().Count; i++) {
				byx.StackItem trendline = series.GetTrendlines().GetTrendline(i);
				if (trendline.GetLine().IsVisible() && IsValid(trendline.GetCoefficients())) {
					switch (trendline.Type) {
						case bjp.TrendlineType.Linear: DrawLinearTrendline(context, series, plotArea, originPixel, originValue, trendline); break;
						case bjp.TrendlineType.MovingAverage: DrawMovingAverage(context, series, plotArea, originPixel, originValue, trendline); break;
						case bjp.TrendlineType.Exponential: case bjp.TrendlineType.Logarithmic: case bjp.TrendlineType.Polynomial: case bjp.TrendlineType.Power:
							DrawCurveTrendline(context, series, plotArea, originPixel, originValue, trendline); break;
					}
				}
			}
		}
		/// <summary>
		/// Draws a linear trendline as one straight segment between its values at the two ends of
		/// the extended X range, since a straight line needs only its end points.
		/// </summary>
		private static void DrawLinearTrendline(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible()) return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			// Primary-group series map through the primary category and value axes; every other
			// group uses the secondary pair.
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double minX, maxX;
			// The range covers the points' X values, widened by the trendline's Backward and
			// Forward distances.
			GetXRange(series, trendline, out minX, out maxX);
			// On a logarithmic value axis, the axis bounds, the origin and each evaluated value
			// are all moved to log scale, so the pixel mapping below is linear in log units.
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			// On a time category axis the major unit is replaced by what AxisRenderer.AddUnits
			// returns for the axis's integer major unit in its major unit scale. The half-unit
			// padding below then uses that value instead of the raw setting.
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time) majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale,
			   (int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			double startOffset, endOffset;
			// When the axis does not sit between categories and no data table is shown, the axis
			// range maps edge to edge. Otherwise the plot is padded by half a major unit at each
			// end, so points sit in the middle of their category slots. Example: with an axis from
			// 0 to 10 and a major unit of 1, the padded span is 11 and minX 1 sits at offset 1.5.
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) {
				span = axisMax - axisMin;
				startOffset = minX - axisMin;
				endOffset = maxX - axisMin;
			} else {
				span = axisMax - axisMin + majorUnit;
				startOffset = minX - axisMin + majorUnit / 2;
				endOffset = maxX - axisMin + majorUnit - majorUnit / 2;
			}
			// Pixels per axis unit. With a 550-pixel-wide plot and span 11 this is 50, so the
			// offset 1.5 above lands 75 pixels in from the left edge, or from the right edge when
			// plot order is reversed.
			double scale = plotArea.Width / span;
			double startX = startOffset * scale;
			if (categoryAxis.IsPlotOrderReversed) startX = plotArea.Right - startX; else startX = plotArea.Left + startX;
			double startY = originPixel;
			double startValue = EvaluateTrendline(trendline, minX);
			if (valueAxis.IsLogarithmic) startValue = valueAxis.ToLogScale(startValue);
			// Height above the origin row in pixels: the value's distance from originValue, as a
			// fraction of the value axis range, times the plot height. Example: an axis from 0 to
			// 100, a plot 400 pixels high, originValue 0 and value 25 give 100 pixels. Screen Y
			// grows downward, so the height is subtracted unless the value axis is reversed.
			double startHeight = (startValue - originValue) / (valueMax - valueMin) * plotArea.Height;
			if (!valueAxis.IsPlotOrderReversed) startY -= startHeight; else startY += startHeight;
			double endX = endOffset * scale;
			if (categoryAxis.IsPlotOrderReversed) endX = plotArea.Right - endX; else endX = plotArea.Left + endX;
			double endY = originPixel;
			double endValue = EvaluateTrendline(trendline, maxX);
			if (valueAxis.IsLogarithmic) endValue = valueAxis.ToLogScale(endValue);
			double endHeight = (endValue - originValue) / (valueMax - valueMin) * plotArea.Height;
			if (!valueAxis.IsPlotOrderReversed) endY -= endHeight; else endY += endHeight;
			trendline.GetLine().DrawLine((float)startX, (float)startY, (float)endX, (float)endY);
			// The right-hand end becomes the anchor that DrawTrendlineLabels places the label
			// against.
			trendline.LabelAnchor = new System.Drawing.PointF((float)endX, (float)endY);
		}
		/// <summary>
		/// Draws an exponential, logarithmic, polynomial or power trendline. It evaluates the curve
		/// about once per pixel column and joins the samples with a smoothed curve.
		/// </summary>
		private static void DrawCurveTrendline(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible()) return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double minX, maxX;
			GetXRange(series, trendline, out minX, out maxX);
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time) majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale,
			   (int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			// Same span rule as the linear case: the padded span adds one major unit, so half a
			// unit fits at each end.
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) span = axisMax - axisMin; else span = axisMax - axisMin + majorUnit;
			System.Collections.IList points = new System.Collections.ArrayList();
			// Axis units per pixel, so the loop below takes about one sample per pixel of plot
			// width. For example, span 11 over 550 pixels steps 0.02.
			double step = span / plotArea.Width;
			// keep the curve inside the axis range
			double fromX = minX < axisMin ? axisMin : minX;
			// If the trendline's whole range lies past one end of the axis, fromX ends up above
			// toX, the loop adds no point, and nothing is drawn.
			double toX = maxX > axisMax ? axisMax : maxX;
			for (double x = fromX; x <= toX; x += step) {
				double pixelX;
				// Same edge-to-edge or half-unit-padded mapping as the linear case, applied to
				// each sample.
				if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) pixelX = (x - axisMin) * plotArea.Width / span; else pixelX = (x - axisMin + majorUnit / 2) * plotArea.Width / span;
				if (categoryAxis.IsPlotOrderReversed) pixelX = plotArea.Right - pixelX; else pixelX = plotArea.Left + pixelX;
				double pixelY = originPixel;
				// For a logarithmic curve, EvaluateTrendline gives NaN or negative infinity at x
				// at or below zero, because it takes Math.Log of x.
				double value = EvaluateTrendline(trendline, x);
				if (valueAxis.IsLogarithmic) value = valueAxis.ToLogScale(value);
				double height = (value - originValue) / (valueMax - valueMin) * plotArea.Height;
				if (!valueAxis.IsPlotOrderReversed) pixelY -= height; else pixelY += height;
				System.Drawing.PointF point = new System.Drawing.PointF((float)pixelX, (float)pixelY);
				points.Add(point);
			}
			// draw curve
			DrawPointPath(context, points, trendline, true);
			// update curve end point
			if (points.Count > 0) trendline.LabelAnchor = (System.Drawing.PointF)points[points.Count - 1];
		}
		/// <summary>
		/// Draws a moving-average trendline. For each data point from index Period - 1 on, it
		/// averages the Y values of the last Period stored points and plots that average at the
		/// point's own X, joining the results with straight segments. It reads no fitted
		/// coefficients and sets no LabelAnchor.
		/// </summary>
		private static void DrawMovingAverage(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible())
				return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double minX, maxX;
			GetXRange(series, trendline, out minX, out maxX);
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time)
				majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale, (int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
				span = axisMax - axisMin;
			else
				span = axisMax - axisMin + majorUnit;
			// Pixels per axis unit, used to place each averaged point at its data point's X value.
			double scale = plotArea.Width / span;
			System.Collections.IList points = new System.Collections.ArrayList();
			PointStore.DataPointCollection dataPoints = series.GetPoints();
			// Positions in this list, not X values, define the averaging window, so the window
			// always covers Period consecutive stored points whether or not they are empty.
			System.Collections.ArrayList pointList = dataPoints.ToArrayList();
			// Starting at Period - 1 gives a full window on the first pass: with Period 3, the
			// first average covers indexes 0 to 2.
			for (int i = trendline.Period - 1; i < pointList.Count; i++) {
				DataPoints2.DataPoint dataPoint = (DataPoints2.DataPoint)pointList[i];
				double average;
				// ComputeMovingAverage returns true only when every point of the window is empty.
				// Only a window with at least one real value produces a point, so a gap leaves a
				// point out rather than plotting zero.
				if (!ComputeMovingAverage(i, trendline.Period, pointList, out average)) {
					double pixelX;
					if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
						pixelX = (dataPoint.XValue - axisMin) * scale;
					else
						pixelX = (dataPoint.XValue - axisMin + majorUnit / 2) * scale;
					if (categoryAxis.IsPlotOrderReversed)
						pixelX = plotArea.Right - pixelX;
					else
						pixelX = plotArea.Left + pixelX;
					double pixelY = originPixel;
					// The average is taken in data units and only then moved to log scale when the
					// value axis is logarithmic.
					if (valueAxis.IsLogarithmic) average = valueAxis.ToLogScale(average);
					double height = (average - originValue) / (valueMax - valueMin) * plotArea.Height;
					if (!valueAxis.IsPlotOrderReversed)
						pixelY -= height;
					else
						pixelY += height;
					System.Drawing.PointF point = new System.Drawing.PointF((float)pixelX, (float)pixelY);
					points.Add(point);
				}
			}
			// Draw curve
			DrawPointPath(context, points, trendline, false);
		}
		/// <summary>
		/// Vertical counterpart of DrawTrendlines, for charts whose category axis runs up the plot
		/// and whose value axis runs across it. Here originPixel is the pixel column where the
		/// value axis crosses at originValue.
		/// </summary>
		internal static void DrawTrendlinesVertical(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue)
		{
			// if empty plot area, do nothing
			if (cok.MathHelper.IsEmpty(plotArea)) return;
			for (int i = 0; i < series.GetTrendlines().Count; i++) {
				byx.StackItem trendline = series.GetTrendlines().GetTrendline(i);
				if (trendline.GetLine().IsVisible() && IsValid(trendline.GetCoefficients())) {
					switch (trendline.Type) {
						case bjp.TrendlineType.Linear: DrawLinearTrendlineVertical(context, series, plotArea, originPixel, originValue, trendline); break;
						case bjp.TrendlineType.MovingAverage: DrawMovingAverageVertical(context, series, plotArea, originPixel, originValue, trendline); break;
						case bjp.TrendlineType.Exponential: case bjp.TrendlineType.Logarithmic: case bjp.TrendlineType.Polynomial: case bjp.TrendlineType.Power:
							DrawCurveTrendlineVertical(context, series, plotArea, originPixel, originValue, trendline); break;
					}
				}
			}
		}
		/// <summary>
		/// Vertical counterpart of DrawLinearTrendline: category offsets are measured along the
		/// plot height and value distances along its width.
		/// </summary>
		private static void DrawLinearTrendlineVertical(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible())
				return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double minX, maxX;
			GetXRange(series, trendline, out minX, out maxX);
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time) majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale,
				(int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			double startOffset, endOffset;
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) {
				span = axisMax - axisMin;
				startOffset = minX - axisMin;
				endOffset = maxX - axisMin;
			} else {
				span = axisMax - axisMin + majorUnit;
				startOffset = minX - axisMin + majorUnit / 2;
				endOffset = maxX - axisMin + majorUnit - majorUnit / 2;
			}
			// Pixels per axis unit along the height; for example, span 10 over a plot 400 pixels
			// high gives 40.
			double scale = plotArea.Height / span;
			double startY = startOffset * scale;
			// Category values rise from the bottom edge, because screen Y grows downward; a
			// reversed axis counts down from the top instead.
			if (!categoryAxis.IsPlotOrderReversed) startY = plotArea.Bottom - startY; else startY = plotArea.Top + startY;
			double startX = originPixel;
			double startValue = EvaluateTrendline(trendline, minX);
			if (valueAxis.IsLogarithmic) startValue = valueAxis.ToLogScale(startValue);
			// Value distances go rightward from the origin column, or leftward when the value axis
			// is reversed. Example: an axis from 0 to 100, a plot 500 pixels wide and a value 20
			// above originValue 0 move 100 pixels right.
			double startWidth = (startValue - originValue) / (valueMax - valueMin) * plotArea.Width;
			if (!valueAxis.IsPlotOrderReversed) startX += startWidth; else startX -= startWidth;
			double endY = endOffset * scale;
			if (!categoryAxis.IsPlotOrderReversed) endY = plotArea.Bottom - endY; else endY = plotArea.Top + endY;
			double endX = originPixel;
			double endValue = EvaluateTrendline(trendline, maxX);
			if (valueAxis.IsLogarithmic) endValue = valueAxis.ToLogScale(endValue);
			double endWidth = (endValue - originValue) / (valueMax - valueMin) * plotArea.Width;
			if (!valueAxis.IsPlotOrderReversed) endX += endWidth; else endX -= endWidth;
			trendline.GetLine().DrawLine((float)startX, (float)startY, (float)endX, (float)endY);
			trendline.LabelAnchor = new System.Drawing.PointF((float)endX, (float)endY);
		}
		/// <summary>
		/// Vertical counterpart of DrawCurveTrendline, sampling about once per pixel of plot
		/// height.
		/// </summary>
		private static void DrawCurveTrendlineVertical(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible())
				return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double minX, maxX;
			GetXRange(series, trendline, out minX, out maxX);
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time) majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale,
				(int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
				span = axisMax - axisMin;
			else span = axisMax - axisMin + majorUnit;
			System.Collections.IList points = new System.Collections.ArrayList();
			double step = span / plotArea.Height;
			// Unlike the horizontal version, this loop runs over the full range from GetXRange
			// without clamping it to the axis range, so the Backward and Forward extensions are
			// sampled in full.
			for (double x = minX; x <= maxX; x += step) {
				double pixelY;
				if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
					pixelY = (x - axisMin) * plotArea.Height / span;
				else
					pixelY = (x - axisMin + majorUnit / 2) * plotArea.Height / span;
				if (!categoryAxis.IsPlotOrderReversed)
					pixelY = plotArea.Bottom - pixelY;
				else
					pixelY = plotArea.Top + pixelY;
				double pixelX = originPixel;
				double value = EvaluateTrendline(trendline, x);
				if (valueAxis.IsLogarithmic) value = valueAxis.ToLogScale(value);
				double width = (value - originValue) / (valueMax - valueMin) * plotArea.Width;
				if (!valueAxis.IsPlotOrderReversed)
					pixelX += width;
				else
					pixelX -= width;
				System.Drawing.PointF point = new System.Drawing.PointF((float)pixelX, (float)pixelY);
				points.Add(point);
			}
			// Draw curve
			DrawPointPath(context, points, trendline, true);
			// Update curve end point
			if (points.Count > 0) trendline.LabelAnchor = (System.Drawing.PointF)points[points.Count - 1];
		}
		/// <summary>
		/// Vertical counterpart of DrawMovingAverage, with X positions measured up the plot height
		/// and averages across its width.
		/// </summary>
		private static void DrawMovingAverageVertical(Graphics2.RenderContext context, SeriesModel.Series2 series, System.Drawing.Rectangle plotArea, float originPixel, double originValue, byx.StackItem trendline)
		{
			if (!trendline.GetLine().IsVisible())
				return;
			ChartModel2.ChartArea area = series.GetChartArea();
			AxisRoles.AxisGroup group = series.GetAxisGroup();
			Charting18.Axis categoryAxis, valueAxis;
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			} else {
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			double valueMin = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			double valueMax = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			originValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(originValue) : originValue;
			double minX, maxX;
			GetXRange(series, trendline, out minX, out maxX);
			double span = 0;
			double majorUnit = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
			double axisMax = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
			double axisMin = categoryAxis.IsLogarithmic ? categoryAxis.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Time) majorUnit = Charting22.AxisRenderer.AddUnits(Units.DateUnit.Months, categoryAxis.MajorUnitScale,
			   (int)categoryAxis.MajorUnit, 0, series.GetChartArea().Uses1900DateSystem());
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) span = axisMax - axisMin; else span = axisMax - axisMin + majorUnit;
			double scale = plotArea.Height / span;
			System.Collections.IList points = new System.Collections.ArrayList();
			PointStore.DataPointCollection dataPoints = series.GetPoints();
			System.Collections.ArrayList pointList = dataPoints.ToArrayList();
			// The window and the empty-window handling match DrawMovingAverage.
			for (int i = trendline.Period - 1; i < pointList.Count; i++) {
				DataPoints2.DataPoint dataPoint = (DataPoints2.DataPoint)pointList[i];
				double average;
				if (!ComputeMovingAverage(i, trendline.Period, pointList, out average)) {
					double pixelY;
					if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
						pixelY = (dataPoint.XValue - axisMin) * scale; else pixelY = (dataPoint.XValue - axisMin + majorUnit / 2) * scale;
					// Category positions rise from the bottom edge unless the category axis is
					// reversed, as in the other vertical methods.
					if (!categoryAxis.IsPlotOrderReversed) pixelY = plotArea.Bottom - pixelY; else pixelY = plotArea.Top + pixelY;
					double pixelX = originPixel;
					if (valueAxis.IsLogarithmic) average = valueAxis.ToLogScale(average);
					double width = (average - originValue) / (valueMax - valueMin) * plotArea.Width;
					if (!valueAxis.IsPlotOrderReversed) pixelX += width; else pixelX -= width;
					System.Drawing.PointF point = new System.Drawing.PointF((float)pixelX, (float)pixelY);
					points.Add(point);
				}
			}
			// Draw curve
			DrawPointPath(context, points, trendline, false);
		}
		/// <summary>
		/// Returns true only when every point in the window is null or imaginary, and the callers
		/// read that as "draw nothing here". Example: Y values 2, empty and 6 with period 3 give a
		/// sum of 8 over 2 real points, an average of 4, and a result of false. The callers start
		/// position at period - 1, which keeps the window's first index at zero or above.
		/// </summary>
		private static bool ComputeMovingAverage(int position, int period, System.Collections.ArrayList points, out double average)
		{
			// trend = average of the data points in [position - period + 1, position]
			// (imaginary data points are left out)
			double sum = 0;
			int imaginaryCount = 0;
			// average data inside the region
			for (int i = position - period + 1; i <= position; ++i) {
				// Get data point at position i
				DataPoints2.DataPoint point = (DataPoints2.DataPoint)points[i];
				if ((point != null) && !point.imethod_0()) {
					sum += point.YValue;
				} else {
					imaginaryCount++; // Count imaginary data points
				}
			}
			// trend value
			if (period == imaginaryCount) {
				// All data points are imaginary
				average = 0;
				return true;
			} else {
				// Dividing by the count of real points rather than by period keeps empty points
				// from pulling the average toward zero.
				average = sum / (period - imaginaryCount);
				return false;
			}
		}
		/// <summary>
		/// Evaluates the fitted curve at x, using the coefficient layout each fit produces: linear
		/// c0*x + c1, exponential c1*e^(c0*x), logarithmic c0*ln x + c1, power c1*x^c0, and
		/// polynomial with index 0 as the highest power. Any other type, such as MovingAverage,
		/// gives 0.
		/// </summary>
		private static double EvaluateTrendline(byx.StackItem trendline, double x)
		{
			double[] coefficients = trendline.GetCoefficients();
			switch (trendline.Type) {
				case bjp.TrendlineType.Exponential:
					return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
				case bjp.TrendlineType.Linear:
					return coefficients[0] * x + coefficients[1];
				case bjp.TrendlineType.Logarithmic:
					return coefficients[0] * Math.Log(x) + coefficients[1];
				case bjp.TrendlineType.Power:
					return coefficients[1] * Math.Pow(x, coefficients[0]);
				case bjp.TrendlineType.Polynomial: {
					double sum = 0;
					// Term i uses the power Length - 1 - i, so [2, 3, 4] at x = 2 gives 2*4 + 3*2
					// + 4 = 18.
					for (int i = 0; i < coefficients.Length; i++) sum += coefficients[i] * Math.Pow(x, coefficients.Length - 1 - i);
					return sum;
				}
				default:
					return 0;
			}
		}
		/// <summary>
		/// Draws the collected pixel points with the trendline's line style. When smooth is true,
		/// GraphicsPath.AddCurve draws a cardinal spline through every point; when it is false, the
		/// points are joined by straight segments. Fewer than two points draw nothing.
		/// </summary>
		internal static void DrawPointPath(Graphics2.RenderContext context, System.Collections.IList points, byx.StackItem trendline, bool smooth)
		{
			System.Drawing.PointF[] pointArray = new PointF[points.Count];
			points.CopyTo(pointArray, 0);
			if (pointArray.Length > 1) {
				System.Drawing.Drawing2D.GraphicsPath path = new GraphicsPath();
				if (smooth) path.AddCurve(pointArray); else path.AddLines(pointArray);
				trendline.GetLine().DrawPath(path);
			}
		}
		/// <summary>
		/// Copies the Y and X values of the series' usable points into two parallel arrays of equal
		/// length, in stored order. A point is usable when it is non-null and neither imethod_0 nor
		/// imethod_2 returns true for it. One pass finds the smallest usable X, one counts the
		/// usable points so the arrays are sized exactly, and one copies the values.
		/// </summary>
		private static void GetSeriesValues(SeriesModel.Series2 series, Charting18.Axis axis, out double[] yValues, out double[] xValues)
		{
			double minX = int.MaxValue;
			for (int i = 0; i < series.GetPoints().Count; i++) {
				DataPoints2.DataPoint point = series.GetPoints().GetAt(i);
				if (point != null && !point.imethod_0() && !point.imethod_2() && point.XValue < minX)
					minX = point.XValue;
			}
			// Starts from the full count and subtracts each unusable point. This test must match
			// the copy loop below, or the arrays would be sized wrongly for the values written
			// into them.
			int count = series.GetPoints().Count;
			for (int i = 0; i < series.GetPoints().Count; i++) {
				DataPoints2.DataPoint point = series.GetPoints().GetAt(i);
				if (point == null || point.imethod_0() || point.imethod_2())
					--count;
			}
			yValues = new double[count];
			xValues = new double[count];
			int index = 0;
			for (int i = 0; i < series.GetPoints().Count; i++) {
				DataPoints2.DataPoint point = series.GetPoints().GetAt(i);
				if (point != null && !point.imethod_0() && !point.imethod_2()) {
					yValues[index] = point.YValue;
					if (point.imethod_2()) xValues[index] = minX; else xValues[index] = point.XValue;
					index++;
				}
			}
		}
		/// <summary>
		/// Finds the X span a trendline covers: the smallest and largest X of non-null points whose
		/// imethod_2 is false, widened by Backward at the low end and Forward at the high end.
		/// Example: X values from 1 to 5 with Backward 1 and Forward 2 give a range from 0 to 7.
		/// </summary>
		private static void GetXRange(SeriesModel.Series2 series, byx.StackItem trendline, out double minX, out double maxX)
		{
			minX = int.MaxValue;
			maxX = int.MinValue;
			PointStore.DataPointCollection points = series.GetPoints();
			bool first = true;
			for (int i = 0; i < points.Count; i++) {
				if (points[i] != null && !points[i].imethod_2()) {
					double x = points[i].XValue;
					// The first usable point seeds both bounds, so the int.MaxValue and
					// int.MinValue starting values never reach the result.
					if (first) {
						minX = x;
						maxX = x;
						first = false;
					}
					if (x < minX) minX = x;
					if (x > maxX) maxX = x;
				}
			}
			// With no usable point, the range collapses to 0 before the extensions are applied.
			if (first) {
				minX = 0;
				maxX = 0;
			}
			minX -= trendline.Backward;
			maxX += trendline.Forward;
		}
		/// <summary>
		/// Accepts coefficients only when the array exists and holds no NaN. An empty array passes,
		/// and infinities are not rejected.
		/// </summary>
		private static bool IsValid(double[] values)
		{
			if (values == null) return false;
			foreach (double item in values) {
				double value = item;
				if (double.IsNaN(value)) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the coefficients in the slope-then-intercept order EvaluateTrendline reads, and
		/// returns R² through rSquared. yValues is changed in place when an intercept is fixed.
		/// FitPower, FitLogarithmic and FitExponential reuse this method on log-transformed arrays.
		/// </summary>
		private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
		{
			// linear
			// Construct the x parameter of each point
			double[][] parameters = new double[yValues.Length][];
			// CurveFitter receives one row per observation with a single column, its X value.
			for (int i = 0; i < yValues.Length; ++i)
				parameters[i] = new double[] { xValues[i] };
			object[][] result = null;
			if (hasIntercept) {
				// The intercept is known. The solver curve fits using a parameter that is offset by the intercept.
				for (int i = 0; i < yValues.Length; ++i)
					yValues[i] -= intercept;
				result = Analysis.Regression.CurveFitter.FitLinearThroughOrigin(yValues, parameters);
			}
			else {
				// The intercept is unknown. The solver directly curve fits the intercept as a parameter.
				result = Analysis.Regression.CurveFitter.FitPolynomial(yValues, parameters);
			}
			// Extract the coefficients from the returned value
			double[] coefficients = new double[result[0].Length];
			// Only the last slot, the intercept, is replaced. With a fixed intercept of 5, for
			// example, the stored coefficient is exactly 5, whatever the solver returned there.
			for (int i = 0; i < coefficients.Length; ++i) {
				coefficients[i] = (double)result[0][i];
				if (i == (coefficients.Length - 1)) {
					if (hasIntercept)
						coefficients[i] = intercept;
				}
			}
			// The goodness of fit is found in the third element of the returned value
			rSquared = (double)result[2][0];
			return coefficients;
		}
		/// <summary>
		/// Fits a least-squares polynomial of the trendline's order. The order is clamped to one
		/// less than the point count, so 3 points with order 4 fit order 2. Each row holds x, x²,
		/// up to x^order, built by repeated multiplication, so x = 3 at order 3 gives [3, 9, 27].
		/// </summary>
		private static double[] FitPolynomialTrend(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
		{
			//polynomial
			// Construct the x parameters: x, x^2, ..., x^n
			double[][] parameters = new double[xValues.Length][];
			if (order > xValues.Length - 1)
				order = (int)xValues.Length - 1;
			for (int i = 0; i < xValues.Length; ++i) {
				parameters[i] = new double[order];
				parameters[i][0] = xValues[i];
				for (int j = 1; j < order; ++j)
					parameters[i][j] = xValues[i] * parameters[i][j - 1];
			}
			object[][] result = null;
			// Same fixed-intercept handling as FitLinear, including the in-place shift of yValues.
			if (hasIntercept) {
				// The intercept is known. The solver curve fits using a parameter that is offset by the intercept.
				for (int i = 0; i < yValues.Length; ++i)
					yValues[i] -= intercept;
				result = Analysis.Regression.CurveFitter.FitLinearThroughOrigin(yValues, parameters);
			}
			else {
				// The intercept is unknown. The solver directly curve fits the intercept as a parameter.
				result = Analysis.Regression.CurveFitter.FitPolynomial(yValues, parameters);
			}
			// Extract the coefficients from the returned value
			double[] coefficients = new double[result[0].Length];
			for (int i = 0; i < coefficients.Length; ++i) {
				coefficients[i] = (double)result[0][i];
				if (i == (coefficients.Length - 1)) {
					if (hasIntercept)
						coefficients[i] = intercept;
				}
			}
			// The goodness of fit is found in the third element of the returned value
			rSquared = (double)result[2][0];
			return coefficients;
		}
		/// <summary>
		/// Fits the power curve y = a*x^b through the linearisation ln y = b*ln x + ln a. Both
		/// arrays are replaced in place by their natural logs, a straight line is fitted, and its
		/// intercept is exponentiated back to a. Non-positive X or Y values have no real logarithm,
		/// and Math.Log returns negative infinity or NaN for them.
		/// </summary>
		private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
		{
			for (int i = 0; i < yValues.Length; i++) {
				yValues[i] = Math.Log(yValues[i]);
				xValues[i] = Math.Log(xValues[i]);
			}
			double[] coefficients = FitLinear(yValues, xValues, false, 0, out rSquared);
			coefficients[1] = Math.Exp(coefficients[1]);
			return coefficients;
		}
		/// <summary>
		/// Fits the logarithmic curve y = a*ln x + b. Only X is log-transformed in place, so the
		/// linear fit's slope and intercept are a and b directly.
		/// </summary>
		private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
		{
			for (int i = 0; i < yValues.Length; i++)
				xValues[i] = Math.Log(xValues[i]);
			return FitLinear(yValues, xValues, false, 0, out rSquared);
		}
		/// <summary>
		/// Fits the exponential curve y = a*e^(b*x) through ln y = ln a + b*x. A fixed intercept a
		/// is passed to FitLinear as ln a, because FitLinear works in log space. Afterwards
		/// coefficient 1 is set back to a itself; without a fixed intercept, the fitted ln a is
		/// exponentiated instead. Example: a fixed intercept e² is fitted with log intercept 2 and
		/// stored as e² again.
		/// </summary>
		private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
		{
			for (int i = 0; i < yValues.Length; i++)
				yValues[i] = Math.Log(yValues[i]);
			double logIntercept = 0;
			if (hasIntercept)
				logIntercept = Math.Log(intercept);
			double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
			if (hasIntercept)
				coefficients[1] = intercept;
			else
				coefficients[1] = Math.Exp(coefficients[1]);
			return coefficients;
		}
		// Show equation and goodness of fit
		internal static void DrawTrendlineLabels(Graphics2.RenderContext context, SeriesModel.Series2 series)
		{
			// Polar charts place labels centered below the anchor instead of to its left.
			bool isPolar = false;
			if (series.GetChartType() == Stacking.ChartType.PolarArea || series.GetChartType() == Stacking.ChartType.PolarLine || series.GetChartType() == Stacking.ChartType.PolarSpline) isPolar = true;
			for (int i = 0; i < series.GetTrendlines().Count; i++) {
				byx.StackItem trendline = series.GetTrendlines().GetTrendline(i);
				// Only trendlines that the Draw methods would draw get a label, since the label is
				// placed against the LabelAnchor that drawing set.
				if (trendline.GetLine().IsVisible() && IsValid(trendline.GetCoefficients())) {
					string text = null;
					// A null label text means the label is generated from the equation and R². Any
					// other text, with or without formatted fragments, is drawn as given in the
					// else branch.
					if (trendline.GetDataLabel().Text == null) {
						// Each list holds the pieces of one block. A single piece is drawn
						// plainly; with more pieces, the second is drawn in a smaller font and
						// raised above the first and third.
						System.Collections.ArrayList equationParts = new System.Collections.ArrayList();
						System.Collections.ArrayList rSquaredParts = new System.Collections.ArrayList();
						// to get the equation
						if (trendline.DisplayEquation) {
							// coefficients decides the signs and which terms appear, while
							// formatted holds the unsigned text of each coefficient, so any sign
							// comes only from the fixed pieces appended here.
							double[] coefficients = trendline.GetCoefficients();
							string[] formatted = FormatCoefficients(series.GetChartArea(), trendline.GetCoefficients(), trendline);
							switch (trendline.Type) {
								case bjp.TrendlineType.Exponential:
									text = Config2.FeatureFlags.atbh(245644);
									// A negative coefficient appends a sign piece, and a
									// coefficient whose absolute value is exactly 1 gets a fixed
									// string instead of its formatted number.
									if (coefficients[1] < 0) text += Config2.FeatureFlags.atbh(245656);
									if (Math.Abs(coefficients[1]) == 1)
										text += Config2.FeatureFlags.atbh(245664);
									else
										text = text + formatted[1] + Config2.FeatureFlags.atbh(245670);
									equationParts.Add(text);
									text = "";
									// The second piece, drawn smaller and raised after the first,
									// carries the coefficient that EvaluateTrendline puts in the
									// exponent.
									if (coefficients[0] < 0) text += Config2.FeatureFlags.atbh(245676);
									if (Math.Abs(coefficients[0]) == 1)
										text += Config2.FeatureFlags.atbh(245686);
									else
										text = text + formatted[0] + Config2.FeatureFlags.atbh(245692);
									equationParts.Add(text);
									break;
								case bjp.TrendlineType.Linear:
									text = Config2.FeatureFlags.atbh(245698);
									if (coefficients[0] < 0) text += Config2.FeatureFlags.atbh(245710);
									if (Math.Abs(coefficients[0]) == 1)
										text += Config2.FeatureFlags.atbh(245718);
									else
										text = text + formatted[0] + Config2.FeatureFlags.atbh(245724);
									// The constant term is appended only when it is nonzero: one
									// of two fixed pieces, chosen by its sign, followed by its
									// unsigned text.
									if (coefficients[1] != 0) {
										if (coefficients[1] > 0) text += Config2.FeatureFlags.atbh(245730);
										else if (coefficients[1] < 0) text += Config2.FeatureFlags.atbh(245740);
										text += formatted[1];
									}
									equationParts.Add(text);
									break;
								case bjp.TrendlineType.Logarithmic:
									text = Config2.FeatureFlags.atbh(245750);
									if (coefficients[0] < 0) text += Config2.FeatureFlags.atbh(245762);
									if (Math.Abs(coefficients[0]) == 1)
										text += Config2.FeatureFlags.atbh(245770);
									else
										text = text + formatted[0] + Config2.FeatureFlags.atbh(245776);
									if (coefficients[1] == 0)
										break;
									if (coefficients[1] > 0) text += Config2.FeatureFlags.atbh(245790);
									else if (coefficients[1] < 0) text += Config2.FeatureFlags.atbh(245800);
									text += formatted[1];
									equationParts.Add(text);
									break;
								case bjp.TrendlineType.Polynomial:
									text = Config2.FeatureFlags.atbh(245810);
									// When the leading coefficient is nonzero, two parts are
									// added, so the text built next becomes a third part drawn at
									// full size after the raised second one. When it is zero, only
									// one part results and the whole equation is drawn plainly.
									if (coefficients[0] != 0) {
										if (coefficients[0] < 0) text += Config2.FeatureFlags.atbh(245822);
										if (Math.Abs(coefficients[0]) == 1)
											text += Config2.FeatureFlags.atbh(245830);
										else
											text = text + formatted[0] + Config2.FeatureFlags.atbh(245836);
										equationParts.Add(text);
										equationParts.Add(Config2.FeatureFlags.atbh(245842));
									}
									text = "";
									if (coefficients[1] != 0) {
										if (coefficients[1] < 0) text += Config2.FeatureFlags.atbh(245848);
										else text += Config2.FeatureFlags.atbh(245858);
										if (Math.Abs(coefficients[1]) == 1)
											text += Config2.FeatureFlags.atbh(245868);
										else
											text = text + formatted[1] + Config2.FeatureFlags.atbh(245874);
									}
									// The polynomial label reads at most coefficients 0 to 2, so it
									// shows at most the terms of an order-2 equation.
									if (coefficients.Length > 2 && coefficients[2] != 0) {
										if (coefficients[2] > 0) text += Config2.FeatureFlags.atbh(245880);
										else if (coefficients[2] < 0) text += Config2.FeatureFlags.atbh(245890);
										text += formatted[2];
									}
									equationParts.Add(text);
									break;
								case bjp.TrendlineType.Power:
									// Power labels use two parts: the coefficient text first, then
									// the exponent text drawn raised. The exponent is always
									// written with its number.
									text = Config2.FeatureFlags.atbh(245900);
									if (coefficients[1] < 0) text += Config2.FeatureFlags.atbh(245912);
									if (Math.Abs(coefficients[1]) == 1)
										text += Config2.FeatureFlags.atbh(245920);
									else
										text = text + formatted[1] + Config2.FeatureFlags.atbh(245926);
									equationParts.Add(text);
									text = "";
									if (coefficients[0] < 0) text += Config2.FeatureFlags.atbh(245932);
									text += formatted[0];
									equationParts.Add(text);
									break;
							}
						}
						// to get r2
						if (trendline.DisplayRSquared) {
							// The R² text is always built as three parts, and the measuring and
							// drawing code below reads all three.
							text = "";
							text += Config2.FeatureFlags.atbh(245942);
							rSquaredParts.Add(text);
							rSquaredParts.Add(Config2.FeatureFlags.atbh(245948));
							// The default format trims trailing zeros. A custom label format turns
							// trimming off, except for one format name, compared after
							// lower-casing, which is swapped for another format with trimming
							// turned back on.
							bool trimZeros = true;
							string format = Config2.FeatureFlags.atbh(245954);
							if (trendline.GetDataLabel().GetLabel() != "") {
								format = trendline.GetDataLabel().GetLabel();
								trimZeros = false;
								if (format.ToLower().Equals(Config2.FeatureFlags.atbh(245970))) {
									format = Config2.FeatureFlags.atbh(245988);
									trimZeros = true;
								}
							}
							text = Config2.FeatureFlags.atbh(246004);
							// EvaluateFormula formats R² with the area's locale formatter and the
							// chosen number format.
							string value = Evaluation.ExpressionEvaluator.EvaluateFormula(series.GetChartArea().GetLocaleFormatter(), trendline.GetRSquared(), format);
							// trailing zeros are removed to have a better appearance
							if (trimZeros)
								if (double.Parse(value) == 0) {
									// When the formatted value reads as zero, the raw R² is
									// reformatted with a fixed format and split at 'E'. Only the
									// mantissa then loses its trailing zeros, while the exponent
									// text is kept. The double.Parse above uses the current
									// culture.
									value = trendline.GetRSquared().ToString(Config2.FeatureFlags.atbh(246014));
									string[] parts = value.Split(new char[] { 'E' });
									if (parts.Length > 1) {
										value = TrimTrailingZeros(parts[0]) + Config2.FeatureFlags.atbh(246034);
										for (int j = 1; j < parts.Length; j++)
											value += parts[j];
									}
								} else
									value = TrimTrailingZeros(value);
							text += value;
							rSquaredParts.Add(text);
						}
						// combine
						string equation = "";
						for (int j = 0; j < equationParts.Count; j++)
							equation += (string)equationParts[j];
						string rSquaredText = "";
						for (int j = 0; j < rSquaredParts.Count; j++)
							rSquaredText += (string)rSquaredParts[j];
						// Nothing is drawn when both texts are empty, as happens when neither
						// DisplayEquation nor DisplayRSquared is set.
						if (equation != "" || rSquaredText != "") {
							Charting.DataLabels.DataLabel label = trendline.GetDataLabel();
							// The raised middle part of each block uses a font 70% of the label
							// font's size.
							System.Drawing.Font smallFont = new System.Drawing.Font(label.GetPoint().Font.FontFamily, label.GetPoint().Font.Size * 0.7f);
							System.Drawing.SizeF equationSize = new System.Drawing.SizeF(0, 0);
							if (equationParts.Count > 0) {
								if (equationParts.Count == 1) {
									equationSize = ced.TextMeasurer.MeasureUnboundedSize(context, equation, label.GetPoint().Font);
								} else {
									// Multi-part widths add the pieces side by side, while the
									// height comes from the first piece only.
									string firstPart = (string)equationParts[0];
									System.Drawing.SizeF firstSize = ced.TextMeasurer.MeasureUnboundedSize(context, firstPart, label.GetPoint().Font);
									equationSize.Width += firstSize.Width;
									equationSize.Height += firstSize.Height;
									string secondPart = (string)equationParts[1];
									System.Drawing.SizeF secondSize = ced.TextMeasurer.MeasureUnboundedSize(context, secondPart, smallFont);
									equationSize.Width += secondSize.Width;
									if (equationParts.Count > 2) {
										string thirdPart = (string)equationParts[2];
										System.Drawing.SizeF thirdSize = ced.TextMeasurer.MeasureUnboundedSize(context, thirdPart, label.GetPoint().Font);
										equationSize.Width += thirdSize.Width;
									}
								}
							}
							System.Drawing.SizeF rSquaredSize = new System.Drawing.SizeF(0, 0);
							if (rSquaredParts.Count > 0) {
								string firstPart = (string)rSquaredParts[0];
								System.Drawing.SizeF firstSize = ced.TextMeasurer.MeasureUnboundedSize(context, firstPart, label.GetPoint().Font);
								rSquaredSize.Width += firstSize.Width;
								rSquaredSize.Height += firstSize.Height;
								string secondPart = (string)rSquaredParts[1];
								System.Drawing.SizeF secondSize = ced.TextMeasurer.MeasureUnboundedSize(context, secondPart, smallFont);
								rSquaredSize.Width += secondSize.Width;
								string thirdPart = (string)rSquaredParts[2];
								System.Drawing.SizeF thirdSize = ced.TextMeasurer.MeasureUnboundedSize(context, thirdPart, label.GetPoint().Font);
								rSquaredSize.Width += thirdSize.Width;
							}
							// A quarter of the line height is how far the small part is raised,
							// and a block with raised parts grows by that amount so the box fits
							// it. For example, a 20-pixel line becomes 25 pixels.
							float equationOffset = equationSize.Height / 4;
							if (equationParts.Count > 1) equationSize.Height += equationOffset;
							float rSquaredOffset = rSquaredSize.Height / 4;
							if (rSquaredParts.Count > 1) rSquaredSize.Height += rSquaredOffset;
							float boxWidth = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
							float boxHeight = equationSize.Height + rSquaredSize.Height;
							// The box is as wide as the wider block and as tall as both blocks
							// stacked. Its right edge sits 8 pixels left of LabelAnchor and its
							// middle is level with the anchor.
							System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(trendline.LabelAnchor.X - boxWidth - 8, trendline.LabelAnchor.Y - boxHeight / 2, boxWidth, boxHeight);
							// On polar charts the box is centered on the anchor horizontally and
							// starts 10 pixels below it.
							if (isPolar)
								bounds = new System.Drawing.RectangleF(trendline.LabelAnchor.X - boxWidth / 2, trendline.LabelAnchor.Y + 10, boxWidth, boxHeight);
							label.GetPoint().layoutBounds = System.Drawing.Rectangle.Round(bounds);
							// From here on, the text is placed from drawBounds as read after
							// ApplyLayoutBounds, not from bounds directly.
							label.GetPoint().ApplyLayoutBounds();
							// box border
							System.Drawing.RectangleF box = new RectangleF(label.GetPoint().drawBounds.X, label.GetPoint().drawBounds.Y,
							   label.GetPoint().drawBounds.Width, label.GetPoint().drawBounds.Height);
							// The box is passed by reference to MoveInsideChart, and all text
							// below is placed from the box as it comes back.
							trendline.GetLine().GetChartArea().MoveInsideChart(ref box);
							// box background with shadow
							System.Drawing.RectangleF background = box;
							// Inflate(2, 4) grows the background by 2 pixels on the left and right
							// and by 4 on the top and bottom. The fill and the border use this
							// larger rectangle.
							background.Inflate(2, 4);
							label.GetPoint().GetFill().FillRectangle(background);
							label.GetPoint().GetBorder().DrawRectangle(background);
							// write text
							System.Drawing.PointF location = box.Location;
							float equationIndent = 0, rSquaredIndent = 0;
							// The narrower block is indented by half the width difference, so the
							// two blocks are centered on each other; widths of 120 and 80 indent
							// the narrower block by 20.
							if (equationSize.Width > rSquaredSize.Width) rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2; else equationIndent = (rSquaredSize.Width - equationSize.Width) / 2;
							if (equationParts.Count > 0) {
								// A single-part equation is drawn as one string at the box corner,
								// with no indent or raise.
								if (equationParts.Count == 1) {
									context.DrawText(equation, label.GetPoint().Font,
									   new SolidBrush(label.GetPoint().FontColor), location);
								} else {
									// Each piece is drawn after advancing by the previous piece's
									// measured width. The first and third pieces share a baseline
									// lowered by equationOffset, and the second is drawn that much
									// higher.
									location.X += equationIndent;
									location.Y += equationOffset;
									string firstPart = (string)equationParts[0];
									context.DrawText(firstPart, label.GetPoint().Font,
									   new SolidBrush(label.GetPoint().FontColor), location);
									System.Drawing.SizeF firstSize = ced.TextMeasurer.MeasureUnboundedSize(context, firstPart, label.GetPoint().Font);
									location.X += firstSize.Width;
									location.Y -= equationOffset;
									string secondPart = (string)equationParts[1];
									context.DrawText(secondPart, smallFont,
									   new SolidBrush(label.GetPoint().FontColor), location);
									if (equationParts.Count > 2) {
										System.Drawing.SizeF secondSize = ced.TextMeasurer.MeasureUnboundedSize(context, secondPart, smallFont);
										location.X += secondSize.Width;
										location.Y += equationOffset;
										string thirdPart = (string)equationParts[2];
										context.DrawText(thirdPart, label.GetPoint().Font,
										   new SolidBrush(label.GetPoint().FontColor), location);
									}
								}
							}
							if (rSquaredParts.Count > 0) {
								// The R² block starts below the equation block's height, so with
								// no equation it starts at the top of the box.
								location.X = box.X;
								location.Y = box.Y + equationSize.Height;
								location.X += rSquaredIndent;
								location.Y += rSquaredOffset;
								string firstPart = (string)rSquaredParts[0];
								context.DrawText(firstPart, label.GetPoint().Font,
								   new SolidBrush(label.GetPoint().FontColor), location);
								System.Drawing.SizeF firstSize = ced.TextMeasurer.MeasureUnboundedSize(context, firstPart, label.GetPoint().Font);
								location.X += firstSize.Width;
								location.Y -= rSquaredOffset;
								string secondPart = (string)rSquaredParts[1];
								context.DrawText(secondPart, smallFont, new SolidBrush(label.GetPoint().FontColor), location);
								if (rSquaredParts.Count > 2) {
									System.Drawing.SizeF secondSize = ced.TextMeasurer.MeasureUnboundedSize(context, secondPart, smallFont);
									location.X += secondSize.Width;
									location.Y += rSquaredOffset;
									string thirdPart = (string)rSquaredParts[2];
									context.DrawText(thirdPart, label.GetPoint().Font,
									   new SolidBrush(label.GetPoint().FontColor), location);
								}
							}
						}
					} else {
						// For custom text, a label with formatted fragments is laid out at its
						// label point's stored size, while plain text is measured with its
						// rotation against the chart area's size.
						text = trendline.GetDataLabel().Text;
						if (trendline.GetDataLabel().HasFragments()) {
							Charting.DataLabels.DataLabel fragmentLabel = trendline.GetDataLabel();
							System.Drawing.Size labelSize = new System.Drawing.Size(fragmentLabel.GetPoint().Width, fragmentLabel.GetPoint().Height);
							System.Drawing.Rectangle labelBounds = new Rectangle((int)trendline.LabelAnchor.X - labelSize.Width - 8, (int)trendline.LabelAnchor.Y - labelSize.Height / 2,
							   labelSize.Width, labelSize.Height);
							if (isPolar)
								labelBounds = new Rectangle((int)trendline.LabelAnchor.X - labelSize.Width / 2, (int)trendline.LabelAnchor.Y + 10,
								   labelSize.Width, labelSize.Height);
							fragmentLabel.GetPoint().layoutBounds = new Rectangle(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
							fragmentLabel.GetPoint().ApplyLayoutBounds();
							System.Drawing.RectangleF textBounds = new RectangleF(fragmentLabel.GetPoint().drawBounds.X, fragmentLabel.GetPoint().drawBounds.Y,
							   fragmentLabel.GetPoint().Width, fragmentLabel.GetPoint().drawBounds.Height);
							DrawTextFragments(context, textBounds, fragmentLabel);
						} else if (text != "") {
							Charting.DataLabels.DataLabel textLabel = trendline.GetDataLabel();
							System.Drawing.SizeF available = new SizeF(trendline.GetLine().GetChartArea().Width, trendline.GetLine().GetChartArea().Height);
							System.Drawing.Size textSize = ced.TextMeasurer.MeasureRotated(context, text, textLabel.Rotation, textLabel.GetPoint().Font,
							   available, textLabel.TextHorizontalAlignment, textLabel.TextVerticalAlignment);
							// Same placement rule as the generated label: the right edge 8 pixels
							// left of the anchor and vertically centered, or centered 10 pixels
							// below it on polar charts.
							System.Drawing.Rectangle labelBounds = new Rectangle((int)trendline.LabelAnchor.X - textSize.Width - 8, (int)trendline.LabelAnchor.Y - textSize.Height / 2, textSize.Width, textSize.Height);
							if (isPolar)
								labelBounds = new Rectangle((int)trendline.LabelAnchor.X - textSize.Width / 2, (int)trendline.LabelAnchor.Y + 10, textSize.Width, textSize.Height);
							textLabel.GetPoint().layoutBounds = new Rectangle(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
							textLabel.GetPoint().ApplyLayoutBounds();
							// box border
							System.Drawing.RectangleF box = new RectangleF(textLabel.GetPoint().drawBounds.X, textLabel.GetPoint().drawBounds.Y,
							   textLabel.GetPoint().drawBounds.Width, textLabel.GetPoint().drawBounds.Height);
							trendline.GetLine().GetChartArea().MoveInsideChart(ref box);
							// box background with shadow
							System.Drawing.RectangleF background = box;
							// Only vertical padding is added here, 4 pixels above and below.
							background.Inflate(0, 4);
							textLabel.GetPoint().GetFill().FillRectangle(background);
							textLabel.GetPoint().GetBorder().DrawRectangle(background);
							// write text
							Charting.Labels3.DataLabelRenderer.DrawRotatedText(context, textLabel, Rectangle.Round(box), text, textLabel.Rotation, textLabel.GetPoint().Font,
							   textLabel.GetPoint().FontColor, textLabel.TextHorizontalAlignment, textLabel.TextVerticalAlignment);
						}
					}
				}
			}
		}
		/// <summary>
		/// Lays out and draws the label's formatted fragments inside bounds, converting its
		/// horizontal and vertical alignment to string alignments for TextBlockLayout.
		/// </summary>
		private static void DrawTextFragments(Graphics2.RenderContext context, System.Drawing.RectangleF bounds, Charting.DataLabels.DataLabel label)
		{
			global::Rendering.Text2.AlignmentSettings alignment = new global::Rendering.Text2.AlignmentSettings();
			alignment.Alignment = ced.TextMeasurer.ToStringAlignment(label.TextHorizontalAlignment);
			alignment.LineAlignment = ced.TextMeasurer.ToStringAlignment(label.TextVerticalAlignment);
			TextLayout3.TextBlockLayout layout = new TextLayout3.TextBlockLayout(bounds, alignment, label.GetFragments(), label.GetPoint().Font);
			layout.Draw(context);
		}
		/// <summary>
		/// Removes '0' characters and the current culture's decimal separator from the end of a
		/// number string, stopping at the first other character, and returns an empty string for
		/// null or empty input. Convert.ToChar needs the culture's separator to be a single
		/// character.
		/// </summary>
		private static string TrimTrailingZeros(string text)
		{
			if (text != null && text != "") {
				char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				int end = text.Length - 1;
				char current = text[end];
				while (current == '0' || current == separator) {
					end--;
					// This check ends the scan when every character has been trimmed, and the
					// method then returns an empty string.
					if (end < 0) break;
					current = text[end];
				}
				return text.Substring(0, end + 1);
			}
			return "";
		}

		/// <summary>
		/// Formats each coefficient of a trendline (without its sign) with the number format of the
		/// trendline's label, for the equation text.
		/// </summary>
		private static string[] FormatCoefficients(ChartModel2.ChartArea area, double[] coefficients, byx.StackItem trendline)
		{
			string format = trendline.GetDataLabel().GetNumberFormat();
			if (format == null)
				format = "";
			string[] result = new string[coefficients.Length];
			for (int i = 0; i < coefficients.Length; i++)
				result[i] = Evaluation.ExpressionEvaluator.EvaluateFormula(area.GetLocaleFormatter(), System.Math.Abs(coefficients[i]), format);
			return result;
		}
	}
}
