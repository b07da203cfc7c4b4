/*
 * Works out axis scales for charts: it picks major units, fills `axis.gridLines` with tick values
 * and builds category label lists, and along the way it rewrites the X values of series points.
 * `ApplyAutoScale` chooses a build mode from which axis ends may move. `AdjustMajorUnit` then
 * steps the unit up or down based on tick spacing versus label height, and `BuildTickValues2`
 * regenerates the ticks in place. The results are copied back to the axis.
 * `PopulateCategoryLabels` sends scatter and bubble axes to value layout and date-like categories
 * to `PopulateDateAxisLabels`, and gives all other categories 1-based index positions.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace Charting6 {
	using Maths = cok;
	using CategoryItems = bem;
	internal partial struct AxisHelper {
		/// <summary>
		/// True only for the fourteen 100%-stacked column, bar, line, area, cylinder, cone and
		/// pyramid types listed; every other type returns false.
		/// </summary>
		internal static bool IsDateScaleType(Stacking.ChartType chartType) {
			switch (chartType) {
			case Stacking.ChartType.ColumnStacked100:
			case Stacking.ChartType.BarStacked100:
			case Stacking.ChartType.LineStacked100:
			case Stacking.ChartType.LineMarkersStacked100:
			case Stacking.ChartType.AreaStacked100:
			case Stacking.ChartType.Area3DStacked100:
			case Stacking.ChartType.Column3DStacked100:
			case Stacking.ChartType.Bar3DStacked100:
			case Stacking.ChartType.CylinderColumnStacked100:
			case Stacking.ChartType.CylinderBarStacked100:
			case Stacking.ChartType.ConeColumnStacked100:
			case Stacking.ChartType.ConeBarStacked100:
			case Stacking.ChartType.PyramidColumnStacked100:
			case Stacking.ChartType.PyramidBarStacked100:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True for the five XY scatter variants and the two bubble types; `PopulateCategoryLabels`
		/// uses it to lay such axes out as value axes instead of category axes.
		/// </summary>
		internal static bool IsBarLikeType(Stacking.ChartType chartType) {
			switch (chartType) {
			case Stacking.ChartType.XYScatter:
			case Stacking.ChartType.XYScatterLines:
			case Stacking.ChartType.XYScatterSmooth:
			case Stacking.ChartType.XYScatterSmoothNoMarkers:
			case Stacking.ChartType.XYScatterLinesNoMarkers:
			case Stacking.ChartType.Bubble:
			case Stacking.ChartType.Bubble3DEffect:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True only for `XYScatter` and `XYScatterLines`; `ComputeAxisRange` then allows 10 ticks
		/// instead of 11 before stepping the unit up.
		/// </summary>
		private static bool IsColumnType(Stacking.ChartType chartType) {
			if (chartType != Stacking.ChartType.XYScatterLines && chartType != Stacking.ChartType.XYScatter)
				return false;
			else
				return true;
		}

		/// <summary>
		/// True only for `ColumnStacked` and `BarStacked`.
		/// </summary>
		private static bool IsPieType(Stacking.ChartType chartType) {
			switch (chartType) {
			case Stacking.ChartType.ColumnStacked:
			case Stacking.ChartType.BarStacked:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Estimates the tick span from the data and tunes only `majorUnit`; `rangeMin` and
		/// `rangeMax` stay local. Direction 1 fixes the top at `dataMax` and walks down, direction
		/// 2 fixes the bottom at `dataMin` and walks up, and any other value walks both ways from
		/// zero.
		/// </summary>
		internal static void ComputeAxisRange(Charting18.Axis axis, double dataMin, double dataMax, ref double majorUnit, int direction, double maxLimit, double minLimit, bool adjustMax, bool adjustMin) {
			double rangeMin = dataMin;
			double rangeMax = dataMax;
			// Decimal places of the unit, used to round each step so repeated subtraction does not
			// accumulate floating drift.
			int decimals = Maths.MathHelper.GetDecimals(majorUnit);
			// Downward walk from `dataMax`. Example with `dataMin` 3, `dataMax` 47 and unit 10:
			// the values 47, 37, 27, 17, 7 and -3 are visited. -3 still qualifies because 3 - (-3)
			// < 10, and -13 stops the loop, so `rangeMin` ends at -3.
			if (direction == 1) {
				double value = dataMax;
				if (!axis.IsTitleShown()) {
					rangeMin = axis.MinValue;
				} else {
					while (value >= dataMin || dataMin - value < majorUnit) {
						value = Maths.MathHelper.Round(value, decimals);
						rangeMin = value;
						value = Maths.MathHelper.Subtract(value, majorUnit);
					}
					// Adds one more unit below when `rangeMin` is nonzero, `minLimit` is within
					// one unit of it, and `minLimit` lies past 20/21 of the way from `dataMax` to
					// `rangeMin`. Example: (-1 - 47) / (-3 - 47) = 0.96, so `rangeMin` becomes
					// -13.
					if ((!(Maths.MathHelper.Subtract(minLimit, rangeMin) > majorUnit) || rangeMin == 0.0) && (minLimit - dataMax) / (rangeMin - dataMax) > 0.9523809523809523 && rangeMin != 0.0)
						rangeMin = Maths.MathHelper.Round(rangeMin - majorUnit, decimals);
				}
			} else if (direction == 2) {
				// Mirror of the downward walk: steps up from `dataMin` until the value is past
				// `dataMax` by at least one unit, unless the axis maximum is fixed.
				double value = dataMin;
				if (!axis.IsMaxAuto()) {
					rangeMax = axis.MaxValue;
				} else {
					while (value <= dataMax || value < dataMax + majorUnit) {
						value = Maths.MathHelper.Round(value, decimals);
						rangeMax = value;
						value = Maths.MathHelper.Add(value, majorUnit);
					}
					// Same 20/21 rule as the lower bound, applied to `maxLimit` and `rangeMax`,
					// adding one extra unit above.
					if ((!(Maths.MathHelper.Subtract(rangeMax, maxLimit) > majorUnit) || rangeMax == 0.0) && (maxLimit - dataMin) / (rangeMax - dataMin) > 0.9523809523809523 && rangeMax != 0.0)
						rangeMax = Maths.MathHelper.Round(rangeMax + majorUnit, decimals);
				}
			} else {
				// Both ends are walked out from zero, so zero always falls on a step of the unit.
				double value = 0.0;
				if (!axis.IsTitleShown()) {
					rangeMin = axis.MinValue;
				} else {
					while (value >= dataMin || dataMin - value < majorUnit) {
						value = Maths.MathHelper.Round(value, decimals);
						rangeMin = value;
						value = Maths.MathHelper.Subtract(value, majorUnit);
					}
					if ((!(Maths.MathHelper.Subtract(minLimit, rangeMin) > majorUnit) || rangeMin == 0.0) && (minLimit - dataMax) / (rangeMin - dataMax) > 0.9523809523809523 && rangeMin != 0.0)
						rangeMin = Maths.MathHelper.Round(rangeMin - majorUnit, decimals);
				}
				value = 0.0;
				if (!axis.IsMaxAuto()) {
					rangeMax = axis.MaxValue;
				} else {
					while (value <= dataMax || value < dataMax + majorUnit) {
						value = Maths.MathHelper.Round(value, decimals);
						rangeMax = value;
						value = Maths.MathHelper.Add(value, majorUnit);
					}
					if ((!(Maths.MathHelper.Subtract(rangeMax, maxLimit) > majorUnit) || rangeMax == 0.0) && (maxLimit - dataMin) / (rangeMax - dataMin) > 0.9523809523809523 && rangeMax != 0.0)
						rangeMax = Maths.MathHelper.Round(rangeMax + majorUnit, decimals);
				}
			}
			// The original unit is kept so that a step-down giving more than ten intervals can be
			// undone.
			double savedUnit = majorUnit;
			// Example: a span of -10 to 60 with unit 5 gives 14 intervals, which is at least 11,
			// so the unit is stepped up and the method returns at once.
			double tickCount = (rangeMax - rangeMin) / majorUnit;
			int maxTicks = IsColumnType(axis.GetScaleInfo().Type) ? 10 : 11;
			if (tickCount >= (double)maxTicks) {
				StepUpNiceValue(ref majorUnit);
				return;
			}
			// With few enough intervals, a finer unit is tried and kept only if the span still
			// fits in ten of them.
			StepDownNiceValue(ref majorUnit);
			if (rangeMax - rangeMin > 10.0 * majorUnit)
				majorUnit = savedUnit;
		}

		/// <summary>
		/// Re-derives ticks, ends and units for an auto-scaled axis. `adjustMax` and `adjustMin`
		/// say whether each end may move, and the tick list is expected in descending order: index
		/// 0 is the top.
		/// </summary>
		internal static void ApplyAutoScale(Charting18.Axis axis, double dataMax, double dataMin, Stacking.ChartType chartType, float axisLength, bool autoScale, SeriesModel.Series2 series, bool adjustMax, bool adjustMin, bool enabled) {
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			ArrayList ticks = axis.gridLines;
			// With hidden tick labels, or two or fewer gridlines, there is nothing to rescale.
			if (axis.TickLabelPosition == boz.TickLabelPosition.None || ticks.Count <= 2)
				return;
			// All-zero data gets a fixed 0 to 1 range, and both ends are locked so the later
			// passes keep it.
			if (dataMax == 0.0 && dataMin == 0.0) {
				dataMax = 1.0;
				axis.MaxValue = 1.0;
				axis.MinValue = 0.0;
				adjustMax = false;
				adjustMin = false;
			}
			// Both flags must be set for any further rescaling; the all-zero default above still
			// applies when they are not.
			if (!(autoScale & enabled))
				return;
			bool isPercent = false;
			// Percent handling is chosen by the passed chart type for `LineStacked100` and
			// `AreaStacked100`, and otherwise by the area's own type.
			switch (chartType) {
			case Stacking.ChartType.LineStacked100:
			case Stacking.ChartType.AreaStacked100:
				isPercent = true;
				break;
			default:
				if (area.Type == Stacking.ChartType.Area3DStacked100 || area.Type == Stacking.ChartType.LineMarkersStacked100) {
					isPercent = true;
					break;
				}
				break;
			}
			// Data reaching exactly ±100 on a percent axis pins that end to ±100.
			if (isPercent) {
				if (dataMax == 100.0 && adjustMax)
					axis.MaxValue = 100.0;
				if (dataMin == -100.0 && adjustMin)
					axis.MinValue = -100.0;
			}
			// Mode 1 keeps the top tick and rebuilds downward, mode 2 keeps the bottom tick and
			// rebuilds upward, and mode 3 rebuilds both ways from zero. If both ends may move, a
			// zero end turns mode 3 into a one-sided mode; a fixed maximum with a movable minimum
			// gives mode 1, and any other case gives mode 2.
			int mode = 1;
			double lastTick = (double)axis.gridLines[axis.gridLines.Count - 1];
			double firstTick = (double)axis.gridLines[0];
			if (adjustMax && adjustMin) {
				mode = 3;
				if (lastTick == 0.0)
					mode = 2;
				if (firstTick == 0.0)
					mode = 1;
			} else if (!adjustMax && adjustMin)
				mode = 1;
			else
				mode = 2;
			double majorUnit = axis.MajorUnit;
			AxisHelper.AdjustMajorUnit(ref majorUnit, axis, series, axisLength, mode, lastTick, firstTick, dataMax, dataMin, adjustMax, adjustMin, isPercent);
			// `AdjustMajorUnit` may have cleared and rebuilt `ticks` (it is the axis's own
			// gridLines list), so its size is checked again before it is indexed.
			if (ticks.Count < 2)
				return;
			// Ticks run from high to low, so the first one becomes the maximum and the last one
			// the minimum.
			axis.MaxValue = (double)ticks[0];
			axis.MinValue = (double)ticks[ticks.Count - 1];
			axis.MajorUnit = majorUnit;
			if (!axis.IsMinorUnitAuto())
				return;
			// An automatic minor unit is a fifth of the major unit.
			axis.MinorUnit = axis.MajorUnit / 5.0;
		}

		/// <summary>
		/// Tunes the unit from the space between gridlines. Example: an axis length of 300 with 11
		/// gridlines gives a spacing of 30; with labels 12 high the ratio is 2.5, below 3, so the
		/// unit is stepped up, the ticks are rebuilt and the check repeats on the new list.
		/// </summary>
		private static void AdjustMajorUnit(ref double majorUnit, Charting18.Axis axis, SeriesModel.Series2 series, float axisLength, int mode, double lastTick, double firstTick, double dataMax, double dataMin, bool adjustMax, bool adjustMin, bool isPercent) {
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			ArrayList ticks = axis.gridLines;
			if (axis.TickLabelPosition == boz.TickLabelPosition.None || ticks.Count <= 2)
				return;
			float labelHeight = axis.GetTickLabels().GetHeight();
			// Pixel distance between adjacent gridlines along the axis.
			float spacing = axisLength / (float)(axis.gridLines.Count - 1);
			// Very roomy spacing (more than 9 label heights) on a category area, or with an end
			// locked, tries a finer unit.
			if (spacing / labelHeight > 9f && (AxisHelper.IsCategoryType(area) || !adjustMax || !adjustMin)) {
				AxisHelper.StepDownNiceValue(ref majorUnit);
				// If the finer unit would split the current top-to-bottom span into more than 11
				// steps, the coarser unit is restored and the ticks are left as they were.
				if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11.0 * majorUnit) {
					AxisHelper.StepUpNiceValue(ref majorUnit);
					return;
				}
				double step = majorUnit;
				AxisHelper.BuildTickValues2(axis, mode, step, lastTick, firstTick, ticks, dataMax, dataMin, adjustMax, adjustMin, isPercent);
				return;
			}
			// Crowded labels: coarsen, rebuild, then recurse. Recursion ends once the spacing
			// ratio reaches 3 or the rebuilt list has two or fewer entries.
			if (spacing / labelHeight < 3f) {
				AxisHelper.StepUpNiceValue(ref majorUnit);
				double step = majorUnit;
				AxisHelper.BuildTickValues2(axis, mode, step, lastTick, firstTick, ticks, dataMax, dataMin, adjustMax, adjustMin, isPercent);
				AxisHelper.AdjustMajorUnit(ref majorUnit, axis, series, axisLength, mode, lastTick, firstTick, dataMax, dataMin, adjustMax, adjustMin, isPercent);
			}
		}

		/// <summary>
		/// Refills `ticks` in place with a descending list spaced by `step`. `firstTick` is the old
		/// top and `lastTick` the old bottom, and the 20/21 ratio tests decide whether to drop or
		/// add one tick at the end that may move.
		/// </summary>
		private static void BuildTickValues2(Charting18.Axis axis, int mode, double step, double lastTick, double firstTick, ArrayList ticks, double dataMax, double dataMin, bool adjustMax, bool adjustMin, bool isPercent) {
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			AxisHelper.IsCategoryType(axis.GetScaleInfo());
			Convert.ToChar((object)NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			// `ticks` is the axis's gridLines list, so clearing it also changes what the axis
			// sees.
			ticks.Clear();
			if (mode == 1) {
				double value = firstTick;
				int decimals = Maths.MathHelper.GetDecimals(step);
				// Walks down from the old top, one step past the old bottom at most. When the
				// minimum is locked, values below it are replaced by the minimum itself.
				while (value >= lastTick || lastTick - value < step) {
					value = Maths.MathHelper.Round(value, decimals);
					if (!adjustMin && value < axis.MinValue)
						ticks.Add((object)axis.MinValue);
					else
						ticks.Add((object)value);
					value -= step;
				}
				if (adjustMin) {
					// This sentinel is used only when the walk added nothing.
					double lastValue = 2147483647.0;
					if (ticks.Count > 0)
						lastValue = (double)ticks[ticks.Count - 1];
					// A bottom tick more than a step below the data minimum is removed unless the
					// data reaches past 20/21 of the span to the next-higher tick. A bottom tick
					// close to the data gains one more tick below when the data nearly fills the
					// span.
					if (dataMin - lastValue > step && lastValue != 0.0) {
						lastValue += step;
						if ((dataMin - firstTick) / (lastValue - firstTick) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					} else if ((dataMin - firstTick) / (lastValue - firstTick) > 0.9523809523809523 && lastValue != 0.0) {
						value = Maths.MathHelper.Round(lastValue - step, decimals);
						ticks.Add((object)value);
					}
				}
			} else if (mode == 2) {
				double value = lastTick;
				int decimals = Maths.MathHelper.GetDecimals(step);
				// Mirror of mode 1: walks up from the old bottom, clamping to the maximum when the
				// maximum is locked, then trims or extends the top.
				while (value <= firstTick || value < firstTick + step) {
					value = Maths.MathHelper.Round(value, decimals);
					if (!adjustMax && value > axis.MaxValue)
						ticks.Add((object)axis.MaxValue);
					else
						ticks.Add((object)value);
					value += step;
				}
				if (adjustMax) {
					double lastValue = -2147483648.0;
					if (ticks.Count > 0)
						lastValue = (double)ticks[ticks.Count - 1];
					if (lastValue - dataMax > step && lastValue != 0.0) {
						lastValue -= step;
						if ((dataMax - lastTick) / (lastValue - lastTick) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					} else if ((dataMax - lastTick) / (lastValue - lastTick) > 0.9523809523809523 && lastValue != 0.0) {
						value = Maths.MathHelper.Round(lastValue + step, decimals);
						ticks.Add((object)value);
					}
				}
				// The upward walk produced ascending values; reversing restores the descending
				// order the callers index by.
				ticks.Reverse();
			} else {
				double value = 0.0;
				int decimals = Maths.MathHelper.GetDecimals(step);
				// Positive half of mode 3: from 0 up to one step beyond the old top. Unlike modes
				// 1 and 2, the trim tests here measure against the opposite data bound, with no
				// zero guard.
				while (value <= firstTick || value - firstTick < step) {
					value = Maths.MathHelper.Round(value, decimals);
					ticks.Add((object)value);
					value += step;
				}
				if (adjustMax) {
					double lastValue = -2147483648.0;
					if (ticks.Count > 0)
						lastValue = (double)ticks[ticks.Count - 1];
					if (lastValue - dataMax > step) {
						lastValue -= step;
						if ((dataMax - dataMin) / (lastValue - dataMin) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					} else if ((dataMax - dataMin) / (lastValue - dataMin) > 0.9523809523809523) {
						value = Maths.MathHelper.Round(lastValue + step, decimals);
						ticks.Add((object)value);
					}
				}
				// After reversal the list runs from the top down to 0, so the negative values
				// walked below can simply be appended.
				ticks.Reverse();
				// Starts one step below zero so that 0 is not added twice.
				value = 0.0 - step;
				while (value >= lastTick || lastTick - value < step) {
					value = Maths.MathHelper.Round(value, decimals);
					ticks.Add((object)value);
					value -= step;
				}
				if (adjustMin) {
					double lastValue = 2147483647.0;
					if (ticks.Count > 0)
						lastValue = (double)ticks[ticks.Count - 1];
					// Same drop-or-extend rule for the bottom end, measured against `dataMax`.
					if (dataMin - lastValue > step) {
						lastValue += step;
						if ((dataMin - dataMax) / (lastValue - dataMax) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					} else if ((dataMin - dataMax) / (lastValue - dataMax) > 0.9523809523809523) {
						value = Maths.MathHelper.Round(lastValue - step, decimals);
						ticks.Add((object)value);
					}
				}
			}
			// With fewer than two ticks, the end-trimming below is skipped.
			if (ticks.Count < 2)
				return;
			// On percent or category areas, a nonzero top tick a full step above the data is
			// removed when the top may move, provided more than three ticks remain before removal.
			if ((isPercent || AxisHelper.IsCategoryType(area)) && (double)ticks[0] >= dataMax + step && (double)ticks[0] != 0.0) {
				if (adjustMax && ticks.Count > 3)
					ticks.RemoveAt(0);
			}
			// Same rule for a nonzero bottom tick a full step below the data minimum.
			if ((isPercent || AxisHelper.IsCategoryType(area)) && (double)ticks[ticks.Count - 1] <= dataMin - step && (double)ticks[ticks.Count - 1] != 0.0) {
				if (adjustMin && ticks.Count > 3)
					ticks.RemoveAt(ticks.Count - 1);
			}
		}

		/// <summary>
		/// Fills `labels` for a category-positioned axis and rewrites point X values so the points
		/// line up with those labels. Scatter and bubble types on an axis not yet rendered are laid
		/// out as value axes instead.
		/// </summary>
		internal static void PopulateCategoryLabels(Graphics2.RenderContext context, Charting18.Axis axis, ArrayList labels, Rectangle bounds, Stacking.ChartType chartType, SeriesList.SeriesCollection series, bool redraw) {
			labels.Clear();
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			// Length of the longest series; it caps how many category labels are produced.
			int pointCount = AxisHelper.GetMaxPointCount(series.GetSeriesList());
			if (AxisHelper.IsBarLikeType(chartType) && !axis.isRendered) {
				double minValue;
				double maxValue;
				AxisHelper.ComputeDataRange(series.GetSeriesList(), out minValue, out maxValue, axis);
				// An `XYScatter` with an all-zero data range gets a unit of 1.
				if (chartType == Stacking.ChartType.XYScatter && minValue == 0.0 && maxValue == 0.0)
					axis.MajorUnit = 1.0;
				// Each series is measured on its own. A series whose X range is all zero gets X
				// values 1, 2, 3, … so it can still be laid out on a value axis.
				for (int index = 0; index < series.Count; ++index) {
					SeriesModel.Series2 item = series.GetSeries(index);
					double itemMin = 0.0;
					double itemMax = 0.0;
					SeriesList.SeriesCollection single = new SeriesList.SeriesCollection(area);
					single.AddSeries(item);
					AxisHelper.ComputeDataRange(single.GetSeriesList(), out itemMin, out itemMax, axis);
					if (itemMin == 0.0 && itemMax == 0.0) {
						PointStore.DataPointCollection points = item.GetPoints();
						for (int key = 0; key < points.Count; ++key)
							points[key].XValue = (double)(key + 1);
					}
				}
				axis.IsMaxAuto();
				axis.IsTitleShown();
				// The range is computed again after the X rewrite above, so that it reflects the
				// new positions.
				bool b = AxisHelper.ComputeDataRange(series.GetSeriesList(), out minValue, out maxValue, axis);
				AxisHelper.LayoutValueAxis(context, axis, maxValue, minValue, b, labels, chartType, bounds, true, series.GetSeries(0));
			} else {
				SeriesList.SeriesCollection scatterSeries = new SeriesList.SeriesCollection(area);
				SeriesList.SeriesCollection otherSeries = new SeriesList.SeriesCollection(area);
				double maxValue = 0.0;
				// On a rendered axis, `XYScatterSmooth` series are separated out. Their rounded-up
				// maximum can extend the index labels further down, and a matching number format
				// hands the whole axis to value layout.
				if (axis.isRendered) {
					foreach (SeriesModel.Series2 item in series)
						if (item.GetChartType() == Stacking.ChartType.XYScatterSmooth)
							scatterSeries.AddSeries(item);
						else
							otherSeries.AddSeries(item);
					axis.IsMaxAuto();
					axis.IsTitleShown();
					double minValue;
					bool b = AxisHelper.ComputeDataRange(scatterSeries.GetSeriesList(), out minValue, out maxValue, axis);
					maxValue = Math.Ceiling(maxValue);
					if (axis.GetNumberFormat() == Config2.FeatureFlags.GetString(244394)) {
						AxisHelper.LayoutValueAxis(context, axis, maxValue, minValue, b, labels, Stacking.ChartType.XYScatterSmooth, bounds, true, scatterSeries.GetSeries(0));
						return;
					}
				} else
					otherSeries = series;
				// Category type is settled first because it decides between date labels and plain
				// index labels.
				AxisHelper.UpdateCategoryType(axis);
				if (axis.CategoryType == Categories.AxisCategoryType.TimeScale) {
					AxisHelper.PopulateDateAxisLabels(context, axis, bounds, chartType, otherSeries, redraw);
				} else {
					// The label list depends on the axis orientation: primary labels for the
					// category orientation, secondary otherwise.
					ArrayList items = axis.GetAxisType() != aci.AxisOrientation.Category ? area.GetCategories().GetSecondaryLabels() : area.GetCategories().GetPrimaryLabels();
					if (items.Count > 0) {
						bool isText = AxisHelper.AreLabelsText(items);
						// Only labels that are auto-positioned, in a list with no null or string
						// values, are formatted as dates through the evaluator. Every other label
						// keeps its raw value.
						for (int index = 0; index < items.Count && index < pointCount; ++index) {
							Charting.LabelItems.LabelItem item = (Charting.LabelItems.LabelItem)items[index];
							if (item.GetAutoPosition() && !isText) {
								DateTime dateTime = Maths.MathHelper.ToDateTime(Convert.ToDouble(item.GetValue()), area.UsesOADate());
								string str = Evaluation.ExpressionEvaluator.EvaluateFormula(area.GetFormatContext(), (object)dateTime, item.GetText());
								labels.Add((object)str);
							} else
								labels.Add(item.GetValue());
						}
						// Points are placed at 1-based indexes, matching the label positions.
						for (int index = 0; index < otherSeries.Count; ++index) {
							SeriesModel.Series2 item = otherSeries.GetSeries(index);
							for (int key = 0; key < item.GetPoints().Count; ++key)
								item.GetPoints().GetPoint(key).XValue = (double)(key + 1);
						}
					} else if (chartType == Stacking.ChartType.Radar) {
						for (int index = 1; index <= otherSeries[0].Points.Count; ++index) {
							labels.Add((object)Convert.ToDouble(index));
							Charting.LabelItems.LabelItem item = new Charting.LabelItems.LabelItem(null, (object)index);
							items.Add((object)item);
						}
					} else {
						for (int index = 1; index <= pointCount; ++index) {
							labels.Add((object)Convert.ToDouble(index));
							Charting.LabelItems.LabelItem item = new Charting.LabelItems.LabelItem(null, (object)index);
							items.Add((object)item);
						}
						// On a rendered axis the index labels continue up to the scatter maximum,
						// so wider scatter data still has labels.
						if (axis.isRendered) {
							for (int index = pointCount + 1; (double)index <= maxValue; ++index) {
								labels.Add((object)Convert.ToDouble(index));
								Charting.LabelItems.LabelItem item = new Charting.LabelItems.LabelItem(null, (object)index);
								items.Add((object)item);
							}
						}
						for (int index1 = 0; index1 < otherSeries.Count; ++index1) {
							SeriesModel.Series2 item = otherSeries.GetSeries(index1);
							for (int index2 = 0; index2 < item.GetPoints().Count; ++index2)
								item.GetPoints().GetPoint(index2).XValue = (double)(index2 + 1);
						}
					}
					// The index range always starts at 1. The end is the point count, or the
					// scatter maximum on a rendered axis when that is larger.
					if (axis.isRendered) {
						axis.MinValue = 1.0;
						axis.MaxValue = maxValue > (double)pointCount ? maxValue : (double)pointCount;
					} else {
						axis.MinValue = 1.0;
						axis.MaxValue = (double)pointCount;
					}
					// One category per major tick; minor ticks fall halfway between them.
					axis.MajorUnit = 1.0;
					axis.MinorUnit = axis.MajorUnit / 2.0;
				}
			}
		}

		/// <summary>
		/// True as soon as any item's value is null or a string. An empty list returns false.
		/// </summary>
		private static bool AreLabelsText(ArrayList items) {
			for (int index = 0; index < items.Count; ++index) {
				Charting.LabelItems.LabelItem item = (Charting.LabelItems.LabelItem)items[index];
				if (item.GetValue() == null || Type.GetTypeCode(item.GetValue().GetType()) == TypeCode.String)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves an Automatic category type to TimeScale when the labels look like dates. It
		/// demotes any non-Automatic type to Category when they do not. Multi-level or empty label
		/// sets leave the type unchanged.
		/// </summary>
		private static void UpdateCategoryType(Charting18.Axis axis) {
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			ArrayList labels;
			ArrayList[] levels;
			if (axis.GetAxisType() == aci.AxisOrientation.Category) {
				labels = area.GetCategories().GetPrimaryLabels();
				levels = area.GetCategories().GetPrimaryLevels();
			} else {
				labels = area.GetCategories().GetSecondaryLabels();
				levels = area.GetCategories().GetSecondaryLevels();
			}
			if (levels != null || labels.Count == 0)
				return;
			bool hasDates = AxisHelper.HasDateLabels(labels, axis.CategoryType);
			if (axis.CategoryType == Categories.AxisCategoryType.Automatic) {
				if (!hasDates)
					return;
				axis.CategoryType = Categories.AxisCategoryType.TimeScale;
			} else if (!hasDates && labels.Count > 0)
				axis.CategoryType = Categories.AxisCategoryType.Category;
		}

		/// <summary>
		/// Lower-cases the format text and checks it for configured substrings: either of the first
		/// two is enough, while the third counts only if neither of the last two appears.
		/// </summary>
		private static bool IsDateFormatText(string str) {
			if (str == null)
				return false;
			str = str.ToLower();
			if (str.IndexOf(Config2.FeatureFlags.GetString(244408)) != -1 || str.IndexOf(Config2.FeatureFlags.GetString(244414)) != -1)
				return true;
			return str.IndexOf(Config2.FeatureFlags.GetString(244420)) != -1 && str.IndexOf(Config2.FeatureFlags.GetString(244426)) == -1 && str.IndexOf(Config2.FeatureFlags.GetString(244432)) == -1;
		}

		/// <summary>
		/// Category type always rules out a date axis, as do multi-level labels. Automatic needs
		/// date labels; any other type also accepts an empty label list.
		/// </summary>
		private static bool CanUseDateAxis(Charting18.Axis axis) {
			if (axis.CategoryType == Categories.AxisCategoryType.Category)
				return false;
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			ArrayList labels;
			ArrayList[] levels;
			if (axis.GetAxisType() == aci.AxisOrientation.Category) {
				labels = area.GetCategories().GetPrimaryLabels();
				levels = area.GetCategories().GetPrimaryLevels();
			} else {
				labels = area.GetCategories().GetSecondaryLabels();
				levels = area.GetCategories().GetSecondaryLevels();
			}
			if (levels != null)
				return false;
			bool hasDates = AxisHelper.HasDateLabels(labels, axis.CategoryType);
			if (axis.CategoryType == Categories.AxisCategoryType.Automatic)
				return hasDates;
			return hasDates || labels.Count <= 0;
		}

		/// <summary>
		/// Date labels need either a first label that is auto-positioned with date-like format
		/// text, or an explicit TimeScale type. Then every label that is not dirty and whose value
		/// does not match the configured text must hold a Boolean, Int32, Double or DateTime, and
		/// at least one such label must exist.
		/// </summary>
		private static bool HasDateLabels(ArrayList labels, Categories.AxisCategoryType categoryType) {
			if (labels.Count > 0) {
				Charting.LabelItems.LabelItem first = (Charting.LabelItems.LabelItem)labels[0];
				if (first.GetAutoPosition() && AxisHelper.IsDateFormatText(first.GetText()) || categoryType == Categories.AxisCategoryType.TimeScale) {
					bool allValid = true;
					bool allBlank = true;
					for (int index = 0; index < labels.Count; ++index) {
						Charting.LabelItems.LabelItem item = (Charting.LabelItems.LabelItem)labels[index];
						if (!item.GetDirty() && (item.GetValue() == null || !item.GetValue().ToString().Equals(Config2.FeatureFlags.GetString(244438)))) {
							allBlank = false;
							if (item.GetValue() == null || item.GetValue().Equals((object)"")) {
								allValid = false;
								break;
							}
							TypeCode typeCode = Type.GetTypeCode(item.GetValue().GetType());
							if (typeCode != TypeCode.Boolean && typeCode != TypeCode.Int32 && typeCode != TypeCode.Double && typeCode != TypeCode.DateTime) {
								allValid = false;
								break;
							}
						}
					}
					if (allValid && !allBlank)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only for the plain, stacked and 100%-stacked line and line-with-markers types.
		/// </summary>
		private static bool IsStockType(Stacking.ChartType chartType) {
			switch (chartType) {
			case Stacking.ChartType.Line:
			case Stacking.ChartType.LineStacked:
			case Stacking.ChartType.LineStacked100:
			case Stacking.ChartType.LineMarkers:
			case Stacking.ChartType.LineMarkersStacked:
			case Stacking.ChartType.LineMarkersStacked100:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Builds a date axis. Category values become integer day numbers, points take those
		/// numbers as X values, the ends snap to base-unit starts, and the gridlines are rebuilt as
		/// boxed ints stepped by date units.
		/// </summary>
		private static void PopulateDateAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis, Rectangle bounds, Stacking.ChartType chartType, SeriesList.SeriesCollection series, bool redraw) {
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			ArrayList ticks = axis.gridLines;
			ArrayList items = axis.GetAxisType() != aci.AxisOrientation.Category ? area.GetCategories().GetSecondaryLabels() : area.GetCategories().GetPrimaryLabels();
			int pointCount = AxisHelper.GetMaxPointCount(series.GetSeriesList());
			bool useIndexes = false;
			if (items.Count == 0)
				useIndexes = true;
			ArrayList values = new ArrayList();
			if (items.Count > 0) {
				// Surplus labels beyond the longest series are removed from the shared category
				// list.
				while (items.Count > pointCount)
					items.RemoveAt(items.Count - 1);
				for (int index = 0; index < items.Count; ++index) {
					CategoryItems.CategoryItem item = (CategoryItems.CategoryItem)items[index];
					// Items with the configured value are removed, and the index is decremented so
					// the next item is not skipped.
					if (item.GetValue() != null && item.GetValue().ToString().Equals(Config2.FeatureFlags.GetString(244450))) {
						items.RemoveAt(index);
						--index;
					} else {
						int value = AxisHelper.ToAxisValue(item.GetValue(), axis.GetScaleInfo().UsesOADate());
						if (value >= 0)
							values.Add((object)value);
						else if (!item.GetDirty()) {
							useIndexes = true;
							values.Clear();
							items.Clear();
							break;
						}
					}
				}
			}
			if (useIndexes) {
				string format = "";
				// The hidden generated labels carry a format picked by the base unit: days,
				// months, or anything else.
				if (axis.BaseUnitScale == Units.DateUnit.Days)
					format = Config2.FeatureFlags.GetString(244462);
				else if (axis.BaseUnitScale == Units.DateUnit.Months)
					format = Config2.FeatureFlags.GetString(244482);
				else
					format = Config2.FeatureFlags.GetString(244498);
				for (int index = 1; index <= pointCount; ++index) {
					Charting.LabelItems.LabelItem item = new Charting.LabelItems.LabelItem(null, (object)index);
					item.SetVisible(false);
					item.SetText(format);
					items.Add((object)item);
					values.Add((object)index);
				}
			}
			// Each point whose index has a label takes that label's axis number as its X value;
			// points past the label count are left unchanged.
			for (int index1 = 0; index1 < series.Count; ++index1) {
				SeriesModel.Series2 item = series.GetSeries(index1);
				for (int index2 = 0; index2 < items.Count; ++index2) {
					DataPoints2.DataPoint point = item.GetPoints().GetPoint(index2);
					if (point != null) {
						Charting.LabelItems.LabelItem label = (Charting.LabelItems.LabelItem)items[index2];
						int value = AxisHelper.ToAxisValue(label.GetValue(), axis.GetScaleInfo().UsesOADate());
						point.XValue = (double)value;
					}
				}
			}
			ArrayList sorted = new ArrayList();
			sorted.AddRange((ICollection)values);
			// Sorting gives the extreme values at each end and puts the gaps in order for
			// `DetermineDateUnit`.
			sorted.Sort();
			if (axis.IsMaxAuto() && sorted.Count > 0)
				axis.MaxValue = (double)Charting22.AxisRenderer.UnitStartNumber(axis.BaseUnitScale, (int)sorted[sorted.Count - 1], area.UsesOADate());
			if (axis.IsTitleShown() && sorted.Count > 0)
				axis.MinValue = (double)Charting22.AxisRenderer.UnitStartNumber(axis.BaseUnitScale, (int)sorted[0], area.UsesOADate());
			// The base unit is derived again only when the axis asks for a refresh.
			if (axis.IsRefreshNeeded()) {
				Units.DateUnit unit = AxisHelper.DetermineDateUnit((IList)sorted, area.UsesOADate());
				axis.BaseUnitScale = unit;
			}
			AxisHelper.AutoScaleAxis(context, axis, bounds, chartType, redraw, useIndexes);
			int minValue = (int)axis.MinValue;
			int maxValue = (int)axis.MaxValue;
			// Ticks start at the minimum and advance by the major unit in date units while they
			// stay at or below the maximum. Example: minimum 100, maximum 130 and ten-day steps
			// give 100, 110, 120, 130.
			ticks.Clear();
			ticks.Add((object)minValue);
			for (int value = Charting22.AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, minValue, area.UsesOADate()); maxValue - value >= 0; value = Charting22.AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, value, area.UsesOADate()))
				ticks.Add((object)value);
		}

		/// <summary>
		/// Expects ascending day numbers. Any gap under 28 days means Days; otherwise any gap under
		/// a year means Months; otherwise Years. Example: Jan 1, Feb 1, Mar 1 have 31- and 28-day
		/// gaps, giving Months. Lists of zero or one entries stay Years.
		/// </summary>
		private static Units.DateUnit DetermineDateUnit(IList list, bool isOAdate) {
			Units.DateUnit unit = Units.DateUnit.Years;
			int days = 28;
			for (int index = 0; index < list.Count - 1; ++index) {
				DateTime dateTime1 = Charting22.AxisRenderer.ToDateTime((int)list[index], isOAdate);
				DateTime dateTime2 = Charting22.AxisRenderer.ToDateTime((int)list[index + 1], isOAdate);
				if (dateTime1.AddDays((double)days) > dateTime2) {
					unit = Units.DateUnit.Days;
					break;
				}
				if (dateTime1.AddYears(1) > dateTime2 && unit == Units.DateUnit.Years)
					unit = Units.DateUnit.Months;
			}
			return unit;
		}

		[Markup2.Flag(true)]
		internal static int ToAxisValue(object o, bool isOAdate) {
			// -10000 is the "no value" result that `PopulateDateAxisLabels` treats as negative,
			// and therefore invalid.
			int val = -10000;
			if (o == null)
				return val;
			switch (Type.GetTypeCode(o.GetType())) {
			case TypeCode.DateTime:
				DateTime dt = Convert.ToDateTime(o);
				// DateTimes go through the renderer's day-number conversion, which depends on
				// whether the area uses OLE Automation dates.
				return Charting22.AxisRenderer.ToDateNumber(dt, isOAdate);
			default:
				return Maths.MathHelper.ToInt32(o, val);
			case TypeCode.Boolean:
			case TypeCode.Int32:
			case TypeCode.Double:
				// `Convert.ToInt32` maps true to 1 and rounds doubles to the nearest integer, with
				// halves going to the even neighbour, so 2.5 becomes 2.
				return Convert.ToInt32(o);
			}
		}
	}
}
