/*
 * Serializes a ReportBuilder's data into a single XML document through an XmlTextWriter that each
 * export creates. Export sets up that writer and adds an ExportHeader to the caller's list. It
 * then writes the root element and its attributes, followed by groups, link nodes, terminals and
 * sheet pictures, and passes the same writer to XmlReportWriter and DocumentXmlWriter before
 * closing the root. Element and attribute names come from FeatureFlags.GetString lookups, and
 * FeatureFlags.IsEnabled checks decide whether whole sections are written. The shared writer field
 * is set only inside Export, and the private methods expect it to be open and positioned inside
 * the root.
 */
namespace App.Export2
{
	using System;
	using System.Collections;
	using System.Xml;
	using Analysis;
	using App.Conversion;
	using App.Export.Xml;
	using Config2;
	using DrawingExport;
	using Export8;
	using Fills3;
	using ItemKeys;
	using Markup2;
	using Runtime3;
	using Selection2;
	using global::Spreadsheet.Packaging;
	using global::Spreadsheet3;
	using ake;
	using aqd;
	using bwf;
	using e;
	using kq;
	using rq;
	using so;
	using xd;

	internal class ProjectXmlWriter
	{
		/// <summary>
		/// Null until Export runs with flag 23732 enabled; the private write methods use it without
		/// a null check, so they only work when reached from within Export.
		/// </summary>
		private XmlTextWriter writer;
		/// <summary>
		/// The source of all exported data, kept for the life of this instance and also handed to
		/// XmlReportWriter, DocumentXmlWriter and DrawingXmlWriter.
		/// </summary>
		private ReportBuilder builder;
		public ProjectXmlWriter(ReportBuilder reportBuilder)
		{
			Bootstrap.Initialize();
			builder = reportBuilder;
		}

		/// <summary>
		/// If flag 23732 is not enabled, the method returns without creating a writer or adding to
		/// headers. Otherwise order matters: the root must be open before its attributes are
		/// written, and the nested writers must finish inside it before WriteEndElement closes it.
		/// </summary>
		internal void Export(ArrayList headers, WriteOptions options)
		{
			if (FeatureFlags.IsEnabled(23732))
			{
				writer = WorkbookPackageWriter.CreateXmlWriter(FeatureFlags.GetString(639634), options);
				// The header goes into the caller's list before any XML is written, so it is
				// already in the list if a later write throws.
				ExportHeader header = new ExportHeader(FeatureFlags.GetString(639658), FeatureFlags.GetString(639678));
				headers.Add(header);
				writer.WriteStartDocument();
				writer.WriteStartElement(FeatureFlags.GetString(639702));
				// Every attribute call uses the prefix, local name, namespace, value overload with
				// a null namespace, so the writer resolves each prefix from the declarations in
				// scope.
				writer.WriteAttributeString(FeatureFlags.GetString(639750), FeatureFlags.GetString(639764), null, FeatureFlags.GetString(639780));
				writer.WriteAttributeString(FeatureFlags.GetString(639880), FeatureFlags.GetString(639894), null, FeatureFlags.GetString(639908));
				writer.WriteAttributeString(FeatureFlags.GetString(640006), FeatureFlags.GetString(640020), null, FeatureFlags.GetString(640032));
				writer.WriteAttributeString(FeatureFlags.GetString(640128), FeatureFlags.GetString(640142), null, FeatureFlags.GetString(640156));
				writer.WriteAttributeString(FeatureFlags.GetString(640254), FeatureFlags.GetString(640268), null, FeatureFlags.GetString(640280));
				writer.WriteAttributeString(FeatureFlags.GetString(640382), FeatureFlags.GetString(640396), null, FeatureFlags.GetString(640404));
				writer.WriteAttributeString(FeatureFlags.GetString(640526), FeatureFlags.GetString(640540), null, FeatureFlags.GetString(640554));
				writer.WriteAttributeString(FeatureFlags.GetString(640614), FeatureFlags.GetString(640628), null, FeatureFlags.GetString(640636));
				writer.WriteAttributeString(FeatureFlags.GetString(640704), FeatureFlags.GetString(640718), null, FeatureFlags.GetString(640730));
				writer.WriteAttributeString(FeatureFlags.GetString(640826), FeatureFlags.GetString(640840), null, FeatureFlags.GetString(640856));
				writer.WriteAttributeString(FeatureFlags.GetString(640962), FeatureFlags.GetString(640976), null, FeatureFlags.GetString(640986));
				writer.WriteAttributeString(FeatureFlags.GetString(641102), FeatureFlags.GetString(641116), null, FeatureFlags.GetString(641130));
				writer.WriteAttributeString(FeatureFlags.GetString(641228), FeatureFlags.GetString(641242), null, FeatureFlags.GetString(641254));
				writer.WriteAttributeString(FeatureFlags.GetString(641350), FeatureFlags.GetString(641364), null, FeatureFlags.GetString(641376));
				writer.WriteAttributeString(FeatureFlags.GetString(641448), FeatureFlags.GetString(641462), null, FeatureFlags.GetString(641474));
				writer.WriteAttributeString(FeatureFlags.GetString(641570), FeatureFlags.GetString(641584), null, FeatureFlags.GetString(641600));
				writer.WriteAttributeString(FeatureFlags.GetString(641700), FeatureFlags.GetString(641714), null, FeatureFlags.GetString(641724));
				writer.WriteAttributeString(FeatureFlags.GetString(641794), FeatureFlags.GetString(641808), null, FeatureFlags.GetString(641820));
				writer.WriteAttributeString(FeatureFlags.GetString(641890), FeatureFlags.GetString(641904), null, FeatureFlags.GetString(641916));
				writer.WriteAttributeString(FeatureFlags.GetString(641982), FeatureFlags.GetString(641996), null, FeatureFlags.GetString(642006));
				writer.WriteAttributeString(FeatureFlags.GetString(642076), FeatureFlags.GetString(642092), null, FeatureFlags.GetString(642110));
				// Groups come before links, and both come before the report and document content,
				// which fixes their order among the root's children.
				WriteGroups();
				WriteLinks();
				// Both nested writers get the same open writer and must leave it positioned inside
				// the root for the closing calls below.
				XmlReportWriter reportWriter = new XmlReportWriter(builder);
				reportWriter.WriteReport(writer);
				DocumentXmlWriter documentWriter = new DocumentXmlWriter(builder);
				documentWriter.WriteXml(writer);
				// After the root is closed, WriteEndDocument also closes any element that a nested
				// writer left open, and Flush pushes the buffered output through.
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}
		}

		[FlagAttribute(true)]
		private void WriteGroups()
		{
			// The container element is written even when builder.groups is empty, so once Export
			// runs the output always includes it.
			writer.WriteStartElement(FeatureFlags.GetString(642120));
			foreach (ItemKey key in builder.groups)
				WriteGroup(key);
			writer.WriteEndElement();
		}

		private void WriteLinks()
		{
			// When flag 23736 is not enabled, no container is written at all, unlike WriteGroups,
			// which always writes its container.
			if (FeatureFlags.IsEnabled(23736))
			{
				writer.WriteStartElement(FeatureFlags.GetString(642168));
				foreach (LinkNode node in builder.linkNodes)
					WriteLinkNode(node);
				// Terminals are written only for row items whose reference resolves to a target;
				// items with a null target produce no output.
				DrawingXmlWriter drawingWriter = new DrawingXmlWriter(builder, writer);
				foreach (ItemEntry entry in builder.rowItems)
					if (entry.reference.GetTarget() != null)
						drawingWriter.WriteTerminal(entry);
				// The null and Count guards here and on EnsureLinks mean that sheets, or link
				// lists, that are null or empty write nothing.
				if (builder.document.GetSheets() != null && builder.document.GetSheets().Count > 0)
				{
					foreach (Sheet sheet in builder.document.GetSheets())
					{
						if (sheet.EnsureLinks() != null && sheet.EnsureLinks().Count > 0)
						{
							foreach (DrawingObject drawing in sheet.EnsureLinks())
								WritePicture(drawing);
						}
					}
				}
				writer.WriteEndElement();
			}
		}

		private void WritePicture(DrawingObject drawing)
		{
			// An enabled flag 23740 and a null drawing both return before any element is opened.
			if (FeatureFlags.IsEnabled(23740))
				return;
			if (drawing == null)
				return;
			writer.WriteStartElement(FeatureFlags.GetString(642198));
			// The row number is one-based: for example, sheet index 2 with offset 5 gives 8, and
			// the number is appended to the looked-up text.
			int row = drawing.GetSheet().SheetIndex() + drawing.GetOffset() + 1;
			writer.WriteAttributeString(FeatureFlags.GetString(642232), FeatureFlags.GetString(642244), null, FeatureFlags.GetString(642256) + row);
			FillStyle fill = drawing.GetFillInfo();
			// Only Texture mode adds the texture-name attribute; in every other mode, just the two
			// fixed attributes below follow the row attribute.
			PictureMode mode = fill.GetPictureMode();
			if (mode == PictureMode.Texture)
				writer.WriteAttributeString(FeatureFlags.GetString(642262), FeatureFlags.GetString(642276), null, fill.GetTextureName());
			writer.WriteAttributeString(FeatureFlags.GetString(642288), FeatureFlags.GetString(642302), null, FeatureFlags.GetString(642314));
			writer.WriteAttributeString(FeatureFlags.GetString(642328), FeatureFlags.GetString(642342), null, FeatureFlags.GetString(642360));
			writer.WriteEndElement();
		}

		[FlagAttribute(true)]
		private void WriteGroup(ItemKey key)
		{
			// When flag 23744 is enabled the key is skipped, so the container that WriteGroups
			// opened can end up with no children.
			if (FeatureFlags.IsEnabled(23744))
				return;
			writer.WriteStartElement(FeatureFlags.GetString(642376));
			// The key's Name is written into two different attributes.
			writer.WriteAttributeString(FeatureFlags.GetString(642412), FeatureFlags.GetString(642426), null, key.Name());
			writer.WriteAttributeString(FeatureFlags.GetString(642438), FeatureFlags.GetString(642448), null, key.Name());
			// Group and Tag are optional attributes, left out rather than written empty when
			// ValueConverter.IsNullOrEmpty reports the value as null or empty.
			if (ValueConverter.IsNullOrEmpty(key.Group()) == false)
				writer.WriteAttributeString(FeatureFlags.GetString(642474), FeatureFlags.GetString(642488), null, key.Group());
			if (ValueConverter.IsNullOrEmpty(key.Tag()) == false)
				writer.WriteAttributeString(FeatureFlags.GetString(642530), FeatureFlags.GetString(642544), null, key.Tag());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each entry in record.sys is cast to a string array holding a local name at index 0 and a
		/// value at index 1, and is written in list order under the given prefix with a null
		/// namespace.
		/// </summary>
		private void WriteAttributes(ElementRecord record, string prefix)
		{
			for (int index = 0; index < record.sys.Count; index++)
			{
				string[] pair = (string[])record.sys[index];
				writer.WriteAttributeString(prefix, pair[0], null, pair[1]);
			}
		}

		[FlagAttribute(true)]
		private void WriteLinkNode(LinkNode node)
		{
			// Flag 23748 suppresses the whole node, including its attributes and child elements.
			if (FeatureFlags.IsEnabled(23748))
				return;
			string elementName = null;
			// Each of the eight ChartKind cases picks an element name; for any other kind,
			// elementName stays null.
			switch (node.Kind)
			{
			case ChartKind.Line:
				elementName = FeatureFlags.GetString(642568);
				break;
			case ChartKind.Bar:
				elementName = FeatureFlags.GetString(642614);
				break;
			case ChartKind.Column:
				elementName = FeatureFlags.GetString(642656);
				break;
			case ChartKind.Area:
				elementName = FeatureFlags.GetString(642694);
				break;
			case ChartKind.Pie:
				elementName = FeatureFlags.GetString(642732);
				break;
			case ChartKind.Scatter:
				elementName = FeatureFlags.GetString(642762);
				break;
			case ChartKind.Radar:
				elementName = FeatureFlags.GetString(642800);
				break;
			case ChartKind.Surface:
				elementName = FeatureFlags.GetString(642850);
				break;
			}
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString(FeatureFlags.GetString(642888), FeatureFlags.GetString(642902), null, node.Name);
			// Attribute names are stored as qualified strings and split on ':', so "a:b" gives
			// prefix "a" and local name "b"; any text after a second colon is ignored.
			for (int index = 0; index < node.Attributes.Count; index++)
			{
				string[] pair = (string[])node.Attributes[index];
				string qualifiedName = pair[0];
				char[] separators = new char[1];
				separators[0] = ':';
				string[] parts = qualifiedName.Split(separators);
				writer.WriteAttributeString(parts[0], parts[1], null, pair[1]);
			}
			// The child element is chosen by record.syr. Text carries record.syt as content,
			// Break, Paragraph and Separator are written empty, and the remaining kinds copy their
			// record.sys pairs as attributes under a kind-specific prefix.
			for (int childIndex = 0; childIndex < node.Elements.Count; childIndex++)
			{
				ElementRecord record = (ElementRecord)node.Elements[childIndex];
				switch (record.syr)
				{
				case ElementKind.Text:
					writer.WriteStartElement(FeatureFlags.GetString(642914));
					// Null or empty text still produces the element, just with no content.
					if (ValueConverter.IsNullOrEmpty(record.syt) == false)
						writer.WriteString(record.syt);
					writer.WriteEndElement();
					continue;
				case ElementKind.Break:
					writer.WriteStartElement(FeatureFlags.GetString(642940));
					writer.WriteEndElement();
					continue;
				case ElementKind.Font:
					writer.WriteStartElement(FeatureFlags.GetString(642982));
					WriteAttributes(record, FeatureFlags.GetString(643028));
					writer.WriteEndElement();
					continue;
				case ElementKind.Paragraph:
					writer.WriteStartElement(FeatureFlags.GetString(643036));
					writer.WriteEndElement();
					continue;
				case ElementKind.Alignment:
					writer.WriteStartElement(FeatureFlags.GetString(643084));
					WriteAttributes(record, FeatureFlags.GetString(643114));
					writer.WriteEndElement();
					continue;
				case ElementKind.Border:
					writer.WriteStartElement(FeatureFlags.GetString(643130));
					WriteAttributes(record, FeatureFlags.GetString(643152));
					writer.WriteEndElement();
					continue;
				case ElementKind.Fill:
					writer.WriteStartElement(FeatureFlags.GetString(643166));
					WriteAttributes(record, FeatureFlags.GetString(643192));
					writer.WriteEndElement();
					continue;
				case ElementKind.Margin:
					writer.WriteStartElement(FeatureFlags.GetString(643208));
					WriteAttributes(record, FeatureFlags.GetString(643236));
					writer.WriteEndElement();
					continue;
				case ElementKind.Padding:
					writer.WriteStartElement(FeatureFlags.GetString(643252));
					WriteAttributes(record, FeatureFlags.GetString(643276));
					writer.WriteEndElement();
					continue;
				case ElementKind.Size:
					writer.WriteStartElement(FeatureFlags.GetString(643292));
					WriteAttributes(record, FeatureFlags.GetString(643320));
					writer.WriteEndElement();
					continue;
				case ElementKind.Position:
					writer.WriteStartElement(FeatureFlags.GetString(643336));
					WriteAttributes(record, FeatureFlags.GetString(643368));
					writer.WriteEndElement();
					continue;
				case ElementKind.Color:
					writer.WriteStartElement(FeatureFlags.GetString(643384));
					WriteAttributes(record, FeatureFlags.GetString(643416));
					writer.WriteEndElement();
					continue;
				case ElementKind.Separator:
					writer.WriteStartElement(FeatureFlags.GetString(643432));
					writer.WriteEndElement();
					continue;
				case ElementKind.Shadow:
					writer.WriteStartElement(FeatureFlags.GetString(643460));
					WriteAttributes(record, FeatureFlags.GetString(643494));
					writer.WriteEndElement();
					continue;
				case ElementKind.Image:
					writer.WriteStartElement(FeatureFlags.GetString(643510));
					WriteAttributes(record, FeatureFlags.GetString(643562));
					writer.WriteEndElement();
					continue;
				// Style is the only case that breaks out to the element written after the switch;
				// the other listed kinds write their own element and continue, and unlisted kinds
				// are dropped without output.
				case ElementKind.Style:
					break;
				default:
					continue;
				}
				writer.WriteStartElement(FeatureFlags.GetString(643578));
				WriteAttributes(record, FeatureFlags.GetString(643618));
				writer.WriteEndElement();
			}
			// Closes the node element only after all its attributes and child records have been
			// written.
			writer.WriteEndElement();
		}
	}
}
