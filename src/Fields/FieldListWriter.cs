/*
 * Writes the workbook's custom document properties as a standalone XML list, with one field
 * element per property that passes a filter. WriteFieldList walks the custom property set in index
 * order. It skips binary values, one reserved name and linked properties, and hands each remaining
 * property to WriteField with a running id. WriteField maps the property's value kind to an
 * element-name suffix and a text value, then writes that value in a child element.
 */
namespace Fields
{
    using System;
    using System.Xml;
    using DataType = ah.DataType;

    internal class FieldListWriter
    {
        private Metadata7.Workbook2 workbook;
        private Web.Build.SiteBuilder builder;

        internal FieldListWriter(Web.Build.SiteBuilder builder)
        {
            this.workbook = builder.project;
            this.builder = builder;
        }

        internal void WriteFieldList(XmlTextWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement(Config2.FeatureFlags.GetString(459688));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(459712), null, Config2.FeatureFlags.GetString(459726));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(459872), Config2.FeatureFlags.GetString(459886), null, Config2.FeatureFlags.GetString(459894));
            Binding.ParameterSet properties = this.workbook.GetDocumentProperties().GetCustomProperties();
            // Ids start at 2 and advance only for written properties, so they have no gaps. For
            // properties [binary, text, boolean], the text one gets 2 and the boolean one 3.
            int id = 2;
            for (int i = 0; i < properties.Count(); i++)
            {
                Documents.Properties.CustomProperty property = properties.ItemAt(i);
                // The property name is uppercased before the comparison, so the reserved name is
                // matched whatever its case.
                if ((property.GetValueKind() != DataType.Binary) && (property.GetName().ToUpper() != Config2.FeatureFlags.GetString(460034)) && !property.HasLinkBit())
                {
                    this.WriteField(writer, property, id++);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        [Markup2.FlagAttribute(true)]
        private void WriteField(XmlTextWriter writer, Documents.Properties.CustomProperty property, int id)
        {
            writer.WriteStartElement(Config2.FeatureFlags.GetString(460064));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(460084), Config2.FeatureFlags.GetString(460098));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(460178), Converters2.EnumTextMapper.FormatInt(id));
            writer.WriteAttributeString(Config2.FeatureFlags.GetString(460188), property.GetName());
            // The linked-text attribute appears only when the property has linked text.
            if (property.HasLinkedText())
            {
                writer.WriteAttributeString(Config2.FeatureFlags.GetString(460200), property.FindLinkedText());
            }
            // The suffix starts at this default and str2 starts at null. A value kind with no case
            // below keeps both, and the String case changes only the value.
            string s = Config2.FeatureFlags.GetString(460224);
            string str2 = null;
            switch (property.GetValueKind())
            {
                case DataType.Boolean:
                    s = Config2.FeatureFlags.GetString(460240);
                    str2 = property.ToBoolean() ? Config2.FeatureFlags.GetString(460266) : Config2.FeatureFlags.GetString(460252);
                    break;

                case DataType.DateTime:
                    s = Config2.FeatureFlags.GetString(460278);
                    str2 = ((DateTime) property.GetValue()).ToString(Config2.FeatureFlags.GetString(460298), System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case DataType.Double:
                    s = Config2.FeatureFlags.GetString(460346);
                    str2 = property.ToString();
                    break;

                case DataType.Integer:
                    // Only values strictly below int.MaxValue get this suffix: 5 does, while
                    // 2147483647 or larger keeps the default suffix. The text value is written in
                    // both cases.
                    if (property.ToInt64() < 2147483647L)
                    {
                        s = Config2.FeatureFlags.GetString(460354);
                    }
                    str2 = property.ToString();
                    break;

                case DataType.String:
                    str2 = property.ToString();
                    break;
            }
            // The child element's name is the fixed prefix joined with the chosen suffix.
            writer.WriteStartElement(Config2.FeatureFlags.GetString(460362) + s);
            // The value passes through EncodeName before WriteString, which also escapes XML
            // special characters.
            writer.WriteString(Converters2.EnumTextMapper.EncodeName(str2));
            writer.WriteEndElement();
            // The first close ends the value child and the second ends the field element opened at
            // the top.
            writer.WriteEndElement();
        }
    }
}
