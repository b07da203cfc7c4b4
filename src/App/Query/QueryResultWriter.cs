/*
 * Writes an XML document describing a link target. The root carries a template attribute and one
 * body, chosen by linkTarget.Kind. A Local target gets a workbook element with a name list, name
 * entries and row sets down to individual cells. An External target gets two path parts and its
 * external names, and a Remote target gets the first path part and its remote names. Each part is
 * gated by its own FeatureFlags.atbg check: some run only when the check returns true, others skip
 * when it does. linkTarget supplies all data; siteBuilder is read only to turn name entries into
 * formulas.
 */
namespace App.Query
{
    using System;
    using System.Collections;
    using System.Xml;
    using App.Spreadsheet3;
    using bcm;
    using bvo;
    using Cells4;
    using Codes3;
    using Config2;
    using Conversion;
    using EnumConverter = global::Conversion.EnumConverter;
    using Converters2;
    using cph;
    using Errors2;
    using Expressions;
    using id;
    using Links2;
    using Markup2;
    using Storage.Records;
    using Timelines;
    using Web.Build;

	internal class QueryResultWriter
    {
        private LinkTarget linkTarget;
        private SiteBuilder siteBuilder;

        /// <summary>
        /// Only stores the two references; nothing is written until WriteQueryDocument is called.
        /// </summary>
        internal QueryResultWriter(SiteBuilder builder, LinkTarget target)
			: base()
        {
            this.siteBuilder = builder;
            this.linkTarget = target;
        }

        [Flag(true)]
        internal void WriteQueryDocument(XmlTextWriter writer)
        {
            // The whole document, declaration included, is written only when
            // FeatureFlags.atbg(0x5dc0) returns true; otherwise the writer is left untouched.
            if (FeatureFlags.atbg(0x5dc0))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement(FeatureFlags.atbh(0xa0090));
                writer.WriteAttributeString(FeatureFlags.atbh(0xa00ac), EnumTextMapper.HeaderTemplate);
                // Each kind produces a different body element inside the same root.
                switch (this.linkTarget.Kind)
                {
                    case NameScope.Local:
                        this.WriteWorkbook(writer);
                        break;

                    case NameScope.External:
                        this.WriteExternalLink(writer);
                        break;

                    case NameScope.Remote:
                        this.WriteRemoteLink(writer);
                        break;

                    default:
                        // An unknown kind throws after the declaration and root start tag are
                        // already written, so the writer is left holding an unfinished document.
                        throw new FormulaException(ErrorCode.InvalidOperation, FeatureFlags.atbh(0xa00ba) + this.linkTarget.Kind);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }

        [Flag(true)]
        private void WriteWorkbook(XmlTextWriter writer)
        {
            writer.WriteStartElement(FeatureFlags.atbh(0xa00e8));
            // Uses the prefix, local name, namespace and value overload, passing null for the
            // namespace.
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0104), FeatureFlags.atbh(0xa0112), null, FeatureFlags.atbh(0xa0118));
            writer.WriteAttributeString(FeatureFlags.atbh(0xa01a2), FeatureFlags.atbh(0xa01ae));
            // The call order fixes the child order inside the workbook element: names, then name
            // entries, then rows.
            this.WriteNameList(writer);
            this.WriteNameEntries(writer);
            this.WriteRows(writer);
            writer.WriteEndElement();
        }

        [Flag(true)]
        private void WriteRows(XmlTextWriter writer)
        {
            // Rows are written only when FeatureFlags.atbg(0x5dc4) returns true.
            if (FeatureFlags.atbg(0x5dc4))
            {
                string[] names = this.linkTarget.Names;
                if ((names != null) && (names.Length != 0))
                {
                    int length = names.Length;
                    bool found = false;
                    // A first pass checks that at least one name resolves to a row set, so no
                    // empty container element is written when none does.
                    for (int i = 0; i < length; i++)
                    {
                        if (this.linkTarget.FindRowByName(names[i]) != null)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return;
                    }
                    writer.WriteStartElement(FeatureFlags.atbh(0xa01ba));
                    // The second pass writes only the names that resolve. The index attribute is
                    // the position in Names, so for names [a, b, c] with only a and c resolving,
                    // the indices written are 0 and 2.
                    for (int i = 0; i < length; i++)
                    {
                        RowSet rowSet = this.linkTarget.FindRowByName(names[i]);
                        if (rowSet == null)
                        {
                            continue;
                        }
                        writer.WriteStartElement(FeatureFlags.atbh(0xa01d6));
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa01ec), EnumTextMapper.FormatInt(i));
                        // The caption attribute appears only when the row set has attributes and a
                        // non-null caption value.
                        if ((rowSet.attributes != null))
                        {
                            object caption = rowSet.attributes.GetValue(AttributeKind.Caption);
                            if (caption != null)
                            {
                                writer.WriteAttributeString(FeatureFlags.atbh(0xa01fe), (string)caption);
                            }
                        }
                        if (rowSet.HasSamples)
                        {
                            ArrayList list = rowSet.samples;
                            int recordCount = list.Count;
                            for (int j = 0; j < recordCount; j++)
                            {
                                Record2 record = (Record2)list[j];
                                writer.WriteStartElement(FeatureFlags.atbh(0xa021a));
                                // Record ids are zero-based here and are written one-based, so id
                                // 0 is written as 1.
                                writer.WriteAttributeString(FeatureFlags.atbh(0xa0224), EnumTextMapper.FormatInt(record.GetRecordId() + 1));
                                if (record.HasEntries())
                                {
                                    ArrayList cells = record.ReadAllCells();
                                    int cellCount = cells.Count;
                                    for (int k = 0; k < cellCount; k++)
                                    {
                                        DynamicValue cell = (DynamicValue)cells[k];
                                        writer.WriteStartElement(FeatureFlags.atbh(0xa022a));
                                        // FormatCellAddress receives the unshifted record id, not
                                        // the one-based value written above, together with the
                                        // cell's Kind.
                                        writer.WriteAttributeString(FeatureFlags.atbh(0xa0236), SpreadsheetUtils.FormatCellAddress(record.GetRecordId(), cell.Kind));
                                        string key = null;
                                        string let = null;
                                        this.GetValueText(cell, out key, out let);
                                        // The kind attribute is omitted when the kind equals the
                                        // string from FeatureFlags.atbh(0xa023c).
                                        if (!(key == FeatureFlags.atbh(0xa023c)))
                                        {
                                            writer.WriteAttributeString(FeatureFlags.atbh(0xa0242), key);
                                        }
                                        // The value is written as a child element, not as an
                                        // attribute.
                                        writer.WriteElementString(FeatureFlags.atbh(0xa0248), let);
                                        writer.WriteEndElement();
                                    }
                                }
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Maps a cell value to a kind string and its text through the out parameters.
        /// </summary>
        private void GetValueText(DynamicValue value, out string kind, out string text)
        {
            // Both outputs start as null, so the early return below leaves the caller with null
            // kind and text.
            kind = null;
            text = null;
            if (FeatureFlags.atbg(0x5dc8))
            {
                return;
            }
            object data = value.agwa;
            switch (value.GetValueKind())
            {
                case CellKind.Boolean:
                    kind = FeatureFlags.atbh(0xa024e);
                    // True maps to the string from FeatureFlags.atbh(0xa025a) and false to the one
                    // from 0xa0254.
                    text = ((bool) data) ? FeatureFlags.atbh(0xa025a) : FeatureFlags.atbh(0xa0254);
                    break;

                case CellKind.Error:
                    kind = FeatureFlags.atbh(0xa0260);
                    text = EnumConverter.ErrorCodeText((ErrorValue) data);
                    break;

                // DateTime shares the number branch, so its data must be a boxed double or the
                // cast throws InvalidCastException.
                case CellKind.DateTime:
                case CellKind.Number:
                    kind = FeatureFlags.atbh(0xa0270);
                    text = EnumTextMapper.FormatDouble((double) data);
                    break;

                case CellKind.Text:
                    kind = FeatureFlags.atbh(0xa0276);
                    text = (string) data;
                    break;

                default:
                    kind = FeatureFlags.atbh(0xa0266);
                    // Any other kind falls back to the data's ToString().
                    text = data.ToString();
                    break;
            }
        }

        [Flag(true)]
        private void WriteNameList(XmlTextWriter writer)
        {
            string[] names = this.linkTarget.Names;
            // A null or empty Names array writes nothing, not even the container.
            if ((names != null) && (names.Length != 0))
            {
                writer.WriteStartElement(FeatureFlags.atbh(0xa0280));
                // One element per name, in array order, with no check for repeats.
                for (int i = 0; i < names.Length; i++)
                {
                    string name = names[i];
                    writer.WriteStartElement(FeatureFlags.atbh(0xa0298));
                    writer.WriteAttributeString(FeatureFlags.atbh(0xa02ae), name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        [Flag(true)]
        private void WriteNameEntries(XmlTextWriter writer)
        {
            // Name entries are skipped when FeatureFlags.atbg(0x5dcc) returns true.
            if (FeatureFlags.atbg(0x5dcc))
            {
                return;
            }
            ArrayList list = this.linkTarget.Items;
            if (list.Count != 0)
            {
                writer.WriteStartElement(FeatureFlags.atbh(0xa02b8));
                for (int i = 0; i < list.Count; i++)
                {
                    NameEntry entry = (NameEntry)list[i];
                    writer.WriteStartElement(FeatureFlags.atbh(0xa02d4));
                    writer.WriteAttributeString(FeatureFlags.atbh(0xa02ee), entry.GetName());
                    // Only indices 1 through 0xfffe are written, and each is shifted down by one:
                    // index 3 is written as "2", while 0 and 0xffff write no attribute.
                    if (((entry.GetSheetIndex() < 0xffff) && (entry.GetSheetIndex() > 0)))
                    {
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa02fa), EnumTextMapper.FormatInt(entry.GetSheetIndex() - 1));
                    }
                    // The formula is built against siteBuilder.project.Worksheets(); null or empty
                    // formulas write no attribute.
                    string str = entry.GetFormula(this.siteBuilder.project.Worksheets());
                    if (((str != null) && !(str == "")))
                    {
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa030c), str);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        [Flag(true)]
        private void WriteExternalLink(XmlTextWriter writer)
        {
            string secondPart;
            writer.WriteStartElement(FeatureFlags.atbh(0xa0320));
            // Both path parts are used here, each as its own attribute.
            this.linkTarget.SplitPathParts(out string firstPart, out secondPart);
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0332), FeatureFlags.atbh(0xa0340), null, FeatureFlags.atbh(0xa0346));
            writer.WriteAttributeString(FeatureFlags.atbh(0xa03d0), firstPart);
            writer.WriteAttributeString(FeatureFlags.atbh(0xa03e8), secondPart);
            this.WriteExternalNames(writer);
            writer.WriteEndElement();
        }

        [Flag(true)]
        private void WriteExternalNames(XmlTextWriter writer)
        {
            // External names are skipped when FeatureFlags.atbg(0x5dd0) returns true.
            if (FeatureFlags.atbg(0x5dd0))
            {
                return;
            }
            ArrayList list = this.linkTarget.Items;
            if (list.Count != 0)
            {
                writer.WriteStartElement(FeatureFlags.atbh(0xa03fc));
                for (int i = 0; i < list.Count; i++)
                {
                    NameEntry entry = (NameEntry)list[i];
                    writer.WriteStartElement(FeatureFlags.atbh(0xa0410));
                    writer.WriteAttributeString(FeatureFlags.atbh(0xa0422), entry.GetName());
                    // These attributes are written only when their test is true, so a missing
                    // attribute means false.
                    if (entry.IsOle())
                    {
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa042e), FeatureFlags.atbh(0xa0438));
                    }
                    if (entry.IsAdvise())
                    {
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa043e), FeatureFlags.atbh(0xa044e));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        [Flag(true)]
        private void WriteRemoteLink(XmlTextWriter writer)
        {
            string secondPart;
            writer.WriteStartElement(FeatureFlags.atbh(0xa0454));
            // Only firstPart is written for a remote link; secondPart is not used.
            this.linkTarget.SplitPathParts(out string firstPart, out secondPart);
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0466), FeatureFlags.atbh(0xa0474), null, FeatureFlags.atbh(0xa047a));
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0504), FeatureFlags.atbh(0xa0510));
            writer.WriteAttributeString(FeatureFlags.atbh(0xa051c), firstPart);
            this.WriteRemoteNames(writer);
            writer.WriteEndElement();
        }

        [Flag(true)]
        private void WriteRemoteNames(XmlTextWriter writer)
        {
            // Unlike WriteExternalNames, this body runs only when FeatureFlags.atbg(0x5dd4)
            // returns true.
            if (FeatureFlags.atbg(0x5dd4))
            {
                ArrayList list = this.linkTarget.Items;
                if (list.Count != 0)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(0xa052c));
                    for (int i = 0; i < list.Count; i++)
                    {
                        NameEntry entry = (NameEntry)list[i];
                        writer.WriteStartElement(FeatureFlags.atbh(0xa0540));
                        writer.WriteAttributeString(FeatureFlags.atbh(0xa0552), entry.GetName());
                        // As with external names, each attribute appears only when its test is
                        // true.
                        if (entry.IsAdvise())
                        {
                            writer.WriteAttributeString(FeatureFlags.atbh(0xa055e), FeatureFlags.atbh(0xa056e));
                        }
                        if (entry.IsPicture())
                        {
                            writer.WriteAttributeString(FeatureFlags.atbh(0xa0574), FeatureFlags.atbh(0xa058a));
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }
    }
}
