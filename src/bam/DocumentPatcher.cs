using System.Collections;
using System.IO;
using System.Xml;

namespace bam
{
	/// <summary>
	/// Takes the workbook's main file part over when a package is loaded. A save copies that part,
	/// its relationship list and the files it names back from the source package as they were
	/// (PackageExport.PackageExporter.CopyMainFiles), so the loader records the part as read and
	/// every file the part refers to as taken over, and none of them is copied a second time with
	/// the other source entries.
	/// </summary>
	internal class DocumentPatcher
	{
		private App.Protocol.HeaderRegistry registry;

		private string path;

		internal DocumentPatcher(App.Protocol.HeaderRegistry registry, string path)
		{
			this.registry = registry;
			this.path = path;
		}

		internal void Apply(XmlDocument document)
		{
			cjq.ExtraData extra = this.registry.Host.kdy;
			if (extra == null || document == null || document.DocumentElement == null)
			{
				return;
			}
			extra.MarkProcessed(this.path);
			ArrayList links = this.ReadLinks(extra);
			if (links == null || links.Count == 0)
			{
				return;
			}
			// A relationship counts when some attribute of the part gives its id.
			Hashtable used = new Hashtable();
			this.CollectIds(document.DocumentElement, used);
			foreach (App.Data.ConnectionSettings link in links)
			{
				if (link.Account != null && used.ContainsKey(link.Account) && link.Location != null)
				{
					string fileName = Path.GetFileName(link.Location);
					if (!extra.mhk.Contains(fileName))
					{
						extra.mhk.Add(fileName);
					}
				}
			}
		}

		/// <summary>
		/// The relationship list beside the part (its name with the list suffix before the
		/// extension), or null when the package has none.
		/// </summary>
		private ArrayList ReadLinks(cjq.ExtraData extra)
		{
			if (extra.mhc == null || extra.mhc.Document == null)
			{
				return null;
			}
			Settings4.PackageArchive archive = extra.mhc.Document;
			string linksPath = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(this.path);
			if (archive.FindEntry(linksPath, true) == -1)
			{
				return null;
			}
			XmlTextReader reader = App.Project.ProjectBuilder.OpenXml(archive, linksPath);
			if (reader == null)
			{
				return null;
			}
			ArrayList links = btw.HeaderWriter.ReadEntries(reader);
			reader.Close();
			return links;
		}

		private void CollectIds(XmlElement element, Hashtable used)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				used[attribute.Value] = attribute;
			}
			foreach (XmlNode child in element.ChildNodes)
			{
				if (child is XmlElement)
				{
					this.CollectIds((XmlElement)child, used);
				}
			}
		}
	}
}
