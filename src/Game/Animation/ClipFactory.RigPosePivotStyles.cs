/*
 * Builds five preset style groups for a workbook and returns each as a new Groups2.Group, with one
 * BuildRigPose method per preset. Each method fills a 13-slot array with new Formatting3.CellStyle
 * objects made for the workbook. It configures each style through ApplyBorderEdgeValue,
 * SetEdgeValue, SetFillPattern, SetFontProperty and Properties().SetBold, and then attaches slots
 * 12 down to 0 to thirteen jg.BoneId placements, all with 1 as the second argument. The five
 * methods share that layout. They differ in their atbh arguments and in the theme index and
 * numbers of slots 6 to 9 and 12: BuildRigPoseOne uses 0 with negative numbers, while Two to Five
 * use 4, 5, 6 and 7 with positive ones.
 */
namespace Game.Animation
{
    internal partial class ClipFactory
    {
        /// <summary>
        /// Builds the preset whose slots 6 to 9 and 12 use theme index 0 with negative numbers,
        /// from -0.0499893185216834 to -0.3499862666707358. Every other slot matches the other four
        /// presets apart from its atbh arguments. Each call creates thirteen new CellStyle objects
        /// and a new group, so two calls never return the same instances.
        /// </summary>
        internal static Groups2.Group BuildRigPoseOne(Runtime2.Workbook2 workbook)
        {
            // The variable is assigned null, so CellStyle is a reference type. A call made after
            // styles[n] = style therefore changes the object the array holds, which is why each
            // slot can be stored first and configured afterwards.
            Formatting3.CellStyle style = null;
            // Indices run from 0 to 12. Every slot is filled below before the first AddPlacement,
            // so no placement receives a null element.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // Slots 0 and 1 are built the same way, with border values on indices 5 and 0 at theme
            // index 1 with 0. They differ only in their atbh arguments: slot 0 ends up at TotalRow
            // and slot 1 at HeaderRow.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(723924), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(723936), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(723948), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(723960), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // Slots 2 to 6 each start with Properties().SetBold(true) and edge 0 at theme value 1.
            // Slots 2 and 4 end up identical, and so do slots 3 and 5, which use 0.499984740745262
            // in place of 0.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            // Slot 6 sets index 0 through SetEdgeValue and then calls ApplyBorderEdgeValue on
            // index 0 too, at theme 0 with -0.249977111117893. Both calls target the same index,
            // so swapping them could change which setting is left on the style.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(723972), ahc.ValueKind.Theme, 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            // Slot 7, placed at FirstSubtotalColumn, combines index 0 at theme 1 with 0, a solid
            // fill with indices 1 and 2 at -0.249977111117893, and border values on 3, 4 and 5 at
            // -0.3499862666707358, the most negative number in this preset.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.249977111117893);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(723984), ahc.ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(723996), ahc.ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724008), ahc.ValueKind.Theme, 0, -0.3499862666707358);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            // Slots 8 and 9 share their fill numbers (theme 0 with -0.1499984740745262 on indices
            // 1 and 2) and their border number (-0.249977111117893). Slot 8 puts its border values
            // on indices 3 and 4, and slot 9 puts them on 5 and 0. Unlike slots 7 and 12, neither
            // one calls SetEdgeValue on index 0.
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724020), ahc.ValueKind.Theme, 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724032), ahc.ValueKind.Theme, 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724044), ahc.ValueKind.Theme, 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724056), ahc.ValueKind.Theme, 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            // Slots 10 and 11 have the same shape in all five presets: index 0 at theme 0 with 0,
            // a solid fill with indices 1 and 2 at theme 1 with 0, and SetFontProperty on indices
            // 3, 4 and 8. Only their atbh arguments change, and they feed PageFieldLabels and
            // FirstHeaderCell.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            // SetFontProperty takes an index and an atbh result only, with no ValueKind, theme
            // index or number, unlike the edge setters on the lines around it.
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724068));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724080));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724092));
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724104));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724116));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724128));
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            // Slot 12 goes to WholeTable. In this preset its fill number (-0.0499893185216834) and
            // border number (-0.1499984740745262) are closer to zero than slot 8's
            // (-0.1499984740745262 and -0.249977111117893). Its border values land on indices 3, 4
            // and 8 rather than on 3 and 4 alone.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.0499893185216834);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.0499893185216834);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724140), ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724152), ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(724164), ahc.ValueKind.Theme, 0, -0.1499984740745262);
            // The group is created for workbook.GetOwner() and named by the atbh result. Each preset
            // passes a different argument here, so the five groups are named apart.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(724176));
            // Placements run from styles[12] down to styles[0], so slot index and placement order
            // are reversed. A slot that is renumbered needs its AddPlacement line changed with it.
            // Every placement passes 1 as the second argument.
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[12]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[11]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[10]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstSubtotalColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstSubtotalRow, 1, styles[6]);
            group.AddPlacement(jg.BoneId.SecondSubtotalRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            // TotalRow receives slot 0, the first style built, and the group returns with all
            // thirteen placements added.
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Uses the BuildRigPoseOne layout, but slots 6 to 9 and 12 use theme index 4 with the
        /// positive numbers 0.3999755851924192, 0.5999938962981048 and 0.7999816888943144 in place
        /// of the negative ones.
        /// </summary>
        internal static Groups2.Group BuildRigPoseTwo(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // These border values use theme index 1 with 0, exactly as in BuildRigPoseOne, so
            // slots 0 and 1 do not follow this preset's theme index.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724216), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724228), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724240), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724252), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // The bold slots 2 to 5 match BuildRigPoseOne line for line, because they use theme
            // index 1 rather than the preset's own index.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            // Slot 6's second call uses theme 4 with 0.5999938962981048, the same pair that slot 7
            // uses for its fill on indices 1 and 2.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724264), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.5999938962981048);
            // Slot 7's borders use 0.3999755851924192, and in this preset that number appears
            // nowhere else. The matching number in BuildRigPoseOne is -0.3499862666707358.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724276), ahc.ValueKind.Theme, 4, 0.3999755851924192);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724288), ahc.ValueKind.Theme, 4, 0.3999755851924192);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724300), ahc.ValueKind.Theme, 4, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Worked case: FirstColumn gets slot 8, a solid fill with indices 1 and 2 at theme 4
            // with 0.7999816888943144, plus border values on 3 and 4 at theme 4 with
            // 0.5999938962981048. Slot 9, placed at FirstRowStripe, uses the same numbers but puts
            // its borders on 5 and 0.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724312), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724324), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724336), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724348), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            // The font indices 3, 4 and 8 match BuildRigPoseOne, and the two presets differ here
            // only in their atbh arguments.
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724360));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724372));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724384));
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724396));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724408));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724420));
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Here slot 12 repeats slot 8's numbers (0.7999816888943144 for the fill and
            // 0.5999938962981048 for the borders). It adds index 0 at theme 1 and a third border
            // value on index 8.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724432), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724444), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(724456), ahc.ValueKind.Theme, 4, 0.5999938962981048);
            // The group takes the owner from workbook.GetOwner() and gets its own atbh argument,
            // separate from the ones given to the styles above.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(724468));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[12]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[11]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[10]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstSubtotalColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstSubtotalRow, 1, styles[6]);
            group.AddPlacement(jg.BoneId.SecondSubtotalRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Follows the BuildRigPoseOne layout with theme index 5 in slots 6 to 9 and 12. Its
        /// numbers are the same positive ones as in BuildRigPoseTwo, so those two presets differ
        /// only in that index and in their atbh arguments.
        /// </summary>
        internal static Groups2.Group BuildRigPoseThree(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724508), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724520), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724532), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724544), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            // Slot 6's second call on index 0 uses theme 5 with 0.5999938962981048, where
            // BuildRigPoseTwo uses theme 4 with the same number.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724556), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 7 gets a solid fill at theme 5 with 0.5999938962981048 on indices 1 and 2, then
            // border values on 3, 4 and 5 at 0.3999755851924192.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724568), ahc.ValueKind.Theme, 5, 0.3999755851924192);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724580), ahc.ValueKind.Theme, 5, 0.3999755851924192);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724592), ahc.ValueKind.Theme, 5, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slots 8 and 9 pair the fill number 0.7999816888943144 with the border number
            // 0.5999938962981048, all at theme 5. Slot 8 puts its borders on indices 3 and 4, and
            // slot 9 on 5 and 0.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724604), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724616), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724628), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724640), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            // Slots 10 and 11 keep theme indices 0 and 1 as in every preset, so changing this
            // preset's theme index leaves them untouched.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724652));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724664));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724676));
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724688));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724700));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724712));
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 12 uses theme 5 with 0.7999816888943144 on its fill and 0.5999938962981048 on
            // border indices 3, 4 and 8, on top of index 0 at theme 1.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724724), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724736), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(724748), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            // The thirteen placements map slots to jg.BoneId values exactly as in the other
            // presets. A line pointed at a different slot would give that part the look of another
            // slot.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(724760));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[12]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[11]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[10]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstSubtotalColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstSubtotalRow, 1, styles[6]);
            group.AddPlacement(jg.BoneId.SecondSubtotalRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Follows the BuildRigPoseOne layout with theme index 6 in slots 6 to 9 and 12, using the
        /// same positive numbers as BuildRigPoseTwo and BuildRigPoseThree.
        /// </summary>
        internal static Groups2.Group BuildRigPoseFour(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724800), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724812), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724824), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724836), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            // Slot 6 ends with index 0 at theme 6 with 0.5999938962981048, after the SetEdgeValue
            // call on the same index at theme 1 with 0.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724848), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 7 gets its fill at theme 6 with 0.5999938962981048 on indices 1 and 2. Its
            // three border values on 3, 4 and 5 follow at 0.3999755851924192.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724860), ahc.ValueKind.Theme, 6, 0.3999755851924192);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724872), ahc.ValueKind.Theme, 6, 0.3999755851924192);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724884), ahc.ValueKind.Theme, 6, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Worked case: FirstRowStripe gets slot 9, a solid fill at theme 6 with
            // 0.7999816888943144 on indices 1 and 2, and borders at theme 6 with
            // 0.5999938962981048 on 5 and 0. Slot 8, built here for FirstColumn, has the same
            // numbers but puts its borders on 3 and 4.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(724896), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(724908), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(724920), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(724932), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            // The three SetFontProperty calls repeat the index set 3, 4 and 8 that slot 11 uses
            // right after, each with its own atbh argument.
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724944));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724956));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(724968));
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(724980));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(724992));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(725004));
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 12 repeats slot 8's pair of numbers at theme 6 and adds border index 8, which
            // no other slot in this method gives to ApplyBorderEdgeValue.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(725016), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(725028), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(725040), ahc.ValueKind.Theme, 6, 0.5999938962981048);
            // The group is built only after all thirteen styles are configured, so each
            // AddPlacement below receives a finished style.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(725052));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[12]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[11]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[10]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstSubtotalColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstSubtotalRow, 1, styles[6]);
            group.AddPlacement(jg.BoneId.SecondSubtotalRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// The last preset follows the BuildRigPoseOne layout with theme index 7 in slots 6 to 9
        /// and 12. It uses the same positive numbers as Two to Four, so across those four presets
        /// only the theme index and the atbh arguments change.
        /// </summary>
        internal static Groups2.Group BuildRigPoseFive(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(725092), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(725104), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(725116), ahc.ValueKind.Theme, 1, 0);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(725128), ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            // Slot 6 ends with index 0 at theme 7 with 0.5999938962981048. The SetEdgeValue call
            // before it on the same index stays at theme 1 with 0, as in every preset.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(725140), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 7's fill on indices 1 and 2 uses theme 7 with 0.5999938962981048, and its
            // borders on 3, 4 and 5 use 0.3999755851924192.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(725152), ahc.ValueKind.Theme, 7, 0.3999755851924192);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(725164), ahc.ValueKind.Theme, 7, 0.3999755851924192);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(725176), ahc.ValueKind.Theme, 7, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 8 pairs fill indices 1 and 2 at theme 7 with 0.7999816888943144 with borders on
            // 3 and 4 at 0.5999938962981048. Slot 9 below repeats those numbers on border indices
            // 5 and 0.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(725188), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(725200), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(725212), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(725224), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            // Slots 10 and 11 use the same shape as in the other presets: index 0 at theme 0, a
            // solid fill at theme 1 on indices 1 and 2, and font indices 3, 4 and 8.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(725236));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(725248));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(725260));
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 1, 0);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 1, 0);
            style.SetFontProperty(3, Config2.FeatureFlags.atbh(725272));
            style.SetFontProperty(4, Config2.FeatureFlags.atbh(725284));
            style.SetFontProperty(8, Config2.FeatureFlags.atbh(725296));
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Slot 12 for WholeTable uses theme 7 with 0.7999816888943144 on indices 1 and 2 and
            // 0.5999938962981048 on border indices 3, 4 and 8.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(725308), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(725320), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(725332), ahc.ValueKind.Theme, 7, 0.5999938962981048);
            // The group name comes from atbh with this preset's own argument, and the owner comes
            // from workbook.GetOwner(), as in the four presets above.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(725344));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[12]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[11]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[10]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstSubtotalColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstSubtotalRow, 1, styles[6]);
            group.AddPlacement(jg.BoneId.SecondSubtotalRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            // TotalRow receives slot 0 last, completing the thirteen placements before the group
            // is returned.
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
    }
}
