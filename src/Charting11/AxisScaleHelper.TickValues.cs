/*
 * Computes numeric and date axis scales for charts. It chooses a major unit, rebuilds the axis
 * tick list held in ynv, and assigns category or date ordinals to series points. ApplyAxisScale
 * picks a growth mode from the tighten flags. FitMajorUnit then adjusts the unit against the label
 * font height and calls BuildTickValues to regenerate ticks, and the ends of that list become the
 * axis MaxValue and MinValue. PrepareAxisLabels builds category labels and point X values, and
 * hands off to BuildDateTickLabels when DetectCategoryType marks the axis as a time scale. Numeric
 * tick lists are kept highest first, while date tick lists are built lowest first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using acj;
using age;
using ato;
using bgq;
using boz;
using cfk;
using l;
using App.Charting;
using App.Charting4;
using Categories;
using Config2;
using Graphics2;
using Markup2;
using Stacking;
using Units;

namespace Charting11
{
	internal partial class AxisScaleHelper
	{
		/// <summary>
		/// Only majorUnit is written back; lower and upper are local estimates of where ticks would
		/// land, used to count intervals and pick the unit. Mode 1 walks the grid down from max,
		/// mode 2 walks up from min, and any other mode walks both ways from zero.
		/// </summary>
		internal static void ComputeAxisBounds(Axis axis, double min, double max, ref double majorUnit, int mode, double dataMax, double dataMin, bool tightenMax, bool tightenMin, bool timeScale)
		{
			double lower = min;
			double upper = max;
			bool isHistogram = IsHistogramType(axis.GetChartArea().Type) && axis.HasCategoryScale();
			IsSpecialChartGroup(axis.GetChartArea());
			double step = majorUnit;
			// Each grid value is rounded to this many decimals, so values stay at the unit's
			// precision across repeated steps.
			int digits = ChartMath.CountDecimals(step);
			if (mode == 1)
			{
				double cursor = max;
				// When imethod_3 is false, the axis MinValue is used as the lower bound unchanged.
				if (!axis.imethod_3())
				{
					lower = axis.MinValue;
				}
				else
				{
					// The walk continues while cursor is above min minus one unit, and lower keeps
					// the last value visited. With max 10, min 3 and step 2 it visits 10, 8, 6, 4,
					// 2 and stops at 0, so lower is 2; with min 4 it stops at 2 and lower is 4.
					while (cursor >= min || min - cursor < majorUnit)
					{
						cursor = ChartMath.RoundToDecimals(cursor, digits);
						lower = cursor;
						cursor = ChartMath.SubtractDecimal(cursor, step);
					}
					if (timeScale || IsSpecialChartGroup(axis.GetChartArea()))
					{
						// For time-scale or special-group charts, a lower bound a full step or
						// more below the data minimum is pulled up one step when tightenMin is
						// set; zero is never moved.
						if (lower <= ChartMath.SubtractDecimal(dataMin, step) && lower != 0.0)
						{
							if (tightenMin)
							{
								lower = ChartMath.AddDecimal(lower, step);
							}
						}
					}
					// One more unit is added below when dataMin sits near the bottom of the span,
					// measured as (dataMin - max) / (lower - max) against the threshold, and lower
					// is nonzero or the chart is a histogram. With max 10, lower 2, unit 2 and
					// dataMin 2.2 the ratio is 7.8 / 8 = 0.975, so lower becomes 0.
					if ((!(ChartMath.SubtractDecimal(dataMin, lower) > majorUnit) || (lower == 0.0 && !isHistogram)) && (dataMin - max) / (lower - max) > 0.9523809523809523 && (lower != 0.0 || isHistogram))
					{
						lower = ChartMath.RoundToDecimals(lower - majorUnit, digits);
					}
				}
			}
			else if (mode == 2)
			{
				double cursor = min;
				if (!axis.imethod_5())
				{
					upper = axis.MaxValue;
				}
				else
				{
					// This mirrors the mode 1 walk: upper ends at the largest grid value from min
					// that is still below max plus one unit.
					while (cursor <= max || cursor < max + majorUnit)
					{
						cursor = ChartMath.RoundToDecimals(cursor, digits);
						upper = cursor;
						cursor = ChartMath.AddDecimal(cursor, step);
					}
					if (timeScale || IsSpecialChartGroup(axis.GetChartArea()))
					{
						if (upper >= dataMax + majorUnit && upper != 0.0)
						{
							if (tightenMax)
							{
								upper = ChartMath.SubtractDecimal(upper, step);
							}
						}
					}
					// This mirrors the lower extension. With min 0, upper 10, unit 2 and dataMax
					// 9.8 the ratio is 0.98, so upper becomes 12.
					if ((!(ChartMath.SubtractDecimal(upper, dataMax) > majorUnit) || (upper == 0.0 && !isHistogram)) && (dataMax - min) / (upper - min) > 0.9523809523809523 && (upper != 0.0 || isHistogram))
					{
						upper = ChartMath.RoundToDecimals(upper + majorUnit, digits);
					}
				}
			}
			else
			{
				// Mode 3 anchors both walks at zero, so both bounds fall on multiples of the unit
				// counted from zero.
				double cursor = 0.0;
				if (!axis.imethod_3())
				{
					lower = axis.MinValue;
				}
				else
				{
					while (cursor >= min || min - cursor < majorUnit)
					{
						cursor = ChartMath.RoundToDecimals(cursor, digits);
						lower = cursor;
						cursor = ChartMath.SubtractDecimal(cursor, step);
					}
					if (timeScale || IsSpecialChartGroup(axis.GetChartArea()))
					{
						if (lower <= ChartMath.SubtractDecimal(dataMin, step) && lower != 0.0)
						{
							if (tightenMin)
							{
								lower = ChartMath.AddDecimal(lower, step);
							}
						}
					}
					// Unlike modes 1 and 2, no extension happens here when the bound is zero, and
					// histograms get no exception.
					if (!(ChartMath.SubtractDecimal(dataMin, lower) > majorUnit) || lower == 0.0)
					{
						if ((dataMin - max) / (lower - max) > 0.9523809523809523 && lower != 0.0)
						{
							lower = ChartMath.RoundToDecimals(lower - majorUnit, digits);
						}
					}
				}
				// cursor is reset so the upward walk also starts at zero rather than at the last
				// lower value.
				cursor = 0.0;
				if (!axis.imethod_5())
				{
					upper = axis.MaxValue;
				}
				else
				{
					while (cursor <= max || cursor < max + majorUnit)
					{
						cursor = ChartMath.RoundToDecimals(cursor, digits);
						upper = cursor;
						cursor = ChartMath.AddDecimal(cursor, step);
					}
					if (timeScale || IsSpecialChartGroup(axis.GetChartArea()))
					{
						if (upper >= dataMax + majorUnit && upper != 0.0)
						{
							if (tightenMax)
							{
								upper = ChartMath.SubtractDecimal(upper, step);
							}
						}
					}
					if (!(ChartMath.SubtractDecimal(upper, dataMax) > majorUnit) || upper == 0.0)
					{
						if ((dataMax - min) / (upper - min) > 0.9523809523809523 && upper != 0.0)
						{
							upper = ChartMath.RoundToDecimals(upper + majorUnit, digits);
						}
					}
				}
			}
			// The unit before rescaling is kept so the half-step change can be undone.
			double previousUnit = majorUnit;
			double tickCount = (upper - lower) / majorUnit;
			// Histograms allow one interval fewer before ScaleToNiceStep is applied. For example,
			// lower 0, upper 24 and unit 2 give 12 intervals, which reaches either limit.
			int limit = IsHistogramType(axis.GetChartArea().Type) ? 10 : 11;
			if (tickCount >= limit)
			{
				ScaleToNiceStep(ref majorUnit);
				return;
			}
			// With fewer intervals the unit goes through ScaleToHalfNiceStep, but the previous
			// unit is restored when the span would then exceed ten of the new units.
			ScaleToHalfNiceStep(ref majorUnit);
			if (upper - lower > 10.0 * majorUnit)
			{
				majorUnit = previousUnit;
			}
		}

		/// <summary>
		/// Rescales an auto-scaled axis to fit axisLength. Nothing happens without tick labels,
		/// with two or fewer existing ticks, or unless both autoScale and fitToLength are set.
		/// Afterwards the axis MaxValue, MinValue and MajorUnit come from the rebuilt tick list,
		/// whose first entry is the highest tick and whose last is the lowest.
		/// </summary>
		internal static void ApplyAxisScale(Axis axis, double max, double min, ChartType chartType, float axisLength, bool autoScale, ChartSeries series, bool tightenMax, bool tightenMin, bool fitToLength)
		{
			axis.GetChartArea();
			ArrayList ticks = axis.ynv;
			if (axis.TickLabelPosition == TickLabelPosition.None)
			{
				return;
			}
			if (ticks.Count <= 2)
			{
				return;
			}
			double upper = max;
			double lower = min;
			// An all-zero range is widened to 0..1, and both tighten flags are cleared so the
			// tighten-only trimming and extension steps in BuildTickValues are skipped for it.
			if (max == min && max == 0.0)
			{
				axis.MaxValue = 1.0;
				max = 1.0;
				upper = 1.0;
				axis.MinValue = 0.0;
				tightenMax = false;
				tightenMin = false;
			}
			if (autoScale)
			{
				if (fitToLength)
				{
					bool timeScale = IsTimeScaleType(chartType);
					// For time-scale types, a range ending exactly at 100 or -100 is pinned there
					// when the matching side is tightened.
					if (timeScale)
					{
						if (max == 100.0)
						{
							if (tightenMax)
							{
								axis.MaxValue = 100.0;
							}
						}
						if (min == -100.0)
						{
							if (tightenMin)
							{
								axis.MinValue = -100.0;
							}
						}
					}
					int mode = 1;
					double lowestTick = (double)axis.ynv[axis.ynv.Count - 1];
					double highestTick = (double)axis.ynv[0];
					// When both sides are tightened, the grid grows from zero both ways (mode 3).
					// If the lowest tick is zero it walks upward (mode 2), and if the highest tick
					// is zero it walks downward (mode 1); that check runs last, so it wins when
					// both ends are zero. Tightening only the minimum gives mode 1, and every
					// other case gives mode 2.
					if (tightenMax && tightenMin)
					{
						mode = 3;
						if (lowestTick == 0.0)
						{
							mode = 2;
						}
						if (highestTick == 0.0)
						{
							mode = 1;
						}
					}
					else if (!tightenMax && tightenMin)
					{
						mode = 1;
					}
					else
					{
						mode = 2;
					}
					double majorUnit = axis.MajorUnit;
					FitMajorUnit(ref majorUnit, axis, series, axisLength, mode, lowestTick, highestTick, upper, lower, tightenMax, tightenMin, timeScale);
					// The rebuild can shrink the list, so its ends are read only when two or more
					// ticks remain.
					if (ticks.Count >= 2)
					{
						axis.MaxValue = (double)ticks[0];
						axis.MinValue = (double)ticks[ticks.Count - 1];
						axis.MajorUnit = majorUnit;
						if (axis.imethod_9())
						{
							// The minor unit becomes a fifth of the new major unit; for example,
							// major 10 gives minor 2.
							axis.MinorUnit = axis.MajorUnit / 5.0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adjusts majorUnit by comparing the gap between ticks with the tick-label font height,
		/// and regenerates the shared tick list through BuildTickValues. lowestTick and highestTick
		/// stay as they were on entry, including across recursive calls.
		/// </summary>
		private static void FitMajorUnit(ref double majorUnit, Axis axis, ChartSeries series, float axisLength, int mode, double lowestTick, double highestTick, double max, double min, bool tightenMax, bool tightenMin, bool timeScale)
		{
			ChartArea chartArea = axis.GetChartArea();
			ArrayList ticks = axis.ynv;
			if (axis.TickLabelPosition == TickLabelPosition.None)
			{
				return;
			}
			if (ticks.Count <= 2)
			{
				return;
			}
			float labelSize = 0f;
			labelSize = axis.GetTickLabelStyle().GetFontHeight();
			// This is the length per tick interval. With axisLength 300 and 6 ticks it is 60, and
			// with font height 10 the ratio is 6, so neither branch below runs.
			float spacing = axisLength / (axis.ynv.Count - 1);
			// A ratio above 9 means the labels are sparse; this branch runs only for the special
			// chart group or when at least one side is not tightened.
			if (spacing / labelSize > 9f && (IsSpecialChartGroup(chartArea) || !tightenMax || !tightenMin))
			{
				ScaleToHalfNiceStep(ref majorUnit);
				// If the current tick span would hold more than 11 of the new units, the unit goes
				// through ScaleToNiceStep instead and the tick list is left as it was.
				if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11.0 * majorUnit)
				{
					ScaleToNiceStep(ref majorUnit);
					return;
				}
				double unit = majorUnit;
				BuildTickValues(axis, mode, unit, lowestTick, highestTick, ticks, max, min, tightenMax, tightenMin, timeScale);
				return;
			}
			// A ratio below 3 means the labels are crowded. The unit is rescaled, the ticks are
			// rebuilt, and the method recurses so the gap is measured again on the new list.
			// Recursion stops once the ratio is at least 3, the sparse branch runs, or two or
			// fewer ticks remain.
			if (spacing / labelSize < 3f)
			{
				ScaleToNiceStep(ref majorUnit);
				double unit = majorUnit;
				BuildTickValues(axis, mode, unit, lowestTick, highestTick, ticks, max, min, tightenMax, tightenMin, timeScale);
				FitMajorUnit(ref majorUnit, axis, series, axisLength, mode, lowestTick, highestTick, max, min, tightenMax, tightenMin, timeScale);
			}
		}

		/// <summary>
		/// Rebuilds ticks in place for the given mode and unit, leaving the list ordered highest
		/// first, which ApplyAxisScale relies on when reading its ends. Mode 1 steps down from
		/// highestTick, mode 2 steps up from lowestTick, and mode 3 steps up from zero and then
		/// down from minus one unit.
		/// </summary>
		private static void BuildTickValues(Axis axis, int mode, double majorUnit, double lowestTick, double highestTick, ArrayList ticks, double max, double min, bool tightenMax, bool tightenMin, bool timeScale)
		{
			ChartArea chartArea = axis.GetChartArea();
			IsSpecialChartGroup(axis.GetChartArea());
			Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			ticks.Clear();
			if (mode == 1)
			{
				double value = highestTick;
				int num = ChartMath.CountDecimals(majorUnit);
				while (value >= lowestTick || lowestTick - value < majorUnit)
				{
					value = ChartMath.RoundToDecimals(value, num);
					// Without tightenMin, a step that falls below the axis MinValue is recorded as
					// MinValue itself.
					if (!tightenMin && value < axis.MinValue)
					{
						ticks.Add(axis.MinValue);
					}
					else
					{
						ticks.Add(value);
					}
					value -= majorUnit;
				}
				if (tightenMin)
				{
					double x = 2147483647.0;
					if (ticks.Count > 0)
					{
						x = (double)ticks[ticks.Count - 1];
					}
					// When the lowest tick lies more than a unit below min, it is dropped if min
					// would not sit near the bottom of the range ending one unit higher. Otherwise
					// a tick one unit lower is appended when (min - highestTick) / (x -
					// highestTick) exceeds the threshold. For example, highestTick 10, x 2, unit 2
					// and min 2.5 give 0.9375, so nothing is added.
					if (min - x > majorUnit && x != 0.0)
					{
						x += majorUnit;
						if ((min - highestTick) / (x - highestTick) <= 0.9523809523809523)
						{
							ticks.RemoveAt(ticks.Count - 1);
						}
					}
					else if ((min - highestTick) / (x - highestTick) > 0.9523809523809523 && x != 0.0)
					{
						value = ChartMath.RoundToDecimals(x - majorUnit, num);
						ticks.Add(value);
					}
				}
			}
			else if (mode == 2)
			{
				double value2 = lowestTick;
				int num2 = ChartMath.CountDecimals(majorUnit);
				while (value2 <= highestTick || value2 < highestTick + majorUnit)
				{
					value2 = ChartMath.RoundToDecimals(value2, num2);
					// Without tightenMax, a step above the axis MaxValue is recorded as MaxValue.
					if (!tightenMax && value2 > axis.MaxValue)
					{
						ticks.Add(axis.MaxValue);
					}
					else
					{
						ticks.Add(value2);
					}
					value2 += majorUnit;
				}
				if (tightenMax)
				{
					double num3 = -2147483648.0;
					if (ticks.Count > 0)
					{
						num3 = (double)ticks[ticks.Count - 1];
					}
					// This mirrors the mode 1 trimming at the high end; here the last entry is the
					// highest tick because the list is still ascending.
					if (num3 - max > majorUnit && num3 != 0.0)
					{
						num3 -= majorUnit;
						if ((max - lowestTick) / (num3 - lowestTick) <= 0.9523809523809523)
						{
							ticks.RemoveAt(ticks.Count - 1);
						}
					}
					else if ((max - lowestTick) / (num3 - lowestTick) > 0.9523809523809523 && num3 != 0.0)
					{
						value2 = ChartMath.RoundToDecimals(num3 + majorUnit, num2);
						ticks.Add(value2);
					}
				}
				// Reversal puts the highest tick first, matching the order of mode 1.
				ticks.Reverse();
			}
			else
			{
				// Mode 3 first builds the non-negative ticks ascending from zero, so zero is the
				// first tick whenever this walk runs.
				double value3 = 0.0;
				int num4 = ChartMath.CountDecimals(majorUnit);
				while (value3 <= highestTick || value3 - highestTick < majorUnit)
				{
					value3 = ChartMath.RoundToDecimals(value3, num4);
					ticks.Add(value3);
					value3 += majorUnit;
				}
				if (tightenMax)
				{
					double num5 = -2147483648.0;
					if (ticks.Count > 0)
					{
						num5 = (double)ticks[ticks.Count - 1];
					}
					// Unlike modes 1 and 2, these trimming tests have no zero check and use the
					// data span max - min in the ratio.
					if (num5 - max > majorUnit)
					{
						num5 -= majorUnit;
						if ((max - min) / (num5 - min) <= 0.9523809523809523)
						{
							ticks.RemoveAt(ticks.Count - 1);
						}
					}
					else if ((max - min) / (num5 - min) > 0.9523809523809523)
					{
						value3 = ChartMath.RoundToDecimals(num5 + majorUnit, num4);
						ticks.Add(value3);
					}
				}
				// After reversal the non-negative ticks run from highest down to zero, and the
				// negative ticks appended next keep the whole list descending.
				ticks.Reverse();
				value3 = 0.0 - majorUnit;
				while (value3 >= lowestTick || lowestTick - value3 < majorUnit)
				{
					value3 = ChartMath.RoundToDecimals(value3, num4);
					ticks.Add(value3);
					value3 -= majorUnit;
				}
				if (tightenMin)
				{
					double x2 = 2147483647.0;
					if (ticks.Count > 0)
					{
						x2 = (double)ticks[ticks.Count - 1];
					}
					if (min - x2 > majorUnit)
					{
						x2 += majorUnit;
						if ((min - max) / (x2 - max) <= 0.9523809523809523)
						{
							ticks.RemoveAt(ticks.Count - 1);
						}
					}
					else if ((min - max) / (x2 - max) > 0.9523809523809523)
					{
						value3 = ChartMath.RoundToDecimals(x2 - majorUnit, num4);
						ticks.Add(value3);
					}
				}
			}
			// For time-scale or special-group charts, an end tick a full unit or more beyond the
			// data is removed when that side is tightened, but only while more than three ticks
			// remain.
			if (ticks.Count >= 2)
			{
				if (timeScale || IsSpecialChartGroup(chartArea))
				{
					if ((double)ticks[0] >= max + majorUnit && (double)ticks[0] != 0.0)
					{
						if (tightenMax && ticks.Count > 3)
						{
							ticks.RemoveAt(0);
						}
					}
				}
				if (timeScale || IsSpecialChartGroup(chartArea))
				{
					if ((double)ticks[ticks.Count - 1] <= min - majorUnit && (double)ticks[ticks.Count - 1] != 0.0)
					{
						if (tightenMin && ticks.Count > 3)
						{
							ticks.RemoveAt(ticks.Count - 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills labels with category values and sets each point's XValue to its 1-based position.
		/// Unless the category or date path returns first, the axis ends with MinValue 1, MajorUnit
		/// 1, and MaxValue equal to the largest point count, or the rounded volume value when yob
		/// is set and that is larger.
		/// </summary>
		internal static void PrepareAxisLabels(RenderContext context, Axis axis, ArrayList labels, Rectangle bounds, ChartType chartType, SeriesCollection series, bool flag2)
		{
			labels.Clear();
			ChartArea chartArea = axis.GetChartArea();
			int num = GetMaxPointCount(series.GetInnerList());
			// Category chart types without yob are laid out instead by ApplyAxisLayout from the
			// margin-adjusted data range.
			if (IsCategoryType(chartType) && !axis.yob)
			{
				axis.imethod_5();
				axis.imethod_3();
				bool flag = ComputeRangeWithMargins(series.GetInnerList(), out double num2, out double num3, axis);
				ApplyAxisLayout(context, axis, num3, num2, flag, labels, chartType, bounds, true, series.SeriesAt(0));
				return;
			}
			SeriesCollection volumeSeries = new SeriesCollection(chartArea);
			SeriesCollection otherSeries = new SeriesCollection(chartArea);
			new ArrayList();
			double num4 = 0.0;
			// With yob set, Volume series are split out and only they feed the range. The second
			// out value, rounded up, can extend the numbered labels and the axis maximum beyond
			// the point count.
			if (axis.yob)
			{
				foreach (ChartSeries item in series)
				{
					if (item.GetChartType() == ChartType.Volume)
					{
						volumeSeries.AddSeries(item);
					}
					else
					{
						otherSeries.AddSeries(item);
					}
				}
				axis.imethod_5();
				axis.imethod_3();
				ComputeRangeWithMargins(volumeSeries.GetInnerList(), out double num5, out num4, axis);
				num4 = System.Math.Ceiling(num4);
			}
			else
			{
				otherSeries = series;
			}
			// This must run before the check below, because it can switch an Automatic axis to
			// TimeScale.
			DetectCategoryType(axis);
			if (axis.CategoryType == AxisCategoryType.TimeScale)
			{
				BuildDateTickLabels(context, axis, bounds, chartType, otherSeries, flag2);
				return;
			}
			ArrayList arrayList = new ArrayList();
			// Axis type 0 reads the first label group; any other type reads the second.
			if ((int)axis.GetAxisType() == 0)
			{
				arrayList = chartArea.GetSeriesCollection().GetFirstGroup();
			}
			else
			{
				arrayList = chartArea.GetSeriesCollection().GetSecondGroup();
			}
			// When labels exist, at most num tags are copied, and every point gets the X value 1,
			// 2, 3 in point order.
			if (arrayList.Count > 0)
			{
				for (int i = 0; i < arrayList.Count; i++)
				{
					if (i >= num)
					{
						break;
					}
					ChartLabel label = (ChartLabel)arrayList[i];
					labels.Add(label.Tag());
				}
				for (int j = 0; j < otherSeries.Count; j++)
				{
					ChartSeries series2 = otherSeries.SeriesAt(j);
					for (int k = 0; k < series2.GetPoints().Count; k++)
					{
						series2.GetPoints().GetPoint(k).XValue = k + 1;
					}
				}
			}
			else if (chartType == ChartType.Bubble)
			{
				// Bubble charts number their labels by the first series' point count, not by the
				// largest count.
				for (int l = 1; l <= otherSeries[0].Points.Count; l++)
				{
					labels.Add(l);
					arrayList.Add(new ChartLabel(null, l));
				}
			}
			else
			{
				for (int m = 1; m <= num; m++)
				{
					labels.Add(m);
					arrayList.Add(new ChartLabel(null, m));
				}
				if (axis.yob)
				{
					// Numbering continues past the point count up to the volume maximum; for
					// example, 5 points and a volume value of 8 give labels 1 through 8.
					for (int n = num + 1; (double)n <= num4; n++)
					{
						labels.Add(n);
						arrayList.Add(new ChartLabel(null, n));
					}
				}
				for (int num6 = 0; num6 < otherSeries.Count; num6++)
				{
					ChartSeries series3 = otherSeries.SeriesAt(num6);
					for (int num7 = 0; num7 < series3.GetPoints().Count; num7++)
					{
						series3.GetPoints().GetPoint(num7).XValue = (double)(num7 + 1);
					}
				}
			}
			if (axis.yob)
			{
				axis.MinValue = 1.0;
				axis.MaxValue = (double)((num <= num4) ? num4 : num);
			}
			else
			{
				axis.MinValue = 1.0;
				axis.MaxValue = (double)num;
			}
			axis.MajorUnit = 1.0;
			// The minor unit is half a category.
			axis.MinorUnit = axis.MajorUnit / 2.0;
		}

		/// <summary>
		/// Switches an Automatic axis to TimeScale only when there are no group lists, the first
		/// label is hidden with date-like text, and every non-collapsed later label has a non-empty
		/// tag of type Boolean, Int32, Double or DateTime. The first label's own tag is not
		/// checked, and a Decimal or string tag keeps the axis Automatic.
		/// </summary>
		private static void DetectCategoryType(Axis axis)
		{
			if (axis.CategoryType != AxisCategoryType.Automatic)
			{
				return;
			}
			ChartArea chartArea = axis.GetChartArea();
			ArrayList arrayList = new ArrayList();
			ArrayList[] groups;
			if ((int)axis.GetAxisType() == 0)
			{
				arrayList = chartArea.GetSeriesCollection().GetFirstGroup();
				groups = chartArea.GetSeriesCollection().GetGroupLists();
			}
			else
			{
				arrayList = chartArea.GetSeriesCollection().GetSecondGroup();
				groups = chartArea.GetSeriesCollection().GetSortedGroups();
			}
			if (groups != null)
			{
				return;
			}
			if (arrayList.Count > 0)
			{
				ChartLabel label = (ChartLabel)arrayList[0];
				if (label.IsHidden() && IsDateFormat(label.Text()))
				{
					bool flag = true;
					for (int num = 1; num < arrayList.Count; num++)
					{
						ChartLabel label2 = (ChartLabel)arrayList[num];
						if (!label2.IsCollapsed())
						{
							bool flag3 = false;
							if (label2.Tag() == null)
							{
								flag3 = true;
							}
							else if (label2.Tag().Equals(""))
							{
								flag3 = true;
							}
							if (flag3)
							{
								flag = false;
								break;
							}
							bool flag4 = false;
							switch (Type.GetTypeCode(label2.Tag().GetType()))
							{
								case TypeCode.Boolean:
								case TypeCode.Int32:
								case TypeCode.Double:
								case TypeCode.DateTime:
									flag4 = true;
									break;
								case TypeCode.Decimal:
									break;
							}
							if (!flag4)
							{
								flag = false;
								break;
							}
						}
					}
					if (flag)
					{
						axis.CategoryType = AxisCategoryType.TimeScale;
					}
				}
			}
		}

		/// <summary>
		/// Runs the same test as DetectCategoryType without changing the axis, but also requires at
		/// least one non-collapsed label after the first. An explicitly set category type simply
		/// returns whether it is TimeScale.
		/// </summary>
		private static bool IsTextCategoryAxis(Axis axis)
		{
			if (axis.CategoryType != AxisCategoryType.Automatic)
			{
				return axis.CategoryType == AxisCategoryType.TimeScale;
			}
			ChartArea chartArea = axis.GetChartArea();
			ArrayList arrayList = new ArrayList();
			ArrayList[] groups;
			if ((int)axis.GetAxisType() == 0)
			{
				arrayList = chartArea.GetSeriesCollection().GetFirstGroup();
				groups = chartArea.GetSeriesCollection().GetGroupLists();
			}
			else
			{
				arrayList = chartArea.GetSeriesCollection().GetSecondGroup();
				groups = chartArea.GetSeriesCollection().GetSortedGroups();
			}
			if (groups != null)
			{
				return false;
			}
			if (arrayList.Count <= 0)
			{
				return false;
			}
			ChartLabel label = (ChartLabel)arrayList[0];
			if (!label.IsHidden() || !IsDateFormat(label.Text()))
			{
				return false;
			}
			bool flag = true;
			bool flag2 = true;
			for (int num = 1; num < arrayList.Count; num++)
			{
				ChartLabel label2 = (ChartLabel)arrayList[num];
				if (label2.IsCollapsed())
				{
					continue;
				}
				bool flag3 = false;
				if (label2.Tag() == null)
				{
					flag3 = true;
				}
				else if (label2.Tag().Equals(""))
				{
					flag3 = true;
				}
				// flag2 records that some later label was examined, so a single label or an
				// all-collapsed tail returns false.
				flag2 = false;
				if (flag3)
				{
					flag = false;
					break;
				}
				bool flag4 = false;
				switch (Type.GetTypeCode(label2.Tag().GetType()))
				{
					case TypeCode.Boolean:
					case TypeCode.Int32:
					case TypeCode.Double:
					case TypeCode.DateTime:
						flag4 = true;
						break;
					case TypeCode.Decimal:
						break;
				}
				if (!flag4)
				{
					flag = false;
					break;
				}
			}
			if (flag && !flag2)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lower-cases the text and searches it for substrings fetched from FeatureFlags. Either of
		/// the first two marks a match; otherwise the third matches only when neither of the last
		/// two appears. Null returns false.
		/// </summary>
		private static bool IsDateFormat(string format)
		{
			if (format == null)
			{
				return false;
			}
			format = format.ToLower();
			if (format.IndexOf(FeatureFlags.atbh(240004)) == -1 && format.IndexOf(FeatureFlags.atbh(240010)) == -1)
			{
				if (format.IndexOf(FeatureFlags.atbh(240016)) != -1 && format.IndexOf(FeatureFlags.atbh(240022)) == -1 && format.IndexOf(FeatureFlags.atbh(240028)) == -1)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true only for the six chart types listed.
		/// </summary>
		private static bool IsDateTimeUnit(ChartType chartType)
		{
			return chartType == ChartType.CandleStick || chartType == ChartType.OpenClose || chartType == ChartType.Boxplot || chartType == ChartType.HighLow || chartType == ChartType.HighLowClose || chartType == ChartType.HighLowOpenClose;
		}

		/// <summary>
		/// Builds the date tick list in ynv, lowest first, from label ordinals. Labels are cut to
		/// the largest point count. If the group is empty, or any non-collapsed label has no valid
		/// ordinal, hidden synthetic labels 1..num are used instead, with a format chosen by
		/// BaseUnitScale.
		/// </summary>
		private static void BuildDateTickLabels(RenderContext context, Axis axis, Rectangle bounds, ChartType chartType, SeriesCollection series, bool flag2)
		{
			ChartArea chartArea = axis.GetChartArea();
			ArrayList arrayList = axis.ynv;
			ArrayList arrayList2 = new ArrayList();
			if ((int)axis.GetAxisType() == 0)
			{
				arrayList2 = chartArea.GetSeriesCollection().GetFirstGroup();
			}
			else
			{
				arrayList2 = chartArea.GetSeriesCollection().GetSecondGroup();
			}
			int num = GetMaxPointCount(series.GetInnerList());
			bool flag = false;
			if (arrayList2.Count == 0)
			{
				flag = true;
			}
			ArrayList arrayList3 = new ArrayList();
			if (arrayList2.Count > 0)
			{
				// The group is trimmed to num entries before its clone is walked.
				if (num < arrayList2.Count)
				{
					arrayList2.RemoveRange(num, arrayList2.Count - num);
				}
				ArrayList arrayList4 = new ArrayList();
				arrayList4 = (ArrayList)arrayList2.Clone();
				for (int num2 = 0; num2 < arrayList4.Count; num2++)
				{
					ChartLabel label = (ChartLabel)arrayList4[num2];
					int value = ToAxisOrdinal(label.Tag(), axis.GetChartArea().vmethod_0());
					// ToAxisOrdinal returns -10000 for null. A negative value on a collapsed label
					// is skipped, but on any other label it discards everything collected so far.
					if (value >= 0)
					{
						arrayList3.Add(value);
					}
					else if (!label.IsCollapsed())
					{
						flag = true;
						arrayList3.Clear();
						arrayList2.Clear();
						break;
					}
				}
			}
			if (flag)
			{
				string format = "";
				if (axis.BaseUnitScale == DateUnit.Days)
				{
					format = FeatureFlags.atbh(240034);
				}
				else if (axis.BaseUnitScale == DateUnit.Months)
				{
					format = FeatureFlags.atbh(240054);
				}
				else
				{
					format = FeatureFlags.atbh(240070);
				}
				for (int num3 = 1; num3 <= num; num3++)
				{
					ChartLabel label2 = new ChartLabel(null, num3);
					label2.IsVisible(false);
					label2.Text(format);
					arrayList2.Add(label2);
					arrayList3.Add(num3);
				}
			}
			// Point k of every series gets the ordinal of label k; positions without a point are
			// skipped.
			for (int num4 = 0; num4 < series.Count; num4++)
			{
				ChartSeries item = series.SeriesAt(num4);
				for (int num5 = 0; num5 < arrayList2.Count; num5++)
				{
					DataPoint point = item.GetPoints().GetPoint(num5);
					if (point != null)
					{
						ChartLabel label3 = (ChartLabel)arrayList2[num5];
						int num6 = ToAxisOrdinal(label3.Tag(), axis.GetChartArea().vmethod_0());
						point.XValue = num6;
					}
				}
			}
			ArrayList sorted = new ArrayList();
			sorted.AddRange(arrayList3);
			// Sorting lets the smallest and largest ordinals set the axis ends, each moved by
			// GetPeriodStart to the start of its period in the current BaseUnitScale.
			sorted.Sort();
			if (axis.imethod_5() && sorted.Count > 0)
			{
				axis.MaxValue = AxisLabelLayout.GetPeriodStart(axis.BaseUnitScale, (int)sorted[sorted.Count - 1], chartArea.vmethod_0());
			}
			if (axis.imethod_3() && sorted.Count > 0)
			{
				axis.MinValue = AxisLabelLayout.GetPeriodStart(axis.BaseUnitScale, (int)sorted[0], chartArea.vmethod_0());
			}
			// The base unit is chosen after the ends are set, but before ComputeAxisUnits and the
			// tick walk, both of which use it.
			if (axis.imethod_0())
			{
				DateUnit baseUnit = GetDateBaseUnit(sorted, chartArea.vmethod_0());
				axis.BaseUnitScale = baseUnit;
			}
			ComputeAxisUnits(context, axis, bounds, chartType, flag2, flag);
			// Ticks start at MinValue and advance by MajorUnit in MajorUnitScale through
			// AddDateUnits until they pass MaxValue; MaxValue itself is included when a step lands
			// on it exactly.
			int num7 = (int)axis.MinValue;
			int num8 = (int)axis.MaxValue;
			int num9 = num7;
			arrayList.Clear();
			arrayList.Add(num7);
			num9 = AxisLabelLayout.AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, num9, chartArea.vmethod_0());
			while (num8 - num9 >= 0)
			{
				arrayList.Add(num9);
				num9 = AxisLabelLayout.AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, num9, chartArea.vmethod_0());
			}
		}

		/// <summary>
		/// Scans consecutive ordinals. Any gap shorter than 28 days gives Days, and no later pair
		/// can undo that; otherwise a gap under one year gives Months; fewer than two values give
		/// Years. For example, two dates 14 days apart give Days.
		/// </summary>
		private static DateUnit GetDateBaseUnit(IList values, bool date1904)
		{
			DateUnit result = DateUnit.Years;
			int num = 28;
			for (int i = 0; i < values.Count - 1; i++)
			{
				DateTime current = AxisLabelLayout.ToDate((int)values[i], date1904);
				DateTime next = AxisLabelLayout.ToDate((int)values[i + 1], date1904);
				if (current.AddDays((double)num) > next)
				{
					result = DateUnit.Days;
				}
				else if (current.AddYears(1) > next && result == DateUnit.Years)
				{
					result = DateUnit.Months;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a label tag to an integer axis ordinal. DateTime goes through ToSerial with the
		/// date1904 setting, and Boolean, Int32 and Double go through Convert.ToInt32, so true
		/// gives 1 and 2.5 gives 2. Strings and other types go through ChartMath.ToIntOrDefault
		/// with -10000 as the default, and null returns -10000.
		/// </summary>
		[Flag(true)]
		internal static int ToAxisOrdinal(object value, bool date1904)
		{
			int result = -10000;
			if (value == null)
			{
				return result;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.DateTime:
				{
					DateTime data = Convert.ToDateTime(value);
					return AxisLabelLayout.ToSerial(data, date1904);
				}
				default:
					return ChartMath.ToIntOrDefault(value, result);
				case TypeCode.String:
					return ChartMath.ToIntOrDefault(value, result);
				case TypeCode.Boolean:
				case TypeCode.Int32:
				case TypeCode.Double:
					return Convert.ToInt32(value);
			}
		}
	}
}
