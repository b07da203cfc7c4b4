/*
 * Integer helpers for 16.16 fixed-point multiply and divide that round to nearest by working on
 * magnitudes and reapplying the sign, plus rounding to multiples of 64.
 */
namespace FixedPoint
{
	internal class FixedMath
	{
		internal static int MultiplyFixed(int a, int b)
		{
			int sign = 1;
			if (a < 0)
			{
				a = -a;
				sign = -1;
			}
			if (b < 0)
			{
				b = -b;
				sign = -sign;
			}
			// Adding 32768, half of 1<<16, makes the shift round: 98304 (1.5) times 131072 (2.0)
			// gives 196608 (3.0).
			int result = (int)((long)a * (long)b + 32768L >> 16);
			if (sign <= 0)
			{
				return -result;
			}
			return result;
		}

		internal static int DivideFixed(int a, int b)
		{
			int sign = 1;
			if (a < 0)
			{
				a = -a;
				sign = -1;
			}
			if (b < 0)
			{
				b = -b;
				sign = -sign;
			}
			uint result;
			if (b == 0)
			{
				// Division by zero yields the largest int magnitude, negated when exactly one
				// operand is negative.
				result = 2147483647u;
			}
			else
			{
				result = (uint)((((long)a << 16) + (long)(b >> 1)) / (long)b);
			}
			if (sign >= 0)
			{
				return (int)result;
			}
			return -(int)result;
		}

		internal static int AlignDown64(int value)
		{
			// Clearing the low six bits floors toward negative infinity: 100 gives 64 and -1 gives
			// -64, while RoundTo64 maps 95 to 64 and 96 to 128.
			return value & -64;
		}

		internal static int RoundTo64(int value)
		{
			return value + 32 & -64;
		}

		internal static int AlignUp64(int value)
		{
			return value + 63 & -64;
		}
	}
}
