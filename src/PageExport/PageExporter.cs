/*
 * Turns a workbook's laid-out pages into output: bitmaps, EMF, JPEG, multi-page TIFF, XPS and SVG
 * streams, printed pages, or a full document written through a DocumentRenderer.
 * BuildAllPageEntries or BuildSectionPageEntries must run first. They lay sheets out with
 * TableLayouter and fill Pages with ReportPageRenderer objects, which the per-page and
 * whole-document export methods then index. OpenDocument takes a separate path: RenderDocument
 * lays out every visible sheet and copies each page to outputStream as soon as it is visited.
 * Before that, it resolves hyperlinks into objectMap and collects annotations; afterwards it
 * rewrites label destinations and builds the outline. The renderer field is shared and swapped
 * between an ElementPainter and a DocumentRenderer depending on the path, and many methods first
 * test a flag in Config2.FeatureFlags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using agc;
using App.Pages.Rendering;
using App.Printing;
using App.Records2;
using App.Spreadsheet;
using App.Spreadsheet3;
using arv;
using awf;
using boh;
using bp;
using bwf;
using bwh;
using cgy;
using cjh;
using cko;
using cks;
using Client.Settings2;
using db;
using Evaluation2;
using Formatting3;
using Labels2;
using Links;
using Pdf.Security;
using Ranges2;
using Rendering3;
using ReportLayout;
using Shapes3;
using Spreadsheet.Annotations;
using Spreadsheet3;
using SvgExport;
using TableLayout;
using Writing;

namespace PageExport
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// Holds one workbook's page list and the lookup tables that link resolution, annotation
    /// collection and rendering share; the tables are read by pages only after the methods that
    /// fill them have run.
    /// </summary>
    internal class PageExporter
    {
        /// <summary>
        /// Supplies the sheets, default style and save options; ReleaseMemory is called on it after
        /// each page in the XPS and document paths.
        /// </summary>
        private Metadata7.Workbook2 workbook;
        private Runtime2.Workbook2 runtimeWorkbook;
        private Sheet currentSheet;
        private Hashtable sheetCache;
        /// <summary>
        /// Set by OpenDocument; RenderDocument copies the writer's buffered bytes into it after
        /// every page and once more after VisitEnd.
        /// </summary>
        private Stream outputStream;
        private double[] offsets;
        private CellStyle defaultStyle;
        private int pageIndex;
        private SizeF pageSize;
        /// <summary>
        /// Maps each HyperlinkModel to the Cell it points at; rebuilt from scratch by
        /// CollectLinkTargets, and only the first target found for a link is stored.
        /// </summary>
        private Hashtable objectMap;
        private Hashtable labelRects;
        private Hashtable labelTexts;
        /// <summary>
        /// UpdateLabels uses these three tables together: an objectSources key gives a Cell,
        /// labelTexts of that Cell gives a "page_x_y" string, and labelRects of the same key gives
        /// the LabeledRect to rename.
        /// </summary>
        private Hashtable objectSources;
        /// <summary>
        /// Used as a set: CollectAnnotations stores each TextAnnotation as a key with a null value,
        /// and RenderDocument hands the table to every page.
        /// </summary>
        private Hashtable annotations;
        /// <summary>
        /// PrintPage and RenderPageBitmap replace it with an ElementPainter when it is anything
        /// else, including null; RenderDocument installs a DocumentRenderer and sets the field to
        /// null when it finishes.
        /// </summary>
        internal PageRenderer renderer;
        /// <summary>
        /// Carries the bookmark root in Transport, the compliance level, palette and include-all
        /// options, and the encryption dictionary in Storage, all set by RenderDocument.
        /// </summary>
        internal ConnectionSettings settings;
        private OutputWriter writer;
        private ArrayList entries;
        /// <summary>
        /// ReportPageRenderer objects in output order, built by the two Build methods; OpenDocument
        /// sets it to null after rendering.
        /// </summary>
        internal ArrayList Pages;
        internal Hashtable Anchors;
        internal Hashtable Destinations;
        /// <summary>
        /// Picks the image format from the lower-cased file extension, falling back to
        /// options.GetDefaultImageFormat for a null name, an unknown extension, or when the flag
        /// check passes.
        /// </summary>
        private ImageFormat GetImageFormat(string fileName, ExportOptions options)
        {
            if (!Config2.FeatureFlags.Check(17584))
            {
                if (fileName == null) return options.GetDefaultImageFormat();
                string extension = Path.GetExtension(fileName);
                string key;
                if ((key = extension.ToLower()) != null)
                {
                    // The extension table is built on first use and kept in a static, so every
                    // later call and every instance reuses it.
                    if (LookupCache2.LookupCache2.FormatLookup == null)
                    {
                        Dictionary<string, int> lookup = new Dictionary<string, int>(8);
                        lookup.Add(Config2.FeatureFlags.GetString(388774), 0);
                        lookup.Add(Config2.FeatureFlags.GetString(388786), 1);
                        lookup.Add(Config2.FeatureFlags.GetString(388798), 2);
                        lookup.Add(Config2.FeatureFlags.GetString(388810), 3);
                        lookup.Add(Config2.FeatureFlags.GetString(388824), 4);
                        lookup.Add(Config2.FeatureFlags.GetString(388836), 5);
                        lookup.Add(Config2.FeatureFlags.GetString(388848), 6);
                        lookup.Add(Config2.FeatureFlags.GetString(388860), 7);
                        LookupCache2.LookupCache2.FormatLookup = lookup;
                    }
                    // Two keys map to JPEG (indexes 2 and 3) and two to TIFF (6 and 7); a key
                    // missing from the table skips the switch and reaches the default return.
                    if (LookupCache2.LookupCache2.FormatLookup.TryGetValue(key, out int index)) switch (index)
                        {
                            case 0:
                                return ImageFormat.Bmp;
                            case 1:
                                return ImageFormat.Emf;
                            case 2:
                            case 3:
                                return ImageFormat.Jpeg;
                            case 4:
                                return ImageFormat.Png;
                            case 5:
                                return ImageFormat.Gif;
                            case 6:
                            case 7:
                                return ImageFormat.Tiff;
                        }
                }
            }
            return options.GetDefaultImageFormat();
        }
        /// <summary>
        /// Writes one page as a vector image through PageWriter, using the shared renderer.
        /// </summary>
        internal void WritePage(int index, Stream stream, ExportOptions options)
        {
            try
            {
                // An index at or past the end writes nothing; an index inside the list marks the
                // options as single-page, and a negative one clears that mark.
                if (index >= Pages.Count) return;
                if (index >= 0 && index < Pages.Count) options.SetSinglePage(true);
                if (index < 0) options.SetSinglePage(false);
                ReportPageRenderer page = (ReportPageRenderer)Pages[index];
                PageWriter.Write(page, stream, renderer, options);
            }
            catch (Exception ex)
            {
                // Every failure, including the one a negative index raises when Pages is indexed,
                // surfaces as a FormulaException with code ExportFailed and the original message.
                throw new Errors2.FormulaException(Codes3.ErrorCode.ExportFailed, ex.Message);
            }
        }
        /// <summary>
        /// Exports one page in the format GetImageFormat picks; nothing happens when the flag check
        /// passes.
        /// </summary>
        internal void ExportPageToStream(int index, ExportOptions options, Stream stream)
        {
            if (!Config2.FeatureFlags.Check(17588))
            {
                // No file name is given, so the format depends on GetImageFormat's handling of an
                // empty extension and on the options' default.
                ImageFormat format = GetImageFormat("", options);
                if (format == ImageFormat.Emf)
                {
                    // EMF stays vector: WritePage draws the page, and the stream is rewound so the
                    // caller can read it from the start.
                    WritePage(index, stream, options);
                    stream.Position = 0L;
                    return;
                }
                Bitmap jpegImage;
                if (format == ImageFormat.Jpeg)
                {
                    // A null bitmap means the index was past the end, so nothing is written.
                    jpegImage = RenderPageBitmap(index, options);
                    if (jpegImage == null) return;
                    ImageIO.ImageFormats2.SaveAsJpeg(jpegImage, stream, options.GetJpegQuality());
                    jpegImage.Dispose();
                    jpegImage = null;
                    return;
                }
                else if (format != ImageFormat.Bmp && format != ImageFormat.Png)
                {
                    if (format != ImageFormat.Gif)
                    {
                        if (format == ImageFormat.Tiff)
                        {
                            Encoder saveFlag = Encoder.SaveFlag;
                            EncoderParameters parameters = new EncoderParameters(2);
                            // In GDI+'s EncoderValue, 18 is MultiFrame.
                            parameters.Param[0] = new EncoderParameter(saveFlag, 18L);
                            long compression = 0L;
                            // These are the GDI+ EncoderValue codes: 6 is CompressionNone, 5 Rle,
                            // 2 LZW, 3 CCITT3 and 4 CCITT4. The two CCITT modes set IsMonochrome
                            // before rendering, because they encode bilevel images. Any other mode
                            // leaves the value at 0.
                            switch (options.GetCompression())
                            {
                                case CompressionMode.None:
                                    compression = 6L;
                                    break;
                                case CompressionMode.Rle:
                                    compression = 5L;
                                    break;
                                case CompressionMode.Lzw:
                                    compression = 2L;
                                    break;
                                case CompressionMode.Ccitt3:
                                    options.IsMonochrome = true;
                                    compression = 3L;
                                    break;
                                case CompressionMode.Ccitt4:
                                    options.IsMonochrome = true;
                                    compression = 4L;
                                    break;
                            }
                            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
                            Bitmap bitmap = null;
                            ImageCodecInfo codec = null;
                            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                            // The codec is chosen by comparing each upper-cased FormatDescription
                            // with a configured string; when several match, the last one scanned
                            // wins.
                            for (int i = 0; i < encoders.Length - 1; i++) if (encoders[i].FormatDescription.ToUpper().Equals(Config2.FeatureFlags.GetString(388874))) codec = encoders[i];
                            bitmap = RenderPageBitmap(index, options);
                            bitmap.Save(stream, codec, parameters);
                            bitmap.Dispose();
                            bitmap = null;
                        }
                        else if (options.GetOutputKind() == OutputKind.Xps)
                        {
                            DocumentWriter documentWriter = new DocumentWriter(stream);
                            documentWriter.Format = options.GetRenderFormat();
                            ReportPageRenderer page = (ReportPageRenderer)Pages[index];
                            documentWriter.VisitDocument(page);
                            documentWriter.VisitEnd();
                            stream.Position = 0L;
                        }
                        else if (options.GetOutputKind() == OutputKind.Svg)
                        {
                            SvgWriter svgWriter = new SvgWriter();
                            svgWriter.Format = options.GetRenderFormat();
                            ReportPageRenderer page = (ReportPageRenderer)Pages[index];
                            svgWriter.WriteToStream(page, stream, options.GetDocumentName());
                            svgWriter.VisitEnd();
                            stream.Position = 0L;
                        }
                        return;
                    }
                }
                // This is the common raster path for BMP, PNG and GIF: render, save in that
                // format, rewind, then dispose the bitmap.
                Bitmap pageImage = RenderPageBitmap(index, options);
                if (pageImage == null) return;
                pageImage.Save(stream, format);
                stream.Position = 0L;
                pageImage.Dispose();
                pageImage = null;
            }
        }
        internal void ExportPageToFile(int index, string fileName, ExportOptions options)
        {
            // FileMode.Create replaces any existing file of that name.
            FileStream file = new FileStream(fileName, FileMode.Create);
            ExportPageToStream(index, options, file);
            file.Flush();
            file.Close();
        }
        /// <summary>
        /// Paints one page onto a printer's Graphics. The return value tells the caller whether
        /// more pages follow: true for every page but the last, and false on the last page or when
        /// the flag check passes.
        /// </summary>
        internal bool PrintPage(int index, ExportOptions options, PrintPageEventArgs e)
        {
            if (!Config2.FeatureFlags.Check(17592))
            {
                Graphics graphics = e.Graphics;
                // Points are used as the page unit so that page coordinates map to the printer,
                // and the page is cleared to white before painting.
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.Clear(Color.White);
                ReportPageRenderer current = (ReportPageRenderer)Pages[index];
                if (index > 0)
                {
                    ReportPageRenderer previous = (ReportPageRenderer)Pages[index - 1];
                    // Whenever the previous page came from a different sheet position,
                    // renderer.ClearObjects is called first; ExportDocument and RenderDocument
                    // apply the same rule at each sheet change.
                    if (previous.reportSource.Position() != current.reportSource.Position()) renderer.ClearObjects();
                }
                if (!(renderer is ElementPainter)) renderer = new ElementPainter();
                ((ElementPainter)renderer).Paint(current, graphics);
                renderer.VisitEnd();
                if (index < Pages.Count - 1) return true;
            }
            return false;
        }
        /// <summary>
        /// Rasterizes one page at the DPI in the options; it returns null for an index past the end
        /// and wraps any failure in a FormulaException.
        /// </summary>
        internal Bitmap RenderPageBitmap(int index, ExportOptions options)
        {
            Bitmap bitmap = null;
            ReportPageRenderer page = null;
            try
            {
                if (index >= Pages.Count) return null;
                if (index >= 0 && index < Pages.Count) options.SetSinglePage(true);
                if (index < 0) options.SetSinglePage(false);
                page = (ReportPageRenderer)Pages[index];
                // The pixel size is marginLeft or marginTop times the DPI, rounded up, plus one.
                // For example, marginLeft 8.5 at 96 DPI gives 816 + 1 = 817 pixels.
                bitmap = ImageIO.ImageFormats2.NewBitmap32((int)Math.Ceiling(page.marginLeft * options.GetHorizontalDpi()) + 1, (int)Math.Ceiling(page.marginTop * options.GetVerticalDpi()) + 1);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.Clear(Color.White);
                // Drawing is laid out for 96 DPI, so this factor scales it to the target
                // resolution: at 192 DPI both axes are scaled by 2.
                graphics.ScaleTransform(options.GetHorizontalDpi() / 96f, options.GetVerticalDpi() / 96f);
                if (!(renderer is ElementPainter)) renderer = new ElementPainter();
                ElementPainter painter = (ElementPainter)renderer;
                painter.Format = options.GetRenderFormat();
                painter.monochrome = options.IsMonochrome;
                painter.Paint(page, graphics);
                // The bitmap's own resolution is set so that saved files report the DPI used for
                // rendering.
                bitmap.SetResolution(options.GetHorizontalDpi(), options.GetVerticalDpi());
                painter.VisitEnd();
                graphics.Save();
                graphics.Dispose();
            }
            catch (Exception ex)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ExportFailed, ex.Message);
            }
            // Because && binds tighter than ||, the result is converted to monochrome either when
            // the page prints gridlines or when the options ask for monochrome, even if page is
            // null.
            if (page != null && page.reportSource.ActiveRows().GetPrintGridlines() || options.IsMonochrome) return BitmapConverter.ToMonochrome(bitmap);
            return bitmap;
        }
        /// <summary>
        /// Writes every page into one stream, as a multi-page TIFF or as XPS. It returns true when
        /// it has written something, and false for any other format, leaving the stream untouched.
        /// </summary>
        internal bool ExportDocument(Stream stream, ExportOptions options)
        {
            options.SetSinglePage(false);
            // With a null name, GetImageFormat returns the options' default format.
            ImageFormat format = GetImageFormat(null, options);
            if (format == ImageFormat.Tiff)
            {
                Encoder saveFlag = Encoder.SaveFlag;
                EncoderParameters parameters = new EncoderParameters(2);
                parameters.Param[0] = new EncoderParameter(saveFlag, 18L);
                long compression = 0L;
                switch (options.GetCompression())
                {
                    case CompressionMode.None:
                        compression = 6L;
                        break;
                    case CompressionMode.Rle:
                        compression = 5L;
                        break;
                    case CompressionMode.Lzw:
                        compression = 2L;
                        break;
                    case CompressionMode.Ccitt3:
                        options.IsMonochrome = true;
                        compression = 3L;
                        break;
                    case CompressionMode.Ccitt4:
                        options.IsMonochrome = true;
                        compression = 4L;
                        break;
                }
                parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
                Bitmap image = null;
                int frameCount = 0;
                ImageCodecInfo codec = null;
                ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                for (int i = 0; i < encoders.Length - 1; i++) if (encoders[i].FormatDescription.ToUpper().Equals(Config2.FeatureFlags.GetString(388886))) codec = encoders[i];
                int lastPosition = -1;
                // The first page is saved with MultiFrame, and each later page is appended with
                // SaveAdd. For three pages, frame 0 is saved, frames 1 and 2 are added, and the
                // flush follows frame 2.
                for (int pageNumber = 0; pageNumber < Pages.Count; pageNumber++)
                {
                    ReportPageRenderer page = (ReportPageRenderer)Pages[pageNumber];
                    // The renderer is cleared whenever the sheet position changes between
                    // consecutive pages.
                    if (page.reportSource.Position() != lastPosition && lastPosition != -1) renderer.ClearObjects();
                    if (frameCount == 0)
                    {
                        image = RenderPageBitmap(pageNumber, options);
                        image.Save(stream, codec, parameters);
                    }
                    else
                    {
                        // In GDI+'s EncoderValue, 23 is FrameDimensionPage, the value that makes
                        // SaveAdd append a page.
                        parameters.Param[0] = new EncoderParameter(saveFlag, 23L);
                        Bitmap frame = RenderPageBitmap(pageNumber, options);
                        image.SaveAdd(frame, parameters);
                        frame.Dispose();
                        frame = null;
                    }
                    // After the last frame, the value 20 (EncoderValue.Flush) closes the
                    // multi-frame file. With a single page, this happens right after the first
                    // Save.
                    if (frameCount == Pages.Count - 1)
                    {
                        parameters.Param[0] = new EncoderParameter(saveFlag, 20L);
                        image.SaveAdd(parameters);
                    }
                    frameCount++;
                    lastPosition = page.reportSource.Position();
                }
                // A non-null image means at least one page was written; the stream is rewound and
                // the first frame disposed.
                if (image != null)
                {
                    stream.Position = 0L;
                    image.Dispose();
                    image = null;
                    return true;
                }
                // With no pages, a blank bitmap of fixed size is saved instead, converted to
                // monochrome when the options ask, so the output still holds one frame.
                Bitmap blank = ImageIO.ImageFormats2.NewBitmap32(793, 1122);
                image = blank;
                if (options.IsMonochrome)
                {
                    image = BitmapConverter.ToMonochrome(blank);
                    image.Save(stream, codec, parameters);
                    return true;
                }
                image.Save(stream, codec, parameters);
                return true;
            }
            else if (options.GetOutputKind() == OutputKind.Xps)
            {
                DocumentWriter documentWriter = new DocumentWriter(stream);
                documentWriter.Format = options.GetRenderFormat();
                int lastPosition = -1;
                int pageNumber = 0;
                while (pageNumber < Pages.Count)
                {
                    ReportPageRenderer page = (ReportPageRenderer)Pages[pageNumber];
                    // The writer's objects are cleared at each sheet change, following the same
                    // rule as the TIFF path.
                    if (page.reportSource.Position() != lastPosition && lastPosition != -1) documentWriter.ClearObjects();
                    // A full garbage collection runs every 50 pages, skipping page 0, to limit
                    // memory over long documents.
                    if (pageNumber % 50 == 0 && pageNumber != 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    // An exception from one page is swallowed, so that page is left out and the
                    // remaining pages are still written.
                    try
                    {
                        documentWriter.VisitDocument(page);
                    }
                    catch (Exception)
                    {
                    }
                    lastPosition = page.reportSource.Position();
                    workbook.ReleaseMemory();
                    pageNumber++;
                }
                // An empty page list still produces one page. It takes the first sheet's paper
                // size when there is a sheet, and otherwise the fixed width and height in points
                // above.
                if (Pages.Count == 0)
                {
                    SizeElement emptyPage = null;
                    double width = 595.2755905511812;
                    double height = 841.8897637795276;
                    if (workbook != null && workbook.GetSheets().Count > 0)
                    {
                        PageSetup setup = workbook.GetSheets().GetByIndex(0).ActiveRows();
                        DrawingHelpers.GetPaperSize(setup, out width, out height);
                        // The paper size is multiplied by 72, the number of points in an inch.
                        width *= 72d;
                        height *= 72d;
                    }
                    emptyPage = new SizeElement((float)width, (float)height);
                    documentWriter.VisitDocument(emptyPage);
                }
                documentWriter.VisitEnd();
                stream.Position = 0L;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lays out every sheet and fills Pages; this runs only when the flag check passes, the
        /// opposite sense to most methods here.
        /// </summary>
        internal void BuildAllPageEntries(ExportOptions options)
        {
            if (Config2.FeatureFlags.Check(17596))
            {
                CollectLinkTargets();
                defaultStyle = workbook.GetDefaultStyle();
                TableLayouter layouter = new TableLayouter(workbook);
                foreach (Sheet sheet in workbook.GetSheets()) layouter.Render(sheet, options);
                Pages = new ArrayList();
                int lastPosition = -1;
                int pageNumber = 1;
                for (int i = 0; i < layouter.pages.Count; i++)
                {
                    PageItem item = (PageItem)layouter.pages[i];
                    Sheet owner = workbook.GetSheets().GetByIndex(item.sheetIndex);
                    // At each change of sheet, and on the first page, numbering restarts at the
                    // sheet's first page number when GetUseFirstPageNumber returns false. Example:
                    // sheet A, where it returns true, has three pages numbered 1, 2 and 3; sheet B
                    // then returns false with first number 10, so its pages are numbered 10 and
                    // 11.
                    if (owner.Position() != lastPosition && !owner.ActiveRows().GetUseFirstPageNumber()) pageNumber = owner.ActiveRows().GetFirstPageNumber();
                    // Each page receives its own number, the total page count and the whole layout
                    // list.
                    ReportPageRenderer page = new ReportPageRenderer(owner, item, pageNumber, layouter.pages.Count, layouter.pages, options, this);
                    pageNumber++;
                    lastPosition = owner.Position();
                    Pages.Add(page);
                }
            }
        }
        /// <summary>
        /// Like BuildAllPageEntries, but lays out only the given sheet and records it as
        /// currentSheet; pages still find their owning sheet through item.sheetIndex.
        /// </summary>
        internal void BuildSectionPageEntries(Sheet sheet, ExportOptions options)
        {
            if (Config2.FeatureFlags.Check(17600))
            {
                CollectLinkTargets();
                defaultStyle = workbook.GetDefaultStyle();
                currentSheet = sheet;
                TableLayouter layouter = new TableLayouter(workbook);
                layouter.Render(sheet, options);
                Pages = new ArrayList();
                int lastPosition = -1;
                int pageNumber = 1;
                for (int i = 0; i < layouter.pages.Count; i++)
                {
                    PageItem item = (PageItem)layouter.pages[i];
                    Sheet owner = workbook.GetSheets().GetByIndex(item.sheetIndex);
                    if (owner.Position() != lastPosition && !owner.ActiveRows().GetUseFirstPageNumber()) pageNumber = owner.ActiveRows().GetFirstPageNumber();
                    ReportPageRenderer page = new ReportPageRenderer(owner, item, pageNumber, layouter.pages.Count, layouter.pages, options, this);
                    pageNumber++;
                    lastPosition = owner.Position();
                    Pages.Add(page);
                }
            }
        }
        /// <summary>
        /// Renders the whole workbook into stream. A seekable stream is rewound afterwards, and
        /// Pages is cleared; any failure becomes a FormulaException with code ExportFailed.
        /// </summary>
        internal void OpenDocument(Stream stream)
        {
            try
            {
                outputStream = stream;
                RenderDocument();
                if (outputStream.CanSeek) outputStream.Seek(0L, SeekOrigin.Begin);
                Pages = null;
            }
            catch (Exception ex)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ExportFailed, ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds objectMap from the hyperlinks in every visible worksheet, both those returned
        /// by PageBreakSource and those on drawing objects; it does nothing when the flag check
        /// fails.
        /// </summary>
        private void CollectLinkTargets()
        {
            if (Config2.FeatureFlags.Check(17604))
            {
                Hashtable records = new Hashtable();
                // Named records are keyed by GetSpeciesName; if two records share a name, the
                // later one overwrites the earlier.
                foreach (PokemonRecord record in workbook.GetSheets().GetNamedRecords()) records[record.GetSpeciesName()] = record;
                objectMap = new Hashtable();
                for (int i = 0; i < workbook.GetSheets().Count; i++)
                {
                    Sheet sheet = workbook.GetSheets().GetByIndex(i);
                    if (sheet.Kind() == ChunkKind.Worksheet && sheet.IsVisible())
                    {
                        for (int j = 0; j < sheet.PageBreakSource().Count; j++)
                        {
                            HyperlinkModel link = sheet.PageBreakSource().GetLink(j);
                            ResolveLinkTarget(records, link);
                        }
                        foreach (DrawingObject shape in sheet.EnsureLinks())
                        {
                            HyperlinkModel shapeLink = shape.GetHyperlink();
                            if (shapeLink != null) ResolveLinkTarget(records, shapeLink);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the Cell a hyperlink points to and stores it in objectMap. The address is handled
        /// either as a sheet-and-cell reference or as the name of a record.
        /// </summary>
        private void ResolveLinkTarget(Hashtable records, HyperlinkModel link)
        {
            if (Config2.FeatureFlags.Check(17608)) return;
            string address = link.Address.ToLower();
            if (address.IndexOf(Config2.FeatureFlags.GetString(388898)) != -1)
            {
                char[] separators = {'!'};
                // Splitting on '!' puts the sheet name in parts[0] and the rest in parts[1]; for
                // example, 'data'!c4 gives 'data' and c4.
                string[] parts = address.Split(separators);
                // The cell part must pass three configured string checks, and
                // WorkbookUtilities.IsCellReference must accept it, before any lookup is made.
                if (parts[1] != null && parts[1] != Config2.FeatureFlags.GetString(861) && parts[1].IndexOf(Config2.FeatureFlags.GetString(388904)) == -1 && WorkbookUtilities.IsCellReference(parts[1]))
                {
                    string sheetName = parts[0];
                    // A quoted sheet name loses its first and last characters, so 'q1 data'
                    // becomes q1 data.
                    if (sheetName[0] == '\'') sheetName = sheetName.Substring(1, sheetName.Length - 2);
                    Sheet target = workbook.GetSheets().GetByName(sheetName);
                    if (target != null)
                    {
                        try
                        {
                            // A configured substring is replaced before parsing; a parse or lookup
                            // failure is swallowed, which leaves the link unmapped.
                            parts[1] = parts[1].Replace(Config2.FeatureFlags.GetString(388910), Config2.FeatureFlags.GetString(861));
                            SpreadsheetUtils.ParseCellAddress(parts[1], out int row, out int column);
                            Cell cell = target.SheetData().GetCell(row, column, false);
                            // An existing entry is kept, so the first target resolved for a link
                            // stays.
                            if (objectMap[link] == null) objectMap.Add(link, cell);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else if (records.Contains(link.Address))
            {
                PokemonRecord record = (PokemonRecord)records[link.Address];
                int sheetIndex = 0;
                // Only the first linked range is used; a record with no ranges leaves the link
                // unmapped.
                Range2[] ranges = record.GetLinkedRecords();
                if (ranges != null && ranges.Length != 0)
                {
                    Range2 range = ranges[0];
                    sheetIndex = range.Worksheet.SheetIndex();
                    Cell cell = workbook.GetSheets().GetByIndex(sheetIndex).SheetData().GetCell(range.Column, range.Row, false);
                    if (objectMap[link] == null) objectMap.Add(link, cell);
                }
            }
        }
        /// <summary>
        /// Writes the whole workbook through a DocumentRenderer, one page at a time; it does
        /// nothing when the flag check passes.
        /// </summary>
        private void RenderDocument()
        {
            if (Config2.FeatureFlags.Check(17612)) return;
            // The workbook's save options must be an ImageOptions, or the cast throws; its
            // settings are copied into settings and into the ExportOptions that layout uses.
            ImageOptions imageOptions = (ImageOptions)workbook.GetSaveOptions();
            settings.Transport = imageOptions.bookmarkOptions;
            settings.Policy = imageOptions.complianceLevel;
            settings.Options = imageOptions.GetPalette();
            settings.AutoSave = imageOptions.GetIncludeAll();
            ExportOptions options = new ExportOptions();
            options.SetEmbedFonts(imageOptions.GetEmbedFonts());
            options.SetImageSource(imageOptions.GetImageSource());
            // Pages are buffered here and copied to outputStream one at a time.
            writer = new OutputWriter();
            renderer = new DocumentRenderer(writer, settings);
            renderer.Format = imageOptions.ImageType;
            CollectLinkTargets();
            CollectAnnotations(settings.Transport);
            defaultStyle = workbook.GetDefaultStyle();
            // When settings.Options is set, the encryption dictionary is built and computed before
            // any page is visited.
            if (settings.Options != null)
            {
                settings.Storage = new EncryptionDictionary(((DocumentRenderer)renderer).GetDocument(), settings.Options);
                settings.Storage.ComputeEncryption();
            }
            TableLayouter layouter = new TableLayouter(workbook);
            int validationIndex;
            foreach (Sheet sheet in workbook.GetSheets())
                if (sheet.IsVisible())
                {
                    // Validation items not yet evaluated are evaluated before the sheet is laid
                    // out.
                    if (sheet.EnsureValidation() != null && sheet.EnsureValidation().Count > 0)
                    {
                        validationIndex = 0;
                        for (; validationIndex < sheet.EnsureValidation().Count; validationIndex++)
                            if (sheet.IsVisible() && !sheet.EnsureValidation().GetItem(validationIndex).isEvaluated)
                                sheet.EnsureValidation().GetItem(validationIndex).Evaluate();
                    }
                    layouter.Render(sheet, options);
                }
            int lastSheet = -1;
            int pageNumber = 1;
            for (int position = 0; position < layouter.pages.Count; position++)
            {
                PageItem item = (PageItem)layouter.pages[position];
                // The renderer's objects are cleared at each change of sheet, and every 200 pages
                // a full garbage collection runs.
                if (item.sheetIndex != lastSheet && lastSheet != -1) renderer.ClearObjects();
                if (position % 200 == 0 && position != 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                Sheet owner = workbook.GetSheets().GetByIndex(item.sheetIndex);
                // Numbering follows the same restart rule as BuildAllPageEntries, keyed here on
                // sheetIndex.
                if (item.sheetIndex != lastSheet && !owner.ActiveRows().GetUseFirstPageNumber()) pageNumber = owner.ActiveRows().GetFirstPageNumber();
                ReportPageRenderer page = new ReportPageRenderer(owner, item, pageNumber, layouter.pages.Count, layouter.pages, options, this);
                pageNumber++;
                // Every page shares the same link, annotation and label tables, so labels recorded
                // while rendering are visible to UpdateLabels afterwards.
                page.objectMap = objectMap;
                page.annotations = annotations;
                page.objectSources = objectSources;
                page.labelTexts = labelTexts;
                page.labelRects = labelRects;
                // Gridlines or monochrome output turn on the renderer's dirty flag for this page.
                renderer.SetDirty(owner.ActiveRows().GetPrintGridlines() || options != null && options.IsMonochrome);
                renderer.VisitDocument(page);
                lastSheet = item.sheetIndex;
                // The page's bytes are copied to outputStream and the buffer is emptied, so only
                // one page is held in memory at a time.
                writer.WriteTo(outputStream);
                writer.Clear();
                workbook.ReleaseMemory();
                page = null;
            }
            // With no pages laid out, one empty page is written so the document is not empty.
            if (layouter.pages.Count == 0) WriteEmptyPage((DocumentRenderer)renderer);
            // Labels and the outline need every page to have been visited, and both must run
            // before VisitEnd, whose final output the last WriteTo copies.
            UpdateLabels();
            BuildOutline();
            renderer.VisitEnd();
            writer.WriteTo(outputStream);
            writer.Close();
            writer = null;
            layouter = null;
            renderer = null;
        }
        /// <summary>
        /// Adds one blank page sized from the first sheet's paper setup, or the fixed default size
        /// in points when there is no sheet.
        /// </summary>
        private void WriteEmptyPage(DocumentRenderer target)
        {
            SizeElement emptyPage = null;
            double width = 595.2755905511812;
            double height = 841.8897637795276;
            if (workbook != null && workbook.GetSheets().Count > 0)
            {
                PageSetup setup = workbook.GetSheets().GetByIndex(0).ActiveRows();
                DrawingHelpers.GetPaperSize(setup, out width, out height);
                width *= 72d;
                height *= 72d;
            }
            emptyPage = new SizeElement((float)width, (float)height);
            renderer.VisitDocument(emptyPage);
        }
        /// <summary>
        /// Points each label's link destination at its final page and position. It runs only when
        /// the renderer is a DocumentRenderer and objectSources has entries.
        /// </summary>
        private void UpdateLabels()
        {
            if (Config2.FeatureFlags.Check(17616)) return;
            if (renderer is DocumentRenderer && objectSources != null && objectSources.Count > 0)
            {
                foreach (object key in objectSources.Keys)
                {
                    Cell cell = (Cell)objectSources[key];
                    string text = (string)labelTexts[cell];
                    if (text != null && text.Length > 0)
                    {
                        char[] separators = {'_'};
                        // The label text has the form page_x_y: "3_72.5_140" gives page 3 at point
                        // (72.5, 140).
                        string[] parts = text.Split(separators);
                        int targetPage = int.Parse(parts[0]);
                        float x = float.Parse(parts[1]);
                        float y = float.Parse(parts[2]);
                        LabeledRect rect = (LabeledRect)labelRects[key];
                        // Links are renamed before the rect's label changes, because the match
                        // compares each link with the old label.
                        foreach (LinkElement link in ((DocumentRenderer)renderer).GetDocument().GetLinkTable().Links)
                            if (link.GetName() == rect.Label()) link.SetName((string)labelTexts[cell]);
                        rect.SetLabel((string)labelTexts[cell]);
                        ((DocumentRenderer)renderer).GetDocument().GetLinkTable().Destinations[rect.Label()] = new ElementAttributes(targetPage, new PointF(x, y));
                    }
                }
            }
        }
        /// <summary>
        /// Adds outline entries starting from the bookmark root at level 0; with no root, no
        /// outline is built.
        /// </summary>
        private void BuildOutline()
        {
            if (settings.Transport == null) return;
            AddOutlineEntries(settings.Transport, 0);
        }
        /// <summary>
        /// Records each annotation whose kind is non-null, together with its descendants; a node
        /// with a null kind is skipped along with its whole subtree.
        /// </summary>
        private void CollectAnnotations(TextAnnotation annotation)
        {
            if (annotation != null && annotation.GetKind() != null)
            {
                annotations[annotation] = null;
                if (annotation != null && annotation.GetItems() != null && annotation.GetItems().Count > 0)
                {
                    foreach (TextAnnotation child in annotation.GetItems()) CollectAnnotations(child);
                }
            }
        }
        /// <summary>
        /// Adds an outline entry for each labeled annotation, going depth-first; it runs only when
        /// the flag check passes.
        /// </summary>
        private void AddOutlineEntries(TextAnnotation annotation, int level)
        {
            if (Config2.FeatureFlags.Check(17620) && annotation != null)
            {
                ElementAttributes attributes = new ElementAttributes(annotation.segmentIndex, annotation.anchor);
                // An unlabeled node adds no entry and lowers the level, so its children land on
                // the node's own level. For example, an unlabeled root at 0 goes to -1, then back
                // to 0 for its children; a labeled root at 0 puts its children at 1.
                if (annotation.GetLabel() != null && annotation.GetLabel().Length != 0) ((DocumentRenderer)renderer).GetDocument().GetOutline().AddEntry(annotation.GetLabel(), level, attributes, annotation.GetHidden()); else level--;
                if (annotation.GetItems() != null && annotation.GetItems().Count > 0)
                {
                    level++;
                    foreach (TextAnnotation child in annotation.GetItems()) AddOutlineEntries(child, level);
                }
            }
        }
    }
}
