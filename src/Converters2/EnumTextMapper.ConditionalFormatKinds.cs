/*
 * Converts enum values used by the chart and formatting model to and from their text forms, and
 * converts one enum to and from a block of integer codes. Most enums have a Format method that
 * turns a value into text and a Parse method that turns text back into a value. Every text comes
 * from Config2.FeatureFlags.atbh with a numeric id and is never written inline. The longer Parse
 * methods build a string-to-index Dictionary once and store it in a static field of
 * LookupCache2.LookupCache2, then use a switch to turn that index into an enum value, so the order
 * of the Add calls fixes the mapping. Each method handles failure in its own way: some throw
 * Errors2.FormulaException with error code 6, some return a fixed default, and Format methods
 * often return null.
 */
using System.Text;


namespace Converters2
{
    internal partial class EnumTextMapper
    {
        /// <summary>
        /// Turns a text into a DashStyleKind by ordinal comparison against five fetched strings.
        /// Two different texts both yield 0, so only the values 0 through 3 can come out. A null
        /// text or one that matches no branch throws a FormulaException with code 6.
        /// </summary>
        internal static v.DashStyleKind ParseEkx(string text)
        {
            if (text != null)
            {
                // The checks run in order and the first match returns, so if two fetched texts
                // were equal, the earlier branch would decide the result.
                if (text == Config2.FeatureFlags.atbh(42560)) return (v.DashStyleKind)0;
                if (text == Config2.FeatureFlags.atbh(42572)) return (v.DashStyleKind)3;
                if (text == Config2.FeatureFlags.atbh(42584)) return (v.DashStyleKind)2;
                if (text == Config2.FeatureFlags.atbh(42602)) return (v.DashStyleKind)0;
                if (text == Config2.FeatureFlags.atbh(42612)) return (v.DashStyleKind)1;
            }
            // This is reached both for null input and for any text that matched none of the
            // branches above.
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(42622));
        }

        /// <summary>
        /// This is the predicate used by AllDmaAccepted. It ignores its argument and returns true
        /// for every ActionCode, so it filters nothing.
        /// </summary>
        internal static bool AcceptAllDma(ckw.ActionCode code) => true;

        /// <summary>
        /// Walks the plot groups of the model and passes each shape's Kind to AcceptAllDma,
        /// stopping at the first rejection. Because AcceptAllDma returns true for every code, the
        /// result is true for any list, including an empty one. Only a change to that predicate
        /// would let this method return false.
        /// </summary>
        internal static bool AllDmaAccepted(bpr.ChartModel2 model)
        {
            // The list is fetched once before the loop, and the loop reads Count again on each
            // pass.
            Collections7.ItemList items = model.GetPlotGroups();
            for (int index = 0; index < items.Count; index++)
            {
                App.Shapes3.ShapeModel shape = items.GetAt(index);
                // Only the shape's Kind is checked; the rest of the shape plays no part in the
                // decision.
                ckw.ActionCode code = shape.Kind;
                if (!AcceptAllDma(code)) return false;
            }
            return true;
        }

        /// <summary>
        /// Formats the five ActionCodes 60 to 64 as text. Any other code throws a FormulaException
        /// with code 6, including the codes 57 to 59 that FormatBaseDma handles. ParseDma accepts
        /// texts that map back onto the same five codes.
        /// </summary>
        internal static string FormatDma(ckw.ActionCode code)
        {
            switch (code)
            {
                // The default label comes first, but a switch picks its case by value, so the
                // order of labels does not change the result.
                default: throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(42694));
                case (ckw.ActionCode)60: return Config2.FeatureFlags.atbh(42756);
                case (ckw.ActionCode)61: return Config2.FeatureFlags.atbh(42780);
                case (ckw.ActionCode)62: return Config2.FeatureFlags.atbh(42808);
                case (ckw.ActionCode)63: return Config2.FeatureFlags.atbh(42824);
                case (ckw.ActionCode)64: return Config2.FeatureFlags.atbh(42848);
            }
        }

        /// <summary>
        /// Works in the opposite direction to FormatDma: five texts map onto the codes 60, 63, 64,
        /// 61 and 62, in the order of the checks, and null or any other text throws. The ids passed
        /// to atbh here differ from those in FormatDma, so the accepted texts are whatever these
        /// ids return.
        /// </summary>
        internal static ckw.ActionCode ParseDma(string text)
        {
            if (text != null)
            {
                if (text == Config2.FeatureFlags.atbh(42860)) return (ckw.ActionCode)60;
                if (text == Config2.FeatureFlags.atbh(42872)) return (ckw.ActionCode)63;
                if (text == Config2.FeatureFlags.atbh(42896)) return (ckw.ActionCode)64;
                if (text == Config2.FeatureFlags.atbh(42908)) return (ckw.ActionCode)61;
                if (text == Config2.FeatureFlags.atbh(42936)) return (ckw.ActionCode)62;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(42952));
        }

        /// <summary>
        /// Returns true only for ActionCodes 57, 58 and 59. This is the same set that FormatBaseDma
        /// and ParseBaseDma handle, so a caller can test a code here before formatting it and so
        /// avoid the exception.
        /// </summary>
        internal static bool IsBaseDma(ckw.ActionCode code)
        {
            switch (code)
            {
                case (ckw.ActionCode)57:
                case (ckw.ActionCode)58:
                case (ckw.ActionCode)59:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Formats the three base codes 57, 58 and 59. Anything else throws with error code 6,
        /// including the codes 60 to 64 that FormatDma covers.
        /// </summary>
        internal static string FormatBaseDma(ckw.ActionCode code)
        {
            switch (code)
            {
                default: throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(43006));
                case (ckw.ActionCode)57: return Config2.FeatureFlags.atbh(43064);
                case (ckw.ActionCode)58: return Config2.FeatureFlags.atbh(43084);
                case (ckw.ActionCode)59: return Config2.FeatureFlags.atbh(43100);
            }
        }

        /// <summary>
        /// Parses three texts into the codes 58, 57 and 59, in the order of the checks. A null or
        /// unmatched text throws a FormulaException with code 6.
        /// </summary>
        internal static ckw.ActionCode ParseBaseDma(string text)
        {
            if (text != null)
            {
                if (text == Config2.FeatureFlags.atbh(43116)) return (ckw.ActionCode)58;
                if (text == Config2.FeatureFlags.atbh(43132)) return (ckw.ActionCode)57;
                if (text == Config2.FeatureFlags.atbh(43152)) return (ckw.ActionCode)59;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(43168));
        }

        /// <summary>
        /// Sorts ActionCodes into four named categories of seven codes each: 9 to 11 together with
        /// 17 to 20, then 21 to 27, then 28 to 34, then 50 to 56. Codes outside these ranges return
        /// null instead of throwing, for example 12 to 16, 35 to 49, or the codes 57 to 64 used
        /// above. Callers must therefore handle a null category.
        /// </summary>
        internal static string DmaCategoryName(ckw.ActionCode code)
        {
            switch (code)
            {
                // This first group skips 12 through 16; those codes fall to the default and give
                // null.
                case (ckw.ActionCode)9:
                case (ckw.ActionCode)10:
                case (ckw.ActionCode)11:
                case (ckw.ActionCode)17:
                case (ckw.ActionCode)18:
                case (ckw.ActionCode)19:
                case (ckw.ActionCode)20:
                    return Config2.FeatureFlags.atbh(43218);
                case (ckw.ActionCode)21:
                case (ckw.ActionCode)22:
                case (ckw.ActionCode)23:
                case (ckw.ActionCode)24:
                case (ckw.ActionCode)25:
                case (ckw.ActionCode)26:
                case (ckw.ActionCode)27:
                    return Config2.FeatureFlags.atbh(43228);
                case (ckw.ActionCode)28:
                case (ckw.ActionCode)29:
                case (ckw.ActionCode)30:
                case (ckw.ActionCode)31:
                case (ckw.ActionCode)32:
                case (ckw.ActionCode)33:
                case (ckw.ActionCode)34:
                    return Config2.FeatureFlags.atbh(43240);
                // The default sits in the middle of the switch; its position has no effect, and it
                // only catches values that no case lists.
                default: return null;
                case (ckw.ActionCode)50:
                case (ckw.ActionCode)51:
                case (ckw.ActionCode)52:
                case (ckw.ActionCode)53:
                case (ckw.ActionCode)54:
                case (ckw.ActionCode)55:
                case (ckw.ActionCode)56:
                    return Config2.FeatureFlags.atbh(43260);
            }
        }

        /// <summary>
        /// Formats CfuKind values 0 to 5. Any other value returns null instead of throwing.
        /// </summary>
        internal static string FormatCfuKind(cfu.CfuKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (cfu.CfuKind)0: return Config2.FeatureFlags.atbh(43278);
                case (cfu.CfuKind)1: return Config2.FeatureFlags.atbh(43288);
                case (cfu.CfuKind)2: return Config2.FeatureFlags.atbh(43306);
                case (cfu.CfuKind)3: return Config2.FeatureFlags.atbh(43334);
                case (cfu.CfuKind)4: return Config2.FeatureFlags.atbh(43354);
                case (cfu.CfuKind)5: return Config2.FeatureFlags.atbh(43366);
            }
        }

        /// <summary>
        /// Parses text into a CfuKind through a cached dictionary. Null text and unknown text both
        /// give 0, so a caller cannot tell a missing value from the kind whose value is 0.
        /// </summary>
        internal static cfu.CfuKind ParseCfuKind(string text)
        {
            // The key stays null unless the guarded block below runs and copies the text into it.
            string key = default(string);
            if (!Config2.FeatureFlags.atbg(2088))
            {
                key = text;
                // A null text returns at once, before the table is built or read.
                if (key == null) return (cfu.CfuKind)0;
                // The table is built on the first call and kept in LookupCache2.LookupCache2.jdw
                // for later calls. Its capacity of 6 matches the six keys. Dictionary.Add throws
                // ArgumentException if two fetched texts are equal.
                if (LookupCache2.LookupCache2.jdw == null)
                {
                    global::System.Collections.Generic.Dictionary<string, int> table = new global::System.Collections.Generic.Dictionary<string, int>(6);
                    table.Add(Config2.FeatureFlags.atbh(43388), 0);
                    table.Add(Config2.FeatureFlags.atbh(43398), 1);
                    table.Add(Config2.FeatureFlags.atbh(43420), 2);
                    table.Add(Config2.FeatureFlags.atbh(43432), 3);
                    table.Add(Config2.FeatureFlags.atbh(43452), 4);
                    table.Add(Config2.FeatureFlags.atbh(43480), 5);
                    LookupCache2.LookupCache2.jdw = table;
                }
            }
            int index;
            // The dictionary value is only an index, and the switch turns it into a kind. The
            // mapping is not one-to-one by number: index 1 gives kind 5, 2 gives 4, 3 gives 3, 4
            // gives 2 and 5 gives 1. Reordering the Add calls above changes which text yields
            // which kind.
            if (LookupCache2.LookupCache2.jdw.TryGetValue(key, out index)) switch (index)
            {
                case 0: return (cfu.CfuKind)0;
                case 1: return (cfu.CfuKind)5;
                case 2: return (cfu.CfuKind)4;
                case 3: return (cfu.CfuKind)3;
                case 4: return (cfu.CfuKind)2;
                case 5: return (cfu.CfuKind)1;
            }
            // This is reached when the text is not a key, and it returns the same 0 as the null
            // case.
            return (cfu.CfuKind)0;
        }

        /// <summary>
        /// Formats each ChartTypeCode from 2 through 49 with its own text. Every other value, such
        /// as 0, 1 or 50, falls to the default text instead of returning null or throwing.
        /// </summary>
        internal static string FormatTcKind(tc.ChartTypeCode kind)
        {
            switch (kind)
            {
                default: return Config2.FeatureFlags.atbh(43498);
                case (tc.ChartTypeCode)2: return Config2.FeatureFlags.atbh(43512);
                case (tc.ChartTypeCode)3: return Config2.FeatureFlags.atbh(43524);
                case (tc.ChartTypeCode)4: return Config2.FeatureFlags.atbh(43538);
                case (tc.ChartTypeCode)5: return Config2.FeatureFlags.atbh(43552);
                case (tc.ChartTypeCode)6: return Config2.FeatureFlags.atbh(43566);
                case (tc.ChartTypeCode)7: return Config2.FeatureFlags.atbh(43580);
                case (tc.ChartTypeCode)8: return Config2.FeatureFlags.atbh(43594);
                case (tc.ChartTypeCode)9: return Config2.FeatureFlags.atbh(43608);
                case (tc.ChartTypeCode)10: return Config2.FeatureFlags.atbh(43622);
                case (tc.ChartTypeCode)11: return Config2.FeatureFlags.atbh(43636);
                case (tc.ChartTypeCode)12: return Config2.FeatureFlags.atbh(43650);
                case (tc.ChartTypeCode)13: return Config2.FeatureFlags.atbh(43664);
                case (tc.ChartTypeCode)14: return Config2.FeatureFlags.atbh(43678);
                case (tc.ChartTypeCode)15: return Config2.FeatureFlags.atbh(43698);
                case (tc.ChartTypeCode)16: return Config2.FeatureFlags.atbh(43718);
                case (tc.ChartTypeCode)17: return Config2.FeatureFlags.atbh(43738);
                case (tc.ChartTypeCode)18: return Config2.FeatureFlags.atbh(43758);
                case (tc.ChartTypeCode)19: return Config2.FeatureFlags.atbh(43778);
                case (tc.ChartTypeCode)20: return Config2.FeatureFlags.atbh(43798);
                case (tc.ChartTypeCode)21: return Config2.FeatureFlags.atbh(43814);
                case (tc.ChartTypeCode)22: return Config2.FeatureFlags.atbh(43830);
                case (tc.ChartTypeCode)23: return Config2.FeatureFlags.atbh(43848);
                case (tc.ChartTypeCode)24: return Config2.FeatureFlags.atbh(43866);
                case (tc.ChartTypeCode)25: return Config2.FeatureFlags.atbh(43882);
                case (tc.ChartTypeCode)26: return Config2.FeatureFlags.atbh(43898);
                case (tc.ChartTypeCode)27: return Config2.FeatureFlags.atbh(43922);
                case (tc.ChartTypeCode)28: return Config2.FeatureFlags.atbh(43946);
                case (tc.ChartTypeCode)29: return Config2.FeatureFlags.atbh(43966);
                case (tc.ChartTypeCode)30: return Config2.FeatureFlags.atbh(43986);
                case (tc.ChartTypeCode)31: return Config2.FeatureFlags.atbh(44010);
                case (tc.ChartTypeCode)32: return Config2.FeatureFlags.atbh(44034);
                case (tc.ChartTypeCode)33: return Config2.FeatureFlags.atbh(44050);
                case (tc.ChartTypeCode)34: return Config2.FeatureFlags.atbh(44062);
                case (tc.ChartTypeCode)35: return Config2.FeatureFlags.atbh(44084);
                case (tc.ChartTypeCode)36: return Config2.FeatureFlags.atbh(44106);
                case (tc.ChartTypeCode)37: return Config2.FeatureFlags.atbh(44120);
                case (tc.ChartTypeCode)38: return Config2.FeatureFlags.atbh(44134);
                case (tc.ChartTypeCode)39: return Config2.FeatureFlags.atbh(44148);
                case (tc.ChartTypeCode)40: return Config2.FeatureFlags.atbh(44166);
                case (tc.ChartTypeCode)41: return Config2.FeatureFlags.atbh(44184);
                case (tc.ChartTypeCode)42: return Config2.FeatureFlags.atbh(44202);
                case (tc.ChartTypeCode)43: return Config2.FeatureFlags.atbh(44220);
                case (tc.ChartTypeCode)44: return Config2.FeatureFlags.atbh(44236);
                case (tc.ChartTypeCode)45: return Config2.FeatureFlags.atbh(44252);
                case (tc.ChartTypeCode)46: return Config2.FeatureFlags.atbh(44268);
                case (tc.ChartTypeCode)47: return Config2.FeatureFlags.atbh(44286);
                case (tc.ChartTypeCode)48: return Config2.FeatureFlags.atbh(44304);
                case (tc.ChartTypeCode)49: return Config2.FeatureFlags.atbh(44324);
            }
        }

        /// <summary>
        /// Parses text into a ChartTypeCode with a 48-entry table cached in
        /// LookupCache2.LookupCache2.jdx. Null text and unknown text both return code 3. A listed
        /// text can also produce 3 (index 22), so 3 serves as both a real result and the fallback.
        /// </summary>
        internal static tc.ChartTypeCode ParseTcKind(string text)
        {
            string key = default(string);
            if (!Config2.FeatureFlags.atbg(2092))
            {
                key = text;
                // A null text returns here, so the table is neither built nor read on that path.
                if (key == null) return (tc.ChartTypeCode)3;
                if (LookupCache2.LookupCache2.jdx == null)
                {
                    // The capacity of 48 equals the number of Add calls. Index i is the position
                    // of its Add call, so inserting a line here shifts every later index and
                    // breaks the switch below.
                    global::System.Collections.Generic.Dictionary<string, int> table = new global::System.Collections.Generic.Dictionary<string, int>(48);
                    table.Add(Config2.FeatureFlags.atbh(44346), 0);
                    table.Add(Config2.FeatureFlags.atbh(44370), 1);
                    table.Add(Config2.FeatureFlags.atbh(44390), 2);
                    table.Add(Config2.FeatureFlags.atbh(44414), 3);
                    table.Add(Config2.FeatureFlags.atbh(44434), 4);
                    table.Add(Config2.FeatureFlags.atbh(44456), 5);
                    table.Add(Config2.FeatureFlags.atbh(44470), 6);
                    table.Add(Config2.FeatureFlags.atbh(44490), 7);
                    table.Add(Config2.FeatureFlags.atbh(44506), 8);
                    table.Add(Config2.FeatureFlags.atbh(44526), 9);
                    table.Add(Config2.FeatureFlags.atbh(44542), 10);
                    table.Add(Config2.FeatureFlags.atbh(44560), 11);
                    table.Add(Config2.FeatureFlags.atbh(44578), 12);
                    table.Add(Config2.FeatureFlags.atbh(44600), 13);
                    table.Add(Config2.FeatureFlags.atbh(44618), 14);
                    table.Add(Config2.FeatureFlags.atbh(44642), 15);
                    table.Add(Config2.FeatureFlags.atbh(44658), 16);
                    table.Add(Config2.FeatureFlags.atbh(44678), 17);
                    table.Add(Config2.FeatureFlags.atbh(44694), 18);
                    table.Add(Config2.FeatureFlags.atbh(44714), 19);
                    table.Add(Config2.FeatureFlags.atbh(44730), 20);
                    table.Add(Config2.FeatureFlags.atbh(44748), 21);
                    table.Add(Config2.FeatureFlags.atbh(44766), 22);
                    table.Add(Config2.FeatureFlags.atbh(44780), 23);
                    table.Add(Config2.FeatureFlags.atbh(44794), 24);
                    table.Add(Config2.FeatureFlags.atbh(44808), 25);
                    table.Add(Config2.FeatureFlags.atbh(44822), 26);
                    table.Add(Config2.FeatureFlags.atbh(44836), 27);
                    table.Add(Config2.FeatureFlags.atbh(44848), 28);
                    table.Add(Config2.FeatureFlags.atbh(44862), 29);
                    table.Add(Config2.FeatureFlags.atbh(44876), 30);
                    table.Add(Config2.FeatureFlags.atbh(44890), 31);
                    table.Add(Config2.FeatureFlags.atbh(44904), 32);
                    table.Add(Config2.FeatureFlags.atbh(44918), 33);
                    table.Add(Config2.FeatureFlags.atbh(44932), 34);
                    table.Add(Config2.FeatureFlags.atbh(44946), 35);
                    table.Add(Config2.FeatureFlags.atbh(44964), 36);
                    table.Add(Config2.FeatureFlags.atbh(44982), 37);
                    table.Add(Config2.FeatureFlags.atbh(45006), 38);
                    table.Add(Config2.FeatureFlags.atbh(45022), 39);
                    table.Add(Config2.FeatureFlags.atbh(45044), 40);
                    table.Add(Config2.FeatureFlags.atbh(45060), 41);
                    table.Add(Config2.FeatureFlags.atbh(45078), 42);
                    table.Add(Config2.FeatureFlags.atbh(45090), 43);
                    table.Add(Config2.FeatureFlags.atbh(45110), 44);
                    table.Add(Config2.FeatureFlags.atbh(45130), 45);
                    table.Add(Config2.FeatureFlags.atbh(45144), 46);
                    table.Add(Config2.FeatureFlags.atbh(45160), 47);
                    LookupCache2.LookupCache2.jdx = table;
                }
            }
            int index;
            // The switch maps each of the 48 indices to a different code and covers every code
            // from 2 to 49 exactly once; for example, index 0 gives 26 and index 27 gives 2.
            if (LookupCache2.LookupCache2.jdx.TryGetValue(key, out index)) switch (index)
            {
                case 0: return (tc.ChartTypeCode)26;
                case 1: return (tc.ChartTypeCode)29;
                case 2: return (tc.ChartTypeCode)27;
                case 3: return (tc.ChartTypeCode)28;
                case 4: return (tc.ChartTypeCode)34;
                case 5: return (tc.ChartTypeCode)38;
                case 6: return (tc.ChartTypeCode)16;
                case 7: return (tc.ChartTypeCode)25;
                case 8: return (tc.ChartTypeCode)17;
                case 9: return (tc.ChartTypeCode)24;
                case 10: return (tc.ChartTypeCode)40;
                case 11: return (tc.ChartTypeCode)39;
                case 12: return (tc.ChartTypeCode)35;
                case 13: return (tc.ChartTypeCode)47;
                case 14: return (tc.ChartTypeCode)31;
                case 15: return (tc.ChartTypeCode)45;
                case 16: return (tc.ChartTypeCode)14;
                case 17: return (tc.ChartTypeCode)21;
                case 18: return (tc.ChartTypeCode)15;
                case 19: return (tc.ChartTypeCode)20;
                case 20: return (tc.ChartTypeCode)23;
                case 21: return (tc.ChartTypeCode)22;
                case 22: return (tc.ChartTypeCode)3;
                case 23: return (tc.ChartTypeCode)4;
                case 24: return (tc.ChartTypeCode)13;
                case 25: return (tc.ChartTypeCode)5;
                case 26: return (tc.ChartTypeCode)6;
                case 27: return (tc.ChartTypeCode)2;
                case 28: return (tc.ChartTypeCode)7;
                case 29: return (tc.ChartTypeCode)8;
                case 30: return (tc.ChartTypeCode)9;
                case 31: return (tc.ChartTypeCode)10;
                case 32: return (tc.ChartTypeCode)11;
                case 33: return (tc.ChartTypeCode)12;
                case 34: return (tc.ChartTypeCode)37;
                case 35: return (tc.ChartTypeCode)41;
                case 36: return (tc.ChartTypeCode)46;
                case 37: return (tc.ChartTypeCode)30;
                case 38: return (tc.ChartTypeCode)44;
                case 39: return (tc.ChartTypeCode)49;
                case 40: return (tc.ChartTypeCode)43;
                case 41: return (tc.ChartTypeCode)42;
                case 42: return (tc.ChartTypeCode)33;
                case 43: return (tc.ChartTypeCode)18;
                case 44: return (tc.ChartTypeCode)19;
                case 45: return (tc.ChartTypeCode)36;
                case 46: return (tc.ChartTypeCode)32;
                case 47: return (tc.ChartTypeCode)48;
            }
            // Unknown text gets the same fallback code 3 as null text.
            return (tc.ChartTypeCode)3;
        }

        /// <summary>
        /// Formats BdjKind values 0 through 20. Any other value returns null.
        /// </summary>
        internal static string FormatBdjKind(bdj.BdjKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (bdj.BdjKind)0: return Config2.FeatureFlags.atbh(45180);
                case (bdj.BdjKind)1: return Config2.FeatureFlags.atbh(45198);
                case (bdj.BdjKind)2: return Config2.FeatureFlags.atbh(45224);
                case (bdj.BdjKind)3: return Config2.FeatureFlags.atbh(45240);
                case (bdj.BdjKind)4: return Config2.FeatureFlags.atbh(45256);
                case (bdj.BdjKind)5: return Config2.FeatureFlags.atbh(45276);
                case (bdj.BdjKind)6: return Config2.FeatureFlags.atbh(45298);
                case (bdj.BdjKind)7: return Config2.FeatureFlags.atbh(45332);
                case (bdj.BdjKind)8: return Config2.FeatureFlags.atbh(45366);
                case (bdj.BdjKind)9: return Config2.FeatureFlags.atbh(45384);
                case (bdj.BdjKind)10: return Config2.FeatureFlags.atbh(45410);
                case (bdj.BdjKind)11: return Config2.FeatureFlags.atbh(45428);
                case (bdj.BdjKind)12: return Config2.FeatureFlags.atbh(45454);
                case (bdj.BdjKind)13: return Config2.FeatureFlags.atbh(45486);
                case (bdj.BdjKind)14: return Config2.FeatureFlags.atbh(45504);
                case (bdj.BdjKind)15: return Config2.FeatureFlags.atbh(45530);
                case (bdj.BdjKind)16: return Config2.FeatureFlags.atbh(45552);
                case (bdj.BdjKind)17: return Config2.FeatureFlags.atbh(45570);
                case (bdj.BdjKind)18: return Config2.FeatureFlags.atbh(45586);
                case (bdj.BdjKind)19: return Config2.FeatureFlags.atbh(45602);
                case (bdj.BdjKind)20: return Config2.FeatureFlags.atbh(45626);
            }
        }

        /// <summary>
        /// Parses text into a BdjKind with a 21-entry table cached in
        /// LookupCache2.LookupCache2.jdy. Unlike ParseCfuKind, this method throws a
        /// FormulaException with code 6 for both null text and unknown text, and both use the
        /// message fetched by id 46108.
        /// </summary>
        internal static bdj.BdjKind ParseBdjKind(string text)
        {
            string key = default(string);
            if (!Config2.FeatureFlags.atbg(2096))
            {
                key = text;
                // A null text throws before the cache is touched, so a null first call leaves the
                // table unbuilt.
                if (key == null) throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(46108));
                if (LookupCache2.LookupCache2.jdy == null)
                {
                    global::System.Collections.Generic.Dictionary<string, int> table = new global::System.Collections.Generic.Dictionary<string, int>(21);
                    table.Add(Config2.FeatureFlags.atbh(45644), 0);
                    table.Add(Config2.FeatureFlags.atbh(45662), 1);
                    table.Add(Config2.FeatureFlags.atbh(45680), 2);
                    table.Add(Config2.FeatureFlags.atbh(45698), 3);
                    table.Add(Config2.FeatureFlags.atbh(45724), 4);
                    table.Add(Config2.FeatureFlags.atbh(45750), 5);
                    table.Add(Config2.FeatureFlags.atbh(45776), 6);
                    table.Add(Config2.FeatureFlags.atbh(45792), 7);
                    table.Add(Config2.FeatureFlags.atbh(45814), 8);
                    table.Add(Config2.FeatureFlags.atbh(45832), 9);
                    table.Add(Config2.FeatureFlags.atbh(45850), 10);
                    table.Add(Config2.FeatureFlags.atbh(45876), 11);
                    table.Add(Config2.FeatureFlags.atbh(45892), 12);
                    table.Add(Config2.FeatureFlags.atbh(45912), 13);
                    table.Add(Config2.FeatureFlags.atbh(45934), 14);
                    table.Add(Config2.FeatureFlags.atbh(45968), 15);
                    table.Add(Config2.FeatureFlags.atbh(46002), 16);
                    table.Add(Config2.FeatureFlags.atbh(46034), 17);
                    table.Add(Config2.FeatureFlags.atbh(46050), 18);
                    table.Add(Config2.FeatureFlags.atbh(46066), 19);
                    table.Add(Config2.FeatureFlags.atbh(46090), 20);
                    LookupCache2.LookupCache2.jdy = table;
                }
            }
            int index;
            // The indices map onto kinds in a shuffled order that still covers each value from 0
            // through 20 once; for example, index 1 gives 8 and index 2 gives 13. Index 20 is
            // listed first, but the switch matches by value.
            if (LookupCache2.LookupCache2.jdy.TryGetValue(key, out index)) switch (index)
            {
                case 20: return (bdj.BdjKind)20;
                case 0: return (bdj.BdjKind)0;
                case 1: return (bdj.BdjKind)8;
                case 2: return (bdj.BdjKind)13;
                case 3: return (bdj.BdjKind)1;
                case 4: return (bdj.BdjKind)9;
                case 5: return (bdj.BdjKind)14;
                case 6: return (bdj.BdjKind)2;
                case 7: return (bdj.BdjKind)15;
                case 8: return (bdj.BdjKind)10;
                case 9: return (bdj.BdjKind)16;
                case 10: return (bdj.BdjKind)11;
                case 11: return (bdj.BdjKind)3;
                case 12: return (bdj.BdjKind)4;
                case 13: return (bdj.BdjKind)5;
                case 14: return (bdj.BdjKind)6;
                case 15: return (bdj.BdjKind)7;
                case 16: return (bdj.BdjKind)12;
                case 17: return (bdj.BdjKind)17;
                case 18: return (bdj.BdjKind)18;
                case 19: return (bdj.BdjKind)19;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(46108));
        }

        /// <summary>
        /// Formats BtfKind values 0 to 7. Other values give null.
        /// </summary>
        internal static string FormatBtfKind(btf.BtfKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (btf.BtfKind)0: return Config2.FeatureFlags.atbh(46158);
                case (btf.BtfKind)1: return Config2.FeatureFlags.atbh(46176);
                case (btf.BtfKind)2: return Config2.FeatureFlags.atbh(46186);
                case (btf.BtfKind)3: return Config2.FeatureFlags.atbh(46196);
                case (btf.BtfKind)4: return Config2.FeatureFlags.atbh(46206);
                case (btf.BtfKind)5: return Config2.FeatureFlags.atbh(46224);
                case (btf.BtfKind)6: return Config2.FeatureFlags.atbh(46248);
                case (btf.BtfKind)7: return Config2.FeatureFlags.atbh(46266);
            }
        }

        /// <summary>
        /// Two texts map to AlignmentKind 1 and 2; null or any other text returns 0 without
        /// throwing. FormatJfKind returns null for 0, so 0 acts as the no-text value in both
        /// directions.
        /// </summary>
        internal static jf.AlignmentKind ParseJfKind(string text)
        {
            if (text != null)
            {
                if (text == Config2.FeatureFlags.atbh(46284)) return (jf.AlignmentKind)1;
                if (text == Config2.FeatureFlags.atbh(46310)) return (jf.AlignmentKind)2;
            }
            return (jf.AlignmentKind)0;
        }

        /// <summary>
        /// Only kinds 1 and 2 have a text; 0 and any other value give null.
        /// </summary>
        internal static string FormatJfKind(jf.AlignmentKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (jf.AlignmentKind)1: return Config2.FeatureFlags.atbh(46336);
                case (jf.AlignmentKind)2: return Config2.FeatureFlags.atbh(46362);
            }
        }

        /// <summary>
        /// Follows the same pattern as ParseJfKind: the first text gives AxvKind 2 and the second
        /// gives 1. A null or unmatched text gives 0.
        /// </summary>
        internal static axv.AxvKind ParseAxvKind(string text)
        {
            if (text != null)
            {
                if (text == Config2.FeatureFlags.atbh(46388)) return (axv.AxvKind)2;
                if (text == Config2.FeatureFlags.atbh(46400)) return (axv.AxvKind)1;
            }
            return (axv.AxvKind)0;
        }

        /// <summary>
        /// Only kinds 1 and 2 have a text; 0 and any other value give null, which ParseAxvKind
        /// turns back into 0.
        /// </summary>
        internal static string FormatAxvKind(axv.AxvKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (axv.AxvKind)1: return Config2.FeatureFlags.atbh(46416);
                case (axv.AxvKind)2: return Config2.FeatureFlags.atbh(46432);
            }
        }

        /// <summary>
        /// Parses text into a BtfKind with an 8-entry table cached in
        /// LookupCache2.LookupCache2.jdz. Here each index equals its kind, so the switch maps 0 to
        /// 7 onto themselves. Null and unknown text throw with the message fetched by id 46570.
        /// </summary>
        internal static btf.BtfKind ParseBtfKind(string text)
        {
            string key = default(string);
            if (!Config2.FeatureFlags.atbg(2100))
            {
                key = text;
                if (key == null) throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(46570));
                if (LookupCache2.LookupCache2.jdz == null)
                {
                    global::System.Collections.Generic.Dictionary<string, int> table = new global::System.Collections.Generic.Dictionary<string, int>(8);
                    table.Add(Config2.FeatureFlags.atbh(46444), 0);
                    table.Add(Config2.FeatureFlags.atbh(46462), 1);
                    table.Add(Config2.FeatureFlags.atbh(46472), 2);
                    table.Add(Config2.FeatureFlags.atbh(46482), 3);
                    table.Add(Config2.FeatureFlags.atbh(46492), 4);
                    table.Add(Config2.FeatureFlags.atbh(46510), 5);
                    table.Add(Config2.FeatureFlags.atbh(46534), 6);
                    table.Add(Config2.FeatureFlags.atbh(46552), 7);
                    LookupCache2.LookupCache2.jdz = table;
                }
            }
            int index;
            // Case 7 is listed first, but matching is by value, so the mapping stays index n to
            // kind n.
            if (LookupCache2.LookupCache2.jdz.TryGetValue(key, out index)) switch (index)
            {
                case 7: return (btf.BtfKind)7;
                case 0: return (btf.BtfKind)0;
                case 1: return (btf.BtfKind)1;
                case 2: return (btf.BtfKind)2;
                case 3: return (btf.BtfKind)3;
                case 4: return (btf.BtfKind)4;
                case 5: return (btf.BtfKind)5;
                case 6: return (btf.BtfKind)6;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(46570));
        }

        /// <summary>
        /// Formats tg.ChartKind values 0 to 9. Other values give null.
        /// </summary>
        internal static string FormatTgKind(tg.ChartKind kind)
        {
            switch (kind)
            {
                default: return null;
                case (tg.ChartKind)0: return Config2.FeatureFlags.atbh(46646);
                case (tg.ChartKind)1: return Config2.FeatureFlags.atbh(46660);
                case (tg.ChartKind)2: return Config2.FeatureFlags.atbh(46682);
                case (tg.ChartKind)3: return Config2.FeatureFlags.atbh(46702);
                case (tg.ChartKind)4: return Config2.FeatureFlags.atbh(46724);
                case (tg.ChartKind)5: return Config2.FeatureFlags.atbh(46746);
                case (tg.ChartKind)6: return Config2.FeatureFlags.atbh(46768);
                case (tg.ChartKind)7: return Config2.FeatureFlags.atbh(46790);
                case (tg.ChartKind)8: return Config2.FeatureFlags.atbh(46810);
                case (tg.ChartKind)9: return Config2.FeatureFlags.atbh(46830);
            }
        }

        /// <summary>
        /// Parses text into a tg.ChartKind with a 10-entry table cached in
        /// LookupCache2.LookupCache2.jea. The indices are shuffled onto kinds (index 0 gives 3 and
        /// index 9 gives 1) and together cover 0 through 9 once. Null and unknown text throw with
        /// the message fetched by id 47054.
        /// </summary>
        internal static tg.ChartKind ParseTgKind(string text)
        {
            string key = default(string);
            if (!Config2.FeatureFlags.atbg(2104))
            {
                key = text;
                if (key == null) throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(47054));
                if (LookupCache2.LookupCache2.jea == null)
                {
                    global::System.Collections.Generic.Dictionary<string, int> table = new global::System.Collections.Generic.Dictionary<string, int>(10);
                    table.Add(Config2.FeatureFlags.atbh(46850), 0);
                    table.Add(Config2.FeatureFlags.atbh(46872), 1);
                    table.Add(Config2.FeatureFlags.atbh(46894), 2);
                    table.Add(Config2.FeatureFlags.atbh(46914), 3);
                    table.Add(Config2.FeatureFlags.atbh(46936), 4);
                    table.Add(Config2.FeatureFlags.atbh(46956), 5);
                    table.Add(Config2.FeatureFlags.atbh(46978), 6);
                    table.Add(Config2.FeatureFlags.atbh(46998), 7);
                    table.Add(Config2.FeatureFlags.atbh(47012), 8);
                    table.Add(Config2.FeatureFlags.atbh(47032), 9);
                    LookupCache2.LookupCache2.jea = table;
                }
            }
            int index;
            if (LookupCache2.LookupCache2.jea.TryGetValue(key, out index)) switch (index)
            {
                case 9: return (tg.ChartKind)1;
                case 0: return (tg.ChartKind)3;
                case 1: return (tg.ChartKind)5;
                case 2: return (tg.ChartKind)8;
                case 3: return (tg.ChartKind)6;
                case 4: return (tg.ChartKind)9;
                case 5: return (tg.ChartKind)4;
                case 6: return (tg.ChartKind)7;
                case 7: return (tg.ChartKind)0;
                case 8: return (tg.ChartKind)2;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(47054));
        }

        /// <summary>
        /// Returns a size for each BdjKind: 4 for kinds 8 to 12, 5 for kinds 13 to 16 and 18, and 3
        /// for kinds 0 to 7, 17 and 19. Kind 20, which ParseBdjKind can return, falls through with
        /// the size still 0, and so does any value outside 0 to 20. A result of 0 therefore marks a
        /// kind with no size listed here.
        /// </summary>
        internal static int BdjKindSize(bdj.BdjKind kind)
        {
            int size = 0;
            switch (kind)
            {
                case (bdj.BdjKind)8:
                case (bdj.BdjKind)9:
                case (bdj.BdjKind)10:
                case (bdj.BdjKind)11:
                case (bdj.BdjKind)12:
                    {
                        size = 4;
                        break;
                    }
                case (bdj.BdjKind)13:
                case (bdj.BdjKind)14:
                case (bdj.BdjKind)15:
                case (bdj.BdjKind)16:
                case (bdj.BdjKind)18:
                    {
                        size = 5;
                        break;
                    }
                case (bdj.BdjKind)0:
                case (bdj.BdjKind)1:
                case (bdj.BdjKind)2:
                case (bdj.BdjKind)3:
                case (bdj.BdjKind)4:
                case (bdj.BdjKind)5:
                case (bdj.BdjKind)6:
                case (bdj.BdjKind)7:
                case (bdj.BdjKind)17:
                case (bdj.BdjKind)19:
                    {
                        size = 3;
                        break;
                    }
            }
            return size;
        }

        /// <summary>
        /// Reads the run of decimal digits at the end of the text and converts it with ParseInt. It
        /// scans backwards and stops at the first non-digit. For example, "abc123" gives "123", and
        /// "item-5" gives 5 because '-' ends the scan and the sign is ignored. "12a" stops at once
        /// and gives -1, as do "abc", an empty text and null. Any exception thrown while parsing is
        /// swallowed and leaves -1.
        /// </summary>
        internal static int ParseTrailingInt(string text)
        {
            if ((object)text != null && text.Length != 0)
            {
                // The default of -1 is what the method returns when no digits are found or
                // ParseInt throws.
                int result = -1;
                try
                {
                    bool found = false;
                    global::System.Text.StringBuilder digits = new global::System.Text.StringBuilder(text.Length);
                    for (int index = text.Length - 1; index >= 0; index--)
                    {
                        char current = text[index];
                        // Only the ASCII digits '0' to '9' count; any other character, including
                        // other Unicode digits, ends the scan.
                        if (current < '0' || current > '9')
                        {
                            break;
                        }
                        found = true;
                        // Inserting at index 0 keeps the digits in their original left-to-right
                        // order, even though the loop visits them from right to left.
                        digits.Insert(0, current);
                    }
                    // The found flag keeps ParseInt from being called with an empty string when
                    // the last character is not a digit.
                    if (found) result = ParseInt(digits.ToString());
                }
                catch
                {
                }
                return result;
            }
            return -1;
        }

        /// <summary>
        /// Formats BitDepth 1, 2, 4 and 8. Any other value returns null.
        /// </summary>
        internal static string FormatCheKind(che.BitDepth depth)
        {
            switch (depth)
            {
                case (che.BitDepth)8: return Config2.FeatureFlags.atbh(47102);
                case (che.BitDepth)1: return Config2.FeatureFlags.atbh(47122);
                case (che.BitDepth)2: return Config2.FeatureFlags.atbh(47144);
                default: return null;
                case (che.BitDepth)4: return Config2.FeatureFlags.atbh(47164);
            }
        }

        /// <summary>
        /// Parses texts into BitDepth 1, 4, 2 and 8, in the order of the checks. A null or
        /// unmatched text throws a FormulaException with code 6.
        /// </summary>
        internal static che.BitDepth ParseCheKind(string text)
        {
            if (text != null)
            {
                if (text == Config2.FeatureFlags.atbh(47194)) return (che.BitDepth)1;
                if (text == Config2.FeatureFlags.atbh(47216)) return (che.BitDepth)4;
                if (text == Config2.FeatureFlags.atbh(47246)) return (che.BitDepth)2;
                if (text == Config2.FeatureFlags.atbh(47266)) return (che.BitDepth)8;
            }
            throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(47286));
        }

        /// <summary>
        /// Maps an AssemblyKind to an integer code. Kinds 2 to 21 give 4096 plus (kind minus 2), so
        /// 5 gives 4099 and 21 gives 4115. Kind 0 and every unlisted value, such as 1, give 4117,
        /// and 4116 is never produced.
        /// </summary>
        internal static int ToBcbCode(States.AssemblyKind kind)
        {
            switch (kind)
            {
                case (States.AssemblyKind)0: return 4117;
                default: return 4117;
                case (States.AssemblyKind)2: return 4096;
                case (States.AssemblyKind)3: return 4097;
                case (States.AssemblyKind)4: return 4098;
                case (States.AssemblyKind)5: return 4099;
                case (States.AssemblyKind)6: return 4100;
                case (States.AssemblyKind)7: return 4101;
                case (States.AssemblyKind)8: return 4102;
                case (States.AssemblyKind)9: return 4103;
                case (States.AssemblyKind)10: return 4104;
                case (States.AssemblyKind)11: return 4105;
                case (States.AssemblyKind)12: return 4106;
                case (States.AssemblyKind)13: return 4107;
                case (States.AssemblyKind)14: return 4108;
                case (States.AssemblyKind)15: return 4109;
                case (States.AssemblyKind)16: return 4110;
                case (States.AssemblyKind)17: return 4111;
                case (States.AssemblyKind)18: return 4112;
                case (States.AssemblyKind)19: return 4113;
                case (States.AssemblyKind)20: return 4114;
                case (States.AssemblyKind)21: return 4115;
            }
        }

        /// <summary>
        /// Reverses ToBcbCode: the codes 4096 to 4115 give the kind (code minus 4094), so 4099
        /// gives 5. The code 4117 and every other integer give kind 0. A round trip therefore keeps
        /// kinds 0 and 2 to 21 but turns kind 1, or any unlisted kind, into 0.
        /// </summary>
        internal static States.AssemblyKind FromBcbCode(int code)
        {
            switch (code)
            {
                default: return (States.AssemblyKind)0;
                case 4096: return (States.AssemblyKind)2;
                case 4097: return (States.AssemblyKind)3;
                case 4098: return (States.AssemblyKind)4;
                case 4099: return (States.AssemblyKind)5;
                case 4100: return (States.AssemblyKind)6;
                case 4101: return (States.AssemblyKind)7;
                case 4102: return (States.AssemblyKind)8;
                case 4103: return (States.AssemblyKind)9;
                case 4104: return (States.AssemblyKind)10;
                case 4105: return (States.AssemblyKind)11;
                case 4106: return (States.AssemblyKind)12;
                case 4107: return (States.AssemblyKind)13;
                case 4108: return (States.AssemblyKind)14;
                case 4109: return (States.AssemblyKind)15;
                case 4110: return (States.AssemblyKind)16;
                case 4111: return (States.AssemblyKind)17;
                case 4112: return (States.AssemblyKind)18;
                case 4113: return (States.AssemblyKind)19;
                case 4114: return (States.AssemblyKind)20;
                case 4115: return (States.AssemblyKind)21;
                // This case returns the same 0 as the default, so removing it would not change any
                // result.
                case 4117: return (States.AssemblyKind)0;
            }
        }
    }
}
