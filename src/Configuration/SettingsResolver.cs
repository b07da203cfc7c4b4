/*
 * Parses text into a number or date result and swaps separator characters between the locale's set
 * and an invariant '.' and ',' form. Every method reads its formatters and locale data afresh from
 * the context it is given, and keeps no state between calls.
 */
using System;

namespace Configuration
{
	internal class SettingsResolver
	{
		/// <summary>
		/// Number parsing runs first, so text that both parsers accept comes back as a number.
		/// Returns null when neither parses, or when the date converts to a negative serial under
		/// cprov.Is1904DateSystem().
		/// </summary>
		public static Results.ParseResult TryGetCachedValue(string format, apt.CalcContext cprov)
		{
			// Parse's return value is only tested for null. The result handed back comes from the
			// same parser instance through GetResult, so that instance holds the parsed value.
			Parsing3.NumberParser imageCache = cprov.GetNumberFormats().DateFormatter();
			object imageN = imageCache.Parse(format);
			if (imageN != null)
			{
				return imageCache.GetResult();
			}
			App.DateParsing.DateTimeParser definedCache = cprov.GetNumberFormats().TimeFormatter();
			imageN = definedCache.ParseText(format);
			if (imageN != null)
			{
				// A non-null ParseText result is cast to DateTime, so any other object type throws
				// InvalidCastException here.
				if (App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)imageN, cprov.Is1904DateSystem()) < 0.0)
				{
					return null;
				}
				return definedCache.GetOutput();
			}
			else
			{
				return null;
			}
		}

		public static Masking.MaskBuffer ReadStoredValue(object obj, string intType, apt.CalcContext dataset)
		{
			return dataset.GetNumberFormats().FormatWithPattern(intType, obj, false);
		}

		internal static string NormalizeDecimalSeparator(string str, apt.CalcContext cprov)
		{
			if (!cprov.GetNumberFormats().LocaleData().UsesInvariantSeparators())
			{
				char modify = cprov.GetNumberFormats().LocaleData().Quote();
				char modify2 = cprov.GetNumberFormats().LocaleData().Escape();
				char[] cval = str.ToCharArray();
				int i = 0;
				bool isEnable = false;
				// The Quote() character becomes '.' and the Escape() character becomes ','. Any
				// other character goes to SkipSegment, which must return an index past i or this
				// loop never ends. When nothing matched, the same string instance comes back.
				while (i < cval.Length)
				{
					if (cval[i] == modify)
					{
						cval[i] = '.';
						isEnable = true;
					}
					else
					{
						if (cval[i] == modify2)
						{
							cval[i] = ',';
							isEnable = true;
						}
						else
						{
							i = Conversion2.FormatParserBase.SkipSegment(cval, i, cval.Length);
							continue;
						}
					}
					i++;
				}
				if (isEnable)
				{
					return new string(cval);
				}
			}
			return str;
		}

		internal static string ApplyCultureSeparators(string str, apt.CalcContext cprov)
		{
			if (!cprov.GetNumberFormats().LocaleData().UsesInvariantSeparators())
			{
				char ch = cprov.GetNumberFormats().LocaleData().Quote();
				char ch2 = cprov.GetNumberFormats().LocaleData().Escape();
				char[] chArray = str.ToCharArray();
				int index = 0;
				bool flag = false;
				while (index < chArray.Length)
				{
					// The mapping runs the other way: '.' becomes Quote() and ';' becomes
					// Escape(). For example, if Quote() were ',', "1.5" would become "1,5". Other
					// characters are skipped through SkipSegment, as in NormalizeDecimalSeparator.
					if (chArray[index] == '.')
					{
						chArray[index] = ch;
						flag = true;
					}
					else
					{
						if (chArray[index] == ';')
						{
							chArray[index] = ch2;
							flag = true;
						}
						else
						{
							index = Conversion2.FormatParserBase.SkipSegment(chArray, index, chArray.Length);
							continue;
						}
					}
					index++;
				}
				if (flag)
				{
					return new string(chArray);
				}
			}
			return str;
		}
	}
}
