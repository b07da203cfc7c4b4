/*
 * Keeps one row of keyed cells in a single growable byte buffer and reads, replaces and appends
 * them in place. The first 10 bytes are a header: a 32-bit value equal to the used size minus 4, a
 * 32-bit record id and a 16-bit field count. Cells follow in ascending key order. Each cell opens
 * with a tag byte whose low three bits give the type and whose bit of value 8 says a 16-bit key
 * follows. Its high nibble carries a boolean or error code. Every scan starts at offset 10 with
 * key -1 and steps through ReadCellKeyAndSize. Writers open room through ShiftData before writing.
 */
using System;
using System.Collections;
using System.Text;

namespace Storage.Records
{
    internal class Record2
    {
        /// <summary>
        /// Capacity may exceed the used size. Only the first GetSize() bytes are meaningful.
        /// </summary>
        internal byte[] Buffer;

        /// <summary>
        /// Allocates a new array, so later edits to either record do not affect the other.
        /// </summary>
        internal void CopyFrom(Record2 source)
        {
            this.Buffer = new byte[source.Buffer.Length];
            Array.Copy(source.Buffer, this.Buffer, this.Buffer.Length);
        }

        /// <summary>
        /// The stored 6 makes GetSize() return 10, an empty row made up only of the header.
        /// </summary>
        internal Record2(int recordId)
        {
            this.Buffer = new byte[80];
            this.Buffer[0] = 6;
            Array.Copy(BitConverter.GetBytes(recordId), 0, this.Buffer, 4, 4);
        }

        internal int GetRecordId()
        {
            return BitConverter.ToInt32(this.Buffer, 4);
        }

        internal int GetFieldCount()
        {
            return (int)BitConverter.ToUInt16(this.Buffer, 8);
        }

        /// <summary>
        /// Writes the low two bytes of value, so counts above 65535 wrap.
        /// </summary>
        internal void SetFieldCount(int value)
        {
            Array.Copy(BitConverter.GetBytes(value), 0, this.Buffer, 8, 2);
        }

        /// <summary>
        /// Adds one to the 16-bit little-endian count byte by byte. Example: 255 (FF 00) becomes
        /// 256 (00 01).
        /// </summary>
        private void IncrementFieldCount()
        {
            if (this.Buffer[8] == 255)
            {
                this.Buffer[8] = 0;
                this.Buffer[9] += 1;
                return;
            }
            this.Buffer[8] += 1;
        }

        /// <summary>
        /// The used size in bytes, including the 4-byte length field itself.
        /// </summary>
        internal int GetSize()
        {
            return BitConverter.ToInt32(this.Buffer, 0) + 4;
        }

        /// <summary>
        /// True only when at least one cell follows the 10-byte header.
        /// </summary>
        internal bool HasEntries()
        {
            return this.GetSize() > 10;
        }

        /// <summary>
        /// Returns the first cell's key. It reads the explicit key when the first tag has bit 8. An
        /// unflagged first cell follows key -1 and so is key 0.
        /// </summary>
        internal int GetExtraValue()
        {
            if (!this.HasEntries())
            {
                return 0;
            }
            int offset = 10;
            if ((this.Buffer[10] & 8) == 0)
            {
                return 0;
            }
            return (int)BitConverter.ToInt16(this.Buffer, offset + 1);
        }

        /// <summary>
        /// Decodes a cell's value without building a DynamicValue. Text is delegated to
        /// aon.StringEncoder.ReadString. The key parameter is not read.
        /// </summary>
        internal object ReadValue(int key, int offset)
        {
            int headerSize = 1;
            // A flagged cell has its two key bytes between the tag and the data.
            if ((this.Buffer[offset] & 8) > 0)
            {
                headerSize += 2;
            }
            object result = null;
            // Type 0 is empty and unknown types both give null. Type 3 decodes the error from the
            // high nibble. Type 4 is true when any high-nibble bit is set.
            switch (this.Buffer[offset] & 7)
            {
                case 0:
                    break;
                case 1:
                    result = BitConverter.ToDouble(this.Buffer, offset + headerSize);
                    break;
                case 2:
                    result = aon.StringEncoder.ReadString(this.Buffer, offset + headerSize);
                    break;
                case 3:
                    result = Record2.FromTypeNibble((byte)((this.Buffer[offset] & 240) >> 4));
                    break;
                case 4:
                    result = ((this.Buffer[offset] & 240) != 0);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds a DynamicValue for the cell at offset. It decodes text itself, so unlike
        /// ReadValue it handles both one-byte and two-byte storage.
        /// </summary>
        internal Expressions.DynamicValue ReadCell(int key, int offset)
        {
            int headerSize = 1;
            if ((this.Buffer[offset] & 8) > 0)
            {
                headerSize += 2;
            }
            object value = null;
            byte type = (byte)(this.Buffer[offset] & 7);
            if (type != 0)
            {
                if (type != 1)
                {
                    if (type != 2)
                    {
                        if (type != 3)
                        {
                            if (type == 4)
                            {
                                value = ((this.Buffer[offset] & 240) != 0);
                            }
                        }
                        else
                        {
                            value = Record2.FromTypeNibble((byte)((this.Buffer[offset] & 240) >> 4));
                        }
                    }
                    else
                    {
                        // Text layout is a 16-bit character count, a flag byte (0 for one byte per
                        // character, otherwise two) and then the characters.
                        int length = (int)BitConverter.ToUInt16(this.Buffer, offset + headerSize);
                        if (length == 0)
                        {
                            value = "";
                        }
                        else if (this.Buffer[offset + headerSize + 2] == 0)
                        {
                            // Widens each stored byte to a UTF-16 little-endian unit with a zero
                            // high byte. Example: "AB" becomes 41 00 42 00.
                            byte[] chars = new byte[length * 2];
                            offset = offset + headerSize + 3;
                            for (int i = 0; i < length; i++)
                            {
                                chars[i * 2] = this.Buffer[offset + i];
                            }
                            value = Encoding.Unicode.GetString(chars, 0, length * 2);
                        }
                        else
                        {
                            value = Encoding.Unicode.GetString(this.Buffer, offset + headerSize + 3, length * 2);
                        }
                    }
                }
                else
                {
                    value = BitConverter.ToDouble(this.Buffer, offset + headerSize);
                }
            }
            else
            {
                value = null;
            }
            return new Expressions.DynamicValue(key, value);
        }

        /// <summary>
        /// Scans in key order for key. On a hit, position is the cell's offset and isNext is true
        /// when that cell has no explicit key. On a miss, position is where a new cell belongs: at
        /// the first larger key, or at the end.
        /// </summary>
        internal bool TryFindCell(int key, out int position, out bool isNext)
        {
            int offset = 10;
            int end = this.GetSize();
            int size = 0;
            int current = -1;
            int previous = -1;
            // The end is the default insertion point, used when every stored key is smaller.
            position = end;
            isNext = false;
            while (offset < end)
            {
                size = this.ReadCellKeyAndSize(offset, ref current);
                if (current == key)
                {
                    position = offset;
                    isNext = ((this.Buffer[offset] & 8) == 0);
                    return true;
                }
                if (current > key)
                {
                    position = offset;
                    // On a miss before a larger key, isNext reports whether that larger cell
                    // directly follows its predecessor.
                    isNext = (current - previous == 1);
                    return false;
                }
                previous = current;
                offset += size;
            }
            // Appending after the last cell needs no explicit key only when key is one past it. An
            // empty row has previous -1, so key 0 qualifies.
            isNext = (key - previous == 1);
            return false;
        }

        /// <summary>
        /// Decodes every stored cell in order. Missing keys produce no entries, so list positions
        /// are not keys.
        /// </summary>
        internal ArrayList ReadAllCells()
        {
            int offset = 10;
            int end = this.GetSize();
            int size = 0;
            int key = -1;
            ArrayList cells = new ArrayList();
            while (offset < end)
            {
                size = this.ReadCellKeyAndSize(offset, ref key);
                cells.Add(this.ReadCell(key, offset));
                offset += size;
            }
            return cells;
        }

        /// <summary>
        /// Returns one slot per key from first to last. Missing keys and non-numeric cells stay 0.
        /// </summary>
        internal double[] ReadDoubles(int first, int last)
        {
            double[] values = new double[last - first + 1];
            int offset = 10;
            int end = this.GetSize();
            int size = 0;
            int key = -1;
            while (offset < end)
            {
                size = this.ReadCellKeyAndSize(offset, ref key);
                // Keys ascend, so the scan stops at the first key beyond the range.
                if (key > last)
                {
                    break;
                }
                if (key >= first)
                {
                    object value = this.ReadValue(key, offset);
                    if (value is double)
                    {
                        values[key - first] = (double)value;
                    }
                }
                offset += size;
            }
            return values;
        }

        /// <summary>
        /// Like ReadDoubles, but keeps any decoded value. Missing keys and empty cells stay null.
        /// </summary>
        internal object[] ReadObjects(int first, int last)
        {
            object[] values = new object[last - first + 1];
            int offset = 10;
            int end = this.GetSize();
            int size = 0;
            int key = -1;
            while (offset < end)
            {
                size = this.ReadCellKeyAndSize(offset, ref key);
                if (key > last)
                {
                    break;
                }
                if (key >= first)
                {
                    values[key - first] = this.ReadValue(key, offset);
                }
                offset += size;
            }
            return values;
        }

        /// <summary>
        /// Returns null both when the key is absent and when its cell is empty.
        /// </summary>
        internal object FindValue(int key)
        {
            int position;
            bool isNext;
            if (this.TryFindCell(key, out position, out isNext))
            {
                return this.ReadCell(key, position).Value;
            }
            return null;
        }

        /// <summary>
        /// Maps an incoming value to the stored kind and the value that will be written. Null, and
        /// types not listed, leave kind Empty. DateTime becomes a number through DateToDouble.
        /// </summary>
        private object NormalizeValue(object value, out cle.DataKind kind)
        {
            kind = cle.DataKind.Empty;
            if (value == null)
            {
                return kind;
            }
            if (value is bcm.ErrorValue)
            {
                kind = cle.DataKind.Error;
                return value;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    kind = cle.DataKind.Boolean;
                    break;
                case TypeCode.Double:
                    kind = cle.DataKind.Number;
                    break;
                case TypeCode.String:
                    {
                        kind = cle.DataKind.Text;
                        bool isError = false;
                        // A string that ParseErrorCode recognizes as an error code is stored as
                        // that error, not as text.
                        bcm.ErrorValue error = Conversion.EnumConverter.ParseErrorCode((string)value, out isError);
                        if (isError)
                        {
                            value = error;
                            kind = cle.DataKind.Error;
                        }
                        break;
                    }
                case TypeCode.DateTime:
                    kind = cle.DataKind.Number;
                    value = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, false);
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// Inserts or replaces the cell for key while keeping key order. An existing cell is
        /// resized in place from its old length. A new cell is inserted with an old size of 0 at
        /// the position TryFindCell returned, and the field count is raised to key if key exceeds it.
        /// </summary>
        internal void WriteValue(int key, object value)
        {
            int oldSize = 0;
            int position;
            bool isNext;
            if (this.TryFindCell(key, out position, out isNext))
            {
                oldSize = this.GetCellHeaderSize(position);
            }
            else if (key > this.GetFieldCount())
            {
                this.SetFieldCount(key);
            }
            cle.DataKind kind = cle.DataKind.Empty;
            // Normalizing comes before sizing, because the size depends on the final kind. For
            // example, an error string takes no data bytes.
            value = this.NormalizeValue(value, out kind);
            int newSize = this.ComputeCellSize(isNext, kind, value);
            // Opens or closes room so that exactly newSize bytes are free at position.
            this.ShiftData(position, oldSize, newSize);
            this.Buffer[position] = (byte)kind;
            int offset = 1;
            // A cell not adjacent to its predecessor needs the flag bit and its 16-bit key after
            // the tag.
            if (!isNext)
            {
                this.Buffer[position] |= 8;
                Array.Copy(BitConverter.GetBytes(key), 0, this.Buffer, position + offset, 2);
                offset += 2;
            }
            switch (kind)
            {
                case cle.DataKind.Empty:
                    break;
                case cle.DataKind.Number:
                    {
                        Array.Copy(BitConverter.GetBytes((double)value), 0, this.Buffer, position + offset, 8);
                        break;
                    }
                case cle.DataKind.Text:
                    {
                        string text = (string)value;
                        // The character count is written even when encoding fails. The flag and
                        // characters are then left as whatever bytes sit there.
                        Array.Copy(BitConverter.GetBytes(text.Length), 0, this.Buffer, position + offset, 2);
                        offset += 2;
                        byte[] bytes = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text);
                        if (bytes != null)
                        {
                            this.Buffer[position + offset] = (byte)(bytes.Length != text.Length ? 1 : 0);
                            Array.Copy(bytes, 0, this.Buffer, position + offset + 1, bytes.Length);
                        }
                        break;
                    }
                case cle.DataKind.Error:
                    {
                        // Keeps the type bits and key flag, then places the error code in the high
                        // nibble.
                        this.Buffer[position] &= 15;
                        this.Buffer[position] |= (byte)(Record2.ToTypeNibble((bcm.ErrorValue)value) << 4);
                        break;
                    }
                case cle.DataKind.Boolean:
                    {
                        // True sets the lowest high-nibble bit, which ReadCell reads back as true.
                        if ((bool)value)
                        {
                            this.Buffer[position] |= 16;
                        }
                        else
                        {
                            this.Buffer[position] &= 15;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the full size of the cell at offset and advances the running key. The key is set
        /// from explicit key bytes, or is the previous key plus one. Example: an unflagged number
        /// is 9 bytes. A flagged text cell of 3 one-byte characters is 1 + 2 + 3 + 3 = 9.
        /// </summary>
        internal int ReadCellKeyAndSize(int offset, ref int key)
        {
            int size = 1;
            if ((this.Buffer[offset] & 8) > 0)
            {
                key = (int)BitConverter.ToInt16(this.Buffer, offset + size);
                size += 2;
            }
            else
            {
                key++;
            }
            byte type = (byte)(this.Buffer[offset] & 7);
            if (type != 1)
            {
                if (type == 2)
                {
                    int length = (int)BitConverter.ToUInt16(this.Buffer, offset + size);
                    // A flag of 1 means two bytes per character, which doubles the data length.
                    if (this.Buffer[offset + size + 2] == 1)
                    {
                        length *= 2;
                    }
                    size += 3 + length;
                }
            }
            else
            {
                size += 8;
            }
            return size;
        }

        /// <summary>
        /// Computes the same full cell size as ReadCellKeyAndSize, header plus data, without
        /// touching any key.
        /// </summary>
        internal int GetCellHeaderSize(int offset)
        {
            int size = 1;
            if ((this.Buffer[offset] & 8) > 0)
            {
                size += 2;
            }
            byte type = (byte)(this.Buffer[offset] & 7);
            if (type != 1)
            {
                if (type == 2)
                {
                    int length = (int)BitConverter.ToUInt16(this.Buffer, offset + size);
                    if (this.Buffer[offset + size + 2] == 1)
                    {
                        length *= 2;
                    }
                    size += 3 + length;
                }
            }
            else
            {
                size += 8;
            }
            return size;
        }

        /// <summary>
        /// Predicts the encoded size of a normalized value. Error and boolean cells need only the
        /// tag, plus key bytes when not adjacent.
        /// </summary>
        internal int ComputeCellSize(bool isNext, cle.DataKind kind, object value)
        {
            int size = 1;
            if (!isNext)
            {
                size += 2;
            }
            switch (kind)
            {
                case cle.DataKind.Empty:
                    break;
                case cle.DataKind.Number:
                    size += 8;
                    break;
                case cle.DataKind.Text:
                    {
                        byte[] bytes = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes((string)value);
                        size += 3;
                        // The 3 bytes are the character count and the flag byte. A value that
                        // cannot be encoded adds no data bytes.
                        if (bytes != null)
                        {
                            size += bytes.Length;
                        }
                        break;
                    }
                case cle.DataKind.Error:
                    {
                        break;
                    }
                case cle.DataKind.Boolean:
                    {
                        break;
                    }
                default:
                    break;
            }
            return size;
        }

        /// <summary>
        /// Appends a cell after all existing cells. data already holds the value in cell format: 8
        /// double bytes, a count, flag and characters, one error byte, or one boolean byte. The
        /// caller passes the last stored key as previousKey so that the key flag is set correctly.
        /// </summary>
        internal void AppendCell(int previousKey, int key, cle.DataKind kind, byte[] data, int dataOffset)
        {
            int size = 1;
            if (key - previousKey != 1)
            {
                size += 2;
            }
            switch (kind)
            {
                case cle.DataKind.Empty:
                    break;
                case cle.DataKind.Number:
                    size += 8;
                    break;
                case cle.DataKind.Text:
                    {
                        int length = (int)BitConverter.ToUInt16(data, dataOffset);
                        if (data[dataOffset + 2] == 0)
                        {
                            size += 3 + length;
                        }
                        else
                        {
                            size += 3 + length + length;
                        }
                        break;
                    }
                case cle.DataKind.Error:
                    {
                        break;
                    }
                case cle.DataKind.Boolean:
                    {
                        break;
                    }
                default:
                    break;
            }
            int position = this.GetSize();
            this.ShiftData(position, 0, size);
            this.Buffer[position] = (byte)kind;
            int offset = 1;
            if (key - previousKey != 1)
            {
                this.Buffer[position] |= 8;
                Array.Copy(BitConverter.GetBytes(key), 0, this.Buffer, position + offset, 2);
                // A non-adjacent key sets the field count to key, while an adjacent one raises it
                // by one. The first cell, key 0 after -1, leaves the count unchanged.
                this.SetFieldCount(key);
                offset += 2;
            }
            else if (key != 0)
            {
                this.IncrementFieldCount();
            }
            switch (kind)
            {
                case cle.DataKind.Empty:
                    break;
                case cle.DataKind.Number:
                    {
                        Array.Copy(data, dataOffset, this.Buffer, position + offset, 8);
                        break;
                    }
                case cle.DataKind.Text:
                    {
                        int length = (int)BitConverter.ToUInt16(data, dataOffset);
                        if (data[dataOffset + 2] == 0)
                        {
                            length = 3 + length;
                        }
                        else
                        {
                            length = 3 + length + length;
                        }
                        Array.Copy(data, dataOffset, this.Buffer, position + offset, length);
                        break;
                    }
                case cle.DataKind.Error:
                    {
                        // The error byte from data is converted to an error value and then to this
                        // buffer's nibble code.
                        this.Buffer[position] |= (byte)(Record2.ToTypeNibble(Conversion.EnumConverter.ToErrorCode(data[dataOffset])) << 4);
                        break;
                    }
                case cle.DataKind.Boolean:
                    {
                        if (data[dataOffset] == 1)
                        {
                            this.Buffer[position] |= 16;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves the bytes after position + oldSize so that the region at position becomes newSize
        /// long, and updates the stored length. Example: capacity 80, used 75, delta +10 gives 85,
        /// which grows the buffer to 160.
        /// </summary>
        internal void ShiftData(int position, int oldSize, int newSize)
        {
            int delta = newSize - oldSize;
            if (delta != 0)
            {
                int size = this.GetSize();
                int newTotal = size + delta;
                // The new length is written before any reallocation. Callers pass positions at or
                // after offset 10, so the copied prefix carries it into a new buffer.
                Array.Copy(BitConverter.GetBytes(newTotal - 4), 0, this.Buffer, 0, 4);
                if (newTotal > this.Buffer.Length)
                {
                    // Growth at least doubles the capacity, so repeated small appends do not
                    // reallocate each time.
                    if (newTotal < this.Buffer.Length * 2)
                    {
                        newTotal = this.Buffer.Length * 2;
                    }
                    byte[] grown = new byte[newTotal];
                    int tailStart = position + oldSize;
                    Array.Copy(this.Buffer, 0, grown, 0, position);
                    if (tailStart < size)
                    {
                        Array.Copy(this.Buffer, tailStart, grown, position + newSize, size - tailStart);
                    }
                    this.Buffer = grown;
                }
                else if (newTotal > 80 && newTotal < this.Buffer.Length / 3)
                {
                    // Shrinks to half when the used size exceeds 80 but falls below a third of
                    // capacity. Example: capacity 400 with 120 used becomes 200.
                    newTotal = this.Buffer.Length / 2;
                    byte[] shrunk = new byte[newTotal];
                    int tailStart = position + oldSize;
                    Array.Copy(this.Buffer, 0, shrunk, 0, position);
                    if (tailStart < size)
                    {
                        Array.Copy(this.Buffer, tailStart, shrunk, position + newSize, size - tailStart);
                    }
                    this.Buffer = shrunk;
                }
                else
                {
                    // In-place move when the capacity stays. Array.Copy handles the overlapping
                    // ranges within one array.
                    Array.Copy(this.Buffer, position + oldSize, this.Buffer, position + newSize, size - (position + oldSize));
                }
            }
        }

        /// <summary>
        /// Maps an error to the nibble stored in a cell tag; FromTypeNibble reverses it. Errors
        /// without a case get 0, which reads back as Null.
        /// </summary>
        internal static byte ToTypeNibble(bcm.ErrorValue error)
        {
            switch (error)
            {
                case bcm.ErrorValue.DivideByZero:
                    return 1;
                case bcm.ErrorValue.Unknown:
                    return 8;
                case bcm.ErrorValue.NotAvailable:
                    return 6;
                case bcm.ErrorValue.InvalidName:
                    return 4;
                case bcm.ErrorValue.Null:
                    return 0;
                case bcm.ErrorValue.InvalidNumber:
                    return 5;
                case bcm.ErrorValue.InvalidReference:
                    return 3;
                case bcm.ErrorValue.GettingData:
                    return 7;
                case bcm.ErrorValue.InvalidValue:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Nibbles outside 0 to 8 decode as Unknown.
        /// </summary>
        internal static bcm.ErrorValue FromTypeNibble(byte nibble)
        {
            switch (nibble)
            {
                case 0:
                    return bcm.ErrorValue.Null;
                case 1:
                    return bcm.ErrorValue.DivideByZero;
                case 2:
                    return bcm.ErrorValue.InvalidValue;
                case 3:
                    return bcm.ErrorValue.InvalidReference;
                case 4:
                    return bcm.ErrorValue.InvalidName;
                case 5:
                    return bcm.ErrorValue.InvalidNumber;
                case 6:
                    return bcm.ErrorValue.NotAvailable;
                case 7:
                    return bcm.ErrorValue.GettingData;
                case 8:
                    return bcm.ErrorValue.Unknown;
                default:
                    return bcm.ErrorValue.Unknown;
            }
        }
    }
}
