/*
 * Builds a 1212 record from an unlocked SurfaceBuffer for SheetWriter. It has an 8-byte header
 * with the buffer's row and column span and a cell count, followed by the buffer's formula tokens.
 */
using System;

namespace Biff.SharedRecords
{
    /// <summary>
    /// Shared formula record
    /// </summary>
    internal class SharedFormulaRecord : Network.Packets.PacketBase
    {
        internal SharedFormulaRecord()
        {
            this.SetPacketId(1212);
        }

        internal void SetSharedRange(Drawing2.SurfaceBuffer source)
        {
            byte[] formulaTokens = source.GetData();
            this.SetPayloadLength((short)(formulaTokens.Length + 8));
            this.Payload = new byte[this.GetPayloadLength()];
            Geometry3.Extent range = source.GetRegion();
            Array.Copy(BitConverter.GetBytes((ushort)range.RowStart), 0, this.Payload, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.RowEnd), 0, this.Payload, 2, 2);
            this.Payload[4] = (byte)range.ColumnStart;
            this.Payload[5] = (byte)range.ColumnEnd;
            // The cell count is the span's rows times its columns, stored in one byte: rows 2 to 4
            // and columns 1 to 3 give 3 × 3 = 9. Byte 6 stays zero.
            this.Payload[7] = (byte)((range.RowEnd - range.RowStart + 1) * (range.ColumnEnd - range.ColumnStart + 1));
            Array.Copy(formulaTokens, 0, this.Payload, 8, formulaTokens.Length);
        }
    }
}
