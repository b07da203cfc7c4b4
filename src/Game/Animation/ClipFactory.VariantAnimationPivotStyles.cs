/*
 * Builds named groups of cell styles for a workbook, with one static method per set: a base set
 * and five variants. Each method constructs a fixed number of Formatting3.CellStyle objects
 * against the workbook and configures them through SetFillPattern, SetEdgeValue,
 * ApplyBorderEdgeValue and Properties().SetBold. It then creates a Groups2.Group from
 * workbook.GetOwner(), attaches every style to a jg.BoneId with AddPlacement, and returns the
 * group. The methods read no fields and keep no state between calls. Variants one to five repeat
 * one layout and differ only in the integer passed to fill and border calls and in their atbh
 * arguments.
 */
namespace Game.Animation
{
   internal partial class ClipFactory
   {
   /// <summary>
   /// Builds the base set of 13 styles on 13 bones. Its layout differs from the five variants in
   /// three ways: it has one extra style, it places bones 11 and 22 (which the variants never
   /// place), and it omits bone 15 (which they all place). Its fill and border calls also pass only
   /// 0 or 1 as the fourth argument, rather than a per-variant integer.
   /// </summary>
   internal static Groups2.Group BuildBaseAnimation ( Runtime2.Workbook2 workbook )
      {
      // The null initializer compiles only because CellStyle is a reference type. So after each
      // styles[i] = style assignment, the calls made through style configure the very object
      // stored in that array slot.
      Formatting3.CellStyle style = null;
         // Thirteen slots, indices 0 to 12, each assigned once below before the placements read
         // it. Adding a style means enlarging this array, because writing styles[13] would throw
         // IndexOutOfRangeException.
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
         // Every style follows the same sequence: construct it against the workbook, store it in
         // the next slot, then apply settings. The next constructor overwrites style, so a setting
         // call moved below that point would configure the wrong object.
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         // styles[0] sets border edges 5 and 0 with identical numeric arguments. Each
         // ApplyBorderEdgeValue call also receives the value atbh returns for its own integer
         // argument, and no argument to atbh repeats anywhere in this file.
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722650 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722662 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         // styles[1] repeats the edge numbers and numeric arguments of styles[0] exactly. Only the
         // atbh arguments differ, so the two are separate objects that can still differ through
         // those values.
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722674 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722686 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         // In this file, each SetFillPattern call is followed, before the next style is built, by
         // SetEdgeValue on edges 1 and 2 with identical arguments. Here both take
         // -.1499984740745262, the number the border calls of styles[0] and styles[1] also use.
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722698 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         // styles[3] is the first style to set edge 0 directly, with 0 and 0.0. Its fill gives
         // edges 1 and 2 the value -.3499862666707358. Its borders on edges 0 and 7 keep
         // -.1499984740745262.
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 0 , ( -.3499862666707358 ) );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 0 , ( -.3499862666707358 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722710 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 722722 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         // styles[4] carries a single border on edge 0, with no fill, no bold and no direct edge
         // setting. It is placed on bone 22, a bone no variant uses.
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722734 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         // In styles[5], edge 0 takes 1 as its fourth argument, whereas styles[6] and styles[7]
         // pass 0. The fill that follows repeats the -.1499984740745262 values of styles[2].
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         // Every Properties().SetBold(true) call in this file is followed by a SetEdgeValue on edge 0
         // in the same style. Edge 0 is also set without SetBold, as in styles[3] above and styles[11]
         // and styles[12] below.
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );
         // styles[6] matches styles[3] in its edge 0 setting and its -.3499862666707358 fill, but
         // it adds bold and sets no borders.
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 0 , ( -.3499862666707358 ) );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 0 , ( -.3499862666707358 ) );
         // styles[7] is bold with edge 0 set to 0 and 0.0, and nothing else. It is the style
         // placed on bone 11, which only this method places.
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         // styles[8] switches to the positive value 0.499984740745262, with 1 as the fourth
         // argument, on border edges 3 and 4. styles[9] through styles[11] reuse that same pair of
         // arguments on other edges.
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 722746 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 722758 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         // styles[9] borders edges 5, 0 and 7, which is the largest border set among the base
         // styles.
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722770 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722782 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 722794 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         // styles[10] combines bold, edge 0 with 1 and 0.0, and one border on edge 5. It has no
         // fill.
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722806 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         // styles[11] fills edges 1 and 2 with 1 and 0.499984740745262, unlike the earlier fills,
         // which all used negative values. It also adds a border on edge 7.
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 722822 ) , (ahc.ValueKind) 4 , 1 , 0.499984740745262 );
         // styles[12] mixes its arguments. Edge 0 takes 1 and 0.0, while its edge 7 border goes
         // back to 0 and -.1499984740745262.
         style = new Formatting3.CellStyle ( workbook );
         styles[12] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 722834 ) , (ahc.ValueKind) 4 , 0 , ( -.1499984740745262 ) );

         // The group is built from workbook.GetOwner() and named by an atbh argument. A null workbook
         // throws NullReferenceException here at the latest, after any styles constructed above.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 722846 ) );
         // Placements walk the array backwards: styles[12] goes to bone 0, styles[11] to bone 9,
         // and so on down to styles[0] on bone 2. Every call passes 1 as the second argument, and
         // each bone appears once. Inserting a style therefore needs both a new array slot and a
         // placement in the matching position.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[12] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[8] );
         // Bone 11 with styles[7] appears only in this method. At the same position in the list,
         // the five variants place their four-border style on bone 15 instead.
         group.AddPlacement ( (jg.BoneId) 11 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[5] );
         // Bone 22 is the other placement unique to the base method. Together with styles[4], it
         // gives this method its thirteenth entry.
         group.AddPlacement ( (jg.BoneId) 22 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // The local styles array is not returned. Anything the caller needs from these styles
         // must come through the returned group.
         return group;
      }
   /// <summary>
   /// Builds the first of five variant sets: 12 styles on 12 bones. It passes 5 as the fourth
   /// argument of every SetEdgeValue on edges 1 and 2 and of every ApplyBorderEdgeValue. Methods
   /// two to five repeat this body statement for statement and change only that integer (6, 7, 8,
   /// 9) and the atbh arguments. Any change to the layout must therefore be made in all five.
   /// </summary>
   internal static Groups2.Group BuildVariantOneAnimation ( Runtime2.Workbook2 workbook )
      {
      Formatting3.CellStyle style = null;
         // Twelve slots, indices 0 to 11, one fewer than the base set. Each slot is filled before
         // the placements read it.
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         // styles[0] and styles[1] are configured identically: a fill with 5 and
         // 0.7999816888943144 on edges 1 and 2. They are still built as two objects, one for bone
         // 2 and one for bone 1.
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         // styles[2] and styles[4] are likewise identical: bold, with edge 0 set to 1 and 0.0.
         // They land on bones 26 and 20.
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         // styles[3] joins the bold and edge 0 setting of styles[2] with the fill of styles[0]. It
         // is placed on bone 25.
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 5 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         // styles[5] keeps bold but lowers its fill value to 0.5999938962981048, the same number
         // the borders of styles[6] use.
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         // styles[6] borders four edges (3, 4, 5 and 0). Each border has its own atbh argument and
         // shares the value 0.5999938962981048. This is the style placed on bone 15.
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 722884 ) , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 722900 ) , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722916 ) , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722932 ) , (ahc.ValueKind) 4 , 5 , 0.5999938962981048 );
         // styles[7] and styles[8] drop bold and use 0.3999755851924192. styles[7] covers edges 3
         // and 4, and styles[8] covers edges 5, 0 and 7, the same edge choice as base styles[8]
         // and styles[9].
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 722948 ) , (ahc.ValueKind) 4 , 5 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 722960 ) , (ahc.ValueKind) 4 , 5 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 722972 ) , (ahc.ValueKind) 4 , 5 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 722984 ) , (ahc.ValueKind) 4 , 5 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 722996 ) , (ahc.ValueKind) 4 , 5 , 0.3999755851924192 );
         // styles[9] is the first variant style with a negative value, -.249977111117893, which it
         // applies to border edges 5 and 0.
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723008 ) , (ahc.ValueKind) 4 , 5 , ( -.249977111117893 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723020 ) , (ahc.ValueKind) 4 , 5 , ( -.249977111117893 ) );
         // styles[10] passes 0 for edge 0, unlike every other bold style in this method. It fills
         // edges 1 and 2 with 5 and 0.0, then adds a single edge 5 border at -.249977111117893.
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 5 , 0.0 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 5 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723036 ) , (ahc.ValueKind) 4 , 5 , ( -.249977111117893 ) );
         // styles[11] only sets edge 0, with 1 and 0.0, and has no bold, fill or border. It goes
         // to bone 0.
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );

         // As in the base method, the group takes workbook.GetOwner(), and atbh supplies its name,
         // here from 723052.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 723052 ) );
         // This uses the same backward walk as the base: styles[11] goes to bone 0 and styles[0]
         // to bone 2. The bone list matches the base except that bone 15 stands where the base has
         // bones 11 and 22.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[8] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 15 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[5] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // A new group and new styles are created on every call. Nothing is cached, so two calls
         // with the same workbook produce two independent sets.
         return group;
      }
   /// <summary>
   /// Second variant. It is identical to BuildVariantOneAnimation except that 6 replaces 5 in the
   /// fill and border calls, and its atbh arguments run from 723092 to 723260.
   /// </summary>
   internal static Groups2.Group BuildVariantTwoAnimation ( Runtime2.Workbook2 workbook )
      {
      Formatting3.CellStyle style = null;
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         // The per-variant integer here is 6, and every fill edge and border call in this method
         // uses it. Edge 0 calls keep 1, or 0 for styles[10].
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 6 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         // styles[6] again borders edges 3, 4, 5 and 0 at 0.5999938962981048 and will be placed on
         // bone 15.
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723092 ) , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723108 ) , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723124 ) , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723140 ) , (ahc.ValueKind) 4 , 6 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723156 ) , (ahc.ValueKind) 4 , 6 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723168 ) , (ahc.ValueKind) 4 , 6 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723180 ) , (ahc.ValueKind) 4 , 6 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723192 ) , (ahc.ValueKind) 4 , 6 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 723204 ) , (ahc.ValueKind) 4 , 6 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723216 ) , (ahc.ValueKind) 4 , 6 , ( -.249977111117893 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723228 ) , (ahc.ValueKind) 4 , 6 , ( -.249977111117893 ) );
         // As in every variant, styles[10] fills with 0.0 rather than a nonzero value, and its
         // edge 0 takes 0.
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 6 , 0.0 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 6 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723244 ) , (ahc.ValueKind) 4 , 6 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );

         // The group name comes from atbh with 723260, the last atbh argument in this method.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 723260 ) );
         // Placement order and bones match BuildVariantOneAnimation exactly, so a given styles
         // index lands on the same bone in every variant. For example, styles[6] goes to bone 15
         // in all five.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[8] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 15 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[5] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // Like every method in this file, this returns the group it has just created.
         return group;
      }
   /// <summary>
   /// Third variant. It passes 7 as the per-variant integer and uses atbh arguments from 723300 to
   /// 723468. Otherwise the body repeats the first variant.
   /// </summary>
   internal static Groups2.Group BuildVariantThreeAnimation ( Runtime2.Workbook2 workbook )
      {
      Formatting3.CellStyle style = null;
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         // Fill edges here take 7 with 0.7999816888943144. A style from one variant differs from
         // its counterpart in another only through that integer and the atbh values.
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 7 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723300 ) , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723316 ) , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723332 ) , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723348 ) , (ahc.ValueKind) 4 , 7 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723364 ) , (ahc.ValueKind) 4 , 7 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723376 ) , (ahc.ValueKind) 4 , 7 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723388 ) , (ahc.ValueKind) 4 , 7 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723400 ) , (ahc.ValueKind) 4 , 7 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 723412 ) , (ahc.ValueKind) 4 , 7 , 0.3999755851924192 );
         // styles[9] keeps the negative -.249977111117893 on edges 5 and 0, now paired with 7.
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723424 ) , (ahc.ValueKind) 4 , 7 , ( -.249977111117893 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723436 ) , (ahc.ValueKind) 4 , 7 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 7 , 0.0 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 7 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723452 ) , (ahc.ValueKind) 4 , 7 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );

         // The group name comes from atbh with 723468, the last atbh argument in this method.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 723468 ) );
         // Twelve placements, from styles[11] on bone 0 back to styles[0] on bone 2, in the same
         // order as the other variants.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[8] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 15 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[5] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // Like the other methods, this returns the group it has just created.
         return group;
      }
   /// <summary>
   /// Fourth variant. It passes 8 as the per-variant integer and uses atbh arguments from 723508 to
   /// 723676. Otherwise the body repeats the first variant.
   /// </summary>
   internal static Groups2.Group BuildVariantFourAnimation ( Runtime2.Workbook2 workbook )
      {
      Formatting3.CellStyle style = null;
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         // Fill edges here take 8 with 0.7999816888943144. Every other fill and border call in
         // this method passes 8 as well.
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 8 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723508 ) , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723524 ) , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723540 ) , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723556 ) , (ahc.ValueKind) 4 , 8 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723572 ) , (ahc.ValueKind) 4 , 8 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723584 ) , (ahc.ValueKind) 4 , 8 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723596 ) , (ahc.ValueKind) 4 , 8 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723608 ) , (ahc.ValueKind) 4 , 8 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 723620 ) , (ahc.ValueKind) 4 , 8 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723632 ) , (ahc.ValueKind) 4 , 8 , ( -.249977111117893 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723644 ) , (ahc.ValueKind) 4 , 8 , ( -.249977111117893 ) );
         // styles[10] again combines bold, edge 0 with 0, a 0.0 fill and one edge 5 border.
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 8 , 0.0 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 8 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723660 ) , (ahc.ValueKind) 4 , 8 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );

         // The group name comes from atbh with 723676, the last atbh argument in this method.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 723676 ) );
         // The placement order is identical to the other variants: styles[11] goes to bone 0,
         // styles[6] to bone 15 and styles[0] to bone 2.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[8] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 15 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[5] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // Like the other methods, this returns the group it has just created.
         return group;
      }
   /// <summary>
   /// Fifth variant. It passes 9 as the per-variant integer and uses atbh arguments from 723716 to
   /// 723884. Its atbh arguments are the highest in this file.
   /// </summary>
   internal static Groups2.Group BuildVariantFiveAnimation ( Runtime2.Workbook2 workbook )
      {
      Formatting3.CellStyle style = null;
         Formatting3.CellStyle[] styles = new Formatting3.CellStyle[12];
         style = new Formatting3.CellStyle ( workbook );
         styles[0] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         // Fill edges here take 9 with 0.7999816888943144. Every other fill and border call in
         // this method passes 9 as well.
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[1] = style;
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[2] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[3] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 9 , 0.7999816888943144 );
         style = new Formatting3.CellStyle ( workbook );
         styles[4] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style = new Formatting3.CellStyle ( workbook );
         styles[5] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         // styles[6] borders edges 3, 4, 5 and 0 at 0.5999938962981048 with 9. It is placed on
         // bone 15.
         style = new Formatting3.CellStyle ( workbook );
         styles[6] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723716 ) , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723732 ) , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723748 ) , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723764 ) , (ahc.ValueKind) 4 , 9 , 0.5999938962981048 );
         style = new Formatting3.CellStyle ( workbook );
         styles[7] = style;
         style.ApplyBorderEdgeValue ( 3 , Config2.FeatureFlags.atbh ( 723780 ) , (ahc.ValueKind) 4 , 9 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 4 , Config2.FeatureFlags.atbh ( 723792 ) , (ahc.ValueKind) 4 , 9 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[8] = style;
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723804 ) , (ahc.ValueKind) 4 , 9 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723816 ) , (ahc.ValueKind) 4 , 9 , 0.3999755851924192 );
         style.ApplyBorderEdgeValue ( 7 , Config2.FeatureFlags.atbh ( 723828 ) , (ahc.ValueKind) 4 , 9 , 0.3999755851924192 );
         style = new Formatting3.CellStyle ( workbook );
         styles[9] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723840 ) , (ahc.ValueKind) 4 , 9 , ( -.249977111117893 ) );
         style.ApplyBorderEdgeValue ( 0 , Config2.FeatureFlags.atbh ( 723852 ) , (ahc.ValueKind) 4 , 9 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[10] = style;
         style.Properties ().SetBold ( true );
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 0 , 0.0 );
         style.SetFillPattern ( (bty.BorderStyle2) 1 );
         style.SetEdgeValue ( 1 , (ahc.ValueKind) 4 , 9 , 0.0 );
         style.SetEdgeValue ( 2 , (ahc.ValueKind) 4 , 9 , 0.0 );
         style.ApplyBorderEdgeValue ( 5 , Config2.FeatureFlags.atbh ( 723868 ) , (ahc.ValueKind) 4 , 9 , ( -.249977111117893 ) );
         style = new Formatting3.CellStyle ( workbook );
         styles[11] = style;
         style.SetEdgeValue ( 0 , (ahc.ValueKind) 4 , 1 , 0.0 );

         // The group name comes from atbh with 723884, the last atbh argument in this method and
         // in the file.
         Groups2.Group group = new Groups2.Group ( workbook.GetOwner (), Config2.FeatureFlags.atbh ( 723884 ) );
         // Same placement order as the other variants: twelve bones, with each styles index on the
         // same bone as in BuildVariantOneAnimation.
         group.AddPlacement ( (jg.BoneId) 0 , 1 , styles[11] );
         group.AddPlacement ( (jg.BoneId) 9 , 1 , styles[10] );
         group.AddPlacement ( (jg.BoneId) 29 , 1 , styles[9] );
         group.AddPlacement ( (jg.BoneId) 5 , 1 , styles[8] );
         group.AddPlacement ( (jg.BoneId) 3 , 1 , styles[7] );
         group.AddPlacement ( (jg.BoneId) 15 , 1 , styles[6] );
         group.AddPlacement ( (jg.BoneId) 19 , 1 , styles[5] );
         group.AddPlacement ( (jg.BoneId) 20 , 1 , styles[4] );
         group.AddPlacement ( (jg.BoneId) 25 , 1 , styles[3] );
         group.AddPlacement ( (jg.BoneId) 26 , 1 , styles[2] );
         group.AddPlacement ( (jg.BoneId) 1 , 1 , styles[1] );
         group.AddPlacement ( (jg.BoneId) 2 , 1 , styles[0] );

         // Like the other methods, this returns the group it has just created.
         return group;
      }
   }
}
