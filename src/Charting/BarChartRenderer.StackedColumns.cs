/*
 * Lays out and draws stacked series for one chart area. ComputeColumnLayout places stacked columns
 * on a category axis and hands time-scale axes to ComputeDateAxisLayout. ComputeClusteredLayout
 * places stacked line points and hands time-scale axes to LayoutClusteredBars. Each method stacks
 * a point by adding the same-sign values of the series before it in the filtered series list, then
 * turns values into pixels by their ratio to the value-axis range. It then places error bars and
 * draws bars, series lines, drop lines, high-low lines or up/down bars. The column methods pass
 * consecutive bars to ConnectSeriesLines, which keeps the last bar in a list owned by the caller,
 * and all three return lists of object arrays describing the placed shapes.
 */
using System;
using System.Drawing;
using System.Collections;

namespace Charting
{
	internal partial struct BarChartRenderer
	{
		/// <summary>
		/// Returns one object[] {style index, point index, clipped rectangle, category axis,
		/// isFromHigh} for each bar that stays in the plot, passes the width test and has imethod_0
		/// false. Returns an empty list when the series is not among the stacked-column series of
		/// its axis group.
		/// </summary>
		internal static ArrayList ComputeColumnLayout(Graphics2.RenderContext context, age.ChartSeries chartSeries, Rectangle plotRect, int count)
		{
			l.ChartArea chart = chartSeries.GetChartArea();
			// Only stacked-column series count toward barCount, the filtered list and the stacking
			// sums below.
			Stacking.ChartType chartType = Stacking.ChartType.ColumnStacked;
			App.Charting4.SeriesCollection series = chart.GetSeriesCollection();
			AxisRoles.AxisGroup yAxisType = chartSeries.GetAxisGroup();
			bgq.Axis xAxis;
			bgq.Axis yAxis;
			int barCount;

			if(yAxisType == AxisRoles.AxisGroup.Primary)
			{
				xAxis = chart.GetPrimaryCategoryAxis();
				yAxis = chart.GetPrimaryValueAxis();
				barCount = series.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary, chartType);
			}
			else
			{
				xAxis = chart.GetSecondaryCategoryAxis();
				yAxis = chart.GetSecondaryValueAxis();
				barCount = series.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary, chartType);
			}

			// On a time-scale category axis, bars are placed by date-unit offset instead of by
			// point index, so a separate layout handles that case.
			if(xAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
				return ComputeDateAxisLayout(context, chartSeries, plotRect);

			// On a logarithmic axis the bounds pass through ato.ChartMath.ToLogValue, so every pixel span
			// below divides by the transformed range.
			double yAxisMaxValue = yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yAxis.MaxValue) : yAxis.MaxValue;
			double yAxisMinValue = yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yAxis.MinValue) : yAxis.MinValue;
			//y 轴的位置
			float axisPosition_Y = 0;
			// Y of the zero line is the share of the range above zero times the height, measured
			// from the top, or from the bottom when the axis is reversed. Example: max 100, min
			// -50 and height 300 give 200 pixels below plotRect.Y.
			if(!yAxis.IsPlotOrderReversed)
				axisPosition_Y = plotRect.Y + (float)yAxisMaxValue / (float)(yAxisMaxValue - yAxisMinValue)*plotRect.Height;
			else 
				axisPosition_Y = plotRect.Bottom - (float)yAxisMaxValue / (float)(yAxisMaxValue - yAxisMinValue)*plotRect.Height;

			// Overlap and gap width are percentages, so 100 becomes 1.0; at full overlap every
			// series' bar takes the same slot.
			float overlap = chartSeries.Overlap/100f;
			float gapWidth = chartSeries.GapWidth/100f;

            ArrayList barRectangles = new ArrayList();

			//求出刻度间隔
			int tickCount = 0;
			int categoryCount = count;
			// When yob is set, the axis maximum replaces the category count passed in.
			if(xAxis.yob)
				categoryCount = (int)xAxis.MaxValue;

			// With ticks on categories, n categories span n-1 intervals; a single category is
			// still given one interval instead of zero.
			if(!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
			{
				tickCount = categoryCount - 1;
				if(tickCount==0)
					tickCount = 1;
			}
			else
				tickCount = categoryCount;
			// width is the pixel span of one category slot.
			double width = plotRect.Width / (double)tickCount;

			float totalOffsetX = 0;
			IList seriesList = series.GetFilteredSeries(yAxisType, new Stacking.ChartType[1]{chartType});
			int seriesIndex = series.IndexOfFilteredSeries(chartSeries, yAxisType, new Stacking.ChartType[1]{chartType});
			if(seriesIndex == -1)
				return new ArrayList();

			int styleIndex = chartSeries.GetIndex();
			buw.PointCollection points = chartSeries.GetPoints();
			// Holds the rectangle and isFromHigh of the last bar that qualified for series lines;
			// ConnectSeriesLines replaces it through ref.
			ArrayList previousOutlines = new ArrayList();

			for(int i = 0; i < points.Count; ++i)
			{
                acj.DataPoint dataPointValue = points.GetPoint(i);
				
				// The slot is divided among barCount bars that overlap by overlap, plus one gap.
				// Example: width 120, 3 bars, overlap 0 and gap width 1.5 give 120/4.5 ≈ 26.7 per
				// bar and a 40-pixel gap. With overlap 1.0 the divisor is 2.5, so each bar is 48
				// wide and all bars share one position.
				float barWidth = (float)width / (barCount - overlap * (barCount - 1) + gapWidth);
				float space = barWidth*overlap;
				float gap = barWidth*gapWidth;

				// Each earlier series in the filtered list shifts this bar right by one bar width
				// less the overlap.
				totalOffsetX = seriesIndex*(barWidth-space);
				
				
				#region get x,y
                // Half the gap sits before the first bar; with ticks on categories the slot is
                // centered on its tick, hence the half-slot shift.
                float point_x = (float)width * i + gap/2 + totalOffsetX;
				if(!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
					point_x -= (float)(width / 2);
				// A reversed category axis mirrors the bar inside the plot; subtracting barWidth
				// keeps X as the mirrored rectangle's left edge.
				if(xAxis.IsPlotOrderReversed)
					point_x = plotRect.X + plotRect.Width - point_x - barWidth;
				else
					point_x = plotRect.X + point_x;
				#endregion
				

                ArrayList outlines = new ArrayList();

				double value = dataPointValue.YValue;//value绝对值越大，表示与轴的距离越远
				
				// valueNow is the stack height at this category: this value plus each earlier
				// series' value of the same sign at index i, skipping null points. Positive values
				// only add earlier values above 0 and negative ones only values at or below 0, so
				// the two kinds stack on opposite sides of the zero line. Example: earlier values
				// 10 and -5 with this value 20 give 30.
				double valueNow = value;
				if(value >= 0)
				{
					for(int a = 0; a < seriesIndex; ++a)
					{
                        acj.DataPoint dataPointValue2 = ((age.ChartSeries)seriesList[a]).GetPoints().GetPoint(i);
						if(dataPointValue2!=null)
						{
							double valueTemp2 = dataPointValue2.YValue;
							if(valueTemp2>0)
								valueNow += valueTemp2;
						}
					}
				}
				else
				{
					for(int a = 0; a < seriesIndex; ++a)
					{
                        acj.DataPoint dataPointValue2 = ((age.ChartSeries)seriesList[a]).GetPoints().GetPoint(i);
						if(dataPointValue2!=null)
						{
							double valueTemp2 = dataPointValue2.YValue;
							if(valueTemp2<=0)
								valueNow += valueTemp2;
						}
					}

				}

				// valuePixel is this segment's own height and lastValuePixel is the whole stack's
				// distance from the zero line, both scaled by the axis range.
				float valuePixel = (float)Math.Abs(value) / (float)((yAxisMaxValue - yAxisMinValue)) * plotRect.Height;
				float lastValuePixel = (float)Math.Abs(valueNow) / (float)((yAxisMaxValue - yAxisMinValue)) * plotRect.Height;

				bool flag = false;

				// A zero-height segment still gets a rectangle and a record, but DrawBar is
				// skipped for it.
				if(valuePixel==0)
				{
					flag = true;
				}

				// The error bar is anchored at the bar's horizontal center, at the outer end of
				// the stack.
				bdw.ErrorBar pd = chartSeries.GetYErrorBar();
				if(pd != null && pd.DisplayType != bcj.DisplayMode.None)
				{
					PointF point = new PointF(point_x+barWidth/2, axisPosition_Y);
					double outValue = 0;
					double inValue = 0;
					float outPixel = 0f;
					float inPixel = 0f;
					if(pd != null)
					{
						switch(pd.Type)
						{
							// Custom reads minus and plus amounts from the lists by point index
							// and uses 0 when a list is shorter. FixedValue uses Amount in both
							// directions. Percentage uses Amount percent of this point's absolute
							// value, so Amount 10 on a value of 250 gives 25.
							case ErrorKinds.ErrorBarType.Custom:
								outValue = pd.MinusValue.Count > i ? pd.GetNumericValue(pd.MinusValue[i]) : 0;
								inValue = pd.PlusValue.Count > i ? pd.GetNumericValue(pd.PlusValue[i]) : 0;
								break;
							case ErrorKinds.ErrorBarType.FixedValue:
								outValue = pd.Amount;
								inValue = outValue;
								break;
							case ErrorKinds.ErrorBarType.Percentage:
								outValue = pd.Amount * Math.Abs(value)/100;
								inValue = outValue;
								break;
						}
						outPixel = (float)outValue/(float)(yAxisMaxValue - yAxisMinValue)*plotRect.Height;
						inPixel = (float)inValue/(float)(yAxisMaxValue - yAxisMinValue)*plotRect.Height;
						
						// Moves the anchor from the zero line to the end of the stack: up for
						// positive values, down for zero or negative ones, with the directions
						// flipped on a reversed axis.
						if(!yAxis.IsPlotOrderReversed)
						{
							if(value<=0)
								point.Y += lastValuePixel;
							else
								point.Y -= lastValuePixel;
						}
						else
						{
							if(value<=0)
								point.Y -= lastValuePixel;
							else
								point.Y += lastValuePixel;
						}
					}
					pd.SetPosition(point, outPixel, inPixel);

				}


				// Turns lastValuePixel into the rectangle's top Y. A positive segment's top is the
				// end of the stack; a negative segment hangs below the axis, so its top is the
				// stack end less its own height. Example: axis 200, stack 30 pixels, negative
				// segment 10 pixels: top 220, and the bar covers 220 to 230.
				if(!yAxis.IsPlotOrderReversed)
				{
					if(value<0)
						lastValuePixel = axisPosition_Y + lastValuePixel - valuePixel;
					else 
						lastValuePixel = axisPosition_Y - lastValuePixel;
				}
				else
				{
					if(value<0)
						lastValuePixel = axisPosition_Y - lastValuePixel;
					else 
						lastValuePixel = axisPosition_Y + lastValuePixel - valuePixel;
				}
				
				if(dataPointValue.GetBorder().IsVisible())
				{
					valuePixel--;
				}
				// The height gets one extra pixel so the bar also covers the zero-line row. When
				// method_4().IsVisible() is true, the pixel is removed first.
				RectangleF recBar = new RectangleF(point_x , lastValuePixel, barWidth, valuePixel + 1);
				
				//修剪柱子的高度,使其顶端不会越过顶端
				if(recBar.Y < plotRect.Y)
				{
					// Cuts off the part above the plot top while keeping the bottom edge in place.
					recBar.Height -= plotRect.Y - recBar.Y;
					recBar.Y = plotRect.Y;
				}
				//修剪柱子的高度,使其假端不会越过尾端
				if(recBar.Bottom>plotRect.Bottom+1)
					recBar.Height -= recBar.Bottom - plotRect.Bottom;
	
				
				//如果柱子不在坐标区域内,那么不进行绘图.
				if(!(recBar.Right<plotRect.X) && !(recBar.Left>plotRect.Right))
				{
					//修剪柱子
					if(recBar.X < plotRect.X)
					{
						// Left overhang is removed by moving X to the plot edge; right overhang is
						// removed by shrinking the width.
						recBar.Width -= plotRect.X - recBar.X;
						recBar.X = plotRect.X;
					}
					else if(recBar.Right>plotRect.Right)
						recBar.Width -= recBar.Right - plotRect.Right;
					
					// A bar clipped to less than about a third of its full width is neither drawn
					// nor recorded. Example: barWidth 48 needs a clipped width of at least 14.67.
					if(recBar.Width+1>= (barWidth-1)/3)
					{
						//记录阴影信息
						if(!flag)
							DrawBar(context, dataPointValue, recBar,chart.GetPalette(chartSeries.UsesStylePalette()).GetColor(styleIndex),axisPosition_Y,yAxis);
						//如果Height/2小于axisPosition的位置或者value>=0且不是yAxisReversed的时候  true
						bool isFromHigh = (recBar.Y+recBar.Height/2 < axisPosition_Y)
							|| ( value == 0 && yAxis.IsPlotOrderReversed == false);
                        // Record read by position: style index, point index, clipped rectangle,
                        // category axis, isFromHigh. isFromHigh is true when the bar's middle lies
                        // above the zero line, so its outer end is the top edge; zero values on a
                        // normal axis also count as from high.
                        object[] pl_SeriesStructV3 = new object[]
                        {
                            styleIndex,
                            i,
                            recBar,
                            xAxis, 
                            isFromHigh
                        };
						//如果shape是上升或者下降不显示,则此shap将被忽略
						if(!dataPointValue.imethod_0())
							barRectangles.Add(pl_SeriesStructV3);

						//查询此shap所属的series是否显示DataPoint间的连线
						if(chartSeries.HasSeriesLines)
						{
							// ConnectSeriesLines reads these back by position: [0] is the
							// rectangle and [1] is isFromHigh.
							outlines.Add(recBar);
							outlines.Add(isFromHigh);
						}
					}
				}

				// Called for every point, even when no bar qualified. An empty outline list leaves
				// the previous bar in place, so the next qualifying bar connects back to it.
				ConnectSeriesLines(context, chartSeries, ref previousOutlines, outlines);
			}

			return barRectangles;
		}

		/// <summary>
		/// Draws one series line from the kept bar to the current bar, then keeps the current bar
		/// if there is one. Both lists are either empty or hold [rectangle, isFromHigh]; nothing is
		/// drawn unless both are filled and the series has series lines.
		/// </summary>
		private static void ConnectSeriesLines(Graphics2.RenderContext context, age.ChartSeries chartSeries, ref ArrayList lastOutlines, ArrayList backOutlines)
		{
			if(lastOutlines.Count>0 && backOutlines.Count>0 && chartSeries.HasSeriesLines)
			{
				RectangleF next_rect = (RectangleF)lastOutlines[0];
				bool next_is_from_high = (bool)lastOutlines[1];
				RectangleF curr_rect = (RectangleF)backOutlines[0];
				bool curr_is_from_high = (bool)backOutlines[1];
				PointF point2;
				PointF point1;



				// When the kept bar lies left of the current one, the line runs from its right
				// edge to the current bar's left edge; otherwise it runs from its left edge to the
				// current bar's right edge. Each end uses the top edge for a bar from high and the
				// bottom edge otherwise.
				if(next_rect.X < curr_rect.X)
				{
					point1 = next_is_from_high ?
						new PointF(next_rect.Right, next_rect.Top):
						new PointF(next_rect.Right, next_rect.Bottom);

					point2 = curr_is_from_high ?
						new PointF(curr_rect.Left, curr_rect.Top):
						new PointF(curr_rect.Left, curr_rect.Bottom);
				}
				else
				{
					point1 = next_is_from_high ?
						new PointF(next_rect.Left, next_rect.Top):
						new PointF(next_rect.Left, next_rect.Bottom);

					point2 = curr_is_from_high ?
						new PointF(curr_rect.Right, curr_rect.Top):
						new PointF(curr_rect.Right, curr_rect.Bottom);
				}
						
				//是否显示DataPoint间的连线
				PointF pointa = point1;
				PointF pointb = point2;

				Charting.Lines.LineHelper.DrawLinePoints(context,pointa,pointb,chartSeries.GetSeriesLineStyle());
			}
			
			// Assigning through ref updates the caller's list; an empty current list keeps the old
			// bar.
			if(backOutlines.Count>0)
				lastOutlines = backOutlines;
			

		}

		/// <summary>
		/// Stacked-column layout for a time-scale category axis: each bar sits at the date-unit
		/// offset of its category from the axis minimum rather than at its point index. Returns the
		/// same records as ComputeColumnLayout.
		/// </summary>
		private static ArrayList ComputeDateAxisLayout(Graphics2.RenderContext context, age.ChartSeries chartSeries, Rectangle plotRect)
		{
			l.ChartArea chart = chartSeries.GetChartArea();
			bgq.Axis xAxis;
			bgq.Axis yAxis;
			AxisRoles.AxisGroup yAxisType = chartSeries.GetAxisGroup();
			
			Stacking.ChartType AxisID = Stacking.ChartType.ColumnStacked;

			App.Charting4.SeriesCollection series = chart.GetSeriesCollection();

			float overlap = chartSeries.Overlap/100f;
			float gapWidth = chartSeries.GapWidth/100f;

			int seriesCount;

			ArrayList cates;

			if(yAxisType == AxisRoles.AxisGroup.Primary)
			{
				xAxis = chart.GetPrimaryCategoryAxis();
				yAxis = chart.GetPrimaryValueAxis();
				seriesCount = series.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary, AxisID);
				// cates comes from the axis group's series group; its count drives the loop, and
				// the string form of each entry is parsed as an integer date value.
				cates = Charting11.AxisScaleHelper.CollectCategoryIndices(chart.GetSeriesCollection().GetFirstGroup(), chartSeries.GetChartArea().vmethod_0());
			}
			else
			{
				xAxis = chart.GetSecondaryCategoryAxis();
				yAxis = chart.GetSecondaryValueAxis();
				seriesCount = series.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary, AxisID);
				cates = Charting11.AxisScaleHelper.CollectCategoryIndices(chart.GetSeriesCollection().GetSecondGroup(), chartSeries.GetChartArea().vmethod_0());
			}
			
			//y 轴的位置
			float axisPosition_Y = 0;
			// Same zero-line position as the category layout, but using the raw bounds with no
			// logarithmic transform.
			if(!yAxis.IsPlotOrderReversed)
				axisPosition_Y = plotRect.Y + (float)yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;
			else 
				axisPosition_Y = plotRect.Bottom - (float)yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;

			ArrayList bbols_atWholeSeries = new ArrayList();

			int categories = cates.Count;

			Units.DateUnit xUnit = xAxis.BaseUnitScale;
			int xMin = (int)xAxis.MinValue;
			int xMax = (int)xAxis.MaxValue;

			int tickCount = 0;
			// GetUnitDifference counts base units from xMin to xMax; as with categories, placement
			// between ticks needs one more slot.
			if(!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
			{
				tickCount = App.Charting.AxisLabelLayout.GetUnitDifference(xUnit,xMax,xMin,chartSeries.GetChartArea().vmethod_0());
				if(tickCount == 0)
					tickCount = 1;
			}
			else
				tickCount = App.Charting.AxisLabelLayout.GetUnitDifference(xUnit,xMax,xMin,chartSeries.GetChartArea().vmethod_0())+1;

			double width = (double)plotRect.Width / tickCount;

			ArrayList backOutlines = new ArrayList();
			for(int i=0;i<categories;++i)
			{
                // Point i of this series pairs with cates[i]; a null point leaves that category
                // without a bar.
                acj.DataPoint series_dataPoint = chartSeries.GetPoints().GetPoint(i);


				float seriesGap = (float)(width/(seriesCount - overlap*(seriesCount - 1) + gapWidth));
				float space = seriesGap*overlap;
				float gap = seriesGap*gapWidth;

				// Moves the category to the start of its unit period, then turns it into a slot
				// index: the number of base units from xMin.
				int category = int.Parse(cates[i].ToString());
				category = App.Charting.AxisLabelLayout.GetPeriodStart(xUnit, category, chartSeries.GetChartArea().vmethod_0());
				int cateTmp = App.Charting.AxisLabelLayout.GetUnitDifference(xUnit,category,xMin,chartSeries.GetChartArea().vmethod_0());
				
				float x = (float)(width*cateTmp);
				if(!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
					x -= (float)(width/2);
				float x2 = 0f;
				// Here the one-pixel inset and half the gap are applied before mirroring, and
				// seriesGap itself is the bar width.
				if(xAxis.IsPlotOrderReversed)
					x2 = plotRect.X + plotRect.Width - x - gap/2 - seriesGap - 1;
				else 
					x2 = plotRect.X + x + gap/2+1;

				IList series_V = series.GetFilteredSeries(yAxisType, new Stacking.ChartType[1]{AxisID});
				// The index does not depend on i, so a series outside the filter returns the
				// still-empty list on the first pass.
				int seriesCategoriesCount = series.IndexOfFilteredSeries(chartSeries,yAxisType, new Stacking.ChartType[1]{AxisID});

				if(seriesCategoriesCount == -1)
					return bbols_atWholeSeries;

				int seriesStandardBarWidth = chartSeries.GetIndex();
				// Shifts by the number of earlier series times the bar width less the overlap,
				// leftward when the axis is reversed.
				if(xAxis.IsPlotOrderReversed)
					x2 -= seriesCategoriesCount*(seriesGap-space);
				else
					x2 += seriesCategoriesCount*(seriesGap-space);

                ArrayList bsh_ThisSeries = new ArrayList();

				if(series_dataPoint != null)
				{
                    double value = series_dataPoint.YValue;
					// Stacking and pixel conversion follow ComputeColumnLayout: only earlier
					// values of the same sign are added.
					double value_tmp = value;
					if(value >= 0)
					{
						for(int a = 0; a < seriesCategoriesCount; ++a)
						{
							acj.DataPoint dataPointValue2 = ((age.ChartSeries)series_V[a]).GetPoints().GetPoint(i);
							if(dataPointValue2!=null)
							{
								double valueTemp2 = dataPointValue2.YValue;
								if(valueTemp2>0)
									value_tmp += valueTemp2;
							}
						}
					}
					else
					{
						for(int a = 0; a < seriesCategoriesCount; ++a)
						{
							acj.DataPoint dataPointValue2 = ((age.ChartSeries)series_V[a]).GetPoints().GetPoint(i);
							if(dataPointValue2!=null)
							{
								double valueTemp2 = dataPointValue2.YValue;
								if(valueTemp2<=0)
									value_tmp += valueTemp2;
							}
						}
					}

					float value_pixel = (float)Math.Abs(value)/(float)(yAxis.MaxValue - yAxis.MinValue) * plotRect.Height;
					float value_pixel_tmp = (float)Math.Abs(value_tmp)/(float)(yAxis.MaxValue - yAxis.MinValue) * plotRect.Height;

					bool areaHeightOfZero = false;

					if(value_pixel == 0)
						areaHeightOfZero = true;

					bdw.ErrorBar pd = chartSeries.GetYErrorBar();
					
					if(pd != null && pd.DisplayType != bcj.DisplayMode.None)
					{
						PointF point = new PointF(x2+seriesGap/2, axisPosition_Y);
						double outerValue = 0;
						double innerValue = 0;
						float outerPixelValue = 0;
						float innerPixelValue = 0;

						if(pd != null)
						{
							switch(pd.Type)
							{
								case ErrorKinds.ErrorBarType.Custom:
									outerValue = pd.MinusValue.Count > i ? pd.GetNumericValue(pd.MinusValue[i]) : 0;
									innerValue = pd.PlusValue.Count > i ? pd.GetNumericValue(pd.PlusValue[i]) : 0;
									break;
								case ErrorKinds.ErrorBarType.FixedValue:
									outerValue = pd.Amount;
									innerValue = outerValue;
									break;
								case ErrorKinds.ErrorBarType.Percentage:
									outerValue = pd.Amount * Math.Abs(value)/100;
									innerValue = outerValue;
									break;
							}
							outerPixelValue = (float)outerValue/(float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;
							innerPixelValue = (float)innerValue/(float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;
							
							if(!yAxis.IsPlotOrderReversed)
							{
								if(value <= 0)
									point.Y += value_pixel_tmp;
								else
									point.Y -= value_pixel_tmp;
							}
							else
							{
								if(value <= 0)
									point.Y -= value_pixel_tmp;
								else
									point.Y += value_pixel_tmp;
							}
						}

						pd.SetPosition(point, outerPixelValue, innerPixelValue);
					}

					if(!yAxis.IsPlotOrderReversed)
					{
						if(value<0)
							value_pixel_tmp = axisPosition_Y + value_pixel_tmp - value_pixel;
						else 
							value_pixel_tmp = axisPosition_Y - value_pixel_tmp;
					}
					else
					{
						if(value<0)
							value_pixel_tmp = axisPosition_Y - value_pixel_tmp;
						else 
							value_pixel_tmp = axisPosition_Y + value_pixel_tmp - value_pixel;
					}
					
					if(series_dataPoint.GetBorder().IsVisible())
					{
						value_pixel--;
					}
					// Rectangle top, clipping and the width test follow ComputeColumnLayout, with
					// seriesGap as the full bar width.
					RectangleF recBar = new RectangleF(x2 , value_pixel_tmp, seriesGap, value_pixel + 1);
					//修建柱高
					if(recBar.Y < plotRect.Y)
					{
						recBar.Height -= plotRect.Y - recBar.Y;
						recBar.Y = plotRect.Y;
					}

					if(recBar.Bottom > plotRect.Bottom+1)
						recBar.Height -= recBar.Bottom - plotRect.Bottom;

					if(!(recBar.Right < plotRect.X) && !(recBar.Left > plotRect.Right))
					{
						//修建柱子宽度
						if(recBar.X < plotRect.X)
						{
							recBar.Width -= plotRect.X - recBar.X;
							recBar.X = plotRect.X;
						}
						else if(recBar.Right > plotRect.Right)
							recBar.Width -= recBar.Right - plotRect.Right;

						//太窄的柱子不绘制阴影
						if(recBar.Width+1 >= (seriesGap-1)/3)
						{
							//显示shadow
							if(!areaHeightOfZero)
								DrawBar(context,series_dataPoint,recBar,
									chart.GetPalette(chartSeries.UsesStylePalette()).GetColor(seriesStandardBarWidth),axisPosition_Y,yAxis);

							bool isFromHigh = (recBar.Y+recBar.Height/2 < axisPosition_Y) || ( value == 0 && yAxis.IsPlotOrderReversed == false);

							object[] pl_SeriesStructV3 = new object[]
							{
								seriesStandardBarWidth,
								i,
								recBar,
								xAxis,
								isFromHigh
							};
							//显示shape是否上升或者下降
							if(!series_dataPoint.imethod_0())
								bbols_atWholeSeries.Add(pl_SeriesStructV3);

							//////////渲染dataPoint间的连线
							if(chartSeries.HasSeriesLines)
							{
								bsh_ThisSeries.Add(recBar);
								bsh_ThisSeries.Add(isFromHigh);
							}
						}
					}
				}

				ConnectSeriesLines(context, chartSeries, ref backOutlines, bsh_ThisSeries);
			}

			return bbols_atWholeSeries;
		}

		/// <summary>
		/// Lays out stacked line series (LineStacked and LineMarkersStacked): each point is placed
		/// at its stacked height, and chartSeries' line, drop lines and error bars are drawn.
		/// High-low lines and up/down bars are drawn per category across the processed series.
		/// Returns object[] {style index, point index, point, category axis} for each non-null
		/// point of chartSeries whose imethod_0 is false.
		/// </summary>
		internal static ArrayList ComputeClusteredLayout(Graphics2.RenderContext context, age.ChartSeries chartSeries, Rectangle plotRect, float tmp_width, int count)
		{
            ArrayList bbols_atWholeSeries = new ArrayList();//四个参数

			l.ChartArea chart = chartSeries.GetChartArea();
			Stacking.ChartType[] AxisType = new Stacking.ChartType[]{Stacking.ChartType.LineStacked,Stacking.ChartType.LineMarkersStacked};

			AxisRoles.AxisGroup yAxisType = chartSeries.GetAxisGroup();
			bgq.Axis xAxis;
			bgq.Axis yAxis;
			if(yAxisType == AxisRoles.AxisGroup.Primary)
			{
				xAxis = chart.GetPrimaryCategoryAxis();
				yAxis = chart.GetPrimaryValueAxis();
			}
			else
			{
				xAxis = chart.GetSecondaryCategoryAxis();
				yAxis = chart.GetSecondaryValueAxis();
			}

			if(xAxis.CategoryType == Categories.AxisCategoryType.TimeScale)
				return LayoutClusteredBars(context,chartSeries,plotRect,tmp_width);

			//Y轴位置
			float axisPosition_Y = 0;
			// Zero-line Y, computed as in the column layout on the raw axis bounds.
			if(!yAxis.IsPlotOrderReversed)
				axisPosition_Y = plotRect.Y + (float)yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;
			else 
				axisPosition_Y = plotRect.Bottom - (float)yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)*plotRect.Height;

			App.Charting4.SeriesCollection series = chart.GetSeriesCollection();
			// categories counts every series in the collection, not categories. The up/down bar
			// end point is read from the last list in bsh.
			int categories = series.Count;
			float gapWidth = chartSeries.GapWidth/100f;

			//DropLine
			bool HasDropLines = chartSeries.HasDropLines;
			cma.LineStyle dropLinePen = chartSeries.GetDropLineStyle();

			cma.LineStyle HighLowPen = chartSeries.GetHighLowLineStyle() ;
			//up down bar
			bxy.BarFill UpBarPen = chartSeries.GetDownBarsFill();
			bxy.BarFill DownBarPen = chartSeries.GetUpBarsFill();
			
			// bsh collects one point list per processed series, in filtered order; backOutlines
			// holds chartSeries' own points, with nulls for missing ones, and is passed to
			// DrawMarkers.
			ArrayList bsh = new ArrayList();
			ArrayList backOutlines = new ArrayList();

			int tickCount = 0;
			int categorys = count;
			if(xAxis.yob)
				categorys = (int)xAxis.MaxValue;

			if(!xAxis.AxisBetweenCategories && !chart.IsDataTableShown)
			{
				tickCount = categorys - 1;
				if(tickCount==0)
					tickCount = 1;
			}
			else
				tickCount = categorys;
			double width = plotRect.Width / (double)tickCount;

			//获取有几个Series
			IList seriesV = series.GetFilteredSeries(yAxisType, AxisType);
			

			#region 渲染Area
		
			for(int seriesCount=0;seriesCount < seriesV.Count;++seriesCount)
			{
				age.ChartSeries series_V = (age.ChartSeries)seriesV[seriesCount];
				int cat_ser_count = 0;
				int bs_count = 0;		//本series共有几个BaseSizeBar
				Pen curPen1 = null;		//本series边界线的 GDI+ definition

				// && binds tighter than ||, so another series is skipped when the chart isolates
				// series, or when chartSeries draws neither up/down bars nor high-low lines, which
				// are the only uses of other series' point lists.
				if(chart.IsSeriesIsolated() && !series_V.Equals(chartSeries) || !chartSeries.HasUpDownBars && !chartSeries.HasHighLowLines() && !series_V.Equals(chartSeries))
					continue;


				cat_ser_count = series.IndexOfFilteredSeries(series_V, yAxisType, AxisType);
				bs_count = series_V.GetIndex();
				ArrayList _bsh = new ArrayList();
				buw.PointCollection cats = series_V.GetPoints();
				
				#region 装配Series中的dataPoint
			
				// Loops over count categories rather than the series' own point count, so every
				// list in bsh gets exactly count entries.
				for(int i = 0; i < count; ++i)
				{
					//计算x值并保存给 x
					acj.DataPoint dataPointValue = cats.GetPoint(i);
					if(dataPointValue != null)
					{
						// The pen follows the border of the last non-null point; each new pen
						// disposes the previous one.
						if(curPen1 != null)
							curPen1.Dispose();
						
						curPen1 = Charting.Lines.LineHelper.CreateLinePen(dataPointValue.GetBorder());
						
						// Line points sit one pixel right of the slot start, moved to the slot
						// center when categories fall between ticks. Example: width 100, i 2,
						// between ticks: 251 pixels from the plot's left edge.
						float width_for_bar = (float)width * i + 1;
						if(xAxis.AxisBetweenCategories || chart.IsDataTableShown)
							width_for_bar += (float)(width/2);

						if(xAxis.IsPlotOrderReversed)
							width_for_bar = plotRect.X + plotRect.Width - width_for_bar;
						else 
							width_for_bar = plotRect.X + width_for_bar;

						double value = dataPointValue.YValue;//value绝对值越大,表示与此axis轴距离越远
						//计算堆积柱子的起始高度
						double value_tmp = value;
						if(value >= 0)
						{
							for(int a = 0; a < cat_ser_count; ++a)
							{
								acj.DataPoint dataPointValue2 = ((age.ChartSeries)seriesV[a]).GetPoints().GetPoint(i);
								if(dataPointValue2!=null)
								{
									double valueTemp2 = dataPointValue2.YValue;
									if(valueTemp2>0)
										value_tmp += valueTemp2;
								}
							}
						}
						else
						{
							for(int a = 0; a < cat_ser_count; ++a)
							{
								acj.DataPoint dataPointValue2 = ((age.ChartSeries)seriesV[a]).GetPoints().GetPoint(i);
								if(dataPointValue2!=null)
								{
									double valueTemp2 = dataPointValue2.YValue;
									if(valueTemp2<=0)
										value_tmp += valueTemp2;
								}
							}

						}
						float value_pixel_tmp = (float)Math.Abs(value_tmp) / (float)(yAxis.MaxValue - yAxis.MinValue) * plotRect.Height;

						bdw.ErrorBar pd = chartSeries.GetYErrorBar();
						//渲染DataPoint
						if(pd != null && pd.DisplayType != bcj.DisplayMode.None)
						{
							PointF point = new PointF(width_for_bar, axisPosition_Y);
							double outerValue = 0;
							double innerValue = 0;
							float outerPixelValue = 0;
							float innerPixelValue = 0;

							// Error-bar amounts are computed only for points whose imethod_0 is
							// false and are applied only for chartSeries.
							if(pd != null && !dataPointValue.imethod_0())
							{
								//用不同的方式求出内外value并求出其对应的 pixel值
								switch(pd.Type)
								{
									case ErrorKinds.ErrorBarType.Custom:
										outerValue = pd.MinusValue.Count > i ? pd.GetNumericValue(pd.MinusValue[i]) : 0;
										innerValue = pd.PlusValue.Count > i ? pd.GetNumericValue(pd.PlusValue[i]) : 0;
										break;
									case ErrorKinds.ErrorBarType.FixedValue:
										outerValue = pd.Amount;
										innerValue = outerValue;
										break;
									case ErrorKinds.ErrorBarType.Percentage:
										outerValue = pd.Amount * Math.Abs(value)/100;
										innerValue = outerValue;
										break;
								}
								outerPixelValue = (float)outerValue/((float)(yAxis.MaxValue - yAxis.MinValue))*plotRect.Height;
								innerPixelValue = (float)innerValue/((float)(yAxis.MaxValue - yAxis.MinValue))*plotRect.Height;
								

								if(!yAxis.IsPlotOrderReversed)
								{
									if(value<0)
										point.Y += value_pixel_tmp;
									else
										point.Y -= value_pixel_tmp;
								}
								else
								{
									if(value<0)
										point.Y -= value_pixel_tmp;
									else
										point.Y += value_pixel_tmp;
								}
							}

							if(series_V.Equals(chartSeries) && !dataPointValue.imethod_0())
								pd.SetPosition(point, outerPixelValue, innerPixelValue);
						}
						
						// Turns the stacked distance into a screen Y on the matching side of the
						// zero line.
						if(!yAxis.IsPlotOrderReversed)
						{
							if(value<0)
								value_pixel_tmp = axisPosition_Y + value_pixel_tmp;
							else 
								value_pixel_tmp = axisPosition_Y - value_pixel_tmp;
						}
						else
						{
							if(value<0)
								value_pixel_tmp = axisPosition_Y - value_pixel_tmp;
							else 
								value_pixel_tmp = axisPosition_Y + value_pixel_tmp;
						}
						PointF dataptPoint = new PointF(width_for_bar, value_pixel_tmp);
						_bsh.Add(dataptPoint);

						// For chartSeries only: a drop line runs vertically from the point to the
						// Y given by tmp_width, and the point goes to backOutlines and, unless
						// imethod_0 is true, to the returned records.
						if(series_V.Equals(chartSeries))
						{
							//渲染DropLines
							if(HasDropLines)
								Charting.Lines.LineHelper.DrawLine(context,width_for_bar, value_pixel_tmp, width_for_bar, tmp_width, dropLinePen);

							backOutlines.Add(dataptPoint);
							if(!dataPointValue.imethod_0())
							{
								//装配少量dataPoint信息,用于渲染up down符合
								object[] pl_SeriesStructV3 = new object[]
								{
									bs_count,
									i,
									dataptPoint,
									xAxis
								};
								bbols_atWholeSeries.Add(pl_SeriesStructV3);
							}
						}
					}
					else
					{
						// A null entry keeps each bsh list aligned by category index and aligned
						// with backOutlines.
						_bsh.Add(null);
						if(series_V.Equals(chartSeries))
							backOutlines.Add(null);
					}
				}
				#endregion
			
				// Only chartSeries draws its line; if all its points were null, the series line
				// format supplies the pen.
				if(series_V.Equals(chartSeries))
				{
					//series's pen
					
					if(curPen1 == null)
						curPen1 = Charting.Lines.LineHelper.CreateLinePen(series_V.GetLineFormat());
					
					DrawLine(context,series_V,_bsh,curPen1,plotRect);
				}
				
				if(curPen1 != null)	curPen1.Dispose();

				bsh.Add(_bsh);
			}

			//Series's HighLow Line
			for(int a=0;a<count;++a)
			{
				// For category a, scans that index in each processed series' list. HeightMax and
				// HeightMin end as the largest and smallest Y among non-null points, and cur_x as
				// the X of the last one. The start point comes from the first list and the end
				// point from the last list.
				bool foundHigh = false;
				bool foundLow = false;
				float HeightMax = 0;
				float HeightMin = 0;
				float cur_x = 0;
				bool isFoundStPt = false;
				bool isFoundEdPt = false;
				float height_stPt = 0;
				float height_edPt = 0;


				for(int b=0;b<bsh.Count;++b)
				{
					ArrayList c= (ArrayList)bsh[b];
					if(c.Count>a && c[a]!=null)
					{
						PointF p = (PointF)c[a];
						cur_x = p.X;
						if(!foundHigh)
						{
							HeightMax = p.Y;
							foundHigh = true;
						}
						else
						{//查询摸一点在本series内是最高点还是最低点
							if(!foundLow)
							{
								if(HeightMax < p.Y)
								{
									HeightMin = HeightMax;
									HeightMax = p.Y;
									foundLow = true;
								}
								else
								{
									HeightMin = p.Y;
									foundLow = true;
								}
							}
							else
							{
								if(HeightMax < p.Y) HeightMax = p.Y;
								if(HeightMin > p.Y) HeightMin = p.Y;
							}
						}
					
						// With a single list, index 0 takes the start branch, so no end point is
						// found and no up/down bar is drawn.
						if(b==0)
						{
							height_stPt = p.Y;
							isFoundStPt = true;
						}
						else if(b==bsh.Count-1)
						{
							height_edPt = p.Y;
							isFoundEdPt = true;
						}
					}
				}
			
				if(chartSeries.HasHighLowLines())
				{
					if(foundHigh)
					{
						// A high-low line needs at least two points and is drawn only when
						// ClipValuesToRect returns true, using the coordinates as that call leaves
						// them.
						if(foundLow && ClipValuesToRect(yAxis.GetMajorTickLength(),plotRect,ref cur_x,ref HeightMax,ref cur_x,ref HeightMin))
							Charting.Lines.LineHelper.DrawLine(context,cur_x,HeightMax,cur_x,HeightMin,HighLowPen);
					}
				}
				
				if(chartSeries.HasUpDownBars)
				{
					if(isFoundStPt)
					{
						if(isFoundEdPt)
						{
							//产生Rectangle的参数
							int c = (int)(width/(1 + gapWidth));
							RectangleF tmp_rec;
							tmp_rec =  default(RectangleF);
							// A start Y at or above the end Y on screen is filled with DownBarPen,
							// otherwise with UpBarPen; the rectangle spans the two Ys and is
							// centered on cur_x.
							if(height_stPt <= height_edPt)
							{
								//产生长方形以显示 up down bar
								tmp_rec.Width = c;
								tmp_rec.Height = height_edPt - height_stPt;
								tmp_rec.X = cur_x - tmp_rec.Width/2;
								tmp_rec.Y = height_stPt;
								DrawFilledBox(context,DownBarPen, tmp_rec);
							}
							else
							{//产生长方形以显示 up down bar
								tmp_rec.Width = c;
								tmp_rec.Height = height_stPt - height_edPt;
								tmp_rec.X = cur_x - tmp_rec.Width/2;
								tmp_rec.Y = height_edPt;
								DrawFilledBox(context,UpBarPen, tmp_rec);
							}
						}
					}
				}
			}
			#endregion
		
			// Markers for chartSeries' points are drawn last, over the lines and bars.
			DrawMarkers(context,chartSeries,backOutlines,plotRect);

			return bbols_atWholeSeries;
		}

	}
}
