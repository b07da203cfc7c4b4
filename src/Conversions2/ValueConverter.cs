/*
 * Wraps single C# casts for unboxing and numeric narrowing; no method checks its input, so
 * failures and wrap-around follow the language rules.
 */
namespace Conversions2
{
    internal class ValueConverter
    {
        internal static double ToDouble(object obj)
        {
            // Unboxing needs a boxed double exactly, so a boxed int or float throws
            // InvalidCastException.
            return (double)obj;
        }

        internal static int ToInt32(object obj)
        {
            return (int)obj;
        }

        internal static bool ToBoolean(object obj)
        {
            return (bool)obj;
        }

        internal static int DoubleToInt32(double value)
        {
            return (int)value;
        }

        internal static int UInt32ToInt32(uint value)
        {
            return (int)value;
        }

        internal static int UInt64ToInt32(ulong value)
        {
            return (int)value;
        }

        internal static double DecimalToDouble(decimal value)
        {
            return (double)value;
        }

        internal static short Int32ToInt16(int value)
        {
            // In an unchecked context only the low 16 bits are kept, so 65537 becomes 1.
            return (short)value;
        }
    }
}
