/*
 * Turns the notes returned by exporter.akes.Drawings() into an XML document: a list of distinct
 * note authors, then one element per note holding its cell address, author index and formatted
 * text runs. The constructor builds the author list and the author-to-index map once.
 * WriteDocument relies on both keeping the same order, so each note's author attribute points at
 * the matching author element. WriteNote splits a note's text into runs, and WriteRun writes each
 * run with an optional style block. The caller supplies the writer, which is flushed here but not
 * closed.
 */
namespace App.Export
{
    using System;
    using System.Collections;
    using System.Xml;
    using App.Formatting2;
    using App.Spreadsheet3;
    using Config2;
    using Converters2;
    using Excel.Comments.Model;
    using Export11;
    using Markup2;
    using global::Reporting.Export;
    using global::Spreadsheet.Columns;

    internal class WorkbookExporter
    {
        private ReportExporter exporter;
        /// <summary>
        /// Kept in step with authors: every key added here is also appended there, at the position
        /// its value names.
        /// </summary>
        private Hashtable authorLookup;
        private ArrayList authors;

        /// <summary>
        /// Lists the distinct authors of the sheet's notes in note order; authorLookup gives each
        /// author's position in that list as text, e.g. the second author maps to "1".
        /// </summary>
        internal WorkbookExporter(ReportExporter exporter)
        {
            this.exporter = exporter;
            this.authors = new ArrayList();
            this.authorLookup = new Hashtable();
            for (int i = 0; i < exporter.akes.Drawings().Count; i++)
            {
                string author = exporter.akes.Drawings().Item(i).Author();
                // Null authors and repeats are skipped, so notes by X, Y, X give authors [X, Y]
                // with X mapped to "0" and Y to "1".
                if (author != null && !this.authorLookup.ContainsKey(author))
                {
                    // The count is read before the add, so it equals the position the author is
                    // about to take.
                    this.authorLookup.Add(author, EnumTextMapper.FormatInt(this.authors.Count));
                    this.authors.Add(author);
                }
            }
        }

        [Flag(true)]
        internal void WriteDocument(XmlTextWriter writer)
        {
            // When FeatureFlags.atbg(0x5db8) returns true, nothing is written, not even the XML
            // declaration.
            if (FeatureFlags.atbg(0x5db8))
            {
                return;
            }
            // Passing true marks the document as standalone in the declaration.
            writer.WriteStartDocument(true);
            writer.WriteStartElement(FeatureFlags.atbh(0x9ff9a));
            // The root gets exactly one of two attributes, chosen by EnumTextMapper.IsEnabled.
            if (EnumTextMapper.IsEnabled)
            {
                writer.WriteAttributeString(FeatureFlags.atbh(0x9ffae), EnumTextMapper.HeaderTemplate);
            }
            else
            {
                writer.WriteAttributeString(FeatureFlags.atbh(0x9ffbc), EnumTextMapper.FooterTemplate);
            }
            writer.WriteStartElement(FeatureFlags.atbh(0x9ffca));
            // Authors are written in list order, so the i-th author element matches the lookup
            // text i that WriteNote emits.
            for (int i = 0; i < this.authors.Count; i++)
            {
                writer.WriteStartElement(FeatureFlags.atbh(0x9ffdc));
                writer.WriteString((string) this.authors[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement(FeatureFlags.atbh(0x9ffec));
            // Notes are visited in Drawings() order, the same order the constructor scanned.
            for (int j = 0; j < this.exporter.akes.Drawings().Count; j++)
            {
                Note note = this.exporter.akes.Drawings().Item(j);
                this.WriteNote(writer, note);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        [Flag(true)]
        private void WriteNote(XmlTextWriter writer, Note note)
        {
            if (FeatureFlags.atbg(0x5dbc))
            {
                return;
            }
            writer.WriteStartElement(FeatureFlags.atbh(0xa0006));
            // Row() is zero-based and has 1 added, so a note with Row() 4 gets the number 5 after
            // its column letters.
            string cellAddress = SpreadsheetUtils.ToColumnLetters(note.Column()) + ((note.Row() + 1));
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0018), cellAddress);
            // Emits the index text the constructor assigned to this author.
            writer.WriteAttributeString(FeatureFlags.atbh(0xa0022), (string) this.authorLookup[note.Author()]);
            writer.WriteStartElement(FeatureFlags.atbh(0xa0036));
            CellFormat defaultFormat = note.GetFont();
            // With a null or empty run list, the whole text is written as one run in the note's
            // font.
            if ((note.TextData().GetTextRuns() != null) && (note.TextData().GetTextRuns().Count != 0))
            {
                int count = note.TextData().GetTextRuns().Count;
                for (int i = 0; i < count; i++)
                {
                    ColumnInfo run = (ColumnInfo) note.TextData().GetTextRuns()[i];
                    CellFormat format = run.PeekStyle();
                    // A run without its own style falls back to the note's font.
                    if (format == null)
                    {
                        format = defaultFormat;
                    }
                    string noteText = note.TextData().GetText();
                    // The length passed is the smaller of GetEndIndex() and the characters left
                    // after the start, so it never reaches past the text; for an 11-character
                    // text, start 6 and GetEndIndex() 11 give Min(11, 5), or 5 characters.
                    string text = noteText.Substring(run.GetStartIndex(), Math.Min(run.GetEndIndex(), noteText.Length - run.GetStartIndex()));
                    this.WriteRun(writer, format, text);
                }
            }
            else
            {
                this.WriteRun(writer, defaultFormat, note.TextData().GetText());
            }
            // Closes the text element, then the note element opened at the top.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        [Flag(true)]
        private void WriteRun(XmlTextWriter writer, CellFormat format, string text)
        {
            writer.WriteStartElement(FeatureFlags.atbh(0xa0042));
            // A null format writes no style block, only the text element.
            if (format != null)
            {
                writer.WriteStartElement(FeatureFlags.atbh(0xa0048));
                DocumentXmlWriter.WriteStyleProperties(format, writer, FeatureFlags.atbh(0xa0052));
                writer.WriteEndElement();
            }
            writer.WriteStartElement(FeatureFlags.atbh(0xa0060));
            // The extra attribute is added only for non-null text that
            // EnumTextMapper.HasLineBreakEdge accepts.
            if ((text != null) && EnumTextMapper.HasLineBreakEdge(text))
            {
                writer.WriteAttributeString(FeatureFlags.atbh(0xa0066), null, FeatureFlags.atbh(0xa007c));
            }
            // The text goes through EnumTextMapper.EncodeName before WriteString, which escapes
            // XML markup as well.
            string encoded = EnumTextMapper.EncodeName(text);
            writer.WriteString(encoded);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
