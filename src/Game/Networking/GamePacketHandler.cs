/*
 * Reads a run of binary records from a RecordReader into a new ProjectDocument, which is
 * registered on the target sheet's validation object. ProcessIncoming first has ReadView parse the
 * leading view record, then loops reading two-byte record codes and sending each known code to its
 * reader method. At the first unknown code it rewinds two bytes, so the caller reads that code
 * again. Each reader calls ReadRecord, which refills the shared payload field, then decodes fixed
 * byte offsets in it; some readers also check the codes that follow and rewind when a code is not
 * theirs. ReadView stores counts and dataItem in fields that later readers depend on, so it must
 * run first.
 */
namespace Game.Networking {
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using Runtime2;
	using ajs;
	using Anchoring;
	using App.Codes;
	using App.Control;
	using App.Data.Sheets;
	using App.Images;
	using App.Options3;
	using App.Records3;
	using App.Selection;
	using App.Spreadsheet4;
	using atl;
	using Axes2;
	using Archive2;
	using bty;
	using bsc = Values2;
	using Cells;
	using che;
	using Conversion;
	using Definitions;
	using Designer;
	using Folders;
	using Formatting2;
	using jf;
	using k;
	using lq;
	using Network.Text;
	using PacketSession;
	using Rows;
	using Sessions;
	using Spreadsheet;
	using Spreadsheet3;
	using Markup2;
	using zj;
	
	internal class GamePacketHandler {
		/// <summary>
		/// Supplies the bytes of every record and continuation; set in ProcessIncoming before any
		/// record is read.
		/// </summary>
		PacketHandler packetHandler;
		/// <summary>
		/// Two-byte scratch buffer reused by every ReadUInt16 call that reads a record code.
		/// </summary>
		byte[] codeBuffer;
		RecordReader reader;
		/// <summary>
		/// Code of the most recent record; ReadRawView writes it into a stored header and
		/// AppendContinuation passes it to the handler.
		/// </summary>
		ushort recordCode;
		/// <summary>
		/// Body of the current record, replaced by every ReadRecord and AppendContinuation call, so
		/// each value must be taken from it before the next read.
		/// </summary>
		byte[] payload;
		ushort payloadLength;
		ProjectDocument document;
		Workbook2 workbook;
		Sheet sheet;
		/// <summary>
		/// Shared item created by ReadView only when the view declares more than one data field,
		/// otherwise null; ReadFieldIndexes places it for negative indexes and ReadDataItem hangs
		/// one cell per data item on it.
		/// </summary>
		TreeItem dataItem;
		/// <summary>
		/// Line and field counts come from the view record at offsets 24 to 34 and size the arrays
		/// built later by ReadLineItems and ReadFieldIndexes.
		/// </summary>
		int rowLineCount;
		int columnLineCount;
		int rowFieldCount;
		int columnFieldCount;
		int pageFieldCount;
		int dataFieldCount;
		
		/// <summary>
		/// Only the code buffer is allocated here; every other field stays unset until
		/// ProcessIncoming runs.
		/// </summary>
		internal GamePacketHandler () {
			byte[] buffer = new byte[2];
			codeBuffer = buffer;
		}
		
		/// <summary>
		/// Fields are assigned before ReadView, because it uses workbook, sheet and packetHandler.
		/// The document is registered before any record is parsed, so it stays registered even when
		/// parsing stops early.
		/// </summary>
		internal void ProcessIncoming (Workbook2 book, Sheet targetSheet, PacketHandler handler, RecordReader recordReader) {
			sheet = targetSheet;
			workbook = book;
			reader = recordReader;
			packetHandler = handler;
			document = new ProjectDocument(targetSheet.EnsureValidation());
			// The ogu flag is set to true on every document this reader creates.
			document.ogu = true;
			targetSheet.EnsureValidation().Register(document);
			// A false result means ReadView loaded the cache through LoadSheetRecords. The rest of
			// this view is then stored as raw bytes instead of being parsed.
			if (!ReadView()) {
				// Restores the view record's code so that ReadRawView writes it as the header of
				// the first stored record, whose payload is still the view payload.
				recordCode = 0x00B0;
				ReadRawView();
				return;
			}
			// Only the first 0x00B4 record can go to the column collection, and only the first
			// 0x00B5 record fills Segments; later ones go to rows and Links.
			bool firstFieldIndexes = true;
			bool firstLineItems = true;
			bool reading = true;
			while (reading) {
				recordCode = recordReader.ReadUInt16(codeBuffer);
				switch (recordCode) {
					case 0x00B1:
						ReadField();
						break;
					case 0x00F1:
						ReadViewExtension();
						break;
					case 0x00B4:
						ReadFieldIndexes(firstFieldIndexes);
						firstFieldIndexes = false;
						break;
					case 0x00B5:
						ReadLineItems(firstLineItems);
						firstLineItems = false;
						break;
					case 0x00B6:
						ReadPageItems();
						break;
					case 0x00C5:
						ReadDataItem();
						break;
					case 0x0864:
						ReadAdditionalInfo();
						break;
					case 0x0810:
						ReadViewStyle();
						break;
					case 0x0802:
						ReadTag();
						break;
					// Any code without a reader ends the loop, including codes that a nested
					// reader rewound and left unread.
					default:
						reading = false;
						break;
				}
			}
			// Steps back over the code that ended the loop, so the caller finds the reader
			// positioned at that record.
			recordReader.SeekRelative(-2);
		}
		
		/// <summary>
		/// Called from ReadViewExtension for code 0x00FB. It expects this chain: a 240 record, then
		/// optionCount 242 records (each followed by a 245 value record when its count is
		/// non-zero), then a 244 record holding a differential format. Whenever an expected code is
		/// missing, the method rewinds two bytes and returns without adding the selection to
		/// document.Cells. That unread code then falls to ReadViewExtension's loop.
		/// </summary>
		private void ReadFormat () {
            ReadRecord();
            SelectionItem selection = new SelectionItem(document.Cells);
            // Only the low four bits of the first byte are kept as the mode, so 0x1B gives 11.
            selection.mode = (byte)(payload[0] & 15);
            ushort reserved = BitConverter.ToUInt16(payload, 2);
            recordCode = reader.ReadUInt16(codeBuffer);
            if (recordCode == 240)
            {
                ReadRecord();
                CellOptions options = new CellOptions();
                selection.items = options;
                options.Level = payload[0];
                options.Priority = payload[1];
                options.Flags = BitConverter.ToUInt16(payload, 2);
                int optionCount = BitConverter.ToUInt16(payload, 6);
                // The four extra option bytes are read only when GetBit8 is true and the record is
                // exactly 12 bytes long.
                if (options.GetBit8() && payload.Length == 12)
                {
                    options.Mode = payload[8];
                    options.Style = payload[9];
                    options.Weight = payload[10];
                    options.Pattern = payload[11];
                }
                int num = 0;
                while (num < optionCount)
                {
                    recordCode = reader.ReadUInt16(codeBuffer);
                    if (recordCode != 242)
                    {
                        reader.SeekRelative(-2);
                        return;
                    }
                    ReadRecord();
                    ControlState state = new ControlState();
                    options.Items.Add(state);
                    state.ExtendedBits = BitConverter.ToUInt16(payload, 0);
                    state.StatusCode = BitConverter.ToUInt16(payload, 2);
                    state.SetOptions(BitConverter.ToUInt16(payload, 4));
                    // A zero count means no 245 record follows for this state, so the next code
                    // read belongs to the next 242 record.
                    int valueCount = BitConverter.ToUInt16(payload, 6);
                    if (valueCount > 0)
                    {
                        recordCode = reader.ReadUInt16(codeBuffer);
                        if (recordCode != 245)
                        {
                            reader.SeekRelative(-2);
                            return;
                        }
                        ReadRecord();
                        int position = 0;
                        for (int i = 0; i < valueCount; i++)
                        {
                            // Stops at the end of the 245 record even when fewer values than
                            // declared are present. For example, a count of 4 with a 6-byte
                            // payload adds three values.
                            if (position >= payload.Length)
                            {
                                break;
                            }
                            state.Items.Add((int)BitConverter.ToUInt16(payload, position));
                            position += 2;
                        }
                    }
                    num++;
                }
                recordCode = reader.ReadUInt16(codeBuffer);
                // Only a 244 record completes the chain; its payload is read as one differential
                // format starting at offset 0.
                if (recordCode == 244)
                {
                    ReadRecord();
                    int offset = 0;
                    Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
                    // When payload is null the style is not applied, but the selection is still
                    // added.
                    if (payload != null)
                    {
                        ReadDifferentialFormat(payload, ref offset, style);
                        selection.SetSelected(style);
                    }
                    document.Cells.Add(selection);
                }
                else
                {
                    reader.SeekRelative(-2);
                }
            }
            else
            {
                reader.SeekRelative(-2);
            }
		}
		
		/// <summary>
		/// The block starts with a 32-bit change mask and a 16-bit options word, followed by
		/// optional sections in a fixed order. The sections are number format (bit 25), font (bit
		/// 26, 118 bytes), alignment (bit 27, 8 bytes), border (bit 28, 8 bytes), fill (bit 29, 4
		/// bytes) and protection (bit 30, 2 bytes). Each present section advances offset past its
		/// own bytes, so the next section is found only if this order is kept. Within a section, a
		/// property is applied only when its low bit in the mask is clear.
		/// </summary>
		private void ReadDifferentialFormat (byte[] data, ref int offset, Formatting3.CellStyle style) {
            uint changes = BitConverter.ToUInt32(data, offset);
            offset = offset + 4;
            ushort options = BitConverter.ToUInt16(data, offset);
            // The user-format flag is bit 0 of the first byte of the options word.
            bool userFormat = (data[offset] & 1) != 0;
            offset = offset + 2;
            // A zero mask consumes only the six header bytes and leaves the style untouched.
            if (changes == 0)
            {
                return;
            }
            if ((changes & 33554432) != 0)
            {
                if (!userFormat)
                {
                    // The built-in index sits in the second byte of the section. The text of the
                    // first workbook number format with the same Id is applied when non-empty, and
                    // the index itself is always stored.
                    int formatIndex = data[offset + 1];
                    TextPacket packet = null;
                    for (int i = 0; i < workbook.NumberFormats().Count; i++)
                    {
                        TextPacket candidate = (TextPacket)workbook.NumberFormats()[i];
                        if (candidate.Id() == formatIndex)
                        {
                            packet = candidate;
                            break;
                        }
                    }
                    if (packet != null && packet.Text() != null && packet.Text() != "")
                    {
                        style.SetNumberFormat(packet.Text());
                    }
                    style.SetNumberFormatIndex(formatIndex);
                    // Index 14 always ends with the literal text "TEMP", replacing any looked-up
                    // text.
                    if (style.NumberFormatIndex() == 14)
                    {
                        style.SetNumberFormat("TEMP");
                    }
                    offset = offset + 2;
                }
                else
                {
                    // This branch reads its lengths from the payload field and its text through
                    // ReadString, which also reads payload, so data must be the current payload,
                    // as it is when ReadFormat calls this method.
                    int num2 = BitConverter.ToInt16(payload, offset);
                    offset = offset + 2;
                    if (num2 > 0)
                    {
                        int num3 = BitConverter.ToInt16(payload, offset);
                        offset = offset + 2;
                        if (num3 > 0)
                        {
                            style.SetNumberFormat(ReadString(ref offset, num3));
                        }
                    }
                }
            }
            if ((changes & 67108864) != 0)
            {
                // The name is read through a separate position so that offset stays at the start
                // of the font section. Every later font value is read at a fixed distance from
                // that start, and the whole section always advances 118 bytes.
                int nameLength = data[offset];
                if (nameLength > 0)
                {
                    int position = offset + 1;
                    style.Properties().SetFontName(ReadString(ref position, nameLength));
                }
                // A zero in the words at +92, +96 and +100, or a clear bit at +88, marks the
                // matching font value as present. A non-zero word or set bit leaves that property
                // unchanged.
                bool scriptSet = BitConverter.ToInt32(data, offset + 92) == 0;
                bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
                bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
                bool italicSet = (data[offset + 88] & 2) == 0;
                bool strikeoutSet = (data[offset + 88] & 128) == 0;
                int height = BitConverter.ToInt32(data, offset + 64);
                // A height of -1 means no size. Otherwise the size is the height divided by 20
                // with integer division, so 220 gives 11 and 230 also gives 11.
                if (height != -1)
                {
                    style.Properties().SetFontSize((short)(height / 20));
                }
                if (italicSet)
                {
                    style.Properties().SetItalic((data[offset + 68] & 2) != 0);
                }
                if (weightSet)
                {
                    style.Properties().SetFontWeight(BitConverter.ToUInt16(data, offset + 72));
                }
                if (strikeoutSet)
                {
                    // Bit 7 of byte +68 is passed to SetDefaultWrap when the matching bit of byte
                    // +88 is clear.
                    style.Properties().SetDefaultWrap((data[offset + 68] & 128) != 0);
                }
                if (scriptSet)
                {
                    // Only values 1 and 2 set a script property; any other value leaves both
                    // unchanged.
                    switch (BitConverter.ToInt16(data, offset + 74))
                    {
                        case 1:
                            style.Properties().SetSuperscript(true);
                            break;
                        case 2:
                            style.Properties().SetSubscript(true);
                            break;
                    }
                }
                if (underlineSet)
                {
                    // Values other than the five listed leave the underline setting unchanged.
                    switch (data[offset + 76])
                    {
                        case 33:
                            style.Properties().SetNumberFormat(UnderlineStyle.SingleAccounting);
                            break;
                        case 34:
                            style.Properties().SetNumberFormat(UnderlineStyle.DoubleAccounting);
                            break;
                        case 0:
                            style.Properties().SetNumberFormat(UnderlineStyle.None);
                            break;
                        case 1:
                            style.Properties().SetNumberFormat(UnderlineStyle.Single);
                            break;
                        case 2:
                            style.Properties().SetNumberFormat(UnderlineStyle.Double);
                            break;
                    }
                }
                int colorIndex = BitConverter.ToInt32(data, offset + 80);
                // A palette code of -1 means no font color is applied.
                if (colorIndex != -1)
                {
                    style.Properties().SetColor(workbook.GetPalette().GetColorByCode(colorIndex));
                }
                offset = offset + 118;
            }
            if ((changes & 134217728) != 0)
            {
                if ((changes & 1) == 0)
                {
                    // Bits 0 to 2 of the first byte give the horizontal value. Bits 4 to 6,
                    // shifted down, go through the same converter with true as the second
                    // argument.
                    style.SetHorizontalAlignment(EnumConverter.ToAlignment(data[offset] & 7, false));
                }
                if ((changes & 2) == 0)
                {
                    style.SetTextAlignment(EnumConverter.ToAlignment((data[offset] & 112) >> 4, true));
                }
                if ((changes & 4) == 0)
                {
                    style.SetWrapText((data[offset] & 8) != 0);
                }
                if ((changes & 8) == 0)
                {
                    style.SetRotationAngle(data[offset + 1]);
                }
                if ((changes & 32) == 0)
                {
                    // A full indent byte at +4 of 255 means the low nibble of byte +2 is used
                    // instead. For example, byte +2 = 0x13 with byte +4 = 255 gives indent 3.
                    int shortIndent = data[offset + 2] & 15;
                    int indent = data[offset + 4];
                    if (indent != 255)
                    {
                        style.SetIndentLevel(indent);
                    }
                    else
                    {
                        style.SetIndentLevel(shortIndent);
                    }
                }
                if ((changes & 64) == 0)
                {
                    style.SetShrinkToFit((data[offset + 2] & 16) != 0);
                }
                if ((changes & 2147483648u) == 0)
                {
                    // Bits 6 and 7 of byte +2 select the reading order; the value 3 sets nothing.
                    switch ((data[offset + 2] & 192) >> 6)
                    {
                        case 0:
                            style.SetReadingOrder(AlignmentKind.Context);
                            break;
                        case 1:
                            style.SetReadingOrder(AlignmentKind.LeftToRight);
                            break;
                        case 2:
                            style.SetReadingOrder(AlignmentKind.RightToLeft);
                            break;
                    }
                }
                offset = offset + 8;
            }
            if ((changes & 268435456) != 0)
            {
                if ((options & 4) != 0)
                {
                    style.Borders().ujz = true;
                }
                // The 16-bit line-style word holds four nibbles: left, right, top and bottom. For
                // example, 0x2101 gives left 1, right 0, top 1 and bottom 2.
                ushort lineStyles = BitConverter.ToUInt16(data, offset);
                // The first color word holds the left color in bits 0 to 6 and the right color in
                // bits 7 to 13. Bits 14 and 15 are the diagonal-down and diagonal-up switches.
                uint colors = BitConverter.ToUInt16(data, offset + 2);
                int borderColor = 0;
                bool diagonalDown = false;
                bool diagonalUp = false;
                if ((changes & 1024) == 0)
                {
                    style.Borders().GetSlot(BorderEdge.Left).SetLineStyle((BorderLineStyle)(lineStyles & 15));
                    borderColor = (int)colors & 127;
                    style.Borders().GetSlot(BorderEdge.Left).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                }
                if ((changes & 2048) == 0)
                {
                    style.Borders().GetSlot(BorderEdge.Right).SetLineStyle((BorderLineStyle)((lineStyles & 240) >> 4));
                    borderColor = ((int)colors & 16256) >> 7;
                    style.Borders().GetSlot(BorderEdge.Right).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                }
                diagonalDown = (colors & 16384) != 0;
                diagonalUp = (colors & 32768) != 0;
                // The 32-bit word at +4 holds the top color in bits 0 to 6 and the bottom color in
                // bits 7 to 13. It also holds one diagonal color in bits 14 to 20 and one diagonal
                // line style in bits 21 to 24.
                colors = BitConverter.ToUInt32(data, offset + 4);
                if ((changes & 4096) == 0)
                {
                    style.Borders().GetSlot(BorderEdge.Top).SetLineStyle((BorderLineStyle)((lineStyles & 3840) >> 8));
                    borderColor = (int)colors & 127;
                    style.Borders().GetSlot(BorderEdge.Top).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                }
                if ((changes & 8192) == 0)
                {
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle((BorderLineStyle)((lineStyles & 61440) >> 12));
                    borderColor = ((int)colors & 16256) >> 7;
                    style.Borders().GetSlot(BorderEdge.Bottom).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                }
                // Both diagonals share the same style and color bits. Each diagonal is set only
                // when its mask bit is clear and its switch bit from the first color word is set.
                if ((changes & 16384) == 0)
                {
                    if (diagonalDown)
                    {
                        style.Borders().GetSlot(BorderEdge.DiagonalDown).SetLineStyle((BorderLineStyle)((colors & 31457280) >> 21));
                        borderColor = ((int)colors & 2080768) >> 14;
                        style.Borders().GetSlot(BorderEdge.DiagonalDown).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                    }
                }
                if ((changes & 32768) == 0)
                {
                    if (diagonalUp)
                    {
                        style.Borders().GetSlot(BorderEdge.DiagonalUp).SetLineStyle((BorderLineStyle)((colors & 31457280) >> 21));
                        borderColor = ((int)colors & 2080768) >> 14;
                        style.Borders().GetSlot(BorderEdge.DiagonalUp).SetColor(workbook.GetPalette().GetColorByCode(borderColor));
                    }
                }
                offset = offset + 8;
            }
            if ((changes & 536870912) != 0)
            {
                if ((changes & 65536) == 0)
                {
                    // The fill pattern is the top six bits of the second byte, so 0x04 gives
                    // pattern 1.
                    style.SetFillPattern((BorderStyle2)(data[offset + 1] >> 2));
                }
                int fillColor = 0;
                if ((changes & 131072) == 0)
                {
                    // The background uses bits 0 to 6 of the 16-bit word at +2 and the foreground
                    // uses bits 7 to 13, each looked up as a palette code.
                    fillColor = data[offset + 2] & 127;
                    style.SetBackgroundColor(workbook.GetPalette().GetColorByCode(fillColor));
                }
                if ((changes & 262144) == 0)
                {
                    fillColor = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                    style.SetForegroundColor(workbook.GetPalette().GetColorByCode(fillColor));
                }
                offset = offset + 4;
            }
            if ((changes & 1073741824) != 0)
            {
                // In the protection section, bit 0 of the first byte is locked and bit 1 is
                // hidden; each is applied only when its mask bit is clear.
                if ((changes & 256) == 0)
                {
                    style.SetLocked((data[offset] & 1) != 0);
                }
                if ((changes & 512) == 0)
                {
                    style.SetHidden((data[offset] & 2) != 0);
                }
                offset = offset + 2;
            }
		}
		
		/// <summary>
		/// Handles code 0x0864. Every such record first has its bytes from offset 4 onward added to
		/// document.Styles, so the record's tail is kept even when none of the branches below
		/// decode it. Bytes 4 and 5 then select what is decoded.
		/// </summary>
		private void ReadAdditionalInfo () {
            ReadRecord();
            byte[] numArray1 = new byte[payload.Length - 4];
            Array.Copy(payload, 4, numArray1, 0, numArray1.Length);
            document.Styles.AddBytes(numArray1);
            // Byte 4 = 23 with byte 5 = 0 names an item; if the next record is also 0x0864 with
            // byte 5 = 25, its byte 6 sets that item's flags.
            if (payload[4] != 0)
            {
                if (payload[4] == 23)
                {
                    TreeItem item = null;
                    // Any non-zero byte 5 here ends processing after the bytes have been stored,
                    // without looking at the next record.
                    if (payload[5] != 0)
                    {
                        return;
                    }
                    // The name length is at offset 12, and the name starts at 14 with ReadString's
                    // flag byte; a length of zero leaves item null.
                    int num = 12;
                    int num1 = BitConverter.ToInt16(payload, 12);
                    string str = null;
                    if (num1 > 0)
                    {
                        num += 2;
                        str = ReadString(ref num, num1);
                        item = document.Items().FindByName(str);
                    }
                    // The following record is consumed only when its code is 2148, the same code
                    // as this record; otherwise the reader is rewound for ProcessIncoming.
                    recordCode = reader.ReadUInt16(codeBuffer);
                    if (recordCode != 2148)
                    {
                        reader.SeekRelative(-2);
                    }
                    else
                    {
                        ReadRecord();
                        numArray1 = new byte[payload.Length - 4];
                        Array.Copy(payload, 4, numArray1, 0, numArray1.Length);
                        document.Styles.AddBytes(numArray1);
                        if (payload[5] == 25 && item != null)
                        {
                            // Hovered is the inverse of bit 5 of byte 6, while Refreshing follows
                            // bit 3 directly.
                            if ((payload[6] & 32) != 0)
                            {
                                item.Hovered(false);
                            }
                            else
                            {
                                item.Hovered(true);
                            }
                            if ((payload[6] & 8) != 0)
                            {
                                item.Refreshing(true);
                            }
                            else
                            {
                                item.Refreshing(false);
                            }
                        }
                    }
                }
                else if (payload[4] == 29)
                {
                    // Byte 5 = 56 selects document.oif by the 32-bit index at offset 6. A later 60
                    // record changes spacing only if such a selection happened first.
                    if (payload[5] == 56)
                    {
                        document.oif = document.Items().GetAt(BitConverter.ToInt32(payload, 6));
                    }
                    else if (payload[5] == 60)
                    {
                        double spacing = BitConverter.ToDouble(payload, 26);
                        if (document.oif != null)
                        {
                            // The double at offset 26 is truncated toward zero, so 2.9 stores 2.
                            document.oif.CustomSpacing = (int)spacing;
                        }
                    }
                }
            }
            else if (payload[5] != 30)
            {
                // Byte 5 = 2 sets the field-list flag to true when bit 2 of byte 7 is clear and to
                // false when it is set.
                if (payload[5] == 2)
                {
                    if ((payload[7] & 4) == 0)
                    {
                        document.SetFieldList(true);
                    }
                    else
                    {
                        document.SetFieldList(false);
                    }
                }
            }
            else
            {
                // Byte 5 = 30 carries UTF-16 text whose character count is at offset 14; the text
                // starts at 16 with no flag byte. A zero or negative count sets no text.
                int num2 = 14;
                int num3 = BitConverter.ToInt16(payload, 14);
                if (num3 <= 0)
                {
                    return;
                }
                num2 += 2;
                document.SetText(ReadUnicodeString(ref num2, num3));
            }
		}
		
		/// <summary>
		/// Handles code 0x0802 and replaces document.Tracker with a new image. The image takes 14
		/// header bytes from offset 2, a length at 16, a flagged string from 18, and a 16-bit value
		/// right after the string. For example, a 5-character narrow string ends at 24, so ajde
		/// comes from bytes 24 and 25.
		/// </summary>
		private void ReadTag () {
            ReadRecord();
            IconImage image = new IconImage();
            document.Tracker = image;
            image.Header = new byte[14];
            Array.Copy(payload, 2, image.Header, 0, 14);
            int num = 16;
            int num1 = BitConverter.ToInt16(payload, 16);
            num = 16 + 2;
            image.Path = ReadString(ref num, num1);
            image.ajde = BitConverter.ToUInt16(payload, num);
		}
		
		/// <summary>
		/// Handles code 0x0810. It reads 32-bit flags at offset 8, maps the 16-bit code at 12
		/// through CodeMapper before applying it, and reads a label from offset 16 only when the
		/// length at 14 is positive.
		/// </summary>
		private void ReadViewStyle () {
            ReadRecord();
            Styles2.CellStyle properties = document.Properties;
            properties.flags = BitConverter.ToInt32(payload, 8);
            properties.ApplyState(CodeMapper.MapCode(BitConverter.ToUInt16(payload, 12)));
            int num = BitConverter.ToInt16(payload, 14);
            if (num > 0)
            {
                int num1 = 16;
                properties.label = ReadString(ref num1, num);
            }
        }
		
		/// <summary>
		/// Each line holds 4 plus the axis's field count of signed 16-bit values. The row axis uses
		/// the row counts and stores a fresh list in Segments; the other axis uses the column
		/// counts and stores it in Links.
		/// </summary>
		private void ReadLineItems (bool rowAxis) {
            ReadRecord();
            int num = 0;
            ArrayList lines = null;
            int fieldCount;
            if (rowAxis)
            {
                num = rowLineCount;
                ArrayList arrayLists1 = new ArrayList(num);
                lines = arrayLists1;
                document.Segments = arrayLists1;
                fieldCount = rowFieldCount;
            }
            else
            {
                num = columnLineCount;
                ArrayList arrayLists2 = new ArrayList(num);
                lines = arrayLists2;
                document.Links = arrayLists2;
                fieldCount = columnFieldCount;
            }
            int position = 0;
            int num1 = 4 + fieldCount;
            int[] numArray = null;
            int num2 = 0;

            while (num2 < num)
            {
                if (position + num1 * 2 > payload.Length)
                {
                    numArray = new int[num1];
                    lines.Add(numArray);
                    int num3 = 0;

                    while (position < payload.Length)
                    {
                        int num4 = num3;
                        num3 = num4 + 1;
                        numArray[num4] = BitConverter.ToInt16(payload, position);
                        position += 2;
                    }
                    recordCode = reader.ReadUInt16(codeBuffer);
                    // Without a continuation the reader is rewound and the method returns, leaving
                    // the split line partly zero and any remaining lines unread.
                    if (recordCode != 60)
                    {
                        reader.SeekRelative(-2);
                        return;
                    }
                    ReadRecord();
                    position = 0;
                    while (num3 < num1)
                    {
                        numArray[num3] = BitConverter.ToInt16(payload, position);
                        position += 2;
                        num3++;
                    }
                }
                else
                {
                    numArray = new int[num1];
                    lines.Add(numArray);
                    for (int j = 0; j < numArray.Length; j++)
                    {
                        numArray[j] = BitConverter.ToInt16(payload, position);
                        position += 2;
                    }
                }
                num2++;
            }
		}
		
		/// <summary>
		/// Stores the view instead of parsing it. The first element of document.PreviewData is the
		/// view payload preceded by its two-byte code and two-byte length in BitConverter byte
		/// order. Every later record up to code 10, 0x00B0 or 0x023E is stored as a bare payload,
		/// with continuations merged. The stopping code is rewound in each case so the caller reads
		/// it next.
		/// </summary>
		private void ReadRawView () {
            byte[] numArray = new byte[payload.Length + 4];
            Array.Copy(BitConverter.GetBytes(recordCode), 0, numArray, 0, 2);
            Array.Copy(BitConverter.GetBytes((short)payload.Length), 0, numArray, 2, 2);
            Array.Copy(payload, 0, numArray, 4, payload.Length);
            ArrayList arrayLists = new ArrayList();
            arrayLists.Add(numArray);
            document.PreviewData = arrayLists;
            while ((recordCode = reader.ReadUInt16(codeBuffer)) != 10)
            {
                switch (recordCode)
                {
                    case 0x00B0:
                    case 0x023E:
                    {
                        reader.SeekRelative(-2);
                        return;
                    }
                    default:
                    {
                        AppendContinuation();
                        arrayLists.Add(payload);
                        break;
                    }
                }
            }
            reader.SeekRelative(-2);
        }
		
		/// <summary>
		/// Reads the view record that ProcessIncoming starts with. When the workbook has caches,
		/// the entry at the cache index from offset 14 has its Index incremented. A kind other than
		/// Worksheet or Consolidation loads sheet records, drops the cache stream, and makes the
		/// method return false. The header fields, counts, strings and dataItem are still read
		/// before that return.
		/// </summary>
		private bool ReadView () {
            ReadRecord();
            bool flag = false;
            int cacheIndex = BitConverter.ToUInt16(payload, 14);
            if (workbook.GetPivotCaches().Count > 0)
            {
                DataTable2 table = workbook.GetPivotCaches().GetEntry(cacheIndex);
                table.Index++;
                BitDepth kind = table.Kind;
                if (kind != BitDepth.Worksheet && kind != BitDepth.Consolidation)
                {
                    (new SpreadsheetReader()).LoadSheetRecords(table, sheet, packetHandler);
                    RemoveCacheStream(table);
                    flag = true;
                }
                else
                {
                    (new SpreadsheetReader()).LoadChartRecords(table, sheet, packetHandler);
                    document.Model = table;
                    document.Model.Phase = cacheIndex;
                }
            }
            // Offsets 0 and 2 are 16-bit values, while 4 and 6 are single bytes; bytes 5 and 7 are
            // not read.
            document.OriginX = BitConverter.ToUInt16(payload, 0);
            document.EndX = BitConverter.ToUInt16(payload, 2);
            document.OriginY = payload[4];
            document.EndY = payload[6];
            document.ogq = BitConverter.ToUInt16(payload, 8);
            document.BaseIndex = BitConverter.ToUInt16(payload, 10);
            document.ogs = payload[12];
            rowFieldCount = BitConverter.ToUInt16(payload, 24);
            columnFieldCount = BitConverter.ToUInt16(payload, 26);
            pageFieldCount = BitConverter.ToUInt16(payload, 28);
            dataFieldCount = BitConverter.ToUInt16(payload, 30);
            rowLineCount = BitConverter.ToUInt16(payload, 32);
            columnLineCount = BitConverter.ToUInt16(payload, 34);
            document.Tables.Flags = BitConverter.ToUInt16(payload, 36);
            document.Tables.AutoFormatIndex = BitConverter.ToInt16(payload, 38);
            ushort ushort1 = BitConverter.ToUInt16(payload, 40);
            ushort ushort2 = BitConverter.ToUInt16(payload, 42);
            // Two names follow at offset 44, with lengths taken from offsets 40 and 42. Each name
            // is preceded by a flag byte, so the second name starts right after the first.
            int num1 = 44;
            if (payload[44] == 0)
            {
                // A zero flag means one byte per character. Each byte is placed in the low half of
                // a UTF-16 pair, so bytes 61 62 63 become 61 00 62 00 63 00.
                byte[] numArray = new byte[2 * ushort1];
                for (int i = 0; i < ushort1; i++)
                {
                    numArray[2 * i] = payload[(num1 + 1) + i];
                }
                document.Tables.oqp = Encoding.Unicode.GetString(numArray, 0, numArray.Length);
                num1 += ushort1 + 1;
            }
            else
            {
                document.Tables.oqp = Encoding.Unicode.GetString(payload, num1 + 1, ushort1 * 2);
                num1 += (ushort1 * 2) + 1;
            }
            if (payload[num1] != 0)
            {
                document.Tables.oqq = Encoding.Unicode.GetString(payload, num1 + 1, ushort2 * 2);
                num1 += (ushort2 * 2) + 1;
            }
            else
            {
                // Unlike the first name, a narrow second name is decoded as ASCII.
                document.Tables.oqq = Encoding.ASCII.GetString(payload, num1 + 1, ushort2);
                num1 += ushort2 + 1;
            }
            if (dataFieldCount > 1)
            {
                // The shared data item gets index -2 and points its org at itself; it becomes the
                // document's current item.
                dataItem = new TreeItem();
                dataItem.Index = -2;
                dataItem.Container = document;
                dataItem.Host = document.Items();
                dataItem.org = dataItem;
                document.CurrentItem = dataItem;
            }
            if (flag)
            {
                return false;
            }
            return true;
        }
		
        /// <summary>
        /// Looks up a fixed folder name in the root of the handler's compound file and, when
        /// present, removes the stream named after the table's Row formatted by FormatIntWide.
        /// Nothing happens when the folder or stream is absent.
        /// </summary>
        private void RemoveCacheStream (DataTable2 table) {
            CompoundFile2 file = packetHandler.ainu;
            Folder folder = file.Root.GetFolder("__np_etaps__");
            if (folder != null)
            {
                string str = InvariantFormat.FormatIntWide(table.Row);
                MemoryStream memoryStream = folder.GetStream(str);
                if (memoryStream != null)
                {
                    folder.Remove(str);
                }
            }
		}
		
		/// <summary>
		/// Reads from the payload field, not from a passed array. A non-zero flag byte at offset
		/// means length UTF-16 characters; a zero flag means length ASCII bytes. Offset moves past
		/// the flag and the text, so offset 14 with length 4 and flag 1 reads bytes 15 to 22 and
		/// ends at 23.
		/// </summary>
		[FlagAttribute(true)]
		private string ReadString (ref int offset, int length) {
			string text = null;
			if (payload[offset] != 0)
			{
				text = Encoding.Unicode.GetString(payload, offset + 1, length * 2);
				offset = offset + (length * 2) + 1;
			}
			else
			{
				text = Encoding.ASCII.GetString(payload, offset + 1, length);
				offset = offset + (length + 1);
			}
			return text;
		}
		
		/// <summary>
		/// Has no flag byte and always decodes UTF-16, so offset 16 with length 3 reads bytes 16 to
		/// 21 and ends at 22.
		/// </summary>
		[FlagAttribute(true)]
		private string ReadUnicodeString (ref int offset, int length) {
			string text = null;
			text = Encoding.Unicode.GetString(payload, offset, length * 2);
			offset = offset + (length * 2);
			return text;
		}
		
		/// <summary>
		/// Handles code 0x00F1. Six string lengths sit at offsets 2, 4, 6, 18, 20 and 22, and -1
		/// marks a string as absent. Present strings lie back to back from offset 24 in this order,
		/// so reading them in any other order would misplace them.
		/// </summary>
		private void ReadViewExtension () {
            ReadRecord();
            SheetState state = document.Attributes;
            state.Index = BitConverter.ToInt16(payload, 0);
            short titleLength = BitConverter.ToInt16(payload, 2);
            short authorLength = BitConverter.ToInt16(payload, 4);
            short thirdLength = BitConverter.ToInt16(payload, 6);
            state.Kind = BitConverter.ToInt16(payload, 8);
            state.Options = BitConverter.ToUInt16(payload, 14);
            state.Flags = BitConverter.ToUInt16(payload, 16);
            short captionLength = BitConverter.ToInt16(payload, 18);
            short fifthLength = BitConverter.ToInt16(payload, 20);
            short suffixLength = BitConverter.ToInt16(payload, 22);
            int num9 = 24;
            if (titleLength != -1)
            {
                state.Title = ReadString(ref num9, titleLength);
            }
            if (authorLength != -1)
            {
                state.Author = ReadString(ref num9, authorLength);
            }
            if (thirdLength != -1)
            {
                state.ajco = ReadString(ref num9, thirdLength);
            }
            if (captionLength != -1)
            {
                state.Caption = ReadString(ref num9, captionLength);
            }
            if (fifthLength != -1)
            {
                state.ajct = ReadString(ref num9, fifthLength);
            }
            if (suffixLength != -1)
            {
                state.Suffix = ReadString(ref num9, suffixLength);
            }
            // Records after the extension are collected only when Index plus Kind is non-zero;
            // otherwise Blocks is left as it was and the next code stays for ProcessIncoming.
            if (state.Index + state.Kind != 0)
            {
                ArrayList blocks = new ArrayList();
                state.Blocks = blocks;
                bool reading = true;
                while (reading)
                {
                    recordCode = reader.ReadUInt16(codeBuffer);
                    switch (recordCode)
                    {
                        // Code 0x00FB is parsed by ReadFormat. A code it rewinds is read again
                        // here and, unless it stops the loop, is stored as a block.
                        case 0x00FB:
                            ReadFormat();
                            break;
                        case 0x000A:
                        case 0x00B0:
                        case 0x023E:
                        case 0x0802:
                            reading = false;
                            break;
                        // Other records are merged with their continuations, and their payloads
                        // are kept in order in Blocks.
                        default:
                            AppendContinuation();
                            blocks.Add(payload);
                            break;
                    }
                }
                reader.SeekRelative(-2);
            }
        }
		
		/// <summary>
		/// Adds document items by the signed 16-bit indexes in the record. The first record goes to
		/// Columns when rowFieldCount is non-zero and to Rows otherwise; every later record goes to
		/// Rows.
		/// </summary>
		private void ReadFieldIndexes (bool first) {
            ReadRecord();
            RowCollection collection = null;
            if (first)
            {
                if (rowFieldCount != 0)
                {
                    collection = document.Columns();
                }
                else
                {
                    collection = document.Rows();
                }
            }
            else
            {
                collection = document.Rows();
            }
            int position = 0;
            while (position < payload.Length)
            {
                int num = BitConverter.ToInt16(payload, position);
                if (num >= 0)
                {
                    collection.AddRaw(document.Items().GetAt(num));
                }
                else
                {
                    collection.AddRaw(dataItem);
                    dataItem.Kind = collection.placement;
                }
                position += 2;
            }
		}
		
		/// <summary>
		/// Each 6-byte entry holds an item index, a priority, and a value passed to vgp on the
		/// sheet's links. A 12-byte record therefore handles entries at offsets 0 and 6. Each item
		/// is added to Footers and gets a fresh CellAnchor.
		/// </summary>
		private void ReadPageItems () {
            ReadRecord();
            for (int i = 0; i < payload.Length; i += 6)
            {
                TreeItem item = document.Items().GetAt(BitConverter.ToUInt16(payload, i));
                document.Footers().AddRaw(item);
                item.Extra = new CellAnchor(item);
                item.Extra.priority = BitConverter.ToInt16(payload, i + 2);
                int num = BitConverter.ToUInt16(payload, i + 4);
                sheet.EnsureLinks().vgp(num);
            }
		}
		
		/// <summary>
		/// Handles code 0x00C5 by appending a new item to Headers. The item's id is the count
		/// before adding, so successive records get 0, 1, 2 and so on. Its org is the document item
		/// at the index in bytes 0 and 1.
		/// </summary>
		private void ReadDataItem () {
            ReadRecord();
            RowCollection headers = document.Headers();
            TreeItem item = new TreeItem();
            item.Host = headers;
            item.ItemId(headers.Count());
            headers.AddRaw(item);
            int fieldIndex = BitConverter.ToUInt16(payload, 0);
            item.org = document.Items().GetAt(fieldIndex);
            FieldDefinition definition = new FieldDefinition();
            item.Display = definition;
            definition.item = item;
            // Byte 2 values 0 to 10 choose the aggregation; any other value leaves format at its
            // default.
            switch (payload[2])
            {
                case 0:
                {
                    definition.format = bsc.Alignment.Sum;
                    break;
                }
                case 1:
                {
                    definition.format = bsc.Alignment.Count;
                    break;
                }
                case 2:
                {
                    definition.format = bsc.Alignment.Average;
                    break;
                }
                case 3:
                {
                    definition.format = bsc.Alignment.Max;
                    break;
                }
                case 4:
                {
                    definition.format = bsc.Alignment.Min;
                    break;
                }
                case 5:
                {
                    definition.format = bsc.Alignment.Product;
                    break;
                }
                case 6:
                {
                    definition.format = bsc.Alignment.CountNumbers;
                    break;
                }
                case 7:
                {
                    definition.format = bsc.Alignment.StdDev;
                    break;
                }
                case 8:
                {
                    definition.format = bsc.Alignment.StdDevP;
                    break;
                }
                case 9:
                {
                    definition.format = bsc.Alignment.Var;
                    break;
                }
                case 10:
                {
                    definition.format = bsc.Alignment.VarP;
                    break;
                }
            }
            definition.alignment = (xo.Alignment)payload[4];
            definition.width = BitConverter.ToInt16(payload, 6);
            definition.height = BitConverter.ToInt16(payload, 8);
            definition.order = BitConverter.ToInt16(payload, 10);
            // The title is looked up by order, the signed 16-bit value at offset 10.
            definition.title = workbook.GetName(definition.order);
            ushort ushort1 = BitConverter.ToUInt16(payload, 12);
            // A length of 0xFFFF means no base name; otherwise byte 14 is the flag and the text
            // starts at 15.
            if (ushort1 != ushort.MaxValue)
            {
                if (payload[14] != 0)
                {
                    definition.baseName = Encoding.Unicode.GetString(payload, 15, ushort1 * 2);
                }
                else
                {
                    definition.baseName = Encoding.ASCII.GetString(payload, 15, ushort1);
                }
            }
            // When the shared data item exists, it gets one cell per data item, indexed by that
            // item's id.
            if (dataItem != null)
            {
                Cell cell = new Cell(dataItem.ChildItems);
                dataItem.ChildItems.AddCell(cell);
                cell.Index(item.ItemId());
                cell.rowItem = item;
            }
        }
		
		/// <summary>
		/// Handles code 0x00B1. The field is added to Items before its record is read, and its
		/// Index is the count before adding. When Model.Headers has an entry at that position, that
		/// entry becomes the field's Source.
		/// </summary>
		private void ReadField () {
            TreeItem field = new TreeItem(document.Items());
            field.Container = document;
            field.Index = document.Items().Count();
            if (document.Model != null)
            {
                if (document.Model.Headers != null && field.Index < document.Model.Headers.Count)
                {
                    field.Source = (CellData)document.Model.Headers[document.Items().Count()];
                }
            }
            document.Items().AddRaw(field);
            ReadRecord();
            ushort ushort0 = BitConverter.ToUInt16(payload, 2);
            // Bit 3 of byte 0 marks the field locked. Kind comes from the lowest of bits 0 to 3
            // that is set, so 0x0A gives Column, and no set bit leaves Kind unchanged.
            field.IsLocked((payload[0] & 8) != 0);
            int num = payload[0] & 15;
            if ((num & 1) != 0)
            {
                field.Kind = AxisKind.Row;
            }
            else if ((num & 2) != 0)
            {
                field.Kind = AxisKind.Column;
            }
            else if ((num & 4) != 0)
            {
                field.Kind = AxisKind.Page;
            }
            else if ((num & 8) != 0)
            {
                field.Kind = AxisKind.Data;
            }
            field.BasicFlags.ajce = BitConverter.ToUInt16(payload, 4);
            int num1 = BitConverter.ToUInt16(payload, 6);
            ushort ushort1 = BitConverter.ToUInt16(payload, 8);
            // A name length of 0xFFFF means no name; otherwise byte 10 is the flag and the text
            // starts at 11.
            if (ushort1 != ushort.MaxValue)
            {
                if (payload[10] != 0)
                {
                    field.BasicFlags.ajcf = Encoding.Unicode.GetString(payload, 11, ushort1 * 2);
                }
                else
                {
                    field.BasicFlags.ajcf = Encoding.ASCII.GetString(payload, 11, ushort1);
                }
            }
            int num2 = 0;

            // The count at offset 6 is how many code-178 item records follow. Only those whose
            // first byte is 0 become cells, and a different code rewinds and ends the loop early.
            while (num2 < num1)
            {
                recordCode = reader.ReadUInt16(codeBuffer);
                if (recordCode != 178)
                {
                    reader.SeekRelative(-2);
                    break;
                }
                ReadRecord();
                if (payload[0] == 0)
                {
                    Cell cell = new Cell(field.Children());
                    field.Children().AddCell(cell);
                    cell.flags = BitConverter.ToUInt16(payload, 2);
                    cell.Index(BitConverter.ToUInt16(payload, 4));
                    ushort0 = BitConverter.ToUInt16(payload, 6);
                    // An item text length of 0xFFFF means no cached text; otherwise byte 8 is the
                    // flag and the text starts at 9.
                    if (ushort0 != ushort.MaxValue)
                    {
                        if (payload[8] != 0)
                        {
                            cell.cachedText = Encoding.Unicode.GetString(payload, 9, ushort0 * 2);
                        }
                        else
                        {
                            cell.cachedText = Encoding.ASCII.GetString(payload, 9, ushort0);
                        }
                    }
                }
                num2++;
            }
            recordCode = reader.ReadUInt16(codeBuffer);
            // An optional code-256 record fills the extended settings, and its text is looked up
            // by the value at offset 8.
            if (recordCode == 256)
            {
                ReadRecord();
                Styling4.CellStyle extended = field.ExtendedFlags;
                extended.flags = BitConverter.ToUInt16(payload, 0);
                extended.alignment = payload[2];
                extended.fontSize = payload[3];
                extended.rowIndex = BitConverter.ToInt16(payload, 4);
                extended.columnIndex = BitConverter.ToInt16(payload, 6);
                extended.indent = BitConverter.ToInt16(payload, 8);
                extended.text = workbook.GetName(extended.indent);
                // The formula's length is at offset 10, and -1 means none. The flag is at byte 20
                // and the text at 21, with the length clamped to the bytes present. For example, a
                // 25-byte record with a wide text of declared length 10 yields 2 characters. A
                // record of 21 bytes or fewer takes the narrow path and gives an empty formula.
                if (payload.Length > 10)
                {
                    short num3 = BitConverter.ToInt16(payload, 10);
                    if (num3 != -1)
                    {
                        int available = Math.Max(0, payload.Length - 21);
                        if (payload.Length > 21 && payload[20] != 0)
                        {
                            extended.formula = Encoding.Unicode.GetString(payload, 21, Math.Min((int)num3, available / 2) * 2);
                        }
                        else
                        {
                            int count = Math.Min((int)num3, available);
                            byte[] numArray = new byte[2 * count];
                            for (int i = 0; i < count; i++)
                            {
                                // Narrow text is widened one byte per UTF-16 unit, as in ReadView.
                                numArray[2 * i] = payload[21 + i];
                            }
                            extended.formula = Encoding.Unicode.GetString(numArray, 0, numArray.Length);
                            // A leading '?' is replaced by the field's name, so name "Sales" with
                            // formula "?x" becomes "Salesx".
                            if (extended.formula.Length > 0 && extended.formula[0] == '?')
                            {
                                extended.formula = field.BasicFlags.ajcf + extended.formula.Substring(1);
                            }
                        }
                    }
                }
            }
            else
            {
                reader.SeekRelative(-2);
            }
        }
		
		/// <summary>
		/// Has the handler read the current record's body and refreshes both payload and
		/// payloadLength from it.
		/// </summary>
		private void ReadRecord () {
			packetHandler.ReadPayload(reader);
			payload = packetHandler.GetPayload();
			payloadLength = packetHandler.GetPayloadLength();
		}
		
		/// <summary>
		/// Lets the handler read the record for the current code through AppendRecord and takes the
		/// resulting payload; payloadLength is not refreshed here.
		/// </summary>
		private void AppendContinuation () {
			packetHandler.AppendRecord(reader, recordCode);
			payload = packetHandler.GetPayload();
		}
	}
}
