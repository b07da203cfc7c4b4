/*
 * Builds seven named style groups for a workbook. Each Build method creates a fixed set of new
 * CellStyle objects and configures them with theme-based values through SetEdgeValue,
 * SetFillPattern, Properties().SetEnabled and ApplyBorderEdgeValue. It then creates a Group from
 * the workbook's context and a name fetched by numeric key from FeatureFlags.GetString, and
 * attaches each style to one BoneId slot with AddPlacement. The methods share no state: every call
 * allocates its own styles and its own Group and returns that Group. Run and Jump share one
 * layout, and Hurt, Fall and Land share another; within each pair or trio only the theme index and
 * the string keys differ.
 */
using ahc;
using bty;
using jg;
using Config2;
using Formatting3;
using Groups2;
using Runtime2;

namespace Game.Animation {
internal partial class ClipFactory {
/// <summary>
/// Returns a new Group of ten styles built mostly on theme index 4, with theme 0 or 1 for slot 0.
/// It has a TotalRow placement, which no other method in this file adds. Each string key steps by
/// 12, from 714012 up to the group name key 714132.
/// </summary>
internal static Group BuildIdleClip(Workbook2 workbook) {
    // The itemN locals are aliases of the array entries, assigned in the same statement, so the
    // setup calls can use a short name. The array is what feeds the placements.
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null;
    // Array index decides placement: index 9 goes to WholeTable and index 0 to TotalRow, so
    // reordering entries moves styles between slots.
    CellStyle[] list1 = new CellStyle[10];
    list1[0] = item1 = new CellStyle(workbook);
    // Slot 0 is set on its own. Slots 1 and 2 in this file are only ever set right after
    // SetFillPattern(Solid), always as a pair with equal arguments.
    item1.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item1.SetFillPattern(BorderStyle2.Solid);
    // Theme index 4 with the adjustment -0.499984740745262 is used for both fill slots and for the
    // border at edge 7 below, so all three share one value.
    item1.SetEdgeValue(1, ValueKind.Theme, 4, -0.499984740745262);
    item1.SetEdgeValue(2, ValueKind.Theme, 4, -0.499984740745262);
    // ApplyBorderEdgeValue takes an edge number first, then a string fetched by key, then the same
    // theme-kind, index and adjustment triple that SetEdgeValue uses.
    item1.ApplyBorderEdgeValue(7, FeatureFlags.GetString(714012), ValueKind.Theme, 4, -0.499984740745262);
    list1[1] = item2 = new CellStyle(workbook);
    // Unlike item1, this style turns on the Properties flag before setting slot 0. Apart from that
    // it differs from item1 only in the border string key.
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item2.SetFillPattern(BorderStyle2.Solid);
    item2.SetEdgeValue(1, ValueKind.Theme, 4, -0.499984740745262);
    item2.SetEdgeValue(2, ValueKind.Theme, 4, -0.499984740745262);
    item2.ApplyBorderEdgeValue(7, FeatureFlags.GetString(714024), ValueKind.Theme, 4, -0.499984740745262);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    // item3 sets only the flag and slot 0, here with theme index 1 rather than 0, and has no fill
    // or border.
    item3.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
    list1[3] = item4 = new CellStyle(workbook);
    item4.Properties().SetEnabled(true);
    item4.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
    item4.SetFillPattern(BorderStyle2.Solid);
    // The fill uses the positive adjustment 0.7999816888943144, while the two borders on edges 5
    // and 0 use 0.3999755851924192. Fill and border share theme 4 but differ in adjustment.
    item4.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
    item4.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
    item4.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714036), ValueKind.Theme, 4, 0.3999755851924192);
    item4.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714048), ValueKind.Theme, 4, 0.3999755851924192);
    list1[4] = item5 = new CellStyle(workbook);
    item5.Properties().SetEnabled(true);
    item5.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
    item5.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714060), ValueKind.Theme, 4, 0.7999816888943144);
    list1[5] = item6 = new CellStyle(workbook);
    // item6 has no slot 0, no fill and no flag. It has only borders on edges 3 and 4 with
    // identical arguments.
    item6.ApplyBorderEdgeValue(3, FeatureFlags.GetString(714072), ValueKind.Theme, 4, 0.7999816888943144);
    item6.ApplyBorderEdgeValue(4, FeatureFlags.GetString(714084), ValueKind.Theme, 4, 0.7999816888943144);
    list1[6] = item7 = new CellStyle(workbook);
    // item7 is fill only, at the 0.3999755851924192 adjustment, with no slot 0 and no border.
    item7.SetFillPattern(BorderStyle2.Solid);
    item7.SetEdgeValue(1, ValueKind.Theme, 4, 0.3999755851924192);
    item7.SetEdgeValue(2, ValueKind.Theme, 4, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.Properties().SetEnabled(true);
    // item8 repeats item2's flag, slot 0 and fill settings but adds no border.
    item8.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item8.SetFillPattern(BorderStyle2.Solid);
    item8.SetEdgeValue(1, ValueKind.Theme, 4, -0.499984740745262);
    item8.SetEdgeValue(2, ValueKind.Theme, 4, -0.499984740745262);
    list1[8] = item9 = new CellStyle(workbook);
    item9.Properties().SetEnabled(true);
    item9.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item9.SetFillPattern(BorderStyle2.Solid);
    item9.SetEdgeValue(1, ValueKind.Theme, 4, -0.499984740745262);
    item9.SetEdgeValue(2, ValueKind.Theme, 4, -0.499984740745262);
    // Edge 0 uses adjustment 0.0 while edge 7 reuses the fill's -0.499984740745262. This makes it
    // the only style in this method with two different border adjustments.
    item9.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714096), ValueKind.Theme, 4, 0.0);
    item9.ApplyBorderEdgeValue(7, FeatureFlags.GetString(714108), ValueKind.Theme, 4, -0.499984740745262);
    list1[9] = item10 = new CellStyle(workbook);
    // item10 sets slot 0 to theme 1 without the Properties flag, and its border at edge 7 uses
    // 0.7999816888943144 against a fill of 0.5999938962981048.
    item10.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
    item10.SetFillPattern(BorderStyle2.Solid);
    item10.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
    item10.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
    item10.ApplyBorderEdgeValue(7, FeatureFlags.GetString(714120), ValueKind.Theme, 4, 0.7999816888943144);
    // The group is bound to the workbook's context, and its name comes from key 714132, the last
    // key read in this method.
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714132));
    // Every placement here passes 1 as the middle argument. Styles are attached from the last
    // array entry down to the first, e.g. list1[9] to WholeTable and list1[0] to TotalRow.
    po.AddPlacement(BoneId.WholeTable, 1, list1[9]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[8]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[7]);
    po.AddPlacement(BoneId.SecondColumnStripe, 1, list1[6]);
    po.AddPlacement(BoneId.SecondRowStripe, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[3]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[1]);
    po.AddPlacement(BoneId.TotalRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group of eleven styles whose non-zero theme values all use index 8. Apart from
/// theme 1 fills on two styles, the other entries use theme 0 with a 0.0 adjustment. Its layout
/// matches BuildJumpClip argument for argument except for theme index and string keys, so an edit
/// here is not carried over to that method.
/// </summary>
internal static Group BuildRunClip(Workbook2 workbook) {
    // Eleven aliases and an eleven-entry array; index 10 ends up on WholeTable and index 0 on
    // HeaderRow.
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null;
    CellStyle[] list1 = new CellStyle[11];
    list1[0] = item1 = new CellStyle(workbook);
    // Entries 0, 1 and 4 are identical, each holding only the flag and slot 0 at theme 0 with 0.0.
    // They are still separate objects, so each placement gets its own style.
    item1.Properties().SetEnabled(true);
    item1.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item3.SetFillPattern(BorderStyle2.Solid);
    // The fill uses theme 8 with -0.249977111117893, which recurs as the fill of item6.
    item3.SetEdgeValue(1, ValueKind.Theme, 8, -0.249977111117893);
    item3.SetEdgeValue(2, ValueKind.Theme, 8, -0.249977111117893);
    list1[3] = item4 = new CellStyle(workbook);
    // item4 holds only a single border on edge 0 and sets nothing else.
    item4.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714166), ValueKind.Theme, 8, 0.3999755851924192);
    list1[4] = item5 = new CellStyle(workbook);
    item5.Properties().SetEnabled(true);
    item5.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[5] = item6 = new CellStyle(workbook);
    item6.SetFillPattern(BorderStyle2.Solid);
    item6.SetEdgeValue(1, ValueKind.Theme, 8, -0.249977111117893);
    item6.SetEdgeValue(2, ValueKind.Theme, 8, -0.249977111117893);
    // item6 sets borders on edges 3, 4, 5 and 0. That is the union of item7's edges 3 and 4 and
    // item8's edges 5 and 0, all with the same 0.3999755851924192 adjustment.
    item6.ApplyBorderEdgeValue(3, FeatureFlags.GetString(714178), ValueKind.Theme, 8, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(4, FeatureFlags.GetString(714190), ValueKind.Theme, 8, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714202), ValueKind.Theme, 8, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714214), ValueKind.Theme, 8, 0.3999755851924192);
    list1[6] = item7 = new CellStyle(workbook);
    item7.ApplyBorderEdgeValue(3, FeatureFlags.GetString(714226), ValueKind.Theme, 8, 0.3999755851924192);
    item7.ApplyBorderEdgeValue(4, FeatureFlags.GetString(714238), ValueKind.Theme, 8, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714250), ValueKind.Theme, 8, 0.3999755851924192);
    item8.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714262), ValueKind.Theme, 8, 0.3999755851924192);
    list1[8] = item9 = new CellStyle(workbook);
    item9.Properties().SetEnabled(true);
    item9.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item9.SetFillPattern(BorderStyle2.Solid);
    // item9 and item10 are configured identically: flag on, slot 0 at theme 0, and a solid fill at
    // theme 1 with a 0.0 adjustment.
    item9.SetEdgeValue(1, ValueKind.Theme, 1, 0.0);
    item9.SetEdgeValue(2, ValueKind.Theme, 1, 0.0);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item10.SetFillPattern(BorderStyle2.Solid);
    item10.SetEdgeValue(1, ValueKind.Theme, 1, 0.0);
    item10.SetEdgeValue(2, ValueKind.Theme, 1, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    // item11 is the only style here whose slot 0 uses theme 8. It pairs adjustment
    // 0.7999816888943144 there with a 0.0 adjustment on the fill.
    item11.SetEdgeValue(0, ValueKind.Theme, 8, 0.7999816888943144);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 8, 0.0);
    item11.SetEdgeValue(2, ValueKind.Theme, 8, 0.0);
    // The name key 714274 follows the last border key 714262 by 12, the same step used between the
    // border keys.
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714274));
    // Compared with BuildIdleClip, this set swaps the second stripes for FirstColumnStripe and
    // FirstRowStripe. It adds LastHeaderCell and FirstSubtotalColumn and drops SecondColumnStripe,
    // SecondRowStripe and TotalRow. Each BoneId is used once.
    po.AddPlacement(BoneId.WholeTable, 1, list1[10]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[9]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[8]);
    po.AddPlacement(BoneId.FirstColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.FirstRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.LastHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.FirstSubtotalColumn, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group built exactly as in BuildRunClip, but with theme index 9 wherever that
/// method uses 8, and with string keys from 714310 to 714418.
/// </summary>
internal static Group BuildJumpClip(Workbook2 workbook) {
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null;
    CellStyle[] list1 = new CellStyle[11];
    list1[0] = item1 = new CellStyle(workbook);
    item1.Properties().SetEnabled(true);
    item1.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item3.SetFillPattern(BorderStyle2.Solid);
    // The fill uses theme 9 with -0.249977111117893, mirroring item3 of BuildRunClip.
    item3.SetEdgeValue(1, ValueKind.Theme, 9, -0.249977111117893);
    item3.SetEdgeValue(2, ValueKind.Theme, 9, -0.249977111117893);
    list1[3] = item4 = new CellStyle(workbook);
    item4.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714310), ValueKind.Theme, 9, 0.3999755851924192);
    list1[4] = item5 = new CellStyle(workbook);
    item5.Properties().SetEnabled(true);
    item5.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[5] = item6 = new CellStyle(workbook);
    item6.SetFillPattern(BorderStyle2.Solid);
    item6.SetEdgeValue(1, ValueKind.Theme, 9, -0.249977111117893);
    item6.SetEdgeValue(2, ValueKind.Theme, 9, -0.249977111117893);
    // The four borders on edges 3, 4, 5 and 0 cover the edges that item7 and item8 below split
    // between them.
    item6.ApplyBorderEdgeValue(3, FeatureFlags.GetString(714322), ValueKind.Theme, 9, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(4, FeatureFlags.GetString(714334), ValueKind.Theme, 9, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714346), ValueKind.Theme, 9, 0.3999755851924192);
    item6.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714358), ValueKind.Theme, 9, 0.3999755851924192);
    list1[6] = item7 = new CellStyle(workbook);
    item7.ApplyBorderEdgeValue(3, FeatureFlags.GetString(714370), ValueKind.Theme, 9, 0.3999755851924192);
    item7.ApplyBorderEdgeValue(4, FeatureFlags.GetString(714382), ValueKind.Theme, 9, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714394), ValueKind.Theme, 9, 0.3999755851924192);
    item8.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714406), ValueKind.Theme, 9, 0.3999755851924192);
    list1[8] = item9 = new CellStyle(workbook);
    item9.Properties().SetEnabled(true);
    item9.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item9.SetFillPattern(BorderStyle2.Solid);
    // As in BuildRunClip, item9 and item10 both take a theme 1 fill with a 0.0 adjustment.
    item9.SetEdgeValue(1, ValueKind.Theme, 1, 0.0);
    item9.SetEdgeValue(2, ValueKind.Theme, 1, 0.0);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item10.SetFillPattern(BorderStyle2.Solid);
    item10.SetEdgeValue(1, ValueKind.Theme, 1, 0.0);
    item10.SetEdgeValue(2, ValueKind.Theme, 1, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    // Slot 0 at theme 9 with 0.7999816888943144 and a fill at theme 9 with 0.0 make this the
    // WholeTable style.
    item11.SetEdgeValue(0, ValueKind.Theme, 9, 0.7999816888943144);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 9, 0.0);
    item11.SetEdgeValue(2, ValueKind.Theme, 9, 0.0);
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714418));
    // The placement list and its order are the same as in BuildRunClip, so both groups cover the
    // same eleven BoneId slots.
    po.AddPlacement(BoneId.WholeTable, 1, list1[10]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[9]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[8]);
    po.AddPlacement(BoneId.FirstColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.FirstRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.LastHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.FirstSubtotalColumn, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group of twelve styles that use only theme indices 0 and 1, with borders always at
/// theme 0 and adjustment 0.0. Its placement set is shared with BuildHurtClip, BuildFallClip and
/// BuildLandClip. The string keys here step by 16 between borders before the final 12-step to the
/// name key.
/// </summary>
internal static Group BuildAttackClip(Workbook2 workbook) {
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null, item12 = null;
    CellStyle[] list1 = new CellStyle[12];
    list1[0] = item1 = new CellStyle(workbook);
    item1.SetFillPattern(BorderStyle2.Solid);
    // item1 is fill only, using theme 1 with the positive adjustment 0.499984740745262. item9 and
    // item11 repeat this same fill.
    item1.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
    item1.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[3] = item4 = new CellStyle(workbook);
    item4.Properties().SetEnabled(true);
    // item4 sets slot 0 to theme 1. The matching entry in BuildHurtClip uses theme 0 instead.
    item4.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
    list1[4] = item5 = new CellStyle(workbook);
    item5.Properties().SetEnabled(true);
    // This is the only flagged style in the file whose slot 0 has a non-zero adjustment,
    // -0.1499984740745262 on theme 0. item12 repeats that value without the flag.
    item5.SetEdgeValue(0, ValueKind.Theme, 0, -0.1499984740745262);
    list1[5] = item6 = new CellStyle(workbook);
    item6.Properties().SetEnabled(true);
    item6.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[6] = item7 = new CellStyle(workbook);
    item7.SetFillPattern(BorderStyle2.Solid);
    // item7 and item8 are identical fill-only styles at theme 0 with -0.4499954222235786. They are
    // placed on SecondRowStripe and SecondColumnStripe.
    item7.SetEdgeValue(1, ValueKind.Theme, 0, -0.4499954222235786);
    item7.SetEdgeValue(2, ValueKind.Theme, 0, -0.4499954222235786);
    list1[7] = item8 = new CellStyle(workbook);
    item8.SetFillPattern(BorderStyle2.Solid);
    item8.SetEdgeValue(1, ValueKind.Theme, 0, -0.4499954222235786);
    item8.SetEdgeValue(2, ValueKind.Theme, 0, -0.4499954222235786);
    list1[8] = item9 = new CellStyle(workbook);
    item9.SetFillPattern(BorderStyle2.Solid);
    item9.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
    item9.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    // The border on edge 5 uses theme 0 with 0.0, independent of any fill, since item10 has no
    // fill.
    item10.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714454), ValueKind.Theme, 0, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
    item11.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
    // item11 combines the theme 1 fill shared with item1 and item9 with a single border on edge 0.
    item11.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714470), ValueKind.Theme, 0, 0.0);
    list1[11] = item12 = new CellStyle(workbook);
    item12.SetEdgeValue(0, ValueKind.Theme, 0, -0.1499984740745262);
    item12.SetFillPattern(BorderStyle2.Solid);
    // The WholeTable style fills with -0.499984740745262 on theme 0, darker in adjustment than the
    // -0.1499984740745262 on its own slot 0.
    item12.SetEdgeValue(1, ValueKind.Theme, 0, -0.499984740745262);
    item12.SetEdgeValue(2, ValueKind.Theme, 0, -0.499984740745262);
    // Edge 8 appears only on the last style of this method and of the three methods that follow
    // it.
    item12.ApplyBorderEdgeValue(8, FeatureFlags.GetString(714486), ValueKind.Theme, 0, 0.0);
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714498));
    // This set adds FirstColumn, FirstHeaderCell and SecondSubtotalRow, which the Run and Jump
    // groups do not use. It has no stripes on the first row or column.
    po.AddPlacement(BoneId.WholeTable, 1, list1[11]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[10]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[9]);
    po.AddPlacement(BoneId.FirstColumn, 1, list1[8]);
    po.AddPlacement(BoneId.SecondColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.SecondRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.FirstHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.SecondSubtotalRow, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group laid out like BuildAttackClip, with styles at the same indices playing the
/// same roles and the same placements. Non-zero theme values here use index 4. item4 sets slot 0 to
/// theme 0 rather than 1, and item5 drops the flag for a theme 4 slot 0. Borders stay at theme 0
/// with 0.0 whatever the fill theme.
/// </summary>
internal static Group BuildHurtClip(Workbook2 workbook) {
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null, item12 = null;
    CellStyle[] list1 = new CellStyle[12];
    list1[0] = item1 = new CellStyle(workbook);
    item1.SetFillPattern(BorderStyle2.Solid);
    // The fill at theme 4 with -0.249977111117893 is shared by item1, item9 and item11.
    item1.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
    item1.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[3] = item4 = new CellStyle(workbook);
    item4.Properties().SetEnabled(true);
    item4.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[4] = item5 = new CellStyle(workbook);
    // item5 sets slot 0 to theme 4 with 0.7999816888943144 and has no flag, unlike the flagged
    // theme 0 entries around it.
    item5.SetEdgeValue(0, ValueKind.Theme, 4, 0.7999816888943144);
    list1[5] = item6 = new CellStyle(workbook);
    item6.Properties().SetEnabled(true);
    item6.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[6] = item7 = new CellStyle(workbook);
    item7.SetFillPattern(BorderStyle2.Solid);
    // item7 and item8 are identical fills at theme 4 with 0.3999755851924192.
    item7.SetEdgeValue(1, ValueKind.Theme, 4, 0.3999755851924192);
    item7.SetEdgeValue(2, ValueKind.Theme, 4, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.SetFillPattern(BorderStyle2.Solid);
    item8.SetEdgeValue(1, ValueKind.Theme, 4, 0.3999755851924192);
    item8.SetEdgeValue(2, ValueKind.Theme, 4, 0.3999755851924192);
    list1[8] = item9 = new CellStyle(workbook);
    item9.SetFillPattern(BorderStyle2.Solid);
    item9.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
    item9.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    // Only the border string key and its theme 0 values are set on edge 5; the theme 4 accent is
    // not carried into borders.
    item10.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714534), ValueKind.Theme, 0, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
    item11.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);
    item11.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714550), ValueKind.Theme, 0, 0.0);
    list1[11] = item12 = new CellStyle(workbook);
    // The WholeTable style repeats item5's slot 0 value and adds a theme 4 fill with a 0.0
    // adjustment.
    item12.SetEdgeValue(0, ValueKind.Theme, 4, 0.7999816888943144);
    item12.SetFillPattern(BorderStyle2.Solid);
    item12.SetEdgeValue(1, ValueKind.Theme, 4, 0.0);
    item12.SetEdgeValue(2, ValueKind.Theme, 4, 0.0);
    item12.ApplyBorderEdgeValue(8, FeatureFlags.GetString(714566), ValueKind.Theme, 0, 0.0);
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714578));
    // The placement list matches BuildAttackClip line for line, so the same array index lands on
    // the same BoneId in both groups.
    po.AddPlacement(BoneId.WholeTable, 1, list1[11]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[10]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[9]);
    po.AddPlacement(BoneId.FirstColumn, 1, list1[8]);
    po.AddPlacement(BoneId.SecondColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.SecondRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.FirstHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.SecondSubtotalRow, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group identical in structure to BuildHurtClip, with theme index 5 in place of 4
/// and string keys from 714614 to 714658.
/// </summary>
internal static Group BuildFallClip(Workbook2 workbook) {
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null, item12 = null;
    CellStyle[] list1 = new CellStyle[12];
    list1[0] = item1 = new CellStyle(workbook);
    item1.SetFillPattern(BorderStyle2.Solid);
    // The fill at theme 5 with -0.249977111117893 recurs on item9 and item11.
    item1.SetEdgeValue(1, ValueKind.Theme, 5, -0.249977111117893);
    item1.SetEdgeValue(2, ValueKind.Theme, 5, -0.249977111117893);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[3] = item4 = new CellStyle(workbook);
    item4.Properties().SetEnabled(true);
    item4.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[4] = item5 = new CellStyle(workbook);
    // This unflagged slot 0 at theme 5 with 0.7999816888943144 is repeated on the WholeTable style
    // item12.
    item5.SetEdgeValue(0, ValueKind.Theme, 5, 0.7999816888943144);
    list1[5] = item6 = new CellStyle(workbook);
    item6.Properties().SetEnabled(true);
    item6.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[6] = item7 = new CellStyle(workbook);
    item7.SetFillPattern(BorderStyle2.Solid);
    // item7 and item8 share the theme 5 fill at 0.3999755851924192 and are placed on the two
    // second stripes.
    item7.SetEdgeValue(1, ValueKind.Theme, 5, 0.3999755851924192);
    item7.SetEdgeValue(2, ValueKind.Theme, 5, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.SetFillPattern(BorderStyle2.Solid);
    item8.SetEdgeValue(1, ValueKind.Theme, 5, 0.3999755851924192);
    item8.SetEdgeValue(2, ValueKind.Theme, 5, 0.3999755851924192);
    list1[8] = item9 = new CellStyle(workbook);
    item9.SetFillPattern(BorderStyle2.Solid);
    item9.SetEdgeValue(1, ValueKind.Theme, 5, -0.249977111117893);
    item9.SetEdgeValue(2, ValueKind.Theme, 5, -0.249977111117893);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    // Borders on edges 5, 0 and 8 stay at theme 0 with adjustment 0.0, as in BuildHurtClip.
    item10.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714614), ValueKind.Theme, 0, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 5, -0.249977111117893);
    item11.SetEdgeValue(2, ValueKind.Theme, 5, -0.249977111117893);
    item11.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714630), ValueKind.Theme, 0, 0.0);
    list1[11] = item12 = new CellStyle(workbook);
    item12.SetEdgeValue(0, ValueKind.Theme, 5, 0.7999816888943144);
    item12.SetFillPattern(BorderStyle2.Solid);
    item12.SetEdgeValue(1, ValueKind.Theme, 5, 0.0);
    item12.SetEdgeValue(2, ValueKind.Theme, 5, 0.0);
    item12.ApplyBorderEdgeValue(8, FeatureFlags.GetString(714646), ValueKind.Theme, 0, 0.0);
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714658));
    // The placement list matches BuildHurtClip, with list1[11] on WholeTable and list1[0] on
    // HeaderRow.
    po.AddPlacement(BoneId.WholeTable, 1, list1[11]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[10]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[9]);
    po.AddPlacement(BoneId.FirstColumn, 1, list1[8]);
    po.AddPlacement(BoneId.SecondColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.SecondRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.FirstHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.SecondSubtotalRow, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
/// <summary>
/// Returns a new Group identical in structure to BuildHurtClip and BuildFallClip, with theme index
/// 6 and string keys from 714694 to 714738.
/// </summary>
internal static Group BuildLandClip(Workbook2 workbook) {
    CellStyle item1 = null, item2 = null, item3 = null, item4 = null, item5 = null, item6 = null, item7 = null, item8 = null, item9 = null, item10 = null, item11 = null, item12 = null;
    CellStyle[] list1 = new CellStyle[12];
    list1[0] = item1 = new CellStyle(workbook);
    item1.SetFillPattern(BorderStyle2.Solid);
    // The fill at theme 6 with -0.249977111117893 is shared by item1, item9 and item11.
    item1.SetEdgeValue(1, ValueKind.Theme, 6, -0.249977111117893);
    item1.SetEdgeValue(2, ValueKind.Theme, 6, -0.249977111117893);
    list1[1] = item2 = new CellStyle(workbook);
    item2.Properties().SetEnabled(true);
    item2.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[2] = item3 = new CellStyle(workbook);
    item3.Properties().SetEnabled(true);
    item3.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[3] = item4 = new CellStyle(workbook);
    item4.Properties().SetEnabled(true);
    item4.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[4] = item5 = new CellStyle(workbook);
    // item5 has no flag and sets slot 0 to theme 6 with 0.7999816888943144, the same value item12
    // uses for slot 0.
    item5.SetEdgeValue(0, ValueKind.Theme, 6, 0.7999816888943144);
    list1[5] = item6 = new CellStyle(workbook);
    item6.Properties().SetEnabled(true);
    item6.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    list1[6] = item7 = new CellStyle(workbook);
    item7.SetFillPattern(BorderStyle2.Solid);
    // item7 and item8 share the theme 6 fill at 0.3999755851924192.
    item7.SetEdgeValue(1, ValueKind.Theme, 6, 0.3999755851924192);
    item7.SetEdgeValue(2, ValueKind.Theme, 6, 0.3999755851924192);
    list1[7] = item8 = new CellStyle(workbook);
    item8.SetFillPattern(BorderStyle2.Solid);
    item8.SetEdgeValue(1, ValueKind.Theme, 6, 0.3999755851924192);
    item8.SetEdgeValue(2, ValueKind.Theme, 6, 0.3999755851924192);
    list1[8] = item9 = new CellStyle(workbook);
    item9.SetFillPattern(BorderStyle2.Solid);
    item9.SetEdgeValue(1, ValueKind.Theme, 6, -0.249977111117893);
    item9.SetEdgeValue(2, ValueKind.Theme, 6, -0.249977111117893);
    list1[9] = item10 = new CellStyle(workbook);
    item10.Properties().SetEnabled(true);
    item10.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
    item10.ApplyBorderEdgeValue(5, FeatureFlags.GetString(714694), ValueKind.Theme, 0, 0.0);
    list1[10] = item11 = new CellStyle(workbook);
    item11.SetFillPattern(BorderStyle2.Solid);
    item11.SetEdgeValue(1, ValueKind.Theme, 6, -0.249977111117893);
    item11.SetEdgeValue(2, ValueKind.Theme, 6, -0.249977111117893);
    // item11 pairs the darker theme 6 fill with a theme 0 border on edge 0.
    item11.ApplyBorderEdgeValue(0, FeatureFlags.GetString(714710), ValueKind.Theme, 0, 0.0);
    list1[11] = item12 = new CellStyle(workbook);
    item12.SetEdgeValue(0, ValueKind.Theme, 6, 0.7999816888943144);
    item12.SetFillPattern(BorderStyle2.Solid);
    item12.SetEdgeValue(1, ValueKind.Theme, 6, 0.0);
    item12.SetEdgeValue(2, ValueKind.Theme, 6, 0.0);
    // Edge 8 is again set only on the last style, with a theme 0 border.
    item12.ApplyBorderEdgeValue(8, FeatureFlags.GetString(714726), ValueKind.Theme, 0, 0.0);
    Group po = new Group(workbook.GetContext(), FeatureFlags.GetString(714738));
    // These are the same twelve placements as in BuildHurtClip and BuildFallClip, each passing 1
    // as the middle argument.
    po.AddPlacement(BoneId.WholeTable, 1, list1[11]);
    po.AddPlacement(BoneId.LastColumn, 1, list1[10]);
    po.AddPlacement(BoneId.PageFieldLabels, 1, list1[9]);
    po.AddPlacement(BoneId.FirstColumn, 1, list1[8]);
    po.AddPlacement(BoneId.SecondColumnStripe, 1, list1[7]);
    po.AddPlacement(BoneId.SecondRowStripe, 1, list1[6]);
    po.AddPlacement(BoneId.FirstHeaderCell, 1, list1[5]);
    po.AddPlacement(BoneId.FirstSubtotalRow, 1, list1[4]);
    po.AddPlacement(BoneId.SecondSubtotalRow, 1, list1[3]);
    po.AddPlacement(BoneId.FirstRowSubheading, 1, list1[2]);
    po.AddPlacement(BoneId.SecondRowSubheading, 1, list1[1]);
    po.AddPlacement(BoneId.HeaderRow, 1, list1[0]);
    return po;
}
}
}
