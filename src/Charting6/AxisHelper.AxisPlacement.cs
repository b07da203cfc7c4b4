/*
 * Sets automatic appearance and layout values for a chart area and its axes. ApplySeriesColors
 * gives every series and data point fill, border and marker colours, widths and marker sizes
 * chosen from the style number imethod_7 and the palette, using BalanceChannels for one border
 * colour. The axis helpers derive a tick index range from font size, dock, place or centre the
 * title frame against an axis rectangle, and clamp CrossAt before mapping it to a pixel.
 * ResolveTickLabelAlignment stores labelOffset, which ReserveAxisLabelSpace reads to take room
 * from plotRect or from the aahi–aahl fields that ClampPlotAreaToBounds pulls back inside the
 * chart.
 */
namespace Charting6
{
    /// <summary>
    /// Represents internal structure to calc grid line, value axis, category axis, cross, tick of axis
    /// </summary>
    internal partial struct AxisHelper
    {
        /// <summary>
        /// Applies automatic colours, line widths and marker settings, first to each series and
        /// then to each non-null point of that series. Every choice is keyed on the chart style
        /// number imethod_7. Line series get widths and marker sizes from style bands. Other series
        /// get a border only for styles 9–16, 33, 34 and 35–40.
        /// </summary>
        internal static void ApplySeriesColors(ChartModel2.ChartArea chart)
        {
            // When the flag check returns true, no series or point is changed.
            if (Config2.FeatureFlags.atbg(9820)) return;
            // seriesCount is also read in the point loop. A colour-varied series of a type outside
            // the varied set only gets per-point colours when it is the chart's only series.
            SeriesList.SeriesCollection seriesCollection = chart.GetSeriesCollection();
            int seriesCount = seriesCollection.Count;
            // Holds one palette colour per colour slot, as many as GetColorCount reports.
            // baseColor and lightColor below are fixed named colours shared by every series, and
            // they are used only for the non-line border styles 9–16 and 33.
            System.Drawing.Color[] seriesColors = chart.GetStyle().GetPalette().GetColors(chart.imethod_7(), seriesCollection.GetColorCount());
            System.Drawing.Color baseColor = chart.GetStyle().GetPalette().GetNamedColor(Config2.FeatureFlags.atbh(243946));
            System.Drawing.Color lightColor = chart.GetStyle().GetPalette().GetNamedColor(Config2.FeatureFlags.atbh(243956));
            for (int i = 0; i < seriesCount; i++)
            {
                SeriesModel.Series2 series = seriesCollection.GetSeriesAt(i);
                int colorIndex = series.GetColorIndex();
                // The colour is picked by vmethod_4, not by loop position, so colorIndex must be
                // below the length of the array GetColors returned.
                System.Drawing.Color foreColor = seriesColors[colorIndex];
                series.GetFill().SetAutomaticColor(foreColor);
                // lineColor and markerColor hold the same palette entry as foreColor. The point
                // loop's non-varied branch reuses them for point borders and markers.
                System.Drawing.Color lineColor = seriesColors[colorIndex];
                System.Drawing.Color markerColor = lineColor;
                // Line-drawn series get their line in the series colour and a width from four
                // style bands: up to 8 gives 3, 9–24 gives 5, 25–32 gives 7 and 33–48 gives 5. A
                // style above 48 leaves the width unchanged. The same bands recur for point
                // borders below.
                if (series.IsDrawnAsLine())
                {
                    series.GetLineFormat().SetAutomaticColor(lineColor);
                    if (chart.imethod_7() <= 8)
                        SetLabelWidth(series.GetLineFormat(), 3);
                    else if (chart.imethod_7() <= 24)
                        SetLabelWidth(series.GetLineFormat(), 5);
                    else if (chart.imethod_7() <= 32)
                        SetLabelWidth(series.GetLineFormat(), 7);
                    else if (chart.imethod_7() <= 48)
                        SetLabelWidth(series.GetLineFormat(), 5);
                }
                else
                {
                    // Series not drawn as lines get a border only for styles 9–16, 33, 34 and
                    // 35–40, always with width 1 and a fully opaque colour. Any other style leaves
                    // the line format untouched.
                    System.Drawing.Color borderColor;
                    System.Drawing.Color darkColor;
                    int styleIndex;
                    System.Drawing.Color styleColor;
                    // Styles 9–16 use the fixed baseColor after BalanceChannels has lowered its
                    // channels, so the border does not depend on the series.
                    if (chart.imethod_7() >= 9 && chart.imethod_7() <= 16)
                    {
                        series.GetLineFormat().SetAutomaticColor(System.Drawing.Color.FromArgb(255, BalanceChannels(baseColor)));
                        SetLabelWidth(series.GetLineFormat(), 1);
                    }
                    else if (chart.imethod_7() == 33)
                    {
                        // Style 33 lightens the fixed lightColor by 0.925, so every series gets
                        // the same border colour.
                        borderColor = chart.GetStyle().GetPalette().GetLighterColor(lightColor, 0.925);
                        borderColor = System.Drawing.Color.FromArgb(255, borderColor);
                        series.GetLineFormat().SetAutomaticColor(borderColor);
                        SetLabelWidth(series.GetLineFormat(), 1);
                    }
                    else if (chart.imethod_7() == 34)
                    {
                        // Style 34 darkens this series' own palette colour by 0.5, so each border
                        // follows its series' fill.
                        darkColor = chart.GetStyle().GetPalette().GetDarkerColor(lineColor, 0.5);
                        darkColor = System.Drawing.Color.FromArgb(255, darkColor);
                        series.GetLineFormat().SetAutomaticColor(darkColor);
                        SetLabelWidth(series.GetLineFormat(), 1);
                    }
                    // This is a separate if rather than another else-if. Its range does not
                    // overlap 9–16, 33 or 34, so at most one border rule applies per series.
                    if (chart.imethod_7() >= 35 && chart.imethod_7() <= 40)
                    {
                        // Styles 35–40 map to styleIndex 1–6 (style 37 gives 3). That index is
                        // combined with the looked-up key, and the colour it picks is passed to
                        // GetDarkerColor with 0.5.
                        styleIndex = chart.imethod_7() - 34;
                        styleColor = chart.GetStyle().GetPalette().GetNamedColor(Config2.FeatureFlags.atbh(243966) + styleIndex);
                        styleColor = chart.GetStyle().GetPalette().GetDarkerColor(styleColor, 0.5);
                        styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                        series.GetLineFormat().SetAutomaticColor(styleColor);
                        SetLabelWidth(series.GetLineFormat(), 1);
                    }
                }
                // Line series also get a marker. Its border takes the series colour, and its size,
                // when default, comes from the bands: up to 8 gives 7, 9–24 gives 9, 25–32 gives
                // 13 and 33–48 gives 9. Styles above 48 set no size.
                if (series.IsDrawnAsLine())
                {
                    series.GetMarker().GetBorderLine().SetAutomaticColor(markerColor);
                    if (chart.imethod_7() <= 8)
                        series.GetMarker().SetSizeIfDefault(7);
                    else if (chart.imethod_7() <= 24)
                        series.GetMarker().SetSizeIfDefault(9);
                    else if (chart.imethod_7() <= 32)
                        series.GetMarker().SetSizeIfDefault(13);
                    else if (chart.imethod_7() <= 48)
                        series.GetMarker().SetSizeIfDefault(9);
                    // The automatic marker style is chosen by colour index, so series that share a
                    // colour index get the same automatic marker. The style read back on the next
                    // line is whatever the marker holds after this call, and it decides the fill
                    // below.
                    series.GetMarker().SetStyleIfDefault(dy.LegendItemRenderer.GetAutomaticMarker(series, colorIndex));
                    int markerStyle = (int)series.GetMarker().MarkerStyle;
                    // Marker styles 5, 6 and 8 get an empty automatic fill colour. Every other
                    // style is filled with the series colour.
                    switch (markerStyle)
                    {
                        case 5:
                        case 6:
                        case 8:
                            series.GetMarker().GetAreaFill().SetAutomaticColor(System.Drawing.Color.Empty);
                            break;
                        default:
                            series.GetMarker().GetAreaFill().SetAutomaticColor(markerColor);
                            break;
                    }
                }
                PointStore.DataPointCollection points = series.GetPoints();
                int pointCount = points.Count;
                // Point colours come from a separate GetColors call sized by this series' point
                // count. Point j therefore takes entry j, whatever its series' colour index is.
                System.Drawing.Color[] pointColors = chart.GetStyle().GetPalette().GetColors(chart.imethod_7(), pointCount);
                // isVariedType is true for chart type values 35, 36 and 44–49, eight types in all.
                bool isVariedType = false;
                if (series.Type == (Stacking.ChartType)44 || series.Type == (Stacking.ChartType)45 || series.Type == (Stacking.ChartType)48 ||
                                series.Type == (Stacking.ChartType)49 || series.Type == (Stacking.ChartType)47 || series.Type == (Stacking.ChartType)46 ||
                                series.Type == (Stacking.ChartType)35 || series.Type == (Stacking.ChartType)36)
                    isVariedType = true;
                // pointTotal reads the same Count as pointCount. points.GetAt may return null, and
                // null points are skipped without any colour being set.
                int pointTotal = points.Count;
                for (int j = 0; j < pointTotal; j++)
                {
                    DataPoints2.DataPoint point = points.GetAt(j);
                    if (point != null)
                    {
                        // && binds tighter than ||, so per-point colours apply when IsColorVaried
                        // is set and either the type is in the varied set or this is the chart's
                        // only series. For example, a varied type with three series still colours
                        // by point, while another type with three series falls back to the series
                        // colour.
                        if (isVariedType && series.IsColorVaried || !isVariedType && series.IsColorVaried && seriesCount == 1)
                        {
                            // pointColors has pointCount entries and j stays below pointTotal,
                            // which is the same count, so the index is in range.
                            System.Drawing.Color pointColor = pointColors[j];
                            System.Drawing.Color pointMarkerColor = pointColor;
                            point.GetFill().SetAutomaticColor(pointColor);
                            // Applies the same width bands and border rules as the series block
                            // above, but to the point border instead of the line format.
                            if (series.IsDrawnAsLine())
                            {
                                point.GetBorder().SetAutomaticColor(pointColor);
                                if (chart.imethod_7() <= 8)
                                    SetLabelWidth(point.GetBorder(), 3);
                                else if (chart.imethod_7() <= 24)
                                    SetLabelWidth(point.GetBorder(), 5);
                                else if (chart.imethod_7() <= 32)
                                    SetLabelWidth(point.GetBorder(), 7);
                                else if (chart.imethod_7() <= 48)
                                    SetLabelWidth(point.GetBorder(), 5);
                            }
                            else
                            {
                                if (chart.imethod_7() >= 9 && chart.imethod_7() <= 16)
                                {
                                    point.GetBorder().SetAutomaticColor(System.Drawing.Color.FromArgb(255, BalanceChannels(baseColor)));
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                else if (chart.imethod_7() == 33)
                                {
                                    System.Drawing.Color borderColor = chart.GetStyle().GetPalette().GetLighterColor(lightColor, 0.925);
                                    borderColor = System.Drawing.Color.FromArgb(255, borderColor);
                                    point.GetBorder().SetAutomaticColor(borderColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                else if (chart.imethod_7() == 34)
                                {
                                    // Style 34 here darkens the series lineColor, not pointColor,
                                    // so under this style all varied points share one border
                                    // colour.
                                    System.Drawing.Color darkColor = chart.GetStyle().GetPalette().GetDarkerColor(lineColor, 0.5);
                                    darkColor = System.Drawing.Color.FromArgb(255, darkColor);
                                    point.GetBorder().SetAutomaticColor(darkColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                if (chart.imethod_7() >= 35 && chart.imethod_7() <= 40)
                                {
                                    int styleIndex = chart.imethod_7() - 34;
                                    // Uses the same 1–6 style index as the series block, added to
                                    // a different looked-up key than the series and non-varied
                                    // point branches use.
                                    System.Drawing.Color styleColor = chart.GetStyle().GetPalette().GetNamedColor(Config2.FeatureFlags.atbh(243982) + styleIndex);
                                    styleColor = chart.GetStyle().GetPalette().GetDarkerColor(styleColor, 0.5);
                                    styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                                    point.GetBorder().SetAutomaticColor(styleColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                            }
                            if (series.IsDrawnAsLine())
                            {
                                point.GetMarker().GetBorderLine().SetAutomaticColor(pointMarkerColor);
                                if (chart.imethod_7() <= 8)
                                    point.GetMarker().SetSizeIfDefault(7);
                                else if (chart.imethod_7() <= 24)
                                    point.GetMarker().SetSizeIfDefault(9);
                                else if (chart.imethod_7() <= 32)
                                    point.GetMarker().SetSizeIfDefault(13);
                                else if (chart.imethod_7() <= 48)
                                    point.GetMarker().SetSizeIfDefault(9);

                                // Unlike the series and the non-varied branch, the automatic
                                // marker here is chosen by point index j, so markers can differ
                                // from point to point.
                                point.GetMarker().SetStyleIfDefault(dy.LegendItemRenderer.GetAutomaticMarker(series, j));
                                int markerStyle = (int)point.GetMarker().MarkerStyle;
                                // Styles 5, 6 and 8 again get an empty fill. Other styles take the
                                // point colour.
                                switch (markerStyle)
                                {
                                    case 5:
                                    case 6:
                                    case 8:
                                        point.GetMarker().GetAreaFill().SetAutomaticColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetAreaFill().SetAutomaticColor(pointMarkerColor);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Non-varied points copy the series values: fill from foreColor, line
                            // borders from lineColor and markers from markerColor, with the same
                            // width and size bands.
                            point.GetFill().SetAutomaticColor(foreColor);
                            if (series.IsDrawnAsLine())
                            {
                                point.GetBorder().SetAutomaticColor(lineColor);
                                if (chart.imethod_7() <= 8)
                                    SetLabelWidth(point.GetBorder(), 3);
                                else if (chart.imethod_7() <= 24)
                                    SetLabelWidth(point.GetBorder(), 5);
                                else if (chart.imethod_7() <= 32)
                                    SetLabelWidth(point.GetBorder(), 7);
                                else if (chart.imethod_7() <= 48)
                                    SetLabelWidth(point.GetBorder(), 5);
                            }
                            else
                            {
                                if (chart.imethod_7() >= 9 && chart.imethod_7() <= 16)
                                {
                                    point.GetBorder().SetAutomaticColor(System.Drawing.Color.FromArgb(255, BalanceChannels(baseColor)));
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                else if (chart.imethod_7() == 33)
                                {
                                    System.Drawing.Color borderColor = chart.GetStyle().GetPalette().GetLighterColor(lightColor, 0.925);
                                    borderColor = System.Drawing.Color.FromArgb(255, borderColor);
                                    point.GetBorder().SetAutomaticColor(borderColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                else if (chart.imethod_7() == 34)
                                {
                                    // As in the varied branch, style 34 darkens the series line
                                    // colour.
                                    System.Drawing.Color darkColor = chart.GetStyle().GetPalette().GetDarkerColor(lineColor, 0.5);
                                    darkColor = System.Drawing.Color.FromArgb(255, darkColor);
                                    point.GetBorder().SetAutomaticColor(darkColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                                if (chart.imethod_7() >= 35 && chart.imethod_7() <= 40)
                                {
                                    int styleIndex = chart.imethod_7() - 34;
                                    System.Drawing.Color styleColor = chart.GetStyle().GetPalette().GetNamedColor(Config2.FeatureFlags.atbh(243998) + styleIndex);
                                    styleColor = chart.GetStyle().GetPalette().GetDarkerColor(styleColor, 0.5);
                                    styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                                    point.GetBorder().SetAutomaticColor(styleColor);
                                    SetLabelWidth(point.GetBorder(), 1);
                                }
                            }
                            if (series.IsDrawnAsLine())
                            {
                                point.GetMarker().GetBorderLine().SetAutomaticColor(markerColor);
                                if (chart.imethod_7() <= 8)
                                    point.GetMarker().SetSizeIfDefault(7);
                                else if (chart.imethod_7() <= 24)
                                    point.GetMarker().SetSizeIfDefault(9);
                                else if (chart.imethod_7() <= 32)
                                    point.GetMarker().SetSizeIfDefault(13);
                                else if (chart.imethod_7() <= 48)
                                    point.GetMarker().SetSizeIfDefault(9);

                                // Chosen by colorIndex, as for the series marker, so every point
                                // keeps the series' automatic marker style.
                                point.GetMarker().SetStyleIfDefault(dy.LegendItemRenderer.GetAutomaticMarker(series, colorIndex));

                                int markerStyle = (int)point.GetMarker().MarkerStyle;
                                switch (markerStyle)
                                {
                                    case 5:
                                    case 6:
                                    case 8:
                                        point.GetMarker().GetAreaFill().SetAutomaticColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetAreaFill().SetAutomaticColor(markerColor);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the red, green and blue channels of a colour by a total tied to their sum. It
        /// takes one step from ranks[0] and splits the remaining steps between ranks[1] and
        /// ranks[2]. Each channel becomes a NamedRank whose rank starts as the channel value. The
        /// ranks are changed in place, so the returned colour is built from the adjusted ranks. If
        /// any channel is 0, or the three sum to 30 or less, the channels come back unchanged.
        /// </summary>
        private static System.Drawing.Color BalanceChannels(System.Drawing.Color color)
        {
            Ranking.NamedRank red = new Ranking.NamedRank(Config2.FeatureFlags.atbh(244014), color.R);
            Ranking.NamedRank green = new Ranking.NamedRank(Config2.FeatureFlags.atbh(244020), color.G);
            Ranking.NamedRank blue = new Ranking.NamedRank(Config2.FeatureFlags.atbh(244026), color.B);
            // A zero channel skips all adjustment, so pure red (255, 0, 0), for example, is
            // returned with the same channels.
            if (red.GetRank() != 0 && green.GetRank() != 0 && blue.GetRank() != 0)
            {
                System.Collections.ArrayList ranks = new System.Collections.ArrayList();
                ranks.Add(red);
                ranks.Add(green);
                ranks.Add(blue);
                // Sort uses NamedRank's own comparison. After it, ranks[0], ranks[1] and ranks[2]
                // are treated as lowest, middle and highest, and the names below follow that
                // order.
                ranks.Sort();
                Ranking.NamedRank lowest = (Ranking.NamedRank)ranks[0];
                Ranking.NamedRank middle = (Ranking.NamedRank)ranks[1];
                Ranking.NamedRank highest = (Ranking.NamedRank)ranks[2];
                int minRank = lowest.GetRank();
                // Each score is the rank of ranks[0] minus the item's own rank, so ranks[0] scores
                // 0. For channels 50, 100 and 200 in ascending order, the scores are 0, -50 and
                // -150.
                foreach (Ranking.NamedRank rank in ranks)
                    rank.SetScore(minRank - rank.GetRank());
                int rankSum = lowest.GetRank() + middle.GetRank() + highest.GetRank();
                // scoreSum is the divisor of the middle channel's share below. Under an ascending
                // sort it is 0 only when all three scores are 0, and that case is caught first by
                // the highest.GetScore() == 0 test.
                int scoreSum = lowest.GetScore() + middle.GetScore() + highest.GetScore();
                // steps is roughly one step per 42 units of the three channels' total, passed
                // through cok.MathHelper.Round. For example, channels 200, 100 and 50 sum to 350,
                // and 350 / 42 ≈ 8.33 before that call.
                int steps = cok.MathHelper.Round(rankSum / (float)42);
                // Sums of 30 or less, such as 10, 10 and 10, leave the channels as they are.
                if (rankSum > 30)
                {
                    // A highest score of 0 means the highest rank equals the lowest one, so each
                    // channel loses the same share. That share is steps / 3 in integer division
                    // before Ceiling, so steps 8 gives 2.
                    if (highest.GetScore() == 0)
                    {
                        int share = cok.MathHelper.Ceiling(steps / 3);
                        lowest.SetRank(lowest.GetRank() - share);
                        middle.SetRank(middle.GetRank() - share);
                        highest.SetRank(highest.GetRank() - share);
                    }
                    else
                    {
                        // In this branch ranks[0] drops by exactly 1 and uses up one step. The
                        // remaining steps go to the other two channels.
                        lowest.SetRank(lowest.GetRank() - 1);
                        steps -= 1;

                        // A middle score of 0 means the middle rank matches ranks[0]. It too drops
                        // by exactly 1, and every remaining step comes off the highest channel.
                        if (middle.GetScore() == 0)
                        {
                            middle.SetRank(middle.GetRank() - 1);
                            steps -= 1;
                            // The highest channel drops by at least 1: it still loses 1 when the
                            // steps are used up.
                            if (steps > 0)
                                highest.SetRank(highest.GetRank() - steps);
                            else
                                highest.SetRank(highest.GetRank() - 1);
                        }
                        else
                        {
                            // The middle channel takes a share of steps in proportion to its score
                            // against the score total. Both values are negative under an ascending
                            // sort, so the ratio is positive. For example, -50 / -200 * 8 = 2
                            // before Ceiling.
                            int share = cok.MathHelper.Ceiling(middle.GetScore() / (float)scoreSum * steps);
                            middle.SetRank(middle.GetRank() - share);
                            steps -= share;
                            // Tracing 50, 100 and 200 with Round giving 8: ranks[0] becomes 49 and
                            // steps becomes 7, and the middle share is the Ceiling of 1.75. If
                            // that is 2, the middle becomes 98, steps becomes 5 and the highest
                            // becomes 195.
                            if (steps > 0)
                                highest.SetRank(highest.GetRank() - steps);
                            else
                                highest.SetRank(highest.GetRank() - 1);
                        }
                    }
                }
            }
            // The three-argument FromArgb makes the colour opaque. The callers wrap the result in
            // FromArgb(255, ...) again.
            return System.Drawing.Color.FromArgb(red.GetRank(), green.GetRank(), blue.GetRank());
        }
        /// <summary>
        /// Calculate the axis label font size
        /// </summary>
        /// <param name="chart">Chart</param>
        internal static void FitAllTextBoxes(ChartModel2.ChartArea chart)
        {
            // All five axes, including the secondary pair and the series axis, get their tick
            // index range recomputed from their own tick label font. No axis depends on another.
            FitTextBoxToFont(chart.GetCategoryAxis());
            FitTextBoxToFont(chart.GetValueAxis());
            FitTextBoxToFont(chart.GetSecondaryCategoryAxis());
            FitTextBoxToFont(chart.GetSecondaryValueAxis());
            FitTextBoxToFont(chart.GetSeriesAxis());
        }

        /// <summary>
        /// Derives the axis' min and max tick index from its tick label font size. The size is
        /// truncated to int. Min is (size − 1) / 3 + 1 in integer division, and max is min × 0.7
        /// rounded half up. Font 10 gives min 4 and max 3, font 7 gives 3 and 2, and font 13 gives
        /// 5 and 4.
        /// </summary>
        private static void FitTextBoxToFont(Charting18.Axis axis)
        {
            bpo.LabelStyle tickLabels = axis.GetTickLabels();
            axis.SetMinTickIndex(((int)tickLabels.Font.Size - 1) / 3 + 1);
            axis.SetMaxTickIndex((int)(axis.GetMinTickIndex() * 0.7f + 0.5f));

            // When rounding makes max equal to min, max is pulled one lower, and max is then kept
            // at 1 or more. Font 1 gives min 1 and max 1, then 0, then 1 again, so the two end up
            // equal.
            if (axis.GetMaxTickIndex() == axis.GetMinTickIndex())
                axis.SetMaxTickIndex(axis.GetMinTickIndex() - 1);
            if (axis.GetMaxTickIndex() < 1)
                axis.SetMaxTickIndex(1);
        }

        /// <summary>
        /// Returns true for exactly fifteen chart type values: 6–11, 24–26, 31–33 and 53–55. Every
        /// other value returns false.
        /// </summary>
        internal static bool IsMarkerSeriesType(Stacking.ChartType chartType)
        {
            switch (chartType)
            {
                case (Stacking.ChartType)6:
                case (Stacking.ChartType)7:
                case (Stacking.ChartType)8:
                case (Stacking.ChartType)9:
                case (Stacking.ChartType)10:
                case (Stacking.ChartType)11:
                case (Stacking.ChartType)24:
                case (Stacking.ChartType)25:
                case (Stacking.ChartType)26:
                case (Stacking.ChartType)31:
                case (Stacking.ChartType)32:
                case (Stacking.ChartType)33:
                case (Stacking.ChartType)53:
                case (Stacking.ChartType)54:
                case (Stacking.ChartType)55:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Axis types 1 and 3 flip isX before the test, so for those axes the title turns when the
        /// caller passed false.
        /// </summary>
        private static void RotateTickLabelsVertical(Charting18.Axis axis, bool isX)
        {
           axis.GetScaleInfo();
           if ((axis.GetAxisType() == (aci.AxisOrientation)1 || axis.GetAxisType() == (aci.AxisOrientation)3))
               isX = !isX;
           // Only the title is turned, to 90 degrees, and only when IsAutoRotation is set.
           if (isX && axis.GetTitle().IsAutoRotation)
               axis.GetTitle().Rotation = 90;
        }
        /// <summary>
        /// Is y-axis label need to be rotate since its width is longer than chart area height or its high is longer than chart area width
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="isX"></param>
        private static void RotateDataLabelsVertical(Charting18.Axis axis, bool isX)
        {
            axis.GetScaleInfo();
            // As in RotateTickLabelsVertical, axis types 1 and 3 invert isX. The display unit is
            // turned to 90 degrees when isX was false for those types or true for the others, and
            // only when IsRotationAuto reports true.
            if ((axis.GetAxisType() == (aci.AxisOrientation)1 || axis.GetAxisType() == (aci.AxisOrientation)3))
                isX = !isX;
            if (isX && axis.GetDisplayUnit().IsRotationAuto())
               axis.GetDisplayUnit().Rotation = 90;
        }
        /// <summary>
        /// Set axis label area location
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="axisRect">axis rectangle</param>
        /// <param name="isX"></param>
        /// <param name="axisLabelsSize">the size of axis label</param>
        private static void DockLabelInRectangle(Charting18.Axis axis, ref System.Drawing.Rectangle axisRect, bool isX, System.Drawing.Size axisLabelsSize)
        {
            // Does nothing when the flag check returns true. Otherwise it writes the title frame's
            // layoutBounds position and size, and it shrinks axisRect by the label size plus
            // DataTableGap so that the caller's rectangle no longer covers the title.
            if (Config2.FeatureFlags.atbg(9824)) return;
            // labelSize is copied from axisLabelsSize and becomes the title frame's size at the
            // end of the method, whichever side is chosen.
            System.Drawing.Size labelSize = new System.Drawing.Size(axisLabelsSize.Width, axisLabelsSize.Height);
            axis.GetScaleInfo();
            // For axis types 1 and 3, isX is inverted, so those axes reserve horizontal room when
            // isX was false.
            if ((axis.GetAxisType() == (aci.AxisOrientation)1 || axis.GetAxisType() == (aci.AxisOrientation)3))
                isX = !isX;
            // On the x side, a selected axis takes the title from the left edge and moves axisRect
            // right. Example: axisRect X 0, Width 400 and label width 30 give title X 0, and
            // axisRect becomes X 30 + DataTableGap, Width 370 − DataTableGap.
            if (isX)
            {
                if (axis.isSelected)
                {
                   axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.X;

                    axisRect.X += labelSize.Width + DataTableGap;
                    axisRect.Width -= labelSize.Width + DataTableGap;
                }
                else
                {
                   // Right is read before Width is reduced, so the title starts labelSize.Width
                   // left of the old right edge, inside the strip being removed.
                   axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.Right - labelSize.Width;
                    axisRect.Width -= labelSize.Width + DataTableGap;
                }
            }
            else
            {
                // On the y side, a selected axis puts the title at the bottom and only cuts
                // Height. An unselected axis puts it at the top and moves Y down as well.
                if (axis.isSelected)
                {
                   // Bottom is read before Height is reduced, so the title sits in the strip being
                   // removed.
                   axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Bottom - labelSize.Height;
                    axisRect.Height -= labelSize.Height + DataTableGap;
                }
                else
                {
                   axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Y;
                    axisRect.Y += labelSize.Height + DataTableGap;
                    axisRect.Height -= labelSize.Height + DataTableGap;
                }
            }
           
           axis.GetTitle().GetFrameStyle().layoutBounds.Size = labelSize;
        }

        /// <summary>
        /// Set the x or y axis position
        /// </summary>
        /// <param name="axis">value axis</param>
        /// <param name="axisRect">rect</param>
        /// <param name="isX">is value axis is x</param>
        private static void PlaceLabelNearBounds(Charting18.Axis axis, System.Drawing.Rectangle axisRect, bool isX)
        {

            // Places the title frame just outside axisRect, on the side chosen by isX and
            // isSelected, then keeps it inside the chart area. axisRect is passed by value, so the
            // caller's rectangle is not changed.
            if (Config2.FeatureFlags.atbg(9828)) return;
            // The title size read here is the one already stored in layoutBounds, not axisLabelsSize.
            System.Drawing.Size labelSize = new System.Drawing.Size(axis.GetTitle().GetFrameStyle().layoutBounds.Size.Width, axis.GetTitle().GetFrameStyle().layoutBounds.Size.Height);
            // GetScaleInfo returns the owning chart area, whose GetChartBounds, Width and Height
            // limit the title position below.
            ChartModel2.ChartArea chartArea = axis.GetScaleInfo();

            if (axis.GetAxisType() == (aci.AxisOrientation)1 || axis.GetAxisType() == (aci.AxisOrientation)3)
                isX = !isX;
            // Selected x axes put the title left of axisRect. If less than the label width plus
            // FirstValue lies left of it and imethod_0 is true, the title is pinned at FirstValue
            // instead. Example: axisRect.X 20 and label width 30 give 20 < 30 + FirstValue, so X
            // becomes FirstValue rather than −10.
            if (isX)
            {
                if (axis.isSelected)
                {
                    if (axisRect.X < labelSize.Width + FirstValue && axis.GetTitle().GetFrameStyle().imethod_0())
                    {
                       axis.GetTitle().GetFrameStyle().layoutBounds.X = FirstValue;
                    }
                    else
                       axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.X - labelSize.Width;
                }
                else
                {
                    // Unselected x axes put the title at axisRect.Right. When the room to the
                    // chart bounds' right edge is under the label width plus FirstValue, the title
                    // is set FirstValue in from that edge instead.
                    if (chartArea.GetChartBounds().Right - axisRect.Right < labelSize.Width + FirstValue && axis.GetTitle().GetFrameStyle().imethod_0())
                        axis.GetTitle().GetFrameStyle().layoutBounds.X = chartArea.GetChartBounds().Right - labelSize.Width - FirstValue;
                    else
                       axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.Right;
                }
            }
            else
            {
                // On the y side the test uses IsAutoSized instead of imethod_0. Selected axes go
                // below axisRect and unselected ones above, and each is pinned FirstValue in from
                // the chart bounds edge when the gap is too small.
                if (axis.isSelected)
                {
                    if (chartArea.GetChartBounds().Bottom - axisRect.Bottom < labelSize.Height + FirstValue && axis.GetTitle().GetFrameStyle().IsAutoSized())
                        axis.GetTitle().GetFrameStyle().layoutBounds.Y = chartArea.GetChartBounds().Bottom - labelSize.Height - FirstValue;
                    else
                       axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Bottom;
                }
                else
                {
                    if (axisRect.Y < labelSize.Height + FirstValue && axis.GetTitle().GetFrameStyle().IsAutoSized())
                        axis.GetTitle().GetFrameStyle().layoutBounds.Y = FirstValue;
                    else
                       axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Y - labelSize.Height;
                }
            }
            // Final clamp against the chart area, whose origin is taken as 0: a negative X becomes
            // 0.
            if (axis.GetTitle().GetFrameStyle().layoutBounds.X < 0)
                axis.GetTitle().GetFrameStyle().layoutBounds.X = 0;
            else if (axis.GetTitle().GetFrameStyle().layoutBounds.Right > chartArea.Width)
                axis.GetTitle().GetFrameStyle().X = chartArea.Width - axis.GetTitle().GetFrameStyle().layoutBounds.Width;
            // A negative Y is set to 0 and the method returns, so the bottom check below runs only
            // when Y was not negative.
            if (axis.GetTitle().GetFrameStyle().layoutBounds.Y < 0)
            {
               axis.GetTitle().GetFrameStyle().layoutBounds.Y = 0;
                return;
            }
            // A title whose bottom passes chartArea.Height is moved up so that its bottom meets
            // that height.
            if (axis.GetTitle().GetFrameStyle().layoutBounds.Bottom > chartArea.Height)
               axis.GetTitle().GetFrameStyle().layoutBounds.Y = chartArea.Height - axis.GetTitle().GetFrameStyle().layoutBounds.Height;
        }

        /// <summary>
        /// Set axis crios position which can not beyond the axis rectangle
        /// </summary>
        /// <param name="axis">value axis</param>
        /// <param name="isX">is value axis is x</param>
        /// <param name="axisRect">rect</param>
        private static void CenterLabelOnAxis(Charting18.Axis axis, bool isX, System.Drawing.Rectangle axisRect)
        {
            // Runs only when the flag check returns true, unlike most helpers above. It centres
            // the title across axisRect and never lets it start before axisRect's top or left
            // edge. Example: axisRect Y 100, Height 200 and title height 50 give Y 175. A title
            // height of 260 gives 70, which is pinned to 100.
            if (Config2.FeatureFlags.atbg(9832))
            {
                axis.GetScaleInfo();
                // Axis types 1 and 3 invert isX here too, so for them an isX of true centres along
                // X.
                if (axis.GetAxisType() == (aci.AxisOrientation)1 || axis.GetAxisType() == (aci.AxisOrientation)3)
                    isX = !isX;
                if (isX)
                {
                   // Integer division halves the free space, so an odd gap loses half a pixel. The
                   // early return skips the pin when the centred Y is already at or past
                   // axisRect.Y.
                   axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Y + (axisRect.Height - axis.GetTitle().GetFrameStyle().layoutBounds.Height) / 2;
                    if (axis.GetTitle().GetFrameStyle().layoutBounds.Y >= axisRect.Y)
                        return;
                    axis.GetTitle().GetFrameStyle().layoutBounds.Y = axisRect.Y;
                }

                else
                {
                   axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.X + (axisRect.Width - axis.GetTitle().GetFrameStyle().layoutBounds.Width) / 2;
                    if (axis.GetTitle().GetFrameStyle().layoutBounds.X < axisRect.X)
                        axis.GetTitle().GetFrameStyle().layoutBounds.X = axisRect.X;
                }
            }
        }
        /// <summary>
        /// Set the axis label position
        /// </summary>
        /// <param name="chart">chart</param>
        private static void ResetLabelPositions(ChartModel2.ChartArea chart)
        {
            // Only the four category and value axes get an owner. The series axis, which
            // FitAllTextBoxes handles, is left out here.
            ApplyLabelAlignment(chart.GetCategoryAxis());
            ApplyLabelAlignment(chart.GetSecondaryCategoryAxis());
            ApplyLabelAlignment(chart.GetValueAxis());
            ApplyLabelAlignment(chart.GetSecondaryValueAxis());
        }

        /// <summary>
        /// Maps the axis' label alignment and isSelected to an AxisOwner. Alignments 1 and 2 give
        /// owner 0 when selected and 1 otherwise; alignments 0 and 3 give 3 when selected and 2
        /// otherwise. Any other alignment, or a true flag check, leaves the owner as it was.
        /// </summary>
        private static void ApplyLabelAlignment(Charting18.Axis axis)
        {
            if (Config2.FeatureFlags.atbg(9836)) return;
            if (axis.GetFormat() == (adv.LabelAlignment)1)
            {
                if (axis.isSelected)
                   axis.SetOwner((biv.AxisOwner)0);
                else
                   axis.SetOwner((biv.AxisOwner)1);
            }
            if (axis.GetFormat() == (adv.LabelAlignment)2)
            {
                if (axis.isSelected)
                   axis.SetOwner((biv.AxisOwner)0);
                else
                   axis.SetOwner((biv.AxisOwner)1);
            }
            if (axis.GetFormat() == 0)
            {
                if (axis.isSelected)
                   axis.SetOwner((biv.AxisOwner)3);
                else
                   axis.SetOwner((biv.AxisOwner)2);
            }
            if (axis.GetFormat() == (adv.LabelAlignment)3)
            {
                if (axis.isSelected)
                {
                    axis.SetOwner((biv.AxisOwner)3);
                    return;
                }
                axis.SetOwner((biv.AxisOwner)2);
            }
        }

        /// <summary>
        /// Get crosspoint y of x axis or value axis which across with the y axis or value axis
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="top"></param>
        /// <param name="h"></param>
        /// <param name="isX"></param>
        /// <returns></returns>
        internal static float CalculateCrossPosition(Charting18.Axis axis, int top, int h, bool isX)
        {
            // isAscending picks the direction of the mapping. X axes are ascending in normal plot
            // order and y axes are not, and each is inverted when IsPlotOrderReversed is set.
            bool isAscending = false;
            double crossAt = 0, maxValue = 0;
            double minValue;
            float position = 0;
            // When the flag check returns true, only minValue is read from the axis. crossAt and
            // maxValue keep their start value 0, and isAscending stays false.
            if (Config2.FeatureFlags.atbg(9840))
            {
                minValue = axis.MinValue;
            }
            else
            {
                if (isX)
                {
                    if (axis.IsPlotOrderReversed)
                        isAscending = false;
                    else
                        isAscending = true;
                }
                else
                {
                    if (axis.IsPlotOrderReversed)
                        isAscending = true;
                    else
                        isAscending = false;
                }
                // On a logarithmic axis, the cross point and limits go through ToLogScale so that
                // the clamp and the linear mapping below work in log space. The clamped value goes
                // back through FromLogScale before it is stored.
                crossAt = axis.IsLogarithmic ? axis.ToLogScale(axis.CrossAt) : axis.CrossAt;
                maxValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
                minValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
            }
            // Cross type 1 puts the cross at the maximum. Any value is then clamped into minValue
            // to maxValue and written back to CrossAt, so the axis keeps the clamped value after
            // this call.
            if (axis.CrossType == (mg.AxisCrossType)1)
                crossAt = maxValue;
            if (crossAt > maxValue)
                crossAt = maxValue;
            if (crossAt < minValue)
                crossAt = minValue;
            axis.CrossAt = axis.IsLogarithmic ? axis.FromLogScale(crossAt) : crossAt;

            // Maps the cross to a pixel between top and top + h. Example: min 0, max 100, CrossAt
            // 25, top 10 and h 200. Not ascending gives 10 + 75 / 100 × 200 = 160, and ascending
            // gives 10 + 25 / 100 × 200 = 60.
            if (!isAscending)
                position = (float)(top + (maxValue - crossAt) / (maxValue - minValue) * h);
            else
                position = (float)(top + (crossAt - minValue) / (maxValue - minValue) * h);
            return position;
        }

        /// <summary>
        /// Get crosspoint y of x axis or value axis which across with the y axis or value axis
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="top"></param>
        /// <param name="h"></param>
        /// <param name="isX"></param>
        /// <param name="series"></param>
        /// <returns></returns>
        internal static float CalculateCategoryCrossPosition(Charting18.Axis axis, int top, int h, bool isX, SeriesList.SeriesCollection series)
        {
            // Uses the same direction rule as CalculateCrossPosition. In the category and value
            // formulas below, however, an ascending axis measures from the maximum end, the
            // reverse of that method.
            bool isAscending = false;
            double crossAt = 0, maxValue = 0, minValue = 0;
            float position = 0;
            // The whole lookup runs only when the flag check returns false. Otherwise every value
            // stays 0 and the method goes straight to the final clamp and mapping.
            if (!Config2.FeatureFlags.atbg(9844))
            {
                // With no series the method returns position 0, and CrossAt is not touched.
                if (series.Count == 0)
                    return 0;
                if (isX)
                {
                    if (axis.IsPlotOrderReversed)
                        isAscending = false;
                    else
                        isAscending = true;
                }
                else
                {
                    if (axis.IsPlotOrderReversed)
                        isAscending = true;
                    else
                        isAscending = false;
                }
                ChartModel2.ChartArea theChart = axis.GetScaleInfo();
                // Category type 2 works in date units. The cross point, limits and unit count are
                // all counted in the axis' BaseUnitScale, with the 1900 date system setting passed
                // through.
                if (axis.CategoryType == (Categories.AxisCategoryType)2)
                {
                    Units.DateUnit baseUnit = axis.BaseUnitScale;
                    int maxUnit = (int)axis.MaxValue;
                    int minUnit = (int)axis.MinValue;
                    int unitCount = 0;
                    // Without the between-categories setting or a shown data table, units are
                    // counted between MinValue and MaxValue, and a zero count is raised to 1 so
                    // the division below has a non-zero divisor. Otherwise MaxValue is first moved
                    // one base unit further, so the count covers one more unit.
                    if (!axis.AxisBetweenCategories && !theChart.IsDataTableShown)
                    {
                        unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, axis.GetScaleInfo().Uses1900DateSystem());
                        if (unitCount == 0)
                            unitCount = 1;
                    }
                    else
                    {
                        maxUnit = Charting22.AxisRenderer.AddUnits(baseUnit, baseUnit, 1, maxUnit, theChart.Uses1900DateSystem());
                        unitCount = Charting22.AxisRenderer.CountUnitsBetween(baseUnit, maxUnit, minUnit, axis.GetScaleInfo().Uses1900DateSystem());
                    }

                    // CrossAt is truncated to int and snapped by UnitStartNumber, then clamped to
                    // minUnit–maxUnit and stored back.
                    int crossUnit = Charting22.AxisRenderer.UnitStartNumber(baseUnit, (int)axis.CrossAt, theChart.Uses1900DateSystem());

                    if (axis.CrossType == (mg.AxisCrossType)1)
                        crossUnit = maxUnit;

                    if (crossUnit > maxUnit)
                        crossUnit = maxUnit;
                    else if (crossUnit < minUnit)
                        crossUnit = minUnit;
                    axis.CrossAt = crossUnit;

                    // Position is the share of units from minUnit to the cross. Example: unitCount
                    // 10, a cross 3 units past minUnit, top 0 and h 100. Ascending gives 100 − 30
                    // = 70, and otherwise the result is 30.
                    if (isAscending)
                        position = top + h - (float)Charting22.AxisRenderer.CountUnitsBetween(baseUnit, crossUnit, minUnit, axis.GetScaleInfo().Uses1900DateSystem()) / (float)unitCount * h;
                    else
                        position = top + (float)Charting22.AxisRenderer.CountUnitsBetween(baseUnit, crossUnit, minUnit, axis.GetScaleInfo().Uses1900DateSystem()) / (float)unitCount * h;
                    return position;
                }
                // Non-date categories use the largest point count over the series in plot order as
                // the top category, plus one when AxisBetweenCategories is set or a data table is
                // shown. Example: 4 points with between-categories give categories 1–5.
                int pointCount = GetMaxPointCount(series.GetSeriesInPlotOrder());
                int maxCategory = pointCount;
                if (axis.AxisBetweenCategories || theChart.IsDataTableShown)
                    maxCategory += 1;
                int minCategory = 1;
                // A top category of 1 or less is raised to 2, so the range from 1 to maxCategory
                // never has zero width.
                if (maxCategory <= 1)
                    maxCategory = 2;
                // CrossAt is clamped to the category range, and cross type 1 takes the top
                // category.
                double categoryCross = axis.CrossAt;
                if (axis.CrossType == (mg.AxisCrossType)1)
                    categoryCross = maxCategory;
                if (categoryCross > maxCategory)
                    categoryCross = maxCategory;
                else if (categoryCross < minCategory)
                    categoryCross = minCategory;
                // Only the first series is checked. If it is not an XY type, the clamped category
                // becomes CrossAt and is mapped linearly. Example: categories 1–5, cross 2, top 0
                // and h 400. Ascending gives (5 − 2) / 4 × 400 = 300, and otherwise the result is
                // 100.
                if (!series.GetSeriesAt(0).IsXYType())
                {
                    axis.CrossAt = categoryCross;
                    if (isAscending)
                        position = (float)(top + (maxCategory - categoryCross) / (maxCategory - minCategory) * h);
                    else
                        position = (float)(top + (categoryCross - minCategory) / (maxCategory - minCategory) * h);
                    return position;
                }
                // XY charts fall back to the log-aware min, max and cross that
                // CalculateCrossPosition uses.
                crossAt = axis.IsLogarithmic ? axis.ToLogScale(axis.CrossAt) : axis.CrossAt;
                maxValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
                minValue = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
                if (axis.CrossType == (mg.AxisCrossType)1)
                    crossAt = maxValue;
            }
            // Shared clamp and write-back, using the same mapping direction as the category path
            // above.
            if (crossAt > maxValue)
                crossAt = maxValue;
            if (crossAt < minValue)
                crossAt = minValue;
            axis.CrossAt = axis.IsLogarithmic ? axis.FromLogScale(crossAt) : crossAt;
            if (isAscending)
                position = (float)(top + (maxValue - crossAt) / (maxValue - minValue) * h);
            else
                position = (float)(top + (crossAt - minValue) / (maxValue - minValue) * h);
            return position;
        }

        private static void ResolveTickLabelAlignment(Charting18.Axis axis, Charting18.Axis crossAxis, SeriesList.SeriesCollection series, ChartModel2.ChartArea chart)
        {
            // This runs only when the flag is set, and it reads series.GetSeriesAt(0), so at least one
            // series must exist. The labelOffset it sets is read by ReserveAxisLabelSpace: 1 and 2
            // reserve space on opposite sides, 0 reserves nothing, and 3 reserves only 5 px on an
            // x axis with a data table.
            if (Config2.FeatureFlags.atbg(9848))
            {
                // The first series' chart type decides, in the cross type 0 case, whether the
                // cross axis is reset to 0 or to its minimum.
                Stacking.ChartType chartType = series.GetSeriesAt(0).GetChartType();
                // Positions 0 and 1 give opposite offsets and swap them when the cross axis is in
                // reverse plot order. Position 0 gives 2 normally and 1 when reversed; position 1
                // gives the reverse.
                switch (axis.TickLabelPosition)
                {
                    case (boz.TickLabelPosition)0:
                        axis.labelOffset = 2;
                        if (crossAxis.IsPlotOrderReversed)
                        {
                            axis.labelOffset = 1;
                            return;
                        }
                        break;
                    case (boz.TickLabelPosition)1:
                        axis.labelOffset = 1;
                        if (crossAxis.IsPlotOrderReversed)
                        {
                            axis.labelOffset = 2;
                            return;
                        }
                        break;
                    case (boz.TickLabelPosition)2:
                        // Position 2 starts at offset 3 and keeps it unless one of the cross
                        // checks below picks a side.
                        axis.labelOffset = 3;
                        // Cross type 1 crosses at the cross axis' maximum, which puts the labels
                        // on side 2, or on side 1 when that axis is reversed.
                        if (crossAxis.CrossType == (mg.AxisCrossType)1)
                        {
                            if (!crossAxis.IsPlotOrderReversed)
                                axis.labelOffset = 2;
                            else
                                axis.labelOffset = 1;
                        }
                        else if (crossAxis.CrossType == (mg.AxisCrossType)0)
                        {
                            // Cross type 0 only resets the cross axis' CrossAt and leaves the
                            // offset at 3. Orientations 1 and 3 cross at 0. Orientations 0 and 2
                            // cross at MinValue, except for chart types 12 and 60, which cross at
                            // 0.
                            if (crossAxis.GetAxisType() == (aci.AxisOrientation)1 || crossAxis.GetAxisType() == (aci.AxisOrientation)3)
                                crossAxis.CrossAt = 0;
                            else if (crossAxis.GetAxisType() == (aci.AxisOrientation)0 || crossAxis.GetAxisType() == (aci.AxisOrientation)2)
                            {
                                if (chartType != (Stacking.ChartType)12 && chartType != (Stacking.ChartType)60)
                                    crossAxis.CrossAt = crossAxis.MinValue;
                                else
                                    crossAxis.CrossAt = 0;
                            }
                        }
                        // Cross type 2 compares the cross point with the low end of the cross
                        // axis. Crossing at that end moves the labels to side 1, or to side 2 when
                        // the axis is reversed.
                        if (crossAxis.CrossType == (mg.AxisCrossType)2)
                        {
                            int pointCount;
                            // Non-date category axes with orientation 0 or 2, when the first
                            // series is not type 12 or 60, repeat the category range and clamp
                            // from CalculateCategoryCrossPosition and compare the result with
                            // category 1. Example: CrossAt 0.5 clamps to 1, so the offset becomes
                            // 1 on an unreversed axis.
                            if (crossAxis.CategoryType != (Categories.AxisCategoryType)2)
                            {
                                if (crossAxis.GetAxisType() == (aci.AxisOrientation)0 || crossAxis.GetAxisType() == (aci.AxisOrientation)2)
                                {
                                    if (series.GetSeriesAt(0).GetChartType() != (Stacking.ChartType)12 && series.GetSeriesAt(0).GetChartType() != (Stacking.ChartType)60)
                                    {
                                        pointCount = GetMaxPointCount(series.GetSeriesInPlotOrder());
                                        int maxCategory = pointCount;
                                        if (crossAxis.AxisBetweenCategories || chart.IsDataTableShown)
                                            maxCategory += 1;
                                        int minCategory = 1;
                                        if (maxCategory <= 1)
                                            maxCategory = 2;
                                        double crossAt = crossAxis.CrossAt;
                                        if (crossAxis.CrossType == (mg.AxisCrossType)1)
                                            crossAt = maxCategory;
                                        if (crossAt > maxCategory)
                                            crossAt = maxCategory;
                                        else if (crossAt < minCategory)
                                            crossAt = minCategory;
                                        if (!crossAxis.IsPlotOrderReversed)
                                        {
                                            if (crossAt == minCategory)
                                            {
                                                axis.labelOffset = 1;
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            if (crossAt == minCategory)
                                            {
                                                axis.labelOffset = 2;
                                                return;
                                            }
                                        }
                                        // A cross above category 1 leaves offset 3. This break
                                        // leaves the switch, so the MinValue test below is
                                        // skipped.
                                        break;
                                    }
                                }
                            }
                            // Every other cross axis compares the unclamped CrossAt with MinValue,
                            // so any value at or below the minimum counts.
                            double minValue = crossAxis.MinValue;
                            if (crossAxis.CrossAt <= minValue)
                            {
                                if (!crossAxis.IsPlotOrderReversed)
                                {
                                    axis.labelOffset = 1;
                                    return;
                                }
                                axis.labelOffset = 2;
                            }
                        }
                        break;
                    case (boz.TickLabelPosition)3:
                        // Position 3 reserves no label space.
                        axis.labelOffset = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Calculate the plotting area after x asisLabels Y AxisLabels area
        /// </summary>
        /// <param name="chart">chart</param>
        /// <param name="context">render context</param>
        /// <param name="axis">value axis</param>
        /// <param name="axisLabelsSize">axis Labels size</param>
        /// <param name="xAxisLabelsSize">x asis label size</param>
        /// <param name="plotRect">plot rect</param>
        /// <param name="isX">isx</param>
        private static void ReserveAxisLabelSpace(ChartModel2.ChartArea chart, Graphics2.RenderContext context, Charting18.Axis axis, System.Drawing.Size axisLabelsSize, System.Drawing.Size xAxisLabelsSize, ref System.Drawing.Rectangle plotRect, bool isX)
        {
            // Runs only when the flag check returns true, and it acts on the labelOffset that
            // ResolveTickLabelAlignment set. Each case takes room for both axisLabelsSize and
            // xAxisLabelsSize. It shrinks plotRect, or, when GetLayout().imethod_3() is false and
            // either the plot area's imethod_3() or IsInnerMode is true, it edits the chart's
            // aahi–aahl fields instead.
            if (Config2.FeatureFlags.atbg(9852))
            {
                //isX: the axis is x
                if (isX)
                {
                    switch (axis.labelOffset)
                    {
                        case 0:
                            break;
                        case 1:
                            // Offset 1 on an x axis takes height at the bottom. plotRect keeps its
                            // Y and loses both heights, or aahl grows by them and the data table's
                            // aanr.Y moves down by the same amount. Example: heights 20 and 15
                            // take 35.
                            if (!chart.GetLayout().imethod_3() && (chart.PlotArea.imethod_3() || chart.IsInnerMode))
                            {
                                chart.aahl += axisLabelsSize.Height;
                                chart.aahl += xAxisLabelsSize.Height;
                                chart.GetDataTable().aanr.Y += axisLabelsSize.Height + xAxisLabelsSize.Height;
                            }
                            else
                            {
                                plotRect.Height -= axisLabelsSize.Height;
                                plotRect.Height -= xAxisLabelsSize.Height;
                            }
                            break;
                        case 2:
                            // Offset 2 takes height at the top. plotRect moves down and shrinks by
                            // both heights, or aahj falls and aahl grows by each height.
                            if (!chart.GetLayout().imethod_3() && (chart.PlotArea.imethod_3() || chart.IsInnerMode))
                            {
                                chart.aahj -= axisLabelsSize.Height;
                                chart.aahl += axisLabelsSize.Height;
                                chart.aahj -= xAxisLabelsSize.Height;
                                chart.aahl += xAxisLabelsSize.Height;
                            }
                            else
                            {
                                plotRect.Y += axisLabelsSize.Height;
                                plotRect.Height -= axisLabelsSize.Height;
                                plotRect.Y += xAxisLabelsSize.Height;
                                plotRect.Height -= xAxisLabelsSize.Height;
                            }
                            return;
                        case 3:
                            // Offset 3 takes 5 px from the height only when
                            // GetLayout().imethod_3() is true and a data table is shown. Otherwise
                            // it returns with nothing changed.
                            if (!chart.GetLayout().imethod_3() || !chart.IsDataTableShown)
                                return;
                            plotRect.Height -= 5;
                            break;
                    }
                }
                else
                {
                    // Non-x axes reserve width instead, and offsets 0 and 3 reserve none.
                    switch (axis.labelOffset)
                    {
                        case 0:
                        case 3:
                            break;
                        case 1:
                            System.Drawing.Size tableSize;
                            // Offset 1 takes width on the left. With a data table shown, only the
                            // part of the two label widths beyond the table header width is taken.
                            // Example: widths 40 and 20 against a header width of 50 take 10,
                            // while 30 and 20 take nothing.
                            if (!chart.GetLayout().imethod_3() && (chart.PlotArea.imethod_3() || chart.IsInnerMode))
                            {
                                if (!chart.IsDataTableShown)
                                {
                                    chart.aahi -= axisLabelsSize.Width;
                                    chart.aahk += axisLabelsSize.Width;
                                    chart.aahi -= xAxisLabelsSize.Width;
                                    chart.aahk += xAxisLabelsSize.Width;
                                }
                                else
                                {
                                    tableSize = chart.GetDataTable().GetHeaderSize();
                                    if (axisLabelsSize.Width + xAxisLabelsSize.Width <= tableSize.Width)
                                        break;
                                    chart.aahi -= axisLabelsSize.Width + xAxisLabelsSize.Width - tableSize.Width;
                                    chart.aahk += axisLabelsSize.Width + xAxisLabelsSize.Width - tableSize.Width;
                                }
                            }
                            else
                            {
                                if (!chart.IsDataTableShown)
                                {
                                    plotRect.X += axisLabelsSize.Width;
                                    plotRect.Width -= axisLabelsSize.Width;
                                    plotRect.X += xAxisLabelsSize.Width;
                                    plotRect.Width -= xAxisLabelsSize.Width;
                                }
                                else
                                {
                                    System.Drawing.Size dataTableSize = chart.GetDataTable().GetHeaderSize();
                                    if (axisLabelsSize.Width + xAxisLabelsSize.Width > dataTableSize.Width)
                                    {
                                        plotRect.X += axisLabelsSize.Width + xAxisLabelsSize.Width - dataTableSize.Width;
                                        plotRect.Width -= axisLabelsSize.Width + xAxisLabelsSize.Width - dataTableSize.Width;
                                    }
                                }
                            }
                            break;
                        case 2:
                            // Offset 2 takes width on the right: aahk grows, or plotRect narrows
                            // with its X unchanged.
                            if (!chart.GetLayout().imethod_3() && (chart.PlotArea.imethod_3() || chart.IsInnerMode))
                            {
                                chart.aahk += axisLabelsSize.Width;
                                chart.aahk += xAxisLabelsSize.Width;
                                break;
                            }
                            plotRect.Width -= axisLabelsSize.Width;
                            plotRect.Width -= xAxisLabelsSize.Width;
                            break;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Set the plotting area into the chart area as much as possible
        /// </summary>
        /// <param name="chart">Chart</param>
        /// <param name="plotRect"></param>
        private static void ClampPlotAreaToBounds(ChartModel2.ChartArea chart, ref System.Drawing.Rectangle plotRect)
        {
            // Runs only when the flag check returns true. The four margins are measured from
            // plotRect to the aahi–aahl box before anything is clamped, and plotRect is kept at
            // those same margins from the chart edges after the box is pulled inside.
            if (Config2.FeatureFlags.atbg(9856))
            {
                int leftOffset = plotRect.X - chart.aahi;
                int rightMargin = chart.aahi + chart.aahk - plotRect.Right;
                int topOffset = plotRect.Y - chart.aahj;
                int bottomMargin = chart.aahj + chart.aahl - plotRect.Bottom;
                int right;
                // A negative aahi is reset to 0, and plotRect moves to the old left margin while
                // its right edge stays. Example: aahi −20, plotRect X 10 and Width 100 give a
                // margin of 30, so X becomes 30 and Width 80.
                if (chart.aahi < 0)
                {
                    chart.aahi = 0;
                    right = plotRect.Right;
                    plotRect.X = leftOffset;
                    plotRect.Width = right - plotRect.X;
                }
                // aahk is capped at chart.Width, and plotRect's right edge may not pass
                // chart.Width minus the right margin measured before clamping.
                if (chart.aahk > chart.Width)
                    chart.aahk = chart.Width;
                int maxRight = chart.Width - rightMargin;
                if (plotRect.Right > maxRight)
                    plotRect.Width = maxRight - plotRect.X;
                // The vertical pass repeats the same steps with aahj, aahl, chart.Height and the
                // top and bottom margins.
                if (chart.aahj < 0)
                {
                    chart.aahj = 0;
                    int bottom = plotRect.Bottom;
                    plotRect.Y = topOffset;
                    plotRect.Height = bottom - plotRect.Y;
                }
                if (chart.aahl > chart.Height)
                    chart.aahl = chart.Height;
                int maxBottom = chart.Height - bottomMargin;
                if (plotRect.Bottom > maxBottom)
                    plotRect.Height = maxBottom - plotRect.Y;
            }
        }
    }
}
