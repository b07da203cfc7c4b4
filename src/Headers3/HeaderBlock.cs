/*
 * Builds packet 290 with twelve bytes: the Timestamp as a double from DateToDouble in bytes 0–7,
 * then the Names count as an int, 0 when Names is null.
 */
using System;

namespace Headers3
{
    internal class HeaderBlock : Network.Packets.PacketBase
    {
        internal HeaderBlock(Spreadsheet.DataTable2 table)
        {
            SetPacketId(290);
            SetPayloadLength(12);
            Payload = new byte[12];
            double num = App.Spreadsheet3.SpreadsheetUtils.DateToDouble(table.Timestamp, false);
            Array.Copy(BitConverter.GetBytes(num), 0, Payload, 0, 8);
            int count = (table.Names != null) ? table.Names.Count : 0;
            Array.Copy(BitConverter.GetBytes(count), 0, Payload, 8, 4);
        }
    }
}
