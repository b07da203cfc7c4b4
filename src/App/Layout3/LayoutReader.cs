/*
 * Reads the "agents.xml" entry of a package archive into the shared WorkbookData by walking the
 * children of its root element and handing each known child to a reader chosen by its name.
 * "plugins" is read here: each "plugin" element with a name becomes an entry in data.Links that
 * holds its "obsolete" attribute. The other known children go to separate readers that are given
 * the same XmlTextReader. ReadLayout sets the reader field that ReadPlugins and ReadPlugin then
 * advance, so it must run first.
 */
using System;
using System.Xml;
using App.Import.Xml;
using App.Loading;
using Markup2;
using Parsing4;
using Settings4;
using Spreadsheet.Model;
using Xml.Reading;
using XmlTools;

namespace App.Layout3
{
	internal class LayoutReader
	{
		WorkbookData data;
		
		XmlTextReader reader;
		
		internal LayoutReader(WorkbookData workbookData)
		{
			data = workbookData;
		}

		internal void ReadLayout(PackageArchive archive)
		{
			reader = ProjectLoader.OpenReader(archive, "agents.xml");

			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			reader.Read();

			if (XmlHelper.WrapReader(reader) == false)
			{
				return;
			}

			reader.Read();

			while (XmlHelper.WrapReader(reader) == true)
			{
				// Child names are lowercased before matching here, while ReadPlugins matches
				// "plugin" with its exact case.
				switch (reader.LocalName.ToLower())
				{
					case "plugins":
						ReadPlugins();
						break;
					case "trackers":
						// These readers get the same XmlTextReader, and the loop goes on from
						// wherever each one leaves it.
						XmlContentReader contentReader;
						contentReader = new XmlContentReader(data, true);
						contentReader.ReadBlockContent(reader);
						break;
					case "useragents":
						DocumentReader2 documentReader = new DocumentReader2(data);
						documentReader.ReadRoot(reader);
						break;
					case "globalfilters":
						XmlDocumentReader styleReader;
						styleReader = new XmlDocumentReader(data);
						styleReader.ReadStyleList(reader);
						break;
					default:
						// Unknown children are skipped along with everything inside them.
						reader.Skip();
						break;
				}
			}
		}

		[Flag(true)]
		void ReadPlugins()
		{
			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			reader.Read();

			while (XmlHelper.WrapReader(reader) == true)
			{
				switch (reader.LocalName)
				{
					case "plugin":
						ReadPlugin();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		[Flag(true)]
		void ReadPlugin()
		{
			string name;
			string obsolete;
			name = null;
			obsolete = null;

			if (reader.HasAttributes == true)
			{
				while (reader.MoveToNextAttribute() == true)
				{
					switch (reader.LocalName)
					{
						case "name":
							name = reader.Value;
							break;
						case "obsolete":
							obsolete = reader.Value;
							break;
						default:
							break;
					}
				}
			}
			// A plugin without a "name" attribute is skipped and adds nothing.
			if (name == null)
			{
				reader.Skip();
				return;
			}

			// Adds an entry only when the lookup by name yields null, so a later plugin with the
			// same name does not replace an earlier one.
			if (data.Links[name] == null)
			{
				data.Links.Add(name, obsolete);
			}
			reader.Skip();
		}
	}
}
