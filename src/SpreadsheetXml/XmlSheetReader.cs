/*
 * Walks a nested XML fragment with a forward-only XmlTextReader and loads what it finds into the
 * sheet held in wdmain and into the reader passed in as p. ReadDocumentElements is the entry point
 * and hands each r child to ReadBlock. ReadBlock first lets ReadEntryHeader act on the fldCharType
 * attribute and enters the element's children only for END. From there it descends through
 * ReadSubBlock to ReadSeriesProperties, which builds a Worksheet2 from attributes and child
 * elements, and then to ReadValueGroup and ReadValueItem for its cells. Each method that reads a
 * child element is expected to leave the reader just past that element's end tag, because the
 * calling loop continues from there with the next sibling.
 */
using System;
using System.Xml;
namespace SpreadsheetXml
{
    internal class XmlSheetReader
    {
        /// <summary>
        /// Source of the BoundsData objects that ReadPropertyValue creates through its Host.
        /// </summary>
        private App.Protocol.HeaderRegistry docx;
        /// <summary>
        /// Receives what is read: ReadEntryHeader stores raw XML in its tables, and
        /// ReadSeriesProperties builds each Worksheet2 from its EnsureDataConnections().
        /// </summary>
        private Spreadsheet3.Sheet wdmain;
        private apc.Book wp;
        /// <summary>
        /// Caches the book's mxd in wdmain once; all sheet writes go through this cached reference.
        /// </summary>
        internal XmlSheetReader(App.Protocol.HeaderRegistry doc, apc.Book wordprocessing)
        {
            this.docx = doc;
            this.wp = wordprocessing;
            wdmain = wordprocessing.mxd;

        }
        /// <summary>
        /// An empty element is skipped whole. Otherwise the method steps into the children and
        /// loops until the parent's end tag, sending non-empty r children to ReadBlock and skipping
        /// every other node. ReadEndElement then consumes the end tag so the caller resumes at the
        /// next sibling.
        /// </summary>
        internal void ReadDocumentElements(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p)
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
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "r":
                        // An empty r is skipped without its fldCharType ever being examined.
                        if (!reader.IsEmptyElement) ReadBlock(reader, p);
                        else reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// 处理Run
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="p"></param>
        /// <returns>是否有Run后续的内容</returns>
        [Markup2.FlagAttribute(true)]
        internal bool ReadEntryHeader(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p)
        {
            // Returns true only for a non-empty element whose fldCharType is END, and only in that
            // case leaves the reader on the element's start tag so ReadBlock can read its
            // children. Every other path consumes the whole element: BEGIN and SEPARATE through
            // their child loops, TEXT, FORMULA and SEQFIELD through ReadOuterXml, and anything
            // else, including a missing attribute or an empty element, through Skip.
            string type = reader.GetAttribute("fldCharType");
            string fld = reader.GetAttribute("instr");
            if (type != null && (!reader.IsEmptyElement))
            {
                // Upper-casing makes the match case-insensitive, so "end" and "End" both count as
                // END.
                type = type.ToUpper();
                if (type.Equals("END"))
                    return true;
                // The bag is fetched before the type is tested, so wdmain.tables must be reachable
                // even for the BEGIN, SEPARATE and unknown types that do not use it.
                aos.AttributeBag config = wdmain.tables.ajem;
                if (type.Equals("BEGIN"))
                {
                    ReadProperties(reader, p);
                }
                else if (type.Equals("SEPARATE"))
                {
                     ReadRunProperties(reader, p);
                }
                else if (type.Equals("TEXT") )
                {
                    // ReadOuterXml returns the whole element, its own tags included, and moves
                    // past it, so the stored value is raw markup rather than parsed content; the
                    // FORMULA and SEQFIELD branches below do the same.
                    config.SetValue(cph.AttributeKind.FLDDSPCODE, reader.ReadOuterXml());
                }
                else if (type.Equals("FORMULA"))
                {
                    config.SetValue(cph.AttributeKind.FORMULA, reader.ReadOuterXml());
                }
                else if (type.Equals("SEQFIELD"))
                {
                    config.SetValue(cph.AttributeKind.SEQCODE, reader.ReadOuterXml());
                }
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
                return false;
            }
            return false;
        }
        /// <summary>
        /// Handles SEPARATE. It steps into the children without its own empty-element check,
        /// because ReadEntryHeader has already excluded empty elements.
        /// </summary>
        private void ReadRunProperties(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p)
        { 
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "t":
                        // ReadStyles must consume the t element, since the loop carries on from
                        // wherever it leaves the reader.
                        p.ReadStyles(reader, true);
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Handles BEGIN with the same loop shape, but reads t children here through
        /// ReadTransformation with href set to true.
        /// </summary>
        private void ReadProperties(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "t":
                        ReadTransformation(reader, p, true);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Passes each xfrm child, with href unchanged, to p.ReadRowGroup, which must consume that
        /// element for the loop to advance.
        /// </summary>
        private void ReadTransformation(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p, bool href)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "xfrm":
                        p.ReadRowGroup(reader, href);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// ReadEntryHeader has either consumed the element already (false) or left the reader on
        /// its start tag (true), and only in the second case does this method read the children.
        /// Matching non-empty children go to ReadSubBlock, the rest are skipped, and ReadEndElement
        /// finishes the element.
        /// </summary>
        internal void ReadBlock(XmlTextReader reader, ProjectXmlLoader.XmlDocumentReader p)
        {
            if (!ReadEntryHeader(reader, p)) return;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "":
                        if (!reader.IsEmptyElement) ReadSubBlock(reader);
                        else reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// The empty check lets this be called on a self-closing element too; non-empty ext
        /// children go on to ReadSeriesProperties.
        /// </summary>
        internal void ReadSubBlock(XmlTextReader reader)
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
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "ext":
                        if (!reader.IsEmptyElement) ReadSeriesProperties(reader);
                        else reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Creates one Worksheet2 per element, bound to wdmain.EnsureDataConnections() and passed
        /// to ajve before any content is read, so that call happens even when the element has no
        /// recognised children.
        /// </summary>
        internal void ReadSeriesProperties(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            Worksheets.Worksheet2 t2d = new Worksheets.Worksheet2(wdmain.EnsureDataConnections());
            wdmain.EnsureDataConnections().ajve(t2d);
            // Attributes must be read here, while the reader is still on the start tag; after
            // Read() it sits on the first child and the attributes are no longer reachable.
            ReadAttributes(reader, t2d);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "top":
                        // Each of these eight children is parsed by ReadPropertyValue into a
                        // BoundsData and handed to a different setter; the element name alone
                        // decides the setter.
                        t2d.SetShadowStyle(ReadPropertyValue(reader));
                        break;
                    case "bottom":
                        t2d.SetFontStyle(ReadPropertyValue(reader));
                        break;
                    case "hcenter":
                        t2d.SetTabStyle(ReadPropertyValue(reader));
                        break;
                    case "left":
                        t2d.SetLinkStyle(ReadPropertyValue(reader));
                        break;
                    case "right":
                        t2d.SetNumberStyle(ReadPropertyValue(reader));
                        break;
                    case "vcenter":
                        t2d.SetAlignStyle(ReadPropertyValue(reader));
                        break;
                    case "center":
                        t2d.SetBorderStyle(ReadPropertyValue(reader));
                        break;
                    case "middle":
                        t2d.SetFillStyle(ReadPropertyValue(reader));
                        break;
                    case "distribute":
                        // ReadElementString requires distribute to hold only text, returns that
                        // text and moves past the end tag.
                        t2d.SetSelection(reader.ReadElementString());
                        break;
                    case "scalevert":
                        // scalevert holds the cell list, which ReadValueGroup adds to t2d's cells.
                        ReadValueGroup(reader, t2d);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Builds a BoundsData from docx.Host.CreateColor() and a new ColorChoice filled from
        /// attributes. per is read as an integer under BYINT, color as a hex color stored by its
        /// ARGB int under BYCOLOR, and type as a transparency double. Attributes are applied in
        /// document order, so when both per and color appear, both SetColor calls are made in that
        /// order. Child content is never read.
        /// </summary>
        internal cgx.BoundsData ReadPropertyValue(XmlTextReader reader)
        {
            cgx.BoundsData data = docx.Host.CreateColor();
            Fills.ColorChoice dataNode = new Fills.ColorChoice(false);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "per")
                    {
                        int value = Converters2.EnumTextMapper.ParseInt(reader.Value);
                        dataNode.SetColor(ahc.ValueKind.BYINT, value);
                        continue;
                    }
                    if (reader.LocalName == "type")
                    {
                        dataNode.Transparency(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == "color")
                    {
                        System.Drawing.Color cl = Converters2.EnumTextMapper.ParseHexColor(reader.Value);
                        dataNode.SetColor(ahc.ValueKind.BYCOLOR, cl.ToArgb());
                        continue;
                    }
                }
                // Skip must run on the element rather than on an attribute to consume the element
                // and all of its content.
                reader.MoveToElement();
            }

            reader.Skip();
            // The ColorChoice is attached to the BoundsData through kkh before it is returned.
            data.kkh = dataNode;
            return data;

        }

        /// <summary>
        /// Copies the current element's attributes onto ttt. SetPageKind(Default) runs first, so it
        /// is called even when the element has no attributes. Unrecognised names are ignored, and a
        /// recognised attribute that is absent leaves its setter uncalled.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        internal void ReadAttributes(XmlTextReader reader, Worksheets.Worksheet2 ttt)
        {
            ttt.SetPageKind(cei.FillMode2.Default);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {

                    // The flag attributes in this chain are inverted: only the exact value "1"
                    // passes false, and any other value, such as "0" or "true", passes true. So
                    // userDrawn="1" calls SetIsUnderlined(false).
                    if (reader.LocalName == "type")
                        ttt.SetHeaderWidth(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    else if (reader.LocalName == "idx")
                        ttt.SetFooterWidth(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    else if (reader.LocalName == "orient")
                        ttt.pageKind = Converters2.EnumTextMapper.ParseOrientation2(reader.Value);
                    else if (reader.LocalName == "hasCustomPrompt")
                        ttt.SetZoom(Converters2.EnumTextMapper.ParseDouble(reader.Value));
                    else if (reader.LocalName == "sz")
                        ttt.SetDataSource(Converters2.EnumTextMapper.ParseDirectionKind(reader.Value));
                    else if (reader.LocalName == "userDrawn")
                        ttt.SetIsUnderlined(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "hasCustomPromptSet")
                        ttt.SetIsHidden(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "titleText")
                        ttt.SetIsItalic(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "subTitleText")
                        ttt.SetIsStrict(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "bodyText")
                        ttt.SetIsAutoFit(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "dt")
                        ttt.SetIsReadOnly(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "ftr")
                        ttt.SetIsPrintable(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "sldNum")
                        ttt.SetIsLocked(reader.Value == "1" ? false : true);
                    else if (reader.LocalName == "phoptx")
                        ttt.SetFooterBrush(Converters2.EnumTextMapper.ParseAlignment2(reader.Value));
                    else if (reader.LocalName == "idxptx")
                        ttt.SetHeaderBrush(Converters2.EnumTextMapper.ParseAlignment2(reader.Value));
                    else if (reader.LocalName == "subshow")
                        ttt.SetIsVisibleGrid(reader.Value == "1" ? false : true);
                }
                // Returns the reader from the attributes to the element, so the caller's next
                // Read() enters the children.
                reader.MoveToElement();
            }
        }
        /// <summary>
        /// Fetches the cell collection once and feeds each ext child to ReadValueItem; no empty
        /// check is needed here because ReadValueItem does its own.
        /// </summary>
        internal void ReadValueGroup(XmlTextReader reader, Worksheets.Worksheet2 p)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            CellLists.CellCollection data = p.GetCells();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "ext":
                        ReadValueItem(reader, data);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// A self-closing ext adds no cell. Otherwise the cell is added before its children are
        /// read, so an ext with neither uni nor cy still yields a cell with whatever defaults Cell
        /// has.
        /// </summary>
        internal void ReadValueItem(XmlTextReader reader, CellLists.CellCollection p)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            CellEntries.Cell data = new CellEntries.Cell(p);
            p.AddCell(data);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                { reader.Skip(); continue; }
                switch (reader.LocalName)
                {
                    //处理内容的地方。
                    case "uni":
                        // uni supplies the formula text; ReadElementString also moves past the
                        // element.
                        data.SetFormula(reader.ReadElementString());
                        break;
                    case "cy":
                        int cx = 0, cy = 0;
                        // ParseCellAddress splits the address text; its first output is stored as
                        // the row and its second as the column.
                        App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(reader.ReadElementString(), out cx, out cy);
                        data.SetRow(cx);
                        data.SetColumn(cy);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }
    }
}
