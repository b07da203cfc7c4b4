/*
 * Chooses date-axis major and minor units and tick-label rotation, builds descending value-axis
 * tick lists with fitted scale bounds, and flattens multi-level category label trees.
 * AutoScaleAxis measures the label of the axis maximum and counts base units across the range. If
 * every label fits, it keeps one-unit steps; if not, it widens the step into larger day, month or
 * year units, first rotating labels to 45 and then 90 degrees when auto rotation allows.
 * ComputeAxisScale calls InitScaleRange to round the range and pick a build direction, then
 * alternates BuildTickValues3 and MeasureTickLabels while raising the major unit until the labels
 * fit, and writes the end ticks back as the axis limits. GetLevelLists and GetLeafItems use
 * GetCategoryDepth and CollectLevelItems to pull one tree level at a time.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Charting6
{
using Numerics = cok;
using TextLayout = ced;
using LabelStyles = bpo;
using DataModel = aoc;
using Categories = bem;
using SeriesData = SeriesModel;
using AxisContracts = aru;
using AxisOptions = boz;
internal partial struct AxisHelper
{
	/// <summary>
	/// Writes MajorUnit, MinorUnit, their scales and possibly the tick-label Rotation straight into
	/// the axis and returns nothing. The branch depends on which of the major and minor units are
	/// auto: both auto, only major auto, only minor auto, or neither, where only rotation can
	/// change. isValueAxis measures along the height of bounds instead of the width, and
	/// isAfterWrap blocks any further rotation change.
	/// </summary>
	private static void AutoScaleAxis(Graphics2.RenderContext context, Charting18.Axis axis, Rectangle bounds, Stacking.ChartType chartType, bool isValueAxis, bool isAfterWrap)
	{
		if (!Config2.FeatureFlags.IsEnabled(9988))
		{
			return;
		}
		ChartModel2.ChartArea area = axis.GetScaleInfo();
		float gap = 0f;
		// Only the label for the axis maximum is measured, and its size stands for every label;
		// the bounds size is passed as the measuring limit.
		string valueString = Charting22.AxisRenderer.FormatAxisLabel(axis, axis.MaxValue);
		SizeF textSize = new SizeF((float)bounds.Width, (float)bounds.Height);
		bool isRotateLabel = axis.GetTickLabels().IsRotateAuto();
		Size labelSize = TextLayout.TextMeasurer.Measure(area.GetGraphics(), valueString, 0, axis.GetTickLabels().Font, textSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
		float available;
		float labelExtent;
		// On a value axis labels stack vertically, so each one uses its height.
		if (isValueAxis)
		{
			available = (float)bounds.Height;
			labelExtent = (float)labelSize.Height;
		}
		else
		{
			available = (float)bounds.Width;
			// With auto rotation the starting extent is the unrotated width, because the loops
			// below try the rotations themselves.
			if (isRotateLabel)
			{
				labelExtent = (float)labelSize.Width;
			}
			else if (axis.GetTickLabels().Rotation == 0)
			{
				labelExtent = (float)labelSize.Width;
			}
			else if (axis.GetTickLabels().Rotation == 90 || axis.GetTickLabels().Rotation == -90)
			{
				labelExtent = (float)labelSize.Height;
			}
			else
			{
				// A label slanted at an angle spans height / sin(angle) along the axis; a
				// 12-pixel-high label at 30 degrees spans 12 / 0.5 = 24 pixels.
				labelExtent = (float)((double)labelSize.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().Rotation) * 3.141592653589793 / 180.0));
			}
		}
		// Both ends are truncated to whole numbers before units are counted between them.
		int maxValue = (int)axis.MaxValue;
		int minValue = (int)axis.MinValue;
		Units.DateUnit baseUnitScale = axis.BaseUnitScale;
		int count;
		// When labels sit on the tick marks and no data table is shown, the unit count is used as
		// is and is raised to 1 for an empty range; otherwise one extra slot is added.
		if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
		{
			count = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maxValue, minValue, axis.GetScaleInfo().IsDate1904());
			if (count == 0)
			{
				count = 1;
			}
		}
		else
		{
			count = Charting22.AxisRenderer.CountUnitsBetween(baseUnitScale, maxValue, minValue, axis.GetScaleInfo().IsDate1904()) + 1;
		}
		if (axis.IsMajorUnitAuto() && axis.IsMinorUnitAuto())
		{
			bool fits = false;
			// Tries the current rotation, then 45, then 90. It exits once count * (extent + gap)
			// is below the available length, when rotation may not change, or when the label is
			// already rotated; in that last case 45 moves to 90 on the way out and the new fit is
			// not rechecked.
			while (true)
			{
				if ((float)count * (labelExtent + gap) < available)
				{
					fits = true;
					break;
				}
				if (!isRotateLabel || isAfterWrap)
				{
					break;
				}
				if (axis.GetTickLabels().Rotation != 0)
				{
					if (axis.GetTickLabels().Rotation == 45)
					{
						axis.GetTickLabels().Rotation = 90;
						labelExtent = (float)labelSize.Height;
					}
					break;
				}
				axis.GetTickLabels().Rotation = 45;
				labelExtent = (float)((double)labelSize.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().Rotation) * 3.141592653589793 / 180.0));
			}
			// Every base unit gets its own label and tick.
			if (fits)
			{
				axis.MajorUnit = 1.0;
				axis.MinorUnit = 1.0;
				axis.MajorUnitScale = axis.BaseUnitScale;
				axis.MinorUnitScale = axis.BaseUnitScale;
				return;
			}
			// Labels still at a positive angle have their extent doubled, which allows fewer
			// labels per span before the step is computed.
			if (isRotateLabel && !isAfterWrap && axis.GetTickLabels().Rotation > 0)
			{
				labelExtent *= 2f;
			}
			// Clamped to 1 so the divisions below never divide by zero, even when one label is
			// wider than the whole axis.
			int labelsPerSpan = (int)(available / (labelExtent + gap));
			if (labelsPerSpan < 1)
			{
				labelsPerSpan = 1;
			}
			// Ceiling division: with count 100 and 8 labels per span, 100 % 8 = 4, so step = 12 +
			// 1 = 13 base units per label.
			int step = (count % labelsPerSpan == 0) ? (count / labelsPerSpan) : (count / labelsPerSpan + 1);
			// Day ladder: a step up to 2 stays in days; 3 to 7 becomes 7 days; 8 to 14 becomes 14
			// days with a 7-day minor; 15 to 30 becomes 1 month; up to 360 becomes the rounded-up
			// count of 30-day months; anything larger becomes rounded-up 360-day years. For
			// example, step 75 gives 75 % 30 = 15, so the major unit is 2 + 1 = 3 months and the
			// minor unit is 1.
			if (axis.BaseUnitScale == Units.DateUnit.Days)
			{
				if (step <= 2)
				{
					axis.MajorUnit = (double)step;
					axis.MinorUnit = 1.0;
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MinorUnitScale = axis.BaseUnitScale;
					return;
				}
				if (step > 2 && step <= 7)
				{
					axis.MajorUnit = 7.0;
					axis.MinorUnit = 1.0;
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MinorUnitScale = axis.BaseUnitScale;
					return;
				}
				if (step > 7 && step <= 14)
				{
					axis.MajorUnit = 14.0;
					axis.MinorUnit = 7.0;
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MinorUnitScale = axis.BaseUnitScale;
					return;
				}
				if (step > 14 && step <= 30)
				{
					axis.MajorUnit = 1.0;
					axis.MinorUnit = 1.0;
					axis.MajorUnitScale = Units.DateUnit.Months;
					axis.MinorUnitScale = Units.DateUnit.Months;
					return;
				}
				if (step > 30 && step <= 360)
				{
					axis.MajorUnit = (step % 30 == 0) ? (double)(step / 30) : (double)(step / 30 + 1);
					// The minor unit is half the major unit truncated, with a floor of 1: a major
					// of 5 gives 2, and a major of 1 gives 0, which is raised to 1.
					axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
					axis.MajorUnitScale = Units.DateUnit.Months;
					axis.MinorUnitScale = Units.DateUnit.Months;
					return;
				}
				axis.MajorUnit = (step % 360 == 0) ? (double)(step / 360) : (double)(step / 360 + 1);
				axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
				axis.MajorUnitScale = Units.DateUnit.Years;
				axis.MinorUnitScale = Units.DateUnit.Years;
				return;
			}
			// Month base: a step below 12 stays in months; otherwise it becomes rounded-up years,
			// so 18 months gives 2 years with a minor unit of 1.
			if (axis.BaseUnitScale == Units.DateUnit.Months)
			{
				if (step < 12)
				{
					axis.MajorUnit = (double)step;
					axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
					axis.MajorUnitScale = Units.DateUnit.Months;
					axis.MinorUnitScale = Units.DateUnit.Months;
					return;
				}
				axis.MajorUnit = (step % 12 == 0) ? (double)(step / 12) : (double)(step / 12 + 1);
				axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
				axis.MajorUnitScale = Units.DateUnit.Years;
				axis.MinorUnitScale = Units.DateUnit.Years;
				return;
			}
			// Any other base scale, such as years, uses the step directly in years.
			axis.MajorUnit = (double)step;
			axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
			axis.MajorUnitScale = Units.DateUnit.Years;
			axis.MinorUnitScale = Units.DateUnit.Years;
			return;
		}
		if (axis.IsMajorUnitAuto() && !axis.IsMinorUnitAuto())
		{
			// Labels fall at the fixed minor unit here, so the count is the number of minor-scale
			// units in the range divided by MinorUnit, rounded up.
			int unitCount = Numerics.MathHelper.Ceiling((float)(Charting22.AxisRenderer.CountUnitSpan(axis.MinorUnitScale, maxValue, minValue, axis.GetScaleInfo().IsDate1904()) / axis.MinorUnit));
			if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				count = unitCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			else
			{
				count = unitCount + 1;
			}
			bool fits = false;
			while (true)
			{
				if ((float)count * (labelExtent + gap) < available)
				{
					fits = true;
					break;
				}
				if (!isRotateLabel || isAfterWrap)
				{
					break;
				}
				if (axis.GetTickLabels().Rotation != 0)
				{
					if (axis.GetTickLabels().Rotation == 45)
					{
						axis.GetTickLabels().Rotation = 90;
						labelExtent = (float)labelSize.Height;
					}
					break;
				}
				axis.GetTickLabels().Rotation = 45;
				labelExtent = (float)((double)labelSize.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().Rotation) * 3.141592653589793 / 180.0));
			}
			if (fits)
			{
				// When everything fits, the major unit simply copies the fixed minor unit and its
				// scale.
				axis.MajorUnitScale = axis.MinorUnitScale;
				axis.MajorUnit = axis.MinorUnit;
				return;
			}
			if (isRotateLabel && !isAfterWrap && axis.GetTickLabels().Rotation > 0)
			{
				labelExtent *= 2f;
			}
			int labelsPerSpan = (int)(available / (labelExtent + gap));
			if (labelsPerSpan < 1)
			{
				labelsPerSpan = 1;
			}
			int step = (count % labelsPerSpan == 0) ? (count / labelsPerSpan) : (count / labelsPerSpan + 1);
			if (axis.BaseUnitScale == Units.DateUnit.Days)
			{
				if (step <= 2)
				{
					// This ladder matches the both-auto one, but it respects the fixed minor unit.
					// A minor scale that compares greater than the base scale is copied into the
					// major unit outright; otherwise the chosen day count is used, raised to
					// MinorUnit if smaller.
					if (axis.MinorUnitScale > axis.BaseUnitScale)
					{
						axis.MajorUnitScale = axis.MinorUnitScale;
						axis.MajorUnit = axis.MinorUnit;
						return;
					}
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MajorUnit = (double)step;
					if (axis.MajorUnit < axis.MinorUnit)
					{
						axis.MajorUnit = axis.MinorUnit;
					}
					return;
				}
				if (step > 2 && step <= 7)
				{
					if (axis.MinorUnitScale > axis.BaseUnitScale)
					{
						axis.MajorUnitScale = axis.MinorUnitScale;
						axis.MajorUnit = axis.MinorUnit;
						return;
					}
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MajorUnit = 7.0;
					if (axis.MajorUnit < axis.MinorUnit)
					{
						axis.MajorUnit = axis.MinorUnit;
					}
					return;
				}
				if (step > 7 && step <= 14)
				{
					if (axis.MinorUnitScale > axis.BaseUnitScale)
					{
						axis.MajorUnitScale = axis.MinorUnitScale;
						axis.MajorUnit = axis.MinorUnit;
						return;
					}
					axis.MajorUnitScale = axis.BaseUnitScale;
					axis.MajorUnit = 14.0;
					if (axis.MajorUnit < axis.MinorUnit)
					{
						axis.MajorUnit = axis.MinorUnit;
					}
					return;
				}
				if (step > 14 && step <= 30)
				{
					// For month and year results, a Years minor unit replaces the major unit
					// outright. The MinorUnit floor applies only when both units are in months
					// (or, below, both in years), so the two counts share a unit.
					if (axis.MinorUnitScale == Units.DateUnit.Years)
					{
						axis.MajorUnitScale = axis.MinorUnitScale;
						axis.MajorUnit = axis.MinorUnit;
						return;
					}
					axis.MajorUnitScale = Units.DateUnit.Months;
					axis.MajorUnit = 1.0;
					if (axis.MajorUnit < axis.MinorUnit && axis.MinorUnitScale == Units.DateUnit.Months)
					{
						axis.MajorUnit = axis.MinorUnit;
					}
					return;
				}
				if (step > 30 && step <= 360)
				{
					if (axis.MinorUnitScale == Units.DateUnit.Years)
					{
						axis.MajorUnitScale = axis.MinorUnitScale;
						axis.MajorUnit = axis.MinorUnit;
						return;
					}
					axis.MajorUnitScale = Units.DateUnit.Months;
					axis.MajorUnit = (step % 30 == 0) ? (double)(step / 30) : (double)(step / 30 + 1);
					if (axis.MajorUnit < axis.MinorUnit && axis.MinorUnitScale == Units.DateUnit.Months)
					{
						axis.MajorUnit = axis.MinorUnit;
					}
					return;
				}
				axis.MajorUnit = (step % 360 == 0) ? (double)(step / 360) : (double)(step / 360 + 1);
				axis.MajorUnitScale = Units.DateUnit.Years;
				if (axis.MajorUnit < axis.MinorUnit && axis.MinorUnitScale == Units.DateUnit.Years)
				{
					axis.MajorUnit = axis.MinorUnit;
				}
				return;
			}
			if (axis.BaseUnitScale == Units.DateUnit.Months)
			{
				if (step < 12)
				{
					// A step below 12 months takes the larger of step and MinorUnit when the minor
					// unit is in months; a minor unit in any other scale is copied into the major
					// unit as years.
					if (axis.MinorUnitScale == Units.DateUnit.Months)
					{
						if (axis.MinorUnit <= (double)step)
						{
							axis.MajorUnit = (double)step;
							axis.MajorUnitScale = Units.DateUnit.Months;
						}
						else
						{
							axis.MajorUnit = axis.MinorUnit;
							axis.MajorUnitScale = Units.DateUnit.Months;
						}
					}
					else
					{
						axis.MajorUnit = axis.MinorUnit;
						axis.MajorUnitScale = Units.DateUnit.Years;
					}
					return;
				}
				// Converts the month step to years, rounding up: 13 becomes 2.
				step = (step % 12 == 0) ? (step / 12) : (step / 12 + 1);
				// A month minor unit lets the year step stand as is; a year minor unit keeps the
				// larger of step and MinorUnit.
				if (axis.MinorUnitScale == Units.DateUnit.Months)
				{
					axis.MajorUnit = (double)step;
					axis.MajorUnitScale = Units.DateUnit.Years;
					return;
				}
				if (axis.MinorUnit <= (double)step)
				{
					axis.MajorUnit = (double)step;
					axis.MajorUnitScale = Units.DateUnit.Years;
					return;
				}
				axis.MajorUnit = axis.MinorUnit;
				axis.MajorUnitScale = Units.DateUnit.Years;
				return;
			}
			// Year base: the major unit is the larger of step and MinorUnit, in years.
			if (axis.MinorUnit <= (double)step)
			{
				axis.MajorUnit = (double)step;
			}
			else
			{
				axis.MajorUnit = axis.MinorUnit;
			}
			axis.MajorUnitScale = Units.DateUnit.Years;
			return;
		}
		if (!axis.IsMajorUnitAuto() && axis.IsMinorUnitAuto())
		{
			// Major fixed and minor auto: the minor unit is half the major unit, at least 1, in
			// the same scale. Rotation is only adjusted when auto rotation is allowed.
			axis.MinorUnit = ((int)(axis.MajorUnit / 2.0) == 0) ? 1.0 : (double)((int)(axis.MajorUnit / 2.0));
			axis.MinorUnitScale = axis.MajorUnitScale;
			if (!isRotateLabel || isAfterWrap)
			{
				return;
			}
			int unitCount = Numerics.MathHelper.Ceiling((float)(Charting22.AxisRenderer.CountUnitSpan(axis.MajorUnitScale, maxValue, minValue, axis.GetScaleInfo().IsDate1904()) / axis.MajorUnit));
			if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				count = unitCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			else
			{
				count = unitCount + 1;
			}
			// While the labels are too long, a rotation of 0 becomes 45 and the fit is rechecked;
			// 45 becomes 90 and the method returns; any other rotation returns unchanged.
			while ((float)count * (labelExtent + gap) > available)
			{
				if (axis.GetTickLabels().Rotation != 0)
				{
					if (axis.GetTickLabels().Rotation == 45)
					{
						axis.GetTickLabels().Rotation = 90;
					}
					return;
				}
				axis.GetTickLabels().Rotation = 45;
				labelExtent = (float)((double)labelSize.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().Rotation) * 3.141592653589793 / 180.0));
			}
			return;
		}
		// Both units fixed: only the rotation can change, using the same loop and counting spans
		// of the major unit.
		if (isRotateLabel && !isAfterWrap)
		{
			int unitCount = Numerics.MathHelper.Ceiling((float)(Charting22.AxisRenderer.CountUnitSpan(axis.MajorUnitScale, maxValue, minValue, axis.GetScaleInfo().IsDate1904()) / axis.MajorUnit));
			if (!axis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				count = unitCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			else
			{
				count = unitCount + 1;
			}
			while ((float)count * (labelExtent + gap) > available)
			{
				if (axis.GetTickLabels().Rotation != 0)
				{
					if (axis.GetTickLabels().Rotation == 45)
					{
						axis.GetTickLabels().Rotation = 90;
					}
					return;
				}
				axis.GetTickLabels().Rotation = 45;
				labelExtent = (float)((double)labelSize.Height / Math.Sin(Math.Abs((double)axis.GetTickLabels().Rotation) * 3.141592653589793 / 180.0));
			}
		}
	}

	/// <summary>
	/// Converts each category item's value to an int through ToAxisValue, keeping input order;
	/// every element must be a CategoryItem or the cast throws.
	/// </summary>
	internal static ArrayList MeasureLabelWidths(ArrayList items, bool isDateAxis)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			int value = AxisHelper.ToAxisValue(((Categories.CategoryItem)items[i]).GetValue(), isDateAxis);
			result.Add(value);
		}
		return result;
	}

	/// <summary>
	/// Works in the axis's log-scale space through ToLogScale and FromLogScale. Fills tickValues in
	/// descending order and sets MaxValue, MinValue and auto units on the axis. The return on the
	/// feature-flag check leaves both the axis and tickValues untouched.
	/// </summary>
	internal static void ComputeAxisScale(Graphics2.RenderContext context, Charting18.Axis axis, double maxValue, double minValue, ArrayList tickValues, Stacking.ChartType chartType, Rectangle bounds, bool isHorizontal, SeriesModel.Series2 series)
	{
		if (Config2.FeatureFlags.IsEnabled(9992))
		{
			return;
		}
		double originalMax = maxValue;
		double originalMin = minValue;
		axis.GetScaleInfo();
		// A range of exactly zero at both ends becomes 1 to 10 on the axis so a scale can still be
		// built; the local minValue stays 0.
		if (maxValue == minValue && maxValue == 0.0)
		{
			axis.MaxValue = 10.0;
			maxValue = 10.0;
			originalMax = 10.0;
			axis.MinValue = 1.0;
		}
		bool isMaxAuto = axis.IsMaxAuto();
		bool isMinAuto = axis.IsTitleShown();
		double majorUnit = 0.0;
		int direction = 1;
		bool isPercent = series.IsPercentStacked();
		// Percent-stacked series pin the auto maximum at 100 when the data reaches exactly 100,
		// and the minimum at 1 when the data minimum is at least 1 and IsTitleShown holds.
		if (isPercent)
		{
			if (maxValue == 100.0 && axis.IsMaxAuto())
			{
				axis.MaxValue = 100.0;
			}
			if (minValue >= 1.0 && axis.IsTitleShown())
			{
				axis.MinValue = 1.0;
			}
		}
		double scaleMax = 0.0;
		double scaleMin = 0.0;
		// May overwrite minValue and maxValue with fixed axis limits and sets majorUnit and the
		// build direction.
		AxisHelper.InitScaleRange(ref scaleMax, ref scaleMin, ref minValue, ref maxValue, ref majorUnit, ref direction, axis, isHorizontal);
		AxisHelper.BuildTickValues3(axis, direction, majorUnit, scaleMin, scaleMax, tickValues, originalMax, originalMin, isMaxAuto, isMinAuto, isPercent);
		int labelsExtent = AxisHelper.MeasureTickLabels(context, axis, isHorizontal, series, bounds);
		int available;
		// The length the labels must fit in is the inner plot area's width or height when one is
		// set, otherwise the bounds.
		if (axis.GetScaleInfo().IsInnerPlotAreaSet())
		{
			if (isHorizontal)
			{
				available = (int)axis.GetScaleInfo().GetPlotArea().GetWidth();
			}
			else
			{
				available = (int)axis.GetScaleInfo().GetPlotArea().GetHeight();
			}
		}
		else if (isHorizontal)
		{
			available = bounds.Width;
		}
		else
		{
			available = bounds.Height;
		}
		// Raises an auto major unit by 1 and rebuilds while the summed label extent is longer than
		// the axis. It stops when no more than 3 ticks remain or when the available length is
		// zero, so the loop cannot run forever on an empty axis.
		while (axis.IsMajorUnitAuto() && tickValues.Count > 3 && labelsExtent > available && available != 0)
		{
			majorUnit += 1.0;
			AxisHelper.BuildTickValues3(axis, direction, majorUnit, scaleMin, scaleMax, tickValues, originalMax, originalMin, isMaxAuto, isMinAuto, isPercent);
			labelsExtent = AxisHelper.MeasureTickLabels(context, axis, isHorizontal, series, bounds);
		}
		// Every build path leaves the list descending, so the first entry is the maximum and the
		// last is the minimum; both are converted back out of log space.
		if (tickValues.Count >= 2)
		{
			axis.MaxValue = axis.FromLogScale((double)tickValues[0]);
			axis.MinValue = axis.FromLogScale((double)tickValues[tickValues.Count - 1]);
			if (axis.IsMajorUnitAuto())
			{
				axis.MajorUnit = axis.FromLogScale(majorUnit);
			}
			if (axis.IsMinorUnitAuto())
			{
				axis.MinorUnit = axis.MajorUnit;
			}
		}
	}

	/// <summary>
	/// Sets up the scale for BuildTickValues3: direction 1 builds downward from scaleMax and
	/// direction 2 builds upward from scaleMin. An auto major unit starts at 1 with ceiling and
	/// floor rounding. A fixed unit truncates the minimum and adds one unit to the truncated
	/// maximum: a data maximum of 7.6 with unit 2 gives 9.
	/// </summary>
	private static void InitScaleRange(ref double scaleMax, ref double scaleMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int direction, Charting18.Axis axis, bool isHorizontal)
	{
		if (Config2.FeatureFlags.IsEnabled(9996))
		{
			return;
		}
		majorUnit = 1.0;
		double roundedMin;
		double roundedMax;
		if (axis.IsMajorUnitAuto())
		{
			roundedMin = AxisHelper.RoundMinAwayFromZero(dataMin);
			roundedMax = AxisHelper.RoundMaxAwayFromZero(dataMax);
		}
		else
		{
			majorUnit = axis.ToLogScale(axis.MajorUnit);
			roundedMin = (double)((int)dataMin);
			roundedMax = (double)((int)dataMax) + majorUnit;
		}
		scaleMin = roundedMin;
		scaleMax = roundedMax;
		// Four cases by IsMaxAuto and IsTitleShown. In the first case, a range with both ends
		// non-negative starts at 0, so data from 3 to 17 builds upward from 0.
		if (axis.IsMaxAuto() && axis.IsTitleShown())
		{
			if (roundedMin >= 0.0 && roundedMax >= 0.0)
			{
				axis.MinValue = axis.FromLogScale(0.0);
				direction = 2;
				scaleMin = 0.0;
				return;
			}
			axis.MinValue = axis.FromLogScale(roundedMin);
			direction = 2;
			scaleMin = roundedMin;
			return;
		}
		// Fixed maximum: builds downward from MaxValue, which also replaces the data maximum.
		if (!axis.IsMaxAuto() && axis.IsTitleShown())
		{
			direction = 1;
			scaleMax = axis.ToLogScale(axis.MaxValue);
			dataMax = scaleMax;
			return;
		}
		// Builds upward from the axis MinValue, which also replaces the data minimum.
		if (axis.IsMaxAuto() && !axis.IsTitleShown())
		{
			direction = 2;
			scaleMin = axis.ToLogScale(axis.MinValue);
			dataMin = scaleMin;
			return;
		}
		direction = 2;
		scaleMin = axis.ToLogScale(axis.MinValue);
		scaleMax = axis.ToLogScale(axis.MaxValue);
		dataMin = axis.ToLogScale(axis.MinValue);
		dataMax = axis.ToLogScale(axis.MaxValue);
	}

	/// <summary>
	/// Clears values and refills them in descending order. Starting from min 0 with max 17 and step
	/// 5, the upward path continues while a value is below max + step, adding 0, 5, 10, 15 and 20
	/// (20 &lt; 22) and stopping at 25; it then reverses the list to 20 down to 0. Values beyond a
	/// fixed limit are replaced by GetScaledMax or GetScaledMin.
	/// </summary>
	private static void BuildTickValues3(Charting18.Axis axis, int direction, double step, double min, double max, ArrayList values, double dataMax, double dataMin, bool isMaxAuto, bool isMinAuto, bool isPercent)
	{
		if (!Config2.FeatureFlags.IsEnabled(10000))
		{
			return;
		}
		values.Clear();
		if (direction == 1)
		{
			double value = max;
			while (value >= min || Numerics.MathHelper.Difference(min, value) < step)
			{
				if (!axis.IsTitleShown() && value < axis.GetScaledMin())
				{
					values.Add(axis.GetScaledMin());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			return;
		}
		if (direction == 2)
		{
			double value = min;
			while (value <= max || value < max + step)
			{
				if (!axis.IsMaxAuto() && value > axis.GetScaledMax())
				{
					values.Add(axis.GetScaledMax());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			values.Reverse();
			return;
		}
		// Any other direction builds outward from 0, first upward and reversed, then downward from
		// -step, so 0 is always a tick between the positive and negative runs.
		double current = 0.0;
		while (current <= max || Numerics.MathHelper.Difference(current, max) < step)
		{
			if (!axis.IsMaxAuto() && current > axis.GetScaledMax())
			{
				values.Add(axis.GetScaledMax());
			}
			else
			{
				values.Add(current);
			}
			current += step;
		}
		values.Reverse();
		current = 0.0 - step;
		while (current >= min || Numerics.MathHelper.Difference(min, current) < step)
		{
			if (!axis.IsTitleShown() && current < axis.GetScaledMin())
			{
				values.Add(axis.GetScaledMin());
			}
			else
			{
				values.Add(current);
			}
			current -= step;
		}
	}

	private static int MeasureTickLabels(Graphics2.RenderContext context, Charting18.Axis axis, bool isHorizontal, SeriesModel.Series2 series, Rectangle bounds)
	{
		if (Config2.FeatureFlags.IsEnabled(10004))
		{
			throw new NullReferenceException();
		}
		// Returns the summed length, along the axis, of the labels for each entry in
		// axis.gridLines. The first and last labels count half, since they overhang the ends. Each
		// end label subtracts 1 and each inner label subtracts 2 as an overlap allowance. Three
		// 40-pixel horizontal labels give 19 + 38 + 19 = 76.
		if (axis.TickLabelPosition == AxisOptions.TickLabelPosition.None)
		{
			return 0;
		}
		ChartModel2.ChartArea area = axis.GetScaleInfo();
		LabelStyles.LabelStyle labelStyle = axis.GetTickLabels();
		// The first data point, if any, supplies the number format and link flag used when the
		// tick labels are linked to the source.
		DataPoints2.DataPoint firstPoint = series.GetDataPoints().GetAt(0);
		string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
		bool formatLinked = firstPoint != null && firstPoint.IsFormatLinked();
		bool useSourceFormat = false;
		if (labelStyle.LinkedSource && firstPoint != null)
		{
			useSourceFormat = true;
		}
		int total = 0;
		for (int index = 0; index < axis.gridLines.Count; index++)
		{
			double value = axis.FromLogScale((double)axis.gridLines[index]);
			// Percent-stacked values are divided by 100 and take a fixed format from the flag
			// store, replacing the source format for this and all later labels.
			if (series.IsPercentStacked())
			{
				value /= 100.0;
				numberFormat = Config2.FeatureFlags.GetString(244510);
			}
			string text;
			if (useSourceFormat)
			{
				text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(area.GetLabelContext(), value, numberFormat, formatLinked);
			}
			else
			{
				text = Charting22.AxisRenderer.FormatAxisLabel(axis, value);
			}
			Size textSize = new Size(bounds.Width, bounds.Height);
			Size labelSize = TextLayout.TextMeasurer.MeasureInBounds(axis.GetScaleInfo().GetGraphics(), text, labelStyle.Rotation, labelStyle.Font, textSize, alf.TextAlignment.Center, alf.TextAlignment.Center);
			bool isEndLabel = index == 0 || index == axis.gridLines.Count - 1;
			if (isHorizontal)
			{
				total += isEndLabel ? labelSize.Width / 2 : labelSize.Width;
			}
			else
			{
				total += isEndLabel ? labelSize.Height / 2 : labelSize.Height;
			}
			if (isEndLabel)
			{
				total--;
			}
			else
			{
				total -= 2;
			}
		}
		return (int)((double)total + 0.5);
	}

	/// <summary>
	/// Works out to the ceiling of the value on both signs: 7.2 gives 8, 7 stays 7, and -7.8 gives
	/// -floor(7.8) = -7.
	/// </summary>
	private static double RoundMaxAwayFromZero(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (isPositive)
		{
			double rounded = Numerics.MathHelper.Floor(value);
			if (rounded != value)
			{
				rounded += 1.0;
			}
			return rounded;
		}
		double truncated = Numerics.MathHelper.Floor(value);
		return -truncated;
	}

	/// <summary>
	/// Works out to the floor of the value on both signs: 7.8 gives 7, and -7.2 gives -(7 + 1) =
	/// -8.
	/// </summary>
	private static double RoundMinAwayFromZero(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (!isPositive)
		{
			double rounded = Numerics.MathHelper.Floor(value);
			if (rounded != value)
			{
				rounded += 1.0;
			}
			return -rounded;
		}
		return Numerics.MathHelper.Floor(value);
	}

	private static bool HasSecondAxisSeries(ChartModel2.ChartArea area)
	{
		// When the flag check fails, any clustered, stacked or 100% stacked bar series makes the
		// result false before the second-axis flags are read.
		if (!Config2.FeatureFlags.IsEnabled(10008))
		{
			for (int i = 0; i < area.NSeries.Count; i++)
			{
				SeriesData.Series2 series = area.NSeries[i];
				if (series.Type == Stacking.ChartType.BarClustered || series.Type == Stacking.ChartType.BarStacked100 || series.Type == Stacking.ChartType.BarStacked)
				{
					return false;
				}
			}
		}
		for (int j = 0; j < area.NSeries.Count; j++)
		{
			SeriesData.Series2 series = area.NSeries[j];
			if (series.PlotOnSecondAxis)
			{
				return true;
			}
		}
		return false;
	}

	private static void CopyAxisSettings(AxisContracts.IChartAxis target, AxisContracts.IChartAxis source)
	{
		// Runs only when the flag is enabled and the target axis is hidden. Each auto flag is
		// copied, but an explicit value is copied only when the source is not auto, so the target
		// keeps its own stored value otherwise.
		if (Config2.FeatureFlags.IsEnabled(10012))
		{
			if (target.IsVisible)
			{
				return;
			}
			target.AxisBetweenCategories = source.AxisBetweenCategories;
			target.CategoryType = source.CategoryType;
			target.SetBaseUnitAuto(source.IsBaseUnitAuto());
			if (!source.IsBaseUnitAuto())
			{
				target.BaseUnitScale = source.BaseUnitScale;
			}
			target.MajorUnitScale = source.MajorUnitScale;
			target.MinorUnitScale = source.MinorUnitScale;
			target.IsPlotOrderReversed = source.IsPlotOrderReversed;
			target.SetMajorUnitAuto(source.IsMajorUnitAuto());
			if (!source.IsMajorUnitAuto())
			{
				target.MajorUnit = source.MajorUnit;
			}
			target.SetMinorUnitAuto(source.IsMinorUnitAuto());
			if (!source.IsMinorUnitAuto())
			{
				target.MinorUnit = source.MinorUnit;
			}
			target.SetMaxValueAuto(source.IsMaxValueAuto());
			if (!source.IsMaxValueAuto())
			{
				target.MaxValue = source.MaxValue;
			}
			target.SetMinValueAuto(source.IsMinValueAuto());
			if (!source.IsMinValueAuto())
			{
				target.MinValue = source.MinValue;
			}
		}
	}

	private static void SwapSeriesCategoryLists(ChartModel2.ChartArea area)
	{
		if (Config2.FeatureFlags.IsEnabled(10016))
		{
			return;
		}
		// Copies the current category labels into the saved list, appending after any entries
		// already there. It then replaces the category labels with copies of the source labels.
		// Each copy carries value, visibility, auto position, dirty flag and text.
		for (int i = 0; i < area.GetCategoryData().GetCategoryLabels().Count; i++)
		{
			Categories.CategoryItem item = (Categories.CategoryItem)area.GetCategoryData().GetCategoryLabels()[i];
			Categories.CategoryItem copy = new Charting.LabelItems.LabelItem(null, item.GetValue());
			copy.SetVisible(item.GetVisible());
			copy.SetAutoPosition(item.GetAutoPosition());
			copy.SetDirty(item.GetDirty());
			copy.SetText(item.GetText());
			area.GetCategoryData().GetSavedLabels().Add(copy);
		}
		area.GetCategoryData().GetCategoryLabels().Clear();
		for (int j = 0; j < area.GetCategoryData().GetSourceLabels().Count; j++)
		{
			Categories.CategoryItem item = (Categories.CategoryItem)area.GetCategoryData().GetSourceLabels()[j];
			Categories.CategoryItem copy = new Charting.LabelItems.LabelItem(null, item.GetValue());
			copy.SetVisible(item.GetVisible());
			copy.SetAutoPosition(item.GetAutoPosition());
			copy.SetDirty(item.GetDirty());
			copy.SetText(item.GetText());
			area.GetCategoryData().GetCategoryLabels().Add(copy);
		}
	}

	/// <summary>
	/// Returns null when the tree has fewer than two levels. Otherwise it returns one list per
	/// non-leaf level, index 0 being the top, so a three-level tree yields two lists. Leaves come
	/// from GetLeafItems.
	/// </summary>
	internal static ArrayList[] GetLevelLists(DataModel.DataPointList items)
	{
		ArrayList[] levels = null;
		int depth = AxisHelper.GetCategoryDepth(items);
		if (depth > 1)
		{
			levels = new ArrayList[depth - 1];
			for (int i = 0; i < depth - 1; i++)
			{
				levels[i] = new ArrayList();
				AxisHelper.CollectLevelItems(items, i, 0, levels[i]);
			}
		}
		return levels;
	}

	/// <summary>
	/// For an empty list the depth is 0 and the level asked for is -1, but nothing is iterated, so
	/// an empty list is returned.
	/// </summary>
	internal static ArrayList GetLeafItems(DataModel.DataPointList items)
	{
		ArrayList leaves = null;
		leaves = new ArrayList();
		int depth = AxisHelper.GetCategoryDepth(items);
		AxisHelper.CollectLevelItems(items, depth - 1, 0, leaves);
		return leaves;
	}

	/// <summary>
	/// Depth is measured only down the first item's first-child chain, so every branch is taken to
	/// be as deep as that one.
	/// </summary>
	private static int GetCategoryDepth(DataModel.DataPointList items)
	{
		if (items.Count == 0)
		{
			return 0;
		}
		Categories.CategoryItem item = items[0];
		int depth = 1;
		while (item.GetLabels().Count > 0)
		{
			item = item.GetLabels()[0];
			depth++;
		}
		return depth;
	}

	/// <summary>
	/// Depth-first walk that appends the items at the requested level in left-to-right order across
	/// all parents.
	/// </summary>
	private static void CollectLevelItems(DataModel.DataPointList items, int level, int currentLevel, ArrayList result)
	{
		if (level == currentLevel)
		{
			for (int i = 0; i < items.Count; i++)
			{
				Categories.CategoryItem item = items[i];
				result.Add(item);
			}
		}
		else
		{
			for (int j = 0; j < items.Count; j++)
			{
				Categories.CategoryItem item = items[j];
				AxisHelper.CollectLevelItems(item.GetLabels(), level, currentLevel + 1, result);
			}
		}
	}

	static AxisHelper()
	{
		Runtime3.Bootstrap.Initialize();
		AxisHelper.FirstValue = 10;
		AxisHelper.DataTableGap = 8;
		AxisHelper.TertiarySpacing = 14;
	}
}
}
