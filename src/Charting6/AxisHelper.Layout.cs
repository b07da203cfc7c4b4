/*
 * Lays out one chart area in a single pass. Series are split into primary and secondary axis
 * groups and the axes are prepared. A working plot rectangle is then carved out of the chart
 * bounds by reserving room, in turn, for the title, legend, axis titles, data table, tick labels
 * and label margins. Helpers take plotRect by ref and shrink it, but in some layout modes the
 * reservations go into the chart area's aahi, aahj, aahk and aahl fields instead. After the
 * rectangle is stored, overflowing value or category labels trigger a new layout of that axis, and
 * label and title origins are set from cross positions on the final layout bounds. Each step reads
 * axis state that earlier steps wrote, so the order of the steps matters.
 */
namespace Charting6
{
	internal partial struct AxisHelper
	{
		/// <summary>
		/// Changes chartArea in place and returns nothing. It returns early, writing no layout,
		/// when the feature flag check fails or when there is no series or no point to plot. It
		/// throws ArgumentException when the series compatibility check fails. aahm is set to true
		/// only after every step has run, so an early exit leaves it unchanged.
		/// </summary>
		internal static void LayoutChart(ChartModel2.ChartArea chartArea)
		{
			// The whole method depends on Config2.FeatureFlags.atbg for this argument. When that
			// returns false, nothing below runs and the chart area keeps whatever layout it had.
			if (!Config2.FeatureFlags.atbg(9804))
			{
				return;
			}
			// One render context is fetched here and handed to every measuring and layout helper,
			// so all text sizes in this pass come from the same context.
			Graphics2.RenderContext context = chartArea.imethod_0();
			// allSeries holds every series whatever its axis group. It is used later where labels
			// or scaling must see both groups, such as a dirty category axis and column-type auto
			// scaling.
			SeriesList.SeriesCollection allSeries = chartArea.GetSeriesCollection();
			// Layout stops before validation when the collection is empty or when GetMaxPointCount
			// over the series in plot order returns 0, for example three series that each have no
			// points.
			if (chartArea.GetSeriesCollection().Count == 0 || AxisHelper.GetMaxPointCount(chartArea.GetSeriesCollection().GetSeriesInPlotOrder()) == 0)
			{
				return;
			}
			// Validation runs only after the empty checks. Any message other than the empty string
			// becomes the text of the ArgumentException, and the method exits before the series
			// are split.
			string error = AxisHelper.CheckSeriesCompatibility(chartArea);
			if (error != "")
			{
				throw new global::System.ArgumentException(error);
			}
			// The two lists partition allSeries. A series whose GetAxisGroup is Primary goes to
			// primarySeries and any other value sends it to secondarySeries, each list keeping
			// enumeration order. Both lists are bound to chartArea and drive the primary and
			// secondary axes separately from here on.
			SeriesList.SeriesCollection primarySeries = new SeriesList.SeriesCollection(chartArea);
			SeriesList.SeriesCollection secondarySeries = new SeriesList.SeriesCollection(chartArea);
			foreach (SeriesModel.Series2 series in allSeries)
			{
				if (series.GetAxisGroup() == AxisRoles.AxisGroup.Primary)
				{
					primarySeries.AddSeries(series);
				}
				else
				{
					secondarySeries.AddSeries(series);
				}
			}
			// When the axis returned by imethod_3 is not visible but some series use the second
			// axis, both category axes are marked dirty. A dirty primary category axis later takes
			// its labels from allSeries. It also makes the secondary category axis copy the
			// primary grid lines, range and units instead of building its own.
			if (!chartArea.imethod_3().IsVisible && AxisHelper.HasSecondAxisSeries(chartArea))
			{
				chartArea.GetSecondaryCategoryAxis().isDirty = true;
				chartArea.GetCategoryAxis().isDirty = true;
			}
			AxisHelper.ApplyDisplayRules(chartArea, primarySeries, secondarySeries);
			AxisHelper.FitAllTextBoxes(chartArea);
			// aald and aale on the collection are set to true only here, each when the matching
			// NSeries list is non-empty. Neither is cleared by this method.
			if (chartArea.NSeries.imethod_0().Count > 0)
			{
				chartArea.GetSeriesCollection().aald = true;
			}
			if (chartArea.NSeries.imethod_1().Count > 0)
			{
				chartArea.GetSeriesCollection().aale = true;
			}
			// Level lists and leaf labels are built separately from the collection's imethod_0 and
			// imethod_1 lists and stored as primary and secondary levels and labels. The primary
			// level count later multiplies the label extent reserved for the primary category
			// axis.
			chartArea.GetSeriesCollection().SetPrimaryLevels(AxisHelper.GetLevelLists(chartArea.GetSeriesCollection().imethod_0()));
			chartArea.GetSeriesCollection().SetSecondaryLevels(AxisHelper.GetLevelLists(chartArea.GetSeriesCollection().imethod_1()));
			chartArea.GetSeriesCollection().SetPrimaryLabels(AxisHelper.GetLeafItems(chartArea.GetSeriesCollection().imethod_0()));
			chartArea.GetSeriesCollection().SetSecondaryLabels(AxisHelper.GetLeafItems(chartArea.GetSeriesCollection().imethod_1()));
			// Same test as before the display rules. When it holds, settings from the imethod_3
			// axis are copied onto CategoryAxis and the category lists are swapped. Both happen
			// before category values are assigned below, so SetCategoryValues reads the swapped
			// lists.
			if (!chartArea.imethod_3().IsVisible && AxisHelper.HasSecondAxisSeries(chartArea))
			{
				AxisHelper.CopyAxisSettings(chartArea.imethod_3(), chartArea.CategoryAxis);
				AxisHelper.SwapSeriesCategoryLists(chartArea);
			}
			// Each category axis gets the category values of its own group: primary values with
			// primarySeries, secondary categories with secondarySeries.
			cok.MathHelper.SetCategoryValues(chartArea.GetCategoryAxis(), chartArea.GetSeriesCollection().GetCategoryValues(), primarySeries);
			cok.MathHelper.SetCategoryValues(chartArea.GetSecondaryCategoryAxis(), chartArea.GetSeriesCollection().GetSecondaryCategories(), secondarySeries);
			SeriesModel.Series2 firstPrimary = primarySeries.GetSeriesAt(0);
			// firstSecondary starts as a new Line series with a null second argument and is
			// replaced by the first secondary series when one exists. It is therefore never null.
			// With no secondary series, every later chart-type test on it sees Line, so the
			// PieOfPie, BarOfPie, Scatter and Bubble branches for the secondary group are not
			// taken.
			SeriesModel.Series2 firstSecondary = new SeriesModel.Series2(chartArea, null, Stacking.ChartType.Line);
			if (secondarySeries.Count > 0)
			{
				firstSecondary = (SeriesModel.Series2)secondarySeries[0];
			}
			// Both axis pairs are prepared even when secondarySeries is empty; in that case the
			// secondary pair is prepared with the Line placeholder.
			cok.MathHelper.PrepareAxes(chartArea.GetCategoryAxis(), chartArea.GetValueAxis(), primarySeries, firstPrimary);
			cok.MathHelper.PrepareAxes(chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryValueAxis(), secondarySeries, firstSecondary);
			// primaryHorizontal and secondaryHorizontal are the IsMarkerSeriesType results for
			// each group's first series. Every later choice between width and height, left and
			// right, or top and bottom, as well as label rotation and docking, depends on these
			// two flags.
			bool primaryHorizontal = AxisHelper.IsMarkerSeriesType(firstPrimary.GetChartType());
			bool secondaryHorizontal = AxisHelper.IsMarkerSeriesType(firstSecondary.GetChartType());
			AxisHelper.ResolveAxisLabelPositions(chartArea, primaryHorizontal, secondaryHorizontal);
			// The point-listing decision is stored on the legend as aaoe. It is reused below to
			// choose between a legend of points and a legend of series.
			bool legendByPoints = dy.LegendItemRenderer.ListsPoints(chartArea);
			chartArea.GetLegend().aaoe = legendByPoints;
			AxisHelper.ApplySeriesColors(chartArea);
			// The plot rectangle starts as GetChartBounds inset by FirstValue on every side. With FirstValue
			// 5 and GetChartBounds (0, 0, 400, 300), it becomes (5, 5, 390, 290).
			global::System.Drawing.Rectangle plotRect = new global::System.Drawing.Rectangle(AxisHelper.FirstValue + chartArea.GetChartBounds().X, AxisHelper.FirstValue + chartArea.GetChartBounds().Y, chartArea.GetChartBounds().Width - AxisHelper.FirstValue * 2, chartArea.GetChartBounds().Height - AxisHelper.FirstValue * 2);
			// The title may take up to 80% of the plot width and 50% of its height. It is centred
			// on the chart area width and placed FirstValue below the top of the chart bounds, and
			// plotRect loses the title height plus DataTableGap at the top. Example: a 390 by 290
			// plotRect gives a limit of 312 by 145. A 100 by 20 title in a 400-wide area then sits
			// at X 150, and with a gap of 4, plotRect.Y grows by 24 and its height drops by 24.
			if (chartArea.GetTitle().IsShown())
			{
				global::System.Drawing.SizeF titleMaxSize = new global::System.Drawing.SizeF(plotRect.Width * 0.8f, plotRect.Height * 0.5f);
				global::System.Drawing.Size titleSize = chartArea.GetTitle().MeasureSize(titleMaxSize);
				chartArea.GetTitle().GetFrameStyle().layoutBounds.X = (chartArea.Width - titleSize.Width) / 2;
				chartArea.GetTitle().GetFrameStyle().layoutBounds.Y = chartArea.GetChartBounds().Y + AxisHelper.FirstValue;
				chartArea.GetTitle().GetFrameStyle().layoutBounds.Size = titleSize;
				plotRect.Y += titleSize.Height + AxisHelper.DataTableGap;
				plotRect.Height -= titleSize.Height + AxisHelper.DataTableGap;
			}
			if (chartArea.IsLegendShown)
			{
				// Point entries are used only when there is no secondary series and either the
				// first primary series is Doughnut or Pie or legendByPoints is set. Otherwise
				// trendline entries are added and the series legend is laid out. Either way, the
				// legend's room comes out of plotRect by ref.
				if (secondarySeries.Count == 0 && (firstPrimary.GetChartType() == Stacking.ChartType.Doughnut || firstPrimary.GetChartType() == Stacking.ChartType.Pie || legendByPoints))
				{
					SeriesModel.Series2 legendSeries = firstPrimary;
					// For Pie and PieExploded, the legend lists the points of whichever series has
					// the most points.
					if (firstPrimary.Type == Stacking.ChartType.Pie || firstPrimary.Type == Stacking.ChartType.PieExploded)
					{
						// The scan starts at index 1 of the full collection. It replaces the
						// candidate only on a strictly larger point count and skips any series
						// whose point list is null. If firstPrimary has 3 points and the later
						// series have 5 and 5, the first series with 5 wins and the tie does not
						// replace it.
						for (int i = 1; i < chartArea.GetSeriesCollection().Count; i++)
						{
							if (chartArea.GetSeriesCollection()[i].Points != null && legendSeries.GetPoints() != null && chartArea.GetSeriesCollection()[i].Points.Count > legendSeries.GetPoints().Count)
							{
								legendSeries = chartArea.GetSeriesCollection().GetSeriesAt(i);
							}
						}
					}
					dy.LegendItemRenderer.LayoutPointEntries(context, chartArea.GetLegend(), legendSeries, ref plotRect);
				}
				else
				{
					AxisHelper.AddLegendEntriesWithTrendlines(chartArea);
					dy.LegendItemRenderer.LayoutSeriesEntries(context, chartArea.GetLegend(), ref plotRect);
				}
			}
			// The category axis title may measure up to 90% of the chart area in each direction,
			// for example 360 by 270 in a 400 by 300 area. Its isSelected is cleared when exactly
			// one of two things holds for the value axis: it crosses at Maximum, or its plot order
			// is reversed. When both or neither hold, isSelected keeps its value.
			// DockLabelInRectangle then takes the title's room from plotRect.
			if (chartArea.GetCategoryAxis().GetTitle().IsShown())
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.GetCategoryAxis(), primaryHorizontal);
				global::System.Drawing.SizeF categoryTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					categoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					categoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size categoryTitleSize = chartArea.GetCategoryAxis().GetTitle().MeasureSize(categoryTitleMax);
				if (chartArea.GetValueAxis().CrossType == mg.AxisCrossType.Maximum && !chartArea.GetValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetCategoryAxis().isSelected = false;
				}
				else if (chartArea.GetValueAxis().CrossType != mg.AxisCrossType.Maximum && chartArea.GetValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetCategoryAxis().isSelected = false;
				}
				AxisHelper.DockLabelInRectangle(chartArea.GetCategoryAxis(), ref plotRect, primaryHorizontal, categoryTitleSize);
			}
			// This mirrors the category title step with the axes swapped: the category axis's
			// cross type and plot order decide whether the value axis has isSelected cleared. The
			// value title's room is docked out of plotRect after the category title's.
			if (chartArea.GetValueAxis().GetTitle().IsShown())
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.GetValueAxis(), primaryHorizontal);
				global::System.Drawing.SizeF valueTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					valueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					valueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size valueTitleSize = chartArea.GetValueAxis().GetTitle().MeasureSize(valueTitleMax);
				if (chartArea.GetCategoryAxis().CrossType == mg.AxisCrossType.Maximum && !chartArea.GetCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetValueAxis().isSelected = false;
				}
				else if (chartArea.GetCategoryAxis().CrossType != mg.AxisCrossType.Maximum && chartArea.GetCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetValueAxis().isSelected = false;
				}
				AxisHelper.DockLabelInRectangle(chartArea.GetValueAxis(), ref plotRect, primaryHorizontal, valueTitleSize);
			}
			// Secondary titles are handled only when secondary series exist. Instead of testing
			// cross types, isSelected is set to the opposite of the primary axis that lies in the
			// same direction: the primary category axis when both groups share an orientation,
			// otherwise the primary value axis. This reads the values settled just above, so these
			// blocks must stay after the primary title blocks.
			if (chartArea.GetSecondaryCategoryAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.GetSecondaryCategoryAxis(), secondaryHorizontal);
				global::System.Drawing.SizeF secondCategoryTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					secondCategoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					secondCategoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size secondCategoryTitleSize = chartArea.GetSecondaryCategoryAxis().GetTitle().MeasureSize(secondCategoryTitleMax);
				if (primaryHorizontal == secondaryHorizontal)
				{
					chartArea.GetSecondaryCategoryAxis().isSelected = !chartArea.GetCategoryAxis().isSelected;
				}
				else
				{
					chartArea.GetSecondaryCategoryAxis().isSelected = !chartArea.GetValueAxis().isSelected;
				}
				AxisHelper.DockLabelInRectangle(chartArea.GetSecondaryCategoryAxis(), ref plotRect, secondaryHorizontal, secondCategoryTitleSize);
			}
			// The secondary value title uses the same rule. Its isSelected is the opposite of the
			// primary value axis's when orientations match, otherwise the opposite of the primary
			// category axis's.
			if (chartArea.GetSecondaryValueAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.GetSecondaryValueAxis(), secondaryHorizontal);
				global::System.Drawing.SizeF secondValueTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					secondValueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					secondValueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size secondValueTitleSize = chartArea.GetSecondaryValueAxis().GetTitle().MeasureSize(secondValueTitleMax);
				if (primaryHorizontal == secondaryHorizontal)
				{
					chartArea.GetSecondaryValueAxis().isSelected = !chartArea.GetValueAxis().isSelected;
				}
				else
				{
					chartArea.GetSecondaryValueAxis().isSelected = !chartArea.GetCategoryAxis().isSelected;
				}
				AxisHelper.DockLabelInRectangle(chartArea.GetSecondaryValueAxis(), ref plotRect, secondaryHorizontal, secondValueTitleSize);
			}
			// The legend is centred against plotRect after every title has been docked, so it
			// lines up with the space that remains rather than with the full chart.
			dy.LegendItemRenderer.CenterLegend(chartArea.GetLegend(), plotRect);
			// chartBounds covers the full chart area from the origin and is passed to tick label
			// measuring below.
			global::System.Drawing.Rectangle chartBounds = new global::System.Drawing.Rectangle(0, 0, chartArea.Width, chartArea.Height);
			// Unless the layout's imethod_3 returns true, the manual layout decides the plot
			// rectangle, and the space reserved above for the title, legend and axis titles is
			// replaced. A negative manual Y or X is cut off: Y -20 with height 200 gives Y 0 and
			// height 180. The far edge is then capped at 4000: X 3000 with width 1500 gives width
			// 1000.
			if (!chartArea.GetLayout().imethod_3())
			{
				if (chartArea.GetLayout().GetManualBounds().Y < 0)
				{
					chartArea.GetLayout().Height += chartArea.GetLayout().GetManualBounds().Y;
					chartArea.GetLayout().Y = 0;
				}
				if (chartArea.GetLayout().GetManualBounds().X < 0)
				{
					chartArea.GetLayout().Width += chartArea.GetLayout().GetManualBounds().X;
					chartArea.GetLayout().X = 0;
				}
				if (chartArea.GetLayout().Width + chartArea.GetLayout().X > 4000)
				{
					chartArea.GetLayout().Width = 4000 - chartArea.GetLayout().X;
				}
				if (chartArea.GetLayout().Height + chartArea.GetLayout().Y > 4000)
				{
					chartArea.GetLayout().Height = 4000 - chartArea.GetLayout().Y;
				}
				// plotRect is overwritten with the layout's pixel bounds and trimmed to the chart
				// area. In a 400-wide area, X 350 with width 100 becomes width 50. Only the right
				// and bottom edges are trimmed here.
				plotRect.X = chartArea.GetLayout().GetPixelX();
				plotRect.Y = chartArea.GetLayout().GetPixelY();
				plotRect.Width = chartArea.GetLayout().GetPixelWidth();
				plotRect.Height = chartArea.GetLayout().GetPixelHeight();
				if (plotRect.Right > chartArea.Width)
				{
					plotRect.Width = chartArea.Width - plotRect.X;
				}
				if (plotRect.Bottom > chartArea.Height)
				{
					plotRect.Height = chartArea.Height - plotRect.Y;
				}
			}
			// The rectangle at this point is stored as the inner plot rectangle and as the layout
			// bounds, and it is copied to initialPlotRect. initialPlotRect stays fixed for the
			// rest of the method. It is the reference for the margin checks and the size limit for
			// display unit labels.
			chartArea.SetInnerPlotRectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			chartArea.GetLayout().layoutBounds = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			global::System.Drawing.Rectangle initialPlotRect = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			// tickMarksHidden becomes true only in the data table branch below. Once true, it
			// suppresses tick label space for both category axes.
			bool tickMarksHidden = false;
			bool isDateOrStock = AxisHelper.CanUseDateAxis(chartArea.GetCategoryAxis()) || AxisHelper.IsStockType(chartArea.Type);
			int dataTableHeight = 0;
			// The data table is laid out only when plotRect is not empty and the table is shown.
			// When primaryHorizontal, secondaryHorizontal and isDateOrStock are all false, both
			// category axes get label offset 0, and CategoryAxis and the imethod_3 axis get no
			// major or minor tick marks.
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.IsDataTableShown)
			{
				AxisHelper.AddSeriesLegendEntries(chartArea);
				if (!primaryHorizontal && !secondaryHorizontal && !isDateOrStock)
				{
					chartArea.GetCategoryAxis().labelOffset = 0;
					chartArea.CategoryAxis.MajorTickMark = bpl.TickMarkType.None;
					chartArea.CategoryAxis.MinorTickMark = bpl.TickMarkType.None;
					chartArea.GetSecondaryCategoryAxis().labelOffset = 0;
					chartArea.imethod_3().MajorTickMark = bpl.TickMarkType.None;
					chartArea.imethod_3().MinorTickMark = bpl.TickMarkType.None;
					tickMarksHidden = true;
				}
				// The header size is stored on the table first, and the body height is then
				// computed against plotRect. dataTableHeight is the header height plus the body
				// height; for example, a 60 by 20 header and a 50-high body give 70.
				global::System.Drawing.Size dataTableHeaderSize = Charting8.DataTableRenderer.MeasureDataTable(context, chartArea.GetDataTable());
				chartArea.GetDataTable().SetHeaderSize(dataTableHeaderSize);
				int dataTableBodyHeight = Charting8.DataTableRenderer.LayoutDataTableHeight(context, chartArea.GetDataTable(), plotRect);
				chartArea.GetDataTable().SetBodyHeight(dataTableBodyHeight);
				dataTableHeight = dataTableHeaderSize.Height + dataTableBodyHeight;
				// When imethod_3 is true, and likewise in the last branch, the table takes the
				// header width from the left of plotRect and its full height from the bottom. With
				// the numbers above, (10, 40, 380, 250) becomes (70, 40, 320, 180). For date or
				// stock axes, aanr is placed along the new bottom edge with plotRect's width, and
				// TertiarySpacing more is taken off the height.
				if (chartArea.GetLayout().imethod_3())
				{
					plotRect.X += dataTableHeaderSize.Width;
					plotRect.Width -= dataTableHeaderSize.Width;
					plotRect.Height -= dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.GetDataTable().aanr.X = plotRect.X;
						chartArea.GetDataTable().aanr.Y = plotRect.Bottom;
						chartArea.GetDataTable().aanr.Width = plotRect.Width;
						plotRect.Height -= AxisHelper.TertiarySpacing;
					}
				}
				else if (chartArea.IsInnerMode)
				{
					// In inner mode plotRect is left alone and the room goes into the chart area's
					// fields instead. aahi drops and aahk grows by the header width, so aahi plus
					// aahk is unchanged, and aahl grows by the table height. For date or stock
					// axes, only aanr.Y is moved, to TertiarySpacing below plotRect's bottom.
					chartArea.aahi -= dataTableHeaderSize.Width;
					chartArea.aahk += dataTableHeaderSize.Width;
					chartArea.aahl += dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.GetDataTable().aanr.Y = plotRect.Bottom + AxisHelper.TertiarySpacing;
					}
				}
				else
				{
					plotRect.X += dataTableHeaderSize.Width;
					plotRect.Width -= dataTableHeaderSize.Width;
					plotRect.Height -= dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.GetDataTable().aanr.X = plotRect.X;
						chartArea.GetDataTable().aanr.Y = plotRect.Bottom;
						chartArea.GetDataTable().aanr.Width = plotRect.Width;
						plotRect.Height -= AxisHelper.TertiarySpacing;
					}
				}
			}
			// The largest point count per group is handed to tick label measuring for each
			// category axis.
			int primaryPointCount = AxisHelper.GetMaxPointCount(primarySeries.GetSeriesInPlotOrder());
			int secondaryPointCount = AxisHelper.GetMaxPointCount(secondarySeries.GetSeriesInPlotOrder());
			bool rangeResult = false;
			Charting18.Axis sharedAxis;
			double rangeValue1;
			double rangeValue2;
			// When AreAxesCompatible holds for the two groups, one range is computed over both
			// groups against the axis from GetPrimaryAxis. The chart area records it: aahg and
			// aahh hold the two range values, aahe is set, and aahf names the axis. aahe and aahf
			// then decide which value axis is laid out with that range, and they let the secondary
			// group reuse it. Otherwise the range covers the primary group alone.
			if (AxisHelper.AreAxesCompatible(chartArea, primarySeries.GetSeriesInPlotOrder(), secondarySeries.GetSeriesInPlotOrder()))
			{
				sharedAxis = AxisHelper.GetPrimaryAxis(chartArea);
				rangeResult = AxisHelper.ComputeAxisRange(primarySeries.GetSeriesInPlotOrder(), secondarySeries.GetSeriesInPlotOrder(), out rangeValue1, out rangeValue2, sharedAxis);
				chartArea.aahg = rangeValue1;
				chartArea.aahh = rangeValue2;
				chartArea.aahe = true;
				chartArea.aahf = sharedAxis;
			}
			else
			{
				rangeResult = AxisHelper.CalculateValueRange(primarySeries.GetSeriesInPlotOrder(), out rangeValue1, out rangeValue2, chartArea.GetValueAxis());
			}
			// savedRange1 and savedRange2 keep the range values for ApplyAutoScale at the end.
			// Like every LayoutValueAxis call, ApplyAutoScale takes the second value before the
			// first, the reverse of the out parameter order.
			double savedRange2 = rangeValue2;
			double savedRange1 = rangeValue1;
			// These four settings are read before the value axis is first laid out. Each later
			// retry can then restore them with the matching setters before laying the axis out
			// again.
			bool valueMajorAuto = chartArea.GetValueAxis().IsMajorUnitAuto();
			bool valueMinorAuto = chartArea.GetValueAxis().IsMinorUnitAuto();
			bool valueMaxAuto = chartArea.GetValueAxis().IsMaxAuto();
			bool valueTitleShown = chartArea.GetValueAxis().IsTitleShown();
			// With a shared range, only the axis named by aahf is laid out with it, using the
			// first series and chart type of that axis's own group. Its scale is then copied to
			// the axis from GetSecondaryAxis by CopyScaleSettings.
			if (chartArea.aahe)
			{
				if (chartArea.aahf == chartArea.GetValueAxis())
				{
					AxisHelper.LayoutValueAxis(context, chartArea.GetValueAxis(), rangeValue2, rangeValue1, rangeResult, chartArea.GetValueAxis().gridLines, firstPrimary.GetChartType(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
				}
				else
				{
					AxisHelper.LayoutValueAxis(context, chartArea.GetSecondaryValueAxis(), rangeValue2, rangeValue1, rangeResult, chartArea.GetSecondaryValueAxis().gridLines, firstSecondary.GetChartType(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
				}
				// When both groups start with a horizontal bar series, each value axis is laid out
				// again with a range over its own group only. BackupScaleState is called on both
				// axes before the shared scale is copied across.
				if (firstPrimary.IsHorizontalBarType() && firstSecondary.IsHorizontalBarType())
				{
					double ownRange1;
					double ownRange2;
					bool ownRangeResult = AxisHelper.CalculateValueRange(primarySeries.GetSeriesInPlotOrder(), out ownRange1, out ownRange2, chartArea.GetValueAxis());
					AxisHelper.LayoutValueAxis(context, chartArea.GetValueAxis(), ownRange2, ownRange1, ownRangeResult, chartArea.GetValueAxis().gridLines, firstPrimary.GetChartType(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
					ownRangeResult = AxisHelper.CalculateValueRange(secondarySeries.GetSeriesInPlotOrder(), out ownRange1, out ownRange2, chartArea.GetSecondaryValueAxis());
					AxisHelper.LayoutValueAxis(context, chartArea.GetSecondaryValueAxis(), ownRange2, ownRange1, ownRangeResult, chartArea.GetSecondaryValueAxis().gridLines, firstSecondary.GetChartType(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
					AxisHelper.BackupScaleState(chartArea.GetValueAxis());
					AxisHelper.BackupScaleState(chartArea.GetSecondaryValueAxis());
				}
				Charting18.Axis secondaryAxis = AxisHelper.GetSecondaryAxis(chartArea);
				AxisHelper.CopyScaleSettings(secondaryAxis, chartArea.aahf);
			}
			else
			{
				// Without a shared range, only the primary value axis is laid out here. The
				// secondary value axis gets its own range and layout in the secondary section
				// below.
				AxisHelper.LayoutValueAxis(context, chartArea.GetValueAxis(), rangeValue2, rangeValue1, rangeResult, chartArea.GetValueAxis().gridLines, firstPrimary.GetChartType(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
			}
			// These category axis settings are read here for the Scatter retry and for column-type
			// auto scaling near the end.
			bool categoryMajorAuto = chartArea.GetCategoryAxis().IsMajorUnitAuto();
			bool categoryMinorAuto = chartArea.GetCategoryAxis().IsMinorUnitAuto();
			bool categoryMaxAuto = chartArea.GetCategoryAxis().IsMaxAuto();
			bool categoryTitleShown = chartArea.GetCategoryAxis().IsTitleShown();
			new SeriesList.SeriesCollection(chartArea);
			// A dirty category axis, set above when the imethod_3 axis is hidden and second-axis
			// series exist, builds its labels from every series instead of from the primary group
			// alone.
			if (chartArea.GetCategoryAxis().isDirty)
			{
				AxisHelper.PopulateCategoryLabels(context, chartArea.GetCategoryAxis(), chartArea.GetCategoryAxis().gridLines, plotRect, firstPrimary.GetChartType(), allSeries, primaryHorizontal);
			}
			else
			{
				AxisHelper.PopulateCategoryLabels(context, chartArea.GetCategoryAxis(), chartArea.GetCategoryAxis().gridLines, plotRect, firstPrimary.GetChartType(), primarySeries, primaryHorizontal);
			}
			// Value axis label space is reserved only when plotRect is not empty and the first
			// primary series is neither PieOfPie nor BarOfPie. Tick alignment is resolved before
			// measuring. The display unit label is measured within initialPlotRect, not the
			// already shrunk plotRect, and ReserveAxisLabelSpace then takes both sizes out of
			// plotRect.
			if (!cok.MathHelper.IsEmpty(plotRect) && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie)
			{
				AxisHelper.ResolveTickLabelAlignment(chartArea.GetValueAxis(), chartArea.GetCategoryAxis(), primarySeries, chartArea);
				global::System.Drawing.Size valueLabelSize = Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.GetValueAxis(), firstPrimary, primaryHorizontal);
				AxisHelper.RotateDataLabelsVertical(chartArea.GetValueAxis(), primaryHorizontal);
				global::System.Drawing.SizeF valueUnitMax = default(global::System.Drawing.SizeF);
				if (!primaryHorizontal)
				{
					valueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
				}
				else
				{
					valueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
				}
				global::System.Drawing.Size valueUnitSize = chartArea.GetValueAxis().GetDisplayUnit().MeasureLabel(valueUnitMax);
				AxisHelper.ReserveAxisLabelSpace(chartArea, context, chartArea.GetValueAxis(), valueLabelSize, valueUnitSize, ref plotRect, primaryHorizontal);
			}
			// Category tick label space is also skipped when tick marks were hidden for the data
			// table or the axis is not visible. The extent adds the label offset in pixels to the
			// min and max tick indexes and rounds by adding 0.5 before truncating, so 12.3 + 2 + 3
			// gives 17. With primary levels, the extent is multiplied by one plus the level count,
			// so two levels turn 17 into 51.
			if (!cok.MathHelper.IsEmpty(plotRect) && !tickMarksHidden && chartArea.GetCategoryAxis().IsVisible && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie)
			{
				AxisHelper.ResolveTickLabelAlignment(chartArea.GetCategoryAxis(), chartArea.GetValueAxis(), primarySeries, chartArea);
				global::System.Drawing.Size categoryLabelSize = Charting22.AxisRenderer.MeasureTickLabels(context, chartArea.GetCategoryAxis(), plotRect, chartBounds, primaryPointCount, primaryHorizontal, firstPrimary);
				int categoryExtent = (int)(chartArea.GetCategoryAxis().GetTickLabels().GetOffsetPixels() + chartArea.GetCategoryAxis().GetMinTickIndex() + chartArea.GetCategoryAxis().GetMaxTickIndex() + 0.5);
				if (chartArea.GetSeriesCollection().GetPrimaryLevels() != null)
				{
					categoryExtent += categoryExtent * chartArea.GetSeriesCollection().GetPrimaryLevels().Length;
				}
				// For Scatter and Bubble, the category display unit label is measured and its
				// height is added to the extent; for example, 17 plus a 14-high label gives 31.
				if (firstPrimary.GetChartType() == Stacking.ChartType.Scatter || firstPrimary.GetChartType() == Stacking.ChartType.Bubble)
				{
					AxisHelper.RotateDataLabelsVertical(chartArea.GetCategoryAxis(), primaryHorizontal);
					global::System.Drawing.SizeF categoryUnitMax = default(global::System.Drawing.SizeF);
					if (primaryHorizontal)
					{
						categoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					else
					{
						categoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					global::System.Drawing.Size categoryUnitSize = chartArea.GetCategoryAxis().GetDisplayUnit().MeasureLabel(categoryUnitMax);
					categoryExtent += categoryUnitSize.Height;
				}
				AxisHelper.AdjustPlotAreaForAxis(chartArea, context, chartArea.GetCategoryAxis(), categoryLabelSize, categoryExtent, ref plotRect, primaryHorizontal, isDateOrStock);
				// Value axis retry while the layout's imethod_3 is true. The label extent is
				// compared with plotRect's width when primaryHorizontal is true and with its
				// height otherwise. If the major unit was automatic, there are more than 3 grid
				// lines and the extent exceeds a non-zero length, the grid lines are cleared, the
				// saved settings restored and the axis laid out again against the shrunk plotRect.
				// Example: an extent of 260 against a height of 200 with 6 grid lines triggers it;
				// with 3 grid lines it does not.
				if (chartArea.GetLayout().imethod_3() && chartArea.GetValueAxis().IsVisible && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie)
				{
					int valueLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.GetValueAxis(), primaryHorizontal, firstPrimary, plotRect);
					int availableLength = 0;
					if (primaryHorizontal)
					{
						availableLength = plotRect.Width;
					}
					else
					{
						availableLength = plotRect.Height;
					}
					if (valueMajorAuto && chartArea.GetValueAxis().gridLines.Count > 3 && valueLabelExtent > availableLength && availableLength != 0)
					{
						double previousMax = chartArea.GetValueAxis().MaxValue;
						chartArea.GetValueAxis().gridLines.Clear();
						chartArea.GetValueAxis().SetMajorUnitAuto(valueMajorAuto);
						chartArea.GetValueAxis().SetMinorUnitAuto(valueMinorAuto);
						chartArea.GetValueAxis().SetMaxAuto(valueMaxAuto);
						chartArea.GetValueAxis().SetTitleShown(valueTitleShown);
						AxisHelper.LayoutValueAxis(context, chartArea.GetValueAxis(), rangeValue2, rangeValue1, rangeResult, chartArea.GetValueAxis().gridLines, firstPrimary.GetChartType(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
						// When the new layout raises the axis maximum, the value labels are
						// measured again.
						if (chartArea.GetValueAxis().MaxValue > previousMax)
						{
							Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.GetValueAxis(), firstPrimary, primaryHorizontal);
						}
					}
				}
			}
			// The secondary group is handled only when it has series. With a shared range, its
			// values come from aahg and aahh and its axis was already scaled above. Otherwise the
			// secondary value axis gets a range from its own series and is laid out now.
			if (secondarySeries.Count > 0)
			{
				double secondRange1;
				double secondRange2;
				if (chartArea.aahe)
				{
					secondRange1 = chartArea.aahg;
					secondRange2 = chartArea.aahh;
				}
				else
				{
					bool secondRangeResult = AxisHelper.CalculateValueRange(secondarySeries.GetSeriesInPlotOrder(), out secondRange1, out secondRange2, chartArea.GetSecondaryValueAxis());
					AxisHelper.LayoutValueAxis(context, chartArea.GetSecondaryValueAxis(), secondRange2, secondRange1, secondRangeResult, chartArea.GetSecondaryValueAxis().gridLines, firstSecondary.GetChartType(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
				}
				// ExpandAxisForErrorBars runs on each secondary axis only after that axis has its
				// grid lines and range.
				AxisHelper.ExpandAxisForErrorBars(chartArea.GetSecondaryValueAxis(), secondarySeries);
				// When the primary category axis is dirty, the secondary category axis takes its
				// grid lines, maximum, minimum, and major and minor units instead of building
				// labels from the secondary series.
				if (chartArea.GetCategoryAxis().isDirty)
				{
					chartArea.GetSecondaryCategoryAxis().gridLines = chartArea.GetCategoryAxis().gridLines;
					chartArea.GetSecondaryCategoryAxis().MaxValue = chartArea.GetCategoryAxis().MaxValue;
					chartArea.GetSecondaryCategoryAxis().MinValue = chartArea.GetCategoryAxis().MinValue;
					chartArea.GetSecondaryCategoryAxis().MajorUnit = chartArea.GetCategoryAxis().MajorUnit;
					chartArea.GetSecondaryCategoryAxis().MinorUnit = chartArea.GetCategoryAxis().MinorUnit;
				}
				else
				{
					AxisHelper.PopulateCategoryLabels(context, chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryCategoryAxis().gridLines, plotRect, firstSecondary.GetChartType(), secondarySeries, secondaryHorizontal);
				}
				AxisHelper.ExpandAxisForErrorBars(chartArea.GetSecondaryCategoryAxis(), secondarySeries);
				// Secondary value labels follow the primary steps. Before space is reserved, a
				// label offset equal to that of the primary axis in the same direction is reset to
				// 0 unless it is 3. With primary and secondary offsets both 1, the secondary
				// becomes 0, while an offset of 3 is kept. The comparison axis is the primary
				// value axis when orientations match, otherwise the primary category axis.
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetSecondaryValueAxis().IsVisible && firstSecondary.GetChartType() != Stacking.ChartType.PieOfPie && firstSecondary.GetChartType() != Stacking.ChartType.BarOfPie)
				{
					AxisHelper.ResolveTickLabelAlignment(chartArea.GetSecondaryValueAxis(), chartArea.GetSecondaryCategoryAxis(), secondarySeries, chartArea);
					global::System.Drawing.Size secondValueLabelSize = Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.GetSecondaryValueAxis(), firstSecondary, secondaryHorizontal);
					AxisHelper.RotateDataLabelsVertical(chartArea.GetSecondaryValueAxis(), secondaryHorizontal);
					global::System.Drawing.SizeF secondValueUnitMax = default(global::System.Drawing.SizeF);
					if (!secondaryHorizontal)
					{
						secondValueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					else
					{
						secondValueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					global::System.Drawing.Size secondValueUnitSize = chartArea.GetSecondaryValueAxis().GetDisplayUnit().MeasureLabel(secondValueUnitMax);
					if (primaryHorizontal == secondaryHorizontal)
					{
						if (chartArea.GetSecondaryValueAxis().labelOffset != 3 && chartArea.GetSecondaryValueAxis().labelOffset == chartArea.GetValueAxis().labelOffset)
						{
							chartArea.GetSecondaryValueAxis().labelOffset = 0;
						}
					}
					else if (chartArea.GetSecondaryValueAxis().labelOffset != 3 && chartArea.GetSecondaryValueAxis().labelOffset == chartArea.GetCategoryAxis().labelOffset)
					{
						chartArea.GetSecondaryValueAxis().labelOffset = 0;
					}
					AxisHelper.ReserveAxisLabelSpace(chartArea, context, chartArea.GetSecondaryValueAxis(), secondValueLabelSize, secondValueUnitSize, ref plotRect, secondaryHorizontal);
				}
				// Secondary category labels follow the primary steps, except that the extent is
				// not multiplied by any level count. The same offset rule applies, compared with
				// the primary category axis when orientations match and with the primary value
				// axis otherwise.
				if (!cok.MathHelper.IsEmpty(plotRect) && !tickMarksHidden && chartArea.GetSecondaryCategoryAxis().IsVisible && firstSecondary.GetChartType() != Stacking.ChartType.PieOfPie && firstSecondary.GetChartType() != Stacking.ChartType.BarOfPie)
				{
					AxisHelper.ResolveTickLabelAlignment(chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryValueAxis(), secondarySeries, chartArea);
					global::System.Drawing.Size secondCategoryLabelSize = Charting22.AxisRenderer.MeasureTickLabels(context, chartArea.GetSecondaryCategoryAxis(), plotRect, chartBounds, secondaryPointCount, secondaryHorizontal, firstSecondary);
					int secondCategoryExtent = (int)(chartArea.GetSecondaryCategoryAxis().GetTickLabels().GetOffsetPixels() + chartArea.GetSecondaryCategoryAxis().GetMinTickIndex() + chartArea.GetSecondaryCategoryAxis().GetMaxTickIndex() + 0.5);
					if (firstSecondary.GetChartType() == Stacking.ChartType.Scatter || firstSecondary.GetChartType() == Stacking.ChartType.Bubble)
					{
						AxisHelper.RotateDataLabelsVertical(chartArea.GetSecondaryCategoryAxis(), secondaryHorizontal);
						global::System.Drawing.SizeF secondCategoryUnitMax = default(global::System.Drawing.SizeF);
						if (secondaryHorizontal)
						{
							secondCategoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
						}
						else
						{
							secondCategoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
						}
						global::System.Drawing.Size secondCategoryUnitSize = chartArea.GetSecondaryCategoryAxis().GetDisplayUnit().MeasureLabel(secondCategoryUnitMax);
						secondCategoryExtent += secondCategoryUnitSize.Height;
					}
					if (primaryHorizontal == secondaryHorizontal)
					{
						if (chartArea.GetSecondaryCategoryAxis().labelOffset != 3 && chartArea.GetSecondaryCategoryAxis().labelOffset == chartArea.GetCategoryAxis().labelOffset)
						{
							chartArea.GetSecondaryCategoryAxis().labelOffset = 0;
						}
					}
					else if (chartArea.GetSecondaryCategoryAxis().labelOffset != 3 && chartArea.GetSecondaryCategoryAxis().labelOffset == chartArea.GetValueAxis().labelOffset)
					{
						chartArea.GetSecondaryCategoryAxis().labelOffset = 0;
					}
					AxisHelper.AdjustPlotAreaForAxis(chartArea, context, chartArea.GetSecondaryCategoryAxis(), secondCategoryLabelSize, secondCategoryExtent, ref plotRect, secondaryHorizontal, isDateOrStock);
				}
			}
			// ComputeLabelOffsets runs first, and the value axis's layoutMargin and layoutPadding
			// are read after it. The plot must keep at least those distances from the edges it had
			// in initialPlotRect: padding at the top and margin at the bottom when
			// primaryHorizontal is false, margin on the left and padding on the right when it is
			// true. The int cast truncates, so a shortfall of 7.6 moves the edge by 7.
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetValueAxis().IsVisible && chartArea.GetValueAxis().TickLabelPosition != boz.TickLabelPosition.None && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie)
			{
				Charting22.AxisRenderer.ComputeLabelOffsets(context, chartArea.GetValueAxis(), firstPrimary, primaryHorizontal);
				float valueMargin = chartArea.GetValueAxis().layoutMargin;
				float valuePadding = chartArea.GetValueAxis().layoutPadding;
				if (!primaryHorizontal)
				{
					if (chartArea.GetLayout().imethod_3())
					{
						if (plotRect.Y - initialPlotRect.Y < valuePadding)
						{
							// Example: initialPlotRect.Y 40, plotRect.Y 45 and padding 12 give a
							// shift of 7, so plotRect.Y becomes 52 and the height drops by 7. A
							// bottom shortfall only reduces the height.
							int topShift = (int)(valuePadding - ((float)plotRect.Y - (float)initialPlotRect.Y));
							plotRect.Y += topShift;
							plotRect.Height -= topShift;
						}
						if (initialPlotRect.Bottom - plotRect.Bottom < valueMargin)
						{
							int bottomShift = (int)(valueMargin - (float)(initialPlotRect.Bottom - plotRect.Bottom));
							plotRect.Height -= bottomShift;
						}
					}
					else
					{
						// When the layout's imethod_3 is false, plotRect stays put and the chart
						// area fields absorb the shortfall. aahj drops and aahl grows by the same
						// amount, keeping aahj plus aahl fixed, while a bottom shortfall only
						// grows aahl.
						if (plotRect.Y - chartArea.aahj < valuePadding)
						{
							int topShift = (int)(valuePadding - ((float)plotRect.Y - (float)chartArea.aahj));
							chartArea.aahj -= topShift;
							chartArea.aahl += topShift;
						}
						if (chartArea.aahj + chartArea.aahl - plotRect.Bottom < valueMargin)
						{
							int bottomShift = (int)(valueMargin - (float)(chartArea.aahj + chartArea.aahl - plotRect.Bottom));
							chartArea.aahl += bottomShift;
						}
					}
				}
				else if (chartArea.GetLayout().imethod_3())
				{
					// The same checks run along X: margin against the left edge and padding
					// against the right. With initialPlotRect.X 10, plotRect.X 14 and margin 10,
					// plotRect moves right by 6 and narrows by 6.
					if (plotRect.X - initialPlotRect.X < valueMargin)
					{
						int leftShift = (int)(valueMargin - ((float)plotRect.X - (float)initialPlotRect.X));
						plotRect.X += leftShift;
						plotRect.Width -= leftShift;
					}
					if (initialPlotRect.Right - plotRect.Right < valuePadding)
					{
						int rightShift = (int)(valuePadding - (float)(initialPlotRect.Right - plotRect.Right));
						plotRect.Width -= rightShift;
					}
				}
				else
				{
					// In the field-based mode, aahi drops and aahk grows by the left shortfall,
					// keeping aahi plus aahk fixed. A right shortfall only grows aahk.
					if (plotRect.X - chartArea.aahi < valueMargin)
					{
						int leftShift = (int)(valueMargin - ((float)plotRect.X - (float)chartArea.aahi));
						chartArea.aahi -= leftShift;
						chartArea.aahk += leftShift;
					}
					if (chartArea.aahi + chartArea.aahk - plotRect.Right < valuePadding)
					{
						int rightShift = (int)(valuePadding - (float)(chartArea.aahi + chartArea.aahk - plotRect.Right));
						chartArea.aahk += rightShift;
					}
				}
			}
			// The category axis gets the same treatment, but only when its margin or padding is
			// positive, and with the orientation reversed: the vertical checks apply when
			// primaryHorizontal is true and the horizontal ones when it is false. Its margin and
			// padding are read without calling ComputeLabelOffsets for this axis.
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetCategoryAxis().IsVisible && chartArea.GetCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie && (chartArea.GetCategoryAxis().layoutMargin > 0f || chartArea.GetCategoryAxis().layoutPadding > 0f))
			{
				float categoryMargin = chartArea.GetCategoryAxis().layoutMargin;
				float categoryPadding = chartArea.GetCategoryAxis().layoutPadding;
				if (primaryHorizontal)
				{
					if (chartArea.GetLayout().imethod_3())
					{
						if (plotRect.Y - initialPlotRect.Y < categoryPadding)
						{
							int topShift = (int)(categoryPadding - ((float)plotRect.Y - (float)initialPlotRect.Y));
							plotRect.Y += topShift;
							plotRect.Height -= topShift;
						}
						if (initialPlotRect.Bottom - plotRect.Bottom < categoryMargin)
						{
							int bottomShift = (int)(categoryMargin - (float)(initialPlotRect.Bottom - plotRect.Bottom));
							plotRect.Height -= bottomShift;
						}
					}
					else
					{
						if (plotRect.Y - chartArea.aahj < categoryPadding)
						{
							int topShift = (int)(categoryPadding - ((float)plotRect.Y - (float)chartArea.aahj));
							chartArea.aahj -= topShift;
							chartArea.aahl += topShift;
						}
						if (chartArea.aahj + chartArea.aahl - plotRect.Bottom < categoryMargin)
						{
							int bottomShift = (int)(categoryMargin - (float)(chartArea.aahj + chartArea.aahl - plotRect.Bottom));
							chartArea.aahl += bottomShift;
						}
					}
				}
				else if (chartArea.GetLayout().imethod_3())
				{
					if (plotRect.X - initialPlotRect.X < categoryMargin)
					{
						int leftShift = (int)(categoryMargin - ((float)plotRect.X - (float)initialPlotRect.X));
						plotRect.X += leftShift;
						plotRect.Width -= leftShift;
					}
					if (initialPlotRect.Right - plotRect.Right < categoryPadding)
					{
						int rightShift = (int)(categoryPadding - (float)(initialPlotRect.Right - plotRect.Right));
						plotRect.Width -= rightShift;
					}
				}
				else
				{
					if (plotRect.X - chartArea.aahi < categoryMargin)
					{
						int leftShift = (int)(categoryMargin - ((float)plotRect.X - (float)chartArea.aahi));
						chartArea.aahi -= leftShift;
						chartArea.aahk += leftShift;
					}
					if (chartArea.aahi + chartArea.aahk - plotRect.Right < categoryPadding)
					{
						int rightShift = (int)(categoryPadding - (float)(chartArea.aahi + chartArea.aahk - plotRect.Right));
						chartArea.aahk += rightShift;
					}
				}
			}
			// Extra room for the secondary axes is reserved only when the layout's imethod_3 is
			// true; there is no field-based branch. Half of the axis's layoutY, or layoutX in the
			// other orientation, is kept at both ends. Example: layoutY 30 needs 15 at the top and
			// bottom, so with plotRect.Y only 5 below initialPlotRect.Y the plot moves down by 10.
			if (secondarySeries.Count > 0)
			{
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetLayout().imethod_3() && chartArea.GetSecondaryValueAxis().IsVisible && chartArea.GetSecondaryValueAxis().TickLabelPosition != boz.TickLabelPosition.None && firstSecondary.GetChartType() != Stacking.ChartType.PieOfPie && firstSecondary.GetChartType() != Stacking.ChartType.BarOfPie)
				{
					if (!secondaryHorizontal)
					{
						float halfHeight = chartArea.GetSecondaryValueAxis().layoutY / 2f;
						if (plotRect.Y - initialPlotRect.Y < halfHeight)
						{
							int topShift = (int)(halfHeight - ((float)plotRect.Y - (float)initialPlotRect.Y));
							plotRect.Y += topShift;
							plotRect.Height -= topShift;
						}
						if (initialPlotRect.Bottom - plotRect.Bottom < halfHeight)
						{
							int bottomShift = (int)(halfHeight - (float)(initialPlotRect.Bottom - plotRect.Bottom));
							plotRect.Height -= bottomShift;
						}
					}
					else
					{
						float halfWidth = chartArea.GetSecondaryValueAxis().layoutX / 2f;
						if (plotRect.X - initialPlotRect.X < halfWidth)
						{
							int leftShift = (int)(halfWidth - ((float)plotRect.X - (float)initialPlotRect.X));
							plotRect.X += leftShift;
							plotRect.Width -= leftShift;
						}
						if (initialPlotRect.Right - plotRect.Right < halfWidth)
						{
							int rightShift = (int)(halfWidth - (float)(initialPlotRect.Right - plotRect.Right));
							plotRect.Width -= rightShift;
						}
					}
				}
				// The secondary category axis follows the same half-size rule. Like the primary
				// category axis, it also needs a positive margin or padding, and its orientation
				// test is reversed relative to the secondary value axis.
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetLayout().imethod_3() && chartArea.GetSecondaryCategoryAxis().IsVisible && chartArea.GetSecondaryCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None && firstSecondary.GetChartType() != Stacking.ChartType.PieOfPie && firstSecondary.GetChartType() != Stacking.ChartType.BarOfPie && (chartArea.GetSecondaryCategoryAxis().layoutMargin > 0f || chartArea.GetSecondaryCategoryAxis().layoutPadding > 0f))
				{
					if (secondaryHorizontal)
					{
						float halfHeight = chartArea.GetSecondaryCategoryAxis().layoutY / 2f;
						if (plotRect.Y - initialPlotRect.Y < halfHeight)
						{
							int topShift = (int)(halfHeight - ((float)plotRect.Y - (float)initialPlotRect.Y));
							plotRect.Y += topShift;
							plotRect.Height -= topShift;
						}
						if (initialPlotRect.Bottom - plotRect.Bottom < halfHeight)
						{
							int bottomShift = (int)(halfHeight - (float)(initialPlotRect.Bottom - plotRect.Bottom));
							plotRect.Height -= bottomShift;
						}
					}
					else
					{
						float halfWidth = chartArea.GetSecondaryCategoryAxis().layoutX / 2f;
						if (plotRect.X - initialPlotRect.X < halfWidth)
						{
							int leftShift = (int)(halfWidth - ((float)plotRect.X - (float)initialPlotRect.X));
							plotRect.X += leftShift;
							plotRect.Width -= leftShift;
						}
						if (initialPlotRect.Right - plotRect.Right < halfWidth)
						{
							int rightShift = (int)(halfWidth - (float)(initialPlotRect.Right - plotRect.Right));
							plotRect.Width -= rightShift;
						}
					}
				}
			}
			// LayoutBarGroups receives plotRect by ref after the plot rectangle is stored.
			// Anything it changes therefore reaches layoutBounds below but not the stored plot
			// rectangle.
			if (!cok.MathHelper.IsEmpty(plotRect))
			{
				// The plot is clamped before it is stored and before bar groups are laid out. When
				// IsEmpty holds for plotRect, the rectangle is stored without clamping.
				AxisHelper.ClampPlotAreaToBounds(chartArea, ref plotRect);
				chartArea.SetPlotRectangle(new global::System.Drawing.RectangleF((float)plotRect.X, (float)plotRect.Y, (float)plotRect.Width, (float)plotRect.Height));
				AxisHelper.LayoutBarGroups(context, chartArea, firstPrimary, firstSecondary, ref plotRect);
			}
			else
			{
				chartArea.SetPlotRectangle(new global::System.Drawing.RectangleF((float)plotRect.X, (float)plotRect.Y, (float)plotRect.Width, (float)plotRect.Height));
			}
			// layoutBounds is written a second time with the final plotRect, replacing the value
			// stored right after the manual layout step.
			chartArea.GetLayout().layoutBounds = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			// outerRect is built from aahi, aahj, aahk and aahl as X, Y, width and height. For an
			// inner-mode chart with a shown data table on a date or stock axis, its height loses
			// the table height less DataTableGap: a height of 70 with a gap of 4 removes 66.
			global::System.Drawing.Rectangle outerRect = new global::System.Drawing.Rectangle(chartArea.aahi, chartArea.aahj, chartArea.aahk, chartArea.aahl);
			if (chartArea.IsInnerMode && chartArea.IsDataTableShown && isDateOrStock && dataTableHeight != 0)
			{
				outerRect.Height -= dataTableHeight - AxisHelper.DataTableGap;
			}
			// Axis titles are placed against outerRect only when the layout's imethod_3 is false
			// and plotRect is not empty. Secondary titles also need secondary series.
			if (!cok.MathHelper.IsEmpty(plotRect) && !chartArea.GetLayout().imethod_3())
			{
				if (chartArea.GetCategoryAxis().GetTitle().IsShown())
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.GetCategoryAxis(), outerRect, primaryHorizontal);
				}
				if (chartArea.GetSecondaryCategoryAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.GetSecondaryCategoryAxis(), outerRect, secondaryHorizontal);
				}
				if (chartArea.GetValueAxis().GetTitle().IsShown())
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.GetValueAxis(), outerRect, primaryHorizontal);
				}
				if (chartArea.GetSecondaryValueAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.GetSecondaryValueAxis(), outerRect, secondaryHorizontal);
				}
			}
			// ApplyLayoutBounds() produces the inner plot rectangle that axis titles are centred on.
			chartArea.GetLayout().ApplyLayoutBounds();
			// Each shown title is then centred along its axis on the layout's drawBounds, after
			// any placement against outerRect above, under the same empty-rectangle and
			// secondary-series conditions.
			global::System.Drawing.Rectangle innerPlotRect = chartArea.GetLayout().drawBounds;
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetCategoryAxis().GetTitle().IsShown())
			{
				AxisHelper.CenterLabelOnAxis(chartArea.GetCategoryAxis(), primaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetValueAxis().GetTitle().IsShown())
			{
				AxisHelper.CenterLabelOnAxis(chartArea.GetValueAxis(), primaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetSecondaryCategoryAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
			{
				AxisHelper.CenterLabelOnAxis(chartArea.GetSecondaryCategoryAxis(), secondaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.GetSecondaryValueAxis().GetTitle().IsShown() && secondarySeries.Count > 0)
			{
				AxisHelper.CenterLabelOnAxis(chartArea.GetSecondaryValueAxis(), secondaryHorizontal, innerPlotRect);
			}
			// A second value axis retry runs on the final plotRect with the same overflow test as
			// the earlier one. Its gate leaves out the empty-rectangle, tick-mark and
			// category-visibility conditions that enclosed the earlier retry.
			if (chartArea.GetLayout().imethod_3() && chartArea.GetValueAxis().IsVisible && firstPrimary.GetChartType() != Stacking.ChartType.PieOfPie && firstPrimary.GetChartType() != Stacking.ChartType.BarOfPie)
			{
				int valueLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.GetValueAxis(), primaryHorizontal, firstPrimary, plotRect);
				int availableLength = 0;
				if (primaryHorizontal)
				{
					availableLength = plotRect.Width;
				}
				else
				{
					availableLength = plotRect.Height;
				}
				if (valueMajorAuto && chartArea.GetValueAxis().gridLines.Count > 3 && valueLabelExtent > availableLength && availableLength != 0)
				{
					double previousMax = chartArea.GetValueAxis().MaxValue;
					chartArea.GetValueAxis().gridLines.Clear();
					chartArea.GetValueAxis().SetMajorUnitAuto(valueMajorAuto);
					chartArea.GetValueAxis().SetMinorUnitAuto(valueMinorAuto);
					chartArea.GetValueAxis().SetMaxAuto(valueMaxAuto);
					chartArea.GetValueAxis().SetTitleShown(valueTitleShown);
					AxisHelper.LayoutValueAxis(context, chartArea.GetValueAxis(), rangeValue2, rangeValue1, rangeResult, chartArea.GetValueAxis().gridLines, firstPrimary.GetChartType(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
					if (chartArea.GetValueAxis().MaxValue > previousMax)
					{
						Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.GetValueAxis(), firstPrimary, primaryHorizontal);
					}
				}
			}
			// For Scatter only, the category axis gets the same kind of retry. If its major unit
			// was automatic, it has more than 3 grid lines and its labels are longer than the plot
			// side, the grid lines are cleared, the saved settings restored and the labels rebuilt
			// from the primary group. MeasureLabelExtent gets true as its orientation argument
			// here, while the available length still follows primaryHorizontal.
			if (chartArea.GetLayout().imethod_3() && chartArea.GetCategoryAxis().IsVisible && firstPrimary.GetChartType() == Stacking.ChartType.Scatter)
			{
				int categoryLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.GetCategoryAxis(), true, firstPrimary, plotRect);
				int availableLength = 0;
				if (primaryHorizontal)
				{
					availableLength = plotRect.Width;
				}
				else
				{
					availableLength = plotRect.Height;
				}
				if (categoryMajorAuto && chartArea.GetCategoryAxis().gridLines.Count > 3 && categoryLabelExtent > availableLength && availableLength != 0)
				{
					chartArea.GetCategoryAxis().gridLines.Clear();
					chartArea.GetCategoryAxis().SetMajorUnitAuto(categoryMajorAuto);
					chartArea.GetCategoryAxis().SetMinorUnitAuto(categoryMinorAuto);
					chartArea.GetCategoryAxis().SetMaxAuto(categoryMaxAuto);
					chartArea.GetCategoryAxis().SetTitleShown(categoryTitleShown);
					AxisHelper.PopulateCategoryLabels(context, chartArea.GetCategoryAxis(), chartArea.GetCategoryAxis().gridLines, plotRect, firstPrimary.GetChartType(), primarySeries, primaryHorizontal);
				}
			}
			// Auto scaling of the value axis runs only when primaryHorizontal is true and the
			// major unit was automatic. It uses the saved range values, the final plot width and
			// the first series of allSeries.
			if (primaryHorizontal && valueMajorAuto)
			{
				AxisHelper.ApplyAutoScale(chartArea.GetValueAxis(), savedRange2, savedRange1, chartArea.Type, plotRect.Width, primaryHorizontal, allSeries.GetSeriesAt(0), valueMaxAuto, valueTitleShown, valueMajorAuto);
			}
			// Column-type charts scale both axes over every series, using the final plotRect, the
			// largest point count and the eight settings captured earlier.
			if (AxisHelper.IsColumnType(chartArea.Type))
			{
				App.Charting5.ChartHelpers.AutoScaleAxes(context, allSeries, plotRect, allSeries.GetMaxPointCount(), categoryMajorAuto, categoryMinorAuto, categoryMaxAuto, categoryTitleShown, valueMajorAuto, valueMinorAuto, valueMaxAuto, valueTitleShown);
			}
			// The cross positions below use the rectangle produced by this final ApplyLayoutBounds(), not the
			// plotRect built above.
			chartArea.GetLayout().ApplyLayoutBounds();
			plotRect = chartArea.GetLayout().drawBounds;
			// Cross positions along X use the layout's left edge and width, and those along Y use
			// its top edge and height. The results of the secondary axis calls are not kept, and
			// the secondary origins below are built from the primary cross values.
			float valueCrossX = AxisHelper.CalculateCrossPosition(chartArea.GetValueAxis(), plotRect.X, plotRect.Width, primaryHorizontal);
			float crossAt = (float)chartArea.GetValueAxis().CrossAt;
			AxisHelper.CalculateCrossPosition(chartArea.GetSecondaryValueAxis(), plotRect.X, plotRect.Width, secondaryHorizontal);
			float crossAt2 = (float)chartArea.GetSecondaryValueAxis().CrossAt;
			float valueCrossY = AxisHelper.CalculateCrossPosition(chartArea.GetValueAxis(), plotRect.Y, plotRect.Height, primaryHorizontal);
			AxisHelper.CalculateCrossPosition(chartArea.GetSecondaryValueAxis(), plotRect.Y, plotRect.Height, secondaryHorizontal);
			float categoryCrossY = AxisHelper.CalculateCategoryCrossPosition(chartArea.GetCategoryAxis(), plotRect.Y, plotRect.Height, primaryHorizontal, primarySeries);
			AxisHelper.CalculateCategoryCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.Y, plotRect.Height, secondaryHorizontal, secondarySeries);
			float categoryCrossX = 0f;
			// For Scatter and Bubble, the X cross of the category axis comes from
			// CalculateCrossPosition with the orientation flag inverted. For other types it comes
			// from CalculateCategoryCrossPosition over primarySeries, and the secondary group
			// follows the same split.
			if (firstPrimary.GetChartType() != Stacking.ChartType.Bubble && firstPrimary.GetChartType() != Stacking.ChartType.Scatter)
			{
				categoryCrossX = AxisHelper.CalculateCategoryCrossPosition(chartArea.GetCategoryAxis(), plotRect.X, plotRect.Width, primaryHorizontal, primarySeries);
			}
			else
			{
				categoryCrossX = AxisHelper.CalculateCrossPosition(chartArea.GetCategoryAxis(), plotRect.X, plotRect.Width, !primaryHorizontal);
			}
			if (firstSecondary.GetChartType() != Stacking.ChartType.Bubble && firstSecondary.GetChartType() != Stacking.ChartType.Scatter)
			{
				AxisHelper.CalculateCategoryCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, secondaryHorizontal, secondarySeries);
			}
			else
			{
				AxisHelper.CalculateCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, !secondaryHorizontal);
			}
			// Category axis origins lie on the value cross. When primaryHorizontal is true, they
			// sit at valueCrossX, with the label origin at the plot bottom and the title origin at
			// the top unless plot order is reversed. Otherwise they sit at valueCrossY, with the
			// label origin on the left and the title origin on the right unless reversed. Example:
			// plotRect (50, 30, 300, 200) with valueCrossX 60 gives a label origin of (60, 230)
			// and a title origin of (60, 30).
			if (primaryHorizontal)
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Bottom);
				if (chartArea.GetCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetCategoryAxis().SetLabelOrigin(topPoint);
					chartArea.GetCategoryAxis().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.GetCategoryAxis().SetLabelOrigin(bottomPoint);
					chartArea.GetCategoryAxis().SetTitleOrigin(topPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, valueCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, valueCrossY);
				if (!chartArea.GetCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetCategoryAxis().SetLabelOrigin(leftPoint);
					chartArea.GetCategoryAxis().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.GetCategoryAxis().SetLabelOrigin(rightPoint);
					chartArea.GetCategoryAxis().SetTitleOrigin(leftPoint);
				}
			}
			// The secondary category axis uses the same rule with its own orientation flag and
			// plot order, but its points sit at the primary valueCrossX or valueCrossY.
			if (secondaryHorizontal)
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Bottom);
				if (chartArea.GetSecondaryCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetSecondaryCategoryAxis().SetLabelOrigin(topPoint);
					chartArea.GetSecondaryCategoryAxis().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.GetSecondaryCategoryAxis().SetLabelOrigin(bottomPoint);
					chartArea.GetSecondaryCategoryAxis().SetTitleOrigin(topPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, valueCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, valueCrossY);
				if (!chartArea.GetSecondaryCategoryAxis().IsPlotOrderReversed)
				{
					chartArea.GetSecondaryCategoryAxis().SetLabelOrigin(leftPoint);
					chartArea.GetSecondaryCategoryAxis().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.GetSecondaryCategoryAxis().SetLabelOrigin(rightPoint);
					chartArea.GetSecondaryCategoryAxis().SetTitleOrigin(leftPoint);
				}
			}
			// Value axis origins lie on the category cross. When primaryHorizontal is true, they
			// sit at categoryCrossY, with the label origin on the left unless reversed. Otherwise
			// they sit at categoryCrossX, with the label origin at the bottom unless reversed.
			// Example: plotRect (50, 30, 300, 200) with categoryCrossY 180 gives a label origin of
			// (50, 180) and a title origin of (350, 180).
			if (primaryHorizontal)
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, categoryCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, categoryCrossY);
				if (!chartArea.GetValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetValueAxis().SetLabelOrigin(leftPoint);
					chartArea.GetValueAxis().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.GetValueAxis().SetLabelOrigin(rightPoint);
					chartArea.GetValueAxis().SetTitleOrigin(leftPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Bottom);
				if (chartArea.GetValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetValueAxis().SetLabelOrigin(topPoint);
					chartArea.GetValueAxis().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.GetValueAxis().SetLabelOrigin(bottomPoint);
					chartArea.GetValueAxis().SetTitleOrigin(topPoint);
				}
			}
			// The secondary value axis uses the same rule with secondaryHorizontal and its own
			// plot order, placed at the primary categoryCrossX or categoryCrossY.
			if (secondaryHorizontal)
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, categoryCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, categoryCrossY);
				if (!chartArea.GetSecondaryValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetSecondaryValueAxis().SetLabelOrigin(leftPoint);
					chartArea.GetSecondaryValueAxis().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.GetSecondaryValueAxis().SetLabelOrigin(rightPoint);
					chartArea.GetSecondaryValueAxis().SetTitleOrigin(leftPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Bottom);
				if (chartArea.GetSecondaryValueAxis().IsPlotOrderReversed)
				{
					chartArea.GetSecondaryValueAxis().SetLabelOrigin(topPoint);
					chartArea.GetSecondaryValueAxis().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.GetSecondaryValueAxis().SetLabelOrigin(bottomPoint);
					chartArea.GetSecondaryValueAxis().SetTitleOrigin(topPoint);
				}
			}
			// ResetLabelPositions runs after every origin is set. aahm is set only here, so any
			// early return or exception leaves it as it was.
			AxisHelper.ResetLabelPositions(chartArea);
			chartArea.aahm = true;
		}
	}
}
