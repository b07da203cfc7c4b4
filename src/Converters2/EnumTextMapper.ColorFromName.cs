/*
 * Resolves a color name to an opaque System.Drawing.Color through a two-step lookup. ColorByName
 * first builds a table, once, that maps 140 name strings to positions 0 through 139; each string
 * is fetched from Config2.FeatureFlags.GetString by its own numeric id. The table is stored in the
 * shared static field LookupCache2.LookupCache2.ColorIndices and reused by later calls. Building
 * happens only on a call where flag 2176 is clear and that field is still null. A switch then
 * turns the position into fixed red, green and blue components, and names that are not in the
 * table fall through to opaque black.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Converters2
{
    internal partial class EnumTextMapper
    {
        /// <summary>
        /// Returns the color for name, or FromArgb(0, 0, 0) when the flag is clear and name is
        /// null, or when the name is not a key of the cached table. FromArgb with three arguments
        /// sets alpha to 255, so every color returned here is fully opaque. Matching uses the
        /// dictionary's default string comparer, which is ordinal and case-sensitive. A name
        /// therefore matches only if it has exactly the spelling and casing of one of the stored
        /// strings.
        /// </summary>
        internal static System.Drawing.Color ColorByName(string name) {
            // colorName starts as null and gets the caller's value only inside the branch below,
            // where flag 2176 is clear. On the other path it is still null when it reaches the
            // TryGetValue call, and the table is neither built nor checked there.
            string colorName = null;
            // Flag 2176 decides whether name is copied and the table is built. When the flag is
            // set, this whole block is skipped.
            if (!Config2.FeatureFlags.IsSet(2176)) {
                // The assignment copies name into colorName and the cast to object makes this a
                // plain reference test against null. A null name returns opaque black at once,
                // before any table work, so a null never reaches the dictionary on this path. An
                // empty string is not null and goes on to the lookup like any other name.
                if ((System.Object)(colorName = name) == null) return System.Drawing.Color.FromArgb(0, 0, 0);
                // Lazy, one-time build: the table is created only while the shared field is null,
                // and later calls skip straight to the lookup. The test and the assignment at the
                // end are not under a lock. Two threads making their first call at the same time
                // can therefore each build a table, and the later assignment replaces the earlier
                // one.
                if (LookupCache2.LookupCache2.ColorIndices == null) {
                    // Capacity 140 equals the number of Add calls below, from position 0 to
                    // position 139, so the dictionary does not need to resize while it is being
                    // filled.
                    var colorIndices = new System.Collections.Generic.Dictionary<System.String, System.Int32>(140);
                    // Each Add pairs the string returned for one id with the next position,
                    // starting at 0. Dictionary.Add throws ArgumentException on a repeated key and
                    // ArgumentNullException on a null key, so every id must yield a distinct,
                    // non-null string. If an Add throws, the exception leaves this method before
                    // the shared field is assigned. The field stays null and the next call
                    // attempts the whole build again.
                    colorIndices.Add(Config2.FeatureFlags.GetString(63788), 0); colorIndices.Add(Config2.FeatureFlags.GetString(63810), 1);
                    colorIndices.Add(Config2.FeatureFlags.GetString(63838), 2); colorIndices.Add(Config2.FeatureFlags.GetString(63850), 3);
                    colorIndices.Add(Config2.FeatureFlags.GetString(63874), 4); colorIndices.Add(Config2.FeatureFlags.GetString(63888), 5);
                    colorIndices.Add(Config2.FeatureFlags.GetString(63902), 6); colorIndices.Add(Config2.FeatureFlags.GetString(63918), 7);
                    colorIndices.Add(Config2.FeatureFlags.GetString(63932), 8); colorIndices.Add(Config2.FeatureFlags.GetString(63964), 9);
                    colorIndices.Add(Config2.FeatureFlags.GetString(63976), 10); colorIndices.Add(Config2.FeatureFlags.GetString(64000), 11);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64014), 12); colorIndices.Add(Config2.FeatureFlags.GetString(64036), 13);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64058), 14); colorIndices.Add(Config2.FeatureFlags.GetString(64082), 15);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64104), 16); colorIndices.Add(Config2.FeatureFlags.GetString(64118), 17);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64150), 18); colorIndices.Add(Config2.FeatureFlags.GetString(64170), 19);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64188), 20); colorIndices.Add(Config2.FeatureFlags.GetString(64200), 21);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64220), 22); colorIndices.Add(Config2.FeatureFlags.GetString(64246), 23);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64264), 24); colorIndices.Add(Config2.FeatureFlags.GetString(64280), 25);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64296), 26); colorIndices.Add(Config2.FeatureFlags.GetString(64322), 27);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64338), 28); colorIndices.Add(Config2.FeatureFlags.GetString(64356), 29);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64374), 30); colorIndices.Add(Config2.FeatureFlags.GetString(64396), 31);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64424), 32); colorIndices.Add(Config2.FeatureFlags.GetString(64444), 33);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64464), 34); colorIndices.Add(Config2.FeatureFlags.GetString(64478), 35);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64498), 36); colorIndices.Add(Config2.FeatureFlags.GetString(64522), 37);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64548), 38); colorIndices.Add(Config2.FeatureFlags.GetString(64574), 39);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64600), 40); colorIndices.Add(Config2.FeatureFlags.GetString(64620), 41);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64644), 42); colorIndices.Add(Config2.FeatureFlags.GetString(64666), 43);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64692), 44); colorIndices.Add(Config2.FeatureFlags.GetString(64718), 45);
                    // The ids passed to GetString rise in uneven steps, while the positions rise
                    // by exactly one per entry. Only the positions matter to the switch below.
                    colorIndices.Add(Config2.FeatureFlags.GetString(64736), 46); colorIndices.Add(Config2.FeatureFlags.GetString(64758), 47);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64782), 48); colorIndices.Add(Config2.FeatureFlags.GetString(64794), 49);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64816), 50); colorIndices.Add(Config2.FeatureFlags.GetString(64828), 51);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64842), 52); colorIndices.Add(Config2.FeatureFlags.GetString(64868), 53);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64888), 54); colorIndices.Add(Config2.FeatureFlags.GetString(64906), 55);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64928), 56); colorIndices.Add(Config2.FeatureFlags.GetString(64944), 57);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64958), 58); colorIndices.Add(Config2.FeatureFlags.GetString(64972), 59);
                    colorIndices.Add(Config2.FeatureFlags.GetString(64992), 60); colorIndices.Add(Config2.FeatureFlags.GetString(65022), 61);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65044), 62); colorIndices.Add(Config2.FeatureFlags.GetString(65072), 63);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65084), 64); colorIndices.Add(Config2.FeatureFlags.GetString(65106), 65);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65120), 66); colorIndices.Add(Config2.FeatureFlags.GetString(65136), 67);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65154), 68); colorIndices.Add(Config2.FeatureFlags.GetString(65170), 69);
                    // The position given to each string must equal the case label that holds its
                    // color. Inserting or removing an entry in the middle of this list shifts
                    // every later position, so the case labels after it would have to shift the
                    // same way.
                    colorIndices.Add(Config2.FeatureFlags.GetString(65208), 70); colorIndices.Add(Config2.FeatureFlags.GetString(65224), 71);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65242), 72); colorIndices.Add(Config2.FeatureFlags.GetString(65258), 73);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65278), 74); colorIndices.Add(Config2.FeatureFlags.GetString(65302), 75);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65324), 76); colorIndices.Add(Config2.FeatureFlags.GetString(65350), 77);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65376), 78); colorIndices.Add(Config2.FeatureFlags.GetString(65396), 79);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65414), 80); colorIndices.Add(Config2.FeatureFlags.GetString(65430), 81);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65460), 82); colorIndices.Add(Config2.FeatureFlags.GetString(65478), 83);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65500), 84); colorIndices.Add(Config2.FeatureFlags.GetString(65522), 85);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65548), 86); colorIndices.Add(Config2.FeatureFlags.GetString(65576), 87);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65608), 88); colorIndices.Add(Config2.FeatureFlags.GetString(65636), 89);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65664), 90); colorIndices.Add(Config2.FeatureFlags.GetString(65692), 91);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65714), 92); colorIndices.Add(Config2.FeatureFlags.GetString(65736), 93);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65756), 94); colorIndices.Add(Config2.FeatureFlags.GetString(65782), 95);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65794), 96); colorIndices.Add(Config2.FeatureFlags.GetString(65812), 97);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65826), 98); colorIndices.Add(Config2.FeatureFlags.GetString(65848), 99);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65864), 100); colorIndices.Add(Config2.FeatureFlags.GetString(65886), 101);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65902), 102); colorIndices.Add(Config2.FeatureFlags.GetString(65932), 103);
                    colorIndices.Add(Config2.FeatureFlags.GetString(65954), 104); colorIndices.Add(Config2.FeatureFlags.GetString(65984), 105);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66014), 106); colorIndices.Add(Config2.FeatureFlags.GetString(66038), 107);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66060), 108); colorIndices.Add(Config2.FeatureFlags.GetString(66072), 109);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66084), 110); colorIndices.Add(Config2.FeatureFlags.GetString(66096), 111);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66120), 112); colorIndices.Add(Config2.FeatureFlags.GetString(66136), 113);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66146), 114); colorIndices.Add(Config2.FeatureFlags.GetString(66168), 115);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66190), 116); colorIndices.Add(Config2.FeatureFlags.GetString(66216), 117);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66232), 118); colorIndices.Add(Config2.FeatureFlags.GetString(66256), 119);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66276), 120); colorIndices.Add(Config2.FeatureFlags.GetString(66296), 121);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66312), 122); colorIndices.Add(Config2.FeatureFlags.GetString(66328), 123);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66346), 124); colorIndices.Add(Config2.FeatureFlags.GetString(66368), 125);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66390), 126); colorIndices.Add(Config2.FeatureFlags.GetString(66402), 127);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66428), 128); colorIndices.Add(Config2.FeatureFlags.GetString(66450), 129);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66460), 130); colorIndices.Add(Config2.FeatureFlags.GetString(66472), 131);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66490), 132); colorIndices.Add(Config2.FeatureFlags.GetString(66506), 133);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66528), 134); colorIndices.Add(Config2.FeatureFlags.GetString(66544), 135);
                    colorIndices.Add(Config2.FeatureFlags.GetString(66558), 136); colorIndices.Add(Config2.FeatureFlags.GetString(66572), 137);
                    // Positions 138 and 139 end the list, which gives 140 entries in all, matching
                    // the capacity and the highest case label.
                    colorIndices.Add(Config2.FeatureFlags.GetString(66596), 138); colorIndices.Add(Config2.FeatureFlags.GetString(66612), 139);
                    // The field is assigned only after all 140 entries are in place. Another
                    // reader therefore sees either null or the complete table, never a partly
                    // filled one.
                    LookupCache2.LookupCache2.ColorIndices = colorIndices;
                }
            }
            // Receives the position stored for the matched name. It is only read when TryGetValue
            // returns true.
            int index;
            // When TryGetValue returns false, the switch is skipped and control falls to the final
            // return. When it returns true, the index is one of 0 through 139, and each of those
            // has a case that returns, so a found name always leaves from inside the switch.
            if (LookupCache2.LookupCache2.ColorIndices.TryGetValue(colorName, out index)) switch (index) {
                // Worked case: a name equal to the string returned by GetString(63788) gets
                // position 0 and comes back as red 240, green 248, blue 255, with alpha 255.
                case 0: return System.Drawing.Color.FromArgb(240, 248, 255);
                case 1: return System.Drawing.Color.FromArgb(250, 235, 215);
                case 2: return System.Drawing.Color.FromArgb(0, 255, 255);
                case 3: return System.Drawing.Color.FromArgb(127, 255, 212);
                case 4: return System.Drawing.Color.FromArgb(240, 255, 255);
                case 5: return System.Drawing.Color.FromArgb(245, 245, 220);
                case 6: return System.Drawing.Color.FromArgb(255, 228, 196);
                // Position 7 yields the same black as the null and not-found paths. A caller
                // therefore cannot tell a match on this entry from a failed lookup by the returned
                // color alone.
                case 7: return System.Drawing.Color.FromArgb(0, 0, 0);
                case 8: return System.Drawing.Color.FromArgb(255, 235, 205);
                case 9: return System.Drawing.Color.FromArgb(0, 0, 255);
                case 10: return System.Drawing.Color.FromArgb(138, 43, 226);
                case 11: return System.Drawing.Color.FromArgb(165, 42, 42);
                case 12: return System.Drawing.Color.FromArgb(222, 184, 135);
                case 13: return System.Drawing.Color.FromArgb(95, 158, 160);
                case 14: return System.Drawing.Color.FromArgb(127, 255, 0);
                case 15: return System.Drawing.Color.FromArgb(210, 105, 30);
                case 16: return System.Drawing.Color.FromArgb(255, 127, 80);
                case 17: return System.Drawing.Color.FromArgb(100, 149, 237);
                case 18: return System.Drawing.Color.FromArgb(255, 248, 220);
                case 19: return System.Drawing.Color.FromArgb(220, 20, 60);
                // Position 20 returns the same components as position 2, so the two distinct name
                // strings behind them resolve to equal colors.
                case 20: return System.Drawing.Color.FromArgb(0, 255, 255);
                case 21: return System.Drawing.Color.FromArgb(255, 20, 147);
                case 22: return System.Drawing.Color.FromArgb(0, 191, 255);
                case 23: return System.Drawing.Color.FromArgb(105, 105, 105);
                case 24: return System.Drawing.Color.FromArgb(0, 0, 139);
                case 25: return System.Drawing.Color.FromArgb(0, 139, 139);
                case 26: return System.Drawing.Color.FromArgb(184, 134, 11);
                case 27: return System.Drawing.Color.FromArgb(169, 169, 169);
                case 28: return System.Drawing.Color.FromArgb(0, 100, 0);
                case 29: return System.Drawing.Color.FromArgb(189, 183, 107);
                case 30: return System.Drawing.Color.FromArgb(139, 0, 139);
                case 31: return System.Drawing.Color.FromArgb(85, 107, 47);
                case 32: return System.Drawing.Color.FromArgb(255, 140, 0);
                case 33: return System.Drawing.Color.FromArgb(153, 50, 204);
                case 34: return System.Drawing.Color.FromArgb(139, 0, 0);
                case 35: return System.Drawing.Color.FromArgb(233, 150, 122);
                case 36: return System.Drawing.Color.FromArgb(143, 188, 139);
                case 37: return System.Drawing.Color.FromArgb(72, 61, 139);
                case 38: return System.Drawing.Color.FromArgb(47, 79, 79);
                case 39: return System.Drawing.Color.FromArgb(0, 206, 209);
                case 40: return System.Drawing.Color.FromArgb(148, 0, 211);
                case 41: return System.Drawing.Color.FromArgb(30, 144, 255);
                case 42: return System.Drawing.Color.FromArgb(178, 34, 34);
                case 43: return System.Drawing.Color.FromArgb(255, 250, 240);
                case 44: return System.Drawing.Color.FromArgb(34, 139, 34);
                // Position 45 returns red 255, green 0, blue 255, the same components as position
                // 79 further down.
                case 45: return System.Drawing.Color.FromArgb(255, 0, 255);
                case 46: return System.Drawing.Color.FromArgb(220, 220, 220);
                case 47: return System.Drawing.Color.FromArgb(248, 248, 255);
                case 48: return System.Drawing.Color.FromArgb(255, 215, 0);
                case 49: return System.Drawing.Color.FromArgb(218, 165, 32);
                case 50: return System.Drawing.Color.FromArgb(128, 128, 128);
                case 51: return System.Drawing.Color.FromArgb(0, 128, 0);
                case 52: return System.Drawing.Color.FromArgb(173, 255, 47);
                case 53: return System.Drawing.Color.FromArgb(240, 255, 240);
                case 54: return System.Drawing.Color.FromArgb(255, 105, 180);
                case 55: return System.Drawing.Color.FromArgb(205, 92, 92);
                case 56: return System.Drawing.Color.FromArgb(75, 0, 130);
                case 57: return System.Drawing.Color.FromArgb(255, 255, 240);
                case 58: return System.Drawing.Color.FromArgb(240, 230, 140);
                case 59: return System.Drawing.Color.FromArgb(230, 230, 250);
                case 60: return System.Drawing.Color.FromArgb(255, 240, 245);
                case 61: return System.Drawing.Color.FromArgb(124, 252, 0);
                case 62: return System.Drawing.Color.FromArgb(255, 250, 205);
                case 63: return System.Drawing.Color.FromArgb(0, 255, 0);
                case 64: return System.Drawing.Color.FromArgb(50, 205, 50);
                case 65: return System.Drawing.Color.FromArgb(250, 240, 230);
                case 66: return System.Drawing.Color.FromArgb(173, 216, 230);
                case 67: return System.Drawing.Color.FromArgb(240, 128, 128);
                case 68: return System.Drawing.Color.FromArgb(224, 255, 255);
                case 69: return System.Drawing.Color.FromArgb(250, 250, 210);
                case 70: return System.Drawing.Color.FromArgb(211, 211, 211);
                case 71: return System.Drawing.Color.FromArgb(144, 238, 144);
                case 72: return System.Drawing.Color.FromArgb(255, 182, 193);
                case 73: return System.Drawing.Color.FromArgb(255, 160, 122);
                case 74: return System.Drawing.Color.FromArgb(32, 178, 170);
                case 75: return System.Drawing.Color.FromArgb(135, 206, 250);
                case 76: return System.Drawing.Color.FromArgb(119, 136, 153);
                case 77: return System.Drawing.Color.FromArgb(176, 196, 222);
                case 78: return System.Drawing.Color.FromArgb(255, 255, 224);
                // Position 79 repeats position 45's components, so the two names behind those
                // positions give equal Color values.
                case 79: return System.Drawing.Color.FromArgb(255, 0, 255);
                case 80: return System.Drawing.Color.FromArgb(128, 0, 0);
                case 81: return System.Drawing.Color.FromArgb(102, 205, 170);
                case 82: return System.Drawing.Color.FromArgb(0, 0, 205);
                case 83: return System.Drawing.Color.FromArgb(186, 85, 211);
                case 84: return System.Drawing.Color.FromArgb(147, 112, 219);
                case 85: return System.Drawing.Color.FromArgb(60, 179, 113);
                case 86: return System.Drawing.Color.FromArgb(123, 104, 238);
                case 87: return System.Drawing.Color.FromArgb(0, 250, 154);
                case 88: return System.Drawing.Color.FromArgb(72, 209, 204);
                case 89: return System.Drawing.Color.FromArgb(199, 21, 133);
                case 90: return System.Drawing.Color.FromArgb(25, 25, 112);
                case 91: return System.Drawing.Color.FromArgb(245, 255, 250);
                case 92: return System.Drawing.Color.FromArgb(255, 228, 225);
                case 93: return System.Drawing.Color.FromArgb(255, 228, 181);
                case 94: return System.Drawing.Color.FromArgb(255, 222, 173);
                case 95: return System.Drawing.Color.FromArgb(0, 0, 128);
                case 96: return System.Drawing.Color.FromArgb(253, 245, 230);
                case 97: return System.Drawing.Color.FromArgb(128, 128, 0);
                case 98: return System.Drawing.Color.FromArgb(107, 142, 35);
                case 99: return System.Drawing.Color.FromArgb(255, 165, 0);
                case 100: return System.Drawing.Color.FromArgb(255, 69, 0);
                case 101: return System.Drawing.Color.FromArgb(218, 112, 214);
                case 102: return System.Drawing.Color.FromArgb(238, 232, 170);
                case 103: return System.Drawing.Color.FromArgb(152, 251, 152);
                case 104: return System.Drawing.Color.FromArgb(175, 238, 238);
                case 105: return System.Drawing.Color.FromArgb(219, 112, 147);
                case 106: return System.Drawing.Color.FromArgb(255, 239, 213);
                case 107: return System.Drawing.Color.FromArgb(255, 218, 185);
                case 108: return System.Drawing.Color.FromArgb(205, 133, 63);
                case 109: return System.Drawing.Color.FromArgb(255, 192, 203);
                case 110: return System.Drawing.Color.FromArgb(221, 160, 221);
                // The switch returns one color per position and has no default case. The default
                // is not needed because TryGetValue can only produce positions the table was
                // filled with.
                case 111: return System.Drawing.Color.FromArgb(176, 224, 230);
                case 112: return System.Drawing.Color.FromArgb(128, 0, 128);
                case 113: return System.Drawing.Color.FromArgb(255, 0, 0);
                case 114: return System.Drawing.Color.FromArgb(188, 143, 143);
                case 115: return System.Drawing.Color.FromArgb(65, 105, 225);
                case 116: return System.Drawing.Color.FromArgb(139, 69, 19);
                case 117: return System.Drawing.Color.FromArgb(250, 128, 114);
                case 118: return System.Drawing.Color.FromArgb(244, 164, 96);
                case 119: return System.Drawing.Color.FromArgb(46, 139, 87);
                case 120: return System.Drawing.Color.FromArgb(255, 245, 238);
                case 121: return System.Drawing.Color.FromArgb(160, 82, 45);
                case 122: return System.Drawing.Color.FromArgb(192, 192, 192);
                case 123: return System.Drawing.Color.FromArgb(135, 206, 235);
                case 124: return System.Drawing.Color.FromArgb(106, 90, 205);
                case 125: return System.Drawing.Color.FromArgb(112, 128, 144);
                case 126: return System.Drawing.Color.FromArgb(255, 250, 250);
                case 127: return System.Drawing.Color.FromArgb(0, 255, 127);
                case 128: return System.Drawing.Color.FromArgb(70, 130, 180);
                case 129: return System.Drawing.Color.FromArgb(210, 180, 140);
                case 130: return System.Drawing.Color.FromArgb(0, 128, 128);
                case 131: return System.Drawing.Color.FromArgb(216, 191, 216);
                case 132: return System.Drawing.Color.FromArgb(255, 99, 71);
                case 133: return System.Drawing.Color.FromArgb(64, 224, 208);
                case 134: return System.Drawing.Color.FromArgb(238, 130, 238);
                case 135: return System.Drawing.Color.FromArgb(245, 222, 179);
                case 136: return System.Drawing.Color.FromArgb(255, 255, 255);
                case 137: return System.Drawing.Color.FromArgb(245, 245, 245);
                case 138: return System.Drawing.Color.FromArgb(255, 255, 0);
                // Position 139 is the last case and corresponds to the final Add in the build
                // block.
                case 139: return System.Drawing.Color.FromArgb(154, 205, 50);
            }
            // Reached when the name is not a key of the table: for example a different casing, or
            // extra spaces around a stored string. It gives the same opaque black as a null name
            // and as position 7.
            return System.Drawing.Color.FromArgb(0, 0, 0);
        }
    }
}
