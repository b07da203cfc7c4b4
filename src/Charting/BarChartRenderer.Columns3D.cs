using System;
using System.Collections;
using System.Drawing;


namespace Charting
{
	internal partial struct BarChartRenderer
	{
		/// <summary>
		/// Draws series values as columns at each date period of the category axis; TryStackValue supplies
		/// each value's base. Bars and labels are drawn one row at a time.
		/// </summary>
		private static void DrawOverlappedColumns(Graphics2.RenderContext context, l.ChartArea odpvChartArea, float originPixel, double originValue, int stackMode, double baseValue)
		{
			// A true atbg(8840) result ends the method before any series, axis or layout value is
			// read, so nothing is drawn.
			if (Config2.FeatureFlags.atbg(8840))
			{
				return;
			}

			App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();
			bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
			bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();
			
			ArrayList labelValues = new ArrayList();

			// The axis bounds are truncated to int and then, with BaseUnitScale, passed to
			// GetUnitDifference as positions on the date axis.
			int max = (int)xAxis.MaxValue;
			int min = (int)xAxis.MinValue;
			Units.DateUnit scale = xAxis.BaseUnitScale;
			// The + 1 counts both end periods, so a difference of 0 still gives one slot; GetPlotWidth() is
			// divided by this count.
			int totalBars = App.Charting.AxisLabelLayout.GetUnitDifference(scale, max, min, odpvChartArea.vmethod_0()) + 1;

			//compute bar width (pixels), skip gap width (pixels) at current zoom
			float columnWidthPixels = odpvChartArea.GetPlotLayout().GetPlotWidth() / (float)(totalBars);
			float chartRowHeight = odpvChartArea.GetPlotLayout().GetBarWidth(false, totalBars, 1);
			// chartRowHeight is the bar width handed to DrawBarByShape and GetStackedLabelAnchor,
			// and gap is derived from it. Example: chartRowHeight 40 and GapWidth 50 give a gap of
			// 20, so each bar starts 10 px right of its slot's left edge.
			float pixelsPerUnit = odpvChartArea.GetPlotLayout().GetBarGap();

			//draw bars
			float gap = chartRowHeight * odpvChartArea.GapWidth / 100f;



			//iterate through the labels
			ArrayList sortedLabels = (ArrayList)Charting11.AxisScaleHelper.CollectCategoryIndices(odpvChartArea.GetSeriesCollection().GetFirstGroup(), odpvChartArea.vmethod_0());

			// nRows is the number of category entries from the first series group. An empty list
			// means the loop never runs and nothing is drawn.
			int nRows = sortedLabels.Count;

			for (int i = 0; i < nRows; i++)
			{
				int k = i; //use k for counting source rows which may be count-1-i

				// Each row's position comes from its label value rather than from k, so reversing
				// k here changes only the order in which rows are drawn, not where they land.
				if( odpvChartArea.Rotation > 180 )
				{
					k = nRows - 1 - i; //reverse row order
				}

				// int.Parse on ToString() requires every collected label to format as an integer;
				// any other text throws a FormatException.
				int y = int.Parse(sortedLabels[k].ToString());
				y = App.Charting.AxisLabelLayout.GetPeriodStart(scale, y, odpvChartArea.vmethod_0());
				// base1 is the number of date units from the axis minimum to the label's period
				// start and selects the slot. Example: base1 3 with columnWidthPixels 50 gives
				// yPos 150; with GetLeft() 40 and gap 20 the bar starts at 200.
				int base1 = App.Charting.AxisLabelLayout.GetUnitDifference(scale, y, (int)xAxis.MinValue, odpvChartArea.vmethod_0());

				float yPos = (float)(columnWidthPixels * (base1));
				//draw the lead at the top of the bars
				float barPosition = odpvChartArea.GetPlotLayout().GetLeft() + gap / 2 + yPos;

				//draw the bars and lines
				
				ArrayList arrList1 = new ArrayList();
				// serieNames and the loop position j1 are both passed to TryStackValue, so this
				// list's order is the order that method sees when it computes stacked values.
				IList serieNames = series.GetSortedSeries();

				for (int k1 = 0; k1 < serieNames.Count; k1++)
				{
					age.ChartSeries serie = (age.ChartSeries)serieNames[k1];

					// m is the series' GetIndex value, not its loop position k1, and it is what
					// the label entry carries.
					int m = serie.GetIndex();
					buw.PointCollection points = serie.GetPoints();

					//get the values that we need, using k here, not i
					int i1 = k;
						
					// Axis reversal changes only which point is read, not the slot it is drawn in.
					// Example: with 5 rows, row 1 reads point 3.
					if( xAxis.IsPlotOrderReversed )
					{
						i1 = nRows - 1 - k; //reverse row order
					}

					acj.DataPoint point = points.GetPoint(i1);
					
					int j1 = k1;

					// A null point, a point with imethod_0 true, or an error point produces
					// neither a bar nor a label in this row.
					if (point != null && !point.imethod_0() && !point.IsError())
					{
						double yValue = point.YValue;
						double base2;
	
						// TryStackValue may change yValue and supplies base2; a false result skips the
						// point, so it gets neither a bar nor a label.
						bool flag = ato.ChartMath.TryStackValue(ref yValue, out base2, serieNames, j1, i1, yAxis.MaxValue, yAxis.MinValue);
						if (flag)
						{
							// In stack modes 1 and 2, baseValue is subtracted only from the first
							// sorted series' value. Example: 30 with baseValue 10 becomes 20.
							// Other series and other modes keep the value from TryStackValue.
							if (stackMode == 1 && k1 == 0)
								yValue -= baseValue;
							else if (stackMode == 2 && k1 == 0)
								yValue -= baseValue;


							// Value and base are scaled by the axis span. Example: yValue 25 on a
							// 0..100 axis with GetPlotHeight() 400 gives 100 px. MaxValue equal to MinValue
							// makes the span zero and the pixel sizes non-finite.
							float valPixels = (float)yValue / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
							// origPixels measures base2 from baseValue, not from the axis minimum,
							// on the same scale as valPixels.
							float origPixels = (float)(base2 - baseValue) / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
							float pixelY;
							// In both branches pixelY2 ends origPixels away from originPixel, and
							// pixelY is valPixels closer to it. Example: originPixel 300,
							// origPixels 100, valPixels 40 give 240 and 200 when not reversed
							// (valPixels becomes -40), and 360 and 400 when reversed.
							if (yAxis.IsPlotOrderReversed)
							{
								pixelY = originPixel + (origPixels - valPixels);
							}
							else
							{
								pixelY = originPixel - (origPixels - valPixels);
								valPixels = -valPixels;
							}
							
							float pixelY2 = pixelY + valPixels;

							//clip the bars within the ChartArea
							if (pixelY > odpvChartArea.GetPlotLayout().GetBottom())
							{
								pixelY = odpvChartArea.GetPlotLayout().GetBottom();
							}
							if (pixelY < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
							{
								pixelY = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
							}
							if (pixelY2 > odpvChartArea.GetPlotLayout().GetBottom())
							{
								pixelY2 = odpvChartArea.GetPlotLayout().GetBottom();
							}
							if (pixelY2 < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
							{
								pixelY2 = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
							}
							// Both ends are clamped to the band from GetBottom() - GetPlotHeight() to GetBottom(), and
							// the length is taken again from the clamped ends. Example: GetBottom() 500
							// and GetPlotHeight() 400 give 100..500; ends 520 and 60 become 500 and 100,
							// length -400.
							valPixels = (pixelY2 - pixelY);

							// Entry layout is point, bar left, top pixel, length, base. The draw
							// loop unboxes slots 1 to 3 as float and slot 4 as double, so the
							// stored values must keep exactly those types or the casts throw.
							object[] arrayList = new object[5];
							arrayList[0] = point;
							arrayList[1] = barPosition;
							arrayList[2] = pixelY;
							arrayList[3] = valPixels;
							arrayList[4] = base2;
							
							// InsertSortedEntry places the entry in arrList1 using yValue and
							// yAxis; bars are later drawn in arrList1's order, not in series
							// order.
							InsertSortedEntry(yValue, arrayList, arrList1, yAxis);
							
							// The anchor is computed from the clamped pixelY and valPixels, so a
							// label of a clipped bar follows the clipped ends.
							PointF pointF = GetStackedLabelAnchor(odpvChartArea, barPosition, chartRowHeight, pixelsPerUnit, pixelY, valPixels);

							// Label entry layout is series GetIndex value, point index, anchor
							// point; DrawLabels2 receives a list of these.
							object[] arrayList1 = new object[3];
							arrayList1[0] = m;
							arrayList1[1] = i1;
							arrayList1[2] = pointF;
							
							labelValues.Add(arrayList1);
						}
					}
				}
				// The thickness starts at 1.0 for each row and is passed by ref, so DrawBarByShape
				// can change it for the later bars of the same row.
				double maximumLineThickness = 1.0;

				for (int j = 0; j < arrList1.Count; j++)
				{
					object[] numArray = (object[])arrList1[j];
					acj.DataPoint point = (acj.DataPoint)numArray[0];
					DrawBarByShape(context, point, odpvChartArea, (float)numArray[1], chartRowHeight, pixelsPerUnit, (float)numArray[2], (float)numArray[3], (double)numArray[4], ref maximumLineThickness);
				}
				arrList1.Clear();

				// Labels are drawn after all bars of the row. labelValues lives outside the row
				// loop, so the Clear is what keeps one row's labels from being drawn again with
				// the next row.
				DrawLabels2(context, odpvChartArea, labelValues);
				labelValues.Clear();
			}
		}

		/// <summary>
		/// Drawing happens only when atbg(8844) is true. originPixel lies max / (max - min) of
		/// GetPlotHeight() from the GetBottom() - GetPlotHeight() edge, or from GetBottom() when the axis is reversed. Example:
		/// axis -50..50, GetBottom() 500 and GetPlotHeight() 400 give 300 in both cases.
		/// </summary>
		internal static void DrawPercentStackedColumns(Graphics2.RenderContext context, l.ChartArea odpvChartArea, double originValue, int stackMode)
		{
			if (Config2.FeatureFlags.atbg(8844))
			{
				App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();

				bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
				bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();

				float originPixel = 0;
				if (odpvChartArea.GetPrimaryValueAxis().IsPlotOrderReversed)
					originPixel = odpvChartArea.GetPlotLayout().GetBottom() - (float)Math.Abs(yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)) * odpvChartArea.GetPlotLayout().GetPlotHeight();
				else
					originPixel = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight() + (float)Math.Abs(yAxis.MaxValue / (float)(yAxis.MaxValue - yAxis.MinValue)) * odpvChartArea.GetPlotLayout().GetPlotHeight();

				// A time axis goes to the by-category method with the originPixel just computed;
				// stackMode is not passed on that path.
				if (xAxis.CategoryType == Categories.AxisCategoryType.Time)
				{
					DrawPercentStackedColumnsByCategory(context, odpvChartArea, originPixel, originValue);
					return;
				}
	
				ArrayList labelValues = new ArrayList();
				
				// stackMode is used as the category count here. Example: stackMode 4 and
				// GetPlotWidth() 400 give 100 px slots, with category k starting at GetLeft() +
				// gap / 2 + 100k.
				int totalBars = stackMode;

				//compute bar width (pixels), skip gap width (pixels) at current zoom
				float columnWidthPixels = odpvChartArea.GetPlotLayout().GetPlotWidth() / (float)(totalBars);
				float chartRowHeight = odpvChartArea.GetPlotLayout().GetBarWidth(false, totalBars, 1);
				float pixelsPerUnit = odpvChartArea.GetPlotLayout().GetBarGap();
				float gap = chartRowHeight * odpvChartArea.GapWidth / 100f;


				//draw bars
				for (int i = 0; i < totalBars; i++)
				{
					int k = i;

					// Unlike the time-based path, the slot here comes from k itself, so Rotation
					// above 180 mirrors the placement as well as the drawing order. Example: 4
					// categories, i 0 gives k 3 and yPos 300.
					if( odpvChartArea.Rotation > 180 )
					{
					     k = totalBars - 1 - i; //reverse row order
					}

					float yPos = (float)(columnWidthPixels * (k));
					//draw the lead at the top of the bars
					float barPosition = odpvChartArea.GetPlotLayout().GetLeft() + gap / 2 + yPos;

					ArrayList arrList2 = new ArrayList();
					IList serieNames = series.GetSortedSeries();

					int j1;
					age.ChartSeries serie;
					int i1;
					buw.PointCollection pointCollection;
					int k1;
					acj.DataPoint point;
					int l1;
					double yValue, minValue2, base1;
					float valPixels, origPixels, pixelY;
					object[] arrayList;
					PointF pointF;
					object[] arrayList1;

					for (j1 = 0; j1 < serieNames.Count; j1++)
					{
						serie = (age.ChartSeries)serieNames[j1];
						i1 = serie.GetIndex();
						pointCollection = serie.GetPoints();

						//get the values that we need, use k here, not i
						k1 = k;

						// Axis reversal changes only which point is read for slot k, not the
						// slot's position.
						if (xAxis.IsPlotOrderReversed)
							k1 = totalBars - 1 - k;

						point = pointCollection.GetPoint(k1);
						l1 = j1;

						if (point != null && !point.imethod_0() && !point.IsError())
						{
							// SumAbsoluteValues gives the denominator for this category; a zero total skips
							// every series here.
							yValue = ato.ChartMath.SumAbsoluteValues(serieNames, k1);
							// The total is taken again for every series of the same category, from
							// serieNames and k1 only, so it is the same value for the whole
							// category.
							if (yValue != 0.0)
							{
								//need a non zero denominator
								minValue2 = point.YValue;
								base1 = minValue2;
								
									
									
								// TryStackPercentValue may change minValue2 and supplies base1; a false result
								// skips the point.
								bool flag = ato.ChartMath.TryStackPercentValue(ref minValue2, out base1, serieNames, l1, k1, yAxis, yValue);
								if (flag)
								{
									// Each value becomes a percentage of the category total before
									// axis scaling. Example: 30 of a total of 120 is 25, which on
									// a 0..100 axis with GetPlotHeight() 400 is 100 px.
									valPixels = (float)minValue2 * 100 / (float)yValue / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
									// The base is scaled the same way as the value. Example: base1
									// 60 of a total of 120 is 50, which on a 0..100 axis with
									// GetPlotHeight() 400 is 200 px.
									origPixels = (float)base1 * 100 / (float)yValue / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
           
									if (yAxis.IsPlotOrderReversed)
									{
										pixelY = originPixel + (origPixels - valPixels);
									}
									else
									{
										pixelY = originPixel - (origPixels - valPixels);
										valPixels = -valPixels;
									}

									// pixelY2 is the far end before clamping, found with the same
									// sign handling as in DrawOverlappedColumns.
									float pixelY2 = pixelY + valPixels;

									//clip the bars within the ChartArea
									if (pixelY > odpvChartArea.GetPlotLayout().GetBottom())
									{
										pixelY = odpvChartArea.GetPlotLayout().GetBottom();
									}
									if (pixelY < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
									{
										pixelY = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
									}
									if (pixelY2 > odpvChartArea.GetPlotLayout().GetBottom())
									{
										pixelY2 = odpvChartArea.GetPlotLayout().GetBottom();
									}
									if (pixelY2 < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
									{
										pixelY2 = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
									}
									// A bar lying fully outside the band ends with zero length.
									// Example: GetBottom() 500 with ends 520 and 540 gives 500 and
									// 500, length 0.
									valPixels = (pixelY2 - pixelY);

									// Same five-slot layout as the overlapped path, so
									// DrawBarByShape unboxes it the same way.
									arrayList = new object[5];
									arrayList[0] = point;
									arrayList[1] = barPosition;
									arrayList[2] = pixelY;
									arrayList[3] = valPixels;
									arrayList[4] = base1;

									// The sort key is the percent-stacked minValue2 returned by
									// TryStackPercentValue, not the raw point value.
									InsertSortedEntry(minValue2, arrayList, arrList2, yAxis);
														
									pointF = GetStackedLabelAnchor(odpvChartArea, barPosition, chartRowHeight, pixelsPerUnit, pixelY, valPixels);

									arrayList1 = new object[3];
									arrayList1[0] = i1;
									arrayList1[1] = k1;
									arrayList1[2] = pointF;

									labelValues.Add(arrayList1);
								}
							}
						}
					}

					// The thickness is reset for every category and can be changed by
					// DrawBarByShape across that category's bars.
					double maximumLineThickness = 1.0;

					for (int n2 = 0; n2 < arrList2.Count; n2++)
					{
						object[] arrayList2 = (object[])arrList2[n2];
						acj.DataPoint pointValue = (acj.DataPoint)arrayList2[0];
						DrawBarByShape(context, pointValue, odpvChartArea, (float)arrayList2[1], chartRowHeight, pixelsPerUnit, (float)arrayList2[2], (float)arrayList2[3], (double)arrayList2[4], ref maximumLineThickness);
					}

					arrList2.Clear();

					// Labels for the category are drawn after its bars; the Clear stops them from
					// being drawn again with the next category.
					DrawLabels2(context, odpvChartArea, labelValues);
					labelValues.Clear();
				}
			}
		}

		/// <summary>
		/// Percent-stacked columns for a time-based category axis. The percentage and pixel math
		/// match DrawPercentStackedColumns, but slots come from date-unit offsets of the collected
		/// labels, and originPixel is supplied by the caller.
		/// </summary>
		private static void DrawPercentStackedColumnsByCategory(Graphics2.RenderContext context, l.ChartArea odpvChartArea, float originPixel, double originValue)
		{
			// The check returns when atbg(8848) is true; the caller reaches here only after
			// atbg(8844) was true.
			if (Config2.FeatureFlags.atbg(8848)) return;
			App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();
			bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
			bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();
			ArrayList labelValues = new ArrayList();

			//compute data range
			int max = (int)xAxis.MaxValue;
			int min = (int)xAxis.MinValue;
			Units.DateUnit scale = xAxis.BaseUnitScale;

			// Example: a date-unit difference of 11 between the bounds gives 12 slots, which on a
			// 600 px plot are 50 px wide.
			int totalBars = App.Charting.AxisLabelLayout.GetUnitDifference(scale, max, min, odpvChartArea.vmethod_0()) + 1;

			//compute bar width (pixels), skip gap width (pixels) at current zoom
			float columnWidthPixels = odpvChartArea.GetPlotLayout().GetPlotWidth() / (float)(totalBars);
			float chartRowHeight = odpvChartArea.GetPlotLayout().GetBarWidth(false, totalBars, 1);
			float pixelsPerUnit = odpvChartArea.GetPlotLayout().GetBarGap();
			float gap = chartRowHeight * odpvChartArea.GapWidth / 100f;

			//iterate through the labels
			ArrayList sortedLabels = (ArrayList)Charting11.AxisScaleHelper.CollectCategoryIndices(odpvChartArea.GetSeriesCollection().GetFirstGroup(), odpvChartArea.vmethod_0());

			int nRows = sortedLabels.Count;
			
			for (int i = 0; i < nRows; i++)
			{
				int k = i; //use k for counting source rows which may be count-1-i

				// Position comes from the label value, so this reversal changes only the drawing
				// order of the categories.
				if( odpvChartArea.Rotation > 180 )
				{
					k = nRows - 1 - i; //reverse row order
				}

				// Each label must format as an integer for int.Parse, as in DrawOverlappedColumns.
				int y = int.Parse(sortedLabels[k].ToString());
				y = App.Charting.AxisLabelLayout.GetPeriodStart(scale, y, odpvChartArea.vmethod_0());
				int base1 = App.Charting.AxisLabelLayout.GetUnitDifference(scale, y, (int)xAxis.MinValue, odpvChartArea.vmethod_0());
			
				float yPos = (float)(columnWidthPixels * (base1));
				//draw the lead at the top of the bars
				float barPosition = odpvChartArea.GetPlotLayout().GetLeft() + gap / 2 + yPos;

				//draw the bars and lines
				
				ArrayList arrList3 = new ArrayList();
				IList serieNames = series.GetSortedSeries();

				for (int i1 = 0; i1 < serieNames.Count; i1++)
				{
					age.ChartSeries serie = (age.ChartSeries)serieNames[i1];
					int j = serie.GetIndex();
					buw.PointCollection points = serie.GetPoints();

					//get the values that we need, use k here, not i
					int j1 = k;

					// Axis reversal selects a different point for this category, while the slot
					// stays at the label's date offset.
					if( xAxis.IsPlotOrderReversed )
					{
						j1 = nRows - 1 - k; //reverse row order
					}

					acj.DataPoint point = points.GetPoint(j1);
					
					int k1 = i1;

					if (point != null && !point.imethod_0() && !point.IsError())
					{
						// A category whose absolute values sum to zero draws nothing for any
						// series, because the division below needs a non-zero total.
						double yValue2 = ato.ChartMath.SumAbsoluteValues(serieNames, j1);
						if (yValue2 != 0.0)
						{
							//need a non zero denominator
							double yValue = point.YValue;
							double base2 = yValue;

							// TryStackPercentValue receives the category total and may replace
							// yValue; base2 comes back through out, and a false result drops the
							// point.
							bool flag = ato.ChartMath.TryStackPercentValue(ref yValue, out base2, serieNames, k1, j1, yAxis, yValue2);
							
							if (flag)
							{
								// Example: value 30 of a total of 120 is 25 percent; on a 0..100
								// axis with GetPlotHeight() 400 that is 100 px.
								float valPixels = (float)yValue * 100 / (float)yValue2 / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
								float origPixels = (float)base2 * 100 / (float)yValue2 / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
								float pixelY;
								if (yAxis.IsPlotOrderReversed)
								{
									pixelY = originPixel + (origPixels - valPixels);
								}
								else
								{
									pixelY = originPixel - (origPixels - valPixels);
									valPixels = -valPixels;
								}

								// The ends are computed before clamping; clamping both ends can
								// shrink the length to zero.
								float pixelY2 = pixelY + valPixels;

								//clip the bars within the ChartArea
								if (pixelY > odpvChartArea.GetPlotLayout().GetBottom())
								{
									pixelY = odpvChartArea.GetPlotLayout().GetBottom();
								}
								if (pixelY < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
								{
									pixelY = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
								}
								if (pixelY2 > odpvChartArea.GetPlotLayout().GetBottom())
								{
									pixelY2 = odpvChartArea.GetPlotLayout().GetBottom();
								}
								if (pixelY2 < odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight())
								{
									pixelY2 = odpvChartArea.GetPlotLayout().GetBottom() - odpvChartArea.GetPlotLayout().GetPlotHeight();
								}
								valPixels = (pixelY2 - pixelY);

								object[] arrayList1 = new object[5];
								arrayList1[0] = point;
								arrayList1[1] = barPosition;
								arrayList1[2] = pixelY;
								arrayList1[3] = valPixels;
								arrayList1[4] = base2;

								// Bars are drawn in the order InsertSortedEntry gives arrList3,
								// keyed by the percent-stacked yValue.
								InsertSortedEntry(yValue, arrayList1, arrList3, yAxis);

								PointF pointF1 = GetStackedLabelAnchor(odpvChartArea, barPosition, chartRowHeight, pixelsPerUnit, pixelY, valPixels);

								object[] arrayList2 = new object[3];
								arrayList2[0] = j;
								arrayList2[1] = j1;
								arrayList2[2] = pointF1;

								labelValues.Add(arrayList2);
							}
						}
					}
				}

				// Reset per category and passed by ref into each DrawBarByShape call of that
				// category.
				double maximumLineThickness = 1.0;
				
				for (int l1 = 0; l1 < arrList3.Count; l1++)
				{
					object[] arrayList3 = (object[])arrList3[l1];
					acj.DataPoint pointValue = (acj.DataPoint)arrayList3[0];
					
					DrawBarByShape(context, pointValue, odpvChartArea, (float)arrayList3[1], chartRowHeight, pixelsPerUnit, (float)arrayList3[2], (float)arrayList3[3], (double)arrayList3[4], ref maximumLineThickness);
				}

				arrList3.Clear();

				// The labels of one category are flushed after its bars, then cleared because
				// labelValues spans all categories.
				DrawLabels2(context, odpvChartArea, labelValues);
				labelValues.Clear();
			}
		}

		/// <summary>
		/// 3D clustered columns over stackMode categories placed by index, or handed to
		/// Draw3DColumnsByCategory when the category axis is time-based. Each point is drawn by
		/// DrawBarShapeVariant in the depth slot given by its series index, and its label is drawn
		/// straight after it.
		/// </summary>
		internal static void Draw3DColumns(Graphics2.RenderContext context, l.ChartArea odpvChartArea, float originPixel, double originValue, int stackMode)
		{
			if (Config2.FeatureFlags.atbg(8852)) return;
			App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();

			int totalSeries = series.Count;
			bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
			bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();
			if (xAxis.CategoryType == Categories.AxisCategoryType.Time)
			{
				Draw3DColumnsByCategory(context, odpvChartArea, originPixel, originValue);
				return;
			}

			// Percent settings become fractions. Example: DepthPercent 100, GapDepth 150 and
			// GapWidth 150 give 1, 1.5 and 1.5.
			float depthPercentage = (float)odpvChartArea.DepthPercent / 100;
			float gapDepth = (float)odpvChartArea.GapDepth / 100;
			float gapWidthPercentage = (float)odpvChartArea.GapWidth / 100;
			ArrayList metaVertices = new ArrayList();
			
			// The bar face and its gap together fill a slot. Example: GetPlotWidth() 600 and
			// stackMode 3 give barWidth 200; GapWidth 150 gives a face of 80 and a gap of 120, so
			// a bar starts 60 px into its slot.
			float barWidth = (float)(odpvChartArea.GetPlotLayout().GetPlotWidth() / (stackMode));
			float pixelsPerUnitX = barWidth / (1 + gapWidthPercentage);
			float pixelOffsetX = pixelsPerUnitX * gapWidthPercentage;
			// Example: barWidth 200, depth 1 and GapDepth 1.5 give a depth step of 80 px.
			float pixelOffsetZ = barWidth * depthPercentage / (1 + gapDepth);
			
			//iterate through the stacks
			IList serieNames = series.GetSortedSeries();

			// Rotations 0..90 and 180..270 draw series by series and then category by category;
			// 90..180 and 270..360 draw category by category. A Rotation outside 0..360 matches
			// neither test, and nothing is drawn.
			if (((odpvChartArea.Rotation >= 0) && (odpvChartArea.Rotation < 90)) || ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)))
			{
				for (int j = 0; j < serieNames.Count; j++)
				{
					// Example with 3 series: at Rotation 45, j 0 draws sorted series 2 first. At
					// 200 the extra flip makes it series 0, and a reversed series axis flips the
					// order once more.
					int i1 = (serieNames.Count - 1) - j;

					if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) i1 = (serieNames.Count - 1) - i1;
					if (odpvChartArea.GetSeriesAxis().IsPlotOrderReversed) i1 = (serieNames.Count - 1) - i1;

					age.ChartSeries serie = (age.ChartSeries)serieNames[i1];
					int j1 = serie.GetIndex();
					buw.PointCollection points = serie.GetPoints();
					for (int k = 0; k < stackMode; k++)
					{
						int l = k;

						// Between 180 and 270 categories are walked from last to first, and the
						// slot follows l, so placement mirrors too.
						if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) l = (stackMode - 1) - l;

						float barPosition = (barWidth * l) + (pixelOffsetX / 2);
						barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;

						int k1 = l;

						// Axis reversal picks a different point for slot l without moving the
						// slot.
						if (xAxis.IsPlotOrderReversed)
							k1 = stackMode - 1 - l;

						acj.DataPoint point = points.GetPoint(k1);

						if (point != null && !point.imethod_0() && !point.IsError())
						{
							// The value goes through TransformValue before scaling against the axis span; the
							// sign is flipped on a reversed axis.
							double pointOffsetY = yAxis.TransformValue(point.YValue);
							// Example: originValue 0, transformed value 25, span 100 and
							// GetPlotHeight() 400 give -100, or +100 on a reversed axis.
							float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();

							if (yAxis.IsPlotOrderReversed)
								pixelOffsetY = -pixelOffsetY;

							// The depth slot is GetIndex() + 1 out of the series count, so it
							// follows the series index, not the order in which series are drawn.
							DrawBarShapeVariant(context, point, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j1 + 1, serieNames.Count);
							
							// GetStackedBarCorner gets the same geometry as the bar, and its
							// result is the label anchor.
							PointF pointF3 = GetStackedBarCorner(odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j1 + 1, serieNames.Count);

							// metaVertices holds a single entry per point, so each DrawLabels2
							// call draws only this point's label, right after its bar.
							metaVertices.Clear();

							object[] arrayList3 = new object[3];
							arrayList3[0] = j1;
							arrayList3[1] = k1;
							arrayList3[2] = pointF3;

							metaVertices.Add(arrayList3);
							DrawLabels2(context, odpvChartArea, metaVertices);
						}
					}
				}
			}
			else
			{
				if (((odpvChartArea.Rotation >= 90) && (odpvChartArea.Rotation < 180)) || ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)))
				{
					for (int i = 0; i < stackMode; i++)
					{
						int k = i;
						if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k = (stackMode - 1) - k;
						
						for (int j = 0; j < serieNames.Count; j++)
						{
							// In this branch series start from the first sorted series; 270..360
							// reverses them, and a reversed series axis reverses them again.
							int k2 = j;
							if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k2 = (serieNames.Count - 1) - k2;
							if (odpvChartArea.GetSeriesAxis().IsPlotOrderReversed) k2 = (serieNames.Count - 1) - k2;

							age.ChartSeries serie = (age.ChartSeries)serieNames[k2];
							int j2 = serie.GetIndex();
							float barPosition = (barWidth * k) + (pixelOffsetX / 2);
							barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;
							buw.PointCollection points = serie.GetPoints();
							
							int l1 = k;
							
							if (xAxis.IsPlotOrderReversed)
								l1 = stackMode - 1 - k;

							acj.DataPoint point = points.GetPoint(l1);
							// In this branch a point is skipped only when it is null or imethod_0
							// is true.
							if (point != null && !point.imethod_0())
							{
								double pointOffsetY = yAxis.TransformValue(point.YValue);
								float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
								if (yAxis.IsPlotOrderReversed)
									pixelOffsetY = -pixelOffsetY;

								DrawBarShapeVariant(context, point, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j2 + 1, serieNames.Count);
								PointF pointF5 = GetStackedBarCorner(odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j2 + 1, serieNames.Count);

								metaVertices.Clear();

								object[] arrayList5 = new object[3];
								arrayList5[0] = j2;
								arrayList5[1] = l1;
								arrayList5[2] = pointF5;

								metaVertices.Add(arrayList5);
								DrawLabels2(context, odpvChartArea, metaVertices);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Time-axis form of Draw3DColumns: the slot count comes from the date-unit span of the
		/// category axis, and each category is placed by its label's date offset from the axis
		/// minimum. Drawing order, depth slots and per-point labelling match the index-based
		/// method.
		/// </summary>
		private static void Draw3DColumnsByCategory(Graphics2.RenderContext context, l.ChartArea odpvChartArea, float originPixel, double originValue)
		{
			if (Config2.FeatureFlags.atbg(8856)) return;
			App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();

			int totalSeries = series.Count;
			bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
			bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();
			bgq.Axis zAxis = odpvChartArea.GetSeriesAxis();
			float depthPercentage = (float)odpvChartArea.DepthPercent / 100;
			float gapDepth = (float)odpvChartArea.GapDepth / 100;
			float gapWidthPercentage = (float)odpvChartArea.GapWidth / 100;
			ArrayList metaVertices = new ArrayList();

			int max = (int)xAxis.MaxValue;
			int min = (int)xAxis.MinValue;
			Units.DateUnit scale = xAxis.BaseUnitScale;
			// The + 1 counts both end periods, so an axis whose bounds fall in one period still
			// gets one slot.
			int totalBars = App.Charting.AxisLabelLayout.GetUnitDifference(scale, max, min, odpvChartArea.vmethod_0()) + 1;

			float barWidth = (float)(odpvChartArea.GetPlotLayout().GetPlotWidth() / (totalBars));
			float pixelsPerUnitX = barWidth / (1 + gapWidthPercentage);
			float pixelOffsetX = pixelsPerUnitX * gapWidthPercentage;
			float pixelOffsetZ = barWidth * depthPercentage / (1 + gapDepth);

			//iterate through all the series
			IList serieNames = series.GetSortedSeries();

			//iterate through the labels
			ArrayList sortedLabels = (ArrayList)Charting11.AxisScaleHelper.CollectCategoryIndices(odpvChartArea.GetSeriesCollection().GetFirstGroup(), odpvChartArea.vmethod_0());

			// nRows is the number of collected labels, which can be smaller than totalBars when
			// periods have no label.
			int nRows = sortedLabels.Count;
			
			if (((odpvChartArea.Rotation >= 0) && (odpvChartArea.Rotation < 90)) || ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)))
			{
				for (int j = 0; j < serieNames.Count; j++)
				{
					int i1 = (serieNames.Count - 1) - j;

					if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) i1 = (serieNames.Count - 1) - i1;
					// zAxis is the series axis; its reversal flips the series drawing order.
					if (zAxis.IsPlotOrderReversed) i1 = (serieNames.Count - 1) - i1;

					age.ChartSeries serie = (age.ChartSeries)serieNames[i1];
					int j1 = serie.GetIndex();
					buw.PointCollection points = serie.GetPoints();
					for (int k = 0; k < nRows; k++)
					{
						int l = k;

						if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) l = (nRows - 1) - l;

						// The slot comes from the label's value, while the point index k1 comes
						// from the row, so these can differ on a reversed category axis.
						int y = int.Parse(sortedLabels[l].ToString());
						y = App.Charting.AxisLabelLayout.GetPeriodStart(scale, y, odpvChartArea.vmethod_0());
						int base1 = App.Charting.AxisLabelLayout.GetUnitDifference(scale, y, (int)xAxis.MinValue, odpvChartArea.vmethod_0());
						// Example: base1 4 and barWidth 50 give yPos 200; with a 30 px gap the bar
						// starts 15 px further right.
						float yPos = (float)(barWidth * (base1));
						float barPosition = (yPos) + (pixelOffsetX / 2);
						barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;

						int k1 = l;

						if (xAxis.IsPlotOrderReversed)
							k1 = nRows - 1 - l;

						acj.DataPoint point = points.GetPoint(k1);
						// Only null points and points with imethod_0 true are skipped here.
						if (point != null && !point.imethod_0())
						{
							double pointOffsetY = yAxis.TransformValue(point.YValue);
							float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
							if (yAxis.IsPlotOrderReversed)
								pixelOffsetY = -pixelOffsetY;

							DrawBarShapeVariant(context, point, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j1 + 1, serieNames.Count);
							PointF pointF = GetStackedBarCorner(odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j1 + 1, serieNames.Count);

							metaVertices.Clear();

							object[] arrayList1 = new object[3];
							arrayList1[0] = j1;
							arrayList1[1] = k1;
							arrayList1[2] = pointF;

							metaVertices.Add(arrayList1);
							DrawLabels2(context, odpvChartArea, metaVertices);
						}
					}
				}
			}
			else
			{
				// Category-outer branch: for each category the slot is computed once and then each
				// series is drawn in it.
				if (((odpvChartArea.Rotation >= 90) && (odpvChartArea.Rotation < 180)) || ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)))
				{
					for (int i = 0; i < nRows; i++)
					{
						int k = i;
						if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k = (nRows - 1) - k;
						// Labels must format as integers, as elsewhere in this type.
						int y = int.Parse(sortedLabels[k].ToString());
						y = App.Charting.AxisLabelLayout.GetPeriodStart(scale, y, odpvChartArea.vmethod_0());
						int base1 = App.Charting.AxisLabelLayout.GetUnitDifference(scale, y, (int)xAxis.MinValue, odpvChartArea.vmethod_0());
						float yPos = (float)(barWidth * (base1));
						float barPosition = (yPos) + (pixelOffsetX / 2);
						barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;

						for (int j = 0; j < serieNames.Count; j++)
						{
							int k2 = j;
							if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k2 = (serieNames.Count - 1) - k2;
							if (zAxis.IsPlotOrderReversed) k2 = (serieNames.Count - 1) - k2;
							age.ChartSeries serie = (age.ChartSeries)serieNames[k2];
							int j2 = serie.GetIndex();
							buw.PointCollection points = serie.GetPoints();

							int l1 = k;
							// Axis reversal picks the point from the mirrored row, while
							// barPosition stays at this label's date offset.
							if (xAxis.IsPlotOrderReversed)
								l1 = nRows - 1 - k;

							acj.DataPoint point = points.GetPoint(l1);
							if (point != null && !point.imethod_0())
							{
								double pointOffsetY = yAxis.TransformValue(point.YValue);
								float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(yAxis.MaxValue - yAxis.MinValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
								if (yAxis.IsPlotOrderReversed)
									pixelOffsetY = -pixelOffsetY;

								DrawBarShapeVariant(context, point, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j2 + 1, serieNames.Count);
								PointF pointF = GetStackedBarCorner(odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelsPerUnitX, pixelOffsetZ, j2 + 1, serieNames.Count);

								metaVertices.Clear();
								object[] arrayList1 = new object[3];
								arrayList1[0] = j2;
								arrayList1[1] = l1;
								arrayList1[2] = pointF;
								metaVertices.Add(arrayList1);
								DrawLabels2(context, odpvChartArea, metaVertices);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 3D line series over stackMode categories. It computes one pair of edge points per point
		/// through GetBarEdgePoints, hands each series' list to DrawConnectorSeries, then draws
		/// that series' labels. A time-based category axis goes to CollectLabelPositions instead.
		/// </summary>
		internal static void DrawLineSeries(Graphics2.RenderContext context, l.ChartArea odpvChartArea, float originPixel, double originValue, int stackMode)
		{
			if (Config2.FeatureFlags.atbg(8860)) return;
			App.Charting4.SeriesCollection series = odpvChartArea.GetSeriesCollection();

			int totalSeries = series.Count;
			bgq.Axis yAxis = odpvChartArea.GetPrimaryValueAxis();
			bgq.Axis xAxis = odpvChartArea.GetPrimaryCategoryAxis();
			if (xAxis.CategoryType == Categories.AxisCategoryType.Time)
			{
				// CollectLabelPositions receives originValue before any ToLogValue transform.
				CollectLabelPositions(context, odpvChartArea, originPixel, originValue);
				return;
			}
			float depthPercentage = (float)odpvChartArea.DepthPercent / 100;
			float gapDepth = (float)odpvChartArea.GapDepth / 100;
			ArrayList metaVertices = new ArrayList();
			
			// On logarithmic axes the bounds and origin pass through ToLogValue, so the pixel scale uses
			// the transformed range; originValue is reassigned here for all later uses.
			double maxValue = yAxis.IsLogarithmic? ato.ChartMath.ToLogValue(yAxis.MaxValue): yAxis.MaxValue;
			double minValue = yAxis.IsLogarithmic? ato.ChartMath.ToLogValue( yAxis.MinValue): yAxis.MinValue;
			originValue = yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(originValue) : originValue;

			// Without fLast, a stackMode of 1 would give zero intervals; raising it to 1 keeps the
			// division finite and puts the single point at the left edge.
			int chartRowCount = 0;
			// fLast gives one slot per point with the point at the slot centre, otherwise
			// stackMode - 1 intervals with points on the edges. Example: GetPlotWidth() 400 and 5 points:
			// fLast gives 80 px slots with points at 40, 120 and so on; otherwise 100 px intervals
			// with points at 0, 100 up to 400.
			bool fLast = xAxis.AxisBetweenCategories || odpvChartArea.IsDataTableShown;
			if (fLast)
				chartRowCount = stackMode;
			else
			{
				chartRowCount = (stackMode - 1);
				if (chartRowCount == 0) chartRowCount = 1;
			}
			
			float pixelsPerUnitX = odpvChartArea.GetPlotLayout().GetPlotWidth() / chartRowCount;
			// Example: 100 px per unit, DepthPercent 100 and GapDepth 150 give a depth of 40 px.
			float pixelOffsetZ = pixelsPerUnitX * depthPercentage / (1 + gapDepth);

			// One entry, or null for a missing point, is added per category in drawing order. The
			// list is cleared after each series, so DrawConnectorSeries only ever sees one series.
			ArrayList preComputedPixels = new ArrayList();

			//iterate through all the series
			IList serieNames = series.GetSortedSeries();

			if (((odpvChartArea.Rotation >= 0) && (odpvChartArea.Rotation < 90)) || ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)))
			{
				// Series order follows the same reversal rules as Draw3DColumns: last sorted
				// series first at 0..90, flipped at 180..270, and flipped again for a reversed
				// series axis.
				for (int serieCount = 0; serieCount < serieNames.Count; serieCount++)
				{
					int serieIndex = (serieNames.Count - 1) - serieCount;
					if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) serieIndex = (serieNames.Count - 1) - serieIndex;
					if (odpvChartArea.GetSeriesAxis().IsPlotOrderReversed) serieIndex = (serieNames.Count - 1) - serieIndex;

					age.ChartSeries serie = (age.ChartSeries)serieNames[serieIndex];
					int serieId = serie.GetIndex();
					buw.PointCollection points = serie.GetPoints();
					for (int j = 0; j < stackMode; j++)
					{
						//figure out which row to print in
						int row = j;

						if ((odpvChartArea.Rotation >= 180) && (odpvChartArea.Rotation < 270)) row = (stackMode - 1) - row;

						//if we have an unwanted null bar here, we still need to add the entry to the preComputedPixels array
						//otherwise, necessary data will be null
						float barPosition = (pixelsPerUnitX * row);
						if (fLast)
							barPosition += pixelsPerUnitX / 2;

						barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;

						//get the value to plot
						int remappedRow = row;

						if(xAxis.IsPlotOrderReversed)
							remappedRow = stackMode - 1 - row;

						acj.DataPoint point = points.GetPoint(remappedRow);
						if (point != null && !point.imethod_0())
						{
							// On a logarithmic axis the transformed value is converted with
							// ToLogValue so it matches the log-converted bounds and origin.
							double pointOffsetY = yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yAxis.TransformValue(point.YValue)) : yAxis.TransformValue(point.YValue);
							// The span here is maxValue - minValue after any log conversion, not
							// the raw axis bounds.
							float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(maxValue - minValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
							
							if (yAxis.IsPlotOrderReversed)
								pixelOffsetY = -pixelOffsetY;
					
							object[] arrayList15 = new object[2];
							arrayList15[0] = point;
							arrayList15[1] = GetBarEdgePoints(context, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelOffsetZ, serieId + 1, serieNames.Count);
							preComputedPixels.Add(arrayList15);

							// In this branch whichmember is 0 for Rotation 0..90 and 1 for
							// 180..270, choosing which of the two edge points anchors the label.
							int whichmember = 0;
							if( odpvChartArea.Rotation >= 90 && odpvChartArea.Rotation < 270 )
								whichmember = 1;

							object[] arrayList1 = new object[3];
							arrayList1[0] = serieId;
							arrayList1[1] = remappedRow;
							arrayList1[2] = ((PointF[])arrayList15[1])[whichmember];
							
							metaVertices.Add(arrayList1);

						}
						else
							preComputedPixels.Add(null);
					}
				
					// Connectors for one series are drawn before its labels, and both lists are
					// emptied before the next series.
					DrawConnectorSeries(context, odpvChartArea, preComputedPixels);
					preComputedPixels.Clear();

					DrawLabels2(context, odpvChartArea, metaVertices);
					metaVertices.Clear();
				}

				// The return keeps the rotation test below from running after this branch has
				// drawn.
				return;
			}
			else
			{
				// Unlike Draw3DColumns, this branch still loops series outermost, because each
				// connector needs one series' points together.
				if (((odpvChartArea.Rotation >= 90) && (odpvChartArea.Rotation < 180)) || ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)))
				{
					for (int j = 0; j < serieNames.Count; j++)
					{
						int k = j;
						if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k = (serieNames.Count - 1) - k;
						if (odpvChartArea.GetSeriesAxis().IsPlotOrderReversed) k = (serieNames.Count - 1) - k;
						age.ChartSeries serie = (age.ChartSeries)serieNames[k];
						int serieId = serie.GetIndex();
						buw.PointCollection points = serie.GetPoints();

						for (int j3 = 0; j3 < stackMode; j3++)
						{
							int k3 = j3;
							// Between 270 and 360 categories are walked from last to first, and
							// the position follows k3.
							if ((odpvChartArea.Rotation >= 270) && (odpvChartArea.Rotation < 360)) k3 = stackMode - 1 - k3;
							float barPosition = (pixelsPerUnitX * k3);
							if (fLast)
								barPosition += pixelsPerUnitX / 2;

							barPosition = odpvChartArea.GetPlotLayout().GetLeft() + barPosition;
							int l3 = k3;
							if (xAxis.IsPlotOrderReversed)
								l3 = stackMode - 1 - k3;

							acj.DataPoint point = points.GetPoint(l3);
							if (point != null && !point.imethod_0())
							{
								double pointOffsetY = yAxis.IsLogarithmic ? ato.ChartMath.ToLogValue(yAxis.TransformValue(point.YValue)) : yAxis.TransformValue(point.YValue);
								float pixelOffsetY = (float)(originValue - pointOffsetY) / (float)(maxValue - minValue) * odpvChartArea.GetPlotLayout().GetPlotHeight();
								if (yAxis.IsPlotOrderReversed)
									pixelOffsetY = -pixelOffsetY;

								object[] arrayList4 = new object[2];
								arrayList4[0] = point;
								arrayList4[1] = GetBarEdgePoints(context, odpvChartArea, originPixel, pixelOffsetY, barPosition, pixelOffsetZ, serieId + 1, serieNames.Count);
								preComputedPixels.Add(arrayList4);

								// In this branch whichmember is 1 for Rotation 90..180 and 0 for
								// 270..360.
								int whichmember = 0;
								if( odpvChartArea.Rotation >= 90 && odpvChartArea.Rotation < 270 )
									whichmember = 1;
								
								object[] arrayList1 = new object[3];
								arrayList1[0] = serieId;
								arrayList1[1] = l3;
								arrayList1[2] = ((PointF[])arrayList4[1])[whichmember];
								
								metaVertices.Add(arrayList1);
							}
							else
								preComputedPixels.Add(null);
						}

						// Each series' collected edge points, with nulls for gaps, go to
						// DrawConnectorSeries before its labels are drawn.
						DrawConnectorSeries(context, odpvChartArea, preComputedPixels);
						preComputedPixels.Clear();

						DrawLabels2(context, odpvChartArea, metaVertices);
						metaVertices.Clear();
					}
				}
			}
		}
	}
}
