using System;

namespace FloatingPoint {
	/// <summary> A helper class to deal with floating-point numbers.
	/// 
	/// </summary>
	internal class FloatComparer {
		/// <summary>
		/// ulp is the gap below 1.0, about 1.11e-16; ulp2 is about 2.22e-16; fudge is about
		/// 2.22e-15.
		/// </summary>
		static FloatComparer() {
            ulp = UlpDistance(1.0);
			ulp2 = UlpSize(1.0);
			fudge = 10 * ulp2;
		}
		
		/// <summary> Returns the value of the least significant bit
		/// in the mantissa of the argument. This gives
		/// the absolute difference between this value and the
		/// next value of smaller magnitude which has a different
		/// floating-point representation.
		/// 
		/// To be consistent with Java's Math.ulp, we return
		/// NaN for an infinite or NaN argument.
		/// </summary>
		public static double UlpDistance(double d) {
			
			if (Double.IsInfinity(d) || Double.IsNaN(d)) {
				return System.Double.NaN;
			}
			
			
			long bits = System.BitConverter.DoubleToInt64Bits(d);
			
			// Positive zero steps to the smallest positive subnormal, about 4.9e-324.
			if (bits == 0) {
				// zero
				bits += 1;
				
				double result = System.BitConverter.Int64BitsToDouble(bits);
				return result - d;
			}
			
			// Decrementing the bits moves one step toward zero for both signs, so the result is
			// the positive gap below the magnitude of d.
			if (bits-- < 0) {
				// negative zero or negative number
				return System.BitConverter.Int64BitsToDouble(bits) - d;
			}
			return d - System.BitConverter.Int64BitsToDouble(bits);
		}
		
		/// <summary> Returns two times the value returned by UlpDistance
		/// for the argument.
		/// </summary>
		public static double UlpSize(double d) {
			return 2.0 * UlpDistance(d);
		}
		
		/// <summary> Returns whether two numbers are equal to a given relative precision.
		/// </summary>
		public static bool IsWithinTolerance(double x, double y, double ulpy, double fudge) {
			// handle special values; the strange structure and order of these checks
			// is to catch NaNs in x and/or y.
			if (x == 0.0 && Math.Abs(y) < fudge || y == 0.0 && Math.Abs(x) < fudge)
				return true;
			// Relative test: |ulpy| < fudge × max(|x|, |y|). With the default fudge, 1.0 and 1.0 +
			// 1e-15 are equal, but 1.0 and 1.0 + 1e-14 are not. A NaN makes both tests false.
			return Math.Abs(ulpy) < fudge * System.Math.Max(Math.Abs(x), Math.Abs(y));
		}

		/// <summary> Returns whether two numbers are equal to a reasonable default precision.
		/// </summary>
		public static bool AreEqual(double x, double y) {
			// x - y is passed as ulpy, so the difference itself is tested against the relative
			// bound.
			return IsWithinTolerance(x, y, x - y, fudge);
		}

		public static readonly double ulp;
		public static readonly double ulp2;
		public static readonly double fudge;
	}
}
