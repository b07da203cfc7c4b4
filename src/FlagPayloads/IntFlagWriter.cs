/*
 * Builds a 5-byte payload: the given int in bytes 0-3 in BitConverter byte order, then 1 or 0 for
 * flag in byte 4.
 */
namespace FlagPayloads
{
    using System;

    internal class IntFlagWriter : bpa.PacketBase
    {
      internal IntFlagWriter(int value, bool flag)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x16b;
        this.lhs = new byte[5];
        Array.Copy(BitConverter.GetBytes(value), 0, this.lhs, 0, 4);
        if (flag)
        {
          this.lhs[4] = 1;
        }
        else
        {
          this.lhs[4] = 0;
        }
      }
    }
}
