/*
 * Builds the fixed-size record, packet id 2197, that describes a sort over an area: its option
 * bits, the area bounds and the number of sort levels.
 */
using System;
using Network.Packets;
using Spreadsheet.Sorting;
using Spreadsheet2;
using Geometry3;

namespace Notes
{
    internal class CommentRecord: PacketBase
    {
        internal CommentRecord()
        {
            this.SetPacketId(2197);
        }

        internal void WriteRecord(SortOperation sort, Extent area)
        {
            this.SetPayloadLength(38);
            this.Payload = new byte[(int)this.GetPayloadLength()];
            // Bytes 0–1 repeat the packet id little-endian: 149 + 8 × 256 = 2197.
            this.Payload[0] = 149;
            this.Payload[1] = 8;
            if (sort.SortByRows) this.Payload[12] |= 1;
            if (sort.IgnoreCase) this.Payload[12] |= 2;
            if (sort.label != null && sort.label != "") this.Payload[12] |= 4;
            byte source = 0;
            if (sort.GetSource() is Range2) source = 2;
            // Source code 2 for a Range2 source, otherwise 0, lands in bits 3–4; for example, rows
            // plus a Range2 source gives 1 | 16 = 17.
            this.Payload[12] |= (byte)(source << 3);
            Array.Copy(BitConverter.GetBytes(area.RowStart), 0, this.Payload, 14, 4);
            Array.Copy(BitConverter.GetBytes(area.RowEnd), 0, this.Payload, 18, 4);
            Array.Copy(BitConverter.GetBytes(area.ColumnStart), 0, this.Payload, 22, 4);
            Array.Copy(BitConverter.GetBytes(area.ColumnEnd), 0, this.Payload, 26, 4);
            Array.Copy(BitConverter.GetBytes(sort.GetSortLevels().Count), 0, this.Payload, 30, 4);
        }
    }
}
