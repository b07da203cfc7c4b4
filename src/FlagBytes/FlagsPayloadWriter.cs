/*
 * Builds a 10-byte payload: byte 0 is 1 when Bit9Set is true, bytes 2-5 hold ReferenceSize, and
 * bytes 1 and 6-9 stay zero.
 */
namespace FlagBytes
{
    using System;

    internal class FlagsPayloadWriter : bpa.PacketBase
    {
      internal FlagsPayloadWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x8d;
      }

      internal void WriteFlagsRecord(Spreadsheet3.Sheet sheet)
      {
        this.lhs = new byte[10];
        byte num = 0;
        if (sheet.Bit9Set())
        {
          num = (byte) (num | 1);
        }
        this.lhs[0] = num;
        Array.Copy(BitConverter.GetBytes(sheet.ReferenceSize()), 0, this.lhs, 2, 4);
      }
    }
}
