/*
 * Translates between values and text. ColorToName turns an int into a name, and two parse/name
 * pairs turn text into FillMode2 or Brush2 and back. Every string, both those returned and those
 * compared against, comes from Config2.FeatureFlags.atbh looked up by an int key, so the methods
 * hold no text of their own and share no state. No method here throws for bad input: an unknown
 * int or enum value gets a fallback name, and null or unmatched text parses to the enum's value 0.
 */
using cei;

namespace Converters2
{
    internal partial class EnumTextMapper
    {
        /// <summary>
        /// Maps one exact int to the string atbh returns for that case's key. No ranges or nearest
        /// matches are tried, so an int that is one unit away from a listed value still gets the
        /// fallback name.
        /// </summary>
        internal static string ColorToName(int argb)
        {
            // When atbg(2180) is true the switch is skipped entirely. Every input then yields the
            // same name.
            if (Config2.FeatureFlags.atbg(2180))
            {
                // This is the same key the default branch uses, so the flagged result equals the
                // result for an unlisted int.
                return Config2.FeatureFlags.atbh(69410);
            }
            // Case labels are constants in ascending numeric order, which only helps reading. C#
            // rejects two equal labels at compile time, so each int maps to at most one key. Every
            // label is negative, so any input from 0 upward, such as 0 or 255, always reaches the
            // default.
            switch (argb)
            {
                // Example: ColorToName(-16777216) returns atbh(66650). ColorToName(-16777215), one
                // higher, matches no label and returns atbh(69410).
                case -16777216: return Config2.FeatureFlags.atbh(66650);
                case -16777088: return Config2.FeatureFlags.atbh(66638);
                case -16777077: return Config2.FeatureFlags.atbh(66682);
                case -16777011: return Config2.FeatureFlags.atbh(66664);
                case -16776961: return Config2.FeatureFlags.atbh(66716);
                case -16751616: return Config2.FeatureFlags.atbh(66698);
                case -16744448: return Config2.FeatureFlags.atbh(66740);
                case -16744320: return Config2.FeatureFlags.atbh(66728);
                case -16741493: return Config2.FeatureFlags.atbh(66780);
                case -16728065: return Config2.FeatureFlags.atbh(66754);
                case -16724271: return Config2.FeatureFlags.atbh(66828);
                case -16713062: return Config2.FeatureFlags.atbh(66796);
                case -16711936: return Config2.FeatureFlags.atbh(66880);
                case -16711809: return Config2.FeatureFlags.atbh(66854);
                case -16711681: return Config2.FeatureFlags.atbh(66944);
                case -15132304: return Config2.FeatureFlags.atbh(66916);
                case -14774017: return Config2.FeatureFlags.atbh(66892);
                case -14634326: return Config2.FeatureFlags.atbh(66982);
                case -14513374: return Config2.FeatureFlags.atbh(66956);
                case -13726889: return Config2.FeatureFlags.atbh(67032);
                case -13676721: return Config2.FeatureFlags.atbh(67006);
                case -13447886: return Config2.FeatureFlags.atbh(67078);
                case -12799119: return Config2.FeatureFlags.atbh(67052);
                case -12525360: return Config2.FeatureFlags.atbh(67122);
                case -12490271: return Config2.FeatureFlags.atbh(67100);
                case -12156236: return Config2.FeatureFlags.atbh(67170);
                case -12042869: return Config2.FeatureFlags.atbh(67144);
                case -12004916: return Config2.FeatureFlags.atbh(67208);
                case -11861886: return Config2.FeatureFlags.atbh(67192);
                case -11179217: return Config2.FeatureFlags.atbh(67258);
                case -10510688: return Config2.FeatureFlags.atbh(67236);
                case -10185235: return Config2.FeatureFlags.atbh(67334);
                case -10039894: return Config2.FeatureFlags.atbh(67304);
                case -9868951: return Config2.FeatureFlags.atbh(67286);
                case -9807155: return Config2.FeatureFlags.atbh(67388);
                case -9728477: return Config2.FeatureFlags.atbh(67366);
                case -9404272: return Config2.FeatureFlags.atbh(67436);
                case -8943463: return Config2.FeatureFlags.atbh(67410);
                case -8689426: return Config2.FeatureFlags.atbh(67480);
                case -8586240: return Config2.FeatureFlags.atbh(67458);
                case -8388864: return Config2.FeatureFlags.atbh(67532);
                case -8388652: return Config2.FeatureFlags.atbh(67508);
                case -8388608: return Config2.FeatureFlags.atbh(67572);
                case -8388480: return Config2.FeatureFlags.atbh(67556);
                case -8355840: return Config2.FeatureFlags.atbh(67600);
                case -8355712: return Config2.FeatureFlags.atbh(67588);
                case -7876885: return Config2.FeatureFlags.atbh(67636);
                case -7876870: return Config2.FeatureFlags.atbh(67614);
                case -7722014: return Config2.FeatureFlags.atbh(67690);
                case -7667712: return Config2.FeatureFlags.atbh(67676);
                case -7667573: return Config2.FeatureFlags.atbh(67654);
                case -7650029: return Config2.FeatureFlags.atbh(67738);
                case -7357301: return Config2.FeatureFlags.atbh(67714);
                case -7278960: return Config2.FeatureFlags.atbh(67786);
                case -7114533: return Config2.FeatureFlags.atbh(67764);
                case -7077677: return Config2.FeatureFlags.atbh(67826);
                case -6751336: return Config2.FeatureFlags.atbh(67804);
                case -6737204: return Config2.FeatureFlags.atbh(67888);
                case -6632142: return Config2.FeatureFlags.atbh(67862);
                case -6270419: return Config2.FeatureFlags.atbh(67846);
                case -5952982: return Config2.FeatureFlags.atbh(67924);
                case -5658199: return Config2.FeatureFlags.atbh(67908);
                case -5383962: return Config2.FeatureFlags.atbh(67964);
                case -5374161: return Config2.FeatureFlags.atbh(67938);
                case -5247250: return Config2.FeatureFlags.atbh(68006);
                case -5192482: return Config2.FeatureFlags.atbh(67980);
                case -5185306: return Config2.FeatureFlags.atbh(68084);
                case -5103070: return Config2.FeatureFlags.atbh(68062);
                case -4684277: return Config2.FeatureFlags.atbh(68036);
                case -4565549: return Config2.FeatureFlags.atbh(68130);
                case -4419697: return Config2.FeatureFlags.atbh(68108);
                case -4343957: return Config2.FeatureFlags.atbh(68168);
                case -4144960: return Config2.FeatureFlags.atbh(68152);
                case -3730043: return Config2.FeatureFlags.atbh(68208);
                case -3318692: return Config2.FeatureFlags.atbh(68186);
                case -3308225: return Config2.FeatureFlags.atbh(68258);
                case -2987746: return Config2.FeatureFlags.atbh(68236);
                case -2968436: return Config2.FeatureFlags.atbh(68286);
                case -2894893: return Config2.FeatureFlags.atbh(68270);
                case -2572328: return Config2.FeatureFlags.atbh(68312);
                case -2461482: return Config2.FeatureFlags.atbh(68296);
                case -2448096: return Config2.FeatureFlags.atbh(68360);
                case -2396013: return Config2.FeatureFlags.atbh(68330);
                case -2354116: return Config2.FeatureFlags.atbh(68416);
                case -2302756: return Config2.FeatureFlags.atbh(68394);
                case -2252579: return Config2.FeatureFlags.atbh(68382);
                case -2180985: return Config2.FeatureFlags.atbh(68450);
                case -2031617: return Config2.FeatureFlags.atbh(68434);
                case -1644806: return Config2.FeatureFlags.atbh(68492);
                case -1468806: return Config2.FeatureFlags.atbh(68472);
                case -1146130: return Config2.FeatureFlags.atbh(68542);
                case -1120086: return Config2.FeatureFlags.atbh(68512);
                case -1015680: return Config2.FeatureFlags.atbh(68572);
                case -989556: return Config2.FeatureFlags.atbh(68558);
                case -984833: return Config2.FeatureFlags.atbh(68610);
                case -983056: return Config2.FeatureFlags.atbh(68590);
                case -983041: return Config2.FeatureFlags.atbh(68656);
                case -744352: return Config2.FeatureFlags.atbh(68632);
                case -663885: return Config2.FeatureFlags.atbh(68684);
                case -657956: return Config2.FeatureFlags.atbh(68670);
                case -657931: return Config2.FeatureFlags.atbh(68744);
                case -655366: return Config2.FeatureFlags.atbh(68722);
                case -460545: return Config2.FeatureFlags.atbh(68698);
                case -360334: return Config2.FeatureFlags.atbh(68796);
                case -332841: return Config2.FeatureFlags.atbh(68768);
                case -331546: return Config2.FeatureFlags.atbh(68850);
                case -329096: return Config2.FeatureFlags.atbh(68812);
                case -133658: return Config2.FeatureFlags.atbh(68874);
                case -65536: return Config2.FeatureFlags.atbh(68864);
                case -65281: return Config2.FeatureFlags.atbh(68912);
                case -60269: return Config2.FeatureFlags.atbh(68892);
                case -47872: return Config2.FeatureFlags.atbh(68946);
                case -40121: return Config2.FeatureFlags.atbh(68930);
                case -38476: return Config2.FeatureFlags.atbh(68982);
                case -32944: return Config2.FeatureFlags.atbh(68968);
                case -29696: return Config2.FeatureFlags.atbh(69020);
                case -24454: return Config2.FeatureFlags.atbh(69000);
                case -23296: return Config2.FeatureFlags.atbh(69068);
                case -18751: return Config2.FeatureFlags.atbh(69052);
                case -16181: return Config2.FeatureFlags.atbh(69040);
                case -10496: return Config2.FeatureFlags.atbh(69106);
                case -9543: return Config2.FeatureFlags.atbh(69084);
                case -8531: return Config2.FeatureFlags.atbh(69138);
                case -6987: return Config2.FeatureFlags.atbh(69118);
                case -6972: return Config2.FeatureFlags.atbh(69186);
                case -6943: return Config2.FeatureFlags.atbh(69164);
                case -5171: return Config2.FeatureFlags.atbh(69256);
                case -4139: return Config2.FeatureFlags.atbh(69232);
                case -3851: return Config2.FeatureFlags.atbh(69202);
                case -2578: return Config2.FeatureFlags.atbh(69308);
                case -1828: return Config2.FeatureFlags.atbh(69288);
                case -1331: return Config2.FeatureFlags.atbh(69354);
                case -1296: return Config2.FeatureFlags.atbh(69328);
                case -1286: return Config2.FeatureFlags.atbh(69398);
                case -256: return Config2.FeatureFlags.atbh(69382);
                case -32: return Config2.FeatureFlags.atbh(69452);
                case -16: return Config2.FeatureFlags.atbh(69438);
                // -1 is the largest value listed, so it is the last exact match before the
                // non-negative range that has no cases.
                case -1: return Config2.FeatureFlags.atbh(69424);
                // Shared with the atbg branch above, so a caller cannot tell an unlisted int from
                // a call made while that flag is set.
                default: return Config2.FeatureFlags.atbh(69410);
            }
        }

        /// <summary>
        /// Returns FillMode2 value 1 or 2 only on an exact match with one of two looked-up strings,
        /// and value 0 otherwise.
        /// </summary>
        internal static FillMode2 ParseOrientation2(string text)
        {
            // A null argument skips both comparisons and yields value 0 without throwing.
            if (text != null)
            {
                // The == operator on strings is ordinal and case-sensitive. Text that differs only
                // in case, or has surrounding spaces, does not match and ends as value 0.
                if (text == Config2.FeatureFlags.atbh(69472))
                {
                    return (FillMode2)1;
                }
                // Checked only after the first string fails, so if both keys returned equal text
                // the result would be 1.
                if (text == Config2.FeatureFlags.atbh(69488))
                {
                    return (FillMode2)2;
                }
            }
            // Value 0 is the result both for null and for text matching neither string, so the
            // return value alone cannot tell these apart.
            return (FillMode2)0;
        }

        /// <summary>
        /// Reverses ParseOrientation2. Values 1 and 2 get their own names, and every other value
        /// gets atbh(69518), including 0 or any integer cast to FillMode2 outside the declared
        /// ones.
        /// </summary>
        internal static string OrientationToName(FillMode2 value)
        {
            switch (value)
            {
                // Its keys 69530 and 69546 are not the keys ParseOrientation2 compares with (69472
                // and 69488). A name produced here parses back to the same value only if atbh
                // returns equal strings for the paired keys.
                case (FillMode2)1:
                    return Config2.FeatureFlags.atbh(69530);
                case (FillMode2)2:
                    return Config2.FeatureFlags.atbh(69546);
                // Also reached by out-of-range casts, since a C# enum variable can hold any
                // integer of its underlying type.
                default:
                    return Config2.FeatureFlags.atbh(69518);
            }
        }

        /// <summary>
        /// Same shape as ParseOrientation2, for Brush2. An exact match on atbh(69564) gives 1, an
        /// exact match on atbh(69578) gives 2, and null or anything else gives 0.
        /// </summary>
        internal static Brush2 ParseAlignment2(string text)
        {
            if (text != null)
            {
                // Ordinal, case-sensitive comparison, tested before the second string. Equal
                // lookups for both keys would therefore always yield 1.
                if (text == Config2.FeatureFlags.atbh(69564))
                {
                    return (Brush2)1;
                }
                if (text == Config2.FeatureFlags.atbh(69578))
                {
                    return (Brush2)2;
                }
            }
            // Fallback for null and for unmatched text alike. The method never signals a parse
            // failure.
            return (Brush2)0;
        }

        /// <summary>
        /// Brush2 counterpart of OrientationToName. Values other than 1 and 2, including 0, fall to
        /// atbh(69618).
        /// </summary>
        internal static string AlignmentToName(Brush2 value)
        {
            switch (value)
            {
                // Keys 69642 and 69656 differ from the 69564 and 69578 compared in
                // ParseAlignment2. Whether a name round-trips through ParseAlignment2 therefore
                // depends on what atbh returns for each pair.
                case (Brush2)1:
                    return Config2.FeatureFlags.atbh(69642);
                case (Brush2)2:
                    return Config2.FeatureFlags.atbh(69656);
                // Covers value 0 and any undeclared integer cast to Brush2.
                default:
                    return Config2.FeatureFlags.atbh(69618);
            }
        }
    }
}
