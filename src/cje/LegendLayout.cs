/*
 * Sizes, places and draws chart legends with System.Drawing, for two kinds of legend. The
 * per-point kind lists one entry per point of a series, labelled by category label or 1-based
 * index: ComputeLegendSize measures it, PositionLegend places it, and DrawGridLegend or
 * DrawFlowLegend draws it. The item kind works from legend.GetItems(): ComputeLegendDimensions
 * measures it, PositionLegendInRect places it, and DrawLegendItems with DrawLegendItem draws it.
 * Both positioning methods compute the size themselves and write position and size into the
 * frame's yqb rectangle, and AlignLegendArea can shift that rectangle afterwards. Each draw method
 * calls UpdateDrawBounds, then lays entries out in columns and rows inside DrawBounds under a
 * saved and restored clip state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace cje
{
    // Encapsulates code generally needed by chart drawing components.
    internal struct LegendLayout
    {
        /// <summary>
        /// Inset in pixels used by the grid drawing and ComputeLegendSize around the legend
        /// content; it is a static writable field, so changing it affects every legend laid out
        /// afterwards.
        /// </summary>
        internal static int LegendPadding = 4;
        /// <summary>
        /// Ratio used for symbol geometry: symbol width is 0.4 of the text height in
        /// MeasureSymbolSize, and the default marker size is 0.4 of the symbol bounds height.
        /// DrawGridLegend also uses 1 - 0.4 of the entry height in its stop test.
        /// </summary>
        internal static float SymbolScale = 0.4f;
        internal static float DefaultSpacing = 5f;

        // returns the largest of the sizes of the series names
        private static SizeF MeasureMaxSeriesNameSize(Graphics2.RenderContext context, bc.Legend legend)
        {
            // Every series of the owning chart area is measured, not just one series, so the
            // result is the same for each legend entry.
            App.Charting4.SeriesCollection listSeries = legend.GetLegendFrame().GetOwner().GetSeriesCollection();

            // Width and height are maximised separately, so the result can pair one name's width
            // with another name's height; an empty collection leaves (0,0), which
            // MeasureSymbolSize treats as having no names.
            SizeF retVal = new SizeF(0, 0);

            for (int i = 0; i < listSeries.Count; i++)
            {
                age.ChartSeries ser = listSeries.SeriesAt(i);
                SizeF tempSize = context.MeasureString(ser.Name, legend.GetLegendFrame().Font);
                if (retVal.Width < tempSize.Width)
                    retVal.Width = tempSize.Width;
                if (retVal.Height < tempSize.Height)
                    retVal.Height = tempSize.Height;
            }
            return retVal;
        }

        private static bool NeedsWideSymbol(App.Charting4.SeriesCollection seriesList)
        {
            // Any values in the collection are enough to need the wide symbol. Otherwise the first
            // series with method_6().IsVisible(), a non-box symbol and no method_37() decides it.
            if (seriesList.HasAnyValues())
                return true;

            bool bar = false;
            for (int i = 0; i < seriesList.Count; i++)
            {
                age.ChartSeries ser = seriesList.SeriesAt(i);
                // UsesBoxSymbol is false for line, pie, radar and rings types. Bubble series are
                // excluded because the symbol methods draw them as a filled square instead of a
                // line.
                if (ser.GetLineFormat().IsVisible() && !UsesBoxSymbol(ser.Type) && !ser.IsBubbleType())
                {
                    bar = true;
                    break;
                }
            }
            return bar;
        }
        /// <summary>
        /// Symbol cell size for the per-point legend: sized from the tallest series name when there
        /// are names, and from the legend's stored symbol size otherwise.
        /// </summary>
        internal static SizeF MeasureSymbolSize(Graphics2.RenderContext context, bc.Legend legend)
        {
            SizeF retVal = MeasureMaxSeriesNameSize(context, legend);
            bool bar = NeedsWideSymbol(legend.GetLegendFrame().GetOwner().GetSeriesCollection());

            // A zero maximum width means there is no series or every name measured empty; the cell
            // then falls back to fixed sizes, 28 pixels wide when a wide symbol is needed.
            if (retVal.Width == 0)
            {
                if (bar)
                    return new SizeF(28, legend.GetSymbolHeight());
                else
                    return new SizeF(legend.GetSymbolWidth(), legend.GetSymbolHeight());
            }

            float height;
            float width;
            // With names 14 pixels tall the cell is 5.6 by 14, or 21 by 14 when NeedsWideSymbol is
            // true, because 3 * 14 / 2 is 21.
            width = retVal.Height * SymbolScale;
            height = retVal.Height;
            if (bar)
                width = 3 * height / 2;

            return new SizeF(width, height);
        }
        /// <summary>
        /// Recentres an already placed legend inside area along one axis, moving only yqb.X or
        /// yqb.Y and leaving its size alone.
        /// </summary>
        internal static void AlignLegendArea(bc.Legend legend, Rectangle area)
        {
            Size plotSize;
            plotSize = legend.GetLegendFrame().yqb.Size;

            int height;
            int width;
            height = area.Height;
            width = area.Width;

            // TopRight and DataModel keep their position, and any dock style without a case here
            // is also left unchanged.
            switch (legend.GetPosition())
            {
                case bwb.LegendDockStyle.TopRight:
                case bwb.LegendDockStyle.DataModel:
                    break;
                case bwb.LegendDockStyle.Left:
                case bwb.LegendDockStyle.Right:
                    {
                        // Only a legend shorter than the area is moved. For example, area.Y 10,
                        // area height 200 and legend height 100 give Y = 10 + 50 = 60; integer
                        // division drops an odd half pixel.
                        if (height > plotSize.Height)
                            legend.GetLegendFrame().yqb.Y = area.Y +
                               (height - plotSize.Height) / 2;
                        break;
                    }
                case bwb.LegendDockStyle.Bottom:
                case bwb.LegendDockStyle.Top:
                    {
                        // The same rule along X for docked top or bottom: the legend is centred
                        // when it is narrower than area.
                        if (width > plotSize.Width)
                            legend.GetLegendFrame().yqb.X = area.X +
                               (width - plotSize.Width) / 2;
                        break;
                    }
            }
        }
        /// <summary>
        /// False for the thirteen listed line, pie, radar and rings types, which get a line symbol;
        /// every other type, including LineStepLeft and RingsFilled, gets a filled square.
        /// </summary>
        private static bool UsesBoxSymbol(Stacking.ChartType type)
        {
            if (type == Stacking.ChartType.Line ||
                type == Stacking.ChartType.LineHiLo ||
                type == Stacking.ChartType.LineHi ||
                type == Stacking.ChartType.LineStacked100 ||
                type == Stacking.ChartType.LineStepRight ||
                type == Stacking.ChartType.LineStacked ||
                type == Stacking.ChartType.Pie ||
                type == Stacking.ChartType.PiePieOfPie ||
                type == Stacking.ChartType.PieBarOfPie ||
                type == Stacking.ChartType.PieExplode ||
                type == Stacking.ChartType.PiePieAll ||
                type == Stacking.ChartType.Radar ||
                type == Stacking.ChartType.Rings)
                return false;

            return true;
        }
        /// <summary>
        /// Types whose legend symbol also gets a marker shape on top of the line. A type in both
        /// this list and the box list, such as RadarFilled, stops in the box branch of the symbol
        /// methods before the marker step.
        /// </summary>
        internal static bool IsMarkerShapeType(Stacking.ChartType type)
        {
            if (type == Stacking.ChartType.LineHiLo
                || type == Stacking.ChartType.LineHi
                || type == Stacking.ChartType.LineStacked100
                || type == Stacking.ChartType.Pie
                || type == Stacking.ChartType.PiePieOfPie
                || type == Stacking.ChartType.PieExplode
                || type == Stacking.ChartType.RadarFilled
                || type == Stacking.ChartType.Rings)
                return true;

            return false;
        }
        /// <summary>
        /// Draws a series-level symbol in bounds: a filled and outlined square for box types;
        /// otherwise a horizontal line through the middle, then a centred marker for marker-shape
        /// types.
        /// </summary>
        internal static void DrawSeriesSymbol(
            Graphics2.RenderContext context, RectangleF bounds, age.ChartSeries series)
        {
            Stacking.ChartType type = series.Type;
            if (UsesBoxSymbol(type))
            {
                // The square's side is bounds.Width, centred vertically. For bounds at Y 0 that
                // are 10 wide and 20 tall, the square is at Y 5 and measures 10 by 10.
                float width = bounds.Width;
                RectangleF rect = new RectangleF(bounds.X,
                    bounds.Y + bounds.Height / 2 - width / 2,
                    width, width);
                Charting.Fills.FillHelper.FillRectangleArea(context, rect, series.GetFill());
                Charting.Lines.LineHelper.DrawRectangleOutline(context, rect, series.GetLineFormat());
                return;
            }
            else
            {
                // The line runs the full bounds width at mid-height and is drawn only when the
                // series line format is visible.
                if (series.GetLineFormat().IsVisible())
                    Charting.Lines.LineHelper.DrawLine(context, bounds.X,
                        bounds.Y + bounds.Height / 2, bounds.X + bounds.Width,
                        bounds.Y + bounds.Height / 2, series.GetLineFormat());
            }
            if (IsMarkerShapeType(type))
            {
                float x = bounds.X + bounds.Width / 2;
                float y = bounds.Y + bounds.Height / 2;
                float size;
                // With MarkerSize 0 the marker is 0.4 of the bounds height, for example 8 for a
                // 20-pixel cell.
                if (series.GetMarker().MarkerSize == 0)
                    size = bounds.Height * SymbolScale;
                else
                {
                    // s is MarkerSize multiplied by 72 and divided by context.imethod_51(),
                    // truncated to int. When s fits within 0.4 of the cell height, the stored
                    // MarkerSize is used unchanged.
                    int s = (int)(series.Marker.MarkerSize * 72 / context.imethod_51());
                    if (s <= bounds.Height * SymbolScale)
                        size = series.GetMarker().MarkerSize;
                    else
                    {
                        // Otherwise the marker grows by up to double the default: d is s relative
                        // to the document height, capped at 1. The result is scaled back by
                        // imethod_51()/72 and rounded half up.
                        float d = s / series.GetChartArea().GetDocument().Height;
                        if (d > 1)
                            d = 1f;
                        size = bounds.Height * SymbolScale * (1 + d);
                        size = (int)(size * context.imethod_51() / 72 + 0.5);
                    }
                }

                // The computed size is written back into the series marker. A later call for the
                // same series therefore starts from this value rather than the original one.
                series.GetMarker().MarkerSize = (int)size;
                DrawMarker(context, x, y, series.GetMarker(), series.GetMarker().MarkerSize, true);
            }
        }
        /// <summary>
        /// Picks a marker style from an index: -1 gives Circle and Rings series give Square;
        /// otherwise nine styles repeat in turn.
        /// </summary>
        internal static nc.MarkerStyle GetMarkerStyle(age.ChartSeries series, int index)
        {
            if (index == -1)
                return nc.MarkerStyle.Circle;

            if (series.Type == Stacking.ChartType.Rings)
                return nc.MarkerStyle.Square;

            // Index 0 maps to 2 (Diamond), 7 maps to 9 (Dash), and 9 wraps to 2 again. A negative
            // index other than -1 keeps a negative remainder, for example -5 becomes -3, and falls
            // to the default, None.
            index %= 9;
            index += 2;
            switch (index)
            {
                default:
                    return nc.MarkerStyle.None;
                case 2:
                    return nc.MarkerStyle.Diamond;
                case 3:
                    return nc.MarkerStyle.Circle;
                case 4:
                    return nc.MarkerStyle.Triangle;
                case 5:
                    return nc.MarkerStyle.Cross2;
                case 6:
                    return nc.MarkerStyle.Cross4;
                case 7:
                    return nc.MarkerStyle.Square;
                case 8:
                    return nc.MarkerStyle.Star;
                case 9:
                    return nc.MarkerStyle.Dash;
                case 10:
                    return nc.MarkerStyle.LongDash;
            }
        }

        /// <summary>
        /// Draws one marker centred on x,y with side length size. Fill uses the marker area's
        /// foreground colour, and outline and dash use the border colour. The brushes and pen are
        /// created per call and disposed by the using blocks.
        /// </summary>
        internal static void DrawMarker(Graphics2.RenderContext context, float x, float y, tq.SeriesMarker marker, float size, bool isLegend)
        {
            // None draws nothing and creates no GDI objects.
            if (marker.MarkerStyle == nc.MarkerStyle.None)
                return;

            // create the pens and brushes we need
            using (Brush fillBrush = new SolidBrush(marker.GetArea().ForegroundColor))
            using (Pen borderPen = new Pen(marker.GetBorder().Color))
            using (Brush borderBrush = new SolidBrush(marker.GetBorder().Color))
            {
                switch (marker.MarkerStyle)
                {
                    case nc.MarkerStyle.Diamond:
                        {
                            // Shrunk by one pixel so the outline stays within size. The four
                            // points are left, top, right and bottom at half size from the centre.
                            size--;
                            PointF[] points = new PointF[4];
                            points[0].X = x - size / 2;
                            points[0].Y = y;
                            points[1].X = x;
                            points[1].Y = y - size / 2;
                            points[2].X = x + size / 2;
                            points[2].Y = y;
                            points[3].X = x;
                            points[3].Y = y + size / 2;
                            context.FillPolygon(fillBrush, points);
                            context.imethod_20(borderPen, points);
                            break;
                        }
                    case nc.MarkerStyle.Circle:
                        {
                            // This style fills and outlines an axis-aligned rectangle two pixels
                            // smaller than size, with its top-left corner moved so it stays
                            // centred.
                            size -= 2;
                            float width = size;
                            float height = size;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillRectangle(fillBrush, x, y, width, height);
                            context.DrawRectangle(borderPen, x, y, width, height);
                            break;
                        }
                    case nc.MarkerStyle.Triangle:
                        {
                            // Upward triangle with its apex half a size above the centre and its
                            // base half a size below.
                            size--;
                            PointF[] points = new PointF[3];
                            points[0].X = x - size / 2;
                            points[0].Y = y + size / 2;
                            points[1].X = x;
                            points[1].Y = y - size / 2;
                            points[2].X = x + size / 2;
                            points[2].Y = y + size / 2;
                            context.FillPolygon(fillBrush, points);
                            context.imethod_20(borderPen, points);
                            break;
                        }
                    // Full-size filled rectangle, then two imethod_16 calls with the border pen
                    // between opposite corners, each inset by 2 pixels.
                    case nc.MarkerStyle.Cross2:
                        {
                            float width = size;
                            float height = size;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillRectangle(fillBrush, x, y, width, height);
                            context.imethod_16(borderPen, x + 2, y + 2, x + size - 2, y + size - 2);
                            context.imethod_16(borderPen, x + 2, y + size - 2, x + size - 2, y + 2);
                            break;
                        }
                    case nc.MarkerStyle.Cross4:
                        {
                            // Two pixels smaller, filled, with both diagonals and a vertical
                            // centre stroke drawn through it.
                            size -= 2;
                            float width = size;
                            float height = size;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillRectangle(fillBrush, x, y, width, height);
                            context.imethod_16(borderPen, x, y, x + width, y + height);
                            context.imethod_16(borderPen, x, y + height, x + width, y);
                            context.imethod_16(borderPen, x + width / 2, y, x + width / 2, y + height);
                            break;
                        }
                    case nc.MarkerStyle.Square:
                        {
                            // In a legend, sizes of 4 or less lose one pixel and larger sizes lose
                            // two; outside a legend one pixel is always taken off. The shape drawn
                            // is a filled and outlined ellipse.
                            if (isLegend)
                                if (size <= 4)
                                    size--;
                                else
                                    size -= 2;
                            else
                                size--;
                            float width = size;
                            float height = size;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillEllipse(fillBrush, x, y, width, height);
                            context.imethod_10(borderPen, x, y, width, height);
                            break;
                        }
                    // Filled rectangle two pixels smaller, crossed by one horizontal and one
                    // vertical stroke through its centre.
                    case nc.MarkerStyle.Star:
                        {
                            size -= 2;
                            float width = size;
                            float height = size;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillRectangle(fillBrush, x, y, width, height);
                            context.imethod_16(borderPen, x, y + height / 2, x + width, y + height / 2);
                            context.imethod_16(borderPen, x + width / 2, y, x + width / 2, y + height);
                            break;
                        }
                    case nc.MarkerStyle.Dash:
                        {
                            // The width is about half the size plus one, and the height is size/5
                            // made even, at least 2. For size 7 this gives width 4 and height 2;
                            // for size 22, width 12 and height 4. X is not shifted, so the bar
                            // starts at the centre and extends right.
                            float width = (int)(Math.Ceiling(size) / 2 + 1);
                            float height = (int)((size / 5)) / 2 * 2;
                            height = height < 2 ? 2 : height;
                            y -= height / 2;
                            context.FillRectangle(borderBrush, x, y, width, height);
                            break;
                        }
                    case nc.MarkerStyle.LongDash:
                        {
                            // Twice the Dash width with the same even height, shifted left by half
                            // its width so it is centred on x. For size 7 this gives an 8 by 2
                            // bar.
                            float width = (int)(Math.Ceiling(size) / 2 + 1);
                            width *= 2;
                            float height = (int)((size / 5)) / 2 * 2;
                            height = height < 2 ? 2 : height;
                            x -= width / 2;
                            y -= height / 2;
                            context.FillRectangle(borderBrush, x, y, width, height);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// True only when the area has exactly one series, its type is in the list below, and its
        /// points are coloured differently from each other.
        /// </summary>
        internal static bool RequiresPerPointLegend(l.ChartArea area)
        {
            age.ChartSeries ser;
            if (area.GetSeriesCollection().Count != 1)
                return false;

            ser = area.GetSeriesCollection().SeriesAt(0);
            Stacking.ChartType[] types = new Stacking.ChartType[]
            {
                Stacking.ChartType.Area,
                Stacking.ChartType.AreaStacked,
                Stacking.ChartType.AreaStacked100,
                Stacking.ChartType.Bar2D,
                Stacking.ChartType.BarStacked2D,
                Stacking.ChartType.BarStacked1002D,
                Stacking.ChartType.BarNormalized,
                Stacking.ChartType.Bar3D,
                Stacking.ChartType.BarStacked3D,
                Stacking.ChartType.BarStacked1003D,
                Stacking.ChartType.Bar3DCylindric,
                Stacking.ChartType.Bar3DStacked100Cylindric,
                Stacking.ChartType.Line,
                Stacking.ChartType.LineStacked,
                Stacking.ChartType.LineStacked100,
                Stacking.ChartType.LineStepLeft,
                Stacking.ChartType.LineStepRight,
                Stacking.ChartType.LineHi,
                Stacking.ChartType.LineHiLo,
                Stacking.ChartType.Pie,
                Stacking.ChartType.PieExplode,
                Stacking.ChartType.PiePieAll,
                Stacking.ChartType.PiePieOfPie,
                Stacking.ChartType.PieBarOfPie,
                Stacking.ChartType.Radar,
                Stacking.ChartType.RadarMarkers,
                Stacking.ChartType.RadarFilled,
                Stacking.ChartType.Rings,
                Stacking.ChartType.RingsFilled,
                Stacking.ChartType.StockOHLC,
                Stacking.ChartType.StockHLC,
                Stacking.ChartType.StockOHLCBars,
                Stacking.ChartType.StockHLCBars,
                Stacking.ChartType.StockHLCStockCandlestick,
                Stacking.ChartType.Surface3D,
                Stacking.ChartType.XY,
                Stacking.ChartType.XYMarkers,
                Stacking.ChartType.XYNoLines,
                Stacking.ChartType.XYBubbles,
                Stacking.ChartType.XYContour,
                Stacking.ChartType.XYContourSurface,
                Stacking.ChartType.XYNoLinesArea,
                Stacking.ChartType.Window,
                Stacking.ChartType.XYColor,
                Stacking.ChartType.XYColorMarkers,
                Stacking.ChartType.XYColorLine,
                Stacking.ChartType.XYColorSurface,
                Stacking.ChartType.XYNoLinesColorScale,
                Stacking.ChartType.GanttChart,
                Stacking.ChartType.XYColorBubbles
            };
            // Linear search: when the loop runs to the end without a match, i equals types.Length
            // and the type is not eligible.
            int i;
            for (i = 0; i < types.Length; i++)
            {
                if (ser.Type == types[i])
                    break;
            }
            if (i == types.Length)
                return false;

            // check for coloring of each points in the series
            buw.PointCollection points = ser.GetPoints();
            Stacking.ChartType type = ser.Type;
            // Varied colouring on the series is enough, with no need to compare points.
            if (ser.IsColorVaried)
                return true;

            // An empty point collection is not compared and, unless colours vary, gives false.
            if (points.Count > 0 && !PointsShareFormat(points)) // Not all points have the same
                return true;                                     // color

            return false;
        }
        /// <summary>
        /// Compares every point against point 0 by fill, border and marker and stops at the first
        /// mismatch; zero or one point counts as shared.
        /// </summary>
        private static bool PointsShareFormat(buw.PointCollection points)
        {
            for (int i = 1; i < points.Count; i++)
            {
                if (!points.GetPoint(0).GetFill().IsSameAs(points.GetPoint(i).GetFill()) ||
                    !points.GetPoint(0).GetBorder().Matches(points.GetPoint(i).GetBorder()) ||
                    !points.GetPoint(0).GetMarker().IsEquivalentTo(points.GetPoint(i).GetMarker()))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Draws a per-point legend as a grid whose column count is set by the widest entry. When
        /// imethod_3() on the frame is false, it draws the flow layout instead.
        /// </summary>
        internal static void DrawGridLegend(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series)
        {
            if (!legend.GetLegendFrame().imethod_3())
            {
                DrawFlowLegend(context, legend, series);
                return;
            }
            legend.GetLegendFrame().UpdateDrawBounds();
            int countLeg = legend.GetEntryCount(series);
            l.ChartArea owner = legend.GetLegendFrame().GetOwner();
            Stacking.ChartType chartType = owner.Type;
            buw.PointCollection points = series.GetPoints();
            bool reversedPlot = owner.GetPrimaryValueAxis().IsPlotOrderReversed;

            caq.ChartDrawing.DrawFrame(context, legend.GetLegendFrame());
            // Labels are measured at most a third of the chart area's height tall.
            float seriesMaxHeight = owner.Height / 3f;

            SizeF maxMarkerSize = MeasureSymbolSize(context, legend);
            // The width left for label text after the padding and one symbol cell.
            int maxMarkerWidth = legend.GetLegendFrame().DrawBounds.Width - LegendPadding - (int)maxMarkerSize.Width;

            // now find the maximum width or height of the labels
            SizeF maxLabelSize = new SizeF((float)maxMarkerWidth, seriesMaxHeight);
            SizeF maxSeriesSize = MeasureMaxItemSize(context, legend, series, maxLabelSize);
            int entryWidth = (int)(maxMarkerSize.Width + maxSeriesSize.Width);
            int plotWidth = legend.GetLegendFrame().DrawBounds.Width;
            int plotHeight = legend.GetLegendFrame().DrawBounds.Height;

            // count number of columns for the legend. Must be at least 1 column
            int columns = ato.ChartMath.RoundDown((plotWidth - LegendPadding) / (float)entryWidth);
            if (columns < 1)
                columns = 1;

            // Rows are rounded up, so 10 entries in 4 columns take 3 rows.
            int rows = ato.ChartMath.RoundUp((float)countLeg / columns);

            // now find out how much space we have left - divide this evenly between
            // legend entries - this way our legend will be centered
            float spacingLine = (plotWidth - LegendPadding - entryWidth * columns) / columns;
            if (spacingLine < 0)
                spacingLine = 0;
            // Vertical slack per row after the padding and the rows' text height, truncated to
            // whole pixels; negative slack becomes 0.
            float spacingColumn = (int)((plotHeight - 2 * LegendPadding - maxSeriesSize.Height * rows) / rows);
            if (spacingColumn < 0)
                spacingColumn = 0;

            // reduce sizes if single line
            SizeF totalSize = MeasureRowWidth(context, legend, series);
            int entryWidthGeneral = (int)(maxMarkerSize.Width * countLeg + totalSize.Width);
            // When every entry fits in one row, that row replaces the grid and entries advance by
            // their own width. Spacing is the leftover width shared per entry, again with integer
            // division.
            if (entryWidthGeneral <= plotWidth - LegendPadding)
            {
                columns = 1;
                rows = 1;
                spacingLine = (plotWidth - LegendPadding - entryWidthGeneral) / countLeg;
                spacingColumn = (int)((plotHeight - maxSeriesSize.Height * 1) / 1);
            }

            // draw that danged thing.
            float x = legend.GetLegendFrame().DrawBounds.X + LegendPadding;
            float y = legend.GetLegendFrame().DrawBounds.Y;

            x += (float)spacingLine / 2;
            y += (float)spacingColumn / 2;

            // The graphics state is saved before clipping to DrawBounds and restored after the
            // loop, so the clip does not carry over to later drawing.
            GraphicsState state = context.SaveState();
            context.imethod_50(); // clip
            context.ibn(legend.GetLegendFrame().DrawBounds);

            float labelOffset = 0;
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);

            labelOffset = (context.MeasureString(
                Config2.FeatureFlags.atbh(241460),
                legend.GetLegendFrame().Font).Width
                - context.MeasureString(
                Config2.FeatureFlags.atbh(241474),
                legend.GetLegendFrame().Font, int.MaxValue, sf).Width) / 2;

            // The final offset between the symbol cell and the label text is the legend padding.
            labelOffset = LegendPadding;

            // labelHeight is the height of a fixed sample string under the typographic format.
            // Each label is centred on the marker's middle with it, whatever the label's own text.
            SizeF sampleSize = context.MeasureString(
                Config2.FeatureFlags.atbh(241488),
                legend.GetLegendFrame().Font, int.MaxValue, sf);
            float labelHeight = sampleSize.Height;

            ArrayList labels;

            // Category labels come from the first group of the series collection for series in the
            // Point axis group, and from the second group otherwise.
            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            // j is 1-based and matches the point number. A deleted entry is skipped but still
            // advances j, so the column wrap test j % columns counts deleted positions too.
            for (int j = 1; j <= points.Count; j++)
            {
                if (legend.IsEntryDeleted(j - 1))
                    continue;
                // Drawing stops once 60 percent of an entry's height would fall below the bottom.
                // With entry height 15, it stops when y + 9 passes the bottom edge.
                if (y + maxSeriesSize.Height * (1 - SymbolScale) >
                    legend.GetLegendFrame().DrawBounds.Y + legend.GetLegendFrame().DrawBounds.Height)
                {
                    break;
                }

                RectangleF r1 = new RectangleF(x, y, maxMarkerSize.Width, maxMarkerSize.Height);
                DrawItemSymbol(context, r1, series, j - 1);

                // get right label for this entry
                string text = j.ToString();
                if (j - 1 < labels.Count)
                    text = FormatLabelText(owner, (cfk.ChartLabel)labels[j - 1], owner.vmethod_0());
                else if (labels.Count != 0)
                    text = Config2.FeatureFlags.atbh(241502);

                // The cell width is the inner width split evenly between the columns.
                float rectangleWidth = (legend.GetLegendFrame().DrawBounds.Width - LegendPadding) / columns;
                float rectangleHeight = maxSeriesSize.Height;
                // When the marker would reach below the legend, the label rectangle loses the
                // overhang from its height.
                if (y + maxMarkerSize.Height > legend.GetLegendFrame().DrawBounds.Y +
                    legend.GetLegendFrame().DrawBounds.Height)
                    rectangleHeight -= (y + maxMarkerSize.Height) - (legend.GetLegendFrame().DrawBounds.Y + legend.GetLegendFrame().DrawBounds.Height);
                RectangleF r2 = new RectangleF(x + maxMarkerSize.Width, y,
                    rectangleWidth, rectangleHeight);

                // Using Graphics.MeasureText always seems too small, so check for
                // those vertical off-by-1-pixel errors in the Graphics.DrawString call
                SizeF labelSize = context.MeasureString(text, legend.GetLegendFrame().Font, new SizeF(maxLabelSize.Width, seriesMaxHeight));
                SizeF actualLabelSize = context.MeasureString(text, legend.GetLegendFrame().Font, new SizeF(rectangleWidth - labelOffset * 2, seriesMaxHeight), sf);
                float rectMid = r2.Y + maxMarkerSize.Height / 2;
                // The label rectangle is vertically centred on the marker middle, half a pixel
                // higher, and gets one extra pixel of height below.
                RectangleF rectActLabel = new RectangleF(r2.X + labelOffset, rectMid - labelHeight / 2 - .5f, actualLabelSize.Width, actualLabelSize.Height);
                // used to get italics showing...
                rectActLabel.Height += 1;

                context.DrawStringF(text, legend.GetLegendFrame().Font,
                    new SolidBrush(legend.GetLegendFrame().FontColor), rectActLabel, sf);
                // The same test as the single-row choice above decides how x advances, so layout
                // and drawing agree.
                if (entryWidthGeneral <= plotWidth - LegendPadding)
                {
                    x += maxMarkerSize.Width + labelSize.Width;
                    x += spacingLine;
                }
                else
                {
                    x += entryWidth;
                    x += spacingLine;
                    // After the last column of a row, x returns to the left start and y moves down
                    // one text height plus the row spacing.
                    if (j % columns == 0)
                    {
                        x = legend.GetLegendFrame().DrawBounds.X + LegendPadding + (float)spacingLine / 2;
                        y += maxSeriesSize.Height;
                        y += spacingColumn;
                    }
                }
            }
            context.RestoreState(state);
        }
        /// <summary>
        /// Draws a per-point legend whose entry spacing comes from the legend's own settings. It
        /// uses one row when every entry fits, and otherwise a grid sized by the widest wrapped
        /// label.
        /// </summary>
        internal static void DrawFlowLegend(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series)
        {
            float maxLinesPerSeries = 1;

            legend.GetLegendFrame().UpdateDrawBounds();

            int countLeg = legend.GetEntryCount(series);
            l.ChartArea owner = legend.GetLegendFrame().GetOwner();
            Stacking.ChartType chartType = owner.Type;
            buw.PointCollection points = series.GetPoints();
            bool reversedPlot = owner.GetPrimaryValueAxis().IsPlotOrderReversed;

            caq.ChartDrawing.DrawFrame(context, legend.GetLegendFrame());
            float seriesMaxHeight = owner.Height / 3f;

            // The symbol cell here comes from the stored symbol size, one pixel narrower, not from
            // measured names.
            SizeF maxMarkerSize = GetSymbolSize(legend);
            int legendSpacing = legend.GetEntrySpacing();
            int legendLabelSpacing = legend.GetLabelSpacing();
            float minimumLegendSpacing = legend.GetMinEntrySpacing();
            float minimumLegendLabelSpacing = legend.GetMinLabelSpacing();

            int columns = 1;
            int rows;
            int columnWidth = legend.GetLegendFrame().DrawBounds.Width;
            int rowHeight = legend.GetLegendFrame().DrawBounds.Height;
            float spacingLine = 0;
            float spacingColumn = 0;
            SizeF maxLabelSize = SizeF.Empty;
            int labelSpacing = 0;
            SizeF maxSeriesSize = SizeF.Empty;
            // Each label's wrapped width plus twice the label spacing, summed; adding one symbol
            // per entry gives the single-row width.
            SizeF totalSize = MeasureItemsWidth(context, legend, series);
            int entryWidthGeneral = (int)(maxMarkerSize.Width * countLeg + totalSize.Width);
            bool bSingleLine = false;
            if (entryWidthGeneral <= columnWidth - legendSpacing)
            {
                // In single-row mode each entry is its own column and the leftover width is shared
                // as float spacing. The vertical slack is the legend height minus one symbol
                // height.
                columns = countLeg;
                rows = 1;
                spacingLine = (float)(columnWidth - legendSpacing - entryWidthGeneral) / (float)columns;
                spacingColumn = (float)(rowHeight - legend.GetSymbolHeight() * 1) / (float)1;
                bSingleLine = true;
            }
            else
            {
                // now find the maximum width or height of the labels
                int maxMarkerWidth = legend.GetLegendFrame().DrawBounds.Width - legendSpacing - legendLabelSpacing;
                int entryWidth = maxMarkerWidth - (int)maxMarkerSize.Width;
                maxLabelSize = new SizeF((float)entryWidth, seriesMaxHeight);
                maxSeriesSize = MeasureItemText(context, legend, series, maxLabelSize);
                // One grid cell is the symbol, the widest wrapped label and label spacing on both
                // sides.
                labelSpacing = (int)(maxMarkerSize.Width + maxSeriesSize.Width + 2 * legendLabelSpacing);

                // count number of columns for the legend. Must be at least 1 column
                columns = ato.ChartMath.RoundDown((float)maxMarkerWidth / (float)labelSpacing);
                if (columns < 1)
                    columns = 1;

                rows = ato.ChartMath.RoundUp((float)countLeg / (float)columns);

                // now find out how much space we have left - divide this evenly between
                // legend entries - this way our legend will be centered
                spacingLine = (float)(maxMarkerWidth - labelSpacing * columns) / (float)columns;
                spacingColumn = (float)(rowHeight - maxSeriesSize.Height * rows) / rows;
                // Number of text lines in the tallest label. A 30-pixel label with a 14-pixel font
                // height rounds 2.14 up to 3.
                maxLinesPerSeries = ato.ChartMath.RoundUp(maxSeriesSize.Height / legend.GetLegendFrame().GetFontHeight());
            }

            if (spacingLine < 0)
                spacingLine = 0;


            // Multi-line labels keep at least the minimum label spacing between rows; single-line
            // labels keep at least the minimum entry spacing.
            if (maxLinesPerSeries > 1)
            {
                if (spacingColumn < minimumLegendLabelSpacing)
                    spacingColumn = minimumLegendLabelSpacing;
            }
            else
            {
                if (spacingColumn < minimumLegendSpacing)
                    spacingColumn = minimumLegendSpacing;
            }

            // draw that danged thing.
            float x = legend.GetLegendFrame().DrawBounds.X;
            float y = legend.GetLegendFrame().DrawBounds.Y;

            // The first entry starts after the outer entry spacing plus half the per-entry slack.
            x += legendSpacing;
            x += (float)spacingLine / 2;
            // The half row spacing is added at the top only when the spacing is positive.
            if (spacingColumn > 0)
                y += (float)spacingColumn / 2;

            GraphicsState state = context.SaveState();
            context.imethod_50(); // clip
            context.ibn(legend.GetLegendFrame().DrawBounds);

            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);

            ArrayList labels;

            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            for (int j = 1; j <= points.Count; j++)
            {
                if (legend.IsEntryDeleted(j - 1))
                    continue;

                // Drawing stops only once the row's top edge is past the bottom; a partly visible
                // row is still drawn and cut by the clip.
                if (y > legend.GetLegendFrame().DrawBounds.Bottom)
                {
                    break;
                }

                RectangleF r1 = new RectangleF(x, y, maxMarkerSize.Width, maxMarkerSize.Height);
                DrawItemSymbol(context, r1, series, j - 1);

                // get right label for this entry
                string text = j.ToString();
                if (j - 1 < labels.Count)
                    text = FormatLabelText(owner, (cfk.ChartLabel)labels[j - 1], owner.vmethod_0());
                else if (labels.Count != 0)
                    text = Config2.FeatureFlags.atbh(241508);

                // The label starts one label spacing to the right of the symbol cell, at the row's
                // top.
                PointF p = new PointF(x + maxMarkerSize.Width + legendLabelSpacing, y);

                if (bSingleLine)
                {
                    context.DrawString(text, legend.GetLegendFrame().Font,
                       new SolidBrush(legend.GetLegendFrame().FontColor), p.X, p.Y, sf);

                    // The advance uses each label's wrapped width within DrawBounds plus label
                    // spacing on both sides, so entries sit close together in the single row.
                    SizeF szLabel = TextMeasurement.TextMeasurer.MeasureWrappedWithSize(context, text,
                        legend.GetLegendFrame().Font, legend.GetLegendFrame().DrawBounds.Size);
                    x += maxMarkerSize.Width + szLabel.Width + 2 * legendLabelSpacing;
                    x += spacingLine;
                }
                else
                {
                    // Grid labels are drawn into a box of the measured maximum label size rounded
                    // up, so long text wraps at the same width in every cell.
                    float width = ato.ChartMath.RoundUp(maxLabelSize.Width);
                    float height = ato.ChartMath.RoundUp(maxLabelSize.Height);
                    RectangleF r = new RectangleF(p.X, p.Y, width, height);
                    context.DrawStringF(text, legend.GetLegendFrame().Font,
                        new SolidBrush(legend.GetLegendFrame().FontColor), r, sf);
                    x += labelSpacing;
                    x += spacingLine;
                    // The row wraps after every columns-th point number, with deleted entries
                    // included in the count.
                    if ((j) % columns == 0)
                    {
                        x = legend.GetLegendFrame().DrawBounds.X + legendSpacing + (float)spacingLine / 2;
                        y += maxSeriesSize.Height;
                        y += spacingColumn;
                    }
                }
            }
            context.RestoreState(state);
        }
        /// <summary>
        /// Draws the symbol for one data point. It uses that point's fill, border and marker, so a
        /// legend with varied point colours shows each colour.
        /// </summary>
        internal static void DrawItemSymbol(Graphics2.RenderContext context, RectangleF bounds, age.ChartSeries series, int index)
        {
            Stacking.ChartType type = series.Type;
            series.GetChartArea().GetPalette(series.UsesStylePalette()).GetColor(series.GetIndex());
            // A missing point at this index falls back to the series key point, so a series
            // without points still draws with its own colouring.
            acj.DataPoint labelPoint = series.GetPoints().GetPoint(index);

            // If no points, use series coloring
            if (labelPoint == null)
                labelPoint = series.GetKeyPoint();


            // A method_37() series draws a square the size of GetChartArea().method_6().method_10(),
            // left-aligned and centred vertically.
            if (series.IsBubbleType())
            {
                // The square's side is the legend symbol width, not the cell width, and it is
                // left-aligned in the cell.
                float size = series.GetChartArea().GetLegend().GetSymbolWidth();
                RectangleF cookieRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
                using (Brush cookieBrush = Charting.Fills.FillHelper.CreateBrush(labelPoint.GetFill(), cookieRect))
                {
                    context.iau(cookieBrush, cookieRect);
                }
                using (Pen cookiePen = Charting.Lines.LineHelper.CreateLinePen(labelPoint.GetBorder()))
                {
                    context.imethod_9(cookiePen, cookieRect);
                }
            }
            else
            {
                // Box types get a square of cell-width side centred vertically and return, so no
                // marker is drawn for them.
                if (UsesBoxSymbol(type))
                {
                    float width = bounds.Width;
                    RectangleF rect = new RectangleF(bounds.X,
                        bounds.Y + bounds.Height / 2 - width / 2,
                        width, width);
                    Charting.Fills.FillHelper.FillRectangleArea(context, rect, labelPoint.GetFill());
                    Charting.Lines.LineHelper.DrawRectangleOutline(context, rect, labelPoint.GetBorder());
                    return;
                }
                else
                {
                    // Rings series get no line even when method_6().IsVisible() is set.
                    if (series.GetLineFormat().IsVisible() && series.Type != Stacking.ChartType.Rings && series.Type != Stacking.ChartType.RingsFilled)
                        Charting.Lines.LineHelper.DrawLine(context, bounds.X,
                            bounds.Y + bounds.Height / 2, bounds.X + bounds.Width,
                            bounds.Y + bounds.Height / 2, labelPoint.GetBorder());
                }

                // The marker size uses the series marker and the same scaling as in
                // DrawSeriesSymbol. Style and colours come from the point's marker, and the size
                // is not written back.
                if (IsMarkerShapeType(type))
                {
                    float x = bounds.X + bounds.Width / 2;
                    float y = bounds.Y + bounds.Height / 2;
                    float size;
                    if (series.GetMarker().MarkerSize == 0)
                        size = bounds.Height * SymbolScale;
                    else
                    {
                        int s = (int)(series.Marker.MarkerSize * 72 / context.imethod_51());
                        if (s <= bounds.Height * SymbolScale)
                            size = series.GetMarker().MarkerSize;
                        else
                        {
                            float d = s / series.GetChartArea().GetDocument().Height;
                            if (d > 1)
                                d = 1f;
                            size = bounds.Height * SymbolScale * (1 + d);
                            size = (int)(size * context.imethod_51() / 72 + 0.5);
                        }
                    }

                    DrawMarker(context, x, y, labelPoint.GetMarker(), size, true);
                }
            }
        }
        // measure the labels, if any, and return the max width and max length of the strings (height of text)
        internal static SizeF MeasureMaxItemSize(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series, SizeF maxSize)
        {
            buw.PointCollection points = series.GetPoints();
            SizeF maxTextSize = new SizeF(0, 0);
            l.ChartArea owner = legend.GetLegendFrame().GetOwner();

            ArrayList labels;

            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            if (labels.Count > 0)
            {
                for (int j = 0; j < points.Count; j++)
                {
                    SizeF tempTextSize;
                    // When there are fewer labels than points, every point measures the same fixed
                    // string instead of a label.
                    if (labels.Count >= points.Count)
                    {
                        cfk.ChartLabel label = (cfk.ChartLabel)labels[j];

                        string text = FormatLabelText(owner, label, owner.vmethod_0());


                        // Labels are measured through MeasureRotatedText with 0 and Near alignment
                        // on both axes, within maxSize, and converted to SizeF.
                        tempTextSize = GraphicsUtilities.GraphicsHelper.ToSizeF(TextMeasurement.TextMeasurer.MeasureRotatedText(context,
                            text, 0, legend.GetLegendFrame().Font, maxSize, alf.TextAlignment.Near, alf.TextAlignment.Near));
                    }
                    else
                        tempTextSize = context.MeasureString(Config2.FeatureFlags.atbh(241514),
                            legend.GetLegendFrame().Font);
                    if (maxTextSize.Width < tempTextSize.Width)
                        maxTextSize.Width = tempTextSize.Width;
                    if (maxTextSize.Height < tempTextSize.Height)
                        maxTextSize.Height = tempTextSize.Height;
                }
            }
            else
            {
                // Without category labels the entries are the numbers 1 to the point count, so the
                // widest is usually the last.
                for (int j = 1; j <= points.Count; j++)
                {
                    SizeF tempTextSize;

                    tempTextSize = GraphicsUtilities.GraphicsHelper.ToSizeF(TextMeasurement.TextMeasurer.MeasureRotatedText(context,
                        j.ToString(), 0, legend.GetLegendFrame().Font, maxSize, alf.TextAlignment.Near, alf.TextAlignment.Near));

                    if (maxTextSize.Width < tempTextSize.Width)
                        maxTextSize.Width = tempTextSize.Width;
                    if (maxTextSize.Height < tempTextSize.Height)
                        maxTextSize.Height = tempTextSize.Height;
                }
            }


            // With no points nothing is measured, and the size becomes zero width with the legend
            // symbol height, so rows still have a height.
            if (maxTextSize.Width == 0)
                return new SizeF(0, legend.GetSymbolHeight());

            return maxTextSize;
        }
        // returns the formatted text of the given label
        private static string FormatLabelText(l.ChartArea area, cfk.ChartLabel label, bool useAxis)
        {
            string format = label.Text();

            // For IsHidden labels the tag is read as a serial number and converted to a DateTime,
            // with useAxis passed to SerialToDate. The date, not the raw tag, is then formatted.
            if (label.IsHidden())
            {
                double value = System.Convert.ToDouble(label.Tag());
                DateTime date = new DateTime();
                date = ato.ChartMath.SerialToDate(value, useAxis);
                return Evaluation.ExpressionEvaluator.EvaluateFormula(area.vmethod_2(), date, format);
            }
            else
                return Evaluation.ExpressionEvaluator.EvaluateFormula(area.vmethod_2(), label.Tag(), format);
        }
        // returns the total width and max height (combined labels), not including marker length
        internal static SizeF MeasureRowWidth(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series)
        {
            l.ChartArea owner = legend.GetLegendFrame().GetOwner();
            buw.PointCollection points = series.GetPoints();
            SizeF totalLabelSize = new SizeF(0, 0);
            ArrayList labels;

            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            if (labels.Count > 0)
            {
                // This branch iterates over the labels, not the points, so the sum covers
                // labels.Count entries even when the counts differ.
                for (int j = 0; j < labels.Count; j++)
                {
                    SizeF seriesTextSize;
                    if (labels.Count >= points.Count)
                    {
                        cfk.ChartLabel label = (cfk.ChartLabel)labels[j];
                        string text = FormatLabelText(owner, label, owner.vmethod_0());
                        seriesTextSize = context.MeasureString(text, legend.GetLegendFrame().Font);
                    }
                    else
                        seriesTextSize = context.MeasureString(Config2.FeatureFlags.atbh(241520), legend.GetLegendFrame().Font);
                    totalLabelSize.Width += seriesTextSize.Width;
                    if (totalLabelSize.Height < seriesTextSize.Height)
                        totalLabelSize.Height = seriesTextSize.Height;
                }
            }
            else
            {
                for (int j = 1; j <= points.Count; j++)
                {
                    SizeF seriesTextSize;
                    seriesTextSize = context.MeasureString(j.ToString(), legend.GetLegendFrame().Font);
                    totalLabelSize.Width += seriesTextSize.Width;
                    if (totalLabelSize.Height < seriesTextSize.Height)
                        totalLabelSize.Height = seriesTextSize.Height;
                }
            }
            return totalLabelSize;
        }
        // returns the dimensions of the legend based on the positions of the chart
        internal static Size ComputeLegendSize(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series)
        {
            int data;
            SizeF maxMarkerSize;
            SizeF maxLabelSize;
            int maxMarkerWidth;
            int height;
            int width;
            SizeF maxSeriesSize;
            int plotHeight;
            int plotWidth;
            int columns;
            // Without imethod_3 the legend keeps the stored size from GetSize() and nothing is
            // measured.
            if (!legend.GetLegendFrame().imethod_3())
                return legend.GetLegendFrame().GetSize();

            series.GetPoints();

            int countLeg = legend.GetEntryCount(series);
            // Vertical layout applies to every dock except Top and Bottom, and to DataModel only
            // when IsVertical() is true.
            if (!(legend.GetPosition() == bwb.LegendDockStyle.Top || legend.GetPosition() == bwb.LegendDockStyle.Bottom) &&
                (legend.GetPosition() != bwb.LegendDockStyle.DataModel || legend.IsVertical()))
            {
                // A vertical legend may be as tall as the area minus DefaultMajorDivisions at top
                // and bottom, and at most a third of the area wide.
                plotHeight = legend.GetChartArea().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions;
                maxMarkerWidth = legend.GetChartArea().Width / 3;

                maxLabelSize = new SizeF(maxMarkerWidth, plotHeight);
                maxMarkerSize = MeasureSymbolSize(context, legend);
                maxSeriesSize = MeasureMaxItemSize(context, legend, series, maxLabelSize);
                // Width is padding on both sides, symbol, widest label and one extra pixel.
                width = (int)(2 * LegendPadding + maxMarkerSize.Width + maxSeriesSize.Width) + 1;
                // Height is one text row per entry plus padding top and bottom; 5 entries of 15
                // pixels give 75 + 8 = 83.
                height = (int)(maxSeriesSize.Height + 2 * LegendPadding + (countLeg - 1) * maxSeriesSize.Height);
                if (width > maxMarkerWidth)
                    width = maxMarkerWidth;
                if (height > plotHeight)
                    height = plotHeight;
                return new Size(width, height);
            }

            // A horizontal legend's labels may use the area width minus margins and half the area
            // height.
            maxLabelSize = new SizeF((float)(legend.GetChartArea().Width - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions), (float)(legend.GetChartArea().Height / 2 - Charting11.AxisScaleHelper.DefaultMajorDivisions));
            maxMarkerSize = MeasureSymbolSize(context, legend);
            maxSeriesSize = MeasureMaxItemSize(context, legend, series, maxLabelSize);
            data = (int)(maxMarkerSize.Width + maxSeriesSize.Width) + 1;
            plotWidth = legend.GetChartArea().Width - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions - LegendPadding;
            // int division gives whole columns: 500 pixels of width and 70-pixel entries give 7. A
            // zero result is raised to 1.
            columns = plotWidth / data;
            if (columns == 0)
                columns = 1;

            // maxSeriesSize now holds the whole row's total width and tallest height, so the row
            // height below comes from plain MeasureString, not from the wrapped measure above.
            maxSeriesSize = MeasureRowWidth(context, legend, series);
            int totalWidth = (int)(maxMarkerSize.Width * countLeg + maxSeriesSize.Width) + 1;
            // Everything in one row: padding plus the row width, and one text height plus padding
            // top and bottom.
            if (totalWidth <= plotWidth)
            {
                width = LegendPadding + totalWidth;
                height = (int)maxSeriesSize.Height + 2 * LegendPadding;
            }
            else
            {
                width = LegendPadding + columns * data;
                // Otherwise the grid uses rows rounded up times row height plus padding top and
                // bottom, limited below to half the area height.
                height = ato.ChartMath.RoundUp((float)countLeg / (float)columns) * (int)maxSeriesSize.Height + 2 * LegendPadding;
                int maxHeight = legend.GetChartArea().Height / 2 - Charting11.AxisScaleHelper.DefaultMajorDivisions;
                if (height > maxHeight)
                {
                    // find the next highest matching value if more than one line to determine height
                    int checkValue = 0;
                    int d = 0;
                    // Steps through whole rows to find the first height over the limit. With 3
                    // columns, row height 15, 20 entries and a limit of 40, the checks give 8, 23,
                    // 38 and 53. The loop stops at d = 12.
                    while (checkValue <= maxHeight)
                    {
                        if (d > countLeg)
                            break;
                        checkValue = ato.ChartMath.RoundUp((float)d / columns) *
                            (int)maxSeriesSize.Height + 2 * LegendPadding;
                        d += columns;
                    }
                    // Entries remain beyond d, so the height drops back one row from the first
                    // height over the limit. In the example 53 - 15 gives 38, two whole rows. When
                    // d reaches the entry count, checkValue is kept as is.
                    if (d < countLeg)
                    {
                        if (checkValue == maxHeight)
                            height = checkValue;
                        else if (checkValue > maxHeight)
                            height = checkValue - (int)maxSeriesSize.Height;
                    }
                    else
                        height = checkValue;
                }
            }
            // Final limit for both branches: the area height minus DefaultMajorDivisions at top
            // and bottom.
            if (height > legend.GetChartArea().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions)
                height = legend.GetChartArea().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions;
            return new Size(width, height);
        }
        /// <summary>
        /// Places a per-point legend for its dock style and shrinks plotArea by the space it takes.
        /// It returns the legend's top-left corner, also stored in yqb.
        /// </summary>
        internal static Point PositionLegend(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series, ref Rectangle plotArea)
        {
            float legX;
            float legY;
            legX = 0;
            legY = 0;
            Size legendSize = ComputeLegendSize(context, legend, series);
            int chartHeight = legend.GetChartArea().Height;
            int chartWidth = legend.GetChartArea().Width;
            // borderX, from DefaultMajorDivisions, is the margin from the chart edge; borderY,
            // from DefaultMinorDivisions, is the gap kept between legend and plot.
            int borderX = Charting11.AxisScaleHelper.DefaultMajorDivisions;
            int borderY = Charting11.AxisScaleHelper.DefaultMinorDivisions;
            legend.GetLegendFrame().yqb.Size = legendSize;
            switch (legend.GetPosition())
            {
                case bwb.LegendDockStyle.Bottom:
                    // Centred with integer division: a 600-wide area and a 200-wide legend give X
                    // = 200.
                    legX = (chartWidth - legendSize.Width) / 2;
                    legY = chartHeight - borderX - legendSize.Height;
                    // Only the plot height shrinks; its Y stays, since the legend sits at the
                    // bottom.
                    plotArea.Height -= legendSize.Height + borderY;
                    break;
                case bwb.LegendDockStyle.TopRight:
                    legX = chartWidth - borderX - legendSize.Width;
                    // The legend only drops below the method_12() element when HasText() is true.
                    // Otherwise it sits borderX from the top.
                    if (legend.GetChartArea().GetTitle().HasText() == true)
                        legY = borderX + legend.GetChartArea().GetTitle().GetFrameFill().yqb.Height + borderY;
                    else
                        legY = borderX;

                    // The plot loses the legend width. It also loses the legend height when the
                    // legend is less than half the plot's height, but its Y is not moved here.
                    plotArea.Width -= legendSize.Width + borderY;
                    if (legendSize.Height * 2 < plotArea.Height)
                        plotArea.Height -= legendSize.Height + borderY;
                    break;
                case bwb.LegendDockStyle.Left:
                    legX = borderX;
                    legY = (chartHeight - legendSize.Height) / 2;
                    // A left legend pushes the plot's left edge right by its width plus the gap
                    // and narrows it by the same amount.
                    plotArea.X += legendSize.Width + borderY;
                    plotArea.Width -= legendSize.Width + borderY;
                    break;
                case bwb.LegendDockStyle.Right:
                    legX = chartWidth - borderX - legendSize.Width;
                    legY = (chartHeight - legendSize.Height) / 2;
                    plotArea.Width -= legendSize.Width + borderY;
                    break;
                case bwb.LegendDockStyle.Top:
                    legX = (chartWidth - legendSize.Width) / 2;
                    // For Top docking the legend is always placed below the method_12() element's
                    // height, without checking HasText().
                    legY = borderX + legend.GetChartArea().GetTitle().GetFrameFill().yqb.Height + borderY;
                    // The top legend pushes the plot down and shortens it by the legend height
                    // plus the gap.
                    plotArea.Y += legendSize.Height + borderY;
                    plotArea.Height -= legendSize.Height + borderY;
                    break;
                case bwb.LegendDockStyle.DataModel:
                    // DataModel coordinates are in units of 1/4000 of the area size: X 2000 on a
                    // 600-wide area gives 300. The plot area is not changed and the method returns
                    // here.
                    legX = legend.GetLegendFrame().X * legend.GetChartArea().Width / 4000;
                    legY = legend.GetLegendFrame().Y * legend.GetChartArea().Height / 4000;
                    legend.GetLegendFrame().yqb.X = (int)legX;
                    legend.GetLegendFrame().yqb.Y = (int)legY;
                    legend.GetLegendFrame().yqb.Size = legendSize;
                    return new Point(legend.GetLegendFrame().yqb.X, legend.GetLegendFrame().yqb.Y);
            }
            // All docked cases store the truncated position and the size in yqb and return the
            // stored corner.
            legend.GetLegendFrame().yqb.X = (int)legX;
            legend.GetLegendFrame().yqb.Y = (int)legY;
            legend.GetLegendFrame().yqb.Size = legendSize;
            return new Point(legend.GetLegendFrame().yqb.X, legend.GetLegendFrame().yqb.Y);
        }
        /// <summary>
        /// Widest and tallest wrapped label for this series within maxSize. Unlike
        /// MeasureMaxItemSize, it has no fallback height when nothing is measured.
        /// </summary>
        internal static SizeF MeasureItemText(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series, SizeF maxSize)
        {
            buw.PointCollection points = series.GetPoints();

            SizeF maxTextSize = new SizeF(0, 0);
            l.ChartArea owner = legend.GetLegendFrame().GetOwner();

            ArrayList labels;
            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            if (labels.Count > 0)
            {
                for (int j = 0; j < points.Count; j++)
                {
                    string text = "";
                    // As in the other measures, fewer labels than points means every point uses
                    // the same fixed string.
                    if (labels.Count >= points.Count)
                    {
                        cfk.ChartLabel label = (cfk.ChartLabel)labels[j];
                        text = FormatLabelText(owner, label, owner.vmethod_0());
                    }
                    else
                        text = Config2.FeatureFlags.atbh(241526);

                    SizeF tempTextSize = TextMeasurement.TextMeasurer.MeasureWrappedText(context,
                        text, legend.GetLegendFrame().Font, maxSize);

                    if (tempTextSize.Width > maxTextSize.Width)
                        maxTextSize.Width = tempTextSize.Width;
                    if (tempTextSize.Height > maxTextSize.Height)
                        maxTextSize.Height = tempTextSize.Height;
                }
            }
            else
            {
                for (int j = 1; j <= points.Count; j++)
                {
                    SizeF tempTextSize;
                    string text = j.ToString();
                    tempTextSize = TextMeasurement.TextMeasurer.MeasureWrappedText(context,
                        text, legend.GetLegendFrame().Font, maxSize);

                    if (tempTextSize.Width > maxTextSize.Width)
                        maxTextSize.Width = tempTextSize.Width;
                    if (tempTextSize.Height > maxTextSize.Height)
                        maxTextSize.Height = tempTextSize.Height;
                }
            }
            return maxTextSize;
        }
        /// <summary>
        /// Total wrapped width of all labels, each with label spacing on both sides, and the
        /// tallest label height, for the single-row test in DrawFlowLegend.
        /// </summary>
        internal static SizeF MeasureItemsWidth(Graphics2.RenderContext context, bc.Legend legend, age.ChartSeries series)
        {
            int data;
            l.ChartArea owner;
            buw.PointCollection points;
            SizeF totalLabelSize;
            ArrayList labels;
            SizeF itemLabelSize;
            int j;
            // data is the legend's label spacing, added twice to each label.
            data = legend.GetLabelSpacing();
            owner = legend.GetLegendFrame().GetOwner();
            points = series.GetPoints();
            totalLabelSize = new SizeF(0, 0);
            if (series.GetAxisGroup() == AxisRoles.AxisGroup.Point)
                labels = owner.GetSeriesCollection().GetFirstGroup();
            else
                labels = owner.GetSeriesCollection().GetSecondGroup();

            if (labels.Count > 0)
            {
                // This branch iterates over the labels, so the total covers labels.Count entries.
                for (j = 0; j < labels.Count; j++)
                {
                    string text = "";
                    if (labels.Count >= points.Count)
                    {
                        cfk.ChartLabel label = (cfk.ChartLabel)labels[j];

                        text = FormatLabelText(owner, label, owner.vmethod_0());
                    }
                    else
                        text = Config2.FeatureFlags.atbh(241532);

                    // Wrapping is limited by the current DrawBounds size, so DrawBounds must
                    // already be up to date.
                    itemLabelSize = TextMeasurement.TextMeasurer.MeasureWrappedWithSize(context,
                        text, legend.GetLegendFrame().Font, legend.GetLegendFrame().DrawBounds.Size);

                    // real marker size is actual size + two data spaces,
                    // one on each side of marker
                    itemLabelSize.Width += 2 * data;

                    totalLabelSize.Width += itemLabelSize.Width;
                    if (totalLabelSize.Height < itemLabelSize.Height)
                        totalLabelSize.Height = itemLabelSize.Height;
                }
            }
            else
            {
                for (j = 1; j <= points.Count; j++)
                {
                    string text = j.ToString();
                    itemLabelSize = TextMeasurement.TextMeasurer.MeasureWrappedWithSize(
                        context, text, legend.GetLegendFrame().Font,
                        legend.GetLegendFrame().DrawBounds.Size);

                    // real marker size is actual size + two data spaces,
                    // one on each side of marker
                    itemLabelSize.Width += 2 * data;

                    totalLabelSize.Width += itemLabelSize.Width;
                    if (totalLabelSize.Height < itemLabelSize.Height)
                        totalLabelSize.Height = itemLabelSize.Height;
                }
            }
            return totalLabelSize;
        }
        /// <summary>
        /// The stored symbol width less one pixel, by the stored symbol height.
        /// </summary>
        internal static SizeF GetSymbolSize(bc.Legend legend)
        {
            return new SizeF((float)legend.GetSymbolWidth() - 1, (float)legend.GetSymbolHeight());
        }
        /// <summary>
        /// Places an item-based legend, sized by ComputeLegendDimensions, inside the owner's area
        /// and shrinks plotArea for the docked styles.
        /// </summary>
        internal static Point PositionLegendInRect(Graphics2.RenderContext context, bc.Legend legend, ref Rectangle plotArea)
        {
            float newX;
            float newY;
            newX = 0;
            newY = 0;
            Size legendSize = new Size();

            // Computing the size may also switch the legend between vertical and horizontal.
            legendSize = ComputeLegendDimensions(context, legend);
            int chartHeight = legend.GetLegendFrame().GetOwner().Height;
            int chartWidth = legend.GetLegendFrame().GetOwner().Width;
            int borderX = Charting11.AxisScaleHelper.DefaultMajorDivisions;
            int borderY = Charting11.AxisScaleHelper.DefaultMinorDivisions;

            switch (legend.GetPosition())
            {
                case bwb.LegendDockStyle.Bottom:
                    newX = (chartWidth - legendSize.Width) / 2;
                    newY = chartHeight - borderX - legendSize.Height;
                    plotArea.Height -= legendSize.Height + borderY;
                    break;
                case bwb.LegendDockStyle.TopRight:
                    newX = chartWidth - borderX - legendSize.Width;
                    if (legend.GetLegendFrame().GetOwner().GetTitle().HasText() == true)
                        newY = borderX + legend.GetLegendFrame().GetOwner().GetTitle().GetFrameFill().yqb.Height + borderY;
                    else
                        newY = borderX;

                    plotArea.Width -= legendSize.Width + borderY;
                    // For TopRight, unlike PositionLegend, the plot is also moved down by the
                    // legend height when the plot is more than twice the legend's height.
                    if (plotArea.Height > legendSize.Height * 2)
                    {
                        plotArea.Y += legendSize.Height + borderY;
                        plotArea.Height -= legendSize.Height + borderY;
                    }
                    break;
                case bwb.LegendDockStyle.Left:
                    newX = borderX;
                    newY = (chartHeight - legendSize.Height) / 2;
                    plotArea.X += legendSize.Width + borderY;
                    plotArea.Width -= legendSize.Width + borderY;
                    break;
                case bwb.LegendDockStyle.Right:
                    newX = chartWidth - borderX - legendSize.Width;
                    newY = (chartHeight - legendSize.Height) / 2;
                    plotArea.Width -= legendSize.Width + borderY;
                    break;
                case bwb.LegendDockStyle.Top:
                    newX = (chartWidth - legendSize.Width) / 2;
                    newY = borderX + legend.GetLegendFrame().GetOwner().GetTitle().GetFrameFill().yqb.Height + borderY;
                    plotArea.Y += legendSize.Height + borderY;
                    plotArea.Height -= legendSize.Height + borderY;
                    break;
                case bwb.LegendDockStyle.DataModel:
                    // Unlike PositionLegend, GetX() and GetY() are used directly as pixel positions,
                    // with no 4000 scaling. The plot area is not changed.
                    newX = legend.GetLegendFrame().GetX();
                    newY = legend.GetLegendFrame().GetY();
                    legend.GetLegendFrame().yqb.X = (int)newX;
                    legend.GetLegendFrame().yqb.Y = (int)newY;
                    legend.GetLegendFrame().yqb.Size = legendSize;
                    return new Point(legend.GetLegendFrame().yqb.X, legend.GetLegendFrame().yqb.Y);
            }
            legend.GetLegendFrame().yqb.X = (int)newX;
            legend.GetLegendFrame().yqb.Y = (int)newY;
            legend.GetLegendFrame().yqb.Size = legendSize;
            return new Point(legend.GetLegendFrame().yqb.X, legend.GetLegendFrame().yqb.Y);
        }
        /// <summary>
        /// Size needed for the item-based legend. It also decides SetVertical, which matters for
        /// later DataModel calls, since those test IsVertical().
        /// </summary>
        internal static Size ComputeLegendDimensions(Graphics2.RenderContext context, bc.Legend legend)
        {
            SizeF szMaxMarker;
            int legendSpacing;
            int legendLabelSpacing;
            int entryWidth;
            int entryHeight;
            // The symbol cell is measured first because every branch, including the fixed-size
            // one, uses its width.
            szMaxMarker = GetLegendCellSize(context, legend);

            // Without imethod_3() the stored size is kept. The legend is set horizontal only when
            // at least two of the widest items fit across it.
            if (!legend.GetLegendFrame().imethod_3())
            {
                Size size = legend.GetLegendFrame().GetSize();
                SizeF szItems = MeasureLegendItemSizes(context, legend, new SizeF((float)legend.GetLegendFrame().GetOwner().Width, (float)legend.GetLegendFrame().GetOwner().Height));
                int itemWidth = ato.ChartMath.RoundUp(szMaxMarker.Width + szItems.Width);
                // size.Width / itemWidth is int division: 300 / 120 gives 2, so horizontal. 230 /
                // 120 gives 1, so vertical.
                if (ato.ChartMath.RoundDown(size.Width / itemWidth) >= 2)
                    legend.SetVertical(false);
                else
                    legend.SetVertical(true);
                return size;
            }

            legendSpacing = legend.GetEntrySpacing();
            legendLabelSpacing = legend.GetLabelSpacing();

            legend.GetLegendFrame().GetOwner().GetSeriesCollection();
            // Only active items count toward the height.
            int seriesCount = legend.GetItems().CountActive;

            if (!(legend.GetPosition() == bwb.LegendDockStyle.Top || legend.GetPosition() == bwb.LegendDockStyle.Bottom) &&
                (legend.GetPosition() != bwb.LegendDockStyle.DataModel || legend.IsVertical()))
            {
                // Vertical docks force vertical layout before measuring.
                legend.SetVertical(true);
                int plotHeight = legend.GetLegendFrame().GetOwner().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions;
                int maxMarkerWidth = legend.GetLegendFrame().GetOwner().Width / 3;

                SizeF szMaxLabel = new SizeF(maxMarkerWidth, plotHeight);
                SizeF szMaxSeries = MeasureLegendItemSizes(context, legend, szMaxLabel);
                // Width is entry spacing, symbol and widest label, where the label already
                // includes label spacing on both sides; it is limited to a third of the owner
                // width.
                entryWidth = ato.ChartMath.RoundUp(legendSpacing + szMaxMarker.Width + szMaxSeries.Width);
                // Height is entry spacing top and bottom plus, per item, its height and one label
                // spacing. For 4 items of 14 with spacing 3 and label spacing 2, that is 6 + 64 =
                // 70.
                entryHeight = ato.ChartMath.RoundUp(2 * legendSpacing + (seriesCount * (szMaxSeries.Height + legendLabelSpacing)));

                if (entryWidth > maxMarkerWidth)
                    entryWidth = maxMarkerWidth;
                if (entryHeight > plotHeight)
                    entryHeight = plotHeight;

                return new Size(entryWidth, entryHeight);
            }
            else
            {
                SizeF szMaxLabel = new SizeF((float)(legend.GetLegendFrame().GetOwner().Width - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions), (float)(legend.GetLegendFrame().GetOwner().Height / 2 - Charting11.AxisScaleHelper.DefaultMajorDivisions));
                SizeF szMaxSeries = MeasureLegendItemSizes(context, legend, szMaxLabel);
                // Grid cell width: symbol plus the widest label, rounded up.
                int labelSpacing = ato.ChartMath.RoundUp(szMaxMarker.Width + szMaxSeries.Width);
                // Width available after the outer entry spacing; int division by the cell gives
                // the column count, at least 1.
                int columnWidth = ato.ChartMath.RoundToInt(szMaxLabel.Width) - legendSpacing;
                int columns = columnWidth / labelSpacing;
                if (columns == 0)
                    columns = 1;

                // Sum of all item widths, used to test whether every item fits in one row.
                SizeF totalLabelSize = MeasureLegendItems(context, legend, szMaxLabel);
                int totalWidth = ato.ChartMath.RoundUp(szMaxMarker.Width * seriesCount + totalLabelSize.Width);
                if (totalWidth <= columnWidth)
                {
                    legend.SetVertical(false);

                    // Single row: entry spacing before, label spacing after, and the height of the
                    // tallest item plus entry spacing top and bottom.
                    entryWidth = legendSpacing + totalWidth + legendLabelSpacing;
                    entryHeight = ato.ChartMath.RoundUp(totalLabelSize.Height + 2 * legendSpacing);
                }
                else
                {
                    // With a single column the vertical flag is left as it was.
                    if (columns > 1)
                        legend.SetVertical(false);
                    entryWidth = legendSpacing + columns * labelSpacing + legendLabelSpacing;

                    // find out how many rows if only one entry is taking up more than 1 row...
                    entryHeight = ato.ChartMath.RoundUp((float)seriesCount / (float)columns) *
                        (ato.ChartMath.RoundUp(szMaxSeries.Height) + legendLabelSpacing) + 2 * legendSpacing;

                    int maxHeight = legend.GetLegendFrame().GetOwner().Height / 2 - Charting11.AxisScaleHelper.DefaultMajorDivisions;
                    // The same row-stepping search as ComputeLegendSize, using this method's row
                    // height, to fit whole rows under half the owner height.
                    if (entryHeight > maxHeight)
                    {
                        // find the next highest matching value if more than one line to determine height
                        int checkValue = 0;
                        int j = 0;
                        while (checkValue <= maxHeight)
                        {
                            if (j > seriesCount)
                                break;
                            checkValue = ato.ChartMath.RoundUp((float)j / (float)columns) *
                                (ato.ChartMath.RoundUp(szMaxSeries.Height) + legendLabelSpacing) + 2 * legendSpacing;
                            j += columns;
                        }

                        if (j < seriesCount)
                        {
                            if (checkValue == maxHeight)
                                entryHeight = checkValue;
                            else if (checkValue > maxHeight)
                                entryHeight = checkValue - (ato.ChartMath.RoundUp(szMaxSeries.Height) + legendLabelSpacing);
                        }
                        else
                            entryHeight = checkValue;
                    }
                }
            }
            // Final limit for every computed branch: the owner height minus DefaultMajorDivisions
            // at top and bottom.
            if (entryHeight > legend.GetLegendFrame().GetOwner().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions)
                entryHeight = legend.GetLegendFrame().GetOwner().Height - 2 * Charting11.AxisScaleHelper.DefaultMajorDivisions;
            return new Size(entryWidth, entryHeight);
        }
        /// <summary>
        /// Total width of all non-deleted items' wrapped text, each with label spacing on both
        /// sides, and the tallest item height.
        /// </summary>
        internal static SizeF MeasureLegendItems(Graphics2.RenderContext context, bc.Legend legend, SizeF maxSize)
        {
            ank.SeriesCollection items;
            SizeF totalSize;

            legend.GetLegendFrame().GetOwner();
            items = legend.GetItems();
            totalSize = new SizeF(0, 0);
            int labelSpacing = legend.GetLabelSpacing();
            for (int j = 0; j < items.Count; j++)
            {
                string text = (items.Item(j)).GetText();
                if (items.Item(j).IsDeleted)
                    continue;

                SizeF itemLabelSize = TextMeasurement.TextMeasurer.MeasureWrappedText(context, text,
                    legend.GetLegendFrame().Font, maxSize);

                // real marker size is actual size + two data spaces,
                // one on each side of marker
                itemLabelSize.Width += 2 * labelSpacing;

                totalSize.Width += itemLabelSize.Width;
                if (totalSize.Height < itemLabelSize.Height)
                    totalSize.Height = itemLabelSize.Height;
            }
            return totalSize;
        }
        internal static SizeF GetLegendCellSize(Graphics2.RenderContext context, bc.Legend legend)
        {
            // If there is an alternate series, method_12() gives the cell size. Otherwise the cell
            // is method_10() wide and one text line (GetFontHeight()) high.
            if (legend.GetItems().HasAlternateSeries)
                return legend.GetLineSymbolSize();

            float height = legend.GetLegendFrame().GetFontHeight();
            return new SizeF((float)legend.GetSymbolWidth(), height);
        }
        /// <summary>
        /// Same measure as MeasureLegendItems, but keeps the widest item instead of summing, for
        /// grid cell sizing.
        /// </summary>
        internal static SizeF MeasureLegendItemSizes(Graphics2.RenderContext context, bc.Legend legend, SizeF maxSize)
        {
            ank.SeriesCollection items;
            SizeF totalSize;

            items = legend.GetItems();
            totalSize = new SizeF(0, 0);
            int labelSpacing = legend.GetLabelSpacing();
            for (int j = 0; j < items.Count; j++)
            {
                bwe.LegendItem item = items.Item(j);
                if (item.IsDeleted)
                    continue;

                string text = item.GetText();
                SizeF itemLabelSize = TextMeasurement.TextMeasurer.MeasureWrappedText(context, text,
                    legend.GetLegendFrame().Font, maxSize);

                // real marker size is actual size + two data spaces,
                // one on each side of marker
                itemLabelSize.Width += 2 * labelSpacing;

                if (totalSize.Width < itemLabelSize.Width)
                    totalSize.Width = itemLabelSize.Width;
                if (totalSize.Height < itemLabelSize.Height)
                    totalSize.Height = itemLabelSize.Height;
            }
            return totalSize;
        }
        /// <summary>
        /// Draws the item-based legend in plot order, choosing one row or a grid in the same way as
        /// DrawFlowLegend.
        /// </summary>
        internal static void DrawLegendItems(Graphics2.RenderContext context, bc.Legend legend, bool reversed, age.ChartSeries series)
        {
            legend.GetLegendFrame().UpdateDrawBounds();

            // Entries come in plot order from the items, based on the scale-changed flag and
            // reversed; their count drives the layout.
            ArrayList listPoints = legend.GetItems().GetPlotOrder(legend.IsScaleChanged(), reversed);
            int countLeg = listPoints.Count;
            l.ChartArea owner = legend.GetChartArea();

            caq.ChartDrawing.DrawFrame(context, legend.GetLegendFrame());
            float seriesMaxHeight = owner.Height / 3f;

            // Cells come from GetLegendCellSize, so they match the size used in
            // ComputeLegendDimensions.
            SizeF maxMarkerSize = GetLegendCellSize(context, legend);
            int legendSpacing = legend.GetEntrySpacing();
            int legendLabelSpacing = legend.GetLabelSpacing();
            float minimumLegendSpacing = legend.GetMinEntrySpacing();
            float minimumLegendLabelSpacing = legend.GetMinLabelSpacing();

            float maxLinesPerItem = 1;
            int columns = 1;
            int rows;
            int columnWidth = legend.GetLegendFrame().DrawBounds.Width;
            int rowHeight = legend.GetLegendFrame().DrawBounds.Height;
            float spacingLine = 0;
            float spacingColumn = 0;
            SizeF szLabel = SizeF.Empty;
            int labelSpacing = 0;
            SizeF szSeries = SizeF.Empty;
            // Labels are measured within the whole owner area for the single-row test.
            SizeF totalSize = MeasureLegendItems(context, legend, new SizeF(owner.Width, owner.Height));
            int entryWidthGeneral = (int)(maxMarkerSize.Width * countLeg + totalSize.Width);
            bool bSingleLine = false;
            if (entryWidthGeneral <= columnWidth - legendSpacing)
            {
                columns = countLeg;
                rows = 1;
                spacingLine = (float)(columnWidth - legendSpacing - entryWidthGeneral) / (float)columns;
                // In one row the vertical slack is the height minus one symbol height, used below
                // to centre the row.
                spacingColumn = (float)(rowHeight - legend.GetSymbolHeight() * 1) / (float)1;
                bSingleLine = true;
            }
            else
            {
                // now find the maximum width or height of the labels
                int maxMarkerWidth = legend.GetLegendFrame().DrawBounds.Width - legendSpacing;
                int entryWidth = maxMarkerWidth - (int)maxMarkerSize.Width;
                szLabel = new SizeF((float)entryWidth, seriesMaxHeight);
                szSeries = MeasureLegendItemSizes(context, legend, szLabel);
                labelSpacing = (int)(maxMarkerSize.Width + szSeries.Width);

                // count number of columns for the legend. Must be at least 1 column
                columns = labelSpacing == 0 ? 1 : ato.ChartMath.RoundDown((float)maxMarkerWidth / (float)labelSpacing);
                if (columns < 1)
                    columns = 1;

                rows = ato.ChartMath.RoundUp((float)countLeg / (float)columns);

                // if one cookie yields more than on row, must separate cookies more - into a minimum of 2 columns
                int maxColumns;
                // Columns are cut back when entries would leave the last row too short: 7 entries
                // in 5 columns need 2 rows, so 7 / 2 rounded up gives 4 columns (rows of 4 and 3).
                if (rows > 1 && columns > rows)
                {
                    maxColumns = (int)Math.Ceiling((double)((float)countLeg / (float)rows));
                    if (maxColumns < columns)
                        columns = maxColumns;
                }
                // now find out how much space we have left - divide this evenly between
                // legend entries - this way our legend will be centered
                spacingLine = (float)(maxMarkerWidth - labelSpacing * columns) / (float)columns;
                spacingColumn = (float)(rowHeight - szSeries.Height * rows) / rows;
                // Lines in the tallest item's text, which decides which minimum row spacing
                // applies below.
                maxLinesPerItem = ato.ChartMath.RoundUp(szSeries.Height / legend.GetLegendFrame().GetFontHeight());
            }

            if (spacingLine < 0)
                spacingLine = 0;

            if (maxLinesPerItem > 1)
            {
                if (spacingColumn < minimumLegendLabelSpacing)
                    spacingColumn = minimumLegendLabelSpacing;
            }
            else
            {
                if (spacingColumn < minimumLegendSpacing)
                    spacingColumn = minimumLegendSpacing;
            }

            // draw that danged thing.
            float x = legend.GetLegendFrame().DrawBounds.X;
            float y = legend.GetLegendFrame().DrawBounds.Y;

            x += legendSpacing;
            x += (float)spacingLine / 2;
            // Math.Abs keeps a negative vertical slack from moving the first row up.
            y += (float)Math.Abs(spacingColumn) / 2;

            // clip legends if they're too large
            GraphicsState state = context.SaveState();
            context.imethod_50(); // clip
            context.ibn(legend.GetLegendFrame().DrawBounds);

            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);

            // i counts drawn entries, so the column wrap (i + 1) % columns follows the entry order
            // exactly.
            for (int i = 0; i < listPoints.Count; i++)
            {
                bwe.LegendItem pointLegendElement = (bwe.LegendItem)listPoints[i];

                // Drawing stops once a row's top passes the bottom; partial rows are cut by the
                // clip.
                if (y > legend.GetLegendFrame().DrawBounds.Bottom)
                {
                    break;
                }

                RectangleF r1 = new RectangleF(x, y, maxMarkerSize.Width, maxMarkerSize.Height);
                // The symbol is drawn in a cell of GetLegendCellSize at the entry's current
                // position.
                DrawLegendItem(context, legend, r1, pointLegendElement);

                // get right label for this entry
                string text = pointLegendElement.GetText();
                PointF p = new PointF(x + maxMarkerSize.Width + legendLabelSpacing, y);

                if (bSingleLine)
                {
                    context.DrawString(text, legend.GetLegendFrame().Font,
                       new SolidBrush(legend.GetLegendFrame().FontColor), p.X, p.Y, sf);
                    // The measure box is at least one font height plus one tall, so a very short
                    // legend does not give a zero-width measure.
                    Size tempSize = legend.GetLegendFrame().DrawBounds.Size;
                    if (tempSize.Height < legend.GetLegendFrame().GetFontHeight())
                        tempSize.Height = ato.ChartMath.RoundToInt(legend.GetLegendFrame().GetFontHeight() + 1);
                    SizeF labelSize = TextMeasurement.TextMeasurer.MeasureWrappedWithSize(context, text,
                        legend.GetLegendFrame().Font, tempSize);
                    // The advance is symbol, measured label width and label spacing on both sides,
                    // plus the shared slack.
                    x += maxMarkerSize.Width + labelSize.Width + 2 * legendLabelSpacing;
                    x += spacingLine;
                }
                else
                {
                    // Grid labels are drawn into the measured maximum label box rounded up, so
                    // wrapping matches the measure used for the layout.
                    float width = ato.ChartMath.RoundUp(szLabel.Width);
                    float height = ato.ChartMath.RoundUp(szLabel.Height);
                    RectangleF r = new RectangleF(p.X, p.Y, width, height);
                    context.DrawStringF(text, legend.GetLegendFrame().Font,
                        new SolidBrush(legend.GetLegendFrame().FontColor), r, sf);
                    x += labelSpacing;
                    x += spacingLine;
                    // After each full row, x returns to the left start and y moves down one item
                    // height plus row spacing.
                    if ((i + 1) % columns == 0)
                    {
                        x = legend.GetLegendFrame().DrawBounds.X + legendSpacing + (float)spacingLine / 2;
                        y += szSeries.Height;
                        y += spacingColumn;
                    }
                }
            }
            context.RestoreState(state);
        }
        /// <summary>
        /// Draws the symbol of one legend item in bounds, by item kind: a trendline stroke for Line
        /// items and a series symbol for Marker items. Other kinds draw nothing.
        /// </summary>
        internal static void DrawLegendItem(Graphics2.RenderContext context, bc.Legend legend, RectangleF bounds, bwe.LegendItem item)
        {
            // Line items draw the trendline's line across the full cell width at mid-height.
            if (item.GetKind() == brp.SeriesKind.Line)
            {
                PointF point1 = new PointF(bounds.X,
                    bounds.Y + bounds.Height / 2);
                PointF point2 = new PointF(bounds.Right,
                    bounds.Y + bounds.Height / 2);
                Charting.Lines.LineHelper.DrawLinePoints(context, point1, point2, item.GetTrendline().GetLine());
                return;
            }

            if (item.GetKind() == brp.SeriesKind.Marker)
            {
                age.ChartSeries ser = item.GetSeries();
                // Bubble series draw a square of the legend symbol width, left-aligned and
                // vertically centred, using the series fill and line format.
                if (ser.IsBubbleType())
                {
                    float size = legend.GetSymbolWidth();
                    RectangleF cookieRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
                    using (Brush cookieBrush = Charting.Fills.FillHelper.CreateBrush(ser.GetFill(), cookieRect))
                    {
                        context.iau(cookieBrush, cookieRect);
                    }
                    using (Pen cookiePen = Charting.Lines.LineHelper.CreateLinePen(ser.GetLineFormat()))
                    {
                        context.imethod_9(cookiePen, cookieRect);
                    }
                }
                else if (ser.IsDrawnAsLine())
                {
                    if (ser.GetLineFormat().IsVisible())
                        Charting.Lines.LineHelper.DrawLine(context, bounds.X,
                            bounds.Y + bounds.Height / 2, bounds.X + bounds.Width,
                            bounds.Y + bounds.Height / 2, ser.GetLineFormat());

                    if (ser.GetMarker().MarkerStyle == nc.MarkerStyle.None)
                    {
                        return;
                    }

                    float x = bounds.X + bounds.Width / 2;
                    float y = bounds.Y + bounds.Height / 2;
                    float size;
                    if (ser.GetMarker().MarkerSize == 0)
                        size = bounds.Height * SymbolScale;
                    else
                    {
                        int s = (int)(ser.Marker.MarkerSize * 72 / context.imethod_51());
                        if (s <= bounds.Height * SymbolScale)
                            size = ser.GetMarker().MarkerSize;
                        else
                        {
                            float d = s / ser.GetChartArea().GetDocument().Height;
                            if (d > 1)
                                d = 1f;
                            size = bounds.Height * SymbolScale * (1 + d);
                            size = (int)(size * context.imethod_51() / 72 + 0.5);
                        }
                    }

                    // The size uses the same scaling as DrawItemSymbol and is not written back to
                    // the marker.
                    DrawMarker(context, x, y, ser.GetMarker(), size, true);
                }
                else
                {
                    // Other series get a rectangle as wide as the cell and as tall as the symbol
                    // width, centred vertically, filled and outlined with the series formats.
                    float width = bounds.Width;
                    float height = legend.GetSymbolWidth();
                    RectangleF rect = new RectangleF(bounds.X,
                        bounds.Y + bounds.Height / 2 - height / 2,
                        width, height);
                    Charting.Fills.FillHelper.FillRectangleArea(context, rect, ser.GetFill());
                    Charting.Lines.LineHelper.DrawRectangleOutline(context, rect, ser.GetLineFormat());
                }
            }
            return;
        }
    }
}
