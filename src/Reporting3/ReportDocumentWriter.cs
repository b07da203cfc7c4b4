/*
 * Produces theme XML for a workbook, with its color scheme rebuilt from the workbook's palette.
 * WriteReport first picks a base document. If the theme is loaded and unmodified and a builder
 * exists, the theme part's stored XML is read from the builder's package archive; otherwise markup
 * is assembled from fixed fragments. The chosen markup is loaded into an XmlDocument, UpdateColors
 * replaces the scheme's contents, and the result is written raw. The two constructors differ in
 * namespace URI and in whether a builder is available; without a builder the default markup is
 * always used.
 */
namespace Reporting3
{
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Xml;
    using cph;
    using ld;
    using rm;

    internal class ReportDocumentWriter
    {
        private Web.Build.SiteBuilder builder;
        private Metadata7.Workbook2 workbook;
        private XmlDocument document;
        /// <summary>
        /// The namespace given to every color element that WriteColor creates. Which value it holds
        /// depends on the constructor that ran.
        /// </summary>
        private string namespaceUri;

        internal ReportDocumentWriter(Web.Build.SiteBuilder builder)
        {
            this.namespaceUri = Config2.FeatureFlags.GetString(444258);
            this.builder = builder;
            this.workbook = builder.project;
        }

        /// <summary>
        /// Leaves builder null, which forces WriteReport onto the default-markup path.
        /// </summary>
        internal ReportDocumentWriter(Metadata7.Workbook2 workbook)
        {
            this.namespaceUri = Config2.FeatureFlags.GetString(444368);
            this.workbook = workbook;
        }

        internal void WriteReport(XmlTextWriter writer)
        {
            // A theme that was never loaded, or has been modified, falls back to the default
            // markup instead of reusing the stored XML.
            if (this.HasLoadedTheme() && (this.builder != null))
            {
                Settings4.PackageArchive archive = this.builder.resources;
                ArchiveEntry entry = archive.FindEntry(this.workbook.Theme.PartName);
                Stream stream = archive.OpenEntry(entry);
                // The stream is read fully into the document before it is closed.
                this.document = App.Xml.XmlHelper.LoadXmlFromStream(stream);
                stream.Close();
            }
            else
            {
                string s = this.BuildDefaultXml();
                this.document = App.Xml.XmlHelper.LoadXmlFromString(s);
            }
            // Runs on both paths, so the palette always replaces whatever colors the base document
            // held.
            this.UpdateColors();
            // The inner XML goes out through WriteRaw, so it is not escaped and this writer adds
            // no declaration of its own.
            writer.WriteRaw(App.Xml.XmlHelper.GetInnerXml(this.document));
            writer.Flush();
        }

        private bool HasLoadedTheme()
        {
            return (((this.workbook.Theme != null) && this.workbook.Theme.IsLoaded) && !this.workbook.Theme.IsModified);
        }

        private string BuildDefaultXml()
        {
            // The capacity of 8000 only presizes the buffer; the content may be longer or shorter.
            StringBuilder builder = new StringBuilder(8000);
            // Each of these four fragments is inserted twice, in the same order, into two parallel
            // stretches of the markup.
            string str = Config2.FeatureFlags.GetString(444478);
            string str2 = Config2.FeatureFlags.GetString(444498);
            string str3 = Config2.FeatureFlags.GetString(444512);
            string str4 = Config2.FeatureFlags.GetString(444520);
            builder.Append(Config2.FeatureFlags.GetString(444532));
            builder.Append(Config2.FeatureFlags.GetString(444648));
            builder.Append(Config2.FeatureFlags.GetString(444838));
            builder.Append(Config2.FeatureFlags.GetString(446330));
            builder.Append(str);
            builder.Append(Config2.FeatureFlags.GetString(446398));
            builder.Append(str2);
            builder.Append(Config2.FeatureFlags.GetString(446472));
            builder.Append(str3);
            builder.Append(Config2.FeatureFlags.GetString(446546));
            builder.Append(str4);
            builder.Append(Config2.FeatureFlags.GetString(446620));
            builder.Append(Config2.FeatureFlags.GetString(446630));
            builder.Append(Config2.FeatureFlags.GetString(446734));
            builder.Append(Config2.FeatureFlags.GetString(448604));
            builder.Append(Config2.FeatureFlags.GetString(449098));
            builder.Append(str);
            builder.Append(Config2.FeatureFlags.GetString(449166));
            builder.Append(str2);
            builder.Append(Config2.FeatureFlags.GetString(449240));
            builder.Append(str3);
            builder.Append(Config2.FeatureFlags.GetString(449314));
            builder.Append(str4);
            builder.Append(Config2.FeatureFlags.GetString(449388));
            builder.Append(Config2.FeatureFlags.GetString(449398));
            builder.Append(Config2.FeatureFlags.GetString(450436));
            builder.Append(Config2.FeatureFlags.GetString(452324));
            builder.Append(Config2.FeatureFlags.GetString(454336));
            builder.Append(Config2.FeatureFlags.GetString(456336));
            builder.Append(Config2.FeatureFlags.GetString(458160));
            builder.Append(Config2.FeatureFlags.GetString(459510));
            return builder.ToString();
        }

        private void UpdateColors()
        {
            // If the outer element is absent, the document's scheme is left as it was loaded.
            XmlElement elem = Converters2.EnumTextMapper.FindChildElement(this.document.DocumentElement, Config2.FeatureFlags.GetString(459534));
            if (elem != null)
            {
                XmlElement elem2 = Converters2.EnumTextMapper.FindChildElement(elem, Config2.FeatureFlags.GetString(459564));
                // RemoveAll drops both attributes and child nodes, so the name attribute and every
                // color are rebuilt from scratch.
                elem2.RemoveAll();
                this.WriteColorScheme(elem2);
            }
        }

        private void WriteColorScheme(XmlElement scheme)
        {
            this.AddAttribute(scheme, Config2.FeatureFlags.GetString(459586), this.workbook.Palette.Name);
            Styling3.FillStyle[] colors = this.workbook.Palette.Colors;
            // The first two pairs are written swapped: for 6 colors the order is 1, 0, 3, 2, 4, 5.
            // The palette must hold at least four entries, or these indexes throw.
            this.WriteColor(scheme, colors[1]);
            this.WriteColor(scheme, colors[0]);
            this.WriteColor(scheme, colors[3]);
            this.WriteColor(scheme, colors[2]);
            int length = colors.Length;
            for (int i = 4; i < length; i++)
            {
                this.WriteColor(scheme, colors[i]);
            }
        }

        private void WriteColor(XmlElement scheme, Styling3.FillStyle color)
        {
            // Each color gets its own element, named by its Label, under namespaceUri.
            XmlElement elem = this.AppendElement(scheme, Config2.FeatureFlags.GetString(459598), color.Label, this.namespaceUri);
            // An automatic color with a caption records the caption and the hex value. Every other
            // color records the hex value plus any extension attributes stored on its effects.
            if (color.GetAutomatic() && (color.Caption != null))
            {
                XmlElement elem2 = this.AppendElement(elem, Config2.FeatureFlags.GetString(459604), Config2.FeatureFlags.GetString(459610), this.namespaceUri);
                this.AddAttribute(elem2, Config2.FeatureFlags.GetString(459626), color.Caption);
                this.AddAttribute(elem2, Config2.FeatureFlags.GetString(459636), Converters2.EnumTextMapper.FormatHexColor(color.GetColor()));
            }
            else
            {
                XmlElement elem3 = this.AppendElement(elem, Config2.FeatureFlags.GetString(459654), Config2.FeatureFlags.GetString(459660), this.namespaceUri);
                this.AddAttribute(elem3, Config2.FeatureFlags.GetString(459678), Converters2.EnumTextMapper.FormatHexColor(color.GetColor()));
                object obj2 = color.Effects.GetAttribute(AttributeKind.Extension);
                if (obj2 != null)
                {
                    // The extension value is cast to an ArrayList of XmlAttributeEntry, and its
                    // entries are appended as attributes in list order.
                    ArrayList list = (ArrayList) obj2;
                    foreach (object obj3 in list)
                    {
                        XmlAttributeEntry entry = (XmlAttributeEntry) obj3;
                        this.AddAttribute(elem3, entry.Name, entry.Value);
                    }
                }
            }
        }

        private void AddAttribute(XmlElement element, string name, string value)
        {
            // Attributes are created without a namespace by this.document, so they can be appended
            // only to that document's elements.
            XmlAttribute attribute = this.document.CreateAttribute(name);
            attribute.Value = value;
            element.Attributes.Append(attribute);
        }

        private XmlElement AppendElement(XmlElement parent, string prefix, string localName, string namespaceUri)
        {
            // Returns the new child so that callers can nest further elements under it.
            XmlElement appendChild = this.document.CreateElement(prefix, localName, namespaceUri);
            parent.AppendChild(appendChild);
            return appendChild;
        }
    }
}
