/*
 * Writes a drawing as an SVG document by acting as the visitor the drawing item calls back.
 * WriteToStream opens an XmlTextWriter, and the Visit methods write the root, groups, paths,
 * lines, text and images as the item walks its contents. Gradient, texture and hatch fills are
 * referenced by id from the shape and stored in the brushes table; WriteDefinitions emits them
 * when the page ends. A single counter hands out ids for clip paths, images and brushes.
 * Attributes must be written before any child element, and that fixes the order of several steps.
 */
using App.Pages.Rendering;
using bls;
using BrushRecords;
using Config2;
using FormatHelpers;
using Formatting2;
using GradientBrushes;
using ImageIO;
using Images;
using Lines2;
using ll;
using Metrics;
using Naming;
using PathWriting;
using ShapeChecks;
using ShapeRendering4;
using Shapes3;
using sw;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Xml;
using wc;
using xa;
using xe;
using zw;

namespace SvgExport
{
    internal class SvgWriter : PageRenderer
    {
        /// <summary>
        /// NextId post-increments this value, so the first id handed out is 0.
        /// </summary>
        private long nextId;
        /// <summary>
        /// Created for each document from the output path; used only when images are written as
        /// separate files.
        /// </summary>
        private OutputPathResolver pathResolver;
        private XmlTextWriter writer;
        /// <summary>
        /// The constructor sets this to true, so WriteImage embeds raster data as base64. When it
        /// is false, images go to files named by pathResolver.
        /// </summary>
        private bool embedImages;
        /// <summary>
        /// Maps each id to a LinearGradientBrush2 or a BrushRecord. It fills up while shapes are
        /// visited and is read back in WriteDefinitions.
        /// </summary>
        private Hashtable brushes = new Hashtable();

        public SvgWriter()
        {
            this.embedImages = true;
        }

        public void WriteToStream(DrawItem item, Stream output, string outputPath)
        {
            this.WriteDocument(item, output, outputPath);
        }

        public override void VisitLink(ImageElement image)
        {
            this.WriteImage(image);
        }

        public override void VisitMark(LineSegment line)
        {
            // Writes nothing when the atbg(7800) check is true, or when the line or its pen is
            // null.
            if (!FeatureFlags.atbg(7800))
            {
                if ((line != null) && (line.Stroke != null))
                {
                    this.writer.WriteStartElement(FeatureFlags.atbh(234516), null);
                    // The value joins the start and end points with atbh separators, and each
                    // point is formatted by SvgFormat.FormatPoint.
                    string points = FeatureFlags.atbh(234528) + SvgFormat.FormatPoint(line.Start) + FeatureFlags.atbh(234536) + SvgFormat.FormatPoint(line.End);
                    this.WriteAttribute(FeatureFlags.atbh(234546), points);
                    this.WriteColorAttribute(FeatureFlags.atbh(234552), line.Stroke.Color);
                    this.WriteNumberAttribute(FeatureFlags.atbh(234568), line.Stroke.Width);
                    // DashStyle value 0 is Solid, so the dash cap and dash array attributes appear
                    // only for pens that are not solid; the cap name is lower-cased.
                    if ((int) line.Stroke.DashStyle != 0)
                    {
                        this.WriteAttribute(FeatureFlags.atbh(234596), SvgFormat.FormatDashCap(line.Stroke.DashCap).ToLower());
                        this.WriteAttribute(FeatureFlags.atbh(234628), SvgFormat.FormatDashArray(line.Stroke.DashPattern()));
                    }
                    this.WriteAttribute(FeatureFlags.atbh(234664), FeatureFlags.atbh(234676));
                    this.writer.WriteEndElement();
                }
            }
        }

        public override void VisitBlockStart(DrawingGroup group)
        {
            if (FeatureFlags.atbg(7788))
            {
                // The clip path is written before the group's start element. WriteClipPath emits
                // elements, and XmlTextWriter rejects attributes once an element has child
                // content, so writing it later would make the group's own attributes fail.
                bool hasFill = ShapeQueries.HasFill(group);
                string clipId = "";
                if (hasFill)
                {
                    clipId = this.WriteClipPath(group.imethod_1());
                }
                this.writer.WriteStartElement(FeatureFlags.atbh(233350), null);
                if ((group.imethod_0() != null) || hasFill)
                {
                    if (group.imethod_0() != null)
                    {
                        float[] elements = group.imethod_0().Elements;
                        // The six matrix elements are formatted with FormatNumber rather than
                        // SvgFormat.FormatMatrix, then placed into the atbh format string.
                        object[] args = new object[] { FormatNumber(elements[0]), FormatNumber(elements[1]), FormatNumber(elements[2]), FormatNumber(elements[3]), FormatNumber(elements[4]), FormatNumber(elements[5]) };
                        this.WriteAttribute(FeatureFlags.atbh(233356), string.Format(FeatureFlags.atbh(233378), args));
                    }
                    if (hasFill)
                    {
                        // Points to the clip path through the id that WriteClipPath returned,
                        // wrapped in an atbh prefix and suffix.
                        this.WriteAttribute(FeatureFlags.atbh(233444), FeatureFlags.atbh(233466) + clipId + FeatureFlags.atbh(233480));
                    }
                }
                // For an eal group, one attribute is built from the fields xun to xur, and then a
                // child path is drawn from the rectangle in xus.
                if (group is eal)
                {
                    eal clipped = (eal) group;
                    object[] parts = new object[] { FeatureFlags.atbh(233494), clipped.xun, FeatureFlags.atbh(233502), clipped.xuo, FeatureFlags.atbh(233508), clipped.xup, FeatureFlags.atbh(233514), clipped.xuq, FeatureFlags.atbh(233520), clipped.xur };
                    // This attribute has to come before the child element started below, because
                    // no attribute can follow child content.
                    this.WriteAttribute(FeatureFlags.atbh(233486), string.Concat(parts));
                    BoundedShape shape = BoundedShape.CreateRectangle(clipped.xus);
                    this.writer.WriteStartElement(FeatureFlags.atbh(233526), null);
                    PathDataWriter pathWriter = new PathDataWriter();
                    // Passes true, so the rectangle's own matrix, if it has one, is applied to the
                    // coordinates.
                    string pathData = pathWriter.ConvertPath(shape, true);
                    this.WriteAttribute(FeatureFlags.atbh(233538), pathData);
                    this.WriteAttribute(FeatureFlags.atbh(233544), FeatureFlags.atbh(233560));
                    this.WriteAttribute(FeatureFlags.atbh(233572), FeatureFlags.atbh(233584));
                    this.WriteAttribute(FeatureFlags.atbh(233598), FeatureFlags.atbh(233626));
                    this.writer.WriteEndElement();
                }
            }
        }

        public override void VisitLineStart(SizeElement size)
        {
            if (FeatureFlags.atbg(7780))
            {
                // Runs only when the atbg(7780) check is true; the document is indented and
                // declared standalone.
                this.writer.Formatting = System.Xml.Formatting.Indented;
                this.writer.WriteStartDocument(true);
                this.writer.WriteStartElement(FeatureFlags.atbh(232480), null);
                this.writer.WriteAttributeString(FeatureFlags.atbh(232490), FeatureFlags.atbh(232504));
                this.writer.WriteAttributeString(FeatureFlags.atbh(232560), FeatureFlags.atbh(232586));
                this.writer.WriteAttributeString(FeatureFlags.atbh(232646), "" + size.Width() + FeatureFlags.atbh(232660));
                this.writer.WriteAttributeString(FeatureFlags.atbh(232668), "" + size.Height() + FeatureFlags.atbh(232684));
                // This child is closed at once. The two elements opened after it stay open for the
                // page content, and VisitLineEnd closes them.
                this.writer.WriteStartElement(FeatureFlags.atbh(232692), null);
                this.writer.WriteAttributeString(FeatureFlags.atbh(232698), FeatureFlags.atbh(232706));
                this.writer.WriteEndElement();
                this.writer.WriteStartElement(FeatureFlags.atbh(232728), null);
                this.writer.WriteAttributeString(FeatureFlags.atbh(232734), FeatureFlags.atbh(232742));
                this.writer.WriteStartElement(FeatureFlags.atbh(232762), null);
                this.writer.WriteAttributeString(FeatureFlags.atbh(232768), FeatureFlags.atbh(232790));
            }
        }

        public override void VisitLineEnd(SizeElement size)
        {
            // Closes the two elements that VisitLineStart left open, then writes the definitions
            // as the last child of the root before closing it, so every brush registered during
            // the page is included.
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            this.WriteDefinitions();
            this.writer.WriteEndElement();
            this.writer.WriteEndDocument();
        }

        public override void VisitBlockEnd(DrawingGroup group)
        {
            this.writer.WriteEndElement();
        }

        public override void VisitText(TextBlock text)
        {
            if (!FeatureFlags.atbg(7792))
            {
                // Position, font, color, decoration and transform attributes come first; the text
                // content is written last because no attribute can follow it.
                this.writer.WriteStartElement(FeatureFlags.atbh(233632), null);
                this.WriteNumberAttribute(FeatureFlags.atbh(233644), text.GetOrigin().X);
                this.WriteNumberAttribute(FeatureFlags.atbh(233650), text.GetOrigin().Y);
                FontDescriptor font = text.GetFontDescriptor();
                this.WriteAttribute(FeatureFlags.atbh(233656), font.GetFamilyName());
                this.WriteNumberAttribute(FeatureFlags.atbh(233682), font.GetSize());
                this.WriteColorAttribute(FeatureFlags.atbh(233704), text.GetForeColor());
                if (font.IsUnderline())
                {
                    this.WriteAttribute(FeatureFlags.atbh(233716), FeatureFlags.atbh(233742));
                }
                if (font.IsStrikeout())
                {
                    this.WriteAttribute(FeatureFlags.atbh(233754), FeatureFlags.atbh(233778));
                }
                if (text.imethod_0() != null)
                {
                    float[] elements = text.imethod_0().Elements;
                    object[] args = new object[] { FormatNumber(elements[0]), FormatNumber(elements[1]), FormatNumber(elements[2]), FormatNumber(elements[3]), FormatNumber(elements[4]), FormatNumber(elements[5]) };
                    this.WriteAttribute(FeatureFlags.atbh(233794), string.Format(FeatureFlags.atbh(233816), args));
                }
                this.writer.WriteString(text.Text);
                this.writer.WriteEndElement();
            }
        }

        public override void VisitImageStart(BoundedShape shape)
        {
            if (FeatureFlags.atbg(7796))
            {
                // Leaves the path element open for VisitImageEnd to close, so anything visited in
                // between becomes its children.
                this.writer.WriteStartElement(FeatureFlags.atbh(234202), null);
                PathDataWriter pathWriter = new PathDataWriter();
                // Passes false so the coordinates stay untransformed; the shape's matrix is
                // written as its own attribute further down.
                string pathData = pathWriter.ConvertPath(shape, false);
                this.WriteAttribute(FeatureFlags.atbh(234214), pathData);
                if (shape.outlinePen != null)
                {
                    this.WriteColorAttribute(FeatureFlags.atbh(234220), shape.outlinePen.Color);
                    this.WriteNumberAttribute(FeatureFlags.atbh(234236), shape.outlinePen.Width);
                    if ((int) shape.outlinePen.DashStyle != 0)
                    {
                        this.WriteAttribute(FeatureFlags.atbh(234264), SvgFormat.FormatDashCap(shape.outlinePen.DashCap).ToLower());
                        this.WriteAttribute(FeatureFlags.atbh(234296), SvgFormat.FormatDashArray(shape.outlinePen.DashPattern()));
                    }
                }
                else
                {
                    // With no outline pen, a fixed atbh value and a width of 0 are written
                    // instead.
                    this.WriteAttribute(FeatureFlags.atbh(234332), FeatureFlags.atbh(234348));
                    this.WriteNumberAttribute(FeatureFlags.atbh(234360), 0f);
                }
                if (shape.GetBrush() != null)
                {
                    // Solid brushes are written inline as a color. Texture and hatch brushes
                    // become image pattern entries through WriteBrushImage, and gradients are
                    // stored by id for WriteDefinitions. Any other Brush type writes no fill
                    // attribute.
                    if (shape.GetBrush() is SolidBrush)
                    {
                        SolidBrush brush = (SolidBrush) shape.GetBrush();
                        this.WriteColorAttribute(FeatureFlags.atbh(234388), brush.Color);
                    }
                    else if (shape.GetBrush() is TextureBrush)
                    {
                        TextureBrush textureBrush = shape.GetBrush() as TextureBrush;
                        this.WriteTextureBrush(textureBrush);
                    }
                    else if (shape.GetBrush() is HatchBrush)
                    {
                        this.WriteHatchBrush((HatchBrush) shape.GetBrush());
                    }
                    else if (shape.GetBrush() is LinearGradientBrush2)
                    {
                        LinearGradientBrush2 gradient = (LinearGradientBrush2) shape.GetBrush();
                        // The reference written here resolves only because WriteDefinitions later
                        // emits a definition under the same id.
                        long id = this.NextId();
                        this.brushes[id] = gradient;
                        this.WriteAttribute(FeatureFlags.atbh(234400), FeatureFlags.atbh(234412) + id + FeatureFlags.atbh(234440));
                    }
                }
                else
                {
                    this.WriteAttribute(FeatureFlags.atbh(234446), FeatureFlags.atbh(234458));
                }
                if (shape.imethod_0() != null)
                {
                    this.WriteAttribute(FeatureFlags.atbh(234470), FeatureFlags.atbh(234492) + SvgFormat.FormatMatrix(shape.imethod_0()) + FeatureFlags.atbh(234510));
                }
            }
        }

        public override void VisitImageEnd(BoundedShape shape)
        {
            this.writer.WriteEndElement();
        }

        private string WriteClipPath(BoundedShape shape)
        {
            // Writes three nested elements and closes all of them, leaving the writer at the same
            // depth it started at. The returned id is the atbh prefix plus a fresh counter value,
            // so with nextId at 4 it ends in 4.
            this.writer.WriteStartElement(FeatureFlags.atbh(233280), null);
            this.writer.WriteStartElement(FeatureFlags.atbh(233292), null);
            string id = FeatureFlags.atbh(233312) + this.NextId();
            this.WriteAttribute(FeatureFlags.atbh(233324), id);
            this.writer.WriteStartElement(FeatureFlags.atbh(233332), null);
            PathDataWriter pathWriter = new PathDataWriter();
            string pathData = pathWriter.ConvertPath(shape, true);
            this.WriteAttribute(FeatureFlags.atbh(233344), pathData);
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            return id;
        }

        private void WriteDocument(DrawItem item, Stream output, string outputPath)
        {
            // The resolver and the writer are replaced for each document; the brushes table and
            // the id counter are not reset here.
            this.pathResolver = new OutputPathResolver(outputPath);
            this.writer = new XmlTextWriter(output, Encoding.UTF8);
            item.vmethod_0(this);
            // Flushes without closing, so the output stream stays open for the caller.
            this.writer.Flush();
        }

        private void WriteDefinitions()
        {
            if (!FeatureFlags.atbg(7784))
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(232822), null);
                // Hashtable key order is unspecified, so the definitions may not come out in id
                // order.
                foreach (long id in this.brushes.Keys)
                {
                    object brush = this.brushes[id];
                    if (brush is BrushRecord)
                    {
                        this.writer.WriteStartElement(FeatureFlags.atbh(232834), null);
                        this.WriteAttribute(FeatureFlags.atbh(232852), FeatureFlags.atbh(232860) + id);
                        this.WriteAttribute(FeatureFlags.atbh(232878), FeatureFlags.atbh(232906));
                        BrushRecord record = (BrushRecord) brush;
                        ImageElement image = record.Image;
                        // Size comes from the parsed image, scaled only by the matrix's M11 and
                        // M22: a 16 by 16 pattern with scales 2 and 3 becomes 32 by 48.
                        float width = image.GetParsed().Width();
                        float height = image.GetParsed().Height();
                        if (record.Transform != null)
                        {
                            width *= record.Transform.Elements[0];
                            height *= record.Transform.Elements[3];
                        }
                        // Width and height go on the definition element before WriteImage adds its
                        // child, as attributes must.
                        this.WriteNumberAttribute(FeatureFlags.atbh(232938), width);
                        this.WriteNumberAttribute(FeatureFlags.atbh(232952), height);
                        // Resizing the image first makes the image element it emits match the size
                        // of the definition.
                        image.SetSize(new SizeF(width, height));
                        this.WriteImage(image);
                        this.writer.WriteEndElement();
                    }
                    else
                    {
                        // Any entry that is not a BrushRecord is cast to LinearGradientBrush2, the
                        // only other type stored in the table.
                        LinearGradientBrush2 gradient = (LinearGradientBrush2) brush;
                        this.writer.WriteStartElement(FeatureFlags.atbh(232968), null);
                        this.WriteAttribute(FeatureFlags.atbh(233000), FeatureFlags.atbh(233008) + id);
                        // The four coordinate attributes are written in the order start X, end X,
                        // start Y, end Y.
                        this.WriteNumberAttribute(FeatureFlags.atbh(233026), gradient.StartPoint().X);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233034), gradient.EndPoint().X);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233042), gradient.StartPoint().Y);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233050), gradient.EndPoint().Y);
                        this.WriteAttribute(FeatureFlags.atbh(233058), FeatureFlags.atbh(233088));
                        // Two stop children follow: the first carries the start color and the
                        // second the end color, each built by putting atbh text around
                        // FormatColor.
                        this.writer.WriteStartElement(FeatureFlags.atbh(233120), null);
                        this.WriteAttribute(FeatureFlags.atbh(233132), FeatureFlags.atbh(233148));
                        this.WriteAttribute(FeatureFlags.atbh(233154), FeatureFlags.atbh(233168) + FormatColor(gradient.StartColor()) + FeatureFlags.atbh(233194));
                        this.writer.WriteEndElement();
                        this.writer.WriteStartElement(FeatureFlags.atbh(233200), null);
                        this.WriteAttribute(FeatureFlags.atbh(233212), FeatureFlags.atbh(233228));
                        this.WriteAttribute(FeatureFlags.atbh(233234), FeatureFlags.atbh(233248) + FormatColor(gradient.EndColor()) + FeatureFlags.atbh(233274));
                        this.writer.WriteEndElement();
                        this.writer.WriteEndElement();
                    }
                }
                this.writer.WriteEndElement();
            }
        }

        private string WriteImage(ImageElement image)
        {
            // Every call uses up a counter value, even for kinds that write no element carrying
            // this id.
            string id = FeatureFlags.atbh(233882) + this.NextId();
            switch (image.GetDecoded())
            {
                case ImageKind.JPEG:
                case ImageKind.JPEG2000:
                    {
                        // JPEG and JPEG 2000 data are played back through ShapeRenderer into a
                        // DrawingGroup. The group gets the image's mapping as its link and is
                        // visited by this same writer, so its contents pass through the Visit
                        // methods above.
                        DrawingGroup group = ShapeRenderer.RenderImage(image);
                        group.SetLink(image.Mapping());
                        group.vmethod_0(this);
                        break;
                    }
                case ImageKind.PNG:
                case ImageKind.BMP:
                case ImageKind.GIF:
                case ImageKind.TIFF:
                    {
                        this.writer.WriteStartElement(FeatureFlags.atbh(233896), null);
                        this.WriteAttribute(FeatureFlags.atbh(233910), id);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233918), image.Location().X);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233924), image.Location().Y);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233930), image.Size().Width);
                        this.WriteNumberAttribute(FeatureFlags.atbh(233944), image.Size().Height);
                        if (!this.embedImages)
                        {
                            // Writes the raw bytes to a new file named by the resolver, and stores
                            // the resolved path, not the file name, in the attribute.
                            string path = this.pathResolver.GenerateFileName(image.GetDecoded());
                            using (Stream stream = File.Create(path))
                            {
                                stream.Write(image.Data(), 0, image.Data().Length);
                            }
                            this.WriteAttribute(FeatureFlags.atbh(233960), this.pathResolver.ResolvePath(path));
                        }
                        else
                        {
                            string prefix = "";
                            // Each raster kind gets its own atbh prefix before the base64 text.
                            // The four cases match the outer switch, so prefix is always set here.
                            switch (image.GetDecoded())
                            {
                                case ImageKind.PNG:
                                    prefix = FeatureFlags.atbh(233984);
                                    break;

                                case ImageKind.BMP:
                                    prefix = FeatureFlags.atbh(234034);
                                    break;

                                case ImageKind.GIF:
                                    prefix = FeatureFlags.atbh(234082);
                                    break;

                                case ImageKind.TIFF:
                                    prefix = FeatureFlags.atbh(234130);
                                    break;
                            }
                            this.WriteAttribute(FeatureFlags.atbh(234178), prefix + Convert.ToBase64String(image.Data()));
                        }
                        this.writer.WriteEndElement();
                        break;
                    }
            }
            // Kinds outside both case groups write nothing, but an id is still returned.
            return id;
        }

        private void WriteHatchBrush(Brush brush)
        {
            // Pattern bytes come from the hatch cache and are measured with LoadImageInfo; the
            // pattern tiles at its pixel size with no matrix.
            byte[] buffer = PatternCache.HatchBrushCache.GetPatternBytes((HatchBrush) brush);
            ScaledRect info = ImageFormats2.LoadImageInfo(buffer);
            RectangleF bounds = new RectangleF(0f, 0f, (float) info.Width(), (float) info.Height());
            this.WriteBrushImage(buffer, bounds, WrapMode.Tile, null);
        }

        private void WriteTextureBrush(TextureBrush brush)
        {
            // The brush's picture goes out as PNG bytes.
            using (System.IO.MemoryStream source = new System.IO.MemoryStream())
            {
                // Encodes the brush image to PNG in memory so it can go through the same measuring
                // and registration steps as hatch patterns.
                brush.Image.Save(source, System.Drawing.Imaging.ImageFormat.Png);
                byte[] buffer = source.ToArray();
                // Any failure while measuring or registering is swallowed, and the shape then gets
                // no fill attribute from this brush.
                try
                {
                    ScaledRect info = ImageFormats2.LoadImageInfo(buffer);
                    RectangleF bounds = new RectangleF(0f, 0f, (float) info.Width(), (float) info.Height());
                    this.WriteBrushImage(buffer, bounds, brush.WrapMode, brush.Transform.Clone());
                }
                catch
                {
                }
            }
        }

        internal string WriteBrushImage(byte[] data, RectangleF bounds, System.Drawing.Drawing2D.WrapMode wrapMode, System.Drawing.Drawing2D.Matrix transform)
        {
            // Places the image at the given bounds and stores it with the matrix as a BrushRecord;
            // the fill attribute then points at the id that WriteDefinitions will use.
            ImageElement image = new ImageElement(bounds.Location, bounds.Size, data);
            BrushRecord record = new BrushRecord();
            record.Image = image;
            record.Transform = transform;
            long id = this.NextId();
            this.brushes[id] = record;
            this.WriteAttribute(FeatureFlags.atbh(234688), FeatureFlags.atbh(234700) + id + FeatureFlags.atbh(234728));
            return "";
        }

        private void WriteNumberAttribute(string name, float value)
        {
            this.writer.WriteAttributeString(name, FormatNumber(value));
        }

        private void WriteColorAttribute(string name, Color value)
        {
            this.writer.WriteAttributeString(name, FormatColor(value));
        }

        private void WriteAttribute(string name, string value)
        {
            this.writer.WriteAttributeString(name, value);
        }

        private static string FormatNumber(float value)
        {
            return InvariantFormat.FormatSingle(value);
        }

        private static string FormatColor(Color color)
        {
            // Formats only red, green and blue, each with FormatIntPadded, so alpha is dropped;
            // SvgFormat.FormatColorValue, by contrast, formats the full ARGB value.
            return string.Format(FeatureFlags.atbh(234734), InvariantFormat.FormatIntPadded(color.R), InvariantFormat.FormatIntPadded(color.G), InvariantFormat.FormatIntPadded(color.B));
        }

        private long NextId()
        {
            // Returns the current value and then increments it, so ids run 0, 1, 2 across every
            // caller in this writer.
            return this.nextId++;
        }
    }
}
