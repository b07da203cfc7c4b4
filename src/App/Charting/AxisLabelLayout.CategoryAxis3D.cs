/*
 * Computes where the tick labels and tick marks of a 3D chart area's axes go, and draws them.
 * CalculateLabelBounds repeats the label placement arithmetic of the drawing methods without
 * drawing anything and returns the union of the label boxes. DrawCategoryAxis and DrawSeriesLabels
 * share one scheme: take the wall's two corner points, lift them to the value axis crossing when
 * labels are Low, split that edge into equal steps and place each label by the edge's slope.
 * DrawCategoryAxis hands time-scale axes to DrawSeriesLabels. DrawAxisLabels places each value
 * label by its share of the plot height, draws a major tick per label through DrawMajorTicks and
 * finishes with DrawMinorTicks. DrawAxisLabels, DrawCategoryAxis, DrawSeriesLabels and
 * DrawMinorTicks only act when FeatureFlags.atbg returns true for their argument, while
 * DrawMajorTicks returns when it does.
 */
using System;
using System.Collections;
using System.Drawing;
using acj;
using age;
using alf;
using App.Charts.Labels;
using ato;
using bgq;
using boz;
using bpl;
using Categories;
using cfk;
using Charting.Layout;
using Charting.Lines;
using Charting11;
using ckl;
using Config2;
using Graphics2;
using l;
using Stacking;
using TextMeasurement;
using Units;
using wg;

namespace App.Charting
{
	internal partial struct AxisLabelLayout
	{
		/// <summary>
		/// Returns the smallest integer rectangle that covers every label box the axis would get,
		/// or Rectangle.Empty when no box qualifies. For a time-scale category axis it also sets
		/// TickLabelSpacing to 1 and calls imethod_2(false) on the axis itself, so the call changes
		/// the axis and is not read-only. Boxes here are ynp wide and ynq tall.
		/// </summary>
		internal static Rectangle CalculateLabelBounds(RenderContext context, Axis axis, int categoryCount, bool vertical)
		{
			// Clone makes a shallow copy of the list. For a non-category axis its count sets the
			// number of steps, and in every case it sets the number of label slots the loop
			// visits.
			ArrayList values = (ArrayList)axis.ynv.Clone();
			ChartArea area = axis.GetChartArea();
			area.GetPlotLayout();
			bool isCategoryAxis = true;
			PointF[] points;
			// Axis type 0 counts as the category axis and uses the wall corners. Any other type
			// uses the floor edge and is laid out as a plain list of values.
			if ((int)axis.GetAxisType() == 0)
			{
				points = ChartLayoutHelper.GetWallCorners(area);
			}
			else
			{
				points = ChartLayoutHelper.GetFloorEdge(area);
				isCategoryAxis = false;
			}
			bool isTimeScale = false;
			if (isCategoryAxis && axis.CategoryType == AxisCategoryType.TimeScale)
			{
				isTimeScale = true;
				axis.imethod_2(false);
				axis.TickLabelSpacing = 1;
			}
			Axis valueAxis = area.GetPrimaryValueAxis();
			double maxValue = valueAxis.GetScaledMax();
			double minValue = valueAxis.GetScaledMin();
			double crossAt = valueAxis.GetScaledCrossAt();
			// The exact equality test uses the raw MinValue and CrossAt, not the scaled values.
			// When it holds, labels are not placed for negative elevation.
			bool crossesAtMinimum = false;
			if (valueAxis.MinValue == valueAxis.CrossAt)
			{
				crossesAtMinimum = true;
			}
			// crossAt becomes the distance from the plotted bottom to the crossing: measured from
			// max when reversed, from min otherwise. Example: min 0, max 100, cross 25, plot
			// height 200 gives crossOffset 50, or 150 when reversed, and the int cast truncates.
			if (valueAxis.IsPlotOrderReversed)
			{
				crossAt = maxValue - crossAt;
			}
			else
			{
				crossAt -= minValue;
			}
			int crossOffset = (int)(crossAt / (maxValue - minValue) * area.GetPlotLayout().GetPlotHeight());
			// With Low labels both edge points are raised by crossOffset pixels, since screen Y
			// grows downward, so labels follow the crossing line rather than the wall's lower
			// edge.
			if (axis.TickLabelPosition == TickLabelPosition.Low)
			{
				points[0].Y -= crossOffset;
				points[1].Y -= crossOffset;
			}
			area.GetSeriesCollection();
			axis.GetTickLabelStyle();
			area.GetSeriesCollection().GetFirstGroup();
			area.GetSeriesCollection().GetGroupLists();
			float labelOffset = axis.GetTickLabelStyle().GetOffsetPixels();
			// When betweenCategories is true, labels are centred inside each slot. Otherwise they
			// sit on slot boundaries, which is why the slot count below drops by one.
			bool betweenCategories = axis.AxisBetweenCategories || area.IsDataTableShown;
			int divisions = 0;
			if (isCategoryAxis)
			{
				if (isTimeScale)
				{
					// GetUnitDifference counts base units between the category axis bounds.
					// Example: 5 units apart gives 6 slots between categories and 5 on ticks. A
					// zero result is raised to 1 so the step division stays finite.
					int maxDate = (int)area.GetPrimaryCategoryAxis().MaxValue;
					int minDate = (int)area.GetPrimaryCategoryAxis().MinValue;
					DateUnit baseUnit = axis.BaseUnitScale;
					if (betweenCategories)
					{
						divisions = GetUnitDifference(baseUnit, maxDate, minDate, axis.GetChartArea().vmethod_0()) + 1;
					}
					else
					{
						divisions = GetUnitDifference(baseUnit, maxDate, minDate, axis.GetChartArea().vmethod_0());
						if (divisions == 0)
						{
							divisions = 1;
						}
					}
				}
				else if (betweenCategories)
				{
					divisions = categoryCount;
				}
				else
				{
					// Example: 4 categories on ticks give 3 gaps. A single category would give 0,
					// so it is raised to 1.
					divisions = categoryCount - 1;
					if (divisions == 0)
					{
						divisions = 1;
					}
				}
			}
			else
			{
				divisions = values.Count;
			}
			// Per-slot step along the edge. Example: corners at X 100 and 400 with 6 divisions
			// give stepX 50.
			float stepX = (points[1].X - points[0].X) / divisions;
			float stepY = (points[1].Y - points[0].Y) / divisions;
			if (isCategoryAxis)
			{
				// A vertical category axis steps straight down by an equal share of the plot
				// height, with no sideways movement.
				if (vertical)
				{
					stepX = 0f;
					stepY = (float)(area.GetPlotLayout().GetPlotHeight() / divisions);
				}
			}
			// A vertical edge keeps π/2 and avoids dividing by zero. Otherwise the angle is the
			// arctangent of the absolute slope.
			double angle = 1.5707963267948966;
			if (points[1].X != points[0].X)
			{
				angle = Math.Atan(Math.Abs((double)((points[0].Y - points[1].Y) / (points[1].X - points[0].X))));
			}
			// Edges at or below ChartMath.zco degrees count as shallow: those labels go under or
			// over the edge point, while steeper edges put them beside it.
			int angleDegrees = ChartMath.RoundToInt(angle * 180.0 / 3.1415926535897931);
			bool isShallow = false;
			if (angleDegrees <= ChartMath.zco)
			{
				isShallow = true;
			}
			ArrayList labelBounds = new ArrayList();
			for (int i = 0; i < values.Count; i++)
			{
				int index = i;
				// index only mirrors i for the spacing test. Positions still use i. Example: 10
				// values, spacing 2, reversed: i 0 maps to index 9 and is skipped.
				if (axis.IsPlotOrderReversed)
				{
					index = values.Count - 1 - i;
				}
				if (axis.TickLabelPosition == TickLabelPosition.None || index % axis.TickLabelSpacing != 0)
				{
					continue;
				}
				RectangleF labelRect = RectangleF.Empty;
				// Labels are placed only when elevation is not negative, or when it is negative,
				// the value axis does not cross at its minimum and labels are Low. Any other case
				// leaves the box empty, and it is dropped below.
				if (area.Elevation >= 0)
				{
					if (points[0].Y == points[1].Y)
					{
						// Flat edge: the box is centred on slot i. Example: X 100, stepX 50, i 2,
						// ynp 40 gives 100 + 100 + 25 − 20 = 205.
						labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
						labelRect.Y = points[0].Y + labelOffset;
						// On ticks the box moves back half a step so it centres on the boundary.
						// In the example above, X goes from 205 to 180.
						if (!betweenCategories)
						{
							labelRect.X -= stepX / 2f;
						}
						labelRect.Width = axis.ynp;
						labelRect.Height = axis.ynq;
					}
					else
					{
						if (isShallow)
						{
							labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
							labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
							labelRect.Y += labelOffset;
							labelRect.Width = axis.ynp;
							labelRect.Height = axis.ynq;
						}
						else
						{
							// The horizontal gap is ynq/2 divided by tan(angle) plus labelOffset
							// divided by sin(angle). Example: 45°, ynq 20 and offset 5 give 10 +
							// about 7.07, about 17.07.
							float distance = (float)(axis.ynq / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
							// The sign pair of the two steps picks the side. When both are
							// positive or both are negative, the box ends the gap distance left of
							// the point. When the signs differ, or a step is zero, the box starts
							// the gap distance to its right.
							if (stepX > 0f && stepY > 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
							}
							else if (stepX < 0f && stepY > 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
							}
							else if (stepX < 0f && stepY < 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
							}
							else
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
							}
							labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynq / 2f;
							labelRect.Width = axis.ynp;
							labelRect.Height = axis.ynq;
						}
						// On ticks both coordinates move back half a step along the edge, onto the
						// boundary.
						if (!betweenCategories)
						{
							labelRect.X -= stepX / 2f;
							labelRect.Y -= stepY / 2f;
						}
					}
				}
				else if (area.Elevation < 0 && !crossesAtMinimum && axis.TickLabelPosition == TickLabelPosition.Low)
				{
					// With negative elevation the box sits above the edge point, so ynq and the
					// offset are subtracted from Y. On slanted edges the side rule is mirrored
					// from the branch above.
					if (points[0].Y == points[1].Y)
					{
						labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
						labelRect.Y = points[0].Y - axis.ynq - labelOffset;
						if (!betweenCategories)
						{
							labelRect.X -= stepX / 2f;
						}
						labelRect.Width = axis.ynp;
						labelRect.Height = axis.ynq;
					}
					else
					{
						if (isShallow)
						{
							labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
							labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
							labelRect.Y -= labelOffset;
							labelRect.Y -= axis.ynq;
							labelRect.Width = axis.ynp;
							labelRect.Height = axis.ynq;
						}
						else
						{
							float distance = (float)(axis.ynq / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
							if (stepX > 0f && stepY < 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
							}
							else if (stepX < 0f && stepY < 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
							}
							else if (stepX < 0f && stepY > 0f)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
							}
							else
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
							}
							labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynq / 2f;
							labelRect.Width = axis.ynp;
							labelRect.Height = axis.ynq;
						}
						if (!betweenCategories)
						{
							labelRect.X -= stepX / 2f;
							labelRect.Y -= stepY / 2f;
						}
					}
				}
				// Boxes left empty by the unplaced elevation case, or sized to zero, are not
				// collected.
				if (!labelRect.IsEmpty && labelRect.Width > 0f && labelRect.Height > 0f)
				{
					labelBounds.Add(labelRect);
				}
			}
			// Builds the union box by box. Example: (10,5,20,10) then (40,8,20,10): Right 60
			// exceeds 30, so the width grows by 30 to 50; Bottom 18 exceeds 15, so the height
			// grows by 3 to 13; the result is (10,5,50,13). Float edges are truncated to int.
			Rectangle result = Rectangle.Empty;
			for (int j = 0; j < labelBounds.Count; j++)
			{
				RectangleF label = (RectangleF)labelBounds[j];
				if (result.IsEmpty)
				{
					result = new Rectangle((int)label.X, (int)label.Y, (int)label.Width, (int)label.Height);
				}
				else
				{
					// Left and top are widened first, by moving X or Y and enlarging the size by
					// the same amount, so Right and Bottom stay put before they are compared.
					if (label.X < result.X)
					{
						result.Width += (int)(result.X - label.X);
						result.X = (int)label.X;
					}
					if (label.Y < result.Y)
					{
						result.Height += (int)(result.Y - label.Y);
						result.Y = (int)label.Y;
					}
					if (label.Right > result.Right)
					{
						result.Width += (int)(label.Right - result.Right);
					}
					if (label.Bottom > result.Bottom)
					{
						result.Height += (int)(label.Bottom - result.Bottom);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Draws the vertical value axis line from the label anchor up by the plot height. For each
		/// value that passes the major-unit filter it draws a label and a major tick, and it ends
		/// with the minor ticks. It returns without drawing when the plot area's yrd() is true.
		/// </summary>
		internal static void DrawAxisLabels(RenderContext context, Axis axis)
		{
			if (FeatureFlags.atbg(8648))
			{
				if (axis.GetChartArea().GetPlotArea().yrd())
				{
					return;
				}
				ChartArea area = axis.GetChartArea();
				ChartType chartType = area.Type;
				Extent extent = area.GetPlotLayout();
				PointF anchor = ChartLayoutHelper.GetLabelAnchor(area);
				LineHelper.DrawLine(context, anchor.X, anchor.Y, anchor.X, anchor.Y - extent.GetPlotHeight(), axis.GetAxisLine());
				LabelStyle style = axis.GetTickLabelStyle();
				ChartSeries series = area.GetSeriesCollection().SeriesAt(0);
				DataPoint point = series.GetPoints().GetPoint(0);
				// The number format, and whether it is linked, come from the first point of the
				// first series. With no such point, format is null and useLinkedFormat stays
				// false.
				string format = (point != null) ? point.vmethod_6() : null;
				bool formatVisible = (point != null) ? point.IsNumberFormatLinked() : false;
				bool useLinkedFormat = false;
				if (style.LinkedSource && point != null)
				{
					useLinkedFormat = true;
				}
				float labelX = 0f;
				TextAlignment horizontalAlignment = TextAlignment.Right;
				// An anchor right of the plot puts labels to its right, left-aligned, past the
				// major tick. Otherwise the box ends at the tick. Example: anchor X 50, ynp 40,
				// tick length 5 gives labelX 5.
				if (anchor.X > area.GetPlotLayout().GetRight())
				{
					horizontalAlignment = TextAlignment.Left;
					labelX = anchor.X;
					labelX += axis.GetMajorTickLength();
				}
				else
				{
					labelX = anchor.X - axis.ynp;
					labelX -= axis.GetMajorTickLength();
				}
				ArrayList values = axis.ynv;
				// Logarithmic bounds and unit are converted through ToLogValue so the linear position
				// formula below works in that space.
				double maxValue = (axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue);
				double minValue = (axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MinValue) : axis.MinValue);
				double majorUnit = (axis.IsLogarithmic ? ChartMath.ToLogValue(axis.MajorUnit) : axis.MajorUnit);
				for (int i = 0; i < axis.ynv.Count; i++)
				{
					double value = (double)axis.ynv[i];
					double displayValue = (axis.IsLogarithmic ? ChartMath.Pow10(value) : value);
					// A value is drawn only when its difference from a neighbour equals majorUnit
					// exactly. For i of 2 or more the previous value is checked, for i of 0 or 1
					// the next one, and a single value always passes. A skipped value also gets no
					// major tick.
					if (i - 1 > 0)
					{
						if (Math.Abs(ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i - 1]))) != majorUnit)
						{
							continue;
						}
					}
					else if (i + 1 < values.Count && Math.Abs(ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i + 1]))) != majorUnit)
					{
						continue;
					}
					// Example: min 0, max 100, value 25, plot height 200 gives 50 pixels: 50 above
					// the anchor normally, or 50 below the top edge when reversed.
					float labelY = (float)((value - minValue) / (maxValue - minValue) * area.GetPlotLayout().GetPlotHeight());
					if (!axis.IsPlotOrderReversed)
					{
						labelY = anchor.Y - labelY;
					}
					else
					{
						labelY = anchor.Y - extent.GetPlotHeight() + labelY;
					}
					if (axis.TickLabelPosition != TickLabelPosition.None)
					{
						// For a time-scale chart type the value is divided by 100 and format is
						// replaced by the string from FeatureFlags.atbh. The replaced format
						// carries over to later values, since format is not reset inside the loop.
						if (AxisScaleHelper.IsTimeScaleType(chartType))
						{
							displayValue /= 100.0;
							format = FeatureFlags.atbh(240644);
						}
						string text = "";
						// Values on a linear axis are scaled by 10 to the integer value of
						// method_11().vmethod_0(). Example: 3 shows 2.5 as 2500. Logarithmic
						// values are left as converted back by Pow10.
						displayValue = (axis.IsLogarithmic ? displayValue : (displayValue * Math.Pow(10.0, (double)(int)axis.GetDisplayUnit().GetUnit())));
						Color fontColor = style.FontColor;
						// The linked path formats with the first point's format and flag.
						// Otherwise the text comes from FormatCategoryLabel and the colour from
						// style.imethod_0().
						if (useLinkedFormat)
						{
							text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), displayValue, format, formatVisible);
							fontColor = DataLabelLayout.GetColorForValue(displayValue, format, fontColor);
						}
						else
						{
							text = FormatCategoryLabel(axis, displayValue);
							fontColor = DataLabelLayout.GetColorForValue(displayValue, style.imethod_0(), fontColor);
						}
						// The box is ynp by ynq, vertically centred on labelY.
						RectangleF labelRect = new RectangleF(labelX, labelY - axis.ynq / 2f, axis.ynp, axis.ynq);
						DrawRotatedText(context, Rectangle.Round(labelRect), text, style.Rotation, style.Font, fontColor, horizontalAlignment, TextAlignment.Center);
					}
					// Major ticks are drawn even when TickLabelPosition is None, since only the
					// text depends on it.
					DrawMajorTicks(context, axis, anchor.X, labelY);
				}
				// Minor ticks cover the whole plot height, from the top edge down to the anchor.
				DrawMinorTicks(context, axis, anchor.X, anchor.Y - extent.GetPlotHeight(), anchor.Y);
			}
		}

		/// <summary>
		/// Draws one major tick at (x, y). Cross draws on both sides. Inside draws to the right and
		/// Outside to the left, and each is swapped when x lies right of the plot. Nothing is drawn
		/// when the mark type is None, the axis line is hidden, or FeatureFlags.atbg(8652) is true.
		/// </summary>
		private static void DrawMajorTicks(RenderContext context, Axis axis, float x, float y)
		{
			if (FeatureFlags.atbg(8652))
			{
				return;
			}
			if (axis.MajorTickMark != TickMarkType.None && axis.GetAxisLine().IsVisible())
			{
				ChartArea area = axis.GetChartArea();
				area.GetPlotLayout();
				bool drawRight = false;
				bool drawLeft = false;
				switch (axis.MajorTickMark)
				{
					case TickMarkType.Cross:
						drawRight = true;
						drawLeft = true;
						break;
					case TickMarkType.Inside:
						drawRight = true;
						if (x > area.GetPlotLayout().GetRight())
						{
							drawRight = false;
							drawLeft = true;
						}
						break;
					case TickMarkType.Outside:
						drawLeft = true;
						if (x > area.GetPlotLayout().GetRight())
						{
							drawLeft = false;
							drawRight = true;
						}
						break;
				}
				if (drawRight)
				{
					LineHelper.DrawLine(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetAxisLine());
				}
				if (drawLeft)
				{
					LineHelper.DrawLine(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetAxisLine());
				}
			}
		}

		/// <summary>
		/// Draws minor ticks along x between top and bottom, using the same side rule as
		/// DrawMajorTicks.
		/// </summary>
		private static void DrawMinorTicks(RenderContext context, Axis axis, float x, float top, float bottom)
		{
			if (FeatureFlags.atbg(8656) && axis.MinorTickMark != TickMarkType.None && axis.GetAxisLine().IsVisible())
			{
				ChartArea area = axis.GetChartArea();
				area.GetPlotLayout();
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
						if (x > area.GetPlotLayout().GetRight())
						{
							drawRight = false;
							drawLeft = true;
						}
						break;
					case TickMarkType.Outside:
						drawLeft = true;
						if (x > area.GetPlotLayout().GetRight())
						{
							drawLeft = false;
							drawRight = true;
						}
						break;
				}
				// Pixel step from the raw MinorUnit, MaxValue and MinValue, with no logarithmic
				// conversion. Example: min 0, max 100, minor 10, top 100, bottom 300 gives 20 px,
				// and ticks run upward from 300 towards 100.
				float step = (float)(axis.MinorUnit / (axis.MaxValue - axis.MinValue) * (double)(bottom - top));
				float start;
				// Without reversal the ticks start at the bottom and the step is negated to move
				// up. With reversal they start at the top and move down.
				if (!axis.IsPlotOrderReversed)
				{
					start = bottom;
					step = 0f - step;
				}
				else
				{
					start = top;
				}
				float y = start;
				// A do-while loop, so the tick at the start edge is always drawn. It steps until
				// step is 0 or y leaves [top, bottom], and it also draws over major tick positions.
				do
				{
					if (drawRight)
					{
						LineHelper.DrawLine(context, x, y, x + axis.GetMinorTickLength(), y, axis.GetAxisLine());
					}
					if (drawLeft)
					{
						LineHelper.DrawLine(context, x - axis.GetMinorTickLength(), y, x, y, axis.GetAxisLine());
					}
					y += step;
				}
				while (step != 0f && top <= y && y <= bottom);
			}
		}

		/// <summary>
		/// Draws a non-time-scale category axis: the crossing line, the wall edge, one label per
		/// category, the tick marks and then the grouped labels underneath. Time-scale axes go to
		/// DrawSeriesLabels instead, and an empty bounds rectangle draws nothing. Boxes here are
		/// yns wide and ynr tall, not ynp by ynq as in CalculateLabelBounds.
		/// </summary>
		internal static void DrawCategoryAxis(RenderContext context, Axis axis, int categoryCount, Rectangle bounds, bool vertical)
		{
			if (FeatureFlags.atbg(8660))
			{
				if (ChartMath.IsEmptyRectangle(bounds))
				{
					return;
				}
				if (axis.CategoryType == AxisCategoryType.TimeScale)
				{
					DrawSeriesLabels(context, axis);
					return;
				}
				ChartArea area = axis.GetChartArea();
				area.GetPlotLayout();
				PointF[] points = ChartLayoutHelper.GetWallCorners(area);
				Axis valueAxis = area.GetPrimaryValueAxis();
				double maxValue = valueAxis.GetScaledMax();
				double minValue = valueAxis.GetScaledMin();
				double crossAt = valueAxis.GetScaledCrossAt();
				bool crossesAtMinimum = false;
				if (valueAxis.MinValue == valueAxis.CrossAt)
				{
					crossesAtMinimum = true;
				}
				if (valueAxis.IsPlotOrderReversed)
				{
					crossAt = maxValue - crossAt;
				}
				else
				{
					crossAt -= minValue;
				}
				int crossOffset = (int)(crossAt / (maxValue - minValue) * area.GetPlotLayout().GetPlotHeight());
				// A second line is drawn at the value axis crossing only when it is offset from
				// the edge. The edge line itself is drawn only when elevation is not negative.
				if (crossOffset != 0)
				{
					LineHelper.DrawLine(context, points[0].X, points[0].Y - (float)crossOffset, points[1].X, points[1].Y - (float)crossOffset, axis.GetAxisLine());
				}
				if (area.Elevation >= 0)
				{
					LineHelper.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetAxisLine());
				}
				// The edge points are lifted only after both lines are drawn, so the lines use the
				// unshifted corners.
				if (axis.TickLabelPosition == TickLabelPosition.Low)
				{
					points[0].Y -= crossOffset;
					points[1].Y -= crossOffset;
				}
				area.GetSeriesCollection();
				LabelStyle style = axis.GetTickLabelStyle();
				ArrayList labels = area.GetSeriesCollection().GetFirstGroup();
				ArrayList[] labelGroups = area.GetSeriesCollection().GetGroupLists();
				float labelOffset = axis.GetTickLabelStyle().GetOffsetPixels();
				// Same slot rule as CalculateLabelBounds: categoryCount slots between categories,
				// or categoryCount − 1, at least 1, on ticks.
				bool betweenCategories = axis.AxisBetweenCategories || area.IsDataTableShown;
				bool shiftToTicks = betweenCategories;
				int divisions;
				if (betweenCategories)
				{
					divisions = categoryCount;
				}
				else
				{
					divisions = categoryCount - 1;
					if (divisions == 0)
					{
						divisions = 1;
					}
				}
				double angle = 1.5707963267948966;
				if (points[1].X != points[0].X)
				{
					angle = Math.Atan(Math.Abs((double)((points[0].Y - points[1].Y) / (points[1].X - points[0].X))));
				}
				int angleDegrees = ChartMath.RoundToInt(angle * 180.0 / 3.1415926535897931);
				bool isShallow = false;
				if (angleDegrees <= ChartMath.zco)
				{
					isShallow = true;
				}
				float stepX = (float)(points[1].X - points[0].X) / (float)divisions;
				float stepY = (float)(points[1].Y - points[0].Y) / (float)divisions;
				TextAlignment horizontalAlignment = TextAlignment.Center;
				TextAlignment verticalAlignment = TextAlignment.Center;
				// Categories beyond the end of ynv still take a slot, with empty text. index
				// selects the value and the spacing test, while i sets the position.
				for (int i = 0; i < categoryCount; i++)
				{
					int index = i;
					if (axis.IsPlotOrderReversed)
					{
						index = categoryCount - 1 - i;
					}
					string text = "";
					Color fontColor = style.FontColor;
					if (index < axis.ynv.Count)
					{
						text = FormatCategoryLabel(axis, axis.ynv[index]);
						fontColor = DataLabelLayout.GetColorForValue(axis.ynv[index], style.imethod_0(), fontColor);
						// With a linked source, the label at the same index supplies the format
						// text and visibility. An index past the end of labels gives an empty
						// format and false.
						if (style.LinkedSource && labels.Count > 0)
						{
							string linkedFormat = "";
							bool linkedVisible = false;
							linkedFormat = ((index < labels.Count) ? ((ChartLabel)labels[index]).Text() : "");
							linkedVisible = ((index < labels.Count) ? ((ChartLabel)labels[index]).IsVisible() : false);
							text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[index], linkedFormat, linkedVisible);
							fontColor = DataLabelLayout.GetColorForValue(axis.ynv[index], linkedFormat, fontColor);
						}
					}
					if (axis.TickLabelPosition != TickLabelPosition.None && index % axis.TickLabelSpacing == 0)
					{
						// Alignment is reset for every label. Boxes below the edge use Top, side
						// placements use Right or Left to hug the edge, and the shallow
						// negative-elevation case uses Bottom.
						RectangleF labelRect = RectangleF.Empty;
						horizontalAlignment = TextAlignment.Center;
						verticalAlignment = TextAlignment.Center;
						if (area.Elevation >= 0)
						{
							if (points[0].Y == points[1].Y)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.yns / 2f;
								labelRect.Y = points[0].Y + labelOffset;
								verticalAlignment = TextAlignment.Top;
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
								}
								labelRect.Width = axis.yns;
								labelRect.Height = axis.ynr;
							}
							else
							{
								if (isShallow)
								{
									labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.yns / 2f;
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
									labelRect.Y += labelOffset;
									verticalAlignment = TextAlignment.Top;
									labelRect.Width = axis.yns;
									labelRect.Height = axis.ynr;
								}
								else
								{
									float distance = (float)(axis.ynr / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
									if (stepX > 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.yns;
										horizontalAlignment = TextAlignment.Right;
									}
									else if (stepX < 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									else if (stepX < 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.yns;
										horizontalAlignment = TextAlignment.Right;
									}
									else
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynr / 2f;
									labelRect.Width = axis.yns;
									labelRect.Height = axis.ynr;
								}
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
									labelRect.Y -= stepY / 2f;
								}
							}
						}
						else if (area.Elevation < 0 && !crossesAtMinimum && axis.TickLabelPosition == TickLabelPosition.Low)
						{
							if (points[0].Y == points[1].Y)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.yns / 2f;
								labelRect.Y = points[0].Y - axis.ynr - labelOffset;
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
								}
								labelRect.Width = axis.yns;
								labelRect.Height = axis.ynr;
							}
							else
							{
								if (isShallow)
								{
									labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.yns / 2f;
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
									labelRect.Y -= labelOffset;
									labelRect.Y -= axis.ynr;
									verticalAlignment = TextAlignment.Bottom;
									labelRect.Width = axis.yns;
									labelRect.Height = axis.ynr;
								}
								else
								{
									float distance = (float)(axis.ynr / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
									if (stepX > 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.yns;
										horizontalAlignment = TextAlignment.Right;
									}
									else if (stepX < 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									else if (stepX < 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.yns;
										horizontalAlignment = TextAlignment.Right;
									}
									else
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynr / 2f;
									labelRect.Width = axis.yns;
									labelRect.Height = axis.ynr;
								}
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
									labelRect.Y -= stepY / 2f;
								}
							}
						}
						if (!labelRect.IsEmpty && labelRect.Width > 0f && labelRect.Height > 0f)
						{
							DrawRotatedText(context, Rectangle.Round(labelRect), text, style.Rotation, style.Font, fontColor, horizontalAlignment, verticalAlignment);
						}
					}
				}
				// Tick marks are drawn after all labels, with the same crossOffset.
				DrawTickMarks(context, axis, crossOffset, categoryCount);
				float labelTop = points[0].Y;
				verticalAlignment = TextAlignment.Top;
				// Grouped labels need at least one group, labels in the first group and visible
				// tick labels.
				if (labelGroups != null && labelGroups.Length > 0 && labels.Count > 0 && axis.TickLabelPosition != TickLabelPosition.None)
				{
					IList firstGroup = labelGroups[0];
					ChartLabel firstLabel = (ChartLabel)firstGroup[0];
					string sampleText = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), firstLabel.Tag(), firstLabel.Text(), firstLabel.IsVisible());
					TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), sampleText, 0, style.Font, new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
					float groupStartX;
					// Groups start from the first corner, or from the second when the axis order
					// is reversed.
					if (!axis.IsPlotOrderReversed)
					{
						groupStartX = points[0].X;
					}
					else
					{
						groupStartX = points[1].X;
					}
					// Example: edge Y 300, offset 4, 2 groups, ynq 18 gives 300 + 12 + 18 = 330.
					float groupY = labelTop + labelOffset * (float)(labelGroups.Length + 1) + axis.ynq;
					float baseY = labelTop;
					bool groupFlag = false;
					// Grouped labels are drawn only along a flat edge.
					if (points[0].Y == points[1].Y)
					{
						DrawLabelGroups(context, labelGroups, groupStartX, groupY, labelOffset, groupFlag, axis, stepX, style, verticalAlignment, baseY, bounds, vertical);
					}
				}
			}
		}

		/// <summary>
		/// Draws a time-scale category axis. It takes the same steps as DrawCategoryAxis but counts
		/// slots in base units between the truncated axis bounds, labels every value with no
		/// spacing filter, and ends with DrawScaledTickMarks. The crossing here uses the value
		/// axis' raw Min, Max and CrossAt rather than the scaled values.
		/// </summary>
		private static void DrawSeriesLabels(RenderContext context, Axis axis)
		{
			if (FeatureFlags.atbg(8664))
			{
				ChartArea area = axis.GetChartArea();
				area.GetPlotLayout();
				PointF[] points = ChartLayoutHelper.GetWallCorners(area);
				bool crossesAtMinimum = false;
				if (area.GetPrimaryValueAxis().MinValue == area.GetPrimaryValueAxis().CrossAt)
				{
					crossesAtMinimum = true;
				}
				double crossDistance;
				if (area.GetPrimaryValueAxis().IsPlotOrderReversed)
				{
					crossDistance = area.GetPrimaryValueAxis().MaxValue - area.GetPrimaryValueAxis().CrossAt;
				}
				else
				{
					crossDistance = area.GetPrimaryValueAxis().CrossAt - area.GetPrimaryValueAxis().MinValue;
				}
				// Example: min 0, max 50, cross 10, plot height 200 gives 10/50 × 200 = 40 pixels,
				// or 160 when the value axis is reversed.
				int crossOffset = (int)(crossDistance / (area.GetPrimaryValueAxis().MaxValue - area.GetPrimaryValueAxis().MinValue) * area.GetPlotLayout().GetPlotHeight());
				if (crossOffset != 0)
				{
					LineHelper.DrawLine(context, points[0].X, points[0].Y - (float)crossOffset, points[1].X, points[1].Y - (float)crossOffset, axis.GetAxisLine());
				}
				if (area.Elevation >= 0)
				{
					LineHelper.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetAxisLine());
				}
				if (axis.TickLabelPosition == TickLabelPosition.Low)
				{
					points[0].Y -= crossOffset;
					points[1].Y -= crossOffset;
				}
				area.GetSeriesCollection();
				LabelStyle style = axis.GetTickLabelStyle();
				ArrayList labels = area.GetSeriesCollection().GetFirstGroup();
				float labelOffset = axis.GetTickLabelStyle().GetOffsetPixels();
				double angle = 1.5707963267948966;
				if (points[1].X != points[0].X)
				{
					angle = Math.Atan(Math.Abs((double)((points[0].Y - points[1].Y) / (points[1].X - points[0].X))));
				}
				int angleDegrees = ChartMath.RoundToInt(180.0 * angle / 3.1415926535897931);
				bool isShallow = false;
				if (angleDegrees <= ChartMath.zco)
				{
					isShallow = true;
				}
				// The axis bounds are truncated to int before the base units between them are
				// counted.
				int maxValue = (int)axis.MaxValue;
				int minValue = (int)axis.MinValue;
				DateUnit baseUnit = axis.BaseUnitScale;
				bool betweenCategories = axis.AxisBetweenCategories || area.IsDataTableShown;
				bool shiftToTicks = betweenCategories;
				int divisions;
				if (betweenCategories)
				{
					divisions = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0()) + 1;
				}
				else
				{
					divisions = GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0());
					if (divisions == 0)
					{
						divisions = 1;
					}
				}
				float stepX = (float)(points[1].X - points[0].X) / (float)divisions;
				float stepY = (float)(points[1].Y - points[0].Y) / (float)divisions;
				ArrayList values = axis.ynv;
				TextAlignment horizontalAlignment = TextAlignment.Center;
				TextAlignment verticalAlignment = TextAlignment.Center;
				for (int i = 0; i < values.Count; i++)
				{
					int index = i;
					if (axis.IsPlotOrderReversed)
					{
						index = values.Count - 1 - i;
					}
					// Here index picks the value that is shown, while i still sets the position.
					// Reversing therefore flips the order of the labels along the edge.
					object value = axis.ynv[index];
					string text = "";
					Color fontColor = style.FontColor;
					text = FormatCategoryLabel(axis, value);
					fontColor = DataLabelLayout.GetColorForValue(value, style.imethod_0(), fontColor);
					// Looks for the first label whose Tag, converted by
					// AxisScaleHelper.ToAxisOrdinal, equals the value as an int. With no match,
					// the default text and colour stay.
					if (style.LinkedSource && area.GetSeriesCollection().yoy)
					{
						string linkedFormat = "";
						bool linkedVisible = false;
						foreach (ChartLabel label in labels)
						{
							if (AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) == Convert.ToInt32(value))
							{
								linkedFormat = label.Text();
								linkedVisible = label.IsVisible();
								text = DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), value, linkedFormat, linkedVisible);
								fontColor = DataLabelLayout.GetColorForValue(value, linkedFormat, fontColor);
								break;
							}
						}
					}
					if (axis.TickLabelPosition != TickLabelPosition.None)
					{
						RectangleF labelRect = RectangleF.Empty;
						horizontalAlignment = TextAlignment.Center;
						verticalAlignment = TextAlignment.Center;
						if (area.Elevation >= 0)
						{
							if (points[0].Y == points[1].Y)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
								labelRect.Y = points[0].Y + labelOffset;
								verticalAlignment = TextAlignment.Top;
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
								}
								labelRect.Width = axis.ynp;
								labelRect.Height = axis.ynq;
							}
							else
							{
								if (isShallow)
								{
									labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
									labelRect.Y += labelOffset;
									verticalAlignment = TextAlignment.Top;
									labelRect.Width = axis.ynp;
									labelRect.Height = axis.ynq;
								}
								else
								{
									float distance = (float)(axis.ynq / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
									if (stepX > 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
										horizontalAlignment = TextAlignment.Right;
									}
									else if (stepX < 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									else if (stepX < 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
										horizontalAlignment = TextAlignment.Right;
									}
									else
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynq / 2f;
									labelRect.Width = axis.ynp;
									labelRect.Height = axis.ynq;
								}
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
									labelRect.Y -= stepY / 2f;
								}
							}
						}
						else if (area.Elevation < 0 && !crossesAtMinimum && axis.TickLabelPosition == TickLabelPosition.Low)
						{
							if (points[0].Y == points[1].Y)
							{
								labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
								labelRect.Y = points[0].Y - axis.ynq - labelOffset;
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
								}
								labelRect.Width = axis.ynp;
								labelRect.Height = axis.ynq;
							}
							else
							{
								if (isShallow)
								{
									labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - axis.ynp / 2f;
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f;
									labelRect.Y -= labelOffset;
									labelRect.Y -= axis.ynq;
									verticalAlignment = TextAlignment.Bottom;
									labelRect.Width = axis.ynp;
									labelRect.Height = axis.ynq;
								}
								else
								{
									float distance = (float)(axis.ynq / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
									if (stepX > 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
										horizontalAlignment = TextAlignment.Right;
									}
									else if (stepX < 0f && stepY < 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									else if (stepX < 0f && stepY > 0f)
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f - distance - axis.ynp;
										horizontalAlignment = TextAlignment.Right;
									}
									else
									{
										labelRect.X = points[0].X + (float)i * stepX + stepX / 2f + distance;
										horizontalAlignment = TextAlignment.Left;
									}
									labelRect.Y = points[0].Y + (float)i * stepY + stepY / 2f - axis.ynq / 2f;
									labelRect.Width = axis.ynp;
									labelRect.Height = axis.ynq;
								}
								if (!shiftToTicks)
								{
									labelRect.X -= stepX / 2f;
									labelRect.Y -= stepY / 2f;
								}
							}
						}
						if (!labelRect.IsEmpty && labelRect.Width > 0f && labelRect.Height > 0f)
						{
							DrawRotatedText(context, Rectangle.Round(labelRect), text, style.Rotation, style.Font, fontColor, horizontalAlignment, verticalAlignment);
						}
					}
				}
				// Tick marks use crossOffset from the raw value axis numbers, matching the lines
				// drawn above.
				DrawScaledTickMarks(context, axis, crossOffset);
			}
		}
	}
}
