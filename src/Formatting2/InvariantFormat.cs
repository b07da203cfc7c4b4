/*
 * Static helpers that format and parse numbers and dates with the invariant culture, so the output
 * does not change with the machine's regional settings. Each format pattern comes from
 * FeatureFlags.atbh.
 */
using System;
using System.Globalization;
using Config2;

namespace Formatting2
{
	internal class InvariantFormat
	{
		/// <summary>
		/// Private so the class is never instantiated; every member is static.
		/// </summary>
		private InvariantFormat()
		{
		}

		static InvariantFormat()
		{
			// Filled once, before any member of the class is first used.
			InvariantFormat.formatNames = new string[]
			{
				FeatureFlags.atbh(212944),
				FeatureFlags.atbh(212954),
				FeatureFlags.atbh(212968),
				FeatureFlags.atbh(212984),
				FeatureFlags.atbh(213002),
				FeatureFlags.atbh(213022),
				FeatureFlags.atbh(213044),
				FeatureFlags.atbh(213068),
				FeatureFlags.atbh(213094),
				FeatureFlags.atbh(213122),
				FeatureFlags.atbh(213152)
			};
		}

		public static string FormatDate(DateTime value)
		{
			return value.ToString(FeatureFlags.atbh(212706), 
				CultureInfo.InvariantCulture);
		}

		public static double ParseDouble(string text)
		{
			// Float accepts a sign, a decimal point, an exponent and surrounding white space, but
			// no thousands separators.
			return double.Parse(text, NumberStyles.Float, 
				CultureInfo.InvariantCulture);
		}

		public static int ParseHexInt(string text)
		{
			// HexNumber accepts hex digits only, without a 0x prefix.
			return int.Parse(text, NumberStyles.HexNumber, 
				CultureInfo.InvariantCulture);
		}

		public static string FormatDouble(double value)
		{
			return value.ToString(FeatureFlags.atbh(212750), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatInt(int value)
		{
			return value.ToString(FeatureFlags.atbh(212826), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatIntPadded(int value)
		{
			return value.ToString(FeatureFlags.atbh(212832), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatIntWide(int value)
		{
			return value.ToString(FeatureFlags.atbh(212840), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatIntAlt(int value)
		{
			return value.ToString(FeatureFlags.atbh(212848), 
				CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// With no pattern, this uses the default general format.
		/// </summary>
		public static string FormatDoubleInvariant(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string FormatDoubleFixed(double value)
		{
			return value.ToString(FeatureFlags.atbh(212856), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatSingle(float value)
		{
			// The float is widened to double before formatting.
			return ((double)value).ToString(FeatureFlags.atbh(212882), 
				CultureInfo.InvariantCulture);
		}

		public static string FormatSingleExtended(float value)
		{
			return ((double)value).ToString(FeatureFlags.atbh(212906), 
				CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only codes 22 and 14 yield a name. Any other code returns null, and variant is not
		/// consulted.
		/// </summary>
		public static string LookupFormatName(int code, int variant)
		{
			switch (code)
			{
			case 22:
				return FeatureFlags.atbh(212932);
			case 14:
				return FeatureFlags.atbh(212938);
			}
			return null;
		}

		private static readonly string[] formatNames;
	}
}
