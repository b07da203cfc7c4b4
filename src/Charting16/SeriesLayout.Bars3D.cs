/*
 * Lays out and draws 3D bar and line series for one chart area, turning each data point's value
 * into a pixel height or offset measured from baseY, which grows downward since the plot's bottom
 * is its largest y. The order in which series and categories are visited depends on the rotation
 * quadrant and on reversed plot order of the category, series and value axes. Time-scale category
 * axes are sent to variants that place each category by its date-unit offset from the axis
 * minimum. Label entries are object arrays of series index, point index, anchor and an optional
 * above flag, and DrawDataLabels places and draws them.
 */
namespace Charting16
{
	using MathUtils = cok;
	internal partial struct SeriesLayout
	{
		/// <summary>
		/// Draws the bars for one area, each bar sized as its share of the category total (value *
		/// 100 / total) over the value-axis span. Example: value 25, total 100, axis 0..100 and
		/// plot height 200 give 25*100/100/100*200 = 50 px. Bars of each category are collected,
		/// ordered by InsertSortedLabel, laid out, and then that category's labels are drawn.
		/// </summary>
		private static void DrawSeriesBars(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseY, double crossValue)
		{
			// Returns without drawing anything unless this feature flag is enabled.
			if (!Config2.FeatureFlags.IsEnabled(10496))
			{
				return;
			}

			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();
			System.Collections.ArrayList labels = new System.Collections.ArrayList();

			int maxUnit = (int)categoryAxis.MaxValue;
			int minUnit = (int)categoryAxis.MinValue;
			Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
			// The +1 gives both ends of the date range their own slot: if CountUnitsBetween
			// reports 4 units from min to max, the width is split into 5 slots.
			int unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, area.IsDate1904()) + 1;

			float unitWidth = area.GetPlotArea().GetWidth() / unitCount;
			float barWidth = area.GetPlotArea().GetBarWidth(false, unitCount, 1);
			float barDepth = area.GetPlotArea().GetDepth();
			// GapWidth is a percentage of the bar width: barWidth 20 with GapWidth 150 gives a 30
			// px gap, half of which is put before the bar.
			float gap = barWidth * area.GapWidth / 100f;
			// Each entry is parsed as an int further down, so every category value must print as
			// an integer or int.Parse throws.
			System.Collections.ArrayList categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.IsDate1904());
			int categoryCount = categories.Count;

			for (int c = 0; c < categoryCount; c++)
			{
				int category = c;
				// Above 180 degrees of rotation the categories are visited last to first; only the
				// drawing order changes, not where each category sits.
				if (area.Rotation > 180)
				{
					category = categoryCount - 1 - c;
				}

				int unit = int.Parse(categories[category].ToString());
				// The category value is snapped to the start of its base unit, so its offset from
				// the axis minimum in whole units picks the slot the bar lands in.
				unit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, unit, area.IsDate1904());
				int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, unit, (int)categoryAxis.MinValue, area.IsDate1904());
				float x = area.GetPlotArea().GetLeft() + gap / 2f + unitWidth * unitOffset;

				// Holds this category's bars in sorted order; it is cleared after each category so
				// categories never mix.
				System.Collections.ArrayList bars = new System.Collections.ArrayList();
				System.Collections.IList seriesList = seriesCollection.GetSeriesList();

				for (int s = 0; s < seriesList.Count; s++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[s];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					// A reversed category axis mirrors the point index, so the point shown in slot
					// k comes from index count-1-k.
					int pointIndex = category;
					if (categoryAxis.IsPlotOrderReversed)
					{
						pointIndex = categoryCount - 1 - category;
					}

					DataPoints2.DataPoint point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						continue;
					}

					double total = MathUtils.MathHelper.SumAtCategory(seriesList, pointIndex);
					// A category whose total is zero is skipped, because total is the divisor of
					// both height and top below.
					if (total == 0d)
					{
						continue;
					}

					double value = point.YValue;
					double stackTop;
					// GetStackRange can change value through ref and yields stackTop; when it
					// returns false the point is left out of both bars and labels.
					if (!MathUtils.MathHelper.GetStackRange(ref value, out stackTop, seriesList, s, pointIndex, valueAxis, total))
					{
						continue;
					}

					float height = (float)value * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
					float top = (float)stackTop * 100f / (float)total / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();

					float start;
					// Reversed value axis: the bar starts (top - height) below baseY and grows
					// downward. Otherwise it starts above baseY and height is negated, so end =
					// start + height lies further up the screen.
					if (valueAxis.IsPlotOrderReversed)
					{
						start = baseY + (top - height);
					}
					else
					{
						start = baseY - (top - height);
						height = -height;
					}
					float end = start + height;

					// These four checks clamp start and end into [bottom - plotHeight, bottom].
					// Example: bottom 300 and plot height 200 give the band 100..300, so an end at
					// 80 becomes 100.
					if (start > area.GetPlotArea().GetBottom())
					{
						start = area.GetPlotArea().GetBottom();
					}
					if (start < area.GetPlotArea().GetBottom() - area.GetPlotArea().GetHeight())
					{
						start = area.GetPlotArea().GetBottom() - area.GetPlotArea().GetHeight();
					}
					if (end > area.GetPlotArea().GetBottom())
					{
						end = area.GetPlotArea().GetBottom();
					}
					if (end < area.GetPlotArea().GetBottom() - area.GetPlotArea().GetHeight())
					{
						end = area.GetPlotArea().GetBottom() - area.GetPlotArea().GetHeight();
					}
					// Height is recomputed from the clamped ends, so a bar wholly outside the plot
					// ends up with zero height.
					height = end - start;

					// Slot layout is read by index elsewhere: 0 point, 1 x, 2 start, 3 height, 4
					// stackTop. InsertSortedLabel uses slots 2 and 3, and the layout loop below
					// casts every slot back, so the order and types must stay as they are.
					object[] bar = new object[] { point, x, start, height, stackTop };
					InsertSortedLabel(value, bar, bars, valueAxis);

					// The label anchor is taken from the clamped start and height, so a label
					// follows the visible part of the bar.
					System.Drawing.PointF anchor = GetRotatedLabelAnchor(area, x, barWidth, barDepth, start, height);
					labels.Add(new object[] { seriesIndex, pointIndex, anchor });
				}

				// scale is passed by ref through every bar of this category, so LayoutBarLabel can
				// carry a value from one bar to the next; it is reset to 1 for each category.
				double scale = 1d;
				for (int b = 0; b < bars.Count; b++)
				{
					object[] sortedBar = (object[])bars[b];
					DataPoints2.DataPoint sortedPoint = (DataPoints2.DataPoint)sortedBar[0];
					LayoutBarLabel(context, sortedPoint, area, (float)sortedBar[1], barWidth, barDepth, (float)sortedBar[2], (float)sortedBar[3], (double)sortedBar[4], ref scale);
				}
				bars.Clear();

				// Labels are flushed per category and the list cleared, so each call to
				// DrawDataLabels sees only this category's entries.
				DrawDataLabels(context, area, labels);
				labels.Clear();
			}
		}


		/// <summary>
		/// Draws side-by-side 3D bars, one per point, with heights measured from crossValue.
		/// Time-scale category axes are handed to DrawBarsAlongCategories. Each point's label is
		/// drawn right after its shape, so shapes and labels interleave in the drawing order.
		/// </summary>
		internal static void DrawClusteredBars(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseY, double crossValue, int categoryCount)
		{
			// Returns without drawing unless this feature flag is enabled.
			if (!Config2.FeatureFlags.IsEnabled(10500))
			{
				return;
			}

			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();

			if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
			{
				DrawBarsAlongCategories(context, area, baseY, crossValue);
				return;
			}

			// The percentages become ratios. Example: width 400 and 4 categories give a slot of
			// 100; GapWidth 150 gives a bar width of 100/2.5 = 40 and a gap of 60, which fill the
			// slot exactly. DepthPercent 100 with GapDepth 150 gives a depth of 40.
			float depthRatio = area.DepthPercent / 100f;
			float gapDepthRatio = area.GapDepth / 100f;
			float gapWidthRatio = area.GapWidth / 100f;

			System.Collections.ArrayList labels = new System.Collections.ArrayList();
			float slotWidth = area.GetPlotArea().GetWidth() / categoryCount;
			float barWidth = slotWidth / (1f + gapWidthRatio);
			float gap = barWidth * gapWidthRatio;
			float barDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
			System.Collections.IList seriesList = seriesCollection.GetSeriesList();

			// Rotations of 0..90 and 180..270 put series in the outer loop, and 90..180 and
			// 270..360 put categories there. A rotation outside 0..360 matches neither branch and
			// draws nothing.
			if (area.Rotation >= 0 && area.Rotation < 90 || area.Rotation >= 180 && area.Rotation < 270)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					// By default series are visited last to first. The 180..270 quadrant and a
					// reversed series axis each flip this once, so both together restore last to
					// first. With 3 series, s = 0 maps to position 2, or to 0 after one flip.
					int seriesPosition = seriesList.Count - 1 - s;
					if (area.Rotation >= 180 && area.Rotation < 270)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (area.GetSeriesAxis().IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 180 && area.Rotation < 270)
						{
							category = categoryCount - 1 - category;
						}
						// x is the bar's left edge: the slot start plus half the gap, which
						// centres the bar in its slot.
						float x = area.GetPlotArea().GetLeft() + (slotWidth * category + gap / 2f);

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							continue;
						}

						// The value is clamped to the axis range before scaling. Height is
						// (crossValue - value) / span * plotHeight, so a value above crossValue
						// gives a negative, upward height. Example: cross 0, value 50, span 100
						// and plot height 200 give -100.
						double value = valueAxis.ClampToRange(point.YValue);
						float height = (float)MathUtils.MathHelper.Subtract(crossValue, value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							height = -height;
						}
						// The series is passed as a one-based position (seriesIndex + 1) together
						// with the series count, for placement along the depth.
						BuildShapeOutline(context, point, area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);

						// A negative height means the bar rises from baseY, so its label goes
						// above the bar's end.
						bool labelAbove = MathUtils.MathHelper.Subtract(height, 0d) < 0d;
						System.Drawing.PointF anchor = GetLabelAnchor(area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count, labelAbove);

						// The list is cleared and refilled with a single four-element entry, so
						// the above flag reaches DrawDataLabels and this point's label is drawn at
						// once.
						labels.Clear();
						labels.Add(new object[] { seriesIndex, pointIndex, anchor, labelAbove });
						DrawDataLabels(context, area, labels);
					}
				}
				return;
			}

			// The same per-point work with categories in the outer loop. The 270..360 quadrant
			// reverses both the category and the series traversal.
			if (area.Rotation >= 90 && area.Rotation < 180 || area.Rotation >= 270 && area.Rotation < 360)
			{
				for (int c = 0; c < categoryCount; c++)
				{
					int category = c;
					if (area.Rotation >= 270 && area.Rotation < 360)
					{
						category = categoryCount - 1 - category;
					}

					for (int s = 0; s < seriesList.Count; s++)
					{
						int seriesPosition = s;
						if (area.Rotation >= 270 && area.Rotation < 360)
						{
							seriesPosition = seriesList.Count - 1 - seriesPosition;
						}
						if (area.GetSeriesAxis().IsPlotOrderReversed)
						{
							seriesPosition = seriesList.Count - 1 - seriesPosition;
						}

						SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
						int seriesIndex = series.GetIndex();
						float x = area.GetPlotArea().GetLeft() + (slotWidth * category + gap / 2f);
						PointStore.DataPointCollection points = series.GetPoints();

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							continue;
						}

						double value = valueAxis.ClampToRange(point.YValue);
						float height = (float)MathUtils.MathHelper.Subtract(crossValue, value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							height = -height;
						}
						BuildShapeOutline(context, point, area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);

						bool labelAbove = MathUtils.MathHelper.Subtract(height, 0d) < 0d;
						System.Drawing.PointF anchor = GetLabelAnchor(area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count, labelAbove);

						labels.Clear();
						labels.Add(new object[] { seriesIndex, pointIndex, anchor, labelAbove });
						DrawDataLabels(context, area, labels);
					}
				}
			}
		}


		/// <summary>
		/// The time-scale form of DrawClusteredBars. Slot widths come from the number of base date
		/// units in the axis range instead of the category count, and each bar's x comes from its
		/// category's unit offset.
		/// </summary>
		private static void DrawBarsAlongCategories(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseY, double crossValue)
		{
			// Unlike the other entry points, this returns without drawing when the flag is
			// enabled.
			if (Config2.FeatureFlags.IsEnabled(10504))
			{
				return;
			}

			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();
			Charting18.Axis seriesAxis = area.GetSeriesAxis();

			float depthRatio = area.DepthPercent / 100f;
			float gapDepthRatio = area.GapDepth / 100f;
			float gapWidthRatio = area.GapWidth / 100f;
			System.Collections.ArrayList labels = new System.Collections.ArrayList();

			int maxUnit = (int)categoryAxis.MaxValue;
			int minUnit = (int)categoryAxis.MinValue;
			Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
			// One slot per base unit in min..max inclusive. Categories that skip units leave those
			// slots empty.
			int unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, area.IsDate1904()) + 1;

			float unitWidth = area.GetPlotArea().GetWidth() / unitCount;
			// The same split as the clustered case, applied to a unit slot: the bar takes
			// 1/(1+ratio) of the slot and the gap takes the rest.
			float barWidth = unitWidth / (1f + gapWidthRatio);
			float gap = barWidth * gapWidthRatio;
			float barDepth = unitWidth * depthRatio / (1f + gapDepthRatio);
			System.Collections.IList seriesList = seriesCollection.GetSeriesList();
			System.Collections.ArrayList categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.IsDate1904());
			int categoryCount = categories.Count;

			if (area.Rotation >= 0 && area.Rotation < 90 || area.Rotation >= 180 && area.Rotation < 270)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = seriesList.Count - 1 - s;
					if (area.Rotation >= 180 && area.Rotation < 270)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (seriesAxis.IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 180 && area.Rotation < 270)
						{
							category = categoryCount - 1 - category;
						}

						// The category value is parsed as an int unit number, snapped to its unit
						// start, and measured in units from the axis minimum to find its slot.
						int unit = int.Parse(categories[category].ToString());
						unit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, unit, area.IsDate1904());
						int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, unit, (int)categoryAxis.MinValue, area.IsDate1904());
						float x = area.GetPlotArea().GetLeft() + unitWidth * unitOffset + gap / 2f;

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							continue;
						}

						double value = valueAxis.ClampToRange(point.YValue);
						float height = (float)MathUtils.MathHelper.Subtract(crossValue, value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							height = -height;
						}
						BuildShapeOutline(context, point, area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);

						bool labelAbove = MathUtils.MathHelper.Subtract(height, 0d) < 0d;
						System.Drawing.PointF anchor = GetLabelAnchor(area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count, labelAbove);

						labels.Clear();
						labels.Add(new object[] { seriesIndex, pointIndex, anchor, labelAbove });
						DrawDataLabels(context, area, labels);
					}
				}
				return;
			}

			if (area.Rotation >= 90 && area.Rotation < 180 || area.Rotation >= 270 && area.Rotation < 360)
			{
				// In these quadrants x depends only on the category, so it is computed once before
				// the series loop.
				for (int c = 0; c < categoryCount; c++)
				{
					int category = c;
					if (area.Rotation >= 270 && area.Rotation < 360)
					{
						category = categoryCount - 1 - category;
					}

					int unit = int.Parse(categories[category].ToString());
					unit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, unit, area.IsDate1904());
					int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, unit, (int)categoryAxis.MinValue, area.IsDate1904());
					float x = area.GetPlotArea().GetLeft() + unitWidth * unitOffset + gap / 2f;

					for (int s = 0; s < seriesList.Count; s++)
					{
						int seriesPosition = s;
						if (area.Rotation >= 270 && area.Rotation < 360)
						{
							seriesPosition = seriesList.Count - 1 - seriesPosition;
						}
						if (seriesAxis.IsPlotOrderReversed)
						{
							seriesPosition = seriesList.Count - 1 - seriesPosition;
						}

						SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
						int seriesIndex = series.GetIndex();
						PointStore.DataPointCollection points = series.GetPoints();

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							continue;
						}

						double value = valueAxis.ClampToRange(point.YValue);
						float height = (float)MathUtils.MathHelper.Subtract(crossValue, value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							height = -height;
						}
						BuildShapeOutline(context, point, area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);

						bool labelAbove = MathUtils.MathHelper.Subtract(height, 0d) < 0d;
						System.Drawing.PointF anchor = GetLabelAnchor(area, baseY, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count, labelAbove);

						labels.Clear();
						labels.Add(new object[] { seriesIndex, pointIndex, anchor, labelAbove });
						DrawDataLabels(context, area, labels);
					}
				}
			}
		}


		/// <summary>
		/// Builds 3D line segments for every series: points are placed across slots, each is turned
		/// into a corner set by GetRingSegmentPoints, and the result goes to DrawConnectedBars.
		/// Logarithmic value axes are handled by converting max, min, crossValue and each point
		/// value to log scale before the offsets are computed. Labels are collected per series and
		/// drawn once that series' segments are done.
		/// </summary>
		internal static void DrawLinePoints(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseY, double crossValue, int categoryCount)
		{
			if (!Config2.FeatureFlags.IsEnabled(10508))
			{
				return;
			}

			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();

			if (categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
			{
				DrawLinePointsByCategory(context, area, baseY, crossValue);
				return;
			}

			float depthRatio = area.DepthPercent / 100f;
			float gapDepthRatio = area.GapDepth / 100f;
			System.Collections.ArrayList labels = new System.Collections.ArrayList();

			// Max, min and crossValue are converted to log scale here, so the offsets below are
			// linear in log space.
			double maxValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
			double minValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
			crossValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale(crossValue) : crossValue;

			// Between-categories mode, or a shown data table, gives one slot per category with
			// points at slot centres. Otherwise there are categoryCount-1 slots with points on the
			// slot edges. Example, width 400 and 5 categories: centres at 40, 120, ... or edges at
			// 0, 100, ..., 400.
			bool betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
			int slotCount;
			if (betweenCategories)
			{
				slotCount = categoryCount;
			}
			else
			{
				slotCount = categoryCount - 1;
				// A single category would give zero slots and a division by zero in slotWidth, so
				// it is raised to 1.
				if (slotCount == 0)
				{
					slotCount = 1;
				}
			}

			float slotWidth = area.GetPlotArea().GetWidth() / slotCount;
			// Line depth uses the same depth and gap-depth split as the bars, but applied to the
			// point slot width.
			float lineDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
			System.Collections.ArrayList segments = new System.Collections.ArrayList();
			System.Collections.IList seriesList = seriesCollection.GetSeriesList();

			if (area.Rotation >= 0 && area.Rotation < 90 || area.Rotation >= 180 && area.Rotation < 270)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = seriesList.Count - 1 - s;
					if (area.Rotation >= 180 && area.Rotation < 270)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (area.GetSeriesAxis().IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 180 && area.Rotation < 270)
						{
							category = categoryCount - 1 - category;
						}

						float x = area.GetPlotArea().GetLeft() + slotWidth * category;
						if (betweenCategories)
						{
							x += slotWidth / 2f;
						}

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							// A null is added for a missing or empty point, so each entry in
							// segments stays at the same position as its category.
							segments.Add(null);
							continue;
						}

						// The point value is log-converted when the axis is logarithmic, then
						// clamped, so it is scaled in the same space as maxValue, minValue and
						// crossValue.
						double value = valueAxis.ClampToRange(valueAxis.IsLogarithmic ? valueAxis.ToLogScale(point.YValue) : point.YValue);
						float offset = (float)(crossValue - value) / (float)(maxValue - minValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							offset = -offset;
						}

						// A segment is [point, PointF[]]; the label code below reads the array
						// back from slot 1.
						object[] segment = new object[] { point, GetRingSegmentPoints(context, area, baseY, offset, x, lineDepth, seriesIndex + 1, seriesList.Count) };
						segments.Add(segment);

						// For rotations of 90..270 the label is anchored at the second corner of
						// the segment, otherwise at the first.
						int side = 0;
						if (area.Rotation >= 90 && area.Rotation < 270)
						{
							side = 1;
						}
						labels.Add(new object[] { seriesIndex, pointIndex, ((System.Drawing.PointF[])segment[1])[side] });
					}

					// Segments and labels are flushed and cleared per series, so each series forms
					// its own connected line.
					DrawConnectedBars(context, area, segments);
					segments.Clear();
					DrawDataLabels(context, area, labels);
					labels.Clear();
				}
				return;
			}

			// The same per-point work as above; only the series order differs, starting from
			// natural order instead of reversed.
			if (area.Rotation >= 90 && area.Rotation < 180 || area.Rotation >= 270 && area.Rotation < 360)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = s;
					if (area.Rotation >= 270 && area.Rotation < 360)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (area.GetSeriesAxis().IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 270 && area.Rotation < 360)
						{
							category = categoryCount - 1 - category;
						}

						float x = area.GetPlotArea().GetLeft() + slotWidth * category;
						if (betweenCategories)
						{
							x += slotWidth / 2f;
						}

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							segments.Add(null);
							continue;
						}

						double value = valueAxis.ClampToRange(valueAxis.IsLogarithmic ? valueAxis.ToLogScale(point.YValue) : point.YValue);
						float offset = (float)(crossValue - value) / (float)(maxValue - minValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							offset = -offset;
						}

						object[] segment = new object[] { point, GetRingSegmentPoints(context, area, baseY, offset, x, lineDepth, seriesIndex + 1, seriesList.Count) };
						segments.Add(segment);

						int side = 0;
						if (area.Rotation >= 90 && area.Rotation < 270)
						{
							side = 1;
						}
						labels.Add(new object[] { seriesIndex, pointIndex, ((System.Drawing.PointF[])segment[1])[side] });
					}

					DrawConnectedBars(context, area, segments);
					segments.Clear();
					DrawDataLabels(context, area, labels);
					labels.Clear();
				}
			}
		}


		/// <summary>
		/// The time-scale form of DrawLinePoints. The slot count comes from date units between the
		/// axis min and max, and x from each category's unit offset. Unlike DrawLinePoints, it
		/// applies no logarithmic conversion.
		/// </summary>
		private static void DrawLinePointsByCategory(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseY, double crossValue)
		{
			if (!Config2.FeatureFlags.IsEnabled(10512))
			{
				return;
			}

			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();
			Charting18.Axis seriesAxis = area.GetSeriesAxis();

			float depthRatio = area.DepthPercent / 100f;
			float gapDepthRatio = area.GapDepth / 100f;
			System.Collections.ArrayList labels = new System.Collections.ArrayList();

			Units.DateUnit baseUnit = categoryAxis.BaseUnitScale;
			int minUnit = (int)categoryAxis.MinValue;
			int maxUnit = (int)categoryAxis.MaxValue;

			bool betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
			int slotCount;
			if (betweenCategories)
			{
				// With points at slot centres every unit gets a slot (count + 1). With points on
				// edges the unit count itself is used, raised to 1 when the range spans no units
				// so the width division stays valid.
				slotCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, area.IsDate1904()) + 1;
			}
			else
			{
				slotCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, area.IsDate1904());
				if (slotCount == 0)
				{
					slotCount = 1;
				}
			}

			float slotWidth = area.GetPlotArea().GetWidth() / slotCount;
			float lineDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
			System.Collections.ArrayList segments = new System.Collections.ArrayList();
			System.Collections.IList seriesList = seriesCollection.GetSeriesList();
			System.Collections.ArrayList categories = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.IsDate1904());
			int categoryCount = categories.Count;

			if (area.Rotation >= 0 && area.Rotation < 90 || area.Rotation >= 180 && area.Rotation < 270)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = seriesList.Count - 1 - s;
					if (area.Rotation >= 180 && area.Rotation < 270)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (seriesAxis.IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 180 && area.Rotation < 270)
						{
							category = categoryCount - 1 - category;
						}

						int unit = int.Parse(categories[category].ToString());
						unit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, unit, area.IsDate1904());
						int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, unit, (int)categoryAxis.MinValue, area.IsDate1904());
						// x sits on the unit's slot edge and moves to the slot centre in
						// between-categories mode, the same as in DrawLinePoints.
						float x = area.GetPlotArea().GetLeft() + slotWidth * unitOffset;
						if (betweenCategories)
						{
							x += slotWidth / 2f;
						}

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							segments.Add(null);
							continue;
						}

						double value = valueAxis.ClampToRange(point.YValue);
						// Offsets here use the raw axis max and min, with no log conversion.
						float offset = (float)(crossValue - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							offset = -offset;
						}

						object[] segment = new object[] { point, GetRingSegmentPoints(context, area, baseY, offset, x, lineDepth, seriesIndex + 1, seriesList.Count) };
						segments.Add(segment);

						int side = 0;
						if (area.Rotation >= 90 && area.Rotation < 270)
						{
							side = 1;
						}
						labels.Add(new object[] { seriesIndex, pointIndex, ((System.Drawing.PointF[])segment[1])[side] });
					}

					DrawConnectedBars(context, area, segments);
					segments.Clear();
					DrawDataLabels(context, area, labels);
					labels.Clear();
				}
				return;
			}

			if (area.Rotation >= 90 && area.Rotation < 180 || area.Rotation >= 270 && area.Rotation < 360)
			{
				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = s;
					if (area.Rotation >= 270 && area.Rotation < 360)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (seriesAxis.IsPlotOrderReversed)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					SeriesModel.Series2 series = (SeriesModel.Series2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					PointStore.DataPointCollection points = series.GetPoints();

					for (int c = 0; c < categoryCount; c++)
					{
						int category = c;
						if (area.Rotation >= 270 && area.Rotation < 360)
						{
							category = categoryCount - 1 - category;
						}

						int unit = int.Parse(categories[category].ToString());
						unit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, unit, area.IsDate1904());
						int unitOffset = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, unit, (int)categoryAxis.MinValue, area.IsDate1904());
						float x = area.GetPlotArea().GetLeft() + slotWidth * unitOffset;
						if (betweenCategories)
						{
							x += slotWidth / 2f;
						}

						int pointIndex = category;
						if (categoryAxis.IsPlotOrderReversed)
						{
							pointIndex = categoryCount - 1 - category;
						}

						DataPoints2.DataPoint point = points.GetPoint(pointIndex);
						if (point == null || point.IsEmpty())
						{
							segments.Add(null);
							continue;
						}

						double value = valueAxis.ClampToRange(point.YValue);
						float offset = (float)(crossValue - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotArea().GetHeight();
						if (valueAxis.IsPlotOrderReversed)
						{
							offset = -offset;
						}

						object[] segment = new object[] { point, GetRingSegmentPoints(context, area, baseY, offset, x, lineDepth, seriesIndex + 1, seriesList.Count) };
						segments.Add(segment);

						int side = 0;
						if (area.Rotation >= 90 && area.Rotation < 270)
						{
							side = 1;
						}
						labels.Add(new object[] { seriesIndex, pointIndex, ((System.Drawing.PointF[])segment[1])[side] });
					}

					DrawConnectedBars(context, area, segments);
					segments.Clear();
					DrawDataLabels(context, area, labels);
					labels.Clear();
				}
			}
		}


		/// <summary>
		/// Inserts a bar into bars, ordered by the bar's rounded end y (start + height). Elevation
		/// &gt;= 0 sorts this key from largest to smallest, and negative elevation sorts it from
		/// smallest to largest. On equal keys the value's sign, together with axis reversal,
		/// decides whether the new bar goes before or after the existing one.
		/// </summary>
		private static void InsertSortedLabel(double value, object[] bar, System.Collections.ArrayList bars, Charting18.Axis axis)
		{
			// Returns without inserting when this flag is enabled; the bar is then missing from
			// bars and gets no layout call.
			if (Config2.FeatureFlags.IsEnabled(10516))
			{
				return;
			}
			ChartModel2.ChartArea area = axis.GetScaleInfo();

			// The key is the end y rounded by adding 0.5 and truncating. Example: start 100 and
			// height -29.6 give 70.4 + 0.5 = 70.9, so the key is 70.
			int key = (int)((float)bar[2] + (float)bar[3] + 0.5);
			// An empty list takes the bar directly, since the loop below inserts only by comparing
			// with existing entries.
			if (bars.Count == 0)
			{
				bars.Add(bar);
				return;
			}

			for (int i = 0; i < bars.Count; i++)
			{
				object[] other = (object[])bars[i];
				int otherKey = (int)((float)other[2] + (float)other[3] + 0.5);

				if (area.Elevation >= 0)
				{
					if (key > otherKey)
					{
						bars.Insert(i, bar);
						return;
					}
					if (key == otherKey)
					{
						// With a non-reversed axis a negative value is put before its equal-key
						// neighbour, and a positive one after it; a reversed axis swaps the two
						// cases.
						bool before = axis.IsPlotOrderReversed ? value > 0d : value < 0d;
						bars.Insert(before ? i : i + 1, bar);
						return;
					}
					// No earlier entry placed the bar, so it belongs after the last one.
					if (i == bars.Count - 1)
					{
						bars.Add(bar);
						return;
					}
				}
				else
				{
					if (key < otherKey)
					{
						bars.Insert(i, bar);
						return;
					}
					if (key == otherKey)
					{
						bool before = !axis.IsPlotOrderReversed ? value > 0d : value < 0d;
						bars.Insert(before ? i : i + 1, bar);
						return;
					}
					if (i == bars.Count - 1)
					{
						bars.Add(bar);
						return;
					}
				}
			}
		}


		/// <summary>
		/// Finds a point at the bar's end edge (top + height), using the corner on the side of the
		/// plot centre the bar's centre lies on. It then moves the point by 2 * LabelPadding + 1
		/// pixels up when above is true, or down otherwise. When the flag check is enabled, only
		/// the offset is applied, to PointF.Empty.
		/// </summary>
		private static System.Drawing.PointF GetLabelPoint(ChartModel2.ChartArea area, float x, float barWidth, float depth, float top, float height, bool above)
		{
			System.Drawing.PointF point = System.Drawing.PointF.Empty;
			if (!Config2.FeatureFlags.IsEnabled(10520))
			{
				float center = area.GetPlotArea().GetCenterX();
				// The shift to the bar's centre is what compares against the plot centre. The
				// distance passed is twice the gap, so a bar centre 30 px left of centre passes 60
				// with corner 0.
				x += barWidth / 2f;
				if (x <= center)
				{
					point = GetBarCornerPoint(area, top + height, 2f * (center - x), depth, 0);
				}
				else
				{
					point = GetBarCornerPoint(area, top + height, 2f * (x - center), depth, 1);
				}
			}

			float gap = 2 * Charting.Labels3.DataLabelRenderer.LabelPadding + 1;
			if (above)
				point.Y -= gap;
			else
				point.Y += gap;

			return point;
		}


		/// <summary>
		/// Finds the label anchor at the vertical middle of a bar. Rotation / 45 chooses how far
		/// into the bar x moves and whether depth is used. Example: rotation 100 gives 100/45 = 2,
		/// so x moves a full bar width and depth is 0. Rotations 135..224 set an inclination, which
		/// picks corners 3 and 2 instead of 0 and 1.
		/// </summary>
		internal static System.Drawing.PointF GetRotatedLabelAnchor(ChartModel2.ChartArea area, float x, float barWidth, float depth, float top, float height)
		{
			float startOffset = 0f;
			int inclination = 0;

			// When this flag is enabled, depth is dropped and x keeps no offset, with inclination
			// 0.
			if (Config2.FeatureFlags.IsEnabled(10524))
			{
				depth = 0f;
			}
			else
			{
				switch (area.Rotation / 45)
				{
					case 0:
					// Integer division makes 315..404 fall here too, so 360 acts like 0.
					case 7:
					case 8:
						startOffset = barWidth / 2f;
						break;

					case 1:
					case 2:
						startOffset = barWidth;
						depth = 0f;
						break;

					case 3:
						startOffset = barWidth / 2f;
						inclination = 1;
						break;

					case 4:
						startOffset = barWidth / 2f;
						inclination = 2;
						break;

					// 225..314: no horizontal offset and no depth, so the anchor is taken at the
					// bar's left edge x.
					case 5:
					case 6:
						depth = 0f;
						break;
				}
			}

			float center = area.GetPlotArea().GetCenterX();
			x += startOffset;
			// Left of the plot centre uses corner 0 (3 when inclined) and right of it uses corner
			// 1 (2 when inclined). In both cases the distance is twice the gap from the centre.
			if (x <= center)
			{
				float distance = 2f * (center - x);
				int corner;
				if (inclination == 0)
					corner = 0;
				else
					corner = 3;
				return GetBarCornerPoint(area, top + height / 2f, distance, depth, corner);
			}
			else
			{
				float distance = 2f * (x - center);
				int corner;
				if (inclination == 0)
					corner = 1;
				else
					corner = 2;
				return GetBarCornerPoint(area, top + height / 2f, distance, depth, corner);
			}
		}


		/// <summary>
		/// Draws label entries in list order. Each entry is a three-element array (centred on the
		/// anchor) or a four-element array whose bool decides whether the label sits above or below
		/// the anchor. The label rectangle is measured, stored on the label's point, and its layout
		/// updated before the label is drawn at the resulting position.
		/// </summary>
		internal static void DrawDataLabels(Graphics2.RenderContext context, ChartModel2.ChartArea area, System.Collections.ArrayList labels)
		{
			// Returns without drawing labels when this flag is enabled.
			if (Config2.FeatureFlags.IsEnabled(10528))
			{
				return;
			}
			SeriesList.SeriesCollection seriesCollection = area.GetSeriesCollection();

			for (int i = 0; i < labels.Count; ++i)
			{
				object[] entry = (object[])labels[i];
				int seriesIndex = (int)entry[0];
				int pointIndex = (int)entry[1];
				System.Drawing.PointF anchor = (System.Drawing.PointF)entry[2];
				bool hasSide = false;
				bool above = false;

				// Only four-element entries carry a side. Three-element entries, which the line
				// and stacked-bar paths produce, stay centred vertically.
				if (entry.Length == 4)
				{
					hasSide = true;
					above = (bool)entry[3];
				}

				// The entry holds the series' own index (from GetIndex), not its position in the
				// list, so the series is found through GetSeries.
				Charting.DataLabels.DataLabel label = seriesCollection.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
				System.Drawing.SizeF size = Charting.Labels3.DataLabelRenderer.MeasureLabelSize(context, area.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)area.GetPlotArea().GetWidth());

				// Centred placement. Example: anchor (100, 50) and size 40x20 give left 80 and top
				// 40. With a side set, above gives top 30 (the label ends at the anchor) and below
				// gives top 50 (it starts there).
				float left = anchor.X - size.Width / 2f;
				float top = anchor.Y - size.Height / 2f;

				if (hasSide)
				{
					if (above)
					{
						top = anchor.Y - size.Height;
					}
					else
					{
						top = anchor.Y;
					}
				}

				// The rectangle is converted to whole pixels before UpdateLayout runs, so the
				// Position passed to DrawLabel comes from the rounded area.
				label.GetPoint().DisplayArea = new System.Drawing.Rectangle(
					MathUtils.MathHelper.ToPixel(left),
					MathUtils.MathHelper.ToPixel(top),
					MathUtils.MathHelper.ToPixelSize(size.Width),
					MathUtils.MathHelper.ToPixelSize(size.Height)
					);
				label.GetPoint().UpdateLayout();

				Charting.Labels3.DataLabelRenderer.DrawLabel(context, area.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, label.GetPoint().Position);
			}
		}
	}
}
