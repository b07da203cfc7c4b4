/*
 * Writes the workbook's summary properties as a standalone XML document: one child element per
 * property, under a root that carries two attributes. Reference, level, group, status and comment
 * are always written. The numeric properties are written only when positive. The notes are written
 * only when the bag contains a given key and the notes are not empty.
 */
namespace Summary
{
    using System;
    using System.Xml;

    internal class SummaryXmlWriter
    {
        private Metadata7.Workbook2 workbook;
        private Web.Build.SiteBuilder builder;

        internal SummaryXmlWriter(Web.Build.SiteBuilder builder)
        {
            this.workbook = builder.project;
            this.builder = builder;
        }

        internal void WriteSummary(XmlTextWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement(Config2.FeatureFlags.GetString(460372));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(460396), null, Config2.FeatureFlags.GetString(460410));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(460560), Config2.FeatureFlags.GetString(460574), null, Config2.FeatureFlags.GetString(460582));
            // All the values below are read from this one summary bag, which is fetched once per
            // call.
            Metadata3.PropertyBag properties = this.workbook.GetDocumentProperties().GetSummary();
            writer.WriteElementString(Config2.FeatureFlags.GetString(460722), properties.GetReference());
            // Level is written even when zero, unlike the numeric properties below.
            writer.WriteElementString(Config2.FeatureFlags.GetString(460748), Converters2.EnumTextMapper.FormatInt(properties.GetLevel()));
            writer.WriteElementString(Config2.FeatureFlags.GetString(460774), properties.GetGroup());
            writer.WriteElementString(Config2.FeatureFlags.GetString(460794), properties.GetStatus());
            writer.WriteElementString(Config2.FeatureFlags.GetString(460812), properties.GetComment());
            // For each of these counters, zero and negative values are both left out.
            if (properties.GetSequence() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460830), Converters2.EnumTextMapper.FormatInt(properties.GetSequence()));
            }
            if (properties.GetRank() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460844), Converters2.EnumTextMapper.FormatInt(properties.GetRank()));
            }
            if (properties.GetHeight() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460858), Converters2.EnumTextMapper.FormatInt(properties.GetHeight()));
            }
            if (properties.GetPriority() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460882), Converters2.EnumTextMapper.FormatInt(properties.GetPriority()));
            }
            if (properties.GetOrdinal() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460896), Converters2.EnumTextMapper.FormatInt(properties.GetOrdinal()));
            }
            if (properties.GetWeight() > 0.0)
            {
                // Weight is scaled by 60 and truncated toward zero by the int cast: 1.5 gives 90
                // and 2.25 gives 135. 0.01 gives 0.6, so "0" is written even though the weight
                // passed the check.
                writer.WriteElementString(Config2.FeatureFlags.GetString(460920), Converters2.EnumTextMapper.FormatInt((int) (properties.GetWeight() * 60.0)));
            }
            if (properties.GetDepth() > 0)
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(460942), Converters2.EnumTextMapper.FormatInt(properties.GetDepth()));
            }
            // Both conditions must hold. A bag without the key skips the notes even when GetNotes
            // returns text, and an empty string is skipped even when the key is present.
            if (properties.Contains(Config2.FeatureFlags.GetString(460986)) && (properties.GetNotes() != ""))
            {
                writer.WriteElementString(Config2.FeatureFlags.GetString(461016), properties.GetNotes());
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flushes without closing, so the caller keeps ownership of the writer and its stream.
            writer.Flush();
        }
    }
}
