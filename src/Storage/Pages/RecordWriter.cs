/*
 * Encodes a Record2 row as a packet of fixed 9-byte cell slots, with text cells sized to their
 * contents. Missing keys between cells are padded as zeroed slots. WriteRecord first sizes the
 * output with ComputeRecordSize. Up to 8224 bytes, it fills one payload of exactly that size.
 * Above that, it fills 8224-byte blocks and calls StartContinuation whenever the next piece would
 * not fit, chaining MessageWriter payloads. WriteTo then emits this packet's header and payload,
 * followed by each continuation in creation order.
 */
using System;
using System.Collections;

namespace Storage.Pages
{
    internal class RecordWriter : Network.Packets.PacketBase
    {
        /// <summary>
        /// Continuation packets in the order they were created; these are only created on the split
        /// path.
        /// </summary>
        private ArrayList continuations;
        /// <summary>
        /// Bytes of the encoded record not yet assigned to a closed block; StartContinuation
        /// subtracts each finished block from it.
        /// </summary>
        private int remaining;

        internal RecordWriter()
        {
            this.SetPacketId(90);
        }

        /// <summary>
        /// Computes the payload size from the key span, not the cell count, because gaps are
        /// padded. Example: keys 3 to 5 with one Latin-1 text "ab" give 3 * 9 = 27, then -9 + 6 =
        /// 24, then +4 = 28.
        /// </summary>
        internal int ComputeRecordSize(Storage.Records.Record2 record, ArrayList cells)
        {
            if (!record.HasEntries())
            {
                return 0;
            }
            int firstKey = ((Expressions.DynamicValue)cells[0]).Kind;
            int lastKey = ((Expressions.DynamicValue)cells[cells.Count - 1]).Kind;
            // This relies on cells being in ascending key order, which ReadAllCells returns.
            int size = lastKey - firstKey + 1;
            size *= 9;
            for (int i = 0; i < cells.Count; i++)
            {
                Expressions.DynamicValue cell = (Expressions.DynamicValue)cells[i];
                if (cell.GetDataType() != cle.DataKind.Text)
                {
                    continue;
                }
                // A text cell gives up its fixed 9-byte slot. It takes a 4-byte header plus one
                // byte per character, or two bytes per character when the text is not Latin-1.
                size -= 9;
                string text = cell.Value.ToString();
                if (App.Spreadsheet.WorkbookUtilities.IsLatin1Text(text))
                {
                    size += 4 + text.Length;
                }
                else
                {
                    size += 4 + text.Length * 2;
                }
            }
            // Adds the 4-byte row header (field count, first key, record id).
            size += 4;
            return size;
        }

        /// <summary>
        /// Closes the current block by recording `length` as its payload length and subtracting it
        /// from remaining. It resets the caller's position to 0 through the ref. It opens a new
        /// block sized to the smaller of remaining and 8224. Example: 10000 remaining after a full
        /// 8224 block leaves 1776, so the next payload is 1776 bytes.
        /// </summary>
        private Network.Packets.PacketBase StartContinuation(Network.Packets.PacketBase current, ref int length)
        {
            current.SetPayloadLength((short)length);
            this.remaining -= length;
            length = 0;
            MessageWriting.MessageWriter continuation = new MessageWriting.MessageWriter();
            byte[] payload = null;
            if (this.remaining < 8224)
            {
                payload = new byte[this.remaining];
            }
            else
            {
                payload = new byte[8224];
            }
            continuation.SetPayload(payload);
            this.continuations.Add(continuation);
            return continuation;
        }

        /// <summary>
        /// Ends with either a single sized payload, or this payload plus a list of continuations.
        /// The choice depends on whether the computed size exceeds one 8224-byte block.
        /// </summary>
        internal void WriteRecord(Storage.Records.Record2 record)
        {
            ArrayList cells = record.ReadAllCells();
            this.remaining = this.ComputeRecordSize(record, cells);
            // Split path. This payload is a full block and gets its length only when
            // StartContinuation closes it.
            if (this.remaining > 8224)
            {
                this.Payload = new byte[8224];
                byte[] block = this.Payload;
                Network.Packets.PacketBase current = this;
                this.continuations = new ArrayList();
                int position = 4;
                // Starts one below the first cell's key so that no padding precedes the first
                // cell.
                int lastKey = ((Expressions.DynamicValue)cells[0]).Kind - 1;
                // The row header is the field count's low byte, the first cell's key as returned
                // by GetExtraValue, and the record id as 16 bits.
                this.Payload[0] = (byte)record.GetFieldCount();
                this.Payload[1] = (byte)record.GetExtraValue();
                Array.Copy(BitConverter.GetBytes((ushort)record.GetRecordId()), 0, this.Payload, 2, 2);
                for (int j = 0; j < cells.Count; j++)
                {
                    Expressions.DynamicValue cell = (Expressions.DynamicValue)cells[j];
                    // Reserves a zeroed 9-byte slot for each key skipped between the previous cell
                    // and this one. The loop leaves lastKey equal to cell.Kind.
                    for (lastKey++; lastKey < cell.Kind; lastKey++)
                    {
                        // A slot is never split; if 9 bytes do not fit, it starts the next block.
                        if (position + 9 > block.Length)
                        {
                            current = this.StartContinuation(current, ref position);
                            block = current.GetPayload();
                        }
                        position += 9;
                    }
                    // The 4-byte text header (type 2, character count, flag) must fit in one
                    // block. The string bytes themselves may be split below.
                    if (cell.GetDataType() == cle.DataKind.Text)
                    {
                        if (position + 4 > block.Length)
                        {
                            current = this.StartContinuation(current, ref position);
                            block = current.GetPayload();
                        }
                        string text = cell.Value.ToString();
                        byte[] bytes = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text);
                        block[position] = 2;
                        Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, block, position + 1, 2);
                        block[position + 3] = 0;
                        // When the text cannot be encoded, only the header is written, with flag 0
                        // and no data.
                        if (bytes == null)
                        {
                            position += 4;
                            continue;
                        }
                        // Steps to the flag byte, so the flag written next replaces the 0 placed
                        // at position + 3.
                        position += 3;
                        int copied = 0;
                        int space = block.Length - position;
                        int needed = bytes.Length - 0 + 1;
                        // Equal byte and character counts mean one byte per character. needed
                        // counts the flag byte plus the data bytes.
                        bool compressed = bytes.Length == text.Length;
                        if (space >= needed)
                        {
                            block[position] = (byte)(compressed ? 0 : 1);
                            position++;
                            Array.Copy(bytes, 0, block, position, bytes.Length);
                            position += bytes.Length;
                            continue;
                        }
                        // Fills the rest of the block, then moves to a new one. Each block's part
                        // of the string begins with its own flag byte.
                        while (space < needed)
                        {
                            block[position] = (byte)(compressed ? 0 : 1);
                            position++;
                            space--;
                            // For two-byte characters the copied amount is kept even, so no
                            // character is split across blocks. Example: space 10 → 9 after the
                            // flag → 8 data bytes, and needed becomes bytes.Length - 8 + 1.
                            if (!compressed && space % 2 != 0)
                            {
                                space--;
                            }
                            Array.Copy(bytes, copied, block, position, space);
                            copied += space;
                            position += space;
                            // The repeated flag byte in the next block adds one byte beyond
                            // ComputeRecordSize's estimate, so remaining is raised to keep the
                            // next block's size right.
                            this.remaining++;
                            current = this.StartContinuation(current, ref position);
                            block = current.GetPayload();
                            position = 0;
                            space = block.Length - 0;
                            needed = bytes.Length - copied + 1;
                        }
                        // Writes the last part of the string, which fits in the current block.
                        block[position] = (byte)(compressed ? 0 : 1);
                        position++;
                        Array.Copy(bytes, copied, block, position, needed - 1);
                        copied += needed - 1;
                        position += needed - 1;
                    }
                    else if (position + 9 > block.Length)
                    {
                        // Every non-text cell takes a full 9-byte slot, so it moves to a new block
                        // when fewer than 9 bytes remain.
                        current = this.StartContinuation(current, ref position);
                        block = current.GetPayload();
                    }
                    // Null and Empty cells leave their slot zeroed; the offset only advances.
                    if (cell.Value == null)
                    {
                        position += 9;
                    }
                    else
                    {
                        switch (cell.GetDataType())
                        {
                            case cle.DataKind.Empty:
                                position += 9;
                                continue;
                            case cle.DataKind.Number:
                                block[position] = 1;
                                Array.Copy(BitConverter.GetBytes(cell.GetDouble()), 0, block, position + 1, 8);
                                position += 9;
                                continue;
                            case cle.DataKind.Error:
                                block[position] = 16;
                                this.WriteErrorCode(cell.GetParsedExpression(), block, position);
                                position += 9;
                                continue;
                            case cle.DataKind.Boolean:
                                block[position] = 4;
                                if (cell.GetBool())
                                {
                                    block[position + 1] = 1;
                                }
                                position += 9;
                                continue;
                            default:
                                // Cells of other kinds whose value is not an ErrorValue take no
                                // bytes here.
                                if (!(cell.Value is bcm.ErrorValue))
                                {
                                    continue;
                                }
                                block[position] = 16;
                                this.WriteErrorCode((bcm.ErrorValue)cell.Value, block, position);
                                position += 9;
                                continue;
                        }
                    }
                }
                return;
            }
            // Single-block path: the payload is exactly the computed size.
            this.SetPayloadLength((short)this.remaining);
            this.Payload = new byte[this.remaining];
            int offset = 4;
            this.Payload[0] = (byte)record.GetFieldCount();
            this.Payload[1] = (byte)record.GetExtraValue();
            // Payload[1] holds the first cell's key, so starting one below it means the first cell
            // gets no padding.
            int previousKey = (int)(this.Payload[1] - 1);
            Array.Copy(BitConverter.GetBytes((ushort)record.GetRecordId()), 0, this.Payload, 2, 2);
            for (int k = 0; k < cells.Count; k++)
            {
                Expressions.DynamicValue cell = (Expressions.DynamicValue)cells[k];
                // Example: previousKey 2 and cell key 5 add (5 - 2 - 1) * 9 = 18 zero bytes for
                // keys 3 and 4.
                if (previousKey + 1 != cell.Kind)
                {
                    offset += (cell.Kind - previousKey - 1) * 9;
                }
                previousKey = cell.Kind;
                if (cell.Value == null)
                {
                    offset += 9;
                }
                else
                {
                    switch (cell.GetDataType())
                    {
                        case cle.DataKind.Empty:
                            offset += 9;
                            continue;
                        case cle.DataKind.Number:
                            {
                                this.Payload[offset] = 1;
                                Array.Copy(BitConverter.GetBytes(cell.GetDouble()), 0, this.Payload, offset + 1, 8);
                                offset += 9;
                                continue;
                            }
                        case cle.DataKind.Error:
                            {
                                this.Payload[offset] = 16;
                                this.WriteErrorCode(cell.GetParsedExpression(), this.Payload, offset);
                                offset += 9;
                                continue;
                            }
                        case cle.DataKind.Boolean:
                            this.Payload[offset] = 4;
                            if (cell.GetBool())
                            {
                                this.Payload[offset + 1] = 1;
                            }
                            offset += 9;
                            continue;
                        default:
                            {
                                // Text lands here. A string that ParseErrorCode recognizes as an
                                // error, other than GettingData, is stored as an error slot
                                // instead of text.
                                string text = cell.Value.ToString();
                                bool isError = false;
                                bcm.ErrorValue error = Conversion.EnumConverter.ParseErrorCode(text, out isError);
                                // A text cell takes 4 header bytes plus its encoded bytes,
                                // matching the size ComputeRecordSize reserved for it.
                                if (isError && error != bcm.ErrorValue.GettingData)
                                {
                                    this.Payload[offset] = 16;
                                    this.WriteErrorCode(error, this.Payload, offset);
                                    offset += 9;
                                    continue;
                                }
                                this.Payload[offset] = 2;
                                byte[] bytes = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text);
                                // When the text cannot be encoded, the character count stays zero
                                // and only the header is written.
                                if (bytes == null)
                                {
                                    this.Payload[offset + 3] = 0;
                                    offset += 4;
                                    continue;
                                }
                                // Flag 0 means one byte per character and flag 1 means two.
                                if (bytes.Length == text.Length)
                                {
                                    Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, this.Payload, offset + 1, 2);
                                    this.Payload[offset + 3] = 0;
                                }
                                else
                                {
                                    Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, this.Payload, offset + 1, 2);
                                    this.Payload[offset + 3] = 1;
                                }
                                Array.Copy(bytes, 0, this.Payload, offset + 4, bytes.Length);
                                offset += 4 + bytes.Length;
                                continue;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the code for the given error in the byte after the slot's type tag. Errors
        /// without a case leave that byte as it was, which is zero in a fresh payload.
        /// </summary>
        private void WriteErrorCode(bcm.ErrorValue error, byte[] target, int offset)
        {
            switch (error)
            {
                case bcm.ErrorValue.DivideByZero:
                    target[offset + 1] = 7;
                    return;
                case bcm.ErrorValue.NotAvailable:
                    target[offset + 1] = 42;
                    return;
                case bcm.ErrorValue.InvalidName:
                    target[offset + 1] = 29;
                    return;
                case bcm.ErrorValue.Null:
                    target[offset + 1] = 0;
                    return;
                case bcm.ErrorValue.InvalidNumber:
                    target[offset + 1] = 36;
                    return;
                case bcm.ErrorValue.InvalidReference:
                    target[offset + 1] = 23;
                    return;
                case bcm.ErrorValue.InvalidValue:
                    target[offset + 1] = 15;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Writes the header with the length set in WriteRecord, or by StartContinuation on the
        /// split path. The continuations then follow in creation order so the reader can rejoin the
        /// split record.
        /// </summary>
        internal override void WriteTo(BinaryIo.ByteStreamWriter writer)
        {
            writer.WriteInt16(this.GetPacketId());
            writer.WriteInt16(this.GetPayloadLength());
            writer.WriteBuffer(this.Payload);
            if (this.continuations != null)
            {
                for (int i = 0; i < this.continuations.Count; i++)
                {
                    MessageWriting.MessageWriter continuation = (MessageWriting.MessageWriter)this.continuations[i];
                    continuation.WriteTo(writer);
                }
            }
        }
    }
}
