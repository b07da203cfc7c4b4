/*
 * Maps enum values to text or ranks through switch statements, and each listed value reads its own
 * string from Config2.FeatureFlags.atbh by a fixed key. The methods differ in how they treat
 * values that are not listed. DescribeErrorKind throws a FormulaException, GetSortName returns
 * null, DescribeOutputMode and DescribeSortOption return a fallback string, and the rest return
 * the empty string. DescribeFunctionCode also returns null whenever atbg(13628) is true. The
 * methods keep no state and do not call each other, and paired methods over the same enum, such as
 * DescribeErrorKind and DescribeErrorKindLabel, cover the same value range with different keys.
 */
namespace Spreadsheet.Labels {
    internal class EnumDescriptions {
        /// <summary>
        /// Turns a BorderLineStyle value from 0 to 13 into its text. Any other value, such as 14 or
        /// a cast negative number, throws a FormulaException with error code 6 whose message is the
        /// atbh(268568) text followed by the value, so callers get an exception rather than a
        /// blank.
        /// </summary>
        internal static string DescribeErrorKind(ajs.BorderLineStyle value) {
            switch (value) {
                // The default branch is written first, but C# takes it only when no case label
                // matches, so its position changes nothing.
                default:
                    throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(268568) + value);
                // Each value reads its own key, rising from 268638 for 0 to 269004 for 13.
                case (ajs.BorderLineStyle)0:
                    return Config2.FeatureFlags.atbh(268638);
                case (ajs.BorderLineStyle)1:
                    return Config2.FeatureFlags.atbh(268650);
                case (ajs.BorderLineStyle)2:
                    return Config2.FeatureFlags.atbh(268674);
                case (ajs.BorderLineStyle)3:
                    return Config2.FeatureFlags.atbh(268700);
                case (ajs.BorderLineStyle)4:
                    return Config2.FeatureFlags.atbh(268726);
                case (ajs.BorderLineStyle)5:
                    return Config2.FeatureFlags.atbh(268752);
                case (ajs.BorderLineStyle)6:
                    return Config2.FeatureFlags.atbh(268778);
                case (ajs.BorderLineStyle)7:
                    return Config2.FeatureFlags.atbh(268806);
                case (ajs.BorderLineStyle)8:
                    return Config2.FeatureFlags.atbh(268836);
                case (ajs.BorderLineStyle)9:
                    return Config2.FeatureFlags.atbh(268864);
                case (ajs.BorderLineStyle)10:
                    return Config2.FeatureFlags.atbh(268894);
                case (ajs.BorderLineStyle)11:
                    return Config2.FeatureFlags.atbh(268926);
                case (ajs.BorderLineStyle)12:
                    return Config2.FeatureFlags.atbh(268964);
                case (ajs.BorderLineStyle)13:
                    return Config2.FeatureFlags.atbh(269004);
            }
        }
        
        /// <summary>
        /// Turns a BorderStyle2 value from 1 to 18 into text. Value 0 and unlisted values both
        /// return the empty string, so an empty result cannot tell 0 apart from an unknown value.
        /// </summary>
        internal static string DescribePatternType(bty.BorderStyle2 value) {
            switch (value) {
                default:
                    return "";
                // 0 gives the same empty string as the default branch, unlike
                // DescribePatternLabel, which reads key 270912 for 0.
                case (bty.BorderStyle2)0:
                    return "";
                case (bty.BorderStyle2)1:
                    return Config2.FeatureFlags.atbh(269052);
                case (bty.BorderStyle2)2:
                    return Config2.FeatureFlags.atbh(269064);
                case (bty.BorderStyle2)3:
                    return Config2.FeatureFlags.atbh(269082);
                case (bty.BorderStyle2)4:
                    return Config2.FeatureFlags.atbh(269100);
                case (bty.BorderStyle2)5:
                    return Config2.FeatureFlags.atbh(269118);
                case (bty.BorderStyle2)6:
                    return Config2.FeatureFlags.atbh(269144);
                case (bty.BorderStyle2)7:
                    return Config2.FeatureFlags.atbh(269170);
                case (bty.BorderStyle2)8:
                    return Config2.FeatureFlags.atbh(269212);
                case (bty.BorderStyle2)9:
                    return Config2.FeatureFlags.atbh(269238);
                case (bty.BorderStyle2)10:
                    return Config2.FeatureFlags.atbh(269262);
                case (bty.BorderStyle2)11:
                    return Config2.FeatureFlags.atbh(269298);
                case (bty.BorderStyle2)12:
                    return Config2.FeatureFlags.atbh(269334);
                case (bty.BorderStyle2)13:
                    return Config2.FeatureFlags.atbh(269370);
                case (bty.BorderStyle2)14:
                    return Config2.FeatureFlags.atbh(269422);
                case (bty.BorderStyle2)15:
                    return Config2.FeatureFlags.atbh(269458);
                case (bty.BorderStyle2)16:
                    return Config2.FeatureFlags.atbh(269492);
                case (bty.BorderStyle2)17:
                    return Config2.FeatureFlags.atbh(269526);
                case (bty.BorderStyle2)18:
                    return Config2.FeatureFlags.atbh(269546);
            }
        }
        
        /// <summary>
        /// Covers BdjKind 0 to 19, each with its own atbh key; any other value returns the empty
        /// string rather than throwing.
        /// </summary>
        internal static string DescribeItemKind(bdj.BdjKind value) {
            switch (value) {
                default:
                    return "";
                case (bdj.BdjKind)0:
                    return Config2.FeatureFlags.atbh(269568);
                case (bdj.BdjKind)1:
                    return Config2.FeatureFlags.atbh(269586);
                case (bdj.BdjKind)2:
                    return Config2.FeatureFlags.atbh(269612);
                case (bdj.BdjKind)3:
                    return Config2.FeatureFlags.atbh(269628);
                case (bdj.BdjKind)4:
                    return Config2.FeatureFlags.atbh(269644);
                case (bdj.BdjKind)5:
                    return Config2.FeatureFlags.atbh(269664);
                case (bdj.BdjKind)6:
                    return Config2.FeatureFlags.atbh(269686);
                case (bdj.BdjKind)7:
                    return Config2.FeatureFlags.atbh(269720);
                case (bdj.BdjKind)8:
                    return Config2.FeatureFlags.atbh(269754);
                case (bdj.BdjKind)9:
                    return Config2.FeatureFlags.atbh(269772);
                case (bdj.BdjKind)10:
                    return Config2.FeatureFlags.atbh(269798);
                case (bdj.BdjKind)11:
                    return Config2.FeatureFlags.atbh(269816);
                case (bdj.BdjKind)12:
                    return Config2.FeatureFlags.atbh(269842);
                case (bdj.BdjKind)13:
                    return Config2.FeatureFlags.atbh(269874);
                case (bdj.BdjKind)14:
                    return Config2.FeatureFlags.atbh(269892);
                case (bdj.BdjKind)15:
                    return Config2.FeatureFlags.atbh(269918);
                case (bdj.BdjKind)16:
                    return Config2.FeatureFlags.atbh(269940);
                case (bdj.BdjKind)17:
                    return Config2.FeatureFlags.atbh(269958);
                case (bdj.BdjKind)18:
                    return Config2.FeatureFlags.atbh(269974);
                case (bdj.BdjKind)19:
                    return Config2.FeatureFlags.atbh(269990);
            }
        }
        
        /// <summary>
        /// Returns null before looking at the value whenever atbg(13628) is true, so callers must
        /// handle null as well as the empty string.
        /// </summary>
        internal static string DescribeFunctionCode(bwq.ItemKind value) {
            if (Config2.FeatureFlags.atbg(13628)) {
                return null;
            }
            
            string text = "";
            // Values 12 to 20, 24, 25, 29 and 30 return their text at once. Values 0 to 9 and 11
            // store their text and leave through the final return. Unlisted values, such as 10,
            // 13, 21 to 23 and 26 to 28, keep the initial empty string.
            switch (value) {
                case (bwq.ItemKind)12:
                    return Config2.FeatureFlags.atbh(270188);
                case (bwq.ItemKind)14:
                    return Config2.FeatureFlags.atbh(270214);
                case (bwq.ItemKind)15:
                    return Config2.FeatureFlags.atbh(270228);
                case (bwq.ItemKind)16:
                    return Config2.FeatureFlags.atbh(270250);
                case (bwq.ItemKind)17:
                    return Config2.FeatureFlags.atbh(270268);
                case (bwq.ItemKind)18:
                    return Config2.FeatureFlags.atbh(270290);
                case (bwq.ItemKind)19:
                    return Config2.FeatureFlags.atbh(270308);
                case (bwq.ItemKind)20:
                    return Config2.FeatureFlags.atbh(270328);
                case (bwq.ItemKind)24:
                    return Config2.FeatureFlags.atbh(270348);
                case (bwq.ItemKind)25:
                    return Config2.FeatureFlags.atbh(270370);
                case (bwq.ItemKind)29:
                    return Config2.FeatureFlags.atbh(270388);
                case (bwq.ItemKind)30:
                    return Config2.FeatureFlags.atbh(270406);
                case (bwq.ItemKind)0:
                    text = Config2.FeatureFlags.atbh(270014);
                    break;
                case (bwq.ItemKind)1:
                    text = Config2.FeatureFlags.atbh(270028);
                    break;
                case (bwq.ItemKind)2:
                    text = Config2.FeatureFlags.atbh(270040);
                    break;
                case (bwq.ItemKind)3:
                    text = Config2.FeatureFlags.atbh(270062);
                    break;
                case (bwq.ItemKind)4:
                    text = Config2.FeatureFlags.atbh(270074);
                    break;
                case (bwq.ItemKind)5:
                    text = Config2.FeatureFlags.atbh(270084);
                    break;
                case (bwq.ItemKind)6:
                    text = Config2.FeatureFlags.atbh(270098);
                    break;
                case (bwq.ItemKind)7:
                    text = Config2.FeatureFlags.atbh(270116);
                    break;
                case (bwq.ItemKind)8:
                    text = Config2.FeatureFlags.atbh(270132);
                    break;
                case (bwq.ItemKind)9:
                    text = Config2.FeatureFlags.atbh(270150);
                    break;
                case (bwq.ItemKind)11:
                    text = Config2.FeatureFlags.atbh(270168);
                    break;
            }
            
            return text;
        }
        
        /// <summary>
        /// Matches exact BorderEdge values only: the single bits 1, 2, 4, 8, 16, 32 and 64, and the
        /// combined value 63, which is 1+2+4+8+16+32. Any other value returns the empty string,
        /// including 0, 3 (1|2) and 127, because combined bits are not split and described one by
        /// one.
        /// </summary>
        internal static string DescribeBorderEdges(atl.BorderEdge value) {
            switch (value) {
                case (atl.BorderEdge)8:
                    return Config2.FeatureFlags.atbh(270434);
                case (atl.BorderEdge)1:
                    return Config2.FeatureFlags.atbh(270462);
                case (atl.BorderEdge)2:
                    return Config2.FeatureFlags.atbh(270486);
                case (atl.BorderEdge)4:
                    return Config2.FeatureFlags.atbh(270512);
                // 63 is compared as a whole, so it matches only when exactly those six bits are
                // set and not when 64 is set as well.
                case (atl.BorderEdge)63:
                    return Config2.FeatureFlags.atbh(270534);
                case (atl.BorderEdge)64:
                    return Config2.FeatureFlags.atbh(270558);
                case (atl.BorderEdge)32:
                    return Config2.FeatureFlags.atbh(270578);
                case (atl.BorderEdge)16:
                    return Config2.FeatureFlags.atbh(270602);
            }
            
            return "";
        }
        
        /// <summary>
        /// Covers the same BorderLineStyle values 0 to 13 as DescribeErrorKind, with its own keys.
        /// It returns the empty string for any other value, where DescribeErrorKind throws.
        /// </summary>
        internal static string DescribeErrorKindLabel(ajs.BorderLineStyle value) {
            switch (value) {
                default:
                    return "";
                case (ajs.BorderLineStyle)0:
                    return Config2.FeatureFlags.atbh(270630);
                case (ajs.BorderLineStyle)1:
                    return Config2.FeatureFlags.atbh(270642);
                case (ajs.BorderLineStyle)2:
                    return Config2.FeatureFlags.atbh(270654);
                case (ajs.BorderLineStyle)3:
                    return Config2.FeatureFlags.atbh(270670);
                case (ajs.BorderLineStyle)4:
                    return Config2.FeatureFlags.atbh(270686);
                case (ajs.BorderLineStyle)5:
                    return Config2.FeatureFlags.atbh(270702);
                case (ajs.BorderLineStyle)6:
                    return Config2.FeatureFlags.atbh(270716);
                case (ajs.BorderLineStyle)7:
                    return Config2.FeatureFlags.atbh(270732);
                case (ajs.BorderLineStyle)8:
                    return Config2.FeatureFlags.atbh(270744);
                case (ajs.BorderLineStyle)9:
                    return Config2.FeatureFlags.atbh(270772);
                case (ajs.BorderLineStyle)10:
                    return Config2.FeatureFlags.atbh(270790);
                case (ajs.BorderLineStyle)11:
                    return Config2.FeatureFlags.atbh(270820);
                case (ajs.BorderLineStyle)12:
                    return Config2.FeatureFlags.atbh(270844);
                case (ajs.BorderLineStyle)13:
                    return Config2.FeatureFlags.atbh(270880);
            }
        }
        
        /// <summary>
        /// Covers the same BorderStyle2 values 0 to 18 as DescribePatternType, with its own keys.
        /// Here 0 has text of its own, and only values outside 0 to 18 give the empty string.
        /// </summary>
        internal static string DescribePatternLabel(bty.BorderStyle2 value) {
            switch (value) {
                default:
                    return "";
                case (bty.BorderStyle2)0:
                    return Config2.FeatureFlags.atbh(270912);
                case (bty.BorderStyle2)1:
                    return Config2.FeatureFlags.atbh(270924);
                case (bty.BorderStyle2)2:
                    return Config2.FeatureFlags.atbh(270938);
                case (bty.BorderStyle2)3:
                    return Config2.FeatureFlags.atbh(270954);
                case (bty.BorderStyle2)4:
                    return Config2.FeatureFlags.atbh(270970);
                case (bty.BorderStyle2)5:
                    return Config2.FeatureFlags.atbh(270986);
                case (bty.BorderStyle2)6:
                    return Config2.FeatureFlags.atbh(271022);
                case (bty.BorderStyle2)7:
                    return Config2.FeatureFlags.atbh(271054);
                case (bty.BorderStyle2)8:
                    return Config2.FeatureFlags.atbh(271100);
                case (bty.BorderStyle2)9:
                    return Config2.FeatureFlags.atbh(271132);
                case (bty.BorderStyle2)10:
                    return Config2.FeatureFlags.atbh(271172);
                case (bty.BorderStyle2)11:
                    return Config2.FeatureFlags.atbh(271222);
                case (bty.BorderStyle2)12:
                    return Config2.FeatureFlags.atbh(271266);
                case (bty.BorderStyle2)13:
                    return Config2.FeatureFlags.atbh(271306);
                case (bty.BorderStyle2)14:
                    return Config2.FeatureFlags.atbh(271360);
                case (bty.BorderStyle2)15:
                    return Config2.FeatureFlags.atbh(271400);
                case (bty.BorderStyle2)16:
                    return Config2.FeatureFlags.atbh(271452);
                case (bty.BorderStyle2)17:
                    return Config2.FeatureFlags.atbh(271500);
                case (bty.BorderStyle2)18:
                    return Config2.FeatureFlags.atbh(271516);
            }
        }
        
        /// <summary>
        /// CellKind values 0 to 5 each have a key; every other value gets the atbh(271530) text
        /// rather than an empty string.
        /// </summary>
        internal static string DescribeOutputMode(Cells4.CellKind value) {
            switch (value) {
                default:
                    return Config2.FeatureFlags.atbh(271530);
                case (Cells4.CellKind)0:
                    return Config2.FeatureFlags.atbh(271550);
                case (Cells4.CellKind)1:
                    return Config2.FeatureFlags.atbh(271566);
                case (Cells4.CellKind)2:
                    return Config2.FeatureFlags.atbh(271590);
                case (Cells4.CellKind)3:
                    return Config2.FeatureFlags.atbh(271608);
                case (Cells4.CellKind)4:
                    return Config2.FeatureFlags.atbh(271624);
                case (Cells4.CellKind)5:
                    return Config2.FeatureFlags.atbh(271646);
            }
        }
        
        /// <summary>
        /// Gives each Alignment value a rank, and ranks rise in the value order 2, 1, 6, 3, 4, 5,
        /// 7, 8, then 0, then 9 and 10. Sorting by ascending rank puts Alignment 2 (rank 1) first
        /// and Alignment 10 (rank 11) last.
        /// </summary>
        internal static int GetSortRank(Values2.Alignment value) {
            switch (value) {
                default:
                    // Unknown values share rank 9 with value 0, so they sort among the 0 entries,
                    // after 8 (rank 8) and before 9 (rank 10); every other rank from 1 to 11 is
                    // used once.
                    return 9;
                case (Values2.Alignment)0:
                    return 9;
                case (Values2.Alignment)1:
                    return 2;
                case (Values2.Alignment)2:
                    return 1;
                case (Values2.Alignment)3:
                    return 4;
                case (Values2.Alignment)4:
                    return 5;
                case (Values2.Alignment)5:
                    return 6;
                case (Values2.Alignment)6:
                    return 3;
                case (Values2.Alignment)7:
                    return 7;
                case (Values2.Alignment)8:
                    return 8;
                case (Values2.Alignment)9:
                    return 10;
                case (Values2.Alignment)10:
                    return 11;
            }
        }
        
        /// <summary>
        /// Returns a name for Alignment values 0 to 10 and null for anything else. Unlike
        /// GetSortRank, it does not treat an unknown value like value 0.
        /// </summary>
        internal static string GetSortName(Values2.Alignment value) {
            switch (value) {
                default:
                    return null;
                case (Values2.Alignment)0:
                    return Config2.FeatureFlags.atbh(271666);
                case (Values2.Alignment)1:
                    return Config2.FeatureFlags.atbh(271676);
                case (Values2.Alignment)2:
                    return Config2.FeatureFlags.atbh(271690);
                case (Values2.Alignment)3:
                    return Config2.FeatureFlags.atbh(271708);
                case (Values2.Alignment)4:
                    return Config2.FeatureFlags.atbh(271718);
                case (Values2.Alignment)5:
                    return Config2.FeatureFlags.atbh(271728);
                case (Values2.Alignment)6:
                    return Config2.FeatureFlags.atbh(271746);
                case (Values2.Alignment)7:
                    return Config2.FeatureFlags.atbh(271770);
                case (Values2.Alignment)8:
                    return Config2.FeatureFlags.atbh(271788);
                case (Values2.Alignment)9:
                    return Config2.FeatureFlags.atbh(271808);
                case (Values2.Alignment)10:
                    return Config2.FeatureFlags.atbh(271818);
            }
        }
        
        /// <summary>
        /// Value 0 has no case, so it takes the default branch and gets the same atbh(271830) text
        /// as any unknown value; values 1 to 10 each read their own key.
        /// </summary>
        internal static string DescribeSortOption(Values2.Alignment value, apt.CalcContext context) {
            switch (value) {
                default:
                    return Config2.FeatureFlags.atbh(271830);
                case (Values2.Alignment)1:
                    return Config2.FeatureFlags.atbh(271844);
                case (Values2.Alignment)2:
                    return Config2.FeatureFlags.atbh(271858);
                case (Values2.Alignment)3:
                    return Config2.FeatureFlags.atbh(271876);
                case (Values2.Alignment)4:
                    return Config2.FeatureFlags.atbh(271886);
                case (Values2.Alignment)5:
                    return Config2.FeatureFlags.atbh(271896);
                case (Values2.Alignment)6:
                    return Config2.FeatureFlags.atbh(271914);
                case (Values2.Alignment)7:
                    return Config2.FeatureFlags.atbh(271928);
                case (Values2.Alignment)8:
                    return Config2.FeatureFlags.atbh(271944);
                case (Values2.Alignment)9:
                    return Config2.FeatureFlags.atbh(271962);
                case (Values2.Alignment)10:
                    return Config2.FeatureFlags.atbh(271972);
            }
        }
    }
}
