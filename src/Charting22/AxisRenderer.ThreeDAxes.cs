/*
 * Draws the ticks and labels of chart axes that run along the base edges of a 3-D chart area. Each
 * method gets the corner points from GetBaseCorners and picks a start and an end by plot order. It
 * then walks a float position from one to the other, drawing a tick or a label at each step, until
 * the position leaves the span; a position that rounds to either end still counts as inside. Every
 * method first checks a Config2.FeatureFlags.atbg code: some return when it is true, and others
 * draw only when it is true. DrawValueAxisLabels ends by calling DrawValueAxisTicks.
 * DrawAxisLabels either hands a time-scale axis to DrawDateAxisLabels2, which ends in
 * DrawDateAxisTicks, or ends in DrawMinorTickMarks; both label methods pass the pixel offset of
 * the value-axis crossing to the tick method, which then makes a second pass along the shifted
 * line.
 */
using System;
using System.Collections;
using System.Drawing;
namespace Charting22
{
	internal partial struct AxisRenderer
	{
		/// <summary>
		/// Draws major and minor ticks along a category or date axis in a tilted 3-D view. Nothing
		/// is drawn unless atbg(10344) is true, at least one tick type is set, and IsVisible() holds.
		/// The outer loop makes at most two passes.
		/// </summary>
		private static void DrawAxisTicksRotated(Graphics2.RenderContext context, Charting18.Axis axis, int offset)
		{
			if (Config2.FeatureFlags.atbg(10344))
			{
				ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
				chartArea.GetAxisLayout();
				if ((axis.MajorTickMark == bpl.TickMarkType.None && axis.MinorTickMark == bpl.TickMarkType.None) || !axis.GetAxisLine().IsVisible())
				{
					return;
				}
				PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
				// The angle is the slope of the base edge from corner 0 to corner 1, in radians
				// between 0 and π/2. A vertical edge is given π/2 directly, which avoids dividing
				// by zero. For corners (0,0) and (10,20) the angle is atan(2) ≈ 1.107, which is
				// above π/4, so the ticks below are drawn as horizontal strokes.
				double angle = ((double)array[1].X == (double)array[0].X) ? 1.5707963267948966 : Math.Atan((double)Math.Abs((array[0].Y - array[1].Y) / (array[1].X - array[0].X)));
				// Min and max are truncated to int before they are passed to CountUnitsBetween and
				// AddUnits.
				int max = (int)axis.MaxValue;
				int min = (int)axis.MinValue;
				Units.DateUnit baseUnitScale = axis.BaseUnitScale;
				int count;
				// count is the number of equal slots the edge is split into. Between-categories
				// and data-table layouts get one extra slot. In the other branch a zero count is
				// raised to 1, so the step division below never divides by zero there. Example: if
				// CountUnitsBetween returns 10, the edge gets 11 slots in the first case and 10 in
				// the second.
				if (axis.AxisBetweenCategories || chartArea.IsDataTableShown)
				{
					count = CountUnitsBetween(baseUnitScale, max, min, axis.GetScaleInfo().Uses1900DateSystem()) + 1;
				}
				else
				{
					count = CountUnitsBetween(baseUnitScale, max, min, axis.GetScaleInfo().Uses1900DateSystem());
					if (count == 0)
					{
						count = 1;
					}
				}
				// With a negative elevation and a crossing offset, the corners are moved up by the
				// offset before the first pass and the offset is cleared, so ticks are drawn only
				// on the shifted line. In every other case the loop draws at the base corners
				// first and uses the offset for a second pass at the end.
				if (chartArea.Elevation < 0 && offset > 0)
				{
					array[0].Y -= offset;
					array[1].Y -= offset;
					offset = 0;
				}
				while (true)
				{
					PointF pointF;
					PointF pointF2;
					// A reversed plot order walks from corner 1 back to corner 0, so tick
					// positions are measured from the other end.
					if (!axis.IsPlotOrderReversed)
					{
						pointF = array[0];
						pointF2 = array[1];
					}
					else
					{
						pointF = array[1];
						pointF2 = array[0];
					}
					// Each step covers one base-unit slot along the edge, in both x and y. For
					// corners (0,100) and (110,100) with count 11, stepX is 10 and stepY is 0.
					float stepX = (pointF2.X - pointF.X) / (float)count;
					float stepY = (pointF2.Y - pointF.Y) / (float)count;
					// Coincident corners give a zero step, and the loops would never move, so
					// nothing is drawn.
					if (stepX == 0f && stepY == 0f)
					{
						return;
					}
					float x;
					float y;
					// Above 45 degrees the edge is closer to vertical, so ticks are horizontal
					// strokes on its left or right. Otherwise they are vertical strokes above or
					// below it.
					if (angle > 0.7853981633974483)
					{
						bool drawRight = false;
						bool drawLeft = false;
						switch (axis.MajorTickMark)
						{
						case bpl.TickMarkType.Cross:
							drawRight = true;
							drawLeft = true;
							break;
						case bpl.TickMarkType.Inside:
							// For Inside and Outside the side depends on the rotation. For
							// rotations from 90 up to 225, and from 270 upward, Inside ticks go
							// left and Outside ticks go right; other rotations swap the two. Cross
							// draws both sides, and any other mark type draws neither.
							if (chartArea.Rotation >= 90 && (chartArea.Rotation < 225 || chartArea.Rotation >= 270))
							{
								drawLeft = true;
							}
							else
							{
								drawRight = true;
							}
							break;
						case bpl.TickMarkType.Outside:
							if (chartArea.Rotation >= 90 && (chartArea.Rotation < 225 || chartArea.Rotation >= 270))
							{
								drawRight = true;
							}
							else
							{
								drawLeft = true;
							}
							break;
						}
						x = pointF.X;
						y = pointF.Y;
						// The loop runs while y lies between the two ends, in either direction, or
						// rounds to the same whole pixel as either end. This lets a last tick that
						// is off by float error still be drawn. Every tick loop in this file uses
						// the same test.
						while ((pointF.Y <= y && y <= pointF2.Y) || (pointF.Y >= y && y >= pointF2.Y) || Math.Round((double)y) == Math.Round((double)pointF.Y) || Math.Round((double)y) == Math.Round((double)pointF2.Y))
						{
							if (drawRight)
							{
								// Major ticks here are GetMinTickIndex() long, and the minor loop
								// below uses GetMaxTickIndex().
								axis.GetAxisLine().DrawLine(x, y, x + axis.GetMinTickIndex(), y);
							}
							if (drawLeft)
							{
								axis.GetAxisLine().DrawLine(x - axis.GetMinTickIndex(), y, x, y);
							}
							// The advance is the slot step times the number of base units that one
							// major unit spans when added to the minimum. Example: with a day base
							// unit and a major unit of 7, if CountUnitsBetween returns 7, x and y
							// move seven slots per tick. This loop runs even when no major side is
							// set; it then only advances.
							x += stepX * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
							y += stepY * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
						}
						bool drawMinorRight = false;
						bool drawMinorLeft = false;
						switch (axis.MinorTickMark)
						{
						case bpl.TickMarkType.Cross:
							drawMinorRight = true;
							drawMinorLeft = true;
							break;
						case bpl.TickMarkType.Inside:
							if (chartArea.Rotation >= 90 && (chartArea.Rotation < 225 || chartArea.Rotation >= 270))
							{
								drawMinorLeft = true;
							}
							else
							{
								drawMinorRight = true;
							}
							break;
						case bpl.TickMarkType.Outside:
							if (chartArea.Rotation >= 90 && (chartArea.Rotation < 225 || chartArea.Rotation >= 270))
							{
								drawMinorRight = true;
							}
							else
							{
								drawMinorLeft = true;
							}
							break;
						}
						x = pointF.X;
						y = pointF.Y;
						// Unlike the major loop, this loop is skipped entirely when no minor side
						// is set.
						while ((drawMinorRight || drawMinorLeft) && ((pointF.Y <= y && y <= pointF2.Y) || (pointF.Y >= y && y >= pointF2.Y) || Math.Round((double)y) == Math.Round((double)pointF.Y) || Math.Round((double)y) == Math.Round((double)pointF2.Y)))
						{
							if (drawMinorRight)
							{
								axis.GetAxisLine().DrawLine(x, y, x + axis.GetMaxTickIndex(), y);
							}
							if (drawMinorLeft)
							{
								axis.GetAxisLine().DrawLine(x - axis.GetMaxTickIndex(), y, x, y);
							}
							bool flag5 = axis.GetScaleInfo().Uses1900DateSystem();
							// The minor advance uses the same slot step, scaled by the number of
							// base units that one minor unit spans from the minimum.
							x += stepX * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, flag5), (int)axis.MinValue, flag5);
							y += stepY * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, flag5), (int)axis.MinValue, flag5);
						}
					}
					else
					{
						bool drawAbove = false;
						bool drawBelow = false;
						switch (axis.MajorTickMark)
						{
						case bpl.TickMarkType.Cross:
							drawAbove = true;
							drawBelow = true;
							break;
						case bpl.TickMarkType.Inside:
							// For a flatter edge the side depends on elevation alone. At elevation
							// 0 or above, Inside ticks go above the edge and Outside ticks go
							// below; a negative elevation swaps them.
							if (chartArea.Elevation >= 0)
							{
								drawAbove = true;
							}
							else
							{
								drawBelow = true;
							}
							break;
						case bpl.TickMarkType.Outside:
							if (chartArea.Elevation >= 0)
							{
								drawBelow = true;
							}
							else
							{
								drawAbove = true;
							}
							break;
						}
						x = pointF.X;
						y = pointF.Y;
						// This loop tests x instead of y because the edge here is flatter. y still
						// advances by stepY, so the ticks follow the tilt.
						while ((pointF.X <= x && x <= pointF2.X) || (pointF.X >= x && x >= pointF2.X) || Math.Round((double)x) == Math.Round((double)pointF.X) || Math.Round((double)x) == Math.Round((double)pointF2.X))
						{
							if (drawAbove)
							{
								axis.GetAxisLine().DrawLine(x, y - axis.GetMinTickIndex(), x, y);
							}
							if (drawBelow)
							{
								axis.GetAxisLine().DrawLine(x, y, x, y + axis.GetMinTickIndex());
							}
							x += stepX * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
							y += stepY * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
						}
						bool drawMinorAbove = false;
						bool drawMinorBelow = false;
						switch (axis.MinorTickMark)
						{
						case bpl.TickMarkType.Cross:
							drawMinorAbove = true;
							drawMinorBelow = true;
							break;
						case bpl.TickMarkType.Inside:
							if (chartArea.Elevation >= 0)
							{
								drawMinorAbove = true;
							}
							else
							{
								drawMinorBelow = true;
							}
							break;
						case bpl.TickMarkType.Outside:
							if (chartArea.Elevation >= 0)
							{
								drawMinorBelow = true;
							}
							else
							{
								drawMinorAbove = true;
							}
							break;
						}
						x = pointF.X;
						y = pointF.Y;
						while ((drawMinorAbove || drawMinorBelow) && ((pointF.X <= x && x <= pointF2.X) || (pointF.X >= x && x >= pointF2.X) || Math.Round((double)x) == Math.Round((double)pointF.X) || Math.Round((double)x) == Math.Round((double)pointF2.X)))
						{
							if (drawMinorAbove)
							{
								axis.GetAxisLine().DrawLine(x, y - axis.GetMaxTickIndex(), x, y);
							}
							if (drawMinorBelow)
							{
								axis.GetAxisLine().DrawLine(x, y, x, y + axis.GetMaxTickIndex());
							}
							x += stepX * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
							y += stepY * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
						}
					}
					// With no offset left, the method ends after one pass. Otherwise the corners
					// move up by the offset and the ticks are drawn again along the shifted edge;
					// the offset is cleared so that the next check ends the loop.
					if (offset <= 0)
					{
						return;
					}
					array[0].Y -= offset;
					array[1].Y -= offset;
					offset = 0;
				}
			}
		}
		/// <summary>
		/// Draws the value labels along the horizontal base edge, then the ticks. It returns early
		/// when atbg(10348) is true or IsHidden() holds.
		/// </summary>
		internal static void DrawValueAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis)
		{
			if (Config2.FeatureFlags.atbg(10348))
			{
				return;
			}
			if (axis.GetScaleInfo().GetLayout().IsHidden())
			{
				return;
			}
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			Stacking.ChartType chartType = chartArea.Type;
			chartArea.GetAxisLayout();
			PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
			// aasv receives corner 0 and corner 1 of the base edge before any labels are placed.
			axis.GetAxisLine().aasv(array[0], array[1]);
			bpo.LabelStyle labelStyle = axis.GetTickLabels();
			// The number format and its link flag come from the first point of the first series.
			// When there is no point, text is null and flag is false.
			SeriesModel.Series2 series = chartArea.GetSeriesCollection().GetSeriesAt(0);
			DataPoints2.DataPoint dataPoint = series.GetPoints().GetAt(0);
			string text = (dataPoint != null) ? dataPoint.GetValueNumberFormat() : null;
			bool flag = dataPoint != null && dataPoint.IsValueNumberFormatLinked();
			bool flag2 = false;
			// flag2 turns on data-point formatting. It needs the label style to be linked to its
			// source and a first point to exist.
			if (labelStyle.LinkedSource && dataPoint != null)
			{
				flag2 = true;
			}
			float num = 0f;
			// The top edge of every label sits one major tick length below corner 0, so the labels
			// clear the ticks.
			num = array[0].Y + axis.GetMinTickIndex();
			ArrayList values = axis.gridLines;
			// On a logarithmic axis, max, min and the major unit are converted to log scale.
			// Grid-line entries are compared with them without conversion, so the code treats
			// those entries as log-scale values and converts them back only for the label value.
			double num2 = (axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue);
			double min = (axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue);
			double majorUnit = (axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit);
			for (int i3 = 0; i3 < axis.gridLines.Count; i3++)
			{
				double num3 = (double)axis.gridLines[i3];
				double num4 = (axis.IsLogarithmic ? axis.FromLogScale(num3) : num3);
				// Only entries whose |Subtract| with a neighbour equals majorUnit exactly get a label.
				// Entries 0 and 1 are checked against the next entry, later ones against the
				// previous entry. The comparison is exact on doubles.
				if (i3 - 1 > 0)
				{
					if (Math.Abs(cok.MathHelper.Subtract(num3, Convert.ToDouble(values[i3 - 1]))) != majorUnit)
					{
						continue;
					}
				}
				else if (i3 + 1 < values.Count && Math.Abs(cok.MathHelper.Subtract(num3, Convert.ToDouble(values[i3 + 1]))) != majorUnit)
				{
					continue;
				}
				// The label centre is the entry's fraction of the range times the layout width.
				// Example: min 0, max 100, width 400 and an entry of 25 give 100 pixels. The label
				// goes at corner 0's X plus 100, or at corner 1's X minus 100 when plot order is
				// reversed.
				float num5 = (float)((num3 - min) / (num2 - min) * (double)chartArea.GetAxisLayout().GetWidth());
				num5 = (axis.IsPlotOrderReversed ? (array[1].X - num5) : (array[0].X + num5));
				if (axis.TickLabelPosition != boz.TickLabelPosition.None)
				{
					// For a date scale type, the value is divided by 100 and the format is
					// replaced by the string atbh(245166) returns. This reassigns text, so all
					// later entries also use that format.
					if (Charting6.AxisHelper.IsDateScaleType(chartType))
					{
						num4 /= 100d;
						text = Config2.FeatureFlags.atbh(245166);
					}
					string text2 = "";
					// Values on a non-log axis are scaled by ten to the display unit exponent; an
					// exponent of 3 turns 2.5 into 2500.
					num4 = (axis.IsLogarithmic ? num4 : num4 * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetUnitExponent()));
					Color fontColor = labelStyle.FontColor;
					if (flag2)
					{
						// Linked labels use the data point's format and link flag. Otherwise
						// FormatAxisLabel builds the text, and the colour comes from the result of
						// labelStyle.imethod_0().
						text2 = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), (object)num4, text, flag);
						fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor((object)num4, text, fontColor);
					}
					else
					{
						text2 = FormatAxisLabel(axis, (object)num4);
						fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor((object)num4, labelStyle.imethod_0(), fontColor);
					}
					// The box is layoutX wide and centred on the label position, with its top at
					// num.
					RectangleF rectangle = new RectangleF(num5 - axis.layoutX / 2f, num, axis.layoutX, axis.layoutY);
					int rotation = labelStyle.Rotation;
					Font font = labelStyle.Font;
					Color foreColor = fontColor;
					DrawRotatedText(context, Rectangle.Round(rectangle), text2, rotation, font, foreColor, alf.TextAlignment.Center, alf.TextAlignment.Top);
				}
			}
			// Ticks are drawn after all labels, even when TickLabelPosition is None and no label
			// was drawn.
			DrawValueAxisTicks(context, axis);
		}
		private static void DrawValueAxisTicks(Graphics2.RenderContext context, Charting18.Axis axis)
		{
			// Unlike the labels method, this method draws only when atbg(10352) returns true.
			if (Config2.FeatureFlags.atbg(10352))
			{
				ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
				chartArea.GetAxisLayout();
				if ((axis.MajorTickMark == bpl.TickMarkType.None && axis.MinorTickMark == bpl.TickMarkType.None) || !axis.GetAxisLine().IsVisible())
				{
					return;
				}
				PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
				bool flag = false;
				bool flag2 = false;
				// Inside ticks rise from the edge (y minus the length) and Outside ticks drop
				// below it; Cross draws both.
				switch (axis.MajorTickMark)
				{
				case bpl.TickMarkType.Cross:
					flag = true;
					flag2 = true;
					break;
				case bpl.TickMarkType.Inside:
					flag = true;
					break;
				case bpl.TickMarkType.Outside:
					flag2 = true;
					break;
				}
				PointF pointF;
				PointF pointF2;
				if (!axis.IsPlotOrderReversed)
				{
					pointF = array[0];
					pointF2 = array[1];
				}
				else
				{
					pointF = array[1];
					pointF2 = array[0];
				}
				// num is the number of pixels per value unit along x. Example: an edge 400 pixels
				// wide over a range of 0 to 100 gives 4, so a major unit of 20 moves 80 pixels,
				// and ticks land at 0, 80, up to 400, six in all. When plot order is reversed the
				// difference is negative, and ticks walk leftwards from corner 1.
				float num = (float)((pointF2.X - pointF.X) / (axis.MaxValue - axis.MinValue));
				float num2 = pointF.X;
				// y stays at the start corner's Y, so all ticks sit on one horizontal line even
				// when the corners differ in height.
				float num3 = pointF.Y;
				while ((pointF.X <= num2 && num2 <= pointF2.X) || (pointF.X >= num2 && num2 >= pointF2.X) || Math.Round((double)num2) == Math.Round((double)pointF.X) || Math.Round((double)num2) == Math.Round((double)pointF2.X))
				{
					if (flag)
					{
						axis.GetAxisLine().DrawLine(num2, num3 - axis.GetMinTickIndex(), num2, num3);
					}
					if (flag2)
					{
						axis.GetAxisLine().DrawLine(num2, num3, num2, num3 + axis.GetMinTickIndex());
					}
					num2 += num * (float)axis.MajorUnit;
				}
				flag = false;
				flag2 = false;
				switch (axis.MinorTickMark)
				{
				case bpl.TickMarkType.Cross:
					flag = true;
					flag2 = true;
					break;
				case bpl.TickMarkType.Inside:
					flag = true;
					break;
				case bpl.TickMarkType.Outside:
					flag2 = true;
					break;
				}
				num2 = pointF.X;
				num3 = pointF.Y;
				// The minor loop walks even when no minor side is set; it then only advances.
				while ((pointF.X <= num2 && num2 <= pointF2.X) || (pointF.X >= num2 && num2 >= pointF2.X) || Math.Round((double)num2) == Math.Round((double)pointF.X) || Math.Round((double)num2) == Math.Round((double)pointF2.X))
				{
					if (flag)
					{
						axis.GetAxisLine().DrawLine(num2, num3 - axis.GetMaxTickIndex(), num2, num3);
					}
					if (flag2)
					{
						axis.GetAxisLine().DrawLine(num2, num3, num2, num3 + axis.GetMaxTickIndex());
					}
					num2 += num * (float)axis.MinorUnit;
				}
			}
		}
		internal static void DrawAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis, int i, Rectangle gr)
		{
			if (Config2.FeatureFlags.atbg(10356))
			{
				return;
			}
			// After atbg(10356) and the hidden-layout check, a time-scale axis is handed to
			// DrawDateAxisLabels2, and nothing else in this method runs.
			if (axis.GetScaleInfo().GetLayout().IsHidden())
			{
				return;
			}
			if (axis.CategoryType == Categories.AxisCategoryType.TimeScale)
			{
				DrawDateAxisLabels2(context, axis);
				return;
			}
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			chartArea.GetAxisLayout();
			PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
			Charting23.ChartRenderer.GetAxisAnchorPoint(chartArea);
			double crossOffset;
			// crossOffset is the distance in value units from the value axis's starting end to its
			// CrossAt point. It is measured from the maximum when that axis is reversed.
			if (chartArea.GetValueAxis().IsPlotOrderReversed)
			{
				crossOffset = chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().CrossAt;
			}
			else
			{
				crossOffset = chartArea.GetValueAxis().CrossAt - chartArea.GetValueAxis().MinValue;
			}
			// The distance is scaled to pixels and truncated. Example: a 0 to 100 value axis
			// crossing at 25 over a width of 400 gives 100. A crossing at the starting end gives
			// 0, which skips the extra line below and the second tick pass.
			int num = (int)(crossOffset / (chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().MinValue) * (double)chartArea.GetAxisLayout().GetWidth());
			if (num != 0)
			{
				axis.GetAxisLine().DrawLine(array[0].X + num, array[0].Y, array[0].X + num, array[0].Y - chartArea.GetAxisLayout().GetHeight());
			}
			// The line at corner 0 is drawn only at elevation 0 or above.
			if (chartArea.Elevation >= 0)
			{
				axis.GetAxisLine().DrawLine(array[0].X, array[0].Y, array[0].X, array[0].Y - chartArea.GetAxisLayout().GetHeight());
			}
			// NextToAxis moves the label column to the crossing line; every other position keeps
			// it at corner 0.
			if (axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis)
			{
				array[0].X += num;
			}
			float num3 = 0f;
			float num4 = axis.GetTickLabels().GetOffsetPixels();
			// When labels are shown, the gap from the edge grows by both tick lengths so the
			// labels clear major and minor ticks.
			if (axis.TickLabelPosition != boz.TickLabelPosition.None)
			{
				num4 += axis.GetMinTickIndex() + axis.GetMaxTickIndex();
			}
			alf.TextAlignment left = alf.TextAlignment.Right;
			// Labels sit to the left of the edge and are right-aligned. Their box is layoutHeight
			// wide and ends num4 pixels before the edge.
			num3 = array[0].X - axis.layoutHeight - num4;
			// num5 is the height of one category band, and there are i bands in all.
			float num5 = chartArea.GetAxisLayout().GetHeight() / i;
			bpo.LabelStyle labelStyle = axis.GetTickLabels();
			ArrayList labelItems = axis.GetScaleInfo().GetSeriesCollection().GetCategoryValues();
			bool flag = false;
			if (labelStyle.LinkedSource && labelItems.Count > 0)
			{
				flag = true;
			}
			for (int j = 0; j < i; j++)
			{
				// Each label is centred in its band. Example: a height of 200 with i = 4 gives
				// 50-pixel bands, so j = 1 is centred 75 pixels up from corner 0, or 75 pixels
				// down from the top when plot order is reversed. The box top is half of
				// layoutWidth above that centre.
				double num6 = (double)j * (double)num5;
				num6 += num5 / 2f;
				float num7;
				if (axis.IsPlotOrderReversed)
				{
					num7 = (float)(array[0].Y - chartArea.GetAxisLayout().GetHeight() + num6) - axis.layoutWidth / 2f;
				}
				else
				{
					num7 = (float)(array[0].Y - num6) - axis.layoutWidth / 2f;
				}
				// Only every TickLabelSpacing-th category gets a label, and only when a grid-line
				// entry exists at that index.
				if (axis.TickLabelPosition != boz.TickLabelPosition.None && j % axis.TickLabelSpacing == 0 && j < axis.gridLines.Count)
				{
					string text = "";
					Color fontColor = labelStyle.FontColor;
					if (!flag)
					{
						text = FormatAxisLabel(axis, axis.gridLines[j]);
						fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[j], labelStyle.imethod_0(), fontColor);
					}
					else
					{
						string text2 = "";
						bool visible = false;
						// Linked labels take their text and visibility from the matching category
						// item. Past the end of the items they get empty text and false.
						text2 = ((j < labelItems.Count) ? ((Charting.LabelItems.LabelItem)labelItems[j]).GetText() : "");
						visible = (j < labelItems.Count) ? ((Charting.LabelItems.LabelItem)labelItems[j]).GetVisible() : false;
						text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[j], text2, visible);
						fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[j], text2, fontColor);
					}
					RectangleF rectangle = new RectangleF(num3, num7, axis.layoutHeight, axis.layoutWidth);
					int rotation = labelStyle.Rotation;
					Font font = labelStyle.Font;
					Color foreColor = fontColor;
					alf.TextAlignment bottom = alf.TextAlignment.Center;
					DrawRotatedText(context, Rectangle.Round(rectangle), text, rotation, font, foreColor, left, bottom);
				}
			}
			// The crossing offset and the category count are passed on, so the ticks are spaced by
			// band and drawn a second time at the crossing line.
			DrawMinorTickMarks(context, axis, num, i);
			ArrayList[] arrayList = chartArea.GetSeriesCollection().GetPrimaryLevels();
			// Multi-level labels are drawn only when primary levels exist, category items exist
			// and labels are shown.
			if (arrayList != null && arrayList.Length > 0 && labelItems.Count > 0 && axis.TickLabelPosition != boz.TickLabelPosition.None)
			{
				IList list = arrayList[0];
				Charting.LabelItems.LabelItem labelItem = (Charting.LabelItems.LabelItem)list[0];
				string text3 = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), labelItem.GetValue(), labelItem.GetText(), labelItem.GetVisible());
				ced.TextMeasurer.MeasureRotated(axis.GetScaleInfo().imethod_0(), text3, 0, labelStyle.Font, new SizeF((float)gr.Width, (float)gr.Height), alf.TextAlignment.Center, alf.TextAlignment.Center);
				float num8 = 0f;
				// num8 is where the bands start: corner 0's Y normally, or the top of the layout
				// when plot order is reversed.
				if (!axis.IsPlotOrderReversed)
				{
					num8 = array[0].Y;
				}
				else
				{
					num8 = array[0].Y - chartArea.GetAxisLayout().GetHeight();
				}
				// Each level moves the start left by one more gap. With 2 levels, the start is
				// three gaps plus layoutX to the left of corner 0.
				num3 = array[0].X - num4 * (arrayList.Length + 1) - axis.layoutX;
				float x = array[0].X;
				DrawSeriesLabels(context, arrayList, true, axis, labelStyle, num5, gr, num4, x, num3, num8);
			}
		}
		private static void DrawDateAxisLabels2(Graphics2.RenderContext context, Charting18.Axis axis)
		{
			if (Config2.FeatureFlags.atbg(10360))
			{
				// This method draws only when atbg(10360) returns true. The crossing line and the
				// corner line are drawn the same way as in DrawAxisLabels.
				ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
				ayc.AxisLayout layout = chartArea.GetAxisLayout();
				PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
				Charting23.ChartRenderer.GetAxisAnchorPoint(chartArea);
				double crossOffset;
				if (chartArea.GetValueAxis().IsPlotOrderReversed)
				{
					crossOffset = chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().CrossAt;
				}
				else
				{
					crossOffset = chartArea.GetValueAxis().CrossAt - chartArea.GetValueAxis().MinValue;
				}
				int num = (int)(crossOffset / (chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().MinValue) * (double)chartArea.GetAxisLayout().GetWidth());
				if (num != 0)
				{
					axis.GetAxisLine().DrawLine(array[0].X + num, array[0].Y, array[0].X + num, array[0].Y - chartArea.GetAxisLayout().GetHeight());
				}
				if (chartArea.Elevation >= 0)
				{
					axis.GetAxisLine().DrawLine(array[0].X, array[0].Y, array[0].X, array[0].Y - chartArea.GetAxisLayout().GetHeight());
				}
				if (axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis)
				{
					array[0].X += num;
				}
				ArrayList values = axis.gridLines;
				float num3 = 0f;
				float num4 = axis.GetTickLabels().GetOffsetPixels();
				float halfHeight = axis.layoutY / 2f;
				alf.TextAlignment left = alf.TextAlignment.Right;
				// The label box is layoutX wide. Unlike DrawAxisLabels, tick lengths are not added
				// to the gap.
				num3 = array[0].X - axis.layoutX - num4;
				bpo.LabelStyle labelStyle = axis.GetTickLabels();
				ArrayList labelItems = axis.GetScaleInfo().GetSeriesCollection().GetCategoryValues();
				bool flag = false;
				if (labelStyle.LinkedSource && labelItems.Count > 0)
				{
					flag = true;
				}
				int max = (int)axis.MaxValue;
				int min = (int)axis.MinValue;
				Units.DateUnit baseUnitScale = axis.BaseUnitScale;
				// Bands here are counted in base units, not grid entries: the height is split into
				// the unit count plus one. Example: if CountUnitsBetween returns 9 for the range,
				// a height of 200 gives 20-pixel bands.
				int unitCount = CountUnitsBetween(baseUnitScale, max, min, axis.GetScaleInfo().Uses1900DateSystem()) + 1;
				float num5 = layout.GetHeight() / unitCount;
				for (int j = 0; j < values.Count; j++)
				{
					int value = Convert.ToInt32(axis.gridLines[j]);
					// Each entry is placed by how many base units it lies from the minimum. With
					// 20-pixel bands, an entry 3 units from the minimum is centred 70 pixels from
					// the start end.
					int unitIndex = CountUnitsBetween(baseUnitScale, value, min, axis.GetScaleInfo().Uses1900DateSystem());
					float num6 = (float)(num5 * unitIndex);
					num6 += num5 / 2f;
					float num7;
					if (axis.IsPlotOrderReversed)
					{
						num7 = (float)(array[0].Y - chartArea.GetAxisLayout().GetHeight() + num6);
					}
					else
					{
						num7 = (float)(array[0].Y - num6);
					}
					if (axis.TickLabelPosition != boz.TickLabelPosition.None && j % axis.TickLabelSpacing == 0 && j < axis.gridLines.Count)
					{
						string text = "";
						Color fontColor = labelStyle.FontColor;
						if (!flag)
						{
							text = FormatAxisLabel(axis, axis.gridLines[j]);
							fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[j], labelStyle.imethod_0(), fontColor);
						}
						else
						{
							string text2 = "";
							bool visible = false;
							text2 = ((j < labelItems.Count) ? ((Charting.LabelItems.LabelItem)labelItems[j]).GetText() : "");
							visible = (j < labelItems.Count) ? ((Charting.LabelItems.LabelItem)labelItems[j]).GetVisible() : false;
							text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[j], text2, visible);
							fontColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[j], text2, fontColor);
						}
						// The box is centred vertically on the band centre, using half of layoutY.
						RectangleF rectangle = new RectangleF(num3, num7 - halfHeight, axis.layoutX, axis.layoutY);
						int rotation = labelStyle.Rotation;
						Font font = labelStyle.Font;
						Color foreColor = fontColor;
						DrawRotatedText(context, Rectangle.Round(rectangle), text, rotation, font, foreColor, left, alf.TextAlignment.Center);
					}
				}
				// num is passed as the crossing offset for the second tick pass.
				DrawDateAxisTicks(context, num, axis);
			}
		}
		private static void DrawMinorTickMarks(Graphics2.RenderContext context, Charting18.Axis axis, int offset, int count)
		{
			if (Config2.FeatureFlags.atbg(10364))
			{
				return;
			}
			// This method draws both major and minor ticks, along the vertical edge at corner 0's
			// X.
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			ayc.AxisLayout layout = chartArea.GetAxisLayout();
			if ((axis.MajorTickMark == bpl.TickMarkType.None && axis.MinorTickMark == bpl.TickMarkType.None) || !axis.GetAxisLine().IsVisible())
			{
				return;
			}
			PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
			while (true)
			{
				bool drawRight = false;
				bool drawLeft = false;
				switch (axis.MajorTickMark)
				{
				case bpl.TickMarkType.Cross:
					drawRight = true;
					drawLeft = true;
					break;
				case bpl.TickMarkType.Inside:
					drawRight = true;
					break;
				case bpl.TickMarkType.Outside:
					drawLeft = true;
					break;
				}
				bool drawMinorRight = false;
				bool drawMinorLeft = false;
				switch (axis.MinorTickMark)
				{
				case bpl.TickMarkType.Cross:
					drawMinorRight = true;
					drawMinorLeft = true;
					break;
				case bpl.TickMarkType.Inside:
					drawMinorRight = true;
					break;
				case bpl.TickMarkType.Outside:
					drawMinorLeft = true;
					break;
				}
				PointF pointF;
				PointF pointF2;
				// The vertical edge runs from corner 0 up by the layout height. A reversed plot
				// order starts at the top and walks down.
				if (axis.IsPlotOrderReversed)
				{
					pointF = new PointF(array[0].X, array[0].Y - layout.GetHeight());
					pointF2 = new PointF(array[0].X, array[0].Y);
				}
				else
				{
					pointF = new PointF(array[0].X, array[0].Y);
					pointF2 = new PointF(array[0].X, array[0].Y - layout.GetHeight());
				}
				// step is one category band, and it is negative when walking up. Example: a
				// 200-pixel edge from Y 300 to Y 100 with count 4 gives a step of -50.
				float step = (pointF2.Y - pointF.Y) / count;
				// Coincident ends give a zero step, and the loop would never move, so nothing is
				// drawn.
				if (step == 0f)
				{
					return;
				}
				float x = pointF.X;
				float y = pointF.Y;
				while ((pointF.Y <= y && y <= pointF2.Y) || (pointF.Y >= y && y >= pointF2.Y) || Math.Round((double)y) == Math.Round((double)pointF.Y) || Math.Round((double)y) == Math.Round((double)pointF2.Y))
				{
					if (drawRight)
					{
						// In this method major and minor ticks both use GetMinTickIndex() as their
						// length.
						axis.GetAxisLine().DrawLine(x, y, x + axis.GetMinTickIndex(), y);
					}
					if (drawLeft)
					{
						axis.GetAxisLine().DrawLine(x - axis.GetMinTickIndex(), y, x, y);
					}
					// Each minor tick sits half a spacing back from the current major tick.
					// Continuing the example with TickMarkSpacing 1: majors are drawn at 300, 250,
					// 200, 150 and 100, and the midpoints are y + 25. So 325 fails the range test
					// and is skipped, and 275 down to 125 are drawn.
					float middle = y - axis.TickMarkSpacing * step / 2f;
					if ((pointF.Y <= middle && middle <= pointF2.Y) || (pointF.Y >= middle && middle >= pointF2.Y) || Math.Round((double)middle) == Math.Round((double)pointF.Y) || Math.Round((double)middle) == Math.Round((double)pointF2.Y))
					{
						if (drawMinorRight)
						{
							axis.GetAxisLine().DrawLine(x, middle, x + axis.GetMinTickIndex(), middle);
						}
						if (drawMinorLeft)
						{
							axis.GetAxisLine().DrawLine(x - axis.GetMinTickIndex(), middle, x, middle);
						}
					}
					// y advances by TickMarkSpacing bands for each major tick.
					y += axis.TickMarkSpacing * step;
				}
				// After the loop, one more midpoint is tried, half a spacing back from the
				// position that ended the loop. In the example -50 is greater than -200, so 75 is
				// tested, and it is skipped as out of range.
				if (axis.TickMarkSpacing * step > pointF2.Y - pointF.Y)
				{
					float last = y - axis.TickMarkSpacing * step / 2f;
					if ((pointF.Y <= last && last <= pointF2.Y) || (pointF.Y >= last && last >= pointF2.Y) || Math.Round((double)last) == Math.Round((double)pointF.Y) || Math.Round((double)last) == Math.Round((double)pointF2.Y))
					{
						if (drawMinorRight)
						{
							axis.GetAxisLine().DrawLine(x, last, x + axis.GetMinTickIndex(), last);
						}
						if (drawMinorLeft)
						{
							axis.GetAxisLine().DrawLine(x - axis.GetMinTickIndex(), last, x, last);
						}
					}
				}
				// With an offset, corner 0 moves right by it and the ticks are drawn again along
				// the crossing line. The cleared offset ends the loop after that pass.
				if (offset <= 0)
				{
					return;
				}
				array[0].X += offset;
				offset = 0;
			}
		}
		private static void DrawDateAxisTicks(Graphics2.RenderContext context, int offset, Charting18.Axis axis)
		{
			if (Config2.FeatureFlags.atbg(10368))
			{
				return;
			}
			// After atbg(10368), nothing is drawn when both mark types are None or the axis line
			// is not visible.
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			ayc.AxisLayout layout = chartArea.GetAxisLayout();
			if ((axis.MajorTickMark == bpl.TickMarkType.None && axis.MinorTickMark == bpl.TickMarkType.None) || !axis.GetAxisLine().IsVisible())
			{
				return;
			}
			PointF[] array = Charting23.ChartRenderer.GetBaseCorners(chartArea);
			while (true)
			{
				bool drawRight = false;
				bool drawLeft = false;
				switch (axis.MajorTickMark)
				{
				case bpl.TickMarkType.Cross:
					drawRight = true;
					drawLeft = true;
					break;
				case bpl.TickMarkType.Inside:
					drawRight = true;
					break;
				case bpl.TickMarkType.Outside:
					drawLeft = true;
					break;
				}
				PointF pointF;
				PointF pointF2;
				if (axis.IsPlotOrderReversed)
				{
					pointF = new PointF(array[0].X, array[0].Y - layout.GetHeight());
					pointF2 = new PointF(array[0].X, array[0].Y);
				}
				else
				{
					pointF = new PointF(array[0].X, array[0].Y);
					pointF2 = new PointF(array[0].X, array[0].Y - layout.GetHeight());
				}
				Units.DateUnit baseUnitScale = axis.BaseUnitScale;
				double num6;
				// For a time-scale axis of axis type 0, the edge is split into the base-unit count
				// plus one, the same bands DrawDateAxisLabels2 uses. Otherwise there is one slot
				// per value unit.
				if ((int)axis.GetAxisType() == 0 && axis.CategoryType == Categories.AxisCategoryType.TimeScale)
				{
					num6 = (double)(CountUnitsBetween(baseUnitScale, (int)axis.MaxValue, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()) + 1);
				}
				else
				{
					num6 = axis.MaxValue - axis.MinValue;
				}
				// num3 is the number of pixels per slot, and it is negative when walking up from
				// corner 0.
				float num3 = (float)((double)(pointF2.Y - pointF.Y) / num6);
				// Coincident ends give a zero step, and the loops would never move, so nothing is
				// drawn.
				if (num3 == 0f)
				{
					return;
				}
				float num4 = pointF.X;
				float num5 = pointF.Y;
				while ((pointF.Y <= num5 && num5 <= pointF2.Y) || (pointF.Y >= num5 && num5 >= pointF2.Y) || Math.Round((double)num5) == Math.Round((double)pointF.Y) || Math.Round((double)num5) == Math.Round((double)pointF2.Y))
				{
					if (drawRight)
					{
						axis.GetAxisLine().DrawLine(num4, num5, num4 + axis.GetMinTickIndex(), num5);
					}
					if (drawLeft)
					{
						axis.GetAxisLine().DrawLine(num4 - axis.GetMinTickIndex(), num5, num4, num5);
					}
					// Major ticks advance by the slot size times the base units in one major unit
					// from the minimum. x stays fixed, so the ticks stay on one vertical line.
					num5 += num3 * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
				}
				bool drawMinorRight = false;
				bool drawMinorLeft = false;
				switch (axis.MinorTickMark)
				{
				case bpl.TickMarkType.Cross:
					drawMinorRight = true;
					drawMinorLeft = true;
					break;
				case bpl.TickMarkType.Inside:
					drawMinorRight = true;
					break;
				case bpl.TickMarkType.Outside:
					drawMinorLeft = true;
					break;
				}
				num4 = pointF.X;
				num5 = pointF.Y;
				// The minor loop is skipped when no minor side is set, and it draws
				// GetMaxTickIndex()-long ticks.
				while ((drawMinorRight || drawMinorLeft) && ((pointF.Y <= num5 && num5 <= pointF2.Y) || (pointF.Y >= num5 && num5 >= pointF2.Y) || Math.Round((double)num5) == Math.Round((double)pointF.Y) || Math.Round((double)num5) == Math.Round((double)pointF2.Y)))
				{
					if (drawMinorRight)
					{
						axis.GetAxisLine().DrawLine(num4, num5, num4 + axis.GetMaxTickIndex(), num5);
					}
					if (drawMinorLeft)
					{
						axis.GetAxisLine().DrawLine(num4 - axis.GetMaxTickIndex(), num5, num4, num5);
					}
					num5 += num3 * (float)CountUnitsBetween(baseUnitScale, AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)axis.MinorUnit, (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem()), (int)axis.MinValue, axis.GetScaleInfo().Uses1900DateSystem());
				}
				// With an offset, the ticks are drawn a second time at corner 0's X plus the
				// offset. The offset is then cleared, which ends the loop.
				if (offset <= 0)
				{
					return;
				}
				array[0].X += offset;
				offset = 0;
			}
		}
	}
}
