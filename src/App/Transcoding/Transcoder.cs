using System;
using System.Text;
using id;
using pj;

namespace App.Transcoding
{
    /// <summary>
    /// Expands records of the compact layout into the wide layout.
    /// </summary>
    internal class Transcoder
    {
        internal static void PadSegment(NameEntry entry)
        {
            byte[] data = entry.GetData();
            if (data == null || data.Length < 2)
                return;
            if (data.Length == 2)
            {
                entry.SetData(new byte[4]);
                return;
            }
            byte[] padded = new byte[data.Length + 2];
            Array.Copy(data, 0, padded, 0, 2);
            Array.Copy(data, 2, padded, 4, data.Length - 2);
            entry.SetData(padded);
        }

        public static byte[] Encode(byte[] data, int offset, int wordOffset, int byteOffset, bool useFlags)
        {
            int length = data.Length;
            int end = length;
            int tablePos = end;
            bool framed = false;
            BitWriter output = null;
            BitWriter table = null;
            if (offset == -1)
            {
                offset = 2;
                length = BitConverter.ToUInt16(data, 0);
                end = length + 2;
                tablePos = end;
                output = new BitWriter(length * 2);
                if (tablePos != data.Length)
                    table = new BitWriter(data.Length - tablePos);
                framed = true;
            }
            else
            {
                output = new BitWriter(length * 2);
            }

            EncodeRecords(data, offset, tablePos, end, output, table, wordOffset, byteOffset, useFlags);

            if (framed)
            {
                int size = 4 + output.GetLength() + 4 + (table == null ? 0 : table.GetLength());
                byte[] result = new byte[size];
                Array.Copy(BitConverter.GetBytes(output.GetLength()), 0, result, 0, 4);
                output.CopyTo(result, 4);
                int tableAt = 4 + output.GetLength();
                if (table != null)
                {
                    Array.Copy(BitConverter.GetBytes(table.GetLength()), 0, result, tableAt, 4);
                    table.CopyTo(result, tableAt + 4);
                }
                return result;
            }

            byte[] plain = new byte[output.GetLength()];
            output.CopyTo(plain, 0);
            return plain;
        }

        private static int[] EncodeRecords(byte[] data, int pos, int tablePos, int end, BitWriter output, BitWriter table,
            int wordOffset, int byteOffset, bool useFlags)
        {
            while (pos < end)
            {
                switch (data[pos])
                {
                    case 1:
                    case 2:
                        {
                            output.WriteBytes(data, pos, 3);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 3, 2);
                            pos += 5;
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
                            byte count = data[pos + 1];
                            if (count == 0)
                            {
                                output.WriteBytes(data, pos, 2);
                                output.WriteByte(0);
                                pos += 3;
                            }
                            else if (data[pos + 2] == 0)
                            {
                                // single-byte text is widened to two bytes per character
                                output.WriteBytes(data, pos, 3);
                                byte[] wide = new byte[count * 2];
                                for (int i = 0; i < count; i++)
                                    wide[i * 2] = data[pos + 3 + i];
                                output.WriteBytes(wide, 0, wide.Length);
                                pos += count + 3;
                            }
                            else
                            {
                                output.WriteBytes(data, pos, 2);
                                output.WriteByte(0);
                                output.WriteBytes(data, pos + 3, count * 2);
                                pos += count * 2 + 3;
                            }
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
                            int step;
                            byte kind = data[pos + 1];
                            switch (kind)
                            {
                                case 1:
                                case 16:
                                    step = 4;
                                    output.WriteBytes(data, pos, 4);
                                    break;
                                case 4:
                                    ushort contentLength = BitConverter.ToUInt16(data, pos + 4);
                                    step = contentLength + 4;
                                    break;
                                default:
                                    step = 4;
                                    break;
                            }
                            pos += step;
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
                            output.WriteByte(data[pos]);
                            output.WriteZeros(14);
                            tablePos = EncodeTable(data, tablePos, table);
                            pos += 8;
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
                    case 37:
                    case 69:
                    case 101:
                        {
                            output.WriteBytes(data, pos, 3);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 3, 2);
                            if (data[pos + 1] == 0 && data[pos + 2] == 0 && data[pos + 3] == 255 && data[pos + 4] == 255)
                            {
                                output.WriteByte(15);
                                output.WriteZeros(1);
                            }
                            else
                            {
                                output.WriteZeros(2);
                            }
                            if (data[pos + 5] == 0 && data[pos + 7] == 255)
                            {
                                output.WriteBytes(data, pos + 5, 3);
                                output.WriteByte((byte)(data[pos + 8] | 63));
                            }
                            else
                            {
                                output.WriteBytes(data, pos + 5, 4);
                            }
                            pos += 9;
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
                            int[] state = EncodeRecords(data, pos, tablePos, pos + blockLength, output, table, wordOffset, byteOffset, useFlags);
                            pos = state[0];
                            tablePos = state[1];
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
                            int[] state = EncodeRecords(data, pos, tablePos, pos + blockLength, output, table, wordOffset, byteOffset, useFlags);
                            pos = state[0];
                            tablePos = state[1];
                            output.WriteAt(lengthAt, BitConverter.GetBytes((ushort)(output.GetLength() - lengthAt - 2)), 0, 2);
                            break;
                        }
                    case 36:
                    case 42:
                    case 68:
                    case 74:
                    case 100:
                    case 106:
                        {
                            output.WriteBytes(data, pos, 3);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 3, 2);
                            pos += 5;
                            break;
                        }
                    case 43:
                    case 75:
                    case 107:
                        {
                            output.WriteBytes(data, pos, 3);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 3, 2);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 5, 4);
                            pos += 9;
                            break;
                        }
                    case 44:
                    case 76:
                    case 108:
                        {
                            output.WriteByte(data[pos]);
                            pos++;
                            EncodePoint(data, pos, output, wordOffset, byteOffset);
                            pos += 4;
                            break;
                        }
                    case 45:
                    case 77:
                    case 109:
                        {
                            EncodeRectangle(data, pos, output, wordOffset, byteOffset);
                            pos += 9;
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
                            if (useFlags)
                            {
                                output.WriteBytes(data, pos, 3);
                                pos += 3;
                                EncodePoint(data, pos, output, wordOffset, byteOffset);
                                pos += 4;
                            }
                            else
                            {
                                output.WriteBytes(data, pos, 5);
                                output.WriteZeros(2);
                                output.WriteBytes(data, pos + 5, 2);
                                pos += 7;
                            }
                            break;
                        }
                    case 59:
                    case 91:
                    case 123:
                        {
                            output.WriteBytes(data, pos, 5);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 5, 2);
                            if (data[pos + 3] == 0 && data[pos + 4] == 0 && data[pos + 5] == 255 && data[pos + 6] == 255)
                            {
                                output.WriteByte(15);
                                output.WriteZeros(1);
                            }
                            else
                            {
                                output.WriteZeros(2);
                            }
                            if (data[pos + 7] == 0 && data[pos + 9] == 255)
                            {
                                output.WriteBytes(data, pos + 7, 3);
                                output.WriteByte((byte)(data[pos + 10] | 63));
                            }
                            else
                            {
                                output.WriteBytes(data, pos + 7, 4);
                            }
                            pos += 11;
                            break;
                        }
                    case 60:
                    case 92:
                    case 124:
                        {
                            output.WriteBytes(data, pos, 5);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 5, 2);
                            pos += 7;
                            break;
                        }
                    case 61:
                    case 93:
                    case 125:
                        {
                            output.WriteBytes(data, pos, 5);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 5, 2);
                            output.WriteZeros(2);
                            output.WriteBytes(data, pos + 7, 4);
                            pos += 11;
                            break;
                        }
                }
            }

            int[] result = new int[2];
            result[0] = pos;
            result[1] = tablePos;
            return result;
        }

        private static void EncodePoint(byte[] data, int pos, BitWriter output, int wordOffset, int byteOffset)
        {
            bool wordFixed = (data[pos + 3] & 128) == 0;
            bool byteFixed = (data[pos + 3] & 64) == 0;
            int word = BitConverter.ToUInt16(data, pos);
            if (!wordFixed && word + wordOffset > 65535)
            {
                output.WriteBytes(data, pos, 2);
                output.WriteByte(15);
                output.WriteZeros(1);
            }
            else
            {
                output.WriteBytes(data, pos, 2);
                output.WriteZeros(2);
            }
            pos += 2;
            if (!byteFixed && data[pos] + byteOffset > 255)
            {
                output.WriteByte(data[pos]);
                output.WriteByte((byte)(data[pos + 1] | 63));
                return;
            }
            output.WriteBytes(data, pos, 2);
        }

        private static void EncodeRectangle(byte[] data, int pos, BitWriter output, int wordOffset, int byteOffset)
        {
            output.WriteByte(data[pos]);
            pos++;
            bool firstWordFixed = (data[pos + 5] & 128) == 0;
            bool firstByteFixed = (data[pos + 5] & 64) == 0;
            bool secondWordFixed = (data[pos + 7] & 128) == 0;
            bool secondByteFixed = (data[pos + 7] & 64) == 0;

            int word = BitConverter.ToUInt16(data, pos);
            if (!firstWordFixed && wordOffset + word > 65535)
            {
                output.WriteBytes(data, pos, 2);
                output.WriteByte(15);
                output.WriteZeros(1);
            }
            else
            {
                output.WriteBytes(data, pos, 2);
                output.WriteZeros(2);
            }
            pos += 2;

            word = BitConverter.ToUInt16(data, pos);
            if (!secondWordFixed && wordOffset + word > 65535)
            {
                output.WriteBytes(data, pos, 2);
                output.WriteByte(15);
                output.WriteZeros(1);
            }
            else
            {
                output.WriteBytes(data, pos, 2);
                output.WriteZeros(2);
            }
            pos += 2;

            if (!firstByteFixed && data[pos] + byteOffset > 255)
            {
                output.WriteByte(data[pos]);
                output.WriteByte((byte)(data[pos + 1] | 63));
            }
            else
            {
                output.WriteBytes(data, pos, 2);
            }
            pos += 2;

            if (!secondByteFixed && data[pos] + byteOffset > 255)
            {
                output.WriteByte(data[pos]);
                output.WriteByte((byte)(data[pos + 1] | 63));
            }
            else
            {
                output.WriteBytes(data, pos, 2);
            }
        }

        private static int EncodeTable(byte[] data, int pos, BitWriter table)
        {
            int columns = data[pos] + 1;
            int rows = BitConverter.ToUInt16(data, pos + 1) + 1;
            pos += 3;
            table.WriteBytes(BitConverter.GetBytes(columns), 0, 4);
            table.WriteBytes(BitConverter.GetBytes(rows), 0, 4);
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    switch (data[pos])
                    {
                        case 16:
                            table.WriteByte(4);
                            table.WriteByte(data[pos + 1]);
                            table.WriteZeros(3);
                            pos += 9;
                            break;
                        case 0:
                            table.WriteByte(1);
                            table.WriteZeros(2);
                            pos += 9;
                            break;
                        case 1:
                            pos++;
                            table.WriteByte(0);
                            table.WriteBytes(data, pos, 8);
                            pos += 8;
                            break;
                        case 2:
                            {
                                pos++;
                                int textLength = BitConverter.ToUInt16(data, pos);
                                if (textLength != 0)
                                {
                                    table.WriteByte(1);
                                    string text;
                                    if (data[pos + 2] == 0)
                                    {
                                        text = Encoding.GetEncoding(28591).GetString(data, pos + 3, textLength);
                                        pos += 3 + textLength;
                                    }
                                    else
                                    {
                                        text = Encoding.Unicode.GetString(data, pos + 3, textLength * 2);
                                        pos += 3 + textLength * 2;
                                    }
                                    table.WriteBytes(BitConverter.GetBytes(textLength), 0, 2);
                                    table.WriteBytes(Encoding.Unicode.GetBytes(text), 0, textLength * 2);
                                }
                                else
                                {
                                    table.WriteByte(1);
                                    table.WriteZeros(2);
                                    pos += 3;
                                }
                                break;
                            }
                        case 4:
                            table.WriteByte(2);
                            table.WriteByte(data[pos + 1]);
                            pos += 9;
                            break;
                        default:
                            break;
                    }
                }
            }
            return pos;
        }
    }
}
