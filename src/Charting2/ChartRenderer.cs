/*
 * Builds the drawing groups for one cell, or one merged span of cells, during a page export:
 * background fills (solid, hatched or gradient), border and gridline segments, laid-out text that
 * may be rotated, images, and output from custom renderers, all of which end up in OutputGroup.
 * Border segments are shared between neighbouring cells through EdgeMap, which is keyed by row,
 * column and side: DrawDataCells and DrawCellBorders fill it, and Render moves the stored segments
 * into LineGroup and then clears it. The groups that ResetGroups, ResetBackgroundGroup,
 * ResetForegroundGroup and InitializeOverlay create must exist before the draw methods add to
 * them. MIsDrawingContours is set whenever a border style is collected and cleared by Render, and
 * while it is set, fills and text placement take the sheared branch for rotated content.
 * SolidBrush objects are cached in the exporter's Destinations table under a lock, so every
 * renderer built on the same exporter shares them.
 */
using bk = Cells4;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;

namespace Charting2
{

    /// <summary>
    /// Iscrtava sadrzaj celije: ivice, pozadinu, tekst i slike.
    /// </summary>
    class ChartRenderer
    {
        /// <summary>
        /// Oznaka za ivicu koja je vec iscrtana.
        /// </summary>
        private static zw.DrawingGroup MPlaceholder;
        /// <summary>
        /// Exporter passed to the constructor; only its Destinations table is used here, as the
        /// shared brush cache in GetBrush.
        /// </summary>
        private PageExport.PageExporter MPrintForm;
        /// <summary>
        /// Receives LineGroup in Render, ForegroundGroup in EmitForeground, BackgroundGroup in
        /// EmitBackground and OverlayGroup in FlushPendingShapes.
        /// </summary>
        public zw.DrawingGroup OutputGroup;
        public ReportLayout.ReportPageRenderer Canvas;
        /// <summary>
        /// FirstRow through LastColumn give the inclusive index range that DrawCellBorders walks;
        /// the first and last indices get the outer gridline stroke.
        /// </summary>
        public int FirstRow;
        public int FirstColumn;
        public int LastRow;
        public int LastColumn;
        /// <summary>
        /// BoxLeft, BoxTop, BoxWidth and BoxHeight describe the current cell box in output units;
        /// fills, text placement, clipping and images are all computed from them.
        /// </summary>
        public float BoxHeight;
        public float BoxWidth;
        public float BoxLeft;
        public float BoxTop;
        /// <summary>
        /// StartIndex and EndIndex are passed unchanged to the LineLayout that BuildLabels creates.
        /// </summary>
        public int StartIndex;
        public int EndIndex;
        /// <summary>
        /// Colour for DrawSolidFill; its alpha is replaced with 255 before use, and an empty colour
        /// or white draws nothing.
        /// </summary>
        public Color FillColor;
        /// <summary>
        /// Indikator da li se stampa u crnom.
        /// </summary>
        public bool MIsBlackPrinting;
        /// <summary>
        /// Six slots indexed by side: 0 left, 1 top, 2 right, 3 bottom, 4 diagonal up, 5 diagonal
        /// down. Each filled slot holds an ArrayList of width, Color and line style, and null slots
        /// are skipped by DrawEdge.
        /// </summary>
        public ArrayList SegmentStyles;
        /// <summary>
        /// VerticalAlignment and HorizontalAlignment drive DefineRect and ApplyTextTransform;
        /// DefineRect replaces a General horizontal value with the Series alignment and keeps it.
        /// </summary>
        public rv.LineStyle VerticalAlignment;
        public rv.LineStyle HorizontalAlignment;
        /// <summary>
        /// Rotacija teksta.
        /// </summary>
        public float Rotation;
        /// <summary>
        /// Collects gridlines immediately and, in Render, the segments stored in EdgeMap together
        /// with RotatedGroup.
        /// </summary>
        public zw.DrawingGroup LineGroup;
        public App.Pages.Rendering.PageRenderer TextStyle;
        public string Label;
        /// <summary>
        /// Text box computed by DefineRect from the layout size and the alignment; the transforms,
        /// the pending label and the spill calculation all read it.
        /// </summary>
        public RectangleF TextBounds;
        /// <summary>
        /// OffsetX and OffsetY shift the image position and its clip region in LoadImage.
        /// </summary>
        public float OffsetX;
        public float OffsetY;
        /// <summary>
        /// Created by BuildLabels; DefineRect reads its margin as the text height and its lineWidth
        /// as the text width, so it must exist before DefineRect runs.
        /// </summary>
        private App.Pages.Layout.LineLayout MLayout;
        public Spreadsheet5.Worksheet2 DataSource;
        /// <summary>
        /// When set, BuildLabels adds one LabeledRect with pendingLabelText at TextBounds and
        /// clears the flag, so the label is emitted once.
        /// </summary>
        public bool HasPendingLabel;
        public string pendingLabelText;
        /// <summary>
        /// Holds the laid-out text runs; BuildLabels replaces it on every call.
        /// </summary>
        public zw.DrawingGroup TextGroup;
        public zw.DrawingGroup OverlayGroup;
        public cgd.LayoutContext Series;
        /// <summary>
        /// Text runs for the cell; BuildLabels may reorder them, split them and recolour them in
        /// place.
        /// </summary>
        public ArrayList Entries;
        /// <summary>
        /// Scales[0] multiplies horizontal sizes and every border width; Scales[1] multiplies
        /// vertical sizes.
        /// </summary>
        public double[] Scales;
        /// <summary>
        /// Holds the text and pending labels from BuildLabels; EmitBackground adds it to
        /// OutputGroup.
        /// </summary>
        public zw.DrawingGroup BackgroundGroup;
        /// <summary>
        /// Holds fills and custom renderer output; EmitForeground adds it to OutputGroup.
        /// </summary>
        public zw.DrawingGroup ForegroundGroup;
        /// <summary>
        /// Collects sheared fills and sheared border groups; Render places it inside LineGroup
        /// ahead of the stored EdgeMap segments.
        /// </summary>
        public zw.DrawingGroup RotatedGroup;
        /// <summary>
        /// Text scale factor; 1 means no shrinking. DefineRect and ApplyRotationTransform lower it
        /// for ShrinkToFit, and ResetLabelState sets it back to 1.
        /// </summary>
        public float FitScale;
        /// <summary>
        /// When true, fills, text and images get a null region instead of a rectangle region.
        /// </summary>
        public bool NoClip;
        /// <summary>
        /// Grid lines are drawn for the cell: the sheet prints them or the export asks for them.
        /// </summary>
        public bool tmp;
        /// <summary>
        /// Maps an edge key to the segment stored for that edge, or to MPlaceholder when the edge
        /// is already handled. Vertical edges use odd keys (row &lt;&lt; 11) + (column &lt;&lt; 1)
        /// + 1 and horizontal edges use even keys (row &lt;&lt; 11) + (column &lt;&lt; 1), so the
        /// right edge of column j has the same key as the left edge of column j + 1. Diagonals use
        /// negative keys. Keys stay distinct for columns 0 to 1023.
        /// </summary>
        public Hashtable EdgeMap;
        /// <summary>
        /// Set by CollectCellEdges and CollectDiagonalEdges when a side has a style, and cleared in
        /// Render; it switches fills to the sheared path and changes the shift formula in
        /// ApplyTextTransform.
        /// </summary>
        private bool MIsDrawingContours;
        /// <summary>
        /// Images waiting for FlushPendingShapes, which reads them in index order and then replaces
        /// the map.
        /// </summary>
        private Collections5.SortedIntMap MPendingImages;
        /// <summary>
        /// Three renderer lookup keys read in order by DrawCustomRenderers; the static constructor
        /// fills them.
        /// </summary>
        private static string[] MRendererKeys;
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ChartRenderer(PageExport.PageExporter form)
        {
            // EdgeMap gets a table here so Contains checks work before the first ResetGroups call.
            EdgeMap = new Hashtable();
            MPrintForm = form;
        }
        /// <summary>
        /// Resetuje oznaku i skalu.
        /// </summary>
        private void ResetLabelState()
        {
            Label = null;
            // The next cell starts unscaled until DefineRect or ApplyRotationTransform decides to
            // shrink it.
            FitScale = 1F;
        }
        /// <summary>
        /// Resetuje vrednosti.
        /// </summary>
        public void Refresh()
        {
            // BuildLabels reads FitScale while it works, so the reset has to come after it,
            // leaving a clean state for the next cell.
            BuildLabels();
            ResetLabelState();
        }
        /// <summary>
        /// Crta linije mreze za opseg celija.
        /// </summary>
        /// <param name="x">Horizontalna pozicija pocetka.</param>
        /// <param name="y">Vertikalna pozicija pocetka.</param>
        internal void DrawCellBorders(float x, float y)
        {
            // When Config2.FeatureFlags.atbg(5520) is true, no gridlines are drawn and the box
            // position is not updated.
            if (Config2.FeatureFlags.atbg(5520)) return;
            BoxTop = y;
            BoxLeft = x;
            int num = 0;
            ArrayList stroke = new ArrayList();
            ArrayList myList = new ArrayList();
            // The two style lists use the same layout as a SegmentStyles slot: width, colour, line
            // style. The outer stroke is 1 × Scales[0] Thick and the inner one is 0.6 × Scales[0]
            // Dashed.
            stroke.Add(1F * (float)Scales[0]);
            myList.Add(0.6F * (float)Scales[0]);
            stroke.Add(Color.Black);
            myList.Add(Color.Black);
            stroke.Add(ajs.BorderLineStyle.Thick);
            myList.Add(ajs.BorderLineStyle.Dashed);
            // num2 and num3 hold the running top-left corner of the current cell; num2 returns to
            // x at the start of each row.
            float num2 = x;
            float num3 = y;
            for (int i = FirstRow; i <= LastRow; i++)
            {
                // The vertical step for index i is DataSource.GetColumnWidth(i) scaled by
                // Scales[1]. A zero step skips the whole row without moving num3.
                float num4 = (float)Scales[1] * (float)DataSource.GetColumnWidth(i);
                if (num4 == 0f) continue;
                num2 = x;
                for (int j = FirstColumn; j <= LastColumn; j++)
                {
                    float num5 = (float)Scales[0] * (float)DataSource.GetColumnWidthRatio(j) * 72F;
                    if (num5 == 0f) continue;
                    // Example: row 3, column 5 gives left key 3·2048 + 10 + 1 = 6155, top key
                    // 6154, right key 6157 and bottom key 4·2048 + 10 = 8202.
                    num = (i << 11) + (j << 1) + 1;
                    // Edges on the outside of the range get the outer stroke unconditionally. An
                    // inner edge is drawn only if EdgeMap has no entry for it, so borders already
                    // recorded by DrawDataCells stop the gridline from being drawn over them.
                    if (j == FirstColumn) DrawEdge(LineGroup, 0, stroke, i, j, num2, num3, num5, num4, true); else if (!EdgeMap.Contains(num)) DrawEdge(LineGroup, 0, myList, i, j, num2, num3, num5, num4, true);
                    num = (i << 11) + (j << 1);
                    if (i == FirstRow) DrawEdge(LineGroup, 1, stroke, i, j, num2, num3, num5, num4, true); else if (!EdgeMap.Contains(num)) DrawEdge(LineGroup, 1, myList, i, j, num2, num3, num5, num4, true);
                    num = (i << 11) + ((j + 1) << 1) + 1;
                    if (j == LastColumn) DrawEdge(LineGroup, 2, stroke, i, j, num2, num3, num5, num4, true); else if (!EdgeMap.Contains(num)) DrawEdge(LineGroup, 2, myList, i, j, num2, num3, num5, num4, true);
                    num = ((i + 1) << 11) + (j << 1);
                    if (i == LastRow) DrawEdge(LineGroup, 3, stroke, i, j, num2, num3, num5, num4, true); else if (!EdgeMap.Contains(num)) DrawEdge(LineGroup, 3, myList, i, j, num2, num3, num5, num4, true);
                    // A zero-width column is skipped before this line, so it does not move the
                    // cursor.
                    num2 += num5;
                }
                num3 += num4;
            }
        }
        /// <summary>
        /// Crta pozadinu sa prelazom boja.
        /// </summary>
        /// <param name="rectangle">Pravougaonik u koji se upisuje boja.</param>
        internal void DrawGradientFill(RectangleF rectangle)
        {
            if (Config2.FeatureFlags.atbg(5524))
            {
                // Alpha is forced to 255, so a transparent theme colour is drawn opaque.
                Color color1 = Color.FromArgb(255, Series.GetStyle().BackgroundColor());
                Color color2 = Color.FromArgb(255, Series.GetStyle().ForegroundColor());
                // An automatic foreground is replaced by white as the second gradient colour.
                if (Series.GetStyle().ForegroundValue.IsAutomatic()) color2 = Color.White;
                ArrayList gradient = aqc.BarFactory.CreateGradientShapes(color1, color2, rectangle, Series.GetStyle().GetThemeColorKind(), Series.GetStyle().GetThemeTint());
                zw.DrawingGroup graphicsPath = new zw.DrawingGroup();
                // A rotated cell that has borders gets its gradient sheared into RotatedGroup.
                // That branch sets no region or clip, and its output is later drawn inside
                // LineGroup rather than ForegroundGroup.
                if (Rotation != 0 && MIsDrawingContours)
                {
                    foreach (xe.BoundedShape path in gradient) graphicsPath.AddChild(path);
                    RotatedGroup.AddChild(ApplyObliqueShear(graphicsPath, BoxLeft, BoxTop + BoxHeight));
                    return;
                }
                // The region is the inset rectangle from DrawBackground unless NoClip is set; the
                // clip shape below is set either way.
                if (NoClip) graphicsPath.SetRegion(null); else graphicsPath.SetRegion(new Geometry5.RectRegion(rectangle));
                graphicsPath.SetClip(new xe.BoundedShape(rectangle));
                foreach (xe.BoundedShape fillPath in gradient)
                    graphicsPath.AddChild(fillPath);
                ForegroundGroup.AddChild(graphicsPath);
            }
        }

        /// <summary>
        /// Vraca cetku.
        /// </summary>
        /// <param name="color">Boja cetke.</param>
        /// <returns>Cetka iz zajednickog skladista.</returns>
        private SolidBrush GetBrush(Color color)
        {
            Hashtable objectsSync;
            // The exporter's Destinations table is locked for the whole lookup-or-insert, so two
            // renderers on the same exporter never both create a brush for one colour.
            Monitor.Enter(objectsSync = MPrintForm.Destinations);

            try
            {
                // The key is the 32-bit ARGB value, so colours that differ only in alpha get
                // separate brushes.
                SolidBrush result = (SolidBrush)MPrintForm.Destinations[color.ToArgb()];
                if (result == null)
                {
                    // A missing brush is created and stored, and the same instance is returned to
                    // every later caller for that colour.
                    result = new SolidBrush(color);
                    MPrintForm.Destinations[color.ToArgb()] = result;
                }
                return result;
            }
            finally { Monitor.Exit(objectsSync); }

        }

        /// <summary>
        /// Iskosava zadati put prema uglu rotacije.
        /// </summary>
        /// <param name="path">Put koji treba transformisati.</param>
        /// <param name="TranslateX">X koordinata pomeraja.</param>
        /// <param name="TranslateY">Y koordinata pomeraja.</param>
        internal zw.DrawingGroup ApplyObliqueShear(zw.DrawingGroup path, float TranslateX, float TranslateY)
        {
            // When path.imethod_0() is null, a new identity Matrix is set through SetTransform
            // before the shear is applied to path.imethod_0().
            if (path.imethod_0() == null) path.SetTransform(new Matrix());
            // Converts -Rotation from degrees to radians.
            float d = (float)(-Rotation * 0.017453292519943295);
            // The horizontal shear is the cotangent of -Rotation. Example: Rotation 45 gives
            // tan(-π/4) = -1, so num = -1. Rotation 0 would give an infinite value, so callers
            // reach this only for non-zero Rotation.
            float num = (float)(1d / Math.Tan(d));
            path.imethod_0().Shear(num, 0F);
            zw.DrawingGroup graphicsPath = new zw.DrawingGroup();
            // The outer translation of -num × TranslateY makes points at y = TranslateY keep their
            // x. Example: num = -1 and TranslateY = 100 move x by +100, which cancels the shear's
            // -100 on that line. Callers pass the box bottom, so the bottom edge stays fixed.
            graphicsPath.SetTransform(new Matrix(1F, 0F, 0F, 1F, -num * TranslateY, 0F));
            graphicsPath.AddChild(path);
            return graphicsPath;
        }
        /// <summary>
        /// Crta jednobojnu pozadinu.
        /// </summary>
        /// <param name="rectangle">Pravougaonik u kojeg se upisuje boja.</param>
        internal void DrawSolidFill(RectangleF rectangle)
        {
            if (Config2.FeatureFlags.atbg(5528))
            {
                xe.BoundedShape bridgeGraphicsPath = null;
                Color color = Color.FromArgb(255, FillColor);
                // After alpha is forced to 255, pure white counts as no fill, so transparent white
                // is skipped as well.
                if (color.R == 255 && color.G == 255 && color.B == 255 || FillColor.IsEmpty) return;
                // The shape is built from the box itself, not the inset rectangle, and extends
                // 0.15 beyond its right and bottom so adjacent fills overlap slightly. The
                // rectangle parameter is used only for the region.
                bridgeGraphicsPath = xe.BoundedShape.CreateRectangle(new RectangleF(BoxLeft, BoxTop, BoxWidth + 0.15F, BoxHeight + 0.15F));
                color = Color.FromArgb(255, FillColor);
                bridgeGraphicsPath.SetBrush(GetBrush(color));
                zw.DrawingGroup graphicsPath = new zw.DrawingGroup();
                graphicsPath.AddChild(bridgeGraphicsPath);
                // Rotated cells with borders take the sheared path into RotatedGroup, just as in
                // DrawGradientFill.
                if (Rotation != 0 && MIsDrawingContours)
                {
                    RotatedGroup.AddChild(ApplyObliqueShear(graphicsPath, BoxLeft, BoxTop + BoxHeight));
                    return;
                }
                // The region clips the oversized shape back to the inset rectangle unless NoClip
                // is set.
                if (NoClip) graphicsPath.SetRegion(null); else graphicsPath.SetRegion(new Geometry5.RectRegion(rectangle));
                ForegroundGroup.AddChild(graphicsPath);
            }
        }
        /// <summary>
        /// Crta srafiranu pozadinu.
        /// </summary>
        /// <param name="rectangle">Pravougaonik u koji se crta.</param>
        internal void DrawHatchFill(RectangleF rectangle)
        {
            if (Config2.FeatureFlags.atbg(5532))
            {
                xe.BoundedShape bridgeGraphicsPath = xe.BoundedShape.CreateRectangle(rectangle);
                // The hatch pattern comes from the style's fill pattern through
                // DrawingHelpers.GetHatchStyle.
                HatchStyle style = Rendering3.DrawingHelpers.GetHatchStyle(Series.GetStyle().FillPattern());
                Color backColor = Color.FromArgb(255, Series.GetStyle().BackgroundColor());
                Color color = Color.FromArgb(255, Series.GetStyle().ForegroundColor());
                if (Series.GetStyle().ForegroundValue.IsAutomatic()) color = Color.White;
                // HatchBrush takes the hatch line colour first, so BackgroundColor() draws the
                // hatch lines and ForegroundColor(), or white when it is automatic, fills the
                // space between them. A new brush is created on every call instead of using the
                // GetBrush cache.
                Brush brush = new HatchBrush(style, backColor, color);
                bridgeGraphicsPath.SetBrush(brush);
                zw.DrawingGroup graphicsPath = new zw.DrawingGroup();
                graphicsPath.AddChild(bridgeGraphicsPath);
                // Rotated cells with borders are sheared into RotatedGroup, and the region step
                // below is skipped.
                if (Rotation != 0 && MIsDrawingContours)
                {
                    RotatedGroup.AddChild(ApplyObliqueShear(graphicsPath, BoxLeft, BoxTop + BoxHeight));
                    return;
                }
                if (NoClip) graphicsPath.SetRegion(null); else graphicsPath.SetRegion(new Geometry5.RectRegion(rectangle));
                ForegroundGroup.AddChild(graphicsPath);
            }
        }
        /// <summary>
        /// Crta pozadinu celije.
        /// </summary>
        internal void DrawBackground()
        {
            // Black printing draws no fill of any kind.
            if (MIsBlackPrinting) return;
            // Insets the box by 0.3 on each side. Example: box (10, 5, 100, 20) gives (10.3, 5.3,
            // 99.4, 19.4).
            RectangleF rect = new RectangleF(BoxLeft + 0.3F, BoxTop + 0.3F, BoxWidth - 0.6F, BoxHeight - 0.6F);
            // Precedence is theme colours first (gradient), then any pattern other than None or
            // Solid (hatch), then a solid fill. Each fill method also checks its own feature flag.
            if (Series.GetStyle().UsesThemeColors())
            {
                DrawGradientFill(rect);
                return;
            }

            if (Series.GetStyle().FillPattern() != bty.BorderStyle2.None && Series.GetStyle().FillPattern() != bty.BorderStyle2.Solid)
            {
                DrawHatchFill(rect);
                return;
            }

            DrawSolidFill(rect);
        }

        internal void ResetBackgroundGroup()
        {
            BackgroundGroup = new zw.DrawingGroup();
        }

        internal void ResetForegroundGroup()
        {
            ForegroundGroup = new zw.DrawingGroup();
        }

        internal void ResetGroups()
        {
            // EdgeMap gets a new table as well, so edges from an earlier cell cannot suppress or
            // replace edges of the next one.
            LineGroup = new zw.DrawingGroup();
            RotatedGroup = new zw.DrawingGroup();
            EdgeMap = new Hashtable();
        }
        /// <summary>
        /// Crtanje linija.
        /// </summary>
        internal void Render(float x, float y)
        {
            // When Config2.FeatureFlags.atbg(5536) is true, nothing is flushed: EdgeMap keeps its
            // entries and MIsDrawingContours stays set.
            if (Config2.FeatureFlags.atbg(5536)) return;
            // Gridlines have to be drawn before the stored segments are flushed, because
            // DrawCellBorders reads EdgeMap to skip edges that cell borders already claimed.
            if (DataSource.SheetObjects().PrintsGridlines()) DrawCellBorders(x, y);
            // Sheared fills and sheared borders are added to LineGroup before the segments from
            // EdgeMap.
            LineGroup.AddChild(RotatedGroup);
            // Hashtable key order is not defined, so the stored segments are not added in any
            // fixed order.
            foreach (object key in EdgeMap.Keys)
            {
                ll.DrawItem item = (ll.DrawItem)EdgeMap[key];
                // Null entries and the shared MPlaceholder are skipped; MPlaceholder only records
                // that an edge was handled.
                if (item != null && !ReferenceEquals(item, MPlaceholder)) LineGroup.AddChild(item);
            }
            // Clearing the flag keeps the next cell's fills and text off the sheared path unless
            // that cell collects borders of its own.
            MIsDrawingContours = false;
            OutputGroup.AddChild(LineGroup);
            // Only the entries are removed; LineGroup and RotatedGroup stay until ResetGroups
            // replaces them.
            EdgeMap.Clear();
        }

        internal void EmitForeground()
        {
            OutputGroup.AddChild(ForegroundGroup);
        }

        internal void EmitBackground()
        {
            OutputGroup.AddChild(BackgroundGroup);
        }
        /// <summary>
        /// Crta ivice za sve celije u opsegu.
        /// </summary>
        internal void DrawDataCells()
        {
            // This method runs only when Config2.FeatureFlags.atbg(5540) is true, which is the
            // opposite of the early-return checks in DrawCellBorders and Render.
            if (!Config2.FeatureFlags.atbg(5540))
            { return; }

            // Diagonals are drawn first, across the whole box, when Series.DiagonalUpBorder or Series.DiagonalDownBorder has a
            // style.
            if (Series.DiagonalUpBorder != null && Series.DiagonalUpBorder.LineStyle != ajs.BorderLineStyle.None || Series.DiagonalDownBorder != null && Series.DiagonalDownBorder.LineStyle != ajs.BorderLineStyle.None)
            {
                // The diagonal styles are read from Series.GetStyle().Borders() and drawn once for
                // the whole box, starting at the Series row and column.
                CollectDiagonalEdges(Series.GetStyle().Borders());
                DrawEdges(SegmentStyles, Series.GetRow(), Series.GetColumn(), BoxLeft, BoxTop, BoxWidth, BoxHeight);
            }

            int firstColumn;

            // With a negative Series.SpanDirection the span is counted leftward from Series.method_24(),
            // clamped at column 0. Example: method_24 = 5 and method_27 = 3 give first column 3.
            if (Series.SpanDirection < 0)
            {
                // The span is counted leftward and clamped at column 0. Example: column 1 with a
                // span of 4 gives -2, which becomes 0.
                firstColumn = Series.GetColumn() - (Series.GetColumnSpan() - 1);
                if (firstColumn < 0) firstColumn = 0;
            }
            else firstColumn = Series.GetColumn();

            // This initial BorderSet is replaced for every cell inside the loop.
            App.Borders.BorderSet borders = new App.Borders.BorderSet(new Formatting3.CellStyle(DataSource.GetPageSetup()));

            // hiddenColumns and hiddenRows count zero-sized columns and rows seen so far. Each one
            // extends its loop bound by one, so the span still covers the requested number of
            // visible cells.
            int hiddenColumns = 0;

            int hiddenRows = 0;

            int key = 0;

            float top = BoxTop;

            // The bound is re-evaluated on every pass, so a hidden row found during the loop adds
            // one more pass.
            for (int i = Series.GetRow(); i < Series.GetRow() + Series.GetRowSpan() + hiddenRows; i++)
            {
                float rowHeight = (float)(DataSource.GetColumnWidthInInchesOf(i) * Scales[1] * 72d);

                // A zero-height row still runs through the inner loop, but it moves top by 0.
                if (rowHeight == 0f) hiddenRows++;

                float left = BoxLeft;

                hiddenColumns = 0;

                // Example: a span of 3 from column 2 with column 3 hidden raises hiddenColumns to
                // 1 at j = 3, so the bound becomes 6 and j runs from 2 to 5.
                for (int j = firstColumn; j < firstColumn + Series.GetColumnSpan() + hiddenColumns; j++)
                {
                    // Column indices above 16383 end the row.
                    if (j > 16383)
                    {
                        break;
                    }

                    float cubeWidth = (float)(DataSource.GetColumnWidthRatio(j) * Scales[0] * 72d);

                    if (cubeWidth == 0f) hiddenColumns++;

                    // Each cell starts from a BorderSet built from the page setup and then copies
                    // the cell's own borders when it has any.
                    Formatting3.CellStyle cellStyle = DataSource.CreateBorderInfo(i, j);
                    borders = new App.Borders.BorderSet(new Formatting3.CellStyle(DataSource.GetPageSetup()));

                    if (cellStyle != null) borders.CopyFrom(cellStyle.Borders());

                    // For a single cell, or when Series.IsMerged() is true, each non-None side of
                    // Series.method_7().Borders() replaces the cell's own side in style and color.
                    if (Series.GetStyle() != null && Series.GetStyle().Borders() != null && (Series.GetColumnSpan() == 1 && Series.GetRowSpan() == 1 || Series.IsMerged()))
                    {
                        if (Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Left).LineStyle != ajs.BorderLineStyle.None)
                        {
                            borders.GetSlot(atl.BorderEdge.Left).LineStyle = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Left).LineStyle;
                            borders.GetSlot(atl.BorderEdge.Left).Color = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Left).Color;
                        }
                        if (Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Top).LineStyle != ajs.BorderLineStyle.None)
                        {
                            borders.GetSlot(atl.BorderEdge.Top).LineStyle = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Top).LineStyle;
                            borders.GetSlot(atl.BorderEdge.Top).Color = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Top).Color;
                        }
                        if (Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Right).LineStyle != ajs.BorderLineStyle.None)
                        {
                            borders.GetSlot(atl.BorderEdge.Right).LineStyle = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Right).LineStyle;
                            borders.GetSlot(atl.BorderEdge.Right).Color = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Right).Color;
                        }
                        if (Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Bottom).LineStyle != ajs.BorderLineStyle.None)
                        {
                            borders.GetSlot(atl.BorderEdge.Bottom).LineStyle = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Bottom).LineStyle;
                            borders.GetSlot(atl.BorderEdge.Bottom).Color = Series.GetStyle().Borders().GetSlot(atl.BorderEdge.Bottom).Color;
                        }
                    }

                    // Inside a multi-column span, every internal vertical edge gets MPlaceholder,
                    // which stops gridlines there, and its side style is set to None so no border
                    // is drawn on it.
                    if (Series.GetColumnSpan() > 1)
                    {
                        if (j != firstColumn)
                        {
                            // Left edge of a column that is not the first in the span.
                            key = (i << 11) + (j << 1) + 1;

                            if (!EdgeMap.Contains(key))
                                EdgeMap[key] = MPlaceholder;
                            borders.GetSlot(atl.BorderEdge.Left).LineStyle = ajs.BorderLineStyle.None;
                        }
                        // The last column is compared using the hidden count seen so far, so the
                        // final extended column keeps its right border.
                        if (j != firstColumn + Series.GetColumnSpan() - 1 + hiddenColumns)
                        {
                            key = (i << 11) + ((j + 1) << 1) + 1;

                            if (!EdgeMap.Contains(key))
                                EdgeMap[key] = MPlaceholder;
                            borders.GetSlot(atl.BorderEdge.Right).LineStyle = ajs.BorderLineStyle.None;
                        }
                    }

                    // Multi-row spans treat internal horizontal edges the same way: MPlaceholder
                    // plus a None style.
                    if (Series.GetRowSpan() > 1)
                    {
                        if (i != Series.GetRow())
                        {
                            key = (i << 11) + (j << 1);

                            if (!EdgeMap.Contains(key))
                                EdgeMap[key] = MPlaceholder;
                            borders.GetSlot(atl.BorderEdge.Top).LineStyle = ajs.BorderLineStyle.None;
                        }

                        if (i != Series.GetRow() + Series.GetRowSpan() - 1 + hiddenRows)
                        {
                            key = ((i + 1) << 11) + (j << 1);

                            if (!EdgeMap.Contains(key))
                                EdgeMap[key] = MPlaceholder;
                            borders.GetSlot(atl.BorderEdge.Bottom).LineStyle = ajs.BorderLineStyle.None;
                        }
                    }

                    // Rebuilds SegmentStyles from the adjusted borders; DrawEdges then draws or
                    // stores one segment per filled slot.
                    CollectCellEdges(borders);

                    // When the box is obliquely rotated and has text runs, the segments go into
                    // RotatedGroup; otherwise they are stored in EdgeMap until Render.
                    DrawEdges(SegmentStyles, i, j, left, top, cubeWidth, rowHeight);

                    // left is not reset for the next row within this method.
                    left += cubeWidth;
                }

                top += rowHeight;

                // With a single-row span the method stops after the first row, even if that row
                // was hidden and had raised the loop bound.
                if (Series.GetRowSpan() == 1) return;
            }

        }
        /// <summary>
        /// Upisuje stil ivice u listu stilova.
        /// </summary>
        /// <param name="pp">Ivica.</param>
        /// <param name="br">Indeks ivice.</param>
        private void AddEdgeStyle(Borders.BorderEdge pp, int br)
        {
            // When Config2.FeatureFlags.atbg(5544) is true, the slot keeps its previous value,
            // which is null after a fresh Collect call.
            if (Config2.FeatureFlags.atbg(5544)) return;
            // Width factor per style: 0.5 for Thin, Dashed, Dotted, Hair, DashDot and DashDotDot,
            // 2 for Thick, 0.667 for Double, and 1 for every other style, Medium included.
            float num = 1F;
            switch (pp.LineStyle)
            {
                case ajs.BorderLineStyle.Thin: num *= 0.5F; break;
                case ajs.BorderLineStyle.Dashed: num *= 0.5F; break;
                case ajs.BorderLineStyle.Dotted: num *= 0.5F; break;
                case ajs.BorderLineStyle.Thick: num *= 2F; break;
                case ajs.BorderLineStyle.Double: num *= 0.667F; break;
                case ajs.BorderLineStyle.Hair: num *= 0.5F; break;
                case ajs.BorderLineStyle.DashDot: num *= 0.5F; break;
                case ajs.BorderLineStyle.DashDotDot: num *= 0.5F; break;
                case ajs.BorderLineStyle.MediumDashDotDot: break;
                case ajs.BorderLineStyle.SlantedDashDot: break;
            }
            int num2 = br;
            ArrayList arrayList = new ArrayList(3);
            // The final width is the factor times Scales[0]. Example: Thick with Scales[0] = 0.75
            // gives 2 × 0.75 = 1.5.
            arrayList.Add((float)(num * Scales[0]));
            Color color = Color.FromArgb(255, pp.Color);
            arrayList.Add(color);
            arrayList.Add(pp.LineStyle);
            // Overwrites the slot with index br in the current SegmentStyles, so SegmentStyles
            // must already have at least br + 1 entries.
            SegmentStyles[num2] = arrayList;
        }
        /// <summary>
        /// Sakuplja stilove ivica celije.
        /// </summary>
        /// <param name="btx">Ivice celije.</param>
        /// <returns>Lista stilova.</returns>
        private ArrayList CollectCellEdges(App.Borders.BorderSet btx)
        {
            if (!Config2.FeatureFlags.atbg(5548))
            {
                // Starts from six null slots, so a side without a style is skipped later by
                // DrawEdge.
                SegmentStyles = new ArrayList(6);

                for (int i = 0; i < 6; i++) SegmentStyles.Add(null);

                // Top and bottom are filled here only if their style is not None, and each filled
                // side sets MIsDrawingContours.
                if (btx.GetSlot(atl.BorderEdge.Top).LineStyle != ajs.BorderLineStyle.None)
                {
                    MIsDrawingContours = true;
                    AddEdgeStyle(btx.GetSlot(atl.BorderEdge.Top), 1);
                }

                if (btx.GetSlot(atl.BorderEdge.Bottom).LineStyle != ajs.BorderLineStyle.None)
                {
                    MIsDrawingContours = true; AddEdgeStyle(btx.GetSlot(atl.BorderEdge.Bottom), 3);
                }
            }
            else
            {
                // When Config2.FeatureFlags.atbg(5548) is true, the top slot stays empty and the
                // bottom slot is filled even for a None style.
                MIsDrawingContours = true; AddEdgeStyle(btx.GetSlot(atl.BorderEdge.Bottom), 3);
            }

            // Left and right are handled the same way in both branches.
            if (btx.GetSlot(atl.BorderEdge.Left).LineStyle != ajs.BorderLineStyle.None)
            {
                MIsDrawingContours = true; AddEdgeStyle(btx.GetSlot(atl.BorderEdge.Left), 0);
            }

            if (btx.GetSlot(atl.BorderEdge.Right).LineStyle != ajs.BorderLineStyle.None)
            {
                MIsDrawingContours = true; AddEdgeStyle(btx.GetSlot(atl.BorderEdge.Right), 2);
            }
            // The same list is stored in SegmentStyles and returned, and DrawDataCells reads it
            // through SegmentStyles.
            return SegmentStyles;
        }

        /// <summary>
        /// Sakuplja stilove dijagonalnih ivica.
        /// </summary>
        /// <param name="btx">Ivice celije.</param>
        /// <returns>Lista stilova.</returns>
        private ArrayList CollectDiagonalEdges(App.Borders.BorderSet btx)
        {
            // A fresh six-slot list is used, and only slots 4 and 5 can be filled here.
            SegmentStyles = new ArrayList(6);

            for (int i = 0; i < 6; i++) SegmentStyles.Add(null);

            // Diagonal up goes to slot 4 and diagonal down to slot 5; DrawEdge draws them
            // bottom-left to top-right and top-left to bottom-right.
            if (btx.GetSlot(atl.BorderEdge.DiagonalUp).LineStyle != ajs.BorderLineStyle.None)
            {
                MIsDrawingContours = true;
                AddEdgeStyle(btx.GetSlot(atl.BorderEdge.DiagonalUp), 4);
            }

            if (btx.GetSlot(atl.BorderEdge.DiagonalDown).LineStyle != ajs.BorderLineStyle.None)
            {
                MIsDrawingContours = true;
                AddEdgeStyle(btx.GetSlot(atl.BorderEdge.DiagonalDown), 5);
            }

            // DrawDataCells reads the same list through SegmentStyles.
            return SegmentStyles;

        }

        /// <summary>
        /// Crta jednu ivicu celije.
        /// </summary>
        /// <param name="group">Grupa u koju se crta.</param>
        /// <param name="side">Strana celije.</param>
        /// <param name="pp">Stil ivice.</param>
        /// <param name="immediate">Da li se ivica odmah dodaje u grupu.</param>
        private void DrawEdge(zw.DrawingGroup group, int side, ArrayList pp, int row, int column, float x, float y, float width, float height, bool immediate)
        {
            // When Config2.FeatureFlags.atbg(5552) is true, nothing is drawn and EdgeMap is left
            // unchanged.
            if (Config2.FeatureFlags.atbg(5552)) return;

            // Empty slots are skipped, so nothing is drawn or recorded for that side.
            if (pp == null) return;

            // The slot holds width at index 0, colour at index 1 and line style at index 2, in the
            // order AddEdgeStyle writes them.
            Color color = (Color)pp[1];


            float lineWidth = (float)pp[0];

            // Black printing replaces every border colour, gridlines included.
            if (MIsBlackPrinting) color = Color.Black;

            Pens.PenSettings pen = new Pens.PenSettings(color, lineWidth);

            // A miter limit of 1 keeps joins between adjacent strokes from sticking out as long
            // points.
            pen.MiterLimit = 1F;

            // Dash lengths scale with the line width: a dash is 5 widths and each gap or dot is 2
            // widths. Example: width 0.5 gives dash 2.5 and gap 1.
            float coef = lineWidth * 5;

            float space = lineWidth * 2;

            float space2 = lineWidth * 2;


            switch ((ajs.BorderLineStyle)pp[2])
            {
                case ajs.BorderLineStyle.Dashed:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[] { coef, space2 });

                    // Each offset is x modulo the full pattern length, so the dash phase depends
                    // only on where the segment starts on the page. Example: pattern {2.5, 1} at x
                    // = 10 gives 10 % 3.5 = 3.
                    pen.DashOffset = x % (coef + space2);

                    // Square line caps with flat dash caps.
                    pen.SetCaps(LineCap.Square, LineCap.Square, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.Dotted:

                    // Dotted ends up Custom with a {2w, 2w} pattern; the Solid value set first is
                    // replaced.
                    pen.DashStyle = DashStyle.Solid;

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
					{
						space,
						space2
					});

                    pen.DashOffset = x % (space + space2);

                    break;

                case ajs.BorderLineStyle.Thin:

                case ajs.BorderLineStyle.Medium:

                case ajs.BorderLineStyle.Thick:

                    // Thin, Medium and Thick draw as solid lines with flat caps.
                    pen.DashStyle = DashStyle.Solid;

                    pen.SetCaps(LineCap.Flat, LineCap.Flat, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.Double:

                    // Double is also solid here; the two outer lines and the middle line are built
                    // in the block further down.
                    pen.DashStyle = DashStyle.Solid;

                    pen.SetCaps(LineCap.Flat, LineCap.Flat, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.Hair:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
					{
							space,
							space2
					});

                    pen.DashOffset = x % (space + space2);

                    break;

                case ajs.BorderLineStyle.MediumDashed:
                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[] { coef, space2 });

                    pen.DashOffset = x % (coef + space2);

                    pen.SetCaps(LineCap.Square, LineCap.Square, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.DashDot:

                    pen.DashStyle = DashStyle.Custom;

                    // DashDot gets no dash offset and no caps, unlike MediumDashDot below.
                    pen.SetDashPattern(new float[]
					{
						coef,
						space2,
						space,
						space2
					});

                    break;

                case ajs.BorderLineStyle.MediumDashDot:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
					{
						coef,
						space2,
						space,
						space2
					});

                    // The offset uses the full four-part period, dash + gap + dot + gap.
                    pen.DashOffset = x % (coef + space2 + space + space2);

                    pen.SetCaps(LineCap.Square, LineCap.Square, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.DashDotDot:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
						{
							coef,
							space2,
							space,
							space2 ,
							space,
							space2
						});

                    pen.DashOffset = x % (coef + space2 + space + space2 + space + space2);

                    break;

                case ajs.BorderLineStyle.MediumDashDotDot:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
						{
							coef,
							space2,
							space,
							space2 ,
							space,
							space2
						});

                    pen.DashOffset = x % (coef + space2 + space + space2 + space + space2);

                    pen.SetCaps(LineCap.Square, LineCap.Square, DashCap.Flat);

                    break;

                case ajs.BorderLineStyle.SlantedDashDot:

                    pen.DashStyle = DashStyle.Custom;

                    pen.SetDashPattern(new float[]
						{
							coef,
							space2,
							space,
							space2
						});

                    pen.DashOffset = x % (coef + space2 + space + space2);

                    pen.SetCaps(LineCap.Square, LineCap.Square, DashCap.Flat);

                    break;
            }

            // lineWidth2 is how far each outer line of a Double border sits from the edge; it
            // equals the stroke width.
            float lineWidth2 = lineWidth;

            int expandor = 0;

            // Double borders are built from two outer strokes at ±lineWidth from the edge plus a
            // white stroke on the edge itself that covers the space between them. Sides 4 and 5
            // have no case here.
            if ((ajs.BorderLineStyle)pp[2] == ajs.BorderLineStyle.Double)
            {
                float primaryStart = 0F;
                float primaryEnd = 0F;
                float secondaryStart = 0F;
                float secondaryEnd = 0F;
                float cornerStart = 0F;
                float cornerEnd = 0F;
                int endColumn, endRow;
                xe.BoundedShape p0 = new xe.BoundedShape();
                xe.BoundedShape p1 = new xe.BoundedShape();
                xe.BoundedShape p2 = new xe.BoundedShape();
                zw.DrawingGroup perPoint = new zw.DrawingGroup();

                lineWidth2 = lineWidth;

                switch (side)
                {
                    case 0:

                        // Keys use the same scheme as DrawCellBorders, so a Double border recorded
                        // here also suppresses the gridline for that edge.
                        expandor = (row << 11) + (column << 1) + 1;

                        // An immediate call records the edge as handled and adds the group
                        // directly. A deferred call stores the group only if no other cell has
                        // claimed the edge, so the first cell to record it wins.
                        if (immediate) EdgeMap[expandor] = MPlaceholder;
                        else if (!EdgeMap.Contains(expandor))
                            EdgeMap[expandor] = perPoint;

                        // The start and end offsets that shorten the lines come from
                        // Tiling.AutoTileResolver, using this cell and its neighbour across the
                        // edge, and are scaled by the axis that runs along the edge (Scales[1] for
                        // vertical sides, Scales[0] for horizontal ones).
                        primaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, row, column, row, column - 1, atl.BorderEdge.Top) * (float)Scales[1];

                        primaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, row, column, row, column - 1, atl.BorderEdge.Bottom) * (float)Scales[1];

                        secondaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, row, column, row, column - 1, atl.BorderEdge.Top) * (float)Scales[1];

                        secondaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, row, column, row, column - 1, atl.BorderEdge.Bottom) * (float)Scales[1];

                        cornerStart = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, row, column, row, column - 1, atl.BorderEdge.Top, row - 1, column, atl.BorderEdge.Left) * (float)Scales[1];

                        cornerEnd = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, row, column, row, column - 1, atl.BorderEdge.Bottom, row + Series.GetRowSpan(), column, atl.BorderEdge.Left) * (float)Scales[1];

                        // On the left side, the outer line (x - w) uses the secondary offsets, the
                        // inner line (x + w) uses the primary offsets, and the middle line uses
                        // the corner offsets.
                        p0 = xe.BoundedShape.CreateLine(new PointF(x - lineWidth2, y + secondaryStart), new PointF(x - lineWidth2, y + height - secondaryEnd));

                        p1 = xe.BoundedShape.CreateLine(new PointF(x + lineWidth2, y + primaryStart), new PointF(x + lineWidth2, y + height - primaryEnd));

                        p2 = xe.BoundedShape.CreateLine(new PointF(x, y + cornerStart), new PointF(x, y + height - cornerEnd));

                        break;
                    case 1:

                        expandor = (row << 11) + (column << 1);

                        if (immediate) EdgeMap[expandor] = MPlaceholder;
                        else if (!EdgeMap.Contains(expandor))
                            EdgeMap[expandor] = perPoint;

                        primaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, row, column, row - 1, column, atl.BorderEdge.Left) * (float)Scales[0];

                        primaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, row, column, row - 1, column, atl.BorderEdge.Right) * (float)Scales[0];

                        secondaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, row, column, row - 1, column, atl.BorderEdge.Left) * (float)Scales[0];

                        secondaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, row, column, row - 1, column, atl.BorderEdge.Right) * (float)Scales[0];

                        cornerStart = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, row, column, row - 1, column, atl.BorderEdge.Left, row, column - 1, atl.BorderEdge.Top) * (float)Scales[0];

                        cornerEnd = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, row, column, row - 1, column, atl.BorderEdge.Right, row, column + Series.GetColumnSpan(), atl.BorderEdge.Top) * (float)Scales[0];

                        p0 = xe.BoundedShape.CreateLine(new PointF(x + primaryStart, y + lineWidth2), new PointF(x + width - primaryEnd, y + lineWidth2));

                        p1 = xe.BoundedShape.CreateLine(new PointF(x + secondaryStart, y - lineWidth2), new PointF(x + width - secondaryEnd, y - lineWidth2));

                        p2 = xe.BoundedShape.CreateLine(new PointF(x + cornerStart, y), new PointF(x + width - cornerEnd, y));

                        break;
                    case 2:

                        expandor = (row << 11) + ((column + 1) << 1) + 1;

                        if (immediate) EdgeMap[expandor] = MPlaceholder;
                        else if (!EdgeMap.Contains(expandor))
                            EdgeMap[expandor] = perPoint;

                        // The right and bottom sides resolve their offsets against the last cell
                        // of the Series span instead of the passed row and column.
                        endColumn = Series.GetColumnSpan() == 1 ? column : column + Series.GetColumnSpan() - 1;

                        endRow = Series.GetRowSpan() == 1 ? row : row + Series.GetRowSpan() - 1;

                        primaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Top) * (float)Scales[1];

                        primaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Bottom) * (float)Scales[1];

                        secondaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Top) * (float)Scales[1];

                        secondaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Bottom) * (float)Scales[1];

                        cornerStart = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Top, endRow - 1, endColumn, atl.BorderEdge.Right) * (float)Scales[1];

                        cornerEnd = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, endRow, endColumn, endRow, endColumn + 1, atl.BorderEdge.Bottom, endRow + 1, endColumn, atl.BorderEdge.Right) * (float)Scales[1];

                        // Same arrangement as the left side, moved to x + width.
                        p0 = xe.BoundedShape.CreateLine(new PointF(x - lineWidth2 + width, y + secondaryStart), new PointF(x - lineWidth2 + width, y + height - secondaryEnd));

                        p1 = xe.BoundedShape.CreateLine(new PointF(x + lineWidth2 + width, y + primaryStart), new PointF(x + lineWidth2 + width, y + height - primaryEnd));

                        p2 = xe.BoundedShape.CreateLine(new PointF(x + width, y + cornerStart), new PointF(x + width, y + height - cornerEnd));

                        break;
                    case 3:
                        expandor = ((row + 1) << 11) + (column << 1);

                        if (immediate) EdgeMap[expandor] = MPlaceholder;
                        else if (!EdgeMap.Contains(expandor))
                            EdgeMap[expandor] = perPoint;

                        endColumn = Series.GetColumnSpan() == 1 ? column : column + Series.GetColumnSpan() - 1;

                        endRow = Series.GetRowSpan() == 1 ? row : row + Series.GetRowSpan() - 1;

                        primaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Left) * (float)Scales[0];

                        primaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightPrimary(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Right) * (float)Scales[0];

                        secondaryStart = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Left) * (float)Scales[0];

                        secondaryEnd = Tiling.AutoTileResolver.ResolveEdgeWeightSecondary(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Right) * (float)Scales[0];

                        cornerStart = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Left, endRow, endColumn - 1, atl.BorderEdge.Bottom) * (float)Scales[0];

                        cornerEnd = Tiling.AutoTileResolver.ResolveCornerWeight(DataSource, endRow, endColumn, endRow + 1, endColumn, atl.BorderEdge.Right, endRow, endColumn + Series.GetColumnSpan(), atl.BorderEdge.Bottom) * (float)Scales[0];

                        p0 = xe.BoundedShape.CreateLine(new PointF(x + primaryStart, y + height - lineWidth2), new PointF(x + width - primaryEnd, y + height - lineWidth2));

                        p1 = xe.BoundedShape.CreateLine(new PointF(x + secondaryStart, y + height + lineWidth2), new PointF(x + width - secondaryEnd, y + height + lineWidth2));

                        p2 = xe.BoundedShape.CreateLine(new PointF(x + cornerStart, y + height), new PointF(x + width - cornerEnd, y + height));

                        break;
                }
                // Both outer lines share the border pen.
                p0.outlinePen = pen;

                p1.outlinePen = pen;

                // The middle line uses a white pen of the same width with flat caps, and it
                // ignores MIsBlackPrinting.
                Pens.PenSettings myPen = new Pens.PenSettings(Color.White, lineWidth);

                myPen.SetCaps(LineCap.Flat, LineCap.Flat, DashCap.Flat);

                p2.outlinePen = myPen;

                perPoint.AddChild(p0);
                perPoint.AddChild(p1);
                perPoint.AddChild(p2);

                // A deferred Double edge stays only in EdgeMap, and Render adds it to LineGroup
                // later.
                if (!immediate)
                {
                    return;
                }

                group.AddChild(perPoint);
                return;
            }

            // Single-line styles produce one LineSegment. startTrim and endTrim are 0, so the
            // segment spans the full cell side.
            Lines2.LineSegment pos = null;

            float startTrim = 0F;
            float endTrim = 0F;

            switch (side)
            {
                case 0:
                    expandor = (row << 11) + (column << 1) + 1;

                    // The coordinate that stays constant along the edge is rounded to 3 decimals,
                    // so the same edge computed from neighbouring cells lands on the same line.
                    pos = new Lines2.LineSegment(new PointF((float)Math.Round(x, 3), y + startTrim), new PointF((float)Math.Round(x, 3), y + height - endTrim));

                    // For the left side only, DataSource.Sheet().Bit6Set() lets this deferred
                    // segment replace one already stored for the same edge.
                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else if (!EdgeMap.Contains(expandor) || DataSource.Sheet().Bit6Set()) EdgeMap[expandor] = pos;
                   
                    break;
                case 1:
                    expandor = (row << 11) + (column << 1);

                    pos = new Lines2.LineSegment(new PointF(x + startTrim, (float)Math.Round(y, 3)), new PointF(x + width - endTrim, (float)Math.Round(y, 3)));
                 
                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else if (!EdgeMap.Contains(expandor)) EdgeMap[expandor] = pos;
                   
                    break;
                case 2:
                    expandor = (row << 11) + ((column + 1) << 1) + 1;

                    pos = new Lines2.LineSegment(new PointF((float)Math.Round(x + width, 3), y + startTrim), new PointF((float)Math.Round(x + width, 3), y + height - endTrim));

                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else if (!EdgeMap.Contains(expandor)) EdgeMap[expandor] = pos;
                   
                    break;
                case 3:
                    expandor = ((row + 1) << 11) + (column << 1);

                    pos = new Lines2.LineSegment(new PointF(x + startTrim, (float)Math.Round(y + height, 3)), new PointF(x + width - endTrim, (float)Math.Round(y + height, 3)));

                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else if (!EdgeMap.Contains(expandor)) EdgeMap[expandor] = pos;
                   
                    break;
                case 4:
                    // Diagonal keys are negated, so for non-negative rows they never match a side
                    // key.
                    expandor = -(((row + 1) << 11) + (column << 1));

                    // Diagonal up runs from the bottom-left to the top-right of the given box.
                    pos = new Lines2.LineSegment(new PointF(x, y + height), new PointF(x + width, y));

                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else EdgeMap[expandor] = pos;
                    
                    break;
                case 5:
                    expandor = -(((row + 1) << 11) + (column << 1) + 1);

                    // Diagonal down runs from the top-left to the bottom-right.
                    pos = new Lines2.LineSegment(new PointF(x, y), new PointF(x + width, y + height));

                    if (immediate) EdgeMap[expandor] = MPlaceholder;
                    else EdgeMap[expandor] = pos;
                   
                    break;
            }

            // A side value outside 0 to 5 leaves pos null, and nothing is drawn or stored.
            if (pos != null)
            {
                pos.Stroke = pen;
                // A deferred segment is not added to any group here; Render adds it from EdgeMap.
                if (immediate) group.AddChild(pos);
            }
        }

        /// <summary>
        /// Crta sve ivice celije.
        /// </summary>
        /// <param name="pp">Lista stilova ivica.</param>
        /// <param name="v1">Red celije.</param>
        /// <param name="v2">Kolona celije.</param>
        private void DrawEdges(ArrayList pp, int v1, int v2, float x, float y, float width, float height)
        {
            if (Config2.FeatureFlags.atbg(5556)) return;

            // hhh becomes the slot index, so list position 0 is drawn as the left side, 1 as the
            // top and so on up to the diagonals.
            int hhh = -1;

            if (pp != null)
            {
                // Boxes rotated by an angle other than 0 or ±90 that have text runs are drawn
                // sheared. Because DrawCustomRenderers can clear the runs, that call can switch
                // boxes back to the plain path.
                if (Rotation != 0 && Rotation != 90 && Rotation != -90 && Series.GetRuns() != null && Series.GetRuns().Count != 0)
                {
                    zw.DrawingGroup graphicsPath11 = new zw.DrawingGroup();
                    float num11 = (float)(-Rotation * 0.017453292519943295);
                    // The shear value is the cotangent of -Rotation, the same value
                    // ApplyObliqueShear uses.
                    float num2 = (float)(1d / Math.Tan(num11));
                    graphicsPath11.SetTransform(new Matrix());
                    graphicsPath11.imethod_0().Shear(num2, 0F);
                    // Edges are drawn immediately at the local origin (0, 0), and each one records
                    // MPlaceholder in EdgeMap, so Render does not add them a second time.
                    foreach (ArrayList item in pp)
                    {
                        hhh++;
                        DrawEdge(graphicsPath11, hhh, item, v1, v2, 0, 0, width, height, true);
                    }
                    zw.DrawingGroup graphicsPath2 = new zw.DrawingGroup();
                    graphicsPath2.AddChild(graphicsPath11);
                    // The translation height × cot(Rotation) cancels the shear on the line y =
                    // height, so the box's bottom edge stays at x while its top slides sideways.
                    // Example: Rotation 45 and height 20 give a shear of -1 and an extra +20 in x.
                    graphicsPath2.SetTransform(new Matrix(1F, 0F, 0F, 1F, x + height / (float)Math.Tan(Rotation / 180 * 3.141592653589793), y));
                    RotatedGroup.AddChild(graphicsPath2);
                    return;
                }
                // The plain path only stores the edges, deferred until Render.
                foreach (ArrayList item2 in pp)
                {
                    hhh++;
                    DrawEdge(LineGroup, hhh, item2, v1, v2, x, y, width, height, false);
                }
            }
        }

        /// <summary>
        /// Dimenzionise pravougaonik teksta.
        /// </summary>
        private void DefineRect()
        {
            // This method runs only when Config2.FeatureFlags.atbg(5560) is true; otherwise
            // TextBounds keeps its previous value.
            if (Config2.FeatureFlags.atbg(5560))
            {
                float height = 0F;
                float width = 0F;
                float dz = 0F;
                float dz2 = 0F;
                FitScale = 1F;
                // The layout's margin is used as the text height and its lineWidth as the text
                // width.
                height = MLayout.margin;
                width = MLayout.lineWidth;

                // ShrinkToFit scales both dimensions by one factor when either one overflows.
                // Example: box 40 × 10 with text 60 × 8 gives min(38/60, 10/8) ≈ 0.633.
                if (Series.GetStyle().ShrinkToFit()) if (width > BoxWidth || height > BoxHeight)
                    {
                        FitScale = ObtainMinScale(BoxWidth, BoxHeight, width, height);
                        width *= FitScale;
                        height *= FitScale;
                    }

                // Text as tall as the box or taller is pinned to the box top whatever the vertical
                // alignment. Otherwise Top and Bottom keep a 1-unit gap and any other value
                // centres the text.
                if (BoxHeight <= height) dz = BoxTop; else
                {
                    switch (VerticalAlignment)
                    {
                        case rv.LineStyle.Top:
                            dz = BoxTop + 1F;
                            break;
                        case rv.LineStyle.Bottom:
                            dz = BoxTop + BoxHeight - height - 1F;
                            break;
                        default:
                            dz = BoxTop + (BoxHeight - height) * 0.5F;
                            break;
                    }
                }

                // The General alignment is replaced with the Series alignment and stays replaced
                // in the field for later callers.
                if (HorizontalAlignment == rv.LineStyle.General) HorizontalAlignment = Series.GetHorizontalAlignment();
                // Centred text that is wider than the box and rotated starts at the left edge plus
                // 1 instead of being centred.
                if (BoxWidth < width && (HorizontalAlignment == rv.LineStyle.Center || HorizontalAlignment == rv.LineStyle.CenterAcross) && Rotation != 0)
                {
                    dz2 = BoxLeft + 1F;
                }
                else
                {
                    // Example: a box 50 wide with text 30 wide, centred, gives x = BoxLeft + 10.
                    // An alignment not listed below leaves x at 0.
                    switch (HorizontalAlignment)
                    {
                        case rv.LineStyle.Center:
                        case rv.LineStyle.CenterAcross:
                            dz2 = BoxLeft + (BoxWidth - width) * 0.5F;
                            break;
                        case rv.LineStyle.Justify:
                        case rv.LineStyle.Left:
                            dz2 = BoxLeft + 1F;
                            break;
                        case rv.LineStyle.Right:
                            dz2 = BoxLeft + (BoxWidth - width - 1F);
                            break;
                    }
                }
                // TextBounds sits in page coordinates, and its size already includes FitScale.
                TextBounds = new RectangleF(dz2, dz, width, height);
            }
        }
        /// <summary>
        /// Odredjuje skalu kada sadrzaj prelazi granice celije.
        /// </summary>
        /// <param name="width">Sirina celije.</param>
        /// <param name="height">Visina celije.</param>
        /// <returns>Skala koju treba primeniti.</returns>
        private float ObtainMinScale(float width, float height, float originalwidth, float originalheight)
        {
            // The width gets a 2-unit margin with a floor of 1, and the height has no margin. The
            // smaller ratio is returned so both dimensions fit.
            return Math.Min(Math.Max(width - 2, 1) / originalwidth, height / originalheight);
        }
        /// <summary>
        /// Translira tekst prema poravnanju i rotaciji.
        /// </summary>
        /// <param name="path">Put koji se transformise.</param>
        public void ApplyTextTransform(zw.DrawingGroup path)
        {
            // When Config2.FeatureFlags.atbg(5564) is true, the earlier transform of the path is
            // left as it was.
            if (Config2.FeatureFlags.atbg(5564)) return;
            float num = 0F;
            float num2 = 0F;
            // Rotation converted from degrees to radians.
            double num4 = Rotation / 180 * 3.141592653589793;
            // The transform is cleared first, so unrotated text leaves this outer path with no
            // transform and relies only on the placement from ApplyRotationTransform.
            path.SetTransform(null);
            // Only a Rotation within the smallest float magnitude of zero counts as unrotated.
            if (!(Rotation < -1E-45F) && !(Rotation > float.Epsilon)) return;
            // shift is the horizontal room the rotated text height takes up. It is height / sin
            // when the box has borders and height × sin otherwise, and it is negative for negative
            // angles.
            float shift = MIsDrawingContours ? TextBounds.Height / (float)Math.Sin(num4) : TextBounds.Height * (float)Math.Sin(num4);
            // For negative angles the origin is placed from the box left and the projected width,
            // and the vertical position uses sin(-angle), which is positive there.
            if (Rotation < -1E-45F)
            {
                switch (HorizontalAlignment)
                {
                    case rv.LineStyle.Center:
                    case rv.LineStyle.CenterAcross:
                        num = BoxLeft + (BoxWidth + shift - TextBounds.Width * (float)Math.Cos(num4)) / 2F;
                        break;
                    case rv.LineStyle.Justify:
                    case rv.LineStyle.Left:
                        num = BoxLeft;
                        break;
                    case rv.LineStyle.Right:
                        num = BoxLeft + BoxWidth + shift - TextBounds.Width * (float)Math.Cos(num4);
                        break;
                }
                switch (VerticalAlignment)
                {
                    case rv.LineStyle.Top:
                        num2 = BoxTop + TextBounds.Height * (float)Math.Cos(num4);
                        break;
                    case rv.LineStyle.Bottom:
                        num2 = BoxTop + BoxHeight - TextBounds.Height * (float)Math.Cos(num4) - TextBounds.Width * (float)Math.Sin(-num4);
                        break;
                    case rv.LineStyle.Center:
                        num2 = BoxTop + (BoxHeight - TextBounds.Width * (float)Math.Sin(-num4)) / 2F;
                        break;
                    default:
                        num2 = BoxTop + TextBounds.Height * (float)Math.Cos(num4);
                        break;
                }
            }
            else
            {
                // Example for positive angles: Rotation 90, Left and Top alignment, no borders.
                // Then shift = H, x = BoxLeft + H and y = BoxTop + W, so the text's origin ends up
                // at the lower left of its rotated extent.
                switch (HorizontalAlignment)
                {
                    case rv.LineStyle.Center:
                    case rv.LineStyle.CenterAcross:
                        num = BoxLeft + (BoxWidth - TextBounds.Width * (float)Math.Cos(num4) + shift) / 2F;
                        break;
                    case rv.LineStyle.Justify:
                    case rv.LineStyle.Left:
                        num = BoxLeft + shift;
                        break;
                    case rv.LineStyle.Right:
                        num = BoxLeft + BoxWidth - TextBounds.Width * (float)Math.Cos(num4);
                        break;
                }
                switch (VerticalAlignment)
                {
                    case rv.LineStyle.Top:
                        num2 = BoxTop + TextBounds.Height * (float)Math.Cos(num4) + TextBounds.Width * (float)Math.Sin(num4);
                        break;
                    case rv.LineStyle.Bottom:
                        num2 = BoxTop + BoxHeight;
                        break;
                    case rv.LineStyle.Center:
                        num2 = BoxTop + (BoxHeight + TextBounds.Height * (float)Math.Cos(num4) + TextBounds.Width * (float)Math.Sin(num4)) / 2F;
                        break;
                    default:
                        num2 = BoxTop + BoxHeight - (TextBounds.Height * (float)Math.Cos(num4) - TextBounds.Width * (float)Math.Sin(num4)) / 2F;
                        break;
                }
            }

            // Scaling comes first and the translation is appended, so the offset is not scaled by
            // FitScale.
            path.SetTransform(new Matrix(1F * FitScale, 0F, 0F, 1F * FitScale, 0F, 0F));

            path.imethod_0().Translate(num, num2, MatrixOrder.Append);
        }

        /// <summary>
        /// Skalira i rotira tekst.
        /// </summary>
        /// <param name="path">Ulazni podatak.</param>
        public void ApplyRotationTransform(zw.DrawingGroup path)
        {
            // This method runs only when Config2.FeatureFlags.atbg(5568) is true.
            if (Config2.FeatureFlags.atbg(5568))
            {
                path.SetTransform(null);
                // Unrotated text is positioned completely here, and ApplyTextTransform leaves its
                // outer group without a transform.
                if (!(Rotation < -1E-45F) && Rotation <= float.Epsilon)
                {
                    // The margin is applied twice here, because this method subtracts 2 and
                    // ObtainMinScale subtracts 2 from the width again.
                    if (Series.GetStyle().ShrinkToFit()) if (TextBounds.Width > BoxWidth || TextBounds.Height > BoxHeight) FitScale = ObtainMinScale(BoxWidth - 2, BoxHeight - 2, TextBounds.Width, TextBounds.Height);
                    path.SetTransform(new Matrix(1F * FitScale, 0F, 0F, 1F * FitScale, 0F, 0F));
                    // The text group's origin is moved to the bottom-left of TextBounds.
                    path.imethod_0().Translate(TextBounds.Left, TextBounds.Bottom, MatrixOrder.Append);
                    return;
                }
                float num = -Rotation;
                path.SetTransform(new Matrix(1F * FitScale, 0F, 0F, 1F * FitScale, 0F, 0F));
                // Rotated text is only scaled and turned by -Rotation degrees around the origin
                // here; the position comes from ApplyTextTransform on the enclosing group.
                path.imethod_0().RotateAt(num, new PointF(0F, 0F));
            }
        }
        /// <summary>
        /// Odredjuje koliko tekst moze da se prelije u susedne prazne kolone.
        /// </summary>
        /// <param name="x">Sirina teksta.</param>
        /// <param name="y">Sirina celije.</param>
        /// <param name="xValue">Prelivanje ulevo.</param>
        /// <param name="yValue">Prelivanje udesno.</param>
        private void FindXandYAfterScaling(float x, float y, ref float xValue, ref float yValue)
        {
            // This method runs only when Config2.FeatureFlags.atbg(5572) is true; otherwise both
            // ref values keep whatever the caller passed in.
            if (Config2.FeatureFlags.atbg(5572))
            {
                // num is the overflow, text width minus cell width; when it is zero or less, no
                // spill is returned.
                float num = x - y;
                xValue = 0F;
                yValue = 0F;
                if (num <= 0F) return;
                // The neighbours are found from Series.GetCell(), not from the span's start
                // column.
                int column = Series.GetCell().GetColumn();
                int row = Series.GetCell().GetRow();
                int num3 = column - 1;

                // Walking left, each empty neighbour takes its full width while the overflow
                // remaining is at least that wide, and the remainder is taken from the next one.
                // The walk stops at column 0 or at the first neighbour with formatted text.
                while (num3 >= 0)
                {
                    if (DataSource.ResolveCell(row, num3, false).GetFormattedText().Length != 0)
                    {
                        break;
                    }

                    float num4 = (float)(DataSource.GetColumnWidthRatio(num3) * 72d * Scales[0]);

                    if (num >= num4)
                    {
                        xValue += num4;
                        num -= num4;
                        num3--;
                        continue;
                    }

                    // Example: overflow 60, with empty neighbours 30 and 50 wide, gives xValue =
                    // 30 + 30 = 60.
                    xValue += num;

                    break;
                }
                num3 = column + 1;
                // The rightward budget is half the overflow plus 1, not the full overflow.
                // Example: overflow 60 gives 31; empty neighbours 20 and 40 wide give yValue = 20
                // + 11 = 31.
                num = (x - y) / 2F + 1F;
                // The rightward walk stops at DataSource.GetLastColumnIndexOrDefault(0) or at the
                // first neighbour with formatted text.
                while (num3 <= DataSource.GetLastColumnIndexOrDefault(0))
                {
                    if (DataSource.ResolveCell(row, num3, false).GetFormattedText().Length != 0)
                    {
                        return;
                    }
                    float num5 = (float)(DataSource.GetColumnWidthRatio(num3) * 72d * Scales[0]);
                    if (num >= num5)
                    {
                        yValue += num5;
                        num -= num5;
                        num3++;
                        continue;
                    }
                    yValue += num;
                    return;
                }

            }
        }
        /// <summary>
        /// Rasporedjuje i crta tekst celije.
        /// </summary>
        public void BuildLabels()
        {
            // This method runs only when Config2.FeatureFlags.atbg(5576) is true.
            if (Config2.FeatureFlags.atbg(5576))
            {
                // When any run has Arabic text, the runs are reordered in place before they are
                // split.
                bool flag = ArabicShaping.ArabicShaper.HasArabicRuns(Entries);

                if (flag)
                {
                    rn.TextBlock textBlock = new rn.TextBlock();
                    textBlock.ReorderRuns(Entries);
                }

                // Right-aligned numeric or date values without Arabic runs are split into single
                // characters; all other text is split into segments.
                if (!flag && Series.GetHorizontalAlignment() == rv.LineStyle.Right && (Series.GetValueKind() == bk.CellKind.DateTime || Series.GetValueKind() == bk.CellKind.Numeric))
                    bfk.LayoutEngine.SplitIntoChars(Entries);
                else
                    bfk.LayoutEngine.SplitIntoSegments(Entries);

                // Black printing recolours every run before layout, so the colour change applies
                // to the text group.
                if (MIsBlackPrinting)
                {
                    foreach (aya.EntryItem item in Entries) item.pqh.SetColor(Color.Black);
                }

                // MLayout must be built before DefineRect, which reads its size.
                MLayout = new App.Pages.Layout.LineLayout(Entries, Series, StartIndex, EndIndex, Scales, flag);

                MLayout.renderer = TextStyle;

                TextGroup = new zw.DrawingGroup();

                // Lays the runs into a new TextGroup.
                MLayout.LayoutRuns(TextGroup);

                // DefineRect sets TextBounds and may lower FitScale; the label and both transforms
                // below depend on that result.
                DefineRect();

                Labels2.LabeledRect boundedLabelShape;

                // A pending label is placed at the freshly computed TextBounds and is consumed
                // once.
                if (HasPendingLabel)
                {
                    boundedLabelShape = new Labels2.LabeledRect(TextBounds, pendingLabelText);

                    BackgroundGroup.AddChild(boundedLabelShape);

                    HasPendingLabel = false;
                }

                // The outer group graphicsPath takes the position from ApplyTextTransform, and
                // TextGroup inside it takes the scale and turn from ApplyRotationTransform.
                zw.DrawingGroup graphicsPath = new zw.DrawingGroup();

                ApplyRotationTransform(TextGroup);

                ApplyTextTransform(graphicsPath);

                graphicsPath.AddChild(TextGroup);

                float num = 0f;
                float num2 = 0f;

                // Only centered text, and only when Series.IsMerged() is false, may spill into empty
                // neighbours.
                if (HorizontalAlignment == rv.LineStyle.Center && !Series.IsMerged()) FindXandYAfterScaling(TextBounds.Width, BoxWidth, ref num, ref num2);

                // The clip rectangle covers the box plus any spill and a 0.3 margin. Example: box
                // (10, 5, 40, 12) with spill 60 left and 31 right gives (-50.3, 4.7, 131.6, 12.6).
                RectangleF rectangle = new RectangleF(BoxLeft - num - 0.3F, BoxTop - 0.3F, BoxWidth + num + num2 + 0.6F, BoxHeight + 0.6F);

                // Obliquely rotated text gets no region even when NoClip is false.
                if (NoClip) graphicsPath.SetRegion(null); else if (Rotation == 0 || Rotation == 90 || Rotation == -90) graphicsPath.SetRegion(new Geometry5.RectRegion(rectangle));

                // Obliquely rotated text goes into BackgroundGroup without a clip shape; text at 0
                // or ±90 degrees is wrapped in a group clipped to the same rectangle.
                if (Rotation != 0 && Rotation != 90 && Rotation != -90)
                {
                    BackgroundGroup.AddChild(graphicsPath);
                    return;
                }

                zw.DrawingGroup graphicsPath2 = new zw.DrawingGroup();
                graphicsPath2.SetClip(new xe.BoundedShape(rectangle));
                graphicsPath2.AddChild(graphicsPath);
                BackgroundGroup.AddChild(graphicsPath2);
            }
        }
        /// <summary>
        /// Priprema grupu za dodatne objekte.
        /// </summary>
        internal void InitializeOverlay()
        {
            OverlayGroup = new zw.DrawingGroup();
            // The pending-image map is created only once and kept across calls.
            if (MPendingImages == null) MPendingImages = new Collections5.SortedIntMap();
        }
        /// <summary>
        /// Dodaje objekat u grupu dodatnih objekata.
        /// </summary>
        /// <param name="ptp">Objekat za crtanje.</param>
        public void AddOverlayItem(ll.DrawItem ptp) { OverlayGroup.AddChild(ptp); }
        /// <summary>
        /// Ucitava sliku.
        /// </summary>
        /// <param name="stream">Tok koji sadrzi sliku.</param>
        public void LoadImage(Stream stream)
        {
            if (Config2.FeatureFlags.atbg(5580)) return;
            // The image is placed at the box position shifted by OffsetX and OffsetY and sized to
            // the box.
            Images.ImageElement image = Images.ImageElement.FromStream(new PointF(BoxLeft + OffsetX, BoxTop + OffsetY), new SizeF(BoxWidth, BoxHeight), stream);
            RectangleF rectangleF = new RectangleF(BoxLeft + OffsetX, BoxTop + OffsetY, BoxWidth, BoxHeight);
            // With a Series present the overlay region is also set to the box shifted by OffsetX
            // and OffsetY, or removed under NoClip.
            if (Series != null)
            {
                if (NoClip)
                {
                    OverlayGroup.SetRegion(null);
                }
                else OverlayGroup.SetRegion(new Geometry5.RectRegion(rectangleF));
            }
            // The image goes straight into OverlayGroup, not into the pending map.
            OverlayGroup.AddChild(image);
        }
        /// <summary>
        /// Prebacuje slike koje cekaju u izlaznu grupu.
        /// </summary>
        public void FlushPendingShapes()
        {
            // Each pending image, in index order, is wrapped in its own group clipped to
            // image.context.
            for (int i = 0; i < MPendingImages.Count(); i++)
            {
                zw.DrawingGroup graphicsPath = new zw.DrawingGroup();
                Images.ImageElement image = (Images.ImageElement)MPendingImages.GetValueAt(i);
                graphicsPath.AddChild(image);
                graphicsPath.SetClip(image.context);
                OverlayGroup.AddChild(graphicsPath);
            }
            // OverlayGroup is added to the output, and InitializeOverlay must run before this
            // method because it creates both the group and the map.
            OutputGroup.AddChild(OverlayGroup);
            // The map is replaced so the same images are not flushed a second time.
            MPendingImages = new Collections5.SortedIntMap();
        }
        /// <summary>
        /// Crta dodatne prikaze registrovane za celiju.
        /// </summary>
        internal void DrawCustomRenderers()
        {
            // This method runs only when the feature flag is true and the Series has at least one
            // renderer.
            if (Config2.FeatureFlags.atbg(5584) && Series.Renderers != null && Series.Renderers.Count > 0)
            {
                RectangleF rect = new RectangleF(BoxLeft, BoxTop, BoxWidth, BoxHeight);
                // Renderers are looked up in the fixed order of MRendererKeys, and keys with no
                // entry are skipped.
                string[] keys = MRendererKeys;
                foreach (string key in keys)
                {
                    // Every renderer gets the full, uninset box, the scales and the Series
                    // vertical alignment.
                    App.Charting6.RendererBase renderer = (App.Charting6.RendererBase)Series.Renderers[key];
                    if (renderer != null)
                    {
                        zw.DrawingGroup graphicsPath = renderer.Render(rect, Scales, Series.GetVerticalAlignment());
                        if (graphicsPath != null)
                        {
                            ForegroundGroup.AddChild(graphicsPath);
                            // If a renderer returned output but reports that CanRender() is false,
                            // the Series runs are cleared, which also stops DrawEdges from taking
                            // its sheared path for this box.
                            if (!renderer.CanRender() && Series.GetRuns() != null) Series.GetRuns().Clear();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Inicijalizuje staticke vrednosti.
        /// </summary>
        static ChartRenderer()
        {
            // A single shared instance, which Render identifies by reference, marks edges that are
            // handled but have nothing to draw.
            MPlaceholder = new zw.DrawingGroup();
            // Filled once per process with the three keys DrawCustomRenderers uses.
            MRendererKeys = new string[]
			{
				Config2.FeatureFlags.atbh(203440),
				Config2.FeatureFlags.atbh(203476),
				Config2.FeatureFlags.atbh(203504)
			};
        }
    }
}
