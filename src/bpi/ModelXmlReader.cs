/*
 * Reads the workbook part of a spreadsheet package, namely the sheet list and the defined names,
 * and applies them to the host workbook reached through HeaderRegistry. ReadDocument validates the
 * root with PrepareRead, which also atomizes the namespaces so element namespaces can be compared
 * with ReferenceEquals, then dispatches the sheets and defined-names children. ReadSheets
 * registers each accepted sheet in the registry under its sheet id. ReadDefinedNames later looks
 * sheets up there by local sheet id, so sheet-scoped names depend on the sheets element appearing
 * first. After all children are read, the sheet at m_activeSheet is selected.
 */
using System.Xml;
using Runtime2;
using App.Protocol;
using App.Records2;
using Config2;
using Errors2;
using Converters2;
using Runtime3;
using Codes3;
using Spreadsheet3;
using sq;

namespace bpi
{
    internal class ModelXmlReader
    {
        private HeaderRegistry m_registry;
        /// <summary>
        /// Root namespace, atomized in PrepareRead; an element counts as known only when its
        /// namespace is this exact string instance.
        /// </summary>
        private string m_namespace;
        private string m_relationshipNamespace;
        /// <summary>
        /// Passed to SelectSheet once the whole document has been read.
        /// </summary>
        private int m_activeSheet;

        internal ModelXmlReader(HeaderRegistry registry)
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            m_registry = registry;
        }

        /// <summary>
        /// The reader must start before the root. An empty root returns before any sheet is
        /// selected. Children outside m_namespace are skipped even when their local name matches.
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
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(560202) && object.ReferenceEquals(reader.NamespaceURI, m_namespace))
                    ReadSheets(reader);
                else if (reader.LocalName == FeatureFlags.atbh(560218) && object.ReferenceEquals(reader.NamespaceURI, m_namespace))
                    ReadDefinedNames(reader);
                else
                    reader.Skip();
            }
            m_registry.Host.Worksheets().SelectSheet(m_activeSheet);
        }

        /// <summary>
        /// Replaces the workbook's sheet setup from one sheets element. ProgressTracker.Step runs
        /// once for each non-empty sheets element.
        /// </summary>
        private void ReadSheets(XmlTextReader reader)
        {
            // ResetSheets runs even when the sheet list is empty.
            m_registry.Host.Worksheets().ResetSheets();
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            ProgressTracker.Step();
            // Counts every sheet element that has attributes, including ones whose type is not
            // accepted. For example, an accepted entry, an entry of another type, then an accepted
            // entry are registered at positions 0 and 2.
            int position = 0;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(560246) && object.ReferenceEquals(reader.NamespaceURI, m_namespace) && reader.HasAttributes)
                {
                    string name = null;
                    string sheetId = null;
                    string relationId = null;
                    string type = null;
                    string state = null;
                    while (reader.MoveToNextAttribute())
                    {
                        // Name, sheet id and type must be unqualified, and the relationship id
                        // must be in the relationship namespace; the state attribute is matched by
                        // local name alone.
                        if (reader.LocalName == FeatureFlags.atbh(560260) && reader.NamespaceURI == "")
                            name = reader.Value;
                        else if (reader.LocalName == FeatureFlags.atbh(560272) && reader.NamespaceURI == "")
                        {
                            EnumTextMapper.ParseInt(reader.Value);
                            // The sheet id is kept as its original string for registration.
                            sheetId = reader.Value;
                        }
                        else if (reader.LocalName == FeatureFlags.atbh(560290) && object.ReferenceEquals(m_relationshipNamespace, reader.NamespaceURI))
                            relationId = reader.Value;
                        else if (reader.LocalName == FeatureFlags.atbh(560298) && reader.NamespaceURI == "")
                            type = reader.Value;
                        else if (reader.LocalName == FeatureFlags.atbh(560310))
                            state = reader.Value;
                    }
                    // Only entries with no type or the accepted type are applied. An applied entry
                    // missing its name, relationship id or sheet id, or with an empty name or
                    // relationship id, throws InvalidFormat.
                    if (type == null || type == FeatureFlags.atbh(560324))
                    {
                        if (name == null || name.Length == 0 || relationId == null || relationId.Length == 0 || sheetId == null)
                            throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560388));
                        // The sheet renamed is the one at the workbook's current active index.
                        Sheet sheet = m_registry.Host.Worksheets().GetSheet(m_registry.Host.Worksheets().GetActiveSheetIndex());
                        sheet.SetNameRaw(name);
                        // Two state values change visibility through SetVisibilityMode; a missing
                        // or different state leaves visibility as it is.
                        if (state != null)
                        {
                            if (state == FeatureFlags.atbh(560348))
                                sheet.SetVisibilityMode(false, false);
                            else if (state == FeatureFlags.atbh(560364))
                                sheet.SetVisibilityMode(false, true);
                        }
                        m_registry.RegisterEntry(sheet, position, sheetId, relationId);
                    }
                    // Back on the element so Skip consumes it whole.
                    reader.MoveToElement();
                    reader.Skip();
                    position++;
                }
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        private void ReadDefinedNames(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            Workbook2 workbook = m_registry.Host.Worksheets();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == FeatureFlags.atbh(560450) && object.ReferenceEquals(reader.NamespaceURI, m_namespace))
                {
                    int localSheetId = -1;
                    bool hidden = false;
                    string name = null;
                    string formula = null;
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.LocalName == FeatureFlags.atbh(560476) && reader.NamespaceURI == "")
                                name = reader.Value;
                            else if (reader.LocalName == FeatureFlags.atbh(560488) && reader.NamespaceURI == "")
                                localSheetId = EnumTextMapper.ParseInt(reader.Value);
                            else if (reader.LocalName == FeatureFlags.atbh(560516) && reader.NamespaceURI == "")
                                hidden = reader.Value == FeatureFlags.atbh(560532);
                        }
                        reader.MoveToElement();
                    }
                    // ReadElementString returns the formula text and moves past the element, so
                    // the attribute loop above must finish first.
                    formula = reader.ReadElementString();
                    if (name == null || formula == null)
                        throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560648));
                    // Formulas whose upper-cased text contains a fixed token, or that contain '[',
                    // are not loaded at all.
                    if (formula.ToUpper().IndexOf(FeatureFlags.atbh(560538)) == -1 && formula.IndexOf('[') == -1)
                    {
                        // Two special names are compared case-insensitively and handled only when
                        // localSheetId is a registered sheet id; otherwise they fall through to
                        // the general branch.
                        if (name.ToUpper().Equals(FeatureFlags.atbh(560550).ToUpper()) && m_registry.GetEntries().ContainsKey(localSheetId))
                        {
                            Sheet sheet = m_registry.GetEntry(localSheetId);
                            int separator = formula.IndexOf('!');
                            // Everything up to and including the first '!' is dropped, so
                            // "Data!$A$1:$C$9" becomes "$A$1:$C$9"; without a '!', IndexOf gives
                            // -1 and the whole formula is kept.
                            formula = formula.Substring(separator + 1);
                            sheet.ActiveRows().SetPrintArea(formula);
                        }
                        else if (name.ToUpper().Equals(FeatureFlags.atbh(560586).ToUpper()) && m_registry.GetEntries().ContainsKey(localSheetId))
                        {
                            Sheet sheet = m_registry.GetEntry(localSheetId);
                            // With a comma, the first part goes to SetTitleColumns and the second to SetTitleRows, each
                            // without its sheet prefix.
                            int comma = formula.IndexOf(',');
                            if (comma != -1)
                            {
                                string part = formula.Substring(0, comma);
                                int start = part.IndexOf('!') + 1;
                                sheet.ActiveRows().SetTitleColumns(part.Substring(start));
                                part = formula.Substring(comma + 1);
                                start = part.IndexOf('!') + 1;
                                sheet.ActiveRows().SetTitleRows(part.Substring(start));
                            }
                            else
                            {
                                int start = formula.IndexOf('!') + 1;
                                string range = formula.Substring(start);
                                // A single range is routed by its first character that is neither
                                // '$' nor ':'. "$1:$3" goes to SetTitleRows and "$A:$C" goes to SetTitleColumns.
                                if (IsRowRange(range))
                                    sheet.ActiveRows().SetTitleRows(range);
                                else
                                    sheet.ActiveRows().SetTitleColumns(range);
                            }
                        }
                        else
                        {
                            // For general names, a matching prefix marks a built-in name: the
                            // first six characters are removed, and the upper-cased remainder is
                            // later passed to SetSpeciesByName.
                            string upperName = name.ToUpper();
                            bool builtIn = upperName.StartsWith(FeatureFlags.atbh(560626));
                            if (builtIn)
                            {
                                name = name.Substring(6);
                                upperName = name.ToUpper();
                            }
                            if (localSheetId != -1)
                            {
                                // A name scoped to a sheet that was not registered is not loaded.
                                if (!m_registry.GetEntries().ContainsKey(localSheetId))
                                    continue;
                                // The registry key from the document is replaced by the sheet's
                                // own index before the name is added.
                                localSheetId = m_registry.GetEntry(localSheetId).SheetIndex();
                            }
                            // The returned index fetches the record that receives the built-in
                            // species, the formula text and the hidden flag.
                            int index = workbook.GetNamedItems().AddOrFindItem(localSheetId, name);
                            PokemonRecord record = workbook.GetNamedItems().GetAt(index);
                            if (builtIn)
                                record.SetSpeciesByName(upperName);
                            // The stored text is a fixed prefix followed by the formula as read.
                            record.SetDecodedText(FeatureFlags.atbh(560642) + formula);
                            record.SetMarked(hidden);
                        }
                    }
                }
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Skips '$' and ':' and decides on the first other character, where a digit means a row
        /// range. An empty range, or one made only of those two characters, throws InvalidFormat.
        /// </summary>
        private bool IsRowRange(string range)
        {
            for (int i = 0; i < range.Length; i++)
            {
                char c = range[i];
                if (c == '$' || c == ':')
                    continue;
                return c >= '0' && c <= '9';
            }
            throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560686));
        }

        /// <summary>
        /// Must run before anything else. The namespace check comes before the root-name check;
        /// both throw InvalidFormat, and the namespace message includes the rejected URI. Adding
        /// both namespaces to the reader's own name table returns the instances the reader reports,
        /// which the ReferenceEquals tests depend on.
        /// </summary>
        private void PrepareRead(XmlTextReader reader)
        {
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            reader.MoveToContent();
            string nsURI = reader.NamespaceURI;
            if (!EnumTextMapper.AcceptAnyName(nsURI))
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560742) + nsURI);
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FeatureFlags.atbh(560786))
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(560806));
            XmlNameTable nameTable = reader.NameTable;
            m_namespace = nameTable.Add(nsURI);
            m_relationshipNamespace = nameTable.Add(FeatureFlags.atbh(560862));
        }
    }
}
