/*
 * Reads a presentation part into the workbook's page collection with a forward-only XmlTextReader.
 * ReadPage checks the root through ReadRoot, copies its schemaLocation and xmlns attributes, then
 * walks the children: defaultImageDpi elements in the root namespace are kept as raw XML, and
 * sldIdLst elements go to ReadEntry. ReadEntry builds a PageItem from the element's attributes and
 * a detail from any transition child; it leaves the reader past its element, while ReadDetail
 * leaves it on the transition element for the caller to skip.
 */
using System;
using System.Xml;

namespace App.Pages.Parsing
{
	internal class PageParser
	{
		private App.Protocol.HeaderRegistry registry;

		private string namespaceUri;

		internal PageParser(App.Protocol.HeaderRegistry headerRegistry)
		{
			registry = headerRegistry;
		}

		internal void ReadPage(XmlTextReader reader)
		{
			ReadRoot(reader);
			// An empty root returns before its attributes are read, so Name keeps the collection's
			// default schema location.
			if (reader.IsEmptyElement)
			{
				return;
			}
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string localName;
					// Only local names are compared, so xsi:schemaLocation matches; a prefixed
					// namespace declaration has the prefix as its local name, so only the default
					// xmlns matches the second case.
					switch (localName = reader.LocalName)
					{
					case "schemaLocation":
						registry.Host.Worksheets().GetPages().Name = reader.Value;
						break;
					case "xmlns":
						registry.Host.Worksheets().GetPages().Label = reader.Value;
						break;
					}
				}
			}
			reader.Read();
			// Any exception while reading the children ends the loop silently and keeps whatever
			// was added so far.
			try
			{
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
					}
					else if (reader.LocalName == "defaultImageDpi" && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
					{
						// ReferenceEquals works because ReadRoot added the namespace to the
						// reader's name table, whose atomized strings the reader returns;
						// ReadOuterXml also moves past the element.
						registry.Host.Worksheets().GetPages().RawFragments.Add(reader.ReadOuterXml());
					}
					else if (reader.LocalName == "sldIdLst")
					{
						ReadEntry(reader);
					}
					else
					{
						reader.Skip();
					}
				}
			}
			catch
			{
			}
		}

		internal void ReadEntry(XmlTextReader reader)
		{
			App.Pages.Items.PageItem item = new App.Pages.Items.PageItem();
			// The item is added before its attributes are read, so it stays in the collection even
			// if reading fails later.
			registry.Host.Worksheets().GetPages().AddItem(item);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// An unprefixed id is parsed as the number, and a prefixed id such as r:id is
					// kept as text in Caption.
					if (reader.LocalName == "id" && reader.Prefix.Length == 0)
					{
						item.Index = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (reader.LocalName == "id")
					{
						item.WriteCaption(reader.Value);
					}
					else if (reader.LocalName == "name")
					{
						item.Color = reader.Value;
					}
					else if (reader.LocalName == "metatags")
					{
						item.FontFamily = reader.Value;
					}
					else if (reader.LocalName == "hidden")
					{
						item.IsUnderlined = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (reader.LocalName == "columns")
					{
						item.IsLocked = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (reader.LocalName == "readingorder")
					{
						item.IsEnabled = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (reader.LocalName == "showfilters")
					{
						item.IsBold = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (reader.LocalName == "preservebg")
					{
						item.IsItalic = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
				}
			}
			// Returns from the attributes to the element, because IsEmptyElement is only
			// meaningful there.
			reader.MoveToElement();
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
				if (reader.LocalName == "transition")
				{
					App.Pages.Details.ItemDetail detail = new App.Pages.Details.ItemDetail();
					item.Detail = detail;
					// ReadDetail leaves the reader on the transition element, and Skip then moves
					// past it together with its children.
					ReadDetail(reader, detail);
					reader.Skip();
					continue;
				}
				reader.Skip();
			}
			// Consumes the entry's end tag, so ReadPage's loop sees the next sibling.
			reader.ReadEndElement();
		}

		private void ReadDetail(XmlTextReader reader, App.Pages.Details.ItemDetail detail)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == "manualtrigger")
					{
						detail.IsFlagged = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (reader.LocalName == "subtype")
					{
						detail.Note = reader.Value;
					}
					else if (reader.LocalName == "duration")
					{
						// duration and originalduration both set Level, and whichever comes later
						// in the element wins.
						detail.Level = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (reader.LocalName == "originalduration")
					{
						detail.Level = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (reader.LocalName == "add-in")
					{
						detail.WriteTag(reader.Value);
					}
					else
					{
						// Every attribute not named above, including namespace declarations, goes
						// through ParseState, and the last such attribute sets Measure.
						detail.Measure = Converters2.EnumTextMapper.ParseState(reader.Value);
					}
				}
			}
			reader.MoveToElement();
		}

		private void ReadRoot(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			reader.MoveToContent();
			string namespaceURI = reader.NamespaceURI;
			// The namespace is checked before the element name, so a wrong namespace raises its
			// error even for a root that is not presentation.
			if (!Converters2.EnumTextMapper.AcceptAnyName(namespaceURI))
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidFormat, "Namespace does not correspond to any known schema - " + namespaceURI);
			}
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "presentation")
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidFormat, "Expected, and cannot find, <presentation> element");
			}
			XmlNameTable nameTable = reader.NameTable;
			// Atomized copy of the namespace, used for the reference comparison in ReadPage.
			namespaceUri = nameTable.Add(namespaceURI);
		}
	}
}
