/*
 * Serializes the workbook's summary document properties into a standalone XML document on an
 * XmlTextWriter that the caller supplies. The constructor takes the workbook from the site
 * builder's project. WriteDetails reads one summary property bag from it and emits a single root
 * element with one child per property. Text properties are always emitted. The three dates and the
 * revision number are emitted only when they hold a non-default value. The writer is flushed but
 * not closed, so the caller keeps ownership of it and of its stream.
 */
namespace Details
{
    using System;
    using System.Globalization;
    using System.Xml;

    internal class DetailXmlWriter
    {
        private Metadata7.Workbook2 workbook;
        private Web.Build.SiteBuilder builder;

        internal DetailXmlWriter(Web.Build.SiteBuilder builder)
        {
            // The workbook is captured once at construction, so a later change to builder.project
            // is not seen by this writer.
            this.workbook = builder.project;
            this.builder = builder;
        }

        internal void WriteDetails(XmlTextWriter writer)
        {
            // Passing true makes the XML declaration carry standalone="yes".
            writer.WriteStartDocument(true);
            writer.WriteStartElement(Config2.FeatureFlags.GetString(461046));
            // These five calls use the prefix/localName/namespace/value overload with a null
            // namespace, so each attribute is written with its prefix on the root element.
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(461084), Config2.FeatureFlags.GetString(461098), null, Config2.FeatureFlags.GetString(461106));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(461252), Config2.FeatureFlags.GetString(461266), null, Config2.FeatureFlags.GetString(461274));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(461342), Config2.FeatureFlags.GetString(461356), null, Config2.FeatureFlags.GetString(461374));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(461428), Config2.FeatureFlags.GetString(461442), null, Config2.FeatureFlags.GetString(461462));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(461522), Config2.FeatureFlags.GetString(461536), null, Config2.FeatureFlags.GetString(461546));
            // Every element below is read from this one summary bag, which is fetched once per
            // call.
            Metadata3.PropertyBag properties = this.workbook.GetDocumentProperties().GetSummary();
            writer.WriteElementString(Config2.FeatureFlags.GetString(461632), properties.GetAlias());
            writer.WriteElementString(Config2.FeatureFlags.GetString(461652), properties.GetTag());
            writer.WriteElementString(Config2.FeatureFlags.GetString(461676), properties.GetTitle());
            writer.WriteElementString(Config2.FeatureFlags.GetString(461700), properties.GetVersion());
            writer.WriteElementString(Config2.FeatureFlags.GetString(461726), properties.GetOwner());
            writer.WriteElementString(Config2.FeatureFlags.GetString(461758), properties.GetLabel());
            // DateTime.MinValue is the default for an unset DateTime, so a date equal to it
            // produces no element at all.
            if (properties.GetModifiedDate() > System.DateTime.MinValue)
            {
                writer.WriteStartElement(Config2.FeatureFlags.GetString(461796), null);
                // InvariantCulture keeps the output independent of the machine's regional
                // settings, and each of the three dates is formatted the same way.
                writer.WriteString(properties.GetModifiedDate().ToString(Config2.FeatureFlags.GetString(461828), CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            if (properties.GetCreatedDate() > System.DateTime.MinValue)
            {
                writer.WriteStartElement(Config2.FeatureFlags.GetString(461876), null);
                // Unlike the modified date, the created and expiry elements each carry one extra
                // attribute. It is written with the localName/namespace/value overload and a null
                // namespace.
                writer.WriteAttributeString(Config2.FeatureFlags.GetString(461910), null, Config2.FeatureFlags.GetString(461930));
                writer.WriteString(properties.GetCreatedDate().ToString(Config2.FeatureFlags.GetString(461962), CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            if (properties.GetExpiryDate() > System.DateTime.MinValue)
            {
                writer.WriteStartElement(Config2.FeatureFlags.GetString(462010), null);
                writer.WriteAttributeString(Config2.FeatureFlags.GetString(462046), null, Config2.FeatureFlags.GetString(462066));
                writer.WriteString(properties.GetExpiryDate().ToString(Config2.FeatureFlags.GetString(462098), CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteElementString(Config2.FeatureFlags.GetString(462146), properties.GetCategory());
            writer.WriteElementString(Config2.FeatureFlags.GetString(462172), properties.GetDescription());
            writer.WriteElementString(Config2.FeatureFlags.GetString(462204), properties.GetAuthor());
            // Only zero is skipped here, so a negative revision is still written through
            // FormatInt.
            if (properties.GetRevision() != 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(462240), Converters2.EnumTextMapper.FormatInt(properties.GetRevision()));
            }
            // Closes the root element opened before the attributes. WriteEndDocument then closes
            // anything still left open.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
    }
}
