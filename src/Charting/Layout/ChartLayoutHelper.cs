/*
 * Lays out and then draws a chart held in a ChartArea, including rotated and elevated 3D plot
 * boxes. LayoutChart checks and prepares the series, then shrinks one working rectangle, bounds,
 * step by step. Each step takes room for the chart title, the legend, the axis titles, the data
 * table or the tick labels, and each is followed by a Chart3DRenderer.ArrangeSeries3D call with
 * the new rectangle. RenderChart calls LayoutChart first, then computes axis crossing positions,
 * picks a series renderer from area.Type, and draws labels, titles, the data table and the legend.
 * GetWallCorners, GetFloorEdge and GetLabelAnchor share one projection of the plot box from
 * Rotation and Elevation, and the title layout and placement methods choose positions from the
 * points they return.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using aci;
using age;
using App.Charting;
using App.Charting2;
using App.Charting4;
using ato;
using bgq;
using boz;
using bpl;
using caq;
using Charting;
using Charting.DataTables;
using Charting.Rendering;
using Charting11;
using Charting12;
using Charting14;
using ChartLayout;
using cit;
using cje;
using Config2;
using Graphics2;
using l;
using Stacking;
using TextRendering;

namespace Charting.Layout
{
	/// <summary>
	/// Holds only static members. The margins outerMargin and titlePadding are set once in the
	/// static constructor and shared by every layout call.
	/// </summary>
	internal struct ChartLayoutHelper
	{
		/// <summary>
		/// Runs only when FeatureFlags.atbg(8324) returns true. It does nothing when there are no
		/// series or the longest series has no points. Results are written back into area: the
		/// title frame, the plot area rectangle, the outer and inner plot, the data table rectangle
		/// and the axis title frames. It throws ArgumentException when ValidateSeries reports an
		/// error.
		/// </summary>
		internal static void LayoutChart(ChartArea area)
		{
			if (FeatureFlags.atbg(8324))
			{
				RenderContext context = area.imethod_0();
				area.imethod_0().imethod_56();
				// Reference taken once. The data range, first-series and label measurement calls
				// below use it, while other steps call area.GetSeriesCollection() again.
				SeriesCollection seriesList = area.GetSeriesCollection();
				// The Count test protects the SeriesAt(0) and GetSortedSeries()[0] lookups further
				// down. The point-count test skips layout when every series is empty.
				if (area.GetSeriesCollection().Count != 0 && AxisScaleHelper.GetMaxPointCount(area.GetSeriesCollection().GetInnerList()) != 0)
				{
					// These flags are only ever set to true here and are never reset to false.
					if (area.NSeries.imethod_0().Count > 0)
					{
						area.GetSeriesCollection().isPrimaryEnabled = true;
					}
					if (area.NSeries.imethod_1().Count > 0)
					{
						area.GetSeriesCollection().isSecondaryEnabled = true;
					}
					// The group lists must be filled before the category tick length is computed,
					// which is multiplied by GetGroupLists().Length.
					area.GetSeriesCollection().SetGroupLists(AxisScaleHelper.GetCategoryLevelArrays(area.GetSeriesCollection().GetPrimaryAxis()));
					area.GetSeriesCollection().SetSortedGroups(AxisScaleHelper.GetCategoryLevelArrays(area.GetSeriesCollection().GetSecondaryAxis()));
					area.GetSeriesCollection().SetFirstGroup(AxisScaleHelper.GetLeafCategories(area.GetSeriesCollection().GetPrimaryAxis()));
					area.GetSeriesCollection().SetSecondGroup(AxisScaleHelper.GetLeafCategories(area.GetSeriesCollection().GetSecondaryAxis()));
					string validationError = AxisScaleHelper.ValidateSeries(area);
					// A non-empty message stops the layout with ArgumentException before any
					// geometry is written to area.
					if (validationError != "")
					{
						throw new ArgumentException(validationError);
					}
					// Runs before the label intervals and axis setup, so pie charts already have
					// hidden axes and cleared axis titles when those steps read them.
					NormalizePieSettings(area);
					AxisScaleHelper.UpdateAllLabelIntervals(area);
					// The gap width is set before SetUpAxes, so the axes are built with the
					// stacked-column value.
					ApplyDefaultGapWidth(area);
					ChartMath.SetUpAxes(area.GetPrimaryCategoryAxis(), area.GetPrimaryValueAxis(), area.GetSeriesCollection(), area.GetSeriesCollection().SeriesAt(0));
					// isHorizontal is the IsSpecialSeriesType result and is passed on as the
					// horizontal argument everywhere below. For these types, Elevation and
					// Rotation are clamped to 0..44. A rotation of 60, for example, becomes 44, so
					// every later Rotation / 45 gives quadrant 0.
					bool isHorizontal = AxisScaleHelper.IsSpecialSeriesType(area.Type);
					bool hasSeriesAxis = Chart3DRenderer.IsStackedSeriesType(area);
					if (isHorizontal)
					{
						if (area.Elevation < 0)
						{
							area.Elevation = 0;
						}
						if (area.Elevation > 44)
						{
							area.Elevation = 44;
						}
						if (area.Rotation < 0)
						{
							area.Rotation = 0;
						}
						if (area.Rotation > 44)
						{
							area.Rotation = 44;
						}
					}
					// When there is no series axis, its title text is cleared as well as hidden,
					// so every later HasText test on that axis fails and it gets no room.
					if (!hasSeriesAxis)
					{
						area.GetSeriesAxis().GetTitle().Text = "";
						area.GetSeriesAxis().IsVisible = false;
					}
					// Used as the gap under the chart title and as the inner margin that tick
					// labels must keep from axesBounds.
					int spacing = AxisScaleHelper.DefaultMinorDivisions;
					// Starts inset by outerMargin on all four sides. With a 400x300 area and an
					// outerMargin of 5, this gives (5, 5, 390, 290). Only the height is clamped at
					// zero here.
					Rectangle bounds = new Rectangle(outerMargin, outerMargin, area.Width - outerMargin * 2, area.Height - outerMargin * 2);
					if (bounds.Height < 0)
					{
						bounds.Height = 0;
					}
					if (area.GetTitle().HasText())
					{
						// The title may use at most 80% of the remaining width and height.
						SizeF titleMaxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.8f);
						Size titleSize = CellTextRenderer.MeasureCellText(context, area.GetTitle(), titleMaxSize);
						// Centred across the full area width, not across bounds, with its top at
						// outerMargin.
						area.GetTitle().GetFrameFill().yqb.X = (area.Width - titleSize.Width) / 2;
						area.GetTitle().GetFrameFill().yqb.Y = outerMargin;
						area.GetTitle().GetFrameFill().yqb.Size = titleSize;
						// Moves the top of bounds below the title. A 20 px title with a spacing of
						// 3 turns Y 5 into 28 and height 290 into 267.
						bounds.Y += titleSize.Height + spacing;
						bounds.Height -= titleSize.Height + spacing;
					}
					// Set before ApplySeriesColors and before the legend is positioned, so both
					// see the same choice.
					bool perPointLegend = LegendLayout.RequiresPerPointLegend(area);
					area.GetLegend().PerPointLegend = perPointLegend;
					AxisScaleHelper.ApplySeriesColors(area);
					if (area.IsLegendShown)
					{
						// Ordinary legends rebuild the series collection and then take room from
						// bounds. Pie, Pie3D and per-point legends are built from the first sorted
						// series instead. Both calls change bounds by ref.
						if (area.Type != ChartType.Pie3D && area.Type != ChartType.Pie && !perPointLegend)
						{
							AxisScaleHelper.RebuildSeriesCollection(area);
							LegendLayout.PositionLegendInRect(context, area.GetLegend(), ref bounds);
						}
						else
						{
							ChartSeries firstSeries = (ChartSeries)area.GetSeriesCollection().GetSortedSeries()[0];
							LegendLayout.PositionLegend(context, area.GetLegend(), firstSeries, ref bounds);
						}
					}
					// May shrink bounds through its ref parameter for pie label room before the
					// plot rectangle is stored.
					PieLabelLayout.AdjustLabelBounds(area, ref bounds);
					area.GetPlotArea().yqb = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					// When imethod_3 returns false, the plot area's manual bounds win over the
					// computed bounds. The right and bottom edges are first clamped to 4000. For
					// example, X 100 with width 3950 becomes width 3900.
					if (!area.GetPlotArea().imethod_3())
					{
						area.SetOuterPlot(area.GetPlotArea().GetManualBounds());
						if (area.GetPlotArea().Width + area.GetPlotArea().X > 4000)
						{
							area.GetPlotArea().Width = 4000 - area.GetPlotArea().X;
						}
						if (area.GetPlotArea().Height + area.GetPlotArea().Y > 4000)
						{
							area.GetPlotArea().Height = 4000 - area.GetPlotArea().Y;
						}
						// Rebuilds bounds from the clamped manual plot area, so everything that
						// came before in bounds is replaced.
						bounds.X = area.GetPlotArea().GetX();
						bounds.Y = area.GetPlotArea().GetY();
						bounds.Width = area.GetPlotArea().GetWidth();
						bounds.Height = area.GetPlotArea().GetHeight();
						// Moves the rectangle 5 px right and down without shrinking it. The next
						// two tests then keep a 5 px gap from the right and bottom edges of the
						// area.
						bounds.X += 5;
						bounds.Y += 5;
						// Example: area width 400 and bounds X 205, width 200 gives Right 405, so
						// the width becomes 400 − 5 − 205 = 190.
						if (bounds.Right + 5 > area.Width)
						{
							bounds.Width = area.Width - 5 - bounds.X;
						}
						if (bounds.Bottom + 5 > area.Height)
						{
							bounds.Height = area.Height - 5 - bounds.Y;
						}
						// Pie charts in manual mode are first fitted by FitRectangleToSlope and
						// then get an outer plot grown out by the label padding.
						if (area.Type == ChartType.Pie || area.Type == ChartType.Pie3D)
						{
							PieLabelLayout.FitRectangleToSlope(ref bounds, area, 0);
							int padding = AxisScaleHelper.DefaultLabelPadding;
							// Grown out by padding at the top-left, with each side scaled by 1 −
							// 2·padding/area size. With padding 4 in a 400-wide area, a width of
							// 300 passes 300 × 0.98 = 294 to RoundToInt.
							area.SetOuterPlot(new Rectangle(bounds.X - padding, bounds.Y - padding, ChartMath.RoundToInt((float)bounds.Width * (1f - (float)(2 * padding) / (float)area.Width)), ChartMath.RoundToInt((float)bounds.Height * (1f - (float)(2 * padding) / (float)area.Height))));
						}
						// Stores the adjusted manual rectangle back as the plot area before the
						// shared step below writes it again.
						area.GetPlotArea().yqb = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					}
					else
					{
						// In automatic mode the outer plot is derived from bounds with the same
						// padding formula that the manual pie case uses.
						int padding = AxisScaleHelper.DefaultLabelPadding;
						area.SetOuterPlot(new Rectangle(bounds.X - padding, bounds.Y - padding, ChartMath.RoundToInt((float)bounds.Width * (1f - (float)(2 * padding) / (float)area.Width)), ChartMath.RoundToInt((float)bounds.Height * (1f - (float)(2 * padding) / (float)area.Height))));
					}
					// The inner plot keeps a float copy, and the plot area gets the integer
					// rectangle. Both come from the final bounds of whichever branch ran.
					area.SetInnerPlot(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
					area.GetPlotArea().yqb = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					double dataMax;
					double dataMin;
					// Computes the value range over all series. savedMin and savedMax keep these
					// values for the later horizontal rescale by ApplyAxisScale.
					bool hasRange = AxisScaleHelper.ComputeDataRange(seriesList.GetInnerList(), out dataMax, out dataMin, area.GetPrimaryValueAxis());
					// The four auto flags are read before ApplyAxisLayout runs. The crowded-label
					// retry further down writes them back through imethod_8, imethod_10, imethod_6
					// and imethod_4 before laying the axis out again.
					bool autoMajor = area.GetPrimaryValueAxis().imethod_7();
					bool autoMinor = area.GetPrimaryValueAxis().imethod_9();
					bool autoMax = area.GetPrimaryValueAxis().imethod_5();
					bool autoMin = area.GetPrimaryValueAxis().imethod_3();
					double savedMin = dataMin;
					double savedMax = dataMax;
					// The value axis gets its scale and labels, then the category axis gets its
					// labels, both for the current bounds.
					AxisScaleHelper.ApplyAxisLayout(context, area.GetPrimaryValueAxis(), dataMin, dataMax, hasRange, area.GetPrimaryValueAxis().ynv, area.Type, bounds, isHorizontal, seriesList.SeriesAt(0));
					AxisScaleHelper.PrepareAxisLabels(context, area.GetPrimaryCategoryAxis(), area.GetPrimaryCategoryAxis().ynv, bounds, area.Type, seriesList, isHorizontal);
					// Series axis labels are rebuilt from the sorted series only when a series
					// axis exists.
					if (hasSeriesAxis)
					{
						PopulateSeriesAxisLabels(area);
					}
					// Pulls bounds in by titlePadding on every side. With padding 2, a width of
					// 390 becomes 386.
					bounds.X += titlePadding;
					bounds.Y += titlePadding;
					bounds.Width -= 2 * titlePadding;
					bounds.Height -= 2 * titlePadding;
					// Re-run after each step that changes bounds, passing the current rectangle.
					// The corner and anchor helpers read area.GetPlotLayout() afterwards.
					Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
					AxisLabelLayout.HideOverlappingLabels(area);
					// A snapshot taken before the axis titles take any room. LayoutAxisTitle
					// measures left room against it and uses its bottom edge for some title
					// positions.
					Rectangle outerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					// Every reservation below is guarded by IsEmptyRectangle, so once bounds
					// collapses no further room is taken.
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryCategoryAxis().GetTitle().HasText() && area.GetPrimaryCategoryAxis().IsVisible)
					{
						LayoutAxisTitle(context, area.GetPrimaryCategoryAxis(), outerBounds, ref bounds, isHorizontal);
					}
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryValueAxis().GetTitle().HasText() && area.GetPrimaryValueAxis().IsVisible)
					{
						LayoutAxisTitle(context, area.GetPrimaryValueAxis(), outerBounds, ref bounds, isHorizontal);
					}
					if (!ChartMath.IsEmptyRectangle(bounds) && hasSeriesAxis && area.GetSeriesAxis().GetTitle().HasText() && area.GetSeriesAxis().IsVisible)
					{
						LayoutSeriesAxisTitle(context, area.GetSeriesAxis(), ref bounds);
					}
					bool labelsInside = false;
					// Eighth-turn index of the rotation. 0..44 gives 0, 45..89 gives 1, 100 gives
					// 2, and 360 gives 8. In quadrants 0, 3, 4, 7 and 8 the front wall edge is
					// flat, and in 1, 2, 5 and 6 it slants.
					int quadrant = area.Rotation / 45;
					if (!ChartMath.IsEmptyRectangle(bounds) && area.IsDataTableShown)
					{
						// The data table is measured in two parts, a header (row captions, with
						// its width) and a body. Its rectangle height is the sum of the two.
						AxisScaleHelper.AddSeriesItems(area);
						Size headerSize = DataTableRenderer.MeasureDataTable(context, area.GetDataTable(), bounds);
						area.GetDataTable().SetHeaderSize(headerSize);
						int rowsHeight = DataTableRenderer.MeasureDataTableHeight(context, area.GetDataTable(), bounds);
						area.GetDataTable().SetBodyHeight(rowsHeight);
						int tableHeight = headerSize.Height + rowsHeight;
						area.GetDataTable().yrm.Height = tableHeight;
						GetWallCorners(area);
						// On an elevated vertical chart in a flat-edge quadrant, the table's room
						// and header width are reserved and the category tick labels and marks are
						// turned off. The table's own X and Y are set at the end from the wall
						// corners.
						if (area.Elevation > 0 && !isHorizontal)
						{
							switch (quadrant)
							{
							case 0:
							case 3:
							case 4:
							case 7:
							case 8:
								bounds.Height -= tableHeight + titlePadding;
								bounds.X += headerSize.Width;
								bounds.Width -= headerSize.Width;
								area.GetPrimaryCategoryAxis().TickLabelPosition = TickLabelPosition.None;
								area.GetPrimaryCategoryAxis().MajorTickMark = TickMarkType.None;
								area.GetPrimaryCategoryAxis().MinorTickMark = TickMarkType.None;
								break;
							case 1:
							case 2:
							case 5:
							case 6:
								// In slanting quadrants the table goes straight under bounds,
								// shifted right past the header. Example: bounds (10, 30, 380,
								// 260), table height 60 and header width 50 give height 200 and a
								// table at X 60, Y 230, width 330.
								bounds.Height -= tableHeight;
								area.GetDataTable().yrm.X = bounds.X + headerSize.Width;
								area.GetDataTable().yrm.Y = bounds.Bottom;
								area.GetDataTable().yrm.Width = bounds.Width - headerSize.Width;
								break;
							}
						}
						else
						{
							// Flat or horizontal charts place the table below the plot in the same
							// way as the slanting quadrants.
							bounds.Height -= tableHeight;
							area.GetDataTable().yrm.X = bounds.X + headerSize.Width;
							area.GetDataTable().yrm.Y = bounds.Bottom;
							area.GetDataTable().yrm.Width = bounds.Width - headerSize.Width;
						}
						Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
					}
					// Reference rectangle for the label overflow checks. Label bounds are compared
					// with it and not with the shrinking bounds.
					Rectangle axesBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					int maxPoints = area.GetSeriesCollection().MaxPointCount();
					// Measured even when the series axis is hidden. The size is used again when
					// the series axis title is placed.
					Size seriesLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.GetSeriesAxis(), bounds, seriesList.Count, false, seriesList.SeriesAt(0));
					int seriesTickLength = area.GetSeriesAxis().GetTickLabelStyle().GetOffsetPixels();
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetSeriesAxis().TickLabelPosition != TickLabelPosition.None && area.GetSeriesAxis().IsVisible)
					{
						if (hasSeriesAxis)
						{
							// Each side is pulled in so the series tick labels stay margin pixels
							// inside axesBounds. Example: axesBounds.Right 390, margin 3 and a
							// label right edge of 400 take 13 off the width.
							Rectangle seriesLabelBounds = AxisLabelLayout.CalculateLabelBounds(context, area.GetSeriesAxis(), maxPoints, isHorizontal);
							if (!seriesLabelBounds.IsEmpty && seriesLabelBounds.Width > 0 && seriesLabelBounds.Height > 0)
							{
								int margin = spacing;
								if (seriesLabelBounds.Right > axesBounds.Right - margin)
								{
									bounds.Width -= seriesLabelBounds.Right - (axesBounds.Right - margin);
								}
								if (seriesLabelBounds.Bottom > axesBounds.Bottom - margin)
								{
									bounds.Height -= seriesLabelBounds.Bottom - (axesBounds.Bottom - margin);
								}
								if (seriesLabelBounds.X < axesBounds.X + margin)
								{
									int shiftX = axesBounds.X + margin - seriesLabelBounds.X;
									bounds.X += shiftX;
									bounds.Width -= shiftX;
								}
								if (seriesLabelBounds.Y < axesBounds.Y + margin)
								{
									int shiftY = axesBounds.Y + margin - seriesLabelBounds.Y;
									bounds.Y += shiftY;
									bounds.Height -= shiftY;
								}
							}
							Chart3DRenderer.ArrangeSeries3D(area, bounds, false);
						}
					}
					// Measured once. The same size is used again when the axis titles are placed
					// at the end.
					Size valueLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.GetPrimaryValueAxis(), seriesList.SeriesAt(0), isHorizontal);
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryValueAxis().TickLabelPosition != TickLabelPosition.None && area.GetPrimaryValueAxis().IsVisible)
					{
						if (!isHorizontal)
						{
							// The anchor corner decides which side the value labels fall on. Left
							// of the plot layout's right edge means they are on the left.
							PointF anchor = GetLabelAnchor(area);
							if (anchor.X < area.GetPlotLayout().GetRight())
							{
								// The room to the left is the gap from bounds.X to the anchor,
								// minus the value axis title width. Example: anchor X 60, bounds X
								// 10 and title 20 leave 30, so labels 45 wide move bounds right by
								// the full 45.
								int leftRoom = (int)(anchor.X - (float)bounds.X);
								if (!labelsInside)
								{
									leftRoom -= area.GetPrimaryValueAxis().GetTitle().GetFrameFill().yqb.Size.Width;
								}
								if (leftRoom < valueLabelSize.Width)
								{
									bounds.X += valueLabelSize.Width;
									bounds.Width -= valueLabelSize.Width;
								}
							}
							else
							{
								// On the right side only the width is cut, by the full label
								// width, when the gap from the anchor to bounds.Right is too
								// small.
								int rightRoom = (int)((float)bounds.Right - anchor.X);
								if (rightRoom < valueLabelSize.Width)
								{
									bounds.Width -= valueLabelSize.Width;
								}
							}
							// A label centred on the end tick overhangs by half its height. With
							// elevation 0 or above, the bottom is trimmed when the anchor is
							// closer than that to the inner plot bottom. With negative elevation,
							// the top is pushed down instead.
							if (area.Elevation >= 0)
							{
								if ((float)area.GetInnerPlot().Bottom - anchor.Y < (float)(valueLabelSize.Height / 2))
								{
									bounds.Height -= valueLabelSize.Height / 2;
								}
							}
							else if (anchor.Y - area.GetPlotLayout().GetPlotHeight() - (float)area.GetInnerPlot().Y < (float)(valueLabelSize.Height / 2))
							{
								bounds.Y += valueLabelSize.Height / 2;
								bounds.Height -= valueLabelSize.Height / 2;
							}
						}
						else
						{
							// For horizontal types the value labels run along the bottom. When the
							// room below wall corner 0 is less than the label height, only the
							// shortfall is removed. Example: Bottom 300, corner Y 290 and labels
							// 16 high take 6 off the height.
							PointF[] wallCorners = GetWallCorners(area);
							int labelHeight = valueLabelSize.Height;
							if (bounds.Bottom - (int)wallCorners[0].Y < labelHeight)
							{
								bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)wallCorners[0].Y);
							}
						}
						Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
					}
					// For horizontal types with an automatic major unit, the value axis is
					// rescaled for the current plot width, using the range captured before the
					// first layout, and its labels are measured again.
					if (isHorizontal && autoMajor)
					{
						AxisScaleHelper.ApplyAxisScale(area.GetPrimaryValueAxis(), savedMin, savedMax, area.Type, area.GetPlotLayout().GetPlotWidth(), isHorizontal, seriesList.SeriesAt(0), autoMax, autoMin, autoMajor);
						AxisLabelLayout.MeasureTickLabels(context, area.GetPrimaryValueAxis(), seriesList.SeriesAt(0), isHorizontal);
					}
					// Category labels are measured against the narrowed bounds, after the series
					// and value label steps.
					Size categoryLabelSize = AxisLabelLayout.MeasureTickLabels(context, area.GetPrimaryCategoryAxis(), bounds, maxPoints, isHorizontal, seriesList.SeriesAt(0));
					int categoryTickLength = area.GetPrimaryCategoryAxis().GetTickLabelStyle().GetOffsetPixels();
					if (area.GetSeriesCollection().GetGroupLists() != null)
					{
						// Each category group level adds one more tick offset. An offset of 4 with
						// 2 group levels gives 4 + 4 × 2 = 12.
						categoryTickLength += categoryTickLength * area.GetSeriesCollection().GetGroupLists().Length;
					}
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryCategoryAxis().TickLabelPosition != TickLabelPosition.None && area.GetPrimaryCategoryAxis().IsVisible)
					{
						if (!isHorizontal)
						{
							// For vertical types the category labels get the same overflow clamp
							// against axesBounds as the series labels.
							Rectangle categoryLabelBounds = AxisLabelLayout.CalculateLabelBounds(context, area.GetPrimaryCategoryAxis(), maxPoints, isHorizontal);
							if (!categoryLabelBounds.IsEmpty && categoryLabelBounds.Width > 0 && categoryLabelBounds.Height > 0)
							{
								int margin = spacing;
								if (categoryLabelBounds.Right > axesBounds.Right - margin)
								{
									bounds.Width -= categoryLabelBounds.Right - (axesBounds.Right - margin);
								}
								if (categoryLabelBounds.Bottom > axesBounds.Bottom - margin)
								{
									bounds.Height -= categoryLabelBounds.Bottom - (axesBounds.Bottom - margin);
								}
								if (categoryLabelBounds.X < axesBounds.X + margin)
								{
									int shiftX = axesBounds.X + margin - categoryLabelBounds.X;
									bounds.X += shiftX;
									bounds.Width -= shiftX;
								}
								if (categoryLabelBounds.Y < axesBounds.Y + margin)
								{
									int shiftY = axesBounds.Y + margin - categoryLabelBounds.Y;
									bounds.Y += shiftY;
									bounds.Height -= shiftY;
								}
							}
						}
						else
						{
							// For horizontal types the categories run down the left side. The
							// needed room is label width plus tick length, measured from
							// axesBounds.X to the anchor, and the whole amount is taken when it
							// does not fit.
							PointF categoryAnchor = GetLabelAnchor(area);
							int requiredWidth = categoryLabelSize.Width + categoryTickLength;
							int availableWidth = (int)(categoryAnchor.X - (float)axesBounds.X);
							if (availableWidth < requiredWidth)
							{
								bounds.X += requiredWidth;
								bounds.Width -= requiredWidth;
							}
						}
						Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
					}
					// The table is measured again because bounds is now narrower and rows may
					// wrap. It only grows here: a smaller result is ignored.
					if (!ChartMath.IsEmptyRectangle(bounds) && area.IsDataTableShown)
					{
						int newRowsHeight = DataTableRenderer.MeasureDataTableHeight(context, area.GetDataTable(), bounds);
						if (newRowsHeight > area.GetDataTable().GetBodyHeight())
						{
							// Example: the body grows from 40 to 52, so the extra 12 comes off the
							// plot. Where the table sits below bounds, it also moves up 12, so it
							// stays flush with the shrunken bottom.
							int extraHeight = newRowsHeight - area.GetDataTable().GetBodyHeight();
							area.GetDataTable().SetBodyHeight(newRowsHeight);
							area.GetDataTable().yrm.Height += extraHeight;
							GetWallCorners(area);
							if (area.Elevation > 0 && !isHorizontal)
							{
								switch (quadrant)
								{
								case 0:
								case 3:
								case 4:
								case 7:
								case 8:
									bounds.Height -= extraHeight + titlePadding;
									area.GetPrimaryCategoryAxis().TickLabelPosition = TickLabelPosition.None;
									area.GetPrimaryCategoryAxis().MajorTickMark = TickMarkType.None;
									area.GetPrimaryCategoryAxis().MinorTickMark = TickMarkType.None;
									break;
								case 1:
								case 2:
								case 5:
								case 6:
									bounds.Height -= extraHeight;
									area.GetDataTable().yrm.Y -= extraHeight;
									break;
								}
							}
							else
							{
								bounds.Height -= extraHeight;
								area.GetDataTable().yrm.Y -= extraHeight;
							}
							Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
						}
					}
					// Crowded value labels trigger a retry of the axis layout. The retry needs an
					// automatic major unit, more than 3 labels, a label extent longer than the
					// rounded-up plot length along the axis, and a non-zero length. Example: 8
					// labels with an extent of 240 on a 200 px plot are cleared and laid out
					// again.
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryValueAxis().IsVisible)
					{
						int labelExtent = AxisScaleHelper.MeasureLabelExtent(context, area.GetPrimaryValueAxis(), isHorizontal, area.GetSeriesCollection().SeriesAt(0), bounds);
						int axisLength = 0;
						if (isHorizontal)
						{
							axisLength = ChartMath.RoundUp(area.GetPlotLayout().GetPlotWidth());
						}
						else
						{
							axisLength = ChartMath.RoundUp(area.GetPlotLayout().GetPlotHeight());
						}
						if (autoMajor && area.GetPrimaryValueAxis().ynv.Count > 3 && labelExtent > axisLength && axisLength != 0)
						{
							area.GetPrimaryValueAxis().ynv.Clear();
							area.GetPrimaryValueAxis().imethod_8(autoMajor);
							area.GetPrimaryValueAxis().imethod_10(autoMinor);
							area.GetPrimaryValueAxis().imethod_6(autoMax);
							area.GetPrimaryValueAxis().imethod_4(autoMin);
							// This retry passes the first series' chart type, where the first
							// layout passed area.Type, and it uses the current bounds.
							AxisScaleHelper.ApplyAxisLayout(context, area.GetPrimaryValueAxis(), dataMin, dataMax, hasRange, area.GetPrimaryValueAxis().ynv, area.GetSeriesCollection().SeriesAt(0).GetChartType(), bounds, isHorizontal, area.GetSeriesCollection().SeriesAt(0));
						}
					}
					// Title frames are placed only now, after every step that changes bounds has
					// run, using the label sizes measured above.
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryCategoryAxis().GetTitle().HasText() && area.GetPrimaryCategoryAxis().IsVisible)
					{
						PositionAxisTitle(area.GetPrimaryCategoryAxis(), bounds, isHorizontal, valueLabelSize, categoryLabelSize, categoryTickLength);
					}
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetPrimaryValueAxis().GetTitle().HasText() && area.GetPrimaryValueAxis().IsVisible)
					{
						PositionAxisTitle(area.GetPrimaryValueAxis(), bounds, isHorizontal, valueLabelSize, categoryLabelSize, categoryTickLength);
					}
					if (!ChartMath.IsEmptyRectangle(bounds) && area.GetSeriesAxis().GetTitle().HasText() && area.GetSeriesAxis().IsVisible)
					{
						// The series title's offset counts the tick label width plus the tick
						// offset when labels are shown.
						Size seriesTitleLabelSize = seriesLabelSize;
						if (area.GetSeriesAxis().TickLabelPosition != TickLabelPosition.None)
						{
							seriesTitleLabelSize.Width += seriesTickLength;
						}
						PointF[] floorEdge = GetFloorEdge(area);
						// A flat floor edge centres the title on the edge midpoint when elevation
						// is 0 or above. A slanting edge puts it right of the midpoint in
						// quadrants 0, 4 and 8 and left of it in 3 and 7. In quadrants 1, 2, 5 and
						// 6 it keeps its earlier X, and in every slanting case its Y is the edge
						// midpoint.
						if (floorEdge[0].Y == floorEdge[1].Y)
						{
							if (area.Elevation >= 0)
							{
								area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.X = (int)((floorEdge[0].X + floorEdge[1].X) / 2f - (float)(area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.Width / 2));
							}
						}
						else
						{
							switch (quadrant)
							{
							case 0:
							case 4:
							case 8:
								area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.X = (int)((float)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2f + (float)GetRotatedExtent(area, seriesTitleLabelSize));
								break;
							case 1:
							case 2:
							case 5:
							case 6:
								break;
							case 3:
							case 7:
								area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.X = (int)((float)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2f - (float)area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.Width - (float)GetRotatedExtent(area, seriesTitleLabelSize));
								break;
							}
							area.GetSeriesAxis().GetTitle().GetFrameFill().yqb.Y = (int)((float)Math.Abs(floorEdge[0].Y + floorEdge[1].Y) / 2f);
						}
					}
					// Final placement of the data table on elevated vertical charts. In flat-edge
					// quadrants it starts at whichever of wall corners 0 and 1 lies further left
					// and spans the distance between them. A quadrant above 8 returns at once.
					if (!ChartMath.IsEmptyRectangle(bounds) && area.IsDataTableShown && !isHorizontal)
					{
						PointF[] tableCorners = GetWallCorners(area);
						if (area.Elevation > 0)
						{
							switch (quadrant)
							{
							default:
								return;
							case 0:
							case 3:
							case 4:
							case 7:
							case 8:
							{
								int cornerIndex = ((tableCorners[0].X < tableCorners[1].X) ? 0 : 1);
								area.GetDataTable().yrm.X = (int)tableCorners[cornerIndex].X;
								area.GetDataTable().yrm.Y = (int)tableCorners[cornerIndex].Y;
								area.GetDataTable().yrm.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
								break;
							}
							case 1:
							case 2:
							case 5:
							case 6:
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Skipped entirely when FeatureFlags.atbg(8328) returns true. Otherwise it always lays out
		/// first, so no geometry from a previous call is reused. The hint returned by imethod_56 is
		/// kept so each anti-alias switch below can be undone.
		/// </summary>
		internal static void RenderChart(ChartArea area)
		{
			if (FeatureFlags.atbg(8328))
			{
				return;
			}
			LayoutChart(area);
			RenderContext context = area.imethod_0();
			TextRenderingHint originalHint = area.imethod_0().imethod_56();
			SeriesCollection seriesList = area.GetSeriesCollection();
			if (area.GetSeriesCollection().Count != 0 && AxisScaleHelper.GetMaxPointCount(area.GetSeriesCollection().GetInnerList()) != 0)
			{
				// Evaluated after LayoutChart, so for types that pass IsSpecialSeriesType it sees
				// the clamped rotation and elevation.
				bool isHorizontal = AxisScaleHelper.IsSpecialSeriesType(area.Type);
				area.GetPlotArea().yrd();
				int maxPoints = area.GetSeriesCollection().MaxPointCount();
				// The bar crossing is measured along the plot width from its left edge. The column
				// crossing is measured along the plot height from its top, which is bottom minus
				// height.
				float barCrossPosition = AxisScaleHelper.ComputeValueCrossPosition(area.GetPrimaryValueAxis(), (int)area.GetPlotLayout().GetLeft(), (int)area.GetPlotLayout().GetPlotWidth(), isHorizontal);
				double crossAt = area.GetPrimaryValueAxis().CrossAt;
				float columnCrossPosition = AxisScaleHelper.ComputeValueCrossPosition(area.GetPrimaryValueAxis(), (int)(area.GetPlotLayout().GetBottom() - area.GetPlotLayout().GetPlotHeight()), (int)area.GetPlotLayout().GetPlotHeight(), isHorizontal);
				// Category crossing positions are computed for both directions, vertical first and
				// then horizontal.
				AxisScaleHelper.ComputeCategoryCrossPosition(area.GetPrimaryCategoryAxis(), (int)(area.GetPlotLayout().GetBottom() - area.GetPlotLayout().GetPlotHeight()), (int)area.GetPlotLayout().GetPlotHeight(), isHorizontal, area.GetSeriesCollection());
				AxisScaleHelper.ComputeCategoryCrossPosition(area.GetPrimaryCategoryAxis(), (int)area.GetPlotLayout().GetLeft(), (int)area.GetPlotLayout().GetPlotWidth(), isHorizontal, area.GetSeriesCollection());
				// The first sorted series decides between a 3D plot area (only draw bounds
				// updated) and a drawn 2D frame. It is also passed to legend drawing.
				ChartSeries firstSeries = (ChartSeries)area.GetSeriesCollection().GetSortedSeries()[0];
				if (firstSeries.Is3DType())
				{
					area.GetPlotArea().UpdateDrawBounds();
				}
				else
				{
					ChartDrawing.DrawFrame(context, area.GetPlotArea());
				}
				// Taken after UpdateDrawBounds or DrawFrame, so the category labels drawn later
				// use the final draw bounds.
				Rectangle plotArea = area.GetPlotArea().DrawBounds;
				// Caps the series label and every point label to the plot draw bounds before any
				// series is drawn.
				for (int i = 0; i < seriesList.Count; i++)
				{
					DataLabel seriesLabel = seriesList.SeriesAt(i).GetDataLabel();
					seriesLabel.GetSeries().SetMaxWidth(area.GetPlotArea().DrawBounds.Width);
					seriesLabel.GetSeries().SetMaxHeight(area.GetPlotArea().DrawBounds.Height);
					for (int j = 0; j < seriesList[i].Points.Count; j++)
					{
						DataLabel pointLabel = seriesList.SeriesAt(i).GetPoints().GetPoint(j).GetDataLabel();
						pointLabel.GetSeries().SetMaxWidth(area.GetPlotArea().DrawBounds.Width);
						pointLabel.GetSeries().SetMaxHeight(area.GetPlotArea().DrawBounds.Height);
					}
				}
				// Drawn before the type switch. When yrd() returns true the type switch is
				// skipped, and types not listed in it get nothing more here.
				Chart3DRenderer.DrawBar3D(context, area, isHorizontal);
				if (!area.GetPlotArea().yrd())
				{
					switch (area.Type)
					{
					case ChartType.Column:
						ChartSeriesRenderer.Draw3DColumns(context, area, columnCrossPosition, crossAt, maxPoints);
						break;
					case ChartType.StackedColumn:
						ChartSeriesRenderer.DrawStackedColumns(context, area, columnCrossPosition, crossAt, maxPoints, false);
						break;
					case ChartType.PercentStackedColumn:
						ChartSeriesRenderer.DrawStackedColumns(context, area, columnCrossPosition, crossAt, maxPoints, true);
						break;
					case ChartType.Line3D:
						BarChartRenderer.DrawLineSeries(context, area, columnCrossPosition, crossAt, maxPoints);
						break;
					case ChartType.Pie:
					case ChartType.Pie3D:
						PieLabelLayout.RenderPieChart(context, area);
						break;
					case ChartType.ClusteredColumn3D:
					case ChartType.ClusteredCylinder:
					case ChartType.ClusteredCone:
					case ChartType.ClusteredPyramid:
						BarChartRenderer.DrawColumnSeries(context, area, columnCrossPosition, crossAt, maxPoints);
						break;
					case ChartType.StackedColumn3D:
					case ChartType.StackedCylinder:
					case ChartType.StackedCone:
					case ChartType.StackedPyramid:
						BarChartRenderer.DrawStackedColumnSeries(context, area, crossAt, maxPoints);
						break;
					case ChartType.PercentStackedColumn3D:
					case ChartType.PercentStackedCylinder:
					case ChartType.PercentStackedCone:
					case ChartType.PercentStackedPyramid:
						BarChartRenderer.DrawPercentStackedColumns(context, area, crossAt, maxPoints);
						break;
					case ChartType.ClusteredBar3D:
					case ChartType.ClusteredBarCylinder:
					case ChartType.ClusteredBarCone:
					case ChartType.ClusteredBarPyramid:
						BarLayoutHelper.DrawClusteredBars(context, area, barCrossPosition, crossAt, maxPoints);
						break;
					case ChartType.StackedBar3D:
					case ChartType.StackedBarCylinder:
					case ChartType.StackedBarCone:
					case ChartType.StackedBarPyramid:
						BarLayoutHelper.DrawStackedBars(context, area, crossAt, maxPoints);
						break;
					case ChartType.PercentStackedBar3D:
					case ChartType.PercentStackedBarCylinder:
					case ChartType.PercentStackedBarCone:
					case ChartType.PercentStackedBarPyramid:
						BarLayoutHelper.DrawPercentStackedBars(context, area, crossAt, maxPoints);
						break;
					case ChartType.Column3D:
					case ChartType.Cylinder:
					case ChartType.Cone:
					case ChartType.Pyramid:
						BarChartRenderer.Draw3DColumns(context, area, columnCrossPosition, crossAt, maxPoints);
						break;
					}
				}
				// Anti-aliasing is switched on only when both the document fill and the plot fill
				// are transparent. The matching restore below uses the same test, so the two tests
				// must stay identical or the hint is left changed.
				if (area.GetDocument().GetFill().IsTransparent() && area.GetPlotArea().GetFill().IsTransparent())
				{
					area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
				}
				// Horizontal types draw value labels along the bottom with DrawValueLabels, and
				// the rest use DrawAxisLabels.
				if (area.GetPrimaryValueAxis().IsVisible)
				{
					if (isHorizontal)
					{
						AxisLabelLayout.DrawValueLabels(context, area.GetPrimaryValueAxis());
					}
					else
					{
						AxisLabelLayout.DrawAxisLabels(context, area.GetPrimaryValueAxis());
					}
				}
				if (area.GetPrimaryCategoryAxis().IsVisible)
				{
					if (isHorizontal)
					{
						AxisLabelLayout.DrawCategoryLabels(context, area.GetPrimaryCategoryAxis(), maxPoints, plotArea);
					}
					else
					{
						AxisLabelLayout.DrawCategoryAxis(context, area.GetPrimaryCategoryAxis(), maxPoints, plotArea, isHorizontal);
					}
				}
				if (area.GetSeriesAxis().IsVisible)
				{
					AxisLabelLayout.DrawAxisLabels2(context, area.GetSeriesAxis());
				}
				if (area.GetDocument().GetFill().IsTransparent() && area.GetPlotArea().GetFill().IsTransparent())
				{
					area.imethod_0().imethod_57(originalHint);
				}
				// Axis titles are drawn after every tick label, and the chart title after them.
				// Each axis title needs both text and a visible axis.
				if (area.GetPrimaryValueAxis().GetTitle().HasText() && area.GetPrimaryValueAxis().IsVisible)
				{
					DrawAxisTitle(area, context, area.GetPrimaryValueAxis());
				}
				if (area.GetPrimaryCategoryAxis().GetTitle().HasText() && area.GetPrimaryCategoryAxis().IsVisible)
				{
					DrawAxisTitle(area, context, area.GetPrimaryCategoryAxis());
				}
				if (area.GetSeriesAxis().GetTitle().HasText() && area.GetSeriesAxis().IsVisible)
				{
					DrawAxisTitle(area, context, area.GetSeriesAxis());
				}
				if (area.GetTitle().HasText())
				{
					CellTextRenderer.DrawCellText(area, area.GetTitle());
				}
				// The data table has its own anti-alias toggle with the same transparency test as
				// the labels.
				if (area.IsDataTableShown)
				{
					if (area.GetDocument().GetFill().IsTransparent() && area.GetPlotArea().GetFill().IsTransparent())
					{
						area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
					}
					DataTableRenderer.DrawDataTable(context, area.GetDataTable(), isHorizontal);
					if (area.GetDocument().GetFill().IsTransparent() && area.GetPlotArea().GetFill().IsTransparent())
					{
						area.imethod_0().imethod_57(originalHint);
					}
				}
				// The legend test uses the legend frame's fill instead of the plot fill.
				if (area.IsLegendShown)
				{
					if (area.GetDocument().GetFill().IsTransparent() && area.GetLegend().GetLegendFrame().GetFill().IsTransparent())
					{
						area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
					}
					// Uses the PerPointLegend flag that LayoutChart stored from RequiresPerPointLegend. The
					// legend is therefore drawn with the same style it was measured with.
					if (area.Type != ChartType.Pie3D && area.Type != ChartType.Pie && !area.GetLegend().PerPointLegend)
					{
						LegendLayout.DrawLegendItems(context, area.GetLegend(), isHorizontal, firstSeries);
					}
					else
					{
						LegendLayout.DrawGridLegend(context, area.GetLegend(), firstSeries);
					}
					if (area.GetDocument().GetFill().IsTransparent() && area.GetLegend().GetLegendFrame().GetFill().IsTransparent())
					{
						area.imethod_0().imethod_57(originalHint);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(8332) returns false and the type is Pie or Pie3D.
		/// Series with an automatic fill get varied colours. The axis, gridline and data table
		/// settings are set inside the loop, so they are applied once per series.
		/// </summary>
		private static void NormalizePieSettings(ChartArea area)
		{
			if (!FeatureFlags.atbg(8332))
			{
				ChartType type = area.Type;
				if (type == ChartType.Pie || type == ChartType.Pie3D)
				{
					foreach (ChartSeries series in area.GetSeriesCollection())
					{
						if (series.IsFillAutomatic())
						{
							series.IsColorVaried = true;
						}
						area.IsDataTableShown = false;
						area.GetPrimaryCategoryAxis().IsVisible = false;
						area.GetPrimaryCategoryAxis().GetTitle().Text = "";
						area.GetPrimaryValueAxis().IsVisible = false;
						area.GetPrimaryValueAxis().GetTitle().Text = "";
						area.GetPrimaryCategoryAxis().GetMajorGridLines().Formatting = TextFormatting2.None;
						area.GetPrimaryCategoryAxis().GetMinorGridLines().Formatting = TextFormatting2.None;
						area.GetPrimaryValueAxis().GetMajorGridLines().Formatting = TextFormatting2.None;
						area.GetPrimaryValueAxis().GetMinorGridLines().Formatting = TextFormatting2.None;
					}
					// Pie elevation is kept within 1..90. A value of 0 becomes 1.
					if (area.Elevation < 1)
					{
						area.Elevation = 1;
					}
					if (area.Elevation > 90)
					{
						area.Elevation = 90;
					}
				}
			}
		}

		/// <summary>
		/// Projects the four wall corners of the plot box around the centre (method_2, GetBottom).
		/// result[0] and result[1] share a Y value in quadrants 0, 3, 4, 7 and 8, so that front
		/// edge is flat. In quadrants 1, 2, 5 and 6 they differ by heightOffset, so the edge
		/// slants. Callers test wallCorners[0].Y == wallCorners[1].Y to choose between centring a
		/// title under the edge and setting it beside the edge. Returns null when
		/// FeatureFlags.atbg(8336) is true. A quadrant above 8 leaves all four points at (0,0).
		/// </summary>
		internal static PointF[] GetWallCorners(ChartArea area)
		{
			if (FeatureFlags.atbg(8336))
			{
				return default(PointF[]);
			}
			// The box is placed around (GetRight(), GetBottom()) of the plot layout, which is the
			// point the four corners are offset from.
			PointF center = new PointF(area.GetPlotLayout().GetRight(), area.GetPlotLayout().GetBottom());
			// Folds the rotation into 0..45 within each quarter turn. Rotation 100 gives 10, and
			// 60 gives 30.
			int angle = area.Rotation % 90;
			if (angle >= 45)
			{
				angle = 90 - angle;
			}
			int quadrant = area.Rotation / 45;
			float width;
			float depth;
			// In quadrants 1, 2, 5 and 6 the box is seen from its side, so GetDepth and GetPlotWidth swap roles
			// as width and depth. GetFloorEdge, GetLabelAnchor and GetRotatedExtent make the same
			// swap and must keep matching it.
			if (quadrant != 0 && quadrant != 3 && quadrant != 4 && quadrant != 7 && quadrant != 8)
			{
				width = area.GetPlotLayout().GetDepth();
				depth = area.GetPlotLayout().GetPlotWidth();
			}
			else
			{
				width = area.GetPlotLayout().GetPlotWidth();
				depth = area.GetPlotLayout().GetDepth();
			}
			// Example: depth 100 at angle 30 gives a depthOffset of 50, and an elevation of 20
			// gives a heightOffset of about 34.2.
			float depthOffset = depth * (float)Math.Sin(angle * Math.PI / 180.0);
			float heightOffset = depth * (float)Math.Sin(area.Elevation * Math.PI / 180.0);
			PointF[] corners = new PointF[4];
			PointF[] result = new PointF[4];
			switch (quadrant)
			{
			// Trace for quadrant 0 with centre (200, 150), width 300, depthOffset 50 and
			// heightOffset 34: X values 25, 325, 375 and 75, Y values 167, 167, 133 and 133. The
			// result order is corners 0, 1, 3, 2.
			case 0:
			case 8:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[0].X + depthOffset;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[0];
				result[1] = corners[1];
				result[2] = corners[3];
				result[3] = corners[2];
				break;
			case 1:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[0];
				result[1] = corners[1];
				result[2] = corners[3];
				result[3] = corners[2];
				break;
			case 2:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[3];
				result[1] = corners[2];
				result[2] = corners[0];
				result[3] = corners[1];
				break;
			case 3:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[3];
				result[1] = corners[2];
				result[2] = corners[0];
				result[3] = corners[1];
				break;
			case 4:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[3];
				result[1] = corners[2];
				result[2] = corners[0];
				result[3] = corners[1];
				break;
			case 5:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[3];
				result[1] = corners[2];
				result[2] = corners[0];
				result[3] = corners[1];
				break;
			case 6:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[0];
				result[1] = corners[1];
				result[2] = corners[3];
				result[3] = corners[2];
				break;
			case 7:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[0];
				result[1] = corners[1];
				result[2] = corners[3];
				result[3] = corners[2];
				break;
			}
			return result;
		}

		/// <summary>
		/// Uses the same projection as GetWallCorners but returns two points. Corners 1 and 2 are
		/// returned in quadrants 0..3 and 8, and corners 0 and 3 in quadrants 4..7. The edge comes
		/// out flat in quadrants 1, 2, 5 and 6 and slanting in 0, 3, 4, 7 and 8 when there is
		/// elevation, which is the opposite of the wall corners. It returns null when
		/// FeatureFlags.atbg(8340) is true.
		/// </summary>
		internal static PointF[] GetFloorEdge(ChartArea area)
		{
			if (FeatureFlags.atbg(8340))
			{
				return default(PointF[]);
			}
			PointF center = new PointF(area.GetPlotLayout().GetRight(), area.GetPlotLayout().GetBottom());
			int angle = area.Rotation % 90;
			if (angle >= 45)
			{
				angle = 90 - angle;
			}
			int quadrant = area.Rotation / 45;
			float width;
			float depth;
			if (quadrant != 0 && quadrant != 3 && quadrant != 4 && quadrant != 7 && quadrant != 8)
			{
				width = area.GetPlotLayout().GetDepth();
				depth = area.GetPlotLayout().GetPlotWidth();
			}
			else
			{
				width = area.GetPlotLayout().GetPlotWidth();
				depth = area.GetPlotLayout().GetDepth();
			}
			float depthOffset = depth * (float)Math.Sin(angle * Math.PI / 180.0);
			float heightOffset = depth * (float)Math.Sin(area.Elevation * Math.PI / 180.0);
			PointF[] corners = new PointF[4];
			PointF[] result = new PointF[2];
			switch (quadrant)
			{
			case 0:
			case 8:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[0].X + depthOffset;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[1];
				result[1] = corners[2];
				break;
			case 1:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[1];
				result[1] = corners[2];
				break;
			case 2:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[1];
				result[1] = corners[2];
				break;
			case 3:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[1];
				result[1] = corners[2];
				break;
			case 4:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[0];
				result[1] = corners[3];
				break;
			case 5:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[0];
				result[1] = corners[3];
				break;
			case 6:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result[0] = corners[0];
				result[1] = corners[3];
				break;
			case 7:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result[0] = corners[0];
				result[1] = corners[3];
				break;
			}
			return result;
		}

		/// <summary>
		/// Uses the same projection and returns one corner, the point value and category labels are
		/// measured from. With the quadrant 0 trace above, this is corner 0 at (25, 167). A
		/// quadrant above 8 gives PointF.Empty, and FeatureFlags.atbg(8344) returning true gives
		/// the default point.
		/// </summary>
		internal static PointF GetLabelAnchor(ChartArea area)
		{
			if (FeatureFlags.atbg(8344))
			{
				return default(PointF);
			}
			PointF center = new PointF(area.GetPlotLayout().GetRight(), area.GetPlotLayout().GetBottom());
			int angle = area.Rotation % 90;
			if (angle >= 45)
			{
				angle = 90 - angle;
			}
			int quadrant = area.Rotation / 45;
			float width;
			float depth;
			if (quadrant != 0 && quadrant != 3 && quadrant != 4 && quadrant != 7 && quadrant != 8)
			{
				width = area.GetPlotLayout().GetDepth();
				depth = area.GetPlotLayout().GetPlotWidth();
			}
			else
			{
				width = area.GetPlotLayout().GetPlotWidth();
				depth = area.GetPlotLayout().GetDepth();
			}
			float depthOffset = depth * (float)Math.Sin(angle * Math.PI / 180.0);
			float heightOffset = depth * (float)Math.Sin(area.Elevation * Math.PI / 180.0);
			PointF[] corners = new PointF[4];
			PointF result = PointF.Empty;
			switch (quadrant)
			{
			case 0:
			case 8:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[0].X + depthOffset;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result = corners[0];
				break;
			case 1:
				corners[0].X = center.X - (width + depthOffset) / 2f;
				corners[1].X = corners[0].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result = corners[2];
				break;
			case 2:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + depthOffset;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y + heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result = corners[1];
				break;
			case 3:
				corners[1].X = center.X - (width + depthOffset) / 2f;
				corners[0].X = corners[1].X + width;
				corners[2].X = corners[1].X + depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result = corners[3];
				break;
			case 4:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + heightOffset;
				corners[3].Y = corners[2].Y;
				result = corners[2];
				break;
			case 5:
				corners[0].X = center.X + (width + depthOffset) / 2f;
				corners[1].X = corners[0].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result = corners[0];
				break;
			case 6:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - depthOffset;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y - heightOffset;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				result = corners[3];
				break;
			case 7:
				corners[1].X = center.X + (width + depthOffset) / 2f;
				corners[0].X = corners[1].X - width;
				corners[2].X = corners[1].X - depthOffset;
				corners[3].X = corners[2].X - width;
				corners[0].Y = center.Y + heightOffset / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - heightOffset;
				corners[3].Y = corners[2].Y;
				result = corners[1];
				break;
			}
			return result;
		}

		/// <summary>
		/// Uses the same yrd() test under which RenderChart skips the series renderers, so in that
		/// state no axis title is drawn either.
		/// </summary>
		private static void DrawAxisTitle(ChartArea area, RenderContext context, Axis axis)
		{
			if (axis.GetChartArea().GetPlotArea().yrd())
			{
				return;
			}
			CellTextRenderer.DrawCellText(area, axis.GetTitle());
		}

		/// <summary>
		/// Width of a label run along a slanting edge: its length plus its thickness times the sine
		/// of the folded angle. Example: a 40x12 label at rotation 30 gives 40 + (int)(12 × 0.5) =
		/// 46. At rotation 60 (quadrant 1) the two sides swap, giving 12 + 20 = 32.
		/// </summary>
		private static int GetRotatedExtent(ChartArea area, Size labelSize)
		{
			int angle = area.Rotation % 90;
			if (angle >= 45)
			{
				angle = 90 - angle;
			}
			int quadrant = area.Rotation / 45;
			int extent;
			int thickness;
			if (quadrant != 0 && quadrant != 3 && quadrant != 4 && quadrant != 7 && quadrant != 8)
			{
				extent = labelSize.Height;
				thickness = labelSize.Width;
			}
			else
			{
				extent = labelSize.Width;
				thickness = labelSize.Height;
			}
			int slant = (int)(thickness * Math.Sin(angle * Math.PI / 180.0));
			return extent + slant;
		}

		/// <summary>
		/// Skipped when FeatureFlags.atbg(8348) returns true. A vertical axis flips isHorizontal,
		/// so the flag now means the title runs up the side. wasHorizontal keeps the chart-level
		/// value for the flat-edge case.
		/// </summary>
		private static void LayoutAxisTitle(RenderContext context, Axis axis, Rectangle outerBounds, ref Rectangle bounds, bool isHorizontal)
		{
			if (FeatureFlags.atbg(8348))
			{
				return;
			}
			bool wasHorizontal = isHorizontal;
			Size titleSize = Size.Empty;
			ChartArea area = axis.GetChartArea();
			if (axis.GetAxisType() == AxisOrientation.Vertical)
			{
				isHorizontal = !isHorizontal;
			}
			// Side titles are measured within 80% of bounds. On the left only room is taken, and
			// PositionAxisTitle sets X and Y later. On the right, X and Y are set here when the
			// room is too small.
			if (isHorizontal)
			{
				SizeF maxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.8f);
				titleSize = CellTextRenderer.MeasureCellText(area.imethod_0(), axis.GetTitle(), maxSize);
				axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
				PointF anchor = GetLabelAnchor(area);
				if (anchor.X < area.GetPlotLayout().GetRight())
				{
					int leftRoom = (int)(anchor.X - (float)outerBounds.X);
					if (leftRoom < titleSize.Width)
					{
						bounds.X += titleSize.Width;
						bounds.Width -= titleSize.Width;
					}
				}
				else
				{
					int rightRoom = (int)((float)bounds.Right - anchor.X);
					if (rightRoom < titleSize.Width)
					{
						axis.GetTitle().GetFrameFill().yqb.X = bounds.Right - titleSize.Width;
						axis.GetTitle().GetFrameFill().yqb.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
						bounds.Width -= titleSize.Width;
					}
				}
				Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
				return;
			}
			PointF[] wallCorners = GetWallCorners(area);
			// Flat charts put the title at the bottom and take only the shortfall below wall
			// corner 0. Example: Bottom 300 and corner Y 280 leave 20, which fits a 16 px title
			// plus 2 of padding. A corner at 290 would take 8. This branch does not call
			// ArrangeSeries3D.
			if (area.Elevation == 0)
			{
				SizeF maxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.7f);
				titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
				axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
				axis.GetTitle().GetFrameFill().yqb.Y = bounds.Bottom - titleSize.Height - titlePadding;
				int bottomRoom = bounds.Bottom - (int)wallCorners[0].Y;
				if (bottomRoom < titleSize.Height + titlePadding)
				{
					bounds.Height -= titleSize.Height + titlePadding - bottomRoom;
					return;
				}
			}
			else
			{
				if (area.Elevation > 0)
				{
					// With a flat front edge, the title Y comes from bounds for horizontal chart
					// types and otherwise from outerBounds, 4 paddings above its bottom.
					if (wallCorners[0].Y == wallCorners[1].Y)
					{
						SizeF maxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.7f);
						titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
						axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
						int bottomRoom = 0;
						if (wasHorizontal)
						{
							axis.GetTitle().GetFrameFill().yqb.Y = bounds.Bottom - titleSize.Height - titlePadding;
						}
						else
						{
							axis.GetTitle().GetFrameFill().yqb.Y = outerBounds.Bottom - titleSize.Height - titlePadding * 4;
						}
						bottomRoom = bounds.Bottom - (int)wallCorners[0].Y;
						if (bottomRoom < titleSize.Height + titlePadding)
						{
							bounds.Height -= titleSize.Height + titlePadding - bottomRoom;
						}
					}
					else
					{
						// A slanting edge limits the title to 30% of bounds. Quadrants 1 and 5
						// make room left of the edge midpoint, and 2 and 6 make room right of it.
						SizeF maxSize = new SizeF((float)bounds.Width * 0.3f, (float)bounds.Height * 0.3f);
						titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
						axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
						switch (area.Rotation / 45)
						{
						case 1:
						case 5:
							if ((int)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2 - bounds.X < titleSize.Width)
							{
								int shift = titleSize.Width - ((int)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2 - bounds.X);
								bounds.X += shift;
								bounds.Width -= shift;
							}
							break;
						case 2:
						case 6:
							if (bounds.Right - (int)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2 < titleSize.Width)
							{
								int overflow = titleSize.Width - (bounds.Right - (int)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2);
								bounds.Width -= overflow;
							}
							break;
						}
						// The bottom test compares the room below the edge midpoint with the title
						// height, then removes height plus padding minus that room.
						if (bounds.Bottom - (int)Math.Abs(wallCorners[0].Y + wallCorners[1].Y) / 2 < titleSize.Height)
						{
							bounds.Height -= titleSize.Height + titlePadding - (bounds.Bottom - (int)Math.Abs(wallCorners[0].Y + wallCorners[1].Y) / 2);
						}
					}
					Chart3DRenderer.ArrangeSeries3D(area, bounds, isHorizontal);
					return;
				}
				// With negative elevation the title text is cleared, so later HasText tests skip
				// this axis entirely.
				axis.GetTitle().Text = "";
			}
		}

		/// <summary>
		/// Skipped when FeatureFlags.atbg(8352) returns true. It mirrors LayoutAxisTitle but works
		/// from the floor edge. The slanting cases are quadrants 0, 4 and 8 (room on the right) and
		/// 3 and 7 (room on the left), because the floor edge slants where the wall edge is flat.
		/// Negative elevation clears the title.
		/// </summary>
		private static void LayoutSeriesAxisTitle(RenderContext context, Axis axis, ref Rectangle bounds)
		{
			if (FeatureFlags.atbg(8352))
			{
				return;
			}
			Size titleSize = Size.Empty;
			ChartArea area = axis.GetChartArea();
			PointF[] floorEdge = GetFloorEdge(area);
			if (area.Elevation == 0)
			{
				SizeF maxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.7f);
				titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
				axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
				axis.GetTitle().GetFrameFill().yqb.Y = bounds.Bottom - titleSize.Height - titlePadding;
				int bottomRoom = bounds.Bottom - (int)floorEdge[0].Y;
				if (bottomRoom < titleSize.Height + titlePadding)
				{
					bounds.Height -= titleSize.Height + titlePadding - bottomRoom;
				}
				return;
			}
			if (area.Elevation > 0)
			{
				if (floorEdge[0].Y == floorEdge[1].Y)
				{
					SizeF maxSize = new SizeF((float)bounds.Width * 0.8f, (float)bounds.Height * 0.7f);
					titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
					axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
					int bottomRoom = 0;
					axis.GetTitle().GetFrameFill().yqb.Y = bounds.Bottom - titleSize.Height - titlePadding;
					bottomRoom = bounds.Bottom - (int)floorEdge[0].Y;
					if (bottomRoom < titleSize.Height + titlePadding)
					{
						bounds.Height -= titleSize.Height + titlePadding - bottomRoom;
					}
				}
				else
				{
					SizeF maxSize = new SizeF((float)bounds.Width * 0.3f, (float)bounds.Height * 0.3f);
					titleSize = CellTextRenderer.MeasureCellText(context, axis.GetTitle(), maxSize);
					axis.GetTitle().GetFrameFill().yqb.Size = titleSize;
					switch (area.Rotation / 45)
					{
					case 0:
					case 4:
					case 8:
						if (bounds.Right - (int)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2 < titleSize.Width)
						{
							int overflow = titleSize.Width - (bounds.Right - (int)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2);
							bounds.Width -= overflow;
						}
						break;
					case 3:
					case 7:
						if ((int)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2 - bounds.X < titleSize.Width)
						{
							int shift = titleSize.Width - ((int)Math.Abs(floorEdge[0].X + floorEdge[1].X) / 2 - bounds.X);
							bounds.X += shift;
							bounds.Width -= shift;
						}
						break;
					}
					if (bounds.Bottom - (int)Math.Abs(floorEdge[0].Y + floorEdge[1].Y) / 2 < titleSize.Height)
					{
						bounds.Height -= titleSize.Height + titlePadding - (bounds.Bottom - (int)Math.Abs(floorEdge[0].Y + floorEdge[1].Y) / 2);
					}
				}
				Chart3DRenderer.ArrangeSeries3D(area, bounds, false);
				return;
			}
			axis.GetTitle().Text = "";
		}

		/// <summary>
		/// The body runs only when FeatureFlags.atbg(8356) returns true. It sets title positions
		/// from the sizes already stored in the title frames, and moves bounds nowhere.
		/// </summary>
		private static void PositionAxisTitle(Axis axis, Rectangle bounds, bool isHorizontal, Size valueLabelSize, Size categoryLabelSize, int tickLength)
		{
			if (FeatureFlags.atbg(8356))
			{
				bool horizontal = isHorizontal;
				Size labelSize = Size.Empty;
				ChartArea area = axis.GetChartArea();
				// A vertical axis is offset by the value label size, and any other axis by the
				// category label size plus the tick length when its labels are shown.
				if (axis.GetAxisType() == AxisOrientation.Vertical)
				{
					labelSize = valueLabelSize;
					horizontal = !isHorizontal;
				}
				else
				{
					labelSize = categoryLabelSize;
					if (axis.TickLabelPosition != TickLabelPosition.None)
					{
						labelSize.Width += tickLength;
					}
				}
				if (horizontal)
				{
					Size titleSize = axis.GetTitle().GetFrameFill().yqb.Size;
					PointF anchor = GetLabelAnchor(area);
					if (anchor.X < area.GetPlotLayout().GetRight())
					{
						// With tick labels, the title sits left of them. For example, anchor X 75
						// with labels 40 and title 30 gives X 5. Vertically it is centred half of
						// GetPlotHeight above the anchor.
						axis.GetTitle().GetFrameFill().yqb.X = ((axis.TickLabelPosition != TickLabelPosition.None) ? ((int)(anchor.X - (float)labelSize.Width - (float)titleSize.Width)) : ((int)(anchor.X - (float)titleSize.Width)));
						axis.GetTitle().GetFrameFill().yqb.Y = (int)(anchor.Y - area.GetPlotLayout().GetPlotHeight() / 2f - (float)(titleSize.Height / 2));
						return;
					}
					// A title on the right is placed only when it fits between the anchor and
					// bounds.Right. Otherwise its frame keeps its earlier position.
					int rightRoom = (int)((float)bounds.Right - anchor.X);
					if (rightRoom >= titleSize.Width)
					{
						axis.GetTitle().GetFrameFill().yqb.X = ((axis.TickLabelPosition != TickLabelPosition.None) ? ((int)(anchor.X + (float)labelSize.Width)) : ((int)anchor.X));
						axis.GetTitle().GetFrameFill().yqb.Y = (int)(anchor.Y - area.GetPlotLayout().GetPlotHeight() / 2f - (float)(titleSize.Height / 2));
						return;
					}
				}
				else
				{
					PointF[] wallCorners = GetWallCorners(area);
					// With a flat front edge and elevation 0 or above, the title is centred on the
					// edge. Corners at X 25 and 325 with a title 60 wide give X 145.
					if (wallCorners[0].Y == wallCorners[1].Y)
					{
						if (area.Elevation >= 0)
						{
							axis.GetTitle().GetFrameFill().yqb.X = (int)((wallCorners[0].X + wallCorners[1].X) / 2f - (float)(axis.GetTitle().GetFrameFill().yqb.Width / 2));
							return;
						}
					}
					else
					{
						// Rotations 45..89 and 225..269 put the title left of the slanting edge.
						// Other rotations put it right, offset by GetRotatedExtent.
						if (area.Rotation >= 45 && area.Rotation < 90 || (area.Rotation >= 225 && area.Rotation < 270))
						{
							axis.GetTitle().GetFrameFill().yqb.X = (int)((float)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2f - (float)axis.GetTitle().GetFrameFill().yqb.Width - (float)GetRotatedExtent(area, labelSize));
						}
						else
						{
							axis.GetTitle().GetFrameFill().yqb.X = (int)((float)Math.Abs(wallCorners[0].X + wallCorners[1].X) / 2f + (float)GetRotatedExtent(area, labelSize));
						}
						axis.GetTitle().GetFrameFill().yqb.Y = (int)((float)Math.Abs(wallCorners[0].Y + wallCorners[1].Y) / 2f);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(8360) returns true. It replaces the series axis labels
		/// with one per sorted series and sets the range to 0..count. Three series with a
		/// TickMarkSpacing of 1 give major unit 1 and minor unit 0.5.
		/// </summary>
		private static void PopulateSeriesAxisLabels(ChartArea area)
		{
			if (FeatureFlags.atbg(8360))
			{
				Axis seriesAxis = area.GetSeriesAxis();
				ArrayList labels = area.GetSeriesAxis().ynv;
				IList sortedSeries = area.GetSeriesCollection().GetSortedSeries();
				labels.Clear();
				for (int i = 0; i < sortedSeries.Count; i++)
				{
					ChartSeries series = (ChartSeries)sortedSeries[i];
					labels.Add(series.GetSeriesAxisLabel());
				}
				seriesAxis.MinValue = 0.0;
				seriesAxis.MaxValue = (double)sortedSeries.Count;
				seriesAxis.MajorUnit = seriesAxis.TickMarkSpacing;
				seriesAxis.MinorUnit = seriesAxis.MajorUnit / 2.0;
			}
		}

		/// <summary>
		/// Only the two flat stacked column types get a gap width of 20. Every other type keeps its
		/// own value.
		/// </summary>
		private static void ApplyDefaultGapWidth(ChartArea area)
		{
			if (area.Type == ChartType.StackedColumn || area.Type == ChartType.PercentStackedColumn)
			{
				area.GapWidth = 20;
			}
		}

		/// <summary>
		/// Reads AxisScaleHelper defaults when the type is first used. A later change to those
		/// defaults does not reach these fields.
		/// </summary>
		static ChartLayoutHelper()
		{
			outerMargin = AxisScaleHelper.DefaultMajorDivisions;
			labelSpacing = AxisScaleHelper.DefaultMinorDivisions;
			titlePadding = 2;
		}

		/// <summary>
		/// Inset from every edge of the area, and also the Y of the chart title.
		/// </summary>
		private static int outerMargin;

		private static int labelSpacing;

		/// <summary>
		/// Extra gap of 2 px used around bounds, below titles and beside the data table.
		/// </summary>
		private static int titlePadding;
	}
}
