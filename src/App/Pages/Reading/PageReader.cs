/*
 * Reads the custom data lists of a presentation part into the workbook's custom option collection.
 * ReadDocument accepts only a presentation root in the presentationml namespace and passes each
 * customDataLst child to ReadElement, which chooses by the type attribute. The tags relationship
 * type goes to ReadAliases, which collects custData r:id values into the options' Keys; any other
 * type goes to ReadSections, which fills existing OptionItems by id. Each nested reader starts on
 * its element, skips an empty one, and ends after the end tag, so the calling loop continues with
 * the next sibling.
 */
using System.Xml;

namespace App.Pages.Reading
{
	internal class PageReader
	{
		private App.Protocol.HeaderRegistry registry;

		private string presentationNamespace;

		private string relationshipsNamespace;

		private OptionCollections.OptionCollection options;

		internal PageReader(App.Protocol.HeaderRegistry headerRegistry)
		{
			registry = headerRegistry;
			options = registry.Host.GetCustomOptions();
		}

		internal bool ReadDocument(XmlTextReader reader)
		{
			if (!ReadRoot(reader))
			{
				return false;
			}
			if (reader.IsEmptyElement)
			{
				// An empty presentation root is reported as false, the same as a root that does
				// not match.
				return false;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == "customDataLst")
				{
					ReadElement(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			return true;
		}

		internal void ReadGroup(XmlTextReader reader, OptionItems.OptionItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "tags")
				{
					// GetAttribute matches the qualified name, so only an attribute with the
					// prefix r is found; with several tags elements, the last one sets Label.
					item.Label = reader.GetAttribute("r:id");
					// ReadGroupItem ends after the tags element, so no Skip follows.
					ReadGroupItem(reader, item);
					continue;
				}
				reader.Skip();
			}
			reader.ReadEndElement();
		}

		internal void ReadGroupItem(XmlTextReader reader, OptionItems.OptionItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "tag")
				{
					string attribute = reader.GetAttribute("r:id");
					// A tag without r:id adds null.
					item.Children.Add(attribute);
					reader.Skip();
					continue;
				}
				reader.Skip();
			}
			reader.ReadEndElement();
		}

		internal void ReadSection(XmlTextReader reader, OptionItems.OptionItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == "tagLst")
				{
					ReadGroup(reader, item);
				}
				else if (reader.LocalName == "extLst")
				{
					// ReadInnerXml moves past extLst, so the loop continues without Skip; each
					// extLst replaces any earlier Description.
					item.Description = reader.ReadInnerXml();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		internal void ReadSections(XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "tagList")
				{
					string attribute = reader.GetAttribute("id");
					// Only items already in the option collection are filled; a tagList with an
					// unknown id is skipped along with its content.
					OptionItems.OptionItem item = options.GetItem(attribute);
					if (item != null)
					{
						ReadSection(reader, item);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		internal void ReadAliases(XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "custData")
				{
					string attribute = reader.GetAttribute("r:id");
					options.Keys.Add(attribute);
					reader.Skip();
					continue;
				}
				reader.Skip();
			}
			reader.ReadEndElement();
		}

		internal void ReadElement(XmlTextReader reader)
		{
			string attribute = reader.GetAttribute("type");
			// Only this exact relationship URI selects ReadAliases; any other value goes to
			// ReadSections.
			if (attribute.Equals("http://schemas.openxmlformats.org/officeDocument/2006/relationships/tags"))
			{
				ReadAliases(reader);
			}
			else
			{
				ReadSections(reader);
			}
		}

		private bool ReadRoot(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			XmlNameTable nameTable = reader.NameTable;
			// Adding both URIs to the reader's name table lets the root check compare namespaces
			// by reference.
			presentationNamespace = nameTable.Add("http://schemas.openxmlformats.org/presentationml/2006/main");
			relationshipsNamespace = nameTable.Add("http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, presentationNamespace) && reader.LocalName == "presentation")
			{
				return true;
			}
			return false;
		}
	}
}
