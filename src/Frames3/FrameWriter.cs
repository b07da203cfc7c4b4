/*
 * Serializes elements into byte arrays that share a 10-byte header: bytes 0–1 and 4–5 hold 100 and
 * 8, bytes 2–3 hold the element length minus four, bytes 6–7 are zero, and bytes 8–9 carry group
 * and kind. Each Write* helper sizes an array with MeasureElement, fills it with WriteElement and
 * hands the whole array to the writer, so the two switch statements must agree on every group and
 * kind in use. WriteElementFor routes a group and kind to its helper, and WriteCommonElements and
 * WriteStateElements emit fixed runs of elements. WriteFrame puts a similar 8-byte prefix in front
 * of raw data.
 */
using System;
using System.Text;
using aon;
using Sessions;

namespace Frames3
{
    internal class FrameWriter
    {
        /// <summary>
        /// Prefixes data with 8 bytes: 100 and 8 at bytes 0–1 and again at 4–5, zeros at 6–7, and
        /// at 2–3 the data length plus four. For 10 bytes of data the frame is 18 bytes and bytes
        /// 2–3 hold 14; the checked cast throws OverflowException once data exceeds 65531 bytes.
        /// </summary>
        internal static void WriteFrame(BinaryIo.ByteStreamWriter writer, byte[] data)
        {
            byte[] frame = new byte[checked(data.Length + 8)];
            frame[0] = 100;
            frame[4] = 100;
            frame[1] = 8;
            frame[5] = 8;
            Array.Copy(BitConverter.GetBytes(checked((ushort)(data.Length + 4))), 0, frame, 2, 2);
            Array.Copy(data, 0, frame, 8, data.Length);
            writer.WriteBuffer(frame);
        }

        /// <summary>
        /// Writes one element at offset and returns how many bytes it used; the buffer must hold at
        /// least MeasureElement bytes from offset. When value is not of the type a typed case
        /// checks for, that case adds no body and only the header is written.
        /// </summary>
        internal static int WriteElement(byte[] buffer, int offset, byte group, byte kind, object value, double number)
        {
            int start = offset;
            buffer[offset++] = 100;
            buffer[offset++] = 8;
            // Bytes 2–3 are skipped here and filled at the end, once the body length is known.
            offset += 2;
            buffer[offset++] = 100;
            buffer[offset++] = 8;
            buffer[offset++] = 0;
            buffer[offset++] = 0;
            buffer[offset++] = group;
            buffer[offset++] = kind;
            switch (group)
            {
                case 0:
                    switch (kind)
                    {
                        case 0:
                            // Body: the text length, four zero bytes, the length again, then the
                            // text written by StringEncoder, whose return value advances the
                            // offset.
                            if (value is string)
                            {
                                string text = (string)value;
                                Array.Copy(BitConverter.GetBytes(checked((short)text.Length)), 0, buffer, offset, 2);
                                Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset + 2, 4);
                                offset += 6;
                                Array.Copy(BitConverter.GetBytes(checked((short)text.Length)), 0, buffer, offset, 2);
                                offset += 2;
                                offset += StringEncoder.WriteString(buffer, offset, text);
                            }
                            break;
                        case 2:
                            if (value is Designer.ProjectDocument)
                            {
                                Designer.ProjectDocument document = (Designer.ProjectDocument)value;
                                byte hidden = 0;
                                if (!document.IsVisible())
                                {
                                    hidden = 1;
                                }
                                buffer[offset++] = 4;
                                // The flag byte is 65, or 69 when the document is not visible (bit
                                // 2 set); the body is six bytes: 4, the flag byte, 64 and three
                                // zeros.
                                buffer[offset++] = (byte)(65 + (hidden << 2));
                                buffer[offset++] = 64;
                                offset += 3;
                            }
                            break;
                        case 25:
                            buffer[offset++] = 159;
                            buffer[offset++] = 0;
                            buffer[offset++] = 64;
                            offset += 3;
                            break;
                        case 30:
                            // Body: six zero bytes, 50, one zero, then the string length and its
                            // UTF-16 bytes, or two zero bytes for null. For "ab" the body is 14
                            // bytes and the element 24, with 20 stored in bytes 2–3.
                            offset += 6;
                            buffer[offset++] = 50;
                            offset++;
                            if (value == null)
                            {
                                offset += 2;
                            }
                            else
                            {
                                string text2 = (string)value;
                                Array.Copy(BitConverter.GetBytes(checked((short)text2.Length)), 0, buffer, offset, 2);
                                offset += 2;
                                byte[] bytes = Encoding.Unicode.GetBytes(text2);
                                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                                offset += bytes.Length;
                            }
                            break;
                        // Any other group-0 kind, including 255, gets a six-byte zero body.
                        default:
                            offset += 6;
                            break;
                    }
                    break;
                case 3:
                    switch (kind)
                    {
                        case 0:
                            // Unboxes value as int, so any other boxed type throws
                            // InvalidCastException; the int fills four bytes and two zero bytes
                            // follow.
                            Array.Copy(BitConverter.GetBytes((int)value), 0, buffer, offset, 4);
                            offset += 6;
                            break;
                        // Kinds 52 and 255 differ only in the first body byte, 1 or 0; both bodies
                        // are six bytes.
                        case 52:
                            buffer[offset] = 1;
                            offset += 6;
                            break;
                        case 255:
                            buffer[offset] = 0;
                            offset += 6;
                            break;
                    }
                    break;
                case 23:
                    if (kind == 25 && value is TreeItem)
                    {
                        TreeItem item = (TreeItem)value;
                        byte notHovered = 0;
                        if (!item.Hovered())
                        {
                            notHovered = 1;
                        }
                        byte refreshing = 0;
                        if (item.Refreshing())
                        {
                            refreshing = 1;
                        }
                        // Bit 3 marks refreshing and bit 5 marks not hovered: a hovered,
                        // refreshing item gives 8, an unhovered idle one 32, and an unhovered
                        // refreshing one 40.
                        buffer[offset++] = (byte)((refreshing << 3) + (notHovered << 5));
                        offset += 5;
                    }
                    break;
            }
            // The stored length leaves out the first four header bytes, so a 16-byte element
            // records 12; the checked cast throws when that passes 32767.
            Array.Copy(BitConverter.GetBytes(checked((short)(offset - start - 4))), 0, buffer, start + 2, 2);
            return offset - start;
        }

        /// <summary>
        /// Returns the buffer size WriteElement needs: the 10-byte header plus the body for the
        /// group and kind. Group 0 kind 0 adds 8 plus the string's record size from
        /// WorkbookUtilities, and a group-0 or group-23 kind that no case lists adds nothing.
        /// </summary>
        internal static int MeasureElement(byte group, byte kind, object value)
        {
            int size = 10;
            switch (group)
            {
                case 0:
                    switch (kind)
                    {
                        case 0:
                            size += 8 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize((string)value);
                            break;
                        case 2:
                        case 25:
                        case 255:
                            size += 6;
                            break;
                        case 30:
                            if (value == null)
                            {
                                size += 10;
                            }
                            else
                            {
                                // Two bytes per char matches the UTF-16 encoding in WriteElement;
                                // three chars give 10 + 16 = 26 bytes in all.
                                size += 10 + 2 * ((string)value).Length;
                            }
                            break;
                    }
                    break;
                case 3:
                    size += 6;
                    // Kind 2 reserves a 22-byte body, 16 bytes more than the other group-3 kinds.
                    if (kind == 2)
                    {
                        size += 16;
                    }
                    break;
                case 23:
                    if (kind == 25)
                    {
                        size += 6;
                    }
                    break;
            }
            return size;
        }

        /// <summary>
        /// Writes the five group-0 elements in a fixed order ending with kind 255; document must
        /// not be null, since kinds 0 and 30 call its methods.
        /// </summary>
        internal static void WriteCommonElements(BinaryIo.ByteStreamWriter writer, Designer.ProjectDocument document)
        {
            FrameWriter.WriteElementFor(writer, 0, 0, document, null, null);
            FrameWriter.WriteElementFor(writer, 0, 2, document, null, null);
            FrameWriter.WriteElementFor(writer, 0, 25, document, null, null);
            FrameWriter.WriteElementFor(writer, 0, 30, document, null, null);
            FrameWriter.WriteElementFor(writer, 0, 255, document, null, null);
        }

        /// <summary>
        /// Writes the table's Row as a group-3 int element, then kinds 52 and 255; only the first
        /// reads table.
        /// </summary>
        internal static void WriteStateElements(BinaryIo.ByteStreamWriter writer, Spreadsheet.DataTable2 table)
        {
            FrameWriter.WriteElementFor(writer, 3, 0, null, table, null);
            FrameWriter.WriteElementFor(writer, 3, 52, null, table, null);
            FrameWriter.WriteElementFor(writer, 3, 255, null, table, null);
        }

        /// <summary>
        /// Dispatches to the helper for a group and kind, and combinations not listed write
        /// nothing. Only the argument the chosen helper needs is read, so the others may be null.
        /// </summary>
        internal static void WriteElementFor(BinaryIo.ByteStreamWriter writer, int group, int kind, Designer.ProjectDocument document, Spreadsheet.DataTable2 table, TreeItem item)
        {
            switch (group)
            {
                case 0:
                    switch (kind)
                    {
                        case 0:
                            FrameWriter.WriteStringElement(writer, document.Description());
                            break;
                        case 2:
                            FrameWriter.WriteStationElement(writer, document);
                            break;
                        case 25:
                            FrameWriter.WriteMarkerElement(writer);
                            break;
                        case 30:
                            FrameWriter.WriteTextElement(writer, document.GetText());
                            break;
                        case 255:
                            FrameWriter.WriteEndElement(writer);
                            break;
                    }
                    break;
                case 3:
                    switch (kind)
                    {
                        case 0:
                            FrameWriter.WriteIntElement(writer, table.Row);
                            break;
                        case 52:
                            FrameWriter.WriteAltElement(writer);
                            break;
                        case 255:
                            FrameWriter.WriteSentinel(writer);
                            break;
                    }
                    break;
                case 23:
                    if (kind == 25)
                    {
                        FrameWriter.WriteItemState(writer, item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Measuring with a null value works because group 23 kind 25 always adds a six-byte body;
        /// the whole 16-byte array is written, not the count WriteElement returns.
        /// </summary>
        internal static void WriteItemState(BinaryIo.ByteStreamWriter writer, TreeItem item)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(23, 25, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 23, 25, item, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteStringElement(BinaryIo.ByteStreamWriter writer, string text)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(0, 0, text)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 0, 0, text, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteIntElement(BinaryIo.ByteStreamWriter writer, int value)
        {
            // value is boxed to object here and unboxed as int inside WriteElement.
            byte[] array = new byte[FrameWriter.MeasureElement(3, 0, value)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 3, 0, value, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteAltElement(BinaryIo.ByteStreamWriter writer)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(3, 52, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 3, 52, null, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteTextElement(BinaryIo.ByteStreamWriter writer, string text)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(0, 30, text)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 0, 30, text, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteStationElement(BinaryIo.ByteStreamWriter writer, Designer.ProjectDocument document)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(0, 2, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 0, 2, document, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteMarkerElement(BinaryIo.ByteStreamWriter writer)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(0, 25, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 0, 25, null, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteEndElement(BinaryIo.ByteStreamWriter writer)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(0, 255, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 0, 255, null, 0.0);
            writer.WriteBuffer(array);
        }

        internal static void WriteSentinel(BinaryIo.ByteStreamWriter writer)
        {
            byte[] array = new byte[FrameWriter.MeasureElement(3, 255, null)];
            int num = 0;
            num += FrameWriter.WriteElement(array, 0, 3, 255, null, 0.0);
            writer.WriteBuffer(array);
        }
    }
}
