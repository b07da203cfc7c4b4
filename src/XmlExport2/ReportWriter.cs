using System.Xml;

namespace XmlExport2
{
	/// <summary>
	/// Writes the list that goes with the options part: one entry for each relationship id the
	/// option collection keeps (its Keys, read from the custom data list of a page document).
	/// </summary>
	internal class ReportWriter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, and XmlWriter refuses an element with a blank name, so writing stops there
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _NAMESPACE = string.Empty;
		private static readonly string _ENTRYELEMENT = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _RELATIONSHIPNAMESPACE = string.Empty;

		private Web.Build.SiteBuilder site;

		internal ReportWriter(Web.Build.SiteBuilder site)
		{
			this.site = site;
		}

		internal void WriteReport(XmlTextWriter writer)
		{
			OptionCollections.OptionCollection options = this.site.project.GetCustomOptions();
			writer.WriteStartDocument(true);
			writer.WriteStartElement(_ROOTELEMENT, _NAMESPACE);
			foreach (string id in options.Keys)
			{
				writer.WriteStartElement(_ENTRYELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_IDATTRIBUTE, _RELATIONSHIPNAMESPACE, id);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}
}
