/*
 * Reads the external-link part of a spreadsheet package from an XmlTextReader and turns each
 * recognized child of the root into a LinkTarget added to the host workbook's external-link list.
 * ReadDocument checks the root through PrepareRead, then hands each child to the external-book,
 * OLE or DDE reader, and skips every other element. Each link reader also appends spans to the
 * workbook's external-sheet list, using the index that Add returned. External-book links carry
 * sheet names, defined names and cached cell values. The cell values flow down through
 * ReadSheetDataSet, ReadSheetData, ReadRow and ReadCell into RowSet and Record2 objects owned by
 * the link, while OLE and DDE links carry NameEntry items built by ReadLinkItem.
 */
using System.Collections;
using System.Xml;
using App.Data;
using App.Protocol;
using App.Spreadsheet3;
using Config2;
using Errors2;
using btw;
using bvo;
using Conversion;
using Converters2;
using cph;
using Runtime3;
using Codes3;
using id;
using Links2;
using Storage.Records;
using Timelines;
using Markup2;
using XmlTools;

namespace bbt
{
    internal class WorkbookXmlReader
    {
        /// <summary>
        /// Gives access to the host workbook; every link reader appends to its external-link and
        /// external-sheet lists through this.
        /// </summary>
        private HeaderRegistry m_registry;
        /// <summary>
        /// Connection settings looked up by the key attribute of OLE and external-book elements;
        /// when null, no link path is resolved.
        /// </summary>
        private Hashtable m_connections;
        /// <summary>
        /// Set in PrepareRead to the instance that the reader's own name table holds for this
        /// namespace string.
        /// </summary>
        private string m_relationshipNamespace;

        internal WorkbookXmlReader(HeaderRegistry registry, Hashtable connections)
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            m_registry = registry;
            m_connections = connections;
        }

        /// <summary>
        /// The reader must start before the document root; PrepareRead moves it there and throws
        /// when the root has another name. An empty root yields no links. The loop stops at the
        /// root's end element and leaves the reader on it.
        /// </summary>
        internal void ReadDocument(XmlTextReader reader)
        {
            PrepareRead(reader);
            if (reader.IsEmptyElement)
                return;
            reader.Read(); // skip xml start
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Comments, processing instructions and other non-element nodes are skipped so
                // only elements are dispatched; unrecognized elements are skipped whole, with
                // their subtrees.
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559268))
                    ReadExternalBook(reader);
                else if (reader.LocalName == FeatureFlags.atbh(559296))
                    ReadOleLink(reader);
                else if (reader.LocalName == FeatureFlags.atbh(559314))
                    ReadDdeLink(reader);
                else
                    reader.Skip();
            }
        }

        /// <summary>
        /// The link is registered only after its items and path are filled in, so Add receives a
        /// complete link. The index it returns feeds the AppendSpan call that follows.
        /// </summary>
        [Flag(true)]
        private void ReadOleLink(XmlTextReader reader)
        {
            // Both attributes are read while the reader is still on the element, before Read or
            // Skip moves past it.
            string id = reader.GetAttribute(FeatureFlags.atbh(559332));
            string path = null;
            string key = reader.GetAttribute(FeatureFlags.atbh(559348));
            // The path comes from the connection table, not from the element; with no key
            // attribute or no table it stays null.
            if (key != null && m_connections != null)
            {
                ConnectionSettings settings = HeaderWriter.FindEntry(m_connections, key);
                path = NormalizePath(settings.Location);
            }
            LinkTarget link = new LinkTarget(NameScope.Ole);
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName == FeatureFlags.atbh(559360) && !reader.IsEmptyElement)
                        ReadOleItems(reader, link);
                    else
                        reader.Skip();
                }
            }
            else
                reader.Skip();
            // A link without an id or a resolved path is still added below, only without a joined
            // path.
            if (id != null && path != null)
                link.JoinPathStrippingPrefix(id, path);
            int index = m_registry.Host.Worksheets().ExternalLinks().Add(link);
            // The index is cast to ushort, and the span uses the fixed value 65534 for both sheet
            // arguments, unlike external books, which pass sheet positions.
            m_registry.Host.Worksheets().ExternalSheets().AppendSpan((ushort)index, 65534, 65534);
        }

        /// <summary>
        /// Fills link.Items in place and returns that same list. Item elements may appear directly,
        /// or two levels deep inside a container whose children are walked with
        /// XmlHelper.WrapReader. Items that ReadLinkItem returns as null are not added. The caller
        /// only passes non-empty elements, because Read enters the children at once and
        /// ReadEndElement consumes the closing tag.
        /// </summary>
        [Flag(true)]
        private ArrayList ReadOleItems(XmlTextReader reader, LinkTarget link)
        {
            ArrayList items = link.Items;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(559380))
                {
                    NameEntry item = ReadLinkItem(reader, link);
                    if (item != null)
                        items.Add(item);
                    continue;
                }
                // Any element that is neither a direct item nor the container is skipped with its
                // subtree.
                if (reader.LocalName != FeatureFlags.atbh(559398))
                {
                    reader.Skip();
                    continue;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName == FeatureFlags.atbh(559434))
                    {
                        reader.Read();
                        while (XmlHelper.WrapReader(reader))
                        {
                            if (reader.LocalName == FeatureFlags.atbh(559454))
                            {
                                NameEntry item = ReadLinkItem(reader, link);
                                if (item != null)
                                    items.Add(item);
                            }
                            else
                                reader.Skip();
                        }
                    }
                    else
                        reader.Skip();
                }
            }
            reader.ReadEndElement();
            return items;
        }

        /// <summary>
        /// Returns null for null input; otherwise replaces every occurrence of one fixed substring
        /// with another before a connection location becomes a link path.
        /// </summary>
        private string NormalizePath(string path)
        {
            if (path == null)
                return null;
            return path.Replace(FeatureFlags.atbh(559472), FeatureFlags.atbh(559482));
        }

        [Flag(true)]
        private void ReadDdeLink(XmlTextReader reader)
        {
            // Service and topic are joined into the link path only when both attributes are
            // present.
            string service = reader.GetAttribute(FeatureFlags.atbh(559488));
            string topic = reader.GetAttribute(FeatureFlags.atbh(559512));
            LinkTarget link = new LinkTarget(NameScope.Dde);
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName == FeatureFlags.atbh(559532) && !reader.IsEmptyElement)
                        ReadDdeItems(reader, link);
                    else
                        reader.Skip();
                }
            }
            else
                reader.Skip();
            if (service != null && topic != null)
                link.JoinPathParts(service, topic);
            // As with OLE links, the link is added only after its items are read, and its span
            // uses 65534 for both sheet arguments.
            int index = m_registry.Host.Worksheets().ExternalLinks().Add(link);
            m_registry.Host.Worksheets().ExternalSheets().AppendSpan((ushort)index, 65534, 65534);
        }

        /// <summary>
        /// Unlike ReadOleItems, this reads only direct item children and skips nested elements. It
        /// is called only for non-empty elements, so the first Read enters the children and
        /// ReadEndElement consumes the closing tag.
        /// </summary>
        [Flag(true)]
        private void ReadDdeItems(XmlTextReader reader, LinkTarget link)
        {
            ArrayList items = link.Items;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559552))
                {
                    NameEntry item = ReadLinkItem(reader, link);
                    if (item != null)
                        items.Add(item);
                }
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Builds one NameEntry from the element's attributes and always leaves the reader past the
        /// element. An element without attributes yields null. Bit 16 is ORed into the options
        /// before any attribute is read, so options 0 become 16 and options 3 become 19. Namespaced
        /// attributes are ignored; the three flag attributes go through EnumTextMapper.IsFlagToken,
        /// and unknown attributes are left alone.
        /// </summary>
        [Flag(true)]
        private NameEntry ReadLinkItem(XmlTextReader reader, LinkTarget link)
        {
            NameEntry item = null;
            if (reader.HasAttributes)
            {
                item = new NameEntry(link);
                item.SetOptions((ushort)(item.GetOptions() | 16));
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                        continue;
                    if (reader.LocalName == FeatureFlags.atbh(559570))
                        item.SetName(reader.Value);
                    else if (reader.LocalName == FeatureFlags.atbh(559582))
                        item.SetOle(EnumTextMapper.IsFlagToken(reader.Value));
                    else if (reader.LocalName == FeatureFlags.atbh(559592))
                        item.SetAdvise(EnumTextMapper.IsFlagToken(reader.Value));
                    else if (reader.LocalName == FeatureFlags.atbh(559608))
                        item.SetPicture(EnumTextMapper.IsFlagToken(reader.Value));
                }
                // Returns from the attributes to the element so the Skip below consumes the whole
                // element instead of acting on an attribute node.
                reader.MoveToElement();
            }
            reader.Skip();
            return item;
        }

        /// <summary>
        /// Reads one external-book element. Its path is resolved from the connection table as for
        /// OLE links, but it is assigned to FullPath only after all children are read. Sheet names,
        /// defined names and cached sheet data are read only from non-empty child elements.
        /// </summary>
        private void ReadExternalBook(XmlTextReader reader)
        {
            string path = null;
            ArrayList sheetNames = null;
            string key = reader.GetAttribute(FeatureFlags.atbh(559630));
            if (key != null && m_connections != null)
            {
                ConnectionSettings settings = HeaderWriter.FindEntry(m_connections, key);
                path = NormalizePath(settings.Location);
            }
            LinkTarget link = new LinkTarget(NameScope.External);
            // This link is registered before its children are read, unlike OLE and DDE links. The
            // index is needed inside the loop for the per-sheet AppendSpan calls.
            int index = m_registry.Host.Worksheets().ExternalLinks().Add(link);
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName == FeatureFlags.atbh(559642) && !reader.IsEmptyElement)
                    {
                        sheetNames = ReadSheetNames(reader);
                        string[] names = new string[sheetNames.Count];
                        // One AppendSpan call per sheet name, using the name's position as both sheet
                        // values. For example, three names give calls with (index,0,0),
                        // (index,1,1) and (index,2,2).
                        for (int i = 0; i < sheetNames.Count; i++)
                        {
                            names[i] = (string)sheetNames[i];
                            m_registry.Host.Worksheets().ExternalSheets().AppendSpan((ushort)index, (ushort)i, (ushort)i);
                        }
                        // The names array is replaced as a whole, in the order the names appear.
                        link.Names = names;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(559666) && !reader.IsEmptyElement)
                        ReadDefinedNames(reader, link);
                    else if (reader.LocalName == FeatureFlags.atbh(559694) && !reader.IsEmptyElement)
                        ReadSheetDataSet(reader, link);
                    else
                        reader.Skip();
                }
            }
            else
                reader.Skip();
            // FullPath is null when there was no key, no connection table, or a null location.
            link.FullPath = path;
        }

        /// <summary>
        /// Walks the sheet-data children of a non-empty element and skips any other child.
        /// ReadEndElement consumes the closing tag, leaving the reader on the next sibling.
        /// </summary>
        private void ReadSheetDataSet(XmlTextReader reader, LinkTarget link)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559722))
                    ReadSheetData(reader, link);
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        private void ReadSheetData(XmlTextReader reader, LinkTarget link)
        {
            // The sheet id attribute selects or creates the link's RowSet; the optional error
            // attribute is stored on it under AttributeKind.RefreshError.
            string sheetId = reader.GetAttribute(FeatureFlags.atbh(559744));
            RowSet rows = link.GetOrCreateRow(EnumTextMapper.ParseInt(sheetId));
            string attributeValue = reader.GetAttribute(FeatureFlags.atbh(559762));
            if (attributeValue != null)
                rows.Attributes.SetValue(AttributeKind.RefreshError, attributeValue);
            // An empty element still creates the RowSet above, so a sheet with no cached rows is
            // kept.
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
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559790) && !reader.IsEmptyElement)
                    ReadRow(reader, rows);
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Row numbers in the document are 1-based, while the RowSet index is 0-based: a row
        /// attribute of "5" selects or adds sample 4. Only non-empty cell children are read.
        /// </summary>
        private void ReadRow(XmlTextReader reader, RowSet rows)
        {
            string rowNumber = reader.GetAttribute(FeatureFlags.atbh(559800));
            Record2 record = rows.GetOrAddSample(EnumTextMapper.ParseInt(rowNumber) - 1);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559806) && !reader.IsEmptyElement)
                    ReadCell(reader, record);
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Called only for non-empty cells. If several value children appear, the last one wins
        /// because each overwrites text. A cell is written only when both the value text and the
        /// reference attribute exist; otherwise column stays -1 and the record is untouched.
        /// </summary>
        private void ReadCell(XmlTextReader reader, Record2 record)
        {
            string reference = reader.GetAttribute(FeatureFlags.atbh(559818));
            string type = reader.GetAttribute(FeatureFlags.atbh(559824));
            string text = null;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559830))
                    text = reader.ReadElementString();
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
            int column = -1;
            int row = -1;
            object value = null;
            if (text != null && reference != null)
            {
                // Only the column from the address is passed on, because ReadRow already chose the
                // record from the row element.
                SpreadsheetUtils.ParseCellAddress(reference, out row, out column);
                // A missing type is treated like the first type token and parsed as a double.
                // Error-typed text falls back to the raw string when ParseErrorCode reports
                // failure, and any unrecognized type also keeps the raw string.
                if (type == FeatureFlags.atbh(559836) || type == null)
                    value = EnumTextMapper.ParseDouble(text);
                else if (type == FeatureFlags.atbh(559842))
                    value = text;
                else if (type == FeatureFlags.atbh(559852))
                    value = EnumTextMapper.IsFlagToken(text);
                else if (type == FeatureFlags.atbh(559858))
                {
                    bool parsed = true;
                    value = EnumConverter.ParseErrorCode(text, out parsed);
                    if (!parsed)
                        value = text;
                }
                else
                    value = text;
            }
            if (column != -1)
                record.WriteValue(column, value);
        }

        /// <summary>
        /// Collects the name attribute of each matching child in document order. A child without
        /// the attribute adds null, so list positions still match element order. The attribute is
        /// read before Skip moves the reader off the element.
        /// </summary>
        [Flag(true)]
        private ArrayList ReadSheetNames(XmlTextReader reader)
        {
            ArrayList names = new ArrayList();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559864))
                {
                    string name = reader.GetAttribute(FeatureFlags.atbh(559886));
                    reader.Skip();
                    names.Add(name);
                }
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
            return names;
        }

        /// <summary>
        /// Adds one NameEntry per defined-name child to link.Items. The document's sheet id is
        /// 0-based and is stored plus one, so "0" becomes 1; a missing id leaves the sheet index
        /// unset. Empty or missing formulas are not parsed; any other formula is passed to
        /// SetFormula together with the host workbook. All attributes are read before Skip leaves
        /// the element.
        /// </summary>
        private void ReadDefinedNames(XmlTextReader reader, LinkTarget link)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(559896))
                {
                    NameEntry entry = new NameEntry(link);
                    entry.SetName(reader.GetAttribute(FeatureFlags.atbh(559922)));
                    string formula = reader.GetAttribute(FeatureFlags.atbh(559934));
                    string sheetId = reader.GetAttribute(FeatureFlags.atbh(559954));
                    reader.Skip();
                    if (sheetId != null)
                        entry.SetSheetIndex(EnumTextMapper.ParseInt(sheetId) + 1);
                    if (formula != null && formula != "")
                        entry.SetFormula(m_registry.Host.Worksheets(), formula);
                    link.Items.Add(entry);
                }
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Must run first. It makes the reader report only significant whitespace, atomizes the
        /// namespace string in the reader's name table, and moves to the root. A non-element root,
        /// or a root with another local name, raises FormulaException with ErrorCode.InvalidFormat.
        /// </summary>
        private void PrepareRead(XmlTextReader reader)
        {
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            XmlNameTable nameTable = reader.NameTable;
            m_relationshipNamespace = nameTable.Add(FeatureFlags.atbh(559972));
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FeatureFlags.atbh(560110))
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560138));
        }
    }
}
