/*
 * Builds named groups of cell styles, one method per group. Each method creates ten or eleven
 * Formatting3.CellStyle objects tied to the given workbook and sets their edge values, fill
 * patterns and border edges. It then builds a new Groups2.Group on the workbook's style table and
 * attaches every style to one jg.BoneId placement. BuildLowerLayout, BuildUpperLayout,
 * BuildSideLayout, BuildFrontLayout, BuildRearLayout and BuildTopLayout share one shape and differ
 * only in the theme integer they pass (4 to 9) and in their FeatureFlags keys. BuildBaseLayout and
 * BuildCompositeLayout each have their own layout. No state is kept between calls, and each call
 * returns a newly constructed group.
 */
namespace Game.Animation
{
    partial class ClipFactory
    {
        /// <summary>
        /// The ten styles are filled in index order 0 to 9 and then placed in reverse, so styles[9]
        /// lands on jg.BoneId.Whole and styles[0] on HoveredUnselectedNoData. Most theme arguments
        /// here are 1 or 0 rather than one per-method integer. Seven styles (indexes 0 to 3 and 6
        /// to 8) call Properties().SetEnabled(true) before their edge value. Styles 4, 5 and 9 do
        /// not.
        /// </summary>
        internal static Groups2.Group BuildBaseLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            // The length must be the highest index written below plus one. Index 9 is the last
            // slot filled, and every slot is set before any AddPlacement call reads it, so no null
            // element reaches the group.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            // Each new rebinds the local style, so every call up to the next new configures the
            // style just stored in the array. Moving a call across a new line moves it onto a
            // different style.
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            style.Properties().SetEnabled (true);
            // Styles 0, 1, 2 and 6 get only this enable-plus-edge pair: edge 0 with theme argument
            // 1 and value 0.0. They are therefore set up identically and differ only in where they
            // are placed.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            // Style 3 adds border edges 3 and 4, both with theme argument 0 and value
            // -0.3499862666707358. These are the only border calls in the file that pass theme 0.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(719704), ahc.ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(719716), ahc.ValueKind.Theme, 0, -0.3499862666707358);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // Styles 4 and 5 switch to a solid fill pattern and set edges 1 and 2 instead of edge
            // 0, both with theme argument 0 and value -0.1499984740745262. Neither calls
            // Properties().SetEnabled.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 0, -0.1499984740745262);
            // Of the two fill styles, only style 5 gets borders: edges 5 and 0 with theme 1 and
            // value 0.499984740745262. Style 4 stays a plain fill, so these two lines are the
            // whole difference between them.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719728), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719740), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            // Style 7 takes border edge 5 alone, on top of the same enabled edge-0 setup as styles
            // 0 to 2. It uses theme 1 and 0.499984740745262 like the other borders in this method
            // except style 3's.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719752), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            // Style 8 mirrors style 7 but on border edge 0. In the placements below, style 8 goes
            // to Header and style 7 to SelectedWithData.
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719764), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            // Style 9 sets edge 0 like the others but without enabling Properties first. It then
            // applies five border edges (3, 4, 5, 0 and 8), all with theme 1 and
            // 0.499984740745262. This is the style placed on jg.BoneId.Whole.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(719776), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(719788), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719800), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719812), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(719824), ahc.ValueKind.Theme, 1, 0.499984740745262);
            // The group is built on the workbook's style table and named through a FeatureFlags
            // key that no other call in the file uses. Within this method the keys rise by 12 per
            // call, from 719704 up to this one, 719836, for twelve keys in all.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(719836));
            // Placements run from styles[9] down to styles[0]: Whole 9, Header 8, SelectedWithData
            // 7, SelectedNoData 6, UnselectedWithData 5, UnselectedNoData 4, then the four Hovered
            // ids take 3 down to 0. Every call passes 1 as its second argument.
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            // The caller receives the group with all ten placements added. The method keeps no
            // reference to the group or to its styles.
            return group;
        }
        /// <summary>
        /// This is the first of six same-shaped builders. Wherever the shape varies, it passes
        /// theme argument 4. Upper, Side, Front, Rear and Top pass 5, 6, 7, 8 and 9 in the same
        /// places. Unlike BuildBaseLayout, none of the ten styles here calls
        /// Properties().SetEnabled.
        /// </summary>
        internal static Groups2.Group BuildLowerLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Styles 0 to 3 and 6 get only this edge-0 call, with theme 4 and value
            // -0.249977111117893. Styles 7 to 9 start the same way and then add borders. Only the
            // two fill styles, 4 and 5, skip edge 0.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // Styles 4 and 5 use a solid fill and set edges 1 and 2 with theme 4 and value
            // 0.7999816888943144. Style 5 then adds borders and style 4 does not.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 4, 0.7999816888943144);
            // Style 5's two borders keep theme argument 1 and 0.499984740745262 in all six
            // same-shaped methods. Changing the per-method theme integer therefore never reaches
            // these two calls.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719874), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719886), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            // From here the border calls use theme 4 with value 0.0. Style 7 gets edge 5, style 8
            // gets edge 0, and style 9 gets all five edges: 3, 4, 5, 0 and 8.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719898), ahc.ValueKind.Theme, 4, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719910), ahc.ValueKind.Theme, 4, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            // Worked case for styles[9]: one edge-0 call and five border calls, and all six pass 4
            // as the theme argument. This style ends up on jg.BoneId.Whole.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 4, -0.249977111117893);
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(719922), ahc.ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(719934), ahc.ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(719946), ahc.ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(719958), ahc.ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(719970), ahc.ValueKind.Theme, 4, 0.0);
            // Key 719982 closes this method's run of ten keys, which starts at 719874 with style
            // 5's first border and rises by 12 per call.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(719982));
            // The placement table matches BuildBaseLayout index for index. The same array slot
            // maps to the same jg.BoneId in all seven ten-style methods.
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Same shape as BuildLowerLayout, with theme argument 5 in place of 4. For example,
        /// styles[0] here gets edge 0 with theme 5 and -0.249977111117893, and styles[9] gets five
        /// borders at theme 5 and 0.0. Each of the six methods writes its own calls, so editing one
        /// leaves the others unchanged.
        /// </summary>
        internal static Groups2.Group BuildUpperLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // This edge-0 setup is shared by styles 0 to 3 and 6 to 9, here at theme 5. Only
            // styles 4 and 5 leave edge 0 unset.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // The two fill styles set edges 1 and 2 at theme 5 and 0.7999816888943144 after
            // choosing the solid pattern.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            // Keys 720020 and 720032 are this method's first two. It uses ten keys in all, ending
            // with the group name at 720128.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720020), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720032), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            // Style 7's single border (edge 5) and style 8's single border (edge 0) use theme 5
            // and 0.0. Style 5's borders just above stay at theme 1.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720044), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720056), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, -0.249977111117893);
            // Style 9's five borders all pass theme 5 and 0.0, on the same edges as in every
            // ten-style method: 3, 4, 5, 0 and 8.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720068), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720080), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720092), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720104), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720116), ahc.ValueKind.Theme, 5, 0.0);
            // Named by key 720128, the group then receives the same ten placements as every other
            // ten-style method here.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720128));
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Same ten-style shape, with theme argument 6 throughout except in style 5's borders,
        /// which keep theme 1. Its FeatureFlags keys run from 720166 to 720274.
        /// </summary>
        internal static Groups2.Group BuildSideLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Styles 0 to 3 and 6 consist of this single call, edge 0 at theme 6 and
            // -0.249977111117893, so all five are configured alike.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // The fill pair sets edges 1 and 2 at theme 6 and 0.7999816888943144. Only style 5
            // goes on to add borders.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
            // These borders pass theme 1, not 6, and value 0.499984740745262, matching the same
            // calls in the other five same-shaped builders.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720166), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720178), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            // Style 7 (edge 5) and style 8 (edge 0) each take one border at theme 6 and 0.0.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720190), ahc.ValueKind.Theme, 6, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720202), ahc.ValueKind.Theme, 6, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 6, -0.249977111117893);
            // Style 9 takes all five border edges at theme 6 and 0.0. It is placed on Whole.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720214), ahc.ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720226), ahc.ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720238), ahc.ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720250), ahc.ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720262), ahc.ValueKind.Theme, 6, 0.0);
            // Key 720274 names the group and is the tenth key this method uses.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720274));
            // Placement order and index mapping are the same as in BuildBaseLayout: Whole takes
            // styles[9], and HoveredUnselectedNoData takes styles[0].
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Same ten-style shape with theme argument 7. Its keys run from 720312 to 720420, and
        /// style 5's borders keep theme 1.
        /// </summary>
        internal static Groups2.Group BuildFrontLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Edge-0 setup at theme 7 and -0.249977111117893. It is the whole configuration of
            // styles 0 to 3 and 6.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // Solid fill with edges 1 and 2 at theme 7 and 0.7999816888943144, shared by styles 4
            // and 5.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
            // Style 5's borders on edges 5 and 0 use theme 1 and 0.499984740745262, as in the
            // other same-shaped methods.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720312), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720324), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            // Style 7 takes border edge 5 and style 8 takes border edge 0, both at theme 7 and
            // 0.0.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720336), ahc.ValueKind.Theme, 7, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720348), ahc.ValueKind.Theme, 7, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 7, -0.249977111117893);
            // Style 9, placed on Whole, applies borders on edges 3, 4, 5, 0 and 8, each at theme 7
            // and 0.0.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720360), ahc.ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720372), ahc.ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720384), ahc.ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720396), ahc.ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720408), ahc.ValueKind.Theme, 7, 0.0);
            // Named by key 720420, the group then receives the standard ten-placement table.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720420));
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Same ten-style shape with theme argument 8. Its keys run from 720458 to 720566, and
        /// style 5's borders keep theme 1.
        /// </summary>
        internal static Groups2.Group BuildRearLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Styles 0 to 3 and 6 each get only edge 0 at theme 8 and -0.249977111117893.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // The fill pair uses edges 1 and 2 at theme 8 and 0.7999816888943144.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 8, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 8, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 8, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720458), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720470), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            // Styles 7 and 8 each add one border, on edge 5 and edge 0 respectively, at theme 8
            // and 0.0.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720482), ahc.ValueKind.Theme, 8, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720494), ahc.ValueKind.Theme, 8, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 8, -0.249977111117893);
            // Style 9's five borders all pass theme 8 and 0.0.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720506), ahc.ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720518), ahc.ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720530), ahc.ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720542), ahc.ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720554), ahc.ValueKind.Theme, 8, 0.0);
            // Key 720566 names the group, and the placements that follow match every other
            // ten-style builder.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720566));
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// This is the last same-shaped builder, with theme argument 8 replaced by 9. Its keys run
        /// from 720604 to 720712, and style 5's borders keep theme 1.
        /// </summary>
        internal static Groups2.Group BuildTopLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Edge-0 setup at theme 9 and -0.249977111117893, shared by styles 0 to 3 and 6 to 9.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            // The fill pair sets edges 1 and 2 at theme 9 and 0.7999816888943144.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 9, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 9, 0.7999816888943144);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 9, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720604), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720616), ahc.ValueKind.Theme, 1, 0.499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            // Style 7 takes border edge 5 and style 8 takes border edge 0, at theme 9 and 0.0.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720628), ahc.ValueKind.Theme, 9, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720640), ahc.ValueKind.Theme, 9, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 9, -0.249977111117893);
            // Style 9, placed on Whole, gets borders on edges 3, 4, 5, 0 and 8 at theme 9 and 0.0.
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720652), ahc.ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720664), ahc.ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720676), ahc.ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720688), ahc.ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720700), ahc.ValueKind.Theme, 9, 0.0);
            // Key 720712 names the group. It is followed by the same reverse-index placements as
            // the other ten-style methods.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720712));
            group.AddPlacement(jg.BoneId.Whole, 1, styles[9]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[8]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.SelectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.HoveredSelectedWithData, 1, styles[3]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[0]);
            return group;
        }
        /// <summary>
        /// Builds an eleven-style group with its own placement list. It has no entry for
        /// SelectedNoData or HoveredSelectedWithData, and it adds PeriodLabel1, PeriodLabel2 and
        /// TimeLevel, so index 10 goes to Whole. Most theme arguments are 5. Theme 1 appears on
        /// several edge-0 values, and theme 0 on style 8's fill edges.
        /// </summary>
        internal static Groups2.Group BuildCompositeLayout(Runtime2.Workbook2 workbook)
        { Formatting3.CellStyle style = null;
            // The length is 11 because indexes 0 to 10 are all written, and each index is placed
            // exactly once below.
            Formatting3.CellStyle[] styles = new Formatting3.CellStyle[11];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style; ;
            // Styles 0 and 1 have only borders, on edges 5 and 0 at theme 5 and 0.0, with no
            // edge-0 value or fill. They go to TimeLevel and HoveredUnselectedNoData.
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720750), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720762), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style; ;
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720774), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720786), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style; ;
            // Styles 2 to 5 each enable Properties and set edge 0. The theme argument alternates:
            // 5 for indexes 2 and 4, and 1 for indexes 3 and 5. They are placed on PeriodLabel2,
            // PeriodLabel1, HoveredUnselectedWithData and HoveredSelectedNoData, in that order.
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style; ;
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style; ;
            // Style 6 pairs a solid fill at theme 5 and 0.7999816888943144 with six border edges:
            // 3, 4, 5, 0, 8 and 7. All six use theme 5 and 0.5999938962981048. Edge 7 is used only
            // in this method.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue (3, Config2.FeatureFlags.GetText(720798), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (4, Config2.FeatureFlags.GetText(720810), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720822), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720834), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (8, Config2.FeatureFlags.GetText(720846), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (7, Config2.FeatureFlags.GetText(720858), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style; ;
            // Style 7 repeats style 6's fill but keeps only border edges 5 and 0, at the same
            // theme 5 and 0.5999938962981048.
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720870), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720882), ahc.ValueKind.Theme, 5, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style; ;
            // Style 8 is the only style in the file that sets an enabled edge 0 and a solid fill
            // together. Edge 0 is at theme 1, edges 1 and 2 at theme 0 and 0.0, and the borders on
            // edges 5 and 0 at theme 5.
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style.SetFillPattern(bty.BorderStyle2.Solid );
            style.SetEdgeValue (1, ahc.ValueKind.Theme, 0, 0.0);
            style.SetEdgeValue (2, ahc.ValueKind.Theme, 0, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720894), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720906), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style; ;
            // Style 9 is style 8 without the fill: an enabled edge 0 at theme 1 plus borders on
            // edges 5 and 0 at theme 5. It becomes the Header style.
            style.Properties().SetEnabled (true);
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue (5, Config2.FeatureFlags.GetText(720918), ahc.ValueKind.Theme, 5, 0.0);
            style.ApplyBorderEdgeValue (0, Config2.FeatureFlags.GetText(720930), ahc.ValueKind.Theme, 5, 0.0);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style; ;
            // Style 10, placed on Whole, sets edge 0 without enabling Properties. It has just one
            // border, edge 7 at theme 5 and 0.7999816888943144.
            style.SetEdgeValue (0, ahc.ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue (7, Config2.FeatureFlags.GetText(720942), ahc.ValueKind.Theme, 5, 0.7999816888943144);
            // Key 720954 names the group. It is the last of the eighteen keys this method uses,
            // each 12 above the one before, starting from 720750.
            Groups2.Group group = new Groups2.Group(workbook.GetStyleTable(),  Config2.FeatureFlags.GetText(720954));
            // Placements again run from the highest index down, but with this method's own
            // jg.BoneId list: Whole 10, Header 9, SelectedWithData 8, UnselectedWithData 7,
            // UnselectedNoData 6, HoveredSelectedNoData 5, HoveredUnselectedWithData 4,
            // PeriodLabel1 3, PeriodLabel2 2, HoveredUnselectedNoData 1, TimeLevel 0.
            group.AddPlacement(jg.BoneId.Whole, 1, styles[10]);
            group.AddPlacement(jg.BoneId.Header, 1, styles[9]);
            group.AddPlacement(jg.BoneId.SelectedWithData, 1, styles[8]);
            group.AddPlacement(jg.BoneId.UnselectedWithData, 1, styles[7]);
            group.AddPlacement(jg.BoneId.UnselectedNoData, 1, styles[6]);
            group.AddPlacement(jg.BoneId.HoveredSelectedNoData, 1, styles[5]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedWithData, 1, styles[4]);
            group.AddPlacement(jg.BoneId.PeriodLabel1, 1, styles[3]);
            group.AddPlacement(jg.BoneId.PeriodLabel2, 1, styles[2]);
            group.AddPlacement(jg.BoneId.HoveredUnselectedNoData, 1, styles[1]);
            group.AddPlacement(jg.BoneId.TimeLevel, 1, styles[0]);
            // Returns the group with eleven placements, one per style. As in the other builders,
            // each call creates new styles and a new group.
            return group;
        }
    }
}
