/*
 * Parses a stream of tagged records into a new ProjectDocument that is registered on the active
 * sheet of a book. Each record opens with a compact-int type. Known types decode a length-prefixed
 * byte block fetched through the PackageLoader. Unknown types are passed over by reading a 7-bit
 * length and skipping that many bytes. Dispatch runs the top-level loop until type 315, while
 * several readers run nested loops that end at their own closing type and then skip one byte. All
 * readers share the recordType, data and length fields, and most are gated by
 * Config2.FeatureFlags, some returning when a flag is on and others when it is off.
 */
using System;
using System.Collections;
using Metadata9 = zj;
using Anchoring;
using App.Control;
using App.Dates;
using App.Options3;
using App.Protocol;
using App.Records2;
using App.Selection;
using App.Serialization;
using App.Sessions;
using CellStyleRules;
using Cells;
using Converters2;
using Criteria;
using CriteriaLists;
using DateFilters;
using Definitions;
using Designer;
using Grid.Filters;
using PackageLoading;
using Records9;
using Rows;
using ScopeSelectors;
using Sessions;
using Spreadsheet.Sorting2;
using Spreadsheet2;
using Spreadsheet3;
using Spreadsheet4;
using ValueFilters;
namespace App.Net.Packets
{
    /// <summary>
    /// One instance carries the state of a parse in fields: Dispatch reassigns the reader, book,
    /// sheet, runtime book and document on each call, and every reader below works on whichever
    /// values the latest call set.
    /// </summary>
    class PacketDispatcher
    {
        /// <summary>
        /// Source of every length-prefixed byte block; its Host and State are cached in workbook
        /// and headers when the dispatcher is built.
        /// </summary>
        private PackageLoader loader;
        private Metadata7.Workbook2 workbook;
        private HeaderRegistry headers;
        private Runtime2.Workbook2 runtimeBook;
        private ByteReader reader;
        /// <summary>
        /// Built fresh by each Dispatch call; every reader writes its decoded values into it.
        /// </summary>
        private ProjectDocument document;
        /// <summary>
        /// Type of the last record header read; every loop in the class reassigns it before
        /// switching, so its value only means something right after ReadCompactInt.
        /// </summary>
        private int recordType;
        /// <summary>
        /// Byte block of the most recent known record. Each reader overwrites it, so a method must
        /// copy what it needs into locals before calling a nested reader, as ReadFilter does with
        /// column, hidden and enabled.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Length of a record being skipped; it is read with Read7BitEncodedInt and passed straight
        /// to Skip.
        /// </summary>
        private int length;
        private System.Collections.ArrayList pending;
        private apc.Book book;
        private Sheet sheet;
        /// <summary>
        /// Stores the loader and its Host and State only; book, sheet, reader and document stay
        /// unset until Dispatch assigns them, so no reader can run before Dispatch.
        /// </summary>
        internal PacketDispatcher(PackageLoader packageLoader)
        {
            Runtime3.Bootstrap.Initialize();
            loader=packageLoader;
            workbook=packageLoader.Host;
            headers=packageLoader.State;
            pending=new System.Collections.ArrayList();
        }
        /// <summary>
        /// Binds the reader and book, builds a document for the active sheet, then reads top-level
        /// records until type 315, handing each known type to its reader and skipping everything
        /// else by its encoded length. The document is registered with the sheet's validation
        /// object before any record is read, so it is attached even if parsing stops partway.
        /// </summary>
        internal void Dispatch(apc.Book source,ByteReader byteReader)
        {
            // When feature 3536 is on, nothing is read and the stream position is left where the
            // caller put it.
            if(Config2.FeatureFlags.IsEnabled(3536))
                return;
            reader=byteReader;
            book=source;
            sheet=source.ActiveSheet;
            // The runtime book supplies names by index for items and header definitions later in
            // the parse.
            runtimeBook=source.ActiveSheet.Book();
            document=new ProjectDocument(sheet.EnsureValidation());
            // IsLoaded is set here and set again when the closing record arrives.
            document.IsLoaded=true;
            sheet.EnsureValidation().Register(document);
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    // Types 310, 312 and 313 share the default branch, so they are skipped like
                    // any unknown type.
                    case 310:
                    case 312:
                    case 313:
                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                    // Type 315 closes the stream: the byte after it is skipped and the loop exits,
                    // which is the only way Dispatch returns once the flag check has passed.
                    case 315:
                    {
                        reader.Skip(1);
                        document.IsLoaded=true;
                        return;
                    }

                    case 280:
                    {
                        ReadView();
                        break;
                    }

                    case 513:
                    {
                        ReadDisplayFlags();
                        break;
                    }

                    // Session options are read into the binding returned by document.GetPrinter.
                    case 558:
                    {
                        ReadSession(document.GetPrinter());
                        break;
                    }

                    case 285:
                    {
                        ReadItem();
                        break;
                    }

                    case 299:
                    {
                        ReadColumnSegments();
                        break;
                    }

                    case 301:
                    {
                        ReadRowLinks();
                        break;
                    }

                    case 303:
                    {
                        ReadSelection();
                        break;
                    }

                    case 293:
                    {
                        ReadHeader();
                        break;
                    }

                    case 289:
                    {
                        ReadFooter();
                        break;
                    }

                    case 309:
                    {
                        ReadColumnList();
                        break;
                    }

                    case 311:
                    {
                        ReadRowList();
                        break;
                    }

                    case 314:
                    {
                        ReadLocation();
                        break;
                    }

                    case 1062:
                    {
                        ReadExtendedView();
                        break;
                    }

                    case 601:
                    {
                        ReadCellModel();
                        break;
                    }

                }
            }

        }

        /// <summary>
        /// Decodes the view record. Three 32-bit flag words at offsets 0, 4 and 8 set document
        /// options. Single bytes and words after them carry versions, a border code and a cache
        /// index. Variable strings start at offset 32. Several bits only decide which optional
        /// strings follow, so they are kept in locals until the string section is parsed.
        /// </summary>
        private bool ReadView()
        {
            int viewFlags,optionFlags,displayFlags;
            bool hasCaption=default,hasFirstExtra=default,hasSecondExtra=default,hasText=default,hasThirdExtra=default,hasMissingText=default,hasGrandTotalCaption=default,hasErrorText=default,hasColumnHeader=default,hasRowHeader=default;
            int borderCode;
            // With feature 3540 off, the fixed part is decoded; with it on, every presence local
            // keeps its false default, so only the Name string is read at offset 32.
            if(!Config2.FeatureFlags.IsEnabled(3540))
            {
                data=loader.ReadLengthPrefixedBytes(reader);
                viewFlags=System.BitConverter.ToInt32(data,0);
                optionFlags=System.BitConverter.ToInt32(data,4);
                displayFlags=System.BitConverter.ToInt32(data,8);
                // Each test masks a nibble, shifts it down and checks one bit. For example,
                // viewFlags 0x00000500 gives nibble 5: SetShowHeaders(true), ShowTotals false, and
                // because bit value 4 is set, SetCompact(false).
                document.SetShowHeaders(((viewFlags&0x00000f00)>>8&1)==0?false:true);
                document.ShowTotals=((viewFlags&0x00000f00)>>8&2)==0?false:true;
                // Compact, outline, preserve formatting and auto format are inverted: a set bit
                // passes false.
                document.SetCompact(((viewFlags&0x00000f00)>>8&4)!=0?false:true);
                document.SetOutline(((viewFlags&0x00f00000)>>20&1)!=0?false:true);
                document.SetMergeLabels(((viewFlags&0x00f00000)>>20&2)==0?false:true);
                document.HasStyle=((viewFlags&0x00f00000)>>20&4)==0?false:true;
                document.SetPreserveFormatting(((viewFlags&0x00f00000)>>20&8)!=0?false:true);
                // Bits 24 to 30 give a value from 0 to 127; viewFlags 0x05000000 yields Precision
                // 5.
                document.Precision=(viewFlags&0x7f000000)>>24;
                // 0x80000000 is an unsigned literal, so the expression is evaluated as long, and
                // the top bit yields 1 after the shift rather than a sign-extended value.
                document.SetAutoFormat(((viewFlags&0x80000000)>>31&1)!=0?false:true);
                document.SetShowEmptyRows((optionFlags&0xf&4)==0?false:true);
                document.SetShowEmptyColumns((optionFlags&0xf&8)==0?false:true);
                document.SetShowItems(((optionFlags&0xf0)>>4&1)==0?false:true);
                document.SetShowCalculated(((optionFlags&0xf0)>>4&2)==0?false:true);
                document.SetShowDrill(((optionFlags&0xf0)>>4&4)==0?false:true);
                document.SetShowErrors(((optionFlags&0xf0)>>4&8)==0?false:true);
                document.SetShowMissing(((optionFlags&0xf00)>>8&1)==0?false:true);
                document.SetShowTooltips(((optionFlags&0xf00)>>8&2)==0?false:true);
                document.SetShowProperties(((optionFlags&0xf00)>>8&4)==0?false:true);
                // Bit 11 of optionFlags chooses between the two access levels instead of a
                // boolean.
                document.SetAlignment(((optionFlags&0xf00)>>8&8)==0?cpu.AccessLevel.None:cpu.AccessLevel.Full);
                document.SetPrintTitles(((optionFlags&0xf000)>>12&1)==0?false:true);
                document.SetReadOnly(((optionFlags&0xf000)>>12&2)==0?false:true);
                document.SetRepeatLabels(((optionFlags&0xf000)>>12&4)==0?false:true);
                document.ToggleSummary(((optionFlags&0xf000)>>12&8)==0?false:true);
                // Bit 16 of optionFlags is not read; bits 17 and 18 set subtotals and the wizard
                // option, and bit 19 only announces a caption string.
                document.SetSubtotals(((optionFlags&0xf0000)>>16&2)==0?false:true);
                document.SetEnableWizard(((optionFlags&0xf0000)>>16&4)==0?false:true);
                // These locals record which optional strings are present in the string section;
                // each one that is true consumes one string there.
                hasCaption=((optionFlags&0xf0000)>>16&8)==0?false:true;
                hasFirstExtra=((optionFlags&0xf00000)>>20&1)==0?false:true;
                hasSecondExtra=((optionFlags&0xf00000)>>20&2)==0?false:true;
                hasText=((optionFlags&0xf00000)>>20&4)==0?false:true;
                hasThirdExtra=((optionFlags&0xf00000)>>20&8)==0?false:true;
                // The mask is a long literal, so this test reads bit 30 of optionFlags without
                // sign trouble.
                hasMissingText=((optionFlags&0xf0000000L)>>28&4L)==0?false:true;
                // Row, column and grand totals are inverted: a set bit turns them off. The
                // grand-total-caption and error-text presence flags are inverted the same way, so
                // those strings are present when their bits are clear.
                document.ShowRowTotals=((displayFlags&0xf&1)!=0?false:true);
                document.ShowColumnTotals=((displayFlags&0xf&8)!=0?false:true);
                document.ShowGrandTotals=(((displayFlags&0xf0)>>4&1)!=0?false:true);
                hasGrandTotalCaption=(((displayFlags&0xf0)>>4&4)!=0?false:true);
                hasErrorText=(((displayFlags&0xf0)>>4&8)!=0?false:true);
                // Column and row header presence come from bits 10 and 11 of displayFlags and are
                // not inverted, while bit 9 turns drill off when set.
                hasColumnHeader=((displayFlags&0xf00)>>8&4)==0?false:true;
                hasRowHeader=((displayFlags&0xf00)>>8&8)==0?false:true;
                document.SetEnableDrill(((displayFlags&0xf00)>>8&2)!=0?false:true);
                document.SetFieldList(((displayFlags&0x1000)>>12&1)==0?false:true);
                // The shift binds tighter than the comparison, so the test is true when bit 14 of
                // displayFlags is set, which passes false.
                document.SetVisualTotals((displayFlags&0x4000)>>12!=0?false:true);
                // Byte 13 sets the refresh version, and byte 14 fills both the minimum and the
                // created version, with both presence flags forced true.
                document.SetRefreshVersion(data[13]);
                document.HasMinVersion=true;
                document.HasVersion=true;
                document.MinVersion=data[14];
                document.CreatedVersion=data[14];
                // The border code is the 16-bit value at offset 20, mapped through
                // EnumTextMapper.FromBcbCode; the cache index is the int at offset 28.
                borderCode=System.BitConverter.ToInt16(data,20);
                document.SetBorderStyle(EnumTextMapper.FromBcbCode(borderCode));
                document.CacheIndex=System.BitConverter.ToInt32(data,28);
            }
            // Strings are read in a fixed order from offset 32, each advancing offset past itself:
            // name, caption, a discarded string, grand total caption, error text, a second
            // discarded string, text, a third discarded string, missing text, row header, column
            // header. Reordering these blocks or dropping a discarded read would shift every later
            // string.
            int offset=32;
            document.Tables.Name=RecordSerializer.ReadPrefixedString(data,ref offset);
            if(hasCaption)
            {
                document.Tables.Caption=RecordSerializer.ReadPrefixedString(data,ref offset);
            }
            if(hasFirstExtra)
            {
                RecordSerializer.ReadPrefixedString(data,ref offset);
            }
            if(hasGrandTotalCaption)
            {
                document.SetGrandTotalCaption(RecordSerializer.ReadPrefixedString(data,ref offset));
            }
            if(hasErrorText)
            {
                document.SetErrorText(RecordSerializer.ReadPrefixedString(data,ref offset));
            }
            if(hasSecondExtra)
            {
                RecordSerializer.ReadPrefixedString(data,ref offset);
            }
            if(hasText)
            {
                document.SetText(RecordSerializer.ReadPrefixedString(data,ref offset));
            }
            if(hasThirdExtra)
            {
                RecordSerializer.ReadPrefixedString(data,ref offset);
            }
            if(hasMissingText)
            {
                document.SetMissingText(RecordSerializer.ReadPrefixedString(data,ref offset));
            }
            if(hasRowHeader)
            {
                document.SetRowHeader(RecordSerializer.ReadPrefixedString(data,ref offset));
            }
            if(hasColumnHeader)
            {
                document.SetColumnHeader(RecordSerializer.ReadPrefixedString(data,ref offset));
            }

            // The result is always true, and Dispatch ignores it.
            return true;
        }

        /// <summary>
        /// Only when feature 3544 is on, reads seven ints at offsets 0 to 24 in steps of 4 into the
        /// document's origin, end, header row, base index and data column.
        /// </summary>
        private void ReadLocation()
        {
            if(!Config2.FeatureFlags.IsEnabled(3544))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            document.OriginX=System.BitConverter.ToInt32(data,0);
            document.EndX=System.BitConverter.ToInt32(data,4);
            document.OriginY=System.BitConverter.ToInt32(data,8);
            document.EndY=System.BitConverter.ToInt32(data,12);
            document.HeaderRow=System.BitConverter.ToInt32(data,16);
            document.BaseIndex=System.BitConverter.ToInt32(data,20);
            document.DataColumn=System.BitConverter.ToInt32(data,24);
        }

        /// <summary>
        /// Creates a TreeItem, appends it to the document's items, decodes its fixed fields, then
        /// reads nested records until type 286: 1061 sets expansion, 282 adds a cell, 459 reads
        /// appearance options, and others are skipped.
        /// </summary>
        private void ReadItem()
        {
            if(!Config2.FeatureFlags.IsEnabled(3548))
                return;
            TreeItem item=new TreeItem(document.Items());
            item.Container=document;
            // The item's index is the item count before it is appended. For example, with three
            // items already present, it gets index 3 and takes Model.Records[3] as its source when
            // that record exists.
            item.Index=document.Items().Count();
            if(document.Model != null&&document.Model.Records != null&&item.Index<document.Model.Records.Count)
                item.Source=(Metadata9.CellData)document.Model.Records[document.Items().Count()];
            // The item is appended before its byte block is read, so its index and source are
            // fixed by its position in the stream, not by its content.
            document.Items().AddRaw(item);
            data=loader.ReadLengthPrefixedBytes(reader);
            // Only the low nibble of byte 0 selects the kind, and the first set bit wins in the
            // order Column, Row, Page, Data: 0x3 gives Column and 0xC gives Page. A zero nibble
            // leaves Kind unchanged. Bit 0x8 is also the lock flag, so a locked item with no lower
            // bit set ends up as a Data item.
            int kindBits=data[0]&0xf;
            item.IsLocked(!((data[0]&0x8)==0));
            if((kindBits&0x1)!=0)
            {
                item.Kind=Axes2.AxisKind.Column;
            }
            else if((kindBits&0x2)!=0)
            {
                item.Kind=Axes2.AxisKind.Row;
            }
            else if((kindBits&0x4)!=0)
            {
                item.Kind=Axes2.AxisKind.Page;
            }
            else if((kindBits&0x8)!=0)
            {
                item.Kind=Axes2.AxisKind.Data;
            }

            // The name index is stored truncated to short and resolved through the runtime book.
            int nameIndex=System.BitConverter.ToInt32(data,4);
            item.ExtendedFlags.NameIndex=(short)nameIndex;
            item.ExtendedFlags.Name=runtimeBook.GetName(item.ExtendedFlags.NameIndex);
            short visibilityBits=System.BitConverter.ToInt16(data,1);
            // When bit 0 of the short at offset 1 is clear, the Default access flag is set, except
            // on items that are both locked and of Data kind.
            if((visibilityBits&0x1)==0)
            {
                if(!item.IsLocked()||item.Kind != Axes2.AxisKind.Data)
                {
                    item.SetFlag(Flags3.AccessFlag.Default,true);
                }
            }

            // Only bits 0x10 and 0x80 of byte 3 are read.
            byte stateBits=data[3];
            item.Refreshing((stateBits&0x10)!=0);
            item.Temporary=(stateBits&0x80)!=0;
            // Bits 0 to 9 and 12 to 15 of the short at offset 8 each set one item property; bits
            // 10 and 11 are not read. 0x8000 is the sign bit of the short, and the mask test still
            // sees it because the value is widened to int before masking.
            short featureBits=System.BitConverter.ToInt16(data,8);
            item.Editable((featureBits&0x1)!=0);
            item.Visible((featureBits&0x2)!=0);
            item.Sortable((featureBits&0x4)!=0);
            item.Focusable((featureBits&0x8)!=0);
            item.Enabled((featureBits&0x10)!=0);
            item.Required((featureBits&0x20)!=0);
            item.Bold((featureBits&0x40)!=0);
            item.Underlined((featureBits&0x80)!=0);
            item.Strikethrough((featureBits&0x100)!=0);
            item.Hidden((featureBits&0x200)!=0);
            item.Collapsible((featureBits&0x1000)!=0);
            item.Movable((featureBits&0x2000)!=0);
            item.Draggable((featureBits&0x4000)!=0);
            item.Droppable((featureBits&0x8000)!=0);
            short viewBits=System.BitConverter.ToInt16(data,10);
            // Hovered is inverted: it is true when bit 0x4 of the short at offset 10 is clear.
            item.Hovered((viewBits&0x4)==0);
            item.Selected((viewBits&0x8)!=0);
            // The item's text starts at offset 20.
            int offset=20;
            item.Text(RecordSerializer.ReadPrefixedString(data,ref offset));
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 1061:
                    {
                        ReadExpansion(item);
                        break;
                    }

                    case 282:
                    {
                        ReadCell(item);
                        break;
                    }

                    case 459:
                    {
                        // The 459 block is read here, then ReadOptions takes the nested option
                        // records that follow it into a fresh CellOptions.
                        data=loader.ReadLengthPrefixedBytes(reader);
                        item.Appearance=new CellOptions();
                        ReadOptions(item.Appearance);
                        break;
                    }

                    // Type 286 closes the item, and the byte after it is skipped.
                    case 286:
                    {
                        reader.Skip(1);
                        return;
                    }

                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                }
            }

        }

        /// <summary>
        /// Adds a cell to the item's children unless byte 0 of its block is 1. A byte 0 of 0 adds
        /// the cell with no flag. Any other value first sets an access flag on the item, obtained
        /// by passing that byte to atu.Codec.ToAccessFlag, then adds the cell.
        /// </summary>
        private void ReadCell(TreeItem item)
        {
            if(!Config2.FeatureFlags.IsEnabled(3552))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            byte flagCode=data[0];
            switch (flagCode)
            {
                case 1:
                    return;
                case 0:
                    break;
                default:
                    item.SetFlag(atu.Codec.ToAccessFlag(flagCode),true);
                    break;
            }

            Cell cell=new Cell(item.Children());
            item.Children().Add(cell);
            // Bits 0 to 3, 5 and 6 of the short at offset 1 are decoded, and bit 4 is not read.
            // The cell index is the int at offset 3, and its cached text starts at offset 7.
            short cellBits=System.BitConverter.ToInt16(data,1);
            cell.Checked((cellBits&0x1)!=0);
            cell.Enabled((cellBits&0x2)!=0);
            cell.Visible((cellBits&0x4)!=0);
            cell.Locked((cellBits&0x8)!=0);
            cell.isFormatted=(cellBits&0x20)!=0;
            cell.isDirty=(cellBits&0x40)!=0;
            cell.Index(System.BitConverter.ToInt32(data,3));
            int offset=7;
            cell.cachedText=RecordSerializer.ReadPrefixedString(data,ref offset);
        }

        /// <summary>
        /// Rebuilds the column axis from an int count at offset 0 followed by that many ints, with
        /// entry i at offset 4 + 4·i. An entry of -2 makes a new column-kind TreeItem on the header
        /// collection, stores it as the document's current item and appends document.Item(); any
        /// other entry is an item index.
        /// </summary>
        private void ReadColumnList()
        {
            if(!Config2.FeatureFlags.IsEnabled(3556))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            int count=System.BitConverter.ToInt32(data,0);
            RowCollection columns=document.Columns();
            int offset=4;
            for(int i=0;i<count;i++)
            {
                int index=System.BitConverter.ToInt32(data,offset);
                if(index==-2)
                {
                    document.CurrentItem=new TreeItem(document,document.Headers());
                    document.CurrentItem.Index=-2;
                    document.CurrentItem.Kind=Axes2.AxisKind.Column;
                    columns.AddRaw(document.Item());
                }
                else
                {
                    // Relies on earlier type 285 records having created the item at this index;
                    // the index is written back onto the item before it joins the axis.
                    TreeItem existing=document.Items().GetItem(index);
                    existing.Index=index;
                    columns.AddRaw(existing);
                }

                offset+=4;
            }
        }

        /// <summary>
        /// Same layout and -2 handling as ReadColumnList, but for the row axis and with the current
        /// item marked as Row; skipped when feature 3560 is on.
        /// </summary>
        private void ReadRowList()
        {
            if(Config2.FeatureFlags.IsEnabled(3560))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            int count=System.BitConverter.ToInt32(data,0);
            RowCollection rows=document.Rows();
            int offset=4;
            for(int i=0;i<count;i++)
            {
                int index=System.BitConverter.ToInt32(data,offset);
                if(index==-2)
                {
                    document.CurrentItem=new TreeItem(document,document.Headers());
                    document.CurrentItem.Index=-2;
                    document.CurrentItem.Kind=Axes2.AxisKind.Row;
                    rows.AddRaw(document.Item());
                }
                else
                {
                    TreeItem existing=document.Items().GetItem(index);
                    existing.Index=index;
                    rows.AddRaw(existing);
                }

                offset+=4;
            }
        }

        /// <summary>
        /// Attaches footer data to an existing item. The int at offset 0 picks the item, which is
        /// appended to the footers and given a new FieldDefinition and a CellAnchor. The end row is
        /// the int at offset 8, and bit 0 of byte 12 marks a note string at offset 13.
        /// </summary>
        private void ReadFooter()
        {
            if(Config2.FeatureFlags.IsEnabled(3564))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            int index=System.BitConverter.ToInt32(data,0);
            TreeItem item=document.Items().GetItem(index);
            document.Footers().AddRaw(item);
            item.Display=new FieldDefinition();
            item.Extra=new CellAnchor(item);
            item.Index=index;
            int priority=System.BitConverter.ToInt32(data,4);
            // Unless the int at offset 4 equals 1048830, it is stored as a short priority, and the
            // anchor's start row is taken from the index of the child at that position.
            if(priority != 1048830)
            {
                item.Extra.priority=(short)priority;
                item.Extra.startRow=item.ChildItems.GetAt(priority).Index();
            }

            item.Extra.endRow=System.BitConverter.ToInt32(data,8);
            byte noteBits=data[12];
            int offset=13;
            if((noteBits&0x1)==1)
            {
                item.Extra.note=RecordSerializer.ReadPrefixedString(data,ref offset);
            }
        }

        /// <summary>
        /// Appends a new locked TreeItem to the header collection. Its id equals the header count
        /// before the append, its parent is looked up from the item index at offset 0, and it gets
        /// a FieldDefinition describing the value field.
        /// </summary>
        private void ReadHeader()
        {
            if(Config2.FeatureFlags.IsEnabled(3568))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            RowCollection headerRows=document.Headers();
            TreeItem item=new TreeItem();
            item.Host=headerRows;
            item.ItemId(headerRows.Count());
            headerRows.AddRaw(item);
            int parentIndex=System.BitConverter.ToInt32(data,0);
            item.Parent=document.Items().GetItem(parentIndex);
            item.IsLocked(true);
            FieldDefinition created;
            item.Display=created=new FieldDefinition();
            FieldDefinition definition=created;
            definition.item=item;
            // Byte 4 selects the aggregate for values 0 to 10; any other value leaves format at
            // its default.
            switch (data[4])
            {
                case 0:
                    {
                        definition.format=Values2.Alignment.Sum;
                        break;
                    }

                case 1:
                    {
                        definition.format=Values2.Alignment.Count;
                        break;
                    }

                case 2:
                    {
                        definition.format=Values2.Alignment.Average;
                        break;
                    }

                case 3:
                    {
                        definition.format=Values2.Alignment.Max;
                        break;
                    }

                case 4:
                    {
                        definition.format=Values2.Alignment.Min;
                        break;
                    }

                case 5:
                    {
                        definition.format=Values2.Alignment.Product;
                        break;
                    }

                case 6:
                    {
                        definition.format=Values2.Alignment.CountNumbers;
                        break;
                    }

                case 7:
                    {
                        definition.format=Values2.Alignment.StdDev;
                        break;
                    }

                case 8:
                    {
                        definition.format=Values2.Alignment.StdDevP;
                        break;
                    }

                case 9:
                    {
                        definition.format=Values2.Alignment.Var;
                        break;
                    }

                case 10:
                    {
                        definition.format=Values2.Alignment.VarP;
                        break;
                    }

            }

            // Alignment is byte 8, and width and height are the ints at 12 and 16. The int at 20,
            // truncated to short, is used both as the order and as the name index for the title. A
            // byte 24 equal to 1 means a base name string follows at offset 25.
            definition.alignment=(xo.Alignment)data[8];
            definition.width=System.BitConverter.ToInt32(data,12);
            definition.height=System.BitConverter.ToInt32(data,16);
            definition.order=(short)System.BitConverter.ToInt32(data,20);
            definition.title=runtimeBook.GetName(definition.order);
            int offset=25;
            if(data[24]==1)
            {
                definition.baseName=RecordSerializer.ReadPrefixedString(data,ref offset);
            }

            // When the document has a current item, a cell pointing at this header is added to its
            // children. The cell's index is the header count minus one, which is this header's
            // position.
            if(document.Item() != null)
            {
                Cell cell=new Cell(document.CurrentItem.ChildItems);
                document.CurrentItem.ChildItems.Add(cell);
                cell.Index(document.Headers().Count()-1);
                cell.rowItem=item;
            }
        }

        /// <summary>
        /// Builds the document's segment table as one int array per line, of width 4 plus the
        /// number of columns. Slots 0 to 3 hold the repeat count, line type, total value count and
        /// flag bits; slots from 4 hold one value per column. Records are scanned for type 297,
        /// which starts a line, or 300, which ends the table; others are skipped.
        /// </summary>
        private void ReadColumnSegments()
        {
            if(Config2.FeatureFlags.IsEnabled(3572))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            // The int at offset 0 is only the initial capacity of the list, not a count that the
            // loop checks.
            int capacity=System.BitConverter.ToInt32(data,0);
            System.Collections.ArrayList segments=null;
            int width=0;
            document.Segments=segments=new System.Collections.ArrayList(capacity);
            // With no columns read yet, width is 4 and lines have no value slots.
            width=4+document.Columns().Count();
            while (true)
            {
                while (true)
                {
                    recordType=reader.ReadCompactInt();
                    int code=recordType;
                    if(code==297)
                    {
                        break;
                    }
                    else if(code==300)
                    {
                        reader.Skip(1);
                        return;
                    }

                    length=reader.Read7BitEncodedInt();
                    reader.Skip(length);
                }

                int[] line=new int[width];
                int i;
                // Value slots start at 32767; only type-1 lines keep that value, because every
                // other type zeroes them below.
                for(i=4;i<width;i++)
                    line[i]=32767;
                // The line is added before it is filled, so the repeat lookup below finds it as
                // the last element.
                segments.Add(line);
                // Bit 0x1000 marks lines read while the current item is on the column axis.
                if(document.Item() != null&&document.Item().Kind==Axes2.AxisKind.Column)
                    line[3]|=0x00001000;
                data=loader.ReadLengthPrefixedBytes(reader);
                short repeated=System.BitConverter.ToInt16(data,0);
                short lineType=System.BitConverter.ToInt16(data,2);
                line[1]=lineType;
                // Type 13 adds 0x0A00, plus bit 0 when more than one item is flagged. Type 14
                // replaces all flags with 0x2000, dropping the 0x1000 bit. Type 1 adds 0x200.
                if(lineType==13)
                {
                    line[3]|=0x0A00;
                    if(document.Items().CountFlagged()>1)
                        line[3]|=0x00000001;
                }
                else if(lineType==14)
                {
                    line[3]=0x2000;
                }
                else if(lineType==1)
                {
                    line[3]|=0x00000200;
                }

                int j;
                if(lineType != 1)
                {
                    j=4;
                    for(;j<width;j++)
                        line[j]=0;
                }

                line[0]=repeated;
                System.Collections.ArrayList previousLines;
                int[] previous;
                int count,k;
                // A positive repeat count copies that many leading values from the previous line.
                // Because the new line is already last, the previous one is at count-2; with a
                // single line, count-1 is the line itself, so nothing changes. For example,
                // repeated 2 and a previous line with values 7, 8, 9 put 7 and 8 in slots 4 and 5,
                // and ReadSegmentValues continues at slot 6.
                if(repeated>0)
                {
                    previousLines=document.Segments;
                    count=previousLines.Count;
                    if(count>1)
                        previous=(int[])previousLines[count-2];
                    else
                        previous=(int[])previousLines[count-1];
                    // The loop stops at the shorter of the two arrays, so lines of different width
                    // do not overrun.
                    for(k=0;k<repeated&&4+k<line.Length&&4+k<previous.Length;k++)
                        line[4+k]=previous[4+k];
                }

                ReadSegmentValues(line,repeated);
            }

        }

        /// <summary>
        /// Fills a line's value slots from type 388 records until 389 or 298. Writing starts at
        /// slot 4 plus line[0], the repeat count, so copied leading values are kept. Each 4-byte
        /// int is counted even when its slot lies past the end and it is dropped.
        /// </summary>
        private void ReadSegmentValues(int[] line,int repeated)
        {
            if(Config2.FeatureFlags.IsEnabled(3576))
                return;
            int position=4;
            int added=0;
            int start=line[0];
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                    case 388:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        // Integer division ignores trailing bytes beyond a multiple of 4; eight
                        // bytes give two values.
                        int valueCount=data.Length/4;
                        int offset=0;
                        for(int i=0;i<valueCount;i++)
                        {
                            int target=position+start;
                            if(target>=4&&target<line.Length)
                                line[target]=System.BitConverter.ToInt32(data,offset);
                            offset+=4;
                            position++;
                            added++;
                        }

                        break;
                    }

                    // Type 389 stores the repeat count plus the number of values read as the
                    // line's total in slot 2; with repeat 2 and three values, line[2] is 5. Type
                    // 298 ends without setting slot 2, which keeps its earlier value.
                    case 389:
                    {
                        line[2]=added+start;
                        reader.Skip(1);
                        return;
                    }

                    case 298:
                    {
                        reader.Skip(1);
                        return;
                    }

                }
            }

        }

        /// <summary>
        /// Builds the document's link table exactly as ReadColumnSegments builds segments, except
        /// that width is 4 plus the row count, type 302 ends the table, bit 0x1000 marks the row
        /// axis, and extra flag bits come from the int at offset 8.
        /// </summary>
        private void ReadRowLinks()
        {
            if(Config2.FeatureFlags.IsEnabled(3580))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            int capacity=System.BitConverter.ToInt32(data,0);
            System.Collections.ArrayList links=null;
            int width=0;
            document.Links=links=new System.Collections.ArrayList(capacity);
            width=4+document.Rows().Count();
            while (true)
            {
                while (true)
                {
                    recordType=reader.ReadCompactInt();
                    int code=recordType;
                    if(code==297)
                    {
                        break;
                    }
                    else if(code==302)
                    {
                        reader.Skip(1);
                        return;
                    }

                    length=reader.Read7BitEncodedInt();
                    reader.Skip(length);
                }

                int[] line=new int[width];
                int i;
                for(i=4;i<width;i++)
                    line[i]=32767;
                links.Add(line);
                if(document.Item() != null&&document.Item().Kind==Axes2.AxisKind.Row)
                    line[3]|=0x00001000;
                data=loader.ReadLengthPrefixedBytes(reader);
                short repeated=System.BitConverter.ToInt16(data,0);
                short lineType=System.BitConverter.ToInt16(data,2);
                int extraBits=System.BitConverter.ToInt32(data,8);
                // The extra bits are shifted left one place and merged into slot 3, so extraBits 3
                // adds 0x6; type 14 below still replaces the whole slot with 0x2000.
                line[3]=extraBits<<1|line[3];
                line[1]=lineType;
                if(lineType==13)
                {
                    line[3]|=0x0A00;
                    if(document.Items().CountFlagged()>1)
                        line[3]|=0x00000001;
                }
                else if(lineType==14)
                {
                    line[3]=0x2000;
                }
                else if(lineType==1)
                {
                    line[3]|=0x00000200;
                }

                int j;
                if(lineType != 1)
                {
                    j=4;
                    for(;j<width;j++)
                        line[j]=0;
                }

                line[0]=repeated;
                System.Collections.ArrayList previousLines;
                int[] previous;
                int count,k;
                if(repeated>0)
                {
                    previousLines=document.Links;
                    count=previousLines.Count;
                    if(count>1)
                        previous=(int[])previousLines[count-2];
                    else
                        previous=(int[])previousLines[count-1];
                    for(k=0;k<repeated&&4+k<line.Length&&4+k<previous.Length;k++)
                        line[4+k]=previous[4+k];
                }

                ReadSegmentValues(line,repeated);
            }

        }

        /// <summary>
        /// Bits 1 to 5 of byte 0 set sorted, grouped, filtered, pinned and frozen, and bit 0 is not
        /// read. A text string at offset 2 is passed to document.SetText, the same setter the view
        /// record uses for its optional text.
        /// </summary>
        private void ReadDisplayFlags()
        {
            if(!Config2.FeatureFlags.IsEnabled(3584))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            byte flags=data[0];
            document.SetSorted(((flags&0x2)==0?false:true));
            document.SetGrouped(((flags&0x4)==0?false:true));
            document.SetFiltered(((flags&0x8)==0?false:true));
            document.SetPinned(((flags&0x10)==0?false:true));
            document.SetFrozen(((flags&0x20)==0?false:true));
            int offset=2;
            document.SetText(RecordSerializer.ReadPrefixedString(data,ref offset));
        }

        /// <summary>
        /// Creates a CellModel for the sheet and adds it to document.Tag, then decodes its fixed
        /// fields. It then reads nested type 161 ranges into model.formula until type 602, skipping
        /// other records, and finally skips one byte.
        /// </summary>
        private void ReadCellModel()
        {
            if(!Config2.FeatureFlags.IsEnabled(3588))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            CellModel model=new CellModel(sheet);
            document.Tag.Add(model);
            model.ordinal=System.BitConverter.ToInt32(data,0);
            model.offset=System.BitConverter.ToInt32(data,4);
            int styleCode=System.BitConverter.ToInt32(data,8);
            model.style=atu.Codec.ToCellStyle(styleCode);
            model.order=System.BitConverter.ToInt32(data,12);
            model.columnIndex=System.BitConverter.ToInt32(data,16);
            model.rowIndex=System.BitConverter.ToInt32(data,20);
            // Bits 0, 2 and 3 of byte 28 mark the tag, cached text and comment strings, which
            // follow from offset 30 in that order; bit 1 is not read.
            byte textBits=data[28];
            bool hasTag=((textBits&0x1)==0?false:true);
            bool hasText=((textBits&0x4)==0?false:true);
            bool hasComment=((textBits&0x8)==0?false:true);
            int offset=30;
            if(hasTag)
            {
                model.tag=RecordSerializer.ReadPrefixedString(data,ref offset);
            }

            if(hasText)
            {
                model.cachedText=RecordSerializer.ReadPrefixedString(data,ref offset);
            }

            if(hasComment)
            {
                model.comment=RecordSerializer.ReadPrefixedString(data,ref offset);
            }

            while (true)
            {
                recordType=reader.ReadCompactInt();
                int code=recordType;
                if(code==161)
                {
                    ReadRange(model.formula);
                    continue;
                }
                else if(code==602)
                {
                    break;
                }

                length=reader.Read7BitEncodedInt();
                reader.Skip(length);
            }

            // For each TopN filter in the formula, in list order, the item at model.ordinal is
            // assigned that filter's SortKey threshold as its custom spacing.
            for(int i=0;i<model.formula.GetCellList().Count;i++)
            {
                ColumnFilter filter=model.formula.GetCellList().Get(i);
                if(filter.GetKind()==Kinds.EntryKind.TopN)
                {
                    TreeItem target=document.Items().GetItem(model.ordinal);
                    target.CustomSpacing=((SortKey)filter.GetPayload()).GetThreshold();
                }
            }

            // Skips the byte after the 602 record that ended the loop.
            reader.Skip(1);
        }

        /// <summary>
        /// Only bit 0 of byte 4 is read, and it sets whether the item is expanded; no feature flag
        /// gates this reader.
        /// </summary>
        private void ReadExpansion(TreeItem item)
        {
            data=loader.ReadLengthPrefixedBytes(reader);
            item.Expanded((data[4]&0x1)==0?false:true);
        }

        /// <summary>
        /// HideDropdowns is true when bit 0x10 of byte 4 is clear, and bit 0x4 turns on field
        /// headers. Two strings follow from offset 9, the style name and then the table style, and
        /// must be read in that order.
        /// </summary>
        private void ReadExtendedView()
        {
            data=loader.ReadLengthPrefixedBytes(reader);
            document.HideDropdowns=((data[4]&0x10)!=0?false:true);
            document.SetShowFieldHeaders(((data[4]&0x4)==0?false:true));
            int offset=9;
            document.SetStyleName(RecordSerializer.ReadPrefixedString(data,ref offset));
            document.SetTableStyle(RecordSerializer.ReadPrefixedString(data,ref offset));
        }

        /// <summary>
        /// Skipped when feature 3592 is on. Otherwise it loads a stored selection when one is found
        /// for a configured string and the sheet index. It then sets the range address and reads
        /// type 163 filters until 162.
        /// </summary>
        private void ReadRange(Range2 range)
        {
            if(Config2.FeatureFlags.IsEnabled(3592))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            PokemonRecord selection=workbook.GetStore().GetRecords().Find(Config2.FeatureFlags.GetString(126000),sheet.SheetIndex());
            if(selection != null)
                range.LoadSelection(selection);
            int first=System.BitConverter.ToInt32(data,0);
            // Offset 4 is not read; the second and third address values come from offsets 8 and
            // 12.
            int second=System.BitConverter.ToInt32(data,8);
            int third=System.BitConverter.ToInt32(data,12);
            range.SetAddress(first,second,third);
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 163:
                    {
                        ReadFilter(range);
                        break;
                    }

                    case 162:
                    {
                        reader.Skip(1);
                        return;
                    }

                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                }

            }

        }

        /// <summary>
        /// Reads one column filter: the header block gives the column and two flags, then nested
        /// records decide the filter kind and payload. Each payload record builds a fresh
        /// ColumnFilter, and at type 164 only the last one built is added to the range, so a filter
        /// block with no payload record adds nothing.
        /// </summary>
        private void ReadFilter(Range2 range)
        {
            if(!Config2.FeatureFlags.IsEnabled(3596))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            // column, hidden and enabled are copied out before the loop because each payload
            // record replaces data; enabled is true when bit 1 of byte 4 is clear.
            int column=System.BitConverter.ToInt32(data,0);
            bool hidden=((data[4]&0x1)==1?true:false);
            bool enabled=(data[4]&0x2)==0;
            ColumnFilter filter=null;
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 168:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.Color);
                        CellStyleRule rule=new CellStyleRule(filter);
                        filter.SetPayload(rule);
                        // Color: byte 4 equal to 1 inverts the rule, and the int at offset 0 is
                        // the rule index.
                        rule.SetInverted(data[4]==1);
                        rule.SetRuleIndex(System.BitConverter.ToInt32(data,0));
                        break;
                    }

                    case 169:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.Icon);
                        ScopeSelector selector=new ScopeSelector(filter);
                        filter.SetPayload(selector);
                        // Icon: the scope code is at offset 0 and the count at offset 4.
                        int scopeCode=System.BitConverter.ToInt32(data,0);
                        int scopeCount=System.BitConverter.ToInt32(data,4);
                        selector.SetScope(atu.Codec.ToScope(scopeCode));
                        selector.SetCount(scopeCount);
                        break;
                    }

                    case 170:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.TopN);
                        // TopN: bits 0 to 2 of byte 0 give top, percent, and whether the double at
                        // offset 1 holds the count. Without that bit the count is 10; with it, the
                        // double is truncated, so 5.9 gives 5. The threshold at offset 9 is
                        // applied separately, and any exception from SetValue is swallowed, so the
                        // filter is still kept.
                        bool top=(data[0]&0x1)!=0;
                        bool percent=(data[0]&0x2)!=0;
                        bool hasCount=(data[0]&0x4)!=0;
                        double countValue=System.BitConverter.ToDouble(data,1);
                        double threshold=System.BitConverter.ToDouble(data,9);
                        int count=10;
                        if(hasCount)
                        {
                            count=(int)countValue;
                        }

                        SortKey key=new SortKey(top,percent,count);
                        filter.SetPayload(key);
                        try
                        {
                            key.SetValue(threshold);
                        }
                        catch
                        {
                        }

                        break;
                    }

                    case 171:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.Dynamic);
                        DateFilter dateFilter=new DateFilter();
                        filter.SetPayload(dateFilter);
                        // Dynamic: the operator code is at offset 0 and the first value is the
                        // double at offset 5. The double at offset 13 is applied only when byte 4
                        // is 1, and the second value is set before the first.
                        int operatorCode=System.BitConverter.ToInt32(data,0);
                        dateFilter.SetOperator(atu.Codec.ToDateOperator(operatorCode));
                        bool hasSecond=(data[4]==1?true:false);
                        double firstValue=System.BitConverter.ToDouble(data,5);
                        double secondValue=System.BitConverter.ToDouble(data,13);
                        if(hasSecond)
                        {
                            dateFilter.SetSecondValue(secondValue);
                        }

                        dateFilter.SetValue(firstValue);
                        break;
                    }

                    case 172:
                    {
                        // Custom and Values records read no block here; the nested reader consumes
                        // the block for this record and its child records.
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.Custom);
                        CriteriaList criteria=new CriteriaList();
                        filter.SetPayload(criteria);
                        ReadCriteria(criteria);
                        break;
                    }

                    case 165:
                    {
                        filter=new ColumnFilter(range.GetCellList(),column,hidden,enabled);
                        filter.SetKind(Kinds.EntryKind.Values);
                        ValueFilterList values=new ValueFilterList();
                        filter.SetPayload(values);
                        ReadValueFilter(values);
                        break;
                    }

                    case 164:
                    {
                        reader.Skip(1);
                        if(filter != null)
                            range.GetCellList().Add(filter);
                        return;
                    }

                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                }

            }
        }

        /// <summary>
        /// Byte 0 equal to 1 sets MatchAll. Each type 174 record adds a criterion whose operator
        /// comes from byte 1. Value type 6 means a string operand read at offset 10; any other type
        /// means a double at offset 2. Type 173 ends the list.
        /// </summary>
        private void ReadCriteria(CriteriaList criteria)
        {
            if(!Config2.FeatureFlags.IsEnabled(3600))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            bool matchAll=(data[0]==1?true:false);
            criteria.MatchAll = matchAll;
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 174:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        byte valueType=data[0];
                        byte operatorCode=data[1];
                        Criterion criterion=new Criterion();
                        criteria.AddCriterion(criterion);
                        criterion.Operation = atu.Codec.ToComparison(operatorCode);
                        if(valueType==6)
                        {
                            string text=RecordSerializer.ReadStringAt(data,10);
                            criterion.Operand = text;
                        }
                        else
                        {
                            criterion.Operand = System.BitConverter.ToDouble(data,2);
                        }

                        break;
                    }

                    case 173:
                    {
                        reader.Skip(1);
                        return;
                    }

                }

            }
        }

        /// <summary>
        /// Byte 0 equal to 1 turns on exclusion; other values leave it untouched. The label code is
        /// the int at offset 4. Nested type 175 adds a date spec, type 167 adds a text value,
        /// others are skipped, and 166 ends the list.
        /// </summary>
        private void ReadValueFilter(ValueFilterList list)
        {
            if(!Config2.FeatureFlags.IsEnabled(3604))
                return;
            data=loader.ReadLengthPrefixedBytes(reader);
            if((data[0]==1?true:false))
            {
                list.SetExclude(true);
            }

            int labelCode=System.BitConverter.ToInt32(data,4);
            list.label=atu.Codec.ToLabel(labelCode);
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 166:
                    {
                        reader.Skip(1);
                        return;
                    }

                    case 175:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        DateSpec spec=new DateSpec();
                        list.AddFilter(spec);
                        // Year, month, day, hour, minute and second are shorts at offsets 0 to 10.
                        // The precision code is the int at offset 20, and bytes 12 to 19 are not
                        // read.
                        spec.Year(System.BitConverter.ToInt16(data,0));
                        spec.Month(System.BitConverter.ToInt16(data,2));
                        spec.Day(System.BitConverter.ToInt16(data,4));
                        spec.Hour(System.BitConverter.ToInt16(data,6));
                        spec.Minute(System.BitConverter.ToInt16(data,8));
                        spec.Second(System.BitConverter.ToInt16(data,10));
                        spec.Precision(atu.Codec.ToDatePrecision(System.BitConverter.ToInt32(data,20)));
                        break;
                    }

                    case 167:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        string text=RecordSerializer.ReadStringAt(data,0);
                        list.AddText(text);
                        break;
                    }

                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                }

            }
        }

        /// <summary>
        /// Adds a SelectionItem to document.Cells, with mode from byte 0 and the selected index
        /// from the int at offset 2, then reads its options. Byte 1 is not read, and no feature
        /// flag gates this reader.
        /// </summary>
        private void ReadSelection()
        {
            data=loader.ReadLengthPrefixedBytes(reader);
            SelectionItem selection=new SelectionItem(document.Cells);
            document.Cells.Add(selection);
            selection.mode=data[0];
            selection.selectedIndex=System.BitConverter.ToInt32(data,2);
            ReadOptions(selection.items);
        }

        /// <summary>
        /// Fills the binding's current session: mode from the int at offset 0 and counter from the
        /// int at offset 8. It then appends a new CellOptions to the session and reads option
        /// records into it.
        /// </summary>
        private void ReadSession(abh.Binding3 binding)
        {
            data=loader.ReadLengthPrefixedBytes(reader);
            int index=binding.GetCurrentIndex();
            SessionHost session=binding.GetSession(index);
            session.mode=atu.Codec.ToSessionMode(System.BitConverter.ToInt32(data,0));
            session.counter=System.BitConverter.ToInt32(data,8);
            CellOptions options=new CellOptions();
            session.items.Add(options);
            ReadOptions(options);
        }

        /// <summary>
        /// Reads option records until type 248. Type 251 starts a new ControlState, type 382
        /// appends an int to the most recent state, and type 247 sets fields on the options object
        /// itself, so each 382 record belongs to whichever 251 came before it.
        /// </summary>
        private void ReadOptions(CellOptions options)
        {
            if(Config2.FeatureFlags.IsEnabled(3608))
                return;
            ControlState state=null;
            while (true)
            {
                recordType=reader.ReadCompactInt();
                switch (recordType)
                {
                    case 251:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        state=new ControlState();
                        options.Items.Add(state);
                        // The int at offset 0 is cast to ushort, keeping its low 16 bits:
                        // 0x00012345 becomes 0x2345.
                        state.SetStatusCode((ushort)System.BitConverter.ToInt32(data,0));
                        // Bit 0 sets Option14, and bits 1 to 12 set Option2 to Option13 in order;
                        // bit 0 of byte 10 is the status flag.
                        int optionBits=System.BitConverter.ToInt16(data,8);
                        state.Option14=(optionBits&0x1)!=0;
                        state.Option2=(optionBits&0x2)!=0;
                        state.Option3=(optionBits&0x4)!=0;
                        state.Option4=(optionBits&0x8)!=0;
                        state.Option5=(optionBits&0x10)!=0;
                        state.Option6=(optionBits&0x20)!=0;
                        state.Option7=(optionBits&0x40)!=0;
                        state.Option8=(optionBits&0x80)!=0;
                        state.Option9=(optionBits&0x100)!=0;
                        state.Option10=(optionBits&0x200)!=0;
                        state.Option11=(optionBits&0x400)!=0;
                        state.Option12=(optionBits&0x800)!=0;
                        state.Option13=(optionBits&0x1000)!=0;
                        state.SetStatusFlag((data[10]&0x1)!=0);
                        break;
                    }

                    case 382:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        if(state.Items==null)
                            state.Items=new System.Collections.ArrayList();
                        state.Items.Add(System.BitConverter.ToInt32(data,0));
                        break;
                    }

                    case 247:
                    {
                        data=loader.ReadLengthPrefixedBytes(reader);
                        options.Priority=data[0];
                        // The raw byte 4 goes to SetHighNibble, while the int at offset 4 supplies
                        // the masked bits: 0x100 to 0x800 go to SetBit9 to SetBit12, 0x1000 to
                        // SetBit14, 0x2000 to SetBit0, and 0x4000 to SetBit8.
                        int levelBits=System.BitConverter.ToInt32(data,4);
                        options.SetHighNibble(data[4]);
                        options.SetBit9((levelBits&0x100)!=0);
                        options.SetBit10((levelBits&0x200)!=0);
                        options.SetBit11((levelBits&0x400)!=0);
                        options.SetBit12((levelBits&0x800)!=0);
                        options.SetBit14((levelBits&0x1000)!=0);
                        options.SetBit0((levelBits&0x2000)!=0);
                        options.SetBit8((levelBits&0x4000)!=0);
                        options.SetLowBits((byte)(data[6]&0xf));
                        // Level takes the high nibble of byte 6 as its lower half and the low
                        // nibble of byte 7 as its upper half: bytes 0x3A and 0x05 give 3 + 0x50 =
                        // 0x53, or 83. The low nibble of byte 6 goes to SetLowBits.
                        options.Level=(byte)(((data[6]&0xf0)>>4)+((data[7]&0xf)<<4));
                        break;
                    }

                    case 248:
                    {
                        reader.Skip(1);
                        return;
                    }

                    default:
                    {
                        length=reader.Read7BitEncodedInt();
                        reader.Skip(length);
                        break;
                    }

                }
            }

        }
    }
}
