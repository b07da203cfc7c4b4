/*
 * Builds six groups of cell styles, one per BuildLayerSet method, each from a workbook passed in
 * by the caller. Every method follows the same path. It creates each Formatting3.CellStyle against
 * the workbook, stores it in a local array slot and configures it through a reused local variable.
 * It then creates a Groups2.Group from workbook.GetOwner() and attaches each array slot to one
 * jg.BoneId with AddPlacement. The methods keep no state of their own, and each call returns a new
 * group holding new style objects. BuildLayerSetA to D differ only in the theme index of their
 * coloured settings and in their atbh literals, while E and F use eleven styles on a different set
 * of positions.
 */
namespace Game.Animation
{
    internal partial class ClipFactory
    {
        /// <summary>
        /// Returns a group of twelve styles, one per BoneId placement, with each styles[n]
        /// configured right after its slot is assigned and placed by index at the end. Coloured
        /// settings here use theme index 6, except the bold edge-0 values, which use theme index 1,
        /// and the edge-0 border of styles[1] and the edge-7 border of styles[10], which use theme
        /// index 0. BuildLayerSetB, C and D repeat this method line for line with indices 7, 8 and
        /// 9, so a change made here is not carried into them.
        /// </summary>
        internal static Groups2.Group BuildLayerSetA(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            // The variable starts as null, but every use follows an assignment from new, so no
            // setter runs on null. It is reassigned for each style, so each block of calls changes
            // only the style created just above it.
            Formatting3.CellStyle style = null;
            // Twelve slots, indices 0 to 11, are each filled exactly once below and each handed to
            // AddPlacement exactly once. Adding a style means enlarging this array, because
            // writing to index 12 would throw IndexOutOfRangeException.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
            style = new Formatting3.CellStyle(workbook);
            // The slot is filled before the setters run. CellStyle is a class, since the local can
            // start as null and the value is built with new. So the array holds the same object
            // that the later calls change, and the stored style ends up fully configured.
            styles[0] = style;
            // Wherever SetBold(true) is called in this file, SetEdgeValue(0, Theme, 1, 0d) follows it
            // directly. The two calls appear together as one unit in every style that has them.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // styles[1] is the fullest style in this set. It is bold with edge 0 on theme index 1,
            // has a solid fill pattern, sets edges 1 and 2 on theme index 6 with tint
            // 0.7999816888943144, and has an edge-0 border on theme index 0 with tint 0.
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // In every use in this file, SetFillPattern is followed by SetEdgeValue on edges 1 and
            // 2 with the same theme index and tint, so those two edges always change together.
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            // ApplyBorderEdgeValue takes an edge number and a value from atbh, then the same kind,
            // theme index and tint arguments that SetEdgeValue takes. Each atbh literal in the
            // file is used once, and the literals rise from call to call through all six methods.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717010), ahc.ValueKind.Theme, 0, 0d);
            // styles[2] and styles[3] receive the same single edge-5 border and differ only in
            // their atbh literal. They stay separate objects, so changing one slot leaves the
            // other placement untouched.
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717022), ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717034), ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            // styles[4] repeats the bold-only setup of styles[0] as its own instance.
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // styles[5] matches styles[1] up to the fill. It then replaces the theme-0 edge-0
            // border with edge-5 and edge-0 borders on theme index 6 with tint 0.5999938962981048.
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717046), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717058), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            // styles[6] and styles[7] both set borders on edges 3, 4, 5 and 0, in that order. They
            // differ only in tint, 0d here against 0.5999938962981048 in styles[7], and in their
            // atbh literals.
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717070), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717082), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717094), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717106), ahc.ValueKind.Theme, 6, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717118), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717130), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717142), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717154), ahc.ValueKind.Theme, 6, 0.5999938962981048d);
            // styles[8] carries just one border, on edge 4, with tint 0d.
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717166), ahc.ValueKind.Theme, 6, 0d);
            // styles[9] is the four-border set of styles[6] with bold added.
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717178), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717194), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717210), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717226), ahc.ValueKind.Theme, 6, 0d);
            // styles[10] equals styles[9] plus one more border on edge 7 using theme index 0. Edge
            // 7 appears only here and on styles[11], so these are the only two styles in this
            // method that touch it.
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717242), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717258), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717274), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717290), ahc.ValueKind.Theme, 6, 0d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(717306), ahc.ValueKind.Theme, 0, 0d);
            // styles[11] is the only style in this method that calls SetEdgeValue on edge 0
            // without SetBold. It uses theme index 6 and the negative tint -0.249977111117893,
            // whereas the bold styles use theme index 1 and tint 0.
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 6, -0.249977111117893d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(717318), ahc.ValueKind.Theme, 6, 0.7999816888943144d);

            // Every style above was constructed with the same workbook that supplies GetOwner() here,
            // so the group and all its styles come from one workbook.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(717330));
            // Placements run from styles[11] down to styles[0], one per BoneId, each with 1 as the
            // second argument. The mapping is fixed by index, so reordering or inserting array
            // slots without updating these lines attaches a style to the wrong position.
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[11]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.SecondColumnStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[1]);
            // PageFieldLabels receives styles[0], the first style built.
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds the same twelve-style group as BuildLayerSetA, using theme index 7 everywhere A
        /// uses 6. Theme indices 0 and 1, the tints, the edge numbers, the slot order and the
        /// BoneId mapping are unchanged; only the atbh literals differ.
        /// </summary>
        internal static Groups2.Group BuildLayerSetB(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // styles[0] is bold only and is placed on PageFieldLabels, as in BuildLayerSetA.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Theme index 7 here replaces the 6 in the matching line of BuildLayerSetA, and the
            // tint is unchanged.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            // This border keeps theme index 0, as in A, so it does not follow this set's own theme
            // index.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717368), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // styles[2] and styles[3] each get a single edge-5 border on theme index 7 and tint
            // 0.7999816888943144.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717380), ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717392), ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144d);
            // The edge-5 and edge-0 borders on styles[5] use tint 0.5999938962981048, which
            // differs from the tint of the fill edges just above.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717404), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717416), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // styles[6] sets four borders with tint 0d, in the edge order 3, 4, 5, 0.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717428), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717440), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717452), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717464), ahc.ValueKind.Theme, 7, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            // styles[7] repeats the four borders of styles[6] in the same edge order with the
            // non-zero tint.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717476), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717488), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717500), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717512), ahc.ValueKind.Theme, 7, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            // styles[8] has the single edge-4 border and is placed on SecondColumnStripe.
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717524), ahc.ValueKind.Theme, 7, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717536), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717552), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717568), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717584), ahc.ValueKind.Theme, 7, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717600), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717616), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717632), ahc.ValueKind.Theme, 7, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717648), ahc.ValueKind.Theme, 7, 0d);
            // As in every set from A to D, the edge-7 border of styles[10] uses theme index 0
            // rather than this set's index.
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(717664), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            // The edge-0 value of the whole-table style takes this set's theme index 7 with the
            // negative tint, unlike the bold edge-0 values, which stay on theme index 1.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 7, -0.249977111117893d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(717676), ahc.ValueKind.Theme, 7, 0.7999816888943144d);

            // Group creation and placement match BuildLayerSetA exactly, apart from the atbh
            // literal passed to the constructor.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(717688));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[11]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.SecondColumnStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[1]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[0]);
            return group;
        }

        /// <summary>
        /// This is a third copy of the layout in A, using theme index 8 wherever A uses 6; apart
        /// from that, only the atbh literals differ.
        /// </summary>
        internal static Groups2.Group BuildLayerSetC(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            Formatting3.CellStyle style = null;
            // Twelve slots use the same slot-to-position mapping as BuildLayerSetA and are filled
            // in the same order.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Theme index 8 appears wherever BuildLayerSetA uses 6, here on the fill edges of
            // styles[1].
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            // The edge-0 border of styles[1] stays on theme index 0 with tint 0, and this border
            // is identical in all four sets from A to D.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717726), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // styles[2] and styles[3] each take one edge-5 border on theme index 8, as two
            // separate instances.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717738), ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717750), ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.7999816888943144d);
            // styles[5] keeps the theme-8 fill and adds edge-5 and edge-0 borders at tint
            // 0.5999938962981048.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717762), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717774), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // styles[6] borders edges 3, 4, 5 and 0 at tint 0d, and styles[7] below repeats them
            // at tint 0.5999938962981048.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717786), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717798), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717810), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717822), ahc.ValueKind.Theme, 8, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717834), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717846), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717858), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717870), ahc.ValueKind.Theme, 8, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            // styles[8] is a single edge-4 border and is placed on SecondColumnStripe.
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717882), ahc.ValueKind.Theme, 8, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717894), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717910), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717926), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(717942), ahc.ValueKind.Theme, 8, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(717958), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(717974), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(717990), ahc.ValueKind.Theme, 8, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718006), ahc.ValueKind.Theme, 8, 0d);
            // In this method, only this border and the one on styles[11] touch edge 7.
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(718022), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            // SetEdgeValue on edge 0 uses theme index 8 and tint -0.249977111117893 here, the only
            // edge-0 value in this method that is not on theme index 1.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 8, -0.249977111117893d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(718034), ahc.ValueKind.Theme, 8, 0.7999816888943144d);

            // The constructor receives workbook.GetOwner() and this method's own atbh literal, and
            // the twelve placements that follow match BuildLayerSetA.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718046));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[11]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.SecondColumnStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[1]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[0]);
            return group;
        }

        /// <summary>
        /// This is the fourth copy of the layout in A, using theme index 9 wherever A uses 6, with
        /// its own atbh literals and the same slot-to-position mapping.
        /// </summary>
        internal static Groups2.Group BuildLayerSetD(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            Formatting3.CellStyle style = null;
            // As in sets A to C, the array is sized for exactly the twelve placements below.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // Theme index 9 is this set's value in the places where A uses 6.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            // This border keeps theme index 0 with tint 0, matching the other sets.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718084), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718096), ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718108), ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 9, 0.7999816888943144d);
            // The borders of styles[5] share theme index 9 but use tint 0.5999938962981048 instead
            // of the fill's 0.7999816888943144.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718120), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718132), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718144), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718156), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718168), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718180), ahc.ValueKind.Theme, 9, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            // styles[7] differs from styles[6] only in tint and atbh literals, which gives
            // FirstRowStripe and FirstColumn borders on the same edges.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718192), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718204), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718216), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718228), ahc.ValueKind.Theme, 9, 0.5999938962981048d);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718240), ahc.ValueKind.Theme, 9, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // styles[9] and styles[10] share bold plus four theme-9 borders; only styles[10] adds
            // the edge-7 border below.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718252), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718268), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718284), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718300), ahc.ValueKind.Theme, 9, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718316), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718332), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718348), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718364), ahc.ValueKind.Theme, 9, 0d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(718380), ahc.ValueKind.Theme, 0, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            // The whole-table style follows the pattern of sets A to C, using this set's theme
            // index 9.
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 9, -0.249977111117893d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(718392), ahc.ValueKind.Theme, 9, 0.7999816888943144d);

            // Placement order, the BoneId mapping and the second argument of 1 are the same as in
            // the other twelve-style sets.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718404));
            group.AddPlacement(jg.BoneId.WholeTable, 1, styles[11]);
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.SecondColumnStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[7]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.FirstRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.SecondRowSubheading, 1, styles[2]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[1]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds an eleven-style group on a different set of positions from A to D. WholeTable,
        /// SecondColumnStripe, FirstRowSubheading and SecondRowSubheading are not placed, while
        /// ThirdSubtotalColumn, HeaderRow and TotalRow are. Its coloured settings use only theme
        /// indices 0 and 1, and every fill uses theme index 0 with the tint -0.1499984740745262.
        /// </summary>
        internal static Groups2.Group BuildLayerSetE(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            Formatting3.CellStyle style = null;
            // Eleven slots run from 0 to 10. The slot-to-position mapping differs from A to D:
            // slot 7 is placed on FirstColumn here but on FirstRowStripe there, so slot numbers
            // cannot be copied between the two families.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[11];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // styles[0] and styles[1] are identical apart from their atbh literals. Each has a
            // solid fill with edges 1 and 2 at tint -0.1499984740745262, plus an edge-0 border at
            // tint -0.3499862666707358, all on theme index 0.
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718442), ahc.ValueKind.Theme, 0, -0.3499862666707358d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718454), ahc.ValueKind.Theme, 0, -0.3499862666707358d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // styles[2] and styles[4] are both bold-only instances, placed on PageFieldLabels and
            // FirstColumnSubheading.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            // styles[3] adds the same edge-0 border that styles[0] and styles[1] carry to the bold
            // setup.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718466), ahc.ValueKind.Theme, 0, -0.3499862666707358d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // These borders are the only ones in this method on theme index 1, and they use tint
            // 0.499984740745262.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718478), ahc.ValueKind.Theme, 1, 0.499984740745262d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718490), ahc.ValueKind.Theme, 1, 0.499984740745262d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // styles[6] and styles[8] are fill-only, with no border and no bold.
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            // styles[7] is the fill of styles[6] plus edge-3 and edge-4 borders at tint
            // -0.249977111117893, which differs from the fill's tint.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718502), ahc.ValueKind.Theme, 0, -0.249977111117893d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718514), ahc.ValueKind.Theme, 0, -0.249977111117893d);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // styles[9] and styles[10] both combine bold, the fill and one border at tint
            // -0.3499862666707358. styles[9] puts that border on edge 5, and styles[10] puts it on
            // edge 0.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718526), ahc.ValueKind.Theme, 0, -0.3499862666707358d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718538), ahc.ValueKind.Theme, 0, -0.3499862666707358d);

            // Placements again run from the highest slot down, and this group has no WholeTable
            // placement.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718550));
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[7]);
            // ThirdSubtotalColumn receives the fill-only styles[6]. FirstRowStripe, two lines up,
            // receives styles[8], which is built the same way as a separate instance.
            group.AddPlacement(jg.BoneId.ThirdSubtotalColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[2]);
            // HeaderRow and TotalRow take styles[1] and styles[0], the two identical
            // fill-and-border styles.
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Follows BuildLayerSetE slot for slot, with the same positions and the same bold, fill
        /// and border structure. It moves the fills of styles[0], [1], [9] and [10], and every
        /// border except those of styles[7], to theme index 4. The fills of styles[6], [7] and [8]
        /// and the edge-3 and edge-4 borders of styles[7] keep E's theme-0 values.
        /// </summary>
        internal static Groups2.Group BuildLayerSetF(Runtime2.Workbook2 workbook)
        {
            Groups2.Group group;
            Formatting3.CellStyle style = null;
            // Eleven slots use the same slot-to-position mapping as BuildLayerSetE.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[11];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            // The edge-0 border uses tint 0.3999755851924192 on theme index 4, the same pair used
            // by the borders on styles[1], styles[3], styles[9] and styles[10].
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718588), ahc.ValueKind.Theme, 4, 0.3999755851924192d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718600), ahc.ValueKind.Theme, 4, 0.3999755851924192d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // styles[3] carries the same theme-4 edge-0 border as styles[0], on top of the bold
            // setup.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718612), ahc.ValueKind.Theme, 4, 0.3999755851924192d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            // The matching styles[5] in E uses theme index 1 with tint 0.499984740745262, whereas
            // these two borders use theme index 4 with tint 0d.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718624), ahc.ValueKind.Theme, 4, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718636), ahc.ValueKind.Theme, 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // styles[6] to styles[8] copy E's theme-0 settings exactly, so they do not take this
            // set's theme index 4.
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            // These edge-3 and edge-4 borders stay on theme index 0 with tint -0.249977111117893,
            // the only borders in this method not on theme index 4.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718648), ahc.ValueKind.Theme, 0, -0.249977111117893d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718660), ahc.ValueKind.Theme, 0, -0.249977111117893d);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 0, -0.1499984740745262d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            // styles[9] and styles[10] pair bold with the theme-4 fill of styles[0]; the border
            // goes on edge 5 here and on edge 0 below.
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718672), ahc.ValueKind.Theme, 4, 0.3999755851924192d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0d);
            style.SetFillPattern(bty.BorderStyle2.Solid);
            style.SetEdgeValue(1, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.SetEdgeValue(2, ahc.ValueKind.Theme, 4, 0.7999816888943144d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718684), ahc.ValueKind.Theme, 4, 0.3999755851924192d);

            // Group creation and placements match BuildLayerSetE line for line; only the atbh
            // literal for the constructor differs.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718696));
            group.AddPlacement(jg.BoneId.FirstHeaderCell, 1, styles[10]);
            group.AddPlacement(jg.BoneId.GrandTotalRow, 1, styles[9]);
            group.AddPlacement(jg.BoneId.FirstRowStripe, 1, styles[8]);
            group.AddPlacement(jg.BoneId.FirstColumn, 1, styles[7]);
            group.AddPlacement(jg.BoneId.ThirdSubtotalColumn, 1, styles[6]);
            group.AddPlacement(jg.BoneId.BlankRow, 1, styles[5]);
            group.AddPlacement(jg.BoneId.FirstColumnSubheading, 1, styles[4]);
            group.AddPlacement(jg.BoneId.ThirdRowSubheading, 1, styles[3]);
            group.AddPlacement(jg.BoneId.PageFieldLabels, 1, styles[2]);
            // HeaderRow and TotalRow get styles[1] and styles[0], the two theme-4 fill-and-border
            // styles.
            group.AddPlacement(jg.BoneId.HeaderRow, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TotalRow, 1, styles[0]);
            return group;
        }
    }
}
