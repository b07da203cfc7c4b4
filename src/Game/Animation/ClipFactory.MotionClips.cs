/*
 * Builds six preset Groups2.Group objects, one per static method, from formatting styles made on
 * each call. Each method fills a local array with new Formatting3.CellStyle instances constructed
 * against the given workbook. It sets them up with ApplyBorderEdgeValue, SetEdgeValue,
 * SetFillPattern and Properties().SetBold, then creates a group from workbook.GetOwner() and an
 * atbh value. It then maps jg.BoneId values to array entries with AddPlacement, passing 1 as the
 * middle argument every time. The methods keep no fields and share nothing but the workbook
 * argument. CreateShiftClip, CreateTurnClip, CreateSwayClip and CreatePressClip follow one
 * template that differs in a single integer argument.
 */
namespace Game.Animation
{
    internal partial class ClipFactory
    {
        /// <summary>
        /// Builds the two-style preset of black borders. Every call creates fresh CellStyle
        /// objects, so two calls never share style instances. workbook must not be null, because
        /// workbook.GetOwner() dereferences it; a null argument fails with a NullReferenceException at
        /// that call if not earlier.
        /// </summary>
        internal static Groups2.Group CreateBaseClip(Runtime2.Workbook2 workbook)
        {
            // The local style is pointed at each new instance in turn, while the array keeps every
            // instance so that the AddPlacement calls at the end can pick them by index; the same
            // pattern is used in all six methods.
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            Groups2.Group group;
            // Only two slots are needed. Index 0 takes the style with sides 3, 4, 5 and 0, and
            // index 1 takes those sides plus side 7; no other index is read below.
            styles = new Formatting3.CellStyle[2];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // Both styles in this method pass (ahc.ValueKind)2 with Color.Black.ToArgb() as the
            // fourth argument and 0d as the fifth. Every other ApplyBorderEdgeValue call in the
            // file passes (ahc.ValueKind)4 with a small integer and a fraction instead. Each call
            // here also uses its own atbh argument, and no atbh argument appears twice anywhere in
            // the file.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711426), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711438), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711450), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711462), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            // Reassigning style only redirects later calls to the new instance; styles[0] still
            // holds the first one, so the calls that follow configure styles[1] only.
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711474), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711486), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711498), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711510), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            // Side 7 is the only difference between the two styles, so a BoneId placed with
            // styles[1] gets one more border than a BoneId placed with styles[0].
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(711522), (ahc.ValueKind)2, System.Drawing.Color.Black.ToArgb(), 0d);
            // The group is constructed from workbook.GetOwner() rather than from workbook itself,
            // while every CellStyle above was constructed with workbook directly; this split holds
            // in all six methods.
            group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(711534));
            // Seventeen placements follow. Only BoneIds 1 and 2 receive styles[1]. The other
            // fifteen (0, 8, 9, 11, 15 to 17, 19 to 24, 28 and 29) all receive the single
            // styles[0] instance, so one style object is handed to fifteen AddPlacement calls.
            group.AddPlacement((jg.BoneId)0, 1, styles[0]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[1]);
            group.AddPlacement((jg.BoneId)8, 1, styles[0]);
            group.AddPlacement((jg.BoneId)9, 1, styles[0]);
            group.AddPlacement((jg.BoneId)11, 1, styles[0]);
            group.AddPlacement((jg.BoneId)15, 1, styles[0]);
            group.AddPlacement((jg.BoneId)16, 1, styles[0]);
            group.AddPlacement((jg.BoneId)17, 1, styles[0]);
            group.AddPlacement((jg.BoneId)19, 1, styles[0]);
            group.AddPlacement((jg.BoneId)20, 1, styles[0]);
            group.AddPlacement((jg.BoneId)21, 1, styles[0]);
            group.AddPlacement((jg.BoneId)22, 1, styles[0]);
            group.AddPlacement((jg.BoneId)23, 1, styles[0]);
            group.AddPlacement((jg.BoneId)24, 1, styles[0]);
            group.AddPlacement((jg.BoneId)28, 1, styles[0]);
            group.AddPlacement((jg.BoneId)29, 1, styles[0]);
            // The group is returned with all placements already added; this class stores no
            // reference to it or to the styles.
            return group;
        }
        /// <summary>
        /// Returns a group of ten styles, each placed on exactly one BoneId, so no style instance
        /// is reused as in CreateBaseClip. Its BoneIds are those of the four template methods below
        /// minus 3, 23 and 24.
        /// </summary>
        internal static Groups2.Group CreateTiltClip(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            // Indices 0 to 9 are all filled below and each is read by one AddPlacement call.
            // Adding an eleventh style needs a longer array, or its assignment throws
            // IndexOutOfRangeException.
            styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // Edge index 0 is always given 0d as its last argument. Whenever edge indices 1 and 2
            // are set, SetFillPattern((bty.BorderStyle2)1) comes first, and the two SetEdgeValue
            // calls carry identical arguments. This holds in every method of the file.
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.499984740745262D);
            // The side-7 border reuses the third and fourth values of the edge 1 and 2 settings
            // just above, 1 and 0.499984740745262.
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(711546), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            // styles[0] and styles[1] are built alike except that only styles[1] calls SetBold(true).
            // Of the ten styles, SetBold(true) is set on 1, 2, 3, 4, 7 and 8 only. styles[7] repeats
            // styles[1] without the side-7 border, and styles[8] is styles[7] plus borders on
            // sides 0 and 7.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.499984740745262D);
            // This border repeats the one on styles[0] with a different atbh argument, so the two
            // styles still differ only by bold.
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(711558), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            // styles[2] is the smallest bold style: bold plus edge 0 with third argument 1, and no
            // fill or border. The same two calls open styles[3] and styles[4], which then add a
            // fill, borders, or a single side-0 border.
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 0, -0.1499984740745262D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 0, -0.1499984740745262D);
            // styles[3] combines a fill at -0.1499984740745262 with borders on sides 5 and 0 at
            // -0.3499862666707358. styles[6] below reuses that border fraction as a fill, without
            // SetBold(true).
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711570), (ahc.ValueKind)4, 0, -0.3499862666707358D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711582), (ahc.ValueKind)4, 0, -0.3499862666707358D);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            // styles[4] is styles[2] plus the side-0 border of styles[3], without that style's
            // fill or side-5 border; it is the style placed on BoneId 19.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711594), (ahc.ValueKind)4, 0, -0.3499862666707358D);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            // styles[5] has borders only, on sides 3 and 4, using the -0.1499984740745262 fraction
            // that styles[3] uses for its fill; it is neither bold nor filled and goes to BoneId
            // 4.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711606), (ahc.ValueKind)4, 0, -0.1499984740745262D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711618), (ahc.ValueKind)4, 0, -0.1499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 0, -0.3499862666707358D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 0, -0.3499862666707358D);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.499984740745262D);
            // Here side 0 gets 0 and 0d, unlike the other side-0 borders in this method, which
            // pass -0.3499862666707358. Side 7 then matches styles[0] and styles[1] in everything
            // but the atbh argument.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711630), (ahc.ValueKind)4, 0, 0d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(711642), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // styles[9] goes to BoneId 0. It is the only style here with a fill fraction of
            // -0.249977111117893, and it is not bold. Its side-7 border takes -0.1499984740745262,
            // where styles[0], styles[1] and styles[8] pass 0.499984740745262.
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 0, -0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 0, -0.249977111117893D);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(711654), (ahc.ValueKind)4, 0, -0.1499984740745262D);
            // The group is built as in CreateBaseClip, from the owner and a fresh atbh argument.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(711666));
            // Placements run from the highest style index down: BoneId 0 gets styles[9], 9 gets
            // [8], 29 gets [7], 6 gets [6], 4 gets [5], 19 gets [4], 25 gets [3], 26 gets [2], 1
            // gets [1] and 2 gets [0].
            group.AddPlacement((jg.BoneId)0, 1, styles[9]);
            group.AddPlacement((jg.BoneId)9, 1, styles[8]);
            group.AddPlacement((jg.BoneId)29, 1, styles[7]);
            group.AddPlacement((jg.BoneId)6, 1, styles[6]);
            group.AddPlacement((jg.BoneId)4, 1, styles[5]);
            group.AddPlacement((jg.BoneId)19, 1, styles[4]);
            group.AddPlacement((jg.BoneId)25, 1, styles[3]);
            group.AddPlacement((jg.BoneId)26, 1, styles[2]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Returns a group of thirteen styles, one per BoneId. CreateTurnClip, CreateSwayClip and
        /// CreatePressClip repeat every call here with the same sides, edge indices and fractions,
        /// changing only the integer 5 to 6, 7 or 8 and using their own atbh arguments. The
        /// integers 0 and 1, with fractions 0.499984740745262 or 0.249977111117893, are the same in
        /// all four.
        /// </summary>
        internal static Groups2.Group CreateShiftClip(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            // All thirteen slots are filled in order and all are placed below. Several pairs are
            // set up identically but stay separate, since each slot gets its own new CellStyle.
            styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // styles[0] and styles[1] have borders only and differ in one side: styles[0] covers
            // sides 4, 5 and 0, styles[1] covers 3, 5 and 0, all with 1 and 0.499984740745262.
            // They go to BoneIds 2 and 1.
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711700), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711716), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711732), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711748), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711764), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711780), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            // styles[2] is bold with edge 0 only, built exactly as in CreateTiltClip, and goes to
            // BoneId 26 there and here.
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            // styles[3] uses the method's varying integer, 5 here, both for its fill at
            // 0.5999938962981048 and for its side-0 border at 0.7999816888943144. styles[6]
            // repeats it without the border.
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711796), (ahc.ValueKind)4, 5, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            // styles[4] and styles[5] are identical single side-5 borders at 5 and
            // 0.7999816888943144, differing only in the atbh argument; they go to BoneIds 24 and
            // 23.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711812), (ahc.ValueKind)4, 5, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711828), (ahc.ValueKind)4, 5, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            // styles[7] and styles[8] are another identical pair, with borders on sides 3 and 4 at
            // 5 and 0.3999755851924192; they go to BoneIds 4 and 3.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711844), (ahc.ValueKind)4, 5, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711856), (ahc.ValueKind)4, 5, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711868), (ahc.ValueKind)4, 5, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711880), (ahc.ValueKind)4, 5, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // styles[9] borders sides 5 and 0 at 0.5999938962981048, the fill fraction of
            // styles[3] and styles[6]. The other side-5 and side-0 borders using integer 5 pass
            // 0.7999816888943144.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711892), (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711904), (ahc.ValueKind)4, 5, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            // styles[10] and styles[11] are identical bold styles with edge 0 at 0, fill pattern
            // 1, and edges 1 and 2 at 1 and 0.249977111117893. They do not use the varying integer
            // and go to BoneIds 29 and 9.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            // styles[12] goes to BoneId 0, is not bold, and is the only style here with four
            // borders. Its fill uses integer 5 at 0.7999816888943144, while its borders on sides
            // 3, 4, 5 and 0 take 1 and 0.499984740745262, the values of styles[0] and styles[1].
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 5, 0.7999816888943144D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 5, 0.7999816888943144D);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(711916), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(711932), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(711948), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(711964), (ahc.ValueKind)4, 1, 0.499984740745262D);
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(711980));
            // BoneId 0 gets styles[12], 9 gets [11], 29 gets [10], 6 gets [9], 3 gets [8], 4 gets
            // [7], 19 gets [6], 23 gets [5], 24 gets [4], 25 gets [3], 26 gets [2], 1 gets [1] and
            // 2 gets [0]. The next three methods use exactly this mapping, so a change made here
            // alone makes this group differ from theirs.
            group.AddPlacement((jg.BoneId)0, 1, styles[12]);
            group.AddPlacement((jg.BoneId)9, 1, styles[11]);
            group.AddPlacement((jg.BoneId)29, 1, styles[10]);
            group.AddPlacement((jg.BoneId)6, 1, styles[9]);
            group.AddPlacement((jg.BoneId)3, 1, styles[8]);
            group.AddPlacement((jg.BoneId)4, 1, styles[7]);
            group.AddPlacement((jg.BoneId)19, 1, styles[6]);
            group.AddPlacement((jg.BoneId)23, 1, styles[5]);
            group.AddPlacement((jg.BoneId)24, 1, styles[4]);
            group.AddPlacement((jg.BoneId)25, 1, styles[3]);
            group.AddPlacement((jg.BoneId)26, 1, styles[2]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Matches CreateShiftClip call for call, passing 6 wherever that method passes 5, and uses
        /// atbh arguments from 712016 to 712296.
        /// </summary>
        internal static Groups2.Group CreateTurnClip(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712016), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712032), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712048), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712064), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712080), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712096), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // Here the varying integer is 6. It appears in the fills of styles[3], styles[6] and
            // styles[12] and in the borders of styles[3], [4], [5], [7], [8] and [9].
            style.SetEdgeValue(1, (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712112), (ahc.ValueKind)4, 6, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712128), (ahc.ValueKind)4, 6, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712144), (ahc.ValueKind)4, 6, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712160), (ahc.ValueKind)4, 6, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712172), (ahc.ValueKind)4, 6, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712184), (ahc.ValueKind)4, 6, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712196), (ahc.ValueKind)4, 6, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712208), (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712220), (ahc.ValueKind)4, 6, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            // styles[10] and styles[11] are the same here as in every template method, because
            // they use only 0 and 1 and never the varying integer.
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // Only the fill of styles[12] takes 6; its four borders keep 1 and 0.499984740745262,
            // as in the other template methods.
            style.SetEdgeValue(1, (ahc.ValueKind)4, 6, 0.7999816888943144D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 6, 0.7999816888943144D);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712232), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712248), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712264), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712280), (ahc.ValueKind)4, 1, 0.499984740745262D);
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(712296));
            // Same BoneId-to-style mapping as CreateShiftClip, so BoneId 0 again gets the
            // four-border style and BoneIds 1 and 2 the border-only pair.
            group.AddPlacement((jg.BoneId)0, 1, styles[12]);
            group.AddPlacement((jg.BoneId)9, 1, styles[11]);
            group.AddPlacement((jg.BoneId)29, 1, styles[10]);
            group.AddPlacement((jg.BoneId)6, 1, styles[9]);
            group.AddPlacement((jg.BoneId)3, 1, styles[8]);
            group.AddPlacement((jg.BoneId)4, 1, styles[7]);
            group.AddPlacement((jg.BoneId)19, 1, styles[6]);
            group.AddPlacement((jg.BoneId)23, 1, styles[5]);
            group.AddPlacement((jg.BoneId)24, 1, styles[4]);
            group.AddPlacement((jg.BoneId)25, 1, styles[3]);
            group.AddPlacement((jg.BoneId)26, 1, styles[2]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Matches CreateShiftClip call for call, passing 7 in place of 5, and uses atbh arguments
        /// from 712332 to 712612.
        /// </summary>
        internal static Groups2.Group CreateSwayClip(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712332), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712348), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712364), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712380), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712396), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712412), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // The varying integer here is 7, used by the fill of this style and of styles[6] and
            // styles[12], and by the side-0 border added next.
            style.SetEdgeValue(1, (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712428), (ahc.ValueKind)4, 7, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712444), (ahc.ValueKind)4, 7, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712460), (ahc.ValueKind)4, 7, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712476), (ahc.ValueKind)4, 7, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712488), (ahc.ValueKind)4, 7, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712500), (ahc.ValueKind)4, 7, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712512), (ahc.ValueKind)4, 7, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // As in the other template methods, styles[9] uses the varying integer at
            // 0.5999938962981048 for both of its borders, not the 0.7999816888943144 of the side-5
            // borders above.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712524), (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712536), (ahc.ValueKind)4, 7, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // The fill of styles[12] takes 7 at 0.7999816888943144, while its borders stay at 1
            // and 0.499984740745262.
            style.SetEdgeValue(1, (ahc.ValueKind)4, 7, 0.7999816888943144D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 7, 0.7999816888943144D);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712548), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712564), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712580), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712596), (ahc.ValueKind)4, 1, 0.499984740745262D);
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(712612));
            // Placements repeat the thirteen-entry mapping of CreateShiftClip, from styles[12] on
            // BoneId 0 down to styles[0] on BoneId 2.
            group.AddPlacement((jg.BoneId)0, 1, styles[12]);
            group.AddPlacement((jg.BoneId)9, 1, styles[11]);
            group.AddPlacement((jg.BoneId)29, 1, styles[10]);
            group.AddPlacement((jg.BoneId)6, 1, styles[9]);
            group.AddPlacement((jg.BoneId)3, 1, styles[8]);
            group.AddPlacement((jg.BoneId)4, 1, styles[7]);
            group.AddPlacement((jg.BoneId)19, 1, styles[6]);
            group.AddPlacement((jg.BoneId)23, 1, styles[5]);
            group.AddPlacement((jg.BoneId)24, 1, styles[4]);
            group.AddPlacement((jg.BoneId)25, 1, styles[3]);
            group.AddPlacement((jg.BoneId)26, 1, styles[2]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Matches CreateShiftClip call for call, passing 8 in place of 5, and uses atbh arguments
        /// from 712648 to 712928, the last atbh arguments in the file.
        /// </summary>
        internal static Groups2.Group CreatePressClip(Runtime2.Workbook2 workbook)
        {
            Formatting3.CellStyle style;
            Formatting3.CellStyle[] styles;
            styles = new Formatting3.CellStyle[13];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712648), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712664), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712680), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712696), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712712), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712728), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // The varying integer here is 8, with the same fractions as the other template
            // methods: 0.5999938962981048 for this fill and 0.7999816888943144 for the side-0
            // border.
            style.SetEdgeValue(1, (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712744), (ahc.ValueKind)4, 8, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712760), (ahc.ValueKind)4, 8, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712776), (ahc.ValueKind)4, 8, 0.7999816888943144D);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
            // styles[7] and styles[8] again form an identical pair with sides 3 and 4 at 8 and
            // 0.3999755851924192, placed on BoneIds 4 and 3.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712792), (ahc.ValueKind)4, 8, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712804), (ahc.ValueKind)4, 8, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712816), (ahc.ValueKind)4, 8, 0.3999755851924192D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712828), (ahc.ValueKind)4, 8, 0.3999755851924192D);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712840), (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712852), (ahc.ValueKind)4, 8, 0.5999938962981048D);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[11] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, (ahc.ValueKind)4, 0, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            style.SetEdgeValue(1, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 1, 0.249977111117893D);
            style = new Formatting3.CellStyle(workbook);
            styles[12] = style;
            style.SetEdgeValue(0, (ahc.ValueKind)4, 1, 0d);
            style.SetFillPattern((bty.BorderStyle2)1);
            // The fill of styles[12] takes 8, while its four borders keep 1 and 0.499984740745262.
            style.SetEdgeValue(1, (ahc.ValueKind)4, 8, 0.7999816888943144D);
            style.SetEdgeValue(2, (ahc.ValueKind)4, 8, 0.7999816888943144D);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(712864), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(712880), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(712896), (ahc.ValueKind)4, 1, 0.499984740745262D);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(712912), (ahc.ValueKind)4, 1, 0.499984740745262D);
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(712928));
            // Placements are the same as in the other three template methods, so each of the
            // thirteen styles reaches exactly one BoneId.
            group.AddPlacement((jg.BoneId)0, 1, styles[12]);
            group.AddPlacement((jg.BoneId)9, 1, styles[11]);
            group.AddPlacement((jg.BoneId)29, 1, styles[10]);
            group.AddPlacement((jg.BoneId)6, 1, styles[9]);
            group.AddPlacement((jg.BoneId)3, 1, styles[8]);
            group.AddPlacement((jg.BoneId)4, 1, styles[7]);
            group.AddPlacement((jg.BoneId)19, 1, styles[6]);
            group.AddPlacement((jg.BoneId)23, 1, styles[5]);
            group.AddPlacement((jg.BoneId)24, 1, styles[4]);
            group.AddPlacement((jg.BoneId)25, 1, styles[3]);
            group.AddPlacement((jg.BoneId)26, 1, styles[2]);
            group.AddPlacement((jg.BoneId)1, 1, styles[1]);
            group.AddPlacement((jg.BoneId)2, 1, styles[0]);
            return group;
        }
    }
}
