/*
 * Builds a 6-byte payload: the filter's index in bytes 0-3, then flags in byte 4, with bit 1 for
 * GetDisabled and bit 2 when GetEnabled is false. A disabled filter that is not enabled gives 3;
 * byte 5 stays zero.
 */
namespace FlaggedPayloads
{
    using Grid.Filters;
    using System;

    internal class FlaggedIntWriter : bpa.PacketBase
    {
      internal FlaggedIntWriter(ColumnFilter filter)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0xa3;
        this.lhs = new byte[6];
        Array.Copy(BitConverter.GetBytes(filter.GetIndex()), 0, this.lhs, 0, 4);
        byte num = 0;
        if (filter.GetDisabled())
        {
          num = (byte) (num | 1);
        }
        if (!filter.GetEnabled())
        {
          num = (byte) (num | 2);
        }
        this.lhs[4] = num;
      }
    }
}
