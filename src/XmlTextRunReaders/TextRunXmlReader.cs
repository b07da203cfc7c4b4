/*
 * Loads a DocumentInformation document into comment-like notes on the book's sheet. ReferenceData
 * SST elements build a list of strings in document order. Each BookData Sheet element adds one
 * note, takes its author from that list by index, and takes its text from String and Text children
 * assembled into formatted runs. The author lookup reads the list as it stands when the Sheet is
 * read, so it only finds strings from ReferenceData that came earlier. checkRoot must run first,
 * because it validates the root and atomizes the namespace used for the reference comparisons at
 * every level.
 */
using System;

namespace XmlTextRunReaders
{
    internal class TextRunXmlReader
    {
        internal TextRunXmlReader(App.Protocol.HeaderRegistry contextInfo, apc.Book xmlTrans)
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            this.contextInfo = contextInfo;
            this.xmlTrans = xmlTrans;
            this.sheetN = this.contextInfo.Host.Worksheets().GetPalette();
            // Holds SST strings in the order they are read; an SST index equals a string's
            // position here.
            this.celStrL = new System.Collections.ArrayList();
        }

        internal void ReadContent(System.Xml.XmlTextReader reader)
        {
            this.checkRoot(reader);
            if (reader.IsEmptyElement)
            {
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Empty elements are skipped even when their name is recognised, so an empty
                // BookData or ReferenceData contributes nothing.
                if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    if (reader.LocalName == "BookData")
                    {
                        this.readBookData(reader);
                    }
                    else if (reader.LocalName == "ReferenceData")
                    {
                        this.readReferenceData(reader);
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
        }

        [Markup2.Flag(true)]
        private void readReferenceData(System.Xml.XmlTextReader reader)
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
                if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    if (reader.LocalName == "SST")
                    {
                        // Each SST element's text is appended, so the third SST read has index 2.
                        this.celStrL.Add(reader.ReadElementString());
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

        private void readBookData(System.Xml.XmlTextReader reader)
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
                if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    if (reader.LocalName == "Sheet")
                    {
                        this.readSheet(reader);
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

        private void readSheet(System.Xml.XmlTextReader reader)
        {
            // A missing or empty SheetName makes the whole read fail with FormulaException.
            string attribute = reader.GetAttribute("SheetName");
            if (attribute != null && attribute.Length != 0)
            {
                // The SST attribute is an index into celStrL and is used only when it lies between
                // 0 and Count-1; for example SST="2" with two strings leaves the author unset.
                int num = Converters2.EnumTextMapper.ParseInt(reader.GetAttribute("SST"));
                // An empty Sheet element creates no note.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                // The note is added under the sheet name, then fetched again by the returned id so
                // it can be filled in.
                int sheetID = this.xmlTrans.mxd.Drawings().AddFromReference(attribute);
                Excel.Comments.Model.Note sheetData = this.xmlTrans.mxd.Drawings().Item(sheetID);
                if (num < this.celStrL.Count && num >= 0)
                {
                    sheetData.SetAuthor((string)this.celStrL[num]);
                }
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                    {
                        if (reader.LocalName == "Data")
                        {
                            this.readData(reader, sheetData);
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
            }
            else
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルのSheetNameが正しくありません。");
            }
            // Consumes the Sheet end tag; the exception path never reaches this line.
            reader.ReadEndElement();
        }

        private void readData(System.Xml.XmlTextReader reader, Excel.Comments.Model.Note sheetData)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // Collects String and Text runs in document order before any of them are applied to
            // the note.
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    if (reader.LocalName == "String")
                    {
                        arrayList.Add(this.readString(reader));
                    }
                    else if (reader.LocalName == "Text")
                    {
                        // A Text child becomes a run with decoded text and no format.
                        ccv.TextRun item = new ccv.TextRun
                        {
                            arpi = Converters2.EnumTextMapper.DecodeName(reader.ReadElementString())
                        };
                        arrayList.Add(item);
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
            // The note's run list is replaced with an empty one first, so any runs it already had
            // are dropped.
            sheetData.TextData().method_13(new System.Collections.ArrayList());
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // Running character offset: each run starts at the total length of the runs before it.
            // For example "ab" then "cde" give runs (0,2) and (2,3), and the text "abcde".
            int num = 0;
            for (int i = 0; i < arrayList.Count; i++)
            {
                ccv.TextRun run = (ccv.TextRun)arrayList[i];
                // A run with null text, such as a String with no StringValue, is dropped and does
                // not advance the offset.
                if (run.arpi != null)
                {
                    int length = run.arpi.Length;
                    Spreadsheet.Columns.ColumnInfo item2 = new Spreadsheet.Columns.ColumnInfo(num, length, this.xmlTrans.mxd.Book(), true);
                    // A run gets a style only when its String had a non-empty Format child.
                    if (run.arph != null)
                    {
                        App.Formatting2.CellFormat format = new App.Formatting2.CellFormat(this.xmlTrans.mxd.Book(), null, true);
                        run.arph.ApplyTo(format);
                        item2.SetStyle(format);
                    }
                    num += length;
                    stringBuilder.Append(run.arpi);
                    sheetData.TextData().GetTextRuns().Add(item2);
                }
            }
            // The combined text is set once, after all runs have been added.
            sheetData.TextData().SetTextDirect(stringBuilder.ToString());
        }

        private ccv.TextRun readString(System.Xml.XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                // An empty String element is a format error, unlike other empty elements, which
                // are skipped.
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルのStringの値が正しくありません。");
            }
            ccv.TextRun returnVal = new ccv.TextRun();
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Children are matched by local name only, without a namespace check; a later
                // Format or StringValue child overwrites an earlier one.
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "Format" && !reader.IsEmptyElement)
                {
                    returnVal.arph = App.Spreadsheet.Xml.SheetReader.ReadStyle(reader, this.contextInfo, "String");
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "StringValue" && !reader.IsEmptyElement)
                {
                    returnVal.arpi = Converters2.EnumTextMapper.DecodeName(reader.ReadElementString());
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return returnVal;
        }

        private void checkRoot(System.Xml.XmlTextReader reader)
        {
            // Same validation as in the project document reader, except that the root must be
            // DocumentInformation and no empty-string atom is kept.
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            reader.MoveToContent();
            string nspURI = reader.NamespaceURI;
            if (!Converters2.EnumTextMapper.AcceptAnyName(nspURI))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルの名前空間名(" + nspURI);
            }
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "DocumentInformation")
            {
                // This raises FormulaException, so a caller catching FormulaException sees it as a
                // format error.
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルのエレメント名(DocumentInformation)が正しくありません。");
            }
            System.Xml.XmlNameTable nameTable = reader.NameTable;
            this.nspURI = nameTable.Add(nspURI);
        }

        private App.Protocol.HeaderRegistry contextInfo;

        /// <summary>
        /// The atomized root namespace; child elements are compared against it by reference.
        /// </summary>
        private string nspURI;

        private apc.Book xmlTrans;

        private Colors3.ColorPalette sheetN;

        /// <summary>
        /// SST strings from ReferenceData, indexed by each Sheet's SST attribute.
        /// </summary>
        private System.Collections.ArrayList celStrL;
    }
}
