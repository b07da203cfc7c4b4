/*
 * Builds one DataTable2 from an XML description, appends it to the list that the host's
 * Worksheets().GetPivotCaches() returns, and resolves the table's input ranges against sheets,
 * named items and sheet outlines. ReadNode creates and registers the table, checks the root
 * element through ReadRoot, and then hands each child of the root to a reader for table
 * definitions, headers or formulas. Each reader is entered on its element and recurses into its
 * own children. All readers share the table, the current sheet in m_efSet, the root namespace and
 * the join path. LoadReferencedFile uses the join path that ReadNode stores, so it belongs after
 * ReadNode. Most failed input lookups go through MarkExternal rather than throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using App.Cells;
using App.Collections4;
using App.Columns;
using App.Control;
using App.Data;
using App.Data3;
using App.Entries;
using App.Formulas;
using App.Options3;
using App.Parsing;
using App.Project;
using App.Protocol;
using App.Records2;
using Codes3;
using Config2;
using Converters2;
using Data.Grid;
using DataSetReader;
using Errors2;
using Markup2;
using zj;
using Owners;
using Ranges2;
using Settings4;
using Spreadsheet;
using Spreadsheet3;
using ayp;
using cet;
using che;
using tp;

namespace Project.Loading
{
    using Formula = App.Formulas.Formula;
    /// <summary>
    /// Single-use reader: one instance fills one DataTable2, and its fields carry state from one
    /// reader method to the next. For example, m_efSet holds the sheet most recently resolved, and
    /// ApplyRange copies it into the table.
    /// </summary>
    internal class ModelReader
    {
        // Methods
        [SpecialName]
        public DataTable2 CurrentNode()
        {
            // Returns the table that ReadNode created. It is null until ReadNode has run past its
            // first flag check.
            return m_dtTableSchema;
        }

        /// <summary>
        /// Only captures context; nothing is read here. strOwnerDC becomes both the table's numeric
        /// Row and the text of any token that MarkExternal adds, strDevPathPart becomes that
        /// token's prefix, and strDC becomes the table caption.
        /// </summary>
        internal ModelReader(HeaderRegistry cnv, string strDevPathPart, string strOwnerDC, PackageArchive cjg, string strDC)
        {
            m_cnv = cnv;
            m_strDevPathPart = strDevPathPart;
            // The destination list is fetched once, so the table is appended to the list that
            // exists when the reader is constructed.
            m_dstSchema = cnv.Host.Worksheets().GetPivotCaches();
            m_dbMetaDBDsgn = cnv.Host;
            m_strOwnerDC = strOwnerDC;
            m_cjg = cjg;
            m_DataContextDimObjectName = strDC;
        }

        /// <summary>
        /// Entry point for one table document; xnx should be positioned at or before the root
        /// element. The method returns with the reader on the root's end tag, which it does not
        /// consume.
        /// </summary>
        internal void ReadNode(XmlTextReader xnx)
        {
            // When FeatureFlags.atbg(14168) returns true, nothing is created, and CurrentNode
            // keeps returning null.
            if (FeatureFlags.atbg(14168))
                return;
            // The table is registered before any XML is validated, so a document that ReadRoot
            // rejects still leaves this table in the list.
            m_dtTableSchema = new DataTable2(m_dstSchema);
            // The owner string is parsed as the table's numeric id.
            m_dtTableSchema.Row = EnumTextMapper.ParseInt(m_strOwnerDC);
            // Phase is the list count taken before the append, which is the zero-based position
            // the new entry will have. For example, with three entries already present, Phase is
            // 3.
            m_dtTableSchema.Phase = m_dstSchema.Count;
            m_dtTableSchema.Caption = m_DataContextDimObjectName;
            m_dstSchema.AppendEntry(m_dtTableSchema);
            // Keeps NextId at least as large as every loaded Row. For example, NextId 5 and Row 8
            // raise NextId to 8, while Row 4 leaves it at 5.
            if (m_dtTableSchema.Row > m_dstSchema.NextId)
                m_dstSchema.NextId = m_dtTableSchema.Row;
            // Must precede the child loop: ReadRoot positions the reader on the root and records
            // the namespace that IsOwnElement compares against.
            ReadRoot(xnx);
            // A self-closing root has no children, so the table keeps only the values set above.
            if (xnx.IsEmptyElement)
                return;
            // Runs on the root element itself, so the root's attributes are read before the reader
            // moves into its children.
            if (IsElement(xnx, 299268))
                ReadTableAttributes(xnx);
            // Steps from the root start tag to its first child node.
            xnx.Read();
            // Each branch must move the reader past the current child; otherwise this loop would
            // see the same node again.
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                // IsElement matches on local name only, so these children are recognised in any
                // namespace.
                if (IsElement(xnx, 299312))
                    ReadTableDefinition(xnx);
                else if (IsElement(xnx, 299338))
                    ReadHeaders(xnx);
                else if (IsElement(xnx, 299364))
                    ReadFormulas(xnx);
                else if (IsElement(xnx, 299398))
                    m_dtTableSchema.Prefix = xnx.ReadOuterXml();
                else
                    xnx.Skip();
            }
        }

        /// <summary>
        /// Loads row data from a separate package entry named after an alias target. The join path
        /// comes from ReadTableAttributes during ReadNode, so this only does work after ReadNode
        /// has stored it.
        /// </summary>
        internal void LoadReferencedFile()
        {
            // The whole body runs only when FeatureFlags.atbg(14172) returns true.
            if (FeatureFlags.atbg(14172))
            {
                Hashtable aliases = m_cnv.GetAliases();
                // A missing alias table or an absent join path ends the method quietly.
                if (aliases != null && m_strJoinPath != null)
                {
                    // A join path that is not a known alias key is treated as malformed input and
                    // throws.
                    if (!aliases.ContainsKey(m_strJoinPath))
                        throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(299414) + m_strJoinPath + FeatureFlags.atbh(299460));
                    ConnectionSettings settings = (ConnectionSettings)aliases[m_strJoinPath];
                    ParameterXmlReader parameterReader = new ParameterXmlReader(m_cnv, m_dtTableSchema, settings.Location, m_cjg);
                    // Path.GetFileName keeps only the final segment of the location, so a location
                    // such as dir/sub/file.xml contributes file.xml, appended to a fixed prefix.
                    string entryName = FeatureFlags.atbh(299532) + Path.GetFileName(settings.Location);
                    XmlTextReader reader = ProjectBuilder.OpenXml(m_cjg, entryName);
                    // A package without that entry is not an error; no rows are read.
                    if (reader == null)
                        return;
                    // Turns off resolution of external DTDs and entities for the referenced
                    // document, matching what ReadRoot does for the main one.
                    reader.XmlResolver = null;
                    // The ParameterXmlReader was built with the current table and the package, so
                    // it reads into that table.
                    parameterReader.ReadRows(reader);
                }
            }
        }

        /// <summary>
        /// Container reader: walks the formula list and builds one Formula per matching child. It
        /// consumes the container's end tag, or the whole container when it is empty.
        /// </summary>
        [Flag(true)]
        private void ReadFormulas(XmlTextReader xnx)
        {
            // A self-closing container is skipped whole so the caller's loop moves on.
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (IsElement(xnx, 299564))
                    ReadFormula(xnx);
                else
                    xnx.Skip();
            }
            // Consumes the container's end tag, leaving the reader on the next sibling.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Creates a Formula, adds it to the table's list, reads its source text from an attribute,
        /// and dispatches any option children.
        /// </summary>
        [Flag(true)]
        private void ReadFormula(XmlTextReader xnx)
        {
            // When FeatureFlags.atbg(14176) returns true, this returns without moving the reader.
            if (FeatureFlags.atbg(14176))
                return;
            Formula formula = new Formula(m_dtTableSchema);
            // The formula list is created lazily on the first formula, so a table without formulas
            // keeps Names null.
            if (m_dtTableSchema.Names == null)
                m_dtTableSchema.Names = new FormulaList();
            // The formula is registered before its attributes are read, so it stays in the list
            // even if none of them match.
            m_dtTableSchema.Names.AddFormula(formula);
            if (xnx.HasAttributes)
            {
                while (xnx.MoveToNextAttribute())
                {
                    // Only attributes without a namespace are considered.
                    if (xnx.NamespaceURI == "" && xnx.LocalName == FeatureFlags.atbh(299596))
                    {
                        string text = xnx.Value;
                        // If the value does not start with one fixed string, a second fixed string
                        // is put in front before the text is stored.
                        if (!text.StartsWith(FeatureFlags.atbh(299614)))
                            text = FeatureFlags.atbh(299620) + text;
                        formula.SetSourceText(text);
                    }
                }
                // Returns from the attributes to the element node, so the IsEmptyElement test
                // below applies to the element.
                xnx.MoveToElement();
            }
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (IsElement(xnx, 299626))
                    ReadFormulaOptions(xnx, formula);
                else
                    xnx.Skip();
            }
            // Consumes this formula's end tag.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Builds CellOptions for a formula from three attributes and from option-item children in
        /// the root namespace. The body runs only when FeatureFlags.atbg(14180) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadFormulaOptions(XmlTextReader xnx, Formula formula)
        {
            if (FeatureFlags.atbg(14180))
            {
                CellOptions options = new CellOptions();
                // The options are attached before they are filled, so the formula holds this
                // instance even when no attribute matches.
                formula.Options = options;
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        if (xnx.NamespaceURI != "")
                            continue;
                        string attribute = xnx.LocalName;
                        if (attribute == FeatureFlags.atbh(299648))
                        {
                            // This attribute can only set bit 14; a non-matching value leaves the
                            // bit as the constructor left it.
                            if (xnx.Value == FeatureFlags.atbh(299726))
                                options.SetBit14(true);
                        }
                        else if (attribute == FeatureFlags.atbh(299672))
                            options.SetBit0(xnx.Value == FeatureFlags.atbh(299720));
                        else if (attribute == FeatureFlags.atbh(299690))
                            options.Level = (byte)EnumTextMapper.ParseShort(xnx.Value);
                    }
                    // Returns to the element node after the attribute scan.
                    xnx.MoveToElement();
                }
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    // The child must both be in the root namespace and have the expected local
                    // name.
                    if (IsOwnElement(xnx) && IsElement(xnx, 299732))
                        ReadOptionItems(xnx, options, formula);
                    else
                        xnx.Skip();
                }
                // Consumes the options element's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Walks the item list under formula options and hands each matching child to
        /// ReadControlState, passing the options and formula down. Consumes its own end tag, or the
        /// whole element when empty.
        /// </summary>
        [Flag(true)]
        private void ReadOptionItems(XmlTextReader xnx, CellOptions options, Formula formula)
        {
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (IsElement(xnx, 299756))
                    ReadControlState(xnx, options, formula);
                else
                    xnx.Skip();
            }
            // Consumes the item list's end tag.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Adds one ControlState to options.Items and fills it from one attribute and from indexed
        /// children. The body runs only when FeatureFlags.atbg(14184) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadControlState(XmlTextReader xnx, CellOptions options, Formula formula)
        {
            if (FeatureFlags.atbg(14184))
            {
                ControlState state = new ControlState();
                // The state is added before it is filled, so an element without attributes still
                // produces an entry.
                options.Items.Add(state);
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        if (xnx.NamespaceURI == "" && xnx.LocalName == FeatureFlags.atbh(299778))
                        {
                            // The same parsed value feeds both the state and the formula's sheet
                            // index. ushort and short casts wrap, not clamp.
                            state.SetStatusCode((ushort)EnumTextMapper.ParseShort(xnx.Value));
                            formula.SetSheetIndex(EnumTextMapper.ParseShort(xnx.Value));
                            // The status code set just above is replaced by the formula's sheet
                            // index with bit 10 set. For example, if GetSheetIndex returns 3,
                            // StatusCode becomes 3 | 1024 = 1027.
                            state.StatusCode = (ushort)(formula.GetSheetIndex() | 1024);
                            state.SetOptions(1);
                        }
                    }
                    xnx.MoveToElement();
                }
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    // Only children in the root namespace with the expected name contribute
                    // indexes; other children are skipped.
                    if (IsOwnElement(xnx) && IsElement(xnx, 299792))
                    {
                        // GetAttribute reads without moving the reader, so the Skip afterwards
                        // still skips the whole child element.
                        string index = xnx.GetAttribute(FeatureFlags.atbh(299798));
                        if (state.Items == null)
                            state.Items = new ArrayList();
                        // The parsed index is stored boxed as an int in an untyped list.
                        state.Items.Add(EnumTextMapper.ParseInt(index));
                        xnx.Skip();
                    }
                    else
                        xnx.Skip();
                }
                // Consumes the control state's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the header list: each matching child becomes a header cell through ReadHeader. The
        /// result grid is then sized from the row count and the column count that the headers left.
        /// The body runs only when FeatureFlags.atbg(14188) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadHeaders(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14188))
            {
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        if (xnx.NamespaceURI == "" && xnx.LocalName == FeatureFlags.atbh(299804))
                        {
                            // The attribute is parsed, but the table's column count is set to zero
                            // regardless of the value, so the count below comes only from the
                            // ReadHeader calls.
                            EnumTextMapper.ParseInt(xnx.Value);
                            m_dtTableSchema.Columns = 0;
                        }
                    }
                    xnx.MoveToElement();
                }
                if (xnx.IsEmptyElement)
                {
                    // A self-closing header list returns before the grid is built, so Results
                    // keeps its earlier value.
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (IsElement(xnx, 299818))
                        ReadHeader(xnx);
                    else
                        xnx.Skip();
                }
                // Consumes the header list's end tag before the grid is sized.
                xnx.ReadEndElement();
                // Tag, taken from ReadTableAttributes, acts as a minimum row count. For example,
                // RowCount 10 and Tag 25 give a 25-row grid.
                int rows = Math.Max(m_dtTableSchema.RowCount, m_dtTableSchema.Tag);
                // Replaces any grid that an earlier input reader created.
                m_dtTableSchema.Results = new RecordGrid(m_dtTableSchema, rows, m_dtTableSchema.Columns);
            }
        }

        /// <summary>
        /// Creates one text header cell, counts it as a column, and applies its name, hidden-marker
        /// and formula attributes. Value and format children follow.
        /// </summary>
        [Flag(true)]
        private void ReadHeader(XmlTextReader xnx)
        {
            // When FeatureFlags.atbg(14192) returns true, this returns without moving the reader.
            if (FeatureFlags.atbg(14192))
                return;
            CellData cell = new CellData(m_dtTableSchema);
            // Each header counts as one column unless the marker attribute below takes it back.
            m_dtTableSchema.Columns++;
            cell.SetContainsText(true);
            // Headers is created lazily. ApplyRange may already have replaced it with an empty
            // list sized to the range.
            if (m_dtTableSchema.Headers == null)
                m_dtTableSchema.Headers = new ArrayList();
            m_dtTableSchema.Headers.Add(cell);
            if (xnx.HasAttributes)
            {
                while (xnx.MoveToNextAttribute())
                {
                    // Attributes in any namespace are ignored.
                    if (xnx.NamespaceURI != "")
                        continue;
                    string attribute = xnx.LocalName;
                    if (attribute == FeatureFlags.atbh(299842))
                    {
                        cell.fieldName = xnx.Value;
                        // Attributes are handled in document order, so whether IsCalculated holds
                        // here depends on whether the formula attribute came first. The
                        // shared-item list is created only for an indexed, non-calculated cell.
                        if (cell.IsIndexed() && !cell.IsCalculated())
                            cell.sharedItems = new ArrayList();
                    }
                    else if (attribute == FeatureFlags.atbh(299874))
                    {
                        if (xnx.Value == FeatureFlags.atbh(299928))
                        {
                            cell.mre = true;
                            // A header with this marker value stays in Headers but is not counted,
                            // so Columns can end lower than Headers.Count.
                            m_dtTableSchema.Columns--;
                        }
                    }
                    else if (attribute == FeatureFlags.atbh(299904))
                    {
                        cell.SetCalculated(true);
                        // The stored formula text is the attribute value with a fixed string put
                        // in front, and that combined text is what gets parsed.
                        cell.formulaText = FeatureFlags.atbh(299922) + xnx.Value;
                        cell.referredFields = new ArrayList();
                        try
                        {
                            Runtime2.Workbook2 workbook = m_dstSchema.Owner;
                            // The formula is parsed with this table set as the calculation source,
                            // and the source is reset to null right after the parse returns.
                            workbook.SetCalculationSource(m_dtTableSchema);
                            // The parsed form is stored as bytes on the cell.
                            cell.parsedFormula = workbook.GetFormulaService().EvaluateToBytes(cell.formulaText, 0, 0, ArgumentClass.Value, BorderStyle2.Thin, false, false);
                            workbook.SetCalculationSource(null);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Returns to the element node after the attribute scan.
                xnx.MoveToElement();
            }
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                // Value and format children are matched by local name in any namespace.
                if (IsElement(xnx, 299934))
                    ReadCellValues(xnx, cell);
                else if (IsElement(xnx, 299960))
                    ReadCellFormat(xnx, cell);
                else
                    xnx.Skip();
            }
            // Consumes this header's end tag.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Attaches a new CellFormat to the header cell as its field grouping, marks the cell
        /// range-grouped, and reads two integer attributes and three kinds of child. The body runs
        /// only when FeatureFlags.atbg(14196) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadCellFormat(XmlTextReader xnx, CellData cell)
        {
            if (FeatureFlags.atbg(14196))
            {
                CellFormat format = new CellFormat(cell);
                cell.fieldGrouping = format;
                cell.SetRangeGrouped(true);
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        // Unlike most readers here, attributes are matched without a namespace
                        // check.
                        string attribute = xnx.LocalName;
                        if (attribute == FeatureFlags.atbh(299984))
                            format.msg = EnumTextMapper.ParseInt(xnx.Value);
                        else if (attribute == FeatureFlags.atbh(299996))
                            format.Column = EnumTextMapper.ParseInt(xnx.Value);
                    }
                    xnx.MoveToElement();
                }
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    // Children outside the root namespace are skipped.
                    if (IsOwnElement(xnx))
                    {
                        if (IsElement(xnx, 300006))
                        {
                            // ReadFormatAttributes reads attributes only and leaves the reader on
                            // the element, so the Skip below moves past it.
                            ReadFormatAttributes(xnx, format);
                            xnx.Skip();
                        }
                        else if (IsElement(xnx, 300024))
                        {
                            // ReadEntries stops on the entry list's end tag, or on the element
                            // when it is empty, and the Skip below moves past either.
                            ReadEntries(xnx, format);
                            xnx.Skip();
                        }
                        else if (IsElement(xnx, 300048))
                            ReadChildValues(xnx, format);
                        else
                            xnx.Skip();
                    }
                    else
                        xnx.Skip();
                }
                // Consumes the format element's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Collects one attribute value per matching child into format.Entries. The body runs only
        /// when FeatureFlags.atbg(14200) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadEntries(XmlTextReader xnx, CellFormat format)
        {
            if (FeatureFlags.atbg(14200))
            {
                if (xnx.IsEmptyElement)
                {
                    // Returns on the empty element and leaves Entries unassigned; the caller's
                    // Skip consumes the element.
                    return;
                }
                // A fresh list replaces any earlier Entries, so only the last entry list read is
                // kept.
                format.Entries = new ArrayList();
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (IsOwnElement(xnx) && IsElement(xnx, 300072))
                    {
                        // A child without the attribute adds null, because GetAttribute returns
                        // null for a missing attribute.
                        format.Entries.Add(xnx.GetAttribute(FeatureFlags.atbh(300078)));
                        xnx.Skip();
                    }
                    else
                        xnx.Skip();
                }
            }
        }

        /// <summary>
        /// Reads grouping settings from the attributes of the current element and never moves past
        /// the element; the caller skips it. Nothing happens when FeatureFlags.atbg(14204) returns
        /// true.
        /// </summary>
        [Flag(true)]
        private void ReadFormatAttributes(XmlTextReader xnx, CellFormat format)
        {
            if (FeatureFlags.atbg(14204))
                return;
            if (xnx.HasAttributes)
            {
                while (xnx.MoveToNextAttribute())
                {
                    if (xnx.NamespaceURI != "")
                        continue;
                    string attribute = xnx.LocalName;
                    if (attribute == FeatureFlags.atbh(300084))
                        format.Kind = EnumTextMapper.ParseKind(xnx.Value);
                    else if (attribute == FeatureFlags.atbh(300102))
                        format.Enabled = xnx.Value == FeatureFlags.atbh(300248);
                    else if (attribute == FeatureFlags.atbh(300120))
                        format.Visible = xnx.Value == FeatureFlags.atbh(300254);
                    else if (attribute == FeatureFlags.atbh(300142))
                        format.DateStart = DateTime.Parse(xnx.Value);
                    else if (attribute == FeatureFlags.atbh(300164))
                        format.DateEnd = DateTime.Parse(xnx.Value);
                    else if (attribute == FeatureFlags.atbh(300182))
                        format.NumberStart = EnumTextMapper.ParseDouble(xnx.Value);
                    else if (attribute == FeatureFlags.atbh(300202))
                        format.NumberEnd = EnumTextMapper.ParseDouble(xnx.Value);
                    else if (attribute == FeatureFlags.atbh(300218))
                        format.Scale = EnumTextMapper.ParseDouble(xnx.Value);
                }
                // Returns to the element node so the caller's Skip covers the whole element.
                xnx.MoveToElement();
            }
        }

        /// <summary>
        /// Builds format.Children as a list of typed NamedValue items, one per recognised child in
        /// the root namespace. Consumes the element's end tag, or the whole element when empty.
        /// </summary>
        [Flag(true)]
        private void ReadChildValues(XmlTextReader xnx, CellFormat format)
        {
            // When FeatureFlags.atbg(14208) returns true, this returns without moving the reader.
            if (FeatureFlags.atbg(14208))
                return;
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            // Replaces any earlier Children list.
            format.Children = new ArrayList();
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (!IsOwnElement(xnx))
                {
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300260))
                {
                    NamedValue text = new NamedValue();
                    // This kind keeps the attribute text unchanged.
                    text.Value = xnx.GetAttribute(FeatureFlags.atbh(300266));
                    if (xnx.GetAttribute(FeatureFlags.atbh(300272)) == FeatureFlags.atbh(300278))
                        text.IsText = true;
                    format.Children.Add(text);
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300284))
                {
                    NamedValue number = new NamedValue();
                    // This kind holds a double parsed from the attribute.
                    number.Value = EnumTextMapper.ParseDouble(xnx.GetAttribute(FeatureFlags.atbh(300290)));
                    if (xnx.GetAttribute(FeatureFlags.atbh(300296)) == FeatureFlags.atbh(300302))
                        number.IsText = true;
                    format.Children.Add(number);
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300308))
                {
                    NamedValue date = new NamedValue();
                    // Convert.ToDateTime returns DateTime.MinValue for a null string, so a missing
                    // attribute yields that value rather than an exception.
                    date.Value = Convert.ToDateTime(xnx.GetAttribute(FeatureFlags.atbh(300314)));
                    if (xnx.GetAttribute(FeatureFlags.atbh(300320)) == FeatureFlags.atbh(300326))
                        date.IsText = true;
                    format.Children.Add(date);
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300332))
                {
                    NamedValue flag = new NamedValue();
                    // This kind holds a bool that is true only for an exact match with a fixed
                    // value.
                    flag.Value = xnx.GetAttribute(FeatureFlags.atbh(300338)) == FeatureFlags.atbh(300344);
                    if (xnx.GetAttribute(FeatureFlags.atbh(300350)) == FeatureFlags.atbh(300356))
                        flag.IsText = true;
                    format.Children.Add(flag);
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300362))
                {
                    NamedValue empty = new NamedValue();
                    // This kind holds no value. Like the others, it can still carry the IsText
                    // flag.
                    empty.Value = null;
                    if (xnx.GetAttribute(FeatureFlags.atbh(300368)) == FeatureFlags.atbh(300374))
                        empty.IsText = true;
                    format.Children.Add(empty);
                    xnx.Skip();
                }
                else if (IsElement(xnx, 300380))
                {
                    NamedValue other = new NamedValue();
                    // This kind also keeps the attribute text unchanged; it differs from the first
                    // kind only in its element name.
                    other.Value = xnx.GetAttribute(FeatureFlags.atbh(300386));
                    if (xnx.GetAttribute(FeatureFlags.atbh(300392)) == FeatureFlags.atbh(300398))
                        other.IsText = true;
                    format.Children.Add(other);
                    xnx.Skip();
                }
                else
                    xnx.Skip();
            }
            // Consumes the element's end tag.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Sets the header cell's content flags from attributes, then fills cell.sharedItems with
        /// one typed NamedValue per child in the root namespace. The body runs only when
        /// FeatureFlags.atbg(14212) returns true.
        /// </summary>
        [Flag(true)]
        private void ReadCellValues(XmlTextReader xnx, CellData cell)
        {
            if (FeatureFlags.atbg(14212))
            {
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        if (xnx.NamespaceURI != "")
                            continue;
                        string attribute = xnx.LocalName;
                        // Each flag below is set true for an exact match with its fixed value and
                        // false for any other text. Attributes that are absent leave the flag
                        // unchanged.
                        if (attribute == FeatureFlags.atbh(300404))
                            cell.SetContainsBlank(xnx.Value == FeatureFlags.atbh(300702));
                        else if (attribute == FeatureFlags.atbh(300434))
                            cell.SetContainsDate(xnx.Value == FeatureFlags.atbh(300708));
                        else if (attribute == FeatureFlags.atbh(300502))
                            cell.SetContainsNumber(xnx.Value == FeatureFlags.atbh(300714));
                        else if (attribute == FeatureFlags.atbh(300534))
                            cell.SetIntegerOnly(xnx.Value == FeatureFlags.atbh(300720));
                        else if (attribute == FeatureFlags.atbh(300602))
                            cell.SetContainsText(xnx.Value == FeatureFlags.atbh(300726));
                        else if (attribute == FeatureFlags.atbh(300682))
                            cell.hasLongText = xnx.Value == FeatureFlags.atbh(300732);
                    }
                    xnx.MoveToElement();
                }
                if (xnx.IsEmptyElement)
                {
                    // With no children there are no shared items, so the cell is marked not
                    // indexed.
                    cell.SetIndexed(false);
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (!IsOwnElement(xnx))
                    {
                        xnx.Skip();
                        continue;
                    }
                    // Any child in the root namespace marks the cell indexed, even one whose name
                    // matches no branch below.
                    cell.SetIndexed(true);
                    if (IsElement(xnx, 300738))
                    {
                        NamedValue name = new NamedValue();
                        string text = xnx.GetAttribute(FeatureFlags.atbh(300744));
                        // String items are passed through DecodeName before being stored.
                        name.Value = EnumTextMapper.DecodeName(text);
                        if (xnx.GetAttribute(FeatureFlags.atbh(300750)) == FeatureFlags.atbh(300756))
                            name.IsText = true;
                        cell.sharedItems.Add(name);
                        xnx.Skip();
                    }
                    else if (IsElement(xnx, 300762))
                    {
                        NamedValue number = new NamedValue();
                        string text = xnx.GetAttribute(FeatureFlags.atbh(300768));
                        // Text longer than 16 characters, or text without a decimal point, goes
                        // through ParseDecimal provided neither fixed marker string appears in it.
                        // Otherwise ParseDouble is used. For example, 12345 takes the decimal path
                        // and 1.5 takes the double path.
                        if ((text.Length > 16 || text.IndexOf('.') == -1)
                            && text.IndexOf(FeatureFlags.atbh(300774)) == -1
                            && text.IndexOf(FeatureFlags.atbh(300780)) == -1)
                            number.Value = (double)EnumTextMapper.ParseDecimal(text);
                        else
                            number.Value = EnumTextMapper.ParseDouble(text);
                        if (xnx.GetAttribute(FeatureFlags.atbh(300786)) == FeatureFlags.atbh(300792))
                            number.IsText = true;
                        cell.sharedItems.Add(number);
                        xnx.Skip();
                    }
                    else if (IsElement(xnx, 300798))
                    {
                        NamedValue date = new NamedValue();
                        // A missing attribute yields DateTime.MinValue, as Convert.ToDateTime does
                        // for a null string.
                        date.Value = Convert.ToDateTime(xnx.GetAttribute(FeatureFlags.atbh(300804)));
                        if (xnx.GetAttribute(FeatureFlags.atbh(300810)) == FeatureFlags.atbh(300816))
                            date.IsText = true;
                        cell.sharedItems.Add(date);
                        xnx.Skip();
                    }
                    else if (IsElement(xnx, 300822))
                    {
                        NamedValue flag = new NamedValue();
                        // The item is true only when the attribute equals a fixed value.
                        flag.Value = xnx.GetAttribute(FeatureFlags.atbh(300828)) == FeatureFlags.atbh(300834);
                        if (xnx.GetAttribute(FeatureFlags.atbh(300840)) == FeatureFlags.atbh(300846))
                            flag.IsText = true;
                        cell.sharedItems.Add(flag);
                        xnx.Skip();
                    }
                    else if (IsElement(xnx, 300852))
                    {
                        NamedValue empty = new NamedValue();
                        empty.Value = null;
                        if (xnx.GetAttribute(FeatureFlags.atbh(300858)) == FeatureFlags.atbh(300864))
                            empty.IsText = true;
                        cell.sharedItems.Add(empty);
                        xnx.Skip();
                    }
                    else if (IsElement(xnx, 300870))
                    {
                        NamedValue other = new NamedValue();
                        other.Value = xnx.GetAttribute(FeatureFlags.atbh(300876));
                        if (xnx.GetAttribute(FeatureFlags.atbh(300882)) == FeatureFlags.atbh(300888))
                            other.IsText = true;
                        cell.sharedItems.Add(other);
                        xnx.Skip();
                    }
                    else
                        xnx.Skip();
                }
                // Consumes the cell-values end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads table-level attributes from the root element, which the caller passes on. The
        /// reader is left on that element. The body runs only when FeatureFlags.atbg(14216) returns
        /// true.
        /// </summary>
        [Flag(true)]
        private void ReadTableAttributes(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14216))
            {
                if (xnx.IsEmptyElement)
                {
                    // A self-closing root is skipped here. ReadNode then tests IsEmptyElement on
                    // whatever node follows, so this case does not return to the root.
                    xnx.Skip();
                    return;
                }
                // Flag 1 starts out set, and one attribute value below clears it.
                m_dtTableSchema.SetFlag(true, 1);
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        string attribute = xnx.LocalName;
                        // Stores the join path that LoadReferencedFile later looks up among the
                        // aliases.
                        if (attribute == FeatureFlags.atbh(300894))
                            m_strJoinPath = xnx.Value;
                        else if (attribute == FeatureFlags.atbh(300902))
                            m_dtTableSchema.ColumnName = xnx.Value;
                        else if (attribute == FeatureFlags.atbh(300934))
                        {
                            if (xnx.Value == FeatureFlags.atbh(301054))
                                m_dtTableSchema.SetRowInput(true);
                        }
                        else if (attribute == FeatureFlags.atbh(300964))
                        {
                            if (xnx.Value == FeatureFlags.atbh(301048))
                                m_dtTableSchema.SetFlag(false, 1);
                        }
                        else if (attribute == FeatureFlags.atbh(300984))
                            m_dtTableSchema.Tag = EnumTextMapper.ParseInt(xnx.Value);
                        else if (attribute == FeatureFlags.atbh(301010))
                            m_dtTableSchema.Cursor = EnumTextMapper.ParseInt(xnx.Value);
                    }
                    // Returns to the element node, so ReadNode's IsEmptyElement test and its Read
                    // apply to the root.
                    xnx.MoveToElement();
                }
            }
        }

        /// <summary>
        /// Reads the kind attribute and continues only for the two accepted kinds, dispatching
        /// input reference and input list children. The body runs only when
        /// FeatureFlags.atbg(14220) returns true.
        /// </summary>
        private void ReadTableDefinition(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14220))
            {
                string kind = xnx.GetAttribute(FeatureFlags.atbh(301060));
                m_dtTableSchema.Kind = EnumTextMapper.ParseCheKind(kind);
                // Every kind other than Depth1 and Depth4 marks the table external and skips the
                // whole definition.
                if (m_dtTableSchema.Kind != BitDepth.Depth1 && m_dtTableSchema.Kind != BitDepth.Depth4)
                {
                    MarkExternal();
                    xnx.Skip();
                    return;
                }
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (IsElement(xnx, 301072))
                        ReadInputReference(xnx);
                    else if (IsElement(xnx, 301106))
                        ReadInputs(xnx);
                    else
                        xnx.Skip();
                }
                // Consumes the definition's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the input list: one attribute can clear TwoDimensional, and the children supply
        /// input values and input cells. The body runs only when FeatureFlags.atbg(14224) returns
        /// true.
        /// </summary>
        private void ReadInputs(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14224))
            {
                // The attribute is read before the children, so ReadInputValues sees the final
                // TwoDimensional setting.
                if (xnx.GetAttribute(FeatureFlags.atbh(301136)) == FeatureFlags.atbh(301156))
                    m_dtTableSchema.TwoDimensional = false;
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (IsElement(xnx, 301162))
                        ReadInputValues(xnx);
                    else if (IsElement(xnx, 301176))
                        ReadInputCells(xnx);
                    else
                        xnx.Skip();
                }
                // Consumes the input list's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Allocates one index slot per declared input cell, reads each cell through ReadInputCell,
        /// and copies the resolved columns into InputCells once all cells are read.
        /// </summary>
        private void ReadInputCells(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14228))
                return;
            ArrayList columns = new ArrayList();
            int index = 0;
            // The declared count fixes the slot array's size. For example, a count of 2 with three
            // children keeps two slots, and the third child is skipped.
            int count = EnumTextMapper.ParseInt(xnx.GetAttribute(FeatureFlags.atbh(301198)));
            m_dtTableSchema.InputIndexes = new int[count][];
            // With no children the method returns before CopyInputCells, so InputCells keeps its
            // earlier value.
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (IsElement(xnx, 301212))
                {
                    if (index < m_dtTableSchema.InputIndexes.Length)
                        ReadInputCell(xnx, columns, index);
                    else
                        xnx.Skip();
                    // The position advances for skipped children too, so each child keeps its
                    // document position.
                    index++;
                }
                else
                    xnx.Skip();
            }
            xnx.ReadEndElement();
            // All cells share one list, so InputCells ends up holding every resolved cell in
            // document order.
            CopyInputCells(columns);
        }

        /// <summary>
        /// Allocates the input value rows and fills each through ReadValueRow. With TwoDimensional
        /// false, the declared count sets the number of rows; otherwise exactly one row is
        /// allocated.
        /// </summary>
        [Flag(true)]
        private void ReadInputValues(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14232))
                return;
            int row = 0;
            int count = EnumTextMapper.ParseInt(xnx.GetAttribute(FeatureFlags.atbh(301232)));
            if (!m_dtTableSchema.TwoDimensional)
                m_dtTableSchema.InputValues = new string[count][];
            else
                m_dtTableSchema.InputValues = new string[1][];
            if (xnx.IsEmptyElement)
            {
                xnx.Skip();
                return;
            }
            xnx.Read();
            while (xnx.NodeType != XmlNodeType.EndElement)
            {
                xnx.MoveToContent();
                if (IsElement(xnx, 301246))
                {
                    // Rows beyond the allocated length are skipped but still counted.
                    if (row < m_dtTableSchema.InputValues.Length)
                        ReadValueRow(xnx, row);
                    else
                        xnx.Skip();
                    row++;
                }
                else
                    xnx.Skip();
            }
            // Consumes the value list's end tag.
            xnx.ReadEndElement();
        }

        /// <summary>
        /// Fills one row of InputValues, whose size comes from the row's own count attribute, with
        /// one attribute value per child. The body runs only when FeatureFlags.atbg(14236) returns
        /// true.
        /// </summary>
        [Flag(true)]
        private void ReadValueRow(XmlTextReader xnx, int intCnt)
        {
            if (FeatureFlags.atbg(14236))
            {
                int index = 0;
                int count = EnumTextMapper.ParseInt(xnx.GetAttribute(FeatureFlags.atbh(301258)));
                string[] values = new string[count];
                // The row is stored before it is filled, so an empty element still leaves an array
                // of nulls of the declared size.
                m_dtTableSchema.InputValues[intCnt] = values;
                if (xnx.IsEmptyElement)
                {
                    xnx.Skip();
                    return;
                }
                xnx.Read();
                while (xnx.NodeType != XmlNodeType.EndElement)
                {
                    xnx.MoveToContent();
                    if (IsElement(xnx, 301272))
                    {
                        // Values beyond the declared size are dropped. For example, a size of 2
                        // with three children keeps the first two.
                        if (index < values.Length)
                            values[index] = xnx.GetAttribute(FeatureFlags.atbh(301292));
                        index++;
                        xnx.Skip();
                    }
                    else
                        xnx.Skip();
                }
                // Consumes the row's end tag.
                xnx.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads one input cell's attributes, resolves the cell to a range by sheet address or by
        /// name, appends a ColumnDescriptor to the shared list, and resizes the table and its
        /// result grid.
        /// </summary>
        private void ReadInputCell(XmlTextReader xnx, ArrayList arrLinkConstraints, int intViewCount)
        {
            if (FeatureFlags.atbg(14240))
                return;
            string address = null;
            string name = null;
            string sheetName = null;
            if (xnx.HasAttributes)
            {
                // The slot length follows the first of three attributes present, checked from the
                // largest case down; otherwise it is 1. For example, if only the middle-tested
                // attribute is present, the slot gets 3 entries.
                if (xnx.GetAttribute(FeatureFlags.atbh(301304)) != null)
                    m_dtTableSchema.InputIndexes[intViewCount] = new int[4];
                else if (xnx.GetAttribute(FeatureFlags.atbh(301312)) != null)
                    m_dtTableSchema.InputIndexes[intViewCount] = new int[3];
                else if (xnx.GetAttribute(FeatureFlags.atbh(301320)) != null)
                    m_dtTableSchema.InputIndexes[intViewCount] = new int[2];
                else
                    m_dtTableSchema.InputIndexes[intViewCount] = new int[1];
                // SetInputIndex ignores positions beyond the slot length, so an index attribute
                // without its matching size attribute is dropped.
                while (xnx.MoveToNextAttribute())
                {
                    if (xnx.NamespaceURI != "")
                        continue;
                    string attribute = xnx.LocalName;
                    if (attribute == FeatureFlags.atbh(301328))
                        SetInputIndex(intViewCount, 0, xnx.Value);
                    else if (attribute == FeatureFlags.atbh(301336))
                        SetInputIndex(intViewCount, 1, xnx.Value);
                    else if (attribute == FeatureFlags.atbh(301344))
                        SetInputIndex(intViewCount, 2, xnx.Value);
                    else if (attribute == FeatureFlags.atbh(301352))
                        SetInputIndex(intViewCount, 3, xnx.Value);
                    else if (attribute == FeatureFlags.atbh(301360))
                        address = xnx.Value;
                    else if (attribute == FeatureFlags.atbh(301370))
                        name = xnx.Value;
                    else if (attribute == FeatureFlags.atbh(301382))
                        sheetName = xnx.Value;
                }
                xnx.MoveToElement();
            }
            // All data comes from attributes, so the element is skipped before resolution. Every
            // return below leaves the reader past it.
            xnx.Skip();
            // Sheet-and-address form: the range is parsed straight from the sheet's address.
            if (name == null && sheetName != null)
            {
                // m_efSet must be set before ApplyRange, which copies it into the table.
                m_efSet = m_dbMetaDBDsgn.Worksheets().FindSheet(sheetName);
                if (m_efSet == null)
                {
                    MarkExternal();
                    return;
                }
                ColumnDescriptor column = new ColumnDescriptor(m_dtTableSchema, m_efSet, address);
                Range2 range = m_efSet.SheetData().ParseRange(address);
                column.resolvedRange = range;
                column.valueRange = range;
                arrLinkConstraints.Add(column);
                // The sheet is renamed to the text given in the attribute.
                column.sheet.Rename(sheetName);
                ApplyRange(range);
                // Uses Tag as a minimum row count, as ReadHeaders does.
                int rows = Math.Max(m_dtTableSchema.RowCount, m_dtTableSchema.Tag);
                m_dtTableSchema.Results = new RecordGrid(m_dtTableSchema, rows, m_dtTableSchema.Columns);
                return;
            }
            // Name form: the lookup is scoped to the sheet when one is given; without one the
            // index is -1.
            bool noSheet = sheetName == null;
            if (!noSheet)
            {
                m_efSet = m_dbMetaDBDsgn.Worksheets().FindSheet(sheetName);
                if (m_efSet == null)
                {
                    MarkExternal();
                    return;
                }
            }
            bool global = false;
            int sheetIndex = noSheet ? -1 : m_efSet.SheetIndex();
            // Looks first for the name scoped to that sheet index, then falls back to FindByName.
            PokemonRecord record = m_dbMetaDBDsgn.Worksheets().GetNamedItems().Find(name, sheetIndex);
            if (record == null)
            {
                global = true;
                record = m_dbMetaDBDsgn.Worksheets().GetNamedItems().FindByName(name);
            }
            if (record == null)
            {
                MarkExternal();
                return;
            }
            if (global)
                m_efSet = record.GetRecordFromLink().Worksheet;
            Range2 location = record.GetLocationRecord();
            // A name with no location cannot supply a range, so the table is marked external.
            if (location == null)
            {
                MarkExternal();
                return;
            }
            ColumnDescriptor descriptor = new ColumnDescriptor(m_dtTableSchema, m_efSet, name);
            descriptor.resolvedRange = location;
            descriptor.valueRange = location;
            arrLinkConstraints.Add(descriptor);
            ApplyRange(location);
            // Unlike the address form, this grid uses RowCount alone, without the Tag minimum.
            m_dtTableSchema.Results = new RecordGrid(m_dtTableSchema, m_dtTableSchema.RowCount, m_dtTableSchema.Columns);
        }

        /// <summary>
        /// Resolves the table's single input reference from its attributes into one
        /// ColumnDescriptor and stores it in InputCells. The reference can be an aliased external
        /// source, a sheet address, a named item, or an outline entry found by name. The body runs
        /// only when FeatureFlags.atbg(14244) returns true.
        /// </summary>
        private void ReadInputReference(XmlTextReader xnx)
        {
            if (FeatureFlags.atbg(14244))
            {
                ArrayList columns = new ArrayList();
                string address = null;
                string name = null;
                string sheetName = null;
                string alias = null;
                if (xnx.HasAttributes)
                {
                    while (xnx.MoveToNextAttribute())
                    {
                        // Attributes are matched by local name in any namespace.
                        if (xnx.LocalName == FeatureFlags.atbh(301416))
                            address = xnx.Value;
                        else if (xnx.LocalName == FeatureFlags.atbh(301426))
                        {
                            name = xnx.Value;
                            // When the name starts with a fixed marker, its first character is
                            // removed.
                            if (name.StartsWith(FeatureFlags.atbh(301438)))
                                name = name.Substring(1);
                        }
                        else if (xnx.LocalName == FeatureFlags.atbh(301444))
                            sheetName = xnx.Value;
                        else if (xnx.LocalName == FeatureFlags.atbh(301458))
                            alias = xnx.Value;
                    }
                    xnx.MoveToElement();
                }
                // The element is skipped before resolution, so every return below leaves the
                // reader past it.
                xnx.Skip();
                if (name == null && sheetName != null)
                {
                    m_efSet = m_dbMetaDBDsgn.Worksheets().FindSheet(sheetName);
                    // A non-empty alias makes the reference external: the descriptor has no sheet
                    // and records the alias target's location.
                    if (alias != null && alias.Length > 0)
                    {
                        Hashtable aliases = m_cnv.GetAliases();
                        // Without an alias table the method returns without storing anything.
                        if (aliases == null)
                            return;
                        // An alias that is not a known key throws a FormulaException.
                        if (!aliases.ContainsKey(alias))
                            throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(301466) + m_strJoinPath + FeatureFlags.atbh(301512));
                        ConnectionSettings settings = (ConnectionSettings)aliases[alias];
                        ColumnDescriptor external = new ColumnDescriptor(m_dtTableSchema, null, address);
                        columns.Add(external);
                        string location = settings.Location;
                        string prefix = "";
                        // When the location starts with a fixed marker, its first character is
                        // removed.
                        if (location.StartsWith(FeatureFlags.atbh(301584)))
                            location = location.Substring(1);
                        // When the location contains the first marker and ends with the second,
                        // the text after its last separator is wrapped in fixed text. Otherwise
                        // the prefix stays empty and definedName is just the sheet name.
                        if (location.IndexOf(FeatureFlags.atbh(301590)) != -1 && location.EndsWith(FeatureFlags.atbh(301596)))
                        {
                            int position = location.LastIndexOf(FeatureFlags.atbh(301608));
                            prefix = location.Substring(0, position + 1) + FeatureFlags.atbh(301614) + location.Substring(position + 1) + FeatureFlags.atbh(301620);
                        }
                        // Two fixed strings are replaced in the prefix before the sheet name is
                        // appended.
                        external.definedName = prefix.Replace(FeatureFlags.atbh(301626), FeatureFlags.atbh(301636)) + sheetName;
                        // Headers is reset to an empty list with a capacity equal to the current
                        // column count.
                        m_dtTableSchema.Headers = new ArrayList(m_dtTableSchema.Columns);
                        CopyInputCells(columns);
                        // Marked external after InputCells is stored, so the descriptor is kept on
                        // an external table.
                        MarkExternal();
                        return;
                    }
                    if (m_efSet == null)
                    {
                        MarkExternal();
                        return;
                    }
                    // Without an address nothing is added, and CopyInputCells below leaves
                    // InputCells unchanged.
                    if (address != null)
                    {
                        ColumnDescriptor column = new ColumnDescriptor(m_dtTableSchema, m_efSet, address);
                        Range2 range = m_efSet.SheetData().ParseRange(address);
                        column.resolvedRange = range;
                        column.valueRange = range;
                        column.alias = alias;
                        columns.Add(column);
                        // The sheet is renamed to the attribute's text, as in ReadInputCell.
                        column.sheet.Rename(sheetName);
                        ApplyRange(range);
                    }
                }
                else
                {
                    // Name form: a sheet-scoped lookup comes first, and an unknown sheet marks the
                    // table external.
                    bool noSheet = sheetName == null;
                    if (!noSheet)
                    {
                        m_efSet = m_dbMetaDBDsgn.Worksheets().FindSheet(sheetName);
                        if (m_efSet == null)
                        {
                            MarkExternal();
                            return;
                        }
                    }
                    bool global = false;
                    int sheetIndex = noSheet ? -1 : m_efSet.SheetIndex();
                    // A sheet index of -1 stands for no sheet attribute.
                    PokemonRecord record = m_dbMetaDBDsgn.Worksheets().GetNamedItems().Find(name, sheetIndex);
                    Range2 range = null;
                    if (record == null)
                    {
                        global = true;
                        record = m_dbMetaDBDsgn.Worksheets().GetNamedItems().FindByName(name);
                    }
                    if (record != null)
                    {
                        // For a name found by the fallback lookup, the sheet comes from the
                        // record's link.
                        if (global)
                            m_efSet = record.GetRecordFromLink().Worksheet;
                        range = record.GetLocationRecord();
                        if (range == null)
                        {
                            MarkExternal();
                            return;
                        }
                    }
                    else
                    {
                        // No named item matched, so every outline entry on every sheet is
                        // searched, and the first match found stops both loops.
                        bool found = false;
                        for (int i = 0; i < m_dbMetaDBDsgn.Worksheets().Count && !found; i++)
                        {
                            Sheet sheet = m_dbMetaDBDsgn.Worksheets().GetSheet(i);
                            for (int k = 0; k < sheet.EnsureOutline().Count && !found; k++)
                            {
                                ActionKey key = sheet.EnsureOutline().GetAt(k);
                                if (name.Equals(key.GetName()))
                                {
                                    // Rows span wal to LastRow and columns span wan to war, both
                                    // inclusive. For example, wal 2 and LastRow 6 give 5 rows.
                                    range = sheet.SheetData().CreateRange(key.FirstRow(), key.FirstColumn(), key.LastRow() - key.FirstRow() + 1, key.LastColumn() - key.FirstColumn() + 1);
                                    range.SetNameInternal(key.GetDisplayName());
                                    m_efSet = key.GetRange().Worksheet;
                                    found = true;
                                }
                                else if (name.Length >= key.GetName().Length && name.IndexOf(':') != -1 && name.EndsWith(FeatureFlags.atbh(301642)))
                                {
                                    string normalized = name.Replace(FeatureFlags.atbh(301648), FeatureFlags.atbh(301656)).Replace(FeatureFlags.atbh(301662), FeatureFlags.atbh(301670));
                                    string head = normalized.Substring(0, key.GetName().Length);
                                    if (head == key.GetName())
                                    {
                                        int colon = normalized.IndexOf(':');
                                        string firstName = normalized.Substring(head.Length + 2, colon - head.Length - 3);
                                        string lastName = normalized.Substring(colon + 2, normalized.Length - colon - 4);
                                        // The two names are looked up among the entry's items; a
                                        // name that is not found gives -1, and the range is built
                                        // only when both are found.
                                        int firstColumn = key.GetItems().IndexOfName(firstName);
                                        int lastColumn = key.GetItems().IndexOfName(lastName);
                                        if (firstColumn != -1 && lastColumn != -1)
                                        {
                                            // The range keeps the entry's full row span but only
                                            // the chosen columns. For example, items 1 to 3 start
                                            // one column in and span 3 columns.
                                            range = sheet.SheetData().CreateRange(key.FirstRow(), key.FirstColumn() + firstColumn, key.LastRow() - key.FirstRow() + 1, lastColumn - firstColumn + 1);
                                            range.SetNameInternal(name);
                                            m_efSet = key.GetRange().Worksheet;
                                            found = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (!found)
                        {
                            MarkExternal();
                            return;
                        }
                    }
                    // Named-item and outline ranges alike get the reference name.
                    range.SetNameInternal(name);
                    ColumnDescriptor column = new ColumnDescriptor(m_dtTableSchema, m_efSet, name);
                    // Records that the reference had no sheet attribute.
                    if (sheetName == null)
                        column.namedWithoutSheet = true;
                    column.resolvedRange = range;
                    column.valueRange = range;
                    columns.Add(column);
                    ApplyRange(range);
                }
                // Replaces InputCells with this reference when one was resolved; early returns
                // skip this.
                CopyInputCells(columns);
            }
        }

        /// <summary>
        /// Prepares the reader and validates the root element, then records its namespace in
        /// atomized form for IsOwnElement.
        /// </summary>
        private void ReadRoot(XmlTextReader xnx)
        {
            // Turns off resolution of external DTDs and entities.
            xnx.XmlResolver = null;
            // Whitespace-only nodes that are not significant are dropped, so the child loops
            // mostly see elements and end tags.
            xnx.WhitespaceHandling = WhitespaceHandling.Significant;
            xnx.MoveToContent();
            string ns = xnx.NamespaceURI;
            // The namespace is checked before the root name. Both failures throw FormulaException.
            if (!EnumTextMapper.AcceptAnyName(ns))
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(301696) + ns);
            if (xnx.NodeType != XmlNodeType.Element || xnx.LocalName != FeatureFlags.atbh(301740))
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(301784));
            XmlNameTable nameTable = xnx.NameTable;
            // NameTable.Add returns the reader's own atomized string, so IsOwnElement can compare
            // namespaces by reference instead of by value.
            m_strDsgnNS = nameTable.Add(ns);
        }

        /// <summary>
        /// True only on a start or empty element whose local name matches; end tags with the same
        /// name do not match, and the namespace is ignored.
        /// </summary>
        private static bool IsElement(XmlTextReader xnx, int nameKey)
        {
            return xnx.LocalName == FeatureFlags.atbh(nameKey) && xnx.NodeType == XmlNodeType.Element;
        }

        private bool IsOwnElement(XmlTextReader xnx)
        {
            // Reference comparison works because the reader returns atomized namespace strings
            // from the same name table that ReadRoot used.
            return xnx.NodeType == XmlNodeType.Element && ReferenceEquals(xnx.NamespaceURI, m_strDsgnNS);
        }

        /// <summary>
        /// Stores a parsed index in one slot of an input cell; positions at or beyond the slot
        /// length are ignored. For example, with a slot of length 2, position 3 is dropped.
        /// </summary>
        private void SetInputIndex(int view, int position, string value)
        {
            int[] indexes = m_dtTableSchema.InputIndexes[view];
            if (position < indexes.Length)
                indexes[position] = EnumTextMapper.ParseInt(value);
        }

        /// <summary>
        /// Adds a token made of the path part and the owner text to a collection on the host and
        /// flags the table as external. Each call adds another token.
        /// </summary>
        private void MarkExternal()
        {
            SourceToken token = new SourceToken();
            token.Prefix = m_strDevPathPart;
            token.Text = m_strOwnerDC;
            m_dbMetaDBDsgn.kdy.mhl.mih.Add(token);
            m_dtTableSchema.IsExternal = true;
        }

        /// <summary>
        /// Resizes the table to a resolved range: CellCount and Columns both take Height, and
        /// RowCount is Width - 1. For example, Height 4 and Width 11 give 4 columns and a RowCount
        /// of 10.
        /// </summary>
        private void ApplyRange(Range2 range)
        {
            m_dtTableSchema.CellCount = m_dtTableSchema.Columns = range.Height;
            m_dtTableSchema.RowCount = range.Width - 1;
            // Uses whatever sheet m_efSet holds, so callers set it before calling this.
            m_dtTableSchema.Sheet = m_efSet;
            // Replaces any existing headers with an empty list sized to the new column count.
            m_dtTableSchema.Headers = new ArrayList(m_dtTableSchema.Columns);
        }

        /// <summary>
        /// Copies the resolved descriptors into a new typed InputCells array. An empty list leaves
        /// InputCells unchanged.
        /// </summary>
        private void CopyInputCells(ArrayList columns)
        {
            if (columns.Count != 0)
            {
                m_dtTableSchema.InputCells = new ColumnDescriptor[columns.Count];
                for (int i = 0; i < columns.Count; i++)
                    m_dtTableSchema.InputCells[i] = (ColumnDescriptor)columns[i];
            }
        }

        // Fields
        private string m_strDevPathPart;
        /// <summary>
        /// Destination list from the host's GetPivotCaches(), fixed at construction. ReadNode
        /// appends to it and raises its NextId.
        /// </summary>
        private EntryList2 m_dstSchema;
        /// <summary>
        /// The table being built. It is null until ReadNode creates it, and every reader writes
        /// into it.
        /// </summary>
        private DataTable2 m_dtTableSchema;
        /// <summary>
        /// Most recently resolved sheet. ApplyRange copies it into the table, and new column
        /// descriptors are given it.
        /// </summary>
        private Sheet m_efSet;
        private Metadata7.Workbook2 m_dbMetaDBDsgn;
        /// <summary>
        /// Atomized root namespace set by ReadRoot and compared by reference in IsOwnElement.
        /// </summary>
        private string m_strDsgnNS;
        private PackageArchive m_cjg;
        private HeaderRegistry m_cnv;
        /// <summary>
        /// Join path from the table attributes; LoadReferencedFile looks it up among the aliases.
        /// </summary>
        private string m_strJoinPath;
        private string m_strOwnerDC;
        private string m_DataContextDimObjectName;
    }
}
