/*
 * Chooses axis scales for a chart and flattens nested category labels. For date axes it measures
 * the widest tick label, counts base units between MinValue and MaxValue, and picks major and
 * minor units so the labels fit along the plot length, stepping label rotation when the style
 * allows it. For value axes, ApplyAxisScaling calls ComputeAxisBounds for rounded bounds, then
 * BuildTickValues2 for a descending tick list, then MeasureLabelExtent2, and keeps raising the
 * major unit until the labels fit. Results are written back onto the Axis, including its tick
 * label style's Rotation. The remaining helpers copy settings between axes, move category
 * collections between sides, and collect category items level by level.
 */
using System;
using System.Drawing;
using System.Collections;
using App.Charting;
using App.Charts.Labels;
using TextMeasurement;
using acj;
using age;
using alf;
using aoc;
using aru;
using ato;
using bem;
using bgq;
using boz;
using bwa;
using cfk;
using ckl;
using l;
using Stacking;
using Units;
using RenderContext = Graphics2.RenderContext;

namespace Charting11
{
	internal partial class AxisScaleHelper
	{
        /// <summary>
        /// Public static fields that are not readonly, so any assignment changes these defaults for
        /// every caller in the process.
        /// </summary>
        public static int DefaultMajorDivisions = 10;
        public static int DefaultMinorDivisions = 8;
        public static int DefaultLabelPadding = 5;
        public static int DefaultHeaderHeight = 16;
        #region Allocate Axis Properities
        /// <summary>
        /// Picks MajorUnit, MinorUnit and their DateUnit scales for a date axis. It measures the
        /// formatted MaxValue label, turns that into the length one label takes along the axis, and
        /// counts base units in the range. It then branches on which of the major and minor units
        /// are automatic. Both automatic: both units are derived. Only major automatic: the major
        /// unit is derived and kept no smaller than the manual minor unit. Only minor automatic:
        /// the minor unit becomes half the major unit. Neither: only the rotation is adjusted. With
        /// RotatedAxisAdjustMode set, the label style's Rotation is left alone.
        /// </summary>
        private static void ComputeAxisUnits(RenderContext ctx, Axis prop, System.Drawing.Rectangle plotArea, ChartType type, bool IsVertical, bool RotatedAxisAdjustMode)
		{
            ChartArea chartData = prop.GetChartArea();

            // Never reassigned, so this gap adds nothing to the per-label length in the fit tests
            // below.
            float VerticalSpace = 0;
            // The label for MaxValue is the one measured, and it stands in for the width of every
            // tick label on this axis.
            string maxLabel = AxisLabelLayout.FormatCategoryLabel(prop, prop.MaxValue);
			SizeF sizef = new SizeF((float)plotArea.Width, (float)plotArea.Height);
            bool IsVerticalRotate = prop.GetTickLabelStyle().IsRotatable();
            Size maxLabelSize = TextMeasurer.MeasureFormattedSize(chartData.GetRenderContext(), maxLabel, 0, prop.GetTickLabelStyle().Font, sizef, TextAlignment.NoMinLimit, TextAlignment.NoMinLimit);
            float AxisLength;
            float LabelSize;
            // A vertical axis uses the label height whichever way the style is set. A horizontal
            // axis uses the width when unrotated or rotatable, the height at ±90 degrees, and
            // height / sin(|angle|) at any other angle.
            if (IsVertical) // this statement calculates the area that the ticklabel needs.
            {
                AxisLength = plotArea.Height;

                if (IsVerticalRotate)
                {
                    LabelSize = maxLabelSize.Height;
                }
                else
                {
                    LabelSize = maxLabelSize.Height;
                }
            }
            else
            {
                AxisLength = plotArea.Width;
                if (IsVerticalRotate)
                {
                    LabelSize = maxLabelSize.Width;
                }
                else if (prop.GetTickLabelStyle().Rotation == 0)
                {
                    LabelSize = maxLabelSize.Width;
                }
                else if (prop.GetTickLabelStyle().Rotation == 90 || prop.GetTickLabelStyle().Rotation == -90)
                {
                    LabelSize = maxLabelSize.Height;
                }
                else
                {
                    // Example: a label 12 high at 45 degrees needs 12 / 0.7071 ≈ 17 along the
                    // axis, and at 30 degrees it needs 12 / 0.5 = 24.
                    LabelSize = (float)(maxLabelSize.Height / Math.Sin(Math.Abs(prop.GetTickLabelStyle().Rotation) * Math.PI / 180));
                }
            }
			// The casts drop the fractional part, so the range is counted between whole date
			// serial values.
			int MajorIntMax = (int)prop.MaxValue;
			int MajorIntMin = (int)prop.MinValue;
			DateUnit Scale	= prop.BaseUnitScale;
			int j;
			// When the axis crosses on tick marks and no data table is shown, j is the unit
			// difference itself, raised to 1 so a single-date range still gets a label. Otherwise
			// one more slot is added for labels drawn between categories. For example, a
			// difference of 9 gives 9 in the first case and 10 in the second.
			if( !prop.AxisBetweenCategories && !chartData.IsDataTableShown)
			{
                j = AxisLabelLayout.GetUnitDifference(Scale, MajorIntMax, MajorIntMin, prop.GetChartArea().UsesDate1904());
				j = ( j == 0 ? 1 : j ); 
			}
			else
			{
                j = AxisLabelLayout.GetUnitDifference(Scale, MajorIntMax, MajorIntMin, prop.GetChartArea().UsesDate1904()) + 1;
			}
			//Set the MajorUnit and the MajorUnitScale
			if( prop.IsMajorUnitAuto() && prop.IsMinorUnitAuto() )
			{
                bool labelsFit = true;
				// Runs while j labels of LabelSize do not fit. If the labels may rotate, rotation
				// 0 becomes 45 with a recomputed size and the test runs again. Rotation 45 becomes
				// 90, and the loop still exits as a non-fit. Every other case exits at once as a
				// non-fit. The loop therefore runs at most twice, and it changes the shared label
				// style as it goes.
				while( j * ( LabelSize + VerticalSpace ) >= AxisLength )
				{
					if( IsVerticalRotate && !RotatedAxisAdjustMode)
					{
						if (prop.GetTickLabelStyle().Rotation == 0)
						{
							prop.GetTickLabelStyle().Rotation = 45;
                            LabelSize = (float)(maxLabelSize.Height / Math.Sin(Math.Abs(prop.GetTickLabelStyle().Rotation) * Math.PI / 180));
                            continue;
						}
						else if( prop.GetTickLabelStyle().Rotation == 45 )
						{
							prop.GetTickLabelStyle().Rotation = 90;
							LabelSize = maxLabelSize.Height;
						}
					}
					labelsFit = false;
					break;
				}
                // Every label fits, so a tick is placed on each base unit.
                if (labelsFit)
                {
                    prop.MajorUnit = 1.0;
                    prop.MinorUnit = 1.0;
                    prop.MajorUnitScale = prop.BaseUnitScale;
                    prop.MinorUnitScale = prop.BaseUnitScale;
                }
                else
                {
                    // Doubling the label length halves the number of labels taken to fit after a
                    // rotation was applied.
                    if (IsVerticalRotate && !RotatedAxisAdjustMode && prop.GetTickLabelStyle().Rotation > 0) LabelSize *= 2f;
                    //Get the page length that one tick label needs.
                    int LabelNum = (int)(AxisLength / (LabelSize + VerticalSpace));
                    if (LabelNum < 1) LabelNum = 1;

                    //Set the values of MajorUnit and MajorUnitScale
                    int Length = (j % LabelNum) == 0 ? ((int)(j / LabelNum)) : ((int)(j / LabelNum)) + 1;
                    // For a day base, Length is snapped to friendly steps: 1–2 days, a week (minor
                    // 1), two weeks (minor 7), one month, then whole months counted as 30 days,
                    // then years counted as 360 days. Example: Length 5 gives a major unit of 7
                    // days and a minor unit of 1 day.
                    if (prop.BaseUnitScale == DateUnit.Days)
                    {
                        if (Length <= 2)
                        {
                            prop.MajorUnit = Length;
                            prop.MinorUnit = 1.0;
                            prop.MajorUnitScale = prop.BaseUnitScale;
                            prop.MinorUnitScale = prop.BaseUnitScale;
                        }
                        else if (Length > 2 && Length <= 7)
                        {
                            prop.MajorUnit = 7;
                            prop.MinorUnit = 1.0;
                            prop.MajorUnitScale = prop.BaseUnitScale;
                            prop.MinorUnitScale = prop.BaseUnitScale;
                        }
                        else if (Length > 7 && Length <= 14)
                        {
                            prop.MajorUnit = 14;
                            prop.MinorUnit = 7;
                            prop.MajorUnitScale = prop.BaseUnitScale;
                            prop.MinorUnitScale = prop.BaseUnitScale;
                        }
                        else if (Length > 14 && Length <= 30)
                        {
                            prop.MajorUnit = 1;
                            prop.MinorUnit = 1.0;
                            prop.MajorUnitScale = DateUnit.Months;
                            prop.MinorUnitScale = DateUnit.Months;
                        }
                        else if (Length > 30 && Length <= 360)
                        {
                            // Ceiling of Length / 30. Example: Length 100 gives 3 with remainder
                            // 10, so the major unit is 4 months and the minor unit 2.
                            prop.MajorUnit = Length % 30 == 0 ? Length / 30 : Length / 30 + 1;
                            // Half the major unit, truncated, with a floor of 1. A major unit of 1
                            // would give 0 and so becomes 1; a major unit of 5 gives 2.
                            prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
                            prop.MajorUnitScale = DateUnit.Months;
                            prop.MinorUnitScale = DateUnit.Months;
                        }
                        else
                        {
                            // Ceiling of Length / 360. Example: Length 400 gives 2 years with a
                            // minor unit of 1 year.
                            prop.MajorUnit = Length % 360 == 0 ? Length / 360 : Length / 360 + 1;
                            prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
                            prop.MajorUnitScale = DateUnit.Years;
                            prop.MinorUnitScale = DateUnit.Years;
                        }
                    }
                    else if (prop.BaseUnitScale == DateUnit.Months)
                    {
                        // For a month base, spans under a year stay in months. Longer spans become
                        // ceil(Length / 12) years. Example: Length 30 gives 3 years with a minor
                        // unit of 1.
                        if (Length < 12)
                        {
                            prop.MajorUnit = Length;
                            prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
                            prop.MajorUnitScale = DateUnit.Months;
                            prop.MinorUnitScale = DateUnit.Months;
                        }
                        else
                        {
                            prop.MajorUnit = Length % 12 == 0 ? Length / 12 : Length / 12 + 1;
                            prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
                            prop.MajorUnitScale = DateUnit.Years;
                            prop.MinorUnitScale = DateUnit.Years;
                        }
                    }
                    else
                    {
                        // Any other base unit, years included, takes Length directly as a count of
                        // years.
                        prop.MajorUnit = Length;
                        prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
                        prop.MajorUnitScale = DateUnit.Years;
                        prop.MinorUnitScale = DateUnit.Years;
                    }
                }
				// The fully automatic case is finished, so the later branches are skipped.
				return;
				}
			else if( prop.IsMajorUnitAuto() && !prop.IsMinorUnitAuto() )
			{
				//While the MaxIntMax - MajorIntMin is equal to the MinorUnit
				int MinorIntMaxMinuusMajorIntMin = ChartMath.ToInt((float)(AxisLabelLayout.GetUnitCount(prop.MinorUnitScale, MajorIntMax, MajorIntMin, prop.GetChartArea().UsesDate1904()) / prop.MinorUnit));
				if( !prop.AxisBetweenCategories && !chartData.IsDataTableShown)
				{
					j = MinorIntMaxMinuusMajorIntMin;
                    if (j == 0) j = 1;
                }
				else
				{
					j = MinorIntMaxMinuusMajorIntMin + 1;
				}
                // Same fit and rotation loop as the automatic branch, but it tests labels placed
                // at every minor step.
                bool labelsFit = true;
				while( j * ( LabelSize + VerticalSpace ) >= AxisLength )
				{
					if( IsVerticalRotate && !RotatedAxisAdjustMode)
					{
						if (prop.GetTickLabelStyle().Rotation == 0)
						{
							prop.GetTickLabelStyle().Rotation = 45;
                            LabelSize = (float)(maxLabelSize.Height / Math.Sin(Math.Abs(prop.GetTickLabelStyle().Rotation) * Math.PI / 180));
                            continue;
						}
						else if( prop.GetTickLabelStyle().Rotation == 45 )
						{
							prop.GetTickLabelStyle().Rotation = 90;
							LabelSize = maxLabelSize.Height;
						}
					}
					labelsFit = false;
					break;
				}

                // Labels fit at minor spacing, so the major unit matches the manual minor unit
                // exactly.
                if (labelsFit)
                {
                    prop.MajorUnitScale = prop.MinorUnitScale;
                    prop.MajorUnit = prop.MinorUnit;
                }
                else
                {
                    if (IsVerticalRotate && !RotatedAxisAdjustMode && prop.GetTickLabelStyle().Rotation > 0) LabelSize *= 2f;
                    //Get the page length that one tick label needs.
                    int LabelNum = (int)(AxisLength / (LabelSize + VerticalSpace));
                    if (LabelNum < 1) LabelNum = 1;

                    //Set the values of MajorUnit and MajorUnitScale
                    int Length = (j % LabelNum) == 0 ? ((int)(j / LabelNum)) : ((int)(j / LabelNum)) + 1;

                    // Same day thresholds as the automatic case, with two rules added. When the
                    // manual minor scale compares greater than the base scale in the DateUnit
                    // order, the major unit copies the minor unit. Otherwise the chosen step is
                    // raised to MinorUnit whenever it would be smaller, so major ticks never come
                    // closer together than minor ticks.
                    if (prop.BaseUnitScale == DateUnit.Days)
                    {
                        if (Length <= 2)
                        {
                            if (prop.MinorUnitScale > prop.BaseUnitScale)
                            {
                                prop.MajorUnitScale = prop.MinorUnitScale;
                                prop.MajorUnit = prop.MinorUnit;
                            }
                            else
                            {
                                prop.MajorUnitScale = prop.BaseUnitScale;
                                prop.MajorUnit = Length;
                                if (prop.MajorUnit < prop.MinorUnit)
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                }
                            }
                            return;
                        }
                        else if (Length > 2 && Length <= 7)
                        {
                            if (prop.MinorUnitScale > prop.BaseUnitScale)
                            {
                                prop.MajorUnitScale = prop.MinorUnitScale;
                                prop.MajorUnit = prop.MinorUnit;
                            }
                            else
                            {
                                prop.MajorUnitScale = prop.BaseUnitScale;
                                prop.MajorUnit = 7;
                                if (prop.MajorUnit < prop.MinorUnit)
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                }
                            }
                            return;
                        }
                        else if (Length > 7 && Length <= 14)
                        {
                            if (prop.MinorUnitScale > prop.BaseUnitScale)
                            {
                                prop.MajorUnitScale = prop.MinorUnitScale;
                                prop.MajorUnit = prop.MinorUnit;
                            }
                            else
                            {
                                prop.MajorUnitScale = prop.BaseUnitScale;
                                prop.MajorUnit = 14;
                                if (prop.MajorUnit < prop.MinorUnit)
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                }
                            }
                            return;
                        }
                        else if (Length > 14 && Length <= 30)
                        {
                            // From here the major scale is months or years. A days-valued
                            // MinorUnit cannot be compared numerically, so the raise to MinorUnit
                            // is applied only when the minor scale matches the major scale.
                            if (prop.MinorUnitScale == DateUnit.Years)
                            {
                                prop.MajorUnitScale = prop.MinorUnitScale;
                                prop.MajorUnit = prop.MinorUnit;

                            }
                            else
                            {
                                prop.MajorUnitScale = DateUnit.Months;
                                prop.MajorUnit = 1;
                                if (prop.MajorUnit < prop.MinorUnit && prop.MinorUnitScale == DateUnit.Months)
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                }

                            }
                            return;
                        }
                        else if (Length > 30 && Length <= 360)
                        {
                            if (prop.MinorUnitScale == DateUnit.Years)
                            {
                                prop.MajorUnitScale = prop.MinorUnitScale;
                                prop.MajorUnit = prop.MinorUnit;

                            }
                            else
                            {
                                prop.MajorUnitScale = DateUnit.Months;
                                prop.MajorUnit = Length % 30 == 0 ? Length / 30 : Length / 30 + 1;
                                if (prop.MajorUnit < prop.MinorUnit && prop.MinorUnitScale == DateUnit.Months)
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                }

                            }
                        }
                        else
                        {
                            // Ceiling of Length / 360 years, raised to MinorUnit only when the
                            // minor unit is also in years.
                            prop.MajorUnit = Length % 360 == 0 ? Length / 360 : Length / 360 + 1;
                            prop.MajorUnitScale = DateUnit.Years;
                            if (prop.MajorUnit < prop.MinorUnit && prop.MinorUnitScale == DateUnit.Years)
                            {
                                prop.MajorUnit = prop.MinorUnit;
                            }
                        }
                    }
                    else if (prop.BaseUnitScale == DateUnit.Months)
                    {
                        // Under 12 months with a month minor unit, the major unit is the larger of
                        // Length and MinorUnit. With a minor unit of any other scale, the major
                        // unit takes the MinorUnit number and is counted in years.
                        if (Length < 12)
                        {
                            if (prop.MinorUnitScale == DateUnit.Months)
                            {
                                if (prop.MinorUnit <= Length)
                                {
                                    prop.MajorUnit = Length;
                                    prop.MajorUnitScale = DateUnit.Months;
                                }
                                else
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                    prop.MajorUnitScale = DateUnit.Months;
                                }
                            }
                            else
                            {
                                prop.MajorUnit = prop.MinorUnit;
                                prop.MajorUnitScale = DateUnit.Years;
                            }
                        }
                        else
                        {
                            // Converts the month count to years, rounded up. Example: 30 becomes
                            // 3.
                            Length = Length % 12 == 0 ? Length / 12 : Length / 12 + 1;
                            if (prop.MinorUnitScale == DateUnit.Months)
                            {
                                prop.MajorUnit = Length;
                                prop.MajorUnitScale = DateUnit.Years;
                            }
                            else
                            {
                                if (prop.MinorUnit <= Length)
                                {
                                    prop.MajorUnit = Length;
                                    prop.MajorUnitScale = DateUnit.Years;
                                }
                                else
                                {
                                    prop.MajorUnit = prop.MinorUnit;
                                    prop.MajorUnitScale = DateUnit.Years;
                                }
                            }

                        }
                    }
                    else
                    {
                        // Any other base unit gives a major unit in years equal to the larger of
                        // Length and MinorUnit.
                        if (prop.MinorUnit <= Length)
                            prop.MajorUnit = Length;
                        else
                            prop.MajorUnit = prop.MinorUnit;
                        prop.MajorUnitScale = DateUnit.Years;
                    }
                }
			}
			else if( !prop.IsMajorUnitAuto() && prop.IsMinorUnitAuto() )
			{
				//Only set the value of the MinorUnit and MinorUnitScale
                prop.MinorUnit = (int)(prop.MajorUnit / 2) == 0 ? 1 : (int)(prop.MajorUnit / 2);
				// The derived minor unit uses the manual major unit's scale, at half its size with
				// a floor of 1 (a major unit of 5 gives 2). Rotation is reconsidered only when the
				// style is rotatable and adjust mode is off.
				prop.MinorUnitScale = prop.MajorUnitScale;
				if( RotatedAxisAdjustMode || !IsVerticalRotate )
					return;
				// Number of major ticks in the range: units of MajorUnitScale divided by the
				// manual MajorUnit.
				int MajorIntMaxMinuusMajorIntMin = ChartMath.ToInt((float)(AxisLabelLayout.GetUnitCount( prop.MajorUnitScale, MajorIntMax, MajorIntMin, prop.GetChartArea().UsesDate1904() )  / prop.MajorUnit ));
				if( !prop.AxisBetweenCategories && !chartData.IsDataTableShown)
				{
					j = MajorIntMaxMinuusMajorIntMin;
                    if (j == 0) j = 1;
                }
				else
				{
					j = MajorIntMaxMinuusMajorIntMin + 1;
				}
				// The test here is strict, unlike the >= test in the automatic branches. Rotation
				// 0 becomes 45 with a recomputed size. Rotation 45 becomes 90 without a new size,
				// so the next pass fails the same test and reaches the break. The units themselves
				// are not changed.
				while( j*( LabelSize + VerticalSpace) > AxisLength )
				{
					if( prop.GetTickLabelStyle().Rotation == 0 )
					{
						prop.GetTickLabelStyle().Rotation = 45;
						LabelSize = (float)(maxLabelSize.Height / Math.Sin( Math.Abs( prop.GetTickLabelStyle().Rotation ) * Math.PI/180 ));

					}
					else if( prop.GetTickLabelStyle().Rotation == 45 )
					{
						prop.GetTickLabelStyle().Rotation = 90;
					}
					else
						break;
				}
			}
			else if( IsVerticalRotate && !RotatedAxisAdjustMode )
			{
				// Both units are manual, which is the only combination left. Only the label
				// rotation is stepped, by the same rules as the branch above.
				int MajorIntMaxMinuusMajorIntMin = ChartMath.ToInt((float)(AxisLabelLayout.GetUnitCount(prop.MajorUnitScale,  MajorIntMax, MajorIntMin, prop.GetChartArea().UsesDate1904()) / prop.MajorUnit));
				if( !prop.AxisBetweenCategories && !chartData.IsDataTableShown)
				{
					j = MajorIntMaxMinuusMajorIntMin;
					j = (j == 0 ? 1 : j); 
				}
				else
				{
					j = MajorIntMaxMinuusMajorIntMin + 1;
				}
				while( j*( LabelSize + VerticalSpace) > AxisLength )
				{
					if( prop.GetTickLabelStyle().Rotation == 0 )
					{
						prop.GetTickLabelStyle().Rotation = 45;
						LabelSize = (float)(maxLabelSize.Height / Math.Sin( Math.Abs( prop.GetTickLabelStyle().Rotation ) * Math.PI/180 ));
					}
					else if( prop.GetTickLabelStyle().Rotation == 45 )
					{
						prop.GetTickLabelStyle().Rotation = 90;
					}
					else
						break;
				}
			}
		}
        #endregion

        #region Get Series Min MinIndex Max MaxIndex
        /// <summary>
        /// Returns a list of ToAxisOrdinal results in the same order as the series list, one for
        /// each item. Every item is cast to ChartLabel, so an item of any other type throws
        /// InvalidCastException.
        /// </summary>
        internal static System.Collections.ArrayList CollectCategoryIndices( System.Collections.IList series, bool EffectToLinearGuages )
		{
            System.Collections.ArrayList arrayMinMax = new System.Collections.ArrayList();
			for( int i = 0; i < series.Count; i ++ )
			{                
                int result = ToAxisOrdinal(((ChartLabel)series[i]).Tag(), EffectToLinearGuages);
				arrayMinMax.Add( result );
			}
			return arrayMinMax;
		}
        #endregion


        #region Get the MajorUnitMinMaxValue
        /// <summary>
        /// Sets a value axis's MaxValue, MinValue and automatic units from the data range
        /// VMin..VMax. MinMaxValue is cleared and refilled with the tick values, largest first. The
        /// major unit starts at the value ComputeAxisBounds gives and is raised by 1 until the
        /// measured label extent fits the available space.
        /// </summary>
        internal static void ApplyAxisScaling(RenderContext ctx, Axis prop, double VMax, double VMin, System.Collections.ArrayList MinMaxValue,
            ChartType type, System.Drawing.Rectangle plotArea, bool IsVertical, ChartSeries args)
		{
			double dataMax = VMax;
			double dataMin = VMin;

            ChartArea chartData = prop.GetChartArea();

            //Check the VMax and VMin, to avoid the situation that they are 0.
            if (VMax == VMin && VMax == 0)
			{
				// An all-zero range would give no ticks, so the axis falls back to MinValue 1 and
				// MaxValue 10. VMin stays 0 for the bound calculation.
				prop.MaxValue = 10;
				VMax = 10;
				dataMax = 10;
				prop.MinValue = 1;
			}

			// Read before ComputeAxisBounds runs, because that method assigns prop.MinValue.
			bool MaxisAuto = prop.IsMaxValueAuto();
            bool MinisAuto = prop.IsMinValueAuto();

			double MajorUnit = 0;
			int FormatLevel = 1;

			//Select the min value and the max value to the formatted value.
            bool IsEffectionToLinearGuages;
            // Linear gauges work in percent. A data maximum of exactly 100 pins an automatic
            // MaxValue to 100, and a data minimum of 1 or more pins an automatic MinValue to 1.
            if (IsEffectionToLinearGuages = args.IsLinearGauge())
            {
                if (VMax == 100 && prop.IsMaxValueAuto()) prop.MaxValue = 100;
                if (VMin >= 1 && prop.IsMinValueAuto()) prop.MinValue = 1;
            }
			//MinIntMax: formatted integral maximum, MinIntMin: formatted integral minimum.
			double MinIntMax = 0;
			double MinIntMin = 0;
			//Format the min and the max to the correct values.
			ComputeAxisBounds(ref MinIntMax,ref MinIntMin, ref VMin, ref VMax, ref MajorUnit, ref FormatLevel, prop, IsVertical);
			//Get the unit of the axis
			BuildTickValues2(prop, FormatLevel, MajorUnit, MinIntMin, MinIntMax, MinMaxValue, dataMax, dataMin, MaxisAuto, MinisAuto, IsEffectionToLinearGuages);
			//Make Sure the Axis will not cover much of the plotArea
			int MinValueWidthMinDigitalWidth = MeasureLabelExtent2(ctx, prop, IsVertical, args, plotArea);
			int space = 0;
			if( chartData.HasManualLayout() )
			{
                if (IsVertical)
                {
                    space = (int)chartData.GetInnerPlotArea().GetWidth();
                }
                else
                {
                    space = (int)chartData.GetInnerPlotArea().GetHeight();
                }
			}
			else
			{
                if (IsVertical)
                {
                    space = plotArea.Width;
                }
                else
                {
                    space = plotArea.Height;
                }
			}
			// Stops once labels fit, once three or fewer ticks remain, when the major unit is
			// manual, or when there is no space to measure. Each pass adds exactly 1 to the step,
			// whatever its size, so going from 1 to 2 roughly halves the tick count.
			while(prop.IsMajorUnitAuto() && MinMaxValue.Count > 3 && MinValueWidthMinDigitalWidth > space && space != 0 )
			{
				//Make the MajorUnit bigger
				MajorUnit++;
				BuildTickValues2(prop, FormatLevel, MajorUnit, MinIntMin, MinIntMax, MinMaxValue, dataMax, dataMin, MaxisAuto, MinisAuto, IsEffectionToLinearGuages);
				MinValueWidthMinDigitalWidth = MeasureLabelExtent2(ctx, prop, IsVertical, args, plotArea);
			}
			//Store the values into the array.
			if( MinMaxValue.Count >= 2 )
			{
                // Index 0 holds the largest tick and the last index holds the smallest. With fewer
                // than two ticks the axis bounds and units are left as they were.
                prop.MaxValue = ChartMath.Normalize((double)MinMaxValue[0]);
                prop.MinValue = ChartMath.Normalize((double)MinMaxValue[MinMaxValue.Count - 1]);
                //if the major unit is automatic, store the calculated Major Unit
                if (prop.IsMajorUnitAuto()) prop.MajorUnit = ChartMath.Normalize(MajorUnit);
                if (prop.IsMinorUnitAuto()) prop.MinorUnit = prop.MajorUnit;
			}
		}
        #endregion compute the MajorUnitMinMaxValue

        #region Get the formatted min and the formatted max.
        /// <summary>
        /// Produces rounded integral bounds and a starting MajorUnit. FormatLevel tells
        /// BuildTickValues2 how to walk the ticks. It is set to 1 (walk down from the maximum) when
        /// only the maximum is manual. Every other combination of automatic and manual bounds sets
        /// it to 2 (walk up from the minimum). A manual MaxValue or MinValue also overwrites VMax
        /// or VMin.
        /// </summary>
        private static void ComputeAxisBounds( ref double MinIntMax, ref double MinIntMin, ref double VMin, ref double VMax, ref double MajorUnit, ref int FormatLevel, Axis prop, bool IsVertical)
		{
			// An automatic major unit starts at 1, and ApplyAxisScaling raises it until the labels
			// fit.
			MajorUnit = 1;
			//Format the min and max.
			if( prop.IsMajorUnitAuto() )
			{
                // Widens the data range outward to whole numbers: the minimum is rounded down and
                // the maximum rounded up.
                MinIntMin = RoundDownMagnitude(VMin);
                MinIntMax = RoundUpMagnitude(VMax);
				//If the min and max is setted manually, make the min and max to the setted min and max
				//When the MaxisAuto and MinisAuto is all false, the min and max to the setted min and max
				if(  prop.IsMaxValueAuto() && prop.IsMinValueAuto() )
				{
					FormatLevel = 3;
					//If the min and max are all 0 or larger than 0, set the min value as 0, else set as the setted value
					if(  MinIntMin >= 0 && MinIntMax >= 0 )
					{
						prop.MinValue = ChartMath.Normalize(0);
						FormatLevel = 2;
						MinIntMin = 0;
					}
					else
					{
						prop.MinValue = ChartMath.Normalize(MinIntMin);
						FormatLevel = 2;
					}
				}
				else if( !prop.IsMaxValueAuto() && prop.IsMinValueAuto() )
				{
					// A manual maximum replaces the rounded data maximum. VMax is updated as well,
					// so later tick clamping sees the same value.
					FormatLevel = 1;
					MinIntMax = ChartMath.RoundDecimal( prop.MaxValue );
					VMax = MinIntMax;
				}
				else if( prop.IsMaxValueAuto() && !prop.IsMinValueAuto() )
				{
					FormatLevel = 2;
					MinIntMin = ChartMath.RoundDecimal( prop.MinValue );
					VMin = MinIntMin;
				}
				else
				{
					FormatLevel = 2;
					MinIntMin = ChartMath.RoundDecimal( prop.MinValue );
					MinIntMax = ChartMath.RoundDecimal( prop.MaxValue );
					VMin = ChartMath.RoundDecimal( prop.MinValue );
					VMax = ChartMath.RoundDecimal( prop.MaxValue );
				}
			}
			else
			{
				// With a manual major unit, the minimum is truncated toward zero and the maximum
				// gets one extra step of headroom. Example: VMax 47.6 with unit 10 gives 47 + 10 =
				// 57.
				MajorUnit = ChartMath.RoundDecimal( prop.MajorUnit );

				MinIntMin = (int)VMin;
				MinIntMax = (int)VMax+MajorUnit;
				if(  prop.IsMaxValueAuto() && prop.IsMinValueAuto() )
				{
					FormatLevel = 3;
					if(  MinIntMin >= 0 && MinIntMax >= 0 )
					{
						prop.MinValue = ChartMath.Normalize(0);
						FormatLevel = 2;
						MinIntMin = 0;
					}
					else
					{
						prop.MinValue = ChartMath.Normalize(MinIntMin);
						FormatLevel = 2;
					}
				}
				else if( !prop.IsMaxValueAuto() && prop.IsMinValueAuto() )
				{
					FormatLevel = 1;
					MinIntMax = ChartMath.RoundDecimal( prop.MaxValue );
					VMax = MinIntMax;
				}
				else if( prop.IsMaxValueAuto() && !prop.IsMinValueAuto() )
				{
					FormatLevel = 2;
					MinIntMin = ChartMath.RoundDecimal( prop.MinValue );
					VMin = MinIntMin;
				}
				else
				{
					FormatLevel = 2;
					MinIntMin = ChartMath.RoundDecimal( prop.MinValue );
					MinIntMax = ChartMath.RoundDecimal( prop.MaxValue );
					VMin = ChartMath.RoundDecimal( prop.MinValue );
					VMax = ChartMath.RoundDecimal( prop.MaxValue );
				}
			}
		}
        #endregion

        #region gets the actual major unit and calculates Array MinMaxValue;
        //Get the actual major unit and calculates Array MinMaxValue.
        private static void BuildTickValues2(Axis prop, int FormatLevel, double MajorUnit, double MinIntMin, double MinIntMax,
            System.Collections.ArrayList MinMaxValue, double VMax, double VMin, bool MaxisAuto, bool MinisAuto, bool args)
		{
			// FormatLevel 1 steps down from MinIntMax. It goes on past MinIntMin while
			// ChartMath.Distance stays under one step, and replaces values below a manual minimum
			// with that minimum. FormatLevel 2 steps up from MinIntMin to the first value at or
			// past MinIntMax + MajorUnit, then reverses. Example: 0..10 in steps of 3 gives 12, 9,
			// 6, 3, 0. Any other level builds 0 and up from zero, reversed, then appends the
			// negative steps below zero. Every path leaves the list largest first.
			if( FormatLevel == 1 )
			{
				MinMaxValue.Clear();
				double MaxValue = MinIntMax;
				while( MaxValue >= MinIntMin || ChartMath.Distance(MinIntMin, MaxValue) < MajorUnit )
				{
					if( !prop.IsMinValueAuto() && MaxValue < prop.GetFixedMinValue() )
						MinMaxValue.Add((double) prop.GetFixedMinValue());
					else
						MinMaxValue.Add((double) MaxValue);
					MaxValue -= MajorUnit;
				}

			}
			else if( FormatLevel == 2 )
			{
				MinMaxValue.Clear();
				double MinValue = MinIntMin;
				while( MinValue <= MinIntMax || MinValue < MinIntMax + MajorUnit )
				{
					// A tick past a manual maximum is replaced by the maximum itself, so the top
					// tick can repeat the limit instead of overshooting it.
					if( !prop.IsMaxValueAuto() && MinValue > prop.GetFixedMaxValue() )
						MinMaxValue.Add((double) prop.GetFixedMaxValue());
					else
						MinMaxValue.Add((double) MinValue);
					MinValue += MajorUnit;
				}
				// Reversed so the caller can read the maximum at index 0 and the minimum at the
				// last index.
				MinMaxValue.Reverse();
			}
			else
			{
				MinMaxValue.Clear();
				double MaxValue = 0;
				while( MaxValue <= MinIntMax || ChartMath.Distance(MaxValue, MinIntMax) < MajorUnit )
				{
					if( !prop.IsMaxValueAuto() && MaxValue > prop.GetFixedMaxValue() )
						MinMaxValue.Add((double) prop.GetFixedMaxValue());
					else
						MinMaxValue.Add((double) MaxValue);
					MaxValue += MajorUnit;
				}
				MinMaxValue.Reverse();
				MaxValue = 0 - MajorUnit;
				while( MaxValue >= MinIntMin || ChartMath.Distance(MinIntMin, MaxValue) < MajorUnit )
				{
					if( !prop.IsMinValueAuto() && MaxValue < prop.GetFixedMinValue() )
						MinMaxValue.Add((double) prop.GetFixedMinValue());
					else
						MinMaxValue.Add((double) MaxValue);
					MaxValue -= MajorUnit;
				}
			}
		}
        #endregion

        #region get the minimum value of MinValueWidth and MinDigitalWidth
        /// <summary>
		/// Get the length that the tick labels of the axis need.
		/// </summary>
        private static int MeasureLabelExtent2(RenderContext ctx, Axis prop, bool IsVertical, ChartSeries args, System.Drawing.Rectangle plotArea)
		{
            LabelStyle tickLabelFont = null;
            string tickLabelFormat = null;
            bool sourceLinked = false, useNumberFormat = false; 

            // Returns 0 when labels are drawn together, so ApplyAxisScaling never widens the unit
            // because of label size.
            if (prop.TickLabelPosition == TickLabelPosition.ToDrawTogether) return 0;
			tickLabelFont = prop.GetTickLabelStyle();
            // The first data point of the series supplies the number format and source-link flag.
            // Without a first point, labels use category formatting.
            DataPoint tickLabels = args.GetDataPoints().GetItem(0);
			tickLabelFormat = tickLabels != null ? tickLabels.GetNumberFormat() : null;
			sourceLinked = tickLabels != null && tickLabels.IsSourceLinked();
			useNumberFormat = false;
			// A number format is applied only when the label style is linked to the source and a
			// first data point exists.
			if (tickLabelFont.LinkedSource && tickLabels != null)
				useNumberFormat = true;
			int LabelLength = 0;
			int maxMinLen = 0;
			for (; maxMinLen < prop.TickValues.Count; maxMinLen++)
			{
				//Format value
				double labelValue = ChartMath.Normalize((double)prop.TickValues[maxMinLen]);
                // Gauge ticks are percentages. The value is divided by 100 and the format becomes
                // "0.0%" for this label and every later one, though the format is only used when
                // useNumberFormat is set.
                if (args.IsLinearGauge())
	            {
                    labelValue = labelValue / 100;
                    tickLabelFormat = "0.0%";
	            }

				string label = "";
				if (useNumberFormat)
					label = DataLabelLayout.FormatValue(prop.GetChartArea().GetNumberFormatContext(), labelValue, tickLabelFormat, sourceLinked);
				else
					label = AxisLabelLayout.FormatCategoryLabel(prop, labelValue);
                //Get the width of the label
                System.Drawing.Size LabelSize = new Size(plotArea.Width, plotArea.Height);
                // Measured with the style's rotation, so a rotated label adds its rotated bounding
                // size.
                System.Drawing.Size tmpLabelSize = TextMeasurer.MeasureFormattedWithSize(prop.GetChartArea().GetRenderContext(), label, tickLabelFont.Rotation,
                    tickLabelFont.Font, LabelSize, TextAlignment.NoMinLimit, TextAlignment.NoMinLimit);
                //Get the length the axis needs
                if (IsVertical)
                {
                    // First and last labels count at half size because they are centred on the
                    // axis ends. Each label then gives back a small overlap allowance. Example:
                    // three labels 20 wide on a vertical axis give (10 − 1) + (20 − 2) + (10 − 1)
                    // = 36.
                    if (maxMinLen == 0)
                        LabelLength += tmpLabelSize.Width / 2;
                    else if (maxMinLen == prop.TickValues.Count - 1)
                        LabelLength += tmpLabelSize.Width / 2;
                    else
                        LabelLength += tmpLabelSize.Width;
                }
                else
                {
                    if (maxMinLen == 0)
                        LabelLength += tmpLabelSize.Height / 2;
                    else if (maxMinLen == prop.TickValues.Count - 1)
                        LabelLength += tmpLabelSize.Height / 2;
                    else
                        LabelLength += tmpLabelSize.Height;
                }
                //Make some vacant place
                if (maxMinLen != 0 && maxMinLen != prop.TickValues.Count - 1)
                    LabelLength -= 2;
                else
                    LabelLength -= 1;
			}
			// LabelLength is already a whole number, so a non-negative total comes back unchanged.
			return (int)(LabelLength + .5);
		}
        #endregion


        #region Round the value up to an integer.
        /// <summary>
		/// Round the value up to an integer.
		/// </summary>
        private static double RoundUpMagnitude(double value)
		{
			bool isPos = true;
			if (value < 0)
				isPos = false;
			value = Math.Abs(value);
			if(isPos)
			{
                // Positive values round up whenever Truncate changes them. Negative values become
                // the negated Truncate of their magnitude. If Truncate yields the whole part, 2.3
                // gives 3 and −2.3 gives −2, which is a ceiling in both cases.
                double pValue = ChartMath.Truncate(value);
				if( pValue != value)
					pValue = pValue + 1;
				return pValue;
			}
			else
			{
                double pValue = ChartMath.Truncate( value );
				return 0-pValue;
			}
		}
        #endregion

        #region Round the value down to an integer
        /// <summary>
		/// Round the value down to an integer.
		/// </summary>
        private static double RoundDownMagnitude(double value)
		{
			bool isPos = true;
            if (value < 0)
                isPos = false;
			value = Math.Abs(value);
			if(!isPos)
			{
                // Mirror of RoundUpMagnitude. If Truncate yields the whole part, −2.3 gives −3 and
                // 2.3 gives 2, which is a floor.
                double zPos = ChartMath.Truncate(value);
				if(zPos != value)
					zPos ++;
				return 0-zPos;
			}
			else
			{
				return ChartMath.Truncate(value);
			}
		}
        #endregion

        #region Whether a series is on the secondary axis
        /// <summary>
		/// Whether a series is plotted on the secondary axis
		/// </summary>
		private static bool HasSecondaryAxisSeries(ChartArea chartData)
		{
            // The radar check runs in its own pass first, so any radar series makes the answer
            // false even when another series is on the secondary axis.
            for (int i = 0; i < chartData.NSeries.Count; i++)
            {
                Series2 series = chartData.NSeries[i];
                if (series.Type == ChartType.ptRadarPolygon || series.Type == ChartType.ptRadarLine)
                {
                    return false;
                }
                if (series.Type == ChartType.ptRadarBar)
                    return false;
 
            }

			for (int i = 0; i < chartData.NSeries.Count; i++)
			{
				Series2 series = chartData.NSeries[i];
				if (series.PlotOnSecondAxis)
					return true;
				
			}
			return false;
		}
        #endregion

        #region Copy the Additional Axis Properties
        private static void CopyAxisSettings(IChartAxis proper1, IChartAxis proper2)
		{
            // Copies from proper2 only when proper1 is hidden; a visible axis keeps its own
            // settings. Automatic flags are always copied. Each manual value is copied only when
            // proper2 marks it manual. The major and minor scales are copied unconditionally.
            if (proper1.IsVisible) return;
            proper1.AxisBetweenCategories = proper2.AxisBetweenCategories;
            proper1.CategoryType = proper2.CategoryType;
            proper1.SetBaseUnitAuto(proper2.IsBaseUnitAuto());
			if (!proper2.IsBaseUnitAuto())
				proper1.BaseUnitScale = proper2.BaseUnitScale;
            proper1.MajorUnitScale = proper2.MajorUnitScale;
            proper1.MinorUnitScale = proper2.MinorUnitScale;
			proper1.IsPlotOrderReversed = proper2.IsPlotOrderReversed;
            proper1.SetMajorUnitAuto(proper2.IsMajorUnitAuto());
			if (!proper2.IsMajorUnitAuto())
				proper1.MajorUnit = proper2.MajorUnit;
            proper1.SetMinorUnitAuto(proper2.IsMinorUnitAuto());
            if (!proper2.IsMinorUnitAuto())
				proper1.MinorUnit = proper2.MinorUnit;
            proper1.SetMaxValueAuto(proper2.IsMaxValueAuto());
			if (!proper2.IsMaxValueAuto())
				proper1.MaxValue = proper2.MaxValue;
            proper1.SetMinValueAuto(proper2.IsMinValueAuto());
			if (!proper2.IsMinValueAuto())
				proper1.MinValue = proper2.MinValue;

		}
        #endregion

        #region Exchange the Fill for Category
        private static void SwapCategoryCollections(ChartArea chartData)
		{
            // Rebuilds each bottom category as a new ChartLabel carrying over only its tag,
            // visibility, hidden and collapsed flags, and text. The copies are appended to the
            // secondary list without clearing it first.
            for (int i = 0; i < chartData.GetCategoryData().GetBottomCategories().Count; i++)
			{
                CategoryItem bottomFill = (CategoryItem)chartData.GetCategoryData().GetBottomCategories()[i];
                CategoryItem tempFill = new ChartLabel(null, bottomFill.Tag());
                tempFill.IsVisible(bottomFill.IsVisible());
                tempFill.IsHidden(bottomFill.IsHidden());
                tempFill.IsCollapsed(bottomFill.IsCollapsed());
                tempFill.Text(bottomFill.Text());
                chartData.GetCategoryData().GetSecondaryCategories().Add(tempFill);
			}
            // The bottom list is emptied before it is refilled from the top list. The top list
            // itself is not cleared.
            chartData.GetCategoryData().GetBottomCategories().Clear();

            for (int i = 0; i < chartData.GetCategoryData().GetTopCategories().Count; i++)
			{
                CategoryItem topFill = (CategoryItem)chartData.GetCategoryData().GetTopCategories()[i];
                CategoryItem tempFill = new ChartLabel(null, topFill.Tag());
                tempFill.IsVisible(topFill.IsVisible());
                tempFill.IsHidden(topFill.IsHidden());
                tempFill.IsCollapsed(topFill.IsCollapsed());
                tempFill.Text(topFill.Text());
                chartData.GetCategoryData().GetBottomCategories().Add(tempFill);
			}
		}
        #endregion

        #region Get Fill Series
        /// <summary>
        /// Returns one list per category level except the deepest: depth d gives d − 1 lists for
        /// levels 0..d − 2. Returns null when the tree has one level or none.
        /// </summary>
        internal static ArrayList[] GetCategoryLevelArrays(DataPointList plotArea)
		{
			ArrayList[] fillSeries = null;
			int plotAreaLevel = GetCategoryDepth(plotArea);
			if(plotAreaLevel>1)
			{
				fillSeries = new ArrayList[plotAreaLevel-1];
				for (int i = 0;i<plotAreaLevel-1;i++)
				{
					fillSeries[i]=new ArrayList();
					CollectLevelItems(plotArea,i,0,fillSeries[i]);
				}
			}
			return fillSeries;
		}

		/// <summary>
		/// Collects the deepest level. An empty list gives depth 0 and an empty result, because the
		/// recursion has nothing to walk.
		/// </summary>
		internal static ArrayList GetLeafCategories(DataPointList plotArea)
		{
			ArrayList fillSeries =null;
			fillSeries = new ArrayList();
			int plotAreaLevel = GetCategoryDepth(plotArea);
			CollectLevelItems(plotArea,plotAreaLevel-1,0,fillSeries);
			return fillSeries;
		}
		/// <summary>
		/// Depth is measured only along the first child of each first item. Branches shallower than
		/// that chain add nothing to the deeper levels when items are collected.
		/// </summary>
		private static int GetCategoryDepth(DataPointList plotArea)
		{
			if(plotArea.Count==0)
				return 0;
			CategoryItem subPlotArea = plotArea[0];
			
			int subPlotAreaLevel=1;
			while(subPlotArea.Labels().Count > 0)
			{
				subPlotAreaLevel++;
				subPlotArea=subPlotArea.Labels()[0];
			}
			return subPlotAreaLevel;
		}
		/// <summary>
		/// Depth-first, left-to-right recursion that appends every item found at the target level,
		/// so the output keeps the order of the tree.
		/// </summary>
		private static void CollectLevelItems(DataPointList plotArea,int plotAreaLevel, int currentLevel, ArrayList fillSeries)
		{
			if(plotAreaLevel==currentLevel)
			{
				for (int i = 0; i < plotArea.Count; i++)
				{
					CategoryItem subPlotArea = plotArea[i];
					fillSeries.Add(subPlotArea);
				}
			}
			else
			{
				for (int i = 0; i < plotArea.Count; i++)
				{
					CategoryItem subPlotArea = plotArea[i];
					CollectLevelItems(subPlotArea.Labels(),plotAreaLevel, currentLevel+1, fillSeries);
				}
			}

		}
		#endregion
	}
}
