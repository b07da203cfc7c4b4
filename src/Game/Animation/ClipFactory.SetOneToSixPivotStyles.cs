/*
 * Builds six style groups, one per CreateSet method, each from eleven new CellStyle objects
 * created on the given workbook and stored in a local array. Each method creates a style, stores
 * it, and then configures it through SetFillPattern, SetEdgeValue, ApplyBorderEdgeValue and
 * Properties().SetBold. It then creates a Group on workbook.GetOwner() and adds one placement per
 * style. Part of the setup sits inside a block gated by Config2.FeatureFlags.atbg, and the
 * statements after that block keep configuring the style created last inside it, so both halves
 * form one ordered sequence. Sets one, two, three, five and six share one layout and differ only
 * in a set-specific integer (5, 6, 7, 8, 9) and their keys, while set four has its own layout and
 * placement list.
 */
namespace Game.Animation
{
    internal partial class ClipFactory
    {
        /// <summary>
        /// Builds the first set. Its set-specific integer is 5, passed to every SetEdgeValue and
        /// ApplyBorderEdgeValue call here that does not pass 0 or 1. CreateSetTwo, Three, Five and
        /// Six repeat this method call for call with 6, 7, 8 and 9 in that position and with their
        /// own atbg and atbh keys. Every edge and border call in the file passes (ahc.ValueKind)4.
        /// </summary>
        internal static Groups2.Group CreateSetOne( Runtime2.Workbook2 workbook )
        {
            // style works as a cursor: each new CellStyle is assigned to it and stored in the
            // array at once, so every configuration call that follows acts on the most recently
            // created style until the next assignment.
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// The array and styles 0 to 7 are created inside this block, which runs when atbg(25128) returns
// false. The block closes right after styles[7] is created, and the statements after the brace
// keep configuring that object through style, so the block and the code after it must stay in this
// order.
if( Config2.FeatureFlags.atbg(25128) ) ; else {
            // 0xb is 11, one slot per placement added at the end; indexes 0 to 10 are each
            // assigned once below and each used in exactly one AddPlacement call.
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // Styles 0 and 1 receive the same sequence of calls with the same values; they remain
            // separate objects and differ only in the atbh key passed to their border call, 718734
            // for style 0 and 718746 for style 1.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            // Edges 1 and 2 are set as a pair with identical arguments, here integer 5 with
            // 0.7999816888943144. Every SetFillPattern call in this file is followed by such a
            // pair, so editing one edge without the other breaks a pattern the file keeps
            // throughout.
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            // Unlike SetEdgeValue, ApplyBorderEdgeValue takes an atbh lookup as its second
            // argument. Each call gets its own key, and the keys in this method rise by 12 per
            // call in source order, from 718734 here to 718842 for the group.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718734), ( ahc.ValueKind )( 4 ), 5, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718746), ( ahc.ValueKind )( 4 ), 5, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // Styles 2 through 5 all combine SetBold(true) with theme colour 1 at tint 0 in slot 0.
            // Style 2 has no border, style 3 adds edge 0, style 4 has none and style 5 adds edges
            // 5 and 0.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 3 gets its edge 0 border with the same integer 5 and 0.3999755851924192 as the
            // borders of styles 0 and 1.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718758), ( ahc.ValueKind )( 4 ), 5, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 5's two borders pass 0d instead of the 0.3999755851924192 used by the other
            // integer-5 borders in this set. Wherever a style in this file gets borders on both
            // edge 5 and edge 0, edge 5 is applied first.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718770), ( ahc.ValueKind )( 4 ), 5, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718782), ( ahc.ValueKind )( 4 ), 5, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // Styles 6, 7 and 8 pass integer 0 with the negative value -0.1499984740745262 to
            // their edge pair instead of the set-specific integer, so these three come out alike
            // in sets one, two, three, five and six. Styles 6 and 8 get identical calls but remain
            // distinct objects.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            // styles[7] is created as the last step of the gated block; all of its configuration
            // comes after the closing brace.
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // These calls still act on styles[7], since style was last assigned inside the block;
            // adding another CellStyle assignment before them would move all of this configuration
            // onto the new object.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            // Style 7 differs from styles 6 and 8 only by these borders on edges 3 and 4, both at
            // integer 0 and -0.249977111117893. Within the five sets that share this layout, edges
            // 3 and 4 get borders only in style 7.
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718794), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718806), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            // Style 8 repeats style 6 call for call; the placements put style 6 on BoneId 15 and
            // style 8 on BoneId 5.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // Style 9 first gets the two calls of style 2, then the fill pair of style 0; its
            // border goes on edge 5 where style 0 used edge 0.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Styles 9 and 10 each combine the SetBold(true) setting with the 0.8 fill and a 0.4
            // border. They differ only in the border edge: 5 for style 9 and 0 for style 10.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718818), ( ahc.ValueKind )( 4 ), 5, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 5, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718830), ( ahc.ValueKind )( 4 ), 5, 0.3999755851924192);
            // The group is built against workbook.GetOwner(), and its name comes from the atbh lookup.
            // Each set uses its own name key, so a copied set needs a new key here.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718842));
            // Placements run from styles[10] down to styles[0], each paired with a fixed BoneId: 9
            // gets styles[10], 29 gets styles[9], 5 gets styles[8], and so on down to 2 with
            // styles[0]. The second argument is 1 in every call. Sets two, three, five and six
            // repeat this list in their own code, so a change here does not carry over to them.
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 15 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            // Only the group is returned; the styles array stays local to this method.
            return group;
        }

        /// <summary>
        /// Builds the second set with the same call sequence, style layout and placement list as
        /// CreateSetOne; every set-specific 5 there is 6 here, as in SetEdgeValue(1, …, 6,
        /// 0.7999816888943144) for style 0. Its keys are 25132 for the gate and 718880 to 718988
        /// for atbh.
        /// </summary>
        internal static Groups2.Group CreateSetTwo( Runtime2.Workbook2 workbook )
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// Same gate as in CreateSetOne but with key 25132; the gate keys of the six sets rise by 4, from
// 25128 to 25148. As there, styles[7] is created at the end of this block and configured after it.
if( Config2.FeatureFlags.atbg(25132) ) ; else {
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            // Border keys in this method start at 718880 and rise by 12 per call, ending with
            // 718988 for the group.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718880), ( ahc.ValueKind )( 4 ), 6, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718892), ( ahc.ValueKind )( 4 ), 6, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // Styles 2 to 5 pass integer 1 and 0d for edge 0 as in set one; only the borders of
            // styles 3 and 5 carry the set-specific 6.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718904), ( ahc.ValueKind )( 4 ), 6, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Both borders of style 5 pass 6 with 0d, edge 5 before edge 0, matching style 5 of
            // set one.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718916), ( ahc.ValueKind )( 4 ), 6, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718928), ( ahc.ValueKind )( 4 ), 6, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            // Styles 6 to 8 keep integer 0 and the negative values, so apart from their border
            // keys they match set one exactly.
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // Still configuring styles[7]: the fill pair at -0.1499984740745262 and the edge 3 and
            // 4 borders at -0.249977111117893.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(718940), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(718952), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            // Styles 9 and 10 take the fill pair at 6 with 0.7999816888943144, the same pair as
            // styles 0 and 1 of this set.
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(718964), ( ahc.ValueKind )( 4 ), 6, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(718976), ( ahc.ValueKind )( 4 ), 6, 0.3999755851924192);
            // The group key 718988 is twelve above the last border key, 718976.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(718988));
            // Same BoneId-to-style list as set one, from BoneId 9 with styles[10] down to BoneId 2
            // with styles[0].
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 15 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds the third set by the same sequence as sets one and two, with 7 as the
        /// set-specific integer; style 3's border, for example, is ApplyBorderEdgeValue(0, …, 7,
        /// 0.3999755851924192). Its keys are 25136 and 719026 to 719134.
        /// </summary>
        internal static Groups2.Group CreateSetThree( Runtime2.Workbook2 workbook )
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// Runs when atbg(25136) returns false; the block ends after creating styles[7], whose
// configuration follows the brace.
if( Config2.FeatureFlags.atbg(25136) ) ; else {
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            // Styles 0 and 1 use 7 with 0.7999816888943144 for the fill pair and 7 with
            // 0.3999755851924192 for the edge 0 border.
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719026), ( ahc.ValueKind )( 4 ), 7, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719038), ( ahc.ValueKind )( 4 ), 7, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 3's border uses the set-specific 7, while its bold and edge 0 calls use
            // integer 1 as in every set.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719050), ( ahc.ValueKind )( 4 ), 7, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Both borders of style 5 use 7 with 0d, edge 5 before edge 0.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719062), ( ahc.ValueKind )( 4 ), 7, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719074), ( ahc.ValueKind )( 4 ), 7, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // These calls configure styles[7], created just before the brace; its values do not
            // depend on the set-specific integer.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(719086), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(719098), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 9's fill pair and edge 5 border use 7, matching the values of styles 0 and 1.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719110), ( ahc.ValueKind )( 4 ), 7, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719122), ( ahc.ValueKind )( 4 ), 7, 0.3999755851924192);
            // Group key 719134 closes the run of keys that began at 719026 with style 0's border.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(719134));
            // Same placement list as sets one and two: BoneId 9 with styles[10] through BoneId 2
            // with styles[0].
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 15 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds the fourth set, which does not follow the shared layout: its set-specific integer
        /// is 4, styles 0 and 1 get borders only, style 6 gets borders on six edges, and BoneId 0
        /// replaces BoneId 15 in the placement list. Its keys are 25140 and 719172 to 719376, still
        /// rising by 12 across 17 border calls plus the group.
        /// </summary>
        internal static Groups2.Group CreateSetFour( Runtime2.Workbook2 workbook )
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// Runs when atbg(25140) returns false; as in the other sets, the block ends right after styles[7]
// is created.
if( Config2.FeatureFlags.atbg(25140) ) ; else {
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            // Styles 0 and 1 get no fill pattern and no edge value, only borders on edges 5 and 0
            // with integer 4 and 0d, so they differ only in their four keys, 719172 to 719208.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719172), (ahc.ValueKind)4, 4, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719184), (ahc.ValueKind)4, 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719196), (ahc.ValueKind)4, 4, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719208), (ahc.ValueKind)4, 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            // Styles 2 and 4 set slot 0 to theme colour 4 at tint 0 without SetBold. Styles 3 and 5
            // use SetBold(true) with theme colour 1, as in the other sets.
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            // Unlike styles 3 and 5 of the other sets, styles 3 and 5 here get no border.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            // Style 6 is the only style in the file with a border on edge 8 and the only one with
            // six borders. It pairs the fill at integer 4 and 0.7999816888943144 with borders at
            // 0.5999938962981048, a value used only in this set, on edges 3, 4, 5, 0, 8 and 7 in
            // that order.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 4, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(719220), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(719232), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719244), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719256), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(719268), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(719280), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            // styles[7] is the last object created in the block; its fill and borders follow the
            // brace.
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // Style 7 repeats style 6's fill pair and keeps only the edge 5 and edge 0 borders at
            // 0.5999938962981048.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 4, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719292), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719304), ( ahc.ValueKind )( 4 ), 4, 0.5999938962981048);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            // Style 8 combines bold and edge 0 with a fill whose edges 1 and 2 take integer 0 and
            // 0d, the only fill pair in the file with 0d; its edge 5 and 0 borders use 4 and 0d,
            // like styles 0 and 1.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, 0d);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719316), ( ahc.ValueKind )( 4 ), 4, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719328), ( ahc.ValueKind )( 4 ), 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            // Style 9 has the shape of style 5 in the other sets: bold, edge 0 at integer 1 and
            // 0d, and borders on edges 5 and 0 at 0d, here with integer 4.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719340), ( ahc.ValueKind )( 4 ), 4, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719352), ( ahc.ValueKind )( 4 ), 4, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            // Slot 0 takes theme colour 1 here without SetBold(true), unlike every other style in
            // these sets that uses theme colour 1. The single border on edge 7 is at the 0.8 tint,
            // as light as the fills.
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(719364), ( ahc.ValueKind )( 4 ), 4, 0.7999816888943144);
            // The group key 719376 is twelve above the last border key, 719364.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(719376));
            // This list differs from the other sets at the top: BoneId 0 gets styles[10], and
            // BoneIds 9, 29, 5 and 3 each take the style one index lower than elsewhere, so BoneId
            // 15 gets no placement. From BoneId 19 down to BoneId 2 the pairs match the other
            // sets.
            group.AddPlacement(( jg.BoneId )( 0 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds the fifth set with the shared layout of sets one to three and 8 as the
        /// set-specific integer; its keys are 25144 and 719412 to 719520.
        /// </summary>
        internal static Groups2.Group CreateSetFive( Runtime2.Workbook2 workbook )
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// Runs when atbg(25144) returns false; styles[7] is created at the end of the block and configured
// after it.
if( Config2.FeatureFlags.atbg(25144) ) ; else {
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            // Styles 0 and 1 use 8 with 0.7999816888943144 for edges 1 and 2 and 8 with
            // 0.3999755851924192 for the edge 0 border.
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719412), ( ahc.ValueKind )( 4 ), 8, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719424), ( ahc.ValueKind )( 4 ), 8, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 3's border uses the set-specific 8; its bold and edge 0 calls stay at integer
            // 1.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719436), ( ahc.ValueKind )( 4 ), 8, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 5's two borders use 8 with 0d, edge 5 before edge 0.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719448), ( ahc.ValueKind )( 4 ), 8, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719460), ( ahc.ValueKind )( 4 ), 8, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // Still configuring styles[7]: the fill pair and edge 3 and 4 borders, all with
            // integer 0 and negative values, as in the other shared-layout sets.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(719472), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(719484), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 9 adds the fill pair at 8 and 0.7999816888943144 to its bold and edge 0
            // settings, with its border on edge 5.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719496), ( ahc.ValueKind )( 4 ), 8, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719508), ( ahc.ValueKind )( 4 ), 8, 0.3999755851924192);
            // The group key 719520 is twelve above the last border key, 719508.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(719520));
            // Same placement list as sets one, two, three and six, from BoneId 9 with styles[10]
            // down to BoneId 2 with styles[0].
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 15 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            return group;
        }

        /// <summary>
        /// Builds the sixth set, the last of the five that share one layout, with 9 as the
        /// set-specific integer, as in SetEdgeValue(1, …, 9, 0.7999816888943144) for styles 0, 1, 9
        /// and 10. Its keys are 25148 and 719558 to 719666.
        /// </summary>
        internal static Groups2.Group CreateSetSix( Runtime2.Workbook2 workbook )
        {
            Formatting3.CellStyle style = null;
            Formatting3.CellStyle[] styles = null;
// Runs when atbg(25148) returns false; as in every set, styles[7] is created last inside the block
// and configured after it.
if( Config2.FeatureFlags.atbg(25148) ) ; else {
            styles = new Formatting3.CellStyle[0xb];
            style = new Formatting3.CellStyle(workbook);
            styles[0] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            // The border keys start at 719558 and rise by 12 per call through 719654.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719558), ( ahc.ValueKind )( 4 ), 9, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[1] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719570), ( ahc.ValueKind )( 4 ), 9, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 3's edge 0 border uses 9 with 0.3999755851924192, the same value as the
            // borders of styles 0 and 1.
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719582), ( ahc.ValueKind )( 4 ), 9, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 5's borders on edges 5 and 0 use 9 with 0d.
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719594), ( ahc.ValueKind )( 4 ), 9, 0d);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719606), ( ahc.ValueKind )( 4 ), 9, 0d);
            style = new Formatting3.CellStyle(workbook);
            styles[6] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[7] = style;
}

            // These calls apply to styles[7]; its fill pair and edge 3 and 4 borders are the same
            // values as in the other shared-layout sets.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(719618), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(719630), ( ahc.ValueKind )( 4 ), 0, -0.249977111117893);
            style = new Formatting3.CellStyle(workbook);
            styles[8] = style;
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 0, -0.1499984740745262);
            style = new Formatting3.CellStyle(workbook);
            styles[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            // Style 9 takes the fill pair at 9 with 0.7999816888943144 after its bold and edge 0
            // calls.
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(719642), ( ahc.ValueKind )( 4 ), 9, 0.3999755851924192);
            style = new Formatting3.CellStyle(workbook);
            styles[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ( ahc.ValueKind )( 4 ), 1, 0d);
            style.SetFillPattern(( bty.BorderStyle2 )( 1 ));
            style.SetEdgeValue(1, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.SetEdgeValue(2, ( ahc.ValueKind )( 4 ), 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(719654), ( ahc.ValueKind )( 4 ), 9, 0.3999755851924192);
            // The group key 719666 is twelve above the last border key, 719654.
            Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(719666));
            // Same BoneId-to-style list as the other shared-layout sets; each style is placed
            // once, with 1 as the second argument.
            group.AddPlacement(( jg.BoneId )( 9 ), 1, styles[10]);
            group.AddPlacement(( jg.BoneId )( 29 ), 1, styles[9]);
            group.AddPlacement(( jg.BoneId )( 5 ), 1, styles[8]);
            group.AddPlacement(( jg.BoneId )( 3 ), 1, styles[7]);
            group.AddPlacement(( jg.BoneId )( 15 ), 1, styles[6]);
            group.AddPlacement(( jg.BoneId )( 19 ), 1, styles[5]);
            group.AddPlacement(( jg.BoneId )( 20 ), 1, styles[4]);
            group.AddPlacement(( jg.BoneId )( 25 ), 1, styles[3]);
            group.AddPlacement(( jg.BoneId )( 26 ), 1, styles[2]);
            group.AddPlacement(( jg.BoneId )( 1 ), 1, styles[1]);
            group.AddPlacement(( jg.BoneId )( 2 ), 1, styles[0]);
            return group;
        }
    }
}
