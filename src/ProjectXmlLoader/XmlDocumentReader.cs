/*
 * Reads one worksheet part of a spreadsheet XML package with a forward-only XmlTextReader and
 * writes what it finds into the sheet and book objects handed to the constructor.
 * ReadChildElements checks the root element, then dispatches each top-level child by local name to
 * a dedicated Read method. The dispatch loop advances only through those handlers, so each has to
 * consume its element from start tag through end tag. Main-namespace tests compare by reference
 * against a string that ReadRootElement atomizes in the reader's name table, so that method must
 * run before any handler. Rows and cells pass the previous row and column index from call to call,
 * and shared formulas are cached per instance so later cells can reuse an earlier cell's built
 * bytes.
 */
namespace ProjectXmlLoader
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using Config2;
    using Converters2;
    using Markup2;

    /// <summary>
    /// One instance serves one sheet read. The namespaces set by ReadRootElement, the
    /// shared-formula cache and the settings flags captured in the constructor all live in fields.
    /// The shared-formula cache is never cleared, so its entries stay visible if an instance is
    /// reused for another document.
    /// </summary>
    internal class XmlDocumentReader
    {
        /// <summary>
        /// Supplies the host settings, the translation from document style ids to internal format
        /// indexes (Tables) and the style cache (Cache) that cells, rows and columns consult.
        /// </summary>
        private App.Protocol.HeaderRegistry registry;
        /// <summary>
        /// Namespace URI of the root element, stored as the name-table atom so handlers can test
        /// reader.NamespaceURI with object.ReferenceEquals. It is null until ReadRootElement runs,
        /// and while it is null every such test fails and main-namespace children are skipped.
        /// </summary>
        private string mainNamespace;
        /// <summary>
        /// Relationship namespace, atomized in the same name table; passed as the namespace
        /// argument of GetAttribute for relationship ids and compared with == against attribute
        /// namespaces.
        /// </summary>
        private string relationshipNamespace;
        /// <summary>
        /// The sheet model that most handlers write into; taken from book.mxd once, in the
        /// constructor.
        /// </summary>
        private Spreadsheet3.Sheet sheet;
        private apc.Book book;
        /// <summary>
        /// Maps a shared-formula id string to the byte array built for the cell that carried the
        /// formula text, so later cells with the same id can copy it; written and read only in
        /// ReadCell.
        /// </summary>
        private Hashtable sharedFormulas;
        /// <summary>
        /// Receives the entry index that tableReader returns for one kind of cell child.
        /// </summary>
        private Streams3.CellSink cellSink;
        /// <summary>
        /// True when empty cell elements should still create cells; the inverse of the host's
        /// SkipEmptyCells setting at construction time.
        /// </summary>
        private bool createEmptyCells;
        /// <summary>
        /// When true, an empty cell element is only created if the registry's style cache has no
        /// entry for its style id.
        /// </summary>
        private bool checkStyleCache;
        /// <summary>
        /// Optional reader for one kind of cell child; while it is null, ReadCell skips those
        /// children.
        /// </summary>
        private Tables2.TableReader tableReader;

        /// <summary>
        /// Captures the settings flags and the shared-string table once, so later changes to the
        /// host settings do not reach this instance. The sheet is read from book.mxd here, so the
        /// book must already hold its sheet.
        /// </summary>
        internal XmlDocumentReader(App.Protocol.HeaderRegistry registry, apc.Book book)
        {
            this.registry = registry;
            this.book = book;
            this.sheet = book.mxd;
            this.sharedFormulas = new Hashtable();
            this.cellSink = this.registry.Host.Worksheets().SharedStringTable;
            this.createEmptyCells = !this.registry.Host.GetSettings().SkipEmptyCells;
            this.checkStyleCache = registry.Host.GetSettings().CheckStyleCache;
        }

        /// <summary>
        /// Write-only hook for the cell-child reader. Set it before ReadChildElements, or ReadCell
        /// will skip the children it would handle.
        /// </summary>
        internal Tables2.TableReader ExtensionReader
        {
            set { this.tableReader = value; }
        }

        /// <summary>
        /// Entry point. It validates the root and records its namespaces, then walks the root's
        /// children in document order and dispatches by local name only, so an element with a known
        /// name is handled whatever its namespace. Unknown elements are skipped whole. The method
        /// returns with the reader on the root's end tag, or on the root itself if the root was
        /// empty, and does not consume that tag.
        /// </summary>
        internal void ReadChildElements(XmlTextReader reader)
        {
            // Must come first: it sets mainNamespace and relationshipNamespace, which the handlers
            // below rely on.
            this.ReadRootElement(reader);
            // An empty root has no children and no end tag to wait for.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // Step off the root start tag onto its first child node.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent skips comments, processing instructions and whitespace, so the
                // checks below see an element, text or an end tag.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // The root's end tag ends the walk; other non-element content such as stray
                    // text is skipped.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        return;
                    }
                    reader.Skip();
                    continue;
                }
                string name = reader.LocalName;
                // Names are compared with ==, by string value, unlike the reference comparison of
                // namespaces inside the handlers.
                if (name == FeatureFlags.atbh(482444))
                {
                    this.ReadSheetViews(reader);
                }
                else if (name == FeatureFlags.atbh(482468))
                {
                    this.ReadFormatProperties(reader);
                }
                else if (name == FeatureFlags.atbh(482498))
                {
                    this.ReadColumns(reader);
                }
                else if (name == FeatureFlags.atbh(482510))
                {
                    this.ReadSheetData(reader);
                }
                else if (name == FeatureFlags.atbh(482532))
                {
                    this.ReadMergedCells(reader);
                }
                else if (name == FeatureFlags.atbh(482556))
                {
                    this.ReadStyles(reader, false);
                }
                else if (name == FeatureFlags.atbh(482590))
                {
                    this.ReadHyperlinks(reader);
                }
                else if (name == FeatureFlags.atbh(482614))
                {
                    this.ReadPrintOptions(reader);
                }
                else if (name == FeatureFlags.atbh(482642))
                {
                    this.ReadPageMargins(reader);
                }
                else if (name == FeatureFlags.atbh(482668))
                {
                    this.ReadPageSetup(reader);
                }
                else if (name == FeatureFlags.atbh(482690))
                {
                    this.ReadHeaderFooter(reader);
                }
                else if (name == FeatureFlags.atbh(482718))
                {
                    this.ReadFormulaLists(reader);
                }
                else if (name == FeatureFlags.atbh(482748))
                {
                    this.ReadShapeSets(reader);
                }
                else if (name == FeatureFlags.atbh(482770))
                {
                    // The same handler serves two elements; the flag selects the row-break or the
                    // column-break collection.
                    this.ReadPageBreaks(reader, true);
                }
                else if (name == FeatureFlags.atbh(482792))
                {
                    this.ReadPageBreaks(reader, false);
                }
                else if (name == FeatureFlags.atbh(482814))
                {
                    this.ReadDrawingReference(reader);
                }
                else if (name == FeatureFlags.atbh(482844))
                {
                    this.ReadPartReference(reader);
                }
                else if (name == FeatureFlags.atbh(482862))
                {
                    // Top-level groups are read in flat mode, where the cell ranges come from an
                    // attribute of the group element.
                    this.ReadRowGroup(reader, false);
                }
                else if (name == FeatureFlags.atbh(482908))
                {
                    // The static reader works on the grouping object of book.mxd, the same sheet
                    // the constructor stored in sheet.
                    ReadDataSource(reader, this.book.mxd.EnsureGrouping());
                }
                else if (name == FeatureFlags.atbh(482932))
                {
                    this.ReadProtection(reader);
                }
                else if (name == FeatureFlags.atbh(482966))
                {
                    this.ReadSheetProperties(reader);
                }
                else if (name == FeatureFlags.atbh(482984))
                {
                    this.ReadMetadata(reader);
                }
                else if (name == FeatureFlags.atbh(483004))
                {
                    this.ReadImages(reader);
                }
                else if (name == FeatureFlags.atbh(483028))
                {
                    this.ReadSheetRelationship(reader);
                }
                else if (name == FeatureFlags.atbh(483062))
                {
                    this.ReadRelationshipId(reader);
                }
                else if (name == FeatureFlags.atbh(483080))
                {
                    this.ReadRelationshipMap(reader);
                }
                else if (name == FeatureFlags.atbh(483116))
                {
                    this.ReadRawExtension(reader);
                }
                else if (name == FeatureFlags.atbh(483152))
                {
                    this.ReadSheetDocument(reader);
                }
                else if (name == FeatureFlags.atbh(483168))
                {
                    this.ReadEntityLists(reader);
                }
                else if (name == FeatureFlags.atbh(483202))
                {
                    this.ReadExternalReferences(reader);
                }
                else
                {
                    // Unrecognized children are skipped together with all their descendants.
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Buffers the whole element with ReadOuterXml, which also moves the reader past it, and
        /// inspects the buffer as a DOM. When the buffer holds exactly one element of a fixed tag
        /// name, each element child of that element becomes a NamedSetting carrying its own markup
        /// and a key, added to ajeq. With zero or several matches the raw XML string is kept
        /// unparsed in ajes instead.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadExternalReferences(XmlTextReader reader)
        {
            string str = reader.ReadOuterXml();
            XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromString(str);
            XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(FeatureFlags.atbh(483238));
            // GetElementsByTagName searches all descendants, so the match can sit at any depth,
            // but Count must be exactly 1.
            if (elementsByTagName != null && elementsByTagName.Count == 1)
            {
                XmlElement element2 = (XmlElement) elementsByTagName[0];
                XmlNodeList childNodes = element2.ChildNodes;
                for (int i = 0; i < childNodes.Count; i++)
                {
                    // Text, comment and whitespace children produce nothing; only element children
                    // become settings.
                    if (childNodes[i] is XmlElement)
                    {
                        XmlElement node = (XmlElement) childNodes[i];
                        App.Settings3.NamedSetting item = new App.Settings3.NamedSetting();
                        // The setting keeps the child's full markup as UTF-8 XML text alongside
                        // its key.
                        item.php = XmlTools.XmlHelper.ToUtf8Xml(node);
                        // One child name carries the key as its own attribute. Any other child
                        // takes the key from a single descendant of another fixed name, and keeps
                        // a null key when that descendant is missing or appears more than once.
                        if (node.LocalName == FeatureFlags.atbh(483258))
                        {
                            item.key = EnumTextMapper.GetAttributeValue(node, FeatureFlags.atbh(483276));
                        }
                        else
                        {
                            XmlNodeList nodeList2 = node.GetElementsByTagName(FeatureFlags.atbh(483294));
                            if ((nodeList2 != null) && (nodeList2.Count == 1))
                            {
                                XmlElement element4 = (XmlElement) nodeList2[0];
                                item.key = EnumTextMapper.GetAttributeValue(element4, FeatureFlags.atbh(483312));
                            }
                        }
                        this.sheet.tables.ajeq.Add(item);
                    }
                }
                // The parsed form has been recorded, so the raw string is stored only on the
                // fallback path below.
                return;
            }
            this.sheet.tables.ajes.Add(str);
        }

        /// <summary>
        /// Reads a container whose main-namespace children each add one entry to the sheet's filter
        /// collection. Each recognized attribute sets one option on the new entry through SetFlag
        /// with the negation of IsFlagToken, so a value that IsFlagToken accepts clears the option
        /// and any other value sets it. Children in other namespaces or with other names are
        /// skipped.
        /// </summary>
        private void ReadFormulaLists(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            // EnsureFilters creates the collection on first use, so even a container holding only
            // unknown children leaves a collection in place.
            App.Formulas2.FormulaListCollection lists = this.sheet.EnsureFilters();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(483330))
                    {
                        // Add returns the new entry's index, and Item fetches the entry so the
                        // attributes can be applied to it in place.
                        int index = lists.Add();
                        btd.FormulaList list = lists.Item(index);
                        while (reader.MoveToNextAttribute())
                        {
                            string name = reader.LocalName;
                            if (name == FeatureFlags.atbh(483358))
                            {
                                // The attribute holds space-separated range references; each
                                // becomes one parsed extent, and the resulting list replaces the
                                // entry's tokens wholesale.
                                ArrayList ranges = new ArrayList();
                                this.AddRanges(reader.Value, ranges);
                                list.tokens = ranges;
                            }
                            else if (name == FeatureFlags.atbh(483372))
                            {
                                // Each attribute name pairs with exactly one option value passed
                                // straight to SetFlag.
                                list.SetFlag((alu.FormulaListOption) 4, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483412))
                            {
                                list.SetFlag((alu.FormulaListOption) 2, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483452))
                            {
                                list.SetFlag((alu.FormulaListOption) 128, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483492))
                            {
                                list.SetFlag((alu.FormulaListOption) 1, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483514))
                            {
                                list.SetFlag((alu.FormulaListOption) 32, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483550))
                            {
                                list.SetFlag((alu.FormulaListOption) 8, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483578))
                            {
                                list.SetFlag((alu.FormulaListOption) 64, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483612))
                            {
                                list.SetFlag((alu.FormulaListOption) 16, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(483630))
                            {
                                list.SetFlag((alu.FormulaListOption) 129, !EnumTextMapper.IsFlagToken(reader.Value));
                            }
                        }
                        // Return from the attribute node to the element, so the Skip below
                        // consumes the element itself together with any children.
                        reader.MoveToElement();
                    }
                    // This Skip consumes the element after its attributes were read; unmatched
                    // main-namespace elements reach it directly.
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consume the container's end tag so the caller continues with the next sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Walks a container and passes each main-namespace child of one fixed name to
        /// ReadShapeSet; everything else is skipped.
        /// </summary>
        private void ReadShapeSets(XmlTextReader reader)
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
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(483666))
                    {
                        this.ReadShapeSet(reader);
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

        /// <summary>
        /// Finds or creates a named section in the sheet's shape collection and attaches every
        /// binding child to it. Because FindOrAddSectionByName reuses a section with the same name,
        /// two sets sharing a name feed into one section. An empty set element is skipped before
        /// its name is read, so it creates no section.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadShapeSet(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // GetAttribute returns null when the name attribute is absent, and that null goes to
            // FindOrAddSectionByName unchanged.
            string name = reader.GetAttribute(FeatureFlags.atbh(483696));
            int index = this.sheet.EnsureShapes().FindOrAddSectionByName(name);
            ColumnSets.ColumnSet set = this.sheet.EnsureShapes().SectionAt(index);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(483702))
                    {
                        this.ReadShapeBinding(reader, set);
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

        /// <summary>
        /// Creates one binding tied to the book's name pair at the given index, then fills its
        /// value table from child elements. The index attribute is parsed with int.Parse, which
        /// throws on a missing or non-numeric value. An index greater than the pair count makes the
        /// whole element be skipped without creating a binding.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadShapeBinding(XmlTextReader reader, ColumnSets.ColumnSet set)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            string indexText = reader.GetAttribute(FeatureFlags.atbh(483730));
            int index = int.Parse(indexText);
            if (index > this.sheet.Book().GetNamePairs().Count)
            {
                reader.Skip();
                return;
            }
            // The binding joins the set before its flags and values are read, so it stays in the
            // set even if later parsing throws.
            StateMapping.ParameterBinding binding = new StateMapping.ParameterBinding(set);
            binding.SetPair(this.sheet.Book().GetNamePairs().PairAt(index));
            set.AddBinding(binding);
            string first = reader.GetAttribute(FeatureFlags.atbh(483742));
            // Enabled and locked are only ever switched on here; an absent or different value
            // leaves whatever the new binding starts with.
            if (first != null && first == FeatureFlags.atbh(483760))
            {
                binding.SetEnabled(true);
            }
            string second = reader.GetAttribute(FeatureFlags.atbh(483766));
            if (second != null && second == FeatureFlags.atbh(483786))
            {
                binding.SetLocked(true);
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(483792))
                    {
                        // Each value child contributes one key/value pair. Both attributes are
                        // collected before SetValue runs, so their order on the element does not
                        // matter.
                        if (reader.HasAttributes)
                        {
                            string key = null;
                            string value = null;
                            while (reader.MoveToNextAttribute())
                            {
                                string name = reader.LocalName;
                                if (name == FeatureFlags.atbh(483824))
                                {
                                    key = reader.Value;
                                }
                                else if (name == FeatureFlags.atbh(483834))
                                {
                                    value = reader.Value;
                                }
                            }
                            // A child without the key attribute is ignored, while a missing value
                            // attribute stores null under the key.
                            if (key != null)
                            {
                                binding.Values().SetValue(key, value);
                            }
                        }
                        reader.MoveToElement();
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads entries that each need a name and a non-empty range list; children matched by
        /// local name in any namespace that lack either are skipped without effect. Accepted
        /// entries are appended to the sheet's ColumnBreaksList with their parsed ranges, an
        /// optional hexadecimal hash and a descriptor string.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadEntityLists(XmlTextReader reader)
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
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == FeatureFlags.atbh(483844)))
                {
                    string name = reader.GetAttribute(FeatureFlags.atbh(483876));
                    string rangeText = reader.GetAttribute(FeatureFlags.atbh(483888));
                    string flags = reader.GetAttribute(FeatureFlags.atbh(483902));
                    string text = reader.GetAttribute(FeatureFlags.atbh(483922));
                    if (name != null && rangeText != null && rangeText.Length > 0)
                    {
                        ArrayList ranges = new ArrayList();
                        this.AddRanges(rangeText, ranges);
                        int index = this.sheet.ColumnBreaksList().Add(name, ranges);
                        ajp.EntityListData data = this.sheet.ColumnBreaksList().GetAt(index);
                        if (flags != null && flags != "")
                        {
                            // The hash is hexadecimal text parsed with the invariant culture into
                            // 16 bits, so "1A2B" gives 6699; a value above FFFF or with non-hex
                            // characters throws.
                            data.SetPasswordHash(ushort.Parse(flags, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        }
                        // The descriptor is stored even when its attribute is absent, in which
                        // case null is passed.
                        data.SetSecurityDescriptor(text);
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Hands the element to a separate sheet reader built from the same registry and book,
        /// passing this instance so that reader can call back into it. This method does not move
        /// the reader itself, so ReadDocumentElements has to consume the whole element for the
        /// dispatch loop to move on.
        /// </summary>
        private void ReadSheetDocument(XmlTextReader reader)
        {
            SpreadsheetXml.XmlSheetReader sheetReader = new SpreadsheetXml.XmlSheetReader(this.registry, this.book);
            sheetReader.ReadDocumentElements(reader, this);
        }

        private void ReadRawExtension(XmlTextReader reader)
        {
            // Keeps the complete element markup as one string, and ReadOuterXml also moves past
            // it; a second such element replaces the first.
            this.sheet.tables.ajel = reader.ReadOuterXml();
        }

        /// <summary>
        /// Rebuilds book.mxl as a map from an unqualified id attribute to a relationship-namespace
        /// target attribute. A non-empty element always replaces any earlier map, while an empty
        /// element leaves the old one in place. Duplicate ids keep the last target, since the
        /// indexer overwrites.
        /// </summary>
        private void ReadRelationshipMap(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            this.book.mxl = new Hashtable();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(483962))
                {
                    string key = reader.GetAttribute(FeatureFlags.atbh(483982));
                    // The target is looked up by namespace URI, so an attribute of the same local
                    // name without that namespace reads as null and a null target is stored.
                    string target = reader.GetAttribute(FeatureFlags.atbh(483994), this.relationshipNamespace);
                    this.book.mxl[key] = target;
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Stores the relationship-namespace id in book.mxi. The element is skipped before the
        /// check, so when the id is missing the exception is thrown with the reader already past
        /// the element.
        /// </summary>
        private void ReadRelationshipId(XmlTextReader reader)
        {
            this.book.mxi = reader.GetAttribute(FeatureFlags.atbh(484002), this.relationshipNamespace);
            reader.Skip();
            if (this.book.mxi == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(484010));
            }
        }

        /// <summary>
        /// Reads images that sit directly under the container and images nested two levels down
        /// inside group elements, adding each to book.mxm.
        /// </summary>
        private void ReadImages(XmlTextReader reader)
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
                else if (reader.LocalName == FeatureFlags.atbh(484070))
                {
                    this.ReadImage(reader);
                }
                else if (reader.LocalName == FeatureFlags.atbh(484092))
                {
                    // The group reader is told which item element name to look for inside its item
                    // containers.
                    this.ReadImageGroup(reader, FeatureFlags.atbh(484128));
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Finds the item containers of a group and passes each to ReadImageGroupItems with the
        /// requested element name; other children are skipped.
        /// </summary>
        private void ReadImageGroup(XmlTextReader reader, string elementName)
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
                else if (reader.LocalName == FeatureFlags.atbh(484150))
                {
                    this.ReadImageGroupItems(reader, elementName);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads the children of one item container that carry the requested local name. Only when
        /// that name equals the fixed image element name are they parsed as images; for any other
        /// requested name the matching children are skipped like everything else.
        /// </summary>
        private void ReadImageGroupItems(XmlTextReader reader, string elementName)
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
                else if (reader.LocalName == elementName)
                {
                    if (elementName == FeatureFlags.atbh(484170))
                    {
                        this.ReadImage(reader);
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

        /// <summary>
        /// Builds one ImageRecord from the element's attributes and appends it to book.mxm; an
        /// element without attributes adds nothing. The relationship id is resolved through
        /// book.GetRelationship, and when that returns null the Location and Secret fields stay
        /// unset while the record is still added.
        /// </summary>
        private void ReadImage(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                agb.ImageRecord image = new agb.ImageRecord();
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == FeatureFlags.atbh(484192))
                    {
                        image.alcm = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(484208) && reader.NamespaceURI == this.relationshipNamespace)
                    {
                        string id = reader.Value;
                        App.Data.ConnectionSettings settings = this.book.GetRelationship(id);
                        if (settings != null)
                        {
                            image.alco = settings.Location;
                            image.alcp = settings.Secret;
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(484216))
                    {
                        image.alcn = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(484234))
                    {
                        image.alcq = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(484246))
                    {
                        image.alcr = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(484268))
                    {
                        image.alcs = reader.Value;
                    }
                }
                // Back on the element, so Skip consumes the image element instead of stopping at
                // an attribute.
                reader.MoveToElement();
                this.book.mxm.Add(image);
            }
            reader.Skip();
        }

        /// <summary>
        /// Reads metadata entries into sheet.tables.ajep and wrapper elements into settings in
        /// sheet.tables.ajeq, recursing for containers nested inside wrappers. Children are
        /// accepted from the main namespace, matched by reference, or from one further namespace,
        /// matched by string value. A wrapper can hold a content child, whose inner markup is kept,
        /// and nested containers read by this same method. When the nested reads of one wrapper add
        /// exactly one entry, the content is attached to that entry.
        /// </summary>
        private void ReadMetadata(XmlTextReader reader)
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
                if ((reader.NodeType == XmlNodeType.Element) && (object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace) || reader.NamespaceURI == FeatureFlags.atbh(484288)))
                {
                    if (reader.LocalName == FeatureFlags.atbh(484410))
                    {
                        if (reader.HasAttributes)
                        {
                            // An entry is created only when its element has attributes; a bare
                            // entry element is skipped without adding anything.
                            Metadata2.DocumentMetadata metadata = new Metadata2.DocumentMetadata();
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.LocalName == FeatureFlags.atbh(484428))
                                {
                                    metadata.aggg = reader.Value;
                                }
                                else if (reader.LocalName == FeatureFlags.atbh(484446) && reader.NamespaceURI == this.relationshipNamespace)
                                {
                                    // The relationship id is kept as read and is also resolved to
                                    // its target through the book.
                                    metadata.creator = reader.Value;
                                    metadata.aggi = this.book.GetRelationshipTarget(metadata.creator);
                                }
                                else if (reader.LocalName == FeatureFlags.atbh(484454))
                                {
                                    metadata.aggh = reader.Value;
                                }
                            }
                            reader.MoveToElement();
                            this.sheet.tables.ajep.Add(metadata);
                        }
                        reader.Skip();
                        continue;
                    }
                    if (reader.LocalName == FeatureFlags.atbh(484466))
                    {
                        if (reader.IsEmptyElement)
                        {
                            reader.Skip();
                            continue;
                        }
                        reader.Read();
                        string content = null;
                        // firstIndex records how many entries existed before this wrapper;
                        // lastIndex moves to the new count after each nested read, so lastIndex -
                        // firstIndex counts the entries the wrapper produced.
                        int firstIndex = this.sheet.tables.ajep.Count;
                        int lastIndex = firstIndex;
                        // WrapReader advances through the wrapper's children and returns false at
                        // its end; each branch has to consume its child for the loop to progress.
                        while (XmlTools.XmlHelper.WrapReader(reader))
                        {
                            string name = reader.LocalName;
                            if (name == FeatureFlags.atbh(484502))
                            {
                                // StripFragments is applied to the inner markup before it is kept,
                                // and a later content child replaces an earlier one.
                                content = XmlTools.XmlHelper.StripFragments(reader.ReadInnerXml());
                                continue;
                            }
                            if (name == FeatureFlags.atbh(484518))
                            {
                                // Recursive call: the nested container is read by this same method
                                // and its entries land in the same ajep list.
                                this.ReadMetadata(reader);
                                lastIndex = this.sheet.tables.ajep.Count;
                                continue;
                            }
                            reader.Skip();
                        }
                        // Exactly one new entry means the content belongs to it; with none or
                        // several, no entry receives the content.
                        if (lastIndex - firstIndex == 1)
                        {
                            Metadata2.DocumentMetadata metadata = (Metadata2.DocumentMetadata) this.sheet.tables.ajep[firstIndex];
                            metadata.aggl = content;
                        }
                        if (content == null)
                        {
                            continue;
                        }
                        App.Settings3.NamedSetting setting = new App.Settings3.NamedSetting();
                        setting.php = content;
                        // The key is cut from the content text itself: starting nine characters
                        // after where the marker begins, characters are copied up to the next
                        // double quote or the end of the text. For a marker found at index 20,
                        // copying starts at index 29. Without the marker, or without content, no
                        // setting is recorded.
                        int position = content.IndexOf(FeatureFlags.atbh(484538));
                        if (position == -1)
                        {
                            continue;
                        }
                        StringBuilder id = new StringBuilder(4);
                        position += 9;
                        for (; position < content.Length; position++)
                        {
                            if (content[position] == '"')
                            {
                                break;
                            }
                            id.Append(content[position]);
                        }
                        setting.key = id.ToString();
                        this.sheet.tables.ajeq.Add(setting);
                        // The setting is enabled only when the wrapper produced no metadata
                        // entries of its own.
                        setting.enabled = lastIndex == firstIndex;
                        continue;
                    }
                    reader.Skip();
                    continue;
                }
                reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Puts every permission back to the baseline used before a protection element's attributes
        /// are applied: editing content, objects and scenarios and selecting locked and unlocked
        /// cells are allowed, all other operations are disallowed. ReadProtection calls this first,
        /// so attributes absent from the element keep the baseline rather than values from an
        /// earlier read.
        /// </summary>
        private void ResetProtection()
        {
            qd.ClassSettings protection = this.sheet.EnsureProtection();
            protection.SetDeletingColumnsAllowed(false);
            protection.SetDeletingRowsAllowed(false);
            protection.SetEditingContentAllowed(true);
            protection.SetEditingObjectsAllowed(true);
            protection.SetEditingScenariosAllowed(true);
            protection.SetFilteringAllowed(false);
            protection.SetFormattingCellsAllowed(false);
            protection.SetFormattingColumnsAllowed(false);
            protection.SetFormattingRowsAllowed(false);
            protection.SetInsertingColumnsAllowed(false);
            protection.SetInsertingHyperlinksAllowed(false);
            protection.SetInsertingRowsAllowed(false);
            protection.SetSelectingLockedCellsAllowed(true);
            protection.SetSelectingUnlockedCellsAllowed(true);
            protection.SetSortingAllowed(false);
            protection.SetUsingPivotTablesAllowed(false);
        }

        /// <summary>
        /// Applies sheet protection from attributes. Each permission attribute goes through
        /// !IsFlagToken, so the stored value is the negation of what IsFlagToken reports for the
        /// text. An element without attributes changes nothing, not even the baseline reset.
        /// </summary>
        private void ReadProtection(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                this.ResetProtection();
                qd.ClassSettings protection = this.sheet.EnsureProtection();
                while (reader.MoveToNextAttribute())
                {
                    // Only unqualified attributes are considered; namespaced attributes are
                    // ignored.
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == FeatureFlags.atbh(484560))
                        {
                            // A hexadecimal 16-bit hash parsed with the invariant culture; text
                            // that does not fit 16 bits or is not hexadecimal throws.
                            protection.SetPasswordHash(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484580))
                        {
                            protection.SetEditingContentAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484594))
                        {
                            protection.SetEditingObjectsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484612))
                        {
                            protection.SetEditingScenariosAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484634))
                        {
                            protection.SetFormattingCellsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484660))
                        {
                            protection.SetFormattingColumnsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484690))
                        {
                            protection.SetFormattingRowsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484714))
                        {
                            protection.SetInsertingColumnsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484744))
                        {
                            protection.SetInsertingRowsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484768))
                        {
                            protection.SetInsertingHyperlinksAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484804))
                        {
                            protection.SetDeletingColumnsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484834))
                        {
                            protection.SetDeletingRowsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484858))
                        {
                            protection.SetSelectingLockedCellsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484896))
                        {
                            protection.SetSortingAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484908))
                        {
                            protection.SetFilteringAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484932))
                        {
                            protection.SetUsingPivotTablesAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(484958))
                        {
                            protection.SetSelectingUnlockedCellsAllowed(!EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(485000))
                        {
                            // The parts of the stored password go into one object that
                            // EnsureStoredPassword supplies. Hash and salt are base64 text, and
                            // Convert.FromBase64String throws a FormatException on invalid input.
                            protection.EnsureStoredPassword().hashAlgorithm = reader.Value;
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(485030))
                        {
                            protection.EnsureStoredPassword().hashValue = Convert.FromBase64String(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(485052))
                        {
                            protection.EnsureStoredPassword().saltValue = Convert.FromBase64String(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(485074))
                        {
                            protection.EnsureStoredPassword().spinCount = EnumTextMapper.ParseInt(reader.Value);
                        }
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }

        /// <summary>
        /// Reads sort state into the given sort operation: its attributes first through
        /// ReadSortAttributes, then every sort-key child through ReadSortKey. Orientation, case,
        /// range and label are therefore already applied when the keys are read.
        /// </summary>
        internal static void ReadColumnItems(XmlTextReader reader, Spreadsheet.Sorting.SortOperation sort)
        {
            // ReadSortAttributes returns with the reader on the element, so the emptiness check
            // below still concerns the element itself.
            ReadSortAttributes(reader, sort);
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
                else if (reader.LocalName == FeatureFlags.atbh(485096))
                {
                    ReadSortKey(reader, sort);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Turns one sort-key element into one or more operands on the sort. Attributes set text,
        /// type, differential style, pattern and value kind. A key without a reference attribute is
        /// dropped entirely; otherwise the referenced range is expanded into one operand per row or
        /// per column, each a copy of the first with its own index.
        /// </summary>
        private static void ReadSortKey(XmlTextReader reader, Spreadsheet.Sorting.SortOperation sort)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            Operands.Operand operand = new Operands.Operand(sort);
            string reference = null;
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == FeatureFlags.atbh(485126))
                {
                    operand.Text = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(485150))
                {
                    // The operand type is 1 when IsFlagToken accepts the text and 0 otherwise.
                    operand.OperandType = (cnl.OperandType)(EnumTextMapper.IsFlagToken(reader.Value) ? 1 : 0);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485174))
                {
                    // The attribute is an index into the book's differential formats, and that
                    // format is copied into a CellStyle created for this operand.
                    int index = EnumTextMapper.ParseInt(reader.Value);
                    Formatting3.CellStyle style = new Formatting3.CellStyle(sort.worksheet.Worksheets());
                    style.CopyFrom(sort.worksheet.Worksheets().GetDifferentialFormats().GetStyle(index));
                    operand.AssignFormula(style);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485188))
                {
                    // Each of the two pattern attributes updates one half of the pattern pair and
                    // passes the other half's current value, so their order on the element does
                    // not matter.
                    operand.SetPattern(operand.Pattern, EnumTextMapper.ParseInt(reader.Value));
                }
                else if (reader.LocalName == FeatureFlags.atbh(485204))
                {
                    operand.SetPattern(EnumTextMapper.ParseBdjKind(reader.Value), operand.PatternArg);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485222))
                {
                    reference = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(485232))
                {
                    string kind = reader.Value;
                    if (kind == FeatureFlags.atbh(485248))
                    {
                        operand.ValueKind = ceg.ValueTag.DD;
                    }
                    else if (kind == FeatureFlags.atbh(485262))
                    {
                        operand.ValueKind = ceg.ValueTag.UD;
                    }
                    else if (kind == FeatureFlags.atbh(485284))
                    {
                        operand.ValueKind = ceg.ValueTag.UU;
                    }
                    else if (kind == FeatureFlags.atbh(485306))
                    {
                        operand.ValueKind = ceg.ValueTag.DU;
                    }
                }
            }
            if (reference == null)
            {
                reader.MoveToElement();
                reader.Skip();
                return;
            }
            sort.AddSortKeyEntry(operand);
            Geometry3.Extent range = EnumTextMapper.ParseRange(reference);
            int index2;
            int last;
            // The expansion runs along rows when the operand's context sorts by rows and along
            // columns otherwise. For rows 2 to 4 the first operand gets index 2 and copies are
            // added for 3 and 4; a one-row range adds only the first.
            if (operand.Context.SortByRows)
            {
                index2 = range.RowStart;
                last = range.RowEnd;
            }
            else
            {
                index2 = range.ColumnStart;
                last = range.ColumnEnd;
            }
            operand.Index = index2;
            // Each copy starts from the first operand's settings, and only its index changes.
            while (index2 < last)
            {
                index2++;
                Operands.Operand item = new Operands.Operand(sort);
                item.CopyFrom(operand);
                item.Index = index2;
                sort.AddSortKeyEntry(item);
            }
            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Copies case, orientation, range and label attributes onto the sort and returns with the
        /// reader on the element; with no attributes nothing changes.
        /// </summary>
        private static void ReadSortAttributes(XmlTextReader reader, Spreadsheet.Sorting.SortOperation sort)
        {
            if (!reader.HasAttributes)
            {
                return;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == FeatureFlags.atbh(485318))
                {
                    sort.IgnoreCase = EnumTextMapper.IsFlagToken(reader.Value);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485348))
                {
                    sort.SortByRows = EnumTextMapper.IsFlagToken(reader.Value);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485372))
                {
                    sort.SetRange(EnumTextMapper.ParseRange(reader.Value));
                }
                else if (reader.LocalName == FeatureFlags.atbh(485382))
                {
                    sort.label = reader.Value;
                }
            }
            reader.MoveToElement();
        }

        /// <summary>
        /// Reads a range block into the given range object. An unqualified reference attribute is
        /// mandatory and sets the address; children supply filter columns and sort state.
        /// </summary>
        internal static void ReadDataSource(XmlTextReader reader, Spreadsheet2.Range2 range)
        {
            // The empty namespace argument limits the lookup to an unqualified attribute, and its
            // absence throws.
            string name = reader.GetAttribute(FeatureFlags.atbh(485406), "");
            if (name == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(485416));
            }
            range.SetAddressText(name);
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
                else if (reader.LocalName == FeatureFlags.atbh(485472))
                {
                    ReadFilterColumn(reader, range);
                }
                else if (reader.LocalName == FeatureFlags.atbh(485500))
                {
                    // Sort-state children reuse ReadColumnItems on the range's sort operation.
                    ReadColumnItems(reader, range.GetFormat());
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one filter column. The column index defaults to 0, one flag defaults to false and
        /// the button flag to true, and each recognized child builds a ColumnFilter of a specific
        /// kind with its own payload. The variable part keeps only the last filter built, and only
        /// that one is inserted into the range's cell list once the end tag is consumed. An empty
        /// element inserts nothing.
        /// </summary>
        private static void ReadFilterColumn(XmlTextReader reader, Spreadsheet2.Range2 range)
        {
            int index = 0;
            string str = reader.GetAttribute(FeatureFlags.atbh(485522), "");
            if (str != null)
            {
                index = EnumTextMapper.ParseInt(str);
            }
            string str2 = reader.GetAttribute(FeatureFlags.atbh(485536));
            bool flag = false;
            if (str2 != null)
            {
                // Only the exact token sets the flag; any other present value leaves it false.
                flag = str2 == FeatureFlags.atbh(485564);
            }
            str2 = reader.GetAttribute(FeatureFlags.atbh(485570));
            bool showButton = true;
            if (str2 != null)
            {
                // Once the attribute exists, any value other than the token turns the button flag
                // off.
                showButton = str2 == FeatureFlags.atbh(485594);
            }
            Grid.Filters.ColumnFilter part = null;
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
                string localName = reader.LocalName;
                if (localName == FeatureFlags.atbh(485600))
                {
                    // Every recognized child builds a fresh filter with the same index and flags;
                    // only the kind and payload differ.
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 5);
                    string str3 = reader.GetAttribute(FeatureFlags.atbh(485742));
                    string str4 = reader.GetAttribute(FeatureFlags.atbh(485752));
                    string str5 = reader.GetAttribute(FeatureFlags.atbh(485770));
                    string str6 = reader.GetAttribute(FeatureFlags.atbh(485780));
                    bool flag4 = str3 != FeatureFlags.atbh(485802);
                    bool flag5 = str4 == FeatureFlags.atbh(485808);
                    // Fallback when the attribute is absent; any present value replaces it.
                    int documentId = 10;
                    if (str5 != null)
                    {
                        documentId = EnumTextMapper.ParseInt(str5);
                    }
                    Spreadsheet.Sorting2.SortKey localDocument = new Spreadsheet.Sorting2.SortKey(flag4, flag5, documentId);
                    part.SetPayload(localDocument);
                    // A missing or unparsable value is ignored: the exception is discarded and the
                    // payload keeps the state it was constructed with.
                    try
                    {
                        localDocument.SetValue(EnumTextMapper.ParseDouble(str6));
                    }
                    catch
                    {
                    }
                    reader.Skip();
                }
                else if (localName == FeatureFlags.atbh(485614))
                {
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 1);
                    CriteriaLists.CriteriaList pg = new CriteriaLists.CriteriaList();
                    part.SetPayload(pg);
                    ReadCriteria(reader, pg);
                }
                else if (localName == FeatureFlags.atbh(485644))
                {
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 3);
                    ValueFilters.ValueFilterList xf = new ValueFilters.ValueFilterList();
                    part.SetPayload(xf);
                    ReadValueFilters(reader, xf);
                }
                else if (localName == FeatureFlags.atbh(485662))
                {
                    string str7 = reader.GetAttribute(FeatureFlags.atbh(485814));
                    string str8 = reader.GetAttribute(FeatureFlags.atbh(485826));
                    string str9 = reader.GetAttribute(FeatureFlags.atbh(485836));
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 2);
                    DateFilters.DateFilter dhc2 = new DateFilters.DateFilter();
                    part.SetPayload(dhc2);
                    dhc2.SetOperator(EnumTextMapper.ParseCodeName(str7));
                    // Bounds are applied only when IsLocalizedNumber accepts the text, so a
                    // non-numeric bound is dropped without an error.
                    if ((str8 != null) && App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(str8))
                    {
                        dhc2.SetValue(EnumTextMapper.ParseDouble(str8));
                    }
                    if ((str9 != null) && App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(str9))
                    {
                        dhc2.SetSecondValue(EnumTextMapper.ParseDouble(str9));
                    }
                    reader.Skip();
                }
                else if (localName == FeatureFlags.atbh(485692))
                {
                    string str10 = reader.GetAttribute(FeatureFlags.atbh(485852));
                    string str11 = reader.GetAttribute(FeatureFlags.atbh(485874));
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 0);
                    CellStyleRules.CellStyleRule dhd2 = new CellStyleRules.CellStyleRule(part);
                    part.SetPayload(dhd2);
                    // Inverted when the attribute is absent or equals the token; only a different
                    // explicit value turns it off.
                    dhd2.SetInverted((str10 == null) || (str10 == FeatureFlags.atbh(485888)));
                    dhd2.SetRuleIndex(EnumTextMapper.ParseInt(str11));
                    reader.Skip();
                }
                else if (localName == FeatureFlags.atbh(485718))
                {
                    string str12 = reader.GetAttribute(FeatureFlags.atbh(485894));
                    string str13 = reader.GetAttribute(FeatureFlags.atbh(485910));
                    part = new Grid.Filters.ColumnFilter(range.GetCellList(), index, flag, showButton);
                    part.SetKind((Kinds.EntryKind) 4);
                    ScopeSelectors.ScopeSelector dhe2 = new ScopeSelectors.ScopeSelector(part);
                    part.SetPayload(dhe2);
                    if (str13 != null)
                    {
                        dhe2.SetScope(EnumTextMapper.ParseBdjKind(str13));
                    }
                    if (str12 != null)
                    {
                        dhe2.SetCount(EnumTextMapper.ParseInt(str12));
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            // The filter is inserted after the end tag has been consumed, so an exception inside
            // the element leaves the cell list unchanged.
            reader.ReadEndElement();
            if (part != null)
            {
                range.GetCellList().InsertCell(part);
            }
        }

        /// <summary>
        /// Fills a value-filter list with an exclude flag, a label, plain text values and date
        /// specifications built attribute by attribute. A date element is added to the list before
        /// its attributes are parsed, so it appears even when it has none.
        /// </summary>
        private static void ReadValueFilters(XmlTextReader reader, ValueFilters.ValueFilterList filters)
        {
            string str = reader.GetAttribute(FeatureFlags.atbh(485928), "");
            // Only the unqualified attribute is read; when it is absent the comparison fails and
            // exclude is left untouched.
            if (str == FeatureFlags.atbh(485942))
            {
                filters.SetExclude(true);
            }
            filters.label = reader.GetAttribute(FeatureFlags.atbh(485948));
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
                string localName = reader.LocalName;
                if (localName == FeatureFlags.atbh(485976))
                {
                    filters.AddText(reader.GetAttribute(FeatureFlags.atbh(486138)));
                    reader.Skip();
                    continue;
                }
                if (localName == FeatureFlags.atbh(485992))
                {
                    App.Dates.DateSpec clt = new App.Dates.DateSpec();
                    filters.AddFilter(clt);
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            string str2 = reader.LocalName;
                            if (str2 == FeatureFlags.atbh(486022))
                            {
                                clt.Precision(EnumTextMapper.ParsePhaseName(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486058))
                            {
                                clt.Year(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486070))
                            {
                                clt.Month(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486084))
                            {
                                clt.Day(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486094))
                            {
                                clt.Hour(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486106))
                            {
                                clt.Minute(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (str2 == FeatureFlags.atbh(486122))
                            {
                                clt.Second(EnumTextMapper.ParseInt(reader.Value));
                            }
                        }
                        reader.MoveToElement();
                    }
                    reader.Skip();
                    continue;
                }
                reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Fills a criteria list with a match-all flag and one criterion per child, each with an
        /// operation and an operand.
        /// </summary>
        private static void ReadCriteria(XmlTextReader reader, CriteriaLists.CriteriaList criteria)
        {
            string str = reader.GetAttribute(FeatureFlags.atbh(486148), "");
            criteria.SetMatchAll(str == FeatureFlags.atbh(486158));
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
                else if (reader.LocalName == FeatureFlags.atbh(486164))
                {
                    string attribute = reader.GetAttribute(FeatureFlags.atbh(486192));
                    string str3 = reader.GetAttribute(FeatureFlags.atbh(486212));
                    Criteria.Criterion ri = new Criteria.Criterion();
                    criteria.AddCriterion(ri);
                    ri.SetOperation(EnumTextMapper.ParseStatusKind2(attribute));
                    // The operand is stored as a double when IsLocalizedNumber accepts it and as
                    // the raw string otherwise, so "12.5" becomes a number and "abc" stays text.
                    if (App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(str3))
                    {
                        ri.SetOperand(EnumTextMapper.ParseDouble(str3));
                    }
                    else
                    {
                        ri.SetOperand(str3);
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Stores a relationship id in book.mxh, resolves it to a target and records a path made of
        /// a fixed prefix plus the target without its first two characters, so a target "ab/c.xml"
        /// becomes the prefix followed by "/c.xml". A missing id throws after the element has been
        /// skipped.
        /// </summary>
        private void ReadPartReference(XmlTextReader reader)
        {
            this.book.mxh = reader.GetAttribute(FeatureFlags.atbh(486222), this.relationshipNamespace);
            reader.Skip();
            if (this.book.mxh == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(486230));
            }
            string str = this.book.GetRelationshipTarget(this.book.mxh);
            this.sheet.tables.ajei = FeatureFlags.atbh(486286) + str.Substring(2);
        }

        /// <summary>
        /// Stores the relationship-namespace id in book.mxg without resolving it; the element is
        /// skipped before a missing id throws.
        /// </summary>
        private void ReadSheetRelationship(XmlTextReader reader)
        {
            this.book.mxg = reader.GetAttribute(FeatureFlags.atbh(486294), this.relationshipNamespace);
            reader.Skip();
            if (this.book.mxg == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(486302));
            }
        }

        /// <summary>
        /// Applies sheet-level attributes, then reads three kinds of main-namespace children. The
        /// alias is only set from a non-empty value, whereas ajek is assigned even when its
        /// attribute is absent, which stores null.
        /// </summary>
        private void ReadSheetProperties(XmlTextReader reader)
        {
            string str = reader.GetAttribute(FeatureFlags.atbh(486374));
            if ((str != null) && (str.Length > 0))
            {
                this.sheet.SetAlias(str);
            }
            this.sheet.tables.ajek = reader.GetAttribute(FeatureFlags.atbh(486394));
            string str2 = reader.GetAttribute(FeatureFlags.atbh(486416));
            if (str2 != null)
            {
                // When the attribute is present the bit follows an exact comparison with the
                // token; when absent the bit keeps its current value.
                if (str2 == FeatureFlags.atbh(486460))
                {
                    this.sheet.SetBit14(true);
                }
                else
                {
                    this.sheet.SetBit14(false);
                }
            }
            str = reader.GetAttribute(FeatureFlags.atbh(486466));
            if (str != null)
            {
                this.sheet.SetBit13(EnumTextMapper.IsFlagToken(str));
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(486510))
                    {
                        string strVal = reader.GetAttribute(FeatureFlags.atbh(486536));
                        if (strVal != null)
                        {
                            // ResetPageSetup later resets the scale to 100 only when this
                            // uses-scale flag is on, so the effect of this value depends on this
                            // element being read before the page-setup element.
                            this.sheet.ActiveRows().SetUsesScale(strVal == FeatureFlags.atbh(486558));
                        }
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(486564))
                    {
                        // No Skip follows, so ReadColor has to move past the element for the loop
                        // to advance.
                        this.sheet.styles = App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(486584))
                    {
                        this.ReadScrollOptions(reader);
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

        /// <summary>
        /// Can only clear the two scrolling flags: an attribute equal to its token sets the flag
        /// false, and any other value leaves it as it was.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadScrollOptions(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == FeatureFlags.atbh(486606))
                    {
                        if (reader.Value == FeatureFlags.atbh(486634))
                        {
                            this.sheet.ScrollingState().vqy = false;
                        }
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(486640)) && (reader.Value == FeatureFlags.atbh(486668)))
                    {
                        this.sheet.ScrollingState().vqz = false;
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }

        /// <summary>
        /// Converts a value counted in characters into the sheet's default column width. The value
        /// is multiplied by the host character width in pixels, optionally padded by 10 pixels, and
        /// 5 pixels are taken off before converting back to characters. With a character width of
        /// 7, a value of 8 gives 56 pixels, or 66 with padding, and a stored width of (66 - 5) / 7,
        /// about 8.71. Results of 5 pixels or less store width 0 and, if no default column exists
        /// yet, create one with the rounded pixel width.
        /// </summary>
        private void ApplyDefaultRowHeight(double height, bool addPadding)
        {
            // Zero, within a tolerance of 0.0001, stores width 0 at once without touching the
            // default column.
            if (Math.Abs(height - 0.0) < 0.0001)
            {
                this.sheet.SheetData().SetDefaultColumnWidth(0.0);
                return;
            }
            int num = this.registry.Host.Worksheets().GetCharWidth();
            double num2 = height * num;
            if (addPadding)
            {
                num2 += 10.0;
            }
            if (num2 > 5.0)
            {
                this.sheet.SheetData().SetDefaultColumnWidth((num2 - 5.0) / num);
                return;
            }
            this.sheet.SheetData().SetDefaultColumnWidth(0.0);
            pk.ColumnCollection rowHeightInfo = this.sheet.SheetData().GetColumns();
            if (rowHeightInfo.defaultColumn == null)
            {
                // The pixel width is rounded half up, so 4.6 pixels becomes 5.
                rowHeightInfo.EnsureDefaultColumn().SetWidthInPixels((int) (num2 + 0.5));
            }
        }

        /// <summary>
        /// Applies default row and column formatting from unqualified attributes. Afterwards the
        /// default-row-height-unset flag is set to the negation of one boolean attribute; it is
        /// written for every element, so an element without that attribute marks the height as
        /// unset.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadFormatProperties(XmlTextReader reader)
        {
            bool hidden = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == FeatureFlags.atbh(486674))
                        {
                            this.sheet.SheetData().RowHeight(EnumTextMapper.ParseDouble(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(486710))
                        {
                            double col = EnumTextMapper.ParseDouble(reader.Value);
                            // Passed on without padding, and even a zero value is applied.
                            this.ApplyDefaultRowHeight(col, false);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(486744))
                        {
                            double height = EnumTextMapper.ParseDouble(reader.Value);
                            // A zero value here leaves the width unchanged, unlike the unpadded
                            // attribute above.
                            if (height != 0.0)
                            {
                                this.ApplyDefaultRowHeight(height, true);
                            }
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(486772))
                        {
                            // Outline levels are truncated to a byte, so 300 would become 44.
                            this.sheet.SheetData().SetMaxColumnOutlineLevel((byte) EnumTextMapper.ParseInt(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(486806))
                        {
                            this.sheet.SheetData().SetMaxRowOutlineLevel((byte) EnumTextMapper.ParseInt(reader.Value));
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(486840)) && (reader.Value == FeatureFlags.atbh(486864)))
                        {
                            this.sheet.SheetData().SetRowsHiddenByDefault(true);
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(486870)) && (reader.Value == FeatureFlags.atbh(486898)))
                        {
                            hidden = true;
                        }
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
            if (hidden)
            {
                this.sheet.SheetData().SetDefaultRowHeightUnset(false);
            }
            else
            {
                this.sheet.SheetData().SetDefaultRowHeightUnset(true);
            }
        }

        /// <summary>
        /// Stores the drawing relationship id in book.mxf and derives a path in sheet.tables.ajej
        /// from its target. A target beginning with '/' loses three characters and takes one
        /// prefix, any other loses two and takes another: "/ab/c" becomes the first prefix plus
        /// "/c", and "ab/c" the second prefix plus "/c". A missing id throws after the element has
        /// been skipped.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadDrawingReference(XmlTextReader reader)
        {
            this.book.mxf = reader.GetAttribute(FeatureFlags.atbh(486904), this.relationshipNamespace);
            reader.Skip();
            if (this.book.mxf == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(486912));
            }
            string str = this.book.GetRelationshipTarget(this.book.mxf);
            if (str[0] == '/')
            {
                this.sheet.tables.ajej = FeatureFlags.atbh(486974) + str.Substring(3);
            }
            else
            {
                this.sheet.tables.ajej = FeatureFlags.atbh(486982) + str.Substring(2);
            }
        }

        /// <summary>
        /// Reads the hyperlink children of a container; ReadAttributeCode runs on the container's
        /// start tag before its children are entered.
        /// </summary>
        private void ReadHyperlinks(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            EnumTextMapper.ReadAttributeCode(reader);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(486990))
                    {
                        this.ReadHyperlink(reader);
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

        /// <summary>
        /// Creates one hyperlink over the referenced range. An element without attributes throws,
        /// and so does one without a reference. The address combines the relationship target's
        /// location with the element's own location attribute; when neither yields a value the
        /// element is dropped without error. Display text and tooltip are set only when present.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadHyperlink(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(487012));
            }
            string str = null;
            string str2 = null;
            string name = null;
            string str4 = null;
            string str5 = null;
            while (reader.MoveToNextAttribute())
            {
                // Reference, location and display attributes must be unqualified and the id must
                // be in the relationship namespace, but the tooltip attribute is accepted in any
                // namespace.
                if ((reader.LocalName == FeatureFlags.atbh(487066)) && (reader.NamespaceURI == ""))
                {
                    str = reader.Value;
                }
                else if ((reader.LocalName == FeatureFlags.atbh(487076)) && (reader.NamespaceURI == this.relationshipNamespace))
                {
                    str2 = reader.Value;
                }
                else if ((reader.LocalName == FeatureFlags.atbh(487084)) && (reader.NamespaceURI == ""))
                {
                    name = reader.Value;
                }
                else if ((reader.LocalName == FeatureFlags.atbh(487104)) && (reader.NamespaceURI == ""))
                {
                    str4 = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(487122))
                {
                    str5 = reader.Value;
                }
            }
            // The element is consumed before validation, so an exception leaves the reader past
            // it.
            reader.MoveToElement();
            reader.Skip();
            if (str == null)
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(487140));
            }
            Geometry3.Extent ctm = EnumTextMapper.ParseRange(str);
            if (str2 != null)
            {
                // book.mxe maps relationship ids to connection settings; a null map or an id not
                // in it leaves the location as read.
                Hashtable targets = this.book.mxe;
                if ((targets != null) && targets.ContainsKey(str2))
                {
                    App.Data.ConnectionSettings target = (App.Data.ConnectionSettings) targets[str2];
                    if (name == null)
                    {
                        name = target.Location;
                    }
                    else
                    {
                        // With both present, the target location comes first, then a fixed
                        // separator, then the element's own location.
                        name = target.Location + FeatureFlags.atbh(487194) + name;
                    }
                }
            }
            if (name == null)
            {
                return;
            }
            // Range sizes are inclusive: a reference spanning RowStart 1 to RowEnd 3 covers 3
            // rows.
            int linkIndex = this.sheet.PageBreakSource().InsertRange(ctm.RowStart, ctm.ColumnStart, (ctm.RowEnd - ctm.RowStart) + 1, (ctm.ColumnEnd - ctm.ColumnStart) + 1, name);
            Links.HyperlinkModel link = this.sheet.PageBreakSource().GetRangeAt(linkIndex);
            if (str4 != null)
            {
                link.AssignDisplayText(str4);
            }
            if (str5 != null)
            {
                link.SetScreenTip(str5);
            }
        }

        /// <summary>
        /// Reads the style children of a container, appending one entry to the sheet's
        /// PageBreaksList per child. The nested flag is passed through and decides where each of
        /// the two texts of a style is found.
        /// </summary>
        internal void ReadStyles(XmlTextReader reader, bool nested)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            EnumTextMapper.ReadAttributeCode(reader);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(487200))
                {
                    this.ReadStyle(reader, nested);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Appends a new entry to PageBreaksList, resets its flags, applies unqualified attributes,
        /// then reads two texts and extra ranges from its children. In flat mode each text is the
        /// child element's own text; in nested mode it is the text of an inner element. A non-empty
        /// text not starting with '=' gets a fixed prefix, and both texts pass through DecodeName
        /// before UpdateTexts stores them, which happens even when both are null.
        /// </summary>
        private void ReadStyle(XmlTextReader reader, bool nested)
        {
            // AppendNewGroup returns the index of the new entry, which stays in the list even if
            // parsing later throws.
            Spreadsheet8.CellValue style = this.sheet.PageBreaksList().GetAt(this.sheet.PageBreaksList().AppendNewGroup());
            // Baseline values: the attributes below can only switch these flags on, except the
            // editable flag, which can only be switched off.
            style.IsWrapped(false);
            style.IsVisible(false);
            style.IsLocked(false);
            style.Alignment((mt.DataType) 0);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == FeatureFlags.atbh(487232))
                        {
                            style.Format(EnumTextMapper.ParseCalcMode(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487256))
                        {
                            style.DataType(EnumTextMapper.ParseDataType(reader.Value));
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(487268)) && (reader.Value == FeatureFlags.atbh(487292)))
                        {
                            style.IsWrapped(true);
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(487298)) && (reader.Value == FeatureFlags.atbh(487334)))
                        {
                            style.IsVisible(true);
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(487340)) && (reader.Value == FeatureFlags.atbh(487376)))
                        {
                            style.IsLocked(true);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487382))
                        {
                            style.Comment(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487408))
                        {
                            style.Formula(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487424))
                        {
                            style.Caption(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487448))
                        {
                            style.Unit(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487462))
                        {
                            style.Style(EnumTextMapper.ParseElementKind(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487480))
                        {
                            this.AddRanges(reader.Value, style.Ranges());
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(487494))
                        {
                            style.Alignment(EnumTextMapper.ParsePatternType(reader.Value));
                        }
                        else if ((reader.LocalName == FeatureFlags.atbh(487514)) && (reader.Value == FeatureFlags.atbh(487542)))
                        {
                            style.IsEditable(false);
                        }
                    }
                }
                reader.MoveToElement();
            }
            // An empty element returns here without calling UpdateTexts, so the entry keeps its
            // texts from creation.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            string firstText = null;
            string secondText = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Comment)
                {
                    reader.Read();
                    continue;
                }
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(487548))
                {
                    if (!nested)
                    {
                        // ReadElementString returns the text and moves past the end tag. A text
                        // "A1" becomes the prefix plus "A1", while "=A1" is kept as is.
                        firstText = reader.ReadElementString();
                        if (((firstText != null) && (firstText != "")) && (firstText[0] != '='))
                        {
                            firstText = FeatureFlags.atbh(487568) + firstText;
                        }
                    }
                    else
                    {
                        // Nested layout: step into the wrapper and keep the text of the last inner
                        // element with the expected name.
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                reader.Skip();
                            }
                            else if (reader.LocalName == FeatureFlags.atbh(487574))
                            {
                                firstText = reader.ReadElementString();
                                if (((firstText != null) && (firstText != "")) && (firstText[0] != '='))
                                {
                                    firstText = FeatureFlags.atbh(487580) + firstText;
                                }
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        reader.ReadEndElement();
                    }
                }
                else if (reader.LocalName == FeatureFlags.atbh(487586))
                {
                    if (!nested)
                    {
                        secondText = reader.ReadElementString();
                        if (((secondText != null) && (secondText != "")) && (secondText[0] != '='))
                        {
                            secondText = FeatureFlags.atbh(487606) + secondText;
                        }
                    }
                    else
                    {
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                reader.Skip();
                            }
                            else if (reader.LocalName == FeatureFlags.atbh(487612))
                            {
                                secondText = reader.ReadElementString();
                                if (((secondText != null) && (secondText != "")) && (secondText[0] != '='))
                                {
                                    secondText = FeatureFlags.atbh(487618) + secondText;
                                }
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        reader.ReadEndElement();
                    }
                }
                else if (reader.LocalName == FeatureFlags.atbh(487624))
                {
                    string str4 = reader.ReadElementString();
                    if ((str4 != null) && (str4.Length > 0))
                    {
                        // Ranges in this child's text are appended to those already taken from the
                        // attribute.
                        this.AddRanges(str4, style.Ranges());
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // Decoding runs after all children are read, so any prefix added above is decoded
            // together with the text.
            if (firstText != null)
            {
                firstText = EnumTextMapper.DecodeName(firstText);
            }
            if (secondText != null)
            {
                secondText = EnumTextMapper.DecodeName(secondText);
            }
            style.UpdateTexts(firstText, secondText);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Splits on single spaces, trims each part and appends one parsed extent per non-empty
        /// part, so "A1:B2  C3" with a double space yields two extents and an empty string yields
        /// none.
        /// </summary>
        private void AddRanges(string text, ArrayList ranges)
        {
            string[] sourceArray = text.Split(new char[] { ' ' });
            for (int index = 0; index < sourceArray.Length; index++)
            {
                string value = sourceArray[index].Trim();
                if (value.Length > 0)
                {
                    ranges.Add(EnumTextMapper.ParseRange(value));
                }
            }
        }

        /// <summary>
        /// Reads break children into the horizontal collection when rowBreaks is true and the
        /// vertical one otherwise. A break without an id attribute is ignored. With only the id
        /// present a simple break is added; when either of the other two attributes is present, a
        /// range break is added with the missing value defaulted to 0 and the third value capped.
        /// </summary>
        private void ReadPageBreaks(XmlTextReader reader, bool rowBreaks)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            EnumTextMapper.ReadAttributeCode(reader);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(487638))
                    {
                        if (rowBreaks)
                        {
                            int row = -1;
                            int col = -1;
                            int xf = -1;
                            // All three start at -1 so the code can tell which attributes were
                            // present.
                            this.ReadBreakAttributes(reader, ref row, ref col, ref xf);
                            reader.Skip();
                            if (row != -1)
                            {
                                if ((col == -1) && (xf == -1))
                                {
                                    this.sheet.HorizontalPageBreaks().AddBreak(row, 0);
                                }
                                else
                                {
                                    if (col == -1)
                                    {
                                        col = 0;
                                    }
                                    // Row breaks cap the third value at 255: an id of 5 with only
                                    // the third attribute at 300 adds AddRangeBreak(5, 0, 255).
                                    if ((xf == -1) || (xf > 0xff))
                                    {
                                        xf = 0xff;
                                    }
                                    this.sheet.HorizontalPageBreaks().AddRangeBreak(row, col, xf);
                                }
                            }
                        }
                        else
                        {
                            int sCol = -1;
                            int eCol = -1;
                            int xf = -1;
                            this.ReadBreakAttributes(reader, ref sCol, ref eCol, ref xf);
                            reader.Skip();
                            if (sCol != -1)
                            {
                                if ((eCol == -1) && (xf == -1))
                                {
                                    this.sheet.VerticalPageBreaks().AddBreak(0, sCol);
                                }
                                else
                                {
                                    if (eCol == -1)
                                    {
                                        eCol = 0;
                                    }
                                    // Column breaks cap at 65535 instead, and the id is passed as
                                    // the last argument.
                                    if ((xf == -1) || (xf > 0xffff))
                                    {
                                        xf = 0xffff;
                                    }
                                    this.sheet.VerticalPageBreaks().AddRangeBreak(eCol, xf, sCol);
                                }
                            }
                        }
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

        /// <summary>
        /// Copies three unqualified integer attributes into the caller's variables, leaving each
        /// untouched when its attribute is absent, and returns with the reader on the element.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadBreakAttributes(XmlTextReader reader, ref int id, ref int min, ref int max)
        {
            if (!reader.HasAttributes)
            {
                return;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI == "")
                {
                    if (reader.LocalName == FeatureFlags.atbh(487648))
                    {
                        id = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487656))
                    {
                        min = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487666))
                    {
                        max = EnumTextMapper.ParseInt(reader.Value);
                    }
                }
            }
            reader.MoveToElement();
        }

        /// <summary>
        /// Applies four header/footer flag attributes, then splits each of six header or footer
        /// texts into left, center and right sections on the page setup. ResetPageSetup writes the
        /// same four bits, so when both elements appear, the one read later decides them.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadHeaderFooter(XmlTextReader reader)
        {
            App.Printing.PageSetup setup = this.sheet.ActiveRows();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // These attributes only move a bit away from its reset value: bits 1 and 2 can
                    // become true and bits 3 and 4 false.
                    if (reader.LocalName == FeatureFlags.atbh(487676))
                    {
                        if (reader.Value == FeatureFlags.atbh(487712))
                        {
                            setup.SetFlagBit1(true);
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487718))
                    {
                        if (reader.Value == FeatureFlags.atbh(487750))
                        {
                            setup.SetFlagBit2(true);
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487756))
                    {
                        if (reader.Value == FeatureFlags.atbh(487784))
                        {
                            setup.SetFlagBit3(false);
                        }
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(487790)) && (reader.Value == FeatureFlags.atbh(487826)))
                    {
                        setup.SetFlagBit4(false);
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
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(487832))
                    {
                        // A fixed token in the text is replaced before splitting, and sections the
                        // splitter leaves null keep their previous value on the page setup.
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(487854), FeatureFlags.atbh(487862)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetHeaderSection(i, sections[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487868))
                    {
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(487890), FeatureFlags.atbh(487898)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetFooterSection(i, sections[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487904))
                    {
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(487928), FeatureFlags.atbh(487936)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetFirstPageHeaderSection(i, sections[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487942))
                    {
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(487966), FeatureFlags.atbh(487974)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetFirstPageFooterSection(i, sections[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(487980))
                    {
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(488006), FeatureFlags.atbh(488014)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetEvenPageFooterSection(i, sections[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488020))
                    {
                        string[] sections = SplitHeaderFooterSections(reader.ReadElementString().Replace(FeatureFlags.atbh(488046), FeatureFlags.atbh(488054)));
                        for (int i = 0; i < 3; i++)
                        {
                            if (sections[i] != null)
                            {
                                setup.SetEvenPageHeaderSection(i, sections[i]);
                            }
                        }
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

        /// <summary>
        /// Splits text on the section codes &amp;L, &amp;C and &amp;R, in either case, into three
        /// slots: 0 left, 1 center, 2 right. Text before any code goes to the center slot,
        /// '&amp;&amp;' is kept as a literal pair and any other '&amp;' code stays in the text. For
        /// "&amp;LLeft&amp;RRight" the slots are "Left", null and "Right"; for "Page" only the
        /// center slot is set. A repeated code overwrites the earlier text in its slot, and an
        /// empty segment leaves its slot untouched.
        /// </summary>
        private static string[] SplitHeaderFooterSections(string text)
        {
            string[] sections = new string[3];
            int section = 1;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // A lone '&' as the last character is kept as text.
                if (text[i] != '&' || i + 1 >= text.Length)
                {
                    continue;
                }
                int next;
                switch (text[i + 1])
                {
                    case '&':
                        // Step over the escaped pair so its second '&' is not read as the start of
                        // a code.
                        i++;
                        continue;

                    case 'L':
                    case 'l':
                        next = 0;
                        break;

                    case 'C':
                    case 'c':
                        next = 1;
                        break;

                    case 'R':
                    case 'r':
                        next = 2;
                        break;

                    default:
                        continue;
                }
                // Store the text collected since the previous code, then continue after the
                // two-character code.
                if (i - start > 0)
                {
                    sections[section] = text.Substring(start, i - start);
                }
                section = next;
                start = i + 2;
            }
            // The segment after the last code goes to the slot that code selected.
            if (start < text.Length)
            {
                sections[section] = text.Substring(start);
            }
            return sections;
        }

        /// <summary>
        /// Resets the page setup to its defaults and applies the element's attributes; an element
        /// without attributes leaves everything untouched. One attribute goes into book.mxj
        /// whatever its namespace, and the rest must be unqualified. The first page number is
        /// applied after the loop, only when its enabling attribute is true and a value was given,
        /// so attribute order does not matter.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadPageSetup(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.sheet.ActiveRows();
            this.ResetPageSetup(pageSetup);
            bool useFirstPageNumber = false;
            string firstPageNumber = null;
            while (reader.MoveToNextAttribute())
            {
                // Tested before the namespace check, so a qualified attribute with this local name
                // is accepted too.
                if (reader.LocalName == FeatureFlags.atbh(488060))
                {
                    this.book.mxj = reader.Value;
                }
                else if (!(reader.NamespaceURI != ""))
                {
                    if ((reader.LocalName == FeatureFlags.atbh(488068)) && (reader.Value == FeatureFlags.atbh(488098)))
                    {
                        pageSetup.SetPrintGridlines(true);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488104))
                    {
                        pageSetup.SetPrintComments(EnumTextMapper.ParseSortOrder(reader.Value));
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(488132)) && (reader.Value == FeatureFlags.atbh(488146)))
                    {
                        pageSetup.SetPrintDraft(true);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488152))
                    {
                        pageSetup.SetPageOrder(EnumTextMapper.ParseLineStyle(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488168))
                    {
                        useFirstPageNumber = EnumTextMapper.IsFlagToken(reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488208))
                    {
                        firstPageNumber = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488242))
                    {
                        pageSetup.SetFitToPagesTallRaw(EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488268))
                    {
                        pageSetup.SetFitToPagesWideRaw(EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488292))
                    {
                        this.ApplyHorizontalDpi(pageSetup, reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488322))
                    {
                        this.ApplyHorizontalDpi(pageSetup, reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488348))
                    {
                        pageSetup.SetColorMode(EnumTextMapper.ParseToggleKind(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488374))
                    {
                        pageSetup.SetOrientation(EnumTextMapper.ParseYesNo(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488396))
                    {
                        pageSetup.SetPaperSize((cja.PaperSize) EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488418))
                    {
                        int val = EnumTextMapper.ParseInt(reader.Value);
                        // Scales outside 10 to 400 are ignored, leaving the reset value.
                        if ((val >= 10) && (val <= 400))
                        {
                            pageSetup.SetScaleRaw(val);
                        }
                    }
                }
            }
            reader.MoveToElement();
            reader.Skip();
            if (useFirstPageNumber && (firstPageNumber != null))
            {
                // An unparsable first page number is ignored, and the reset value 1 stays.
                try
                {
                    pageSetup.SetFirstPageNumber(EnumTextMapper.ParseInt(firstPageNumber));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Texts longer than five characters are ignored, as are values that fail to parse: "600"
        /// is applied, "1234567" is not.
        /// </summary>
        private void ApplyHorizontalDpi(App.Printing.PageSetup pageSetup, string value)
        {
            if (value.Length <= 5)
            {
                try
                {
                    pageSetup.SetHorizontalDpi(EnumTextMapper.ParseInt(value));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes the baseline page settings: no gridlines or draft, first page number 1 with its
        /// use flag on, 600 dpi, the listed enum values, and flag bits 3 and 4 on, 1 and 2 off. The
        /// scale is reset to 100 only when the setup already reports that it uses a scale.
        /// </summary>
        private void ResetPageSetup(App.Printing.PageSetup pageSetup)
        {
            pageSetup.SetPrintGridlines(false);
            pageSetup.SetPrintComments((qg.FontStyleKind) 1);
            pageSetup.SetPrintDraft(false);
            pageSetup.SetPageOrder((rv.LineStyle) 2);
            pageSetup.SetFirstPageNumber(1);
            pageSetup.SetUseFirstPageNumber(true);
            pageSetup.SetHorizontalDpi(600);
            pageSetup.SetOrientation((cpu.AccessLevel) 0);
            pageSetup.SetPaperSize((cja.PaperSize) 1);
            pageSetup.SetFlagBit3(true);
            pageSetup.SetFlagBit4(true);
            pageSetup.SetFlagBit1(false);
            pageSetup.SetFlagBit2(false);
            if (pageSetup.GetUsesScale())
            {
                pageSetup.SetScale(100);
            }
        }

        /// <summary>
        /// Sets the six margins, in inches, from unqualified attributes; there is no reset here, so
        /// margins without an attribute keep their current values.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadPageMargins(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.sheet.ActiveRows();
            while (reader.MoveToNextAttribute())
            {
                if (!(reader.NamespaceURI != ""))
                {
                    if (reader.LocalName == FeatureFlags.atbh(488432))
                    {
                        pageSetup.SetLeftMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488444))
                    {
                        pageSetup.SetRightMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488458))
                    {
                        pageSetup.SetTopMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488468))
                    {
                        pageSetup.SetBottomMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488484))
                    {
                        pageSetup.SetHeaderMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(488500))
                    {
                        pageSetup.SetFooterMarginInches(EnumTextMapper.ParseDouble(reader.Value));
                    }
                }
            }
            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Clears the four print options, then switches on those whose attribute equals its token;
        /// an element without attributes changes nothing.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadPrintOptions(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.sheet.ActiveRows();
            pageSetup.SetCenterVertically(false);
            pageSetup.SetCenterHorizontally(false);
            pageSetup.SetPrintBlackAndWhite(false);
            pageSetup.SetPrintRowColHeadings(false);
            while (reader.MoveToNextAttribute())
            {
                if (!(reader.NamespaceURI != ""))
                {
                    if ((reader.LocalName == FeatureFlags.atbh(488516)) && (reader.Value == FeatureFlags.atbh(488538)))
                    {
                        pageSetup.SetCenterVertically(true);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(488544)) && (reader.Value == FeatureFlags.atbh(488564)))
                    {
                        pageSetup.SetCenterHorizontally(true);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(488570)) && (reader.Value == FeatureFlags.atbh(488610)))
                    {
                        pageSetup.SetPrintBlackAndWhite(true);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(488616)) && (reader.Value == FeatureFlags.atbh(488652)))
                    {
                        pageSetup.SetPrintRowColHeadings(true);
                    }
                }
            }
            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Adds one merged region per main-namespace child of the expected name, parsed from its
        /// reference attribute. "B2:D4" takes rows and columns from both corners, while a single
        /// address such as "C3" yields a one-cell region; anything after a second colon is ignored.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadMergedCells(XmlTextReader reader)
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
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(488658))
                    {
                        string[] strArray = reader.GetAttribute(FeatureFlags.atbh(488680)).Split(new char[] { ':' });
                        // The element is skipped before its address is parsed, so the reader has
                        // already advanced if parsing throws.
                        reader.Skip();
                        Geometry3.Extent mergedRange = default(Geometry3.Extent);
                        if (strArray.Length > 1)
                        {
                            int firstRow;
                            int firstColumn;
                            int lastRow;
                            int lastColumn;
                            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(strArray[0], out firstRow, out firstColumn);
                            mergedRange.RowStart = firstRow;
                            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(strArray[1], out lastRow, out lastColumn);
                            mergedRange.RowEnd = lastRow;
                            mergedRange.ColumnStart = firstColumn;
                            mergedRange.ColumnEnd = lastColumn;
                        }
                        else
                        {
                            int row;
                            int col;
                            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(strArray[0], out row, out col);
                            mergedRange.RowStart = row;
                            mergedRange.ColumnStart = col;
                            mergedRange.RowEnd = mergedRange.RowStart;
                            mergedRange.ColumnEnd = mergedRange.ColumnStart;
                        }
                        this.sheet.SheetData().MergedRegions().AddRegion(mergedRange);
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

        /// <summary>
        /// Reads the row children of the sheet data block in order, passing each row the index of
        /// the previous one so rows without an explicit number follow on. Any main-namespace child
        /// that is not a row aborts the load with an exception, and other nodes are skipped. kjb is
        /// called on the workbook before each row.
        /// </summary>
        private void ReadSheetData(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            Metadata7.Workbook2 sheetSet = this.sheet.Book().GetWorkbook();
            // Starts at -1 so a first row without an index attribute becomes row 0.
            int rowIndex = -1;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName != FeatureFlags.atbh(488690))
                    {
                        reader.Skip();
                        throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(488700) + reader.LocalName);
                    }
                    sheetSet.kjb();
                    rowIndex = this.ReadRow(reader, rowIndex);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Finds or creates the run for one row, applies its style, layer, height and flags, then
        /// reads its cells. The row index is the 1-based attribute minus one, or previousRow + 1
        /// when absent, and it is returned so the next row can continue from it.
        /// </summary>
        private int ReadRow(XmlTextReader reader, int previousRow)
        {
            int rowIndex = previousRow + 1;
            int styleId = -1;
            double height = -1.0;
            bool customFormat = false;
            bool disabled = false;
            bool disabledRaw = false;
            bool hasHeight = false;
            short layer = -1;
            bool marked = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == FeatureFlags.atbh(488764))
                        {
                            rowIndex = EnumTextMapper.ParseInt(reader.Value) - 1;
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488770))
                        {
                            styleId = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488776))
                        {
                            customFormat = EnumTextMapper.IsFlagToken(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488804))
                        {
                            height = EnumTextMapper.ParseDouble(reader.Value);
                            hasHeight = true;
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488812))
                        {
                            disabled = EnumTextMapper.IsFlagToken(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488840))
                        {
                            disabledRaw = EnumTextMapper.IsFlagToken(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488856))
                        {
                            layer = EnumTextMapper.ParseShort(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(488884))
                        {
                            marked = EnumTextMapper.IsFlagToken(reader.Value);
                        }
                    }
                }
                reader.MoveToElement();
            }
            App.Sequencing.EventList row = this.sheet.SheetData().CellStore().FindOrInsertRun(rowIndex, false, false);
            // A style is applied only when the custom-format flag is also set. The document style
            // id is translated through registry.Tables, and an id without an entry throws with the
            // row index in the message.
            if (styleId != -1 && customFormat)
            {
                object styleIndex = this.registry.Tables[styleId];
                if (styleIndex != null)
                {
                    row.Channel((int) styleIndex);
                    row.SetHasChannel(true);
                }
                else
                {
                    throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(488906) + rowIndex);
                }
            }
            row.SetMarked(marked);
            if (layer != -1)
            {
                row.SetLayerIndex((byte) layer);
            }
            if (hasHeight)
            {
                // Heights are capped at 409.5 and stored in twentieths rounded half up: 15 becomes
                // 300 and 409.5 becomes 8190.
                if (height > 409.5)
                {
                    height = 409.5;
                }
                row.SetDuration((ushort) (height * 20 + 0.5));
                row.SetEnabled(!disabled);
            }
            else if (!disabled)
            {
                row.SetEnabled(true);
            }
            row.SetDisabledRaw(disabledRaw);
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return rowIndex;
            }
            // Starts at -1 so a first cell without a reference lands in column 0.
            int column = -1;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(488968))
                {
                    column = this.ReadCell(reader, row, rowIndex, column);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return rowIndex;
        }

        /// <summary>
        /// Turns the letter part of a cell reference into a zero-based column. Letters are folded
        /// to lower case by setting bit 0x20 and read as base-26 digits with A as 1, '$' is
        /// skipped, and the first other character ends the scan. "AB12" gives 1 * 26 + 2 = 28,
        /// returned as 27, and "$C$5" gives 2. A reference with no letters returns 0.
        /// </summary>
        private static int ColumnIndexFromReference(string cell)
        {
            int num = 0;
            for (int i = 0; i < cell.Length; i++)
            {
                char ch = (char) (cell[i] | ' ');
                if ((ch >= 'a') && (ch <= 'z'))
                {
                    num = (num * 26) + ((ch - 'a') + 1);
                    continue;
                }
                if (ch != '$')
                {
                    break;
                }
            }
            if (num > 0)
            {
                num--;
            }
            return num;
        }

        /// <summary>
        /// Reads one cell into the row and returns its column index, which becomes previousColumn
        /// for the next cell. The column comes from the reference attribute or follows the previous
        /// cell, and a reference that does not move forward throws. Children are handled in
        /// document order, so a formula child must precede the value child for ApplyCellValue to
        /// see the cell as a formula.
        /// </summary>
        private int ReadCell(XmlTextReader reader, App.Sequencing.EventList row, int rowIndex, int previousColumn)
        {
            int styleId = -1;
            string valueType = FeatureFlags.atbh(488974);
            bool hasStyle = false;
            string reference = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Only unqualified single-letter attributes are examined, which lets the
                    // switch test just the first character.
                    if ((reader.NamespaceURI == "") && (reader.LocalName.Length == 1))
                    {
                        switch (reader.LocalName[0])
                        {
                            case 'r':
                                reference = reader.Value;
                                break;

                            case 's':
                                styleId = EnumTextMapper.ParseInt(reader.Value);
                                hasStyle = true;
                                break;

                            case 't':
                                valueType = reader.Value;
                                break;
                        }
                    }
                }
                reader.MoveToElement();
            }
            int column = previousColumn + 1;
            if (reference != null)
            {
                column = ColumnIndexFromReference(reference);
                // Equal or earlier columns are rejected, so two cells for the same column in one
                // row abort the load.
                if (column < (previousColumn + 1))
                {
                    throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(488980));
                }
            }
            // Format index 15 is used when there is no style id or the id has no entry in
            // registry.Tables.
            int xfIndex = 15;
            if (styleId != -1)
            {
                object styleIndex = this.registry.Tables[styleId];
                if (styleIndex != null)
                {
                    xfIndex = (int) styleIndex;
                }
            }
            Evaluation2.Cell cell = null;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                // Empty cells are created only when the host settings allow it and, with
                // style-cache checking on, when the cache has no entry for the id. Then a cell
                // without a style attribute is created with index 15, and a styled one only when
                // its translated index differs from 15.
                if (this.createEmptyCells && (!this.checkStyleCache || (this.registry.Cache[styleId] == null)))
                {
                    if (!hasStyle)
                    {
                        cell = row.FindOrInsertEventIn(this.sheet.SheetData().CellStore(), column, false, false, false, 0);
                        cell.SetStoredStyleIndex(xfIndex);
                    }
                    else if (xfIndex != 15)
                    {
                        cell = row.FindOrInsertEventIn(this.sheet.SheetData().CellStore(), column, false, false, false, 0);
                        cell.SetStoredStyleIndex(xfIndex);
                    }
                }
                return column;
            }
            // Non-empty cells are always created, before any child is read.
            cell = row.FindOrInsertEventIn(this.sheet.SheetData().CellStore(), column, false, false, false, 0);
            cell.SetStoredStyleIndex(xfIndex);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType != XmlNodeType.Element) || !object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(489018))
                {
                    string formulaType = reader.GetAttribute(FeatureFlags.atbh(489024));
                    // Without a type attribute the element text is a plain formula, and an empty
                    // text sets nothing.
                    if (formulaType == null)
                    {
                        string text = reader.ReadElementString();
                        if (text.Length != 0)
                        {
                            cell.SetFormulaRaw(text);
                        }
                        continue;
                    }
                    if (formulaType == FeatureFlags.atbh(489030))
                    {
                        string rangeText = reader.GetAttribute(FeatureFlags.atbh(489044));
                        string formula = reader.ReadElementString();
                        if ((rangeText != null) && (formula != null))
                        {
                            int rows = 0;
                            int columns = 0;
                            GetRangeSize(rangeText, out rows, out columns);
                            // For this formula type the ref attribute gives the block size, so
                            // "B2:D5" gives 4 rows by 3 columns, and the text gets a fixed prefix.
                            cell.FillRangeFormula(FeatureFlags.atbh(489054) + formula, rows, columns);
                        }
                        continue;
                    }
                    // Shared formula: the cell carrying both ref and text builds the bytes and
                    // caches them under its id, and a later cell with only the id copies the
                    // cached bytes. A cell whose id is not yet cached gets no formula.
                    if (formulaType == FeatureFlags.atbh(489060))
                    {
                        string rangeText = reader.GetAttribute(FeatureFlags.atbh(489076));
                        string sharedId = reader.GetAttribute(FeatureFlags.atbh(489086));
                        string formula = reader.ReadElementString();
                        if ((rangeText != null) && (formula != null))
                        {
                            Geometry3.Extent extent = EnumTextMapper.ParseRange(rangeText);
                            byte[] data = cell.BuildArrayFormula(FeatureFlags.atbh(489094) + formula, extent);
                            if (sharedId != null)
                            {
                                this.sharedFormulas[sharedId] = data;
                            }
                        }
                        else if (sharedId != null)
                        {
                            object data = this.sharedFormulas[sharedId];
                            if (data != null)
                            {
                                cell.SetBytes((byte[]) data);
                            }
                        }
                        continue;
                    }
                    if (formulaType == FeatureFlags.atbh(489100))
                    {
                        // For this formula type the range gives the block size, and five boolean
                        // attributes plus two reference texts go to SetArrayFormula; absent
                        // booleans are false.
                        string attribute = reader.GetAttribute(FeatureFlags.atbh(489122));
                        Geometry3.Extent sRef = EnumTextMapper.ParseRange(attribute);
                        bool flag1 = false;
                        string str11 = reader.GetAttribute(FeatureFlags.atbh(489132));
                        if (str11 != null)
                        {
                            flag1 = EnumTextMapper.IsFlagToken(str11);
                        }
                        bool flag2 = false;
                        str11 = reader.GetAttribute(FeatureFlags.atbh(489144));
                        if (str11 != null)
                        {
                            flag2 = EnumTextMapper.IsFlagToken(str11);
                        }
                        bool flag3 = false;
                        str11 = reader.GetAttribute(FeatureFlags.atbh(489156));
                        if (str11 != null)
                        {
                            flag3 = EnumTextMapper.IsFlagToken(str11);
                        }
                        bool flag4 = false;
                        str11 = reader.GetAttribute(FeatureFlags.atbh(489168));
                        if (str11 != null)
                        {
                            flag4 = EnumTextMapper.IsFlagToken(str11);
                        }
                        bool flag5 = false;
                        str11 = reader.GetAttribute(FeatureFlags.atbh(489178));
                        if (str11 != null)
                        {
                            flag5 = EnumTextMapper.IsFlagToken(str11);
                        }
                        string firstText = reader.GetAttribute(FeatureFlags.atbh(489188));
                        string secondText = reader.GetAttribute(FeatureFlags.atbh(489196));
                        cell.SetArrayFormula((sRef.RowEnd - sRef.RowStart) + 1, (sRef.ColumnEnd - sRef.ColumnStart) + 1, flag3, flag4, firstText, secondText, flag1, flag2);
                        cell.GetSharedInfo().SetEnabled(flag5);
                        reader.Skip();
                        continue;
                    }
                    // Any other formula type falls back to storing the element text as a plain
                    // formula.
                    string str9 = reader.ReadElementString();
                    if (str9.Length != 0)
                    {
                        cell.SetFormulaRaw(str9);
                    }
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(489204))
                {
                    // Significant whitespace is enabled only while the value text is read, so
                    // whitespace the document marks as significant reaches ApplyCellValue. None is
                    // restored afterwards, and a significant-whitespace node already positioned on
                    // is skipped.
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                    string innerCode = reader.ReadElementString();
                    if ((innerCode != null) && (innerCode.Length != 0))
                    {
                        this.ApplyCellValue(cell, innerCode, valueType);
                    }
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    if (reader.NodeType == XmlNodeType.SignificantWhitespace)
                    {
                        reader.Skip();
                    }
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(489210))
                {
                    // This child is read through tableReader only when the cell's value type
                    // equals one fixed token and a reader was supplied; the returned entry index
                    // is stored through cellSink, and otherwise the child is skipped.
                    if (valueType == FeatureFlags.atbh(489218) && this.tableReader != null)
                    {
                        int entry = this.tableReader.ReadEntry(reader);
                        this.cellSink.SetSharedString(cell, entry);
                        continue;
                    }
                    reader.Skip();
                    continue;
                }
                reader.Skip();
            }
            reader.ReadEndElement();
            return column;
        }

        /// <summary>
        /// Stores a value text on the cell according to the type from the cell's attribute. Numbers
        /// are parsed, and an infinite result is replaced by a fixed string. The shared-string type
        /// stores the index through the shared-string table and ignores negatives. One text type
        /// sets plain text unless the cell already has a formula, in which case the formula is
        /// kept; another always keeps the formula. The boolean type is true only for one exact
        /// token, and an unknown type stores nothing.
        /// </summary>
        private void ApplyCellValue(Evaluation2.Cell cell, string value, string valueType)
        {
            if (valueType == null)
            {
                return;
            }
            if (valueType == FeatureFlags.atbh(489240))
            {
                double number = EnumTextMapper.ParseDouble(value);
                // When the parsed number is infinite, the cell receives a fixed string instead of
                // the number.
                if (double.IsInfinity(number))
                {
                    cell.SetValueKeepFormula(FeatureFlags.atbh(489280));
                    return;
                }
                cell.SetValueKeepFormula(number);
                return;
            }
            if (valueType == FeatureFlags.atbh(489246))
            {
                int code = EnumTextMapper.ParseInt(value);
                if (code < 0)
                {
                    return;
                }
                this.registry.Host.Worksheets().SharedStringTable.SetSharedString(cell, code);
                return;
            }
            if (valueType == FeatureFlags.atbh(489252))
            {
                if (!cell.IsFormula())
                {
                    cell.SetText(value);
                    return;
                }
                cell.SetValueKeepFormula(value);
                return;
            }
            if (valueType == FeatureFlags.atbh(489262))
            {
                cell.SetValueKeepFormula(value);
                return;
            }
            if (valueType == FeatureFlags.atbh(489268))
            {
                bool flag = value == FeatureFlags.atbh(489274);
                cell.SetValueKeepFormula(flag);
            }
        }

        /// <summary>
        /// Reads column definitions in order, passing the highest column index seen so far into
        /// each ReadColumn call.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadColumns(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            int lastColumn = -1;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(489292))
                    {
                        lastColumn = this.ReadColumn(reader, lastColumn);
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

        /// <summary>
        /// Applies one column definition to every column from min to max, 1-based in the document
        /// and zero-based here. The width is converted from characters by ConvertColumnWidth and
        /// applied only when given; style index, layer, hidden, collapsed and best-fit flags are
        /// written to each column. Returns the larger of previousColumn and the range end, and an
        /// element without attributes returns previousColumn unchanged.
        /// </summary>
        [FlagAttribute(true)]
        private int ReadColumn(XmlTextReader reader, int previousColumn)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return previousColumn;
            }
            int firstColumn = -1;
            int lastColumn = -1;
            int styleId = -1;
            short layer = -1;
            double width = -1.0;
            bool hasWidth = false;
            bool hidden = false;
            bool collapsed = false;
            bool customWidth = false;
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == FeatureFlags.atbh(489302))
                {
                    // A min attribute also sets max, so a definition with only min covers one
                    // column; a max read later in attribute order overrides it.
                    firstColumn = EnumTextMapper.ParseInt(reader.Value) - 1;
                    lastColumn = firstColumn;
                }
                else if (localName == FeatureFlags.atbh(489312))
                {
                    lastColumn = EnumTextMapper.ParseInt(reader.Value) - 1;
                }
                else if (localName == FeatureFlags.atbh(489322))
                {
                    width = EnumTextMapper.ParseDouble(reader.Value);
                    hasWidth = true;
                }
                else if (localName == FeatureFlags.atbh(489336))
                {
                    styleId = EnumTextMapper.ParseInt(reader.Value);
                }
                else if (localName == FeatureFlags.atbh(489350))
                {
                    hidden = EnumTextMapper.IsFlagToken(reader.Value);
                }
                else if (localName == FeatureFlags.atbh(489392))
                {
                    layer = EnumTextMapper.ParseShort(reader.Value);
                }
                else if (localName == FeatureFlags.atbh(489420))
                {
                    collapsed = EnumTextMapper.IsFlagToken(reader.Value);
                }
                else if (localName == FeatureFlags.atbh(489442))
                {
                    customWidth = EnumTextMapper.IsFlagToken(reader.Value);
                }
            }
            reader.MoveToElement();
            reader.Skip();
            pk.ColumnCollection columnWidthInfo = this.sheet.SheetData().GetColumns();
            double colDftWidth = columnWidthInfo.GetStandardWidth();
            // The standard width stands in when no width is given, but it is only written when
            // hasWidth is true, so columns without a width keep theirs.
            double columnWidth = hasWidth ? this.ConvertColumnWidth(width) : colDftWidth;
            int xfIndex = 15;
            if (styleId != -1)
            {
                object styleIndex = this.registry.Tables[styleId];
                if (styleIndex != null)
                {
                    xfIndex = (int) styleIndex;
                }
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                buu.CellFormatBuilder columnWidthProp = null;
                // A range reaching column 16383 or beyond is stored once on the default column,
                // indexed by the first column, and the loop ends after that single pass.
                if (lastColumn >= 16383)
                {
                    columnWidthProp = columnWidthInfo.EnsureDefaultColumn();
                    columnWidthProp.SetIndex(firstColumn);
                }
                else if (firstColumn < previousColumn)
                {
                    columnWidthProp = columnWidthInfo.GetOrCreate(column);
                }
                else
                {
                    columnWidthProp = columnWidthInfo.Find(column);
                }
                if (hasWidth)
                {
                    columnWidthProp.SetWidth(columnWidth);
                }
                columnWidthProp.SetStyleIndex(xfIndex);
                if (layer != -1)
                {
                    columnWidthProp.method_4((byte) layer);
                }
                columnWidthProp.SetHidden(hidden);
                columnWidthProp.SetCollapsed(collapsed);
                columnWidthProp.SetBestFit(customWidth);
                if (lastColumn >= 16383)
                {
                    break;
                }
            }
            if (previousColumn <= lastColumn)
            {
                return lastColumn;
            }
            return previousColumn;
        }

        /// <summary>
        /// Converts a width in characters to the stored width through whole pixels, using the host
        /// character width, padding ratio and cell padding. Widths narrower than one character plus
        /// padding return pixels divided by that sum: with character width 7 and padding 5, a width
        /// of 1 gives 7 / 12, about 0.58. Wider ones subtract ratio / 256 of a character width and
        /// round to two decimals, capped at 255: with ratio 256, 8.43 gives 59 pixels, minus 7 is
        /// 52, 52 * 100 / 7 = 742.86 rounds to 743, returning 7.43.
        /// </summary>
        private double ConvertColumnWidth(double width)
        {
            Runtime2.Workbook2 displayScaleInfo = this.registry.Host.Worksheets();
            // The width in characters becomes whole pixels, rounded half up.
            int num2 = (int) ((width * displayScaleInfo.GetCharWidth()) + 0.5);
            int num3 = displayScaleInfo.GetCharWidth();
            int num4 = displayScaleInfo.GetPaddingRatio();
            int num5 = displayScaleInfo.CellPadding();
            if (num2 < (num3 + num5))
            {
                return (1.0 * num2) / (num3 + num5);
            }
            // Adding 0.5 before the int cast rounds half up to whole hundredths, and dividing by
            // 100 gives two decimals.
            double num6 = ((int) ((((num2 - ((int) (((num3 * num4) / 256.0) + 0.5))) * 100.0) / num3) + 0.5)) / 100.0;
            if (num6 > 255.0)
            {
                num6 = 255.0;
            }
            return num6;
        }

        /// <summary>
        /// Passes each main-namespace view child to ReadSheetView; every view writes to the same
        /// sheet fields, so with several views the later ones overwrite earlier values.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadSheetViews(XmlTextReader reader)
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
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(489460))
                    {
                        this.ReadSheetView(reader);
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

        /// <summary>
        /// Applies view attributes directly to the sheet, then gathers a pane and selections into a
        /// SheetViewState that KeepFor stores on the sheet. An empty view element applies its
        /// attributes but creates no state.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadSheetView(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == FeatureFlags.atbh(489482))
                        {
                            this.sheet.SetBit1(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489512))
                        {
                            this.sheet.SetBit2(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489550))
                        {
                            this.sheet.SetBits9And10(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489576))
                        {
                            this.sheet.SetOrientation(EnumTextMapper.ParseSizeUnitKind(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489588))
                        {
                            this.sheet.SetReferenceSize(EnumTextMapper.ParseInt(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489610))
                        {
                            // Three attributes fill positions 0, 1 and 2 of the sheet's dimensions
                            // array.
                            this.sheet.DimensionsArray()[0] = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489644))
                        {
                            this.sheet.DimensionsArray()[1] = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489696))
                        {
                            this.sheet.DimensionsArray()[2] = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489746))
                        {
                            string topLeftCell = reader.Value;
                            int row = 0;
                            int column = 0;
                            // The top-left address is split into row and column, which go to
                            // SetOffsetX and SetOffsetY respectively.
                            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(topLeftCell, out row, out column);
                            this.sheet.SetOffsetX(row);
                            this.sheet.SetOffsetY(column);
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489772))
                        {
                            this.sheet.SetShowGridlines(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489794))
                        {
                            this.sheet.SetBit4(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489816))
                        {
                            this.sheet.SetBit6(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(489842))
                        {
                            this.sheet.SetBit7(EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName != FeatureFlags.atbh(489882))
                        {
                            if (reader.LocalName == FeatureFlags.atbh(489918))
                            {
                                this.sheet.SetTabColorIndexField(EnumTextMapper.ParseInt(reader.Value));
                            }
                            else if (reader.LocalName == FeatureFlags.atbh(489936))
                            {
                                this.sheet.SetBit0(EnumTextMapper.IsFlagToken(reader.Value));
                            }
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
            aog.SheetViewState attrsInfo = new aog.SheetViewState();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(489964))
                    {
                        // A later pane element replaces an earlier one, and ReadPane returns null
                        // for a pane without attributes.
                        attrsInfo.Pane = this.ReadPane(reader);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(489976))
                    {
                        // Selections without attributes are skipped, and the integer attribute is
                        // parsed only when present.
                        if (reader.HasAttributes)
                        {
                            ats.SheetViewSelection item = new ats.SheetViewSelection();
                            item.arpv = reader.GetAttribute(FeatureFlags.atbh(489998));
                            item.arpx = reader.GetAttribute(FeatureFlags.atbh(490022));
                            item.arpu = reader.GetAttribute(FeatureFlags.atbh(490036));
                            string attribute = reader.GetAttribute(FeatureFlags.atbh(490048));
                            if (attribute != null)
                            {
                                item.arpw = EnumTextMapper.ParseInt(attribute);
                            }
                            attrsInfo.Selections.Add(item);
                        }
                        reader.Skip();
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
            // The state is handed to the sheet only after the end tag is consumed.
            attrsInfo.KeepFor(this.sheet);
        }

        /// <summary>
        /// Builds a pane from unqualified attributes, three kept as text and two parsed as doubles,
        /// and consumes the element; returns null when there are no attributes.
        /// </summary>
        [FlagAttribute(true)]
        private m.SheetViewPane ReadPane(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return null;
            }
            m.SheetViewPane pane = new m.SheetViewPane();
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(490076))
                {
                    pane.arpt = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(490100))
                {
                    pane.arpp = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(490114))
                {
                    pane.arps = reader.Value;
                }
                else if (reader.LocalName == FeatureFlags.atbh(490140))
                {
                    pane.arpq = EnumTextMapper.ParseDouble(reader.Value);
                }
                else if (reader.LocalName == FeatureFlags.atbh(490156))
                {
                    pane.arpr = EnumTextMapper.ParseDouble(reader.Value);
                }
            }
            reader.MoveToElement();
            reader.Skip();
            return pane;
        }

        /// <summary>
        /// Checks that the root is an element with the expected local name in a namespace
        /// AcceptAnyName accepts, atomizes the namespaces in the reader's name table and keeps the
        /// root attributes. The namespace test runs first, so a root in a rejected namespace throws
        /// with the URI in the message even when its name is also wrong.
        /// </summary>
        [FlagAttribute(true)]
        private void ReadRootElement(XmlTextReader reader)
        {
            // Whitespace nodes are dropped for the whole read; only ReadCell changes this, and
            // only while reading a value.
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();
            string namespaceURI = reader.NamespaceURI;
            if (!EnumTextMapper.AcceptAnyName(namespaceURI))
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(490172) + namespaceURI);
            }
            if ((reader.NodeType == XmlNodeType.Element) && !(reader.LocalName != FeatureFlags.atbh(490216)))
            {
                XmlNameTable nameTable = reader.NameTable;
                // XmlTextReader returns NamespaceURI strings from this same name table, so adding
                // the URI here yields the instance that every later ReferenceEquals test compares
                // against.
                this.mainNamespace = nameTable.Add(namespaceURI);
                this.relationshipNamespace = nameTable.Add(FeatureFlags.atbh(490238));
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        // Every root attribute except two fixed names is copied into ajen as a
                        // name/value pair.
                        if (!(reader.Name == FeatureFlags.atbh(490376)) && !(reader.Name == FeatureFlags.atbh(490390)))
                        {
                            this.sheet.tables.ajen.Add(new rm.XmlAttributeEntry(reader.Name, reader.Value));
                        }
                    }
                    reader.MoveToElement();
                }
            }
            else
            {
                throw new Errors2.FormulaException((Codes3.ErrorCode) 6, FeatureFlags.atbh(490408));
            }
        }

        /// <summary>
        /// Reads one group of rules for a set of ranges into a ClipRegion. In flat mode the ranges
        /// come from an attribute and the region is registered with the sheet's chart collection
        /// before its rules are read; in nested mode they come from a child element and the region
        /// is registered only if it already holds items at that point. A group whose rules are all
        /// rejected is removed afterwards, otherwise its items are sorted when NeedsSorting says
        /// so. For one attribute value the region is also linked to matching sessions of a table.
        /// </summary>
        internal void ReadRowGroup(XmlTextReader reader, bool nested)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            Clipping.ClipRegion region = new Clipping.ClipRegion(this.sheet);
            int regionIndex = 0;
            ArrayList list = new ArrayList();
            bool hasItems = false;
            // One attribute value keeps the region unregistered: its ranges are added but
            // AddExistingEntry is not called.
            string attribute = reader.GetAttribute(FeatureFlags.atbh(490466), "");
            if (!nested)
            {
                string str3 = reader.GetAttribute(FeatureFlags.atbh(490480), "");
                if ((str3 != null) && (str3.Length > 0))
                {
                    this.AddRanges(str3, list);
                }
                if (attribute == FeatureFlags.atbh(490494))
                {
                    region.Rects.AddRange(list);
                }
                else
                {
                    region.Rects.AddRange(list);
                    // AddExistingEntry returns the region's position, kept so the region can be
                    // removed again if no rule is accepted.
                    regionIndex = this.sheet.EnsureCharts().AddExistingEntry(region);
                    region.Host = this.sheet.EnsureCharts();
                }
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490500))
                    {
                        bool added = this.ReadRule(reader, region, false);
                        // hasItems becomes true once any rule is accepted; ReadRule returns false
                        // only for a type IsRecognizedFlag rejects.
                        if (!hasItems && added)
                        {
                            hasItems = true;
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
            else
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490516))
                    {
                        bool added = this.ReadRule(reader, region, true);
                        if (!hasItems && added)
                        {
                            hasItems = true;
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490532))
                    {
                        string str4 = reader.ReadElementString();
                        if ((str4 != null) && (str4.Length > 0))
                        {
                            this.AddRanges(str4, list);
                        }
                        if (attribute == FeatureFlags.atbh(490546))
                        {
                            region.Rects.AddRange(list);
                        }
                        else
                        {
                            region.Rects.AddRange(list);
                            // Registration here needs at least one item already read, so in nested
                            // mode the position of the ranges child among the rules matters.
                            if (region.ItemCount() > 0)
                            {
                                regionIndex = this.sheet.EnsureCharts().AddExistingEntry(region);
                                region.Host = this.sheet.EnsureCharts();
                            }
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
            if (!hasItems)
            {
                // A group without an accepted rule is taken out by its index.
                this.sheet.EnsureCharts().RemoveAt(regionIndex);
            }
            else if (this.NeedsSorting(region))
            {
                this.SortItems(region);
            }
            // Linking needs the sheet to hold at least one table. The table is looked up at the
            // first range's top-left cell, or the first table is used when there are no ranges.
            // Each session whose counter equals the first rule's priority gets this region and is
            // marked clipped.
            if ((attribute == FeatureFlags.atbh(490552)) && ((this.sheet.validation != null) && (this.sheet.validation.Count > 0)))
            {
                Designer.ProjectDocument document = null;
                if (list.Count > 0)
                {
                    Geometry3.Extent first = (Geometry3.Extent) list[0];
                    document = this.sheet.validation.FindTableAt(first.RowStart, first.ColumnStart);
                }
                else
                {
                    document = this.sheet.validation.GetItem(0);
                }
                if (document == null)
                {
                    return;
                }
                abh.Binding3 printer = document.GetPrinter();
                if (printer != null)
                {
                    for (int i = 0; i < printer.Count; i++)
                    {
                        App.Sessions.SessionHost item = printer.GetSession(i);
                        if ((region.ItemCount() > 0) && (item.counter == region.GetItem(0).GetStyleIndex()))
                        {
                            item.session = region;
                            item.session.IsClipped = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the items are not already in non-increasing order of style index, which
        /// ReadRule sets from the rule priority. num tracks the smallest value seen so far, and any
        /// later larger value sets the flag. For 5, 4, 4, 1 it returns false; for 3, 1, 2 it
        /// returns true because 2 exceeds 1. Zero or one item never needs sorting.
        /// </summary>
        private bool NeedsSorting(Clipping.ClipRegion region)
        {
            if (region.ItemCount() <= 1)
            {
                return false;
            }
            bool flag = false;
            int num = region.GetItem(0).GetStyleIndex();
            for (int i = 1; i < region.ItemCount(); i++)
            {
                App.Spreadsheet2.CellValue item = region.GetItem(i);
                if (num < item.GetStyleIndex())
                {
                    flag = true;
                }
                else
                {
                    num = item.GetStyleIndex();
                }
            }
            return flag;
        }

        /// <summary>
        /// Copies the items into an array, sorts it with DescendingRankComparer and replaces the
        /// region's item list with the result. Array.Sort is not stable, so items that compare
        /// equal may change their relative order.
        /// </summary>
        private void SortItems(Clipping.ClipRegion region)
        {
            int num = region.ItemCount();
            App.Spreadsheet2.CellValue[] array = new App.Spreadsheet2.CellValue[region.ItemCount()];
            int index = 0;
            while (index < num)
            {
                array[index] = region.GetItem(index);
                index++;
            }
            IComparer comparer = new RankOrdering.DescendingRankComparer();
            Array.Sort(array, comparer);
            region.Items().Clear();
            for (int i = 0; i < num; i++)
            {
                region.Items().Add(array[i]);
            }
        }

        /// <summary>
        /// Reads an extension block entered with Read and stores the text of each id element inside
        /// its inner containers as the item's unique id, the last one winning. It expects a
        /// non-empty element, since Read is called without an IsEmptyElement check.
        /// </summary>
        private void ReadItemIds(XmlTextReader reader, App.Spreadsheet2.CellValue item)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(490558))
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Skip();
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(490568))
                        {
                            item.SetUniqueId(reader.ReadElementString());
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one rule into the region and returns true, or returns false without changes when
        /// IsRecognizedFlag rejects the type attribute. Attributes are collected first, children
        /// add items and their payloads, and then an item is added or completed from the collected
        /// attributes depending on the kind. Priority, enabled state and style are applied to the
        /// item at index, and the region owner's scroll position is raised to the highest priority
        /// seen.
        /// </summary>
        private bool ReadRule(XmlTextReader reader, Clipping.ClipRegion region, bool existing)
        {
            string kindText = null;
            mt.DataType dataType = (mt.DataType) 6;
            bool enabled = false;
            string[] formulas = new string[2];
            int styleIndex = -1;
            int priority = 0;
            string valueText = null;
            string chartKind = null;
            string rankText = null;
            string bottomText = null;
            string percentText = null;
            string showValueText = null;
            string reverseText = null;
            string formatText = null;
            string uniqueId = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName = reader.LocalName;
                    if (localName == FeatureFlags.atbh(490576))
                    {
                        priority = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (localName == FeatureFlags.atbh(490596))
                    {
                        kindText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490608))
                    {
                        styleIndex = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (localName == FeatureFlags.atbh(490622))
                    {
                        // The operator is read only if the type attribute came earlier in
                        // attribute order; otherwise dataType keeps its default of 6.
                        if ((kindText == FeatureFlags.atbh(490828)) || (kindText == FeatureFlags.atbh(490844)))
                        {
                            dataType = EnumTextMapper.ParsePatternType(reader.Value);
                        }
                    }
                    else if (localName == FeatureFlags.atbh(490642))
                    {
                        // Presence alone enables the rule; the attribute's value is not examined.
                        enabled = true;
                    }
                    else if (localName == FeatureFlags.atbh(490666))
                    {
                        valueText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490678))
                    {
                        rankText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490690))
                    {
                        chartKind = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490714))
                    {
                        bottomText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490732))
                    {
                        percentText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490748))
                    {
                        showValueText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490776))
                    {
                        reverseText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490804))
                    {
                        formatText = reader.Value;
                    }
                    else if (localName == FeatureFlags.atbh(490820))
                    {
                        uniqueId = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (!EnumTextMapper.IsRecognizedFlag(kindText))
            {
                reader.Skip();
                return false;
            }
            aem.ItemKind itemKind = EnumTextMapper.ParseBlockKind(kindText);
            int index = 0;
            cfn.EntryList2 entries = null;
            App.Charting.Styles.SeriesFormat seriesFormat = null;
            awh.BarSettings barSettings = null;
            Formatting3.CellStyle style = null;
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                int formulaCount = 0;
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (((reader.LocalName == FeatureFlags.atbh(490868)) || (reader.LocalName == FeatureFlags.atbh(490886))) && (formulaCount < 2))
                    {
                        // At most two formula children are kept, each with a fixed prefix; a third
                        // is skipped.
                        formulas[formulaCount++] = FeatureFlags.atbh(490892) + reader.ReadElementString();
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490898))
                    {
                        // Payload children add the item themselves and leave index on it, which
                        // the code after the loop uses for kinds 2, 3 and 4.
                        index = region.AddItemOfKind(itemKind);
                        App.Spreadsheet2.CellValue item = region.GetItem(index);
                        entries = this.ReadEntryList(reader, item);
                        item.SetValidations(entries);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490916))
                    {
                        index = region.AddItemOfKind(itemKind);
                        App.Spreadsheet2.CellValue item = region.GetItem(index);
                        seriesFormat = this.ReadSeriesFormat(reader, item);
                        if (seriesFormat != null)
                        {
                            item.SetDataBinding(seriesFormat);
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490940))
                    {
                        if (!existing)
                        {
                            index = region.AddItemOfKind(itemKind);
                            App.Spreadsheet2.CellValue item = region.GetItem(index);
                            barSettings = this.ReadBarSettings(reader, item, existing);
                            item.SetChartData(barSettings);
                        }
                        else
                        {
                            // Nested rules refer to an item from an earlier read by unique id: all
                            // registered regions are searched, the first match receives the
                            // settings, and with no match the child is skipped.
                            App.Spreadsheet2.CellValue match = null;
                            int count = this.sheet.EnsureCharts().Count;
                            for (int i = 0; i < count; i++)
                            {
                                Clipping.ClipRegion candidates = this.sheet.EnsureCharts().GetEntry(i);
                                for (int k = 0; k < candidates.ItemCount(); k++)
                                {
                                    App.Spreadsheet2.CellValue candidate = candidates.GetItem(k);
                                    if (candidate.GetUniqueId() == uniqueId)
                                    {
                                        match = candidate;
                                        break;
                                    }
                                }
                                if (match != null)
                                {
                                    break;
                                }
                            }
                            if (match != null)
                            {
                                barSettings = this.ReadBarSettings(reader, match, existing);
                                match.SetChartData(barSettings);
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(490958))
                    {
                        // Formatting is read with a SheetReader built from book.mxn and converted
                        // by ApplyFormatting; it is used only when the style attribute does not
                        // name a valid differential format.
                        App.Spreadsheet.Xml.SheetReader formatReader = new App.Spreadsheet.Xml.SheetReader(this.book.mxn);
                        hm.CellFormat format = formatReader.ReadCellFormat(reader);
                        style = new Formatting3.CellStyle(this.sheet.Book());
                        ApplyFormatting(style, format);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(490968)) && !existing)
                    {
                        App.Spreadsheet2.CellValue item = region.GetItem(index);
                        if (item.GetRuleKind() == (aem.ItemKind) 3)
                        {
                            this.ReadItemIds(reader, item);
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
            else
            {
                reader.Skip();
            }
            // Kinds 0 and 1 are added here with the operator and both formulas; kinds 2, 3 and 4
            // rely on the item added while reading children; every other kind is added here and
            // filled from the collected attributes.
            if ((itemKind == (aem.ItemKind) 0) || (itemKind == (aem.ItemKind) 1))
            {
                index = region.AddItem(itemKind, dataType, formulas[0], formulas[1]);
            }
            else if ((itemKind != (aem.ItemKind) 4) && (itemKind != (aem.ItemKind) 3) && (itemKind != (aem.ItemKind) 2))
            {
                index = region.AddItemOfKind(itemKind);
                App.Spreadsheet2.CellValue rule = region.GetItem(index);
                if (itemKind == (aem.ItemKind) 5)
                {
                    if (rankText != null)
                    {
                        rule.GetArrayFormula().SetRank(EnumTextMapper.ParseInt(rankText));
                    }
                    if (percentText == FeatureFlags.atbh(490984))
                    {
                        rule.GetArrayFormula().SetPercent(true);
                    }
                    if (bottomText == FeatureFlags.atbh(490990))
                    {
                        rule.GetArrayFormula().SetBottom(true);
                    }
                }
                else if (itemKind == (aem.ItemKind) 17)
                {
                    if (showValueText == FeatureFlags.atbh(490996))
                    {
                        rule.GetCellFormat().SetEnabled(false);
                    }
                    if (reverseText == FeatureFlags.atbh(491002))
                    {
                        rule.GetCellFormat().SetLocked(true);
                    }
                    if (formatText != null)
                    {
                        rule.GetCellFormat().SetLevel(EnumTextMapper.ParseInt(formatText));
                    }
                }
                if (valueText != null)
                {
                    rule.AssignValueText(valueText);
                }
                if (chartKind != null)
                {
                    rule.SetChartKind(EnumTextMapper.ParseTgKind(chartKind));
                }
                if (formulas[0] != null)
                {
                    rule.SetFormulaText(formulas[0]);
                }
                if (formulas[1] != null)
                {
                    rule.SetValueText(formulas[1]);
                }
            }
            if (region.ItemCount() > 0)
            {
                region.GetItem(index).SetIsEnabled(enabled);
                // The priority is narrowed to short when stored as the style index that
                // NeedsSorting and the session linking compare.
                region.GetItem(index).SetStyleIndex((short) priority);
                // A style index within the book's differential formats wins, and that format is
                // copied into a new CellStyle. Otherwise a style read from a child is attached;
                // with neither, no style is set here.
                if ((styleIndex != -1) && (styleIndex < this.sheet.Book().GetDifferentialFormats().Count))
                {
                    region.GetItem(index).SetRevision(styleIndex);
                    region.GetItem(index).SetTokens(new Formatting3.CellStyle(this.sheet.Book()));
                    region.GetItem(index).GetTokens().CopyFrom(this.sheet.Book().GetDifferentialFormats().GetStyle(styleIndex));
                }
                else if (style != null)
                {
                    region.GetItem(index).SetTokens(style);
                }
            }
            // Keeps the highest priority on the region's owner.
            if (priority > region.Owner.ScrollPosition())
            {
                region.Owner.SetScrollPosition(priority);
            }
            return true;
        }

        /// <summary>
        /// Sets an icon's kind and index from two attributes and skips the element; Convert.ToInt32
        /// maps a missing index to 0 and throws on non-numeric text.
        /// </summary>
        private void ReadThresholdValue(XmlTextReader reader, dw.ConditionalFormatIcon threshold)
        {
            string attribute = reader.GetAttribute(FeatureFlags.atbh(491008));
            string str2 = reader.GetAttribute(FeatureFlags.atbh(491026));
            threshold.SetKind(EnumTextMapper.ParseBdjKind(attribute));
            threshold.SetIconIndex(Convert.ToInt32(str2));
            reader.Skip();
        }

        /// <summary>
        /// Builds one value entry for a rule item. Enabled is cleared only by one exact token. When
        /// the element uses one fixed prefix, four formula kinds may take their kind from another
        /// attribute and skip the element, while other kinds read their text from a child; without
        /// that prefix the text comes from an attribute.
        /// </summary>
        private App.Charting.Data.CellData ReadCellData(XmlTextReader reader, App.Spreadsheet2.CellValue item)
        {
            App.Charting.Data.CellData data = new App.Charting.Data.CellData(item);
            string strVal = reader.GetAttribute(FeatureFlags.atbh(491042));
            if (strVal == FeatureFlags.atbh(491052))
            {
                data.SetEnabled(false);
            }
            string str2 = reader.GetAttribute(FeatureFlags.atbh(491058));
            data.SetKind(EnumTextMapper.ParseBtfKind(str2));
            // The prefix is compared, not the namespace, so an element in the same namespace under
            // a different prefix takes the attribute path.
            if (reader.Prefix == FeatureFlags.atbh(491070))
            {
                if ((data.GetKind() == btf.BtfKind.EXTFORMULE) || (data.GetKind() == btf.BtfKind.DATABASEFORMULE) || (data.GetKind() == btf.BtfKind.DRVFORMULE) || (data.GetKind() == btf.BtfKind.ALGFORMULE))
                {
                    if (reader.GetAttribute(FeatureFlags.atbh(491086)) != null)
                    {
                        data.SetKind(EnumTextMapper.ParseBtfKind(reader.GetAttribute(FeatureFlags.atbh(491098))));
                    }
                    reader.Skip();
                    return data;
                }
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == FeatureFlags.atbh(491080))
                        {
                            data.SetText(reader.ReadElementString());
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
                return data;
            }
            if (reader.GetAttribute(FeatureFlags.atbh(491110)) != null)
            {
                data.SetText(reader.GetAttribute(FeatureFlags.atbh(491120)));
            }
            reader.Skip();
            return data;
        }

        /// <summary>
        /// Builds a rule item's entry list: kind, show-value and reversed flags from attributes,
        /// then value entries and custom icons from children. Icons are assigned by position, so
        /// the nth icon child configures GetIcon(n).
        /// </summary>
        private cfn.EntryList2 ReadEntryList(XmlTextReader reader, App.Spreadsheet2.CellValue item)
        {
            cfn.EntryList2 filterCriteria = new cfn.EntryList2(item);
            string filterId = reader.GetAttribute(FeatureFlags.atbh(491130));
            string isMultiSel = reader.GetAttribute(FeatureFlags.atbh(491148));
            string dynamicFlag = reader.GetAttribute(FeatureFlags.atbh(491170));
            if (filterId != null)
            {
                filterCriteria.SetKind(EnumTextMapper.ParseBdjKind(filterId));
            }
            if (isMultiSel == FeatureFlags.atbh(491188))
            {
                filterCriteria.SetShowValue(false);
            }
            if (dynamicFlag == FeatureFlags.atbh(491194))
            {
                filterCriteria.SetReversed(true);
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return filterCriteria;
            }
            int index = 0;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(491200))
                {
                    App.Charting.Data.CellData cellData = this.ReadCellData(reader, item);
                    filterCriteria.GetEntries().Add(cellData);
                }
                else if (reader.LocalName == FeatureFlags.atbh(491212))
                {
                    dw.ConditionalFormatIcon threshold = filterCriteria.GetCustomIcons().GetIcon(index);
                    this.ReadThresholdValue(reader, threshold);
                    index++;
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return filterCriteria;
        }

        /// <summary>
        /// Reads value entries and colors and turns them into a two- or three-point format: with
        /// two entries, colors 0 and 1 become low and high; with three, colors 0 to 2 become low,
        /// mid and high. Any other entry count, or an empty element, returns null and the caller
        /// attaches nothing. Colors are matched to entries by position.
        /// </summary>
        private App.Charting.Styles.SeriesFormat ReadSeriesFormat(XmlTextReader reader, App.Spreadsheet2.CellValue item)
        {
            App.Charting.Styles.SeriesFormat result = new App.Charting.Styles.SeriesFormat(this.sheet.Book().GetWorkbook(), item);
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return null;
            }
            ti.ThresholdList cells = new ti.ThresholdList(item);
            ArrayList colors = new ArrayList(3);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
                {
                    if (reader.LocalName == FeatureFlags.atbh(491228))
                    {
                        App.Charting.Data.CellData cellData = this.ReadCellData(reader, item);
                        cells.Add(cellData);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(491240))
                    {
                        Fills.ColorChoice color = App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry);
                        colors.Add(color);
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
            if (cells.Count == 2)
            {
                result.primaryCell = cells.GetItem(0);
                result.sourceCell = cells.GetItem(1);
                result.SetLowStore((Fills.ColorChoice) colors[0]);
                result.SetHighStore((Fills.ColorChoice) colors[1]);
                return result;
            }
            if (cells.Count == 3)
            {
                result.primaryCell = cells.GetItem(0);
                result.affa = cells.GetItem(1);
                result.sourceCell = cells.GetItem(2);
                result.SetLowStore((Fills.ColorChoice) colors[0]);
                result.SetMidStore((Fills.ColorChoice) colors[1]);
                result.SetHighStore((Fills.ColorChoice) colors[2]);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Fills bar settings, new ones or those already on the item when existing is true. Most
        /// options are decided by whether an attribute is present, not by its value; direction,
        /// axis position and lengths are parsed when present. Children provide value entries and
        /// colors.
        /// </summary>
        private awh.BarSettings ReadBarSettings(XmlTextReader reader, App.Spreadsheet2.CellValue item, bool existing)
        {
            awh.BarSettings dxf = null;
            if (!existing)
            {
                dxf = new awh.BarSettings(this.sheet.Book().GetWorkbook(), item);
            }
            else
            {
                dxf = item.GetChartData();
            }
            string num = reader.GetAttribute(FeatureFlags.atbh(491254));
            string num2 = reader.GetAttribute(FeatureFlags.atbh(491274));
            string num3 = reader.GetAttribute(FeatureFlags.atbh(491290));
            string num4 = reader.GetAttribute(FeatureFlags.atbh(491312));
            string num5 = reader.GetAttribute(FeatureFlags.atbh(491376));
            string num6 = reader.GetAttribute(FeatureFlags.atbh(491452));
            string num7 = reader.GetAttribute(FeatureFlags.atbh(491480));
            string num8 = reader.GetAttribute(FeatureFlags.atbh(491502));
            string num9 = reader.GetAttribute(FeatureFlags.atbh(491524));
            // Presence only: any value of this attribute gives Open, and absence gives Close.
            if (num == null)
            {
                dxf.SetGradient(bnc.DataBarGradient.Close);
            }
            else
            {
                dxf.SetGradient(bnc.DataBarGradient.Open);
            }
            if (num2 != null)
            {
                dxf.GetBorder().SetMode(zx.DataBarBorderMode.Close);
            }
            else
            {
                dxf.GetBorder().SetMode(zx.DataBarBorderMode.Open);
            }
            if (num3 != null)
            {
                dxf.SetDirection(EnumTextMapper.ParseJfKind(num3));
            }
            if (num6 != null)
            {
                dxf.SetAxisPosition(EnumTextMapper.ParseAxvKind(num6));
            }
            if (num4 != null)
            {
                dxf.GetNegativeFormat().SetFillMode(bno.NegativeBarColorMode.Close);
            }
            else
            {
                dxf.GetNegativeFormat().SetFillMode(bno.NegativeBarColorMode.Open);
            }
            // This pairing runs the other way from the fill mode above: presence gives Open.
            if (num5 != null)
            {
                dxf.GetNegativeFormat().SetBorderMode(bno.NegativeBarColorMode.Open);
            }
            else
            {
                dxf.GetNegativeFormat().SetBorderMode(bno.NegativeBarColorMode.Close);
            }
            if (num7 != null)
            {
                dxf.SetMinLength(EnumTextMapper.ParseInt(num7));
            }
            if (num8 != null)
            {
                dxf.SetMaxLength(EnumTextMapper.ParseInt(num8));
            }
            if (num9 == FeatureFlags.atbh(491546))
            {
                dxf.SetValueShown(false);
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return dxf;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(491552))
                {
                    App.Charting.Data.CellData filterObj = this.ReadCellData(reader, item);
                    // Kind 7 always takes the first slot, replacing what was there. Otherwise the
                    // first entry goes to klp and later ones to klq, the last overwriting; with
                    // existing settings klp may already be filled, so new entries go to klq.
                    if (filterObj.GetKind() == (btf.BtfKind) 7)
                    {
                        dxf.klp = null;
                    }
                    if (dxf.klp == null)
                    {
                        dxf.klp = filterObj;
                    }
                    else
                    {
                        dxf.klq = filterObj;
                    }
                }
                else if (reader.LocalName == FeatureFlags.atbh(491564))
                {
                    dxf.SetFillColor(App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry));
                }
                else if (reader.LocalName == FeatureFlags.atbh(491578))
                {
                    dxf.GetNegativeFormat().SetFillColor(App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry));
                }
                else if (reader.LocalName == FeatureFlags.atbh(491620))
                {
                    dxf.GetNegativeFormat().SetBorderColor(App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry));
                }
                else if (reader.LocalName == FeatureFlags.atbh(491658))
                {
                    dxf.SetAxisColor(App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry));
                }
                else if (reader.LocalName == FeatureFlags.atbh(491680))
                {
                    dxf.GetBorder().SetColor(App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.registry));
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return dxf;
        }

        /// <summary>
        /// Copies each part the parsed format carries onto the style and leaves the rest unchanged.
        /// Within the arml part, akhh takes precedence over akhg. A number format id is applied
        /// only when positive and its text only when non-empty, so both may be set.
        /// </summary>
        internal static void ApplyFormatting(Formatting3.CellStyle style, hm.CellFormat format)
        {
            if (format.arml != null)
            {
                if (format.arml.akhh != null)
                {
                    Lighting.LightSettings.ApplyLighting(format.arml.akhh, style);
                }
                else if (format.arml.akhg != null)
                {
                    format.arml.akhg.ApplyTo(style);
                }
            }
            if (format.armk != null)
            {
                format.armk.ApplyTo(style);
            }
            if (format.armm != null)
            {
                format.armm.ApplyTo(style);
            }
            if (format.armn != null)
            {
                Network.Text.TextPacket pattern = format.armn;
                if (pattern.Id() > 0)
                {
                    style.SetNumberFormatIndex(pattern.Id());
                }
                if ((pattern.Text() != null) && (pattern.Text().Length > 0))
                {
                    style.SetNumberFormat(pattern.Text());
                }
            }
            if (format.armo != null)
            {
                format.armo.WriteTo(style, true);
            }
            if (format.armp != null)
            {
                format.armp.WriteTo(style);
            }
        }

        /// <summary>
        /// Returns the row and column counts of a range reference, inclusive at both ends. Without
        /// a colon the range is one cell; "B2:D5" gives 4 rows and 3 columns.
        /// </summary>
        private static void GetRangeSize(string range, out int rows, out int columns)
        {
            int index = 0;
            while (index < range.Length)
            {
                if (range[index] == ':')
                {
                    break;
                }
                index++;
            }
            if (index == range.Length)
            {
                rows = 1;
                columns = 1;
                return;
            }
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(range.Substring(0, index), out firstRow, out firstColumn);
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(range.Substring(index + 1), out lastRow, out lastColumn);
            rows = (lastRow - firstRow) + 1;
            columns = (lastColumn - firstColumn) + 1;
        }
    }
}
