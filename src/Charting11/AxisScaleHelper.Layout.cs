/*
 * Lays out one chart area for drawing. Series are first split into a primary and a secondary axis
 * group, and the category and value axes are set up from those groups. One plot rectangle is then
 * cut down in stages: title, legend, axis titles, data table, tick labels and then label margins
 * each take their share. Most stages pass the rectangle by ref to a helper or shrink it inline, so
 * each stage sees what the earlier ones left. At the end, axis crossing points and label and title
 * origins are computed from the plot area's draw bounds, and area.ylq is set.
 */
using System;
using System.Drawing;
using age;
using App.Charting;
using App.Charting4;
using ato;
using AxisRoles;
using bgq;
using boz;
using bpl;
using Categories;
using Charting.DataTables;
using Charting3;
using cje;
using Config2;
using Graphics2;
using l;
using mg;
using Stacking;
using TextRendering;
namespace Charting11
{
	internal partial class AxisScaleHelper
	{
		/// <summary>
		/// Does nothing unless FeatureFlags.atbg(8112) returns true. It returns early without
		/// changes when there are no series or no points. It throws ArgumentException when
		/// ValidateSeries reports a problem. Otherwise it mutates the area, its axes, its legend,
		/// its plot area and its data table in place.
		/// </summary>
		internal static void ApplyLayout(ChartArea area)
		{
			if (FeatureFlags.atbg(8112))
			{
				// One render context is fetched here and passed to every measuring call below, so
				// all text sizes come from the same context.
				RenderContext context = area.imethod_0();
				SeriesCollection allSeries = area.GetSeriesCollection();
				// An empty series collection ends the layout before any axis, legend or plot state
				// is touched.
				if (area.GetSeriesCollection().Count == 0)
				{
					return;
				}
				// Series can exist but all be empty. When the largest point count across all
				// series is zero, the layout is skipped as well.
				if (GetMaxPointCount(area.GetSeriesCollection().GetInnerList()) == 0)
				{
					return;
				}
				// ValidateSeries returns an empty string when the series are acceptable. Any other
				// text becomes the message of the thrown ArgumentException.
				string error = ValidateSeries(area);
				if (error != "")
				{
					throw new ArgumentException(error);
				}
				// Both collections are bound to the area. Each series goes into exactly one of
				// them: AxisGroup.Primary goes to primarySeries, and every other group value goes
				// to secondarySeries.
				SeriesCollection primarySeries = new SeriesCollection(area);
				SeriesCollection secondarySeries = new SeriesCollection(area);
				foreach (ChartSeries series in allSeries)
				{
					if (series.GetAxisGroup() == AxisGroup.Primary) primarySeries.AddSeries(series); else
					secondarySeries.AddSeries(series);
				}
				// When the axis returned by imethod_3() is hidden and some series uses the
				// secondary axis, yoc is set on both category axes. That flag later triggers
				// several steps: copying axis settings and swapping category collections,
				// preparing primary labels from all series, and copying the primary category scale
				// onto the secondary one.
				if (!area.imethod_3().IsVisible && HasSecondaryAxisSeries(area))
				{
					area.GetSecondaryCategoryAxis().yoc = true;
					area.GetPrimaryCategoryAxis().yoc = true;
				}
				// Axes are configured before label intervals are updated. The enabled flags are
				// then set only when the matching axis list in NSeries is non-empty; they are
				// never cleared here.
				ConfigureAxes(area, primarySeries, secondarySeries);
				UpdateAllLabelIntervals(area);
				if (area.NSeries.GetPrimaryAxis().Count > 0) area.GetSeriesCollection().isPrimaryEnabled = true;
				if (area.NSeries.GetSecondaryAxis().Count > 0) area.GetSeriesCollection().isSecondaryEnabled = true;
				// Group lists and sorted groups hold the category level arrays of the primary and
				// secondary axis series. The first and second groups hold their leaf categories,
				// and those feed SetUpCategoryAxis below.
				area.GetSeriesCollection().SetGroupLists(GetCategoryLevelArrays(area.GetSeriesCollection().GetPrimaryAxis()));
				area.GetSeriesCollection().SetSortedGroups(GetCategoryLevelArrays(area.GetSeriesCollection().GetSecondaryAxis()));
				area.GetSeriesCollection().SetFirstGroup(GetLeafCategories(area.GetSeriesCollection().GetPrimaryAxis()));
				area.GetSeriesCollection().SetSecondGroup(GetLeafCategories(area.GetSeriesCollection().GetSecondaryAxis()));
				// This branch uses the yoc flag set above. It copies the settings of the
				// imethod_3() axis onto CategoryAxis and swaps the two category collections before
				// the category axes are set up.
				if (area.GetSecondaryCategoryAxis().yoc)
				{
					CopyAxisSettings(area.imethod_3(), area.CategoryAxis);
					SwapCategoryCollections(area);
				}
				// Each category axis is set up from its own leaf group and series before SetUpAxes
				// runs for the category and value axis pair.
				ChartMath.SetUpCategoryAxis(area.GetPrimaryCategoryAxis(), area.GetSeriesCollection().GetFirstGroup(), primarySeries);
				ChartMath.SetUpCategoryAxis(area.GetSecondaryCategoryAxis(), area.GetSeriesCollection().GetSecondGroup(), secondarySeries);
				// The first primary series decides chart-type behaviour for the whole primary
				// side. When no secondary series exist, secondaryFirstSeries is a new Column
				// series that belongs to no collection. This gives the later type checks (radar,
				// scatter, bubble) an object to query.
				ChartSeries firstSeries = primarySeries.SeriesAt(0);
				ChartSeries secondaryFirstSeries = new ChartSeries(area, null, ChartType.Column);
				if (secondarySeries.Count > 0) secondaryFirstSeries = secondarySeries[0];
				ChartMath.SetUpAxes(area.GetPrimaryCategoryAxis(), area.GetPrimaryValueAxis(), primarySeries, firstSeries);
				ChartMath.SetUpAxes(area.GetSecondaryCategoryAxis(), area.GetSecondaryValueAxis(), secondarySeries, secondaryFirstSeries);
				// The rotated flags come from IsSpecialSeriesType on each side's first series.
				// They swap the roles of width and height in nearly every size limit and margin
				// check below.
				bool primaryRotated = IsSpecialSeriesType(firstSeries.GetChartType());
				bool secondaryRotated = IsSpecialSeriesType(secondaryFirstSeries.GetChartType());
				ApplyCrossingRules(area, primaryRotated, secondaryRotated);
				// The per-point decision is stored on the legend and also reused below to choose
				// how the legend is placed.
				bool perPointLegend = LegendLayout.RequiresPerPointLegend(area);
				area.GetLegend().PerPointLegend = perPointLegend;
				ApplySeriesColors(area);
				// The starting rectangle is the area inset by DefaultMajorDivisions on every side.
				// For example, an area 400 wide gives a width of 400 minus twice that constant.
				Rectangle rectangle = new Rectangle(DefaultMajorDivisions, DefaultMajorDivisions, area.Width - DefaultMajorDivisions * 2, area.Height - DefaultMajorDivisions * 2);
				if (area.GetTitle().HasText())
				{
					// The chart title may take up to 80% of the width and 50% of the height. For
					// example, a 380x280 rectangle gives a 304x140 limit.
					SizeF titleLimit = new SizeF(rectangle.Width * 0.8f, rectangle.Height * 0.5f);
					Size titleSize = CellTextRenderer.MeasureCellText(context, area.GetTitle(), titleLimit);
					// The title is centred on the full area width, not on the inset rectangle. For
					// example, area width 400 and title width 100 put the title at X 150.
					area.GetTitle().GetFrameFill().yqb.X = (area.Width - titleSize.Width) / 2;
					area.GetTitle().GetFrameFill().yqb.Y = DefaultMajorDivisions;
					area.GetTitle().GetFrameFill().yqb.Size = titleSize;
					// Moving the top down and reducing the height by the same amount keeps the
					// bottom edge in place. The space given up is the title height plus
					// DefaultMinorDivisions.
					rectangle.Y += titleSize.Height + DefaultMinorDivisions;
					rectangle.Height -= titleSize.Height + DefaultMinorDivisions;
				}
				if (area.IsLegendShown)
				{
					// The legend is laid out per series point only when there is no secondary
					// group and the first series is Pie or Doughnut, or a per-point legend is
					// required. Any other case rebuilds the series collection and positions the
					// legend inside the rectangle.
					if (secondarySeries.Count == 0 && (firstSeries.GetChartType() == ChartType.Pie || firstSeries.GetChartType() == ChartType.Doughnut || perPointLegend))
					{
						ChartSeries legendSeries = firstSeries;
						// For doughnut types, the legend follows the series with the most points,
						// scanning from index 1. Because the comparison is strictly greater, ties
						// keep the earlier series. If the current candidate has null points, it is
						// never replaced.
						if (firstSeries.Type == ChartType.Doughnut || firstSeries.Type == ChartType.DoughnutExploded)
						{
							for (int i = 1; i < area.GetSeriesCollection().Count; i++)
							{
								if (area.GetSeriesCollection()[i].Points != null && legendSeries.GetPoints() != null && area.GetSeriesCollection()[i].Points.Count > legendSeries.GetPoints().Count)
								{
									legendSeries = area.GetSeriesCollection().SeriesAt(i);
								}
							}
						}
						// PositionLegend takes the rectangle by ref, so the space used by the
						// legend is removed from the plot rectangle.
						LegendLayout.PositionLegend(context, area.GetLegend(), legendSeries, ref rectangle);
					}
					else
					{
						RebuildSeriesCollection(area);
						LegendLayout.PositionLegendInRect(context, area.GetLegend(), ref rectangle);
					}
				}
				// Each axis title is measured against a limit that depends on the axis
				// orientation. A title along a vertical edge gets 20% of the width and 90% of the
				// height; a horizontal one gets the reverse. For a 300x200 rectangle, the limits
				// are 60x180 and 270x40.
				if (area.GetPrimaryCategoryAxis().GetTitle().HasText())
				{
					// The title rotation is applied before measuring, so the measured size matches
					// the orientation the title will be drawn in.
					ApplyXAxisLabelRotation(area.GetPrimaryCategoryAxis(), primaryRotated);
					SizeF categoryTitleLimit = default(SizeF);
					if (primaryRotated)
					{
						categoryTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						categoryTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size categoryTitleSize = CellTextRenderer.MeasureCellText(context, area.GetPrimaryCategoryAxis().GetTitle(), categoryTitleLimit);
					// ynx on the category axis is cleared in two cases: the value axis crosses at
					// Maximum and is not reversed, or it does not cross at Maximum and is
					// reversed. When both conditions agree, ynx is left unchanged.
					if (area.GetPrimaryValueAxis().CrossType == AxisCrossType.Maximum && !area.GetPrimaryValueAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryCategoryAxis().ynx = false;
					}
					else if (area.GetPrimaryValueAxis().CrossType != AxisCrossType.Maximum && area.GetPrimaryValueAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryCategoryAxis().ynx = false;
					}
					// PlaceSideElement takes the rectangle by ref and removes the title's space
					// from it. Titles therefore consume space in the order primary category,
					// primary value, secondary category, secondary value.
					PlaceSideElement(area.GetPrimaryCategoryAxis(), ref rectangle, primaryRotated, categoryTitleSize);
				}
				// The value axis title uses limits opposite to the category title on the same
				// side, because the two axes lie across each other.
				if (area.GetPrimaryValueAxis().GetTitle().HasText())
				{
					ApplyXAxisLabelRotation(area.GetPrimaryValueAxis(), primaryRotated);
					SizeF valueTitleLimit = default(SizeF);
					if (!primaryRotated)
					{
						valueTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						valueTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size valueTitleSize = CellTextRenderer.MeasureCellText(context, area.GetPrimaryValueAxis().GetTitle(), valueTitleLimit);
					// This is the same rule as for the category title, with the roles swapped: the
					// category axis crossing and reversal decide whether the value axis ynx is
					// cleared.
					if (area.GetPrimaryCategoryAxis().CrossType == AxisCrossType.Maximum && !area.GetPrimaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryValueAxis().ynx = false;
					}
					else if (area.GetPrimaryCategoryAxis().CrossType != AxisCrossType.Maximum && area.GetPrimaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryValueAxis().ynx = false;
					}
					PlaceSideElement(area.GetPrimaryValueAxis(), ref rectangle, primaryRotated, valueTitleSize);
				}
				// Secondary axis titles take space only when at least one series is on the
				// secondary group. A title with text on an axis with no series is ignored.
				if (area.GetSecondaryCategoryAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					ApplyXAxisLabelRotation(area.GetSecondaryCategoryAxis(), secondaryRotated);
					SizeF secondaryCategoryTitleLimit = default(SizeF);
					if (secondaryRotated)
					{
						secondaryCategoryTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						secondaryCategoryTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size secondaryCategoryTitleSize = CellTextRenderer.MeasureCellText(context, area.GetSecondaryCategoryAxis().GetTitle(), secondaryCategoryTitleLimit);
					// The secondary category axis takes the opposite ynx of the primary axis lying
					// in the same direction. That is the primary category axis when both sides
					// share a rotation, and the primary value axis when they differ.
					if (primaryRotated == secondaryRotated)
					{
						area.GetSecondaryCategoryAxis().ynx = !area.GetPrimaryCategoryAxis().ynx;
					}
					else
					{
						area.GetSecondaryCategoryAxis().ynx = !area.GetPrimaryValueAxis().ynx;
					}
					PlaceSideElement(area.GetSecondaryCategoryAxis(), ref rectangle, secondaryRotated, secondaryCategoryTitleSize);
				}
				if (area.GetSecondaryValueAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					ApplyXAxisLabelRotation(area.GetSecondaryValueAxis(), secondaryRotated);
					SizeF secondaryValueTitleLimit = default(SizeF);
					if (!secondaryRotated)
					{
						secondaryValueTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						secondaryValueTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size secondaryValueTitleSize = CellTextRenderer.MeasureCellText(context, area.GetSecondaryValueAxis().GetTitle(), secondaryValueTitleLimit);
					// The secondary value axis follows the same pairing rule: opposite the primary
					// value axis on equal rotation, and opposite the primary category axis
					// otherwise.
					if (primaryRotated == secondaryRotated)
					{
						area.GetSecondaryValueAxis().ynx = !area.GetPrimaryValueAxis().ynx;
					}
					else
					{
						area.GetSecondaryValueAxis().ynx = !area.GetPrimaryCategoryAxis().ynx;
					}
					PlaceSideElement(area.GetSecondaryValueAxis(), ref rectangle, secondaryRotated, secondaryValueTitleSize);
				}
				// When the plot area's imethod_3() is false, the plot rectangle comes from the
				// plot area's manual bounds instead of the space left over after the steps above.
				if (!area.GetPlotArea().imethod_3())
				{
					// The outer plot and yll receive the manual bounds as given, before the
					// clipping below.
					area.SetOuterPlot(area.GetPlotArea().GetManualBounds());
					area.yll = area.GetPlotArea().GetManualBounds();
					// A negative Y is clipped to 0 and the height shrinks by the overshoot. For
					// example, Y -20 with height 300 becomes Y 0 with height 280. X is handled the
					// same way.
					if (area.GetPlotArea().GetManualBounds().Y < 0)
					{
						area.GetPlotArea().Height += area.GetPlotArea().GetManualBounds().Y;
						area.GetPlotArea().Y = 0;
					}
					if (area.GetPlotArea().GetManualBounds().X < 0)
					{
						area.GetPlotArea().Width += area.GetPlotArea().GetManualBounds().X;
						area.GetPlotArea().X = 0;
					}
					// The plot area's right and bottom edges are capped at 4000. For example, X
					// 3900 with width 300 gives width 100.
					if (area.GetPlotArea().Width + area.GetPlotArea().X > 4000) area.GetPlotArea().Width = 4000 - area.GetPlotArea().X;
					if (area.GetPlotArea().Height + area.GetPlotArea().Y > 4000) area.GetPlotArea().Height = 4000 - area.GetPlotArea().Y;
					// The rectangle is replaced by the plot area's bounds shifted by
					// DefaultLabelPadding. Width and height are then trimmed so the far edges plus
					// padding stay inside the area.
					rectangle.X = area.GetPlotArea().GetX();
					rectangle.Y = area.GetPlotArea().GetY();
					rectangle.Width = area.GetPlotArea().GetWidth();
					rectangle.Height = area.GetPlotArea().GetHeight();
					rectangle.X += DefaultLabelPadding;
					rectangle.Y += DefaultLabelPadding;
					if (rectangle.Right + DefaultLabelPadding > area.Width)
					{
						rectangle.Width = area.Width - DefaultLabelPadding - rectangle.X;
					}
					if (rectangle.Bottom + DefaultLabelPadding > area.Height)
					{
						rectangle.Height = area.Height - DefaultLabelPadding - rectangle.Y;
					}
					// PositionAlongAxis receives the rectangle by value. Titles are placed
					// relative to the manual rectangle without taking any more space from it.
					if (area.GetPrimaryCategoryAxis().GetTitle().HasText())
					{
						PositionAlongAxis(area.GetPrimaryCategoryAxis(), rectangle, primaryRotated);
					}
					if (area.GetSecondaryCategoryAxis().GetTitle().HasText() && secondarySeries.Count > 0)
					{
						PositionAlongAxis(area.GetSecondaryCategoryAxis(), rectangle, secondaryRotated);
					}
					if (area.GetPrimaryValueAxis().GetTitle().HasText())
					{
						PositionAlongAxis(area.GetPrimaryValueAxis(), rectangle, primaryRotated);
					}
					if (area.GetSecondaryValueAxis().GetTitle().HasText() && secondarySeries.Count > 0)
					{
						PositionAlongAxis(area.GetSecondaryValueAxis(), rectangle, secondaryRotated);
					}
				}
				else
				{
					// In the automatic case, the outer plot is the current rectangle grown back up
					// and left by DefaultLabelPadding, keeping its width and height.
					int left = rectangle.X - DefaultLabelPadding;
					int top = rectangle.Y - DefaultLabelPadding;
					int newWidth = ChartMath.RoundToInt(rectangle.Width);
					int newHeight = ChartMath.RoundToInt(rectangle.Height);
					area.SetOuterPlot(new Rectangle(left, top, newWidth, newHeight));
				}
				// initialRect fixes the rectangle as it stands before the data table and tick
				// labels. The margin checks below measure how far the rectangle has already moved
				// inward from it, and display unit labels are sized against it.
				Rectangle initialRect = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				// The plot area's yqb is set here from the rectangle before labels and the data
				// table. It is set again near the end from the final rectangle.
				area.GetPlotArea().yqb = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				bool ticksRemoved = false;
				// hasCategoryLabels decides whether the data table gets its yrm row placed
				// directly under the plot.
				bool hasCategoryLabels = IsTextCategoryAxis(area.GetPrimaryCategoryAxis()) || IsDateTimeUnit(area.Type);
				if (area.IsDataTableShown)
				{
					AddSeriesItems(area);
					// With no rotation on either side and neither category axis on a TimeScale,
					// tick marks and ynw are cleared on both category axes. ticksRemoved then
					// skips both category tick label shrink steps below.
					if (!primaryRotated && !secondaryRotated && area.CategoryAxis.CategoryType != AxisCategoryType.TimeScale && area.imethod_3().CategoryType != AxisCategoryType.TimeScale)
					{
						area.GetPrimaryCategoryAxis().ynw = 0;
						area.CategoryAxis.MajorTickMark = TickMarkType.None;
						area.CategoryAxis.MinorTickMark = TickMarkType.None;
						area.GetSecondaryCategoryAxis().ynw = 0;
						area.imethod_3().MajorTickMark = TickMarkType.None;
						area.imethod_3().MinorTickMark = TickMarkType.None;
						ticksRemoved = true;
					}
					// The data table's header size and body height are measured and stored. The
					// rectangle then loses the header width on the left and the total height at
					// the bottom. For example, a 60x20 header with an 80 body gives X+60, Width-60
					// and Height-100.
					Size dataTableSize = DataTableRenderer.MeasureDataTable(context, area.GetDataTable(), rectangle);
					area.GetDataTable().SetHeaderSize(dataTableSize);
					int dataTableHeight = DataTableRenderer.MeasureDataTableHeight(context, area.GetDataTable(), rectangle);
					area.GetDataTable().SetBodyHeight(dataTableHeight);
					int dataTableTotalHeight = dataTableSize.Height + dataTableHeight;
					rectangle.X += dataTableSize.Width;
					rectangle.Width -= dataTableSize.Width;
					rectangle.Height -= dataTableTotalHeight;
					// yrm takes the rectangle's X and width and sits at its bottom edge. A further
					// DefaultMinorDivisions is taken from the plot height.
					if (hasCategoryLabels)
					{
						area.GetDataTable().yrm.X = rectangle.X;
						area.GetDataTable().yrm.Y = rectangle.Bottom;
						area.GetDataTable().yrm.Width = rectangle.Width;
						rectangle.Height -= DefaultMinorDivisions;
					}
				}
				// The largest point counts per group are passed to the category label measurements
				// below.
				int primaryPointCount = GetMaxPointCount(primarySeries.GetInnerList());
				int secondaryPointCount = GetMaxPointCount(secondarySeries.GetInnerList());
				bool rangeFound = false;
				double dataMin;
				double dataMax;
				// For compatible groups, one range spans both groups and is computed against the
				// visible axis. It is stored in ylo and ylp, with ylm set and yln naming the
				// shared axis. Otherwise only the primary group's range is computed, and ylm is
				// not set here.
				if (AreSeriesCompatible(area, primarySeries.GetInnerList(), secondarySeries.GetInnerList()))
				{
					Axis sharedAxis = GetVisibleAxis(area);
					rangeFound = ComputeAxisRange(primarySeries.GetInnerList(), secondarySeries.GetInnerList(), out dataMin, out dataMax, sharedAxis);
					area.ylo = dataMin;
					area.ylp = dataMax;
					area.ylm = true;
					area.yln = sharedAxis;
				}
				else
				{
					rangeFound = ComputeDataRange(primarySeries.GetInnerList(), out dataMin, out dataMax, area.GetPrimaryValueAxis());
				}
				// Copies of the range are kept for the ApplyAxisScale call on the rotated path
				// near the end.
				double savedMax = dataMax;
				double savedMin = dataMin;
				// The auto flags of the primary value axis are captured before any layout. If tick
				// labels later overflow, the re-layout restores exactly these settings before
				// recomputing.
				bool valueAutoMax = area.GetPrimaryValueAxis().imethod_7();
				bool valueAutoMin = area.GetPrimaryValueAxis().imethod_9();
				bool valueAutoMajor = area.GetPrimaryValueAxis().imethod_5();
				bool valueAutoMinor = area.GetPrimaryValueAxis().imethod_3();
				// With a shared range, only the axis named by yln is laid out from it, and its
				// scale is then copied onto it from GetPrimaryAxis. Without a shared range, the
				// primary value axis is laid out unless the first series is Pie or Doughnut.
				if (area.ylm)
				{
					if (area.yln == area.GetPrimaryValueAxis()) ApplyAxisLayout(context, area.GetPrimaryValueAxis(), dataMax, dataMin, rangeFound, area.GetPrimaryValueAxis().ynv, firstSeries.GetChartType(), rectangle, primaryRotated, primarySeries.SeriesAt(0)); else ApplyAxisLayout(context, area.GetSecondaryValueAxis(), dataMax, dataMin, rangeFound, area.GetSecondaryValueAxis().ynv, secondaryFirstSeries.GetChartType(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
					// When both sides are radar charts, each value axis is laid out again from its
					// own group's range, and each axis's scale state is saved.
					if (firstSeries.IsRadarType() && secondaryFirstSeries.IsRadarType())
					{
						double ownMin;
						double ownMax;
						bool ownRangeFound = ComputeDataRange(primarySeries.GetInnerList(), out ownMin, out ownMax, area.GetPrimaryValueAxis());
						ApplyAxisLayout(context, area.GetPrimaryValueAxis(), ownMax, ownMin, ownRangeFound, area.GetPrimaryValueAxis().ynv, firstSeries.GetChartType(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
						ownRangeFound = ComputeDataRange(secondarySeries.GetInnerList(), out ownMin, out ownMax, area.GetSecondaryValueAxis());
						ApplyAxisLayout(context, area.GetSecondaryValueAxis(), ownMax, ownMin, ownRangeFound, area.GetSecondaryValueAxis().ynv, secondaryFirstSeries.GetChartType(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
						SaveScaleState(area.GetPrimaryValueAxis());
						SaveScaleState(area.GetSecondaryValueAxis());
					}
					Axis primaryAxis = GetPrimaryAxis(area);
					CopyScaleSettings(primaryAxis, area.yln);
				}
				else if (firstSeries.GetChartType() != ChartType.Pie && firstSeries.GetChartType() != ChartType.Doughnut) ApplyAxisLayout(context, area.GetPrimaryValueAxis(), dataMax, dataMin, rangeFound, area.GetPrimaryValueAxis().ynv, firstSeries.GetChartType(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
				// The primary category axis auto flags are captured for the same
				// restore-and-recompute step and for the histogram auto-scale.
				bool categoryAutoMax = area.GetPrimaryCategoryAxis().imethod_7();
				bool categoryAutoMin = area.GetPrimaryCategoryAxis().imethod_9();
				bool categoryAutoMajor = area.GetPrimaryCategoryAxis().imethod_5();
				bool categoryAutoMinor = area.GetPrimaryCategoryAxis().imethod_3();
				new SeriesCollection(area);
				// When yoc is set, primary category labels are prepared from all series, not only
				// the primary group.
				if (area.GetPrimaryCategoryAxis().yoc) PrepareAxisLabels(context, area.GetPrimaryCategoryAxis(), area.GetPrimaryCategoryAxis().ynv, rectangle, firstSeries.GetChartType(), allSeries, primaryRotated); else PrepareAxisLabels(context, area.GetPrimaryCategoryAxis(), area.GetPrimaryCategoryAxis().ynv, rectangle, firstSeries.GetChartType(), primarySeries, primaryRotated);
				// Every shrink step below runs only while ChartMath.IsEmptyRectangle(rectangle) is false.
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetPrimaryValueAxis().IsVisible && !firstSeries.IsRadarType())
				{
					// Which side the tick labels sit on is resolved before measuring, so the space
					// is taken from the correct edge.
					ResolveTickLabelSide(area.GetPrimaryValueAxis(), area.GetPrimaryCategoryAxis(), primarySeries, area);
					Size valueLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.GetPrimaryValueAxis(), firstSeries, primaryRotated);
					ApplyYAxisLabelRotation(area.GetPrimaryValueAxis(), primaryRotated);
					SizeF valueLabelTitleLimit = default(SizeF);
					if (!primaryRotated)
					{
						valueLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						valueLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					// The display unit label is measured against initialRect, not against the
					// rectangle as shrunk so far.
					Size valueLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.GetPrimaryValueAxis().GetDisplayUnit(), valueLabelTitleLimit, initialRect);
					// AdjustPlotRectForLabels takes the rectangle by ref and removes the tick
					// label and display unit space.
					AdjustPlotRectForLabels(area, context, area.GetPrimaryValueAxis(), valueLabelSize, valueLabelTitleSize, ref rectangle, primaryRotated);
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && !ticksRemoved && area.GetPrimaryCategoryAxis().IsVisible && !firstSeries.IsRadarType())
				{
					ResolveTickLabelSide(area.GetPrimaryCategoryAxis(), area.GetPrimaryValueAxis(), primarySeries, area);
					bool labelsTooTall = false;
					// A plot height of 15 or less, or no taller than one tick label line, counts
					// as too short.
					if (rectangle.Height <= 15 || rectangle.Height <= area.GetPrimaryCategoryAxis().TickLabels.Font.Height)
					{
						labelsTooTall = true;
					}
					Rectangle labelRect = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					if (labelsTooTall)
					{
						// For measuring only, the label rectangle gets two extra font heights. For
						// example, height 12 with a 14-pixel font measures in 40. The plot
						// rectangle is then left unshrunk for this axis.
						labelRect.Height += 2 * area.GetPrimaryCategoryAxis().TickLabels.Font.Height;
					}
					Size categoryLabelSize = AxisLabelLayout.MeasureLabels(context, area.GetPrimaryCategoryAxis(), labelRect, primaryPointCount, primaryRotated, firstSeries);
					// The gap is label offset plus major and minor tick lengths, rounded by adding
					// 0.5 and truncating. For example, 3.2 + 5 + 2 = 10.2 gives 10.
					int categoryGap = (int)(area.GetPrimaryCategoryAxis().GetTickLabelStyle().GetOffsetPixels() + area.GetPrimaryCategoryAxis().GetMajorTickLength() + area.GetPrimaryCategoryAxis().GetMinorTickLength() + 0.5);
					if (area.GetSeriesCollection().GetGroupLists() != null)
					{
						// Each category group level adds one more gap. With two level arrays, a
						// gap of 10 becomes 10 + 10*2 = 30.
						categoryGap += categoryGap * area.GetSeriesCollection().GetGroupLists().Length;
					}
					// Scatter and bubble charts carry a display unit label on the category axis,
					// and its height is added to the gap.
					if (firstSeries.GetChartType() == ChartType.Scatter || firstSeries.GetChartType() == ChartType.Bubble)
					{
						ApplyYAxisLabelRotation(area.GetPrimaryCategoryAxis(), primaryRotated);
						SizeF categoryLabelTitleLimit = default(SizeF);
						if (primaryRotated)
						{
							categoryLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
						}
						else
						{
							categoryLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
						}
						Size categoryLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.GetPrimaryCategoryAxis().GetDisplayUnit(), categoryLabelTitleLimit, initialRect);
						categoryGap += categoryLabelTitleSize.Height;
					}
					if (!labelsTooTall)
					{
						AdjustPlotRectForLabelsWithGap(area, context, area.GetPrimaryCategoryAxis(), categoryLabelSize, categoryGap, ref rectangle, primaryRotated);
					}
				}
				// Everything for the secondary axes runs only when at least one secondary series
				// exists.
				if (secondarySeries.Count > 0)
				{
					// The secondary value axis is laid out from its own range only when no shared
					// range was computed above.
					if (!area.ylm)
					{
						double secondaryMin;
						double secondaryMax;
						bool secondaryRangeFound = ComputeDataRange(secondarySeries.GetInnerList(), out secondaryMin, out secondaryMax, area.GetSecondaryValueAxis());
						ApplyAxisLayout(context, area.GetSecondaryValueAxis(), secondaryMax, secondaryMin, secondaryRangeFound, area.GetSecondaryValueAxis().ynv, secondaryFirstSeries.GetChartType(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
					}
					ExtendAxisScale(area.GetSecondaryValueAxis(), secondarySeries);
					// When yoc is set, the secondary category axis copies the primary one's labels
					// and scale values instead of preparing its own.
					if (area.GetPrimaryCategoryAxis().yoc)
					{
						area.GetSecondaryCategoryAxis().ynv = area.GetPrimaryCategoryAxis().ynv;
						area.GetSecondaryCategoryAxis().MaxValue = area.GetPrimaryCategoryAxis().MaxValue;
						area.GetSecondaryCategoryAxis().MinValue = area.GetPrimaryCategoryAxis().MinValue;
						area.GetSecondaryCategoryAxis().MajorUnit = area.GetPrimaryCategoryAxis().MajorUnit;
						area.GetSecondaryCategoryAxis().MinorUnit = area.GetPrimaryCategoryAxis().MinorUnit;
					}
					else
					{
						PrepareAxisLabels(context, area.GetSecondaryCategoryAxis(), area.GetSecondaryCategoryAxis().ynv, rectangle, secondaryFirstSeries.GetChartType(), secondarySeries, secondaryRotated);
					}
					ExtendAxisScale(area.GetSecondaryCategoryAxis(), secondarySeries);
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetSecondaryValueAxis().IsVisible && !secondaryFirstSeries.IsRadarType())
					{
						ResolveTickLabelSide(area.GetSecondaryValueAxis(), area.GetSecondaryCategoryAxis(), secondarySeries, area);
						Size secondaryValueLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.GetSecondaryValueAxis(), secondaryFirstSeries, secondaryRotated);
						ApplyYAxisLabelRotation(area.GetSecondaryValueAxis(), secondaryRotated);
						SizeF secondaryValueLabelTitleLimit = default(SizeF);
						if (!secondaryRotated)
						{
							secondaryValueLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
						}
						else
						{
							secondaryValueLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
						}
						Size secondaryValueLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.GetSecondaryValueAxis().GetDisplayUnit(), secondaryValueLabelTitleLimit, initialRect);
						// A secondary label side equal to the primary axis in the same direction
						// is reset to 0 unless it is 3. The comparison is with the primary value
						// axis on equal rotation, and with the primary category axis otherwise.
						if (primaryRotated == secondaryRotated)
						{
							if (area.GetSecondaryValueAxis().ynw != 3 && area.GetSecondaryValueAxis().ynw == area.GetPrimaryValueAxis().ynw)
							{
								area.GetSecondaryValueAxis().ynw = 0;
							}
						}
						else if (area.GetSecondaryValueAxis().ynw != 3 && area.GetSecondaryValueAxis().ynw == area.GetPrimaryCategoryAxis().ynw)
						{
							area.GetSecondaryValueAxis().ynw = 0;
						}
						AdjustPlotRectForLabels(area, context, area.GetSecondaryValueAxis(), secondaryValueLabelSize, secondaryValueLabelTitleSize, ref rectangle, secondaryRotated);
					}
					if (!ChartMath.IsEmptyRectangle(rectangle) && !ticksRemoved && area.GetSecondaryCategoryAxis().IsVisible && !secondaryFirstSeries.IsRadarType())
					{
						ResolveTickLabelSide(area.GetSecondaryCategoryAxis(), area.GetSecondaryValueAxis(), secondarySeries, area);
						// Unlike the primary category axis, no too-short check applies here. The
						// labels are measured against the current rectangle as it is.
						Size secondaryCategoryLabelSize = AxisLabelLayout.MeasureLabels(context, area.GetSecondaryCategoryAxis(), rectangle, secondaryPointCount, secondaryRotated, secondaryFirstSeries);
						int secondaryCategoryGap = (int)(area.GetSecondaryCategoryAxis().GetTickLabelStyle().GetOffsetPixels() + area.GetSecondaryCategoryAxis().GetMajorTickLength() + area.GetSecondaryCategoryAxis().GetMinorTickLength() + 0.5);
						if (secondaryFirstSeries.GetChartType() == ChartType.Scatter || secondaryFirstSeries.GetChartType() == ChartType.Bubble)
						{
							ApplyYAxisLabelRotation(area.GetSecondaryCategoryAxis(), secondaryRotated);
							SizeF secondaryCategoryLabelTitleLimit = default(SizeF);
							if (secondaryRotated)
							{
								secondaryCategoryLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
							}
							else
							{
								secondaryCategoryLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
							}
							Size secondaryCategoryLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.GetSecondaryCategoryAxis().GetDisplayUnit(), secondaryCategoryLabelTitleLimit, initialRect);
							secondaryCategoryGap += secondaryCategoryLabelTitleSize.Height;
						}
						// This is the same ynw rule as for the secondary value axis, with the
						// category and value roles swapped for the comparison.
						if (primaryRotated == secondaryRotated)
						{
							if (area.GetSecondaryCategoryAxis().ynw != 3 && area.GetSecondaryCategoryAxis().ynw == area.GetPrimaryCategoryAxis().ynw)
							{
								area.GetSecondaryCategoryAxis().ynw = 0;
							}
						}
						else if (area.GetSecondaryCategoryAxis().ynw != 3 && area.GetSecondaryCategoryAxis().ynw == area.GetPrimaryValueAxis().ynw)
						{
							area.GetSecondaryCategoryAxis().ynw = 0;
						}
						AdjustPlotRectForLabelsWithGap(area, context, area.GetSecondaryCategoryAxis(), secondaryCategoryLabelSize, secondaryCategoryGap, ref rectangle, secondaryRotated);
					}
				}
				// The margins filled in by SetLabelMargins (ynt and ynu) are enforced against
				// initialRect. If the rectangle has not already moved in by at least the margin,
				// it is moved further. For example, unrotated with end margin 8 and a top gap of
				// 3, the rectangle moves down by 5 and loses 5 in height.
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetPrimaryValueAxis().IsVisible && area.GetPrimaryValueAxis().TickLabelPosition != TickLabelPosition.None && !firstSeries.IsRadarType())
				{
					bool valueLabelsTooTall = false;
					if (rectangle.Height <= 15 || rectangle.Height <= area.GetPrimaryValueAxis().TickLabels.Font.Height)
					{
						valueLabelsTooTall = true;
					}
					if (!valueLabelsTooTall)
					{
						AxisLabelLayout.SetLabelMargins(context, area.GetPrimaryValueAxis(), firstSeries, primaryRotated);
						float startMargin = area.GetPrimaryValueAxis().ynt;
						float endMargin = area.GetPrimaryValueAxis().ynu;
						if (!primaryRotated)
						{
							if (rectangle.Y - initialRect.Y < endMargin)
							{
								int topOverflow = (int)(endMargin - ((float)rectangle.Y - (float)initialRect.Y));
								rectangle.Y += topOverflow;
								rectangle.Height -= topOverflow;
							}
							if (initialRect.Bottom - rectangle.Bottom < startMargin)
							{
								// Only the shortfall is removed. For example, start margin 6 with
								// 10 pixels already between the bottoms changes nothing.
								int bottomOverflow = (int)(startMargin - ((float)initialRect.Bottom - (float)rectangle.Bottom));
								rectangle.Height -= bottomOverflow;
							}
						}
						else
						{
							// When rotated, the start margin applies to the left edge and the end
							// margin to the right.
							if (rectangle.X - initialRect.X < startMargin)
							{
								int leftOverflow = (int)(startMargin - ((float)rectangle.X - (float)initialRect.X));
								rectangle.X += leftOverflow;
								rectangle.Width -= leftOverflow;
							}
							if (initialRect.Right - rectangle.Right < endMargin)
							{
								int rightOverflow = (int)(endMargin - ((float)initialRect.Right - (float)rectangle.Right));
								rectangle.Width -= rightOverflow;
							}
						}
					}
				}
				// The category margins use whatever ynt and ynu the axis already holds, since no
				// SetLabelMargins call is made here. They apply only when either is positive, and
				// their edges are the opposite of the value axis's for the same rotation.
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetPrimaryCategoryAxis().IsVisible && area.GetPrimaryCategoryAxis().TickLabelPosition != TickLabelPosition.None && !firstSeries.IsRadarType())
				{
					if (area.GetPrimaryCategoryAxis().ynt > 0f || area.GetPrimaryCategoryAxis().ynu > 0f)
					{
						float categoryStartMargin = area.GetPrimaryCategoryAxis().ynt;
						float categoryEndMargin = area.GetPrimaryCategoryAxis().ynu;
						if (primaryRotated)
						{
							if (rectangle.Y - initialRect.Y < categoryEndMargin)
							{
								int topOverflow = (int)(categoryEndMargin - ((float)rectangle.Y - (float)initialRect.Y));
								rectangle.Y += topOverflow;
								rectangle.Height -= topOverflow;
							}
							if (initialRect.Bottom - rectangle.Bottom < categoryStartMargin)
							{
								int bottomOverflow = (int)(categoryStartMargin - ((float)initialRect.Bottom - (float)rectangle.Bottom));
								rectangle.Height -= bottomOverflow;
							}
						}
						else
						{
							if (rectangle.X - initialRect.X < categoryStartMargin)
							{
								int leftOverflow = (int)(categoryStartMargin - ((float)rectangle.X - (float)initialRect.X));
								rectangle.X += leftOverflow;
								rectangle.Width -= leftOverflow;
							}
							if (initialRect.Right - rectangle.Right < categoryEndMargin)
							{
								int rightOverflow = (int)(categoryEndMargin - ((float)initialRect.Right - (float)rectangle.Right));
								rectangle.Width -= rightOverflow;
							}
						}
					}
				}
				if (secondarySeries.Count > 0)
				{
					// For the secondary value axis, half of ynp is kept free on each side when
					// rotated, and half of ynq on top and bottom otherwise. For example, ynq 14
					// keeps 7 pixels at each end.
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetSecondaryValueAxis().IsVisible && area.GetSecondaryValueAxis().TickLabelPosition != TickLabelPosition.None && !secondaryFirstSeries.IsRadarType())
					{
						if (secondaryRotated)
						{
							float halfWidth = (float)area.GetSecondaryValueAxis().ynp / 2f;
							if (rectangle.X - initialRect.X < halfWidth)
							{
								int leftOverflow = (int)(halfWidth - ((float)rectangle.X - (float)initialRect.X));
								rectangle.X += leftOverflow;
								rectangle.Width -= leftOverflow;
							}
							if (initialRect.Right - rectangle.Right < halfWidth)
							{
								int rightOverflow = (int)(halfWidth - ((float)initialRect.Right - (float)rectangle.Right));
								rectangle.Width -= rightOverflow;
							}
						}
						else
						{
							float halfHeight = (float)area.GetSecondaryValueAxis().ynq / 2f;
							if (rectangle.Y - initialRect.Y < halfHeight)
							{
								int topOverflow = (int)(halfHeight - ((float)rectangle.Y - (float)initialRect.Y));
								rectangle.Y += topOverflow;
								rectangle.Height -= topOverflow;
							}
							if (initialRect.Bottom - rectangle.Bottom < halfHeight)
							{
								int bottomOverflow = (int)(halfHeight - ((float)initialRect.Bottom - (float)rectangle.Bottom));
								rectangle.Height -= bottomOverflow;
							}
						}
					}
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetSecondaryCategoryAxis().IsVisible && area.GetSecondaryCategoryAxis().TickLabelPosition != TickLabelPosition.None && !secondaryFirstSeries.IsRadarType())
					{
						// The secondary category axis is checked only when ynt or ynu is positive,
						// but the space kept is half of ynq or ynp, with edges swapped relative to
						// the secondary value axis.
						if (area.GetSecondaryCategoryAxis().ynt > 0f || area.GetSecondaryCategoryAxis().ynu > 0f)
						{
							if (secondaryRotated)
							{
								float halfHeight = (float)area.GetSecondaryCategoryAxis().ynq / 2f;
								if (rectangle.Y - initialRect.Y < halfHeight)
								{
									int topOverflow = (int)(halfHeight - ((float)rectangle.Y - (float)initialRect.Y));
									rectangle.Y += topOverflow;
									rectangle.Height -= topOverflow;
								}
								if (initialRect.Bottom - rectangle.Bottom < halfHeight)
								{
									int bottomOverflow = (int)(halfHeight - ((float)initialRect.Bottom - (float)rectangle.Bottom));
									rectangle.Height -= bottomOverflow;
								}
							}
							else
							{
								float halfWidth = (float)area.GetSecondaryCategoryAxis().ynp / 2f;
								if (rectangle.X - initialRect.X < halfWidth)
								{
									int leftOverflow = (int)(halfWidth - ((float)rectangle.X - (float)initialRect.X));
									rectangle.X += leftOverflow;
									rectangle.Width -= leftOverflow;
								}
								if (initialRect.Right - rectangle.Right < halfWidth)
								{
									int rightOverflow = (int)(halfWidth - ((float)initialRect.Right - (float)rectangle.Right));
									rectangle.Width -= rightOverflow;
								}
							}
						}
					}
				}
				// The inner plot is recorded before ArrangeAxisLabels. That call takes the
				// rectangle by ref, and only the plot area's yqb receives the rectangle as it
				// stands after that call.
				area.SetInnerPlot(new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height));
				if (!ChartMath.IsEmptyRectangle(rectangle))
				{
					ArrangeAxisLabels(context, area, firstSeries, secondaryFirstSeries, ref rectangle);
				}
				area.GetPlotArea().yqb = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				// The legend and axis titles are aligned to the rectangle as it stands after label
				// arrangement.
				LegendLayout.AlignLegendArea(area.GetLegend(), rectangle);
				if (area.GetPrimaryCategoryAxis().GetTitle().HasText())
				{
					CenterOnAxis(area.GetPrimaryCategoryAxis(), primaryRotated);
				}
				if (area.GetPrimaryValueAxis().GetTitle().HasText())
				{
					CenterOnAxis(area.GetPrimaryValueAxis(), primaryRotated);
				}
				if (area.GetSecondaryCategoryAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					CenterOnAxis(area.GetSecondaryCategoryAxis(), secondaryRotated);
				}
				if (area.GetSecondaryValueAxis().GetTitle().HasText() && secondarySeries.Count > 0)
				{
					CenterOnAxis(area.GetSecondaryValueAxis(), secondaryRotated);
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.GetPrimaryValueAxis().IsVisible && !firstSeries.IsRadarType())
				{
					// The value axis is laid out again if its labels do not fit: the labels need
					// more than the available length (width when rotated, height otherwise), and
					// there are more than the minimum number of labels. The minimum is 3, or 2 on
					// a short plot. For example, 5 labels needing 260 pixels in a 200-pixel height
					// trigger a re-layout.
					int labelExtent = MeasureLabelExtent(context, area.GetPrimaryValueAxis(), primaryRotated, firstSeries, rectangle);
					int available = 0;
					if (primaryRotated)
					{
						available = rectangle.Width;
					}
					else
					{
						available = rectangle.Height;
					}
					bool plotTooShort = false;
					if (rectangle.Height <= 15 || rectangle.Height <= area.GetPrimaryValueAxis().TickLabels.Font.Height)
					{
						plotTooShort = true;
					}
					int minLabelCount = 3;
					if (plotTooShort)
					{
						minLabelCount = 2;
					}
					if (valueAutoMax && area.GetPrimaryValueAxis().ynv.Count > minLabelCount && labelExtent > available && available != 0)
					{
						// The labels are cleared and the auto flags restored to their values from
						// before any layout. The axis is then recomputed for the final rectangle
						// with the original data range.
						double maxValue = area.ValueAxis.MaxValue;
						area.GetPrimaryValueAxis().ynv.Clear();
						area.GetPrimaryValueAxis().imethod_8(valueAutoMax);
						area.GetPrimaryValueAxis().imethod_10(valueAutoMin);
						area.GetPrimaryValueAxis().imethod_6(valueAutoMajor);
						area.GetPrimaryValueAxis().imethod_4(valueAutoMinor);
						ApplyAxisLayout(context, area.GetPrimaryValueAxis(), dataMax, dataMin, rangeFound, area.GetPrimaryValueAxis().ynv, firstSeries.GetChartType(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
						// Labels are measured again only when the new maximum exceeds the previous
						// one.
						if (area.GetPrimaryValueAxis().MaxValue > maxValue)
						{
							AxisLabelLayout.MeasureTickLabels(context, area.GetPrimaryValueAxis(), firstSeries, primaryRotated);
						}
					}
				}
				// For an automatic plot area with a scatter primary series, the category axis gets
				// the same overflow re-layout, with a fixed minimum of 3 labels.
				if (area.GetPlotArea().imethod_3())
				{
					if (area.GetPrimaryCategoryAxis().IsVisible && firstSeries.GetChartType() == ChartType.Scatter)
					{
						int categoryExtent = MeasureLabelExtent(context, area.GetPrimaryCategoryAxis(), true, firstSeries, rectangle);
						int categoryAvailable = 0;
						if (primaryRotated)
						{
							categoryAvailable = rectangle.Width;
						}
						else
						{
							categoryAvailable = rectangle.Height;
						}
						if (categoryAutoMax && area.GetPrimaryCategoryAxis().ynv.Count > 3 && categoryExtent > categoryAvailable && categoryAvailable != 0)
						{
							area.GetPrimaryCategoryAxis().ynv.Clear();
							area.GetPrimaryCategoryAxis().imethod_8(categoryAutoMax);
							area.GetPrimaryCategoryAxis().imethod_10(categoryAutoMin);
							area.GetPrimaryCategoryAxis().imethod_6(categoryAutoMajor);
							area.GetPrimaryCategoryAxis().imethod_4(categoryAutoMinor);
							PrepareAxisLabels(context, area.GetPrimaryCategoryAxis(), area.GetPrimaryCategoryAxis().ynv, rectangle, firstSeries.GetChartType(), primarySeries, primaryRotated);
						}
					}
				}
				// On a rotated primary side with an automatic maximum, the value scale is
				// recomputed from the saved range against the final plot width.
				if (!ChartMath.IsEmptyRectangle(rectangle))
				{
					if (primaryRotated)
					{
						if (valueAutoMax)
						{
							ApplyAxisScale(area.GetPrimaryValueAxis(), savedMax, savedMin, area.Type, rectangle.Width, primaryRotated, allSeries.SeriesAt(0), valueAutoMajor, valueAutoMinor, valueAutoMax);
						}
					}
				}
				// Histogram area types auto-scale both axes over all series, using all eight auto
				// flags captured before any layout.
				if (!ChartMath.IsEmptyRectangle(rectangle) && IsHistogramType(area.Type))
				{
					BubbleChartRenderer.AutoScaleAxes(context, allSeries, rectangle, allSeries.MaxPointCount(), categoryAutoMax, categoryAutoMin, categoryAutoMajor, categoryAutoMinor, valueAutoMax, valueAutoMin, valueAutoMajor, valueAutoMinor);
				}
				// After UpdateDrawBounds, the rectangle is read back from DrawBounds, and all axis end points below
				// are placed from it.
				area.GetPlotArea().UpdateDrawBounds();
				rectangle = area.GetPlotArea().DrawBounds;
				// The crossing positions are computed along both the X and Y extents of the draw
				// bounds. Only the primary results are kept, and they place every axis origin
				// below, including the secondary ones.
				float valueCrossX = ComputeValueCrossPosition(area.GetPrimaryValueAxis(), rectangle.X, rectangle.Width, primaryRotated);
				ComputeValueCrossPosition(area.GetSecondaryValueAxis(), rectangle.X, rectangle.Width, secondaryRotated);
				float valueCrossY = ComputeValueCrossPosition(area.GetPrimaryValueAxis(), rectangle.Y, rectangle.Height, primaryRotated);
				ComputeValueCrossPosition(area.GetSecondaryValueAxis(), rectangle.Y, rectangle.Height, secondaryRotated);
				float categoryCrossY = ComputeCategoryCrossPosition(area.GetPrimaryCategoryAxis(), rectangle.Y, rectangle.Height, primaryRotated, primarySeries);
				ComputeCategoryCrossPosition(area.GetSecondaryCategoryAxis(), rectangle.Y, rectangle.Height, secondaryRotated, secondarySeries);
				float categoryCrossX = 0f;
				// For scatter and bubble charts, the category axis is numeric. Its crossing is
				// computed as a value axis with the rotation flag inverted.
				if (firstSeries.GetChartType() == ChartType.Bubble || firstSeries.GetChartType() == ChartType.Scatter)
				{
					categoryCrossX = ComputeValueCrossPosition(area.GetPrimaryCategoryAxis(), rectangle.X, rectangle.Width, !primaryRotated);
				}
				else
				{
					categoryCrossX = ComputeCategoryCrossPosition(area.GetPrimaryCategoryAxis(), rectangle.X, rectangle.Width, primaryRotated, primarySeries);
				}
				if (secondaryFirstSeries.GetChartType() == ChartType.Bubble || secondaryFirstSeries.GetChartType() == ChartType.Scatter)
				{
					ComputeValueCrossPosition(area.GetSecondaryCategoryAxis(), rectangle.X, rectangle.Width, !secondaryRotated);
				}
				else
				{
					ComputeCategoryCrossPosition(area.GetSecondaryCategoryAxis(), rectangle.X, rectangle.Width, secondaryRotated, secondarySeries);
				}
				// When rotated, the category axis runs vertically at valueCrossX; otherwise it
				// runs horizontally at valueCrossY. A reversed plot order swaps which end gets the
				// labels and which gets the title.
				if (primaryRotated)
				{
					PointF start = new PointF(valueCrossX, (float)rectangle.Y);
					PointF end = new PointF(valueCrossX, (float)rectangle.Bottom);
					if (area.GetPrimaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryCategoryAxis().SetLabelOrigin(start);
						area.GetPrimaryCategoryAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetPrimaryCategoryAxis().SetLabelOrigin(end);
						area.GetPrimaryCategoryAxis().SetTitleOrigin(start);
					}
				}
				else
				{
					PointF start = new PointF((float)rectangle.X, valueCrossY);
					PointF end = new PointF((float)rectangle.Right, valueCrossY);
					if (!area.GetPrimaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryCategoryAxis().SetLabelOrigin(start);
						area.GetPrimaryCategoryAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetPrimaryCategoryAxis().SetLabelOrigin(end);
						area.GetPrimaryCategoryAxis().SetTitleOrigin(start);
					}
				}
				// The secondary category axis uses the primary crossing coordinates and differs
				// only in its own rotation and reversal.
				if (secondaryRotated)
				{
					PointF start = new PointF(valueCrossX, (float)rectangle.Y);
					PointF end = new PointF(valueCrossX, (float)rectangle.Bottom);
					if (area.GetSecondaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetSecondaryCategoryAxis().SetLabelOrigin(start);
						area.GetSecondaryCategoryAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetSecondaryCategoryAxis().SetLabelOrigin(end);
						area.GetSecondaryCategoryAxis().SetTitleOrigin(start);
					}
				}
				else
				{
					PointF start = new PointF((float)rectangle.X, valueCrossY);
					PointF end = new PointF((float)rectangle.Right, valueCrossY);
					if (!area.GetSecondaryCategoryAxis().IsPlotOrderReversed)
					{
						area.GetSecondaryCategoryAxis().SetLabelOrigin(start);
						area.GetSecondaryCategoryAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetSecondaryCategoryAxis().SetLabelOrigin(end);
						area.GetSecondaryCategoryAxis().SetTitleOrigin(start);
					}
				}
				// When rotated, the value axis runs horizontally at categoryCrossY; otherwise it
				// runs vertically at categoryCrossX. The end choice is the mirror of the category
				// axis's.
				if (primaryRotated)
				{
					PointF start = new PointF((float)rectangle.X, categoryCrossY);
					PointF end = new PointF((float)rectangle.Right, categoryCrossY);
					if (!area.GetPrimaryValueAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryValueAxis().SetLabelOrigin(start);
						area.GetPrimaryValueAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetPrimaryValueAxis().SetLabelOrigin(end);
						area.GetPrimaryValueAxis().SetTitleOrigin(start);
					}
				}
				else
				{
					PointF start = new PointF(categoryCrossX, (float)rectangle.Y);
					PointF end = new PointF(categoryCrossX, (float)rectangle.Bottom);
					if (area.GetPrimaryValueAxis().IsPlotOrderReversed)
					{
						area.GetPrimaryValueAxis().SetLabelOrigin(start);
						area.GetPrimaryValueAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetPrimaryValueAxis().SetLabelOrigin(end);
						area.GetPrimaryValueAxis().SetTitleOrigin(start);
					}
				}
				// The secondary value axis also uses the primary category crossing coordinates.
				if (secondaryRotated)
				{
					PointF start = new PointF((float)rectangle.X, categoryCrossY);
					PointF end = new PointF((float)rectangle.Right, categoryCrossY);
					if (!area.GetSecondaryValueAxis().IsPlotOrderReversed)
					{
						area.GetSecondaryValueAxis().SetLabelOrigin(start);
						area.GetSecondaryValueAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetSecondaryValueAxis().SetLabelOrigin(end);
						area.GetSecondaryValueAxis().SetTitleOrigin(start);
					}
				}
				else
				{
					PointF start = new PointF(categoryCrossX, (float)rectangle.Y);
					PointF end = new PointF(categoryCrossX, (float)rectangle.Bottom);
					if (area.GetSecondaryValueAxis().IsPlotOrderReversed)
					{
						area.GetSecondaryValueAxis().SetLabelOrigin(start);
						area.GetSecondaryValueAxis().SetTitleOrigin(end);
					}
					else
					{
						area.GetSecondaryValueAxis().SetLabelOrigin(end);
						area.GetSecondaryValueAxis().SetTitleOrigin(start);
					}
				}
				// Tick mark positions are set only after every origin is known, and ylq is set
				// last, once the whole layout has completed.
				SetAllTickMarkPositions(area);
				area.ylq = true;
			}
		}
	}
}
