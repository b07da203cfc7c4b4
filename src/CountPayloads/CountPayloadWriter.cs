/*
 * Builds an 8-byte payload that holds the sheet's vertical page break count twice, first at offset
 * 0 and again at offset 4, both in BitConverter byte order.
 */
namespace CountPayloads
{
    using System;

    internal class CountPayloadWriter : bpa.PacketBase
    {
      internal CountPayloadWriter(Spreadsheet3.Sheet sheet)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x18a;
        this.lhs = new byte[8];
        Array.Copy(BitConverter.GetBytes(sheet.VerticalPageBreaks().Count), 0, this.lhs, 0, 4);
        Array.Copy(BitConverter.GetBytes(sheet.VerticalPageBreaks().Count), 0, this.lhs, 4, 4);
      }
    }
}
