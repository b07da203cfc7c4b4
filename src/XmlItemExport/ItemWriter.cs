using System.Xml;

namespace XmlItemExport
{
	/// <summary>
	/// Writes the workbook's named options as one part: an item element for each option, with the
	/// option's name as an attribute and its value as text. XmlImport.ReportReader reads it back.
	/// </summary>
	internal class ItemWriter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, and XmlWriter refuses an element with a blank name, so writing stops there
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _NAMESPACE = string.Empty;
		private static readonly string _ITEMELEMENT = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;

		private Web.Build.SiteBuilder site;

		internal ItemWriter(Web.Build.SiteBuilder site)
		{
			this.site = site;
		}

		internal void WriteItems(XmlTextWriter writer)
		{
			OptionCollections.OptionCollection options = this.site.project.GetCustomOptions();
			writer.WriteStartDocument(true);
			writer.WriteStartElement(_ROOTELEMENT, _NAMESPACE);
			for (int i = 0; i < options.Count; i++)
			{
				OptionItems.OptionItem item = options.GetItem(i);
				writer.WriteStartElement(_ITEMELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_NAMEATTRIBUTE, item.GetName());
				writer.WriteString(Converters2.EnumTextMapper.EncodeName(item.GetValue()));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}
}
