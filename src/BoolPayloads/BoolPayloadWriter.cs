/*
 * Builds a 5-byte payload from a dynamic value: its Kind in bytes 0-3, then 1 or 0 in byte 4 for
 * its boolean content.
 */
namespace BoolPayloads
{
    using Expressions;
    using System;

    internal class BoolPayloadWriter : bpa.PacketBase
    {
      internal BoolPayloadWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x171;
      }

      internal void WriteBoolRecord(DynamicValue value)
      {
        this.lhs = new byte[5];
        Array.Copy(BitConverter.GetBytes(value.Kind), 0, this.lhs, 0, 4);
        // The cast throws if agwa does not hold a boxed bool.
        bool flag = (bool) value.agwa;
        this.lhs[4] = flag ? ((byte) 1) : ((byte) 0);
      }
    }
}
