/*
 * Works out a value axis's scale from chart data. Data extents are merged across series groups,
 * rounded to nice bounds and a major step, and expanded into a tick list. The step is then widened
 * until the tick labels fit. ApplyAxisLayout drives the linear path: it fixes degenerate ranges,
 * calls ComputeNiceBounds to choose niceMin, niceMax, step and a generation mode, calls
 * GenerateTickValues, and then loops with MeasureLabelExtent, while logarithmic axes go to
 * ApplyAxisScaling. The tick list is kept largest first, so its first entry becomes MaxValue and
 * its last becomes MinValue. imethod_3 and imethod_5 (read as autoMin and autoMax) decide whether
 * the minimum and maximum come from the data or from the axis itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using acj;
using RenderContext = Graphics2.RenderContext;
using age;
using alf;
using App.Charting;
using App.Charts.Labels;
using Config2;
using ato;
using bgq;
using boz;
using ckl;
using l;
using Stacking;
using TextMeasurement;

namespace Charting11
{
	///<summary>
	///	二维坐标轴工具类，计算相关的坐标轴属性，数目，大小等
	/// </summary>
	internal partial class AxisScaleHelper
	{
		// Returns the value axis that GetVisibleAxis does not pick: the one that takes the shared
		// axis's scale.
		private static Axis GetPrimaryAxis(ChartArea area)
		{
			// When both axes are visible, or both are hidden, the secondary axis is returned.
			Axis mainAxis = area.GetPrimaryValueAxis();
			Axis oppositeAxis = area.GetSecondaryValueAxis();
			if (!mainAxis.IsVisible && oppositeAxis.IsVisible)
				return mainAxis;
			return oppositeAxis;
		}

		/// <summary>
		/// Merges both lists' extents. A side with imethod_3 or imethod_5 false uses the axis's own
		/// value instead, passed through ToLogValue on log axes. Returns true only if every series in both
		/// lists passes method_20. Empty lists count as passing.
		/// </summary>
		internal static bool ComputeAxisRange(ArrayList valueList1, ArrayList valueList2, out double dMinValue, out double dMaxValue, Axis axis)
		{
			// An empty list yields 0 and 0 from GetDataExtents, so it still takes part in the
			// merge: list1 at 5..9 with list2 empty merges to 0..9.
			double minValue1, maxValue1;
			GetDataExtents(valueList1, out minValue1, out maxValue1, axis);
			double minValue2, maxValue2;
			GetDataExtents(valueList2, out minValue2, out maxValue2, axis);
			//最小值
			if (minValue1 < minValue2)
				dMinValue = minValue1;
			else
				dMinValue = minValue2;
			//最大值
			if (maxValue1 < maxValue2)
				dMaxValue = maxValue2;
			else
				dMaxValue = maxValue1;

			// These overrides run after the merge, so a fixed bound replaces the data bound
			// whatever the series hold.
			if (!axis.imethod_3())
				dMinValue = axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
			if (!axis.imethod_5())
				dMaxValue = axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;

			if (AllSeriesHaveValueAxis(valueList1))
				return AllSeriesHaveValueAxis(valueList2);
			return false;
		}

		/// <summary>
		/// Series are split into groups by PartitionSeriesByType, and each group's range comes from
		/// ComputeSeriesRange. The first group seeds the result and later groups only widen it:
		/// groups 3..7 and 5..12 give 3..12. With no groups both outputs stay 0.
		/// </summary>
		internal static void GetDataExtents(ArrayList valueList, out double dMinValue, out double dMaxValue, Axis axis)
		{
			ArrayList groups = PartitionSeriesByType(valueList);
			dMinValue = 0;
			dMaxValue = 0;

			for (int i = 0; i < groups.Count; i++)
			{
				double groupMin, groupMax;
				ComputeSeriesRange((ArrayList)groups[i], out groupMin, out groupMax, axis);
				if (i == 0)
				{
					dMinValue = groupMin;
					dMaxValue = groupMax;
				}
				else
				{
					if (groupMin < dMinValue)
						dMinValue = groupMin;
					if (groupMax > dMaxValue)
						dMaxValue = groupMax;
				}
			}
		}

		/// <summary>
		/// Copies the tick set, both bounds and both units together with their unit scales, so the
		/// target draws the same scale as the source.
		/// </summary>
		private static void CopyScaleSettings(Axis target, Axis source)
		{
			target.ynv = source.ynv;
			target.MaxValue = source.MaxValue;
			target.MinValue = source.MinValue;
			target.MajorUnitScale = source.MajorUnitScale;
			target.MajorUnit = source.MajorUnit;
			target.MinorUnitScale = source.MinorUnitScale;
			target.MinorUnit = source.MinorUnit;
		}

		/// <summary>
		/// Stores the current ticks, bounds and units in yni through ynm. The unit scale settings
		/// are not part of the saved state.
		/// </summary>
		private static void SaveScaleState(Axis axis)
		{
			axis.yni = axis.ynv;
			axis.ynj = axis.MaxValue;
			axis.ynk = axis.MinValue;
			axis.ynl = axis.MajorUnit;
			axis.ynm = axis.MinorUnit;
		}

		/// <summary>
		/// Checks every series without stopping early; an empty list returns true.
		/// </summary>
		private static bool AllSeriesHaveValueAxis(IList seriesList)
		{
			bool result = true;
			foreach (ChartSeries series in seriesList)
			{
				if (!series.HasValueAxis())
					result = false;
			}
			return result;
		}

		/// <summary>
		/// Same scan as AllSeriesHaveValueAxis but uses HasCategoryAxis; an empty list returns
		/// true.
		/// </summary>
		private static bool AllSeriesHaveCategoryAxis(IList seriesList)
		{
			bool result = true;
			foreach (ChartSeries series in seriesList)
			{
				if (!series.HasCategoryAxis())
					result = false;
			}
			return result;
		}

		internal static void ApplyAxisLayout(RenderContext context, Axis axis, double maxValue, double minValue, bool addHeadroom, ArrayList ticks, ChartType chartType, Rectangle bounds, bool horizontal, ChartSeries series)
		{
			// Logarithmic axes skip all of the nice rounding below and are laid out by
			// ApplyAxisScaling alone.
			if (axis.IsLogarithmic)
			{
				ApplyAxisScaling(context, axis, maxValue, minValue, ticks, chartType, bounds, horizontal, series);
				return;
			}
			// originalMax and originalMin keep the data extents before any adjustment.
			// GenerateTickValues later compares the outer ticks with them to decide whether to add
			// or drop an end tick.
			double originalMax = maxValue;
			double originalMin = minValue;
			ChartArea area = axis.GetChartArea();
			// isPercent is true only for the Stacked100 chart types listed in IsTimeScaleType.
			bool isPercent = IsTimeScaleType(chartType);
			// All-zero data gets a 0..1.2 axis, or 0..1 for stacked, Stacked100 or pie-like types,
			// IsSeriesIsolated areas, or when no headroom is asked for.
			if (maxValue == minValue && maxValue == 0)
			{
				double upper = 1.2;
				if (IsCountableType(chartType) || isPercent || axis.GetChartArea().IsSeriesIsolated() || IsPieLikeType(chartType) || !addHeadroom)
					upper = 1;
				axis.MaxValue = upper;
				maxValue = upper;
				originalMax = upper;
				axis.MinValue = 0;
				// A percent axis without its own label format gets the format from
				// FeatureFlags.atbh(239640) and stops following the source format.
				if (isPercent && axis.TickLabels.imethod_0() == "")
				{
					axis.TickLabels.imethod_1(FeatureFlags.atbh(239640));
					axis.TickLabels.LinkedSource = false;
				}
			}
			else if (maxValue <= minValue)
			{
				// With an empty or inverted range and only one automatic side, that side moves one
				// unit away from the fixed one: a fixed max of 5 with data min 7 gives MinValue 4.
				if (!axis.imethod_5() && axis.imethod_3())
				{
					axis.MinValue = maxValue - 1;
					minValue = axis.MinValue;
				}
				else if (axis.imethod_5() && !axis.imethod_3())
				{
					axis.MaxValue = minValue + 1;
					maxValue = axis.MaxValue;
				}
			}
			bool autoMax = axis.imethod_5();
			bool autoMin = axis.imethod_3();
			double step = 0;
			int mode = 1;
			if (isPercent)
			{
				// On percent types, data ending exactly at 100 or -100 pins that automatic bound
				// there.
				if (maxValue == 100 && axis.imethod_5())
					axis.MaxValue = 100;
				if (minValue == -100 && axis.imethod_3())
					axis.MinValue = -100;
			}
			double niceMax = 0;
			double niceMin = 0;
			// mode 1 walks ticks down from niceMax, mode 2 walks up from niceMin, and mode 3 walks
			// both ways out from zero.
			ComputeNiceBounds(ref niceMax, ref niceMin, ref minValue, ref maxValue, ref step, ref mode, axis, horizontal, originalMax, originalMin, autoMax, autoMin, isPercent);
			// When imethod_9 is false, a fixed MajorUnit below MinorUnit is rejected (unless
			// imethod_7 is true), and the computed step is never allowed below MinorUnit.
			if (!axis.imethod_9())
			{
				if (!axis.imethod_7() && axis.MajorUnit < axis.MinorUnit)
					throw new ArgumentException(FeatureFlags.atbh(239654));
				if (step < axis.MinorUnit)
					step = axis.MinorUnit;
			}
			GenerateTickValues(axis, mode, step, niceMin, niceMax, ticks, originalMax, originalMin, autoMax, autoMin, isPercent);
			// The extent is the longest label's size times the number of gaps between values,
			// compared below with the room along the axis.
			int labelExtent = MeasureLabelExtent(context, axis, horizontal, series, bounds);
			int available = 0;
			// Isolated-series areas measure against the plot area's width or height, and other
			// areas measure against bounds.
			if (axis.GetChartArea().IsSeriesIsolated())
			{
				if (horizontal)
					available = (int)axis.GetChartArea().GetPlotLayout().GetPlotWidth();
				else
					available = (int)axis.GetChartArea().GetPlotLayout().GetPlotHeight();
			}
			else if (horizontal)
				available = bounds.Width;
			else
				available = bounds.Height;

			bool compact = false;
			// A very short bounds height (15 or less, or no taller than the primary axis label
			// font) lets the loop stop at two ticks instead of three.
			if (bounds.Height <= 15 || bounds.Height <= area.GetPrimaryValueAxis().TickLabels.Font.Height)
				compact = true;
			int minTickCount = 3;
			if (compact)
				minTickCount = 2;

			//标签放不下时加大主刻度间隔
			while (axis.imethod_7())
			{
				if (ticks.Count <= minTickCount || labelExtent <= available || available == 0)
					break;
				double bound;
				ComputeRoundingBounds(step, out step, out bound);
				step *= 10;
				GenerateTickValues(axis, mode, step, niceMin, niceMax, ticks, originalMax, originalMin, autoMax, autoMin, isPercent);
				labelExtent = MeasureLabelExtent(context, axis, horizontal, series, bounds);
			}

			// The list is largest first, so ticks[0] is the top of the axis. With fewer than two
			// ticks the axis values stay as they were set above.
			if (ticks.Count >= 2)
			{
				axis.MaxValue = (double)ticks[0];
				axis.MinValue = (double)ticks[ticks.Count - 1];
				if (axis.imethod_7())
					axis.MajorUnit = step;
				if (axis.imethod_9())
					axis.MinorUnit = axis.MajorUnit / 5;
			}
		}

		/// <summary>
		/// Chooses niceMin, niceMax, the step and the mode, and may write MinValue or MaxValue on
		/// the axis. roundedMax and roundedMin are only compared with each other, so a single
		/// repeated value skips the range branches.
		/// </summary>
		private static void ComputeNiceBounds(ref double niceMax, ref double niceMin, ref double minValue, ref double maxValue, ref double step, ref int mode, Axis axis, bool horizontal, double originalMax, double originalMin, bool autoMax, bool autoMin, bool isPercent)
		{
			double roundedMax = ChartMath.RoundToDecimals(maxValue, ChartMath.CountDecimals(maxValue));
			double roundedMin = ChartMath.RoundToDecimals(minValue, ChartMath.CountDecimals(minValue));
			// Automatic major unit: the step starts as the larger magnitude of the rounding steps
			// of both extents.
			if (axis.imethod_7())
			{
				double minStep, minBound;
				ComputeRoundingBounds(minValue, out minStep, out minBound);
				double maxStep, maxBound;
				ComputeRoundingBounds(maxValue, out maxStep, out maxBound);
				// The rounding bound keeps the sign of its input, so only negative minimums move
				// outward. For data -37..83: min gives step 5 and bound -40, max gives step 10 and
				// bound 90, so niceMin is -40, niceMax is 90 and step is 10.
				niceMin = minValue < minBound ? minValue : minBound;
				niceMax = maxValue > maxBound ? maxValue : maxBound;
				if (Math.Abs(maxStep) > Math.Abs(minStep))
					step = Math.Abs(maxStep);
				else
					step = Math.Abs(minStep);

				// All positive: the axis leaves zero only when min is at least five times the
				// range. For 100..110 the range 10 rounds to step 2 and bound 12, giving niceMin
				// 94, niceMax 112, and start floor(190/4)*2 = 94. For 20..110 the ratio is below
				// 5, so the axis starts at 0.
				if (roundedMax != roundedMin && maxValue > 0 && minValue > 0)
				{
					double range = ChartMath.SubtractDecimal(maxValue, minValue);
					double rangeStep, rangeBound;
					ComputeRoundingBounds(range, out rangeStep, out rangeBound);
					if (minValue / range >= 5)
					{
						niceMin = ChartMath.SubtractDecimal(minValue, rangeBound / 2);
						niceMax = minValue + rangeBound;
						step = Math.Abs(rangeStep);
						// Too many steps across the range enlarge the step: range 19 rounds to
						// step 2, 19/2 is at least 8, and ScaleToNiceStep turns 2 into 5.
						if (ChartMath.SubtractDecimal(maxValue, minValue) / step >= 8)
							ScaleToNiceStep(ref step);
						int digits = ChartMath.CountDecimals(step);
						double start = ChartMath.RoundToDecimals(Math.Floor((3 * minValue - maxValue) / (2 * step)) * step, digits);
						if (axis.imethod_3() && axis.imethod_5())
						{
							axis.MinValue = start;
							niceMin = start;
						}
					}
					else
					{
						if (axis.imethod_3() && axis.imethod_5())
							axis.MinValue = 0;
						niceMin = 0;
					}
				}
				else if (roundedMax != roundedMin && maxValue < 0 && minValue < 0)
				{
					double range = minValue - maxValue;
					double rangeStep, rangeBound;
					ComputeRoundingBounds(range, out rangeStep, out rangeBound);
					if (minValue / range >= 5)
					{
						niceMax = maxValue - rangeBound / 2;
						niceMin = maxValue + rangeBound;
						step = Math.Abs(rangeStep);
						if ((maxValue - minValue) / step >= 8)
							ScaleToNiceStep(ref step);
						int digits = ChartMath.CountDecimals(step);
						double end = 0;
						// Walks down from 0 in steps until end minus three steps is no longer
						// above maxValue. For the -110..-100 case this stops at -94.
						for (; end - 3 * step > maxValue; end -= step)
							end = ChartMath.RoundToDecimals(end, digits);
						if (axis.imethod_5() && axis.imethod_3())
						{
							axis.MaxValue = end;
							niceMax = end;
						}
					}
					else
					{
						if (axis.imethod_5() && axis.imethod_3())
							axis.MaxValue = 0;
						niceMax = 0;
					}
				}
				else if (roundedMax != roundedMin && maxValue > 0 && minValue < 0)
				{
					double range = maxValue - minValue;
					double rangeStep, rangeBound;
					ComputeRoundingBounds(range, out rangeStep, out rangeBound);
					step = Math.Abs(rangeStep);
					if ((maxValue - minValue) / step > 8.5)
						ScaleToNiceStep(ref step);
				}

				// With both bounds automatic, ticks grow out from zero. A zero minimum or a single
				// positive value instead counts up from 0, and a zero maximum or a single negative
				// value counts down from 0.
				if (axis.imethod_5() && axis.imethod_3())
				{
					mode = 3;
					if (minValue == 0 || maxValue == minValue && maxValue > 0)
					{
						axis.MinValue = 0;
						mode = 2;
						niceMin = 0;
					}
					if (maxValue == 0 || maxValue == minValue && maxValue < 0)
					{
						axis.MaxValue = 0;
						mode = 1;
						niceMax = 0;
					}
				}
				else if (!axis.imethod_5() && axis.imethod_3())
				{
					mode = 1;
					niceMax = axis.MaxValue;
					maxValue = axis.MaxValue;
				}
				else if (axis.imethod_5() && !axis.imethod_3())
				{
					mode = 2;
					niceMin = axis.MinValue;
					minValue = axis.MinValue;
				}
				else
				{
					mode = 2;
					niceMin = axis.MinValue;
					niceMax = axis.MaxValue;
					minValue = axis.MinValue;
					maxValue = axis.MaxValue;
					double range = ChartMath.SubtractDecimal(maxValue, minValue);
					double rangeStep, rangeBound;
					ComputeRoundingBounds(range, out rangeStep, out rangeBound);
					step = rangeStep;
				}

				// Horizontal axes return here, except in Histogram and Pareto areas; every other
				// case continues to ComputeAxisBounds, which may change step.
				if (horizontal && !IsHistogramType(axis.GetChartArea().Type))
					return;
				ComputeAxisBounds(axis, niceMin, niceMax, ref step, mode, originalMax, originalMin, autoMax, autoMin, isPercent);
				return;
			}

			// Fixed major unit: only the bounds are chosen, and the step stays MajorUnit.
			step = axis.MajorUnit;
			niceMin = minValue;
			niceMax = maxValue;
			if (roundedMax != roundedMin && maxValue > 0 && minValue > 0)
			{
				double range = maxValue - minValue;
				double rangeStep, rangeBound;
				ComputeRoundingBounds(range, out rangeStep, out rangeBound);
				// The start point is snapped twice. First it moves to the first multiple of the
				// range step that is not below niceMin, then down to the last multiple of
				// MajorUnit not above that. For 100..110 with MajorUnit 5: niceMin 94, start 94,
				// aligned 95, so MinValue is 90.
				if (minValue / range >= 5)
				{
					niceMin = minValue - rangeBound / 2;
					niceMax = minValue + rangeBound;
					double unit = Math.Abs(rangeStep);
					int digits = ChartMath.CountDecimals(unit);
					double start = 0;
					for (; start < niceMin; start += unit)
						start = ChartMath.RoundToDecimals(start, digits);
					if (axis.imethod_3() && axis.imethod_5())
					{
						digits = ChartMath.CountDecimals(step);
						double aligned = 0;
						for (; aligned <= start; aligned += step)
							aligned = ChartMath.RoundToDecimals(aligned, digits);
						axis.MinValue = aligned - step;
						minValue = axis.MinValue;
						niceMin = axis.MinValue;
					}
				}
				else
				{
					if (axis.imethod_3() && axis.imethod_5())
					{
						axis.MinValue = 0;
						minValue = axis.MinValue;
					}
					niceMin = 0;
				}
			}
			else if (roundedMax != roundedMin && maxValue < 0 && minValue < 0)
			{
				double range = minValue - maxValue;
				double rangeStep, rangeBound;
				ComputeRoundingBounds(range, out rangeStep, out rangeBound);
				if (minValue / range >= 5)
				{
					niceMax = maxValue - rangeBound / 2;
					niceMin = maxValue + rangeBound;
					double unit = Math.Abs(rangeStep);
					int digits = ChartMath.CountDecimals(unit);
					double end = 0;
					for (; end > niceMax; end -= unit)
						end = ChartMath.RoundToDecimals(end, digits);
					if (axis.imethod_5() && axis.imethod_3())
					{
						digits = ChartMath.CountDecimals(step);
						double aligned = 0;
						for (; aligned >= end; aligned -= step)
							aligned = ChartMath.RoundToDecimals(aligned, digits);
						axis.MaxValue = aligned + step;
						maxValue = axis.MaxValue;
						niceMax = axis.MaxValue;
					}
				}
				else
				{
					if (axis.imethod_5() && axis.imethod_3())
					{
						axis.MaxValue = 0;
						maxValue = axis.MaxValue;
					}
					niceMax = 0;
				}
			}

			// Same mode choice as the automatic-unit path, but only an exact zero bound switches
			// the mode.
			if (axis.imethod_5() && axis.imethod_3())
			{
				mode = 3;
				if (minValue == 0)
				{
					axis.MinValue = 0;
					mode = 2;
					niceMin = 0;
				}
				if (maxValue == 0)
				{
					axis.MaxValue = 0;
					mode = 1;
					niceMax = 0;
				}
			}
			else if (!axis.imethod_5() && axis.imethod_3())
			{
				mode = 1;
				niceMax = axis.MaxValue;
				maxValue = axis.MaxValue;
			}
			else if (axis.imethod_5() && !axis.imethod_3())
			{
				mode = 2;
				niceMin = axis.MinValue;
				minValue = axis.MinValue;
			}
			else
			{
				mode = 2;
				niceMin = axis.MinValue;
				niceMax = axis.MaxValue;
				minValue = axis.MinValue;
				maxValue = axis.MaxValue;
			}
		}

		/// <summary>
		/// Column3DStacked and Column3DStacked100 return false even when IsSeriesIsolated holds.
		/// </summary>
		private static bool IsSpecialChartGroup(ChartArea area)
		{
			if (area.Type == ChartType.Column3DStacked100)
				return false;
			if (area.Type == ChartType.Column3DStacked)
				return false;
			if (area.IsSeriesIsolated() || area.Type == ChartType.Pie || area.Type == ChartType.Doughnut || area.Type == ChartType.Pie3D)
				return true;
			return false;
		}

		/// <summary>
		/// Clears ticks and refills them largest first. Each walk may step one tick past its nice
		/// bound: from 0 down with step 20 and niceMin -37 it adds 0, -20 and -40, then stops
		/// because -60 is more than a step beyond. A fixed bound replaces any tick that passes it.
		/// </summary>
		private static void GenerateTickValues(Axis axis, int mode, double step, double niceMin, double niceMax, ArrayList ticks, double originalMax, double originalMin, bool autoMax, bool autoMin, bool isPercent)
		{
			ChartArea area = axis.GetChartArea();
			bool isHistogram = IsHistogramType(area.Type) && axis.HasCategoryScale();
			bool special = IsSpecialChartGroup(axis.GetChartArea());
			ticks.Clear();
			if (mode == 1)
			{
				//从最大值向下生成刻度
				double value = niceMax;
				int digits = ChartMath.CountDecimals(step);
				while (value >= niceMin || ChartMath.SubtractDecimal(niceMin, value) < step || niceMin == step && value > 0 || niceMin == value)
				{
					value = ChartMath.RoundToDecimals(value, digits);
					if (!axis.imethod_3() && value < axis.MinValue)
						ticks.Add(axis.MinValue);
					else
						ticks.Add(value);
					value -= step;
				}
				// Adjusts the outer tick against the data minimum. With niceMax 0, last tick -40
				// and data min -37, the covered ratio is 0.925, which is not above
				// 0.9523809523809523, so nothing is added. Data min -39 gives 0.975, and -60 is
				// appended. A zero end tick is left alone except for histograms.
				if (autoMin)
				{
					double last = int.MaxValue;
					if (ticks.Count > 0)
						last = (double)ticks[ticks.Count - 1];
					if (ChartMath.SubtractDecimal(originalMin, last) > step && (last != 0 || isHistogram))
					{
						last += step;
						if ((originalMin - niceMax) / (last - niceMax) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					}
					else if ((originalMin - niceMax) / (last - niceMax) > 0.9523809523809523 && (last != 0 || isHistogram))
					{
						value = ChartMath.RoundToDecimals(last - step, digits);
						ticks.Add(value);
					}
				}
			}
			else if (mode == 2)
			{
				//从最小值向上生成刻度
				double value = niceMin;
				int digits = ChartMath.CountDecimals(step);
				while (value <= niceMax || value < niceMax + step || value == step && niceMax > 0 || value == niceMax)
				{
					value = ChartMath.RoundToDecimals(value, digits);
					if (!axis.imethod_5() && value > axis.MaxValue)
						ticks.Add(axis.MaxValue);
					else
						ticks.Add(value);
					value += step;
				}
				if (autoMax)
				{
					double last = int.MinValue;
					if (ticks.Count > 0)
						last = (double)ticks[ticks.Count - 1];
					if (ChartMath.SubtractDecimal(last, originalMax) > step && (last != 0 || isHistogram))
					{
						last -= step;
						if ((originalMax - niceMin) / (last - niceMin) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					}
					else if ((originalMax - niceMin) / (last - niceMin) > 0.9523809523809523 && (last != 0 || isHistogram))
					{
						value = ChartMath.RoundToDecimals(last + step, digits);
						ticks.Add(value);
					}
				}
				// The upward walk built the list smallest first, so reversing it restores the
				// largest-first order.
				ticks.Reverse();
			}
			else
			{
				//从0开始分别向上、向下生成刻度
				double value = 0;
				int digits = ChartMath.CountDecimals(step);
				// Mode 3 first builds the zero-and-above half, then reverses it and appends the
				// negative half, so zero sits between them.
				while (value <= niceMax || ChartMath.SubtractDecimal(value, niceMax) < step || value == step && niceMax > 0 || value == niceMax)
				{
					value = ChartMath.RoundToDecimals(value, digits);
					if (!axis.imethod_5() && value > axis.MaxValue)
						ticks.Add(axis.MaxValue);
					else
						ticks.Add(value);
					value += step;
				}
				if (autoMax)
				{
					double last = int.MinValue;
					if (ticks.Count > 0)
						last = (double)ticks[ticks.Count - 1];
					// In mode 3 the headroom ratio is measured across the full data span,
					// originalMin to originalMax, rather than from the nice bound.
					if (last - originalMax > step)
					{
						last -= step;
						if ((originalMax - originalMin) / (last - originalMin) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					}
					else if ((originalMax - originalMin) / (last - originalMin) > 0.9523809523809523)
					{
						value = ChartMath.RoundToDecimals(last + step, digits);
						ticks.Add(value);
					}
				}
				ticks.Reverse();
				value = 0 - step;
				while (value >= niceMin || ChartMath.SubtractDecimal(niceMin, value) < step || niceMin == step && value > 0 || niceMin == value)
				{
					value = ChartMath.RoundToDecimals(value, digits);
					if (!axis.imethod_3() && value < axis.MinValue)
						ticks.Add(axis.MinValue);
					else
						ticks.Add(value);
					value -= step;
				}
				if (autoMin)
				{
					double last = int.MaxValue;
					if (ticks.Count > 0)
						last = (double)ticks[ticks.Count - 1];
					if (originalMin - last > step)
					{
						last += step;
						if ((originalMin - originalMax) / (last - originalMax) <= 0.9523809523809523)
							ticks.RemoveAt(ticks.Count - 1);
					}
					else if ((originalMin - originalMax) / (last - originalMax) > 0.9523809523809523)
					{
						value = ChartMath.RoundToDecimals(last - step, digits);
						ticks.Add(value);
					}
				}
			}

			// For percent and pie-like or isolated groups, an automatic end tick lying a full step
			// beyond the data is dropped. This applies only to non-zero ticks and only while three
			// or more ticks remain.
			if (ticks.Count >= 2)
			{
				if ((isPercent || special) && (double)ticks[0] >= originalMax + step && (double)ticks[0] != 0)
				{
					if (autoMax && ticks.Count >= 3)
						ticks.RemoveAt(0);
				}
				if ((isPercent || special) && (double)ticks[ticks.Count - 1] <= ChartMath.SubtractDecimal(originalMin, step) && (double)ticks[ticks.Count - 1] != 0)
				{
					if (autoMin && ticks.Count >= 3)
						ticks.RemoveAt(ticks.Count - 1);
				}
			}
		}

		/// <summary>
		/// Returns 0 when tick labels are hidden. Otherwise it returns the longest label's size
		/// times the number of gaps between values, rounded half up: a 30-pixel label with 6 values
		/// gives 150.
		/// </summary>
		internal static int MeasureLabelExtent(RenderContext context, Axis axis, bool horizontal, ChartSeries series, Rectangle bounds)
		{
			if (axis.TickLabelPosition == TickLabelPosition.None)
				return 0;
			ChartType chartType = series.GetChartType();
			LabelStyle labelStyle = axis.GetTickLabelStyle();
			DataPoint point = series.GetPoints().GetPoint(0);
			// The first data point supplies the number format; without a point the label falls
			// back to AxisLabelLayout.
			string format = point != null ? point.vmethod_6() : null;
			bool linked = point != null && point.IsNumberFormatLinked();
			bool useSourceFormat = false;
			if (labelStyle.LinkedSource && point != null)
				useSourceFormat = true;

			//找出最长的刻度标签
			string longest = "";
			// The longest label is chosen by character count, not by measured width, and only that
			// one label is measured.
			for (int i = 0; i < axis.ynv.Count; i++)
			{
				double value = Convert.ToDouble(axis.ynv[i]);
				// Stacked100 values are divided by 100 and use the fixed format from
				// FeatureFlags.atbh(239984).
				if (IsTimeScaleType(chartType))
				{
					value /= 100;
					format = FeatureFlags.atbh(239984);
				}
				string text = "";
				// Values are scaled by ten to the power of the axis display unit before
				// formatting.
				value *= Math.Pow(10, (int)axis.GetDisplayUnit().GetUnit());
				if (useSourceFormat)
					text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), value, format, linked);
				else
					text = AxisLabelLayout.FormatCategoryLabel(axis, value);
				if (text.Length > longest.Length)
					longest = text;
			}

			Size available = new Size(bounds.Width, bounds.Height);
			Size size = TextMeasurer.MeasureRotatedWithSize(axis.GetChartArea().imethod_0(), longest, labelStyle.Rotation, labelStyle.Font, available, TextAlignment.Center, TextAlignment.Center);
			float extent = 0;
			if (horizontal)
				extent = size.Width * (axis.ynv.Count - 1);
			else
				extent = size.Height * (axis.ynv.Count - 1);
			return (int)(extent + 0.5);
		}

		/// <summary>
		/// Keeps the sign of the input. Zero gives step 0 and bound 0. Values of 1 or less are
		/// scaled by 10^CountDecimals(value) before rounding and scaled back afterwards.
		/// </summary>
		private static void ComputeRoundingBounds(double value, out double step, out double bound)
		{
			bool positive = true;
			if (value < 0)
				positive = false;
			value = Math.Abs(value);
			step = 0;
			bound = 0;
			if (value > 1)
			{
				ComputeRoundingSteps(value, out step, out bound);
			}
			else
			{
				if (value == 0)
					return;
				int digits = ChartMath.CountDecimals(value);
				double scaled = value * Math.Pow(10, digits);
				ComputeRoundingSteps(scaled, out step, out bound);
				step = step / Math.Pow(10, digits);
				bound = bound / Math.Pow(10, digits);
			}
			if (!positive)
			{
				step = -step;
				bound = -bound;
			}
		}

		/// <summary>
		/// Reads the first two significant digits of the value's text. A leading 1 gives step 2 and
		/// rounds the second digit up to the next even number. A leading 2 to 4 gives step 5 and
		/// rounds up to the next 5. A leading 5 to 9 gives step 10 and the next leading digit.
		/// Examples: 37 gives step 5, bound 40; 83 gives 10, 90; 120 gives 20, 140; 1.5 gives 0.2,
		/// 1.6.
		/// </summary>
		private static void ComputeRoundingSteps(double value, out double step, out double bound)
		{
			char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			value = Math.Abs(value);
			step = 1;
			bound = 1;
			string text = value.ToString();
			string exponent = "";
			// Text in exponent form is split at 'E'. The mantissa is rounded, and the exponent is
			// appended to the results again as text before they are parsed back into numbers.
			if (text.IndexOf(FeatureFlags.atbh(239992)) > 0)
			{
				string[] parts = text.Split(new char[] { 'E' });
				text = parts[0];
				exponent = FeatureFlags.atbh(239998) + parts[1];
			}
			int first = int.Parse(text[0].ToString());
			int second = 0;
			if (text.Length > 1)
			{
				// When the second character is the decimal separator, the digit after it is used
				// as the second digit.
				if (text[1] != separator)
					second = int.Parse(text[1].ToString());
				else
					second = int.Parse(text[2].ToString());
			}
			if (first == 1)
			{
				int half = second / 2;
				half++;
				second = half * 2;
				step = 2;
			}
			else if (first < 5)
			{
				if (second % 5 > 0)
				{
					first++;
					second = 0;
				}
				else
					second = 5;
				step = 5;
			}
			else
			{
				first++;
				step = 10;
				second = 0;
			}
			// Both results are scaled by ten to the power of (integer digit count minus 2): 5 has
			// one integer digit, so step 10 and bound 60 become 1 and 6.
			int length = text.Length;
			int separatorIndex = text.IndexOf(separator, 0);
			if (separatorIndex > 0)
				length = separatorIndex;
			if (exponent == "")
			{
				step = step * Math.Pow(10, length - 2);
				bound = (first * 10 + second) * Math.Pow(10, length - 2);
				return;
			}
			step = step * Math.Pow(10, length - 2);
			bound = (first * 10 + second) * Math.Pow(10, length - 2);
			step = Convert.ToDouble(step.ToString() + exponent);
			bound = Convert.ToDouble(bound.ToString() + exponent);
		}

		/// <summary>
		/// Moves a step to the next size in the 1, 2, 5 sequence by its first significant digit: 1
		/// doubles to 2, 5 doubles to 10, 2 becomes 5 and 4 becomes 10. The sign is kept and zero
		/// stays zero.
		/// </summary>
		private static void ScaleToNiceStep(ref double value)
		{
			char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			bool positive = true;
			if (value < 0)
				positive = false;
			value = Math.Abs(value);
			int leading = 1;
			if (value > 1)
			{
				string text = value.ToString();
				leading = int.Parse(text[0].ToString());
			}
			else if (value == 0)
			{
				value = 0;
				return;
			}
			if (value < 1)
			{
				string text = value.ToString();
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] != '0' && text[i] != separator)
					{
						leading = int.Parse(text[i].ToString());
						break;
					}
				}
			}
			if (leading == 1 || leading == 5)
				value = 2 * value;
			else
				value = value * 5 / 2;
			if (!positive)
				value = -value;
		}

		/// <summary>
		/// Inverse of ScaleToNiceStep: a leading 1 or 2 is halved (2 becomes 1), and other digits
		/// are multiplied by 0.4 (5 becomes 2). The sign is kept and zero stays zero.
		/// </summary>
		private static void ScaleToHalfNiceStep(ref double value)
		{
			char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			bool positive = true;
			if (value < 0)
				positive = false;
			value = Math.Abs(value);
			int leading = 1;
			if (value > 1)
			{
				string text = value.ToString();
				leading = int.Parse(text[0].ToString());
			}
			else if (value == 0)
			{
				value = 0;
				return;
			}
			if (value < 1)
			{
				string text = value.ToString();
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] != '0' && text[i] != separator)
					{
						leading = int.Parse(text[i].ToString());
						break;
					}
				}
			}
			if (leading == 1 || leading == 2)
				value = value / 2;
			else
				value = value * 2 / 5;
			if (!positive)
				value = -value;
		}

		/// <summary>
		/// True only for the Stacked100 column, bar, line, area, cylinder, cone and pyramid types.
		/// The layout treats these as percent axes.
		/// </summary>
		internal static bool IsTimeScaleType(ChartType type)
		{
			switch (type)
			{
				case ChartType.ColumnStacked100:
				case ChartType.Column3DStacked100:
				case ChartType.BarStacked100:
				case ChartType.Bar3DStacked100:
				case ChartType.LineStacked100:
				case ChartType.LineMarkersStacked100:
				case ChartType.AreaStacked100:
				case ChartType.Area3DStacked100:
				case ChartType.CylinderColumnStacked100:
				case ChartType.CylinderBarStacked100:
				case ChartType.ConeColumnStacked100:
				case ChartType.ConeBarStacked100:
				case ChartType.PyramidColumnStacked100:
				case ChartType.PyramidBarStacked100:
					return true;
			}
			return false;
		}

		/// <summary>
		/// True only for the seven statistical and hierarchical types listed.
		/// </summary>
		internal static bool IsCategoryType(ChartType type)
		{
			switch (type)
			{
				case ChartType.Histogram:
				case ChartType.Pareto:
				case ChartType.Waterfall:
				case ChartType.BoxAndWhisker:
				case ChartType.Funnel:
				case ChartType.Treemap:
				case ChartType.Sunburst:
					return true;
			}
			return false;
		}

		/// <summary>
		/// True only for the plain stacked types (not Stacked100). ApplyAxisLayout uses it to give
		/// all-zero data a 0..1 axis instead of 0..1.2.
		/// </summary>
		private static bool IsCountableType(ChartType type)
		{
			switch (type)
			{
				case ChartType.ColumnStacked:
				case ChartType.Column3DStacked:
				case ChartType.BarStacked:
				case ChartType.Bar3DStacked:
				case ChartType.LineStacked:
				case ChartType.LineMarkersStacked:
				case ChartType.AreaStacked:
				case ChartType.Area3DStacked:
				case ChartType.CylinderColumnStacked:
				case ChartType.CylinderBarStacked:
				case ChartType.ConeColumnStacked:
				case ChartType.ConeBarStacked:
				case ChartType.PyramidColumnStacked:
				case ChartType.PyramidBarStacked:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Histogram and Pareto areas keep zero end ticks in the headroom checks and still run
		/// ComputeAxisBounds on horizontal axes.
		/// </summary>
		private static bool IsHistogramType(ChartType type)
		{
			return type == ChartType.Pareto || type == ChartType.Histogram;
		}

		/// <summary>
		/// Pie, Pie3D and Doughnut also get a 0..1 axis when every value is zero.
		/// </summary>
		private static bool IsPieLikeType(ChartType type)
		{
			switch (type)
			{
				case ChartType.Pie:
				case ChartType.Pie3D:
				case ChartType.Doughnut:
					return true;
			}
			return false;
		}
	}
}
