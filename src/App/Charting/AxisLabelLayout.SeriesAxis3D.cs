/*
 * Lays out and draws 3D chart axes: a vertical category axis with its line, a crossing line,
 * labels centered in unit bands and tick marks, and a horizontal axis whose labels follow the
 * slant of the floor edge. Each drawing method takes positions from ChartLayoutHelper corner or
 * edge points and turns the primary value axis crossing into a pixel offset. DrawTickLabels ends
 * by calling DrawMajorTickMarks with that offset, and DrawAxisLabels2 ends with DrawTickMarks, so
 * labels are drawn before ticks. The tick methods run their loop a second time, shifted by the
 * offset, when the offset is positive.
 */
using System;
using System.Collections;
using System.Drawing;
using App.Charts.Labels;
using Categories;
using Charting.Layout;
using Charting.Lines;
using Charting11;
using Units;

namespace App.Charting
{
	internal partial struct AxisLabelLayout
	{
		/// <summary>
		/// Draws the vertical category axis: the line at the wall corner, a second line at the
		/// value axis crossing, one label per value centered in its unit band, and then the major
		/// ticks.
		/// </summary>
		private static void DrawTickLabels (Graphics2.RenderContext context, bgq.Axis axis)
		{
			l.ChartArea area = axis.GetChartArea ();
			wg.Extent plotExtent = area.GetPlotLayout ();
			PointF [] corners = ChartLayoutHelper.GetWallCorners (area);
			ChartLayoutHelper.GetLabelAnchor (area);
			// Distance from the starting end of the value range to the crossing, so a reversed
			// axis counts down from MaxValue. Example: min 0, max 100, cross 25 gives 25, or 75
			// when reversed.
			double crossOffset;
			if (area.GetPrimaryValueAxis ().IsPlotOrderReversed)
				crossOffset = area.GetPrimaryValueAxis ().MaxValue - area.GetPrimaryValueAxis ().CrossAt;
			else
				crossOffset = area.GetPrimaryValueAxis ().CrossAt - area.GetPrimaryValueAxis ().MinValue;

			// Crossing as a fraction of the value range, scaled by the extent. Example: min 0, max
			// 100, cross 25, GetPlotWidth 200 gives 50. The int cast truncates, and MaxValue must differ
			// from MinValue.
			int crossPosition = (int) ((crossOffset / (area.GetPrimaryValueAxis ().MaxValue - area.GetPrimaryValueAxis ().MinValue)) * area.GetPlotLayout ().GetPlotWidth ());

			// Draw axis line
			LineHelper.DrawLine 
				(
					context, 
					corners [0].X, 
					corners [0].Y, 
					corners [0].X, 
					corners [0].Y - area.GetPlotLayout ().GetPlotHeight (), 
					axis.GetAxisLine ()
				);

			// Draw value axis crossing, if any
			if (crossPosition > 0)
				LineHelper.DrawLine 
				(
					context, 
					corners [0].X + crossPosition,
					corners [0].Y,
					corners [0].X + crossPosition,
					corners [0].Y - area.GetPlotLayout ().GetPlotHeight (), 
					axis.GetAxisLine ()
				);

			// Labels next to the axis follow the crossing line; this shift has to happen before
			// labelX is derived from corners[0] below.
			if (axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis)
				corners [0].X += crossPosition;

			ArrayList values = axis.ynv;
			float labelX = 0;
			float fontHeight = axis.GetTickLabelStyle ().GetOffsetPixels ();
			float halfLabelHeight = axis.ynq / 2f;
			alf.TextAlignment horizontalAlignment = alf.TextAlignment.Right;
			// The label box is ynp wide and ends fontHeight left of the axis. Right alignment
			// makes the text end close to the line.
			labelX = corners [0].X - axis.ynp - fontHeight;

			ckl.LabelStyle labelStyle = axis.GetTickLabelStyle ();
			ArrayList categories = axis.GetChartArea ().GetSeriesCollection ().GetFirstGroup ();

			// The range bounds are truncated to int before the unit difference is taken.
			int maxValue = (int) axis.MaxValue;
			int minValue = (int) axis.MinValue;

			DateUnit baseUnit = axis.BaseUnitScale;

			// Both ends count, hence the +1: if GetUnitDifference returns 2, there are 3 bands,
			// and a 300-pixel plot gives a unitSize of 100.
			int unitCount = GetUnitDifference (baseUnit, maxValue, minValue, axis.GetChartArea ().vmethod_0 ()) + 1;
			float unitSize = plotExtent.GetPlotHeight () / unitCount;

			for (int i = 0; i < values.Count; i++)
			{
				// Each value must print as an integer; any other text makes Int32.Parse throw a
				// FormatException.
				int categoryValue = Int32.Parse (axis.ynv [i].ToString ());
				int unitIndex = GetUnitDifference (baseUnit, categoryValue, minValue, axis.GetChartArea ().vmethod_0 ());
				float offset = unitSize * unitIndex;

				// Adding half a band centers the label in its band. Example: unitIndex 1 with
				// unitSize 100 gives offset 150, so labelY is 150 above the corner, or 150 below
				// the top when reversed.
				offset += unitSize / 2;

				float labelY;
				if (axis.IsPlotOrderReversed)
					labelY = corners [0].Y - area.GetPlotLayout ().GetPlotHeight () + offset;
				else
					labelY = corners [0].Y - offset;

				// Only every TickLabelSpacing-th value gets a label, counting from the first, so
				// TickLabelSpacing must be nonzero for the modulus.
				if (axis.TickLabelPosition != boz.TickLabelPosition.None)
					if (i % axis.TickLabelSpacing == 0 && i < axis.ynv.Count)
					{
						String text = "";
						Color color = labelStyle.FontColor;
						text = FormatCategoryLabel (axis, categoryValue);
						color = DataLabelLayout.GetColorForValue (categoryValue, labelStyle.imethod_0 (), color);
						// With a linked source, the first category label whose Tag maps to the
						// same ordinal replaces the text and color, using its own format code and
						// visibility. If no label matches, the FormatCategoryLabel text and the
						// default color stay.
						if (labelStyle.LinkedSource && area.GetSeriesCollection ().yoy)
						{
							String formatCode = "";
							bool isVisible = false;
							foreach (cfk.ChartLabel label in categories)
								if (AxisScaleHelper.ToAxisOrdinal (label.Tag (), area.vmethod_0 ()) == Convert.ToInt32 (categoryValue))
								{
									formatCode = label.Text ();
									isVisible = label.IsVisible ();
									text = DataLabelLayout.FormatValue (axis.GetChartArea ().vmethod_2 (), categoryValue, formatCode, isVisible);
									color = DataLabelLayout.GetColorForValue (categoryValue, formatCode, color);
									break;
								}
						}

						// The box is ynq high and centered vertically on labelY.
						RectangleF bounds = new RectangleF (labelX, labelY - halfLabelHeight, axis.ynp, axis.ynq);
						
						// Write axis label
						DrawRotatedText 
						(
							context,
							Rectangle.Round (bounds),
							text,
							labelStyle.Rotation,
							labelStyle.Font,
							color,
							horizontalAlignment,
							alf.TextAlignment.Center
						);
					}
			}

			// Ticks are drawn after the labels; passing crossPosition repeats them on the crossing
			// line.
			DrawMajorTickMarks (context, crossPosition, axis);
		}

		/// <summary>
		/// Draws ticks on evenly spaced unit bands. A major tick falls every TickMarkSpacing bands
		/// from the start, and a minor tick falls halfway back from each major. Minor ticks use the
		/// major tick length. A second pass runs at the crossing offset when it is positive.
		/// </summary>
		private static void DrawMinorTickMarks (Graphics2.RenderContext context, bgq.Axis axis, int crossPosition, int unitCount)
		{
			l.ChartArea area = axis.GetChartArea ();
			wg.Extent plotExtent = area.GetPlotLayout ();

			// If no tick marks - exit
			if
			(
				(
					axis.MajorTickMark == bpl.TickMarkType.None &&
					axis.MinorTickMark == bpl.TickMarkType.None
				) || 
				!axis.GetAxisLine ().IsVisible ()
			)
				return;

			// Calculate the start and the end of the axis line
			PointF [] corners = ChartLayoutHelper.GetWallCorners (area);

			// The first pass runs at the wall corner. When crossPosition is positive, the end of
			// the pass shifts corners[0] and zeroes crossPosition, so the second pass returns.
			while (true)
			{
				bool majorInside = false;
				bool majorOutside = false;

				switch (axis.MajorTickMark)
				{
					case bpl.TickMarkType.Cross:
						majorInside = true;
						majorOutside = true;
						break;
					case bpl.TickMarkType.Inside:
						majorInside = true;
						break;
					case bpl.TickMarkType.Outside:
						majorOutside = true;
						break;
				}

				bool minorInside = false;
				bool minorOutside = false;

				switch (axis.MinorTickMark)
				{
					case bpl.TickMarkType.Cross:
						minorInside = true;
						minorOutside = true;
						break;
					case bpl.TickMarkType.Inside:
						minorInside = true;
						break;
					case bpl.TickMarkType.Outside:
						minorOutside = true;
						break;
				}

				// start is the end the values begin at: the bottom normally and the top when
				// reversed, so the sign of step follows the plot order.
				PointF start, end;
				if (axis.IsPlotOrderReversed)
				{
					start = new PointF (corners [0].X, corners [0].Y - plotExtent.GetPlotHeight ());
					end = new PointF (corners [0].X, corners [0].Y);
				}
				else
				{
					start = new PointF (corners [0].X, corners [0].Y);
					end = new PointF (corners [0].X, corners [0].Y - plotExtent.GetPlotHeight ());
				}

				// Signed pixels per unit band. Example: start.Y 400, end.Y 100 and unitCount 3
				// give -100.
				float step = (end.Y - start.Y) / unitCount;
				// Coincident ends give a zero step, and the loop would never move, so nothing is
				// drawn.
				if (step == 0)
					return;
				// The loop continues while y lies between start and end in either direction, or
				// rounds to one of them. The rounding test keeps an endpoint that accumulated
				// float steps slightly overshoot.
				float x = start.X;
				float y = start.Y;

				// Draw the tick marks
				while 
				(
					(start.Y <= y && y <= end.Y) ||
					(start.Y >= y && y >= end.Y) ||
					(Math.Round (y) == Math.Round (start.Y)) ||
					(Math.Round (y) == Math.Round (end.Y))
				)
				{
					if (majorInside)
						LineHelper.DrawLine (context, x, y, x + axis.GetMajorTickLength (), y, axis.GetAxisLine ());
					if (majorOutside)
						LineHelper.DrawLine (context, x - axis.GetMajorTickLength (), y, x, y, axis.GetAxisLine ());

					// The minor tick sits half a major spacing back toward start. With step -100
					// and spacing 1, majors fall at 400, 300, 200 and 100. Minors fall at 350, 250
					// and 150; 450 lies outside and is skipped.
					float minorY = y - axis.TickMarkSpacing * step / 2f;
					if 
					(
						(start.Y <= minorY && minorY <= end.Y) ||
						(start.Y >= minorY && minorY >= end.Y) ||
						(Math.Round (minorY) == Math.Round (start.Y)) ||
						(Math.Round (minorY) == Math.Round (end.Y))
					)
					{
						if (minorInside)
							LineHelper.DrawLine (context, x, minorY, x + axis.GetMajorTickLength (), minorY, axis.GetAxisLine ());
						if (minorOutside)
							LineHelper.DrawLine (context, x - axis.GetMajorTickLength (), minorY, x, minorY, axis.GetAxisLine ());
					}

					y += axis.TickMarkSpacing * step;
				}

				if (axis.TickMarkSpacing * step > end.Y - start.Y)
				{
					// The minor tick does not fit in but it should be drawn.
					float lastMinorY = y - axis.TickMarkSpacing * step / 2f;

					if 
					(
						(start.Y <= lastMinorY && lastMinorY <= end.Y) ||
						(start.Y >= lastMinorY && lastMinorY >= end.Y) ||
						(Math.Round (lastMinorY) == Math.Round (start.Y)) ||
						(Math.Round (lastMinorY) == Math.Round (end.Y))
					)
					{
						if (minorInside)
							LineHelper.DrawLine (context, x, lastMinorY, x + axis.GetMajorTickLength (), lastMinorY, axis.GetAxisLine ());
						if (minorOutside)
							LineHelper.DrawLine (context, x - axis.GetMajorTickLength (), lastMinorY, x, lastMinorY, axis.GetAxisLine ());
					}
				}

				if (crossPosition <= 0)
					return;

				corners [0].X += crossPosition;
				crossPosition = 0;
			}
		}

		/// <summary>
		/// Draws major ticks and then minor ticks along the vertical axis. Each pass starts again
		/// at start and advances by the pixel length of one major or minor unit. The whole sequence
		/// repeats once at the crossing offset when that offset is positive.
		/// </summary>
		private static void DrawMajorTickMarks (Graphics2.RenderContext context, int crossPosition, bgq.Axis axis)
		{
			l.ChartArea area = axis.GetChartArea ();
			wg.Extent plotExtent = area.GetPlotLayout ();

			// If no tick marks - exit
			if
			(
				(
					axis.MajorTickMark == bpl.TickMarkType.None &&
					axis.MinorTickMark == bpl.TickMarkType.None
				) || 
				!axis.GetAxisLine ().IsVisible ()
			)
				return;

			// Calculate the start and the end of the axis line
			PointF [] corners = ChartLayoutHelper.GetWallCorners (area);

			while (true)
			{
				bool majorInside = false;
				bool majorOutside = false;

				switch (axis.MajorTickMark)
				{
					case bpl.TickMarkType.Cross:
						majorInside = true;
						majorOutside = true;
						break;
					case bpl.TickMarkType.Inside:
						majorInside = true;
						break;
					case bpl.TickMarkType.Outside:
						majorOutside = true;
						break;
				}

				PointF start, end;
				if (axis.IsPlotOrderReversed)
				{
					start = new PointF (corners [0].X, corners [0].Y - plotExtent.GetPlotHeight ());
					end = new PointF (corners [0].X, corners [0].Y);
				}
				else
				{
					start = new PointF (corners [0].X, corners [0].Y);
					end = new PointF (corners [0].X, corners [0].Y - plotExtent.GetPlotHeight ());
				}

				DateUnit baseUnit = axis.BaseUnitScale;
				double range;
				// For an automatic-scale axis of type 0, the range is a count of base-unit bands,
				// matching the band layout of DrawTickLabels. Otherwise it is the raw value span.
				if ((int) axis.GetAxisType () == 0 && axis.CategoryType == AxisCategoryType.AutomaticScale)
					range = GetUnitDifference (baseUnit, (int) axis.MaxValue, (int) axis.MinValue, axis.GetChartArea ().vmethod_0 ()) + 1;
				else
					range = axis.MaxValue - axis.MinValue;

				float step = (float) ((end.Y - start.Y) / range);
				// Coincident ends give a zero step, and the loop would never move, so nothing is
				// drawn.
				if (step == 0)
					return;
				float x = start.X;
				float y = start.Y;

				// Major Tick Marks
				while 
				(
					(start.Y <= y && y <= end.Y) ||
					(start.Y >= y && y >= end.Y) ||
					(Math.Round (y) == Math.Round (start.Y)) ||
					(Math.Round (y) == Math.Round (end.Y))
				)
				{
					if (majorInside)
						LineHelper.DrawLine (context, x, y, x + axis.GetMajorTickLength (), y, axis.GetAxisLine ());
					if (majorOutside)
						LineHelper.DrawLine (context, x - axis.GetMajorTickLength (), y, x, y, axis.GetAxisLine ());

					// Advances by step times the number of base units that one MajorUnit of
					// MajorUnitScale covers when added to MinValue. Example: step -100 and a major
					// unit spanning 2 base units move y by -200.
					y += step * GetUnitDifference (baseUnit, AddDateUnits (axis.BaseUnitScale, axis.MajorUnitScale, (int) axis.MajorUnit, (int) axis.MinValue, axis.GetChartArea ().vmethod_0 ()), (int) axis.MinValue, axis.GetChartArea ().vmethod_0 ());
				}

				// Minor Tick Marks
				bool minorInside = false;
				bool minorOutside = false;

				switch (axis.MinorTickMark)
				{
					case bpl.TickMarkType.Cross:
						minorInside = true;
						minorOutside = true;
						break;
					case bpl.TickMarkType.Inside:
						minorInside = true;
						break;
					case bpl.TickMarkType.Outside:
						minorOutside = true;
						break;
				}

				// Minor ticks restart at start. The loop is skipped outright when neither minor
				// flag is set, while the major loop above always walks the axis.
				x = start.X;
				y = start.Y;
				while 
				(
					(minorInside || minorOutside) &&
					(
						(start.Y <= y && y <= end.Y) ||
						(start.Y >= y && y >= end.Y) ||
						(Math.Round (y) == Math.Round (start.Y)) ||
						(Math.Round (y) == Math.Round (end.Y))
					)
				)
				{
					if (minorInside)
						LineHelper.DrawLine (context, x, y, x + axis.GetMinorTickLength (), y, axis.GetAxisLine ());
					if (minorOutside)
						LineHelper.DrawLine (context, x - axis.GetMinorTickLength (), y, x, y, axis.GetAxisLine ());

					// Same advance as for major ticks, but with MinorUnit and MinorUnitScale.
					y += step * GetUnitDifference (baseUnit, AddDateUnits (axis.BaseUnitScale, axis.MinorUnitScale, (int) axis.MinorUnit, (int) axis.MinValue, axis.GetChartArea ().vmethod_0 ()), (int) axis.MinValue, axis.GetChartArea ().vmethod_0 ());
				}

				if (crossPosition <= 0)
					return;

				corners [0].X += crossPosition;
				crossPosition = 0;
			}
		}

		/// <summary>
		/// Draws the horizontal axis along the floor edge: the crossing line, the base line, labels
		/// placed by the slope of the edge, and then the ticks. Nothing is drawn when yrd() on the
		/// plot area is true.
		/// </summary>
		internal static void DrawAxisLabels2 (Graphics2.RenderContext context, bgq.Axis axis)
		{
			if (axis.GetChartArea ().GetPlotArea ().yrd ())
				return;

			l.ChartArea area = axis.GetChartArea ();
			area.GetPlotLayout ();
			PointF [] edge = ChartLayoutHelper.GetFloorEdge (area);

			bgq.Axis valueAxis = area.GetPrimaryValueAxis ();

			double maxValue = valueAxis.GetScaledMax ();
			double minValue = valueAxis.GetScaledMin ();
			double crossAt = valueAxis.GetScaledCrossAt ();
			// Set only when the unscaled MinValue equals CrossAt exactly. It suppresses the
			// labels-above case when Elevation is negative.
			bool crossesAtMinimum = false;

			if (valueAxis.MinValue == valueAxis.CrossAt) 
				crossesAtMinimum = true;

			if (valueAxis.IsPlotOrderReversed)
				crossAt = maxValue - crossAt;
			else
				crossAt = crossAt - minValue;

			// The crossing is scaled by GetPlotHeight here, not GetPlotWidth, and uses method_12 to method_14 for the
			// range.
			int crossPosition = (int) ((crossAt / (maxValue - minValue)) * area.GetPlotLayout ().GetPlotHeight ());

			// Draw axis line at the crossing
			if (crossPosition != 0)
				LineHelper.DrawLine
					(
						context, 
						edge [0].X, 
						edge [0].Y - crossPosition, 
						edge [1].X, 
						edge [1].Y - crossPosition, 
						axis.GetAxisLine ()
					);

			// The edge line itself is drawn only when Elevation is not negative.
			if (area.Elevation >= 0)
				LineHelper.DrawLine
					(
						context, 
						edge [0].X, 
						edge [0].Y, 
						edge [1].X, 
						edge [1].Y, 
						axis.GetAxisLine ()
					);

			// Moves both ends of the edge by the crossing, so labels sit beside the crossing line.
			// The label math below reads these shifted points.
			if (axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis)
			{
				edge [0].Y -= crossPosition;
				edge [1].Y -= crossPosition;
			}

			area.GetSeriesCollection ();
			ckl.LabelStyle labelStyle = axis.GetTickLabelStyle ();
			area.GetSeriesCollection ().GetFirstGroup ();

			float fontHeight = axis.GetTickLabelStyle ().GetOffsetPixels ();

			// Calculate the slope of the axis line
			double angle = edge [1].X == edge [0].X ? Math.PI / 2 : Math.Atan (Math.Abs ((edge [0].Y - edge [1].Y) / (edge [1].X - edge [0].X)));
			// angle is the slope of the edge from horizontal in radians, and a vertical edge
			// counts as 90 degrees. At or below zco degrees the edge counts as flat, and labels go
			// under each slot instead of beside the line.
			int degrees = ato.ChartMath.RoundToInt (180 * angle / Math.PI);
			bool isFlat = false;
			if (degrees <= ato.ChartMath.zco) 
				isFlat = true;

			ArrayList values = axis.ynv;
			// Per-category step along the edge; each label centers on its slot at i * step + step
			// / 2. With no values the division gives infinity or NaN, but the loop body never
			// runs.
			float stepX = (edge [1].X - edge [0].X) / values.Count;
			float stepY = (edge [1].Y - edge [0].Y) / values.Count;
			alf.TextAlignment horizontalAlignment = alf.TextAlignment.Center;
			alf.TextAlignment verticalAlignment = alf.TextAlignment.Center;

			for (int i = 0; i < values.Count; i++)
			{
				// With a reversed order, the text comes from the mirrored value while the slot
				// position still follows i. The spacing test also uses the mirrored index.
				int index = i;
				if (axis.IsPlotOrderReversed)
					index = values.Count - 1 - i;

				String text = "";
				text = FormatCategoryLabel (axis, values [index]);

				if (axis.TickLabelPosition != boz.TickLabelPosition.None)
					if (index % axis.TickLabelSpacing == 0)
					{
						RectangleF bounds = RectangleF.Empty;
						horizontalAlignment = alf.TextAlignment.Center;
						verticalAlignment = alf.TextAlignment.Center;

						// Three placements below the edge: a level edge centers the box fontHeight
						// under it, a flat slope centers it under the midpoint of each slot, and a
						// steeper slope puts it beside the line.
						if (area.Elevation >= 0)
						{
							if (edge [0].Y == edge [1].Y)
							{
								bounds.X = edge [0].X + i * stepX + stepX / 2 - axis.ynp / 2;
								bounds.Y = edge [0].Y + fontHeight;

								verticalAlignment = alf.TextAlignment.Top;

								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
							else if (isFlat)
							{
								bounds.X = edge [0].X + i * stepX + stepX / 2 - axis.ynp / 2;
								bounds.Y = edge [0].Y + i * stepY + stepY / 2;
								bounds.Y += fontHeight;

								verticalAlignment = alf.TextAlignment.Top;

								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
							else
							{
								// Put labels on line
								float shift = (float) (axis.ynq / 2f / Math.Tan (angle) + fontHeight / Math.Sin (angle));

								// shift is the horizontal distance that lets a box ynq high clear
								// the slanted line by fontHeight. At 45 degrees with ynq 20 and
								// fontHeight 4, it is 10 + 4/0.707, about 15.7. The signs of stepX
								// and stepY choose the side of the line and the matching
								// alignment.
								if (stepX > 0 && stepY > 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 - shift - axis.ynp;
									horizontalAlignment = alf.TextAlignment.Right;
								}
								else if (stepX < 0 && stepY > 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 + shift;
									horizontalAlignment = alf.TextAlignment.Left;
								}
								else if (stepX < 0 && stepY < 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 - shift - axis.ynp;
									horizontalAlignment = alf.TextAlignment.Right;
								}
								else
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 + shift;
									horizontalAlignment = alf.TextAlignment.Left;
								}

								bounds.Y = edge [0].Y + i * stepY + stepY / 2 - axis.ynq / 2;
								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
						}

						// Above category labels
						if 
						(
							area.Elevation < 0 && 
							!crossesAtMinimum && 
							axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis
						)
						{
							// Labels above the edge are used only when Elevation is negative, the
							// crossing is not at the minimum and labels are next to the axis. The
							// box then sits above the edge instead of below it.
							if (edge [0].Y == edge [1].Y)
							{
								bounds.X = edge [0].X + i * stepX + stepX / 2 - axis.ynp / 2;
								bounds.Y = edge [0].Y - axis.ynq - fontHeight;

								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
							else if (isFlat)
							{
								bounds.X = edge [0].X + i * stepX + stepX / 2 - axis.ynp / 2;
								bounds.Y = edge [0].Y + i * stepY + stepY / 2;
								bounds.Y -= fontHeight;
								bounds.Y -= axis.ynq;

								verticalAlignment = alf.TextAlignment.Bottom;

								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
							else
							{
								// Put labels on line
								float shift = (float) (axis.ynq / 2f / Math.Tan (angle) + fontHeight / Math.Sin (angle));

								// Same side selection as below the edge, with the stepY signs
								// flipped.
								if (stepX > 0 && stepY < 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 - shift - axis.ynp;
									horizontalAlignment = alf.TextAlignment.Right;
								}
								else if (stepX < 0 && stepY < 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 + shift;
									horizontalAlignment = alf.TextAlignment.Left;
								}
								else if (stepX < 0 && stepY > 0)
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 - axis.ynp - shift;
									horizontalAlignment = alf.TextAlignment.Right;
								}
								else
								{
									bounds.X = edge [0].X + i * stepX + stepX / 2 + shift;
									horizontalAlignment = alf.TextAlignment.Left;
								}

								bounds.Y = edge [0].Y + i * stepY + stepY / 2 - axis.ynq / 2;
								bounds.Width = axis.ynp;
								bounds.Height = axis.ynq;
							}
						}

						// bounds stays empty when neither placement applied, such as a negative
						// Elevation that fails the above-label test, so no label is drawn.
						if (!bounds.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
							// Write axis label
							DrawRotatedText 
							(
								context,
								Rectangle.Round (bounds),
								text,
								labelStyle.Rotation,
								labelStyle.Font,
								labelStyle.FontColor,
								horizontalAlignment,
								verticalAlignment
							);
					}
			}

			// Ticks come after the labels and receive the crossing offset and the count of values.
			DrawTickMarks (context, axis, crossPosition, axis.ynv.Count);
		}
	}
}
