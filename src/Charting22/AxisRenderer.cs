/*
 * Draws an axis's decorations onto a chart: straight major and minor gridlines across a
 * rectangular plot area, polygon rings for a spoke-based circular plot, and vertical-axis labels
 * with their tick marks. Each method first checks Config2.FeatureFlags.atbg. DrawGridLines and
 * DrawAxisLabels run only when it returns true; the other three methods return when it is true.
 * Positions come from one mapping: pixels per unit = axis pixel length / value span, and offset =
 * pixels per unit * (value - minimum). The offset is measured from the bottom or left edge, or
 * from the top or right edge when plot order is reversed. DrawAxisLabels calls DrawMajorTicks once
 * per kept tick value and DrawMinorTicks once at the end, so ticks share the label mapping.
 */
namespace Charting22
{
    using System;
    using System.Drawing;
    using aci;
    using alf;
    using aox;
    using bpl;
    using bpo;
    using Categories;
    using Charting.Labels3;
    using Charting18;
    using Charting6;
    using ChartModel2;
    using cok;
    using DataPoints2;
    using Graphics2;
    using SeriesModel;
    using Stacking;

    internal partial struct AxisRenderer
    {
		/// <summary>
		/// Draws major gridlines, then either linear or logarithmic minor gridlines, perpendicular
		/// to the axis. Work happens only when the flag holds, the plot area is not empty and at
		/// least one gridline set is visible. The context parameter is not used here; lines go
		/// through the axis's gridline objects.
		/// </summary>
		internal static void DrawGridLines(RenderContext context, Axis axis, Rectangle plotArea, bool isRotated, Series2 series)
		{
			if (Config2.FeatureFlags.atbg(10196))
			{
				if (MathHelper.IsEmpty(plotArea))
				{
					return;
				}

				if (!axis.GetMajorGridLines().IsVisible() && !axis.GetMinorGridLines().IsVisible())
				{
					return;
				}

				// The axis pixel length depends on which way the axis runs. Unrotated, a value
				// axis is vertical (Height) and a category or series axis is horizontal (Width); a
				// rotated chart swaps the two.
				int axisLength = 0;
				if (isRotated)
				{
					if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
					{
						axisLength = plotArea.Width;
					}
					else
					{
						axisLength = plotArea.Height;
					}
				}
				else
				{
					if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
					{
						axisLength = plotArea.Height;
					}
					else
					{
						axisLength = plotArea.Width;
					}
				}

				double unitLength = 0;
				// Date stepping applies only to a time-scale category or series axis; every other
				// axis steps by plain numbers.
				bool isDateAxis = axis.CategoryType == AxisCategoryType.TimeScale && (axis.GetAxisType() == AxisOrientation.Category || axis.GetAxisType() == AxisOrientation.Series);
				double maxValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
				double majorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
				double scaleMax;
				double minValue;
				// Non-XY category and series axes are measured in whole category slots, so their
				// bounds are truncated to integers.
				if (!series.IsXYType() && (axis.GetAxisType() == AxisOrientation.Category || axis.GetAxisType() == AxisOrientation.Series))
				{
					scaleMax = (int)axis.MaxValue;
					minValue = (int)axis.MinValue;
					int unitCount;
					if (isDateAxis)
					{
						// Here lines sit on the categories themselves, so the span is max - min
						// slots. For example, min 1 and max 5 give 4 slots. A single category
						// gives 0, which is raised to 1 so the division below has a nonzero
						// divisor.
						if (!axis.GetScaleInfo().GetCategoryAxis().AxisBetweenCategories && !axis.GetScaleInfo().IsDataTableShown)
						{
							unitCount = CountUnitsBetween(axis.BaseUnitScale, (int)scaleMax, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem());
							if (unitCount == 0)
							{
								unitCount = 1;
							}
						}
						else
						{
							// Between categories, or when a data table is shown, there is one more
							// slot than the span, and maxValue moves one unit further. This lets
							// the loop draw a closing line after the last category.
							unitCount = CountUnitsBetween(axis.BaseUnitScale, (int)scaleMax, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem()) + 1;
							maxValue = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, 1, (int)maxValue, axis.GetScaleInfo().Uses1900DateSystem());
						}
					}
					else
					{
						if (!axis.GetScaleInfo().GetCategoryAxis().AxisBetweenCategories && !axis.GetScaleInfo().IsDataTableShown)
						{
							unitCount = (int)scaleMax - (int)minValue;
							if (unitCount == 0)
							{
								unitCount = 1;
							}
						}
						else
						{
							// For example, 5 categories numbered 1 to 5 give 6 - 1 = 5 slots. With
							// a 400 px axis each slot is 80 px, and positions 1 to 6 produce
							// offsets 0, 80, ..., 400.
							unitCount = (int)scaleMax - (int)minValue + 1;
							maxValue++;
						}
					}

					unitLength = (double)axisLength / (double)unitCount;
				}
				else
				{
					// Value and XY axes use the continuous span, in log space when the axis is
					// logarithmic.
					scaleMax = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
					minValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
					unitLength = axisLength / (scaleMax - minValue);
				}

				// A positive major unit is required; with zero or a negative value the loop
				// position would never pass maxValue.
				if (axis.GetMajorGridLines().IsVisible() && majorUnit > 0)
				{
					double position = minValue;
					for (; position <= maxValue; )
					{
						int unitIndex;
						double offset;
						if (isDateAxis)
						{
							// On a date axis the offset counts whole base units from the minimum,
							// so uneven calendar steps still map to evenly spaced slots.
							unitIndex = CountUnitsBetween(axis.BaseUnitScale, (int)position, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem());
							offset = unitLength * unitIndex;
						}
						else
						{
							// For example, min 0, max 100 and a 200 px axis give 2 px per unit, so
							// position 25 has an offset of 50 px.
							offset = unitLength * (position - minValue);
						}

						// When the IsAutomatic check on method_8().method_2() holds, positions exactly at
						// minValue or maxValue get no gridline.
						if (!axis.GetScaleInfo().GetLayout().GetBorder().IsAutomatic() || (position != minValue && position != maxValue))
						{
							// Gridlines run across the axis. A rotated value axis and an unrotated
							// category axis get vertical lines offset from the left edge, or from
							// the right edge when reversed. The other two cases get horizontal
							// lines offset up from the bottom, or down from the top when reversed.
							if (isRotated)
							{
								if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
								{
									if (axis.IsPlotOrderReversed)
									{
										axis.GetMajorGridLines().DrawLine((float)(plotArea.Right - offset), plotArea.Y, (float)(plotArea.Right - offset), plotArea.Bottom);
									}
									else
									{
										axis.GetMajorGridLines().DrawLine((float)(plotArea.X + offset), plotArea.Y, (float)(plotArea.X + offset), plotArea.Bottom);
									}
								}
								else
								{
									if (axis.IsPlotOrderReversed)
									{
										axis.GetMajorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + offset), plotArea.Right, (float)(plotArea.Y + offset));
									}
									else
									{
										axis.GetMajorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - offset), plotArea.Right, (float)(plotArea.Bottom - offset));
									}
								}
							}
							else
							{
								if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
								{
									if (axis.IsPlotOrderReversed)
									{
										axis.GetMajorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + offset), plotArea.Right, (float)(plotArea.Y + offset));
									}
									else
									{
										axis.GetMajorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - offset), plotArea.Right, (float)(plotArea.Bottom - offset));
									}
								}
								else
								{
									if (axis.IsPlotOrderReversed)
									{
										axis.GetMajorGridLines().DrawLine((float)(plotArea.Right - offset), plotArea.Y, (float)(plotArea.Right - offset), plotArea.Bottom);
									}
									else
									{
										axis.GetMajorGridLines().DrawLine((float)(plotArea.X + offset), plotArea.Y, (float)(plotArea.X + offset), plotArea.Bottom);
									}
								}
							}
						}

						// Date axes advance by calendar units through AddUnits; other axes advance
						// numerically.
						if (isDateAxis)
						{
							position = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)position, axis.GetScaleInfo().Uses1900DateSystem());
						}
						else
						{
							if (!series.IsXYType() && (axis.GetAxisType() == AxisOrientation.Category || axis.GetAxisType() == AxisOrientation.Series))
							{
								// Category steps are scaled by TickMarkSpacing. A major unit of 1
								// with a spacing of 3 puts a line at every third category.
								position += majorUnit * axis.TickMarkSpacing;
							}
							else
							{
								position = MathHelper.Add(position, majorUnit);
							}
						}
					}
				}

				// Linear minor gridlines are handled here and the method returns afterward. Only
				// logarithmic axes reach the decade loop further down.
				if (!axis.IsLogarithmic)
				{
					double minorUnit = axis.MinorUnit;
					// Hidden minor gridlines, or a minor unit that is not positive, end the method
					// here, before the logarithmic section as well.
					if (!axis.GetMinorGridLines().IsVisible() || !(minorUnit > 0))
					{
						return;
					}

					// On a date axis, majorStep is the number of base units in one major step from
					// the minimum. It is used below to find minor positions that land on a major
					// line.
					int majorStep = 0;
					if (isDateAxis)
					{
						int firstMajor = AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem());
						majorStep = CountUnitsBetween(axis.BaseUnitScale, firstMajor, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem());
					}

					double minorPosition = minValue;
					for (; minorPosition <= maxValue; )
					{
						double minorOffset;
						bool skip = false;
						if (isDateAxis)
						{
							int minorIndex = CountUnitsBetween(axis.BaseUnitScale, (int)minorPosition, (int)minValue, axis.GetScaleInfo().Uses1900DateSystem());
							minorOffset = unitLength * minorIndex;
							// For example, a majorStep of 7 skips minor indexes 0, 7, 14 and so
							// on, but only while major gridlines are visible. A majorStep of 0
							// disables skipping.
							if (majorStep != 0 && minorIndex % majorStep == 0 && axis.GetMajorGridLines().IsVisible())
							{
								skip = true;
							}
						}
						else
						{
							minorOffset = unitLength * (minorPosition - minValue);
							// A minor position whose distance from the minimum is an exact
							// multiple of the major unit is skipped while majors are visible. With
							// min 0, major 20 and minor 5, positions 0, 20, 40 and so on are
							// skipped and 5, 10, 15 are drawn.
							if (MathHelper.Subtract(minorPosition, minValue) % majorUnit == 0 && axis.GetMajorGridLines().IsVisible())
							{
								skip = true;
							}
						}

						// This endpoint test uses border visibility, unlike the IsAutomatic test
						// used for major lines. When the border is visible, no minor line is drawn
						// at the minimum or maximum.
						if (!axis.GetScaleInfo().GetLayout().GetBorder().IsVisible() || (minorPosition != minValue && minorPosition != maxValue))
						{
							if (!skip)
							{
								if (isRotated)
								{
									if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
									{
										if (axis.IsPlotOrderReversed)
										{
											axis.GetMinorGridLines().DrawLine((float)(plotArea.Right - minorOffset), plotArea.Y, (float)(plotArea.Right - minorOffset), plotArea.Bottom);
										}
										else
										{
											axis.GetMinorGridLines().DrawLine((float)(plotArea.X + minorOffset), plotArea.Y, (float)(plotArea.X + minorOffset), plotArea.Bottom);
										}
									}
									else
									{
										if (axis.IsPlotOrderReversed)
										{
											axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + minorOffset), plotArea.Right, (float)(plotArea.Y + minorOffset));
										}
										else
										{
											axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - minorOffset), plotArea.Right, (float)(plotArea.Bottom - minorOffset));
										}
									}
								}
								else
								{
									if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
									{
										if (axis.IsPlotOrderReversed)
										{
											axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + minorOffset), plotArea.Right, (float)(plotArea.Y + minorOffset));
										}
										else
										{
											axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - minorOffset), plotArea.Right, (float)(plotArea.Bottom - minorOffset));
										}
									}
									else
									{
										if (axis.IsPlotOrderReversed)
										{
											axis.GetMinorGridLines().DrawLine((float)(plotArea.Right - minorOffset), plotArea.Y, (float)(plotArea.Right - minorOffset), plotArea.Bottom);
										}
										else
										{
											axis.GetMinorGridLines().DrawLine((float)(plotArea.X + minorOffset), plotArea.Y, (float)(plotArea.X + minorOffset), plotArea.Bottom);
										}
									}
								}
							}
						}

						// Minor positions advance like major positions, but use MinorUnitScale on
						// date axes and the minor unit elsewhere.
						if (isDateAxis)
						{
							minorPosition = AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)minorUnit, (int)minorPosition, axis.GetScaleInfo().Uses1900DateSystem());
						}
						else
						{
							if (!series.IsXYType() && (axis.GetAxisType() == AxisOrientation.Category || axis.GetAxisType() == AxisOrientation.Series))
							{
								minorPosition += minorUnit * axis.TickMarkSpacing;
							}
							else
							{
								minorPosition = MathHelper.Add(minorPosition, minorUnit);
							}
						}
					}

					// The return keeps linear axes out of the logarithmic section below.
					return;
				}

				double rawMinorUnit = axis.MinorUnit;
				// The exponent from GetWholeDigits of the raw minor unit raises each multiplier in
				// the subdivision formula below.
				int exponent = MathHelper.GetWholeDigits(rawMinorUnit);
				double scaledMinorUnit = axis.IsLogarithmic ? axis.ToLogScale(rawMinorUnit) : rawMinorUnit;
				if (axis.GetMinorGridLines().IsVisible() && rawMinorUnit > 0)
				{
					// The outer loop walks log-space decades from the minimum up to one minor step
					// past the maximum, so subdivisions of the last partial decade are still
					// generated. Each candidate is then filtered against maxValue.
					for (double decade = minValue; decade <= maxValue + scaledMinorUnit; decade = MathHelper.Add(decade, scaledMinorUnit))
					{
						for (int multiplier = 1; multiplier <= 10; multiplier++)
						{
							// With an exponent of 1 and decade 2, multipliers 1 to 10 give 100,
							// 200, ..., 1000. Each value is converted back to log scale before it
							// is positioned.
							double logValue = Math.Pow(multiplier, exponent) * Math.Pow(10, decade);
							logValue = axis.ToLogScale(logValue);
							// Multiplier 1 is drawn only in the first decade. With an exponent of
							// 1, the multiplier 10 of one decade already equals the multiplier 1
							// of the next, so this avoids drawing the same line twice.
							if (multiplier != 1 || decade == minValue)
							{
								if (logValue <= maxValue)
								{
									// Log offsets use the same pixels-per-unit as the linear case,
									// measured from the log-scaled minimum.
									double logOffset = unitLength * (logValue - minValue);
									if (isRotated)
									{
										if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
										{
											if (axis.IsPlotOrderReversed)
											{
												axis.GetMinorGridLines().DrawLine((float)(plotArea.Right - logOffset), plotArea.Y, (float)(plotArea.Right - logOffset), plotArea.Bottom);
											}
											else
											{
												axis.GetMinorGridLines().DrawLine((float)(plotArea.X + logOffset), plotArea.Y, (float)(plotArea.X + logOffset), plotArea.Bottom);
											}
										}
										else
										{
											if (axis.IsPlotOrderReversed)
											{
												axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + logOffset), plotArea.Right, (float)(plotArea.Y + logOffset));
											}
											else
											{
												axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - logOffset), plotArea.Right, (float)(plotArea.Bottom - logOffset));
											}
										}
									}
									else
									{
										if (axis.GetAxisType() != AxisOrientation.Category && axis.GetAxisType() != AxisOrientation.Series)
										{
											if (axis.IsPlotOrderReversed)
											{
												axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Y + logOffset), plotArea.Right, (float)(plotArea.Y + logOffset));
											}
											else
											{
												axis.GetMinorGridLines().DrawLine(plotArea.X, (float)(plotArea.Bottom - logOffset), plotArea.Right, (float)(plotArea.Bottom - logOffset));
											}
										}
										else
										{
											if (axis.IsPlotOrderReversed)
											{
												axis.GetMinorGridLines().DrawLine((float)(plotArea.Right - logOffset), plotArea.Y, (float)(plotArea.Right - logOffset), plotArea.Bottom);
											}
											else
											{
												axis.GetMinorGridLines().DrawLine((float)(plotArea.X + logOffset), plotArea.Y, (float)(plotArea.X + logOffset), plotArea.Bottom);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws concentric polygon rings, one vertex per spoke, at each major and then each minor
		/// step of the radial scale. Every ring is centered on the plot area, and its radius is
		/// proportional to the step's distance from the minimum.
		/// </summary>
		internal static void DrawCircularGridLines(RenderContext context, Axis axis, Rectangle plotArea, int spokeCount)
		{
			if (Config2.FeatureFlags.atbg(10200))
			{
				return;
			}

			if (MathHelper.IsEmpty(plotArea))
			{
				return;
			}

			// Each spoke advances by 2π / spokeCount radians; six spokes give 60° steps.
			double angleStep = 6.2831853071795862 / spokeCount;
			double centerX = plotArea.X + plotArea.Width / 2d;
			double centerY = plotArea.Y + plotArea.Height / 2d;
			// The outer radius is half the width, using integer division, so a 301 px wide area
			// gives 150.
			double radius = plotArea.Width / 2;
			// This path reads maximum, minimum, major unit and minor unit from plotLeft, plotTop,
			// plotWidth and plotHeight respectively. Each is log-scaled when the axis is
			// logarithmic.
			if (axis.GetScaleInfo().aahe && axis == axis.GetScaleInfo().GetValueAxis())
			{
				double radialDistance = 0;
				double radialMax = axis.IsLogarithmic ? axis.ToLogScale(axis.plotLeft) : axis.plotLeft;
				double radialMin = axis.IsLogarithmic ? axis.ToLogScale(axis.plotTop) : axis.plotTop;
				double radialMajorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.plotWidth) : axis.plotWidth;
				double radialMinorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.plotHeight) : axis.plotHeight;
				if (radialMajorUnit > 0)
				{
					// The first ring is one unit above the minimum, so no ring is drawn at the
					// center point.
					double majorPosition = radialMin + radialMajorUnit;
					for (; majorPosition <= radialMax; )
					{
						radialDistance = Math.Abs(majorPosition - radialMin);
						// For example, min 0, max 100, a radius of 150 and position 20 give a ring
						// radius of 30.
						double ringRadius = radius * radialDistance / (radialMax - radialMin);
						// Vertices start at π/2, the top of the ring. Angles decrease and screen y
						// is flipped by subtracting the sine, so the vertices go clockwise on
						// screen.
						double angle = 1.5707963267948966;
						var previousPoint = PointF.Empty;
						for (int spoke = 0; spoke < spokeCount; spoke++)
						{
							// Visibility is checked per vertex, so with hidden gridlines the loops
							// still run but draw nothing.
							if (axis.GetMajorGridLines().IsVisible())
							{
								double x = centerX + ringRadius * Math.Cos(angle);
								double y = centerY - ringRadius * Math.Sin(angle);
								var point = new PointF((float)x, (float)y);
								// For the first spoke, the previous point is set to the vertex one
								// step back, which is the last spoke's vertex. The first segment
								// therefore closes the polygon.
								if (spoke == 0)
								{
									double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
									double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
									previousPoint = new PointF((float)startX, (float)startY);
								}

								// A segment is drawn only if it moves more than 1 px on some axis.
								// When it is skipped, previousPoint stays put, so the next segment
								// starts from the last drawn vertex.
								if (Math.Abs(point.X - previousPoint.X) > 1 || Math.Abs(point.Y - previousPoint.Y) > 1)
								{
									axis.GetMajorGridLines().aasv(point, previousPoint);
									previousPoint = point;
								}
							}

							angle -= angleStep;
						}

						majorPosition = MathHelper.Add(majorPosition, radialMajorUnit);
					}
				}

				// A minor unit that is not positive ends the method after the major rings.
				if (!(radialMinorUnit > 0))
				{
					return;
				}

				double minorPosition = radialMin + radialMinorUnit;
				for (; minorPosition <= radialMax; )
				{
					radialDistance = Math.Abs(minorPosition - radialMin);
					double ringRadius = radius * radialDistance / (radialMax - radialMin);
					double angle = 1.5707963267948966;
					var previousPoint = PointF.Empty;
					for (int spoke = 0; spoke < spokeCount; spoke++)
					{
						if (axis.GetMinorGridLines().IsVisible())
						{
							double x = centerX + ringRadius * Math.Cos(angle);
							double y = centerY - ringRadius * Math.Sin(angle);
							var point = new PointF((float)x, (float)y);
							if (spoke == 0)
							{
								double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
								double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
								previousPoint = new PointF((float)startX, (float)startY);
							}

							if (Math.Abs(point.X - previousPoint.X) > 1 || Math.Abs(point.Y - previousPoint.Y) > 1)
							{
								axis.GetMinorGridLines().aasv(point, previousPoint);
								previousPoint = point;
							}
						}

						angle -= angleStep;
					}

					minorPosition = MathHelper.Add(minorPosition, radialMinorUnit);
				}

				return;
			}

			// Every other axis takes its radial bounds and units from the GetScaled* accessors. It
			// then draws the same major and minor rings.
			double distance = 0;
			double scaledMax = axis.GetScaledMax();
			double scaledMin = axis.GetScaledMin();
			double scaledMajorUnit = axis.GetScaledMajorUnit();
			double scaledMinorUnit = axis.GetScaledMinorUnit();
			if (scaledMajorUnit > 0)
			{
				double scaledMajorPosition = scaledMin + scaledMajorUnit;
				for (; scaledMajorPosition <= scaledMax; )
				{
					distance = Math.Abs(scaledMajorPosition - scaledMin);
					double ringRadius = radius * distance / (scaledMax - scaledMin);
					double angle = 1.5707963267948966;
					var previousPoint = PointF.Empty;
					for (int spoke = 0; spoke < spokeCount; spoke++)
					{
						if (axis.GetMajorGridLines().IsVisible())
						{
							double x = centerX + ringRadius * Math.Cos(angle);
							double y = centerY - ringRadius * Math.Sin(angle);
							var point = new PointF((float)x, (float)y);
							if (spoke == 0)
							{
								double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
								double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
								previousPoint = new PointF((float)startX, (float)startY);
							}

							if (Math.Abs(point.X - previousPoint.X) > 1 || Math.Abs(point.Y - previousPoint.Y) > 1)
							{
								axis.GetMajorGridLines().aasv(point, previousPoint);
								previousPoint = point;
							}
						}

						angle -= angleStep;
					}

					scaledMajorPosition = MathHelper.Add(scaledMajorPosition, scaledMajorUnit);
				}
			}

			if (!(scaledMinorUnit > 0))
			{
				return;
			}

			double scaledMinorPosition = scaledMin + scaledMinorUnit;
			for (; scaledMinorPosition <= scaledMax; )
			{
				distance = Math.Abs(scaledMinorPosition - scaledMin);
				double ringRadius = radius * distance / (scaledMax - scaledMin);
				double angle = 1.5707963267948966;
				var previousPoint = PointF.Empty;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (axis.GetMinorGridLines().IsVisible())
					{
						double x = centerX + ringRadius * Math.Cos(angle);
						double y = centerY - ringRadius * Math.Sin(angle);
						var point = new PointF((float)x, (float)y);
						if (spoke == 0)
						{
							double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
							double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
							previousPoint = new PointF((float)startX, (float)startY);
						}

						if (Math.Abs(point.X - previousPoint.X) > 1 || Math.Abs(point.Y - previousPoint.Y) > 1)
						{
							axis.GetMinorGridLines().aasv(point, previousPoint);
							previousPoint = point;
						}
					}

					angle -= angleStep;
				}

				scaledMinorPosition = MathHelper.Add(scaledMinorPosition, scaledMinorUnit);
			}
		}

		/// <summary>
		/// Draws a vertical axis line at axisX, a label and major tick for each kept tick value in
		/// axis.gridLines, then the minor ticks and the display-unit label.
		/// </summary>
		internal static void DrawAxisLabels(RenderContext context, Axis axis, bool isMirrored, float axisX, Rectangle plotArea, Series2 series)
        {
			if (Config2.FeatureFlags.atbg(10204))
			{
				if (MathHelper.IsEmpty(plotArea))
				{
					return;
				}

				ChartArea chartArea = axis.GetScaleInfo();
				ChartType chartType = series.GetChartType();
				LabelStyle tickLabels = axis.GetTickLabels();
				// The first data point supplies the number format and its link state. These are
				// used only when the tick labels are linked to source and the point exists.
				DataPoint firstPoint = series.GetPoints().GetAt(0);
				string numberFormat = firstPoint != null ? firstPoint.GetValueNumberFormat() : null;
				bool sourceLinked = firstPoint != null && firstPoint.IsValueNumberFormatLinked();
				bool useSourceFormat = false;
				if (tickLabels.LinkedSource && firstPoint != null)
				{
					useSourceFormat = true;
				}

				axis.GetAxisLine().DrawLine(axisX, plotArea.Y, axisX, plotArea.Bottom);
				var displayUnit = axis.GetDisplayUnit();
				var alignment = TextAlignment.Right;
				float labelX = 0;
				// tickSpace is twice the major tick length. It pushes right-side labels clear of
				// the ticks and narrows every label box.
				float tickSpace = 2 * axis.GetMinTickIndex();
				float halfLabelHeight = axis.layoutY / 2f;
				// labelOffset 1 puts the labels left of the plot area, 2 puts them right of it,
				// and 3 puts them beside the axis on the side chosen by isMirrored. Any other
				// value draws no labels (see the check below), though ticks are still drawn.
				if (axis.labelOffset == 1)
				{
					labelX = plotArea.X - axis.layoutX;
					// The display-unit label is placed beyond the label column, ending at its left
					// edge for left-side labels.
					displayUnit.GetLabel().layoutBounds.X = (int)labelX - displayUnit.GetLabel().layoutBounds.Width;
				}
				else if (axis.labelOffset == 2)
				{
					alignment = TextAlignment.Left;
					labelX = plotArea.Right;
					labelX += tickSpace;
					displayUnit.GetLabel().layoutBounds.X = (int)(labelX + axis.layoutX);
				}
				else if (axis.labelOffset == 3)
				{
					if (isMirrored)
					{
						alignment = TextAlignment.Left;
						labelX = axisX;
						labelX += tickSpace;
						displayUnit.GetLabel().layoutBounds.X = (int)(labelX + axis.layoutX);
					}
					else
					{
						labelX = axisX - axis.layoutX;
						displayUnit.GetLabel().layoutBounds.X = (int)labelX - displayUnit.GetLabel().layoutBounds.Width;
					}
				}

				displayUnit.GetLabel().layoutBounds.Y = plotArea.Y;
				var tickValues = axis.gridLines;
				double maxValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
				double minValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
				double majorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
				double tolerance = 0.0000000001;
				if (!axis.IsPlotOrderReversed)
				{
					// With normal plot order, ticks are visited from last to first and each
					// label's y maps the maximum to the top edge.
					for (int index = tickValues.Count - 1; index >= 0; index--)
					{
						double tickValue = Convert.ToDouble(tickValues[index]);
						double labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
						// A tick is kept only if its gap to a neighbour equals the major unit
						// within a relative tolerance of 1e-10. Indexes 2 and above compare with
						// the previous tick, and indexes 0 and 1 compare with the next. For
						// example, ticks 0, 20, 40, 50 with a major unit of 20: index 3 has a gap
						// of 10, giving |20 - 10| / 20 = 0.5, so it is skipped.
						if (index - 1 > 0)
						{
							if (Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
							{
								continue;
							}
						}
						else
						{
							if (index + 1 < tickValues.Count && Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
							{
								continue;
							}
						}

						// For example, min 0, max 100, plot Y 10, height 200 and tick 25 give 10 +
						// 0.75 * 200 = 160.
						float labelY = (float)(plotArea.Y + ((maxValue - tickValue) / (maxValue - minValue)) * plotArea.Height);
						if (axis.labelOffset != 0)
						{
							if (AxisHelper.IsDateScaleType(chartType))
							{
								// For date-scale chart types the value is divided by 100 and the
								// format is replaced by the string from atbh.
								labelValue = labelValue / 100;
								numberFormat = Config2.FeatureFlags.atbh(244972);
							}

							string labelText = "";
							// Linear values are scaled back by the display unit, 10 raised to its
							// exponent; logarithmic values are left unchanged.
							labelValue = axis.IsLogarithmic ? labelValue : labelValue * Math.Pow(10, (int)axis.GetDisplayUnit().GetUnitExponent());
							Color labelColor = tickLabels.FontColor;
							// A source-linked format goes through the data-label formatter with
							// the locale formatter. Otherwise the axis's own formatting and
							// tick-label format are used.
							if (useSourceFormat)
							{
								labelText = DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, numberFormat, sourceLinked);
								labelColor = DataLabelRenderer.GetLabelColor(labelValue, numberFormat, labelColor);
							}
							else
							{
								labelText = FormatAxisLabel(axis, labelValue);
								labelColor = DataLabelRenderer.GetLabelColor(labelValue, tickLabels.imethod_0(), labelColor);
							}

							// The label box spans layoutX - tickSpace wide and layoutY tall,
							// centered vertically on the tick.
							var labelBounds = new RectangleF(labelX, labelY - halfLabelHeight, axis.layoutX - tickSpace, axis.layoutY);
							DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, tickLabels.Rotation, tickLabels.Font, labelColor, alignment, TextAlignment.Center);
						}

						// The major tick is drawn even when labelOffset suppresses the label.
						DrawMajorTicks(context, axis, isMirrored, axisX, labelY);
					}
				}
				else
				{
					// With reversed plot order, ticks go in ascending order and y maps the minimum
					// to the top edge. The filtering and formatting match the loop above.
					for (int index = 0; index < tickValues.Count; index++)
					{
						double tickValue = Convert.ToDouble(tickValues[index]);
						double labelValue = axis.IsLogarithmic ? axis.FromLogScale(tickValue) : tickValue;
						if (index - 1 > 0)
						{
							if (Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
							{
								continue;
							}
						}
						else
						{
							if (index + 1 < tickValues.Count && Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
							{
								continue;
							}
						}

						float labelY = (float)(plotArea.Y + ((tickValue - minValue) / (maxValue - minValue)) * plotArea.Height);
						if (axis.labelOffset != 0)
						{
							if (AxisHelper.IsDateScaleType(chartType))
							{
								labelValue = labelValue / 100;
								numberFormat = Config2.FeatureFlags.atbh(244980);
							}

							string labelText = "";
							labelValue = axis.IsLogarithmic ? labelValue : labelValue * Math.Pow(10, (int)axis.GetDisplayUnit().GetUnitExponent());
							Color labelColor = tickLabels.FontColor;
							if (useSourceFormat)
							{
								labelText = DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelValue, numberFormat, sourceLinked);
								labelColor = DataLabelRenderer.GetLabelColor(labelValue, numberFormat, labelColor);
							}
							else
							{
								labelText = FormatAxisLabel(axis, labelValue);
								labelColor = DataLabelRenderer.GetLabelColor(labelValue, tickLabels.imethod_0(), labelColor);
							}

							var labelBounds = new RectangleF(labelX, labelY - halfLabelHeight, axis.layoutX - tickSpace, axis.layoutY);
							DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, tickLabels.Rotation, tickLabels.Font, labelColor, alignment, TextAlignment.Center);
						}

						DrawMajorTicks(context, axis, isMirrored, axisX, labelY);
					}
				}

				DrawMinorTicks(context, axis, isMirrored, axisX, plotArea.Y, plotArea.Bottom);
				displayUnit.Draw();
            }
        }

		/// <summary>
		/// Draws one major tick at height y, GetMinTickIndex long, on the side or sides chosen by
		/// the tick type and mirroring.
		/// </summary>
		private static void DrawMajorTicks(RenderContext context, Axis axis, bool isMirrored, float axisX, float y)
		{
			if (Config2.FeatureFlags.atbg(10208))
			{
				return;
			}

			// The selected axis's isCrossTypeChanged flag swaps the sides chosen for Inside and
			// Outside ticks.
			Axis crossAxis = SelectAxisByPosition(axis);
			bool drawRight = false;
			bool drawLeft = false;
			// Cross draws both sides. Inside draws right, or left when mirrored; Outside draws
			// left, or right when mirrored. Any other type leaves both flags false and draws
			// nothing.
			switch (axis.MajorTickMark)
			{
				case TickMarkType.Cross:
					drawRight = true;
					drawLeft = true;
					break;
				case TickMarkType.Inside:
					drawRight = true;
					if (isMirrored)
					{
						drawRight = false;
						drawLeft = true;
					}

					if (crossAxis.isCrossTypeChanged)
					{
						if (isMirrored)
						{
							drawRight = true;
							drawLeft = false;
						}
						else
						{
							drawRight = false;
							drawLeft = true;
						}
					}

					break;
				case TickMarkType.Outside:
					drawLeft = true;
					if (isMirrored)
					{
						drawLeft = false;
						drawRight = true;
					}

					if (crossAxis.isCrossTypeChanged)
					{
						if (!isMirrored)
						{
							drawRight = true;
							drawLeft = false;
						}
						else
						{
							drawRight = false;
							drawLeft = true;
						}
					}

					break;
			}

			if (drawRight)
			{
				axis.GetAxisLine().DrawLine(axisX, y, axisX + axis.GetMinTickIndex(), y);
			}

			if (drawLeft)
			{
				axis.GetAxisLine().DrawLine(axisX - axis.GetMinTickIndex(), y, axisX, y);
			}
        }

		/// <summary>
		/// Draws minor ticks, GetMaxTickIndex long, along the whole axis height, using the same
		/// side rules as major ticks.
		/// </summary>
		private static void DrawMinorTicks(RenderContext context, Axis axis, bool isMirrored, float axisX, float top, float bottom)
		{
			if (Config2.FeatureFlags.atbg(10212))
			{
				return;
			}

			if (axis.MinorTickMark == TickMarkType.None)
			{
				return;
			}

			Axis crossAxis = SelectAxisByPosition(axis);
			bool drawRight = false;
			bool drawLeft = false;
			switch (axis.MinorTickMark)
			{
				case TickMarkType.Cross:
					drawRight = true;
					drawLeft = true;
					break;
				case TickMarkType.Inside:
					drawRight = true;
					if (isMirrored)
					{
						drawRight = false;
						drawLeft = true;
					}

					if (crossAxis.isCrossTypeChanged)
					{
						if (isMirrored)
						{
							drawRight = true;
							drawLeft = false;
						}
						else
						{
							drawRight = false;
							drawLeft = true;
						}
					}

					break;
				case TickMarkType.Outside:
					drawLeft = true;
					if (isMirrored)
					{
						drawLeft = false;
						drawRight = true;
					}

					if (crossAxis.isCrossTypeChanged)
					{
						if (!isMirrored)
						{
							drawRight = true;
							drawLeft = false;
						}
						else
						{
							drawRight = false;
							drawLeft = true;
						}
					}

					break;
			}

			// The pixel step is minor unit / value span * height. For example, a minor unit of 5,
			// a span of 100 and 200 px give 10 px.
			float step = (float)((axis.MinorUnit / (axis.MaxValue - axis.MinValue)) * (bottom - top));
			float start;
			// Normal order starts at the bottom and moves up with a negative step; reversed order
			// starts at the top and moves down.
			if (!axis.IsPlotOrderReversed)
			{
				start = bottom;
				step = -step;
			}
			else
			{
				start = top;
			}

			// The do-while always draws one tick at the start, even with a zero step. It stops
			// when the step is zero or y leaves the range from top to bottom.
			float y = start;
			do
			{
				if (drawRight)
				{
					axis.GetAxisLine().DrawLine(axisX, y, axisX + axis.GetMaxTickIndex(), y);
				}

				if (drawLeft)
				{
					axis.GetAxisLine().DrawLine(axisX - axis.GetMaxTickIndex(), y, axisX, y);
				}

				y = y + step;
			}
			while (step != 0 && top <= y && y <= bottom);
        }
    }
}
