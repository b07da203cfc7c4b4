using System;
using System.Collections;
using Debugging;
using id;
using pj;

namespace App.Recoding
{
    /// <summary>
    /// Narrows records of the wide layout back into the compact layout.
    /// </summary>
    internal class BlockTranscoder
    {
        internal static void TrimSegment(NameEntry entry)
        {
            byte[] data = entry.GetData();
            if (data == null || data.Length < 4)
                return;
            if (data.Length == 4)
            {
                entry.SetData(new byte[2]);
                return;
            }
            byte[] trimmed = new byte[data.Length - 2];
            Array.Copy(data, 0, trimmed, 0, 2);
            Array.Copy(data, 4, trimmed, 2, data.Length - 4);
            entry.SetData(trimmed);
        }

        public static byte[] Decode(byte[] data, int offset)
        {
            int length = data.Length;
            int end = length;
            int tableStart = end;
            bool framed = false;
            BitWriter output = null;
            int tableLength = 0;
            if (offset == -1)
            {
                offset = 4;
                length = BitConverter.ToInt32(data, 0);
                if (length < 0 || length > data.Length - 4)
                    throw new ArgumentOutOfRangeException("data");
                end = 4 + length;
                if (end < data.Length)
                {
                    tableLength = BitConverter.ToInt32(data, end);
                    tableStart = end + 4;
                }
                framed = true;
                output = new BitWriter(length + 4);
            }
            else
            {
                output = new BitWriter(data.Length);
            }
            if (tableStart >= data.Length)
                tableLength = 0;
            if (tableLength < 0 || tableLength > data.Length - tableStart)
                throw new ArgumentOutOfRangeException("data");

            BitWriter table = null;
            if (tableLength != 0)
            {
                table = new BitWriter(tableLength);
                DecodeTable(data, tableStart, tableLength, table);
            }

            ArrayList pending = new ArrayList();
            DecodeRecords(data, offset, end, output, pending);
            for (int i = 0; i < pending.Count; i++)
            {
                int[] entry = (int[])pending[i];
                output.WriteAt(entry[2], BitConverter.GetBytes(entry[1] - entry[0] - entry[3]), 0, 2);
            }

            int size = output.GetLength();
            if (size > 65535)
                return new byte[] { 2, 0, 28, 42 };

            if (framed)
            {
                size += tableLength != 0 ? table.GetLength() : 0;
                byte[] result = new byte[size + 2];
                Array.Copy(BitConverter.GetBytes((ushort)output.GetLength()), 0, result, 0, 2);
                output.CopyTo(result, 2);
                if (tableLength != 0)
                    table.CopyTo(result, output.GetLength() + 2);
                return result;
            }

            byte[] plain = new byte[size];
            output.CopyTo(plain, 0);
            return plain;
        }

        private static bool FitsShortForm(int firstWord, int firstByte, int secondWord, int secondByte)
        {
            if (firstWord == 0 && secondWord == 1048575)
            {
                if (firstByte <= 255)
                    return secondByte > 255;
                return true;
            }
            if (firstByte == 0 && secondByte == 16383)
            {
                if (firstWord <= 65535)
                    return secondWord > 65535;
                return true;
            }
            if (firstWord <= 65535 && secondWord <= 65535 && firstByte <= 255 && secondByte <= 255)
                return true;
            return false;
        }

        private static void UpdatePendingLengths(ArrayList pending, int pos, int shrink, BitWriter output)
        {
            if (pending.Count == 0)
                return;
            for (int i = 0; i < pending.Count; i++)
            {
                int[] entry = (int[])pending[i];
                if (pos >= entry[0])
                {
                    if (pos >= entry[1])
                    {
                        if (entry[3] != 0)
                            output.WriteAt(entry[2], BitConverter.GetBytes(entry[1] - entry[0] - entry[3]), 0, 2);
                        pending.RemoveAt(i--);
                    }
                    else
                    {
                        entry[3] += shrink;
                    }
                }
            }
        }

        private static int DecodeRecords(byte[] data, int pos, int end, BitWriter output, ArrayList pending)
        {
            while (pos < end)
            {
                switch (data[pos])
                {
                    case 1:
                    case 2:
                        {
                            int word = BitConverter.ToInt32(data, pos + 1);
                            int small = DebugHelpers.ReadUInt14Value(data, pos + 5);
                            if (word <= 65535 && small <= 255)
                            {
                                output.WriteBytes(data, pos, 3);
                                output.WriteBytes(data, pos + 5, 2);
                            }
                            else
                            {
                                output.WriteByte(42);
                                output.WriteZeros(4);
                            }
                            pos += 7;
                            break;
                        }
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                        {
                            output.WriteByte(data[pos]);
                            pos++;
                            break;
                        }
                    case 23:
                        {
                            int count = BitConverter.ToUInt16(data, pos + 1);
                            output.WriteByte(data[pos]);
                            output.WriteByte(data[pos + 1]);
                            output.WriteByte(1);
                            output.WriteBytes(data, pos + 3, count * 2);
                            pos += (ushort)(count * 2 + 3);
                            break;
                        }
                    case 24:
                        {
                            if (data[pos + 1] == 25)
                            {
                                output.WriteBytes(data, pos, 14);
                                pos += 14;
                            }
                            else if (data[pos + 1] == 29)
                            {
                                output.WriteBytes(data, pos, 6);
                                pos += 6;
                            }
                            else
                            {
                                output.WriteByte(data[pos]);
                                pos++;
                            }
                            break;
                        }
                    case 25:
                        {
                            int step = 4;
                            byte kind = data[pos + 1];
                            switch (kind)
                            {
                                case 4:
                                    {
                                        ushort contentLength = BitConverter.ToUInt16(data, pos + 4);
                                        step = contentLength + 4;
                                        output.WriteBytes(data, pos, step);
                                        int count = BitConverter.ToUInt16(data, pos + 2);
                                        for (int i = 0; i < count; i++)
                                        {
                                            int at = pos + 6 + i * 2;
                                            int[] entry = new int[4];
                                            entry[0] = at + 2;
                                            int blockLength = BitConverter.ToUInt16(data, at);
                                            entry[1] = at + 2 + blockLength;
                                            entry[2] = output.GetLength() - (count - i) * 2;
                                            pending.Add(entry);
                                        }
                                        pos += step;
                                        break;
                                    }
                                case 2:
                                case 8:
                                    {
                                        output.WriteBytes(data, pos, step);
                                        int blockLength = BitConverter.ToUInt16(data, pos + 2);
                                        pos += 4;
                                        int[] entry = new int[4];
                                        entry[0] = pos;
                                        entry[1] = pos + blockLength;
                                        entry[2] = output.GetLength() - 2;
                                        pending.Add(entry);
                                        break;
                                    }
                                default:
                                    output.WriteBytes(data, pos, step);
                                    pos += step;
                                    break;
                            }
                            break;
                        }
                    case 28:
                    case 29:
                        {
                            output.WriteBytes(data, pos, 2);
                            pos += 2;
                            break;
                        }
                    case 31:
                        {
                            output.WriteBytes(data, pos, 9);
                            pos += 9;
                            break;
                        }
                    case 32:
                    case 64:
                    case 96:
                        {
                            output.WriteBytes(data, pos, 8);
                            pos += 15;
                            break;
                        }
                    case 30:
                    case 33:
                    case 65:
                    case 97:
                        {
                            output.WriteBytes(data, pos, 3);
                            pos += 3;
                            break;
                        }
                    case 34:
                    case 66:
                    case 98:
                        {
                            output.WriteBytes(data, pos, 4);
                            pos += 4;
                            break;
                        }
                    case 35:
                    case 67:
                    case 99:
                        {
                            output.WriteBytes(data, pos, 5);
                            pos += 5;
                            break;
                        }
                    case 36:
                    case 68:
                    case 100:
                        {
                            UpdatePendingLengths(pending, pos, 2, output);
                            int word = BitConverter.ToInt32(data, pos + 1);
                            int small = DebugHelpers.ReadUInt14Value(data, pos + 5);
                            if (word <= 65535 && small <= 255)
                            {
                                output.WriteBytes(data, pos, 3);
                                output.WriteBytes(data, pos + 5, 2);
                            }
                            else
                            {
                                output.WriteByte((byte)(data[pos] + 6));
                                output.WriteZeros(4);
                            }
                            pos += 7;
                            break;
                        }
                    case 37:
                    case 69:
                    case 101:
                        {
                            UpdatePendingLengths(pending, pos, 4, output);
                            int firstWord = BitConverter.ToInt32(data, pos + 1);
                            int secondWord = BitConverter.ToInt32(data, pos + 5);
                            int firstByte = DebugHelpers.ReadUInt14Value(data, pos + 9);
                            int secondByte = DebugHelpers.ReadUInt14Value(data, pos + 11);
                            if (firstWord == 0 && secondWord == 1048575)
                            {
                                if (firstByte == 0 && secondByte == 16383)
                                {
                                    output.WriteBytes(data, pos, 3);
                                    output.WriteBytes(data, pos + 5, 2);
                                    output.WriteBytes(data, pos + 9, 3);
                                    output.WriteByte((byte)(data[pos + 12] & 192));
                                }
                                else if (firstByte <= 255 && secondByte <= 255)
                                {
                                    output.WriteBytes(data, pos, 3);
                                    output.WriteBytes(data, pos + 5, 2);
                                    output.WriteBytes(data, pos + 9, 4);
                                }
                                else
                                {
                                    output.WriteByte((byte)(data[pos] + 6));
                                    output.WriteZeros(8);
                                }
                            }
                            else if (firstByte == 0 && secondByte == 16383)
                            {
                                if (firstWord <= 65535 && firstWord <= 65535)
                                {
                                    output.WriteBytes(data, pos, 3);
                                    output.WriteBytes(data, pos + 5, 2);
                                    output.WriteBytes(data, pos + 9, 3);
                                    output.WriteByte((byte)(data[pos + 12] & 192));
                                }
                                else
                                {
                                    output.WriteByte((byte)(data[pos] + 6));
                                    output.WriteZeros(8);
                                }
                            }
                            else if (!FitsShortForm(firstWord, firstByte, secondWord, secondByte))
                            {
                                output.WriteByte((byte)(data[pos] + 6));
                                output.WriteZeros(8);
                            }
                            else
                            {
                                output.WriteBytes(data, pos, 3);
                                output.WriteBytes(data, pos + 5, 2);
                                output.WriteBytes(data, pos + 9, 4);
                            }
                            pos += 13;
                            break;
                        }
                    case 38:
                    case 39:
                    case 40:
                    case 70:
                    case 71:
                    case 72:
                    case 102:
                    case 103:
                    case 104:
                        {
                            output.WriteBytes(data, pos, 5);
                            int blockLength = BitConverter.ToUInt16(data, pos + 5);
                            int lengthAt = output.GetLength();
                            output.WriteZeros(2);
                            pos += 7;
                            pos = DecodeRecords(data, pos, pos + blockLength, output, pending);
                            output.WriteAt(lengthAt, BitConverter.GetBytes((ushort)(output.GetLength() - lengthAt - 2)), 0, 2);
                            break;
                        }
                    case 41:
                    case 73:
                    case 105:
                        {
                            output.WriteByte(data[pos]);
                            int blockLength = BitConverter.ToUInt16(data, pos + 1);
                            int lengthAt = output.GetLength();
                            output.WriteZeros(2);
                            pos += 3;
                            pos = DecodeRecords(data, pos, pos + blockLength, output, pending);
                            output.WriteAt(lengthAt, BitConverter.GetBytes((ushort)(output.GetLength() - lengthAt - 2)), 0, 2);
                            break;
                        }
                    case 42:
                    case 74:
                    case 106:
                        {
                            UpdatePendingLengths(pending, pos, 2, output);
                            output.WriteBytes(data, pos, 3);
                            output.WriteBytes(data, pos + 5, 2);
                            pos += 7;
                            break;
                        }
                    case 43:
                    case 75:
                    case 107:
                        {
                            UpdatePendingLengths(pending, pos, 4, output);
                            output.WriteBytes(data, pos, 3);
                            output.WriteBytes(data, pos + 5, 2);
                            output.WriteBytes(data, pos + 9, 4);
                            pos += 13;
                            break;
                        }
                    case 44:
                    case 76:
                    case 108:
                        {
                            UpdatePendingLengths(pending, pos, 2, output);
                            output.WriteBytes(data, pos, 3);
                            output.WriteByte(data[pos + 5]);
                            output.WriteByte((byte)(data[pos + 6] & 192));
                            pos += 7;
                            break;
                        }
                    case 45:
                    case 77:
                    case 109:
                        {
                            UpdatePendingLengths(pending, pos, 4, output);
                            output.WriteBytes(data, pos, 3);
                            output.WriteBytes(data, pos + 5, 2);
                            output.WriteByte(data[pos + 9]);
                            output.WriteByte((byte)(data[pos + 10] & 192));
                            output.WriteByte(data[pos + 11]);
                            output.WriteByte((byte)(data[pos + 12] & 192));
                            pos += 13;
                            break;
                        }
                    default:
                        {
                            output.WriteByte(data[pos++]);
                            break;
                        }
                    case 57:
                    case 89:
                    case 121:
                        {
                            output.WriteBytes(data, pos, 7);
                            pos += 7;
                            break;
                        }
                    case 58:
                    case 90:
                    case 122:
                        {
                            UpdatePendingLengths(pending, pos, 2, output);
                            int word = BitConverter.ToInt32(data, pos + 3);
                            int small = DebugHelpers.ReadUInt14Value(data, pos + 7);
                            if (word <= 65535 && small <= 255)
                            {
                                output.WriteBytes(data, pos, 5);
                                output.WriteBytes(data, pos + 7, 2);
                            }
                            else
                            {
                                output.WriteByte((byte)(data[pos] + 2));
                                output.WriteBytes(data, pos + 1, 2);
                                output.WriteZeros(6);
                            }
                            pos += 9;
                            break;
                        }
                    case 59:
                    case 91:
                    case 123:
                        {
                            UpdatePendingLengths(pending, pos, 4, output);
                            int firstWord = BitConverter.ToInt32(data, pos + 3);
                            int secondWord = BitConverter.ToInt32(data, pos + 7);
                            int firstByte = DebugHelpers.ReadUInt14Value(data, pos + 11);
                            int secondByte = DebugHelpers.ReadUInt14Value(data, pos + 13);
                            if (firstWord == 0 && secondWord == 1048575)
                            {
                                if (firstByte == 0 && secondByte == 16383)
                                {
                                    output.WriteBytes(data, pos, 5);
                                    output.WriteBytes(data, pos + 7, 2);
                                    output.WriteBytes(data, pos + 11, 3);
                                    output.WriteByte((byte)(data[pos + 14] & 192));
                                }
                                else if (firstByte <= 255 && secondByte <= 255)
                                {
                                    output.WriteBytes(data, pos, 5);
                                    output.WriteBytes(data, pos + 7, 2);
                                    output.WriteBytes(data, pos + 11, 4);
                                }
                                else
                                {
                                    output.WriteByte((byte)(data[pos] + 2));
                                    output.WriteBytes(data, pos + 1, 2);
                                    output.WriteZeros(8);
                                }
                            }
                            else if (firstByte == 0 && secondByte == 16383)
                            {
                                if (firstWord <= 65535 && firstWord <= 65535)
                                {
                                    output.WriteBytes(data, pos, 5);
                                    output.WriteBytes(data, pos + 7, 2);
                                    output.WriteBytes(data, pos + 11, 3);
                                    output.WriteByte((byte)(data[pos + 14] & 192));
                                }
                                else
                                {
                                    output.WriteByte((byte)(data[pos] + 2));
                                    output.WriteBytes(data, pos + 1, 2);
                                    output.WriteZeros(8);
                                }
                            }
                            else if (!FitsShortForm(firstWord, firstByte, secondWord, secondByte))
                            {
                                output.WriteByte((byte)(data[pos] + 2));
                                output.WriteBytes(data, pos + 1, 2);
                                output.WriteZeros(8);
                            }
                            else
                            {
                                output.WriteBytes(data, pos, 5);
                                output.WriteBytes(data, pos + 7, 2);
                                output.WriteBytes(data, pos + 11, 4);
                            }
                            pos += 15;
                            break;
                        }
                    case 60:
                    case 92:
                    case 124:
                        {
                            UpdatePendingLengths(pending, pos, 2, output);
                            output.WriteBytes(data, pos, 5);
                            output.WriteBytes(data, pos + 7, 2);
                            pos += 9;
                            break;
                        }
                    case 61:
                    case 93:
                    case 125:
                        {
                            UpdatePendingLengths(pending, pos, 4, output);
                            output.WriteBytes(data, pos, 5);
                            output.WriteBytes(data, pos + 7, 2);
                            output.WriteBytes(data, pos + 11, 4);
                            pos += 15;
                            break;
                        }
                }
            }
            return pos;
        }

        private static void DecodeTable(byte[] data, int pos, int length, BitWriter table)
        {
            int end = pos + length;
            while (pos < end)
            {
                int columns = BitConverter.ToInt32(data, pos);
                int rows = BitConverter.ToInt32(data, pos + 4);
                if (columns < 1 || columns > 256 || rows < 1 || rows > 65536)
                    throw new ArgumentOutOfRangeException("data");
                pos += 8;
                table.WriteByte((byte)(columns - 1));
                table.WriteBytes(BitConverter.GetBytes((ushort)(rows - 1)), 0, 2);
                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < columns; column++)
                    {
                        switch (data[pos])
                        {
                            case 0:
                                table.WriteByte(1);
                                table.WriteBytes(data, pos + 1, 8);
                                pos += 9;
                                break;
                            case 1:
                                {
                                    int textLength = BitConverter.ToUInt16(data, pos + 1);
                                    table.WriteByte(2);
                                    if (textLength == 0)
                                    {
                                        table.WriteZeros(2);
                                    }
                                    else
                                    {
                                        table.WriteBytes(data, pos + 1, 2);
                                        table.WriteByte(1);
                                        table.WriteBytes(data, pos + 3, textLength * 2);
                                    }
                                    pos += 3 + textLength * 2;
                                    break;
                                }
                            case 2:
                                table.WriteByte(4);
                                table.WriteByte(data[pos + 1]);
                                table.WriteZeros(7);
                                pos += 2;
                                break;
                            case 4:
                                table.WriteByte(16);
                                table.WriteByte(data[pos + 1]);
                                table.WriteZeros(7);
                                pos += 5;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
