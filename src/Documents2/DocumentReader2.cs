/*
 * Loads a workbook document from one archive entry by reading it twice. The first pass,
 * ReadHeaderSection, feeds one kind of root child to an XmlContentReader. The stream is then
 * rewound, and a second reader walks the root's children for links, body content and sheets.
 * Sheets go either to a shared SheetLayoutReader that builds a GroupContext per sheet or, when
 * dataOnly is set, to a shared SpreadsheetXmlReader that fills those GroupContexts by position.
 */
using System;
using System.IO;
using System.Xml;
using Metadata7;
using App.Conversion;
using App.Records2;
using Config2;
using cnm;
using Documents.Layout;
using Settings4;
using ld;
using Spreadsheet.Model;
using Spreadsheet.Xml.Import;
using Markup2;
using Xml.Reading;
using XmlIo;
using XmlTools;

namespace Documents2
{
    internal class DocumentReader2
    {
        private Workbook2 workbook;
        private WorkbookData data;
        private XmlTextReader reader;
        /// <summary>
        /// When true, links, body, header content and defined names are skipped, and sheets are
        /// read as data into existing GroupContexts instead of as layout.
        /// </summary>
        private bool dataOnly;
        /// <summary>
        /// Created at the first sheet and reused for every later sheet in the pass. It is cleared
        /// afterwards so the next pass starts with fresh counters.
        /// </summary>
        private SheetLayoutReader layoutReader;
        private SpreadsheetXmlReader sheetReader;

        /// <summary>
        /// The XML reader is not set here; LoadDocument creates it, so ReadHeaderSection only works
        /// when called through LoadDocument.
        /// </summary>
        internal DocumentReader2(Workbook2 workbook, WorkbookData data, bool dataOnly)
        {
            this.workbook = workbook;
            this.data = data;
            this.dataOnly = dataOnly;
        }

        /// <summary>
        /// Steps into the root and visits each child. Elements with the matching name go to
        /// XmlContentReader.ReadRunContainer unless dataOnly is set, and all others are skipped.
        /// </summary>
        internal void ReadHeaderSection()
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                reader.Read();
                if (XmlHelper.WrapReader(reader))
                {
                    reader.Read();
                    while (XmlHelper.WrapReader(reader))
                    {
                        string text;
                        if ((text = reader.LocalName.ToLower()) != null)
                        {
                            if (text == FeatureFlags.atbh(628342))
                            {
                                if (dataOnly)
                                {
                                    reader.Skip();
                                }
                                else
                                {
                                    XmlContentReader contentReader = new XmlContentReader(data, false);
                                    contentReader.ReadRunContainer(reader);
                                }
                                continue;
                            }
                        }
                        reader.Skip();
                    }
                    layoutReader = null;
                }
            }
        }

        /// <summary>
        /// Opens the named entry and reads it in two passes over the same stream, so the stream
        /// must support Seek. The header pass runs first, so its content is already in data before
        /// the body and sheets are read.
        /// </summary>
        internal void LoadDocument(PackageArchive archive)
        {
            ArchiveEntry entry = archive.GetEntry(FeatureFlags.atbh(628378));
            Stream stream = archive.OpenEntry(entry);
            reader = XmlStreamFactory.CreateStreamReader(stream);
            ReadHeaderSection();
            // Rewinding the stream and creating a new reader restarts parsing from the start of
            // the document; the first reader is left where it stopped.
            stream.Seek(0L, SeekOrigin.Begin);
            reader = XmlStreamFactory.CreateStreamReader(stream);
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                reader.Read();
                if (XmlHelper.WrapReader(reader))
                {
                    reader.Read();
                    while (XmlHelper.WrapReader(reader))
                    {
                        string text = reader.LocalName.ToLower();
                        // Links and body content are only read outside data-only mode, while the
                        // sheets container is read in both modes.
                        if (text == FeatureFlags.atbh(628404))
                        {
                            if (dataOnly)
                            {
                                reader.Skip();
                            }
                            else
                            {
                                ReadLinks();
                            }
                        }
                        else if (text == FeatureFlags.atbh(628438))
                        {
                            if (dataOnly)
                            {
                                reader.Skip();
                            }
                            else
                            {
                                XmlContentReader contentReader = new XmlContentReader(data, false);
                                contentReader.ReadBody(reader);
                            }
                        }
                        else if (text == FeatureFlags.atbh(628474))
                        {
                            ReadSheets();
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    // Dropping the layout reader makes a later pass build a fresh one, since its
                    // Reset leaves some counters untouched.
                    layoutReader = null;
                }
            }
        }

        /// <summary>
        /// Unlike the sheet readers, this compares the local name case-sensitively, so only an
        /// exact match reaches ReadLink.
        /// </summary>
        [Flag(true)]
        private void ReadLinks()
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (localName == FeatureFlags.atbh(628486))
                        {
                            ReadLink();
                            continue;
                        }
                    }
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Reads a key attribute and a value attribute. A missing key adds nothing, and a key
        /// already in data.Links keeps its first value. The value may be null.
        /// </summary>
        [Flag(true)]
        private void ReadLink()
        {
            string text = null;
            string text2 = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == FeatureFlags.atbh(628508)))
                        {
                            if (localName == FeatureFlags.atbh(628520))
                            {
                                text2 = reader.Value;
                            }
                        }
                        else
                        {
                            text = reader.Value;
                        }
                    }
                }
                reader.MoveToElement();
            }
            if (text != null && data.Links[text] == null)
            {
                data.Links.Add(text, text2);
            }
            reader.Skip();
        }

        /// <summary>
        /// Passes each child with the one accepted name to ReadWorksheets and skips all others.
        /// </summary>
        private void ReadSheets()
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string localName;
                    if ((localName = reader.LocalName.ToLower()) != null)
                    {
                        if (localName == FeatureFlags.atbh(628546))
                        {
                            ReadWorksheets();
                            continue;
                        }
                    }
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Stores style index 15 for data.Title before any sheet is read. Styleless column runs
        /// from SheetLayoutReader also use 15, so they have a matching entry.
        /// </summary>
        private void ReadWorksheets()
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                int num = 0;
                data.Styles[data.Title] = 15;
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string localName = reader.LocalName.ToLower();
                    if (localName == FeatureFlags.atbh(628572))
                    {
                        // Data-only reading pairs the n-th sheet element with data.Rows[n].
                        // data.Rows must therefore already hold one GroupContext per sheet in
                        // document order, as a layout pass through SheetLayoutReader.ReadGroup
                        // appends them.
                        if (dataOnly)
                        {
                            if (sheetReader == null)
                            {
                                sheetReader = new SpreadsheetXmlReader(data);
                            }
                            sheetReader.ReadSheetData(reader, (GroupContext)data.Rows[num++]);
                        }
                        else
                        {
                            if (layoutReader == null)
                            {
                                layoutReader = new SheetLayoutReader(data);
                            }
                            layoutReader.ReadGroup(reader);
                        }
                    }
                    else if (localName == FeatureFlags.atbh(628586))
                    {
                        if (!dataOnly)
                        {
                            ReadDefinedNames();
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    else if (localName == FeatureFlags.atbh(628624))
                    {
                        SkipElement();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        private void SkipElement()
        {
            reader.Skip();
        }

        /// <summary>
        /// Accepts two element names for a defined name and skips other children.
        /// </summary>
        private void ReadDefinedNames()
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string text;
                    if ((text = reader.LocalName.ToLower()) != null)
                    {
                        if (text == FeatureFlags.atbh(628666) || text == FeatureFlags.atbh(628702))
                        {
                            ReadDefinedName();
                            continue;
                        }
                    }
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Reads three attributes with case-sensitive names, skips the element and then builds at
        /// most one PokemonRecord. Names that begin with a lookup prefix are ignored. A non-empty
        /// first value goes through SpreadsheetXmlReader.ConvertFormula; otherwise a non-empty
        /// second value is normalized and prefixed with '='. With neither value, nothing is added.
        /// </summary>
        private void ReadDefinedName()
        {
            string text = null;
            string text2 = null;
            string text3 = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == FeatureFlags.atbh(628728)))
                        {
                            if (!(localName == FeatureFlags.atbh(628740)))
                            {
                                if (localName == FeatureFlags.atbh(628764))
                                {
                                    text3 = reader.Value;
                                }
                            }
                            else
                            {
                                text2 = reader.Value;
                            }
                        }
                        else
                        {
                            text = reader.Value;
                        }
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
            if (text != null && !text.StartsWith(FeatureFlags.atbh(628804)))
            {
                if (text2 != null && text2 != "")
                {
                    PokemonRecord record = new PokemonRecord(workbook.Worksheets(), text);
                    record.SetDecodedText(SpreadsheetXmlReader.ConvertFormula(text2, null));
                    workbook.Worksheets().GetNamedItems().AppendItem(record, false);
                }
                else
                {
                    if (text3 != null && text3 != "")
                    {
                        PokemonRecord record2 = new PokemonRecord(workbook.Worksheets(), text);
                        string text4 = ValueConverter.NormalizeQualifiedName(text3);
                        record2.SetDecodedText('=' + text4);
                        workbook.Worksheets().GetNamedItems().AppendItem(record2, false);
                    }
                }
            }
        }
    }
}
