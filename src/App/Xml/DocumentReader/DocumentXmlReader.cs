/*
 * Builds a Designer.ProjectDocument from a streamed XML description and registers it in the
 * workbook's workspace. ReadRoot checks the root element, applies its attributes, then hands each
 * child element to a reader chosen by local name; those readers call nested readers for deeper
 * elements, and unknown elements are skipped. The readers share state through fields: the document
 * being filled, the atomized root namespace used for identity comparisons, and the document's
 * Items collection, which later sections index by position, so those lookups see only items
 * already read. Each element reader starts on its element's start tag and, when it runs, consumes
 * the element through its end tag with Skip, ReadInnerXml or ReadEndElement, so the caller's loop
 * resumes on the next sibling. Element and attribute names and expected values come from
 * Config2.FeatureFlags.Text, and several readers proceed or return early depending on
 * Config2.FeatureFlags.IsEnabled.
 */
namespace App.Xml.DocumentReader
{
	using Permissions = cpu;

	/// <summary>
	/// One-shot XML reader for a single project document: construct it with the header registry,
	/// workbook and source name, then call ReadRoot; every other method is a private helper reached
	/// from ReadRoot's dispatch loop.
	/// </summary>
	internal class DocumentXmlReader
	{
		/// <summary>
		/// Its Host.Names() table turns numeric codes read from header fields and item attributes
		/// into display text.
		/// </summary>
		private App.Protocol.HeaderRegistry headerRegistry;

		/// <summary>
		/// Supplies the workspace whose settings seed the new document, whose document list
		/// receives it, and against which each cell model is built.
		/// </summary>
		private apc.Book book;

		/// <summary>
		/// Root namespace as the atom held in the reader's name table. XmlTextReader returns
		/// name-table atoms for NamespaceURI, so readers can compare element namespaces to this
		/// field with ReferenceEquals. It stays null until ValidateRoot runs, and while it is null
		/// those comparisons fail and the elements are skipped.
		/// </summary>
		private string namespaceUri;

		private string sourceName;

		/// <summary>
		/// Created by ReadRoot and written by every other reader, so the helpers can only run after
		/// ReadRoot has created it.
		/// </summary>
		private Designer.ProjectDocument document;

		/// <summary>
		/// Set by the row and column field readers to the most recent existing item they placed on
		/// an axis.
		/// </summary>
		private global::Sessions.TreeItem lastItem;

		private Axes2.AxisKind axisKind;

		/// <summary>
		/// Only stores its arguments; no XML is touched until ReadRoot is called.
		/// </summary>
		internal DocumentXmlReader(App.Protocol.HeaderRegistry registry, apc.Book workbook, string source)
		{
			headerRegistry = registry;
			book = workbook;
			sourceName = source;
			axisKind = Axes2.AxisKind.None;
		}

		/// <summary>
		/// Entry point. The reader may sit before the root, because ValidateRoot moves it to
		/// content first. When this method returns, the reader is on the root's end tag, or on the
		/// root itself if the root is empty, and that node has not been consumed.
		/// </summary>
		internal void ReadRoot(System.Xml.XmlTextReader reader)
		{
			// The whole parse is gated. If the flag reports disabled, no document is created and
			// the reader is not moved.
			if (Config2.FeatureFlags.IsEnabled(24580))
			{
				// The document is created and added to the workspace before the root is validated,
				// so a root that fails validation still leaves this document in the list.
				document = new Designer.ProjectDocument(book.Workspace.Settings);
				document.Initialized = true;
				book.Workspace.Documents().Add(document);
				// Positions the reader on the root, records namespaceUri and throws on a wrong
				// namespace or root name, so nothing below runs on such input.
				ValidateRoot(reader);
				// An empty root has no children and no end tag, so the method stops here without
				// reading the root's attributes.
				if (reader.IsEmptyElement) return;
				// Root attributes are applied only when the root's local name matches this token.
				// ReadDocumentAttributes returns the reader to the element node, so the Read below
				// steps into the first child rather than away from an attribute.
				if (reader.LocalName == Config2.FeatureFlags.Text(692256) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadDocumentAttributes(reader);
				// Steps inside the root. The loop ends on the root's end tag.
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					// Skips comments, processing instructions and insignificant whitespace. If
					// that lands on the root's end tag, the loop stops.
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					// Children are handled in document order, not in the order of these branches.
					// A section that looks up items by index therefore sees only items elements
					// that came before it. Each branch's reader consumes its element, and
					// unrecognised children are skipped whole.
					if (reader.LocalName == Config2.FeatureFlags.Text(692300) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadItems(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692326) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadLocation(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692346) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadColumnFields(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692368) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadColumnSegments(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692388) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadRowFields(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692410) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadRowSegments(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692430) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadHeaderFields(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692454) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadFooterFields(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692478) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadStyleInfo(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692520) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSelections(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692538) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadCellModels(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692556) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadExtensions(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692572) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSessions(reader);
					else if (reader.LocalName == Config2.FeatureFlags.Text(692612) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadRawData(reader);
					else reader.Skip();
				}
				// Set once more after every child has been read.
				document.Initialized = true;
			}
		}

		/// <summary>
		/// Stores an opaque block of child markup plus its version number on the document.
		/// </summary>
		private void ReadRawData(System.Xml.XmlTextReader reader)
		{
			// An empty element leaves RawDataVersion and RawData untouched.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			document.RawDataVersion = Converters2.EnumTextMapper.ParseInt(reader.GetAttribute(Config2.FeatureFlags.Text(692648)));
			// ReadInnerXml returns the element's content as markup text and moves past the end
			// tag, so no ReadEndElement follows.
			document.RawData = reader.ReadInnerXml();
		}

		/// <summary>
		/// Applies the root element's attributes to document-level display switches and captions.
		/// Some switches have two branches (set true on a match, false otherwise). Others are
		/// one-way: they change the value only when the token matches and otherwise keep the
		/// defaults set below.
		/// </summary>
		private void ReadDocumentAttributes(System.Xml.XmlTextReader reader)
		{
			// When this flag reports enabled, even the defaults below are not applied.
			if (Config2.FeatureFlags.IsEnabled(24584)) return;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			// Defaults are applied before any attribute is read. An absent attribute, or a one-way
			// attribute whose value does not match, leaves these values in place; for example,
			// with no precision attribute Precision stays 1.
			document.ShowDetails = true;
			document.SetCompact(false);
			document.SetShowTotals(true);
			// Records whether the merge-labels attribute appeared at all, whatever its value, for
			// the fallback after the loop.
			bool hasMergeLabels = false;
			document.AutoFit = true;
			document.Precision = 1;
			if (reader.HasAttributes)
			{
				// Attributes are visited in document order, and names not listed here are ignored.
				// XML forbids duplicate attribute names, so each branch runs at most once per
				// element.
				while (reader.MoveToNextAttribute())
				{
					string name = reader.LocalName;
					if (name == Config2.FeatureFlags.Text(692662))
					{
						// Stored verbatim as the table name; the style name further down is stored
						// the same way.
						document.Tables.Name = reader.Value;
					}
					else if (name == Config2.FeatureFlags.Text(692674))
					{
						int version = Converters2.EnumTextMapper.ParseInt(reader.Value);
						document.DisplayVersion = version;
					}
					else if (name == Config2.FeatureFlags.Text(692692))
					{
						// One-way switch: only a matching value turns ShowGrid on.
						if (reader.Value == Config2.FeatureFlags.Text(693966))
						{
							document.ShowGrid = true;
						}
					}
					else if (name == Config2.FeatureFlags.Text(692722))
					{
						if (reader.Value == Config2.FeatureFlags.Text(693972))
						{
							// Turns compact on only on a match; otherwise the false default set
							// above stays.
							document.SetCompact(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692756))
					{
						if (reader.Value == Config2.FeatureFlags.Text(693978))
						{
							document.ToggleSummary(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692792))
					{
						if (reader.Value == Config2.FeatureFlags.Text(693984))
						{
							// Inverse sense: the matching token disables dragging, and any other
							// value leaves it alone.
							document.SetAllowDrag(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692824))
					{
						if (reader.Value == Config2.FeatureFlags.Text(693990))
						{
							// The matching token clears read-only; other values do nothing.
							document.SetReadOnly(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692856))
					{
						if (reader.Value == Config2.FeatureFlags.Text(693996))
						{
							document.SetShowDrill(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692898))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694002))
						{
							// Alignment is set to the aliased Restricted level only when the value
							// matches.
							document.SetAlignment(Permissions.AccessLevel.Restricted);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692934))
					{
						// Presence is recorded before the value is tested. A present but
						// non-matching value therefore calls neither this SetMergeLabels(true) nor
						// the SetMergeLabels(false) fallback after the loop.
						hasMergeLabels = true;
						if (reader.Value == Config2.FeatureFlags.Text(694008))
						{
							document.SetMergeLabels(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(692972))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694014))
						{
							// Two-way switch: the value matching the token turns errors on, and
							// any other value explicitly turns them off.
							document.SetShowErrors(true);
						}
						else
						{
							document.SetShowErrors(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693012))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694020))
						{
							document.SetShowEmpty(true);
						}
						else
						{
							document.SetShowEmpty(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693038))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694026))
						{
							document.SetShowCaptions(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693060))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694032))
						{
							document.SetShowTips(true);
						}
						else
						{
							document.SetShowTips(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693082))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694038))
						{
							document.SetPrintTitles(true);
						}
						else
						{
							document.SetPrintTitles(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693108))
					{
						// ShowDetails defaults to true, so only a matching value clears it.
						if (reader.Value == Config2.FeatureFlags.Text(694044))
						{
							document.ShowDetails = false;
						}
					}
					else if (name == Config2.FeatureFlags.Text(693134))
					{
						// Error text, like the missing-value text below, is passed through
						// unparsed.
						document.SetErrorText(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693166))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694050))
						{
							document.SetShowMissing(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693188))
					{
						document.SetMissingText(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693216))
					{
						document.Tables.Style = reader.Value;
					}
					else if (name == Config2.FeatureFlags.Text(693242))
					{
						// The caption is dropped when the document has no Properties object.
						if (document.Properties != null)
						{
							document.Properties.Caption = reader.Value;
						}
					}
					else if (name == Config2.FeatureFlags.Text(693280))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694056))
						{
							document.ShowRowTotals = true;
						}
					}
					else if (name == Config2.FeatureFlags.Text(693298))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694062))
						{
							document.ShowColumnTotals = true;
						}
					}
					else if (name == Config2.FeatureFlags.Text(693324))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694068))
						{
							document.SetOutline(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693346))
					{
						// HasRowIndent is marked before and regardless of what ParseInt makes of
						// the value; the column indent below works the same way.
						document.HasRowIndent = true;
						document.RowIndent = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693378))
					{
						document.HasColumnIndent = true;
						document.ColumnIndent = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693410))
					{
						// Overrides the default precision of 1 set before the loop.
						document.Precision = Converters2.EnumTextMapper.ParseInt(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693426))
					{
						document.SetRowHeaderCaption(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693462))
					{
						document.SetColumnHeaderCaption(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693498))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694074))
						{
							document.AutoFit = false;
						}
					}
					else if (name == Config2.FeatureFlags.Text(693530))
					{
						// The text is parsed as an integer code first, then converted to a border
						// style by FromBcbCode.
						document.SetBorderStyle(Converters2.EnumTextMapper.FromBcbCode(Converters2.EnumTextMapper.ParseInt(reader.Value)));
					}
					else if (name == Config2.FeatureFlags.Text(693558))
					{
						document.SetIndent(Converters2.EnumTextMapper.ParseInt(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693578))
					{
						// A matching value turns totals off, and any other value sets them back to
						// the true default.
						if (reader.Value == Config2.FeatureFlags.Text(694080))
						{
							document.SetShowTotals(false);
						}
						else
						{
							document.SetShowTotals(true);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693614))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694086))
						{
							document.SetPreserveFormatting(true);
						}
						else
						{
							document.SetPreserveFormatting(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693642))
					{
						if (reader.Value == Config2.FeatureFlags.Text(694092))
						{
							document.SetUseAutoFormat(true);
						}
						else
						{
							document.SetUseAutoFormat(false);
						}
					}
					else if (name == Config2.FeatureFlags.Text(693688))
					{
						document.SetTag(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693698))
					{
						// IsFlagToken turns the attribute text into a bool. From here on, each
						// value is applied both ways rather than only on a match.
						document.SetFieldList(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693742))
					{
						document.SetShowHeaders(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693770))
					{
						document.SetShowRowStripes(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693818))
					{
						document.SetShowColumnStripes(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693846))
					{
						document.SetShowLastColumn(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693874))
					{
						document.SetShowFirstColumn(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (name == Config2.FeatureFlags.Text(693922))
					{
						document.ShowRowHeaders = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
					else if (name == Config2.FeatureFlags.Text(693946))
					{
						document.ShowColumnHeaders = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					}
				}
				// Returns from the last attribute to the element node, so the caller's
				// IsEmptyElement check and Read act on the element.
				reader.MoveToElement();
			}
			// With no merge-labels attribute at all, merging is explicitly turned off.
			if (!hasMergeLabels) document.SetMergeLabels(false);
		}

		/// <summary>
		/// Reads the document's placement on the sheet from attributes only, then skips the element
		/// and any children. Returns at once, leaving the element unread, when this flag reports
		/// enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadLocation(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24588)) return;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string name = reader.LocalName;
					if (name == Config2.FeatureFlags.Text(694098))
					{
						// The parsed extent maps as follows: RowStart to OriginX, ColumnStart to
						// OriginY, RowEnd to EndX and ColumnEnd to EndY.
						Geometry3.Extent range = Converters2.EnumTextMapper.ParseRange(reader.Value);
						document.OriginX = range.RowStart;
						document.OriginY = range.ColumnStart;
						document.EndX = range.RowEnd;
						document.EndY = range.ColumnEnd;
					}
					else if (name == Config2.FeatureFlags.Text(694108))
					{
						// The offset is relative to OriginX as it stands when this attribute is
						// reached, so it becomes absolute only if the range attribute came
						// earlier. Example: range RowStart 10 and value 2 give HeaderRow 12.
						document.HeaderRow = Converters2.EnumTextMapper.ParseInt(reader.Value) + document.OriginX;
					}
					else if (name == Config2.FeatureFlags.Text(694140))
					{
						document.BaseIndex = Converters2.EnumTextMapper.ParseInt(reader.Value) + document.OriginX;
					}
					else if (name == Config2.FeatureFlags.Text(694168))
					{
						// The data column is measured from OriginY, not OriginX.
						document.DataColumn = Converters2.EnumTextMapper.ParseInt(reader.Value) + document.OriginY;
					}
				}
				reader.MoveToElement();
			}
			// Skip consumes the element together with any children, which are not inspected.
			reader.Skip();
		}

		/// <summary>
		/// Each item child becomes one entry in document.Items, in document order. Those zero-based
		/// positions are the indices that field, footer, header, option-state and cell-model
		/// readers pass to ItemAt.
		/// </summary>
		private void ReadItems(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(694196) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadItem(reader);
				else reader.Skip();
			}
			// Consumes the closing tag; it exists because the empty case returned earlier.
			reader.ReadEndElement();
		}

		/// <summary>
		/// Fills the document's column axis from field children. Each field is either an existing
		/// item looked up by index or a placeholder. Returns without reading when this flag reports
		/// enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadColumnFields(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24592)) return;
			Rows.RowCollection columns = document.Columns();
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(694220) && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					// Parsed before the branch but used only when the field refers to an existing
					// item.
					int index = Converters2.EnumTextMapper.ParseInt(reader.GetAttribute(Config2.FeatureFlags.Text(694234)));
					// When this marker attribute has the matching value, the field is a
					// placeholder: a new TreeItem over the Headers collection with Index -2 and
					// Kind Column becomes document.CurrentItem, and document.Item() is added to
					// the axis. The segment and header readers later consult document.Item() and
					// CurrentItem.
					if (reader.GetAttribute(Config2.FeatureFlags.Text(694240)) == Config2.FeatureFlags.Text(694246))
					{
						document.CurrentItem = new global::Sessions.TreeItem(document, document.Headers());
						document.CurrentItem.Index = -2;
						document.CurrentItem.Kind = Axes2.AxisKind.Column;
						columns.AddRaw(document.Item());
					}
					else
					{
						// Looks up the item by its position in Items, so that item must already
						// have been read. The same index is written back onto the item.
						global::Sessions.TreeItem item = document.Items().ItemAt(index);
						item.Index = index;
						columns.AddRaw(item);
						lastItem = item;
					}
					// Consumes the field element including any children.
					reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Each segment child becomes an int array: slot 0 holds the clamped repeat count, slot 1
		/// the parsed mode, slot 2 the member count plus the repeat, slot 3 bit flags, and slots 4
		/// onward one value per column field. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadColumnSegments(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24596))
			{
				System.Collections.ArrayList segments = new System.Collections.ArrayList();
				// A fresh list replaces document.Segments, so a second segments element discards
				// those read earlier.
				document.Segments = segments;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.LocalName == Config2.FeatureFlags.Text(694254) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						// One member slot per column field, after the four header slots; for
						// example, 3 column fields give length 7.
						int length = 4 + document.Columns().Count();
						int[] segment = new int[length];
						int i;
						// Member slots start at 32767 and keep it unless the mode handling below
						// zeroes them or members overwrite them.
						for (i = 4; i < length; i++) segment[i] = 32767;
						// Added to the list before it is filled, so the repeat lookup below finds
						// this segment as the last entry.
						segments.Add(segment);
						// Bit 4096 marks a segment read while the current item is a column
						// placeholder.
						if (document.Item() != null && document.Item().Kind == Axes2.AxisKind.Column) segment[3] |= 4096;
						string level = reader.GetAttribute(Config2.FeatureFlags.Text(694260));
						// The level is shifted left one bit and ORed in; level 3 adds 6.
						if (level != null) segment[3] |= Converters2.EnumTextMapper.ParseInt(level) << 1;
						string mode = reader.GetAttribute(Config2.FeatureFlags.Text(694266));
						int j;
						if (mode != null)
						{
							segment[1] = (int)Converters2.EnumTextMapper.ParseMode2(mode);
							// One mode adds 2560, plus bit 1 when more than one item is flagged.
							// Another assigns 8192 outright, replacing every bit set so far,
							// including 4096 and the level. A third adds 512.
							if (mode == Config2.FeatureFlags.Text(694272))
							{
								segment[3] |= 2560;
								if (document.Items().CountFlagged() > 1) segment[3] |= 1;
							}
							else if (mode == Config2.FeatureFlags.Text(694286)) segment[3] = 8192;
							else if (mode == Config2.FeatureFlags.Text(694300)) segment[3] |= 512;
							// For every mode except this token, the member slots are reset to 0.
							// The 32767 fill therefore survives only for that mode or when there
							// is no mode attribute.
							if (mode != Config2.FeatureFlags.Text(694318))
							{
								j = 4;
								for (; j < length; j++) segment[j] = 0;
							}
						}
						string repeatText = reader.GetAttribute(Config2.FeatureFlags.Text(694336));
						int repeat = 0;
						if (repeatText != null) repeat = Converters2.EnumTextMapper.ParseInt(repeatText);
						// The repeat is clamped to the range 0 to the number of member slots. With
						// 3 column fields, a value of 9 becomes 3 and -1 becomes 0.
						if (repeat < 0) repeat = 0;
						else if (repeat > length - 4) repeat = length - 4;
						segment[0] = repeat;
						if (repeat > 0)
						{
							System.Collections.ArrayList list = null;
							int[] previous = null;
							list = document.Segments;
							int count = list.Count;
							// Since this segment is already last in the list, count-2 is the
							// previous segment. When it is the only one, list[count-1] is the
							// segment itself and the copy changes nothing.
							if (count > 1) previous = (int[])list[count - 2];
							else previous = (int[])list[count - 1];
							// Copies the first repeat member values from the previous segment. The
							// bound on previous.Length matters when the earlier array is shorter.
							for (int k = 0; k < repeat && 4 + k < previous.Length; k++) segment[4 + k] = previous[4 + k];
						}
						// Members read next are written after the copied prefix.
						ReadSegmentMembers(reader, segment, repeat);
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads member children into segment slots starting at 4 plus segment[0], leaving the
		/// prefix copied from the previous segment intact. Finally stores the member count plus
		/// that offset in slot 2.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSegmentMembers(System.Xml.XmlTextReader reader, int[] segment, int repeat)
		{
			if (Config2.FeatureFlags.IsEnabled(24600)) return;
			int position = 4;
			int memberCount = 0;
			// The offset comes from segment[0], the clamped repeat stored by the caller.
			int offset = segment[0];
			// An empty element returns before slot 2 is written, so it keeps the value it already
			// had.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				// Only elements in the root namespace are considered; others are skipped whole.
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(694342) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						memberCount++;
						int target = position + offset;
						// With the value attribute, the slot gets its parsed number; without it,
						// the slot gets 0. Either way the position advances, so member order maps
						// to slot order.
						if (reader.GetAttribute(Config2.FeatureFlags.Text(694348)) != null)
						{
							// Writes beyond the array are dropped, but the member is still
							// counted.
							if (target >= 4 && target < segment.Length) segment[target] = Converters2.EnumTextMapper.ParseInt(reader.GetAttribute(Config2.FeatureFlags.Text(694354)));
							position++;
						}
						else
						{
							if (target >= 4 && target < segment.Length) segment[target] = 0;
							position++;
						}
						reader.Skip();
					}
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
			// Example: offset 1, three members, length 6. Only slot 5 is written, targets 6 and 7
			// are dropped, and segment[2] becomes 3 + 1 = 4.
			segment[2] = memberCount + offset;
		}

		/// <summary>
		/// Row counterpart of ReadColumnSegments with the same array layout. Arrays are sized from
		/// the row fields, stored in a fresh document.Links list, and bit 4096 is set when the
		/// current item is a row placeholder. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadRowSegments(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24604))
			{
				System.Collections.ArrayList links = new System.Collections.ArrayList();
				document.Links = links;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.LocalName == Config2.FeatureFlags.Text(694360) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						int length = 4 + document.Rows().Count();
						int[] segment = new int[length];
						// Added before filling so the repeat lookup can reach the previous entry
						// at count-2.
						links.Add(segment);
						if (document.Item() != null && document.Item().Kind == Axes2.AxisKind.Row) segment[3] |= 4096;
						string level = reader.GetAttribute(Config2.FeatureFlags.Text(694366));
						// Same effect as the column reader: the level shifted left one bit, ORed
						// with the existing bits.
						if (level != null) segment[3] = Converters2.EnumTextMapper.ParseInt(level) << 1 | segment[3];
						string mode = reader.GetAttribute(Config2.FeatureFlags.Text(694372));
						int j;
						if (mode != null)
						{
							segment[1] = (int)Converters2.EnumTextMapper.ParseMode2(mode);
							// Same mode handling as for columns: 2560 plus bit 1 when more than
							// one item is flagged, 8192 replacing all bits, or 512.
							if (mode == Config2.FeatureFlags.Text(694378))
							{
								segment[3] |= 2560;
								if (document.Items().CountFlagged() > 1) segment[3] |= 1;
							}
							else if (mode == Config2.FeatureFlags.Text(694392)) segment[3] = 8192;
							else if (mode == Config2.FeatureFlags.Text(694406)) segment[3] |= 512;
							// Any mode other than this token zeroes the member slots.
							if (mode != Config2.FeatureFlags.Text(694424))
							{
								j = 4;
								for (; j < length; j++) segment[j] = 0;
							}
						}
						string repeatText = reader.GetAttribute(Config2.FeatureFlags.Text(694442));
						int repeat = 0;
						if (repeatText != null) repeat = Converters2.EnumTextMapper.ParseInt(repeatText);
						// The repeat is clamped to the range 0 to the number of row fields.
						if (repeat < 0) repeat = 0;
						else if (repeat > length - 4) repeat = length - 4;
						segment[0] = repeat;
						if (repeat > 0)
						{
							System.Collections.ArrayList list = null;
							int[] previous = null;
							list = document.Links;
							int count = list.Count;
							// The previous segment, or this segment itself when it is the only one
							// in the list.
							if (count > 1) previous = (int[])list[count - 2];
							else previous = (int[])list[count - 1];
							for (int k = 0; k < repeat && 4 + k < previous.Length; k++) segment[4 + k] = previous[4 + k];
						}
						// Reads members after the copied prefix and records the total in slot 2.
						ReadSegmentMembers(reader, segment, repeat);
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Row counterpart of ReadColumnFields: placeholders get Kind Row, and existing items are
		/// added to the rows collection. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadRowFields(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24608))
			{
				Rows.RowCollection rows = document.Rows();
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.LocalName == Config2.FeatureFlags.Text(694448) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						int index = Converters2.EnumTextMapper.ParseInt(reader.GetAttribute(Config2.FeatureFlags.Text(694462)));
						// The matching marker makes a Row placeholder with Index -2 the current
						// item.
						if (reader.GetAttribute(Config2.FeatureFlags.Text(694468)) == Config2.FeatureFlags.Text(694474))
						{
							document.CurrentItem = new global::Sessions.TreeItem(document, document.Headers());
							document.CurrentItem.Index = -2;
							document.CurrentItem.Kind = Axes2.AxisKind.Row;
							rows.AddRaw(document.Item());
						}
						else
						{
							// Existing item by position in Items, so the items section must come
							// earlier in the document.
							global::Sessions.TreeItem item = document.Items().ItemAt(index);
							item.Index = index;
							rows.AddRaw(item);
							lastItem = item;
						}
						reader.Skip();
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Passes each footer field child to ReadFooterField and consumes the container's end tag.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadFooterFields(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(694482) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadFooterField(reader);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Places an existing item on the footer axis and fills its anchor from attributes.
		/// Attributes only; the element and any children are then skipped. Runs only when this flag
		/// reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadFooterField(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24612))
			{
				global::Sessions.TreeItem item = null;
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(694504))
							{
								// The index attribute looks up the item, adds it to Footers and
								// gives it a new display definition and anchor. The other
								// attributes write through item.Extra, so they take effect only if
								// this attribute came first in the element.
								int index = Converters2.EnumTextMapper.ParseInt(reader.Value);
								item = document.Items().ItemAt(index);
								document.Footers().AddRaw(item);
								item.Display = new Definitions.FieldDefinition();
								item.Extra = new Anchoring.CellAnchor(item);
								item.Index = index;
							}
							else if (name == Config2.FeatureFlags.Text(694516))
							{
								int priority = Converters2.EnumTextMapper.ParseInt(reader.Value);
								// The priority is narrowed to short and stored. startRow is then
								// taken from the Index of the item's child cell at that priority
								// position.
								item.Extra.priority = (short)priority;
								item.Extra.startRow = item.ChildItems.CellAt(priority).Index();
							}
							else if (name == Config2.FeatureFlags.Text(694526))
							{
								// Stored as parsed, without the translation applied to startRow.
								item.Extra.endRow = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(694538))
							{
								item.Extra.label = reader.Value;
							}
							else if (name == Config2.FeatureFlags.Text(694550))
							{
								item.Extra.note = reader.Value;
							}
						}
					reader.MoveToElement();
				}
				reader.Skip();
			}
		}

		/// <summary>
		/// Passes each header field child to ReadHeaderField and consumes the container's end tag.
		/// </summary>
		private void ReadHeaderFields(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(694560) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadHeaderField(reader);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Creates a new locked header item for each index attribute and fills its display
		/// definition. When a current item exists, it also links the header to it through a new
		/// cell. Runs only when this flag reports enabled.
		/// </summary>
		private void ReadHeaderField(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24616))
			{
				Rows.RowCollection headers = document.Headers();
				global::Sessions.TreeItem header = null;
				string baseName = null;
				Definitions.FieldDefinition definition = null;
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(694582))
							{
								// The base name reaches the definition only if this attribute
								// precedes the index attribute; after that it is only held in the
								// local.
								baseName = reader.Value;
							}
							else if (name == Config2.FeatureFlags.Text(694594))
							{
								int index = Converters2.EnumTextMapper.ParseInt(reader.Value);
								// The header shares its Source with the item at that position in
								// Items. Its ItemId is the header count before adding, so with 2
								// existing headers it gets 2 and becomes the third.
								header = new global::Sessions.TreeItem();
								header.Host = headers;
								header.Source = document.Items().ItemAt(index).Source;
								header.ItemId(headers.Count());
								headers.AddRaw(header);
								// Headers are created locked, with a fresh definition that points
								// back at the header.
								header.IsLocked(true);
								header.Display = new Definitions.FieldDefinition();
								definition = header.Display;
								if (baseName != null) definition.baseName = baseName;
								definition.item = header;
								// After the position-based ItemId, ApplyItemId receives the parsed
								// index value itself.
								definition.item.ApplyItemId(Converters2.EnumTextMapper.ParseInt(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(694604))
							{
								// Width, height, order, format and alignment write into the
								// definition, so they need the index attribute earlier in the
								// element.
								definition.width = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(694626))
							{
								definition.height = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(694646))
							{
								definition.order = Converters2.EnumTextMapper.ParseShort(reader.Value);
								// The numeric order doubles as a key into the registry's name
								// table to produce the title.
								definition.title = headerRegistry.Host.Names().Get(definition.order);
							}
							else if (name == Config2.FeatureFlags.Text(694666))
							{
								definition.format = Converters2.EnumTextMapper.ParseStateName(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(694686))
							{
								definition.alignment = Converters2.EnumTextMapper.ParseLevelName(reader.Value);
							}
						}
					reader.MoveToElement();
				}
				// When a current item exists, a cell pointing at this header is appended to its
				// child items. The cell's index is the header's position: the count after adding,
				// minus one.
				if (document.Item() != null)
				{
					global::Cells.Cell cell = new global::Cells.Cell(document.CurrentItem.ChildItems);
					document.CurrentItem.ChildItems.Add(cell);
					cell.Index(document.Headers().Count() - 1);
					cell.rowItem = header;
				}
				// An empty header field has no display list to read.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					// Display lists inside a header field apply to the header just created.
					if (reader.LocalName == Config2.FeatureFlags.Text(694710) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadDisplayList(reader, header);
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Applies document-level text and toggle attributes, then skips the element. Returns at
		/// once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadStyleInfo(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24620)) return;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						string name = reader.LocalName;
						if (name == Config2.FeatureFlags.Text(694726))
						{
							document.SetText(reader.Value);
						}
						else if (name == Config2.FeatureFlags.Text(694738))
						{
							// IsFlagToken turns the text into a bool, so each of these toggles is
							// set both ways.
							document.SetPinned(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
						}
						else if (name == Config2.FeatureFlags.Text(694770))
						{
							document.SetFrozen(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
						}
						else if (name == Config2.FeatureFlags.Text(694802))
						{
							document.SetGrouped(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
						}
						else if (name == Config2.FeatureFlags.Text(694834))
						{
							document.SetFiltered(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
						}
						else if (name == Config2.FeatureFlags.Text(694866))
						{
							document.SetSorted(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
						}
					}
				reader.MoveToElement();
			}
			// Consumes the element and ignores any children.
			reader.Skip();
		}

		/// <summary>
		/// Creates one entry in document.Items, applies its attributes and reads its cells,
		/// appearances and display lists. Runs only when this flag reports enabled.
		/// </summary>
		private void ReadItem(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24624))
			{
				global::Sessions.TreeItem item = new global::Sessions.TreeItem(document.Items());
				// The ItemId is the count before adding, which is the zero-based position other
				// sections use with ItemAt.
				item.ItemId(document.Items().Count());
				item.Container = document;
				// These four start true, so an absent attribute leaves them on and only an
				// explicit attribute can clear them.
				item.Bold(true);
				item.Refreshing(true);
				item.Strikethrough(true);
				item.Required(true);
				// Added before attributes are read, so the entry exists even if attribute parsing
				// throws.
				document.Items().AddRaw(item);
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(694898))
							{
								// Three tokens map to Column, Row and Page; any other value keeps
								// the Kind the constructor gave.
								if (reader.Value == Config2.FeatureFlags.Text(695532))
								{
									item.Kind = Axes2.AxisKind.Column;
								}
								else if (reader.Value == Config2.FeatureFlags.Text(695550))
								{
									item.Kind = Axes2.AxisKind.Row;
								}
								else if (reader.Value == Config2.FeatureFlags.Text(695568))
								{
									item.Kind = Axes2.AxisKind.Page;
								}
							}
							else if (name == Config2.FeatureFlags.Text(694910))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695588))
								{
									// One-way: only the matching value locks the item.
									item.Locked = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(694932))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695594))
								{
									item.Bold(true);
								}
								else
								{
									item.Bold(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(694950))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695600))
								{
									item.Refreshing(true);
								}
								else
								{
									item.Refreshing(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(694968))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695606))
								{
									item.Strikethrough(true);
								}
								else
								{
									item.Strikethrough(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(694994))
							{
								// The default access flag is set only on a matching value and when
								// the item is not locked or its Kind is not Data. It reads the
								// item's state at that moment, so attributes processed earlier can
								// change the outcome.
								if (reader.Value == Config2.FeatureFlags.Text(695612) && (!item.IsLocked() || item.Kind != Axes2.AxisKind.Data))
								{
									item.SetFlag(Flags3.AccessFlag.Default, true);
								}
							}
							else if (name == Config2.FeatureFlags.Text(695028))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695618))
								{
									item.Required(true);
								}
								else
								{
									item.Required(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(695046))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695624))
								{
									item.Draggable(true);
								}
								else
								{
									item.Draggable(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(695066))
							{
								if (reader.Value == Config2.FeatureFlags.Text(695630))
								{
									item.Droppable(true);
								}
								else
								{
									item.Droppable(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(695092))
							{
								// The spacing value is narrowed to byte.
								item.Spacing((byte)Converters2.EnumTextMapper.ParseInt(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695122))
							{
								// Collapsible is turned on by the attribute's presence alone,
								// while Movable follows its value.
								item.Collapsible(true);
								if (reader.Value == Config2.FeatureFlags.Text(695636))
								{
									item.Movable(true);
								}
								else
								{
									item.Movable(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(695142))
							{
								item.Padding(Converters2.EnumTextMapper.ParseInt(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695158))
							{
								item.SelectedState = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(695218))
							{
								// The code is narrowed by ParseShort and then looked up in the
								// registry's name table for its text.
								item.ExtendedFlags.Code = Converters2.EnumTextMapper.ParseShort(reader.Value);
								item.ExtendedFlags.Text(headerRegistry.Host.Names().Get(item.ExtendedFlags.Code));
							}
							else if (name == Config2.FeatureFlags.Text(695238))
							{
								item.Underlined(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695270))
							{
								item.Hidden(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695304))
							{
								item.Text(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(695316))
							{
								item.Editable(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695338))
							{
								item.Visible(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695360))
							{
								item.Sortable(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695384))
							{
								item.Enabled(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695408))
							{
								item.Focusable(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695426))
							{
								item.Hovered(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
							}
							else if (name == Config2.FeatureFlags.Text(695476))
							{
								item.Loaded = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(695500))
							{
								item.Temporary = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
							}
						}
					reader.MoveToElement();
				}
				// An empty item has no children to read.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					// Cells, appearances and display lists found inside all attach to this item.
					if (reader.LocalName == Config2.FeatureFlags.Text(695658) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadCells(reader, item);
					else if (reader.LocalName == Config2.FeatureFlags.Text(695672) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadAppearances(reader, item);
					else if (reader.LocalName == Config2.FeatureFlags.Text(695702) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadDisplayList(reader, item);
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Passes each extension entry in the root namespace to ReadExtensionEntry; other children
		/// are skipped whole.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadExtensions(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(695718) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadExtensionEntry(reader);
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Reads a style name from attributes, then style and theme settings from child elements.
		/// Returns at once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadExtensionEntry(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24628)) return;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						if (reader.LocalName == Config2.FeatureFlags.Text(695728))
						{
							document.StyleName = reader.Value;
						}
					}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				// Non-element content such as text stops MoveToContent and is skipped node by
				// node.
				if (reader.NodeType != System.Xml.XmlNodeType.Element) reader.Skip();
				else if (reader.LocalName == Config2.FeatureFlags.Text(695738) && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string value = reader.GetAttribute(Config2.FeatureFlags.Text(695782));
					// One-way: only turns the custom-style marker on.
					if (value != null && value.Equals(Config2.FeatureFlags.Text(695812))) document.HasCustomStyle = true;
					value = reader.GetAttribute(Config2.FeatureFlags.Text(695818));
					if (value != null && value.Equals(Config2.FeatureFlags.Text(695842))) document.SetShowValues(true);
					// Assigned straight from GetAttribute, which yields null when the attribute is
					// absent. Each matching child overwrites both theme values, and the last one
					// wins.
					document.ThemeName = reader.GetAttribute(Config2.FeatureFlags.Text(695848));
					document.ThemeVersion = reader.GetAttribute(Config2.FeatureFlags.Text(695866));
					reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Passes each display element in the root namespace to ReadDisplay for the given item,
		/// which may be an item or a header.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadDisplayList(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(695898) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadDisplay(reader, item);
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Sets the item's default text from an attribute, then reads expansion, alignment and
		/// document style settings from child elements. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadDisplay(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(24632))
			{
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							if (reader.LocalName == Config2.FeatureFlags.Text(695908))
							{
								item.DefaultText = reader.Value;
							}
						}
					reader.MoveToElement();
				}
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.NodeType != System.Xml.XmlNodeType.Element) reader.Skip();
					else if (reader.LocalName == Config2.FeatureFlags.Text(695918) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						string expanded = reader.GetAttribute(Config2.FeatureFlags.Text(695942));
						// One-way: only expands the item.
						if (expanded != null && expanded.Equals(Config2.FeatureFlags.Text(695974))) item.Expanded(true);
						reader.Skip();
					}
					else if (reader.LocalName == Config2.FeatureFlags.Text(695980) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						string alignment = reader.GetAttribute(Config2.FeatureFlags.Text(696002));
						// Writes into item.Display, so the item must already have a display
						// definition, as header items get in ReadHeaderField.
						item.Display.alignment = Converters2.EnumTextMapper.ParseLevelName(alignment);
						reader.Skip();
					}
					else if (reader.LocalName == Config2.FeatureFlags.Text(696028) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						string value = reader.GetAttribute(Config2.FeatureFlags.Text(696072));
						// The custom-style marker is only ever turned on here.
						if (value != null && value.Equals(Config2.FeatureFlags.Text(696102))) document.HasCustomStyle = true;
						value = reader.GetAttribute(Config2.FeatureFlags.Text(696108));
						// ShowColumnHeaders is document-wide. Each such child sets it either way,
						// overriding the root attribute, and the last one read wins.
						if (value != null && value.Equals(Config2.FeatureFlags.Text(696132))) document.ShowColumnHeaders = true;
						else document.ShowColumnHeaders = false;
						reader.Skip();
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Passes each appearance in the root namespace to ReadAppearance for the item.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadAppearances(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(696138) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadAppearance(reader, item);
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Gives the item a new options object and fills it from attributes and nested control
		/// states. Returns at once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadAppearance(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(24636)) return;
			App.Options3.CellOptions options = new App.Options3.CellOptions();
			// Each appearance element replaces item.Appearance, so only the last one remains.
			// Control states read below attach to this object.
			item.Appearance = options;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						string name = reader.LocalName;
						if (name == Config2.FeatureFlags.Text(696160))
						{
							if (reader.Value == Config2.FeatureFlags.Text(696208)) options.SetBit0(true);
							else options.SetBit0(false);
						}
						else if (name == Config2.FeatureFlags.Text(696178))
						{
							// The level is narrowed to byte.
							options.Level = (byte)Converters2.EnumTextMapper.ParseShort(reader.Value);
						}
					}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(696214) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadControlStates(reader, options, item);
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Passes each control state child to ReadControlState with the same options and item.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadControlStates(System.Xml.XmlTextReader reader, App.Options3.CellOptions options, global::Sessions.TreeItem item)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(696238) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadControlState(reader, options, item);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Appends a control state to the options and reads its status code, flag and level
		/// children. Returns at once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadControlState(System.Xml.XmlTextReader reader, App.Options3.CellOptions options, global::Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(24640)) return;
			App.Control.ControlState state = new App.Control.ControlState();
			// Added before attributes are read, so a state with no attributes still counts.
			options.Items.Add(state);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						string name = reader.LocalName;
						if (name == Config2.FeatureFlags.Text(696260))
						{
							// The status code is narrowed to ushort. The value 65534 additionally
							// sets extended bits 8.
							state.SetStatusCode((ushort)Converters2.EnumTextMapper.ParseUInt(reader.Value));
							if (state.GetStatusCode() == 65534) state.SetExtendedBits(8);
						}
						else if (name == Config2.FeatureFlags.Text(696274))
						{
							// One-way: only a matching value clears the status flag.
							if (reader.Value == Config2.FeatureFlags.Text(696294)) state.SetStatusFlag(false);
						}
					}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(696300) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						string levelText = reader.GetAttribute(Config2.FeatureFlags.Text(696306));
						int level = Converters2.EnumTextMapper.ParseInt(levelText);
						// Each level child sets the item's indent level, so the last one wins,
						// while every value is also appended to the state's list.
						item.IndentLevel(level);
						// The list is created on first use; a state with no level children keeps
						// Items as it was.
						if (state.Items == null) state.Items = new System.Collections.ArrayList();
						state.Items.Add(level);
						reader.Skip();
					}
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Appends one options object per element to the session and fills it from attributes and
		/// nested option states. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSessionOptions(System.Xml.XmlTextReader reader, App.Sessions.SessionHost session)
		{
			if (Config2.FeatureFlags.IsEnabled(24644))
			{
				App.Options3.CellOptions options = new App.Options3.CellOptions();
				session.items.Add(options);
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(696312))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696554))
								{
									options.SetBit0(true);
								}
								else
								{
									options.SetBit0(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696330))
							{
								options.Level = (byte)Converters2.EnumTextMapper.ParseShort(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(696360))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696560))
								{
									// Four tokens select the low-bit values 2, 4, 1 and 8. An
									// unmatched value leaves the low bits unchanged.
									options.SetLowBits(2);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696578))
								{
									options.SetLowBits(4);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696598))
								{
									options.SetLowBits(1);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696616))
								{
									options.SetLowBits(8);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696372))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696640))
								{
									options.IsHidden = true;
								}
								else
								{
									options.IsHidden = false;
								}
							}
							else if (name == Config2.FeatureFlags.Text(696430))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696646))
								{
									options.SetBit9(true);
								}
								else
								{
									options.SetBit9(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696450))
							{
								options.Priority = (byte)Converters2.EnumTextMapper.ParseShort(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(696464))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696652))
								{
									options.SetBit12(true);
								}
								else
								{
									options.SetBit12(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696484))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696658))
								{
									options.SetBit11(true);
								}
								else
								{
									options.SetBit11(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696504))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696664))
								{
									options.SetBit10(true);
								}
								else
								{
									options.SetBit10(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696526))
							{
								// The range's parts land in byte fields in this order: RowStart to
								// Mode, RowEnd to Style, ColumnStart to Weight and ColumnEnd to
								// Pattern. SetBit8 records that a range was given.
								Geometry3.Extent range = Converters2.EnumTextMapper.ParseRange(reader.Value);
								options.Mode = (byte)range.RowStart;
								options.Style = (byte)range.RowEnd;
								options.Weight = (byte)range.ColumnStart;
								options.Pattern = (byte)range.ColumnEnd;
								options.SetBit8(true);
							}
							else if (name == Config2.FeatureFlags.Text(696542))
							{
								if (reader.Value == Config2.FeatureFlags.Text(696670))
								{
									// Seven tokens map to high-nibble values 6 down to 0.
									// Unmatched values leave the nibble alone.
									options.SetHighNibble(6);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696690))
								{
									options.SetHighNibble(5);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696706))
								{
									options.SetHighNibble(4);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696722))
								{
									options.SetHighNibble(3);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696732))
								{
									options.SetHighNibble(2);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696744))
								{
									options.SetHighNibble(1);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(696760))
								{
									options.SetHighNibble(0);
								}
							}
						}
					reader.MoveToElement();
				}
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
					{
						if (reader.LocalName == Config2.FeatureFlags.Text(696772) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadOptionStates(reader, options);
						else reader.Skip();
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Shared by the session and selection option readers; each child adds one state to the
		/// given options.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadOptionStates(System.Xml.XmlTextReader reader, App.Options3.CellOptions options)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(696796) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadOptionState(reader, options);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Counterpart of ReadSessionOptions for a selection. The options object is assigned to
		/// selection.items rather than appended, so a second element replaces the first, and only
		/// four high-nibble tokens are recognised. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSelectionOptions(System.Xml.XmlTextReader reader, App.Selection.SelectionItem selection)
		{
			if (Config2.FeatureFlags.IsEnabled(24648))
			{
				App.Options3.CellOptions options = new App.Options3.CellOptions();
				selection.items = options;
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(696818))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697060))
								{
									options.SetBit0(true);
								}
								else
								{
									options.SetBit0(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696836))
							{
								options.Level = (byte)Converters2.EnumTextMapper.ParseShort(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(696866))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697066))
								{
									options.SetLowBits(2);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697084))
								{
									options.SetLowBits(4);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697104))
								{
									options.SetLowBits(1);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697122))
								{
									options.SetLowBits(8);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696878))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697146))
								{
									options.IsHidden = true;
								}
								else
								{
									options.IsHidden = false;
								}
							}
							else if (name == Config2.FeatureFlags.Text(696936))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697152))
								{
									options.SetBit9(true);
								}
								else
								{
									options.SetBit9(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696956))
							{
								// The priority is narrowed to byte, like Level.
								options.Priority = (byte)Converters2.EnumTextMapper.ParseShort(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(696970))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697158))
								{
									options.SetBit12(true);
								}
								else
								{
									options.SetBit12(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(696990))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697164))
								{
									options.SetBit11(true);
								}
								else
								{
									options.SetBit11(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(697010))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697170))
								{
									options.SetBit10(true);
								}
								else
								{
									options.SetBit10(false);
								}
							}
							else if (name == Config2.FeatureFlags.Text(697032))
							{
								Geometry3.Extent range = Converters2.EnumTextMapper.ParseRange(reader.Value);
								options.Mode = (byte)range.RowStart;
								options.Style = (byte)range.RowEnd;
								options.Weight = (byte)range.ColumnStart;
								options.Pattern = (byte)range.ColumnEnd;
								options.SetBit8(true);
							}
							else if (name == Config2.FeatureFlags.Text(697048))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697176))
								{
									// Only the values 6 down to 3 can be chosen here.
									options.SetHighNibble(6);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697196))
								{
									options.SetHighNibble(5);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697212))
								{
									options.SetHighNibble(4);
								}
								else if (reader.Value == Config2.FeatureFlags.Text(697228))
								{
									options.SetHighNibble(3);
								}
							}
						}
					reader.MoveToElement();
				}
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
					{
						if (reader.LocalName == Config2.FeatureFlags.Text(697238) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadOptionStates(reader, options);
						else reader.Skip();
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Appends a control state to the options, with its status code classified by the
		/// referenced item's axis, sets one-way option switches, and collects value children. Runs
		/// only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadOptionState(System.Xml.XmlTextReader reader, App.Options3.CellOptions options)
		{
			if (Config2.FeatureFlags.IsEnabled(24652))
			{
				App.Control.ControlState state = new App.Control.ControlState();
				options.Items.Add(state);
				// Starts with options 1. The check after the attributes restores 1 if the value
				// reads 0 by then.
				state.SetOptions(1);
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(697262))
							{
								state.SetStatusCode((ushort)Converters2.EnumTextMapper.ParseUInt(reader.Value));
								// 65534 sets extended bits 8. Any other code is treated as a
								// position in Items, so that item must already have been read.
								if (state.GetStatusCode() == 65534)
								{
									state.SetExtendedBits(8);
								}
								else
								{
									global::Sessions.TreeItem item = document.Items().ItemAt(state.GetStatusCode());
									// Column, Row and Page items set extended bits 1, 2 and 4;
									// other kinds set none.
									if (item.Kind == Axes2.AxisKind.Column)
									{
										state.SetExtendedBits(1);
									}
									else if (item.Kind == Axes2.AxisKind.Row)
									{
										state.SetExtendedBits(2);
									}
									else if (item.Kind == Axes2.AxisKind.Page)
									{
										state.SetExtendedBits(4);
									}
								}
							}
							else if (name == Config2.FeatureFlags.Text(697276))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697650))
								{
									// Each of these switches is one-way: a matching value sets the
									// option true, and anything else leaves it as constructed.
									state.Option5 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697302))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697656))
								{
									state.Option4 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697334))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697662))
								{
									state.Option9 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697364))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697668))
								{
									state.Option2 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697398))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697674))
								{
									state.Option6 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697424))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697680))
								{
									state.Option7 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697450))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697686))
								{
									state.Option8 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697484))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697692))
								{
									state.Option11 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697518))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697698))
								{
									state.Option10 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697550))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697704))
								{
									state.Option3 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697576))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697710))
								{
									state.Option13 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697604))
							{
								if (reader.Value == Config2.FeatureFlags.Text(697716))
								{
									state.Option12 = true;
								}
							}
							else if (name == Config2.FeatureFlags.Text(697630))
							{
								// One-way: a matching value clears the status flag.
								if (reader.Value == Config2.FeatureFlags.Text(697722)) state.SetStatusFlag(false);
							}
						}
					reader.MoveToElement();
				}
				// If the options value reads 0 at this point, it is put back to 1.
				if (state.GetOptions() == 0) state.SetOptions(1);
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
					{
						if (reader.LocalName == Config2.FeatureFlags.Text(697728) && reader.NodeType == System.Xml.XmlNodeType.Element)
						{
							string valueText = reader.GetAttribute(Config2.FeatureFlags.Text(697734));
							if (state.Items == null) state.Items = new System.Collections.ArrayList();
							// Each value child is parsed and appended; the list is created on the
							// first one.
							state.Items.Add(Converters2.EnumTextMapper.ParseInt(valueText));
							reader.Skip();
						}
						else reader.Skip();
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads the item's cell children. A cell element either becomes a full cell or only sets a
		/// flag on the item, depending on one attribute. Returns at once when this flag reports
		/// enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadCells(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(24656)) return;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					// The else after ReadCell binds to the inner attribute test, and the later
					// else Skip binds to the local-name test. Without the first attribute,
					// ReadCell builds a cell. With it, no cell is made, and the item gets the flag
					// named by ParseModeName unless the compared value equals the excluded token.
					if (reader.LocalName == Config2.FeatureFlags.Text(697740) && reader.NodeType == System.Xml.XmlNodeType.Element)
						if (reader.GetAttribute(Config2.FeatureFlags.Text(697752)) == null) ReadCell(reader, item);
						else
						{
							if (reader.GetAttribute(Config2.FeatureFlags.Text(697758)) != Config2.FeatureFlags.Text(697764)) item.SetFlag(Converters2.EnumTextMapper.ParseModeName(reader.GetAttribute(Config2.FeatureFlags.Text(697782))), true);
							reader.Skip();
						}
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Appends a cell to the item's children and fills it from attributes; children of the
		/// element are skipped. Runs only when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadCell(System.Xml.XmlTextReader reader, global::Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(24660))
			{
				// The cell is added before its attributes are read, so it is kept even when it has
				// none.
				global::Cells.Cell cell = new global::Cells.Cell(item.Children());
				item.Children().Add(cell);
				if (reader.HasAttributes)
				{
					// The while's body is the namespace test, and that test's body is the whole
					// else-if chain. Each nested if/else pair binds its own else, so the next
					// else-if attaches to the outer chain.
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
				if (reader.LocalName == Config2.FeatureFlags.Text(697788)) cell.Index(Converters2.EnumTextMapper.ParseInt(reader.Value));
				else if (reader.LocalName == Config2.FeatureFlags.Text(697794)) cell.cachedText = reader.Value;
				else if (reader.LocalName == Config2.FeatureFlags.Text(697800))
					if (reader.Value == Config2.FeatureFlags.Text(697806)) cell.Checked(true);
					else cell.Checked(false);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697812))
					if (reader.Value == Config2.FeatureFlags.Text(697820)) cell.Enabled(false);
					else cell.Enabled(true);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697826))
					if (reader.Value == Config2.FeatureFlags.Text(697832)) cell.Locked(true);
					else cell.Locked(false);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697838))
					if (reader.Value == Config2.FeatureFlags.Text(697844)) cell.Visible(true);
					else cell.Visible(false);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697850))
				{
					// This attribute sets a flag on the owning item, not the cell, unless the
					// value equals the excluded token.
					if (reader.Value != Config2.FeatureFlags.Text(697856)) item.SetFlag(Converters2.EnumTextMapper.ParseModeName(reader.Value), true);
				}
				else if (reader.LocalName == Config2.FeatureFlags.Text(697874)) cell.isDirty = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697880)) cell.isFormatted = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
				else if (reader.LocalName == Config2.FeatureFlags.Text(697886)) cell.isMerged = Converters2.EnumTextMapper.IsFlagToken(reader.Value);
					// Still inside the attribute block, after the loop: returns to the element so
					// Skip consumes the whole cell element.
					reader.MoveToElement();
				}
				reader.Skip();
			}
		}

		/// <summary>
		/// Passes each selection child to ReadSelection and consumes the container's end tag.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSelections(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(697892) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSelection(reader);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Adds a selection to document.Cells, reads its mode and index, and reads its options
		/// children. Returns at once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSelection(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24664)) return;
			App.Selection.SelectionItem selection = new App.Selection.SelectionItem(document.Cells);
			// Added before attributes are read, so the selection is kept even without attributes.
			document.Cells.Add(selection);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						string name = reader.LocalName;
						if (name == Config2.FeatureFlags.Text(697908))
						{
							// One-way: only a matching value sets mode to 0.
							if (reader.Value == Config2.FeatureFlags.Text(697938)) selection.mode = 0;
						}
						else if (name == Config2.FeatureFlags.Text(697924))
						{
							selection.selectedIndex = Converters2.EnumTextMapper.ParseInt(reader.Value);
						}
					}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				// Each options child replaces the selection's options object.
				if (reader.LocalName == Config2.FeatureFlags.Text(697952) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSelectionOptions(reader, selection);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Passes each cell model child to ReadCellModel and consumes the container's end tag.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadCellModels(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(697974) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadCellModel(reader);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Builds a cell model against the workbook's workspace, adds it to document.Tag, reads its
		/// attributes and fills its formula from data-source children. Runs only when this flag
		/// reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadCellModel(System.Xml.XmlTextReader reader)
		{
			if (Config2.FeatureFlags.IsEnabled(24668))
			{
				global::Spreadsheet4.CellModel model = new global::Spreadsheet4.CellModel(book.Workspace);
				document.Tag.Add(model);
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
						if (reader.NamespaceURI == "")
						{
							string name = reader.LocalName;
							if (name == Config2.FeatureFlags.Text(697990))
							{
								// The ordinal is also used below as a position in Items.
								model.ordinal = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698000))
							{
								model.order = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698022))
							{
								model.columnIndex = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698030))
							{
								model.rowIndex = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698056))
							{
								// The style text is parsed by AlignmentStyles.ParseStyle; the
								// text, tag and comment attributes are stored verbatim.
								model.style = Checks.AlignmentStyles.ParseStyle(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698068))
							{
								model.cachedText = reader.Value;
							}
							else if (name == Config2.FeatureFlags.Text(698096))
							{
								model.tag = reader.Value;
							}
							else if (name == Config2.FeatureFlags.Text(698124))
							{
								model.offset = Converters2.EnumTextMapper.ParseInt(reader.Value);
							}
							else if (name == Config2.FeatureFlags.Text(698136))
							{
								model.comment = reader.Value;
							}
						}
					reader.MoveToElement();
				}
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
					if (reader.LocalName == Config2.FeatureFlags.Text(698150) && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						// No Skip follows this call, so ReadDataSource must consume the
						// data-source element itself for the loop to advance.
						ProjectXmlLoader.XmlDocumentReader.ReadDataSource(reader, model.formula);
						// After each data-source element, every filter in the formula is scanned.
						// For each TopN filter, the item at the model's ordinal gets CustomSpacing
						// set to the threshold read from the filter's payload. A payload of
						// another type makes the cast throw.
						for (int i = 0; i < model.formula.Filters().Count; i++)
						{
							global::Grid.Filters.ColumnFilter filter = model.formula.Filters().FilterAt(i);
							if (filter.GetKind() == Kinds.EntryKind.TopN)
							{
								global::Sessions.TreeItem item = document.Items().ItemAt(model.ordinal);
								item.CustomSpacing = ((global::Spreadsheet.Sorting2.SortKey)filter.GetPayload()).GetThreshold();
							}
						}
					}
					else reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Fetches the document's printer binding once and lets each session child in the root
		/// namespace add a session to it.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSessions(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			// Fetched only when the element has children, and shared by all sessions read below.
			abh.Binding3 printer = document.GetPrinter();
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					if (reader.LocalName == Config2.FeatureFlags.Text(698174)) ReadSession(reader, printer);
					else reader.Skip();
				}
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Adds a session to the printer, reads its counter and mode, then its option lists.
		/// Returns at once when this flag reports enabled.
		/// </summary>
		[Markup2.Flag(true)]
		private void ReadSession(System.Xml.XmlTextReader reader, abh.Binding3 printer)
		{
			if (Config2.FeatureFlags.IsEnabled(24672)) return;
			// AddSession returns the new session's index, and SessionAt fetches it, so attributes
			// are applied to the session just added.
			int index = printer.AddSession();
			App.Sessions.SessionHost session = printer.SessionAt(index);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
					if (reader.NamespaceURI == "")
					{
						string name = reader.LocalName;
						if (name == Config2.FeatureFlags.Text(698212))
						{
							session.counter = Converters2.EnumTextMapper.ParseInt(reader.Value);
						}
						else if (name == Config2.FeatureFlags.Text(698232))
						{
							// The mode text is parsed by AlignmentStyles.ParseMode.
							session.mode = Checks.AlignmentStyles.ParseMode(reader.Value);
						}
					}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(698246) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSessionOptionList(reader, session);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Passes each options child to ReadSessionOptions, which appends one options object per
		/// child to the session.
		/// </summary>
		private void ReadSessionOptionList(System.Xml.XmlTextReader reader, App.Sessions.SessionHost session)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
				if (reader.LocalName == Config2.FeatureFlags.Text(698270) && reader.NodeType == System.Xml.XmlNodeType.Element) ReadSessionOptions(reader, session);
				else reader.Skip();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Moves the reader onto the root, requires an accepted namespace and the expected root
		/// name, and stores the namespace atom used by the namespace checks elsewhere.
		/// </summary>
		private void ValidateRoot(System.Xml.XmlTextReader reader)
		{
			// With Significant handling, whitespace nodes are reported only when significant, for
			// example under xml:space preserve, so MoveToContent and the loops see fewer text
			// nodes.
			reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
			// Skips the XML declaration, comments and whitespace to reach the root element.
			reader.MoveToContent();
			string uri = reader.NamespaceURI;
			// Throws a FormulaException with InvalidNamespace when AcceptAnyName rejects the root
			// namespace. The message ends with the rejected URI.
			if (!Converters2.EnumTextMapper.AcceptAnyName(uri)) throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidNamespace, Config2.FeatureFlags.Text(698292) + uri);
			// Throws InvalidFormat unless the current node is an element with the expected local
			// name.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != Config2.FeatureFlags.Text(698336)) throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidFormat, Config2.FeatureFlags.Text(698380));
			System.Xml.XmlNameTable nameTable = reader.NameTable;
			// Add returns the existing atom when the string is already in the table. namespaceUri
			// therefore becomes the same instance the reader reports, which the ReferenceEquals
			// checks rely on.
			namespaceUri = nameTable.Add(uri);
		}
	}
}
