/*
 * Loads a document whose root must be a CompleteForm element in an accepted namespace, and copies
 * what it holds into the sheet taken from the book passed in. The data goes to that sheet's
 * first-window page setup, its protection settings, its table strings, and some string fields on
 * the book itself. The constructor prepares the sheet and caches the page setup. ReadDocument then
 * calls render to validate the root and to atomize the namespace, and hands each recognised child
 * element to a handler chosen by local name. Every handler must consume its whole element so the
 * dispatch loop can advance. Handlers for required attributes throw FormulaException when the
 * attribute is missing.
 */
using System.Globalization;

namespace ProjectXmlReaders
{
    /// <summary>
    /// Fills one sheet from one document; the sheet, book and page-setup references are fixed at
    /// construction and shared by all handlers.
    /// </summary>
    internal class ProjectDocumentReader
    {
        internal ProjectDocumentReader(App.Protocol.HeaderRegistry informationForContext, apc.Book xmlTranslator)
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            this.contextInfo = informationForContext;
            this.xmlTrans = xmlTranslator;
            this.airDoc = xmlTranslator.mxd;
            // The window is appended before GetWindowAt(0) is called, so at least one window
            // exists when the page setup is fetched.
            this.airDoc.Windows().AppendWindow(new bpr.ChartModel2(this.airDoc));
            this.airDoc.SetKind(agc.ChunkKind.Worksheet);
            // Every page-setup handler below writes to this cached object rather than looking the
            // window up again.
            this.airSection = this.airDoc.Windows().GetWindowAt(0).GetPageSetup();
        }

        [Markup2.Flag(true)]
        internal void ReadDocument(System.Xml.XmlTextReader reader)
        {
            // This must run first: it positions the reader on the root and sets nspURI, which the
            // reference comparison in the loop depends on.
            this.render(reader);
            // An empty root has no children, so the reader is left on the root element and nothing
            // in the sheet changes.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // Moves onto the first child; the loop ends on the root's end tag, which is not
            // consumed.
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Reference equality works because XmlTextReader returns names atomized in its
                // NameTable, and render added nspURI to that same table; elements in any other
                // namespace, and non-element nodes, are skipped.
                if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    // Each branch's handler must leave the reader past the element, or the loop
                    // would see the same node again and never end.
                    if (reader.LocalName == "AirCellFormat")
                    {
                        this.referencedProcessAirCellFormatElement(reader);
                    }
                    else if (reader.LocalName == "AirDocumentFormat")
                    {
                        this.referencedProcessAirDocumentFormatElement(reader);
                    }
                    else if (reader.LocalName == "DocumentName")
                    {
                        this.referencedProcessDocumentNameElement(reader);
                    }
                    else if (reader.LocalName == "SheetName")
                    {
                        this.referencedProcessHeaderFooterElement(reader);
                    }
                    else if (reader.LocalName == "Orientation")
                    {
                        this.referencedProcessPageSetupElement(reader);
                    }
                    else if (reader.LocalName == "PageSetup")
                    {
                        this.referencedProcessPageOrderElement(reader);
                    }
                    else if (reader.LocalName == "ScreenDisplayIndent")
                    {
                        this.referencedProcessPrintIndentElement(reader);
                    }
                    else if (reader.LocalName == "PrintIndent")
                    {
                        this.referencedProcessProtectionElement(reader);
                    }
                    else if (reader.LocalName == "CopyRights")
                    {
                        this.referencedProcessCopyRightsElement(reader);
                    }
                    else if (reader.LocalName == "AddReferenceInformations")
                    {
                        this.referencedProcessAddReferenceInformationsElement(reader);
                    }
                    else
                    {
                        // Skip drops the unknown element together with its whole subtree.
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
        private void referencedProcessAddReferenceInformationsElement(System.Xml.XmlTextReader reader)
        {
            // ReadOuterXml returns the element's full markup, including its own start and end
            // tags, and advances the reader past it.
            this.airDoc.tables.ajel = reader.ReadOuterXml();
        }

        [Markup2.Flag(true)]
        private void referencedProcessCopyRightsElement(System.Xml.XmlTextReader reader)
        {
            // Passing nullStr asks for the attribute in no namespace; the value is stored before
            // the null check, so mxi is left null when the exception is thrown.
            this.xmlTrans.mxi = reader.GetAttribute("WarningReferenced", this.nullStr);
            reader.Skip();
            if (this.xmlTrans.mxi == null)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "ReferencedCopyRights does not exist.");
            }
        }

        /// <summary>
        /// Resets protection to allow editing of both content and objects, so any flag not given as
        /// an attribute ends up allowed.
        /// </summary>
        private void defaultAirCellFormat()
        {
            qd.ClassSettings settings = this.airDoc.EnsureProtection();
            settings.SetEditingContentAllowed(true);
            settings.SetEditingObjectsAllowed(true);
        }

        [Markup2.Flag(true)]
        private void referencedProcessProtectionElement(System.Xml.XmlTextReader reader)
        {
            // An element without attributes does not touch the protection settings at all;
            // EnsureProtection is not even called.
            if (reader.HasAttributes)
            {
                this.defaultAirCellFormat();
                qd.ClassSettings settings = this.airDoc.EnsureProtection();
                while (reader.MoveToNextAttribute())
                {
                    // Only attributes without a namespace are considered; prefixed attributes are
                    // ignored.
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == Config2.FeatureFlags.atbh(690580))
                        {
                            // The value is read as hexadecimal into 16 bits, for example "CC3A"
                            // gives 52282; a non-hex value or one above FFFF makes ushort.Parse
                            // throw.
                            settings.SetPasswordHash(ushort.Parse(reader.Value, NumberStyles.HexNumber));
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(690600))
                        {
                            // Any value other than the one compared token turns content editing
                            // off.
                            if (reader.Value == Config2.FeatureFlags.atbh(690614))
                            {
                                settings.SetEditingContentAllowed(true);
                            }
                            else
                            {
                                settings.SetEditingContentAllowed(false);
                            }
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(690620))
                        {
                            if (reader.Value == Config2.FeatureFlags.atbh(690638))
                            {
                                settings.SetEditingObjectsAllowed(true);
                            }
                            else
                            {
                                settings.SetEditingObjectsAllowed(false);
                            }
                        }
                    }
                }
                // Returns from the attribute nodes to the element, so Skip consumes the element
                // itself.
                reader.MoveToElement();
            }
            reader.Skip();
        }

        [Markup2.Flag(true)]
        private void referencedProcessPrintIndentElement(System.Xml.XmlTextReader reader)
        {
            this.xmlTrans.mxh = reader.GetAttribute("IndentStr", this.nullStr);
            reader.Skip();
            if (this.xmlTrans.mxh == null)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "ReferencedPrintIndent does not exist.");
            }
        }

        [Markup2.Flag(true)]
        private void referencedProcessAirDocumentFormatElement(System.Xml.XmlTextReader reader)
        {
            // The raw ShowGrid string is stored, or null when absent; ZoomPercent is applied only
            // when present.
            this.airDoc.tables.ajek = reader.GetAttribute("ShowGrid");
            string attribute = reader.GetAttribute("ZoomPercent");
            if (attribute != null)
            {
                this.airDoc.SetAlias(attribute);
            }
            // Unlike ReadDocument, the children here are matched by local name alone, without
            // checking their namespace.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == Config2.FeatureFlags.atbh(690756))
                {
                    // After Skip, continue re-enters the outer loop so the next sibling is
                    // examined.
                    if (reader.IsEmptyElement)
                    {
                        reader.Skip();
                        continue;
                    }
                    reader.Read();
                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.LocalName == "OverContents")
                        {
                            string attribute2 = reader.GetAttribute("IsShow");
                            // Only the exact value "true" turns scale use on; any other value
                            // leaves the page setup as it was.
                            if (attribute2 != null && attribute2 == "true")
                            {
                                this.airSection.SetUsesScale(true);
                            }
                            reader.Skip();
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    // Consumes the end tag of the nested element so the outer loop resumes with
                    // its next sibling.
                    reader.ReadEndElement();
                }
                else if (reader.LocalName == Config2.FeatureFlags.atbh(690828))
                {
                    this.airDoc.styles = App.Spreadsheet.Xml.SheetReader.ReadColor(reader, this.contextInfo);
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes this element's end tag.
            reader.ReadEndElement();
        }

        [Markup2.Flag(true)]
        private void referencedProcessHeaderFooterElement(System.Xml.XmlTextReader reader)
        {
            // Without attributes, the page setup is left untouched and no defaults are applied.
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.airSection;
            // Defaults go in first, so every option whose attribute is missing keeps its default
            // value: for example first page 1, 1x1 fit, 600 dpi, Letter paper and 100 percent
            // scale.
            this.defaultHeaderFooter(pageSetup);
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI == "")
                {
                    // WordWrap and ShrinkToFit only ever switch their option on, and only for
                    // exactly "true"; any other value keeps the default false.
                    if (reader.LocalName == "WordWrap" && reader.Value == "true")
                    {
                        pageSetup.SetPrintGridlines(true);
                    }
                    else if (reader.LocalName == "WrapMode")
                    {
                        pageSetup.SetPrintComments(Converters2.EnumTextMapper.ParseSortOrder(reader.Value));
                    }
                    else if (reader.LocalName == "ShrinkToFit" && reader.Value == "true")
                    {
                        pageSetup.SetPrintDraft(true);
                    }
                    else if (reader.LocalName == "Angle")
                    {
                        pageSetup.SetPageOrder(Converters2.EnumTextMapper.ParseLineStyle(reader.Value));
                    }
                    else if (reader.LocalName == "Indent")
                    {
                        pageSetup.SetFirstPageNumber(Converters2.EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == "Left1")
                    {
                        pageSetup.SetFitToPagesTall(Converters2.EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == "Left2")
                    {
                        pageSetup.SetFitToPagesWide(Converters2.EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == "LeftWeight")
                    {
                        // LeftWeight and RightWeight both set the horizontal DPI, so when both are
                        // present the one that comes later in document order wins.
                        this.referencedProcessBorderWeightValue(pageSetup, reader.Value);
                    }
                    else if (reader.LocalName == "RightWeight")
                    {
                        this.referencedProcessBorderWeightValue(pageSetup, reader.Value);
                    }
                    else if (reader.LocalName == "VerticalStyle")
                    {
                        pageSetup.SetColorMode(Converters2.EnumTextMapper.ParseToggleKind(reader.Value));
                    }
                    else if (reader.LocalName == "HorizonStyle")
                    {
                        pageSetup.SetOrientation(Converters2.EnumTextMapper.ParseYesNo(reader.Value));
                    }
                    else if (reader.LocalName == "HorizontalAlignment")
                    {
                        pageSetup.SetPaperSize((cja.PaperSize)Converters2.EnumTextMapper.ParseInt(reader.Value));
                    }
                    else if (reader.LocalName == "ZoomPercent")
                    {
                        int num = Converters2.EnumTextMapper.ParseInt(reader.Value);
                        // Values outside 10 to 400 are ignored and the scale stays at the default
                        // 100; for example 5 leaves 100 and 150 sets 150.
                        if (num >= 10 && num <= 400)
                        {
                            pageSetup.SetScale(num);
                        }
                    }
                }
            }
            // The reader must return to the element before Skip, or Skip would act on an attribute
            // node.
            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Any parse failure is swallowed, so the DPI keeps its earlier value: 600 from the
        /// defaults, or an earlier weight attribute.
        /// </summary>
        private void referencedProcessBorderWeightValue(App.Printing.PageSetup pageSetup, string weightStr)
        {
            try
            {
                pageSetup.SetHorizontalDpi(Converters2.EnumTextMapper.ParseInt(weightStr));
            }
            catch
            {
            }
        }

        private void defaultHeaderFooter(App.Printing.PageSetup pageSetup)
        {
            pageSetup.SetPrintGridlines(false);
            pageSetup.SetPrintComments(qg.FontStyleKind.Regular);
            pageSetup.SetPrintDraft(false);
            pageSetup.SetPageOrder(rv.LineStyle.Dashed);
            pageSetup.SetFirstPageNumber(1);
            pageSetup.SetFitToPagesTall(1);
            pageSetup.SetFitToPagesWide(1);
            pageSetup.SetHorizontalDpi(600);
            pageSetup.SetOrientation(cpu.AccessLevel.None);
            pageSetup.SetPaperSize(cja.PaperSize.Letter);
            pageSetup.SetScale(100);
        }

        [Markup2.Flag(true)]
        private void referencedProcessDocumentNameElement(System.Xml.XmlTextReader reader)
        {
            // No defaults are applied here, so any margin without an attribute keeps whatever
            // value the page setup already had.
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.airSection;
            while (reader.MoveToNextAttribute())
            {
                if (!(reader.NamespaceURI != ""))
                {
                    if (reader.LocalName == "HorizonAlign")
                    {
                        // Each attribute is parsed as a double in inches. The six attributes map
                        // to the left, right, top, bottom, header and footer margins in that
                        // order.
                        pageSetup.SetLeftMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == "VerticalAlign")
                    {
                        pageSetup.SetRightMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == "FontBold")
                    {
                        pageSetup.SetTopMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == "FontItalic")
                    {
                        pageSetup.SetBottomMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == "FontSize")
                    {
                        pageSetup.SetHeaderMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                    else if (reader.LocalName == "FontName")
                    {
                        pageSetup.SetFooterMarginInches(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    }
                }
            }
            reader.MoveToElement();
            reader.Skip();
        }

        [Markup2.Flag(true)]
        private void referencedProcessPageOrderElement(System.Xml.XmlTextReader reader)
        {
            // Origin is required. If it is present, it is resolved through GetRelationshipTarget
            // and turned into a formula string in the sheet's tables.
            this.xmlTrans.mxf = reader.GetAttribute("Origin", this.nullStr);
            reader.Skip();
            if (this.xmlTrans.mxf == null)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "ReferencedPageOrigin does not exist.");
            }
            string value = this.xmlTrans.GetRelationshipTarget(this.xmlTrans.mxf);
            // A target starting with '/' loses its first three characters and gets "==" in front,
            // for example "/ab/x" gives "==/x"; any other target loses two characters after
            // "=HOSEI(", for example "ab123" gives "=HOSEI(123".
            if (value[0] == '/')
            {
                this.airDoc.tables.ajej = "==" + value.Substring(3);
            }
            else
            {
                this.airDoc.tables.ajej = "=HOSEI(" + value.Substring(2);
            }
        }

        [Markup2.Flag(true)]
        private void referencedProcessPageSetupElement(System.Xml.XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            App.Printing.PageSetup pageSetup = this.airSection;
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    // IntervalPoint text fills the header sections and Margin text fills the
                    // footer sections. A section that gets null from the split keeps its current
                    // value.
                    if (reader.LocalName == "IntervalPoint")
                    {
                        string[] array = ProjectDocumentReader.splitHeaderFooterText(reader.ReadElementString());
                        for (int i = 0; i < 3; i++)
                        {
                            if (array[i] != null)
                            {
                                pageSetup.SetHeaderSection(i, array[i]);
                            }
                        }
                    }
                    else if (reader.LocalName == "Margin")
                    {
                        string[] array2 = ProjectDocumentReader.splitHeaderFooterText(reader.ReadElementString());
                        for (int i = 0; i < 3; i++)
                        {
                            if (array2[i] != null)
                            {
                                pageSetup.SetFooterSection(i, array2[i]);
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
        /// Splits header or footer text at &amp;L, &amp;C and &amp;R codes, in either case, into
        /// left, center and right slots. Text before any code goes to center, and other &amp; codes
        /// stay in the text. For example "&amp;LPage&amp;RDate" gives {"Page", null, "Date"}, and
        /// "Title" gives {null, "Title", null}; a repeated code overwrites the earlier slot.
        /// </summary>
        private static string[] splitHeaderFooterText(string xmlString)
        {
            string[] array = new string[3];
            int section = 1;
            int num = 0;
            for (int i = 0; i < xmlString.Length; i++)
            {
                // A trailing '&' with no following character is kept as plain text.
                if (xmlString[i] == '&' && i + 1 < xmlString.Length)
                {
                    int nextSection;
                    switch (xmlString[i + 1])
                    {
                        case 'L':
                        case 'l':
                            nextSection = 0;
                            break;
                        case 'C':
                        case 'c':
                            nextSection = 1;
                            break;
                        case 'R':
                        case 'r':
                            nextSection = 2;
                            break;
                        default:
                            // This continue belongs to the for loop, so an unrecognised code is
                            // kept as part of the current segment.
                            continue;
                    }
                    // An empty segment, such as the one before a leading code, is not stored, so
                    // its slot stays null.
                    if (i - num > 0)
                    {
                        array[section] = xmlString.Substring(num, i - num);
                    }
                    section = nextSection;
                    // The next segment starts after the two-character code.
                    num = i + 2;
                }
            }
            if (num < xmlString.Length)
            {
                array[section] = xmlString.Substring(num);
            }
            return array;
        }

        [Markup2.Flag(true)]
        private void referencedProcessAirCellFormatElement(System.Xml.XmlTextReader reader)
        {
            // Only ProjectDefaultSet children in the document namespace are handled; everything
            // else is skipped.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.nspURI))
                {
                    if (reader.LocalName == "ProjectDefaultSet")
                    {
                        this.referencedProcessProjectDefaultSetElement(reader);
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

        [Markup2.Flag(true)]
        private void referencedProcessProjectDefaultSetElement(System.Xml.XmlTextReader reader)
        {
            // Records whether MultipleSheetAutoArrangement or BaseSheetNameOption appeared; if
            // neither did, window 0 is deselected afterwards. This only happens when the element
            // has attributes.
            bool baseSheetOptionSet = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (!(reader.NamespaceURI != ""))
                    {
                        if (reader.LocalName == "PageFeed")
                        {
                            this.airDoc.SetBit1(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == "CellCursorProhibit")
                        {
                            this.airDoc.SetBit2(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == "TabCellStop")
                        {
                            this.airDoc.SetBits9And10(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
                        }
                        else if (reader.LocalName == "GridLine")
                        {
                            // Only exactly "true" sets this; any other value clears it.
                            this.airDoc.SetLandscape(reader.Value == "true");
                        }
                        else if (reader.LocalName == "MultipleSheetAutoArrangement")
                        {
                            this.airDoc.SetReferenceSize(Converters2.EnumTextMapper.ParseInt(reader.Value));
                            baseSheetOptionSet = true;
                        }
                        else if (reader.LocalName == "MultipleFontScale")
                        {
                            string value = reader.Value;
                            int offsetX = 0;
                            int offsetY = 0;
                            // The value is parsed as a cell address, giving two offsets; both
                            // start at 0 before parsing.
                            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(value, out offsetX, out offsetY);
                            this.airDoc.SetOffsetX(offsetX);
                            this.airDoc.SetOffsetY(offsetY);
                        }
                        else if (reader.LocalName == "BaseSheetNameOption")
                        {
                            this.airDoc.Windows().GetWindowAt(0).SetSelected(Converters2.EnumTextMapper.IsFlagToken(reader.Value));
                            baseSheetOptionSet = true;
                        }
                    }
                }
                reader.MoveToElement();
                if (!baseSheetOptionSet)
                {
                    this.airDoc.Windows().GetWindowAt(0).SetSelected(false);
                }
            }
            reader.Skip();
        }

        private void render(System.Xml.XmlTextReader reader)
        {
            // With Significant handling, whitespace-only nodes between elements are not reported,
            // and MoveToContent skips the prolog so the reader lands on the root.
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            reader.MoveToContent();
            string nspURI = reader.NamespaceURI;
            // A namespace rejected by AcceptAnyName fails the whole read before any sheet data is
            // changed.
            if (!Converters2.EnumTextMapper.AcceptAnyName(nspURI))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルの名前空間名(" + nspURI);
            }
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "CompleteForm")
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.referencedFileFormatIsInvalid, "参照元ファイルのエレメント名(CompleteForm)が正しくありません。");
            }
            System.Xml.XmlNameTable nameTable = reader.NameTable;
            // Both strings are atomized in the reader's table. nspURI is compared by reference in
            // the loops, and nullStr is passed to GetAttribute to look up attributes in no
            // namespace.
            this.nspURI = nameTable.Add(nspURI);
            this.nullStr = nameTable.Add("");
        }

        private App.Protocol.HeaderRegistry contextInfo;

        /// <summary>
        /// The atomized root namespace, set by render; child elements are compared against it by
        /// reference.
        /// </summary>
        private string nspURI;

        private string nullStr;

        private Spreadsheet3.Sheet airDoc;

        private apc.Book xmlTrans;

        /// <summary>
        /// The page setup of the sheet's first window, shared by the print and margin handlers.
        /// </summary>
        private App.Printing.PageSetup airSection;
    }
}
