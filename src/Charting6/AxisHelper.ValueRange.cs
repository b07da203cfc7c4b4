/*
 * Computes layout and scale data for a chart area's axes before drawing. It makes room for axis
 * labels, either by shrinking a plot rectangle passed by ref or by changing the area's aahi, aahk,
 * aahj and aahl values. It also sizes bar-of-pie and pie-of-pie plots, widens an axis range and
 * its grid values to fit error bars, and picks the side each axis's tick labels sit on. It builds
 * data-table and legend entries and finds the minimum and maximum a set of series needs. Most
 * methods write straight into the ChartArea, Axis and entry collections rather than returning
 * values, so each call sees the changes made by earlier calls. The range path runs
 * CalculateValueRange, then GroupSeriesByAxisType, then GetSeriesValueRange for each group.
 */
using System;
using System.Drawing;
using System.Collections;

namespace Charting6
{
	internal partial struct AxisHelper
	{
		/// <summary>
		/// Reserves room for one axis's labels, labelSize plus spacing, on the side chosen by
		/// axis.labelOffset. Value 0 takes nothing, 1 and 2 take the room from opposite edges, and
		/// 3 hands the work to ClipBoundsToCrossValue so the labels sit at the crossing point. For
		/// a horizontal axis, 1 cuts the left edge (X grows, Width shrinks) and 2 cuts the right
		/// edge. For a vertical axis, 1 cuts the bottom and 2 cuts the top.
		/// </summary>
		private static void AdjustPlotAreaForAxis( ChartModel2.ChartArea area, Graphics2.RenderContext context, Charting18.Axis axis, Size labelSize, int spacing, ref Rectangle bounds, bool horizontal, bool secondary )
		{
			if( horizontal )
			{
				switch ( axis.labelOffset )
				{
					case 0 :
						return;
					case 1 :
						// This test recurs in every branch. When it holds, the room is recorded in
						// the area's aah* values and bounds is left alone; otherwise bounds itself
						// is cut.
						if (!area.GetLayout().imethod_3() && (area.PlotArea.imethod_3() || area.IsInnerMode))
						{
							if( !area.IsDataTableShown )
							{
								// aahi drops and aahk grows by the same amount, matching the X and
								// Width change made on bounds in the other branch.
								area.aahi -= labelSize.Width + spacing;
								area.aahk += labelSize.Width + spacing;
							}
							else
							{
								// With a data table shown, only the part of the label width beyond
								// the table header is taken. For example, a label of 60 plus
								// spacing 5 against a header of 50 takes 15; a header of 65 or
								// more takes nothing.
								Size tableSize = area.GetDataTable().GetHeaderSize();
								if( labelSize.Width + spacing <= tableSize.Width )
								{
									return;
								}
								area.aahi -= labelSize.Width + spacing - tableSize.Width;
								area.aahk += labelSize.Width + spacing - tableSize.Width;
							}
						}
						else if( !area.IsDataTableShown )
						{
							bounds.X += labelSize.Width + spacing;
							bounds.Width -= labelSize.Width + spacing;
						}
						else
						{
							Size tableSize = area.GetDataTable().GetHeaderSize();
							if( labelSize.Width + spacing <= tableSize.Width )
							{
								return;
							}
							bounds.X += labelSize.Width + spacing - tableSize.Width;
							bounds.Width -= labelSize.Width + spacing - tableSize.Width;
						}
						break;
					case 2 :
						if (!area.GetLayout().imethod_3() && (area.PlotArea.imethod_3() || area.IsInnerMode))
						{
							area.aahk += labelSize.Width + spacing;
						}
						else
						{
							bounds.Width -= labelSize.Width + spacing;
						}
						break;
					case 3 :
						// The axis given is the one SelectAxisByPosition returns for this axis, so
						// the clip follows that axis's crossing value and range.
						ClipBoundsToCrossValue( Charting22.AxisRenderer.SelectAxisByPosition( axis ), ref bounds, horizontal, labelSize, spacing );
						break;
				}
			}
			else
			{
				// A vertical non-category axis under a data table loses its labels and tick marks,
				// which sends it to case 0. These are writes to the axis itself, so they outlast
				// this call.
				if( area.IsDataTableShown && axis.CategoryType != Categories.AxisCategoryType.CategoryScale )
				{
					axis.labelOffset = 0;
					axis.MajorTickMark = bpl.TickMarkType.None;
					axis.MinorTickMark = bpl.TickMarkType.None;
					spacing = 0;
				}
				switch ( axis.labelOffset )
				{
					case 0 :
						return;
					case 1 :
						if (!area.GetLayout().imethod_3() && (area.PlotArea.imethod_3() || area.IsInnerMode))
						{
							area.aahl += labelSize.Height + spacing;
							// The data table's aanr.Y moves by the same height so it stays in step
							// with aahl.
							area.GetDataTable().aanr.Y += labelSize.Height + spacing;
						}
						else
						{
							bounds.Height -= labelSize.Height + spacing;
						}
						break;
					case 2 :
						if (!area.GetLayout().imethod_3() && (area.PlotArea.imethod_3() || area.IsInnerMode))
						{
							// A category-scale axis with a data table takes an extra DataTableGap
							// on top of the label height.
							if( area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.CategoryScale )
							{
								area.aahj -= labelSize.Height + spacing;
								area.aahl += labelSize.Height + spacing + DataTableGap;
							}
							else
							{
								area.aahj -= labelSize.Height + spacing;
								area.aahl += labelSize.Height + spacing;
							}
						}
						else
						{
							if( area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.CategoryScale )
							{
								bounds.Y += labelSize.Height + spacing;
								bounds.Height -= labelSize.Height + spacing + DataTableGap;
							}
							else
							{
								bounds.Y += labelSize.Height + spacing;
								bounds.Height -= labelSize.Height + spacing;
							}
						}
						break;
					case 3 :
						// In case 3, a category-scale axis with a data table takes only
						// DataTableGap and skips the crossing-based clip.
						if (!area.GetLayout().imethod_3() && (area.PlotArea.imethod_3() || area.IsInnerMode))
						{
							if( area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.CategoryScale )
							{
								area.aahl += DataTableGap;
							}
							else
							{
								ClipBoundsToCrossValue( Charting22.AxisRenderer.SelectAxisByPosition( axis ), ref bounds, horizontal, labelSize, spacing );
							}
						}
						else
						{
							if( area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.CategoryScale )
							{
								bounds.Height -= DataTableGap;
							}
							else
							{
								ClipBoundsToCrossValue( Charting22.AxisRenderer.SelectAxisByPosition( axis ), ref bounds, horizontal, labelSize, spacing );
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// Maps the crossing value to a pixel offset along bounds. If the padded labels are longer
		/// than that offset, the overflow is taken from the plot. It runs two passes, and each pass
		/// resets bounds from the original copy. The first pass shrinks bounds and rescales the
		/// offset to the new size, and the second pass recomputes the overflow against that smaller
		/// offset. For example, with min 0, max 100, cross 10 and a width of 400, the offset is 40.
		/// Labels of 50 plus spacing 10 overflow by 20, so the offset becomes 380*40/400 = 38. The
		/// second pass then cuts 22, leaving a width of 378.
		/// </summary>
		internal static void ClipBoundsToCrossValue( Charting18.Axis axis, ref Rectangle bounds, bool horizontal, Size labelSize, int spacing )
		{
			Size paddedSize = GraphicsUtilities.GraphicsHelper.CloneSize( labelSize );
			ChartModel2.ChartArea area = axis.GetScaleInfo();
			paddedSize.Width += spacing;
			paddedSize.Height += spacing;
			int extent = bounds.Height;
			if(horizontal)
			{
				extent = bounds.Width;
			}
			// On a logarithmic axis all three values move into log space, so the offset is
			// proportional to the drawn scale.
			double cross = (axis.IsLogarithmic) ? axis.ToLogScale(axis.CrossAt) : axis.CrossAt ;
			double max = (axis.IsLogarithmic) ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue ;
			double min = (axis.IsLogarithmic) ? axis.ToLogScale(axis.MinValue) : axis.MinValue ;
			// A Maximum cross type puts the crossing at max, and any other crossing is then
			// clamped into min..max.
			if (axis.CrossType == mg.AxisCrossType.Maximum)
			{
				cross = max;
			}
			if (cross > max)
			{
				cross = max;
			}
			if (cross < min)
			{
				cross = min;
			}
			// The crossing's fraction of the range times the pixel extent; for example,
			// (10-0)/(100-0)*400 = 40.
			float crossOffset = (float)((cross - min) / (max - min) * extent);
			int passes;
			if( horizontal )
			{
				passes = 2;
				Rectangle original = GraphicsUtilities.GraphicsHelper.CloneRect( bounds );
				while( passes > 0 )
				{
					bounds = new Rectangle( original.X, original.Y, original.Width, original.Height );
					int overlap = (int)(paddedSize.Width - crossOffset);
					if( overlap > 0 )
					{
						// When the layout's imethod_3 holds, bounds is cut: the left edge
						// normally, or the right edge when plot order is reversed. Otherwise
						// bounds stays as the reset copy, and area.aahi and aahk are written only
						// on the final pass, so they change once rather than twice.
						if (area.GetLayout().imethod_3())
						{
							if (axis.IsPlotOrderReversed)
							{
								bounds.Width -= overlap;
							}
							else
							{
								bounds.X += overlap;
								bounds.Width -= overlap;
							}
						}
						else if (passes == 1)
						{
							if (axis.IsPlotOrderReversed)
							{
								area.aahk += overlap;
							}
							else
							{
								area.aahi -= overlap;
								area.aahk += overlap;
							}
						}
					}
					// Rescales the offset to the shrunk width so the next pass measures against
					// the smaller plot.
					crossOffset = bounds.Width * crossOffset / original.Width;
					passes--;
				}
			}
			else
			{
				passes = 2;
				Rectangle original = GraphicsUtilities.GraphicsHelper.CloneRect( bounds );
				while( passes > 0 )
				{
					bounds = new Rectangle( original.X, original.Y, original.Width, original.Height );
					int overlap = (int)(paddedSize.Height - crossOffset);
					if( overlap > 0 )
					{
						// For a vertical axis a reversed plot order cuts the top (Y grows) and a
						// normal order cuts the bottom; area.aahj and aahl follow the same
						// pattern.
						if (area.GetLayout().imethod_3())
						{
							if (axis.IsPlotOrderReversed)
							{
								bounds.Y += overlap;
								bounds.Height -= overlap;
							}
							else
							{
								bounds.Height -= overlap;
							}
						}
						else if (passes == 1)
						{
							if (axis.IsPlotOrderReversed)
							{
								area.aahj -= overlap;
								area.aahl += overlap;
							}
							else
							{
								area.aahl += overlap;
							}
						}
					}
					crossOffset = bounds.Height * crossOffset / original.Height;
					passes--;
				}
			}
		}
		/// <summary>
		/// Two separate paths. For non-pie pairs with at least one horizontal bar series, it caps
		/// category label layout and may inset bounds by the largest label, then enforces a
		/// 15-pixel minimum. For pie pairs, it lets PieChartRenderer.AdjustPlotArea adjust bounds
		/// for each series. It then sizes the main pie, the second plot and the gap when either
		/// series is bar-of-pie or pie-of-pie.
		/// </summary>
		private static void LayoutBarGroups( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 first, SeriesModel.Series2 second, ref Rectangle bounds )
		{
			if (!first.IsPieType() && !second.IsPieType())
			{
				if (first.IsHorizontalBarType() || second.IsHorizontalBarType())
				{
					// Category labels may use at most a fifth of the area width and its full
					// height.
					SizeF maxLabelSize = new SizeF(area.Width * 0.2f, area.Height);
					bool firstLabelsShown = area.GetCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None;
					bool secondLabelsShown = area.GetSecondaryCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None;
					if (area.GetLayout().imethod_3())
					{
						Size labelSize = Size.Empty;
						int firstOffset = 0;
						int secondOffset = 0;
						if (first.IsHorizontalBarType())
						{
							if (firstLabelsShown)
							{
								area.GetCategoryAxis().layoutX = maxLabelSize.Width;
								area.GetCategoryAxis().layoutY = maxLabelSize.Height;
								Size sampleSize = ced.TextMeasurer.MeasureTextBox( context, "bar", area.GetCategoryAxis().GetTickLabels().Font );
								// The tick label offset is set from half the measured width of the
								// sample text "bar" in the label font, then read back in pixels.
								area.GetCategoryAxis().GetTickLabels().SetOffset( sampleSize.Width / 2 );
								firstOffset = area.GetCategoryAxis().GetTickLabels().GetOffsetPixels();
								for(int i = 0; i < area.GetCategoryAxis().gridLines.Count; i++)
								{
									string text = area.GetCategoryAxis().gridLines[i].ToString();
									Font font = area.GetCategoryAxis().GetTickLabels().Font;
									int rotation = area.GetCategoryAxis().GetTickLabels().Rotation;
									Size textSize = ced.TextMeasurer.MeasureFormattedSize(area.imethod_0(), text, rotation, font, maxLabelSize, alf.TextAlignment.Center, alf.TextAlignment.Center );
									// Width and height are maximised separately, and labelSize is
									// shared by both axes, so the result is the widest and tallest
									// label over both.
									if (textSize.Width > labelSize.Width)
									{
										labelSize.Width = textSize.Width;
									}
									if (textSize.Height > labelSize.Height)
									{
										labelSize.Height = textSize.Height;
									}
								}
							}
						}
						if (second.IsHorizontalBarType())
						{
							if (secondLabelsShown)
							{
								area.GetSecondaryCategoryAxis().layoutX = maxLabelSize.Width;
								area.GetSecondaryCategoryAxis().layoutY = maxLabelSize.Height;
								Size sampleSize = ced.TextMeasurer.MeasureTextBox( context, "bar", area.GetSecondaryCategoryAxis().GetTickLabels().Font );
								area.GetSecondaryCategoryAxis().GetTickLabels().SetOffset( sampleSize.Width / 2 );
								secondOffset = area.GetSecondaryCategoryAxis().GetTickLabels().GetOffsetPixels();
								for(int i = 0; i < area.GetSecondaryCategoryAxis().gridLines.Count; i++)
								{
									string text = area.GetSecondaryCategoryAxis().gridLines[i].ToString();
									Font font = area.GetSecondaryCategoryAxis().GetTickLabels().Font;
									int rotation = area.GetSecondaryCategoryAxis().GetTickLabels().Rotation;
									Size textSize = ced.TextMeasurer.MeasureFormattedSize(area.imethod_0(), text, rotation, font, maxLabelSize, alf.TextAlignment.Center, alf.TextAlignment.Center );
									if (textSize.Width > labelSize.Width)
									{
										labelSize.Width = textSize.Width;
									}
									if (textSize.Height > labelSize.Height)
									{
										labelSize.Height = textSize.Height;
									}
								}
							}
						}
						// Only when some label was measured, the larger of the two offsets is
						// added to both dimensions.
						if(labelSize !=  Size.Empty)
						{
							if (firstOffset < secondOffset)
							{
								firstOffset = secondOffset;
							}
							labelSize.Width += firstOffset;
							labelSize.Height += firstOffset;
						}
						// A negative Inflate cuts each side. Labels of 40 by 12 move X by 40 and
						// reduce Width by 80, and move Y by 12 and reduce Height by 24.
						bounds.Inflate( -labelSize.Width, -labelSize.Height );
					}
					else 
					{	
						// In the other layout only the size caps are stored; nothing is measured
						// and bounds is not inset.
						if (first.IsHorizontalBarType())
						{
							if (firstLabelsShown)
							{
								area.GetCategoryAxis().layoutX = maxLabelSize.Width;
								area.GetCategoryAxis().layoutY = maxLabelSize.Height;
							}
						}
						if (second.IsHorizontalBarType())
						{
							if (secondLabelsShown)
							{
								area.GetSecondaryCategoryAxis().layoutX = maxLabelSize.Width;
								area.GetSecondaryCategoryAxis().layoutY = maxLabelSize.Height;
							}
						}
					}
					cok.MathHelper.NormalizeInPlace( ref bounds );
					// After normalizing, each side is kept at least 15 pixels.
					int minimumSize = 15;
					if (bounds.Width < 15)
					{
						bounds.Width = minimumSize;
					}
					if (bounds.Height < minimumSize)
					{
						bounds.Height = minimumSize;
					}
				}
			}
			else
			{
				Stacking.ChartType firstType = first.Type;
				Stacking.ChartType secondType = second.Type;
				int secondPlotSize = 75;
				int gapWidth = 100;
				// Both series adjust bounds in turn, and the sizing below uses the result.
				Charting7.PieChartRenderer.AdjustPlotArea( area, ref bounds, first );
				Charting7.PieChartRenderer.AdjustPlotArea( area, ref bounds, second );

				if (firstType != Stacking.ChartType.PieOfPie && secondType != Stacking.ChartType.PieOfPie)
				{
					if (firstType == Stacking.ChartType.BarOfPie || secondType == Stacking.ChartType.BarOfPie)
					{
						// If both series match the type, the second series' settings win because
						// they are assigned last.
						if (firstType == Stacking.ChartType.BarOfPie)
						{
							secondPlotSize = first.GetSecondPlotSize();
							// Bar-of-pie uses half the gap width; pie-of-pie further down uses the
							// full value.
							gapWidth = first.GapWidth / 2;
						}
						if (secondType == Stacking.ChartType.BarOfPie)
						{
							secondPlotSize = second.GetSecondPlotSize();
							gapWidth = second.GapWidth / 2;
						}
						// Splits the width into the pie, the second plot and the gap in proportion
						// 100 : secondPlotSize : gapWidth. For example, a width of 500 with 75 and
						// 75 gives 100*500/250 = 200.
						int pieSize = 100 * bounds.Width / (100 + secondPlotSize + gapWidth);
						if (secondPlotSize <= 100)
						{
							// The main radius is the smaller of pieSize and half the height.
							// Continuing the example with a height of 300, that is 150. The second
							// plot is then (int)(150*75/100f) = 112 and the gap is also 112.
							if (pieSize <= bounds.Height / 2)
							{
								area.SetMainPieRadius( pieSize );
							}
							else
							{
								area.SetMainPieRadius( bounds.Height / 2 );
							}
							area.SetSecondPlotSize( (int)(area.GetMainPieRadius() * secondPlotSize / 100f) );
							area.SetPlotGap( (int)(area.GetMainPieRadius() * gapWidth / 100f) );
						}
						else
						{
							// A second plot larger than the pie is sized first, capped at half the
							// height, and the main radius is derived back from it. For example,
							// 150 percent of 200 is 300; with a height of 400 it is capped to 200,
							// giving a radius of 200*100/150 = 133.
							int secondSize = secondPlotSize * pieSize / 100;
							if (secondSize <= bounds.Height / 2)
							{
								area.SetSecondPlotSize(secondSize);
							}
							else
							{
								area.SetSecondPlotSize(bounds.Height / 2);
							}
							area.SetMainPieRadius(area.GetSecondPlotSize() * 100 / secondPlotSize);
							area.SetPlotGap( (int)(area.GetMainPieRadius() * gapWidth / 100f) );
						}
						// Returns before NormalizeInPlace; the pie-of-pie branch below does the
						// same.
						return;
					}
				}
				if (firstType == Stacking.ChartType.PieOfPie || secondType == Stacking.ChartType.PieOfPie)
				{
					if (firstType == Stacking.ChartType.PieOfPie)
					{
						secondPlotSize = first.GetSecondPlotSize();
						gapWidth = first.GapWidth;
					}
					if (secondType == Stacking.ChartType.PieOfPie)
					{
						secondPlotSize = second.GetSecondPlotSize();
						gapWidth = second.GapWidth;
					}
					// Pie-of-pie counts both plots at double weight, 200 + 2*secondPlotSize + gap.
					// For example, 100*600/(200+150+100) = 133.
					int pieSize = 100 * bounds.Width / (200 + 2 * secondPlotSize + gapWidth);
					if (secondPlotSize <= 100)
					{
						if (pieSize <= bounds.Height / 2)
						{
							area.SetMainPieRadius( pieSize );
						}
						else
						{
							area.SetMainPieRadius( bounds.Height / 2 );
						}
						area.SetSecondPlotSize( (int)(area.GetMainPieRadius() * secondPlotSize / 100f) );
						area.SetPlotGap( (int)(area.GetMainPieRadius() * gapWidth / 100f) );
					}
					else
					{
						int secondSize = secondPlotSize * pieSize / 100;
						if (secondSize <= bounds.Height / 2)
						{
							area.SetSecondPlotSize(secondSize);
						}
						else
						{
							area.SetSecondPlotSize(bounds.Height / 2);
						}
						area.SetMainPieRadius(area.GetSecondPlotSize() * 100 / secondPlotSize);
						area.SetPlotGap( (int)(area.GetMainPieRadius() * gapWidth / 100f) );
					}
					return;
				}
				// Reached only when neither series is bar-of-pie or pie-of-pie.
				cok.MathHelper.NormalizeInPlace( ref bounds );
			}
		}		
		/// <summary>
		/// For each series that shows error bars in this axis's direction, computes every point's
		/// plus and minus reach. When a reach passes the axis maximum or minimum, grid values are
		/// added one MajorUnit at a time and the axis end moves to the newest tick. Higher ticks go
		/// to the front of gridLines and lower ones to the end, and the new MaxValue and MinValue
		/// are read from index 0 and the last index.
		/// </summary>
		private static void ExpandAxisForErrorBars( Charting18.Axis axis, SeriesList.SeriesCollection collection )
		{
			ArrayList values = axis.gridLines;
			bool isValueAxis;
			// Left and Right axes use Y error bars and YValue; any other orientation uses X error
			// bars and XValue.
			if (axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right)
			{
				isValueAxis = true;
			}
			else
			{
				isValueAxis = false;
			}
			IList list = collection.GetInnerList();
			for (int index = 0; index < list.Count; index++)
			{
				SeriesModel.Series2 series = (SeriesModel.Series2)list[index];
				Stacking.ChartType type = series.GetChartType();
				ErrorBars.ErrorBar errorBar;
				if (isValueAxis)
				{
					errorBar = series.GetYErrorBars();
				}
				else
				{
					errorBar = series.GetXErrorBars();
				}
				if (errorBar != null && errorBar.DisplayType != bcj.DisplayMode.None)
				{
					for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
					{
						DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
						double value = 0.0;
						if (isValueAxis)
						{
							value = point.YValue;
						}
						else
						{
							value = point.XValue;
						}
						double minus = 0.0;
						double plus = 0.0;
						switch (errorBar.Type)
						{
							case ErrorKinds.ErrorBarType.Custom:
							{
								// Custom amounts are per point; a point beyond the end of either
								// list gets 0 on that side.
								minus = ((errorBar.MinusValue.Count > pointIndex) ? errorBar.ToNumber(errorBar.MinusValue[pointIndex]) : 0.0);
								plus = ((errorBar.PlusValue.Count > pointIndex) ? errorBar.ToNumber(errorBar.PlusValue[pointIndex]) : 0.0);
								break;
							}
							case ErrorKinds.ErrorBarType.FixedValue:
								minus = errorBar.Amount;
								plus = errorBar.Amount;
								break;
							case ErrorKinds.ErrorBarType.Percentage:
								// A percentage of the value's magnitude: Amount 10 on a value of
								// -40 gives 4 each way.
								minus = errorBar.Amount * Math.Abs(value) / 100.0;
								plus = errorBar.Amount * Math.Abs(value) / 100.0;
								break;
						}
						if (isValueAxis)
						{
							// For stacked types the value becomes the top of the stack. Earlier
							// series' points at the same index are added when they have the same
							// sign (both above zero, or both at or below zero). For example,
							// earlier points 10 and -5 under a value of 20 give 30.
							if (type == Stacking.ChartType.StackedColumn || type == Stacking.ChartType.StackedBar)
							{
								double stackedValue = value;
								for (int i = 0; i < index; i++)
								{
									DataPoints2.DataPoint previous = ((SeriesModel.Series2)list[i]).GetPoints().GetAt(pointIndex);
									if (previous != null)
									{
										double previousValue = previous.YValue;
										if (previousValue > 0.0 && value > 0.0)
										{
											stackedValue += previousValue;
										}
										if (previousValue <= 0.0 && value <= 0.0)
										{
											stackedValue += previousValue;
										}
									}
								}
								value = stackedValue;
							}
						}
						if (isValueAxis)
						{
							// For percent-stacked types the stacked value and both amounts become
							// percentages of the sum of magnitudes over all series at that index.
							// For example, 10 below a value of 30 with a total of 40 gives 100.
							if (type == Stacking.ChartType.PercentStackedColumn || type == Stacking.ChartType.PercentStackedBar)
							{
								double stackedValue = value;
								double total = 0.0;
								for (int i = 0; i < index; i++)
								{
									DataPoints2.DataPoint previous = ((SeriesModel.Series2)list[i]).GetPoints().GetAt(pointIndex);
									if(previous != null)
									{
										double previousValue = previous.YValue;
										if (previousValue > 0.0 && value > 0.0)
										{
											stackedValue += previousValue;
										}
										if (previousValue <= 0.0 && value <= 0.0)
										{
											stackedValue += previousValue;
										}
									}
								}
								for (int i = 0; i < list.Count; i++)
								{
									DataPoints2.DataPoint other = ((SeriesModel.Series2)list[i]).GetPoints().GetAt(pointIndex);
									if(other != null)
									{
										double otherValue = other.YValue;
										total += Math.Abs(otherValue);
									}
								}
								value = stackedValue * 100.0 / total;
								plus = plus * 100.0 / total;
								minus = minus * 100.0 / total;
							}
						}
						if (plus > 0.0 && plus + value >= axis.MaxValue)
						{
							if(errorBar.DisplayType == bcj.DisplayMode.Both ||  errorBar.DisplayType == bcj.DisplayMode.Plus)
							{
								// With MaxValue 100, MajorUnit 20 and a reach of 130, ticks 120
								// and 140 are inserted and the loop stops at 160, which exceeds
								// 150. MaxValue becomes 140.
								for (double tick = axis.MaxValue + axis.MajorUnit; tick <= plus + value + axis.MajorUnit; tick += axis.MajorUnit)
								{
									values.Insert( 0, tick );
								}
								axis.MaxValue = (double)values[0];
							}
						}
						// A negative minus amount reaches upward, so it is tested against the
						// maximum; a negative plus amount reaches downward and is tested against
						// the minimum further down.
						if (minus < 0.0 && -minus + value >= axis.MaxValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus))
						{
							for (double tick = axis.MaxValue + axis.MajorUnit; tick <= -minus + value + axis.MajorUnit; tick += axis.MajorUnit)
							{
								values.Insert( 0, tick );
							}
							axis.MaxValue = (double)values[0];
						}
						if (minus > 0.0 && value - minus <= axis.MinValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus))
						{
							// With MinValue 0, MajorUnit 20 and a reach of -30, ticks -20 and -40
							// are added and the loop stops at -60, which is below -50. MinValue
							// becomes -40.
							for (double tick = axis.MinValue - axis.MajorUnit; tick >= value - minus - axis.MajorUnit; tick -= axis.MajorUnit)
							{
								values.Add( tick );
							}
							axis.MinValue = (double)values[values.Count - 1];
						}
						if (plus < 0.0 && value + plus <= axis.MinValue && (errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Plus))
						{
							for (double tick = axis.MinValue - axis.MajorUnit; tick >= value + plus - axis.MajorUnit; tick -= axis.MajorUnit)
							{
								values.Add( tick );
							}
							axis.MinValue = (double)values[values.Count - 1];
						}
					}
				}
			}
		}		
		/// <summary>
		/// The primary category and value axes use firstHorizontal, and the secondary axes use
		/// secondHorizontal.
		/// </summary>
		private static void ResolveAxisLabelPositions( ChartModel2.ChartArea area, bool firstHorizontal, bool secondHorizontal )
		{
			ResolveTickLabelPosition( area.GetCategoryAxis(), firstHorizontal );
			ResolveTickLabelPosition( area.GetSecondaryCategoryAxis(), secondHorizontal );			
			ResolveTickLabelPosition( area.GetValueAxis(), firstHorizontal );
			ResolveTickLabelPosition( area.GetSecondaryValueAxis(), secondHorizontal );
		}
		/// <summary>
		/// Picks the label side of one axis from the axis it crosses. Labels go to the far side
		/// (Top or Right) when that axis crosses at Maximum in normal order, or crosses elsewhere
		/// in reversed order. In every other case they go to the near side (Bottom or Left). A
		/// category axis gets Top or Bottom when not horizontal and Right or Left when horizontal;
		/// a value axis gets the other pair. With no crossing axis, the alignment is left
		/// unchanged.
		/// </summary>
		private static void ResolveTickLabelPosition( Charting18.Axis axis, bool horizontal )
		{
			Charting18.Axis crossAxis = Charting22.AxisRenderer.SelectAxisByPosition( axis );
			if (crossAxis == null)
			{
				return;
			}
			if (crossAxis.CrossType == mg.AxisCrossType.Maximum && !crossAxis.IsPlotOrderReversed)
			{
				if (!horizontal)
				{
					if (axis.HasCategoryScale())
					{
						axis.SetFormat(adv.LabelAlignment.Top);
					}
					else
					{
						axis.SetFormat(adv.LabelAlignment.Right);
					}
				}
				else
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
			}
			else
			{
				if (crossAxis.CrossType != mg.AxisCrossType.Maximum && crossAxis.IsPlotOrderReversed)
				{
					if (!horizontal)
					{
						if (axis.HasCategoryScale())
						{
							axis.SetFormat(adv.LabelAlignment.Top);
						}
						else
						{
							axis.SetFormat(adv.LabelAlignment.Right);
						}
					}
					else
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
				}
				else
				{
					if (!horizontal)
					{
						if (axis.HasCategoryScale())
						{
							axis.SetFormat(adv.LabelAlignment.Bottom);
						}
						else
						{
							axis.SetFormat(adv.LabelAlignment.Left);
						}
					}
					else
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
				}
			}
			// A High tick label position mirrors the chosen side: Bottom and Top swap, and Left
			// and Right swap.
			if (axis.TickLabelPosition == boz.TickLabelPosition.High)
			{
				switch ( axis.GetFormat() )
				{
					case adv.LabelAlignment.Bottom :
						axis.SetFormat(adv.LabelAlignment.Top);
						break;
					case adv.LabelAlignment.Left :
						axis.SetFormat(adv.LabelAlignment.Right);
						break;
					case adv.LabelAlignment.Right :
						axis.SetFormat(adv.LabelAlignment.Left);
						break;
					case adv.LabelAlignment.Top :
						axis.SetFormat(adv.LabelAlignment.Bottom);
						break;
				}
			}
		}
		/// <summary>
		/// Adds one data-table entry per series, numbered by the series' position in the list and
		/// carrying its name and the series itself.
		/// </summary>
		internal static void AddSeriesLegendEntries( ChartModel2.ChartArea area )
		{
			IList list = area.GetSeriesCollection().GetInnerList();
			Charting.Series.SeriesCollection entries = area.GetDataTable().GetEntries();
			for (int index = 0; index < list.Count; index++)
			{
				SeriesModel.Series2 series = (SeriesModel.Series2)list[index];	
				r.Series2 entry = new r.Series2( area, area.ChartDataTable, index );
				entry.SetText( series.Name );
				entry.SetKind( brp.SeriesKind.Series );
				entry.SetSeries( series );
				entries.AppendSeries( entry );
			}
		}
		/// <summary>
		/// Builds legend entries for the series first, then for trendlines, matching each against
		/// the legend's model entries by index. With no model entry, a new entry is added. With a
		/// model entry not marked deleted, a new entry is added that copies its font and font
		/// colour. A deleted model entry means no entry is added. Trendline indexes start after the
		/// series count and are placed in id order.
		/// </summary>
		internal static void AddLegendEntriesWithTrendlines( ChartModel2.ChartArea area )
		{
			IList list = area.GetSeriesCollection().GetInnerList();
			of.Legend legend = area.GetLegend();
			Charting.Series.SeriesCollection existingEntries = legend.GetModelEntries();
			Charting.Series.SeriesCollection entries = legend.GetEntries();
			bool usePrimary = true;		
			for (int index = 0; index < list.Count; index++)
			{
				SeriesModel.Series2 series = (SeriesModel.Series2)list[index];
				// Only the first series decides whether primary or secondary trendlines are
				// listed; trendlines of the other axis get no entries.
				if(index == 0 && series.PlotOnSecondAxis)
				{
					usePrimary = false;
				}
				int entryIndex = series.GetLegendEntryIndex();
				r.Series2 existing = existingEntries.FindByType(entryIndex);
				if (existing == null)
				{
					r.Series2 entry = new r.Series2( area, legend, entryIndex );
					entry.SetText( series.Name );
					entry.SetKind( brp.SeriesKind.Series );
					entry.SetSeries( series );
					entries.AppendSeries( entry );
				}
				else
				{
					if ( existing.IsDeleted == false)
					{
						r.Series2 entry = new r.Series2( area, legend, entryIndex );
						entry.SetText( series.Name );
						entry.SetKind( brp.SeriesKind.Series );
						entry.SetSeries( series );
						entry.Font = existing.Font;
						entry.FontColor = existing.FontColor;
						entries.AppendSeries( entry );
					}
				}
			}	
			if (usePrimary)
			{
				ArrayList trendlines = area.GetSeriesCollection().GetPrimaryTrendlines();
				// The sorted insert starts scanning at the last entry present after the series
				// pass; with four entries it starts at index 3.
				int startIndex = (entries.Count > 0)? entries.Count - 1 : 0;
				for (int i = 0; i < trendlines.Count; i++)
				{
					byx.StackItem trendline = (byx.StackItem)trendlines[i];
					int entryIndex = list.Count + trendline.GetSeriesIndex();
					r.Series2 existing = existingEntries.FindByType(entryIndex);
					if (existing == null)
					{
						r.Series2 entry = new r.Series2( area, legend, entryIndex );
						entry.SetText( trendline.Name );
						entry.SetKind( brp.SeriesKind.Trendline );
						entry.SetSeries( trendline.GetOwner().GetSeries() );
						entry.SetTrendline( trendline );
						InsertLegendEntrySorted( entry, entries, startIndex );
					}
					else
					{
						if ( existing.IsDeleted == false)
						{
							r.Series2 entry = new r.Series2( area, legend, entryIndex );
							entry.SetText( trendline.Name );
							entry.SetKind( brp.SeriesKind.Trendline );
							entry.SetSeries( trendline.GetOwner().GetSeries() );
							entry.SetTrendline( trendline );
							entry.Font = existing.Font;
							entry.FontColor = existing.FontColor;
							InsertLegendEntrySorted( entry, entries, startIndex );
						}
					}
				}
				return;
			}
			ArrayList secondaryTrendlines = area.GetSeriesCollection().GetSecondaryTrendlines();
			int secondaryStartIndex = (entries.Count > 0)? entries.Count - 1 : 0;
			for (int i = 0; i < secondaryTrendlines.Count; i++)
			{
				byx.StackItem trendline = (byx.StackItem)secondaryTrendlines[i];
				int entryIndex = list.Count + trendline.GetSeriesIndex();
				r.Series2 existing = existingEntries.FindByType(entryIndex);
				if (existing == null)
				{
					r.Series2 entry = new r.Series2( area, legend, entryIndex );
					entry.SetText( trendline.Name );
					entry.SetKind( brp.SeriesKind.Trendline );
					entry.SetSeries( trendline.GetOwner().GetSeries() );
					entry.SetTrendline( trendline );
					InsertLegendEntrySorted( entry, entries, secondaryStartIndex );
				}
				else
				{
					if ( existing.IsDeleted == false)
					{
						r.Series2 entry = new r.Series2( area, legend, entryIndex );
						entry.SetText( trendline.Name );
						entry.SetKind( brp.SeriesKind.Trendline );
						entry.SetSeries( trendline.GetOwner().GetSeries() );
						entry.SetTrendline( trendline );
						entry.Font = existing.Font;
						entry.FontColor = existing.FontColor;
						InsertLegendEntrySorted( entry, entries, secondaryStartIndex );
					}
				}
			}
		}
		/// <summary>
		/// Inserts the entry before the first entry, at or after startIndex, whose id is larger, or
		/// appends it if there is none. Entries before startIndex are never compared.
		/// </summary>
		private static void InsertLegendEntrySorted( r.Series2 entry, Charting.Series.SeriesCollection entries, int startIndex )
		{
			if ( entries.Count == 0)
			{
				entries.AppendSeries( entry );
				return;
			}
			bool inserted = false;
			for (int i = startIndex; i < entries.Count; i++)
			{
				if (entries.GetSeries( i ).GetId() > entry.GetId())
				{
					entries.InsertSeries( i, entry );
					inserted = true;
					break;
				}
			}
			if (!inserted)
			{
				entries.AppendSeries( entry );
			}
		}	
		/// <summary>
		/// Sorts the point counts in ascending order and returns the last, which is the largest. An
		/// empty list returns 0.
		/// </summary>
		internal static int GetMaxPointCount( IList series )
		{
			ArrayList counts = new ArrayList();
			for (int i = 0; i < series.Count; i++)
			{
				counts.Add(((SeriesModel.Series2)series[i]).GetPoints().Count);
			}
			counts.Sort();
			if (counts.Count == 0)
			{
				return 0;
			}
			return (int)counts[counts.Count - 1];
		}
		/// <summary>
		/// Finds the range of each series group and merges them. The first group that yields values
		/// sets min and max, and later groups widen them. Empty groups at the front are skipped. An
		/// empty group after a filled one still merges the range GetSeriesValueRange returned for
		/// it.
		/// </summary>
		internal static bool CalculateValueRange( IList series, out double min, out double max, Charting18.Axis axis )
		{
			IList groups = GroupSeriesByAxisType( series );
			min = 0.0;
			max = 0.0;
			int emptyGroups = 0;		
			for (int i = 0; i < groups.Count; i++)
			{
				double groupMin;
				double groupMax;
				bool hasValues = GetSeriesValueRange( (ArrayList)groups[i], out groupMin, out groupMax );
				if (i == emptyGroups && !hasValues)
				{
					emptyGroups++;
					continue;
				}
				if (i == emptyGroups)
				{
					min = groupMin;
					max = groupMax;
					continue;
				}
				if (groupMin < min)
				{
					min = groupMin;
				}
				if (groupMax > max)
				{
					max = groupMax;
				}
			}
			// When no group yields values and IsTitleShown differs from IsMaxAuto, the range
			// becomes 0 to 1 and the matching fixed ends are written back to the axis.
			if (emptyGroups == groups.Count && axis.IsTitleShown() != axis.IsMaxAuto())
			{
				min = 0.0;
				max = 1.0;
				if (!axis.IsTitleShown())
				{
					axis.MinValue = 0.0;
				}
				if (!axis.IsMaxAuto())
				{
					axis.MaxValue = 1.0;
				}
			}
			else
			{
				// When IsTitleShown is false, the axis's MinValue replaces the computed min; when
				// IsMaxAuto is false, MaxValue replaces max. Both are converted to log space on a
				// logarithmic axis.
				if (!axis.IsTitleShown())
				{
					min = (axis.IsLogarithmic) ? axis.ToLogScale(axis.MinValue) : axis.MinValue ;
				}
				if (!axis.IsMaxAuto())
				{
					max = (axis.IsLogarithmic) ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue ;
				}
			}
			return AllSeriesPassPrimary( series );
		}
		/// <summary>
		/// Splits series into at most three groups, keeping input order. The first group holds
		/// series that match the first series' type or base type. The second holds series that
		/// match the first leftover's type. Everything else forms one last group. series[0] is read
		/// first, so the list must not be empty.
		/// </summary>
		private static IList GroupSeriesByAxisType( IList series )
		{
			SeriesModel.Series2 reference = (SeriesModel.Series2)series[0];
			ArrayList groups = new ArrayList();
			ArrayList remaining = new ArrayList();
			ArrayList firstGroup = new ArrayList();
			foreach (SeriesModel.Series2 item in series)
			{
				if (item.IsChartOrBaseChartType( new Stacking.ChartType[]
				{
					reference.Type
				} ))
				{
					firstGroup.Add( item );
				}
				else
				{
					remaining.Add( item );
				}
			}
			if (firstGroup.Count > 0)
			{
				groups.Add( firstGroup );
			}
			ArrayList secondGroup = new ArrayList();
			if (remaining.Count > 0)
			{
				reference = (SeriesModel.Series2)remaining[0];
				ArrayList candidates = new ArrayList();
				candidates.AddRange( remaining );
				remaining.Clear();
				foreach (SeriesModel.Series2 item in candidates)
				{
					if (item.IsChartOrBaseChartType( new Stacking.ChartType[]
					{
						reference.Type
					} ))
					{
						secondGroup.Add( item );
					}
					else
					{
						remaining.Add( item );
					}
				}
			}
			if (secondGroup.Count > 0)
			{
				groups.Add( secondGroup );
			}
			if (remaining.Count > 0)
			{
				groups.Add( remaining );
			}
			return groups;
		}
		/// <summary>
		/// Sorts the group in place with SeriesPlotOrderComparer, which also reorders the caller's
		/// list. The first series after sorting chooses the mode: stacked, percent-stacked or
		/// plain. Returns whether any value was found; the percent-stacked mode always returns
		/// true. The list must not be empty.
		/// </summary>
		private static bool GetSeriesValueRange( ArrayList list, out double min, out double max )
		{
			bool result = false;
			abu.SeriesPlotOrderComparer comparer = new abu.SeriesPlotOrderComparer();
			list.Sort(comparer);
			min = 0.0;
			max = 0.0;
			SeriesModel.Series2 first = (SeriesModel.Series2)list[0];
			if (first.IsStacked())
			{
				// For stacked line or area, every running sum through the series at a point counts
				// toward the range. For example, 5, -8 and 4 give sums 5, -3 and 1, so min is -3
				// and max is 5. The loop stops at the first series that is not stacked, and skips
				// points that are null or whose imethod_0 is true.
				if (first.IsStackedLineOrArea())
				{					
					int pointCount = GetMaxPointCount(list);
					bool isFirst = true;
					for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
					{
						double sum = 0.0;
						for (int i = 0; i < list.Count; i++)
						{
							SeriesModel.Series2 series = (SeriesModel.Series2)list[i];
							if (!series.IsStacked())
							{
								break;
							}
							DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
							if (point == null || point.imethod_0())
							{
								continue;
							}
							double y = point.YValue;
							sum += y;
							if (isFirst)
							{
								isFirst = false;
								result = true;
								min = sum;
								max = sum;
								continue;
							}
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
				else
				{					
					// For stacked bars and columns, positive and negative values are summed
					// separately at each point. The very first value seeds min when signCase is 1
					// and max when it is 2. After that, the first value at each point can lower
					// min or raise max under the same rule.
					int signCase = GetStackSignCase(list);
					int pointCount = GetMaxPointCount(list);
					bool isFirst = true;
					for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
					{
						double positiveSum = 0.0;
						double negativeSum = 0.0;
						bool hasPositive = false;
						bool hasNegative = false;
						bool firstInPoint = true;
						for (int i = 0; i < list.Count; i++)
						{
							SeriesModel.Series2 series = (SeriesModel.Series2)list[i];
							if (!series.IsStacked())
							{
								break;
							}
							DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
							if (point != null && !point.imethod_0())
							{						
								double y = point.YValue;
								if (isFirst)
								{
									isFirst = false;
									firstInPoint = false;
									result = true;
									if (signCase == 1)
									{
										min = y;
									}
									else
									{
										if (signCase == 2)
										{
											max = y;
										}
									}
								}
								else
								{
									if (firstInPoint)
									{
										firstInPoint = false;
										if (signCase == 1 && y < min)
										{
											min = y;
										}
										else
										{
											if (signCase == 2 && y > max)
											{
												max = y;
											}
										}
									}
								}
								if (y < 0.0)
								{
									hasNegative = true;
									negativeSum += y;
								}
								if (y > 0.0)
								{
									hasPositive = true;
									positiveSum += y;
								}
							}
						}
						// Compared only after all series at the point are summed. For example, 10,
						// -4 and 6 give a negative sum of -4 and a positive sum of 16.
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
			}
			else
			{
				// Percent ranges are whole percentages of the sum of magnitudes, truncated toward
				// zero by the int cast. Points whose total is zero are skipped, and min and max
				// start at 0, so the range always includes 0.
				if (first.IsPercentStacked())
				{
					result = true;
					// Uses the lowest and highest running sums, which start at 0. For example, 30,
					// -50 and 40 give sums 30, -20 and 20 over a total of 120, so min is
					// (int)-16.7 = -16 and max is 25.
					if (first.IsPercentStackedLineOrArea())
					{
						int pointCount = GetMaxPointCount(list);
						for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
						{
							double sum = 0.0;
							double absoluteTotal = 0.0;
							double lowest = 0.0;
							double highest = 0.0;
							for (int i = 0; i < list.Count; i++)
							{
								SeriesModel.Series2 series = (SeriesModel.Series2)list[i];
								if (!series.IsPercentStacked())
								{
									break;
								}
								DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
								if (point != null)
								{
									double y = point.YValue;
									sum += y;
									absoluteTotal += Math.Abs(y);
									if (sum < lowest)
									{
										lowest = sum;
									}
									if (sum > highest)
									{
										highest = sum;
									}
								}
							}
							if (absoluteTotal != 0.0)
							{
								int percent = (int)(100.0 * lowest / absoluteTotal);
								if (percent < min)
								{
									min = percent;
								}
								percent = (int)(100.0 * highest / absoluteTotal);
								if (percent > max)
								{
									max = percent;
								}
							}
						}
					}
					else
					{
						// Uses the negative and positive sums over the total. For example, 30 and
						// -10 give 75 and -25.
						int pointCount = GetMaxPointCount(list);
						for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
						{
							double absoluteTotal = 0.0;
							double positiveSum = 0.0;
							double negativeSum = 0.0;
							for (int i = 0; i < list.Count; i++)
							{
								SeriesModel.Series2 series = (SeriesModel.Series2)list[i];
								if (!series.IsPercentStacked())
								{
									break;
								}
								DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
								if (point != null)
								{
									double y = point.YValue;
									absoluteTotal += Math.Abs(y);
									if (y < 0.0)
									{
										negativeSum += y;
									}
									if (y > 0.0)
									{
										positiveSum += y;
									}
								}
							}
							if (absoluteTotal != 0.0)
							{
								if ((int)(100.0 * negativeSum / absoluteTotal) < min)
								{
									min = (int)(100.0 * negativeSum / absoluteTotal);
								}
								if ((int)(100.0 * positiveSum / absoluteTotal) > max)
								{
									max = (int)(100.0 * positiveSum / absoluteTotal);
								}
							}
						}
					}
				}
				else
				{
					bool isFirst = true;
					for (int i = 0; i < list.Count; i++)
					{
						PointStore.DataPointCollection points = ((SeriesModel.Series2)list[i]).GetPoints();
						for (int j = 0; j < points.Count; j++)
						{
							// Null points count as 0, and points whose imethod_0 is true are
							// skipped. A point whose imethod_6 is true marks the result as found
							// but adds nothing to the range.
							if (points[j] == null || !points[j].imethod_0())
							{
								if (points[j] != null && points[j].imethod_6())
								{
									result = true;
								}
								else
								{
									double y = (points[j] == null) ? 0.0 : points[j].YValue;
									if (isFirst)
									{
										min = y;
										max = y;
										result = true;
										isFirst = false;
									}
									else
									{
										if (y < min)
										{
											min = y;
										}
										if (y > max)
										{
											max = y;
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
	}
}
