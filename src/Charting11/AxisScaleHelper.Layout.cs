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
		/// Lays out the chart area in stages. It splits the series by axis group, reserves room for
		/// the title, legend, axis titles and data table, then shrinks the plot rectangle for tick
		/// labels and margins. Finally it sets each axis's end points. The rectangle is shrunk in
		/// place at each step, so the step order decides which element gets room first.
		/// </summary>
		internal static void ApplyLayout(ChartArea area)
		{
			// Nothing is laid out unless FeatureFlags.atbg returns true for this id.
			if (FeatureFlags.atbg(8112))
			{
				RenderContext context = area.imethod_0();
				SeriesCollection allSeries = area.method_7();
				// An area with no series, or whose series all have zero points, returns before
				// validation and never throws.
				if (area.method_7().Count == 0)
				{
					return;
				}
				if (GetMaxPointCount(area.method_7().GetInnerList()) == 0)
				{
					return;
				}
				string error = ValidateSeries(area);
				// Any non-empty validation message is thrown as an ArgumentException.
				if (error != "")
				{
					throw new ArgumentException(error);
				}
				SeriesCollection primarySeries = new SeriesCollection(area);
				SeriesCollection secondarySeries = new SeriesCollection(area);
				// Every series whose group is not Primary goes into the secondary collection.
				foreach (ChartSeries series in allSeries)
				{
					if (series.method_21() == AxisGroup.Primary) primarySeries.AddSeries(series); else
					secondarySeries.AddSeries(series);
				}
				// When imethod_3 is hidden but a series uses the secondary group, both category
				// axes get yoc. That later copies the axis settings, swaps the category
				// collections, and makes the secondary category axis reuse the primary scale.
				if (!area.imethod_3().IsVisible && HasSecondaryAxisSeries(area))
				{
					area.method_2().yoc = true;
					area.method_1().yoc = true;
				}
				ConfigureAxes(area, primarySeries, secondarySeries);
				UpdateAllLabelIntervals(area);
				if (area.NSeries.GetPrimaryAxis().Count > 0) area.method_7().isPrimaryEnabled = true;
				if (area.NSeries.GetSecondaryAxis().Count > 0) area.method_7().isSecondaryEnabled = true;
				area.method_7().SetGroupLists(GetCategoryLevelArrays(area.method_7().GetPrimaryAxis()));
				area.method_7().SetSortedGroups(GetCategoryLevelArrays(area.method_7().GetSecondaryAxis()));
				area.method_7().SetFirstGroup(GetLeafCategories(area.method_7().GetPrimaryAxis()));
				area.method_7().SetSecondGroup(GetLeafCategories(area.method_7().GetSecondaryAxis()));
				if (area.method_2().yoc)
				{
					CopyAxisSettings(area.imethod_3(), area.CategoryAxis);
					SwapCategoryCollections(area);
				}
				ChartMath.zcq(area.method_1(), area.method_7().GetFirstGroup(), primarySeries);
				ChartMath.zcq(area.method_2(), area.method_7().GetSecondGroup(), secondarySeries);
				ChartSeries firstSeries = primarySeries.SeriesAt(0);
				// With no secondary series, secondaryFirstSeries is a new Column series holding no
				// data. The type and rotation checks below therefore never see null.
				ChartSeries secondaryFirstSeries = new ChartSeries(area, null, ChartType.Column);
				if (secondarySeries.Count > 0) secondaryFirstSeries = secondarySeries[0];
				ChartMath.zcv(area.method_1(), area.method_9(), primarySeries, firstSeries);
				ChartMath.zcv(area.method_2(), area.method_10(), secondarySeries, secondaryFirstSeries);
				bool primaryRotated = IsSpecialSeriesType(firstSeries.method_22());
				bool secondaryRotated = IsSpecialSeriesType(secondaryFirstSeries.method_22());
				ApplyCrossingRules(area, primaryRotated, secondaryRotated);
				bool perPointLegend = LegendLayout.RequiresPerPointLegend(area);
				area.method_6().ysb = perPointLegend;
				ApplySeriesColors(area);
				// The working rectangle is inset by DefaultMajorDivisions on every side. A 400x300
				// area with 5 gives (5, 5, 390, 290).
				Rectangle rectangle = new Rectangle(DefaultMajorDivisions, DefaultMajorDivisions, area.Width - DefaultMajorDivisions * 2, area.Height - DefaultMajorDivisions * 2);
				if (area.method_12().yos())
				{
					// The title may use up to 80% of the width and half of the height, so a 390 px
					// wide rectangle allows 312 px.
					SizeF titleLimit = new SizeF(rectangle.Width * 0.8f, rectangle.Height * 0.5f);
					Size titleSize = CellTextRenderer.MeasureCellText(context, area.method_12(), titleLimit);
					// The title is centred on the full area width, not on the inset rectangle. A
					// 120 px title in a 400 px area gets X = 140.
					area.method_12().method_0().yqb.X = (area.Width - titleSize.Width) / 2;
					area.method_12().method_0().yqb.Y = DefaultMajorDivisions;
					area.method_12().method_0().yqb.Size = titleSize;
					rectangle.Y += titleSize.Height + DefaultMinorDivisions;
					rectangle.Height -= titleSize.Height + DefaultMinorDivisions;
				}
				if (area.IsLegendShown)
				{
					// With no secondary series, a pie, doughnut or per-point legend lists entries
					// from a single series.
					if (secondarySeries.Count == 0 && (firstSeries.method_22() == ChartType.Pie || firstSeries.method_22() == ChartType.Doughnut || perPointLegend))
					{
						ChartSeries legendSeries = firstSeries;
						// For doughnuts, a later series replaces the choice when its Points count
						// exceeds legendSeries.method_10().Count.
						if (firstSeries.Type == ChartType.Doughnut || firstSeries.Type == ChartType.DoughnutExploded)
						{
							for (int i = 1; i < area.method_7().Count; i++)
							{
								if (area.method_7()[i].Points != null && legendSeries.method_10() != null && area.method_7()[i].Points.Count > legendSeries.method_10().Count)
								{
									legendSeries = area.method_7().SeriesAt(i);
								}
							}
						}
						LegendLayout.PositionLegend(context, area.method_6(), legendSeries, ref rectangle);
					}
					else
					{
						RebuildSeriesCollection(area);
						LegendLayout.PositionLegendInRect(context, area.method_6(), ref rectangle);
					}
				}
				if (area.method_1().method_10().yos())
				{
					ApplyXAxisLabelRotation(area.method_1(), primaryRotated);
					SizeF categoryTitleLimit = default(SizeF);
					if (primaryRotated)
					{
						categoryTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						categoryTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size categoryTitleSize = CellTextRenderer.MeasureCellText(context, area.method_1().method_10(), categoryTitleLimit);
					// ynx is cleared only when crossing at the maximum and reversed plot order do
					// not cancel out. When both hold, or neither does, ynx keeps its value.
					if (area.method_9().CrossType == AxisCrossType.Maximum && !area.method_9().IsPlotOrderReversed)
					{
						area.method_1().ynx = false;
					}
					else if (area.method_9().CrossType != AxisCrossType.Maximum && area.method_9().IsPlotOrderReversed)
					{
						area.method_1().ynx = false;
					}
					PlaceSideElement(area.method_1(), ref rectangle, primaryRotated, categoryTitleSize);
				}
				if (area.method_9().method_10().yos())
				{
					ApplyXAxisLabelRotation(area.method_9(), primaryRotated);
					SizeF valueTitleLimit = default(SizeF);
					if (!primaryRotated)
					{
						valueTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						valueTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size valueTitleSize = CellTextRenderer.MeasureCellText(context, area.method_9().method_10(), valueTitleLimit);
					if (area.method_1().CrossType == AxisCrossType.Maximum && !area.method_1().IsPlotOrderReversed)
					{
						area.method_9().ynx = false;
					}
					else if (area.method_1().CrossType != AxisCrossType.Maximum && area.method_1().IsPlotOrderReversed)
					{
						area.method_9().ynx = false;
					}
					PlaceSideElement(area.method_9(), ref rectangle, primaryRotated, valueTitleSize);
				}
				if (area.method_2().method_10().yos() && secondarySeries.Count > 0)
				{
					ApplyXAxisLabelRotation(area.method_2(), secondaryRotated);
					SizeF secondaryCategoryTitleLimit = default(SizeF);
					if (secondaryRotated)
					{
						secondaryCategoryTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						secondaryCategoryTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size secondaryCategoryTitleSize = CellTextRenderer.MeasureCellText(context, area.method_2().method_10(), secondaryCategoryTitleLimit);
					// When both groups share an orientation, the secondary title takes the
					// opposite of the primary category axis. Otherwise it takes the opposite of
					// the primary value axis, which runs in the same direction.
					if (primaryRotated == secondaryRotated)
					{
						area.method_2().ynx = !area.method_1().ynx;
					}
					else
					{
						area.method_2().ynx = !area.method_9().ynx;
					}
					PlaceSideElement(area.method_2(), ref rectangle, secondaryRotated, secondaryCategoryTitleSize);
				}
				if (area.method_10().method_10().yos() && secondarySeries.Count > 0)
				{
					ApplyXAxisLabelRotation(area.method_10(), secondaryRotated);
					SizeF secondaryValueTitleLimit = default(SizeF);
					if (!secondaryRotated)
					{
						secondaryValueTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						secondaryValueTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size secondaryValueTitleSize = CellTextRenderer.MeasureCellText(context, area.method_10().method_10(), secondaryValueTitleLimit);
					if (primaryRotated == secondaryRotated)
					{
						area.method_10().ynx = !area.method_9().ynx;
					}
					else
					{
						area.method_10().ynx = !area.method_1().ynx;
					}
					PlaceSideElement(area.method_10(), ref rectangle, secondaryRotated, secondaryValueTitleSize);
				}
				// When imethod_3 is false, the rectangle computed so far is replaced by the plot
				// area's own rectangle from vmethod_1. Otherwise the computed rectangle is kept
				// and reported outward.
				if (!area.method_8().imethod_3())
				{
					area.method_28(area.method_8().vmethod_1());
					area.yll = area.method_8().vmethod_1();
					// A negative Y is clamped to 0 and the height shrinks by the same amount, so Y
					// = -10 with Height = 200 becomes Y = 0 with Height = 190. X and Width are
					// handled the same way.
					if (area.method_8().vmethod_1().Y < 0)
					{
						area.method_8().Height += area.method_8().vmethod_1().Y;
						area.method_8().Y = 0;
					}
					if (area.method_8().vmethod_1().X < 0)
					{
						area.method_8().Width += area.method_8().vmethod_1().X;
						area.method_8().X = 0;
					}
					// The right and bottom edges are capped at 4000, so X = 3900 with Width = 300
					// gives Width = 100.
					if (area.method_8().Width + area.method_8().X > 4000) area.method_8().Width = 4000 - area.method_8().X;
					if (area.method_8().Height + area.method_8().Y > 4000) area.method_8().Height = 4000 - area.method_8().Y;
					rectangle.X = area.method_8().yqs();
					rectangle.Y = area.method_8().yqt();
					rectangle.Width = area.method_8().GetWidth();
					rectangle.Height = area.method_8().GetHeight();
					// The rectangle is moved inward by DefaultLabelPadding. Its width and height
					// are then trimmed so the same padding remains before the area's right and
					// bottom edges.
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
					// The titles were measured against the earlier rectangle and are positioned
					// here along the fixed plot rectangle.
					if (area.method_1().method_10().yos())
					{
						PositionAlongAxis(area.method_1(), rectangle, primaryRotated);
					}
					if (area.method_2().method_10().yos() && secondarySeries.Count > 0)
					{
						PositionAlongAxis(area.method_2(), rectangle, secondaryRotated);
					}
					if (area.method_9().method_10().yos())
					{
						PositionAlongAxis(area.method_9(), rectangle, primaryRotated);
					}
					if (area.method_10().method_10().yos() && secondarySeries.Count > 0)
					{
						PositionAlongAxis(area.method_10(), rectangle, secondaryRotated);
					}
				}
				else
				{
					// The reported outer rectangle extends DefaultLabelPadding above and to the
					// left of the plot rectangle.
					int left = rectangle.X - DefaultLabelPadding;
					int top = rectangle.Y - DefaultLabelPadding;
					int newWidth = ChartMath.zcu(rectangle.Width);
					int newHeight = ChartMath.zcu(rectangle.Height);
					area.method_28(new Rectangle(left, top, newWidth, newHeight));
				}
				// initialRect records the plot rectangle before tick labels and margins are taken
				// from it. Each margin check below reserves only the part of a margin that is not
				// already covered by space taken from that side since this point.
				Rectangle initialRect = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				area.method_8().yqb = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				bool ticksRemoved = false;
				bool hasCategoryLabels = IsTextCategoryAxis(area.method_1()) || IsDateTimeUnit(area.Type);
				if (area.IsDataTableShown)
				{
					AddSeriesItems(area);
					// With a data table and unrotated, non-time-scale axes, tick marks are removed
					// from both category axes. ticksRemoved then skips the category label
					// measurement below.
					if (!primaryRotated && !secondaryRotated && area.CategoryAxis.CategoryType != AxisCategoryType.TimeScale && area.imethod_3().CategoryType != AxisCategoryType.TimeScale)
					{
						area.method_1().ynw = 0;
						area.CategoryAxis.MajorTickMark = TickMarkType.None;
						area.CategoryAxis.MinorTickMark = TickMarkType.None;
						area.method_2().ynw = 0;
						area.imethod_3().MajorTickMark = TickMarkType.None;
						area.imethod_3().MinorTickMark = TickMarkType.None;
						ticksRemoved = true;
					}
					Size dataTableSize = DataTableRenderer.MeasureDataTable(context, area.method_4(), rectangle);
					area.method_4().method_8(dataTableSize);
					int dataTableHeight = DataTableRenderer.MeasureDataTableHeight(context, area.method_4(), rectangle);
					area.method_4().method_10(dataTableHeight);
					// The data table takes its width from the left side and its height plus the
					// extra height from the bottom. A 60x40 table with 20 extra gives X += 60,
					// Width -= 60 and Height -= 60.
					int dataTableTotalHeight = dataTableSize.Height + dataTableHeight;
					rectangle.X += dataTableSize.Width;
					rectangle.Width -= dataTableSize.Width;
					rectangle.Height -= dataTableTotalHeight;
					// With text or date categories, the label strip yrm is anchored at the new
					// bottom, and DefaultMinorDivisions more height is reserved.
					if (hasCategoryLabels)
					{
						area.method_4().yrm.X = rectangle.X;
						area.method_4().yrm.Y = rectangle.Bottom;
						area.method_4().yrm.Width = rectangle.Width;
						rectangle.Height -= DefaultMinorDivisions;
					}
				}
				int primaryPointCount = GetMaxPointCount(primarySeries.GetInnerList());
				int secondaryPointCount = GetMaxPointCount(secondarySeries.GetInnerList());
				bool rangeFound = false;
				double dataMin;
				double dataMax;
				// When both groups can share one range, it is computed over all series and stored
				// in ylo and ylp, and ylm is set. The shared axis yln is laid out first, and the
				// primary axis then copies its scale.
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
					rangeFound = ComputeDataRange(primarySeries.GetInnerList(), out dataMin, out dataMax, area.method_9());
				}
				// The data range is saved before any ApplyAxisLayout call, so the rescale near the
				// end starts from the range taken from the series data rather than from a range a
				// later step has widened.
				double savedMax = dataMax;
				double savedMin = dataMin;
				// These auto flags are captured before the first layout. The same values are
				// written back before the value axis is laid out again further down.
				bool valueAutoMax = area.method_9().imethod_7();
				bool valueAutoMin = area.method_9().imethod_9();
				bool valueAutoMajor = area.method_9().imethod_5();
				bool valueAutoMinor = area.method_9().imethod_3();
				if (area.ylm)
				{
					if (area.yln == area.method_9()) ApplyAxisLayout(context, area.method_9(), dataMax, dataMin, rangeFound, area.method_9().ynv, firstSeries.method_22(), rectangle, primaryRotated, primarySeries.SeriesAt(0)); else ApplyAxisLayout(context, area.method_10(), dataMax, dataMin, rangeFound, area.method_10().ynv, secondaryFirstSeries.method_22(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
					// When both first series satisfy method_36, each value axis is laid out again
					// from its own group's range, and its state is saved.
					if (firstSeries.method_36() && secondaryFirstSeries.method_36())
					{
						double ownMin;
						double ownMax;
						bool ownRangeFound = ComputeDataRange(primarySeries.GetInnerList(), out ownMin, out ownMax, area.method_9());
						ApplyAxisLayout(context, area.method_9(), ownMax, ownMin, ownRangeFound, area.method_9().ynv, firstSeries.method_22(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
						ownRangeFound = ComputeDataRange(secondarySeries.GetInnerList(), out ownMin, out ownMax, area.method_10());
						ApplyAxisLayout(context, area.method_10(), ownMax, ownMin, ownRangeFound, area.method_10().ynv, secondaryFirstSeries.method_22(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
						SaveScaleState(area.method_9());
						SaveScaleState(area.method_10());
					}
					Axis primaryAxis = GetPrimaryAxis(area);
					CopyScaleSettings(primaryAxis, area.yln);
				}
				else if (firstSeries.method_22() != ChartType.Pie && firstSeries.method_22() != ChartType.Doughnut) ApplyAxisLayout(context, area.method_9(), dataMax, dataMin, rangeFound, area.method_9().ynv, firstSeries.method_22(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
				bool categoryAutoMax = area.method_1().imethod_7();
				bool categoryAutoMin = area.method_1().imethod_9();
				bool categoryAutoMajor = area.method_1().imethod_5();
				bool categoryAutoMinor = area.method_1().imethod_3();
				new SeriesCollection(area);
				// With yoc set, the category labels are built from every series rather than from
				// the primary group only.
				if (area.method_1().yoc) PrepareAxisLabels(context, area.method_1(), area.method_1().ynv, rectangle, firstSeries.method_22(), allSeries, primaryRotated); else PrepareAxisLabels(context, area.method_1(), area.method_1().ynv, rectangle, firstSeries.method_22(), primarySeries, primaryRotated);
				// Every shrink step below runs only while ChartMath.zdi(rectangle) is false.
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_9().IsVisible && !firstSeries.method_36())
				{
					ResolveTickLabelSide(area.method_9(), area.method_1(), primarySeries, area);
					Size valueLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.method_9(), firstSeries, primaryRotated);
					ApplyYAxisLabelRotation(area.method_9(), primaryRotated);
					SizeF valueLabelTitleLimit = default(SizeF);
					if (!primaryRotated)
					{
						valueLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
					}
					else
					{
						valueLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
					}
					Size valueLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.method_9().method_11(), valueLabelTitleLimit, initialRect);
					AdjustPlotRectForLabels(area, context, area.method_9(), valueLabelSize, valueLabelTitleSize, ref rectangle, primaryRotated);
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && !ticksRemoved && area.method_1().IsVisible && !firstSeries.method_36())
				{
					ResolveTickLabelSide(area.method_1(), area.method_9(), primarySeries, area);
					bool labelsTooTall = false;
					// A plot 15 px tall or less, or no taller than the tick label font, counts as
					// too short. Labels are then measured against a rectangle two font heights
					// taller, and the rectangle is not shrunk for them.
					if (rectangle.Height <= 15 || rectangle.Height <= area.method_1().TickLabels.Font.Height)
					{
						labelsTooTall = true;
					}
					Rectangle labelRect = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					if (labelsTooTall)
					{
						labelRect.Height += 2 * area.method_1().TickLabels.Font.Height;
					}
					Size categoryLabelSize = AxisLabelLayout.MeasureLabels(context, area.method_1(), labelRect, primaryPointCount, primaryRotated, firstSeries);
					// The gap is rounded to the nearest pixel by adding 0.5 and truncating, so 7.6
					// becomes 8. With group lists present it is multiplied by the list count plus
					// one, so 8 with two lists becomes 24.
					int categoryGap = (int)(area.method_1().method_9().method_1() + area.method_1().method_18() + area.method_1().method_20() + 0.5);
					if (area.method_7().GetGroupLists() != null)
					{
						categoryGap += categoryGap * area.method_7().GetGroupLists().Length;
					}
					// For scatter and bubble charts the category axis has a title measured here,
					// and its height is added to the gap.
					if (firstSeries.method_22() == ChartType.Scatter || firstSeries.method_22() == ChartType.Bubble)
					{
						ApplyYAxisLabelRotation(area.method_1(), primaryRotated);
						SizeF categoryLabelTitleLimit = default(SizeF);
						if (primaryRotated)
						{
							categoryLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
						}
						else
						{
							categoryLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
						}
						Size categoryLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.method_1().method_11(), categoryLabelTitleLimit, initialRect);
						categoryGap += categoryLabelTitleSize.Height;
					}
					if (!labelsTooTall)
					{
						AdjustPlotRectForLabelsWithGap(area, context, area.method_1(), categoryLabelSize, categoryGap, ref rectangle, primaryRotated);
					}
				}
				if (secondarySeries.Count > 0)
				{
					if (!area.ylm)
					{
						double secondaryMin;
						double secondaryMax;
						bool secondaryRangeFound = ComputeDataRange(secondarySeries.GetInnerList(), out secondaryMin, out secondaryMax, area.method_10());
						ApplyAxisLayout(context, area.method_10(), secondaryMax, secondaryMin, secondaryRangeFound, area.method_10().ynv, secondaryFirstSeries.method_22(), rectangle, secondaryRotated, secondarySeries.SeriesAt(0));
					}
					ExtendAxisScale(area.method_10(), secondarySeries);
					// With yoc set, the secondary category axis copies the labels and scale of the
					// primary axis instead of building its own.
					if (area.method_1().yoc)
					{
						area.method_2().ynv = area.method_1().ynv;
						area.method_2().MaxValue = area.method_1().MaxValue;
						area.method_2().MinValue = area.method_1().MinValue;
						area.method_2().MajorUnit = area.method_1().MajorUnit;
						area.method_2().MinorUnit = area.method_1().MinorUnit;
					}
					else
					{
						PrepareAxisLabels(context, area.method_2(), area.method_2().ynv, rectangle, secondaryFirstSeries.method_22(), secondarySeries, secondaryRotated);
					}
					ExtendAxisScale(area.method_2(), secondarySeries);
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_10().IsVisible && !secondaryFirstSeries.method_36())
					{
						ResolveTickLabelSide(area.method_10(), area.method_2(), secondarySeries, area);
						Size secondaryValueLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.method_10(), secondaryFirstSeries, secondaryRotated);
						ApplyYAxisLabelRotation(area.method_10(), secondaryRotated);
						SizeF secondaryValueLabelTitleLimit = default(SizeF);
						if (!secondaryRotated)
						{
							secondaryValueLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
						}
						else
						{
							secondaryValueLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
						}
						Size secondaryValueLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.method_10().method_11(), secondaryValueLabelTitleLimit, initialRect);
						// Unless ynw is 3, a secondary value axis whose ynw matches the primary
						// axis running in the same direction is reset to 0.
						if (primaryRotated == secondaryRotated)
						{
							if (area.method_10().ynw != 3 && area.method_10().ynw == area.method_9().ynw)
							{
								area.method_10().ynw = 0;
							}
						}
						else if (area.method_10().ynw != 3 && area.method_10().ynw == area.method_1().ynw)
						{
							area.method_10().ynw = 0;
						}
						AdjustPlotRectForLabels(area, context, area.method_10(), secondaryValueLabelSize, secondaryValueLabelTitleSize, ref rectangle, secondaryRotated);
					}
					if (!ChartMath.IsEmptyRectangle(rectangle) && !ticksRemoved && area.method_2().IsVisible && !secondaryFirstSeries.method_36())
					{
						ResolveTickLabelSide(area.method_2(), area.method_10(), secondarySeries, area);
						Size secondaryCategoryLabelSize = AxisLabelLayout.MeasureLabels(context, area.method_2(), rectangle, secondaryPointCount, secondaryRotated, secondaryFirstSeries);
						int secondaryCategoryGap = (int)(area.method_2().method_9().method_1() + area.method_2().method_18() + area.method_2().method_20() + 0.5);
						if (secondaryFirstSeries.method_22() == ChartType.Scatter || secondaryFirstSeries.method_22() == ChartType.Bubble)
						{
							ApplyYAxisLabelRotation(area.method_2(), secondaryRotated);
							SizeF secondaryCategoryLabelTitleLimit = default(SizeF);
							if (secondaryRotated)
							{
								secondaryCategoryLabelTitleLimit = new SizeF(rectangle.Width * 0.2f, rectangle.Height * 0.9f);
							}
							else
							{
								secondaryCategoryLabelTitleLimit = new SizeF(rectangle.Width * 0.9f, rectangle.Height * 0.2f);
							}
							Size secondaryCategoryLabelTitleSize = CellTextRenderer.MeasureAndSetSize(area, area.method_2().method_11(), secondaryCategoryLabelTitleLimit, initialRect);
							secondaryCategoryGap += secondaryCategoryLabelTitleSize.Height;
						}
						if (primaryRotated == secondaryRotated)
						{
							if (area.method_2().ynw != 3 && area.method_2().ynw == area.method_1().ynw)
							{
								area.method_2().ynw = 0;
							}
						}
						else if (area.method_2().ynw != 3 && area.method_2().ynw == area.method_9().ynw)
						{
							area.method_2().ynw = 0;
						}
						AdjustPlotRectForLabelsWithGap(area, context, area.method_2(), secondaryCategoryLabelSize, secondaryCategoryGap, ref rectangle, secondaryRotated);
					}
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_9().IsVisible && area.method_9().TickLabelPosition != TickLabelPosition.None && !firstSeries.method_36())
				{
					bool valueLabelsTooTall = false;
					if (rectangle.Height <= 15 || rectangle.Height <= area.method_9().TickLabels.Font.Height)
					{
						valueLabelsTooTall = true;
					}
					if (!valueLabelsTooTall)
					{
						AxisLabelLayout.SetLabelMargins(context, area.method_9(), firstSeries, primaryRotated);
						// ynt is the margin at the start of the value axis and ynu the margin at
						// its end. Start is the bottom in an unrotated chart and the left in a
						// rotated one. For example, if ynu is 12 and the top has already moved 5
						// px past initialRect.Y, the top moves down another 7.
						float startMargin = area.method_9().ynt;
						float endMargin = area.method_9().ynu;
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
								int bottomOverflow = (int)(startMargin - ((float)initialRect.Bottom - (float)rectangle.Bottom));
								rectangle.Height -= bottomOverflow;
							}
						}
						else
						{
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
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_1().IsVisible && area.method_1().TickLabelPosition != TickLabelPosition.None && !firstSeries.method_36())
				{
					if (area.method_1().ynt > 0f || area.method_1().ynu > 0f)
					{
						float categoryStartMargin = area.method_1().ynt;
						float categoryEndMargin = area.method_1().ynu;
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
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_10().IsVisible && area.method_10().TickLabelPosition != TickLabelPosition.None && !secondaryFirstSeries.method_36())
					{
						if (secondaryRotated)
						{
							// The secondary value axis reserves half of ynp, or half of ynq, at
							// each end. A ynq of 18 reserves 9 px at the top and 9 px at the
							// bottom.
							float halfWidth = (float)area.method_10().ynp / 2f;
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
							float halfHeight = (float)area.method_10().ynq / 2f;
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
					if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_2().IsVisible && area.method_2().TickLabelPosition != TickLabelPosition.None && !secondaryFirstSeries.method_36())
					{
						if (area.method_2().ynt > 0f || area.method_2().ynu > 0f)
						{
							if (secondaryRotated)
							{
								float halfHeight = (float)area.method_2().ynq / 2f;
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
								float halfWidth = (float)area.method_2().ynp / 2f;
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
				// method_24 receives the rectangle before ArrangeAxisLabels can change it.
				// method_8().yqb receives the rectangle after that call.
				area.method_24(new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height));
				if (!ChartMath.IsEmptyRectangle(rectangle))
				{
					ArrangeAxisLabels(context, area, firstSeries, secondaryFirstSeries, ref rectangle);
				}
				area.method_8().yqb = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				LegendLayout.AlignLegendArea(area.method_6(), rectangle);
				if (area.method_1().method_10().yos())
				{
					CenterOnAxis(area.method_1(), primaryRotated);
				}
				if (area.method_9().method_10().yos())
				{
					CenterOnAxis(area.method_9(), primaryRotated);
				}
				if (area.method_2().method_10().yos() && secondarySeries.Count > 0)
				{
					CenterOnAxis(area.method_2(), secondaryRotated);
				}
				if (area.method_10().method_10().yos() && secondarySeries.Count > 0)
				{
					CenterOnAxis(area.method_10(), secondaryRotated);
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && area.method_9().IsVisible && !firstSeries.method_36())
				{
					// When the auto-maximum value axis has more labels than minLabelCount and they
					// need more room than the plot offers along the axis, the labels are cleared.
					// The saved auto flags are then restored and the layout is rerun.
					// minLabelCount is 3, or 2 in a short plot. An available length of 0 skips
					// this step.
					int labelExtent = MeasureLabelExtent(context, area.method_9(), primaryRotated, firstSeries, rectangle);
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
					if (rectangle.Height <= 15 || rectangle.Height <= area.method_9().TickLabels.Font.Height)
					{
						plotTooShort = true;
					}
					int minLabelCount = 3;
					if (plotTooShort)
					{
						minLabelCount = 2;
					}
					if (valueAutoMax && area.method_9().ynv.Count > minLabelCount && labelExtent > available && available != 0)
					{
						double maxValue = area.ValueAxis.MaxValue;
						area.method_9().ynv.Clear();
						area.method_9().imethod_8(valueAutoMax);
						area.method_9().imethod_10(valueAutoMin);
						area.method_9().imethod_6(valueAutoMajor);
						area.method_9().imethod_4(valueAutoMinor);
						ApplyAxisLayout(context, area.method_9(), dataMax, dataMin, rangeFound, area.method_9().ynv, firstSeries.method_22(), rectangle, primaryRotated, primarySeries.SeriesAt(0));
						// Tick labels are measured again only if the relayout raised the maximum.
						if (area.method_9().MaxValue > maxValue)
						{
							AxisLabelLayout.MeasureTickLabels(context, area.method_9(), firstSeries, primaryRotated);
						}
					}
				}
				if (area.method_8().imethod_3())
				{
					if (area.method_1().IsVisible && firstSeries.method_22() == ChartType.Scatter)
					{
						int categoryExtent = MeasureLabelExtent(context, area.method_1(), true, firstSeries, rectangle);
						int categoryAvailable = 0;
						if (primaryRotated)
						{
							categoryAvailable = rectangle.Width;
						}
						else
						{
							categoryAvailable = rectangle.Height;
						}
						// A scatter category axis is refitted the same way, with a fixed threshold
						// of 3 labels.
						if (categoryAutoMax && area.method_1().ynv.Count > 3 && categoryExtent > categoryAvailable && categoryAvailable != 0)
						{
							area.method_1().ynv.Clear();
							area.method_1().imethod_8(categoryAutoMax);
							area.method_1().imethod_10(categoryAutoMin);
							area.method_1().imethod_6(categoryAutoMajor);
							area.method_1().imethod_4(categoryAutoMinor);
							PrepareAxisLabels(context, area.method_1(), area.method_1().ynv, rectangle, firstSeries.method_22(), primarySeries, primaryRotated);
						}
					}
				}
				if (!ChartMath.IsEmptyRectangle(rectangle))
				{
					if (primaryRotated)
					{
						// A rotated chart with an auto maximum rescales the value axis from the
						// saved range against the final plot width.
						if (valueAutoMax)
						{
							ApplyAxisScale(area.method_9(), savedMax, savedMin, area.Type, rectangle.Width, primaryRotated, allSeries.SeriesAt(0), valueAutoMajor, valueAutoMinor, valueAutoMax);
						}
					}
				}
				if (!ChartMath.IsEmptyRectangle(rectangle) && IsHistogramType(area.Type))
				{
					BubbleChartRenderer.AutoScaleAxes(context, allSeries, rectangle, allSeries.MaxPointCount(), categoryAutoMax, categoryAutoMin, categoryAutoMajor, categoryAutoMinor, valueAutoMax, valueAutoMin, valueAutoMajor, valueAutoMinor);
				}
				// After yqu, the rectangle is read back from yqa, and all axis end points below
				// are placed from it.
				area.method_8().yqu();
				rectangle = area.method_8().yqa;
				float valueCrossX = ComputeValueCrossPosition(area.method_9(), rectangle.X, rectangle.Width, primaryRotated);
				ComputeValueCrossPosition(area.method_10(), rectangle.X, rectangle.Width, secondaryRotated);
				float valueCrossY = ComputeValueCrossPosition(area.method_9(), rectangle.Y, rectangle.Height, primaryRotated);
				ComputeValueCrossPosition(area.method_10(), rectangle.Y, rectangle.Height, secondaryRotated);
				float categoryCrossY = ComputeCategoryCrossPosition(area.method_1(), rectangle.Y, rectangle.Height, primaryRotated, primarySeries);
				ComputeCategoryCrossPosition(area.method_2(), rectangle.Y, rectangle.Height, secondaryRotated, secondarySeries);
				float categoryCrossX = 0f;
				// A scatter or bubble category axis is numeric, so its crossing position comes
				// from the value computation with the orientation flipped.
				if (firstSeries.method_22() == ChartType.Bubble || firstSeries.method_22() == ChartType.Scatter)
				{
					categoryCrossX = ComputeValueCrossPosition(area.method_1(), rectangle.X, rectangle.Width, !primaryRotated);
				}
				else
				{
					categoryCrossX = ComputeCategoryCrossPosition(area.method_1(), rectangle.X, rectangle.Width, primaryRotated, primarySeries);
				}
				if (secondaryFirstSeries.method_22() == ChartType.Bubble || secondaryFirstSeries.method_22() == ChartType.Scatter)
				{
					ComputeValueCrossPosition(area.method_2(), rectangle.X, rectangle.Width, !secondaryRotated);
				}
				else
				{
					ComputeCategoryCrossPosition(area.method_2(), rectangle.X, rectangle.Width, secondaryRotated, secondarySeries);
				}
				// method_22 receives the end where plotting begins: the bottom for a vertical axis
				// and the left for a horizontal one. The two ends are swapped when plot order is
				// reversed.
				if (primaryRotated)
				{
					PointF start = new PointF(valueCrossX, (float)rectangle.Y);
					PointF end = new PointF(valueCrossX, (float)rectangle.Bottom);
					if (area.method_1().IsPlotOrderReversed)
					{
						area.method_1().method_22(start);
						area.method_1().method_23(end);
					}
					else
					{
						area.method_1().method_22(end);
						area.method_1().method_23(start);
					}
				}
				else
				{
					PointF start = new PointF((float)rectangle.X, valueCrossY);
					PointF end = new PointF((float)rectangle.Right, valueCrossY);
					if (!area.method_1().IsPlotOrderReversed)
					{
						area.method_1().method_22(start);
						area.method_1().method_23(end);
					}
					else
					{
						area.method_1().method_22(end);
						area.method_1().method_23(start);
					}
				}
				if (secondaryRotated)
				{
					PointF start = new PointF(valueCrossX, (float)rectangle.Y);
					PointF end = new PointF(valueCrossX, (float)rectangle.Bottom);
					if (area.method_2().IsPlotOrderReversed)
					{
						area.method_2().method_22(start);
						area.method_2().method_23(end);
					}
					else
					{
						area.method_2().method_22(end);
						area.method_2().method_23(start);
					}
				}
				else
				{
					PointF start = new PointF((float)rectangle.X, valueCrossY);
					PointF end = new PointF((float)rectangle.Right, valueCrossY);
					if (!area.method_2().IsPlotOrderReversed)
					{
						area.method_2().method_22(start);
						area.method_2().method_23(end);
					}
					else
					{
						area.method_2().method_22(end);
						area.method_2().method_23(start);
					}
				}
				// A rotated value axis runs horizontally at categoryCrossY. Otherwise it runs
				// vertically at categoryCrossX and begins at the bottom.
				if (primaryRotated)
				{
					PointF start = new PointF((float)rectangle.X, categoryCrossY);
					PointF end = new PointF((float)rectangle.Right, categoryCrossY);
					if (!area.method_9().IsPlotOrderReversed)
					{
						area.method_9().method_22(start);
						area.method_9().method_23(end);
					}
					else
					{
						area.method_9().method_22(end);
						area.method_9().method_23(start);
					}
				}
				else
				{
					PointF start = new PointF(categoryCrossX, (float)rectangle.Y);
					PointF end = new PointF(categoryCrossX, (float)rectangle.Bottom);
					if (area.method_9().IsPlotOrderReversed)
					{
						area.method_9().method_22(start);
						area.method_9().method_23(end);
					}
					else
					{
						area.method_9().method_22(end);
						area.method_9().method_23(start);
					}
				}
				if (secondaryRotated)
				{
					PointF start = new PointF((float)rectangle.X, categoryCrossY);
					PointF end = new PointF((float)rectangle.Right, categoryCrossY);
					if (!area.method_10().IsPlotOrderReversed)
					{
						area.method_10().method_22(start);
						area.method_10().method_23(end);
					}
					else
					{
						area.method_10().method_22(end);
						area.method_10().method_23(start);
					}
				}
				else
				{
					PointF start = new PointF(categoryCrossX, (float)rectangle.Y);
					PointF end = new PointF(categoryCrossX, (float)rectangle.Bottom);
					if (area.method_10().IsPlotOrderReversed)
					{
						area.method_10().method_22(start);
						area.method_10().method_23(end);
					}
					else
					{
						area.method_10().method_22(end);
						area.method_10().method_23(start);
					}
				}
				// ylq is set only after a full pass, so the early returns leave it unchanged.
				SetAllTickMarkPositions(area);
				area.ylq = true;
			}
		}
	}
}
