/*
 * Converts between four enum types and text, and turns a fifth enum, BlurType, into text only.
 * Every string, whether a lookup key or a returned name, comes from Config2.FeatureFlags.atbh
 * called with a fixed integer, so no literal text appears in these methods. Each Parse method
 * handles null first, fills its static dictionary on its first non-null call, then looks the text
 * up and falls back to one fixed member when the text is null or not found. Each Name method is a
 * switch from member to text, with a default branch for any value that has no case. The four
 * dictionary fields are the only shared state, and each stays null until its parser first runs.
 */
using System.Collections.Generic;
using aif;
using atr;
using buq;
using bwl;
using mx;

namespace Converters2
{
    internal partial class EnumTextMapper
    {
        /// <summary>
        /// Lookup table for ParseLanguageCode with 27 keys, holding each EdgeType member from
        /// Value0 to Value26 exactly once as a value. It is null until the first non-null call to
        /// that method and is reused by later calls.
        /// </summary>
        private static Dictionary<string, EdgeType> languageCodes;
        /// <summary>
        /// Lookup table for ParseChannelType with 8 keys, mapping to BevelStyle Value0 to Value7,
        /// each once; it is built lazily the same way.
        /// </summary>
        private static Dictionary<string, BevelStyle> channelTypes;
        /// <summary>
        /// Lookup table for ParseCategory3 with 15 keys, mapping to Category Value0 to Value14,
        /// each once; it is built lazily the same way.
        /// </summary>
        private static Dictionary<string, Category> categories;
        /// <summary>
        /// Lookup table for ParseGenre with 12 keys, mapping to Genre Value1 to Value12, each once;
        /// no key maps to a Genre.Value0.
        /// </summary>
        private static Dictionary<string, Genre> genres;

        /// <summary>
        /// Returns the text for a BlurType through a switch with 62 cases, Value0 to Value61. Any
        /// other value, such as an integer cast to BlurType that matches no listed member, takes
        /// the default branch. Nothing in this file parses text back into a BlurType, so there is
        /// no lookup table for it.
        /// </summary>
        internal static string ErrorCodeName(BlurType value)
        {
            switch (value)
            {
                // The default label sits first, but C# matches a switch by value, not by position,
                // so this branch runs only when no case below matches.
                default:
                    return Config2.FeatureFlags.atbh(58532);
                case BlurType.Value0:
                    return Config2.FeatureFlags.atbh(58570);
                case BlurType.Value1:
                    return Config2.FeatureFlags.atbh(58612);
                case BlurType.Value2:
                    return Config2.FeatureFlags.atbh(58650);
                case BlurType.Value3:
                    return Config2.FeatureFlags.atbh(58688);
                case BlurType.Value4:
                    return Config2.FeatureFlags.atbh(58722);
                case BlurType.Value5:
                    return Config2.FeatureFlags.atbh(58768);
                case BlurType.Value6:
                    return Config2.FeatureFlags.atbh(58816);
                case BlurType.Value7:
                    return Config2.FeatureFlags.atbh(58860);
                case BlurType.Value8:
                    return Config2.FeatureFlags.atbh(58906);
                case BlurType.Value9:
                    return Config2.FeatureFlags.atbh(58954);
                case BlurType.Value10:
                    return Config2.FeatureFlags.atbh(58998);
                case BlurType.Value11:
                    return Config2.FeatureFlags.atbh(59048);
                case BlurType.Value12:
                    return Config2.FeatureFlags.atbh(59094);
                case BlurType.Value13:
                    return Config2.FeatureFlags.atbh(59142);
                case BlurType.Value14:
                    return Config2.FeatureFlags.atbh(59192);
                case BlurType.Value15:
                    return Config2.FeatureFlags.atbh(59238);
                case BlurType.Value16:
                    return Config2.FeatureFlags.atbh(59286);
                case BlurType.Value17:
                    return Config2.FeatureFlags.atbh(59326);
                case BlurType.Value18:
                    return Config2.FeatureFlags.atbh(59362);
                case BlurType.Value19:
                    return Config2.FeatureFlags.atbh(59398);
                case BlurType.Value20:
                    return Config2.FeatureFlags.atbh(59430);
                case BlurType.Value21:
                    return Config2.FeatureFlags.atbh(59472);
                case BlurType.Value22:
                    return Config2.FeatureFlags.atbh(59522);
                case BlurType.Value23:
                    return Config2.FeatureFlags.atbh(59574);
                case BlurType.Value24:
                    return Config2.FeatureFlags.atbh(59614);
                case BlurType.Value25:
                    return Config2.FeatureFlags.atbh(59652);
                case BlurType.Value26:
                    return Config2.FeatureFlags.atbh(59692);
                case BlurType.Value27:
                    return Config2.FeatureFlags.atbh(59728);
                case BlurType.Value28:
                    return Config2.FeatureFlags.atbh(59772);
                case BlurType.Value29:
                    return Config2.FeatureFlags.atbh(59818);
                case BlurType.Value30:
                    return Config2.FeatureFlags.atbh(59868);
                case BlurType.Value31:
                    return Config2.FeatureFlags.atbh(59926);
                case BlurType.Value32:
                    return Config2.FeatureFlags.atbh(59986);
                case BlurType.Value33:
                    return Config2.FeatureFlags.atbh(60034);
                case BlurType.Value34:
                    return Config2.FeatureFlags.atbh(60080);
                case BlurType.Value35:
                    return Config2.FeatureFlags.atbh(60128);
                case BlurType.Value36:
                    return Config2.FeatureFlags.atbh(60172);
                case BlurType.Value37:
                    return Config2.FeatureFlags.atbh(60224);
                case BlurType.Value38:
                    return Config2.FeatureFlags.atbh(60278);
                case BlurType.Value39:
                    return Config2.FeatureFlags.atbh(60308);
                case BlurType.Value40:
                    return Config2.FeatureFlags.atbh(60346);
                case BlurType.Value41:
                    return Config2.FeatureFlags.atbh(60386);
                case BlurType.Value42:
                    return Config2.FeatureFlags.atbh(60412);
                case BlurType.Value43:
                    return Config2.FeatureFlags.atbh(60440);
                case BlurType.Value44:
                    return Config2.FeatureFlags.atbh(60464);
                case BlurType.Value45:
                    return Config2.FeatureFlags.atbh(60496);
                case BlurType.Value46:
                    return Config2.FeatureFlags.atbh(60530);
                case BlurType.Value47:
                    return Config2.FeatureFlags.atbh(60568);
                case BlurType.Value48:
                    return Config2.FeatureFlags.atbh(60604);
                case BlurType.Value49:
                    return Config2.FeatureFlags.atbh(60660);
                case BlurType.Value50:
                    return Config2.FeatureFlags.atbh(60718);
                case BlurType.Value51:
                    return Config2.FeatureFlags.atbh(60754);
                case BlurType.Value52:
                    return Config2.FeatureFlags.atbh(60822);
                case BlurType.Value53:
                    return Config2.FeatureFlags.atbh(60892);
                case BlurType.Value54:
                    return Config2.FeatureFlags.atbh(60928);
                case BlurType.Value55:
                    return Config2.FeatureFlags.atbh(61000);
                case BlurType.Value56:
                    return Config2.FeatureFlags.atbh(61074);
                case BlurType.Value57:
                    return Config2.FeatureFlags.atbh(61132);
                case BlurType.Value58:
                    return Config2.FeatureFlags.atbh(61192);
                case BlurType.Value59:
                    return Config2.FeatureFlags.atbh(61226);
                case BlurType.Value60:
                    return Config2.FeatureFlags.atbh(61266);
                case BlurType.Value61:
                    return Config2.FeatureFlags.atbh(61326);
            }
        }

        /// <summary>
        /// Maps text to an EdgeType by looking it up in languageCodes. Null input and text with no
        /// matching key both give EdgeType.Value25. Every other result is one of the 27 table
        /// values.
        /// </summary>
        internal static EdgeType ParseLanguageCode(string text)
        {
            // Null is handled before the table is touched. As a result, a null call never builds
            // the dictionary, and TryGetValue, which throws ArgumentNullException on a null key,
            // is never reached with null.
            if (text == null)
            {
                return EdgeType.Value25;
            }
            // The table is built only on the first call with non-null text. Later calls find the
            // field set and skip straight to the lookup.
            if (languageCodes == null)
            {
                // The capacity of 27 equals the number of entries, so the dictionary does not
                // resize while it is filled. The initializer calls Add for each entry, and Add
                // throws on a duplicate key. Because the field is assigned only after every Add
                // succeeds, a throw would leave it null. The default string comparer is ordinal
                // and case-sensitive, so text that differs from a key only in letter case is not
                // found.
                languageCodes = new Dictionary<string, EdgeType>(27)
                {
                    { Config2.FeatureFlags.atbh(61362), EdgeType.Value9 },
                    { Config2.FeatureFlags.atbh(61388), EdgeType.Value10 },
                    { Config2.FeatureFlags.atbh(61414), EdgeType.Value11 },
                    { Config2.FeatureFlags.atbh(61440), EdgeType.Value12 },
                    { Config2.FeatureFlags.atbh(61466), EdgeType.Value17 },
                    { Config2.FeatureFlags.atbh(61496), EdgeType.Value18 },
                    { Config2.FeatureFlags.atbh(61526), EdgeType.Value19 },
                    { Config2.FeatureFlags.atbh(61556), EdgeType.Value20 },
                    { Config2.FeatureFlags.atbh(61586), EdgeType.Value13 },
                    { Config2.FeatureFlags.atbh(61614), EdgeType.Value14 },
                    { Config2.FeatureFlags.atbh(61642), EdgeType.Value15 },
                    { Config2.FeatureFlags.atbh(61670), EdgeType.Value16 },
                    { Config2.FeatureFlags.atbh(61698), EdgeType.Value25 },
                    { Config2.FeatureFlags.atbh(61716), EdgeType.Value0 },
                    { Config2.FeatureFlags.atbh(61736), EdgeType.Value22 },
                    { Config2.FeatureFlags.atbh(61748), EdgeType.Value8 },
                    { Config2.FeatureFlags.atbh(61762), EdgeType.Value5 },
                    { Config2.FeatureFlags.atbh(61776), EdgeType.Value3 },
                    { Config2.FeatureFlags.atbh(61802), EdgeType.Value21 },
                    { Config2.FeatureFlags.atbh(61820), EdgeType.Value23 },
                    { Config2.FeatureFlags.atbh(61838), EdgeType.Value24 },
                    { Config2.FeatureFlags.atbh(61854), EdgeType.Value2 },
                    { Config2.FeatureFlags.atbh(61870), EdgeType.Value6 },
                    { Config2.FeatureFlags.atbh(61890), EdgeType.Value4 },
                    { Config2.FeatureFlags.atbh(61902), EdgeType.Value26 },
                    { Config2.FeatureFlags.atbh(61916), EdgeType.Value7 },
                    { Config2.FeatureFlags.atbh(61928), EdgeType.Value1 }
                };
            }
            EdgeType result;
            // An exact key match returns the mapped member. For example, the text returned by
            // atbh(61928) gives EdgeType.Value1.
            if (languageCodes.TryGetValue(text, out result))
            {
                return result;
            }
            // The fallback Value25 is also the value stored for the key from atbh(61698). From the
            // result alone, a caller cannot tell unknown text from that key.
            return EdgeType.Value25;
        }

        /// <summary>
        /// Returns the text for each of the 27 EdgeType members Value0 to Value26, which are all
        /// the values ParseLanguageCode can return. Any other value takes the default branch. The
        /// names use different atbh arguments from the parser keys (Value0 uses 61970 here but
        /// 61716 in the table). So the shown code does not guarantee that feeding a name back into
        /// ParseLanguageCode gives the same member.
        /// </summary>
        internal static string LanguageCodeName(EdgeType value)
        {
            switch (value)
            {
                default:
                    return Config2.FeatureFlags.atbh(61952);
                case EdgeType.Value0:
                    return Config2.FeatureFlags.atbh(61970);
                case EdgeType.Value1:
                    return Config2.FeatureFlags.atbh(61990);
                case EdgeType.Value2:
                    return Config2.FeatureFlags.atbh(62014);
                case EdgeType.Value3:
                    return Config2.FeatureFlags.atbh(62030);
                case EdgeType.Value4:
                    return Config2.FeatureFlags.atbh(62056);
                case EdgeType.Value5:
                    return Config2.FeatureFlags.atbh(62068);
                case EdgeType.Value6:
                    return Config2.FeatureFlags.atbh(62082);
                case EdgeType.Value7:
                    return Config2.FeatureFlags.atbh(62102);
                case EdgeType.Value8:
                    return Config2.FeatureFlags.atbh(62114);
                case EdgeType.Value9:
                    return Config2.FeatureFlags.atbh(62128);
                case EdgeType.Value10:
                    return Config2.FeatureFlags.atbh(62154);
                case EdgeType.Value11:
                    return Config2.FeatureFlags.atbh(62180);
                case EdgeType.Value12:
                    return Config2.FeatureFlags.atbh(62206);
                case EdgeType.Value13:
                    return Config2.FeatureFlags.atbh(62232);
                case EdgeType.Value14:
                    return Config2.FeatureFlags.atbh(62260);
                case EdgeType.Value15:
                    return Config2.FeatureFlags.atbh(62288);
                case EdgeType.Value16:
                    return Config2.FeatureFlags.atbh(62316);
                case EdgeType.Value17:
                    return Config2.FeatureFlags.atbh(62344);
                case EdgeType.Value18:
                    return Config2.FeatureFlags.atbh(62374);
                case EdgeType.Value19:
                    return Config2.FeatureFlags.atbh(62404);
                case EdgeType.Value20:
                    return Config2.FeatureFlags.atbh(62434);
                case EdgeType.Value21:
                    return Config2.FeatureFlags.atbh(62464);
                case EdgeType.Value22:
                    return Config2.FeatureFlags.atbh(62482);
                case EdgeType.Value23:
                    return Config2.FeatureFlags.atbh(62494);
                case EdgeType.Value24:
                    return Config2.FeatureFlags.atbh(62512);
                case EdgeType.Value25:
                    return Config2.FeatureFlags.atbh(62528);
                case EdgeType.Value26:
                    return Config2.FeatureFlags.atbh(62546);
            }
        }

        /// <summary>
        /// Maps text to a BevelStyle through channelTypes, with the same null check, lazy build and
        /// lookup as ParseLanguageCode. Null and unknown text give BevelStyle.Value5.
        /// </summary>
        internal static BevelStyle ParseChannelType(string text)
        {
            // Returning early here keeps a null key away from TryGetValue and leaves the table
            // unbuilt.
            if (text == null)
            {
                return BevelStyle.Value5;
            }
            if (channelTypes == null)
            {
                // The capacity of 8 matches the eight entries, which cover Value0 to Value7 once
                // each. A duplicate key would make Add throw and leave the field null.
                channelTypes = new Dictionary<string, BevelStyle>(8)
                {
                    { Config2.FeatureFlags.atbh(62560), BevelStyle.Value6 },
                    { Config2.FeatureFlags.atbh(62568), BevelStyle.Value5 },
                    { Config2.FeatureFlags.atbh(62574), BevelStyle.Value7 },
                    { Config2.FeatureFlags.atbh(62582), BevelStyle.Value3 },
                    { Config2.FeatureFlags.atbh(62588), BevelStyle.Value4 },
                    { Config2.FeatureFlags.atbh(62594), BevelStyle.Value1 },
                    { Config2.FeatureFlags.atbh(62602), BevelStyle.Value0 },
                    { Config2.FeatureFlags.atbh(62608), BevelStyle.Value2 }
                };
            }
            BevelStyle result;
            // The match is exact and case-sensitive. For example, the text from atbh(62602) gives
            // BevelStyle.Value0.
            if (channelTypes.TryGetValue(text, out result))
            {
                return result;
            }
            // Value5 is also the table value for the key from atbh(62568), so this fallback looks
            // the same to callers as that key.
            return BevelStyle.Value5;
        }

        /// <summary>
        /// Returns the text for BevelStyle Value0 to Value7, each member the parser can produce;
        /// other values take the default branch. The name arguments, such as 62622 for Value0,
        /// differ from the parser key arguments, such as 62602. So a name fed back to
        /// ParseChannelType is not shown to give the same member.
        /// </summary>
        internal static string ChannelTypeName(BevelStyle value)
        {
            switch (value)
            {
                default:
                    return Config2.FeatureFlags.atbh(62616);
                case BevelStyle.Value0:
                    return Config2.FeatureFlags.atbh(62622);
                case BevelStyle.Value1:
                    return Config2.FeatureFlags.atbh(62628);
                case BevelStyle.Value2:
                    return Config2.FeatureFlags.atbh(62636);
                case BevelStyle.Value3:
                    return Config2.FeatureFlags.atbh(62644);
                case BevelStyle.Value4:
                    return Config2.FeatureFlags.atbh(62650);
                case BevelStyle.Value5:
                    return Config2.FeatureFlags.atbh(62656);
                case BevelStyle.Value6:
                    return Config2.FeatureFlags.atbh(62662);
                case BevelStyle.Value7:
                    return Config2.FeatureFlags.atbh(62670);
            }
        }

        /// <summary>
        /// Maps text to a Category through the categories table. Null and unknown text give
        /// Category.Value14, and every other result is one of the 15 table values, Value0 to
        /// Value14.
        /// </summary>
        internal static Category ParseCategory3(string text)
        {
            // An early return for null avoids the ArgumentNullException that TryGetValue throws on
            // a null key, and also avoids building the table.
            if (text == null)
            {
                return Category.Value14;
            }
            // The dictionary is built once, on the first non-null call, and later calls reuse it.
            if (categories == null)
            {
                // The capacity of 15 matches the entry count. Each Category from Value0 to Value14
                // appears once as a value, so every member has at least one key.
                categories = new Dictionary<string, Category>(15)
                {
                    { Config2.FeatureFlags.atbh(62678), Category.Value3 },
                    { Config2.FeatureFlags.atbh(62704), Category.Value5 },
                    { Config2.FeatureFlags.atbh(62734), Category.Value4 },
                    { Config2.FeatureFlags.atbh(62760), Category.Value6 },
                    { Config2.FeatureFlags.atbh(62794), Category.Value7 },
                    { Config2.FeatureFlags.atbh(62808), Category.Value9 },
                    { Config2.FeatureFlags.atbh(62826), Category.Value8 },
                    { Config2.FeatureFlags.atbh(62840), Category.Value14 },
                    { Config2.FeatureFlags.atbh(62862), Category.Value13 },
                    { Config2.FeatureFlags.atbh(62900), Category.Value10 },
                    { Config2.FeatureFlags.atbh(62916), Category.Value1 },
                    { Config2.FeatureFlags.atbh(62932), Category.Value11 },
                    { Config2.FeatureFlags.atbh(62952), Category.Value0 },
                    { Config2.FeatureFlags.atbh(62966), Category.Value2 },
                    { Config2.FeatureFlags.atbh(62978), Category.Value12 }
                };
            }
            Category result;
            // An exact ordinal match returns the mapped member. For example, the text from
            // atbh(62952) gives Category.Value0.
            if (categories.TryGetValue(text, out result))
            {
                return result;
            }
            // Value14 is also the value for the key from atbh(62840), so unknown text and that key
            // give the same result.
            return Category.Value14;
        }

        /// <summary>
        /// Returns the text for Category Value0 to Value14, all 15 values ParseCategory3 can
        /// produce. Any other value takes the default branch. The name arguments differ from the
        /// parser keys (63022 here versus 62952 for Value0), so the round trip is not shown to
        /// hold.
        /// </summary>
        internal static string CategoryName(Category value)
        {
            switch (value)
            {
                default:
                    return Config2.FeatureFlags.atbh(63000);
                case Category.Value0:
                    return Config2.FeatureFlags.atbh(63022);
                case Category.Value1:
                    return Config2.FeatureFlags.atbh(63036);
                case Category.Value2:
                    return Config2.FeatureFlags.atbh(63052);
                case Category.Value3:
                    return Config2.FeatureFlags.atbh(63064);
                case Category.Value4:
                    return Config2.FeatureFlags.atbh(63090);
                case Category.Value5:
                    return Config2.FeatureFlags.atbh(63116);
                case Category.Value6:
                    return Config2.FeatureFlags.atbh(63146);
                case Category.Value7:
                    return Config2.FeatureFlags.atbh(63180);
                case Category.Value8:
                    return Config2.FeatureFlags.atbh(63194);
                case Category.Value9:
                    return Config2.FeatureFlags.atbh(63208);
                case Category.Value10:
                    return Config2.FeatureFlags.atbh(63226);
                case Category.Value11:
                    return Config2.FeatureFlags.atbh(63242);
                case Category.Value12:
                    return Config2.FeatureFlags.atbh(63262);
                case Category.Value13:
                    return Config2.FeatureFlags.atbh(63284);
                case Category.Value14:
                    return Config2.FeatureFlags.atbh(63322);
            }
        }

        /// <summary>
        /// Maps text to a Genre through the genres table. Null and unknown text give Genre.Value3.
        /// Because the table holds only Value1 to Value12 and the fallback is Value3, this method
        /// never returns a Genre outside Value1 to Value12.
        /// </summary>
        internal static Genre ParseGenre(string text)
        {
            // Null returns before the dictionary is created, so TryGetValue never receives a null
            // key.
            if (text == null)
            {
                return Genre.Value3;
            }
            // The table is filled on the first non-null call and is then kept for later calls.
            if (genres == null)
            {
                // The capacity of 12 equals the entry count. Each Genre from Value1 to Value12
                // appears once as a value. A duplicate key would make Add throw and leave the
                // field null for the next call to retry.
                genres = new Dictionary<string, Genre>(12)
                {
                    { Config2.FeatureFlags.atbh(63344), Genre.Value9 },
                    { Config2.FeatureFlags.atbh(63372), Genre.Value3 },
                    { Config2.FeatureFlags.atbh(63388), Genre.Value11 },
                    { Config2.FeatureFlags.atbh(63402), Genre.Value6 },
                    { Config2.FeatureFlags.atbh(63416), Genre.Value1 },
                    { Config2.FeatureFlags.atbh(63430), Genre.Value12 },
                    { Config2.FeatureFlags.atbh(63452), Genre.Value4 },
                    { Config2.FeatureFlags.atbh(63468), Genre.Value5 },
                    { Config2.FeatureFlags.atbh(63490), Genre.Value7 },
                    { Config2.FeatureFlags.atbh(63504), Genre.Value10 },
                    { Config2.FeatureFlags.atbh(63520), Genre.Value8 },
                    { Config2.FeatureFlags.atbh(63540), Genre.Value2 }
                };
            }
            Genre result;
            // Lookup uses the default case-sensitive ordinal comparer. For example, the text from
            // atbh(63416) gives Genre.Value1.
            if (genres.TryGetValue(text, out result))
            {
                return result;
            }
            // Value3 is also stored for the key from atbh(63372), so unknown text is
            // indistinguishable from that key.
            return Genre.Value3;
        }

        /// <summary>
        /// Returns the text for Genre Value1 to Value12, matching the range ParseGenre can return.
        /// Any other value, such as default(Genre) when no listed member is zero, takes the default
        /// branch. The name arguments, such as 63574 for Value1, differ from the parser key
        /// arguments, such as 63416, so a name is not shown to parse back to the same member.
        /// </summary>
        internal static string GenreName(Genre value)
        {
            switch (value)
            {
                default:
                    return Config2.FeatureFlags.atbh(63558);
                case Genre.Value1:
                    return Config2.FeatureFlags.atbh(63574);
                case Genre.Value2:
                    return Config2.FeatureFlags.atbh(63588);
                case Genre.Value3:
                    return Config2.FeatureFlags.atbh(63606);
                case Genre.Value4:
                    return Config2.FeatureFlags.atbh(63622);
                case Genre.Value5:
                    return Config2.FeatureFlags.atbh(63638);
                case Genre.Value6:
                    return Config2.FeatureFlags.atbh(63660);
                case Genre.Value7:
                    return Config2.FeatureFlags.atbh(63674);
                case Genre.Value8:
                    return Config2.FeatureFlags.atbh(63688);
                case Genre.Value9:
                    return Config2.FeatureFlags.atbh(63708);
                case Genre.Value10:
                    return Config2.FeatureFlags.atbh(63736);
                case Genre.Value11:
                    return Config2.FeatureFlags.atbh(63752);
                case Genre.Value12:
                    return Config2.FeatureFlags.atbh(63766);
            }
        }
    }
}
