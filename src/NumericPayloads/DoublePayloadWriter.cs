/*
 * Builds a 12-byte payload from a dynamic value: its Kind in bytes 0-3 and its double content in
 * bytes 4-11.
 */
namespace NumericPayloads
{
    using Expressions;
    using System;

    internal class DoublePayloadWriter : bpa.PacketBase
    {
      internal DoublePayloadWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x170;
      }

      internal void WriteDoubleRecord(DynamicValue value)
      {
        this.lhs = new byte[12];
        Array.Copy(BitConverter.GetBytes(value.Kind), 0, this.lhs, 0, 4);
        // The unboxing cast throws unless agwa holds a boxed double.
        Array.Copy(BitConverter.GetBytes((double) value.agwa), 0, this.lhs, 4, 8);
      }
    }
}
