/*
 * Writes a standalone XML listing with one entry per build file from the site builder, in the
 * builder's list order. For each file, the alcw flag picks between a default entry keyed by alcx
 * and an override entry keyed by alcy. Both kinds of entry carry alcz as their content type.
 */
namespace Properties
{
    using System.Xml;

    internal class PropertyListWriter
    {
        private Metadata7.Workbook2 workbook;
        private Web.Build.SiteBuilder builder;

        internal PropertyListWriter(Web.Build.SiteBuilder builder)
        {
            this.workbook = builder.project;
            this.builder = builder;
        }

        [Markup2.FlagAttribute(true)]
        internal void WriteProperties(XmlTextWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement(Config2.FeatureFlags.GetString(462266));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(462280), null, Config2.FeatureFlags.GetString(462294));
            for (int i = 0; i < this.builder.buildFiles.Count; i++)
            {
                // Each list item must be an lk.BuildFile, because the cast throws for anything
                // else.
                lk.BuildFile file = (lk.BuildFile) this.builder.buildFiles[i];
                if (file.alcw)
                {
                    this.WriteDefault(writer, file.alcx, file.alcz);
                }
                else
                {
                    this.WriteOverride(writer, file.alcy, file.alcz);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        [Markup2.FlagAttribute(true)]
        private void WriteDefault(XmlTextWriter writer, string extension, string contentType)
        {
            // Each default entry is an empty element with two attributes, written through the
            // overload with a null namespace.
            writer.WriteStartElement(Config2.FeatureFlags.GetString(462418));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(462436), null, extension);
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(462458), null, contentType);
            writer.WriteEndElement();
        }

        [Markup2.FlagAttribute(true)]
        private void WriteOverride(XmlTextWriter writer, string partName, string contentType)
        {
            // Each override entry is an empty element holding just the part name and the content
            // type.
            writer.WriteStartElement(Config2.FeatureFlags.GetString(462484));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(462504), partName);
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(462524), contentType);
            writer.WriteEndElement();
        }
    }
}
