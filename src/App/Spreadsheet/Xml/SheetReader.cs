/*
 * Reads spreadsheet XML through an XmlTextReader and writes the results into the host workbook
 * held by a HeaderRegistry. ReadWorkbook handles a root whose palette section sets indexed colors.
 * ReadSheetData sends each root child to a reader that either fills one of the instance's lists or
 * writes to the workbook directly. Once the whole root is read, BuildStyles combines those lists
 * into workbook cell styles and registry tables, and AdjustColumnWidths sets a column width on
 * every sheet. Many steps are gated by Config2.FeatureFlags.atbg codes, some running when it
 * returns true and others when it returns false. Most container readers use one cursor pattern:
 * check for an empty element, Read into the children, loop MoveToContent until EndElement, Skip
 * what does not match, then ReadEndElement.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Globalization;
using App.Frames;
using App.Xml;
using App.Channels;
using App.Options2;
using App.Formatting4;
using Fills;
using Keys;
using AttributeValues;
using Lighting;
using ProjectXmlLoader;
using Snapshots;
using Network.Text;
using Converters2;
using TransferModels;
using Placement;
using Groups2;
using PlacementLists;
using Placements;
using Spreadsheet5;
using Workbook;

namespace App.Spreadsheet.Xml
{
    /// <summary>
    /// The lists filled by the Read* methods stay on the instance until BuildStyles reads them by
    /// position. Positions in each list must therefore match the indices that the FrameDescriptor
    /// fields carry.
    /// </summary>
    internal class SheetReader
    {
        // Fields
        private App.Protocol.HeaderRegistry registry;
        /// <summary>
        /// Set in ReadRoot to the root's namespace, after it is added to the reader's NameTable, so
        /// it is the same string instance that the table hands out.
        /// </summary>
        private string namespaceUri;
        /// <summary>
        /// Captured in the constructor; the Read* methods and BuildStyles write into this object.
        /// </summary>
        private afe.Workbook2 workbook;
        /// <summary>
        /// Holds one entry per matching child of the section ReadStyles handles, in document order,
        /// including placeholders for empty ones. FrameDescriptor.Hop indexes into it, and
        /// RegisterStyle gives each entry its position in workbook.Fonts().
        /// </summary>
        private ArrayList styles;
        /// <summary>
        /// Indexed by FrameDescriptor.Sequence. It may hold null entries, which ApplyTransferState
        /// skips.
        /// </summary>
        private ArrayList transferStates;
        /// <summary>
        /// Indexed by FrameDescriptor.Timestamp. It stays null when the section is absent, and
        /// ApplySnapshot checks for that.
        /// </summary>
        private ArrayList snapshots;
        /// <summary>
        /// Descriptors read with applyAll true. Their positions are the ids that ItemRef.ItemId and
        /// a cell format's Address0 refer to.
        /// </summary>
        private ArrayList styleFormats;
        /// <summary>
        /// Descriptors read with applyAll false. Position i becomes key i in registry.Tables and
        /// registry.Cache.
        /// </summary>
        private ArrayList cellFormats;
        /// <summary>
        /// ItemRef entries in document order. BuildStyles attaches each one to the style format at
        /// its ItemId through Context.
        /// </summary>
        private ArrayList namedStyles;

        // Methods
        internal SheetReader(App.Protocol.HeaderRegistry registry)
        {
            fs.Bootstrap.SLV0fFIsptsZtjvFft17();
            this.registry = registry;
            // The workbook is fetched once here, while AdjustColumnWidths calls Worksheets() again.
            this.workbook = this.registry.Host.Worksheets();
        }

        /// <summary>
        /// Validates the root through ReadRoot and then walks its direct children. Only elements
        /// that match one name go to ReadColors; every other node is skipped whole. No
        /// ReadEndElement follows the loop, so the reader is left on the root's end tag, and an
        /// empty root ends right after ReadRoot.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        internal void ReadWorkbook(XmlTextReader reader)
        {
            // ReadRoot throws FormulaException for an unexpected namespace or root name before any
            // child is looked at.
            this.ReadRoot(reader);

            if (reader.IsEmptyElement == false)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // MoveToContent steps over comments and processing instructions, so NodeType
                    // and LocalName describe the next real node.
                    reader.MoveToContent();

                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    if (reader.LocalName == Config2.FeatureFlags.atbh(561000))
                    {
                        this.ReadColors(reader);
                        continue;
                    }
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Does nothing unless atbg(22092) returns true. Each root child is dispatched by local
        /// name to its reader, which fills one list field or writes to the workbook; unknown
        /// children are skipped. BuildStyles and AdjustColumnWidths run only after the whole root
        /// is consumed, so those sections may appear in any order. The exception is ReadNamedStyle,
        /// which reads styleFormats.Count and so needs the style formats read earlier.
        /// </summary>
        internal void ReadSheetData(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22092))
            {
                this.ReadRoot(reader);

                if (reader.IsEmptyElement == false)
                {
                    reader.Read();

                    // Each handler must leave the reader past the element it was given. Nothing
                    // else advances the cursor in this loop, so a handler that stopped early would
                    // be handed the same element again.
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();

                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Skip();
                            continue;
                        }

                        if (reader.LocalName == Config2.FeatureFlags.atbh(561016))
                        {
                            this.ReadNumberFormats(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561034))
                        {
                            this.ReadStyles(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561048))
                        {
                            this.ReadTransferStates(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561062))
                        {
                            this.ReadSnapshots(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561080))
                        {
                            this.ReadStyleFormats(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561108))
                        {
                            this.ReadCellFormats(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561126))
                        {
                            this.ReadNamedStyles(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561150))
                        {
                            this.ReadDifferentialFormats(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561162))
                        {
                            this.ReadGroups(reader);
                            continue;
                        }
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561188))
                        {
                            this.ReadExtensionList(reader);
                            continue;
                        }
                        reader.Skip();
                    }

                    // An empty root skips both calls, so no cell styles are built and column
                    // widths stay as they were.
                    this.BuildStyles();
                    // Runs after BuildStyles and fetches a new Worksheets() result instead of
                    // using the captured workbook field.
                    this.AdjustColumnWidths();
                }
            }
        }

        /// <summary>
        /// Stores the whole element, markup included, as one string under
        /// AttributeKind.ExtensionList. ReadOuterXml also moves the reader past the element, which
        /// the dispatch loop depends on.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadExtensionList(XmlTextReader reader)
        {
            this.registry.Host.kdy.mho.SetValue(cph.AttributeKind.ExtensionList, reader.ReadOuterXml());
        }

        /// <summary>
        /// Runs only when atbg(22096) returns false. Two attributes of the container go to
        /// SetDefaultTableStyle and SetDefaultPivotStyle, with null for an absent attribute. Each
        /// matching child then goes to ReadGroup.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadGroups(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22096)) { }
            else
            {
                zp.AttributeList groups = this.workbook.GetOwner();
                groups.SetDefaultTableStyle(reader.GetAttribute(Config2.FeatureFlags.atbh(561204)));
                groups.SetDefaultPivotStyle(reader.GetAttribute(Config2.FeatureFlags.atbh(561242)));

                // An empty container has already had its two attributes applied above; Skip only
                // moves past it.
                if (reader.IsEmptyElement == true)
                {
                    reader.Skip();
                }
                else
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();

                        if (reader.NodeType == XmlNodeType.Element
                            && reader.LocalName == Config2.FeatureFlags.atbh(561280))
                        {
                            this.ReadGroup(reader);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    // Consumes the container's end tag, so the dispatch loop in ReadSheetData
                    // resumes on the next sibling.
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Runs only when atbg(22100) returns true. The id attribute picks or creates the group
        /// through IndexOfOrAdd. The active and locked attributes are true only when they equal a
        /// fixed token; any other present value sets false, and an absent one leaves the group as
        /// it was. Without an id, the whole element is skipped and its children are ignored.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadGroup(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22100))
            {
                Group group = null;

                string id = null;
                string active = null;
                string locked = null;
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561304))
                        {
                            id = reader.Value;
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561316))
                        {
                            active = reader.Value;
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561330))
                        {
                            locked = reader.Value;
                        }
                    }
                    // Moves the cursor from the last attribute back to the element, so
                    // IsEmptyElement and Read below see the element itself.
                    reader.MoveToElement();
                }

                if (id != null)
                {
                    // IndexOfOrAdd returns the position of an existing id or of a newly added one,
                    // so a repeated id reaches the same group object.
                    int index = this.workbook.GetOwner().IndexOfOrAdd(id);
                    group = this.workbook.GetOwner().GetGroup(index);

                    if (active != null)
                    {
                        group.SetIsActive((active == Config2.FeatureFlags.atbh(561344)) ? true : false);
                    }
                    if (locked != null)
                    {
                        group.SetIsLocked((locked == Config2.FeatureFlags.atbh(561350)) ? true : false);
                    }
                }

                // group is non-null here because it was set in the id branch above. An element
                // that has an id but no children never calls SetPlacements, so the group keeps
                // whatever placement list it already had.
                if (id != null && (reader.IsEmptyElement == false))
                {
                    group.SetPlacements(new PlacementList(group));

                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();

                        if (reader.NodeType == XmlNodeType.Element
                            && reader.LocalName == Config2.FeatureFlags.atbh(561356))
                        {
                            this.ReadPlacement(reader, group);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Runs only when atbg(22104) returns true. Builds one Placement2 from the kind, slot and
        /// quantity attributes and appends it to the group's list. Any exception from parsing or
        /// construction is swallowed, so a bad entry is dropped and reading continues.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadPlacement(XmlTextReader reader, Group group)
        {
            if (Config2.FeatureFlags.atbg(22104))
            {
                string kindText = null;
                string slot = null;
                string quantity = null;
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.LocalName == Config2.FeatureFlags.atbh(561394))
                        {
                            kindText = reader.Value;
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561406))
                        {
                            slot = reader.Value;
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561420))
                        {
                            quantity = reader.Value;
                        }
                    }

                    reader.MoveToElement();
                }

                if (kindText != null)
                {
                    try
                    {
                        // If ParseOpcodeKind or any later step throws, the catch below drops this
                        // element without appending anything.
                        jg.BoneId kind = EnumTextMapper.ParseOpcodeKind(kindText);

                        // For a group that is active, or not locked, Line becomes OpenLine and
                        // Polygon becomes OpenPolygon. Only an inactive, locked group keeps the
                        // kind as parsed; for example, active false and locked true keeps Line.
                        // The flags come from ReadGroup, which sets them before reading the
                        // children.
                        if (group.GetIsActive() || group.GetIsLocked() == false)
                        {
                            if (kind == jg.BoneId.Line)
                            {
                                kind = jg.BoneId.OpenLine;
                            }
                            else if (kind == jg.BoneId.Polygon)
                            {
                                kind = jg.BoneId.OpenPolygon;
                            }
                        }

                        // The placement is built on the list from GetPlacements, which ReadGroup
                        // set before calling this method.
                        Placement2 placement = new Placement2(group.GetPlacements(), kind);
                        if (quantity != null)
                        {
                            // An absent quantity or slot attribute leaves the Placement2 defaults
                            // in place.
                            placement.SetQuantity(EnumTextMapper.ParseInt(quantity));
                        }
                        if (slot != null)
                        {
                            placement.slotIndex = EnumTextMapper.ParseInt(slot);
                        }
                        group.GetPlacements().Append(placement);
                    }
                    catch
                    {
                    }
                }

                // Skip runs whether or not a kind was present or parsed, moving past the element
                // and any children it has.
                reader.Skip();
            }
        }

        /// <summary>
        /// Runs only when atbg(22108) returns false. Takes the pixel width of eight characters plus
        /// cell padding, moves it to the smallest multiple of 8 above it, and converts the result
        /// back to characters. Example: a char width of 7 and padding of 5 give (56 + 5) / 8 = 7,
        /// plus 1, times 8 = 64 pixels, and then (64 − 5) / 7 ≈ 8.43 characters.
        /// </summary>
        private void AdjustColumnWidths()
        {
            if (Config2.FeatureFlags.atbg(22108)) { }
            else
            {
                afe.Workbook2 book = this.registry.Host.Worksheets();
                book.UpdateDigitWidth();

                int paddedWidth = (((book.GetCharWidth() * 8) + book.CellPadding()) / 8 + 1) * 8;

                // Double division keeps the fraction, so the example above yields about 8.43
                // rather than 8.
                double width = ((double)(paddedWidth - book.CellPadding())) / ((double)book.GetCharWidth());
                // Every sheet of the workbook returned by Worksheets() gets the same width.
                for (int i = 0; i < book.Count; i++)
                {
                    Worksheet2 sheet = book.GetSheet(i).GetActiveSheet();
                    sheet.ApplyColumnWidth(width);
                }
            }
        }

        /// <summary>
        /// Returns, in list order, the names of the styles already in workbook.Styles() that have
        /// one, skipping unnamed entries. Returns null when atbg(22112) returns true.
        /// </summary>
        private string[] GetStyleNames()
        {
            if (Config2.FeatureFlags.atbg(22112)) { }
            else
            {
                CellList cells = this.workbook.Styles();
                ArrayList names = new ArrayList();
                for (int i = 0; i < cells.Count; i++)
                {
                    Formatting3.CellStyle style = cells.GetStyle(i);
                    if (style.StyleNameValue() != null)
                    {
                        names.Add(style.StyleNameValue());
                    }
                }
                string[] result = new string[names.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = ((string)(names[i]));
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Runs only when atbg(22116) returns true. Works in three stages: font entries are
        /// registered, each style format becomes a parent style whose final position is recorded in
        /// indexMap, and each cell format becomes a child style that points at its parent through
        /// that map. Results go into registry.Tables (cell-format position to style position) and
        /// registry.Cache (positions whose descriptor matches the first cell format).
        /// </summary>
        private void BuildStyles()
        {
            if (Config2.FeatureFlags.atbg(22116))
            {
                // Must come first, because ApplyFormat looks up Fonts() by the index that
                // RegisterStyle stores on each font entry.
                this.RegisterStyles();

                CellList cells = this.workbook.Styles();

                // Taken before any style is added below, so a name added in this pass is not found
                // by the duplicate check.
                string[] styleNames = this.GetStyleNames();

                // A missing section counts as zero entries. A namedCount of 0 also triggers the
                // default style at slot 15 further down.
                int namedCount = (this.namedStyles == null) ? 0 : this.namedStyles.Count;
                int styleFormatCount = (this.styleFormats == null) ? 0 : this.styleFormats.Count;
                for (int i = 0; i < namedCount; i++)
                {
                    ItemRef named = ((ItemRef)(this.namedStyles[i]));
                    // An ItemId outside styleFormats is skipped and that descriptor's Context
                    // stays unset. When two entries share an ItemId, the later one's Context wins.
                    if (named.ItemId < styleFormatCount)
                    {
                        FrameDescriptor descriptor = ((FrameDescriptor)(this.styleFormats[named.ItemId]));
                        descriptor.Context = named;
                    }
                }
                // Maps a style-format position to the position its style ended up at in
                // workbook.Styles(). Cell formats read it through Address0.
                Hashtable indexMap = new Hashtable(styleFormatCount);
                for (int i = 0; i < styleFormatCount; i++)
                {
                    FrameDescriptor descriptor = ((FrameDescriptor)(this.styleFormats[i]));

                    Formatting3.CellStyle style = new Formatting3.CellStyle(this.workbook);
                    this.ApplyFormat(descriptor, style, false);
                    // Style formats become parents: the sheet-index flag is off and the parent
                    // index is −1.
                    style.SetSheetIndexFlag(false);
                    style.SetParentIndex(-1);

                    string name = null;
                    // Position 0 always gets one fixed name, whether or not a named style is
                    // linked to it.
                    if (i == 0)
                    {
                        name = Config2.FeatureFlags.atbh(561432);
                    }
                    else if (descriptor.Context != null)
                    {
                        // Only descriptors linked by a named style get a name here, and one
                        // specific key is swapped for another before use.
                        name = descriptor.Context.Key;
                        if (name.Equals(Config2.FeatureFlags.atbh(561448)))
                        {
                            name = Config2.FeatureFlags.atbh(561466);
                        }
                    }

                    if (name != null)
                    {
                        style.SetStyleNameValue(name);
                        // A style with the name matched here takes slot 0 of Styles() instead of
                        // being appended. When the descriptor set no properties, the style copies
                        // them from Fonts()[0].
                        if (name.Equals(Config2.FeatureFlags.atbh(561482)))
                        {
                            cells.SetAt(0, style);
                            indexMap[i] = 0;

                            if (style.IsPropertiesSet() == false)
                            {
                                // Fonts()[0] holds the format RegisterStyle wrote for the first
                                // font entry, when there was one.
                                style.Properties().CopyFrom((App.Formatting2.CellFormat)this.workbook.Fonts()[0]);

                                style.SetPropertiesSet(true);
                            }
                        }
                        else
                        {
                            bool exists = false;

                            for (int j = 0; j < styleNames.Length; j++)
                            {
                                if (name == styleNames[j])
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            // A name that already exists is replaced in place. A new name is
                            // appended and also passed to StyleNames().Register.
                            if (exists)
                            {
                                indexMap[i] = this.workbook.Styles().InsertOrReplace(style);
                            }
                            else
                            {
                                indexMap[i] = this.workbook.Styles().AppendCell(style);
                                this.workbook.StyleNames().Register(style);
                            }
                        }
                    }
                    else
                    {
                        // An unnamed style format goes through AddStyle and is not registered with
                        // StyleNames().
                        indexMap[i] = this.workbook.AddStyle(style);
                    }
                }

                // Without named styles, slot 15 gets a blank child style with parent 0.
                if (namedCount == 0)
                {
                    Formatting3.CellStyle defaultStyle = new Formatting3.CellStyle(this.workbook);
                    defaultStyle.SetSheetIndexFlag(true);
                    defaultStyle.SetParentIndex(0);
                    cells.SetAt(15, defaultStyle);
                }

                // Both tables are newly created on every call, so earlier contents are dropped;
                // the cell-format count sets only the initial capacity.
                this.registry.Tables = new Hashtable(this.cellFormats.Count);
                this.registry.Cache = new Hashtable(this.cellFormats.Count);

                int firstIndex = -1;
                for (int i = 0; i < this.cellFormats.Count; i++)
                {
                    FrameDescriptor descriptor = ((FrameDescriptor)(this.cellFormats[i]));

                    // An Address0 of 0 or below gives parent 0 without consulting indexMap. A
                    // positive Address0 uses the position its style format landed at. Example: if
                    // style format 3 was appended at position 21, indexMap[3] is 21, and a cell
                    // format with Address0 3 gets parent 21.
                    int parentIndex = 0;
                    if (descriptor.Address0 > 0)
                    {
                        parentIndex = ((int)indexMap[descriptor.Address0]);
                    }

                    Formatting3.CellStyle style = new Formatting3.CellStyle(this.workbook);
                    style.SetSheetIndexFlag(true);
                    style.SetParentIndex(parentIndex);
                    this.ApplyFormat(descriptor, style, true);

                    // The first cell format takes slot 15 only when both style formats and named
                    // styles exist; Tables then maps 0 to 15 and firstIndex becomes 0. Otherwise
                    // it is appended like the rest and firstIndex stays −1, which turns off the
                    // Cache check for every later format.
                    if (i == 0 && styleFormatCount > 0 && namedCount > 0)
                    {
                        firstIndex = 0;

                        cells.SetAt(15, style);
                        // Resets the parent to 0 after ApplyFormat, replacing whatever Address0
                        // gave.
                        style.SetParentIndex(0);

                        this.registry.Tables.Add(0, 15);
                    }
                    else
                    {
                        int index = cells.Append(style);
                        this.registry.Tables.Add(i, index);
                        // Cache records the cell formats whose descriptor IsSameAs the first one;
                        // the first format itself is never added.
                        if (firstIndex != -1
                            && descriptor.IsSameAs((FrameDescriptor)this.cellFormats[firstIndex]))
                        {
                            this.registry.Cache.Add(i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies into style the parts a descriptor points to: a font from Fonts(), a number
        /// format, a snapshot and a transfer state, each skipped when its id is −1. That block runs
        /// only when atbg(22120) returns false. The alignment, protection and *Set flags below run
        /// in every case. When isCellFormat is true, the number format and the extension apply even
        /// if the descriptor's own flags are off. Returns the same style it was given.
        /// </summary>
        private Formatting3.CellStyle ApplyFormat(FrameDescriptor descriptor, Formatting3.CellStyle style, bool isCellFormat)
        {
            if (Config2.FeatureFlags.atbg(22120)) { }
            else
            {
                if (descriptor.Hop != -1)
                {
                    // Hop picks the font entry by document position. GetIndex returns the Fonts()
                    // position that RegisterStyle gave it, which is 0 for placeholders.
                    clb.CellStyle font = ((clb.CellStyle)(this.styles[descriptor.Hop]));

                    style.Properties().CopyFrom((App.Formatting2.CellFormat)this.workbook.Fonts()[font.GetIndex()]);
                }

                if (descriptor.Address1 != -1)
                {
                    // Style formats start with IsFirst true through ReadFrame's applyAll, so they
                    // take the number format unless an attribute turned it off. Cell formats
                    // always take it.
                    if (descriptor.IsFirst || isCellFormat)
                    {
                        TextPacket format = this.workbook.FindNumberFormat(descriptor.Address1);
                        // An id that FindNumberFormat does not know is still recorded, with empty text and the
                        // flag off.
                        if (format != null)
                        {
                            style.SetCustomNumberFormat(descriptor.Address1, format.Text(), format.IsFlagged);
                        }
                        else
                        {
                            style.SetCustomNumberFormat(descriptor.Address1, "", false);
                        }
                    }
                }

                if (descriptor.Timestamp != -1)
                {
                    this.ApplySnapshot(descriptor, style);
                }
                if (descriptor.Sequence != -1)
                {
                    this.ApplyTransferState(descriptor, style);
                }
            }

            // Alignment is reset to the default first, so only the extension below can set it.
            style.SetTextAlignment(default(rv.LineStyle));

            if (descriptor.Extension != null)
            {
                if (descriptor.IsSecure || isCellFormat)
                {
                    descriptor.Extension.WriteTo(style, false);
                }
            }
            if (descriptor.AuxFlags != null)
            {
                descriptor.AuxFlags.WriteTo(style);
            }

            // Alignment counts as set when IsSecure is on or an extension child was read;
            // protection follows the same rule with IsAck and AuxFlags. Example: a cell format
            // with no flag attributes but an extension child gets alignment set and the
            // number-format flag off.
            style.SetAlignmentSet(descriptor.IsSecure || descriptor.Extension != null);
            style.SetBordersSet(descriptor.IsRetry);
            style.SetPropertiesSet(descriptor.IsLast);
            style.SetNumberFormatSet(descriptor.IsFirst);
            style.SetFillSet(descriptor.IsMore);
            style.SetProtectionSet(descriptor.IsAck || descriptor.AuxFlags != null);
            style.SetOverflowAllowed(descriptor.HasExtra);
            return style;
        }

        /// <summary>
        /// Looks up the state at Sequence. An index past the end, or a null slot left by an empty
        /// entry, leaves style unchanged. When a state has lighting, only the lighting is applied
        /// and its placement is ignored.
        /// </summary>
        private void ApplyTransferState(FrameDescriptor descriptor, Formatting3.CellStyle style)
        {
            if (descriptor.Sequence != -1)
            {
                if (this.transferStates.Count > descriptor.Sequence)
                {
                    TransferState state = ((TransferState)(this.transferStates[descriptor.Sequence]));

                    if (state != null)
                    {
                        if (state.Lighting != null)
                        {
                            LightSettings.ApplyLighting(state.Lighting, style);
                            return;
                        }
                        if (state.Placement != null)
                        {
                            state.Placement.ApplyTo(style);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the snapshot at Timestamp when the list exists and holds that index; otherwise
        /// style is left unchanged. Example: with three snapshots, Timestamp 2 applies the last one
        /// and Timestamp 3 does nothing.
        /// </summary>
        private void ApplySnapshot(FrameDescriptor descriptor, Formatting3.CellStyle style)
        {
            if (descriptor.Timestamp != -1)
            {
                if (this.snapshots != null)
                {
                    if (this.snapshots.Count != 0)
                    {
                        if (this.snapshots.Count > descriptor.Timestamp)
                        {
                            Snapshot snapshot = ((Snapshot)(this.snapshots[descriptor.Timestamp]));

                            snapshot.ApplyTo(style);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers every font entry in order and tells RegisterStyle which one is first, so that
        /// one replaces Fonts()[0] instead of being appended.
        /// </summary>
        private void RegisterStyles()
        {
            for (int i = 0; i < this.styles.Count; i++)
            {
                clb.CellStyle style = ((clb.CellStyle)(this.styles[i]));
                RegisterStyle(this.workbook, style, i == 0);
            }
        }

        /// <summary>
        /// Returns at once when atbg(22124) returns true, leaving the entry's index unset. A
        /// placeholder gets index 0 and adds nothing. Otherwise a CellFormat is built from the
        /// entry: the first entry overwrites Fonts()[0], and every later one is appended with the
        /// list count before the add as its index.
        /// </summary>
        private static void RegisterStyle(afe.Workbook2 book, clb.CellStyle style, bool isFirst)
        {
            if (Config2.FeatureFlags.atbg(22124))
            {
                return;
            }

            if (true == style.IsEmptyPlaceholder)
            {
                style.SetIndex(0);
                return;
            }

            App.Formatting2.CellFormat format = new App.Formatting2.CellFormat(book, null, false);
            style.ApplyTo(format);

            // Slot 0 is overwritten rather than appended, so the first entry's index is 0 and the
            // count of Fonts() does not change.
            if (isFirst)
            {
                format.SetSourceIndex(0);
                style.SetIndex(0);

                book.Fonts()[0] = format;
                return;
            }

            // Once more than three formats exist, the source index skips one value. Example: with
            // 3 formats, the new one gets source index 3 and index 3; with 4, it gets source index
            // 5 and index 4.
            if (book.Fonts().Count > 3)
            {
                format.SetSourceIndex(book.Fonts().Count + 1);
            }
            else
            {
                format.SetSourceIndex(book.Fonts().Count);
            }

            style.SetIndex(book.Fonts().Count);
            book.Fonts().Add(format);
        }

        /// <summary>
        /// Runs unless atbg(22128) returns true. Each matching child past the first eight has its
        /// attribute parsed as hexadecimal ARGB and written into the host palette. Example: ten
        /// matching children set palette slots 0 and 1.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadIndexedColors(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22128))
            {
                return;
            }

            // An empty element throws FormulaException here, unlike most readers in this class,
            // which skip it.
            if (reader.IsEmptyElement)
                throw new bap.FormulaException(hn.ErrorCode.InvalidFormat, Config2.FeatureFlags.atbh(561498));

            reader.Read();

            int index = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(561560))
                {
                    // The first eight matching entries are consumed without being stored. The
                    // ninth entry is the first to reach SetPaletteColor, at index - 8, which puts it in slot
                    // 0. Only matching child elements advance the counter.
                    if (index < 8)
                    {
                        index++;
                        reader.Skip();
                    }
                    else
                    {
                        // The two-argument GetAttribute with an empty namespace matches only an
                        // attribute that has no namespace, and gives null when that attribute is
                        // missing.
                        string rgb = reader.GetAttribute(Config2.FeatureFlags.atbh(561580), "");
                        if (rgb != null)
                        {
                            // HexNumber parsing treats the text as one hexadecimal number, so
                            // FF0000FF becomes alpha FF, red 00, green 00 and blue FF in FromArgb.
                            // Text that is not hex throws FormatException.
                            int argb = Int32.Parse(rgb, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                            this.registry.Host.SetPaletteColor(Color.FromArgb(argb), index - 8);
                        }
                        // The counter advances whether or not the attribute was present. A child
                        // without it leaves its palette slot untouched, and later children still
                        // land one slot further on.
                        index++;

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
        /// Walks the children and hands each non-empty matching child to ReadIndexedColors. An
        /// empty matching child is skipped here, so the empty-element exception in
        /// ReadIndexedColors is never reached from this path.
        /// </summary>
        [Markup2.FlagAttribute(true)]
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

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(561590) && reader.IsEmptyElement == false)
                {
                    this.ReadIndexedColors(reader);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Each matching child goes through ReadNumberFormat, which also consumes it, so that
        /// branch needs no Skip. Only formats with a non-null payload reach the workbook's list.
        /// </summary>
        private void ReadNumberFormats(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            EnumTextMapper.ReadAttributeCode(reader);

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(561620))
                {
                    TextPacket format = this.ReadNumberFormat(reader);
                    if (format.GetPayload() != null)
                    {
                        this.workbook.NumberFormats().Add(format);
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
        /// Reads the id and code attributes that carry no namespace. With a code, the text is
        /// stored with its id and flagged when NumberFormatter.IsDateFormat says so, and the
        /// workbook's highest format id is raised to this id when it is larger. Without a code, the
        /// packet is returned empty. The reader is moved past the element whether or not attributes
        /// were present. Returns null when atbg(22132) returns true.
        /// </summary>
        private TextPacket ReadNumberFormat(XmlTextReader reader)
        {
            TextPacket format = null;
            if (Config2.FeatureFlags.atbg(22132) == false)
            {
                format = new TextPacket();
                if (reader.HasAttributes)
                {
                    // An absent id attribute leaves id at 0.
                    ushort id = 0;
                    string code = null;
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.NamespaceURI == "")
                        {
                            if (reader.LocalName == Config2.FeatureFlags.atbh(561636))
                            {
                                // ToUInt16 throws for text that is not a whole number in 0..65535,
                                // so an id such as 70000 stops the read.
                                id = System.Convert.ToUInt16(reader.Value, CultureInfo.InvariantCulture);
                            }
                            else if (reader.LocalName == Config2.FeatureFlags.atbh(561656))
                            {
                                code = reader.Value;
                            }
                        }
                    }

                    if (code != null)
                    {
                        format.Write(code, id);
                        format.IsFlagged = NumberFormatter.IsDateFormat(code);

                        // Example: with MaxFormatId at 180, id 200 raises it to 200, and id 164
                        // leaves it at 180.
                        if (id > this.workbook.MaxFormatId())
                        {
                            this.workbook.SetMaxFormatId(id);
                        }
                    }
                    reader.MoveToElement();
                }
            }

            reader.Skip();

            return format;
        }

        /// <summary>
        /// Reads each matching child into an ItemRef and keeps all of them in document order. The
        /// value from ReadAttributeCode sets only the initial capacity of the list.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadNamedStyles(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            int count = EnumTextMapper.ReadAttributeCode(reader);
            this.namedStyles = new ArrayList(count);

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(561680))
                {
                    ItemRef named = this.ReadNamedStyle(reader);

                    this.namedStyles.Add(named);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Returns null when atbg(22136) returns true. Otherwise fills the key, ItemId and level
        /// from unqualified attributes, moves past the element, and checks ItemId against the
        /// number of style formats already read. An id outside 0..Count−1 throws FormulaException;
        /// with 5 style formats, ItemId 5 throws and ItemId 4 passes.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private ItemRef ReadNamedStyle(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22136)) { }
            else
            {
                ItemRef named = new ItemRef();

                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.NamespaceURI != "")
                            continue;

                        if (reader.LocalName == Config2.FeatureFlags.atbh(561702))
                        {
                            named.Key = reader.Value;
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561714))
                        {
                            named.ItemId = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(561726))
                        {
                            named.ItemLevel = EnumTextMapper.ParseInt(reader.Value);
                        }
                    }

                    reader.MoveToElement();
                }

                reader.Skip();

                if (named.ItemId < 0 || named.ItemId >= this.styleFormats.Count)
                    throw new bap.FormulaException(hn.ErrorCode.InvalidFormat, Config2.FeatureFlags.atbh(561748));

                return named;
            }

            return null;
        }

        /// <summary>
        /// Runs only when atbg(22140) returns true. Each matching child becomes a FrameDescriptor
        /// read with applyAll false, so its flags start off unless an attribute sets them. A second
        /// container of this kind replaces the list rather than adding to it.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadCellFormats(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22140))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }

                int count = EnumTextMapper.ReadAttributeCode(reader);
                this.cellFormats = new ArrayList(count);

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(561776))
                    {
                        FrameDescriptor descriptor = this.ReadFrame(reader, false);
                        descriptor.IsIdentified = false;

                        this.cellFormats.Add(descriptor);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Runs only when atbg(22144) returns false. Same shape as ReadCellFormats, but reads with
        /// applyAll true so the six set-flags start on. A descriptor's position in this list is the
        /// id used by named styles and by a cell format's Address0.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadStyleFormats(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22144)) { }
            else
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }

                int count = EnumTextMapper.ReadAttributeCode(reader);
                this.styleFormats = new ArrayList(count);

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(561784))
                    {
                        FrameDescriptor descriptor = this.ReadFrame(reader, true);
                        descriptor.IsIdentified = false;

                        this.styleFormats.Add(descriptor);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Fills one descriptor from its attributes and then from its child elements. One kind of
        /// child becomes Extension through ReadChannel and another becomes AuxFlags through
        /// ReadStatusFlags; the rest are skipped. With applyAll true, the six set-flags start true,
        /// and an attribute can still turn each one off. Returns null when atbg(22148) returns
        /// true.
        /// </summary>
        private FrameDescriptor ReadFrame(XmlTextReader reader, bool applyAll)
        {
            if (Config2.FeatureFlags.atbg(22148) == false)
            {
                FrameDescriptor descriptor = new FrameDescriptor();
                if (applyAll)
                {
                    descriptor.IsFirst = true;
                    descriptor.IsLast = true;
                    descriptor.IsMore = true;
                    descriptor.IsRetry = true;
                    descriptor.IsSecure = true;
                    descriptor.IsAck = true;
                }

                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        // Attributes are matched by local name alone, so a prefixed attribute with
                        // a matching local name is read as well.
                        string name = reader.LocalName;
                        if (name == Config2.FeatureFlags.atbh(561792))
                            descriptor.Address1 = EnumTextMapper.ParseInt(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561812))
                            descriptor.Hop = EnumTextMapper.ParseInt(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561828))
                            descriptor.Sequence = EnumTextMapper.ParseInt(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561844))
                            descriptor.Timestamp = EnumTextMapper.ParseInt(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561864))
                            descriptor.Address0 = EnumTextMapper.ParseInt(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561876))
                            descriptor.IsFirst = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561914))
                            descriptor.IsLast = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561936))
                            descriptor.IsMore = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561958))
                            descriptor.IsRetry = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(561984))
                            descriptor.IsSecure = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(562016))
                            descriptor.IsAck = EnumTextMapper.IsFlagToken(reader.Value);
                        else if (name == Config2.FeatureFlags.atbh(562050))
                            descriptor.HasExtra = EnumTextMapper.IsFlagToken(reader.Value);
                    }
                    reader.MoveToElement();
                }

                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    reader.Read();
                    // A repeated child overwrites the earlier Extension or AuxFlags.
                    while (XmlHelper.AdvanceToElement(reader) == true)
                    {
                        if (reader.LocalName == Config2.FeatureFlags.atbh(562076))
                        {
                            descriptor.Extension = this.ReadChannel(reader);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562098))
                        {
                            descriptor.AuxFlags = this.ReadStatusFlags(reader);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }

                return descriptor;
            }
            return null;
        }

        /// <summary>
        /// Returns null without reading anything when the element has no attributes, and also when
        /// atbg(22152) returns true. Only unqualified attributes are read. Flipped and Reversed are
        /// only ever set to true here, so any other value leaves them as the new ChannelInfo had
        /// them.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private ChannelInfo ReadChannel(XmlTextReader reader)
        {
            ChannelInfo channel = null;

            if (Config2.FeatureFlags.atbg(22152) == false)
            {
                if (reader.HasAttributes == false)
                {
                    reader.Skip();
                    return null;
                }

                channel = new ChannelInfo();

                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                        continue;

                    if (reader.LocalName == Config2.FeatureFlags.atbh(562122))
                    {
                        channel.akke = reader.Value;
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562146))
                    {
                        channel.Label = reader.Value;
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562166))
                    {
                        channel.Elevation = EnumTextMapper.ParseInt(reader.Value);

                        // 255 is accepted as a special value; anything else must lie in 0..180.
                        // Example: 90 and 255 pass, while 181 and −1 throw FormulaException.
                        if (channel.Elevation != 255
                            && (channel.Elevation < 0 || channel.Elevation > 180))
                        {
                            throw new bap.FormulaException(hn.ErrorCode.InvalidFormat, Config2.FeatureFlags.atbh(562308));
                        }
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562194)
                        && (reader.Value == Config2.FeatureFlags.atbh(562214)
                            || reader.Value.ToLower() == Config2.FeatureFlags.atbh(562220)))
                    {
                        channel.Flipped = true;
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562232))
                    {
                        channel.Offset = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562248)
                        && reader.Value == Config2.FeatureFlags.atbh(562274))
                    {
                        channel.Reversed = true;
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562280))
                    {
                        channel.Mode = EnumTextMapper.ParseLineRuleLenient(reader.Value);
                    }
                }

                reader.MoveToElement();

                // Skip, after MoveToElement, moves past the element together with any children it
                // has.
                reader.Skip();

                return channel;
            }

            return null;
        }

        /// <summary>
        /// Returns null when the element has no attributes or when atbg(22156) returns true. Each
        /// of the two flags is false only when its attribute equals a fixed token. Any other value
        /// sets true, and an absent attribute leaves the StatusFlags default.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private StatusFlags ReadStatusFlags(XmlTextReader reader)
        {
            StatusFlags flags = null;

            if (Config2.FeatureFlags.atbg(22156) == false)
            {
                if (reader.HasAttributes == false)
                {
                    reader.Skip();
                    return null;
                }

                flags = new StatusFlags();
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                        continue;

                    if (reader.LocalName == Config2.FeatureFlags.atbh(562394))
                    {
                        if (reader.Value == Config2.FeatureFlags.atbh(562410))
                        {
                            flags.IsActive = false;
                        }
                        else
                        {
                            flags.IsActive = true;
                        }
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562416))
                    {
                        if (reader.Value == Config2.FeatureFlags.atbh(562432))
                        {
                            flags.IsEnabled = false;
                        }
                        else
                        {
                            flags.IsEnabled = true;
                        }
                    }
                }

                reader.MoveToElement();

                reader.Skip();

                return flags;
            }

            return null;
        }

        /// <summary>
        /// Runs only when atbg(22160) returns false. Keeps one entry per matching child so list
        /// positions match Timestamp in descriptors: an empty child adds a blank Snapshot rather
        /// than being dropped.
        /// </summary>
        private void ReadSnapshots(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22160)) { }
            else
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }

                int count = EnumTextMapper.ReadAttributeCode(reader);
                this.snapshots = new ArrayList(count);

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(562438))
                    {
                        Snapshot snapshot = null;

                        if (reader.IsEmptyElement == false)
                        {
                            // Called only for non-empty children, because ReadSnapshot returns
                            // null for an empty one.
                            snapshot = this.ReadSnapshot(reader, false);
                        }
                        else
                        {
                            snapshot = new Snapshot();
                            reader.Skip();
                        }

                        this.snapshots.Add(snapshot);
                    }
                    else
                        reader.Skip();
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads two flag attributes and then hands every child element to ReadSnapshotPart,
        /// passing useDefaultStyle through. An empty element returns null after the flags were
        /// read. ReadCellFormat stores that null, while ReadSnapshots avoids it by creating a blank
        /// Snapshot itself.
        /// </summary>
        private Snapshot ReadSnapshot(XmlTextReader reader, bool useDefaultStyle)
        {
            if (Config2.FeatureFlags.atbg(22164) == false)
            {
                Snapshot snapshot = new Snapshot();

                string primary = reader.GetAttribute(Config2.FeatureFlags.atbh(562454));
                string secondary = reader.GetAttribute(Config2.FeatureFlags.atbh(562482));

                // Any value other than the fixed token, including an absent attribute, gives
                // false.
                snapshot.hasPrimaryFlag = (primary == Config2.FeatureFlags.atbh(562506) ? true : false);
                snapshot.hasSecondaryFlag = (secondary == Config2.FeatureFlags.atbh(562512) ? true : false);

                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return null;
                }

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        this.ReadSnapshotPart(reader, snapshot, useDefaultStyle);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();

                return snapshot;
            }
            return null;
        }

        /// <summary>
        /// Maps seven element names to the seven part fields, and skips any other name. The new
        /// part is attached before its attributes and children are read, so even an empty element
        /// leaves a non-null part. A repeated name replaces the earlier part.
        /// </summary>
        private void ReadSnapshotPart(XmlTextReader reader, Snapshot snapshot, bool useDefaultStyle)
        {
            if (Config2.FeatureFlags.atbg(22168))
            {
                return;
            }

            AttributeValue part = new AttributeValue();
            if (reader.LocalName == Config2.FeatureFlags.atbh(562518))
            {
                snapshot.rightValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562530))
            {
                snapshot.bottomValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562544))
            {
                snapshot.topValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562554))
            {
                snapshot.leftValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562570))
            {
                snapshot.extraValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562590))
            {
                snapshot.outerValue = part;
            }
            else if (reader.LocalName == Config2.FeatureFlags.atbh(562614))
            {
                snapshot.innerValue = part;
            }
            else
            {
                reader.Skip();
                return;
            }

            // A part without a style attribute gets a fixed default style only on the
            // useDefaultStyle path, which ReadCellFormat uses. Parts read through ReadSnapshots
            // keep their style unset.
            string style = reader.GetAttribute(Config2.FeatureFlags.atbh(562634), "");
            if (style != null)
            {
                part.akds = style;
            }
            else if (useDefaultStyle)
            {
                part.akds = Config2.FeatureFlags.atbh(562648);
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(562660))
                {
                    // When several color children appear, the last one read is kept.
                    part.bitSet = ReadColor(reader, this.registry);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        private void ReadTransferStates(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22172))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }

                int count = EnumTextMapper.ReadAttributeCode(reader);
                this.transferStates = new ArrayList(count);

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    // An empty entry adds null, so it keeps its position in transferStates. An
                    // entry with content is added even when ReadTransferState returns null.
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(562674))
                    {
                        TransferState state = null;
                        if (reader.IsEmptyElement == false)
                        {
                            state = this.ReadTransferState(reader);
                        }
                        else
                        {
                            reader.Skip();
                        }
                        this.transferStates.Add(state);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Calls Read at once to enter the children; ReadTransferStates passes it only non-empty
        /// elements. Keeps the last placement child and the last lighting child and skips
        /// everything else. Returns null when neither was found, so an entry with only unknown
        /// children counts as absent.
        /// </summary>
        private TransferState ReadTransferState(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22176) == false)
            {
                TransferState state = new TransferState();

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562686))
                    {
                        state.Placement = this.ReadPlacementInfo(reader);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562712))
                    {
                        state.Lighting = this.ReadLighting(reader);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();

                if (state.Placement == null && state.Lighting == null)
                {
                    return null;
                }
                return state;
            }

            return null;
        }

        /// <summary>
        /// Returns null when atbg(22180) returns true. Reads the numeric and text attributes, then
        /// the stop children. Each non-empty stop adds one weight and color pair per matching color
        /// child inside it, all sharing the stop's position, which is 0.0 when absent. Weights[i]
        /// belongs with Endpoints[i]. An empty element returns with only attributes set. Example:
        /// two stops at 0 and 1 with one color each give Weights {0, 1}, and a stop holding two
        /// colors adds two entries with the same weight.
        /// </summary>
        private LightSettings ReadLighting(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22180))
            {
                return null;
            }

            LightSettings lighting = new LightSettings();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI == "")
                    {
                        if (reader.LocalName == Config2.FeatureFlags.atbh(562740))
                        {
                            lighting.Specular = EnumTextMapper.ParseDouble(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562756))
                        {
                            lighting.AngleDegrees = EnumTextMapper.ParseInt(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562772))
                        {
                            lighting.Ambient = EnumTextMapper.ParseDouble(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562784))
                        {
                            lighting.Diffuse = EnumTextMapper.ParseDouble(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562798))
                        {
                            lighting.Intensity = EnumTextMapper.ParseDouble(reader.Value);
                        }
                        else if (reader.LocalName == Config2.FeatureFlags.atbh(562808))
                        {
                            lighting.ModelKind = reader.Value;
                        }
                    }
                }
                reader.MoveToElement();
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return lighting;
            }

            ArrayList weights = new ArrayList(4);
            ArrayList endpoints = new ArrayList(4);

            reader.Read();

            // read the stops and fill both lists
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType != XmlNodeType.Element
                    || reader.LocalName != Config2.FeatureFlags.atbh(562820)
                    || reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }

                double weight = 0.0;
                string position = reader.GetAttribute(Config2.FeatureFlags.atbh(562832));
                if (position != null)
                {
                    weight = EnumTextMapper.ParseDouble(position);
                }

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(562852))
                    {
                        ColorChoice color = ReadColor(reader, this.registry);
                        // An automatic color is replaced by opaque white before it is stored.
                        if (color.IsAutomatic())
                        {
                            color.SetColor(ahc.ValueKind.Rgb, Color.White.ToArgb());
                        }

                        weights.Add(weight);
                        endpoints.Add(color);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }

            reader.ReadEndElement();

            int count = weights.Count;
            lighting.Weights = new double[count];
            lighting.Endpoints = new ColorChoice[count];

            for (int i = 0; i < count; i++)
            {
                lighting.Weights[i] = ((double)weights[i]);
                lighting.Endpoints[i] = ((ColorChoice)endpoints[i]);
            }
            return lighting;
        }

        /// <summary>
        /// Returns null when atbg(22184) returns true. Stores the code attribute as read, after
        /// passing it to ParseOperatorKind. Two kinds of color child fill Primary and akia; other
        /// children are skipped, and a repeated child replaces the earlier color. An empty element
        /// returns with only Code set.
        /// </summary>
        private PlacementInfo ReadPlacementInfo(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22184) == false)
            {
                PlacementInfo info = new PlacementInfo();
                string code = reader.GetAttribute(Config2.FeatureFlags.atbh(562866), "");
                if (code != null)
                {
                    EnumTextMapper.ParseOperatorKind(code);

                    info.Code = code;
                }

                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return info;
                }

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562892))
                    {
                        info.Primary = ReadColor(reader, this.registry);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562910))
                    {
                        info.akia = ReadColor(reader, this.registry);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();

                return info;
            }

            return null;
        }

        /// <summary>
        /// Returns without reading when atbg(22188) returns true. Otherwise fills the styles list
        /// with one entry per matching child, each read by ReadStyle with this section's own
        /// name-element token.
        /// </summary>
        private void ReadStyles(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22188))
            {
                return;
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            // The count only sets the initial capacity; the list grows to however many children
            // match.
            int count = EnumTextMapper.ReadAttributeCode(reader);
            this.styles = new ArrayList(count);

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == Config2.FeatureFlags.atbh(562928))
                {
                    // An empty font element still adds a placeholder marked through IsEmptyPlaceholder. Later
                    // fonts therefore keep the positions that Hop refers to, and RegisterStyle
                    // gives each placeholder position 0.
                    if (reader.IsEmptyElement)
                    {
                        clb.CellStyle emptyStyle = new clb.CellStyle();
                        emptyStyle.IsEmptyPlaceholder = true;
                        this.styles.Add(emptyStyle);

                        reader.Skip();
                    }
                    else
                    {
                        clb.CellStyle style = ReadStyle(reader, this.registry, Config2.FeatureFlags.atbh(562940));
                        this.styles.Add(style);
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
        /// Static, so ReadCellFormat can call it with a different token for the element that
        /// carries the name. Returns null for an empty element, or when atbg(22192) returns true.
        /// Otherwise builds one entry from the children and skips unknown ones. For italic, bold
        /// and strikeout, an attribute equal to a fixed token turns the setting off, and anything
        /// else, including no attribute, turns it on.
        /// </summary>
        internal static clb.CellStyle ReadStyle(XmlTextReader reader, App.Protocol.HeaderRegistry registry, string nameElement)
        {
            clb.CellStyle style = null;

            if (Config2.FeatureFlags.atbg(22192) == false)
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return null;
                }

                registry.Host.Worksheets().GetPalette();

                reader.Read();

                style = new clb.CellStyle();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562952))
                    {
                        string size = reader.GetAttribute(Config2.FeatureFlags.atbh(562960), "");
                        if (size != null)
                        {
                            style.SetSize(EnumTextMapper.ParseDouble(size));
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == nameElement)
                    {
                        string fontName = reader.GetAttribute(Config2.FeatureFlags.atbh(562970), "");
                        if (fontName != null)
                        {
                            style.SetName(EnumTextMapper.DecodeName(fontName));
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(562980))
                    {
                        string family = reader.GetAttribute(Config2.FeatureFlags.atbh(562996), "");
                        if (family != null)
                        {
                            style.SetFamily(EnumTextMapper.ParseInt(family));
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563006))
                    {
                        string value = reader.GetAttribute(Config2.FeatureFlags.atbh(563012), "");
                        if (value == Config2.FeatureFlags.atbh(563022))
                        {
                            style.SetItalic(false);
                        }
                        else
                        {
                            style.SetItalic(true);
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563028))
                    {
                        string value = reader.GetAttribute(Config2.FeatureFlags.atbh(563034), "");
                        if (value == Config2.FeatureFlags.atbh(563044))
                        {
                            style.SetBold(false);
                        }
                        else
                        {
                            style.SetBold(true);
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563050))
                    {
                        // Without the attribute the underline is Single; otherwise the value goes
                        // through ParseExportMode.
                        string underline = reader.GetAttribute(Config2.FeatureFlags.atbh(563056), "");
                        if (underline != null)
                        {
                            style.SetUnderline(EnumTextMapper.ParseExportMode(underline));
                        }
                        else
                        {
                            style.SetUnderline(k.UnderlineStyle.Single);
                        }
                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563066))
                    {
                        // ReadColor consumes the element itself, so no Skip follows here.
                        style.SetColor(ReadColor(reader, registry));
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563080))
                    {
                        string charset = reader.GetAttribute(Config2.FeatureFlags.atbh(563098), "");
                        if (charset != null)
                        {
                            // Convert.ToInt16 uses the current culture and throws for text outside
                            // −32768..32767.
                            style.SetCharset(System.Convert.ToInt16(charset));
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563108))
                    {
                        string value = reader.GetAttribute(Config2.FeatureFlags.atbh(563124), "");
                        if (value == Config2.FeatureFlags.atbh(563134))
                        {
                            style.SetStrikeout(false);
                        }
                        else
                        {
                            style.SetStrikeout(true);
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563140))
                    {
                        string position = reader.GetAttribute(Config2.FeatureFlags.atbh(563162), "");
                        // Two fixed tokens set superscript or subscript; any other value sets
                        // neither.
                        if (position == Config2.FeatureFlags.atbh(563172))
                        {
                            style.SetSuperscript(true);
                        }
                        else if (position == Config2.FeatureFlags.atbh(563194))
                        {
                            style.SetSubscript(true);
                        }

                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563220))
                    {
                        style.SetScheme(reader.GetAttribute(Config2.FeatureFlags.atbh(563236), ""));

                        reader.Skip();

                        agw.Workbook2 host = registry.Host;

                        // When GetLanguageId() is non-zero, the scheme font replaces the name read so far. A
                        // name element that comes after this element sets the name again, so
                        // element order matters.
                        if (host.GetSettings().GetLanguageId() != 0)
                        {
                            bool isMajor = true;
                            // Lowercasing makes this one comparison case-insensitive, and any
                            // other scheme value counts as major.
                            if (style.GetScheme().ToLower() == Config2.FeatureFlags.atbh(563246))
                            {
                                isMajor = false;
                            }

                            string themeFont = host.kec.ubm.GetFontForLanguage(host.GetSettings().GetLanguageId(), isMajor);

                            // When GetFontForLanguage returns null, the name already read is kept.
                            if (themeFont != null)
                            {
                                style.SetName(themeFont);
                            }
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }

            return style;
        }

        /// <summary>
        /// Returns null when atbg(22196) returns true. Reads four attributes, moves past the
        /// element, then sets the color from the first present of indexed, rgb and theme, in that
        /// order. An index in 0..63 is stored as Indexed; any other index, or no color attribute at
        /// all, only marks the color opaque. A tint is applied through Transparency whichever
        /// branch ran. Example: index 10 with an rgb value also present gives Indexed 10, and the
        /// rgb value is ignored.
        /// </summary>
        internal static ColorChoice ReadColor(XmlTextReader reader, App.Protocol.HeaderRegistry registry)
        {
            ColorChoice color = null;

            if (Config2.FeatureFlags.atbg(22196) == false)
            {
                registry.Host.Worksheets().GetPalette();

                color = new ColorChoice(false);

                string indexed = reader.GetAttribute(Config2.FeatureFlags.atbh(563260));
                string rgb = reader.GetAttribute(Config2.FeatureFlags.atbh(563278));
                string theme = reader.GetAttribute(Config2.FeatureFlags.atbh(563288));
                string tint = reader.GetAttribute(Config2.FeatureFlags.atbh(563302));

                reader.Skip();

                if (indexed != null)
                {
                    int index = EnumTextMapper.ParseInt(indexed);

                    if (index >= 0 && index < 64)
                    {
                        color.SetColor(ahc.ValueKind.Indexed, index);
                    }
                    else
                    {
                        color.SetOpaque(true);
                    }
                }
                else if (rgb != null)
                {
                    Color value = EnumTextMapper.ParseHexColor(rgb);
                    color.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
                }
                else if (theme != null)
                {
                    int themeIndex = EnumTextMapper.ParseInt(theme);
                    color.SetColor(ahc.ValueKind.Theme, themeIndex);
                }
                else
                {
                    color.SetOpaque(true);
                }

                if (tint != null)
                {
                    color.Transparency(EnumTextMapper.ParseDouble(tint));
                }
            }

            return color;
        }

        /// <summary>
        ///  check if the root node name and namespace fit
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void ReadRoot(XmlTextReader reader)
        {
            // Does nothing when atbg(22200) returns true. Otherwise turns off whitespace nodes for
            // the rest of the read, and requires a namespace that AcceptAnyName approves and one
            // fixed root name. The root's attributes, apart from two excluded names, are saved
            // under AttributeKind.RootAttributes. When no other attributes are present, nothing is
            // stored, and any earlier value stays.
            if (Config2.FeatureFlags.atbg(22200)) { }
            else
            {
                // Set before MoveToContent, so the loops in this class, which compare NodeType
                // only against Element and EndElement, never meet whitespace nodes.
                reader.WhitespaceHandling = WhitespaceHandling.None;

                reader.MoveToContent();

                string ns = reader.NamespaceURI;
                if (!(EnumTextMapper.AcceptAnyName(ns)))
                {
                    // The exception message ends with the namespace that was found.
                    throw new bap.FormulaException(hn.ErrorCode.InvalidFormat, Config2.FeatureFlags.atbh(563314) + ns);
                }

                if ((reader.NodeType == XmlNodeType.Element)
                    && (reader.LocalName == Config2.FeatureFlags.atbh(563358)))
                {
                    XmlNameTable nameTable = reader.NameTable;
                    this.namespaceUri = nameTable.Add(ns);
                    if (reader.HasAttributes)
                    {
                        ArrayList attributes = new ArrayList();

                        while (reader.MoveToNextAttribute())
                        {
                            // The two excluded names are compared by qualified name; all other
                            // attributes are kept in the order the reader returns them.
                            if ((reader.Name != Config2.FeatureFlags.atbh(563382))
                                && (reader.Name != Config2.FeatureFlags.atbh(563396)))
                            {
                                attributes.Add(new rm.XmlAttributeEntry(reader.Name, reader.Value));
                            }
                        }
                        reader.MoveToElement();
                        if (0 < attributes.Count)
                        {
                            this.registry.Host.kdy.mho.SetValue(cph.AttributeKind.RootAttributes, attributes);
                        }
                    }
                }
                else
                {
                    throw new bap.FormulaException(hn.ErrorCode.InvalidFormat, Config2.FeatureFlags.atbh(563414));
                }
            }
        }

        /// <summary>
        /// Runs only when atbg(22204) returns true. Each matching child is read by ReadCellFormat,
        /// copied onto a new CellStyle by XmlDocumentReader.ApplyFormatting, and appended to
        /// GetDifferentialFormats(), so list order follows the document.
        /// </summary>
        private void ReadDifferentialFormats(XmlTextReader reader)
        {
            if (Config2.FeatureFlags.atbg(22204))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }

                EnumTextMapper.ReadAttributeCode(reader);

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    // An empty entry adds a blank style, so it keeps its position in the list
                    // passed to Add.
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == Config2.FeatureFlags.atbh(563474))
                    {
                        hm.CellFormat format = this.ReadCellFormat(reader);
                        Formatting3.CellStyle style = new Formatting3.CellStyle(this.workbook);
                        XmlDocumentReader.ApplyFormatting(style, format);
                        this.workbook.GetDifferentialFormats().Add(style);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Returns null when atbg(22208) returns true, and a blank format for an empty element.
        /// Otherwise builds one format from its children, handing each kind to the reader already
        /// used for the main sections: a style entry through ReadStyle with its own name token, a
        /// transfer state, a snapshot, a number format, a channel and status flags. A repeated
        /// child replaces the earlier value.
        /// </summary>
        internal hm.CellFormat ReadCellFormat(XmlTextReader reader)
        {
            hm.CellFormat format = null;

            if (Config2.FeatureFlags.atbg(22208) == false)
            {
                format = new hm.CellFormat();

                // Check for empty
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return format;
                }

                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();

                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563484))
                    {
                        format.armk = ReadStyle(reader, this.registry, Config2.FeatureFlags.atbh(563496));
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563508))
                    {
                        format.arml = this.ReadTransferState(reader);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563520))
                    {
                        // The true argument gives snapshot parts that lack a style attribute the
                        // fixed default style.
                        format.armm = this.ReadSnapshot(reader, true);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563536))
                    {
                        format.armn = this.ReadNumberFormat(reader);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563552))
                    {
                        format.armo = this.ReadChannel(reader);
                    }
                    else if (reader.LocalName == Config2.FeatureFlags.atbh(563574))
                    {
                        format.armp = this.ReadStatusFlags(reader);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }

            return format;
        }
    }
}
