/*
 * Builds a payload from a string-valued dynamic value: Kind in bytes 0-3, then the string through
 * WritePrefixedString from offset 4. The size is 8 bytes plus two per character, so "abc" gives 14
 * bytes.
 */
namespace TextPayloads
{
    using Expressions;
    using System;

    internal class StringValueWriter : bpa.PacketBase
    {
      internal StringValueWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x173;
      }

      internal void WriteStringRecord(DynamicValue value)
      {
        // A non-string agwa makes this cast throw.
        string expression = (string) value.agwa;
        this.lhs = new byte[8 + (expression.Length * 2)];
        Array.Copy(BitConverter.GetBytes(value.Kind), 0, this.lhs, 0, 4);
        int index = 4;
        Records9.RecordSerializer.WritePrefixedString(this.lhs, ref index, expression);
      }
    }
}
