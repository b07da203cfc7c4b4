/*
 * Reads the XML configuration entry named by the build options from the builder's archive. It
 * adjusts the root element's attributes from those options and writes the document's inner XML raw
 * to the caller's writer.
 */
using System.IO;
using System.Xml;

namespace Web.Config
{
	internal class ConfigWriter
	{
		private Web.Build.SiteBuilder siteBuilder;
		private agw.Workbook2 project;
		private XmlDocument document;
		private atx.BuildOptions options;
		private string text = "";

		internal ConfigWriter(Web.Build.SiteBuilder builder, atx.BuildOptions buildOptions)
		{
			siteBuilder = builder;
			project = builder.project;
			options = buildOptions;
		}

		/// <summary>
		/// Loads the configuration entry named by options.Path from the archive. The writer is
		/// flushed but left open for the caller.
		/// </summary>
		internal void WriteTo(XmlTextWriter ostream)
		{
			Settings4.PackageArchive archive = siteBuilder.resources;
			ld.ArchiveEntry node = archive.GetEntry(options.Path);
			Stream isStream = archive.OpenEntry(node);
			document = App.Xml.XmlHelper.LoadXmlFromStream(isStream);
			isStream.Close();
			UpdateRootAttributes();
			
			ostream.WriteRaw(App.Xml.XmlHelper.GetInnerXml(document));

			ostream.Flush();
		}

		/// <summary>
		/// Removes two root attributes, then adds ID or StubName when the matching advance option
		/// is off.
		/// </summary>
		private void UpdateRootAttributes()
		{
			XmlElement rootElt = document.DocumentElement;
			App.Xml.XmlHelper.RemoveAttributeByName(rootElt, "BXPISQ");
			App.Xml.XmlHelper.RemoveAttributeByName(rootElt, "BXPIWC");
			if (!options.AdvancesOnClick())
			{
				AddAttribute(rootElt, "ID", "BXP_PROGRAM_");
			}
			if (!options.AdvancesAfterTime())
			{
				AddAttribute(rootElt, "StubName", "BXP_PROGRAM_");
			}
		}

		private void AddAttribute(XmlElement element, string attrname, string attrvalue)
		{
			XmlAttribute attr = document.CreateAttribute(attrname);
			attr.Value = attrvalue;
			// Append replaces an existing attribute of the same name.
			element.Attributes.Append(attr);
		}
	}
}
