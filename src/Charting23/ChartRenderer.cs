/*
 * Lays out and then draws one chart area. LayoutElements fits the title, legend, axis titles, tick
 * labels and data table into a working Rectangle r. r starts as the chart bounds inset by
 * outerMargin and is shrunk step by step, or grown in inner mode (imethod_3() false and
 * IsInnerMode true), and BarLayout.LayoutSeries is usually called again with the new r.
 * GetBaseCorners, GetAxisEndpoints and GetAxisAnchorPoint project the axis box from GetAxisLayout,
 * Rotation and Elevation, and the fitting steps branch on which edge those helpers report as flat
 * or slanted. Results are written back into the area (title layoutBounds, the data table rectangle
 * aanr, the layout's layoutBounds). RenderChart calls LayoutElements first and then draws from
 * them, using the aaoe legend flag stored during layout to pick the legend entry kind.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Charting23
{
    /// <summary>
    /// All members are static and the struct has no instance fields, so an instance carries no
    /// state; the three spacing fields below are shared by every call and are only read, never
    /// assigned, in this file.
    /// </summary>
    internal struct ChartRenderer
    {
        #region Variables

        /// <summary>
        /// Inset applied on all four sides of GetChartBounds to build the starting working
        /// rectangle, and also the Y of the chart title. Bounds (0,0,400,300) give a starting
        /// rectangle of (10,10,380,280).
        /// </summary>
        static int outerMargin = 10;
        /// <summary>
        /// Gap left between the chart title and the space below it; the title's height plus this
        /// value is taken off the top of the working rectangle.
        /// </summary>
        static int titleSpacing = 8;
        /// <summary>
        /// Small padding used in several places: the plot rectangle is inset by it on every side
        /// before the second series layout, it is added under axis titles when their room is
        /// checked, and it is added to the data table height in octants 0, 3, 4, 7 and 8.
        /// </summary>
        static int innerPadding = 3;

        #endregion //Variables

        #region Methods

        #region Public

        /// <summary>
        /// Runs only when atbg(9764) returns true and the area has at least one series with at
        /// least one point; otherwise the area is left as it was. The steps run in a fixed order:
        /// series flags and levels, compatibility check, chart title, legend, first series layout,
        /// axis titles, user layout bounds, axis scales, then fitting of series axis labels, value
        /// axis labels, category axis labels and the data table, a crowding check and final title
        /// placement. In inner mode each fitting step grows r instead of shrinking it and skips its
        /// LayoutSeries call.
        /// </summary>
        internal static void LayoutElements(ChartModel2.ChartArea area)
        {
            if (Config2.FeatureFlags.atbg(9764))
            {
                Graphics2.RenderContext graphics = area.imethod_0();

                SeriesList.SeriesCollection group = area.GetSeriesCollection();

                // Nothing is laid out unless there is a series and the longest series has a point;
                // the later reads of GetSeriesAt(0) and GetInnerList()[0] come after this check.
                if ((area.GetSeriesCollection().Count != 0) && (Charting6.AxisHelper.GetMaxPointCount(area.GetSeriesCollection().GetSeriesInPlotOrder()) != 0))
                {
                    // This method only sets aald and aale to true, never back to false, so a true
                    // value left from an earlier call stays even when the list is now empty.
                    if (area.NSeries.imethod_0().Count > 0)
                        area.GetSeriesCollection().aald = true;

                    if (area.NSeries.imethod_1().Count > 0)
                        area.GetSeriesCollection().aale = true;

                    // Level lists and leaf labels are built from imethod_0 and imethod_1 for the
                    // primary and secondary side. GetPrimaryLevels, read later when valueSpacing
                    // is computed, returns what is set here, so these setters must stay ahead of
                    // the category label fitting.
                    area.GetSeriesCollection().SetPrimaryLevels(Charting6.AxisHelper.GetLevelLists(area.GetSeriesCollection().imethod_0()));
                    area.GetSeriesCollection().SetSecondaryLevels(Charting6.AxisHelper.GetLevelLists(area.GetSeriesCollection().imethod_1()));

                    area.GetSeriesCollection().SetPrimaryLabels(Charting6.AxisHelper.GetLeafItems(area.GetSeriesCollection().imethod_0()));
                    area.GetSeriesCollection().SetSecondaryLabels(Charting6.AxisHelper.GetLeafItems(area.GetSeriesCollection().imethod_1()));

                    // An empty message lets layout continue. A non-empty one is thrown as
                    // ArgumentException; by then the flags, levels and labels set above are
                    // already stored on the collection, but no geometry has been changed yet.
                    string errMsg = Charting6.AxisHelper.CheckSeriesCompatibility(area);
                    if (errMsg != "")
                        throw new ArgumentException(errMsg);

                    // Pie settings run before text fitting and before the is3D clamp below, so for
                    // an area that passes through both, the 0–44 elevation clamp applied later is
                    // the one that remains.
                    ApplyPieSettings(area);
                    Charting6.AxisHelper.FitAllTextBoxes(area);

                    // The default gap width is written before PrepareAxes runs, so PrepareAxes
                    // sees 20 for the two stacked area types.
                    ApplyDefaultGapWidth(area);

                    cok.MathHelper.PrepareAxes(area.GetCategoryAxis(), area.GetValueAxis(), area.GetSeriesCollection(), area.GetSeriesCollection().GetSeriesAt(0));

                    // is3D, taken from IsMarkerSeriesType, picks between the two geometry paths
                    // used by the fitting steps below: mostly base corner and edge checks when
                    // false, mostly the single anchor point when true.
                    bool is3D = Charting6.AxisHelper.IsMarkerSeriesType(area.Type);

                    // When IsFlatSeries returns false the series axis loses its title text and is
                    // hidden; when true its labels are filled from each series' GetSeriesAxisLabel
                    // by FillSeriesAxisLabels after the axis scales are built.
                    bool hasAxis = Chart.Rendering.BarLayout.IsFlatSeries(area);

                    // First series of the inner list; it is handed to ShrinkPieBounds after the
                    // axis titles are fitted.
                    SeriesModel.Series2 scd = (SeriesModel.Series2)area.GetSeriesCollection().GetInnerList()[0];
                    // For is3D areas elevation and rotation are clamped to 0–44, so a rotation of
                    // 60 becomes 44 and a negative elevation becomes 0. Right after this clamp
                    // Rotation / 45 is 0, so the corner helpers, which divide Rotation the same
                    // way, compute octant 0 for such areas.
                    if (is3D)
                    {
                        if (area.Elevation < 0)
                            area.Elevation = 0;
                        if (area.Elevation > 44)
                            area.Elevation = 44;
                        if (area.Rotation < 0)
                            area.Rotation = 0;
                        if (area.Rotation > 44)
                            area.Rotation = 44;
                    }

                    if (!hasAxis)
                    {
                        // The title text is emptied as well as the axis hidden; later steps test
                        // both the title's IsShown() and the axis's IsVisible before doing
                        // anything with it.
                        area.GetSeriesAxis().GetTitle().Text = "";
                        area.GetSeriesAxis().IsVisible = false;
                    }

                    // r is the chart bounds inset by outerMargin on each side: bounds
                    // (20,30,500,400) give r = (30,40,480,380).
                    System.Drawing.Rectangle r = new System.Drawing.Rectangle(ChartRenderer.outerMargin + area.GetChartBounds().X, ChartRenderer.outerMargin + area.GetChartBounds().Y, area.GetChartBounds().Width - ChartRenderer.outerMargin * 2, area.GetChartBounds().Height - ChartRenderer.outerMargin * 2);

                    if (area.GetTitle().IsShown())
                    {
                        // The title may use at most 80% of r in each direction; with r 480 by 380
                        // that limit is 384 by 304.
                        System.Drawing.SizeF size = new System.Drawing.SizeF(r.Width * 0.8f, r.Height * 0.8f);
                        System.Drawing.Size sz = area.GetTitle().MeasureSize(size);
                        // The title is centred on the chart width and placed outerMargin from the
                        // top: a 120-wide title on a 500-wide chart gets X = 190 and Y = 10.
                        area.GetTitle().GetFrameStyle().layoutBounds.X = (area.GetChartBounds().Width - sz.Width) / 2;
                        area.GetTitle().GetFrameStyle().layoutBounds.Y = ChartRenderer.outerMargin;
                        area.GetTitle().GetFrameStyle().layoutBounds.Size = sz;
                        // The title height plus titleSpacing comes off the top of r: a 24-high
                        // title moves r.Y from 40 to 72 and cuts the height from 380 to 348.
                        r.Y += sz.Height + ChartRenderer.titleSpacing;
                        r.Height -= sz.Height + ChartRenderer.titleSpacing;
                    }

                    // The result is stored on the legend as aaoe; RenderChart reads that flag
                    // instead of calling ListsPoints again, so drawing uses the same entry kind
                    // that is laid out here.
                    bool showLegendKey = dy.LegendItemRenderer.ListsPoints(area);
                    area.GetLegend().aaoe = showLegendKey;

                    Charting6.AxisHelper.ApplySeriesColors(area);

                    SeriesModel.Series2 series;
                    // Pie areas, and areas for which ListsPoints returned true, lay out one entry
                    // per point of the first series; all others get trendline entries added and
                    // then lay out series entries. Both calls take r by reference and may change
                    // it.
                    if (area.IsLegendShown)
                    {
                        if (area.Type != Stacking.ChartType.Pie3DExploded && area.Type != Stacking.ChartType.Pie3D && !showLegendKey)
                        {
                            Charting6.AxisHelper.AddLegendEntriesWithTrendlines(area);
                            dy.LegendItemRenderer.LayoutSeriesEntries(graphics, area.GetLegend(), ref r);
                        }
                        else
                        {
                            series = (SeriesModel.Series2)area.GetSeriesCollection().GetInnerList()[0];
                            dy.LegendItemRenderer.LayoutPointEntries(graphics, area.GetLegend(), series, ref r);
                        }
                    }

                    // First series layout on the rectangle left after the title and legend; the
                    // axis title steps that follow measure against this geometry.
                    Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);

                    // oldRect is a copy taken before either axis title is laid out, so the
                    // category and value title steps both read the same outer rectangle while each
                    // changes r in turn.
                    System.Drawing.Rectangle oldRect = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);

                    //Measures the axis title
                    if (area.GetCategoryAxis().GetTitle().IsShown() && area.GetCategoryAxis().IsVisible)
                        ChartRenderer.LayoutAxisTitle(graphics, area.GetCategoryAxis(), oldRect, ref r, is3D);
                    //Measures the axis title
                    if (area.GetValueAxis().GetTitle().IsShown() && area.GetValueAxis().IsVisible)
                        ChartRenderer.LayoutAxisTitle(graphics, area.GetValueAxis(), oldRect, ref r, is3D);

                    // ShrinkPieBounds takes r by reference along with the first series; it runs
                    // after the axis titles and before r is stored as the layout bounds.
                    Charting21.PieLabelLayout.ShrinkPieBounds(area, ref r, scd);

                    area.GetLayout().layoutBounds = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);

                    // When imethod_3() returns false the layout's own position and size replace r.
                    // The layout is first capped so that X plus Width and Y plus Height do not
                    // exceed 4000: X 3800 with Width 500 becomes Width 200. The resulting pixel
                    // rectangle is then clipped to the area's Width and Height.
                    if (!area.GetLayout().imethod_3())
                    {
                        if (area.GetLayout().Width + area.GetLayout().X > 4000)
                            area.GetLayout().Width = 4000 - area.GetLayout().X;
                        if (area.GetLayout().Height + area.GetLayout().Y > 4000)
                            area.GetLayout().Height = 4000 - area.GetLayout().Y;

                        r.X = area.GetLayout().GetPixelX();
                        r.Y = area.GetLayout().GetPixelY();
                        r.Width = area.GetLayout().GetPixelWidth();
                        r.Height = area.GetLayout().GetPixelHeight();

                        // Right and bottom edges are clipped to the area: r.X 100 with width 560
                        // on an area 600 wide ends with width 500.
                        if (r.Right > area.Width)
                            r.Width = area.Width - r.X;
                        if (r.Bottom > area.Height)
                            r.Height = area.Height - r.Y;
                    }
                    // layoutBounds is stored again because r may have changed above; the
                    // inner-mode swap near the end reads this stored rectangle back into r.
                    area.GetLayout().layoutBounds = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);

                    double logMin;
                    double logMax;

                    // The value range comes from the series in plot order; logMin, logMax and
                    // isLogValid are kept so the second value axis layout near the end can reuse
                    // them.
                    bool isLogValid = Charting6.AxisHelper.CalculateValueRange(group.GetSeriesInPlotOrder(), out logMin, out logMax, area.GetValueAxis());

                    // The value axis auto settings (major unit, minor unit, maximum) and its
                    // title-shown state are saved before the first LayoutValueAxis call and
                    // restored before the second, so the second call starts from these settings
                    // whatever the first left behind.
                    bool isFormatted = area.GetValueAxis().IsMajorUnitAuto();
                    bool isFormattedEx = area.GetValueAxis().IsMinorUnitAuto();
                    bool isLinearFormatted = area.GetValueAxis().IsMaxAuto();
                    bool isFormattedAsImportedText = area.GetValueAxis().IsTitleShown();

                    // First value axis layout against r as it stands; it is passed the axis
                    // gridLines list, whose count the crowding check near the end tests.
                    Charting6.AxisHelper.LayoutValueAxis(graphics, area.GetValueAxis(), logMax, logMin, isLogValid, area.GetValueAxis().gridLines, area.Type, r, is3D, group.GetSeriesAt(0));

                    Charting6.AxisHelper.PopulateCategoryLabels(graphics, area.GetCategoryAxis(), area.GetCategoryAxis().gridLines, r, area.Type, group, is3D);

                    // Only when hasAxis is true does the series axis get one label per series and
                    // a scale from 0 to the series count.
                    if (hasAxis)
                        ChartRenderer.FillSeriesAxisLabels(area);

                    //Updates the area plotted
                    if (!cok.MathHelper.IsEmpty(r))
                    {
                        // A non-empty r is inset by innerPadding on every side before the series
                        // are laid out again: (100,50,300,200) becomes (103,53,294,194).
                        r.X += ChartRenderer.innerPadding;
                        r.Y += ChartRenderer.innerPadding;

                        r.Width -= 2 * ChartRenderer.innerPadding;
                        r.Height -= 2 * ChartRenderer.innerPadding;

                        Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);
                    }

                    // Overlapping labels are hidden after the padded layout, so the check works on
                    // the geometry that layout produced.
                    Charting22.AxisRenderer.HideOverlappingLabels(area);

                    // The depth axis title is fitted only when hasAxis is true and the series axis
                    // title is shown and visible; r is passed by reference and may grow or shrink.
                    if (hasAxis)
                        if (area.GetSeriesAxis().GetTitle().IsShown())
                            if (area.GetSeriesAxis().IsVisible)
                                ChartRenderer.LayoutDepthAxisTitle(graphics, area.GetSeriesAxis(), ref r);

                    bool isFound = false;

                    // Octant of the rotation in 45-degree steps: 0–44 gives 0, 100 gives 2, 360
                    // gives 8. The corner helpers divide the same way, so the case lists below
                    // match the octants in which those helpers report a flat or a slanted edge.
                    int rotation = area.Rotation / 45;
                    //Measures data table
                    if ((!cok.MathHelper.IsEmpty(r)) && area.IsDataTableShown)
                    {
                        // Data table fitting: series legend entries are added first, then the
                        // header size and body height are measured against r. Header height plus
                        // body height becomes the height of aanr; a 60-by-20 header and an 80-high
                        // body give 100.
                        Charting6.AxisHelper.AddSeriesLegendEntries(area);

                        System.Drawing.Size maxLabelSize = Charting8.DataTableRenderer.MeasureDataTable(graphics, area.GetDataTable());
                        area.GetDataTable().SetHeaderSize(maxLabelSize);

                        int tableHeight = Charting8.DataTableRenderer.LayoutDataTableHeight(graphics, area.GetDataTable(), r);
                        area.GetDataTable().SetBodyHeight(tableHeight);

                        int tempTableHeight = maxLabelSize.Height + tableHeight;
                        area.GetDataTable().aanr.Height = tempTableHeight;

                        ChartRenderer.GetBaseCorners(area);

                        // With positive elevation on the non-is3D path the octant decides
                        // placement. In octants 1, 2, 5 and 6 the table sits under r, shifted
                        // right by the header width; in 0, 3, 4, 7 and 8 only r changes here and
                        // the table is positioned from the base corners at the end of this method.
                        if ((area.Elevation > 0) && (!is3D))
                        {
                            switch (rotation)
                            {
                                case 1:
                                case 2:
                                case 5:
                                case 6:
                                    // Normal mode takes the table height off r first and puts the
                                    // table at the new bottom: with r (50,40,400,300) and the
                                    // sizes above, r becomes 200 high and the table gets X 110, Y
                                    // 240 and width 340. Inner mode places the table at the old
                                    // bottom and grows r instead.
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    {
                                        area.GetDataTable().aanr.X = r.X + maxLabelSize.Width;
                                        area.GetDataTable().aanr.Y = r.Bottom;
                                        area.GetDataTable().aanr.Width = r.Width - maxLabelSize.Width;

                                        r.Height += tempTableHeight;
                                    }
                                    else
                                    {
                                        r.Height -= tempTableHeight;
                                        area.GetDataTable().aanr.X = r.X + maxLabelSize.Width;
                                        area.GetDataTable().aanr.Y = r.Bottom;
                                        area.GetDataTable().aanr.Width = r.Width - maxLabelSize.Width;
                                    }
                                    break;
                                case 0:
                                case 3:
                                case 4:
                                case 7:
                                case 8:
                                    // Here r changes by the table height plus innerPadding and its
                                    // left edge moves by the header width: in normal mode it
                                    // shrinks and moves right, in inner mode it grows and moves
                                    // left. The category tick labels and tick marks are then set
                                    // to None.
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    {
                                        r.Height += tempTableHeight + ChartRenderer.innerPadding;
                                        r.X -= maxLabelSize.Width;

                                        r.Width += maxLabelSize.Width;
                                    }
                                    else
                                    {
                                        r.Height -= tempTableHeight + ChartRenderer.innerPadding;
                                        r.X += maxLabelSize.Width;

                                        r.Width -= maxLabelSize.Width;
                                    }

                                    //Hides the category tick labels and tick marks to avoid the overlapping of labels and the data table
                                    area.GetCategoryAxis().TickLabelPosition = boz.TickLabelPosition.None;
                                    area.GetCategoryAxis().MajorTickMark = bpl.TickMarkType.None;
                                    area.GetCategoryAxis().MinorTickMark = bpl.TickMarkType.None;
                                    break;
                            }
                        }
                        else
                        {
                            // Zero or negative elevation, or the is3D path, uses the same
                            // placement as octants 1, 2, 5 and 6.
                            if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                            {
                                area.GetDataTable().aanr.X = r.X + maxLabelSize.Width;
                                area.GetDataTable().aanr.Y = r.Bottom;
                                area.GetDataTable().aanr.Width = r.Width - maxLabelSize.Width;

                                r.Height += tempTableHeight;
                            }
                            else
                            {
                                r.Height -= tempTableHeight;
                                area.GetDataTable().aanr.X = r.X + maxLabelSize.Width;
                                area.GetDataTable().aanr.Y = r.Bottom;
                                area.GetDataTable().aanr.Width = r.Width - maxLabelSize.Width;
                            }

                        }

                        // Series are laid out again only outside inner mode, the same rule every
                        // later fitting step follows.
                        if (area.GetLayout().imethod_3() || !area.IsInnerMode)
                            Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);
                    }

                    // Length of the longest series; in the slanted cases it divides the edge's
                    // vertical extent to give a per-label step.
                    int labelsCount = area.GetSeriesCollection().GetMaxPointCount();

                    // The series axis tick labels are measured against the current r. Their
                    // spacing is the label offset scaled by chart height over 4000 in integer
                    // arithmetic: offset 100 on a 400-high chart gives 10, offset 50 on a 300-high
                    // chart gives 3.
                    System.Drawing.Size axisTitleSize = Charting22.AxisRenderer.MeasureTickLabels(graphics, area.GetSeriesAxis(), area.GetSeriesAxis().gridLines, r);
                    int axisTitleSpacing = area.GetSeriesAxis().GetTickLabels().Offset * area.GetChartBounds().Height / 4000;

                    // Series axis label fitting runs only for a non-empty r and a visible series
                    // axis whose tick labels are not None. xTitleSize then holds the series axis
                    // title's current layout size.
                    if ((!cok.MathHelper.IsEmpty(r)) && (area.GetSeriesAxis().TickLabelPosition != boz.TickLabelPosition.None) && (area.GetSeriesAxis().IsVisible))
                    {
                        System.Drawing.Size xTitleSize = new System.Drawing.Size(0, 0);

                        if (area.GetSeriesAxis().IsVisible)
                            xTitleSize = area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.Size;

                        if (!is3D)
                        {
                            // The two endpoints of the series axis edge drive the non-is3D checks;
                            // minIndex picks the endpoint with the larger Y, the one lower on
                            // screen.
                            System.Drawing.PointF[] bds = ChartRenderer.GetAxisEndpoints(area);
                            int minIndex = 0;
                            if (bds[0].Y < bds[1].Y)
                                minIndex = 1;

                            //get the rotation angle
                            float angle = (float)System.Math.Abs(((bds[1].Y - bds[0].Y) / labelsCount));

                            // angle is the edge's vertical extent divided by labelsCount:
                            // endpoints 60 pixels apart with 12 labels give 5. sz is the room one
                            // row of labels needs, label height plus spacing.
                            int sz = axisTitleSize.Height + axisTitleSpacing;
                            // Only positive elevation adjusts r here; at zero or negative
                            // elevation on this path the series axis labels take no extra room.
                            if (area.Elevation > 0)
                            {
                                // A flat edge (octants 1, 2, 5 and 6) needs sz pixels between it
                                // and the title above r's bottom. With r.Bottom 400, a 20-high
                                // title and the edge at Y 370 there are 10 pixels; with sz 25, r's
                                // height changes by 15, growing in inner mode and shrinking
                                // otherwise.
                                if (bds[0].Y == bds[1].Y)
                                {
                                    if (r.Bottom - xTitleSize.Height - (int)bds[0].Y < sz)
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                            r.Height += sz - (r.Bottom - xTitleSize.Height - (int)bds[0].Y);
                                        else
                                            r.Height -= sz - (r.Bottom - xTitleSize.Height - (int)bds[0].Y);
                                }
                                else
                                {
                                    // A slanted edge (octants 0, 3, 4, 7 and 8) needs horizontal
                                    // room for the title plus the labels' rotated extent; the
                                    // spacing is added to the label width when the category axis
                                    // shows tick labels.
                                    System.Drawing.Size axisSz = axisTitleSize;

                                    if (area.GetCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None)
                                        axisSz.Width += axisTitleSpacing;

                                    int tickLabelWidth = xTitleSize.Width + ChartRenderer.GetRotatedExtent(area, axisSz);

                                    // Octants 3 and 7 check the room left of the edge midpoint,
                                    // octants 0, 4 and 8 the room right of it, and r changes by
                                    // the shortfall only. The midpoint is truncated to int before
                                    // halving: X values 150.6 and 249.9 give 400 / 2 = 200.
                                    switch (rotation)
                                    {
                                        case 3:
                                        case 7:
                                            if ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - r.X < tickLabelWidth)
                                            {
                                                int diff2 = tickLabelWidth - ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - r.X);

                                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                                {
                                                    r.X -= diff2;
                                                    r.Width += diff2;
                                                }
                                                else
                                                {
                                                    r.X += diff2;
                                                    r.Width -= diff2;
                                                }
                                            }
                                            break;

                                        case 0:
                                        case 4:
                                        case 8:
                                            if ((int)r.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2 < tickLabelWidth)
                                            {
                                                int diff2 = tickLabelWidth - ((int)r.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2);

                                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                                    r.Width += diff2;
                                                else
                                                    r.Width -= diff2;
                                            }
                                            break;
                                    }

                                    // x is angle scaled by the sine of the elevation and is added
                                    // to the room below the lower endpoint before that room is
                                    // compared with the label height: angle 5 at elevation 30 adds
                                    // 2.5.
                                    float x = angle * (float)Math.Sin(area.Elevation * Math.PI / 180);

                                    if ((int)(r.Bottom - bds[minIndex].Y + x) < axisTitleSize.Height)
                                    {
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                            r.Height += axisTitleSize.Height - (int)(r.Bottom - bds[minIndex].Y + x);
                                        else
                                            r.Height -= axisTitleSize.Height - (int)(r.Bottom - bds[minIndex].Y + x);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On the is3D path the anchor point's distance from r's left edge must
                            // hold the label width plus spacing; if it does not, r moves by the
                            // full sz rather than by the shortfall.
                            System.Drawing.PointF bds = ChartRenderer.GetAxisAnchorPoint(area);

                            int sz = axisTitleSize.Width + axisTitleSpacing;
                            int szSpare = (int)(bds.X - r.X);
                            if (szSpare < sz)
                            {
                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                {
                                    r.X -= sz;
                                    r.Width += sz;
                                }
                                else
                                {
                                    r.X += sz;
                                    r.Width -= sz;
                                }
                            }
                        }

                        if (area.GetLayout().imethod_3() || !area.IsInnerMode)
                            Chart.Rendering.BarLayout.LayoutSeries(area, r, false);
                    }

                    // zSize is the value axis label size; besides this step it is passed to
                    // PositionAxisTitle, which uses it for vertical axes.
                    System.Drawing.Size zSize = Charting22.AxisRenderer.MeasureLabelSize(graphics, area.GetValueAxis(), group.GetSeriesAt(0), is3D);

                    if ((!cok.MathHelper.IsEmpty(r)) && (area.GetValueAxis().TickLabelPosition != boz.TickLabelPosition.None) && (area.GetValueAxis().IsVisible))
                    {
                        if (!is3D)
                        {
                            // The anchor point decides which side the value labels sit on: left of
                            // the axis layout's right edge means the room between r's left edge
                            // and the anchor must hold them.
                            System.Drawing.PointF bds = ChartRenderer.GetAxisAnchorPoint(area);

                            //Avoid the intersection of the axis crosses and the left or right side of the plot area border
                            if (bds.X < area.GetAxisLayout().GetRight())
                            {
                                // The value title width is taken from the spare room, and the data
                                // table header width from the needed width when a table is shown.
                                // If the room is short, r moves by the whole needed width: spare
                                // 30 against sz 50 shifts r by 50.
                                int szSpare = (int)(bds.X - r.X);
                                if (!isFound)
                                    szSpare -= area.GetValueAxis().GetTitle().GetFrameStyle().layoutBounds.Size.Width;

                                int sz = zSize.Width;
                                if (area.IsDataTableShown)
                                    sz -= area.GetDataTable().GetHeaderSize().Width;

                                if (szSpare < sz)
                                {
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    {
                                        r.X -= sz;
                                        r.Width += sz;
                                    }
                                    else
                                    {
                                        r.X += sz;
                                        r.Width -= sz;
                                    }
                                }
                            }
                            else
                            {
                                // Labels on the right: if fewer than zSize.Width pixels remain
                                // between the anchor and r's right edge, r's width changes by the
                                // full label width.
                                int sz = (int)(r.Right - bds.X);

                                if (sz < zSize.Width)
                                {
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                        r.Width += zSize.Width;
                                    else
                                        r.Width -= zSize.Width;
                                }
                            }

                            // In octants 1, 2, 5 and 6 at zero or positive elevation, half the
                            // label height must fit below the anchor; with zSize.Height 15 the
                            // half is 7 by integer division and r.Height changes by 7.
                            if (area.Elevation >= 0)
                            {
                                switch (rotation)
                                {
                                    case 1:
                                    case 2:
                                    case 5:
                                    case 6:
                                        if (r.Bottom - bds.Y < (int)(zSize.Height / 2))
                                        {
                                            if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                                r.Height += (int)(zSize.Height / 2);
                                            else
                                                r.Height -= (int)(zSize.Height / 2);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // At negative elevation the room above the axis top, the anchor's
                                // Y minus the axis height minus r.Y, is checked against half the
                                // label height, and r's top moves by that half if short. r.Height
                                // then changes by the half in every case, so in normal mode the
                                // bottom rises by it as well.
                                if (bds.Y - area.GetAxisLayout().GetHeight() - r.Y < (int)(zSize.Height / 2))
                                {
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                        r.Y -= (int)(zSize.Height / 2);
                                    else
                                        r.Y += (int)(zSize.Height / 2);
                                }
                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    r.Height += (int)(zSize.Height / 2);
                                else
                                    r.Height -= (int)(zSize.Height / 2);
                            }
                        }
                        else
                        {
                            // is3D path: the first base corner's Y must leave zSize.Height pixels
                            // above r's bottom; r's height changes by the shortfall.
                            System.Drawing.PointF[] ptz = ChartRenderer.GetBaseCorners(area);

                            int sz = (int)zSize.Height;

                            if (r.Bottom - (int)ptz[0].Y < sz)
                            {
                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    r.Height += (int)(sz - (r.Bottom - (int)ptz[0].Y));
                                else
                                    r.Height -= (int)(sz - (r.Bottom - (int)ptz[0].Y));
                            }
                        }
                        if (area.GetLayout().imethod_3() || !area.IsInnerMode)
                            Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);
                    }

                    // Category tick labels are measured against r with labelsCount and the first
                    // series. valueSpacing rounds the offset plus both tick indexes by adding 0.5
                    // before truncating, then multiplies by one plus the number of primary levels:
                    // 6 with 2 levels becomes 18.
                    System.Drawing.Size valueSize = Charting22.AxisRenderer.MeasureTickLabels(graphics, area.GetCategoryAxis(), r, r, labelsCount, is3D, group.GetSeriesAt(0));
                    int valueSpacing = (int)(area.GetCategoryAxis().GetTickLabels().GetOffsetPixels() + area.GetCategoryAxis().GetMinTickIndex() + area.GetCategoryAxis().GetMaxTickIndex() + 0.5);
                    if (group.GetPrimaryLevels() != null)
                        valueSpacing += valueSpacing * group.GetPrimaryLevels().Length;

                    // Category label fitting mirrors the series axis step but uses the base
                    // corners, so the flat and slanted octants swap: flat in 0, 3, 4, 7 and 8,
                    // slanted in 1, 2, 5 and 6. It also runs at zero elevation, where yTemp is 0,
                    // both corners share a Y and the flat branch is taken.
                    if ((!cok.MathHelper.IsEmpty(r)) && (area.GetCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None) && (area.GetCategoryAxis().IsVisible))
                    {
                        int minIndex = 0;

                        System.Drawing.Size yTitleSize = new System.Drawing.Size(0, 0);

                        if (area.GetCategoryAxis().GetTitle().IsShown())
                            yTitleSize = area.GetCategoryAxis().GetTitle().GetFrameStyle().layoutBounds.Size;

                        if (!is3D)
                        {
                            System.Drawing.PointF[] bds = ChartRenderer.GetBaseCorners(area);

                            // minIndex again picks the corner lower on screen; angle and sz are
                            // formed as in the series axis step, here from the category label size
                            // and valueSpacing.
                            if (bds[0].Y < bds[1].Y)
                                minIndex = 1;

                            float angle = (float)System.Math.Abs(((bds[1].Y - bds[0].Y) / labelsCount));
                            int sz = valueSize.Height + valueSpacing;
                            if (area.Elevation >= 0)
                            {
                                if (bds[0].Y == bds[1].Y)
                                {
                                    if (r.Bottom - yTitleSize.Height - (int)bds[0].Y < sz)
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                            r.Height += sz - (r.Bottom - yTitleSize.Height - (int)bds[0].Y);
                                        else
                                            r.Height -= sz - (r.Bottom - yTitleSize.Height - (int)bds[0].Y);
                                }
                                else
                                {
                                    System.Drawing.Size axisSz = valueSize;
                                    if (area.GetCategoryAxis().TickLabelPosition != boz.TickLabelPosition.None)
                                        axisSz.Width += valueSpacing;

                                    int tickLabelWidth = yTitleSize.Width + ChartRenderer.GetRotatedExtent(area, axisSz);
                                    // Octants 1 and 5 check the room left of the edge midpoint and
                                    // octants 2 and 6 the room right of it; r changes by the
                                    // shortfall, as in the series axis step.
                                    switch (rotation)
                                    {
                                        case 1:
                                        case 5:
                                            if ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - r.X < tickLabelWidth)
                                            {
                                                int diff2 = tickLabelWidth - ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - r.X);

                                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                                {
                                                    r.X -= diff2;
                                                    r.Width += diff2;
                                                }
                                                else
                                                {
                                                    r.X += diff2;
                                                    r.Width -= diff2;
                                                }
                                            }
                                            break;

                                        case 2:
                                        case 6:
                                            if ((int)r.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2 < tickLabelWidth)
                                            {
                                                int diff2 = tickLabelWidth - ((int)r.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2);

                                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                                    r.Width += diff2;
                                                else
                                                    r.Width -= diff2;
                                            }
                                            break;
                                    }

                                    // The same elevation-scaled allowance is added to the room
                                    // below the lower corner before it is compared with the label
                                    // height.
                                    float x = angle * (float)Math.Sin(area.Elevation * Math.PI / 180);

                                    if ((int)(r.Bottom - bds[minIndex].Y + x) < (int)(valueSize.Height))
                                    {
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                            r.Height += (int)(valueSize.Height) - (int)(r.Bottom - bds[minIndex].Y + x);
                                        else
                                            r.Height -= (int)(valueSize.Height) - (int)(r.Bottom - bds[minIndex].Y + x);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // is3D path: the anchor's distance from r's left edge must hold the
                            // label width plus valueSpacing, else r moves by that full amount.
                            System.Drawing.PointF bds = ChartRenderer.GetAxisAnchorPoint(area);

                            int sz = valueSize.Width + valueSpacing;
                            int szSpare = (int)(bds.X - r.X);
                            if (szSpare < sz)
                            {
                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                {
                                    r.X -= sz;
                                    r.Width += sz;
                                }
                                else
                                {
                                    r.X += sz;
                                    r.Width -= sz;
                                }

                            }
                        }
                        if (area.GetLayout().imethod_3() || !area.IsInnerMode)
                            Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);
                    }

                    if ((!cok.MathHelper.IsEmpty(r)) && area.IsDataTableShown)
                    {
                        // Second data table pass: the body height is measured again against the
                        // latest r and applied only when larger. A body that was 80 and now
                        // measures 95 gives delta 15, which is added to the table height and
                        // worked into r and the table position below.
                        int newTableHeight = Charting8.DataTableRenderer.LayoutDataTableHeight(graphics, area.GetDataTable(), r);
                        if (newTableHeight > area.GetDataTable().GetBodyHeight())
                        {
                            int delta = newTableHeight - area.GetDataTable().GetBodyHeight();
                            area.GetDataTable().SetBodyHeight(newTableHeight);
                            area.GetDataTable().aanr.Height += delta;

                            ChartRenderer.GetBaseCorners(area);

                            // Same octant split as the first pass. In octants 1, 2, 5 and 6 and on
                            // the else path, normal mode takes delta off r and raises the table by
                            // delta so its bottom stays put; inner mode grows r and lowers the
                            // table.
                            if ((area.Elevation > 0) && (!is3D))
                            {
                                switch (rotation)
                                {
                                    case 1:
                                    case 2:
                                    case 5:
                                    case 6:
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                        {
                                            area.GetDataTable().aanr.Y += delta;
                                            r.Height += delta;
                                        }
                                        else
                                        {
                                            r.Height -= delta;
                                            area.GetDataTable().aanr.Y -= delta;
                                        }
                                        break;
                                    case 0:
                                    case 3:
                                    case 4:
                                    case 7:
                                    case 8:

                                        // Octants 0, 3, 4, 7 and 8 change r by delta plus
                                        // innerPadding and leave the table position to the final
                                        // placement step; category tick labels and marks are set
                                        // to None again.
                                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                        {
                                            r.Height += (delta + ChartRenderer.innerPadding);
                                        }
                                        else
                                        {
                                            r.Height -= (delta + ChartRenderer.innerPadding);
                                        }
                                        //Hides the category tick labels and tick marks to avoid the overlapping of labels and the data table
                                        area.GetCategoryAxis().TickLabelPosition = boz.TickLabelPosition.None;
                                        area.GetCategoryAxis().MajorTickMark = bpl.TickMarkType.None;
                                        area.GetCategoryAxis().MinorTickMark = bpl.TickMarkType.None;
                                        break;
                                }
                            }
                            else
                            {
                                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                {
                                    area.GetDataTable().aanr.Y += delta;
                                    r.Height += delta;
                                }
                                else
                                {
                                    r.Height -= delta;
                                    area.GetDataTable().aanr.Y -= delta;
                                }
                            }

                            if (area.GetLayout().imethod_3() || !area.IsInnerMode)
                                Chart.Rendering.BarLayout.LayoutSeries(area, r, is3D);
                        }
                    }

                    if (area.GetValueAxis().IsVisible)
                    {
                        // Crowding check for the value axis: the measured label extent is compared
                        // with the axis layout's height, or its width on the is3D path, rounded up
                        // by Ceiling. The axis is laid out again only when the major unit was
                        // automatic, there are more than 3 gridlines and the labels exceed a
                        // non-zero room, such as 8 gridlines with 180 pixels of labels over 150
                        // pixels of axis.
                        int tickLabelWidth = Charting6.AxisHelper.MeasureLabelExtent(graphics, area.GetValueAxis(), is3D, group.GetSeriesAt(0), r);
                        int remainSize = 0;
                        if (is3D)
                            remainSize = cok.MathHelper.Ceiling(area.GetAxisLayout().GetWidth());
                        else
                            remainSize = cok.MathHelper.Ceiling(area.GetAxisLayout().GetHeight());

                        if (isFormatted && area.GetValueAxis().gridLines.Count > 3 && tickLabelWidth > remainSize && remainSize != 0)
                        {
                            // The gridLines list is emptied and the saved auto settings restored
                            // before the axis is laid out again against the current r; this call
                            // takes the chart type from the first series rather than from
                            // area.Type.
                            area.GetValueAxis().gridLines.Clear();
                            area.GetValueAxis().SetMajorUnitAuto(isFormatted);
                            area.GetValueAxis().SetMinorUnitAuto(isFormattedEx);
                            area.GetValueAxis().SetMaxAuto(isLinearFormatted);
                            area.GetValueAxis().SetTitleShown(isFormattedAsImportedText);

                            Charting6.AxisHelper.LayoutValueAxis(graphics, area.GetValueAxis(), logMax, logMin, isLogValid, area.GetValueAxis().gridLines, area.GetSeriesCollection().GetSeriesAt(0).GetChartType(), r, is3D, area.GetSeriesCollection().GetSeriesAt(0));
                        }
                    }

                    // Inner mode, pie types excluded: r takes back the rectangle stored in
                    // layoutBounds and layoutBounds takes the grown rectangle, so the title
                    // positioning below works from the rectangle read back.
                    if ((area.GetLayout().imethod_3() != true) && area.IsInnerMode && (area.Type != Stacking.ChartType.Pie3D) && (area.Type != Stacking.ChartType.Pie3DExploded))
                    {
                        System.Drawing.Rectangle newRect = new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);
                        r = new System.Drawing.Rectangle(area.GetLayout().layoutBounds.X, area.GetLayout().layoutBounds.Y, area.GetLayout().layoutBounds.Width, area.GetLayout().layoutBounds.Height);

                        area.GetLayout().layoutBounds = new System.Drawing.Rectangle(newRect.X, newRect.Y, newRect.Width, newRect.Height);
                    }

                    // Axis titles are positioned last from the final r and the sizes measured
                    // above: zSize for vertical axes, valueSize plus valueSpacing for the others.
                    if (area.GetCategoryAxis().GetTitle().IsShown())
                        if (area.GetCategoryAxis().IsVisible)
                            ChartRenderer.PositionAxisTitle(area.GetCategoryAxis(), r, is3D, zSize, valueSize, valueSpacing);

                    if (area.GetValueAxis().GetTitle().IsShown())
                        if (area.GetValueAxis().IsVisible)
                            ChartRenderer.PositionAxisTitle(area.GetValueAxis(), r, is3D, zSize, valueSize, valueSpacing);

                    if (area.GetSeriesAxis().GetTitle().IsShown())
                    {
                        //Set the position of the axis title
                        if (area.GetSeriesAxis().IsVisible)
                        {
                            // Series axis title: the label width includes axisTitleSpacing when
                            // the series axis shows tick labels. On a flat edge the title is
                            // centred on the edge midpoint at zero or positive elevation and keeps
                            // its Y; on a slanted edge it goes left of the midpoint in octants 3
                            // and 7 and right of it in 0, 4 and 8, and its Y becomes the midpoint
                            // Y.
                            System.Drawing.Size axisSz = axisTitleSize;

                            if (area.GetSeriesAxis().TickLabelPosition != boz.TickLabelPosition.None)
                                axisSz.Width += axisTitleSpacing;

                            System.Drawing.PointF[] bds = ChartRenderer.GetAxisEndpoints(area);
                            if (bds[0].Y == bds[1].Y)
                            {
                                if (area.Elevation >= 0)
                                    area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.X = (int)((bds[0].X + bds[1].X) / 2 - area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.Width / 2);
                            }
                            else
                            {
                                switch (rotation)
                                {
                                    case 3:
                                    case 7:
                                        // Left placement: midpoint X 200, an 80-wide title and a
                                        // rotated extent of 64 give X = 56.
                                        area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.X = (int)(Math.Abs(bds[0].X + bds[1].X) / 2 - area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.Width - ChartRenderer.GetRotatedExtent(area, axisSz));
                                        break;
                                    case 0:
                                    case 4:
                                    case 8:
                                        area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.X = (int)(Math.Abs(bds[0].X + bds[1].X) / 2 + ChartRenderer.GetRotatedExtent(area, axisSz));
                                        break;
                                }
                                area.GetSeriesAxis().GetTitle().GetFrameStyle().layoutBounds.Y = (int)Math.Abs((bds[0].Y + bds[1].Y) / 2);
                            }
                        }
                    }

                    if ((area.IsDataTableShown) && (!is3D))
                    {
                        // Final data table placement for octants 0, 3, 4, 7 and 8 at positive
                        // elevation on the non-is3D path: the table spans the first base edge.
                        // Corners (320,300) and (120,300) give index 1, X 120, Y 300 and width
                        // 200.
                        System.Drawing.PointF[] pt = ChartRenderer.GetBaseCorners(area);
                        
                        if (area.Elevation > 0)
                        {
                            switch (rotation)
                            {
                                case 0:
                                case 3:
                                case 4:
                                case 7:
                                case 8:
                                    int index = pt[0].X < pt[1].X ? 0 : 1;
                                    area.GetDataTable().aanr.X = (int)Math.Min(pt[index].X, pt[1 - index].X);
                                    area.GetDataTable().aanr.Y = (int)pt[index].Y;
                                    area.GetDataTable().aanr.Width = (int)Math.Abs(pt[1].X - pt[0].X);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays the area out again through LayoutElements and then, for an area with series and
        /// points, draws the series, axis labels, axis titles, chart title, data table and legend
        /// in that order. Nothing happens unless atbg(9768) returns true.
        /// </summary>
        internal static void RenderChart(ChartModel2.ChartArea area)
        {
            if (Config2.FeatureFlags.atbg(9768))
            {
                ChartRenderer.LayoutElements(area);

                Graphics2.RenderContext graphics = area.imethod_0();
                // The hint in effect before drawing is saved here so the anti-alias switches below
                // can put it back.
                TextRenderingHint oldRenderingHint = area.imethod_0().imethod_56();

                if ((area.GetSeriesCollection().Count != 0) && (Charting6.AxisHelper.GetMaxPointCount(area.GetSeriesCollection().GetSeriesInPlotOrder()) != 0))
                {

                    bool is3D = Charting6.AxisHelper.IsMarkerSeriesType(area.Type);

                    bool isLineScatter = area.GetLayout().IsHidden();

                    int labelsCount = area.GetSeriesCollection().GetMaxPointCount();
                    // minValue maps the value axis onto the axis layout's horizontal span (left
                    // and width) and is passed only to the clustered bar types; crossValue maps it
                    // onto the vertical span, top being bottom minus height, for the area, line
                    // and column types.
                    float minValue = Charting6.AxisHelper.CalculateCrossPosition(area.GetValueAxis(), (int)area.GetAxisLayout().GetLeft(), (int)area.GetAxisLayout().GetWidth(), is3D);

                    double crossAt = area.GetValueAxis().CrossAt;
                    float crossValue = Charting6.AxisHelper.CalculateCrossPosition(area.GetValueAxis(), (int)(area.GetAxisLayout().GetBottom() - area.GetAxisLayout().GetHeight()), (int)area.GetAxisLayout().GetHeight(), is3D);

                    Charting6.AxisHelper.CalculateCategoryCrossPosition(area.GetCategoryAxis(), (int)(area.GetAxisLayout().GetBottom() - area.GetAxisLayout().GetHeight()), (int)area.GetAxisLayout().GetHeight(), is3D, area.GetSeriesCollection());
                    Charting6.AxisHelper.CalculateCategoryCrossPosition(area.GetCategoryAxis(), (int)area.GetAxisLayout().GetLeft(), (int)area.GetAxisLayout().GetWidth(), is3D, area.GetSeriesCollection());

                    // ApplyLayoutBoundsInChart runs before drawBounds is read, so drawingRect,
                    // later passed to the category label drawing, comes after the bounds stored
                    // during layout are applied.
                    area.GetLayout().ApplyLayoutBoundsInChart();
                    System.Drawing.Rectangle drawingRect = area.GetLayout().drawBounds;

                    Chart.Rendering.BarLayout.BuildBarPaths(graphics, area, is3D);

                    // First series of the inner list; the legend drawing receives it. The outer
                    // condition requires a non-empty series collection.
                    SeriesModel.Series2 scd = (SeriesModel.Series2)area.GetSeriesCollection().GetInnerList()[0];

                    // When area.method_8().IsHidden() is true no series are drawn. DrawAxisTitle also
                    // returns early under the same condition.
                    if (!isLineScatter)
                    {
                        //Draws the chart
                        switch (area.Type)
                        {
                            // Each chart type maps to one drawing call and types missing from this
                            // switch draw no series. The two stacked area forms share
                            // Render3DStackedColumnSeries and are told apart by its last argument.
                            case Stacking.ChartType.Area3D:
                                Charting15.SeriesRenderer.Render3DColumnSeries(graphics, area, crossValue, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Area3DStacked:
                                Charting15.SeriesRenderer.Render3DStackedColumnSeries(graphics, area, crossValue, crossAt, labelsCount, false);
                                break;
                            case Stacking.ChartType.Area3D100PercentStacked:
                                Charting15.SeriesRenderer.Render3DStackedColumnSeries(graphics, area, crossValue, crossAt, labelsCount, true);
                                break;
                            case Stacking.ChartType.Line3D:
                                Charting16.SeriesLayout.DrawLinePoints(graphics, area, crossValue, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Pie3D:
                            case Stacking.ChartType.Pie3DExploded:
                                Charting21.PieLabelLayout.DrawPieLabels(graphics, area);
                                break;
                            case Stacking.ChartType.Column3DClustered:
                            case Stacking.ChartType.Cone:
                            case Stacking.ChartType.Cylinder:
                            case Stacking.ChartType.Pyramid:
                                Charting16.SeriesLayout.DrawClusteredColumns(graphics, area, crossValue, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Column3DStacked:
                            case Stacking.ChartType.ConeStacked:
                            case Stacking.ChartType.CylinderStacked:
                            case Stacking.ChartType.PyramidStacked:
                                Charting16.SeriesLayout.DrawStackedColumns(graphics, area, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Column3D100PercentStacked:
                            case Stacking.ChartType.Cone100PercentStacked:
                            case Stacking.ChartType.Cylinder100PercentStacked:
                            case Stacking.ChartType.Pyramid100PercentStacked:
                                Charting16.SeriesLayout.DrawPercentStackedColumns(graphics, area, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Bar3DClustered:
                            case Stacking.ChartType.ConicalBar:
                            case Stacking.ChartType.CylindricalBar:
                            case Stacking.ChartType.PyramidBar:
                                Charting17.BarLayout.LayoutPointsOnCategoryAxis(graphics, area, minValue, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Bar3DStacked:
                            case Stacking.ChartType.ConicalBarStacked:
                            case Stacking.ChartType.CylindricalBarStacked:
                            case Stacking.ChartType.PyramidBarStacked:
                                Charting17.BarLayout.LayoutAreaPoints(graphics, area, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Bar3D100PercentStacked:
                            case Stacking.ChartType.ConicalBar100PercentStacked:
                            case Stacking.ChartType.CylindricalBar100PercentStacked:
                            case Stacking.ChartType.PyramidBar100PercentStacked:
                                Charting17.BarLayout.LayoutPercentAreaPoints(graphics, area, crossAt, labelsCount);
                                break;
                            case Stacking.ChartType.Column3D:
                            case Stacking.ChartType.ConicalColumn3D:
                            case Stacking.ChartType.CylindricalColumn3D:
                            case Stacking.ChartType.PyramidColumn3D:
                                Charting16.SeriesLayout.DrawClusteredBars(graphics, area, crossValue, crossAt, labelsCount);
                                break;
                        }
                    }

                    // Text switches to AntiAlias only when both the area frame fill and the layout
                    // fill report IsTextAntiAliased; the identical test after the axis labels
                    // restores the saved hint.
                    if ((area.GetFrame().GetFill().IsTextAntiAliased() && area.GetLayout().GetFill().IsTextAntiAliased()))
                        area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);

                    // Value and category axis labels use a different drawing call on the is3D
                    // path; the series axis has one call for both paths.
                    if (area.GetValueAxis().IsVisible)
                        if (is3D)
                            Charting22.AxisRenderer.DrawValueAxisLabels(graphics, area.GetValueAxis());
                        else
                            Charting22.AxisRenderer.DrawAxisTicksAndLabels(graphics, area.GetValueAxis());

                    if (area.GetCategoryAxis().IsVisible)
                        if (is3D)
                            Charting22.AxisRenderer.DrawAxisLabels(graphics, area.GetCategoryAxis(), labelsCount, drawingRect);
                        else
                            Charting22.AxisRenderer.DrawCategoryAxisLabels(graphics, area.GetCategoryAxis(), labelsCount, drawingRect, is3D);

                    if (area.GetSeriesAxis().IsVisible)
                        Charting22.AxisRenderer.DrawCategoryAxis(graphics, area.GetSeriesAxis());

                    if ((area.GetFrame().GetFill().IsTextAntiAliased() && area.GetLayout().GetFill().IsTextAntiAliased()))
                        area.imethod_0().imethod_57(oldRenderingHint);

                    // Axis titles are drawn only when shown and on a visible axis; DrawAxisTitle
                    // also skips them when the layout is hidden.
                    if (area.GetValueAxis().GetTitle().IsShown())
                        if (area.GetValueAxis().IsVisible)
                            ChartRenderer.DrawAxisTitle(area, graphics, area.GetValueAxis());

                    if (area.GetCategoryAxis().GetTitle().IsShown())
                        if (area.GetCategoryAxis().IsVisible)
                            ChartRenderer.DrawAxisTitle(area, graphics, area.GetCategoryAxis());

                    if (area.GetSeriesAxis().GetTitle().IsShown())
                        if (area.GetSeriesAxis().IsVisible)
                            ChartRenderer.DrawAxisTitle(area, graphics, area.GetSeriesAxis());


                    if (area.GetTitle().IsShown())
                        area.GetTitle().Draw();

                    //Draws the data table
                    if (area.IsDataTableShown)
                    {
                        // The data table is drawn at the X, Y and width stored in aanr during
                        // layout; its height is not passed to the drawing call.
                        Charting8.DataTableRenderer.DrawDataTable(graphics, area.GetDataTable(), area.GetDataTable().aanr.X, area.GetDataTable().aanr.Y, area.GetDataTable().aanr.Width, is3D);
                    }

                    // For the legend the anti-alias test checks the legend's frame fill instead of
                    // the layout fill, and the same test after drawing restores the saved hint.
                    if (area.IsLegendShown)
                    {
                        if ((area.GetFrame().GetFill().IsTextAntiAliased() && area.GetLegend().GetFrame().GetFill().IsTextAntiAliased()))
                            area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);

                        // Same choice as in layout: pie types, or the aaoe flag stored there, draw
                        // point entries for the first series; otherwise series entries are drawn.
                        if (area.Type != Stacking.ChartType.Pie3DExploded && area.Type != Stacking.ChartType.Pie3D && !area.GetLegend().aaoe)
                            dy.LegendItemRenderer.DrawSeriesEntries(graphics, area.GetLegend(), is3D, scd);
                        else
                            dy.LegendItemRenderer.DrawPointEntries(graphics, area.GetLegend(), scd);

                        if ((area.GetFrame().GetFill().IsTextAntiAliased() && area.GetLegend().GetFrame().GetFill().IsTextAntiAliased()))
                            area.imethod_0().imethod_57(oldRenderingHint);
                    }

                }

            }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Changes only pie and exploded pie areas, and only when atbg(9772) returns true. Each
        /// series with auto-varied colours gets IsColorVaried set; the data table is hidden, both
        /// axes are hidden with empty titles, and their gridline formatting is set to Automatic.
        /// These area settings are rewritten on every pass of the loop and not written at all when
        /// there are no series. Elevation is clamped to 1–90 either way: 0 becomes 1 and 120
        /// becomes 90.
        /// </summary>
        private static void ApplyPieSettings(ChartModel2.ChartArea area)
        {
            if (Config2.FeatureFlags.atbg(9772))
            {
                switch (area.Type)
                {
                    case Stacking.ChartType.Pie3D:
                    case Stacking.ChartType.Pie3DExploded:
                        SeriesModel.Series2 cs;
                        foreach (object obj in area.GetSeriesCollection())
                        {
                            cs = (SeriesModel.Series2)obj;
                            if (cs.HasAutoVaryColors())
                                cs.IsColorVaried = true;

                            area.IsDataTableShown = false;

                            //Set axes and their titles visibility to false
                            area.GetCategoryAxis().IsVisible = false;
                            area.GetCategoryAxis().GetTitle().Text = "";
                            area.GetValueAxis().IsVisible = false;
                            area.GetValueAxis().GetTitle().Text = "";

                            area.GetCategoryAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
                            area.GetCategoryAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
                            area.GetValueAxis().GetMajorGridLines().Formatting = cit.TextFormatting2.Automatic;
                            area.GetValueAxis().GetMinorGridLines().Formatting = cit.TextFormatting2.Automatic;
                        }

                        //Set default elevation
                        if (area.Elevation < 1)
                            area.Elevation = 1;
                        if (area.Elevation > 90)
                            area.Elevation = 90;

                        break;
                }
            }
        }

        /// <summary>
        /// Computes the four base corners of the plot box around the point (method_13().method_2(),
        /// method_13().GetBottom()), given rotation and elevation. Callers read entries 0 and 1 as one
        /// edge: equal Y values mean the edge is flat on screen, otherwise it slants.
        /// GetAxisEndpoints and GetAxisAnchorPoint repeat the same corner math, so any change here
        /// must be mirrored there. The method returns null when the flag is set, and every caller
        /// indexes the result directly.
        /// </summary>
        internal static System.Drawing.PointF[] GetBaseCorners(ChartModel2.ChartArea area)
        {
            if (!Config2.FeatureFlags.atbg(9776))
            {
                // p1 is the axis layout's right and bottom point; every octant below spreads the
                // projected box over width plus xTemp horizontally and yTemp vertically, half on
                // each side of p1.
                System.Drawing.PointF p1 = new System.Drawing.PointF(area.GetAxisLayout().GetRight(), area.GetAxisLayout().GetBottom());

                // t folds the rotation within each quarter turn into 0–45: 30 stays 30, 60 becomes
                // 30, 135 becomes 45.
                int t = area.Rotation % 90;
                if (t >= 45)
                    t = 90 - t;
                int rotation = area.Rotation / 45;

                float width;
                float depth;
                // In octants 1, 2, 5 and 6 the box is seen mostly from the side, so width and
                // depth swap sources (GetDepth instead of GetWidth). The default case also takes the
                // swapped values.
                switch (rotation)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        width = area.GetAxisLayout().GetWidth();
                        depth = area.GetAxisLayout().GetDepth();
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    default:
                        width = area.GetAxisLayout().GetDepth();
                        depth = area.GetAxisLayout().GetWidth();
                        break;
                }

                // xTemp is the horizontal run of the depth edge and yTemp its vertical rise. Width
                // 200, depth 100, Rotation 20 and Elevation 15 give t 20, xTemp about 34.2 and
                // yTemp about 25.9. Rotation 60 folds to t 30 in octant 1, and Rotation 100 gives
                // t 10 in octant 2.
                float xTemp = depth * (float)Math.Sin(t * Math.PI / 180);
                float yTemp = depth * (float)Math.Sin(area.Elevation * Math.PI / 180);

                // ps3 holds the projected corners in a per-octant order and ptOrigin reorders them
                // for callers. An octant outside 0–8 reaches the default case and returns four
                // (0,0) points.
                System.Drawing.PointF[] ps3 = new System.Drawing.PointF[4];
                System.Drawing.PointF[] ptOrigin = new System.Drawing.PointF[4];

                switch (rotation)
                {
                    // Octant 1: ps3[0] to ps3[1] rises by yTemp, so the first two returned points
                    // differ in Y unless the elevation is 0.
                    case 1:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[1];
                        ptOrigin[2] = ps3[3];
                        ptOrigin[3] = ps3[2];
                        break;
                    case 2:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[3];
                        ptOrigin[1] = ps3[2];
                        ptOrigin[2] = ps3[0];
                        ptOrigin[3] = ps3[1];
                        break;
                    case 3:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[3];
                        ptOrigin[1] = ps3[2];
                        ptOrigin[2] = ps3[0];
                        ptOrigin[3] = ps3[1];
                        break;
                    case 4:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[3];
                        ptOrigin[1] = ps3[2];
                        ptOrigin[2] = ps3[0];
                        ptOrigin[3] = ps3[1];
                        break;
                    case 5:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[3];
                        ptOrigin[1] = ps3[2];
                        ptOrigin[2] = ps3[0];
                        ptOrigin[3] = ps3[1];
                        break;
                    case 6:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[1];
                        ptOrigin[2] = ps3[3];
                        ptOrigin[3] = ps3[2];

                        break;
                    case 7:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[1];
                        ptOrigin[2] = ps3[3];
                        ptOrigin[3] = ps3[2];
                        break;
                    // Octants 0 and 8: the front edge runs from ps3[0] to ps3[1] at one Y, and the
                    // back edge sits xTemp to the right and yTemp higher. With p1 (400,300) and
                    // the numbers above, ps3[0] is about (282.9,312.9), ps3[1] (482.9,312.9) and
                    // ps3[2] (517.1,287.1).
                    case 0:
                    case 8:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[0].X + xTemp;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[1];
                        ptOrigin[2] = ps3[3];
                        ptOrigin[3] = ps3[2];
                        break;
                    default:
                        break;
                }
                return ptOrigin;
            }
            return null;
        }

        /// <summary>
        /// Returns the two ends of one box edge from the same corner projection as GetBaseCorners,
        /// or null when atbg(9780) returns true. Octants 0 to 3 and 8 return ps3[1] and ps3[2];
        /// octants 4 to 7 return ps3[0] and ps3[3]. The pair shares a Y in octants 1, 2, 5 and 6
        /// and differs by yTemp in 0, 3, 4, 7 and 8, the reverse of the first base edge. Outside
        /// 0–8 both points are (0,0).
        /// </summary>
        internal static System.Drawing.PointF[] GetAxisEndpoints(ChartModel2.ChartArea area)
        {
            if (!Config2.FeatureFlags.atbg(9780))
            {
                System.Drawing.PointF p1 = new System.Drawing.PointF(area.GetAxisLayout().GetRight(), area.GetAxisLayout().GetBottom());

                int t = area.Rotation % 90;
                if (t >= 45)
                    t = 90 - t;
                int rotation = area.Rotation / 45;

                float width;
                float depth;
                switch (rotation)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        width = area.GetAxisLayout().GetWidth();
                        depth = area.GetAxisLayout().GetDepth();
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    default:
                        width = area.GetAxisLayout().GetDepth();
                        depth = area.GetAxisLayout().GetWidth();
                        break;
                }

                float xTemp = depth * (float)Math.Sin(t * Math.PI / 180);
                float yTemp = depth * (float)Math.Sin(area.Elevation * Math.PI / 180);

                System.Drawing.PointF[] ps3 = new System.Drawing.PointF[4];
                System.Drawing.PointF[] ptOrigin = new System.Drawing.PointF[2];

                switch (rotation)
                {
                    case 1:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[1];
                        ptOrigin[1] = ps3[2];
                        break;
                    case 2:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[1];
                        ptOrigin[1] = ps3[2];
                        break;
                    case 3:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[1];
                        ptOrigin[1] = ps3[2];
                        break;
                    case 4:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[3];
                        break;
                    case 5:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[3];
                        break;
                    case 6:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[3];
                        break;
                    case 7:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[0];
                        ptOrigin[1] = ps3[3];
                        break;
                    case 0:
                    case 8:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[0].X + xTemp;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin[0] = ps3[1];
                        ptOrigin[1] = ps3[2];
                        break;
                    default:
                        break;
                }
                return ptOrigin;
            }
            return null;
        }

        /// <summary>
        /// Returns one corner of the same projection: ps3[0] in octants 0, 5 and 8, ps3[1] in 2 and
        /// 7, ps3[2] in 1 and 4, ps3[3] in 3 and 6. PointF.Empty comes back when atbg(9784) returns
        /// true or the octant is outside 0–8, so callers then compare against (0,0).
        /// </summary>
        internal static System.Drawing.PointF GetAxisAnchorPoint(ChartModel2.ChartArea area)
        {
            if (!Config2.FeatureFlags.atbg(9784))
            {
                System.Drawing.PointF p1 = new System.Drawing.PointF(area.GetAxisLayout().GetRight(), area.GetAxisLayout().GetBottom());

                int t = area.Rotation % 90;
                if (t >= 45)
                    t = 90 - t;
                int rotation = area.Rotation / 45;

                float width;
                float depth;
                switch (rotation)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        width = area.GetAxisLayout().GetWidth();
                        depth = area.GetAxisLayout().GetDepth();
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    default:
                        width = area.GetAxisLayout().GetDepth();
                        depth = area.GetAxisLayout().GetWidth();
                        break;
                }

                float xTemp = depth * (float)Math.Sin(t * Math.PI / 180);
                float yTemp = depth * (float)Math.Sin(area.Elevation * Math.PI / 180);

                System.Drawing.PointF[] ps3 = new System.Drawing.PointF[4];
                System.Drawing.PointF ptOrigin = System.Drawing.PointF.Empty;

                switch (rotation)
                {
                    case 1:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin = ps3[2];
                        break;
                    case 2:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + xTemp;
                        ps3[2].X = ps3[1].X + width;
                        ps3[3].X = ps3[0].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y + yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin = ps3[1];
                        break;
                    case 3:
                        ps3[1].X = p1.X - (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin = ps3[3];
                        break;
                    case 4:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X + width;

                        ps3[0].Y = p1.Y - yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y + yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin = ps3[2];
                        break;
                    case 5:
                        ps3[0].X = p1.X + (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin = ps3[0];
                        break;
                    case 6:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - xTemp;
                        ps3[2].X = ps3[1].X - width;
                        ps3[3].X = ps3[0].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y - yTemp;
                        ps3[2].Y = ps3[1].Y;
                        ps3[3].Y = ps3[0].Y;

                        ptOrigin = ps3[3];
                        break;
                    case 7:
                        ps3[1].X = p1.X + (width + xTemp) / 2;
                        ps3[0].X = ps3[1].X - width;
                        ps3[2].X = ps3[1].X - xTemp;
                        ps3[3].X = ps3[2].X - width;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin = ps3[1];
                        break;
                    case 0:
                    case 8:
                        ps3[0].X = p1.X - (width + xTemp) / 2;
                        ps3[1].X = ps3[0].X + width;
                        ps3[2].X = ps3[1].X + xTemp;
                        ps3[3].X = ps3[0].X + xTemp;

                        ps3[0].Y = p1.Y + yTemp / 2;
                        ps3[1].Y = ps3[0].Y;
                        ps3[2].Y = ps3[1].Y - yTemp;
                        ps3[3].Y = ps3[2].Y;

                        ptOrigin = ps3[0];
                        break;
                    default:
                        break;
                }
                return ptOrigin;
            }
            return System.Drawing.PointF.Empty;
        }

        /// <summary>
        /// Skips drawing when the layout is hidden, the same condition under which RenderChart
        /// draws no series.
        /// </summary>
        private static void DrawAxisTitle(ChartModel2.ChartArea area, Graphics2.RenderContext pd, Charting18.Axis ax)
        {
            if (area.GetLayout().IsHidden())
                return;

            ax.GetTitle().Draw();
        }

        /// <summary>
        /// Horizontal extent of a label box turned with the chart: one side plus the other scaled
        /// by the sine of the folded rotation, truncated to int. Size 60 by 14 at Rotation 20 gives
        /// 60 + 4 = 64; at Rotation 60, octant 1 folded to 30, the sides swap and it gives 14 + 30
        /// = 44.
        /// </summary>
        private static int GetRotatedExtent(ChartModel2.ChartArea area, System.Drawing.Size sz)
        {
            int rad = area.Rotation % 90;
            if (rad >= 45)
                rad = 90 - rad;

            int rotation = area.Rotation / 45;

            int tempWidth;
            int depth;
            switch (rotation)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    tempWidth = sz.Width;
                    depth = sz.Height;
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                default:
                    tempWidth = sz.Height;
                    depth = sz.Width;
                    break;
            }

            int width = (int)(depth * Math.Sin(rad * Math.PI / 180));
            return tempWidth + width;
        }

        /// <summary>
        /// Measures one axis title, makes room for it in iR and lays the series out in iR; returns
        /// at once when atbg(9788) is true. r is the outer rectangle taken before either title
        /// step. For a vertical axis is3D is flipped, so a vertical title on a non-is3D chart takes
        /// the anchor branch and a horizontal title on an is3D chart takes the corner branch;
        /// oldIndicator keeps the unflipped value.
        /// </summary>
        private static void LayoutAxisTitle(Graphics2.RenderContext cs, Charting18.Axis meuLegend, System.Drawing.Rectangle r, ref System.Drawing.Rectangle iR, bool is3D)
        {
            if (Config2.FeatureFlags.atbg(9788))
                return;

            bool oldIndicator = is3D;
            System.Drawing.Size zSize = System.Drawing.Size.Empty;

            ChartModel2.ChartArea area = meuLegend.GetScaleInfo();

            if (meuLegend.GetAxisType() == aci.AxisOrientation.Vertical)
            {
                //the opposite direction of is3D is vertical
                is3D = !is3D;
            }

            int spare;
            if (is3D)
            {
                // Anchor branch: the title may use 80% of iR each way. With the anchor left of the
                // axis layout's right edge and too little room from r's left edge, iR loses the
                // title width on the left and the title is not positioned here; on the right side,
                // if short, the title is placed against iR's right edge, centred vertically, and
                // iR narrows.
                System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.8f, iR.Height * 0.8f);
                zSize = meuLegend.GetTitle().MeasureSize(size);
                meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                System.Drawing.PointF ptZ = ChartRenderer.GetAxisAnchorPoint(area);

                if (ptZ.X < area.GetAxisLayout().GetRight())
                {
                    spare = (int)(ptZ.X - r.X);
                    if (spare < zSize.Width)
                    {
                        iR.X += zSize.Width;
                        iR.Width -= zSize.Width;
                    }
                }
                else
                {
                    spare = (int)(iR.Right - ptZ.X);

                    if (spare < zSize.Width)
                    {
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.X = iR.Right - zSize.Width;
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = iR.Y + (iR.Height - zSize.Height) / 2;

                        iR.Width -= zSize.Width;
                    }


                }
                Chart.Rendering.BarLayout.LayoutSeries(area, iR, is3D);
                return;
            }

            System.Drawing.PointF[] bds = ChartRenderer.GetBaseCorners(area);

            // Zero elevation: the title may use 80% of the width and 70% of the height and sits
            // innerPadding above iR's bottom. If the gap between iR's bottom and the first base
            // corner is under the title height plus padding, iR shortens by the difference: bottom
            // 400, corner 390 and a 20-high title give 13.
            if (area.Elevation == 0)
            {
                System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.8f, iR.Height * 0.7f);
                zSize = meuLegend.GetTitle().MeasureSize(size);
                meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = iR.Bottom - zSize.Height - ChartRenderer.innerPadding;

                //Adjusts the height of the plot area if the title overlaps with the plot area
                int ptY = iR.Bottom - (int)bds[0].Y;
                if (ptY < zSize.Height + ChartRenderer.innerPadding)
                {
                    iR.Height -= zSize.Height + ChartRenderer.innerPadding - ptY;
                }
            }
            else if (area.Elevation > 0)
            {
                    // Positive elevation with a flat edge works the same, except that when the
                    // unflipped is3D was false the title's Y comes from r's bottom less four times
                    // innerPadding, 12 pixels, rather than from iR.
                    if (bds[0].Y == bds[1].Y)
                    {
                        System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.8f, iR.Height * 0.7f);

                        zSize = meuLegend.GetTitle().MeasureSize(size);
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                        int actualY = (int)iR.Bottom;

                        if (oldIndicator)
                            meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = iR.Bottom - zSize.Height - ChartRenderer.innerPadding;
                        else
                            meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = r.Bottom - zSize.Height - ChartRenderer.innerPadding * 4;

                        //Adjusts the height of the plot area if the title overlaps with the plot area
                        actualY = iR.Bottom - (int)bds[0].Y;
                        if (actualY < zSize.Height + ChartRenderer.innerPadding)
                        {
                            iR.Height -= zSize.Height + ChartRenderer.innerPadding - actualY;
                        }
                    }
                    else
                    {
                        // Slanted edge: the title may use only 30% of iR each way. Octants 1 and 5
                        // move iR's left edge right by the shortfall against the edge midpoint, 2
                        // and 6 trim the right side; the height is then cut when the midpoint Y
                        // leaves less than the title height below it, by the title height plus
                        // padding minus that room.
                        System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.3f, iR.Height * 0.3f);

                        zSize = meuLegend.GetTitle().MeasureSize(size);
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                        switch (area.Rotation / 45)
                        {
                            case 1:
                            case 5:
                                if ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - iR.X < zSize.Width)
                                {
                                    spare = zSize.Width - ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - iR.X);
                                    iR.X += spare;
                                    iR.Width -= spare;
                                }
                                break;
                            case 2:
                            case 6:
                                if (iR.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2 < zSize.Width)
                                {
                                    spare = zSize.Width - (iR.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2);
                                    iR.Width -= spare;
                                }
                                break;
                        }

                        //adjust height
                        if (iR.Bottom - (int)Math.Abs(bds[0].Y + bds[1].Y) / 2 < zSize.Height)
                            iR.Height -= zSize.Height + ChartRenderer.innerPadding - (iR.Bottom - (int)Math.Abs(bds[0].Y + bds[1].Y) / 2);
                    }
            }

            // Every corner-branch path ends here, including negative elevation, where no title
            // size is measured or set.
            Chart.Rendering.BarLayout.LayoutSeries(area, iR, is3D);
        }

        /// <summary>
        /// Fits the series axis title using GetAxisEndpoints instead of the base corners; returns
        /// at once when atbg(9792) is true. It uses the same size fractions and overlap checks as
        /// LayoutAxisTitle, but in inner mode grows iR by the amount it would otherwise shrink, and
        /// it calls LayoutSeries only at positive elevation outside inner mode.
        /// </summary>
        private static void LayoutDepthAxisTitle(Graphics2.RenderContext cs, Charting18.Axis meuLegend, ref System.Drawing.Rectangle iR)
        {
            if (Config2.FeatureFlags.atbg(9792))
                return;

            // A rectangle for which IsEmpty holds is left alone, and the title keeps its text.
            if (cok.MathHelper.IsEmpty(iR))
                return;

            System.Drawing.Size zSize = System.Drawing.Size.Empty;

            ChartModel2.ChartArea area = meuLegend.GetScaleInfo();

            System.Drawing.PointF[] bds = ChartRenderer.GetAxisEndpoints(area);

            // Zero elevation: the title sits innerPadding above iR's bottom and iR's height
            // changes by the shortfall against the first endpoint's Y, then the method returns
            // without a new series layout.
            if (area.Elevation == 0)
            {
                System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.8f, iR.Height * 0.7f);
                zSize = meuLegend.GetTitle().MeasureSize(size);
                meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = iR.Bottom - zSize.Height - ChartRenderer.innerPadding;

                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                {
                    int ptY = iR.Bottom - (int)bds[0].Y;
                    if (ptY < zSize.Height + ChartRenderer.innerPadding)
                    {
                        iR.Height += zSize.Height + ChartRenderer.innerPadding - ptY;
                    }
                }
                else
                {
                    int ptY = iR.Bottom - (int)bds[0].Y;
                    if (ptY < zSize.Height + ChartRenderer.innerPadding)
                    {
                        iR.Height -= zSize.Height + ChartRenderer.innerPadding - ptY;
                    }
                }
                return;
            }

            if (area.Elevation > 0)
            {
                    if (bds[0].Y == bds[1].Y)
                    {

                        System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.8f, iR.Height * 0.7f);
                        zSize = meuLegend.GetTitle().MeasureSize(size);
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                        //Adjusts the height of the plot area if the title overlaps with the plot area
                        int actualY = 0;

                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Y = iR.Bottom - zSize.Height - ChartRenderer.innerPadding;

                        if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                        {
                            actualY = iR.Bottom - (int)bds[0].Y;
                            if (actualY < zSize.Height + ChartRenderer.innerPadding)
                            {
                                iR.Height += zSize.Height + ChartRenderer.innerPadding - actualY;
                            }
                        }
                        else
                        {
                            actualY = iR.Bottom - (int)bds[0].Y;
                            if (actualY < zSize.Height + ChartRenderer.innerPadding)
                            {
                                iR.Height -= zSize.Height + ChartRenderer.innerPadding - actualY;
                            }
                        }
                    }
                    else
                    {
                        System.Drawing.SizeF size = new System.Drawing.SizeF(iR.Width * 0.3f, iR.Height * 0.3f);

                        zSize = meuLegend.GetTitle().MeasureSize(size);
                        meuLegend.GetTitle().GetFrameStyle().layoutBounds.Size = zSize;

                        // On a slanted edge the octant sets are 3 and 7 (room on the left) and 0,
                        // 4 and 8 (room on the right), the same sets as the series axis label step
                        // in LayoutElements.
                        switch (area.Rotation / 45)
                        {
                            case 3:
                            case 7:
                                if ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - iR.X < zSize.Width)
                                {
                                    int spare = zSize.Width - ((int)Math.Abs(bds[0].X + bds[1].X) / 2 - iR.X);
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                    {
                                        iR.X -= spare;
                                        iR.Width += spare;
                                    }
                                    else
                                    {
                                        iR.X += spare;
                                        iR.Width -= spare;
                                    }
                                }
                                break;
                            case 0:
                            case 4:
                            case 8:
                                if (iR.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2 < zSize.Width)
                                {
                                    int spare = zSize.Width - (iR.Right - (int)Math.Abs(bds[0].X + bds[1].X) / 2);
                                    if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                        iR.Width += spare;
                                    else
                                        iR.Width -= spare;
                                }
                                break;
                        }

                        //adjust height
                        if (iR.Bottom - (int)Math.Abs(bds[0].Y + bds[1].Y) / 2 < zSize.Height)
                            if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                                iR.Height += zSize.Height + ChartRenderer.innerPadding - (iR.Bottom - (int)Math.Abs(bds[0].Y + bds[1].Y) / 2);
                            else
                                iR.Height -= zSize.Height + ChartRenderer.innerPadding - (iR.Bottom - (int)Math.Abs(bds[0].Y + bds[1].Y) / 2);
                    }

                // In inner mode the series are not laid out again here; otherwise the layout call
                // passes false for its is3D argument.
                if ((!area.GetLayout().imethod_3()) && area.IsInnerMode)
                    return;
                Chart.Rendering.BarLayout.LayoutSeries(area, iR, false);
                return;
            }

            // Zero and positive elevation return before this line. At negative elevation the
            // depth axis title therefore ends with empty text.
            meuLegend.GetTitle().Text = "";
        }

        /// <summary>
        /// Sets the final X and Y of an axis title after all fitting, and does nothing unless
        /// atbg(9796) returns true. A vertical axis flips is3D as in LayoutAxisTitle and uses zSize
        /// as its label size; other axes use valueSize, widened by gapDistance when tick labels are
        /// shown. The title's size comes from the layout step and only its position changes here.
        /// </summary>
        private static void PositionAxisTitle(Charting18.Axis meuTickLabels, System.Drawing.Rectangle r, bool is3D, System.Drawing.Size zSize, System.Drawing.Size valueSize, int gapDistance)
        {
            if (!Config2.FeatureFlags.atbg(9796))
                return;

            System.Drawing.Size labelSz = System.Drawing.Size.Empty;

            ChartModel2.ChartArea area = meuTickLabels.GetScaleInfo();
            if (meuTickLabels.GetAxisType() == aci.AxisOrientation.Vertical)
            {
                //the opposite direction of is3D is vertical
                is3D = !is3D;
                labelSz = zSize;
            }
            else
            {
                labelSz = valueSize;
                if (meuTickLabels.TickLabelPosition != boz.TickLabelPosition.None)
                    labelSz.Width += gapDistance;
            }

            System.Drawing.PointF ptZ;

            if (is3D)
            {
                System.Drawing.Size szSpare = meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Size;

                ptZ = ChartRenderer.GetAxisAnchorPoint(area);

                // On the left the title sits past the labels, or right at the anchor when there
                // are none, and is centred on half the GetHeight height. On the right it stays unmoved
                // when r has no room for it.
                if (ptZ.X < area.GetAxisLayout().GetRight())
                {
                    meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.X = meuTickLabels.TickLabelPosition == boz.TickLabelPosition.None ? (int)(ptZ.X - szSpare.Width) : (int)(ptZ.X - labelSz.Width - szSpare.Width);
                    meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Y = (int)(ptZ.Y - area.GetAxisLayout().GetHeight() / 2 - szSpare.Height / 2);

                    return;
                }

                int spare = (int)(r.Right - ptZ.X);

                if (spare < szSpare.Width)
                {
                    return;
                }

                meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.X = meuTickLabels.TickLabelPosition == boz.TickLabelPosition.None ? (int)ptZ.X : (int)(ptZ.X + labelSz.Width);
                meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Y = (int)(ptZ.Y - area.GetAxisLayout().GetHeight() / 2 - szSpare.Height / 2);

                return;
            }

            // Corner branch: on a flat edge the title is centred on the edge midpoint and keeps
            // the Y set during layout, while negative elevation leaves both X and Y as they were.
            // Corners at X 120 and 320 with an 80-wide title give X 180.
            System.Drawing.PointF[] bds = ChartRenderer.GetBaseCorners(area);
            if (bds[0].Y == bds[1].Y)
            {
                if (area.Elevation < 0)
                {
                    return;
                }

                meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.X = (int)((bds[0].X + bds[1].X) / 2 - meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Width / 2);
                return;
            }
            else
            {
                // Slanted edge: rotations 45–89 and 225–269, octants 1 and 5, put the title left
                // of the midpoint by its own width plus the rotated label extent; every other
                // rotation puts it right of the midpoint by the rotated extent. Y then becomes the
                // midpoint Y.
                if (area.Rotation >= 45 && area.Rotation < 90 || area.Rotation >= 225 && area.Rotation < 270)
                    meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.X = (int)(Math.Abs((bds[0].X + bds[1].X) / 2) - meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Width - ChartRenderer.GetRotatedExtent(area, labelSz));
                else
                    meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.X = (int)(Math.Abs((bds[0].X + bds[1].X) / 2) + ChartRenderer.GetRotatedExtent(area, labelSz));
            }

            meuTickLabels.GetTitle().GetFrameStyle().layoutBounds.Y = (int)Math.Abs((bds[0].Y + bds[1].Y) / 2);
        }

        /// <summary>
        /// Clears the depth axis gridlines and adds one label per series to them,
        /// then sets the scale to run from 0 to the series count. The minor unit is half the major
        /// unit.
        /// </summary>
        private static void FillSeriesAxisLabels(ChartModel2.ChartArea area)
        {
            if (Config2.FeatureFlags.atbg(9800))
                return;

            Charting18.Axis axis = area.GetSeriesAxis();
            // aULabels refers to the axis's own gridLines list object, so Clear and Add change the
            // axis directly; with 3 series it ends with 3 labels and MaxValue 3.
            System.Collections.ArrayList aULabels = area.GetSeriesAxis().gridLines;
            System.Collections.IList aUValues = area.GetSeriesCollection().GetInnerList();

            SeriesModel.Series2 sc;
            aULabels.Clear();
            for (int i = 0; i < aUValues.Count; i++)
            {
                sc = (SeriesModel.Series2)aUValues[i];
                aULabels.Add(sc.GetSeriesAxisLabel());
            }

            axis.MinValue = 0;
            axis.MaxValue = aUValues.Count;

            axis.MajorUnit = axis.TickMarkSpacing;
            axis.MinorUnit = axis.MajorUnit / 2;
        }

        /// <summary>
        /// Sets GapWidth to 20 for the stacked and the 100 percent stacked 3D area types only;
        /// every other type keeps the value it already has.
        /// </summary>
        private static void ApplyDefaultGapWidth(ChartModel2.ChartArea area)
        {
            if (area.Type == Stacking.ChartType.Area3DStacked)
                area.GapWidth = 20;
            else if (area.Type == Stacking.ChartType.Area3D100PercentStacked)
                area.GapWidth = 20;
        }

        #endregion Private

        #endregion Methods
    }
}
