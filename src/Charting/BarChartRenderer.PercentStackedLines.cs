/*
 * Draws two chart families for the partial BarChartRenderer struct: 100%-stacked line series, and
 * clustered or stacked column series. ComputeColumnLayout turns each point of a series into a
 * pixel position whose height is its cumulative share of the category's absolute total. It then
 * draws the series line, drop lines, error bars, high-low lines and up/down bars, and returns
 * label entries for the caller to place. The column methods derive bar rectangles from the plot
 * layout, draw them through DrawBarByShape and pass label anchors to DrawLabels2. Each entry point
 * first checks for a time-scale category axis and, if it finds one, hands the work to another
 * method.
 */
using System;
using System.Collections;
using System.Drawing;
using App.Charting;
using App.Charting4;
using l;
using bgq;
using AxisRoles;
using ato;
using Categories;
using Charting.Lines;
using Charting11;
using acj;
using bcj;
using bdw;
using ErrorKinds;
using bxy;
using Graphics2;
using cma;
using buw;
using age;
using Stacking;
using Units;

namespace Charting
{
	internal partial struct BarChartRenderer
	{
		/// <summary>
		/// Lays out and draws one 100%-stacked line series on evenly spaced categories and returns
		/// its label entries. Other series of the same stacked types are read only to build the
		/// stack and the shared high-low and up/down decorations.
		/// </summary>
		internal static ArrayList ComputeColumnLayout(RenderContext context, ChartSeries series, Rectangle bounds, float baseline, int pointCount)
		{
			ChartArea area = series.GetChartArea();
			// Only series of these two chart types take part in stacking. The same array goes to
			// GetFilteredSeries and IndexOfFilteredSeries, so a series position matches its place
			// in the filtered list.
			ChartType[] stackedTypes = new ChartType[] { ChartType.LineStacked100, ChartType.LineMarkersStacked100 };
			AxisGroup group = series.GetAxisGroup();
			Axis categoryAxis;
			Axis valueAxis;
			// A series on the secondary group stacks against the secondary axes. Every later pixel
			// calculation uses whichever pair is chosen here.
			if (group == AxisGroup.Primary)
			{
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
			}
			else
			{
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
			}
			// A time-scale axis needs date arithmetic for x, so ComputeDateColumnLayout does the
			// whole layout instead. The rest of this method spaces categories by index only.
			if (categoryAxis.CategoryType == AxisCategoryType.TimeScale)
				return ComputeDateColumnLayout(context, series, bounds, baseline);

			// zeroY is the pixel row of value zero, measured MaxValue/range of the height down
			// from the top, or up from the bottom on a reversed axis. Example: an axis of 0..100
			// with bounds.Y 10 and height 200 gives zeroY 210, the bottom edge.
			float valueRange = (float)(valueAxis.MaxValue - valueAxis.MinValue);
			float zeroY;
			if (!valueAxis.IsPlotOrderReversed)
				zeroY = bounds.Y + (float)valueAxis.MaxValue / valueRange * bounds.Height;
			else
				zeroY = bounds.Bottom - (float)valueAxis.MaxValue / valueRange * bounds.Height;

			SeriesCollection seriesCollection = area.GetSeriesCollection();
			int seriesCount = seriesCollection.Count;
			// GapWidth is a percentage; 150 becomes a ratio of 1.5, which later narrows the
			// up/down bars.
			float gapRatio = series.GapWidth / 100f;
			bool hasDropLines = series.HasDropLines;
			LineStyle dropLineStyle = series.GetDropLineStyle();
			LineStyle highLowLineStyle = series.GetHighLowLineStyle();
			BarFill upBarsFill = series.GetUpBarsFill();
			BarFill downBarsFill = series.GetDownBarsFill();
			// Holds one object[] per non-blank point of the passed series: series index, point
			// index, pixel location and category axis.
			ArrayList labels = new ArrayList();

			// A fixed axis maximum replaces the point count as the number of category slots, so
			// the spacing follows the axis. The point loops still run to pointCount.
			int categoryCount = pointCount;
			if (categoryAxis.IsMaximumFixed)
				categoryCount = (int)categoryAxis.MaxValue;
			int divisions;
			// With points on tick marks (not between categories and no data table), n categories
			// span n - 1 intervals, and a single category is forced to 1. Example: 5 categories
			// across 400 px give 4 divisions of 100 px; between categories gives 5 divisions of 80
			// px.
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				divisions = categoryCount - 1;
				if (divisions == 0)
					divisions = 1;
			}
			else
				divisions = categoryCount;
			double columnWidth = (double)bounds.Width / (double)divisions;

			// seriesPoints gets one list (PointF or null per category) for each processed series,
			// used by the second pass. ownPoints holds only the passed series' positions, for
			// DrawMarkers.
			ArrayList seriesPoints = new ArrayList();
			ArrayList ownPoints = new ArrayList();
			IList filteredSeries = seriesCollection.GetFilteredSeries(group, stackedTypes);
			for (int s = 0; s < filteredSeries.Count; s++)
			{
				ChartSeries current = (ChartSeries)filteredSeries[s];
				bool isOwn = current.Equals(series);
				// Other series are processed only when the passed series draws up/down bars or
				// high-low lines, and never when the area isolates series. Otherwise only the
				// passed series is laid out.
				if (area.IsSeriesIsolated() && !isOwn || !series.HasUpDownBars && !series.ShowsHighLowLines() && !isOwn)
					continue;

				// seriesPosition is the series' index in the filtered list. It bounds the stacking
				// loops, which add up the values of the entries before it.
				int seriesPosition = seriesCollection.IndexOfFilteredSeries(current, group, stackedTypes);
				int seriesIndex = current.GetIndex();
				Pen pen = null;
				ArrayList points = new ArrayList();
				PointCollection pointCollection = current.GetPoints();
				for (int p = 0; p < pointCount; p++)
				{
					DataPoint point = pointCollection.GetPoint(p);
					// A missing point keeps a null slot, so index p still matches its category in
					// the second pass and in DrawMarkers.
					if (point == null)
					{
						points.Add(null);
						if (isOwn)
							ownPoints.Add(null);
						continue;
					}
					// Each non-null point replaces the pen with one built from its own line style
					// and disposes the old pen. The pen from the last non-null point therefore
					// draws the whole series line.
					if (pen != null)
						pen.Dispose();
					pen = LineHelper.CreateLinePen(point.GetLineStyle());

					// x is the column index times the column width plus one pixel. It shifts by
					// half a column between categories, then is mirrored across bounds on a
					// reversed axis. Example: columnWidth 100, p 2 and bounds.X 20 give 201, then
					// 221.
					double x = (float)columnWidth * p + 1f;
					if (categoryAxis.AxisBetweenCategories || area.IsDataTableShown)
						x += (float)(columnWidth / 2d);
					if (categoryAxis.IsPlotOrderReversed)
						x = bounds.X + bounds.Width - x;
					else
						x = bounds.X + x;

					double value = point.YValue;
					double stackedValue = value;
					double absoluteTotal = 0d;
					// A positive value stacks only on the positive values of earlier series, and a
					// negative value only on non-positive ones. Each sign therefore builds its own
					// stack away from zero.
					if (value >= 0d)
					{
						for (int i = 0; i < seriesPosition; i++)
						{
							DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
							if (other != null)
							{
								double otherValue = other.YValue;
								if (otherValue > 0d)
									stackedValue += otherValue;
							}
						}
					}
					else
					{
						for (int i = 0; i < seriesPosition; i++)
						{
							DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
							if (other != null)
							{
								double otherValue = other.YValue;
								if (otherValue <= 0d)
									stackedValue += otherValue;
							}
						}
					}
					// The denominator is the sum of absolute values across every filtered series
					// at this category. That includes series skipped above and this series itself.
					for (int i = 0; i < filteredSeries.Count; i++)
					{
						DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
						if (other != null)
						{
							double otherValue = other.YValue;
							absoluteTotal += Math.Abs(otherValue);
						}
					}

					// offset is the pixel distance from zeroY for the stacked share in percent.
					// Example: values 20, 30 and 50 with this series third give stackedValue 100
					// and total 100; on a 0..100 axis of height 200 that is 200 px. A zero total
					// leaves the point on zeroY.
					float offset = 0f;
					if (absoluteTotal != 0d)
						offset = (float)Math.Abs(stackedValue) * 100f / (float)absoluteTotal / valueRange * bounds.Height;

					// Error bars are sized for every processed series but drawn only for the
					// passed series at non-blank points. For blank points the anchor stays on
					// zeroY with zero lengths.
					ErrorBar errorBar = series.GetErrorBar();
					if (errorBar != null && errorBar.DisplayType != DisplayMode.None)
					{
						PointF anchor = new PointF((float)x, zeroY);
						double minus = 0d;
						double plus = 0d;
						float minusLength = 0f;
						float plusLength = 0f;
						if (!point.IsBlank())
						{
							switch (errorBar.Type)
							{
								case ErrorBarType.Custom:
									minus = errorBar.MinusValue.Count > p ? errorBar.GetNumericValue(errorBar.MinusValue[p]) : 0d;
									plus = errorBar.PlusValue.Count > p ? errorBar.GetNumericValue(errorBar.PlusValue[p]) : 0d;
									break;
								case ErrorBarType.FixedValue:
									minus = errorBar.Amount;
									plus = minus;
									break;
								case ErrorBarType.Percentage:
									minus = errorBar.Amount * Math.Abs(value) / 100d;
									plus = minus;
									break;
							}
							// Error amounts are moved onto the same percent scale as the point,
							// then into pixels. Example: a FixedValue of 10 against a total of 200
							// becomes 5 percent.
							plus = absoluteTotal != 0d ? plus * 100d / absoluteTotal : 0d;
							minus = absoluteTotal != 0d ? minus * 100d / absoluteTotal : 0d;
							minusLength = (float)minus / valueRange * bounds.Height;
							plusLength = (float)plus / valueRange * bounds.Height;
							// The anchor moves by the same offset and in the same direction as the
							// point's y below, so the bar centres on the plotted point.
							if (!valueAxis.IsPlotOrderReversed)
							{
								if (value < 0d)
									anchor.Y += offset;
								else
									anchor.Y -= offset;
							}
							else
							{
								if (value < 0d)
									anchor.Y -= offset;
								else
									anchor.Y += offset;
							}
						}
						if (isOwn && !point.IsBlank())
							errorBar.Draw(anchor, minusLength, plusLength);
					}

					float y;
					// On a normal axis a positive share rises from zeroY to a smaller y; on a
					// reversed axis it drops. Negative shares go the opposite way.
					if (!valueAxis.IsPlotOrderReversed)
					{
						if (value < 0d)
							y = zeroY + offset;
						else
							y = zeroY - offset;
					}
					else
					{
						if (value < 0d)
							y = zeroY - offset;
						else
							y = zeroY + offset;
					}

					PointF location = new PointF((float)x, y);
					points.Add(location);
					// Points of other series matter only to high-low lines and up/down bars. Drop
					// lines, markers and labels belong to the passed series alone.
					if (!isOwn)
						continue;
					// The drop line runs straight down or up from the point to the baseline the
					// caller supplies.
					if (hasDropLines)
						LineHelper.DrawLine(context, (float)x, y, (float)x, baseline, dropLineStyle);
					ownPoints.Add(location);
					// A blank point still has a place in the line and the markers but gets no
					// label.
					if (point.IsBlank())
						continue;
					labels.Add(new object[] { seriesIndex, p, location, categoryAxis });
				}

				if (isOwn)
				{
					// If every point was null no pen exists yet, so the series line style supplies
					// one. DrawLine receives the list with its null entries.
					if (pen == null)
						pen = LineHelper.CreateLinePen(current.GetLineStyle());
					DrawLine(context, current, points, pen, bounds);
				}
				// For other series a pen may be built and disposed without drawing anything.
				if (pen != null)
					pen.Dispose();
				seriesPoints.Add(points);
			}

			// Second pass, per category, over every collected series. High-low lines need at least
			// two points here. Up/down bars need the point of the first collected series and of
			// the last one. pointX ends up as the x of the last series that has a point.
			for (int p = 0; p < pointCount; p++)
			{
				// maxY and minY are the largest and smallest pixel y among the series that have a
				// point here. The first point seeds maxY and the second sorts the pair.
				bool hasMax = false;
				bool hasMin = false;
				float maxY = 0f;
				float minY = 0f;
				float pointX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int s = 0; s < seriesPoints.Count; s++)
				{
					ArrayList points = (ArrayList)seriesPoints[s];
					if (points.Count > p && points[p] != null)
					{
						PointF location = (PointF)points[p];
						pointX = location.X;
						if (!hasMax)
						{
							maxY = location.Y;
							hasMax = true;
						}
						else if (!hasMin)
						{
							if (maxY < location.Y)
							{
								minY = maxY;
								maxY = location.Y;
							}
							else
								minY = location.Y;
							hasMin = true;
						}
						else
						{
							if (maxY < location.Y)
								maxY = location.Y;
							if (minY > location.Y)
								minY = location.Y;
						}
						// With one collected series, index 0 is also the last index, but the
						// else-if sets only firstY. Up/down bars therefore need at least two
						// series.
						if (s == 0)
						{
							firstY = location.Y;
							hasFirst = true;
						}
						else if (s == seriesPoints.Count - 1)
						{
							lastY = location.Y;
							hasLast = true;
						}
					}
				}

				// Both ends share pointX. ClipValuesToRect takes the coordinates by ref and the
				// line is drawn only when it returns true.
				if (series.ShowsHighLowLines() && hasMax && hasMin
					&& ClipValuesToRect(valueAxis.GetClipMode(), bounds, ref pointX, ref maxY, ref pointX, ref minY))
					LineHelper.DrawLine(context, pointX, maxY, pointX, minY, highLowLineStyle);

				if (series.HasUpDownBars && hasFirst && hasLast)
				{
					// The bar is the column width shrunk by the gap, centred on pointX. Example: a
					// column of 100 px with GapWidth 150 gives 100 / 2.5 = 40 px.
					int barWidth = (int)(columnWidth / (1f + gapRatio));
					RectangleF box = default(RectangleF);
					box.Width = barWidth;
					// When the first series is at or above the last in pixel terms (equal or
					// smaller y), the box spans firstY to lastY with the down-bar fill. Otherwise
					// it spans lastY to firstY with the up-bar fill.
					if (firstY <= lastY)
					{
						box.Height = lastY - firstY;
						box.X = pointX - box.Width / 2f;
						box.Y = firstY;
						DrawFilledBox(context, downBarsFill, box);
					}
					else
					{
						box.Height = firstY - lastY;
						box.X = pointX - box.Width / 2f;
						box.Y = lastY;
						DrawFilledBox(context, upBarsFill, box);
					}
				}
			}

			// Markers are drawn last, over the lines and bars. Null slots in ownPoints keep
			// markers aligned with their categories.
			DrawMarkers(context, series, ownPoints, bounds);
			return labels;
		}

		/// <summary>
		/// Time-scale counterpart of ComputeColumnLayout with the same stacking, error-bar,
		/// drop-line, high-low and up/down-bar steps. Here x comes from each category's date,
		/// snapped to the start of its base-unit period and counted in base units from the axis
		/// minimum.
		/// </summary>
		private static ArrayList ComputeDateColumnLayout(RenderContext context, ChartSeries series, Rectangle bounds, float baseline)
		{
			ChartArea area = series.GetChartArea();
			ChartType[] stackedTypes = new ChartType[] { ChartType.LineStacked100, ChartType.LineMarkersStacked100 };
			AxisGroup group = series.GetAxisGroup();
			SeriesCollection seriesCollection = area.GetSeriesCollection();
			int seriesCount = seriesCollection.Count;
			float gapRatio = series.GapWidth / 100f;
			// The date-system flag goes to every date helper call so that date serials are read
			// consistently.
			bool use1904 = area.Uses1904DateSystem();
			Axis categoryAxis;
			Axis valueAxis;
			ArrayList categories;
			if (group == AxisGroup.Primary)
			{
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
				// Category dates come from the series group that matches the axis group. Their
				// count drives every loop in this method.
				categories = AxisScaleHelper.CollectCategoryIndices(seriesCollection.GetFirstGroup(), use1904);
			}
			else
			{
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
				categories = AxisScaleHelper.CollectCategoryIndices(seriesCollection.GetSecondGroup(), use1904);
			}

			float valueRange = (float)(valueAxis.MaxValue - valueAxis.MinValue);
			float zeroY;
			if (!valueAxis.IsPlotOrderReversed)
				zeroY = bounds.Y + (float)valueAxis.MaxValue / valueRange * bounds.Height;
			else
				zeroY = bounds.Bottom - (float)valueAxis.MaxValue / valueRange * bounds.Height;

			bool hasDropLines = series.HasDropLines;
			LineStyle dropLineStyle = series.GetDropLineStyle();
			LineStyle highLowLineStyle = series.GetHighLowLineStyle();
			BarFill upBarsFill = series.GetUpBarsFill();
			BarFill downBarsFill = series.GetDownBarsFill();
			int categoryCount = categories.Count;
			DateUnit baseUnit = categoryAxis.BaseUnitScale;
			int minDate = (int)categoryAxis.MinValue;
			int maxDate = (int)categoryAxis.MaxValue;

			int divisions;
			// divisions is the number of base units between the axis minimum and maximum, plus one
			// between categories. Example: a 10-unit spread across 400 px on tick marks gives 40
			// px per unit; between categories gives 11 divisions.
			if (!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				divisions = AxisLabelLayout.GetUnitDifference(baseUnit, maxDate, minDate, use1904);
				if (divisions == 0)
					divisions = 1;
			}
			else
				divisions = AxisLabelLayout.GetUnitDifference(baseUnit, maxDate, minDate, use1904) + 1;
			double unitWidth = (double)bounds.Width / (double)divisions;
			// barWidth is overwritten for every point, so the value from the last processed point
			// sizes every up/down bar.
			float barWidth = 0f;

			ArrayList labels = new ArrayList();
			ArrayList seriesPoints = new ArrayList();
			ArrayList ownPoints = new ArrayList();
			IList filteredSeries = seriesCollection.GetFilteredSeries(group, stackedTypes);
			for (int s = 0; s < filteredSeries.Count; s++)
			{
				ChartSeries current = (ChartSeries)filteredSeries[s];
				bool isOwn = current.Equals(series);
				if (area.IsSeriesIsolated() && !isOwn || !series.HasUpDownBars && !series.ShowsHighLowLines() && !isOwn)
					continue;

				int seriesPosition = seriesCollection.IndexOfFilteredSeries(current, group, stackedTypes);
				int seriesIndex = current.GetIndex();
				Pen pen = null;
				ArrayList points = new ArrayList();
				for (int p = 0; p < categoryCount; p++)
				{
					DataPoint point = current.GetPoints().GetPoint(p);
					if (point == null)
					{
						points.Add(null);
						if (isOwn)
							ownPoints.Add(null);
						continue;
					}
					if (pen != null)
						pen.Dispose();
					pen = LineHelper.CreateLinePen(point.GetLineStyle());

					// Each category entry is parsed as an integer date serial and snapped to its
					// period start before units are counted.
					int date = int.Parse(categories[p].ToString());
					date = AxisLabelLayout.GetPeriodStart(baseUnit, date, use1904);
					int units = AxisLabelLayout.GetUnitDifference(baseUnit, date, minDate, use1904);
					float offsetX = (float)(unitWidth * units);
					// unitWidth times the unit distance from this date to the date one major unit
					// later gives the slot width that sizes the up/down bars.
					int nextDate = AxisLabelLayout.AddDateUnits(categoryAxis.BaseUnitScale, categoryAxis.MajorUnitScale, (int)categoryAxis.MajorUnit, date, use1904);
					barWidth = (float)(unitWidth * AxisLabelLayout.GetUnitDifference(baseUnit, nextDate, date, use1904));
					if (categoryAxis.AxisBetweenCategories || area.IsDataTableShown)
						offsetX += (float)(unitWidth / 2d);
					float x;
					if (categoryAxis.IsPlotOrderReversed)
						x = bounds.X + bounds.Width - offsetX;
					else
						x = bounds.X + offsetX;

					double value = point.YValue;
					double stackedValue = value;
					double absoluteTotal = 0d;
					if (value >= 0d)
					{
						for (int i = 0; i < seriesPosition; i++)
						{
							DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
							if (other != null)
							{
								double otherValue = other.YValue;
								if (otherValue > 0d)
									stackedValue += otherValue;
							}
						}
					}
					else
					{
						for (int i = 0; i < seriesPosition; i++)
						{
							DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
							if (other != null)
							{
								double otherValue = other.YValue;
								if (otherValue <= 0d)
									stackedValue += otherValue;
							}
						}
					}
					for (int i = 0; i < filteredSeries.Count; i++)
					{
						DataPoint other = ((ChartSeries)filteredSeries[i]).GetPoints().GetPoint(p);
						if (other != null)
						{
							double otherValue = other.YValue;
							absoluteTotal += Math.Abs(otherValue);
						}
					}
					// A zero total skips the point entirely. Unlike a null point, it adds no
					// placeholder to points or ownPoints and no label.
					if (absoluteTotal == 0d)
						continue;

					float offset = (float)Math.Abs(stackedValue) * 100f / (float)absoluteTotal / valueRange * bounds.Height;

					ErrorBar errorBar = series.GetErrorBar();
					// Unlike the index version, error bars are sized here only for the passed
					// series.
					if (errorBar != null && errorBar.DisplayType != DisplayMode.None && isOwn)
					{
						PointF anchor = new PointF(x, zeroY);
						double minus = 0d;
						double plus = 0d;
						float minusLength = 0f;
						float plusLength = 0f;
						if (!point.IsBlank())
						{
							switch (errorBar.Type)
							{
								case ErrorBarType.Custom:
									minus = errorBar.MinusValue.Count > p ? errorBar.GetNumericValue(errorBar.MinusValue[p]) : 0d;
									plus = errorBar.PlusValue.Count > p ? errorBar.GetNumericValue(errorBar.PlusValue[p]) : 0d;
									break;
								case ErrorBarType.FixedValue:
									minus = errorBar.Amount;
									plus = minus;
									break;
								case ErrorBarType.Percentage:
									minus = errorBar.Amount * Math.Abs(value) / 100d;
									plus = minus;
									break;
							}
							// No zero check is needed here, because zero totals were skipped
							// above.
							plus = plus * 100d / absoluteTotal;
							minus = minus * 100d / absoluteTotal;
							minusLength = (float)minus / valueRange * bounds.Height;
							plusLength = (float)plus / valueRange * bounds.Height;
							if (!valueAxis.IsPlotOrderReversed)
							{
								if (value < 0d)
									anchor.Y += offset;
								else
									anchor.Y -= offset;
							}
							else
							{
								if (value < 0d)
									anchor.Y -= offset;
								else
									anchor.Y += offset;
							}
						}
						if (!point.IsBlank())
							errorBar.Draw(anchor, minusLength, plusLength);
					}

					float y;
					if (!valueAxis.IsPlotOrderReversed)
					{
						if (value < 0d)
							y = zeroY + offset;
						else
							y = zeroY - offset;
					}
					else
					{
						if (value < 0d)
							y = zeroY - offset;
						else
							y = zeroY + offset;
					}

					PointF location = new PointF(x, y);
					// The first point starts the list; later ones go through InsertPointSorted
					// with the category reversal flag rather than being appended.
					if (points.Count == 0)
						points.Add(location);
					else
						InsertPointSorted(location, points, categoryAxis.IsPlotOrderReversed);
					if (!isOwn)
						continue;
					if (hasDropLines)
						LineHelper.DrawLine(context, x, y, x, baseline, dropLineStyle);
					ownPoints.Add(location);
					if (point.IsBlank())
						continue;
					labels.Add(new object[] { seriesIndex, p, location, categoryAxis });
				}

				if (isOwn)
				{
					if (pen == null)
						pen = LineHelper.CreateLinePen(current.GetLineStyle());
					DrawLine(context, current, points, pen, bounds);
				}
				if (pen != null)
					pen.Dispose();
				seriesPoints.Add(points);
			}

			// Same second pass as ComputeColumnLayout: high-low lines from the pixel range across
			// collected series, and up/down bars from the first and last lists.
			for (int p = 0; p < categoryCount; p++)
			{
				bool hasMax = false;
				bool hasMin = false;
				float maxY = 0f;
				float minY = 0f;
				float pointX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int s = 0; s < seriesPoints.Count; s++)
				{
					ArrayList points = (ArrayList)seriesPoints[s];
					if (points.Count > p && points[p] != null)
					{
						PointF location = (PointF)points[p];
						pointX = location.X;
						if (!hasMax)
						{
							maxY = location.Y;
							hasMax = true;
						}
						else if (!hasMin)
						{
							if (maxY < location.Y)
							{
								minY = maxY;
								maxY = location.Y;
							}
							else
								minY = location.Y;
							hasMin = true;
						}
						else
						{
							if (maxY < location.Y)
								maxY = location.Y;
							if (minY > location.Y)
								minY = location.Y;
						}
						if (s == 0)
						{
							firstY = location.Y;
							hasFirst = true;
						}
						else if (s == seriesPoints.Count - 1)
						{
							lastY = location.Y;
							hasLast = true;
						}
					}
				}

				if (series.ShowsHighLowLines() && hasMax && hasMin
					&& ClipValuesToRect(valueAxis.GetClipMode(), bounds, ref pointX, ref maxY, ref pointX, ref minY))
					LineHelper.DrawLine(context, pointX, maxY, pointX, minY, highLowLineStyle);

				if (series.HasUpDownBars && hasFirst && hasLast)
				{
					// The box width comes from the last computed barWidth, shrunk by the gap
					// ratio.
					int boxWidth = (int)(barWidth / (1f + gapRatio));
					RectangleF box = default(RectangleF);
					box.Width = boxWidth;
					if (firstY <= lastY)
					{
						box.Height = lastY - firstY;
						box.X = pointX - box.Width / 2f;
						box.Y = firstY;
						DrawFilledBox(context, downBarsFill, box);
					}
					else
					{
						box.Height = firstY - lastY;
						box.X = pointX - box.Width / 2f;
						box.Y = lastY;
						DrawFilledBox(context, upBarsFill, box);
					}
				}
			}

			DrawMarkers(context, series, ownPoints, bounds);
			return labels;
		}

		/// <summary>
		/// Draws clustered columns, with one bar per series side by side in each category, in the
		/// order GetSortedSeries gives. Labels are gathered and drawn in a single DrawLabels2 call
		/// at the end.
		/// </summary>
		internal static void DrawColumnSeries(RenderContext context, ChartArea area, float baseY, double crossValue, int categoryCount)
		{
			SeriesCollection seriesCollection = area.GetSeriesCollection();
			int seriesCount = seriesCollection.Count;
			Axis valueAxis = area.GetValueAxis();
			Axis categoryAxis = area.GetCategoryAxis();
			if (categoryAxis.CategoryType == AxisCategoryType.TimeScale)
			{
				DrawDateColumnSeries(context, area, baseY, crossValue);
				return;
			}

			ArrayList labels = new ArrayList();
			// Example: a plot width of 600 with 3 categories gives 200 px slots. A barWidth of 40
			// with GapWidth 150 gives a gap of 60, so the first bar starts 30 px into its slot.
			float categoryWidth = area.GetPlotLayout().GetPlotWidth() / categoryCount;
			float barWidth = area.GetPlotLayout().GetBarWidth(false, categoryCount, seriesCount);
			float barDepth = area.GetPlotLayout().GetDepth();
			float gap = barWidth * area.GapWidth / 100f;
			// shapeState is passed by ref to DrawBarByShape and carried across every bar of the
			// chart, starting at 1.
			double shapeState = 1d;
			for (int c = 0; c < categoryCount; c++)
			{
				int category = c;
				// Above 180 degrees of rotation, categories and series are visited in reverse. x
				// still comes from category and position, so only the drawing order changes.
				if (area.Rotation > 180)
					category = categoryCount - 1 - c;
				IList sortedSeries = seriesCollection.GetSortedSeries();
				for (int s = 0; s < sortedSeries.Count; s++)
				{
					int position = s;
					if (area.Rotation > 180)
						position = sortedSeries.Count - 1 - s;
					ChartSeries series = (ChartSeries)sortedSeries[position];
					int seriesIndex = series.GetIndex();
					float seriesOffset = position * barWidth;
					float x = categoryWidth * category + gap / 2f + seriesOffset;
					x = area.GetPlotLayout().GetLeft() + x;
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					// On a reversed category axis the points are read from the other end, so point
					// 0 lands in the last slot.
					if (categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;
					DataPoint point = points.GetPoint(pointIndex);
					if (point != null && !point.IsBlank() && !point.IsHidden())
					{
						// height is the distance from crossValue to the transformed value, scaled
						// to the plot height. Example: cross 0, value 50, range 100 and plot
						// height 300 give -150. A reversed axis flips the sign.
						double value = valueAxis.TransformValue(point.YValue);
						float height = (float)(crossValue - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotLayout().GetPlotHeight();
						if (valueAxis.IsPlotOrderReversed)
							height = -height;
						DrawBarByShape(context, point, area, x, barWidth, barDepth, baseY, height, double.NaN, ref shapeState);
						PointF anchor = GetLabelAnchor(area, x, barWidth, baseY, height);
						labels.Add(new object[] { seriesIndex, pointIndex, anchor });
					}
				}
			}
			DrawLabels2(context, area, labels);
		}

		/// <summary>
		/// Date variant of DrawColumnSeries: each category's slot starts at its date's offset in
		/// base units from the axis minimum, not at its index.
		/// </summary>
		private static void DrawDateColumnSeries(RenderContext context, ChartArea area, float baseY, double crossValue)
		{
			SeriesCollection seriesCollection = area.GetSeriesCollection();
			int seriesCount = seriesCollection.Count;
			Axis valueAxis = area.GetValueAxis();
			Axis categoryAxis = area.GetCategoryAxis();
			ArrayList labels = new ArrayList();
			int maxDate = (int)categoryAxis.MaxValue;
			int minDate = (int)categoryAxis.MinValue;
			DateUnit baseUnit = categoryAxis.BaseUnitScale;
			// The slot count is the unit spread plus one. Example: a spread of 29 units gives 30
			// slots, 20 px each on a 600 px plot.
			int unitCount = AxisLabelLayout.GetUnitDifference(baseUnit, maxDate, minDate, area.Uses1904DateSystem()) + 1;
			float unitWidth = area.GetPlotLayout().GetPlotWidth() / unitCount;
			float barWidth = area.GetPlotLayout().GetBarWidth(false, unitCount, seriesCount);
			float barDepth = area.GetPlotLayout().GetDepth();
			float gap = barWidth * area.GapWidth / 100f;
			ArrayList categories = AxisScaleHelper.CollectCategoryIndices(area.GetSeriesCollection().GetFirstGroup(), area.Uses1904DateSystem());
			int categoryCount = categories.Count;
			for (int c = 0; c < categoryCount; c++)
			{
				int category = c;
				if (area.Rotation > 180)
					category = categoryCount - 1 - c;
				int date = int.Parse(categories[category].ToString());
				date = AxisLabelLayout.GetPeriodStart(baseUnit, date, area.Uses1904DateSystem());
				int units = AxisLabelLayout.GetUnitDifference(baseUnit, date, (int)categoryAxis.MinValue, area.Uses1904DateSystem());
				float x = (float)(unitWidth * units);
				x += area.GetPlotLayout().GetLeft() + gap / 2f;
				IList sortedSeries = seriesCollection.GetSortedSeries();
				// Here shapeState restarts at 1 for each category, unlike in DrawColumnSeries.
				double shapeState = 1d;
				for (int s = 0; s < sortedSeries.Count; s++)
				{
					int position = s;
					if (area.Rotation > 180)
						position = sortedSeries.Count - 1 - s;
					ChartSeries series = (ChartSeries)sortedSeries[position];
					int seriesIndex = series.GetIndex();
					float seriesOffset = position * barWidth;
					float barX = x + seriesOffset;
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					// The reversed index is mirrored against the number of collected category
					// dates.
					if (categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;
					DataPoint point = points.GetPoint(pointIndex);
					if (point != null && !point.IsBlank() && !point.IsHidden())
					{
						double value = valueAxis.TransformValue(point.YValue);
						float height = (float)(crossValue - value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * area.GetPlotLayout().GetPlotHeight();
						if (valueAxis.IsPlotOrderReversed)
							height = -height;
						DrawBarByShape(context, point, area, barX, barWidth, barDepth, baseY, height, double.NaN, ref shapeState);
						PointF anchor = GetLabelAnchor(area, barX, barWidth, baseY, height);
						labels.Add(new object[] { seriesIndex, pointIndex, anchor });
					}
				}
			}
			DrawLabels2(context, area, labels);
		}

		/// <summary>
		/// Draws stacked columns: all series share one bar per category, and each contributes a
		/// segment between its running stack bottom and top. Segments and labels are drawn category
		/// by category.
		/// </summary>
		internal static void DrawStackedColumnSeries(RenderContext context, ChartArea area, double crossValue, int categoryCount)
		{
			SeriesCollection seriesCollection = area.GetSeriesCollection();
			Axis valueAxis = area.GetValueAxis();
			Axis categoryAxis = area.GetCategoryAxis();
			ArrayList sortedSeries = seriesCollection.GetSortedSeries();
			// The sign pattern picks where stacks start: pattern 1 uses the axis minimum, pattern
			// 2 the maximum, and any other pattern uses zero.
			int signPattern = AxisScaleHelper.GetValueSignPattern(sortedSeries, valueAxis);
			double baseValue = 0d;
			if (signPattern == 1)
				baseValue = valueAxis.MinValue;
			else if (signPattern == 2)
				baseValue = valueAxis.MaxValue;

			float valueRange = (float)(valueAxis.MaxValue - valueAxis.MinValue);
			float baseY;
			// baseY is the pixel row of baseValue above the plot bottom. Example: an axis of
			// -50..150 with base 0, height 200 and bottom 300 gives 300 - 0.25 * 200 = 250 on a
			// normal axis.
			if (area.GetValueAxis().IsPlotOrderReversed)
				baseY = area.GetPlotLayout().GetBottom() - (float)Math.Abs((valueAxis.MaxValue - baseValue) / valueRange) * area.GetPlotLayout().GetPlotHeight();
			else
				baseY = area.GetPlotLayout().GetBottom() - (float)Math.Abs((valueAxis.MinValue - baseValue) / valueRange) * area.GetPlotLayout().GetPlotHeight();

			// A time-scale axis goes to DrawOverlappedColumns with the base values already
			// computed.
			if (categoryAxis.CategoryType == AxisCategoryType.TimeScale)
			{
				DrawOverlappedColumns(context, area, baseY, crossValue, signPattern, baseValue);
				return;
			}

			ArrayList labels = new ArrayList();
			float categoryWidth = area.GetPlotLayout().GetPlotWidth() / categoryCount;
			// All series share one column per category, so the bar width is computed as for a
			// single series.
			float barWidth = area.GetPlotLayout().GetBarWidth(false, categoryCount, 1);
			float barDepth = area.GetPlotLayout().GetDepth();
			float gap = barWidth * area.GapWidth / 100f;
			for (int c = 0; c < categoryCount; c++)
			{
				int category = c;
				if (area.Rotation > 180)
					category = categoryCount - 1 - c;
				float x = area.GetPlotLayout().GetLeft() + categoryWidth * category + gap / 2f;
				ArrayList segments = new ArrayList();
				for (int s = 0; s < sortedSeries.Count; s++)
				{
					ChartSeries series = (ChartSeries)sortedSeries[s];
					int seriesIndex = series.GetIndex();
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					if (categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - pointIndex;
					DataPoint point = points.GetPoint(pointIndex);
					if (point == null || point.IsBlank() || point.IsHidden())
						continue;

					double value = point.YValue;
					double stackTop;
					// TryGetStackedValue may change value by ref and returns the stack top. When
					// it returns false, the point gets no segment and no label.
					if (!ChartMath.TryGetStackedValue(ref value, out stackTop, sortedSeries, s, pointIndex, valueAxis.MaxValue, valueAxis.MinValue))
						continue;

					// Only the bottom segment, s == 0, has the base subtracted when the stack
					// starts at an axis limit.
					if (signPattern == 1 && s == 0)
						value -= baseValue;
					else if (signPattern == 2 && s == 0)
						value -= baseValue;

					float plotHeight = area.GetPlotLayout().GetPlotHeight();
					float bottom = area.GetPlotLayout().GetBottom();
					// Example: range 200, plot height 200, value 30 and stackTop 80 with base 0
					// give height 30 and top 80. With baseY 250 on a normal axis, y becomes 200
					// and height -30, so the segment spans rows 170 to 200.
					float height = (float)value / valueRange * plotHeight;
					float top = (float)(stackTop - baseValue) / valueRange * plotHeight;
					float y;
					if (valueAxis.IsPlotOrderReversed)
						y = baseY + (top - height);
					else
					{
						y = baseY - (top - height);
						height = -height;
					}
					// Both ends are clamped into the plot's vertical extent, so segments beyond
					// the axis range are cut at the plot edge rather than drawn outside.
					float end = y + height;
					if (y > bottom)
						y = bottom;
					if (y < bottom - plotHeight)
						y = bottom - plotHeight;
					if (end > bottom)
						end = bottom;
					if (end < bottom - plotHeight)
						end = bottom - plotHeight;
					height = end - y;

					object[] segment = new object[] { point, x, y, height, stackTop };
					// Segments are kept in the order InsertSortedEntry gives by value, which is
					// the order they are drawn in.
					InsertSortedEntry(value, segment, segments, valueAxis);
					PointF anchor = GetStackedLabelAnchor(area, x, barWidth, barDepth, y, height);
					labels.Add(new object[] { seriesIndex, pointIndex, anchor });
				}

				// shapeState restarts at 1 for each category's stack.
				double shapeState = 1d;
				for (int i = 0; i < segments.Count; i++)
				{
					object[] segment = (object[])segments[i];
					DataPoint segmentPoint = (DataPoint)segment[0];
					DrawBarByShape(context, segmentPoint, area, (float)segment[1], barWidth, barDepth, (float)segment[2], (float)segment[3], (double)segment[4], ref shapeState);
				}
				segments.Clear();
				// Labels are drawn per category, after that category's bars, and then cleared so
				// each category's labels are drawn only once.
				DrawLabels2(context, area, labels);
				labels.Clear();
			}
		}
	}
}
