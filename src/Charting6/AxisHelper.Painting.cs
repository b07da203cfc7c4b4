/*
 * Paints one chart area in a fixed layering order and prepares its series and axes beforehand.
 * PaintChart splits the series into primary and secondary axis groups and lets the first series of
 * each group decide every type-dependent choice for that group's axes. It then computes where the
 * axes cross, and draws grid lines, series, error bars, trendlines, labels and markers, titles,
 * axis labels, the data table, the legend and the border, with later steps painting over earlier
 * ones. CheckSeriesCompatibility, NormalizeSeriesTypes, ApplyDisplayRules and
 * ConfigureAxisPlacement change the area and its series in place, so what PaintChart draws depends
 * on them having run first. The render context's text rendering hint is captured once, switched to
 * anti-aliasing around text steps, and put back after each of them.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Charting6
{
	using ChartMath = cok;
	internal partial struct AxisHelper
	{
		/// <summary>
		/// Draws everything for the area, or nothing at all: the feature-flag test and the
		/// empty-data test both return before the frame border is drawn. Every computed cross
		/// position and point count is kept in a local and reused by the later passes, so their
		/// order matters. Grid lines come before series, series before their labels, and the border
		/// comes last.
		/// </summary>
		internal static void PaintChart(
			ChartModel2.ChartArea area)
		{
			// The whole paint is skipped unless flag 9808 is enabled.
			if (!Config2.FeatureFlags.IsEnabled(9808))
			{
				return;
			}
			// Initialization runs lazily on the first paint of an area, before the render context
			// and series are read below.
			if (!area.isInitialized)
			{
				InitializeArea(
					area);
			}
			// The hint in force before any anti-aliasing change is saved here. Each anti-alias
			// step below restores exactly this value, not whatever an earlier step left behind.
			System.Drawing.Text.TextRenderingHint previousHint = area.GetRenderContext().GetTextRenderingHint();
			// Trendline fits are recomputed before anything is drawn, so the trendline and
			// trendline-label passes further down draw from current data.
			Charting.Trendlines.TrendlineRenderer.UpdateTrendlineFits(
				area);
			Graphics2.RenderContext context = area.GetRenderContext();
			SeriesList.SeriesCollection allSeries = area.GetSeries();
			// An area with series but no points, where the largest point list has zero entries, is
			// treated like an area with no series: nothing is painted.
			if ((area.GetSeries().Count != 0)
				&& (GetMaxPointCount(
				area.GetSeries().GetPointLists()) != 0))
			{
				SeriesList.SeriesCollection primarySeries = new SeriesList.SeriesCollection(
					area);
				SeriesList.SeriesCollection secondarySeries = new SeriesList.SeriesCollection(
					area);
				// Any series whose axis group is not PrimaryAxes goes to the secondary list, so
				// the two lists together hold every series exactly once.
				foreach (SeriesModel.Series2 series in allSeries)
				{
					if (series.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
					{
						primarySeries.Add(
							series);
					}
					else
					{
						secondarySeries.Add(
							series);
					}
				}
				// The first primary series stands in for the whole primary group. Its chart type
				// picks the grid style, the cross-position method and the axis-label style for the
				// primary axes.
				SeriesModel.Series2 primaryFirst = primarySeries.GetSeries(
					0);
				SeriesModel.Series2 secondaryFirst = new SeriesModel.Series2(
					area,
					null,
					Stacking.ChartType.Column);
				if (secondarySeries.Count > 0)
				{
					secondaryFirst = (SeriesModel.Series2)(secondarySeries[0]);
				}
				bool primaryIsMarkerType = IsMarkerSeriesType(
					primaryFirst.GetChartType());
				bool secondaryIsMarkerType = IsMarkerSeriesType(
					secondaryFirst.GetChartType());
				int primaryPointCount = GetMaxPointCount(
					primarySeries.GetPointLists());
				int secondaryPointCount = GetMaxPointCount(
					secondarySeries.GetPointLists());
				// The collapsed state is read before the layout update. When the plot area is
				// collapsed, the series pass stops at once, but grid lines, error bars,
				// trendlines, axes, the legend and the border are still drawn.
				bool skipSeries = area.GetPlotArea().IsCollapsed();
				area.GetPlotArea().UpdateLayout();
				// Rectangle is a value type, so plotRect is a snapshot of the bounds just laid
				// out, and every drawing call below shares this same rectangle.
				System.Drawing.Rectangle plotRect = area.GetPlotArea().bounds;
				// Cross positions come in pairs per axis, along X with the plot's X and Width and
				// along Y with its Y and Height. The series and label code later picks whichever
				// direction its orientation needs.
				float primaryValueCrossX = CalculateCrossPosition(
					area.GetValueAxis(),
					plotRect.X,
					plotRect.Width,
					primaryIsMarkerType);
				double primaryCrossAt = area.GetValueAxis().CrossAt;
				float secondaryValueCrossX = CalculateCrossPosition(
					area.GetSecondaryValueAxis(),
					plotRect.X,
					plotRect.Width,
					secondaryIsMarkerType);
				double secondaryCrossAt = area.GetSecondaryValueAxis().CrossAt;
				float primaryValueCrossY = CalculateCrossPosition(
					area.GetValueAxis(),
					plotRect.Y,
					plotRect.Height,
					primaryIsMarkerType);
				float secondaryValueCrossY = CalculateCrossPosition(
					area.GetSecondaryValueAxis(),
					plotRect.Y,
					plotRect.Height,
					secondaryIsMarkerType);
				// Category crosses also receive the group's series list, which
				// CalculateCrossPosition does not take.
				float primaryCategoryCrossY = CalculateCategoryCrossPosition(
					area.GetCategoryAxis(),
					plotRect.Y,
					plotRect.Height,
					primaryIsMarkerType,
					primarySeries);
				float secondaryCategoryCrossY = CalculateCategoryCrossPosition(
					area.GetSecondaryCategoryAxis(),
					plotRect.Y,
					plotRect.Height,
					secondaryIsMarkerType,
					secondarySeries);
				float primaryCategoryCrossX = 0f;
				float secondaryCategoryCrossX = 0f;
				// Scatter and bubble groups compute the category cross with the same method as the
				// value axes, passing the negated marker flag. All other types use the
				// category-specific calculation with the group's series.
				if (primaryFirst.GetChartType() != Stacking.ChartType.Bubble)
				{
					if (primaryFirst.GetChartType() != Stacking.ChartType.Scatter)
					{
						primaryCategoryCrossX = CalculateCategoryCrossPosition(
							area.GetCategoryAxis(),
							plotRect.X,
							plotRect.Width,
							primaryIsMarkerType,
							primarySeries);
					}
					else
					{
						primaryCategoryCrossX = CalculateCrossPosition(
							area.GetCategoryAxis(),
							plotRect.X,
							plotRect.Width,
							!primaryIsMarkerType);
					}
				}
				else
				{
					primaryCategoryCrossX = CalculateCrossPosition(
						area.GetCategoryAxis(),
						plotRect.X,
						plotRect.Width,
						!primaryIsMarkerType);
				}
				if (secondaryFirst.GetChartType() != Stacking.ChartType.Bubble)
				{
					if (secondaryFirst.GetChartType() != Stacking.ChartType.Scatter)
					{
						secondaryCategoryCrossX = CalculateCategoryCrossPosition(
							area.GetSecondaryCategoryAxis(),
							plotRect.X,
							plotRect.Width,
							secondaryIsMarkerType,
							secondarySeries);
					}
					else
					{
						secondaryCategoryCrossX = CalculateCrossPosition(
							area.GetSecondaryCategoryAxis(),
							plotRect.X,
							plotRect.Width,
							!secondaryIsMarkerType);
					}
				}
				else
				{
					secondaryCategoryCrossX = CalculateCrossPosition(
						area.GetSecondaryCategoryAxis(),
						plotRect.X,
						plotRect.Width,
						!secondaryIsMarkerType);
				}
				// Radar and filled-radar groups get circular grid lines sized by the group's
				// maximum point count. Every other type draws separate category and value grid
				// lines, each told the representative series.
				if (primaryFirst.GetChartType() != Stacking.ChartType.Radar)
				{
					if (primaryFirst.GetChartType() != Stacking.ChartType.RadarFilled)
					{
						Charting22.AxisRenderer.DrawGridLines(
							context,
							area.GetCategoryAxis(),
							plotRect,
							primaryIsMarkerType,
							primaryFirst);
						Charting22.AxisRenderer.DrawGridLines(
							context,
							area.GetValueAxis(),
							plotRect,
							primaryIsMarkerType,
							primaryFirst);
					}
					else
					{
						Charting22.AxisRenderer.DrawCircularGridLines(
							context,
							area.GetValueAxis(),
							plotRect,
							primaryPointCount);
					}
				}
				else
				{
					Charting22.AxisRenderer.DrawCircularGridLines(
						context,
						area.GetValueAxis(),
						plotRect,
						primaryPointCount);
				}
				if (secondaryFirst.GetChartType() != Stacking.ChartType.Radar)
				{
					if (secondaryFirst.GetChartType() != Stacking.ChartType.RadarFilled)
					{
						Charting22.AxisRenderer.DrawGridLines(
							context,
							area.GetSecondaryCategoryAxis(),
							plotRect,
							secondaryIsMarkerType,
							secondaryFirst);
						Charting22.AxisRenderer.DrawGridLines(
							context,
							area.GetSecondaryValueAxis(),
							plotRect,
							secondaryIsMarkerType,
							secondaryFirst);
					}
					else
					{
						Charting22.AxisRenderer.DrawCircularGridLines(
							context,
							area.GetSecondaryValueAxis(),
							plotRect,
							secondaryPointCount);
					}
				}
				else
				{
					Charting22.AxisRenderer.DrawCircularGridLines(
						context,
						area.GetSecondaryValueAxis(),
						plotRect,
						secondaryPointCount);
				}
				// These locals are reassigned for each series from the primary or secondary values
				// computed above.
				int pointCount = 0;
				float crossX = 0;
				float crossY = 0;
				double crossAt = 0.0;
				// Series are visited in the collection's draw order, not insertion order, so a
				// later entry paints over an earlier one.
				IList orderedSeries = allSeries.GetDrawOrder();
				// Entries returned by the per-type layout calls are gathered across all series and
				// handed to four finishing calls after the error-bar and trendline passes. What
				// those calls draw therefore lands on top of every series.
				System.Collections.ArrayList barEntries = new ArrayList();
				System.Collections.ArrayList pointEntries = new ArrayList();
				System.Collections.ArrayList barLabels = new ArrayList();
				System.Collections.ArrayList radarPoints = new ArrayList();
				// Pie and doughnut series share one plot, so only the first one in draw order is
				// rendered.
				bool pieRendered = false;
				for (int i = 0; i < orderedSeries.Count; i++)
				{
					if (skipSeries)
					{
						break;
					}
					SeriesModel.Series2 current = (SeriesModel.Series2)(orderedSeries[i]);
					if (current.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
					{
						pointCount = primaryPointCount;
						crossX = primaryValueCrossX;
						crossAt = primaryCrossAt;
						crossY = primaryValueCrossY;
					}
					else
					{
						pointCount = secondaryPointCount;
						crossX = secondaryValueCrossX;
						crossAt = secondaryCrossAt;
						crossY = secondaryValueCrossY;
					}
					// With a shared value axis, the cross position and cross value come from
					// whichever value axis is the shared one, for every series whatever its own
					// group. The point count still follows the series' own group.
					if (area.useSharedValueAxis)
					{
						if (area.GetValueAxis() == area.sharedValueAxis)
						{
							crossX = primaryValueCrossX;
							crossAt = primaryCrossAt;
							crossY = primaryValueCrossY;
						}
						else
						{
							crossX = secondaryValueCrossX;
							crossAt = secondaryCrossAt;
							crossY = secondaryValueCrossY;
						}
					}
					// The first matching branch wins. Bar types use crossX because they lay out
					// horizontally, while column, line, area, scatter and bubble types use crossY.
					// The stacked and 100% variants receive no cross value.
					if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Column }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.ComputeBarEntries(
							context,
							current,
							plotRect,
							crossY,
							crossAt,
							pointCount);
						barEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.ColumnStacked }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.CalculateStackedColumnPoints(
							context,
							current,
							plotRect,
							pointCount);
						barEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.ColumnStacked100 }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.BuildColumnLayout(
							context,
							current,
							plotRect,
							pointCount);
						barEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Line, Stacking.ChartType.LineWithMarkers }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.CalculateColumnPoints(
							context,
							current,
							plotRect,
							crossY,
							crossAt,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.LineStacked, Stacking.ChartType.LineStackedWithMarkers }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.LayoutLines(
							context,
							current,
							plotRect,
							crossY,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.LineStacked100, Stacking.ChartType.LineStacked100WithMarkers }))
					{
						System.Collections.ArrayList entries = Charting16.SeriesLayout.BuildLineLayout(
							context,
							current,
							plotRect,
							crossY,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Bar }))
					{
						System.Collections.ArrayList entries = Charting17.BarLayout.LayoutClusteredBars(
							context,
							area,
							current,
							plotRect,
							crossX,
							crossAt,
							pointCount);
						barLabels.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.BarStacked }))
					{
						System.Collections.ArrayList entries = Charting17.BarLayout.LayoutStackedColumns(
							context,
							area,
							current,
							plotRect,
							pointCount);
						barLabels.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.BarStacked100 }))
					{
						System.Collections.ArrayList entries = Charting17.BarLayout.LayoutFullStackedBars(
							context,
							area,
							current,
							plotRect,
							pointCount);
						barLabels.AddRange(
							entries);
					}
					else if (current.IsBaseChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Scatter }))
					{
						System.Collections.ArrayList entries = App.Charting3.SeriesPointLayout.CalculateErrorBars(
							context,
							current,
							plotRect,
							crossY,
							crossAt,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Area }))
					{
						System.Collections.ArrayList entries = Charting15.SeriesRenderer.RenderLineSeries(
							context,
							area,
							current,
							plotRect,
							crossY,
							crossAt,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.AreaStacked }))
					{
						System.Collections.ArrayList entries = Charting15.SeriesRenderer.RenderStackedLineSeries(
							context,
							area,
							current,
							plotRect,
							crossY,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.AreaStacked100 }))
					{
						System.Collections.ArrayList entries = Charting15.SeriesRenderer.RenderPercentStackedLineSeries(
							context,
							area,
							current,
							plotRect,
							crossY,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
					else if (current.IsBaseChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Pie, Stacking.ChartType.Doughnut })
						&& !pieRendered)
					{
						Charting7.PieChartRenderer.RenderSeries(
							context,
							plotRect,
							current);
						pieRendered = true;
					}
					else if (current.IsBaseChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Radar, Stacking.ChartType.RadarFilled }))
					{
						System.Collections.ArrayList entries = Charting13.RadarChartHelper.BuildRadarPoints(
							context,
							current,
							plotRect,
							pointCount);
						radarPoints.AddRange(
							entries);
					}
					else if (current.IsChartType(
						new Stacking.ChartType[] { Stacking.ChartType.Bubble, Stacking.ChartType.Bubble3D }))
					{
						System.Collections.ArrayList entries = App.Charting5.ChartHelpers.BuildErrorBars(
							context,
							current,
							plotRect,
							crossY,
							crossAt,
							pointCount);
						pointEntries.AddRange(
							entries);
					}
				}
				// Error bars are drawn for every series, Y before X, even when the plot area is
				// collapsed, because this pass does not test skipSeries.
				for (int i = 0; i < orderedSeries.Count; i++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2)(orderedSeries[i]);
					ChartMath.MathHelper.DrawErrorBars(
						context,
						series.GetYErrorBars(),
						series.GetChartType(),
						plotRect);
					ChartMath.MathHelper.DrawErrorBars(
						context,
						series.GetXErrorBars(),
						series.GetChartType(),
						plotRect);
				}
				// Trendlines are drawn after all error bars. The cross values are chosen again per
				// axis group because the series pass may have stopped early or left the last
				// series' values behind.
				for (int i = 0; i < orderedSeries.Count; i++)
				{
					SeriesModel.Series2 series = (SeriesModel.Series2)(orderedSeries[i]);
					if (series.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
					{
						pointCount = primaryPointCount;
						crossX = primaryValueCrossX;
						crossAt = primaryCrossAt;
						crossY = primaryValueCrossY;
					}
					else
					{
						pointCount = secondaryPointCount;
						crossX = secondaryValueCrossX;
						crossAt = secondaryCrossAt;
						crossY = secondaryValueCrossY;
					}
					if (series.GetTrendlines().Count > 0)
					{
						switch (series.GetChartType())
						{
						// Horizontal bar types need the vertical trendline variant measured from
						// the X cross. Every other type measures from the Y cross.
						case Stacking.ChartType.Bar:
						case Stacking.ChartType.BarStacked:
						case Stacking.ChartType.BarStacked100:
							Charting.Trendlines.TrendlineRenderer.DrawTrendlinesVertical(
								context,
								series,
								plotRect,
								crossX,
								crossAt);
							break;
						default:
							Charting.Trendlines.TrendlineRenderer.DrawTrendlines(
								context,
								series,
								plotRect,
								crossY,
								crossAt);
							break;
						}
					}
				}
				// The gathered bar entries, point entries, bar labels and radar points are drawn
				// here in that order, so radar markers end up topmost among them.
				Charting16.SeriesLayout.DrawEntries(
					context,
					area,
					barEntries);
				Charting16.SeriesLayout.PositionDataLabels(
					context,
					area,
					pointEntries);
				Charting17.BarLayout.DrawLabels(
					context,
					area,
					plotRect,
					barLabels);
				Charting13.RadarChartHelper.DrawMarkers(
					context,
					area,
					radarPoints);
				// The area title is drawn after the series and before any axis text.
				if (area.GetTitle().ShouldDraw())
				{
					area.GetTitle().Draw();
				}
				// Axis labels are drawn anti-aliased only while this block is in force. The hint
				// is restored once both groups' labels are done.
				if (area.GetFrame().GetTextSettings().UseAntiAlias())
				{
					area.GetRenderContext().SetTextRenderingHint(
						System.Drawing.Text.TextRenderingHint.AntiAlias);
				}
				// Radial representatives get radial category labels, with no visibility check. A
				// marker-type group draws its category axis vertically at the value axis' X cross.
				// Scatter and bubble groups label the category axis in value-axis style. All other
				// types draw category labels at the value axis' Y cross.
				if (primaryFirst.IsRadial())
				{
					Charting22.AxisRenderer.DrawRadialLabels(
						context,
						primarySeries,
						area.GetCategoryAxis(),
						plotRect);
				}
				else if (
					(area.GetCategoryAxis().IsVisible)
					&& (
					(primaryFirst.GetChartType() != Stacking.ChartType.Radar)
					&& (
					primaryFirst.GetChartType() != Stacking.ChartType.RadarFilled)))
				{
					if (primaryIsMarkerType)
					{
						Charting22.AxisRenderer.DrawVerticalCategoryAxis(
							context,
							area.GetCategoryAxis(),
							area.GetValueAxis().IsPlotOrderReversed,
							primaryValueCrossX,
							plotRect,
							primaryPointCount);
					}
					else
					{
						if (
							(primaryFirst.GetChartType() != Stacking.ChartType.Scatter)
							&& (
							primaryFirst.GetChartType() != Stacking.ChartType.Bubble))
						{
							Charting22.AxisRenderer.DrawCategoryAxis(
								context,
								area.GetCategoryAxis(),
								area.GetValueAxis().IsPlotOrderReversed,
								primaryValueCrossY,
								plotRect,
								primaryPointCount,
								primaryIsMarkerType);
						}
						else
						{
							Charting22.AxisRenderer.DrawValueAxisLabels2(
								context,
								area.GetCategoryAxis(),
								area.GetValueAxis().IsPlotOrderReversed,
								primaryValueCrossY,
								plotRect,
								primaryFirst);
						}
					}
				}
				if (secondaryFirst.IsRadial())
				{
					Charting22.AxisRenderer.DrawRadialLabels(
						context,
						secondarySeries,
						area.GetSecondaryCategoryAxis(),
						plotRect);
				}
				else if (
					(area.GetSecondaryCategoryAxis().IsVisible)
					&& (
					(secondaryFirst.GetChartType() != Stacking.ChartType.Radar)
					&& (
					secondaryFirst.GetChartType() != Stacking.ChartType.RadarFilled)))
				{
					if (secondaryIsMarkerType)
					{
						Charting22.AxisRenderer.DrawVerticalCategoryAxis(
							context,
							area.GetSecondaryCategoryAxis(),
							area.GetSecondaryValueAxis().IsPlotOrderReversed,
							secondaryValueCrossX,
							plotRect,
							secondaryPointCount);
					}
					else
					{
						if (
							(secondaryFirst.GetChartType() != Stacking.ChartType.Scatter)
							&& (
							secondaryFirst.GetChartType() != Stacking.ChartType.Bubble))
						{
							Charting22.AxisRenderer.DrawCategoryAxis(
								context,
								area.GetSecondaryCategoryAxis(),
								area.GetSecondaryValueAxis().IsPlotOrderReversed,
								secondaryValueCrossY,
								plotRect,
								secondaryPointCount,
								secondaryIsMarkerType);
						}
						else
						{
							Charting22.AxisRenderer.DrawValueAxisLabels2(
								context,
								area.GetSecondaryCategoryAxis(),
								area.GetSecondaryValueAxis().IsPlotOrderReversed,
								secondaryValueCrossY,
								plotRect,
								secondaryFirst);
						}
					}
				}
				// Value-axis labels mirror the category logic. Marker-type groups place them at
				// the category Y cross, radar groups get radial ticks, and the rest use the
				// category X cross.
				if (area.GetValueAxis().IsVisible)
				{
					if (primaryIsMarkerType)
					{
						Charting22.AxisRenderer.DrawValueAxisLabels(
							context,
							area.GetValueAxis(),
							area.GetCategoryAxis().IsPlotOrderReversed,
							primaryCategoryCrossY,
							plotRect,
							primaryFirst);
					}
					else
					{
						if (
							(primaryFirst.GetChartType() != Stacking.ChartType.Radar)
							&& (
							primaryFirst.GetChartType() != Stacking.ChartType.RadarFilled))
						{
							Charting22.AxisRenderer.DrawAxisLabels(
								context,
								area.GetValueAxis(),
								area.GetCategoryAxis().IsPlotOrderReversed,
								primaryCategoryCrossX,
								plotRect,
								primaryFirst);
						}
						else
						{
							Charting22.AxisRenderer.DrawRadialTicks(
								context,
								primarySeries,
								area.GetValueAxis(),
								plotRect);
						}
					}
				}
				if (area.GetSecondaryValueAxis().IsVisible)
				{
					if (secondaryIsMarkerType)
					{
						Charting22.AxisRenderer.DrawValueAxisLabels(
							context,
							area.GetSecondaryValueAxis(),
							area.GetSecondaryCategoryAxis().IsPlotOrderReversed,
							secondaryCategoryCrossY,
							plotRect,
							secondaryFirst);
					}
					else
					{
						if (
							(secondaryFirst.GetChartType() != Stacking.ChartType.Radar)
							&& (
							secondaryFirst.GetChartType() != Stacking.ChartType.RadarFilled))
						{
							Charting22.AxisRenderer.DrawAxisLabels(
								context,
								area.GetSecondaryValueAxis(),
								area.GetSecondaryCategoryAxis().IsPlotOrderReversed,
								secondaryCategoryCrossX,
								plotRect,
								secondaryFirst);
						}
						else
						{
							Charting22.AxisRenderer.DrawRadialTicks(
								context,
								secondarySeries,
								area.GetSecondaryValueAxis(),
								plotRect);
						}
					}
				}
				if (area.GetFrame().GetTextSettings().UseAntiAlias())
				{
					area.GetRenderContext().SetTextRenderingHint(
						previousHint);
				}
				// Trendline labels are anti-aliased only when both the frame and the plot area ask
				// for it. The hint is set and restored around each series separately.
				for (int i = 0; i < orderedSeries.Count; i++)
				{
					if (
						(area.GetFrame().GetTextSettings().UseAntiAlias())
						&& 
						(area.GetPlotArea().GetTextSettings().UseAntiAlias()))
					{
						area.GetRenderContext().SetTextRenderingHint(
							System.Drawing.Text.TextRenderingHint.AntiAlias);
					}
					SeriesModel.Series2 series = (SeriesModel.Series2)(orderedSeries[i]);
					Charting.Trendlines.TrendlineRenderer.DrawTrendlineLabels(
						context,
						series);
					if (
						(area.GetFrame().GetTextSettings().UseAntiAlias())
						&& 
						(area.GetPlotArea().GetTextSettings().UseAntiAlias()))
					{
						area.GetRenderContext().SetTextRenderingHint(
							previousHint);
					}
				}
				if (area.GetCategoryAxis().GetTitle().ShouldDraw())
				{
					area.GetCategoryAxis().GetTitle().Draw();
				}
				if (area.GetValueAxis().GetTitle().ShouldDraw())
				{
					area.GetValueAxis().GetTitle().Draw();
				}
				if (area.GetSecondaryCategoryAxis().GetTitle().ShouldDraw())
				{
					if (secondarySeries.Count > 0)
					{
						area.GetSecondaryCategoryAxis().GetTitle().Draw();
					}
				}
				if (area.GetSecondaryValueAxis().GetTitle().ShouldDraw())
				{
					if (secondarySeries.Count > 0)
					{
						area.GetSecondaryValueAxis().GetTitle().Draw();
					}
				}
				// For a date category axis or a stock-type area, only X and Width are aligned to
				// the plot area and Y is left as it was. Otherwise the table is also moved to
				// start right at the plot area's bottom edge.
				if (area.IsDataTableShown)
				{
					if (
						(CanUseDateAxis(
						area.GetCategoryAxis()))
						||
						(IsStockType(
						area.Type)))
					{
						area.GetDataTable().bounds.X = area.GetPlotArea().bounds.X;
						area.GetDataTable().bounds.Width = area.GetPlotArea().bounds.Width;
					}
					else
					{
						area.GetDataTable().bounds.X = area.GetPlotArea().bounds.X;
						area.GetDataTable().bounds.Y = area.GetPlotArea().bounds.Bottom;
						area.GetDataTable().bounds.Width = area.GetPlotArea().bounds.Width;
					}
					Charting8.DataTableRenderer.DrawDataTable(
						context,
						area.GetDataTable(),
						area.GetDataTable().bounds.X,
						area.GetDataTable().bounds.Y,
						area.GetDataTable().bounds.Width,
						primaryIsMarkerType);
				}
				bool showPointEntries = (area.GetLegend().showPointEntries);
				// Legend entries are drawn only when no series uses the secondary axes. With
				// secondary series present, this block changes the text hint and restores it, but
				// draws no entries.
				if (area.IsLegendShown)
				{
					if (
						(area.GetFrame().GetTextSettings().UseAntiAlias())
						&& 
						(area.GetLegend().GetFrame().GetTextSettings().UseAntiAlias()))
					{
						area.GetRenderContext().SetTextRenderingHint(
							System.Drawing.Text.TextRenderingHint.AntiAlias);
					}
					if (secondarySeries.Count == 0)
					{
						// Pie or doughnut representatives, or a legend asked for point entries,
						// list one entry per point. Otherwise there is one entry per series.
						if (
							(primaryFirst.GetChartType() == Stacking.ChartType.Pie)
							||
							(
							primaryFirst.GetChartType() == Stacking.ChartType.Doughnut)
							||
							showPointEntries)
						{
							SeriesModel.Series2 legendSeries = primaryFirst;
							if (
								(primaryFirst.Type == Stacking.ChartType.Doughnut)
								||
								(primaryFirst.Type == Stacking.ChartType.DoughnutExploded))
							{
								// For doughnuts, the series with the most points supplies the
								// legend entries, scanning all series from index 1. The test is
								// strictly greater, so ties keep the earlier series: with point
								// counts 3, 5 and 5, the series at index 1 is chosen. A null point
								// list on either side prevents a swap.
								for (int i = 1; i < area.GetSeries().Count; i++)
								{
									if (
										(area.GetSeries()[i].Points != null)
										&&
										(legendSeries.GetPoints() != null)
										&&
										(area.GetSeries()[i].Points.Count > legendSeries.GetPoints().Count))
									{
										legendSeries = area.GetSeries().GetSeries(
											i);
									}
								}
							}
							dy.LegendItemRenderer.DrawPointEntries(
								context,
								area.GetLegend(),
								legendSeries);
						}
						else
						{
							dy.LegendItemRenderer.DrawSeriesEntries(
								context,
								area.GetLegend(),
								primaryIsMarkerType,
								primaryFirst);
						}
					}
					if (
						(area.GetFrame().GetTextSettings().UseAntiAlias())
						&& 
						(area.GetLegend().GetFrame().GetTextSettings().UseAntiAlias()))
					{
						area.GetRenderContext().SetTextRenderingHint(
							previousHint);
					}
				}
				// The frame border is drawn last so it sits above everything else in the area.
				area.GetFrame().GetBorder().Draw(
					area.GetFrame().bounds);
			}
		}
		/// <summary>
		/// Returns an empty string when the series can be drawn, or a message text fetched by id
		/// when they cannot. Before returning it normalizes base types and may move primary series
		/// onto the secondary axes, and those changes stay on the series even when a message is
		/// returned. For example, primary Column, Line, Column moves the Line series to the
		/// secondary axes and succeeds. Primary Column, Line, Pie moves both, leaves secondary Line
		/// and Pie, and returns the mismatch message.
		/// </summary>
		internal static string CheckSeriesCompatibility(
			ChartModel2.ChartArea area)
		{
			SeriesList.SeriesCollection allSeries = area.GetSeries();
			SeriesList.SeriesCollection primarySeries = new SeriesList.SeriesCollection(
				area);
			SeriesList.SeriesCollection secondarySeries = new SeriesList.SeriesCollection(
				area);
			foreach (SeriesModel.Series2 series in allSeries)
			{
				if (series.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
				{
					primarySeries.Add(
						series);
				}
				else
				{
					secondarySeries.Add(
						series);
				}
			}
			// With no primary series there is no representative to compare against, so this
			// message is returned before anything is changed.
			if (primarySeries.Count == 0)
			{
				return Config2.FeatureFlags.GetText(243650);
			}
			// Base types are set on every series, primary and secondary, before the type checks
			// below.
			NormalizeSeriesTypes(
				allSeries);
			SeriesModel.Series2 primaryFirst = primarySeries.GetSeries(
				0);
			// Each primary series whose chart type differs from the first one is switched to the
			// secondary group and appended to the secondary list. It is not removed from the local
			// primary list, which is not read again.
			for (int i = 1; i < primarySeries.Count; i++)
			{
				SeriesModel.Series2 series = primarySeries.GetSeries(
					i);
				if (series.GetChartType() != primaryFirst.GetChartType())
				{
					series.SetAxisGroup(AxisRoles.AxisGroup.SecondaryAxes);
					secondarySeries.Add(
						series);
				}
			}
			// Series that were already secondary come before those moved just now, so the first of
			// them sets the type the rest must match.
			SeriesModel.Series2 secondaryFirst = new SeriesModel.Series2(
				area,
				null,
				Stacking.ChartType.Column);
			if (secondarySeries.Count > 0)
			{
				secondaryFirst = secondarySeries.GetSeries(
					0);
			}
			else
			{
				// With no secondary series at all, both secondary axes are hidden and their titles
				// cleared.
				area.GetSecondaryCategoryAxis().IsVisible = false;
				area.GetSecondaryCategoryAxis().GetTitle().Text = "";
				area.GetSecondaryValueAxis().IsVisible = false;
				area.GetSecondaryValueAxis().GetTitle().Text = "";
			}
			// Every secondary series must share the first one's chart type. The first difference
			// returns the message, and an empty or one-element list always passes.
			for (int i = 1; i < secondarySeries.Count; i++)
			{
				SeriesModel.Series2 series = secondarySeries.GetSeries(
					i);
				if (series.GetChartType() != secondaryFirst.GetChartType())
				{
					return Config2.FeatureFlags.GetText(243836);
				}
			}
			return "";
		}
		/// <summary>
		/// Maps each series' chart type onto a family base type, which PaintChart's IsBaseChartType
		/// branches test. The step is skipped entirely when flag 9812 is enabled.
		/// </summary>
		private static void NormalizeSeriesTypes(
			SeriesList.SeriesCollection seriesList)
		{
			if (Config2.FeatureFlags.IsEnabled(9812))
			{
				return;
			}
			foreach (SeriesModel.Series2 series in seriesList)
			{
				// The base type starts equal to the series' own type, so any type not listed in
				// the switch keeps itself as its base.
				series.SetBaseType(
					series.Type);
				switch (series.Type)
				{
				case Stacking.ChartType.Bar:
					series.SetBaseType(
						Stacking.ChartType.Bar);
					break;
				case Stacking.ChartType.BarStacked:
					series.SetBaseType(
						Stacking.ChartType.BarStacked);
					break;
				case Stacking.ChartType.BarStacked100:
					series.SetBaseType(
						Stacking.ChartType.BarStacked100);
					break;
				case Stacking.ChartType.Bubble:
				case Stacking.ChartType.Bubble3D:
					series.SetBaseType(
						Stacking.ChartType.Bubble);
					break;
				case Stacking.ChartType.Column3DStacked100:
					series.SetBaseType(
						Stacking.ChartType.Column3DStacked100);
					break;
				case Stacking.ChartType.Column3D:
					series.SetBaseType(
						Stacking.ChartType.Column3D);
					break;
				// Plain area, column and line types, with or without markers, share the Column
				// base. The stacked and 100% stacked variants map to ColumnStacked and
				// ColumnStacked100 the same way.
				case Stacking.ChartType.Area:
				case Stacking.ChartType.Column:
				case Stacking.ChartType.Line:
				case Stacking.ChartType.LineWithMarkers:
					series.SetBaseType(
						Stacking.ChartType.Column);
					break;
				case Stacking.ChartType.AreaStacked:
				case Stacking.ChartType.ColumnStacked:
				case Stacking.ChartType.LineStacked:
				case Stacking.ChartType.LineStackedWithMarkers:
					series.SetBaseType(
						Stacking.ChartType.ColumnStacked);
					break;
				case Stacking.ChartType.AreaStacked100:
				case Stacking.ChartType.ColumnStacked100:
				case Stacking.ChartType.LineStacked100:
				case Stacking.ChartType.LineStacked100WithMarkers:
					series.SetBaseType(
						Stacking.ChartType.ColumnStacked100);
					break;
				// Exploded doughnut and PieBar share the Doughnut base, while every pie variant,
				// including 3D, exploded and PiePie, maps to Pie.
				case Stacking.ChartType.Doughnut:
				case Stacking.ChartType.DoughnutExploded:
				case Stacking.ChartType.PieBar:
					series.SetBaseType(
						Stacking.ChartType.Doughnut);
					break;
				case Stacking.ChartType.Pie:
				case Stacking.ChartType.Pie3D:
				case Stacking.ChartType.PieExploded:
				case Stacking.ChartType.Pie3DExploded:
				case Stacking.ChartType.PiePie:
					series.SetBaseType(
						Stacking.ChartType.Pie);
					break;
				case Stacking.ChartType.Radar:
				case Stacking.ChartType.RadarWithMarkers:
					series.SetBaseType(
						Stacking.ChartType.Radar);
					break;
				case Stacking.ChartType.RadarFilled:
					series.SetBaseType(
						Stacking.ChartType.RadarFilled);
					break;
				case Stacking.ChartType.Scatter:
				case Stacking.ChartType.ScatterSmoothWithMarkers:
				case Stacking.ChartType.ScatterSmooth:
				case Stacking.ChartType.ScatterLinesWithMarkers:
				case Stacking.ChartType.ScatterLines:
					series.SetBaseType(
						Stacking.ChartType.Scatter);
					break;
				}
			}
		}
		/// <summary>
		/// Adjusts axes and series to suit their chart types, only when flag 9816 is enabled. Radar
		/// series force a category-scale axis and clear both axis titles for their group. Pie and
		/// doughnut series hide both axes of their group. Either kind turns the data table off for
		/// the whole area, and all of these reset grid-line formatting to Automatic.
		/// </summary>
		private static void ApplyDisplayRules(
			ChartModel2.ChartArea area,
			SeriesList.SeriesCollection primarySeries,
			SeriesList.SeriesCollection secondarySeries)
		{
			if (Config2.FeatureFlags.IsEnabled(9816))
			{
				SeriesList.SeriesCollection allSeries = area.GetSeries();
				foreach (SeriesModel.Series2 series in allSeries)
				{
					switch (series.GetChartType())
					{
					case Stacking.ChartType.Scatter:
					case Stacking.ChartType.Bubble:
						break;
					default:
						// X error bars are switched off for every series except scatter and
						// bubble.
						series.GetXErrorBars().DisplayType = bcj.DisplayMode.None;
						break;
					}
					switch (series.GetChartType())
					{
					case Stacking.ChartType.Radar:
					case Stacking.ChartType.RadarFilled:
						area.IsDataTableShown = false;
						if (series.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
						{
							area.GetCategoryAxis().CategoryType = Categories.AxisCategoryType.CategoryScale;
							area.GetCategoryAxis().GetTitle().Text = "";
							area.GetValueAxis().GetTitle().Text = "";
							area.GetCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
						}
						else
						{
							area.GetSecondaryCategoryAxis().CategoryType = Categories.AxisCategoryType.CategoryScale;
							area.GetSecondaryCategoryAxis().GetTitle().Text = "";
							area.GetSecondaryValueAxis().GetTitle().Text = "";
							area.GetSecondaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetSecondaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
						}
						break;
					case Stacking.ChartType.Doughnut:
					case Stacking.ChartType.Pie:
						// Colors are set to vary by point only when the series reports automatic
						// color variation. Otherwise IsColorVaried is left as it was.
						if (series.HasAutoVaryColors())
						{
							series.IsColorVaried = true;
						}
						area.IsDataTableShown = false;
						if (series.GetAxisGroup() == AxisRoles.AxisGroup.PrimaryAxes)
						{
							area.GetCategoryAxis().IsVisible = false;
							area.GetCategoryAxis().GetTitle().Text = "";
							area.GetValueAxis().IsVisible = false;
							area.GetValueAxis().GetTitle().Text = "";
							area.GetCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetValueAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetValueAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
						}
						else
						{
							area.GetSecondaryCategoryAxis().IsVisible = false;
							area.GetSecondaryCategoryAxis().GetTitle().Text = "";
							area.GetSecondaryValueAxis().IsVisible = false;
							area.GetSecondaryValueAxis().GetTitle().Text = "";
							area.GetSecondaryCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetSecondaryCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetSecondaryValueAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
							area.GetSecondaryValueAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
						}
						break;
					}
				}
				// When the primary category axis is dirty, its placement is worked out from all
				// series together and copied onto the secondary category axis. Otherwise each
				// category axis is configured from its own group's series.
				if (area.GetCategoryAxis().isDirty)
				{
					ConfigureAxisPlacement(
						allSeries,
						area.GetCategoryAxis());
					area.GetSecondaryCategoryAxis().isRendered = area.GetCategoryAxis().isRendered;
					area.GetSecondaryCategoryAxis().AxisBetweenCategories = area.GetCategoryAxis().AxisBetweenCategories;
				}
				else
				{
					ConfigureAxisPlacement(
						primarySeries,
						area.GetCategoryAxis());
					ConfigureAxisPlacement(
						secondarySeries,
						area.GetSecondaryCategoryAxis());
				}
			}
		}
		/// <summary>
		/// Only two fields are ever changed. If every series is Scatter, AxisBetweenCategories is
		/// turned off. If Scatter is mixed with any other type, isRendered is turned on. An empty
		/// list, or one with no Scatter series, leaves the axis unchanged.
		/// </summary>
		private static void ConfigureAxisPlacement(
			SeriesList.SeriesCollection seriesList,
			Charting18.Axis axis)
		{
			bool hasScatter = false;
			bool hasOther = false;
			foreach (SeriesModel.Series2 series in seriesList)
			{
				if (series.GetChartType() == Stacking.ChartType.Scatter)
				{
					hasScatter = true;
				}
				else
				{
					hasOther = true;
				}
			}
			if (
				(hasScatter)
				&& (!(hasOther)))
			{
				axis.AxisBetweenCategories = false;
			}
			if (hasScatter)
			{
				if (hasOther)
				{
					axis.isRendered = true;
				}
			}
		}
		/// <summary>
		/// Applies the width only when the format's formatting is Custom. For any other setting the
		/// shape format is not touched.
		/// </summary>
		private static void SetLabelWidth(
			Canvas2.LineFormat format,
			int width)
		{
			if (format.Formatting != cit.TextFormatting2.Custom)
			{
				return;
			}
			Shapes.ShapeFormat shape = format.GetShapeFormat();
			shape.Width = width;
		}
	}
}
