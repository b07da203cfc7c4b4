using System.Xml;

namespace Manifests
{
	/// <summary>
	/// Reads the content-type list of a package, the part Properties.PropertyListWriter writes:
	/// every default entry (by extension) and override entry (by part name) goes to the
	/// workbook's loader data (kdy.mhd) as an lk.BuildFile, so a save lists them again, and the
	/// part with the workbook's content type becomes the registry's Label.
	/// </summary>
	internal class ManifestReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and no entry is read
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _DEFAULTELEMENT = string.Empty;
		private static readonly string _OVERRIDEELEMENT = string.Empty;
		private static readonly string _EXTENSIONATTRIBUTE = string.Empty;
		private static readonly string _PARTNAMEATTRIBUTE = string.Empty;
		private static readonly string _CONTENTTYPEATTRIBUTE = string.Empty;
		private static readonly string _WORKBOOKCONTENTTYPE = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		internal ManifestReader(App.Protocol.HeaderRegistry registry)
		{
			this.registry = registry;
		}

		internal void ParseManifest(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != _ROOTELEMENT || reader.IsEmptyElement)
			{
				return;
			}
			cjq.ExtraData extra = this.registry.Host.kdy;
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == _DEFAULTELEMENT)
				{
					lk.BuildFile file = new lk.BuildFile();
					file.alcw = true;
					file.alcx = reader.GetAttribute(_EXTENSIONATTRIBUTE);
					file.alcz = reader.GetAttribute(_CONTENTTYPEATTRIBUTE);
					if (extra != null)
					{
						extra.mhd.Add(file);
					}
				}
				else if (reader.LocalName == _OVERRIDEELEMENT)
				{
					lk.BuildFile file = new lk.BuildFile();
					file.alcw = false;
					file.alcy = reader.GetAttribute(_PARTNAMEATTRIBUTE);
					file.alcz = reader.GetAttribute(_CONTENTTYPEATTRIBUTE);
					if (extra != null)
					{
						extra.mhd.Add(file);
					}
					// The part names are absolute; the archive's entry names have no leading '/'.
					if (file.alcz == _WORKBOOKCONTENTTYPE && file.alcy != null && file.alcy.Length > 0)
					{
						this.registry.Label = file.alcy[0] == '/' ? file.alcy.Substring(1) : file.alcy;
					}
				}
				reader.Skip();
			}
		}
	}
}
