/*
 * Works out how much room an axis's tick labels need and stores the result in the axis's layout
 * fields. MeasureTickLabels clones the grid values and picks a label source. It then sizes each
 * label using one of three strategies: an auto-rotation loop, a single pass for fixed slanted
 * labels, or a loop for labels at 0 or ±90 degrees. Each strategy widens or narrows
 * TickLabelSpacing until the labels fit. Stacked multi-level label rows are added on top of that
 * size. IsTickAlignedLabels and IsCenteredLabels choose whether the margins come from half the
 * label size or from the first and last label overhangs, and EstimateLabelSpacing gives a lower
 * bound for spacing taken from gaps of empty category labels.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Charting22
{
	internal partial struct AxisRenderer
	{
		/// <summary>
		/// Returns the largest label box as (width, height) and also changes the axis:
		/// TickLabelSpacing, the tick label Rotation and Offset, and layoutWidth, layoutHeight,
		/// layoutX, layoutY, layoutMargin and layoutPadding.
		/// </summary>
		internal static Size MeasureTickLabels(Graphics2.RenderContext context, Charting18.Axis axis, Rectangle bounds, Rectangle plotBounds, int categoryCount, bool isVertical, SeriesModel.Series2 series)
		{
			// A hidden axis, no tick labels, or empty bounds give a zero size and leave the axis
			// as it is.
			if (!axis.IsVisible || axis.TickLabelPosition == boz.TickLabelPosition.None || cok.MathHelper.IsEmpty(bounds))
			{
				return new Size(0, 0);
			}
			bool isTimeScale = false;
			// Time-scale axes turn off automatic spacing and fix it at 1, and below they get one
			// slot per grid value.
			if (axis.CategoryType == Categories.AxisCategoryType.TimeScale)
			{
				isTimeScale = true;
				axis.SetTickLabelSpacingAuto(false);
				axis.TickLabelSpacing = 1;
			}
			// Cloned so that converting logarithmic values below does not overwrite
			// axis.gridLines.
			ArrayList values = (ArrayList)axis.gridLines.Clone();
			// Grid values of a log axis are turned back into data values with FromLogScale before
			// they are formatted.
			if (axis.IsLogarithmic)
			{
				for (int i = 0; i < values.Count; i++)
				{
					values[i] = axis.FromLogScale(Convert.ToDouble(values[i]));
				}
			}
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			bool areaFlag = chartArea.IsAreaChart();
			bool autoRotate;
			ArrayList labelItems;
			ArrayList[] multiLevelLabels;
			// Category axes read the primary category values, the levels and the aald flag, while
			// any other axis reads the secondary ones and aale; EstimateLabelSpacing makes the
			// same choice.
			if (axis.GetAxisType() == aci.AxisOrientation.Category)
			{
				labelItems = chartArea.GetSeriesCollection().GetCategoryValues();
				multiLevelLabels = chartArea.GetSeriesCollection().GetPrimaryLevels();
				autoRotate = chartArea.GetSeriesCollection().aald;
			}
			else
			{
				labelItems = chartArea.GetSeriesCollection().GetSecondaryCategories();
				multiLevelLabels = chartArea.GetSeriesCollection().GetSecondaryLevels();
				autoRotate = chartArea.GetSeriesCollection().aale;
			}
			bool hasMultiLevel = multiLevelLabels != null && multiLevelLabels.Length > 0;
			// Only used to widen the horizontal label slots; it never lowers them.
			int minSpacing = EstimateLabelSpacing(axis);
			bpo.LabelStyle tickLabels = axis.GetTickLabels();
			// Divisor for offset scaling: with a sample width of 60 and an Offset of 100, the new
			// offset is 60 * 100 / 300 = 20.
			int offsetBase = 300;
			// Taken from the first point, so the series is expected to have at least one point.
			string unitFormat = series.GetPoints()[0].imethod_10();
			bool unitLinked = series.GetPoints()[0].imethod_12();
			string labelText = "";
			bool labelVisible = false;
			bool useLabelItems = false;
			// Scatter and bubble series use label items whenever the labels are linked to a
			// source; other types need a non-empty item list and either a linked source or
			// multi-level labels.
			if (series.GetChartType() == Stacking.ChartType.Scatter || series.GetChartType() == Stacking.ChartType.Bubble)
			{
				if (tickLabels.LinkedSource)
				{
					useLabelItems = true;
				}
			}
			else
			{
				if (tickLabels.LinkedSource && labelItems.Count > 0)
				{
					useLabelItems = true;
				}
				if (multiLevelLabels != null && multiLevelLabels.Length > 0 && labelItems.Count > 0)
				{
					useLabelItems = true;
				}
			}
			SizeF labelArea = new SizeF(0f, 0f);
			int slotCount;
			// Counts slots along the axis: 5 categories on tick marks with no data table give 4
			// gaps, and 1 category gives 0, which is raised to 1; otherwise there is one slot per
			// category.
			if (isTimeScale)
			{
				slotCount = values.Count;
			}
			else if (!axis.AxisBetweenCategories && !chartArea.IsDataTableShown)
			{
				slotCount = categoryCount - 1;
				if (slotCount == 0)
				{
					slotCount = 1;
				}
			}
			else
			{
				slotCount = categoryCount;
			}
			// When a slot is under one pixel, spacing changes in steps of 10 or 100: a width of
			// 200 over 500 slots gives 0.4 px, so the step becomes 10, and 0.4 * 10 = 4 is at
			// least 1, so it stays 10.
			int spacingStep = 1;
			if (!series.IsXYType())
			{
				if (isVertical)
				{
					if ((float)bounds.Height / slotCount < 1f)
					{
						float scaledSlot = (float)bounds.Height / slotCount * 10f;
						spacingStep *= 10;
						if (scaledSlot < 1f)
						{
							scaledSlot = (float)bounds.Width / slotCount * 10f;
							spacingStep *= 10;
						}
					}
				}
				else if ((float)bounds.Width / slotCount < 1f)
				{
					float scaledSlot = (float)bounds.Width / slotCount * 10f;
					spacingStep *= 10;
					if (scaledSlot < 1f)
					{
						scaledSlot = (float)bounds.Width / slotCount * 10f;
						spacingStep *= 10;
					}
				}
			}
			// maxWidth and maxHeight hold the largest label box; startOverhang and endOverhang
			// hold how far the first and last labels reach past the axis ends.
			int maxWidth = 0;
			int maxHeight = 0;
			int startOverhang = 0;
			int endOverhang = 0;
			// Chooses a strategy: automatic rotation, a fixed slanted angle, or 0 or ±90 degrees.
			if (tickLabels.IsAutoRotation())
			{
				// Fraction of the cross-axis size allowed for labels; it shrinks by 4/5 while the
				// labels use under half of their slot.
				float areaRatio = 0.55f;
				int lastWidth = 0;
				int lastHeight = 0;
				float lastExtent = 0f;
				bool spacingReduced = false;
				// Size of a sample string, used as the reference for spacing thresholds, rotation
				// thresholds and offset scaling.
				Size sampleSize = ced.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(245012), tickLabels.Font);
				// On pass 0 each label is formatted and measured, and the results are cached in
				// labelTexts, textWidths and labelSizes; later passes reuse them and change only
				// spacing, rotation or areaRatio.
				int pass = 0;
				float[,] textWidths = new float[values.Count, 2];
				Size[] labelSizes = new Size[values.Count];
				string[] labelTexts = new string[values.Count];
				// Leaves only through a break; each continue retries with wider spacing, a new
				// rotation or a smaller areaRatio.
				while (true)
				{
					maxWidth = 0;
					maxHeight = 0;
					startOverhang = 0;
					endOverhang = 0;
					float extent;
					if (!series.IsXYType())
					{
						if (isVertical)
						{
							// Along-axis room per shown label: a height of 300 over 10 slots with
							// spacing 2 gives 60.
							labelArea.Height = (float)bounds.Height / slotCount * axis.TickLabelSpacing;
							labelArea.Width = bounds.Width * areaRatio;
							// A first quick check with the sample size widens spacing before every
							// label is measured; the slotCount guard stops the spacing from
							// growing past the number of slots.
							if (axis.IsTickLabelSpacingAuto())
							{
								if (Math.Abs(tickLabels.Rotation) == 0 && axis.TickLabelSpacing < slotCount)
								{
									if (labelArea.Height < sampleSize.Height)
									{
										axis.TickLabelSpacing += spacingStep;
										continue;
									}
								}
								else if (Math.Abs(tickLabels.Rotation) == 90 && labelArea.Height < sampleSize.Width && axis.TickLabelSpacing < slotCount)
								{
									axis.TickLabelSpacing += spacingStep;
									continue;
								}
							}
							extent = labelArea.Height;
						}
						else
						{
							if (minSpacing > axis.TickLabelSpacing)
							{
								labelArea.Width = (float)bounds.Width / slotCount * minSpacing;
							}
							else
							{
								labelArea.Width = (float)bounds.Width / slotCount * axis.TickLabelSpacing;
							}
							labelArea.Height = bounds.Height * areaRatio;
							if (axis.IsTickLabelSpacingAuto())
							{
								if (Math.Abs(tickLabels.Rotation) == 0)
								{
									if (labelArea.Width < sampleSize.Width)
									{
										axis.TickLabelSpacing += spacingStep;
										continue;
									}
								}
								else if (Math.Abs(tickLabels.Rotation) == 90 && labelArea.Width < sampleSize.Height)
								{
									axis.TickLabelSpacing += spacingStep;
									if (!hasMultiLevel)
									{
										tickLabels.Rotation = 45;
									}
									continue;
								}
							}
							extent = labelArea.Width;
						}
					}
					else
					{
						// XY series get one slot per grid value plus rounded-up text padding, and
						// no spacing check is done here.
						SizeF padding = ced.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(245018), tickLabels.Font);
						if (isVertical)
						{
							labelArea.Height = (float)bounds.Height / values.Count;
							labelArea.Width = bounds.Width * areaRatio;
							labelArea.Height += cok.MathHelper.Ceiling(padding.Height);
							extent = labelArea.Height;
						}
						else
						{
							labelArea.Width = (float)bounds.Width / values.Count;
							labelArea.Height = bounds.Height * areaRatio;
							labelArea.Width += cok.MathHelper.Ceiling(padding.Width);
							extent = labelArea.Width;
						}
					}
					// For 45-degree text, slotSize lets each label use the room from its tick to
					// the far end of the bounds.
					float slotSize = 0f;
					if (tickLabels.Rotation == 45)
					{
						if (series.IsXYType())
						{
							if (isVertical)
							{
								slotSize = bounds.Height / values.Count;
							}
							else
							{
								slotSize = bounds.Width / values.Count;
							}
						}
						else if (isVertical)
						{
							slotSize = bounds.Height / slotCount;
						}
						else
						{
							slotSize = bounds.Width / slotCount;
						}
					}
					float maxTextWidth = 0f;
					float maxLineWidth = 0f;
					for (int i = 0; i < values.Count; i++)
					{
						if (tickLabels.Rotation == 45)
						{
							// The reversed-order flag compared with the rotation sign decides
							// whether to count from the start or the end; width 400, slotSize 40
							// and index 2 give 400 - 80 - 20 = 300, never less than the areaRatio
							// share.
							int mirrored = values.Count - 1 - i;
							int index = axis.IsPlotOrderReversed == (tickLabels.Rotation > 0) ? i : mirrored;
							if (isVertical)
							{
								labelArea.Width = bounds.Width * areaRatio;
								labelArea.Height = bounds.Height - index * slotSize - slotSize / 2f;
							}
							else
							{
								labelArea.Width = bounds.Width - index * slotSize - slotSize / 2f;
								labelArea.Height = bounds.Height * areaRatio;
							}
							if (labelArea.Width < bounds.Width * areaRatio)
							{
								labelArea.Width = bounds.Width * areaRatio;
							}
							if (labelArea.Height < bounds.Height * areaRatio)
							{
								labelArea.Height = bounds.Height * areaRatio;
							}
						}
						// Runs only once, on the first label of the first pass, because the new
						// offset is computed from the current Offset.
						if (i == 0 && pass <= 0)
						{
							axis.GetTickLabels().SetOffset(sampleSize.Width * axis.GetTickLabels().Offset / offsetBase);
						}
						string text;
						if (pass <= 0)
						{
							text = "";
							// Scatter and bubble values are scaled by 10 to the power of the
							// display-unit exponent and formatted with the first point's settings;
							// other types use the item's text and visibility, or empty and false
							// when there are fewer items than values.
							if (useLabelItems)
							{
								labelText = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetText() : "";
								labelVisible = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetVisible() : false;
								if (series.GetChartType() == Stacking.ChartType.Scatter || series.GetChartType() == Stacking.ChartType.Bubble)
								{
									text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), Convert.ToDouble(values[i]) * Math.Pow(10d, (int)axis.GetDisplayUnit().GetUnitExponent()), unitFormat, unitLinked);
								}
								else
								{
									text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), values[i], labelText, labelVisible);
								}
							}
							else
							{
								text = FormatAxisLabel(axis, values[i]);
							}
							labelTexts[i] = text;
						}
						else
						{
							text = labelTexts[i];
						}
						float textWidth;
						float lineWidth;
						if (pass <= 0)
						{
							// Both widths are cached per label, and their maxima drive the
							// rotation choices below.
							textWidth = ced.TextMeasurer.MeasureTextWidth(context, text, tickLabels.Font, !areaFlag);
							SizeF lineSize = ced.TextMeasurer.MeasureUnboundedSize(context, text, tickLabels.Font);
							lineWidth = lineSize.Width;
							textWidths[i, 0] = textWidth;
							textWidths[i, 1] = lineWidth;
						}
						else
						{
							textWidth = textWidths[i, 0];
							lineWidth = textWidths[i, 1];
						}
						if (textWidth > maxTextWidth)
						{
							maxTextWidth = textWidth;
						}
						if (lineWidth > maxLineWidth)
						{
							maxLineWidth = lineWidth;
						}
						Size labelSize;
						// With auto-rotate the rotated box is measured again on every pass,
						// because it depends on the current rotation and labelArea; otherwise the
						// plain box from pass 0 is reused.
						if (autoRotate)
						{
							labelSize = ced.TextMeasurer.MeasureRotated(context, text, tickLabels.Rotation, tickLabels.Font, labelArea, alf.TextAlignment.Center, alf.TextAlignment.Center);
						}
						else if (pass <= 0)
						{
							labelSize = ced.TextMeasurer.MeasureTextBox(context, text, tickLabels.Font);
							labelSizes[i] = labelSize;
						}
						else
						{
							labelSize = labelSizes[i];
						}
						if (labelSize.Width > maxWidth)
						{
							maxWidth = labelSize.Width;
						}
						if (labelSize.Height > maxHeight)
						{
							maxHeight = labelSize.Height;
						}
						// The overhang is half of the first or last label, measured along the
						// axis.
						if (i == 0)
						{
							startOverhang = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
						}
						if (i == values.Count - 1)
						{
							endOverhang = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
						}
					}
					pass++;
					// Written on every pass, so the values left after the loop come from the final
					// pass.
					axis.layoutWidth = maxHeight;
					axis.layoutHeight = maxWidth;
					// Text wider than its slot raises the angle: a vertical axis goes from 0 to 45
					// when labels wrap past 1.5 sample heights, then to 90 when the turned line is
					// wider than the box; a horizontal axis goes to 90 when the slot is at most
					// 1.4 sample heights and otherwise to 45; multi-level labels go straight to
					// 90.
					if (autoRotate && maxTextWidth > extent)
					{
						if (isVertical)
						{
							if (tickLabels.Rotation == 0 && maxHeight > sampleSize.Height * 1.5f)
							{
								tickLabels.Rotation = 45;
								continue;
							}
							if (tickLabels.Rotation == 45)
							{
								// Width of one line turned 45 degrees: a line of 100 with a sample
								// height of 14 gives 100 * 0.707 + 14 * 0.707, about 80.6.
								double angle = Math.Abs(tickLabels.Rotation) / 180d * Math.PI;
								double rotatedWidth = maxLineWidth * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
								if (rotatedWidth > maxWidth)
								{
									tickLabels.Rotation = 90;
									continue;
								}
							}
						}
						else if (!hasMultiLevel)
						{
							if (tickLabels.Rotation == 0 && maxHeight > sampleSize.Height * 1.5f)
							{
								tickLabels.Rotation = extent <= sampleSize.Height * 1.4 ? 90 : 45;
								continue;
							}
							if (tickLabels.Rotation == 45 && extent <= sampleSize.Height * 1.4)
							{
								tickLabels.Rotation = 90;
								continue;
							}
						}
						else if (tickLabels.Rotation != 90)
						{
							tickLabels.Rotation = 90;
							continue;
						}
					}
					else if (isVertical)
					{
						// Roomy labels shrink areaRatio: 0.55, 0.44, 0.352, 0.2816, 0.225, 0.18,
						// which stops a vertical axis (limit 0.2); a horizontal axis stops at
						// 0.2816 (limit 0.3).
						if (labelArea.Height / maxHeight > 2f && areaRatio > 0.2 && labelArea.Width * 4f / 5f > maxTextWidth)
						{
							areaRatio = areaRatio * 4f / 5f;
							continue;
						}
					}
					else if (labelArea.Width / maxWidth > 2f && areaRatio > 0.3)
					{
						areaRatio = areaRatio * 4f / 5f;
						continue;
					}
					// The spacing phase ends when spacing is not automatic or has already been
					// reduced once.
					if (!axis.IsTickLabelSpacingAuto() || spacingReduced)
					{
						break;
					}
					// Widens spacing while labels come within 5 px of their slot; the last* values
					// stop the loop when widening no longer changes the measurements.
					if (isVertical)
					{
						if ((maxWidth != lastWidth || maxHeight != lastHeight || lastExtent != labelArea.Height) && maxHeight > labelArea.Height - 5f && axis.TickLabelSpacing < slotCount)
						{
							lastWidth = maxWidth;
							lastHeight = maxHeight;
							lastExtent = labelArea.Height;
							axis.TickLabelSpacing += spacingStep;
							continue;
						}
					}
					else if ((maxWidth != lastWidth || maxHeight != lastHeight || lastExtent != labelArea.Width) && maxWidth > labelArea.Width - 5f && axis.TickLabelSpacing < slotCount)
					{
						lastWidth = maxWidth;
						lastHeight = maxHeight;
						lastExtent = labelArea.Width;
						axis.TickLabelSpacing += spacingStep;
						continue;
					}
					// Once labels fit, spacing goes back one step, never below 1, and is marked as
					// reduced, so the next pass measures the tighter spacing and then ends.
					if (axis.TickLabelSpacing <= 1)
					{
						break;
					}
					axis.TickLabelSpacing -= spacingStep;
					if (axis.TickLabelSpacing < 1)
					{
						axis.TickLabelSpacing = 1;
					}
					spacingReduced = true;
				}
				// With reversed plot order the overhangs swap, so start and end follow the drawing
				// direction.
				if (axis.IsPlotOrderReversed)
				{
					int swap = startOverhang;
					startOverhang = endOverhang;
					endOverhang = swap;
				}
			}
			else if (tickLabels.Rotation != 0 && tickLabels.Rotation != 90 && tickLabels.Rotation != -90)
			{
				float areaRatio = 0.5f;
				float slotSize = 0f;
				if (series.IsXYType())
				{
					SizeF padding = ced.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(245024), tickLabels.Font);
					if (isVertical)
					{
						slotSize = bounds.Height / values.Count;
						slotSize += padding.Height;
					}
					else
					{
						slotSize = bounds.Width / values.Count;
						slotSize += padding.Width;
					}
				}
				else if (isVertical)
				{
					slotSize = bounds.Height / slotCount * axis.TickLabelSpacing;
				}
				else
				{
					slotSize = bounds.Width / slotCount * axis.TickLabelSpacing;
				}
				Size sampleSize = new Size(0, 0);
				for (int i = 0; i < values.Count; i++)
				{
					int mirrored = values.Count - 1 - i;
					int index = axis.IsPlotOrderReversed == (tickLabels.Rotation > 0) ? i : mirrored;
					if (isVertical)
					{
						labelArea.Width = bounds.Width * areaRatio;
						labelArea.Height = bounds.Height - index * slotSize - slotSize / 2f;
					}
					else
					{
						labelArea.Width = bounds.Width - index * slotSize - slotSize / 2f;
						labelArea.Height = bounds.Height * areaRatio;
					}
					if (labelArea.Width < bounds.Width * areaRatio)
					{
						labelArea.Width = bounds.Width * areaRatio;
					}
					if (labelArea.Height < bounds.Height * areaRatio)
					{
						labelArea.Height = bounds.Height * areaRatio;
					}
					if (i == 0)
					{
						sampleSize = ced.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(245030), tickLabels.Font);
						// The offset here is scaled four times as much as in the other branches.
						axis.GetTickLabels().SetOffset(sampleSize.Width * axis.GetTickLabels().Offset / offsetBase * 4);
					}
					string text = "";
					if (useLabelItems)
					{
						labelText = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetText() : "";
						labelVisible = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetVisible() : false;
						if (series.GetChartType() == Stacking.ChartType.Scatter || series.GetChartType() == Stacking.ChartType.Bubble)
						{
							text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), Convert.ToDouble(values[i]) * Math.Pow(10d, (int)axis.GetDisplayUnit().GetUnitExponent()), unitFormat, unitLinked);
						}
						else
						{
							text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), values[i], labelText, labelVisible);
						}
					}
					else
					{
						text = FormatAxisLabel(axis, values[i]);
					}
					Size labelSize = ced.TextMeasurer.MeasureRotated(context, text, tickLabels.Rotation, tickLabels.Font, labelArea, alf.TextAlignment.Center, alf.TextAlignment.Center);
					if (labelSize.Width > maxWidth)
					{
						maxWidth = labelSize.Width;
					}
					if (labelSize.Height > maxHeight)
					{
						maxHeight = labelSize.Height;
					}
					int extentSize = maxWidth;
					if (isVertical)
					{
						extentSize = maxHeight;
					}
					// Alignment and the rotation sign decide which end a label leans toward; other
					// alignments add no overhang.
					bool? towardsStart = null;
					switch (axis.GetFormat())
					{
						case adv.LabelAlignment.Center:
						case adv.LabelAlignment.Left:
							towardsStart = tickLabels.Rotation > 0;
							break;
						case adv.LabelAlignment.Right:
						case adv.LabelAlignment.Justify:
							towardsStart = tickLabels.Rotation < 0;
							break;
					}
					if (towardsStart.HasValue)
					{
						// extentSize is the largest size seen so far; with 90 for it, slotSize 40
						// and position 1, the tick centre is at 60 and the overhang is 30.
						int position = axis.IsPlotOrderReversed == towardsStart.Value ? mirrored : i;
						float offset = position * slotSize + slotSize / 2f;
						if (extentSize > offset)
						{
							float overhang = extentSize - offset;
							if (towardsStart.Value)
							{
								if (overhang > startOverhang)
								{
									startOverhang = (int)overhang;
								}
							}
							else if (overhang > endOverhang)
							{
								endOverhang = (int)overhang;
							}
						}
					}
				}
				axis.layoutHeight = maxWidth;
				axis.layoutWidth = maxHeight;
			}
			else
			{
				// Labels at 0 or ±90 degrees keep their angle; only spacing and areaRatio change.
				float areaRatio = 0.5f;
				int lastWidth = 0;
				int lastHeight = 0;
				bool spacingReduced = false;
				// When imethod_3 is false the loop starts as if spacing had already been reduced,
				// so it ends after the first pass that fits.
				if (!chartArea.GetLayout().imethod_3())
				{
					spacingReduced = true;
				}
				Size sampleSize = ced.TextMeasurer.MeasureTextBox(context, Config2.FeatureFlags.atbh(245036), tickLabels.Font);
				int pass = 0;
				string[] labelTexts = new string[values.Count];
				while (true)
				{
					maxWidth = 0;
					maxHeight = 0;
					startOverhang = 0;
					endOverhang = 0;
					if (!series.IsXYType())
					{
						if (isVertical)
						{
							labelArea.Height = (float)bounds.Height / slotCount * axis.TickLabelSpacing;
							labelArea.Width = bounds.Width * areaRatio;
							if (axis.IsTickLabelSpacingAuto())
							{
								if (Math.Abs(tickLabels.Rotation) == 0 && axis.TickLabelSpacing < slotCount)
								{
									if (labelArea.Height < sampleSize.Height)
									{
										axis.TickLabelSpacing += spacingStep;
										continue;
									}
								}
								else if (Math.Abs(tickLabels.Rotation) == 90 && labelArea.Height < sampleSize.Width && axis.TickLabelSpacing < slotCount)
								{
									axis.TickLabelSpacing += spacingStep;
									continue;
								}
							}
						}
						else
						{
							if (minSpacing > axis.TickLabelSpacing)
							{
								labelArea.Width = (float)bounds.Width / slotCount * minSpacing;
							}
							else
							{
								labelArea.Width = (float)bounds.Width / slotCount * axis.TickLabelSpacing;
							}
							// The height comes from the plot area: the full areaRatio share when
							// imethod_3 is true, otherwise capped at the gap between the bottom of
							// the bounds and the bottom of the plot, or 0 when the bounds reach
							// below the plot.
							if (chartArea.GetLayout().imethod_3())
							{
								labelArea.Height = plotBounds.Height * areaRatio;
							}
							else if (bounds.Bottom <= plotBounds.Bottom)
							{
								labelArea.Height = plotBounds.Height * areaRatio;
								int gap = plotBounds.Bottom - bounds.Bottom;
								if (labelArea.Height > gap)
								{
									labelArea.Height = gap;
								}
							}
							else
							{
								labelArea.Height = 0f;
							}
							if (axis.IsTickLabelSpacingAuto())
							{
								if (Math.Abs(tickLabels.Rotation) == 0)
								{
									if (labelArea.Width < sampleSize.Width)
									{
										axis.TickLabelSpacing += spacingStep;
										continue;
									}
								}
								else if (Math.Abs(tickLabels.Rotation) == 90 && labelArea.Width < sampleSize.Height)
								{
									axis.TickLabelSpacing += spacingStep;
									continue;
								}
							}
						}
					}
					else
					{
						SizeF padding = ced.TextMeasurer.MeasureTextPadding(context, Config2.FeatureFlags.atbh(245042), tickLabels.Font);
						if (isVertical)
						{
							labelArea.Height = (float)bounds.Height / values.Count;
							labelArea.Width = bounds.Width * areaRatio;
							labelArea.Height += cok.MathHelper.Ceiling(padding.Height);
						}
						else
						{
							labelArea.Width = (float)bounds.Width / values.Count;
							labelArea.Height = bounds.Height * areaRatio;
							labelArea.Width += cok.MathHelper.Ceiling(padding.Width);
						}
					}
					// Visits only every TickLabelSpacing-th value; because spacing can change,
					// labelTexts is filled the first time each index is visited, checked by the
					// null test.
					for (int i = 0; i < values.Count; i += axis.TickLabelSpacing)
					{
						if (i == 0 && pass <= 0)
						{
							axis.GetTickLabels().SetOffset(cok.MathHelper.Round(sampleSize.Width * axis.GetTickLabels().Offset / offsetBase));
						}
						string text;
						if (pass <= 0 || labelTexts[i] == null)
						{
							text = "";
							if (useLabelItems)
							{
								labelText = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetText() : "";
								labelVisible = i < labelItems.Count ? ((Charting.LabelItems.LabelItem)labelItems[i]).GetVisible() : false;
								if (series.IsXYType())
								{
									text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), Convert.ToDouble(values[i]) * Math.Pow(10d, (int)axis.GetDisplayUnit().GetUnitExponent()), unitFormat, unitLinked);
								}
								else
								{
									text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), values[i], labelText, labelVisible);
								}
							}
							else
							{
								text = FormatAxisLabel(axis, values[i]);
							}
							labelTexts[i] = text;
						}
						else
						{
							text = labelTexts[i];
						}
						Size labelSize = ced.TextMeasurer.MeasureRotated(context, text, tickLabels.Rotation, tickLabels.Font, labelArea, alf.TextAlignment.Center, alf.TextAlignment.Center);
						if (labelSize.Width > maxWidth)
						{
							maxWidth = labelSize.Width;
						}
						if (labelSize.Height > maxHeight)
						{
							maxHeight = labelSize.Height;
						}
						if (i == 0)
						{
							startOverhang = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
						}
						// The end overhang is set only when the last index is visited: 10 values
						// with spacing 3 visit 9, while spacing 4 stops at 8 and leaves it at 0.
						if (i == values.Count - 1)
						{
							endOverhang = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
						}
					}
					pass++;
					axis.layoutWidth = maxHeight;
					axis.layoutHeight = maxWidth;
					if (isVertical)
					{
						if (labelArea.Height / maxHeight > 2f && areaRatio > 0.3)
						{
							areaRatio = areaRatio * 4f / 5f;
							continue;
						}
					}
					else if (labelArea.Width / maxWidth > 2f && areaRatio > 0.3)
					{
						areaRatio = areaRatio * 4f / 5f;
						continue;
					}
					if (!axis.IsTickLabelSpacingAuto() || spacingReduced)
					{
						break;
					}
					if (isVertical)
					{
						// Unlike the auto-rotation loop, this check does not track the last slot
						// extent.
						if ((maxWidth != lastWidth || maxHeight != lastHeight) && maxHeight > labelArea.Height - 5f && axis.TickLabelSpacing < slotCount)
						{
							lastWidth = maxWidth;
							lastHeight = maxHeight;
							axis.TickLabelSpacing += spacingStep;
							continue;
						}
					}
					else if ((maxWidth != lastWidth || maxHeight != lastHeight) && maxWidth > labelArea.Width - 5f && axis.TickLabelSpacing < slotCount)
					{
						lastWidth = maxWidth;
						lastHeight = maxHeight;
						axis.TickLabelSpacing += spacingStep;
						continue;
					}
					if (axis.TickLabelSpacing <= 1)
					{
						break;
					}
					axis.TickLabelSpacing -= spacingStep;
					if (axis.TickLabelSpacing < 1)
					{
						axis.TickLabelSpacing = 1;
					}
					spacingReduced = true;
				}
				if (axis.IsPlotOrderReversed)
				{
					int swap = startOverhang;
					startOverhang = endOverhang;
					endOverhang = swap;
				}
			}
			// Multi-level labels force spacing 1; each level is measured with slots sized to its
			// own item count, turned 90 degrees on vertical axes, and the levels are stacked
			// across the axis.
			if (multiLevelLabels != null && multiLevelLabels.Length > 0 && labelItems.Count > 0)
			{
				axis.TickLabelSpacing = 1;
				int levelRotation = 0;
				if (isVertical)
				{
					levelRotation = 90;
				}
				for (int level = 0; level < multiLevelLabels.Length; level++)
				{
					IList levelItems = multiLevelLabels[level];
					if (isVertical)
					{
						labelArea.Height = bounds.Height / levelItems.Count;
						labelArea.Width = bounds.Width * 0.5f;
					}
					else
					{
						labelArea.Width = bounds.Width / levelItems.Count;
						labelArea.Height = bounds.Height * 0.5f;
					}
					Size levelSize = MeasureLabelBlock(context, levelItems, levelRotation, tickLabels, labelArea);
					if (isVertical)
					{
						maxWidth += levelSize.Width;
					}
					else
					{
						maxHeight += levelSize.Height;
					}
				}
			}
			axis.layoutX = maxWidth;
			axis.layoutY = maxHeight;
			// Tick-aligned labels use half the label size along the axis as both margins; centered
			// labels use the overhangs; otherwise the margins are not changed.
			if (IsTickAlignedLabels(axis, series))
			{
				if (isVertical)
				{
					axis.layoutMargin = maxHeight / 2f;
				}
				else
				{
					axis.layoutMargin = maxWidth / 2f;
				}
				axis.layoutPadding = axis.layoutMargin;
			}
			else if (IsCenteredLabels(axis, series))
			{
				axis.layoutMargin = startOverhang;
				axis.layoutPadding = endOverhang;
			}
			return new Size(maxWidth, maxHeight);
		}

		/// <summary>
		/// Returns the smallest label spacing suggested by runs of empty category labels between
		/// non-empty ones, or 1 when the flag is off, there is a single item, or no pair of
		/// non-empty labels is found. For A, "", "", B, "", "", C the first label sets emptyBefore
		/// to 100, B gives round(1 + 1 + 1) = 3, and so does C, so the result is 3.
		/// </summary>
		private static int EstimateLabelSpacing(Charting18.Axis axis)
		{
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			ArrayList labelItems;
			bool enabled;
			if (axis.GetAxisType() == aci.AxisOrientation.Category)
			{
				labelItems = chartArea.GetSeriesCollection().GetCategoryValues();
				chartArea.GetSeriesCollection().GetPrimaryLevels();
				enabled = chartArea.GetSeriesCollection().aald;
			}
			else
			{
				labelItems = chartArea.GetSeriesCollection().GetSecondaryCategories();
				chartArea.GetSeriesCollection().GetSecondaryLevels();
				enabled = chartArea.GetSeriesCollection().aale;
			}
			if (!enabled)
			{
				return 1;
			}
			if (labelItems.Count == 1)
			{
				return 1;
			}
			int bestSpacing = int.MaxValue;
			float emptyBefore = 0f;
			float emptyAfter = 0f;
			bool isFirst = true;
			for (int i = 0; i < labelItems.Count; i++)
			{
				Charting.LabelItems.LabelItem item = (Charting.LabelItems.LabelItem)labelItems[i];
				if (item.GetValue() == null || item.GetValue().Equals(""))
				{
					if (isFirst)
					{
						emptyBefore++;
					}
					else
					{
						emptyAfter++;
					}
					continue;
				}
				if (isFirst)
				{
					if (i == 0)
					{
						emptyBefore = 100f;
					}
					if (!(emptyBefore > 0f))
					{
						return 1;
					}
					isFirst = false;
					continue;
				}
				// emptyAfter is not reset after a label, so the next gap starts counting from this
				// halved value.
				emptyAfter = emptyBefore < emptyAfter / 2f ? emptyBefore : emptyAfter / 2f;
				emptyBefore = emptyAfter;
				int spacing = cok.MathHelper.Round(emptyBefore + 1f + emptyAfter);
				if (spacing <= 1)
				{
					return 1;
				}
				if (spacing < bestSpacing)
				{
					bestSpacing = spacing;
				}
			}
			if (bestSpacing != int.MaxValue)
			{
				return bestSpacing;
			}
			return 1;
		}

		/// <summary>
		/// True for value axes and for scatter and bubble series, and for axes on tick marks with
		/// unrotated labels that are not radar types; only these labels get margins of half their
		/// size.
		/// </summary>
		internal static bool IsTickAlignedLabels(Charting18.Axis axis, SeriesModel.Series2 series)
		{
			if (!axis.IsVisible || axis.TickLabelPosition == boz.TickLabelPosition.None)
			{
				return false;
			}
			if (axis.GetAxisType() == aci.AxisOrientation.Value || axis.GetAxisType() == aci.AxisOrientation.SecondaryValue || series.GetChartType() == Stacking.ChartType.Scatter || series.GetChartType() == Stacking.ChartType.Bubble)
			{
				return true;
			}
			if (!axis.AxisBetweenCategories && axis.GetTickLabels().Rotation == 0 && series.GetChartType() != Stacking.ChartType.Radar && series.GetChartType() != Stacking.ChartType.RadarFilled)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only for category axes between categories with a slanted angle that is neither 0
		/// nor ±90, and never for radar types or tick-aligned labels; these take the measured
		/// overhangs as margins.
		/// </summary>
		internal static bool IsCenteredLabels(Charting18.Axis axis, SeriesModel.Series2 series)
		{
			if (!axis.IsVisible || axis.TickLabelPosition == boz.TickLabelPosition.None)
			{
				return false;
			}
			if (IsTickAlignedLabels(axis, series))
			{
				return false;
			}
			if ((axis.GetAxisType() == aci.AxisOrientation.Category || axis.GetAxisType() == aci.AxisOrientation.SecondaryCategory) && axis.AxisBetweenCategories && series.GetChartType() != Stacking.ChartType.Radar && series.GetChartType() != Stacking.ChartType.RadarFilled && Math.Abs(axis.GetTickLabels().Rotation) != 90 && axis.GetTickLabels().Rotation != 0)
			{
				return true;
			}
			return false;
		}
	}
}
