/*
 * Writes a set of drawing items as one XML document, working from either a chart model or a report
 * package's content, depending on what the export writer supplies. The constructor fixes that mode
 * once, and every later branch that reads the package checks the mode first. WriteDocument opens
 * the document and its root element. WriteItems then routes each item, by kind and code, to a
 * raw-XML copy, a cell record, a cell, a shape or a chart. Each of these hands a fresh ItemWrapper
 * to a CellXmlExporter. Chart items are first matched against the export writer's image list.
 */
namespace Exports
{
    using System;
    using System.Collections;
    using System.Text;
    using System.Xml;
    using agc;
    using bgb;
    using bpr;
    using br;
    using bwf;
    using bwq;

    internal class ItemXmlWriter
    {
        /// <summary>
        /// Set only outside chart mode. In chart mode it stays null, which is why every read of it
        /// is guarded by !isChart.
        /// </summary>
        private Reporting.Export.ReportExporter package;
        private ChartModel2 chartModel;
        /// <summary>
        /// Fixed in the constructor: it is true exactly when the export writer has a chart model.
        /// </summary>
        private bool isChart;
        private Export.ExportWriter exportWriter;
        private XmlDocument document;

        internal ItemXmlWriter(Export.ExportWriter writer)
        {
            this.exportWriter = writer;
            // The mode is decided once here, so a ChartModel set on the export writer after
            // construction is not picked up.
            if (this.exportWriter.ChartModel != null)
            {
                this.isChart = true;
                this.chartModel = writer.ChartModel;
            }
            else
            {
                this.package = writer.Package;
            }
            // Builds the in-memory document after isChart is known, because the document's shape
            // depends on the mode.
            this.CreateDocument();
        }

        internal void WriteDocument(XmlTextWriter writer)
        {
            this.WriteStart(writer);
            this.WriteItems(writer);
            // Closes the root element that WriteStart opened, so these two must stay paired.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        private void WriteItems(XmlTextWriter writer)
        {
            // A chart-sheet package writes only the drawing of its first chart and ignores the
            // export writer's drawing objects entirely.
            if (!this.isChart && (this.package.Content.GetKind() == ChunkKind.ChartSheet))
            {
                this.WriteChart(this.package.Content.GetCharts().GetAt(0).GetDrawing(), writer);
            }
            else if ((this.exportWriter.DrawingObjects != null) && (this.exportWriter.DrawingObjects.Length != 0))
            {
                // Null entries are skipped, and output follows the array order.
                foreach (DrawingObject item in this.exportWriter.DrawingObjects)
                {
                    if (item != null)
                    {
                        // Two kinds of item skip the kind dispatch and go straight to WriteCell:
                        // items flagged by ShouldRetry, and items whose kind is not None but whose
                        // code is zero. For example, a Shape with code 0 is written as a cell,
                        // while a Shape with code 5 takes the Shape branch below.
                        if (!Converters2.EnumTextMapper.ShouldRetry(item) && ((item.GetKind() == ItemKind.None) || (item.GetCode() != 0)))
                        {
                            switch (item.GetKind())
                            {
                                case ItemKind.Control:
                                case ItemKind.FormControl:
                                    // A control whose code IsKnownCode accepts becomes a cell
                                    // record. Any other control is copied only from its cached raw
                                    // XML, so an unknown control without a cache writes nothing.
                                    if (Converters2.EnumTextMapper.IsKnownCode(item.GetCode()))
                                    {
                                        this.WriteCellRecord(item, writer);
                                        continue;
                                    }
                                    this.WriteRaw(item, writer);
                                    continue;

                                case ItemKind.Shape:
                                    // Cached raw XML takes priority over regenerating the shape.
                                    if ((item.Cache != null) && (item.Cache.RawXml != null))
                                    {
                                        this.WriteRaw(item, writer);
                                        continue;
                                    }
                                    this.WriteShape(item, writer);
                                    continue;

                                case ItemKind.Chart:
                                    this.WriteChart(item, writer);
                                    continue;
                            }
                            // Reached by kinds with no case above, including None, because every
                            // handled case ends with continue.
                            this.WriteCell(item, writer);
                        }
                        else
                        {
                            this.WriteCell(item, writer);
                        }
                    }
                }
            }
        }

        [Markup2.FlagAttribute(true)]
        private void WriteRaw(DrawingObject item, XmlTextWriter writer)
        {
            // Copies the cached markup verbatim, with no escaping or well-formedness check, so the
            // cache must already hold XML that fits at this point. With no cache, nothing is
            // written.
            if ((item.Cache != null) && (item.Cache.RawXml != null))
            {
                writer.WriteRaw(item.Cache.RawXml);
            }
        }

        private void WriteCell(DrawingObject item, XmlTextWriter writer)
        {
            ItemWrapper wrapper = new ItemWrapper(this.exportWriter, item);
            Spreadsheet.XmlExport.CellXmlExporter exporter = new Spreadsheet.XmlExport.CellXmlExporter(wrapper);
            exporter.WriteCell(writer);
        }

        private void WriteChart(DrawingObject item, XmlTextWriter writer)
        {
            // A chart with no matching registered image is skipped without any output.
            Imaging3.ImageRegistry image = this.FindImage(item);
            if (image == null)
            {
                return;
            }
            // The wrapper is built from the image owner's drawing, which FindImage matched to this
            // item by reference.
            ItemWrapper wrapper = new ItemWrapper(this.exportWriter, image.Owner.GetDrawing());
            Spreadsheet.XmlExport.CellXmlExporter exporter = new Spreadsheet.XmlExport.CellXmlExporter(wrapper);
            exporter.WriteCell(writer);
        }

        private void CreateDocument()
        {
            this.document = new XmlDocument();
            XmlElement root = null;
            // Chart mode creates the root without an XML declaration, while the other mode adds a
            // declaration before appending the root.
            if (this.isChart)
            {
                root = this.document.CreateElement(Config2.FeatureFlags.GetString(443110), Config2.FeatureFlags.GetString(443116), Config2.FeatureFlags.GetString(443140));
                this.document.AppendChild(root);
            }
            else
            {
                this.document.AppendChild(this.document.CreateXmlDeclaration(Config2.FeatureFlags.GetString(443252), Config2.FeatureFlags.GetString(443262), null));
                root = this.document.CreateElement(Config2.FeatureFlags.GetString(443276), Config2.FeatureFlags.GetString(443286), Config2.FeatureFlags.GetString(443298));
                this.document.AppendChild(root);
            }
            // Both modes end with the same namespaced attribute on the root. It is created through
            // the document so that it can be appended to that document's element.
            string s = Config2.FeatureFlags.GetString(443436);
            XmlAttribute attribute = this.document.CreateAttribute(Config2.FeatureFlags.GetString(443498), Config2.FeatureFlags.GetString(443512), s);
            attribute.Value = Config2.FeatureFlags.GetString(443518);
            root.Attributes.Append(attribute);
        }

        private void WriteCellRecord(DrawingObject item, XmlTextWriter writer)
        {
            ItemWrapper wrapper = new ItemWrapper(this.exportWriter, item);
            Spreadsheet.XmlExport.CellXmlExporter exporter = new Spreadsheet.XmlExport.CellXmlExporter(wrapper);
            exporter.WriteCellRecord(writer);
        }

        private void WriteShape(DrawingObject item, XmlTextWriter writer)
        {
            // Outside chart mode, shapes are written only when the package content is a worksheet.
            // In chart mode every shape reaches the exporter.
            if (!this.isChart && (this.package.Content.GetKind() != ChunkKind.Worksheet))
            {
                return;
            }
            ItemWrapper wrapper = new ItemWrapper(this.exportWriter, item);
            Spreadsheet.XmlExport.CellXmlExporter exporter = new Spreadsheet.XmlExport.CellXmlExporter(wrapper);
            exporter.WriteCell(writer);
        }

        private Imaging3.ImageRegistry FindImage(DrawingObject item)
        {
            ChartSeries series = (ChartSeries)(object)item;
            ArrayList images = this.exportWriter.Images;
            int count = images.Count;
            // For a chart-sheet package only the first image is searched. With 3 images, count
            // becomes 1; with none, it stays 0 and null is returned.
            if (!this.isChart && (this.package.Content.GetKind() == ChunkKind.ChartSheet))
            {
                count = Math.Min(1, count);
            }
            for (int i = 0; i < count; i++)
            {
                Imaging3.ImageRegistry image = (Imaging3.ImageRegistry)images[i];
                // Compared as object references, so only the very same drawing instance matches.
                // Images with no Owner are passed over.
                if ((image.Owner != null) && ((object)image.Owner.GetDrawing() == (object)series))
                {
                    return image;
                }
            }
            return null;
        }

        [Markup2.FlagAttribute(true)]
        private void WriteStart(XmlTextWriter writer)
        {
            // Chart mode writes standalone="no" in the declaration and the other mode
            // standalone="yes", and each opens a different root element. The two attributes
            // written after the branch are shared by both modes.
            if (this.isChart)
            {
                writer.WriteStartDocument(false);
                writer.WriteStartElement(Config2.FeatureFlags.GetString(443628));
                writer.WriteAttributeString(Config2.FeatureFlags.GetString(443656), Config2.FeatureFlags.GetString(443670), null, Config2.FeatureFlags.GetString(443676));
            }
            else
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement(Config2.FeatureFlags.GetString(443788));
                writer.WriteAttributeString(Config2.FeatureFlags.GetString(443808), Config2.FeatureFlags.GetString(443822), null, Config2.FeatureFlags.GetString(443832));
            }
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(443970), Config2.FeatureFlags.GetString(443984), null, Config2.FeatureFlags.GetString(443990));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(444100), Config2.FeatureFlags.GetString(444114), null, Config2.FeatureFlags.GetString(444120));
        }
    }
}
