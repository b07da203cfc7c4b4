/*
 * Builds a 0x221 record from a SurfaceBuffer. The payload holds the buffer's row and column span
 * in its first six bytes, a fixed 2 at byte 6, and the buffer's formula tokens from byte 12 on.
 * SheetWriter writes one after a formula cell whose shared definition is locked.
 */
using System;

namespace Biff.ArrayRecords
{
    /// <summary>
    /// Array formula record
    /// </summary>
    internal class ArrayFormulaRecord : Network.Packets.PacketBase
    {
        internal ArrayFormulaRecord()
        {
            this.SetPacketId(0x221);
        }

        internal void SetFormulaRange(Drawing2.SurfaceBuffer source)
        {
            Geometry3.Extent range = source.GetRegion();
            byte[] formulaTokens = source.GetData();
            // The length must be set before Payload is allocated, because the array size is read
            // back through GetPayloadLength.
            this.SetPayloadLength((short)(12 + formulaTokens.Length));
            this.Payload = new byte[this.GetPayloadLength()];
            Array.Copy(formulaTokens, 0, this.Payload, 12, formulaTokens.Length);
            Array.Copy(BitConverter.GetBytes((ushort)range.RowStart), this.Payload, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.RowEnd), 0, this.Payload, 2, 2);
            this.Payload[4] = (byte)range.ColumnStart;
            this.Payload[5] = (byte)range.ColumnEnd;
            this.Payload[6] = 2;
        }
    }
}
