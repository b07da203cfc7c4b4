using System.Collections;
using System.Xml;
using App.Data;

namespace dq
{
	/// <summary>
	/// Writes a relationship list: one entry element for each ConnectionSettings, with its id,
	/// type, target and, when it has one, its target mode.
	/// </summary>
	internal static class ListXmlWriter
	{
		// The names of the list, its entries and their attributes, and the list's namespace, are
		// hidden strings. They are blank in this repository (see Config2.FeatureFlags) and none is
		// supplied here; XmlWriter refuses an element with a blank name, so writing stops there.
		private static readonly string ListElement = string.Empty;
		private static readonly string ListNamespace = string.Empty;
		private static readonly string EntryElement = string.Empty;
		private static readonly string IdAttribute = string.Empty;
		private static readonly string TypeAttribute = string.Empty;
		private static readonly string TargetAttribute = string.Empty;
		private static readonly string ModeAttribute = string.Empty;

		/// <summary>
		/// Writes the list of the site's numbered link placeholders (the workbook part's links).
		/// </summary>
		internal static void WriteManifest(Web.Build.SiteBuilder site, XmlTextWriter writer)
		{
			WriteEntries(writer, site.placeholders);
		}

		internal static void WriteEntries(XmlTextWriter writer, ArrayList entries)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement(ListElement, ListNamespace);
			foreach (ConnectionSettings settings in entries)
			{
				writer.WriteStartElement(EntryElement, ListNamespace);
				writer.WriteAttributeString(IdAttribute, settings.Account);
				writer.WriteAttributeString(TypeAttribute, settings.Secret);
				writer.WriteAttributeString(TargetAttribute, settings.Location);
				if (settings.Mode != null)
				{
					writer.WriteAttributeString(ModeAttribute, settings.Mode);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}
}
