/*
 * Turns a drawing object from a sheet into bounds, an image stream, an image file or a bitmap.
 * Charts go straight to their own chart model, and every other kind is converted into a Shape. The
 * public entry points share one sequence: map the item kind to a shape kind, fill the shape
 * through FillLayoutInfo, move non-group shapes to the origin, stop if the shape is not
 * renderable, then build a RenderContext sized from the shape's hit bounds and render.
 * FillLayoutInfo copies position, size, text, fill, outline and kind-specific data, and it
 * recurses into group children. The many small Map methods translate model enums into renderer
 * enums, and each one falls back to a fixed default for any value it does not list. The class has
 * no fields, so all state lives in the Shape passed between the methods.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Annotations2;
using App.Collections2;
using App.Formatting2;
using App.Labels;
using App.Nodes;
using App.Timeline;
using ChartData;
using Charting4;
using Checkboxes;
using Connectors;
using Diagram;
using Diagrams;
using Dialogs;
using FillFormatting;
using FillProviders;
using Filtering;
using Formatting;
using Formatting11;
using FormatSettings;
using Gadgets;
using Grouping;
using Handles4;
using ImageFormats;
using Options4;
using PageLayouts;
using Pages;
using PictureFill;
using Pictures2;
using PointSets;
using Rendering.Items;
using Rendering.Styling;
using Spreadsheet.Columns;
using SpreadsheetModel;
using Runtime2;
using Shapes2;
using Shapes8;
using Tables;
using Zones;
using Fills4;
using Graphics2;
using System.Windows.Forms;
using agf;
using akf;
using anx;
using aqb;
using asl;
using abj;
using ayg;
using azv;
using bbg;
using bdu;
using bgd;
using bif;
using bkm;
using boh;
using bpr;
using br;
using brf;
using bow;
using btz;
using bwf;
using bwq;
using cae;
using cdi;
using cfd;
using clq;
using clz;
using cmo;
using cnc;
using cox;
using cre;
using ip;
using jm;
using lr;
using ls;
using ni;
using rv;
using sp;
using sr;
using tc;
using uv;
using xm;

namespace App.Rendering
{
    /// <summary>
    /// Stateless collection of static helpers. Every method works only on its arguments. The
    /// element's owner must be able to supply DPI values and a workbook, because FillLayoutInfo and
    /// the fill and outline steps read them without checking.
    /// </summary>
    internal class ElementRenderer
    {
        /// <summary>
        /// Returns the area an element covers. For a chart it is the chart object's left, top,
        /// width and height, converted to float. For any other kind, a Shape is filled and its
        /// render bounds are returned. Unlike the save methods, this does not reset left and top to
        /// zero, so the result keeps the element's position on the sheet.
        /// </summary>
        internal static RectangleF GetBounds(DrawingObject element)
        {
            bpr.ChartModel2 chart;
            // The chart check has to come first because charts never pass through FillLayoutInfo.
            // The cast assumes that every element reporting ItemKind.Chart is a ChartSeries, and
            // an InvalidCastException follows if one is not.
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                return new RectangleF((float)chart.GetChartObject().GetLeft(), (float)chart.GetChartObject().GetTop(), (float)chart.GetChartObject().GetWidth(), (float)chart.GetChartObject().GetHeight());
            }
            Shape shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            // Hit bounds are prepared before the render bounds are read. The save paths read
            // GetHitBounds instead, through CreateRenderContext, so the two kinds of result come
            // from different properties of the same filled shape.
            shape.EnsureHitBounds();
            return shape.GetRenderBounds();
        }

        /// <summary>
        /// Renders the element into the given stream in the format from options and returns the
        /// shape's left and top. A chart is written by its model and yields (0,0). PointF.Empty is
        /// also (0,0), so the return value alone cannot tell a skipped shape from a chart or from a
        /// shape drawn at the origin.
        /// </summary>
        internal static PointF SaveToStream(Stream stream, ExportOptions options, DrawingObject element)
        {
            Shape shape;
            bpr.ChartModel2 chart;
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                chart.WriteToStream(stream, options);
                return new PointF(0, 0);
            }
            shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            // A non-group shape is moved to (0,0) so that the image starts at the shape's own
            // corner rather than at its sheet position. FillLayoutInfo sets isGroup to true only
            // on the children it builds inside a group.
            if (!shape.isGroup)
            {
                shape.SetLeft(0);
                shape.SetTop(0);
            }
            // IsRenderable is checked after the layout is filled. When it fails, nothing is
            // written to the stream.
            if (!shape.IsRenderable())
                return PointF.Empty;
            ImageFormat format = options.GetImageFormat();
            RenderContext context = CreateRenderContext(element, shape, stream, format, options);
            if (context != null)
            {
                context.Render();
                // Reads the position the shape holds once rendering is done. For a non-group shape
                // it was set to zero above.
                return new PointF(shape.GetLeft(), shape.GetTop());
            }
            return PointF.Empty;
        }

        /// <summary>
        /// Same flow as WriteToStream, but the caller gives only an image format. A fresh
        /// ExportOptions carrying just that format is built, so every other export setting keeps
        /// its default.
        /// </summary>
        internal static void SaveToStreamWithFormat(Stream stream, ImageFormat format, DrawingObject element)
        {
            bpr.ChartModel2 chart;
            Shape shape;
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                chart.SaveToStream(stream, format);
                return;
            }
            shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            if (!shape.isGroup)
            {
                shape.SetLeft(0);
                shape.SetTop(0);
            }
            if (!shape.IsRenderable())
                return;
            ExportOptions options = new ExportOptions();
            options.SetImageFormat(format);
            RenderContext context = CreateRenderContext(element, shape, stream, format, options);
            if (context != null)
                context.Render();
        }

        /// <summary>
        /// Renders to a file whose image format comes from the file name's extension, with BMP as
        /// the fallback when ImageFormatHelper does not recognise it. The format inside options is
        /// not consulted here; the extension decides. Charts are handed to the chart model's
        /// SaveToFile together with the same options.
        /// </summary>
        internal static void SaveToFile(string fileName, ExportOptions options, DrawingObject element)
        {
            bpr.ChartModel2 chart;
            Shape shape;
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                chart.SaveToFile(fileName, options);
                return;
            }
            shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            if (!shape.isGroup)
            {
                shape.SetLeft(0);
                shape.SetTop(0);
            }
            // Returning here, before the FileStream exists, means that a non-renderable shape
            // leaves no file behind and any existing file is left untouched.
            if (!shape.IsRenderable())
                return;
            ImageFormat format = ImageFormat.Bmp;
            format = ImageFormatHelper.ResolveImageFormat(Path.GetExtension(fileName), format);
            // FileMode.Create truncates or creates the file before rendering starts. If the
            // factory returns no context, the file is left empty. The using block closes the file
            // even when Render throws.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                RenderContext context = CreateRenderContext(element, shape, (Stream)fileStream, format, options);
                if (context != null)
                    context.Render();
            }
        }

        /// <summary>
        /// Identical to SaveToStream except that nothing is returned, so a caller that needs the
        /// shape's final position must use SaveToStream instead.
        /// </summary>
        internal static void WriteToStream(Stream stream, ExportOptions options, DrawingObject element)
        {
            bpr.ChartModel2 chart;
            Shape shape;
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                chart.WriteToStream(stream, options);
                return;
            }
            shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            if (!shape.isGroup)
            {
                shape.SetLeft(0);
                shape.SetTop(0);
            }
            if (!shape.IsRenderable())
                return;
            ImageFormat format = options.GetImageFormat();
            RenderContext context = CreateRenderContext(element, shape, stream, format, options);
            if (context != null)
                context.Render();
        }

        /// <summary>
        /// Builds an in-memory Bitmap instead of writing to a stream. A null stream and BMP format
        /// are passed to the factory, and the image is taken from the context with GetBitmap. The
        /// method returns null when the shape is not renderable or no context can be created, so
        /// callers must check for null.
        /// </summary>
        internal static Bitmap RenderBitmap(ExportOptions options, DrawingObject element)
        {
            bpr.ChartModel2 chart;
            Shape shape;
            if (element.GetItemKind() == ItemKind.Chart)
            {
                chart = ((ChartSeries)element).GetChartModel();
                return chart.ToBitmap(options);
            }
            shape = new Shape(MapElementType(element.GetItemKind()));
            FillLayoutInfo(element, shape);
            if (!shape.isGroup)
            {
                shape.SetLeft(0);
                shape.SetTop(0);
            }
            if (!shape.IsRenderable())
                return null;
            ImageFormat format = ImageFormat.Bmp;
            RenderContext context = CreateRenderContext(element, shape, null, format, options);
            if (context != null)
            {
                Bitmap bitmap = context.GetBitmap();
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// Creates the drawing context through EncoderFactory with its default kind. Width and
        /// height are the shape's hit bounds rounded up with Math.Ceiling, so a width of 100.2
        /// becomes 101 pixels and a partial pixel column is not cut off. Callers treat a null
        /// result as nothing to draw.
        /// </summary>
        private static RenderContext CreateRenderContext(DrawingObject element, Shape shape, Stream stream, ImageFormat format, ExportOptions options)
        {
            int kind = EncoderFactory.DefaultKind;
            return EncoderFactory.Create(kind, (int)Math.Ceiling(shape.GetHitBounds().Width), (int)Math.Ceiling(shape.GetHitBounds().Height), format, options, stream, shape);
        }

        /// <summary>
        /// Builds a child's position by walking up the parent chain. At each step it adds the
        /// parent's width times the current element's X scale divided by 4000, and does the same
        /// for height and Y. Example: a parent 800 wide with scale X 1000 adds 800 * 1000 / 4000 =
        /// 200. The root adds nothing of its own, so an element with no parent gets [0, 0].
        /// </summary>
        internal static float[] ComputeOffset(DrawingObject element)
        {
            float x = 0;
            float y = 0;
            // The element variable is reassigned to its parent on each pass. The scale is always
            // taken from the lower object and the size from the object above it.
            while (element.HasParent())
            {
                DrawingObject parent = (DrawingObject)element.GetParent();
                x += parent.GetWidth() * element.GetLayout().GetScale().GetScaleX() / 4000;
                y += parent.GetHeight() * element.GetLayout().GetScale().GetScaleY() / 4000;
                element = parent;
            }
            // Element 0 is x and element 1 is y. FillLayoutInfo reads them in that order as left
            // and top.
            float[] offset = new float[2]
            {
                x,
                y
            };
            return offset;
        }

        /// <summary>
        /// Copies everything the renderer needs from an element into a Shape. The first step is a
        /// tooltip rectangle scaled from points to pixels by DPI / 72, and it is set even when the
        /// method stops early. The method returns without further layout for an Unknown shape kind,
        /// an invalid size or a deleted element. Otherwise it sets position, size, hidden state and
        /// draw style, runs the per-kind step, and ends with fill, outline and visibility. Group
        /// children are filled by calling this method recursively.
        /// </summary>
        internal static void FillLayoutInfo(DrawingObject element, Shape shape)
        {
            FontFormat placement = element.GetFontFormat();
            Tooltip tooltip = new Tooltip();
            // When the font format's IsItalic reports true, the tooltip rectangle is set to zero
            // in every dimension instead of being scaled.
            if (!element.GetFontFormat().IsItalic())
            {
                tooltip.SetLeft(placement.GetLeft() * (element.GetOwner().GetDpiX() / 72));
                tooltip.SetWidth(placement.GetWidth() * (element.GetOwner().GetDpiY() / 72));
                tooltip.SetTop(placement.GetTop() * (element.GetOwner().GetDpiY() / 72));
                tooltip.SetHeight(placement.GetHeight() * (element.GetOwner().GetDpiY() / 72));
            }
            else
            {
                tooltip.SetLeft(0.0);
                tooltip.SetWidth(0.0);
                tooltip.SetTop(0.0);
                tooltip.SetHeight(0.0);
            }
            shape.SetTooltip(tooltip);
            // Each of these three early returns leaves the shape with only its tooltip. No
            // position, size, fill, outline or visibility flags are copied.
            if (shape.GetKind() == ShapeKind.Unknown)
                return;
            if (!HasValidSize(element))
                return;
            if (element.IsDeleted())
                return;
            // ComputeBounds is evaluated with the element's own boundsMode. Only entries 2 and 3
            // are used, as width and height, and only for size modes other than the connector-like
            // ones below.
            int[] bounds = element.ComputeBounds(element.boundsMode);
            // A top-level element takes its own left and top. A child in a group takes the offset
            // accumulated by ComputeOffset instead.
            if (!element.HasParent())
            {
                shape.SetLeft(element.GetLeft());
                shape.SetTop(element.GetTop());
            }
            else
            {
                float[] offset = ComputeOffset(element);
                shape.SetLeft(offset[0]);
                shape.SetTop(offset[1]);
            }
            // For Connector, Elbow and Straight size modes, the element's raw width and height are
            // used rather than the computed bounds. All other size modes take entries 2 and 3 of
            // the bounds array.
            if (element.GetSizeMode() != ControlSize.Connector && element.GetSizeMode() != ControlSize.Elbow && element.GetSizeMode() != ControlSize.Straight)
            {
                shape.SetWidth(bounds[2]);
                shape.SetHeight(bounds[3]);
            }
            else
            {
                shape.SetWidth(element.GetWidth());
                shape.SetHeight(element.GetHeight());
            }
            shape.isHidden = element.IsHidden();
            shape.SetDrawStyle(element.GetControlSize());
            // Only the kinds listed here get extra data. Any other kind, such as Ellipse or Chart,
            // gets only position, size and the fill, outline and visibility steps that follow the
            // switch.
            switch (element.GetItemKind())
            {
                // Group children are insertion-sorted by ascending ZIndex before their shapes are
                // built. A child goes in front of the first entry whose z is strictly greater, so
                // children with equal z keep their original order. Example: z values 3, 1, 3', 2
                // become [3], then [1, 3], then [1, 3, 3'], then [1, 2, 3, 3'].
                case ItemKind.Group:
                    {
                        ShapeGroup group = (ShapeGroup)element;
                        ArrayList sorted = new ArrayList();
                        foreach (DrawingObject child in group.GetChildArray())
                        {
                            if (sorted.Count == 0)
                            {
                                sorted.Add(child);
                                continue;
                            }
                            bool inserted = false;
                            for (int i = 0; i < sorted.Count; i++)
                            {
                                DrawingObject existing = (DrawingObject)sorted[i];
                                if (existing.GetZIndex() <= child.GetZIndex())
                                    continue;
                                sorted.Insert(i, child);
                                inserted = true;
                                break;
                            }
                            if (!inserted)
                                sorted.Add(child);
                        }
                        for (int i = 0; i < sorted.Count; i++)
                        {
                            DrawingObject child = (DrawingObject)sorted[i];
                            // Each child shape records its parent shape and is marked as a group
                            // member. A chart child has no layout path of its own, so it is
                            // flagged as a picture and carries its chart model as the picture. The
                            // recursive FillLayoutInfo call then fills the child, and this also
                            // handles nested groups. Children are added to subShapes in ascending
                            // z order.
                            Shape childShape = new Shape(MapElementType(child.GetItemKind()));
                            childShape.parentShape = shape;
                            childShape.isGroup = true;
                            if (child.GetItemKind() == ItemKind.Chart)
                            {
                                childShape.isPicture = true;
                                childShape.picture = ((ChartSeries)sorted[i]).GetChartModel();
                            }
                            FillLayoutInfo(child, childShape);
                            shape.subShapes.Add(childShape);
                        }
                        break;
                    }
                // Line elements get start and end arrow settings and the visibility index, but no
                // text.
                case ItemKind.Line:
                    {
                        LineFormat line = (LineFormat)element;
                        ApplyLineArrows(line, shape);
                        ApplyIndex(element, shape);
                        break;
                    }
                case ItemKind.Table:
                    {
                        // Tables carry text and rotation.
                        Table table = (Table)element;
                        ApplyText(table.GetTextContent(), shape);
                        ApplyRotation(element, shape);
                        break;
                    }
                case ItemKind.Diagram:
                    {
                        DiagramShape diagram = (DiagramShape)element;
                        ApplyText(diagram.GetTextContent(), shape);
                        break;
                    }
                // The element itself is stored as the pen, then the index, text, the selection
                // options and rotation are applied. MapElementType maps AutoShape to
                // ShapeKind.Picture.
                case ItemKind.AutoShape:
                    {
                        shape.pen = element;
                        ApplyIndex(element, shape);
                        ApplyText(element.GetTextContent(), shape);
                        ApplySelection(element, shape);
                        ApplyRotation(element, shape);
                        break;
                    }
                case ItemKind.Connector:
                    {
                        Connector connector = (Connector)element;
                        ApplyText(connector.GetTextContent(), shape);
                        break;
                    }
                case ItemKind.Page:
                    {
                        PageShape page = (PageShape)element;
                        ApplyText(page.GetTextContent(), shape);
                        break;
                    }
                // Buttons get the broadest set of steps apart from Picture: pen, index, arrows
                // from their line format, selection options, text, rotation, entry information and
                // timeline data.
                case ItemKind.Button:
                    {
                        shape.pen = element;
                        ApplyIndex(element, shape);
                        ApplyButtonArrows((ButtonControl)element, shape);
                        ApplySelection(element, shape);
                        ApplyText(element.GetTextContent(), shape);
                        ApplyRotation(element, shape);
                        ApplyEntry(element, shape);
                        ApplyTimeline(element, shape);
                        break;
                    }
                case ItemKind.CheckBox:
                    {
                        CheckBoxField checkBox = (CheckBoxField)element;
                        ApplyText(checkBox.GetTextContent(), shape);
                        // The check box's tri-state value is converted to a CheckState and stored
                        // through SetShadow.
                        shape.SetShadow(MapCheckState(checkBox.GetCheckState()));
                        break;
                    }
                case ItemKind.RadioButton:
                    {
                        // A radio button has only two states here: IsSelected gives Checked, and
                        // anything else gives Unchecked.
                        global::Formulas4.FormulaCell radioButton = (global::Formulas4.FormulaCell)element;
                        ApplyText(radioButton.GetTextContent(), shape);
                        if (radioButton.IsSelected())
                            shape.SetShadow(CheckState.Checked);
                        else
                            shape.SetShadow(CheckState.Unchecked);
                        break;
                    }
                case ItemKind.Label:
                    {
                        LabelControl label = (LabelControl)element;
                        ApplyText(label.GetTextContent(), shape);
                        break;
                    }
                // A list box fills its items from the sheet. For each row from the first to the
                // last row of the formula range, inclusive, the display text of the cell in the
                // range's column is added to the shape's layers. Example: rows 2 to 4 give three
                // items. The selected indexes are attached only when items were loaded, and a null
                // or empty formula yields no items and no selection.
                case ItemKind.ListBox:
                    {
                        FormControl listBox = (FormControl)element;
                        if (listBox.GetFormulaText() != null && listBox.GetFormulaText() != "")
                        {
                            for (int row = listBox.GetFormulaRange().firstRow; row <= listBox.GetFormulaRange().lastRow; row++)
                            {
                                string itemText = listBox.GetSheet().GetCells().GetCell(row, listBox.GetFormulaRange().column, false).GetDisplayText();
                                shape.GetLayers().Add(itemText);
                            }
                            if (listBox.GetSelectedIndexes() != null)
                                shape.SetAttachedShapes(listBox.GetSelectedIndexes());
                        }
                        break;
                    }
                case ItemKind.Filter:
                    {
                        FilterQuery filter = (FilterQuery)element;
                        ApplyText(filter.GetTextContent(), shape);
                        break;
                    }
                // A combo box loads its item list from the referenced cells the same way a list
                // box does. Its cached text, when present, becomes the shape's hint. With no
                // formula, neither the items nor the hint are set.
                case ItemKind.ComboBox:
                    {
                        Cells2.FormulaCell comboBox = (Cells2.FormulaCell)element;
                        if (comboBox.GetFormula() != null && comboBox.GetFormula() != "")
                        {
                            for (int row = comboBox.GetFormulaReference().firstRow; row <= comboBox.GetFormulaReference().lastRow; row++)
                            {
                                string itemText = comboBox.GetSheet().GetCells().GetCell(row, comboBox.GetFormulaReference().column, false).GetDisplayText();
                                shape.GetLayers().Add(itemText);
                            }
                            if (comboBox.GetCachedText() != null)
                                shape.SetHint(comboBox.GetCachedText());
                        }
                        break;
                    }
                // Rectangles and freeforms carry only the element as their pen. Their look comes
                // from the common fill and outline steps below.
                case ItemKind.Rectangle:
                case ItemKind.Freeform:
                    {
                        shape.pen = element;
                        break;
                    }
                case ItemKind.Zone:
                    {
                        // Zone text is read from the zone host object, not from the zone handler
                        // itself.
                        ZoneHandler zone = (ZoneHandler)element;
                        ApplyText(zone.GetZoneHostInternal().GetTextContent(), shape);
                        break;
                    }
                // Pictures get every step that buttons get, with arrows taken from the image's
                // line format, plus the object style settings.
                case ItemKind.Picture:
                    {
                        shape.pen = element;
                        ApplyIndex(element, shape);
                        ApplyImageArrows((ImageControl)element, shape);
                        ApplySelection(element, shape);
                        ApplyText(element.GetTextContent(), shape);
                        ApplyRotation(element, shape);
                        ApplyEntry(element, shape);
                        ApplyTimeline(element, shape);
                        ApplyObjectStyle(element, shape);
                        break;
                    }
            }
            // These three steps run last for every element that passed the early checks, whatever
            // its kind.
            ApplyFill(element, shape);
            ApplyOutline(element, shape);
            ApplyVisibility(element, shape);
        }

        /// <summary>
        /// Copies the layout flags' highlighted and visible states onto the shape. ApplyIndex reads
        /// the same two flags.
        /// </summary>
        private static void ApplyVisibility(DrawingObject element, Shape shape)
        {
            shape.SetIsHighlighted(element.GetLayout().GetFlags().IsHighlighted());
            shape.SetIsVisible(element.GetLayout().GetFlags().IsVisible());
        }

        /// <summary>
        /// Decides whether an element's size allows drawing. Ordinary control sizes need both width
        /// and height to be positive. Straight, Connector, Elbow and Curve accept one zero
        /// dimension but not both, so a horizontal connector 120 wide and 0 high passes. The final
        /// check then rejects any negative dimension for every kind: width -5 with height 0 passes
        /// the first test but fails here.
        /// </summary>
        private static bool HasValidSize(DrawingObject element)
        {
            switch (element.GetControlSize())
            {
                default:
                    if (element.GetWidth() <= 0 || element.GetHeight() <= 0)
                        return false;
                    break;
                case ControlSize.Straight:
                case ControlSize.Connector:
                case ControlSize.Elbow:
                case ControlSize.Curve:
                    if (element.GetWidth() != 0 || element.GetHeight() != 0)
                        break;
                    return false;
            }
            if (element.GetWidth() >= 0 && element.GetHeight() >= 0)
                return true;
            return false;
        }

        /// <summary>
        /// Converts a transparency fraction into an alpha value: alpha = (1 - t) * 255, truncated.
        /// A value of 0 gives 255 and 0.25 gives 191. A fraction outside 0..1 produces an alpha
        /// outside 0..255, and Color.FromArgb throws ArgumentException for that.
        /// </summary>
        private static Color WithTransparency(double transparency, Color color)
        {
            return Color.FromArgb((int)((1 - transparency) * 255), color);
        }

        /// <summary>
        /// Sets the shape's fill from the element's fill. Nothing happens when the fill info is not
        /// visible. A fill provider is created and attached first. Automatic and Solid detach it
        /// again and use a plain colour, None only marks the fill transparent, and Gradient,
        /// Texture and Pattern configure the provider.
        /// </summary>
        private static void ApplyFill(DrawingObject element, Shape shape)
        {
            if (!element.GetFillInfo().IsVisible())
                return;
            CellValue fill = element.GetFill();
            FillProvider provider = shape.GetLineStyle().CreateFillProvider();
            shape.GetLineStyle().SetFillProvider(provider);
            switch (fill.GetFillKind())
            {
                // An automatic fill is drawn as opaque white.
                case FillKind.Automatic:
                    shape.GetLineStyle().SetTransparent(false);
                    shape.GetLineStyle().SetColor(WithTransparency(0.0, Color.White));
                    shape.GetLineStyle().SetFillProvider(null);
                    break;
                case FillKind.None:
                    shape.GetLineStyle().SetTransparent(true);
                    break;
                case FillKind.Solid:
                    shape.GetLineStyle().SetTransparent(false);
                    // A solid fill combines the fill colour with its own transparency through
                    // WithTransparency.
                    shape.GetLineStyle().SetColor(WithTransparency(fill.GetSolidFill().GetTransparency(), fill.GetSolidFill().GetColor()));
                    shape.GetLineStyle().SetFillProvider(null);
                    break;
                case FillKind.Gradient:
                    shape.GetLineStyle().SetTransparent(false);
                    // The gradient is written into the format object owned by the provider that
                    // was attached above.
                    ApplyGradientFill(element, provider.GetFormat());
                    break;
                case FillKind.Texture:
                    {
                        shape.GetLineStyle().SetTransparent(false);
                        // Texture settings are applied first, and then the image is decoded from
                        // the picture's export bytes if there are any. The MemoryStream is left
                        // open because GDI+ needs the source stream kept alive for as long as an
                        // Image created by Image.FromStream is in use.
                        ApplyPictureFill(fill, provider.GetTextureBuilder());
                        if (fill.GetPicture().ExportBytes != null)
                        {
                            byte[] data = fill.GetPicture().ExportBytes;
                            MemoryStream imageStream = new MemoryStream(data);
                            Image image = Image.FromStream(imageStream);
                            provider.SetTextureFill(image, shape.GetBounds());
                        }
                        break;
                    }
                case FillKind.Pattern:
                    shape.GetLineStyle().SetTransparent(false);
                    // Both hatch colours pass through EnsureOpaque, so a fully transparent colour
                    // is drawn at full opacity with the same RGB.
                    provider.SetHatchFill(EnsureOpaque(element.GetFillInfo().GetForeColor()), EnsureOpaque(element.GetFillInfo().GetBackColor()), MapHatchStyle(fill.GetPattern()));
                    break;
            }
        }

        /// <summary>
        /// Configures texture placement. Nothing happens when the fill has no picture. A picture
        /// that uses grayscale settings is tiled, with offsets, percent range, anchor and blend
        /// mode. Any other picture is not tiled and instead gets tile alignment, brightness,
        /// contrast, saturation, tint and scale from its colour settings.
        /// </summary>
        private static void ApplyPictureFill(CellValue fill, PictureFillStyle style)
        {
            PictureItem picture = fill.GetPicture();
            if (picture == null)
                return;
            style.SetTiled(picture.UsesGrayscale);
            if (picture.UsesGrayscale)
            {
                style.SetOffsetX(picture.GrayscaleSettings.GetOffsetX());
                style.SetOffsetY(picture.GrayscaleSettings.GetOffsetY());
                style.SetPercentStart(picture.GrayscaleSettings.GetPercentStart());
                style.SetPercentEnd(picture.GrayscaleSettings.GetPercentEnd());
                style.SetStyle(MapPictureFillStyle(picture.GrayscaleSettings.GetAnchor()));
                style.SetBlend(MapBlendMode(picture.GrayscaleSettings.GetBrushStyle()));
            }
            else
            {
                style.SetTileMode(MapTileAlignment(picture.ColorSettings.GetAccent()));
                style.SetBrightnessLevel(picture.ColorSettings.GetBrightness());
                style.SetContrastLevel(picture.ColorSettings.GetContrast());
                style.SetSaturationLevel(picture.ColorSettings.GetSaturation());
                style.SetTintLevel(picture.ColorSettings.GetTint());
                style.SetScale(picture.ColorSettings.GetScale());
            }
        }

        /// <summary>
        /// Accent values other than Tile and Fit, including unknown ones, stretch the texture.
        /// </summary>
        private static TileAlignment MapTileAlignment(AccentKind accent)
        {
            switch (accent)
            {
                default:
                    return TileAlignment.Stretch;
                case AccentKind.Tile:
                    return TileAlignment.Tile;
                case AccentKind.Fit:
                    return TileAlignment.Fit;
            }
        }

        /// <summary>
        /// Brush styles without their own case blend as Normal.
        /// </summary>
        private static BlendMode MapBlendMode(BrushStyle brush)
        {
            switch (brush)
            {
                default:
                    return BlendMode.Normal;
                case BrushStyle.Multiply:
                    return BlendMode.Multiply;
                case BrushStyle.Screen:
                    return BlendMode.Screen;
                case BrushStyle.Darken:
                    return BlendMode.Darken;
            }
        }

        /// <summary>
        /// All three top anchors map to Top, and the two side anchors and Center keep their own
        /// values. Bottom and any unlisted anchor both map to Bottom.
        /// </summary>
        private static FillStyleKind MapPictureFillStyle(AnchorPosition anchor)
        {
            switch (anchor)
            {
                case AnchorPosition.TopLeft:
                    return FillStyleKind.Top;
                case AnchorPosition.Top:
                    return FillStyleKind.Top;
                case AnchorPosition.TopRight:
                    return FillStyleKind.Top;
                case AnchorPosition.Left:
                    return FillStyleKind.Left;
                case AnchorPosition.Center:
                    return FillStyleKind.Center;
                case AnchorPosition.Right:
                    return FillStyleKind.Right;
                case AnchorPosition.BottomLeft:
                    return FillStyleKind.BottomLeft;
                case AnchorPosition.Bottom:
                default:
                    return FillStyleKind.Bottom;
                case AnchorPosition.BottomRight:
                    return FillStyleKind.BottomRight;
            }
        }

        /// <summary>
        /// Copies a gradient into the fill format: angle, style, shape, then one colour stop per
        /// point in list order. Nothing happens when the fill has no gradient. Each stop takes RGB
        /// from the point's style colour and alpha from its percent using integer math, and its
        /// position comes from the point's value. Example: percent 50 gives alpha 50 * 255 / 100 =
        /// 127.
        /// </summary>
        private static void ApplyGradientFill(DrawingObject element, FillFormat format)
        {
            if (element.GetFill().GetGradient() == null)
                return;
            Metadata7.Workbook2 workbook = element.GetOwner().GetWorkbook();
            Series2 gradient = element.GetFill().GetGradient();
            format.SetAngle(gradient.GetAngle());
            format.SetStyle(MapDirection(gradient.GetChartKind()));
            format.SetShape(MapFillMode(gradient.GetLayoutPosition()));
            for (int i = 0; i < gradient.GetPoints().Count; i++)
            {
                DataPoint point = gradient.GetPoints().GetAt(i);
                int argb = point.colorRef.Resolve(workbook);
                int red = argb & 0xFF;
                int green = (argb & 0xFF00) >> 8;
                int blue = (argb & 0xFF0000) >> 16;
                Color.FromArgb(point.GetPercent() * 255 / 100, red, green, blue);
                red = point.CreateStyle().GetColor().R;
                green = point.CreateStyle().GetColor().G;
                blue = point.CreateStyle().GetColor().B;
                Color color = Color.FromArgb(point.GetPercent() * 255 / 100, red, green, blue);
                format.GetStops().AddStop(color, (float)point.GetValue());
            }
        }

        /// <summary>
        /// Chart kinds other than Linear, Radial and Path give a rectangular gradient.
        /// </summary>
        internal static GradientStyle MapDirection(ChartKind kind)
        {
            switch (kind)
            {
                case ChartKind.Linear:
                    return GradientStyle.Linear;
                case ChartKind.Radial:
                    return GradientStyle.Radial;
                default:
                    return GradientStyle.Rectangular;
                case ChartKind.Path:
                    return GradientStyle.Path;
            }
        }

        /// <summary>
        /// Values other than the five listed directions give a from-corner gradient shape.
        /// </summary>
        internal static GradientShapeKind MapFillMode(ImageFormatKind kind)
        {
            switch (kind)
            {
                default:
                    return GradientShapeKind.FromCorner;
                case ImageFormatKind.Horizontal:
                    return GradientShapeKind.Horizontal;
                case ImageFormatKind.Vertical:
                    return GradientShapeKind.Vertical;
                case ImageFormatKind.DiagonalUp:
                    return GradientShapeKind.DiagonalUp;
                case ImageFormatKind.DiagonalDown:
                    return GradientShapeKind.DiagonalDown;
                case ImageFormatKind.FromCenter:
                    return GradientShapeKind.FromCenter;
            }
        }

        /// <summary>
        /// Sets the outline from the element's line format. An invisible line marks the outline
        /// hidden and leaves its other settings untouched. The width is converted from points to
        /// pixels and rounded half up: width 2 at 96 DPI gives 2 * 96 / 72.0 + 0.5 = 3.17, which
        /// becomes 3. Any result below 1, including 0, is raised to 1.
        /// </summary>
        private static void ApplyOutline(DrawingObject element, Shape shape)
        {
            shape.GetOutlineStyle().SetHidden(!element.GetLineFormat().GetVisible());
            if (element.GetLineFormat().GetVisible())
            {
                ObjectFormat line = element.GetLineFormat();
                shape.GetOutlineStyle().SetDashStyle(MapDashStyle(line.GetCapStyle()));
                shape.GetOutlineStyle().SetCompoundStyle(MapCompoundStyle(line.GetLineStyle()));
                shape.GetOutlineStyle().SetWidth((int)(line.GetWidth() * element.GetOwner().GetDpiY() / 72.0 + 0.5));
                if (shape.GetOutlineStyle().GetWidth() < 1.0F)
                    shape.GetOutlineStyle().SetWidth(1.0F);
                shape.GetOutlineStyle().SetColor(WithTransparency(line.GetTransparency(), line.GetFillColor()));
            }
        }

        /// <summary>
        /// Start arrow kind, width and length come from the line's LineStyle, LineJoin and LineCap.
        /// End arrow kind, width and length come from HeadStyle, TailJoin and HeadCap.
        /// </summary>
        private static void ApplyLineArrows(LineFormat line, Shape shape)
        {
            shape.GetOutlineStyle().SetStartArrowKind(MapArrowKind(line.GetLineStyle()));
            shape.GetOutlineStyle().SetStartArrowWidth(MapArrowWidth(line.GetLineJoin()));
            shape.GetOutlineStyle().SetStartArrowLength(MapArrowLength(line.GetLineCap()));
            shape.GetOutlineStyle().SetEndArrowKind(MapArrowKind(line.GetHeadStyle()));
            shape.GetOutlineStyle().SetEndArrowWidth(MapArrowWidth(line.GetTailJoin()));
            shape.GetOutlineStyle().SetEndArrowLength(MapArrowLength(line.GetHeadCap()));
        }

        /// <summary>
        /// Copies text and its formatting to the shape, and does nothing for null or empty text.
        /// Font and colour are taken only when PeekFontStyle returns a style. Horizontal and
        /// vertical alignment are stored through SetStartArrow and SetEndArrow, and the overflow
        /// mode through SetFillStyle. Formatted runs are handled afterwards.
        /// </summary>
        private static void ApplyText(TextContent text, Shape shape)
        {
            if (text.GetText() != null && text.GetText() != "")
            {
                shape.SetText(text.GetText());
                if (text.PeekFontStyle() != null)
                {
                    shape.SetFont(CreateFont(text.GetFontStyle()));
                    shape.SetColor(Color.FromArgb(255, text.GetFontStyle().GetColor()));
                }
                shape.SetStartArrow(MapTextDecoration(text.GetHorizontalAlign()));
                shape.SetEndArrow(MapTextDecoration(text.GetVerticalAlign()));
                shape.SetFillStyle(MapTextOverflow(text.GetLineSpacing()));
                if (!text.HasTextRuns())
                    return;
                ArrayList runs = text.BuildRunList();
                // With exactly one run, only that run's font replaces the shape's font. No run
                // label is added.
                if (runs.Count == 1)
                {
                    ColumnInfo singleRun = (ColumnInfo)runs[0];
                    text.GetText().Substring(singleRun.GetStartIndex(), singleRun.GetEndIndex());
                    shape.SetFont(CreateFont(singleRun.GetStyle()));
                    return;
                }
                // With several runs, each becomes a TextLabel holding its own text, font and
                // colour, added to the shape's connections. Because SetColor runs on every pass,
                // the shape's colour ends up as the last run's colour.
                for (int i = 0; i < runs.Count; i++)
                {
                    ColumnInfo run = (ColumnInfo)runs[i];
                    string runText = text.GetText().Substring(run.GetStartIndex(), run.GetEndIndex());
                    Font runFont = CreateFont(run.GetStyle());
                    shape.SetColor(Color.FromArgb(255, run.GetStyle().GetColor()));
                    TextLabel label = new TextLabel(runText, runFont, Color.FromArgb(255, run.GetStyle().GetColor()), LabelKind.Run);
                    shape.GetConnections().Add(label);
                }
            }
        }

        /// <summary>
        /// Encodes the visible and highlighted flags as a number: neither gives 1, visible only
        /// gives 2, both give 3, and highlighted only gives 4.
        /// </summary>
        private static void ApplyIndex(DrawingObject element, Shape shape)
        {
            if (!element.GetLayout().GetFlags().IsVisible() && !element.GetLayout().GetFlags().IsHighlighted())
            {
                shape.index = 1;
            }
            else if (element.GetLayout().GetFlags().IsVisible() && element.GetLayout().GetFlags().IsHighlighted())
            {
                shape.index = 3;
            }
            else if (element.GetLayout().GetFlags().IsVisible() && !element.GetLayout().GetFlags().IsHighlighted())
            {
                shape.index = 2;
            }
            else
            {
                shape.index = 4;
            }
        }

        /// <summary>
        /// Builds a GDI+ Font from a cell format. IsBold and IsItalic add Bold and Italic,
        /// IsDefaultWrap adds Strikeout, and any non-zero number format adds Underline. The size is
        /// the format's font size cast to float.
        /// </summary>
        internal static Font CreateFont(CellFormat format)
        {
            FontStyle style = FontStyle.Regular;
            if (format.IsBold())
                style |= FontStyle.Bold;
            if (format.IsItalic())
                style |= FontStyle.Italic;
            if (format.IsDefaultWrap())
                style |= FontStyle.Strikeout;
            if (format.GetNumberFormat() != 0)
                style |= FontStyle.Underline;
            double size = format.GetFontSize();
            return new Font(format.GetFontName(), (float)size, style);
        }

        /// <summary>
        /// Only an alpha of exactly 0 is raised to 255. A partly transparent colour such as alpha
        /// 128 is returned unchanged.
        /// </summary>
        private static Color EnsureOpaque(Color color)
        {
            if (color.A == 0)
                return Color.FromArgb(255, color);
            return color;
        }

        /// <summary>
        /// Maps item kinds to shape kinds one to one, except that AutoShape and Picture both become
        /// Picture. Any unlisted kind becomes Unknown, which makes FillLayoutInfo stop right after
        /// setting the tooltip.
        /// </summary>
        internal static ShapeKind MapElementType(ItemKind kind)
        {
            switch (kind)
            {
                case ItemKind.Group:
                    return ShapeKind.Group;
                case ItemKind.Line:
                    return ShapeKind.Line;
                case ItemKind.Table:
                    return ShapeKind.Table;
                case ItemKind.Diagram:
                    return ShapeKind.Diagram;
                case ItemKind.Chart:
                    return ShapeKind.Chart;
                case ItemKind.Connector:
                    return ShapeKind.Connector;
                case ItemKind.Page:
                    return ShapeKind.Page;
                case ItemKind.Rectangle:
                    return ShapeKind.Rectangle;
                case ItemKind.Button:
                    return ShapeKind.Button;
                case ItemKind.CheckBox:
                    return ShapeKind.CheckBox;
                case ItemKind.RadioButton:
                    return ShapeKind.RadioButton;
                case ItemKind.Label:
                    return ShapeKind.Label;
                case ItemKind.ListBox:
                    return ShapeKind.ListBox;
                case ItemKind.Filter:
                    return ShapeKind.Filter;
                case ItemKind.ComboBox:
                    return ShapeKind.ComboBox;
                case ItemKind.Freeform:
                    return ShapeKind.Freeform;
                case ItemKind.Zone:
                    return ShapeKind.Zone;
                default:
                    return ShapeKind.Unknown;
                case ItemKind.Ellipse:
                    return ShapeKind.Ellipse;
                case ItemKind.AutoShape:
                case ItemKind.Picture:
                    return ShapeKind.Picture;
            }
        }

        /// <summary>
        /// Dash styles without their own case draw as LongDashDot.
        /// </summary>
        private static DashStyleCode MapDashStyle(CapStyle style)
        {
            switch (style)
            {
                default:
                    return DashStyleCode.LongDashDot;
                case CapStyle.Solid:
                    return DashStyleCode.Solid;
                case CapStyle.Dash:
                    return DashStyleCode.Dash;
                case CapStyle.Dot:
                    return DashStyleCode.Dot;
                case CapStyle.DashDot:
                    return DashStyleCode.DashDot;
                case CapStyle.DashDotDot:
                    return DashStyleCode.DashDotDot;
                case CapStyle.LongDash:
                    return DashStyleCode.LongDash;
                case CapStyle.LongDashDot:
                    return DashStyleCode.LongDashDot;
                case CapStyle.RoundDot:
                    return DashStyleCode.RoundDot;
            }
        }

        /// <summary>
        /// Compound styles without their own case draw as a single line.
        /// </summary>
        private static CompoundStyleCode MapCompoundStyle(ColorRef style)
        {
            switch (style)
            {
                default:
                    return CompoundStyleCode.Single;
                case ColorRef.Single:
                    return CompoundStyleCode.Single;
                case ColorRef.Double:
                    return CompoundStyleCode.Double;
                case ColorRef.ThickThin:
                    return CompoundStyleCode.ThickThin;
                case ColorRef.ThinThick:
                    return CompoundStyleCode.ThinThick;
                case ColorRef.Triple:
                    return CompoundStyleCode.Triple;
            }
        }

        /// <summary>
        /// Unlisted arrow values mean no arrowhead.
        /// </summary>
        private static ArrowKind MapArrowKind(AlignMode mode)
        {
            switch (mode)
            {
                default:
                    return ArrowKind.None;
                case AlignMode.Triangle:
                    return ArrowKind.Triangle;
                case AlignMode.Stealth:
                    return ArrowKind.Stealth;
                case AlignMode.Diamond:
                    return ArrowKind.Diamond;
                case AlignMode.Oval:
                    return ArrowKind.Oval;
                case AlignMode.Open:
                    return ArrowKind.Open;
            }
        }

        /// <summary>
        /// Unlisted widths fall back to Narrow.
        /// </summary>
        private static CapSizeCode MapArrowWidth(FillMode2 width)
        {
            switch (width)
            {
                default:
                    return CapSizeCode.Narrow;
                case FillMode2.Narrow:
                    return CapSizeCode.Narrow;
                case FillMode2.Medium:
                    return CapSizeCode.Medium;
                case FillMode2.Wide:
                    return CapSizeCode.Wide;
            }
        }

        /// <summary>
        /// Unlisted lengths fall back to Short.
        /// </summary>
        private static ArrowSizeCode MapArrowLength(AnchorKind length)
        {
            switch (length)
            {
                default:
                    return ArrowSizeCode.Short;
                case AnchorKind.Short:
                    return ArrowSizeCode.Short;
                case AnchorKind.Medium:
                    return ArrowSizeCode.Medium;
                case AnchorKind.Long:
                    return ArrowSizeCode.Long;
            }
        }

        /// <summary>
        /// Off and any unlisted value give Unchecked, On gives Checked, and Mixed gives
        /// Indeterminate.
        /// </summary>
        private static CheckState MapCheckState(EquipSlot state)
        {
            switch (state)
            {
                default:
                    return CheckState.Unchecked;
                case EquipSlot.Off:
                    return CheckState.Unchecked;
                case EquipSlot.On:
                    return CheckState.Checked;
                case EquipSlot.Mixed:
                    return CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// Each pattern code maps to the System.Drawing.Drawing2D hatch style of the same name. An
        /// unlisted code falls back to Cross.
        /// </summary>
        internal static HatchStyle MapHatchStyle(ChartTypeCode pattern)
        {
            switch (pattern)
            {
                default:
                    return HatchStyle.Cross;
                case ChartTypeCode.Percent05:
                    return HatchStyle.Percent05;
                case ChartTypeCode.Percent10:
                    return HatchStyle.Percent10;
                case ChartTypeCode.Percent20:
                    return HatchStyle.Percent20;
                case ChartTypeCode.Percent30:
                    return HatchStyle.Percent30;
                case ChartTypeCode.Percent40:
                    return HatchStyle.Percent40;
                case ChartTypeCode.Percent50:
                    return HatchStyle.Percent50;
                case ChartTypeCode.Percent60:
                    return HatchStyle.Percent60;
                case ChartTypeCode.Percent70:
                    return HatchStyle.Percent70;
                case ChartTypeCode.Percent75:
                    return HatchStyle.Percent75;
                case ChartTypeCode.Percent80:
                    return HatchStyle.Percent80;
                case ChartTypeCode.Percent90:
                    return HatchStyle.Percent90;
                case ChartTypeCode.Percent25:
                    return HatchStyle.Percent25;
                case ChartTypeCode.LightDownwardDiagonal:
                    return HatchStyle.LightDownwardDiagonal;
                case ChartTypeCode.LightUpwardDiagonal:
                    return HatchStyle.LightUpwardDiagonal;
                case ChartTypeCode.DarkDownwardDiagonal:
                    return HatchStyle.DarkDownwardDiagonal;
                case ChartTypeCode.DarkUpwardDiagonal:
                    return HatchStyle.DarkUpwardDiagonal;
                case ChartTypeCode.WideDownwardDiagonal:
                    return HatchStyle.WideDownwardDiagonal;
                case ChartTypeCode.WideUpwardDiagonal:
                    return HatchStyle.WideUpwardDiagonal;
                case ChartTypeCode.LightVertical:
                    return HatchStyle.LightVertical;
                case ChartTypeCode.LightHorizontal:
                    return HatchStyle.LightHorizontal;
                case ChartTypeCode.NarrowVertical:
                    return HatchStyle.NarrowVertical;
                case ChartTypeCode.NarrowHorizontal:
                    return HatchStyle.NarrowHorizontal;
                case ChartTypeCode.DarkVertical:
                    return HatchStyle.DarkVertical;
                case ChartTypeCode.DarkHorizontal:
                    return HatchStyle.DarkHorizontal;
                case ChartTypeCode.DashedDownwardDiagonal:
                    return HatchStyle.DashedDownwardDiagonal;
                case ChartTypeCode.DashedUpwardDiagonal:
                    return HatchStyle.DashedUpwardDiagonal;
                case ChartTypeCode.DashedVertical:
                    return HatchStyle.DashedVertical;
                case ChartTypeCode.DashedHorizontal:
                    return HatchStyle.DashedHorizontal;
                case ChartTypeCode.SmallConfetti:
                    return HatchStyle.SmallConfetti;
                case ChartTypeCode.LargeConfetti:
                    return HatchStyle.LargeConfetti;
                case ChartTypeCode.ZigZag:
                    return HatchStyle.ZigZag;
                case ChartTypeCode.Wave:
                    return HatchStyle.Wave;
                case ChartTypeCode.DiagonalBrick:
                    return HatchStyle.DiagonalBrick;
                case ChartTypeCode.HorizontalBrick:
                    return HatchStyle.HorizontalBrick;
                case ChartTypeCode.Weave:
                    return HatchStyle.Weave;
                case ChartTypeCode.Plaid:
                    return HatchStyle.Plaid;
                case ChartTypeCode.Divot:
                    return HatchStyle.Divot;
                case ChartTypeCode.DottedGrid:
                    return HatchStyle.DottedGrid;
                case ChartTypeCode.DottedDiamond:
                    return HatchStyle.DottedDiamond;
                case ChartTypeCode.Shingle:
                    return HatchStyle.Shingle;
                case ChartTypeCode.Trellis:
                    return HatchStyle.Trellis;
                case ChartTypeCode.Sphere:
                    return HatchStyle.Sphere;
                case ChartTypeCode.SmallGrid:
                    return HatchStyle.SmallGrid;
                case ChartTypeCode.Cross:
                    return HatchStyle.Cross;
                case ChartTypeCode.SmallCheckerBoard:
                    return HatchStyle.SmallCheckerBoard;
                case ChartTypeCode.LargeCheckerBoard:
                    return HatchStyle.LargeCheckerBoard;
                case ChartTypeCode.OutlinedDiamond:
                    return HatchStyle.OutlinedDiamond;
                case ChartTypeCode.SolidDiamond:
                    return HatchStyle.SolidDiamond;
            }
        }

        /// <summary>
        /// One mapping serves both axes: ApplyText passes the horizontal alignment for the start
        /// value and the vertical alignment for the end value. Unlisted values centre the text.
        /// </summary>
        internal static TextAlignment MapTextDecoration(LineStyle alignment)
        {
            switch (alignment)
            {
                default:
                    return TextAlignment.Center;
                case LineStyle.Left:
                    return TextAlignment.Left;
                case LineStyle.Center:
                    return TextAlignment.Center;
                case LineStyle.Right:
                    return TextAlignment.Right;
                case LineStyle.Justify:
                    return TextAlignment.Justify;
                case LineStyle.Distributed:
                    return TextAlignment.Distributed;
                case LineStyle.Top:
                    return TextAlignment.Top;
                case LineStyle.Middle:
                    return TextAlignment.Middle;
                case LineStyle.Bottom:
                    return TextAlignment.Bottom;
                case LineStyle.VerticalJustify:
                    return TextAlignment.VerticalJustify;
                case LineStyle.VerticalDistributed:
                    return TextAlignment.VerticalDistributed;
            }
        }

        /// <summary>
        /// Unlisted overflow modes wrap the text.
        /// </summary>
        internal static BorderStyle2 MapTextOverflow(ChannelKind overflow)
        {
            switch (overflow)
            {
                default:
                    return BorderStyle2.Wrap;
                case ChannelKind.Overflow:
                    return BorderStyle2.Overflow;
                case ChannelKind.Clip:
                    return BorderStyle2.Clip;
                case ChannelKind.Wrap:
                    return BorderStyle2.Wrap;
                case ChannelKind.Ellipsis:
                    return BorderStyle2.Ellipsis;
            }
        }

        /// <summary>
        /// Start arrow kind, width and length come from the image line format's AlignH,
        /// JustifyFirst and AnchorFirst. End arrow kind, width and length come from AlignV,
        /// JustifySecond and AnchorSecond.
        /// </summary>
        private static void ApplyImageArrows(ImageControl image, Shape shape)
        {
            shape.GetOutlineStyle().SetStartArrowKind(MapArrowKind(image.GetLineFormat().GetAlignH()));
            shape.GetOutlineStyle().SetStartArrowWidth(MapArrowWidth(image.GetLineFormat().GetJustifyFirst()));
            shape.GetOutlineStyle().SetStartArrowLength(MapArrowLength(image.GetLineFormat().GetAnchorFirst()));
            shape.GetOutlineStyle().SetEndArrowKind(MapArrowKind(image.GetLineFormat().GetAlignV()));
            shape.GetOutlineStyle().SetEndArrowWidth(MapArrowWidth(image.GetLineFormat().GetJustifySecond()));
            shape.GetOutlineStyle().SetEndArrowLength(MapArrowLength(image.GetLineFormat().GetAnchorSecond()));
        }

        /// <summary>
        /// Same mapping as ApplyImageArrows, reading the button's line format instead.
        /// </summary>
        private static void ApplyButtonArrows(ButtonControl button, Shape shape)
        {
            shape.GetOutlineStyle().SetStartArrowKind(MapArrowKind(button.GetLineFormat().GetAlignH()));
            shape.GetOutlineStyle().SetStartArrowWidth(MapArrowWidth(button.GetLineFormat().GetJustifyFirst()));
            shape.GetOutlineStyle().SetStartArrowLength(MapArrowLength(button.GetLineFormat().GetAnchorFirst()));
            shape.GetOutlineStyle().SetEndArrowKind(MapArrowKind(button.GetLineFormat().GetAlignV()));
            shape.GetOutlineStyle().SetEndArrowWidth(MapArrowWidth(button.GetLineFormat().GetJustifySecond()));
            shape.GetOutlineStyle().SetEndArrowLength(MapArrowLength(button.GetLineFormat().GetAnchorSecond()));
        }

        /// <summary>
        /// Replaces the shape's selection with a new one that holds the element's properties whose
        /// numeric keys fall in 327 to 336 inclusive. Keys the element does not hold are skipped.
        /// Enum.GetValues returns the members sorted by value, so the options are added in
        /// ascending key order.
        /// </summary>
        private static void ApplySelection(DrawingObject element, Shape shape)
        {
            shape.selection = new Selection3();
            ObjectTable properties = element.GetProperties();
            foreach (PropertyKey key in Enum.GetValues(typeof(PropertyKey)))
            {
                if (!properties.HasProperty(key) || (int)key < 327 || (int)key > 336)
                    continue;
                int value = properties.ReadProperty(key);
                ShapeOption option = new ShapeOption();
                option.SetKey((int)key);
                option.SetValue(value);
                shape.selection.options.Add(option);
            }
        }

        /// <summary>
        /// The rotation is cast to int, which truncates toward zero: 45.7 becomes 45 and -10.5
        /// becomes -10.
        /// </summary>
        private static void ApplyRotation(DrawingObject element, Shape shape)
        {
            shape.SetAngle((int)element.GetRotation());
        }

        /// <summary>
        /// Copies label, description, level, the three state flags, style and source from the
        /// element's entry info into a new EntryModel, which becomes the shape's label. Style and
        /// source pass through their own mapping methods.
        /// </summary>
        private static void ApplyEntry(DrawingObject element, Shape shape)
        {
            ShapeEntry info = element.GetEntryInfo();
            EntryModel entry = new EntryModel();
            entry.SetLabel(info.GetLabel());
            entry.SetDescription(info.GetDescription());
            entry.SetLevel(info.GetLevel());
            entry.SetSelected(info.IsSelected());
            entry.SetHighlighted(info.IsHighlighted());
            entry.SetLocked(info.IsLocked());
            entry.SetStyle(MapCellStyle(info.GetStyle()));
            entry.SetSource(MapRecordSource(info.GetSource()));
            shape.SetLabel(entry);
        }

        /// <summary>
        /// Entry styles without their own case map to Normal.
        /// </summary>
        private static CellStyle MapCellStyle(EntryStyle style)
        {
            switch (style)
            {
                default:
                    return CellStyle.Normal;
                case EntryStyle.None:
                    return CellStyle.None;
                case EntryStyle.Normal:
                    return CellStyle.Normal;
                case EntryStyle.Good:
                    return CellStyle.Good;
                case EntryStyle.Bad:
                    return CellStyle.Bad;
                case EntryStyle.Neutral:
                    return CellStyle.Neutral;
                case EntryStyle.Heading:
                    return CellStyle.Heading;
                case EntryStyle.Title:
                    return CellStyle.Title;
            }
        }

        /// <summary>
        /// Sources within First to Last, or equal to Unknown, are cast straight across, which keeps
        /// their numeric value. This relies on RecordSource using the same numbering. Any other
        /// value becomes Default.
        /// </summary>
        private static RecordSource MapRecordSource(SourceKind source)
        {
            if ((source >= SourceKind.First && source <= SourceKind.Last) || source == SourceKind.Unknown)
                return (RecordSource)source;
            return RecordSource.Default;
        }

        /// <summary>
        /// Builds timeline annotations from the element's sheets and returns without setting
        /// anything when there are none. Disabled sheets are skipped. Each enabled sheet becomes a
        /// span with one node per point path, starting at minX and ending at maxX. If every sheet
        /// is disabled, a holder with an empty span list is still attached.
        /// </summary>
        private static void ApplyTimeline(DrawingObject element, Shape shape)
        {
            ArrayList sheets = element.GetTimeline().GetSheets();
            ItemHolder holder = new ItemHolder();
            ArrayList points = null;
            ArrayList spans = new ArrayList();
            if (sheets.Count == 0)
                return;
            foreach (Sheet sheet in sheets)
            {
                if (!sheet.isEnabled)
                    continue;
                ArrayList nodes = new ArrayList();
                TimelineSpan span = new TimelineSpan();
                NodeState node = null;
                points = sheet.Points;
                foreach (PointPath path in points)
                {
                    node = new NodeState();
                    // The node's mode is mapped from the path's segment source, and the path's
                    // point list becomes the node's children.
                    node.SetMode(MapNodeMode(path.Source));
                    node.SetChildren(path.Points);
                    nodes.Add(node);
                }
                span.SetEntries(nodes);
                span.SetEndOffset(sheet.maxX);
                span.SetStartOffset(sheet.minX);
                spans.Add(span);
            }
            holder.SetItems(spans);
            shape.SetAnnotation(holder);
        }

        /// <summary>
        /// Copies 19 values from the element's object style into new style settings, which are set
        /// as the shape's text block. The theme is mapped from TextAlignment through MapTheme.
        /// Every other setter takes the source value on its own line; for example,
        /// SetSecondaryColor receives FillColor and SetPrimaryColor receives ShadowColor. Follow
        /// those pairings as written when changing them.
        /// </summary>
        private static void ApplyObjectStyle(DrawingObject element, Shape shape)
        {
            ObjectStyle source = element.GetObjectStyle();
            StyleSettings settings = new StyleSettings();
            settings.SetTheme(MapTheme(source.TextAlignment()));
            settings.SetSecondaryColor(source.FillColor());
            settings.SetPrimaryColor(source.ShadowColor());
            settings.SetVisible(source.IsFlipped());
            settings.SetEnabled(source.IsReversed());
            settings.SetOffsetY(source.LeftInset());
            settings.SetWidth(source.TopInset());
            settings.SetRatio(source.GapX());
            settings.SetDepth(source.GapY());
            settings.SetOffsetX(source.Opacity());
            settings.SetScale(source.TranslateX());
            settings.SetThickness(source.TranslateY());
            settings.SetSpacing(source.ScaleX());
            settings.SetOpacity(source.SkewY());
            settings.SetRadius(source.SkewX());
            settings.SetAngle(source.ScaleY());
            settings.SetMargin(source.RightInset());
            settings.SetPadding(source.BottomInset());
            settings.SetTension(source.Weight());
            shape.SetTextBlock(settings);
        }

        /// <summary>
        /// Unlisted segment kinds give an Unknown node mode.
        /// </summary>
        private static NodeMode MapNodeMode(SegmentKind segment)
        {
            switch (segment)
            {
                default:
                    return NodeMode.Unknown;
                case SegmentKind.MoveTo:
                    return NodeMode.MoveTo;
                case SegmentKind.LineTo:
                    return NodeMode.LineTo;
                case SegmentKind.CurveTo:
                    return NodeMode.CurveTo;
                case SegmentKind.Close:
                    return NodeMode.Close;
                case SegmentKind.ArcTo:
                    return NodeMode.ArcTo;
            }
        }

        /// <summary>
        /// Alignments without their own case map to the Outer theme.
        /// </summary>
        private static ThemeSettings MapTheme(Alignment alignment)
        {
            switch (alignment)
            {
                default:
                    return ThemeSettings.Outer;
                case Alignment.None:
                    return ThemeSettings.None;
                case Alignment.Outer:
                    return ThemeSettings.Outer;
                case Alignment.Inner:
                    return ThemeSettings.Inner;
                case Alignment.Perspective:
                    return ThemeSettings.Perspective;
                case Alignment.Reflection:
                    return ThemeSettings.Reflection;
                case Alignment.Glow:
                    return ThemeSettings.Glow;
            }
        }
    }
}
