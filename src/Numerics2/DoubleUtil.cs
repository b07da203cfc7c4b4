/*
 * Static wrappers over double: hashing, rounding with midpoints away from zero, and parsing text
 * with invariant-culture formatting whatever the current locale.
 */
using System;

#pragma warning disable 169
namespace Numerics2
{
	internal class DoubleUtil
	{
		DoubleUtil() { Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17(); }

		public static int HashDouble(double value) => 
			value.GetHashCode();

		public static double RoundAwayFromZero(double value, int digits) => 
			Math.Round(value, digits, MidpointRounding.AwayFromZero);

		public static double ParseInvariantDouble(string text) => 
			double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
	}
}
