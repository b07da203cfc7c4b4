/*
 * Renders a chart area and prepares its series and axes for rendering. DrawChart splits the series
 * into the XAxis group and the other group, and derives plot bounds, axis cross positions and
 * point counts for each group. It then draws in a fixed order: frame, grid lines, per-series
 * shapes, error bars and trendlines, collected labels, axis labels, axis titles, data table and
 * legend. ValidateSeries rejects a chart with no XAxis-group series, then calls
 * NormalizeSeriesTypes, which maps each series' Type onto a smaller set of base types through
 * SetChartType. ConfigureAxes and ApplyAxisBetweenCategories adjust axis visibility, titles,
 * gridline formatting and between-categories flags according to those base types.
 */
using System ;
using System.Drawing ;
using System.Drawing.Text ;
using System.Collections ;

using ChartArea = l.ChartArea ;
using ChartSeries = age.ChartSeries ;
using SeriesCollection = App.Charting4.SeriesCollection ;
using RenderContext = Graphics2.RenderContext ;
using ChartType = Stacking.ChartType ;
using AxisGroup = AxisRoles.AxisGroup ;
using FeatureFlags = Config2.FeatureFlags ;

namespace Charting11
{
	internal partial class AxisScaleHelper
	{
		#region methods

		/// <summary>
		/// 차트를 그립니다.
		/// </summary>
		/// <param name="chartArea">차트 영역</param>
		internal static void DrawChart(ChartArea chartArea)
		{
			// Nothing is drawn unless FeatureFlags.atbg returns true for this value.
			if(!FeatureFlags.atbg(8116))return;
			// ApplyLayout runs only while ylq is false, so the layout pass happens before any
			// position below is read.
			if(!chartArea.ylq)ApplyLayout(chartArea);
			// The current text rendering hint is saved here; the transparent-fill branches below
			// switch to AntiAlias and then pass this saved value back.
			TextRenderingHint textHint = chartArea.imethod_0().imethod_56();
			// Trendlines are calculated for every series before any drawing, because the later
			// trendline drawing and label passes read those results.
			App.Charting.Trendlines.TrendlineRenderer.CalculateAllTrendlines(chartArea);
			RenderContext graphics = chartArea.imethod_0();
			SeriesCollection seriesList = chartArea.GetSeriesCollection();

			// If there are no series, or GetMaxPointCount returns 0 for them, nothing is drawn and
			// the method falls through to the final return.
			if(chartArea.GetSeriesCollection().Count == 0 || GetMaxPointCount(chartArea.GetSeriesCollection().GetInnerList()) == 0)
			{
				//No chart is made.
			}
			else
			{
				// Series are split by axis group: XAxis goes to the primary collection and every
				// other group goes to the secondary one, which keeps the original series order
				// within each group.
				SeriesCollection primarySeries = new SeriesCollection(chartArea);
				SeriesCollection secondarySeries = new SeriesCollection(chartArea);

				foreach(ChartSeries series in seriesList)
				{
					if(series.GetAxisGroup() == AxisGroup.XAxis)
					{
						primarySeries.AddSeries(series);
					}
					else
					{
						secondarySeries.AddSeries(series);
					}
				}

				// The first primary series decides the chart type for the primary axes, including
				// the frame, radar checks, bubble/scatter checks and the legend.
				ChartSeries firstSeries = primarySeries.SeriesAt(0);
				// A placeholder Column series stands in when there is no secondary series, so the
				// secondary-axis checks below still get a chart type to test.
				ChartSeries firstSecondary = new ChartSeries(chartArea, null, ChartType.Column);
				if(secondarySeries.Count > 0)firstSecondary = (ChartSeries)secondarySeries[0];

				// The fixed flag of each group, taken from its first series, chooses how cross
				// positions, grid lines and axis labels are computed.
				bool isPrimaryFixed = IsSpecialSeriesType(firstSeries.GetChartType());
				bool isSecondaryFixed = IsSpecialSeriesType(firstSecondary.GetChartType());
				// Point counts are taken per group, so a series is laid out against the largest
				// point count of its own group.
				int primaryPointCount = GetMaxPointCount(primarySeries.GetInnerList());
				int secondaryPointCount = GetMaxPointCount(secondarySeries.GetInnerList());

				// When yrd() returns true on the plot area, the series layout loop below stops
				// before its first series, but error bars, trendlines, labels, axes and legend
				// still run.
				bool skipSeriesLayout = chartArea.GetPlotArea().yrd();

				// Tested on the original Type, not method_22, so only Pie and PieOfPie take the
				// UpdateDrawBounds path here.
				if(firstSeries.Type != ChartType.Pie && firstSeries.Type != ChartType.PieOfPie)
					caq.ChartDrawing.DrawFrame(graphics, chartArea.GetPlotArea());
				else
					chartArea.GetPlotArea().UpdateDrawBounds();

				// Read after the call above, which receives the same method_8() object whose DrawBounds
				// is used for all positions below.
				System.Drawing.Rectangle plotRect = chartArea.GetPlotArea().DrawBounds;
				// Each value and category axis gets a cross position along X (origin plotRect.X,
				// extent Width) and along Y (origin plotRect.Y, extent Height), all inside the
				// same plotRect.
				float primaryCrossX = ComputeValueCrossPosition(chartArea.GetPrimaryValueAxis(), plotRect.X, plotRect.Width, isPrimaryFixed);
				double primaryCrossValue = chartArea.GetPrimaryValueAxis().CrossAt;
				float secondaryCrossX = ComputeValueCrossPosition(chartArea.GetSecondaryValueAxis(), plotRect.X, plotRect.Width, isSecondaryFixed);
				double secondaryCrossValue = chartArea.GetSecondaryValueAxis().CrossAt;
				float primaryCrossY = ComputeValueCrossPosition(chartArea.GetPrimaryValueAxis(), plotRect.Y, plotRect.Height, isPrimaryFixed);
				float secondaryCrossY = ComputeValueCrossPosition(chartArea.GetSecondaryValueAxis(), plotRect.Y, plotRect.Height, isSecondaryFixed);
				// The category cross along Y is computed with the group's own series collection,
				// so an empty secondary collection is also passed through here.
				float primaryCategoryY = ComputeCategoryCrossPosition(chartArea.GetPrimaryCategoryAxis(), plotRect.Y, plotRect.Height, isPrimaryFixed, primarySeries);

				float secondaryCategoryY = ComputeCategoryCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.Y, plotRect.Height, isSecondaryFixed, secondarySeries);

				float primaryCategoryX = 0;
				float secondaryCategoryX = 0;

				// Bubble and Scatter treat the category axis as numeric, so its X cross comes from
				// the value-axis calculation with the fixed flag inverted rather than from the
				// category calculation.
				if(firstSeries.GetChartType() != ChartType.Bubble && firstSeries.GetChartType() != ChartType.Scatter)
					primaryCategoryX = ComputeCategoryCrossPosition(chartArea.GetPrimaryCategoryAxis(), plotRect.X, plotRect.Width, isPrimaryFixed, primarySeries);
				else
					primaryCategoryX = ComputeValueCrossPosition(chartArea.GetPrimaryCategoryAxis(), plotRect.X, plotRect.Width, !isPrimaryFixed);

				if(firstSecondary.GetChartType() != ChartType.Bubble && firstSecondary.GetChartType() != ChartType.Scatter)
					secondaryCategoryX = ComputeCategoryCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, isSecondaryFixed, secondarySeries);
				else
					secondaryCategoryX = ComputeValueCrossPosition(chartArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, !isSecondaryFixed);

				// Radar charts get radial grid lines driven by the point count; all other types
				// draw category and then value grid lines along the plot rectangle.
				if(firstSeries.IsRadarType())
					App.Charting.AxisLabelLayout.DrawRadialGridLines(graphics, chartArea.GetPrimaryValueAxis(), plotRect, primaryPointCount);
				else
				{
					App.Charting.AxisLabelLayout.DrawGridLines(graphics, chartArea.GetPrimaryCategoryAxis(), plotRect, isPrimaryFixed, firstSeries);
					App.Charting.AxisLabelLayout.DrawGridLines(graphics, chartArea.GetPrimaryValueAxis(), plotRect, isPrimaryFixed, firstSeries);
				}

				if(firstSecondary.IsRadarType())
					App.Charting.AxisLabelLayout.DrawRadialGridLines(graphics, chartArea.GetSecondaryValueAxis(), plotRect, secondaryPointCount);
				else
				{
					App.Charting.AxisLabelLayout.DrawGridLines(graphics, chartArea.GetSecondaryCategoryAxis(), plotRect, isSecondaryFixed, firstSecondary);
					App.Charting.AxisLabelLayout.DrawGridLines(graphics, chartArea.GetSecondaryValueAxis(), plotRect, isSecondaryFixed, firstSecondary);
				}

				// Every data label, per-point label and trendline equation label is capped to the
				// plot draw bounds before anything is laid out, so the text layouts below wrap
				// within the plot size.
				for(int i = 0; i < seriesList.Count; i++)
				{
					Charting14.DataLabel label = seriesList.SeriesAt(i).GetDataLabel();
					label.GetSeries().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
					label.GetSeries().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);
					for(int j = 0; j < seriesList[i].Points.Count; j++)
					{
						Charting14.DataLabel pointLabel = seriesList.SeriesAt(i).GetPoints().GetPoint(j).GetDataLabel();
						pointLabel.GetSeries().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
						pointLabel.GetSeries().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);
					}
					for(int j = 0; j < seriesList.SeriesAt(i).GetTrendlines().Count; j++)
					{
						ccs.ErrorBar errorBar = seriesList.SeriesAt(i).GetTrendlines().GetItem(j);
						errorBar.GetEquationLabel().GetFrameFill().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
						errorBar.GetEquationLabel().GetFrameFill().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);
					}
				}

				int pointCount = 0;
				float crossX = 0;
				float crossY = 0;
				double crossValue = 0;
				// GetSortedSeries sets the drawing order, and the error-bar, trendline and
				// trendline-label passes below use the same order.
				System.Collections.IList sortedSeries = seriesList.GetSortedSeries();

				System.Collections.ArrayList columnItems = new System.Collections.ArrayList();
				System.Collections.ArrayList seriesItems = new System.Collections.ArrayList();
				System.Collections.ArrayList barItems = new System.Collections.ArrayList();
				System.Collections.ArrayList polarItems = new System.Collections.ArrayList();
				// Set after the first Pie or Doughnut series is painted; PaintPoint receives the
				// series and the plot rectangle, and later pie or doughnut series are not passed
				// to it.
				bool piePainted = false;

				for(int i = 0; i < sortedSeries.Count; i++)
				{
					// This stops before any series is laid out, which leaves the four item lists
					// empty for the label calls below.
					if(skipSeriesLayout)break;

					ChartSeries series = (ChartSeries)sortedSeries[i];
					// Each series takes the point count and cross values of its own axis group.
					if(series.GetAxisGroup() == AxisGroup.XAxis)
					{
						pointCount = primaryPointCount;
						crossX = primaryCrossX;
						crossValue = primaryCrossValue;
						crossY = primaryCrossY;
					}
					else
					{
						pointCount = secondaryPointCount;
						crossX = secondaryCrossX;
						crossValue = secondaryCrossValue;
						crossY = secondaryCrossY;
					}

					// For 2nd axis (ops-0002)
					if(chartArea.ylm)
						if(chartArea.GetPrimaryValueAxis() == chartArea.yln)
						{
							// When ylm is set, the cross values come from the group whose value
							// axis is the same object as yln, regardless of the series' own group;
							// pointCount keeps the series' own group value.
							crossX = primaryCrossX;
							crossValue = primaryCrossValue;
							crossY = primaryCrossY;
						}
						else
						{
							crossX = secondaryCrossX;
							crossValue = secondaryCrossValue;
							crossY = secondaryCrossY;
						}

					// Dispatch is by chart type in this order: the first match wins, so a type
					// must not appear in an earlier branch. Column-like results go to columnItems,
					// bar results to barItems, radar results to polarItems and the rest to
					// seriesItems.
					if(series.IsChartType(ChartType.Column))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.CalculateBarLayout(graphics, series, plotRect, crossY, crossValue, pointCount);
						columnItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.ColumnStacked))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.ComputeColumnLayout(graphics, series, plotRect, pointCount);
						columnItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.ColumnStacked100))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.LayoutStackedBars(graphics, series, plotRect, pointCount);
						columnItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.Cylinder, ChartType.Cone))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.PlotLineSeries(graphics, series, plotRect, crossY, crossValue, pointCount);
						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.CylinderStacked, ChartType.ConeStacked))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.ComputeClusteredLayout(graphics, series, plotRect, crossY, pointCount);
						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.CylinderStacked100, ChartType.ConeStacked100))
					{
						System.Collections.ArrayList list = Charting.BarChartRenderer.ComputeColumnLayout(graphics, series, plotRect, crossY, pointCount);
						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.Bar))
					{
						System.Collections.ArrayList list = App.Charting2.BarLayoutHelper.BuildBarLayout(graphics, chartArea, series, plotRect, crossX, crossValue, pointCount);
						barItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.BarStacked))
					{
						System.Collections.ArrayList list = App.Charting2.BarLayoutHelper.BuildStackedBarLayout(graphics, chartArea, series, plotRect, pointCount);
						barItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.BarStacked100))
					{
						System.Collections.ArrayList list = App.Charting2.BarLayoutHelper.BuildPercentStackedBarLayout(graphics, chartArea, series, plotRect, pointCount);
						barItems.AddRange(list);
					}
					else if(series.IsBaseChartType(ChartType.Scatter))
					{
						// Scatter is tested with IsBaseChartType, unlike the column, bar and
						// pyramid branches, which use IsChartType.
						System.Collections.ArrayList list = Charting5.PointPositioner.CalculatePointPositions(graphics, series, plotRect, crossY, crossValue, pointCount);
						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.Pyramid))
					{
						System.Collections.ArrayList list = Charting12.ChartSeriesRenderer.BuildLineSeriesPoints(graphics, chartArea, series, plotRect, crossY, crossValue, pointCount);

						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.PyramidStacked))
					{
						System.Collections.ArrayList list = Charting12.ChartSeriesRenderer.BuildStackedLinePoints(graphics, chartArea, series, plotRect, crossY, pointCount);

						seriesItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.PyramidStacked100))
					{
						System.Collections.ArrayList list = Charting12.ChartSeriesRenderer.BuildPercentStackedLinePoints(graphics, chartArea, series, plotRect, crossY, pointCount);

						seriesItems.AddRange(list);
					}
					else if(series.IsBaseChartType(ChartType.Pie, ChartType.Doughnut) && !piePainted)
					{
						// Pie and doughnut series paint directly and add no items to a label list.
						Charting19.PieChartPainter.PaintPoint(graphics, plotRect, series);
						piePainted = true;
					}
					else if(series.IsRadarType())
					{
						System.Collections.ArrayList list = PolarCharts.PolarRenderer.DrawPolarSeries(graphics, series, plotRect, pointCount);
						polarItems.AddRange(list);
					}
					else if(series.IsChartType(ChartType.Bubble, ChartType.Bubble3D))
					{
						System.Collections.ArrayList list = Charting3.BubbleChartRenderer.RenderSeriesPoints(graphics, series, plotRect, crossY, crossValue, pointCount);
						seriesItems.AddRange(list);
					}
				}

				// Error bars for Y and then X are drawn for each series after all shapes, so they
				// are drawn later than every shape in the sorted order.
				for(int i = 0; i < sortedSeries.Count; i++)
				{
					ChartSeries series = (ChartSeries)sortedSeries[i];
					ato.ChartMath.DrawErrorBars(graphics, series.GetYErrorBar(), series.GetChartType(), plotRect);
					ato.ChartMath.DrawErrorBars(graphics, series.GetXErrorBar(), series.GetChartType(), plotRect);
				}

				// The group's cross values are chosen again here because the loop above can break
				// before it assigns any of them.
				for(int i = 0; i < sortedSeries.Count; i++)
				{
					ChartSeries series = (ChartSeries)sortedSeries[i];
					if(series.GetAxisGroup() == AxisGroup.XAxis)
					{
						pointCount = primaryPointCount;
						crossX = primaryCrossX;
						crossValue = primaryCrossValue;
						crossY = primaryCrossY;
					}
					else
					{
						pointCount = secondaryPointCount;
						crossX = secondaryCrossX;
						crossValue = secondaryCrossValue;
						crossY = secondaryCrossY;
					}

					if(series.GetTrendlines().Count > 0)
					{
						// Bar types are horizontal, so their trendlines use the X cross position;
						// all other types use the Y cross position.
						if(series.GetChartType() == ChartType.Bar || series.GetChartType() == ChartType.BarStacked || series.GetChartType() == ChartType.BarStacked100)
						{
							App.Charting.Trendlines.TrendlineRenderer.DrawTrendlinesHorizontal(graphics, series, plotRect, crossX, crossValue);
						}
						else
							App.Charting.Trendlines.TrendlineRenderer.DrawTrendlines(graphics, series, plotRect, crossY, crossValue);
					}
				}

				// Collected labels are drawn only after all shapes, error bars and trendlines, so
				// they are drawn over them; each list goes to the renderer matching the calls that
				// built it.
				Charting.BarChartRenderer.DrawLabels(graphics, chartArea, columnItems);
				Charting.BarChartRenderer.DrawDataLabels(graphics, chartArea, seriesItems);
				App.Charting2.BarLayoutHelper.PlaceBarLabels(graphics, chartArea, plotRect, barItems);
				PolarCharts.PolarRenderer.DrawSavedMarkers(graphics, chartArea, polarItems);
				if(chartArea.GetTitle().HasText())TextRendering.CellTextRenderer.DrawCellText(chartArea, chartArea.GetTitle());

				// With a transparent document fill, the axis labels below are drawn with
				// AntiAlias, and the saved hint is passed back once the value-axis labels are
				// done.
				if(chartArea.GetDocument().GetFill().IsTransparent())
					chartArea.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
				
				// For category axes, radar series get radial labels, fixed series use the category
				// drawing at the X cross, XY series use numeric drawing, and the rest use the
				// generic axis drawing at the Y cross.
				if(firstSeries.IsRadarType())
					App.Charting.AxisLabelLayout.DrawRadialLabels(graphics, primarySeries, chartArea.GetPrimaryCategoryAxis(), plotRect);
				else
				{
					if(chartArea.GetPrimaryCategoryAxis().IsVisible)
						if(isPrimaryFixed)
							App.Charting.AxisLabelLayout.DrawCategoryAxis(graphics, chartArea.GetPrimaryCategoryAxis(), chartArea.GetPrimaryValueAxis().IsPlotOrderReversed, primaryCrossX, plotRect, primaryPointCount);
						else if(firstSeries.IsXYType())
							App.Charting.AxisLabelLayout.DrawNumericAxis(graphics, chartArea.GetPrimaryCategoryAxis(), chartArea.GetPrimaryValueAxis().IsPlotOrderReversed, primaryCrossY, plotRect, firstSeries);
						else
							App.Charting.AxisLabelLayout.DrawAxis(graphics, chartArea.GetPrimaryCategoryAxis(), chartArea.GetPrimaryValueAxis().IsPlotOrderReversed, primaryCrossY, plotRect, primaryPointCount, isPrimaryFixed);
				}

				if(firstSecondary.IsRadarType())
					App.Charting.AxisLabelLayout.DrawRadialLabels(graphics, secondarySeries, chartArea.GetSecondaryCategoryAxis(), plotRect);
				else
				{
					if(chartArea.GetSecondaryCategoryAxis().IsVisible)
						if(isSecondaryFixed)
							App.Charting.AxisLabelLayout.DrawCategoryAxis(graphics, chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryValueAxis().IsPlotOrderReversed, secondaryCrossX, plotRect, secondaryPointCount);
						else if(firstSecondary.IsXYType())
							App.Charting.AxisLabelLayout.DrawNumericAxis(graphics, chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryValueAxis().IsPlotOrderReversed, secondaryCrossY, plotRect, firstSecondary);
						else
							App.Charting.AxisLabelLayout.DrawAxis(graphics, chartArea.GetSecondaryCategoryAxis(), chartArea.GetSecondaryValueAxis().IsPlotOrderReversed, secondaryCrossY, plotRect, secondaryPointCount, isSecondaryFixed);
				}

				// Value-axis labels use the category cross positions; the reversed-order flag
				// comes from the paired category axis, while the category-axis calls above take it
				// from the value axis.
				if(chartArea.GetPrimaryValueAxis().IsVisible)
					if(isPrimaryFixed)
						App.Charting.AxisLabelLayout.DrawValueAxisLabels(graphics, chartArea.GetPrimaryValueAxis(), chartArea.GetPrimaryCategoryAxis().IsPlotOrderReversed, primaryCategoryY, plotRect, firstSeries);
					else if(firstSeries.IsRadarType())
						App.Charting.AxisLabelLayout.DrawRadialTicks(graphics, primarySeries, chartArea.GetPrimaryValueAxis(), plotRect);
					else
						App.Charting.AxisLabelLayout.DrawAxisLabels(graphics, chartArea.GetPrimaryValueAxis(), chartArea.GetPrimaryCategoryAxis().IsPlotOrderReversed, primaryCategoryX, plotRect, firstSeries);
				if(chartArea.GetSecondaryValueAxis().IsVisible)
					if(isSecondaryFixed)
						App.Charting.AxisLabelLayout.DrawValueAxisLabels(graphics, chartArea.GetSecondaryValueAxis(), chartArea.GetSecondaryCategoryAxis().IsPlotOrderReversed, secondaryCategoryY, plotRect, firstSecondary);
					else if(firstSecondary.IsRadarType())
						App.Charting.AxisLabelLayout.DrawRadialTicks(graphics, secondarySeries, chartArea.GetSecondaryValueAxis(), plotRect);
					else
						App.Charting.AxisLabelLayout.DrawAxisLabels(graphics, chartArea.GetSecondaryValueAxis(), chartArea.GetSecondaryCategoryAxis().IsPlotOrderReversed, secondaryCategoryX, plotRect, firstSecondary);

				// Passes back the hint read at the start, ending the AntiAlias span opened for the
				// axis labels.
				if(chartArea.GetDocument().GetFill().IsTransparent())
					chartArea.imethod_0().imethod_57(textHint);
				

				// Trendline labels are drawn after the axis labels so equation text is drawn over
				// them.
				for(int i = 0; i < sortedSeries.Count; i++)
				{
					ChartSeries series = (ChartSeries)sortedSeries[i];
					App.Charting.Trendlines.TrendlineRenderer.DrawTrendlineLabels(graphics, series);
				}

				// Each axis title is capped to the plot draw bounds before drawing, in the same
				// way as the data labels above.
				if(chartArea.GetPrimaryCategoryAxis().GetTitle().HasText())
				{
					chartArea.GetPrimaryCategoryAxis().GetTitle().GetFrameFill().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);//ShowCategoryName-0016
					chartArea.GetPrimaryCategoryAxis().GetTitle().GetFrameFill().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
					TextRendering.CellTextRenderer.DrawCellText(chartArea, chartArea.GetPrimaryCategoryAxis().GetTitle());
				}

				if(chartArea.GetPrimaryValueAxis().GetTitle().HasText())
				{//ShowCategoryName-0016
					chartArea.GetPrimaryValueAxis().GetTitle().GetFrameFill().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);
					chartArea.GetPrimaryValueAxis().GetTitle().GetFrameFill().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
					TextRendering.CellTextRenderer.DrawCellText(chartArea, chartArea.GetPrimaryValueAxis().GetTitle());
				}

				// Secondary axis titles are drawn only when some series uses the secondary group,
				// so titles of axes with no series are not shown.
				if(chartArea.GetSecondaryCategoryAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					chartArea.GetSecondaryCategoryAxis().GetTitle().GetFrameFill().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);
					chartArea.GetSecondaryCategoryAxis().GetTitle().GetFrameFill().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
					TextRendering.CellTextRenderer.DrawCellText(chartArea, chartArea.GetSecondaryCategoryAxis().GetTitle());
				}

				if(chartArea.GetSecondaryValueAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					chartArea.GetSecondaryValueAxis().GetTitle().GetFrameFill().SetMaxHeight(chartArea.GetPlotArea().DrawBounds.Height);//ShowCategoryName-0016
					chartArea.GetSecondaryValueAxis().GetTitle().GetFrameFill().SetMaxWidth(chartArea.GetPlotArea().DrawBounds.Width);
					TextRendering.CellTextRenderer.DrawCellText(chartArea, chartArea.GetSecondaryValueAxis().GetTitle());
				}

				// Draw data table
				if(chartArea.IsDataTableShown)
				{
					if(chartArea.GetDocument().GetFill().IsTransparent())
						chartArea.imethod_0().imethod_57(TextRenderingHint.AntiAlias);

					// For a text category axis or a date-time chart type, only X and Width of yrm
					// are set from the plot bounds; otherwise Y is also set to the plot's bottom
					// edge.
					if(IsTextCategoryAxis(chartArea.GetPrimaryCategoryAxis()) || IsDateTimeUnit(chartArea.Type))
					{
						chartArea.GetDataTable().yrm.X = chartArea.GetPlotArea().DrawBounds.X;
						chartArea.GetDataTable().yrm.Width = chartArea.GetPlotArea().DrawBounds.Width;
					}
					else
					{
						chartArea.GetDataTable().yrm.X = chartArea.GetPlotArea().DrawBounds.X;
						chartArea.GetDataTable().yrm.Y = chartArea.GetPlotArea().DrawBounds.Bottom;
						chartArea.GetDataTable().yrm.Width = chartArea.GetPlotArea().DrawBounds.Width;
					}

					// The fixed flag of the primary group is passed on, so the data table follows
					// the primary axes' mode.
					Charting.DataTables.DataTableRenderer.DrawDataTable(graphics, chartArea.GetDataTable(), isPrimaryFixed);

					if(chartArea.GetDocument().GetFill().IsTransparent())
						chartArea.imethod_0().imethod_57(textHint);
				}

				//legend (ops--0025)
				bool showUserAtPlotArea = chartArea.GetLegend().PerPointLegend;

				if(chartArea.IsLegendShown)
				{
					// AntiAlias is used for the legend only when both the document fill and the
					// legend frame fill are transparent; the same test decides when the saved hint
					// is passed back.
					if(chartArea.GetDocument().GetFill().IsTransparent() && chartArea.GetLegend().GetLegendFrame().GetFill().IsTransparent())
						chartArea.imethod_0().imethod_57(TextRenderingHint.AntiAlias);

					// With a single axis group, pie, doughnut or PerPointLegend charts use the
					// grid legend and all others use item legends.
					if(secondarySeries.Count == 0)
					{
						// With a single axis group, pie, doughnut or PerPointLegend charts use the grid
						// legend and all others use item legends.
						if(firstSeries.GetChartType() == ChartType.Pie || firstSeries.GetChartType() == ChartType.Doughnut || showUserAtPlotArea)
						{
							ChartSeries legendSeries = firstSeries;
							if(firstSeries.Type == ChartType.Doughnut || firstSeries.Type == ChartType.DoughnutExploded)
							{
								// For doughnuts the legend follows the series with the most
								// points, scanning from index 1 of the full collection; e.g. point
								// counts 3, 5, 4 pick the second series, and ties keep the earlier
								// one.
								for(int i = 1; i < chartArea.GetSeriesCollection().Count; i++)
								{
									if(chartArea.GetSeriesCollection()[i].Points != null && legendSeries.GetPoints() != null 
										&& chartArea.GetSeriesCollection()[i].Points.Count > legendSeries.GetPoints().Count)
										legendSeries = chartArea.GetSeriesCollection().SeriesAt(i);
								}
							}

							cje.LegendLayout.DrawGridLegend(graphics, chartArea.GetLegend(), legendSeries);
						}
						else
							cje.LegendLayout.DrawLegendItems(graphics, chartArea.GetLegend(), isPrimaryFixed, firstSeries);
					}
					else
					{
						// When both axis groups are used, the legend always lists series items,
						// even if the first series is a pie.
						cje.LegendLayout.DrawLegendItems(graphics, chartArea.GetLegend(), isPrimaryFixed, firstSeries);
					}//ShowCategoryName-0016

					if(chartArea.GetDocument().GetFill().IsTransparent() && chartArea.GetLegend().GetLegendFrame().GetFill().IsTransparent())
						chartArea.imethod_0().imethod_57(textHint);
				}
			}

			return;
		}

		/// <summary>
		/// Returns an error message from FeatureFlags.atbh when no series uses the XAxis group,
		/// otherwise normalizes every series type and returns an empty string; with no secondary
		/// series it hides both secondary axes and clears their titles.
		/// </summary>
		internal static string ValidateSeries(ChartArea chartArea)
		{
			SeriesCollection allSeries = chartArea.GetSeriesCollection();
			SeriesCollection primarySeries = new SeriesCollection(chartArea);
			SeriesCollection secondarySeries = new SeriesCollection(chartArea);
			
			foreach(ChartSeries series in allSeries)
				if(series.GetAxisGroup() == AxisGroup.XAxis)
					primarySeries.AddSeries(series);
				else
					secondarySeries.AddSeries(series);
			
			// This check comes before normalization, so a rejected chart leaves all series types
			// and axes unchanged.
			if(primarySeries.Count == 0)
				return FeatureFlags.atbh(239442);

			// Normalization covers all series of both groups, not only the primary ones.
			NormalizeSeriesTypes(allSeries);
            
			ChartSeries firstSecondary = new ChartSeries(chartArea, null, ChartType.Column);
			if(secondarySeries.Count > 0) firstSecondary = secondarySeries.SeriesAt(0);
			else
			{
				// The secondary axes are hidden and their titles emptied, so DrawChart's
				// visibility checks skip drawing them.
				chartArea.GetSecondaryCategoryAxis().IsVisible = false;
				chartArea.GetSecondaryCategoryAxis().GetTitle().Text = "";

				chartArea.GetSecondaryValueAxis().IsVisible = false;
				chartArea.GetSecondaryValueAxis().GetTitle().Text = "";
			}
			return "";
		}

		/// <summary>
		/// 차트 타입을 체크하여 변환합니다.
		/// </summary>
		/// <param name="seriesList">시리즈 목록</param>
		private static void NormalizeSeriesTypes(SeriesCollection seriesList)
		{
			// Returns without changing any series unless FeatureFlags.atbg returns true for this
			// value.
			if(!FeatureFlags.atbg(8120))return;

			foreach(ChartSeries series in seriesList)
			{
				// Each series first gets its own Type, so any type not listed in the switch keeps
				// that value after the default case.
				series.SetChartType(series.Type);
				// Chart Type Change - gni-0017
				switch(series.Type)
				{
					case ChartType.Bar:
						series.SetChartType(ChartType.Bar);
						break;
					case ChartType.BarStacked:
						series.SetChartType(ChartType.BarStacked);
						break;
					case ChartType.BarStacked100:
						series.SetChartType(ChartType.BarStacked100);
						break;
					case ChartType.Area:
						series.SetChartType(ChartType.Area);
						break;
					case ChartType.AreaStacked:
						series.SetChartType(ChartType.AreaStacked);
						break;
					case ChartType.Bubble:
					case ChartType.Bubble3D:
						series.SetChartType(ChartType.Bubble);
						break;
					case ChartType.Stock:
						series.SetChartType(ChartType.Stock);
						break;
					case ChartType.StockVolume:
						series.SetChartType(ChartType.StockVolume);
						break;
					// Variant shapes map to their column base: Pyramid, Cylinder and Cone become
					// Column, and the stacked and 100% stacked variants map to ColumnStacked and
					// ColumnStacked100.
					case ChartType.Pyramid:
					case ChartType.Column:
					case ChartType.Cylinder:
					case ChartType.Cone:
						series.SetChartType(ChartType.Column);
						break;
					case ChartType.PyramidStacked:
					case ChartType.ColumnStacked:
					case ChartType.CylinderStacked:
					case ChartType.ConeStacked:
						series.SetChartType(ChartType.ColumnStacked);
						break;
					case ChartType.PyramidStacked100:
					case ChartType.ColumnStacked100:
					case ChartType.CylinderStacked100:
					case ChartType.ConeStacked100:
						series.SetChartType(ChartType.ColumnStacked100);
						break;
					case ChartType.Doughnut:
					case ChartType.DoughnutExploded:
					case ChartType.Doughnut3D:
						series.SetChartType(ChartType.Doughnut);
						break;
					// Every pie variant, including PieOfPie and BarOfPie, becomes Pie; DrawChart
					// still tests the unchanged Type for the frame decision.
					case ChartType.Pie:
					case ChartType.PieExploded:
					case ChartType.Pie3D:
					case ChartType.PieOfPie:
					case ChartType.BarOfPie:
						series.SetChartType(ChartType.Pie);
						break;
					case ChartType.Radar:
					case ChartType.RadarMarkers:
						series.SetChartType(ChartType.Radar);
						break;
					case ChartType.RadarFilled:
						series.SetChartType(ChartType.RadarFilled);
						break;
					// All scatter variants, with or without lines, markers or smoothing, become
					// Scatter, the only scatter value ConfigureAxes and ApplyAxisBetweenCategories
					// test for.
					case ChartType.Scatter:
					case ChartType.ScatterLines:
					case ChartType.ScatterLinesNoMarkers:
					case ChartType.ScatterSmooth:
					case ChartType.ScatterSmoothNoMarkers:
						series.SetChartType(ChartType.Scatter);
						break;
					default: break;
				}
			}
		}

		/// <summary>
		/// Adjusts axes and series from each series' base chart type, then sets the
		/// between-categories flags. It returns at once when FeatureFlags.atbg returns true for
		/// this value, the reverse of the other flag checks here.
		/// </summary>
		private static void ConfigureAxes(ChartArea chartArea, SeriesCollection primarySeries, SeriesCollection secondarySeries)
		{
			if(FeatureFlags.atbg(8124))return;

			SeriesCollection allSeries = chartArea.GetSeriesCollection();

			foreach(ChartSeries series in allSeries)
			{
				// Every series that is not Scatter or Bubble gets its X error bar display set to
				// Remain.
				if(series.GetChartType() != ChartType.Scatter && series.GetChartType() != ChartType.Bubble)
					series.GetXErrorBar().DisplayType = bcj.DisplayMode.Remain;

				ChartType type = series.GetChartType();
				switch(type)
				{
					// A bubble series turns off AxisBetweenCategories on the category axis of its
					// own group; continue skips the pie handling below.
					case ChartType.Bubble:
						if(series.GetAxisGroup() == AxisGroup.XAxis)
						{
							chartArea.GetPrimaryCategoryAxis().AxisBetweenCategories = false;
							continue;
						}
						chartArea.GetSecondaryCategoryAxis().AxisBetweenCategories = false;
						continue;
					// Radar hides the data table and switches the group's category axis to label
					// data, with empty axis titles and unformatted category gridlines, while
					// leaving the axes visible.
					case ChartType.Radar:
					case ChartType.RadarFilled:
						chartArea.IsDataTableShown = false;
						if(series.GetAxisGroup() == AxisGroup.XAxis)
						{
							chartArea.GetPrimaryCategoryAxis().CategoryType = Categories.AxisCategoryType.LabelData;
							chartArea.GetPrimaryCategoryAxis().GetTitle().Text = "";
							chartArea.GetPrimaryValueAxis().GetTitle().Text = "";
							chartArea.GetPrimaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
							chartArea.GetPrimaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
						}
						else
						{
							chartArea.GetSecondaryCategoryAxis().CategoryType = Categories.AxisCategoryType.LabelData;
							chartArea.GetSecondaryCategoryAxis().GetTitle().Text = "";
							chartArea.GetSecondaryValueAxis().GetTitle().Text = "";
							chartArea.GetSecondaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
							chartArea.GetSecondaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
						}
						continue;
					// Only Doughnut and Pie leave the switch with break and reach the code below;
					// every other type continues to the next series.
					case ChartType.Doughnut:
					case ChartType.Pie:
						break;
					default: continue;
				}
				
				// Pie and doughnut with automatic fill vary colors per point; the data table is
				// hidden and both axes of the series' group are hidden, with titles cleared and
				// all gridlines unformatted.
				if(series.IsFillAutomatic())
					series.IsColorVaried = true;
				chartArea.IsDataTableShown = false;
				if(series.GetAxisGroup() == AxisGroup.XAxis)
				{
					chartArea.GetPrimaryCategoryAxis().IsVisible = false;
					chartArea.GetPrimaryCategoryAxis().GetTitle().Text = "";
					chartArea.GetPrimaryValueAxis().IsVisible = false;
					chartArea.GetPrimaryValueAxis().GetTitle().Text = "";
					chartArea.GetPrimaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetPrimaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetPrimaryValueAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetPrimaryValueAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
				}
				else
				{
					chartArea.GetSecondaryCategoryAxis().IsVisible = false;
					chartArea.GetSecondaryCategoryAxis().GetTitle().Text = "";
					chartArea.GetSecondaryValueAxis().IsVisible = false;
					chartArea.GetSecondaryValueAxis().GetTitle().Text = "";
					chartArea.GetSecondaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetSecondaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetSecondaryValueAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
					chartArea.GetSecondaryValueAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.UnFormatted;
				}
			}

			// When yoc is set, the flags are computed once from all series on the primary category
			// axis and then copied to the secondary one; otherwise each group decides its own
			// axis.
			if(chartArea.GetPrimaryCategoryAxis().yoc)
			{
				ApplyAxisBetweenCategories(allSeries, chartArea.GetPrimaryCategoryAxis());
				chartArea.GetSecondaryCategoryAxis().yob = chartArea.GetPrimaryCategoryAxis().yob;
				chartArea.GetSecondaryCategoryAxis().AxisBetweenCategories = chartArea.GetPrimaryCategoryAxis().AxisBetweenCategories;
			}
			else
			{
				ApplyAxisBetweenCategories(primarySeries, chartArea.GetPrimaryCategoryAxis());
				ApplyAxisBetweenCategories(secondarySeries, chartArea.GetSecondaryCategoryAxis());
			}
		}
		/// <summary>
		/// Use "BetweenCategories"
		/// </summary>
		/// <param name="seriesList"></param>
		/// <param name="axis"></param>
		private static void ApplyAxisBetweenCategories(SeriesCollection seriesList, bgq.Axis axis)
		{
			// Sets the axis flags from the Scatter mix: only scatter series turn off
			// AxisBetweenCategories, and scatter mixed with any other type sets yob. For example,
			// Scatter with Column sets yob and leaves AxisBetweenCategories as it was; an empty
			// collection or one without Scatter changes nothing.
			bool hasScatter = false;
			bool hasOther = false;
			foreach(ChartSeries series in seriesList)
				if(series.GetChartType() == ChartType.Scatter)
					hasScatter = true;
				else
					hasOther = true;
			if(hasScatter && !hasOther)
				axis.AxisBetweenCategories = false;
			if(hasScatter)
			{
				if(hasOther)
					axis.yob = true;
			}
		}
		#endregion
	}
}
