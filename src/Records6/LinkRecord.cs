/*
 * Builds the record, packet id 2175, for one sort key over an area: the descending bit, the kind
 * of key, icon pattern data or the key's text, and the area bounds. Only Icon and Values keys add
 * data past the fixed fields.
 */
using System;
using System.Text;
using Network.Packets;
using Operands;
using Conversion;
using Geometry3;
using cnl;
using ceg;

namespace Records6
{
    internal class LinkRecord: PacketBase
    {
        internal LinkRecord()
        {
            this.SetPacketId(2175);
        }

        internal void WriteRecord(Operand operand, Extent area)
        {
            // Base size is 42; text adds its UTF-16 bytes plus one marker byte, so "ab" gives 42 +
            // 4 + 1 = 47.
            int length = 42;
            byte[] textBytes = null;
            if (operand.ValueKind == ValueTag.Values)
            {
                string text = operand.Text;
                if (text != null && text != "")
                {
                    textBytes = Encoding.Unicode.GetBytes(text);
                    length += textBytes.Length + 1;
                }
            }
            this.SetPayloadLength((short)length);
            this.Payload = new byte[length];
            // Bytes 0–1 hold the packet id little-endian: 127 + 8 × 256 = 2175.
            this.Payload[0] = 127;
            this.Payload[1] = 8;
            if (operand.OperandType == OperandType.Descending) this.Payload[12] |= 1;
            switch (operand.ValueKind)
            {
                case ValueTag.Icon:
                {
                    // Icon keys set bits 1 and 2, then store the pattern code (0–16) at offset 30
                    // and its argument at offset 34.
                    this.Payload[12] |= 6;
                    Array.Copy(BitConverter.GetBytes(EnumConverter.FromFillPattern(operand.Pattern)), 0, this.Payload, 30, 4);
                    Array.Copy(BitConverter.GetBytes(operand.PatternArg), 0, this.Payload, 34, 4);
                    break;
                }

                case ValueTag.Values:
                {
                    if (textBytes != null)
                    {
                        // Stores the byte count, not the character count, at offset 38, then
                        // marker 1 at offset 42 and the text from offset 43.
                        Array.Copy(BitConverter.GetBytes(textBytes.Length), 0, this.Payload, 38, 4);
                        this.Payload[42] = 1;
                        Array.Copy(textBytes, 0, this.Payload, 43, textBytes.Length);
                    }
                    break;
                }
            }
            Array.Copy(BitConverter.GetBytes(area.RowStart), 0, this.Payload, 14, 4);
            Array.Copy(BitConverter.GetBytes(area.RowEnd), 0, this.Payload, 18, 4);
            Array.Copy(BitConverter.GetBytes(area.ColumnStart), 0, this.Payload, 22, 4);
            Array.Copy(BitConverter.GetBytes(area.ColumnEnd), 0, this.Payload, 26, 4);
        }
    }
}
