/*
 * Translates between integer locale codes, a LanguageId enum, CultureInfo objects and culture-name
 * parts, and tests codes against two fixed sets. ToLcid and FromLcid are paired switch tables over
 * the same code values. GetLcid splits a CultureInfo name on hyphens and passes the pieces to
 * GetLcidFromCultureName, which tries a region table before a language table. Four entry points
 * first call Config2.FeatureFlags.atbg, each with its own argument, and return a fixed result when
 * that call is true. No state is kept between calls.
 */
using System;
using anj;

#pragma warning disable 169
namespace BitTests;

/// <summary>
/// Every lookup member is static, so callers use them without creating an instance.
/// </summary>
internal class LocaleMapper
{
	/// <summary>
	/// This is an exact membership test over fourteen codes, not a low-byte check. For example,
	/// 16393 has low byte 9 (16393 = 16384 + 9) but returns false here, even though
	/// IsSamePrimaryLanguage(16393, 1033) is true.
	/// </summary>
	public static bool IsEnglishCulture(int culture)
	{
		// When this flag call returns true, every input is reported as not English before the
		// switch runs.
		if(Config2.FeatureFlags.atbg(4232)) return false;
		switch(culture)
		{
		default:
			return false;

		// Every listed value has low byte 9, for example 2057 = 2048 + 9. The set includes 9,
		// which the language fallback of GetLcidFromCultureName can return, and codes such as
		// 1033, 2057 and 4105 that ToLcid and the region table produce.
		case 1033 or 2057 or 4105 or 6153 or 9 or 3081 or 5129 or 7177 or 8201 or 9225 or 10249 or 11273 or 12297 or 13321:
			return true;
		}
	}

	/// <summary>
	/// This is an exact membership test over eleven codes with no feature-flag gate, so its answer
	/// never depends on Config2.
	/// </summary>
	public static bool IsEastAsianCulture(int culture)
	{
		switch(culture)
		{
		default:
			return false;

		// The set covers the ToLcid results for Taiwan, Japan, Korea and China (1028, 1041, 1042,
		// 2052) and the region-table results 4, 31748, 3076, 5124 and 4100. It also covers 17 and
		// 18, which the language-only fallback of GetLcidFromCultureName can return.
		case 1028 or 1041 or 1042 or 2052 or 3076 or 31748 or 4 or 5124 or 17 or 18 or 4100:
			return true;
		}
	}

	/// <summary>
	/// Only the low eight bits of each code are compared. 1033 &amp; 255 = 9 and 2057 &amp; 255 =
	/// 9, so those two match; 1033 and 1036 (low bytes 9 and 12) do not.
	/// </summary>
	public static bool IsSamePrimaryLanguage(short first, short second) =>
		(first&255) == (second&255);

	/// <summary>
	/// Each named LanguageId maps to one fixed code. Any value without a case, including one not
	/// listed, leaves the switch and yields 0, so callers must treat 0 as "no mapping".
	/// </summary>
	public static short ToLcid(LanguageId language)
	{
		// When this flag call returns true, every language yields 0, the same result as an
		// unmapped one.
		if(Config2.FeatureFlags.atbg(4236)) return 0;
		switch(language)
		{
		case LanguageId.UnitedStates: return 1033;
		case LanguageId.Canada: return 4105;
		// International shares 1033 with UnitedStates, so
		// FromLcid(ToLcid(LanguageId.International)) gives UnitedStates. With both flag calls
		// false, every other case here has its own code and maps back to the same LanguageId
		// through FromLcid.
		case LanguageId.International: return 1033;
		case LanguageId.Russia: return 1049;
		case LanguageId.Egypt: return 3073;
		case LanguageId.Greece: return 1032;
		case LanguageId.Netherlands: return 1043;
		case LanguageId.Belgium: return 2067;
		case LanguageId.France: return 1036;
		case LanguageId.Spain: return 3082;
		case LanguageId.Hungary: return 1038;
		case LanguageId.Italy: return 1040;
		case LanguageId.Switzerland: return 2055;
		case LanguageId.Austria: return 3079;
		case LanguageId.UnitedKingdom: return 2057;
		case LanguageId.Denmark: return 1030;
		case LanguageId.Sweden: return 1053;
		case LanguageId.Norway: return 1044;
		case LanguageId.Poland: return 1045;
		case LanguageId.Germany: return 1031;
		case LanguageId.Mexico: return 2058;
		case LanguageId.Brazil: return 1046;
		case LanguageId.Australia: return 3081;
		case LanguageId.NewZealand: return 5129;
		case LanguageId.Thailand: return 1054;
		case LanguageId.Japan: return 1041;
		case LanguageId.Korea: return 1042;
		case LanguageId.Vietnam: return 1066;
		case LanguageId.China: return 2052;
		case LanguageId.Turkey: return 1055;
		case LanguageId.India: return 16393;
		case LanguageId.Algeria: return 5121;
		case LanguageId.Morocco: return 6145;
		case LanguageId.Libya: return 4097;
		case LanguageId.Portugal: return 2070;
		case LanguageId.Iceland: return 1039;
		case LanguageId.Finland: return 1035;
		case LanguageId.CzechRepublic: return 1029;
		case LanguageId.Taiwan: return 1028;
		case LanguageId.Lebanon: return 12289;
		case LanguageId.Jordan: return 11265;
		case LanguageId.Syria: return 10241;
		case LanguageId.Iraq: return 2049;
		case LanguageId.Kuwait: return 13313;
		case LanguageId.SaudiArabia: return 1025;
		case LanguageId.UnitedArabEmirates: return 14337;
		case LanguageId.Israel: return 1037;
		case LanguageId.Qatar: return 16385;
		case LanguageId.Iran: return 1065;
		}
		// Reached for any LanguageId the switch does not list; no exception is thrown.
		return 0;
	}

	/// <summary>
	/// Inverts the ToLcid table. A code that only GetLcidFromCultureName produces, such as 1052 or
	/// 54, has no case and gives LanguageId.None.
	/// </summary>
	public static LanguageId FromLcid(short lcid)
	{
		// When this flag call returns true, every code yields None, the same result as an unknown
		// code.
		if(Config2.FeatureFlags.atbg(4240)) return LanguageId.None;

		// The mask turns the sign-extended short into its unsigned 16-bit value, so (short)-1
		// becomes 65535. Every case label is at most 16393, so any negative argument ends as
		// LanguageId.None.
		switch(lcid&65535)
		{
		case 1025: return LanguageId.SaudiArabia;
		case 1028: return LanguageId.Taiwan;
		case 1029: return LanguageId.CzechRepublic;
		case 1030: return LanguageId.Denmark;
		case 1031: return LanguageId.Germany;
		case 1032: return LanguageId.Greece;
		case 1033: return LanguageId.UnitedStates;
		case 1035: return LanguageId.Finland;
		case 1036: return LanguageId.France;
		case 1037: return LanguageId.Israel;
		case 1038: return LanguageId.Hungary;
		case 1039: return LanguageId.Iceland;
		case 1040: return LanguageId.Italy;
		case 1041: return LanguageId.Japan;
		case 1042: return LanguageId.Korea;
		case 1043: return LanguageId.Netherlands;
		case 1044: return LanguageId.Norway;
		case 1045: return LanguageId.Poland;
		case 1046: return LanguageId.Brazil;
		case 1049: return LanguageId.Russia;
		case 1053: return LanguageId.Sweden;
		case 1054: return LanguageId.Thailand;
		case 1055: return LanguageId.Turkey;
		case 1065: return LanguageId.Iran;
		case 1066: return LanguageId.Vietnam;
		case 2049: return LanguageId.Iraq;
		case 2052: return LanguageId.China;
		case 2055: return LanguageId.Switzerland;
		case 2057: return LanguageId.UnitedKingdom;
		case 2058: return LanguageId.Mexico;
		case 2067: return LanguageId.Belgium;
		case 2070: return LanguageId.Portugal;
		case 3073: return LanguageId.Egypt;
		case 3079: return LanguageId.Austria;
		case 3081: return LanguageId.Australia;
		case 3082: return LanguageId.Spain;
		case 4097: return LanguageId.Libya;
		case 4105: return LanguageId.Canada;
		case 5121: return LanguageId.Algeria;
		case 5129: return LanguageId.NewZealand;
		case 6145: return LanguageId.Morocco;
		case 10241: return LanguageId.Syria;
		case 11265: return LanguageId.Jordan;
		case 12289: return LanguageId.Lebanon;
		case 13313: return LanguageId.Kuwait;
		case 14337: return LanguageId.UnitedArabEmirates;
		case 16385: return LanguageId.Qatar;
		case 16393: return LanguageId.India;
		}
		// Also reached for 0, the "no mapping" result of ToLcid and GetLcidFromCultureName.
		return LanguageId.None;
	}

	/// <summary>
	/// The mask turns a negative short into its unsigned value before the CultureInfo(int, bool)
	/// constructor runs; true requests the user's overrides of the culture settings. No value is
	/// checked first, so an identifier the constructor rejects surfaces as its exception here.
	/// </summary>
	public static System.Globalization.CultureInfo CreateCultureInfo(short lcid) =>
		new System.Globalization.CultureInfo(lcid&65535, true);

	/// <summary>
	/// The culture is reduced to its name, and at most the first three hyphen-separated parts are
	/// passed on. For "en-US" the call becomes ("en", "US", null); parts after the third are
	/// ignored.
	/// </summary>
	public static short GetLcid(System.Globalization.CultureInfo culture)
	{
		string name = culture.Name;

		// The separator array holds the single character '-', so Split breaks the name only at
		// hyphens.
		char[] separators = new char[1];
		separators[0] = '-';
		// Split always returns at least one element, so parts[0] always exists. An empty name, as
		// the invariant culture has, yields one empty string, which the next method treats as no
		// language, giving 0 unless its flag branch fires.
		string[] parts = name.Split(separators);
		// Missing region or variant parts become null, and GetLcidFromCultureName tests for null
		// before using them.
		return GetLcidFromCultureName(parts[0], parts.Length>1 ? parts[1] : null, parts.Length>2 ? parts[2] : null);
	}

	/// <summary>
	/// Resolves a code in three stages: an optional flag short-circuit, then the upper-cased region
	/// checked against an ordered run of atbh values, then the lower-cased language against another
	/// run. The first match returns, and 0 means nothing matched. Language or variant refines the
	/// result only for certain regions.
	/// </summary>
	public static short GetLcidFromCultureName(string language, string region, string variant)
	{
		// When this flag call returns true, both tables are skipped and only 2068 or 1044 can
		// result. The choice uses the same atbh(153522) comparison as the region branch that
		// returns those two codes. ToLower is called on language without a null check here, so
		// this branch requires a non-null language.
		if(Config2.FeatureFlags.atbg(4244))
		{
			if(language.ToLower().Equals(Config2.FeatureFlags.atbh(153522))) return 2068;
			return 1044;
		}
		// A null or empty region goes straight to the language table. A non-empty region that
		// matches nothing also falls through to that table rather than returning 0.
		if(region is not null && !region.Equals(""))
		{
			// Upper-casing once means every comparison below sees the same text; ToUpper applies
			// the current culture's casing rules.
			region = region.ToUpper();
			// Checks run top to bottom and return on the first match. An entry added after an
			// existing one with equal atbh text would never be reached, so order matters when
			// values repeat.
			if (region.Equals(Config2.FeatureFlags.atbh(152672))) return 14337;
			if (region.Equals(Config2.FeatureFlags.atbh(152680))) return 1052;
			if (region.Equals(Config2.FeatureFlags.atbh(152688))) return 1067;
			if (region.Equals(Config2.FeatureFlags.atbh(152696))) return 11274;
			if (region.Equals(Config2.FeatureFlags.atbh(152704))) return 3079;
			if (region.Equals(Config2.FeatureFlags.atbh(152712))) return 3081;
			// For this region the variant is tested before the default: a matching variant gives
			// 2092, while a null or unmatched variant gives 1068.
			if (region.Equals(Config2.FeatureFlags.atbh(152720)))
			{
				if(variant is not null && variant.ToLower().Equals(Config2.FeatureFlags.atbh(152728))) return 2092;
				return 1068;
			}
			// Here the language, not the variant, refines the result: a match gives 2060, while a
			// null or unmatched language gives 2067.
			if (region.Equals(Config2.FeatureFlags.atbh(152740)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(152748))) return 2060;
				return 2067;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(152756))) return 1026;
			if (region.Equals(Config2.FeatureFlags.atbh(152764))) return 15361;
			if (region.Equals(Config2.FeatureFlags.atbh(152772))) return 2110;
			if (region.Equals(Config2.FeatureFlags.atbh(152780))) return 16394;
			if (region.Equals(Config2.FeatureFlags.atbh(152788))) return 1046;
			if (region.Equals(Config2.FeatureFlags.atbh(152796))) return 1059;
			if (region.Equals(Config2.FeatureFlags.atbh(152804))) return 10249;
			if (region.Equals(Config2.FeatureFlags.atbh(152812)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(152820))) return 3084;
				return 4105;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(152828))) return 9225;
			// Two language alternatives are tested in order, 4108 then 2064. The result falls back
			// to 2055 when language is null or matches neither.
			if (region.Equals(Config2.FeatureFlags.atbh(152836)))
			{
				if(language is not null)
				{
					// Reassigning language to its lower-case form does not affect the language
					// stage below, because every path in this branch returns.
					language = language.ToLower();
					if(language.Equals(Config2.FeatureFlags.atbh(152844))) return 4108;
					if(language.Equals(Config2.FeatureFlags.atbh(152852))) return 2064;
				}
				return 2055;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(152860))) return 4;
			if (region.Equals(Config2.FeatureFlags.atbh(152870))) return 31748;
			if (region.Equals(Config2.FeatureFlags.atbh(152880))) return 13322;
			if (region.Equals(Config2.FeatureFlags.atbh(152888))) return 2052;
			if (region.Equals(Config2.FeatureFlags.atbh(152896))) return 9226;
			if (region.Equals(Config2.FeatureFlags.atbh(152904))) return 5130;
			if (region.Equals(Config2.FeatureFlags.atbh(152912))) return 1029;
			if (region.Equals(Config2.FeatureFlags.atbh(152920))) return 1031;
			if (region.Equals(Config2.FeatureFlags.atbh(152928))) return 1030;
			if (region.Equals(Config2.FeatureFlags.atbh(152936))) return 7178;
			if (region.Equals(Config2.FeatureFlags.atbh(152944))) return 5121;
			if (region.Equals(Config2.FeatureFlags.atbh(152952))) return 12298;
			if (region.Equals(Config2.FeatureFlags.atbh(152960))) return 1061;
			if (region.Equals(Config2.FeatureFlags.atbh(152968))) return 3073;
			// Three language alternatives, tested in order, give 1027, 1069 or 1110; otherwise the
			// result is 3082.
			if (region.Equals(Config2.FeatureFlags.atbh(152976)))
			{
				if(language is not null)
				{
					language = language.ToLower();
					if(language.Equals(Config2.FeatureFlags.atbh(152984))) return 1027;
					if(language.Equals(Config2.FeatureFlags.atbh(152992))) return 1069;
					if(language.Equals(Config2.FeatureFlags.atbh(153000))) return 1110;
				}
				return 3082;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153008)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153016))) return 2077;
				return 1035;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153024))) return 1080;
			if (region.Equals(Config2.FeatureFlags.atbh(153032))) return 1036;
			if (region.Equals(Config2.FeatureFlags.atbh(153040))) return 2057;
			if (region.Equals(Config2.FeatureFlags.atbh(153048))) return 1079;
			if (region.Equals(Config2.FeatureFlags.atbh(153056))) return 1032;
			if (region.Equals(Config2.FeatureFlags.atbh(153064))) return 4106;
			if (region.Equals(Config2.FeatureFlags.atbh(153072))) return 3076;
			if (region.Equals(Config2.FeatureFlags.atbh(153080))) return 18442;
			if (region.Equals(Config2.FeatureFlags.atbh(153088))) return 1050;
			if (region.Equals(Config2.FeatureFlags.atbh(153096))) return 1038;
			if (region.Equals(Config2.FeatureFlags.atbh(153104))) return 1057;
			if (region.Equals(Config2.FeatureFlags.atbh(153112))) return 6153;
			if (region.Equals(Config2.FeatureFlags.atbh(153120))) return 1037;
			// This region has the longest refinement, nine language values before the fallback
			// 16393. The region entries right after it return the same nine codes in the same
			// order (1095 through 1098), but only when the region text itself matches.
			if (region.Equals(Config2.FeatureFlags.atbh(153128)))
			{
				if(language is not null)
				{
					language = language.ToLower();
					if(language.Equals(Config2.FeatureFlags.atbh(153136))) return 1095;
					if(language.Equals(Config2.FeatureFlags.atbh(153144))) return 1081;
					if(language.Equals(Config2.FeatureFlags.atbh(153152))) return 1099;
					if(language.Equals(Config2.FeatureFlags.atbh(153160))) return 1111;
					if(language.Equals(Config2.FeatureFlags.atbh(153170))) return 1102;
					if(language.Equals(Config2.FeatureFlags.atbh(153178))) return 1094;
					if(language.Equals(Config2.FeatureFlags.atbh(153186))) return 1103;
					if(language.Equals(Config2.FeatureFlags.atbh(153194))) return 1097;
					if(language.Equals(Config2.FeatureFlags.atbh(153202))) return 1098;
				}
				return 16393;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153210))) return 1095;
			if (region.Equals(Config2.FeatureFlags.atbh(153218))) return 1081;
			if (region.Equals(Config2.FeatureFlags.atbh(153226))) return 1099;
			if (region.Equals(Config2.FeatureFlags.atbh(153234))) return 1111;
			if (region.Equals(Config2.FeatureFlags.atbh(153242))) return 1102;
			if (region.Equals(Config2.FeatureFlags.atbh(153250))) return 1094;
			if (region.Equals(Config2.FeatureFlags.atbh(153258))) return 1103;
			if (region.Equals(Config2.FeatureFlags.atbh(153266))) return 1097;
			if (region.Equals(Config2.FeatureFlags.atbh(153274))) return 1098;
			if (region.Equals(Config2.FeatureFlags.atbh(153282))) return 2049;
			if (region.Equals(Config2.FeatureFlags.atbh(153290))) return 1065;
			if (region.Equals(Config2.FeatureFlags.atbh(153298))) return 1039;
			if (region.Equals(Config2.FeatureFlags.atbh(153306))) return 1040;
			if (region.Equals(Config2.FeatureFlags.atbh(153314))) return 8201;
			if (region.Equals(Config2.FeatureFlags.atbh(153322))) return 11265;
			if (region.Equals(Config2.FeatureFlags.atbh(153330))) return 1041;
			if (region.Equals(Config2.FeatureFlags.atbh(153338))) return 1089;
			if (region.Equals(Config2.FeatureFlags.atbh(153346))) return 1088;
			if (region.Equals(Config2.FeatureFlags.atbh(153354))) return 1042;
			if (region.Equals(Config2.FeatureFlags.atbh(153362))) return 13313;
			if (region.Equals(Config2.FeatureFlags.atbh(153370))) return 1087;
			if (region.Equals(Config2.FeatureFlags.atbh(153378))) return 12289;
			if (region.Equals(Config2.FeatureFlags.atbh(153386))) return 5127;
			if (region.Equals(Config2.FeatureFlags.atbh(153394))) return 1063;
			if (region.Equals(Config2.FeatureFlags.atbh(153402)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153410))) return 5132;
				return 4103;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153418))) return 1062;
			if (region.Equals(Config2.FeatureFlags.atbh(153426))) return 4097;
			if (region.Equals(Config2.FeatureFlags.atbh(153434))) return 6145;
			if (region.Equals(Config2.FeatureFlags.atbh(153442))) return 6156;
			if (region.Equals(Config2.FeatureFlags.atbh(153450))) return 1071;
			if (region.Equals(Config2.FeatureFlags.atbh(153458))) return 1104;
			if (region.Equals(Config2.FeatureFlags.atbh(153466))) return 5124;
			if (region.Equals(Config2.FeatureFlags.atbh(153474))) return 1125;
			if (region.Equals(Config2.FeatureFlags.atbh(153482))) return 2058;
			if (region.Equals(Config2.FeatureFlags.atbh(153490))) return 1086;
			if (region.Equals(Config2.FeatureFlags.atbh(153498))) return 19466;
			if (region.Equals(Config2.FeatureFlags.atbh(153506))) return 1043;
			// This branch makes the same 2068-or-1044 choice, on the same atbh(153522) comparison,
			// as the flag branch at the start of the method.
			if (region.Equals(Config2.FeatureFlags.atbh(153514)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153522))) return 2068;
				return 1044;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153530))) return 5129;
			if (region.Equals(Config2.FeatureFlags.atbh(153538))) return 8193;
			if (region.Equals(Config2.FeatureFlags.atbh(153546))) return 6154;
			if (region.Equals(Config2.FeatureFlags.atbh(153554))) return 10250;
			if (region.Equals(Config2.FeatureFlags.atbh(153562))) return 13321;
			if (region.Equals(Config2.FeatureFlags.atbh(153570))) return 1056;
			if (region.Equals(Config2.FeatureFlags.atbh(153578))) return 1045;
			if (region.Equals(Config2.FeatureFlags.atbh(153586))) return 20490;
			if (region.Equals(Config2.FeatureFlags.atbh(153594))) return 2070;
			if (region.Equals(Config2.FeatureFlags.atbh(153602))) return 15370;
			if (region.Equals(Config2.FeatureFlags.atbh(153610))) return 16385;
			if (region.Equals(Config2.FeatureFlags.atbh(153618))) return 1048;
			if (region.Equals(Config2.FeatureFlags.atbh(153626)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153634))) return 1092;
				return 1049;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153642))) return 1025;
			if (region.Equals(Config2.FeatureFlags.atbh(153650))) return 1053;
			if (region.Equals(Config2.FeatureFlags.atbh(153658))) return 4100;
			if (region.Equals(Config2.FeatureFlags.atbh(153666))) return 1060;
			if (region.Equals(Config2.FeatureFlags.atbh(153674))) return 1051;
			// A matching variant gives 3098, otherwise 2074. The language table can also return
			// 3098, so that code is reachable with or without a region match.
			if (region.Equals(Config2.FeatureFlags.atbh(153682)))
			{
				if(variant is not null && variant.ToLower().Equals(Config2.FeatureFlags.atbh(153690))) return 3098;
				return 2074;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153702))) return 17418;
			if (region.Equals(Config2.FeatureFlags.atbh(153710)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153718))) return 10241;
				return 1114;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153726))) return 1054;
			if (region.Equals(Config2.FeatureFlags.atbh(153734))) return 7169;
			if (region.Equals(Config2.FeatureFlags.atbh(153742))) return 1055;
			if (region.Equals(Config2.FeatureFlags.atbh(153750))) return 11273;
			if (region.Equals(Config2.FeatureFlags.atbh(153758))) return 1028;
			if (region.Equals(Config2.FeatureFlags.atbh(153766))) return 1058;
			if (region.Equals(Config2.FeatureFlags.atbh(153774))) return 1033;
			if (region.Equals(Config2.FeatureFlags.atbh(153782))) return 14346;
			// A matching variant gives 2115; a null or unmatched variant gives 1091.
			if (region.Equals(Config2.FeatureFlags.atbh(153790)))
			{
				if(variant is not null && variant.ToLower().Equals(Config2.FeatureFlags.atbh(153798))) return 2115;
				return 1091;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153810))) return 8202;
			if (region.Equals(Config2.FeatureFlags.atbh(153818))) return 1066;
			if (region.Equals(Config2.FeatureFlags.atbh(153826))) return 9217;
			if (region.Equals(Config2.FeatureFlags.atbh(153834)))
			{
				if(language is not null && language.ToLower().Equals(Config2.FeatureFlags.atbh(153842))) return 1078;
				return 7177;
			}
			if (region.Equals(Config2.FeatureFlags.atbh(153850))) return 12297;
		}
		// This stage is reached when region was null, empty or unmatched. A null or empty language
		// here ends at 0; otherwise language is lower-cased with the current culture's rules
		// before matching.
		if(language is not null && !language.Equals(""))
		{
			language = language.ToLower();
			// Most language-only results are below 256, such as 54, 1 and 44, but 1044, 2068,
			// 3098, 2052 and 1077 are returned in full, so callers cannot assume a result under
			// 256. The small values still match full codes under IsSamePrimaryLanguage; for
			// example, 9 matches 1033 because both have low byte 9.
			if (language.Equals(Config2.FeatureFlags.atbh(153858))) return 54;
			if (language.Equals(Config2.FeatureFlags.atbh(153866))) return 1;
			if (language.Equals(Config2.FeatureFlags.atbh(153874))) return 44;
			if (language.Equals(Config2.FeatureFlags.atbh(153882))) return 35;
			if (language.Equals(Config2.FeatureFlags.atbh(153890))) return 2;
			if (language.Equals(Config2.FeatureFlags.atbh(153898))) return 3;
			if (language.Equals(Config2.FeatureFlags.atbh(153906))) return 5;
			if (language.Equals(Config2.FeatureFlags.atbh(153914))) return 6;
			if (language.Equals(Config2.FeatureFlags.atbh(153922))) return 7;
			if (language.Equals(Config2.FeatureFlags.atbh(153930))) return 101;
			if (language.Equals(Config2.FeatureFlags.atbh(153940))) return 8;
			if (language.Equals(Config2.FeatureFlags.atbh(153948))) return 9;
			if (language.Equals(Config2.FeatureFlags.atbh(153956))) return 10;
			if (language.Equals(Config2.FeatureFlags.atbh(153964))) return 37;
			if (language.Equals(Config2.FeatureFlags.atbh(153972))) return 45;
			if (language.Equals(Config2.FeatureFlags.atbh(153980))) return 56;
			if (language.Equals(Config2.FeatureFlags.atbh(153988))) return 41;
			if (language.Equals(Config2.FeatureFlags.atbh(153996))) return 11;
			if (language.Equals(Config2.FeatureFlags.atbh(154004))) return 12;
			if (language.Equals(Config2.FeatureFlags.atbh(154012))) return 86;
			if (language.Equals(Config2.FeatureFlags.atbh(154020))) return 71;
			if (language.Equals(Config2.FeatureFlags.atbh(154028))) return 13;
			if (language.Equals(Config2.FeatureFlags.atbh(154036))) return 57;
			if (language.Equals(Config2.FeatureFlags.atbh(154044))) return 26;
			if (language.Equals(Config2.FeatureFlags.atbh(154052))) return 14;
			if (language.Equals(Config2.FeatureFlags.atbh(154060))) return 43;
			if (language.Equals(Config2.FeatureFlags.atbh(154068))) return 33;
			if (language.Equals(Config2.FeatureFlags.atbh(154076))) return 15;
			if (language.Equals(Config2.FeatureFlags.atbh(154084))) return 16;
			if (language.Equals(Config2.FeatureFlags.atbh(154092))) return 17;
			if (language.Equals(Config2.FeatureFlags.atbh(154100))) return 55;
			if (language.Equals(Config2.FeatureFlags.atbh(154108))) return 63;
			if (language.Equals(Config2.FeatureFlags.atbh(154116))) return 75;
			if (language.Equals(Config2.FeatureFlags.atbh(154124))) return 18;
			if (language.Equals(Config2.FeatureFlags.atbh(154132))) return 87;
			if (language.Equals(Config2.FeatureFlags.atbh(154142))) return 64;
			if (language.Equals(Config2.FeatureFlags.atbh(154150))) return 38;
			if (language.Equals(Config2.FeatureFlags.atbh(154158))) return 39;
			if (language.Equals(Config2.FeatureFlags.atbh(154166))) return 47;
			if (language.Equals(Config2.FeatureFlags.atbh(154174))) return 62;
			if (language.Equals(Config2.FeatureFlags.atbh(154182))) return 78;
			if (language.Equals(Config2.FeatureFlags.atbh(154190))) return 80;
			if (language.Equals(Config2.FeatureFlags.atbh(154198))) return 20;
			// 1044 and 2068 here are the same two codes that the flag branch and one region branch
			// choose between.
			if (language.Equals(Config2.FeatureFlags.atbh(154206))) return 1044;
			if (language.Equals(Config2.FeatureFlags.atbh(154214))) return 19;
			if (language.Equals(Config2.FeatureFlags.atbh(154222))) return 2068;
			if (language.Equals(Config2.FeatureFlags.atbh(154230))) return 70;
			if (language.Equals(Config2.FeatureFlags.atbh(154238))) return 21;
			if (language.Equals(Config2.FeatureFlags.atbh(154246))) return 22;
			if (language.Equals(Config2.FeatureFlags.atbh(154254))) return 24;
			if (language.Equals(Config2.FeatureFlags.atbh(154262))) return 25;
			if (language.Equals(Config2.FeatureFlags.atbh(154270))) return 79;
			if (language.Equals(Config2.FeatureFlags.atbh(154278))) return 27;
			if (language.Equals(Config2.FeatureFlags.atbh(154286))) return 36;
			if (language.Equals(Config2.FeatureFlags.atbh(154294))) return 28;
			if (language.Equals(Config2.FeatureFlags.atbh(154302))) return 3098;
			if (language.Equals(Config2.FeatureFlags.atbh(154310))) return 29;
			if (language.Equals(Config2.FeatureFlags.atbh(154318))) return 65;
			if (language.Equals(Config2.FeatureFlags.atbh(154326))) return 90;
			if (language.Equals(Config2.FeatureFlags.atbh(154336))) return 73;
			if (language.Equals(Config2.FeatureFlags.atbh(154344))) return 74;
			if (language.Equals(Config2.FeatureFlags.atbh(154352))) return 30;
			if (language.Equals(Config2.FeatureFlags.atbh(154360))) return 31;
			if (language.Equals(Config2.FeatureFlags.atbh(154368))) return 68;
			if (language.Equals(Config2.FeatureFlags.atbh(154376))) return 34;
			if (language.Equals(Config2.FeatureFlags.atbh(154384))) return 32;
			if (language.Equals(Config2.FeatureFlags.atbh(154392))) return 67;
			if (language.Equals(Config2.FeatureFlags.atbh(154400))) return 42;
			if (language.Equals(Config2.FeatureFlags.atbh(154408))) return 2052;
			if (language.Equals(Config2.FeatureFlags.atbh(154416))) return 1077;
		}
		// Final fallback when no stage matched. ToLcid uses the same 0 for "no mapping", and
		// FromLcid(0) gives LanguageId.None.
		return 0;
	}

	/// <summary>
	/// Construction only runs the Runtime3.Bootstrap call; the class has no instance state for an
	/// instance to carry.
	/// </summary>
	public LocaleMapper()
	{
		Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
	}
}
