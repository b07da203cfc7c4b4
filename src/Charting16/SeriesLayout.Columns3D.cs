/*
 * Lays out and draws column series for a chart area. BuildBarLayout places each point of one bar
 * group as a share of its category's absolute total. It draws drop lines and queues error-bar
 * segments, then draws high-low lines and up/down bars from the points of every series it
 * processed, and returns a record for each drawn point. The clustered, stacked and 100% stacked
 * drawers visit each category and each series, turn values into pixel positions from the value
 * axis range and the axis layout, pass each bar to LayoutBarLabel and pass the label anchors to
 * DrawDataLabels. When the category axis type is Scatter, the clustered and stacked drawers hand
 * off to date-axis variants, which put each category in a slot counted in base units from the axis
 * minimum. The 100% drawer hands off to DrawSeriesBars instead.
 */
using System;
using System.Collections;
using System.Drawing;
namespace Charting16
{
	internal partial struct SeriesLayout
	{
		#region BAR CHART

		/// <summary>
		/// Lays out the bars of a bar group and draws its drop lines, high-low lines and up/down bars
		/// </summary>
		/// <param name="context">Render context</param>
		/// <param name="barGroup">BarGroup Object</param>
		/// <param name="plotRect">Bounds of the Axes</param>
		/// <param name="yZero">Position of yZero.</param>
		/// <returns>Arraylist with series index, point index, position and category axis of each drawn point.</returns>
		private static ArrayList BuildBarLayout(Graphics2.RenderContext context, SeriesModel.Series2 barGroup, Rectangle plotRect, float yZero)
		{
			// The chart area of the bar group supplies every axis, the series collection and the
			// 3D flag used below.
			ChartModel2.ChartArea area = barGroup.GetChartArea();

			// Only Column and Square series are gathered into groupSeries and counted when the
			// stack index is looked up, so other chart types in the area never add to a stacked
			// value or a category total.
			Stacking.ChartType[] chartTypes = new Stacking.ChartType[]{ Stacking.ChartType.Column, Stacking.ChartType.Square};
			AxisRoles.AxisGroup axisGroup = barGroup.GetAxisGroup();
			SeriesList.SeriesCollection seriesList = area.GetSeriesCollection();

			// GapWidth is a percentage turned into a ratio: 150 gives 1.5. It is used only to
			// narrow the up/down bars at the end, where barWidth 100 gives 100/(1+1.5) = 40.
			float gapRatio = barGroup.GapWidth/100f;

			/* variable declaration part */
			Charting18.Axis categoryAxis;
			Charting18.Axis valueAxis;
			ArrayList categoryLabels;

			// The Horizontal group reads the primary category and value axes and the primary
			// category values. Any other group reads the secondary ones.
			if (axisGroup == AxisRoles.AxisGroup.Horizontal)
			{
				categoryAxis = area.GetCategoryAxis();
				valueAxis = area.GetValueAxis();
				// Each entry of categoryLabels is later read back with int.Parse as a category
				// number, so every entry must print as integer text. Its count sets how many
				// points of each series are visited.
				categoryLabels = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem());
			}
			else
			{
				categoryAxis = area.GetSecondaryCategoryAxis();
				valueAxis = area.GetSecondaryValueAxis();
				categoryLabels = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem());
			}

			// zeroY is computed from the value axis range, not taken from the yZero parameter,
			// which only ends the drop lines. Example: Max 100, Min 0, Height 200 and Y 10 give 10
			// + 200 = 210, the bottom edge. Max 50 and Min -50 give the middle. With a reversed
			// axis the same distance is measured up from Bottom.
			float zeroY = 0.0f; // Position of the zero Y value
			if (!valueAxis.IsPlotOrderReversed)
				zeroY = plotRect.Y + (float)valueAxis.MaxValue/(float)(valueAxis.MaxValue - valueAxis.MinValue) *plotRect.Height; //Absolute
			else
				zeroY = plotRect.Bottom - (float)valueAxis.MaxValue/(float)(valueAxis.MaxValue - valueAxis.MinValue)*plotRect.Height; //Absolute

			/*BAR CHART DOWN DROP PART*/
			bool hasDropLines = barGroup.HasDropLines;

			Canvas2.LineFormat dropLineFormat = barGroup.GetDropLineFormat();
			Canvas2.LineFormat highLowLineFormat = barGroup.GetHighLowLineFormat();
			
			nf.BarFillStyle downBarFill = barGroup.GetUpBarsFill();
			nf.BarFillStyle upBarFill = barGroup.GetDownBarsFill();

			// categoryCount also bounds the up/down loop, because every processed series list gets
			// exactly one entry per category.
			int categoryCount = categoryLabels.Count;

			double slotWidth;	
			
			Units.DateUnit unitScale = 	categoryAxis.BaseUnitScale;

			int minCategory = (int) categoryAxis.MinValue;

			int maxCategory = (int) categoryAxis.MaxValue;
			int slotCount = 0 ;
			// The slot count is the unit count CountUnitsBetween returns for max and min. Plotting
			// on categories without a data table uses that count, raised to 1 when it is 0.
			// Otherwise one extra slot is added, and each point is later shifted half a slot. A
			// count of 5 gives 5 slots here or 6 in the else branch.
			if(!categoryAxis.AxisBetweenCategories && !area.IsDataTableShown) 
			{
				slotCount = Charting22.AxisRenderer.CountUnitsBetween(unitScale,maxCategory,minCategory,area.Uses1900DateSystem()) ; 
				if(slotCount == 0) 
					slotCount = 1; 
			}
			else 
				slotCount = Charting22.AxisRenderer.CountUnitsBetween(unitScale,maxCategory,minCategory,area.Uses1900DateSystem()) + 1 ; 
					
			// slotWidth is the pixel width of one base unit: a plot 600 wide with 6 slots gives
			// 100.
			slotWidth  = (double) plotRect.Width/slotCount;

			// barWidth is overwritten for every drawn point, so the up/down bars use the value
			// computed for the last point laid out.
			float barWidth = 0.0f;
			// drawnPoints is the return value and only ever receives points of barGroup itself.
			ArrayList drawnPoints = new ArrayList();
	
			// stackedSeriesPoints holds one list per processed series, in groupSeries order. The
			// up/down part below takes the first list as open and the last as close.
			ArrayList stackedSeriesPoints = new ArrayList();
			// visiblePoints collects barGroup's points, with nulls for skipped categories, for
			// MarkVisiblePoints.
			ArrayList visiblePoints = new ArrayList();
			
			// The order of groupSeries decides which series count as being below another when
			// values are stacked.
			IList groupSeries =	seriesList.GetSeriesOfTypes(axisGroup,chartTypes);
			for(int seriesPosition = 0 ; seriesPosition < groupSeries.Count ; seriesPosition++)
			{
				SeriesModel.Series2 series =(SeriesModel.Series2)groupSeries[seriesPosition];
				// In a 3D chart only barGroup itself is laid out. In 2D the other series are laid
				// out only when barGroup has up/down bars or high-low lines, because their points
				// are needed for those lines and bars alone.
				if(area.Is3DChart() && !(series.Equals(barGroup))|| ((!barGroup.HasUpDownBars && (!barGroup.HasHighLowLines())) && !series.Equals(barGroup)) )
					continue;
					
				// The stacking loops treat groupSeries entries 0 to stackIndex-1 as the series
				// beneath this one.
				int stackIndex = seriesList.IndexOf(series,axisGroup,chartTypes);//GetIndex of Bar to be drawn
				// seriesIndex is the position in the whole collection and becomes the first field
				// of each drawnPoints record.
				int seriesIndex = series.GetIndexInCollection();

				ArrayList seriesPoints = new ArrayList();
				// The loop runs over categoryCount rather than the series' own point count, and
				// GetAt may return null where a series has no point.
				for(int pointIndex = 0 ; pointIndex < categoryCount ; pointIndex ++)
				{
					DataPoints2.DataPoint dataPoint = series.GetPoints().GetAt(pointIndex);

					// A missing point, or one for which imethod_0 is true, still adds a null
					// entry. This keeps every list at one entry per category.
					if(dataPoint == null || dataPoint.imethod_0()) //If There is no DataPoint
					{
						seriesPoints.Add(null);
						if (series.Equals(barGroup))   visiblePoints.Add(null);

						continue;	
					}

					// int.Parse throws a FormatException if the label text is not an integer.
					int category = int.Parse(categoryLabels[pointIndex].ToString());
					
					// The category is snapped to the start of its unit before counting units from
					// minCategory. With slotWidth 100 and unitIndex 3 the offset is 300 pixels.
					category = Charting22.AxisRenderer.UnitStartNumber(unitScale,category,area.Uses1900DateSystem());
					int unitIndex = Charting22.AxisRenderer.CountUnitsBetween(unitScale,category,minCategory,area.Uses1900DateSystem());
					float offset = (float)(slotWidth*unitIndex);
					// The bar width is slotWidth times the number of base units covered by one
					// major-unit step from this category: a step spanning 2 units on 100-pixel
					// slots gives 200.
					barWidth = (float)(slotWidth*Charting22.AxisRenderer.CountUnitsBetween(unitScale,Charting22.AxisRenderer.AddUnits(categoryAxis.BaseUnitScale,categoryAxis.MajorUnitScale,(int)categoryAxis.MajorUnit,category,area.Uses1900DateSystem()),category,area.Uses1900DateSystem())) ;

					// Between-category plotting, or a shown data table, centres the point in its
					// slot, matching the extra slot counted above.
					if(categoryAxis.AxisBetweenCategories || area.IsDataTableShown) 
						offset += (float)(slotWidth/2);
					
					float x = 0.0f;
					// A reversed category axis measures the offset back from the right edge of the
					// plot.
					if(categoryAxis.IsPlotOrderReversed)
						x = plotRect.X + plotRect.Width - offset;
					else
						x = plotRect.X + offset;  			

					//Dropping Bar from stackedAbove group
					double value = dataPoint.YValue;
					// stackedValue becomes the top of this point's stack. A non-negative value
					// adds only the positive values below it, and a negative value adds only the
					// values at or below zero. Below values 10, -5 and 20 give 30 + 30 = 60 for a
					// value of 30, and -4 - 5 = -9 for a value of -4.
					double	stackedValue = value;
					double	categoryTotal=0;
					if(value >= 0)
					{
						for(int below=0;below<stackIndex;below++)
						{
							DataPoints2.DataPoint belowPoint=((SeriesModel.Series2)groupSeries[below]).GetPoints().GetAt(pointIndex);
							if(belowPoint!=null)
							{
								double belowValue = belowPoint.YValue;
								if(belowValue > 0)
									stackedValue += belowValue;
							}
							
						}
					}
					else 
					{
						for(int below = 0 ; below < stackIndex ; below++)
						{
							DataPoints2.DataPoint belowPoint=((SeriesModel.Series2)groupSeries[below]).GetPoints().GetAt(pointIndex);
							if(belowPoint!=null)
							{
								double belowValue = belowPoint.YValue;
								if(belowValue <=0)
								{
									stackedValue += belowValue;
								}
							}
						}
					}
					// The total sums absolute values over all of groupSeries, including series
					// skipped by the filter above. Values 10, -5, 20 and 30 give 65.
					for(int other = 0 ; other < groupSeries.Count;other++)
					{
						DataPoints2.DataPoint otherPoint=((SeriesModel.Series2)groupSeries[other]).GetPoints().GetAt(pointIndex);
						if(otherPoint!=null)
						{
							double otherValue = otherPoint.YValue;
							categoryTotal = categoryTotal+ Math.Abs(otherValue);
						}
						
					}
					// A zero total gives no usable percentage; the category is skipped and a
					// null entry is added to seriesPoints and visiblePoints.
					if(categoryTotal==0)//if Aggregate datavalue is 0
					{
						seriesPoints.Add(null);
						if (series.Equals(barGroup))   visiblePoints.Add(null);
						continue;
					}
					// The bar length is the stack's share of the total, in percent, scaled from
					// the value range to pixels. A stack of 60 of 65 is about 92.3%. On an axis
					// from 0 to 100 with Height 200 that is about 184.6 pixels from zeroY.
					float	barHeight = (float)Math.Abs(stackedValue)*100f/(float)categoryTotal/(float)(valueAxis.MaxValue-valueAxis.MinValue)*plotRect.Height;
					/* NOW DRAW ERROR BAR */
					ErrorBars.ErrorBar errorBar = barGroup.GetYErrorBars();
					if(errorBar != null && errorBar.DisplayType != bcj.DisplayMode.Hide && series.Equals(barGroup))
					{
						// The segment starts at zeroY and is moved by barHeight to the end of the
						// bar, up for positive values on a normal axis and down for negative ones.
						PointF errorPoint = new PointF((float)x, zeroY);
						
						double minusValue = 0;
						double plusValue = 0;

						switch(errorBar.Type)
						{
							// Actual reads per-point minus and plus entries. An index past the end
							// of either list leaves that side at 0.
							case ErrorKinds.ErrorBarType.Actual:
								minusValue =errorBar.MinusValue.Count > pointIndex?errorBar.ToNumber(errorBar.MinusValue[pointIndex]):0;
								if(errorBar.PlusValue.Count > pointIndex)
									plusValue =errorBar.ToNumber(errorBar.PlusValue[pointIndex]);
								break;
											
							// AbsoluteValue uses the same Amount on both sides.
							case ErrorKinds.ErrorBarType.AbsoluteValue:
								minusValue =errorBar.Amount;
								plusValue = minusValue;
								break;
			
							// Percent takes Amount percent of the absolute value: Amount 10 on a
							// value of -40 gives 4 on each side. Any other type leaves both sides
							// at 0.
							case ErrorKinds.ErrorBarType.Percent:
								minusValue =errorBar.Amount*Math.Abs(value)/100;
								plusValue = minusValue;
								break;
						}
						// Error amounts are turned into percent of the category total so they
						// share the bar's scale. 4 of a total of 65 gives about 6.15.
						plusValue = plusValue*100/categoryTotal;
						minusValue = minusValue*100/categoryTotal;
						float minusHeight = (float)minusValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*plotRect.Height;
						float plusHeight = (float)plusValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*plotRect.Height;	
						if(!valueAxis.IsPlotOrderReversed)
						{
							if(value <0)
								errorPoint.Y += barHeight;	
							else
								errorPoint.Y -= barHeight;
						}
						else
						{
							if(value < 0)
								errorPoint.Y -= barHeight;	
							else
								errorPoint.Y += barHeight;
						}
						// AddSegment receives the bar end and the two pixel heights. It is called
						// once per drawn point while the layout runs.
						errorBar.AddSegment(errorPoint, minusHeight,plusHeight);
					}
					// barHeight changes here from a length into the absolute Y of the bar end. On
					// a normal axis positive values go up (smaller Y) and negative values go down.
					// A reversed axis swaps this.
					if(!valueAxis.IsPlotOrderReversed)
					{
						if(value <0)
							barHeight = zeroY + barHeight;	
						else
							barHeight = zeroY - barHeight;
					}
					else
					{
						if(value < 0)
							barHeight = zeroY - barHeight;	
						else
							barHeight = zeroY + barHeight;
					}
					/* _________________________ */
				
					PointF barPoint = new PointF(x, barHeight);
					// The first point is added directly. Later points are placed by
					// InsertSortedPoint, which is given the category axis reversal flag, while
					// nulls are always appended at the end.
					if(seriesPoints.Count==0)
						seriesPoints.Add(barPoint);
					else
						InsertSortedPoint(barPoint,seriesPoints,categoryAxis.IsPlotOrderReversed);

					// Only barGroup's points get a drop line, from the bar end to yZero, as well
					// as a visiblePoints entry and a drawnPoints record.
					if(series.Equals(barGroup))
					{
						if(hasDropLines)
							dropLineFormat.DrawLine(x,barHeight, x,yZero);
						visiblePoints.Add(barPoint);
	
						// Each record holds, in this order, seriesIndex, pointIndex, the PointF of
						// the bar end and the category axis.
						drawnPoints.Add(new object[4]{seriesIndex,pointIndex,barPoint,categoryAxis});
	
					}
				}
				// DrawSeriesLine runs once, after all of barGroup's points are placed, and
				// receives its list with null entries included.
				if(series.Equals(barGroup)) //Draw Trendline behind the chart
				     DrawSeriesLine(context,series,seriesPoints,plotRect);

				// Every processed series adds its list, barGroup included, so the list count is
				// the number of series that passed the filter.
				stackedSeriesPoints.Add(seriesPoints);
			}

			
			/*_________NOW DRAW UPDOWN BARS PART________________*/
			if(! area.Is3DChart() )
			{
				for(int categoryIndex=0;categoryIndex < categoryCount; categoryIndex++)
				{
					bool hasHigh=false;
					bool hasLow = false;
					float high=0;
					float low=0;
					
					float lineX=0;
					bool hasOpen = false;
					bool hasClose =false;
					float open =0;
					float close =0;
					// For each category the entry at that index of every list is read. high ends
					// as the largest Y and low as the smallest. Y values 120, 80 and 150 give high
					// 120, then low 80, then high 150. lineX is the X of the last point found.
					for(int listIndex = 0 ; listIndex < stackedSeriesPoints.Count ; listIndex++)
					{
						ArrayList points = (ArrayList)stackedSeriesPoints[listIndex];
						if(points.Count > categoryIndex && points[categoryIndex] !=null)
						{
							PointF point = (PointF)points[categoryIndex];
							lineX = point.X;
							if(!hasHigh)
							{	
								high = point.Y;
								hasHigh = true;
							}
							else if(!hasLow)
							{
								if(high < point.Y)
								{
									low = high;
									high = point.Y;
									hasLow = true;
								}
								else
								{
									low = point.Y;
									hasLow = true;
								}
							}
							else
							{
								if(high < point.Y)
									high = point.Y;
								if(low > point.Y)
									low = point.Y;
							}
							// open comes from the first list and close from the last, each only if
							// that list has a point here. With a single processed series the
							// else-if never runs, so hasClose stays false and no up/down bar is
							// drawn.
							if(listIndex==0)
							{
								open = point.Y;
								hasOpen = true;
							}
							else if(listIndex==stackedSeriesPoints.Count-1)
							{
								close = point.Y;
								hasClose = true;
							}
						}
					}

					// hasLow is set only once a second point is found, so a high-low line needs at
					// least two series with points in this category.
					if(barGroup.HasHighLowLines()) //Draw HighLow Lines
					{// Draw Line only if 2 Bars are coming adjacently
						if(hasHigh)
						{
							if(hasLow)
								highLowLineFormat.DrawLine(lineX,high,lineX,low);
						}
					}
					if(barGroup.HasUpDownBars)
					{
						if(hasOpen)
						{
							if(hasClose)
							{
								// The width is truncated to an int and centred on lineX.
								int widthOfBar = (int)(barWidth/(1+gapRatio));
								RectangleF barRect;
								//Draw UP Bar
								barRect =new RectangleF();
                                // The rectangle always spans from the smaller Y to the larger;
                                // equal open and close give a zero-height bar. upBarFill holds
                                // method_16 (the down bars) and downBarFill method_15 (the up
                                // bars), so an open drawn above the close (a fall) gets the down bars.
                                if (open <= close)
                                {
                                    barRect.Width = widthOfBar;
                                    barRect.Height = close - open;
                                    barRect.X = lineX - barRect.Width / 2;
                                    barRect.Y = open;
                                    // The rectangle and fill are handed to ApplyPlotBounds
                                    // together with the render context.
                                    ApplyPlotBounds(context, upBarFill, barRect);
                                }
                                else
                                {
                                    barRect.Width = widthOfBar;
                                    barRect.Height = open - close;
                                    barRect.X = lineX - barRect.Width / 2;
                                    barRect.Y = close;
                                    ApplyPlotBounds(context, downBarFill, barRect);
                                }
							}
						}
					}
				}
			}
			// MarkVisiblePoints runs only in 2D and receives visiblePoints with their null
			// entries.
			if(!area.Is3DChart()) //Calls Paint events
				App.Charting3.SeriesPointLayout.MarkVisiblePoints(context,barGroup,visiblePoints,plotRect);

			// The list is empty when barGroup has no point laid out.
			return drawnPoints;
		}

		/// <summary>
		/// Draws Horizontal Cluster Bar chart
		/// </summary>
		internal static void DrawClusteredColumns(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseLine, double crossesAt, int categoryCount)
		{
			//Groups of Bars
			SeriesList.SeriesCollection seriesList=	area.GetSeriesCollection();
			// seriesCount sets how many bars GetBarWidth fits into one category.
			int seriesCount = seriesList.Count;
			//Values
			Charting18.Axis valueAxis = area.GetValueAxis();
			Charting18.Axis categoryAxis = area.GetCategoryAxis();
			// For a Scatter category axis the date variant lays out slots from the axis range, and
			// the categoryCount parameter is not used.
			if(categoryAxis.CategoryType == Categories.AxisCategoryType.Scatter)
			{
				DrawClusteredColumnsOnDateAxis(context,area,baseLine,crossesAt);
				return;
			}
			ArrayList labelPoints = new ArrayList();
			// Each category gets an equal share of the axis layout width.
			float slotHeight = area.GetAxisLayout().GetWidth()/categoryCount; // Height of marker
			
			float barWidth = area.GetAxisLayout().GetBarWidth(false, categoryCount, seriesCount);//barwidth
			float barGap = area.GetAxisLayout().GetBarGap();

			// clusterGap is split half before the first bar of a category: barWidth 20 with
			// GapWidth 150 gives 30, so 15 on the leading side.
			float clusterGap = barWidth * area.GapWidth / 100f; //clustered gap together in a category
			
			for(int slot = 0 ; slot < categoryCount ;slot++)
			{
				int category = slot ;
				// A rotation above 180 only reverses the order in which categories and series are
				// visited. Positions still come from category and seriesPosition, so only the
				// drawing order and the order of labelPoints change.
				if(area.Rotation > 180)
					category = categoryCount - 1 - slot;

				IList seriesOrder=	seriesList.GetInnerList();
				// labelScale is reset for each category and passed by ref, so every series in the
				// same category shares and updates it through LayoutBarLabel.
				double labelScale = 1;
				for(int order = 0 ; order < seriesOrder.Count; order ++)
				{
					int seriesPosition = order ;
					if(area.Rotation > 180)
						seriesPosition = seriesOrder.Count - 1 - order;
					SeriesModel.Series2 series = (SeriesModel.Series2)seriesOrder[seriesPosition];
					int seriesIndex = series.GetIndexInCollection();
					float barOffset = seriesPosition * barWidth;
					// Example: slotHeight 100, category 2, clusterGap 30, seriesPosition 1 and
					// barWidth 20 give 200 + 15 + 20 = 235 before the GetLeft() offset.
					float barPosition = slotHeight * category + clusterGap/2+ barOffset;

					// The slot offset is relative until GetLeft() is added here.
					barPosition = area.GetAxisLayout().GetLeft()+barPosition;
					PointStore.DataPointCollection points = series.GetPoints() ;
					int pointIndex = category;
					// On a reversed category axis, position category c shows point
					// categoryCount-1-c.
					if(categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;

					DataPoints2.DataPoint dataPoint = points.GetAt(pointIndex);
					if(dataPoint != null && !dataPoint.imethod_0())
					{
						// The value is passed through ClampToRange before any length is computed.
						double value = valueAxis.ClampToRange(dataPoint.YValue) ;
						// The length is the Subtract result of crossesAt and the value, scaled
						// from the value range to GetHeight(). A reversed value axis flips its
						// sign.
						float barLength = (float)cok.MathHelper.Subtract(crossesAt,value)/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();
						if(valueAxis.IsPlotOrderReversed)
							barLength = -barLength;
						LayoutBarLabel(context,dataPoint,area,barPosition,barWidth,barGap,baseLine,barLength,double.NaN,ref labelScale);

						bool isPositive =true;
						// A length at or below zero sets isPositive to true, so a zero-length bar
						// is treated the same as a negative length. The flag goes to GetLabelPoint
						// and into the label record.
						if(cok.MathHelper.Subtract(barLength,0) <= 0)
							isPositive = true;
						else
							isPositive = false;

						PointF labelPoint = GetLabelPoint(area,barPosition,barWidth,barGap,baseLine,barLength,isPositive);
						// Each label record holds seriesIndex, pointIndex, the label point and the
						// flag.
						labelPoints.Add(new object[4]{seriesIndex, pointIndex , labelPoint , isPositive}) ;	
					}
				}
			}

			// All labels of all categories are drawn in one call after the loops.
			DrawDataLabels(context,area,labelPoints);
		}


		/// <summary>
		/// Draws Cluster chart on a date category axis
		/// </summary>
		private static void DrawClusteredColumnsOnDateAxis(Graphics2.RenderContext context, ChartModel2.ChartArea area, float baseLine, double crossesAt)
		{
			//Groups of Bars
			SeriesList.SeriesCollection seriesList=	area.GetSeriesCollection();
			// As in DrawClusteredColumns, seriesCount sets how many bars share a slot's width.
			int seriesCount = seriesList.Count;
			//Values
			Charting18.Axis valueAxis = area.GetValueAxis();

			//Categories
			Charting18.Axis categoryAxis = area.GetCategoryAxis();


			ArrayList labelPoints = new ArrayList();
			//We will calculate here the startIndex,count and unitscale

			int maxCategory = (int)categoryAxis.MaxValue; 
			int minCategory = (int)categoryAxis.MinValue; 
			Units.DateUnit unitScale = categoryAxis.BaseUnitScale;
			// There is one slot per base unit from min to max inclusive. The range also fixes the
			// slot size when some units have no category.
			int slotCount = Charting22.AxisRenderer.CountUnitsBetween(unitScale,maxCategory,minCategory,area.Uses1900DateSystem())+1 ; 		
			
			// slotHeight is one slot's share of the axis layout width; a width of 600 over 6 slots
			// gives 100.
			float slotHeight = area.GetAxisLayout().GetWidth()/slotCount; // Height of marker
			float barWidth = area.GetAxisLayout().GetBarWidth(false, slotCount, seriesCount);//markerwidth
			float barGap = area.GetAxisLayout().GetBarGap();//gap in markerWidth

			float clusterGap = barWidth * area.GapWidth / 100f; //clustered gap together

			// The category values are parsed back as integers, so every entry must print as
			// integer text.
			ArrayList categoryLabels = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(),area.Uses1900DateSystem());
			int categoryCount = categoryLabels.Count;
			for(int slot = 0 ; slot < categoryCount; slot++)
			{
				int category = slot ;
				if(area.Rotation > 180)
					category = categoryCount - 1 - slot;
				
				// The label is read at the rotation-mapped index, while the point index below is
				// further mapped by plot-order reversal.
				int categoryValue = int.Parse(categoryLabels[category].ToString());
				categoryValue = Charting22.AxisRenderer.UnitStartNumber(unitScale,categoryValue,area.Uses1900DateSystem());
				// The category is snapped to its unit start and counted from the axis minimum:
				// unitIndex 3 on 100-pixel slots places the cluster 300 pixels in.
				int unitIndex = Charting22.AxisRenderer.CountUnitsBetween(unitScale,categoryValue,(int)categoryAxis.MinValue,area.Uses1900DateSystem());
				float slotPosition = (float)(slotHeight*unitIndex);
				// The left edge and half the cluster gap are added once per category, and each
				// series then adds its own bar offset.
				slotPosition+=area.GetAxisLayout().GetLeft()+clusterGap/2;

				IList seriesOrder=	seriesList.GetInnerList();
				// As in DrawClusteredColumns, labelScale is shared by the series of one category.
				double labelScale = 1;
				for(int order = 0 ; order< seriesOrder.Count; order ++)
				{
					int seriesPosition = order ;
					if(area.Rotation > 180)
						seriesPosition = seriesOrder.Count - 1 - order;
					SeriesModel.Series2 series = (SeriesModel.Series2)seriesOrder[seriesPosition];
					int seriesIndex = series.GetIndexInCollection();
					float barOffset = seriesPosition * barWidth;
					float barPosition = slotPosition + barOffset;
					
					PointStore.DataPointCollection points = series.GetPoints() ;
					int pointIndex = category;
					if(categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;

					DataPoints2.DataPoint dataPoint = points.GetAt(pointIndex);
					if(dataPoint != null && !dataPoint.imethod_0())
					{
						double value = valueAxis.ClampToRange(dataPoint.YValue) ;
						float barLength = (float)cok.MathHelper.Subtract(crossesAt,value)/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();
						if(valueAxis.IsPlotOrderReversed)
							barLength = -barLength;
						LayoutBarLabel(context,dataPoint,area,barPosition,barWidth,barGap,baseLine,barLength,double.NaN,ref labelScale);

						bool isNegative =true;
						// Only a length strictly below zero sets the flag, so a zero length gives
						// false here.
						if(cok.MathHelper.Subtract(barLength,0) < 0)
							isNegative = true;
						else
							isNegative = false;

						PointF labelPoint = GetLabelPoint(area,barPosition,barWidth,barGap,baseLine,barLength,isNegative);
						// The record layout matches DrawClusteredColumns: series index, point
						// index, label point and flag.
						labelPoints.Add(new object[4]{seriesIndex,pointIndex , labelPoint , isNegative}) ;
					}
				}				

			}

			// As in DrawClusteredColumns, all labels are drawn in one call after the loops.
			DrawDataLabels(context,area,labelPoints);

		}

		/// <summary>
		/// Draws stacked Bar Chart
		/// </summary>
		internal static void DrawStackedColumns(Graphics2.RenderContext context, ChartModel2.ChartArea area, double crossesAt, int categoryCount)
		{
			SeriesList.SeriesCollection seriesList = area.GetSeriesCollection();
			
			Charting18.Axis  valueAxis = area.GetValueAxis();//Value Axis
			Charting18.Axis categoryAxis = area.GetCategoryAxis();//Category
			ArrayList seriesOrder=  seriesList.GetInnerList() ; //SeriesOrder
			// GetStackSignCase decides the baseline: case 1 uses the axis minimum, case 2 the
			// maximum, and any other result 0.
			int signCase = Charting6.AxisHelper.GetStackSignCase(seriesOrder); 
			double baseline =0;//Baseline
			if(signCase == 1)
				baseline =valueAxis.MinValue;
			else if(signCase == 2)
				baseline =valueAxis.MaxValue;
			// Position of the base value
			float basePosition = 0;
			// Pixel position of the baseline. Example: Min -50, Max 50 and baseline 0 give GetBottom()
			// minus half of GetHeight(); with Min 0 and baseline 0 it is GetBottom() itself.
			if(area.GetValueAxis().IsPlotOrderReversed)
				basePosition = ((area.GetAxisLayout().GetBottom()) - (float) Math.Abs((valueAxis.MaxValue-baseline)/(float)(valueAxis.MaxValue - valueAxis.MinValue))*area.GetAxisLayout().GetHeight());
			else
				basePosition = ((area.GetAxisLayout().GetBottom()) - (float) Math.Abs((valueAxis.MinValue-baseline)/(float)(valueAxis.MaxValue - valueAxis.MinValue))*area.GetAxisLayout().GetHeight());


			// The date variant reuses the basePosition, signCase and baseline computed here.
			if(categoryAxis.CategoryType == Categories.AxisCategoryType.Scatter)
			{
				DrawStackedColumnsOnDateAxis(context,area,basePosition,crossesAt,signCase,baseline);
				return;
			}
			//List of points used for drawing data labels
			ArrayList labelPoints = new ArrayList();

			float slotHeight = area.GetAxisLayout().GetWidth()/categoryCount; // Height of marker
			// GetBarWidth is given 1 series because every series stacks into one bar per category.
			float barWidth = area.GetAxisLayout().GetBarWidth(false, categoryCount, 1);
			float barGap = area.GetAxisLayout().GetBarGap();

			float clusterGap = barWidth * area.GapWidth / 100f; //clustered gap together in a category
			for(int slot = 0 ; slot < categoryCount ;slot++)
			{
				int category = slot;
				if(area.Rotation > 180)
					category = categoryCount - 1 - slot;

				// All segments of a category share this X position.
				float barPosition = area.GetAxisLayout().GetLeft() + slotHeight * category + clusterGap/2;

				// barSegments collects one record per segment of this category and is cleared
				// after they are drawn.
				ArrayList barSegments = new ArrayList();

				for(int seriesPosition = 0 ; seriesPosition < seriesOrder.Count;seriesPosition++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2) seriesOrder[seriesPosition];
					int seriesIndex = series.GetIndexInCollection();
			
					PointStore.DataPointCollection points = series.GetPoints() ;
					int pointIndex = category;
					if(categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;

					DataPoints2.DataPoint dataPoint = points.GetAt(pointIndex);
					if(dataPoint != null && !dataPoint.imethod_0())
					{
						double segmentValue = dataPoint.YValue;
						double stackedValue = segmentValue;
						int stackIndex = seriesPosition;
						// Points for which StackValue returns false are neither drawn nor labelled.
						if(cok.MathHelper.StackValue(ref segmentValue,out stackedValue,seriesOrder,stackIndex,pointIndex,valueAxis.MaxValue,valueAxis.MinValue))
						{
							// Only the first series has the baseline subtracted, so the bottom
							// segment starts at the baseline. With baseline 10 a first value of 40
							// becomes 30. Both branches do the same subtraction.
							if(signCase ==1 && seriesPosition==0)
								segmentValue = segmentValue - baseline;
							else if(signCase == 2 && seriesPosition==0)
								segmentValue = segmentValue - baseline;
							// segmentHeight is this segment's pixel size, and stackHeight is the
							// distance from the baseline to the top of the stack up to this
							// series.
							float segmentHeight = (float) segmentValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();
							float stackHeight = (float)(stackedValue-baseline)/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();	
			
							float segmentStart ;
							float segmentEnd ;
							// The segment begins where the stack below it ends. Example on a
							// normal axis: basePosition 300, stackHeight 150 and segmentHeight 50
							// give a start of 200. The height is then negated to -50, so the end
							// is 150.
							if(valueAxis.IsPlotOrderReversed)
							{
								segmentStart = basePosition + (stackHeight-segmentHeight);
							}
							else
							{
								segmentStart = basePosition-(stackHeight-segmentHeight);
								segmentHeight = -segmentHeight;
							}
							segmentEnd = segmentStart +segmentHeight;
				
							// Both ends are clamped to the band from GetBottom() - GetHeight() to GetBottom(); a
							// segment wholly outside collapses to zero height.
							if(segmentStart > area.GetAxisLayout().GetBottom())
								segmentStart = area.GetAxisLayout().GetBottom();
							if(segmentStart < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
								segmentStart = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
							if(segmentEnd > area.GetAxisLayout().GetBottom())
								segmentEnd = area.GetAxisLayout().GetBottom();
							if(segmentEnd < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
								segmentEnd = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
							// The height is recomputed from the clamped ends and keeps its sign.
							segmentHeight = segmentEnd-segmentStart;
						
							// The record order is point, X, start, height, stacked value. The
							// drawing loop reads it back by index with casts, so the order must
							// not change.
							object[] segment = new object[5]{dataPoint,barPosition,segmentStart,segmentHeight,stackedValue};
							// InsertSortedLabel places the record by segmentValue and the value
							// axis, and the drawing loop follows that order rather than series
							// order.
							InsertSortedLabel(segmentValue,segment,barSegments,valueAxis);
				
							// Label anchors stay in series order and are not sorted with the
							// segments.
							PointF labelPoint = GetRotatedLabelAnchor(area,barPosition,barWidth,barGap,segmentStart,segmentHeight);
							labelPoints.Add(new object[3]{seriesIndex,pointIndex, labelPoint});
						}
					}
				}

				//Draw Bar Points Now
				double labelScale =1;
				for(int segmentIndex =0 ; segmentIndex < barSegments.Count ; segmentIndex++)
				{
					object[] segment = (object[])barSegments[segmentIndex];
					DataPoints2.DataPoint segmentPoint = (DataPoints2.DataPoint)segment[0];
					LayoutBarLabel(context,segmentPoint,area ,(float)segment[1],barWidth, barGap,(float)segment[2],(float)segment[3] ,(double)segment[4],ref labelScale);
				}
				barSegments.Clear();	

				// This runs once per category with only that category's labels, because the list
				// is cleared right after.
				DrawDataLabels(context,area,labelPoints); // just to add the datapoints to table
				labelPoints.Clear();
			}
		}

		/// <summary>
		/// Draws stacked Bar Chart on a date category axis
		/// </summary>
		private static void DrawStackedColumnsOnDateAxis(Graphics2.RenderContext context, ChartModel2.ChartArea area, float basePosition, double crossesAt, int signCase, double baseline)
		{
			SeriesList.SeriesCollection seriesList = area.GetSeriesCollection();
			
			Charting18.Axis valueAxis = area.GetValueAxis();//Value Axis
			Charting18.Axis categoryAxis = area.GetCategoryAxis();//Category

			//List of points used for drawing data labels
			ArrayList labelPoints = new ArrayList();

			int maxCategory = (int)categoryAxis.MaxValue; 
			int minCategory = (int)categoryAxis.MinValue; 
			Units.DateUnit unitScale = categoryAxis.BaseUnitScale;
			// Slot count works as in DrawClusteredColumnsOnDateAxis: one slot per base unit from
			// min to max inclusive.
			int slotCount = Charting22.AxisRenderer.CountUnitsBetween(unitScale,maxCategory,minCategory,area.Uses1900DateSystem()) + 1; 

			float slotHeight = area.GetAxisLayout().GetWidth()/slotCount; // Height of marker
			// GetBarWidth is given 1 series, because the series stack into one bar per slot.
			float barWidth = area.GetAxisLayout().GetBarWidth(false, slotCount, 1);//markerwidth
			float barGap = area.GetAxisLayout().GetBarGap();//gap in markerWidth

			float clusterGap = barWidth * area.GapWidth / 100f; //clustered gap together

			// The category values are parsed back as integers in the loop, so every entry must
			// print as integer text.
			ArrayList categoryLabels = Charting6.AxisHelper.MeasureLabelWidths(area.GetSeriesCollection().GetCategoryValues(),area.Uses1900DateSystem());
			int categoryCount = categoryLabels.Count;

			for(int slot = 0 ; slot < categoryCount; slot++)
			{
				int category = slot ;
				if(area.Rotation > 180)
					category = categoryCount - 1 - slot;
				
				// The label is read at the rotation-mapped index.
				int categoryValue = int.Parse(categoryLabels[category].ToString());
				categoryValue = Charting22.AxisRenderer.UnitStartNumber(unitScale,categoryValue,area.Uses1900DateSystem());
				// The category is snapped to its unit start and counted from the axis minimum to
				// find its slot.
				int unitIndex = Charting22.AxisRenderer.CountUnitsBetween(unitScale,categoryValue,(int)categoryAxis.MinValue,area.Uses1900DateSystem());
				float slotOffset = (float)(slotHeight*unitIndex);
				// The X of the stack is the slot offset plus the left edge and half the cluster
				// gap.
				float barPosition = area.GetAxisLayout().GetLeft() + clusterGap/2 + slotOffset;

				ArrayList barSegments = new ArrayList();

				IList seriesOrder=	seriesList.GetInnerList();

				for(int seriesPosition = 0 ; seriesPosition< seriesOrder.Count; seriesPosition ++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2)seriesOrder[seriesPosition];
					int seriesIndex = series.GetIndexInCollection();
					
					PointStore.DataPointCollection points = series.GetPoints() ;
					int pointIndex = category;
					if(categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;

					DataPoints2.DataPoint dataPoint = points.GetAt(pointIndex);
					int stackIndex= seriesPosition;
					if(dataPoint != null && !dataPoint.imethod_0())
					{
						double segmentValue = dataPoint.YValue;
						double stackedValue = segmentValue;
						// StackValue may change segmentValue and sets stackedValue, and a false
						// result skips the point. The baseline, height, clamping and sorting steps
						// that follow match DrawStackedColumns.
						if(cok.MathHelper.StackValue(ref segmentValue,out stackedValue,seriesOrder,stackIndex,pointIndex,valueAxis.MaxValue,valueAxis.MinValue))
						{
							if(signCase ==1 && seriesPosition==0)
								segmentValue = segmentValue - baseline;
							else if(signCase == 2 && seriesPosition==0)
								segmentValue = segmentValue - baseline;

							float segmentHeight = (float) segmentValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();
							float stackHeight = (float)(stackedValue-baseline)/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();	

							float segmentStart ;
							float segmentEnd;
							if(valueAxis.IsPlotOrderReversed)
							{
								// As in DrawStackedColumns, the segment begins where the stack
								// below it ends and is negated on a normal axis.
								segmentStart = basePosition + (stackHeight-segmentHeight);
							}
							else
							{
								segmentStart = basePosition-(stackHeight-segmentHeight);
								segmentHeight = -segmentHeight;
							}
							segmentEnd = segmentStart +segmentHeight;
				
							if(segmentStart > area.GetAxisLayout().GetBottom())
								segmentStart = area.GetAxisLayout().GetBottom();
							if(segmentStart < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
								segmentStart = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
							if(segmentEnd > area.GetAxisLayout().GetBottom())
								segmentEnd = area.GetAxisLayout().GetBottom();
							if(segmentEnd < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
								segmentEnd = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
							segmentHeight = segmentEnd-segmentStart;
						
							// The record keeps the same five-field order that the drawing loop
							// below reads back.
							object[] segment = new object[5]{dataPoint,barPosition,segmentStart,segmentHeight,stackedValue};
							InsertSortedLabel(segmentValue,segment,barSegments,valueAxis);
				
							PointF labelPoint = GetRotatedLabelAnchor(area,barPosition,barWidth,barGap,segmentStart,segmentHeight);
							labelPoints.Add(new object[3]{seriesIndex,pointIndex, labelPoint});
						}
					}
				}
				//Draw Bar Points Now
				double labelScale =1;
				for(int segmentIndex =0 ; segmentIndex < barSegments.Count ; segmentIndex++)
				{
					object[] segment = (object[])barSegments[segmentIndex];
					DataPoints2.DataPoint segmentPoint = (DataPoints2.DataPoint)segment[0];
					LayoutBarLabel(context,segmentPoint,area ,(float)segment[1],barWidth, barGap,(float)segment[2],(float)segment[3] ,(double)segment[4],ref labelScale);
				}
				barSegments.Clear();	

				// As in DrawStackedColumns, labels are drawn per category and then cleared.
				DrawDataLabels(context,area,labelPoints); // just to add the datapoints to table
				labelPoints.Clear();
			}
		}
	
		/// <summary>
		/// Draws 100% stacked bar chart [may draw decimal values]
		/// </summary>
		internal static void DrawPercentStackedColumns(Graphics2.RenderContext context, ChartModel2.ChartArea area, double crossesAt, int categoryCount)
		{
			SeriesList.SeriesCollection seriesList = area.GetSeriesCollection();
			
			Charting18.Axis valueAxis = area.GetValueAxis();//Value Axis
			Charting18.Axis categoryAxis = area.GetCategoryAxis();//Category

			// Position of the base value
			float basePosition = 0;
			// The baseline is zero here. Example: Min -100, Max 100, GetHeight() 200 and GetBottom() 300
			// give 200 in both branches.
			if(area.GetValueAxis().IsPlotOrderReversed)
				basePosition = ((area.GetAxisLayout().GetBottom()) - (float) Math.Abs(valueAxis.MaxValue/(float)(valueAxis.MaxValue - valueAxis.MinValue))*area.GetAxisLayout().GetHeight());
			else
				basePosition = ((area.GetAxisLayout().GetBottom()) - area.GetAxisLayout().GetHeight() + (float) Math.Abs(valueAxis.MaxValue/(float)(valueAxis.MaxValue - valueAxis.MinValue))*area.GetAxisLayout().GetHeight());


			// A Scatter category axis is handed to DrawSeriesBars with the zero-based basePosition
			// and crossesAt.
			if(categoryAxis.CategoryType == Categories.AxisCategoryType.Scatter)
			{
				DrawSeriesBars(context,area,basePosition,crossesAt);
				return;
			}
			ArrayList labelPoints = new ArrayList();

			float slotHeight = area.GetAxisLayout().GetWidth()/categoryCount;
			// One bar per category, as in DrawStackedColumns.
			float barWidth = area.GetAxisLayout().GetBarWidth(false, categoryCount, 1);
			float barGap = area.GetAxisLayout().GetBarGap();

			float clusterGap = barWidth * area.GapWidth / 100f;

			// The series list is read once and shared by every category.
			IList seriesOrder=  seriesList.GetInnerList() ;
			for(int slot = 0 ; slot < categoryCount ;slot++)
			{
				int category = slot;
				if(area.Rotation > 180)
					category = categoryCount - 1 - slot;
				// All segments of a category share this X position.
				float barPosition = area.GetAxisLayout().GetLeft() + slotHeight * category + clusterGap/2;

				ArrayList barSegments = new ArrayList();

				for(int seriesPosition = 0 ; seriesPosition < seriesOrder.Count;seriesPosition++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2) seriesOrder[seriesPosition];
					int seriesIndex = series.GetIndexInCollection();
					
					PointStore.DataPointCollection points = series.GetPoints() ;
					int pointIndex = category;
					if(categoryAxis.IsPlotOrderReversed)
						pointIndex = categoryCount - 1 - category;

					DataPoints2.DataPoint dataPoint = points.GetAt(pointIndex);
					int stackIndex =seriesPosition;
					if(dataPoint != null && !dataPoint.imethod_0())
					{
						// The category total comes from SumAtCategory over all series at this
						// point index. A zero total skips the point, so it gets neither a segment
						// nor a label.
						double categoryTotal =cok.MathHelper.SumAtCategory(seriesOrder,pointIndex); //Sum of cat series value
						if(categoryTotal != 0)
						{
							double segmentValue = dataPoint.YValue;
							double stackedValue = segmentValue;
							// StackPercentValue may change segmentValue and sets stackedValue, and
							// a false result skips the point. No baseline is subtracted here,
							// unlike the stacked drawers.
							if(cok.MathHelper.StackPercentValue(ref segmentValue,out stackedValue,seriesOrder,stackIndex,pointIndex,valueAxis,categoryTotal))
							{
								// Segment share in percent, scaled to the value range. Example: 25
								// of a total of 200 is 12.5%; on an axis from 0 to 100 with GetHeight()
								// 400 that is 50 pixels.
								float segmentHeight = (float) segmentValue*100f/(float)categoryTotal/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();
								// The stack top uses the same scaling: 75 of a total of 200 is
								// 37.5%, which is 150 pixels on an axis from 0 to 100 with
								// GetHeight() 400.
								float stackHeight = (float)stackedValue*100f/(float)categoryTotal/(float)(valueAxis.MaxValue-valueAxis.MinValue)*area.GetAxisLayout().GetHeight();	

								float segmentStart ;
								float segmentEnd;
								// The start is placed as in DrawStackedColumns, measuring from the
								// zero-based basePosition.
								if(valueAxis.IsPlotOrderReversed)
								{
									segmentStart = basePosition + (stackHeight-segmentHeight);
								}
								else
								{
									segmentStart = basePosition-(stackHeight-segmentHeight);
									segmentHeight = -segmentHeight;
								}
								segmentEnd = segmentStart +segmentHeight;
				
								if(segmentStart > area.GetAxisLayout().GetBottom())
									segmentStart = area.GetAxisLayout().GetBottom();
								if(segmentStart < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
									segmentStart = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
								if(segmentEnd > area.GetAxisLayout().GetBottom())
									segmentEnd = area.GetAxisLayout().GetBottom();
								if(segmentEnd < (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight()))
									segmentEnd = (area.GetAxisLayout().GetBottom()-area.GetAxisLayout().GetHeight());
								// The height is recomputed from the ends after both are clamped to
								// the axis band.
								segmentHeight = segmentEnd-segmentStart;
						
								// The record keeps the five-field order that the drawing loop
								// reads back.
								object[] segment = new object[5]{dataPoint,barPosition,segmentStart,segmentHeight,stackedValue};
								InsertSortedLabel(segmentValue,segment,barSegments,valueAxis);
				
								PointF labelPoint = GetRotatedLabelAnchor(area,barPosition,barWidth,barGap,segmentStart,segmentHeight);
								labelPoints.Add(new object[3]{seriesIndex,pointIndex, labelPoint});
							}
						}
					}
				}
				//Draw Bar Points Now
				double labelScale =1;
				for(int segmentIndex =0 ; segmentIndex < barSegments.Count ; segmentIndex++)
				{
					object[] segment = (object[])barSegments[segmentIndex];
					DataPoints2.DataPoint segmentPoint = (DataPoints2.DataPoint)segment[0];
					LayoutBarLabel(context,segmentPoint,area ,(float)segment[1],barWidth, barGap,(float)segment[2],(float)segment[3] ,(double)segment[4],ref labelScale);
				}
				barSegments.Clear();	

				// As in the other stacked drawers, labels are drawn per category and then cleared.
				DrawDataLabels(context,area,labelPoints); // just to add the datapoints to table
				labelPoints.Clear();
			}
		}
		#endregion //BAR CHART
	}
}
