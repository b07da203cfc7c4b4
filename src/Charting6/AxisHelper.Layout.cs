namespace Charting6
{
	internal partial struct AxisHelper
	{
		internal static void LayoutChart(ChartModel2.ChartArea chartArea)
		{
			// When this feature flag is off, the method returns before anything is laid out. aahm
			// is then left as it was, because it is set only on the last line.
			if (!Config2.FeatureFlags.atbg(9804))
			{
				return;
			}
			Graphics2.RenderContext context = chartArea.imethod_0();
			SeriesList.SeriesCollection allSeries = chartArea.method_7();
			// A chart with no series, or whose series have no points, returns here. This happens
			// before the compatibility check, so empty charts never throw.
			if (chartArea.method_7().Count == 0 || AxisHelper.GetMaxPointCount(chartArea.method_7().method_15()) == 0)
			{
				return;
			}
			// A non-empty message from CheckSeriesCompatibility becomes the text of the
			// ArgumentException. An empty string means the series can be combined.
			string error = AxisHelper.CheckSeriesCompatibility(chartArea);
			if (error != "")
			{
				throw new global::System.ArgumentException(error);
			}
			SeriesList.SeriesCollection primarySeries = new SeriesList.SeriesCollection(chartArea);
			SeriesList.SeriesCollection secondarySeries = new SeriesList.SeriesCollection(chartArea);
			// Every series not in the Primary group goes to the secondary list. The two lists
			// together always hold all of allSeries.
			foreach (SeriesModel.Series2 series in allSeries)
			{
				if (series.method_20() == AxisRoles.AxisGroup.Primary)
				{
					primarySeries.AddSeries(series);
				}
				else
				{
					secondarySeries.AddSeries(series);
				}
			}
			if (!chartArea.imethod_3().IsVisible && AxisHelper.HasSecondAxisSeries(chartArea))
			{
				chartArea.method_2().isDirty = true;
				chartArea.method_1().isDirty = true;
			}
			AxisHelper.ApplyDisplayRules(chartArea, primarySeries, secondarySeries);
			AxisHelper.FitAllTextBoxes(chartArea);
			if (chartArea.NSeries.imethod_0().Count > 0)
			{
				chartArea.method_7().aald = true;
			}
			if (chartArea.NSeries.imethod_1().Count > 0)
			{
				chartArea.method_7().aale = true;
			}
			chartArea.method_7().method_5(AxisHelper.GetLevelLists(chartArea.method_7().imethod_0()));
			chartArea.method_7().method_8(AxisHelper.GetLevelLists(chartArea.method_7().imethod_1()));
			chartArea.method_7().method_1(AxisHelper.GetLeafItems(chartArea.method_7().imethod_0()));
			chartArea.method_7().method_3(AxisHelper.GetLeafItems(chartArea.method_7().imethod_1()));
			if (!chartArea.imethod_3().IsVisible && AxisHelper.HasSecondAxisSeries(chartArea))
			{
				AxisHelper.CopyAxisSettings(chartArea.imethod_3(), chartArea.CategoryAxis);
				AxisHelper.SwapSeriesCategoryLists(chartArea);
			}
			cok.MathHelper.aayp(chartArea.method_1(), chartArea.method_7().method_0(), primarySeries);
			cok.MathHelper.aayp(chartArea.method_2(), chartArea.method_7().method_2(), secondarySeries);
			SeriesModel.Series2 firstPrimary = primarySeries.GetSeriesAt(0);
			// firstSecondary is never null. With no secondary series it is a new Line series with
			// no data, so later type checks on it see Line.
			SeriesModel.Series2 firstSecondary = new SeriesModel.Series2(chartArea, null, Stacking.ChartType.Line);
			if (secondarySeries.Count > 0)
			{
				firstSecondary = (SeriesModel.Series2)secondarySeries[0];
			}
			cok.MathHelper.aayu(chartArea.method_1(), chartArea.method_9(), primarySeries, firstPrimary);
			cok.MathHelper.aayu(chartArea.method_2(), chartArea.method_10(), secondarySeries, firstSecondary);
			// The orientation of each group comes from the type of its first series only. Later
			// series in the same group do not change it.
			bool primaryHorizontal = AxisHelper.IsMarkerSeriesType(firstPrimary.method_22());
			bool secondaryHorizontal = AxisHelper.IsMarkerSeriesType(firstSecondary.method_22());
			AxisHelper.ResolveAxisLabelPositions(chartArea, primaryHorizontal, secondaryHorizontal);
			bool legendByPoints = dy.LegendItemRenderer.abph(chartArea);
			chartArea.method_6().aaoe = legendByPoints;
			AxisHelper.ApplySeriesColors(chartArea);
			// The plot rectangle starts as aahv inset by FirstValue on every side. With FirstValue
			// 5 and aahv (0, 0, 400, 300), it becomes (5, 5, 390, 290).
			global::System.Drawing.Rectangle plotRect = new global::System.Drawing.Rectangle(AxisHelper.FirstValue + chartArea.aahv().X, AxisHelper.FirstValue + chartArea.aahv().Y, chartArea.aahv().Width - AxisHelper.FirstValue * 2, chartArea.aahv().Height - AxisHelper.FirstValue * 2);
			if (chartArea.method_12().aakv())
			{
				// The title may use at most 80% of the plot width and 50% of its height. A 390 x
				// 290 plot allows a 312 x 145 title.
				global::System.Drawing.SizeF titleMaxSize = new global::System.Drawing.SizeF(plotRect.Width * 0.8f, plotRect.Height * 0.5f);
				global::System.Drawing.Size titleSize = chartArea.method_12().aakx(titleMaxSize);
				// The title is centred on the whole chart width, not on plotRect. A 500 wide chart
				// with a 120 wide title gives X = 190.
				chartArea.method_12().method_0().aamg.X = (chartArea.Width - titleSize.Width) / 2;
				chartArea.method_12().method_0().aamg.Y = chartArea.aahv().Y + AxisHelper.FirstValue;
				chartArea.method_12().method_0().aamg.Size = titleSize;
				// Y moves down and Height shrinks by the same amount, so the bottom edge of
				// plotRect stays where it was.
				plotRect.Y += titleSize.Height + AxisHelper.DataTableGap;
				plotRect.Height -= titleSize.Height + AxisHelper.DataTableGap;
			}
			if (chartArea.IsLegendShown)
			{
				// A single-group pie, doughnut or points-based legend lists the entries of one
				// series. Every other case lists series, plus trendlines.
				if (secondarySeries.Count == 0 && (firstPrimary.method_22() == Stacking.ChartType.Doughnut || firstPrimary.method_22() == Stacking.ChartType.Pie || legendByPoints))
				{
					SeriesModel.Series2 legendSeries = firstPrimary;
					if (firstPrimary.Type == Stacking.ChartType.Pie || firstPrimary.Type == Stacking.ChartType.PieExploded)
					{
						// For pies the legend uses the series with the most points, starting from
						// firstPrimary. A series must have strictly more points to win, so ties
						// keep the earlier one. Series with null Points are skipped.
						for (int i = 1; i < chartArea.method_7().Count; i++)
						{
							if (chartArea.method_7()[i].Points != null && legendSeries.method_9() != null && chartArea.method_7()[i].Points.Count > legendSeries.method_9().Count)
							{
								legendSeries = chartArea.method_7().GetSeriesAt(i);
							}
						}
					}
					dy.LegendItemRenderer.abpq(context, chartArea.method_6(), legendSeries, ref plotRect);
				}
				else
				{
					AxisHelper.AddLegendEntriesWithTrendlines(chartArea);
					dy.LegendItemRenderer.abpr(context, chartArea.method_6(), ref plotRect);
				}
			}
			if (chartArea.method_1().GetTitle().aakv())
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.method_1(), primaryHorizontal);
				global::System.Drawing.SizeF categoryTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					categoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					categoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size categoryTitleSize = chartArea.method_1().GetTitle().aakx(categoryTitleMax);
				// isSelected is cleared when crossing at Maximum and reversed plot order disagree.
				// When both or neither hold, it keeps its previous value.
				if (chartArea.method_9().CrossType == mg.AxisCrossType.Maximum && !chartArea.method_9().IsPlotOrderReversed)
				{
					chartArea.method_1().isSelected = false;
				}
				else if (chartArea.method_9().CrossType != mg.AxisCrossType.Maximum && chartArea.method_9().IsPlotOrderReversed)
				{
					chartArea.method_1().isSelected = false;
				}
				AxisHelper.DockLabelInRectangle(chartArea.method_1(), ref plotRect, primaryHorizontal, categoryTitleSize);
			}
			if (chartArea.method_9().GetTitle().aakv())
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.method_9(), primaryHorizontal);
				global::System.Drawing.SizeF valueTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					valueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					valueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size valueTitleSize = chartArea.method_9().GetTitle().aakx(valueTitleMax);
				if (chartArea.method_1().CrossType == mg.AxisCrossType.Maximum && !chartArea.method_1().IsPlotOrderReversed)
				{
					chartArea.method_9().isSelected = false;
				}
				else if (chartArea.method_1().CrossType != mg.AxisCrossType.Maximum && chartArea.method_1().IsPlotOrderReversed)
				{
					chartArea.method_9().isSelected = false;
				}
				AxisHelper.DockLabelInRectangle(chartArea.method_9(), ref plotRect, primaryHorizontal, valueTitleSize);
			}
			if (chartArea.method_2().GetTitle().aakv() && secondarySeries.Count > 0)
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.method_2(), secondaryHorizontal);
				global::System.Drawing.SizeF secondCategoryTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					secondCategoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					secondCategoryTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size secondCategoryTitleSize = chartArea.method_2().GetTitle().aakx(secondCategoryTitleMax);
				// With the same orientation in both groups, the secondary category title takes the
				// opposite isSelected of the primary category axis. Otherwise it takes the
				// opposite of the primary value axis.
				if (primaryHorizontal == secondaryHorizontal)
				{
					chartArea.method_2().isSelected = !chartArea.method_1().isSelected;
				}
				else
				{
					chartArea.method_2().isSelected = !chartArea.method_9().isSelected;
				}
				AxisHelper.DockLabelInRectangle(chartArea.method_2(), ref plotRect, secondaryHorizontal, secondCategoryTitleSize);
			}
			if (chartArea.method_10().GetTitle().aakv() && secondarySeries.Count > 0)
			{
				AxisHelper.RotateTickLabelsVertical(chartArea.method_10(), secondaryHorizontal);
				global::System.Drawing.SizeF secondValueTitleMax = default(global::System.Drawing.SizeF);
				if (primaryHorizontal)
				{
					secondValueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				else
				{
					secondValueTitleMax = new global::System.Drawing.SizeF((float)chartArea.Width * 0.9f, (float)chartArea.Height * 0.9f);
				}
				global::System.Drawing.Size secondValueTitleSize = chartArea.method_10().GetTitle().aakx(secondValueTitleMax);
				if (primaryHorizontal == secondaryHorizontal)
				{
					chartArea.method_10().isSelected = !chartArea.method_9().isSelected;
				}
				else
				{
					chartArea.method_10().isSelected = !chartArea.method_1().isSelected;
				}
				AxisHelper.DockLabelInRectangle(chartArea.method_10(), ref plotRect, secondaryHorizontal, secondValueTitleSize);
			}
			dy.LegendItemRenderer.abpe(chartArea.method_6(), plotRect);
			global::System.Drawing.Rectangle chartBounds = new global::System.Drawing.Rectangle(0, 0, chartArea.Width, chartArea.Height);
			// When method_8().imethod_3() is false, the plot rectangle comes from method_8's
			// stored bounds rather than from the space left after titles and legend.
			if (!chartArea.method_8().imethod_3())
			{
				// A negative Y is cut off the height and Y is set to 0. Y = -20 with Height 300
				// becomes Y = 0, Height 280. X and Width are handled the same way below.
				if (chartArea.method_8().vmethod_0().Y < 0)
				{
					chartArea.method_8().Height += chartArea.method_8().vmethod_0().Y;
					chartArea.method_8().Y = 0;
				}
				if (chartArea.method_8().vmethod_0().X < 0)
				{
					chartArea.method_8().Width += chartArea.method_8().vmethod_0().X;
					chartArea.method_8().X = 0;
				}
				// The right and bottom edges are capped at 4000. X = 3900 with Width 300 becomes
				// Width 100.
				if (chartArea.method_8().Width + chartArea.method_8().X > 4000)
				{
					chartArea.method_8().Width = 4000 - chartArea.method_8().X;
				}
				if (chartArea.method_8().Height + chartArea.method_8().Y > 4000)
				{
					chartArea.method_8().Height = 4000 - chartArea.method_8().Y;
				}
				plotRect.X = chartArea.method_8().aamy();
				plotRect.Y = chartArea.method_8().aamz();
				plotRect.Width = chartArea.method_8().aamw();
				plotRect.Height = chartArea.method_8().aamx();
				// The rectangle is then clipped to the chart size, so a stored area cannot extend
				// past the chart.
				if (plotRect.Right > chartArea.Width)
				{
					plotRect.Width = chartArea.Width - plotRect.X;
				}
				if (plotRect.Bottom > chartArea.Height)
				{
					plotRect.Height = chartArea.Height - plotRect.Y;
				}
			}
			chartArea.aahu(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			chartArea.method_8().aamg = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			// initialPlotRect keeps the plot area from before data table and axis label space are
			// reserved. The margin and padding checks below measure against it.
			global::System.Drawing.Rectangle initialPlotRect = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			bool tickMarksHidden = false;
			bool isDateOrStock = AxisHelper.CanUseDateAxis(chartArea.method_1()) || AxisHelper.IsStockType(chartArea.Type);
			int dataTableHeight = 0;
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.IsDataTableShown)
			{
				AxisHelper.AddSeriesLegendEntries(chartArea);
				if (!primaryHorizontal && !secondaryHorizontal && !isDateOrStock)
				{
					chartArea.method_1().labelOffset = 0;
					chartArea.CategoryAxis.MajorTickMark = bpl.TickMarkType.None;
					chartArea.CategoryAxis.MinorTickMark = bpl.TickMarkType.None;
					chartArea.method_2().labelOffset = 0;
					chartArea.imethod_3().MajorTickMark = bpl.TickMarkType.None;
					chartArea.imethod_3().MinorTickMark = bpl.TickMarkType.None;
					tickMarksHidden = true;
				}
				global::System.Drawing.Size dataTableHeaderSize = Charting8.DataTableRenderer.MeasureDataTable(context, chartArea.method_4());
				chartArea.method_4().method_2(dataTableHeaderSize);
				int dataTableBodyHeight = Charting8.DataTableRenderer.LayoutDataTableHeight(context, chartArea.method_4(), plotRect);
				chartArea.method_4().method_4(dataTableBodyHeight);
				// The data table height is its header height plus its body height. A 20 high
				// header with a 60 high body takes 80.
				dataTableHeight = dataTableHeaderSize.Height + dataTableBodyHeight;
				if (chartArea.method_8().imethod_3())
				{
					plotRect.X += dataTableHeaderSize.Width;
					plotRect.Width -= dataTableHeaderSize.Width;
					plotRect.Height -= dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.method_4().aanr.X = plotRect.X;
						chartArea.method_4().aanr.Y = plotRect.Bottom;
						chartArea.method_4().aanr.Width = plotRect.Width;
						// For date and stock axes, the table's top edge is pinned to the plot
						// bottom. A further TertiarySpacing is then taken from the plot.
						plotRect.Height -= AxisHelper.TertiarySpacing;
					}
				}
				else if (chartArea.IsInnerMode)
				{
					// In inner mode the outer rectangle grows instead of the plot shrinking.
					// Moving aahi left by the header width while adding that width to aahk keeps
					// the right edge fixed.
					chartArea.aahi -= dataTableHeaderSize.Width;
					chartArea.aahk += dataTableHeaderSize.Width;
					chartArea.aahl += dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.method_4().aanr.Y = plotRect.Bottom + AxisHelper.TertiarySpacing;
					}
				}
				else
				{
					plotRect.X += dataTableHeaderSize.Width;
					plotRect.Width -= dataTableHeaderSize.Width;
					plotRect.Height -= dataTableHeight;
					if (isDateOrStock)
					{
						chartArea.method_4().aanr.X = plotRect.X;
						chartArea.method_4().aanr.Y = plotRect.Bottom;
						chartArea.method_4().aanr.Width = plotRect.Width;
						plotRect.Height -= AxisHelper.TertiarySpacing;
					}
				}
			}
			int primaryPointCount = AxisHelper.GetMaxPointCount(primarySeries.method_15());
			int secondaryPointCount = AxisHelper.GetMaxPointCount(secondarySeries.method_15());
			bool rangeResult = false;
			Charting18.Axis sharedAxis;
			double rangeValue1;
			double rangeValue2;
			if (AxisHelper.AreAxesCompatible(chartArea, primarySeries.method_15(), secondarySeries.method_15()))
			{
				sharedAxis = AxisHelper.GetPrimaryAxis(chartArea);
				rangeResult = AxisHelper.ComputeAxisRange(primarySeries.method_15(), secondarySeries.method_15(), out rangeValue1, out rangeValue2, sharedAxis);
				chartArea.aahg = rangeValue1;
				chartArea.aahh = rangeValue2;
				chartArea.aahe = true;
				chartArea.aahf = sharedAxis;
			}
			else
			{
				rangeResult = AxisHelper.CalculateValueRange(primarySeries.method_15(), out rangeValue1, out rangeValue2, chartArea.method_9());
			}
			// These copies of the range are passed to ApplyAutoScale at the end.
			double savedRange2 = rangeValue2;
			double savedRange1 = rangeValue1;
			// The value axis auto flags and title state are captured before the first
			// LayoutValueAxis call. They are restored before every re-layout below, so a retry
			// starts from the same settings.
			bool valueMajorAuto = chartArea.method_9().IsMajorUnitAuto();
			bool valueMinorAuto = chartArea.method_9().IsMinorUnitAuto();
			bool valueMaxAuto = chartArea.method_9().IsMaxAuto();
			bool valueTitleShown = chartArea.method_9().IsTitleShown();
			if (chartArea.aahe)
			{
				if (chartArea.aahf == chartArea.method_9())
				{
					// LayoutValueAxis takes rangeValue2 before rangeValue1, the reverse of the out
					// parameter order. Every call here keeps that order.
					AxisHelper.LayoutValueAxis(context, chartArea.method_9(), rangeValue2, rangeValue1, rangeResult, chartArea.method_9().gridLines, firstPrimary.method_22(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
				}
				else
				{
					AxisHelper.LayoutValueAxis(context, chartArea.method_10(), rangeValue2, rangeValue1, rangeResult, chartArea.method_10().gridLines, firstSecondary.method_22(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
				}
				// When both first series report method_34, each value axis is laid out again from
				// its own group's range, and the resulting scale states are backed up.
				if (firstPrimary.method_34() && firstSecondary.method_34())
				{
					double ownRange1;
					double ownRange2;
					bool ownRangeResult = AxisHelper.CalculateValueRange(primarySeries.method_15(), out ownRange1, out ownRange2, chartArea.method_9());
					AxisHelper.LayoutValueAxis(context, chartArea.method_9(), ownRange2, ownRange1, ownRangeResult, chartArea.method_9().gridLines, firstPrimary.method_22(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
					ownRangeResult = AxisHelper.CalculateValueRange(secondarySeries.method_15(), out ownRange1, out ownRange2, chartArea.method_10());
					AxisHelper.LayoutValueAxis(context, chartArea.method_10(), ownRange2, ownRange1, ownRangeResult, chartArea.method_10().gridLines, firstSecondary.method_22(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
					AxisHelper.BackupScaleState(chartArea.method_9());
					AxisHelper.BackupScaleState(chartArea.method_10());
				}
				// The secondary axis then takes its scale settings from the shared axis in aahf.
				Charting18.Axis secondaryAxis = AxisHelper.GetSecondaryAxis(chartArea);
				AxisHelper.CopyScaleSettings(secondaryAxis, chartArea.aahf);
			}
			else
			{
				AxisHelper.LayoutValueAxis(context, chartArea.method_9(), rangeValue2, rangeValue1, rangeResult, chartArea.method_9().gridLines, firstPrimary.method_22(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
			}
			bool categoryMajorAuto = chartArea.method_1().IsMajorUnitAuto();
			bool categoryMinorAuto = chartArea.method_1().IsMinorUnitAuto();
			bool categoryMaxAuto = chartArea.method_1().IsMaxAuto();
			bool categoryTitleShown = chartArea.method_1().IsTitleShown();
			new SeriesList.SeriesCollection(chartArea);
			if (chartArea.method_1().isDirty)
			{
				AxisHelper.PopulateCategoryLabels(context, chartArea.method_1(), chartArea.method_1().gridLines, plotRect, firstPrimary.method_22(), allSeries, primaryHorizontal);
			}
			else
			{
				AxisHelper.PopulateCategoryLabels(context, chartArea.method_1(), chartArea.method_1().gridLines, plotRect, firstPrimary.method_22(), primarySeries, primaryHorizontal);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie)
			{
				AxisHelper.ResolveTickLabelAlignment(chartArea.method_9(), chartArea.method_1(), primarySeries, chartArea);
				global::System.Drawing.Size valueLabelSize = Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.method_9(), firstPrimary, primaryHorizontal);
				AxisHelper.RotateDataLabelsVertical(chartArea.method_9(), primaryHorizontal);
				global::System.Drawing.SizeF valueUnitMax = default(global::System.Drawing.SizeF);
				if (!primaryHorizontal)
				{
					valueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
				}
				else
				{
					valueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
				}
				global::System.Drawing.Size valueUnitSize = chartArea.method_9().GetDisplayUnit().abbz(valueUnitMax);
				AxisHelper.ReserveAxisLabelSpace(chartArea, context, chartArea.method_9(), valueLabelSize, valueUnitSize, ref plotRect, primaryHorizontal);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && !tickMarksHidden && chartArea.method_1().IsVisible && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie)
			{
				AxisHelper.ResolveTickLabelAlignment(chartArea.method_1(), chartArea.method_9(), primarySeries, chartArea);
				global::System.Drawing.Size categoryLabelSize = Charting22.AxisRenderer.MeasureTickLabels(context, chartArea.method_1(), plotRect, chartBounds, primaryPointCount, primaryHorizontal, firstPrimary);
				// The category extent is the tick label size plus the min and max tick indexes,
				// rounded to nearest. For example, 12.3 + 4 + 3.4 gives 20.
				int categoryExtent = (int)(chartArea.method_1().GetTickLabels().method_1() + chartArea.method_1().GetMinTickIndex() + chartArea.method_1().GetMaxTickIndex() + 0.5);
				if (chartArea.method_7().method_4() != null)
				{
					// The extent is multiplied by one plus the length of method_4(). An extent of
					// 20 with length 2 gives 60.
					categoryExtent += categoryExtent * chartArea.method_7().method_4().Length;
				}
				if (firstPrimary.method_22() == Stacking.ChartType.Scatter || firstPrimary.method_22() == Stacking.ChartType.Bubble)
				{
					AxisHelper.RotateDataLabelsVertical(chartArea.method_1(), primaryHorizontal);
					global::System.Drawing.SizeF categoryUnitMax = default(global::System.Drawing.SizeF);
					if (primaryHorizontal)
					{
						categoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					else
					{
						categoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					global::System.Drawing.Size categoryUnitSize = chartArea.method_1().GetDisplayUnit().abbz(categoryUnitMax);
					// Scatter and bubble category axes also reserve the height of their display
					// unit label.
					categoryExtent += categoryUnitSize.Height;
				}
				AxisHelper.AdjustPlotAreaForAxis(chartArea, context, chartArea.method_1(), categoryLabelSize, categoryExtent, ref plotRect, primaryHorizontal, isDateOrStock);
				if (chartArea.method_8().imethod_3() && chartArea.method_9().IsVisible && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie)
				{
					int valueLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.method_9(), primaryHorizontal, firstPrimary, plotRect);
					int availableLength = 0;
					if (primaryHorizontal)
					{
						availableLength = plotRect.Width;
					}
					else
					{
						availableLength = plotRect.Height;
					}
					// The value axis is laid out again only under four conditions: its major unit
					// is automatic, there are more than 3 gridlines, the labels are longer than
					// the available length, and that length is not zero. The zero check avoids
					// re-laying out a collapsed plot.
					if (valueMajorAuto && chartArea.method_9().gridLines.Count > 3 && valueLabelExtent > availableLength && availableLength != 0)
					{
						double previousMax = chartArea.method_9().MaxValue;
						chartArea.method_9().gridLines.Clear();
						chartArea.method_9().SetMajorUnitAuto(valueMajorAuto);
						chartArea.method_9().SetMinorUnitAuto(valueMinorAuto);
						chartArea.method_9().SetMaxAuto(valueMaxAuto);
						chartArea.method_9().SetTitleShown(valueTitleShown);
						AxisHelper.LayoutValueAxis(context, chartArea.method_9(), rangeValue2, rangeValue1, rangeResult, chartArea.method_9().gridLines, firstPrimary.method_22(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
						// The labels are measured again only when the re-layout raised the
						// maximum, which can make the labels wider.
						if (chartArea.method_9().MaxValue > previousMax)
						{
							Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.method_9(), firstPrimary, primaryHorizontal);
						}
					}
				}
			}
			if (secondarySeries.Count > 0)
			{
				double secondRange1;
				double secondRange2;
				// When a shared range exists, the secondary value axis was already laid out and
				// only the stored range values are read.
				if (chartArea.aahe)
				{
					secondRange1 = chartArea.aahg;
					secondRange2 = chartArea.aahh;
				}
				else
				{
					bool secondRangeResult = AxisHelper.CalculateValueRange(secondarySeries.method_15(), out secondRange1, out secondRange2, chartArea.method_10());
					AxisHelper.LayoutValueAxis(context, chartArea.method_10(), secondRange2, secondRange1, secondRangeResult, chartArea.method_10().gridLines, firstSecondary.method_22(), plotRect, secondaryHorizontal, secondarySeries.GetSeriesAt(0));
				}
				AxisHelper.ExpandAxisForErrorBars(chartArea.method_10(), secondarySeries);
				// A dirty primary category axis hands its gridlines, limits and units straight to
				// the secondary category axis instead of having them computed again.
				if (chartArea.method_1().isDirty)
				{
					chartArea.method_2().gridLines = chartArea.method_1().gridLines;
					chartArea.method_2().MaxValue = chartArea.method_1().MaxValue;
					chartArea.method_2().MinValue = chartArea.method_1().MinValue;
					chartArea.method_2().MajorUnit = chartArea.method_1().MajorUnit;
					chartArea.method_2().MinorUnit = chartArea.method_1().MinorUnit;
				}
				else
				{
					AxisHelper.PopulateCategoryLabels(context, chartArea.method_2(), chartArea.method_2().gridLines, plotRect, firstSecondary.method_22(), secondarySeries, secondaryHorizontal);
				}
				AxisHelper.ExpandAxisForErrorBars(chartArea.method_2(), secondarySeries);
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_10().IsVisible && firstSecondary.method_22() != Stacking.ChartType.PieOfPie && firstSecondary.method_22() != Stacking.ChartType.BarOfPie)
				{
					AxisHelper.ResolveTickLabelAlignment(chartArea.method_10(), chartArea.method_2(), secondarySeries, chartArea);
					global::System.Drawing.Size secondValueLabelSize = Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.method_10(), firstSecondary, secondaryHorizontal);
					AxisHelper.RotateDataLabelsVertical(chartArea.method_10(), secondaryHorizontal);
					global::System.Drawing.SizeF secondValueUnitMax = default(global::System.Drawing.SizeF);
					if (!secondaryHorizontal)
					{
						secondValueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					else
					{
						secondValueUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
					}
					global::System.Drawing.Size secondValueUnitSize = chartArea.method_10().GetDisplayUnit().abbz(secondValueUnitMax);
					if (primaryHorizontal == secondaryHorizontal)
					{
						// If the secondary value axis has the same label offset as its matching
						// primary axis, the offset is reset to 0. An offset of 3 is always kept.
						if (chartArea.method_10().labelOffset != 3 && chartArea.method_10().labelOffset == chartArea.method_9().labelOffset)
						{
							chartArea.method_10().labelOffset = 0;
						}
					}
					else if (chartArea.method_10().labelOffset != 3 && chartArea.method_10().labelOffset == chartArea.method_1().labelOffset)
					{
						chartArea.method_10().labelOffset = 0;
					}
					AxisHelper.ReserveAxisLabelSpace(chartArea, context, chartArea.method_10(), secondValueLabelSize, secondValueUnitSize, ref plotRect, secondaryHorizontal);
				}
				if (!cok.MathHelper.IsEmpty(plotRect) && !tickMarksHidden && chartArea.method_2().IsVisible && firstSecondary.method_22() != Stacking.ChartType.PieOfPie && firstSecondary.method_22() != Stacking.ChartType.BarOfPie)
				{
					AxisHelper.ResolveTickLabelAlignment(chartArea.method_2(), chartArea.method_10(), secondarySeries, chartArea);
					global::System.Drawing.Size secondCategoryLabelSize = Charting22.AxisRenderer.MeasureTickLabels(context, chartArea.method_2(), plotRect, chartBounds, secondaryPointCount, secondaryHorizontal, firstSecondary);
					int secondCategoryExtent = (int)(chartArea.method_2().GetTickLabels().method_1() + chartArea.method_2().GetMinTickIndex() + chartArea.method_2().GetMaxTickIndex() + 0.5);
					if (firstSecondary.method_22() == Stacking.ChartType.Scatter || firstSecondary.method_22() == Stacking.ChartType.Bubble)
					{
						AxisHelper.RotateDataLabelsVertical(chartArea.method_2(), secondaryHorizontal);
						global::System.Drawing.SizeF secondCategoryUnitMax = default(global::System.Drawing.SizeF);
						if (secondaryHorizontal)
						{
							secondCategoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
						}
						else
						{
							secondCategoryUnitMax = new global::System.Drawing.SizeF((float)initialPlotRect.Width, (float)initialPlotRect.Height);
						}
						global::System.Drawing.Size secondCategoryUnitSize = chartArea.method_2().GetDisplayUnit().abbz(secondCategoryUnitMax);
						secondCategoryExtent += secondCategoryUnitSize.Height;
					}
					if (primaryHorizontal == secondaryHorizontal)
					{
						if (chartArea.method_2().labelOffset != 3 && chartArea.method_2().labelOffset == chartArea.method_1().labelOffset)
						{
							chartArea.method_2().labelOffset = 0;
						}
					}
					else if (chartArea.method_2().labelOffset != 3 && chartArea.method_2().labelOffset == chartArea.method_9().labelOffset)
					{
						chartArea.method_2().labelOffset = 0;
					}
					AxisHelper.AdjustPlotAreaForAxis(chartArea, context, chartArea.method_2(), secondCategoryLabelSize, secondCategoryExtent, ref plotRect, secondaryHorizontal, isDateOrStock);
				}
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_9().IsVisible && chartArea.method_9().TickLabelPosition != boz.TickLabelPosition.None && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie)
			{
				Charting22.AxisRenderer.ComputeLabelOffsets(context, chartArea.method_9(), firstPrimary, primaryHorizontal);
				float valueMargin = chartArea.method_9().layoutMargin;
				float valuePadding = chartArea.method_9().layoutPadding;
				if (!primaryHorizontal)
				{
					if (chartArea.method_8().imethod_3())
					{
						if (plotRect.Y - initialPlotRect.Y < valuePadding)
						{
							// Only the shortfall is added. With padding 10 and a plot already 4
							// below its initial top, the shift is 6.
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
						// When method_8().imethod_3() is false, the outer rectangle (aahi, aahj,
						// aahk, aahl) grows instead of plotRect moving. aahj moves up while aahl
						// grows, so the bottom edge stays fixed.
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
				else if (chartArea.method_8().imethod_3())
				{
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
			// Category margin and padding are applied only when at least one of them is positive.
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_1().IsVisible && chartArea.method_1().TickLabelPosition != boz.TickLabelPosition.None && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie && (chartArea.method_1().layoutMargin > 0f || chartArea.method_1().layoutPadding > 0f))
			{
				float categoryMargin = chartArea.method_1().layoutMargin;
				float categoryPadding = chartArea.method_1().layoutPadding;
				if (primaryHorizontal)
				{
					if (chartArea.method_8().imethod_3())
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
				else if (chartArea.method_8().imethod_3())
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
			if (secondarySeries.Count > 0)
			{
				// Secondary axes are applied only when plotRect is computed here. Each side needs
				// half of layoutY, or half of layoutX: a layoutY of 30 needs 15 above and 15
				// below.
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_8().imethod_3() && chartArea.method_10().IsVisible && chartArea.method_10().TickLabelPosition != boz.TickLabelPosition.None && firstSecondary.method_22() != Stacking.ChartType.PieOfPie && firstSecondary.method_22() != Stacking.ChartType.BarOfPie)
				{
					if (!secondaryHorizontal)
					{
						float halfHeight = chartArea.method_10().layoutY / 2f;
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
						float halfWidth = chartArea.method_10().layoutX / 2f;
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
				if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_8().imethod_3() && chartArea.method_2().IsVisible && chartArea.method_2().TickLabelPosition != boz.TickLabelPosition.None && firstSecondary.method_22() != Stacking.ChartType.PieOfPie && firstSecondary.method_22() != Stacking.ChartType.BarOfPie && (chartArea.method_2().layoutMargin > 0f || chartArea.method_2().layoutPadding > 0f))
				{
					if (secondaryHorizontal)
					{
						float halfHeight = chartArea.method_2().layoutY / 2f;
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
						float halfWidth = chartArea.method_2().layoutX / 2f;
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
			if (!cok.MathHelper.IsEmpty(plotRect))
			{
				// The plot is clamped before it is stored and before bar groups are laid out. When
				// aazg holds for plotRect, the rectangle is stored without clamping.
				AxisHelper.ClampPlotAreaToBounds(chartArea, ref plotRect);
				chartArea.method_24(new global::System.Drawing.RectangleF((float)plotRect.X, (float)plotRect.Y, (float)plotRect.Width, (float)plotRect.Height));
				AxisHelper.LayoutBarGroups(context, chartArea, firstPrimary, firstSecondary, ref plotRect);
			}
			else
			{
				chartArea.method_24(new global::System.Drawing.RectangleF((float)plotRect.X, (float)plotRect.Y, (float)plotRect.Width, (float)plotRect.Height));
			}
			chartArea.method_8().aamg = new global::System.Drawing.Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
			global::System.Drawing.Rectangle outerRect = new global::System.Drawing.Rectangle(chartArea.aahi, chartArea.aahj, chartArea.aahk, chartArea.aahl);
			if (chartArea.IsInnerMode && chartArea.IsDataTableShown && isDateOrStock && dataTableHeight != 0)
			{
				// For date and stock data tables in inner mode, the outer height loses the table
				// height less DataTableGap. With a table 80 high and a gap of 4, it loses 76.
				outerRect.Height -= dataTableHeight - AxisHelper.DataTableGap;
			}
			// Titles are placed against the outer rectangle only when the plot comes from
			// method_8's stored bounds. Otherwise they keep their positions from
			// DockLabelInRectangle.
			if (!cok.MathHelper.IsEmpty(plotRect) && !chartArea.method_8().imethod_3())
			{
				if (chartArea.method_1().GetTitle().aakv())
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.method_1(), outerRect, primaryHorizontal);
				}
				if (chartArea.method_2().GetTitle().aakv() && secondarySeries.Count > 0)
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.method_2(), outerRect, secondaryHorizontal);
				}
				if (chartArea.method_9().GetTitle().aakv())
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.method_9(), outerRect, primaryHorizontal);
				}
				if (chartArea.method_10().GetTitle().aakv() && secondarySeries.Count > 0)
				{
					AxisHelper.PlaceLabelNearBounds(chartArea.method_10(), outerRect, secondaryHorizontal);
				}
			}
			// aana() produces the inner plot rectangle that axis titles are centred on.
			chartArea.method_8().aana();
			global::System.Drawing.Rectangle innerPlotRect = chartArea.method_8().aamf;
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_1().GetTitle().aakv())
			{
				AxisHelper.CenterLabelOnAxis(chartArea.method_1(), primaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_9().GetTitle().aakv())
			{
				AxisHelper.CenterLabelOnAxis(chartArea.method_9(), primaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_2().GetTitle().aakv() && secondarySeries.Count > 0)
			{
				AxisHelper.CenterLabelOnAxis(chartArea.method_2(), secondaryHorizontal, innerPlotRect);
			}
			if (!cok.MathHelper.IsEmpty(plotRect) && chartArea.method_10().GetTitle().aakv() && secondarySeries.Count > 0)
			{
				AxisHelper.CenterLabelOnAxis(chartArea.method_10(), secondaryHorizontal, innerPlotRect);
			}
			if (chartArea.method_8().imethod_3() && chartArea.method_9().IsVisible && firstPrimary.method_22() != Stacking.ChartType.PieOfPie && firstPrimary.method_22() != Stacking.ChartType.BarOfPie)
			{
				int valueLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.method_9(), primaryHorizontal, firstPrimary, plotRect);
				int availableLength = 0;
				if (primaryHorizontal)
				{
					availableLength = plotRect.Width;
				}
				else
				{
					availableLength = plotRect.Height;
				}
				if (valueMajorAuto && chartArea.method_9().gridLines.Count > 3 && valueLabelExtent > availableLength && availableLength != 0)
				{
					double previousMax = chartArea.method_9().MaxValue;
					chartArea.method_9().gridLines.Clear();
					chartArea.method_9().SetMajorUnitAuto(valueMajorAuto);
					chartArea.method_9().SetMinorUnitAuto(valueMinorAuto);
					chartArea.method_9().SetMaxAuto(valueMaxAuto);
					chartArea.method_9().SetTitleShown(valueTitleShown);
					AxisHelper.LayoutValueAxis(context, chartArea.method_9(), rangeValue2, rangeValue1, rangeResult, chartArea.method_9().gridLines, firstPrimary.method_22(), plotRect, primaryHorizontal, primarySeries.GetSeriesAt(0));
					if (chartArea.method_9().MaxValue > previousMax)
					{
						Charting22.AxisRenderer.MeasureLabelSize(context, chartArea.method_9(), firstPrimary, primaryHorizontal);
					}
				}
			}
			// Only scatter charts retry the category axis. Its extent is always measured as
			// horizontal, but it is compared with the width or height according to
			// primaryHorizontal.
			if (chartArea.method_8().imethod_3() && chartArea.method_1().IsVisible && firstPrimary.method_22() == Stacking.ChartType.Scatter)
			{
				int categoryLabelExtent = AxisHelper.MeasureLabelExtent(context, chartArea.method_1(), true, firstPrimary, plotRect);
				int availableLength = 0;
				if (primaryHorizontal)
				{
					availableLength = plotRect.Width;
				}
				else
				{
					availableLength = plotRect.Height;
				}
				if (categoryMajorAuto && chartArea.method_1().gridLines.Count > 3 && categoryLabelExtent > availableLength && availableLength != 0)
				{
					chartArea.method_1().gridLines.Clear();
					chartArea.method_1().SetMajorUnitAuto(categoryMajorAuto);
					chartArea.method_1().SetMinorUnitAuto(categoryMinorAuto);
					chartArea.method_1().SetMaxAuto(categoryMaxAuto);
					chartArea.method_1().SetTitleShown(categoryTitleShown);
					AxisHelper.PopulateCategoryLabels(context, chartArea.method_1(), chartArea.method_1().gridLines, plotRect, firstPrimary.method_22(), primarySeries, primaryHorizontal);
				}
			}
			if (primaryHorizontal && valueMajorAuto)
			{
				AxisHelper.ApplyAutoScale(chartArea.method_9(), savedRange2, savedRange1, chartArea.Type, plotRect.Width, primaryHorizontal, allSeries.GetSeriesAt(0), valueMaxAuto, valueTitleShown, valueMajorAuto);
			}
			if (AxisHelper.IsColumnType(chartArea.Type))
			{
				App.Charting5.ChartHelpers.AutoScaleAxes(context, allSeries, plotRect, allSeries.GetMaxPointCount(), categoryMajorAuto, categoryMinorAuto, categoryMaxAuto, categoryTitleShown, valueMajorAuto, valueMinorAuto, valueMaxAuto, valueTitleShown);
			}
			// The cross positions below use the rectangle produced by this final aana(), not the
			// plotRect built above.
			chartArea.method_8().aana();
			plotRect = chartArea.method_8().aamf;
			float valueCrossX = AxisHelper.CalculateCrossPosition(chartArea.method_9(), plotRect.X, plotRect.Width, primaryHorizontal);
			float crossAt = (float)chartArea.method_9().CrossAt;
			AxisHelper.CalculateCrossPosition(chartArea.method_10(), plotRect.X, plotRect.Width, secondaryHorizontal);
			float crossAt2 = (float)chartArea.method_10().CrossAt;
			float valueCrossY = AxisHelper.CalculateCrossPosition(chartArea.method_9(), plotRect.Y, plotRect.Height, primaryHorizontal);
			AxisHelper.CalculateCrossPosition(chartArea.method_10(), plotRect.Y, plotRect.Height, secondaryHorizontal);
			float categoryCrossY = AxisHelper.CalculateCategoryCrossPosition(chartArea.method_1(), plotRect.Y, plotRect.Height, primaryHorizontal, primarySeries);
			AxisHelper.CalculateCategoryCrossPosition(chartArea.method_2(), plotRect.Y, plotRect.Height, secondaryHorizontal, secondarySeries);
			float categoryCrossX = 0f;
			// Bubble and scatter category axes use the plain cross calculation with their
			// orientation flag inverted.
			if (firstPrimary.method_22() != Stacking.ChartType.Bubble && firstPrimary.method_22() != Stacking.ChartType.Scatter)
			{
				categoryCrossX = AxisHelper.CalculateCategoryCrossPosition(chartArea.method_1(), plotRect.X, plotRect.Width, primaryHorizontal, primarySeries);
			}
			else
			{
				categoryCrossX = AxisHelper.CalculateCrossPosition(chartArea.method_1(), plotRect.X, plotRect.Width, !primaryHorizontal);
			}
			if (firstSecondary.method_22() != Stacking.ChartType.Bubble && firstSecondary.method_22() != Stacking.ChartType.Scatter)
			{
				AxisHelper.CalculateCategoryCrossPosition(chartArea.method_2(), plotRect.X, plotRect.Width, secondaryHorizontal, secondarySeries);
			}
			else
			{
				AxisHelper.CalculateCrossPosition(chartArea.method_2(), plotRect.X, plotRect.Width, !secondaryHorizontal);
			}
			// A horizontal category axis has its labels at the bottom and its title origin at the
			// top. Reversed plot order swaps them.
			if (primaryHorizontal)
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Bottom);
				if (chartArea.method_1().IsPlotOrderReversed)
				{
					chartArea.method_1().SetLabelOrigin(topPoint);
					chartArea.method_1().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.method_1().SetLabelOrigin(bottomPoint);
					chartArea.method_1().SetTitleOrigin(topPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, valueCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, valueCrossY);
				if (!chartArea.method_1().IsPlotOrderReversed)
				{
					chartArea.method_1().SetLabelOrigin(leftPoint);
					chartArea.method_1().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.method_1().SetLabelOrigin(rightPoint);
					chartArea.method_1().SetTitleOrigin(leftPoint);
				}
			}
			if (secondaryHorizontal)
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(valueCrossX, (float)plotRect.Bottom);
				if (chartArea.method_2().IsPlotOrderReversed)
				{
					chartArea.method_2().SetLabelOrigin(topPoint);
					chartArea.method_2().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.method_2().SetLabelOrigin(bottomPoint);
					chartArea.method_2().SetTitleOrigin(topPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, valueCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, valueCrossY);
				if (!chartArea.method_2().IsPlotOrderReversed)
				{
					chartArea.method_2().SetLabelOrigin(leftPoint);
					chartArea.method_2().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.method_2().SetLabelOrigin(rightPoint);
					chartArea.method_2().SetTitleOrigin(leftPoint);
				}
			}
			if (primaryHorizontal)
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, categoryCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, categoryCrossY);
				if (!chartArea.method_9().IsPlotOrderReversed)
				{
					chartArea.method_9().SetLabelOrigin(leftPoint);
					chartArea.method_9().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.method_9().SetLabelOrigin(rightPoint);
					chartArea.method_9().SetTitleOrigin(leftPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Bottom);
				if (chartArea.method_9().IsPlotOrderReversed)
				{
					chartArea.method_9().SetLabelOrigin(topPoint);
					chartArea.method_9().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.method_9().SetLabelOrigin(bottomPoint);
					chartArea.method_9().SetTitleOrigin(topPoint);
				}
			}
			if (secondaryHorizontal)
			{
				global::System.Drawing.PointF leftPoint = new global::System.Drawing.PointF((float)plotRect.X, categoryCrossY);
				global::System.Drawing.PointF rightPoint = new global::System.Drawing.PointF((float)plotRect.Right, categoryCrossY);
				if (!chartArea.method_10().IsPlotOrderReversed)
				{
					chartArea.method_10().SetLabelOrigin(leftPoint);
					chartArea.method_10().SetTitleOrigin(rightPoint);
				}
				else
				{
					chartArea.method_10().SetLabelOrigin(rightPoint);
					chartArea.method_10().SetTitleOrigin(leftPoint);
				}
			}
			else
			{
				global::System.Drawing.PointF topPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Y);
				global::System.Drawing.PointF bottomPoint = new global::System.Drawing.PointF(categoryCrossX, (float)plotRect.Bottom);
				if (chartArea.method_10().IsPlotOrderReversed)
				{
					chartArea.method_10().SetLabelOrigin(topPoint);
					chartArea.method_10().SetTitleOrigin(bottomPoint);
				}
				else
				{
					chartArea.method_10().SetLabelOrigin(bottomPoint);
					chartArea.method_10().SetTitleOrigin(topPoint);
				}
			}
			AxisHelper.ResetLabelPositions(chartArea);
			chartArea.aahm = true;
		}
	}
}
