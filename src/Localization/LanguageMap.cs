/*
 * Turns culture names and language ids into display names taken from two sets of configured
 * values. A culture name goes through GetLanguageDisplayName, which looks up an LCID in a
 * case-insensitive table, while a LanguageId goes through GetLanguageName and a fixed switch. Both
 * routes end in ResolveName, which picks the primary or secondary ConfigValues, tries the text
 * chosen by LocaleMapper's English or East Asian test, and otherwise reads a lookup entry chosen
 * by GetFallbackIndex. The constructor fills both tables before any lookup can run, and a separate
 * code page table answers GetIndexByName on its own.
 */
using System;
using System.Collections;
using anj;
using BitTests;
using SettingsStore;

namespace Localization
{
  /// <summary>
  /// Provides a way for using LCIDs for strings
  /// </summary>
  internal class LanguageMap
  {
    /// <summary>
    /// ResolveName chooses between these two sets with its primary flag, reading primaryText,
    /// secondaryText and the lookup indexed by GetFallbackIndex. They are internal, non-readonly
    /// fields, so other code in the assembly can replace them after construction.
    /// </summary>
    internal ConfigValues primaryValues;
    internal ConfigValues secondaryValues;
    /// <summary>
    /// Maps a culture name to an LCID and is filled once by FillCultureTable. The values are boxed
    /// ints, which GetLcidByCultureName unboxes.
    /// </summary>
    private Hashtable cultureTable;
    /// <summary>
    /// Maps a code page name to an index and is filled once by FillCodePageTable. Only
    /// GetIndexByName reads it.
    /// </summary>
    private Hashtable codePageTable;

    /// <summary>
    /// Builds both sets of values and both tables, so a new instance can answer lookups at once,
    /// though every name resolves to null until the sets hold text.
    /// </summary>
    internal LanguageMap()
    {
      primaryValues = new ConfigValues();
      secondaryValues = new ConfigValues();
      // Both tables compare keys with OrdinalIgnoreCase, so "EN-us" and "en-US" reach the same
      // entry. Hashtable.Add throws ArgumentException on a key that already exists, so every key
      // in the Fill methods must stay unique even when case is ignored, or the constructor fails.
      cultureTable = new Hashtable( StringComparer.OrdinalIgnoreCase );
      codePageTable = new Hashtable( StringComparer.OrdinalIgnoreCase );

      // The Fill calls come after the tables are created because they add straight into them. Any
      // lookup made before this point would find nothing.
      FillCultureTable();
      FillCodePageTable();
    }

    /// <summary>
    /// Returns a LCID by culture name specified
    /// </summary>
    /// <param name="cultureName">culture name</param>
    /// <returns>LCID, or -1 when unknown</returns>
    private int GetLcidByCultureName(string cultureName)
    {
      // The comparer already ignores case. ToLowerInvariant throws NullReferenceException on a null
      // name, so callers must check for null first, as GetLanguageDisplayName does.
      object oref = cultureTable[ cultureName.ToLowerInvariant() ];
      // The Hashtable indexer returns null for a missing key instead of throwing, and that null
      // becomes -1 here.
      if ( oref == null ) return -1;
      // The unboxing cast holds because FillCultureTable stores only int values.
      return ( int ) oref;
    }

    /// <summary>
    /// Returns a language name for the specified language id.
    /// </summary>
    /// <param name="language">language id</param>
    /// <param name="primary">true to use the primary values</param>
    /// <returns>language name</returns>
    internal string GetLanguageName( LanguageId language, bool primary )
    {
      // Unknown is treated as EnglishUS, so a caller with no language still gets a name, here
      // through LCID 1033.
      if ( language == LanguageId.Unknown ) language = LanguageId.EnglishUS;
      // Ids outside the switch give 0, not -1, so ResolveName does not stop early for them.
      // GetFallbackIndex(0) then returns -1, so the result can only come from a configured text,
      // and only if LocaleMapper accepts 0; otherwise it is null.
      int oref = GetLcidByLanguageId( language );
      return ResolveName( oref, primary );
    }

    /// <summary>
    /// Returns a LCID by language id
    /// </summary>
    private static int GetLcidByLanguageId( LanguageId language )
    {
      // A fixed switch instead of the culture table, so these ids never depend on how a name is
      // spelled or cased. English and EnglishInternational both map to 9, so they always resolve
      // to the same name.
      switch ( language )
      {
        case LanguageId.Italian:
          return 16;
        case LanguageId.French:
          return 12;
        case LanguageId.Spanish:
          return 10;
        case LanguageId.EnglishUS:
          return 1033;
        case LanguageId.Russian:
          return 25;
        case LanguageId.EnglishCanada:
          return 4105;
        case LanguageId.EnglishAustralia:
          return 3081;
        case LanguageId.English:
          return 9;
        case LanguageId.German:
          return 7;
        case LanguageId.ChineseSimplified:
          return 2052;
        case LanguageId.EnglishInternational:
          return 9;

        default:
          break;
      }
      // Reached by every id that has no case, including Unknown if the method is called directly.
      // GetLanguageName never passes Unknown, because it replaces it first.
      return 0;
    }

    /// <summary>
    /// Returns an index by code page name specified
    /// </summary>
    /// <param name="name">code page name</param>
    /// <returns>index, or -1 when unknown</returns>
    internal int GetIndexByName( string name )
    {
      // Same case handling as the culture table. A null name throws NullReferenceException here,
      // because no null check comes before ToUpperInvariant.
      object oref = codePageTable[ name.ToUpperInvariant() ];
      // Returns the stored index as an int, for example 1 for "Eu-437" or "EU-437". A name that is
      // not in the table gives -1.
      if ( oref == null ) return -1;
      return ( int ) oref;
    }

    /// <summary>
    /// Maps an LCID to an index into the lookup of the chosen ConfigValues. ResolveName uses it
    /// when the English or East Asian text gave nothing. Only the four listed LCIDs have an index,
    /// and every other value, including 0 and -1, yields -1, which ResolveName reads as no
    /// fallback.
    /// </summary>
    private int GetFallbackIndex( int lcid )
    {
      // For example, 17 and 1041 share index 51, while 1028 and 2052 each get their own index, 42
      // and 41.
      switch ( lcid )
      {
        // Japanese
        case 17:
        case 1041:
          return 51;

        // Chinese
        case 1028:
          return 42;
        case 2052:
          return 41;

        default:
          break;
      }
      return -1;
    }

    /// <summary>
    /// Adds each culture name with its LCID. Because lookups ignore case, an entry such as "Fa-IR"
    /// is also found as "fa-ir". A name missing here makes GetLanguageDisplayName return null.
    /// </summary>
    private void FillCultureTable()
    {
      cultureTable.Add( "af", 54 );
      cultureTable.Add( "af-ZA", 1078 );
      cultureTable.Add( "sq", 28 );
      cultureTable.Add( "sq-AL", 1052 );
      cultureTable.Add( "as", 1 );
      cultureTable.Add( "ar-DZ", 5121 );
      cultureTable.Add( "ar-BH", 15361 );
      cultureTable.Add( "ar-EG", 3073 );
      cultureTable.Add( "ar-IQ", 2049 );
      cultureTable.Add( "ar-JO", 11265 );
      cultureTable.Add( "ar-KW", 13313 );
      cultureTable.Add( "ar-LB", 12289 );
      cultureTable.Add( "ar-LY", 4097 );
      cultureTable.Add( "ar-MA", 6145 );
      cultureTable.Add( "ar-OM", 8193 );
      cultureTable.Add( "ar-QA", 16385 );
      cultureTable.Add( "ar-SA", 1025 );
      cultureTable.Add( "ar-SY", 10241 );
      cultureTable.Add( "ar-TN", 7169 );
      cultureTable.Add( "ar-AE", 14337 );
      cultureTable.Add( "ar-YE", 9217 );
      cultureTable.Add( "hy", 43 );
      cultureTable.Add( "hy-AM", 1067 );
      cultureTable.Add( "az", 44 );
      cultureTable.Add( "az-AZ-Cyrl", 2092 );
      cultureTable.Add( "az-AZ-Latn", 1068 );
      cultureTable.Add( "eu", 45 );
      cultureTable.Add( "eu-ES", 1069 );
      cultureTable.Add( "be", 35 );
      cultureTable.Add( "be-BY", 1059 );
      cultureTable.Add( "bg", 2 );
      cultureTable.Add( "bg-BG", 1026 );
      cultureTable.Add( "ca", 3 );
      cultureTable.Add( "ca-ES", 1027 );
      cultureTable.Add( "zh-HK", 3076 );
      cultureTable.Add( "zh-MO", 5124 );
      cultureTable.Add( "zh-CN", 2052 );
      cultureTable.Add( "zh-CHS", 4 );
      cultureTable.Add( "zh-CN_stroke", 4100 );
      cultureTable.Add( "zh-TW", 1028 );
      cultureTable.Add( "zh-CHT", 31748 );
      cultureTable.Add( "hr", 26 );
      cultureTable.Add( "hr-HR", 1050 );
      cultureTable.Add( "cs", 5 );
      cultureTable.Add( "cs-CZ", 1029 );
      cultureTable.Add( "da", 6 );
      cultureTable.Add( "da-DK", 1030 );
      cultureTable.Add( "dv", 101 );
      cultureTable.Add( "dv-MV", 1125 );
      cultureTable.Add( "nl", 19 );
      cultureTable.Add( "nl-BE", 2067 );
      cultureTable.Add( "Int-Hy-AM", 1043 );
      cultureTable.Add( "Int-En", 9 );
      cultureTable.Add( "en-AU", 3081 );
      cultureTable.Add( "en-BZ", 10249 );
      cultureTable.Add( "en-CA", 4105 );
      cultureTable.Add( "en-029", 9225 );
      cultureTable.Add( "Int-En-IE", 6153 );
      cultureTable.Add( "en-JM", 8201 );
      cultureTable.Add( "en-NZ", 5129 );
      cultureTable.Add( "en-PH", 13321 );
      cultureTable.Add( "en-ZA", 7177 );
      cultureTable.Add( "En-TT", 11273 );
      cultureTable.Add( "en-GB", 2057 );
      cultureTable.Add( "en-US", 1033 );
      cultureTable.Add( "en-ZW", 12297 );
      cultureTable.Add( "et", 37 );
      cultureTable.Add( "et-EE", 1061 );
      cultureTable.Add( "fo", 56 );
      cultureTable.Add( "fo-FO", 1080 );
      cultureTable.Add( "fa", 41 );
      cultureTable.Add( "Fa-IR", 1065 );
      cultureTable.Add( "fi", 11 );
      cultureTable.Add( "fi-FI", 1035 );
      cultureTable.Add( "fr", 12 );
      cultureTable.Add( "fr-BE", 2060 );
      cultureTable.Add( "fr-CA", 3084 );
      cultureTable.Add( "Int-Fr-FR", 1036 );
      cultureTable.Add( "fr-LU", 5132 );
      cultureTable.Add( "Int-Fr-MC", 6156 );
      cultureTable.Add( "Int-Fr-CH", 4108 );
      cultureTable.Add( "gl", 86 );
      cultureTable.Add( "gl-ES", 1110 );
      cultureTable.Add( "ka", 55 );
      cultureTable.Add( "ka-GE", 1079 );
      cultureTable.Add( "de", 7 );
      cultureTable.Add( "de-AT", 3079 );
      cultureTable.Add( "de-DE", 1031 );
      cultureTable.Add( "de-LI", 5127 );
      cultureTable.Add( "de-LU", 4103 );
      cultureTable.Add( "de-CH", 2055 );
      cultureTable.Add( "el", 8 );
      cultureTable.Add( "el-GR", 1032 );
      cultureTable.Add( "gu", 71 );
      cultureTable.Add( "gu-IN", 1095 );
      cultureTable.Add( "he", 13 );
      cultureTable.Add( "he-IL", 1037 );
      cultureTable.Add( "hi", 57 );
      cultureTable.Add( "hi-IN", 1081 );
      cultureTable.Add( "hu", 14 );
      cultureTable.Add( "hu-HU", 1038 );
      cultureTable.Add( "is", 15 );
      cultureTable.Add( "is-IS", 1039 );
      cultureTable.Add( "id", 33 );
      cultureTable.Add( "id-ID", 1057 );
      cultureTable.Add( "it", 16 );
      cultureTable.Add( "it-IT", 1040 );
      cultureTable.Add( "it-CH", 2064 );
      cultureTable.Add( "jp", 17 );
      cultureTable.Add( "Int-Jp", 1041 );
      cultureTable.Add( "kn", 75 );
      cultureTable.Add( "kn-IN", 1099 );
      cultureTable.Add( "kk", 63 );
      cultureTable.Add( "kk-KZ", 1087 );
      cultureTable.Add( "kok", 87 );
      cultureTable.Add( "kok-IN", 1111 );
      cultureTable.Add( "ko", 18 );
      cultureTable.Add( "ko-KR", 1042 );
      cultureTable.Add( "ky", 64 );
      cultureTable.Add( "ky-KG", 1088 );
      cultureTable.Add( "lo", 38 );
      cultureTable.Add( "lo-LA", 1062 );
      cultureTable.Add( "lt", 39 );
      cultureTable.Add( "lt-LT", 1063 );
      cultureTable.Add( "mk", 47 );
      cultureTable.Add( "mk-MK", 1071 );
      cultureTable.Add( "ms", 62 );
      cultureTable.Add( "ms-BN", 2110 );
      cultureTable.Add( "ms-MY", 1086 );
      cultureTable.Add( "mr", 78 );
      cultureTable.Add( "mr-IN", 1102 );
      cultureTable.Add( "mn", 80 );
      cultureTable.Add( "Nwg-Mn-MN", 1104 );
      cultureTable.Add( "no", 20 );
      cultureTable.Add( "nb-NO", 1044 );
      cultureTable.Add( "nn-NO", 2068 );
      cultureTable.Add( "pl", 21 );
      cultureTable.Add( "pl-PL", 1045 );
      cultureTable.Add( "ps", 22 );
      cultureTable.Add( "pt-BR", 1046 );
      cultureTable.Add( "ems", 2070 );
      cultureTable.Add( "pa", 70 );
      cultureTable.Add( "pa-Guru-IN", 1094 );
      cultureTable.Add( "ro", 24 );
      cultureTable.Add( "ro-RO", 1048 );
      cultureTable.Add( "ru", 25 );
      cultureTable.Add( "ru-RU", 1049 );
      cultureTable.Add( "Cy-Sa-Sa", 79 );
      cultureTable.Add( "sa-IN", 1103 );
      cultureTable.Add( "sr-Cyrl-CS", 3098 );
      cultureTable.Add( "sr-Latn-CS", 2074 );
      cultureTable.Add( "sk", 27 );
      cultureTable.Add( "Cy-Sl", 1051 );
      cultureTable.Add( "sl", 36 );
      cultureTable.Add( "sl-Latn-SI", 1060 );
      cultureTable.Add( "es", 10 );
      cultureTable.Add( "es-AR", 11274 );
      cultureTable.Add( "es-BO", 16394 );
      cultureTable.Add( "es-CL", 13322 );
      cultureTable.Add( "es-CO", 9226 );
      cultureTable.Add( "es-CR", 5130 );
      cultureTable.Add( "es-DO", 7178 );
      cultureTable.Add( "es-EC", 12298 );
      cultureTable.Add( "es-SV", 17418 );
      cultureTable.Add( "es-GT", 4106 );
      cultureTable.Add( "es-HN", 18442 );
      cultureTable.Add( "es-MX", 2058 );
      cultureTable.Add( "es-NI", 19466 );
      cultureTable.Add( "es-PA", 6154 );
      cultureTable.Add( "es-PY", 15370 );
      cultureTable.Add( "es-PE", 10250 );
      cultureTable.Add( "es-PR", 20490 );
      cultureTable.Add( "es-ES", 3082 );
      cultureTable.Add( "es-UY", 14346 );
      cultureTable.Add( "es-VE", 8202 );
      cultureTable.Add( "sd", 65 );
      cultureTable.Add( "so-SO", 1089 );
      cultureTable.Add( "sv", 29 );
      cultureTable.Add( "sv-FI", 2077 );
      cultureTable.Add( "sv-SE", 1053 );
      cultureTable.Add( "swc", 90 );
      cultureTable.Add( "swc-KE", 1114 );
      cultureTable.Add( "ta", 73 );
      cultureTable.Add( "ta-IN", 1097 );
      cultureTable.Add( "tt", 68 );
      cultureTable.Add( "tt-RU", 1092 );
      cultureTable.Add( "te", 74 );
      cultureTable.Add( "te-IN", 1098 );
      cultureTable.Add( "th", 30 );
      cultureTable.Add( "th-TH", 1054 );
      cultureTable.Add( "tr", 31 );
      cultureTable.Add( "tr-TR", 1055 );
      cultureTable.Add( "uk", 34 );
      cultureTable.Add( "uk-UA", 1058 );
      cultureTable.Add( "ur", 32 );
      cultureTable.Add( "ur-PK", 1056 );
      cultureTable.Add( "En-Uz-UZ", 67 );
      cultureTable.Add( "Cy-Uz-Uz", 2115 );
      cultureTable.Add( "Lt-Uz-Uz", 1091 );
      cultureTable.Add( "vi", 42 );
      cultureTable.Add( "vi-VN", 1066 );
    }

    /// <summary>
    /// Adds each code page name with its index. The values rise in list order up to 136 and are
    /// unrelated to any number inside the name, so "Trad-932" gives 14. A name missing here makes
    /// GetIndexByName return -1.
    /// </summary>
    private void FillCodePageTable()
    {
      codePageTable.Add( "Eu-437", 1 );
      codePageTable.Add( "Trad-437", 2 );
      codePageTable.Add( "Lt-01-850", 3 );
      codePageTable.Add( "el-852", 4 );
      codePageTable.Add( "Eu-Mc-855", 5 );
      codePageTable.Add( "Fr-857", 6 );
      codePageTable.Add( "Eu-Fn-860", 7 );
      codePageTable.Add( "Canad-863", 8 );
      codePageTable.Add( "Eu-Fn-865", 9 );
      codePageTable.Add( "Eu-Ru-866", 10 );
      codePageTable.Add( "Ru-Ukraine-868", 11 );
      codePageTable.Add( "Ar-869", 12 );
      codePageTable.Add( "Trad-874", 13 );
      codePageTable.Add( "Trad-932", 14 );
      codePageTable.Add( "Simpl-936", 15 );
      codePageTable.Add( "Korea-949", 16 );
      codePageTable.Add( "Trad-950", 17 );
      codePageTable.Add( "Eu-Lst-1200", 18 );
      codePageTable.Add( "Eu-Lst-1201", 19 );
      codePageTable.Add( "Eu-FE-1250", 20 );
      codePageTable.Add( "Eu-Ru-1251", 21 );
      codePageTable.Add( "Eu-Fn-1252", 22 );
      codePageTable.Add( "Gr-1253", 23 );
      codePageTable.Add( "Tr-1254", 24 );
      codePageTable.Add( "Ar-1256", 25 );
      codePageTable.Add( "Bl-1257", 26 );
      codePageTable.Add( "Vnm-1258", 27 );
      codePageTable.Add( "Ar-864", 28 );
      codePageTable.Add( "Hb-DOS-862", 29 );
      codePageTable.Add( "Th-874", 30 );
      codePageTable.Add( "Hb-1255", 31 );
      codePageTable.Add( "Ja-943", 32 );
      codePageTable.Add( "Ja-932", 33 );
      codePageTable.Add( "Lt-II-852", 34 );
      codePageTable.Add( "Fr-AR-864", 35 );
      codePageTable.Add( "Eu-Ru-KOI8", 36 );
      codePageTable.Add( "Eu-Ru-Ukraine-KOI8", 37 );
      codePageTable.Add( "Ja-EUC-51932", 38 );
      codePageTable.Add( "Simpl-936-A", 39 );
      codePageTable.Add( "Simpl-GB2312-936", 40 );
      codePageTable.Add( "Simpl-GB18030-936-A", 41 );
      codePageTable.Add( "Simpl-GB18030-936", 42 );
      codePageTable.Add( "Simpl-HZ-GB2312-936", 43 );
      codePageTable.Add( "Simpl-ISCII-DEV", 44 );
      codePageTable.Add( "Simpl-ISCII-BNG", 45 );
      codePageTable.Add( "Simpl-ISCII-GUJ", 46 );
      codePageTable.Add( "Simpl-ISCII-GRM", 47 );
      codePageTable.Add( "Simpl-ISCII-KND", 48 );
      codePageTable.Add( "Simpl-ISCII-MLM", 49 );
      codePageTable.Add( "Simpl-ISCII-ORI", 50 );
      codePageTable.Add( "Simpl-ISCII-PNJ", 51 );
      codePageTable.Add( "Simpl-ISCII-TML", 52 );
      codePageTable.Add( "Simpl-ISCII-TLG", 53 );
      codePageTable.Add( "Korea-EUC-51949", 54 );
      codePageTable.Add( "CP-50227", 55 );
      codePageTable.Add( "Hl-Mc-KA", 56 );
      codePageTable.Add( "Eu-3-1140", 57 );
      codePageTable.Add( "Eu-3-1141", 58 );
      codePageTable.Add( "Eu-D-1142", 59 );
      codePageTable.Add( "Eu-D-1143", 60 );
      codePageTable.Add( "Ge-I-1144", 61 );
      codePageTable.Add( "I-Lt-1145", 62 );
      codePageTable.Add( "Eu-Ic-1146", 63 );
      codePageTable.Add( "Eu-Ic-1147", 64 );
      codePageTable.Add( "Germ-D-1148", 65 );
      codePageTable.Add( "Eu-I-1149", 66 );
      codePageTable.Add( "Eu-Fn-1-10000", 67 );
      codePageTable.Add( "Eu-Fn-D-10004", 68 );
      codePageTable.Add( "Ja-Mc-10001", 69 );
      codePageTable.Add( "Kor-Mc-10003", 70 );
      codePageTable.Add( "Trad-Mc-50002", 71 );
      codePageTable.Add( "Eu-Fn-Grk-10006", 72 );
      codePageTable.Add( "Eu-Ru-Mc-10007", 73 );
      codePageTable.Add( "Eu-Ru-Mc-10017", 74 );
      codePageTable.Add( "Ice-Mc-10079", 75 );
      codePageTable.Add( "Simpl-Mc-10029", 76 );
      codePageTable.Add( "Trad-Mc-10002", 77 );
      codePageTable.Add( "Turkish-Mc-10081", 78 );
      codePageTable.Add( "Eu-Fn-Roman-10000", 79 );
      codePageTable.Add( "Innuit-Mc-CA", 80 );
      codePageTable.Add( "Celt-Mc-10087", 81 );
      codePageTable.Add( "Gl-Mc-10079", 82 );
      codePageTable.Add( "Eu-Ru-Mc-10005", 83 );
      codePageTable.Add( "Mc-DV-10091", 84 );
      codePageTable.Add( "Ar-Mc-10004", 85 );
      codePageTable.Add( "Romn-10021", 86 );
      codePageTable.Add( "Thai-10022", 87 );
      codePageTable.Add( "Le-10025", 88 );
      codePageTable.Add( "Ar-FE-Mc-10082", 89 );
      codePageTable.Add( "Chn-Simpl-EUC", 90 );
      codePageTable.Add( "Tai-Mc-950", 91 );
      codePageTable.Add( "Chh-Mc-950", 92 );
      codePageTable.Add( "Jps-Mc-10012", 93 );
      codePageTable.Add( "UNI-16", 94 );
      codePageTable.Add( "Eu-LE-20000", 95 );
      codePageTable.Add( "Eu-860-20000", 96 );
      codePageTable.Add( "Eu-1-20000", 97 );
      codePageTable.Add( "Eu-Ic-20000", 98 );
      codePageTable.Add( "Eu-Fn-20000", 99 );
      codePageTable.Add( "Eu-JE-TF", 100 );
      codePageTable.Add( "Eu-AS-ASMO-708", 101 );
      codePageTable.Add( "Eu-AG-ASMO-708", 102 );
      codePageTable.Add( "Ar-Mc-OTR", 103 );
      codePageTable.Add( "WMS", 104 );
      codePageTable.Add( "Le-ISO-10", 105 );
      codePageTable.Add( "Turkish-ISO-3158", 106 );
      codePageTable.Add( "Le-ISO-11469", 107 );
      codePageTable.Add( "ISO-13", 109 );
      codePageTable.Add( "Celtic-ISO-14", 110 );
      codePageTable.Add( "GGCK-ISO-15", 111 );
      codePageTable.Add( "Fn-Free-ISO-16", 112 );
      codePageTable.Add( "Lst-ISO-17", 113 );
      codePageTable.Add( "JE-8", 114 );
      codePageTable.Add( "IS-571", 115 );
      codePageTable.Add( "ar-ISO", 116 );
      codePageTable.Add( "Gr-ISO", 117 );
      codePageTable.Add( "Hb-ISO-8859", 118 );
      codePageTable.Add( "Tr-ISO-8859", 119 );
      codePageTable.Add( "Arab-ISO-8859", 120 );
      codePageTable.Add( "Bl-ISO-8859", 121 );
      codePageTable.Add( "VN-ISO-8859", 122 );
      codePageTable.Add( "Ar-ASM-708", 123 );
      codePageTable.Add( "Ar-DOS-720", 124 );
      codePageTable.Add( "Mqn-IBM", 125 );
      codePageTable.Add( "Lt-IBM", 126 );
      codePageTable.Add( "Fn-IBM", 127 );
      codePageTable.Add( "Ar-IBM", 128 );
      codePageTable.Add( "CE-Mc", 129 );
      codePageTable.Add( "Trad-Mc", 130 );
      codePageTable.Add( "Japan-Mc", 131 );
      codePageTable.Add( "Korea-Mc", 132 );
      codePageTable.Add( "Simpl-Mc", 133 );
      codePageTable.Add( "GR-Mc", 134 );
      codePageTable.Add( "Ic-Mc", 135 );
      codePageTable.Add( "Rom-Mc", 136 );
    }
    #region Public members

    /// <summary>
    /// Returns a language name for a proposed culture name.
    /// </summary>
    /// <param name="proposed">proposed culture name. If null, fallback is used.</param>
    /// <param name="fallback">fallback culture name</param>
    /// <param name="primary">true to use the primary values</param>
    /// <returns></returns>
    internal string GetNameOrDefault( string proposed, string fallback, bool primary )
    {
      // Only null triggers the fallback. Any other proposed value is used as it is, even one
      // missing from the culture table, and may then resolve to null. If both arguments are null
      // the result is null, because GetLanguageDisplayName checks for that first.
      string oref = ( ( proposed == null ) ? fallback : proposed );
      return GetLanguageDisplayName( oref, primary );
    }
    /// <summary>
    /// Returns a language name for a culture name.
    /// </summary>
    /// <param name="cultureName">culture name</param>
    /// <param name="primary">true to use the primary values</param>
    /// <returns></returns>
    internal string GetLanguageDisplayName( string cultureName, bool primary )
    {
      // This check has to come first, because GetLcidByCultureName calls ToLowerInvariant on its
      // argument.
      if ( cultureName == null ) return null;
      int oref = GetLcidByCultureName( cultureName );
      // An unknown name returns null here without touching either set of configured values.
      if ( oref == -1 ) return null;
      return ResolveName( oref, primary );
    }
    #endregion
    /// <summary>
    /// Returns a name for the specified LCID.
    /// </summary>
    /// <param name="lcid">LCID</param>
    /// <param name="primary">true to use the primary values</param>
    /// <returns></returns>
    private string ResolveName( int lcid, bool primary )
    {
      string result = null;
      // Stops the unknown marker from GetLcidByCultureName, so -1 never reaches LocaleMapper or
      // GetFallbackIndex.
      if ( lcid == -1 ) return null;
      // The primary flag picks one set for the whole call. The fallback below reads the same set,
      // so values from the two sets are never mixed.
      ConfigValues oref = ( primary ) ? this.primaryValues : this.secondaryValues;
      // English cultures use primaryText and East Asian ones use secondaryText, while a culture
      // matching neither test goes straight to the fallback. Because of this order, a culture that
      // passes both tests only ever reads primaryText.
      if ( LocaleMapper.IsEnglishCulture( lcid ) )
      {
        if ( oref.primaryText != null ) result = oref.primaryText;
      }
      else if ( LocaleMapper.IsEastAsianCulture( lcid ) )
      {
        if ( oref.secondaryText != null ) result = oref.secondaryText;
      }
      // A null text counts as missing, so an English or East Asian culture without configured text
      // still gets a chance at the lookup.
      if ( result != null ) return result;
      // Worked case: for lcid 2052 with primary true and no text chosen above, the index is 41, so
      // the result is primaryValues.lookup[41] read as a string.
      int oref2 = GetFallbackIndex( lcid );
      if ( oref2 != -1 )
      {
        // This branches on primary again and reaches the same set that oref already holds.
        if ( primary ) result = (string)this.primaryValues.lookup[ oref2 ];
        else result = (string)this.secondaryValues.lookup[ oref2 ];
      }
      // The result is null when neither the matching text nor a fallback entry exists, so callers
      // must handle a null name.
      return result;
    }
  }
}
