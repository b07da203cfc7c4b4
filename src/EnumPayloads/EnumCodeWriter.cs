/*
 * Turns an error-valued dynamic value into a 5-byte payload: its Kind in bytes 0-3, then in byte 4
 * the one-byte code that MapEnumCode picks for the ErrorValue held in agwa.
 */
namespace EnumPayloads
{
    using Expressions;
    using bcm;
    using System;

    internal class EnumCodeWriter : bpa.PacketBase
    {
      internal EnumCodeWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 370;
      }

      internal void WriteEnumRecord(DynamicValue value)
      {
        this.lhs = new byte[5];
        Array.Copy(BitConverter.GetBytes(value.Kind), 0, this.lhs, 0, 4);
        byte b = MapEnumCode((ErrorValue) value.agwa);
        this.lhs[4] = b;
      }

      /// <summary>
      /// Maps each ErrorValue case to a fixed byte; for example, DivisionByZero gives 7 and
      /// Reference gives 0x17. Null and any unlisted value both give 0.
      /// </summary>
      internal static byte MapEnumCode(ErrorValue error)
      {
        switch (error)
        {
          case ErrorValue.DivisionByZero:
            return 7;

          case ErrorValue.NotAvailable:
            return 42;

          case ErrorValue.Name:
            return 0x1d;

          case ErrorValue.Null:
            return 0;

          case ErrorValue.Number:
            return 0x24;

          case ErrorValue.Reference:
            return 0x17;

          case ErrorValue.Value:
            return 15;
        }
        return 0;
      }
    }
}
