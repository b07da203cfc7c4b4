/*
 * Loads a workbook from an XML stream into a Metadata7.Workbook2 in two passes over the same
 * stream. The first pass only creates sheets named by the root's child elements. The second pass
 * rewinds and hands each top-level element to a reader method, which fills document properties,
 * palette colors, workbook names, styles and per-sheet content. Element readers are entered on
 * their element's start tag and consume it through the end tag, so each dispatch loop resumes on
 * the next sibling. Styles must be read before the cells, rows and columns that name them, because
 * styleIndexes only maps a style ID once that style has been added; colors from fonts, borders and
 * fills go through RegisterColor, and malformed input ends in FormulaException through
 * ThrowInvalid or ThrowUnexpectedElement.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using App.Data2;
using App.Formatting2;
using App.StyleConversion;
using App.Formulas4;
using App.Grid;
using App.Import;
using App.Model;
using App.Records2;
using App.Spreadsheet;
using App.Spreadsheet3;
using Codes3;
using Config2;
using Converters2;
using Documents.Properties;
using Errors2;
using Evaluation2;
using Excel.Comments.Authors;
using Excel.Comments.Model;
using Geometry3;
using Links;
using Metadata3;
using Ranges5;
using Spreadsheet.Columns;
using Spreadsheet2;
using Spreadsheet3;
using Spreadsheet8;
using XmlIo;

namespace cap
{
    /// <summary>
    /// Holds state for one read: the namespace strings atomized in the current reader's name table,
    /// the target workbook, the countdown palette slot and the style ID map. Every read overwrites
    /// these fields, so two reads running on one instance at the same time would share them.
    /// </summary>
    internal class WorkbookReader
    {
        /// <summary>
        /// Namespace URIs as returned by XmlNameTable.Add in InitializeReader, so they are the same
        /// atomized instances the reader hands out. sheetNamespace, excelNamespace and
        /// dataTypeNamespace are passed to GetAttribute to select namespaced attributes. They are
        /// reassigned for each pass because each pass builds a new reader with its own name table.
        /// </summary>
        private string rootNamespace;
        private string excelNamespace;
        private string sheetNamespace;
        private string officeNamespace;
        private string htmlNamespace;
        private string dataTypeNamespace;
        /// <summary>
        /// Target of every reader method; InitializeReader sets it, so it has to run before any
        /// element is read.
        /// </summary>
        private Metadata7.Workbook2 workbook;
        /// <summary>
        /// Next palette slot RegisterColor writes a new color into. It counts down and goes back to
        /// 55 once it drops below zero.
        /// </summary>
        private int nextPaletteIndex;
        /// <summary>
        /// Maps each style ID text from the document to the boxed int index of the workbook style
        /// made for it. Table, column, row and cell elements resolve their style IDs here, and
        /// ReadStyle resolves parent IDs here, which is why a style has to be defined before
        /// anything that names it.
        /// </summary>
        private Hashtable styleIndexes;

        /// <summary>
        /// Starts the palette countdown at slot 55 with an empty style map. ReadWorkbook replaces
        /// the map on each call but leaves the countdown where the previous read ended, so a reused
        /// instance keeps counting down.
        /// </summary>
        public WorkbookReader()
        {
            nextPaletteIndex = 55;
            styleIndexes = new Hashtable();
        }

        /// <summary>
        /// Reads the workbook in two passes. The stream must support seeking, since its Position is
        /// saved before the first pass and restored for the second; setting Position on a stream
        /// that cannot seek throws NotSupportedException. If MoveToContent throws on the first
        /// pass, InitializeReader returns false and nothing is read at all.
        /// </summary>
        public void ReadWorkbook(Stream stream, Metadata7.Workbook2 workbook)
        {
            XmlTextReader reader = null;
            try
            {
                // A fresh map per read, so style IDs from an earlier document cannot resolve in
                // this one.
                styleIndexes = new Hashtable();
                // Saved so the second pass restarts at the same byte rather than at offset zero;
                // this matters when the XML begins partway into the stream.
                long startPosition = stream.Position;
                reader = XmlStreamFactory.CreateStreamReader(stream);
                if (InitializeReader(workbook, reader))
                {
                    // First pass: creates the sheets in document order, so that when ReadWorksheet
                    // meets a sheet's content in the second pass it can find the sheet by name.
                    ReadWorksheetNames(reader, workbook);
                    // An XmlTextReader only moves forward, so the second pass needs a new reader
                    // over the rewound stream, and InitializeReader must atomize the namespace
                    // strings again in that reader's name table.
                    stream.Position = startPosition;
                    reader = XmlStreamFactory.CreateStreamReader(stream);
                    // The result is not checked here; the same bytes already passed the root check
                    // in the first pass.
                    InitializeReader(workbook, reader);
                    ReadWorkbookContent(reader);
                }
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// Prepares a reader for one pass. It stores the target workbook, sets whitespace handling,
        /// sets XmlResolver to null so no external DTD or entity is fetched, and adds the six
        /// namespace texts to the reader's name table. It then moves to the root: an exception from
        /// MoveToContent gives false and the caller quietly stops, while a root that is not an
        /// element with the expected local name raises ThrowInvalid with the reader's line number.
        /// </summary>
        private bool InitializeReader(Metadata7.Workbook2 workbook, XmlTextReader reader)
        {
            this.workbook = workbook;
            XmlNameTable nameTable = reader.NameTable;
            // With Significant, whitespace between elements is only reported where it is
            // significant, for example under xml:space preserve; MoveToContent passes over such
            // nodes, so the loops below meet elements, text and end tags.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.XmlResolver = null;
            // Add returns the atomized instance, so later namespace arguments match the strings
            // the reader itself uses.
            rootNamespace = nameTable.Add(FeatureFlags.GetText(302104));
            excelNamespace = nameTable.Add(FeatureFlags.GetText(302186));
            sheetNamespace = nameTable.Add(FeatureFlags.GetText(302266));
            officeNamespace = nameTable.Add(FeatureFlags.GetText(302358));
            htmlNamespace = nameTable.Add(FeatureFlags.GetText(302440));
            dataTypeNamespace = nameTable.Add(FeatureFlags.GetText(302506));
            try
            {
                // Any exception while reaching the first content node is turned into a false
                // result instead of an error.
                reader.MoveToContent();
            }
            catch
            {
                return false;
            }
            // Only the root's node type and local name are checked here, not its namespace.
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FeatureFlags.GetText(302592))
                ThrowInvalid(null, reader.LineNumber);
            return true;
        }

        /// <summary>
        /// First-pass reader. After ResetSheets on the inner book, each child element whose local
        /// name matches one fixed text gives a sheet: the name comes from an attribute matched by
        /// local name in any namespace, and the sheet is appended at GetSheetCount() with
        /// SetNameRaw. Other children are skipped whole. A matching element without the name
        /// attribute raises ThrowInvalid.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadWorksheetNames(XmlTextReader reader, Metadata7.Workbook2 workbook)
        {
            workbook.InnerBook().ResetSheets();
            // An empty root has no children to scan.
            if (reader.IsEmptyElement) return;
            // Moves from the root's start tag onto its first child node; the loop then runs until
            // the root's end tag.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Non-element content left after MoveToContent, such as text, is skipped one node
                // at a time.
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(302612))
                {
                    string name = null;
                    // Attributes are compared by local name only, so a prefixed attribute with the
                    // same local name also counts; when several match, the last one wins.
                    if (reader.HasAttributes)
                        while (reader.MoveToNextAttribute())
                            if (reader.LocalName == FeatureFlags.GetText(302634)) name = reader.Value;
                    // Checked after the full attribute scan, so the error carries the element's
                    // line.
                    if (name == null) ThrowInvalid(FeatureFlags.GetText(302646), reader.LineNumber);
                    if (reader.IsEmptyElement)
                    {
                        return;
                    }
                    reader.Skip();
                    // Inserting at the current sheet count appends, so sheet indexes follow
                    // element order.
                    Sheet sheet = workbook.InnerBook().InsertSheet(workbook.InnerBook().GetSheetCount());
                    sheet.SetNameRaw(name);
                }
                else reader.Skip();
            }
        }

        /// <summary>
        /// Second-pass dispatcher: each recognized top-level element goes to its reader, and
        /// unrecognized ones are skipped whole. Since every reader consumes its element through the
        /// end tag, the loop resumes on the next sibling. Style definitions have to come before
        /// worksheet elements in the document, because cell, row and table style IDs are resolved
        /// against styleIndexes as they are read.
        /// </summary>
        private void ReadWorkbookContent(XmlTextReader reader)
        {
            // An empty root has no content; otherwise Read moves onto the first child node.
            if (reader.IsEmptyElement) return;
            reader.Read();
            // Reset once per content pass, before any child is read.
            sq.ProgressTracker.Reset();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(302708)) ReadDocumentProperties(reader);
                else if (reader.LocalName == FeatureFlags.GetText(302748)) ReadCustomDocumentProperties(reader);
                else if (reader.LocalName == FeatureFlags.GetText(302800)) ReadExcelWorkbook(reader);
                else if (reader.LocalName == FeatureFlags.GetText(302830)) ReadStyles(reader);
                else if (reader.LocalName == FeatureFlags.GetText(302846)) ReadNames(reader, workbook);
                else if (reader.LocalName == FeatureFlags.GetText(302860)) ReadWorksheet(reader);
                else if (reader.LocalName == FeatureFlags.GetText(302882)) ReadDocumentSettings(reader);
                else reader.Skip();
            }
        }

        /// <summary>
        /// Looks only for the colors child and hands it to ReadColors; all other children are
        /// skipped. An empty element is still skipped, so the caller's loop moves past it just as
        /// it does after a full read.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadDocumentSettings(XmlTextReader reader)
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
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetText(302930)) ReadColors(reader);
                else reader.Skip();
            }
            // Consumes this element's end tag so the caller's loop continues with the next
            // sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Hands each color child to ReadColor and skips anything else; like its caller, it
        /// consumes its own end tag.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadColors(XmlTextReader reader)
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
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetText(302946)) ReadColor(reader);
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads an index text and an RGB text from two child elements and, when both are present,
        /// writes that color into the workbook palette at that index. A leading '#' is dropped
        /// before hex parsing, so "#336699" and "336699" pass the same text to ParseHexColor.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadColor(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            string index = null;
            string rgb = null;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Children are matched by local name; a repeated index or RGB child replaces the
                // earlier text.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(302960)) index = reader.ReadElementString();
                else if (reader.LocalName == FeatureFlags.GetText(302974)) rgb = reader.ReadElementString();
                else reader.Skip();
            }
            reader.ReadEndElement();
            // Both parts are required; a color element with only one of them is read and
            // discarded.
            if (index != null && rgb != null)
            {
                // Any exception here is swallowed: indexing rgb[0] on an empty RGB text, a hex
                // text ParseHexColor rejects, an index int.Parse cannot read, or an exception from
                // SetPaletteColor. That palette slot is then left as it was and loading continues.
                try
                {
                    if (rgb[0] == '#') rgb = rgb.Substring(1);
                    Color color = EnumTextMapper.ParseHexColor(rgb);
                    int paletteIndex = int.Parse(index);
                    workbook.SetPaletteColor(color, paletteIndex);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads workbook-level names. For each matching child that has attributes, a name
        /// attribute and a formula attribute are taken; the formula is converted from R1C1 to A1
        /// with -1, -1 as base row and column, the name is added with -1 as the first Add argument
        /// (ReadSheetNames passes the sheet index there), and the converted text is stored with
        /// SetDecodedText. Entries missing either attribute are skipped without error.
        /// </summary>
        private void ReadNames(XmlTextReader reader, Metadata7.Workbook2 workbook)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(302984) && reader.HasAttributes)
                {
                    string name = null;
                    string formula = null;
                    // Attributes are taken in document order; the formula is converted as soon as
                    // it is met, so the order of the two attributes does not matter.
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.LocalName == FeatureFlags.GetText(303008)) name = reader.Value;
                        else if (reader.LocalName == FeatureFlags.GetText(303020)) formula = FormulaTools.ConvertR1C1ToA1(reader.Value, -1, -1);
                    }
                    // Nothing is added unless both attributes were found.
                    if (name != null && formula != null)
                    {
                        int index = workbook.InnerBook().Names().Add(-1, name);
                        PokemonRecord record = workbook.InnerBook().Names().Get(index);
                        record.SetDecodedText(formula);
                    }
                    // MoveToNextAttribute left the reader on the last attribute; MoveToElement
                    // returns to the element so Skip passes the whole element, children included.
                    reader.MoveToElement();
                    reader.Skip();
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Sets built-in document properties from child elements, choosing each property by the
        /// child's position in Converters4.DocumentPropertyNames. Positions 0 to 15, 17, 18 and 20
        /// to 23 have setters; a child found at 16 or 19 has its text read and dropped. Integer and
        /// date values use int.Parse and DateTime.Parse under the current culture.
        /// </summary>
        private void ReadDocumentProperties(XmlTextReader reader)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else
                {
                    string[] names = Converters4.DocumentPropertyNames;
                    int index = 0;
                    // The match test runs before the last-position test, so a name at the final
                    // position is still accepted; any other name throws on the last comparison, so
                    // an unknown child element stops the whole load.
                    for (; index < names.Length; index++)
                    {
                        if (reader.LocalName == names[index]) break;
                        if (index == names.Length - 1) ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
                    }
                    if (index == names.Length) continue;

                    // ReadElementString consumes the element and returns its text; it throws
                    // XmlException if the element has child elements.
                    string value = reader.ReadElementString();
                    PropertyBag properties = workbook.InnerBook().BuiltInProperties();
                    // A FormatException leaves that one property unset and the loop goes on; any
                    // other exception, such as OverflowException from int.Parse, is not caught
                    // here.
                    try
                    {
                        switch (index)
                        {
                            case 0:
                                properties.SetAlias(value);
                                break;
                            case 1:
                                properties.SetTag(value);
                                break;
                            case 2:
                                properties.SetTitle(value);
                                break;
                            case 3:
                                properties.SetVersion(value);
                                break;
                            case 4:
                                properties.SetOwner(value);
                                break;
                            case 5:
                                properties.SetLabel(value);
                                break;
                            case 6:
                                properties.SetRevision(int.Parse(value));
                                break;
                            case 7:
                                properties.SetReference(value);
                                break;
                            case 8:
                                properties.SetWeight(int.Parse(value));
                                break;
                            case 9:
                                properties.SetModifiedDate(DateTime.Parse(value));
                                break;
                            case 10:
                                properties.SetCreatedDate(DateTime.Parse(value));
                                break;
                            case 11:
                                properties.SetExpiryDate(DateTime.Parse(value));
                                break;
                            case 12:
                                properties.SetSequence(int.Parse(value));
                                break;
                            case 13:
                                properties.SetRank(int.Parse(value));
                                break;
                            case 14:
                                properties.SetHeight(int.Parse(value));
                                break;
                            case 15:
                                properties.SetCategory(value);
                                break;
                            case 17:
                                properties.SetStatus(value);
                                break;
                            case 18:
                                properties.SetComment(value);
                                break;
                            case 20:
                                properties.SetNotes(value);
                                break;
                            case 21:
                                properties.SetWidth(int.Parse(value));
                                break;
                            case 22:
                                properties.SetPriority(int.Parse(value));
                                break;
                            case 23:
                                properties.SetOrdinal(int.Parse(value));
                                break;
                        }
                    }
                    catch (FormatException)
                    {
                    }
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads each child element as a custom property named by its local name, typed by an
        /// attribute in dataTypeNamespace. With no type, or with the one type text treated as
        /// plain, the value is stored as text; three other type texts store a DateTime, a double
        /// from EnumTextMapper.ParseDouble or a bool. A link attribute first creates a mapped
        /// property through SetMappedValue, and the value is then set on that object instead of
        /// through the named setters. An unrecognized type, or a value its parser rejects, raises
        /// ThrowInvalid.
        /// </summary>
        private void ReadCustomDocumentProperties(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else
                {
                    Binding.ParameterSet properties = workbook.InnerBook().CustomProperties();
                    string type = null;
                    string linkSource = null;
                    if (reader.HasAttributes)
                    {
                        // The link attribute is looked up without a namespace and the type only in
                        // dataTypeNamespace, so a type attribute in any other namespace is not
                        // seen and the value stays text.
                        linkSource = reader.GetAttribute(FeatureFlags.GetText(303040));
                        type = reader.GetAttribute(FeatureFlags.GetText(303052), dataTypeNamespace);
                    }
                    // This one type text is handled exactly like an absent type.
                    if (type == FeatureFlags.GetText(303060)) type = null;
                    // Captured before ReadElementString moves the reader past the element, so a
                    // parse error later reports the line where the property began.
                    int lineNumber = reader.LineNumber;
                    string name = reader.LocalName;
                    string value = reader.ReadElementString();
                    CustomProperty linked = null;
                    // The mapped property is created before the value is parsed, so it exists even
                    // if parsing then fails.
                    if (linkSource != null) linked = properties.SetMappedValue(name, linkSource);
                    try
                    {
                        if (type == null)
                        {
                            if (linked == null) properties.SetText(name, value);
                            else linked.SetValue(value);
                        }
                        else if (type == FeatureFlags.GetText(303076))
                        {
                            if (linked == null) properties.SetDate(name, DateTime.Parse(value));
                            else linked.SetValue(DateTime.Parse(value));
                        }
                        else if (type == FeatureFlags.GetText(303102))
                        {
                            if (linked == null) properties.SetDecimal(name, EnumTextMapper.ParseDouble(value));
                            else linked.SetValue(EnumTextMapper.ParseDouble(value));
                        }
                        else if (type == FeatureFlags.GetText(303116))
                        {
                            // Only the one exact false text gives false; every other value,
                            // whatever its spelling, gives true.
                            if (linked == null) properties.SetFlag(name, value != FeatureFlags.GetText(303180));
                            else linked.SetValue(value != FeatureFlags.GetText(303186));
                        }
                        else ThrowInvalid(FeatureFlags.GetText(303134) + type + FeatureFlags.GetText(303174), reader.LineNumber);
                    }
                    catch (FormatException)
                    {
                        // Reports the saved start line together with the rejected value and the
                        // type text.
                        ThrowInvalid(FeatureFlags.GetText(303192) + value + FeatureFlags.GetText(303198) + type, lineNumber);
                        break;
                    }
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Applies workbook window and calculation settings. Three elements act by presence alone
        /// and hide the horizontal scroll bar, the vertical scroll bar and the sheet tabs; their
        /// content is ignored. Other children are skipped.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadExcelWorkbook(XmlTextReader reader)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else
                {
                    string value = null;
                    string name = reader.LocalName;
                    if (name == FeatureFlags.GetText(303236))
                    {
                        workbook.Settings().SetHorizontalScrollBarVisible(false);
                        reader.Skip();
                    }
                    else if (name == FeatureFlags.GetText(303286))
                    {
                        workbook.Settings().SetVerticalScrollBarVisible(false);
                        reader.Skip();
                    }
                    else if (name == FeatureFlags.GetText(303332))
                    {
                        workbook.Settings().SetTabsVisible(false);
                        reader.Skip();
                    }
                    else if (name == FeatureFlags.GetText(303368))
                    {
                        value = reader.ReadElementString();
                        // ushort.Parse throws OverflowException for a negative or above-65535
                        // value and FormatException for a non-number; neither is caught here.
                        workbook.InnerBook().SetActiveSheetIndex(ushort.Parse(value));
                    }
                    else if (name == FeatureFlags.GetText(303394))
                    {
                        value = reader.ReadElementString();
                        // Two texts switch the calculation mode to SemiAutomatic or Manual; any
                        // other text leaves the mode unchanged.
                        if (value == FeatureFlags.GetText(303472)) workbook.Settings().SetCalculationMode(de.AuthMode.SemiAutomatic);
                        else if (value == FeatureFlags.GetText(303524)) workbook.Settings().SetCalculationMode(de.AuthMode.Manual);
                    }
                    else if (name == FeatureFlags.GetText(303420)) reader.Skip();
                    else reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads the style list. Each allowed child goes to ReadStyle and any other element raises
        /// ThrowUnexpectedElement, so this container is strict where most others skip unknown
        /// children. Styles are registered in document order, which is why a parent style has to
        /// appear before the styles that name it.
        /// </summary>
        private void ReadStyles(XmlTextReader reader)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(303562)) ReadStyle(reader);
                else ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Builds one CellStyle and records its ID in styleIndexes. With a parent ID the style
        /// starts as a copy of the parent's workbook style; child elements then override parts of
        /// it, chosen by position in Converters4.StyleElementNames: 0 alignment, 1 borders, 2 font,
        /// 3 interior, 4 number format, 5 protection. The finished style is stored in one of three
        /// ways: one style name overwrites workbook slot 0 and is also added as a named style, one
        /// ID overwrites slot 15, and every other style is appended with AddStyle.
        /// </summary>
        private void ReadStyle(XmlTextReader reader)
        {
            // The ID is read in sheetNamespace only; without it the style cannot be referenced and
            // ThrowInvalid is raised.
            string value = reader.GetAttribute(FeatureFlags.GetText(303576), sheetNamespace);
            if (value == null) ThrowInvalid(FeatureFlags.GetText(303584), reader.LineNumber);
            // A repeated ID is reported with its text and line here, before styleIndexes.Add could
            // meet the same key again.
            if (styleIndexes.Contains(value)) ThrowInvalid(FeatureFlags.GetText(303658) + value + FeatureFlags.GetText(303702), reader.LineNumber);
            string styleId = value;
            Formatting3.CellStyle style = new Formatting3.CellStyle(workbook.InnerBook());
            string parentId = reader.GetAttribute(FeatureFlags.GetText(303708), sheetNamespace);
            int parentIndex = 0;
            if (parentId != null)
            {
                // The parent ID must already be in styleIndexes, that is, the parent style has to
                // come earlier in the document; its workbook index is also stored as this style's
                // parent index.
                parentIndex = (int)styleIndexes[parentId];
                Formatting3.CellStyle parent = workbook.InnerBook().GetStyle(parentIndex);
                if (parent == null) ThrowInvalid(FeatureFlags.GetText(303724) + parentId + FeatureFlags.GetText(303798), reader.LineNumber);
                // CopyFrom runs before this style's own name and parent index are set, so those
                // two values are never taken from the parent.
                style.CopyFrom(parent);
            }
            string styleName = reader.GetAttribute(FeatureFlags.GetText(303804), sheetNamespace);
            // Name and parent index are written for every style, a null name and parent index 0
            // included.
            style.SetStyleNameValue(styleName);
            style.SetParentIndex(parentIndex);
            // An empty style element has no overrides and is appended with AddStyle straight away,
            // without the slot 0 and slot 15 checks applied to styles with children.
            if (reader.IsEmptyElement)
            {
                int index = workbook.InnerBook().AddStyle(style);
                styleIndexes.Add(styleId, index);
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else
                {
                    // The lookup throws on the last comparison when nothing matched, so an unknown
                    // child of a style stops the load.
                    string[] names = Converters4.StyleElementNames;
                    int elementIndex = 0;
                    for (; elementIndex < names.Length; elementIndex++)
                    {
                        if (reader.LocalName == names[elementIndex]) break;
                        if (elementIndex == names.Length - 1) ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
                    }
                    if (elementIndex == names.Length) continue;

                    switch (elementIndex)
                    {
                        case 0:
                            ReadAlignment(reader, style);
                            break;
                        case 1:
                            ReadBorders(reader, style);
                            break;
                        case 2:
                            ReadFont(reader, style);
                            break;
                        case 3:
                            ReadInterior(reader, style);
                            break;
                        case 4:
                            ReadNumberFormat(reader, style);
                            break;
                        case 5:
                            // Locked is true unless the attribute equals the false text or is
                            // empty, so an absent attribute (null) also gives true; hidden comes
                            // from an excelNamespace attribute and is only changed when present.
                            value = reader.GetAttribute(FeatureFlags.GetText(303816), sheetNamespace);
                            style.SetLocked(value != FeatureFlags.GetText(303838) && value != "");
                            value = reader.GetAttribute(FeatureFlags.GetText(303844), excelNamespace);
                            if (value != null) style.SetHidden(value != FeatureFlags.GetText(303870) && value != "");
                            reader.Skip();
                            break;
                    }
                }
            }
            // A style carrying this one name overwrites workbook slot 0 and has its sheet-index
            // flag cleared; a copy with the flag set is added as a named style, and the ID is
            // mapped to 15 rather than 0.
            if (style.StyleName() != null && style.StyleName() == FeatureFlags.GetText(303876))
            {
                workbook.InnerBook().Styles().SetAt(0, style);
                style.SetSheetIndexFlag(false);
                Formatting3.CellStyle namedStyle = new Formatting3.CellStyle(workbook.InnerBook());
                namedStyle.CopyFrom(style);
                namedStyle.SetSheetIndexFlag(true);
                workbook.InnerBook().AddNamedStyle(namedStyle);
                styleIndexes.Add(styleId, 15);
            }
            else if (styleId == FeatureFlags.GetText(303892))
            {
                // A style whose ID equals one fixed text overwrites slot 15, so cells naming
                // either this ID or the slot 0 style above resolve to index 15.
                workbook.InnerBook().Styles().SetAt(15, style);
                styleIndexes.Add(styleId, 15);
            }
            else
            {
                // The index AddStyle returns is what cells, rows and columns later receive through
                // styleIndexes.
                int index = workbook.InnerBook().AddStyle(style);
                styleIndexes.Add(styleId, index);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads alignment from attributes only; any child content is skipped at the end.
        /// Horizontal, vertical and reading-order texts map to enum members, rotation is parsed as
        /// a double, and shrink, wrap and indent follow. Parse failures raise ThrowInvalid with the
        /// text being parsed.
        /// </summary>
        private void ReadAlignment(XmlTextReader reader, Formatting3.CellStyle style)
        {
            if (reader.HasAttributes)
            {
                string value = null;
                try
                {
                    value = reader.GetAttribute(FeatureFlags.GetText(303910), sheetNamespace);
                    if (value != null)
                    {
                        // Horizontal values map to line-style members; two texts both give
                        // Justify, one text leaves the alignment unchanged, and any other value
                        // raises ThrowInvalid.
                        if (value == FeatureFlags.GetText(303934)) style.SetHorizontalAlignment(rv.LineStyle.CenterAcross);
                        else if (value == FeatureFlags.GetText(303980)) style.SetHorizontalAlignment(rv.LineStyle.Fill);
                        else if (value == FeatureFlags.GetText(303992)) style.SetHorizontalAlignment(rv.LineStyle.Left);
                        else if (value == FeatureFlags.GetText(304004)) style.SetHorizontalAlignment(rv.LineStyle.Right);
                        else if (value == FeatureFlags.GetText(304018) || value == FeatureFlags.GetText(304036)) style.SetHorizontalAlignment(rv.LineStyle.Justify);
                        else if (value == FeatureFlags.GetText(304076)) style.SetHorizontalAlignment(rv.LineStyle.Distributed);
                        else if (value == FeatureFlags.GetText(304102)) style.SetHorizontalAlignment(rv.LineStyle.Center);
                        else if (value != FeatureFlags.GetText(304118)) ThrowInvalid(FeatureFlags.GetText(304140) + value + FeatureFlags.GetText(304194), reader.LineNumber);
                    }
                    // Unknown vertical values are ignored instead of raising an error, unlike
                    // horizontal ones.
                    value = reader.GetAttribute(FeatureFlags.GetText(304200), sheetNamespace);
                    if (value != null)
                    {
                        if (value == FeatureFlags.GetText(304242)) style.SetTextAlignment(rv.LineStyle.Top);
                        else if (value == FeatureFlags.GetText(304252)) style.SetTextAlignment(rv.LineStyle.Bottom);
                        else if (value == FeatureFlags.GetText(304268)) style.SetTextAlignment(rv.LineStyle.Center);
                        else if (value == FeatureFlags.GetText(304284) || value == FeatureFlags.GetText(304302)) style.SetTextAlignment(rv.LineStyle.Justify);
                        else if (value == FeatureFlags.GetText(304342)) style.SetTextAlignment(rv.LineStyle.Distributed);
                    }
                    value = reader.GetAttribute(FeatureFlags.GetText(304368), sheetNamespace);
                    // The parsed double is truncated toward zero by the int cast: 45.9 becomes 45
                    // and -30.5 becomes -30.
                    if (value != null) style.SetRotationAngle((int)EnumTextMapper.ParseDouble(value));
                    value = reader.GetAttribute(FeatureFlags.GetText(304384), sheetNamespace);
                    if (value != null)
                    {
                        // Two texts set left-to-right or right-to-left; anything else leaves the
                        // reading order unchanged.
                        if (value == FeatureFlags.GetText(304412)) style.SetReadingOrder(jf.AlignmentKind.LeftToRight);
                        else if (value == FeatureFlags.GetText(304438)) style.SetReadingOrder(jf.AlignmentKind.RightToLeft);
                    }
                    value = reader.GetAttribute(FeatureFlags.GetText(304464), sheetNamespace);
                    // Presence alone counts, whatever the value; because this attribute is read
                    // after the rotation attribute, its 255 replaces any angle set above.
                    if (value != null) style.SetRotationAngle(255);
                    value = reader.GetAttribute(FeatureFlags.GetText(304492), sheetNamespace);
                    // Shrink and wrap are true when present and neither the false text nor empty;
                    // when absent they keep the value copied from the parent.
                    if (value != null) style.SetShrinkToFit(value != FeatureFlags.GetText(304518) && value != "");
                    value = reader.GetAttribute(FeatureFlags.GetText(304524), sheetNamespace);
                    if (value != null) style.SetWrapText(value != FeatureFlags.GetText(304544) && value != "");
                    value = reader.GetAttribute(FeatureFlags.GetText(304550), sheetNamespace);
                    if (value != null) style.SetIndentLevel(int.Parse(value));
                }
                catch (FormatException)
                {
                    // value still holds the last attribute text read, which is the one that failed
                    // to parse.
                    ThrowInvalid(FeatureFlags.GetText(304566) + value + FeatureFlags.GetText(304600), reader.LineNumber);
                }
            }
            // Skip moves past the element in every non-throwing case, with or without attributes.
            reader.Skip();
        }

        /// <summary>
        /// Sets each edge's line style and color from its border child. The position attribute
        /// picks the edge and an unknown position raises ThrowInvalid; the line style comes from a
        /// style-name attribute combined with a numeric weight. Unknown non-empty style names and
        /// any child other than a border raise errors.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadBorders(XmlTextReader reader, Formatting3.CellStyle style)
        {
            if (reader.IsEmptyElement)
            {
                // An empty borders element on a style with a parent clears inherited borders: if
                // the Borders attribute is set on the copied style, every edge becomes None. A
                // style without a parent keeps the borders the new CellStyle started with.
                if (style.ParentIndex() > 0 && style.IsAttributeSet(aui.FormatFlag.Borders)) style.Borders().SetAllLineStyles(ajs.BorderLineStyle.None);
                reader.Skip();
                return;
            }
            reader.Read();
            string value = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else
                {
                    try
                    {
                        if (reader.LocalName == FeatureFlags.GetText(304606))
                        {
                            // Left is only the starting value; every unmatched position throws, so
                            // the edge is one of the six set below.
                            atl.BorderEdge edge = atl.BorderEdge.Left;
                            value = reader.GetAttribute(FeatureFlags.GetText(304622), sheetNamespace);
                            if (value == FeatureFlags.GetText(304642)) edge = atl.BorderEdge.Left;
                            else if (value == FeatureFlags.GetText(304654)) edge = atl.BorderEdge.Top;
                            else if (value == FeatureFlags.GetText(304664)) edge = atl.BorderEdge.Right;
                            else if (value == FeatureFlags.GetText(304678)) edge = atl.BorderEdge.Bottom;
                            else if (value == FeatureFlags.GetText(304694)) edge = atl.BorderEdge.DiagonalDown;
                            else if (value == FeatureFlags.GetText(304722)) edge = atl.BorderEdge.DiagonalUp;
                            else ThrowInvalid(FeatureFlags.GetText(304752) + value + FeatureFlags.GetText(304786), reader.LineNumber);

                            // The style name defaults to one fixed text when its attribute is
                            // absent.
                            string lineStyleName = FeatureFlags.GetText(304792);
                            double weight = 1d;
                            value = reader.GetAttribute(FeatureFlags.GetText(304804), sheetNamespace);
                            if (value != null) lineStyleName = value;
                            // A present weight is parsed; an absent weight becomes 0, which lands
                            // in the thinnest class of each weighted style below.
                            value = reader.GetAttribute(FeatureFlags.GetText(304826), sheetNamespace);
                            if (value != null) weight = EnumTextMapper.ParseDouble(value);
                            else weight = 0d;

                            // Starts at None, so an empty style name leaves the edge at None
                            // without an error.
                            ajs.BorderLineStyle lineStyle = ajs.BorderLineStyle.None;
                            if (lineStyleName == FeatureFlags.GetText(304842)) lineStyle = ajs.BorderLineStyle.None;
                            else if (lineStyleName == FeatureFlags.GetText(304854))
                            {
                                // Weight picks the width for this style name: up to 0.5 Hair, up
                                // to 1 Thin, up to 2 Medium, above that Thick; a weight of 1.5
                                // gives Medium and a missing weight gives Hair.
                                if (weight <= 0.5) lineStyle = ajs.BorderLineStyle.Hair;
                                else if (weight <= 1d) lineStyle = ajs.BorderLineStyle.Thin;
                                else if (weight <= 2d) lineStyle = ajs.BorderLineStyle.Medium;
                                else lineStyle = ajs.BorderLineStyle.Thick;
                            }
                            else if (lineStyleName == FeatureFlags.GetText(304878))
                            {
                                // Up to 1 gives Dashed and anything heavier MediumDashed, so
                                // weight 2 gives MediumDashed.
                                if (weight <= 1d) lineStyle = ajs.BorderLineStyle.Dashed;
                                else lineStyle = ajs.BorderLineStyle.MediumDashed;
                            }
                            else if (lineStyleName == FeatureFlags.GetText(304890))
                            {
                                // Up to 0.8 gives Hair and above it Dotted; a missing weight and
                                // 0.75 both give Hair.
                                if (weight <= 0.8) lineStyle = ajs.BorderLineStyle.Hair;
                                else lineStyle = ajs.BorderLineStyle.Dotted;
                            }
                            else if (lineStyleName == FeatureFlags.GetText(304900))
                            {
                                // Same split at 1 as the dashed style: DashDot or MediumDashDot.
                                if (weight <= 1d) lineStyle = ajs.BorderLineStyle.DashDot;
                                else lineStyle = ajs.BorderLineStyle.MediumDashDot;
                            }
                            else if (lineStyleName == FeatureFlags.GetText(304918))
                            {
                                // Same split at 1: DashDotDot or MediumDashDotDot.
                                if (weight <= 1d) lineStyle = ajs.BorderLineStyle.DashDotDot;
                                else lineStyle = ajs.BorderLineStyle.MediumDashDotDot;
                            }
                            else if (lineStyleName == FeatureFlags.GetText(304942)) lineStyle = ajs.BorderLineStyle.SlantedDashDot;
                            else if (lineStyleName == FeatureFlags.GetText(304970)) lineStyle = ajs.BorderLineStyle.Double;
                            else if (lineStyleName != "") ThrowInvalid(FeatureFlags.GetText(304986) + value + FeatureFlags.GetText(305020), reader.LineNumber);

                            // Applied even when the result is None, so naming an edge here can
                            // clear a border inherited from the parent.
                            style.Borders().Get(edge).SetLineStyle(lineStyle);
                            value = reader.GetAttribute(FeatureFlags.GetText(305026), sheetNamespace);
                            // Border colors go through RegisterColor, so a color not yet in the
                            // palette takes the next countdown slot.
                            if (value != null) style.Borders().Get(edge).SetColor(RegisterColor(ColorTranslator.FromHtml(value)));
                            reader.Skip();
                        }
                        else ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
                    }
                    catch (FormatException)
                    {
                        ThrowInvalid(FeatureFlags.GetText(305040) + value + FeatureFlags.GetText(305074), reader.LineNumber);
                    }
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads font attributes into the style's CellFormat. Bold, italic and the SetDefaultWrap
        /// flag are written on every call: true only when the attribute is present and neither the
        /// false text nor empty, so a font element without them turns off values copied from a
        /// parent. Color, name, size, underline and the tint attribute only change the format when
        /// present.
        /// </summary>
        private void ReadFont(XmlTextReader reader, Formatting3.CellStyle style)
        {
            CellFormat font = style.Properties();
            string value = null;
            try
            {
                value = reader.GetAttribute(FeatureFlags.GetText(305080), sheetNamespace);
                font.SetBold(value != null && value != FeatureFlags.GetText(305092) && value != "");
                value = reader.GetAttribute(FeatureFlags.GetText(305098), sheetNamespace);
                // An empty color, or one whose upper-case form equals one fixed text, leaves the
                // font color unchanged; any other value goes through ColorTranslator.FromHtml and
                // RegisterColor.
                if (value != null && value != "" && value.ToUpper() != FeatureFlags.GetText(305112)) font.SetColor(RegisterColor(ColorTranslator.FromHtml(value)));
                value = reader.GetAttribute(FeatureFlags.GetText(305134), sheetNamespace);
                if (value != null) font.ApplyFontName(value);
                value = reader.GetAttribute(FeatureFlags.GetText(305154), sheetNamespace);
                font.SetItalic(value != null && value != FeatureFlags.GetText(305170) && value != "");
                value = reader.GetAttribute(FeatureFlags.GetText(305176), sheetNamespace);
                if (value != null) font.SetFontSize(EnumTextMapper.ParseDouble(value));
                value = reader.GetAttribute(FeatureFlags.GetText(305188), sheetNamespace);
                font.SetDefaultWrap(value != null && value != FeatureFlags.GetText(305218) && value != "");
                value = reader.GetAttribute(FeatureFlags.GetText(305224), sheetNamespace);
                if (value != null)
                {
                    k.UnderlineStyle underline = k.UnderlineStyle.None;
                    if (value == FeatureFlags.GetText(305246)) underline = k.UnderlineStyle.None;
                    else if (value == FeatureFlags.GetText(305258)) underline = k.UnderlineStyle.Single;
                    else if (value == FeatureFlags.GetText(305274)) underline = k.UnderlineStyle.Double;
                    else if (value == FeatureFlags.GetText(305290)) underline = k.UnderlineStyle.Accounting;
                    else if (value == FeatureFlags.GetText(305326)) underline = k.UnderlineStyle.DoubleAccounting;
                    else ThrowInvalid(FeatureFlags.GetText(305362) + value + FeatureFlags.GetText(305396), reader.LineNumber);
                    // The underline choice is stored through the SetNumberFormat overload that
                    // takes an UnderlineStyle; an unknown underline text raises ThrowInvalid
                    // before this line.
                    font.SetNumberFormat(underline);
                }
                value = reader.GetAttribute(FeatureFlags.GetText(305402), sheetNamespace);
                if (value != null)
                {
                    // One text clears both tint flags; the other two each set one flag without
                    // clearing the other, so a flag copied from the parent can stay set beside it.
                    if (value == FeatureFlags.GetText(305432))
                    {
                        font.SetNegativeTint(false);
                        font.SetPositiveTint(false);
                    }
                    else if (value == FeatureFlags.GetText(305444)) font.SetNegativeTint(true);
                    else if (value == FeatureFlags.GetText(305466)) font.SetPositiveTint(true);
                    else ThrowInvalid(FeatureFlags.GetText(305492) + value + FeatureFlags.GetText(305526), reader.LineNumber);
                }
            }
            catch (FormatException)
            {
                ThrowInvalid(FeatureFlags.GetText(305532) + value + FeatureFlags.GetText(305566), reader.LineNumber);
            }
            reader.Skip();
        }

        /// <summary>
        /// Sets the fill pattern and its colors. An absent pattern, or one fixed text, gives None,
        /// and an unknown text raises ThrowInvalid. Colors are placed according to the pattern just
        /// set.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadInterior(XmlTextReader reader, Formatting3.CellStyle style)
        {
            string value = reader.GetAttribute(FeatureFlags.GetText(305572), sheetNamespace);
            // Each recognized text maps to one BorderStyle2 member; the chain is tested top to
            // bottom and the first match wins.
            if (value == null || value == FeatureFlags.GetText(305590)) style.SetFillPattern(bty.BorderStyle2.None);
            else if (value == FeatureFlags.GetText(305602)) style.SetFillPattern(bty.BorderStyle2.Solid);
            else if (value == FeatureFlags.GetText(305616)) style.SetFillPattern(bty.BorderStyle2.Gray75);
            else if (value == FeatureFlags.GetText(305632)) style.SetFillPattern(bty.BorderStyle2.Gray50);
            else if (value == FeatureFlags.GetText(305648)) style.SetFillPattern(bty.BorderStyle2.Gray25);
            else if (value == FeatureFlags.GetText(305664)) style.SetFillPattern(bty.BorderStyle2.Gray12);
            else if (value == FeatureFlags.GetText(305682)) style.SetFillPattern(bty.BorderStyle2.Gray6);
            else if (value == FeatureFlags.GetText(305702)) style.SetFillPattern(bty.BorderStyle2.HorizontalStripe);
            else if (value == FeatureFlags.GetText(305726)) style.SetFillPattern(bty.BorderStyle2.VerticalStripe);
            else if (value == FeatureFlags.GetText(305750)) style.SetFillPattern(bty.BorderStyle2.ReverseDiagonalStripe);
            else if (value == FeatureFlags.GetText(305788)) style.SetFillPattern(bty.BorderStyle2.DiagonalStripe);
            else if (value == FeatureFlags.GetText(305812)) style.SetFillPattern(bty.BorderStyle2.DiagonalCrosshatch);
            else if (value == FeatureFlags.GetText(305834)) style.SetFillPattern(bty.BorderStyle2.ThickDiagonalCrosshatch);
            else if (value == FeatureFlags.GetText(305866)) style.SetFillPattern(bty.BorderStyle2.ThinHorizontalStripe);
            else if (value == FeatureFlags.GetText(305898)) style.SetFillPattern(bty.BorderStyle2.ThinVerticalStripe);
            else if (value == FeatureFlags.GetText(305930)) style.SetFillPattern(bty.BorderStyle2.ThinReverseDiagonalStripe);
            else if (value == FeatureFlags.GetText(305976)) style.SetFillPattern(bty.BorderStyle2.ThinDiagonalStripe);
            else if (value == FeatureFlags.GetText(306008)) style.SetFillPattern(bty.BorderStyle2.ThinHorizontalCrosshatch);
            else if (value == FeatureFlags.GetText(306038)) style.SetFillPattern(bty.BorderStyle2.ThinDiagonalCrosshatch);
            else ThrowInvalid(FeatureFlags.GetText(306068) + value + FeatureFlags.GetText(306102), reader.LineNumber);

            // Both color attributes are read before either is applied, because their roles depend
            // on the pattern.
            string color = reader.GetAttribute(FeatureFlags.GetText(306108), sheetNamespace);
            string patternColor = reader.GetAttribute(FeatureFlags.GetText(306122), sheetNamespace);
            // FillPattern() is read back after the setter above: for any pattern but Solid, None
            // included, the pattern color becomes the background and the color attribute the
            // foreground; for Solid the color attribute becomes the background. Empty values and
            // one fixed text, compared upper-case, are ignored.
            if (style.FillPattern() != bty.BorderStyle2.Solid)
            {
                if (patternColor != null && patternColor != "" && patternColor.ToUpper() != FeatureFlags.GetText(306150)) style.SetBackgroundColor(RegisterColor(ColorTranslator.FromHtml(patternColor)));
                if (color != null && color != "" && color.ToUpper() != FeatureFlags.GetText(306172)) style.SetForegroundColor(RegisterColor(ColorTranslator.FromHtml(color)));
            }
            else if (color != null && color != "" && color.ToUpper() != FeatureFlags.GetText(306194)) style.SetBackgroundColor(RegisterColor(ColorTranslator.FromHtml(color)));
            reader.Skip();
        }

        /// <summary>
        /// Sets the style's number format from one attribute. Known format names map either to
        /// built-in indexes (0, 1, 15, 19, 18, 20, 2, 4, 10, 11) or to explicit format texts, and
        /// any other non-empty text is used as the format itself. An empty value changes nothing,
        /// so the format copied from the parent stays.
        /// </summary>
        private void ReadNumberFormat(XmlTextReader reader, Formatting3.CellStyle style)
        {
            string value = reader.GetAttribute(FeatureFlags.GetText(306216), sheetNamespace);
            // An absent attribute resets the format to built-in index 0 instead of keeping the
            // parent's format.
            if (value == null)
            {
                reader.Skip();
                style.SetNumberFormatIndex(0);
                return;
            }
            // Three of these names use the current culture's DateTimeFormatInfo patterns, so the
            // stored format depends on the thread culture at load time.
            if (value == FeatureFlags.GetText(306232)) style.SetNumberFormatIndex(0);
            else if (value == FeatureFlags.GetText(306250)) style.SetNumberFormatIndex(1);
            else if (value == FeatureFlags.GetText(306282)) style.SetNumberFormat(DateTimeFormatInfo.CurrentInfo.UniversalSortableDateTimePattern);
            else if (value == FeatureFlags.GetText(306310)) style.SetNumberFormat(DateTimeFormatInfo.CurrentInfo.LongDatePattern);
            else if (value == FeatureFlags.GetText(306332)) style.SetNumberFormatIndex(15);
            else if (value == FeatureFlags.GetText(306358)) style.SetNumberFormat(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
            else if (value == FeatureFlags.GetText(306382)) style.SetNumberFormatIndex(19);
            else if (value == FeatureFlags.GetText(306404)) style.SetNumberFormatIndex(18);
            else if (value == FeatureFlags.GetText(306430)) style.SetNumberFormatIndex(20);
            else if (value == FeatureFlags.GetText(306454)) style.SetNumberFormat(FeatureFlags.GetText(306636));
            else if (value == FeatureFlags.GetText(306474)) style.SetNumberFormat(FeatureFlags.GetText(306696));
            else if (value == FeatureFlags.GetText(306504)) style.SetNumberFormatIndex(2);
            else if (value == FeatureFlags.GetText(306518)) style.SetNumberFormatIndex(4);
            else if (value == FeatureFlags.GetText(306538)) style.SetNumberFormatIndex(10);
            else if (value == FeatureFlags.GetText(306556)) style.SetNumberFormatIndex(11);
            else if (value == FeatureFlags.GetText(306580)) style.SetNumberFormat(FeatureFlags.GetText(306780));
            else if (value == FeatureFlags.GetText(306596)) style.SetNumberFormat(FeatureFlags.GetText(306816));
            else if (value == FeatureFlags.GetText(306620)) style.SetNumberFormat(FeatureFlags.GetText(306862));
            else if (value != "")
            {
                string format;
                // A bracketed prefix with exactly three characters inside is removed:
                // "[Red]#,##0.00" has '[' at 0 and ']' at 4, so the format becomes "#,##0.00",
                // while "[h]:mm" is kept whole because its ']' is at 2.
                if (value.Length > 4 && value[0] == '[' && value[4] == ']') format = value.Substring(5);
                else format = value;
                style.SetNumberFormat(format);
            }
            reader.Skip();
        }

        /// <summary>
        /// Second-pass reader for one sheet. The sheet created in the first pass is found by the
        /// name attribute, protection is applied or removed from the protected attribute, and the
        /// children go to the table, options, page-break, name, filter, validation and
        /// conditional-format readers; unknown children are skipped.
        /// </summary>
        private void ReadWorksheet(XmlTextReader reader)
        {
            string name = null;
            bool isProtected = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Attributes are matched by local name; any protected value except the one
                    // false text counts as true.
                    if (reader.LocalName == FeatureFlags.GetText(306896)) name = reader.Value;
                    else if (reader.LocalName == FeatureFlags.GetText(306908)) isProtected = reader.Value != FeatureFlags.GetText(306930);
                }
                reader.MoveToElement();
            }
            // Without a name the element cannot be matched to a first-pass sheet, so ThrowInvalid
            // is raised.
            if (name == null) ThrowInvalid(FeatureFlags.GetText(306962), reader.LineNumber);
            Sheet sheet = workbook.InnerBook().FindSheet(name);
            // Protection is set both ways, so the sheet ends in the state the attribute gives, an
            // absent attribute meaning unprotected.
            if (isProtected) sheet.ApplyProtectionOption(cdx.ProtectionType.All);
            else sheet.Unprotect();
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // Created on the first non-empty conditional-format element and kept for the rest of
            // this sheet, so later elements reuse the same reader.
            StyleXmlReader conditionalFormatReader = null;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(307024)) ReadTable(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(307038)) ReadWorksheetOptions(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(307074)) ReadPageBreaks(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(307098)) ReadSheetNames(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(307112)) ReadAutoFilter(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(307136)) ReadDataValidation(reader, sheet);
                else if (reader.LocalName == FeatureFlags.GetText(307168))
                {
                    if (reader.IsEmptyElement) reader.Skip();
                    else
                    {
                        if (conditionalFormatReader == null) conditionalFormatReader = new StyleXmlReader(sheet);
                        conditionalFormatReader.ReadStyle(reader);
                    }
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Loads the cell grid of one sheet. Table attributes set sheet defaults (standard column
        /// width, row height, default column style) and two base offsets in context. Column
        /// elements set widths, styles and visibility, row elements set height, style and
        /// visibility, and each cell gets its style, formula, link, merge, value and note. Columns
        /// and rows whose auto-fit setting differs from the table-wide value are collected as
        /// SpanRange lists, and after the last row ApplyColumnStyle and ApplySingleRow run over the
        /// affected indexes.
        /// </summary>
        private void ReadTable(Sheet sheet, XmlTextReader reader)
        {
            double dpi = 0d;
            // The screen DPI is read from the Graphics of a 10 by 10 bitmap that is disposed right
            // after; it converts the document's point sizes into pixels.
            using (Bitmap bitmap = new Bitmap(10, 10))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    dpi = graphics.DpiX;
                }
            }
            // 72 points per inch over pixels per inch: at 96 DPI this is 0.75, so a column width
            // of 54 becomes 54 / 0.75 = 72 before RoundToGrid.
            double pointsPerPixel = 72d / dpi;
            ParseContext context = new ParseContext();
            string value = null;
            if (reader.HasAttributes)
            {
                value = reader.GetAttribute(FeatureFlags.GetText(307214), sheetNamespace);
                // These two table-wide flags are compared later with each column's and each row's
                // auto-fit value; they decide whether RangeNames and Ranges list the columns and
                // rows to process or the ones to leave out.
                context.IsLocked = value != null && value != "" && value != FeatureFlags.GetText(307242);
                value = reader.GetAttribute(FeatureFlags.GetText(307248), sheetNamespace);
                context.IsHidden = value != null && value != "" && value != FeatureFlags.GetText(307278);
                value = reader.GetAttribute(FeatureFlags.GetText(307284), sheetNamespace);
                if (value != null)
                {
                    // ScaleX keeps the document value, while the stored width is the pixel value
                    // rounded by RoundToGrid: at 96 DPI a default width of 48 becomes 64 before
                    // rounding.
                    context.ScaleX = EnumTextMapper.ParseDouble(value);
                    double defaultWidth = WorkbookUtilities.RoundToGrid(context.ScaleX / pointsPerPixel, sheet.Book());
                    // A default width that rounds to 0 hides the default column instead of setting
                    // a zero standard width.
                    if (defaultWidth == 0d) sheet.SheetData().GetCellStore().DefaultColumn.SetHidden(true);
                    else sheet.SheetData().GetCellStore().SetStandardWidth(defaultWidth);
                }
                value = reader.GetAttribute(FeatureFlags.GetText(307324), sheetNamespace);
                // Row height is stored as given, without the DPI conversion used for widths, and
                // is also kept in context.ScaleY.
                if (value != null) sheet.SheetData().SetStandardHeight(context.ScaleY = EnumTextMapper.ParseDouble(value));
                context.StyleName = reader.GetAttribute(FeatureFlags.GetText(307360), sheetNamespace);
                if (context.StyleName != null && context.StyleName != "")
                {
                    // The table's style ID is looked up in styleIndexes and has to be there
                    // already.
                    object tableStyle = styleIndexes[context.StyleName];
                    sheet.SheetData().GetCellStore().DefaultColumn.SetStyleIndex((int)tableStyle);
                }
                value = reader.GetAttribute(FeatureFlags.GetText(307378), sheetNamespace);
                // Both base offsets are the attribute value minus 2; context.RowIndex is later
                // added to column numbers and context.ColumnIndex to row numbers. A value of 3
                // gives an offset of 1, so the first 1-based row or cell lands at index 2, and a
                // value of 1 puts it at index 0.
                if (value != null) context.RowIndex = int.Parse(value) - 2;
                value = reader.GetAttribute(FeatureFlags.GetText(307398), sheetNamespace);
                if (value != null) context.ColumnIndex = int.Parse(value) - 2;
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            // columnIndex is the next 0-based column a column element describes; rowIndex is the
            // last 1-based row handled.
            int columnIndex = 0;
            int rowIndex = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(307416))
                {
                    if (reader.HasAttributes)
                    {
                        value = reader.GetAttribute(FeatureFlags.GetText(307432), sheetNamespace);
                        // Column Index attributes are 1-based; without one, the column continues
                        // after the previous column element's span.
                        if (value != null) columnIndex = int.Parse(value) - 1;
                        value = reader.GetAttribute(FeatureFlags.GetText(307446), sheetNamespace);
                        int span = 0;
                        if (value != null) span = int.Parse(value);
                        // Clamps the span so the last column stays at 255: a column at index 250
                        // with span 10 is cut to 5 and covers 250 to 255, and a start past 255
                        // clamps the span to 0.
                        long limit = 255L - columnIndex;
                        if (span > limit) span = (int)Math.Max(0L, limit);
                        value = reader.GetAttribute(FeatureFlags.GetText(307458), sheetNamespace);
                        // An absent or unknown style ID falls back to index 15, whereas row and
                        // cell elements raise ThrowInvalid for an unknown ID.
                        int columnStyle = 15;
                        if (value != null)
                        {
                            object foundStyle = styleIndexes[value];
                            if (foundStyle != null) columnStyle = (int)foundStyle;
                        }
                        bool hasWidth = false;
                        value = reader.GetAttribute(FeatureFlags.GetText(307476), sheetNamespace);
                        double columnWidth = 0d;
                        if (value != null)
                        {
                            hasWidth = true;
                            // Converted to pixels with pointsPerPixel and snapped by RoundToGrid,
                            // the same way as the table's default width.
                            columnWidth = WorkbookUtilities.RoundToGrid(EnumTextMapper.ParseDouble(value) / pointsPerPixel, sheet.Book());
                        }
                        value = reader.GetAttribute(FeatureFlags.GetText(307490), sheetNamespace);
                        bool hidden = false;
                        if (value != null && value != "" && value != FeatureFlags.GetText(307506)) hidden = true;
                        // Inclusive loop, so a span of 2 writes three columns. Hidden and style
                        // are written for every column even when absent, so an element without
                        // them unhides its columns and gives them style 15.
                        for (int offset = 0; offset <= span; offset++)
                        {
                            buu.CellFormatBuilder column = sheet.SheetData().GetCellStore().GetColumn(offset + columnIndex);
                            if (hasWidth) column.SetWidth(columnWidth);
                            column.SetHidden(hidden);
                            column.SetStyleIndex(columnStyle);
                        }
                        value = reader.GetAttribute(FeatureFlags.GetText(307512), sheetNamespace);
                        // Auto-fit only counts when no explicit width was given.
                        bool autoFit = value != null && value != "" && value != FeatureFlags.GetText(307540) && !hasWidth;
                        // Only columns whose auto-fit differs from the table-wide flag are
                        // recorded. Start adds context.RowIndex to the 0-based column, the same
                        // offset cells use, and Length is the span, so the range covers Start to
                        // Start + Length.
                        if (context.IsLocked != autoFit)
                        {
                            SpanRange range = new SpanRange();
                            range.Start = context.RowIndex + columnIndex;
                            range.Length = span;
                            range.IsEnabled = autoFit;
                            context.RangeNames.Add(range);
                        }
                        // Moves past the whole span so the next element without Index follows it:
                        // Index 4 (0-based 3) with span 1 covers columns 3 and 4 and leaves
                        // columnIndex at 5. A column element without attributes does not move the
                        // counter.
                        columnIndex += span + 1;
                    }
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(307546))
                {
                    // Each row element advances one row; an Index attribute replaces the counter
                    // with its own 1-based value.
                    rowIndex++;
                    if (reader.HasAttributes)
                    {
                        value = reader.GetAttribute(FeatureFlags.GetText(307556), sheetNamespace);
                        if (value != null) rowIndex = int.Parse(value);
                        value = reader.GetAttribute(FeatureFlags.GetText(307570), sheetNamespace);
                        int span = 0;
                        if (value != null) span = int.Parse(value);
                        // The span is clamped so the last row, context.ColumnIndex + rowIndex +
                        // span, stays at or below 65535, and a negative limit clamps to 0.
                        long limit = 65535L - ((long)context.ColumnIndex + rowIndex);
                        if (span > limit) span = (int)Math.Max(0L, limit);
                        value = reader.GetAttribute(FeatureFlags.GetText(307582), sheetNamespace);
                        if (value != null)
                        {
                            object rowStyle = styleIndexes[value];
                            // Unlike column styles, an unknown row style ID is an error; a known
                            // one is applied to the first row of the span only.
                            if (rowStyle == null) ThrowInvalid(FeatureFlags.GetText(307600) + value + FeatureFlags.GetText(307634), reader.LineNumber);
                            else sheet.SheetData().Rows().GetRow(context.ColumnIndex + rowIndex, false, false).Channel((int)rowStyle);
                        }
                        bool hasHeight = false;
                        value = reader.GetAttribute(FeatureFlags.GetText(307640), sheetNamespace);
                        // Height, like style, is set for the first row of the span only, while the
                        // hidden attribute below covers all span + 1 rows.
                        if (value != null)
                        {
                            hasHeight = true;
                            sheet.SheetData().SetRowHeightValue(context.ColumnIndex + rowIndex, EnumTextMapper.ParseDouble(value));
                        }
                        value = reader.GetAttribute(FeatureFlags.GetText(307656), sheetNamespace);
                        // Presence alone disables the rows; the attribute's value is not examined.
                        if (value != null)
                        {
                            for (int offset = 0; offset <= span; offset++)
                                sheet.SheetData().Rows().GetRow(context.ColumnIndex + rowIndex + offset, false, false).SetDisabled(true);
                        }
                        value = reader.GetAttribute(FeatureFlags.GetText(307672), sheetNamespace);
                        bool autoFit = value != null && value != "" && value != FeatureFlags.GetText(307702) && !hasHeight;
                        if (context.IsHidden != autoFit)
                        {
                            SpanRange range = new SpanRange();
                            range.Start = context.ColumnIndex + rowIndex;
                            range.Length = span;
                            range.IsEnabled = autoFit;
                            context.Ranges.Add(range);
                        }
                        // After a span the counter sits on the span's last row, and the next row
                        // element's increment moves past it: Index 5 with Span 2 covers rows 5 to
                        // 7, and the next row element without Index is row 8.
                        rowIndex += span;
                    }
                    if (reader.IsEmptyElement) reader.Skip();
                    else
                    {
                        reader.Read();
                        // cellIndex is 1-based and goes up by one for every child element, so
                        // cells without Index fill consecutive columns.
                        int cellIndex = 0;
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                            else
                            {
                                cellIndex++;
                                if (reader.LocalName == FeatureFlags.GetText(307708))
                                {
                                    int mergeAcross = 0;
                                    int mergeDown = 0;
                                    bool isMerged = false;
                                    int cellStyle = -1;
                                    string formula = null;
                                    string hyperlink = null;
                                    string screenTip = null;
                                    string arrayRange = null;
                                    // Attributes are matched by local name in any namespace;
                                    // afterwards the reader is on an attribute, and MoveToElement
                                    // below returns it to the cell.
                                    while (reader.MoveToNextAttribute())
                                    {
                                        if (reader.LocalName == FeatureFlags.GetText(307720))
                                        {
                                            value = reader.Value;
                                            object foundStyle = styleIndexes[value];
                                            if (foundStyle == null) ThrowInvalid(FeatureFlags.GetText(307738) + value + FeatureFlags.GetText(307772), reader.LineNumber);
                                            cellStyle = (int)foundStyle;
                                        }
                                        else if (reader.LocalName == FeatureFlags.GetText(307778)) cellIndex = int.Parse(reader.Value);
                                        else if (reader.LocalName == FeatureFlags.GetText(307792))
                                        {
                                            mergeAcross = int.Parse(reader.Value);
                                            isMerged = true;
                                        }
                                        else if (reader.LocalName == FeatureFlags.GetText(307818))
                                        {
                                            mergeDown = int.Parse(reader.Value);
                                            isMerged = true;
                                        }
                                        else if (reader.LocalName == FeatureFlags.GetText(307840)) formula = reader.Value;
                                        else if (reader.LocalName == FeatureFlags.GetText(307858)) arrayRange = reader.Value;
                                        else if (reader.LocalName == FeatureFlags.GetText(307882)) hyperlink = reader.Value;
                                        else if (reader.LocalName == FeatureFlags.GetText(307894)) screenTip = reader.Value;
                                    }
                                    // Row is rowIndex + context.ColumnIndex and column is
                                    // cellIndex + context.RowIndex; with both offsets at -1 the
                                    // first row's first cell maps to (0, 0).
                                    Cell cell = sheet.SheetData().GetCell(rowIndex + context.ColumnIndex, cellIndex + context.RowIndex, false);
                                    if (formula != null)
                                    {
                                        // Relative R1C1 references are resolved against this
                                        // cell's own row and column.
                                        string convertedFormula = FormulaTools.ConvertR1C1ToA1(formula, cell.GetRow(), cell.GetColumn());
                                        if (arrayRange != null)
                                        {
                                            // The array range is parsed relative to the cell and
                                            // only its size is used: a range covering rows 2 to 4
                                            // and columns 1 to 2 gives a 3 by 2 block filled from
                                            // this cell.
                                            Extent extent = Converters4.ParseCellRange(arrayRange, cell.GetRow(), cell.GetColumn());
                                            cell.FillRangeFormula(convertedFormula, extent.RowEnd - extent.RowStart + 1, extent.ColumnEnd - extent.ColumnStart + 1);
                                        }
                                        else cell.SetFormulaText(convertedFormula);
                                    }
                                    HyperlinkModel link = null;
                                    if (hyperlink != null && hyperlink != "")
                                    {
                                        // A leading '#' is removed before the target is stored,
                                        // and the link covers this single cell (1 by 1).
                                        if (hyperlink[0] == '#') hyperlink = hyperlink.Substring(1);
                                        int linkIndex = sheet.PageBreakSource().Add(cell.GetRow(), cell.GetColumn(), 1, 1, hyperlink);
                                        link = sheet.PageBreakSource().Get(linkIndex);
                                        // The display text starts empty and is replaced with the
                                        // cell value's text once a data child is converted; a cell
                                        // without data keeps the empty text.
                                        link.AssignDisplayText("");
                                        link.SetScreenTip(screenTip);
                                    }
                                    // -1 means no style attribute, in which case the cell's style
                                    // is left alone.
                                    if (cellStyle != -1) cell.SetStoredStyleIndex(cellStyle);
                                    // Merge sizes are clamped like spans, against the cell's own
                                    // row and column, so a merge cannot run past row 65535 or
                                    // column 255.
                                    long rowLimit = 65535L - ((long)rowIndex + context.ColumnIndex);
                                    if (mergeDown > rowLimit) mergeDown = (int)Math.Max(0L, rowLimit);
                                    long columnLimit = 255L - ((long)cellIndex + context.RowIndex);
                                    if (mergeAcross > columnLimit) mergeAcross = (int)Math.Max(0L, columnLimit);
                                    // A merge attribute of 0 on both axes merges nothing.
                                    if (isMerged && mergeAcross + mergeDown != 0)
                                    {
                                        sheet.SheetData().Merge(rowIndex + context.ColumnIndex, cellIndex + context.RowIndex, mergeDown + 1, mergeAcross + 1);
                                        // The cell style is also written to every cell of the
                                        // merged block: MergeAcross 2 and MergeDown 1 give a 2 by
                                        // 3 block and six styled cells.
                                        if (cellStyle != -1)
                                        {
                                            for (int row = rowIndex + context.ColumnIndex; row <= rowIndex + context.ColumnIndex + mergeDown; row++)
                                            {
                                                for (int column = cellIndex + context.RowIndex; column <= cellIndex + context.RowIndex + mergeAcross; column++)
                                                    sheet.SheetData().GetCell(row, column, false).SetStoredStyleIndex(cellStyle);
                                            }
                                        }
                                    }
                                    reader.MoveToElement();
                                    if (reader.IsEmptyElement)
                                    {
                                        reader.Skip();
                                        // Moves past the merged columns; with the next cell's own
                                        // increment, a cell at 2 with MergeAcross 2 makes the next
                                        // unnumbered cell land at 5.
                                        cellIndex += mergeAcross;
                                    }
                                    else
                                    {
                                        reader.Read();
                                        while (reader.NodeType != XmlNodeType.EndElement)
                                        {
                                            reader.MoveToContent();
                                            if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                                            else if (reader.LocalName == FeatureFlags.GetText(307924))
                                            {
                                                string dataType = null;
                                                while (reader.MoveToNextAttribute())
                                                    if (reader.LocalName == FeatureFlags.GetText(307936)) dataType = reader.Value;
                                                reader.MoveToElement();
                                                // Without a type attribute the default type text is
                                                // used.
                                                if (dataType == null) dataType = FeatureFlags.GetText(307948);
                                                bool isRichText = false;
                                                value = null;
                                                // An empty data element reads no text and leaves
                                                // value null, which each type turns into its empty
                                                // default below.
                                                if (!reader.IsEmptyElement)
                                                {
                                                    // For every type but one the content is read with
                                                    // ReadElementString, which rejects child elements.
                                                    // For that one type the content may hold markup:
                                                    // with a certain attribute it becomes formatted
                                                    // runs, otherwise AppendText flattens it to plain
                                                    // text.
                                                    if (dataType != FeatureFlags.GetText(307964)) value = reader.ReadElementString();
                                                    else if (reader.GetAttribute(FeatureFlags.GetText(307980)) != null)
                                                    {
                                                        ArrayList runs = new ArrayList();
                                                        // Runs start from the cell style's font:
                                                        // currentFormat is a working copy that
                                                        // ReadFormattedRuns changes as tags open and close,
                                                        // and baseFormat is what font end tags restore.
                                                        CellFormat baseFormat = cell.GetStyle().GetPropertiesRaw();
                                                        CellFormat currentFormat = new CellFormat(sheet.Book(), null, false);
                                                        currentFormat.CopyFrom(baseFormat);
                                                        ReadFormattedRuns(reader, runs, baseFormat, currentFormat, sheet.Book(), false);
                                                        isRichText = true;
                                                        // ApplyRichText sets the cell content itself, so the
                                                        // typed conversion below is skipped.
                                                        ApplyRichText(cell, runs, sheet.Book());
                                                    }
                                                    else
                                                    {
                                                        StringBuilder text = new StringBuilder();
                                                        AppendText(reader, text, false);
                                                        value = text.ToString();
                                                    }
                                                }
                                                else reader.Skip();
                                                if (!isRichText)
                                                {
                                                    // The string type gives the text or an empty string;
                                                    // number and date give 0 when empty, and bool gives
                                                    // false when empty. A present date becomes a
                                                    // DateTime parsed with the current culture, while an
                                                    // empty date is the double 0. Any other type leaves
                                                    // cellValue null.
                                                    object cellValue = null;
                                                    if (dataType == FeatureFlags.GetText(307994))
                                                    {
                                                        if (value == null) cellValue = "";
                                                        else cellValue = value;
                                                    }
                                                    else if (dataType == FeatureFlags.GetText(308010))
                                                    {
                                                        if (value != null && value != "") cellValue = EnumTextMapper.ParseDouble(value);
                                                        else cellValue = 0d;
                                                    }
                                                    else if (dataType == FeatureFlags.GetText(308026))
                                                    {
                                                        if (value != null && value != "") cellValue = DateTime.Parse(value);
                                                        else cellValue = 0d;
                                                    }
                                                    else if (dataType == FeatureFlags.GetText(308046))
                                                    {
                                                        if (value != null && value != "") cellValue = value != FeatureFlags.GetText(308064);
                                                        else cellValue = false;
                                                    }
                                                    // Formula cells receive the value through
                                                    // SetValueWithType with 0 as second argument, after
                                                    // the formula was set above; other cells use
                                                    // SetValue.
                                                    if (cell.IsFormula()) cell.SetValueWithType(cellValue, 0);
                                                    else cell.SetValue(cellValue);
                                                    // The link text follows the converted value, so a
                                                    // numeric cell shows the double's ToString output.
                                                    if (link != null) link.AssignDisplayText(cellValue.ToString());
                                                }
                                            }
                                            else if (reader.LocalName == FeatureFlags.GetText(308070))
                                            {
                                                // A note is added at the cell's sheet position; its
                                                // visibility is true only for one exact attribute
                                                // text.
                                                int noteIndex = sheet.Drawings().Add(rowIndex + context.ColumnIndex, cellIndex + context.RowIndex);
                                                Note note = sheet.Drawings().Get(noteIndex);
                                                while (reader.MoveToNextAttribute())
                                                {
                                                    if (reader.LocalName == FeatureFlags.GetText(308088)) note.SetVisible(reader.Value == FeatureFlags.GetText(308112));
                                                }
                                                reader.MoveToElement();
                                                if (reader.IsEmptyElement) reader.Skip();
                                                else
                                                {
                                                    reader.Read();
                                                    while (reader.NodeType != XmlNodeType.EndElement)
                                                    {
                                                        reader.MoveToContent();
                                                        if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                                                        else if (reader.LocalName == FeatureFlags.GetText(308118))
                                                        {
                                                            ArrayList runs = new ArrayList();
                                                            // Note text uses the note's own formatting as the
                                                            // base for its runs, not the cell style.
                                                            CellFormat baseFormat = note.Formatting();
                                                            CellFormat currentFormat = new CellFormat(sheet.Book(), null, false);
                                                            currentFormat.CopyFrom(baseFormat);
                                                            ReadFormattedRuns(reader, runs, baseFormat, currentFormat, sheet.Book(), false);
                                                            ApplyCommentText(note, runs, sheet.Book());
                                                        }
                                                        else reader.Skip();
                                                    }
                                                    reader.ReadEndElement();
                                                }
                                            }
                                            else reader.Skip();
                                        }
                                        // Same move past merged columns as for empty cells, done
                                        // before the cell's end tag is consumed.
                                        cellIndex += mergeAcross;
                                        reader.ReadEndElement();
                                    }
                                }
                                else ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
                            }
                        }
                        reader.ReadEndElement();
                    }
                }
                else ThrowUnexpectedElement(reader.LineNumber, reader.LocalName);
            }

            // When the table-wide flag is off, the recorded ranges are exactly the columns with
            // auto-fit on, and each gets ApplyColumnStyle from Start to Start + Length inclusive.
            if (!context.IsLocked)
            {
                foreach (SpanRange range in context.RangeNames)
                {
                    for (int column = range.Start; column <= range.Start + range.Length; column++) sheet.ApplyColumnStyle(column);
                }
            }
            else
            {
                // When the flag is on, every column from FirstColumn() to LastColumn(0) is
                // processed except those inside a recorded range. The ranges are walked once in
                // recording order: CompareToRange returning 0 excludes the column and 1 moves to
                // the next range, so the walk expects ranges recorded in ascending order.
                IEnumerator ranges = context.RangeNames.GetEnumerator();
                SpanRange currentRange = ranges.MoveNext() ? (SpanRange)ranges.Current : null;
                for (int column = sheet.SheetData().FirstColumn(); column <= sheet.SheetData().LastColumn(0); column++)
                {
                    bool apply = true;
                    if (currentRange != null)
                    {
                        int comparison = currentRange.CompareToRange(column);
                        if (comparison == 0) apply = false;
                        else if (comparison == 1) currentRange = ranges.MoveNext() ? (SpanRange)ranges.Current : null;
                    }
                    if (apply) sheet.ApplyColumnStyle(column);
                }
            }

            // Rows use the same scheme as columns, driven by the table's row auto-fit default and
            // context.Ranges.
            if (!context.IsHidden)
            {
                foreach (SpanRange range in context.Ranges)
                {
                    for (int row = range.Start; row <= range.Start + range.Length; row++) sheet.ApplySingleRow(row);
                }
            }
            else
            {
                IEnumerator ranges = context.Ranges.GetEnumerator();
                SpanRange currentRange = ranges.MoveNext() ? (SpanRange)ranges.Current : null;
                for (int row = sheet.SheetData().FirstRow(); row <= sheet.SheetData().LastRow(0); row++)
                {
                    bool apply = true;
                    if (currentRange != null)
                    {
                        int comparison = currentRange.CompareToRange(row);
                        if (comparison == 0) apply = false;
                        else if (comparison == 1) currentRange = ranges.MoveNext() ? (SpanRange)ranges.Current : null;
                    }
                    if (apply) sheet.ApplySingleRow(row);
                }
            }
            // Consumes the table's end tag only after the column and row passes above have run.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Collects sheet view and print options. Presence-only elements clear a sheet bit or the
        /// gridline flag, numeric elements are parsed with int.Parse, whose failures are not caught
        /// here, and page setup, print settings and panes go to their own readers. Gridlines, the
        /// selected bit and the split selection are applied after the end tag, so their elements
        /// can come in any order.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadWorksheetOptions(Sheet sheet, XmlTextReader reader)
        {
            // -1 marks split sizes and the active pane as not given; first row and column default
            // to 0.
            bool showGridlines = true;
            bool selected = false;
            int firstColumn = 0;
            int firstRow = 0;
            int splitWidth = -1;
            int splitHeight = -1;
            int activePane = -1;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(308152))
                {
                    // Each presence-only element clears one sheet bit; its content is ignored.
                    sheet.SetBit1(false);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(308198)) ReadPageSetup(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(308220)) ReadPrintSettings(sheet, reader);
                else if (reader.LocalName == FeatureFlags.GetText(308234))
                {
                    showGridlines = false;
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(308256))
                {
                    sheet.SetBit4(false);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(308294))
                {
                    string mode = reader.ReadElementString();
                    // Two texts select two visibility combinations; any other text leaves the mode
                    // unchanged.
                    if (mode == FeatureFlags.GetText(308312)) sheet.SetVisibilityMode(false, false);
                    else if (mode == FeatureFlags.GetText(308338)) sheet.SetVisibilityMode(false, true);
                }
                else if (reader.LocalName == FeatureFlags.GetText(308372))
                {
                    sheet.SetBit2(false);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(308416)) sheet.SetReferenceSize(int.Parse(reader.ReadElementString()));
                else if (reader.LocalName == FeatureFlags.GetText(308428))
                {
                    selected = true;
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(308454)) splitWidth = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(308488)) firstColumn = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(308524)) splitHeight = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(308554)) firstRow = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(308596))
                {
                    int tabColor = int.Parse(reader.ReadElementString());
                    // Values of 64 or more are read and dropped.
                    if (tabColor < 64) sheet.SetTabColorIndex(tabColor);
                }
                else if (reader.LocalName == FeatureFlags.GetText(308626))
                {
                    string offset = reader.ReadElementString();
                    if (offset != null) sheet.SetOffsetX(int.Parse(offset));
                }
                else if (reader.LocalName == FeatureFlags.GetText(308656))
                {
                    string offset = reader.ReadElementString();
                    if (offset != null) sheet.SetOffsetY(int.Parse(offset));
                }
                else if (reader.LocalName == FeatureFlags.GetText(308694)) activePane = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(308718)) ReadPanes(sheet, reader);
                else reader.Skip();
            }
            reader.ReadEndElement();
            // Always written: true unless the gridline element was seen, so a sheet without it
            // ends with gridlines on.
            sheet.ActiveRows().SetDisplayGridlines(showGridlines);
            if (selected) sheet.SetBit3(true);
            // A selection object is only created when a split width or height was given; otherwise
            // first row, first column and active pane are dropped.
            if (splitWidth != -1 || splitHeight != -1)
            {
                RangeSelection selection = sheet.EnsureSelection();
                selection.ColumnStart = firstColumn;
                selection.RowStart = firstRow;
                if (splitHeight != -1) selection.HeightValue = splitHeight;
                if (splitWidth != -1) selection.WidthValue = splitWidth;
                // Convert.ToByte throws OverflowException for a pane number outside 0 to 255.
                if (activePane != -1) selection.EdgeMode = Convert.ToByte(activePane);
            }
        }

        /// <summary>
        /// Replaces the sheet's pane list as soon as a non-empty element is seen, then adds one
        /// entry per pane child that has a number. Each pane gets its active row and column when
        /// given, active index 0, and either the comma-separated areas of its selection text or,
        /// without one, a single area at the active cell.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadPanes(Sheet sheet, XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            AuthorList panes = new AuthorList(sheet);
            // Set before any pane is read, so the earlier list is replaced even when no child
            // yields a pane.
            sheet.SetScenarios(panes);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(308732))
                {
                    if (reader.IsEmptyElement) reader.Skip();
                    else
                    {
                        int number = -1;
                        int activeRow = -1;
                        int activeColumn = -1;
                        string rangeSelection = null;
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                            else if (reader.LocalName == FeatureFlags.GetText(308744)) number = int.Parse(reader.ReadElementString());
                            else if (reader.LocalName == FeatureFlags.GetText(308760)) activeRow = int.Parse(reader.ReadElementString());
                            else if (reader.LocalName == FeatureFlags.GetText(308782)) activeColumn = int.Parse(reader.ReadElementString());
                            else if (reader.LocalName == FeatureFlags.GetText(308804)) rangeSelection = reader.ReadElementString();
                            else reader.Skip();
                        }
                        reader.ReadEndElement();
                        // Panes without a number are read and discarded.
                        if (number != -1)
                        {
                            bbx.GroupInfo pane = new bbx.GroupInfo(number);
                            panes.Add(pane);
                            if (activeRow != -1) pane.SetActiveRow(activeRow);
                            if (activeColumn != -1) pane.SetActiveColumn(activeColumn);
                            pane.SetActiveIndex(0);
                            // Blank parts between commas are skipped after trimming, so only
                            // non-empty areas are parsed with ParseRangeSpec.
                            if (rangeSelection != null && rangeSelection != "")
                            {
                                foreach (string part in rangeSelection.Split(','))
                                {
                                    string area = part.Trim();
                                    if (area.Length > 0)
                                    {
                                        Extent extent = Converters4.ParseRangeSpec(area);
                                        pane.Ranges().Add(extent);
                                    }
                                }
                            }
                            else
                            {
                                // Without selection text the area collapses to the active cell;
                                // each axis is set only when its value was given.
                                Extent extent = default(Extent);
                                if (activeRow != -1) extent.RowStart = extent.RowEnd = activeRow;
                                if (activeColumn != -1) extent.ColumnStart = extent.ColumnEnd = activeColumn;
                                pane.Ranges().Add(extent);
                            }
                        }
                    }
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Clears both break lists before reading, so even an empty element removes breaks already
        /// on the sheet. Column-break entries with only a column add a full break; with either row
        /// limit they add a range break, missing limits defaulting to 0 and 255. Row-break entries
        /// mirror this with column limits, and entries without their column or row number are
        /// ignored.
        /// </summary>
        private void ReadPageBreaks(Sheet sheet, XmlTextReader reader)
        {
            sheet.HorizontalPageBreaks().Clear();
            sheet.VerticalPageBreaks().Clear();
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(308836))
                {
                    if (reader.IsEmptyElement) reader.Skip();
                    else
                    {
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                            else if (reader.LocalName == FeatureFlags.GetText(308858))
                            {
                                if (reader.IsEmptyElement) reader.Skip();
                                else
                                {
                                    reader.Read();
                                    int column = -1;
                                    int rowStart = -1;
                                    int rowEnd = -1;
                                    while (reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        reader.MoveToContent();
                                        // Only non-empty child elements are parsed; self-closing
                                        // ones and other nodes are skipped.
                                        if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                                        {
                                            if (reader.LocalName == FeatureFlags.GetText(308878)) column = int.Parse(reader.ReadElementString());
                                            else if (reader.LocalName == FeatureFlags.GetText(308894)) rowStart = int.Parse(reader.ReadElementString());
                                            else if (reader.LocalName == FeatureFlags.GetText(308914)) rowEnd = int.Parse(reader.ReadElementString());
                                            else reader.Skip();
                                        }
                                        else reader.Skip();
                                    }
                                    if (column != -1)
                                    {
                                        // Column 5 alone gives AddBreak(0, 5); column 5 with only
                                        // a row end of 20 gives AddRangeBreak(0, 20, 5).
                                        if (rowStart == -1 && rowEnd == -1) sheet.VerticalPageBreaks().AddBreak(0, column);
                                        else
                                        {
                                            if (rowStart == -1) rowStart = 0;
                                            if (rowEnd == -1) rowEnd = 255;
                                            sheet.VerticalPageBreaks().AddRangeBreak(rowStart, rowEnd, column);
                                        }
                                    }
                                    reader.ReadEndElement();
                                }
                            }
                            else reader.Skip();
                        }
                        reader.ReadEndElement();
                    }
                }
                else if (reader.LocalName == FeatureFlags.GetText(308930))
                {
                    if (reader.IsEmptyElement) reader.Skip();
                    else
                    {
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                            else if (reader.LocalName == FeatureFlags.GetText(308952))
                            {
                                if (reader.IsEmptyElement) reader.Skip();
                                else
                                {
                                    reader.Read();
                                    int row = -1;
                                    int columnStart = -1;
                                    int columnEnd = -1;
                                    while (reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        reader.MoveToContent();
                                        if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                                        {
                                            if (reader.LocalName == FeatureFlags.GetText(308972)) row = int.Parse(reader.ReadElementString());
                                            else if (reader.LocalName == FeatureFlags.GetText(308982)) columnStart = int.Parse(reader.ReadElementString());
                                            else if (reader.LocalName == FeatureFlags.GetText(309002)) columnEnd = int.Parse(reader.ReadElementString());
                                            else reader.Skip();
                                        }
                                        else reader.Skip();
                                    }
                                    if (row != -1)
                                    {
                                        // Row 10 alone gives AddBreak(10, 0); row 10 with a column
                                        // start of 3 gives AddRangeBreak(10, 3, 255).
                                        if (columnStart == -1 && columnEnd == -1) sheet.HorizontalPageBreaks().AddBreak(row, 0);
                                        else
                                        {
                                            if (columnStart == -1) columnStart = 0;
                                            if (columnEnd == -1) columnEnd = 255;
                                            sheet.HorizontalPageBreaks().AddRangeBreak(row, columnStart, columnEnd);
                                        }
                                    }
                                    reader.ReadEndElement();
                                }
                            }
                            else reader.Skip();
                        }
                        reader.ReadEndElement();
                    }
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads a sheet's filter. The range attribute is used only when the workbook names already
        /// hold one fixed name scoped to this sheet's index, which ReadSheetNames adds when the
        /// document defines it, so the sheet's names element has to come before the filter element.
        /// Each column child goes to ReadAutoFilterColumn with the previous column number, and the
        /// grouping's Modified flag is cleared after all columns.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadAutoFilter(Sheet sheet, XmlTextReader reader)
        {
            if (sheet.Book().Names().IndexOf(FeatureFlags.GetText(309018), sheet.SheetIndex()) != -1)
            {
                Extent range = Converters4.ParseRangeSpec(reader.GetAttribute(FeatureFlags.GetText(309052), excelNamespace));
                // Only the first row and the column span of the parsed range are passed on.
                sheet.EnsureGrouping().SetAddress(range.RowStart, range.ColumnStart, range.ColumnEnd);
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            int column = -1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(309066)) column = ReadAutoFilterColumn(reader, sheet.EnsureGrouping(), column);
                else reader.Skip();
            }
            sheet.EnsureGrouping().Modified = false;
            reader.ReadEndElement();
        }

        /// <summary>
        /// Applies one column's filter and returns the 0-based column it used, so the caller can
        /// number the next one. Six type texts act directly from attributes: four call SetCellFlags
        /// with a count and a pair of flags, two clear contents or formats. One further type reads
        /// its conditions from child elements; any other type, or none, skips the element.
        /// </summary>
        private int ReadAutoFilterColumn(XmlTextReader reader, Range2 filter, int previousColumn)
        {
            // Previous column 2 with no Index gives 3; Index 7 gives 6.
            int column = previousColumn + 1;
            string index = reader.GetAttribute(FeatureFlags.GetText(309102), excelNamespace);
            if (index != null) column = EnumTextMapper.ParseInt(index) - 1;
            string type = reader.GetAttribute(FeatureFlags.GetText(309116), excelNamespace);
            if (type == null)
            {
                reader.Skip();
                return column;
            }
            // The count attribute is parsed with EnumTextMapper.ParseInt; the two flags passed to
            // SetCellFlags are the only difference between these four types.
            if (type == FeatureFlags.GetText(309144))
            {
                int count = EnumTextMapper.ParseInt(reader.GetAttribute(FeatureFlags.GetText(309434), excelNamespace));
                filter.SetCellFlags(column, true, false, count);
                reader.Skip();
                return column;
            }
            if (type == FeatureFlags.GetText(309154))
            {
                int count = EnumTextMapper.ParseInt(reader.GetAttribute(FeatureFlags.GetText(309448), excelNamespace));
                filter.SetCellFlags(column, false, false, count);
                reader.Skip();
                return column;
            }
            if (type == FeatureFlags.GetText(309170))
            {
                int count = EnumTextMapper.ParseInt(reader.GetAttribute(FeatureFlags.GetText(309462), excelNamespace));
                filter.SetCellFlags(column, true, true, count);
                reader.Skip();
                return column;
            }
            if (type == FeatureFlags.GetText(309194))
            {
                int count = EnumTextMapper.ParseInt(reader.GetAttribute(FeatureFlags.GetText(309476), excelNamespace));
                filter.SetCellFlags(column, false, true, count);
                reader.Skip();
                return column;
            }
            if (type == FeatureFlags.GetText(309224))
            {
                filter.ClearCellContents(column);
                reader.Skip();
                return column;
            }
            if (type == FeatureFlags.GetText(309240))
            {
                filter.ClearCellFormats(column);
                reader.Skip();
                return column;
            }
            // Only this one type goes on to the child loop; any other unrecognized type is
            // skipped.
            if (type != FeatureFlags.GetText(309128))
            {
                reader.Skip();
                return column;
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return column;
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
                string name = reader.LocalName;
                // A single condition child sets one criterion directly through SetCellValueType.
                if (name == FeatureFlags.GetText(309262))
                {
                    object[] condition = ReadAutoFilterCondition(reader);
                    filter.SetCellValueType(column, (blv.CriterionOperator)condition[0], condition[1]);
                }
                else if (name == FeatureFlags.GetText(309304) || name == FeatureFlags.GetText(309332))
                {
                    // isAnd is true only for one group element name; the other accepted name joins
                    // the two conditions the other way.
                    bool isAnd = name == FeatureFlags.GetText(309362);
                    if (reader.IsEmptyElement)
                    {
                        reader.Skip();
                        continue;
                    }
                    reader.Read();
                    object[] first = null;
                    object[] second = null;
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Skip();
                            continue;
                        }
                        if (reader.LocalName == FeatureFlags.GetText(309392))
                        {
                            // The first condition fills first and each later one overwrites
                            // second, so a group of three conditions keeps the first and the
                            // third.
                            if (first == null) first = ReadAutoFilterCondition(reader);
                            else second = ReadAutoFilterCondition(reader);
                        }
                        else reader.Skip();
                    }
                    // A group with one condition acts like a single condition; with two,
                    // SetCellValidation receives both and the join from isAnd.
                    if (second == null) filter.SetCellValueType(column, (blv.CriterionOperator)first[0], first[1]);
                    else filter.SetCellValidation(column, (blv.CriterionOperator)first[0], first[1], isAnd, (blv.CriterionOperator)second[0], second[1]);
                    reader.ReadEndElement();
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
            return column;
        }

        /// <summary>
        /// Returns a two-element array: [0] is the CriterionOperator and [1] the comparison value,
        /// a double when WorkbookUtilities.IsLocalizedNumber accepts the text, the string
        /// otherwise, and null when the value attribute is absent. Unknown or missing operators
        /// fall back to Equal.
        /// </summary>
        [Markup2.Flag(true)]
        private object[] ReadAutoFilterCondition(XmlTextReader reader)
        {
            string operatorName = reader.GetAttribute(FeatureFlags.GetText(309490), excelNamespace);
            string value = reader.GetAttribute(FeatureFlags.GetText(309510), excelNamespace);
            // The element is skipped as soon as its two attributes are read, so the caller's loop
            // is already past it.
            reader.Skip();
            blv.CriterionOperator criterion = blv.CriterionOperator.Equal;
            object[] result = new object[2];
            if (operatorName == FeatureFlags.GetText(309524)) criterion = blv.CriterionOperator.GreaterThan;
            else if (operatorName == FeatureFlags.GetText(309550)) criterion = blv.CriterionOperator.GreaterOrEqual;
            else if (operatorName == FeatureFlags.GetText(309590)) criterion = blv.CriterionOperator.LessThan;
            else if (operatorName == FeatureFlags.GetText(309610)) criterion = blv.CriterionOperator.LessOrEqual;
            else if (operatorName == FeatureFlags.GetText(309644)) criterion = blv.CriterionOperator.NotEqual;
            else if (operatorName == FeatureFlags.GetText(309672)) criterion = blv.CriterionOperator.Equal;
            else if (operatorName == FeatureFlags.GetText(309688)) criterion = blv.CriterionOperator.None;
            else criterion = blv.CriterionOperator.Equal;
            result[0] = criterion;
            if (value != null)
            {
                if (WorkbookUtilities.IsLocalizedNumber(value))
                {
                    double number = EnumTextMapper.ParseDouble(value);
                    result[1] = number;
                }
                else result[1] = value;
            }
            return result;
        }

        /// <summary>
        /// Reads sheet-scoped names. Two name texts are handled specially: one turns its R1C1
        /// reference into an A1 print area, the other into print title rows or columns. Every other
        /// name is added to the workbook names with this sheet's index and its formula converted
        /// from R1C1 with -1, -1. Each name element is skipped whole afterward.
        /// </summary>
        private void ReadSheetNames(Sheet sheet, XmlTextReader reader)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(309700))
                {
                    string name = reader.GetAttribute(FeatureFlags.GetText(309724), sheetNamespace);
                    if (name == FeatureFlags.GetText(309736))
                    {
                        string reference = reader.GetAttribute(FeatureFlags.GetText(309760), sheetNamespace);
                        if (reference != null)
                        {
                            // Only the first area before a comma is used, and any sheet prefix up
                            // to the last '!' is dropped, so "Sheet1!R1C1:R2C2,R5C5" becomes
                            // "R1C1:R2C2".
                            int position = reference.IndexOf(',');
                            if (position != -1) reference = reference.Substring(0, position);
                            position = reference.LastIndexOf('!');
                            if (position != -1) reference = reference.Substring(position + 1, reference.Length - position - 1);
                            StringBuilder builder = new StringBuilder(16);
                            int rowMarker = -1;
                            int columnMarker = -1;
                            int numberEnd = -1;
                            bool hasColon = false;
                            // Scans R-number-C-number pairs: rowMarker and columnMarker hold the
                            // letter positions and numberEnd the end of the column digits. For
                            // "R1C1:R10C3" the first pair is converted at ':' to row 1 and column
                            // index 0, ':' is appended, and at the end of the text the second pair
                            // becomes row 10 and column index 2.
                            for (int i = 0; i < reference.Length; i++)
                            {
                                char current = reference[i];
                                if (current == 'R' || current == 'r') rowMarker = i;
                                else if (current == 'C' || current == 'c') columnMarker = i;
                                else if (current <= '9' && current >= '0')
                                {
                                    if (i == reference.Length - 1) numberEnd = i + 1;
                                }
                                else numberEnd = i;

                                if (rowMarker != -1 && columnMarker - rowMarker > 1 && numberEnd - columnMarker > 1)
                                {
                                    // Rows keep their 1-based number while columns become 0-based
                                    // for ToColumnLetters; pairs outside rows 0 to 65535 or column
                                    // indexes 0 to 255 are dropped.
                                    int row = int.Parse(reference.Substring(rowMarker + 1, columnMarker - rowMarker - 1));
                                    int column = int.Parse(reference.Substring(columnMarker + 1, numberEnd - columnMarker - 1)) - 1;
                                    if (row >= 0 && row <= 65535 && column >= 0 && column <= 255)
                                    {
                                        builder.Append(SpreadsheetUtils.ToColumnLetters(column));
                                        builder.Append(row);
                                    }
                                }
                                if (current == ':')
                                {
                                    hasColon = true;
                                    builder.Append(current);
                                }
                                // Markers reset after each completed number so the next pair
                                // starts fresh.
                                if (numberEnd != -1)
                                {
                                    columnMarker = -1;
                                    numberEnd = -1;
                                    rowMarker = -1;
                                }
                            }
                            reference = builder.ToString();
                            // A single cell becomes a one-cell range by repeating it after a
                            // colon.
                            if (!hasColon)
                            {
                                builder.Append(':');
                                builder.Append(reference);
                                reference = builder.ToString();
                            }
                            sheet.ActiveRows().SetPrintArea(reference);
                        }
                    }
                    else if (name == FeatureFlags.GetText(309780))
                    {
                        string reference = reader.GetAttribute(FeatureFlags.GetText(309808), sheetNamespace);
                        if (reference != null && reference.Length > 0)
                        {
                            // Each comma-separated part is converted on its own and sets title
                            // rows or title columns by the kind of its last marker, so a later
                            // part of the same kind replaces an earlier one. Parts shorter than
                            // two characters are ignored.
                            foreach (string part in reference.Split(','))
                            {
                                string title = part;
                                int position = title.LastIndexOf('!');
                                if (position != -1) title = title.Substring(position + 1, title.Length - position - 1);
                                if (title.Length >= 2)
                                {
                                    bool isRelative = false;
                                    // A part containing '[' has two fixed texts removed and is
                                    // treated as relative: its row numbers are increased by 1 and
                                    // column numbers used as they are, while other parts keep row
                                    // numbers and decrease column numbers by 1.
                                    if (title.LastIndexOf('[') != -1)
                                    {
                                        title = title.Replace(FeatureFlags.GetText(309828), "");
                                        title = title.Replace(FeatureFlags.GetText(309834), "");
                                        isRelative = true;
                                    }
                                    StringBuilder builder = new StringBuilder(16);
                                    int marker = -1;
                                    int numberEnd = -1;
                                    bool hasColon = false;
                                    int kind = 0;
                                    for (int i = 0; i < title.Length; i++)
                                    {
                                        char current = title[i];
                                        if (current == 'R' || current == 'r')
                                        {
                                            marker = i;
                                            kind = 1;
                                        }
                                        else if (current == 'C' || current == 'c')
                                        {
                                            marker = i;
                                            kind = 2;
                                        }
                                        else if (current <= '9' && current >= '0')
                                        {
                                            if (i == title.Length - 1) numberEnd = i + 1;
                                        }
                                        else numberEnd = i;

                                        // "R1:R2" gives "$1:$2" with kind 1 and becomes the title
                                        // rows; "C2" gives '$' plus the letters for column index
                                        // 1, repeated after a colon, and becomes the title
                                        // columns.
                                        if (marker != -1 && numberEnd - marker > 1)
                                        {
                                            int number = int.Parse(title.Substring(marker + 1, numberEnd - marker - 1));
                                            if (kind == 1 && number >= 0 && number <= 65535)
                                            {
                                                if (isRelative) number++;
                                                builder.Append('$');
                                                builder.Append(number);
                                            }
                                            else if (kind == 2 && number >= 0 && number <= 255)
                                            {
                                                if (!isRelative) number--;
                                                builder.Append('$');
                                                builder.Append(SpreadsheetUtils.ToColumnLetters(number));
                                            }
                                        }
                                        if (current == ':')
                                        {
                                            hasColon = true;
                                            builder.Append(current);
                                        }
                                        if (numberEnd != -1) marker = numberEnd = -1;
                                    }
                                    title = builder.ToString();
                                    if (!hasColon)
                                    {
                                        builder.Append(':');
                                        builder.Append(title);
                                        title = builder.ToString();
                                    }
                                    if (kind == 1) sheet.ActiveRows().SetPrintTitleRows(title);
                                    else if (kind == 2) sheet.ActiveRows().SetPrintTitleColumns(title);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other name becomes an ordinary sheet-scoped name with a formula
                        // attribute; both must be present.
                        string rangeName = name;
                        string formula = reader.GetAttribute(FeatureFlags.GetText(309840), sheetNamespace);
                        if (rangeName != null && formula != null)
                        {
                            // Exceptions while adding or converting a plain name are swallowed so
                            // the rest of the sheet still loads.
                            try
                            {
                                int index = workbook.InnerBook().Names().Add(sheet.SheetIndex(), rangeName);
                                PokemonRecord record = workbook.InnerBook().Names().Get(index);
                                string upperName = rangeName.ToUpper();
                                // One upper-cased name gets an extra SetSpeciesByName call before
                                // its formula is stored.
                                if (upperName != null && upperName == FeatureFlags.GetText(309860)) record.SetSpeciesByName(FeatureFlags.GetText(309894));
                                record.SetDecodedText(FormulaTools.ConvertR1C1ToA1(formula, -1, -1));
                            }
                            catch
                            {
                            }
                        }
                    }
                    reader.Skip();
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads page setup children: layout (orientation, centering, first page number), margins,
        /// and header and footer text with their margins. Margins are multiplied by 2.54 before
        /// storing, so 0.75 becomes 1.905. Header and footer text is split into sections at &amp;L,
        /// &amp;C and &amp;R codes in either case, and text before the first code goes to section
        /// 1.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadPageSetup(Sheet sheet, XmlTextReader reader)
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
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(309928))
                {
                    string value = reader.GetAttribute(FeatureFlags.GetText(309944), excelNamespace);
                    if (value != null)
                    {
                        // Only one orientation text means landscape; any other present value sets
                        // portrait.
                        if (value == FeatureFlags.GetText(309970)) sheet.ActiveRows().SetOrientation(cpu.AccessLevel.Landscape);
                        else sheet.ActiveRows().SetOrientation(cpu.AccessLevel.Portrait);
                    }
                    value = reader.GetAttribute(FeatureFlags.GetText(309992), excelNamespace);
                    if (value != null)
                    {
                        // Centering is true unless the value is empty or the false text, and is
                        // written both ways whenever the attribute is present.
                        if (value != "" && value != FeatureFlags.GetText(310028)) sheet.ActiveRows().SetCenterHorizontally(true);
                        else sheet.ActiveRows().SetCenterHorizontally(false);
                    }
                    value = reader.GetAttribute(FeatureFlags.GetText(310034), excelNamespace);
                    if (value != null)
                    {
                        if (value != "" && value != FeatureFlags.GetText(310066)) sheet.ActiveRows().SetCenterVertically(true);
                        else sheet.ActiveRows().SetCenterVertically(false);
                    }
                    value = reader.GetAttribute(FeatureFlags.GetText(310072), excelNamespace);
                    if (value != null) sheet.ActiveRows().SetFirstPageNumber(int.Parse(value));
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310106))
                {
                    // Empty margin attributes are ignored rather than parsed.
                    string margin = reader.GetAttribute(FeatureFlags.GetText(310132), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetBottomMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    margin = reader.GetAttribute(FeatureFlags.GetText(310148), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetLeftMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    margin = reader.GetAttribute(FeatureFlags.GetText(310160), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetRightMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    margin = reader.GetAttribute(FeatureFlags.GetText(310174), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetTopMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310184))
                {
                    string text = reader.GetAttribute(FeatureFlags.GetText(310200), excelNamespace);
                    if (text != null)
                    {
                        // In "&LA&RB" the &L at 0 has no text before it, "A" goes to section 0 and
                        // "B" after &R to section 2; text without any code, such as "Page", goes
                        // entirely to section 1.
                        int section = 1;
                        int start = 0;
                        for (int i = 0; i < text.Length; i++)
                        {
                            if (text[i] == '&' && i + 1 < text.Length)
                            {
                                int nextSection;
                                switch (text[i + 1])
                                {
                                    case 'R':
                                    case 'r':
                                        nextSection = 2;
                                        break;
                                    case 'L':
                                    case 'l':
                                        nextSection = 0;
                                        break;
                                    case 'C':
                                    case 'c':
                                        nextSection = 1;
                                        break;
                                    default:
                                        // continue resumes the for loop, so codes other than L, C
                                        // and R leave start unchanged and stay in the section
                                        // text.
                                        continue;
                                }
                                if (i - start > 0) sheet.ActiveRows().SetHeaderSection(section, text.Substring(start, i - start));
                                section = nextSection;
                                start = i + 2;
                            }
                        }
                        // The text after the last code is flushed to the current section; a code
                        // at the very end leaves nothing to flush.
                        if (start < text.Length) sheet.ActiveRows().SetHeaderSection(section, text.Substring(start));
                    }
                    string margin = reader.GetAttribute(FeatureFlags.GetText(310212), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetHeaderMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310228))
                {
                    // Footer text is split into sections exactly as the header above and written
                    // with SetFooterSection.
                    string text = reader.GetAttribute(FeatureFlags.GetText(310244), excelNamespace);
                    if (text != null)
                    {
                        int section = 1;
                        int start = 0;
                        for (int i = 0; i < text.Length; i++)
                        {
                            if (text[i] == '&' && i + 1 < text.Length)
                            {
                                int nextSection;
                                switch (text[i + 1])
                                {
                                    case 'R':
                                    case 'r':
                                        nextSection = 2;
                                        break;
                                    case 'L':
                                    case 'l':
                                        nextSection = 0;
                                        break;
                                    case 'C':
                                    case 'c':
                                        nextSection = 1;
                                        break;
                                    default:
                                        continue;
                                }
                                if (i - start > 0) sheet.ActiveRows().SetFooterSection(section, text.Substring(start, i - start));
                                section = nextSection;
                                start = i + 2;
                            }
                        }
                        if (start < text.Length) sheet.ActiveRows().SetFooterSection(section, text.Substring(start));
                    }
                    string margin = reader.GetAttribute(FeatureFlags.GetText(310256), excelNamespace);
                    if (margin != null && margin.Length > 0) sheet.ActiveRows().SetFooterMargin(EnumTextMapper.ParseDouble(margin) * 2.54);
                    reader.Skip();
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads printer options into the sheet's ActiveRows() settings. Presence-only elements
        /// turn on access level Enabled, black and white, draft, headings and gridlines; text
        /// elements set resolutions, copies and scale through int.Parse and map comment and error
        /// printing modes with fallbacks for unknown text. The paper size is applied only after the
        /// end tag and only if one particular presence element was seen.
        /// </summary>
        [Markup2.Flag(true)]
        private void ReadPrintSettings(Sheet sheet, XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            // The paper size index is held here until the end so the two elements it depends on
            // can come in either order.
            bool validPrinterInfo = false;
            int paperSizeIndex = -1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                else if (reader.LocalName == FeatureFlags.GetText(310272))
                {
                    string resolution = reader.ReadElementString();
                    sheet.ActiveRows().SetHorizontalResolution(int.Parse(resolution));
                }
                else if (reader.LocalName == FeatureFlags.GetText(310292))
                {
                    string resolution = reader.ReadElementString();
                    sheet.ActiveRows().SetVerticalResolution(int.Parse(resolution));
                }
                else if (reader.LocalName == FeatureFlags.GetText(310314))
                {
                    sheet.ActiveRows().SetAccessLevel(cpu.AccessLevel.Enabled);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310340))
                {
                    sheet.ActiveRows().SetBlackAndWhite(true);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310370))
                {
                    sheet.ActiveRows().SetDraft(true);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310398))
                {
                    string layout = reader.ReadElementString();
                    // Two texts pick a comments mode; unknown layout text falls back to None.
                    if (layout == FeatureFlags.GetText(310430)) sheet.ActiveRows().SetCommentsMode(qg.FontStyleKind.SheetEnd);
                    else if (layout == FeatureFlags.GetText(310450)) sheet.ActiveRows().SetCommentsMode(qg.FontStyleKind.InPlace);
                    else sheet.ActiveRows().SetCommentsMode(qg.FontStyleKind.None);
                }
                else if (reader.LocalName == FeatureFlags.GetText(310468))
                {
                    string errors = reader.ReadElementString();
                    // Three texts pick an error mode; unknown text falls back to Displayed.
                    if (errors == FeatureFlags.GetText(310494)) sheet.ActiveRows().SetErrorsMode(rv.LineStyle.NotAvailable);
                    else if (errors == FeatureFlags.GetText(310502)) sheet.ActiveRows().SetErrorsMode(rv.LineStyle.Dash);
                    else if (errors == FeatureFlags.GetText(310514)) sheet.ActiveRows().SetErrorsMode(rv.LineStyle.Blank);
                    else sheet.ActiveRows().SetErrorsMode(rv.LineStyle.Displayed);
                }
                else if (reader.LocalName == FeatureFlags.GetText(310528)) sheet.ActiveRows().SetCopies(int.Parse(reader.ReadElementString()));
                else if (reader.LocalName == FeatureFlags.GetText(310542))
                {
                    validPrinterInfo = true;
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310578)) paperSizeIndex = int.Parse(reader.ReadElementString());
                else if (reader.LocalName == FeatureFlags.GetText(310610)) sheet.ActiveRows().SetScale(int.Parse(reader.ReadElementString()));
                else if (reader.LocalName == FeatureFlags.GetText(310654))
                {
                    sheet.ActiveRows().SetPrintHeadings(true);
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.GetText(310676))
                {
                    sheet.ActiveRows().SetPrintGridlines(true);
                    reader.Skip();
                }
                else reader.Skip();
            }
            reader.ReadEndElement();
            if (validPrinterInfo)
            {
                // An index such as 9 is cast straight to PaperSize; 119 or no index gives Letter.
                if (paperSizeIndex != -1 && paperSizeIndex != 119) sheet.ActiveRows().SetPaperSize((cja.PaperSize)paperSizeIndex);
                else sheet.ActiveRows().SetPaperSize(cja.PaperSize.Letter);
            }
        }

        /// <summary>
        /// Adds one validation entry to sheet.PageBreaksList() and fills it from the children:
        /// ranges, type, operator, flags, messages and formulas. The two formulas are kept in
        /// locals and passed to UpdateTexts after the end of the element. Their conversion depends
        /// on child order: R1C1 references are resolved against the first range already read, or 0,
        /// 0 if none has been read yet.
        /// </summary>
        private void ReadDataValidation(XmlTextReader reader, Sheet sheet)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            // AddNew runs before any child is read, so every non-empty validation element adds an
            // entry.
            CellValue validation = sheet.PageBreaksList().Get(sheet.PageBreaksList().AddNew());
            string firstFormula = null;
            string secondFormula = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Comment) reader.Skip();
                else
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element) reader.Skip();
                    else if (reader.LocalName == FeatureFlags.GetText(310708))
                    {
                        string text = reader.ReadElementString();
                        ArrayList areas = new ArrayList();
                        // SplitRangeList fills areas from the range text, and each parsed Extent
                        // is appended to the entry's ranges in order.
                        if (text != null && text.Length > 0) Converters4.SplitRangeList(text, areas);
                        for (int i = 0; i < areas.Count; i++) validation.Ranges().Add((Extent)areas[i]);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(310722))
                    {
                        string text = reader.ReadElementString();
                        if (text == FeatureFlags.GetText(310734)) validation.DataType(bph.DataType.Custom);
                        else if (text == FeatureFlags.GetText(310750)) validation.DataType(bph.DataType.Date);
                        else if (text == FeatureFlags.GetText(310762)) validation.DataType(bph.DataType.Decimal);
                        else if (text == FeatureFlags.GetText(310780)) validation.DataType(bph.DataType.List);
                        else if (text == FeatureFlags.GetText(310792)) validation.DataType(bph.DataType.TextLength);
                        else if (text == FeatureFlags.GetText(310816)) validation.DataType(bph.DataType.Time);
                        else if (text == FeatureFlags.GetText(310828)) validation.DataType(bph.DataType.WholeNumber);
                        else if (text == FeatureFlags.GetText(310842)) validation.DataType(bph.DataType.AnyValue);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(310862)) reader.Skip();
                    else if (reader.LocalName == FeatureFlags.GetText(310892))
                    {
                        string text = reader.ReadElementString();
                        if (text == FeatureFlags.GetText(310914)) validation.Alignment(mt.DataType.Between);
                        else if (text == FeatureFlags.GetText(310932)) validation.Alignment(mt.DataType.NotBetween);
                        else if (text == FeatureFlags.GetText(310956)) validation.Alignment(mt.DataType.Equal);
                        else if (text == FeatureFlags.GetText(310970)) validation.Alignment(mt.DataType.NotEqual);
                        else if (text == FeatureFlags.GetText(310990)) validation.Alignment(mt.DataType.GreaterThan);
                        else if (text == FeatureFlags.GetText(311008)) validation.Alignment(mt.DataType.LessThan);
                        else if (text == FeatureFlags.GetText(311020)) validation.Alignment(mt.DataType.GreaterOrEqual);
                        else if (text == FeatureFlags.GetText(311052)) validation.Alignment(mt.DataType.LessOrEqual);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311078))
                    {
                        validation.IsWrapped(false);
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311098))
                    {
                        // Both bound elements default the operator to Between when none was set
                        // yet.
                        if (validation.Alignment() == mt.DataType.None) validation.Alignment(mt.DataType.Between);
                        string text = reader.ReadElementString();
                        if (validation.Ranges().Count > 0)
                        {
                            Extent area = (Extent)validation.Ranges()[0];
                            // The converted formula gets a fixed prefix text, with relative
                            // references resolved against RowStart and ColumnStart of the first
                            // range.
                            firstFormula = FeatureFlags.GetText(311108) + FormulaTools.ConvertR1C1ToA1(text, area.RowStart, area.ColumnStart);
                        }
                        else firstFormula = FeatureFlags.GetText(311114) + FormulaTools.ConvertR1C1ToA1(text, 0, 0);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311120))
                    {
                        if (validation.Alignment() == mt.DataType.None) validation.Alignment(mt.DataType.Between);
                        string text = reader.ReadElementString();
                        if (validation.Ranges().Count > 0)
                        {
                            Extent area = (Extent)validation.Ranges()[0];
                            secondFormula = FeatureFlags.GetText(311130) + FormulaTools.ConvertR1C1ToA1(text, area.RowStart, area.ColumnStart);
                        }
                        else secondFormula = FeatureFlags.GetText(311136) + FormulaTools.ConvertR1C1ToA1(text, 0, 0);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311142))
                    {
                        // This element writes the same slot as the first bound, so whichever of
                        // the two comes last wins.
                        string text = reader.ReadElementString();
                        if (validation.Ranges().Count > 0)
                        {
                            Extent area = (Extent)validation.Ranges()[0];
                            firstFormula = FeatureFlags.GetText(311156) + FormulaTools.ConvertR1C1ToA1(text, area.RowStart, area.ColumnStart);
                        }
                        else firstFormula = FeatureFlags.GetText(311162) + FormulaTools.ConvertR1C1ToA1(text, 0, 0);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311168))
                    {
                        validation.IsEditable(false);
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311190))
                    {
                        string text = reader.ReadElementString();
                        if (text == FeatureFlags.GetText(311208)) validation.Style(beq.CellStyle.Information);
                        else if (text == FeatureFlags.GetText(311214)) validation.Style(beq.CellStyle.Stop);
                        else if (text == FeatureFlags.GetText(311220)) validation.Style(beq.CellStyle.Warning);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311226))
                    {
                        validation.IsVisible(false);
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311248)) validation.Comment(reader.ReadElementString());
                    else if (reader.LocalName == FeatureFlags.GetText(311272)) validation.Formula(reader.ReadElementString());
                    else if (reader.LocalName == FeatureFlags.GetText(311300))
                    {
                        validation.IsLocked(false);
                        reader.Skip();
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311322))
                    {
                        string text = reader.ReadElementString();
                        if (text == FeatureFlags.GetText(311346)) validation.Format(ta.CalcMode.On);
                        else if (text == FeatureFlags.GetText(311358)) validation.Format(ta.CalcMode.Off);
                        else if (text == FeatureFlags.GetText(311370)) validation.Format(ta.CalcMode.Disabled);
                    }
                    else if (reader.LocalName == FeatureFlags.GetText(311382)) validation.Unit(reader.ReadElementString());
                    else if (reader.LocalName == FeatureFlags.GetText(311410)) validation.Caption(reader.ReadElementString());
                    else reader.Skip();
                }
            }
            // Both formulas are applied together at the end; one that never appeared is passed as
            // null.
            validation.UpdateTexts(firstFormula, secondFormula);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Makes sure a color has a palette entry and returns it unchanged, so callers store the
        /// Color itself, not a slot. A color already in the palette is returned at once; a new one
        /// is written at nextPaletteIndex, which then decreases.
        /// </summary>
        private Color RegisterColor(Color color)
        {
            if (workbook.IsColorInPalette(color)) return color;
            // Slots go 55, 54 down to 0; the next new color after slot 0 resets the counter and
            // overwrites slot 55.
            if (nextPaletteIndex < 0) nextPaletteIndex = 55;
            workbook.SetPaletteColor(color, nextPaletteIndex--);
            return color;
        }

        /// <summary>
        /// Joins the run texts into one string and builds a ColumnInfo for each non-empty run with
        /// its start offset, length and format. Runs "ab", "" and "cde" give "abcde" with runs (0,
        /// 2) and (2, 3).
        /// </summary>
        private void ApplyRichText(Cell cell, ArrayList entries, Runtime2.Workbook2 book)
        {
            StringBuilder text = new StringBuilder();
            ArrayList runs = new ArrayList();
            for (int i = 0; i < entries.Count; i++)
            {
                ReferenceEntry entry = (ReferenceEntry)entries[i];
                if (entry.ReferenceName != null && entry.ReferenceName != "")
                {
                    ColumnInfo run = new ColumnInfo(text.Length, entry.ReferenceName.Length, book, false);
                    text.Append(entry.ReferenceName);
                    run.SetStyle(entry.Target);
                    runs.Add(run);
                }
            }
            // A formula cell only receives the joined text through SetValueWithType; the
            // formatting runs are dropped.
            if (cell.IsFormula())
            {
                cell.SetValueWithType(text.ToString(), 0);
                return;
            }
            cell.SetRichTextParts(text.ToString(), runs);
        }

        /// <summary>
        /// Same joining as ApplyRichText, written to the note's text data: the joined string first,
        /// then the runs.
        /// </summary>
        private void ApplyCommentText(Note note, ArrayList entries, Runtime2.Workbook2 book)
        {
            StringBuilder text = new StringBuilder();
            ArrayList runs = new ArrayList();
            for (int i = 0; i < entries.Count; i++)
            {
                ReferenceEntry entry = (ReferenceEntry)entries[i];
                if (entry.ReferenceName != null && entry.ReferenceName != "")
                {
                    ColumnInfo run = new ColumnInfo(text.Length, entry.ReferenceName.Length, book, false);
                    text.Append(entry.ReferenceName);
                    run.SetStyle(entry.Target);
                    runs.Add(run);
                }
            }
            note.TextData().SetText(text.ToString());
            note.TextData().SetTextRuns(runs);
        }

        /// <summary>
        /// Recursively turns formatted markup into runs. Each text node becomes a ReferenceEntry
        /// holding the text and a copy of currentFormat at that point. Opening a format element
        /// switches one property on, the recursive call reads its content, and its end tag switches
        /// that property off or, for the font element, restores name, color and rounded size from
        /// baseFormat. Since end tags reset to off or to the base rather than to the enclosing
        /// value, formatting is tracked per property, not as a stack.
        /// </summary>
        private void ReadFormattedRuns(XmlTextReader reader, ArrayList runs, CellFormat baseFormat, CellFormat currentFormat, Runtime2.Workbook2 book, bool isInside)
        {
            if (!isInside)
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
            }
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace nodes are skipped, not recorded as runs.
                if (reader.NodeType == XmlNodeType.Whitespace) reader.Skip();
                else
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        // Only text nodes become runs; CDATA and other non-element nodes are
                        // skipped without being recorded.
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            ReferenceEntry entry = new ReferenceEntry();
                            entry.ReferenceName = reader.Value;
                            entry.Target = new CellFormat(book, null, false);
                            // A copy is taken because currentFormat keeps changing: text inside
                            // the element that calls SetBold(true), followed by text after it,
                            // gives a bold run and then a run with bold cleared.
                            entry.Target.CopyFrom(currentFormat);
                            runs.Add(entry);
                        }
                        reader.Skip();
                    }
                    else
                    {
                        string name = reader.LocalName;
                        if (name == FeatureFlags.GetText(311434))
                        {
                            currentFormat.SetNumberFormat(k.UnderlineStyle.Single);
                            // The underline element starts as Single; a style attribute longer
                            // than 14 characters has its first 15 removed, and the rest may select
                            // Double, Accounting or DoubleAccounting.
                            string style = reader.GetAttribute(FeatureFlags.GetText(311490));
                            if (style != null && style.Length > 14)
                            {
                                style = style.Substring(15);
                                if (style == FeatureFlags.GetText(311514)) currentFormat.SetNumberFormat(k.UnderlineStyle.Double);
                                else if (style == FeatureFlags.GetText(311530)) currentFormat.SetNumberFormat(k.UnderlineStyle.Accounting);
                                else if (style == FeatureFlags.GetText(311568)) currentFormat.SetNumberFormat(k.UnderlineStyle.DoubleAccounting);
                            }
                        }
                        else if (name == FeatureFlags.GetText(311440)) currentFormat.SetItalic(true);
                        else if (name == FeatureFlags.GetText(311446)) currentFormat.SetBold(true);
                        else if (name == FeatureFlags.GetText(311452)) currentFormat.SetDefaultWrap(true);
                        else if (name == FeatureFlags.GetText(311458)) currentFormat.SetPositiveTint(true);
                        else if (name == FeatureFlags.GetText(311468)) currentFormat.SetPositiveTint(true);
                        else if (name == FeatureFlags.GetText(311478))
                        {
                            // Font attributes change name, color and size; run colors go through
                            // ColorTranslator.FromHtml but are not added to the palette, unlike
                            // style colors.
                            if (reader.HasAttributes)
                            {
                                while (reader.MoveToNextAttribute())
                                {
                                    string attribute = reader.LocalName;
                                    if (attribute == FeatureFlags.GetText(311606)) currentFormat.ApplyFontName(reader.Value);
                                    else if (attribute == FeatureFlags.GetText(311618)) currentFormat.SetColor(ColorTranslator.FromHtml(reader.Value));
                                    else if (attribute == FeatureFlags.GetText(311632)) currentFormat.SetFontSize(EnumTextMapper.ParseDouble(reader.Value));
                                }
                                reader.MoveToElement();
                            }
                        }
                        // The recursion consumes this element through its end tag and applies the
                        // reset for that element's name.
                        ReadFormattedRuns(reader, runs, baseFormat, currentFormat, book, false);
                    }
                }
            }
            // Reached on this call's own end tag; its name decides which property is reset before
            // the tag is consumed, and the container's own end tag matches none of them.
            string endName = reader.LocalName;
            if (endName == FeatureFlags.GetText(311644)) currentFormat.SetNumberFormat(k.UnderlineStyle.None);
            else if (endName == FeatureFlags.GetText(311650)) currentFormat.SetItalic(false);
            else if (endName == FeatureFlags.GetText(311656)) currentFormat.SetBold(false);
            else if (endName == FeatureFlags.GetText(311662)) currentFormat.SetDefaultWrap(false);
            else if (endName == FeatureFlags.GetText(311668)) currentFormat.SetPositiveTint(false);
            else if (endName == FeatureFlags.GetText(311678)) currentFormat.SetPositiveTint(false);
            else if (endName == FeatureFlags.GetText(311688))
            {
                // Font end tags restore the base font rather than any enclosing font element's
                // values.
                currentFormat.ApplyFontName(baseFormat.GetFontName());
                currentFormat.SetColor(baseFormat.GetColor());
                currentFormat.SetWholeFontSize(baseFormat.GetFontSizeRounded());
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Flattens an element's content: each non-element node's Value is appended and nested
        /// elements are read recursively, so the markup is dropped and the texts join in document
        /// order.
        /// </summary>
        private void AppendText(XmlTextReader reader, StringBuilder text, bool isInside)
        {
            if (!isInside)
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
            }
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    text.Append(reader.Value);
                    reader.Skip();
                }
                else AppendText(reader, text, false);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Always throws FormulaException with ErrorCode.InvalidData and a message built from fixed
        /// texts, the line number and the given message, which may be null; the string return is
        /// never reached.
        /// </summary>
        private string ThrowInvalid(string message, int lineNumber)
        {
            throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetText(311700) + lineNumber + FeatureFlags.GetText(311714) + message + FeatureFlags.GetText(311722));
        }

        /// <summary>
        /// Throws the same exception type with the line number and the local name of the element
        /// that was not expected.
        /// </summary>
        private void ThrowUnexpectedElement(int lineNumber, string elementName)
        {
            throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.GetText(311780) + lineNumber + FeatureFlags.GetText(311794) + elementName + FeatureFlags.GetText(311828));
        }
    }
}
