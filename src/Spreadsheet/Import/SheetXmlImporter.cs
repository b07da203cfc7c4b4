/*
 * Reads one XML part out of a package archive and turns each top-level element of it into a
 * drawing object on the book: a note shape found by row and column, a media item, a picture, or a
 * form control. The constructor loads the document and records the DPI. ImportRootElements then
 * walks the root's children, and parseTemplateElement creates the object through
 * createDrawingObject. It applies the element's own attributes first and its child elements
 * second; the children branch out to per-kind client-data parsers. Elements that produce no object
 * are scanned for relationship keys, and the matching relationship values build up in
 * collectedResources, which callers read through GetCollectedResources. Many steps return early
 * depending on what FeatureFlags.atbg reports for a given number.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using acf;
using agb;
using ahc;
using Annotations2;
using apc;
using App.Data;
using App.Markup.Reader;
using App.Protocol;
using App.Xml;
using asl;
using bsd;
using btw;
using bwf;
using bwq;
using ccv;
using cdt;
using Checkboxes;
using clb;
using Config2;
using Converters2;
using cox;
using Excel.Comments.Collections;
using Excel.Comments.Model;
using Fills;
using Filtering;
using Formatting;
using Formatting11;
using gl;
using ld;
using ls;
using Markup2;
using Media;
using Pages;
using Runtime2;
using Settings4;
using Shapes2;
using Spreadsheet.Columns;
using SpreadsheetModel;
using to;
using yg;
using Zones;

namespace Spreadsheet.Import
{
	using Cells2 = global::Cells2;
	using Formulas4 = global::Formulas4;

	/// <summary>
	/// An instance holds the state for a single XML part: the loaded document, the relationship
	/// table of that part and the resources found so far. It is built once per part,
	/// ImportRootElements is called on it, and GetCollectedResources is read afterwards.
	/// </summary>
	internal class SheetXmlImporter
	{
		/// <summary>
		/// Taken from book.mxn; its Host supplies the worksheets collection used for the DPI and
		/// for palette lookups.
		/// </summary>
		private HeaderRegistry registry;
		private Book book;
		private PackageArchive archive;
		private XmlDocument xmlDoc;
		/// <summary>
		/// Relationship table of this part, keyed by string id. HeaderWriter.FindEntry resolves ids
		/// through it, and addUsedImageObject scans its keys; it may be null, which turns off
		/// resource collection.
		/// </summary>
		private Hashtable relationships;
		/// <summary>
		/// DPI captured once in the constructor and passed to ParseLength by parseAttributeElement
		/// and applyStyle; parseContent asks the writer's workbook for its DPI instead.
		/// </summary>
		private int resolution;
		/// <summary>
		/// Distinct relationship values, kept in the order they were first found in elements that
		/// produced no drawing object.
		/// </summary>
		private ArrayList collectedResources;

		/// <summary>
		/// collectedResources is created before anything else and the DPI is read before the XML is
		/// loaded. xmlDoc ends up null when both parse attempts in LoadXmlDocument fail, and
		/// ImportRootElements then does nothing.
		/// </summary>
		internal SheetXmlImporter(Book book, Hashtable relationships, PackageArchive archive, string name)
		{
			this.collectedResources = new ArrayList();
			this.book = book;
			this.registry = book.mxn;
			this.relationships = relationships;
			this.archive = archive;
			this.resolution = registry.Host.Worksheets().GetDpi();
			this.xmlDoc = LoadXmlDocument(archive, name);
		}

		/// <summary>
		/// Reads the whole entry into a buffer sized from the entry length and decodes it as UTF-8.
		/// It tries to parse the text once; if that fails, it rewrites the text and tries a second
		/// time. It returns null when both attempts fail, and every parse exception is swallowed.
		/// </summary>
		internal static XmlDocument LoadXmlDocument(PackageArchive archive, string name)
		{
			ArchiveEntry entry = archive.GetEntry(name);
			int size = (int)entry.GetLength();
			Stream inputStream = archive.OpenEntry(entry);
			byte[] array = new byte[size];
			inputStream.Read(array, 0, size);
			int offset = 0;
			int length = size;
			// 239 (0xEF) is the first byte of the UTF-8 byte-order mark. When it is present, three
			// bytes are skipped so the mark does not reach the XML parser. Only array[0] is
			// tested, and buffers of three bytes or fewer are never trimmed.
			if (size > 3 && array[0] == 239)
			{
				offset = 3;
				length = size - 3;
			}
			UTF8Encoding utf8Encoding = new UTF8Encoding();
			string xml = utf8Encoding.GetString(array, offset, length);
			XmlDocument xmlDocument = null;
			try
			{
				xmlDocument = XmlHelper.LoadXmlFromString(xml);
			}
			catch
			{
			}
			// A null here means the first parse threw or returned nothing. The repair below does
			// two plain string replacements and then, inside each delimited span, cuts out a
			// section before parsing again.
			if (xmlDocument == null)
			{
				xml = xml.Replace(FeatureFlags.atbh(411636), FeatureFlags.atbh(411648));
				xml = xml.Replace(FeatureFlags.atbh(411670), FeatureFlags.atbh(411686));
				int start = xml.IndexOf(FeatureFlags.atbh(411692));
				int end = 0;
				// Each pass looks for the end delimiter after start + 8. It then looks for an
				// inner marker before that end, a closing token after the marker, and a following
				// token, all of which must lie before the end. The text between close + 2 and next
				// is deleted. For example, close = 50 and next = 70 drop characters 52 to 69 and
				// keep the two characters at 50 and 51.
				while (start != -1)
				{
					end = xml.IndexOf(FeatureFlags.atbh(411712), start + 8);
					if (end == -1)
					{
						// With no end delimiter after the current start, no later span can be
						// complete, so the loop stops.
						break;
					}
					int marker = xml.IndexOf(FeatureFlags.atbh(411720), start + 8);
					if (marker != -1 && marker < end)
					{
						int close = xml.IndexOf(FeatureFlags.atbh(411748), marker + 12);
						if (close != -1 && close < end)
						{
							int next = xml.IndexOf(FeatureFlags.atbh(411754), close + 1);
							if (next != -1 && next < end)
							{
								xml = xml.Substring(0, close + 2) + xml.Substring(next);
							}
						}
					}
					// The search resumes at start + 8 of the text as it was shortened above, so a
					// span that has been cut is not visited again.
					start = xml.IndexOf(FeatureFlags.atbh(411772), start + 8);
				}
				try
				{
					xmlDocument = XmlHelper.LoadXmlFromString(xml);
				}
				catch
				{
				}
			}
			// The stream is closed only after parsing, whichever attempt succeeded, so the bytes
			// were fully read before it is released.
			inputStream.Close();
			return xmlDocument;
		}

		internal void ImportRootElements()
		{
			// The document is null when LoadXmlDocument could not parse the part in either
			// attempt; then nothing is created and nothing is collected.
			if (xmlDoc == null)
			{
				return;
			}
			XmlElement documentElement = xmlDoc.DocumentElement;
			// Only direct children of the root are visited; text, comment and whitespace nodes are
			// skipped by the type test below.
			foreach (object xmlnode in documentElement)
			{
				if (xmlnode is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)xmlnode;
					// Elements whose local name differs from the one given by
					// FeatureFlags.atbh(411792) never become drawing objects; they are only
					// scanned for relationship references.
					if (xmlElement.LocalName == FeatureFlags.atbh(411792))
					{
						parseTemplateElement(xmlElement);
					}
					else
					{
						addUsedImageObject(xmlElement);
					}
				}
			}
		}

		/// <summary>
		/// Attributes are applied before children. parseStrokeAttributes and
		/// parseElementStyleAttributes check the fill and line visibility that
		/// parseAttributeElement sets, so reversing the two calls would change which strokes and
		/// opacities are applied.
		/// </summary>
		private void parseTemplateElement(XmlElement element)
		{
			DrawingObject writer = createDrawingObject(element);
			// A null object means the element has no client-data child, an unrecognised kind, a
			// note position with no matching note, or a failed picture or media lookup. Such an
			// element is handled like an unknown root element.
			if (writer == null)
			{
				addUsedImageObject(element);
				return;
			}
			parseAttributeElement(element, writer);
			parseChildrenElement(element, writer);
		}

		/// <summary>
		/// For each relationship key, a plain substring test against the whole serialized element,
		/// attributes and descendants included, decides whether the key is referenced. The value is
		/// added once; Contains blocks repeats across all elements of the part.
		/// </summary>
		private void addUsedImageObject(XmlElement element)
		{
			if (relationships == null) return;
			string outerXml = element.OuterXml;
			IDictionaryEnumerator enumerator = relationships.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string key = (string)enumerator.Key;
				if (outerXml.IndexOf(key) != -1 && !collectedResources.Contains(enumerator.Value))
				{
					collectedResources.Add(enumerator.Value);
				}
			}
		}

		/// <summary>
		/// Fill colour, stroke colour and stroke weight are stored during the loop and applied
		/// after it. This lets their effect depend on visibility and kind no matter in which order
		/// the attributes appear. Every value goes through EnumTextMapper.DecodeName before it is
		/// compared.
		/// </summary>
		private void parseAttributeElement(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18376)) return;
			string fillColor = null;
			string strokeColor = null;
			string strokeWeight = null;
			string filled = null;
			string stroked = null;
			foreach (XmlAttribute o in element.Attributes)
			{
				string localName = o.LocalName;
				string value = EnumTextMapper.DecodeName(o.Value);
				// The name attribute sets the object name and is kept in ksr.aokb. It is added to
				// book.mxd.hfj.ajeu only for kinds other than Comment and Picture.
				if (localName.Equals(FeatureFlags.atbh(411806)))
				{
					writer.SetName(value);
					if (writer.GetKind() != ItemKind.Comment && writer.GetKind() != ItemKind.Picture)
					{
						book.mxd.hfj.ajeu.Add(value);
					}
					writer.ksr.aokb = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411814)))
				{
					writer.ksr.aokc = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411826)))
				{
					writer.SetAlternativeText(value);
				}
				else if (localName.Equals(FeatureFlags.atbh(411836)))
				{
					applyStyle(value, writer);
				}
				else if (localName.Equals(FeatureFlags.atbh(411850)))
				{
					writer.SetTitle(value);
				}
				else if (localName.Equals(FeatureFlags.atbh(411862)))
				{
					if (value.Equals(FeatureFlags.atbh(411878)))
					{
						writer.GetFillInfo().SetVisible(false);
					}
					else if (value.Equals(FeatureFlags.atbh(411884)))
					{
						writer.GetFillInfo().SetVisible(true);
					}
					filled = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411890)))
				{
					fillColor = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411912)))
				{
					if (value.Equals(FeatureFlags.atbh(411930)))
					{
						writer.GetLineFormat().SetVisible(false);
					}
					else if (value.Equals(FeatureFlags.atbh(411936)))
					{
						writer.GetLineFormat().SetVisible(true);
					}
					stroked = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411942)))
				{
					strokeColor = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411968)))
				{
					strokeWeight = value;
				}
				else if (localName.Equals(FeatureFlags.atbh(411996)) && value == FeatureFlags.atbh(412018))
				{
					writer.IsButton = true;
				}
			}
			// ksr was replaced with a new ShapeStyle in createDrawingObject, so these two fields
			// come only from this element. The value stored in aokc takes precedence over the name
			// when one entry is added to ajev.
			if (writer.ksr.aokc != null)
			{
				book.mxd.hfj.ajev.Add(writer.ksr.aokc);
			}
			else if (writer.ksr.aokb != null)
			{
				book.mxd.hfj.ajev.Add(writer.ksr.aokb);
			}
			// Checkboxes and option buttons with no explicit attribute get a visible fill and
			// line. This runs before the colour step, so their fill colour is still applied when
			// only the colour attribute is given.
			if (writer.GetKind() == ItemKind.CheckBox || writer.GetKind() == ItemKind.OptionButton)
			{
				if (filled == null)
				{
					writer.GetFillInfo().SetVisible(true);
				}
				if (stroked == null)
				{
					writer.GetLineFormat().SetVisible(true);
				}
			}
			// OLE objects with no stroked attribute have their line hidden, which also skips the
			// stroke colour and weight below.
			if (writer.GetKind() == ItemKind.OleObject && stroked == null)
			{
				writer.GetLineFormat().SetVisible(false);
			}
			// A colour is applied only to a visible fill and only when its text lacks the
			// substring from FeatureFlags.atbh(412030). An unrecognised colour comes back as
			// Color.Empty and leaves the fill kind unchanged.
			if (writer.GetFillInfo().IsVisible() && fillColor != null && fillColor.IndexOf(FeatureFlags.atbh(412030)) == -1)
			{
				Color color = convertStringToColor(fillColor, registry.Host.Worksheets());
				if (!color.IsEmpty)
				{
					writer.GetFill().SetFillKind(FillKind.Solid);
					writer.GetFill().GetSolidFill().SetColor(color);
				}
			}
			if (writer.GetLineFormat().GetVisible())
			{
				if (strokeColor != null && strokeColor.IndexOf(FeatureFlags.atbh(412046)) == -1)
				{
					Color color2 = convertStringToColor(strokeColor, registry.Host.Worksheets());
					if (!color2.IsEmpty)
					{
						writer.GetLineFormat().SetFillColor(color2);
					}
				}
				// The weight is converted by ParseLength into the unit named by
				// FeatureFlags.atbh(412062), using the DPI captured in the constructor.
				if (strokeWeight != null)
				{
					writer.GetLineFormat().SetWidth(ParseLength(strokeWeight, FeatureFlags.atbh(412062), resolution));
				}
			}
		}

		/// <summary>
		/// Chooses what to create from an attribute of the client-data child. It returns null when
		/// that child is absent or the kind is not one of those listed. EnsureLinks is called
		/// before the check, so the links list exists even when nothing is created.
		/// </summary>
		private DrawingObject createDrawingObject(XmlElement element)
		{
			if (FeatureFlags.atbg(18380))
			{
				return null;
			}
			DrawingObject result = null;
			ItemList items = book.mxd.EnsureLinks();
			XmlElement clientData = EnumTextMapper.FindChildElement(element, FeatureFlags.atbh(412070));
			if (clientData != null)
			{
				string kind = EnumTextMapper.GetAttributeValue(clientData, FeatureFlags.atbh(412094));
				// For this kind no new object is made. The row and column children are parsed, and
				// the first note in book.mxd.Drawings() at that exact cell lends its existing
				// shape. With no match the result stays null.
				if (FeatureFlags.atbh(412118).Equals(kind))
				{
					XmlElement rowElement = EnumTextMapper.FindChildElement(clientData, FeatureFlags.atbh(412130));
					XmlElement columnElement = EnumTextMapper.FindChildElement(clientData, FeatureFlags.atbh(412140));
					if (rowElement != null && columnElement != null)
					{
						string rowText = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(rowElement));
						string columnText = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(columnElement));
						if (rowText != null && columnText != null)
						{
							int row = EnumTextMapper.ParseInt(rowText);
							int column = EnumTextMapper.ParseInt(columnText);
							NoteCollection notes = book.mxd.Drawings();
							int count = notes.Count;
							for (int i = 0; i < count; i++)
							{
								Note note = notes.Item(i);
								if (note.Row() == row && note.Column() == column)
								{
									result = note.Shape();
									break;
								}
							}
						}
					}
				}
				else if (FeatureFlags.atbh(412156).Equals(kind))
				{
					result = createMediaItem(element);
					if (result == null)
					{
						result = createPictureObject(element);
					}
				}
				else if (FeatureFlags.atbh(412168).Equals(kind))
				{
					// Controls are created with zero geometry. Their real position comes later
					// from SetCorners in parsePlacement, or from the style attribute through
					// applyStyle.
					result = items.AddButton(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412188).Equals(kind))
				{
					result = items.AddCheckBox(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412202).Equals(kind))
				{
					result = items.AddComboBox(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412218).Equals(kind))
				{
					result = items.AddGroupBox(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412230).Equals(kind))
				{
					result = items.AddLabel(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412242).Equals(kind))
				{
					result = items.AddListBox(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412254).Equals(kind))
				{
					result = items.AddOptionButton(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412268).Equals(kind))
				{
					result = items.AddScrollBar(0, 0, 0, 0, 0, 0);
				}
				else if (FeatureFlags.atbh(412280).Equals(kind))
				{
					result = items.AddSpinner(0, 0, 0, 0, 0, 0);
				}
			}
			// Every object returned, including a note's existing shape, gets a fresh ShapeStyle,
			// so ksr is never null in the later parsing steps.
			if (result != null)
			{
				result.ksr = new ShapeStyle();
			}
			return result;
		}

		/// <summary>
		/// Reads two attributes, keeping both the decoded name and the trailing integer of each. If
		/// neither attribute is present, both indexes stay -1 and the element is not treated as a
		/// picture.
		/// </summary>
		private DrawingObject createPictureObject(XmlElement element)
		{
			string firstName = null;
			string secondName = null;
			int firstIndex = -1;
			int secondIndex = -1;
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				string value = attribute.Value;
				if (localName.Equals(FeatureFlags.atbh(412296)))
				{
					firstName = EnumTextMapper.DecodeName(value);
					firstIndex = EnumTextMapper.ParseTrailingInt(value);
				}
				else if (localName.Equals(FeatureFlags.atbh(412304)))
				{
					secondName = EnumTextMapper.DecodeName(value);
					secondIndex = EnumTextMapper.ParseTrailingInt(value);
				}
			}
			if (firstIndex == -1 && secondIndex == -1)
			{
				return null;
			}
			string imageId = null;
			XmlElement imageData = EnumTextMapper.FindChildElement(element, FeatureFlags.atbh(412316));
			if (imageData != null)
			{
				// The id comes from an attribute of the image-data child. With no such child
				// imageId stays null, readImageData returns null and no picture is created.
				imageId = EnumTextMapper.GetAttributeValue(imageData, FeatureFlags.atbh(412338));
			}
			byte[] data = readImageData(imageId);
			if (data != null)
			{
				// The picture is anchored as free-floating with zero coordinates; parsePlacement
				// sets the real corners and placement later.
				DrawingObject picture = book.mxd.EnsureLinks().CreateAnchored(ItemKind.Picture, Direction.FreeFloating, 0, 0, 0, 0, 0, 0, 0, 0, data);
				// The two names are joined with the separator from FeatureFlags.atbh(412352). A
				// missing name is null and joins as empty text.
				book.mxd.hfj.ajew.Add(firstName + FeatureFlags.atbh(412352) + secondName);
				return picture;
			}
			return null;
		}

		/// <summary>
		/// Resolves a relationship id to archive bytes. It returns null when the id is null, when
		/// the relationship is unknown, or when no entry exists at the derived path.
		/// </summary>
		private byte[] readImageData(string id)
		{
			byte[] data = null;
			if (id != null)
			{
				ConnectionSettings relationship = HeaderWriter.FindEntry(relationships, id);
				if (relationship != null)
				{
					// The first two characters of the relationship location are dropped and the
					// prefix from FeatureFlags.atbh(412358) is put in front. For example, a
					// location "xyimg.bin" becomes that prefix followed by "img.bin".
					string path = FeatureFlags.atbh(412358) + relationship.Location.Substring(2);
					ArchiveEntry entry = archive.GetEntry(path);
					if (entry == null)
					{
						return null;
					}
					Stream stream = archive.OpenEntry(entry);
					data = new byte[(int)entry.GetLength()];
					stream.Read(data, 0, (int)entry.GetLength());
				}
			}
			return data;
		}

		/// <summary>
		/// Connects a drawing element to an ImageRecord from book.mxm by index. It then creates a
		/// media item in book.mxd.EnsurePivots() from the linked data and copies the record's
		/// settings onto it. The matched record is removed from the list, so each record serves one
		/// element.
		/// </summary>
		private MediaItem createMediaItem(XmlElement element)
		{
			int firstIndex = -1;
			int secondIndex = -1;
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				string value = attribute.Value;
				if (localName.Equals(FeatureFlags.atbh(412366)))
				{
					firstIndex = EnumTextMapper.ParseTrailingInt(value);
				}
				else if (localName.Equals(FeatureFlags.atbh(412374)))
				{
					secondIndex = EnumTextMapper.ParseTrailingInt(value);
				}
			}
			if (firstIndex == -1 && secondIndex == -1)
			{
				return null;
			}
			string imageId = null;
			XmlElement imageData = EnumTextMapper.FindChildElement(element, FeatureFlags.atbh(412386));
			if (imageData != null)
			{
				imageId = EnumTextMapper.GetAttributeValue(imageData, FeatureFlags.atbh(412408));
			}
			ImageRecord record = null;
			ArrayList records = book.mxm;
			int count = records.Count;
			for (int i = 0; i < count; i++)
			{
				ImageRecord candidate = (ImageRecord)records[i];
				// The record matches when alcn equals the formatted text of either index. A -1
				// index is compared too, formatted the same way. The first match in list order
				// wins.
				if (candidate.alcn == EnumTextMapper.FormatInt(firstIndex) || candidate.alcn == EnumTextMapper.FormatInt(secondIndex))
				{
					record = candidate;
					break;
				}
			}
			if (record == null)
			{
				return null;
			}
			byte[] data = null;
			string dataPath = null;
			// With no image id, data stays null and the item is still created from the record.
			// dataPath stays null as well, so no file name is registered at the end.
			if (imageId != null)
			{
				ConnectionSettings relationship = HeaderWriter.FindEntry(relationships, imageId);
				if (relationship != null)
				{
					dataPath = FeatureFlags.atbh(412422) + relationship.Location.Substring(2);
					ArchiveEntry entry = archive.GetEntry(dataPath);
					if (entry == null)
					{
						return null;
					}
					Stream stream = archive.OpenEntry(entry);
					data = new byte[(int)entry.GetLength()];
					stream.Read(data, 0, (int)entry.GetLength());
				}
			}
			// WriteRow returns the new item's index, and GetItem fetches that item for the
			// settings below.
			int index = book.mxd.EnsurePivots().WriteRow(1, 1, 1, 1, data);
			MediaItem item = book.mxd.EnsurePivots().GetItem(index);
			// alco names a second archive entry, addressed in the same way: two characters dropped
			// and a prefix added. Its bytes are parsed into the item. Its file name is recorded in
			// registry.Host.kdy.mhj; when IsNew is false, the item is also loaded from that file
			// name.
			if (record.alco != null)
			{
				string sourcePath = record.alco;
				sourcePath = FeatureFlags.atbh(412430) + sourcePath.Substring(2);
				ArchiveEntry sourceEntry = archive.GetEntry(sourcePath);
				if (sourceEntry == null)
				{
					return null;
				}
				Stream sourceStream = archive.OpenEntry(sourceEntry);
				byte[] sourceData = new byte[(int)sourceEntry.GetLength()];
				sourceStream.Read(sourceData, 0, (int)sourceEntry.GetLength());
				item.ParseData(sourceData);
				if (!item.IsNew())
				{
					item.LoadFromPath(Path.GetFileName(sourcePath), true, true);
				}
				registry.Host.kdy.mhj.Add(Path.GetFileName(sourcePath));
			}
			// When alcq is set, the item is configured from that reference, and alcr can lock or
			// unlock it through two exact strings; any other alcr leaves the lock alone. Otherwise
			// the lock, link and header come straight from alcu, alct and alcv.
			if (record.alcq != null)
			{
				item.ParseEntryReference(record.alcq);
				if (record.alcr == FeatureFlags.atbh(412438))
				{
					item.SetLocked(true);
				}
				else if (record.alcr == FeatureFlags.atbh(412474))
				{
					item.SetLocked(false);
				}
			}
			else
			{
				item.SetLocked(record.alcu);
				item.SetLinked(record.alct);
				if (record.alcv != null)
				{
					item.ApplyEntryHeader(record.alcv);
				}
			}
			if (record.alcm != null)
			{
				item.SetFormatName(record.alcm);
			}
			if (record.alcs == FeatureFlags.atbh(412510))
			{
				item.SetDeleted(true);
			}
			// Removal happens only on this success path; the early returns above leave the record
			// in book.mxm.
			records.Remove(record);
			if (dataPath != null)
			{
				registry.Host.kdy.mhk.Add(Path.GetFileName(dataPath));
			}
			return item;
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18384) is true, unlike the many methods that return
		/// when their flag is true. The value is split on ';' into declarations and each
		/// declaration on ':'. A declaration that does not split into exactly two parts, such as
		/// one with a ':' inside its value, is ignored.
		/// </summary>
		private void applyStyle(string style, DrawingObject writer)
		{
			if (!FeatureFlags.atbg(18384))
			{
				return;
			}
			// left and top start at -1 as a not-seen marker, because 0 is a valid position. width
			// and height start at 0, which counts as not set.
			short left = -1;
			short top = -1;
			short width = 0;
			short height = 0;
			string[] declarations = style.Split(';');
			for (int i = 0; i < declarations.Length; i++)
			{
				string[] parts = declarations[i].Split(':');
				if (parts.Length == 2)
				{
					string property = parts[0].Trim();
					if (FeatureFlags.atbh(412540).Equals(property))
					{
						// ParseLength returns a double and the cast to short truncates toward
						// zero: 12.9 becomes 12.
						left = (short)ParseLength(parts[1], FeatureFlags.atbh(412566), resolution);
					}
					else if (FeatureFlags.atbh(412574).Equals(property))
					{
						top = (short)ParseLength(parts[1], FeatureFlags.atbh(412598), resolution);
					}
					else if (FeatureFlags.atbh(412606).Equals(property))
					{
						width = (short)ParseLength(parts[1], FeatureFlags.atbh(412620), resolution);
					}
					else if (FeatureFlags.atbh(412628).Equals(property))
					{
						height = (short)ParseLength(parts[1], FeatureFlags.atbh(412644), resolution);
					}
					else if (FeatureFlags.atbh(412652).Equals(property))
					{
						// A value that does not parse is ignored and ksr.aokd keeps its earlier
						// value.
						try
						{
							writer.ksr.aokd = EnumTextMapper.ParseInt(parts[1]);
						}
						catch
						{
						}
					}
					else if (FeatureFlags.atbh(412670).Equals(property))
					{
						// For comments the matching value makes the zone host visible. For any
						// other kind, a different value hides the object. The other values change
						// nothing.
						if (writer.GetKind() == ItemKind.Comment)
						{
							if (parts[1].Trim().Equals(FeatureFlags.atbh(412694)))
							{
								((ZoneHandler)writer).GetZoneHostInternal().SetVisible(true);
							}
						}
						else if (parts[1].Trim().Equals(FeatureFlags.atbh(412712)))
						{
							writer.SetHidden(true);
						}
					}
				}
			}
			// Full bounds are set through kux only when both left and top were read, and width and
			// height may still be 0 then. Otherwise only positive sizes are applied. A style with
			// only the left and width declarations leaves top at -1, so only SetWidth runs.
			if (left >= 0 && top >= 0)
			{
				writer.kux(left, top, width, height);
				return;
			}
			if (width > 0)
			{
				writer.SetWidth(width);
			}
			if (height > 0)
			{
				writer.SetHeight(height);
			}
		}

		/// <summary>
		/// Converts a length with an optional two-character unit suffix into targetUnit. It returns
		/// 0 when FeatureFlags.atbg(18388) is true. The value is first scaled into an intermediate
		/// where 72 equals one inch, then scaled out to the target unit.
		/// </summary>
		internal static double ParseLength(string value, string targetUnit, int resolution)
		{
			if (FeatureFlags.atbg(18388))
			{
				return 0.0;
			}
			string unit = FeatureFlags.atbh(412728);
			// The last two characters count as a unit only when the text is longer than two
			// characters and at least one of them is not a digit. So "100" keeps the default unit,
			// while a value like "12.5ab" splits into "12.5" and unit "ab".
			if (value.Length > 2)
			{
				string suffix = value.Substring(value.Length - 2);
				char first = suffix[0];
				char second = suffix[1];
				if (first < '0' || first > '9' || second < '0' || second > '9')
				{
					unit = suffix;
					value = value.Substring(0, value.Length - 2);
				}
			}
			double result = EnumTextMapper.ParseDouble(value);
			// The scale factors into the intermediate are 72/resolution, 1, 72, 72/25.4 and
			// 72/2.54. A unit not listed passes through unchanged.
			if (FeatureFlags.atbh(412736).Equals(unit))
			{
				result = result * 72.0 / resolution;
			}
			else if (!FeatureFlags.atbh(412744).Equals(unit))
			{
				if (FeatureFlags.atbh(412752).Equals(unit))
				{
					result *= 72.0;
				}
				else if (FeatureFlags.atbh(412760).Equals(unit))
				{
					result = result / 10.0 / 2.54 * 72.0;
				}
				else if (FeatureFlags.atbh(412768).Equals(unit))
				{
					result = result / 2.54 * 72.0;
				}
			}
			// Converting out reverses this. With resolution 96, the input 96 in the first unit
			// gives an intermediate of 72. That comes out as 96 for the first target unit, 1 for
			// the second, 25.4 for the third and 2.54 for the fourth. Any other target returns 72
			// unchanged.
			if (FeatureFlags.atbh(412776).Equals(targetUnit))
			{
				result = result * resolution / 72.0;
			}
			else if (FeatureFlags.atbh(412784).Equals(targetUnit))
			{
				result /= 72.0;
			}
			else if (FeatureFlags.atbh(412792).Equals(targetUnit))
			{
				result = result / 72.0 * 2.54 * 10.0;
			}
			else if (FeatureFlags.atbh(412800).Equals(targetUnit))
			{
				result = result / 72.0 * 2.54;
			}
			return result;
		}

		/// <summary>
		/// Handles the attributes of one child element. One attribute sets the fill opacity and the
		/// other is a relationship id whose bytes become pattern data.
		/// </summary>
		private void parseElementStyleAttributes(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18392)) return;
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				string text = EnumTextMapper.DecodeName(attribute.Value);
				if (localName.Equals(FeatureFlags.atbh(412808)))
				{
					// Opacity is applied only to a visible fill. A fill of kind None is switched
					// to Solid first so the opacity has a fill to act on. A parse failure returns
					// -1.0 and is skipped by the > -1.0 test.
					if (writer.GetFillInfo().IsVisible())
					{
						double opacity = parseBackgroundImageOpacity(text);
						if (opacity > -1.0)
						{
							if (writer.GetFill().GetFillKind() == FillKind.None)
							{
								writer.GetFill().SetFillKind(FillKind.Solid);
							}
							writer.GetFillInfo().SetOpacity(opacity);
						}
					}
				}
				else if (localName.Equals(FeatureFlags.atbh(412826)))
				{
					// The attribute value is used as a relationship id. An unknown id or a missing
					// archive entry leaves the pattern unchanged.
					byte[] array = readImageData(text);
					if (array != null)
					{
						writer.GetFillInfo().SetPatternData(array);
					}
				}
			}
		}

		/// <summary>
		/// Parses an opacity given either as a plain double or as a 16.16 fixed-point integer with
		/// a one-character suffix. For example, 32768 with the suffix gives 32768 / 65536 = 0.5.
		/// Any exception, including a null argument, gives -1.0.
		/// </summary>
		private static double parseBackgroundImageOpacity(string data)
		{
			try
			{
				if (data.EndsWith(FeatureFlags.atbh(412840)))
				{
					data = data.Substring(0, data.Length - 1);
					int fixedValue = EnumTextMapper.ParseInt(data);
					double result = fixedValue / 65536.0;
					return result;
				}
				double value = EnumTextMapper.ParseDouble(data);
				return value;
			}
			catch
			{
				return -1.0;
			}
		}

		/// <summary>
		/// Sends each element child to its parser by local name. Unknown children are ignored, and
		/// children are handled in document order.
		/// </summary>
		private void parseChildrenElement(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18396)) return;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string localName = xmlElement.LocalName;
					if (localName.Equals(FeatureFlags.atbh(412846)))
					{
						parseElementStyleAttributes(xmlElement, writer);
					}
					else if (localName.Equals(FeatureFlags.atbh(412858)))
					{
						parseStrokeAttributes(xmlElement, writer);
					}
					else if (localName.Equals(FeatureFlags.atbh(412874)))
					{
						parseBorderAttributes(xmlElement, writer);
					}
					else if (localName.Equals(FeatureFlags.atbh(412896)))
					{
						parseClientData(xmlElement, writer);
					}
					else if (localName.Equals(FeatureFlags.atbh(412920)))
					{
						// Alignment for the text lives in the client-data child of the parent
						// element rather than in the text element, so it is looked up on element
						// and passed in.
						XmlElement clientData = EnumTextMapper.FindChildElement(element, FeatureFlags.atbh(412938));
						parseContent(xmlElement, clientData, writer);
					}
				}
			}
		}

		/// <summary>
		/// Matches on the qualified name (o.Name), prefix included, not on LocalName as the other
		/// attribute parsers do. The same attribute under a different prefix is therefore not
		/// recognised.
		/// </summary>
		private void parseBorderAttributes(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18400)) return;
			foreach (XmlAttribute o in element.Attributes)
			{
				string localName = o.Name;
				string text = EnumTextMapper.DecodeName(o.Value);
				if (localName.Equals(FeatureFlags.atbh(412962)))
				{
					writer.GetAdjustmentHost().SetCropLeft(MarkupReader.ParseScaledDouble(text));
				}
				else if (localName.Equals(FeatureFlags.atbh(412982)))
				{
					writer.GetAdjustmentHost().SetCropRight(MarkupReader.ParseScaledDouble(text));
				}
				else if (localName.Equals(FeatureFlags.atbh(413004)))
				{
					writer.GetAdjustmentHost().SetCropTop(MarkupReader.ParseScaledDouble(text));
				}
				else if (localName.Equals(FeatureFlags.atbh(413022)))
				{
					writer.GetAdjustmentHost().SetCropBottom(MarkupReader.ParseScaledDouble(text));
				}
			}
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18404) is true. Only checkboxes, labels, buttons,
		/// option buttons and group boxes carry text here; any other kind returns before alignment,
		/// text, inset or bold are touched.
		/// </summary>
		private void parseContent(XmlElement element, XmlElement clientData, DrawingObject writer)
		{
			if (!FeatureFlags.atbg(18404))
			{
				return;
			}
			TextContent content = null;
			if (writer.GetKind() == ItemKind.CheckBox)
			{
				content = ((CheckBoxField)writer).GetTextContent();
			}
			else if (writer.GetKind() == ItemKind.Label)
			{
				content = ((LabelControl)writer).GetTextContent();
			}
			else if (writer.GetKind() == ItemKind.Button)
			{
				content = ((PageShape)writer).GetTextContent();
			}
			else if (writer.GetKind() == ItemKind.OptionButton)
			{
				content = ((Formulas4.FormulaCell)writer).GetTextContent();
			}
			else if (writer.GetKind() == ItemKind.GroupBox)
			{
				content = ((FilterQuery)writer).GetTextContent();
			}
			else
			{
				return;
			}
			if (clientData != null)
			{
				XmlElement verticalElement = EnumTextMapper.FindChildElement(clientData, FeatureFlags.atbh(413046));
				if (verticalElement != null)
				{
					string vertical = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(verticalElement));
					content.SetVerticalAlign(EnumTextMapper.ParseKindName(vertical));
				}
				XmlElement horizontalElement = EnumTextMapper.FindChildElement(clientData, FeatureFlags.atbh(413070));
				if (horizontalElement != null)
				{
					string horizontal = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(horizontalElement));
					content.SetHorizontalAlign(EnumTextMapper.ParseKindName(horizontal));
				}
			}
			// Run children are concatenated, and each run's style covers its own range of the
			// combined text. Runs "Ab" and "cde" give styled ranges (0, 2) and (2, 3) and the text
			// "Abcde". Child elements that are not runs add no text.
			XmlElement textElement = EnumTextMapper.FindChildElement(element, FeatureFlags.atbh(413094));
			if (textElement != null)
			{
				int position = 0;
				StringBuilder text = new StringBuilder();
				XmlNodeList childNodes = textElement.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement child = (XmlElement)childNodes[i];
						string localName = child.LocalName;
						if (localName.Equals(FeatureFlags.atbh(413104)))
						{
							TextRun run = readTextRun(child);
							text.Append(run.arpi);
							int length = run.arpi.Length;
							ColumnInfo runInfo = content.GetOrAddTextRun(position, length);
							// readTextRun always creates arph, so for runs read here this test
							// always passes.
							if (run.arph != null)
							{
								run.arph.ApplyTo(runInfo.GetStyle());
							}
							position += length;
						}
					}
				}
				// The combined text is set once, after all run ranges were registered with
				// GetOrAddTextRun.
				content.SetTextDirect(text.ToString());
			}
			// The inset must hold exactly four comma-separated lengths; any other count is
			// ignored. They go to SetLeft, SetWidth, SetTop and SetHeight in that order, each
			// converted with the DPI of the writer's workbook.
			string inset = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(413116));
			if (inset != null)
			{
				string[] parts = inset.Split(',');
				if (parts.Length == 4)
				{
					FontFormat format = writer.GetFontFormat();
					format.SetLeft(ParseLength(parts[0], FeatureFlags.atbh(413130), writer.GetWorkbook().GetDpi()));
					format.SetWidth(ParseLength(parts[1], FeatureFlags.atbh(413138), writer.GetWorkbook().GetDpi()));
					format.SetTop(ParseLength(parts[2], FeatureFlags.atbh(413146), writer.GetWorkbook().GetDpi()));
					format.SetHeight(ParseLength(parts[3], FeatureFlags.atbh(413154), writer.GetWorkbook().GetDpi()));
					format.SetItalic(false);
				}
			}
			string style = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(413162));
			// Bold is switched on when the style attribute contains the substring from
			// FeatureFlags.atbh(413176); it is never switched off here.
			if (style != null && style.IndexOf(FeatureFlags.atbh(413176)) != -1)
			{
				writer.GetFontFormat().SetBold(true);
			}
		}

		/// <summary>
		/// Builds one TextRun from a run element: font face, size, colour and collapsed text. The
		/// style object always exists, even when no attribute is present.
		/// </summary>
		[FlagAttribute(true)]
		private TextRun readTextRun(XmlElement element)
		{
			TextRun run = new TextRun();
			run.arph = new CellStyle();
			string face = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(413226));
			if (face != null)
			{
				run.arph.SetName(face);
			}
			string size = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(413238));
			if (size != null)
			{
				// The size attribute is divided by 20 and truncated, so 220 gives 11 and 230 gives
				// 11.
				run.arph.SetSize((int)(EnumTextMapper.ParseDouble(size) / 20.0));
			}
			string color = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(413250));
			// A colour whose text starts with the prefix from FeatureFlags.atbh(413276) is read as
			// hexadecimal after its first character. Any other colour is read as a palette index.
			// A parse or lookup failure is swallowed and the run gets no colour.
			if (color != null && color != FeatureFlags.atbh(413264))
			{
				try
				{
					if (color.StartsWith(FeatureFlags.atbh(413276)))
					{
						int rgb = int.Parse(color.Substring(1), NumberStyles.HexNumber);
						ColorChoice choice = new ColorChoice(false);
						choice.SetColor(ValueKind.Rgb, rgb);
						run.arph.SetColor(choice);
					}
					else
					{
						int paletteIndex = EnumTextMapper.ParseInt(color);
						ColorChoice choice = new ColorChoice(false);
						choice.SetColor(ValueKind.Rgb, registry.Host.Worksheets().GetPalette().GetColorByCode(paletteIndex).ToArgb());
						run.arph.SetColor(choice);
					}
				}
				catch
				{
				}
			}
			StringBuilder text = new StringBuilder();
			appendText(text, element);
			run.arpi = text.ToString();
			return run;
		}

		/// <summary>
		/// Collects the text under an element and its descendants recursively. Each element with
		/// the local name from FeatureFlags.atbh(413282) is replaced by the text from
		/// FeatureFlags.atbh(413290) and is not descended into. Each text node collapses its own
		/// whitespace; two adjacent nodes can still yield two spaces.
		/// </summary>
		private static void appendText(StringBuilder builder, XmlElement element)
		{
			if (FeatureFlags.atbg(18408)) return;
			foreach (XmlNode node in element)
			{
				XmlNodeType nodeType = node.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					if (node.LocalName == FeatureFlags.atbh(413282))
					{
						builder.Append(FeatureFlags.atbh(413290));
						continue;
					}
					appendText(builder, (XmlElement)node);
					continue;
				}
				if (nodeType != XmlNodeType.Text && nodeType != XmlNodeType.SignificantWhitespace)
				{
					continue;
				}
				string value = node.Value;
				if (value == null)
				{
					continue;
				}
				char[] chars = value.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					// Line breaks outside a whitespace run are dropped, so "a\nb" yields "ab". A
					// space or non-breaking space starts a run, which becomes one plain space.
					switch (chars[i])
					{
					case '\n':
					case '\r':
						continue;
					case '\u00A0':
					case ' ':
						break;
					default:
						builder.Append(chars[i]);
						continue;
					}
					// After the single space, further spaces, non-breaking spaces, CR and LF are
					// skipped. The first other character is appended here, and the for loop's
					// increment then moves past it. "a \n  b" yields "a b", and trailing
					// whitespace yields one space.
					builder.Append(' ');
					bool skipping = true;
					i++;
					while (i < chars.Length && skipping)
					{
						switch (chars[i])
						{
						case '\u00A0':
						case '\n':
						case '\r':
						case ' ':
							i++;
							break;
						default:
							builder.Append(chars[i]);
							skipping = false;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Placement runs first for every kind. The kind-specific parser runs afterwards; kinds
		/// without a case, such as comments and pictures, get placement only.
		/// </summary>
		private void parseClientData(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18412)) return;
			parsePlacement(element, writer);
			switch (writer.GetKind())
			{
			case ItemKind.Button:
				parseButtonData(element, (PageShape)writer);
				break;
			case ItemKind.CheckBox:
				parseCheckBoxData(element, (CheckBoxField)writer);
				break;
			case ItemKind.OptionButton:
				parseOptionButtonData(element, (Formulas4.FormulaCell)writer);
				break;
			case ItemKind.Label:
				parseLabelData(element, (LabelControl)writer);
				break;
			case ItemKind.Spinner:
				parseSpinnerData(element, (ArmorStats)writer);
				break;
			case ItemKind.ScrollBar:
				parseScrollBarData(element, (SliderObject)writer);
				break;
			case ItemKind.ListBox:
				parseListBoxData(element, (FormControl)writer);
				break;
			case ItemKind.GroupBox:
				parseGroupBoxData(element, (FilterQuery)writer);
				break;
			case ItemKind.DropDown:
				parseDropDownData(element, (Cells2.FormulaCell)writer);
				break;
			case ItemKind.OleObject:
				parseOleObjectData(element, (MediaItem)writer);
				break;
			}
		}

		/// <summary>
		/// cached stays false when the child is absent. A present but empty child means true;
		/// otherwise the text's flag token decides. When the child repeats, the last one wins.
		/// </summary>
		private void parseOleObjectData(XmlElement element, MediaItem item)
		{
			if (FeatureFlags.atbg(18416)) return;
			bool cached = false;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413298)))
					{
						if (text != null && text != "")
						{
							cached = EnumTextMapper.IsFlagToken(text);
						}
						else
						{
							cached = true;
						}
					}
				}
			}
			item.SetCached(cached);
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18420) is true. Either of two child names whose text is
		/// not a flag token clears locked, and nothing sets it back. The final value goes to
		/// SetFiltered.
		/// </summary>
		private void parseGroupBoxData(XmlElement element, FilterQuery query)
		{
			if (!FeatureFlags.atbg(18420))
			{
				return;
			}
			bool locked = true;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413318)) || localName.Equals(FeatureFlags.atbh(413338)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413360)))
					{
						query.LinkedCell = text;
					}
				}
			}
			query.SetFiltered(locked);
		}

		/// <summary>
		/// Uses the same locked rule as the other controls. selected becomes true only when its
		/// child holds a flag token; it is never cleared once set.
		/// </summary>
		private void parseOptionButtonData(XmlElement element, Formulas4.FormulaCell cell)
		{
			if (FeatureFlags.atbg(18424)) return;
			bool locked = true;
			bool selected = false;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413380)) || localName.Equals(FeatureFlags.atbh(413400)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413422)))
					{
						cell.SetLinkedCell(text);
					}
					else if (localName.Equals(FeatureFlags.atbh(413442)) && EnumTextMapper.IsFlagToken(text))
					{
						selected = true;
					}
				}
			}
			cell.SetLocked(locked);
			cell.SetSelectedFlag(selected);
		}

		/// <summary>
		/// Scalar settings are applied while the children are read. Selection and linked cell are
		/// held back until after the loop, because they depend on whether a range was given and on
		/// the protection mode, whatever order the children appear in.
		/// </summary>
		private void parseListBoxData(XmlElement element, FormControl control)
		{
			if (FeatureFlags.atbg(18428)) return;
			bool locked = true;
			bool hasRange = false;
			int selection = -1;
			string multiSelection = null;
			string linkedCell = null;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413460)) || localName.Equals(FeatureFlags.atbh(413480)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413502)))
					{
						linkedCell = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413522)))
					{
						control.SetValueIndex(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413532)))
					{
						control.SetResultIndex(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413542)))
					{
						control.SetFlagBits(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413552)))
					{
						control.SetRepeatCount(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413562)))
					{
						control.SetMaxLength(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413574)))
					{
						// The range text is accepted only when it lacks the substring from
						// FeatureFlags.atbh(413596). Without an accepted range, selection and
						// linked cell are discarded.
						if (text.IndexOf(FeatureFlags.atbh(413596)) == -1)
						{
							control.SetFormulaText(text);
							hasRange = true;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413608)))
					{
						selection = EnumTextMapper.ParseInt(text);
					}
					else if (localName.Equals(FeatureFlags.atbh(413618)))
					{
						multiSelection = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413638)))
					{
						control.SetProtectionMode(EnumTextMapper.ParseAccessKind(text));
					}
				}
			}
			control.SetIsLocked(locked);
			if (hasRange)
			{
				switch (control.GetProtectionMode())
				{
				// Stored selections are 1-based and 0 or less means none: 3 becomes index 2. A
				// multi-selection like "1, 3" is trimmed and parsed with the invariant culture,
				// giving indexes 0 and 2. Extend applies both forms.
				case AccessKind.Single:
					if (selection > 0)
					{
						control.SetSelectedIndex(selection - 1);
					}
					break;
				case AccessKind.Multi:
					if (multiSelection != null)
					{
						string[] parts = multiSelection.Split(',');
						ArrayList indexes = new ArrayList(parts.Length);
						for (int i = 0; i < parts.Length; i++)
						{
							indexes.Add((ushort)(ushort.Parse(parts[i].Trim(), CultureInfo.InvariantCulture) - 1));
						}
						control.SetSelectedIndexes(indexes);
					}
					break;
				case AccessKind.Extend:
					if (selection > 0)
					{
						control.SetSelectedIndex(selection - 1);
					}
					if (multiSelection != null)
					{
						string[] parts = multiSelection.Split(',');
						ArrayList indexes = new ArrayList(parts.Length);
						for (int i = 0; i < parts.Length; i++)
						{
							indexes.Add((ushort)(ushort.Parse(parts[i].Trim(), CultureInfo.InvariantCulture) - 1));
						}
						control.SetSelectedIndexes(indexes);
					}
					break;
				}
				if (linkedCell != null)
				{
					control.LinkedCell = linkedCell;
				}
			}
		}

		/// <summary>
		/// Locked follows the same either-of-two-children rule. Value, minimum, maximum, increment
		/// and width are applied as they are met in document order.
		/// </summary>
		private void parseSpinnerData(XmlElement element, ArmorStats spinner)
		{
			if (FeatureFlags.atbg(18432)) return;
			bool locked = true;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413656)) || localName.Equals(FeatureFlags.atbh(413676)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413698)))
					{
						spinner.LinkedCell = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413718)))
					{
						spinner.SetValue(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413728)))
					{
						spinner.SetMinimum(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413738)))
					{
						spinner.SetMaximum(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413748)))
					{
						spinner.SetIncrement(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413758)))
					{
						spinner.SetSpinnerWidth(EnumTextMapper.ParseInt(text));
					}
				}
			}
			spinner.SetControlLocked(locked);
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18436) is true. Value, minimum and maximum are held
		/// back and applied after the loop in the fixed order maximum, minimum, value, whatever
		/// order the children had.
		/// </summary>
		private void parseScrollBarData(XmlElement element, SliderObject slider)
		{
			if (!FeatureFlags.atbg(18436))
			{
				return;
			}
			bool locked = true;
			string valueText = null;
			string minimumText = null;
			string maximumText = null;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413770)) || localName.Equals(FeatureFlags.atbh(413790)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413812)))
					{
						slider.LinkedCell = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413832)))
					{
						valueText = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413842)))
					{
						minimumText = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413852)))
					{
						maximumText = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413862)))
					{
						slider.SetIncrement(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413872)))
					{
						slider.SetPageIncrement(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(413884)))
					{
						slider.SetHorizontal(true);
					}
				}
			}
			slider.SetControlLocked(locked);
			if (maximumText != null)
			{
				slider.SetMaximum(EnumTextMapper.ParseInt(maximumText));
			}
			if (minimumText != null)
			{
				slider.SetMinimum(EnumTextMapper.ParseInt(minimumText));
			}
			if (valueText != null)
			{
				slider.SetValue(EnumTextMapper.ParseInt(valueText));
			}
		}

		/// <summary>
		/// The locked result is passed to SetIsArrayFormula. The accepted range formula and the
		/// selection follow the list-box rules, using the substring from FeatureFlags.atbh(413982).
		/// Each value child is kept in order as a cached value.
		/// </summary>
		private void parseDropDownData(XmlElement element, Cells2.FormulaCell cell)
		{
			if (FeatureFlags.atbg(18440)) return;
			bool locked = true;
			bool hasRange = false;
			int selection = -1;
			string linkedCell = null;
			ArrayList values = new ArrayList();
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(413898)) || localName.Equals(FeatureFlags.atbh(413918)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413940)))
					{
						linkedCell = text;
					}
					else if (localName.Equals(FeatureFlags.atbh(413960)))
					{
						if (text.IndexOf(FeatureFlags.atbh(413982)) == -1)
						{
							cell.SetFormula(text);
							hasRange = true;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(413994)))
					{
						selection = EnumTextMapper.ParseInt(text);
					}
					else if (localName.Equals(FeatureFlags.atbh(414004)))
					{
						cell.SetFlagBits(EnumTextMapper.ParseInt(text));
					}
					else if (localName.Equals(FeatureFlags.atbh(414026)))
					{
						values.Add(text);
					}
				}
			}
			cell.SetIsArrayFormula(locked);
			// Two value children plus a selection of 2 give cachedValues of length 2 and
			// SetValueIndexRaw(1). With cached values present the index is set even without a
			// range.
			if (hasRange && selection > 0)
			{
				cell.SetValueIndexRaw(selection - 1);
			}
			int count = values.Count;
			if (count > 0)
			{
				cell.cachedValues = new string[count];
				for (int i = 0; i < count; i++)
				{
					cell.cachedValues[i] = (string)values[i];
				}
				if (selection > 0)
				{
					cell.SetValueIndexRaw(selection - 1);
				}
			}
			if (linkedCell != null)
			{
				cell.LinkedCell = linkedCell;
			}
		}

		/// <summary>
		/// Only the linked-cell child is read; buttons have no flag gate here.
		/// </summary>
		private void parseButtonData(XmlElement element, PageShape shape)
		{
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(414046)))
					{
						shape.LinkedCell = text;
					}
				}
			}
		}

		/// <summary>
		/// As for buttons, only the linked-cell child is read and everything else is ignored.
		/// </summary>
		private void parseLabelData(XmlElement element, LabelControl label)
		{
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(414066)))
					{
						label.LinkedCell = text;
					}
				}
			}
		}

		/// <summary>
		/// Child texts here are trimmed but not passed through DecodeName. An absent move or size
		/// child leaves the flag true. A present child with empty text, or with a flag token, sets
		/// it false.
		/// </summary>
		private void parsePlacement(XmlElement element, DrawingObject writer)
		{
			if (FeatureFlags.atbg(18444)) return;
			bool moveWithCells = true;
			bool sizeWithCells = true;
			string[] anchor = null;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = XmlHelper.GetInnerText(child).Trim();
					if (localName.Equals(FeatureFlags.atbh(414086)))
					{
						anchor = text.Split(',');
					}
					else if (localName.Equals(FeatureFlags.atbh(414102)))
					{
						if (text != null && text != "")
						{
							moveWithCells = !EnumTextMapper.IsFlagToken(text);
						}
						else
						{
							moveWithCells = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414132)))
					{
						if (text != null && text != "")
						{
							sizeWithCells = !EnumTextMapper.IsFlagToken(text);
						}
						else
						{
							sizeWithCells = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414162)))
					{
						// Visibility and enabled state are switched off only on an exact match and
						// are never switched on here.
						if (FeatureFlags.atbh(414178).Equals(text))
						{
							writer.SetVisible(false);
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414192)))
					{
						if (FeatureFlags.atbh(414218).Equals(text))
						{
							writer.SetEnabled(false);
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414232)))
					{
						writer.SetDescription(text);
					}
					else if (localName.Equals(FeatureFlags.atbh(414254)))
					{
						writer.SetMacro(text);
					}
				}
			}
			// Comments return before placement and corners, so a comment needs no anchor child.
			if (writer.GetKind() == ItemKind.Comment)
			{
				return;
			}
			// Moving only gives Move. Sizing on gives MoveAndSize whether or not moving is on.
			// Neither gives FreeFloating.
			if (moveWithCells)
			{
				if (sizeWithCells)
				{
					writer.SetPlacement(Direction.MoveAndSize);
				}
				else
				{
					writer.SetPlacement(Direction.Move);
				}
			}
			else if (sizeWithCells)
			{
				writer.SetPlacement(Direction.MoveAndSize);
			}
			else
			{
				writer.SetPlacement(Direction.FreeFloating);
			}
			// The anchor text is eight comma-separated integers. SetCorners receives them with each pair
			// of neighbours swapped: "1,15,0,2,3,15,4,8" becomes SetCorners(0, 2, 1, 15, 4, 8, 3, 15).
			// Every non-comment object that reaches this line needs an anchor child with at least
			// eight parts.
			writer.SetCorners(EnumTextMapper.ParseInt(anchor[2]), EnumTextMapper.ParseInt(anchor[3]), EnumTextMapper.ParseInt(anchor[0]), EnumTextMapper.ParseInt(anchor[1]), EnumTextMapper.ParseInt(anchor[6]), EnumTextMapper.ParseInt(anchor[7]), EnumTextMapper.ParseInt(anchor[4]), EnumTextMapper.ParseInt(anchor[5]));
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18448) is true. Three exact texts set the check state,
		/// and any other text leaves it as it was. Locked follows the same either-of-two-children
		/// rule.
		/// </summary>
		private void parseCheckBoxData(XmlElement element, CheckBoxField checkBox)
		{
			if (!FeatureFlags.atbg(18448))
			{
				return;
			}
			bool locked = true;
			XmlNodeList childNodes = element.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string localName = child.LocalName;
					string text = EnumTextMapper.DecodeName(XmlHelper.GetInnerText(child));
					if (localName.Equals(FeatureFlags.atbh(414274)))
					{
						if (FeatureFlags.atbh(414292).Equals(text))
						{
							checkBox.SetCheckStateRaw(EquipSlot.Checked);
						}
						else if (FeatureFlags.atbh(414298).Equals(text))
						{
							checkBox.SetCheckStateRaw(EquipSlot.Unchecked);
						}
						else if (FeatureFlags.atbh(414304).Equals(text))
						{
							checkBox.SetCheckStateRaw(EquipSlot.Mixed);
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414310)) || localName.Equals(FeatureFlags.atbh(414330)))
					{
						if (!EnumTextMapper.IsFlagToken(text))
						{
							locked = false;
						}
					}
					else if (localName.Equals(FeatureFlags.atbh(414352)))
					{
						checkBox.LinkedCell = text;
					}
				}
			}
			checkBox.SetLocked(locked);
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(18452) is true, and only for a visible line. It
		/// therefore relies on parseAttributeElement having set visibility already.
		/// </summary>
		private void parseStrokeAttributes(XmlElement element, DrawingObject writer)
		{
			if (!FeatureFlags.atbg(18452))
			{
				return;
			}
			string dashStyle = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(414372));
			string lineStyle = EnumTextMapper.GetAttributeValue(element, FeatureFlags.atbh(414394));
			ObjectFormat line = writer.GetLineFormat();
			if (!line.GetVisible())
			{
				return;
			}
			if (lineStyle != null)
			{
				line.SetLineStyle(EnumTextMapper.ParseStyleLenient(lineStyle));
			}
			if (dashStyle != null)
			{
				// A dash value without a space is parsed case-insensitively. A value with a space
				// must equal one of two exact strings to set RoundDot or SquareDot; other values
				// are ignored.
				if (dashStyle.IndexOf(' ') == -1)
				{
					line.SetCapStyle(EnumTextMapper.ParseModeIgnoreCase(dashStyle));
					return;
				}
				if (dashStyle == FeatureFlags.atbh(414416))
				{
					line.SetCapStyle(CapStyle.RoundDot);
					return;
				}
				if (dashStyle == FeatureFlags.atbh(414426))
				{
					line.SetCapStyle(CapStyle.SquareDot);
				}
			}
		}

		/// <summary>
		/// Returns Color.Empty for text it cannot read, and callers test IsEmpty before applying a
		/// colour. Any exception, including one from empty text at s[0], also ends in Color.Empty.
		/// </summary>
		private Color convertStringToColor(string s, Workbook2 workbook)
		{
			Color result = Color.Empty;
			try
			{
				int openIndex = s.IndexOf('[');
				int closeIndex = s.IndexOf(']');
				// A bracketed palette index takes precedence over the other forms, so "x [12]"
				// gives palette code 12. This needs a non-null workbook.
				if (openIndex != -1 && closeIndex != -1 && workbook != null)
				{
					int paletteIndex = EnumTextMapper.ParseInt(s.Substring(openIndex + 1, closeIndex - openIndex - 1));
					result = workbook.GetPalette().GetColorByCode(paletteIndex);
					return result;
				}
				if (s[0] == '#')
				{
					// The three-digit short form is doubled: "#abc" becomes "#aabbcc" before hex
					// parsing.
					if (s.Length == 4)
					{
						s = "#" + s[1] + s[1] + s[2] + s[2] + s[3] + s[3];
					}
					result = EnumTextMapper.ParseHexColor(s.Substring(1));
					return result;
				}
				// The names are the sixteen basic HTML colour names, compared after ToLower.
				switch (s.ToLower())
				{
				case "black":
					result = Color.Black;
					return result;
				case "silver":
					result = Color.Silver;
					return result;
				case "gray":
					result = Color.Gray;
					return result;
				case "white":
					result = Color.White;
					return result;
				case "maroon":
					result = Color.Maroon;
					return result;
				case "red":
					result = Color.Red;
					return result;
				case "purple":
					result = Color.Purple;
					return result;
				case "fuchsia":
					result = Color.Fuchsia;
					return result;
				case "green":
					result = Color.Green;
					return result;
				case "lime":
					result = Color.Lime;
					return result;
				case "olive":
					result = Color.Olive;
					return result;
				case "yellow":
					result = Color.Yellow;
					return result;
				case "navy":
					result = Color.Navy;
					return result;
				case "blue":
					result = Color.Blue;
					return result;
				case "teal":
					result = Color.Teal;
					return result;
				case "aqua":
					result = Color.Aqua;
					return result;
				default:
					result = Color.Empty;
					return result;
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns the field itself rather than a copy. It is filled only while ImportRootElements
		/// runs.
		/// </summary>
		internal ArrayList GetCollectedResources()
		{
			return collectedResources;
		}
	}
}
