/*
 * Sizes plot rectangles and works out axis value ranges and label sides for a chart area, and
 * fills its legend and data-table item lists. ArrangeAxisLabels shrinks a rectangle in place,
 * either to leave room for radar category labels or to fit a pie and its secondary pie or bar.
 * ExtendAxisScale adds tick values to an axis's ynv list so error bars fit inside its bounds.
 * SetTickMarkPositions picks an owner orientation from GetFormat, and ApplyCrossingRule is the
 * method here that sets that alignment through SetFormat. ComputeDataRange splits series into
 * groups by chart type, merges each group's ComputeSeriesRange result, and then lets fixed axis
 * bounds replace the computed ones.
 */
using System;
using System.Collections;
using System.Drawing;
using Config2;

namespace Charting11
{
	internal partial class AxisScaleHelper
	{
		/// <summary>
		/// Changes rectangle in place for a pair of series. If neither series is a pie, only radar
		/// series change it: labels are measured and the rectangle is inset, squared and floored at
		/// 15. If either series is a pie, both series go through pie sizing, which stores the
		/// primary and secondary pie radii and the gap on area.
		/// </summary>
		private static void ArrangeAxisLabels(Graphics2.RenderContext ctx, l.ChartArea area, age.ChartSeries firstSeries, age.ChartSeries secondSeries, ref Rectangle rectangle)
		{
			// When FeatureFlags.atbg returns true for this argument, the rectangle and the axes
			// are left untouched.
			if (FeatureFlags.atbg(8168))
			{
				return;
			}
			Stacking.ChartType type = firstSeries.Type;
			Stacking.ChartType type2 = secondSeries.Type;
			if (!firstSeries.IsPieType() && !secondSeries.IsPieType())
			{
				if (firstSeries.IsRadarType() || secondSeries.IsRadarType())
				{
					// Labels are measured inside a box 30% of the area width by the full area
					// height, so a 400 by 300 area gives 120 by 300. This box is also stored in
					// ynp and ynq of each radar axis whose labels are shown.
					SizeF labelArea = new SizeF((float)area.Width * 0.3f, (float)area.Height);
					bool showPrimaryLabels = area.GetPrimaryCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None;
					bool showSecondaryLabels = area.GetSecondaryCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None;
					// Only when imethod_3 is true are labels measured and the rectangle shrunk;
					// otherwise the code just records the label box on the axes.
					if (area.GetPlotArea().imethod_3())
					{
						// A fixed 13 pixel inset on every side comes first, so a 200 by 200
						// rectangle becomes 174 by 174 before any label space is taken off.
						rectangle.Inflate(-13, -13);
						int maxWidth = 0;
						int maxHeight = 0;
						int primaryOffset = 0;
						int secondaryOffset = 0;
						if (firstSeries.IsRadarType())
						{
							if (showPrimaryLabels)
							{
								// The offset is half the width of the box measured for the
								// FeatureFlags.atbh text in the tick label font. It is read back
								// through GetOffsetPixels, so whatever value the style keeps is
								// the one used.
								Size textBox = TextMeasurement.TextMeasurer.MeasureTextBox(ctx, FeatureFlags.atbh(239628), area.GetPrimaryCategoryAxis().GetTickLabelStyle().Font);
								area.GetPrimaryCategoryAxis().GetTickLabelStyle().SetOffsetPixels(textBox.Width / 2);
								primaryOffset = area.GetPrimaryCategoryAxis().GetTickLabelStyle().GetOffsetPixels();
								// Keeps the widest and tallest rotated label over every ynv entry.
								// maxWidth and maxHeight are shared with the secondary loop below,
								// so the final inset covers the larger labels of both axes.
								for (int i = 0; i < area.GetPrimaryCategoryAxis().ynv.Count; i++)
								{
									string text = area.GetPrimaryCategoryAxis().ynv[i].ToString();
									Font font = area.GetPrimaryCategoryAxis().GetTickLabelStyle().Font;
									int rotation = area.GetPrimaryCategoryAxis().GetTickLabelStyle().Rotation;
									Size labelSize = TextMeasurement.TextMeasurer.MeasureRotatedText(area.imethod_0(), text, rotation, font, labelArea, alf.TextAlignment.Center, alf.TextAlignment.Center);
									if (labelSize.Width > maxWidth)
									{
										maxWidth = labelSize.Width;
									}
									if (labelSize.Height > maxHeight)
									{
										maxHeight = labelSize.Height;
									}
								}
								area.GetPrimaryCategoryAxis().ynp = labelArea.Width;
								area.GetPrimaryCategoryAxis().ynq = labelArea.Height;
							}
						}
						if (secondSeries.IsRadarType())
						{
							if (showSecondaryLabels)
							{
								Size textBox2 = TextMeasurement.TextMeasurer.MeasureTextBox(ctx, FeatureFlags.atbh(239634), area.GetSecondaryCategoryAxis().GetTickLabelStyle().Font);
								area.GetSecondaryCategoryAxis().GetTickLabelStyle().SetOffsetPixels(textBox2.Width / 2);
								secondaryOffset = area.GetSecondaryCategoryAxis().GetTickLabelStyle().GetOffsetPixels();
								for (int j = 0; j < area.GetSecondaryCategoryAxis().ynv.Count; j++)
								{
									string text2 = area.GetSecondaryCategoryAxis().ynv[j].ToString();
									Font font2 = area.GetSecondaryCategoryAxis().GetTickLabelStyle().Font;
									int rotation2 = area.GetSecondaryCategoryAxis().GetTickLabelStyle().Rotation;
									Size labelSize2 = TextMeasurement.TextMeasurer.MeasureRotatedText(area.imethod_0(), text2, rotation2, font2, labelArea, alf.TextAlignment.Center, alf.TextAlignment.Center);
									if (labelSize2.Width > maxWidth)
									{
										maxWidth = labelSize2.Width;
									}
									if (labelSize2.Height > maxHeight)
									{
										maxHeight = labelSize2.Height;
									}
								}
								area.GetSecondaryCategoryAxis().ynp = labelArea.Width;
								area.GetSecondaryCategoryAxis().ynq = labelArea.Height;
							}
						}
						// The label offset is added only when some label has a height, and the
						// larger of the two axis offsets is used. Example: maxHeight 20 with
						// offsets 8 and 12 gives 32.
						if (maxHeight > 0)
						{
							if (primaryOffset < secondaryOffset)
							{
								primaryOffset = secondaryOffset;
							}
							maxHeight += primaryOffset;
						}
						// A negative Inflate takes the amount off every side, so the width drops
						// by 2 times maxWidth and the height by 2 times maxHeight.
						rectangle.Inflate(-maxWidth, -maxHeight);
					}
					else
					{
						// On this path the rectangle keeps its size; the axes only record the
						// label box.
						if (firstSeries.IsRadarType() && showPrimaryLabels)
						{
							area.GetPrimaryCategoryAxis().ynp = labelArea.Width;
							area.GetPrimaryCategoryAxis().ynq = labelArea.Height;
						}
						if (secondSeries.IsRadarType() && showSecondaryLabels)
						{
							area.GetSecondaryCategoryAxis().ynp = labelArea.Width;
							area.GetSecondaryCategoryAxis().ynq = labelArea.Height;
						}
					}
					// Squaring happens on both radar paths, after any label inset has been taken
					// off.
					ato.ChartMath.MakeCenteredSquare(ref rectangle);
					// After MakeCenteredSquare, the returned rectangle is at least 15 by 15.
					int minSize = 15;
					if (rectangle.Width < 15)
					{
						rectangle.Width = minSize;
					}
					if (rectangle.Height < minSize)
					{
						rectangle.Height = minSize;
					}
				}
				return;
			}
			int secondPlotSize = 75;
			int gapSize = 100;
			// Each call shrinks the rectangle already reduced by the one before, so the second
			// series works on the first series' result.
			Charting19.PieChartPainter.ShrinkToPlotArea(area, ref rectangle, firstSeries);
			Charting19.PieChartPainter.ShrinkToPlotArea(area, ref rectangle, secondSeries);
			// Plain pies only get a centred square. Bar-of-pie takes half of GapWidth and counts
			// the secondary plot once across the width; pie-of-pie takes the full GapWidth and
			// counts the secondary diameter.
			if (type != Stacking.ChartType.PieOfPie && type2 != Stacking.ChartType.PieOfPie)
			{
				if (type != Stacking.ChartType.BarOfPie && type2 != Stacking.ChartType.BarOfPie)
				{
					ato.ChartMath.MakeCenteredSquare(ref rectangle);
					return;
				}
				// When both series are BarOfPie, the second series' settings win because they are
				// assigned last.
				if (type == Stacking.ChartType.BarOfPie)
				{
					secondPlotSize = firstSeries.GetSecondPlotSize();
					gapSize = firstSeries.GapWidth / 2;
				}
				if (type2 == Stacking.ChartType.BarOfPie)
				{
					secondPlotSize = secondSeries.GetSecondPlotSize();
					gapSize = secondSeries.GapWidth / 2;
				}
				// The width is split as 2r plus secondPlotSize% of r plus gapSize% of r, with the
				// percentages as hundredths. Example: width 600, secondPlotSize 75 and gapSize 50
				// give 100*600/325 = 184.
				int radius = 100 * rectangle.Width / (200 + secondPlotSize + gapSize);
				// When the secondary is no larger than the primary, the primary radius is capped
				// at half the height and the secondary radius and gap are scaled from it. Example:
				// with height 300 the 184 is capped to 150, giving secondary 112 and gap 75.
				if (secondPlotSize <= 100)
				{
					if (radius <= rectangle.Height / 2)
					{
						area.SetPrimaryPieRadius(radius);
					}
					else
					{
						area.SetPrimaryPieRadius(rectangle.Height / 2);
					}
					area.SetSecondaryPieRadius((int)((float)area.GetPrimaryPieRadius() * (float)secondPlotSize / 100f));
					area.SetPieGap((int)((float)area.GetPrimaryPieRadius() * (float)gapSize / 100f));
					// The spare space is the rectangle minus the laid-out footprint, and half of
					// it comes off each side to centre the pies. Example: 600 minus (300 + 75 +
					// 112) = 113, so each side moves in by 56 and the height is unchanged.
					int spareWidth = rectangle.Width - (2 * area.GetPrimaryPieRadius() + area.GetPieGap() + area.GetSecondaryPieRadius());
					int spareHeight = rectangle.Height - 2 * area.GetPrimaryPieRadius();
					rectangle.Inflate(-spareWidth / 2, -spareHeight / 2);
					return;
				}
				// When the secondary is larger, its radius is the one capped at half the height,
				// and the primary is derived back from it. secondPlotSize is above 100 here, so
				// the division cannot be by zero.
				int secondRadius = secondPlotSize * radius / 100;
				if (secondRadius <= rectangle.Height / 2)
				{
					area.SetSecondaryPieRadius(secondRadius);
				}
				else
				{
					area.SetSecondaryPieRadius(rectangle.Height / 2);
				}
				area.SetPrimaryPieRadius(area.GetSecondaryPieRadius() * 100 / secondPlotSize);
				area.SetPieGap((int)((float)area.GetPrimaryPieRadius() * (float)gapSize / 100f));
				int spareWidth2 = rectangle.Width - (2 * area.GetPrimaryPieRadius() + area.GetPieGap() + area.GetSecondaryPieRadius());
				// The height is fitted to the secondary diameter because the secondary is the
				// taller piece on this path.
				int spareHeight2 = rectangle.Height - 2 * area.GetSecondaryPieRadius();
				rectangle.Inflate(-spareWidth2 / 2, -spareHeight2 / 2);
				return;
			}
			if (type == Stacking.ChartType.PieOfPie)
			{
				secondPlotSize = firstSeries.GetSecondPlotSize();
				gapSize = firstSeries.GapWidth;
			}
			if (type2 == Stacking.ChartType.PieOfPie)
			{
				secondPlotSize = secondSeries.GetSecondPlotSize();
				gapSize = secondSeries.GapWidth;
			}
			// Pie-of-pie splits the width as 2r plus twice secondPlotSize% of r plus gapSize% of
			// r. Example: width 600, secondPlotSize 75 and gapSize 100 give 100*600/450 = 133.
			int pieRadius = 100 * rectangle.Width / (200 + 2 * secondPlotSize + gapSize);
			if (secondPlotSize <= 100)
			{
				if (pieRadius <= rectangle.Height / 2)
				{
					area.SetPrimaryPieRadius(pieRadius);
				}
				else
				{
					area.SetPrimaryPieRadius(rectangle.Height / 2);
				}
				area.SetSecondaryPieRadius((int)((float)area.GetPrimaryPieRadius() * (float)secondPlotSize / 100f));
				area.SetPieGap((int)((float)area.GetPrimaryPieRadius() * (float)gapSize / 100f));
				// The footprint counts the full secondary diameter, unlike the bar-of-pie case,
				// which adds the secondary radius once.
				int spareWidth3 = rectangle.Width - (2 * area.GetPrimaryPieRadius() + area.GetPieGap() + 2 * area.GetSecondaryPieRadius());
				int spareHeight3 = rectangle.Height - 2 * area.GetPrimaryPieRadius();
				rectangle.Inflate(-spareWidth3 / 2, -spareHeight3 / 2);
				return;
			}
			// Same inversion as the bar-of-pie case: the larger secondary is capped by height and
			// the primary is computed from it.
			int secondPieRadius = secondPlotSize * pieRadius / 100;
			if (secondPieRadius <= rectangle.Height / 2)
			{
				area.SetSecondaryPieRadius(secondPieRadius);
			}
			else
			{
				area.SetSecondaryPieRadius(rectangle.Height / 2);
			}
			area.SetPrimaryPieRadius(area.GetSecondaryPieRadius() * 100 / secondPlotSize);
			area.SetPieGap((int)((float)area.GetPrimaryPieRadius() * (float)gapSize / 100f));
			int spareWidth4 = rectangle.Width - (2 * area.GetPrimaryPieRadius() + area.GetPieGap() + 2 * area.GetSecondaryPieRadius());
			int spareHeight4 = rectangle.Height - 2 * area.GetSecondaryPieRadius();
			rectangle.Inflate(-spareWidth4 / 2, -spareHeight4 / 2);
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg returns true. For each sorted series whose error bar
		/// for this axis is displayed, it works out each point's minus and plus error and stacks
		/// the point value for stacked chart types. When an error bar end passes MaxValue or
		/// MinValue, it adds MajorUnit steps to ynv and moves the bound. ynv is used with the
		/// maximum at index 0 and the minimum last.
		/// </summary>
		private static void ExtendAxisScale(bgq.Axis axis, App.Charting4.SeriesCollection collection)
		{
			if (FeatureFlags.atbg(8172))
			{
				ArrayList scaleValues = axis.ynv;
				bool isValueAxis;
				// Left and Right axes use Y values and Y error bars; every other orientation uses
				// X.
				if (axis.GetAxisType() != aci.AxisOrientation.Left && axis.GetAxisType() != aci.AxisOrientation.Right)
				{
					isValueAxis = false;
				}
				else
				{
					isValueAxis = true;
				}
				System.Collections.IList seriesList = collection.GetSortedSeries();
				for (int i = 0; i < seriesList.Count; i++)
				{
					age.ChartSeries series = (age.ChartSeries)seriesList[i];
					Stacking.ChartType chartType = series.GetChartType();
					bdw.ErrorBar errorBar;
					if (isValueAxis)
					{
						errorBar = series.GetYErrorBar();
					}
					else
					{
						errorBar = series.GetXErrorBar();
					}
					if (errorBar != null && errorBar.DisplayType != bcj.DisplayMode.None)
					{
						for (int j = 0; j < series.GetPoints().Count; j++)
						{
							acj.DataPoint point = series.GetPoints().GetPoint(j);
							double current = 0.0;
							if (isValueAxis)
							{
								current = point.YValue;
							}
							else
							{
								current = point.XValue;
							}
							double minusError = 0.0;
							double plusError = 0.0;
							// Custom reads per-point amounts and uses 0 when the MinusValue or
							// PlusValue list is shorter than the point index. Fixed uses the same
							// Amount on both sides. Percentage scales by the absolute value, so
							// Amount 10 on value -40 gives 4 each way. Any other type leaves both
							// errors at 0.
							switch (errorBar.Type)
							{
							case ErrorKinds.ErrorBarType.Custom:
							{
								double amount;
								if (errorBar.MinusValue.Count > j)
								{
									amount = errorBar.GetNumericValue(errorBar.MinusValue[j]);
								}
								else
								{
									amount = 0.0;
								}
								minusError = amount;
								if (errorBar.PlusValue.Count > j)
								{
									amount = errorBar.GetNumericValue(errorBar.PlusValue[j]);
								}
								else
								{
									amount = 0.0;
								}
								plusError = amount;
								break;
							}
							case ErrorKinds.ErrorBarType.Fixed:
								minusError = errorBar.Amount;
								plusError = minusError;
								break;
							case ErrorKinds.ErrorBarType.Percentage:
								minusError = errorBar.Amount * Math.Abs(current) / 100.0;
								plusError = errorBar.Amount * Math.Abs(current) / 100.0;
								break;
							}
							if (isValueAxis)
							{
								// For stacked types the value becomes the stack top: it adds the
								// same-index values of earlier series that share its sign, with
								// zero grouped with negatives. Example: earlier values 5 and -2
								// with current 3 give 8.
								if (chartType == Stacking.ChartType.ColumnStacked || chartType == Stacking.ChartType.BarStacked)
								{
									double stacked = current;
									for (int k = 0; k < i; k++)
									{
										acj.DataPoint previous = ((age.ChartSeries)seriesList[k]).GetPoints().GetPoint(j);
										if (previous != null)
										{
											double previousValue = previous.YValue;
											if (previousValue > 0.0 && current > 0.0)
											{
												stacked += previousValue;
											}
											if (previousValue <= 0.0 && current <= 0.0)
											{
												stacked += previousValue;
											}
										}
									}
									current = stacked;
								}
								else if (chartType == Stacking.ChartType.Column100PercentStacked || chartType == Stacking.ChartType.Bar100PercentStacked)
								{
									// For 100% stacking the value is stacked the same way and then
									// turned into a percentage of the sum of absolute values
									// across all series at that index, later ones included. The
									// error amounts are scaled by the same factor. Example: values
									// 2, 3 and 5 with current 3 give a stack of 5 out of 10, which
									// is 50; an error of 1 becomes 10.
									double stacked2 = current;
									double total = 0.0;
									for (int l = 0; l < i; l++)
									{
										acj.DataPoint previous2 = ((age.ChartSeries)seriesList[l]).GetPoints().GetPoint(j);
										if (previous2 != null)
										{
											double previousValue2 = previous2.YValue;
											if (previousValue2 > 0.0 && current > 0.0)
											{
												stacked2 += previousValue2;
											}
											if (previousValue2 <= 0.0 && current <= 0.0)
											{
												stacked2 += previousValue2;
											}
										}
									}
									for (int m = 0; m < seriesList.Count; m++)
									{
										acj.DataPoint other = ((age.ChartSeries)seriesList[m]).GetPoints().GetPoint(j);
										if (other != null)
										{
											double otherValue = other.YValue;
											total += Math.Abs(otherValue);
										}
									}
									current = stacked2 * 100.0 / total;
									plusError = plusError * 100.0 / total;
									minusError = minusError * 100.0 / total;
								}
							}
							// Inserts values at the front, starting one MajorUnit above MaxValue,
							// until one unit past the error bar top is covered. MaxValue is then
							// taken from index 0. Example: Max 10, unit 2, value 9 and error 4
							// (top 13) insert 12 and 14, so MaxValue becomes 14.
							if (plusError > 0.0 && plusError + current >= axis.MaxValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Plus))
							{
								for (double step = axis.MaxValue + axis.MajorUnit; step <= plusError + current + axis.MajorUnit; step += axis.MajorUnit)
								{
									scaleValues.Insert(0, (object)step);
								}
								axis.MaxValue = (double)scaleValues[0];
							}
							// This check takes a negative minus amount as raising the top, so
							// -minusError + current is compared with MaxValue.
							if (minusError < 0.0 && -minusError + current >= axis.MaxValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus))
							{
								for (double step2 = axis.MaxValue + axis.MajorUnit; step2 <= -minusError + current + axis.MajorUnit; step2 += axis.MajorUnit)
								{
									scaleValues.Insert(0, (object)step2);
								}
								axis.MaxValue = (double)scaleValues[0];
							}
							// Mirror of the top case: values below MinValue are appended at the
							// end and MinValue is read from the last entry. Example: Min 0, unit
							// 5, value 2 and error 6 (bottom -4) append -5 only, because -10 is
							// below -9.
							if (minusError > 0.0 && current - minusError <= axis.MinValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus))
							{
								for (double step3 = axis.MinValue - axis.MajorUnit; step3 >= current - minusError - axis.MajorUnit; step3 -= axis.MajorUnit)
								{
									scaleValues.Add((object)step3);
								}
								axis.MinValue = (double)scaleValues[scaleValues.Count - 1];
							}
							// A negative plus amount lowers the bar's end, so it is checked
							// against MinValue and extends the list downward.
							if (plusError < 0.0 && current + plusError <= axis.MinValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Plus))
							{
								for (double step4 = axis.MinValue - axis.MajorUnit; step4 >= current + plusError - axis.MajorUnit; step4 -= axis.MajorUnit)
								{
									scaleValues.Add((object)step4);
								}
								axis.MinValue = (double)scaleValues[scaleValues.Count - 1];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The primary category and value axes use primarySwapped, and the secondary pair uses
		/// secondarySwapped.
		/// </summary>
		private static void ApplyCrossingRules(l.ChartArea area, bool primarySwapped, bool secondarySwapped)
		{
			AxisScaleHelper.ApplyCrossingRule(area.GetPrimaryCategoryAxis(), primarySwapped);
			AxisScaleHelper.ApplyCrossingRule(area.GetSecondaryCategoryAxis(), secondarySwapped);
			AxisScaleHelper.ApplyCrossingRule(area.GetPrimaryValueAxis(), primarySwapped);
			AxisScaleHelper.ApplyCrossingRule(area.GetSecondaryValueAxis(), secondarySwapped);
		}

		/// <summary>
		/// Chooses a label side from the axis returned by AxisLabelLayout.GetAxisOfKind and returns
		/// early when that is null. Category axes take Left or Right and value axes take Bottom or
		/// Top, with swapped exchanging the two. A High tick label position then mirrors the
		/// choice.
		/// </summary>
		internal static void ApplyCrossingRule(bgq.Axis axis, bool swapped)
		{
			if (FeatureFlags.atbg(8176))
			{
				return;
			}
			bgq.Axis crossingAxis = App.Charting.AxisLabelLayout.GetAxisOfKind(axis);
			if (crossingAxis == null)
			{
				return;
			}
			// Crossing at Maximum and a reversed plot order each send labels to the far side. When
			// both hold, or neither does, the code falls through to the near side (Left for
			// category, Bottom for value, when not swapped).
			if (crossingAxis.CrossType == mg.AxisCrossType.Maximum && !crossingAxis.IsPlotOrderReversed)
			{
				if (!swapped)
				{
					if (axis.HasCategoryScale())
					{
						axis.SetFormat(adv.LabelAlignment.Right);
					}
					else
					{
						axis.SetFormat(adv.LabelAlignment.Top);
					}
				}
				else if (axis.HasCategoryScale())
				{
					axis.SetFormat(adv.LabelAlignment.Top);
				}
				else
				{
					axis.SetFormat(adv.LabelAlignment.Right);
				}
			}
			else if (crossingAxis.CrossType != mg.AxisCrossType.Maximum && crossingAxis.IsPlotOrderReversed)
			{
				if (!swapped)
				{
					if (axis.HasCategoryScale())
					{
						axis.SetFormat(adv.LabelAlignment.Right);
					}
					else
					{
						axis.SetFormat(adv.LabelAlignment.Top);
					}
				}
				else if (axis.HasCategoryScale())
				{
					axis.SetFormat(adv.LabelAlignment.Top);
				}
				else
				{
					axis.SetFormat(adv.LabelAlignment.Right);
				}
			}
			else if (!swapped)
			{
				if (axis.HasCategoryScale())
				{
					axis.SetFormat(adv.LabelAlignment.Left);
				}
				else
				{
					axis.SetFormat(adv.LabelAlignment.Bottom);
				}
			}
			else if (axis.HasCategoryScale())
			{
				axis.SetFormat(adv.LabelAlignment.Bottom);
			}
			else
			{
				axis.SetFormat(adv.LabelAlignment.Left);
			}
			// Example: an unswapped category axis with normal crossing first gets Left, and High
			// turns it into Right. The default case returns without change.
			if (axis.TickLabelPosition == boz.TickLabelPosition.High)
			{
				switch (axis.GetFormat())
				{
				case adv.LabelAlignment.Left:
					axis.SetFormat(adv.LabelAlignment.Right);
					break;
				case adv.LabelAlignment.Bottom:
					axis.SetFormat(adv.LabelAlignment.Top);
					break;
				case adv.LabelAlignment.Top:
					axis.SetFormat(adv.LabelAlignment.Bottom);
					break;
				case adv.LabelAlignment.Right:
					axis.SetFormat(adv.LabelAlignment.Left);
					break;
				default:
					return;
				}
			}
		}

		/// <summary>
		/// SetTickMarkPositions decides from GetFormat, so each axis's alignment should already be
		/// set before this runs.
		/// </summary>
		private static void SetAllTickMarkPositions(l.ChartArea area)
		{
			AxisScaleHelper.SetTickMarkPositions(area.GetPrimaryCategoryAxis());
			AxisScaleHelper.SetTickMarkPositions(area.GetSecondaryCategoryAxis());
			AxisScaleHelper.SetTickMarkPositions(area.GetPrimaryValueAxis());
			AxisScaleHelper.SetTickMarkPositions(area.GetSecondaryValueAxis());
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg returns true. Bottom and Top give a horizontal owner
		/// and Left and Right a vertical one, reversed when ynx is true. Any other alignment leaves
		/// the owner as it was.
		/// </summary>
		private static void SetTickMarkPositions(bgq.Axis axis)
		{
			if (FeatureFlags.atbg(8180))
			{
				if (axis.GetFormat() == adv.LabelAlignment.Bottom)
				{
					if (axis.ynx)
					{
						axis.SetOwner(biv.AxisOwner.HorizontalReversed);
					}
					else
					{
						axis.SetOwner(biv.AxisOwner.Horizontal);
					}
				}
				if (axis.GetFormat() == adv.LabelAlignment.Top)
				{
					if (axis.ynx)
					{
						axis.SetOwner(biv.AxisOwner.HorizontalReversed);
					}
					else
					{
						axis.SetOwner(biv.AxisOwner.Horizontal);
					}
				}
				if (axis.GetFormat() == adv.LabelAlignment.Left)
				{
					if (axis.ynx)
					{
						axis.SetOwner(biv.AxisOwner.VerticalReversed);
					}
					else
					{
						axis.SetOwner(biv.AxisOwner.Vertical);
					}
				}
				if (axis.GetFormat() == adv.LabelAlignment.Right)
				{
					if (axis.ynx)
					{
						axis.SetOwner(biv.AxisOwner.VerticalReversed);
						return;
					}
					axis.SetOwner(biv.AxisOwner.Vertical);
				}
			}
		}

		/// <summary>
		/// Appends one item per sorted series to the data-table entries. The item's id is the
		/// series' position in the sorted list and its text is the series name; the method does not
		/// check for items already present.
		/// </summary>
		internal static void AddSeriesItems(l.ChartArea area)
		{
			System.Collections.IList seriesList = area.GetSeriesCollection().GetSortedSeries();
			ank.SeriesCollection items = area.GetDataTable().GetEntries();
			for (int i = 0; i < seriesList.Count; i++)
			{
				age.ChartSeries series = (age.ChartSeries)seriesList[i];
				bwe.LegendItem item = new bwe.LegendItem(area, area.ChartDataTable, i);
				item.SetText(series.Name);
				item.SetKind(brp.SeriesKind.Series);
				item.SetSeries(series);
				items.AppendSeries(item);
			}
		}

		/// <summary>
		/// Builds the legend's item list from the entry list, using each series' sort index as its
		/// id. A matching existing entry passes on its font, and an entry flagged IsDeleted
		/// produces no item. Error-bar items from the primary or the secondary list follow,
		/// inserted in id order.
		/// </summary>
		internal static void RebuildSeriesCollection(l.ChartArea area)
		{
			if (FeatureFlags.atbg(8184))
			{
				return;
			}
			System.Collections.IList seriesList = area.GetSeriesCollection().GetSortedSeries();
			bc.Legend legend = area.GetLegend();
			ank.SeriesCollection existingItems = legend.GetEntries();
			ank.SeriesCollection newItems = legend.GetItems();
			bool usePrimary = true;
			for (int i = 0; i < seriesList.Count; i++)
			{
				age.ChartSeries series = (age.ChartSeries)seriesList[i];
				// Only the first sorted series decides which axis's error-bar list is used; later
				// series' PlotOnSecondAxis values are not read.
				if (i == 0 && series.PlotOnSecondAxis)
				{
					usePrimary = false;
				}
				int id = series.GetSortIndex();
				bwe.LegendItem existing = existingItems.FindById(id);
				if (existing == null)
				{
					existing = new bwe.LegendItem(area, legend, id);
					existing.SetText(series.Name);
					existing.SetKind(brp.SeriesKind.Series);
					existing.SetSeries(series);
					newItems.AppendSeries(existing);
				}
				else if (!existing.IsDeleted)
				{
					// The new item copies the font of the existing entry so that formatting
					// carries across the rebuild.
					bwe.LegendItem item = new bwe.LegendItem(area, legend, id);
					item.SetText(series.Name);
					item.SetKind(brp.SeriesKind.Series);
					item.SetSeries(series);
					item.Font = existing.Font;
					newItems.AppendSeries(item);
				}
			}
			if (usePrimary)
			{
				System.Collections.IList primaryValues = area.GetSeriesCollection().GetPrimaryValues();
				// The insertion search starts at the last item added so far, or 0 when nothing has
				// been added. Three series items give a start of 2.
				int start = (newItems.Count > 0) ? (newItems.Count - 1) : 0;
				for (int j = 0; j < primaryValues.Count; j++)
				{
					ccs.ErrorBar errorBar = (ccs.ErrorBar)primaryValues[j];
					// Error-bar ids are offset by the series count so they sort after every series
					// id. Example: 4 series and error-bar index 1 give id 5.
					int id2 = seriesList.Count + errorBar.GetSeriesIndex();
					bwe.LegendItem existing2 = existingItems.FindById(id2);
					if (existing2 == null)
					{
						bwe.LegendItem item2 = new bwe.LegendItem(area, legend, id2);
						item2.SetText(errorBar.Name);
						item2.SetKind(brp.SeriesKind.ErrorBar);
						item2.SetSeries(errorBar.GetOwner().GetDataPoint());
						item2.SetTrendline(errorBar);
						AxisScaleHelper.InsertSortedSeries(item2, newItems, start);
					}
					else if (!existing2.IsDeleted)
					{
						bwe.LegendItem item3 = new bwe.LegendItem(area, legend, id2);
						item3.SetText(errorBar.Name);
						item3.SetKind(brp.SeriesKind.ErrorBar);
						item3.SetSeries(errorBar.GetOwner().GetDataPoint());
						item3.SetTrendline(errorBar);
						item3.Font = existing2.Font;
						AxisScaleHelper.InsertSortedSeries(item3, newItems, start);
					}
				}
			}
			else
			{
				System.Collections.IList secondaryValues = area.GetSeriesCollection().GetSecondaryValues();
				int start2 = (newItems.Count > 0) ? (newItems.Count - 1) : 0;
				for (int k = 0; k < secondaryValues.Count; k++)
				{
					ccs.ErrorBar errorBar2 = (ccs.ErrorBar)secondaryValues[k];
					int id3 = seriesList.Count + errorBar2.GetSeriesIndex();
					bwe.LegendItem existing3 = existingItems.FindById(id3);
					if (existing3 == null)
					{
						bwe.LegendItem item4 = new bwe.LegendItem(area, legend, id3);
						item4.SetText(errorBar2.Name);
						item4.SetKind(brp.SeriesKind.ErrorBar);
						item4.SetSeries(errorBar2.GetOwner().GetDataPoint());
						item4.SetTrendline(errorBar2);
						AxisScaleHelper.InsertSortedSeries(item4, newItems, start2);
					}
					else if (!existing3.IsDeleted)
					{
						bwe.LegendItem item5 = new bwe.LegendItem(area, legend, id3);
						item5.SetText(errorBar2.Name);
						item5.SetKind(brp.SeriesKind.ErrorBar);
						item5.SetSeries(errorBar2.GetOwner().GetDataPoint());
						item5.SetTrendline(errorBar2);
						item5.Font = existing3.Font;
						AxisScaleHelper.InsertSortedSeries(item5, newItems, start2);
					}
				}
			}
		}

		/// <summary>
		/// Scans from start to the first item whose id is greater than the new one and inserts
		/// there, otherwise appends. Equal ids land after existing ones. Example: ids 0, 1, 2 and 5
		/// with start 2 put a new id 4 at index 3, before 5.
		/// </summary>
		private static void InsertSortedSeries(bwe.LegendItem item, ank.SeriesCollection items, int start)
		{
			if (items.Count == 0)
			{
				items.AppendSeries(item);
				return;
			}
			bool inserted = false;
			int index = start;
			while (index < items.Count && items.Item(index).GetId() <= item.GetId())
			{
				index++;
			}
			if (index < items.Count)
			{
				items.InsertSeries(index, item);
				inserted = true;
			}
			if (!inserted)
			{
				items.AppendSeries(item);
			}
		}

		/// <summary>
		/// Returns the largest point count by sorting the counts and taking the last one, or 0 for
		/// an empty list. Counts 5, 3 and 8 give 8.
		/// </summary>
		internal static int GetMaxPointCount(System.Collections.IList seriesList)
		{
			System.Collections.ArrayList counts = new System.Collections.ArrayList();
			for (int i = 0; i < seriesList.Count; i++)
			{
				counts.Add(((age.ChartSeries)seriesList[i]).GetPoints().Count);
			}
			counts.Sort();
			if (counts.Count == 0)
			{
				return 0;
			}
			return (int)counts[counts.Count - 1];
		}

		/// <summary>
		/// Leading groups that find nothing are skipped by moving firstGroup forward. The first
		/// group that finds values sets min and max, and every later group widens them even when it
		/// found nothing, so its 0..0 result is merged in. Example: groups that give nothing, 2..9
		/// and nothing produce 0..9.
		/// </summary>
		internal static bool ComputeDataRange(System.Collections.IList seriesList, out double min, out double max, bgq.Axis axis)
		{
			System.Collections.ArrayList groups = AxisScaleHelper.PartitionSeriesByType(seriesList);
			min = 0.0;
			max = 0.0;
			int firstGroup = 0;
			for (int i = 0; i < groups.Count; i++)
			{
				double groupMin;
				double groupMax;
				bool found = AxisScaleHelper.ComputeSeriesRange((System.Collections.ArrayList)groups[i], out groupMin, out groupMax, axis);
				if (i != firstGroup || found)
				{
					if (i == firstGroup)
					{
						min = groupMin;
						max = groupMax;
					}
					else
					{
						if (groupMin < min)
						{
							min = groupMin;
						}
						if (groupMax > max)
						{
							max = groupMax;
						}
					}
				}
				else
				{
					firstGroup++;
				}
			}
			// When imethod_3 or imethod_5 is false, the axis's own bound replaces the computed
			// one, passing through ToLogValue on logarithmic axes.
			if (!axis.imethod_3())
			{
				min = (axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue);
			}
			if (!axis.imethod_5())
			{
				max = (axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue);
			}
			// The returned flag comes from AllSeriesHaveValueAxis, not from whether any range was
			// found.
			return AxisScaleHelper.AllSeriesHaveValueAxis(seriesList);
		}

		/// <summary>
		/// Makes up to three groups: series matching the first series' type, series matching the
		/// first leftover's type, and all remaining series mixed together. Example: Line, Bar,
		/// Line, Area, Pie gives [Line, Line], [Bar] and [Area, Pie]. Element 0 is read, so the
		/// list must not be empty.
		/// </summary>
		private static System.Collections.ArrayList PartitionSeriesByType(System.Collections.IList seriesList)
		{
			age.ChartSeries reference = (age.ChartSeries)seriesList[0];
			System.Collections.ArrayList groups = new System.Collections.ArrayList();
			System.Collections.ArrayList rest = new System.Collections.ArrayList();
			System.Collections.ArrayList firstGroup = new System.Collections.ArrayList();
			foreach (age.ChartSeries series in seriesList)
			{
				if (series.IsChartType(new Stacking.ChartType[]
				{
					reference.Type
				}))
				{
					firstGroup.Add(series);
				}
				else
				{
					rest.Add(series);
				}
			}
			if (firstGroup.Count > 0)
			{
				groups.Add(firstGroup);
			}
			System.Collections.ArrayList secondGroup = new System.Collections.ArrayList();
			if (rest.Count > 0)
			{
				reference = (age.ChartSeries)rest[0];
				System.Collections.ArrayList remaining = new System.Collections.ArrayList();
				remaining.AddRange(rest);
				rest.Clear();
				foreach (age.ChartSeries series2 in remaining)
				{
					if (series2.IsChartType(new Stacking.ChartType[]
					{
						reference.Type
					}))
					{
						secondGroup.Add(series2);
					}
					else
					{
						rest.Add(series2);
					}
				}
			}
			if (secondGroup.Count > 0)
			{
				groups.Add(secondGroup);
			}
			if (rest.Count > 0)
			{
				groups.Add(rest);
			}
			return groups;
		}

		/// <summary>
		/// Sorts the given group in place with DataPointComparer and branches on the first series.
		/// Stacked types sum across series per point index, linear gauges give percentage ranges,
		/// and anything else takes a plain Y min and max. The result is true when any value was
		/// considered.
		/// </summary>
		private static bool ComputeSeriesRange(System.Collections.ArrayList seriesList, out double min, out double max, bgq.Axis axis)
		{
			bool found = false;
			Sorting3.DataPointComparer comparer = new Sorting3.DataPointComparer();
			seriesList.Sort(comparer);
			min = 0.0;
			max = 0.0;
			age.ChartSeries first = (age.ChartSeries)seriesList[0];
			if (first.IsStackedType())
			{
				found = true;
				// Stacked line and area types take the running sum across series at each index and
				// track every partial sum. Example: values 3, -5 and 4 give sums 3, -2 and 2, so
				// the range is -2..3. The inner loop stops at the first non-stacked series in
				// sorted order.
				if (first.IsStackedLineOrArea())
				{
					int pointCount = AxisScaleHelper.GetMaxPointCount(seriesList);
					for (int i = 0; i < pointCount; i++)
					{
						double sum = 0.0;
						for (int j = 0; j < seriesList.Count; j++)
						{
							age.ChartSeries series = (age.ChartSeries)seriesList[j];
							if (!series.IsStackedType())
							{
								break;
							}
							acj.DataPoint point = series.GetPoints().GetPoint(i);
							if (point != null)
							{
								double value = axis.IsLogarithmic ? point.GetLogYValue() : point.YValue;
								if (first.Type == Stacking.ChartType.Area3DStacked)
								{
									value = Math.Abs(value);
								}
								sum += value;
								// Only the very first point seeds min and max. If that point is
								// null, both stay at their starting 0, so 0 is kept inside the
								// range.
								if (j == 0 && i == 0)
								{
									min = sum;
									max = sum;
								}
								else
								{
									if (sum < min)
									{
										min = sum;
									}
									if (sum > max)
									{
										max = sum;
									}
								}
							}
						}
					}
				}
				else
				{
					// Other stacked types sum positive and negative values separately per index.
					// Pattern 1 (all positive) lets the first series' values lower min, and
					// pattern 2 (all negative) lets them raise max. With pattern 3 both start from
					// 0.
					int signPattern = AxisScaleHelper.GetValueSignPattern(seriesList, axis);
					int pointCount2 = AxisScaleHelper.GetMaxPointCount(seriesList);
					for (int k = 0; k < pointCount2; k++)
					{
						double positiveSum = 0.0;
						double negativeSum = 0.0;
						bool hasPositive = false;
						bool hasNegative = false;
						for (int l = 0; l < seriesList.Count; l++)
						{
							age.ChartSeries series2 = (age.ChartSeries)seriesList[l];
							if (!series2.IsStackedType())
							{
								break;
							}
							acj.DataPoint point2 = series2.GetPoints().GetPoint(k);
							if (point2 != null)
							{
								double value2 = axis.IsLogarithmic ? point2.GetLogYValue() : point2.YValue;
								if (l == 0 && k == 0)
								{
									if (signPattern == 1)
									{
										min = value2;
									}
									else if (signPattern == 2)
									{
										max = value2;
									}
								}
								else if (l == 0)
								{
									if (signPattern == 1 && value2 < min)
									{
										min = value2;
									}
									else if (signPattern == 2 && value2 > max)
									{
										max = value2;
									}
								}
								if (value2 < 0.0)
								{
									hasNegative = true;
									negativeSum += value2;
								}
								if (value2 > 0.0)
								{
									hasPositive = true;
									positiveSum += value2;
								}
							}
						}
						// Example: values 4, -3 and 6 at an index give a positive sum of 10 and a
						// negative sum of -3, which widen max and min only if they go past the
						// current values.
						if (hasNegative && negativeSum < min)
						{
							min = negativeSum;
						}
						if (hasPositive && positiveSum > max)
						{
							max = positiveSum;
						}
					}
				}
				// Converts the final stacked bounds with ToLogValue after summing, once for the
				// whole group.
				if (axis.IsLogarithmic)
				{
					max = ato.ChartMath.ToLogValue(max);
					min = ato.ChartMath.ToLogValue(min);
				}
			}
			else if (first.IsLinearGauge())
			{
				found = true;
				// The running sum's lowest and highest values, each starting from 0, are expressed
				// as integer percentages of the absolute total. Example: 30, -10 and 20 give
				// running sums 30, 20 and 40, so lowest 0 and highest 40 out of 60 give 0 and 66.
				if (first.IsPercentStackedLineOrArea())
				{
					int pointCount3 = AxisScaleHelper.GetMaxPointCount(seriesList);
					for (int m = 0; m < pointCount3; m++)
					{
						double runningSum = 0.0;
						double absoluteSum = 0.0;
						double lowest = 0.0;
						double highest = 0.0;
						for (int n = 0; n < seriesList.Count; n++)
						{
							age.ChartSeries series3 = (age.ChartSeries)seriesList[n];
							if (!series3.IsLinearGauge())
							{
								break;
							}
							acj.DataPoint point3 = series3.GetPoints().GetPoint(m);
							if (point3 != null)
							{
								double value3 = point3.YValue;
								if (first.Type == Stacking.ChartType.Area3D100PercentStacked)
								{
									value3 = Math.Abs(value3);
								}
								runningSum += value3;
								absoluteSum += Math.Abs(value3);
								if (runningSum < lowest)
								{
									lowest = runningSum;
								}
								if (runningSum > highest)
								{
									highest = runningSum;
								}
							}
						}
						// An index whose values are all zero or missing is skipped, so the
						// percentage never divides by zero.
						if (absoluteSum != 0.0)
						{
							int percent = (int)(100.0 * lowest / absoluteSum);
							if (percent < min)
							{
								min = (double)percent;
							}
							percent = (int)(100.0 * highest / absoluteSum);
							if (percent > max)
							{
								max = (double)percent;
							}
						}
					}
				}
				else
				{
					// Negative and positive totals are each turned into percentages of the
					// absolute total, cut toward zero by the int cast. Example: 30, -10 and 20
					// give -16 and 83.
					int pointCount4 = AxisScaleHelper.GetMaxPointCount(seriesList);
					for (int p = 0; p < pointCount4; p++)
					{
						double absoluteTotal = 0.0;
						double positiveTotal = 0.0;
						double negativeTotal = 0.0;
						for (int q = 0; q < seriesList.Count; q++)
						{
							age.ChartSeries series4 = (age.ChartSeries)seriesList[q];
							if (!series4.IsLinearGauge())
							{
								break;
							}
							acj.DataPoint point4 = series4.GetPoints().GetPoint(p);
							if (point4 != null)
							{
								double yvalue = point4.YValue;
								absoluteTotal += Math.Abs(yvalue);
								if (yvalue < 0.0)
								{
									negativeTotal += yvalue;
								}
								if (yvalue > 0.0)
								{
									positiveTotal += yvalue;
								}
							}
						}
						if (absoluteTotal != 0.0)
						{
							if ((int)(100.0 * negativeTotal / absoluteTotal) < min)
							{
								min = (double)((int)(100.0 * negativeTotal / absoluteTotal));
							}
							if ((int)(100.0 * positiveTotal / absoluteTotal) > max)
							{
								max = (double)((int)(100.0 * positiveTotal / absoluteTotal));
							}
						}
					}
				}
			}
			else
			{
				// The plain case skips points where imethod_0 is true, counts points where
				// imethod_6 is true as found without using their values, and treats null points as
				// 0.
				bool isFirst = true;
				for (int s = 0; s < seriesList.Count; s++)
				{
					buw.PointCollection points = ((age.ChartSeries)seriesList[s]).GetPoints();
					for (int t = 0; t < points.Count; t++)
					{
						if (points[t] != null && points[t].imethod_0())
						{
							continue;
						}
						if (points[t] != null && points[t].imethod_6())
						{
							found = true;
							continue;
						}
						double pointValue;
						if (points[t] == null)
						{
							pointValue = 0.0;
						}
						else
						{
							pointValue = points[t].YValue;
						}
						double value4 = pointValue;
						if (isFirst)
						{
							min = value4;
							max = value4;
							found = true;
							isFirst = false;
						}
						else
						{
							if (value4 < min)
							{
								min = value4;
							}
							if (value4 > max)
							{
								max = value4;
							}
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Returns 1 when every nonzero value is positive, 2 when every nonzero value is negative,
		/// and 3 when both signs occur or no nonzero value exists. Zero values are ignored.
		/// </summary>
		internal static int GetValueSignPattern(System.Collections.ArrayList seriesList, bgq.Axis axis)
		{
			bool hasPositive = false;
			bool hasNegative = false;
			for (int i = 0; i < seriesList.Count; i++)
			{
				buw.PointCollection points = ((age.ChartSeries)seriesList[i]).GetPoints();
				for (int j = 0; j < points.Count; j++)
				{
					acj.DataPoint point = points.GetPoint(j);
					if (point != null)
					{
						double value = axis.IsLogarithmic ? point.GetLogYValue() : point.YValue;
						if (value > 0.0)
						{
							hasPositive = true;
						}
						else if (value < 0.0)
						{
							hasNegative = true;
						}
					}
				}
			}
			if (hasPositive && !hasNegative)
			{
				return 1;
			}
			if (!hasPositive)
			{
				if (hasNegative)
				{
					return 2;
				}
			}
			return 3;
		}

		/// <summary>
		/// Starts from int range bounds stored as doubles so the first series replaces them. If
		/// seriesList is empty and the axis bounds do not override them, those bounds are returned
		/// unchanged. The flag comes from AllSeriesHaveCategoryAxis.
		/// </summary>
		private static bool ComputeRangeWithMargins(System.Collections.IList seriesList, out double min, out double max, bgq.Axis axis)
		{
			// Each series' X range, skipping imethod_2 points, is widened by the largest Forward
			// and Backward of error bars passing IsVisible. A series with no points counts as 0..0.
			min = 2147483647.0;
			max = -2147483648.0;
			for (int i = 0; i < seriesList.Count; i++)
			{
				age.ChartSeries series = (age.ChartSeries)seriesList[i];
				buw.PointCollection points = series.GetPoints();
				double seriesMin = 2147483647.0;
				double seriesMax = -2147483648.0;
				bool isEmpty = true;
				for (int j = 0; j < points.Count; j++)
				{
					if (points[j] != null && !points[j].imethod_2())
					{
						double xvalue = points[j].XValue;
						if (isEmpty)
						{
							seriesMin = xvalue;
							seriesMax = xvalue;
							isEmpty = false;
						}
						if (xvalue < seriesMin)
						{
							seriesMin = xvalue;
						}
						if (xvalue > seriesMax)
						{
							seriesMax = xvalue;
						}
					}
				}
				if (isEmpty)
				{
					seriesMin = 0.0;
					seriesMax = 0.0;
				}
				double forward = 0.0;
				double backward = 0.0;
				for (int k = 0; k < series.GetTrendlines().Count; k++)
				{
					ccs.ErrorBar errorBar = series.GetTrendlines().GetItem(k);
					if (errorBar.GetLine().IsVisible())
					{
						if (errorBar.Forward > forward)
						{
							forward = errorBar.Forward;
						}
						if (errorBar.Backward > backward)
						{
							backward = errorBar.Backward;
						}
					}
				}
				// Example: X values 1..10 with forward 2 and backward 1 give a series range of
				// 0..12.
				seriesMin -= backward;
				seriesMax += forward;
				if (seriesMin < min)
				{
					min = seriesMin;
				}
				if (seriesMax > max)
				{
					max = seriesMax;
				}
			}
			// As in ComputeDataRange, a false imethod_3 or imethod_5 replaces the computed bound
			// with the axis's own value, converted with ToLogValue on logarithmic axes.
			if (!axis.imethod_3())
			{
				min = (axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue);
			}
			if (!axis.imethod_5())
			{
				max = (axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue);
			}
			return AxisScaleHelper.AllSeriesHaveCategoryAxis(seriesList);
		}

		/// <summary>
		/// True only when both lists are non-empty and their first series are both column-family,
		/// both bar-family, or both StockHighLowClose. Only the first series of each list is
		/// checked. Example: Column with ColumnStacked gives true unless both value axes are
		/// visible.
		/// </summary>
		private static bool AreSeriesCompatible(l.ChartArea area, System.Collections.IList firstList, System.Collections.IList secondList)
		{
			if (secondList.Count > 0 && firstList.Count > 0)
			{
				bgq.Axis axis = area.GetPrimaryValueAxis();
				bgq.Axis axis2 = area.GetSecondaryValueAxis();
				age.ChartSeries first = (age.ChartSeries)firstList[0];
				age.ChartSeries second = (age.ChartSeries)secondList[0];
				bool compatible;
				if (first.GetChartType() == Stacking.ChartType.Column || first.GetChartType() == Stacking.ChartType.ColumnStacked || first.GetChartType() == Stacking.ChartType.Column100PercentStacked || first.GetChartType() == Stacking.ChartType.ColumnHistogram)
				{
					compatible = second.GetChartType() == Stacking.ChartType.Column || second.GetChartType() == Stacking.ChartType.ColumnStacked || second.GetChartType() == Stacking.ChartType.Column100PercentStacked || second.GetChartType() == Stacking.ChartType.ColumnHistogram;
				}
				else if (first.GetChartType() == Stacking.ChartType.Bar || first.GetChartType() == Stacking.ChartType.BarStacked || first.GetChartType() == Stacking.ChartType.Bar100PercentStacked)
				{
					compatible = second.GetChartType() == Stacking.ChartType.Bar || second.GetChartType() == Stacking.ChartType.BarStacked || second.GetChartType() == Stacking.ChartType.Bar100PercentStacked;
				}
				else
				{
					compatible = first.GetChartType() == Stacking.ChartType.StockHighLowClose && second.GetChartType() == Stacking.ChartType.StockHighLowClose;
				}
				if (!compatible)
				{
					return false;
				}
				// Even compatible types return false when both value axes are visible.
				if (axis.IsVisible && axis2.IsVisible)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the secondary value axis only when the primary is hidden and the secondary is
		/// visible; otherwise it returns the primary, even when neither axis is visible.
		/// </summary>
		private static bgq.Axis GetVisibleAxis(l.ChartArea area)
		{
			bgq.Axis axis = area.GetPrimaryValueAxis();
			bgq.Axis axis2 = area.GetSecondaryValueAxis();
			if (!axis.IsVisible && axis2.IsVisible)
			{
				return axis2;
			}
			return axis;
		}
	}
}
