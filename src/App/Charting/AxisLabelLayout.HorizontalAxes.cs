/*
 * Draws a horizontal chart axis: its line, tick labels, major and minor tick marks and, for
 * category axes, multi-level group labels. DrawAxis lays out evenly spaced category slots and
 * hands date-type categories to DrawDateAxisLabels, while DrawValueAxisLabels places numeric
 * labels in proportion to their value. Each of these computes a label row from the placement code
 * ynw (1 below the plot area, 2 above it, 3 beside axisY, 0 for no labels). It then walks the axis
 * values, formatting each from the axis style or from linked source labels. Tick drawing goes to
 * DrawMajorTickMarks, DrawMinorTickMarks or DrawMinorTickLines, which choose the tick side from
 * the tick mark type, the flip flag and the axis returned by GetAxisOfKind. Every method is gated
 * by a Config2.FeatureFlags.atbg check.
 */
using System;
using System.Collections;
using System.Drawing;

namespace App.Charting
{
	internal partial struct AxisLabelLayout
	{
		/// <summary>
		/// Draws a category axis at y = axisY across plotArea, spreading labels over categoryCount
		/// slots; groupFlag is only passed on to DrawLabelGroups. Nothing is drawn when the
		/// atbg(8548) check is true or plotArea is empty.
		/// </summary>
		internal static void DrawAxis(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float axisY, System.Drawing.Rectangle plotArea, int categoryCount, bool groupFlag)
		{
			if (Config2.FeatureFlags.atbg(8548)) {
				return;
			}

			if (ato.ChartMath.IsEmptyRectangle(plotArea)) {
				return;
			}

			// Date-type categories are spaced by date unit rather than by index, so they take a
			// separate path that also draws its own axis line.
			if (axis.CategoryType == Categories.AxisCategoryType.yrj) {
				DrawDateAxisLabels(context, axis, isFlipped, axisY, plotArea);
				return;
			}

			global::Charting.Lines.LineHelper.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetAxisLine());
			float labelTop = 0;
			alf.TextAlignment alignment = alf.TextAlignment.om;
			// labelOffset is the gap from the axis to the label row: the style's pixel offset,
			// plus room for both major and minor ticks whenever labels are shown.
			float labelOffset = axis.GetTickLabelStyle().GetOffsetPixels();
			if (axis.ynw != 0)
				labelOffset += axis.GetMajorTickLength() + axis.GetMinorTickLength();
			float anchorY = 0;
			// labelTop is the top edge of the label cell, and anchorY is the reference point for
			// text drawn at other angles. Rows above the line (ynw 2, or ynw 3 when flipped)
			// subtract the label height ynr so the cell ends at the offset, and they switch
			// alignment to yth, which only the group labels use.
			if (axis.ynw == 1) {
				labelTop = plotArea.Bottom + labelOffset;
				anchorY = plotArea.Bottom + labelOffset;
			} else if (axis.ynw == 2) {
				alignment = alf.TextAlignment.yth;
				labelTop = plotArea.Y - labelOffset - axis.ynr;
				anchorY = plotArea.Y - labelOffset;
			} else if (axis.ynw == 3) {
				if (isFlipped) {
					labelTop = (axisY - labelOffset) - axis.ynr;
					anchorY = axisY - labelOffset;
					alignment = alf.TextAlignment.yth;
				} else {
					labelTop = axisY + labelOffset;
					anchorY = axisY + labelOffset;
				}
			}

			l.ChartArea area = axis.GetChartArea();
			area.GetSeriesCollection();
			ckl.LabelStyle style = axis.GetTickLabelStyle();
			ArrayList labels;
			ArrayList[] groups;
			// Category axes read the first label group and the group lists, and other axis types
			// read the second group and the sorted groups. The items in labels are cast to
			// cfk.ChartLabel and indexed alongside the axis values.
			if (axis.GetAxisType() == aci.AxisOrientation.Category) {
				labels = area.GetSeriesCollection().GetFirstGroup();
				groups = area.GetSeriesCollection().GetGroupLists();
			} else {
				labels = area.GetSeriesCollection().GetSecondGroup();
				groups = area.GetSeriesCollection().GetSortedGroups();
			}

			// Linked text is used when the style is linked to its source or when multi-level
			// groups exist; both cases need at least one label.
			bool useLinked = false;
			if (style.LinkedSource && labels.Count > 0)
				useLinked = true;
			if (groups != null && groups.Length > 0 && labels.Count > 0)
				useLinked = true;

			int intervals = 0;
			// When yob is set, the slot count comes from MaxValue, truncated to int, instead of
			// the caller's categoryCount.
			int count = categoryCount;
			if (axis.yob)
				count = (int)axis.MaxValue;

			// Labels on ticks need count - 1 gaps and labels between ticks need count gaps.
			// Example: 5 categories on width 400 give step 100 on ticks (4 intervals) or 80
			// between them (5 intervals). A single category on ticks would give 0 intervals, so it
			// is forced to 1 to keep the division finite.
			if (!axis.AxisBetweenCategories && !area.IsDataTableShown) {
				intervals = count - 1;
				if (intervals == 0)
					intervals = 1;
			} else {
				intervals = count;
			}

			double step = (double)(plotArea.Width) / intervals;

			SizeF maxSize = new SizeF(axis.yns, axis.ynr);
			float lastMajorX = -1;
			float lastMinorX = -1;

			// For slot i, tickX is the slot's far boundary, (i + 1) * step from the start edge,
			// and the label is centred at cellLeft + step / 2. Between categories with step 80,
			// slot 0 is centred at X + 40. On ticks with step 100, position is pulled back half a
			// step, so slot 0 is centred at X itself. Reversed plot order mirrors every coordinate
			// from the right edge.
			for (int i = 0; i < count; i++) {
				double position = (i + 1) * step;
				if (!axis.AxisBetweenCategories && !axis.GetChartArea().IsDataTableShown) {
					position -= step / 2;
				}

				float tickX;
				float cellLeft;
				float centerX;
				if (!axis.IsPlotOrderReversed) {
					tickX = (float)(plotArea.X + (i + 1) * step);
					cellLeft = (float)(plotArea.X + position - step);
					centerX = (float)(plotArea.X + (i + 1) * step - step / 2);
				} else {
					tickX = (float)(plotArea.X + plotArea.Width - (i + 1) * step);
					cellLeft = (float)(plotArea.X + plotArea.Width - position);
					centerX = (float)(plotArea.X + plotArea.Width - (i + 1) * step + step / 2);
				}

				// A label is drawn only when labels are shown, only for every TickLabelSpacing-th
				// slot, and only while an axis value exists for that slot.
				if (axis.ynw != 0 && i % axis.TickLabelSpacing == 0 && i < axis.ynv.Count) {
					string text = "";
					Color color = style.FontColor;
					if (!useLinked) {
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color = App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
					} else {
						string linkedFormat = "";
						bool linkedVisible = false;
						// Slots past the end of the linked label list are passed to FormatValue
						// with an empty format and as not visible.
						linkedFormat = i < labels.Count ? ((cfk.ChartLabel)(labels[i])).Text() : "";
						linkedVisible = i < labels.Count ? ((cfk.ChartLabel)(labels[i])).IsVisible() : false;
						text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[i], linkedFormat, linkedVisible);
						color = App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], linkedFormat, color);
					}
					// The cell height is the measured text height capped at ynr; the measurement
					// is bounded by yns wide and ynr tall.
					float height = axis.ynr;
					System.Drawing.Size textSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, style.Rotation, style.Font, maxSize, alf.TextAlignment.byy, alf.TextAlignment.byy);
					if (textSize.Height < axis.ynr)
						height = textSize.Height;
					RectangleF cell = new RectangleF((float)(cellLeft + step / 2 - axis.yns / 2f), labelTop, axis.yns, height);
					// Rotations 0 and ±90 draw inside a cell, 255 selects stacked vertical text,
					// and any other angle is drawn trimmed around the point (slot centre,
					// anchorY).
					if (style.Rotation == 0 || style.Rotation == 90 || style.Rotation == -90) {
						alf.TextAlignment horizontal = alf.TextAlignment.byy;
						alf.TextAlignment vertical = alf.TextAlignment.byy;
						if (style.Rotation == 90 || style.Rotation == -90) {
							// For ±90 the cell is resized to the rotated text and centred on the
							// slot. The text is also wrapped with the cell's width and height
							// swapped, and the cell moves up by half the difference between the
							// rotated height and the wrapped width; a rotated height of 60 and a
							// wrapped width of 40 move it up 10.
							System.Drawing.Size rotatedSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, style.Rotation, style.Font, cell.Size, horizontal, vertical);
							SizeF wrappedSize = TextMeasurement.TextMeasurer.MeasureWrappedText(context, text, style.Font, new SizeF(cell.Height, cell.Width));
							RectangleF rotatedCell = new RectangleF((float)(cellLeft + step / 2 - rotatedSize.Width / 2), labelTop, rotatedSize.Width, rotatedSize.Height);
							rotatedCell.Y -= (rotatedSize.Height - wrappedSize.Width) / 2;
							DrawRotatedText(context, Rectangle.Round(rotatedCell), text, style.Rotation, style.Font, color, horizontal, vertical);
						} else {
							DrawRotatedText(context, Rectangle.Round(cell), text, style.Rotation, style.Font, color, horizontal, vertical);
						}
					} else if (style.Rotation == 255) {
						TextMeasurement.TextMeasurer.DrawVerticalText(context, text, style.Font, color, (float)(cellLeft + step / 2), labelTop, axis.yns, axis.ynr);
					} else {
						DrawTrimmedText(context, text, new PointF((float)(cellLeft + step / 2), anchorY), new SizeF(axis.yns, height), style.Rotation, style.Font, color, axis.GetFormat());
					}
				}
				// On the first slot, the start edge gets a major tick. A minor tick is also tried
				// half a major interval from that edge and is kept only if it falls strictly
				// inside the plot area.
				if (i == 0) {
					float firstX;
					if (!axis.IsPlotOrderReversed)
						firstX = plotArea.X;
					else
						firstX = plotArea.Right;
					if (firstX >= plotArea.X && firstX <= plotArea.X + plotArea.Width)
						DrawMajorTickMarks(context, axis, isFlipped, firstX, axisY, plotArea);
					float firstMinorX = firstX;
					if (!axis.IsPlotOrderReversed)
						firstMinorX -= (float)(step * axis.TickMarkSpacing / 2);
					else
						firstMinorX += (float)(step * axis.TickMarkSpacing / 2);
					if (firstMinorX > plotArea.X && firstMinorX < plotArea.X + plotArea.Width)
						DrawMinorTickMarks(context, axis, isFlipped, firstMinorX, axisY, plotArea);
				}
				// Every TickMarkSpacing slots, a major tick goes on the slot boundary and a minor
				// tick goes halfway back toward the previous major tick. Example: step 100 and
				// spacing 2 put major ticks at X+200 and X+400, and minor ticks at X+100 and
				// X+300.
				if ((i + 1) % axis.TickMarkSpacing == 0) {
					// A tick within half the axis line width of the last one drawn is skipped, so
					// positions that coincide are not drawn twice; lastMajorX and lastMinorX start
					// at -1.
					if (tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width && Math.Abs(lastMajorX - tickX) > axis.GetAxisLine().Settings.Width / 2f) {
						DrawMajorTickMarks(context, axis, isFlipped, tickX, axisY, plotArea);
						lastMajorX = tickX;
					}
					float minorX = tickX;
					if (!axis.IsPlotOrderReversed)
						minorX -= (float)(step * axis.TickMarkSpacing / 2);
					else
						minorX += (float)(step * axis.TickMarkSpacing / 2);
					if (minorX > plotArea.X && minorX < plotArea.X + plotArea.Width && Math.Abs(lastMinorX - minorX) > axis.GetAxisLine().Settings.Width / 2f) {
						DrawMinorTickMarks(context, axis, isFlipped, minorX, axisY, plotArea);
						lastMinorX = minorX;
					}
				}
			}
			// Group labels sit past the tick labels, one labelOffset per group level plus one
			// more, and beyond the label depth ynq. Example: 2 group levels and labelOffset 6 give
			// groupOffset 18.
			if (groups != null && groups.Length > 0 && labels.Count > 0 && axis.ynw != 0) {
				float groupOffset = (groups.Length + 1) * labelOffset;
				// The first label of the first group is formatted and measured unrotated against
				// the plot size, and its height pulls labelTop back toward the axis when ynw is 3.
				// Indexing groups[0][0] requires the first group to hold at least one label.
				IList firstGroup = groups[0];
				cfk.ChartLabel firstLabel = (cfk.ChartLabel)(firstGroup[0]);
				string firstText = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), firstLabel.Tag(), firstLabel.Text(), firstLabel.IsVisible());
				System.Drawing.Size firstSize = TextMeasurement.TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), firstText, 0, style.Font, new SizeF(plotArea.Size.Width, plotArea.Size.Height), alf.TextAlignment.byy, alf.TextAlignment.byy);
				float groupLineY = 0;
				// above tells DrawLabelGroups which side of groupLineY the groups go on.
				bool above = true;
				if (axis.ynw == 1) {
					labelTop = plotArea.Bottom + groupOffset + axis.ynq;
					groupLineY = plotArea.Bottom;
					above = false;
				} else if (axis.ynw == 2) {
					labelTop = plotArea.Y - groupOffset - axis.ynq;
					groupLineY = plotArea.Y;
					above = true;
				} else if (axis.ynw == 3) {
					if (isFlipped) {
						labelTop = axisY - groupOffset - axis.ynq + firstSize.Height;
						above = true;
					} else {
						labelTop = axisY + groupOffset + axis.ynq - firstSize.Height;
						above = false;
					}
					groupLineY = axisY;
				}
				float startX;
				if (!axis.IsPlotOrderReversed)
					startX = plotArea.X;
				else
					startX = plotArea.Right;
				DrawLabelGroups(context, groups, startX, labelTop, labelOffset, above, axis, step, style, alignment, groupLineY, plotArea, groupFlag);
			}
		}
		/// <summary>
		/// Draws one major tick at x that touches y, using the axis line pen and
		/// GetMajorTickLength. ysg draws on both sides; ysh draws upward and ysj downward.
		/// isFlipped swaps the side, and yny on the axis from GetAxisOfKind swaps it once more, so
		/// flipped with yny ends on the unflipped side. Any other tick type draws nothing.
		/// </summary>
		private static void DrawMajorTickMarks(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float x, float y, System.Drawing.Rectangle plotArea)
		{
			if (Config2.FeatureFlags.atbg(8552)) {
				return;
			}

			bgq.Axis otherAxis = GetAxisOfKind(axis);
			bool drawUp = false;
			bool drawDown = false;
			switch (axis.MajorTickMark) {
				case bpl.TickMarkType.ysg:
					drawUp = true;
					drawDown = true;
					break;
				case bpl.TickMarkType.ysh:
					drawUp = true;
					if (isFlipped) {
						drawUp = false;
						drawDown = true;
					}
					if (otherAxis.yny) {
						if (isFlipped) {
							drawUp = true;
							drawDown = false;
						} else {
							drawUp = false;
							drawDown = true;
						}
					}
					break;
				case bpl.TickMarkType.ysj:
					drawDown = true;
					if (isFlipped) {
						drawDown = false;
						drawUp = true;
					}
					if (otherAxis.yny) {
						if (!isFlipped) {
							drawUp = true;
							drawDown = false;
						} else {
							drawUp = false;
							drawDown = true;
						}
					}
					break;
			}
			if (drawUp)
				global::Charting.Lines.LineHelper.DrawLine(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetAxisLine());
			if (drawDown)
				global::Charting.Lines.LineHelper.DrawLine(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetAxisLine());
		}
		/// <summary>
		/// Applies the same side rules as DrawMajorTickMarks, using MinorTickMark and the minor
		/// tick length. Ticks are drawn only when the atbg(8556) check returns true, the opposite
		/// sense from the early-return guards.
		/// </summary>
		private static void DrawMinorTickMarks(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float x, float y, System.Drawing.Rectangle plotArea)
		{
			if (Config2.FeatureFlags.atbg(8556)) {
				bgq.Axis otherAxis = GetAxisOfKind(axis);
				bool drawUp = false;
				bool drawDown = false;
				switch (axis.MinorTickMark) {
					case bpl.TickMarkType.ysg:
						drawUp = true;
						drawDown = true;
						break;
					case bpl.TickMarkType.ysh:
						drawUp = true;
						if (isFlipped) {
							drawUp = false;
							drawDown = true;
						}
						if (otherAxis.yny) {
							if (isFlipped) {
								drawUp = true;
								drawDown = false;
							} else {
								drawUp = false;
								drawDown = true;
							}
						}
						break;
					case bpl.TickMarkType.ysj:
						drawDown = true;
						if (isFlipped) {
							drawDown = false;
							drawUp = true;
						}
						if (otherAxis.yny) {
							if (!isFlipped) {
								drawUp = true;
								drawDown = false;
							} else {
								drawUp = false;
								drawDown = true;
							}
						}
						break;
				}
				if (drawUp)
					global::Charting.Lines.LineHelper.DrawLine(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetAxisLine());
				if (drawDown)
					global::Charting.Lines.LineHelper.DrawLine(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetAxisLine());
			}
		}
		/// <summary>
		/// Draws a date category axis. Axis values are integers, and spacing is measured in the
		/// axis base DateUnit through GetUnitDifference. labelOffset here adds only the major tick
		/// length. Linked label text also requires the series collection's yoy flag (category axes)
		/// or yoz flag (others).
		/// </summary>
		private static void DrawDateAxisLabels(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float axisY, System.Drawing.Rectangle plotArea)
		{
			if (Config2.FeatureFlags.atbg(8560)) {
				return;
			}

			IList values = axis.ynv;
			l.ChartArea area = axis.GetChartArea();
			global::Charting.Lines.LineHelper.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetAxisLine());
			float labelTop = 0;
			float labelOffset = axis.GetTickLabelStyle().GetOffsetPixels();
			if (axis.ynw != 0)
				labelOffset += axis.GetMajorTickLength();
			float anchorY = 0;
			if (axis.ynw == 1) {
				labelTop = plotArea.Bottom + labelOffset;
				anchorY = plotArea.Bottom + labelOffset;
			} else if (axis.ynw == 2) {
				labelTop = plotArea.Y - labelOffset - axis.ynr;
				anchorY = plotArea.Y - labelOffset;
			} else if (axis.ynw == 3) {
				if (isFlipped) {
					labelTop = (axisY - labelOffset) - axis.ynr;
					anchorY = axisY - labelOffset;
				} else {
					labelTop = axisY + labelOffset;
					anchorY = axisY + labelOffset;
				}
			}
			ckl.LabelStyle style = axis.GetTickLabelStyle();
			bool useLabelList = false;
			ArrayList labels;
			ArrayList[] groups;
			if (axis.GetAxisType() == aci.AxisOrientation.Category) {
				labels = area.GetSeriesCollection().GetFirstGroup();
				groups = area.GetSeriesCollection().GetGroupLists();
				useLabelList = area.GetSeriesCollection().yoy;
			} else {
				labels = area.GetSeriesCollection().GetSecondGroup();
				groups = area.GetSeriesCollection().GetSortedGroups();
				useLabelList = area.GetSeriesCollection().yoz;
			}

			bool useLinked = false;
			if (style.LinkedSource && labels.Count > 0)
				useLinked = true;
			if (groups != null && groups.Length > 0 && labels.Count > 0)
				useLinked = true;

			// Intervals count base units between MinValue and MaxValue, both truncated to int, and
			// one more unit is added when labels sit between categories, judged here by the
			// primary category axis. Example: a 10-unit span on width 500 gives step 50 on ticks,
			// or 11 intervals and a step of about 45.5 between them.
			int intervals = 0;
			int maxValue = (int)axis.MaxValue;
			int minValue = (int)axis.MinValue;
			Units.DateUnit baseUnit = axis.BaseUnitScale;
			if (!area.GetPrimaryCategoryAxis().AxisBetweenCategories && !area.IsDataTableShown) {
				intervals = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0());
				if (intervals == 0)
					intervals = 1;
			} else {
				intervals = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0()) + 1;
			}

			double step = (double)(plotArea.Width) / intervals;
			float majorStep = 0;
			float labelX = 0;

			float centerX = 0;
			float tickX = 0;
			// tickX starts at the start edge and advances on every value by one major unit
			// measured from that value, before it is drawn. The first major tick therefore lands
			// one major interval in from the edge.
			if (axis.IsPlotOrderReversed)
				tickX = plotArea.X + plotArea.Width;
			else
				tickX = plotArea.X;
			SizeF maxSize = new SizeF(axis.ynp, axis.ynr);
			for (int i = 0; i < values.Count; i++) {
				// Each value must print as an integer, or int.Parse throws. The label x is the
				// unit distance from MinValue times step, plus half a step between categories.
				int value = int.Parse(axis.ynv[i].ToString());
				int units = GetUnitDifference(baseUnit, value, minValue, axis.GetChartArea().vmethod_0());
				float offsetX = (float)(step * units);
				majorStep = (float)(step * GetUnitDifference(baseUnit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, value, axis.GetChartArea().vmethod_0()), value, axis.GetChartArea().vmethod_0()));
				if (axis.AxisBetweenCategories || area.IsDataTableShown)
					offsetX += (float)(step / 2);
				if (axis.IsPlotOrderReversed) {
					labelX = plotArea.X + plotArea.Width - offsetX;
					centerX = labelX;
					tickX = tickX - majorStep;
				} else {
					labelX = plotArea.X + offsetX;
					centerX = labelX;
					tickX = tickX + majorStep;
				}
				if (axis.ynw != 0 && i % axis.TickLabelSpacing == 0) {
					string text = "";
					Color color = style.FontColor;
					// Linked formats are matched by value, not by index: the first label whose tag
					// maps through ToAxisOrdinal to this value supplies the format and visibility.
					// Without a match, the text keeps the formatting from the axis's own style.
					if (useLinked && useLabelList != false) {
						string linkedFormat = "";
						bool linkedVisible = false;
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color = App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
						foreach (cfk.ChartLabel label in labels) {
							if (Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == System.Convert.ToInt32(axis.ynv[i])) {
								linkedFormat = label.Text();
								linkedVisible = label.IsVisible();
								text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[i], linkedFormat, linkedVisible);
								color = App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], linkedFormat, color);
								break;
							}
						}
					} else {
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color = App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
					}
					float height = axis.ynr;
					System.Drawing.Size textSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, style.Rotation, style.Font, maxSize, alf.TextAlignment.byy, alf.TextAlignment.byy);
					if (textSize.Height < axis.ynr)
						height = textSize.Height;
					RectangleF cell = new RectangleF(labelX - axis.ynp / 2f, labelTop, axis.ynp, height);
					if (style.Rotation == 0 || style.Rotation == 90 || style.Rotation == -90) {
						DrawRotatedText(context, Rectangle.Round(cell), text, style.Rotation, style.Font, color, alf.TextAlignment.byy, alf.TextAlignment.byy);
					} else {
						DrawTrimmedText(context, text, new PointF(centerX, anchorY), new SizeF(axis.ynp, height), style.Rotation, style.Font, color, axis.GetFormat());
					}
				}
				// Major ticks are drawn on every TickMarkSpacing-th value and only inside the plot
				// area.
				if (i % axis.TickMarkSpacing == 0 && tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width)
					DrawMajorTickMarks(context, axis, isFlipped, tickX, axisY, plotArea);
			}
			// Minor ticks walk from the start edge one minor unit at a time, and each step is
			// converted to pixels with GetUnitDifference. The loop draws at least once and stops
			// after the first position outside the plot area.
			float minorX;
			if (axis.IsPlotOrderReversed)
				minorX = plotArea.X + plotArea.Width;
			else
				minorX = plotArea.X;
			int previousValue = minValue;
			int nextMajorValue = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, minValue, axis.GetChartArea().vmethod_0());
			do {
				bool drawMinor = true;
				int currentValue = AddDateUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, previousValue, axis.GetChartArea().vmethod_0());
				// When a minor step lands exactly on nextMajorValue, that minor tick is suppressed
				// and nextMajorValue moves on one major unit. If currentValue is still at or past
				// it, nextMajorValue moves on once more.
				if (currentValue == nextMajorValue) {
					drawMinor = false;
					nextMajorValue = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, nextMajorValue, axis.GetChartArea().vmethod_0());
				}
				if (currentValue >= nextMajorValue)
					nextMajorValue = AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, nextMajorValue, axis.GetChartArea().vmethod_0());
				float minorStep = (float)(step * GetUnitDifference(baseUnit, currentValue, previousValue, axis.GetChartArea().vmethod_0()));
				if (axis.IsPlotOrderReversed)
					minorX -= minorStep;
				else
					minorX += minorStep;
				if (drawMinor && minorX >= plotArea.X && minorX <= plotArea.X + plotArea.Width)
					DrawMinorTickMarks(context, axis, isFlipped, minorX, axisY, plotArea);
				previousValue = currentValue;
			} while (minorX >= plotArea.X && minorX <= plotArea.X + plotArea.Width);
		}
		/// <summary>
		/// Draws a numeric value axis at y = axisY: labels and major ticks sit in proportion to
		/// each value between MinValue and MaxValue, and minor ticks and the display units label
		/// follow. The number format and linked visibility come from the series' first point; when
		/// GetPoint(0) returns null, linked formatting is off.
		/// </summary>
		internal static void DrawValueAxisLabels(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float axisY, System.Drawing.Rectangle plotArea, age.ChartSeries series)
		{
			if (Config2.FeatureFlags.atbg(8564)) {
				return;
			}

			if (ato.ChartMath.IsEmptyRectangle(plotArea)) {
				return;
			}

			Stacking.ChartType chartType = series.GetChartType();
			ckl.LabelStyle style = axis.GetTickLabelStyle();
			acj.DataPoint firstPoint = series.GetPoints().GetPoint(0);
			string format = firstPoint != null ? firstPoint.vmethod_6() : null;
			bool linkedVisible = firstPoint != null && firstPoint.IsNumberFormatLinked();
			bool useLinked = false;
			if (style.LinkedSource && firstPoint != null)
				useLinked = true;
			global::Charting.Lines.LineHelper.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetAxisLine());
			cob.ChartTextItem unitsLabel = axis.GetDisplayUnit();
			float labelTop = 0;
			// tickSpace reserves twice the major tick length between the axis and labels drawn
			// below it. The units label frame goes past the label band of depth ynq when below, or
			// its own height above labelTop when above, and it is right-aligned to the plot area.
			float tickSpace = 2 * axis.GetMajorTickLength();
			float halfWidth = axis.ynp / 2f;
			if (axis.ynw == 1) {
				labelTop = plotArea.Bottom;
				labelTop += tickSpace;
				unitsLabel.GetFrame().yqb.Y = (int)(labelTop + axis.ynq);
			} else if (axis.ynw == 2) {
				labelTop = plotArea.Y - axis.ynq;
				unitsLabel.GetFrame().yqb.Y = (int)labelTop - unitsLabel.GetFrame().Height;
			} else if (axis.ynw == 3) {
				if (isFlipped) {
					labelTop = axisY - axis.ynq;
					unitsLabel.GetFrame().yqb.Y = (int)labelTop - unitsLabel.GetFrame().Height;
				} else {
					labelTop = axisY;
					labelTop += tickSpace;
					unitsLabel.GetFrame().yqb.Y = (int)(labelTop + axis.ynq);
				}
			}
			unitsLabel.GetFrame().yqb.X = plotArea.Right - unitsLabel.GetFrame().yqb.Width;
			IList values = axis.ynv;
			axis.GetScaledMax();
			axis.GetScaledMin();
			double majorUnit = axis.GetScaledMajorUnit();
			axis.GetScaledMinorUnit();
			double tolerance = 0.0000000001;
			if (! (axis.IsPlotOrderReversed)) {
				for (int i = 0; i < axis.ynv.Count; i++) {
					double value = System.Convert.ToDouble(axis.ynv[i]);
					bool skip;
					// Indexes 0 and 1 both compare with the next value, since i - 1 > 0 fails for
					// them; later indexes compare with the previous one. A value is skipped when
					// the SubtractDecimal test against that neighbour, divided by majorUnit, exceeds 1e-10.
					if (i - 1 > 0) {
						// Example with majorUnit 10: values 10 and 20 give |10 - 10| / 10 = 0 and
						// are kept, while 10 and 15 give 0.5, so 15 is skipped.
						skip = Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, System.Convert.ToDouble(values[i - 1]))))) / majorUnit > tolerance;
					} else {
						skip = i + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, System.Convert.ToDouble(values[i + 1]))))) / majorUnit > tolerance;
					}
					if (skip)
						continue;
					// x maps the value linearly onto the plot width: MinValue 0, MaxValue 100,
					// width 400 and value 25 give plotArea.X + 100.
					float x = (float)(plotArea.X + (value - axis.MinValue) / (axis.MaxValue - axis.MinValue) * plotArea.Width);
					if (axis.ynw != 0) {
						// For time-scale chart types, the value is divided by 100 and the format
						// is replaced by the string from atbh. The value is then scaled by 10 to
						// the power of the display unit, so unit 3 turns 2.5 into 2500.
						if (Charting11.AxisScaleHelper.IsTimeScaleType(chartType)) {
							value = value / 100;
							format = Config2.FeatureFlags.atbh(240456);
						}
						string text = "";
						Color color = style.FontColor;
						value = value * Math.Pow(10, (double)axis.GetDisplayUnit().GetUnit());
						if (useLinked) {
							text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), value, format, linkedVisible);
							color = App.Charts.Labels.DataLabelLayout.GetColorForValue(value, format, color);
						} else {
							text = FormatCategoryLabel(axis, value);
							color = App.Charts.Labels.DataLabelLayout.GetColorForValue(value, style.imethod_0(), color);
						}
						// Each label cell is ynp wide, centred on x, and ynq - tickSpace tall. The
						// major tick is drawn even when labels are hidden.
						RectangleF cell = new RectangleF(x - halfWidth, labelTop, axis.ynp, axis.ynq - tickSpace);
						DrawRotatedText(context, Rectangle.Round(cell), text, style.Rotation, style.Font, color, alf.TextAlignment.byy, alf.TextAlignment.byy);
					}
					DrawMajorTickMarks(context, axis, isFlipped, x, axisY, plotArea);
				}
			} else {
				// Reversed order walks the values from last to first, mirrors x from the right
				// edge, and applies the same neighbour test.
				for (int i = axis.ynv.Count - 1; i >= 0; i--) {
					double value = System.Convert.ToDouble(axis.ynv[i]);
					bool skip;
					if (i - 1 > 0) {
						skip = Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, System.Convert.ToDouble(values[i - 1]))))) / majorUnit > tolerance;
					} else {
						skip = i + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(majorUnit, Math.Abs(ato.ChartMath.SubtractDecimal(value, System.Convert.ToDouble(values[i + 1]))))) / majorUnit > tolerance;
					}
					if (skip)
						continue;
					float x = (float)(plotArea.X + (axis.MaxValue - value) / (axis.MaxValue - axis.MinValue) * plotArea.Width);
					if (axis.ynw != 0) {
						if (Charting11.AxisScaleHelper.IsTimeScaleType(chartType)) {
							value = value / 100;
							format = Config2.FeatureFlags.atbh(240464);
						}
						string text = "";
						Color color = style.FontColor;
						value = value * Math.Pow(10, (double)axis.GetDisplayUnit().GetUnit());
						if (useLinked) {
							text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), value, format, linkedVisible);
							color = App.Charts.Labels.DataLabelLayout.GetColorForValue(value, format, color);
						} else {
							text = FormatCategoryLabel(axis, value);
							color = App.Charts.Labels.DataLabelLayout.GetColorForValue(value, style.imethod_0(), color);
						}
						RectangleF cell = new RectangleF(x - halfWidth, labelTop, axis.ynp, axis.ynq - tickSpace);
						DrawRotatedText(context, Rectangle.Round(cell), text, style.Rotation, style.Font, color, alf.TextAlignment.byy, alf.TextAlignment.byy);
					}
					DrawMajorTickMarks(context, axis, isFlipped, x, axisY, plotArea);
				}
			}
			// Minor ticks cover the whole plot width regardless of the label values. The units
			// label is drawn last, using the frame position set above.
			DrawMinorTickLines(context, axis, isFlipped, axisY, plotArea.X, plotArea.Right, plotArea);
			TextRendering.CellTextRenderer.DrawFormattedText(axis.GetChartArea(), unitsLabel);
		}
		/// <summary>
		/// Draws evenly spaced minor ticks along y between left and right, following the same side
		/// rules as DrawMajorTickMarks. It runs only when the atbg(8568) check returns true, and it
		/// returns at once for tick type ysi.
		/// </summary>
		private static void DrawMinorTickLines(Graphics2.RenderContext context, bgq.Axis axis, bool isFlipped, float y, float left, float right, System.Drawing.Rectangle plotArea)
		{
			if (Config2.FeatureFlags.atbg(8568)) {
				if (axis.MinorTickMark == bpl.TickMarkType.ysi) {
					return;
				}
				bgq.Axis otherAxis = GetAxisOfKind(axis);
				bool drawUp = false;
				bool drawDown = false;
				switch (axis.MinorTickMark) {
					case bpl.TickMarkType.ysg:
						drawUp = true;
						drawDown = true;
						break;
					case bpl.TickMarkType.ysh:
						drawUp = true;
						if (isFlipped) {
							drawUp = false;
							drawDown = true;
						}
						if (otherAxis.yny) {
							if (isFlipped) {
								drawUp = true;
								drawDown = false;
							} else {
								drawUp = false;
								drawDown = true;
							}
						}
						break;
					case bpl.TickMarkType.ysj:
						drawDown = true;
						if (isFlipped) {
							drawDown = false;
							drawUp = true;
						}
						if (otherAxis.yny) {
							if (!isFlipped) {
								drawUp = true;
								drawDown = false;
							} else {
								drawUp = false;
								drawDown = true;
							}
						}
						break;
				}
				// Converts MinorUnit to pixels: a range of 100, MinorUnit 5 and width 400 give 20
				// px. Reversed order walks leftwards from right. The do-while always marks the
				// start, and it stops when step is 0 or when x leaves left..right.
				float step = (float)(axis.MinorUnit / (axis.MaxValue - axis.MinValue) * (right - left));
				float start;
				if (axis.IsPlotOrderReversed) {
					start = right;
					step = -step;
				} else {
					start = left;
				}
				float x = start;
				do {
					if (drawUp)
						global::Charting.Lines.LineHelper.DrawLine(context, x, y, x, y - axis.GetMinorTickLength(), axis.GetAxisLine());
					if (drawDown)
						global::Charting.Lines.LineHelper.DrawLine(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetAxisLine());
					x += step;
				} while (step != 0f && left <= x && x <= right);
			}
		}
	}
}
