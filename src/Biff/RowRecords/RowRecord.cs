/*
 * Builds a 16-byte row record (packet id 520) from an EventList row. It holds the row's index, the
 * first column and the end column as SheetWriter passes them, the first two bytes of its Duration,
 * and its Flags at bytes 12 to 15; bytes 8 to 11 stay zero.
 */
using System;

namespace Biff.RowRecords
{
    /// <summary>
    /// Row record
    /// </summary>
    internal class RowRecord : Network.Packets.PacketBase
    {
        internal RowRecord()
        {
            SetPacketId(520);
            SetPayloadLength(0x10);
            this.Payload = new byte[GetPayloadLength()];
        }

        internal void SetRowInfo(App.Sequencing.EventList row, int firstColumn, int lastColumn)
        {
            Array.Copy(BitConverter.GetBytes((ushort)row.trackIndex), 0, this.Payload, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, this.Payload, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, this.Payload, 4, 2);
            Array.Copy(BitConverter.GetBytes(row.Duration()), 0, this.Payload, 6, 2);
            int options = row.Flags();
            // Bits 12 to 15 move to bits 28 to 31 and are cleared from the low half, and the
            // input's own bits 28 to 31 are dropped: 0x00003100 becomes 0x30000100.
            options = ((options & 0xF000) << 16) | (options & 0x0FFF0FFF);
            Array.Copy(BitConverter.GetBytes(options), 0, this.Payload, 12, 4);
        }
    }
}
