/*
 * Builds four preset Groups, each of which maps BoneId slots to configured CellStyle objects that
 * belong to a given Workbook2. Every builder follows the same three steps: it creates fresh
 * CellStyle instances, configures each one through SetFillPattern, SetEdgeValue,
 * ApplyBorderEdgeValue and Properties().SetEnabled, and then registers each style once in a new
 * Group named through form1.GetCommon(). BuildStandardModel and BuildAlternateModel share one
 * layout of thirteen styles, and BuildLowModel and BuildCompactModel share another of twelve.
 * Within each pair the main difference is the integer passed after ValueKind.Theme. No state is
 * shared between calls, so every call returns an independent Group.
 */
using System.Windows.Forms;
using System.Resources;
using System.Data.SqlClient;
using System.Security;
using Runtime2;
using Config2;
using Formatting3;
using Groups2;
using ahc;
using Borders;
using jg;
using bty;





namespace Game.Animation
{
    partial class ClipFactory
    {
    
        /// <summary>
        /// Returns a thirteen-slot Group named "Patient Query" in which every ValueKind.Theme call
        /// except the zero-index ones on cGrid3, cGrid5, cGrid6, cGrid7, cGrid10, cGrid11 and
        /// cGrid12 passes index 8. BuildAlternateModel repeats this layout with index 9, so a
        /// change to one usually has to be mirrored in the other. A null form1 cannot yield a group
        /// because form1.GetCommon() dereferences it.
        /// </summary>
        internal static Group BuildStandardModel(Workbook2 form1)
        {

          

            // Each style is bound to form1 at construction, so the styles belong to the same
            // workbook whose GetCommon() result the Group receives below. The numeric suffix only
            // pairs a style with its configuration block and its AddPlacement call; it does not
            // encode a slot.
            CellStyle cGrid0 = new CellStyle(form1);
            CellStyle cGrid1 = new CellStyle(form1);
            CellStyle cGrid2 = new CellStyle(form1);
            CellStyle cGrid3 = new CellStyle(form1);
            CellStyle cGrid4 = new CellStyle(form1);
            CellStyle cGrid5 = new CellStyle(form1);
            CellStyle cGrid6 = new CellStyle(form1);
            CellStyle cGrid7 = new CellStyle(form1);
            CellStyle cGrid8 = new CellStyle(form1);
            CellStyle cGrid9 = new CellStyle(form1);
            CellStyle cGrid10 = new CellStyle(form1);
            CellStyle cGrid11 = new CellStyle(form1);
            CellStyle cGrid12 = new CellStyle(form1);
 

            // cGrid0 and cGrid1 get identical settings, two ApplyBorderEdgeValue calls on edges 5
            // and 0 with the same index and double. They differ only in where they are placed,
            // Bone2 versus Bone1.
            cGrid0.ApplyBorderEdgeValue(5, "DRABEZA_DATA_CONNECT_PATIENT_QUERY", ValueKind.Theme, 8, 0.7999816888943144);
            cGrid0.ApplyBorderEdgeValue(0, "DRABEZA:LAST_X_VISITS_RUN", ValueKind.Theme, 8, 0.7999816888943144);

            cGrid1.ApplyBorderEdgeValue(5, "DRABEZA_DATA_CONNECT_PATIENT_QUERY", ValueKind.Theme, 8, 0.7999816888943144);
            cGrid1.ApplyBorderEdgeValue(0, "DRABEZA:LAST_X_VISITS_RUN", ValueKind.Theme, 8, 0.7999816888943144);

            // SetFillPattern(Solid) is followed by SetEdgeValue on edges 1 and 2 with matching
            // arguments. The same trio recurs in every builder wherever a style gets a solid fill.
            // Here the border on edge 0 then uses 0d instead of the fill's double, so the border
            // and the fill take different values from the same index 8.
            cGrid2.SetFillPattern(BorderStyle2.Solid);
            cGrid2.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
            cGrid2.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
            cGrid2.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727400), ValueKind.Theme, 8, 0d);

            // cGrid3 is the most heavily configured style. It sets edge 0 to index 0 with 0d,
            // applies a solid fill whose two edges use 0.3999755851924192, and then applies
            // borders on edge 0 (0.7999816888943144) and edge 7 (0.3999755851924192). Reordering
            // these calls is only safe if CellStyle applies them independently, which cannot be
            // seen here.
            cGrid3.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid3.SetFillPattern(BorderStyle2.Solid);
            cGrid3.SetEdgeValue(1, ValueKind.Theme, 8, 0.3999755851924192);
            cGrid3.SetEdgeValue(2, ValueKind.Theme, 8, 0.3999755851924192);
            cGrid3.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727412), ValueKind.Theme, 8, 0.7999816888943144);
            cGrid3.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727424), ValueKind.Theme, 8, 0.3999755851924192);

            // cGrid4 carries only a single border on edge 0. Its double, 0.5999938962981048,
            // appears nowhere else in this builder.
            cGrid4.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727436), ValueKind.Theme, 8, 0.5999938962981048);

            // Styles that call Properties().SetEnabled(true) here (cGrid5, cGrid6, cGrid7,
            // cGrid10) always pair it with SetEdgeValue on edge 0. The index passed is 1 for
            // cGrid5 and cGrid10 and 0 for cGrid6 and cGrid7.
            cGrid5.Properties().SetEnabled(true);
            cGrid5.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid5.SetFillPattern(BorderStyle2.Solid);
            cGrid5.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            cGrid5.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);

            cGrid6.Properties().SetEnabled(true);
            cGrid6.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid6.SetFillPattern(BorderStyle2.Solid);
            cGrid6.SetEdgeValue(1, ValueKind.Theme, 8, 0.3999755851924192);
            cGrid6.SetEdgeValue(2, ValueKind.Theme, 8, 0.3999755851924192);

            cGrid7.Properties().SetEnabled(true);
            cGrid7.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

            // cGrid8 through cGrid11 all use -0.249977111117893 with index 8 for their borders
            // and, in cGrid11's case, also for its fill. cGrid8 sets only edges 3 and 4, while
            // cGrid9 sets 5, 0 and 7.
            cGrid8.ApplyBorderEdgeValue(3, FeatureFlags.GetText(727448), ValueKind.Theme, 8, -0.249977111117893);
            cGrid8.ApplyBorderEdgeValue(4, FeatureFlags.GetText(727460), ValueKind.Theme, 8, -0.249977111117893);

            cGrid9.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727472), ValueKind.Theme, 8, -0.249977111117893);
            cGrid9.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727484), ValueKind.Theme, 8, -0.249977111117893);
            cGrid9.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727496), ValueKind.Theme, 8, -0.249977111117893);

            cGrid10.Properties().SetEnabled(true);
            cGrid10.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid10.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727508), ValueKind.Theme, 8, -0.249977111117893);

            cGrid11.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid11.SetFillPattern(BorderStyle2.Solid);
            cGrid11.SetEdgeValue(1, ValueKind.Theme, 8, -0.249977111117893);
            cGrid11.SetEdgeValue(2, ValueKind.Theme, 8, -0.249977111117893);
            cGrid11.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727524), ValueKind.Theme, 8, -0.249977111117893);

            cGrid12.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid12.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727536), ValueKind.Theme, 8, 0.7999816888943144);

            // The Group takes form1.GetCommon() and a literal name. In each AddPlacement call the
            // second argument is always 1, and styles are added from cGrid12 down to cGrid0.
            Group q = new Group(form1.GetCommon(), "Patient Query");
            // Every BoneId in this list appears exactly once, 13 slots for 13 styles. Adding a
            // style means creating it, configuring it and adding exactly one placement, or it will
            // never reach the Group.
            q.AddPlacement(BoneId.Bone0, 1, cGrid12);
            q.AddPlacement(BoneId.Bone9, 1, cGrid11);
            q.AddPlacement(BoneId.Bone29, 1, cGrid10);
            q.AddPlacement(BoneId.Bone5, 1, cGrid9);
            q.AddPlacement(BoneId.Bone3, 1, cGrid8);
            q.AddPlacement(BoneId.Bone11, 1, cGrid7);
            q.AddPlacement(BoneId.Bone19, 1, cGrid6);
            q.AddPlacement(BoneId.Bone20, 1, cGrid5);
            q.AddPlacement(BoneId.Bone22, 1, cGrid4);
            q.AddPlacement(BoneId.Bone25, 1, cGrid3);
            q.AddPlacement(BoneId.Bone26, 1, cGrid2);
            q.AddPlacement(BoneId.Bone1, 1, cGrid1);
            q.AddPlacement(BoneId.Bone2, 1, cGrid0);

            // The caller receives the only reference to the new Group and its styles; nothing is
            // cached in ClipFactory.
            return q;
        }


        /// <summary>
        /// Mirrors BuildStandardModel call for call, with the same edges, fill steps, doubles and
        /// BoneId placements. Every ValueKind.Theme index 8 becomes 9, and the text keys passed to
        /// FeatureFlags.GetText differ. For example, cGrid3's fill edges use index 9 with
        /// 0.3999755851924192 here, against index 8 with the same double in the standard builder.
        /// </summary>
        internal static Group BuildAlternateModel(Workbook2 form1)
        {



            // Thirteen fresh styles bound to form1, matching the thirteen placements at the end of
            // the method.
            CellStyle cGrid0 = new CellStyle(form1);
            CellStyle cGrid1 = new CellStyle(form1);
            CellStyle cGrid2 = new CellStyle(form1);
            CellStyle cGrid3 = new CellStyle(form1);
            CellStyle cGrid4 = new CellStyle(form1);
            CellStyle cGrid5 = new CellStyle(form1);
            CellStyle cGrid6 = new CellStyle(form1);
            CellStyle cGrid7 = new CellStyle(form1);
            CellStyle cGrid8 = new CellStyle(form1);
            CellStyle cGrid9 = new CellStyle(form1);
            CellStyle cGrid10 = new CellStyle(form1);
            CellStyle cGrid11 = new CellStyle(form1);
            CellStyle cGrid12 = new CellStyle(form1);
 

            // Unlike the standard builder, the edge 0 border of cGrid0 takes its text from
            // FeatureFlags.GetText rather than a literal. The edge 5 call keeps the literal shared
            // with cGrid1.
            cGrid0.ApplyBorderEdgeValue(5, "DRABEZA_DATA_CONNECT_PATIENT_QUERY", ValueKind.Theme, 9, 0.7999816888943144);
            cGrid0.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727598), ValueKind.Theme, 9, 0.7999816888943144);

            cGrid1.ApplyBorderEdgeValue(5, "DRABEZA_DATA_CONNECT_PATIENT_QUERY", ValueKind.Theme, 9, 0.7999816888943144);
            cGrid1.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727622), ValueKind.Theme, 9, 0.7999816888943144);

            // Solid fill with both fill edges at index 9 and 0.7999816888943144, plus a border on
            // edge 0 at 0d, as in the standard builder's cGrid2.
            cGrid2.SetFillPattern(BorderStyle2.Solid);
            cGrid2.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
            cGrid2.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
            cGrid2.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727634), ValueKind.Theme, 9, 0d);

            cGrid3.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid3.SetFillPattern(BorderStyle2.Solid);
            cGrid3.SetEdgeValue(1, ValueKind.Theme, 9, 0.3999755851924192);
            cGrid3.SetEdgeValue(2, ValueKind.Theme, 9, 0.3999755851924192);
            cGrid3.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727646), ValueKind.Theme, 9, 0.7999816888943144);
            cGrid3.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727658), ValueKind.Theme, 9, 0.3999755851924192);

            cGrid4.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727670), ValueKind.Theme, 9, 0.5999938962981048);

            // cGrid5 keeps index 0 with -0.1499984740745262 for its fill, the same as the standard
            // builder. This is one of the spots where the 8→9 substitution does not apply.
            cGrid5.Properties().SetEnabled(true);
            cGrid5.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid5.SetFillPattern(BorderStyle2.Solid);
            cGrid5.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            cGrid5.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);

            cGrid6.Properties().SetEnabled(true);
            cGrid6.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid6.SetFillPattern(BorderStyle2.Solid);
            cGrid6.SetEdgeValue(1, ValueKind.Theme, 9, 0.3999755851924192);
            cGrid6.SetEdgeValue(2, ValueKind.Theme, 9, 0.3999755851924192);

            cGrid7.Properties().SetEnabled(true);
            cGrid7.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

            // cGrid8 to cGrid11 use -0.249977111117893 with index 9, matching the standard
            // builder's edge choices one for one.
            cGrid8.ApplyBorderEdgeValue(3, FeatureFlags.GetText(727682), ValueKind.Theme, 9, -0.249977111117893);
            cGrid8.ApplyBorderEdgeValue(4, FeatureFlags.GetText(727694), ValueKind.Theme, 9, -0.249977111117893);

            cGrid9.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727706), ValueKind.Theme, 9, -0.249977111117893);
            cGrid9.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727718), ValueKind.Theme, 9, -0.249977111117893);
            cGrid9.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727730), ValueKind.Theme, 9, -0.249977111117893);

            cGrid10.Properties().SetEnabled(true);
            cGrid10.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid10.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727742), ValueKind.Theme, 9, -0.249977111117893);

            cGrid11.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid11.SetFillPattern(BorderStyle2.Solid);
            cGrid11.SetEdgeValue(1, ValueKind.Theme, 9, -0.249977111117893);
            cGrid11.SetEdgeValue(2, ValueKind.Theme, 9, -0.249977111117893);
            cGrid11.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727758), ValueKind.Theme, 9, -0.249977111117893);

            cGrid12.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid12.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727770), ValueKind.Theme, 9, 0.7999816888943144);

            // The group name and the placement order are identical to BuildStandardModel, so the
            // same BoneId receives the corresponding style in both presets.
            Group q = new Group(form1.GetCommon(), "Patient Query");
            q.AddPlacement(BoneId.Bone0, 1, cGrid12);
            q.AddPlacement(BoneId.Bone9, 1, cGrid11);
            q.AddPlacement(BoneId.Bone29, 1, cGrid10);
            q.AddPlacement(BoneId.Bone5, 1, cGrid9);
            q.AddPlacement(BoneId.Bone3, 1, cGrid8);
            q.AddPlacement(BoneId.Bone11, 1, cGrid7);
            q.AddPlacement(BoneId.Bone19, 1, cGrid6);
            q.AddPlacement(BoneId.Bone20, 1, cGrid5);
            q.AddPlacement(BoneId.Bone22, 1, cGrid4);
            q.AddPlacement(BoneId.Bone25, 1, cGrid3);
            q.AddPlacement(BoneId.Bone26, 1, cGrid2);
            q.AddPlacement(BoneId.Bone1, 1, cGrid1);
            q.AddPlacement(BoneId.Bone2, 1, cGrid0);

            return q;
        }


       
        /// <summary>
        /// Returns a twelve-slot Group whose name comes from FeatureFlags.GetText. It uses theme
        /// indexes 0 and 1 only. Compared with the thirteen-slot builders, it drops Bone11 and
        /// Bone22 and adds Bone15.
        /// </summary>
        internal static Group BuildLowModel(Workbook2 form1)
        {

            // Twelve styles for twelve placements; there is no cGrid12 in this layout.
            CellStyle cGrid0 = new CellStyle(form1);
            CellStyle cGrid1 = new CellStyle(form1);
            CellStyle cGrid2 = new CellStyle(form1);
            CellStyle cGrid3 = new CellStyle(form1);
            CellStyle cGrid4 = new CellStyle(form1);
            CellStyle cGrid5 = new CellStyle(form1);
            CellStyle cGrid6 = new CellStyle(form1);
            CellStyle cGrid7 = new CellStyle(form1);
            CellStyle cGrid8 = new CellStyle(form1);
            CellStyle cGrid9 = new CellStyle(form1);
            CellStyle cGrid10 = new CellStyle(form1);
            CellStyle cGrid11 = new CellStyle(form1);


            // cGrid0 and cGrid1 are configured identically, each with only a solid fill at index 0
            // and -0.1499984740745262. They are told apart only by their BoneId.
            cGrid0.SetFillPattern(BorderStyle2.Solid);
            cGrid0.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            cGrid0.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);

            cGrid1.SetFillPattern(BorderStyle2.Solid);
            cGrid1.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            cGrid1.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);

            // cGrid2 and cGrid4 both get only the enabled flag and edge 0 at index 1 with 0d. The
            // same pair of calls opens cGrid3, cGrid5, cGrid6 and cGrid9, and those styles then
            // add more settings.
            cGrid2.Properties().SetEnabled(true);
            cGrid2.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            cGrid3.Properties().SetEnabled(true);
            cGrid3.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid3.SetFillPattern(BorderStyle2.Solid);
            cGrid3.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            cGrid3.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);

            cGrid4.Properties().SetEnabled(true);
            cGrid4.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            cGrid5.Properties().SetEnabled(true);
            cGrid5.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid5.SetFillPattern(BorderStyle2.Solid);
            // cGrid5's fill uses -0.249977111117893 where cGrid0, cGrid1 and cGrid3 use
            // -0.1499984740745262, all with index 0.
            cGrid5.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
            cGrid5.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);

            cGrid6.Properties().SetEnabled(true);
            cGrid6.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            // cGrid6 is the only style here with borders on all four edges 3, 4, 5 and 0, each
            // with index 0 and -0.249977111117893. It is placed at Bone15, the slot these
            // twelve-style layouts add.
            cGrid6.ApplyBorderEdgeValue(3, FeatureFlags.GetText(727820), ValueKind.Theme, 0, -0.249977111117893);
            cGrid6.ApplyBorderEdgeValue(4, FeatureFlags.GetText(727836), ValueKind.Theme, 0, -0.249977111117893);
            cGrid6.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727852), ValueKind.Theme, 0, -0.249977111117893);
            cGrid6.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727868), ValueKind.Theme, 0, -0.249977111117893);

            // cGrid7 sets edges 3 and 4 only, with -0.1499984740745262. cGrid8 sets edges 5, 0 and
            // 7 with -0.249977111117893.
            cGrid7.ApplyBorderEdgeValue(3, FeatureFlags.GetText(727884), ValueKind.Theme, 0, -0.1499984740745262);
            cGrid7.ApplyBorderEdgeValue(4, FeatureFlags.GetText(727900), ValueKind.Theme, 0, -0.1499984740745262);

            cGrid8.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727916), ValueKind.Theme, 0, -0.249977111117893);
            cGrid8.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727928), ValueKind.Theme, 0, -0.249977111117893);
            cGrid8.ApplyBorderEdgeValue(7, FeatureFlags.GetText(727940), ValueKind.Theme, 0, -0.249977111117893);

            cGrid9.Properties().SetEnabled(true);
            cGrid9.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            // cGrid9 mixes values on one index: its edge 5 border uses index 1 with 0d, and its
            // edge 0 border uses index 1 with 0.499984740745262.
            cGrid9.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727952), ValueKind.Theme, 1, 0d);
            cGrid9.ApplyBorderEdgeValue(0, FeatureFlags.GetText(727964), ValueKind.Theme, 1, 0.499984740745262);

            cGrid10.Properties().SetEnabled(true);
            cGrid10.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid10.SetFillPattern(BorderStyle2.Solid);
            // cGrid10's solid fill and its edge 5 border share index 1 and 0.499984740745262,
            // while edge 0 is set separately to index 0 with 0d.
            cGrid10.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
            cGrid10.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
            cGrid10.ApplyBorderEdgeValue(5, FeatureFlags.GetText(727980), ValueKind.Theme, 1, 0.499984740745262);

            cGrid11.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            // The name comes from FeatureFlags.GetText, so the Group's label depends on that
            // lookup's result at call time.
            Group q = new Group(form1.GetCommon(), FeatureFlags.GetText(727996));
            // The order runs from cGrid11 down to cGrid0, with one placement per style and no
            // BoneId repeated.
            q.AddPlacement(BoneId.Bone0, 1, cGrid11);
            q.AddPlacement(BoneId.Bone9, 1, cGrid10);
            q.AddPlacement(BoneId.Bone29, 1, cGrid9);
            q.AddPlacement(BoneId.Bone5, 1, cGrid8);
            q.AddPlacement(BoneId.Bone3, 1, cGrid7);
            // Bone15 takes the four-border style cGrid6.
            q.AddPlacement(BoneId.Bone15, 1, cGrid6);
            q.AddPlacement(BoneId.Bone19, 1, cGrid5);
            q.AddPlacement(BoneId.Bone20, 1, cGrid4);
            q.AddPlacement(BoneId.Bone25, 1, cGrid3);
            q.AddPlacement(BoneId.Bone26, 1, cGrid2);
            q.AddPlacement(BoneId.Bone1, 1, cGrid1);
            q.AddPlacement(BoneId.Bone2, 1, cGrid0);

            // A fresh Group is returned on each call.
            return q;
        }


        
        /// <summary>
        /// Shares BuildLowModel's structure: twelve styles, the same edges set per style, and the
        /// same BoneId list including Bone15. Fill and border calls use theme index 4 in place of
        /// 0, while edge 0 settings keep index 0 or 1. Several doubles differ as well; for example,
        /// cGrid0's fill uses 0.7999816888943144 here against -0.1499984740745262 in BuildLowModel.
        /// </summary>
        internal static Group BuildCompactModel(Workbook2 form1)
        {

            // Twelve styles bound to form1, with the same count and roles as in BuildLowModel.
            CellStyle cGrid0 = new CellStyle(form1);
            CellStyle cGrid1 = new CellStyle(form1);
            CellStyle cGrid2 = new CellStyle(form1);
            CellStyle cGrid3 = new CellStyle(form1);
            CellStyle cGrid4 = new CellStyle(form1);
            CellStyle cGrid5 = new CellStyle(form1);
            CellStyle cGrid6 = new CellStyle(form1);
            CellStyle cGrid7 = new CellStyle(form1);
            CellStyle cGrid8 = new CellStyle(form1);
            CellStyle cGrid9 = new CellStyle(form1);
            CellStyle cGrid10 = new CellStyle(form1);
            CellStyle cGrid11 = new CellStyle(form1);


            // cGrid0, cGrid1 and cGrid3 share a solid fill at index 4 and 0.7999816888943144.
            // cGrid3 also carries the enabled flag and an edge 0 setting.
            cGrid0.SetFillPattern(BorderStyle2.Solid);
            cGrid0.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
            cGrid0.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);

            cGrid1.SetFillPattern(BorderStyle2.Solid);
            cGrid1.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
            cGrid1.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);

            cGrid2.Properties().SetEnabled(true);
            cGrid2.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            cGrid3.Properties().SetEnabled(true);
            cGrid3.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid3.SetFillPattern(BorderStyle2.Solid);
            cGrid3.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
            cGrid3.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);

            cGrid4.Properties().SetEnabled(true);
            cGrid4.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            cGrid5.Properties().SetEnabled(true);
            cGrid5.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            cGrid5.SetFillPattern(BorderStyle2.Solid);
            // cGrid5's fill uses 0.5999938962981048, the same double that cGrid6 uses for its four
            // borders below.
            cGrid5.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
            cGrid5.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);

            cGrid6.Properties().SetEnabled(true);
            cGrid6.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            // As in BuildLowModel, cGrid6 borders edges 3, 4, 5 and 0, here with index 4 and
            // 0.5999938962981048.
            cGrid6.ApplyBorderEdgeValue(3, FeatureFlags.GetText(728034), ValueKind.Theme, 4, 0.5999938962981048);
            cGrid6.ApplyBorderEdgeValue(4, FeatureFlags.GetText(728050), ValueKind.Theme, 4, 0.5999938962981048);
            cGrid6.ApplyBorderEdgeValue(5, FeatureFlags.GetText(728066), ValueKind.Theme, 4, 0.5999938962981048);
            cGrid6.ApplyBorderEdgeValue(0, FeatureFlags.GetText(728082), ValueKind.Theme, 4, 0.5999938962981048);

            // cGrid7 and cGrid8 use 0.3999755851924192 with index 4, on edges 3 and 4 and on edges
            // 5, 0 and 7 respectively.
            cGrid7.ApplyBorderEdgeValue(3, FeatureFlags.GetText(728098), ValueKind.Theme, 4, 0.3999755851924192);
            cGrid7.ApplyBorderEdgeValue(4, FeatureFlags.GetText(728110), ValueKind.Theme, 4, 0.3999755851924192);

            cGrid8.ApplyBorderEdgeValue(5, FeatureFlags.GetText(728122), ValueKind.Theme, 4, 0.3999755851924192);
            cGrid8.ApplyBorderEdgeValue(0, FeatureFlags.GetText(728134), ValueKind.Theme, 4, 0.3999755851924192);
            cGrid8.ApplyBorderEdgeValue(7, FeatureFlags.GetText(728146), ValueKind.Theme, 4, 0.3999755851924192);

            cGrid9.Properties().SetEnabled(true);
            cGrid9.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
            // cGrid9's two borders both use -0.249977111117893. This differs from BuildLowModel,
            // where the same edges use 0d and 0.499984740745262.
            cGrid9.ApplyBorderEdgeValue(5, FeatureFlags.GetText(728158), ValueKind.Theme, 4, -0.249977111117893);
            cGrid9.ApplyBorderEdgeValue(0, FeatureFlags.GetText(728170), ValueKind.Theme, 4, -0.249977111117893);

            cGrid10.Properties().SetEnabled(true);
            cGrid10.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
            cGrid10.SetFillPattern(BorderStyle2.Solid);
            // cGrid10's fill edges use 0d while its edge 5 border uses -0.249977111117893, so the
            // fill and the border take different values from the same index 4.
            cGrid10.SetEdgeValue(1, ValueKind.Theme, 4, 0d);
            cGrid10.SetEdgeValue(2, ValueKind.Theme, 4, 0d);
            cGrid10.ApplyBorderEdgeValue(5, FeatureFlags.GetText(728186), ValueKind.Theme, 4, -0.249977111117893);

            cGrid11.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

            // As in BuildLowModel, the name comes from FeatureFlags.GetText, here with a different
            // key.
            Group q = new Group(form1.GetCommon(), FeatureFlags.GetText(728202));
            q.AddPlacement(BoneId.Bone0, 1, cGrid11);
            q.AddPlacement(BoneId.Bone9, 1, cGrid10);
            q.AddPlacement(BoneId.Bone29, 1, cGrid9);
            q.AddPlacement(BoneId.Bone5, 1, cGrid8);
            q.AddPlacement(BoneId.Bone3, 1, cGrid7);
            // The placement layout is identical to BuildLowModel, so Bone15 again holds the
            // four-border cGrid6.
            q.AddPlacement(BoneId.Bone15, 1, cGrid6);
            q.AddPlacement(BoneId.Bone19, 1, cGrid5);
            q.AddPlacement(BoneId.Bone20, 1, cGrid4);
            q.AddPlacement(BoneId.Bone25, 1, cGrid3);
            q.AddPlacement(BoneId.Bone26, 1, cGrid2);
            q.AddPlacement(BoneId.Bone1, 1, cGrid1);
            q.AddPlacement(BoneId.Bone2, 1, cGrid0);

            // The returned Group holds the only references to these twelve styles.
            return q;
        }

       
    }
}
